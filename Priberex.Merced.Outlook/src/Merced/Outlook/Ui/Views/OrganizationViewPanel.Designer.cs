namespace Priberex.Merced.Outlook.Ui.Views
{
    public partial class OrganizationViewPanel
    {
        private static bool EnableRelatedItems = false;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
            this.organizationInfoPanel = new Priberex.Merced.Outlook.Ui.Panels.OrganizationInfoPanel();
            this.organizationPeoplePanel = new Priberex.Merced.Outlook.Ui.Panels.PeoplePanel();
            this.attachmentsPanel = new Priberex.Merced.Outlook.Ui.Panels.AttachmentsPanel();
            this.relatedItemsPanel = new Priberex.Merced.Outlook.Ui.Panels.RelatedItemsListPanel();
            this.rssResultsPanel = new Priberex.Merced.Outlook.Ui.Panels.RssResultsPanel();
            this.conversationsPanel = new Priberex.Merced.Outlook.Ui.Panels.ConversationsPanel();
            this.SuspendLayout();
            // 
            // organizationInfoPanel
            // 
            this.organizationInfoPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.organizationInfoPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.organizationInfoPanel.BackColorBegin = System.Drawing.Color.Empty;
            this.organizationInfoPanel.BackColorEnd = System.Drawing.Color.Empty;
            this.organizationInfoPanel.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.organizationInfoPanel.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(147)))), ((int)(((byte)(179)))), ((int)(((byte)(221)))));
            this.organizationInfoPanel.BorderCorner = Priberex.Merced.Outlook.Utilities.RectangleCorner.All;
            this.organizationInfoPanel.BorderSide = Priberex.Merced.Outlook.Utilities.RectangleSide.All;
            this.organizationInfoPanel.BorderWidth = 1;
            this.organizationInfoPanel.CornerRadius = 4;
            this.organizationInfoPanel.EnableGradient = true;
            this.organizationInfoPanel.EnableVoting = false;
            this.organizationInfoPanel.FeedbackActionsController = null;
            this.organizationInfoPanel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.organizationInfoPanel.IncludeInMinimizedView = false;
            this.organizationInfoPanel.Location = new System.Drawing.Point(0, 0);
            this.organizationInfoPanel.Name = "organizationInfoPanel";
            this.organizationInfoPanel.SeparateFromPreviousPanel = true;
            this.organizationInfoPanel.Size = new System.Drawing.Size(247, 187);
            this.organizationInfoPanel.SizeMode = Ui.Panels.DataPanel.PanelSizeMode.Fixed;
            this.organizationInfoPanel.StyleName = "InfoPanel";
            this.organizationInfoPanel.TabIndex = 19;
            this.organizationInfoPanel.View = null;
            // 
            // organizationPeoplePanel
            // 
            this.organizationPeoplePanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.organizationPeoplePanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.organizationPeoplePanel.BackColorBegin = System.Drawing.Color.Empty;
            this.organizationPeoplePanel.BackColorEnd = System.Drawing.Color.Empty;
            this.organizationPeoplePanel.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.organizationPeoplePanel.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(147)))), ((int)(((byte)(179)))), ((int)(((byte)(221)))));
            this.organizationPeoplePanel.BorderCorner = Priberex.Merced.Outlook.Utilities.RectangleCorner.All;
            this.organizationPeoplePanel.BorderSide = Priberex.Merced.Outlook.Utilities.RectangleSide.All;
            this.organizationPeoplePanel.BorderWidth = 1;
            this.organizationPeoplePanel.CornerRadius = 4;
            this.organizationPeoplePanel.DisplayName = "People";
            this.organizationPeoplePanel.EmptyListHandling = Priberex.Merced.Outlook.Ui.Panels.ListItemsPanel.EmptyListHandlingOptions.ShowLabel;
            this.organizationPeoplePanel.EmptyListStatus = "No people found";
            this.organizationPeoplePanel.EnableCollapsing = false;
            this.organizationPeoplePanel.EnableCustomization = false;
            this.organizationPeoplePanel.EnableFeedback = false;
            this.organizationPeoplePanel.EnableGradient = true;
            this.organizationPeoplePanel.EnableHeader = true;
            this.organizationPeoplePanel.EnableItemBadge = false;
            this.organizationPeoplePanel.EnableItemIcons = true;
            this.organizationPeoplePanel.EnableItemState = false;
            this.organizationPeoplePanel.EnableMenu = false;
            this.organizationPeoplePanel.EnableMultiPaging = true;
            this.organizationPeoplePanel.EnablePopupPreviews = true;
            this.organizationPeoplePanel.EnableResizing = true;
            this.organizationPeoplePanel.EnableSubItemCountIndicator = false;
            this.organizationPeoplePanel.EnableSubSearch = false;
            this.organizationPeoplePanel.ExpandedForcedState = Ui.Panels.ItemsPanel.State.None;
            this.organizationPeoplePanel.ExpandedState = Ui.Panels.ItemsPanel.State.Normal;
            this.organizationPeoplePanel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.organizationPeoplePanel.HeaderPrefix = "People";
            this.organizationPeoplePanel.IncludeInMinimizedView = false;
            this.organizationPeoplePanel.ItemStyle = "ItemProperty";
            this.organizationPeoplePanel.LoadingListStatus = "Loading...";
            this.organizationPeoplePanel.Location = new System.Drawing.Point(0, 190);
            this.organizationPeoplePanel.Name = "organizationPeoplePanel";
            this.organizationPeoplePanel.NodeKind = Priberex.Merced.Core.NodeKind.Person;
            this.organizationPeoplePanel.OverrideKeyboardHandling = true;
            this.organizationPeoplePanel.RelationKind = Priberex.Merced.Outlook.Model.RelationKind.Direct | Priberex.Merced.Outlook.Model.RelationKind.Metadata | Priberex.Merced.Outlook.Model.RelationKind.Related;
            this.organizationPeoplePanel.RowSize = Ui.Panels.ListItemsPanel.ItemSize.DoubleLine;
            this.organizationPeoplePanel.ScaleImageSize = true;
            this.organizationPeoplePanel.SearchCriteria = "";
            this.organizationPeoplePanel.SeparateFromPreviousPanel = true;
            this.organizationPeoplePanel.ShowItemPreviews = false;
            this.organizationPeoplePanel.ShowRelevanceInfo = false;
            this.organizationPeoplePanel.Size = new System.Drawing.Size(247, 85);
            this.organizationPeoplePanel.SizeMode = Ui.Panels.DataPanel.PanelSizeMode.DynamicSnappable;
            this.organizationPeoplePanel.SortedByProperty = null;
            this.organizationPeoplePanel.StyleName = "ListItemsPanel";
            this.organizationPeoplePanel.TabIndex = 21;
            this.organizationPeoplePanel.View = null;
            // 
            // attachmentsPanel
            // 
            this.attachmentsPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.attachmentsPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.attachmentsPanel.BackColorBegin = System.Drawing.Color.Empty;
            this.attachmentsPanel.BackColorEnd = System.Drawing.Color.Empty;
            this.attachmentsPanel.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.attachmentsPanel.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(147)))), ((int)(((byte)(179)))), ((int)(((byte)(221)))));
            this.attachmentsPanel.BorderCorner = Priberex.Merced.Outlook.Utilities.RectangleCorner.All;
            this.attachmentsPanel.BorderSide = Priberex.Merced.Outlook.Utilities.RectangleSide.All;
            this.attachmentsPanel.BorderWidth = 1;
            this.attachmentsPanel.CornerRadius = 4;
            this.attachmentsPanel.Direction = Ui.Panels.DirectionalListItemsPanel.ItemDirection.Mixed;
            this.attachmentsPanel.DisplayName = "Attachments";
            this.attachmentsPanel.EmptyListHandling = Ui.Panels.ListItemsPanel.EmptyListHandlingOptions.ShowLabel;
            this.attachmentsPanel.EmptyListStatus = "No exchanged attachments";
            this.attachmentsPanel.EnableCollapsing = false;
            this.attachmentsPanel.EnableFeedback = false;
            this.attachmentsPanel.EnableFiltering = true;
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
            this.attachmentsPanel.EnableSubSearch = true;
            this.attachmentsPanel.ExpandedForcedState = Ui.Panels.ItemsPanel.State.None;
            this.attachmentsPanel.ExpandedState = Ui.Panels.ItemsPanel.State.Normal;
            this.attachmentsPanel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.attachmentsPanel.HeaderPrefix = "Attachments";
            this.attachmentsPanel.IncludeInMinimizedView = false;
            this.attachmentsPanel.ItemStyle = "ItemProperty";
            this.attachmentsPanel.LoadingListStatus = "Loading...";
            this.attachmentsPanel.Location = new System.Drawing.Point(0, 366);
            this.attachmentsPanel.Name = "attachmentsPanel";
            this.attachmentsPanel.NodeKind = Priberex.Merced.Core.NodeKind.EmailAttachment;
            this.attachmentsPanel.OverrideKeyboardHandling = true;
            this.attachmentsPanel.RelationKind = Priberex.Merced.Outlook.Model.RelationKind.Direct | Priberex.Merced.Outlook.Model.RelationKind.Metadata | Priberex.Merced.Outlook.Model.RelationKind.Related;
            this.attachmentsPanel.RowSize = Ui.Panels.ListItemsPanel.ItemSize.DoubleLine;
            this.attachmentsPanel.ScaleImageSize = true;
            this.attachmentsPanel.SearchCriteria = "";
            this.attachmentsPanel.SeparateFromPreviousPanel = true;
            this.attachmentsPanel.ShowItemPreviews = false;
            this.attachmentsPanel.ShowRelevanceInfo = false;
            this.attachmentsPanel.Size = new System.Drawing.Size(247, 85);
            this.attachmentsPanel.SizeMode = Ui.Panels.DataPanel.PanelSizeMode.DynamicSnappable;
            this.attachmentsPanel.SortedByProperty = null;
            this.attachmentsPanel.StyleName = "ListItemsPanel";
            this.attachmentsPanel.TabIndex = 22;
            this.attachmentsPanel.View = null;
            // 
            // relatedItemsPanel
            // 
            this.relatedItemsPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.relatedItemsPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.relatedItemsPanel.BackColorBegin = System.Drawing.Color.Empty;
            this.relatedItemsPanel.BackColorEnd = System.Drawing.Color.Empty;
            this.relatedItemsPanel.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.relatedItemsPanel.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(147)))), ((int)(((byte)(179)))), ((int)(((byte)(221)))));
            this.relatedItemsPanel.BorderCorner = Priberex.Merced.Outlook.Utilities.RectangleCorner.All;
            this.relatedItemsPanel.BorderSide = Priberex.Merced.Outlook.Utilities.RectangleSide.All;
            this.relatedItemsPanel.BorderWidth = 1;
            this.relatedItemsPanel.CornerRadius = 4;
            this.relatedItemsPanel.DisplayName = "Related items";
            this.relatedItemsPanel.EmptyListHandling = Ui.Panels.ListItemsPanel.EmptyListHandlingOptions.HidePanel;
            this.relatedItemsPanel.EmptyListStatus = "There are no items in this list";
            this.relatedItemsPanel.EnableCollapsing = false;
            this.relatedItemsPanel.EnableCustomization = false;
            this.relatedItemsPanel.EnableFeedback = false;
            this.relatedItemsPanel.EnableGradient = true;
            this.relatedItemsPanel.EnableHeader = true;
            this.relatedItemsPanel.EnableItemBadge = false;
            this.relatedItemsPanel.EnableItemIcons = true;
            this.relatedItemsPanel.EnableItemState = false;
            this.relatedItemsPanel.EnableMenu = true;
            this.relatedItemsPanel.EnableMultiPaging = false;
            this.relatedItemsPanel.EnablePopupPreviews = true;
            this.relatedItemsPanel.EnableResizing = true;
            this.relatedItemsPanel.EnableSubItemCountIndicator = false;
            this.relatedItemsPanel.EnableSubSearch = false;
            this.relatedItemsPanel.ExpandedForcedState = Ui.Panels.ItemsPanel.State.None;
            this.relatedItemsPanel.ExpandedState = Ui.Panels.ItemsPanel.State.Normal;
            this.relatedItemsPanel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.relatedItemsPanel.HeaderPrefix = "Related items";
            this.relatedItemsPanel.IncludeInMinimizedView = false;
            this.relatedItemsPanel.ItemStyle = "ItemProperty";
            this.relatedItemsPanel.LoadingListStatus = "Loading...";
            this.relatedItemsPanel.Location = new System.Drawing.Point(0, 542);
            this.relatedItemsPanel.Name = "relatedItemsPanel";
            this.relatedItemsPanel.NodeKind = Priberex.Merced.Core.NodeKind.Person | Priberex.Merced.Core.NodeKind.Document | Priberex.Merced.Core.NodeKind.Organization;
            this.relatedItemsPanel.OverrideKeyboardHandling = false;
            this.relatedItemsPanel.RelationKind = Priberex.Merced.Outlook.Model.RelationKind.Related;
            this.relatedItemsPanel.RowSize = Ui.Panels.ListItemsPanel.ItemSize.SingleLine;
            this.relatedItemsPanel.ScaleImageSize = true;
            this.relatedItemsPanel.SearchCriteria = "";
            this.relatedItemsPanel.SeparateFromPreviousPanel = true;
            this.relatedItemsPanel.ShowItemPreviews = false;
            this.relatedItemsPanel.ShowRelevanceInfo = false;
            this.relatedItemsPanel.Size = new System.Drawing.Size(247, 85);
            this.relatedItemsPanel.SizeMode = Ui.Panels.DataPanel.PanelSizeMode.DynamicSnappable;
            this.relatedItemsPanel.SortedByProperty = null;
            this.relatedItemsPanel.StyleName = "ListItemsPanel";
            this.relatedItemsPanel.TabIndex = 23;
            this.relatedItemsPanel.View = null;
            // 
            // rssResultsPanel
            // 
            this.rssResultsPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.rssResultsPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.rssResultsPanel.BackColorBegin = System.Drawing.Color.Empty;
            this.rssResultsPanel.BackColorEnd = System.Drawing.Color.Empty;
            this.rssResultsPanel.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.rssResultsPanel.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(147)))), ((int)(((byte)(179)))), ((int)(((byte)(221)))));
            this.rssResultsPanel.BorderCorner = Priberex.Merced.Outlook.Utilities.RectangleCorner.All;
            this.rssResultsPanel.BorderSide = Priberex.Merced.Outlook.Utilities.RectangleSide.All;
            this.rssResultsPanel.BorderWidth = 1;
            this.rssResultsPanel.CornerRadius = 4;
            this.rssResultsPanel.DisplayName = "On the Web";
            this.rssResultsPanel.EmptyListHandling = Ui.Panels.ListItemsPanel.EmptyListHandlingOptions.HidePanel;
            this.rssResultsPanel.EmptyListStatus = "There are no items in this list";
            this.rssResultsPanel.EnableCollapsing = false;
            this.rssResultsPanel.EnableFeedback = false;
            this.rssResultsPanel.EnableGradient = true;
            this.rssResultsPanel.EnableHeader = true;
            this.rssResultsPanel.EnableItemBadge = false;
            this.rssResultsPanel.EnableItemIcons = true;
            this.rssResultsPanel.EnableItemState = false;
            this.rssResultsPanel.EnableMenu = true;
            this.rssResultsPanel.EnableMultiPaging = false;
            this.rssResultsPanel.EnablePopupPreviews = true;
            this.rssResultsPanel.EnableResizing = true;
            this.rssResultsPanel.EnableSubItemCountIndicator = false;
            this.rssResultsPanel.EnableSubSearch = false;
            this.rssResultsPanel.ExpandedForcedState = Ui.Panels.ItemsPanel.State.None;
            this.rssResultsPanel.ExpandedState = Ui.Panels.ItemsPanel.State.Normal;
            this.rssResultsPanel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.rssResultsPanel.HeaderPrefix = "On the Web";
            this.rssResultsPanel.IncludeInMinimizedView = false;
            this.rssResultsPanel.ItemStyle = "ItemProperty";
            this.rssResultsPanel.LoadingListStatus = "Loading...";
            this.rssResultsPanel.Location = new System.Drawing.Point(0, 454);
            this.rssResultsPanel.Name = "rssResultsPanel";
            this.rssResultsPanel.NodeKind = Priberex.Merced.Core.NodeKind.NewsMessage;
            this.rssResultsPanel.OverrideKeyboardHandling = false;
            this.rssResultsPanel.RelationKind = Priberex.Merced.Outlook.Model.RelationKind.Direct | Priberex.Merced.Outlook.Model.RelationKind.Metadata | Priberex.Merced.Outlook.Model.RelationKind.Related;
            this.rssResultsPanel.RowSize = Ui.Panels.ListItemsPanel.ItemSize.DoubleLine;
            this.rssResultsPanel.ScaleImageSize = false;
            this.rssResultsPanel.SearchCriteria = "";
            this.rssResultsPanel.SeparateFromPreviousPanel = true;
            this.rssResultsPanel.ShowItemPreviews = false;
            this.rssResultsPanel.ShowRelevanceInfo = false;
            this.rssResultsPanel.Size = new System.Drawing.Size(247, 85);
            this.rssResultsPanel.SizeMode = Ui.Panels.DataPanel.PanelSizeMode.DynamicSnappable;
            this.rssResultsPanel.StyleName = "ListItemsPanel";
            this.rssResultsPanel.TabIndex = 24;
            this.rssResultsPanel.View = null;
            // 
            // conversationsPanel
            // 
            this.conversationsPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.conversationsPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.conversationsPanel.BackColorBegin = System.Drawing.Color.Empty;
            this.conversationsPanel.BackColorEnd = System.Drawing.Color.Empty;
            this.conversationsPanel.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.conversationsPanel.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(147)))), ((int)(((byte)(179)))), ((int)(((byte)(221)))));
            this.conversationsPanel.BorderCorner = Priberex.Merced.Outlook.Utilities.RectangleCorner.All;
            this.conversationsPanel.BorderSide = Priberex.Merced.Outlook.Utilities.RectangleSide.All;
            this.conversationsPanel.BorderWidth = 1;
            this.conversationsPanel.CornerRadius = 4;
            this.conversationsPanel.DisplayName = "Conversations";
            this.conversationsPanel.EmptyListHandling = Ui.Panels.ListItemsPanel.EmptyListHandlingOptions.ShowLabel;
            this.conversationsPanel.EmptyListStatus = "No exchanged conversations";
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
            this.conversationsPanel.EnableSubSearch = true;
            this.conversationsPanel.ExpandedForcedState = Ui.Panels.ItemsPanel.State.None;
            this.conversationsPanel.ExpandedState = Ui.Panels.ItemsPanel.State.Normal;
            this.conversationsPanel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.conversationsPanel.HeaderPrefix = "Conversations";
            this.conversationsPanel.IncludeInMinimizedView = false;
            this.conversationsPanel.ItemStyle = "ItemProperty";
            this.conversationsPanel.LoadingListStatus = "Loading...";
            this.conversationsPanel.Location = new System.Drawing.Point(0, 278);
            this.conversationsPanel.Name = "conversationsPanel";
            this.conversationsPanel.NodeKind = Priberex.Merced.Core.NodeKind.EmailConversation;
            this.conversationsPanel.OverrideKeyboardHandling = true;
            this.conversationsPanel.RelationKind = Priberex.Merced.Outlook.Model.RelationKind.Direct | Priberex.Merced.Outlook.Model.RelationKind.Metadata | Priberex.Merced.Outlook.Model.RelationKind.Related;
            this.conversationsPanel.RowSize = Ui.Panels.ListItemsPanel.ItemSize.DoubleLine;
            this.conversationsPanel.ScaleImageSize = true;
            this.conversationsPanel.SearchCriteria = "";
            this.conversationsPanel.SeparateFromPreviousPanel = true;
            this.conversationsPanel.ShowItemPreviews = false;
            this.conversationsPanel.ShowRelevanceInfo = false;
            this.conversationsPanel.Size = new System.Drawing.Size(247, 85);
            this.conversationsPanel.SizeMode = Ui.Panels.DataPanel.PanelSizeMode.DynamicSnappable;
            this.conversationsPanel.SortedByProperty = null;
            this.conversationsPanel.StyleName = "ListItemsPanel";
            this.conversationsPanel.TabIndex = 25;
            this.conversationsPanel.View = null;
            // 
            // OrganizationViewPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.relatedItemsPanel);
            this.Controls.Add(this.attachmentsPanel);
            this.Controls.Add(this.organizationPeoplePanel);
            this.Controls.Add(this.organizationInfoPanel);
            this.Controls.Add(this.conversationsPanel);
            this.Controls.Add(this.rssResultsPanel);
            this.Name = "OrganizationViewPanel";
            this.Size = new System.Drawing.Size(247, 633);
            this.ResumeLayout(false);

        }

        #endregion

        #region Controls
        private Priberex.Merced.Outlook.Ui.Panels.OrganizationInfoPanel organizationInfoPanel;
        private Priberex.Merced.Outlook.Ui.Panels.PeoplePanel organizationPeoplePanel;
        private Priberex.Merced.Outlook.Ui.Panels.AttachmentsPanel attachmentsPanel;
        private Priberex.Merced.Outlook.Ui.Panels.RelatedItemsListPanel relatedItemsPanel;
        private Priberex.Merced.Outlook.Ui.Panels.RssResultsPanel rssResultsPanel;
        private Priberex.Merced.Outlook.Ui.Panels.ConversationsPanel conversationsPanel;
        #endregion
    }
}
