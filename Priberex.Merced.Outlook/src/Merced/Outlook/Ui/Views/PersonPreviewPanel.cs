/*
 * Builds the preview view for a person from five child panels: info, actions, conversations,
 * attachments and links. The designer code creates them at fixed places in a 300x440 area. The
 * constructor then applies per-instance settings, registers the panels with the base view and
 * wires a ViewFeedbackController into the info panel's feedback area. ApplyStyle pulls colors and
 * sizes from StyleManager. UpdateHighlightedText and ActivateItem forward highlight text and the
 * chosen person to the info and actions panels.
 */
using System.Drawing;
using System.Windows.Forms;

using Priberex.Merced.Outlook.Ui.Panels;
using Priberex.Merced.Outlook.Ui.Assets;
using Priberex.Merced.Outlook.Utilities;
using Priberex.Merced.Outlook.Logging;
using Priberex.Merced.Outlook.Model;
using Priberex.Merced.Core;

namespace Priberex.Merced.Outlook.Ui.Views
{
    public class PersonPreviewPanel : PreviewPanel
    {
        private System.ComponentModel.IContainer components;
        private PersonInfoPanel personInfoPanel;
        private AttachmentsPanel attachmentsPanel;
        private LinksPanel linksPanel;
        private ConversationsPanel conversationsPanel;
        private PersonPreviewActionsPanel personActionsPanel;

