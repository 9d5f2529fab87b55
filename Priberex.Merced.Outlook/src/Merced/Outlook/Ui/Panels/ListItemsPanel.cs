/*
 * Shows a list of items inside a ListViewEx hosted by a ListViewPanel, with optional grouping,
 * sorting, a sub-search bar, multi-page loading and hover previews. Loaded items all go into
 * _allItems and are subscribed for updates. GenerateItemsToAdd filters and sorts that master list,
 * and UpdateListContent rebuilds the view from the result, keeping lookups by node id in _items
 * and _listViewItems. Changing the grouping or sort property either reloads from the server, when
 * more pages exist, or rebuilds the view from what is already held. UpdateControl then refreshes
 * the header count, paging, menu check marks, search bar, status label and visibility, and the
 * height methods snap the panel to whole rows. Two timers shape the mouse handling: one delays the
 * popup preview, and the other holds a single click for the system double-click time so that a
 * double click can launch instead.
 */
namespace Priberex.Merced.Outlook.Ui.Panels {
    #region Using Directives

    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using Outlook.Core;

    using Priberex.Merced.Core;
    using Priberex.Merced.Outlook.Ui.Controls;
    using Priberex.Merced.Outlook.Ui.Assets;
    using Priberex.Merced.Outlook.Ui.Core;
    using Priberex.Merced.Outlook.Ui.Views;
    using Priberex.Merced.Outlook.Utilities;

    using Merced = Priberex.Merced.Outlook.Model;
    using Properties = Priberex.Merced.Outlook.Properties;

    using Priberex.Merced.Core.Query;

    #endregion

    /// <summary>
    /// Implements ISearchBarController so that panelSearch, whose Controller is set to this panel,
    /// can call back into Search and Host. Implements IAnimatable so that an AnimationsPanel can
    /// move and resize it. The constructor is protected, so the panel is only created through
    /// subclasses, which supply items and may override the filter, item creation and image hooks.
    /// </summary>
    public class ListItemsPanel : ItemsPanel, ISearchBarController, IAnimatable {
        /// <summary>
        /// Hover delay in milliseconds before the preview popup opens. The constructor assigns it
        /// to _showPopupTimer.
        /// </summary>
        private const int ShowPopupTimerInterval = 150;

        /// <summary>
        /// Appended by UpdateHeader when every item is loaded, so a prefix "Files" with 12 rows
        /// becomes "Files (12)".
        /// </summary>
        private const string HeaderSuffix = " ({0})";

        /// <summary>
        /// Appended by UpdateHeader when HasMoreData is true: 20 rows out of 57 on the server gives
        /// "Files (20 of 57)".
        /// </summary>
        private const string MultiPageHeaderSuffix = " ({0} of {1})";

        private const string LoadingStatusDefault = "Loading...";

        /// <summary>
        /// Default for EmptyListStatus. It is only shown when EmptyListHandling is ShowLabel and
        /// loading has finished with no items.
        /// </summary>
        private const string EmptyStatusDefault = "There are no items in this list";

        /// <summary>
        /// Shown by UpdateStatusLabel whenever CurrentException is set, ahead of the loading and
        /// empty messages.
        /// </summary>
        private const string ErrorStatus = "This information is currently unavailable. Please try again later.";

        private const EmptyListHandlingOptions EmptyListHandlingDefault = EmptyListHandlingOptions.ShowEmptyPanel;

        #region Menu items

        /// <summary>
        /// Menu text for each perspective; a perspective whose display name is Sender gives "Group
        /// by Sender".
        /// </summary>
        private const string PerspectiveMenuItemFormat = "Group by {0}";

        /// <summary>
        /// Menu text for each sortable property, for example "Sort by Date".
        /// </summary>
        private const string SortMenuItemFormat = "Sort by {0}";

        #endregion

        #region Image list indexes

        /// <summary>
        /// The six state image indexes form pairs, a normal and a hovered (preview) variant for
        /// each feedback status: none, positive and negative. UpdateListItemStatus picks one of
        /// them.
        /// </summary>
        private const int ImageNormal = 0;

        private const int ImagePreview = 1;

        private const int ImageNormalPositive = 2;

        private const int ImagePreviewPositive = 3;

        private const int ImageNormalNegative = 4;

        private const int ImagePreviewNegative = 5;

        #endregion
        
        /// <summary>
        /// UpdateSize forces every property column to this width, whatever width was passed to
        /// AddProperty.
        /// </summary>
        private const int PropertyColumnWidth = 70;

        /// <summary>
        /// Image size of iconImageList, which is used for single-line rows or when ScaleImageSize
        /// is off.
        /// </summary>
        public static readonly Size ImageListIconSize = new Size(16, 16);

        /// <summary>
        /// Image size of previewImageList, which is used only for double-line rows with
        /// ScaleImageSize on.
        /// </summary>
        public static readonly Size PreviewImageListIconSize = new Size(24, 24);

        #region Constants

        /// <summary>
        /// Controls what an empty list looks like. ShowEmptyPanel keeps the panel visible with no
        /// message. ShowLabel also shows EmptyListStatus once loading has finished. HidePanel hides
        /// the panel, or its animator, while _allItems is empty.
        /// </summary>
        public enum EmptyListHandlingOptions {
            ShowEmptyPanel = 0,

            ShowLabel = 1,

            HidePanel = 2
        }

        /// <summary>
        /// Row layout. SingleLine maps to SingleLineHeight and small icons; DoubleLine maps to
        /// DoubleLineHeight and the item's preview image.
        /// </summary>
        public enum ItemSize {
            SingleLine = 0,

            DoubleLine = 1
        } ;

        #endregion

        #region Static Fields

        /// <summary>
        /// These static readonly values are only fallbacks. The static constructor replaces each
        /// one with the value from the ListItemsPanel style, when one is defined.
        /// </summary>
        private static readonly int SingleLineHeight = 18;

        private static readonly int DoubleLineHeight = 30;

        private static readonly int PaddingTop = 0;

        private static readonly int PaddingBottom = 1;

        private static readonly int ColumnWidthMargin = 4;

        private static readonly int ContentMargin = 1;

        private static readonly int ContentMarginWithSearch = 0;

        /// <summary>
        /// Content height used by CalculateMinimumHeight while _items is empty, so an empty
        /// expanded panel still has room for the status label.
        /// </summary>
        private static readonly int MinimumExpandedEmptyHeight = 28;

        /// <summary>
        /// Initial value for each instance's MinimumNumberOfVisibleItems, which sets the minimum
        /// height in rows.
        /// </summary>
        private static readonly int MinimumNumberOfVisibleItemsDefault = 1;

        // The x-offset from the right side of the preview item where the pointer will be located in both "left" and "right" modes.
        private static readonly int PreviewPointerOffset = 8;

        /// <summary>
        /// Header text offsets, scaled to the display. UpdateSearchBar uses the wider one while the
        /// search toggle button is shown at the left of the header. The static constructor does not
        /// override them.
        /// </summary>
        private static readonly int HeaderOffset = (int) (6 * StyleManager.HorizontalScalingFactor);

        private static readonly int HeaderOffsetWithSearch = (int) (22 * StyleManager.HorizontalScalingFactor);

        /// <summary>
        /// Height used by CalculateMaximumHeight when the panel is Maximized, before padding and
        /// borders are added.
        /// </summary>
        private const int MaximumExpandedEmptyHeight = 2048;

        /// <summary>
        /// Font shared by every ListItemsPanel. It is resolved once from the style, using the first
        /// panel's list font as the fallback, and then reused.
        /// </summary>
        private static Font __defaultFont;

        #endregion

        #region Instance Fields

        private EmptyListHandlingOptions _emptyListHandling = EmptyListHandlingOptions.ShowEmptyPanel;

        private string _emptyListStatus = EmptyStatusDefault;

        private string _loadingListStatus = LoadingStatusDefault;

        /// <summary>
        /// When true, UpdateListItemText puts the node's rank value in front of each item's text.
        /// </summary>
        private bool _showRelevance = false;

        private ItemSize _itemSize = ItemSize.SingleLine;

        /// <summary>
        /// Start of the header text; UpdateHeader appends the item count to it.
        /// </summary>
        private string _headerPrefix = string.Empty;

        /// <summary>
        /// Combined with RowSize in ItemItemList-style selection: preview-sized images are used
        /// only when this is true and rows are double-line.
        /// </summary>
        private bool _scaleImageSize = true;

        private bool _enableItemIcons = false;

        private bool _enableItemState = false;

        /// <summary>
        /// Decides whether the search toggle button is shown. _subSearchActive decides whether the
        /// search bar itself is open.
        /// </summary>
        private bool _enableSubSearch = false;

        private bool _subSearchActive = false;

        /// <summary>
        /// Paging counts taken from an IPagingEnumerable in OnInitializeItems. HasMoreData compares
        /// the two, and ClearControl resets both to zero.
        /// </summary>
        private int _pageItemCount;

        private int _totalItemCount;

        private int _minimumNumberOfVisibleItems = MinimumNumberOfVisibleItemsDefault;

        /// <summary>
        /// Node-id key to Merced.Item for items currently in the view. AddItemToList uses it to
        /// reject duplicates, and GenerateItemsToAdd clears it before each rebuild.
        /// </summary>
        private readonly Hashtable _items = new Hashtable();

        /// <summary>
        /// Same key to the ListViewItemEx shown for it. OnItemUpdated and UpdateItemImage use it to
        /// find the row to refresh.
        /// </summary>
        private readonly Hashtable _listViewItems = new Hashtable();

        /// <summary>
        /// Source image hash code to index in the active image list, so one Image instance is
        /// scaled and added only once.
        /// </summary>
        private readonly Hashtable _imageIndexes = new Hashtable();

        private readonly Hashtable _stateImageIndexes = new Hashtable();

        /// <summary>
        /// Every item loaded, including those that PassFilter rejects. Each one is subscribed to
        /// ItemUpdated until ClearControl unsubscribes it, and IsEmpty is judged from this list.
        /// </summary>
        private readonly List<Merced.Item> _allItems = new List<Merced.Item>();

        /// <summary>
        /// One entry per extra column. Entry n is drawn in column n + 1, because column 0 holds the
        /// item name.
        /// </summary>
        private readonly List<Merced.ItemPropertyDisplay> _itemProperties =
            new List<Merced.ItemPropertyDisplay>();

        /// <summary>
        /// Properties offered in the menu as groupings. They must be added before Load, which is
        /// when the menu buttons are built.
        /// </summary>
        private readonly List<Merced.ItemProperty> _itemPerspectives =
            new List<Merced.ItemProperty>();

        private readonly List<Merced.ItemProperty> _sortableProperties =
            new List<Merced.ItemProperty>();

        /// <summary>
        /// Empty means the items are not grouped; GetOrCreateGroup then returns null groups.
        /// </summary>
        private Merced.ItemProperty _currentPerspective =
            Merced.ItemProperty.Empty;

        // Buttons added for perspectives. This allows us to update radio buttons 
        private readonly List<ToolStripMenuItem> _perspectiveButtons =
            new List<ToolStripMenuItem>();

        // Buttons added for sortable properties. This allows us to update radio buttons 
        private readonly List<ToolStripMenuItem> _sortButtons =
            new List<ToolStripMenuItem>();

        /// <summary>
        /// Created lazily, at most once, by AddRemovePerspectiveIfNeeded. It stays null when no
        /// perspectives are registered.
        /// </summary>
        private ToolStripMenuItem _removePerspectiveButton;

        private ToolStripMenuItem _removeSortingButton;

        /// <summary>
        /// Null or empty means that EffectiveSortedByProperty falls back to
        /// DefaultSortedByProperty.
        /// </summary>
        private Priberex.Merced.Outlook.Model.ItemProperty _sortedByProperty;

