/*
 * Builds a dashboard view out of seven child panels. Designer code creates and configures them,
 * the constructor registers them with the base view through AddPanel, and ApplyStyle and
 * InitializeData adjust the view afterwards. The list panels differ mainly in the node kind,
 * relation kind and row size each one is given.
 */
namespace Priberex.Merced.Outlook.Ui.Views
{
	#region Using directives

	using System.Windows.Forms;
	using System.ComponentModel;
	using System.Drawing;
	using System.Drawing.Drawing2D;

	using Priberex.Merced.Outlook.Model;
	using Priberex.Merced.Outlook.Utilities;
	using Priberex.Merced.Outlook.Ui.Assets;
	using Priberex.Merced.Outlook.Ui.Panels;
	using Telerik.WinControls;
	using Telerik.WinControls.UI;
	using Priberex.Merced.Core;

	#endregion

	public class DashboardViewPanel : ViewPanel
	{
		private System.ComponentModel.IContainer components;
		private Priberex.Merced.Outlook.Ui.Panels.LinksPanel linksPanel;
		private Priberex.Merced.Outlook.Ui.Panels.TopicsPanel topicsPanel;
		private Priberex.Merced.Outlook.Ui.Panels.PeoplePanel peoplePanel;
		private Priberex.Merced.Outlook.Ui.Panels.OrganizationsPanel organizationsPanel;
		private Priberex.Merced.Outlook.Ui.Panels.AttachmentsPanel attachmentsPanel;
		private Priberex.Merced.Outlook.Ui.Panels.CaptionPanel captionPanel;
		private Priberex.Merced.Outlook.Ui.Panels.NamedItemsPanel extraItemsPanel;

		public DashboardViewPanel()
		{
			// Must run first, because the accessors passed to AddPanel below return the fields
			// this call creates and would otherwise return null.
			InitializeComponent();

			// set view info
			StyleName = "DashboardView";
			ViewIcon = Assets.NavigateDashboard;
			ViewTitle = "Dashboard";

			// These calls follow the panels' top-to-bottom designer positions, from the caption at
			// y 2 down to the extra items at y 553.
			AddPanel(CaptionPanel);
			AddPanel(TopicsPanel);
			AddPanel(OrganizationsPanel);
			AddPanel(PeoplePanel);
			AddPanel(LinksPanel);
			AddPanel(AttachmentsPanel);
			AddPanel(ExtraItemsPanel);
		}

		#region Style
		public override void ApplyStyle()
		{
			// When no style is registered for this name, both colors keep their current values;
			// each lookup is also handed the current color as its last argument.
			if (StyleManager.HasStyle(this.StyleName))
			{
				this.ViewColor = StyleManager.GetColor(this.StyleName, "Color", this.ViewColor);
				this.BackColor = StyleManager.GetColor(this.StyleName, "ViewBackColor", this.BackColor);
			}
		}
		#endregion

		#region Control Accessors

		public PeoplePanel PeoplePanel
		{
			get { return this.peoplePanel; }
		}
		public TopicsPanel TopicsPanel
		{
			get { return this.topicsPanel; }
		}
		public LinksPanel LinksPanel
		{
			get { return this.linksPanel; }
		}
		public OrganizationsPanel OrganizationsPanel
		{
			get { return this.organizationsPanel; }
		}
		public AttachmentsPanel AttachmentsPanel
		{
			get { return this.attachmentsPanel; }
		}
		public NamedItemsPanel ExtraItemsPanel
		{
			get { return this.extraItemsPanel; }
		}
		public CaptionPanel CaptionPanel
		{
			get { return this.captionPanel; }
		}
		#endregion

		#region Small methods
		public override ViewHistoryItem CreateHistoryItem()
		{
			return new DashboardViewHistoryItem(this);
		}


