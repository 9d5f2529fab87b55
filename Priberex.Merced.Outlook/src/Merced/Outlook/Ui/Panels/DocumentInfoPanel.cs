/*
 * Shows a mail item's subject, received date, folder, sender, last action and sender picture.
 * ShowMessageDetails(MessageItem) looks up the Outlook mail by entry id, keeps it in a COM scope
 * and passes it to the RDOMail overload. That overload clears the panel, fills the labels, picks a
 * placeholder picture from the social login state, then asks for the sender's image. An image that
 * arrives later through the static PersonImageReceived event or the callback is applied only if
 * its person still equals Sender. The constructor subscribes to that event and Dispose
 * unsubscribes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Priberex.Merced.Core.Query;
using Priberex.Merced.Outlook.Ui.Assets;
using Priberex.Merced.Outlook.Ui.Controls;
using Priberex.Merced.Outlook.Ui.Dialogs;
using Priberex.Merced.Outlook.Ui.Views;
using Priberex.Merced.Outlook.Utilities;
using Priberex.Merced.Outlook.Model;
using Priberex.Merced.Utilities;
using Redemption;

namespace Priberex.Merced.Outlook.Ui.Panels
{
    public class DocumentInfoPanel : InfoPanel
    {
        /// <summary>
        /// Passes the short date-time string through unchanged.
        /// </summary>
        private const String DateFormat = "{0}";
        private const String LocationFormat = "Folder: {0}";
        private const String SenderFormat = "Sent by";

        private IContainer components;
        private LabelEx labelSubject;
        private Label labelDate;
        private Label labelFrom;
        private Label labelLocation;
        private PictureBoxEx senderPicture;
        private PersonActionPanel personActionPanel;
        private LabelEx labelLastAction;

        /// <summary>
        /// Holds the exact delegate added to the static event, so UnsubscribeFromEvents can remove
        /// that same instance.
        /// </summary>
        private ItemImageUtilities.PersonImageReceivedHandler _personImageReceivedHandler;

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
                // Detaching here stops the static ItemImageUtilities event from keeping a
                // reference to this disposed panel.
                UnsubscribeFromEvents();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DocumentInfoPanel));
            RectangleColors rectangleColors1 = new RectangleColors();
            RectangleColors rectangleColors2 = new RectangleColors();
            this.labelSubject = new Priberex.Merced.Outlook.Ui.Controls.LabelEx(this.components);
            this.labelDate = new System.Windows.Forms.Label();
            this.labelFrom = new System.Windows.Forms.Label();
            this.labelLocation = new System.Windows.Forms.Label();
            this.senderPicture = new Priberex.Merced.Outlook.Ui.Controls.PictureBoxEx();
            this.labelLastAction = new Priberex.Merced.Outlook.Ui.Controls.LabelEx(this.components);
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
            this.labelSubject.Ellipsis = true;
            this.labelSubject.EmptyText = "[No subject]";
            this.labelSubject.EmptyTextColor = System.Drawing.Color.Gray;
            this.labelSubject.Font = Assets.Assets.DefaultBoldFont;
            this.labelSubject.Location = new System.Drawing.Point(2, 4);
            this.labelSubject.Name = "labelSubject";
            this.labelSubject.Padding = new System.Windows.Forms.Padding(0, 0, 5, 0);
            this.labelSubject.Size = new System.Drawing.Size(242, 28);
            this.labelSubject.StyleName = null;
            this.labelSubject.TabIndex = 4;
            this.labelSubject.Text = "Subject";
            this.labelSubject.TextToHighlight = null;
            this.labelSubject.WrapText = true;
            // 
            // labelDate
            // 
            this.labelDate.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.labelDate.AutoEllipsis = true;
            this.labelDate.BackColor = System.Drawing.Color.Transparent;
            this.labelDate.Font = Assets.Assets.DefaultFont;
            this.labelDate.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.labelDate.Location = new System.Drawing.Point(39, 47);
            this.labelDate.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.labelDate.Name = "labelDate";
            this.labelDate.Size = new System.Drawing.Size(205, 13);
            this.labelDate.TabIndex = 5;
            this.labelDate.Text = "Date: ";
            // 
            // labelFrom
            // 
            this.labelFrom.AutoEllipsis = true;
            this.labelFrom.BackColor = System.Drawing.Color.Transparent;
            this.labelFrom.Font = Assets.Assets.DefaultFont;
            this.labelFrom.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.labelFrom.Location = new System.Drawing.Point(39, 33);
            this.labelFrom.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.labelFrom.Name = "labelFrom";
            this.labelFrom.Size = new System.Drawing.Size(44, 13);
            this.labelFrom.TabIndex = 19;
            this.labelFrom.Text = DocumentInfoPanel.SenderFormat;
            // 
            // labelLocation
            // 
            this.labelLocation.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.labelLocation.AutoEllipsis = true;
            this.labelLocation.BackColor = System.Drawing.Color.Transparent;
            this.labelLocation.Font = Assets.Assets.DefaultFont;
            this.labelLocation.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.labelLocation.Location = new System.Drawing.Point(39, 61);
            this.labelLocation.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.labelLocation.Name = "labelLocation";
            this.labelLocation.Size = new System.Drawing.Size(205, 13);
            this.labelLocation.TabIndex = 23;
            this.labelLocation.Text = "Location:";
            // 
            // senderPicture
            // 
            this.senderPicture.BackColor = System.Drawing.Color.Transparent;
            this.senderPicture.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(200)))), ((int)(((byte)(200)))));
            this.senderPicture.BorderWidth = 1;
            this.senderPicture.CenterHorizontally = true;
            this.senderPicture.CenterVertically = true;
            this.senderPicture.Image = ((System.Drawing.Image)(Assets.Assets.PicturePlaceholderSmall));
            this.senderPicture.Location = new System.Drawing.Point(3, 35);
            this.senderPicture.Name = "senderPicture";
            this.senderPicture.Size = new System.Drawing.Size(32, 32);
            this.senderPicture.StyleName = "PersonPicture";
            this.senderPicture.TabIndex = 24;
            this.senderPicture.TabStop = false;
            // 
            // labelLastAction
            // 
            this.labelLastAction.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.labelLastAction.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(218)))), ((int)(((byte)(218)))), ((int)(((byte)(218)))));
            this.labelLastAction.Cursor = System.Windows.Forms.Cursors.Default;
            this.labelLastAction.Ellipsis = false;
            this.labelLastAction.EmptyText = "";
            this.labelLastAction.EmptyTextColor = System.Drawing.Color.Gray;
            this.labelLastAction.Font = Assets.Assets.DefaultFont;
            this.labelLastAction.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(27)))), ((int)(((byte)(62)))), ((int)(((byte)(87)))));
            this.labelLastAction.Location = new System.Drawing.Point(2, 76);
            this.labelLastAction.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.labelLastAction.Name = "labelLastAction";
            this.labelLastAction.Padding = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.labelLastAction.Size = new System.Drawing.Size(243, 16);
            this.labelLastAction.StyleName = "LastMessageAction";
            this.labelLastAction.TabIndex = 25;
            this.labelLastAction.Text = "Last message action";
            this.labelLastAction.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.labelLastAction.TextToHighlight = null;
            this.labelLastAction.Visible = false;
            this.labelLastAction.WrapText = false;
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
            this.personActionPanel.BorderColors = rectangleColors1;
            this.personActionPanel.BorderCorner = Priberex.Merced.Outlook.Utilities.RectangleCorner.All;
            this.personActionPanel.BorderSide = Priberex.Merced.Outlook.Utilities.RectangleSide.All;
            this.personActionPanel.BorderWidth = 0;
            this.personActionPanel.CornerRadius = 0;
            this.personActionPanel.CornerRadiusLeftBottom = 0;
            this.personActionPanel.CornerRadiusLeftTop = 0;
            this.personActionPanel.CornerRadiusRightBottom = 0;
            this.personActionPanel.CornerRadiusRightTop = 0;
            this.personActionPanel.EnableGradient = false;
            this.personActionPanel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.personActionPanel.Location = new System.Drawing.Point(80, 33);
            this.personActionPanel.Name = "personActionPanel";
            this.personActionPanel.Size = new System.Drawing.Size(164, 13);
            this.personActionPanel.StyleName = null;
            this.personActionPanel.TabIndex = 26;
            // 
            // DocumentInfoPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BorderColors = rectangleColors2;
            this.Controls.Add(this.personActionPanel);
            this.Controls.Add(this.labelLastAction);
            this.Controls.Add(this.senderPicture);
            this.Controls.Add(this.labelLocation);
            this.Controls.Add(this.labelFrom);
            this.Controls.Add(this.labelDate);
            this.Controls.Add(this.labelSubject);
            this.Name = "DocumentInfoPanel";
            this.Size = new System.Drawing.Size(247, 94);
            this.StyleName = "InfoPanel";
            ((System.ComponentModel.ISupportInitialize)(this.senderPicture)).EndInit();
            this.ResumeLayout(false);

        }

        public DocumentInfoPanel()
        {
            Sender = null;

            InitializeComponent();

            SubscribeToEvents();

            // Replaces the designer's sample texts, such as "Subject" and "Date: ", with empty
            // text before any message is shown.
            ClearControl();
            labelLastAction.StyleName = "LastMessageAction";
        }

        private void SubscribeToEvents()
        {
            _personImageReceivedHandler = new ItemImageUtilities.PersonImageReceivedHandler(GenericUtilities.EventHandler<PersonItem, Image>(OnPictureReceived).Invoke);
            ItemImageUtilities.PersonImageReceived += _personImageReceivedHandler;
        }

        private void UnsubscribeFromEvents()
        {
            // The null check and the reset below let this run more than once without failing.
            if (_personImageReceivedHandler != null)
            {
                ItemImageUtilities.PersonImageReceived -= _personImageReceivedHandler;
                _personImageReceivedHandler = null;
            }
        }

        public override void ClearControl()
        {
            base.ClearControl();
            personActionPanel.ClearControl();
            labelSubject.Text = String.Empty;
            labelDate.Text = String.Empty;
            labelLocation.Text = String.Empty;
            labelFrom.Text = String.Empty;
            labelLastAction.Text = String.Empty;
            SetPersonPicture(Assets.Assets.PicturePlaceholderSmall);
            // Sender is cleared last, so an image that arrives late for the previous person fails
            // the match in OnPictureReceived.
            Sender = null;
        }

        public PersonItem Sender { get; private set; }

        protected override void UpdateHighlightedText()
        {
            base.UpdateHighlightedText();

            labelSubject.TextToHighlight = TextToHighlight;

            if (String.IsNullOrEmpty(TextToHighlight))
                labelSubject.RangesToHighlight = null;
            else
            {
                // The ranges are computed from the subject text as it is now, so this only matches
                // once the subject is set; if no snippet comes back, the earlier ranges stay in
                // place.
                ISnippet snippet = SnippetUtility.CreateDetail(labelSubject.Text, SnippetUtility.PrepareSearch(TextToHighlight));
                if (snippet != null)
                    labelSubject.RangesToHighlight = QueryUtilities.ConvertToCharacterRanges(snippet);
            }
        }

        public override void ApplyStyle()
        {
            base.ApplyStyle();
            // Each lookup passes the label's current value as the fallback, so a style without the
            // key leaves that value unchanged.
            labelLastAction.BackColor = StyleManager.GetColor(StyleName, "LastActionBackColor", labelLastAction.BackColor);
            labelLastAction.ForeColor = StyleManager.GetColor(StyleName, "LastActionTextColor", labelLastAction.ForeColor);
            labelLastAction.Font = StyleManager.GetFont(StyleName, "LastActionTextFont", labelLastAction.Font);
        }

        public void ShowMessageDetails(MessageItem messageItem)
        {
            if (messageItem != null)
            {
                RDOMail mailItem = OutlookUtilities.GetMailItemFromEntryId(messageItem.EntryId);
                // A mail that is missing or invalid leaves the panel untouched, without clearing
                // it or raising an error.
                if (mailItem != null && mailItem.IsValid())
                    using (ComObjectScope.Create(mailItem))
                        ShowMessageDetails(mailItem, messageItem.Sender);
            }
        }

        public void ShowMessageDetails(RDOMail mailItem, PersonItem sender)
        {
            // Clearing comes before the null check, so even a null argument leaves the panel empty
            // before the exception is thrown.
            ClearControl();
            if (mailItem == null)
                throw new ArgumentNullException("mailItem");

            try
            {
                if (mailItem.IsValid())
                {
                    Sender = sender;

                    // If the parent is not a valid folder, the name is empty and the location
                    // label is hidden further down.
                    RDOFolder parentFolder = mailItem.Parent as RDOFolder;
                    String folderName = parentFolder != null && parentFolder.IsValid() ? parentFolder.Name : String.Empty;

                    personActionPanel.Controller = SideBarController;
                    personActionPanel.ShowPersonDetails(sender, Parent is PreviewPanel);
                    labelLocation.Text = folderName;
                    labelSubject.Text = mailItem.Subject;
                    // An invalid received time shows "[Date not available]" instead of a formatted
                    // date.
                    labelDate.Text = mailItem.ReceivedTime.IsValid()
                        ? String.Format(DateFormat, mailItem.ReceivedTime.ToShortDateTimeString())
                        : "[Date not available]";
                    labelLocation.Text = String.Format(LocationFormat, folderName);
                    labelFrom.Text = SenderFormat;
                    labelLocation.Visible = !String.IsNullOrEmpty(folderName);
 
                    // The label is hidden first, so an empty last-action verb keeps it hidden.
                    labelLastAction.Visible = false;
                    labelLastAction.Text = OutlookUtilities.GetLastActionStringVerb(mailItem);
                    if (!String.IsNullOrEmpty(labelLastAction.Text))
                        labelLastAction.Visible = true;

                    // A null manager counts as not logged in, so the not-connected picture and its
                    // tooltip appear only when neither Facebook nor LinkedIn has a user logged in.
                    if ((Context.FacebookManager == null || !Context.FacebookManager.IsUserLoggedIn) && (Context.LinkedInManager == null || !Context.LinkedInManager.IsUserLoggedIn))
                        SetNotConnectedPicture();
                    else
                        SetPersonPicture(Assets.Assets.PicturePlaceholderSmall);
                    
                    // Runs after the placeholder is chosen, so an image that is returned at once
                    // replaces it.
                    UpdateSenderPicture();

                    OnControlLoaded();
                }
            }
            catch (Exception e)
            {
                ExceptionHandler.HandleAndReport(e);
                // After the error is reported, the panel is reset so no partly filled details stay
                // on screen.
                ClearControl();
            }
        }

        private void UpdateSenderPicture()
        {
            if (Sender != null)
            {
                senderPicture.Visible = true;

                // A non-null return is applied at once; otherwise the placeholder stays until
                // OnPictureReceived supplies an image.
                Image senderImage = ItemImageUtilities.GetPersonImage(Sender, OnPictureReceived);

                if (senderImage != null)
                    SetPersonPicture(senderImage);
            }
        }

        private void OnPictureReceived(PersonItem personItem, Image personImage)
        {
            // Comparing against Sender drops images for a person the panel no longer shows.
            if (personImage != null && personItem == Sender)
                SafeSetPersonPicture(personImage);
        }

        private void SafeSetPersonPicture(Image personPicture)
        {
            if (personPicture != null)
                UiUtilities.Invoke(() => SetPersonPicture(personPicture));
        }

        private void SetPersonPicture(Image personPicture)
        {
            senderPicture.Image = personPicture;
            // The tooltip belongs only to the not-connected picture, so setting any other picture
            // disposes it and removes it.
            if (senderPicture.RichToolTip != null)
            {
                senderPicture.RichToolTip.Dispose();
                senderPicture.RichToolTip = null;
            }
        }

        private void SetNotConnectedPicture()
        {
            senderPicture.Image = Assets.Assets.PicturePlaceholderSmallNotConnected;
            senderPicture.RichToolTip = SocialMediaToolTip.CreateRichTooltip(SideBarController);
        }

        private void OnGetPhotos(object sender, EventArgs e)
        {
            // The dialog is modal; once it closes, a login to either network switches the picture
            // back to the plain placeholder and removes the tooltip.
            new SocialNetworkLogin(Context).ShowDialog(this);
            if ((Context.FacebookManager != null && Context.FacebookManager.IsUserLoggedIn) || (Context.LinkedInManager != null && Context.LinkedInManager.IsUserLoggedIn))
                SetPersonPicture(Assets.Assets.PicturePlaceholderSmall);
        }
    }
}
