/*
 * Builds the yellow content panel of the error alert tool tip, with a message and two buttons.
 * CreateRichTooltip pairs a content instance with a left-positioned rich tool tip and links the
 * two back to each other. Either button closes that tool tip at once and then asks the side bar
 * panel to dismiss the pending alerts, sending the reports only for Send.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Priberex.Merced.Outlook.Ui.Controls;
using ApplicationContext = Priberex.Merced.Outlook.Core.ApplicationContext;

namespace Priberex.Merced.Outlook.Ui.Core
{
    /// <summary>
    /// Content of the error alert's tool tip: the user sends the collected error reports or
    /// dismisses them (SideBarPanel.DismissErrorAlerts).
    /// </summary>
    public class ErrorAlertToolTip : PanelEx
    {
        private Label messageLabel;
        private ButtonEx sendButton;
        private ButtonEx dismissButton;

        public ErrorAlertToolTip()
        {
            InitializeComponent();

            sendButton.Click += OnSendClick;
            dismissButton.Click += OnDismissClick;
        }

        public RichToolTip Tooltip { get; set; }

        public static RichToolTip CreateRichTooltip(ApplicationContext context, IntPtr windowHandle)
        {
            var content = new ErrorAlertToolTip();
            var tooltip = new RichToolTip(content, RichToolTip.Position.Left, windowHandle);
            content.Tooltip = tooltip;

            return tooltip;
        }

        private void OnSendClick(object sender, EventArgs e)
        {
            CloseAndDismissErrors(true);
        }

        private void OnDismissClick(object sender, EventArgs e)
        {
            CloseAndDismissErrors(false);
        }

        private void CloseAndDismissErrors(bool sendEmail)
        {
            // The tool tip link is null when the content is built with the plain constructor.
            // Closing is then skipped, but the alerts are still dismissed.
            if (Tooltip != null)
                Tooltip.DismissNow();

            SideBarPanel.DismissErrorAlerts(sendEmail);
        }

        private void InitializeComponent()
        {
            this.messageLabel = new Label();
            this.sendButton = new ButtonEx();
            this.dismissButton = new ButtonEx();
            this.SuspendLayout();
            // 
            // messageLabel
            // 
            this.messageLabel.BackColor = Color.Transparent;
            this.messageLabel.Location = new Point(5, 6);
            this.messageLabel.Name = "messageLabel";
            this.messageLabel.Size = new Size(265, 41);
            this.messageLabel.Text = "Prilator ran into a problem. Send the error report to help fix it, or dismiss it.";
            // 
            // sendButton
            // 
            this.sendButton.Location = new Point(140, 54);
            this.sendButton.Name = "sendButton";
            this.sendButton.Size = new Size(61, 21);
            this.sendButton.StyleName = "NotificationPanelButtonDone";
            this.sendButton.Text = "Send";
            // 
            // dismissButton
            // 
            this.dismissButton.Location = new Point(209, 54);
            this.dismissButton.Name = "dismissButton";
            this.dismissButton.Size = new Size(61, 21);
            this.dismissButton.StyleName = "NotificationPanelButtonDone";
            this.dismissButton.Text = "Dismiss";
            // 
            // ErrorAlertToolTip
            // 
            this.BackColor = Color.FromArgb(242, 210, 50);
            this.Controls.Add(this.messageLabel);
            this.Controls.Add(this.sendButton);
            this.Controls.Add(this.dismissButton);
            this.Name = "ErrorAlertToolTip";
            this.Size = new Size(276, 81);
            this.StyleName = "SocialMediaToolTipContent";
            this.ResumeLayout(false);
        }
    }
}