        /// <summary>
        /// Timer to implement hover delay for preview item display.
        /// </summary>
        private readonly Timer _showPopupTimer = new Timer();

        /// <summary>
        /// Timer to implement hover delay for item single clicks
        /// </summary>
        private readonly Timer _singleClickTimer = new Timer();

        /// <summary>
        /// The wrapped delegates are stored in these fields so that UnsubscribeFromEvents can
        /// remove exactly the instances that were added.
        /// </summary>
        private EventDispatcher.ItemPreviewHiddenHandler _itemPreviewHiddenHandler;

        private EventHandler _showPopupTimerHandler;

        private EventHandler _singleClickTimerHandler;

        private EventHandler _sizeChangedHandler;

        private EventHandler _loadHandler;

        private EventHandler _buttonSearchHandler;

        private EventHandler _moreInfoHandler;

        private EventHandler _mouseLeaveHandler;

        private ListViewPanel.DiveInHandler _diveInHandler;

        private MouseEventHandler _mouseMoveHandler;

        private MouseEventHandler _doubleClickHandler;

        private MouseEventHandler _mouseClickHandler;

        /// <summary>
        /// Row currently drawn with the hovered state image because its preview is showing.
        /// </summary>
        private ListViewItemEx _currentlyPreviewingItem;

        /// <summary>
        /// Row under the mouse at the last move, or null. PreviewItemInternal compares against it
        /// to drop a preview once the pointer has moved away.
        /// </summary>
        private ListViewItemEx _currentlyHighlightedItem;

        /// <summary>
        /// Row waiting for the hover timer. Highlighting or unhighlighting clears it.
        /// </summary>
        private ListViewItemEx _itemToPreview;

        /// <summary>
        /// Click held back until the double-click time passes. A double click or the timer firing
        /// clears it.
        /// </summary>
        private SingleClickState _singleClickState;

        private AnimationsPanel _animator;

        #endregion

        #region Constructor and initialization.

        /// <summary>
        /// Reads style overrides for the layout constants. Only the two row heights are scaled by
        /// the vertical DPI factor; the paddings and margins are used as given.
        /// </summary>
        static ListItemsPanel() {
            SingleLineHeight = (int) (StyleManager.GetInt("ListItemsPanel", "SingleLineHeight", SingleLineHeight) * StyleManager.VerticalScalingFactor);
            DoubleLineHeight = (int) (StyleManager.GetInt("ListItemsPanel", "DoubleLineHeight", DoubleLineHeight) * StyleManager.VerticalScalingFactor);
            PaddingTop = StyleManager.GetInt("ListItemsPanel", "PaddingTop", PaddingTop);
            PaddingBottom = StyleManager.GetInt("ListItemsPanel", "PaddingBottom", PaddingBottom);
            ColumnWidthMargin = StyleManager.GetInt("ListItemsPanel", "ColumnWidthMargin", ColumnWidthMargin);
            ContentMargin = StyleManager.GetInt("ListItemsPanel", "ContentMargin", ContentMargin);
            ContentMarginWithSearch = StyleManager.GetInt("ListItemsPanel", "ContentMarginWithSearch", ContentMarginWithSearch);
            MinimumExpandedEmptyHeight = StyleManager.GetInt("ListItemsPanel", "MinimumExpandedEmptyHeight", MinimumExpandedEmptyHeight);
            MinimumNumberOfVisibleItemsDefault = StyleManager.GetInt("ListItemsPanel", "MinimumNumberOfVisibleItemsDefault", MinimumNumberOfVisibleItemsDefault);
            PreviewPointerOffset = StyleManager.GetInt("ListItemsPanel", "PreviewPointerOffset", PreviewPointerOffset);
        }

        /// <summary>
        /// InitializeComponent must run first so that the list view and search bar exist. The
        /// "Name" column becomes column 0, so columns added later by AddProperty start at index 1,
        /// which UpdateSize relies on. Events are wired last; if Context is still null here, the
        /// ItemPreviewHidden subscription is skipped.
        /// </summary>
        protected ListItemsPanel() {
            FilterUnrelatedItems = false;
            EnableFeedback = false;

            InitializeComponent();

            ListView.Columns.Add("Name");

            SetContent(listViewHolder);
            listViewHolder.Dock = DockStyle.Fill;
            panelSearch.Controller = this;
            panelSearch.ApplyStyle();

            SizeMode = PanelSizeMode.DynamicSnappable;
            // _enablePopupPreviews is initialised to true before this body runs, so hover
            // highlighting starts enabled.
            ListView.HighlightHoveredImage = EnablePopupPreviews;
            this._showPopupTimer.Interval = ShowPopupTimerInterval;

            UpdateHeader();
            UpdatePaging();
            UpdatePerspectiveButtons();
            UpdateSortingButtons();
            UpdateSearchBar();
            UpdateSize();

            SubscribeToEvents();
        }

        /// <summary>
        /// Returns without changing anything when no style is registered under StyleName. Borders
        /// or a shadow change the insets, so in that case the child controls are laid out again.
        /// </summary>
        public override void ApplyStyle() {
            if (!StyleManager.HasStyle(StyleName)) return;

            base.ApplyStyle();

            if (Background.EnableBorder || Background.HasShadow) {
                UpdateDimensions();
            }

            if (ListView != null) {
                ListView.BackColor = StyleManager.GetColor(ItemStyle, "BackColor", ListView.BackColor);
                ListView.ItemBackColorBegin = StyleManager.GetColor(ItemStyle, "ItemBackColorBegin",
                    ListView.ItemBackColorBegin);
                ListView.ItemBackColorEnd = StyleManager.GetColor(ItemStyle, "ItemBackColorEnd",
                    ListView.ItemBackColorEnd);
                ListView.GradientMode = StyleManager.GetGradientMode(ItemStyle, "ItemBackGradient",
                    ListView.GradientMode);
                ListView.ForeColor = StyleManager.GetColor(ItemStyle, "ItemTextColor",
                    ListView.ForeColor);

                InitializeFont();
            }
        }

        /// <summary>
        /// Only the first panel to reach this reads the style. Every later panel gets the same
        /// cached Font object.
        /// </summary>
        private void InitializeFont() {
            if (__defaultFont == null) {
                __defaultFont = StyleManager.GetFont(string.Empty, "ItemTextFont", ListView.Font);
            }

            ListView.Font = __defaultFont;
        }

        /// <summary>
        /// Lays out the header, search bar and content pane inside the borders. The content starts
        /// below the heading height. For example, with TopBorders 1, a header of 24 and
        /// ContentMargin 1, contentPane.Top is 26 and its height is whatever remains above
        /// BottomBorders.
        /// </summary>
        private void UpdateDimensions() {
            panelHeader.Left = LeftBorders;
            panelHeader.Width = this.Width - LeftBorders - RightBorders;
            panelHeader.Top = TopBorders;

            panelSearch.Left = panelHeader.Left;
            panelSearch.Width = panelHeader.Width;

            contentPane.Left = LeftBorders;
            contentPane.Width = this.Width - LeftBorders - RightBorders;

            int headingHeight = CalculateHeadingHeight();

            contentPane.Top = headingHeight + TopBorders;
            contentPane.Height = this.Height - contentPane.Top - BottomBorders;
        }

        /// <summary>
        /// Restored state may change the size or borders, so the children are placed again after
        /// the base class loads it.
        /// </summary>
        public override void LoadState() {
            base.LoadState();

            UpdateDimensions();
        }

        #endregion

        #region General Control/Model Handling.

        /// <summary>
        /// Looks at _allItems, not at the view, so a list whose items were all rejected by
        /// PassFilter still counts as non-empty.
        /// </summary>
        protected bool IsEmpty() {
            return _allItems.Count == 0;
        }

        /// <summary>
        /// Each handler is wrapped by GenericUtilities.EventHandler, and the resulting delegate is
        /// kept in a field for later removal.
        /// </summary>
        private void SubscribeToEvents() {
            if (Context != null) {
                _itemPreviewHiddenHandler = GenericUtilities.EventHandler<ItemPreviewHiddenEventArgs>(this.OnItemPreviewHidden).Invoke;
                this.Context.EventDispatcher.ItemPreviewHidden += _itemPreviewHiddenHandler;
            }

            _showPopupTimerHandler = GenericUtilities.EventHandler<object, EventArgs>(this.OnShowPopupTimerEvent).Invoke;
            this._showPopupTimer.Tick += _showPopupTimerHandler;

            _singleClickTimerHandler = GenericUtilities.EventHandler<object, EventArgs>(this.OnSingleClickTimerEvent).Invoke;
            this._singleClickTimer.Tick += _singleClickTimerHandler;

            _sizeChangedHandler = GenericUtilities.EventHandler<object, EventArgs>(this.OnSizeChanged).Invoke;
            this.SizeChanged += _sizeChangedHandler;

            _loadHandler = GenericUtilities.EventHandler<object, EventArgs>(this.OnControlLoaded).Invoke;
            this.Load += _loadHandler;

            _buttonSearchHandler = GenericUtilities.EventHandler<object, EventArgs>(this.OnToggleSearch).Invoke;
            this.buttonSearch.Click += _buttonSearchHandler;

            _moreInfoHandler = GenericUtilities.EventHandler<object, EventArgs>(this.OnMoreInfoRequested).Invoke;
            this.listViewHolder.MoreInfoRequested += _moreInfoHandler;

            _mouseLeaveHandler = GenericUtilities.EventHandler<object, EventArgs>(this.OnListItemsMouseLeave).Invoke;
            this.listViewHolder.MouseLeave += _mouseLeaveHandler;
            
            _diveInHandler = GenericUtilities.EventHandler<ListViewItem>(this.OnDiveIn).Invoke;
            this.listViewHolder.DiveIn += _diveInHandler;

            _mouseMoveHandler = GenericUtilities.EventHandler<object, MouseEventArgs>(this.OnListItemsMouseMove).Invoke;
            this.listViewHolder.MouseMove += _mouseMoveHandler;

            _doubleClickHandler = GenericUtilities.EventHandler<object, MouseEventArgs>(this.OnListItemsDoubleClick).Invoke;
            this.listViewHolder.MouseDoubleClick += _doubleClickHandler;

            _mouseClickHandler = GenericUtilities.EventHandler<object, MouseEventArgs>(this.OnListItemsClick).Invoke;
            this.listViewHolder.MouseClick += _mouseClickHandler;
        }

        /// <summary>
        /// Each block removes its delegate and nulls the field, so calling this a second time does
        /// nothing.
        /// </summary>
        private void UnsubscribeFromEvents() {
            if (Context != null && _itemPreviewHiddenHandler != null) {
                this.Context.EventDispatcher.ItemPreviewHidden -= _itemPreviewHiddenHandler;
                _itemPreviewHiddenHandler = null;
            }

            if (_showPopupTimerHandler != null) {
                this._showPopupTimer.Tick -= _showPopupTimerHandler;
                _showPopupTimerHandler = null;
            }
            
            if (_singleClickTimerHandler != null) {
                this._singleClickTimer.Tick -= _singleClickTimerHandler;
                _singleClickTimerHandler = null;
            }

            if (_sizeChangedHandler != null) {
                this.SizeChanged -= _sizeChangedHandler;
                _sizeChangedHandler = null;
            }

            if (_loadHandler != null) {
                this.Load -= _loadHandler;
                _loadHandler = null;
            }

            if (_buttonSearchHandler != null) {
                this.buttonSearch.Click -= _buttonSearchHandler;
                _buttonSearchHandler = null;
            }

            if (_moreInfoHandler != null) {
                this.listViewHolder.MoreInfoRequested -= _moreInfoHandler;
                _moreInfoHandler = null;
            }

            if (_mouseLeaveHandler != null) {
                this.listViewHolder.MouseLeave -= _mouseLeaveHandler;
                _mouseLeaveHandler = null;
            }

            if (_diveInHandler != null) {
                this.listViewHolder.DiveIn -= _diveInHandler;
                _diveInHandler = null;
            }
            
            if (_mouseMoveHandler != null) {
                this.listViewHolder.MouseMove -= _mouseMoveHandler;
                _mouseMoveHandler = null;
            }

            if (_doubleClickHandler != null) {
                this.listViewHolder.MouseDoubleClick -= _doubleClickHandler;
                _doubleClickHandler = null;
            }

            if (_mouseClickHandler != null) {
                this.listViewHolder.MouseClick -= _mouseClickHandler;
                _mouseClickHandler = null;
            }
        }

