using System;
using System.Collections;
using System.Linq;
using System.Windows.Forms;

using Priberex.Merced.Outlook.Ui.Controls;
using Priberex.Merced.Outlook.Utilities;

namespace Priberex.Merced.Outlook.Ui.Panels
{
	/// <summary>
	/// Represents data for a panel state changing event.
	/// </summary>
	public class StateChangedEventArgs : EventArgs
	{
		/// <summary>
		/// Initializes a new instance of the StateChangedEventArgs class.
		/// </summary>
		public StateChangedEventArgs(ItemsPanel panel, ItemsPanel.State previousState, ItemsPanel.State newState)
		{
			_panel = panel;
			_previousState = previousState;
			_newState = newState;
		}

		/// <summary>
		/// Panel that changes state.
		/// </summary>
		public ItemsPanel Panel
		{
			get { return _panel; }
		}

		/// <summary>
		/// Panel previous state.
		/// </summary>
		public ItemsPanel.State PreviousState
		{
			get { return _previousState; }
		}

		/// <summary>
		/// Panel new state.
		/// </summary>
		public ItemsPanel.State NewState
		{
			get { return _newState; }
		}

		// Private fields
		private readonly ItemsPanel _panel = null;
		private readonly ItemsPanel.State _previousState = ItemsPanel.State.None;
		private readonly ItemsPanel.State _newState = ItemsPanel.State.None;
	}

	/// <summary>
	/// Defines an items panel.
	/// </summary>
	public partial class ItemsPanel : DataPanel, Core.INameable
	{
		#region State enumeration

		/// <summary>
		/// The expanded states of a panel.
		/// </summary>
		public enum State {
			/// <remarks/>
			None,
			/// <remarks/>
			Normal,
			/// <remarks/>
			Maximized,
			/// <remarks/>
			Minimized,
			/// <remarks/>
			Closed
		}

		#endregion

		#region Auxiliary methods

		/// <summary>
		/// Initializes the panel.
		/// </summary>
		protected ItemsPanel()
		{
			EnableMultiPaging = false;
			CurrentItem = null;
			CurrentException = null;

			InitializeComponent();
			// Buttons must be created before SubscribeToEvents, which attaches handlers to them.
			InitializeButtons();
			SubscribeToEvents();

			// The style name is set after InitializeComponent, because the designer assigns null
			// to it.
			panelHeader.StyleName = "HeaderPanel";
		}

		/// <summary>
		/// Disposes contained resources of the panel.
		/// </summary>
		private void DisposeImpl()
		{
			UnsubscribeFromEvents();
			// A hide timer left running would lay out the disposed panel's header buttons.
			_hideButtonsTimer.Dispose();
			_showButtonsTimer.Dispose();
		}
		#endregion


		#region Subscribe/unsubscribe to events

		/// <summary>
		/// Subscribes to events.
		/// </summary>
		private void SubscribeToEvents()
		{
			panelHeader.DoubleClick += GenericUtilities.EventHandler<object, EventArgs>(OnHeaderClicked).Invoke;
			panelHeader.MouseEnter += GenericUtilities.EventHandler<object, EventArgs>(OnHeaderMouseEnter).Invoke;
			Load += GenericUtilities.EventHandler<object, EventArgs>(OnControlLoaded).Invoke;
			_hideButtonsTimer.Tick += GenericUtilities.EventHandler<object, EventArgs>(OnHideButtonsTimerEvent).Invoke;
			_showButtonsTimer.Tick += GenericUtilities.EventHandler<object, EventArgs>(OnShowButtonsTimerEvent).Invoke;

			buttonClose.Click += GenericUtilities.EventHandler<object, EventArgs>(OnCloseClicked).Invoke;
			// Close and menu clicks are also reported to the event dispatcher. Resize clicks are
			// not.
			buttonClose.Click += GenericUtilities.EventHandler<object, EventArgs>(OnButtonClicked).Invoke;
			buttonIncrease.Click += GenericUtilities.EventHandler<object, EventArgs>(OnIncreaseSizeClicked).Invoke;
			buttonDecrease.Click += GenericUtilities.EventHandler<object, EventArgs>(OnDecreaseSizeClicked).Invoke;
			buttonMenu.Click += GenericUtilities.EventHandler<object, EventArgs>(OnShowMenuClicked).Invoke;
			buttonMenu.Click += GenericUtilities.EventHandler<object, EventArgs>(OnButtonClicked).Invoke;
		}

