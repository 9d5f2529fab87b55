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
            NotificationText = string.Format("Connect {0} to Facebook and LinkedIn in a person's view to see the pictures of the people you e-mail. Remind me later?", Resources.ApplicationName);
            AddButton(Resources.NotificationPanelYesButtonTextDefault, "NotificationPanelButtonOk", 148, OnYes);
            AddButton(Resources.NotificationPanelNoButtonTextDefault, "NotificationPanelButtonCancel", 226, OnNo);
        }

        private void OnYes(object sender, EventArgs e)
        {
            Dismiss();
        }

        private void OnNo(object sender, EventArgs e)
        {
            Context.OptionsManager.NeverRemindSocialMedia = true;
            OnRemoveSelf();
        }
    }
}
