/*
 * Shows one mail or RSS message as a vertical stack of panels: header info, actions, suggested
 * actions, recipients, related messages, attachments, links, and two more item lists when the
 * debug UI option is on. The constructor runs CreateContent, which builds every panel through
 * InitializeComponent and passes them to AddPanel in a fixed order. ShowEmailDetails clears the
 * view, stores the message and fills the info and actions panels. OnViewReady then asks the side
 * bar controller for message info aimed at this view. Dispose reaches DestroyContent, which
 * releases the component container and drops the panel references.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Web;
using System.Windows.Forms;

using Priberex.Merced.Core;
using Priberex.Merced.Outlook.Core;
using Priberex.Merced.Outlook.Utilities;
using Priberex.Merced.Outlook.Ui.Core;
using Priberex.Merced.Outlook.Model;
using Priberex.Merced.Outlook.Ui.Assets;
using Priberex.Merced.Outlook.Ui.Panels;
using Priberex.Merced.Outlook.Properties;

using Redemption;

namespace Priberex.Merced.Outlook.Ui.Views
{
    public class DocumentViewPanel : ViewPanel
    {
        #region Private fields
        
        /// <summary>
        /// The message on display. ShowEmailDetails resets it to null first, so CreateHistoryItem
        /// returns null and OnViewReady passes null until a message has been assigned.
        /// </summary>
        private MessageItem _messageItem;

        /// <summary>
        /// DestroyContent disposes this and clears the panel fields only when it is non-null.
        /// </summary>
        private IContainer components;

        // Panels
        private RecipientsPanel recipientsPanel;
        private RelatedMessagesPanel messagesPanel;
        private NamedItemsPanel extractedItemsPanel;
        private DocumentInfoPanel documentInfoPanel;
        private MessagePreviewActionsPanel2 messageActionsPanel;
        private NamedItemsPanel extraItemsPanel;
        private MessageAttachmentsPanel attachmentsPanel;
        private SuggestedMessageActionsPanel suggestedActionsPanel;
        private LinksPanel linksPanel;

        #endregion

        #region Public methods

        /// <summary>
        /// Default icon and title are set before the panels exist; ShowEmailDetails later switches
        /// the title for RSS messages.
        /// </summary>
        public DocumentViewPanel()
        {
            ViewIcon = Assets.Assets.MessageIcon;
            ViewTitle = Resources.ViewTitleMessage;

            CreateContent();

            
            StyleName = "DocumentView";
        }

        protected override void CreateContent()
        {
            InitializeComponent();

            // Read once, so changing the option later does not add the debug panels to a view that
            // already exists.
            bool debugMode = MercedAddIn.Context.OptionsManager.EnableDebugUi;

            AddPanel(DocumentInfoPanel);
            AddPanel(MessageActionsPanel);
            AddPanel(SuggestedActionsPanel);
            AddPanel(RecipientsPanel);
            AddPanel(MessagesPanel);
            AddPanel(AttachmentsPanel);
            AddPanel(LinksPanel);

            if (debugMode)
            {
                AddPanel(ExtractedItemsPanel);
                AddPanel(ExtraItemsPanel);
            }

            // controlled on creation
            ExtractedItemsPanel.Visible = debugMode;
            ExtraItemsPanel.Visible = debugMode;

            // These lines must follow InitializeComponent, which sets EnableFiltering to false;
            // this turns it back on for attachments only.
            AttachmentsPanel.EnablePopupPreviews = true;

            AttachmentsPanel.EnableFiltering = true;
        }

        protected override void DestroyContent()
        {
            if (components != null)
            {

                components.Dispose();
                components = null;

                messagesPanel = null;
                recipientsPanel = null;
                extractedItemsPanel = null;
                documentInfoPanel = null;
                messageActionsPanel = null;
                extraItemsPanel = null;
                attachmentsPanel = null;
                suggestedActionsPanel = null;
                linksPanel = null;
                                
            }

        }

        /// <summary>
        /// The base call runs first, then message info is requested for whatever _messageItem holds
        /// at that moment.
        /// </summary>
        public override void OnViewReady()
        {
            base.OnViewReady();
            SideBarController.RequestMessageInfo(_messageItem, OutlookSideBarController.ResultsTarget.View);
        }

        public override void ApplyStyle()
        {
            // Colors change only when the style is registered, and each lookup receives the
            // current color as its third argument.
            if (StyleManager.HasStyle(StyleName))
            {
                this.ViewColor = StyleManager.GetColor(StyleName, "Color", this.ViewColor);
                this.BackColor = StyleManager.GetColor(StyleName, "ViewBackColor", this.BackColor);
            }
        }

        #endregion

        #region Public properties

        public RecipientsPanel RecipientsPanel
        {
            get
            {
                return recipientsPanel;
            }
        }

        public SuggestedMessageActionsPanel SuggestedActionsPanel
        {
            get
            {
                return suggestedActionsPanel;
            }
        }

        public AttachmentsPanel AttachmentsPanel
        {
            get
            {
                return attachmentsPanel;
            }
        }

        public NamedItemsPanel ExtractedItemsPanel
        {
            get
            {
                return extractedItemsPanel;
            }
        }

        public MessagesPanel MessagesPanel
        {
            get
            {
                return messagesPanel;
            }
        }

        public LinksPanel LinksPanel
        {
            get
            {
                return linksPanel;
            }
        }

        public DocumentInfoPanel DocumentInfoPanel
        {
            get
            {
                return documentInfoPanel;
            }
        }

        public MessagePreviewActionsPanel2 MessageActionsPanel
        {
            get
            {
                return messageActionsPanel;
            }
        }

        public NamedItemsPanel ExtraItemsPanel
        {
            get
            {
                return extraItemsPanel;
            }
        }

        public PersonItem Sender
        {
            get
            {
                return this.DocumentInfoPanel.Sender;
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Returns null while no message is shown, so callers must handle a missing history entry.
        /// </summary>
        public override ViewHistoryItem CreateHistoryItem()
        {
            DocumentViewHistoryItem item = null;

            if (_messageItem != null)
            {
                item = new DocumentViewHistoryItem(this, _messageItem);
            }

            return item;
        }

        public void ShowEmailDetails(Item item)
        {
            // A non-MessageItem argument becomes null here, and reading EntryId then throws
            // NullReferenceException before the ArgumentNullException check is reached.
            MessageItem messageItem = item as MessageItem;
            var mailItem = OutlookUtilities.GetMailItemFromEntryId(messageItem.EntryId);

            ShowEmailDetails(mailItem, messageItem);
        }

        public void ShowEmailDetails(RDOMail mailItem, MessageItem messageItem)
        {
            // Clearing and resetting come before the null check, so a null message still leaves
            // the view empty when the exception is thrown.
            ClearControl();

            _messageItem = null;

            if (messageItem == null)
            {
                throw new ArgumentNullException("messageItem");
            }

            // Failures while filling panels are reported and swallowed; _messageItem and
            // CurrentItem stay set even if a panel was not filled.
            try
            {
                _messageItem = messageItem;
                CurrentItem = _messageItem;
                
                ViewTitle = messageItem.IsRssMessage() ? Resources.ViewTitleRss : Resources.ViewTitleMessage;
                ViewIcon = messageItem.IsRssMessage() ? Priberex.Merced.Outlook.Ui.Assets.Assets.MessageIcon : Priberex.Merced.Outlook.Ui.Assets.Assets.MessageIcon; 

                DocumentInfoPanel.ShowMessageDetails(mailItem, _messageItem.Sender);

                // show actions message panel
                MessageActionsPanel.ShowMessageDetails(_messageItem);
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleAndReport(ex);
            }

        }

        #endregion


        #region Implimentation

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Panels are released only on explicit disposal, not from a finalizer path.
                DestroyContent();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates all nine panels, sets their look and list behavior, and adds them to Controls
        /// between SuspendLayout and ResumeLayout(false), so layout is not redone after each
        /// property set.
        /// </summary>
        private void InitializeComponent()
        {
            this.messagesPanel = new Priberex.Merced.Outlook.Ui.Panels.RelatedMessagesPanel();
            this.recipientsPanel = new Priberex.Merced.Outlook.Ui.Panels.RecipientsPanel();
            this.extractedItemsPanel = new Priberex.Merced.Outlook.Ui.Panels.NamedItemsPanel();
            this.documentInfoPanel = new Priberex.Merced.Outlook.Ui.Panels.DocumentInfoPanel();
            this.messageActionsPanel = new Priberex.Merced.Outlook.Ui.Panels.MessagePreviewActionsPanel2();
            this.extraItemsPanel = new Priberex.Merced.Outlook.Ui.Panels.NamedItemsPanel();
            this.attachmentsPanel = new Priberex.Merced.Outlook.Ui.Panels.MessageAttachmentsPanel();
            this.suggestedActionsPanel = new Priberex.Merced.Outlook.Ui.Panels.SuggestedMessageActionsPanel();
            this.linksPanel = new Priberex.Merced.Outlook.Ui.Panels.LinksPanel();
            this.SuspendLayout();
            // 
            // messagesPanel
            // 
            this.messagesPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.messagesPanel.Animating = false;
            this.messagesPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(238)))), ((int)(((byte)(238)))));
            this.messagesPanel.BackColorBegin = System.Drawing.Color.Empty;
            this.messagesPanel.BackColorEnd = System.Drawing.Color.Empty;
            this.messagesPanel.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(238)))), ((int)(((byte)(238)))));
            this.messagesPanel.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(168)))), ((int)(((byte)(168)))), ((int)(((byte)(168)))));
            this.messagesPanel.BorderColors = new Priberex.Merced.Outlook.Utilities.RectangleColors();
            this.messagesPanel.BorderCorner = Priberex.Merced.Outlook.Utilities.RectangleCorner.All;
            this.messagesPanel.BorderSide = Priberex.Merced.Outlook.Utilities.RectangleSide.All;
            this.messagesPanel.BorderWidth = 1;
            this.messagesPanel.CornerRadius = 0;
            this.messagesPanel.CornerRadiusLeftBottom = 0;
            this.messagesPanel.CornerRadiusLeftTop = 0;
            this.messagesPanel.CornerRadiusRightBottom = 0;
            this.messagesPanel.CornerRadiusRightTop = 0;
            this.messagesPanel.DisplayName = "Related messages";
            this.messagesPanel.EmptyListHandling = Priberex.Merced.Outlook.Ui.Panels.ListItemsPanel.EmptyListHandlingOptions.ShowLabel;
            this.messagesPanel.EmptyListStatus = "There are no items in this list";
            this.messagesPanel.EnableCollapsing = false;
            this.messagesPanel.EnableFeedback = false;
            this.messagesPanel.EnableGradient = true;
            this.messagesPanel.EnableHeader = true;
            this.messagesPanel.EnableItemBadge = true;
            this.messagesPanel.EnableItemIcons = true;
            this.messagesPanel.EnableItemState = true;
            this.messagesPanel.EnableMenu = true;
            this.messagesPanel.EnableMultiPaging = true;
            this.messagesPanel.EnablePopupPreviews = true;
            this.messagesPanel.EnableResizing = true;
            this.messagesPanel.EnableSubItemCountIndicator = false;
            this.messagesPanel.EnableSubSearch = false;
            this.messagesPanel.ExpandedForcedState = Priberex.Merced.Outlook.Ui.Panels.ItemsPanel.State.None;
            this.messagesPanel.ExpandedState = Priberex.Merced.Outlook.Ui.Panels.ItemsPanel.State.Normal;
            this.messagesPanel.FilterUnrelatedItems = true;
            this.messagesPanel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.messagesPanel.HeaderPrefix = "Related messages";
            this.messagesPanel.HighlightOnHover = false;
            this.messagesPanel.IncludeInMinimizedView = false;
            this.messagesPanel.ItemStyle = "ItemProperty";
            this.messagesPanel.LoadingListStatus = "Loading...";
            this.messagesPanel.Location = new System.Drawing.Point(0, 245);
            this.messagesPanel.Name = "messagesPanel";
            this.messagesPanel.NodeKind = ((Priberex.Merced.Core.NodeKind)(16777216L));
            this.messagesPanel.OverrideKeyboardHandling = false;
            this.messagesPanel.RelationKind = Priberex.Merced.Outlook.Model.RelationKind.Metadata | Priberex.Merced.Outlook.Model.RelationKind.Related;
            this.messagesPanel.RowSize = Priberex.Merced.Outlook.Ui.Panels.ListItemsPanel.ItemSize.DoubleLine;
            this.messagesPanel.ScaleImageSize = true;
            this.messagesPanel.SearchCriteria = "";
            this.messagesPanel.SeparateFromPreviousPanel = true;
            this.messagesPanel.ShowItemPreviews = false;
            this.messagesPanel.ShowRelevanceInfo = false;
            this.messagesPanel.Size = new System.Drawing.Size(291, 85);
            this.messagesPanel.SizeMode = Priberex.Merced.Outlook.Ui.Panels.DataPanel.PanelSizeMode.DynamicSnappable;
            this.messagesPanel.SortedByProperty = null;
            this.messagesPanel.StyleName = "ListItemsPanel";
            this.messagesPanel.TabIndex = 13;
            this.messagesPanel.View = null;
            // 
            // recipientsPanel
            // 
            this.recipientsPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.recipientsPanel.Animating = false;
            this.recipientsPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(238)))), ((int)(((byte)(238)))));
            this.recipientsPanel.BackColorBegin = System.Drawing.Color.Empty;
            this.recipientsPanel.BackColorEnd = System.Drawing.Color.Empty;
            this.recipientsPanel.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(238)))), ((int)(((byte)(238)))));
            this.recipientsPanel.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(168)))), ((int)(((byte)(168)))), ((int)(((byte)(168)))));
            this.recipientsPanel.BorderColors = new Priberex.Merced.Outlook.Utilities.RectangleColors();
            this.recipientsPanel.BorderCorner = Priberex.Merced.Outlook.Utilities.RectangleCorner.All;
            this.recipientsPanel.BorderSide = Priberex.Merced.Outlook.Utilities.RectangleSide.All;
            this.recipientsPanel.BorderWidth = 1;
            this.recipientsPanel.CornerRadius = 0;
            this.recipientsPanel.CornerRadiusLeftBottom = 0;
            this.recipientsPanel.CornerRadiusLeftTop = 0;
            this.recipientsPanel.CornerRadiusRightBottom = 0;
            this.recipientsPanel.CornerRadiusRightTop = 0;
            this.recipientsPanel.DefaultSortedByProperty = null;
            this.recipientsPanel.DisplayName = global::Priberex.Merced.Outlook.Properties.Resources.ListHeaderPeople;
            this.recipientsPanel.EmptyListHandling = Priberex.Merced.Outlook.Ui.Panels.ListItemsPanel.EmptyListHandlingOptions.ShowLabel;
            this.recipientsPanel.EmptyListStatus = "There are no items in this list";
            this.recipientsPanel.EnableCollapsing = false;
            this.recipientsPanel.EnableFeedback = false;
            this.recipientsPanel.EnableGradient = true;
            this.recipientsPanel.EnableHeader = true;
            this.recipientsPanel.EnableItemBadge = false;
            this.recipientsPanel.EnableItemIcons = true;
            this.recipientsPanel.EnableItemState = false;
            this.recipientsPanel.EnableMenu = false;
            this.recipientsPanel.EnableMultiPaging = true;
            this.recipientsPanel.EnablePopupPreviews = true;
            this.recipientsPanel.EnableResizing = true;
            this.recipientsPanel.EnableSubItemCountIndicator = false;
            this.recipientsPanel.EnableSubSearch = false;
            this.recipientsPanel.ExpandedForcedState = Priberex.Merced.Outlook.Ui.Panels.ItemsPanel.State.None;
            this.recipientsPanel.ExpandedState = Priberex.Merced.Outlook.Ui.Panels.ItemsPanel.State.Normal;
            this.recipientsPanel.FilterUnrelatedItems = false;
            this.recipientsPanel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.recipientsPanel.HeaderPrefix = global::Priberex.Merced.Outlook.Properties.Resources.ListHeaderPeople;
            this.recipientsPanel.IncludeInMinimizedView = false;
            this.recipientsPanel.ItemStyle = "ItemProperty";
            this.recipientsPanel.LoadingListStatus = "Loading...";
            this.recipientsPanel.Location = new System.Drawing.Point(0, 157);
            this.recipientsPanel.Name = "recipientsPanel";
            this.recipientsPanel.NodeKind = ((Priberex.Merced.Core.NodeKind)(1L));
            this.recipientsPanel.OverrideKeyboardHandling = false;
            this.recipientsPanel.RelationKind = Priberex.Merced.Outlook.Model.RelationKind.Metadata;
            this.recipientsPanel.RowSize = Priberex.Merced.Outlook.Ui.Panels.ListItemsPanel.ItemSize.DoubleLine;
            this.recipientsPanel.ScaleImageSize = true;
            this.recipientsPanel.SearchCriteria = "";
            this.recipientsPanel.SeparateFromPreviousPanel = true;
            this.recipientsPanel.ShowItemPreviews = false;
            this.recipientsPanel.ShowRelevanceInfo = false;
            this.recipientsPanel.Size = new System.Drawing.Size(291, 85);
            this.recipientsPanel.SizeMode = Priberex.Merced.Outlook.Ui.Panels.DataPanel.PanelSizeMode.DynamicSnappable;
            this.recipientsPanel.SortedByProperty = null;
            this.recipientsPanel.StyleName = "ListItemsPanel";
            this.recipientsPanel.TabIndex = 13;
            this.recipientsPanel.View = null;
            // 
            // extractedItemsPanel
            // 
            this.extractedItemsPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.extractedItemsPanel.Animating = false;
            this.extractedItemsPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(238)))), ((int)(((byte)(238)))));
            this.extractedItemsPanel.BackColorBegin = System.Drawing.Color.Empty;
            this.extractedItemsPanel.BackColorEnd = System.Drawing.Color.Empty;
            this.extractedItemsPanel.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(238)))), ((int)(((byte)(238)))));
            this.extractedItemsPanel.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(168)))), ((int)(((byte)(168)))), ((int)(((byte)(168)))));
            this.extractedItemsPanel.BorderColors = new Priberex.Merced.Outlook.Utilities.RectangleColors();
            this.extractedItemsPanel.BorderCorner = Priberex.Merced.Outlook.Utilities.RectangleCorner.All;
            this.extractedItemsPanel.BorderSide = Priberex.Merced.Outlook.Utilities.RectangleSide.All;
            this.extractedItemsPanel.BorderWidth = 1;
            this.extractedItemsPanel.CornerRadius = 0;
            this.extractedItemsPanel.CornerRadiusLeftBottom = 0;
            this.extractedItemsPanel.CornerRadiusLeftTop = 0;
            this.extractedItemsPanel.CornerRadiusRightBottom = 0;
            this.extractedItemsPanel.CornerRadiusRightTop = 0;
            this.extractedItemsPanel.DefaultSortedByProperty = null;
            this.extractedItemsPanel.DisplayName = "Extracted items";
            this.extractedItemsPanel.EmptyListHandling = Priberex.Merced.Outlook.Ui.Panels.ListItemsPanel.EmptyListHandlingOptions.HidePanel;
            this.extractedItemsPanel.EmptyListStatus = "There are no items in this list";
            this.extractedItemsPanel.EnableCollapsing = false;
            this.extractedItemsPanel.EnableCustomization = false;
            this.extractedItemsPanel.EnableFeedback = false;
            this.extractedItemsPanel.EnableGradient = true;
            this.extractedItemsPanel.EnableHeader = true;
            this.extractedItemsPanel.EnableItemBadge = false;
            this.extractedItemsPanel.EnableItemIcons = true;
            this.extractedItemsPanel.EnableItemState = false;
            this.extractedItemsPanel.EnableMenu = true;
            this.extractedItemsPanel.EnableMultiPaging = false;
            this.extractedItemsPanel.EnablePopupPreviews = true;
            this.extractedItemsPanel.EnableResizing = true;
            this.extractedItemsPanel.EnableSubItemCountIndicator = false;
            this.extractedItemsPanel.EnableSubSearch = false;
            this.extractedItemsPanel.ExpandedForcedState = Priberex.Merced.Outlook.Ui.Panels.ItemsPanel.State.None;
            this.extractedItemsPanel.ExpandedState = Priberex.Merced.Outlook.Ui.Panels.ItemsPanel.State.Normal;
            this.extractedItemsPanel.FilterUnrelatedItems = false;
            this.extractedItemsPanel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.extractedItemsPanel.HeaderPrefix = "Extracted items";
            this.extractedItemsPanel.IncludeInMinimizedView = false;
            this.extractedItemsPanel.ItemStyle = "ItemProperty";
            this.extractedItemsPanel.LoadingListStatus = "Loading...";
            this.extractedItemsPanel.Location = new System.Drawing.Point(0, 512);
            this.extractedItemsPanel.Name = "extractedItemsPanel";
            this.extractedItemsPanel.NodeKind = ((Priberex.Merced.Core.NodeKind)(7L));
            this.extractedItemsPanel.OverrideKeyboardHandling = false;
            this.extractedItemsPanel.RelationKind = Priberex.Merced.Outlook.Model.RelationKind.Direct;
            this.extractedItemsPanel.RowSize = Priberex.Merced.Outlook.Ui.Panels.ListItemsPanel.ItemSize.SingleLine;
            this.extractedItemsPanel.ScaleImageSize = true;
            this.extractedItemsPanel.SearchCriteria = "";
            this.extractedItemsPanel.SeparateFromPreviousPanel = true;
            this.extractedItemsPanel.ShowItemPreviews = false;
            this.extractedItemsPanel.ShowRelevanceInfo = false;
            this.extractedItemsPanel.Size = new System.Drawing.Size(291, 85);
            this.extractedItemsPanel.SizeMode = Priberex.Merced.Outlook.Ui.Panels.DataPanel.PanelSizeMode.DynamicSnappable;
            this.extractedItemsPanel.SortedByProperty = null;
            this.extractedItemsPanel.StyleName = "ListItemsPanel";
            this.extractedItemsPanel.TabIndex = 13;
            this.extractedItemsPanel.View = null;
            // 
            // documentInfoPanel
            // 
            this.documentInfoPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.documentInfoPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(238)))), ((int)(((byte)(238)))));
            this.documentInfoPanel.BackColorBegin = System.Drawing.Color.Empty;
            this.documentInfoPanel.BackColorEnd = System.Drawing.Color.Empty;
            this.documentInfoPanel.BaseColor = System.Drawing.Color.Empty;
            this.documentInfoPanel.BorderColor = System.Drawing.Color.Empty;
            this.documentInfoPanel.BorderColors = new Priberex.Merced.Outlook.Utilities.RectangleColors();
            this.documentInfoPanel.BorderCorner = Priberex.Merced.Outlook.Utilities.RectangleCorner.All;
            this.documentInfoPanel.BorderSide = Priberex.Merced.Outlook.Utilities.RectangleSide.All;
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
            this.documentInfoPanel.Size = new System.Drawing.Size(291, 93);
            this.documentInfoPanel.SizeMode = Priberex.Merced.Outlook.Ui.Panels.DataPanel.PanelSizeMode.Fixed;
            this.documentInfoPanel.StyleName = "InfoPanelStart";
            this.documentInfoPanel.TabIndex = 13;
            this.documentInfoPanel.TextToHighlight = null;
            this.documentInfoPanel.View = null;
            // 
            // messageActionsPanel
            // 
            this.messageActionsPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.messageActionsPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(238)))), ((int)(((byte)(238)))));
            this.messageActionsPanel.BackColorBegin = System.Drawing.Color.Empty;
            this.messageActionsPanel.BackColorEnd = System.Drawing.Color.Empty;
            this.messageActionsPanel.BaseColor = System.Drawing.Color.Empty;
            this.messageActionsPanel.BorderColor = System.Drawing.Color.Empty;
            this.messageActionsPanel.BorderColors = new Priberex.Merced.Outlook.Utilities.RectangleColors();
            this.messageActionsPanel.BorderCorner = Priberex.Merced.Outlook.Utilities.RectangleCorner.All;
            this.messageActionsPanel.BorderSide = Priberex.Merced.Outlook.Utilities.RectangleSide.All;
            this.messageActionsPanel.BorderWidth = 0;
            this.messageActionsPanel.CornerRadius = 0;
            this.messageActionsPanel.CornerRadiusLeftBottom = 0;
            this.messageActionsPanel.CornerRadiusLeftTop = 0;
            this.messageActionsPanel.CornerRadiusRightBottom = 0;
            this.messageActionsPanel.CornerRadiusRightTop = 0;
            this.messageActionsPanel.EnableGradient = false;
            this.messageActionsPanel.EnableSeparator = false;
            this.messageActionsPanel.EnableFeedback = false;
            this.messageActionsPanel.FeedbackActionsController = null;
            this.messageActionsPanel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.messageActionsPanel.IncludeInMinimizedView = false;
            this.messageActionsPanel.Location = new System.Drawing.Point(0, 96);
            this.messageActionsPanel.Name = "messageActionsPanel";
            this.messageActionsPanel.SeparateFromPreviousPanel = false;
            this.messageActionsPanel.Size = new System.Drawing.Size(291, 26);
            this.messageActionsPanel.SizeMode = Priberex.Merced.Outlook.Ui.Panels.DataPanel.PanelSizeMode.Fixed;
            this.messageActionsPanel.StyleName = "InfoPanelEnd";
            this.messageActionsPanel.TabIndex = 23;
            this.messageActionsPanel.View = null;
            // 
            // extraItemsPanel
            // 
            this.extraItemsPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.extraItemsPanel.Animating = false;
            this.extraItemsPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(238)))), ((int)(((byte)(238)))));
            this.extraItemsPanel.BackColorBegin = System.Drawing.Color.Empty;
            this.extraItemsPanel.BackColorEnd = System.Drawing.Color.Empty;
            this.extraItemsPanel.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(238)))), ((int)(((byte)(238)))));
            this.extraItemsPanel.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(168)))), ((int)(((byte)(168)))), ((int)(((byte)(168)))));
            this.extraItemsPanel.BorderColors = new Priberex.Merced.Outlook.Utilities.RectangleColors();
            this.extraItemsPanel.BorderCorner = Priberex.Merced.Outlook.Utilities.RectangleCorner.All;
            this.extraItemsPanel.BorderSide = Priberex.Merced.Outlook.Utilities.RectangleSide.All;
            this.extraItemsPanel.BorderWidth = 1;
            this.extraItemsPanel.CornerRadius = 0;
            this.extraItemsPanel.CornerRadiusLeftBottom = 0;
            this.extraItemsPanel.CornerRadiusLeftTop = 0;
            this.extraItemsPanel.CornerRadiusRightBottom = 0;
            this.extraItemsPanel.CornerRadiusRightTop = 0;
            this.extraItemsPanel.DefaultSortedByProperty = null;
            this.extraItemsPanel.DisplayName = "Extra items";
            this.extraItemsPanel.EmptyListHandling = Priberex.Merced.Outlook.Ui.Panels.ListItemsPanel.EmptyListHandlingOptions.HidePanel;
            this.extraItemsPanel.EmptyListStatus = "There are no items in this list";
            this.extraItemsPanel.EnableCollapsing = false;
            this.extraItemsPanel.EnableCustomization = false;
            this.extraItemsPanel.EnableFeedback = false;
            this.extraItemsPanel.EnableGradient = true;
            this.extraItemsPanel.EnableHeader = true;
            this.extraItemsPanel.EnableItemBadge = false;
            this.extraItemsPanel.EnableItemIcons = true;
            this.extraItemsPanel.EnableItemState = false;
            this.extraItemsPanel.EnableMenu = true;
            this.extraItemsPanel.EnableMultiPaging = false;
            this.extraItemsPanel.EnablePopupPreviews = true;
            this.extraItemsPanel.EnableResizing = true;
            this.extraItemsPanel.EnableSubItemCountIndicator = false;
            this.extraItemsPanel.EnableSubSearch = false;
            this.extraItemsPanel.ExpandedForcedState = Priberex.Merced.Outlook.Ui.Panels.ItemsPanel.State.None;
            this.extraItemsPanel.ExpandedState = Priberex.Merced.Outlook.Ui.Panels.ItemsPanel.State.Normal;
            this.extraItemsPanel.FilterUnrelatedItems = false;
            this.extraItemsPanel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.extraItemsPanel.HeaderPrefix = "Extra items";
            this.extraItemsPanel.IncludeInMinimizedView = false;
            this.extraItemsPanel.ItemStyle = "ItemProperty";
            this.extraItemsPanel.LoadingListStatus = "Loading...";
            this.extraItemsPanel.Location = new System.Drawing.Point(0, 600);
            this.extraItemsPanel.Name = "extraItemsPanel";
            this.extraItemsPanel.NodeKind = ((Priberex.Merced.Core.NodeKind)(210528L));
            this.extraItemsPanel.OverrideKeyboardHandling = false;
            this.extraItemsPanel.RelationKind = Priberex.Merced.Outlook.Model.RelationKind.Direct;
            this.extraItemsPanel.RowSize = Priberex.Merced.Outlook.Ui.Panels.ListItemsPanel.ItemSize.SingleLine;
            this.extraItemsPanel.ScaleImageSize = true;
            this.extraItemsPanel.SearchCriteria = "";
            this.extraItemsPanel.SeparateFromPreviousPanel = true;
            this.extraItemsPanel.ShowItemPreviews = false;
            this.extraItemsPanel.ShowRelevanceInfo = false;
            this.extraItemsPanel.Size = new System.Drawing.Size(291, 86);
            this.extraItemsPanel.SizeMode = Priberex.Merced.Outlook.Ui.Panels.DataPanel.PanelSizeMode.DynamicSnappable;
            this.extraItemsPanel.SortedByProperty = null;
            this.extraItemsPanel.StyleName = "ListItemsPanel";
            this.extraItemsPanel.TabIndex = 24;
            this.extraItemsPanel.View = null;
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
            this.attachmentsPanel.BorderColors = new Priberex.Merced.Outlook.Utilities.RectangleColors();
            this.attachmentsPanel.BorderCorner = Priberex.Merced.Outlook.Utilities.RectangleCorner.All;
            this.attachmentsPanel.BorderSide = Priberex.Merced.Outlook.Utilities.RectangleSide.All;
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
            this.attachmentsPanel.EnableMenu = true;
            this.attachmentsPanel.EnableMultiPaging = true;
            this.attachmentsPanel.EnablePopupPreviews = true;
            this.attachmentsPanel.EnableResizing = true;
            this.attachmentsPanel.EnableSubItemCountIndicator = false;
            this.attachmentsPanel.EnableSubSearch = false;
            this.attachmentsPanel.ExpandedForcedState = Priberex.Merced.Outlook.Ui.Panels.ItemsPanel.State.None;
            this.attachmentsPanel.ExpandedState = Priberex.Merced.Outlook.Ui.Panels.ItemsPanel.State.Normal;
            this.attachmentsPanel.FilterUnrelatedItems = false;
            this.attachmentsPanel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.attachmentsPanel.HeaderPrefix = "Attachments";
            this.attachmentsPanel.IncludeInMinimizedView = false;
            this.attachmentsPanel.ItemStyle = "ItemProperty";
            this.attachmentsPanel.LoadingListStatus = "Loading...";
            this.attachmentsPanel.Location = new System.Drawing.Point(0, 333);
            this.attachmentsPanel.Name = "attachmentsPanel";
            this.attachmentsPanel.NodeKind = ((Priberex.Merced.Core.NodeKind)(33554432L));
            this.attachmentsPanel.OverrideKeyboardHandling = false;
            this.attachmentsPanel.RelationKind = Priberex.Merced.Outlook.Model.RelationKind.Metadata;
            this.attachmentsPanel.RowSize = Priberex.Merced.Outlook.Ui.Panels.ListItemsPanel.ItemSize.DoubleLine;
            this.attachmentsPanel.ScaleImageSize = true;
            this.attachmentsPanel.SearchCriteria = "";
            this.attachmentsPanel.SeparateFromPreviousPanel = true;
            this.attachmentsPanel.ShowItemPreviews = false;
            this.attachmentsPanel.ShowRelevanceInfo = false;
            this.attachmentsPanel.Size = new System.Drawing.Size(291, 87);
            this.attachmentsPanel.SizeMode = Priberex.Merced.Outlook.Ui.Panels.DataPanel.PanelSizeMode.DynamicSnappable;
            this.attachmentsPanel.SortedByProperty = null;
            this.attachmentsPanel.StyleName = "ListItemsPanel";
            this.attachmentsPanel.TabIndex = 25;
            this.attachmentsPanel.View = null;
            // 
            // suggestedActionsPanel
            // 
            this.suggestedActionsPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.suggestedActionsPanel.Animating = false;
            this.suggestedActionsPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(238)))), ((int)(((byte)(238)))));
            this.suggestedActionsPanel.BackColorBegin = System.Drawing.Color.Empty;
            this.suggestedActionsPanel.BackColorEnd = System.Drawing.Color.Empty;
            this.suggestedActionsPanel.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(238)))), ((int)(((byte)(238)))));
            this.suggestedActionsPanel.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(168)))), ((int)(((byte)(168)))), ((int)(((byte)(168)))));
            this.suggestedActionsPanel.BorderColors = new Priberex.Merced.Outlook.Utilities.RectangleColors();
            this.suggestedActionsPanel.BorderCorner = Priberex.Merced.Outlook.Utilities.RectangleCorner.All;
            this.suggestedActionsPanel.BorderSide = Priberex.Merced.Outlook.Utilities.RectangleSide.All;
            this.suggestedActionsPanel.BorderWidth = 1;
            this.suggestedActionsPanel.CornerRadius = 0;
            this.suggestedActionsPanel.CornerRadiusLeftBottom = 0;
            this.suggestedActionsPanel.CornerRadiusLeftTop = 0;
            this.suggestedActionsPanel.CornerRadiusRightBottom = 0;
            this.suggestedActionsPanel.CornerRadiusRightTop = 0;
            this.suggestedActionsPanel.DefaultSortedByProperty = null;
            this.suggestedActionsPanel.DisplayName = "Extra items";
            this.suggestedActionsPanel.EmptyListHandling = Priberex.Merced.Outlook.Ui.Panels.ListItemsPanel.EmptyListHandlingOptions.HidePanel;
            this.suggestedActionsPanel.EmptyListStatus = "There are no items in this list";
            this.suggestedActionsPanel.EnableCollapsing = false;
            this.suggestedActionsPanel.EnableFeedback = false;
            this.suggestedActionsPanel.EnableGradient = true;
            this.suggestedActionsPanel.EnableHeader = false;
            this.suggestedActionsPanel.EnableItemBadge = false;
            this.suggestedActionsPanel.EnableItemIcons = true;
            this.suggestedActionsPanel.EnableItemState = false;
            this.suggestedActionsPanel.EnableMenu = false;
            this.suggestedActionsPanel.EnableMultiPaging = false;
            this.suggestedActionsPanel.EnablePopupPreviews = true;
            this.suggestedActionsPanel.EnableResizing = false;
            this.suggestedActionsPanel.EnableSubItemCountIndicator = false;
            this.suggestedActionsPanel.EnableSubSearch = false;
            this.suggestedActionsPanel.ExpandedForcedState = Priberex.Merced.Outlook.Ui.Panels.ItemsPanel.State.None;
            this.suggestedActionsPanel.ExpandedState = Priberex.Merced.Outlook.Ui.Panels.ItemsPanel.State.Normal;
            this.suggestedActionsPanel.FilterUnrelatedItems = false;
            this.suggestedActionsPanel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.suggestedActionsPanel.HeaderPrefix = "Extra items";
            this.suggestedActionsPanel.IncludeInMinimizedView = false;
            this.suggestedActionsPanel.ItemStyle = "ItemProperty";
            this.suggestedActionsPanel.LoadingListStatus = "Loading...";
            this.suggestedActionsPanel.Location = new System.Drawing.Point(0, 114);
            this.suggestedActionsPanel.Name = "suggestedActionsPanel";
            this.suggestedActionsPanel.NodeKind = ((Priberex.Merced.Core.NodeKind)(262400L));
            this.suggestedActionsPanel.OverrideKeyboardHandling = false;
            this.suggestedActionsPanel.RelationKind = Priberex.Merced.Outlook.Model.RelationKind.Direct;
            this.suggestedActionsPanel.RowSize = Priberex.Merced.Outlook.Ui.Panels.ListItemsPanel.ItemSize.DoubleLine;
            this.suggestedActionsPanel.ScaleImageSize = true;
            this.suggestedActionsPanel.SearchCriteria = "";
            this.suggestedActionsPanel.SeparateFromPreviousPanel = true;
            this.suggestedActionsPanel.ShowItemPreviews = false;
            this.suggestedActionsPanel.ShowRelevanceInfo = false;
            this.suggestedActionsPanel.Size = new System.Drawing.Size(291, 33);
            this.suggestedActionsPanel.SizeMode = Priberex.Merced.Outlook.Ui.Panels.DataPanel.PanelSizeMode.DynamicSnappable;
            this.suggestedActionsPanel.SortedByProperty = null;
            this.suggestedActionsPanel.StyleName = "ListItemsPanel";
            this.suggestedActionsPanel.TabIndex = 24;
            this.suggestedActionsPanel.View = null;
            // 
            // linksPanel
            // 
            this.linksPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.linksPanel.Animating = false;
            this.linksPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(238)))), ((int)(((byte)(238)))));
            this.linksPanel.BackColorBegin = System.Drawing.Color.Empty;
            this.linksPanel.BackColorEnd = System.Drawing.Color.Empty;
            this.linksPanel.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(238)))), ((int)(((byte)(238)))));
            this.linksPanel.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(168)))), ((int)(((byte)(168)))), ((int)(((byte)(168)))));
            this.linksPanel.BorderColors = new Priberex.Merced.Outlook.Utilities.RectangleColors();
            this.linksPanel.BorderCorner = Priberex.Merced.Outlook.Utilities.RectangleCorner.All;
            this.linksPanel.BorderSide = Priberex.Merced.Outlook.Utilities.RectangleSide.All;
            this.linksPanel.BorderWidth = 1;
            this.linksPanel.CornerRadius = 0;
            this.linksPanel.CornerRadiusLeftBottom = 0;
            this.linksPanel.CornerRadiusLeftTop = 0;
            this.linksPanel.CornerRadiusRightBottom = 0;
            this.linksPanel.CornerRadiusRightTop = 0;
            this.linksPanel.DefaultSortedByProperty = null;
            this.linksPanel.Direction = Priberex.Merced.Outlook.Ui.Panels.DirectionalListItemsPanel.ItemDirection.Mixed;
            this.linksPanel.DisplayName = "Links";
            this.linksPanel.EmptyListHandling = Priberex.Merced.Outlook.Ui.Panels.ListItemsPanel.EmptyListHandlingOptions.HidePanel;
            this.linksPanel.EmptyListStatus = "There are no items in this list";
            this.linksPanel.EnableCollapsing = false;
            this.linksPanel.EnableFeedback = false;
            this.linksPanel.EnableFiltering = false;
            this.linksPanel.EnableGradient = true;
            this.linksPanel.EnableHeader = true;
            this.linksPanel.EnableItemBadge = false;
            this.linksPanel.EnableItemIcons = true;
            this.linksPanel.EnableItemState = false;
            this.linksPanel.EnableMenu = false;
            this.linksPanel.EnableMultiPaging = true;
            this.linksPanel.EnablePopupPreviews = true;
            this.linksPanel.EnableResizing = true;
            this.linksPanel.EnableSubItemCountIndicator = false;
            this.linksPanel.EnableSubSearch = false;
            this.linksPanel.ExpandedForcedState = Priberex.Merced.Outlook.Ui.Panels.ItemsPanel.State.None;
            this.linksPanel.ExpandedState = Priberex.Merced.Outlook.Ui.Panels.ItemsPanel.State.Normal;
            this.linksPanel.FilterUnrelatedItems = false;
            this.linksPanel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.linksPanel.HeaderPrefix = "Links";
            this.linksPanel.IncludeInMinimizedView = false;
            this.linksPanel.ItemStyle = "ItemProperty";
            this.linksPanel.LoadingListStatus = "Loading...";
            this.linksPanel.Location = new System.Drawing.Point(0, 423);
            this.linksPanel.Name = "linksPanel";
            this.linksPanel.NodeKind = ((Priberex.Merced.Core.NodeKind)(16L));
            this.linksPanel.OverrideKeyboardHandling = true;
            this.linksPanel.RelationKind = Priberex.Merced.Outlook.Model.RelationKind.Direct;
            this.linksPanel.RowSize = Priberex.Merced.Outlook.Ui.Panels.ListItemsPanel.ItemSize.SingleLine;
            this.linksPanel.ScaleImageSize = true;
            this.linksPanel.SearchCriteria = "";
            this.linksPanel.SeparateFromPreviousPanel = true;
            this.linksPanel.ShowItemPreviews = false;
            this.linksPanel.ShowRelevanceInfo = false;
            this.linksPanel.Size = new System.Drawing.Size(291, 86);
            this.linksPanel.SizeMode = Priberex.Merced.Outlook.Ui.Panels.DataPanel.PanelSizeMode.DynamicSnappable;
            this.linksPanel.SortedByProperty = null;
            this.linksPanel.StyleName = "ListItemsPanel";
            this.linksPanel.TabIndex = 14;
            this.linksPanel.View = null;
            // 
            // DocumentViewPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.attachmentsPanel);
            this.Controls.Add(this.suggestedActionsPanel);
            this.Controls.Add(this.extraItemsPanel);
            this.Controls.Add(this.messageActionsPanel);
            this.Controls.Add(this.messagesPanel);
            this.Controls.Add(this.documentInfoPanel);
            this.Controls.Add(this.recipientsPanel);
            this.Controls.Add(this.linksPanel);
            this.Controls.Add(this.extractedItemsPanel);
            this.Name = "DocumentViewPanel";
            this.Size = new System.Drawing.Size(291, 708);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
