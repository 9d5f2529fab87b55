/*
 * Attaches the add-in to one Outlook Explorer window. The constructor captures the window handle,
 * creates a selection monitor, makes a first attempt to bring up the custom UI and then hooks
 * crawler, sidebar and Explorer events. Bringing up the UI always goes through TryShowCustomUi. It
 * either builds the UI expander, main controller, command-bar menu and sidebar together, or
 * retries on a one-second Forms timer until the host windows are found or the attempt limit is
 * reached. Menu click handlers, most of them debug tools, reach shared services through the
 * ApplicationContext. Dispose removes the subscriptions first and then releases the sub-objects
 * and any pending retry timer.
 */
#region Using Directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Extensibility;
using Priberex.Merced.Outlook.Utilities;
using Priberex.Merced.Outlook.Model;
using Priberex.Merced.Outlook.Ui.Core;
using Priberex.Merced.Outlook.Ui.Dialogs;
using Priberex.Merced.Outlook.Ui.Panels;
using Priberex.Merced.Outlook.Commands.Core;
using Priberex.Merced.Core;
using Priberex.Merced.Outlook.Commands.UI;
using Priberex.Merced.Outlook.Ui.Controls;
using Redemption;

using System.Linq;
using Priberex.Merced.UpdateService.Client.Model;
using Priberex.Merced.Outlook.Properties;
using Priberex.Merced.Outlook.Ui.Notifications;
using Priberex.Merced.UpdateService.Client;
using Priberex.Merced.Outlook.Utilities;
using Priberex.Merced.Outlook.Ui.Assets;
using Priberex.Merced.Utilities;
using Priberex.Threading;
using Priberex.Merced.Outlook;
using System.Drawing;
using System.Diagnostics.Eventing.Reader;

#endregion

namespace Priberex.Merced.Outlook.Core
{
    using Office = Microsoft.Office.Core;
    using Outlook = Microsoft.Office.Interop.Outlook;

    /// <summary>
    /// Wraps an Outlookl window/<see cref="Explorer"/> instance.
    /// </summary>
    public partial class ExplorerWrapper : IDisposable
    {
        #region Private Methods