		/// <summary>
		/// The base class handles the enumerator first, and then the same enumerator is passed
		/// separately to the extra-items panel.
		/// </summary>
		public override void InitializeData(NodeEnumerator nodeEnumerator)
		{
			base.InitializeData(nodeEnumerator);
			ExtraItemsPanel.InitializeData(nodeEnumerator);
		}

		#endregion

		#region Base class overrides

		/// <summary>
		/// Releases the designer container only on explicit disposal, and always calls the base
		/// class afterwards.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion

		#region Windows Designer

		/// <summary>
		/// Creates the panels and sets their properties while layout is suspended, then adds them
		/// to Controls. ResumeLayout(false) resumes layout without forcing an immediate pass.
		/// </summary>
		private void InitializeComponent()
		{
			this.linksPanel = new Priberex.Merced.Outlook.Ui.Panels.LinksPanel();
			this.peoplePanel = new Priberex.Merced.Outlook.Ui.Panels.PeoplePanel();
			this.topicsPanel = new Priberex.Merced.Outlook.Ui.Panels.TopicsPanel();
			this.organizationsPanel = new Priberex.Merced.Outlook.Ui.Panels.OrganizationsPanel();
			this.captionPanel = new Priberex.Merced.Outlook.Ui.Panels.CaptionPanel();
			this.attachmentsPanel = new Priberex.Merced.Outlook.Ui.Panels.AttachmentsPanel();
			this.extraItemsPanel = new Priberex.Merced.Outlook.Ui.Panels.NamedItemsPanel();
			this.SuspendLayout();
			// 
			// linksPanel
			// 
			this.linksPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.linksPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(238)))), ((int)(((byte)(238)))));
			this.linksPanel.BackColorBegin = System.Drawing.Color.Empty;
			this.linksPanel.BackColorEnd = System.Drawing.Color.Empty;
			this.linksPanel.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(238)))), ((int)(((byte)(238)))));
			this.linksPanel.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(168)))), ((int)(((byte)(168)))), ((int)(((byte)(168)))));
			this.linksPanel.BorderColors = new Priberex.Merced.Outlook.Utilities.RectangleColors();
			this.linksPanel.BorderCorner = Priberex.Merced.Outlook.Utilities.RectangleCorner.All;
			this.linksPanel.BorderSide = Priberex.Merced.Outlook.Utilities.RectangleSide.All;
			this.linksPanel.BorderWidth = 1;
			this.linksPanel.CornerRadius = 0;
			this.linksPanel.CornerRadiusLeftBottom = 0;
			this.linksPanel.CornerRadiusLeftTop = 0;
			this.linksPanel.CornerRadiusRightBottom = 0;
			this.linksPanel.CornerRadiusRightTop = 0;
			this.linksPanel.DefaultSortedByProperty = null;
			this.linksPanel.Direction = Priberex.Merced.Outlook.Ui.Panels.DirectionalListItemsPanel.ItemDirection.Mixed;
			this.linksPanel.DisplayName = "Links";
			this.linksPanel.EmptyListHandling = Priberex.Merced.Outlook.Ui.Panels.ListItemsPanel.EmptyListHandlingOptions.ShowLabel;
			this.linksPanel.EmptyListStatus = "There are no items in this list";
			this.linksPanel.EnableCollapsing = false;
			this.linksPanel.EnableFeedback = false;
			this.linksPanel.EnableFiltering = true;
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
			this.linksPanel.Location = new System.Drawing.Point(0, 343);
			this.linksPanel.Name = "linksPanel";
			this.linksPanel.NodeKind = Priberex.Merced.Core.NodeKind.Url;
			this.linksPanel.OverrideKeyboardHandling = true;
			this.linksPanel.RelationKind = Priberex.Merced.Outlook.Model.RelationKind.Related | Priberex.Merced.Outlook.Model.RelationKind.Direct | Priberex.Merced.Outlook.Model.RelationKind.Metadata;
			this.linksPanel.RowSize = Priberex.Merced.Outlook.Ui.Panels.ListItemsPanel.ItemSize.SingleLine;
			this.linksPanel.ScaleImageSize = true;
			this.linksPanel.SearchCriteria = "";
			this.linksPanel.SeparateFromPreviousPanel = true;
			this.linksPanel.ShowItemPreviews = false;
			this.linksPanel.ShowRelevanceInfo = false;
			this.linksPanel.Size = new System.Drawing.Size(247, 102);
			this.linksPanel.SizeMode = Priberex.Merced.Outlook.Ui.Panels.DataPanel.PanelSizeMode.DynamicSnappable;
			this.linksPanel.SortedByProperty = null;
			this.linksPanel.StyleName = "ListItemsPanel";
			this.linksPanel.TabIndex = 13;
			this.linksPanel.View = null;
			// 
			// peoplePanel
			// 
			this.peoplePanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.peoplePanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(238)))), ((int)(((byte)(238)))));
			this.peoplePanel.BackColorBegin = System.Drawing.Color.Empty;
			this.peoplePanel.BackColorEnd = System.Drawing.Color.Empty;
			this.peoplePanel.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(238)))), ((int)(((byte)(238)))));
			this.peoplePanel.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(168)))), ((int)(((byte)(168)))), ((int)(((byte)(168)))));
			this.peoplePanel.BorderColors = new Priberex.Merced.Outlook.Utilities.RectangleColors();
			this.peoplePanel.BorderCorner = Priberex.Merced.Outlook.Utilities.RectangleCorner.All;
			this.peoplePanel.BorderSide = Priberex.Merced.Outlook.Utilities.RectangleSide.All;
			this.peoplePanel.BorderWidth = 1;
			this.peoplePanel.CornerRadius = 0;
			this.peoplePanel.CornerRadiusLeftBottom = 0;
			this.peoplePanel.CornerRadiusLeftTop = 0;
			this.peoplePanel.CornerRadiusRightBottom = 0;
			this.peoplePanel.CornerRadiusRightTop = 0;
			this.peoplePanel.DefaultSortedByProperty = null;
			this.peoplePanel.DisplayName = "People";
			this.peoplePanel.EmptyListHandling = Priberex.Merced.Outlook.Ui.Panels.ListItemsPanel.EmptyListHandlingOptions.ShowLabel;
			this.peoplePanel.EmptyListStatus = "There are no items in this list";
			this.peoplePanel.EnableCollapsing = false;
			this.peoplePanel.EnableCustomization = true;
			this.peoplePanel.EnableFeedback = false;
			this.peoplePanel.EnableGradient = true;
			this.peoplePanel.EnableHeader = true;
			this.peoplePanel.EnableItemBadge = false;
			this.peoplePanel.EnableItemIcons = true;
			this.peoplePanel.EnableItemState = false;
			this.peoplePanel.EnableMenu = true;
			this.peoplePanel.EnableMultiPaging = true;
			this.peoplePanel.EnablePopupPreviews = true;
			this.peoplePanel.EnableResizing = true;
			this.peoplePanel.EnableSubItemCountIndicator = false;
			this.peoplePanel.EnableSubSearch = true;
			this.peoplePanel.ExpandedForcedState = Priberex.Merced.Outlook.Ui.Panels.ItemsPanel.State.None;
			this.peoplePanel.ExpandedState = Priberex.Merced.Outlook.Ui.Panels.ItemsPanel.State.Normal;
			this.peoplePanel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.peoplePanel.HeaderPrefix = "People";
			this.peoplePanel.IncludeInMinimizedView = false;
			this.peoplePanel.ItemStyle = "ItemProperty";
			this.peoplePanel.LoadingListStatus = "Loading...";
			this.peoplePanel.Location = new System.Drawing.Point(0, 238);
			this.peoplePanel.Name = "peoplePanel";
			this.peoplePanel.NodeKind = Priberex.Merced.Core.NodeKind.Person;
			this.peoplePanel.OverrideKeyboardHandling = true;
			this.peoplePanel.RelationKind = Priberex.Merced.Outlook.Model.RelationKind.Related | Priberex.Merced.Outlook.Model.RelationKind.Direct | Priberex.Merced.Outlook.Model.RelationKind.Metadata;
			this.peoplePanel.RowSize = Priberex.Merced.Outlook.Ui.Panels.ListItemsPanel.ItemSize.DoubleLine;
			this.peoplePanel.ScaleImageSize = true;
			this.peoplePanel.SearchCriteria = "";
			this.peoplePanel.SeparateFromPreviousPanel = true;
			this.peoplePanel.ShowItemPreviews = false;
			this.peoplePanel.ShowRelevanceInfo = false;
			this.peoplePanel.Size = new System.Drawing.Size(247, 102);
			this.peoplePanel.SizeMode = Priberex.Merced.Outlook.Ui.Panels.DataPanel.PanelSizeMode.DynamicSnappable;
			this.peoplePanel.SortedByProperty = null;
			this.peoplePanel.StyleName = "ListItemsPanel";
			this.peoplePanel.TabIndex = 13;
			this.peoplePanel.View = null;
			// 
			// topicsPanel
			// 
			this.topicsPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.topicsPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(238)))), ((int)(((byte)(238)))));
			this.topicsPanel.BackColorBegin = System.Drawing.Color.Empty;
			this.topicsPanel.BackColorEnd = System.Drawing.Color.Empty;
			this.topicsPanel.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(238)))), ((int)(((byte)(238)))));
			this.topicsPanel.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(168)))), ((int)(((byte)(168)))), ((int)(((byte)(168)))));
			this.topicsPanel.BorderColors = new Priberex.Merced.Outlook.Utilities.RectangleColors();
			this.topicsPanel.BorderCorner = Priberex.Merced.Outlook.Utilities.RectangleCorner.All;
			this.topicsPanel.BorderSide = Priberex.Merced.Outlook.Utilities.RectangleSide.All;
			this.topicsPanel.BorderWidth = 1;
			this.topicsPanel.CornerRadius = 0;
			this.topicsPanel.CornerRadiusLeftBottom = 0;
			this.topicsPanel.CornerRadiusLeftTop = 0;
			this.topicsPanel.CornerRadiusRightBottom = 0;
			this.topicsPanel.CornerRadiusRightTop = 0;
			this.topicsPanel.DefaultSortedByProperty = null;
			this.topicsPanel.DisplayName = "Topics";
			this.topicsPanel.EmptyListHandling = Priberex.Merced.Outlook.Ui.Panels.ListItemsPanel.EmptyListHandlingOptions.ShowLabel;
			this.topicsPanel.EmptyListStatus = "There are no items in this list";
			this.topicsPanel.EnableCollapsing = false;
			this.topicsPanel.EnableCustomization = true;
			this.topicsPanel.EnableFeedback = false;
			this.topicsPanel.EnableGradient = true;
			this.topicsPanel.EnableHeader = true;
			this.topicsPanel.EnableItemBadge = false;
			this.topicsPanel.EnableItemIcons = true;
			this.topicsPanel.EnableItemState = false;
			this.topicsPanel.EnableMenu = true;
			this.topicsPanel.EnableMultiPaging = true;
			this.topicsPanel.EnablePopupPreviews = true;
			this.topicsPanel.EnableResizing = true;
			this.topicsPanel.EnableSubItemCountIndicator = false;
			this.topicsPanel.EnableSubSearch = true;
			this.topicsPanel.ExpandedForcedState = Priberex.Merced.Outlook.Ui.Panels.ItemsPanel.State.None;
			this.topicsPanel.ExpandedState = Priberex.Merced.Outlook.Ui.Panels.ItemsPanel.State.Normal;
			this.topicsPanel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.topicsPanel.HeaderPrefix = "Topics";
			this.topicsPanel.IncludeInMinimizedView = false;
			this.topicsPanel.ItemStyle = "ItemProperty";
			this.topicsPanel.LoadingListStatus = "Loading...";
			this.topicsPanel.Location = new System.Drawing.Point(0, 28);
			this.topicsPanel.Name = "topicsPanel";
			this.topicsPanel.NodeKind = Priberex.Merced.Core.NodeKind.Topic;
			this.topicsPanel.OverrideKeyboardHandling = true;
			this.topicsPanel.RelationKind = Priberex.Merced.Outlook.Model.RelationKind.Related | Priberex.Merced.Outlook.Model.RelationKind.Direct | Priberex.Merced.Outlook.Model.RelationKind.Metadata;
			this.topicsPanel.RowSize = Priberex.Merced.Outlook.Ui.Panels.ListItemsPanel.ItemSize.SingleLine;
			this.topicsPanel.ScaleImageSize = true;
			this.topicsPanel.SearchCriteria = "";
			this.topicsPanel.SeparateFromPreviousPanel = true;
			this.topicsPanel.ShowItemPreviews = false;
			this.topicsPanel.ShowRelevanceInfo = false;
			this.topicsPanel.Size = new System.Drawing.Size(247, 102);
			this.topicsPanel.SizeMode = Priberex.Merced.Outlook.Ui.Panels.DataPanel.PanelSizeMode.DynamicSnappable;
			this.topicsPanel.SortedByProperty = null;
			this.topicsPanel.StyleName = "ListItemsPanel";
			this.topicsPanel.TabIndex = 13;
			this.topicsPanel.View = null;
			// 
			// organizationsPanel
			// 
			this.organizationsPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.organizationsPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(238)))), ((int)(((byte)(238)))));
			this.organizationsPanel.BackColorBegin = System.Drawing.Color.Empty;
			this.organizationsPanel.BackColorEnd = System.Drawing.Color.Empty;
			this.organizationsPanel.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(238)))), ((int)(((byte)(238)))));
			this.organizationsPanel.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(168)))), ((int)(((byte)(168)))), ((int)(((byte)(168)))));
			this.organizationsPanel.BorderColors = new Priberex.Merced.Outlook.Utilities.RectangleColors();
			this.organizationsPanel.BorderCorner = Priberex.Merced.Outlook.Utilities.RectangleCorner.All;
			this.organizationsPanel.BorderSide = Priberex.Merced.Outlook.Utilities.RectangleSide.All;
			this.organizationsPanel.BorderWidth = 1;
			this.organizationsPanel.CornerRadius = 0;
			this.organizationsPanel.CornerRadiusLeftBottom = 0;
			this.organizationsPanel.CornerRadiusLeftTop = 0;
			this.organizationsPanel.CornerRadiusRightBottom = 0;
			this.organizationsPanel.CornerRadiusRightTop = 0;
			this.organizationsPanel.DefaultSortedByProperty = null;
			this.organizationsPanel.DisplayName = "Organizations";
			this.organizationsPanel.EmptyListHandling = Priberex.Merced.Outlook.Ui.Panels.ListItemsPanel.EmptyListHandlingOptions.ShowLabel;
			this.organizationsPanel.EmptyListStatus = "There are no items in this list";
			this.organizationsPanel.EnableCollapsing = false;
			this.organizationsPanel.EnableCustomization = true;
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
			this.organizationsPanel.EnableSubSearch = true;
			this.organizationsPanel.ExpandedForcedState = Priberex.Merced.Outlook.Ui.Panels.ItemsPanel.State.None;
			this.organizationsPanel.ExpandedState = Priberex.Merced.Outlook.Ui.Panels.ItemsPanel.State.Normal;
			this.organizationsPanel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.organizationsPanel.HeaderPrefix = "Organizations";
			this.organizationsPanel.IncludeInMinimizedView = false;
			this.organizationsPanel.ItemStyle = "ItemProperty";
			this.organizationsPanel.LoadingListStatus = "Loading...";
			this.organizationsPanel.Location = new System.Drawing.Point(0, 133);
			this.organizationsPanel.Name = "organizationsPanel";
			this.organizationsPanel.NodeKind = Priberex.Merced.Core.NodeKind.Organization;
			this.organizationsPanel.OverrideKeyboardHandling = true;
			this.organizationsPanel.RelationKind = Priberex.Merced.Outlook.Model.RelationKind.Related | Priberex.Merced.Outlook.Model.RelationKind.Direct | Priberex.Merced.Outlook.Model.RelationKind.Metadata;
			this.organizationsPanel.RowSize = Priberex.Merced.Outlook.Ui.Panels.ListItemsPanel.ItemSize.DoubleLine;
			this.organizationsPanel.ScaleImageSize = true;
			this.organizationsPanel.SearchCriteria = "";
			this.organizationsPanel.SeparateFromPreviousPanel = true;
			this.organizationsPanel.ShowItemPreviews = false;
			this.organizationsPanel.ShowRelevanceInfo = false;
			this.organizationsPanel.Size = new System.Drawing.Size(247, 102);
			this.organizationsPanel.SizeMode = Priberex.Merced.Outlook.Ui.Panels.DataPanel.PanelSizeMode.DynamicSnappable;
			this.organizationsPanel.SortedByProperty = null;
			this.organizationsPanel.StyleName = "ListItemsPanel";
			this.organizationsPanel.TabIndex = 13;
			this.organizationsPanel.View = null;
			// 
			// captionPanel
			// 
			this.captionPanel.BackColor = System.Drawing.Color.White;
			this.captionPanel.BackColorBegin = System.Drawing.Color.Empty;
			this.captionPanel.BackColorEnd = System.Drawing.Color.Empty;
			this.captionPanel.BaseColor = System.Drawing.Color.White;
			this.captionPanel.BorderColor = System.Drawing.Color.White;
			this.captionPanel.BorderColors = new Priberex.Merced.Outlook.Utilities.RectangleColors();
			this.captionPanel.BorderCorner = Priberex.Merced.Outlook.Utilities.RectangleCorner.All;
			this.captionPanel.BorderSide = Priberex.Merced.Outlook.Utilities.RectangleSide.All;
			this.captionPanel.BorderWidth = 0;
			this.captionPanel.Caption = "Dashboard";
			this.captionPanel.CornerRadius = 0;
			this.captionPanel.CornerRadiusLeftBottom = 0;
			this.captionPanel.CornerRadiusLeftTop = 0;
			this.captionPanel.CornerRadiusRightBottom = 0;
			this.captionPanel.CornerRadiusRightTop = 0;
			this.captionPanel.EnableGradient = true;
			this.captionPanel.Font = Priberex.Merced.Outlook.Ui.Assets.Assets.DefaultBoldFont;
			this.captionPanel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.captionPanel.IncludeInMinimizedView = false;
			this.captionPanel.Location = new System.Drawing.Point(5, 2);
			this.captionPanel.Name = "captionPanel";
			this.captionPanel.SeparateFromPreviousPanel = true;
			this.captionPanel.Size = new System.Drawing.Size(239, 23);
			this.captionPanel.SizeMode = Priberex.Merced.Outlook.Ui.Panels.DataPanel.PanelSizeMode.Fixed;
			this.captionPanel.StyleName = null;
			this.captionPanel.TabIndex = 15;
			this.captionPanel.View = null;
			// 
			// attachmentsPanel
			// 
			this.attachmentsPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.attachmentsPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(238)))), ((int)(((byte)(238)))));
			this.attachmentsPanel.BackColorBegin = System.Drawing.Color.Empty;
			this.attachmentsPanel.BackColorEnd = System.Drawing.Color.Empty;
			this.attachmentsPanel.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(238)))), ((int)(((byte)(238)))));
			this.attachmentsPanel.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(168)))), ((int)(((byte)(168)))), ((int)(((byte)(168)))));
			this.attachmentsPanel.BorderColors = new Priberex.Merced.Outlook.Utilities.RectangleColors();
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
			this.attachmentsPanel.EmptyListHandling = Priberex.Merced.Outlook.Ui.Panels.ListItemsPanel.EmptyListHandlingOptions.ShowLabel;
			this.attachmentsPanel.EmptyListStatus = "There are no items in this list";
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
			this.attachmentsPanel.ExpandedForcedState = Priberex.Merced.Outlook.Ui.Panels.ItemsPanel.State.None;
			this.attachmentsPanel.ExpandedState = Priberex.Merced.Outlook.Ui.Panels.ItemsPanel.State.Normal;
			this.attachmentsPanel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.attachmentsPanel.HeaderPrefix = "Attachments";
			this.attachmentsPanel.IncludeInMinimizedView = false;
			this.attachmentsPanel.ItemStyle = "ItemProperty";
			this.attachmentsPanel.LoadingListStatus = "Loading...";
			this.attachmentsPanel.Location = new System.Drawing.Point(0, 448);
			this.attachmentsPanel.Name = "attachmentsPanel";
			this.attachmentsPanel.NodeKind = Priberex.Merced.Core.NodeKind.EmailAttachment;
			this.attachmentsPanel.OverrideKeyboardHandling = true;
			this.attachmentsPanel.RelationKind = Priberex.Merced.Outlook.Model.RelationKind.Related | Priberex.Merced.Outlook.Model.RelationKind.Direct | Priberex.Merced.Outlook.Model.RelationKind.Metadata;
			this.attachmentsPanel.RowSize = Priberex.Merced.Outlook.Ui.Panels.ListItemsPanel.ItemSize.DoubleLine;
			this.attachmentsPanel.ScaleImageSize = true;
			this.attachmentsPanel.SearchCriteria = "";
			this.attachmentsPanel.SeparateFromPreviousPanel = true;
			this.attachmentsPanel.ShowItemPreviews = false;
			this.attachmentsPanel.ShowRelevanceInfo = false;
			this.attachmentsPanel.Size = new System.Drawing.Size(247, 102);
			this.attachmentsPanel.SizeMode = Priberex.Merced.Outlook.Ui.Panels.DataPanel.PanelSizeMode.DynamicSnappable;
			this.attachmentsPanel.SortedByProperty = null;
			this.attachmentsPanel.StyleName = "ListItemsPanel";
			this.attachmentsPanel.TabIndex = 20;
			this.attachmentsPanel.View = null;
			// 
			// extraItemsPanel
			// 
			this.extraItemsPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.extraItemsPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(238)))), ((int)(((byte)(238)))));
			this.extraItemsPanel.BackColorBegin = System.Drawing.Color.Empty;
			this.extraItemsPanel.BackColorEnd = System.Drawing.Color.Empty;
			this.extraItemsPanel.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(238)))), ((int)(((byte)(238)))));
			this.extraItemsPanel.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(168)))), ((int)(((byte)(168)))), ((int)(((byte)(168)))));
			this.extraItemsPanel.BorderColors = new Priberex.Merced.Outlook.Utilities.RectangleColors();
			this.extraItemsPanel.BorderCorner = Priberex.Merced.Outlook.Utilities.RectangleCorner.All;
			this.extraItemsPanel.BorderSide = Priberex.Merced.Outlook.Utilities.RectangleSide.All;
			this.extraItemsPanel.BorderWidth = 1;
			this.extraItemsPanel.CornerRadius = 0;
			this.extraItemsPanel.CornerRadiusLeftBottom = 0;
			this.extraItemsPanel.CornerRadiusLeftTop = 0;
			this.extraItemsPanel.CornerRadiusRightBottom = 0;
			this.extraItemsPanel.CornerRadiusRightTop = 0;
			this.extraItemsPanel.DefaultSortedByProperty = null;
			this.extraItemsPanel.DisplayName = "Extra items";
			this.extraItemsPanel.EmptyListHandling = Priberex.Merced.Outlook.Ui.Panels.ListItemsPanel.EmptyListHandlingOptions.ShowLabel;
			this.extraItemsPanel.EmptyListStatus = "There are no items in this list";
			this.extraItemsPanel.EnableCollapsing = false;
			this.extraItemsPanel.EnableCustomization = false;
			this.extraItemsPanel.EnableFeedback = false;
			this.extraItemsPanel.EnableGradient = true;
			this.extraItemsPanel.EnableHeader = true;
			this.extraItemsPanel.EnableItemBadge = false;
			this.extraItemsPanel.EnableItemIcons = true;
			this.extraItemsPanel.EnableItemState = false;
			this.extraItemsPanel.EnableMenu = true;
			this.extraItemsPanel.EnableMultiPaging = true;
			this.extraItemsPanel.EnablePopupPreviews = true;
			this.extraItemsPanel.EnableResizing = true;
			this.extraItemsPanel.EnableSubItemCountIndicator = false;
			this.extraItemsPanel.EnableSubSearch = false;
			this.extraItemsPanel.ExpandedForcedState = Priberex.Merced.Outlook.Ui.Panels.ItemsPanel.State.None;
			this.extraItemsPanel.ExpandedState = Priberex.Merced.Outlook.Ui.Panels.ItemsPanel.State.Normal;
			this.extraItemsPanel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.extraItemsPanel.HeaderPrefix = "Extra items";
			this.extraItemsPanel.IncludeInMinimizedView = false;
			this.extraItemsPanel.ItemStyle = "ItemProperty";
			this.extraItemsPanel.LoadingListStatus = "Loading...";
			this.extraItemsPanel.Location = new System.Drawing.Point(0, 553);
			this.extraItemsPanel.Name = "extraItemsPanel";
			this.extraItemsPanel.NodeKind = ((Priberex.Merced.Core.NodeKind)(472896L));
			this.extraItemsPanel.OverrideKeyboardHandling = false;
			this.extraItemsPanel.RelationKind = Priberex.Merced.Outlook.Model.RelationKind.Direct;
			this.extraItemsPanel.RowSize = Priberex.Merced.Outlook.Ui.Panels.ListItemsPanel.ItemSize.SingleLine;
			this.extraItemsPanel.ScaleImageSize = true;
			this.extraItemsPanel.SearchCriteria = "";
			this.extraItemsPanel.SeparateFromPreviousPanel = true;
			this.extraItemsPanel.ShowItemPreviews = false;
			this.extraItemsPanel.ShowRelevanceInfo = false;
			this.extraItemsPanel.Size = new System.Drawing.Size(247, 102);
			this.extraItemsPanel.SizeMode = Priberex.Merced.Outlook.Ui.Panels.DataPanel.PanelSizeMode.DynamicSnappable;
			this.extraItemsPanel.SortedByProperty = null;
			this.extraItemsPanel.StyleName = "ListItemsPanel";
			this.extraItemsPanel.TabIndex = 25;
			this.extraItemsPanel.View = null;
			// 
			// DashboardViewPanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.White;
			this.Controls.Add(this.attachmentsPanel);
			this.Controls.Add(this.captionPanel);
			this.Controls.Add(this.linksPanel);
			this.Controls.Add(this.peoplePanel);
			this.Controls.Add(this.organizationsPanel);
			this.Controls.Add(this.topicsPanel);
			this.Controls.Add(this.extraItemsPanel);
			this.Name = "DashboardViewPanel";
			this.ResumeLayout(false);

		}
		#endregion
	}
}
