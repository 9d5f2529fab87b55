/*
 * Builds an organization preview from four sub-panels stacked top to bottom by the designer code:
 * a fixed info panel at 0, a fixed actions strip at 160, then people at 194 and attachments at 332
 * as resizable lists. The constructor registers them with the base preview in that order, limits
 * the people list to direct relations, and links the info panel's feedback area to a
 * ViewFeedbackController. ApplyStyle can later replace colors and sizes from the style manager.
 * ActivateItem passes an activated organization item to the info and actions panels.
 */
namespace Priberex.Merced.Outlook.Ui.Views
{
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    using Core;

    using Model;
    
    using Panels;
    
    using Utilities;

    /// <summary>
    /// A view for previewing an organization
    /// </summary>
    public class OrganizationPreviewPanel : PreviewPanel {
        private IContainer components = null;

        private OrganizationInfoPanel organizationInfoPanel;
        private AttachmentsPanel attachmentsPanel;
        private PeoplePanel organizationPeoplePanel;
        private OrganizationActionsPanel organizationActionsPanel;
        private ViewFeedbackController _feebackActionsController;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">
        /// true if managed resources should be disposed; otherwise, false.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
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
            this.attachmentsPanel = new Priberex.Merced.Outlook.Ui.Panels.AttachmentsPanel();
            this.organizationPeoplePanel = new Priberex.Merced.Outlook.Ui.Panels.PeoplePanel();
            this.organizationActionsPanel = new Priberex.Merced.Outlook.Ui.Panels.OrganizationActionsPanel();
            this.SuspendLayout();
            // organizationInfoPanel
            this.organizationInfoPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.organizationInfoPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.organizationInfoPanel.BackColorBegin = System.Drawing.Color.Empty;
            this.organizationInfoPanel.BackColorEnd = System.Drawing.Color.Empty;
            this.organizationInfoPanel.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.organizationInfoPanel.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(147)))), ((int)(((byte)(179)))), ((int)(((byte)(221)))));
            this.organizationInfoPanel.BorderCorner = Priberex.Merced.Outlook.Utilities.RectangleCorner.All;
            this.organizationInfoPanel.BorderSide = Priberex.Merced.Outlook.Utilities.RectangleSide.TopLeftRight;
            this.organizationInfoPanel.BorderWidth = 1;
            this.organizationInfoPanel.CornerRadius = 4;
            this.organizationInfoPanel.EnableGradient = true;
            this.organizationInfoPanel.EnableVoting = false;
            this.organizationInfoPanel.FeedbackActionsController = null;
            this.organizationInfoPanel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.organizationInfoPanel.IncludeInMinimizedView = true;
            this.organizationInfoPanel.Location = new System.Drawing.Point(0, 0);
            this.organizationInfoPanel.Name = "organizationInfoPanel";
            this.organizationInfoPanel.SeparateFromPreviousPanel = true;
            this.organizationInfoPanel.Size = new System.Drawing.Size(309, 160);
            this.organizationInfoPanel.SizeMode = Priberex.Merced.Outlook.Ui.Panels.DataPanel.PanelSizeMode.Fixed;
            this.organizationInfoPanel.StyleName = "InfoPanelStart";
            this.organizationInfoPanel.TabIndex = 13;
            this.organizationInfoPanel.View = null;
            // attachmentsPanel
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
            this.attachmentsPanel.Direction = Priberex.Merced.Outlook.Ui.Panels.DirectionalListItemsPanel.ItemDirection.Mixed;
            this.attachmentsPanel.DisplayName = "Attachments";
            this.attachmentsPanel.EmptyListHandling = Priberex.Merced.Outlook.Ui.Panels.ListItemsPanel.EmptyListHandlingOptions.ShowLabel;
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
            this.attachmentsPanel.EnablePopupPreviews = false;
            this.attachmentsPanel.EnableResizing = true;
            this.attachmentsPanel.EnableSubItemCountIndicator = false;
            this.attachmentsPanel.EnableSubSearch = true;
            this.attachmentsPanel.ExpandedForcedState = Priberex.Merced.Outlook.Ui.Panels.ItemsPanel.State.None;
            this.attachmentsPanel.ExpandedState = Priberex.Merced.Outlook.Ui.Panels.ItemsPanel.State.Normal;
            this.attachmentsPanel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.attachmentsPanel.HeaderPrefix = "Attachments";
            this.attachmentsPanel.IncludeInMinimizedView = false;
            this.attachmentsPanel.LoadingListStatus = "Loading...";
            this.attachmentsPanel.Location = new System.Drawing.Point(0, 332);
            this.attachmentsPanel.Name = "attachmentsPanel";
            this.attachmentsPanel.NodeKind = ((Priberex.Merced.Core.NodeKind)((long)33554432));
            this.attachmentsPanel.OverrideKeyboardHandling = false;
            this.attachmentsPanel.RelationKind = ((Priberex.Merced.Outlook.Model.RelationKind)(((Priberex.Merced.Outlook.Model.RelationKind.Metadata | Priberex.Merced.Outlook.Model.RelationKind.Direct) 
            | Priberex.Merced.Outlook.Model.RelationKind.Related)));
            this.attachmentsPanel.RowSize = Priberex.Merced.Outlook.Ui.Panels.ListItemsPanel.ItemSize.DoubleLine;
            this.attachmentsPanel.ScaleImageSize = true;
            this.attachmentsPanel.SearchCriteria = "";
            this.attachmentsPanel.SeparateFromPreviousPanel = true;
            this.attachmentsPanel.ShowItemPreviews = false;
            this.attachmentsPanel.ShowRelevanceInfo = false;
            this.attachmentsPanel.Size = new System.Drawing.Size(309, 126);
            this.attachmentsPanel.SizeMode = Priberex.Merced.Outlook.Ui.Panels.DataPanel.PanelSizeMode.DynamicSnappable;
            this.attachmentsPanel.SortedByProperty = null;
            this.attachmentsPanel.StyleName = "ListItemsPanel";
            this.attachmentsPanel.TabIndex = 23;
            this.attachmentsPanel.View = null;
            // organizationPeoplePanel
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
            this.organizationPeoplePanel.EnablePopupPreviews = false;
            this.organizationPeoplePanel.EnableResizing = true;
            this.organizationPeoplePanel.EnableSubItemCountIndicator = false;
            this.organizationPeoplePanel.EnableSubSearch = false;
            this.organizationPeoplePanel.ExpandedForcedState = Priberex.Merced.Outlook.Ui.Panels.ItemsPanel.State.None;
            this.organizationPeoplePanel.ExpandedState = Priberex.Merced.Outlook.Ui.Panels.ItemsPanel.State.Normal;
            this.organizationPeoplePanel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.organizationPeoplePanel.HeaderPrefix = "People";
            this.organizationPeoplePanel.IncludeInMinimizedView = false;
            this.organizationPeoplePanel.LoadingListStatus = "Loading...";
            this.organizationPeoplePanel.Location = new System.Drawing.Point(0, 194);
            this.organizationPeoplePanel.Name = "organizationPeoplePanel";
            this.organizationPeoplePanel.NodeKind = ((Priberex.Merced.Core.NodeKind)((long)1));
            this.organizationPeoplePanel.OverrideKeyboardHandling = false;
            this.organizationPeoplePanel.RelationKind = ((Priberex.Merced.Outlook.Model.RelationKind)(((Priberex.Merced.Outlook.Model.RelationKind.Metadata | Priberex.Merced.Outlook.Model.RelationKind.Direct) 
            | Priberex.Merced.Outlook.Model.RelationKind.Related)));
            this.organizationPeoplePanel.RowSize = Priberex.Merced.Outlook.Ui.Panels.ListItemsPanel.ItemSize.DoubleLine;
            this.organizationPeoplePanel.ScaleImageSize = true;
            this.organizationPeoplePanel.SearchCriteria = "";
            this.organizationPeoplePanel.SeparateFromPreviousPanel = true;
            this.organizationPeoplePanel.ShowItemPreviews = false;
            this.organizationPeoplePanel.ShowRelevanceInfo = false;
            this.organizationPeoplePanel.Size = new System.Drawing.Size(309, 135);
            this.organizationPeoplePanel.SizeMode = Priberex.Merced.Outlook.Ui.Panels.DataPanel.PanelSizeMode.DynamicSnappable;
            this.organizationPeoplePanel.SortedByProperty = null;
            this.organizationPeoplePanel.StyleName = "ListItemsPanel";
            this.organizationPeoplePanel.TabIndex = 25;
            this.organizationPeoplePanel.View = null;
            // organizationActionsPanel
            this.organizationActionsPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.organizationActionsPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.organizationActionsPanel.BackColorBegin = System.Drawing.Color.Empty;
            this.organizationActionsPanel.BackColorEnd = System.Drawing.Color.Empty;
            this.organizationActionsPanel.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.organizationActionsPanel.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(147)))), ((int)(((byte)(179)))), ((int)(((byte)(221)))));
            this.organizationActionsPanel.BorderCorner = Priberex.Merced.Outlook.Utilities.RectangleCorner.All;
            this.organizationActionsPanel.BorderSide = Priberex.Merced.Outlook.Utilities.RectangleSide.BottomLeftRight;
            this.organizationActionsPanel.BorderWidth = 1;
            this.organizationActionsPanel.CornerRadius = 4;
            this.organizationActionsPanel.EnableGradient = true;
            this.organizationActionsPanel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.organizationActionsPanel.IncludeInMinimizedView = true;
            this.organizationActionsPanel.Location = new System.Drawing.Point(0, 160);
            this.organizationActionsPanel.Name = "organizationActionsPanel";
            this.organizationActionsPanel.SeparateFromPreviousPanel = false;
            this.organizationActionsPanel.Size = new System.Drawing.Size(309, 28);
            this.organizationActionsPanel.SizeMode = Priberex.Merced.Outlook.Ui.Panels.DataPanel.PanelSizeMode.Fixed;
            this.organizationActionsPanel.StyleName = "InfoPanelEnd";
            this.organizationActionsPanel.TabIndex = 26;
            this.organizationActionsPanel.View = null;
            // OrganizationPreviewPanel
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.organizationActionsPanel);
            this.Controls.Add(this.organizationPeoplePanel);
            this.Controls.Add(this.attachmentsPanel);
            this.Controls.Add(this.organizationInfoPanel);
            this.MaximizedSize = new System.Drawing.Size(309, 461);
            this.Minimizable = true;
            this.MinimizedSize = new System.Drawing.Size(309, 188);
            this.Name = "OrganizationPreviewPanel";
            this.Size = new System.Drawing.Size(309, 461);
            this.ResumeLayout(false);

        }

        #endregion
        #region Constructors

        /// <summary>
        /// allowPreviews turns popup previews on or off for the people and attachments lists only.
        /// The designer code leaves both off.
        /// </summary>
        public OrganizationPreviewPanel (bool allowPreviews) {
            InitializeComponent();

            StyleName = "OrganizationView";

            ViewIcon = Ui.Assets.Assets.OrganizationIcon;
            ViewTitle = "Organization";

            OrganizationPeoplePanel.EnablePopupPreviews = allowPreviews;
            AttachmentsPanel.EnablePopupPreviews = allowPreviews;

            AddPanel(OrganizationInfoPanel);
            AddPanel(OrganizationActionsPanel);
            AddPanel(OrganizationPeoplePanel);
            AddPanel(AttachmentsPanel);

            // change relation kind for people panel to include only direct relations
            OrganizationPeoplePanel.RelationKind = RelationKind.Direct;

            OrganizationActionsPanel.ApplyStyle();

            // The controller can be built only after InitializeComponent has created the info
            // panel. The designer code leaves the panel's controller null, so it is filled in
            // here.
            _feebackActionsController = new ViewFeedbackController(this, OrganizationInfoPanel.FeedbackPanel);
            OrganizationInfoPanel.FeedbackActionsController = _feebackActionsController;

            // Records the designer size of 309x461 as the maximized size, after the sub-panels
            // have been added.
            MaximizedSize = this.Size;

            AttachmentsPanel.CurrentPerspective = AttachmentsPanel.DateProperty;
        }

        #endregion

        #region Styling
        public override void ApplyStyle() {
            // If the style is missing, the current colors and sizes stay as they are.
            if (StyleManager.HasStyle(StyleName)) {
                ViewColor = StyleManager.GetColor(StyleName, "Color", ViewColor);
                BackColor = StyleManager.GetColor(StyleName, "PreviewBackColor", BackColor);

                MinimizedSize = StyleManager.GetSize(StyleName, "PreviewMinimizedSize", MinimizedSize);
                // Only the minimized height is scaled. For example, 188 with a factor of 1.25
                // gives 235, while the width and the maximized size are not scaled.
                MinimizedSize = new Size(MinimizedSize.Width, (int)(MinimizedSize.Height * StyleManager.VerticalScalingFactor));
                MaximizedSize = StyleManager.GetSize(StyleName, "PreviewMaximizedSize", MaximizedSize);
            }
        }

        protected override void UpdateHighlightedText() {
            base.UpdateHighlightedText();

            // Runs after the base call so the info panel gets the highlight text the base has just
            // updated.
            OrganizationInfoPanel.TextToHighlight = TextToHighlight;
        }

        #endregion

        #region Accessors

        public OrganizationInfoPanel OrganizationInfoPanel {
            get { return organizationInfoPanel; }
        }

        public OrganizationActionsPanel OrganizationActionsPanel {
            get { return organizationActionsPanel; }
        }

        public PeoplePanel OrganizationPeoplePanel {
            get { return organizationPeoplePanel; }
        }

        public AttachmentsPanel AttachmentsPanel {
            get { return attachmentsPanel; }
        }

        #endregion

        #region Core Functionality
        protected override bool ShouldInitializeData(NodeEnumerator nodeEnumerator) {
            // Data is not loaded while no current node is set, even if the base would allow it.
            return (base.ShouldInitializeData(nodeEnumerator) && CurrentNode != null);
        }

        #endregion

        public override void ActivateItem(Model.Item item, Model.Item initiatingItem) {
            base.ActivateItem(item, initiatingItem);

            OrganizationItem orgItem = item as OrganizationItem;

            // Other item types, or organization items without a node, leave both panels unchanged.
            // The base activation has already run at this point.
            if (orgItem != null && orgItem.Node != null) {
                OrganizationInfoPanel.ShowOrganizationDetails(orgItem);
                OrganizationActionsPanel.ShowOrganizationDetails(orgItem);
            }
        }
    }
}
