/*
 * Builds the action strip shown under a message preview: Open, Reply, Forward and View in sidebar
 * buttons, plus a feedback panel and an optional separator. ShowMessageDetails stores the message,
 * asks the feedback controller to refresh, and then either reveals the controls or clears the
 * strip. Each click handler acts on the stored message. ClearControl hides everything and drops
 * the message, so handlers do nothing until another message is shown.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using Priberex.Merced.Outlook.Core;
using Priberex.Merced.Outlook.Model;
using Priberex.Merced.Outlook.Ui.Assets;
using Priberex.Merced.Outlook.Ui.Controls;

namespace Priberex.Merced.Outlook.Ui.Panels
{
    public sealed class MessagePreviewActionsPanel2 : ActionsPanel
    {
        #region IContainer Members
        private IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        private MessageItem _messageItem;
        /// <summary>
        /// Remembers the separator choice so ShowMessageDetails can restore the separator after
        /// ClearControl has hidden it.
        /// </summary>
        private bool _enableSeparator;
        private FeedbackPanel2 _feedbackPanel;

        private LinkButtonEx navigateToMessage;
        private LinkButtonEx openMessage;
        private System.Windows.Forms.GroupBox separator;
        private LinkButtonEx replyToMessage;
        private LinkButtonEx forwardMessage;

        public MessagePreviewActionsPanel2()
        {
            // Must run before AddButtons, because the button fields are null until
            // InitializeComponent creates them.
            InitializeComponent();

            AddButtons();

            StyleName = "ActionsPanel";
        }

        protected override void AddButtons()
        {
            AddButton(navigateToMessage, OnNavigateToMessage);
            AddButton(forwardMessage, OnForwardMessage);
            AddButton(replyToMessage, OnReplyToMessage);
            AddButton(openMessage, OnOpenMessage);
        }

        public override void ClearControl()
        {
            base.ClearControl();

            _feedbackPanel.ClearControl();
            openMessage.Visible = false;
            replyToMessage.Visible = false;
            forwardMessage.Visible = false;

            navigateToMessage.Visible = false;
            _feedbackPanel.Visible = false;
            separator.Visible = false;
            // With the message dropped, every click handler's null check turns a late click into a
            // no-op.
            _messageItem = null;
        }

        #region Properties

        public FeedbackPanel2 FeedbackPanel
        {
            get { return _feedbackPanel; }
        }

        /// <summary>
        /// Passes straight through to the feedback panel; nothing is stored here.
        /// </summary>
        public IFeedbackController FeedbackActionsController
        {
            get { return _feedbackPanel.Controller; }
            set { _feedbackPanel.Controller = value; }
        }

        public bool EnableFeedback
        {
            get { return _feedbackPanel.EnableFeedback; }
            set { _feedbackPanel.EnableFeedback = value; }
        }

        public bool EnableSeparator
        {
            get { return _enableSeparator; }
            set
            {
                _enableSeparator = value;
                // Takes effect at once, and ShowMessageDetails applies the stored value again when
                // a message is shown.
                separator.Visible = _enableSeparator;
            }
        }
        #endregion

        public void ShowMessageDetails(MessageItem messageItem)
        {
            // Clearing first means the feedback panel starts from an empty state before the
            // controller is asked to refresh it.
            _feedbackPanel.ClearControl();

            _messageItem = messageItem;

            // Runs before the null check below, so a refresh is requested even when messageItem is
            // null.
            if(this.FeedbackPanel.EnableFeedback && this.FeedbackPanel.Controller != null) 
            {
                this.FeedbackPanel.Controller.OnUpdateNeeded();
            }

            if (_messageItem != null)
            {
                openMessage.Visible = true;
                replyToMessage.Visible = true;
                forwardMessage.Visible = true;
                navigateToMessage.Visible = true;
                // Visibility follows the flags instead of being forced on, so disabled feedback or
                // separator stays hidden.
                _feedbackPanel.Visible = EnableFeedback;
                separator.Visible = EnableSeparator;

                OnControlLoaded();
            }
            else
            {
                // A null message takes the full clear path, which also hides the buttons and the
                // separator.
                ClearControl();
            }
        }

        private void OnOpenMessage(object sender, EventArgs e)
        {
            if (_messageItem != null)
            {
                _messageItem.Launch();
            }
        }

        private void OnForwardMessage(object sender, EventArgs e)
        {
            if (_messageItem != null)
            {
                _messageItem.Forward();
            }
        }

        private void OnReplyToMessage(object sender, EventArgs e)
        {
            if (_messageItem != null)
            {
                _messageItem.Reply();
            }
        }

        private void OnNavigateToMessage(object sender, EventArgs e)
        {
            if (_messageItem != null)
            {
                // Marks the navigation as a manual click from this preview strip, so the receiver
                // can tell it apart from other activation sources.
                ViewActivatedEventArgs arguments = new ViewActivatedEventArgs()
                    {
                        Source = this,
                        SourceType = EventSourceType.PreviewActionClick,
                        ActivatedManually = true
                    };

                _messageItem.Navigate(SideBarController, arguments);
            }
        }

        /// <summary>
        /// Lays out the strip. Buttons are anchored top-right and sit 4 px apart through their
        /// right margin: Open at 151 ends at 193, Reply at 197 ends at 240, Forward at 244 ends at
        /// 298, and View in sidebar at 302 ends at 391. The separator stretches left and right and
        /// starts hidden. Each SetChildIndex(…, 0) moves a control to the front in turn, so
        /// _feedbackPanel, set last, ends up on top.
        /// </summary>
        private void InitializeComponent()
        {
            this._feedbackPanel = new Priberex.Merced.Outlook.Ui.Panels.FeedbackPanel2();
            this.navigateToMessage = new Priberex.Merced.Outlook.Ui.Controls.LinkButtonEx();
            this.openMessage = new Priberex.Merced.Outlook.Ui.Controls.LinkButtonEx();
            this.separator = new System.Windows.Forms.GroupBox();
            this.replyToMessage = new Priberex.Merced.Outlook.Ui.Controls.LinkButtonEx();
            this.forwardMessage = new Priberex.Merced.Outlook.Ui.Controls.LinkButtonEx();
            this.SuspendLayout();
            // 
            // _feedbackPanel
            // 
            this._feedbackPanel.BackColor = System.Drawing.Color.Transparent;
            this._feedbackPanel.Controller = null;
            this._feedbackPanel.EnableFeedback = false;
            this._feedbackPanel.Location = new System.Drawing.Point(4, 3);
            this._feedbackPanel.Margin = new System.Windows.Forms.Padding(0);
            this._feedbackPanel.Name = "_feedbackPanel";
            this._feedbackPanel.Size = new System.Drawing.Size(110, 28);
            this._feedbackPanel.TabIndex = 3;
            this._feedbackPanel.Unrelated = false;
            // 
            // navigateToMessage
            // 
            this.navigateToMessage.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.navigateToMessage.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
            this.navigateToMessage.BackColorBegin = System.Drawing.Color.FromArgb(255, 255, 255);
            this.navigateToMessage.BackColorEnd = System.Drawing.Color.FromArgb(233, 233, 233);
            this.navigateToMessage.BaseColor = System.Drawing.Color.Empty;
            this.navigateToMessage.BorderColor = System.Drawing.Color.FromArgb(210, 210, 210);
            this.navigateToMessage.BorderWidth = 1;
            this.navigateToMessage.CornerRadius = 3;
            this.navigateToMessage.Cursor = System.Windows.Forms.Cursors.Hand;
            this.navigateToMessage.Data = null;
            this.navigateToMessage.DisplayName = null;
            this.navigateToMessage.EnableGradient = true;
            this.navigateToMessage.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(141, 217, 233);
            this.navigateToMessage.FlatAppearance.BorderSize = 0;
            this.navigateToMessage.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.navigateToMessage.Font = Assets.Assets.DefaultFont;
            this.navigateToMessage.ForeColor = System.Drawing.Color.FromArgb(0, 86, 150);
            this.navigateToMessage.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.navigateToMessage.HoveredBorderColor = System.Drawing.Color.FromArgb(210, 210, 210);
            this.navigateToMessage.HoveredBorderWidth = 1;
            this.navigateToMessage.Location = new System.Drawing.Point(302, 4);
            this.navigateToMessage.Margin = new System.Windows.Forms.Padding(0, 3, 4, 0);
            this.navigateToMessage.Name = "navigateToMessage";
            this.navigateToMessage.Selected = false;
            this.navigateToMessage.Size = new System.Drawing.Size(89, 21);
            this.navigateToMessage.StyleName = "ActionsPanelButton";
            this.navigateToMessage.TabIndex = 4;
            this.navigateToMessage.TabStop = false;
            this.navigateToMessage.Text = "View in sidebar";
            this.navigateToMessage.UseVisualStyleBackColor = false;
            // 
            // openMessage
            // 
            this.openMessage.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.openMessage.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
            this.openMessage.BackColorBegin = System.Drawing.Color.FromArgb(255, 255, 255);
            this.openMessage.BackColorEnd = System.Drawing.Color.FromArgb(233, 233, 233);
            this.openMessage.BaseColor = System.Drawing.Color.Empty;
            this.openMessage.BorderColor = System.Drawing.Color.FromArgb(210, 210, 210);
            this.openMessage.BorderWidth = 1;
            this.openMessage.CornerRadius = 3;
            this.openMessage.Cursor = System.Windows.Forms.Cursors.Hand;
            this.openMessage.Data = null;
            this.openMessage.DisplayName = null;
            this.openMessage.EnableGradient = true;
            this.openMessage.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(141, 217, 233);
            this.openMessage.FlatAppearance.BorderSize = 0;
            this.openMessage.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.openMessage.Font = Assets.Assets.DefaultFont;
            this.openMessage.ForeColor = System.Drawing.Color.FromArgb(0, 86, 150);
            this.openMessage.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.openMessage.HoveredBorderColor = System.Drawing.Color.FromArgb(210, 210, 210);
            this.openMessage.HoveredBorderWidth = 1;
            this.openMessage.Location = new System.Drawing.Point(151, 4);
            this.openMessage.Margin = new System.Windows.Forms.Padding(0, 3, 4, 0);
            this.openMessage.Name = "openMessage";
            this.openMessage.Selected = false;
            this.openMessage.Size = new System.Drawing.Size(42, 21);
            this.openMessage.StyleName = "ActionsPanelButton";
            this.openMessage.TabIndex = 3;
            this.openMessage.TabStop = false;
            this.openMessage.Text = "Open";
            this.openMessage.UseVisualStyleBackColor = false;
            // 
            // separator
            // 
            this.separator.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.separator.Location = new System.Drawing.Point(-2, 0);
            this.separator.Name = "separator";
            this.separator.Size = new System.Drawing.Size(407, 3);
            this.separator.TabIndex = 22;
            this.separator.TabStop = false;
            this.separator.Visible = false;
            // 
            // replyToMessage
            // 
            this.replyToMessage.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.replyToMessage.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
            this.replyToMessage.BackColorBegin = System.Drawing.Color.FromArgb(255, 255, 255);
            this.replyToMessage.BackColorEnd = System.Drawing.Color.FromArgb(233, 233, 233);
            this.replyToMessage.BaseColor = System.Drawing.Color.Empty;
            this.replyToMessage.BorderColor = System.Drawing.Color.FromArgb(210, 210, 210);
            this.replyToMessage.BorderWidth = 1;
            this.replyToMessage.CornerRadius = 3;
            this.replyToMessage.Cursor = System.Windows.Forms.Cursors.Hand;
            this.replyToMessage.Data = null;
            this.replyToMessage.DisplayName = null;
            this.replyToMessage.EnableGradient = true;
            this.replyToMessage.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(141, 217, 233);
            this.replyToMessage.FlatAppearance.BorderSize = 0;
            this.replyToMessage.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.replyToMessage.Font = Assets.Assets.DefaultFont;
            this.replyToMessage.ForeColor = System.Drawing.Color.FromArgb(0, 86, 150);
            this.replyToMessage.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.replyToMessage.HoveredBorderColor = System.Drawing.Color.FromArgb(210, 210, 210);
            this.replyToMessage.HoveredBorderWidth = 1;
            this.replyToMessage.Location = new System.Drawing.Point(197, 4);
            this.replyToMessage.Margin = new System.Windows.Forms.Padding(0, 3, 4, 0);
            this.replyToMessage.Name = "replyToMessage";
            this.replyToMessage.Selected = false;
            this.replyToMessage.Size = new System.Drawing.Size(43, 21);
            this.replyToMessage.StyleName = "ActionsPanelButton";
            this.replyToMessage.TabIndex = 23;
            this.replyToMessage.TabStop = false;
            this.replyToMessage.Text = "Reply";
            this.replyToMessage.UseVisualStyleBackColor = false;
            // 
            // forwardMessage
            // 
            this.forwardMessage.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.forwardMessage.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
            this.forwardMessage.BackColorBegin = System.Drawing.Color.FromArgb(255, 255, 255);
            this.forwardMessage.BackColorEnd = System.Drawing.Color.FromArgb(233, 233, 233);
            this.forwardMessage.BaseColor = System.Drawing.Color.Empty;
            this.forwardMessage.BorderColor = System.Drawing.Color.FromArgb(210, 210, 210);
            this.forwardMessage.BorderWidth = 1;
            this.forwardMessage.CornerRadius = 3;
            this.forwardMessage.Cursor = System.Windows.Forms.Cursors.Hand;
            this.forwardMessage.Data = null;
            this.forwardMessage.DisplayName = null;
            this.forwardMessage.EnableGradient = true;
            this.forwardMessage.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(141, 217, 233);
            this.forwardMessage.FlatAppearance.BorderSize = 0;
            this.forwardMessage.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.forwardMessage.Font = Assets.Assets.DefaultFont;
            this.forwardMessage.ForeColor = System.Drawing.Color.FromArgb(0, 86, 150);
            this.forwardMessage.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.forwardMessage.HoveredBorderColor = System.Drawing.Color.FromArgb(210, 210, 210);
            this.forwardMessage.HoveredBorderWidth = 1;
            this.forwardMessage.Location = new System.Drawing.Point(244, 4);
            this.forwardMessage.Margin = new System.Windows.Forms.Padding(0, 3, 4, 0);
            this.forwardMessage.Name = "forwardMessage";
            this.forwardMessage.Selected = false;
            this.forwardMessage.Size = new System.Drawing.Size(54, 21);
            this.forwardMessage.StyleName = "ActionsPanelButton";
            this.forwardMessage.TabIndex = 24;
            this.forwardMessage.TabStop = false;
            this.forwardMessage.Text = "Forward";
            this.forwardMessage.UseVisualStyleBackColor = false;
            // 
            // MessagePreviewActionsPanel2
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this._feedbackPanel);
            this.Controls.Add(this.forwardMessage);
            this.Controls.Add(this.replyToMessage);
            this.Controls.Add(this.separator);
            this.Controls.Add(this.navigateToMessage);
            this.Controls.Add(this.openMessage);
            this.Name = "MessagePreviewActionsPanel2";
            this.Size = new System.Drawing.Size(400, 28);
            this.Controls.SetChildIndex(this.openMessage, 0);
            this.Controls.SetChildIndex(this.navigateToMessage, 0);
            this.Controls.SetChildIndex(this.separator, 0);
            this.Controls.SetChildIndex(this.replyToMessage, 0);
            this.Controls.SetChildIndex(this.forwardMessage, 0);
            this.Controls.SetChildIndex(this._feedbackPanel, 0);
            this.ResumeLayout(false);
        }
    }
}
