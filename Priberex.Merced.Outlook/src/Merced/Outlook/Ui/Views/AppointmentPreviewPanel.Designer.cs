namespace Priberex.Merced.Outlook.Ui.Views
{
    partial class AppointmentPreviewPanel
    {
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

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Priberex.Merced.Outlook.Utilities.RectangleColors rectangleColors1 = new Priberex.Merced.Outlook.Utilities.RectangleColors();
            Priberex.Merced.Outlook.Utilities.RectangleColors rectangleColors2 = new Priberex.Merced.Outlook.Utilities.RectangleColors();
            Priberex.Merced.Outlook.Utilities.RectangleColors rectangleColors3 = new Priberex.Merced.Outlook.Utilities.RectangleColors();
            Priberex.Merced.Outlook.Utilities.RectangleColors rectangleColors4 = new Priberex.Merced.Outlook.Utilities.RectangleColors();
            Priberex.Merced.Outlook.Utilities.RectangleColors rectangleColors5 = new Priberex.Merced.Outlook.Utilities.RectangleColors();
            this.appointmentInfoPanel = new Priberex.Merced.Outlook.Ui.Panels.AppointmentInfoPanel();
            this.previewPanel = new Priberex.Merced.Outlook.Ui.Panels.TextPreviewPanel();
            this.appointmentActionsPanel = new Priberex.Merced.Outlook.Ui.Panels.AppointmentActionsPanel();
            this.recipientsPanel = new Priberex.Merced.Outlook.Ui.Panels.RecipientsPanel();
            this.attachmentsPanel = new Priberex.Merced.Outlook.Ui.Panels.AttachmentsPanel();
            this.SuspendLayout();
            // 
            // appointmentInfoPanel
            // 
            this.appointmentInfoPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.appointmentInfoPanel.BackColor = System.Drawing.Color.FromArgb(238, 238, 238);
            this.appointmentInfoPanel.BackColorBegin = System.Drawing.Color.Empty;
            this.appointmentInfoPanel.BackColorEnd = System.Drawing.Color.Empty;
            this.appointmentInfoPanel.BaseColor = System.Drawing.Color.FromArgb(255, 255, 255);
            this.appointmentInfoPanel.BorderColor = System.Drawing.Color.FromArgb(147, 179, 221);
            this.appointmentInfoPanel.BorderColors = rectangleColors1;
            this.appointmentInfoPanel.BorderCorner = Priberex.Merced.Outlook.Utilities.RectangleCorner.All;
            this.appointmentInfoPanel.BorderSide = Priberex.Merced.Outlook.Utilities.RectangleSide.TopLeftRight;
            this.appointmentInfoPanel.BorderWidth = 0;
            this.appointmentInfoPanel.CornerRadius = 0;
            this.appointmentInfoPanel.CornerRadiusLeftBottom = 0;
            this.appointmentInfoPanel.CornerRadiusLeftTop = 0;
            this.appointmentInfoPanel.CornerRadiusRightBottom = 0;
            this.appointmentInfoPanel.CornerRadiusRightTop = 0;
            this.appointmentInfoPanel.EnableGradient = false;
            this.appointmentInfoPanel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.appointmentInfoPanel.IncludeInMinimizedView = true;
            this.appointmentInfoPanel.Location = new System.Drawing.Point(0, 0);
            this.appointmentInfoPanel.Name = "appointmentInfoPanel";
            this.appointmentInfoPanel.SeparateFromPreviousPanel = true;
            this.appointmentInfoPanel.Size = new System.Drawing.Size(321, 84);
            this.appointmentInfoPanel.SizeMode = Priberex.Merced.Outlook.Ui.Panels.DataPanel.PanelSizeMode.Fixed;
            this.appointmentInfoPanel.StyleName = "InfoPanelStart";
            this.appointmentInfoPanel.TabIndex = 14;
            this.appointmentInfoPanel.View = null;
            // 
            // previewPanel
            // 
            this.previewPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.previewPanel.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
            this.previewPanel.BackColorBegin = System.Drawing.Color.Empty;
            this.previewPanel.BackColorEnd = System.Drawing.Color.Empty;
            this.previewPanel.BaseColor = System.Drawing.Color.White;
            this.previewPanel.BorderColor = System.Drawing.Color.FromArgb(182, 182, 182);
            this.previewPanel.BorderColors = rectangleColors2;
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
            this.previewPanel.Location = new System.Drawing.Point(0, 118);
            this.previewPanel.Name = "previewPanel";
            this.previewPanel.SeparateFromPreviousPanel = true;
            this.previewPanel.Size = new System.Drawing.Size(321, 211);
            this.previewPanel.SizeMode = Priberex.Merced.Outlook.Ui.Panels.DataPanel.PanelSizeMode.DynamicFlexible;
            this.previewPanel.StyleName = "TextPreviewPanel";
            this.previewPanel.TabIndex = 22;
            this.previewPanel.TextToHighlight = null;
            this.previewPanel.View = null;
            // 
            // appointmentActionsPanel
            // 
            this.appointmentActionsPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.appointmentActionsPanel.BackColor = System.Drawing.Color.FromArgb(238, 238, 238);
            this.appointmentActionsPanel.BackColorBegin = System.Drawing.Color.Empty;
            this.appointmentActionsPanel.BackColorEnd = System.Drawing.Color.Empty;
            this.appointmentActionsPanel.BaseColor = System.Drawing.Color.FromArgb(255, 255, 255);
            this.appointmentActionsPanel.BorderColor = System.Drawing.Color.FromArgb(147, 179, 221);
            this.appointmentActionsPanel.BorderColors = rectangleColors3;
            this.appointmentActionsPanel.BorderCorner = Priberex.Merced.Outlook.Utilities.RectangleCorner.All;
            this.appointmentActionsPanel.BorderSide = Priberex.Merced.Outlook.Utilities.RectangleSide.BottomLeftRight;
            this.appointmentActionsPanel.BorderWidth = 0;
            this.appointmentActionsPanel.CornerRadius = 0;
            this.appointmentActionsPanel.CornerRadiusLeftBottom = 0;
            this.appointmentActionsPanel.CornerRadiusLeftTop = 0;
            this.appointmentActionsPanel.CornerRadiusRightBottom = 0;
            this.appointmentActionsPanel.CornerRadiusRightTop = 0;
            this.appointmentActionsPanel.EnableGradient = false;
            this.appointmentActionsPanel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.appointmentActionsPanel.IncludeInMinimizedView = true;
            this.appointmentActionsPanel.Location = new System.Drawing.Point(0, 84);
            this.appointmentActionsPanel.Name = "appointmentActionsPanel";
            this.appointmentActionsPanel.SeparateFromPreviousPanel = false;
            this.appointmentActionsPanel.Size = new System.Drawing.Size(321, 28);
            this.appointmentActionsPanel.SizeMode = Priberex.Merced.Outlook.Ui.Panels.DataPanel.PanelSizeMode.Fixed;
            this.appointmentActionsPanel.StyleName = "InfoPanelEnd";
            this.appointmentActionsPanel.TabIndex = 23;
            this.appointmentActionsPanel.View = null;
            // 
            // recipientsPanel
            // 
            this.recipientsPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.recipientsPanel.BackColor = System.Drawing.Color.FromArgb(238, 238, 238);
            this.recipientsPanel.BackColorBegin = System.Drawing.Color.Empty;
            this.recipientsPanel.BackColorEnd = System.Drawing.Color.Empty;
            this.recipientsPanel.BaseColor = System.Drawing.Color.FromArgb(238, 238, 238);
            this.recipientsPanel.BorderColor = System.Drawing.Color.FromArgb(168, 168, 168);
            this.recipientsPanel.BorderColors = rectangleColors4;
            this.recipientsPanel.BorderCorner = Priberex.Merced.Outlook.Utilities.RectangleCorner.All;
            this.recipientsPanel.BorderSide = Priberex.Merced.Outlook.Utilities.RectangleSide.All;
            this.recipientsPanel.BorderWidth = 1;
            this.recipientsPanel.CornerRadius = 0;
            this.recipientsPanel.CornerRadiusLeftBottom = 0;
            this.recipientsPanel.CornerRadiusLeftTop = 0;
            this.recipientsPanel.CornerRadiusRightBottom = 0;
            this.recipientsPanel.CornerRadiusRightTop = 0;
            this.recipientsPanel.DefaultSortedByProperty = null;
            this.recipientsPanel.DisplayName = "Participants";
            this.recipientsPanel.EmptyListHandling = Priberex.Merced.Outlook.Ui.Panels.ListItemsPanel.EmptyListHandlingOptions.ShowEmptyPanel;
            this.recipientsPanel.EmptyListStatus = "There are no items in this list";
            this.recipientsPanel.EnableCollapsing = false;
            this.recipientsPanel.EnableFeedback = false;
            this.recipientsPanel.EnableGradient = true;
            this.recipientsPanel.EnableHeader = true;
            this.recipientsPanel.EnableItemBadge = false;
            this.recipientsPanel.EnableItemIcons = true;
            this.recipientsPanel.EnableItemState = false;
            this.recipientsPanel.EnableMenu = false;
            this.recipientsPanel.EnableMultiPaging = false;
            this.recipientsPanel.EnablePopupPreviews = false;
            this.recipientsPanel.EnableResizing = true;
            this.recipientsPanel.EnableSubItemCountIndicator = false;
            this.recipientsPanel.EnableSubSearch = false;
            this.recipientsPanel.ExpandedForcedState = Priberex.Merced.Outlook.Ui.Panels.ItemsPanel.State.None;
            this.recipientsPanel.ExpandedState = Priberex.Merced.Outlook.Ui.Panels.ItemsPanel.State.Normal;
            this.recipientsPanel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.recipientsPanel.HeaderPrefix = "Participants";
            this.recipientsPanel.IncludeInMinimizedView = false;
            this.recipientsPanel.ItemStyle = "ItemProperty";
            this.recipientsPanel.LoadingListStatus = "Loading...";
            this.recipientsPanel.Location = new System.Drawing.Point(0, 332);
            this.recipientsPanel.Name = "recipientsPanel";
            this.recipientsPanel.NodeKind = Priberex.Merced.Core.NodeKind.Person;
            this.recipientsPanel.OverrideKeyboardHandling = false;
            this.recipientsPanel.RelationKind = Priberex.Merced.Outlook.Model.RelationKind.Metadata;
            this.recipientsPanel.RowSize = Priberex.Merced.Outlook.Ui.Panels.ListItemsPanel.ItemSize.DoubleLine;
            this.recipientsPanel.ScaleImageSize = true;
            this.recipientsPanel.SearchCriteria = "";
            this.recipientsPanel.SeparateFromPreviousPanel = true;
            this.recipientsPanel.ShowItemPreviews = false;
            this.recipientsPanel.ShowRelevanceInfo = false;
            this.recipientsPanel.Size = new System.Drawing.Size(321, 87);
            this.recipientsPanel.SizeMode = Priberex.Merced.Outlook.Ui.Panels.DataPanel.PanelSizeMode.DynamicSnappable;
            this.recipientsPanel.SortedByProperty = null;
            this.recipientsPanel.StyleName = "ListItemsPanel";
            this.recipientsPanel.TabIndex = 26;
            this.recipientsPanel.View = null;
            // 
            // attachmentsPanel
            // 
            this.attachmentsPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.attachmentsPanel.BackColor = System.Drawing.Color.FromArgb(238, 238, 238);
            this.attachmentsPanel.BackColorBegin = System.Drawing.Color.Empty;
            this.attachmentsPanel.BackColorEnd = System.Drawing.Color.Empty;
            this.attachmentsPanel.BaseColor = System.Drawing.Color.FromArgb(238, 238, 238);
            this.attachmentsPanel.BorderColor = System.Drawing.Color.FromArgb(168, 168, 168);
            this.attachmentsPanel.BorderColors = rectangleColors5;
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
            this.attachmentsPanel.EnableMultiPaging = false;
            this.attachmentsPanel.EnablePopupPreviews = false;
            this.attachmentsPanel.EnableResizing = true;
            this.attachmentsPanel.EnableSubItemCountIndicator = false;
            this.attachmentsPanel.EnableSubSearch = false;
            this.attachmentsPanel.ExpandedForcedState = Priberex.Merced.Outlook.Ui.Panels.ItemsPanel.State.None;
            this.attachmentsPanel.ExpandedState = Priberex.Merced.Outlook.Ui.Panels.ItemsPanel.State.Normal;
            this.attachmentsPanel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.attachmentsPanel.HeaderPrefix = "Attachments";
            this.attachmentsPanel.IncludeInMinimizedView = false;
            this.attachmentsPanel.ItemStyle = "ItemProperty";
            this.attachmentsPanel.LoadingListStatus = "Loading...";
            this.attachmentsPanel.Location = new System.Drawing.Point(0, 422);
            this.attachmentsPanel.Name = "attachmentsPanel";
            this.attachmentsPanel.NodeKind = Priberex.Merced.Core.NodeKind.EmailAttachment;
            this.attachmentsPanel.OverrideKeyboardHandling = false;
            this.attachmentsPanel.RelationKind = ((Priberex.Merced.Outlook.Model.RelationKind)(((Priberex.Merced.Outlook.Model.RelationKind.Metadata | Priberex.Merced.Outlook.Model.RelationKind.Direct)
                        | Priberex.Merced.Outlook.Model.RelationKind.Related)));
            this.attachmentsPanel.RowSize = Priberex.Merced.Outlook.Ui.Panels.ListItemsPanel.ItemSize.DoubleLine;
            this.attachmentsPanel.ScaleImageSize = true;
            this.attachmentsPanel.SearchCriteria = "";
            this.attachmentsPanel.SeparateFromPreviousPanel = true;
            this.attachmentsPanel.ShowItemPreviews = false;
            this.attachmentsPanel.ShowRelevanceInfo = false;
            this.attachmentsPanel.Size = new System.Drawing.Size(321, 89);
            this.attachmentsPanel.SizeMode = Priberex.Merced.Outlook.Ui.Panels.DataPanel.PanelSizeMode.DynamicSnappable;
            this.attachmentsPanel.SortedByProperty = null;
            this.attachmentsPanel.StyleName = "ListItemsPanel";
            this.attachmentsPanel.TabIndex = 27;
            this.attachmentsPanel.View = null;
            // 
            // AppointmentPreviewPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.attachmentsPanel);
            this.Controls.Add(this.recipientsPanel);
            this.Controls.Add(this.appointmentActionsPanel);
            this.Controls.Add(this.previewPanel);
            this.Controls.Add(this.appointmentInfoPanel);
            this.Name = "AppointmentPreviewPanel";
            this.Size = new System.Drawing.Size(321, 511);
            this.MaximizedSize = new System.Drawing.Size(321, 511);
            this.Minimizable = true;
            this.MinimizedSize = new System.Drawing.Size(321, 136);
            this.ResumeLayout(false);
        }

        #endregion

        private Priberex.Merced.Outlook.Ui.Panels.AppointmentInfoPanel appointmentInfoPanel;
        private Priberex.Merced.Outlook.Ui.Panels.TextPreviewPanel previewPanel;
        private Priberex.Merced.Outlook.Ui.Panels.AppointmentActionsPanel appointmentActionsPanel;
        private Priberex.Merced.Outlook.Ui.Panels.RecipientsPanel recipientsPanel;
        private Priberex.Merced.Outlook.Ui.Panels.AttachmentsPanel attachmentsPanel;
    }
}
