/*
 * Carries the activated preview view, plus a flag set by the constructor telling whether it was
 * opened as a second-level preview.
 */
using System;
using Priberex.Merced.Outlook.Ui.Views;

namespace Priberex.Merced.Outlook.Core
{
	public class PreviewActivatedEventArgs : EventArgs
	{
		private ViewPanel _view;

		public PreviewActivatedEventArgs(ViewPanel view, bool secondLevelPreview)
		{
			_view = view;
			SecondLevel = secondLevelPreview;
		}

		public ViewPanel View
		{
			get { return _view; }
		}

		public bool SecondLevel { get; private set; }
	}
}