        public bool FilterUnrelatedItems { get; set; }

        public EmptyListHandlingOptions EmptyListHandling {
            get { return _emptyListHandling; }
            set { _emptyListHandling = value; }
        }

        public string EmptyListStatus {
            get { return _emptyListStatus; }
            set { _emptyListStatus = value; }
        }

        public string LoadingListStatus {
            get { return _loadingListStatus; }
            set { _loadingListStatus = value; }
        }

        #endregion

        #region Display

        /// <summary>
        /// Setting the height also tells the list view whether rows are single-line; that holds
        /// only when the value equals SingleLineHeight exactly.
        /// </summary>
        private int RowHeight {
            get { return this.ListView.RowHeight; }
            set {
                this.ListView.RowHeight = value;
                this.ListView.IsSingleLine = value == SingleLineHeight;
            }
        }

        /// <summary>
        /// Picks previewImageList only for double-line rows with ScaleImageSize on; every other
        /// combination uses iconImageList.
        /// </summary>
        private ImageList ItemImageList {
            get {
                 bool useLargerImages = this.ScaleImageSize && this.RowSize == ItemSize.DoubleLine;

                if (!useLargerImages) 
                    return iconImageList;
                    
                return previewImageList;
            }
        }

        public bool ScaleImageSize {
            get { return _scaleImageSize; }
            set { _scaleImageSize = value; }
        }

        /// <summary>
        /// Changing the row size sets the matching row height, treats unknown values as
        /// single-line, and swaps the attached image list when icons are enabled.
        /// </summary>
        public ItemSize RowSize {
            get { return _itemSize; }
            set {
                _itemSize = value;
                switch (_itemSize) {
                    case ItemSize.SingleLine:
                        RowHeight = SingleLineHeight;
                        break;

                    case ItemSize.DoubleLine:
                        RowHeight = DoubleLineHeight;
                        break;

                    default:
                        RowHeight = SingleLineHeight;
                        break;
                }

                UpdateImageList();
            }
        }

        /// <summary>
        /// Returns the plain HeaderPrefix. It does not call GetHeaderPrefix, so an override there
        /// does not change this value.
        /// </summary>
        public override string DisplayName {
            get { return HeaderPrefix; }
        }

        /// <summary>
        /// Ignored while an animation is running; AnimatorAnimationFinishedImpl calls it again when
        /// the animation ends.
        /// </summary>
        private void OnSizeChanged(object sender, EventArgs e) {
            if (this.Animating) {
                return;
            }

            UpdateSize();

            UpdateDimensions();
        }

        /// <summary>
        /// Gives each property column a fixed width and column 0 the rest. For a width of 250, a
        /// margin of 4 and two properties, column 0 gets 250 − 4 − 140 = 106. This relies on the
        /// column count being one plus the number of entries in _itemProperties.
        /// </summary>
        private void UpdateSize() {
            if (ListView.Columns.Count > 0) {
                int totalWidth = ColumnWidthMargin;

                int i = 1;
                foreach (Merced.ItemPropertyDisplay property in _itemProperties) {
                    ListView.Columns[i].Width = PropertyColumnWidth;
                    totalWidth += PropertyColumnWidth;
                    i++;
                }

                ListView.Columns[0].Width = Width - totalWidth;
            }
        }

        #endregion

        #region Display Management - Perspectives.

        /// <summary>
        /// Names of the properties that identify an item when items are dragged from the list.
        /// </summary>
        protected string[] IdentityProperties { get; set; }

        protected int MinimumNumberOfVisibleItems {
            get { return _minimumNumberOfVisibleItems; }
            set { _minimumNumberOfVisibleItems = value; }
        }

        #endregion

        #region Perspectives

        /// <summary>
        /// The new value is stored first. If the server holds more items than are loaded, the data
        /// is requested again through ReloadItems; otherwise the items already held are regrouped.
        /// </summary>
        public Merced.ItemProperty CurrentPerspective {
            get { return _currentPerspective; }

            set {
                _currentPerspective = value;

                if (HasMoreData()) {
                    ReloadItems();
                } else {
                    UpdateListContent();
                }
            }
        }

        #endregion

        /// <summary>
        /// Follows the same rule as CurrentPerspective: reload when more pages exist, otherwise
        /// re-sort locally through UpdateListContent.
        /// </summary>
        public Merced.ItemProperty SortedByProperty {
            get { return _sortedByProperty; }
            set {
                _sortedByProperty = value;

                if (HasMoreData()) {
                    ReloadItems();
                } else {
                    UpdateListContent();
                }
            }
        }

        /// <summary>
        /// Returns SortedByProperty if it's not null or empty.
        /// Returns DefaultSortedByproperty otherwise.
        /// </summary>
        private Merced.ItemProperty EffectiveSortedByProperty {
            get {
                if (Merced.ItemProperty.IsNullOrEmpty(this.SortedByProperty))
                    return this.DefaultSortedByProperty;

                return this.SortedByProperty;
            }
        }

        /// <summary>
        /// Gets or sets the ItemProperty by which the items are sorted when SortedByProperty empty or null.
        /// </summary>
        public Merced.ItemProperty DefaultSortedByProperty { get; set; }

        /// <summary>
        /// The header text is rebuilt as soon as the prefix changes.
        /// </summary>
        public string HeaderPrefix {
            get { return _headerPrefix; }
            set {
                _headerPrefix = value;
                UpdateHeader();
            }
        }

        public bool ShowRelevanceInfo {
            get { return _showRelevance; }
            set { _showRelevance = value; }
        }

        /// <summary>
        /// Passed straight through to the search bar.
        /// </summary>
        public bool OverrideKeyboardHandling {
            get { return this.panelSearch.OverrideKeyboardHandling; }
            set { this.panelSearch.OverrideKeyboardHandling = value; }
        }

        #region Update Handling

        /// <summary>
        /// Each subscription must be matched by UnsubscribeFromItemEvents, which ClearControl calls
        /// for every item in _allItems.
        /// </summary>
        private void SubscribeToItemEvents(Merced.Item item) {
            item.ItemUpdated += OnItemUpdatedImpl;
        }

        private void UnsubscribeFromItemEvents(Merced.Item item) {
            item.ItemUpdated -= OnItemUpdatedImpl;
        }

        /// <summary>
        /// Refreshes the UI afterwards only when items were present, which avoids redundant updates
        /// of an already empty panel.
        /// </summary>
        public override void ClearControl() {
            ClearControl(! IsEmpty());
        }

        /// <summary>
        /// Resets the paging counts, the view, the lookup tables and both image lists. The cached
        /// bitmaps are disposed and _imageIndexes is cleared at the same time, so no stale index
        /// survives. Items are unsubscribed before _allItems is emptied so their later updates no
        /// longer reach this panel.
        /// </summary>
        public void ClearControl(bool shouldUpdate) {
            base.ClearControl();

            _pageItemCount = 0;
            _totalItemCount = 0;

            ListView.Items.Clear();
            ListView.Groups.Clear();

            ListView.ClearControl();

            _items.Clear();
            _listViewItems.Clear();
            _imageIndexes.Clear();
            _stateImageIndexes.Clear();

            foreach (Image smallImage in previewImageList.Images) {
                smallImage.Dispose();
            }
            previewImageList.Images.Clear();

            foreach (Image smallImage in iconImageList.Images) {
                smallImage.Dispose();
            }
            iconImageList.Images.Clear();

            _allItems.ForEach(UnsubscribeFromItemEvents);
            _allItems.Clear();

            if (shouldUpdate) UpdateControl();
        }

        /// <summary>
        /// Calls OnItemUpdated through UiUtilities.Invoke so the list view is touched from the UI
        /// thread.
        /// </summary>
        private void OnItemUpdatedImpl(Merced.Item item) {
            UiUtilities.Invoke(
                delegate {
                    OnItemUpdated(item);
                });
        }

        #endregion

        #region Menu Handling

        /// <summary>
        /// Called once from OnControlLoaded. Perspectives and sortable properties registered after
        /// that get no menu buttons.
        /// </summary>
        private void InitializeMenuButtons() {
            InitializeMenuButtonsForPerspectives();
            InitializeMenuButtonsForSortableProperties();
        }

        /// <summary>
        /// A separator is added only when the menu already has buttons, so it never sits at the top
        /// of the menu. Each perspective button carries its ItemProperty in Tag for
        /// OnPerspectiveChanged.
        /// </summary>
        private void InitializeMenuButtonsForPerspectives() {
            if (MenuButtonCount > 0 && _itemPerspectives.Count > 0) {
                ToolStripSeparator separator = CreateMenuSeparator();
                AddMenuButton(separator);
            }

            if (_itemPerspectives.Count > 0) {
                AddRemovePerspectiveIfNeeded();
            }

            foreach (Merced.ItemProperty perspective in _itemPerspectives) {
                ToolStripMenuItem button =
                    CreateMenuButton(
                        string.Format(
                            PerspectiveMenuItemFormat,
                            Merced.ItemPropertyUtilities.DisplayName(perspective)));
                button.Click += GenericUtilities.EventHandler<object, EventArgs>(OnPerspectiveChanged).Invoke;
                button.Tag = perspective;
                AddMenuButton(button);

                _perspectiveButtons.Add(button);
            }
        }

        /// <summary>
        /// Builds the sort section the same way. Each button's Tag holds the property that
        /// OnSortingChanged applies.
        /// </summary>
        private void InitializeMenuButtonsForSortableProperties() {
            if (MenuButtonCount > 0 && _sortableProperties.Count > 0) {
                ToolStripSeparator separator = CreateMenuSeparator();
                AddMenuButton(separator);
            }

            if (_sortableProperties.Count > 0) {
                this.AddRemoveSortingIfNeeded();
            }

            foreach (Merced.ItemProperty property in _sortableProperties) {
                ToolStripMenuItem button = CreateMenuButton(string.Format(SortMenuItemFormat, Merced.ItemPropertyUtilities.DisplayName(property)));
                button.Click += GenericUtilities.EventHandler<object, EventArgs>(OnSortingChanged).Invoke;
                button.Tag = property;
                AddMenuButton(button);

                _sortButtons.Add(button);
            }
        }

        protected void AddPerspective(Merced.ItemProperty property) {
            _itemPerspectives.Add(property);
        }

        protected void AddSortableProperty(Merced.ItemProperty property) {
            _sortableProperties.Add(property);
        }

        /// <summary>
        /// Adds a column for the property. The width given here is later overwritten with
        /// PropertyColumnWidth by UpdateSize.
        /// </summary>
        protected void AddProperty(Merced.ItemPropertyDisplay property) {
            _itemProperties.Add(property);

            ListViewColumnHeader header = new ListViewColumnHeader {
                TextAlign = property.TextAlign,
                Width = property.Width,
                PropertyWidth = property.Width,
                Name = property.Name
            };

            ListView.Columns.Add(header);
        }

