/*
 * Carries a single Notification as event data in a public, reassignable field.
 */
using System;

namespace Priberex.Merced.Outlook.Ui.Controls
{
    public class NotificationEventArgs : EventArgs
	{
		public Notification Notification;

		public NotificationEventArgs(Notification notification)
		{
			Notification = notification;
		}


	}
}
