/*
 * Shows one attachment in an info panel: its name, file-type icon, received date and folder, type
 * and size text, and the sender with a picture and an organization link. ShowAttachmentDetails is
 * the entry point: it resets every field through ClearControl, stores the item in _attachmentItem,
 * then fills the controls in InitializeAttachmentInfo. The sender picture is either returned at
 * once or delivered later through PictureRequestCallback. A late picture is applied only if the
 * stored item's sender still matches. Clicking the organization link asks the side-bar controller
 * to navigate to the sender's organization, tagged by whether the panel sits in a PreviewPanel.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Priberex.Merced.Outlook.Core;
using Priberex.Merced.Outlook.Model;
using Priberex.Merced.Outlook.Ui.Assets;
using Priberex.Merced.Outlook.Ui.Core;
using Priberex.Merced.Outlook.Ui.Dialogs;
using Priberex.Merced.Outlook.Ui.Views;
using Priberex.Merced.Outlook.Utilities;

namespace Priberex.Merced.Outlook.Ui.Panels
{
    public class AttachmentInfoPanel : InfoPanel
    {
        #region Private constants

        private const string DocumentTypeFormat = "Type: {0}";
        private const string DocumentSizeFormat = "Size: {0}";
        private const string DocumentDateFormat = "{0}";
        private const string DocumentSizeUnknown = "";
        /// <summary>
        /// Joins the date with the folder name, and the type text with the size text. For example,
        /// a type "T" and a size "S" become "T, S".
        /// </summary>
        private const string DocumentInfoSeparator = ", ";

        #endregion

        #region Private variables

        /// <summary>
        /// Holds the attachment item to display information about.
        /// </summary>
        private AttachmentItem _attachmentItem;

        /// <summary>
        /// Value indicating whether separator should be shown on the left side of the control.
        /// </summary>
        private bool _enableSeparator;

        #endregion

        #region Designer variables

        /// <summary>
        /// Owns the LabelEx controls built with it in InitializeComponent, and is disposed with
        /// them in Dispose.
        /// </summary>
        private IContainer components;
        private Ui.Controls.LabelEx labelAttachmentSender;
        private Ui.Controls.LabelEx labelAttachmentName;
        private PictureBox attachmentIcon;
        private Ui.Controls.LabelEx labelDate;
        private Ui.Controls.LabelEx labelInfo;
        private Ui.Controls.PictureBoxEx senderPicture;
        private Ui.Controls.LabelEx organizationLink;
        private Ui.Controls.PersonActionPanel personActionPanel;

        #endregion

        #region Constructors

        /// <summary>
        /// InitializeComponent must run first, because SubscribeToEvents attaches to
        /// organizationLink, which is created there; swapping the calls would dereference a null
        /// field.
        /// </summary>
        public AttachmentInfoPanel()
        {
            InitializeComponent();
            SubscribeToEvents();
            UpdateControls();
        }

        #endregion

        #region Private & protected methods

        /// <summary>
        /// Subscribes to control's event handlers.
        /// </summary>
        private void SubscribeToEvents()
        {
            // The wrapped delegate makes every click on the organization link run
            // OnNavigateToOrganization.
            organizationLink.Click += new EventHandler(GenericUtilities.EventHandler<object, EventArgs>(OnNavigateToOrganization).Invoke);
        }

        /// <summary>
        /// Resets all control fields.
        /// </summary>
        public override void ClearControl()
        {
            base.ClearControl();
            personActionPanel.ClearControl();
            labelAttachmentName.Text = string.Empty;
            organizationLink.Text = string.Empty;
            labelInfo.Text = string.Empty;
            labelDate.Text = string.Empty;
            attachmentIcon.Image = Assets.Assets.Attachment;
            senderPicture.Visible = false;

            // && binds tighter than ||, so this is true when either manager exists and reports a
            // logged-in user; a null manager counts as not logged in.
            bool userLoggedIn = Context.FacebookManager != null && Context.FacebookManager.IsUserLoggedIn ||
                                Context.LinkedInManager != null && Context.LinkedInManager.IsUserLoggedIn;

            senderPicture.Image = userLoggedIn ? Assets.Assets.PicturePlaceholderSmall : Assets.Assets.PicturePlaceholderSmallNotConnected;

            // Without a logged-in network, the placeholder picture gets a tooltip offering to
            // connect. SetPersonPicture disposes it once a real picture is shown.
            if (!userLoggedIn)
                senderPicture.RichToolTip = SocialMediaToolTip.CreateRichTooltip(SideBarController);

            // Restores the link style on every clear.
            organizationLink.StyleName = "InfoPanelEntityLink";
        }

        /// <summary>
        /// Updates highlighted text in the labels.
        /// </summary>
        protected override void UpdateHighlightedText()
        {
            // The base class updates TextToHighlight first, and only the name label copies it, so
            // matches are highlighted in the attachment name alone.
            base.UpdateHighlightedText();

            // update highlighted text in labels
            labelAttachmentName.TextToHighlight = TextToHighlight;
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
        }

        /// <summary>
        /// Applies style to the control and child controls.
        /// </summary>
        public override void ApplyStyle()
        {
            base.ApplyStyle();

            organizationLink.ApplyStyle();
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Value indicating whether separator should be shown on the left side of the control.
        /// </summary>
        public bool EnableSeparator
        {
            get { return _enableSeparator; }
            set
            {
                _enableSeparator = value;
                UpdateControls();
            }
        }

        /// <summary>
        /// Updates the panel with the data stored in the attachment item.
        /// </summary>
        /// <param name="attachmentItem">Contains document information like
        /// its source contact, size, type and last modified date.</param>
        public void ShowAttachmentDetails(AttachmentItem attachmentItem)
        {
            // Clearing first stops values from a previous item from lingering when the new item
            // lacks a sender, size or folder. A null item leaves the panel in this cleared state.
            ClearControl();
            // Stored before filling the controls, because UpdateSenderPicture and the picture
            // callback read _attachmentItem rather than the parameter.
            _attachmentItem = attachmentItem;

            if (attachmentItem != null)
            {
                InitializeAttachmentInfo(attachmentItem);
            }
        }

        #endregion

        #region Private & protected methods

        private void UpdateControls()
        {
        }

        /// <summary>
        /// Sets up user interface to display information about the specified <paramref name="attachmentItem"/>.
        /// </summary>
        /// <param name="attachmentItem">Contains document information like
        /// its source contact, size, type and last modified date.</param>
        private void InitializeAttachmentInfo(AttachmentItem attachmentItem)
        {
            // set document name
            labelAttachmentName.Text = attachmentItem.Name;

            // set sender info
            if (attachmentItem.Sender != null)
            {
                // The controller is set before ShowPersonDetails is called. The second argument is
                // true only when the panel is hosted directly in a PreviewPanel.
                personActionPanel.Controller = SideBarController;
                personActionPanel.ShowPersonDetails(attachmentItem.Sender, Parent is PreviewPanel);

                organizationLink.Text = attachmentItem.Sender.OrganizationName;
                organizationLink.SizeToText();
            }
            // Called even when there is no sender; the method checks that itself, and the picture
            // then stays hidden as ClearControl left it.
            UpdateSenderPicture();

            // set last modified date
            string dateInfo = attachmentItem.ReceivedTime.IsValid() ? string.Format(DocumentDateFormat, attachmentItem.ReceivedTime.ToShortDateTimeString()) : "[Date not available]";

            // A folder name is appended only when present. For example, a date text D and a folder
            // F give "D, F"; without a folder, only D is shown.
            if (attachmentItem.Message != null && !string.IsNullOrEmpty(attachmentItem.Message.FolderName))
            {
                dateInfo += (DocumentInfoSeparator + attachmentItem.Message.FolderName);
            }
            labelDate.Text = dateInfo;

            // set document icon
            Image documentIcon = Priberex.Merced.Utilities.FileIconRegistry.GetIconForFile(attachmentItem.Name, true);

            // When the registry returns no icon, the default attachment image set in ClearControl
            // stays.
            if (documentIcon != null)
            {
                attachmentIcon.Image = documentIcon;
            }

            // set document info
            string documentInfo = Priberex.Merced.Utilities.FileIconRegistry.GetDocumentTypeForFile(attachmentItem.Name);
            // An empty or null SizeDisplay maps to DocumentSizeUnknown.
            var documentSize = string.IsNullOrEmpty(attachmentItem.SizeDisplay) ? DocumentSizeUnknown : attachmentItem.SizeDisplay;

            // The size is appended only when it has text, and the separator only when type text
            // precedes it. Type "T" and size "S" give "T, S"; no type gives "S"; no size leaves
            // "T".
            if (!string.IsNullOrEmpty(documentSize))
            {
                if (!string.IsNullOrEmpty(documentInfo))
                {
                    documentInfo += DocumentInfoSeparator;
                }

                documentInfo += documentSize;
            }

            // When both parts are empty, the label keeps the empty text set by ClearControl.
            if (!string.IsNullOrEmpty(documentInfo))
            {
                labelInfo.Text = documentInfo;
            }

            // Raised only after every field has been filled.
            OnControlLoaded();
        }

        #endregion

        #region Picture fetch & set

        /// <summary>
        /// Begins retriving picture associated with the <see cref="PersonItem"/>
        /// or sets it if it is already fetched.
        /// </summary>
        private void UpdateSenderPicture()
        {
            // The picture box is shown only for an item with a sender. A non-null return from
            // GetPersonImage is applied at once; otherwise PictureRequestCallback may deliver the
            // image later.
            if (_attachmentItem != null && _attachmentItem.Sender != null)
            {
                senderPicture.Visible = true;

                // try to obtain person picture
                Image personPicture = ItemImageUtilities.GetPersonImage(_attachmentItem.Sender, PictureRequestCallback);
                if (personPicture != null)
                {
                    SetPersonPicture(personPicture);
                }
            }
        }

        /// <summary>
        /// Used as callback to update picture of the person for which picture is rendered in panel.
        /// </summary>
        private void PictureRequestCallback(PersonItem personItem, Image personImage)
        {
            // Guards against stale replies: if the panel has since shown another attachment, its
            // sender no longer equals personItem, and the image is dropped.
            if (personImage != null && _attachmentItem != null && _attachmentItem.Sender == personItem)
            {
                SafeSetPersonPicture(personImage);
            }
        }

        /// <summary>
        /// Sets picture of the person for which picture is rendered.
        /// </summary>
        /// <param name="personPicture">Person's picture.</param>
        private void SafeSetPersonPicture(Image personPicture)
        {
            if (personPicture != null)
            {
                // The callback may run outside the control's normal flow, so the change is routed
                // through UiUtilities.InvokeAsync instead of setting the image directly.
                UiUtilities.InvokeAsync(() => SetPersonPicture(personPicture));
            }
        }

        /// <summary>
        /// Sets picture of the person for which picture is rendered.
        /// </summary>
        /// <param name="personPicture">Person's picture.</param>
        private void SetPersonPicture(Image personPicture)
        {
            senderPicture.Image = personPicture;

            // dispose tooltip, if appropriate
            if (senderPicture.RichToolTip != null)
            {
                // Once a real picture is shown, the connect prompt no longer applies. Its tooltip
                // is disposed and cleared so that a later check sees null.
                senderPicture.RichToolTip.Dispose();
                senderPicture.RichToolTip = null;
            }
        }

        /// <summary>
        /// Shows details about already selected person.
        /// </summary>
        private void OnNavigateToSender(object sender, EventArgs e)
        {
            if (_attachmentItem != null && _attachmentItem.Sender != null)
            {
                var activationEventArgs = new ViewActivatedEventArgs()
                {
                    Source = this,
                    SourceType = Parent is PreviewPanel
                        ? EventSourceType.PreviewInfoLabelClick
                        : EventSourceType.InfoLabelClick,
                    ActivatedManually = true
                };

                SideBarController.NavigateToPerson(_attachmentItem.Sender, activationEventArgs);
            }
        }

        /// <summary>
        /// Shows details about the sender's organization.
        /// </summary>
        private void OnNavigateToOrganization(object sender, EventArgs e)
        {
            // Navigation needs the sender's organization object as well as the sender; a sender
            // without one makes the click do nothing.
            if (_attachmentItem != null && _attachmentItem.Sender != null && _attachmentItem.Sender.Organization != null)
            {
                // SourceType records whether the click came from a panel hosted in a PreviewPanel
                // or from a plain info panel; ActivatedManually marks the navigation as
                // user-driven.
                var activationEventArgs = new ViewActivatedEventArgs()
                {
                    Source = this,
                    SourceType = Parent is PreviewPanel
                        ? EventSourceType.PreviewInfoLabelClick
                        : EventSourceType.InfoLabelClick,
                    ActivatedManually = true
                };

                SideBarController.NavigateToOrganization(_attachmentItem.Sender.Organization, activationEventArgs);
            }
        }

        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposing components also disposes the labels created with it; the other child
            // controls are left to the base Dispose.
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
            new System.ComponentModel.ComponentResourceManager(typeof(AttachmentInfoPanel));
            this.labelAttachmentSender = new Merced.Outlook.Ui.Controls.LabelEx(this.components);
            this.labelAttachmentName = new Merced.Outlook.Ui.Controls.LabelEx(this.components);
            this.attachmentIcon = new System.Windows.Forms.PictureBox();
            this.labelDate = new Merced.Outlook.Ui.Controls.LabelEx(this.components);
            this.labelInfo = new Merced.Outlook.Ui.Controls.LabelEx(this.components);
            this.senderPicture = new Merced.Outlook.Ui.Controls.PictureBoxEx();
            this.organizationLink = new Merced.Outlook.Ui.Controls.LabelEx(this.components);
            this.personActionPanel = new Merced.Outlook.Ui.Controls.PersonActionPanel();
            ((System.ComponentModel.ISupportInitialize)(this.attachmentIcon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.senderPicture)).BeginInit();
            this.SuspendLayout();
            // 
            // labelAttachmentSender
            // 
            this.labelAttachmentSender.AutoEllipsis = true;
            this.labelAttachmentSender.BackColor = System.Drawing.Color.Transparent;
            this.labelAttachmentSender.EmptyText = "";
            this.labelAttachmentSender.EmptyTextColor = System.Drawing.Color.Gray;
            this.labelAttachmentSender.Font = Merced.Outlook.Ui.Assets.Assets.DefaultFont;
            this.labelAttachmentSender.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.labelAttachmentSender.Location = new System.Drawing.Point(39, 33);
            this.labelAttachmentSender.Name = "labelAttachmentSender";
            this.labelAttachmentSender.Padding = new System.Windows.Forms.Padding(0, 0, 5, 0);
            this.labelAttachmentSender.Size = new System.Drawing.Size(49, 13);
            this.labelAttachmentSender.StyleName = null;
            this.labelAttachmentSender.TabIndex = 4;
            this.labelAttachmentSender.Text = "Sent by";
            this.labelAttachmentSender.TextToHighlight = null;
            // 
            // labelAttachmentName
            // 
            this.labelAttachmentName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelAttachmentName.AutoEllipsis = true;
            this.labelAttachmentName.BackColor = System.Drawing.Color.Transparent;
            this.labelAttachmentName.EmptyText = "";
            this.labelAttachmentName.EmptyTextColor = System.Drawing.Color.Gray;
            this.labelAttachmentName.Font = Merced.Outlook.Ui.Assets.Assets.DefaultBoldFont;
            this.labelAttachmentName.Location = new System.Drawing.Point(2, 4);
            this.labelAttachmentName.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.labelAttachmentName.Name = "labelAttachmentName";
            this.labelAttachmentName.Size = new System.Drawing.Size(209, 28);
            this.labelAttachmentName.StyleName = null;
            this.labelAttachmentName.TabIndex = 5;
            this.labelAttachmentName.Text = "Name";
            this.labelAttachmentName.TextToHighlight = null;
            // 
            // attachmentIcon
            // 
            this.attachmentIcon.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.attachmentIcon.BackColor = System.Drawing.Color.Transparent;
            this.attachmentIcon.Image = global::Priberex.Merced.Outlook.Ui.Assets.Assets.AttachmentIcon;
            this.attachmentIcon.Location = new System.Drawing.Point(216, 1);
            this.attachmentIcon.Name = "attachmentIcon";
            this.attachmentIcon.Size = new System.Drawing.Size(32, 32);
            this.attachmentIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.attachmentIcon.TabIndex = 16;
            this.attachmentIcon.TabStop = false;
            // 
            // labelDate
            // 
            this.labelDate.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelDate.AutoEllipsis = true;
            this.labelDate.BackColor = System.Drawing.Color.Transparent;
            this.labelDate.EmptyText = "";
            this.labelDate.EmptyTextColor = System.Drawing.Color.Gray;
            this.labelDate.Font = Merced.Outlook.Ui.Assets.Assets.DefaultFont;
            this.labelDate.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.labelDate.Location = new System.Drawing.Point(39, 47);
            this.labelDate.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.labelDate.Name = "labelDate";
            this.labelDate.Size = new System.Drawing.Size(207, 13);
            this.labelDate.StyleName = null;
            this.labelDate.TabIndex = 17;
            this.labelDate.Text = "Sent on:";
            this.labelDate.TextToHighlight = null;
            // 
            // labelInfo
            // 
            this.labelInfo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelInfo.AutoEllipsis = true;
            this.labelInfo.BackColor = System.Drawing.Color.Transparent;
            this.labelInfo.EmptyText = "";
            this.labelInfo.EmptyTextColor = System.Drawing.Color.Gray;
            this.labelInfo.Font = Merced.Outlook.Ui.Assets.Assets.DefaultFont;
            this.labelInfo.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.labelInfo.Location = new System.Drawing.Point(39, 61);
            this.labelInfo.Name = "labelInfo";
            this.labelInfo.Size = new System.Drawing.Size(207, 13);
            this.labelInfo.StyleName = null;
            this.labelInfo.TabIndex = 4;
            this.labelInfo.Text = "Info:";
            this.labelInfo.TextToHighlight = null;
            // 
            // senderPicture
            // 
            this.senderPicture.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(200)))), ((int)(((byte)(200)))));
            this.senderPicture.BorderWidth = 1;
            this.senderPicture.CenterHorizontally = true;
            this.senderPicture.CenterVertically = true;
            this.senderPicture.Image = global::Priberex.Merced.Outlook.Ui.Assets.Assets.PicturePlaceholderSmall;
            this.senderPicture.Location = new System.Drawing.Point(3, 35);
            this.senderPicture.Name = "senderPicture";
            this.senderPicture.Size = new System.Drawing.Size(32, 32);
            this.senderPicture.StyleName = "PersonPicture";
            this.senderPicture.TabIndex = 25;
            this.senderPicture.TabStop = false;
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
            this.organizationLink.Font = Merced.Outlook.Ui.Assets.Assets.DefaultFont;
            this.organizationLink.ForeColor = System.Drawing.Color.RoyalBlue;
            this.organizationLink.Location = new System.Drawing.Point(39, 75);
            this.organizationLink.Margin = new System.Windows.Forms.Padding(0);
            this.organizationLink.Name = "organizationLink";
            this.organizationLink.Padding = new System.Windows.Forms.Padding(0, 0, 5, 0);
            this.organizationLink.Size = new System.Drawing.Size(207, 13);
            this.organizationLink.StyleName = "";
            this.organizationLink.TabIndex = 26;
            this.organizationLink.Text = "Organization";
            this.organizationLink.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.organizationLink.TextToHighlight = null;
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
            this.personActionPanel.BorderColors = new Merced.Outlook.Utilities.RectangleColors();
            this.personActionPanel.BorderCorner = Merced.Outlook.Utilities.RectangleCorner.All;
            this.personActionPanel.BorderSide = Merced.Outlook.Utilities.RectangleSide.All;
            this.personActionPanel.BorderWidth = 0;
            this.personActionPanel.Controller = null;
            this.personActionPanel.CornerRadius = 0;
            this.personActionPanel.CornerRadiusLeftBottom = 0;
            this.personActionPanel.CornerRadiusLeftTop = 0;
            this.personActionPanel.CornerRadiusRightBottom = 0;
            this.personActionPanel.CornerRadiusRightTop = 0;
            this.personActionPanel.EnableGradient = false;
            this.personActionPanel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.personActionPanel.Location = new System.Drawing.Point(80, 33);
            this.personActionPanel.Name = "personActionPanel";
            this.personActionPanel.Person = null;
            this.personActionPanel.Size = new System.Drawing.Size(166, 13);
            this.personActionPanel.StyleName = null;
            this.personActionPanel.TabIndex = 27;
            // 
            // AttachmentInfoPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BorderColors = new Merced.Outlook.Utilities.RectangleColors();
            this.Controls.Add(this.personActionPanel);
            this.Controls.Add(this.organizationLink);
            this.Controls.Add(this.senderPicture);
            this.Controls.Add(this.labelDate);
            this.Controls.Add(this.attachmentIcon);
            this.Controls.Add(this.labelAttachmentName);
            this.Controls.Add(this.labelInfo);
            this.Controls.Add(this.labelAttachmentSender);
            this.Name = "AttachmentInfoPanel";
            this.Size = new System.Drawing.Size(251, 92);
            this.StyleName = "InfoPanel";
            ((System.ComponentModel.ISupportInitialize)(this.attachmentIcon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.senderPicture)).EndInit();
            this.ResumeLayout(false);

		}

        #endregion
    }
}