        /// <summary>
        /// The null check keeps this button single even if the method runs more than once.
        /// </summary>
        private void AddRemovePerspectiveIfNeeded() {
            if (_removePerspectiveButton != null) return;

            _removePerspectiveButton = CreateMenuButton("Do not group items");
            _removePerspectiveButton.Click += GenericUtilities.EventHandler<object, EventArgs>(this.OnRemovePerspective).Invoke;
            this.AddMenuButton(_removePerspectiveButton);
        }

        private void AddRemoveSortingIfNeeded() {
            if (_removeSortingButton != null) return;

            _removeSortingButton = CreateMenuButton("Do not sort items");
            _removeSortingButton.Click += GenericUtilities.EventHandler<object, EventArgs>(this.OnRemoveSorting).Invoke;
            this.AddMenuButton(_removeSortingButton);
        }

        /// <summary>
        /// Setting Empty goes through the property setter, so the list is regrouped or reloaded.
        /// </summary>
        private void OnRemovePerspective(object sender, EventArgs e) {
            this.CurrentPerspective = Merced.ItemProperty.Empty;
        }

        /// <summary>
        /// Null makes EffectiveSortedByProperty fall back to DefaultSortedByProperty. The event
        /// still reports null, which is the value selected by the user.
        /// </summary>
        private void OnRemoveSorting(object sender, EventArgs e) {
            SortedByProperty = null;

            ListItemsPanelSortingChangedEventArgs arguments =
                new ListItemsPanelSortingChangedEventArgs(this, SortedByProperty);

            Context.EventDispatcher.NotifyListItemsPanelSortingChanged(arguments);
        }

        /// <summary>
        /// Scrolls back to the top before regrouping. The clicked button's Tag holds the chosen
        /// perspective.
        /// </summary>
        private void OnPerspectiveChanged(object sender, EventArgs e) {
            listViewHolder.VerticalScroll.Value = 0;

            ToolStripMenuItem button = sender as ToolStripMenuItem;

            Merced.ItemProperty perspective = button.Tag as Merced.ItemProperty;
            CurrentPerspective = perspective;
        }

        /// <summary>
        /// Applies the property from the clicked button, then tells other listeners through the
        /// event dispatcher.
        /// </summary>
        private void OnSortingChanged(object sender, EventArgs e) {
            ToolStripMenuItem button = sender as ToolStripMenuItem;

            Merced.ItemProperty sortingProperty = button.Tag as Merced.ItemProperty;
            SortedByProperty = sortingProperty;
            ListItemsPanelSortingChangedEventArgs arguments = new ListItemsPanelSortingChangedEventArgs(this, SortedByProperty);
            Context.EventDispatcher.NotifyListItemsPanelSortingChanged(arguments);
        }

        #endregion

        #region Display Handling

        /// <summary>
        /// Also switches image hover highlighting in the list view, so highlighting stays in step
        /// with whether previews can open.
        /// </summary>
        public bool EnablePopupPreviews {
            get { return _enablePopupPreviews; }
            set {
                _enablePopupPreviews = value;
                ListView.HighlightHoveredImage = value;
            }
        }

        public bool ShowItemPreviews {
            get { return ListView.ShowItemPreviews; }
            set { ListView.ShowItemPreviews = value; }
        }

        public bool EnableItemState {
            get { return _enableItemState; }
            set {
                _enableItemState = value;
                UpdateItemExtraStateImageList();
            }
        }

        public bool EnableItemBadge {
            get { return ListView.ShowItemBadge; }
            set { ListView.ShowItemBadge = value; }
        }

        public bool EnableSubItemCountIndicator {
            get { return ListView.ShowSubItemCount; }
            set { ListView.ShowSubItemCount = value; }
        }

        public bool EnableSubSearch {
            get { return _enableSubSearch; }
            set {
                _enableSubSearch = value;
                UpdateSearchBar();
            }
        }

        public bool EnableFeedback { get; set; }

        private bool _enablePopupPreviews = true;

        #endregion

        #region Item Image handling

        public bool EnableItemIcons {
            get { return _enableItemIcons; }
            set {
                _enableItemIcons = value;
                UpdateImageList();
            }
        }
        
        /// <summary>
        /// Detaches the image list when icons are disabled; otherwise the list matching the current
        /// RowSize and ScaleImageSize is attached.
        /// </summary>
        private void UpdateImageList() {
            ListView.ImageList = _enableItemIcons ? ItemImageList : null;
        }

        private void UpdateItemExtraStateImageList() {
        }

        #endregion

        #region Hover/Item Preview Handling -- event handlers for GUI events.

        /// <summary>
        /// Stopping the timer first keeps a pending hover from opening a preview after this call.
        /// </summary>
        private void HideItemPreview() {
            this._showPopupTimer.Stop();
            SideBarController.HideItemPreview(false);
        }

        /// <summary>
        /// Used after a double click and after the click timer fires, so a held click is acted on
        /// at most once.
        /// </summary>
        private void CancelSingleClick() {
            _singleClickTimer.Stop();
            _singleClickState = null;
        }

        #endregion

        #region Grouping Handling

        /// <summary>
        /// Returns null for a null or empty name, which leaves the item ungrouped. Otherwise it
        /// reuses the first existing group with that Name or creates and registers a new one.
        /// </summary>
        private ListViewGroup GetOrCreateGroup(string groupName) {
            ListViewGroup result = null;

            if (!string.IsNullOrEmpty(groupName)) {
                foreach (ListViewGroup group in this.ListView.Groups.Cast<ListViewGroup>().Where(currentGroup => currentGroup.Name == groupName)) {
                    result = group;
                    break;
                }

                if (result == null) {
                    result = new ListViewGroup(groupName, HorizontalAlignment.Left) { Name = groupName };
                    ListView.Groups.Add(result);
                }
            }

            return result;
        }

        private ListViewGroup GetItemGroup(Merced.Item item, Merced.ItemProperty property) {
            string groupName = item.GetGroupName(property);

            return GetOrCreateGroup(groupName);
        }

        #endregion

        /// <summary>
        /// Single-line rows show the item's icon; any other row size shows its preview image.
        /// </summary>
        protected virtual Image GetItemImage(Merced.Item item) {
            switch (this.RowSize) {
                case ItemSize.SingleLine:
                    return item.Icon;
                default:
                    // preview image
                    return item.Preview;
            }
        }

        private static Image GetItemStateImage(Merced.Item item) {
            return item.StateImage;
        }
        
        #region List Items Handling

        /// <summary>
        /// Determines if the item can be displayed; and if it can, what extra steps need to be done.
        /// </summary>
        protected virtual bool PassFilter(Merced.Item item) {
            // The base panel accepts every item. Subclasses override this to hide some items while
            // keeping them in _allItems.
            return true;
        }

        /// <summary>
        /// To be overridden to provide subclass specific list view item classes.
        /// </summary>
        protected virtual ListViewItemEx CreateListViewItem(Merced.Item item) {
            ListViewItemEx lvi = ListViewItemEx.CreateFromItem(item);
            return lvi;
        }

        /// <summary>
        /// Items are built relative to CurrentNode; a null result is skipped by every caller in
        /// this class.
        /// </summary>
        protected virtual Merced.Item CreateItemFromNode(INode node) {
            Merced.Item item = Merced.ItemFactory.CreateItemFromNode(node, CurrentNode);
            return item;
        }
        
        /// <summary>
        /// The location is in screen coordinates. ShowEntityCloud is true when the panel, or the
        /// animator that wraps it, is placed in a RelatedMessagesViewPanel.
        /// </summary>
        private void PreviewItem(Merced.Item item, Point location) {
            if (item == null) {
                return;
            }

            ActivatePreviewArguments arguments = new ActivatePreviewArguments {
                InitiatingItem = this.CurrentItem,

                /* location = point where the itemPreview triggered. */
                Location = location,

                /* Hilight search result.*/
                TextToHighlight = this.SearchCriteria,

                ShowEntityCloud = this.Animator != null ?
                    this.Animator.Parent is RelatedMessagesViewPanel :
                    this.Parent is RelatedMessagesViewPanel
            };

            item.ShowPreview(this.SideBarController, arguments);
        }

        private ContextMenuStrip CreateContextMenuForItem(Merced.Item item) {
            ContextMenuStrip contextMenu =
                Context.UiManager.ItemMenuFactory.CreateContextMenuForItem(
                item, CurrentItem, this);

            return contextMenu;
        }

        /// <summary>
        /// Shows the context menu.
        /// </summary>
        private void ShowItemContextMenu(Merced.Item item, Point location) {
            // The location is in listViewHolder client coordinates; no menu is shown when the
            // factory returns null.
            if (item == null) {
                return;
            }

            ContextMenuStrip contextMenu = CreateContextMenuForItem(item);

            if (contextMenu != null) {
                contextMenu.Show(this.listViewHolder, location);
            }
        }

        /// <summary>
        /// Builds manual activation arguments. The source type is PreviewItemClick when the panel
        /// sits in a PreviewPanel and ItemClick otherwise.
        /// </summary>
        private void NavigateToItemByClick(Merced.Item item) {
            ViewActivatedEventArgs navigateReason =
                new ViewActivatedEventArgs {
                    // The source of an activated traffic is this panel.
                    Source = this,

                    // if the list item panel is being used in the preview panel..
                    SourceType = (this.Parent is PreviewPanel) ?
                        EventSourceType.PreviewItemClick : EventSourceType.ItemClick,

                    // Tell the view that this navigation is manually triggered.
                    ActivatedManually = true
                };

            NavigateToItem(item, navigateReason);
        }

        /// <summary>
        /// Navigates first and then hides any open preview. A null item does nothing.
        /// </summary>
        private void NavigateToItem(Merced.Item item, ViewActivatedEventArgs arguments) {
            if (item == null) {
                return;
            }
            
            item.Navigate(SideBarController, arguments);
            SideBarController.HideItemPreview(true);
        }

        /// <summary>
        /// Same order as NavigateToItem, but launches the item instead of navigating to it.
        /// </summary>
        private void LaunchItem(Merced.Item item, ViewActivatedEventArgs arguments) {
            if (item == null) {
                return;
            }

            item.Launch(SideBarController, arguments);
            SideBarController.HideItemPreview(true);
        }

        #endregion

        #region Item List Management

        // Default implementation of the search handling.
        // We assume all subclasses will simply retrieve the full list of data
        // from the server again.
        private void ReloadItems() {
            // Every reload re-requests the initial data; subclasses are expected to fetch the full
            // list again.
            RequestInitialData();
        }

        /// <summary>
        /// Does not fetch anything itself. It stores the criteria and hands the search to the
        /// sidebar controller along with the current node and node kind. An empty string clears the
        /// search.
        /// </summary>
        private void ReloadItems(string searchString) {
            // Apply the search criteria
            this.SearchCriteria = searchString;

            SideBarController.SearchExchanged(
                searchString, this.View.CurrentNode, this.NodeKind, this);
        }

        #endregion

        #region ISearchEventSource implementation

        /// <summary>
        /// Keeps the list view's highlighted text in step with the search string.
        /// </summary>
        protected override void OnSearchModified(string newSearchString) {
            this.ListView.TextToHighlight = newSearchString;
        }

        #endregion

        #region Item Update Handlers

        /// <summary>
        /// The key is the node id as a string. Items without a Node all share the empty key, so
        /// AddItemToList stores at most one of them.
        /// </summary>
        private static string GetItemKey(Merced.Item item) {
            string key = "";

            if (item.Node != null)
                key = item.Node.Id.ToString();

            return key;
        }

