/*
 * Builds the conversation view: designer code creates seven child panels, the constructor
 * registers them with the base view, and ActivateItem fills the info panel for the conversation
 * being activated. OnViewReady then asks the side bar controller for that conversation's data,
 * aimed at this view. CreateHistoryItem stores the current conversation in a
 * ConversationViewHistoryItem, which reopens it through NavigateToConversation and matches other
 * entries by node id. The extracted-items panel is registered and visible only when the debug UI
 * option is on.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using Priberex.Merced.Core;
using Priberex.Merced.Outlook.Core;
using Priberex.Merced.Outlook.Properties;
using Priberex.Merced.Outlook.Model;
using Priberex.Merced.Outlook.Utilities;
using Priberex.Merced.Outlook.Ui.Assets;
using Priberex.Merced.Outlook.Ui.Core;
using Priberex.Merced.Outlook.Ui.Panels;


namespace Priberex.Merced.Outlook.Ui.Views
{
    public class ConversationViewPanel : ViewPanel
    {
        private System.ComponentModel.IContainer components;
        private PeoplePanel participantsPanel;
        private ConversationMessagesPanel messagesPanel;
        private ConversationInfoPanel conversationInfoPanel;
        private AttachmentsPanel attachmentsPanel;
        private ConversationsPanel conversationsPanel;
        private ExtractedItemsListPanel extractedItemsPanel;
        private LinksPanel linksPanel;

        public ConversationViewPanel()
        {
            // Must run first: the panel fields stay null until InitializeComponent creates them,
            // and the AddPanel calls and the Visible assignment below read them through the
            // properties.
            InitializeComponent();

            StyleName = "ConversationView";
            ViewIcon = Assets.Assets.ConversationIcon;
            ViewTitle = Resources.ViewTitleConversation;

            // The option is read once here, so changing it later does not alter a view that is
            // already built.
            bool showingExtractedItems =
                MercedAddIn.Context.OptionsManager.EnableDebugUi;

            AddPanel(ConversationInfoPanel);
            AddPanel(ParticipantsPanel);
            AddPanel(MessagesPanel);
            AddPanel(AttachmentsPanel);
            AddPanel(LinksPanel);
            AddPanel(ConversationsPanel);
            if (showingExtractedItems)
            {
                AddPanel(ExtractedItemsPanel);
            }

            // InitializeComponent adds this panel to Controls whatever the option, so it is hidden
            // here when it was not registered with AddPanel.
            ExtractedItemsPanel.Visible = showingExtractedItems;
        }

        public override void OnViewReady()
        {
            base.OnViewReady();
            // The base handling runs before the request, and the results are routed to the view
            // target rather than elsewhere.
            SideBarController.RequestConversationInfo(CurrentItem,
                OutlookSideBarController.ResultsTarget.View);
        }

        public override void ApplyStyle()
        {
            // Colors change only when the style exists; each lookup passes the current color as
            // its default.
            if (StyleManager.HasStyle(StyleName))
            {
                ViewColor = StyleManager.GetColor(StyleName, "Color",
                    ViewColor);
                BackColor = StyleManager.GetColor(StyleName, "ViewBackColor",
                    BackColor);
            }
        }

        public PeoplePanel ParticipantsPanel
        {
            get
            {
                return participantsPanel;
            }
        }

        public ConversationMessagesPanel MessagesPanel
        {
            get
            {
                return messagesPanel;
            }
        }

        public ConversationInfoPanel ConversationInfoPanel
        {
            get
            {
                return conversationInfoPanel;
            }
        }
        public AttachmentsPanel AttachmentsPanel
        {
            get
            {
                return attachmentsPanel;
            }
        }
        public ExtractedItemsListPanel ExtractedItemsPanel
        {
            get
            {
                return extractedItemsPanel;
            }
        }
        public LinksPanel LinksPanel
        {
            get
            {
                return linksPanel;
            }
        }
        public ConversationsPanel ConversationsPanel
        {
            get
            {
                return conversationsPanel;
            }
        }

        public override ViewHistoryItem CreateHistoryItem()
        {
            // The entry holds the item that is current when this is called, cast to a
            // conversation.
            return new ConversationViewHistoryItem(this, CurrentItem
                as ConversationItem);
        }

        public override void ActivateItem(Model.Item item, Model.Item initiatingItem)
        {
            base.ActivateItem(item, initiatingItem);

            // The base class handles the item before this type check, so a non-conversation item
            // reaches the base and then raises ArgumentNullException here.
            ConversationItem conversationItem = item as ConversationItem;
            if (conversationItem == null)
            {
                throw new ArgumentNullException("conversationItem");
            }

            // A failure while showing details is reported and the view is cleared instead of
            // passing the exception to the caller.
            try
            {
                ConversationInfoPanel.ShowConversationDetails(conversationItem);
            }
            catch (Exception e)
            {
                ExceptionHandler.HandleAndReport(e);
                ClearControl();
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed;
        /// otherwise, false.</param>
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
            this.messagesPanel = new Priberex.Merced.Outlook.Ui.Panels.ConversationMessagesPanel();
            this.participantsPanel = new Priberex.Merced.Outlook.Ui.Panels.PeoplePanel();
            this.conversationInfoPanel = new Priberex.Merced.Outlook.Ui.Panels.ConversationInfoPanel();
            this.attachmentsPanel = new Priberex.Merced.Outlook.Ui.Panels.AttachmentsPanel();
            this.conversationsPanel = new Priberex.Merced.Outlook.Ui.Panels.ConversationsPanel();
            this.extractedItemsPanel = new ExtractedItemsListPanel();
            this.linksPanel = new Priberex.Merced.Outlook.Ui.Panels.LinksPanel();
            this.SuspendLayout();
            // 
            // messagesPanel
            // 
            this.messagesPanel.Anchor = System.Windows.Forms.AnchorStyles.Top
                | System.Windows.Forms.AnchorStyles.Left
                | System.Windows.Forms.AnchorStyles.Right;
            this.messagesPanel.BackColor = System.Drawing.Color.FromArgb(
                ((int)(((byte)(255)))),
                ((int)(((byte)(255)))),
                ((int)(((byte)(255)))));
            this.messagesPanel.BackColorBegin = System.Drawing.Color.Empty;
            this.messagesPanel.BackColorEnd = System.Drawing.Color.Empty;
            this.messagesPanel.BaseColor = System.Drawing.Color.FromArgb(
                ((int)(((byte)(255)))),
                ((int)(((byte)(255)))),
                ((int)(((byte)(255)))));
            this.messagesPanel.BorderColor = System.Drawing.Color.FromArgb(
                ((int)(((byte)(20)))),
                ((int)(((byte)(20)))),
                ((int)(((byte)(128)))));
            this.messagesPanel.BorderWidth = 1;
            this.messagesPanel.CornerRadius = 5;
            this.messagesPanel.DisplayName = 
                global::Priberex.Merced.Outlook.Properties.Resources.ListHeaderConversationMessages;
            this.messagesPanel.EmptyListHandling = Priberex.Merced.Outlook.Ui.Panels.ListItemsPanel.EmptyListHandlingOptions.ShowLabel;
            this.messagesPanel.EmptyListStatus = "There are no items in this list";
            this.messagesPanel.EnableCollapsing = false;
            this.messagesPanel.EnableFeedback = false;
            this.messagesPanel.EnableGradient = true;
            this.messagesPanel.EnableHeader = true;
            this.messagesPanel.EnableItemBadge = true;
            this.messagesPanel.EnableItemIcons = true;
            this.messagesPanel.EnableItemState = true;
            this.messagesPanel.EnableMenu = false;
            this.messagesPanel.EnableMultiPaging = true;
            this.messagesPanel.EnablePopupPreviews = true;
            this.messagesPanel.EnableResizing = true;
            this.messagesPanel.EnableSubItemCountIndicator = false;
            this.messagesPanel.EnableSubSearch = false;
            this.messagesPanel.ExpandedForcedState = Priberex.Merced.Outlook.Ui.Panels.ItemsPanel.State.None;
            this.messagesPanel.ExpandedState = Priberex.Merced.Outlook.Ui.Panels.ItemsPanel.State.Normal;
            this.messagesPanel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.messagesPanel.HeaderPrefix =
                global::Priberex.Merced.Outlook.Properties.Resources.ListHeaderConversationMessages;
            this.messagesPanel.IncludeInMinimizedView = false;
            this.messagesPanel.LoadingListStatus = "Loading...";
            this.messagesPanel.Location = new System.Drawing.Point(0, 193);
            this.messagesPanel.Name = "messagesPanel";
            this.messagesPanel.NodeKind = NodeKind.EmailMessage;
            this.messagesPanel.OverrideKeyboardHandling = false;
            this.messagesPanel.RelationKind = Priberex.Merced.Outlook.Model.RelationKind.Metadata;
            this.messagesPanel.RowSize = Priberex.Merced.Outlook.Ui.Panels.ListItemsPanel.ItemSize.DoubleLine;
            this.messagesPanel.ScaleImageSize = true;
            this.messagesPanel.SearchCriteria = "";
            this.messagesPanel.ShowItemPreviews = false;
            this.messagesPanel.ShowRelevanceInfo = false;
            this.messagesPanel.Size = new System.Drawing.Size(247, 104);
            this.messagesPanel.SizeMode = Priberex.Merced.Outlook.Ui.Panels.DataPanel.PanelSizeMode.DynamicSnappable;
            this.messagesPanel.SortedByProperty = null;
            this.messagesPanel.StyleName = "ListItemsPanel";
            this.messagesPanel.TabIndex = 13;
            this.messagesPanel.View = null;
            // 
            // participantsPanel
            // 
            this.participantsPanel.Anchor = System.Windows.Forms.AnchorStyles.Top 
                | System.Windows.Forms.AnchorStyles.Left
                | System.Windows.Forms.AnchorStyles.Right;
            this.participantsPanel.BackColor = System.Drawing.Color.FromArgb(
                ((int)(((byte)(255)))),
                ((int)(((byte)(255)))),
                ((int)(((byte)(255)))));
            this.participantsPanel.BackColorBegin = System.Drawing.Color.Empty;
            this.participantsPanel.BackColorEnd = System.Drawing.Color.Empty;
            this.participantsPanel.BaseColor = System.Drawing.Color.FromArgb(
                ((int)(((byte)(255)))),
                ((int)(((byte)(255)))),
                ((int)(((byte)(255)))));
            this.participantsPanel.BorderColor = System.Drawing.Color.FromArgb(
                ((int)(((byte)(20)))),
                ((int)(((byte)(20)))),
                ((int)(((byte)(128)))));
            this.participantsPanel.BorderWidth = 1;
            this.participantsPanel.CornerRadius = 5;
            this.participantsPanel.DisplayName = 
                global::Priberex.Merced.Outlook.Properties.Resources.ListHeaderPeople;
            this.participantsPanel.EmptyListHandling = Priberex.Merced.Outlook.Ui.Panels.ListItemsPanel.EmptyListHandlingOptions.ShowLabel;
            this.participantsPanel.EmptyListStatus = "There are no items in this list";
            this.participantsPanel.EnableCollapsing = false;
            this.participantsPanel.EnableCustomization = false;
            this.participantsPanel.EnableFeedback = false;
            this.participantsPanel.EnableGradient = true;
            this.participantsPanel.EnableHeader = true;
            this.participantsPanel.EnableItemBadge = false;
            this.participantsPanel.EnableItemIcons = true;
            this.participantsPanel.EnableItemState = false;
            this.participantsPanel.EnableMenu = false;
            this.participantsPanel.EnableMultiPaging = true;
            this.participantsPanel.EnablePopupPreviews = true;
            this.participantsPanel.EnableResizing = true;
            this.participantsPanel.EnableSubItemCountIndicator = false;
            this.participantsPanel.EnableSubSearch = false;
            this.participantsPanel.ExpandedForcedState = Priberex.Merced.Outlook.Ui.Panels.ItemsPanel.State.None;
            this.participantsPanel.ExpandedState = Priberex.Merced.Outlook.Ui.Panels.ItemsPanel.State.Normal;
            this.participantsPanel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.participantsPanel.HeaderPrefix =
                global::Priberex.Merced.Outlook.Properties.Resources.ListHeaderPeople;
            this.participantsPanel.IncludeInMinimizedView = false;
            this.participantsPanel.LoadingListStatus = "Loading...";
            this.participantsPanel.Location = new System.Drawing.Point(0, 105);
            this.participantsPanel.Name = "participantsPanel";
            this.participantsPanel.NodeKind = NodeKind.Person;
            this.participantsPanel.OverrideKeyboardHandling = false;
            this.participantsPanel.RelationKind = Priberex.Merced.Outlook.Model.RelationKind.Metadata;
            this.participantsPanel.RowSize = Priberex.Merced.Outlook.Ui.Panels.ListItemsPanel.ItemSize.DoubleLine;
            this.participantsPanel.ScaleImageSize = true;
            this.participantsPanel.SearchCriteria = "";
            this.participantsPanel.ShowItemPreviews = false;
            this.participantsPanel.ShowRelevanceInfo = false;
            this.participantsPanel.Size = new System.Drawing.Size(247, 85);
            this.participantsPanel.SizeMode = Priberex.Merced.Outlook.Ui.Panels.DataPanel.PanelSizeMode.DynamicSnappable;
            this.participantsPanel.SortedByProperty = null;
            this.participantsPanel.StyleName = "ListItemsPanel";
            this.participantsPanel.TabIndex = 13;
            this.participantsPanel.View = null;
            // 
            // ConversationInfoPanel
            // 
            this.conversationInfoPanel.Anchor = System.Windows.Forms.AnchorStyles.Top
                | System.Windows.Forms.AnchorStyles.Left
                | System.Windows.Forms.AnchorStyles.Right;
            this.conversationInfoPanel.BackColor = System.Drawing.Color.White;
            this.conversationInfoPanel.BackColorBegin = System.Drawing.Color.Empty;
            this.conversationInfoPanel.BackColorEnd = System.Drawing.Color.Empty;
            this.conversationInfoPanel.BaseColor = System.Drawing.Color.White;
            this.conversationInfoPanel.BorderColor = System.Drawing.Color.White;
            this.conversationInfoPanel.BorderWidth = 0;
            this.conversationInfoPanel.CornerRadius = 0;
            this.conversationInfoPanel.EnableGradient = true;
            this.conversationInfoPanel.GradientMode = LinearGradientMode.Vertical;
            this.conversationInfoPanel.IncludeInMinimizedView = false;
            this.conversationInfoPanel.Location = new System.Drawing.Point(0, 3);
            this.conversationInfoPanel.Name = "conversationInfoPanel";
            this.conversationInfoPanel.Size = new System.Drawing.Size(247, 99);
            this.conversationInfoPanel.SizeMode = Priberex.Merced.Outlook.Ui.Panels.DataPanel.PanelSizeMode.Fixed;
            this.conversationInfoPanel.StyleName = "InfoPanel";
            this.conversationInfoPanel.TabIndex = 13;
            this.conversationInfoPanel.View = null;
            // 
            // attachmentsPanel
            // 
            this.attachmentsPanel.Anchor = System.Windows.Forms.AnchorStyles.Top
                | System.Windows.Forms.AnchorStyles.Left
                | System.Windows.Forms.AnchorStyles.Right;
            this.attachmentsPanel.BackColor = System.Drawing.Color.FromArgb(
                ((int)(((byte)(255)))),
                ((int)(((byte)(255)))),
                ((int)(((byte)(255)))));
            this.attachmentsPanel.BackColorBegin = System.Drawing.Color.Empty;
            this.attachmentsPanel.BackColorEnd = System.Drawing.Color.Empty;
            this.attachmentsPanel.BaseColor = System.Drawing.Color.FromArgb(
                ((int)(((byte)(255)))),
                ((int)(((byte)(255)))),
                ((int)(((byte)(255)))));
            this.attachmentsPanel.BorderColor = System.Drawing.Color.FromArgb(
                ((int)(((byte)(20)))),
                ((int)(((byte)(20)))),
                ((int)(((byte)(128)))));
            this.attachmentsPanel.BorderWidth = 1;
            this.attachmentsPanel.CornerRadius = 5;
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
            this.attachmentsPanel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.attachmentsPanel.HeaderPrefix = "Attachments";
            this.attachmentsPanel.IncludeInMinimizedView = false;
            this.attachmentsPanel.LoadingListStatus = "Loading...";
            this.attachmentsPanel.Location = new System.Drawing.Point(0, 300);
            this.attachmentsPanel.Name = "attachmentsPanel";
            this.attachmentsPanel.NodeKind = Priberex.Merced.Core.NodeKind.EmailAttachment;
            this.attachmentsPanel.OverrideKeyboardHandling = false;
            this.attachmentsPanel.RelationKind = Priberex.Merced.Outlook.Model.RelationKind.Metadata;
            this.attachmentsPanel.RowSize = Priberex.Merced.Outlook.Ui.Panels.ListItemsPanel.ItemSize.DoubleLine;
            this.attachmentsPanel.ScaleImageSize = true;
            this.attachmentsPanel.SearchCriteria = "";
            this.attachmentsPanel.ShowItemPreviews = false;
            this.attachmentsPanel.ShowRelevanceInfo = false;
            this.attachmentsPanel.Size = new System.Drawing.Size(247, 85);
            this.attachmentsPanel.SizeMode = Priberex.Merced.Outlook.Ui.Panels.DataPanel.PanelSizeMode.DynamicSnappable;
            this.attachmentsPanel.SortedByProperty = null;
            this.attachmentsPanel.StyleName = "ListItemsPanel";
            this.attachmentsPanel.TabIndex = 23;
            this.attachmentsPanel.View = null;
            // 
            // conversationsPanel
            // 
            this.conversationsPanel.Anchor = System.Windows.Forms.AnchorStyles.Top
                | System.Windows.Forms.AnchorStyles.Left
                | System.Windows.Forms.AnchorStyles.Right;
            this.conversationsPanel.BackColor = System.Drawing.Color.FromArgb(
                ((int)(((byte)(255)))),
                ((int)(((byte)(255)))),
                ((int)(((byte)(255)))));
            this.conversationsPanel.BackColorBegin = System.Drawing.Color.Empty;
            this.conversationsPanel.BackColorEnd = System.Drawing.Color.Empty;
            this.conversationsPanel.BaseColor = System.Drawing.Color.FromArgb(
                ((int)(((byte)(255)))),
                ((int)(((byte)(255)))),
                ((int)(((byte)(255)))));
            this.conversationsPanel.BorderColor = System.Drawing.Color.FromArgb(
                ((int)(((byte)(20)))),
                ((int)(((byte)(20)))),
                ((int)(((byte)(128)))));
            this.conversationsPanel.BorderWidth = 1;
            this.conversationsPanel.CornerRadius = 5;
            this.conversationsPanel.DisplayName = "Related conversations";
            this.conversationsPanel.EmptyListHandling = Priberex.Merced.Outlook.Ui.Panels.ListItemsPanel.EmptyListHandlingOptions.HidePanel;
            this.conversationsPanel.EmptyListStatus = "There are no items in this list";
            this.conversationsPanel.EnableCollapsing = false;
            this.conversationsPanel.EnableFeedback = false;
            this.conversationsPanel.EnableGradient = true;
            this.conversationsPanel.EnableHeader = true;
            this.conversationsPanel.EnableItemBadge = true;
            this.conversationsPanel.EnableItemIcons = true;
            this.conversationsPanel.EnableItemState = true;
            this.conversationsPanel.EnableMenu = true;
            this.conversationsPanel.EnableMultiPaging = true;
            this.conversationsPanel.EnablePopupPreviews = true;
            this.conversationsPanel.EnableResizing = true;
            this.conversationsPanel.EnableSubItemCountIndicator = true;
            this.conversationsPanel.EnableSubSearch = false;
            this.conversationsPanel.ExpandedForcedState = Priberex.Merced.Outlook.Ui.Panels.ItemsPanel.State.None;
            this.conversationsPanel.ExpandedState = Priberex.Merced.Outlook.Ui.Panels.ItemsPanel.State.Normal;
            this.conversationsPanel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.conversationsPanel.HeaderPrefix = "Related conversations";
            this.conversationsPanel.IncludeInMinimizedView = false;
            this.conversationsPanel.LoadingListStatus = "Loading...";
            this.conversationsPanel.Location = new System.Drawing.Point(0, 565);
            this.conversationsPanel.Name = "conversationsPanel";
            this.conversationsPanel.NodeKind = Priberex.Merced.Core.NodeKind.EmailConversation;
            this.conversationsPanel.OverrideKeyboardHandling = true;
            this.conversationsPanel.RelationKind = Priberex.Merced.Outlook.Model.RelationKind.Related;
            this.conversationsPanel.RowSize = Priberex.Merced.Outlook.Ui.Panels.ListItemsPanel.ItemSize.DoubleLine;
            this.conversationsPanel.ScaleImageSize = true;
            this.conversationsPanel.SearchCriteria = "";
            this.conversationsPanel.ShowItemPreviews = false;
            this.conversationsPanel.ShowRelevanceInfo = false;
            this.conversationsPanel.Size = new System.Drawing.Size(247, 85);
            this.conversationsPanel.SizeMode = Priberex.Merced.Outlook.Ui.Panels.DataPanel.PanelSizeMode.DynamicSnappable;
            this.conversationsPanel.SortedByProperty = null;
            this.conversationsPanel.StyleName = "ListItemsPanel";
            this.conversationsPanel.TabIndex = 28;
            this.conversationsPanel.View = null;
            // 
            // extractedItemsPanel
            // 
            this.extractedItemsPanel.Anchor = System.Windows.Forms.AnchorStyles.Top
                | System.Windows.Forms.AnchorStyles.Left
                | System.Windows.Forms.AnchorStyles.Right;
            this.extractedItemsPanel.BackColor = System.Drawing.Color.FromArgb(
                ((int)(((byte)(255)))),
                ((int)(((byte)(255)))),
                ((int)(((byte)(255)))));
            this.extractedItemsPanel.BackColorBegin = System.Drawing.Color.Empty;
            this.extractedItemsPanel.BackColorEnd = System.Drawing.Color.Empty;
            this.extractedItemsPanel.BaseColor = System.Drawing.Color.FromArgb(
                ((int)(((byte)(255)))),
                ((int)(((byte)(255)))),
                ((int)(((byte)(255)))));
            this.extractedItemsPanel.BorderColor = System.Drawing.Color.FromArgb(
                ((int)(((byte)(20)))),
                ((int)(((byte)(20)))),
                ((int)(((byte)(128)))));
            this.extractedItemsPanel.BorderWidth = 1;
            this.extractedItemsPanel.CornerRadius = 5;
            this.extractedItemsPanel.DisplayName = "Extracted items";
            this.extractedItemsPanel.EmptyListHandling = Priberex.Merced.Outlook.Ui.Panels.ListItemsPanel.EmptyListHandlingOptions.HidePanel;
            this.extractedItemsPanel.EmptyListStatus = "There are no items in this list";
            this.extractedItemsPanel.EnableCollapsing = false;
            this.extractedItemsPanel.EnableCustomization = true;
            this.extractedItemsPanel.EnableFeedback = false;
            this.extractedItemsPanel.EnableGradient = true;
            this.extractedItemsPanel.EnableHeader = true;
            this.extractedItemsPanel.EnableItemBadge = false;
            this.extractedItemsPanel.EnableItemIcons = true;
            this.extractedItemsPanel.EnableItemState = false;
            this.extractedItemsPanel.EnableMenu = true;
            this.extractedItemsPanel.EnableMultiPaging = true;
            this.extractedItemsPanel.EnablePopupPreviews = true;
            this.extractedItemsPanel.EnableResizing = true;
            this.extractedItemsPanel.EnableSubItemCountIndicator = false;
            this.extractedItemsPanel.EnableSubSearch = false;
            this.extractedItemsPanel.ExpandedForcedState = Priberex.Merced.Outlook.Ui.Panels.ItemsPanel.State.None;
            this.extractedItemsPanel.ExpandedState = Priberex.Merced.Outlook.Ui.Panels.ItemsPanel.State.Normal;
            this.extractedItemsPanel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.extractedItemsPanel.HeaderPrefix = "Extracted items";
            this.extractedItemsPanel.IncludeInMinimizedView = false;
            this.extractedItemsPanel.LoadingListStatus = "Loading...";
            this.extractedItemsPanel.Location = new System.Drawing.Point(0, 477);
            this.extractedItemsPanel.Name = "extractedItemsPanel";
            this.extractedItemsPanel.NodeKind = Priberex.Merced.Core.NodeKind.Topic
                | Priberex.Merced.Core.NodeKind.Person
                | Priberex.Merced.Core.NodeKind.Location
                | Priberex.Merced.Core.NodeKind.DateTime;
            this.extractedItemsPanel.OverrideKeyboardHandling = false;
            this.extractedItemsPanel.RelationKind = Priberex.Merced.Outlook.Model.RelationKind.Direct;
            this.extractedItemsPanel.RowSize = Priberex.Merced.Outlook.Ui.Panels.ListItemsPanel.ItemSize.SingleLine;
            this.extractedItemsPanel.ScaleImageSize = true;
            this.extractedItemsPanel.SearchCriteria = "";
            this.extractedItemsPanel.ShowItemPreviews = false;
            this.extractedItemsPanel.ShowRelevanceInfo = false;
            this.extractedItemsPanel.Size = new System.Drawing.Size(247, 85);
            this.extractedItemsPanel.SizeMode = Priberex.Merced.Outlook.Ui.Panels.DataPanel.PanelSizeMode.DynamicSnappable;
            this.extractedItemsPanel.SortedByProperty = null;
            this.extractedItemsPanel.StyleName = "ListItemsPanel";
            this.extractedItemsPanel.TabIndex = 29;
            this.extractedItemsPanel.View = null;
            // 
            // linksPanel
            // 
            this.linksPanel.Anchor = System.Windows.Forms.AnchorStyles.Top
                | System.Windows.Forms.AnchorStyles.Left
                | System.Windows.Forms.AnchorStyles.Right;
            this.linksPanel.BackColor = System.Drawing.Color.FromArgb(
                ((int)(((byte)(255)))),
                ((int)(((byte)(255)))),
                ((int)(((byte)(255)))));
            this.linksPanel.BackColorBegin = System.Drawing.Color.Empty;
            this.linksPanel.BackColorEnd = System.Drawing.Color.Empty;
            this.linksPanel.BaseColor = System.Drawing.Color.FromArgb(
                ((int)(((byte)(255)))),
                ((int)(((byte)(255)))),
                ((int)(((byte)(255)))));
            this.linksPanel.BorderColor = System.Drawing.Color.FromArgb(
                ((int)(((byte)(20)))),
                ((int)(((byte)(20)))),
                ((int)(((byte)(128)))));
            this.linksPanel.BorderWidth = 1;
            this.linksPanel.CornerRadius = 5;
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
            this.linksPanel.EnableMultiPaging = true;
            this.linksPanel.EnablePopupPreviews = true;
            this.linksPanel.EnableResizing = true;
            this.linksPanel.EnableSubItemCountIndicator = false;
            this.linksPanel.EnableSubSearch = false;
            this.linksPanel.ExpandedForcedState = Priberex.Merced.Outlook.Ui.Panels.ItemsPanel.State.None;
            this.linksPanel.ExpandedState = Priberex.Merced.Outlook.Ui.Panels.ItemsPanel.State.Normal;
            this.linksPanel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.linksPanel.HeaderPrefix = "Links";
            this.linksPanel.IncludeInMinimizedView = false;
            this.linksPanel.LoadingListStatus = "Loading...";
            this.linksPanel.Location = new System.Drawing.Point(0, 388);
            this.linksPanel.Name = "linksPanel";
            this.linksPanel.NodeKind = Priberex.Merced.Core.NodeKind.Url;
            this.linksPanel.OverrideKeyboardHandling = true;
            this.linksPanel.RelationKind = Priberex.Merced.Outlook.Model.RelationKind.Direct;
            this.linksPanel.RowSize = Priberex.Merced.Outlook.Ui.Panels.ListItemsPanel.ItemSize.SingleLine;
            this.linksPanel.ScaleImageSize = true;
            this.linksPanel.SearchCriteria = "";
            this.linksPanel.ShowItemPreviews = false;
            this.linksPanel.ShowRelevanceInfo = false;
            this.linksPanel.Size = new System.Drawing.Size(247, 86);
            this.linksPanel.SizeMode = Priberex.Merced.Outlook.Ui.Panels.DataPanel.PanelSizeMode.DynamicSnappable;
            this.linksPanel.SortedByProperty = null;
            this.linksPanel.StyleName = "ListItemsPanel";
            this.linksPanel.TabIndex = 15;
            this.linksPanel.View = null;
            // 
            // ConversationViewPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.extractedItemsPanel);
            this.Controls.Add(this.conversationsPanel);
            this.Controls.Add(this.attachmentsPanel);
            this.Controls.Add(this.messagesPanel);
            this.Controls.Add(this.conversationInfoPanel);
            this.Controls.Add(this.participantsPanel);
            this.Controls.Add(this.linksPanel);
            this.Name = "ConversationViewPanel";
            this.Size = new System.Drawing.Size(247, 825);
            this.ResumeLayout(false);
        }

        #endregion
    }

    /// <summary>
    /// A single view entry in the parent item's View history list.
    /// </summary>
    class ConversationViewHistoryItem : ViewHistoryItem
    {
        /// <summary>
        /// The conversation this entry reopens; it is set only in the constructor.
        /// </summary>
        private ConversationItem _conversation;

        public ConversationViewHistoryItem(ViewPanel view,
            ConversationItem conversation) : base(view)
        {
            _conversation = conversation;
        }

        public override void ActivateView(ViewActivatedEventArgs arguments)
        {
            // Navigation goes through the side bar controller of the view the entry was made for,
            // passing the activation arguments along.
            View.SideBarController.NavigateToConversation(this.Conversation,
                arguments);
        }

        public ConversationItem Conversation
        {
            get
            {
                return _conversation;
            }
        }

        public override string ToString()
        {
            // The entry's display text is the conversation's own text.
            return _conversation.ToString();
        }

        public override bool Compare(ViewHistoryItem viewToCompare)
        {
            // Two entries match when the other is also a conversation entry and both
            // conversations' nodes have the same Id; the type check comes first, so any other
            // entry type gives false before the cast result is used.
            return viewToCompare is ConversationViewHistoryItem &&
                (viewToCompare as ConversationViewHistoryItem).Conversation.Node.Id ==
                Conversation.Node.Id;
        }
    }

}
