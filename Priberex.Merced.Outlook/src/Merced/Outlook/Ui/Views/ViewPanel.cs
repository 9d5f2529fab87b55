using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Priberex.Merced.Core;
using Priberex.Merced.Outlook.Core;
using Priberex.Merced.Outlook.Model;
using Priberex.Merced.Outlook.Ui.Controls;
using Priberex.Merced.Outlook.Ui.Core;
using Priberex.Merced.Outlook.Ui.Panels;
using Priberex.Merced.Outlook.Utilities;

namespace Priberex.Merced.Outlook.Ui.Views
{
  public class ViewPanel : UserControl, IStylable
  {
    private IContainer components;
    private string _styleName;
    private OutlookSideBarController _controller;
    private Item _currentItem;
    private Item _initiatingItem;
    private bool _layoutRequired;
    private ViewLayoutEngine _layoutEngine;
    private Stopwatch _layoutStopwatch = new Stopwatch();
    private Timer _layoutDelayTimer;
    private EventHandler _sizeChangedHandler;
    private EventHandler _loadedHandler;
    private EventHandler _layoutTimerHandler;
    private ViewLoadingState _loadingState = ViewLoadingState.NotLoaded;

    private const int LayoutDelay = 300;
    private const int MaximumLayoutDelay = 1000;

    /// <summary>
    /// Initializes a new instance of the <see cref="ViewPanel"/> class.
    /// </summary>
    public ViewPanel()
    {
      InitializeComponent();

      _layoutEngine = new ViewLayoutEngine(this);
      _layoutDelayTimer = new Timer();
      _layoutDelayTimer.Interval = LayoutDelay;
      SubscribeToEvents();
    }

        /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      // Handlers are detached only when components is non-null. Because InitializeComponent never
      // assigns components, this branch does not run as written.
      if (disposing && (components != null))
      {
        DisposeImpl();

        components.Dispose();
        _panels.Clear();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.SuspendLayout();
      // 
      // ViewPanel
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackColor = System.Drawing.Color.White;
      this.Name = "ViewPanel";
      this.Size = new System.Drawing.Size(247, 681);
      this.ResumeLayout(false);

    }
    #endregion

    #region Virtual members

    /// <summary>
    /// Creates the view content.
    /// </summary>
    protected virtual void CreateContent()
    {
    }

    /// <summary>
    /// Destroys the view content.
    /// </summary>
    protected virtual void DestroyContent()
    {
    }
    #endregion

    #region Behavior

    /// <summary>
    /// View icon.
    /// </summary>
    public Image ViewIcon { get; protected set; }

    /// <summary>
    /// View accent color.
    /// </summary>
    public Color ViewColor { get; protected set; }

    /// <summary>
    /// View title.
    /// </summary>
    public string ViewTitle { get; protected set; }


    /// <summary>
    /// Subscribes to control events
    /// </summary>
    private void SubscribeToEvents()
    {
      // The delegates are stored in fields so the same instances can be removed later in
      // UnsubscribeFromEvents.
      _sizeChangedHandler = new EventHandler(GenericUtilities.EventHandler<object, EventArgs>(OnSizeChanged).Invoke);
      SizeChanged += _sizeChangedHandler;

      _loadedHandler = new EventHandler(GenericUtilities.EventHandler<object, EventArgs>(OnControlLoaded).Invoke);
      Load += _loadedHandler;

      _layoutTimerHandler = new EventHandler(GenericUtilities.EventHandler<object, EventArgs>(OnLayoutDelayTimerEvent).Invoke);
      _layoutDelayTimer.Tick += _layoutTimerHandler;
    }

    private void DisposeImpl()
    {
      UnsubscribeFromEvents();
    }

    /// <summary>
    /// Called before the view is activated.
    /// </summary>
    public void BeforeActivated()
    {
      // create child controls (panels) now - before we activate them the first time; if
      // activated before control is loaded, which seems to be potentially possible (!), panels getting
      // RefreshUi.CannotBegin exception when trying to display control, breaking the view
      if (!IsDisposed && !Disposing)
      {
        // Forcing handle creation here means panels exist before their first activation, even when
        // activation comes before Load.
        foreach (var panel in _panels)
        {
          if (!panel.Created)
          {
            panel.CreateControl();
          }
        }
      }
    }

    public virtual void OnViewReady()
    {
    }