		/// <summary>
		/// Unsubscribes from events.
		/// </summary>
		private void UnsubscribeFromEvents()
		{
		}
		#endregion

		#region Control handling methods

		public override void ClearControl()
		{
			base.ClearControl();

			CurrentItem = null;
			CurrentException = null;
		}

		/// <summary>
		/// Provides handler for the Loaded event.
		/// </summary>
		/// <param name="sender">Sender of the event.</param>
		/// <param name="e">Arguments of the event.</param>
		private void OnControlLoaded(object sender, EventArgs e)
		{
            UpdateStateButtons();
			UpdateHeaderButtons();
		}

		public override void SaveState()
		{
			// Persists only the user state, never the forced state, so a forced state is not
			// restored on load.
			Context.StateManager.SetPropertyValue(GetStateKey(), (int)ExpandedState);
		}

		public override void LoadState()
		{
			var value = Context.StateManager.GetPropertyValue(GetStateKey());
			// Ignores a missing value or one of another type, so the panel keeps its current
			// state. A stored int outside the enum range is still cast and assigned.
			if (value != null && value is int)
			{
				ExpandedState = (State)value;
			}
		}

		private string GetStateKey()
		{
			// Reads Parent, so it needs the panel to be parented before SaveState or LoadState.
			// The key is, for example, "MainPane.ItemsPanel.State", so the same panel type under
			// different parents keeps separate state.
			var parentType = Parent.GetType().Name;
			var thisType = GetType().Name;
			var category = parentType + "." + thisType;
			return category + "." + StateKey;
		}
		#endregion

		#region Initialize buttons

		/// <summary>
		/// Initializes the buttons.
		/// </summary>
		private void InitializeButtons()
		{
			_hideButtonsTimer.Interval = HideButtonsTimerInterval;
			_showButtonsTimer.Interval = ShowButtonsTimerInterval;

			buttonClose = CreateHeaderButton(Assets.Assets.ClosePanel, TooltipClosePanel);
			buttonClose.StyleName = "HeaderPanelButton";
			buttonClose.DisplayName = "Close Panel";
			AddHeaderButton(buttonClose);

			buttonIncrease = CreateHeaderButton(Assets.Assets.MaximizePanel, TooltipMaximizePanel);
			buttonIncrease.StyleName = "HeaderPanelButton";
			AddHeaderButton(buttonIncrease);

			buttonDecrease = CreateHeaderButton(Assets.Assets.MinimizePanel, TooltipMinimizePanel);
			buttonDecrease.StyleName = "HeaderPanelButton";
			AddHeaderButton(buttonDecrease);

			buttonMenu = CreateHeaderButton(Assets.Assets.PanelMenu, TooltipPanelMenu);
			buttonMenu.StyleName = "HeaderPanelButton";
			buttonMenu.DisplayName = "Panel Menu";
			AddHeaderButton(buttonMenu);
		}
		#endregion

		#region private consts and events

		private const int HideButtonsTimerInterval = 100;
		private const int ShowButtonsTimerInterval = 100;
		private const string StateKey = "State";

		#endregion

		#region Public event

		/// <summary>
		/// Occurs when the state changes,
		/// </summary>
		public event EventHandler StateChanged;

		/// <summary>
		/// Occurs when the forced state changes,
		/// </summary>
		public event EventHandler ForcedStateChanged;

		#endregion

		#region Private fields

		private State _state = State.Normal;
		private State _forcedState = State.None;

		private bool _headerHovered = false;

