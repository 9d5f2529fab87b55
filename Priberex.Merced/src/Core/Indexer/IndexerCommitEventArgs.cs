/*
 * Event arguments for indexer commits; subclasses implement HasNode for an identity.
 */
using System;

namespace Priberex.Merced.Core.Indexer
{
	public abstract class IndexerCommitEventArgs : EventArgs
	{
		public abstract Boolean HasNode(Identity id);
	}
}
