/*
 * Shows one topic in a sidebar view: a fixed-size info panel at the top, then lists of related
 * email messages and web news items, plus a list of related organizations, files and documents
 * that is only added and shown when the debug UI option is on. The constructor builds the child
 * panels in InitializeComponent and registers them with the base view through AddPanel.
 * ActivateItem stores the topic and fills the info panel, and OnViewReady then asks the sidebar
 * controller for that topic's data. ShouldInitializeData holds back data loading while no topic is
 * stored, and CreateHistoryItem records the current topic for history navigation.
 */
using System.ComponentModel;
using System.Windows.Forms;
using Priberex.Merced.Core;
using Priberex.Merced.Outlook.Model;
using Priberex.Merced.Outlook.Ui.Core;
using Priberex.Merced.Outlook.Core;
using Priberex.Merced.Outlook.Utilities;
using Priberex.Merced.Outlook.Ui.Assets;
using Priberex.Merced.Outlook.Ui.Panels;

namespace Priberex.Merced.Outlook.Ui.Views
{
    /// <summary>
    /// View panel for displaying topics.
    /// </summary>
    public class TopicViewPanel : ViewPanel
    {
        private System.ComponentModel.IContainer components;
        private MessagesPanel messagesPanel;
        private TopicInfoPanel topicInfoPanel;
        private RelatedItemsListPanel relatedItemsPanel;
        private RssResultsPanel rssResultsPanel;

        /// <summary>
        /// The current topic; null until ActivateItem receives a TopicItem, and set back to null by
        /// an item of any other kind.
        /// </summary>
        TopicItem _topicItem;

        /// <summary>
        /// Cleans up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Designer-generated code