		private bool _enableResizing = true;
		private bool _enableCollapsing = false;
		private bool _enableHeader = true;
		private bool _enableMenu = false;

		private readonly System.Collections.Generic.List<ButtonEx> _headerButtons = new System.Collections.Generic.List<ButtonEx>();
		private readonly ContextMenuStrip _commandsMenu = new ContextMenuStrip();

		private Control _content = null;

		private readonly Timer _hideButtonsTimer = new Timer();
		private readonly Timer _showButtonsTimer = new Timer();

		#endregion

		#region Buttons

		private ButtonEx buttonClose;
		private ButtonEx buttonIncrease;
		private ButtonEx buttonDecrease;
		private ButtonEx buttonMenu;
		#endregion

		#region Consts for Buttons

		private const string TooltipClosePanel = "Close this panel";
		private const string TooltipMaximizePanel = "Maximize this panel";
		private const string TooltipMinimizePanel = "Minimize this panel";
		private const string TooltipRestorePanel = "Restore size of this panel";
		private const string TooltipPanelMenu = "Show more actions";

		private const int MenuButtonWidth = 200;
		private const int MenuButtonHeight = 22;
		private const int MenuSeparatorHeight = 6;
		private const int GapBetweenHeaderButtons = 2;
		private const int HeaderButtonsRightMargin = 4;
		private const int HeaderButtonWidth = 14;
		private const int HeaderButtonHeight = 14;

		#endregion

		#region Public Properties, Getters, Setters and Methods

	    public string ItemStyle { get; set; }

	    protected Priberex.Merced.Core.Query.ISnippetSearch PreparedSearch { get { return _preparedSearch; } }

	    public string SearchCriteria
		{
			get { return _subSearchString; }
			set
			{
				_subSearchString = value;
				if (!string.IsNullOrEmpty(value))
				{
					_preparedSearch = Priberex.Merced.Core.Query.SnippetUtility.PrepareSearch(value);
				}
				else
				{
					_preparedSearch = null;
				}
				OnSearchModified(value);
			}
        }

		/// <summary>
		/// Gets or sets the title of the panel.
		/// </summary>
		protected string Header
		{
			get
			{
				return panelHeader.Title;
			}
			set
			{
				panelHeader.Title = value;
			}
		}

		/// <summary>
		/// Gets or sets the icon of the panel.
		/// </summary>
		protected System.Drawing.Image Icon
		{
			get { return panelHeader.Icon; }
			set { panelHeader.Icon = value; }
		}

		/// <summary>
		/// Gets or sets the current item to the panel.
		/// </summary>
		protected Model.Item CurrentItem
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the current exception to the panel.
		/// </summary>
		protected Exception CurrentException
		{
			get;
			set;
		}

		protected Priberex.Merced.Core.INode CurrentNode
		{
			get
			{
				var node = CurrentItem != null ? CurrentItem.Node : null;
				return node;
			}
		}

		private Core.AsyncQueryState _queryState;
		/// <summary>
		/// Assigning a new query state first cancels the previous one, so only the latest request
		/// stays active. Assigning null also cancels the current one.
		/// </summary>
		private Core.AsyncQueryState QueryState { get { return _queryState; } set { if (_queryState != null) { _queryState.Cancel(); } _queryState = value; } }

		private Priberex.Merced.Core.NodeKind _nodeKind;
		public Priberex.Merced.Core.NodeKind NodeKind { get { return _nodeKind; } set { _nodeKind = value; } }

		private Model.RelationKind _relationKind = Model.RelationKind.Related | Model.RelationKind.Direct | Model.RelationKind.Metadata;
		public Model.RelationKind RelationKind { get { return _relationKind; } set { _relationKind = value; } }

		private string _subSearchString = string.Empty;
		private Priberex.Merced.Core.Query.ISnippetSearch _preparedSearch;

		/// <summary>
		/// Gets or sets if resizing is enabled for the current order.
		/// </summary>
		public bool EnableResizing
		{
			get
			{
				return _enableResizing;
			}
			set
			{
				_enableResizing = value;
				UpdateStateButtons();
			}
		}

