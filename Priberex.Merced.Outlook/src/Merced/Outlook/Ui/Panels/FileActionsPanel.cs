/*
 * Adds Open File and Send File link buttons to an actions panel for one LinkItem. FileLink turns
 * the item's link into a local path. Send attaches that file to a new Outlook mail item and
 * displays it, or shows a not-found message. Open hands off to the LinkItem's own Launch.
 * AddButtons registers both buttons and their click handlers through the base class's AddButton.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;

using Priberex.Merced.Outlook.Model;
using Priberex.Merced.Outlook.Ui.Controls;
using Priberex.Merced.Outlook.Ui.Panels;
using Microsoft.Office.Interop.Outlook;
using Priberex.Merced.Outlook.Properties;

namespace Priberex.Merced.Outlook.Ui.Panels
{
    public sealed class FileActionsPanel : ActionsPanel
    {
        private IContainer components;
        private LinkButtonEx openButton;
        private LinkButtonEx sendButton;

        public FileActionsPanel()
        {
            InitializeComponent();

            AddButtons();
            StyleName = "ActionsPanel";
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            openButton = new LinkButtonEx();
            sendButton = new LinkButtonEx();
            SuspendLayout();

            openButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            openButton.BackColor = Color.FromArgb(255, 255, 255);
            openButton.BackColorBegin = Color.FromArgb(255, 255, 255);
            openButton.BackColorEnd = Color.FromArgb(233, 233, 233);
            openButton.BaseColor = Color.Empty;
            openButton.BorderColor = Color.FromArgb(210, 210, 210);
            openButton.BorderWidth = 1;
            openButton.CornerRadius = 3;
            openButton.Cursor = Cursors.Hand;
            openButton.Data = null;
            openButton.DisplayName = null;
            openButton.EnableGradient = true;
            openButton.FlatAppearance.BorderColor = Color.FromArgb(171, 217, 233);
            openButton.FlatAppearance.BorderSize = 0;
            openButton.FlatStyle = FlatStyle.Flat;
            openButton.Font = Assets.Assets.DefaultFont;
            openButton.ForeColor = Color.FromArgb(0, 86, 150);
            openButton.GradientMode = LinearGradientMode.Vertical;
            openButton.HoveredBorderColor = Color.FromArgb(210, 210, 210);
            openButton.HoveredBorderWidth = 1;
            openButton.Location = new Point(116, 5);
            openButton.Margin = new Padding(0, 3, 4, 0);
            openButton.Name = "openButton";
            openButton.Selected = false;
            openButton.Size = new Size(69, 21);
            openButton.StyleName = "ActionsPanelButton";
            openButton.TabIndex = 3;
            openButton.TabStop = false;
            openButton.Text = "Open File";
            openButton.UseVisualStyleBackColor = false;

            sendButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            sendButton.BackColor = Color.FromArgb(255, 255, 255);
            sendButton.BackColorBegin = Color.FromArgb(255, 255, 255);
            sendButton.BackColorEnd = Color.FromArgb(233, 233, 233);
            sendButton.BaseColor = Color.Empty;
            sendButton.BorderColor = Color.FromArgb(210, 210, 210);
            sendButton.BorderWidth = 1;
            sendButton.CornerRadius = 3;
            sendButton.Cursor = Cursors.Hand;
            sendButton.Data = null;
            sendButton.DisplayName = null;
            sendButton.EnableGradient = true;
            sendButton.FlatAppearance.BorderColor = Color.FromArgb(171, 217, 233);
            sendButton.FlatAppearance.BorderSize = 0;
            sendButton.FlatStyle = FlatStyle.Flat;
            sendButton.Font = Assets.Assets.DefaultFont;
            sendButton.ForeColor = Color.FromArgb(0, 86, 150);
            sendButton.GradientMode = LinearGradientMode.Vertical;
            sendButton.HoveredBorderColor = Color.FromArgb(210, 210, 210);
            sendButton.HoveredBorderWidth = 1;
            sendButton.Location = new Point(204, 5);
            sendButton.Margin = new Padding(0, 3, 4, 0);
            sendButton.Name = "sendButton";
            sendButton.Selected = false;
            sendButton.Size = new Size(69, 21);
            sendButton.StyleName = "ActionsPanelButton";
            sendButton.TabIndex = 4;
            sendButton.TabStop = false;
            sendButton.Text = "Send File";
            sendButton.UseVisualStyleBackColor = false;

            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(sendButton);
            Controls.Add(openButton);
            Name = "FileActionsPanel";
            Controls.SetChildIndex(openButton, 0);
            Controls.SetChildIndex(sendButton, 0);
            ResumeLayout(false);
        }

        protected override void AddButtons()
        {
            AddButton(sendButton, OnSendButtonClick);
            AddButton(openButton, OnOpenButtonClick);
        }

        private void OnSendButtonClick(object sender, EventArgs e)
        {
            var mailItem = Context.GetApplication().CreateItem(OlItemType.olMailItem) as MailItem;

            if (File.Exists(FileLink))
            {
                // Everything after the last '/' becomes the display name: "C:/docs/a.txt" gives
                // "a.txt". With no '/' the index is -1, so separator is 0 and the whole path is
                // used.
                int separator = FileLink.LastIndexOf('/') + 1;
                string displayName = FileLink.Substring(separator, FileLink.Length - separator);

                mailItem.Attachments.Add(FileLink, OlAttachmentType.olByValue, 1, displayName);
                mailItem.Subject = string.Format("File sent from {0}: {1}", Resources.ApplicationName, displayName);
                // Display(false) opens the draft without blocking until its window is closed.
                mailItem.Display(false);
            }
            else
            {
                MessageBox.Show(
                    string.Format(Resources.FileActionsPanel_FileNotFoundText, FileLink),
                    Resources.FileActionsPanel_FileNotFound_Caption, MessageBoxButtons.OK);
            }
        }

        public string FileLink
        {
            get
            {
                string link = LinkItem.GetLink();
                //make sure the link is a clean file link first
                if (link.StartsWith("file://"))
                    link = link.Remove(0, 7);
                if (link.Length > 2 && link[0] == '/' && link[2] == ':')
                    link = link.Substring(1);

                return link;
            }
        }

        public LinkItem LinkItem { get; set; }

        private void OnOpenButtonClick(object sender, EventArgs e)
        {
            LinkItem.Launch();
        }

    }
}
