/*
 * Builds a notification asking whether to remind the user later about the social media connectors.
 * Yes only dismisses it and leaves the options unchanged. No records NeverRemindSocialMedia in the
 * options and removes the notification.
 */
using System;
using Priberex.Merced.Outlook.Properties;
using Priberex.Merced.Outlook.Ui.Controls;

namespace Priberex.Merced.Outlook.Ui.Notifications
{
    /// <summary>
    /// Points the user to the social media connectors; Yes reminds again later, No never.
    /// </summary>
    public class SocialMediaNotification : Notification
    {
        public SocialMediaNotification()
        {
            NotificationText = "Connect Facebook and LinkedIn to see the pictures of people. Remind me later?";
            AddButton(Resources.NotificationPanelYesButtonTextDefault, "NotificationPanelButtonOk", 148, OnYes);
            AddButton(Resources.NotificationPanelNoButtonTextDefault, "NotificationPanelButtonCancel", 226, OnNo);
        }

        private void OnYes(object sender, EventArgs e)
        {
            Dismiss();
        }

        private void OnNo(object sender, EventArgs e)
        {
            // The option is saved before removal, so the choice is kept even once the notification
            // is gone.
            Context.OptionsManager.NeverRemindSocialMedia = true;
            OnRemoveSelf();
        }
    }
}