		/// <summary>
		/// Gets or sets whether collapsing is enabled for the panel.
		/// </summary>
		public bool EnableCollapsing
		{
			get
			{
				return _enableCollapsing;
			}
			set
			{
				_enableCollapsing = value;
				UpdateStateButtons();
			}
		}

		/// <summary>
		/// Gets or sets whether the command menu button is visible.
		/// </summary>
		public bool EnableMenu
		{
			get
			{
				return _enableMenu;
			}
			set
			{
				_enableMenu = value;
				UpdateStateButtons();
			}
		}

		/// <summary>
		/// Gets or sets wheter the panel has a header. If false, content may be scrolled to top.
		/// </summary>
		public bool EnableHeader
		{
			get { return _enableHeader; }
			set
			{
				_enableHeader = value;
				UpdateHeaderVisibility();
			}
		}

	    public bool EnableMultiPaging { get; set; }

	    private bool HeaderHovered
		{
			get { return _headerHovered; }
			set
			{
				_headerHovered = value;
				UpdateHeaderButtons();
			}
		}

		/// <summary>
		/// Gets or sets forced state to the panel.
		/// </summary>
		public State ExpandedForcedState
		{
			get
			{
				return _forcedState;
			}
			// Raises ForcedStateChanged even when the value is unchanged. Unlike ExpandedState, it
			// has no equality check.
			set
			{
				var previousState = _forcedState;
				_forcedState = value;
				UpdateStateButtons();
				UpdateVisibility();
				OnForcedStateChanged(previousState, _forcedState);
			}
		}

		/// <summary>
		/// Gets or sets state to the panel.
		/// </summary>
		public State ExpandedState
		{
			get
			{
				return _state;
			}
			set
			{
				// Compares against the combined state, not _state, so setting the value already
				// shown by a forced state is a no-op. For example, with _forcedState Maximized and
				// _state Normal, setting Maximized returns early and leaves the forced state in
				// place.
				if (ExpandedCombinedState == value)
				{
					return;
				}

			    // The previous state is read before _state and _forcedState change, so the event
			    // reports what the user saw, which may be the forced state rather than the stored
			    // one.
			    var previousState = ExpandedCombinedState;
				_state = value;
				// A user-chosen state always clears any forced state, so the new value takes
				// effect at once.
				_forcedState = State.None;
			
				UpdateStateButtons();
				UpdateVisibility();
				OnStateChanged(previousState, _state);
			}
		}

		/// <summary>
		/// Sets both states directly and raises no StateChanged or ForcedStateChanged event. The
		/// equality short-circuit of ExpandedState is also skipped.
		/// </summary>
		public void SetExpandedStates(State expandedState, State forcedState)
		{
			_state = expandedState;
			_forcedState = forcedState;

			UpdateStateButtons();
			UpdateVisibility();
		}

		/// <summary>
		/// Gets state to the panel.
		/// </summary>
		protected State ExpandedCombinedState
		{
			// The forced state wins whenever it is not None. Otherwise the stored user state
			// decides what is shown and which buttons appear.
			get
			{
				var state = ExpandedForcedState;
				if (state == State.None)
				    state = ExpandedState;
				return state;
			}
		}

		public virtual string DisplayName { get; set; }

		#endregion

		#region Button methods

		/// <summary>
		/// Adds a button to the panel.
		/// </summary>
		/// <param name="button">Button to add.</param>
		protected void AddHeaderButton(ButtonEx button)
		{
			// Adding the same button twice is ignored, so it is never added twice to the layout
			// list or the Controls collection.
			if (_headerButtons.Contains(button))
			{
				return;
			}
			_headerButtons.Add(button);
			Controls.Add(button);
			UpdateHeaderButtons();
		}

        protected int MenuButtonCount { get { return _commandsMenu.Items.Count; } }

        protected void AddMenuButton(ToolStripItem menuButton)
        {
            _commandsMenu.Items.Add(menuButton);
        }