        /// <summary>
        /// Always builds a list item. Only items whose key is not yet in _items are stored, filled
        /// in and added to the view. A duplicate key leaves the view unchanged but still returns
        /// the new, unattached list item.
        /// </summary>
        protected ListViewItemEx AddItemToList(Merced.Item item) {
            ListViewItemEx lvi = CreateListViewItem(item);
            string key = GetItemKey(item);

            if (item != null && !_items.ContainsKey(key)) {
                _items[key] = item;
                _listViewItems[key] = lvi;

                // Now set the properties ofthe lview item.
                UpdateListItem(lvi);

                // Add the ListViewItem.
                ListView.Items.Add(lvi);
                ListView.RefreshGroupParams();
            }

            return lvi;
        }

        /// <summary>
        /// Text must be set before the properties, because UpdateListItemProperties may replace it
        /// with the name snippet and also builds snippets from the current text.
        /// </summary>
        private void UpdateListItem(ListViewItemEx listViewItem) {
            UpdateListItemText(listViewItem);
            UpdateListItemGroup(listViewItem);
            UpdateListItemStatus(listViewItem);
            UpdateListItemIcon(listViewItem);
            UpdateListItemProperties(listViewItem);
        }

        /// <summary>
        /// With relevance on and a ranked node, the rank is shown in fixed-point format before the
        /// name, for example "(0.87) Report".
        /// </summary>
        private void UpdateListItemText(ListViewItemEx listViewItem) {
            Merced.Item item = listViewItem.Item;
            IRankedProperty rankPropery = item.Node != null ?
                item.Node.Get<IRankedProperty>() : null;

            if (_showRelevance && rankPropery != null) {
                listViewItem.Text = string.Format("({1:f}) {0}",
                    item, rankPropery.RankValue);
            } else {
                listViewItem.Text = item.ToString();
            }
        }

        /// <summary>
        /// Group membership follows CurrentPerspective. A null group from an empty group name
        /// leaves the row ungrouped.
        /// </summary>
        private void UpdateListItemGroup(ListViewItemEx listViewItem) {
            Merced.Item item = listViewItem.Item;

            ListViewGroup group = GetItemGroup(item, CurrentPerspective);
            listViewItem.Group = group;
        }

        private static void UpdateListItemStatus(ListViewItemEx listViewItem) {
            UpdateListItemStatus(listViewItem, false);
        }

        /// <summary>
        /// Chooses the normal or hovered image for the item's feedback status. Unrecognised
        /// statuses fall back to the plain pair, as for None.
        /// </summary>
        private static void UpdateListItemStatus(ListViewItemEx listViewItem, bool hovered) {
            int stateImageIndex;

            switch (listViewItem.Item.FeedbackStatus) {
                case Merced.FeedbackStatus.None:
                    stateImageIndex = hovered ? ImagePreview : ImageNormal;
                    break;

                case Merced.FeedbackStatus.Positive:
                    stateImageIndex = hovered ? ImagePreviewPositive : ImageNormalPositive;
                    break;

                case Merced.FeedbackStatus.Negative:
                    stateImageIndex = hovered ? ImagePreviewNegative : ImageNormalNegative;
                    break;

                default:
                    stateImageIndex = hovered ? ImagePreview : ImageNormal;
                    break;
            }

            listViewItem.StateImageIndex = stateImageIndex;
        }

        /// <summary>
        /// Falls back to the default file icon when the item has no image. It then invalidates only
        /// this row and calls Update so the new image is painted at once.
        /// </summary>
        private void UpdateListItemIcon(ListViewItemEx listViewItem) {
            Merced.Item item = listViewItem.Item;

            Image itemImage = GetItemImage(item);

            if (itemImage == null) {
                itemImage = Assets.DefaultFileIcon;
            }

            // Double line view needs larger picture
            int imageIndex = GetImageIndexForBitmap(itemImage);

            if (imageIndex >= 0)
                listViewItem.ImageIndex = imageIndex;

            // Too bad that it does not get updated
            ListView.Invalidate(listViewItem.Bounds);
            ListView.Update();
        }

        /// <summary>
        /// During a search, the name either takes the server snippet text and its highlight ranges
        /// or gets ranges computed from the current text. Each display property then appends a
        /// subitem, and its highlight ranges are added in the same order. UseItemStyleForSubItems
        /// is turned off so that each subitem's own ForeColor is used.
        /// </summary>
        private void UpdateListItemProperties(ListViewItemEx listViewItem) {
            Merced.Item item = listViewItem.Item;

            if (this.PreparedSearch != null) {
                if (item != null && item.SearchSnippet != null && item.SearchSnippet.NameSnippet != null) {
                    listViewItem.Text = item.SearchSnippet.NameSnippet.Text;
                    listViewItem.AddSubItemCharacterRange(QueryUtilities.ConvertToCharacterRanges(item.SearchSnippet.NameSnippet));
                } else {
                    ISnippet snippet = SnippetUtility.CreateDetail(listViewItem.Text, this.PreparedSearch);
                    listViewItem.AddSubItemCharacterRange(QueryUtilities.ConvertToCharacterRanges(snippet));
                }
            }
            foreach (Merced.ItemPropertyDisplay itemProperty in _itemProperties) {
                string subItemDisplay = item.GetPropertyDisplayValue(itemProperty);
                
                System.Windows.Forms.ListViewItem.ListViewSubItem subItem = listViewItem.SubItems.Add(subItemDisplay);
                
                if (this.PreparedSearch != null) {
                    ISnippet snippet = SnippetUtility.CreateDetail(subItemDisplay, this.PreparedSearch);
                    listViewItem.AddSubItemCharacterRange(QueryUtilities.ConvertToCharacterRanges(snippet));
                }

                listViewItem.UseItemStyleForSubItems = false;
                subItem.ForeColor = itemProperty.TextColor;
            }
        }

        /// <summary>
        /// Swaps the image of a row already in the view. Items not present, and null images (index
        /// −1), are ignored.
        /// </summary>
        protected void UpdateItemImage(Merced.Item item, Image itemImage) {
            ListViewItemEx lvi = _listViewItems[GetItemKey(item)] as ListViewItemEx;

            if (lvi != null) {
                int imageIndex = GetImageIndexForBitmap(itemImage);

                if (imageIndex >= 0) {
                    lvi.ImageIndex = imageIndex;
                    ListView.Refresh();
                }
            }
        }

        #endregion

        #region Populate List

        /// <summary>
        /// Adds one node incrementally. The item always joins _allItems but appears only if
        /// PassFilter accepts it, and it is appended at the end without re-sorting. The header
        /// count and layout are refreshed on each call.
        /// </summary>
        protected void AddNodeToList(INode node) {
            Merced.Item item = CreateItemFromNode(node);

            if (item != null) {
                _allItems.Add(item);
                SubscribeToItemEvents(item);

                if (PassFilter(item)) {
                    AddItemToList(item);
                }
            }

            ListView.Invalidate();
            ListView.Update();

            UpdateHeader();
            UpdateLayout();
        }

        /// <summary>
        /// Reads paging counts only when multi-paging is on and the enumerable supports paging; for
        /// example, PageCount 20 and TotalCount 57 make HasMoreData true. Nodes for which no item
        /// is created are dropped. The returned list is filtered and sorted.
        /// </summary>
        protected override ArrayList OnInitializeItems(NodeEnumerator nodeEnumerator) {
            IEnumerable<INode> items = nodeEnumerator.Nodes;
            if (items != null) {
                if (EnableMultiPaging && items is IPagingEnumerable<INode>) {
                    IPagingEnumerable<INode> pageable =
                        items as IPagingEnumerable<INode>;

                    _pageItemCount = pageable.PageCount;
                    _totalItemCount = pageable.TotalCount;
                }

                foreach (INode node in items) {
                    Merced.Item item = CreateItemFromNode(node);

                    if (item != null) {
                        _allItems.Add(item);
                        SubscribeToItemEvents(item);
                    }
                }
            }

            // Initializes _items collection
            ArrayList itemsToAdd = GenerateItemsToAdd();

            return itemsToAdd;
        }

        /// <summary>
        /// Unlike the node overload, this one leaves the paging counts untouched.
        /// </summary>
        protected override ArrayList OnInitializeItems(IEnumerable<Merced.Item> items) {
            foreach (Merced.Item item in items) {
                _allItems.Add(item);
                SubscribeToItemEvents(item);
            }

            ArrayList itemsToAdd = GenerateItemsToAdd();

            return itemsToAdd;
        }

        /// <summary>
        /// Clearing _items is what lets AddItemToList accept the same keys again during a rebuild;
        /// the matching _listViewItems entries are then overwritten.
        /// </summary>
        private ArrayList GenerateItemsToAdd() {
            _items.Clear();
            ArrayList itemsToAdd = new ArrayList();

            foreach (Merced.Item item in _allItems) {
                if (PassFilter(item)) {
                    itemsToAdd.Add(item);
                }
            }

            SortItems(itemsToAdd);

            return itemsToAdd;
        }

        /// <summary>
        /// Does nothing when nothing is loaded. Otherwise it re-filters and re-sorts _allItems and
        /// rebuilds the view.
        /// </summary>
        protected void UpdateListContent() {
            if (!IsEmpty()) {
                UpdateListContent(GenerateItemsToAdd());
            }
        }

        /// <summary>
        /// Clears the rows and the groups, since GetOrCreateGroup recreates groups for the current
        /// perspective. The rows are added between BeginUpdate and EndUpdate to avoid a repaint per
        /// row, and then the rest of the panel is refreshed.
        /// </summary>
        protected override void UpdateListContent(ArrayList itemsToAdd) {
            ListView.BeginUpdate();
            ListView.Items.Clear();
            this.ListView.Groups.Clear();

            foreach (Merced.Item item in itemsToAdd) {
                AddItemToList(item);
            }

            ListView.EndUpdate();

            UpdateControl();
            RaiseContentChanged();
        }

        /// <summary>
        /// The perspective orders items first and the effective sort property breaks ties within a
        /// group. Grouping by sender and sorting by date gives date order inside each sender. With
        /// no grouping the sort comparer is used alone, and if both are null the order is kept.
        /// </summary>
        protected virtual void SortItems(ArrayList itemsToSort) {
            Merced.ItemComparer perspectiveComparer =
                Merced.ItemPropertyUtilities.CreateComparer(this.CurrentPerspective);
            Merced.ItemComparer sortByComparer =
                Merced.ItemPropertyUtilities.CreateComparer(this.EffectiveSortedByProperty);
            Merced.ItemComparer resultComparer = perspectiveComparer;
            if (resultComparer == null)
                resultComparer = sortByComparer;
            else
                resultComparer.SecondaryComparer = sortByComparer;

            if (resultComparer != null)
                itemsToSort.Sort(resultComparer);
        }

        /// <summary>
        /// Sets both fields without reloading or rebuilding, unlike the property setters. Nothing
        /// on screen changes until the next content update.
        /// </summary>
        public void SetOrderGroupSettings(Merced.ItemProperty perspective, Merced.ItemProperty sortedByProperty) {
            _currentPerspective = perspective;
            _sortedByProperty = sortedByProperty;
        }

        /// <summary>
        /// Orders by the perspective first, then by the effective sort property. Returns null when
        /// neither yields settings.
        /// </summary>
        protected override IEnumerable<OrderBySettings> GetCurrentOrderBySettings() {
            IEnumerable<OrderBySettings> perspectiveOrderBySettings =
                Merced.ItemPropertyUtilities.PropertyToOrderBySetting(this.CurrentPerspective);
            IEnumerable<OrderBySettings> sortedByOrderBySettings =
                Merced.ItemPropertyUtilities.PropertyToOrderBySetting(this.EffectiveSortedByProperty);

            IEnumerable<OrderBySettings> orderBySettings = perspectiveOrderBySettings;
            if (orderBySettings == null)
                orderBySettings = sortedByOrderBySettings;
            else if (sortedByOrderBySettings != null)
                orderBySettings = orderBySettings.Concat(sortedByOrderBySettings);
            return orderBySettings;
        }

