/*
 * Builds the conversation preview: an info panel and an actions strip, followed by lists of
 * messages, participants and attachments. The constructor registers the child panels with AddPanel
 * and passes the popup-preview setting to the three lists. ActivateItem hands a ConversationItem
 * to the info and actions panels and clears the view if either one fails. ApplyStyle reads colors
 * and sizes from the ConversationView style.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Priberex.Merced.Outlook.Ui.Panels;
using Priberex.Merced.Outlook.Ui.Assets;
using Priberex.Merced.Outlook.Ui.Controls;
using Priberex.Merced.Outlook.Model;
using Priberex.Merced.Outlook.Properties;
using Priberex.Merced.Outlook.Utilities;


namespace Priberex.Merced.Outlook.Ui.Views
{
	public class ConversationPreviewPanel : PreviewPanel
	{
		//
		// Constructs the view.
		//
		#region Constructors

		public ConversationPreviewPanel(bool allowPreviews) : base()
		{
			InitializeComponent();

			StyleName = "ConversationView";

			ViewIcon = Assets.Assets.ConversationIcon;
			ViewTitle = Resources.ViewTitleConversation;
			// The constructor argument overrides the designer's EnablePopupPreviews value on all
			// three lists.
			messagesPanel.EnablePopupPreviews = allowPreviews;

			participantsPanel.EnablePopupPreviews = allowPreviews;

			attachmentsPanel.EnablePopupPreviews = allowPreviews;

			// Panels are added top to bottom, in the same order as their designer locations.
			AddPanel(ConversationInfoPanel);
			AddPanel(ActionsPanel);
			AddPanel(MessagesPanel);
			AddPanel(participantsPanel);
			AddPanel(attachmentsPanel);

			// Forces the attachments panel's control to be created now rather than when it is
			// first shown.
			attachmentsPanel.CreateControl();

			conversationActionsPanel.ApplyStyle();
		}
		#endregion


		//
		// Interface.
		//
		#region Public properties

		public ConversationInfoPanel ConversationInfoPanel => conversationInfoPanel;

        public PeoplePanel ParticipantsPanel => participantsPanel;

        public AttachmentsPanel AttachmentsPanel => attachmentsPanel;

        public ConversationMessagesPanel MessagesPanel => messagesPanel;

        public ConversationPreviewActionsPanel ActionsPanel => conversationActionsPanel;
        #endregion


		#region Public methods

		public override void ApplyStyle()
		{
			if (StyleManager.HasStyle(StyleName))
			{
				// Values are read only when the style exists, and each lookup falls back to the
				// current value, so a missing entry keeps the designer setting.
				ViewColor = StyleManager.GetColor(StyleName, "Color", ViewColor);
				BackColor = StyleManager.GetColor(StyleName, "PreviewBackColor", BackColor);

				MinimizedSize = StyleManager.GetSize(StyleName, "PreviewMinimizedSize", MinimizedSize);
				// Only the minimized height is scaled, and the cast truncates. A height of 100
				// with a factor of 1.25 becomes 125, and with 1.255 it also becomes 125.
				MinimizedSize = new Size(MinimizedSize.Width, (int) (MinimizedSize.Height*StyleManager.VerticalScalingFactor));
				MaximizedSize = StyleManager.GetSize(StyleName, "PreviewMaximizedSize", MaximizedSize);
			}
		}
		#endregion

		public override void ActivateItem(Item item, Item initiatingItem)
		{
			//
			// Update the panels to show this conversation.
			//
			base.ActivateItem(item, initiatingItem);

			var conversationItem = item as ConversationItem;

			// Anything that is not a ConversationItem, including null, raises
			// ArgumentNullException, and this happens after the base activation has already run.
			if (conversationItem == null)
			{
				throw new ArgumentNullException("conversationItem");
			}

			try
            {
				ConversationInfoPanel.ShowConversationDetails(conversationItem);
				ActionsPanel.ShowConversationDetails(conversationItem);
			}
			catch (Exception x)
			{
				// A failure in either panel is reported, and the whole view is cleared rather than
				// left showing partial details.
				ExceptionHandler.HandleAndReport(x);
				ClearControl();
			}
		}

        #region Overriden methods

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.conversationInfoPanel = new Panels.ConversationInfoPanel();
            this.participantsPanel = new Panels.PeoplePanel();
            this.attachmentsPanel = new Panels.AttachmentsPanel();
            this.messagesPanel = new Panels.ConversationMessagesPanel();
            this.conversationActionsPanel = new Panels.ConversationPreviewActionsPanel();
            this.SuspendLayout();
            // 
            // conversationInfoPanel
            // 
            this.conversationInfoPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.conversationInfoPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.conversationInfoPanel.BackColorBegin = System.Drawing.Color.Empty;
            this.conversationInfoPanel.BackColorEnd = System.Drawing.Color.Empty;
            this.conversationInfoPanel.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.conversationInfoPanel.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(147)))), ((int)(((byte)(179)))), ((int)(((byte)(221)))));
            this.conversationInfoPanel.BorderCorner = Priberex.Merced.Outlook.Utilities.RectangleCorner.All;
            this.conversationInfoPanel.BorderSide = Priberex.Merced.Outlook.Utilities.RectangleSide.TopLeftRight;
            this.conversationInfoPanel.BorderWidth = 1;
            this.conversationInfoPanel.CornerRadius = 4;
            this.conversationInfoPanel.EnableGradient = true;
            this.conversationInfoPanel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.conversationInfoPanel.IncludeInMinimizedView = true;
            this.conversationInfoPanel.Location = new System.Drawing.Point(0, 0);
            this.conversationInfoPanel.Name = "conversationInfoPanel";
            this.conversationInfoPanel.SeparateFromPreviousPanel = true;
            this.conversationInfoPanel.Size = new System.Drawing.Size(300, 99);
            this.conversationInfoPanel.SizeMode = Priberex.Merced.Outlook.Ui.Panels.DataPanel.PanelSizeMode.Fixed;
            this.conversationInfoPanel.StyleName = "InfoPanelStart";
            this.conversationInfoPanel.TabIndex = 13;
            this.conversationInfoPanel.View = null;
            // 
            // participantsPanel
            // 
            this.participantsPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.participantsPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.participantsPanel.BackColorBegin = System.Drawing.Color.Empty;
            this.participantsPanel.BackColorEnd = System.Drawing.Color.Empty;
            this.participantsPanel.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.participantsPanel.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(147)))), ((int)(((byte)(179)))), ((int)(((byte)(221)))));
            this.participantsPanel.BorderCorner = Priberex.Merced.Outlook.Utilities.RectangleCorner.All;
            this.participantsPanel.BorderSide = Priberex.Merced.Outlook.Utilities.RectangleSide.All;
            this.participantsPanel.BorderWidth = 1;
            this.participantsPanel.CornerRadius = 4;
            this.participantsPanel.DisplayName = "Participants";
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
            this.participantsPanel.HeaderPrefix = "Participants";
            this.participantsPanel.IncludeInMinimizedView = false;
            this.participantsPanel.LoadingListStatus = "Loading...";
            this.participantsPanel.Location = new System.Drawing.Point(0, 252);
            this.participantsPanel.Name = "participantsPanel";
            this.participantsPanel.NodeKind = Priberex.Merced.Core.NodeKind.Person;
            this.participantsPanel.OverrideKeyboardHandling = false;
            this.participantsPanel.RelationKind = Priberex.Merced.Outlook.Model.RelationKind.Metadata;
            this.participantsPanel.RowSize = Priberex.Merced.Outlook.Ui.Panels.ListItemsPanel.ItemSize.DoubleLine;
            this.participantsPanel.ScaleImageSize = true;
            this.participantsPanel.SearchCriteria = "";
            this.participantsPanel.SeparateFromPreviousPanel = true;
            this.participantsPanel.ShowItemPreviews = false;
            this.participantsPanel.ShowRelevanceInfo = false;
            this.participantsPanel.Size = new System.Drawing.Size(300, 100);
            this.participantsPanel.SizeMode = Priberex.Merced.Outlook.Ui.Panels.DataPanel.PanelSizeMode.DynamicSnappable;
            this.participantsPanel.SortedByProperty = null;
            this.participantsPanel.StyleName = "ListItemsPanel";
            this.participantsPanel.TabIndex = 15;
            this.participantsPanel.View = null;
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
            this.attachmentsPanel.Location = new System.Drawing.Point(0, 355);
            this.attachmentsPanel.Name = "attachmentsPanel";
            this.attachmentsPanel.NodeKind = Priberex.Merced.Core.NodeKind.EmailAttachment;
            this.attachmentsPanel.OverrideKeyboardHandling = false;
            this.attachmentsPanel.RelationKind = Priberex.Merced.Outlook.Model.RelationKind.Metadata;
            this.attachmentsPanel.RowSize = Priberex.Merced.Outlook.Ui.Panels.ListItemsPanel.ItemSize.DoubleLine;
            this.attachmentsPanel.ScaleImageSize = true;
            this.attachmentsPanel.SearchCriteria = "";
            this.attachmentsPanel.SeparateFromPreviousPanel = true;
            this.attachmentsPanel.ShowItemPreviews = false;
            this.attachmentsPanel.ShowRelevanceInfo = false;
            this.attachmentsPanel.Size = new System.Drawing.Size(300, 108);
            this.attachmentsPanel.SizeMode = Priberex.Merced.Outlook.Ui.Panels.DataPanel.PanelSizeMode.DynamicSnappable;
            this.attachmentsPanel.SortedByProperty = null;
            this.attachmentsPanel.StyleName = "ListItemsPanel";
            this.attachmentsPanel.TabIndex = 24;
            this.attachmentsPanel.View = null;
            // 
            // messagesPanel
            // 
            this.messagesPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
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
            this.messagesPanel.EnablePopupPreviews = false;
            this.messagesPanel.EnableResizing = true;
            this.messagesPanel.EnableSubItemCountIndicator = false;
            this.messagesPanel.EnableSubSearch = false;
            this.messagesPanel.ExpandedForcedState = Priberex.Merced.Outlook.Ui.Panels.ItemsPanel.State.None;
            this.messagesPanel.ExpandedState = Priberex.Merced.Outlook.Ui.Panels.ItemsPanel.State.Normal;
            this.messagesPanel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.messagesPanel.HeaderPrefix = "Messages";
            this.messagesPanel.IncludeInMinimizedView = false;
            this.messagesPanel.LoadingListStatus = "Loading...";
            this.messagesPanel.Location = new System.Drawing.Point(0, 131);
            this.messagesPanel.Name = "messagesPanel";
            this.messagesPanel.NodeKind = Priberex.Merced.Core.NodeKind.EmailMessage;
            this.messagesPanel.OverrideKeyboardHandling = false;
            this.messagesPanel.RelationKind = Priberex.Merced.Outlook.Model.RelationKind.Metadata;
            this.messagesPanel.RowSize = Priberex.Merced.Outlook.Ui.Panels.ListItemsPanel.ItemSize.DoubleLine;
            this.messagesPanel.ScaleImageSize = true;
            this.messagesPanel.SearchCriteria = "";
            this.messagesPanel.SeparateFromPreviousPanel = true;
            this.messagesPanel.ShowItemPreviews = false;
            this.messagesPanel.ShowRelevanceInfo = false;
            this.messagesPanel.Size = new System.Drawing.Size(300, 118);
            this.messagesPanel.SizeMode = Priberex.Merced.Outlook.Ui.Panels.DataPanel.PanelSizeMode.DynamicSnappable;
            this.messagesPanel.SortedByProperty = null;
            this.messagesPanel.StyleName = "ListItemsPanel";
            this.messagesPanel.TabIndex = 25;
            this.messagesPanel.View = null;
            // 
            // conversationActionsPanel
            // 
            this.conversationActionsPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.conversationActionsPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.conversationActionsPanel.BackColorBegin = System.Drawing.Color.Empty;
            this.conversationActionsPanel.BackColorEnd = System.Drawing.Color.Empty;
            this.conversationActionsPanel.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.conversationActionsPanel.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(147)))), ((int)(((byte)(179)))), ((int)(((byte)(221)))));
            this.conversationActionsPanel.BorderCorner = Priberex.Merced.Outlook.Utilities.RectangleCorner.All;
            this.conversationActionsPanel.BorderSide = Priberex.Merced.Outlook.Utilities.RectangleSide.BottomLeftRight;
            this.conversationActionsPanel.BorderWidth = 1;
            this.conversationActionsPanel.CornerRadius = 4;
            this.conversationActionsPanel.EnableGradient = true;
            this.conversationActionsPanel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.conversationActionsPanel.IncludeInMinimizedView = true;
            this.conversationActionsPanel.Location = new System.Drawing.Point(0, 99);
            this.conversationActionsPanel.Name = "conversationActionsPanel";
            this.conversationActionsPanel.SeparateFromPreviousPanel = false;
            this.conversationActionsPanel.Size = new System.Drawing.Size(300, 26);
            this.conversationActionsPanel.SizeMode = Priberex.Merced.Outlook.Ui.Panels.DataPanel.PanelSizeMode.Fixed;
            this.conversationActionsPanel.StyleName = "InfoPanelEnd";
            this.conversationActionsPanel.TabIndex = 26;
            this.conversationActionsPanel.View = null;
            // 
            // ConversationPreviewPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(20)))), ((int)(((byte)(147)))));
            this.Controls.Add(this.conversationActionsPanel);
            this.Controls.Add(this.messagesPanel);
            this.Controls.Add(this.attachmentsPanel);
            this.Controls.Add(this.participantsPanel);
            this.Controls.Add(this.conversationInfoPanel);
            this.MaximizedSize = new System.Drawing.Size(300, 440);
            this.Minimizable = true;
            this.MinimizedSize = new System.Drawing.Size(300, 100);
            this.Name = "ConversationPreviewPanel";
            this.Size = new System.Drawing.Size(300, 463);
            this.StyleName = "InfoPanel";
            this.ResumeLayout(false);

        }

        #endregion
        #endregion

        #region Private Data Fields

        private IContainer components;
        private ConversationInfoPanel conversationInfoPanel;
        private PeoplePanel participantsPanel;
        private AttachmentsPanel attachmentsPanel;
        private ConversationMessagesPanel messagesPanel;
        private ConversationPreviewActionsPanel conversationActionsPanel;
        #endregion

	}
}