		/// <summary>
		/// Crates a menu button.
		/// </summary>
		/// <param name="text">Text of the button</param>
		/// <returns></returns>
		protected ToolStripMenuItem CreateMenuButton(string text)
		{
			// Every menu item gets the literal name "text", not the text value passed in.
			var menuButton = new ToolStripMenuItem
			{
			    Name = "text",
				Size = new System.Drawing.Size(MenuButtonWidth, MenuButtonHeight),
				Text =  text
			};
			return menuButton;
		}

		/// <summary>
		/// Crates a menu separator.
		/// </summary>
		/// <returns>Instance of the menu separator.</returns>
		protected ToolStripSeparator CreateMenuSeparator()
		{
		    var separator = new ToolStripSeparator
		    {
		        Size = new System.Drawing.Size(MenuButtonWidth, MenuSeparatorHeight)
		    };
		    return separator;
		}

		/// <summary>
		/// Creates a header button with defined icon and toolip.
		/// </summary>
		/// <param name="image">Icon of the button.</param>
		/// <param name="tooltip">Tooltip of the button.</param>
		/// <returns></returns>
		protected ButtonEx CreateHeaderButton(System.Drawing.Image image, string tooltip)
		{
			var button = new ButtonEx();
			
			button.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
			button.Size = new System.Drawing.Size(HeaderButtonWidth, HeaderButtonHeight);
			button.Image = image;
			button.ToolTip = tooltip;
			return button;
		}

		/// <summary>
		/// Refresh state of items panel header buttons.
		/// </summary>
		protected void UpdateHeaderButtons()
		{
			// Buttons are laid out right to left, starting about 20 scaled pixels plus the right
			// borders from the right edge. With width 247, scale 1 and zero borders, the first
			// button sits at x=227 and the next at 227-14-2=211.
			var left = Width - (RightBorders + (int)(20d * StyleManager.HorizontalScalingFactor));
			var top = (panelHeader.Height - HeaderButtonHeight) / 2 + GapBetweenHeaderButtons;
			// Sets the buttons' z-order: index 0 brings them to the front while hovered, and 100
			// pushes them behind the other controls.
			var position = HeaderHovered ? 0 : 100;
			// Hidden buttons take no slot, so the visible ones close up to the right. Order
			// follows insertion: close, increase, decrease, menu.
			foreach (var button in _headerButtons.Where(button => button.Visible))
			{
				button.Location = new System.Drawing.Point(left, top);
				Controls.SetChildIndex(button, position);
				left = left - button.Width - (int)(GapBetweenHeaderButtons * StyleManager.HorizontalScalingFactor);
			}
		}
		#endregion

		#region Private methods

		/// <summary>
		/// Updates visibility of the header.
		/// </summary>
		private void UpdateHeaderVisibility()
		{
			if (_enableHeader)
			{
				panelHeader.Visible = true;
				// Leaves a 1-pixel gap below the header. Without a header, the content moves up to
				// the top border.
				contentPane.Top = panelHeader.Bottom + 1;
			}
			else
			{
				panelHeader.Visible = false;
				contentPane.Top = TopBorders;
			}
		}

		public bool IsMatchingData(Core.AsyncQueryState state)
		{
		    var nodeKind = state.NodeKind;
		    var relationKind = state.RelationKind;
		    var searchCriteria = state.SearchCriteria;
		    return IsMatchingData(nodeKind, relationKind, searchCriteria);
		}
	    public bool IsMatchingData(Priberex.Merced.Core.NodeKind nodeKind, Model.RelationKind relationKind, string searchCriteria)
		{
			// The criteria must match exactly, and plain string equality tells null apart from
			// empty. Node kinds need at least one common flag.
			var criteriaResult = searchCriteria == SearchCriteria;
			var nodeTypesResult = ((NodeKind & nodeKind) != 0); 
		    // Equality also covers the case where both relation kinds are zero, which the bitwise
		    // test alone would reject.
		    var relationsResult = (RelationKind == relationKind) || ((RelationKind & relationKind) != 0); 

		    var result = (criteriaResult && nodeTypesResult && relationsResult);
		    return result;
		}

