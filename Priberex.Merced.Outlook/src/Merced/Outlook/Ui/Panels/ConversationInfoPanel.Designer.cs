namespace Priberex.Merced.Outlook.Ui.Panels
{
    using Priberex.Merced.Outlook.Ui.Controls;
    using Assets = Priberex.Merced.Outlook.Ui.Assets.Assets;
    using Priberex.Merced.Outlook.Utilities;
    using System.ComponentModel;
    using System.Windows.Forms;
    using System.Drawing;

    partial class ConversationInfoPanel
    {
        private LabelEx labelSubject;
        private LabelEx labelInfo;
        private LabelEx labelLastMessage;
        private LabelEx labelInitiatorPefix;
        private LabelEx labelDuration;
        private PictureBoxEx senderPicture;
        private PersonActionPanel personActionPanel;

        private IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConversationInfoPanel));
            Priberex.Merced.Outlook.Utilities.RectangleColors _personActionPanelBorderColors = new Priberex.Merced.Outlook.Utilities.RectangleColors();
            Priberex.Merced.Outlook.Utilities.RectangleColors rectangleColors1 = new Priberex.Merced.Outlook.Utilities.RectangleColors();
            this.labelSubject = new Priberex.Merced.Outlook.Ui.Controls.LabelEx(this.components);
            this.labelInfo = new Priberex.Merced.Outlook.Ui.Controls.LabelEx(this.components);
            this.labelLastMessage = new Priberex.Merced.Outlook.Ui.Controls.LabelEx(this.components);
            this.labelInitiatorPefix = new Priberex.Merced.Outlook.Ui.Controls.LabelEx(this.components);
            this.labelDuration = new Priberex.Merced.Outlook.Ui.Controls.LabelEx(this.components);
            this.senderPicture = new Priberex.Merced.Outlook.Ui.Controls.PictureBoxEx();
            this.personActionPanel = new Priberex.Merced.Outlook.Ui.Controls.PersonActionPanel();
            ((System.ComponentModel.ISupportInitialize)(this.senderPicture)).BeginInit();
            this.SuspendLayout();
            // 
            // labelSubject
            // 
            this.labelSubject.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.labelSubject.AutoEllipsis = true;
            this.labelSubject.BackColor = System.Drawing.Color.Transparent;
            this.labelSubject.EmptyText = "[No subject]";
            this.labelSubject.EmptyTextColor = System.Drawing.Color.Gray;
            this.labelSubject.Font = Priberex.Merced.Outlook.Ui.Assets.Assets.DefaultBoldFont;
            this.labelSubject.Location = new System.Drawing.Point(3, 4);
            this.labelSubject.Name = "labelSubject";
            this.labelSubject.Padding = new System.Windows.Forms.Padding(0, 0, 5, 0);
            this.labelSubject.Size = new System.Drawing.Size(241, 27);
            this.labelSubject.StyleName = null;
            this.labelSubject.TabIndex = 4;
            this.labelSubject.Text = "Subject";
            this.labelSubject.TextToHighlight = null;
            // 
            // labelInfo
            // 
            this.labelInfo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.labelInfo.AutoEllipsis = true;
            this.labelInfo.BackColor = System.Drawing.Color.Transparent;
            this.labelInfo.EmptyText = "";
            this.labelInfo.EmptyTextColor = System.Drawing.Color.Gray;
            this.labelInfo.Font = Priberex.Merced.Outlook.Ui.Assets.Assets.DefaultFont;
            this.labelInfo.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.labelInfo.Location = new System.Drawing.Point(41, 47);
            this.labelInfo.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.labelInfo.Name = "labelInfo";
            this.labelInfo.Size = new System.Drawing.Size(203, 13);
            this.labelInfo.StyleName = null;
            this.labelInfo.TabIndex = 5;
            this.labelInfo.Text = "Info:";
            this.labelInfo.TextToHighlight = null;
            // 
            // labelLastMessage
            // 
            this.labelLastMessage.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.labelLastMessage.AutoEllipsis = true;
            this.labelLastMessage.BackColor = System.Drawing.Color.Transparent;
            this.labelLastMessage.EmptyText = "";
            this.labelLastMessage.EmptyTextColor = System.Drawing.Color.Gray;
            this.labelLastMessage.Font = Priberex.Merced.Outlook.Ui.Assets.Assets.DefaultFont;
            this.labelLastMessage.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.labelLastMessage.Location = new System.Drawing.Point(41, 61);
            this.labelLastMessage.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.labelLastMessage.Name = "labelLastMessage";
            this.labelLastMessage.Size = new System.Drawing.Size(203, 13);
            this.labelLastMessage.StyleName = null;
            this.labelLastMessage.TabIndex = 5;
            this.labelLastMessage.Text = "Last message:";
            this.labelLastMessage.TextToHighlight = null;
            // 
            // labelInitiatorPefix
            // 
            this.labelInitiatorPefix.AutoEllipsis = true;
            this.labelInitiatorPefix.BackColor = System.Drawing.Color.Transparent;
            this.labelInitiatorPefix.EmptyText = "";
            this.labelInitiatorPefix.EmptyTextColor = System.Drawing.Color.Gray;
            this.labelInitiatorPefix.Font = Priberex.Merced.Outlook.Ui.Assets.Assets.DefaultFont;
            this.labelInitiatorPefix.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.labelInitiatorPefix.Location = new System.Drawing.Point(41, 33);
            this.labelInitiatorPefix.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.labelInitiatorPefix.Name = "labelInitiatorPefix";
            this.labelInitiatorPefix.Size = new System.Drawing.Size(58, 13);
            this.labelInitiatorPefix.StyleName = null;
            this.labelInitiatorPefix.TabIndex = 17;
            this.labelInitiatorPefix.Text = "Started by";
            this.labelInitiatorPefix.TextToHighlight = null;
            // 
            // labelDuration
            // 
            this.labelDuration.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.labelDuration.AutoEllipsis = true;
            this.labelDuration.BackColor = System.Drawing.Color.Transparent;
            this.labelDuration.EmptyText = "";
            this.labelDuration.EmptyTextColor = System.Drawing.Color.Gray;
            this.labelDuration.Font = Priberex.Merced.Outlook.Ui.Assets.Assets.DefaultFont;
            this.labelDuration.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.labelDuration.Location = new System.Drawing.Point(41, 75);
            this.labelDuration.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.labelDuration.Name = "labelDuration";
            this.labelDuration.Size = new System.Drawing.Size(203, 13);
            this.labelDuration.StyleName = null;
            this.labelDuration.TabIndex = 18;
            this.labelDuration.Text = "Duration:";
            this.labelDuration.TextToHighlight = null;
            // 
            // senderPicture
            // 
            this.senderPicture.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(200)))), ((int)(((byte)(200)))));
            this.senderPicture.BorderWidth = 1;
            this.senderPicture.CenterHorizontally = true;
            this.senderPicture.CenterVertically = true;
            this.senderPicture.Image = ((System.Drawing.Image)(Assets.PicturePlaceholderSmall));
            this.senderPicture.Location = new System.Drawing.Point(6, 34);
            this.senderPicture.Name = "senderPicture";
            this.senderPicture.Size = new System.Drawing.Size(32, 32);
            this.senderPicture.StyleName = "PersonPicture";
            this.senderPicture.TabIndex = 25;
            this.senderPicture.TabStop = false;
            // 
            // personActionPanel
            // 
            this.personActionPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.personActionPanel.BackColor = System.Drawing.Color.Transparent;
            this.personActionPanel.BackColorBegin = System.Drawing.Color.Empty;
            this.personActionPanel.BackColorEnd = System.Drawing.Color.Empty;
            this.personActionPanel.BaseColor = System.Drawing.Color.Empty;
            this.personActionPanel.BorderColor = System.Drawing.Color.Empty;
            this.personActionPanel.BorderColors = _personActionPanelBorderColors;
            this.personActionPanel.BorderCorner = Priberex.Merced.Outlook.Utilities.RectangleCorner.All;
            this.personActionPanel.BorderSide = Priberex.Merced.Outlook.Utilities.RectangleSide.All;
            this.personActionPanel.BorderWidth = 0;
            this.personActionPanel.Controller = null;
            this.personActionPanel.CornerRadius = 0;
            this.personActionPanel.CornerRadiusLeftBottom = 0;
            this.personActionPanel.CornerRadiusLeftTop = 0;
            this.personActionPanel.CornerRadiusRightBottom = 0;
            this.personActionPanel.CornerRadiusRightTop = 0;
            this.personActionPanel.EnableGradient = false;
            this.personActionPanel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.personActionPanel.Location = new System.Drawing.Point(96, 33);
            this.personActionPanel.Name = "personActionPanel";
            this.personActionPanel.Person = null;
            this.personActionPanel.Size = new System.Drawing.Size(148, 13);
            this.personActionPanel.StyleName = null;
            this.personActionPanel.TabIndex = 26;
            // 
            // ConversationInfoPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(238)))), ((int)(((byte)(238)))));
            this.BorderColors = rectangleColors1;
            this.Controls.Add(this.personActionPanel);
            this.Controls.Add(this.senderPicture);
            this.Controls.Add(this.labelDuration);
            this.Controls.Add(this.labelInitiatorPefix);
            this.Controls.Add(this.labelLastMessage);
            this.Controls.Add(this.labelInfo);
            this.Controls.Add(this.labelSubject);
            this.Name = "ConversationInfoPanel";
            this.Size = new System.Drawing.Size(247, 98);
            this.StyleName = "InfoPanel";
            ((System.ComponentModel.ISupportInitialize)(this.senderPicture)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
