/*
 * Carries the user control and the button that was clicked within it, so handlers can tell which
 * control raised the event.
 */
using System;
using System.Windows.Forms;

namespace Priberex.Merced.Outlook.Core
{
	public class ButtonClickedEventArgs : EventArgs
	{
		private UserControl _parent;
		private Button _button;

		public ButtonClickedEventArgs(UserControl parent, Button button)
		{
			_parent = parent;
			_button = button;
		}

		public UserControl Parent
		{
			get { return _parent; }
		}

		public Button Button
		{
			get { return _button; }
		}
	}
}