    /// <summary>
    /// Called after the view has been deactivated.
    /// </summary>
    public void AfterDeactivated()
    {
    }

    /// <summary>
    /// Unsubscribes from control events
    /// </summary>
    private void UnsubscribeFromEvents()
    {
      // Each handler is cleared after removal, so repeated calls are harmless.
      if (_sizeChangedHandler != null)
      {
        SizeChanged -= _sizeChangedHandler;
        _sizeChangedHandler = null;
      }

      if (_loadedHandler != null)
      {
        Load -= _loadedHandler;
        _loadedHandler = null;
      }

      if (_layoutTimerHandler != null)
      {
        _layoutDelayTimer.Tick -= _layoutTimerHandler;
        _layoutTimerHandler = null;
      }
    }
    #endregion

    #region IStylable Members

    /// <summary>
    /// Gets or sets style name (for custom styling).
    /// </summary>
    public string StyleName
    {
      get { return _styleName; }
      set
      {
        // Setting the same name again neither re-applies the style nor raises StyleNameChanged.
        if(_styleName != value)
        {
          _styleName = value;
          ApplyStyle();
          OnStyleNameChanged();
        }
      }
    }

    public event EventHandler StyleNameChanged;

    /// <summary>
    /// Applies the style.
    /// </summary>
    public virtual void ApplyStyle()
    {
      // Colors are applied only for a style known to the StyleManager. An unknown or null name
      // leaves the current colors unchanged.
      if(StyleManager.HasStyle(StyleName))
      {
        ViewColor = StyleManager.GetColor(StyleName, "Color");
        BackColor = StyleManager.GetColor(StyleName, "PreviewBackColor");
      }
    }
    #endregion

    protected ViewLayoutEngine ViewLayoutEngine
    {
      get { return _layoutEngine; }
    }

    #region State

    public virtual void SaveState()
    {
      foreach(var panel in _panels)
      {
        panel.SaveState();
      }
    }

    public virtual void LoadState()
    {
      foreach(var panel in _panels)
      {
        panel.LoadState();
      }
    }
    #endregion

    #region Panels

    public event EventHandler PanelAdded;
    public event EventHandler LoadingStateChanged;

    private List<DataPanel> _panels = new List<DataPanel>();

    /// <summary>
    /// Adds the panel to the view.
    /// </summary>
    /// <param name="panel">The panel.</param>
    protected void AddPanel(DataPanel panel)
    {
      // The panel is kept in _panels before its events are hooked. A loading-state event raised
      // during the rest of AddPanel therefore already counts this panel.
      _panels.Add(panel);
      SubscribeToPanelEvents(panel);

      // With animations on, the panel is placed inside an AnimationsPanel that takes over its
      // bounds and anchoring. The panel itself is then not added directly to Controls.
      if(panel is IAnimatable && StyleManager.UseAnimations)
      {
        // add the panel within the animations panel
        var animatable = panel as IAnimatable;

        // Guards against wrapping the same animator twice if the panel is added again.
        // Controls.Contains is called with the animator, not with the AnimationsPanel wrapper.
        if(!Controls.Contains(animatable.Animator))
        {
          var bounds = panel.Bounds;
          var anchoring = panel.Anchor;
          var animations = new AnimationsPanel(animatable);
          animations.PanelElement.BorderThickness = new Padding(0);
          animations.Bounds = bounds;
          animations.Anchor = anchoring;
          animations.PanelElement.PanelBorder.Width = 0;  // remove telerik panel border
          Controls.Add(animations);
        }
      }
      else if(!Controls.Contains(panel))
      {
        Controls.Add(panel);
      }

      // adjust app bar height to display options
      if(panel is InfoPanel || panel is ActionsPanel)
      {
        // The height is scaled each time AddPanel runs, so adding the same panel twice scales it
        // twice.
        panel.Height = (int)(panel.Height * StyleManager.VerticalScalingFactor);
      }

      if(panel is ItemsPanel)
      {
        var itemsPanel = panel as ItemsPanel;
        itemsPanel.BackColor = StyleManager.GetColor("SearchItemsPanelHeaderColor");
      }

      // View is set after the panel is in Controls, and PanelAdded is raised last, so handlers see
      // a fully attached panel.
      panel.View = this;

      OnPanelAdded(panel);
    }

    /// <summary>
    /// Removes the panel from the view.
    /// </summary>
    /// <param name="panel">The panel.</param>
    protected virtual void RemovePanel(DataPanel panel)
    {
    }