        /// <summary>
        /// Null means no filters. When FilterUnrelatedItems is set, a single feedback filter from
        /// the query service is returned.
        /// </summary>
        protected override IEnumerable<IFilter> GetCurrentFilters() {
            List<IFilter> filters = null;

            if (this.FilterUnrelatedItems) {
                filters = new List<IFilter>();
                filters.Add(Context.QueryService.CreateFeedbackFilter(0));
            }

            return filters;
        }

        #endregion

        #region Update Control

        /// <summary>
        /// Refreshes everything that depends on the content or the loading state. The layout is
        /// updated last, after visibility and the search bar may have changed sizes.
        /// </summary>
        protected override void UpdateControl() {
            UpdateHeader();
            UpdatePaging();
            UpdatePerspectiveButtons();
            UpdateSortingButtons();
            UpdateSearchBar();
            UpdateStatusLabel();
            UpdateVisibility();

            listViewHolder.UpdateControls();
            UpdateLayout();
        }

        /// <summary>
        /// Behaves like a radio group: "Do not group items" is checked for the Empty perspective
        /// and otherwise exactly the button whose Tag matches.
        /// </summary>
        private void UpdatePerspectiveButtons() {
            if (_removePerspectiveButton != null) {
                _removePerspectiveButton.Checked = this.CurrentPerspective == Merced.ItemProperty.Empty;
                _removePerspectiveButton.CheckState = _removePerspectiveButton.Checked ? CheckState.Checked : CheckState.Unchecked;
            }
            foreach (ToolStripMenuItem perspectiveButton in _perspectiveButtons) {
                Merced.ItemProperty property = perspectiveButton.Tag as Merced.ItemProperty;

                perspectiveButton.Checked = this.CurrentPerspective == property;
                perspectiveButton.CheckState = perspectiveButton.Checked ? CheckState.Checked : CheckState.Unchecked;
            }
        }

        /// <summary>
        /// "Do not sort items" is checked whenever SortedByProperty is null or empty, even if a
        /// default sort property is still applied.
        /// </summary>
        private void UpdateSortingButtons() {
            if (_removeSortingButton != null) {
                _removeSortingButton.Checked = Merced.ItemProperty.IsNullOrEmpty(this.SortedByProperty);
                _removeSortingButton.CheckState = _removeSortingButton.Checked ? CheckState.Checked : CheckState.Unchecked;
            }
            foreach (ToolStripMenuItem sortButton in _sortButtons) {
                Merced.ItemProperty property = sortButton.Tag as Merced.ItemProperty;

                sortButton.Checked = this.SortedByProperty == property;
                sortButton.CheckState = sortButton.Checked ? CheckState.Checked : CheckState.Unchecked;
            }
        }
        /// <summary>
        /// True only once loading has finished, nothing is loaded and the handling mode is
        /// ShowLabel.
        /// </summary>
        private bool IsShowEmptyStatus() {
            bool result = LoadingState == PanelLoadingState.Loaded && IsEmpty() && EmptyListHandling == EmptyListHandlingOptions.ShowLabel;

            return result;
        }
        
        /// <summary>
        /// An error wins over loading, and loading wins over empty. Otherwise the label is hidden
        /// so the list shows.
        /// </summary>
        private void UpdateStatusLabel() {
            if (CurrentException != null) {
                labelStatus.Text = ErrorStatus;
                labelStatus.Visible = true;
            } else if (LoadingState == PanelLoadingState.Loading) {
                labelStatus.Text = LoadingListStatus;
                labelStatus.Visible = true;
            } else if (IsShowEmptyStatus()) {
                labelStatus.Text = EmptyListStatus;
                labelStatus.Visible = true;
            } else {
                labelStatus.Text = string.Empty;
                labelStatus.Visible = false;
            }
        }

        /// <summary>
        /// Hides the animator rather than the panel when one wraps it. The list view is hidden
        /// while loading or when it has no rows, which lets the status label fill the content pane.
        /// </summary>
        protected virtual void UpdateVisibility() {
            // Show/Hide panel
            if (this.Animator != null) {
                this.Animator.Visible = !IsEmpty() ||
                    EmptyListHandling != EmptyListHandlingOptions.HidePanel;
            } else { 
                this.Visible = !IsEmpty() ||
                    EmptyListHandling != EmptyListHandlingOptions.HidePanel;
            }
                        
            ListView.Visible = LoadingState != PanelLoadingState.Loading && ListView.Items.Count > 0;
        }

        protected virtual string GetHeaderPrefix() {
            return HeaderPrefix;
        }

        private void UpdateLayout() {
            listViewHolder.UpdateLayout();
        }

        /// <summary>
        /// Uses the number of rows actually shown. With 20 rows and a server total of 57 the suffix
        /// is " (20 of 57)". With everything loaded and 12 rows it is " (12)". With no rows only
        /// the prefix is shown.
        /// </summary>
        protected void UpdateHeader() {
            string prefix = GetHeaderPrefix();

            int itemCount = ListView.Items.Count;

            if (HasMoreData()) {
                prefix += string.Format(MultiPageHeaderSuffix, itemCount, _totalItemCount);
            } else if (ListView.Items.Count > 0) {
                prefix += string.Format(HeaderSuffix, itemCount);
            }

            Header = prefix;
        }

        /// <summary>
        /// Shows the list's "show more" control only when more data is available on the server.
        /// </summary>
        private void UpdatePaging() {
            listViewHolder.EnableShowMore = HasMoreData();
        }

        /// <summary>
        /// True only with multi-paging on and a positive total larger than the page count. For
        /// example, 57 &gt; 20 is true, while a total of 0 is always false.
        /// </summary>
        private bool HasMoreData() {
            bool hasMoreData = EnableMultiPaging && _totalItemCount > 0 &&
                _totalItemCount > _pageItemCount;

            return hasMoreData;
        }

        /// <summary>
        /// Header height plus the search bar and its margin while the search is open, or plus
        /// ContentMargin otherwise. With the header disabled the header part is zero.
        /// </summary>
        private int CalculateHeadingHeight() {
            int headingHeight = GetHeaderHeight();

            if (_subSearchActive) {
                return headingHeight + panelSearch.Height + ContentMarginWithSearch;
            }

            return (headingHeight + ContentMargin);
        }

        /// <summary>
        /// Shows the toggle button at a scaled 5 px right of the left border, vertically centred in
        /// the header. With a header 30 high and a 14 px button its top is the header top plus 8.
        /// The content pane is then placed below the heading, and the search bar just below the
        /// header.
        /// </summary>
        private void UpdateSearchBar() {
            if (EnableSubSearch) {
                buttonSearch.Left = (int) (5*StyleManager.HorizontalScalingFactor)
                    + LeftBorders;
                buttonSearch.Top = panelHeader.Top + (panelHeader.Height - buttonSearch.Height) / 2;
                buttonSearch.BringToFront();
                buttonSearch.Visible = true;

                panelHeader.Offset = HeaderOffsetWithSearch;
            } else {
                buttonSearch.Visible = false;

                panelHeader.Offset = HeaderOffset;
            }

            int headerHeight = CalculateHeadingHeight();

            contentPane.Top = headerHeight + TopBorders;
            contentPane.Height = this.CalculateContentPaneHeight(headerHeight);

            panelSearch.Top = GetHeaderHeight() + TopBorders;

            panelSearch.Visible = _subSearchActive;
        }

        private int CalculateContentPaneHeight(int headingHeight) {
            return this.Height - headingHeight - TopBorders - BottomBorders - /* List border bottom */1;
        }

        // Gets or creates an image index for the specified image
        private int GetImageIndexForBitmap(Image image) {
            if (image != null) {
                if (_imageIndexes.ContainsKey(image.GetHashCode())) {
                    return int.Parse(_imageIndexes[image.GetHashCode()].ToString());
                } else {
                    int index = ItemImageList.Images.Count;

                    Rectangle destinationRectangle =
                        new Rectangle(0, 0,
                            ItemImageList.ImageSize.Width,
                            ItemImageList.ImageSize.Height);
                    Bitmap destinationImage =
                        new Bitmap(destinationRectangle.Width,
                            destinationRectangle.Height,
                            System.Drawing.Imaging.PixelFormat.Format32bppArgb);

                    using (Graphics graphics = Graphics.FromImage(destinationImage)) {
                        Rectangle bounds = ItemImageUtilities.ScaleToFit(destinationRectangle, image);

                        graphics.DrawImage(image, bounds);

                        this.ItemImageList.Images.Add(destinationImage);

                        if (ListView.SmallImageList != null) {
                            ListView.SmallImageList.Images.Add(destinationImage);
                        }
                    }

                    _imageIndexes.Add(image.GetHashCode(), index);

                    return index;
                }
            } else {
                return -1;
            }
        }

        /// <summary>
        /// When minimized, only the header and borders count. Otherwise the minimum is header +
        /// content + open search bar + borders + padding. With a header of 24, no items, borders of
        /// 1 each and padding 0 and 1, that is 24 + 28 + 0 + 2 + 1 = 55.
        /// </summary>
        public override int CalculateMinimumHeight() {
            int minHeight;

            if (ExpandedCombinedState == State.Minimized) {
                minHeight = GetMinimizedStateHeight();
            } else {
                int headingHeight = GetHeaderHeight();

                // Has at least a minimum height when there is no items in it.
                int contentHeight = _items.Count == 0 ?
                    MinimumExpandedEmptyHeight
                    : MinimumNumberOfVisibleItems * listViewHolder.ListView.CalculateEffectiveRowHeight();

                int subSearchHeight = _subSearchActive ? panelSearch.Height : 0;

                int borderHeight = TopBorders + BottomBorders;

                minHeight = headingHeight + contentHeight + subSearchHeight + borderHeight;
                minHeight += PaddingTop + PaddingBottom;
            }

            return minHeight;
        }

        /// <summary>
        /// Maximized panels may grow to MaximumExpandedEmptyHeight; otherwise the maximum is the
        /// heading plus the full list height. Padding and borders are added, and the result is
        /// never below the minimum.
        /// </summary>
        public override int CalculateMaximumHeight() {
            int maxHeight = CalculateMinimumHeight();

            if (ExpandedCombinedState != State.Minimized) {
                int heightWithoutContent = CalculateHeadingHeight();

                int contentHeight = listViewHolder.CalculateMaximumHeight();

                maxHeight = ExpandedCombinedState == State.Maximized ? MaximumExpandedEmptyHeight :
                    heightWithoutContent + contentHeight;
                maxHeight += PaddingTop + PaddingBottom;
                maxHeight += TopBorders;
                maxHeight += BottomBorders;

                maxHeight = Math.Max(maxHeight, CalculateMinimumHeight());
            }

            return maxHeight;
        }

