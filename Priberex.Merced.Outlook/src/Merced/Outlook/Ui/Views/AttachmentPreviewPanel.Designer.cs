using Priberex.Merced.Outlook.Ui.Panels;
using Priberex.Merced.Outlook.Utilities;

namespace Priberex.Merced.Outlook.Ui.Views
{
    public partial class AttachmentPreviewPanel
    {

        #region Private Fields

        private System.ComponentModel.IContainer components;
        private AttachmentInfoPanel attachmentInfoPanel;
        private AttachmentActionsPanel attachmentActionsPanel;
        private ImagePreviewPanel imagePreviewPanel;
        private MessagesPanel messagesPanel;
        private AttachmentsPanel attachmentVariantsPanel;

        #endregion Private Fields

        #region Protected Methods

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">
        /// true if managed resources should be disposed; otherwise, false.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion Protected Methods

        #region Private Methods

        /// <summary>
        /// This member is required by the Visual Studio Designer and is not intended
        /// to be modified by user-written code.
        /// </summary>
        private void InitializeComponent()
        {
            this.attachmentInfoPanel = new AttachmentInfoPanel();
            this.attachmentActionsPanel = new AttachmentActionsPanel();
            this.imagePreviewPanel = new ImagePreviewPanel();
            this.messagesPanel = new MessagesPanel();
            this.attachmentVariantsPanel = new AttachmentsPanel();
            this.SuspendLayout();
            // 
            // attachmentInfoPanel
            // 
            this.attachmentInfoPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.attachmentInfoPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(238)))), ((int)(((byte)(238)))));
            this.attachmentInfoPanel.BackColorBegin = System.Drawing.Color.Empty;
            this.attachmentInfoPanel.BackColorEnd = System.Drawing.Color.Empty;
            this.attachmentInfoPanel.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.attachmentInfoPanel.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(147)))), ((int)(((byte)(179)))), ((int)(((byte)(221)))));
            this.attachmentInfoPanel.BorderColors = new RectangleColors();
            this.attachmentInfoPanel.BorderCorner = RectangleCorner.All;
            this.attachmentInfoPanel.BorderSide = RectangleSide.TopLeftRight;
            this.attachmentInfoPanel.BorderWidth = 0;
            this.attachmentInfoPanel.CornerRadius = 0;
            this.attachmentInfoPanel.CornerRadiusLeftBottom = 0;
            this.attachmentInfoPanel.CornerRadiusLeftTop = 0;
            this.attachmentInfoPanel.CornerRadiusRightBottom = 0;
            this.attachmentInfoPanel.CornerRadiusRightTop = 0;
            this.attachmentInfoPanel.EnableGradient = false;
            this.attachmentInfoPanel.EnableSeparator = false;
            this.attachmentInfoPanel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.attachmentInfoPanel.IncludeInMinimizedView = true;
            this.attachmentInfoPanel.Location = new System.Drawing.Point(0, 3);
            this.attachmentInfoPanel.Name = "attachmentInfoPanel";
            this.attachmentInfoPanel.SeparateFromPreviousPanel = true;
            this.attachmentInfoPanel.Size = new System.Drawing.Size(300, 92);
            this.attachmentInfoPanel.SizeMode = DataPanel.PanelSizeMode.Fixed;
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
            this.attachmentActionsPanel.BorderColors = new RectangleColors();
            this.attachmentActionsPanel.BorderCorner = RectangleCorner.All;
            this.attachmentActionsPanel.BorderSide = RectangleSide.BottomLeftRight;
            this.attachmentActionsPanel.BorderWidth = 0;
            this.attachmentActionsPanel.CornerRadius = 0;
            this.attachmentActionsPanel.CornerRadiusLeftBottom = 0;
            this.attachmentActionsPanel.CornerRadiusLeftTop = 0;
            this.attachmentActionsPanel.CornerRadiusRightBottom = 0;
            this.attachmentActionsPanel.CornerRadiusRightTop = 0;
            this.attachmentActionsPanel.EnableGradient = false;
            this.attachmentActionsPanel.EnableSeparator = false;
            this.attachmentActionsPanel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.attachmentActionsPanel.IncludeInMinimizedView = true;
            this.attachmentActionsPanel.Location = new System.Drawing.Point(0, 108);
            this.attachmentActionsPanel.Name = "attachmentActionsPanel";
            this.attachmentActionsPanel.SeparateFromPreviousPanel = false;
            this.attachmentActionsPanel.Size = new System.Drawing.Size(300, 28);
            this.attachmentActionsPanel.SizeMode = DataPanel.PanelSizeMode.Fixed;
            this.attachmentActionsPanel.StyleName = "InfoPanelEnd";
            this.attachmentActionsPanel.TabIndex = 13;
            this.attachmentActionsPanel.View = null;
            // 
            // imagePreviewPanel
            // 
            this.imagePreviewPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.imagePreviewPanel.BackColor = System.Drawing.Color.Transparent;
            this.imagePreviewPanel.BackColorBegin = System.Drawing.Color.Empty;
            this.imagePreviewPanel.BackColorEnd = System.Drawing.Color.Empty;
            this.imagePreviewPanel.BaseColor = System.Drawing.Color.White;
            this.imagePreviewPanel.BorderColor = System.Drawing.Color.White;
            this.imagePreviewPanel.BorderColors = new RectangleColors();
            this.imagePreviewPanel.BorderCorner = RectangleCorner.All;
            this.imagePreviewPanel.BorderSide = RectangleSide.All;
            this.imagePreviewPanel.BorderWidth = 0;
            this.imagePreviewPanel.CornerRadius = 0;
            this.imagePreviewPanel.CornerRadiusLeftBottom = 0;
            this.imagePreviewPanel.CornerRadiusLeftTop = 0;
            this.imagePreviewPanel.CornerRadiusRightBottom = 0;
            this.imagePreviewPanel.CornerRadiusRightTop = 0;
            this.imagePreviewPanel.EnableGradient = true;
            this.imagePreviewPanel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.imagePreviewPanel.IncludeInMinimizedView = false;
            this.imagePreviewPanel.Location = new System.Drawing.Point(0, 142);
            this.imagePreviewPanel.Name = "imagePreviewPanel";
            this.imagePreviewPanel.SeparateFromPreviousPanel = true;
            this.imagePreviewPanel.Size = new System.Drawing.Size(300, 265);
            this.imagePreviewPanel.SizeMode = DataPanel.PanelSizeMode.DynamicFlexible;
            this.imagePreviewPanel.StyleName = "AttachmentPreviewPanel";
            this.imagePreviewPanel.TabIndex = 22;
            this.imagePreviewPanel.View = null;
            // 
            // messagesPanel
            // 
            this.messagesPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.messagesPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(238)))), ((int)(((byte)(238)))));
            this.messagesPanel.BackColorBegin = System.Drawing.Color.Empty;
            this.messagesPanel.BackColorEnd = System.Drawing.Color.Empty;
            this.messagesPanel.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(238)))), ((int)(((byte)(238)))));
            this.messagesPanel.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(168)))), ((int)(((byte)(168)))), ((int)(((byte)(168)))));
            this.messagesPanel.BorderColors = new RectangleColors();
            this.messagesPanel.BorderCorner = RectangleCorner.All;
            this.messagesPanel.BorderSide = RectangleSide.All;
            this.messagesPanel.BorderWidth = 1;
            this.messagesPanel.CornerRadius = 0;
            this.messagesPanel.CornerRadiusLeftBottom = 0;
            this.messagesPanel.CornerRadiusLeftTop = 0;
            this.messagesPanel.CornerRadiusRightBottom = 0;
            this.messagesPanel.CornerRadiusRightTop = 0;
            this.messagesPanel.DisplayName = "Related messages";
            this.messagesPanel.EmptyListHandling = ListItemsPanel.EmptyListHandlingOptions.ShowLabel;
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
            this.messagesPanel.EnablePopupPreviews = false;
            this.messagesPanel.EnableResizing = true;
            this.messagesPanel.EnableSubItemCountIndicator = false;
            this.messagesPanel.EnableSubSearch = false;
            this.messagesPanel.ExpandedForcedState = ItemsPanel.State.None;
            this.messagesPanel.ExpandedState = ItemsPanel.State.Normal;
            this.messagesPanel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.messagesPanel.HeaderPrefix = "Related messages";
            this.messagesPanel.IncludeInMinimizedView = false;
            this.messagesPanel.ItemStyle = "ItemProperty";
            this.messagesPanel.LoadingListStatus = "Loading...";
            this.messagesPanel.Location = new System.Drawing.Point(0, 410);
            this.messagesPanel.Name = "messagesPanel";
            this.messagesPanel.NodeKind = Priberex.Merced.Core.NodeKind.EmailMessage;
            this.messagesPanel.OverrideKeyboardHandling = false;
            this.messagesPanel.RelationKind = Model.RelationKind.Metadata | Model.RelationKind.Direct | Model.RelationKind.Related;
            this.messagesPanel.RowSize = ListItemsPanel.ItemSize.DoubleLine;
            this.messagesPanel.ScaleImageSize = true;
            this.messagesPanel.SearchCriteria = "";
            this.messagesPanel.SeparateFromPreviousPanel = true;
            this.messagesPanel.ShowItemPreviews = false;
            this.messagesPanel.ShowRelevanceInfo = false;
            this.messagesPanel.Size = new System.Drawing.Size(300, 85);
            this.messagesPanel.SizeMode = DataPanel.PanelSizeMode.DynamicSnappable;
            this.messagesPanel.SortedByProperty = null;
            this.messagesPanel.StyleName = "ListItemsPanel";
            this.messagesPanel.TabIndex = 23;
            this.messagesPanel.View = null;
            // 
            // attachmentVariantsPanel
            // 
            this.attachmentVariantsPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.attachmentVariantsPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(238)))), ((int)(((byte)(238)))));
            this.attachmentVariantsPanel.BackColorBegin = System.Drawing.Color.Empty;
            this.attachmentVariantsPanel.BackColorEnd = System.Drawing.Color.Empty;
            this.attachmentVariantsPanel.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(238)))), ((int)(((byte)(238)))));
            this.attachmentVariantsPanel.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(168)))), ((int)(((byte)(168)))), ((int)(((byte)(168)))));
            this.attachmentVariantsPanel.BorderColors = new RectangleColors();
            this.attachmentVariantsPanel.BorderCorner = RectangleCorner.All;
            this.attachmentVariantsPanel.BorderSide = RectangleSide.All;
            this.attachmentVariantsPanel.BorderWidth = 1;
            this.attachmentVariantsPanel.CornerRadius = 0;
            this.attachmentVariantsPanel.CornerRadiusLeftBottom = 0;
            this.attachmentVariantsPanel.CornerRadiusLeftTop = 0;
            this.attachmentVariantsPanel.CornerRadiusRightBottom = 0;
            this.attachmentVariantsPanel.CornerRadiusRightTop = 0;
            this.attachmentVariantsPanel.DefaultSortedByProperty = null;
            this.attachmentVariantsPanel.Direction = DirectionalListItemsPanel.ItemDirection.Mixed;
            this.attachmentVariantsPanel.DisplayName = "Attachment variants";
            this.attachmentVariantsPanel.EmptyListHandling = ListItemsPanel.EmptyListHandlingOptions.HidePanel;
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
            this.attachmentVariantsPanel.EnablePopupPreviews = false;
            this.attachmentVariantsPanel.EnableResizing = true;
            this.attachmentVariantsPanel.EnableSubItemCountIndicator = false;
            this.attachmentVariantsPanel.EnableSubSearch = false;
            this.attachmentVariantsPanel.ExpandedForcedState = ItemsPanel.State.None;
            this.attachmentVariantsPanel.ExpandedState = ItemsPanel.State.Normal;
            this.attachmentVariantsPanel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.attachmentVariantsPanel.HeaderPrefix = "Attachment variants";
            this.attachmentVariantsPanel.IncludeInMinimizedView = false;
            this.attachmentVariantsPanel.ItemStyle = "ItemProperty";
            this.attachmentVariantsPanel.LoadingListStatus = "Loading...";
            this.attachmentVariantsPanel.Location = new System.Drawing.Point(0, 498);
            this.attachmentVariantsPanel.Name = "attachmentsPanel";
            this.attachmentVariantsPanel.NodeKind = Priberex.Merced.Core.NodeKind.EmailAttachment;
            this.attachmentVariantsPanel.OverrideKeyboardHandling = true;
            this.attachmentVariantsPanel.RelationKind = Model.RelationKind.Metadata | Model.RelationKind.Direct | Model.RelationKind.Related;
            this.attachmentVariantsPanel.RowSize = ListItemsPanel.ItemSize.DoubleLine;
            this.attachmentVariantsPanel.ScaleImageSize = true;
            this.attachmentVariantsPanel.SearchCriteria = "";
            this.attachmentVariantsPanel.SeparateFromPreviousPanel = true;
            this.attachmentVariantsPanel.ShowItemPreviews = false;
            this.attachmentVariantsPanel.ShowRelevanceInfo = true;
            this.attachmentVariantsPanel.Size = new System.Drawing.Size(300, 85);
            this.attachmentVariantsPanel.SizeMode = DataPanel.PanelSizeMode.DynamicSnappable;
            this.attachmentVariantsPanel.SortedByProperty = null;
            this.attachmentVariantsPanel.StyleName = "ListItemsPanel";
            this.attachmentVariantsPanel.TabIndex = 24;
            this.attachmentVariantsPanel.View = null;
            // 
            // AttachmentPreviewPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.attachmentVariantsPanel);
            this.Controls.Add(this.messagesPanel);
            this.Controls.Add(this.imagePreviewPanel);
            this.Controls.Add(this.attachmentActionsPanel);
            this.Controls.Add(this.attachmentInfoPanel);
            this.MaximizedSize = new System.Drawing.Size(300, 600);
            this.Minimizable = true;
            this.MinimizedSize = new System.Drawing.Size(300, 400);
            this.Name = "AttachmentPreviewPanel";
            this.Size = new System.Drawing.Size(300, 583);
            this.ResumeLayout(false);
        }

        #endregion Private Methods

    }
}
