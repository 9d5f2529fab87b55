namespace Priberex.Merced.Outlook.Ui.Views
{
    partial class AttachmentViewPanel
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            Priberex.Merced.Outlook.Utilities.RectangleColors rectangleColors1 = new Priberex.Merced.Outlook.Utilities.RectangleColors();
            Priberex.Merced.Outlook.Utilities.RectangleColors rectangleColors2 = new Priberex.Merced.Outlook.Utilities.RectangleColors();
            Priberex.Merced.Outlook.Utilities.RectangleColors rectangleColors3 = new Priberex.Merced.Outlook.Utilities.RectangleColors();
            Priberex.Merced.Outlook.Utilities.RectangleColors rectangleColors4 = new Priberex.Merced.Outlook.Utilities.RectangleColors();
            Priberex.Merced.Outlook.Utilities.RectangleColors rectangleColors5 = new Priberex.Merced.Outlook.Utilities.RectangleColors();
            this.attachmentInfoPanel = new Priberex.Merced.Outlook.Ui.Panels.AttachmentInfoPanel();
            this.attachmentActionsPanel = new Priberex.Merced.Outlook.Ui.Panels.AttachmentActionsPanel();
            this.imagePreviewPanel = new Priberex.Merced.Outlook.Ui.Panels.ImagePreviewPanel();
            this.messagesPanel = new Priberex.Merced.Outlook.Ui.Panels.MessagesPanel();
            this.attachmentVariantsPanel = new Priberex.Merced.Outlook.Ui.Panels.AttachmentsPanel();
            this.SuspendLayout();
            // 
            // attachmentInfoPanel
            // 
            this.attachmentInfoPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.attachmentInfoPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(238)))), ((int)(((byte)(238)))));
            this.attachmentInfoPanel.BackColorBegin = System.Drawing.Color.Empty;
            this.attachmentInfoPanel.BackColorEnd = System.Drawing.Color.Empty;
            this.attachmentInfoPanel.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.attachmentInfoPanel.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(147)))), ((int)(((byte)(179)))), ((int)(((byte)(221)))));
            this.attachmentInfoPanel.BorderColors = rectangleColors1;
            this.attachmentInfoPanel.BorderCorner = Priberex.Merced.Outlook.Utilities.RectangleCorner.All;
            this.attachmentInfoPanel.BorderSide = Priberex.Merced.Outlook.Utilities.RectangleSide.TopLeftRight;
            this.attachmentInfoPanel.BorderWidth = 0;
            this.attachmentInfoPanel.CornerRadius = 0;
            this.attachmentInfoPanel.CornerRadiusLeftBottom = 0;
            this.attachmentInfoPanel.CornerRadiusLeftTop = 0;
            this.attachmentInfoPanel.CornerRadiusRightBottom = 0;
            this.attachmentInfoPanel.CornerRadiusRightTop = 0;
            this.attachmentInfoPanel.EnableGradient = false;
            this.attachmentInfoPanel.EnableSeparator = false;
            this.attachmentInfoPanel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.attachmentInfoPanel.IncludeInMinimizedView = false;
            this.attachmentInfoPanel.Location = new System.Drawing.Point(0, 3);
            this.attachmentInfoPanel.Name = "attachmentInfoPanel";
            this.attachmentInfoPanel.SeparateFromPreviousPanel = true;
            this.attachmentInfoPanel.Size = new System.Drawing.Size(297, 92);
            this.attachmentInfoPanel.SizeMode = Priberex.Merced.Outlook.Ui.Panels.DataPanel.PanelSizeMode.Fixed;
            this.attachmentInfoPanel.StyleName = "InfoPanelStart";
            this.attachmentInfoPanel.TabIndex = 13;
            this.attachmentInfoPanel.View = null;
            // 
            // attachmentActionsPanel
            // 
            this.attachmentActionsPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.attachmentActionsPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(238)))), ((int)(((byte)(238)))));
            this.attachmentActionsPanel.BackColorBegin = System.Drawing.Color.Empty;
            this.attachmentActionsPanel.BackColorEnd = System.Drawing.Color.Empty;
            this.attachmentActionsPanel.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.attachmentActionsPanel.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(147)))), ((int)(((byte)(179)))), ((int)(((byte)(221)))));
            this.attachmentActionsPanel.BorderColors = rectangleColors2;
            this.attachmentActionsPanel.BorderCorner = Priberex.Merced.Outlook.Utilities.RectangleCorner.All;
            this.attachmentActionsPanel.BorderSide = Priberex.Merced.Outlook.Utilities.RectangleSide.BottomLeftRight;
            this.attachmentActionsPanel.BorderWidth = 0;
            this.attachmentActionsPanel.CornerRadius = 0;
            this.attachmentActionsPanel.CornerRadiusLeftBottom = 0;
            this.attachmentActionsPanel.CornerRadiusLeftTop = 0;
            this.attachmentActionsPanel.CornerRadiusRightBottom = 0;
            this.attachmentActionsPanel.CornerRadiusRightTop = 0;
            this.attachmentActionsPanel.EnableGradient = false;
            this.attachmentActionsPanel.EnableSeparator = false;
            this.attachmentActionsPanel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.attachmentActionsPanel.IncludeInMinimizedView = false;
            this.attachmentActionsPanel.Location = new System.Drawing.Point(0, 106);
            this.attachmentActionsPanel.Name = "attachmentActionsPanel";
            this.attachmentActionsPanel.SeparateFromPreviousPanel = false;
            this.attachmentActionsPanel.Size = new System.Drawing.Size(297, 28);
            this.attachmentActionsPanel.SizeMode = Priberex.Merced.Outlook.Ui.Panels.DataPanel.PanelSizeMode.Fixed;
            this.attachmentActionsPanel.StyleName = "InfoPanelEnd";
            this.attachmentActionsPanel.TabIndex = 13;
            this.attachmentActionsPanel.View = null;
            // 
            // imagePreviewPanel
            // 
            this.imagePreviewPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.imagePreviewPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.imagePreviewPanel.BackColorBegin = System.Drawing.Color.Empty;
            this.imagePreviewPanel.BackColorEnd = System.Drawing.Color.Empty;
            this.imagePreviewPanel.BaseColor = System.Drawing.Color.White;
            this.imagePreviewPanel.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(182)))), ((int)(((byte)(182)))), ((int)(((byte)(182)))));
            this.imagePreviewPanel.BorderColors = rectangleColors3;
            this.imagePreviewPanel.BorderCorner = Priberex.Merced.Outlook.Utilities.RectangleCorner.All;
            this.imagePreviewPanel.BorderSide = Priberex.Merced.Outlook.Utilities.RectangleSide.All;
            this.imagePreviewPanel.BorderWidth = 1;
            this.imagePreviewPanel.CornerRadius = 0;
            this.imagePreviewPanel.CornerRadiusLeftBottom = 0;
            this.imagePreviewPanel.CornerRadiusLeftTop = 0;
            this.imagePreviewPanel.CornerRadiusRightBottom = 0;
            this.imagePreviewPanel.CornerRadiusRightTop = 0;
            this.imagePreviewPanel.EnableGradient = false;
            this.imagePreviewPanel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.imagePreviewPanel.IncludeInMinimizedView = false;
            this.imagePreviewPanel.Location = new System.Drawing.Point(0, 140);
            this.imagePreviewPanel.Name = "imagePreviewPanel";
            this.imagePreviewPanel.SeparateFromPreviousPanel = true;
            this.imagePreviewPanel.Size = new System.Drawing.Size(297, 283);
            this.imagePreviewPanel.SizeMode = Priberex.Merced.Outlook.Ui.Panels.DataPanel.PanelSizeMode.Fixed;
            this.imagePreviewPanel.StyleName = "AttachmentPreviewPanel";
            this.imagePreviewPanel.TabIndex = 22;
            this.imagePreviewPanel.View = null;
            // 
            // messagesPanel
            // 
            this.messagesPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.messagesPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(238)))), ((int)(((byte)(238)))));
            this.messagesPanel.BackColorBegin = System.Drawing.Color.Empty;
            this.messagesPanel.BackColorEnd = System.Drawing.Color.Empty;
            this.messagesPanel.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(238)))), ((int)(((byte)(238)))));
            this.messagesPanel.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(168)))), ((int)(((byte)(168)))), ((int)(((byte)(168)))));
            this.messagesPanel.BorderColors = rectangleColors4;
            this.messagesPanel.BorderCorner = Priberex.Merced.Outlook.Utilities.RectangleCorner.All;
            this.messagesPanel.BorderSide = Priberex.Merced.Outlook.Utilities.RectangleSide.All;
            this.messagesPanel.BorderWidth = 1;
            this.messagesPanel.CornerRadius = 0;
            this.messagesPanel.CornerRadiusLeftBottom = 0;
            this.messagesPanel.CornerRadiusLeftTop = 0;
            this.messagesPanel.CornerRadiusRightBottom = 0;
            this.messagesPanel.CornerRadiusRightTop = 0;
            this.messagesPanel.DisplayName = "Messages";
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
            this.messagesPanel.EnableMultiPaging = false;
            this.messagesPanel.EnablePopupPreviews = true;
            this.messagesPanel.EnableResizing = true;
            this.messagesPanel.EnableSubItemCountIndicator = false;
            this.messagesPanel.EnableSubSearch = false;
            this.messagesPanel.ExpandedForcedState = Priberex.Merced.Outlook.Ui.Panels.ItemsPanel.State.None;
            this.messagesPanel.ExpandedState = Priberex.Merced.Outlook.Ui.Panels.ItemsPanel.State.Normal;
            this.messagesPanel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.messagesPanel.HeaderPrefix = "Messages";
            this.messagesPanel.IncludeInMinimizedView = false;
            this.messagesPanel.ItemStyle = "ItemProperty";
            this.messagesPanel.LoadingListStatus = "Loading...";
            this.messagesPanel.Location = new System.Drawing.Point(0, 426);
            this.messagesPanel.Name = "messagesPanel";
            this.messagesPanel.NodeKind = ((Priberex.Merced.Core.NodeKind)(Priberex.Merced.Core.NodeKind.EmailMessage));
            this.messagesPanel.OverrideKeyboardHandling = false;
            this.messagesPanel.RelationKind = Priberex.Merced.Outlook.Model.RelationKind.Metadata | Priberex.Merced.Outlook.Model.RelationKind.Direct|Priberex.Merced.Outlook.Model.RelationKind.Related;
            this.messagesPanel.RowSize = Priberex.Merced.Outlook.Ui.Panels.ListItemsPanel.ItemSize.DoubleLine;
            this.messagesPanel.ScaleImageSize = true;
            this.messagesPanel.SearchCriteria = "";
            this.messagesPanel.SeparateFromPreviousPanel = true;
            this.messagesPanel.ShowItemPreviews = false;
            this.messagesPanel.ShowRelevanceInfo = false;
            this.messagesPanel.Size = new System.Drawing.Size(297, 85);
            this.messagesPanel.SizeMode = Priberex.Merced.Outlook.Ui.Panels.DataPanel.PanelSizeMode.DynamicSnappable;
            this.messagesPanel.SortedByProperty = null;
            this.messagesPanel.StyleName = "ListItemsPanel";
            this.messagesPanel.TabIndex = 23;
            this.messagesPanel.View = null;
            // 
            // attachmentVariantsPanel
            // 
            this.attachmentVariantsPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.attachmentVariantsPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(238)))), ((int)(((byte)(238)))));
            this.attachmentVariantsPanel.BackColorBegin = System.Drawing.Color.Empty;
            this.attachmentVariantsPanel.BackColorEnd = System.Drawing.Color.Empty;
            this.attachmentVariantsPanel.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(238)))), ((int)(((byte)(238)))));
            this.attachmentVariantsPanel.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(168)))), ((int)(((byte)(168)))), ((int)(((byte)(168)))));
            this.attachmentVariantsPanel.BorderColors = rectangleColors5;
            this.attachmentVariantsPanel.BorderCorner = Priberex.Merced.Outlook.Utilities.RectangleCorner.All;
            this.attachmentVariantsPanel.BorderSide = Priberex.Merced.Outlook.Utilities.RectangleSide.All;
            this.attachmentVariantsPanel.BorderWidth = 1;
            this.attachmentVariantsPanel.CornerRadius = 0;
            this.attachmentVariantsPanel.CornerRadiusLeftBottom = 0;
            this.attachmentVariantsPanel.CornerRadiusLeftTop = 0;
            this.attachmentVariantsPanel.CornerRadiusRightBottom = 0;
            this.attachmentVariantsPanel.CornerRadiusRightTop = 0;
            this.attachmentVariantsPanel.DefaultSortedByProperty = null;
            this.attachmentVariantsPanel.Direction = Priberex.Merced.Outlook.Ui.Panels.DirectionalListItemsPanel.ItemDirection.Mixed;
            this.attachmentVariantsPanel.DisplayName = "Related attachments";
            this.attachmentVariantsPanel.EmptyListHandling = Priberex.Merced.Outlook.Ui.Panels.ListItemsPanel.EmptyListHandlingOptions.HidePanel;
            this.attachmentVariantsPanel.EmptyListStatus = "There are no items in this list";
            this.attachmentVariantsPanel.EnableCollapsing = false;
            this.attachmentVariantsPanel.EnableFeedback = false;
            this.attachmentVariantsPanel.EnableFiltering = false;
            this.attachmentVariantsPanel.EnableGradient = true;
            this.attachmentVariantsPanel.EnableHeader = true;
            this.attachmentVariantsPanel.EnableItemBadge = false;
            this.attachmentVariantsPanel.EnableItemIcons = true;
            this.attachmentVariantsPanel.EnableItemState = false;
            this.attachmentVariantsPanel.EnableMenu = true;
            this.attachmentVariantsPanel.EnableMultiPaging = false;
            this.attachmentVariantsPanel.EnablePopupPreviews = true;
            this.attachmentVariantsPanel.EnableResizing = true;
            this.attachmentVariantsPanel.EnableSubItemCountIndicator = false;
            this.attachmentVariantsPanel.EnableSubSearch = false;
            this.attachmentVariantsPanel.ExpandedForcedState = Priberex.Merced.Outlook.Ui.Panels.ItemsPanel.State.None;
            this.attachmentVariantsPanel.ExpandedState = Priberex.Merced.Outlook.Ui.Panels.ItemsPanel.State.Normal;
            this.attachmentVariantsPanel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.attachmentVariantsPanel.HeaderPrefix = "Related attachments";
            this.attachmentVariantsPanel.IncludeInMinimizedView = false;
            this.attachmentVariantsPanel.ItemStyle = "ItemProperty";
            this.attachmentVariantsPanel.LoadingListStatus = "Loading...";
            this.attachmentVariantsPanel.Location = new System.Drawing.Point(0, 514);
            this.attachmentVariantsPanel.Name = "attachmentsPanel";
            this.attachmentVariantsPanel.NodeKind = ((Priberex.Merced.Core.NodeKind)(Priberex.Merced.Core.NodeKind.EmailAttachment));
            this.attachmentVariantsPanel.OverrideKeyboardHandling = true;
            this.attachmentVariantsPanel.RelationKind = Priberex.Merced.Outlook.Model.RelationKind.Metadata | Priberex.Merced.Outlook.Model.RelationKind.Direct|Priberex.Merced.Outlook.Model.RelationKind.Related;
            this.attachmentVariantsPanel.RowSize = Priberex.Merced.Outlook.Ui.Panels.ListItemsPanel.ItemSize.DoubleLine;
            this.attachmentVariantsPanel.ScaleImageSize = true;
            this.attachmentVariantsPanel.SearchCriteria = "";
            this.attachmentVariantsPanel.SeparateFromPreviousPanel = true;
            this.attachmentVariantsPanel.ShowItemPreviews = false;
            this.attachmentVariantsPanel.ShowRelevanceInfo = true;
            this.attachmentVariantsPanel.Size = new System.Drawing.Size(297, 85);
            this.attachmentVariantsPanel.SizeMode = Priberex.Merced.Outlook.Ui.Panels.DataPanel.PanelSizeMode.DynamicSnappable;
            this.attachmentVariantsPanel.SortedByProperty = null;
            this.attachmentVariantsPanel.StyleName = "ListItemsPanel";
            this.attachmentVariantsPanel.TabIndex = 24;
            this.attachmentVariantsPanel.View = null;
            // 
            // AttachmentViewPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.attachmentVariantsPanel);
            this.Controls.Add(this.messagesPanel);
            this.Controls.Add(this.imagePreviewPanel);
            this.Controls.Add(this.attachmentActionsPanel);
            this.Controls.Add(this.attachmentInfoPanel);
            this.Name = "AttachmentViewPanel";
            this.Size = new System.Drawing.Size(297, 611);
            this.ResumeLayout(false);

        }

        #endregion

        private Panels.AttachmentInfoPanel attachmentInfoPanel;
        private Panels.AttachmentActionsPanel attachmentActionsPanel;
        private Panels.ImagePreviewPanel imagePreviewPanel;
        private Panels.MessagesPanel messagesPanel;
        private Panels.AttachmentsPanel attachmentVariantsPanel;

    }
}
