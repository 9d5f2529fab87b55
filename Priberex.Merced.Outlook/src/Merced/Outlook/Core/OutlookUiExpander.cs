/*
 * Embeds a sidebar panel in an Outlook window and keeps the window layout in step with it.
 * Initialize records the window handles. The first ShowSidebar call either takes the Outlook 2010
 * path or moves the panel into the parent window and subclasses the message body window. After a
 * delay on a thread pool thread, it then subscribes to size events and shows the panel. Later
 * calls toggle visibility. Outside 2010, each show, hide or size change recomputes the message
 * body width so the sidebar fits beside it, caching the last inputs to skip repeated work. Dispose
 * unhooks events, hides the panel so the layout takes back its space, and releases the subclassed
 * window.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Outlook;
using Priberex.Merced.Outlook.Commands.UI;
using Priberex.Merced.Outlook.Ui.Core;
using Priberex.Merced.Outlook.Utilities;
using Priberex.Merced.Utilities;
using Priberex.Threading;
using Exception = System.Exception;

namespace Priberex.Merced.Outlook.Core
{
    public partial class OutlookUiExpander : IDisposable
    {
        #region Constructors / Destructor

        /// <summary>
        /// Stores the context and the event source later read by IsExplorer, and creates the panel
        /// hidden so nothing appears until ShowSidebar runs; no window handles are known until
        /// Initialize is called.
        /// </summary>
        public OutlookUiExpander(ApplicationContext context, ViewActivatedEventArgs arguments)
        {
            using (LogMethodCheckPointScope.Create())
            {
                _context = context;
                _eventSource = arguments.Source;
                _sideBarPanel = new SideBarPanel(context);
                _sideBarPanel.Visible = false; // hide sidebar by default
            }
        }

        /// <summary>
        /// Events are unhooked first, while the subclassed window, panel and task pane still exist,
        /// because UnSubscribeFromEvents dereferences them; only afterwards are they torn down and
        /// nulled.
        /// </summary>
        public void Dispose()
        {
            using (LogMethodCheckPointScope.Create())
            {
                UnSubscribeFromEvents();

                if (_sideBarPanel != null)
                {
                    // Hiding before resizing means a customized layout counts the sidebar width as
                    // 0, so ResizePanels widens the message body window to take back the space
                    // before the panel is disposed.
                    _sideBarPanel.Visible = false;
                    ResizePanels();
                    _sideBarPanel.Dispose();
                    _sideBarPanel = null;
                }
                if (_subclassedSiblingWindow != null)
                {
                    // Detaches the subclass from the native message body window so its messages no
                    // longer reach this object.
                    _subclassedSiblingWindow.ReleaseHandle();
                    _subclassedSiblingWindow = null;
                }
                if (CustomTaskPane != null)
                {
                    CustomTaskPane.Delete();
                    CustomTaskPane = null;
                }
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Same as the three-argument overload with no Explorer.
        /// </summary>
        public void Initialize(IntPtr parentWindow, IntPtr siblingWindow)
        {
            Initialize(parentWindow, siblingWindow, null);
        }

        /// <summary>
        /// Must run before ShowSidebar, since ShowCustomUiInternal does nothing while the parent or
        /// message body handle is zero; the to-do bar and right-docked task pane handles found here
        /// feed the width and margin calculations in ResizeCustomPanels and CalculateMarginOffset.
        /// </summary>
        public void Initialize(IntPtr parentWindow, IntPtr siblingWindow, Explorer explorer)
        {
            using (LogMethodCheckPointScope.Create())
            {
                _explorer = explorer;
                _parentWindow = parentWindow;
                _messageBodyWindow = siblingWindow;
                _todoWindow = OutlookUtilities.FindTodoWindow(_parentWindow);
                _ctpWindow = OutlookUtilities.FindRightDockedCustomTaskPaneWindow(_parentWindow);
            }
        }

        private CustomTaskPane CustomTaskPane
        {
            get { return _customTaskPane; }
            set { _customTaskPane = value; }
        }
        public SideBarPanel ExpanderPanel { get { return _sideBarPanel; } }

        /// <summary>
        /// True only when the event source given to the constructor is an ExplorerWrapper;
        /// sidebar-enabled notifications are sent only in that case.
        /// </summary>
        public bool IsExplorer
        {
            get { return _eventSource is ExplorerWrapper; }
        }

        /// <summary>
        /// Becomes true as soon as ShowCustomUiInternal subclasses the message body window, which
        /// is before the delayed finalization shows the panel and sets _customizedUi.
        /// </summary>
        public bool IsInitialized()
        {
            return _subclassedSiblingWindow != null && _sideBarPanel != null;
        }

        /// <summary>
        /// The command is built only to read IsSidebarEnabled; when that is false nothing is shown.
        /// </summary>
        public void ShowCustomUi()
        {
            using (LogMethodCheckPointScope.Create())
            {
                var command = new ShowHideSidebarCommand(_context);
                if (command.IsSidebarEnabled)
                    ShowSidebar(true);
            }
        }

        /// <summary>
        /// While _customizedUi is false, each call initializes the panel and runs setup regardless
        /// of show; once set up, show toggles visibility, and asking for the state the panel is
        /// already in does nothing.
        /// </summary>
        public void ShowSidebar(bool show)
        {
            using (LogMethodCheckPointScope.Create())
            {
                if (!_customizedUi)
                {
                    _sideBarPanel.Initialize();
                    if (OutlookUtilities.IsOutlook2010())
                    {
                        ShowCustomUi2010();
                    }
                    else
                    {
                        ShowCustomUiInternal();
                    }
                }
                else if (show && !_sideBarPanel.Visible)
                {
                    // Zeroing the cached sidebar width makes the unchanged-layout check in
                    // ResizeCustomPanels fail, so the layout is recomputed with the panel visible.
                    _sideBarWidth = 0;
                    _sideBarPanel.LoadState();
                    _sideBarPanel.Show();
                    if (IsExplorer)
                    {
                        _context.EventDispatcher.NotifySidebarEnabled(show, _sideBarPanel);
                    }
                    ResizePanels();

                }
                else if (!show && _sideBarPanel.Visible)
                {
                    if (IsExplorer)
                    {
                        _context.EventDispatcher.NotifySidebarEnabled(show, _sideBarPanel);
                    }
                    // State is saved before hiding so the next show can restore it through
                    // LoadState.
                    _sideBarPanel.SaveState();
                    _sideBarPanel.Hide();
                    ResizePanels();
                }
            }
        }
        /// <summary>
        /// Fits the panel to the task pane's content control, filling its client area; it reads
        /// CustomTaskPane and the UserControl cast without null checks.
        /// </summary>
        public void OnCustomTaskPaneResize(object sender, EventArgs e)
        {
            using (LogMethodInfoScope.Create())
            {
                var userControl = CustomTaskPane.ContentControl as UserControl;
                _sideBarPanel.Height = userControl.Height;
                _sideBarPanel.Width = userControl.Width;
                _sideBarPanel.Left = userControl.ClientRectangle.Left;
                _sideBarPanel.Top = userControl.ClientRectangle.Top;
                _sideBarPanel.Invalidate(true);
                _sideBarPanel.Update();
            }
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// Does nothing until a custom task pane exists; otherwise sets the pane's visibility and
        /// the ribbon show/hide button to the requested state, and notifies listeners for
        /// explorers.
        /// </summary>
        private void OnSidebarEnabling(bool enable)
        {
            if (CustomTaskPane != null)
            {
                CustomTaskPane.Visible = enable;
                MercedAddIn.CustomRibbon.SetShowHideButtonIsPressed(enable);
                if (IsExplorer)
                {
                    _context.EventDispatcher.NotifySidebarEnabled(enable, _sideBarPanel);
                }
            }
        }

        /// <summary>
        /// Copies the pane's current visibility onto the ribbon button and the dispatcher, for
        /// explorers only.
        /// </summary>
        private void OnPrilatorCTPVisibleStateChange(CustomTaskPane customTaskPaneInst)
        {
            if (IsExplorer)
            {
                MercedAddIn.CustomRibbon.SetShowHideButtonIsPressed(customTaskPaneInst.Visible);
                _context.EventDispatcher.NotifySidebarEnabled(customTaskPaneInst.Visible, _sideBarPanel);
            }
        }

        /// <summary>
        /// On Outlook 2010 a panel narrowed below 40 asks the dispatcher to disable the sidebar: a
        /// new width of 30 triggers it, 40 does not.
        /// </summary>
        private void OnSideBarPanelResized(SideBarPanelResizedEventArgs arguments)
        {
            if (OutlookUtilities.IsOutlook2010() && arguments.NewWidth < 40)
            {
                MercedAddIn.Context.EventDispatcher.NotifySidebarEnabling(false);
            }
        }
        #endregion

        #region Private Methods

        private void ShowCustomUiInternal()
        {
            // Skipped once customized, and when Initialize has not supplied both handles.
            if (_customizedUi || _messageBodyWindow == IntPtr.Zero || _parentWindow == IntPtr.Zero)
                return;

            // As a child of the parent window, the panel's Left and Top are in that window's
            // client coordinates, which is the space ResizeCustomPanels computes in.
            SafeNativeMethods.SetParent(_sideBarPanel.Handle, _parentWindow);
            _subclassedSiblingWindow = new SubclassedWindow();
            _subclassedSiblingWindow.AssignHandle(_messageBodyWindow);
            // Finalization is queued on a pool thread so the wait before it does not block the
            // caller's thread.
            ThreadPoolEx.QueueItem(FinalizeCustomUiInitialization);
        }

        private void FinalizeCustomUiInitialization()
        {
            // The sleep blocks only the pool thread; the remaining work touches controls and is
            // handed to UiUtilities.Invoke rather than run here.
            System.Threading.Thread.Sleep(InitializationDelay); // wait for layout to update
            UiUtilities.Invoke(() => FinalizeCustomUiInitializationImpl());
        }

        private void FinalizeCustomUiInitializationImpl()
        {
            // Dispose may have nulled these fields during the delay; then setup is skipped.
            if (_subclassedSiblingWindow != null && _sideBarPanel != null)
            {
                SubscribeToEvents();

                _sideBarPanel.Show();
                ResizePanels();
                // _customizedUi is set only after this first ResizePanels, so that layout counts
                // the sidebar width as present, because sidebarVisible is true while _customizedUi
                // is false.
                _customizedUi = true;
            }

            // Explorers are notified even when the guard above skipped setup.
            if (IsExplorer)
            {
                _context.EventDispatcher.NotifySidebarEnabled(true, _sideBarPanel);
            }
        }

        private void SubscribeToEvents()
        {
            // The wrapped delegates are kept in fields so UnSubscribeFromEvents can remove the
            // very same instances; a newly built delegate would not match and removal would do
            // nothing.
            _sizeChangedHandler = new EventHandler(GenericUtilities.EventHandler<object, EventArgs>(subclassedSiblingWindow_SizeChanged).Invoke);
            _sideBarSizeChangedHandler = new EventHandler(GenericUtilities.EventHandler<object, EventArgs>(OnSideBarSizeChanged).Invoke);
            _windowsPosChangingHandler = new EventHandler(GenericUtilities.EventHandler<object, EventArgs>(OnWindowsPosChanging).Invoke);

            // Two handlers listen to the message body window's SizeChanged: this one resizes only
            // while the panel is visible, the second forces a full resize unless a resize is
            // already running.
            _subclassedSiblingWindow.SizeChanged += _sizeChangedHandler;
            _sideBarPanel.SizeChanged += _sideBarSizeChangedHandler;
            _subclassedSiblingWindow.SizeChanged += _windowsPosChangingHandler;
        }

        private void UnSubscribeFromEvents()
        {
            // Each handler is removed only if it was added and its field is then cleared, so
            // repeated calls, or calls before SubscribeToEvents, skip it.
            if (_sizeChangedHandler != null)
            {
                _subclassedSiblingWindow.SizeChanged -= _sizeChangedHandler;
                _sizeChangedHandler = null;
            }

            if (_sideBarSizeChangedHandler != null)
            {
                _sideBarPanel.SizeChanged -= _sideBarSizeChangedHandler;
                _sideBarSizeChangedHandler = null;
            }
            if (_windowsPosChangingHandler != null)
            {
                _subclassedSiblingWindow.SizeChanged -= _windowsPosChangingHandler;
                _windowsPosChangingHandler = null;
            }

            if (_sideBarPanelResizedHandler != null)
            {
                MercedAddIn.Context.EventDispatcher.SideBarPanelResized -= _sideBarPanelResizedHandler;
                _sideBarPanelResizedHandler = null;
            }

            if (_sidebarEnablingHandler != null)
            {
                MercedAddIn.Context.EventDispatcher.SidebarEnabling -= _sidebarEnablingHandler;
                _sidebarEnablingHandler = null;
            }

            if (_prilatorCTPVisibleStateChangeHandler != null)
            {
                CustomTaskPane.VisibleStateChange -= _prilatorCTPVisibleStateChangeHandler;
                _prilatorCTPVisibleStateChangeHandler = null;
            }
            // The content control is cast with as, so a pane whose content is not a UserControl is
            // skipped.
            if (_customTaskPaneResizeHandler != null && CustomTaskPane != null)
            {
                var userControl = CustomTaskPane.ContentControl as UserControl;
                if (userControl != null)
                    userControl.Resize -= _customTaskPaneResizeHandler;
            }
        }

        public Control GetRootUiControl()
        {
            return _sideBarPanel;
        }

        /// <summary>
        /// Only stores the values; the adjustment is subtracted from the message body width on the
        /// next resize, and the flag turns on the margin rules in CalculateMarginOffset.
        /// </summary>
        public void SetWidthAdjustment(int widthAdjustment, bool isAdjustingMainWindowSidebar)
        {
            _widthAdjustment = widthAdjustment;
            _isAdjustingMainWindowSidebar = isAdjustingMainWindowSidebar;
        }

        private void subclassedSiblingWindow_SizeChanged(object sender, EventArgs e)
        {
            if (_sideBarPanel.Visible)
            {
                ResizePanels();
            }
        }

        private void OnSideBarSizeChanged(object sender, EventArgs e)
        {
            ResizePanels();
        }

        /// <summary>
        /// Skipped while ResizeCustomPanels runs, since its own SetWindowPos changes the message
        /// body size and would call back in here.
        /// </summary>
        private void OnWindowsPosChanging(object sender, EventArgs e)
        {
            if (!_changingSize)
                ForceResizePanels();
        }

        /// <summary>
        /// Last inputs seen by ResizeCustomPanels; when all four match the new values, the layout
        /// is left as it is.
        /// </summary>
        private int _nonMercedPluginWindowsWidth;
        private int _sideBarWidth;
        private int _messageBodyWindowWidth;
        private int _messageBodyWindowHeight;
        /// <summary>
        /// Clears the re-entrancy flag and zeroes the cached message body width so the
        /// unchanged-layout check fails, unless the new width is also 0, and the layout is
        /// recomputed.
        /// </summary>
        public void ForceResizePanels()
        {
            _changingSize = false;
            _messageBodyWindowWidth = 0;
            ResizePanels();
        }
        /// <summary>
        /// Outlook 2010 hosts the panel in a custom task pane; other versions place it by hand
        /// beside the message body.
        /// </summary>
        private void ResizePanels()
        {
            using (LogMethodInfoScope.Create())
            {
                if (OutlookUtilities.IsOutlook2010())
                {
                    ResizeOutlook2010Panels();
                }
                else
                {
                    ResizeCustomPanels();
                }
            }
        }

        private void ResizeCustomPanels()
        {
            using (LogMethodInfoScope.Create())
            {
                if (!OutlookUtilities.IsOutlook2010())
                {
                    // SetWindowPos below resizes the subclassed message body window, whose
                    // SizeChanged handlers call back into ResizePanels; this flag makes that
                    // nested call return at once.
                    if (_changingSize)
                    {
                        // prevent stack overflow
                        System.Diagnostics.Trace.WriteLine("Resize Panels: Already resizing... Leave");
                        return;
                    }

                    try
                    {
                        _changingSize = true;

                        // If Outlook has destroyed either window, nothing is moved.
                        if (SafeNativeMethods.IsWindow(_parentWindow) && SafeNativeMethods.IsWindow(_messageBodyWindow))
                        {
                            Rectangle messageBodyWindowRelative = SafeNativeMethods.GetWindowRectangle(_messageBodyWindow);
                            Rectangle parentWindow = SafeNativeMethods.GetWindowRectangle(_parentWindow);
                            SafeNativeMethods.POINT topLeft = new SafeNativeMethods.POINT(messageBodyWindowRelative.Left, messageBodyWindowRelative.Top);
                            // Converts the message body's screen top-left into the parent's client
                            // coordinates, the space the panel lives in after SetParent.
                            SafeNativeMethods.ScreenToClient(_parentWindow, ref topLeft);

                            int borderPadding = SafeNativeMethods.GetBorderPadding();

                            int sidebarHorizontalMargin = 0;
                            int sidebarXOffset = 0;
                            CalculateMarginOffset(ref sidebarHorizontalMargin, ref sidebarXOffset);

                            int widthOfRightDockedPlugins = OutlookUtilities.CalculateWidthOfRightDockedWindows(_todoWindow, _ctpWindow);

                            // Before customization the width is always counted, so the first
                            // layout reserves room for the panel; after that only a visible panel
                            // takes space.
                            bool sidebarVisible = !_customizedUi || (_customizedUi && _sideBarPanel.Visible);
                            int sideBarPanelWidth = sidebarVisible
                                                        ? _sideBarPanel.Width
                                                        : 0;
                            int messageBodyWindowHeight = OutlookUtilities.GetWindowHeight(_messageBodyWindow);

                            int pluginWindowsWidth = OutlookUtilities.CalculateWidthOfPluginWindows(_parentWindow);

                            // subtract sidebar width from the total width of non-merced plugin windows since the sidebar is a plugin itself
                            int nonMercedPluginWindowsWidth = pluginWindowsWidth - sideBarPanelWidth;
                            // Example: parent width 1200, topLeft.X 200, plugin windows 300 of
                            // which the sidebar is 250 (50 for others), border padding 2,
                            // adjustment, right-docked width and margin 0: 1200 - (200 + 50 + 250
                            // + 4) = 696, then 692 after the extra padding for other plugins; the
                            // sidebar lands at 200 + 692 + 50 = 942 and the message body is sized
                            // 742 wide.
                            int messageBodyWindowWidth = parentWindow.Width
                                                         - (topLeft.X
                                                         + nonMercedPluginWindowsWidth
                                                         + (sideBarPanelWidth + _widthAdjustment)
                                                         + (borderPadding * 2)
                                                         + widthOfRightDockedPlugins
                                                         + sidebarHorizontalMargin);

                            if (nonMercedPluginWindowsWidth > 0)
                            {
                                messageBodyWindowWidth -= borderPadding * 2;
                            }

                            if (widthOfRightDockedPlugins > 0)
                            {
                                messageBodyWindowWidth -= borderPadding;
                            }

                            // When nothing that drives the layout has changed, no window is moved,
                            // which also stops repeated size notifications from resizing again and
                            // again.
                            if (_nonMercedPluginWindowsWidth == nonMercedPluginWindowsWidth && _sideBarWidth == _sideBarPanel.Width && _messageBodyWindowWidth == messageBodyWindowWidth && _messageBodyWindowHeight == messageBodyWindowHeight)
                            {
                                _changingSize = false;
                                return;
                            }

                            _nonMercedPluginWindowsWidth = nonMercedPluginWindowsWidth;
                            _sideBarWidth = _sideBarPanel.Width;
                            _messageBodyWindowWidth = messageBodyWindowWidth;
                            _messageBodyWindowHeight = messageBodyWindowHeight;

                            // The sidebar sits to the right of the message body and any other
                            // plugin windows, shifted by the collapsed-state offset.
                            int sidebarX = topLeft.X + messageBodyWindowWidth + sidebarXOffset + nonMercedPluginWindowsWidth;
                            int sidebarY = topLeft.Y;

                            _sideBarPanel.Left = sidebarX;
                            _sideBarPanel.Top = sidebarY;
                            _sideBarPanel.Height = messageBodyWindowRelative.Height;

                            // The flags keep position and z-order, so only the size changes; the
                            // width given includes the other plugin windows' share.
                            SafeNativeMethods.SetWindowPos(_messageBodyWindow, IntPtr.Zero, topLeft.X, topLeft.Y,
                                messageBodyWindowWidth + _nonMercedPluginWindowsWidth, messageBodyWindowRelative.Height,
                                SetWindowPosFlags);

                            _sideBarPanel.Invalidate(true);
                            _sideBarPanel.Update();

                        }
                    }
                    finally
                    {
                        // Cleared even after an exception, so later resizes are not blocked by a
                        // stale flag.
                        _changingSize = false;
                    }
                }
            }
        }

        /// <summary>
        /// Same fit as OnCustomTaskPaneResize, skipped until a task pane exists.
        /// </summary>
        private void ResizeOutlook2010Panels()
        {
            using (LogMethodInfoScope.Create())
            {
                if (OutlookUtilities.IsOutlook2010() && CustomTaskPane != null)
                {
                    var userControl = CustomTaskPane.ContentControl as UserControl;
                    _sideBarPanel.Height = userControl.Height;
                    _sideBarPanel.Width = userControl.Width;
                    _sideBarPanel.Left = userControl.ClientRectangle.Left;
                    _sideBarPanel.Top = userControl.ClientRectangle.Top;
                    _sideBarPanel.Invalidate(true);
                    _sideBarPanel.Update();
                }
            }
        }

        /// <summary>
        /// Leaves both outputs as passed in unless _isAdjustingMainWindowSidebar is set. A hidden
        /// panel gets margin 4 when the to-do bar or task pane is visible. An expanded one gets 4
        /// only with the to-do bar. A collapsed one gets 8 with the to-do bar or 4 without, plus an
        /// x offset of 4.
        /// </summary>
        private void CalculateMarginOffset(ref int sidebarHorizontalMargin, ref int sidebarXOffset)
        {
            if (_isAdjustingMainWindowSidebar)
            {
                var todoWindowVisible = SafeNativeMethods.IsWindowVisible(_todoWindow);
                var ctpWindowVisible = SafeNativeMethods.IsWindowVisible(_ctpWindow);
                bool hideSidebar = _customizedUi && !_sideBarPanel.Visible;

                if (hideSidebar)
                {
                    sidebarHorizontalMargin = (todoWindowVisible || ctpWindowVisible) ? OutlookPaneMargin : 0;
                    sidebarXOffset = 0;
                }
                else
                {
                    if (_sideBarPanel.Expanded)
                    {
                        sidebarHorizontalMargin = todoWindowVisible ? OutlookPaneMargin : 0;
                        sidebarXOffset = 0;
                    }
                    else
                    {
                        sidebarHorizontalMargin = todoWindowVisible
                                                       ? OutlookPaneMargin * 2
                                                       : OutlookPaneMargin;
                        sidebarXOffset = OutlookPaneMargin;
                    }
                }
            }
        }
       
        #endregion

        #region Members

        /// <summary>
        /// Milliseconds the pool thread sleeps before finishing setup.
        /// </summary>
        private const int InitializationDelay = 3000;

        // SWP_NOMOVE | SWP_NOZORDER
        private const uint SetWindowPosFlags = 6u;

        private int _widthAdjustment;
        private bool _isAdjustingMainWindowSidebar;
        private SubclassedWindow _subclassedSiblingWindow;
        private SideBarPanel _sideBarPanel;
        private CustomTaskPane _customTaskPane;
        private Explorer _explorer;
        private IntPtr _parentWindow;
        private IntPtr _messageBodyWindow;
        private IntPtr _todoWindow;
        private IntPtr _ctpWindow;
        /// <summary>
        /// Set once the delayed setup has shown the panel; it switches ShowSidebar from setup to
        /// toggling and changes how ResizeCustomPanels counts the sidebar width.
        /// </summary>
        private bool _customizedUi;
        /// <summary>
        /// Re-entrancy flag for ResizeCustomPanels, also read by OnWindowsPosChanging.
        /// </summary>
        private bool _changingSize;

        private ApplicationContext _context;
        private object _eventSource;

        /// <summary>
        /// Margin unit used by CalculateMarginOffset.
        /// </summary>
        const int OutlookPaneMargin = 4;

        #region Event Cruft
        private EventHandler _sizeChangedHandler;
        private EventHandler _sideBarSizeChangedHandler;
        private EventHandler _windowsPosChangingHandler;
        private EventHandler _customTaskPaneResizeHandler;
        private EventDispatcher.SideBarPanelResizedHandler _sideBarPanelResizedHandler;
        private EventDispatcher.SidebarEnablingHandler _sidebarEnablingHandler;
        private _CustomTaskPaneEvents_VisibleStateChangeEventHandler _prilatorCTPVisibleStateChangeHandler; 
        #endregion

        #endregion
    }
}