    /// <summary>
    /// Gets the expanded states of all of the items panels
    /// </summary>
    /// <returns></returns>
    public List<ItemsPanel.State> GetItemsPanelStates()
    {
      return _panels.OfType<ItemsPanel>().Select(panel => panel.ExpandedState).ToList();
    }

    public List<ItemsPanel.State> GetItemsPanelForcedStates()
    {
      return _panels.OfType<ItemsPanel>().Select(panel => panel.ExpandedForcedState).ToList();
    }

    /// <summary>
    /// Gets the current perspectives of all of the list items panels
    /// </summary>
    /// <returns></returns>
    internal List<ItemProperty> GetListItemsPanelPerspectives()
    {
      return _panels.OfType<ListItemsPanel>()
        .Select(panel => panel.CurrentPerspective).ToList();
    }

    internal List<ItemProperty> GetListItemsPanelSortSettings()
    {
      return _panels.OfType<ListItemsPanel>()
        .Select(panel => panel.SortedByProperty).ToList();
    }

    /// <summary>
    /// Sets the expanded states of all of the items panels
    /// </summary>
    public void SetItemsPanelStates(List<ItemsPanel.State> states, List<ItemsPanel.State> forcedStates)
    {
      var panels = _panels.OfType<ItemsPanel>().ToList();
      // States are matched to ItemsPanels by position in the order they were added. The lists must
      // come from GetItemsPanelStates and GetItemsPanelForcedStates on a view with the same panel
      // order. If states is longer than either the panel list or forcedStates, an
      // ArgumentOutOfRangeException is thrown.
      for(int i = 0; i < states.Count; i++)
      {
        panels[i].SetExpandedStates(states[i], forcedStates[i]);
      }
    }

    public void SetListItemsPanelPerspective(List<ItemProperty> perspectives, List<ItemProperty> sortSettings)
    {
      var panels = _panels.OfType<ListItemsPanel>().ToList();
      // Perspectives are matched to ListItemsPanels by position in the order they were added.
      // sortSettings must be at least as long as perspectives, and so must the panel list, or
      // indexing throws.
      for(int i = 0; i < perspectives.Count; i++)
      {
        panels[i].SetOrderGroupSettings(perspectives[i], sortSettings[i]);
      }
    }


    /// <summary>
    /// Subscribes to the panel events.
    /// </summary>
    /// <param name="panel">The panel.</param>
    private void SubscribeToPanelEvents(DataPanel panel)
    {
      panel.LoadingStateChanged += new DataPanel.LoadingStateChangedHandler(GenericUtilities.EventHandler<DataPanel>(OnPanelLoadingStateChanged).Invoke);
      panel.ContentChanged += new EventHandler(GenericUtilities.EventHandler<object, EventArgs>(OnPanelContentChanged).Invoke);
    }

    #region Event handlers

    private void OnPanelLoadingStateChanged(DataPanel panel)
    {
      // A loading-state change only flags the layout. The layout itself runs through
      // UpdateViewLoadingState, and only if the view-level state actually changes.
      _layoutRequired = true;
      UpdateViewLoadingState();
    }

    private void OnPanelContentChanged(object source, EventArgs args)
    {
      _layoutRequired = true;
      UpdateLayoutIfNeeded();
    }

    private void OnLayoutDelayTimerEvent(object source, EventArgs e)
    {
      // Both the timer and the stopwatch are stopped here, so the next request after this layout
      // starts a new debounce window. Note that Stop does not reset the elapsed time.
      _layoutDelayTimer.Stop();
      _layoutStopwatch.Stop();
      UpdateLayout();
    }

    #endregion

    /// <summary>
    /// Updates the layout.
    /// </summary>
    private void UpdateLayoutIfNeeded()
    {
      if (_layoutRequired)
      {
        if (LoadingState == ViewLoadingState.Loaded)
        {
          UpdateLayout();
        }
        else
        {
          // While the view is not loaded, layout requests are debounced. Each new request restarts
          // the 300 ms timer, and the stopwatch keeps the time since the first postponed request.
          if (_layoutStopwatch.IsRunning)
          {
            _layoutDelayTimer.Stop();

            // don't postpone too long - so the layout gets updated at least every MaximumLayoutDelay
            if (_layoutStopwatch.ElapsedMilliseconds > MaximumLayoutDelay)
            {
              _layoutStopwatch.Stop();
              UpdateLayout();
            }
            else
            {
              _layoutDelayTimer.Start();
            }
          }
          else
          {
            // This is the first postponed request. It starts measuring and arms the timer fresh,
            // stopping it first so the full 300 ms interval begins now.
            _layoutStopwatch.Reset();
            _layoutStopwatch.Start();
            _layoutDelayTimer.Stop();
            _layoutDelayTimer.Start();
          }
        }
      }
    }

