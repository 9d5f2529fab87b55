/*
 * Shows one chosen Outlook item in a pull-down pad, with a cloud of related entities, and runs a
 * message search from the entities the user picks. SearchItem stores the current item, fills the
 * messages list or the attachments list with just that item, and opens the pad. The query cycle
 * then runs in order: PreInitializeData requests the data, InitializeData fills the cloud and runs
 * a first search, and UseData highlights entities. After that, each activation, deactivation or
 * addition in the cloud searches again with the hidden entities plus every activated item. The
 * pull tab toggles the pad open or closed, and every set of Height raises HeightChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ApplicationContext = Priberex.Merced.Outlook.Core.ApplicationContext;
using Priberex.Merced.Core;
using Priberex.Merced.Core.Query;
using Priberex.Merced.Outlook.Core;
using Priberex.Merced.Outlook.Model;
using Priberex.Merced.Outlook.Ui.Controls;
using Priberex.Merced.Outlook.Ui.Controls.Cloud;
using Priberex.Merced.Outlook.Ui.Panels;
using Priberex.Merced.Outlook.Ui.Views;
using Priberex.Merced.Outlook.Utilities;
using Priberex.Merced.Outlook.Ui.Assets;

namespace Priberex.Merced.Outlook.Ui.Core
{
    public class SearchPad : ViewPanel
    {
        /// <summary>
        /// True between OpenSearchPad and CloseSearchPad. While it is false, AdjustHeight leaves
        /// the height alone, so the pad stays at tab-strip height.
        /// </summary>
        internal Boolean Open { get; private set; }
        private PanelEx pullTabPanel;
        private PanelEx searchPadPanel;
        private MessagesPanel messagesPanel;
        private AttachmentsPanel attachmentsPanel;
        private CloudControl entityCloud;
        private ButtonEx pullTabButton;
        /// <summary>
        /// Created here rather than in InitializeComponent, then added to searchPadPanel by the
        /// constructor. GetSearchPadPanelHeight shows it only while there is no current item.
        /// </summary>
        private LabelEx searchPadHintLabel = new LabelEx();

        private Cloud Cloud { get; set; }
        private CloudController CloudController { get; set; }
        private IItemSuggestionProvider SuggestionProvider { get; set; }
        /// <summary>
        /// Ids of query nodes whose kind is not a search pad kind, so they never appear in the
        /// cloud. It is null until InitializeData has run its first search.
        /// </summary>
        private List<Identity> HiddenEntities { get; set; }

        private IContainer components;

		private string SearchPadHint = "Drag and drop your message here to find similar messages";
		private ContentAlignment SearchPadHintAlignment = ContentAlignment.MiddleCenter;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                // Must run before UninitializeEventHandlers, because -= only detaches the same
                // delegate instances that are still stored in the handler fields.
                UnsubscribeFromEvents();
                UninitializeEventHandlers();
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            pullTabPanel = new PanelEx();
            pullTabButton = new ButtonEx();
            searchPadPanel = new PanelEx();
            entityCloud = new CloudControl();
            attachmentsPanel = new AttachmentsPanel();
            messagesPanel = new MessagesPanel();
            pullTabPanel.SuspendLayout();
            searchPadPanel.SuspendLayout();
            SuspendLayout();
            // 
            // pullTabPanel
            // 
            pullTabPanel.BackColor = Color.Transparent;
            pullTabPanel.BackColorBegin = Color.Empty;
            pullTabPanel.BackColorEnd = Color.Empty;
            pullTabPanel.BaseColor = Color.Empty;
            pullTabPanel.BorderColor = Color.Empty;
            pullTabPanel.BorderCorner = RectangleCorner.All;
            pullTabPanel.BorderSide = RectangleSide.All;
            pullTabPanel.BorderWidth = 0;
            pullTabPanel.Controls.Add(pullTabButton);
            pullTabPanel.CornerRadius = 0;
            pullTabPanel.CornerRadiusLeftBottom = 0;
            pullTabPanel.CornerRadiusLeftTop = 0;
            pullTabPanel.CornerRadiusRightBottom = 0;
            pullTabPanel.CornerRadiusRightTop = 0;
            pullTabPanel.Dock = DockStyle.Bottom;
            pullTabPanel.EnableGradient = false;
            pullTabPanel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            pullTabPanel.Location = new Point(0, 159);
            pullTabPanel.Name = "pullTabPanel";
            pullTabPanel.Size = new Size(256, 7);
            pullTabPanel.StyleName = null;
            pullTabPanel.TabIndex = 2;
            // 
            // pullTabButton
            // 
            pullTabButton.Anchor = AnchorStyles.Top;
            pullTabButton.BackColor = Color.Transparent;
            pullTabButton.BackColorBegin = Color.Empty;
            pullTabButton.BackColorEnd = Color.Empty;
            pullTabButton.BackgroundImageLayout = ImageLayout.Stretch;
            pullTabButton.BaseColor = Color.Empty;
            pullTabButton.BorderColor = Color.Transparent;
            pullTabButton.BorderWidth = 0;
            pullTabButton.CornerRadius = 0;
            pullTabButton.Cursor = Cursors.Arrow;
            pullTabButton.Data = null;
            pullTabButton.DisplayName = null;
            pullTabButton.EnableGradient = false;
            pullTabButton.FlatAppearance.BorderColor = Color.FromArgb(171, 217, 233);
            pullTabButton.FlatStyle = FlatStyle.Flat;
            pullTabButton.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            pullTabButton.HoveredBorderColor = Color.Transparent;
            pullTabButton.HoveredBorderWidth = 0;
            pullTabButton.Location = new Point(102, 0);
            pullTabButton.Margin = new Padding(0);
            pullTabButton.Name = "pullTabButton";
            pullTabButton.Selected = false;
            pullTabButton.Size = new Size(52, 7);
            pullTabButton.StyleName = "NoBorderButton";
            pullTabButton.TabIndex = 3;
            pullTabButton.TabStop = false;
			pullTabButton.ToolTip = null;
            pullTabButton.UseVisualStyleBackColor = false;
            // 
            // searchPadPanel
            // 
            searchPadPanel.BackColor = Color.FromArgb(238, 238, 238);
            searchPadPanel.BackColorBegin = Color.Empty;
            searchPadPanel.BackColorEnd = Color.Empty;
            searchPadPanel.BaseColor = Color.Empty;
            searchPadPanel.BorderColor = Color.Empty;
            searchPadPanel.BorderCorner = RectangleCorner.Bottom;
            searchPadPanel.BorderSide = RectangleSide.BottomLeftRight;
            searchPadPanel.BorderWidth = 1;
            searchPadPanel.Controls.Add(entityCloud);
            searchPadPanel.Controls.Add(attachmentsPanel);
            searchPadPanel.Controls.Add(messagesPanel);
            searchPadPanel.CornerRadius = 0;
            searchPadPanel.CornerRadiusLeftBottom = 3;
            searchPadPanel.CornerRadiusLeftTop = 0;
            searchPadPanel.CornerRadiusRightBottom = 3;
            searchPadPanel.CornerRadiusRightTop = 0;
            searchPadPanel.Dock = DockStyle.Fill;
            searchPadPanel.EnableGradient = false;
            searchPadPanel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            searchPadPanel.Location = new Point(0, 0);
            searchPadPanel.Name = "searchPadPanel";
            searchPadPanel.Padding = new Padding(4);
            searchPadPanel.Size = new Size(256, 159);
            searchPadPanel.StyleName = "SearchPad";
            searchPadPanel.TabIndex = 1;
            // 
            // attachmentsPanel
            // 
            attachmentsPanel.Animating = false;
            attachmentsPanel.BackColor = Color.FromArgb(238, 238, 238);
            attachmentsPanel.BackColorBegin = Color.Empty;
            attachmentsPanel.BackColorEnd = Color.Empty;
            attachmentsPanel.BaseColor = Color.FromArgb(238, 238, 238);
            attachmentsPanel.BorderColor = Color.FromArgb(168, 168, 168);
            attachmentsPanel.BorderCorner = RectangleCorner.All;
            attachmentsPanel.BorderSide = RectangleSide.All;
            attachmentsPanel.BorderWidth = 1;
            attachmentsPanel.CornerRadius = 0;
            attachmentsPanel.CornerRadiusLeftBottom = 0;
            attachmentsPanel.CornerRadiusLeftTop = 0;
            attachmentsPanel.CornerRadiusRightBottom = 0;
            attachmentsPanel.CornerRadiusRightTop = 0;
            attachmentsPanel.DefaultSortedByProperty = null;
            attachmentsPanel.Direction = DirectionalListItemsPanel.ItemDirection.Mixed;
            attachmentsPanel.DisplayName = "Attachments";
            attachmentsPanel.Dock = DockStyle.Top;
            attachmentsPanel.EmptyListHandling = ListItemsPanel.EmptyListHandlingOptions.HidePanel;
            attachmentsPanel.EmptyListStatus = "There are no items in this list";
            attachmentsPanel.EnableCollapsing = false;
            attachmentsPanel.EnableFeedback = false;
            attachmentsPanel.EnableFiltering = false;
            attachmentsPanel.EnableGradient = false;
            attachmentsPanel.EnableHeader = false;
            attachmentsPanel.EnableItemBadge = false;
            attachmentsPanel.EnableItemIcons = true;
            attachmentsPanel.EnableItemState = false;
            attachmentsPanel.EnableMenu = false;
            attachmentsPanel.EnableMultiPaging = false;
            attachmentsPanel.EnablePopupPreviews = true;
            attachmentsPanel.EnableResizing = false;
            attachmentsPanel.EnableSubItemCountIndicator = false;
            attachmentsPanel.EnableSubSearch = false;
            attachmentsPanel.ExpandedForcedState = ItemsPanel.State.None;
            attachmentsPanel.ExpandedState = ItemsPanel.State.Normal;
            attachmentsPanel.FilterUnrelatedItems = false;
            attachmentsPanel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            attachmentsPanel.HeaderPrefix = "Attachments";
            attachmentsPanel.IncludeInMinimizedView = false;
            attachmentsPanel.ItemStyle = "ItemProperty";
            attachmentsPanel.LoadingListStatus = "Loading...";
            attachmentsPanel.Location = new Point(4, 42);
            attachmentsPanel.Name = "attachmentsPanel";
            attachmentsPanel.NodeKind = NodeKind.EmailAttachment;
            attachmentsPanel.OverrideKeyboardHandling = false;
            attachmentsPanel.RelationKind = RelationKind.Metadata | RelationKind.Direct | RelationKind.Related;
            attachmentsPanel.RowSize = ListItemsPanel.ItemSize.DoubleLine;
            attachmentsPanel.ScaleImageSize = true;
            attachmentsPanel.SearchCriteria = "";
            attachmentsPanel.SeparateFromPreviousPanel = true;
            attachmentsPanel.ShowItemPreviews = false;
            attachmentsPanel.ShowRelevanceInfo = false;
            attachmentsPanel.Size = new Size(248, 38);
            attachmentsPanel.SizeMode = DataPanel.PanelSizeMode.DynamicSnappable;
            attachmentsPanel.StyleName = "ListItemsPanel";
            attachmentsPanel.TabIndex = 4;
            attachmentsPanel.View = null;
            // 
            // messagesPanel
            // 
            messagesPanel.Animating = false;
            messagesPanel.BackColor = Color.FromArgb(238, 238, 238);
            messagesPanel.BackColorBegin = Color.Empty;
            messagesPanel.BackColorEnd = Color.Empty;
            messagesPanel.BaseColor = Color.FromArgb(238, 238, 238);
            messagesPanel.BorderColor = Color.FromArgb(168, 168, 168);
            messagesPanel.BorderCorner = RectangleCorner.All;
            messagesPanel.BorderSide = RectangleSide.All;
            messagesPanel.BorderWidth = 1;
            messagesPanel.CornerRadius = 0;
            messagesPanel.CornerRadiusLeftBottom = 0;
            messagesPanel.CornerRadiusLeftTop = 0;
            messagesPanel.CornerRadiusRightBottom = 0;
            messagesPanel.CornerRadiusRightTop = 0;
            messagesPanel.DisplayName = "Related messages";
            messagesPanel.Dock = DockStyle.Top;
            messagesPanel.EmptyListHandling = ListItemsPanel.EmptyListHandlingOptions.HidePanel;
            messagesPanel.EmptyListStatus = "There are no items in this list";
            messagesPanel.EnableCollapsing = false;
            messagesPanel.EnableFeedback = false;
            messagesPanel.EnableGradient = false;
            messagesPanel.EnableHeader = false;
            messagesPanel.EnableItemBadge = true;
            messagesPanel.EnableItemIcons = true;
            messagesPanel.EnableItemState = true;
            messagesPanel.EnableMenu = false;
            messagesPanel.EnableMultiPaging = false;
            messagesPanel.EnablePopupPreviews = true;
            messagesPanel.EnableResizing = false;
            messagesPanel.EnableSubItemCountIndicator = false;
            messagesPanel.EnableSubSearch = false;
            messagesPanel.ExpandedForcedState = ItemsPanel.State.None;
            messagesPanel.ExpandedState = ItemsPanel.State.Normal;
            messagesPanel.FilterUnrelatedItems = false;
            messagesPanel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            messagesPanel.HeaderPrefix = "Related messages";
            messagesPanel.HighlightOnHover = false;
            messagesPanel.IncludeInMinimizedView = false;
            messagesPanel.ItemStyle = "ItemProperty";
            messagesPanel.LoadingListStatus = "Loading...";
            messagesPanel.Location = new Point(4, 4);
            messagesPanel.Margin = new Padding(3, 3, 3, 4);
            messagesPanel.Name = "messagesPanel";
            messagesPanel.NodeKind = NodeKind.EmailMessage;
            messagesPanel.OverrideKeyboardHandling = false;
            messagesPanel.RelationKind = RelationKind.Metadata | RelationKind.Direct | RelationKind.Related;
            messagesPanel.RowSize = ListItemsPanel.ItemSize.DoubleLine;
            messagesPanel.ScaleImageSize = true;
            messagesPanel.SearchCriteria = "";
            messagesPanel.SeparateFromPreviousPanel = true;
            messagesPanel.ShowItemPreviews = false;
            messagesPanel.ShowRelevanceInfo = false;
            messagesPanel.Size = new Size(248, 38);
            messagesPanel.SizeMode = DataPanel.PanelSizeMode.DynamicSnappable;
            messagesPanel.SortedByProperty = null;
            messagesPanel.StyleName = "ListItemsPanel";
            messagesPanel.TabIndex = 3;
            messagesPanel.View = null;
            // 
            // entityCloud
            // 
            entityCloud.BackColor = Color.FromArgb(255, 255, 255);
            entityCloud.BackColorBegin = Color.Empty;
            entityCloud.BackColorEnd = Color.Empty;
            entityCloud.BaseColor = Color.Empty;
            entityCloud.BorderColor = Color.FromArgb(168, 168, 168);
            entityCloud.BorderCorner = RectangleCorner.All;
            entityCloud.BorderSide = RectangleSide.All;
            entityCloud.BorderWidth = 1;
            entityCloud.CloudController = null;
            entityCloud.CornerRadius = 0;
            entityCloud.CornerRadiusLeftBottom = 0;
            entityCloud.CornerRadiusLeftTop = 0;
            entityCloud.CornerRadiusRightBottom = 0;
            entityCloud.CornerRadiusRightTop = 0;
            entityCloud.Dock = DockStyle.Fill;
            entityCloud.EnableGradient = false;
            entityCloud.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            entityCloud.IncludeInMinimizedView = false;
            entityCloud.Location = new Point(4, 80);
            entityCloud.Margin = new Padding(3, 4, 3, 3);
            entityCloud.MaxLines = 4;
            entityCloud.Name = "entityCloud";
            entityCloud.Padding = new Padding(3, 2, 3, 4);
            entityCloud.ReadOnly = false;
            entityCloud.SeparateFromPreviousPanel = true;
            entityCloud.Size = new Size(248, 75);
            entityCloud.SizeMode = DataPanel.PanelSizeMode.DynamicSnappable;
            entityCloud.StyleName = "EntityCloud";
            entityCloud.TabIndex = 5;
            entityCloud.View = null;
            // 
            // SearchPad
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.FromArgb(51, 51, 51);
            Controls.Add(searchPadPanel);
            Controls.Add(pullTabPanel);
            Name = "SearchPad";
            Size = new Size(256, 166);
            StyleName = "SearchPad";
            pullTabPanel.ResumeLayout(false);
            searchPadPanel.ResumeLayout(false);
            ResumeLayout(false);
        }

        public SearchPad()
        {
            InitializeComponent();
            // The lists point back to this pad as their view, which InitializeComponent had left
            // null.
            attachmentsPanel.View = this;
            messagesPanel.View = this;
            // Must exist before InitializeCloud, which hands it to the CloudController.
            SuggestionProvider = new EntitySuggestionProvider(Context);
            CenterPullTab();
            pullTabButton.Width = (Int32)(pullTabButton.Width * StyleManager.HorizontalScalingFactor);
            SetPullTabDownImages();
            searchPadHintLabel.Text = SearchPadHint;
            searchPadHintLabel.TextAlign = SearchPadHintAlignment;
            searchPadHintLabel.WrapText = true;
            searchPadHintLabel.Dock = DockStyle.Fill;
            searchPadPanel.Controls.Add(searchPadHintLabel);
            InitializeCloud();
            // Handlers are built before subscribing. Otherwise += would attach null fields and no
            // click or cloud resize would ever be handled.
            InitializeEventHandlers();
            SubscribeToEvents();
        }

        private void CenterPullTab()
        {
            // With the designer sizes, (256 - 52) / 2 = 102, which matches the designer location.
            pullTabButton.Left = (pullTabPanel.Width - pullTabButton.Width) / 2;
        }

        private void SetPullTabDownImages()
        {
            pullTabButton.SetFrameImages(Assets.Assets.SearchPadPullTabDownNormal, Assets.Assets.SearchPadPullTabDownHovered, Assets.Assets.SearchPadPullTabDownPressed, Assets.Assets.SearchPadPullTabDownSelected);
        }

        private void SetPullTabUpImages()
        {
            pullTabButton.SetFrameImages(Assets.Assets.SearchPadPullTabUpNormal, Assets.Assets.SearchPadPullTabUpHovered, Assets.Assets.SearchPadPullTabUpPressed, Assets.Assets.SearchPadPullTabUpSelected);
        }

        #region Implementation of EventHandlers//SubscribeToEvents/UnsubscribeFromEvents

        /// <summary>
        /// Stored so that SubscribeToEvents and UnsubscribeFromEvents add and remove one and the
        /// same delegate instance.
        /// </summary>
        EventHandler _pullTabButtonClickHandler;
        CloudControl.CloudItemSizeChangedHandler _cloudItemSizeChangedHandler;

        private void InitializeEventHandlers()
        {
            _pullTabButtonClickHandler = GenericUtilities.EventHandler<Object, EventArgs>(OnPullTabButtonClick).Invoke;
            _cloudItemSizeChangedHandler = GenericUtilities.EventHandler(OnCloudItemSizedChanged).Invoke;
        }

        private void UninitializeEventHandlers()
        {
            _pullTabButtonClickHandler = null;
            _cloudItemSizeChangedHandler = null;
        }

        private void SubscribeToEvents()
        {
            pullTabButton.Click += _pullTabButtonClickHandler;
            entityCloud.CloudItemSizedChanged += _cloudItemSizeChangedHandler;
        }

        private void UnsubscribeFromEvents()
        {
            pullTabButton.Click -= _pullTabButtonClickHandler;
            entityCloud.CloudItemSizedChanged -= _cloudItemSizeChangedHandler;
        }

        private void OnCloudItemSizedChanged()
        {
            AdjustHeight();
        }

        private void OnPullTabButtonClick(Object sender, EventArgs e)
        {
            // The tab toggles the pad: a click closes it when open and opens it when closed.
            if (Open)
            {
                CloseSearchPad();
                return;
            }

            OpenSearchPad();
        }

        #endregion

        public event EventHandler HeightChanged;

        public void OpenSearchPad()
        {
            // Set before AdjustHeight, which returns early while the pad is closed.
            Open = true;
            SetPullTabUpImages();
            searchPadPanel.Show();
            AdjustHeight();
            Refresh();
        }

        internal void AdjustHeight()
        {
            if (!Open)
            {
                return;
            }

            // The total is the tab strip plus the content. For example, with no item the height is
            // 7 + 100 = 107 at designer sizes.
            Height = pullTabPanel.Height + GetSearchPadPanelHeight();
        }

        private Int32 GetSearchPadPanelHeight()
        {
            // With no item both lists are hidden and the hint is raised above the cloud.
            // HintHeight is returned instead of a measured height.
            if (CurrentItem == null)
            {
                attachmentsPanel.Hide();
                messagesPanel.Hide();
                searchPadHintLabel.BringToFront();
                searchPadHintLabel.Show();
                return HintHeight;
            }

            searchPadHintLabel.Hide();

            Int32 panelHeight = 0;
            // Padding of 4 on each side gives Vertical = 8. The cloud's height is capped at
            // MaxCloudSpace, and at most one list's height is added.
            panelHeight += searchPadPanel.Padding.Vertical;
            panelHeight += entityCloud.CalculateHeight(MaxCloudSpace);
            panelHeight += VisibleItemsPanelHeight;

            return panelHeight;
        }

        public void CloseSearchPad()
        {
            Open = false;
            SetPullTabDownImages();
            searchPadPanel.Hide();
            // A closed pad keeps only the pull-tab strip visible.
            Height = pullTabPanel.Height;
            Refresh();
        }

        public override void ApplyStyle()
        {
            base.ApplyStyle();
            searchPadPanel.StyleName = StyleName;
        }

        public override void ClearControl()
        {
            base.ClearControl();
            attachmentsPanel.ClearControl();
            messagesPanel.ClearControl();
            entityCloud.ClearControl();
        }

        #region Implementation of cloud

        private void InitializeCloud()
        {
            Cloud = new Cloud();
            // Any of the three cloud changes starts a fresh search over the whole activated set,
            // not just the item that changed.
            Cloud.ItemActivated += OnItemActivated;
            Cloud.ItemDeactivated += OnItemDeactivated;
            Cloud.ItemAdded += OnItemAdded;
            // The controller ties the cloud model to the visible control. The control is then
            // given it so user actions reach the model.
            CloudController = new CloudController(Cloud, entityCloud, SuggestionProvider);
            entityCloud.CloudController = CloudController;
        }

        private void OnItemActivated(ICloudItem item)
        {
            SearchEntities(GetEntities(Cloud.ActivatedItems));
        }

        private void OnItemDeactivated(ICloudItem item)
        {
            SearchEntities(GetEntities(Cloud.ActivatedItems));
        }

        private void OnItemAdded(ICloudItem item)
        {
			SearchEntities(GetEntities(Cloud.ActivatedItems));
        }

        private static IEnumerable<Identity> GetEntities(IEnumerable<ICloudItem> items)
        {
            // Lazy: each cloud item id is parsed into an Identity only when the result is
            // enumerated.
            return items.Select(GetTheIdentity);
        }

        private static IEnumerable<Identity> GetEntities(NodeEnumerator nodeEnumerator)
        {
            return nodeEnumerator.Nodes.Select(node => node.Id);
        }

        private static Identity GetTheIdentity(ICloudItem cloudItem)
        {
            // Cloud item ids are Identity strings, so parsing rebuilds the node id.
            return Identity.FromString(cloudItem.CloudItemId);
        }

        private void SearchEntities(IEnumerable<Identity> entityIds)
        {
            // Once hidden entities are known, they go first and the given ids follow. For example,
            // hidden [A] with activated [B, C] searches [A, B, C]. CurrentItem must not be null,
            // because its node id is read.
            if (HiddenEntities != null)
            {
                List<Identity> entities = new List<Identity>();
                foreach (Identity entity in HiddenEntities)
                {
                    entities.Add(entity);
                }

                foreach(Identity entityId in entityIds)
                {
                    entities.Add(entityId);
                }
                SideBarController.SearchMessageByEntities(CurrentItem.Node.Id.ToString(), entities);
                return;
            }
            SideBarController.SearchMessageByEntities(CurrentItem.Node.Id.ToString(), entityIds);
        }

        #endregion

        public void SearchItem(Item item)
        {
            // Stored even when null, so a null item clears the current item without touching the
            // lists or opening the pad.
            CurrentItem = item;
            if(item == null)
            {
                return;
            }
            // Both lists are emptied and hidden first so nothing from the previous item remains.
            // Only the list that matches the item's type is then filled and sized to its minimum
            // height.
            attachmentsPanel.ClearControl();
            attachmentsPanel.Hide();
            messagesPanel.ClearControl();
            messagesPanel.Hide();

            if (item is AttachmentItem)
            {
                attachmentsPanel.InitializeItems(new List<Item> { item });
                attachmentsPanel.Height = attachmentsPanel.CalculateMinimumHeight();
            }
            else if (item is MessageItem)
            {
                messagesPanel.InitializeItems(new List<Item> { item });
                messagesPanel.Height = messagesPanel.CalculateMinimumHeight();
            }
            else
            {
                // Thrown before OpenSearchPad, so an unsupported item leaves the pad emptied but
                // not reopened.
                throw new NotImplementedException(String.Format("SearchPad does not support item type {0}", item.GetType()));
            }

            OpenSearchPad();
        }

        #region Implementation of PreInitializeData/InitializeData/UseData

        public override void PreInitializeData(AsyncQueryState state)
        {
            QueryState = state;
            // GetCurrentOrderBySettings returns null, so no ordering is passed with the request.
            QueryState.RequestAllData(GetCurrentOrderBySettings());
        }

        private IEnumerable<OrderBySettings> GetCurrentOrderBySettings()
        {
            return null;
        }

        private AsyncQueryState QueryState { get; set; }

        public override void InitializeData(NodeEnumerator nodeEnumerator)
        {
            // The cloud is filled first. HiddenEntities is cleared so the first search uses every
            // node id without any ids left over from a previous item. Only then are the hidden ids
            // kept for later cloud-driven searches.
            DisplayEntities(GetDisplayEntities(nodeEnumerator));
            HiddenEntities = null;
            SearchEntities(GetEntities(nodeEnumerator));
            HiddenEntities = GetHiddenEntities(nodeEnumerator);
        }

        private static List<Identity> GetHiddenEntities(NodeEnumerator nodeEnumerator)
        {
            List<Identity> cloudEntities = new List<Identity>();
            foreach (INode node in nodeEnumerator.Nodes)
            {
                if (!IsDisplayNode(node))
                {
                    cloudEntities.Add(node.Id);
                }
            }
            return cloudEntities;
        }

        private static IEnumerable<INode> GetDisplayEntities(NodeEnumerator nodeEnumerator)
        {
            foreach (INode node in nodeEnumerator.Nodes)
            {
                if (IsDisplayNode(node))
                {
                    yield return node;
                }
            }
        }

        private static Boolean IsDisplayNode(INode node)
        {
            // A flags test: a node counts as displayable if its kind shares any bit with the
            // search pad kinds.
            return (node.Kind & OutlookSideBarController.SearchPadNodeKinds) > 0;
        }

        private void DisplayEntities(IEnumerable<INode> nodes)
        {
            // Off the UI thread, the same method is re-run through UiUtilities.Invoke and this
            // call returns.
            if (InvokeRequired)
            {
                Action action = () => DisplayEntities(nodes);
                UiUtilities.Invoke(action);
                return;
            }

            CloudController.Display(GetCloudItems(nodes));
            // Mono unmaps a control sized to nothing and maps it again only at a new size. The pad
            // opened with the emptied cloud, sized to nothing; a late report of the size the cloud
            // had while the pad was closed can make its size now no change, and the strip stays
            // blank. A height set here has the layout size it anew.
            entityCloud.Height = 0;
            AdjustHeight();
        }

        public override void UseData(NodeEnumerator nodeEnumerator)
        {
            HighlightEntities(nodeEnumerator);
        }

        private void HighlightEntities(NodeEnumerator nodeEnumerator)
        {
            if (InvokeRequired)
            {
                // Highlighting runs on the UI thread, just as DisplayEntities does.
                Action action = () => CloudController.Highlight(GetCloudItems(nodeEnumerator));
                UiUtilities.Invoke(action);
                return;
            }

            CloudController.Highlight(GetCloudItems(nodeEnumerator));
        }

        internal static IEnumerable<ICloudItem> GetCloudItems(NodeEnumerator nodeEnumerator)
        {
            return GetCloudItems(nodeEnumerator.Nodes);
        }

        internal static IEnumerable<ICloudItem> GetCloudItems(IEnumerable<INode> nodes)
        {
            return nodes.Select(ItemFactory.CreateItemFromNode);
        }

        #endregion

        /// <summary>
        /// Declared with new, so HeightChanged fires only when Height is set through a SearchPad
        /// reference. It fires on every set, even if the value is unchanged.
        /// </summary>
        public new Int32 Height
        {
            get
            {
                return base.Height;
            }
            set
            {
                base.Height = value;
                if (HeightChanged != null)
                {
                    HeightChanged(this, EventArgs.Empty);
                }
            }
        }

        public Int32 MaxCloudSpace
        {
            get
            {
                // With the designer's MaxLines of 4, the cloud can take four lines' worth of
                // height at most.
                return entityCloud.LineHeight * entityCloud.MaxLines;
            }
        }

        private Int32 VisibleItemsPanelHeight
        {
            get
            {
                // Messages are checked first. SearchItem fills only one list per item, so at most
                // one of the two is expected to be visible.
                if (messagesPanel.Visible)
                {
                    return messagesPanel.Height;
                }

                if (attachmentsPanel.Visible)
                {
                    return attachmentsPanel.Height;
                }

                return 0;
            }
        }

        /// <summary>
        /// One shared empty list. Highlighting with it passes no items, which removes any current
        /// highlight.
        /// </summary>
        private static readonly List<ICloudItem> EmptyCloudItemList = new List<ICloudItem>();

        public void UnHighlightEntities()
        {
            CloudController.Highlight(EmptyCloudItemList);
        }

        public Int32 HintHeight
        {
            get
            {
                // A fixed height used for the hint whenever no item is selected.
                return 100;
            }
        }

        #region entity find/suggestion provider

        /// <summary>
        /// Supplies cloud suggestions by running an asynchronous exchanged-entity search over the
        /// search pad node kinds for the typed text.
        /// </summary>
        private class EntitySuggestionProvider : IItemSuggestionProvider
        {
            public EntitySuggestionProvider(ApplicationContext context)
            {
                Context = context;
            }

            public void ProvideSuggestions(String text, Action<IEnumerable<ICloudItem>> callback)
            {
                // Only the latest callback is kept on the instance, and the completion handler
                // hands results to whichever callback is stored when it runs.
                Callback = callback;
				AsyncQueryState state = new AsyncQueryState(String.Empty, OutlookSideBarController.SearchPadNodeKinds, RelationKind.Direct, OutlookSideBarController.ResultsTarget.SearchPad, text);

                // Unlimited paging returns every match. The state object travels with the
                // asynchronous call to SearchExchangedEntitiesCallback.
                Context.QueryService.BeginSearchExchangedEntities(OutlookSideBarController.SearchPadNodeKinds, text, null, PagingSettings.Unlimited, null, SearchExchangedEntitiesCallback, state);
            }

            private void SearchExchangedEntitiesCallback(IAsyncResult ar)
            {
                IEnumerable<INode> nodes = Context.QueryService.EndSearchExchangedEntities(ar);
                // The found nodes are turned into cloud items through the same factory the pad
                // uses for its own cloud.
                Callback.Invoke(GetCloudItems(new NodeEnumerator(nodes)));   
            }

            public ApplicationContext Context { get; set; }
            public Action<IEnumerable<ICloudItem>> Callback { get; set; }
        }

        #endregion
    }
}
