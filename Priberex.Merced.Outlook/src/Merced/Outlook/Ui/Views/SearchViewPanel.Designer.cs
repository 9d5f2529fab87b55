namespace Priberex.Merced.Outlook.Ui.Views
{
    partial class SearchViewPanel
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private Priberex.Merced.Outlook.Ui.Panels.LinksPanel linksPanel;
        private Priberex.Merced.Outlook.Ui.Panels.PeoplePanel peoplePanel;
        private Priberex.Merced.Outlook.Ui.Panels.OrganizationsPanel organizationsPanel;
        private Priberex.Merced.Outlook.Ui.Panels.MessagesPanel messagesPanel;
        private Priberex.Merced.Outlook.Ui.Panels.AttachmentsPanel attachmentsPanel;
        private Priberex.Merced.Outlook.Ui.Panels.TopicsPanel topicsPanel;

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
            this.linksPanel = new Priberex.Merced.Outlook.Ui.Panels.LinksPanel();
            this.peoplePanel = new Priberex.Merced.Outlook.Ui.Panels.PeoplePanel();
            this.organizationsPanel = new Priberex.Merced.Outlook.Ui.Panels.OrganizationsPanel();
            this.messagesPanel = new Priberex.Merced.Outlook.Ui.Panels.MessagesPanel();
            this.attachmentsPanel = new Priberex.Merced.Outlook.Ui.Panels.AttachmentsPanel();
            this.topicsPanel = new Priberex.Merced.Outlook.Ui.Panels.TopicsPanel();
            this.SuspendLayout();
            // 
            // linksPanel
            // 
            this.linksPanel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.linksPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.linksPanel.BackColorBegin = System.Drawing.Color.Empty;
            this.linksPanel.BackColorEnd = System.Drawing.Color.Empty;
            this.linksPanel.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.linksPanel.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(147)))), ((int)(((byte)(179)))), ((int)(((byte)(221)))));
            this.linksPanel.BorderCorner = Priberex.Merced.Outlook.Utilities.RectangleCorner.All;
            this.linksPanel.BorderSide = Priberex.Merced.Outlook.Utilities.RectangleSide.All;
            this.linksPanel.BorderWidth = 1;
            this.linksPanel.CornerRadius = 4;
            this.linksPanel.Direction = Priberex.Merced.Outlook.Ui.Panels.DirectionalListItemsPanel.ItemDirection.Mixed;
            this.linksPanel.DisplayName = "Links";
            this.linksPanel.EmptyListHandling = Priberex.Merced.Outlook.Ui.Panels.ListItemsPanel.EmptyListHandlingOptions.ShowLabel;
            this.linksPanel.EmptyListStatus = "No links found";
            this.linksPanel.EnableCollapsing = false;
            this.linksPanel.EnableFeedback = false;
            this.linksPanel.EnableFiltering = false;
            this.linksPanel.EnableGradient = true;
            this.linksPanel.EnableHeader = true;
            this.linksPanel.EnableItemBadge = false;
            this.linksPanel.EnableItemIcons = true;
            this.linksPanel.EnableItemState = false;
            this.linksPanel.EnableMenu = true;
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
            this.linksPanel.ItemStyle = "ItemProperty";
            this.linksPanel.LoadingListStatus = "Searching...";
            this.linksPanel.Location = new System.Drawing.Point(0, 352);
            this.linksPanel.Name = "linksPanel";
            this.linksPanel.NodeKind = Priberex.Merced.Core.NodeKind.Url;
            this.linksPanel.OverrideKeyboardHandling = false;
            this.linksPanel.RelationKind = ((Priberex.Merced.Outlook.Model.RelationKind)((Priberex.Merced.Outlook.Model.RelationKind.Metadata | Priberex.Merced.Outlook.Model.RelationKind.Direct) 
            | Priberex.Merced.Outlook.Model.RelationKind.Related));
            this.linksPanel.RowSize = Priberex.Merced.Outlook.Ui.Panels.ListItemsPanel.ItemSize.SingleLine;
            this.linksPanel.ScaleImageSize = true;
            this.linksPanel.SearchCriteria = "";
            this.linksPanel.SeparateFromPreviousPanel = true;
            this.linksPanel.ShowItemPreviews = false;
            this.linksPanel.ShowRelevanceInfo = false;
            this.linksPanel.Size = new System.Drawing.Size(247, 85);
            this.linksPanel.SizeMode = Priberex.Merced.Outlook.Ui.Panels.DataPanel.PanelSizeMode.DynamicSnappable;
            this.linksPanel.SortedByProperty = null;
            this.linksPanel.StyleName = "ListItemsPanel";
            this.linksPanel.TabIndex = 13;
            this.linksPanel.View = null;
            // 
            // peoplePanel
            // 
            this.peoplePanel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.peoplePanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.peoplePanel.BackColorBegin = System.Drawing.Color.Empty;
            this.peoplePanel.BackColorEnd = System.Drawing.Color.Empty;
            this.peoplePanel.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.peoplePanel.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(147)))), ((int)(((byte)(179)))), ((int)(((byte)(221)))));
            this.peoplePanel.BorderCorner = Priberex.Merced.Outlook.Utilities.RectangleCorner.All;
            this.peoplePanel.BorderSide = Priberex.Merced.Outlook.Utilities.RectangleSide.All;
            this.peoplePanel.BorderWidth = 1;
            this.peoplePanel.CornerRadius = 4;
            this.peoplePanel.DisplayName = "People";
            this.peoplePanel.EmptyListHandling = Priberex.Merced.Outlook.Ui.Panels.ListItemsPanel.EmptyListHandlingOptions.ShowLabel;
            this.peoplePanel.EmptyListStatus = "No people found";
            this.peoplePanel.EnableCollapsing = false;
            this.peoplePanel.EnableCustomization = false;
            this.peoplePanel.EnableFeedback = false;
            this.peoplePanel.EnableGradient = true;
            this.peoplePanel.EnableHeader = true;
            this.peoplePanel.EnableItemBadge = false;
            this.peoplePanel.EnableItemIcons = true;
            this.peoplePanel.EnableItemState = false;
            this.peoplePanel.EnableMenu = false;
            this.peoplePanel.EnableMultiPaging = true;
            this.peoplePanel.EnablePopupPreviews = true;
            this.peoplePanel.EnableResizing = true;
            this.peoplePanel.EnableSubItemCountIndicator = false;
            this.peoplePanel.EnableSubSearch = false;
            this.peoplePanel.ExpandedForcedState = Priberex.Merced.Outlook.Ui.Panels.ItemsPanel.State.None;
            this.peoplePanel.ExpandedState = Priberex.Merced.Outlook.Ui.Panels.ItemsPanel.State.Normal;
            this.peoplePanel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.peoplePanel.HeaderPrefix = "People";
            this.peoplePanel.IncludeInMinimizedView = false;
            this.peoplePanel.ItemStyle = "ItemProperty";
            this.peoplePanel.LoadingListStatus = "Searching...";
            this.peoplePanel.Location = new System.Drawing.Point(0, 176);
            this.peoplePanel.Name = "peoplePanel";
            this.peoplePanel.NodeKind = Priberex.Merced.Core.NodeKind.Person;
            this.peoplePanel.OverrideKeyboardHandling = false;
            this.peoplePanel.RelationKind = ((Priberex.Merced.Outlook.Model.RelationKind)((Priberex.Merced.Outlook.Model.RelationKind.Metadata | Priberex.Merced.Outlook.Model.RelationKind.Direct) 
            | Priberex.Merced.Outlook.Model.RelationKind.Related));
            this.peoplePanel.RowSize = Priberex.Merced.Outlook.Ui.Panels.ListItemsPanel.ItemSize.DoubleLine;
            this.peoplePanel.ScaleImageSize = true;
            this.peoplePanel.SearchCriteria = "";
            this.peoplePanel.SeparateFromPreviousPanel = true;
            this.peoplePanel.ShowItemPreviews = false;
            this.peoplePanel.ShowRelevanceInfo = false;
            this.peoplePanel.Size = new System.Drawing.Size(247, 85);
            this.peoplePanel.SizeMode = Priberex.Merced.Outlook.Ui.Panels.DataPanel.PanelSizeMode.DynamicSnappable;
            this.peoplePanel.SortedByProperty = null;
            this.peoplePanel.StyleName = "ListItemsPanel";
            this.peoplePanel.TabIndex = 13;
            this.peoplePanel.View = null;
            // 
            // organizationsPanel
            // 
            this.organizationsPanel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.organizationsPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.organizationsPanel.BackColorBegin = System.Drawing.Color.Empty;
            this.organizationsPanel.BackColorEnd = System.Drawing.Color.Empty;
            this.organizationsPanel.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.organizationsPanel.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(147)))), ((int)(((byte)(179)))), ((int)(((byte)(221)))));
            this.organizationsPanel.BorderCorner = Priberex.Merced.Outlook.Utilities.RectangleCorner.All;
            this.organizationsPanel.BorderSide = Priberex.Merced.Outlook.Utilities.RectangleSide.All;
            this.organizationsPanel.BorderWidth = 1;
            this.organizationsPanel.CornerRadius = 4;
            this.organizationsPanel.DisplayName = "Organizations";
            this.organizationsPanel.EmptyListHandling = Priberex.Merced.Outlook.Ui.Panels.ListItemsPanel.EmptyListHandlingOptions.ShowLabel;
            this.organizationsPanel.EmptyListStatus = "No organizations found";
            this.organizationsPanel.EnableCollapsing = false;
            this.organizationsPanel.EnableCustomization = false;
            this.organizationsPanel.EnableFeedback = false;
            this.organizationsPanel.EnableGradient = true;
            this.organizationsPanel.EnableHeader = true;
            this.organizationsPanel.EnableItemBadge = false;
            this.organizationsPanel.EnableItemIcons = true;
            this.organizationsPanel.EnableItemState = false;
            this.organizationsPanel.EnableMenu = false;
            this.organizationsPanel.EnableMultiPaging = true;
            this.organizationsPanel.EnablePopupPreviews = true;
            this.organizationsPanel.EnableResizing = true;
            this.organizationsPanel.EnableSubItemCountIndicator = false;
            this.organizationsPanel.EnableSubSearch = false;
            this.organizationsPanel.ExpandedForcedState = Priberex.Merced.Outlook.Ui.Panels.ItemsPanel.State.None;
            this.organizationsPanel.ExpandedState = Priberex.Merced.Outlook.Ui.Panels.ItemsPanel.State.Normal;
            this.organizationsPanel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.organizationsPanel.HeaderPrefix = "Organizations";
            this.organizationsPanel.IncludeInMinimizedView = false;
            this.organizationsPanel.ItemStyle = "ItemProperty";
            this.organizationsPanel.LoadingListStatus = "Searching...";
            this.organizationsPanel.Location = new System.Drawing.Point(0, 88);
            this.organizationsPanel.Name = "organizationsPanel";
            this.organizationsPanel.NodeKind = Priberex.Merced.Core.NodeKind.Organization;
            this.organizationsPanel.OverrideKeyboardHandling = false;
            this.organizationsPanel.RelationKind = ((Priberex.Merced.Outlook.Model.RelationKind)((Priberex.Merced.Outlook.Model.RelationKind.Metadata | Priberex.Merced.Outlook.Model.RelationKind.Direct) 
            | Priberex.Merced.Outlook.Model.RelationKind.Related));
            this.organizationsPanel.RowSize = Priberex.Merced.Outlook.Ui.Panels.ListItemsPanel.ItemSize.DoubleLine;
            this.organizationsPanel.ScaleImageSize = true;
            this.organizationsPanel.SearchCriteria = "";
            this.organizationsPanel.SeparateFromPreviousPanel = true;
            this.organizationsPanel.ShowItemPreviews = false;
            this.organizationsPanel.ShowRelevanceInfo = false;
            this.organizationsPanel.Size = new System.Drawing.Size(247, 85);
            this.organizationsPanel.SizeMode = Priberex.Merced.Outlook.Ui.Panels.DataPanel.PanelSizeMode.DynamicSnappable;
            this.organizationsPanel.SortedByProperty = null;
            this.organizationsPanel.StyleName = "ListItemsPanel";
            this.organizationsPanel.TabIndex = 13;
            this.organizationsPanel.View = null;
            // 
            // messagesPanel
            // 
            this.messagesPanel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.messagesPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.messagesPanel.BackColorBegin = System.Drawing.Color.Empty;
            this.messagesPanel.BackColorEnd = System.Drawing.Color.Empty;
            this.messagesPanel.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.messagesPanel.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(147)))), ((int)(((byte)(179)))), ((int)(((byte)(221)))));
            this.messagesPanel.BorderCorner = Priberex.Merced.Outlook.Utilities.RectangleCorner.All;
            this.messagesPanel.BorderSide = Priberex.Merced.Outlook.Utilities.RectangleSide.All;
            this.messagesPanel.BorderWidth = 1;
            this.messagesPanel.CornerRadius = 4;
            this.messagesPanel.DisplayName = "Messages";
            this.messagesPanel.EmptyListHandling = Priberex.Merced.Outlook.Ui.Panels.ListItemsPanel.EmptyListHandlingOptions.ShowLabel;
            this.messagesPanel.EmptyListStatus = "No messages found";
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
            this.messagesPanel.EnableSubItemCountIndicator = true;
            this.messagesPanel.EnableSubSearch = false;
            this.messagesPanel.ExpandedForcedState = Priberex.Merced.Outlook.Ui.Panels.ItemsPanel.State.None;
            this.messagesPanel.ExpandedState = Priberex.Merced.Outlook.Ui.Panels.ItemsPanel.State.Normal;
            this.messagesPanel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.messagesPanel.HeaderPrefix = "Messages";
            this.messagesPanel.IncludeInMinimizedView = false;
            this.messagesPanel.ItemStyle = "ItemProperty";
            this.messagesPanel.LoadingListStatus = "Searching...";
            this.messagesPanel.Location = new System.Drawing.Point(0, 0);
            this.messagesPanel.Name = "messagesPanel";
            this.messagesPanel.NodeKind = Priberex.Merced.Core.NodeKind.EmailMessage;
            this.messagesPanel.OverrideKeyboardHandling = false;
            this.messagesPanel.RelationKind = ((Priberex.Merced.Outlook.Model.RelationKind)((Priberex.Merced.Outlook.Model.RelationKind.Metadata | Priberex.Merced.Outlook.Model.RelationKind.Direct) 
            | Priberex.Merced.Outlook.Model.RelationKind.Related));
            this.messagesPanel.RowSize = Priberex.Merced.Outlook.Ui.Panels.ListItemsPanel.ItemSize.DoubleLine;
            this.messagesPanel.ScaleImageSize = true;
            this.messagesPanel.SearchCriteria = "";
            this.messagesPanel.SeparateFromPreviousPanel = true;
            this.messagesPanel.ShowItemPreviews = true;
            this.messagesPanel.ShowRelevanceInfo = false;
            this.messagesPanel.Size = new System.Drawing.Size(247, 85);
            this.messagesPanel.SizeMode = Priberex.Merced.Outlook.Ui.Panels.DataPanel.PanelSizeMode.DynamicSnappable;
            this.messagesPanel.SortedByProperty = null;
            this.messagesPanel.StyleName = "ListItemsPanel";
            this.messagesPanel.TabIndex = 15;
            this.messagesPanel.View = null;
            // 
            // attachmentsPanel
            // 
            this.attachmentsPanel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.attachmentsPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.attachmentsPanel.BackColorBegin = System.Drawing.Color.Empty;
            this.attachmentsPanel.BackColorEnd = System.Drawing.Color.Empty;
            this.attachmentsPanel.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.attachmentsPanel.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(147)))), ((int)(((byte)(179)))), ((int)(((byte)(221)))));
            this.attachmentsPanel.BorderCorner = Priberex.Merced.Outlook.Utilities.RectangleCorner.All;
            this.attachmentsPanel.BorderSide = Priberex.Merced.Outlook.Utilities.RectangleSide.All;
            this.attachmentsPanel.BorderWidth = 1;
            this.attachmentsPanel.CornerRadius = 4;
            this.attachmentsPanel.Direction = Priberex.Merced.Outlook.Ui.Panels.DirectionalListItemsPanel.ItemDirection.Mixed;
            this.attachmentsPanel.DisplayName = "Attachments";
            this.attachmentsPanel.EmptyListHandling = Priberex.Merced.Outlook.Ui.Panels.ListItemsPanel.EmptyListHandlingOptions.ShowLabel;
            this.attachmentsPanel.EmptyListStatus = "No attachments found";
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
            this.attachmentsPanel.ItemStyle = "ItemProperty";
            this.attachmentsPanel.LoadingListStatus = "Searching...";
            this.attachmentsPanel.Location = new System.Drawing.Point(0, 264);
            this.attachmentsPanel.Name = "attachmentsPanel";
            this.attachmentsPanel.NodeKind = Priberex.Merced.Core.NodeKind.EmailAttachment;
            this.attachmentsPanel.OverrideKeyboardHandling = false;
            this.attachmentsPanel.RelationKind = ((Priberex.Merced.Outlook.Model.RelationKind)((Priberex.Merced.Outlook.Model.RelationKind.Metadata | Priberex.Merced.Outlook.Model.RelationKind.Direct) 
            | Priberex.Merced.Outlook.Model.RelationKind.Related));
            this.attachmentsPanel.RowSize = Priberex.Merced.Outlook.Ui.Panels.ListItemsPanel.ItemSize.DoubleLine;
            this.attachmentsPanel.ScaleImageSize = true;
            this.attachmentsPanel.SearchCriteria = "";
            this.attachmentsPanel.SeparateFromPreviousPanel = true;
            this.attachmentsPanel.ShowItemPreviews = true;
            this.attachmentsPanel.ShowRelevanceInfo = false;
            this.attachmentsPanel.Size = new System.Drawing.Size(247, 85);
            this.attachmentsPanel.SizeMode = Priberex.Merced.Outlook.Ui.Panels.DataPanel.PanelSizeMode.DynamicSnappable;
            this.attachmentsPanel.SortedByProperty = null;
            this.attachmentsPanel.StyleName = "ListItemsPanel";
            this.attachmentsPanel.TabIndex = 20;
            this.attachmentsPanel.View = null;
            // 
            // topicsPanel
            // 
            this.topicsPanel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.topicsPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.topicsPanel.BackColorBegin = System.Drawing.Color.Empty;
            this.topicsPanel.BackColorEnd = System.Drawing.Color.Empty;
            this.topicsPanel.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.topicsPanel.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(147)))), ((int)(((byte)(179)))), ((int)(((byte)(221)))));
            this.topicsPanel.BorderCorner = Priberex.Merced.Outlook.Utilities.RectangleCorner.All;
            this.topicsPanel.BorderSide = Priberex.Merced.Outlook.Utilities.RectangleSide.All;
            this.topicsPanel.BorderWidth = 1;
            this.topicsPanel.CornerRadius = 4;
            this.topicsPanel.DisplayName = "Topics";
            this.topicsPanel.EmptyListHandling = Priberex.Merced.Outlook.Ui.Panels.ListItemsPanel.EmptyListHandlingOptions.ShowLabel;
            this.topicsPanel.EmptyListStatus = "No topics found";
            this.topicsPanel.EnableCollapsing = false;
            this.topicsPanel.EnableCustomization = false;
            this.topicsPanel.EnableFeedback = false;
            this.topicsPanel.EnableGradient = true;
            this.topicsPanel.EnableHeader = true;
            this.topicsPanel.EnableItemBadge = false;
            this.topicsPanel.EnableItemIcons = true;
            this.topicsPanel.EnableItemState = false;
            this.topicsPanel.EnableMenu = false;
            this.topicsPanel.EnableMultiPaging = true;
            this.topicsPanel.EnablePopupPreviews = true;
            this.topicsPanel.EnableResizing = true;
            this.topicsPanel.EnableSubItemCountIndicator = false;
            this.topicsPanel.EnableSubSearch = false;
            this.topicsPanel.ExpandedForcedState = Priberex.Merced.Outlook.Ui.Panels.ItemsPanel.State.None;
            this.topicsPanel.ExpandedState = Priberex.Merced.Outlook.Ui.Panels.ItemsPanel.State.Normal;
            this.topicsPanel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.topicsPanel.HeaderPrefix = "Topics";
            this.topicsPanel.IncludeInMinimizedView = false;
            this.topicsPanel.ItemStyle = "ItemProperty";
            this.topicsPanel.LoadingListStatus = "Searching...";
            this.topicsPanel.Location = new System.Drawing.Point(0, 440);
            this.topicsPanel.Name = "topicsPanel";
            this.topicsPanel.NodeKind = Priberex.Merced.Core.NodeKind.Topic;
            this.topicsPanel.OverrideKeyboardHandling = false;
            this.topicsPanel.RelationKind = ((Priberex.Merced.Outlook.Model.RelationKind)((Priberex.Merced.Outlook.Model.RelationKind.Metadata | Priberex.Merced.Outlook.Model.RelationKind.Direct) 
            | Priberex.Merced.Outlook.Model.RelationKind.Related));
            this.topicsPanel.RowSize = Priberex.Merced.Outlook.Ui.Panels.ListItemsPanel.ItemSize.SingleLine;
            this.topicsPanel.ScaleImageSize = true;
            this.topicsPanel.SearchCriteria = "";
            this.topicsPanel.SeparateFromPreviousPanel = true;
            this.topicsPanel.ShowItemPreviews = false;
            this.topicsPanel.ShowRelevanceInfo = false;
            this.topicsPanel.Size = new System.Drawing.Size(247, 85);
            this.topicsPanel.SizeMode = Priberex.Merced.Outlook.Ui.Panels.DataPanel.PanelSizeMode.DynamicSnappable;
            this.topicsPanel.SortedByProperty = null;
            this.topicsPanel.StyleName = "ListItemsPanel";
            this.topicsPanel.TabIndex = 13;
            this.topicsPanel.View = null;
            // 
            // SearchViewPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.attachmentsPanel);
            this.Controls.Add(this.messagesPanel);
            this.Controls.Add(this.linksPanel);
            this.Controls.Add(this.peoplePanel);
            this.Controls.Add(this.organizationsPanel);
            this.Controls.Add(this.topicsPanel);
            this.Name = "SearchViewPanel";
            this.ResumeLayout(false);

        }

        #endregion
    }
}