	    public void PreInitializeData(Core.AsyncQueryState state)
		{
            // Data meant for another panel's node kind, relation kind or criteria is ignored, and
            // any running query is left alone.
            if (!IsMatchingData(state))
            {
                return;
            }

            QueryState = state;
			RequestInitialData();
		}

		public void InitializeData(Utilities.NodeEnumerator nodeEnumerator)
		{
			CurrentItem = View.CurrentItem;
			CurrentException = nodeEnumerator.Exception;
			InitializeItems(nodeEnumerator);
		}

	    public void InitializeData(System.Collections.Generic.IEnumerable<Model.Item> items)
		{
			CurrentItem = View.CurrentItem;
			CurrentException = null;
			InitializeItems(items);
		}

	    private void InitializeItems(Utilities.NodeEnumerator nodeEnumerator)
		{
            if (!IsMatchingData(nodeEnumerator.NodeKind, nodeEnumerator.RelationKind, nodeEnumerator.SearchCriteria))
			{
				return;
			}

			// Clear the existing lines, otherwise we'll be just adding more and more lines every time we select a different item, regardless
			UiUtilities.Invoke(ClearControl);

			CurrentItem = View.CurrentItem;
			CurrentException = nodeEnumerator.Exception;

		    // Items are prepared on the calling thread. Only the list update and refresh are
		    // posted to the UI thread.
		    var itemsToAdd = OnInitializeItems(nodeEnumerator);
			
            UiUtilities.InvokeAsync(() =>
			{
				UpdateListContent(itemsToAdd);
				OnControlLoaded();
				UpdateControl();
			});
		}

        public void InitializeItems(System.Collections.Generic.IEnumerable<Model.Item> items)
		{
			// Clear the existing lines, otherwise we'll be just adding more and more lines every time we select a different item, regardless
			ClearControl();

			CurrentItem = View.CurrentItem;

			var itemsToAdd = OnInitializeItems(items);

			UpdateListContent(itemsToAdd);
			OnControlLoaded();
			UpdateControl();

		}

        protected virtual System.Collections.Generic.IEnumerable<Priberex.Merced.Core.Query.OrderBySettings> GetCurrentOrderBySettings()
        {
            return null;
        }

        protected virtual System.Collections.Generic.IEnumerable<Priberex.Merced.Core.Query.IFilter> GetCurrentFilters()
        {
            return null;
        }

        protected void RequestInitialData()
        {
            // With multi-paging on, only the first page is requested. Otherwise all data is
            // fetched in one request. QueryState must be set before this call or it throws.
            if (EnableMultiPaging)
            {
                QueryState.RequestFirstPageData(GetCurrentFilters(), GetCurrentOrderBySettings());
            }
            else
            {
                QueryState.RequestAllData(GetCurrentFilters(), GetCurrentOrderBySettings());
            }

		    OnConrolLoading();
		    UpdateControl();
		}

        /// <summary>
        /// Fetches everything regardless of EnableMultiPaging, for example after only the first
        /// page was loaded.
        /// </summary>
        protected void RequestAllData()
        {
			QueryState.RequestAllData(GetCurrentFilters(), GetCurrentOrderBySettings());
			OnConrolLoading();
			UpdateControl();
		}

		/// <summary>
		/// Updates whether the panel is visible.
		/// </summary>
		private void UpdateVisibility()
		{
			Visible = ExpandedCombinedState != State.Closed;
		}