        /// <summary>
        /// Snaps the suggested height to whole rows. With a suggestion of 200, a heading of 25,
        /// borders of 2 and rows 18 high: 173 px fit 9 rows, giving 25 + 2 + 162 = 189. A Maximized
        /// panel takes the suggestion as given, and both results are clamped between the minimum
        /// and maximum.
        /// </summary>
        public override int CalculateHeight(int suggestedHeight) {
            int height = CalculateMinimumHeight();

            if (ExpandedCombinedState != State.Minimized) {
                int heightWithoutContent = CalculateHeadingHeight();

                int maxHeight = CalculateMaximumHeight();

                int minHeight = CalculateMinimumHeight();

                int alignedHeight;

                if (maxHeight <= suggestedHeight) {
                    alignedHeight = maxHeight;
                } else {
                    int availContentHeight = Math.Max(0, suggestedHeight - heightWithoutContent - TopBorders - BottomBorders);

                    int availItems = availContentHeight / this.listViewHolder.ListView.CalculateEffectiveRowHeight();

                    alignedHeight = heightWithoutContent + TopBorders + BottomBorders +
                            availItems * this.listViewHolder.ListView.CalculateEffectiveRowHeight();
                }

                height = ExpandedCombinedState == State.Maximized ? suggestedHeight : alignedHeight;
                height = Math.Max(minHeight, height);
                height = Math.Min(maxHeight, height);
            }

            return height;
        }

        /// <summary>
        /// A disabled header contributes no height to any of the size calculations.
        /// </summary>
        private int GetHeaderHeight() {
            if (!this.EnableHeader)
                return 0;
            return this.panelHeader.Height;
        }

        /// <summary>
        /// Header plus borders, less one BorderWidth.
        /// </summary>
        private int GetMinimizedStateHeight() {
            return GetHeaderHeight()
                + TopBorders
                + BottomBorders
                - BorderWidth;
        }

        #endregion

        /// <summary>
        /// Styling, clearing and menu building run once, when the control loads. Failures are
        /// reported instead of escaping the Load event.
        /// </summary>
        private void OnControlLoaded(object sender, EventArgs e) {
            try {
                this.ApplyStyle();
                this.ClearControl();
                this.InitializeMenuButtons();
            } catch (Exception exception) {
                ExceptionHandler.HandleAndReport(exception);
            }
        }

        #region EventHandler callbacks
        
        /// <summary>
        /// When the sidebar hides a preview, the previewed row returns to its normal state image.
        /// </summary>
        private void OnItemPreviewHidden(ItemPreviewHiddenEventArgs arguments) {
            try {
                UnhighlightPreviewItem();
            } catch (Exception exception) {
                ExceptionHandler.HandleAndReport(exception);
            }
        }

        #endregion

        #region Hover/Preview Handling -- utility methods

        /// <summary>
        /// Clearing _itemToPreview as well makes a pending timer tick do nothing.
        /// </summary>
        private void UnhighlightPreviewItem() {
            if (this._currentlyPreviewingItem != null) {
                UpdateListItemStatus(this._currentlyPreviewingItem);
                this.ListView.Refresh();
                this._currentlyPreviewingItem = null;
            }

            this._itemToPreview = null;
        }

        /// <summary>
        /// Draws the row with its hovered state image and consumes the pending preview request.
        /// </summary>
        private void HighlightPreviewItem(ListViewItemEx listItem) {
            this._currentlyPreviewingItem = listItem;

            if (this._currentlyPreviewingItem != null) {
                UpdateListItemStatus(this._currentlyPreviewingItem, true);
                this.ListView.Refresh();
            }

            this._itemToPreview = null;
        }

        /// <summary>
        /// Anchors the preview at the row's left edge, halfway down the row. It does nothing when
        /// no preview is pending.
        /// </summary>
        private void PreviewItemInternal(ListViewItemEx listItem) {
            if (_itemToPreview == null) return;

            int middle = RowHeight / 2;
            Point position = new Point(_itemToPreview.Bounds.X,
                _itemToPreview.Bounds.Y + middle);
            PreviewItemInternal(listItem, position);
        }
        
        /// <summary>
        /// Proceeds only if a preview is pending and the pointer is still over the same row. An
        /// open preview from the same source is hidden first when the item differs.
        /// </summary>
        private void PreviewItemInternal(ListViewItemEx listItem, Point position) {
            if (_itemToPreview == null || _currentlyHighlightedItem != listItem) {
                return;
            }

            UnhighlightPreviewItem();

            HighlightPreviewItem(listItem);

            Merced.Item item = listItem.Item;

            // Location for MouseOver Popup
            Point screenPosition = this.ListView.PointToScreen(position);

            // hide preview window if there's already one from same source.
            if (SideBarController.SideBar.GetPreview(screenPosition)
                == SideBarController.SideBar.Preview &&
                SideBarController.IsNewPreviewItem(item)) {
                HideItemPreview();
            }

            PreviewItem(item, screenPosition);
        }
        #endregion

        #region Events Catching

        /// <summary>
        /// Shows a hand cursor over any row. With previews enabled, hovering an item's image or
        /// state image starts the delay timer; moving anywhere else hides the preview and stops the
        /// timer.
        /// </summary>
        private void OnListItemsMouseMove(object sender, MouseEventArgs e) {
            ListViewHitTestInfo testInfo = this.ListView.HitTest2(e.Location);
            ListViewItem item = testInfo.Item;

            this.ListView.Cursor = item != null ? Cursors.Hand : Cursors.Default;

            if (!this.EnablePopupPreviews) {
                return;
            }

            ListViewItemEx itemEx = item as ListViewItemEx;
            _currentlyHighlightedItem = itemEx;

            bool overItem = itemEx != null && (
                (testInfo.Location & ListViewHitTestLocations.StateImage) != 0 ||
                (testInfo.Location & ListViewHitTestLocations.Image) != 0);

            if (overItem) {
                _itemToPreview = itemEx;
                this._showPopupTimer.Start();
            } else {
                HideItemPreview();
            }
        }

        /// <summary>
        /// Leaving the list closes any preview and cancels a pending one.
        /// </summary>
        private void OnListItemsMouseLeave(object sender, EventArgs e) {
            if (this.EnablePopupPreviews) {
                HideItemPreview();
            }
        }

        /// <summary>
        /// The "show more" request loads all remaining data.
        /// </summary>
        private void OnMoreInfoRequested(object sender, EventArgs e) {
            this.RequestAllData();
        }

        /// <summary>
        /// Invoked by ListViewPanel when dive in button is clicked.
        /// </summary>
        /// <param name="item">Listview item beloung to the dive-in button clicked</param>
        private void OnDiveIn(ListViewItem item) {

            ListViewItemEx itemEx = item as ListViewItemEx;

            if (itemEx != null) {
                NavigateToItemByClick(itemEx.Item);
            }
        }

        /// <summary>
        /// Holds the mouse arguments of a click until it is known not to be part of a double click.
        /// </summary>
        private class SingleClickState {
            public MouseEventArgs MouseEventArgs;
        }

        /// <summary>
        /// Called when the hover delay for showing an item preview has elapsed.
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        private void OnShowPopupTimerEvent(object source, EventArgs e) {
            // The timer is stopped first so each hover produces at most one preview.
            try {
                this._showPopupTimer.Stop();

                UiUtilities.Invoke(
                    delegate {
                        PreviewItemInternal(this._itemToPreview);
                    });
            } catch (Exception exception) {
                ExceptionHandler.HandleAndReport(exception);
            }
        }

        /// <summary>
        /// Called when a single-click threshold for registering a double-click, is profiled.
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        private void OnSingleClickTimerEvent(object source, EventArgs e) {
            // Replays the held click on the UI thread. The pending state is cancelled afterwards
            // in every case, even if handling fails.
            try {
                // Double-click time passed, treat the click as a single click.
                if (_singleClickState != null) {
                    UiUtilities.Invoke(
                        delegate {
                            // Simulate single click on the last listview item we clicked on.
                            OnListItemsClickImpl(_singleClickState.MouseEventArgs);
                        });
                }
            } catch (Exception exception) {
                ExceptionHandler.HandleAndReport(exception);
            }

            CancelSingleClick();
        }

        private void OnToggleSearch(object sender, EventArgs e) {
            bool activateSearch = !this._subSearchActive;

            ActivateSubSearch(activateSearch);
        }

        /// <summary>
        /// Does nothing if the search is already in the requested state. Opening it expands a
        /// minimized panel and focuses the search bar. Closing it resets the query and reloads with
        /// an empty search.
        /// </summary>
        private void ActivateSubSearch(bool activate) {
            try {
                if (_subSearchActive != activate) {
                    _subSearchActive = activate;
                    this.buttonSearch.Selected = this._subSearchActive;

                    if (_subSearchActive && ExpandedCombinedState == State.Minimized) {
                        ExpandedState = State.Normal;
                    }

                    UpdateSearchBar();

                    if (_subSearchActive) {
                        this.panelSearch.Focus();
                    } else {
                        this.panelSearch.ResetSearchQuery();

                        // Re-run search - there is no search
                        ReloadItems(string.Empty);
                    }
                }
            } catch (Exception exception) {
                ExceptionHandler.HandleAndReport(exception);
            }
        }

        /// <summary>
        /// Rows not in the view are ignored. A row that is being previewed keeps its hovered image
        /// while its status and icon refresh.
        /// </summary>
        private void OnItemUpdated(Merced.Item item) {
            ListViewItemEx listItem =
                _listViewItems[GetItemKey(item)] as ListViewItemEx;
            if (listItem == null) return;

            bool hovered = this._currentlyPreviewingItem == listItem;

            UpdateListItemStatus(listItem, hovered);
            UpdateListItemIcon(listItem);
        }

        /// <summary>
        /// The reload is marshalled to the UI thread, and the search is then announced through the
        /// event dispatcher.
        /// </summary>
        public void Search(string text, SearchEventArgs arguments) {
            UiUtilities.Invoke(
                delegate {
                    ReloadItems(text);
                });

            SideBarController.Context.EventDispatcher.NotifySearchInvoked(text, arguments);
        }

        public void SearchAttachment(Model.Item item, ViewActivatedEventArgs args) {
            SideBarController.SearchAttachment(item, args);
        }

        public void SearchMessage(Model.Item item, ViewActivatedEventArgs args) {
            SideBarController.SearchMessage(item, args);
        }

        public System.Windows.Forms.Control Host {
            get { return this; }
        }

        #endregion

        #region Selection Handling
        /// <summary>
        /// The first selected row, or null when nothing is selected. The click handlers act on this
        /// selection, not on the point clicked.
        /// </summary>
        private ListViewItemEx CurrentListViewItem {
            get {
                ListViewItemEx currentListViewItem = null;
                ListViewItem lvi = ListView.SelectedItems.Count == 0 ? null : ListView.SelectedItems[0];
                if (lvi != null) {
                    currentListViewItem = lvi as ListViewItemEx;
                }
                return currentListViewItem;
            }
        }

        

        /// <summary>
        /// Each click replaces any held click and starts the timer with the system double-click
        /// time. OnSingleClickTimerEvent acts on it only if no double click arrives first.
        /// </summary>
        private void OnListItemsClick(object sender, MouseEventArgs e) {
            // We have to implement delay to distinguish between double click and single click
            _singleClickState =
                new SingleClickState { MouseEventArgs = e };
            _singleClickTimer.Interval = SystemInformation.DoubleClickTime;
            _singleClickTimer.Start();
        }

        /// <summary>
        /// A right click opens the context menu at the mouse X, just below the selected row,
        /// adjusted for vertical scrolling. A left click navigates to the item.
        /// </summary>
        private void OnListItemsClickImpl(MouseEventArgs e) {
            if (CurrentListViewItem == null) {
                return;
            }

            // Show context menu for right click.
            if (e.Button == MouseButtons.Right) {
                // Shows the context menu below the clicked item.
                Rectangle bound = CurrentListViewItem.Bounds;

                Point mouseLocation = Cursor.Position;
                mouseLocation = this.ListView.PointToClient(mouseLocation);

                int verticalScrollAdjust = listViewHolder.VerticalScroll.Visible ? listViewHolder.VerticalScroll.Value : 0;

                Point contexMenuLocation = new Point(mouseLocation.X,
                                                     bound.Y + bound.Height - verticalScrollAdjust);

                Merced.Item item = CurrentListViewItem.Item;
                ShowItemContextMenu(item, contexMenuLocation);
            } else if (e.Button == MouseButtons.Left) {
                NavigateToItemByClick(CurrentListViewItem.Item);
            }
        }

