/*
 * Reports which preview view was hidden and how long it stayed visible, as given to the
 * constructor.
 */
using System;
using Priberex.Merced.Outlook.Ui.Views;

namespace Priberex.Merced.Outlook.Core
{
	public class ItemPreviewHiddenEventArgs : EventArgs
	{
		public ItemPreviewHiddenEventArgs(ViewPanel view, TimeSpan shownTimeSpan)
		{
			View = view;
			ShownTimeSpan = shownTimeSpan;
		}

		public ViewPanel View { get; private set; }
		public TimeSpan ShownTimeSpan { get; private set; }
	}
}
