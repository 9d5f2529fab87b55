/*
 * Builds an update notice with an OK and a Cancel button that report clicks through two events.
 * The text properties and visibility properties pass straight through to the buttons, so they can
 * be changed at any time after construction.
 */
using System;
using Priberex.Merced.Outlook.Properties;
using Priberex.Merced.Outlook.Ui.Controls;

namespace Priberex.Merced.Outlook.Ui.Notifications
{
    /// <summary>
    /// Tells about an update, with an OK and a Cancel button whose texts and visibility the caller
    /// sets. Cancel with no handler closes the notification.
    /// </summary>
    public class UpdateNotification : Notification
    {
        private readonly ButtonEx _okButton;
        private readonly ButtonEx _cancelButton;

        public event Action OnOkButtonClicked;
        public event Action OnCancelButtonClicked;

        public UpdateNotification()
        {
            // The buttons returned by AddButton are kept so the properties below can read and
            // change them.
            _okButton = AddButton(Resources.NotificationPanelOkButtonTextDefault, "NotificationPanelButtonOk", 148, OnOk);
            _cancelButton = AddButton(Resources.NotificationPanelCancelButtonTextDefault, "NotificationPanelButtonCancel", 226, OnCancel);
        }

        public string OkButtonText
        {
            get { return _okButton.Text; }
            set { _okButton.Text = value; }
        }

        public string CancelButtonText
        {
            get { return _cancelButton.Text; }
            set { _cancelButton.Text = value; }
        }

        public bool OkButtonVisible
        {
            get { return _okButton.Visible; }
            set { _okButton.Visible = value; }
        }

        public bool CancelButtonVisible
        {
            get { return _cancelButton.Visible; }
            set { _cancelButton.Visible = value; }
        }

        private void OnOk(object sender, EventArgs e)
        {
            // With no subscriber, OK does nothing and the notification stays open.
            if (OnOkButtonClicked != null)
                OnOkButtonClicked();
        }

        private void OnCancel(object sender, EventArgs e)
        {
            // A subscriber replaces the default removal entirely, so the subscriber must close the
            // notification itself if that is wanted.
            if (OnCancelButtonClicked != null)
                OnCancelButtonClicked();
            else
                OnRemoveSelf();
        }
    }
}