        /// <summary>
        /// Initializes the contents of the view.
        ///
        ///	WARNING: Do not modify the content of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            messagesPanel = new MessagesPanel();
            topicInfoPanel = new TopicInfoPanel();
            relatedItemsPanel = new RelatedItemsListPanel();
            rssResultsPanel = new RssResultsPanel();
            this.SuspendLayout();
            // 
            // messagesPanel
            // 
            messagesPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            messagesPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            messagesPanel.BackColorBegin = System.Drawing.Color.Empty;
            messagesPanel.BackColorEnd = System.Drawing.Color.Empty;
            messagesPanel.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            messagesPanel.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(20)))), ((int)(((byte)(20)))), ((int)(((byte)(128)))));
            messagesPanel.BorderWidth = 1;
            messagesPanel.CornerRadius = 5;
            messagesPanel.DisplayName = "Related messages";
            messagesPanel.EmptyListHandling = ListItemsPanel.EmptyListHandlingOptions.ShowLabel;
            messagesPanel.EmptyListStatus = "There are no items in this list";
            messagesPanel.EnableCollapsing = false;
            messagesPanel.EnableFeedback = false;
            messagesPanel.EnableGradient = true;
            messagesPanel.EnableHeader = true;
            messagesPanel.EnableItemBadge = true;
            messagesPanel.EnableItemIcons = true;
            messagesPanel.EnableItemState = true;
            messagesPanel.EnableMenu = false;
            messagesPanel.EnableMultiPaging = true;
            messagesPanel.EnablePopupPreviews = true;
            messagesPanel.EnableResizing = true;
            messagesPanel.EnableSubItemCountIndicator = false;
            messagesPanel.EnableSubSearch = false;
            messagesPanel.ExpandedForcedState = ItemsPanel.State.None;
            messagesPanel.ExpandedState = ItemsPanel.State.Normal;
            messagesPanel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            messagesPanel.HeaderPrefix = "Related messages";
            messagesPanel.IncludeInMinimizedView = false;
            messagesPanel.LoadingListStatus = "Loading...";
            messagesPanel.Location = new System.Drawing.Point(0, 149);
            messagesPanel.Name = "messagesPanel";
            messagesPanel.NodeKind = ((NodeKind)(NodeKind.EmailMessage));
            messagesPanel.OverrideKeyboardHandling = false;
            messagesPanel.RelationKind = Priberex.Merced.Outlook.Model.RelationKind.Metadata | Priberex.Merced.Outlook.Model.RelationKind.Direct | Priberex.Merced.Outlook.Model.RelationKind.Related;
            messagesPanel.RowSize = ListItemsPanel.ItemSize.DoubleLine;
            messagesPanel.ScaleImageSize = true;
            messagesPanel.SearchCriteria = "";
            messagesPanel.ShowItemPreviews = false;
            messagesPanel.ShowRelevanceInfo = false;
            messagesPanel.Size = new System.Drawing.Size(247, 115);
            messagesPanel.SizeMode = DataPanel.PanelSizeMode.DynamicSnappable;
            messagesPanel.SortedByProperty = null;
            messagesPanel.StyleName = "ListItemsPanel";
            messagesPanel.TabIndex = 13;
            messagesPanel.View = null;
            // 
            // topicInfoPanel
            // 
            topicInfoPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            topicInfoPanel.BackColor = System.Drawing.Color.White;
            topicInfoPanel.BackColorBegin = System.Drawing.Color.Empty;
            topicInfoPanel.BackColorEnd = System.Drawing.Color.Empty;
            topicInfoPanel.BaseColor = System.Drawing.Color.White;
            topicInfoPanel.BorderColor = System.Drawing.Color.White;
            topicInfoPanel.BorderWidth = 0;
            topicInfoPanel.CornerRadius = 0;
            topicInfoPanel.EnableGradient = true;
            topicInfoPanel.EnableVoting = false;
            topicInfoPanel.FeedbackActionsController = null;
            topicInfoPanel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            topicInfoPanel.IncludeInMinimizedView = false;
            topicInfoPanel.Location = new System.Drawing.Point(0, 0);
            topicInfoPanel.Name = "topicInfoPanel";
            topicInfoPanel.Size = new System.Drawing.Size(245, 143);
            topicInfoPanel.SizeMode = DataPanel.PanelSizeMode.Fixed;
            topicInfoPanel.StyleName = "InfoPanel";
            topicInfoPanel.TabIndex = 20;
            topicInfoPanel.View = null;
            // 
            // relatedItemsPanel
            // 
            relatedItemsPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            relatedItemsPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            relatedItemsPanel.BackColorBegin = System.Drawing.Color.Empty;
            relatedItemsPanel.BackColorEnd = System.Drawing.Color.Empty;
            relatedItemsPanel.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            relatedItemsPanel.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(20)))), ((int)(((byte)(20)))), ((int)(((byte)(128)))));
            relatedItemsPanel.BorderWidth = 1;
            relatedItemsPanel.CornerRadius = 5;
            relatedItemsPanel.DisplayName = "Related items";
            relatedItemsPanel.EmptyListHandling = ListItemsPanel.EmptyListHandlingOptions.ShowLabel;
            relatedItemsPanel.EmptyListStatus = "There are no items in this list";
            relatedItemsPanel.EnableCollapsing = false;
            relatedItemsPanel.EnableCustomization = false;
            relatedItemsPanel.EnableFeedback = false;
            relatedItemsPanel.EnableGradient = true;
            relatedItemsPanel.EnableHeader = true;
            relatedItemsPanel.EnableItemBadge = false;
            relatedItemsPanel.EnableItemIcons = true;
            relatedItemsPanel.EnableItemState = false;
            relatedItemsPanel.EnableMenu = true;
            relatedItemsPanel.EnableMultiPaging = false;
            relatedItemsPanel.EnablePopupPreviews = true;
            relatedItemsPanel.EnableResizing = true;
            relatedItemsPanel.EnableSubItemCountIndicator = false;
            relatedItemsPanel.EnableSubSearch = false;
            relatedItemsPanel.ExpandedForcedState = ItemsPanel.State.None;
            relatedItemsPanel.ExpandedState = ItemsPanel.State.Normal;
            relatedItemsPanel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            relatedItemsPanel.HeaderPrefix = "Related items";
            relatedItemsPanel.IncludeInMinimizedView = false;
            relatedItemsPanel.LoadingListStatus = "Loading...";
            relatedItemsPanel.Location = new System.Drawing.Point(0, 384);
            relatedItemsPanel.Name = "relatedItemsPanel";
            relatedItemsPanel.NodeKind = ((NodeKind)((((NodeKind.Organization | NodeKind.File) 
            | NodeKind.Document))));
            relatedItemsPanel.OverrideKeyboardHandling = false;
            relatedItemsPanel.RelationKind = Priberex.Merced.Outlook.Model.RelationKind.Related;
            relatedItemsPanel.RowSize = ListItemsPanel.ItemSize.SingleLine;
            relatedItemsPanel.ScaleImageSize = true;
            relatedItemsPanel.SearchCriteria = "";
            relatedItemsPanel.ShowItemPreviews = false;
            relatedItemsPanel.ShowRelevanceInfo = false;
            relatedItemsPanel.Size = new System.Drawing.Size(247, 125);
            relatedItemsPanel.SizeMode = DataPanel.PanelSizeMode.DynamicSnappable;
            relatedItemsPanel.SortedByProperty = null;
            relatedItemsPanel.StyleName = "ListItemsPanel";
            relatedItemsPanel.TabIndex = 24;
            relatedItemsPanel.View = null;
            // 
            // rssResultsPanel
            // 
            rssResultsPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            rssResultsPanel.BackColorBegin = System.Drawing.Color.Empty;
            rssResultsPanel.BackColorEnd = System.Drawing.Color.Empty;
            rssResultsPanel.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            rssResultsPanel.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(20)))), ((int)(((byte)(20)))), ((int)(((byte)(128)))));
            rssResultsPanel.BorderWidth = 1;
            rssResultsPanel.CornerRadius = 5;
            rssResultsPanel.DisplayName = "On the Web";
            rssResultsPanel.EmptyListHandling = ListItemsPanel.EmptyListHandlingOptions.ShowLabel;
            rssResultsPanel.EmptyListStatus = "There are no items in this list";
            rssResultsPanel.EnableCollapsing = false;
            rssResultsPanel.EnableFeedback = false;
            rssResultsPanel.EnableGradient = true;
            rssResultsPanel.EnableHeader = true;
            rssResultsPanel.EnableItemBadge = false;
            rssResultsPanel.EnableItemIcons = true;
            rssResultsPanel.EnableItemState = false;
            rssResultsPanel.EnableMenu = true;
            rssResultsPanel.EnableMultiPaging = false;
            rssResultsPanel.EnablePopupPreviews = true;
            rssResultsPanel.EnableResizing = true;
            rssResultsPanel.EnableSubItemCountIndicator = false;
            rssResultsPanel.EnableSubSearch = false;
            rssResultsPanel.ExpandedForcedState = ItemsPanel.State.None;
            rssResultsPanel.ExpandedState = ItemsPanel.State.Normal;
            rssResultsPanel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            rssResultsPanel.HeaderPrefix = "On the Web";
            rssResultsPanel.IncludeInMinimizedView = false;
            rssResultsPanel.LoadingListStatus = "Loading...";
            rssResultsPanel.Location = new System.Drawing.Point(0, 267);
            rssResultsPanel.Name = "rssResultsPanel";
            rssResultsPanel.NodeKind = ((NodeKind)(NodeKind.NewsMessage));
            rssResultsPanel.OverrideKeyboardHandling = false;
            rssResultsPanel.RelationKind = Priberex.Merced.Outlook.Model.RelationKind.Metadata | Priberex.Merced.Outlook.Model.RelationKind.Direct | Priberex.Merced.Outlook.Model.RelationKind.Related;
            rssResultsPanel.RowSize = ListItemsPanel.ItemSize.DoubleLine;
            rssResultsPanel.ScaleImageSize = false;
            rssResultsPanel.SearchCriteria = "";
            rssResultsPanel.ShowItemPreviews = false;
            rssResultsPanel.ShowRelevanceInfo = false;
            rssResultsPanel.Size = new System.Drawing.Size(247, 114);
            rssResultsPanel.SizeMode = DataPanel.PanelSizeMode.DynamicSnappable;
            rssResultsPanel.StyleName = "ListItemsPanel";
            rssResultsPanel.TabIndex = 25;
            rssResultsPanel.View = null;
            // 
            // TopicViewPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(rssResultsPanel);
            this.Controls.Add(relatedItemsPanel);
            this.Controls.Add(topicInfoPanel);
            this.Controls.Add(messagesPanel);
            this.Name = "TopicViewPanel";
            this.ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// Constructs a TopicViewPanel object.
        /// </summary>
        public TopicViewPanel()
        {
            // Starting with no topic keeps ShouldInitializeData returning false until ActivateItem
            // supplies one.
            _topicItem = null;

            // Must run before the AddPanel calls, since the panel properties return the fields
            // created here.
            InitializeComponent();

            // ApplyStyle uses this name as the key when it looks up colours in StyleManager.
            this.StyleName = "TopicView";

            this.ViewIcon = Assets.Assets.ListItemTopic;
            this.ViewTitle = "Topic";

            // Read only once, at construction, so changing the option later does not add or remove
            // the related items list on a view that already exists.
            bool debugUIEnabled = MercedAddIn.Context.OptionsManager.EnableDebugUi;

            // The panels are registered in this order: info, messages, web results, then the
            // debug-only related items list.
            this.AddPanel(TopicInfoPanel);
            this.AddPanel(MessagesPanel);
            this.AddPanel(RssResultsPanel);
            if (debugUIEnabled)
                this.AddPanel(RelatedItemsPanel);

            // The panel is always in Controls from InitializeComponent, so it is hidden here as
            // well as left out of AddPanel when the debug UI is off.
            this.RelatedItemsPanel.Visible = debugUIEnabled;
        }

        public override void OnViewReady()
        {
            base.OnViewReady();

            // Results go to this view, for the topic set by the latest ActivateItem.
            this.SideBarController.RequestTopicInfo(_topicItem,
                OutlookSideBarController.ResultsTarget.View);
        }

        /// <summary>
        /// Applies style changes.
        /// </summary>
        public override void ApplyStyle()
        {
            // Without a registered style the current colours are kept; each GetColor call also
            // falls back to the value passed in.
            if (StyleManager.HasStyle(this.StyleName))
            {
                ViewColor = StyleManager.GetColor(this.StyleName,
                    "Color", ViewColor);
                this.BackColor = StyleManager.GetColor(this.StyleName,
                    "ViewBackColor", this.BackColor);
            }
        }

        /// <summary>
        /// Read-only accessors that return the fields created by InitializeComponent; the
        /// constructor passes these to AddPanel.
        /// </summary>
        public TopicInfoPanel TopicInfoPanel
        {
            get { return this.topicInfoPanel; }
        }

        public MessagesPanel MessagesPanel
        {
            get { return this.messagesPanel; }
        }

        public RssResultsPanel RssResultsPanel
        {
            get { return rssResultsPanel; }
        }

        public RelatedItemsListPanel RelatedItemsPanel
        {
            get { return this.relatedItemsPanel;  }
        }

        /// <summary>
        /// Returns a history item for the view.
        /// </summary>
        public override ViewHistoryItem CreateHistoryItem()
        {
            // The history entry holds the current topic, which may be null.
            return new TopicViewHistoryItem(this, _topicItem);
        }

        protected override bool ShouldInitializeData(NodeEnumerator nodeEnumerator)
        {
            // Data loads only once a topic has been activated.
            return base.ShouldInitializeData(nodeEnumerator)
                && _topicItem != null;
        }

        public override void ActivateItem(Item item,
            Item initiatingItem)
        {
            // The base call runs before the topic is stored here.
            base.ActivateItem(item, initiatingItem);

            var topicItem = item as TopicItem;
            // Any item that is not a TopicItem sets this to null, which makes ShouldInitializeData
            // return false until a topic is activated again.
            _topicItem = topicItem;

            // Because the refresh happens only for a TopicItem, a non-topic item leaves the
            // previous details in the info panel.
            if (_topicItem != null)
            {
                // Only the info panel is filled by this method; it does not touch the list panels.
                this.TopicInfoPanel.ShowTopicDetails(_topicItem);
            }
        }
    }
}
