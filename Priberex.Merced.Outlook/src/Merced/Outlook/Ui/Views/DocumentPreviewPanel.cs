/*
 * Shows an email message as a stack of panels: header details, message actions, an entity cloud,
 * the body text, attachments and a hidden feedback strip. ActivateItem fills the header, actions
 * and body panels from a MessageItem. Entity-cloud data arrives separately as two result sets:
 * InitializeData supplies the entities to display and UseData supplies the ones to highlight. The
 * cloud is redrawn only once both are present, whichever arrives last. ClearControl drops both
 * sets, so the next item waits for fresh data.
 */
namespace Priberex.Merced.Outlook.Ui.Views
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;

    using Priberex.Merced.Outlook.Model;
    using Priberex.Merced.Outlook.Ui.Assets;
    using Priberex.Merced.Outlook.Ui.Controls.Cloud;
    using Priberex.Merced.Outlook.Ui.Core;
    using Priberex.Merced.Outlook.Ui.Panels;
    using Priberex.Merced.Outlook.Utilities;
    using AttachmentsPanel = Priberex.Merced.Outlook.Ui.Panels.AttachmentsPanel;
    using DocumentInfoPanel = Priberex.Merced.Outlook.Ui.Panels.DocumentInfoPanel;
    using FeedbackInfoPanel = Priberex.Merced.Outlook.Ui.Panels.FeedbackInfoPanel;
    using NodeKind = Priberex.Merced.Core.NodeKind;
    using PanelSizeMode = Priberex.Merced.Outlook.Ui.Panels.DataPanel.PanelSizeMode;
    using StyleManager = Priberex.Merced.Outlook.Utilities.StyleManager;
    using ViewFeedbackController2 = Priberex.Merced.Outlook.Ui.Panels.ViewFeedbackController2;

    public class DocumentPreviewPanel : PreviewPanel
    {
        private System.ComponentModel.IContainer components;
        private DocumentInfoPanel documentInfoPanel;
        private AttachmentsPanel attachmentsPanel;
        private TextPreviewPanel previewPanel;
        private MessagePreviewActionsPanel2 messageActionsPanel;
        private FeedbackInfoPanel feedbackInfoPanel;
        private CloudControl entityCloud;
        private ViewFeedbackController2 _feebackActionsController;
        private bool _showEntityCloud;

        public DocumentPreviewPanel(bool allowPreviews)
        {
            // Must run first, since every panel field and entityCloud are created here and used
            // below.
            InitializeComponent();

            // Replaces the designer's MaximizedSize of 335x351 with the full designed size,
            // 400x425.
            MaximizedSize = Size;

            StyleName = "DocumentView";

            ViewIcon = Assets.MessageIcon;
            ViewTitle = Properties.Resources.ViewTitleMessage;

            AttachmentsPanel.EnablePopupPreviews = allowPreviews;
            AttachmentsPanel.EnableFiltering = false;
            MessageActionsPanel.EnableFeedback = true;
            // Wires the feedback controller into the actions panel's own feedback area;
            // EnableFeedback is switched on just before.
            MessageActionsPanel.FeedbackActionsController = new ViewFeedbackController2(
                this, MessageActionsPanel.FeedbackPanel);
            FeedbackInfoPanel.Visible = false;
            AddPanel(DocumentInfoPanel);
            AddPanel(MessageActionsPanel);
            AddPanel(entityCloud);
            AddPanel(PreviewPanel);
            AddPanel(AttachmentsPanel);
            AddPanel(FeedbackInfoPanel);
            // Forces the attachments panel's handle to be created now, even though it may be
            // hidden.
            AttachmentsPanel.CreateControl();
            InitializeCloud();
        }

        /// <summary>
        /// Links the controller and the cloud control to each other, so entityCloud must already
        /// exist.
        /// </summary>
        private void InitializeCloud()
        {
            CloudController = new CloudController(new Cloud(), entityCloud, null);
            entityCloud.CloudController = CloudController;
        }

        public override void ApplyStyle()
        {
            // With no style registered under StyleName, all colours and sizes keep their current
            // values.
            if (StyleManager.HasStyle(StyleName))
            {
                ViewColor = StyleManager.GetColor(StyleName, "Color", ViewColor);
                BackColor = StyleManager.GetColor(StyleName, "PreviewBackColor", BackColor);

                MinimizedSize = StyleManager.GetSize(StyleName, "PreviewMinimizedSize", MinimizedSize);
                // Only the minimized height is scaled, and the cast truncates: 95 high with a
                // factor of 1.25 gives 118.75, stored as 118. MaximizedSize is not scaled.
                MinimizedSize = new Size(
                    MinimizedSize.Width, (int) (MinimizedSize.Height*StyleManager.VerticalScalingFactor));

                MaximizedSize = StyleManager.GetSize(StyleName, "PreviewMaximizedSize", MaximizedSize);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Sets designer positions and appearance for the child panels; the constructor then
        /// registers them through AddPanel in its own order.
        /// </summary>
        private void InitializeComponent()
        {
            this.documentInfoPanel = new DocumentInfoPanel();
            this.attachmentsPanel = new AttachmentsPanel();
            this.previewPanel = new TextPreviewPanel();
            this.messageActionsPanel = new MessagePreviewActionsPanel2();
            this.feedbackInfoPanel = new FeedbackInfoPanel();
            this.entityCloud = new CloudControl();
            this.SuspendLayout();
            // 
            // documentInfoPanel
            // 
            this.documentInfoPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.documentInfoPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(238)))), ((int)(((byte)(238)))));
            this.documentInfoPanel.BackColorBegin = System.Drawing.Color.Empty;
            this.documentInfoPanel.BackColorEnd = System.Drawing.Color.Empty;
            this.documentInfoPanel.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.documentInfoPanel.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(147)))), ((int)(((byte)(179)))), ((int)(((byte)(221)))));
            this.documentInfoPanel.BorderColors = new Priberex.Merced.Outlook.Utilities.RectangleColors();
            this.documentInfoPanel.BorderCorner = Priberex.Merced.Outlook.Utilities.RectangleCorner.All;
            this.documentInfoPanel.BorderSide = Priberex.Merced.Outlook.Utilities.RectangleSide.TopLeftRight;
            this.documentInfoPanel.BorderWidth = 0;
            this.documentInfoPanel.CornerRadius = 0;
            this.documentInfoPanel.CornerRadiusLeftBottom = 0;
            this.documentInfoPanel.CornerRadiusLeftTop = 0;
            this.documentInfoPanel.CornerRadiusRightBottom = 0;
            this.documentInfoPanel.CornerRadiusRightTop = 0;
            this.documentInfoPanel.EnableGradient = false;
            this.documentInfoPanel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.documentInfoPanel.IncludeInMinimizedView = false;
            this.documentInfoPanel.Location = new System.Drawing.Point(0, 3);
            this.documentInfoPanel.Name = "documentInfoPanel";
            this.documentInfoPanel.SeparateFromPreviousPanel = true;
            this.documentInfoPanel.Size = new System.Drawing.Size(400, 94);
            this.documentInfoPanel.SizeMode = PanelSizeMode.Fixed;
            this.documentInfoPanel.StyleName = "InfoPanelStart";
            this.documentInfoPanel.TabIndex = 13;
            this.documentInfoPanel.TextToHighlight = null;
            this.documentInfoPanel.View = null;
            // 
            // attachmentsPanel
            // 
            this.attachmentsPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.attachmentsPanel.Animating = false;
            this.attachmentsPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(238)))), ((int)(((byte)(238)))));
            this.attachmentsPanel.BackColorBegin = System.Drawing.Color.Empty;
            this.attachmentsPanel.BackColorEnd = System.Drawing.Color.Empty;
            this.attachmentsPanel.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(238)))), ((int)(((byte)(238)))));
            this.attachmentsPanel.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(168)))), ((int)(((byte)(168)))), ((int)(((byte)(168)))));
            this.attachmentsPanel.BorderColors = new Utilities.RectangleColors();
            this.attachmentsPanel.BorderCorner = Utilities.RectangleCorner.All;
            this.attachmentsPanel.BorderSide = Utilities.RectangleSide.All;
            this.attachmentsPanel.BorderWidth = 1;
            this.attachmentsPanel.CornerRadius = 0;
            this.attachmentsPanel.CornerRadiusLeftBottom = 0;
            this.attachmentsPanel.CornerRadiusLeftTop = 0;
            this.attachmentsPanel.CornerRadiusRightBottom = 0;
            this.attachmentsPanel.CornerRadiusRightTop = 0;
            this.attachmentsPanel.DefaultSortedByProperty = null;
            this.attachmentsPanel.Direction = Priberex.Merced.Outlook.Ui.Panels.DirectionalListItemsPanel.ItemDirection.Mixed;
            this.attachmentsPanel.DisplayName = "Attachments";
            this.attachmentsPanel.EmptyListHandling = Priberex.Merced.Outlook.Ui.Panels.ListItemsPanel.EmptyListHandlingOptions.HidePanel;
            this.attachmentsPanel.EmptyListStatus = "There are no items in this list";
            this.attachmentsPanel.EnableCollapsing = false;
            this.attachmentsPanel.EnableFeedback = false;
            this.attachmentsPanel.EnableFiltering = false;
            this.attachmentsPanel.EnableGradient = true;
            this.attachmentsPanel.EnableHeader = true;
            this.attachmentsPanel.EnableItemBadge = false;
            this.attachmentsPanel.EnableItemIcons = true;
            this.attachmentsPanel.EnableItemState = false;
            this.attachmentsPanel.EnableMenu = false;
            this.attachmentsPanel.EnableMultiPaging = false;
            this.attachmentsPanel.EnablePopupPreviews = true;
            this.attachmentsPanel.EnableResizing = true;
            this.attachmentsPanel.EnableSubItemCountIndicator = false;
            this.attachmentsPanel.EnableSubSearch = false;
            this.attachmentsPanel.ExpandedForcedState = ItemsPanel.State.None;
            this.attachmentsPanel.ExpandedState = ItemsPanel.State.Normal;
            this.attachmentsPanel.FilterUnrelatedItems = false;
            this.attachmentsPanel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.attachmentsPanel.HeaderPrefix = "Attachments";
            this.attachmentsPanel.IncludeInMinimizedView = false;
            this.attachmentsPanel.ItemStyle = "ItemProperty";
            this.attachmentsPanel.LoadingListStatus = "Loading...";
            this.attachmentsPanel.Location = new System.Drawing.Point(0, 323);
            this.attachmentsPanel.Name = "attachmentsPanel";
            this.attachmentsPanel.NodeKind = NodeKind.EmailAttachment;
            this.attachmentsPanel.OverrideKeyboardHandling = false;
            this.attachmentsPanel.RelationKind = RelationKind.Metadata;
            this.attachmentsPanel.RowSize = Priberex.Merced.Outlook.Ui.Panels.ListItemsPanel.ItemSize.DoubleLine;
            this.attachmentsPanel.ScaleImageSize = true;
            this.attachmentsPanel.SearchCriteria = "";
            this.attachmentsPanel.SeparateFromPreviousPanel = true;
            this.attachmentsPanel.ShowItemPreviews = false;
            this.attachmentsPanel.ShowRelevanceInfo = false;
            this.attachmentsPanel.Size = new System.Drawing.Size(400, 72);
            this.attachmentsPanel.SizeMode = PanelSizeMode.DynamicSnappable;
            this.attachmentsPanel.SortedByProperty = null;
            this.attachmentsPanel.StyleName = "ListItemsPanel";
            this.attachmentsPanel.TabIndex = 20;
            this.attachmentsPanel.View = null;
            // 
            // previewPanel
            // 
            this.previewPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.previewPanel.Animating = false;
            this.previewPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.previewPanel.BackColorBegin = System.Drawing.Color.Empty;
            this.previewPanel.BackColorEnd = System.Drawing.Color.Empty;
            this.previewPanel.BaseColor = System.Drawing.Color.Empty;
            this.previewPanel.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(182)))), ((int)(((byte)(182)))), ((int)(((byte)(182)))));
            this.previewPanel.BorderColors = new Priberex.Merced.Outlook.Utilities.RectangleColors();
            this.previewPanel.BorderCorner = Priberex.Merced.Outlook.Utilities.RectangleCorner.All;
            this.previewPanel.BorderSide = Priberex.Merced.Outlook.Utilities.RectangleSide.All;
            this.previewPanel.BorderWidth = 1;
            this.previewPanel.CornerRadius = 0;
            this.previewPanel.CornerRadiusLeftBottom = 0;
            this.previewPanel.CornerRadiusLeftTop = 0;
            this.previewPanel.CornerRadiusRightBottom = 0;
            this.previewPanel.CornerRadiusRightTop = 0;
            this.previewPanel.EnableGradient = false;
            this.previewPanel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.previewPanel.IncludeInMinimizedView = false;
            this.previewPanel.Location = new System.Drawing.Point(0, 201);
            this.previewPanel.Name = "previewPanel";
            this.previewPanel.SeparateFromPreviousPanel = true;
            this.previewPanel.Size = new System.Drawing.Size(400, 119);
            this.previewPanel.SizeMode = PanelSizeMode.DynamicFlexible;
            this.previewPanel.StyleName = "TextPreviewPanel";
            this.previewPanel.TabIndex = 20;
            this.previewPanel.TextToHighlight = null;
            this.previewPanel.View = null;
            // 
            // messageActionsPanel
            // 
            this.messageActionsPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.messageActionsPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(238)))), ((int)(((byte)(238)))));
            this.messageActionsPanel.BackColorBegin = System.Drawing.Color.Empty;
            this.messageActionsPanel.BackColorEnd = System.Drawing.Color.Empty;
            this.messageActionsPanel.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.messageActionsPanel.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(147)))), ((int)(((byte)(179)))), ((int)(((byte)(221)))));
            this.messageActionsPanel.BorderColors = new Priberex.Merced.Outlook.Utilities.RectangleColors();
            this.messageActionsPanel.BorderCorner = Priberex.Merced.Outlook.Utilities.RectangleCorner.All;
            this.messageActionsPanel.BorderSide = Priberex.Merced.Outlook.Utilities.RectangleSide.BottomLeftRight;
            this.messageActionsPanel.BorderWidth = 0;
            this.messageActionsPanel.CornerRadius = 0;
            this.messageActionsPanel.CornerRadiusLeftBottom = 0;
            this.messageActionsPanel.CornerRadiusLeftTop = 0;
            this.messageActionsPanel.CornerRadiusRightBottom = 0;
            this.messageActionsPanel.CornerRadiusRightTop = 0;
            this.messageActionsPanel.EnableFeedback = false;
            this.messageActionsPanel.EnableGradient = false;
            this.messageActionsPanel.EnableSeparator = false;
            this.messageActionsPanel.FeedbackActionsController = null;
            this.messageActionsPanel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.messageActionsPanel.IncludeInMinimizedView = false;
            this.messageActionsPanel.Location = new System.Drawing.Point(0, 97);
            this.messageActionsPanel.Name = "messageActionsPanel";
            this.messageActionsPanel.SeparateFromPreviousPanel = false;
            this.messageActionsPanel.Size = new System.Drawing.Size(400, 29);
            this.messageActionsPanel.SizeMode = PanelSizeMode.Fixed;
            this.messageActionsPanel.StyleName = "InfoPanelEnd";
            this.messageActionsPanel.TabIndex = 22;
            this.messageActionsPanel.View = null;
            // 
            // feedbackInfoPanel
            // 
            this.feedbackInfoPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.feedbackInfoPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(217)))), ((int)(((byte)(196)))), ((int)(((byte)(228)))));
            this.feedbackInfoPanel.BackColorBegin = System.Drawing.Color.Empty;
            this.feedbackInfoPanel.BackColorEnd = System.Drawing.Color.Empty;
            this.feedbackInfoPanel.BaseColor = System.Drawing.Color.Empty;
            this.feedbackInfoPanel.BorderColor = System.Drawing.Color.Empty;
            this.feedbackInfoPanel.BorderColors = new Priberex.Merced.Outlook.Utilities.RectangleColors();
            this.feedbackInfoPanel.BorderCorner = Priberex.Merced.Outlook.Utilities.RectangleCorner.All;
            this.feedbackInfoPanel.BorderSide = Priberex.Merced.Outlook.Utilities.RectangleSide.All;
            this.feedbackInfoPanel.BorderWidth = 0;
            this.feedbackInfoPanel.CornerRadius = 0;
            this.feedbackInfoPanel.CornerRadiusLeftBottom = 0;
            this.feedbackInfoPanel.CornerRadiusLeftTop = 0;
            this.feedbackInfoPanel.CornerRadiusRightBottom = 0;
            this.feedbackInfoPanel.CornerRadiusRightTop = 0;
            this.feedbackInfoPanel.EnableGradient = false;
            this.feedbackInfoPanel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.feedbackInfoPanel.IncludeInMinimizedView = false;
            this.feedbackInfoPanel.Location = new System.Drawing.Point(0, 398);
            this.feedbackInfoPanel.Name = "feedbackInfoPanel";
            this.feedbackInfoPanel.SeparateFromPreviousPanel = true;
            this.feedbackInfoPanel.Size = new System.Drawing.Size(400, 25);
            this.feedbackInfoPanel.SizeMode = PanelSizeMode.DynamicFlexible;
            this.feedbackInfoPanel.StyleName = null;
            this.feedbackInfoPanel.TabIndex = 23;
            this.feedbackInfoPanel.View = null;
            // 
            // entityCloud
            // 
            this.entityCloud.BackColor = System.Drawing.Color.Azure;
            this.entityCloud.BackColorBegin = System.Drawing.Color.Empty;
            this.entityCloud.BackColorEnd = System.Drawing.Color.Empty;
            this.entityCloud.BaseColor = System.Drawing.Color.Empty;
            this.entityCloud.BorderColor = System.Drawing.Color.Empty;
            this.entityCloud.BorderColors = new Priberex.Merced.Outlook.Utilities.RectangleColors();
            this.entityCloud.BorderCorner = Priberex.Merced.Outlook.Utilities.RectangleCorner.All;
            this.entityCloud.BorderSide = Priberex.Merced.Outlook.Utilities.RectangleSide.All;
            this.entityCloud.BorderWidth = 0;
            this.entityCloud.CloudController = null;
            this.entityCloud.CornerRadius = 0;
            this.entityCloud.CornerRadiusLeftBottom = 0;
            this.entityCloud.CornerRadiusLeftTop = 0;
            this.entityCloud.CornerRadiusRightBottom = 0;
            this.entityCloud.CornerRadiusRightTop = 0;
            this.entityCloud.EnableGradient = false;
            this.entityCloud.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.entityCloud.IncludeInMinimizedView = false;
            this.entityCloud.Location = new System.Drawing.Point(0, 132);
            this.entityCloud.MaxLines = 3;
            this.entityCloud.Name = "entityCloud";
            this.entityCloud.ReadOnly = true;
            this.entityCloud.SeparateFromPreviousPanel = true;
            this.entityCloud.Size = new System.Drawing.Size(400, 63);
            this.entityCloud.SizeMode = PanelSizeMode.DynamicSnappable;
            this.entityCloud.StyleName = "EntityCloud";
            this.entityCloud.TabIndex = 24;
            this.entityCloud.View = null;
            // 
            // DocumentPreviewPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.entityCloud);
            this.Controls.Add(this.feedbackInfoPanel);
            this.Controls.Add(this.messageActionsPanel);
            this.Controls.Add(this.previewPanel);
            this.Controls.Add(this.attachmentsPanel);
            this.Controls.Add(this.documentInfoPanel);
            this.MaximizedSize = new System.Drawing.Size(335, 351);
            this.MinimizedSize = new System.Drawing.Size(335, 351);
            this.Name = "DocumentPreviewPanel";
            this.Size = new System.Drawing.Size(400, 425);
            this.ResumeLayout(false);

        }

        #endregion

        public DocumentInfoPanel DocumentInfoPanel
        {
            get { return documentInfoPanel; }
        }

        public AttachmentsPanel AttachmentsPanel
        {
            get { return attachmentsPanel; }
        }

        public TextPreviewPanel PreviewPanel
        {
            get { return previewPanel; }
        }

        public MessagePreviewActionsPanel2 MessageActionsPanel
        {
            get { return messageActionsPanel; }
        }

        public FeedbackInfoPanel FeedbackInfoPanel
        {
            get { return feedbackInfoPanel; }
        }

        public ViewFeedbackController2 FeebackActionsController
        {
            get { return _feebackActionsController; }
        }

        public bool EntitiyCloudVisible
        {
            get
            {
                return _showEntityCloud;
            }
            set
            {
                // The flag and the control's visibility are set together so they stay in step.
                _showEntityCloud = value;
                entityCloud.Visible = value;
            }
        }

        private CloudController CloudController { get; set; }
        /// <summary>
        /// Entities to draw in the cloud, taken from non-attachment data in InitializeData; null
        /// until that data arrives.
        /// </summary>
        private IEnumerable<ICloudItem> DisplayItems { get; set; }
        /// <summary>
        /// Entities to emphasise, taken from UseData; null until that data arrives.
        /// </summary>
        private IEnumerable<ICloudItem> HighlightItems { get; set; }

        public override void ActivateItem(Item item, Item initiatingItem)
        {
            // Base activation runs before the type check, so an item that is not a MessageItem, or
            // null, throws after the base has already processed it.
            base.ActivateItem(item, initiatingItem);

            MessageItem mailItem = item as MessageItem;
            if (mailItem == null)
                throw new ArgumentNullException(@"mailItem");

            // A failure while filling any panel is reported and the control is cleared instead of
            // the exception propagating.
            try
            {
                ViewTitle = mailItem.IsRssMessage()
                                ? Properties.Resources.ViewTitleRss
                                : Properties.Resources.ViewTitleMessage;
                ViewIcon = mailItem.IsRssMessage()
                               ? Assets.MessageIcon
                               : Assets.MessageIcon;

                DocumentInfoPanel.ShowMessageDetails(mailItem);
                MessageActionsPanel.ShowMessageDetails(mailItem);
                PreviewPanel.ShowTextPreview(mailItem.Body);
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleAndReport(ex);
                ClearControl();
            }
        }

        public override void ClearControl()
        {
            base.ClearControl();

            DisplayItems = null;
            HighlightItems = null;
        }

        public override void PreInitializeData(AsyncQueryState state)
        {
            base.PreInitializeData(state);

            // First-page data is requested only for non-attachment queries; no request is made
            // here for attachment queries.
            if (state.NodeKind != NodeKind.EmailAttachment)
                state.RequestFirstPageData(null);
        }

        public override void InitializeData(NodeEnumerator nodeEnumerator)
        {
            // Data callbacks may arrive on a worker thread. Cloud data re-enters the call on the UI
            // thread before the base class or any control or cloud state sees it, so it is handled
            // once.
            if (nodeEnumerator.NodeKind != NodeKind.EmailAttachment && InvokeRequired)
            {
                UiUtilities.Invoke(() => this.InitializeData(nodeEnumerator));
                return;
            }

            // Attachment data reaches the base class on the calling thread, because only
            // non-attachment data is marshalled above.
            base.InitializeData(nodeEnumerator);

            if (nodeEnumerator.NodeKind != NodeKind.EmailAttachment)
            {
                DisplayItems = SearchPad.GetCloudItems(nodeEnumerator);
                // If highlight data came first, this call completes the pair and draws the cloud.
                if (HighlightItems != null) DisplayAndHighlightCommonEntities();
            }
        }

        public override void UseData(NodeEnumerator nodeEnumerator)
        {
            // Unlike InitializeData, every call is marshalled to the UI thread whatever its node
            // kind.
            if (InvokeRequired)
            {
                UiUtilities.Invoke(() => this.UseData(nodeEnumerator));
                return;
            }
            HighlightItems = SearchPad.GetCloudItems(nodeEnumerator);
            // If display data came first, this call completes the pair and draws the cloud.
            if (DisplayItems != null) DisplayAndHighlightCommonEntities();
        }

        private void DisplayAndHighlightCommonEntities()
        {
            // Display runs before Highlight so that highlighting applies to the newly displayed
            // set. UpdateLayout then lets the panel stack adjust to the cloud's new content.
            CloudController.Display(DisplayItems);
            CloudController.Highlight(HighlightItems);
            UpdateLayout();
        }

        protected override void UpdateHighlightedText()
        {
            base.UpdateHighlightedText();

            // Sends the current search text to both the body preview and the header panel, so
            // matches are marked in each.
            PreviewPanel.TextToHighlight = TextToHighlight;
            DocumentInfoPanel.TextToHighlight = TextToHighlight;
        }
    }
}