        private ViewFeedbackController _feebackActionsController;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.personInfoPanel = new PersonInfoPanel();
            this.attachmentsPanel = new AttachmentsPanel();
            this.linksPanel = new LinksPanel();
            this.conversationsPanel = new ConversationsPanel();
            this.personActionsPanel = new PersonPreviewActionsPanel();
            this.SuspendLayout();
            // 
            // personInfoPanel
            // 
            this.personInfoPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.personInfoPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.personInfoPanel.BackColorBegin = System.Drawing.Color.Empty;
            this.personInfoPanel.BackColorEnd = System.Drawing.Color.Empty;
            this.personInfoPanel.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.personInfoPanel.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(147)))), ((int)(((byte)(179)))), ((int)(((byte)(221)))));
            this.personInfoPanel.BorderCorner = Priberex.Merced.Outlook.Utilities.RectangleCorner.All;
            this.personInfoPanel.BorderSide = Priberex.Merced.Outlook.Utilities.RectangleSide.TopLeftRight;
            this.personInfoPanel.BorderWidth = 1;
            this.personInfoPanel.CornerRadius = 4;
            this.personInfoPanel.EnableGradient = true;
            this.personInfoPanel.EnableVoting = false;
            this.personInfoPanel.FeedbackActionsController = null;
            this.personInfoPanel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.personInfoPanel.IncludeInMinimizedView = true;
            this.personInfoPanel.Location = new System.Drawing.Point(0, 0);
            this.personInfoPanel.Name = "personInfoPanel";
            this.personInfoPanel.SeparateFromPreviousPanel = true;
            this.personInfoPanel.Size = new System.Drawing.Size(300, 101);
            this.personInfoPanel.SizeMode = Priberex.Merced.Outlook.Ui.Panels.DataPanel.PanelSizeMode.Fixed;
            this.personInfoPanel.StyleName = "InfoPanelStart";
            this.personInfoPanel.TabIndex = 13;
            this.personInfoPanel.View = null;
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
            this.attachmentsPanel.Direction = Priberex.Merced.Outlook.Ui.Panels.DirectionalListItemsPanel.ItemDirection.Mixed;
            this.attachmentsPanel.DisplayName = "Attachments";
            this.attachmentsPanel.EmptyListHandling = Priberex.Merced.Outlook.Ui.Panels.ListItemsPanel.EmptyListHandlingOptions.ShowLabel;
            this.attachmentsPanel.EmptyListStatus = "No exchanged attachments";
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
            this.attachmentsPanel.EnableSubSearch = true;
            this.attachmentsPanel.ExpandedForcedState = Priberex.Merced.Outlook.Ui.Panels.ItemsPanel.State.None;
            this.attachmentsPanel.ExpandedState = Priberex.Merced.Outlook.Ui.Panels.ItemsPanel.State.Normal;
            this.attachmentsPanel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.attachmentsPanel.HeaderPrefix = "Attachments";
            this.attachmentsPanel.IncludeInMinimizedView = false;
            this.attachmentsPanel.ItemStyle = "ItemProperty";
            this.attachmentsPanel.LoadingListStatus = "Loading...";
            this.attachmentsPanel.Location = new System.Drawing.Point(0, 244);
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
            this.attachmentsPanel.Size = new System.Drawing.Size(300, 103);
            this.attachmentsPanel.SizeMode = Priberex.Merced.Outlook.Ui.Panels.DataPanel.PanelSizeMode.DynamicSnappable;
            this.attachmentsPanel.SortedByProperty = null;
            this.attachmentsPanel.StyleName = "ListItemsPanel";
            this.attachmentsPanel.TabIndex = 21;
            this.attachmentsPanel.View = null;
            // 
            // linksPanel
            // 
            this.linksPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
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
            this.linksPanel.EmptyListStatus = "No exchanged links";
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
            this.linksPanel.EnableSubSearch = true;
            this.linksPanel.ExpandedForcedState = Priberex.Merced.Outlook.Ui.Panels.ItemsPanel.State.None;
            this.linksPanel.ExpandedState = Priberex.Merced.Outlook.Ui.Panels.ItemsPanel.State.Normal;
            this.linksPanel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.linksPanel.HeaderPrefix = "Links";
            this.linksPanel.IncludeInMinimizedView = false;
            this.linksPanel.ItemStyle = "ItemProperty";
            this.linksPanel.LoadingListStatus = "Loading...";
            this.linksPanel.Location = new System.Drawing.Point(0, 350);
            this.linksPanel.Name = "linksPanel";
            this.linksPanel.NodeKind = Priberex.Merced.Core.NodeKind.Url;
            this.linksPanel.OverrideKeyboardHandling = false;
            this.linksPanel.RelationKind = ((Priberex.Merced.Outlook.Model.RelationKind)(((Priberex.Merced.Outlook.Model.RelationKind.Metadata | Priberex.Merced.Outlook.Model.RelationKind.Direct)
            | Priberex.Merced.Outlook.Model.RelationKind.Related)));
            this.linksPanel.RowSize = Priberex.Merced.Outlook.Ui.Panels.ListItemsPanel.ItemSize.SingleLine;
            this.linksPanel.ScaleImageSize = true;
            this.linksPanel.SearchCriteria = "";
            this.linksPanel.SeparateFromPreviousPanel = true;
            this.linksPanel.ShowItemPreviews = false;
            this.linksPanel.ShowRelevanceInfo = false;
            this.linksPanel.Size = new System.Drawing.Size(300, 90);
            this.linksPanel.SizeMode = Priberex.Merced.Outlook.Ui.Panels.DataPanel.PanelSizeMode.DynamicSnappable;
            this.linksPanel.SortedByProperty = null;
            this.linksPanel.StyleName = "ListItemsPanel";
            this.linksPanel.TabIndex = 22;
            this.linksPanel.View = null;
            // 
            // conversationsPanel
            // 
            this.conversationsPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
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
            this.conversationsPanel.EmptyListHandling = Priberex.Merced.Outlook.Ui.Panels.ListItemsPanel.EmptyListHandlingOptions.ShowLabel;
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
            this.conversationsPanel.ExpandedForcedState = Priberex.Merced.Outlook.Ui.Panels.ItemsPanel.State.None;
            this.conversationsPanel.ExpandedState = Priberex.Merced.Outlook.Ui.Panels.ItemsPanel.State.Normal;
            this.conversationsPanel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.conversationsPanel.HeaderPrefix = "Conversations";
            this.conversationsPanel.IncludeInMinimizedView = false;
            this.conversationsPanel.ItemStyle = "ItemProperty";
            this.conversationsPanel.LoadingListStatus = "Loading...";
            this.conversationsPanel.Location = new System.Drawing.Point(0, 138);
            this.conversationsPanel.Name = "conversationsPanel";
            this.conversationsPanel.NodeKind = Priberex.Merced.Core.NodeKind.EmailConversation;
            this.conversationsPanel.OverrideKeyboardHandling = false;
            this.conversationsPanel.RelationKind = ((Priberex.Merced.Outlook.Model.RelationKind)(((Priberex.Merced.Outlook.Model.RelationKind.Metadata | Priberex.Merced.Outlook.Model.RelationKind.Direct)
            | Priberex.Merced.Outlook.Model.RelationKind.Related)));
            this.conversationsPanel.RowSize = Priberex.Merced.Outlook.Ui.Panels.ListItemsPanel.ItemSize.DoubleLine;
            this.conversationsPanel.ScaleImageSize = true;
            this.conversationsPanel.SearchCriteria = "";
            this.conversationsPanel.SeparateFromPreviousPanel = true;
            this.conversationsPanel.ShowItemPreviews = false;
            this.conversationsPanel.ShowRelevanceInfo = false;
            this.conversationsPanel.Size = new System.Drawing.Size(300, 103);
            this.conversationsPanel.SizeMode = Priberex.Merced.Outlook.Ui.Panels.DataPanel.PanelSizeMode.DynamicSnappable;
            this.conversationsPanel.SortedByProperty = null;
            this.conversationsPanel.StyleName = "ListItemsPanel";
            this.conversationsPanel.TabIndex = 23;
            this.conversationsPanel.View = null;
            // 
            // personActionsPanel
            // 
            this.personActionsPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.personActionsPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.personActionsPanel.BackColorBegin = System.Drawing.Color.Empty;
            this.personActionsPanel.BackColorEnd = System.Drawing.Color.Empty;
            this.personActionsPanel.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.personActionsPanel.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(147)))), ((int)(((byte)(179)))), ((int)(((byte)(221)))));
            this.personActionsPanel.BorderCorner = Priberex.Merced.Outlook.Utilities.RectangleCorner.All;
            this.personActionsPanel.BorderSide = Priberex.Merced.Outlook.Utilities.RectangleSide.BottomLeftRight;
            this.personActionsPanel.BorderWidth = 1;
            this.personActionsPanel.CornerRadius = 4;
            this.personActionsPanel.EnableGradient = true;
            this.personActionsPanel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.personActionsPanel.IncludeInMinimizedView = true;
            this.personActionsPanel.Location = new System.Drawing.Point(0, 109);
            this.personActionsPanel.Name = "personActionsPanel";
            this.personActionsPanel.SeparateFromPreviousPanel = false;
            this.personActionsPanel.Size = new System.Drawing.Size(300, 26);
            this.personActionsPanel.SizeMode = Priberex.Merced.Outlook.Ui.Panels.DataPanel.PanelSizeMode.Fixed;
            this.personActionsPanel.StyleName = "InfoPanelEnd";
            this.personActionsPanel.TabIndex = 27;
            this.personActionsPanel.View = null;
            // 
            // PersonPreviewPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.personActionsPanel);
            this.Controls.Add(this.conversationsPanel);
            this.Controls.Add(this.linksPanel);
            this.Controls.Add(this.attachmentsPanel);
            this.Controls.Add(this.personInfoPanel);
            this.MaximizedSize = new System.Drawing.Size(300, 440);
            this.Minimizable = true;
            this.MinimizedSize = new System.Drawing.Size(300, 136);
            this.Name = "PersonPreviewPanel";
            this.Size = new System.Drawing.Size(300, 440);
            this.ResumeLayout(false);

        }

        public PersonPreviewPanel(bool allowPreviews)
        {
            // This must run first, because every property read below uses the panel fields it
            // creates.
            InitializeComponent();

            this.StyleName = "PersonView";
            this.ViewIcon = Assets.Assets.PersonIcon;
            this.ViewTitle = "Person";

            // This replaces the designer's value of true, so callers can turn popup previews off
            // for all three list panels.
            this.ConversationsPanel.EnablePopupPreviews = allowPreviews;
            this.AttachmentsPanel.EnablePopupPreviews = allowPreviews;
            this.LinksPanel.EnablePopupPreviews = allowPreviews;

            // The panels are registered in their vertical layout order: info at 0, actions at 109,
            // conversations at 138, attachments at 244 and links at 350.
            AddPanel(PersonInfoPanel);
            AddPanel(ActionsPanel);
            AddPanel(ConversationsPanel);
            AddPanel(AttachmentsPanel);
            AddPanel(LinksPanel);

            // This replaces the designer's value of false for these two list panels only;
            // conversations keep no filtering setting here.
            AttachmentsPanel.EnableFiltering = true;
            LinksPanel.EnableFiltering = true;

            ActionsPanel.ApplyStyle();

            // The controller needs the info panel's FeedbackPanel, so it can only be built after
            // InitializeComponent. The info panel receives it next, because the designer left its
            // controller null.
            this._feebackActionsController = new ViewFeedbackController(this, this.PersonInfoPanel.FeedbackPanel);

            PersonInfoPanel.FeedbackActionsController = this._feebackActionsController;

            // This copies the designer size of 300x440.
            MaximizedSize = this.Size;

            // Each list starts out viewed by its own date property.
            AttachmentsPanel.CurrentPerspective = AttachmentsPanel.DateProperty;
            LinksPanel.CurrentPerspective = LinksPanel.DateProperty;
            ConversationsPanel.CurrentPerspective = ConversationsPanel.DateProperty;
        }

        public override void ApplyStyle()
        {
            // If no style exists under StyleName, the current colors and sizes stay unchanged.
            if (StyleManager.HasStyle(StyleName))
            {
                this.ViewColor = StyleManager.GetColor(this.StyleName, "Color", ViewColor);

                // Background
                this.BackColor = StyleManager.GetColor(StyleName, "PreviewBackColor", this.BackColor);
                this.MinimizedSize = StyleManager.GetSize(this.StyleName, "PreviewMinimizedSize", this.MinimizedSize);

                // Only the height is scaled, and the int cast truncates it. For example, 136 with
                // a factor of 1.5 gives 204, and 101 with 1.5 gives 151. MaximizedSize is not
                // scaled.
                this.MinimizedSize = new System.Drawing.Size(this.MinimizedSize.Width, (int)(this.MinimizedSize.Height * StyleManager.VerticalScalingFactor));

                this.MaximizedSize = StyleManager.GetSize(this.StyleName, "PreviewMaximizedSize", this.MaximizedSize);

            }
        }

        protected override void UpdateHighlightedText()
        {
            base.UpdateHighlightedText();

            // This runs after the base update so the info panel receives the value the base has
            // just computed.
            this.PersonInfoPanel.TextToHighlight = this.TextToHighlight;
        }

        /// <summary>
        /// The person's info panel (contact details, last exchanges, etc)
        /// </summary>
        public PersonInfoPanel PersonInfoPanel
        {
            get { return personInfoPanel; }
        }


        /// <summary>
        /// Panel with list of attachments exchanged with the person
        /// </summary>
        public AttachmentsPanel AttachmentsPanel
        {
            get { return attachmentsPanel; }
        }

        /// <summary>
        /// Panel with list of links exchanged with this person
        /// </summary>
        public LinksPanel LinksPanel
        {
            get { return linksPanel; }
        }

        /// <summary>
        /// Panel with list of conversations held with this person
        /// </summary>
        public ConversationsPanel ConversationsPanel
        {
            get { return conversationsPanel; }
        }

        /// <summary>
        /// Panel with list of actions that can be taken against a given person
        /// </summary>
        public PersonPreviewActionsPanel ActionsPanel
        {
            get { return personActionsPanel; }
        }

        public override void ActivateItem(Model.Item item, Model.Item initiatingItem)
        {
            base.ActivateItem(item, initiatingItem);

            // The base activation always runs. A non-person item or a person whose Node is null
            // leaves both panels showing whatever they showed before.
            PersonItem person = item as PersonItem;
            if (person != null && person.Node != null)
            {
                PersonInfoPanel.ShowPersonDetails(person);
                ActionsPanel.ShowPersonDetails(person);
            }

        }

    }
}