		/// <summary>
		/// Associates control with the panel body.
		/// </summary>
		/// <param name="control">Control to associate.</param>
		protected void SetContent(Control control)
		{
			var old = _content;
			// The old content is removed before the new one is added, so only one body control is
			// ever docked in the pane.
			if (old != null)
			{
				contentPane.Controls.Remove(old);
			}
			_content = control;
			contentPane.Controls.Add(control);
			control.Dock = DockStyle.Fill;

			if (old != null) 
			{
				// The handler is rebuilt through GenericUtilities.EventHandler. Removing it only
				// works if that wrapper hands back an equal delegate.
				old.MouseEnter -= GenericUtilities.EventHandler<object, EventArgs>(OnHeaderMouseEnter).Invoke;
			}
			if (_content != null)
			{
				_content.MouseEnter += GenericUtilities.EventHandler<object, EventArgs>(OnHeaderMouseEnter).Invoke;
			}
		}
		#endregion

		#region Virtual Methods

		/// <summary>
		/// Raises the OnStateChanged event
		/// </summary>
		protected virtual void OnStateChanged(State previousState, State newState)
		{
			// Returns early when nobody is subscribed, so the dispatcher is only notified if at
			// least one StateChanged handler exists. The same happens when the state did not
			// actually change.
			if (StateChanged == null || previousState == newState)
			{
				return;
			}

			var args = new StateChangedEventArgs(this, previousState, newState);
			StateChanged(this, args);
			Context.EventDispatcher.NotifyItemsPanelStateChanged(args);
		}

		/// <summary>
		/// Raises the OnForcedStateChanged event
		/// </summary>
		protected virtual void OnForcedStateChanged(State previousState, State newState)
		{
			if (ForcedStateChanged == null)
			{
				return;
			}

			var args = new StateChangedEventArgs(this, previousState, newState);
			ForcedStateChanged(this, args);
		}

		#endregion

		#region Event Handling Methods of Buttons

		/// <summary>
		/// Updates visibility, tooltips and images of the state buttons.
		/// </summary>
		private void UpdateStateButtons()
		{
			buttonIncrease.Visible = EnableResizing;
			buttonDecrease.Visible = EnableResizing;
			buttonClose.Visible = EnableCollapsing;
			buttonMenu.Visible = EnableMenu;

			if (ExpandedCombinedState == State.Minimized)
			{
				buttonDecrease.ToolTip = TooltipRestorePanel;
				buttonDecrease.Image = Assets.Assets.NormalizePanel;
				buttonIncrease.ToolTip = TooltipMaximizePanel;
				buttonIncrease.Image = Assets.Assets.MaximizePanel;
			}
			else if (ExpandedCombinedState == State.Maximized)
			{
				buttonDecrease.ToolTip = TooltipMinimizePanel;
				buttonDecrease.Image = Assets.Assets.MinimizePanel;
				buttonIncrease.ToolTip = TooltipRestorePanel;
				buttonIncrease.Image = Assets.Assets.NormalizePanel;
			}
			else
			{
				buttonDecrease.ToolTip = TooltipMinimizePanel;
				buttonDecrease.Image = Assets.Assets.MinimizePanel;
				buttonIncrease.ToolTip = TooltipMaximizePanel;
				buttonIncrease.Image = Assets.Assets.MaximizePanel;
			}
		}

		/// <summary>
		/// Provides handler for the 'Close' button Click event.
		/// </summary>
		/// <param name="sender">Sender of the event.</param>
		/// <param name="e">Arguments of the event.</param>
		private void OnCloseClicked(object sender, EventArgs e)
		{
			ExpandedState = State.Closed;
		}

		/// <summary>
		/// Provides handler for the 'Increase' button Click event.
		/// </summary>
		/// <param name="sender">Sender of the event.</param>
		/// <param name="e">Arguments of the event.</param>
		private void OnIncreaseSizeClicked(object sender, EventArgs e)
		{
			// Clicking maximize on an already maximized panel restores it to Normal. The decrease
			// button toggles Minimized the same way.
			ExpandedState = ExpandedCombinedState == State.Maximized ? State.Normal : State.Maximized;
		}

		/// <summary>
		/// Provides handler for the 'Decrease' button Click event.
		/// </summary>
		/// <param name="sender">Sender of the event.</param>
		/// <param name="e">Arguments of the event.</param>
		private void OnDecreaseSizeClicked(object sender, EventArgs e)
		{
			ExpandedState = ExpandedCombinedState == State.Minimized ? State.Normal : State.Minimized;
		}