        /// <summary>
        /// Stops, disposes and clears the retry timer. The null check lets this run from the Tick
        /// handler and from Dispose in either order, and makes any second call do nothing.
        /// </summary>
        private void DisposeActivateUiTimer()
        {
            if (ActivateUiTimer != null)
            {
                ActivateUiTimer.Stop();
                ActivateUiTimer.Dispose();
                ActivateUiTimer = null;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Disposes of any unmanaged resources
        /// </summary>
        public void Dispose()
        {
            // Events are detached before the sub-objects are disposed, so an Activate,
            // SelectionChange, crawler or sidebar callback cannot reach a monitor, controller or
            // expander that is already gone. Each field is set to null after disposal, so a second
            // Dispose skips it, and the timer is handled last through the same helper the Tick
            // path uses.
            using (var scope = LogMethodCheckPointScope.Create(ExplorerIdLogString))
            {
                //Unsubscribe from all of the events we're listening to.
                UnsubscribeFromEvents();

                UnsubscribeFromMenuEvents();

                // Clean up sub-objects
                if (_selectionMonitor != null)
                {
                    _selectionMonitor.Dispose();
                    _selectionMonitor = null;
                }
                if (_controller != null)
                {
                    _controller.Dispose();
                    _controller = null;
                }
                if (_outlookUiExpander != null)
                {
                    _outlookUiExpander.Dispose();
                    _outlookUiExpander = null;
                }

                DisposeActivateUiTimer();
            }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// The order of steps matters here. Id and the log string come first because every logging
        /// scope below uses them. The selection monitor exists before OnExplorerActivated, which
        /// may build the controller and UI on the spot. Events are subscribed last, after that
        /// first attempt. If the Explorer does not expose IOleWindow, the handle stays IntPtr.Zero
        /// and is stored as it is.
        /// </summary>
        public ExplorerWrapper(Outlook.Explorer explorer, ApplicationContext context)
        {
            this.Id = Guid.NewGuid();
            this.ExplorerIdLogString = "Explorer.Id = {0}".f(this.Id);

            // Get our window
            var oleWindow = explorer as IOleWindow;
            IntPtr explorerWindow = IntPtr.Zero;
            if (oleWindow != null)
            {
                // GetWindow fills in the Explorer's top-level window handle, which is the starting
                // point for the sidebar parent and sibling searches in CanShowCustomUi and
                // InitializeSideBar.
                oleWindow.GetWindow(out explorerWindow);
            }

            using (var scope = LogMethodCheckPointScope.Create(this.ExplorerIdLogString))
            {
                _explorer = explorer;
                _context = context;
                _explorerWindow = explorerWindow;

                LogUtilities.LogMethodInfo("Creating Outlook selection monitor");
                _selectionMonitor = new OutlookSelectionMonitor(this);

                // This first attempt runs while _explorerActivatedHandler is still null, so
                // TryShowCustomUi skips its unsubscribe step. If the host windows are not ready
                // yet, it starts the retry timer instead.
                OnExplorerActivated();
                _selectionMonitor.Initialize();
                // If the UI already came up above, the Activate handler is still attached here.
                // Later Activate events still arrive, but TryShowCustomUi does nothing for them
                // once _firstActivation is false.
                SubscribeToEvents();
            }
        }
        #endregion

        #region Properties

        public Outlook.Explorer Explorer
        {
            get { return _explorer; }
        }

        public ApplicationContext Context
        {
            get { return _context; }
        }

        /// <summary>
        /// Gets the sidebar controller.
        /// </summary>
        public OutlookSideBarController SideBarController
        {
            // Returns the controller created in ShowCustomUi. It is null until the custom UI has
            // been shown and again after Dispose.
            get { return _controller; }
        }

        /// <summary>
        /// Gets the outlook sidebar wrapper
        /// </summary>
        public OutlookUiExpander OutlookUiExpander
        {
            // Null until ShowCustomUi creates it and again after Dispose, so every caller depends
            // on the custom UI having been shown first.
            get { return _outlookUiExpander; }
            private set { _outlookUiExpander = value; }
        }

        public OutlookSelectionMonitor SelectionMonitor
        {
            get { return _selectionMonitor; }
        }

        /// <summary>
        /// Gets the handle to the explorer window represented by this explorer wrapper.
        /// </summary>
        public IntPtr WindowHandle
        {
            // The handle captured in the constructor, or IntPtr.Zero when the Explorer did not
            // expose IOleWindow.
            get { return _explorerWindow; }
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// Every crawler and iterator callback below hands its work to UiUtilities.Invoke through
        /// this wrapper rather than touching the command-bar buttons directly.
        /// </summary>
        void SafeHandler(Action action)
        {
            UiUtilities.Invoke(action);
        }

        /// <summary>
        /// Determines whether we can show our custom ui
        /// </summary>
        /// <returns></returns>
        bool CanShowCustomUi()
        {
            // On Outlook 2010 the answer comes from the EnableInOutlook2010 option alone, and no
            // host windows are looked up. Other versions need both the parent and the sibling
            // window to be found. For example, a non-zero parent with a zero sibling yields false,
            // and the caller schedules another attempt.
            bool customUiReady = false;
            
            // Check for Outlook 2010
            if (OutlookUtilities.IsOutlook2010()) {
                customUiReady = MercedAddIn.AddinContext.OptionsManager.EnableInOutlook2010;
            }
            else
            {
                // otherwise use old method
                IntPtr parentWindow = OutlookUtilities.FindSideBarParentWindow(this._explorerWindow, this._dockInternally);
                IntPtr siblingWindow = OutlookUtilities.FindSideBarSiblingWindow(this._explorerWindow, this._dockInternally);
                customUiReady = parentWindow != IntPtr.Zero && siblingWindow != IntPtr.Zero;
                // Both handles are logged, so a failed attempt shows whether the parent, the
                // sibling or both were missing.
                LogUtilities.LogMethodInfo("parentWindow = {0}, siblingWindow = {1}, canShowCustomUi = {2}".f(parentWindow, siblingWindow, customUiReady));
            }

            return customUiReady;
        }
        
        /// <summary>
        /// Shows the custom ui
        /// </summary>
        void ShowCustomUi(ViewActivatedEventArgs arguments)
        {

            using (var scope = LogMethodCheckPointScope.Create(this.ExplorerIdLogString))
            {
                // The expander is built first because InitializeSideBar works on it. The
                // controller is built next because the debug view navigation and the
                // sidebar-enabled navigation go through it. Menu and sidebar setup come last.
                _outlookUiExpander = new OutlookUiExpander(this.Context, arguments);

                _controller = new OutlookMainUiController(this);

                InitializeMenuBar();
                InitializeSideBar();
            }
        }
        
        /// <summary>
        /// Initializes the menu bar
        /// </summary>
        void InitializeMenuBar()
        {
            using (var scope = LogMethodCheckPointScope.Create("Explorer.Id = {0}".f(this.Id)))
            {
                // This value is passed as the Id argument of CommandBarControls.Add, where 1 asks
                // for a blank custom control rather than a built-in one. The child items below
                // also pass a literal 1 as their Before position.
                const int generalGroupIndex = 1;

                // Show debug stuff?
                bool showDebugControls = _context.OptionsManager.EnableDebugUi;

                if (this._explorer != null)
                {
                    // If we happen to be Outlook 2010 and our pref is turned off, ignore showing ui.
                    if (OutlookUtilities.IsOutlook2010() && !showDebugControls) return;

                    // Getting here means either the host is not Outlook 2010 or the debug UI
                    // option is on. Otherwise the method returns early, and none of the button
                    // fields are set. The top-level popup is appended to the end of the active
                    // menu bar because Before is Missing.Value. Passing Temporary as true keeps
                    // Office from persisting the control between sessions.
                    Office.CommandBar menuBar = this._explorer.CommandBars.ActiveMenuBar;
                    var menuControl = menuBar.Controls.Add(Office.MsoControlType.msoControlPopup, generalGroupIndex, String.Empty, Missing.Value, true) as Office.CommandBarPopup;
                    if (menuControl != null)
                    {
                        menuControl.Caption = "&Prilator";
                        menuControl.Visible = true;
                        // Every control gets its own new GUID as its Tag. Office raises a button's
                        // Click for all controls that share its Tag, so unique tags keep a click
                        // in one window from reaching the handlers of another Explorer's wrapper.
                        menuControl.Tag = Guid.NewGuid().ToString();

                        #region About Menu Item
                        // Each child is inserted with Before set to 1, at the top of the popup.
                        // Items added later therefore land above earlier ones, and the on-screen
                        // order is the reverse of the order in this code.
                        var aboutMenuItem = menuControl.Controls.Add(Office.MsoControlType.msoControlButton, generalGroupIndex, String.Empty, 1, true) as Office.CommandBarButton;
                        if (aboutMenuItem != null)
                        {
                            _aboutButton = aboutMenuItem;
                            _aboutButton.Style = Office.MsoButtonStyle.msoButtonIconAndCaption;
                            _aboutButton.Caption = "&About " + Resources.ApplicationName;
                            _aboutButton.Tag = Guid.NewGuid().ToString();
                            // BeginGroup true draws a separator line before this item. Because of
                            // the reverse insertion, that separator ends up between this item and
                            // the items added after it.
                            _aboutButton.BeginGroup = true;
                            // The picture and a mask made from the same icon are both set. The
                            // mask supplies the transparent area of the icon when it is drawn.
                            _aboutButton.Picture = ImageExtensions.ToPictureDisp(Assets.AboutSmallIcon);
                            _aboutButton.Mask = ImageExtensions.ToPictureDisp(ImageExtensions.ToMask(Assets.AboutSmallIcon));
                        }
                        #endregion

                        #region Settings Menu Item
                        var settingsMenuItem = menuControl.Controls.Add(Office.MsoControlType.msoControlButton, generalGroupIndex, String.Empty, 1, true) as Office.CommandBarButton;
                        if (settingsMenuItem != null)
                        {
                            _settingsButton = settingsMenuItem;
                            _settingsButton.Style = Office.MsoButtonStyle.msoButtonIconAndCaption;
                            _settingsButton.Caption = "&Options...";
                            _settingsButton.Tag = Guid.NewGuid().ToString();
                            _settingsButton.BeginGroup = false;
                            _settingsButton.Picture = ImageExtensions.ToPictureDisp(Assets.SettingsSmallIcon);
                            _settingsButton.Mask = ImageExtensions.ToPictureDisp(ImageExtensions.ToMask(Assets.SettingsSmallIcon));
                        }
                        #endregion

                        #region Send Feedback Menu Item
                        var feedbackMenuItem = menuControl.Controls.Add(Office.MsoControlType.msoControlButton, generalGroupIndex, String.Empty, 1, true) as Office.CommandBarButton;
                        if (feedbackMenuItem != null)
                        {
                            _sendFeedbackButton = feedbackMenuItem;
                            _sendFeedbackButton.Style = Office.MsoButtonStyle.msoButtonIconAndCaption;
                            _sendFeedbackButton.Caption = "Send &Feedback...";
                            _sendFeedbackButton.Tag = Guid.NewGuid().ToString();
                            _sendFeedbackButton.BeginGroup = false;
                            _sendFeedbackButton.Picture = ImageExtensions.ToPictureDisp(Assets.FeedbackSmallIcon);
                            _sendFeedbackButton.Mask = ImageExtensions.ToPictureDisp(ImageExtensions.ToMask(Assets.FeedbackSmallIcon));
                        }
                        #endregion

                        #region Tell a Friend Menu Item
                        var friendMenuItem = menuControl.Controls.Add(Office.MsoControlType.msoControlButton, generalGroupIndex, String.Empty, 1, true) as Office.CommandBarButton;
                        if (friendMenuItem != null)
                        {
                            _tellAFriendButton = friendMenuItem;
                            _tellAFriendButton.Style = Office.MsoButtonStyle.msoButtonIconAndCaption;
                            _tellAFriendButton.Caption = "&Tell a Friend...";
                            _tellAFriendButton.Tag = Guid.NewGuid().ToString();
                            _tellAFriendButton.BeginGroup = true;
                            _tellAFriendButton.Picture = ImageExtensions.ToPictureDisp(Assets.TellAFriendSmallIcon);
                            _tellAFriendButton.Mask = ImageExtensions.ToPictureDisp(ImageExtensions.ToMask(Assets.TellAFriendSmallIcon));
                        }
                        #endregion

                        #region Show/Hide Sidebar Menu Item
                        var showHideSidebarMenuItem = menuControl.Controls.Add(Office.MsoControlType.msoControlButton, generalGroupIndex, String.Empty, 1, true) as Office.CommandBarButton;
                        if (showHideSidebarMenuItem != null)
                        {
                            _showHideSidebarButton = showHideSidebarMenuItem;

                            var command = new ShowHideSidebarCommand(this.Context);
                            // The button is greyed out while the command reports the sidebar as
                            // enabled, and its pressed State mirrors ButtonState. Both sidebar
                            // event handlers refresh State later, and OnSidebarEnabled also
                            // re-enables the button.
                            _showHideSidebarButton.Enabled = !command.IsSidebarEnabled;
                            _showHideSidebarButton.State = command.ButtonState;
                            _showHideSidebarButton.Caption = "&View " + Resources.ApplicationName + " Sidebar";
                            _showHideSidebarButton.Tag = Guid.NewGuid().ToString();
                            _showHideSidebarButton.BeginGroup = true;
                        }
                        #endregion

                        #region See How Prilator Works Menu Item
                        var howWorksMenuItem = menuControl.Controls.Add(Office.MsoControlType.msoControlButton, generalGroupIndex, String.Empty, 1, true) as Office.CommandBarButton;
                        if (howWorksMenuItem != null)
                        {
                            _seeHowPrilatorWorksButton = howWorksMenuItem;

                            var command = new SeeHowPrilatorWorksCommand(this.Context);
                            _seeHowPrilatorWorksButton.Caption = "&See how " + Resources.ApplicationName + " works";
                            _seeHowPrilatorWorksButton.Tag = Guid.NewGuid().ToString();
                            _seeHowPrilatorWorksButton.BeginGroup = true;
                        }
                        #endregion

                        #region Debug Menu Items
                        // Adds the Debug submenu with Before 1, so it appears at the top of the
                        // popup above every item created earlier in this method.
                        this.InitializeDebugMenu(menuControl);
                        #endregion

                        // Menu events are hooked only after all buttons exist, and on this path
                        // only. A window that returned early for Outlook 2010 without the debug
                        // option does not reach this call.
                        SubscribeToMenuEvents();
                    }
                }
            }
        }

        /// <summary>
        /// Reads EnableDebugUi again rather than taking it as an argument. When the option is off,
        /// none of the debug or notification button fields are assigned, and they stay null.
        /// </summary>
        void InitializeDebugMenu(Office.CommandBarPopup parentMenu)
        {
            bool showDebugControls = this._context.OptionsManager.EnableDebugUi;

            if (showDebugControls)
            {
                // Id 1 and Before 1 create a blank custom popup at the top of the parent menu.
                var debugMenu = parentMenu.Controls.Add(Office.MsoControlType.msoControlPopup, 1, String.Empty, 1, true) as Office.CommandBarPopup;
                if (debugMenu != null)
                {
                    debugMenu.Caption = "Debug";
                    debugMenu.Visible = true;
                    debugMenu.Tag = Guid.NewGuid().ToString();
                    debugMenu.BeginGroup = true;

                    #region Facebook Menu Item
                    // Every debug item follows the same pattern: add a blank custom button at
                    // position 1, keep it in a field so its Click can be subscribed, then give it
                    // a caption and a unique Tag. Because each item goes to position 1, the last
                    // one added is shown first.
                    Office.CommandBarButton facebookLoginMenuItem = debugMenu.Controls.Add(Office.MsoControlType.msoControlButton, 1, String.Empty, 1, true) as Office.CommandBarButton;
                    if (facebookLoginMenuItem != null)
                    {
                        _facebookLoginButton = facebookLoginMenuItem;
                        _facebookLoginButton.Caption = "Add Facebook Data";
                        _facebookLoginButton.Tag = Guid.NewGuid().ToString();
                        _facebookLoginButton.BeginGroup = true;
                    }
                    #endregion

                    #region Debug View Menu Item
                    var debugMenuItem = debugMenu.Controls.Add(Office.MsoControlType.msoControlButton, 1, String.Empty, 1, true) as Office.CommandBarButton;
                    if (debugMenuItem != null)
                    {
                        _debugViewButton = debugMenuItem as Office.CommandBarButton;
                        _debugViewButton.Caption = "Show debug view";
                        _debugViewButton.Tag = Guid.NewGuid().ToString();
                        _debugViewButton.BeginGroup = false;
                    }
                    #endregion

                    #region Wipe all configuration from the server
                    var wipeSocialConfigurationMenuItem = debugMenu.Controls.Add(Office.MsoControlType.msoControlButton, 1, String.Empty, 1, true) as Office.CommandBarButton;
                    if (wipeSocialConfigurationMenuItem != null)
                    {
                        _wipeSocialConfigurationButton = wipeSocialConfigurationMenuItem as Office.CommandBarButton;
                        _wipeSocialConfigurationButton.Caption = "Wipe social configuration";
                        _wipeSocialConfigurationButton.Tag = Guid.NewGuid().ToString();
                        _wipeSocialConfigurationButton.BeginGroup = false;
                    }
                    #endregion
                    
                    #region Dump user feedback
                    var dumpFeedbackMenuItem = debugMenu.Controls.Add(Office.MsoControlType.msoControlButton, 1, String.Empty, 1, true) as Office.CommandBarButton;
                    if (dumpFeedbackMenuItem != null)
                    {
                        _dumpFeedbackButton = dumpFeedbackMenuItem as Office.CommandBarButton;
                        _dumpFeedbackButton.Caption = "Dump user feedback";
                        _dumpFeedbackButton.Tag = Guid.NewGuid().ToString();
                        _dumpFeedbackButton.BeginGroup = false;
                    }
                    #endregion

                    #region Dump user stats
                    var dumpStatisticsMenuItem = debugMenu.Controls.Add(Office.MsoControlType.msoControlButton, 1, String.Empty, 1, true) as Office.CommandBarButton;
                    if (dumpStatisticsMenuItem != null)
                    {
                        _dumpStatisticsButton = dumpStatisticsMenuItem as Office.CommandBarButton;
                        _dumpStatisticsButton.Caption = "Dump statistics";
                        _dumpStatisticsButton.Tag = Guid.NewGuid().ToString();
                        _dumpStatisticsButton.BeginGroup = false;
                    }
                    #endregion

                    #region Dump SQL user stats
                    var dumpSQLStatisticsMenuItem = debugMenu.Controls.Add(Office.MsoControlType.msoControlButton, 1, String.Empty, 1, true) as Office.CommandBarButton;
                    if (dumpSQLStatisticsMenuItem != null)
                    {
                        _dumpSQLStatisticsButton = dumpSQLStatisticsMenuItem as Office.CommandBarButton;
                        _dumpSQLStatisticsButton.Caption = "Dump SQL Statistics";
                        _dumpSQLStatisticsButton.Tag = Guid.NewGuid().ToString();
                        _dumpSQLStatisticsButton.BeginGroup = false;
                    }
                    #endregion

                    #region Dump dashboard data
                    var dumpDashboardMenuItem = debugMenu.Controls.Add(Office.MsoControlType.msoControlButton, 1, String.Empty, 1, true) as Office.CommandBarButton;
                    if (dumpDashboardMenuItem != null)
                    {
                        _dumpDashboardButton = dumpDashboardMenuItem as Office.CommandBarButton;
                        _dumpDashboardButton.Caption = "Dump dashboard data";
                        _dumpDashboardButton.Tag = Guid.NewGuid().ToString();
                        _dumpDashboardButton.BeginGroup = false;
                    }
                    #endregion

                    #region Index current message
                    var indexMessageMenuItem = debugMenu.Controls.Add(Office.MsoControlType.msoControlButton, 1, String.Empty, 1, true) as Office.CommandBarButton;
                    if (indexMessageMenuItem != null)
                    {
                        _indexMessageButton = indexMessageMenuItem as Office.CommandBarButton;
                        _indexMessageButton.Caption = "Re-index current message";
                        _indexMessageButton.Tag = Guid.NewGuid().ToString();
                        _indexMessageButton.BeginGroup = false;
                    }
                    #endregion

                    #region Change Query Options
                    var changeQueryOptionsMenuItem = debugMenu.Controls.Add(Office.MsoControlType.msoControlButton, 1, String.Empty, 1, true) as Office.CommandBarButton;
                    if (changeQueryOptionsMenuItem != null)
                    {
                        _changeQueryOptionsButton = changeQueryOptionsMenuItem as Office.CommandBarButton;
                        _changeQueryOptionsButton.Caption = "Change Query Options";
                        _changeQueryOptionsButton.Tag = Guid.NewGuid().ToString();
                        // Later items land above this one, so this separator sits between it and
                        // everything added after it in this method.
                        _changeQueryOptionsButton.BeginGroup = true;
                    }
                    #endregion

                    #region Erase Index
                    var eraseIndexMenuItem = debugMenu.Controls.Add(Office.MsoControlType.msoControlButton, 1, String.Empty, 1, true) as Office.CommandBarButton;
                    if (eraseIndexMenuItem != null)
                    {
                        _eraseIndexButton = eraseIndexMenuItem as Office.CommandBarButton;
                        _eraseIndexButton.Caption = "Erase Index";
                        _eraseIndexButton.Tag = Guid.NewGuid().ToString();
                        _eraseIndexButton.BeginGroup = true;
                    }
                    #endregion

                    #region Throw An Exception
                    var throwExceptionMenuItem = debugMenu.Controls.Add(Office.MsoControlType.msoControlButton, 1, String.Empty, 1, true) as Office.CommandBarButton;
                    if (throwExceptionMenuItem != null)
                    {
                        _throwExceptionButton = throwExceptionMenuItem as Office.CommandBarButton;
                        _throwExceptionButton.Caption = "Throw an Exception";
                        _throwExceptionButton.Tag = Guid.NewGuid().ToString();
                    }
                    #endregion

                    #region Extract Document Images
                    var extractImagesMenuItem = debugMenu.Controls.Add(Office.MsoControlType.msoControlButton, 1, String.Empty, 1, true) as Office.CommandBarButton;
                    if (extractImagesMenuItem != null)
                    {
                        _extractImagesButton = extractImagesMenuItem as Office.CommandBarButton;
                        _extractImagesButton.Caption = "Extract images from attachments";
                        _extractImagesButton.Tag = Guid.NewGuid().ToString();
                    }
                    #endregion

                    #region Show Prilator UI
                    var showUiMenuItem = debugMenu.Controls.Add(Office.MsoControlType.msoControlButton, 1, String.Empty, 1, true) as Office.CommandBarButton;
                    if (showUiMenuItem != null)
                    {
                        _showUiButton = showUiMenuItem as Office.CommandBarButton;
                        _showUiButton.Caption = "Show " + Resources.ApplicationName + " UI in Outlook";
                        _showUiButton.Tag = Guid.NewGuid().ToString();
                    }
                    #endregion

                    #region Re-Init Monitor
                    var reInitMonitorMenuItem = debugMenu.Controls.Add(Office.MsoControlType.msoControlButton, 1, String.Empty, 1, true) as Office.CommandBarButton;
                    if (reInitMonitorMenuItem != null)
                    {
                        _reInitMonitorButton = reInitMonitorMenuItem as Office.CommandBarButton;
                        _reInitMonitorButton.Caption = "Re-init Outlook Monitor";
                        _reInitMonitorButton.Tag = Guid.NewGuid().ToString();
                    }
                    #endregion

                    #region Find Windows
                    var findWindowsMenuItem = debugMenu.Controls.Add(Office.MsoControlType.msoControlButton, 1, String.Empty, 1, true) as Office.CommandBarButton;
                    if (findWindowsMenuItem != null)
                    {
                        _findWindowsButton = findWindowsMenuItem as Office.CommandBarButton;
                        _findWindowsButton.Caption = "Find Outlook Windows";
                        _findWindowsButton.Tag = Guid.NewGuid().ToString();
                    }
                    #endregion

                    #region Find Email
                    var findEmailButton = debugMenu.Controls.Add(Office.MsoControlType.msoControlButton, 1, String.Empty, 1, true) as Office.CommandBarButton;
                    if (findEmailButton != null)
                    {
                        _findEmailButton = findEmailButton as Office.CommandBarButton;
                        _findEmailButton.Caption = "Find Email";
                        _findEmailButton.Tag = Guid.NewGuid().ToString();
                    }
                    #endregion

                    #region Generate Test Emails
                    var generateTestMessagesButton = debugMenu.Controls.Add(Office.MsoControlType.msoControlButton, 1, String.Empty, 1, true) as Office.CommandBarButton;
                    if (generateTestMessagesButton != null)
                    {
                        _generateTestMessagesButton = generateTestMessagesButton as Office.CommandBarButton;
                        _generateTestMessagesButton.Caption = "Generate Test Messages...";
                        _generateTestMessagesButton.Tag = Guid.NewGuid().ToString();
                    }
                    #endregion

                    #region Verify StableIds are Unique
                    var verifyStableIdsUniqueButton = debugMenu.Controls.Add(Office.MsoControlType.msoControlButton, 1, String.Empty, 1, true) as Office.CommandBarButton;
                    if (verifyStableIdsUniqueButton != null)
                    {
                        _verifyStableIdsUniqueButton = verifyStableIdsUniqueButton as Office.CommandBarButton;
                        _verifyStableIdsUniqueButton.Caption = "Verify StableIds are Unique";
                        _verifyStableIdsUniqueButton.Tag = Guid.NewGuid().ToString();
                    }
                    #endregion

                    #region Dump Threads
                    var dumpThreadsButton = debugMenu.Controls.Add(Office.MsoControlType.msoControlButton, 1, String.Empty, 1, true) as Office.CommandBarButton;
                    if (dumpThreadsButton != null)
                    {
                        _dumpThreadsButton = dumpThreadsButton as Office.CommandBarButton;
                        _dumpThreadsButton.Caption = "Dump Threads";
                        _dumpThreadsButton.Tag = Guid.NewGuid().ToString();
                    }
                    #endregion

                    #region Scan Email
                    var scanEmailButton = debugMenu.Controls.Add(Office.MsoControlType.msoControlButton, 1, String.Empty, 1, true) as Office.CommandBarButton;
                    if (scanEmailButton != null)
                    {
                        _scanEmailButton = scanEmailButton as Office.CommandBarButton;
                        _scanEmailButton.Caption = "Scan Email";
                        _scanEmailButton.Tag = Guid.NewGuid().ToString();
                    }
                    #endregion

                    #region Scan Folders for Mapi Columns Issues

                    var scanFoldersForMapiColumnsIssuesButton = debugMenu.Controls.Add(Office.MsoControlType.msoControlButton, 1, String.Empty, 1, true) as Office.CommandBarButton;
                    if (scanFoldersForMapiColumnsIssuesButton != null)
                    {
                        _scanFoldersForMapiColumnsIssuesButton = scanFoldersForMapiColumnsIssuesButton as Office.CommandBarButton;
                        _scanFoldersForMapiColumnsIssuesButton.Caption = "Scan Folders for Mapi Column Issues...";
                        _scanFoldersForMapiColumnsIssuesButton.Tag = Guid.NewGuid().ToString();
                    }

                    #endregion

                    #region UiResponsivenessTesting
                    var uiResponsivenessTestingButton = debugMenu.Controls.Add(Office.MsoControlType.msoControlButton, 1, String.Empty, 1, true) as Office.CommandBarButton;
                    if (uiResponsivenessTestingButton != null)
                    {
                        _uiResponsivenessTestingButton = uiResponsivenessTestingButton as Office.CommandBarButton;
                        _uiResponsivenessTestingButton.Caption = "UI Responsiveness Testing...";
                        _uiResponsivenessTestingButton.Tag = Guid.NewGuid().ToString();
                    }
                    #endregion

                    #region Iterate Email
                    var iterateEmailButton = debugMenu.Controls.Add(Office.MsoControlType.msoControlButton, 1, String.Empty, 1, true) as Office.CommandBarButton;
                    if (iterateEmailButton != null)
                    {
                        _iterateEmailButton = iterateEmailButton as Office.CommandBarButton;
                        _iterateEmailButton.Caption = "Iterate Email";
                        _iterateEmailButton.Tag = Guid.NewGuid().ToString();
                    }
                    #endregion

                    #region Iterate Appointments
                    var iterateAppointmentsButton = debugMenu.Controls.Add(Office.MsoControlType.msoControlButton, 1, String.Empty, 1, true) as Office.CommandBarButton;
                    if (iterateAppointmentsButton != null)
                    {
                        _iterateAppointmentsButton = iterateAppointmentsButton as Office.CommandBarButton;
                        _iterateAppointmentsButton.Caption = "Iterate Appointments";
                        _iterateAppointmentsButton.Tag = Guid.NewGuid().ToString();
                    }
                    #endregion

                    #region Show Today's Appointments
                    var showTodaysAppointmentsButton = debugMenu.Controls.Add(Office.MsoControlType.msoControlButton, 1, String.Empty, 1, true) as Office.CommandBarButton;
                    if (showTodaysAppointmentsButton != null)
                    {
                        _showTodaysAppointmentsButton = showTodaysAppointmentsButton as Office.CommandBarButton;
                        _showTodaysAppointmentsButton.Caption = "Show Today's Appointments";
                        _showTodaysAppointmentsButton.Tag = Guid.NewGuid().ToString();
                        // Another separator, placed between this item and the items inserted after
                        // it.
                        _showTodaysAppointmentsButton.BeginGroup = true;
                    }
                    #endregion
                    #region Resize Panels
                    var resizePanelsButton = debugMenu.Controls.Add(Office.MsoControlType.msoControlButton, 1, String.Empty, 1, true) as Office.CommandBarButton;
                    if (resizePanelsButton != null)
                    {
                        _resizePanelsButton = resizePanelsButton as Office.CommandBarButton;
                        _resizePanelsButton.Caption = "Re-layout Panels";
                        _resizePanelsButton.Tag = Guid.NewGuid().ToString();
                        _resizePanelsButton.BeginGroup = true;
                    }
                    #endregion

                    #region Notifications Menu
                    // The Notifications submenu is added last, so it sits at the top of the Debug
                    // menu.
                    InitializeNotificationsMenu(debugMenu);
                    #endregion
                }
            }
        }

        /// <summary>
        /// Unlike the other menus, these buttons pass explicit Before positions: 1 through 5, then
        /// 1 again. Tracing the inserts gives Show Updates, then Show Usage Log at 2, Show Social
        /// Media at 3, and the two Clear items appended at 4 and 5. Check for Updates is then
        /// pushed above them all. The final order is Check for Updates, Show Updates, Show Usage
        /// Log, Show Social Media, Clear NeverRemindUsageLogs, Clear NeverRemindSocialMedia.
        /// </summary>
        void InitializeNotificationsMenu(Office.CommandBarPopup parentMenu)
        {
            var menu = parentMenu.Controls.Add(Office.MsoControlType.msoControlPopup, 1, String.Empty, 1, true) as Office.CommandBarPopup;
            if (menu != null)
            {
                menu.Caption = "Notifications";
                menu.Visible = true;
                menu.Tag = Guid.NewGuid().ToString();
                menu.BeginGroup = true;

                #region Show Updates Notification Menu Item
                Office.CommandBarButton showUpdatesNotificationMenuItem =
                    menu.Controls.Add(Office.MsoControlType.msoControlButton, 1, String.Empty, 1, true) as Office.CommandBarButton;
                if (showUpdatesNotificationMenuItem != null)
                {
                    _showUpdatesNotificationButton = showUpdatesNotificationMenuItem;
                    _showUpdatesNotificationButton.Caption = "Show Updates Notification";
                    _showUpdatesNotificationButton.Tag = Guid.NewGuid().ToString();
                    _showUpdatesNotificationButton.BeginGroup = true;
                }
                #endregion

                #region Show Usage Log Notification Menu Item
                Office.CommandBarButton showUsageLogNotificationMenuItem =
                    menu.Controls.Add(Office.MsoControlType.msoControlButton, 1, String.Empty, 2, true) as Office.CommandBarButton;
                if (showUsageLogNotificationMenuItem != null)
                {
                    _showUsageLogNotificationButton = showUsageLogNotificationMenuItem;
                    _showUsageLogNotificationButton.Caption = "Show Usage Log Notification";
                    _showUsageLogNotificationButton.Tag = Guid.NewGuid().ToString();
                }
                #endregion

                #region Show Social Media Notification Menu Item
                Office.CommandBarButton showSocialMediaNotificationMenuItem =
                    menu.Controls.Add(Office.MsoControlType.msoControlButton, 1, String.Empty, 3, true) as Office.CommandBarButton;
                if (showSocialMediaNotificationMenuItem != null)
                {
                    _showSocialMediaNotificationButton = showSocialMediaNotificationMenuItem;
                    _showSocialMediaNotificationButton.Caption = "Show Social Media Notification";
                    _showSocialMediaNotificationButton.Tag = Guid.NewGuid().ToString();
                }
                #endregion

                #region Clear NeverRemindUsageLogs Menu Item
                Office.CommandBarButton neverRemindUsageLogsMenuItem =
                    menu.Controls.Add(Office.MsoControlType.msoControlButton, 1, String.Empty, 4, true) as Office.CommandBarButton;
                if (neverRemindUsageLogsMenuItem != null)
                {
                    _clearNeverRemindUsageLogsButton = neverRemindUsageLogsMenuItem;
                    _clearNeverRemindUsageLogsButton.Caption = "Clear NeverRemindUsageLogs";
                    _clearNeverRemindUsageLogsButton.Tag = Guid.NewGuid().ToString();
                    _clearNeverRemindUsageLogsButton.BeginGroup = true;
                }
                #endregion

                #region Clear NeverRemindSocialMedia Menu Item
                Office.CommandBarButton neverRemindSocialMediaMenuItem =
                    menu.Controls.Add(Office.MsoControlType.msoControlButton, 1, String.Empty, 5, true) as Office.CommandBarButton;
                if (neverRemindSocialMediaMenuItem != null)
                {
                    _clearNeverRemindSocialMediaButton = neverRemindSocialMediaMenuItem;
                    _clearNeverRemindSocialMediaButton.Caption = "Clear NeverRemindSocialMedia";
                    _clearNeverRemindSocialMediaButton.Tag = Guid.NewGuid().ToString();
                }
                #endregion

                #region Check for Updates Menu Item
                // Before is 1 again, so this item goes above the five added at positions 1 to 5.
                // Its BeginGroup separator therefore falls between it and Show Updates.
                Office.CommandBarButton checkForUpdatesMenuItem =
                    menu.Controls.Add(Office.MsoControlType.msoControlButton, 1, String.Empty, 1, true) as Office.CommandBarButton;
                if (checkForUpdatesMenuItem != null)
                {
                    _checkForUpdatesButton = checkForUpdatesMenuItem;
                    _checkForUpdatesButton.Caption = "Check for Updates";
                    _checkForUpdatesButton.Tag = Guid.NewGuid().ToString();
                    _checkForUpdatesButton.BeginGroup = true;
                }
                #endregion
            }
        }
        /// <summary>
        /// Initialize the sidebar
        /// </summary>
        void InitializeSideBar()
        {
            // The window search repeats the one done by CanShowCustomUi on non-2010 hosts. On
            // Outlook 2010 this is the first lookup, and the handles found, zero or not, are
            // passed to the expander as they are.
            using (var scope = LogMethodCheckPointScope.Create(this.ExplorerIdLogString))
            {
                // Find the windows we need
                IntPtr parentWindow = OutlookUtilities.FindSideBarParentWindow(this._explorerWindow, this._dockInternally);
                IntPtr siblingWindow = OutlookUtilities.FindSideBarSiblingWindow(this._explorerWindow, this._dockInternally);
                // Both handles are written in hexadecimal.
                LogUtilities.LogMethodInfo("Parent = {0}; Sibling = {1}".f(parentWindow.ToString("x"), siblingWindow.ToString("x")));

                // Move the sidebar window into our own
                this._outlookUiExpander.Initialize(parentWindow, siblingWindow, this._explorer);

                // Size and position our stuff, we need some padding for normal docking
                if (!this._dockInternally)
                {
                    // The EXTERNAL_WIDTH_ADJUSTMENT of 11 is applied only for external docking;
                    // with internal docking no adjustment is made.
                    this._outlookUiExpander.SetWidthAdjustment(EXTERNAL_WIDTH_ADJUSTMENT, true);
                }
                
                // Show custom UI
                this._outlookUiExpander.ShowCustomUi();
            }
        }
        private void InitializeActivateUiTimer()
        {
            // Creates a fresh Forms timer for each retry. It raises Tick on the message loop of
            // the thread that started it, after ActivateUiDelay milliseconds. OnActivateUiTimer
            // disposes it before retrying, so each timer delivers one tick.
            this.ActivateUiTimer = new System.Windows.Forms.Timer();
            // The Tick delegate is produced by GenericUtilities.EventHandler around
            // OnActivateUiTimer and bound through that object's Invoke method.
            this.ActivateUiTimer.Tick += GenericUtilities.EventHandler<object, EventArgs>(this.OnActivateUiTimer).Invoke;
            this.ActivateUiTimer.Interval = ActivateUiDelay;
            this.ActivateUiTimer.Start();
        }

        #endregion

        #region Private fields

        /// <summary>
        /// Outlook margin adjustment for low-fi sidebar
        /// </summary>
        private const int EXTERNAL_WIDTH_ADJUSTMENT = 11;

        /// <summary>
        /// Interval in milliseconds between retries. With ActivateUiMaximumAttemptCount at 300,
        /// timer retries continue for about 300 × 1 s = 5 minutes after construction, plus the time
        /// the attempts themselves take. Attempts triggered by Activate events count toward the
        /// same limit.
        /// </summary>
        const int ActivateUiDelay = 1000;
        //If we're running Outlook 2003 then often waiting 1 second isn't enough
        const int ActivateUiMaximumAttemptCount = 300;

        #region Menu items
        /// <summary>
        /// The button fields keep the COM wrappers referenced for the life of the window so their
        /// Click subscriptions stay attached. Those in the debug and notification menus stay null
        /// unless EnableDebugUi was on when the menu was built.
        /// </summary>
        private Office.CommandBarButton _generateTestMessagesButton;
        private Office.CommandBarButton _scanEmailButton;
        private Office.CommandBarButton _scanFoldersForMapiColumnsIssuesButton;
        private Office.CommandBarButton _uiResponsivenessTestingButton;
        private Office.CommandBarButton _iterateEmailButton;
        private Office.CommandBarButton _iterateAppointmentsButton;
        private Office.CommandBarButton _showTodaysAppointmentsButton;
        private Office.CommandBarButton _eraseIndexButton;
        private Office.CommandBarButton _facebookLoginButton;
        private Office.CommandBarButton _debugViewButton;
        private Office.CommandBarButton _indexMessageButton;
        private Office.CommandBarButton _dumpFeedbackButton;
        private Office.CommandBarButton _wipeSocialConfigurationButton;
        private Office.CommandBarButton _dumpStatisticsButton;
        private Office.CommandBarButton _dumpSQLStatisticsButton;
        private Office.CommandBarButton _dumpDashboardButton;
        private Office.CommandBarButton _changeQueryOptionsButton;
        private Office.CommandBarButton _throwExceptionButton;
        private Office.CommandBarButton _extractImagesButton;
        private Office.CommandBarButton _findWindowsButton;
        private Office.CommandBarButton _showUiButton;
        private Office.CommandBarButton _reInitMonitorButton;
        private Office.CommandBarButton _findEmailButton;
        private Office.CommandBarButton _verifyStableIdsUniqueButton;
        private Office.CommandBarButton _dumpThreadsButton;
        private Office.CommandBarButton _showUpdatesNotificationButton;
        private Office.CommandBarButton _showUsageLogNotificationButton;
        private Office.CommandBarButton _showSocialMediaNotificationButton;
        private Office.CommandBarButton _clearNeverRemindSocialMediaButton;
        private Office.CommandBarButton _clearNeverRemindUsageLogsButton;
        private Office.CommandBarButton _checkForUpdatesButton;
        private Office.CommandBarButton _resizePanelsButton;
        private Office.CommandBarButton _seeHowPrilatorWorksButton;
        
        /// <summary>
        /// The main-menu buttons, assigned by InitializeMenuBar whenever the menu is built.
        /// </summary>
        private Office.CommandBarButton _showHideSidebarButton;
        private Office.CommandBarButton _tellAFriendButton;
        private Office.CommandBarButton _sendFeedbackButton;
        private Office.CommandBarButton _settingsButton;
        private Office.CommandBarButton _aboutButton;
        #endregion

        /// <summary>
        /// Dock internal (desktop) or external (standalone)
        /// </summary>
        private bool _dockInternally;

        /// <summary>
        /// Set once in the constructor. _explorerWindow holds the handle obtained through
        /// IOleWindow, or zero.
        /// </summary>
        ApplicationContext _context;
        Outlook.Explorer _explorer;
        IntPtr _explorerWindow;
        /// <summary>
        /// Null until ShowCustomUi and again after Dispose. OnSidebarEnabling and OnSidebarEnabled
        /// check for that before using the expander.
        /// </summary>
        OutlookUiExpander _outlookUiExpander;
        OutlookMainUiController _controller;
        OutlookSelectionMonitor _selectionMonitor;
        /// <summary>
        /// Counts the retries started by TryShowCustomUi. It is not reset, so the limit applies
        /// across the whole life of the window.
        /// </summary>
        private int _uiActivationAttemptCount;

        //Event Handlers
        OutlookCrawler.OutlookCrawlerHandler _outlookCrawlerStartedHandler;
        /// <summary>
        /// These delegate instances are kept so the exact objects attached in SubscribeToEvents can
        /// later be removed. UnsubscribeFromEvents skips any that are null and then clears them
        /// all.
        /// </summary>
        OutlookCrawler.OutlookCrawlerHandler _outlookCrawlerFinishedHandler;
        EventDispatcher.SidebarEnablingHandler _sidebarEnablingHandler;
        EventDispatcher.SidebarEnabledHandler _sidebarEnabledHandler;
        Outlook.ExplorerEvents_ActivateEventHandler _explorerActivatedHandler;
        Outlook.ExplorerEvents_CloseEventHandler _explorerClosedHandler;
        Outlook.ExplorerEvents_SelectionChangeEventHandler _selectionChangedHandler;
        
        #endregion

        #region Private Timer Fields
        /// <summary>
        /// Non-null only while a retry is pending, between InitializeActivateUiTimer and the tick
        /// or Dispose that clears it.
        /// </summary>
        private System.Windows.Forms.Timer ActivateUiTimer
        {
            get;
            set;
        }
        #endregion

        #region Private Properties
        /// <summary>
        /// Accesses the guid id for this Explorer instance.
        /// </summary>
        private Guid Id
        {
            // A new GUID per wrapper, used here to tag log output so several Explorer windows can
            // be told apart.
            get;
            set;
        }
        #endregion

        #region Private Fields

        //Used for logging
        readonly string ExplorerIdLogString;

        /// <summary>
        /// _firstActivation stays true until TryShowCustomUi succeeds. _lastSelectedItemEntryId
        /// starts empty, so the first selection with a non-empty entry id is logged.
        /// </summary>
        bool _firstActivation = true;
        string _lastSelectedItemEntryId = string.Empty;
        #endregion

        #region Property Accessors
        /// <summary>
        /// Shortcut to our CommandProcessor
        /// </summary>
        private ICommandProcessor CommandProcessor
        {
            // Reads Context.CommandProcessor on each access rather than caching it.
            get { return Context.CommandProcessor; }
        }
        #endregion

        #region Event Hooking
        void SubscribeToEvents()
        {
            // InitializeEventHandlers must run first, because the handler fields are what gets
            // attached below. The Explorer is cast to ExplorerEvents_Event because Activate, Close
            // and SelectionChange are declared on that interop interface.
            InitializeEventHandlers();

            Context.OutlookCrawler.OutlookCrawlerStarted += _outlookCrawlerStartedHandler;
            Context.OutlookCrawler.OutlookCrawlerFinished += _outlookCrawlerFinishedHandler;
            Context.EventDispatcher.SidebarEnabling += _sidebarEnablingHandler;
            Context.EventDispatcher.SidebarEnabled += _sidebarEnabledHandler;

            Outlook.ExplorerEvents_Event explorerEvents = Explorer as Outlook.ExplorerEvents_Event;
            explorerEvents.Activate += _explorerActivatedHandler;
            explorerEvents.Close += _explorerClosedHandler;
            explorerEvents.SelectionChange += _selectionChangedHandler;
        }

        /// <summary>
        /// Each removal is guarded by its handler field, and the fields are nulled at the end. A
        /// second call, such as a repeated Dispose, therefore removes nothing.
        /// </summary>
        private void UnsubscribeFromEvents()
        {
            // Remove outlook event handlers
            if (_outlookCrawlerStartedHandler != null)
            {
                Context.OutlookCrawler.OutlookCrawlerStarted -= _outlookCrawlerStartedHandler;
            }
            if (_outlookCrawlerFinishedHandler != null)
            {
                Context.OutlookCrawler.OutlookCrawlerFinished -= _outlookCrawlerFinishedHandler;
            }
            if (_sidebarEnablingHandler != null)
            {
                Context.EventDispatcher.SidebarEnabling -= _sidebarEnablingHandler;
            }
            if (_sidebarEnabledHandler != null)
            {
                Context.EventDispatcher.SidebarEnabled -= _sidebarEnabledHandler;
            }

            Outlook.ExplorerEvents_Event explorerEvents = Explorer as Outlook.ExplorerEvents_Event;
            if (_explorerActivatedHandler != null)
            {
                explorerEvents.Activate -= _explorerActivatedHandler;
            }
            if (_explorerClosedHandler != null)
            {
                explorerEvents.Close -= _explorerClosedHandler;
            }
            if (_selectionChangedHandler != null)
            {
                explorerEvents.SelectionChange -= _selectionChangedHandler;
            }

            UnInitializeEventHandlers();
        }
        
        private void UnInitializeEventHandlers()
        {
            _outlookCrawlerStartedHandler = null;
            _outlookCrawlerFinishedHandler = null;
            _sidebarEnablingHandler = null;
            _sidebarEnabledHandler = null;
            _explorerActivatedHandler = null;
            _explorerClosedHandler = null;
            _selectionChangedHandler = null;
        }

        void OnOutlookCrawlerStarted()
        {
            SafeHandler(() =>
                {
                    // Refreshes the crawl-related debug buttons from the crawler's current state.
                    UpdateMenuButtons();
                });
        }

        void OnOutlookCrawlerFinished()
        {
            SafeHandler(() =>
                {
                    // Refreshes only when the debug menu produced at least one of these two
                    // buttons. UpdateMenuButtons still null-checks each button itself.
                    if (_scanEmailButton != null ||
                        _uiResponsivenessTestingButton != null)
                    {
                        UpdateMenuButtons();
                    }
                });
        }

        void OnOutlookIteratorStarted()
        {
            SafeHandler(() =>
                    {
                        UpdateMenuButtons();
                    });
        }

        void OnOutlookIteratorFinished()
        {
            SafeHandler(() =>
            {
                UpdateMenuButtons();
            });
        }

        /// <summary>
        /// Each button's Enabled is the inverse of IsCrawling, read when this runs. A null button
        /// means the debug menu was not built, and that button is skipped.
        /// </summary>
        void UpdateMenuButtons()
        {
            if (_scanEmailButton != null)
            {
                _scanEmailButton.Enabled = !Context.OutlookCrawler.IsCrawling;
            }
            if (_uiResponsivenessTestingButton != null)
            {
                _uiResponsivenessTestingButton.Enabled = !Context.OutlookCrawler.IsCrawling;
            }
            if (_iterateEmailButton != null)
            {
                _iterateEmailButton.Enabled = !Context.OutlookCrawler.IsCrawling;
            }
        }

        /// <summary>
        /// Updates the menu button's pressed state from a fresh command, then asks the expander to
        /// show or hide the sidebar.
        /// </summary>
        void OnSidebarEnabling(bool enable)
        {
            using (LogMethodInfoScope.Create(this.ExplorerIdLogString))
            {
                if (_showHideSidebarButton != null)
                {
                    var command = new ShowHideSidebarCommand(this.Context);
                    _showHideSidebarButton.State = command.ButtonState;
                }
                // The expander exists only once the custom UI was shown. If TryShowCustomUi never
                // succeeded, _outlookUiExpander is null here.
                if (_outlookUiExpander != null)
                {
                    _outlookUiExpander.ShowSidebar(enable);
                }
            }
        }

        void OnSidebarEnabled(bool enable, SideBarPanel sideBar)
        {
            using (LogMethodInfoScope.Create(this.ExplorerIdLogString))
            {
                var command = new ShowHideSidebarCommand(this.Context);
                // The option is written before command.ButtonState is read below, so the button's
                // State is taken after the new value is stored.
                this._context.HostContext.OptionsManager.EnableSidebar = enable;

                if (this._showHideSidebarButton != null)
                {
                    this._showHideSidebarButton.Enabled = true;
                    this._showHideSidebarButton.State = command.ButtonState;
                }

                
                // The ribbon's toggle is synced only once the custom ribbon and its RibbonUI
                // exist.
                if (MercedAddIn.CustomRibbon != null && MercedAddIn.CustomRibbon.RibbonUI != null)
                {
                    MercedAddIn.CustomRibbon.SetShowHideButtonIsPressed(enable);
                }

                // Trigger explorer selectionchange to get UI to update with context information
                if (this.OutlookUiExpander != null &&
                    sideBar == this.OutlookUiExpander.ExpanderPanel &&
                    this.Context.InitializationManager.InitializationComplete)
                {
                    // Navigation happens only when the event concerns this window's own panel and
                    // application initialization is complete. Other Explorer wrappers receiving
                    // the same event skip this step. The arguments match those used on the first
                    // UI activation.
                    ViewActivatedEventArgs explorerActivatedArgs = new ViewActivatedEventArgs()
                    {
                        Source = this,
                        SourceType = EventSourceType.OutlookInspectorActivated,
                        ActivatedManually = true
                    };

                    this.SideBarController.NavigateToSelection(explorerActivatedArgs);
                }
            }
        }

        void OnActivateUiTimer(object sender, EventArgs e)
        {
            // The timer is disposed before retrying. A retry that fails again starts a new timer
            // rather than letting the old one tick a second time.
            this.DisposeActivateUiTimer();
            TryShowCustomUi();
        }

        void OnExplorerActivated()
        {
            using (LogMethodInfoScope.Create(this.ExplorerIdLogString))
            {
                // Observers are notified on every activation, even after the UI is up. Only the UI
                // attempt is gated by _firstActivation.
                this.Context.EventDispatcher.NotifyExplorerActivated(this.Explorer);
                TryShowCustomUi();
            }
        }

        /// <summary>
        /// Trace of a slow start: construction finds no sidebar windows, so the attempt count
        /// becomes 1 and a timer starts. One second later the tick disposes it and calls this
        /// again. If the windows exist now, _firstActivation becomes false, the Activate handler is
        /// detached and ShowCustomUi runs. After 300 failed retries no timer is started any more,
        /// though an Activate event can still run CanShowCustomUi once more.
        /// </summary>
        void TryShowCustomUi()
        {
            if (_firstActivation)
            {
                if (this.CanShowCustomUi())
                {
                    LogUtilities.LogMethodInfo("FirstActivation = {0}".f(_firstActivation));
                    // Cleared before ShowCustomUi runs, so any later call returns at the first
                    // test.
                    _firstActivation = false;
                    // Null when this succeeds during construction, because the events are not
                    // subscribed yet at that point.
                    if (_explorerActivatedHandler != null)
                    {
                        Outlook.ExplorerEvents_Event explorerEvents = Explorer as Outlook.ExplorerEvents_Event;
                        explorerEvents.Activate -= _explorerActivatedHandler;
                    }
                    ViewActivatedEventArgs explorerActivatedArgs = new ViewActivatedEventArgs()
                    {
                        Source = this,
                        SourceType = EventSourceType.OutlookInspectorActivated,
                        ActivatedManually = true
                    };
                    this.ShowCustomUi(explorerActivatedArgs);
                    return;
                }

                if (_uiActivationAttemptCount < ActivateUiMaximumAttemptCount)
                {
                    _uiActivationAttemptCount++;
                    this.InitializeActivateUiTimer();
                }
            }
        }
        
        void OnExplorerClosed()
        {
            using (LogMethodInfoScope.Create(this.ExplorerIdLogString))
            {
                // Only forwards the close to the event dispatcher. Nothing here disposes this
                // wrapper.
                this.Context.EventDispatcher.NotifyExplorerClosed(this.Explorer);
            }
        }

        void OnOutlookSelectionChange()
        {
            using (LogMethodInfoScope.Create())
            {
                // Release selection when the scope goes out of scope and we're done with it.
                RDOMail selectedMail = this.Explorer.SelectedMailItem();
                // ComObjectScope releases the selected RDOMail when the block ends. A null
                // selection yields an empty entry id.
                using (ComObjectScope.Create(selectedMail))
                {
                    string entryId = selectedMail != null ? selectedMail.EntryID : string.Empty;
                    // Logs only when the selection changes. For example, selecting A logs; a
                    // repeated event for A logs nothing; clearing the selection stores an empty
                    // id; selecting A again logs once more.
                    if (entryId != _lastSelectedItemEntryId)
                    {
                        if (selectedMail != null)
                        {
                            LogUtilities.LogMethodInfo("Mail item selected: " + selectedMail.Subject);
                        }
                        _lastSelectedItemEntryId = entryId;
                    }
                }
            }
        }
        #endregion

        #region Event Handlers

        void OnShowUiButtonClick(Office.CommandBarButton Ctrl, ref bool CancelDefault)
        {
            // Runs the sidebar setup again on the existing expander, so it needs ShowCustomUi to
            // have created one.
            InitializeSideBar();
        }

        void OnScanButtonClick(Office.CommandBarButton Ctrl, ref bool CancelDefault)
        {
            // The export runs as a low-priority pool work item, so the click returns at once. The
            // crawler's start and finish events then toggle the debug buttons.
            ThreadPoolEx.QueueLowPriorityItem(this.Context.OutlookCrawler.ExportMailMessages);
        }

        void OnScanFoldersForMapiColumnProblemsClick(Office.CommandBarButton Ctrl, ref bool CancelDefault)
        {
            ThreadPoolEx.QueueLowPriorityItem(() =>
                {
                    // The scan and both message boxes run on the pool thread. An empty result
                    // shows a single box, and any other result lists one folder per line using its
                    // ToString.
                    var bogusFolders = this.Context.OutlookCrawler.DEBUG_ScanFoldersForMapiColumnIssues();

                    if (bogusFolders.Count == 0)
                    {
                        MessageBox.Show("No failures.", "Folders with inaccessible mapi table columns:");
                        return;
                    }

                    StringBuilder bldr = new StringBuilder();
                    // Two newlines separate the instruction text from the folder list.
                    bldr.Append("Press CTRL+C to copy the text from this dialog to the clipboard:"
                        + StringUtilities.Repeat(Environment.NewLine, 2));
                    foreach (var folder in bogusFolders)
                    {
                        bldr.Append(folder.ToString() + Environment.NewLine);
                    }
                    MessageBox.Show(bldr.ToString(), "Folders with inaccessible mapi table columns:");
                });
        }

        /// <summary>
        /// The progress and thread-finished handlers stay attached to the crawler while the dialog
        /// lives. Both Exit and FormClosing detach them, and removing a delegate that is no longer
        /// attached does nothing, so running both is harmless.
        /// </summary>
        void UiResponsivenessTestingButtonClick(Office.CommandBarButton Ctrl, ref bool CancelDefault)
        {
            try
            {
                var diag = new UiResponsivenessTestingDialog();
                OutlookCrawler.UiResp_MessageProcessedHandler msgHdlr =
                    (n, t) =>
                    {
                        diag.SetProgress(n, t);
                    };

                int remainingThreadsCount = -1;
                OutlookCrawler.UiResp_ThreadFinishedHandler threadHdlr =
                    () =>
                    {
                        remainingThreadsCount--;
                        diag.SetStatus("There are [{0}] remaining threads...".f(remainingThreadsCount));
                        if (remainingThreadsCount < 1)
                        {
                            diag.ResetUi();
                        }
                    };

                this.Context.OutlookCrawler.UiResp_MessageProcessed += msgHdlr;
                this.Context.OutlookCrawler.UiResp_ThreadFinished += threadHdlr;

                diag.StartClicked += (d) =>
                    {
                    };

                // Exit detaches, hides and disposes the dialog in that order, so no crawler
                // callback reaches a disposed form through these handlers.
                diag.ExitClicked += (d) =>
                    {
                        this.Context.OutlookCrawler.UiResp_MessageProcessed -= msgHdlr;
                        this.Context.OutlookCrawler.UiResp_ThreadFinished -= threadHdlr;
                        d.Hide();
                        d.Dispose();
                    };

                diag.FormClosing += (a, b) =>
                    {
                        this.Context.OutlookCrawler.UiResp_MessageProcessed -= msgHdlr;
                        this.Context.OutlookCrawler.UiResp_ThreadFinished -= threadHdlr;
                    };

                diag.Show();
            }
            catch (System.Exception)
            {
                throw;
            }
        }

        void OnIterateButtonClick(Office.CommandBarButton Ctrl, ref bool CancelDefault)
        {
            // Iteration is queued as a low-priority work item, the same way as the export.
            ThreadPoolEx.QueueLowPriorityItem(this.Context.OutlookCrawler.IterateMailMessages);
        }

        void OnIterateAppointmentsButtonClick(Office.CommandBarButton Ctrl, ref bool CancelDefault)
        {
        }

        void OnShowTodaysAppointmentsButtonClick(Office.CommandBarButton Ctrl, ref bool CancelDefault)
        {
        }

        void OnResizePanelsButtonClick(Office.CommandBarButton Ctrl, ref bool CancelDefault)
        {
            // Asks the expander to run its panel layout again.
            this._outlookUiExpander.ForceResizePanels();
        }

        void OnThrowExceptionButtonClick(Office.CommandBarButton Ctrl, ref bool CancelDefault)
        {
            // The exception is thrown inside a queued high-priority work item, not in this click
            // handler. It surfaces wherever ThreadPoolEx handles work-item failures.
            ThreadPoolEx.QueueHighPriorityItem(() =>
                {
                    throw new Exception("You have just thrown a deliberate Exception in Prilator.");
                });
        }

        void OnExtractDocumentImagesButtonClick(Office.CommandBarButton Ctrl, ref bool CancelDefault)
        {
        }

        void OnReInitMonitorButtonClick(Office.CommandBarButton Ctrl, ref bool CancelDefault)
        {
            // Constructs a new OutlookMonitor for the context without keeping a reference to it
            // here.
            new OutlookMonitor(_context);
        }

        void OnFindWindowsButtonClick(Office.CommandBarButton Ctrl, ref bool CancelDefault)
        {
            // Find the windows we need
            IntPtr parentWindow = OutlookUtilities.FindSideBarParentWindow(this._explorerWindow, false);
            IntPtr siblingWindow = OutlookUtilities.FindSideBarSiblingWindow(this._explorerWindow, false);
            TraceEx.WriteLine("Found Outlook Windows: Main={0}; Parent={1}; Sibling={2}",
                this._explorerWindow, parentWindow, siblingWindow);
        }

        void OnEraseIndexButtonClick(Office.CommandBarButton Ctrl, ref bool CancelDefault)
        {
        }

        void OnAboutButtonClick(Office.CommandBarButton Ctrl, ref bool CancelDefault)
        {
            // Any failure, including opening the dialog, goes to ExceptionHandler.HandleAndReport
            // instead of escaping into Outlook's click callback. The dialog is modal and owned by
            // the expander panel.
            try
            {
                // Show about box
                var aboutBox = new AboutBox();
                aboutBox.ShowDialog(this._outlookUiExpander.ExpanderPanel);
            }
            catch (Exception exception)
            {
                ExceptionHandler.HandleAndReport(exception);
            }
        }

        void OnOptionsButtonClick(Office.CommandBarButton Ctrl, ref bool CancelDefault)
        {
            // The settings dialog is queued on the command processor rather than shown inline.
            // Only failures while creating or queuing the command are caught here.
            try
            {
                // Show settings dialog
                ICommand command = new ShowSettingsDialogCommand(this.Context);
                this.Context.CommandProcessor.QueueItem(command);
            }
            catch (Exception exception)
            {
                ExceptionHandler.HandleAndReport(exception);
            }
        }

        void OnSendFeedbackButtonClick(Office.CommandBarButton Ctrl, ref bool CancelDefault)
        {
            // Opens a message addressed and titled from the resources. Failures are reported
            // rather than rethrown.
            try
            {
                // Send email
                OutlookUtilities.SendEmail(Resources.FeedbackEmailAddress, Resources.FeedbackSubject);
            }
            catch (Exception exception)
            {
                ExceptionHandler.HandleAndReport(exception);
            }
        }

        void OnTellAFriendButtonClick(Office.CommandBarButton Ctrl, ref bool CancelDefault)
        {
            // Passes an empty recipient, so only the subject and body are filled in.
            try
            {
                // Send email
                OutlookUtilities.SendEmail(string.Empty, Resources.TellAFriendSubject, Resources.TellAFriendBody);
            }
            catch (Exception exception)
            {
                ExceptionHandler.HandleAndReport(exception);
            }
        }

        void OnShowHideSidebarButtonClick(Office.CommandBarButton Ctrl, ref bool CancelDefault)
        {
            // The command is queued. The menu button's State is refreshed later by the sidebar
            // event handlers, not here.
            var command = new ShowHideSidebarCommand(this.Context);
            this.CommandProcessor.QueueItem(command);
        }

        void OnSeeHowPrilatorWorksClick(Office.CommandBarButton Ctrl, ref bool CancelDefault)
        {
            var command = new SeeHowPrilatorWorksCommand(this.Context);
            this.CommandProcessor.QueueItem(command);
        }

        void OnFacebookButtonClick(Office.CommandBarButton Ctrl, ref bool CancelDefault)
        {
            // The login dialog is prepared for one network through its own method and then shown
            // modally, owned by the expander panel.
            var loginUi = new SocialNetworkLogin(this._context);
            loginUi.ShowFacebook();
            loginUi.ShowDialog(this._outlookUiExpander.ExpanderPanel);
        }

        void OnDebugViewButtonClick(Office.CommandBarButton Ctrl, ref bool CancelDefault)
        {
            ViewActivatedEventArgs args = new ViewActivatedEventArgs
            {
                Source = this,
                SourceType = EventSourceType.ActionPanelClick,
                ActivatedManually = true
            };
            // Navigation goes through _controller, so the custom UI must already have been shown.
            this._controller.NavigateToDebugView(args);
        }

        void OnIndexMessageButtonClick(Office.CommandBarButton Ctrl, ref bool CancelDefault)
        {
            // Uses the selection monitor's entry id rather than asking the Explorer. It does
            // nothing when that id is empty or cannot be resolved to an RDOMail, and the resolved
            // item is released when the scope ends.
            if (!string.IsNullOrEmpty(this.SelectionMonitor.SelectedItemEntryId))
            {
                RDOMail mail = OutlookUtilities.GetMailItemFromEntryId(this.SelectionMonitor.SelectedItemEntryId);
                using (ComObjectScope.Create(mail))
                {
                    if (mail != null)
                    {
                        IndexerUtilities.IndexMailItem(mail);
                    }
                }
            }
        }
        
        void OnDumpFeedbackButtonClick(Office.CommandBarButton Ctrl, ref bool CancelDefault)
        {
            Context.FeedbackController.DumpFeedback();
        }

        void OnWipeSocialConfigurationButtonClick(Office.CommandBarButton Ctrl, ref bool CancelDefault)
        {
            // Blanks the social configuration of every identity the attribute service returns by
            // writing an empty string for each one. The entries are overwritten, not removed.
            IEnumerable<KeyValuePair<Identity, string>> keysAndValues = this.Context.AttributeService.GetValues(SocialConfiguration.SocialConfigurationProperty);
            foreach (KeyValuePair<Identity, string> keyAndValue in keysAndValues)
            {
                this.Context.AttributeService.SetKeyValue(keyAndValue.Key, SocialConfiguration.SocialConfigurationProperty, string.Empty);
            }
        }

        void OnDumpStatisticsButtonClick(Office.CommandBarButton Ctrl, ref bool CancelDefault)
        {
            // Statistics are rendered to a string and shown through ReportingUtilities.
            string statistics = StatisticsManager.DumpStatisticsToString();
            ReportingUtilities.DisplayReport(statistics, true);
        }

        void OnSQLDumpStatisticsButtonClick(Office.CommandBarButton Ctrl, ref bool CancelDefault)
        {
            // The dump runs synchronously on the clicking thread, and the message box appears only
            // after it returns.
            Context.DumpStatitics();
            MessageBox.Show("Done!");
        }

        void OnDumpDashboardButtonClick(Office.CommandBarButton Ctrl, ref bool CancelDefault)
        {
            // Hands the dashboard dump to the feedback controller.
            Context.FeedbackController.DumpDashboard();
        }

        void OnChangeQueryOptionsButtonClick(Office.CommandBarButton Ctrl, ref bool CancelDefault)
        {
        }

        void OnGenerateTestMessagesButtonClick(Office.CommandBarButton Ctrl, ref bool CancelDefault)
        {
            // The counters and the generator live in closure variables shared by the lambdas
            // below. Each Start run resets the counters before attaching progress.
            var dialog = new GenerateTestEmailDialog();

            int currentMessageNum = 0;
            int maxMessages = 0;
            Action onMessageGenerated =
                () =>
                {
                    // With NumMessages set to 3, the callbacks move the counter to 1, 2 and then
                    // 3. On the third, 3 >= 3 holds and the dialog is reset.
                    currentMessageNum++;
                    dialog.SetStatus(currentMessageNum, maxMessages);
                    if (currentMessageNum >= maxMessages)
                    {
                        dialog.Reset();
                    }
                };

            TestEmailGenerator gen = null;
            Action startClicked =
                () =>
                {
                    // Each Start creates a new generator from the dialog's current settings and
                    // stores it where onExit can reach it.
                    gen = new TestEmailGenerator(
                            dialog.NumMessages
                          , dialog.MinBodySizeBytes
                          , dialog.MaxBodySizeBytes
                          , dialog.NumAttachmentSizes
                          , dialog.MinNumAttachments
                          , dialog.MaxNumAttachments
                          , dialog.MinAttachmentSize
                          , dialog.MaxAttachmentSize);

                    // The target folder is that of the item selected in the application's active
                    // Explorer, which need not be this wrapper's window. The item is looked up
                    // again by EntryID before its ParentFolder is taken.
                    RDOMail selectedMailItem = OutlookUtilities.SelectedMailItem(this.Context.GetApplication().ActiveExplorer());
                    RDOMail mailItem = OutlookUtilities.GetMailItemFromEntryId(selectedMailItem.EntryID);
                    RDOFolder selectedItemsFolder = mailItem.ParentFolder();

                    // Both mail objects are released when this block ends, right after the work
                    // item is queued. Only the folder is handed to the generator running on the
                    // pool thread.
                    using (ComObjectScope.Create(mailItem))
                    using (ComObjectScope.Create(selectedMailItem))
                    {
                        // The counter and maximum are set before the handler is attached, so
                        // progress for this run starts at zero.
                        currentMessageNum = 0;
                        maxMessages = dialog.NumMessages;
                        gen.MessageGenerated += onMessageGenerated;
                        ThreadPoolEx.QueueLowPriorityItem(() => { gen.Generate(selectedItemsFolder); });
                    }
                };

            // Detaches progress, stops any generator that was started, then hides and disposes the
            // dialog. It is bound to both the Exit button and FormClosed.
            Action onExit =
                () =>
                {
                    if (gen != null)
                    {
                        gen.MessageGenerated -= onMessageGenerated;
                        gen.Stop();
                    }
                    dialog.Hide();
                    dialog.Dispose();
                };

            dialog.StartClicked += startClicked;
            dialog.ExitClicked += onExit;
            dialog.FormClosed += (s, a) => { onExit(); };
            dialog.Show();
        }

        void OnFindEmailButtonClick(Office.CommandBarButton Ctrl, ref bool CancelDefault)
        {
            // The controller builds and shows the dialog itself.
            var controller = new FindEmailDialogController(this.Context);
            controller.CreateAndShowDialog();
        }

        void OnVerifyStableIdsUniqueButtonClick(Office.CommandBarButton Ctrl, ref bool CancelDefault)
        {
        }

        void OnDumpThreadsButtonClick(Office.CommandBarButton Ctrl, ref bool CancelDefault)
        {
            // Produces the thread report through ReportingUtilities.
            ReportingUtilities.ReportThreads();
        }

        void OnShowUpdatesNotificationButtonClick(Office.CommandBarButton Ctrl, ref bool CancelDefault)
        {
            // Builds fixed update information (version 10.1.192, a new random UpdateScopeId, the
            // UpdateManager's product line and localhost URLs). It then raises the
            // updates-available notification directly, without a CheckForUpdates round trip.
            var latest = new ProductInformation {Version = new Version(10, 1, 192), UpdateScopeId = Guid.NewGuid(), ProductLineId = UpdateManager.ProductLineId};
            var info = new ProductUpdateInfo
            {
                LatestProduct = latest,
                Url = new Uri("http://localhost/setup.msi"),
                Signature = "test-14094768-DFE1-4a8a-8BC0-402198206DFD",
                SetupFileUrl = new Uri("http://localhost/setup.msi")
            };
            this.Context.EventDispatcher.NotifyUpdatesAvailable(info);
        }

        void OnShowUsageLogNotificationButtonClick(Office.CommandBarButton Ctrl, ref bool CancelDefault)
        {
            // Adds the notification to the expander panel's list at once, without waiting for
            // UsageLogNotificationDelay, and refreshes the panel so it is drawn.
            var notification = new UsageLogsNotification();
            this.OutlookUiExpander.ExpanderPanel.NotificationPanel.AddActiveNotification(notification);
            this.OutlookUiExpander.ExpanderPanel.Refresh();
        }

        void OnShowSocialMediaNotificationButtonClick(Office.CommandBarButton Ctrl, ref bool CancelDefault)
        {
            // Same as the usage-log case: shown at once without SocialMediaNotificationDelay, then
            // the panel is refreshed.
            var notification = new SocialMediaNotification();
            this.OutlookUiExpander.ExpanderPanel.NotificationPanel.AddActiveNotification(notification);
            this.OutlookUiExpander.ExpanderPanel.Refresh();
        }

        void OnClearNeverRemindSocialMediaButtonClick(Office.CommandBarButton Ctrl, ref bool CancelDefault)
        {
            // Sets the option back to false.
            this.Context.OptionsManager.NeverRemindSocialMedia = false;
        }

        void OnClearNeverRemindUsageLogsButtonClick(Office.CommandBarButton Ctrl, ref bool CancelDefault)
        {
            // Sets the option back to false.
            this.Context.OptionsManager.NeverRemindUsageLogs = false;
        }

        void OnCheckForUpdates(Office.CommandBarButton Ctrl, ref bool CancelDefault)
        {
            // Starts an update check through the context's update manager, passing true.
            this.Context.UpdateManager.CheckForUpdates(true);
        }

        #endregion

        /// <summary>
        /// A plain settable implementation of IUpdateInformation, filled in by the update
        /// notification debug handler above.
        /// </summary>
        private class ProductUpdateInfo : IUpdateInformation
        {
            public ProductInformation LatestProduct { get; set; }
            public Uri Url { get; set; }
            public string Signature { get; set; }
            public Uri SetupFileUrl { get; set; }
        }

        /// <summary>
        /// Usage log notification should not be shown until the side bar is displayed for at least 1 minute.
        /// </summary>
        static readonly TimeSpan UsageLogNotificationDelay = new TimeSpan(0, 1, 0);

        /// <summary>
        /// Social media notification should not be shown until the side bar is displayed for at least 4 minutes.
        /// </summary>
        static readonly TimeSpan SocialMediaNotificationDelay = new TimeSpan(0, 4, 0);
    }
}
