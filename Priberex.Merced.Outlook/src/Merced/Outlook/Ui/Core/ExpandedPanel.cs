/*
 * Hosts the sidebar's view panels and switches between them with a two-pane Telerik RadRotator.
 * Construction shows a welcome view (plus an informative view on first launch).
 * CompleteInitialization, reached from Initialize or the InitializationComplete event, creates the
 * main views and a second copy of six view types, so a view can slide in over a copy of itself.
 * ActivateView places the incoming view in the hidden rotator pane, rotates, and copies panel
 * states from the outgoing view to its counterpart. A 500 ms timer then calls OnViewReady and
 * recolors the canvas. Dispatcher and crawler events drive layout and the incomplete-information
 * alert, and DisposeImpl saves view state and detaches every handler.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Priberex.Merced.Outlook.Core;
using Priberex.Merced.Outlook.Model;
using Priberex.Merced.Outlook.Ui.Core;
using Priberex.Merced.Outlook.Ui.Views;
using Priberex.Merced.Outlook.Utilities;
using Priberex.Merced.Utilities;
using Priberex.Merced.Outlook.Ui.Controls;
using Priberex.Merced.Outlook.Properties;
using Telerik.WinControls;
using Telerik.WinControls.UI;

namespace Priberex.Merced.Outlook.Ui.Core
{
    public partial class ExpandedPanel : UserControl
    {
        #region Variables

        /// <summary>
        /// Every view passed to AddView. After CompleteInitialization this includes the duplicates
        /// too, so LoadState, SaveState, the Controller setter and DisposeImpl reach both copies
        /// through this list.
        /// </summary>
        private List<ViewPanel> _views = new List<ViewPanel>();

        // These view are just duplicated just for the sake of having blended animations. 
        private Dictionary<string, ViewPanel> _duplicateViews = new Dictionary<string, ViewPanel>();

        // variables associated with animation
        const int MaximumAnimationDelay = 500;
        /// <summary>
        /// The two panes hosted by the rotator. RefreshViewSwitcher replaces both instances, so
        /// never keep a reference to them. HiddenContentPane and VisibleContentPane pick between
        /// them by their Visible flag.
        /// </summary>
        private RadPanel _contentPane1 = new RadPanel();
        private RadPanel _contentPane2 = new RadPanel();
        /// <summary>
        /// A WinForms timer, so Tick runs on the UI thread. Each view switch restarts it, and its
        /// tick finalizes whichever view is active at that moment.
        /// </summary>
        private Timer _viewActivationTimer = new Timer();

        /// <summary>
        /// Null until the owner assigns Controller. UpdateControls does nothing while it is null.
        /// </summary>
        private OutlookSideBarController _controller;
        /// <summary>
        /// Set only at the end of CompleteInitialization. It stops the main views from being
        /// created a second time, and ShouldShowAlert returns false until it is set.
        /// </summary>
        private bool _initializationComplete;

        private ViewHeaderPanelController _headerController;
        private IndexStatusController _indexStatusController;
        // Typed ViewPanel: under Mono, without WPF, a field of the informative view's type keeps
        // this class from loading at all.
        private ViewPanel _informativeView;

        /// <summary>
        /// Each delegate is kept so the same instance can be removed later. The unsubscribe methods
        /// set it to null, so a second unsubscribe does nothing.
        /// </summary>
        private EventHandler _informationAlertClosedHandler;
        private EventHandler _viewStyleNameChangedHandler;
        private EventDispatcher.StartupCompleteHandler _startupCompleteHandler;
        private EventDispatcher.InitializationCompleteHandler _initializationCompleteHandler;
        private OutlookCrawler.OutlookCrawlerHandler _outlookCrawlerStartedHandler;
        private OutlookCrawler.OutlookCrawlerHandler _outlookCrawlerFinishedHandler;

        #endregion

        #region Constructors

        /// <summary>
        /// The order matters. The controllers wrap panels that InitializeComponent creates.
        /// SubscribeToEvents creates the style-change handler and the timer Tick subscription that
        /// StartInitialization's AddView and SwitchViews rely on.
        /// </summary>
        public ExpandedPanel()
        {
            using (LogMethodInfoScope.Create())
            {
                InitializeComponent();

                _headerController = new ViewHeaderPanelController(panelViewHeader);
                _indexStatusController = new IndexStatusController(indexStatusPanel);

                // Finalization (OnViewReady and the background recolor) happens 500 ms after the
                // most recent switch starts.
                _viewActivationTimer.Interval = MaximumAnimationDelay;

                SubscribeToEvents();
                StartInitialization();
            }
        }

        /// <summary>
        /// Sets up the welcome view and the view switcher and activates the welcome view.
        /// </summary>
        private void StartInitialization()
        {
            // The welcome view exists before any other view and stays registered for the life of
            // the control.
            _welcomeView = new WelcomeViewPanel();
            _welcomeView.Status = Resources.WelcomeNoteWaitingForOutlook;

            // Replaces the frame count set in the designer with the style's value.
            viewSwitcher.AnimationFrames = StyleManager.GetAnimationValue("ViewSwitchFrames");

            // Builds fresh panes and gives the rotator its two items. SwitchViews needs these
            // before it can rotate.
            RefreshViewSwitcher();

            SwitchViews();
            AddView(_welcomeView);

            // The welcome view goes directly into the first pane. The ActivateView call below then
            // only records it as active, because no view is active yet to rotate away from.
            _contentPane1.Controls.Add(_welcomeView);

            // The informative view exists only on first launch, where its WPF video can play
            // (FirstLaunchManager waits for it only there). ExecuteFirstLaunchExperience depends on
            // this, because otherwise _informativeView is null.
            if (Context.OptionsManager.IsFirstLaunch && FirstLaunchManager.CanShowFirstExperience)
            {
                _informativeView = CreateInformativeView();
                AddView(_informativeView);
            }

            UpdateControls();
            // With _activeView still null, ActivateView skips the rotation branch. It only sets
            // the active view, hides the alert (initialization is not complete) and raises the
            // activated notification.
            ActivateView(_welcomeView, false);
        }

        /// <summary>
        /// Can be called at any time and repeatedly. It completes initialization only once the
        /// global initialization is done. If it is not done yet, the InitializationComplete handler
        /// does the work later.
        /// </summary>
        public void Initialize()
        {
            using (LogMethodInfoScope.Create())
            {
                if (Context.InitializationManager.InitializationComplete && !_initializationComplete)
                {
                    CompleteInitialization();
                }
            }
        }

        /// <summary>
        /// Called by Dispose(true) in the designer part. SaveState runs first, while every view is
        /// still alive. View handlers are removed before the views are disposed.
        /// </summary>
        private void DisposeImpl()
        {
            SaveState();

            UnsubscribeFromAllViewEvents();
            UnsubscribeFromEvents();

            viewSwitcher.Dispose();
            viewSwitcher = null;

            _contentPane1.Dispose();
            _contentPane1 = null;

            _contentPane2.Dispose();
            _contentPane2 = null;

            contentPane.Dispose();
            contentPane = null;

            // Duplicates and the welcome/informative views are in _views, so this disposes them
            // all. _duplicateViews only needs clearing.
            foreach (ViewPanel view in _views)
            {
                view.Dispose();
            }
            _views.Clear();
            _views = null;

            _duplicateViews.Clear();
            _duplicateViews = null;

            if (_headerController != null)
            {
                _headerController.Dispose();
                _headerController = null;
            }

            if (_indexStatusController != null)
            {
                _indexStatusController.Dispose();
                _indexStatusController = null;
            }

            // Setting this to null makes CanHideAlert return false, so a late crawler-finished
            // event returns early instead of touching a disposed control.
            if (incompleteInformationAlert != null)
            {
                incompleteInformationAlert.Dispose();
                incompleteInformationAlert = null;
            }

            _activeView = null;
            _controller = null;
        }

        /// <summary>
        /// Reached both from Initialize and from OnInitializationComplete. The flag check below
        /// makes the second arrival return without creating views again.
        /// </summary>
        private void CompleteInitialization()
        {
            LogMethodInfoScope method = LogMethodInfoScope.Create();
            try
            {
                if (this.IsDisposed || this.Disposing || _initializationComplete)
                    return;

                _welcomeView.Status = Resources.WelcomeNoteInitializingPrilator;

                // Create main views
                _documentView = new DocumentViewPanel();
                _personView = new PersonViewPanel();
                _topicView = new TopicViewPanel();
                _organizationView = new OrganizationViewPanel();

                _searchView = new SearchViewPanel();
                _dashboardView = new DashboardViewPanel();
                _conversationView = new ConversationViewPanel();

                _attachmentView = new AttachmentViewPanel();
                _debugView = new DebugViewPanel();

                _emptyView = new EmptyViewPanel();
                _errorView = new ErrorViewPanel();
                _notIndexedView = new NotIndexedViewPanel();

                _relatedMessagesView = new RelatedMessagesViewPanel();

                // Each duplicate is keyed by its type name, such as "DocumentViewPanel".
                // HasDuplicate and the Active/Hidden accessors look copies up by that key. Only
                // these six types have a second copy.
                AddDuplicateView(_documentView.GetType().Name, new DocumentViewPanel());
                AddDuplicateView(_personView.GetType().Name, new PersonViewPanel());
                AddDuplicateView(_topicView.GetType().Name, new TopicViewPanel());
                AddDuplicateView(_organizationView.GetType().Name, new OrganizationViewPanel());

                AddDuplicateView(_conversationView.GetType().Name, new ConversationViewPanel());
                AddDuplicateView(_attachmentView.GetType().Name, new AttachmentViewPanel());

                // AddView gives each view the current Controller, which may still be null. The
                // Controller setter fills it in later.
                AddView(_documentView);
                AddView(_personView);
                AddView(_topicView);
                AddView(_organizationView);
                AddView(_searchView);
                AddView(_dashboardView);
                AddView(_conversationView);
                AddView(_attachmentView);
                AddView(_debugView);
                AddView(_emptyView);
                AddView(_errorView);
                AddView(_notIndexedView);
                AddView(_relatedMessagesView);

                // When the option is off, _attachmentVariantsView stays null and
                // AttachmentVariantsView returns null.
                if (Context.OptionsManager.EnableAttachmentVariants)
                {
                    _attachmentVariantsView = new AttachmentVariantsViewPanel();
                    AddView(_attachmentVariantsView);
                }

                // Duplicates are added after every original. So in _views the original of a type
                // always comes before its copy, which HasDuplicate's search depends on.
                foreach (KeyValuePair<string, ViewPanel> pair in _duplicateViews)
                {
                    AddView(pair.Value);
                    // Gives the copy a distinct Name, such as "Duplicate DocumentViewPanel",
                    // because it shares its type name with the original.
                    pair.Value.Name = String.Format("Duplicate {0}", pair.Value.GetType().Name);
                }

                // Runs after every view, duplicates included, has been added, so each one restores
                // its saved state.
                LoadState();

                _initializationComplete = true;

                UpdateControls();
            }
            finally
            {
                if (method != null)
                    method.Dispose();
            }
        }

        /// <summary>
        /// Runs only while IsFirstLaunch is set and clears the flag at once, so the experience
        /// plays at most once. It activates with activatedManually false, so no slide animation is
        /// used.
        /// </summary>
        public void ExecuteFirstLaunchExperience()
        {
            if (Context.OptionsManager.IsFirstLaunch)
            {
                Context.OptionsManager.IsFirstLaunch = false;

                var informativeView = (InformativeViewPanel)_informativeView;
                informativeView.Status = Resources.WelcomeNoteInitializingPrilator;
                ActivateView(informativeView, false);
                informativeView.ExecuteFirstLaunchExperience();
            }
        }

        /// <summary>
        /// Returns the base type so the concrete informative type appears only inside this method.
        /// </summary>
        private static ViewPanel CreateInformativeView()
        {
            return new InformativeViewPanel();
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Each handler is stored before it is attached so that UnsubscribeFromEvents can remove
        /// the same delegate. The style-change handler is only created here; AddView and
        /// AddDuplicateView attach it to each view.
        /// </summary>
        private void SubscribeToEvents()
        {
            _viewStyleNameChangedHandler = GenericUtilities.EventHandler<object, EventArgs>(OnViewStyleNameChanged).Invoke;

            // Subscribe to Incomplete Information Alert
            _informationAlertClosedHandler = GenericUtilities.EventHandler<object, EventArgs>(OnIncompleteInformationAlertClosed).Invoke;
            incompleteInformationAlert.Closed += _informationAlertClosedHandler;

            _startupCompleteHandler = GenericUtilities.EventHandler(OnStartupComplete).Invoke;
            Context.EventDispatcher.StartupComplete += _startupCompleteHandler;

            _initializationCompleteHandler = GenericUtilities.EventHandler(OnInitializationComplete).Invoke;
            Context.EventDispatcher.InitializationComplete += _initializationCompleteHandler;

            // Update progressbar when indexing is kicked off
            _outlookCrawlerStartedHandler = GenericUtilities.EventHandler(OnOutlookCrawlerStarted).Invoke;
            Context.OutlookCrawler.OutlookCrawlerStarted += _outlookCrawlerStartedHandler;

            // Force update of progressbar when indexing stops, since it wont happen automatically(before indicated 100% completion)
            _outlookCrawlerFinishedHandler = GenericUtilities.EventHandler(OnOutlookCrawlerFinished).Invoke;
            Context.OutlookCrawler.OutlookCrawlerFinished += _outlookCrawlerFinishedHandler;

            // Subscribe to events for the animations of the switching between pane events
            SubscribeToAnimationEvents();
        }

        private void SubscribeToViewEvents(ViewPanel view)
        {
            view.StyleNameChanged += _viewStyleNameChangedHandler;
        }

        private void UnsubscribeFromViewEvents(ViewPanel view)
        {
            view.StyleNameChanged -= _viewStyleNameChangedHandler;
        }

        /// <summary>
        /// A view whose style changes may change its BackColor, so the canvas is recolored to
        /// match.
        /// </summary>
        private void OnViewStyleNameChanged(object sender, EventArgs e)
        {
            UpdateBackgroundToMatchView();
        }

        /// <summary>
        /// Hides the alert and saves the user's choice. ShowIncompleteInfoAlert checks that option,
        /// so the alert stays hidden from then on while the header's indexing icon still shows.
        /// </summary>
        private void OnIncompleteInformationAlertClosed(object sender, EventArgs e)
        {
            incompleteInformationAlert.Hide();
            Context.OptionsManager.ShowIncompleteInformationAlert = false;
        }

        /// <summary>
        /// Each handler is null-checked and cleared, so calling this twice is harmless.
        /// </summary>
        private void UnsubscribeFromEvents()
        {
            if (_informationAlertClosedHandler != null)
            {
                incompleteInformationAlert.Closed -= _informationAlertClosedHandler;
                _informationAlertClosedHandler = null;
            }

            if (_startupCompleteHandler != null)
            {
                Context.EventDispatcher.StartupComplete -= _startupCompleteHandler;
                _startupCompleteHandler = null;
            }

            if (_initializationCompleteHandler != null)
            {
                Context.EventDispatcher.InitializationComplete -= _initializationCompleteHandler;
                _initializationCompleteHandler = null;
            }

            if (_outlookCrawlerStartedHandler != null)
            {
                Context.OutlookCrawler.OutlookCrawlerStarted -= _outlookCrawlerStartedHandler;
                _outlookCrawlerStartedHandler = null;
            }

            if (_outlookCrawlerFinishedHandler != null)
            {
                Context.OutlookCrawler.OutlookCrawlerFinished -= _outlookCrawlerFinishedHandler;
                _outlookCrawlerFinishedHandler = null;
            }

            // Unsubscribe from events for the animations of the switching between pane events
            UnsubscribeFromAnimationEvents();

        }

        /// <summary>
        /// Walks both collections. The guard and the final null mean that a second call does
        /// nothing.
        /// </summary>
        private void UnsubscribeFromAllViewEvents()
        {
            if (_viewStyleNameChangedHandler != null)
            {
                foreach (ViewPanel view in _views)
                {
                    UnsubscribeFromViewEvents(view);
                }

                foreach (ViewPanel view in _duplicateViews.Values)
                {
                    UnsubscribeFromViewEvents(view);
                }
                _viewStyleNameChangedHandler = null;
            }
        }
        #endregion

        #region Views Methods
        #region Common methods
        /// <summary>
        /// Includes duplicates, so each copy restores its own saved state.
        /// </summary>
        private void LoadState()
        {
            foreach (ViewPanel view in _views)
            {
                view.LoadState();
            }
        }

        private void SaveState()
        {
            foreach (ViewPanel view in _views)
            {
                view.SaveState();
            }
        }
        #endregion

        #region Controller
        /// <summary>
        /// Pushes the controller to every view and to the header controller. Duplicates are also in
        /// _views after initialization, so they receive it from both loops. Before initialization,
        /// the dictionary is empty.
        /// </summary>
        public OutlookSideBarController Controller
        {
            get { return _controller; }
            set
            {
                _controller = value;

                foreach (ViewPanel view in _views)
                {
                    view.SideBarController = _controller;
                }

                _headerController.Controller = _controller;

                foreach (var viewPanel in _duplicateViews)
                {
                    viewPanel.Value.SideBarController = _controller;
                }
            }
        }
        #endregion

        /// <summary>
        /// Registers a duplicate of a view, used for blended switching animations,
        /// and subscribes to its events.
        /// </summary>
        /// <param name="viewName"></param>
        /// <param name="view"></param>
        private void AddDuplicateView(string viewName, ViewPanel view)
        {
            // Dictionary.Add throws if the key already exists, so each type name can have only one
            // copy. The _initializationComplete guard keeps this from being reached twice.
            _duplicateViews.Add(viewName, view);
            SubscribeToViewEvents(view);
        }

        /// <summary>
        /// Docked to fill and made visible, so the view fills whichever rotator pane it is later
        /// placed in.
        /// </summary>
        private void AddView(ViewPanel view)
        {
            view.SideBarController = Controller;
            _views.Add(view);

            SubscribeToViewEvents(view);

            view.Dock = DockStyle.Fill;
            view.Visible = true;
        }
        #endregion

        #region Views Activation
        private static Priberex.Merced.Outlook.Core.ApplicationContext Context
        {
            get { return Priberex.Merced.Outlook.Core.MercedAddIn.Context; }
        }

        /// <summary>
        /// Null until StartInitialization activates the welcome view.
        /// </summary>
        private ViewPanel _activeView;
        public ViewPanel ActiveView { get { return _activeView; } }

        /// <summary>
        /// Used for activations started inside this control. There is no item to activate, and the
        /// source is marked as sidebar initialization.
        /// </summary>
        private void ActivateView(ViewPanel view, bool activatedManually)
        {
            ViewActivatedEventArgs args = new ViewActivatedEventArgs()
            {
                Source = this,
                SourceType = EventSourceType.SidebarInitialization,
                ActivatedManually = activatedManually,
                View = view
            };

            ActivateView(null, args);
        }

        /// <summary>
        /// Steps: notify deactivation, pass the item to the incoming view, and, if the view
        /// changes, put it in the hidden pane and rotate. Then copy the outgoing view's panel
        /// states to its counterpart, swap the active view, update the alert, and notify
        /// activation. Example: when the original DocumentViewPanel is active and the duplicate is
        /// requested, the views differ, so the duplicate slides in. TranfserPanelStates then copies
        /// the original's states onto it.
        /// </summary>
        public void ActivateView(Item item, ViewActivatedEventArgs arguments)
        {
            RadPanel hidden;

            if (_activeView != null)
            {
                Context.EventDispatcher.NotifyViewDeactivated(_activeView, arguments);
                arguments.View.ActivateItem(item);

                // How come? Because when manually we scroll the content of the own view
                // on purpose instead of changing the view through pane animation.
                // This was introduced in #7967.
                if (_activeView != arguments.View)
                {
                    viewSwitcher.Stop();

                    // True when both panes share the same Visible value, so hidden and visible
                    // cannot be told apart. The rotator is rebuilt before it is used.
                    if (NeedsRefresh)
                    {
                        RefreshViewSwitcher();
                    }

                    // Programmatic activations and disabled animations switch without a slide.
                    // Manual ones slide backward or forward as the arguments ask.
                    if (!StyleManager.UseAnimations || !arguments.ActivatedManually)
                    {
                        AssignNoAnimationRotation();
                    }
                    else if (arguments.Backwards)
                    {
                        AssignBackwardRotation();
                    }
                    else
                    {
                        AssignForwardRotation();
                    }

                    //Determine which pane of the switcher is visible, then stick our
                    //view in it.  Then Invoke rotation.

                    // HiddenContentPane is the one that won't be visible to the user
                    hidden = HiddenContentPane;
                    // Clears whatever view was left in the hidden pane. In WinForms, adding the
                    // incoming view removes it from its current parent.
                    hidden.Controls.Clear();
                    hidden.Controls.Add(arguments.View);

                    SwitchViews();
                }
            }

            // Uses the outgoing view, before _activeView changes. A null view or a type without a
            // copy makes this a no-op.
            TranfserPanelStates(_activeView);

            ViewPanel previousView = _activeView;
            _activeView = arguments.View;

            // The alert appears only for the person, organization, search and conversation views,
            // and only while initialized and while the progress monitor reports work in progress.
            // Any other case hides it.
            if (ShouldShowAlert(_activeView))
            {
                ShowIncompleteInfoAlert();
            }
            else
            {
                HideIncompleteInfoAlert();
            }

            // Runs after the new view is recorded, so the old view is told it is inactive only
            // once the switch is committed.
            if (previousView != null)
            {
                //Take care of anything the view may need after being de-activated
                previousView.AfterDeactivated();
            }

            // Check, it may be that before it was switching views from dumped to real view
            // (_duplicateViews list). This part will update real view.
            if (Visible && !_activeView.Visible)
            {
                HiddenContentPane.Controls.Remove(_activeView);
                VisibleContentPane.Controls.Add(_activeView);
            }

            // Restores the forward direction as the default, whatever direction this switch used.
            AssignForwardRotation();
            Context.EventDispatcher.NotifyViewActivated(_activeView, arguments);
        }

        /// <summary>
        /// Skipped while disposing or before any view is active. Otherwise the canvas around the
        /// rotator takes the active view's color.
        /// </summary>
        private void UpdateBackgroundToMatchView()
        {
            if (!Disposing && !IsDisposed &&
                _activeView != null)
            {
                viewCanvas.BackColor = _activeView.BackColor;
            }
        }

        /// <summary>
        /// Person, organization, search and conversation views return true only while initialized
        /// and in progress. All other views, and any view before then, return false.
        /// </summary>
        private bool ShouldShowAlert(ViewPanel view)
        {
            if (!_initializationComplete || !Context.ProgressMonitor.IsInProgress)
                return false;

            if (view is PersonViewPanel ||
                view is OrganizationViewPanel ||
                view is SearchViewPanel ||
                view is ConversationViewPanel)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Copies the items-panel states, forced states, list perspectives and sort settings from a
        /// view to its other copy, so both copies show the same layout.
        /// </summary>
        private void TranfserPanelStates(ViewPanel view)
        {
            ViewPanel duplicateView;

            if (HasDuplicate(view, out duplicateView))
            {
                duplicateView.SetItemsPanelStates(view.GetItemsPanelStates(), view.GetItemsPanelForcedStates());
                duplicateView.SetListItemsPanelPerspective(view.GetListItemsPanelPerspectives(), view.GetListItemsPanelSortSettings());
            }
        }

        /// <summary>
        /// Finds the other copy of a view of the same type. Example: the original DocumentViewPanel
        /// maps to the dictionary entry, because that entry differs from it. The duplicate equals
        /// the dictionary entry, so the search in _views runs and returns the first match, the
        /// original, which was added before any duplicate.
        /// </summary>
        private bool HasDuplicate(ViewPanel view, out ViewPanel duplicateView)
        {
            if (view != null && _duplicateViews.ContainsKey(view.GetType().Name))
            {
                // return new View which is located in _duplicateViews
                if (_duplicateViews[view.GetType().Name] != view)
                {
                    duplicateView = _duplicateViews[view.GetType().Name];
                    return true;
                }

                // return original View which is located in _views
                foreach (ViewPanel original in _views.Where(original => original.GetType().Name == view.GetType().Name))
                {
                    duplicateView = original;
                    return true;
                }
            }

            duplicateView = null;
            return false;
        }

        #endregion

        #region Visible Changed

        /// <summary>
        /// The rotator is expected to show exactly one pane. Equal flags mean that has not held,
        /// and the pane lookups would be ambiguous.
        /// </summary>
        private bool NeedsRefresh
        {
            get { return _contentPane1.Visible == _contentPane2.Visible; }
        }

        /// <summary>
        /// A view switch made while this control was hidden can leave the active view in the pane
        /// that did not become visible. It is moved to the visible pane when the control appears.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);

            // If visible we need to check if there is updates to any of the
            // panes that was not visible during view changes.
            if (!Visible || _activeView.Visible)
                return;

            HiddenContentPane.Controls.Remove(_activeView);
            VisibleContentPane.Controls.Add(_activeView);
        }

        #endregion

        #region Event Handlers
        private void OnStartupComplete()
        {
            SafeUpdateControls();
        }

        /// <summary>
        /// This may arrive after Initialize has already completed initialization.
        /// CompleteInitialization's flag makes that second run return early.
        /// </summary>
        private void OnInitializationComplete()
        {
            TraceEx.WriteLine("ExpandedPanel::OnInitializationComplete()");
            UiUtilities.Invoke(CompleteInitialization);
            SafeUpdateControls();
        }

        /// <summary>
        /// The crawler starting can make the status panel visible, so layout is refreshed and the
        /// header icon's tooltip is set.
        /// </summary>
        private void OnOutlookCrawlerStarted()
        {
            SafeUpdateControls();

            UiUtilities.Invoke(() => panelViewHeader.IndexingIcon.ToolTip = Resources.IncompleteInformationAlert);
        }

        /// <summary>
        /// When the Crawler finishes indexing messages.
        /// </summary>
        private void OnOutlookCrawlerFinished()
        {
            // Hides both the alert and the header icon. Layout then drops the status panel once
            // the crawler no longer reports crawling.
            HideIncompleteInfoAlert();
            SafeUpdateControls();
        }

        /// <summary>
        /// Used by the dispatcher and crawler handlers. The actual layout work is UpdateControls,
        /// run through UiUtilities.InvokeAsync.
        /// </summary>
        private void SafeUpdateControls()
        {
            UiUtilities.InvokeAsync(UpdateControls);
        }

        /// <summary>
        /// Does nothing until a controller is set and the sidebar is expanded, so layout catches up
        /// on the next call after those change. Example with a 306×580 control, the canvas at left
        /// 0 and a 30-pixel header: while crawling, the 36-pixel status panel sits at y=544 and the
        /// canvas gets 580-(30+38)=512 pixels of height. With no crawl it gets 550.
        /// </summary>
        public void UpdateControls()
        {
            if (this.IsDisposed || this.Disposing || Controller == null || !Controller.Expanded)
                return;

            // The canvas and the status panel are placed here as their anchors place them under
            // .NET; under Mono the anchors keep distances taken before the panel's font scaling.
            viewCanvas.Width = Width - viewCanvas.Left;
            panelViewHeader.Location = new Point(panelViewHeader.Location.X, 0);
            panelViewHeader.Width = viewCanvas.Width;

            indexStatusPanel.Visible = Context.OutlookCrawler != null && Context.OutlookCrawler.IsCrawling;
            indexStatusPanel.SetBounds(viewCanvas.Left, Height - indexStatusPanel.Height, viewCanvas.Width, indexStatusPanel.Height);
            // The extra 2 pixels leave a gap between the canvas and the status panel.
            int indexingStatusPanelHeight = indexStatusPanel.Visible ? indexStatusPanel.Height + 2 : 0;

            viewCanvas.Location = new Point(viewCanvas.Location.X, panelViewHeader.Bottom);
            viewCanvas.Height = Height - (viewCanvas.Location.Y + indexingStatusPanelHeight);
        }

        #endregion

        #region Indexing View Methods
        /// <summary>
        /// The alert is shown only if the user has not closed it before. The header's indexing icon
        /// is shown in either case.
        /// </summary>
        private void ShowIncompleteInfoAlert()
        {
            UiUtilities.Invoke(() =>
            {
                if (Context.OptionsManager.ShowIncompleteInformationAlert)
                {
                    incompleteInformationAlert.Show();
                }
                panelViewHeader.IndexingIcon.Show();
            });
        }

        private void HideIncompleteInfoAlert()
        {
            // Returns early after DisposeImpl has nulled the alert, or if the header or its icon
            // is missing.
            if (!CanHideAlert()) return;

            UiUtilities.Invoke(() =>
            {
                if (Context.OptionsManager.ShowIncompleteInformationAlert)
                {
                    incompleteInformationAlert.Hide();
                }

                panelViewHeader.IndexingIcon.Hide();
            });
        }

        private bool CanHideAlert()
        {
            return incompleteInformationAlert != null &&
                   panelViewHeader != null &&
                   panelViewHeader.IndexingIcon != null;
        }

        #endregion

        #region View Accessors

        #region Views

        /// <summary>
        /// Valid only after CompleteInitialization; before it, _documentView is null. Returns the
        /// duplicate only when it is the active view, and otherwise returns the original.
        /// </summary>
        public DocumentViewPanel ActiveDocumentView
        {
            get
            {
                DocumentViewPanel activeDoc = _duplicateViews[_documentView.GetType().Name] as DocumentViewPanel;
                if (ActiveView == activeDoc)
                {
                    return activeDoc;
                }
                return _documentView;
            }
        }

        /// <summary>
        /// Returns the copy that is not shown: the duplicate when the original is active, and
        /// otherwise the original. When some other view type is active, this and ActiveDocumentView
        /// both return the original.
        /// </summary>
        public DocumentViewPanel HiddenDocumentView
        {
            get
            {
                return ActiveView == _documentView
                    ? _duplicateViews[_documentView.GetType().Name] as DocumentViewPanel
                    : _documentView;
            }
        }

        /// <summary>
        /// Same pairing as the document accessors, applied to the attachment view and its copy.
        /// </summary>
        public AttachmentViewPanel ActiveAttachmentView
        {
            get
            {
                AttachmentViewPanel activeAttcView = _duplicateViews[_attachmentView.GetType().Name] as AttachmentViewPanel;
                if (ActiveView == activeAttcView)
                {
                    return activeAttcView;
                }
                return _attachmentView;
            }
        }

        public AttachmentViewPanel HiddenAttachmentView
        {
            get
            {
                return ActiveView == _attachmentView
                    ? _duplicateViews[_attachmentView.GetType().Name] as AttachmentViewPanel
                    : _attachmentView;
            }
        }

        /// <summary>
        /// Same pairing as the document accessors, applied to the conversation view and its copy.
        /// </summary>
        public ConversationViewPanel ActiveConversationView
        {
            get
            {
                ConversationViewPanel activeConvView = _duplicateViews[_conversationView.GetType().Name] as ConversationViewPanel;
                if (ActiveView == activeConvView)
                {
                    return activeConvView;
                }
                return _conversationView;
            }
        }

        public ConversationViewPanel HiddenConversationView
        {
            get
            {
                return ActiveView == _conversationView
                    ? _duplicateViews[_conversationView.GetType().Name] as ConversationViewPanel
                    : _conversationView;
            }
        }

        /// <summary>
        /// Same pairing as the document accessors, applied to the person view and its copy.
        /// </summary>
        public PersonViewPanel ActivePersonView
        {
            get
            {
                PersonViewPanel activePerVew = _duplicateViews[_personView.GetType().Name] as PersonViewPanel;
                if (ActiveView == activePerVew)
                {
                    return activePerVew;
                }
                return _personView;
            }
        }

        public PersonViewPanel HiddenPersonView
        {
            get
            {
                return ActiveView == _personView
                    ? _duplicateViews[_personView.GetType().Name] as PersonViewPanel
                    : _personView;
            }
        }

        /// <summary>
        /// Same pairing as the document accessors, applied to the topic view and its copy.
        /// </summary>
        public TopicViewPanel ActiveTopicView
        {
            get
            {
                TopicViewPanel activeTpcView = _duplicateViews[_topicView.GetType().Name] as TopicViewPanel;
                if (ActiveView == activeTpcView)
                {
                    return activeTpcView;
                }
                return _topicView;
            }
        }

        public TopicViewPanel HiddenTopicView
        {
            get
            {
                return ActiveView == _topicView
                    ? _duplicateViews[_topicView.GetType().Name] as TopicViewPanel
                    : _topicView;
            }
        }

        /// <summary>
        /// Same pairing as the document accessors, applied to the organization view and its copy.
        /// </summary>
        public OrganizationViewPanel ActiveOrganizationView
        {
            get
            {
                OrganizationViewPanel activeOrganizationView = _duplicateViews[_organizationView.GetType().Name] as OrganizationViewPanel;
                if (ActiveView == activeOrganizationView)
                {
                    return activeOrganizationView;
                }
                return _organizationView;
            }
        }

        public OrganizationViewPanel HiddenOrganizationView
        {
            get
            {
                return ActiveView == _organizationView
                    ? _duplicateViews[_organizationView.GetType().Name] as OrganizationViewPanel
                    : _organizationView;
            }
        }

        public SearchViewPanel SearchView
        {
            get { return _searchView; }
        }

        /// <summary>
        /// Null unless attachment variants were enabled when initialization completed.
        /// </summary>
        public AttachmentVariantsViewPanel AttachmentVariantsView
        {
            get { return _attachmentVariantsView; }
        }

        public RelatedMessagesViewPanel RelatedMessagesView
        {
            get { return _relatedMessagesView; }
        }

        public DashboardViewPanel DashboardView
        {
            get { return _dashboardView; }
        }

        public EmptyViewPanel EmptyView
        {
            get { return _emptyView; }
        }

        public ErrorViewPanel ErrorView
        {
            get { return _errorView; }
        }

        public WelcomeViewPanel WelcomeView
        {
            get { return _welcomeView; }
        }

        public NotIndexedViewPanel NotIndexedView
        {
            get { return _notIndexedView; }
        }

        /// <summary>
        /// Null unless the informative view was created on first launch in StartInitialization.
        /// </summary>
        public ViewPanel InformativeView
        {
            get { return _informativeView; }
        }

        public DebugViewPanel DebugView
        {
            get { return _debugView; }
        }

        #endregion

        #region Updatable Views
        /// <summary>
        /// The originals are created in CompleteInitialization, except the welcome view, which
        /// StartInitialization creates. Six of them have a second copy in _duplicateViews.
        /// </summary>
        private DocumentViewPanel _documentView;
        private PersonViewPanel _personView;
        private TopicViewPanel _topicView;
        private OrganizationViewPanel _organizationView;

        private SearchViewPanel _searchView;
        private DashboardViewPanel _dashboardView;
        private ConversationViewPanel _conversationView;

        private AttachmentViewPanel _attachmentView;
        private DebugViewPanel _debugView;

        private EmptyViewPanel _emptyView;
        private ErrorViewPanel _errorView;
        private WelcomeViewPanel _welcomeView;
        private NotIndexedViewPanel _notIndexedView;
        private AttachmentVariantsViewPanel _attachmentVariantsView;

        private RelatedMessagesViewPanel _relatedMessagesView;
        #endregion

        #endregion

        #region UI Activation

        /// <summary>
        /// Picks the first pane when it is not visible, and otherwise the second. When both panes
        /// are visible, this returns the second pane; when both are hidden, it returns the first.
        /// </summary>
        private RadPanel HiddenContentPane
        {
            get { return _contentPane1.Visible == false ? _contentPane1 : _contentPane2; }
        }

        /// <summary>
        /// The complement of HiddenContentPane. The two return different panes in every case, but
        /// only one matches what is really shown when exactly one pane is visible.
        /// </summary>
        private RadPanel VisibleContentPane
        {
            get { return _contentPane1.Visible == false ? _contentPane2 : _contentPane1; }
        }

        #endregion

        #region Animation Pane Switching

        /// <summary>
        /// The tick ends each switch by calling FinalizeViewActivation.
        /// </summary>
        private void SubscribeToAnimationEvents()
        {
            _viewActivationTimer.Tick += OnViewActivationTimerElapsed;
        }

        private void UnsubscribeFromAnimationEvents()
        {
            _viewActivationTimer.Tick -= OnViewActivationTimerElapsed;
        }

        /// <summary>
        /// Moves the rotator to its other item, making the hidden pane visible, and restarts the
        /// delay that leads to FinalizeViewActivation.
        /// </summary>
        private void SwitchViews()
        {
            viewSwitcher.Next();
            SetAndStartTimer();
        }

        /// <summary>
        /// Stop then Start resets the countdown. Several switches in quick succession finalize only
        /// once, 500 ms after the last one.
        /// </summary>
        private void SetAndStartTimer()
        {
            _viewActivationTimer.Stop();
            _viewActivationTimer.Start();
        }

        private void StopTimer()
        {
            _viewActivationTimer.Stop();
        }

        private void OnViewActivationTimerElapsed(object source, EventArgs e)
        {
            GenericUtilities.EventHandler<object, EventArgs>(OnViewActivationTimerElapsedImpl).Invoke(source, e);
        }

        private void OnViewActivationTimerElapsedImpl(object source, EventArgs e)
        {
            // Stopped first so the tick finalizes once per switch instead of repeating every 500
            // ms.
            StopTimer();
            FinalizeViewActivation();
        }

        /// <summary>
        /// Acts on whichever view is active when the timer fires, which is the most recently
        /// activated one.
        /// </summary>
        private void FinalizeViewActivation()
        {
            if (ActiveView != null)
            {
                ActiveView.OnViewReady();
                UpdateBackgroundToMatchView();
            }

        }

        #endregion

        #region View Rotation

        /// <summary>
        /// We found an issue where the radrotator was in a state where switching
        /// panels could not occur. Instead of trying to figure out why this occurred
        /// we add new containers to the rotator, recreating the rotator if it was
        /// disposed. Rotations then occur to the new panels, who's contents are simply moved
        /// </summary>
        private void RefreshViewSwitcher()
        {
            // The panes' controls are cleared before the panes are disposed, so the views inside
            // are detached and survive. Disposing a WinForms container also disposes its children.
            _contentPane1.Controls.Clear();
            _contentPane2.Controls.Clear();

            _contentPane1.Dispose();
            _contentPane2.Dispose();

            while (viewSwitcher != null && viewSwitcher.Items.Count > 0)
            {
                RadItem item = viewSwitcher.Items[0];
                item.Dispose();

                // Removes the item only if disposing it did not already take it out of the
                // collection, so the loop always shrinks the list.
                if (viewSwitcher.Items.Contains(item))
                {
                    viewSwitcher.Items.Remove(item);
                }
            }

            _contentPane1 = new RadPanel();
            _contentPane2 = new RadPanel();

            if (viewSwitcher == null || viewSwitcher.IsDisposed)
            {
                viewSwitcher = new RadRotator();
                SubscribeToAnimationEvents();
            }

            // The rotator always ends with exactly two items, one hosting each new pane.
            viewSwitcher.Items.Add(new RadHostItem(_contentPane1));
            viewSwitcher.Items.Add(new RadHostItem(_contentPane2));
        }

        private void AssignNoAnimationRotation()
        {
            // Zero offset: the rotator changes items with no location slide.
            viewSwitcher.LocationAnimation = new SizeF(0, 0);
        }

        private void AssignForwardRotation()
        {
            if (viewSwitcher == null) return;
            // Forward uses +1 on X, matching the designer's setting. Backward uses -1.
            viewSwitcher.LocationAnimation = new SizeF(1, 0);
        }

        private void AssignBackwardRotation()
        {
            viewSwitcher.LocationAnimation = new SizeF(-1, 0);
        }

        #endregion
    }
}