		/// <summary>
		/// Provides the Show Menu button Click event.
		/// </summary>
		/// <param name="sender">Sender of the event.</param>
		/// <param name="e">Arguments of the event.</param>
		private void OnShowMenuClicked(object sender, EventArgs e)
		{
			_commandsMenu.Show(buttonMenu, 0, buttonMenu.Height);
		}

		/// <summary>
		/// Provides handler for the Header Clicked event.
		/// </summary>
		/// <param name="sender">Sender of the event.</param>
		/// <param name="e">Arguments of the event.</param>
		private void OnHeaderClicked(object sender, EventArgs e)
		{
			// A double-click toggles between Maximized and Normal, and a minimized panel also
			// maximizes. Closed or None states are left unchanged.
			if (ExpandedCombinedState == State.Minimized || ExpandedCombinedState == State.Normal)
			{
				ExpandedState = State.Maximized;
			}
			else if (ExpandedCombinedState == State.Maximized)
			{
				ExpandedState = State.Normal;
			}
		}

    #endregion

		#region Hover Event For Buttons

		/// <summary>
		/// Provides handler for the Hide Buttons Timer event.
		/// </summary>
		/// <param name="source">Sender of the event.</param>
		/// <param name="e">Parameters of the event.</param>
		private void OnHideButtonsTimerEvent(object source, EventArgs e)
		{
			// The hide timer keeps ticking every 100 ms until the cursor leaves the panel bounds.
			// Then it stops and the header loses its hovered state.
			if (IsHovered())
			{
				return;
			}
			_hideButtonsTimer.Stop();
			HeaderHovered = false;
		}

		/// <summary>
		/// Provides handler for the Show Buttons Timer event.
		/// </summary>
		/// <param name="source">Sender of the event.</param>
		/// <param name="e">Parameters of the event.</param>
		private void OnShowButtonsTimerEvent(object source, EventArgs e)
		{
			// This is a one-shot delay. Buttons show only if the cursor is still over the panel
			// 100 ms after entering.
			_showButtonsTimer.Stop();
			if (IsHovered())
			{
				OnItemsHovered();
			}
		}

		/// <summary>
		/// Provides handler for the Mouse Enter event in the panel header.
		/// </summary>
		/// <param name="sender">Sender of the event.</param>
		/// <param name="e">Parameters of the event.</param>
		private void OnHeaderMouseEnter(object sender, EventArgs e)
		{
			if (!HeaderHovered)
			{
				_showButtonsTimer.Start();
			}
		}

		private bool IsHovered()
		{
			var bounds = new System.Drawing.Rectangle(0, 0, Width, Height);
		    // Checks the cursor against the whole panel in screen coordinates, not just the
		    // header. A disposed panel is never treated as hovered.
		    var result = (!IsDisposed && RectangleToScreen(bounds).Contains(Cursor.Position));
			return result;
		}

		/// <summary>
		/// Makes visible hover buttons on the items.
		/// </summary>
		private void OnItemsHovered()
		{
			if (HeaderHovered)
			{
				return;
			}

			HeaderHovered = true;
			_hideButtonsTimer.Start();
		}
		#endregion

		#region Tool tip Event

		/// <summary>
		/// Provides handler for the ButtonClicked event.
		/// </summary>
		/// <param name="sender">Sender of the event.</param>
		/// <param name="e">Parameters of the event.</param>
		private void OnButtonClicked(object sender, EventArgs e)
		{
			// The sender is passed as a Button. A ButtonEx that does not derive from Button
			// arrives as null.
			var args = new Priberex.Merced.Outlook.Core.ButtonClickedEventArgs(this, sender as System.Windows.Forms.Button);
			Context.EventDispatcher.NotifyButtonClicked(args);
		}

		#endregion

		#region Clean resourses
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				DisposeImpl();

				if (components != null)
					components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion
	}
}