    private void UpdateViewLoadingState()
    {
      // Starts as Loaded, so a view with no panels counts as loaded. Any NotLoaded panel demotes
      // the view to NotLoaded, but a Loading panel wins at once and ends the scan. That makes the
      // order Loading over NotLoaded over Loaded.
      var state = ViewLoadingState.Loaded;
      foreach(var panel in Panels)
      {
        if(panel.LoadingState == DataPanel.PanelLoadingState.NotLoaded)
        {
          state = ViewLoadingState.NotLoaded;
        }
        else if(panel.LoadingState == DataPanel.PanelLoadingState.Loading)
        {
          state = ViewLoadingState.Loading;
          break;
        }
      }
      // This is the same check ChangeLoadingState repeats. LoadingStateChanged is raised only on a
      // real transition.
      if(_loadingState != state)
      {
        ChangeLoadingState(state);
      }
    }

    private void ChangeLoadingState(ViewLoadingState state)
    {
      if (LoadingState != state)
      {
        LoadingState = state;
        RaiseLoadingStateChanged();

        // Finishing loading forces a layout even if no content change flagged one.
        // UpdateLayoutIfNeeded then lays out immediately because the state is now Loaded.
        if (LoadingState == ViewLoadingState.Loaded)
        {
          _layoutRequired = true; // always update layout when finished loading
        }

        UpdateLayoutIfNeeded();
      }
    }

    protected void RaiseLoadingStateChanged()
    {
      if (LoadingStateChanged != null)
      {
        LoadingStateChanged(this, new EventArgs());
      }
    }
    #endregion
    #region Notifications

    /// <summary>
    /// Notifies clients that panel has been added
    /// </summary>
    protected void OnPanelAdded(DataPanel panel)
    {
      if(PanelAdded != null)
      {
        // The panel, not the view, is the event sender, and the event args are null.
        PanelAdded(panel, null);
      }
    }

    /// <summary>
    /// Notifies clients that style name has changed
    /// </summary>
    protected void OnStyleNameChanged()
    {
      if(StyleNameChanged != null)
      {
        StyleNameChanged(this, null);
      }
    }
    #endregion

          #region Properties

    /// <summary>
    /// This enumerates _panels lazily. Adding a panel while iterating over it throws an
    /// InvalidOperationException.
    /// </summary>
    public IEnumerable<DataPanel> Panels
    {
      get
      {
        foreach (DataPanel panel in _panels)
        {
          yield return panel;
        }
      }
    }

    public IEnumerable<DataPanel> VisiblePanels
    {
      get
      {
        foreach (DataPanel panel in _panels)
        {
          if (panel.Visible)
          {
            yield return panel;
          }
        }
      }
    }

    public ViewLoadingState LoadingState
    {
      get { return _loadingState; }
      private set { _loadingState = value; }
    }

    public OutlookSideBarController SideBarController
    {
      get { return _controller; }
      set { _controller = value; }
    }

    public INode CurrentNode
    {
      get { return CurrentItem != null ? CurrentItem.Node : null; }
    }

    public Item CurrentItem
    {
      get { return _currentItem; }
      set { _currentItem = value; }
    }

    public INode InitiatingNode
    {
      get { return InitiatingItem != null ? InitiatingItem.Node : null; }
    }

    public Item InitiatingItem
    {
      get { return _initiatingItem; }
      set { _initiatingItem = value; }
    }

    #endregion

    #region Public interface

        /// <summary>
    /// When overriden creates and returns a history item representing this view.
    /// </summary>
    /// <returns></returns>
    public virtual ViewHistoryItem CreateHistoryItem()
    {
      return null;
    }

    public virtual void ClearControl()
    {
      InitiatingItem = null;
      CurrentItem = null;
      foreach (var panel in _panels)
      {
        panel.ClearControl();
      }
    }

