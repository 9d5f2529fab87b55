using System;

namespace Priberex.Merced.Core.Indexer.Rdf
{
    /// <summary>
    /// Subclasses decide which exception describes a failure in their own context.
    /// </summary>
    internal abstract class RdfEmittingContext
    {
        /// <summary>
        /// Creates exception that is relevant to the extraction context
        /// </summary>
        public abstract RdfEmittingException CreateException(Exception inner);
    }
}
