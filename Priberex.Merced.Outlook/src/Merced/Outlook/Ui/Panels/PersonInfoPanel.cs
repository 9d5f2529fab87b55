/*
 * A WinForms panel that shows one person's name, email address, organization, phone number and
 * picture, with buttons for mail, meetings, contacts and web searches. ShowPersonDetails stores
 * the person in _currentPerson, and UpdateControls fills the labels, enables buttons based on the
 * address and display name, and asks ItemImageUtilities for a picture. Pictures that arrive later
 * come through PictureRequestCallback, which drops any that belong to a different person and hands
 * the rest to the UI thread through UiUtilities.InvokeAsync. Click handlers are wrapped and stored
 * at construction so that Dispose can remove the same delegates, and highlighting recomputes
 * character ranges from the labels' current text.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Priberex.Merced.Core.Query;
using Priberex.Merced.Outlook.Core;
using Priberex.Merced.Outlook.Model;
using Priberex.Merced.Outlook.Ui.Assets;
using Priberex.Merced.Outlook.Ui.Controls;
using Priberex.Merced.Outlook.Ui.Dialogs;
using Priberex.Merced.Outlook.Ui.Views;
using Priberex.Merced.Outlook.Utilities;
using Priberex.Threading;

namespace Priberex.Merced.Outlook.Ui.Panels
{
    using Assets = Priberex.Merced.Outlook.Ui.Assets.Assets;

    public class PersonInfoPanel : InfoPanel
    {
        private const string PersonPictureIdSuffix = "Picture";
        private IContainer components;
        private ButtonEx buttonSendMail;
        private ButtonEx buttonLinkedInSearch;
        private ButtonEx buttonGoogleSearch;
        private PictureBoxEx personPicture;
        private LabelEx labelEmail;
        private ButtonEx buttonFacebook;
        private LabelEx labelStatus;
        private ButtonEx buttonScheduleMeeting;
        private LabelEx organizationLink;
        private FeedbackPanel _feedbackPanel;
        private ButtonEx buttonTwitterStatus;
        private ButtonEx buttonSaveAsContact;
        private FlowLayoutPanel nameLayoutPanel;
        private Panel youPanel;
        private LabelEx labelName;
        /// <summary>
        /// These fields hold the exact delegate instances attached to Click, because
        /// UnsubscribeFromEvents can only remove a handler by passing the same instance; a freshly
        /// built wrapper would not match.
        /// </summary>
        private EventHandler _sendMailHandler;
        private EventHandler _linkedInSearchHandler;
        private EventHandler _googleSearchHandler;
        private EventHandler _facebookSearchHandler;
        private EventHandler _scheduleMeetingHandler;
        private EventHandler _navigateToOrganizationHandler;
        private EventHandler _twitterStatusHandler;
        private EventHandler _addToContactsHandler;
        /// <summary>
        /// The person being shown, or null for an empty panel. PictureRequestCallback compares
        /// against it by reference to discard images requested for an earlier person.
        /// </summary>
        private PersonItem _currentPerson;

        /// <summary>
        /// Detaches the click handlers before the designer components and the base control are
        /// disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                DisposeImpl();
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        #region Designer

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PersonInfoPanel));
            Priberex.Merced.Outlook.Utilities.RectangleColors rectangleColors1 = new Priberex.Merced.Outlook.Utilities.RectangleColors();
            this.buttonSendMail = new Priberex.Merced.Outlook.Ui.Controls.ButtonEx();
            this.buttonLinkedInSearch = new Priberex.Merced.Outlook.Ui.Controls.ButtonEx();
            this.buttonGoogleSearch = new Priberex.Merced.Outlook.Ui.Controls.ButtonEx();
            this.personPicture = new Priberex.Merced.Outlook.Ui.Controls.PictureBoxEx();
            this.labelEmail = new Priberex.Merced.Outlook.Ui.Controls.LabelEx();
            this.buttonFacebook = new Priberex.Merced.Outlook.Ui.Controls.ButtonEx();
            this.labelStatus = new Priberex.Merced.Outlook.Ui.Controls.LabelEx();
            this.buttonScheduleMeeting = new Priberex.Merced.Outlook.Ui.Controls.ButtonEx();
            this.organizationLink = new Priberex.Merced.Outlook.Ui.Controls.LabelEx(this.components);
            this._feedbackPanel = new Priberex.Merced.Outlook.Ui.Panels.FeedbackPanel();
            this.buttonTwitterStatus = new Priberex.Merced.Outlook.Ui.Controls.ButtonEx();
            this.buttonSaveAsContact = new Priberex.Merced.Outlook.Ui.Controls.ButtonEx();
            this.nameLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.youPanel = new System.Windows.Forms.Panel();
            this.labelName = new Priberex.Merced.Outlook.Ui.Controls.LabelEx();
            ((System.ComponentModel.ISupportInitialize)(this.personPicture)).BeginInit();
            this.nameLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonSendMail
            // 
            this.buttonSendMail.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
            this.buttonSendMail.BackColorBegin = System.Drawing.Color.FromArgb(255, 255, 255);
            this.buttonSendMail.BackColorEnd = System.Drawing.Color.FromArgb(233, 233, 233);
            this.buttonSendMail.BaseColor = System.Drawing.Color.Empty;
            this.buttonSendMail.BorderColor = System.Drawing.Color.FromArgb(210, 210, 210);
            this.buttonSendMail.BorderWidth = 1;
            this.buttonSendMail.CornerRadius = 3;
            this.buttonSendMail.Cursor = System.Windows.Forms.Cursors.Hand;
            this.buttonSendMail.Data = null;
            this.buttonSendMail.DisplayName = null;
            this.buttonSendMail.EnableGradient = true;
            this.buttonSendMail.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(171)))), ((int)(((byte)(217)))), ((int)(((byte)(233)))));
            this.buttonSendMail.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonSendMail.Font = Priberex.Merced.Outlook.Ui.Assets.Assets.DefaultFont;
            this.buttonSendMail.ForeColor = System.Drawing.Color.FromArgb(0, 86, 150);
            this.buttonSendMail.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.buttonSendMail.HoveredBorderColor = System.Drawing.Color.FromArgb(210, 210, 210);
            this.buttonSendMail.HoveredBorderWidth = 1;
            this.buttonSendMail.Image = Assets.SendEmail;
            this.buttonSendMail.Location = new System.Drawing.Point(3, 73);
            this.buttonSendMail.Margin = new System.Windows.Forms.Padding(0);
            this.buttonSendMail.Name = "buttonSendMail";
            this.buttonSendMail.Selected = false;
            this.buttonSendMail.Size = new System.Drawing.Size(23, 23);
            this.buttonSendMail.StyleName = "ActionBarButton";
            this.buttonSendMail.TabIndex = 20;
            this.buttonSendMail.TabStop = false;
            this.buttonSendMail.UseVisualStyleBackColor = true;
            // 
            // buttonLinkedInSearch
            // 
            this.buttonLinkedInSearch.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
            this.buttonLinkedInSearch.BackColorBegin = System.Drawing.Color.FromArgb(255, 255, 255);
            this.buttonLinkedInSearch.BackColorEnd = System.Drawing.Color.FromArgb(233, 233, 233);
            this.buttonLinkedInSearch.BaseColor = System.Drawing.Color.Empty;
            this.buttonLinkedInSearch.BorderColor = System.Drawing.Color.FromArgb(210, 210, 210);
            this.buttonLinkedInSearch.BorderWidth = 1;
            this.buttonLinkedInSearch.CornerRadius = 3;
            this.buttonLinkedInSearch.Cursor = System.Windows.Forms.Cursors.Hand;
            this.buttonLinkedInSearch.Data = null;
            this.buttonLinkedInSearch.DisplayName = null;
            this.buttonLinkedInSearch.EnableGradient = true;
            this.buttonLinkedInSearch.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(171)))), ((int)(((byte)(217)))), ((int)(((byte)(233)))));
            this.buttonLinkedInSearch.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonLinkedInSearch.Font = Priberex.Merced.Outlook.Ui.Assets.Assets.DefaultFont;
            this.buttonLinkedInSearch.ForeColor = System.Drawing.Color.FromArgb(0, 86, 150);
            this.buttonLinkedInSearch.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.buttonLinkedInSearch.HoveredBorderColor = System.Drawing.Color.FromArgb(210, 210, 210);
            this.buttonLinkedInSearch.HoveredBorderWidth = 1;
            this.buttonLinkedInSearch.Image = Assets.LinkedInSearch;
            this.buttonLinkedInSearch.Location = new System.Drawing.Point(105, 73);
            this.buttonLinkedInSearch.Margin = new System.Windows.Forms.Padding(0);
            this.buttonLinkedInSearch.Name = "buttonLinkedInSearch";
            this.buttonLinkedInSearch.Selected = false;
            this.buttonLinkedInSearch.Size = new System.Drawing.Size(23, 23);
            this.buttonLinkedInSearch.StyleName = "ActionBarButton";
            this.buttonLinkedInSearch.TabIndex = 21;
            this.buttonLinkedInSearch.TabStop = false;
            this.buttonLinkedInSearch.UseVisualStyleBackColor = true;
            // 
            // buttonGoogleSearch
            // 
            this.buttonGoogleSearch.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
            this.buttonGoogleSearch.BackColorBegin = System.Drawing.Color.FromArgb(255, 255, 255);
            this.buttonGoogleSearch.BackColorEnd = System.Drawing.Color.FromArgb(233, 233, 233);
            this.buttonGoogleSearch.BaseColor = System.Drawing.Color.Empty;
            this.buttonGoogleSearch.BorderColor = System.Drawing.Color.FromArgb(210, 210, 210);
            this.buttonGoogleSearch.BorderWidth = 1;
            this.buttonGoogleSearch.CornerRadius = 3;
            this.buttonGoogleSearch.Cursor = System.Windows.Forms.Cursors.Hand;
            this.buttonGoogleSearch.Data = null;
            this.buttonGoogleSearch.DisplayName = null;
            this.buttonGoogleSearch.EnableGradient = true;
            this.buttonGoogleSearch.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(171)))), ((int)(((byte)(217)))), ((int)(((byte)(233)))));
            this.buttonGoogleSearch.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonGoogleSearch.Font = Priberex.Merced.Outlook.Ui.Assets.Assets.DefaultFont;
            this.buttonGoogleSearch.ForeColor = System.Drawing.Color.FromArgb(0, 86, 150);
            this.buttonGoogleSearch.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.buttonGoogleSearch.HoveredBorderColor = System.Drawing.Color.FromArgb(210, 210, 210);
            this.buttonGoogleSearch.HoveredBorderWidth = 1;
            this.buttonGoogleSearch.Image = Assets.GoogleSearch;
            this.buttonGoogleSearch.Location = new System.Drawing.Point(80, 73);
            this.buttonGoogleSearch.Margin = new System.Windows.Forms.Padding(0);
            this.buttonGoogleSearch.Name = "buttonGoogleSearch";
            this.buttonGoogleSearch.Selected = false;
            this.buttonGoogleSearch.Size = new System.Drawing.Size(23, 23);
            this.buttonGoogleSearch.StyleName = "ActionBarButton";
            this.buttonGoogleSearch.TabIndex = 22;
            this.buttonGoogleSearch.TabStop = false;
            this.buttonGoogleSearch.UseVisualStyleBackColor = true;
            // 
            // personPicture
            // 
            this.personPicture.BackColor = System.Drawing.Color.Transparent;
            this.personPicture.BorderColor = System.Drawing.Color.FromArgb(200, 200, 200);
            this.personPicture.BorderWidth = 1;
            this.personPicture.CenterHorizontally = true;
            this.personPicture.CenterVertically = true;
            this.personPicture.Image = Assets.PicturePlaceholder;
            this.personPicture.Location = new System.Drawing.Point(3, 6);
            this.personPicture.Name = "personPicture";
            this.personPicture.Size = new System.Drawing.Size(50, 50);
            this.personPicture.StyleName = "PersonPicture";
            this.personPicture.TabIndex = 19;
            this.personPicture.TabStop = false;
            // 
            // labelEmail
            // 
            this.labelEmail.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelEmail.AutoEllipsis = true;
            this.labelEmail.BackColor = System.Drawing.Color.Transparent;
            this.labelEmail.Font = Priberex.Merced.Outlook.Ui.Assets.Assets.DefaultFont;
            this.labelEmail.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.labelEmail.Location = new System.Drawing.Point(59, 19);
            this.labelEmail.Name = "labelEmail";
            this.labelEmail.Padding = new System.Windows.Forms.Padding(0, 0, 5, 0);
            this.labelEmail.Size = new System.Drawing.Size(179, 13);
            this.labelEmail.TabIndex = 17;
            this.labelEmail.Text = "Person Email";
            this.labelEmail.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // buttonFacebook
            // 
            this.buttonFacebook.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
            this.buttonFacebook.BackColorBegin = System.Drawing.Color.FromArgb(255, 255, 255);
            this.buttonFacebook.BackColorEnd = System.Drawing.Color.FromArgb(233, 233, 233);
            this.buttonFacebook.BaseColor = System.Drawing.Color.Empty;
            this.buttonFacebook.BorderColor = System.Drawing.Color.FromArgb(210, 210, 210);
            this.buttonFacebook.BorderWidth = 1;
            this.buttonFacebook.CornerRadius = 3;
            this.buttonFacebook.Cursor = System.Windows.Forms.Cursors.Hand;
            this.buttonFacebook.Data = null;
            this.buttonFacebook.DisplayName = null;
            this.buttonFacebook.EnableGradient = true;
            this.buttonFacebook.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(171)))), ((int)(((byte)(217)))), ((int)(((byte)(233)))));
            this.buttonFacebook.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonFacebook.Font = Priberex.Merced.Outlook.Ui.Assets.Assets.DefaultFont;
            this.buttonFacebook.ForeColor = System.Drawing.Color.FromArgb(0, 86, 150);
            this.buttonFacebook.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.buttonFacebook.HoveredBorderColor = System.Drawing.Color.FromArgb(210, 210, 210);
            this.buttonFacebook.HoveredBorderWidth = 1;
            this.buttonFacebook.Image = Assets.FacebookIcon;
            this.buttonFacebook.Location = new System.Drawing.Point(130, 73);
            this.buttonFacebook.Margin = new System.Windows.Forms.Padding(0);
            this.buttonFacebook.Name = "buttonFacebook";
            this.buttonFacebook.Selected = false;
            this.buttonFacebook.Size = new System.Drawing.Size(23, 23);
            this.buttonFacebook.StyleName = "ActionBarButton";
            this.buttonFacebook.TabIndex = 23;
            this.buttonFacebook.TabStop = false;
            this.buttonFacebook.UseVisualStyleBackColor = true;
            // 
            // labelStatus
            // 
            this.labelStatus.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelStatus.AutoEllipsis = true;
            this.labelStatus.BackColor = System.Drawing.Color.Transparent;
            this.labelStatus.Font = Priberex.Merced.Outlook.Ui.Assets.Assets.DefaultFont;
            this.labelStatus.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.labelStatus.Location = new System.Drawing.Point(59, 47);
            this.labelStatus.Name = "labelStatus";
            this.labelStatus.Padding = new System.Windows.Forms.Padding(0, 0, 5, 0);
            this.labelStatus.Size = new System.Drawing.Size(179, 13);
            this.labelStatus.TabIndex = 24;
            this.labelStatus.Text = "Status";
            this.labelStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // buttonScheduleMeeting
            // 
            this.buttonScheduleMeeting.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
            this.buttonScheduleMeeting.BackColorBegin = System.Drawing.Color.FromArgb(255, 255, 255);
            this.buttonScheduleMeeting.BackColorEnd = System.Drawing.Color.FromArgb(233, 233, 233);
            this.buttonScheduleMeeting.BaseColor = System.Drawing.Color.Empty;
            this.buttonScheduleMeeting.BorderColor = System.Drawing.Color.FromArgb(210, 210, 210);
            this.buttonScheduleMeeting.BorderWidth = 1;
            this.buttonScheduleMeeting.CornerRadius = 3;
            this.buttonScheduleMeeting.Cursor = System.Windows.Forms.Cursors.Hand;
            this.buttonScheduleMeeting.Data = null;
            this.buttonScheduleMeeting.DisplayName = null;
            this.buttonScheduleMeeting.EnableGradient = true;
            this.buttonScheduleMeeting.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(171)))), ((int)(((byte)(217)))), ((int)(((byte)(233)))));
            this.buttonScheduleMeeting.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonScheduleMeeting.Font = Priberex.Merced.Outlook.Ui.Assets.Assets.DefaultFont;
            this.buttonScheduleMeeting.ForeColor = System.Drawing.Color.FromArgb(0, 86, 150);
            this.buttonScheduleMeeting.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.buttonScheduleMeeting.HoveredBorderColor = System.Drawing.Color.FromArgb(210, 210, 210);
            this.buttonScheduleMeeting.HoveredBorderWidth = 1;
            this.buttonScheduleMeeting.Image = Assets.ScheduleMeeting;
            this.buttonScheduleMeeting.Location = new System.Drawing.Point(28, 73);
            this.buttonScheduleMeeting.Margin = new System.Windows.Forms.Padding(0);
            this.buttonScheduleMeeting.Name = "buttonScheduleMeeting";
            this.buttonScheduleMeeting.Selected = false;
            this.buttonScheduleMeeting.Size = new System.Drawing.Size(23, 23);
            this.buttonScheduleMeeting.StyleName = "ActionBarButton";
            this.buttonScheduleMeeting.TabIndex = 25;
            this.buttonScheduleMeeting.TabStop = false;
            this.buttonScheduleMeeting.UseVisualStyleBackColor = true;
            // 
            // organizationLink
            // 
            this.organizationLink.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.organizationLink.AutoEllipsis = true;
            this.organizationLink.BackColor = System.Drawing.Color.Transparent;
            this.organizationLink.Cursor = System.Windows.Forms.Cursors.Hand;
            this.organizationLink.EmptyText = "";
            this.organizationLink.EmptyTextColor = System.Drawing.Color.Gray;
            this.organizationLink.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.organizationLink.Font = Priberex.Merced.Outlook.Ui.Assets.Assets.DefaultFont;
            this.organizationLink.ForeColor = System.Drawing.Color.RoyalBlue;
            this.organizationLink.Location = new System.Drawing.Point(59, 33);
            this.organizationLink.Margin = new System.Windows.Forms.Padding(0);
            this.organizationLink.Name = "organizationLink";
            this.organizationLink.Padding = new System.Windows.Forms.Padding(0, 0, 5, 0);
            this.organizationLink.Size = new System.Drawing.Size(179, 13);
            this.organizationLink.StyleName = "";
            this.organizationLink.TabIndex = 17;
            this.organizationLink.Text = "Organization";
            this.organizationLink.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.organizationLink.TextToHighlight = null;
            // 
            // _feedbackPanel
            // 
            this._feedbackPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._feedbackPanel.BackColor = System.Drawing.Color.Transparent;
            this._feedbackPanel.Controller = null;
            this._feedbackPanel.EnableVoting = false;
            this._feedbackPanel.Location = new System.Drawing.Point(190, 72);
            this._feedbackPanel.Margin = new System.Windows.Forms.Padding(0);
            this._feedbackPanel.Name = "_feedbackPanel";
            this._feedbackPanel.Size = new System.Drawing.Size(51, 26);
            this._feedbackPanel.TabIndex = 26;
            this._feedbackPanel.ThumbsDown = false;
            this._feedbackPanel.ThumbsUp = false;
            this._feedbackPanel.Visible = false;
            // 
            // buttonTwitterStatus
            // 
            this.buttonTwitterStatus.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
            this.buttonTwitterStatus.BackColorBegin = System.Drawing.Color.FromArgb(255, 255, 255);
            this.buttonTwitterStatus.BackColorEnd = System.Drawing.Color.FromArgb(233, 233, 233);
            this.buttonTwitterStatus.BaseColor = System.Drawing.Color.Empty;
            this.buttonTwitterStatus.BorderColor = System.Drawing.Color.FromArgb(210, 210, 210);
            this.buttonTwitterStatus.BorderWidth = 1;
            this.buttonTwitterStatus.CornerRadius = 3;
            this.buttonTwitterStatus.Cursor = System.Windows.Forms.Cursors.Hand;
            this.buttonTwitterStatus.Data = null;
            this.buttonTwitterStatus.DisplayName = null;
            this.buttonTwitterStatus.EnableGradient = true;
            this.buttonTwitterStatus.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(171)))), ((int)(((byte)(217)))), ((int)(((byte)(233)))));
            this.buttonTwitterStatus.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonTwitterStatus.Font = Priberex.Merced.Outlook.Ui.Assets.Assets.DefaultFont;
            this.buttonTwitterStatus.ForeColor = System.Drawing.Color.FromArgb(0, 86, 150);
            this.buttonTwitterStatus.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.buttonTwitterStatus.HoveredBorderColor = System.Drawing.Color.FromArgb(210, 210, 210);
            this.buttonTwitterStatus.HoveredBorderWidth = 1;
            this.buttonTwitterStatus.Image = Assets.TwitterStatus;
            this.buttonTwitterStatus.Location = new System.Drawing.Point(155, 73);
            this.buttonTwitterStatus.Margin = new System.Windows.Forms.Padding(0);
            this.buttonTwitterStatus.Name = "buttonTwitterStatus";
            this.buttonTwitterStatus.Selected = false;
            this.buttonTwitterStatus.Size = new System.Drawing.Size(23, 23);
            this.buttonTwitterStatus.StyleName = "ActionBarButton";
            this.buttonTwitterStatus.TabIndex = 30;
            this.buttonTwitterStatus.TabStop = false;
            this.buttonTwitterStatus.UseVisualStyleBackColor = true;
            this.buttonTwitterStatus.Visible = false;
            // 
            // buttonSaveAsContact
            // 
            this.buttonSaveAsContact.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
            this.buttonSaveAsContact.BackColorBegin = System.Drawing.Color.FromArgb(255, 255, 255);
            this.buttonSaveAsContact.BackColorEnd = System.Drawing.Color.FromArgb(233, 233, 233);
            this.buttonSaveAsContact.BaseColor = System.Drawing.Color.Empty;
            this.buttonSaveAsContact.BorderColor = System.Drawing.Color.FromArgb(210, 210, 210);
            this.buttonSaveAsContact.BorderWidth = 1;
            this.buttonSaveAsContact.CornerRadius = 3;
            this.buttonSaveAsContact.Cursor = System.Windows.Forms.Cursors.Hand;
            this.buttonSaveAsContact.Data = null;
            this.buttonSaveAsContact.DisplayName = null;
            this.buttonSaveAsContact.EnableGradient = true;
            this.buttonSaveAsContact.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(171)))), ((int)(((byte)(217)))), ((int)(((byte)(233)))));
            this.buttonSaveAsContact.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonSaveAsContact.Font = Priberex.Merced.Outlook.Ui.Assets.Assets.DefaultFont;
            this.buttonSaveAsContact.ForeColor = System.Drawing.Color.FromArgb(0, 86, 150);
            this.buttonSaveAsContact.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.buttonSaveAsContact.HoveredBorderColor = System.Drawing.Color.FromArgb(210, 210, 210);
            this.buttonSaveAsContact.HoveredBorderWidth = 1;
            this.buttonSaveAsContact.Image = Assets.SaveAsContact;
            this.buttonSaveAsContact.Location = new System.Drawing.Point(52, 73);
            this.buttonSaveAsContact.Margin = new System.Windows.Forms.Padding(0);
            this.buttonSaveAsContact.Name = "buttonSaveAsContact";
            this.buttonSaveAsContact.Selected = false;
            this.buttonSaveAsContact.Size = new System.Drawing.Size(23, 23);
            this.buttonSaveAsContact.StyleName = "ActionBarButton";
            this.buttonSaveAsContact.TabIndex = 31;
            this.buttonSaveAsContact.TabStop = false;
            this.buttonSaveAsContact.UseVisualStyleBackColor = true;
            // 
            // nameLayoutPanel
            // 
            this.nameLayoutPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.nameLayoutPanel.BackColor = System.Drawing.Color.Transparent;
            this.nameLayoutPanel.Controls.Add(this.youPanel);
            this.nameLayoutPanel.Controls.Add(this.labelName);
            this.nameLayoutPanel.Location = new System.Drawing.Point(59, 5);
            this.nameLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
            this.nameLayoutPanel.Name = "nameLayoutPanel";
            this.nameLayoutPanel.Size = new System.Drawing.Size(179, 13);
            this.nameLayoutPanel.TabIndex = 32;
            this.nameLayoutPanel.WrapContents = false;
            // 
            // youPanel
            // 
            this.youPanel.BackgroundImage = Assets.YouIcon;
            this.youPanel.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.youPanel.Location = new System.Drawing.Point(0, 0);
            this.youPanel.Margin = new System.Windows.Forms.Padding(0);
            this.youPanel.Name = "youPanel";
            this.youPanel.Size = new System.Drawing.Size(30, 13);
            this.youPanel.TabIndex = 21;
            // 
            // labelName
            // 
            this.labelName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelName.AutoEllipsis = true;
            this.labelName.AutoSize = true;
            this.labelName.BackColor = System.Drawing.Color.Transparent;
            this.labelName.Font = Priberex.Merced.Outlook.Ui.Assets.Assets.DefaultBoldFont;
            this.labelName.Location = new System.Drawing.Point(30, 0);
            this.labelName.Margin = new System.Windows.Forms.Padding(0);
            this.labelName.Name = "labelName";
            this.labelName.Padding = new System.Windows.Forms.Padding(0, 0, 5, 0);
            this.labelName.Size = new System.Drawing.Size(86, 13);
            this.labelName.TabIndex = 19;
            this.labelName.Text = "Person Name";
            this.labelName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // PersonInfoPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BorderColors = rectangleColors1;
            this.Controls.Add(this.nameLayoutPanel);
            this.Controls.Add(this.buttonSaveAsContact);
            this.Controls.Add(this._feedbackPanel);
            this.Controls.Add(this.buttonScheduleMeeting);
            this.Controls.Add(this.labelStatus);
            this.Controls.Add(this.buttonFacebook);
            this.Controls.Add(this.buttonTwitterStatus);
            this.Controls.Add(this.buttonSendMail);
            this.Controls.Add(this.buttonLinkedInSearch);
            this.Controls.Add(this.buttonGoogleSearch);
            this.Controls.Add(this.personPicture);
            this.Controls.Add(this.organizationLink);
            this.Controls.Add(this.labelEmail);
            this.Name = "PersonInfoPanel";
            this.Size = new System.Drawing.Size(247, 101);
            this.StyleName = "InfoPanel";
            ((System.ComponentModel.ISupportInitialize)(this.personPicture)).EndInit();
            this.nameLayoutPanel.ResumeLayout(false);
            this.nameLayoutPanel.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// SubscribeToEvents must come after InitializeComponent, because the buttons it attaches
        /// to are created there.
        /// </summary>
        public PersonInfoPanel()
        {
            InitializeComponent();
            SubscribeToEvents();

            // Overrides the designer's value of true, so the picture is centred horizontally only.
            personPicture.CenterVertically = false;

            buttonSendMail.ToolTip = "Send email to this person";
            buttonScheduleMeeting.ToolTip = "Schedule appointment with this person";
            buttonSaveAsContact.ToolTip = "Save this person's info to Outlook Contacts";
            buttonGoogleSearch.ToolTip = "Search this person in Google";
            buttonLinkedInSearch.ToolTip = "Search this person in LinkedIn";
            buttonFacebook.ToolTip = "Search this person in Facebook";
            buttonTwitterStatus.ToolTip = "View this person's Twitter status";

            // Set here rather than in the designer, which leaves StyleName empty for this label.
            organizationLink.StyleName = "InfoPanelEntityLink";
        }

        private void DisposeImpl()
        {
            UnsubscribeFromEvents();
        }

        private void SubscribeToEvents()
        {
            // Each wrapper is converted to a plain EventHandler through Invoke and kept in a
            // field, so the identical delegate can be detached later.
            _sendMailHandler = GenericUtilities.EventHandler<object, EventArgs>(OnSendMail).Invoke;
            buttonSendMail.Click += _sendMailHandler;

            _linkedInSearchHandler = GenericUtilities.EventHandler<object, EventArgs>(OnLinkedInSearch).Invoke;
            buttonLinkedInSearch.Click += _linkedInSearchHandler;

            _googleSearchHandler = GenericUtilities.EventHandler<object, EventArgs>(OnGoogleSearch).Invoke;
            buttonGoogleSearch.Click += _googleSearchHandler;

            _facebookSearchHandler = GenericUtilities.EventHandler<object, EventArgs>(OnFacebookSearch).Invoke;
            buttonFacebook.Click += _facebookSearchHandler;

            _scheduleMeetingHandler = GenericUtilities.EventHandler<object, EventArgs>(OnScheduleMeeting).Invoke;
            buttonScheduleMeeting.Click += _scheduleMeetingHandler;

            _navigateToOrganizationHandler = GenericUtilities.EventHandler<object, EventArgs>(OnNavigateToOrganization).Invoke;
            organizationLink.Click += _navigateToOrganizationHandler;

            _twitterStatusHandler = GenericUtilities.EventHandler<object, EventArgs>(OnTwitterStatus).Invoke;
            buttonTwitterStatus.Click += _twitterStatusHandler;

            _addToContactsHandler = GenericUtilities.EventHandler<object, EventArgs>(OnAddToContacts).Invoke;
            buttonSaveAsContact.Click += _addToContactsHandler;
        }

        /// <summary>
        /// Each field is nulled after its handler is removed, so a second call skips every branch
        /// and detaches nothing twice.
        /// </summary>
        private void UnsubscribeFromEvents()
        {
            if (_sendMailHandler != null) { buttonSendMail.Click -= _sendMailHandler; _sendMailHandler = null; }
            if (_linkedInSearchHandler != null) { buttonLinkedInSearch.Click -= _linkedInSearchHandler; _linkedInSearchHandler = null; }
            if (_googleSearchHandler != null) { buttonGoogleSearch.Click -= _googleSearchHandler; _googleSearchHandler = null; }
            if (_facebookSearchHandler != null) { buttonFacebook.Click -= _facebookSearchHandler; _facebookSearchHandler = null; }
            if (_scheduleMeetingHandler != null) { buttonScheduleMeeting.Click -= _scheduleMeetingHandler; _scheduleMeetingHandler = null; }
            if (_navigateToOrganizationHandler != null) { organizationLink.Click -= _navigateToOrganizationHandler; _navigateToOrganizationHandler = null; }
            if (_twitterStatusHandler != null) { buttonTwitterStatus.Click -= _twitterStatusHandler; _twitterStatusHandler = null; }
            if (_addToContactsHandler != null) { buttonSaveAsContact.Click -= _addToContactsHandler; _addToContactsHandler = null; }
        }

        /// <summary>
        /// Empties the text labels and the feedback panel. If neither Facebook nor LinkedIn is
        /// logged in, the picture becomes the not-connected image with its rich tooltip; otherwise
        /// it becomes the plain placeholder.
        /// </summary>
        public override void ClearControl()
        {
            base.ClearControl();

            _feedbackPanel.ClearControl();

            labelName.Text = string.Empty;
            labelEmail.Text = string.Empty;
            organizationLink.Text = string.Empty;

            labelStatus.Text = string.Empty;
            labelStatus.ToolTip = string.Empty;

            if (!Context.FacebookManager.IsUserLoggedIn && !Context.LinkedInManager.IsUserLoggedIn)
            {
                SetNotConnectedPicture();
            }
            else
            {
                SetPersonPicture(Assets.PicturePlaceholder);
            }
        }

        /// <summary>
        /// Pushes the current search text to the name, email and organization labels, then works
        /// out which character ranges in each label's text to highlight.
        /// </summary>
        protected override void UpdateHighlightedText()
        {
            base.UpdateHighlightedText();

            labelName.TextToHighlight = TextToHighlight;
            labelEmail.TextToHighlight = TextToHighlight;
            organizationLink.TextToHighlight = TextToHighlight;

            if (string.IsNullOrEmpty(TextToHighlight))
            {
                labelName.RangesToHighlight = null;
                labelEmail.RangesToHighlight = null;
                organizationLink.TextToHighlight = null;
            }
            else
            {
                // Ranges are computed from the text the labels show at this moment, so this has to
                // run after UpdateControls has set that text.
                labelName.RangesToHighlight = SetRangesToHighlight(labelName.Text);
                labelEmail.RangesToHighlight = SetRangesToHighlight(labelEmail.Text);
                organizationLink.RangesToHighlight = SetRangesToHighlight(organizationLink.Text);
            }
        }

        /// <summary>
        /// Builds a snippet by matching the prepared search text against the given text and
        /// converts its matches to character ranges. A null snippet yields null, which means
        /// nothing is highlighted.
        /// </summary>
        private CharacterRange[] SetRangesToHighlight(string text)
        {
            ISnippet snippet = SnippetUtility.CreateDetail(text, SnippetUtility.PrepareSearch(TextToHighlight));
            if (snippet == null) { return null; }

            return QueryUtilities.ConvertToCharacterRanges(snippet);
        }

        /// <summary>
        /// Passes straight through to the embedded feedback panel, which keeps the controller and
        /// the voting flag.
        /// </summary>
        public IFeedbackController FeedbackActionsController
        {
            get { return _feedbackPanel.Controller; }
            set { _feedbackPanel.Controller = value; }
        }

        public FeedbackPanel FeedbackPanel { get { return _feedbackPanel; } }

        public bool EnableVoting
        {
            get { return _feedbackPanel.EnableVoting; }
            set { _feedbackPanel.EnableVoting = value; }
        }

        /// <summary>
        /// The "you" badge in front of the name is shown only when OutlookUtilities reports that
        /// the person is the current user. OnControlLoaded is raised after the controls have been
        /// filled.
        /// </summary>
        public void ShowPersonDetails(PersonItem person)
        {
            _currentPerson = person;
            youPanel.Visible = OutlookUtilities.IsCurrentUser(person);

            UpdateControls();

            OnControlLoaded();
        }

        private PersonItem Person { get { return _currentPerson; } }

        /// <summary>
        /// For a non-null person, fills every label and button from it and starts loading the
        /// picture. For null, it disables the address-based buttons and falls back to ClearControl.
        /// </summary>
        private void UpdateControls()
        {
            if (_currentPerson != null)
            {
                // Mail and meeting need an address; Facebook needs a display name; LinkedIn
                // depends on WebUtilities' check of the display name. The Google button is not
                // toggled here.
                buttonSendMail.Enabled = !string.IsNullOrEmpty(_currentPerson.Address);
                buttonScheduleMeeting.Enabled = !string.IsNullOrEmpty(_currentPerson.Address);
                buttonLinkedInSearch.Enabled = WebUtilities.IsPersonSearchableInLinkedIn(_currentPerson.DisplayName);
                buttonFacebook.Enabled = !string.IsNullOrEmpty(_currentPerson.DisplayName);
                // The link is shown only when there is an Organization object, even though its
                // text comes from OrganizationName.
                organizationLink.Visible = _currentPerson.Organization != null;

                labelName.Text = string.IsNullOrEmpty(_currentPerson.DisplayName) ? string.Empty : _currentPerson.DisplayName;
                labelEmail.Text = string.IsNullOrEmpty(_currentPerson.Address) ? string.Empty : _currentPerson.Address;

                organizationLink.Text = _currentPerson.OrganizationName;
                // SizeToText runs after the new text is assigned, so the label's size matches this
                // person's organization name.
                organizationLink.SizeToText();

                // A default picture is set first. UpdatePersonPicture below replaces it only if an
                // image is available right away.
                if (!Context.FacebookManager.IsUserLoggedIn && !Context.LinkedInManager.IsUserLoggedIn)
                {
                    SetNotConnectedPicture();
                }
                else
                {
                    SetPersonPicture(Assets.PicturePlaceholder);
                }

                // The status label starts with the phone number and an empty tooltip.
                // SetFacebookStatus can later replace both with a non-empty status.
                labelStatus.Text = _currentPerson.PhoneNumber;
                labelStatus.ToolTip = string.Empty;
                UpdatePersonPicture();

                // The feedback controller is asked to refresh only when voting is enabled and a
                // controller has been assigned.
                if (FeedbackPanel.EnableVoting && FeedbackPanel.Controller != null)
                {
                    FeedbackPanel.Controller.OnUpdateNeeded();
                }
            }
            else
            {
                // The other buttons keep their last enabled state, so their click handlers check
                // for a null person themselves.
                buttonSendMail.Enabled = false;
                buttonScheduleMeeting.Enabled = false;
                organizationLink.Visible = false;

                ClearControl();
            }
        }

        /// <summary>
        /// GetPersonImage either returns an image now or returns null. A null result leaves the
        /// placeholder in place, and PictureRequestCallback is passed along for a later delivery.
        /// </summary>
        private void UpdatePersonPicture()
        {
            if (Person != null)
            {
                Image image = ItemImageUtilities.GetPersonImage(Person, PictureRequestCallback);
                if (image != null) { SetPersonPicture(image); }
            }
        }

        /// <summary>
        /// An empty or null status is ignored, so the phone number set by UpdateControls stays
        /// visible.
        /// </summary>
        private void SetFacebookStatus(string status)
        {
            if (!string.IsNullOrEmpty(status))
            {
                labelStatus.Text = status;
                labelStatus.ToolTip = status;
            }
        }

        /// <summary>
        /// Touches the control directly, so it must run on the UI thread. Any rich tooltip left by
        /// SetNotConnectedPicture is disposed once a real image is set.
        /// </summary>
        private void SetPersonPicture(Image profilePicture)
        {
            personPicture.Image = profilePicture;

            if (personPicture.RichToolTip != null)
            { // Close image tooltip on social profile image load
                personPicture.RichToolTip.Dispose();
                personPicture.RichToolTip = null;
            }
        }

        /// <summary>
        /// The tooltip is built with SideBarController. SetPersonPicture removes it again when
        /// another image replaces this one.
        /// </summary>
        private void SetNotConnectedPicture()
        {
            personPicture.Image = Assets.PicturePlaceholderNotConnected;
            personPicture.RichToolTip = SocialMediaToolTip.CreateRichTooltip(SideBarController);
        }

        /// <summary>
        /// Runs the work on the thread pool. For that reason, RequestFacebookData reports its image
        /// through SafeSetPersonPicture rather than setting the control directly.
        /// </summary>
        private void UpdateFacebookInfo()
        {
            ThreadPoolEx.QueueItem(UpdateFacebookInfoInternal);
        }

        private void UpdateFacebookInfoInternal()
        {
            if (Context.FacebookManager.IsUserLoggedIn)
            {
                RequestFacebookData();
            }
        }

        private void RequestFacebookData()
        {
            Image image = ItemImageUtilities.GetPersonImage(_currentPerson, PictureRequestCallback);
            if (image != null) { SafeSetPersonPicture(image); }
        }

        /// <summary>
        /// The parameter hides the personPicture field. A null image is skipped, and a non-null one
        /// is applied asynchronously on the UI thread.
        /// </summary>
        private void SafeSetPersonPicture(Image personPicture)
        {
            if (personPicture != null)
            {
                UiUtilities.InvokeAsync(() => SetPersonPicture(personPicture));
            }
        }

        /// <summary>
        /// Reference equality makes sure an image that arrives after the user has moved to another
        /// person is dropped instead of overwriting the new person's picture.
        /// </summary>
        private void PictureRequestCallback(PersonItem personItem, Image personImage)
        {
            if (personItem == _currentPerson)
            {
                SafeSetPersonPicture(personImage);
            }
        }

        /// <summary>
        /// Looks up a stored Twitter user name under the person's search term and opens that
        /// profile if one is found. Otherwise it runs a name search and, when the debug UI is
        /// enabled, asks for the ID, saves it under the same key and navigates to the person again.
        /// </summary>
        private void OnTwitterStatus(object sender, EventArgs e)
        {
            if (_currentPerson != null)
            {
                string key = FeedUtilities.GetPersonSearchTerm(_currentPerson);
                string twitterUserName = FeedUtilities.TwitterIdLookup(key);

                if (!string.IsNullOrEmpty(twitterUserName))
                {
                    WebUtilities.LaunchTwitterProfile(twitterUserName);
                }
                else
                {
                    WebUtilities.LaunchTwitterNameSearch(_currentPerson.DisplayName);

                    if (MercedAddIn.Context.OptionsManager.EnableDebugUi)
                    {
                        TwitterIdForm dialog = new TwitterIdForm(_currentPerson.Name) { StartPosition = FormStartPosition.CenterParent };
                        if (dialog.ShowDialog() == DialogResult.OK && !string.IsNullOrEmpty(dialog.TwitterId))
                        {
                            twitterUserName = dialog.TwitterId;
                            FeedUtilities.SaveTwitterId(key, twitterUserName);

                            ViewActivatedEventArgs eArgs = new ViewActivatedEventArgs();
                            _currentPerson.Navigate(this.SideBarController, eArgs);
                        }
                    }
                }
            }
        }

        private void OnGoogleSearch(object sender, EventArgs eventArgs)
        {
            if (_currentPerson != null)
            {
                WebUtilities.LaunchGoogleSearch(_currentPerson.DisplayName);
            }
        }

        private void OnLinkedInSearch(object sender, EventArgs eventArgs)
        {
            if (_currentPerson != null)
            {
                WebUtilities.LaunchLinkedInPersonSearch(_currentPerson.DisplayName);
            }
        }

        private void OnSendMail(object sender, EventArgs eventArgs)
        {
            if (_currentPerson != null)
            {
                _currentPerson.SendEmail();
            }
        }

        private void OnAddToContacts(object sender, EventArgs e)
        {
            if (_currentPerson != null)
            {
                _currentPerson.AddToContacts();
            }
        }

        /// <summary>
        /// The address is checked again here, in addition to the Enabled state set in
        /// UpdateControls.
        /// </summary>
        private void OnScheduleMeeting(object sender, EventArgs eventArgs)
        {
            if (_currentPerson != null && !string.IsNullOrEmpty(_currentPerson.Address))
            {
                OutlookUtilities.ScheduleMeeting(_currentPerson.Address);
            }
        }

        /// <summary>
        /// When the user is logged in to Facebook, the person's page is opened; otherwise a search
        /// on the display name is launched.
        /// </summary>
        private void OnFacebookSearch(object sender, EventArgs eventArgs)
        {
            if (Context.FacebookManager.IsUserLoggedIn)
            {
                WebUtilities.LaunchFacebookPage(_currentPerson);
            }
            else
            {
                WebUtilities.LaunchFacebookSearch(_currentPerson.DisplayName);
            }
        }

        /// <summary>
        /// The source type records whether the click came from inside a PreviewPanel or from a
        /// standalone info panel. ActivatedManually marks this navigation as started by the user.
        /// </summary>
        private void OnNavigateToOrganization(object sender, EventArgs eventArgs)
        {
            if (_currentPerson.Organization != null)
            {
                ViewActivatedEventArgs args = new ViewActivatedEventArgs()
                {
                    Source = this,
                    SourceType = Parent is PreviewPanel ? EventSourceType.PreviewInfoLabelClick : EventSourceType.InfoLabelClick,
                    ActivatedManually = true
                };
                SideBarController.NavigateToOrganization(_currentPerson.Organization, args);
            }
        }

        /// <summary>
        /// Shows the social login dialog modally. After it closes, the not-connected image is
        /// swapped for the placeholder if either network is now logged in.
        /// </summary>
        private void OnGetPhotos(object sender, EventArgs eventArgs)
        {
            SocialNetworkLogin dialog = new SocialNetworkLogin(Context);
            dialog.ShowDialog(this);

            if ((Context.FacebookManager != null && Context.FacebookManager.IsUserLoggedIn) || (Context.LinkedInManager != null && Context.LinkedInManager.IsUserLoggedIn))
            {
                personPicture.Image = Assets.PicturePlaceholder;
            }
        }

        /// <summary>
        /// Resets the picture, tells the person to exclude its current profile source, deletes the
        /// block stored under the person's picture identity, and then notifies the event
        /// dispatcher. The order matters: the picture is reset first, and listeners are notified
        /// only after the block has been deleted.
        /// </summary>
        private void OnExcludeProfileImage(object sender, EventArgs eventArgs)
        {
            SetPersonPicture(Assets.PicturePlaceholder);
            Person.ExcludeCurrentProfileSource();
            Context.BlockService.Delete(ItemImageUtilities.CreatePersonPictureIdentity(Person));

            Context.EventDispatcher.NotifyProfileImageExcluded(Person);
        }
    }
}