    public virtual void ClearControl(bool shouldUpdate)
    {
      InitiatingItem = null;
      CurrentItem = null;
      foreach (var panel in _panels)
      {
        if (panel is ListItemsPanel)
        {
          (panel as ListItemsPanel).ClearControl(shouldUpdate);
        }
        else
        {
          panel.ClearControl();
        }
      }
    }

    public virtual void ActivateItem(Item currentItem, Item initiatingItem)
    {
      // Clearing first drops the previous items and all panel contents before the new items are
      // set.
      ClearControl();
      InitiatingItem = initiatingItem;
      CurrentItem = currentItem;

      // update panels immediately - update views connected to the item (i.e. directly updated node counts in panel groups, etc.)
      _layoutEngine.Layout();
      UpdateViewLoadingState();
    }

    /// <summary>
    ///  Passes a preloaded enumerator (node, view & search criteria match checked already) to matching datapaneldatasource(s) within view to prerender consecutively, disregarding "ShouldInitializeData" check
    /// </summary>
    /// <param name="state"></param>
    public virtual void PreInitializeData(AsyncQueryState state)
    {
      // Query results may arrive on a worker thread. The call is re-posted to the UI thread, and
      // this call returns without touching the panels.
      if (InvokeRequired)
      {
        Action rendering = () => PreInitializeData(state);
        UiUtilities.Invoke(rendering);
        return;
      }
      // Only ListItemsPanels whose data matches the state are handed the results. Other panels are
      // left untouched.
      foreach (var p in this._panels)
      {
        if (p is ListItemsPanel)
        {
          var listItemsPanel = p as ListItemsPanel;
          if (listItemsPanel.IsMatchingData(state))
          {
            listItemsPanel.PreInitializeData(state);
          }
        }
      }
    }

    /// <summary>
    /// Initializes the data.
    /// </summary>
    /// <param name="nodeEnumerator">The node enumerator.</param>
    public virtual void InitializeData(Utilities.NodeEnumerator nodeEnumerator)
    {
      // The data is ignored once the view is disposing or disposed, so a late-arriving enumerator
      // does not touch destroyed panels.
      if (ShouldInitializeData(nodeEnumerator))
      {
        InitializeDataNow(nodeEnumerator); 
      }
    }

    private void InitializeDataNow(Utilities.NodeEnumerator nodeEnumerator)
    {
      foreach (var p in this._panels)
      {
        if (p is ItemsPanel)
        {
          var itemsPanel = p as ItemsPanel;
          if (itemsPanel.IsMatchingData(nodeEnumerator.NodeKind, nodeEnumerator.RelationKind, nodeEnumerator.SearchCriteria))
          {
            itemsPanel.InitializeData(nodeEnumerator);
          }
        }
      }
    }

    /// <summary>
    /// Takes data the view asked for to use rather than to show (the search pad's entities);
    /// the views that ask for such data override it.
    /// </summary>
    public virtual void UseData(Utilities.NodeEnumerator nodeEnumerator)
    {
    }

    /// <summary>
    /// Indicates whether the view should initialize itself with the specified node enumerator.
    /// </summary>
    /// <param name="nodeEnumerator">The node enumerator.</param>
    /// <returns></returns>
    protected virtual bool ShouldInitializeData(Utilities.NodeEnumerator nodeEnumerator)
    {
      return !(Disposing || IsDisposed);
    }

    /// <summary>
    /// Updates the layout.
    /// </summary>
    public virtual void UpdateLayout()
    {
      _layoutEngine.Layout();
      // The flag is cleared only after the layout completes, so an exception in Layout leaves the
      // layout still pending.
      _layoutRequired = false;
    }

        protected Outlook.Core.ApplicationContext Context
    {
      get { return MercedAddIn.Context; }
    }
    #endregion

    #region Event handlers

    private void OnSizeChanged(object sender, EventArgs e)
    {
      _layoutEngine.Layout();
    }

    private void OnControlLoaded(object sender, EventArgs e)
    {
      // Saved panel settings are restored once the control is loaded, after the panels have been
      // added in the constructor path.
      LoadState();
    }
    #endregion


    internal void ActivateItem(Item item)
    {
      // A null item is ignored instead of clearing the view. The public overload clears even when
      // given nulls.
      if (item == null)
      {
        return;
      }
      ActivateItem(item, null);
    }

    public enum ViewLoadingState
    {
      NotLoaded,
      Loading,
      Loaded
    }
  }
}
