/*
 * Delegate for notification events that carry NotificationEventArgs.
 */
namespace Priberex.Merced.Outlook.Ui.Controls
{
    public delegate void NotificationEventHandler(object sender, NotificationEventArgs args);
}
