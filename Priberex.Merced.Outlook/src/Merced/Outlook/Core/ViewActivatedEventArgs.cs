/*
 * Settable bag describing a view activation: its source and source type, the view, manual and
 * backwards flags, and any exception.
 */
using System;
using Priberex.Merced.Outlook.Ui.Views;

namespace Priberex.Merced.Outlook.Core
{
	public class ViewActivatedEventArgs : EventArgs
	{
		public object Source { get; set; }

		public EventSourceType SourceType { get; set; }

		public bool ActivatedManually { get; set; }

		public ViewPanel View { get; set; }

		public bool Backwards;

		public Exception Exception { get; set; }
	}
}