        /// <summary>
        /// Cancels the held single click so that a double click launches the item without also
        /// navigating to it.
        /// </summary>
        private void OnListItemsDoubleClick(object sender, MouseEventArgs e) {
            CancelSingleClick();

            if (CurrentListViewItem != null) {
                if (e.Button == MouseButtons.Left) {
                    ViewActivatedEventArgs arguments =
                        new ViewActivatedEventArgs {

                            // The source of an activated traffic is this panel.
                            Source = this,

                            // If the list item panel is being used in the preview panel..
                            SourceType = (this.Parent is PreviewPanel) ?
                                EventSourceType.PreviewItemClick : EventSourceType.ItemClick,

                            // Tell the view that this navigation is manually triggered.
                            ActivatedManually = true
                        };

                    LaunchItem(CurrentListViewItem.Item, arguments);
                }
            }
        }

        #endregion

        #region State Handling

        /// <summary>
        /// Minimizing by any route closes the sub-search.
        /// </summary>
        protected override void OnForcedStateChanged(State previousState, State newState) {
            base.OnForcedStateChanged(previousState, newState);

            HideSubSearchIfMinimized();
        }

        protected override void OnStateChanged(State previousState, State newState) {
            base.OnStateChanged(previousState, newState);

            HideSubSearchIfMinimized();
        }

        private void HideSubSearchIfMinimized() {
            if (ExpandedCombinedState == State.Minimized) {
                ActivateSubSearch(false);
            }
        }

        #endregion

        #region Implementations to IAnimatable

        protected ListViewEx ListView {
            get { return listViewHolder.ListView; }
        }

        /// <summary>
        /// Wraps the handler through GenericUtilities.EventHandler before passing on the sender and
        /// arguments.
        /// </summary>
        private void AnimatorAnimationFinished(object sender, EventArgs e) {
            GenericUtilities.EventHandler<object, EventArgs>(
                this.AnimatorAnimationFinishedImpl).Invoke(sender, e);
        }

        /// <summary>
        /// Runs the size handling that OnSizeChanged skipped while the animation was running.
        /// </summary>
        private void AnimatorAnimationFinishedImpl(object sender, EventArgs e) {
            listViewHolder.OnSizeChanged();

            this.OnSizeChanged(sender, e);
        }
        
        /// <summary>
        /// After this, visibility changes are applied to the animator, and SizeChanged handling
        /// resumes when each animation finishes.
        /// </summary>
        public void SetAnimator(AnimationsPanel animator) {
            this._animator = animator;

            this._animator.AnimationFinished += this.AnimatorAnimationFinished;
        }

        public UserControl AsUserControl {
            get { return this; }
        }

        public AnimationsPanel Animator {
            get { return this._animator; }
        }

        /// <summary>
        /// Also passed to listViewHolder so both skip layout work during animation.
        /// </summary>
        public bool Animating {
            get { return _animating; }
            set {
                _animating = value;
                listViewHolder.Animating = value;
            }
        }
        
        /// <summary>
        /// Forwards only while the panel is not being disposed and an animator is set.
        /// </summary>
        public void Animate(Point location, Size size) {
            if (!this.Disposing && !this.IsDisposed && this.Animator != null) {
                ((IAnimatable)this).Animator.Animate(location, size);
            }
        }

        #endregion

        #region Dispose
        /// <summary>
        /// Event handlers are removed before the components and base control are disposed.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing) {

                this.UnsubscribeFromEvents();

                if (components != null) {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }
        #endregion

        #region Windows Form Designer generated code
        /// <summary>
        /// This method is required for Windows Forms designer support.
        /// Do not change the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container ();
            var backGrippieColors = new Priberex.Merced.Outlook.Utilities.RectangleColors();
            var componentResourceManager = new System.ComponentModel.ComponentResourceManager(typeof(Priberex.Merced.Outlook.Ui.Panels.ListItemsPanel));
            var rectangleColors1 = new Priberex.Merced.Outlook.Utilities.RectangleColors();
            this.listViewHolder = new Priberex.Merced.Outlook.Ui.Controls.ListViewPanel();
            this.iconImageList = new System.Windows.Forms.ImageList(this.components);
            this.previewImageList = new System.Windows.Forms.ImageList(this.components);
            this.buttonSearch = new Priberex.Merced.Outlook.Ui.Controls.ButtonEx();
            this.panelSearch = new Priberex.Merced.Outlook.Ui.Core.SearchBar();
            this.labelStatus = new System.Windows.Forms.Label();
            contentPane.SuspendLayout();
            this.SuspendLayout();
            // 
            // contentPane
            // 
            contentPane.Controls.Add(this.labelStatus);
            // 
            // listViewHolder
            // 
            this.listViewHolder.Anchor = (System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right);
            this.listViewHolder.AutoScroll = true;
            this.listViewHolder.BackColor = System.Drawing.Color.White;
            this.listViewHolder.EnableShowMore = false;
            this.listViewHolder.Location = new System.Drawing.Point(1, 28);
            this.listViewHolder.Name = "listViewHolder";
            this.listViewHolder.Size = new System.Drawing.Size(245, 85);
            this.listViewHolder.TabIndex = 15;
            // 
            // iconImageList
            // 
            this.iconImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.iconImageList.ImageSize = Priberex.Merced.Outlook.Ui.Panels.ListItemsPanel.ImageListIconSize;
            this.iconImageList.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // buttonSearch
            // 
            this.buttonSearch.BackColor = System.Drawing.Color.FromArgb (197, 203, 207);
            this.buttonSearch.BackColorBegin = System.Drawing.Color.Empty;
            this.buttonSearch.BackColorEnd = System.Drawing.Color.Empty;
            this.buttonSearch.BaseColor = System.Drawing.Color.Empty;
            this.buttonSearch.BorderColor = System.Drawing.Color.Empty;
            this.buttonSearch.BorderWidth = 0;
            this.buttonSearch.CornerRadius = 0;
            this.buttonSearch.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.buttonSearch.Data = null;
            this.buttonSearch.DisplayName = null;
            this.buttonSearch.EnableGradient = false;
            this.buttonSearch.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(171, 217, 233);
            this.buttonSearch.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonSearch.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.buttonSearch.HoveredBorderColor = System.Drawing.Color.Empty;
            this.buttonSearch.HoveredBorderWidth = 0;
            this.buttonSearch.Image = Priberex.Merced.Outlook.Ui.Assets.Assets.SearchPanel;
            this.buttonSearch.Location = new System.Drawing.Point(5, 9);
            this.buttonSearch.Margin = new System.Windows.Forms.Padding (0);
            this.buttonSearch.Name = "buttonSearch";
            this.buttonSearch.Selected = false;
            this.buttonSearch.Size = new System.Drawing.Size (14, 14);
            this.buttonSearch.StyleName = "HeaderPanelButton";
            this.buttonSearch.TabIndex = 24;
            this.buttonSearch.TabStop = false;
            this.buttonSearch.UseVisualStyleBackColor = false;
            // 
            // panelSearch
            // 
            this.panelSearch.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelSearch.BackColor = System.Drawing.Color.FromArgb(246, 246, 246);
            this.panelSearch.BackColorBegin = System.Drawing.Color.Empty;
            this.panelSearch.BackColorEnd = System.Drawing.Color.Empty;
            this.panelSearch.BaseColor = System.Drawing.Color.White;
            this.panelSearch.BorderColor = System.Drawing.Color.FromArgb(168, 168, 168);
            this.panelSearch.BorderColors = rectangleColors1;
            this.panelSearch.BorderCorner = Priberex.Merced.Outlook.Utilities.RectangleCorner.All;
            this.panelSearch.BorderSide = Priberex.Merced.Outlook.Utilities.RectangleSide.Bottom;
            this.panelSearch.BorderWidth = 1;
            this.panelSearch.Controller = null;
            this.panelSearch.CornerRadius = 0;
            this.panelSearch.CornerRadiusLeftBottom = 0;
            this.panelSearch.CornerRadiusLeftTop = 0;
            this.panelSearch.CornerRadiusRightBottom = 0;
            this.panelSearch.CornerRadiusRightTop = 0;
            this.panelSearch.EnableGradient = true;
            this.panelSearch.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.panelSearch.Hint = global::Priberex.Merced.Outlook.Properties.Resources.SubSearchHint;
            this.panelSearch.Location = new System.Drawing.Point(1, 26);
            this.panelSearch.Name = "panelSearch";
            this.panelSearch.OverrideKeyboardHandling = false;
            this.panelSearch.SearchIcon = Priberex.Merced.Outlook.Ui.Assets.Assets.SearchIconSmall;
            this.panelSearch.SearchText = "";
            this.panelSearch.Size = new System.Drawing.Size(247, 19);
            this.panelSearch.StyleName = "SearchBar";
            this.panelSearch.TabIndex = 27;
            // 
            // labelStatus
            // 
            this.labelStatus.BackColor = System.Drawing.Color.White;
            this.labelStatus.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelStatus.ForeColor = System.Drawing.Color.Silver;
            this.labelStatus.Location = new System.Drawing.Point(0, 0);
            this.labelStatus.Name = "labelStatus";
            this.labelStatus.Size = new System.Drawing.Size(245, 78);
            this.labelStatus.TabIndex = 28;
            this.labelStatus.Text = Priberex.Merced.Outlook.Ui.Panels.ListItemsPanel.LoadingStatusDefault;
            this.labelStatus.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.labelStatus.Visible = false;
            // 
            // previewImageList
            // 
            this.previewImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.previewImageList.ImageSize = Priberex.Merced.Outlook.Ui.Panels.ListItemsPanel.PreviewImageListIconSize;
            this.previewImageList.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // ListItemsPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF (6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BaseColor = System.Drawing.Color.FromArgb(238, 238, 238);
            this.BorderColor = System.Drawing.Color.FromArgb(168, 168, 168);
            this.BorderColors = backGrippieColors;
            this.BorderWidth = 1;
            this.Controls.Add(this.panelSearch);
            this.Controls.Add(this.listViewHolder);
            this.Controls.Add(this.buttonSearch);
            this.ItemStyle = "ItemProperty";
            this.Name = "ListItemsPanel";
            this.StyleName = "ListItemsPanel";
            this.Controls.SetChildIndex(this.buttonSearch, 0);
            this.Controls.SetChildIndex(this.panelHeader, 0);
            this.Controls.SetChildIndex(this.contentPane, 0);
            this.Controls.SetChildIndex(this.listViewHolder, 0);
            this.Controls.SetChildIndex(this.panelSearch, 0);
            contentPane.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
        private bool _animating;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Hosts the ListView used throughout this class and its "show more" control; it is
        /// protected so subclasses can reach it.
        /// </summary>
        protected ListViewPanel listViewHolder;
        protected System.Windows.Forms.ImageList previewImageList;
        protected System.Windows.Forms.ImageList iconImageList;
        protected ButtonEx buttonSearch;
        /// <summary>
        /// Its Controller is set to this panel in the constructor, and UpdateSearchBar shows it
        /// only while the sub-search is open.
        /// </summary>
        private SearchBar panelSearch;
        /// <summary>
        /// Fills the content pane; its text and visibility are set only by UpdateStatusLabel.
        /// </summary>
        private System.Windows.Forms.Label labelStatus;
    }
}
