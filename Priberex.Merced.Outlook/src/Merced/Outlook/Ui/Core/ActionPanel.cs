/*
 * Runs a narrow vertical button strip for an Outlook sidebar. The top holds navigation buttons for
 * the selected message, its conversation, its sender and the sender's organization. The bottom
 * stacks the dashboard, tell-a-friend, settings, about, feedback and sidebar toggle buttons, with
 * the logo and indexing indicator centred in the gap between. The constructor builds the designer
 * controls and the toggle button; CompleteInitialization wires everything else once the add-in
 * finishes starting, reached either from the InitializationComplete event or directly from
 * Initialize. Selection changes raised by the controller go to a thread-pool step that builds a
 * MessageItem, and SafeUpdateControls then posts UpdateControls back to the UI thread, which sets
 * visibility and lays controls out from the bottom up. Hovering a navigation button in collapsed
 * mode arms a delay timer whose tick shows a preview beside that button.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ApplicationContext = Priberex.Merced.Outlook.Core.ApplicationContext;
using Redemption;
using Priberex.Merced.Outlook.Commands.Core;
using Priberex.Merced.Outlook.Commands.UI;
using Priberex.Merced.Outlook.Core;
using Priberex.Merced.Outlook.Ui.Assets;
using Priberex.Merced.Outlook.Ui.Controls;
using Priberex.Merced.Outlook.Utilities;
using Priberex.Merced.Utilities;
using Resources = Priberex.Merced.Outlook.Properties.Resources;
using Priberex.Merced.Outlook.Model;
using Priberex.Merced.Outlook.Ui.Dialogs;
using Priberex.Merced.Outlook.Ui.Panels;
using Priberex.Threading;

using Priberex.Merced.Outlook.Ui.Views;

namespace Priberex.Merced.Outlook.Ui.Core
{
	/// <summary>
	/// Expects Initialize to be called after construction and Controller to be assigned before the
	/// Load event, since OnLoaded and the click handlers use Controller without a null check.
	/// </summary>
	public sealed class ActionPanel : PanelEx, INameable
	{
		private const int IndexerProgressSwitchDelay = 2 * 1000; // in ms

		/// <summary>
		/// Hover time in ms before a preview appears; it is the interval of PreviewDelayTimer.
		/// </summary>
		private const int PreviewDelay = 1000; // in ms

		/// <summary>
		/// Toggle clicks that come within this many ms of the end of the previous toggle are
		/// ignored.
		/// </summary>
		private const int SidebarSubsequentToggleDelay = 300; // in ms

		/// <summary>
		/// String.Format template for the feedback mail body: the four leading blank lines leave
		/// room for the user's text, and {0} receives the statistics dump. The text has no other
		/// braces, which String.Format would reject.
		/// </summary>
		private static readonly string FeedbackReportFormat = String.Concat(
			StringUtilities.Repeat(Environment.NewLine, 4),
			"***** System Information *****************************************************************", Environment.NewLine,
			"* ", Environment.NewLine,
			"* Important Note: ", Environment.NewLine,
			"* ", Environment.NewLine,
			"* This part of the message was automatically generated. ", Environment.NewLine,
			"* It contains information about your system configuration.", Environment.NewLine,
			"* This information will help our product team", Environment.NewLine,
			"* to investigate and address issues in Prilator.", Environment.NewLine,
			"* If you are not comfortable with sharing this information", Environment.NewLine,
			"* please remove this part of the message.", Environment.NewLine,
			Environment.NewLine,
			"{0}",Environment.NewLine,
			"******************************************************************************************",
			StringUtilities.Repeat(Environment.NewLine, 2));

        /// <summary>
        /// Height in pixels given to pictureLogo when it fits; it is also the logo's share in the
        /// free-space calculation in UpdateControls.
        /// </summary>
        private const int DefaultLogoHeight = 90;

        /// <summary>
        /// Gap between the panel's bottom edge and the lowest button of the bottom block.
        /// </summary>
        private const int FirstButtonOffset = 2;

        /// <summary>
        /// Gaps used by UpdateControlLocation; the large one also pads the band left for the logo
        /// and indicator, and is the margin in the out-of-range checks.
        /// </summary>
        private const int DistanceBetweenButtonsSmall = 1;
        private const int DistanceBetweenButtonsLarge = 4;

		#region event handlers

		/// <summary>
		/// Handler delegates are kept in fields because removing an event handler needs the same
		/// delegate instance that was added.
		/// </summary>
		private EventHandler _loadedHandler;

        private EventDispatcher.ViewActivatedHandler _viewActivatedHandler;
        private EventDispatcher.InitializationCompleteHandler _initializationCompleteHandler;
        private EventHandler _outlookIndexingQueueModified;
        private EventDispatcher.ItemMonitorStartedHandler _indexerMonitorStarted;
        private EventDispatcher.ItemMonitorFinishedHandler _indexerMonitorFinished;

        /// <summary>
        /// Separate delegates for the controller's two selection events; a null value means they
        /// are not subscribed, which UnsubscribeFromControllerEvents relies on.
        /// </summary>
        private EventHandler _selectedEntryIdChangedHandler;
        private EventHandler _currentEntryIdChangedHandler;

		#endregion event handlers

		private ToolTip _tooltip;

		/// <summary>
		/// Becomes true once CompleteInitialization has run. Until then the navigation and bottom
		/// buttons stay hidden, and once set it stops that method from wiring its handlers a second
		/// time.
		/// </summary>
		private bool _initializationComplete;

        /// <summary>
        /// Starts true. While true, hovering a navigation button arms the preview timer and the
        /// toggle button shows the open-pane image.
        /// </summary>
        private bool _collapsedMode = true;

		private Timer PreviewDelayTimer { get; set; }

		private PreviewType Preview { get; set; }

		/// <summary>
		/// Message the navigation buttons act on; it is written on a thread-pool thread in
		/// UpdateSelection and read on the UI thread.
		/// </summary>
		private MessageItem _selectedMessageItem;
		private OutlookSideBarController _controller;

		/// <summary>
		/// Starts at construction time, so a toggle click in the first 300 ms is ignored as well.
		/// </summary>
		private DateTime _lastSidebarToggleTime = DateTime.Now;

		private DateTime _lastIndexerProgressStateTime = DateTime.Now;

		#region constructor

		public ActionPanel()
		{
			// InitializeComponent must run first, because StartInitialization sets images and
			// handlers on the designer-created toggle button and indexing indicator.
			using (LogMethodInfoScope.Create())
			{
				InitializeComponent();

				StartInitialization();
			}
		}

		#endregion constructor

		public override void ApplyStyle()
		{
			base.ApplyStyle();

			// The separator colour changes only when the style defines one; the current colour is
			// passed as the fallback.
			if (StyleManager.HasStyle(StyleName))
			{
				separatorPanel.BackColor =
					StyleManager.GetColor(StyleName, "SeparatorBackColor", separatorPanel.BackColor);
			}
		}

		public void Initialize()
		{
			using (LogMethodInfoScope.Create())
			{
				// Subscribing before the check below means a completion event raised later is also
				// handled; if both paths reach CompleteInitialization, its flag makes the second
				// call return early.
				SubscribeToEvents();

				// if initialization is already complete
				// complete manually. event is one shot

				if (Context.InitializationManager.InitializationComplete && !_initializationComplete)
				{
					CompleteInitialization();
				}

				// Runs even while initialization is pending, so the buttons start hidden until
				// CompleteInitialization.
				UpdateControlsVisibility();
			}
		}

		private IndexingIndicatorController _indexingIndicatorController;

		private void DisposeImpl()
		{
			// Tears down the indicator controller, then the tooltip, then every event
			// subscription, including the controller's.
			if (_indexingIndicatorController != null)
			{
				_indexingIndicatorController.Dispose();
				_indexingIndicatorController = null;
			}

			if (_tooltip != null)
			{
				_tooltip.Dispose();
				_tooltip = null;
			}

			UnSubscribeFromEvents();
		}

		#region subscribe to/unsubscribe from events

		private void SubscribeToEvents()
		{
			using (LogMethodInfoScope.Create())
			{
				// Without a context no add-in events are wired, but the hover and leave handlers
				// below still are.
				if (Context != null)
				{
                    _loadedHandler = GenericUtilities.EventHandler<object, EventArgs>(OnLoaded).Invoke;

                    _viewActivatedHandler = GenericUtilities.EventHandler<ViewActivatedEventArgs>(OnViewActivated).Invoke;
                    _initializationCompleteHandler = GenericUtilities.EventHandler(OnInitializationComplete).Invoke;
                    _outlookIndexingQueueModified =  GenericUtilities.EventHandler<object, EventArgs>(OnIndexingQueueModified).Invoke;
                    _indexerMonitorStarted = GenericUtilities.EventHandler<string>(OnIndexerMonitorStarted).Invoke;
                    _indexerMonitorFinished = GenericUtilities.EventHandler<string, ItemIndexedState>(OnIndexerMonitorFinished).Invoke;

                    Load += _loadedHandler;

                    Context.EventDispatcher.ViewActivated += _viewActivatedHandler;
                    Context.EventDispatcher.InitializationComplete += _initializationCompleteHandler;
                    Context.OutlookIndexingQueue.IndexingQueueModified += _outlookIndexingQueueModified;
                    Context.EventDispatcher.IndexerMonitorStarted += _indexerMonitorStarted;
                    Context.EventDispatcher.IndexerMonitorFinished += _indexerMonitorFinished;
                }

				// subscribe to button mouse events in order to show/hide preview
				buttonNavigateHome.MouseHover += OnButtonNavigateHomeMouseHover;
				buttonNavigateConversation.MouseHover += OnButtonNavigateConversationMouseHover;
				buttonNavigateSender.MouseHover += OnButtonNavigateSenderMouseHover;
				buttonNavigateOrganization.MouseHover += OnButtonNavigateOrganizationMouseHover;

				// All four navigation buttons share one leave handler, which cancels a pending
				// preview and hides an open one.
				buttonNavigateHome.MouseLeave += OnButtonMouseLeave;
				buttonNavigateConversation.MouseLeave += OnButtonMouseLeave;
				buttonNavigateSender.MouseLeave += OnButtonMouseLeave;
				buttonNavigateOrganization.MouseLeave += OnButtonMouseLeave;
			}
		}

		private void OnInitializationComplete()
		{
			TraceEx.WriteLine("ActionPanel::OnInitializationComplete()");

			// The event can arrive after the panel is disposed; returning here keeps work off a
			// control that no longer exists.
			if (Disposing || IsDisposed)
			{
				return;
			}

			// UiUtilities.Invoke moves the call to the UI thread; SetPicture uses it the same way
			// when InvokeRequired is true.
			UiUtilities.Invoke(CompleteInitialization);
		}

		private void StartInitialization()
		{
			toggleBarButton.Image = Merced.Outlook.Ui.Assets.Assets.ClosePane;
			// The toggle button is wired here, before initialization completes, so the sidebar can
			// be expanded or collapsed while the other buttons are still hidden.
			toggleBarButton.Click += GenericUtilities.EventHandler<object, EventArgs>(OnToggleSideBar).Invoke;

			#region pre-loaded button images

			toggleBarButton.SetFrameImages(
				Merced.Outlook.Ui.Assets.Assets.ButtonGreenNormal,
				Merced.Outlook.Ui.Assets.Assets.ButtonGreenHovered,
				Merced.Outlook.Ui.Assets.Assets.ButtonGreenPressed,
				Merced.Outlook.Ui.Assets.Assets.ButtonGreenPressed);

			#endregion pre-loaded button images

			// This controller drives indexingIndicator and is disposed in DisposeImpl.
			_indexingIndicatorController = new IndexingIndicatorController(indexingIndicator);
		}

		private void CompleteInitialization()
		{
			if (Disposing || IsDisposed)
			{
				return;
			}

			// Initialize and the InitializationComplete event can both call this; the flag makes
			// the second call a no-op.
			if (_initializationComplete)
			{
				return;
			}

			#region set button images

			buttonNavigateHome.Image = Merced.Outlook.Ui.Assets.Assets.MessageIcon;
			buttonSettings.Image = Merced.Outlook.Ui.Assets.Assets.Settings;
			buttonDashboard.Image = Merced.Outlook.Ui.Assets.Assets.NavigateDashboard;
			buttonFeedback.Image = Merced.Outlook.Ui.Assets.Assets.FeedbackIcon;
			buttonAbout.Image = Merced.Outlook.Ui.Assets.Assets.AboutIcon;
			buttonNavigateConversation.Image = Merced.Outlook.Ui.Assets.Assets.ConversationIcon;
			buttonNavigateSender.Image = Merced.Outlook.Ui.Assets.Assets.PersonIcon;
			buttonNavigateOrganization.Image = Merced.Outlook.Ui.Assets.Assets.OrganizationIcon;
			buttonNavigateAttachment.Image = Merced.Outlook.Ui.Assets.Assets.AttachmentIcon;

			pictureLogo.Image = Merced.Outlook.Ui.Assets.Assets.LogoVertical;

			buttonTellAFriend.Image = Merced.Outlook.Ui.Assets.Assets.TellAFriendIcon;

			senderPicture.Image = Merced.Outlook.Ui.Assets.Assets.PicturePlaceholderSmall;

			#endregion set button images

			#region button callbacks

			buttonSettings.DisplayName = "Options";

			// buttonSettings gets two Click handlers. This one raises a ButtonClicked notification
			// and OnNavigateSettings below queues the settings dialog command; they run in
			// subscription order.
			buttonSettings.Click += GenericUtilities.EventHandler<object, EventArgs>(OnSettingsButtonClicked).Invoke;
			buttonNavigateHome.Click += GenericUtilities.EventHandler<object, EventArgs>(OnNavigateHome).Invoke;
			buttonNavigateConversation.Click += GenericUtilities.EventHandler<object, EventArgs>(OnNavigateConversation).Invoke;
			buttonNavigateSender.Click += GenericUtilities.EventHandler<object, EventArgs>(OnNavigateSender).Invoke;
			buttonNavigateOrganization.Click += GenericUtilities.EventHandler<object, EventArgs>(OnNavigateOrganization).Invoke;
			buttonSettings.Click += GenericUtilities.EventHandler<object, EventArgs>(OnNavigateSettings).Invoke;
			buttonDashboard.Click += GenericUtilities.EventHandler<object, EventArgs>(OnNavigateDashboard).Invoke;
			buttonFeedback.Click += GenericUtilities.EventHandler<object, EventArgs>(OnSendFeedback).Invoke;
			buttonAbout.Click += GenericUtilities.EventHandler<object, EventArgs>(OnAbout).Invoke;
			buttonTellAFriend.Click += GenericUtilities.EventHandler<object, EventArgs>(OnTellAFriend).Invoke;

			#endregion button callbacks

			#region button tooltips

			_tooltip = new ToolTip();

			buttonDashboard.ToolTip = Resources.Navigate_Dashboard;
			buttonNavigateHome.ToolTip = Resources.Navigate_Home;
			buttonNavigateConversation.ToolTip = Resources.Navigate_Conversation;
			buttonNavigateSender.ToolTip = Resources.Navigate_Sender;
			buttonNavigateOrganization.ToolTip = Resources.Navigate_Organization;
			buttonTellAFriend.ToolTip = Resources.TellAFriendTooltip;
			buttonSettings.ToolTip = Resources.Navigate_Settings;
			buttonFeedback.ToolTip = Resources.FeedbackTooltip;
			buttonAbout.ToolTip = Resources.AboutTooltip;

			#endregion button tooltips

			#region set button images

			buttonTellAFriend.BackColor = Color.Transparent;

			// The disabled frame reuses the pressed image.
			var buttonNormalImage = Merced.Outlook.Ui.Assets.Assets.ButtonBlueNormal;
			var buttonHoverImage = Merced.Outlook.Ui.Assets.Assets.ButtonBlueHovered;
			var buttonPressedImage = Merced.Outlook.Ui.Assets.Assets.ButtonBluePressed;
			var buttonDisabledImage = Merced.Outlook.Ui.Assets.Assets.ButtonBluePressed;

			buttonNavigateHome.SetFrameImages(buttonNormalImage, buttonHoverImage, buttonPressedImage, buttonDisabledImage);
			buttonNavigateConversation.SetFrameImages(buttonNormalImage, buttonHoverImage, buttonPressedImage, buttonDisabledImage);
			buttonNavigateSender.SetFrameImages(buttonNormalImage, buttonHoverImage, buttonPressedImage, buttonDisabledImage);
			buttonNavigateOrganization.SetFrameImages(buttonNormalImage, buttonHoverImage, buttonPressedImage, buttonDisabledImage);
			buttonTellAFriend.SetFrameImages(buttonNormalImage, buttonHoverImage, buttonPressedImage, buttonDisabledImage);
			buttonSettings.SetFrameImages(buttonNormalImage, buttonHoverImage, buttonPressedImage, buttonDisabledImage);
			buttonSettings.SetFrameImages(buttonNormalImage, buttonHoverImage, buttonPressedImage, buttonDisabledImage);
			buttonDashboard.SetFrameImages(buttonNormalImage, buttonHoverImage, buttonPressedImage, buttonDisabledImage);
			buttonFeedback.SetFrameImages(buttonNormalImage, buttonHoverImage, buttonPressedImage, buttonDisabledImage);
			buttonAbout.SetFrameImages(buttonNormalImage, buttonHoverImage, buttonPressedImage, buttonDisabledImage);

			#endregion set button images

			DisplayName = "Action Panel";

			StyleName = "ActionPanel";

			// Hover handlers restart this timer; its tick shows whichever preview the Preview
			// property names.
			PreviewDelayTimer = new Timer { Interval = PreviewDelay };
			PreviewDelayTimer.Tick += GenericUtilities.EventHandler<object, EventArgs>(OnPreviewDelayTimerTick).Invoke;

			// Set before the visibility update, because the navigation and bottom buttons stay
			// hidden while this is false. The layout follows it: Mono does not move a hidden
			// control with its anchors, so the buttons shown now would keep a stale place.
			_initializationComplete = true;

			// Runs visibility and layout with the flag now set, so the newly shown buttons get
			// their computed places.
			UpdateControls();
		}

        /// <summary>
        /// SelectedEntryIdChanged and CurrentEntryIdChanged both lead to
        /// OnControllerSelectionChanged, through separate delegate instances so each can be removed
        /// on its own.
        /// </summary>
        private void SubscribeToControllerEvents()
		{
			if(_controller != null)
			{
                _selectedEntryIdChangedHandler = GenericUtilities.EventHandler<object, EventArgs>(OnControllerSelectionChanged).Invoke;
			    _currentEntryIdChangedHandler = GenericUtilities.EventHandler<object, EventArgs>(OnControllerSelectionChanged).Invoke;

                _controller.SelectedEntryIdChanged += _selectedEntryIdChangedHandler;
				_controller.CurrentEntryIdChanged += _currentEntryIdChangedHandler;
			}
		}

		private void UnsubscribeFromControllerEvents()
		{
			// Checking the stored handler skips removal when SubscribeToControllerEvents never
			// wired this controller.
			if(_controller != null && _selectedEntryIdChangedHandler != null)
			{
				_controller.SelectedEntryIdChanged -= _selectedEntryIdChangedHandler;
				_controller.CurrentEntryIdChanged -= _currentEntryIdChangedHandler;

				_selectedEntryIdChangedHandler = null;
				_currentEntryIdChangedHandler = null;
			}
		}

		private void UnSubscribeFromEvents()
		{
			using (LogMethodInfoScope.Create())
			{
				if (Context != null)
				{
                    Load -= _loadedHandler;

                    Context.EventDispatcher.ViewActivated -= _viewActivatedHandler;
                    Context.EventDispatcher.InitializationComplete -= _initializationCompleteHandler;
                    Context.OutlookIndexingQueue.IndexingQueueModified -= _outlookIndexingQueueModified;
                    Context.EventDispatcher.IndexerMonitorStarted -= _indexerMonitorStarted;
                    Context.EventDispatcher.IndexerMonitorFinished -= _indexerMonitorFinished;

                    _viewActivatedHandler = null;
                    _initializationCompleteHandler = null;
                    _outlookIndexingQueueModified = null;
                    _indexerMonitorStarted = null;
                    _indexerMonitorFinished = null;
                }

				buttonNavigateHome.MouseHover -= OnButtonNavigateHomeMouseHover;
				buttonNavigateConversation.MouseHover -= OnButtonNavigateConversationMouseHover;
				buttonNavigateSender.MouseHover -= OnButtonNavigateSenderMouseHover;
				buttonNavigateOrganization.MouseHover -= OnButtonNavigateOrganizationMouseHover;

				buttonNavigateHome.MouseLeave -= OnButtonMouseLeave;
				buttonNavigateConversation.MouseLeave -= OnButtonMouseLeave;
				buttonNavigateSender.MouseLeave -= OnButtonMouseLeave;
				buttonNavigateOrganization.MouseLeave -= OnButtonMouseLeave;

				UnsubscribeFromControllerEvents();
			}
		}

		#endregion subscribe to/unsubscribe from events

        #region event handlers

		private void OnLoaded(object sender, EventArgs e)
		{
			// Needs Controller to be set before the panel loads, since its window handle is read
			// without a null check.
			indexingIndicator.RichToolTip = IndexingToolTip.CreateRichTooltip(Context, Controller.GetWindowHandle());
		}

		private void OnButtonMouseLeave(object sender, EventArgs e)
		{
			// Stopping the timer first keeps a pending tick from opening a preview after the
			// pointer has left.
			PreviewDelayTimer.Stop();
			Controller.HideItemPreview(false);
		}

		private void OnPreviewDelayTimerTick(object sender, EventArgs e)
		{
			// Reads the field once into a local, so the checks and the switch see one message even
			// if UpdateSelection replaces it on another thread.
			var messageItem = _selectedMessageItem;
			if (messageItem == null)
			{
				return;
			}

			var senderItem = messageItem.Sender;

			// Preview holds the type set by the last hovered button, and each case anchors the
			// popup to that button. For Organization, a missing sender yields null, which
			// ShowPreview ignores.
			switch (Preview)
			{
				case PreviewType.Message:
					ShowMessagePreview(messageItem);
					break;

				case PreviewType.Conversation:
					ShowConversationPreview(messageItem.Conversation);
					break;

				case PreviewType.Person:
					ShowPersonPreview(senderItem);
					break;

				case PreviewType.Organization:
					ShowOrganizationPreview(senderItem == null ? null : senderItem.Organization);
					break;
			}
		}

		#region button navigate home

		private void OnButtonNavigateHomeMouseHover(object sender, EventArgs e)
		{
			// Stopping and restarting gives the full delay again when the pointer moves between
			// buttons; in expanded mode no preview is armed.
			PreviewDelayTimer.Stop();

			Preview = PreviewType.Message;

			if (CollapsedMode)
			{
				PreviewDelayTimer.Start();
			}
		}

		private void ShowMessagePreview(Item item)
		{
			var location = buttonNavigateHome.Location;
			// Anchors the preview at the button's left edge, halfway down: the designer position
			// (1, 41) and height 30 give (1, 56) in panel coordinates.
			location.Y += buttonNavigateHome.Height/2;

			ShowPreview(location, item);
		}

		#endregion button navigate home

		#region button navigate conversation

		private void OnButtonNavigateConversationMouseHover(object sender, EventArgs e)
		{
			PreviewDelayTimer.Stop();

			Preview = PreviewType.Conversation;

			if (CollapsedMode)
			{
				PreviewDelayTimer.Start();
			}
		}

		private void ShowConversationPreview(Item item)
		{
			var location = buttonNavigateConversation.Location;
			location.Y += buttonNavigateConversation.Height / 2;

			ShowPreview(location, item);
		}

		#endregion button navigate conversation

		#region button navigate person

		private void OnButtonNavigateSenderMouseHover(object sender, EventArgs e)
		{
			PreviewDelayTimer.Stop();

			Preview = PreviewType.Person;

			if (CollapsedMode)
			{
				PreviewDelayTimer.Start();
			}
		}

		private void ShowPersonPreview(Item item)
		{
			var location = buttonNavigateSender.Location;
			location.Y += buttonNavigateSender.Height / 2;

			ShowPreview(location, item);
		}

		#endregion button navigate person

		#region button navigate organization

		private void OnButtonNavigateOrganizationMouseHover(object sender, EventArgs e)
		{
			PreviewDelayTimer.Stop();

			Preview = PreviewType.Organization;

			if (CollapsedMode)
			{
				PreviewDelayTimer.Start();
			}
		}

		private void ShowOrganizationPreview(Item item)
		{
			var location = buttonNavigateOrganization.Location;
			location.Y += buttonNavigateOrganization.Height / 2;

			ShowPreview(location, item);
		}

		#endregion button navigate organization

        private void ShowPreview(Point point, Item item)
		{
			// The anchor is converted from panel to screen coordinates; a null item then returns
			// without showing anything.
			var mouseLocation = PointToScreen(point);

			if (item == null)
			{
				return;
			}

			var activationArguments = new ActivatePreviewArguments
										{
											InitiatingItem = item,
											Location = mouseLocation,
										};

			// The item shows its own preview, receiving the controller and the screen location
			// through ActivatePreviewArguments.
			item.ShowPreview(Controller, activationArguments);
        }

		#endregion event handlers

		#region properties

        private static ApplicationContext Context
		{
			// Shared add-in context; it may be null, which several methods check before use.
			get { return MercedAddIn.Context; }
		}

		private MessageItem SelectedMessageItem
		{
			get
			{
				return _selectedMessageItem;
			}
			set
			{
				_selectedMessageItem = value;

				if (_selectedMessageItem == null)
				{
					return;
				}

				var sender = _selectedMessageItem.Sender;
				if (sender != null)
				{
					var organization = sender.Organization;
				}
			}
		}

		/// <summary>
		/// Null when there is no selected message or the message has no sender; it drives the
		/// Enabled state of the sender and organization buttons.
		/// </summary>
		private PersonItem SelectedMessageSenderItem
		{
			get
			{
				var messageItem = SelectedMessageItem;
				return messageItem == null ? null : messageItem.Sender;
			}
		}

		public bool CollapsedMode { 
            get { 
                return _collapsedMode; 
            }
            // Setting the mode refreshes visibility at once, which swaps the toggle button's image
            // and tooltip.
            set {
			    _collapsedMode = value;

                UpdateControlsVisibility();
            }
        }
        public OutlookSideBarController Controller 
        { 
            get { 
                return _controller; 
            } 
            set
            {
                // Order matters: the old controller's events are removed while _controller still
                // points to it, then the new controller is wired and the selection is re-read from
                // it in the background.
                UnsubscribeFromControllerEvents();

                _controller = value;

				SubscribeToControllerEvents();
				SyncSelectionWithController();
            }
        }
        public string DisplayName { get; set; }

		public ButtonEx ToggleBarButton
		{
            get { return toggleBarButton; }
		}

		#endregion properties

		private int UpdateControlLocation(Control control, int baseline)
		{
			return UpdateControlLocation(control, baseline, false);
		}

		private int UpdateControlLocation(Control control, int baseline, bool addExtraSpace)
		{
			return UpdateControlLocation(control, baseline, addExtraSpace, true);
		}

		/// <summary>
		/// Places one control relative to baseline and returns the next baseline; a hidden control
		/// leaves the baseline unchanged. Bottom alignment stacks upward: baseline 668, height 30
		/// and the small gap 1 give Top 637, and 637 is returned. Top alignment stacks downward and
		/// returns the control's new bottom.
		/// </summary>
		private int UpdateControlLocation(Control control, int baseline, bool addExtraSpace, bool bottomAlignment)
		{
			var result = baseline;
	
			if (control.Visible)
			{
				var distanceBetweenButtons = addExtraSpace ? DistanceBetweenButtonsLarge : DistanceBetweenButtonsSmall;

				if (bottomAlignment)
				{
					control.Top = baseline - control.Height - distanceBetweenButtons;

					result = control.Top;
				}
				else
				{
					control.Top = baseline + distanceBetweenButtons;

					result = control.Top + control.Height;
				}
			}

			return result;
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);

            // SizeChanged can fire before InitializeComponent has created the buttons, so layout
            // waits until they exist.
            if (buttonNavigateHome == null)
            {
                return;
            }

			UpdateControls();
		}

        /// <summary>
        /// Returns the bottom edge of the lowest visible navigation button, checking the attachment
        /// button first and then the organization button; with neither visible it returns 0. The
        /// designer's organization button at Y 134 with height 30 gives 164.
        /// </summary>
        private int BottomOfButtons()
        {
            var buttonsBottom = 0;

            if (buttonNavigateAttachment.Visible)
            {
                return buttonNavigateAttachment.Bottom;
            }

            if (buttonNavigateOrganization.Visible)
            {
                return buttonNavigateOrganization.Bottom;
            }

            return buttonsBottom;
        }

        #region event handlers

        private static void OnTellAFriend(object sender, EventArgs e)
        {
            OutlookUtilities.SendEmail(String.Empty, Resources.TellAFriendSubject, Resources.TellAFriendBody);
        }

        private static void OnSendFeedback(object sender, EventArgs e)
        {
            // The statistics dump fills the {0} slot of FeedbackReportFormat.
            var csMessage = String.Format(FeedbackReportFormat, StatisticsManager.DumpStatisticsToString());

            OutlookUtilities.SendEmail(Resources.FeedbackEmailAddress, Resources.FeedbackSubject, csMessage);
        }

		private void OnAbout(object sender, EventArgs e)
		{
            var dlg = new AboutBox();

            // Shown modally, with this panel as the owner.
            dlg.ShowDialog(this);
        }

        private static void OnNavigateSettings(object sender, EventArgs e)
		{
			// The command is queued on the command processor rather than run inline.
			ICommand showSettingsCommand = new ShowSettingsDialogCommand(Context);
			Context.CommandProcessor.QueueItem(showSettingsCommand);
		}

        private void OnNavigateDashboard(object sender, EventArgs e)
		{
			Controller.NavigateToDashboard(PrepareViewArguments());
		}

        private void OnNavigateHome(object sender, EventArgs e)
        {
			// A pending or open preview is cleared before navigating, so it does not linger over
			// the new view.
			PreviewDelayTimer.Stop();
			Controller.HideItemPreview(false);

			Controller.NavigateHomeMessage(PrepareViewArguments());
		}

		private void OnNavigateConversation(object sender, EventArgs e)
		{
			using (LogMethodCheckPointScope.Create())
			{
				PreviewDelayTimer.Stop();
				Controller.HideItemPreview(false);

				var currentMessageItem = _selectedMessageItem;

				LogUtilities.LogMethodCheckPoint(String.Format("(curentMessageItem != null) is {0}",
					currentMessageItem != null));

				LogUtilities.LogMethodCheckPoint(String.Format("(currentMessageItem.Conversation != null) is {0}",
					currentMessageItem != null && currentMessageItem.Conversation != null));

				// Navigates only when the message has a conversation; otherwise the click only
				// hides the preview.
				if (currentMessageItem != null
					&& currentMessageItem.Conversation != null)
				{
					Controller.NavigateHomeConversation(currentMessageItem.Conversation, PrepareViewArguments());
				}
			}
		}

		private void OnNavigateOrganization(object sender, EventArgs e)
		{
			PreviewDelayTimer.Stop();
			Controller.HideItemPreview(false);

			var messageItem = _selectedMessageItem;
			var item = messageItem == null ? null : messageItem.Sender;

			// Needs both a sender and that sender's organization, the same test that
			// UpdateControlsVisibility uses for the button's Enabled state.
			if (item != null && item.Organization != null)
			{
				Controller.NavigateHomeOrganization(item.Organization, PrepareViewArguments());
			}
		}

		private void OnNavigateSender(object sender, EventArgs e)
		{
			PreviewDelayTimer.Stop();
			Controller.HideItemPreview(false);

			var messageItem = _selectedMessageItem;
			var item = messageItem == null ? null : messageItem.Sender;

			if (item != null)
			{
				Controller.NavigateHomePerson(item, PrepareViewArguments());
			}
		}

        private void OnViewActivated(ViewActivatedEventArgs arguments)
        {
            // Views of other sidebars raise the same event; only views belonging to this panel's
            // controller trigger a refresh.
            if (arguments.View.SideBarController != Controller)
            {
                return;
            }

            UpdateControls();
        }

		private void OnControllerSelectionChanged(object sender, EventArgs e)
		{
			// Events from a controller that has since been replaced fail this test and are
			// dropped.
			if (sender == null || sender != Controller)
			{
				return;
			}

			SyncSelectionWithController();
		}

		#endregion event handlers

		private void SyncSelectionWithController()
		{
			// Runs off the UI thread; the resulting control update is posted back through
			// SafeUpdateControls.
			ThreadPoolEx.QueueItem(SyncSelectionWithControllerImpl);
		}

		private void SyncSelectionWithControllerImpl()
		{
			if (Controller != null)
			{
                // A null Controller makes this a no-op.
                var entryId = Controller.SelectedEntryId;

                var lightMailItem = LightMailItem.CreateFromEntryId(entryId);

				UpdateSelection(lightMailItem);
			}
		}
	    
        private void OnSelectionChanged(LightMailItem lightMailItem)
        {
            // Queues the same selection update on the thread pool for a caller that already holds
            // a LightMailItem.
            ThreadPoolEx.QueueItem(UpdateSelection, lightMailItem);
        }

	    private void UpdateSelection(LightMailItem lightMailItem)
	    {
			// Runs on a thread-pool thread. A null item and a null selection both map to
			// String.Empty, so the early return fires only when the controller's current entry,
			// the selected message and the new item share one id; in any other case the message is
			// rebuilt.
			var controllerCurrentEntryId = Controller.CurrentEntryId;
			var newBaseEntryId = lightMailItem == null ? String.Empty : lightMailItem.EntryId;
			var selectedMessageItem = SelectedMessageItem;
			var mailItemEntryId = (selectedMessageItem == null) ? String.Empty : selectedMessageItem.EntryId;

			if (controllerCurrentEntryId == newBaseEntryId && mailItemEntryId == newBaseEntryId)
			{
				return;
			}

			var rdoMailItem = lightMailItem == null ? null : lightMailItem.CreateRdoMailItem();
			// ComObjectScope releases the Redemption mail item at the end of the block, so the
			// MessageItem has to be built from it inside the block.
			using (ComObjectScope.Create(rdoMailItem))
			{
				MessageItem currentMessageItem = null;

				// A message in a folder that the folder settings do not index leaves the selection
				// null, which hides the navigation buttons.
				if (rdoMailItem != null
					&& Context != null
					&& Context.FolderSettingsManager != null
					&& Context.FolderSettingsManager.IsMailItemIdexable(rdoMailItem))
				{
					currentMessageItem = MessageItem.CreateFromMailItem(rdoMailItem);
				}

				SelectedMessageItem = currentMessageItem;

				// Controls are touched only through SafeUpdateControls, since this method is not
				// on the UI thread.
				SafeUpdateControls();
			}
	    }

		private void OnIndexingQueueModified(object sender, EventArgs e)
		{
			// Indexing queue and monitor events only refresh the controls; their arguments are not
			// used.
			SafeUpdateControls();
		}

		private void OnIndexerMonitorStarted(string entryId)
		{
			SafeUpdateControls();
		}

		private void OnIndexerMonitorFinished(string entryId, ItemIndexedState state)
		{
			SafeUpdateControls();
		}

        private void OnOutlookCrawlerChanged()
        {
            // Fills only an empty selection, and only for the main UI controller; a valid selected
            // Outlook item becomes the selected message.
            if (SelectedMessageItem == null && Controller is OutlookMainUiController)
            {
                var currentMailItem = Controller.GetSelectedMailItem();
                using (ComObjectScope.Create(currentMailItem))
				{
					if (currentMailItem != null && currentMailItem.IsValid())
					{
						var currentMessageItem = MessageItem.CreateFromMailItem(currentMailItem);
						SelectedMessageItem = currentMessageItem;
					}
				}
            }

			SafeUpdateControls();
        }

		private void SafeUpdateControls()
		{
			// Do not call UpdateControls() from non-UI thread, use Invoke() (or InvokeAsync()). 
			lock (this)
			{
				// InvokeAsync posts UpdateControls to the UI thread and returns without waiting;
				// the lock serialises only the posting.
				UiUtilities.InvokeAsync(UpdateControls);
			}
		}

	    private void SafeUpdateControlsVisibility()
	    {
            UiUtilities.InvokeAsync(UpdateControlsVisibility);
	    }

	    #region update controls

		/// <summary>
		/// Derives Visible and Enabled for every control. Navigation items need completed
		/// initialization, a context with an options manager and a selected message; the dashboard
		/// button needs the debug UI option instead of a message.
		/// </summary>
		private void UpdateControlsVisibility()
		{
			var personItem = SelectedMessageSenderItem;
			var messageItem = SelectedMessageItem;

			var messageItemAvailable = messageItem != null;
			var isDebugUiEnabled = Context != null && Context.OptionsManager != null && Context.OptionsManager.EnableDebugUi;

			var boolRightPanelMode = (Context != null && Context.OptionsManager != null);

			if (Context != null && Context.OutlookCrawler != null)
			{
				var isIndexerCrawling = Context.OutlookCrawler.IsCrawling;
			}

			if (Controller != null)
			{
				var isExpanded = Controller.Expanded;
			}

            var isInitializationComplete = _initializationComplete;

			senderPicture.Visible = isInitializationComplete && boolRightPanelMode && messageItemAvailable;
			separatorPanel.Visible = isInitializationComplete && boolRightPanelMode && messageItemAvailable;

			buttonNavigateHome.Visible = isInitializationComplete && boolRightPanelMode && messageItemAvailable;
			buttonNavigateConversation.Visible = isInitializationComplete && boolRightPanelMode && messageItemAvailable;
			buttonNavigateSender.Visible = isInitializationComplete && boolRightPanelMode && messageItemAvailable;
			buttonNavigateOrganization.Visible = isInitializationComplete && boolRightPanelMode && messageItemAvailable;

			// Enabled is set even while a button is hidden; for example, a message whose sender
			// has no organization shows the organization button disabled.
			buttonNavigateConversation.Enabled = messageItemAvailable && messageItem.Conversation != null;
			buttonNavigateSender.Enabled = messageItemAvailable && personItem != null;
			buttonNavigateOrganization.Enabled = messageItemAvailable && personItem != null && personItem.Organization != null;

            buttonDashboard.Visible = isDebugUiEnabled && isInitializationComplete && boolRightPanelMode;

			#region bottom-aligned buttons

            // The logo and indicator are made visible on every pass. UpdateControls hides them
            // again when space runs out, so they return once the panel grows.
            pictureLogo.Visible = true;
            indexingIndicator.Visible = true;

            buttonTellAFriend.Visible = isInitializationComplete;
            buttonSettings.Visible = isInitializationComplete;
            buttonAbout.Visible = isInitializationComplete;
            buttonFeedback.Visible = isInitializationComplete;

            // On Outlook 2010 the toggle button is hidden; elsewhere it shows the open-pane image
            // when collapsed and the close-pane image when expanded.
            if (OutlookUtilities.IsOutlook2010())
            {
                toggleBarButton.Visible = false;
            }
            else
            {
                toggleBarButton.Visible = true;
                
                toggleBarButton.Image = _collapsedMode ? Merced.Outlook.Ui.Assets.Assets.OpenPane : Merced.Outlook.Ui.Assets.Assets.ClosePane;
            }

            var text = _collapsedMode ?
                Resources.SidebarExpandTooltip :
                Resources.SidebarCollapseTooltip;

            toggleBarButton.ToolTip = text;

			#endregion bottom-aligned buttons
		}

		private bool IsInProgress()
		{
			var result = Context.ProgressMonitor.IsInProgress;

			return result;
		}

		/// <summary>
		/// Turns neighbouring controls into limits: the bottom of the control above and the top of
		/// the one below. A null neighbour becomes the sentinel that switches off the check on that
		/// side.
		/// </summary>
		private void HideControlIfOutOfRange(Control control, Control controlAbove, Control controlBelow)
		{
			var topLimit = controlAbove != null ? controlAbove.Bottom : Int32.MinValue;
			var bottomLimit = controlBelow != null ? controlBelow.Top : Int32.MaxValue;

			HideControlIfOutOfRange(control, topLimit, bottomLimit);
		}

		/// <summary>
		/// Hides a control whose Top is less than topLimit plus DistanceBetweenButtonsLarge, or
		/// whose Bottom exceeds bottomLimit plus that gap; Int32.MinValue and Int32.MaxValue switch
		/// the matching check off. With bottomLimit 506, a control ending at 511 is hidden and one
		/// ending at 510 stays.
		/// </summary>
		private void HideControlIfOutOfRange(Control control, int topLimit, int bottomLimit)
		{
			if(topLimit != Int32.MinValue
				&& control.Top < topLimit + DistanceBetweenButtonsLarge)
			{
				control.Visible = false;
			}

			if (bottomLimit != Int32.MaxValue
				&& control.Bottom > bottomLimit + DistanceBetweenButtonsLarge)
			{
				control.Visible = false;
			}
		}

		private void UpdateControls()
		{
			// Also reached through asynchronous posts, which can land after disposal.
			if (IsDisposed || Disposing)
			{
				return;
			}

			// Visibility must be set first, because the layout below moves only visible controls
			// and BottomOfButtons reads Visible.
			UpdateControlsVisibility();

			// update active button if needed
            if (Controller != null)
            {
                var activeView = Controller.ActiveView;

                var isDashboardView = activeView is DashboardViewPanel;

                var inDocumentView = activeView is DocumentViewPanel;

                // Home shows as selected only in a document view with empty history; the dashboard
                // button follows the dashboard view.
                buttonNavigateHome.Selected = inDocumentView && Controller.History.Depth == 0;

                buttonDashboard.Selected = isDashboardView;
            }

			#region control initial layout (bottom -> up)

			// The bottom block stacks upward from the panel's bottom. With Height 670 the baseline
			// starts at 668 and the toggle button lands at Top 637. Feedback gets the large gap,
			// so 637 - 30 - 4 = 603, then about 572, settings 541, tell-a-friend 510 and a visible
			// dashboard 479.
			var baseline = Height - FirstButtonOffset;

			baseline = UpdateControlLocation(toggleBarButton, baseline);
			baseline = UpdateControlLocation(buttonFeedback, baseline, true);
			baseline = UpdateControlLocation(buttonAbout, baseline);
			baseline = UpdateControlLocation(buttonSettings, baseline);
			baseline = UpdateControlLocation(buttonTellAFriend, baseline);
			baseline = UpdateControlLocation(buttonDashboard, baseline);

			var buttonsBaseline = BottomOfButtons();

			// calculate space left for logo & indexing indicator controllers
			var height = (int)(baseline - DistanceBetweenButtonsLarge);
			var top = (int)(buttonsBaseline + DistanceBetweenButtonsLarge);

			// Free band between the navigation buttons and the bottom block. With the dashboard
			// hidden (baseline 510) and the organization button ending at 164, height is 506, top
			// is 168 and heightLeft is 338.
			var heightLeft = height - top;			

			// What remains after the logo, the indicator and the gap between them: 338 - 90 - 30 -
			// 1 = 217 in the example.
			var spaceForLogoAndIndexingIndicator = heightLeft - DefaultLogoHeight - indexingIndicator.Height - DistanceBetweenButtonsSmall;
			if (spaceForLogoAndIndexingIndicator < 0)
			{
				pictureLogo.Hide();

				// When the logo does not fit, the indicator is kept if it fits alone and is placed
				// at the bottom of the band, just above the bottom block.
				if (heightLeft < indexingIndicator.Height)
				{
					indexingIndicator.Hide();
				}
				else
				{
					indexingIndicator.Top = height - indexingIndicator.Height;
				}
			}
			else
			{
				// align logo & indexing indicator controllers, center on remaining space
				indexingIndicator.Top = top + (spaceForLogoAndIndexingIndicator / 2);
				// The indicator sits half the spare space below the band's top, with the logo
				// directly beneath it: 168 + 217 / 2 = 276 with integer division, so the logo
				// starts at 276 + 30 + 1 = 307.
				pictureLogo.Top = indexingIndicator.Bottom + DistanceBetweenButtonsSmall;
				pictureLogo.Height = DefaultLogoHeight;
			}

			#endregion control initial layout (bottom -> up)

			#region hide controls completely out of range

			// Navigation items are checked only against the bottom of the band; an item that would
			// reach into the bottom block is hidden.
			HideControlIfOutOfRange(buttonNavigateAttachment, Int32.MinValue, height);
			HideControlIfOutOfRange(buttonNavigateOrganization, Int32.MinValue, height);
			HideControlIfOutOfRange(buttonNavigateSender, Int32.MinValue, height);
			HideControlIfOutOfRange(buttonNavigateConversation, Int32.MinValue, height);
			HideControlIfOutOfRange(buttonNavigateHome, Int32.MinValue, height);
			HideControlIfOutOfRange(separatorPanel, Int32.MinValue, height);
			HideControlIfOutOfRange(senderPicture, Int32.MinValue, height);

			// The indicator and the bottom items are checked only against the panel top; any whose
			// Top is less than 4 is hidden when the panel is very short.
			HideControlIfOutOfRange(indexingIndicator, 0, Int32.MaxValue);

			HideControlIfOutOfRange(buttonDashboard, 0, Int32.MaxValue);
			HideControlIfOutOfRange(buttonTellAFriend, 0, Int32.MaxValue);
			HideControlIfOutOfRange(buttonSettings, 0, Int32.MaxValue);
			HideControlIfOutOfRange(buttonAbout, 0, Int32.MaxValue);
			HideControlIfOutOfRange(buttonFeedback, 0, Int32.MaxValue);
			HideControlIfOutOfRange(toggleBarButton, 0, Int32.MaxValue);

			#endregion hide controls completely out of range
		}

		#endregion update controls

		private void OnToggleSideBar(object sender, EventArgs e)
		{
			var now = DateTime.Now;

			var timeSpan = now.Subtract(_lastSidebarToggleTime);

			// A second click 200 ms after a completed toggle is dropped; one 400 ms later goes
			// through.
			if (timeSpan.TotalMilliseconds <= SidebarSubsequentToggleDelay)
			{
				return;
			}

			// The controller's Expanded state leads; CollapsedMode mirrors it and refreshes
			// visibility before the full layout runs.
			Controller.Expanded = !Controller.Expanded;

			CollapsedMode = !Controller.Expanded;


			UpdateControls();

			// The widths describe the change just made: expanding reports CollapsedWidth as old
			// and the sidebar's ExpandedWidth as new, and collapsing reports the reverse.
			var eventArguments = new SideBarPanelResizedEventArgs
			                     	{
			                     		OldWidth = Controller.Expanded 
													? SideBarPanel.CollapsedWidth 
													: Controller.SideBar.ExpandedWidth,
			                     		NewWidth = Controller.Expanded 
													? Controller.SideBar.ExpandedWidth 
													: SideBarPanel.CollapsedWidth
			                     	};

			Context.EventDispatcher.NotifySideBarPanelResized(eventArguments);

			// Stamped after the notification, so the debounce window counts from the end of the
			// toggle.
			_lastSidebarToggleTime = DateTime.Now;

		}

		private void OnSettingsButtonClicked(object sender, EventArgs e)
		{
			// The sender is passed only when it is a Button; otherwise the argument is null.
			var eventArguments = new ButtonClickedEventArgs(this, sender as Button);
			Context.EventDispatcher.NotifyButtonClicked(eventArguments);
		}

        private ViewActivatedEventArgs PrepareViewArguments()
		{
			// Each navigation gets a fresh argument object, marking it as a manual action-panel
			// click with Backwards set.
			var arguments = new ViewActivatedEventArgs
												{
                                                    Source = this,
                                                    SourceType = EventSourceType.ActionPanelClick,
													ActivatedManually = true,
													Backwards = true,
												};

			return arguments;
		}

		internal void SetPicture(PersonItem person)
		{
			if (person == null)
			{
				return;
			}

			// The person is recorded first, so a picture that arrives later for someone else is
			// discarded. The image GetPersonImage returns is shown at once, and OnPictureReceived
			// may replace it.
			Sender = person;

			SetPicture(ItemImageUtilities.GetPersonImage(person, OnPictureReceived));
		}

		private void OnPictureReceived(PersonItem personItem, Image personImage)
		{
			// Applies a late picture only when it is non-null and belongs to the person still held
			// in Sender.
			if (personImage != null && personItem == Sender)
			{
				SetPicture(personImage);
			}
		}

		private void SetPicture(Image image)
		{
			// Callbacks may arrive on another thread, so the call is re-run on the UI thread.
			if (InvokeRequired)
			{
				UiUtilities.Invoke(() => SetPicture(image));
				return;
			}

			var notConnectedToolTipShown = false;

			// A missing image becomes the not-connected placeholder, with a social media tooltip,
			// when neither the Facebook nor the LinkedIn manager reports a logged-in user;
			// otherwise it becomes the plain placeholder.
			if (image == null)
			{
				if (Context.FacebookManager == null || !Context.FacebookManager.IsUserLoggedIn)
				{
					if (Context.LinkedInManager == null || !Context.LinkedInManager.IsUserLoggedIn)
					{
						image = Merced.Outlook.Ui.Assets.Assets.PicturePlaceholderSmallNotConnected;
                        senderPicture.RichToolTip = SocialMediaToolTip.CreateRichTooltip(Controller);
						notConnectedToolTipShown = true;
					}
				}
			}

			if (image == null)
			{
				image = Merced.Outlook.Ui.Assets.Assets.PicturePlaceholderSmall;
			}

            // A rich tooltip left from an earlier not-connected state is disposed whenever this
            // call did not set one.
            if (!notConnectedToolTipShown && senderPicture.RichToolTip != null)
            {
                senderPicture.RichToolTip.Dispose();
                senderPicture.RichToolTip = null;
            }

			senderPicture.Image = image;

			Invalidate();
		}

        /// <summary>
        /// Person whose picture is expected; OnPictureReceived compares incoming pictures against
        /// it with ==.
        /// </summary>
        private PersonItem Sender
        {
            get;
            set;
        }

        protected override void Dispose(bool disposing)
        {
            // Managed teardown runs only on explicit disposal; DisposeImpl also removes the event
            // subscriptions, so the dispatcher and controller stop calling into this panel.
            if (disposing)
            {
                if (components != null) components.Dispose();

                DisposeImpl();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private System.ComponentModel.IContainer components = null;

        private Priberex.Merced.Outlook.Ui.Controls.ButtonEx buttonNavigateHome;
        private Priberex.Merced.Outlook.Ui.Controls.ButtonEx buttonDashboard;
        private Priberex.Merced.Outlook.Ui.Controls.ButtonEx toggleBarButton;
        private Priberex.Merced.Outlook.Ui.Controls.ButtonEx buttonSettings;
        private Priberex.Merced.Outlook.Ui.Controls.ButtonEx buttonFeedback;
        private Priberex.Merced.Outlook.Ui.Controls.ButtonEx buttonAbout;
        private Priberex.Merced.Outlook.Ui.Controls.ButtonEx buttonNavigateConversation;
        private Priberex.Merced.Outlook.Ui.Controls.ButtonEx buttonNavigateSender;
        private Priberex.Merced.Outlook.Ui.Controls.ButtonEx buttonNavigateOrganization;
        /// <summary>
        /// Starts hidden in the designer; BottomOfButtons checks it before the organization button.
        /// </summary>
        private Priberex.Merced.Outlook.Ui.Controls.ButtonEx buttonNavigateAttachment;
        private Priberex.Merced.Outlook.Ui.Controls.PictureBoxEx pictureLogo;
        private Priberex.Merced.Outlook.Ui.Controls.ButtonEx buttonTellAFriend;
        private Priberex.Merced.Outlook.Ui.Controls.PictureBoxEx senderPicture;
        private System.Windows.Forms.Panel separatorPanel;
        private Priberex.Merced.Outlook.Ui.Core.IndexingIndicator indexingIndicator;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.toggleBarButton = new Priberex.Merced.Outlook.Ui.Controls.ButtonEx();
            this.buttonNavigateHome = new Priberex.Merced.Outlook.Ui.Controls.ButtonEx();
            this.buttonSettings = new Priberex.Merced.Outlook.Ui.Controls.ButtonEx();
            this.buttonDashboard = new Priberex.Merced.Outlook.Ui.Controls.ButtonEx();
            this.buttonFeedback = new Priberex.Merced.Outlook.Ui.Controls.ButtonEx();
            this.buttonAbout = new Priberex.Merced.Outlook.Ui.Controls.ButtonEx();
            this.buttonNavigateConversation = new Priberex.Merced.Outlook.Ui.Controls.ButtonEx();
            this.buttonNavigateSender = new Priberex.Merced.Outlook.Ui.Controls.ButtonEx();
            this.buttonNavigateOrganization = new Priberex.Merced.Outlook.Ui.Controls.ButtonEx();
            this.buttonNavigateAttachment = new Priberex.Merced.Outlook.Ui.Controls.ButtonEx();
            this.pictureLogo = new Priberex.Merced.Outlook.Ui.Controls.PictureBoxEx();
            this.buttonTellAFriend = new Priberex.Merced.Outlook.Ui.Controls.ButtonEx();
            this.senderPicture = new Priberex.Merced.Outlook.Ui.Controls.PictureBoxEx();
            this.separatorPanel = new System.Windows.Forms.Panel();
            this.indexingIndicator = new Priberex.Merced.Outlook.Ui.Core.IndexingIndicator();
            ((System.ComponentModel.ISupportInitialize)(this.pictureLogo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.senderPicture)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.indexingIndicator)).BeginInit();
            this.SuspendLayout();
            // 
            // toggleBarButton
            // 
            this.toggleBarButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.toggleBarButton.BackColor = System.Drawing.Color.Transparent;
            this.toggleBarButton.BackColorBegin = System.Drawing.Color.Empty;
            this.toggleBarButton.BackColorEnd = System.Drawing.Color.Empty;
            this.toggleBarButton.BaseColor = System.Drawing.Color.Empty;
            this.toggleBarButton.BorderColor = System.Drawing.Color.Empty;
            this.toggleBarButton.BorderWidth = 0;
            this.toggleBarButton.CornerRadius = 3;
            this.toggleBarButton.Cursor = System.Windows.Forms.Cursors.Hand;
            this.toggleBarButton.Data = null;
            this.toggleBarButton.DisplayName = null;
            this.toggleBarButton.EnableGradient = true;
            this.toggleBarButton.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(171)))), ((int)(((byte)(217)))), ((int)(((byte)(233)))));
            this.toggleBarButton.FlatAppearance.BorderSize = 0;
            this.toggleBarButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.toggleBarButton.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.toggleBarButton.HoveredBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(210)))), ((int)(((byte)(210)))));
            this.toggleBarButton.HoveredBorderWidth = 1;
            this.toggleBarButton.Location = new System.Drawing.Point(1, 638);
            this.toggleBarButton.Margin = new System.Windows.Forms.Padding(0);
            this.toggleBarButton.Name = "toggleBarButton";
            this.toggleBarButton.RichToolTip = null;
            this.toggleBarButton.Selected = false;
            this.toggleBarButton.Size = new System.Drawing.Size(30, 30);
            this.toggleBarButton.StyleName = "ActionPanelButton";
            this.toggleBarButton.TabIndex = 10;
            this.toggleBarButton.TabStop = false;
            this.toggleBarButton.ToolTip = null;
            this.toggleBarButton.UseVisualStyleBackColor = false;
            // 
            // buttonNavigateHome
            // 
            this.buttonNavigateHome.BackColor = System.Drawing.Color.Transparent;
            this.buttonNavigateHome.BackColorBegin = System.Drawing.Color.Empty;
            this.buttonNavigateHome.BackColorEnd = System.Drawing.Color.Empty;
            this.buttonNavigateHome.BaseColor = System.Drawing.Color.Empty;
            this.buttonNavigateHome.BorderColor = System.Drawing.Color.Empty;
            this.buttonNavigateHome.BorderWidth = 0;
            this.buttonNavigateHome.CornerRadius = 3;
            this.buttonNavigateHome.Cursor = System.Windows.Forms.Cursors.Hand;
            this.buttonNavigateHome.Data = null;
            this.buttonNavigateHome.DisplayName = null;
            this.buttonNavigateHome.EnableGradient = true;
            this.buttonNavigateHome.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(171)))), ((int)(((byte)(217)))), ((int)(((byte)(233)))));
            this.buttonNavigateHome.FlatAppearance.BorderSize = 0;
            this.buttonNavigateHome.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonNavigateHome.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Horizontal;
            this.buttonNavigateHome.HoveredBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(210)))), ((int)(((byte)(210)))));
            this.buttonNavigateHome.HoveredBorderWidth = 1;
            this.buttonNavigateHome.Location = new System.Drawing.Point(1, 41);
            this.buttonNavigateHome.Margin = new System.Windows.Forms.Padding(0);
            this.buttonNavigateHome.Name = "buttonNavigateHome";
            this.buttonNavigateHome.RichToolTip = null;
            this.buttonNavigateHome.Selected = false;
            this.buttonNavigateHome.Size = new System.Drawing.Size(30, 30);
            this.buttonNavigateHome.StyleName = "ActionPanelButton";
            this.buttonNavigateHome.TabIndex = 0;
            this.buttonNavigateHome.TabStop = false;
            this.buttonNavigateHome.ToolTip = null;
            this.buttonNavigateHome.UseVisualStyleBackColor = false;
            // 
            // buttonSettings
            // 
            this.buttonSettings.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonSettings.BackColor = System.Drawing.Color.Transparent;
            this.buttonSettings.BackColorBegin = System.Drawing.Color.Empty;
            this.buttonSettings.BackColorEnd = System.Drawing.Color.Empty;
            this.buttonSettings.BaseColor = System.Drawing.Color.Empty;
            this.buttonSettings.BorderColor = System.Drawing.Color.Empty;
            this.buttonSettings.BorderWidth = 0;
            this.buttonSettings.CornerRadius = 3;
            this.buttonSettings.Cursor = System.Windows.Forms.Cursors.Hand;
            this.buttonSettings.Data = null;
            this.buttonSettings.DisplayName = null;
            this.buttonSettings.EnableGradient = true;
            this.buttonSettings.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(171)))), ((int)(((byte)(217)))), ((int)(((byte)(233)))));
            this.buttonSettings.FlatAppearance.BorderSize = 0;
            this.buttonSettings.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonSettings.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.buttonSettings.HoveredBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(210)))), ((int)(((byte)(210)))));
            this.buttonSettings.HoveredBorderWidth = 1;
            this.buttonSettings.Location = new System.Drawing.Point(1, 542);
            this.buttonSettings.Margin = new System.Windows.Forms.Padding(0);
            this.buttonSettings.Name = "buttonSettings";
            this.buttonSettings.RichToolTip = null;
            this.buttonSettings.Selected = false;
            this.buttonSettings.Size = new System.Drawing.Size(30, 30);
            this.buttonSettings.StyleName = "ActionPanelButton";
            this.buttonSettings.TabIndex = 7;
            this.buttonSettings.TabStop = false;
            this.buttonSettings.ToolTip = null;
            this.buttonSettings.UseVisualStyleBackColor = false;
            // 
            // buttonDashboard
            // 
            this.buttonDashboard.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonDashboard.BackColor = System.Drawing.Color.Transparent;
            this.buttonDashboard.BackColorBegin = System.Drawing.Color.Empty;
            this.buttonDashboard.BackColorEnd = System.Drawing.Color.Empty;
            this.buttonDashboard.BaseColor = System.Drawing.Color.Empty;
            this.buttonDashboard.BorderColor = System.Drawing.Color.Empty;
            this.buttonDashboard.BorderWidth = 0;
            this.buttonDashboard.CornerRadius = 3;
            this.buttonDashboard.Cursor = System.Windows.Forms.Cursors.Hand;
            this.buttonDashboard.Data = null;
            this.buttonDashboard.DisplayName = null;
            this.buttonDashboard.EnableGradient = true;
            this.buttonDashboard.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(171)))), ((int)(((byte)(217)))), ((int)(((byte)(233)))));
            this.buttonDashboard.FlatAppearance.BorderSize = 0;
            this.buttonDashboard.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonDashboard.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.buttonDashboard.HoveredBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(210)))), ((int)(((byte)(210)))));
            this.buttonDashboard.HoveredBorderWidth = 1;
            this.buttonDashboard.Location = new System.Drawing.Point(1, 480);
            this.buttonDashboard.Margin = new System.Windows.Forms.Padding(0);
            this.buttonDashboard.Name = "buttonDashboard";
            this.buttonDashboard.RichToolTip = null;
            this.buttonDashboard.Selected = false;
            this.buttonDashboard.Size = new System.Drawing.Size(30, 30);
            this.buttonDashboard.StyleName = "ActionPanelButton";
            this.buttonDashboard.TabIndex = 5;
            this.buttonDashboard.TabStop = false;
            this.buttonDashboard.ToolTip = null;
            this.buttonDashboard.UseVisualStyleBackColor = false;
            // 
            // buttonFeedback
            // 
            this.buttonFeedback.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonFeedback.BackColor = System.Drawing.Color.Transparent;
            this.buttonFeedback.BackColorBegin = System.Drawing.Color.Empty;
            this.buttonFeedback.BackColorEnd = System.Drawing.Color.Empty;
            this.buttonFeedback.BaseColor = System.Drawing.Color.Empty;
            this.buttonFeedback.BorderColor = System.Drawing.Color.Empty;
            this.buttonFeedback.BorderWidth = 0;
            this.buttonFeedback.CornerRadius = 3;
            this.buttonFeedback.Cursor = System.Windows.Forms.Cursors.Hand;
            this.buttonFeedback.Data = null;
            this.buttonFeedback.DisplayName = null;
            this.buttonFeedback.EnableGradient = false;
            this.buttonFeedback.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(171)))), ((int)(((byte)(217)))), ((int)(((byte)(233)))));
            this.buttonFeedback.FlatAppearance.BorderSize = 0;
            this.buttonFeedback.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonFeedback.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.buttonFeedback.HoveredBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(210)))), ((int)(((byte)(210)))));
            this.buttonFeedback.HoveredBorderWidth = 1;
            this.buttonFeedback.Location = new System.Drawing.Point(1, 604);
            this.buttonFeedback.Margin = new System.Windows.Forms.Padding(0);
            this.buttonFeedback.Name = "buttonFeedback";
            this.buttonFeedback.RichToolTip = null;
            this.buttonFeedback.Selected = false;
            this.buttonFeedback.Size = new System.Drawing.Size(30, 30);
            this.buttonFeedback.StyleName = "ActionPanelButton";
            this.buttonFeedback.TabIndex = 9;
            this.buttonFeedback.TabStop = false;
            this.buttonFeedback.ToolTip = null;
            this.buttonFeedback.UseVisualStyleBackColor = false;
            // 
            // buttonAbout
            // 
            this.buttonAbout.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonAbout.BackColor = System.Drawing.Color.Transparent;
            this.buttonAbout.BackColorBegin = System.Drawing.Color.Empty;
            this.buttonAbout.BackColorEnd = System.Drawing.Color.Empty;
            this.buttonAbout.BaseColor = System.Drawing.Color.Empty;
            this.buttonAbout.BorderColor = System.Drawing.Color.Empty;
            this.buttonAbout.BorderWidth = 0;
            this.buttonAbout.CornerRadius = 3;
            this.buttonAbout.Cursor = System.Windows.Forms.Cursors.Hand;
            this.buttonAbout.Data = null;
            this.buttonAbout.DisplayName = null;
            this.buttonAbout.EnableGradient = false;
            this.buttonAbout.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(171)))), ((int)(((byte)(217)))), ((int)(((byte)(233)))));
            this.buttonAbout.FlatAppearance.BorderSize = 0;
            this.buttonAbout.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonAbout.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.buttonAbout.HoveredBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(210)))), ((int)(((byte)(210)))));
            this.buttonAbout.HoveredBorderWidth = 1;
            this.buttonAbout.Location = new System.Drawing.Point(1, 573);
            this.buttonAbout.Margin = new System.Windows.Forms.Padding(0);
            this.buttonAbout.Name = "buttonAbout";
            this.buttonAbout.RichToolTip = null;
            this.buttonAbout.Selected = false;
            this.buttonAbout.Size = new System.Drawing.Size(30, 30);
            this.buttonAbout.StyleName = "ActionPanelButton";
            this.buttonAbout.TabIndex = 8;
            this.buttonAbout.TabStop = false;
            this.buttonAbout.ToolTip = null;
            this.buttonAbout.UseVisualStyleBackColor = false;
            // 
            // buttonNavigateConversation
            // 
            this.buttonNavigateConversation.BackColor = System.Drawing.Color.Transparent;
            this.buttonNavigateConversation.BackColorBegin = System.Drawing.Color.Empty;
            this.buttonNavigateConversation.BackColorEnd = System.Drawing.Color.Empty;
            this.buttonNavigateConversation.BaseColor = System.Drawing.Color.Empty;
            this.buttonNavigateConversation.BorderColor = System.Drawing.Color.Empty;
            this.buttonNavigateConversation.BorderWidth = 0;
            this.buttonNavigateConversation.CornerRadius = 3;
            this.buttonNavigateConversation.Cursor = System.Windows.Forms.Cursors.Hand;
            this.buttonNavigateConversation.Data = null;
            this.buttonNavigateConversation.DisplayName = null;
            this.buttonNavigateConversation.EnableGradient = true;
            this.buttonNavigateConversation.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(171)))), ((int)(((byte)(217)))), ((int)(((byte)(233)))));
            this.buttonNavigateConversation.FlatAppearance.BorderSize = 0;
            this.buttonNavigateConversation.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonNavigateConversation.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.buttonNavigateConversation.HoveredBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(210)))), ((int)(((byte)(210)))));
            this.buttonNavigateConversation.HoveredBorderWidth = 1;
            this.buttonNavigateConversation.Location = new System.Drawing.Point(1, 72);
            this.buttonNavigateConversation.Margin = new System.Windows.Forms.Padding(0);
            this.buttonNavigateConversation.Name = "buttonNavigateConversation";
            this.buttonNavigateConversation.RichToolTip = null;
            this.buttonNavigateConversation.Selected = false;
            this.buttonNavigateConversation.Size = new System.Drawing.Size(30, 30);
            this.buttonNavigateConversation.StyleName = "ActionPanelButton";
            this.buttonNavigateConversation.TabIndex = 1;
            this.buttonNavigateConversation.TabStop = false;
            this.buttonNavigateConversation.ToolTip = null;
            this.buttonNavigateConversation.UseVisualStyleBackColor = false;
            // 
            // buttonNavigateSender
            // 
            this.buttonNavigateSender.BackColor = System.Drawing.Color.Transparent;
            this.buttonNavigateSender.BackColorBegin = System.Drawing.Color.Empty;
            this.buttonNavigateSender.BackColorEnd = System.Drawing.Color.Empty;
            this.buttonNavigateSender.BaseColor = System.Drawing.Color.Empty;
            this.buttonNavigateSender.BorderColor = System.Drawing.Color.Empty;
            this.buttonNavigateSender.BorderWidth = 0;
            this.buttonNavigateSender.CornerRadius = 3;
            this.buttonNavigateSender.Cursor = System.Windows.Forms.Cursors.Hand;
            this.buttonNavigateSender.Data = null;
            this.buttonNavigateSender.DisplayName = null;
            this.buttonNavigateSender.EnableGradient = false;
            this.buttonNavigateSender.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(171)))), ((int)(((byte)(217)))), ((int)(((byte)(233)))));
            this.buttonNavigateSender.FlatAppearance.BorderSize = 0;
            this.buttonNavigateSender.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonNavigateSender.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.buttonNavigateSender.HoveredBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(210)))), ((int)(((byte)(210)))));
            this.buttonNavigateSender.HoveredBorderWidth = 1;
            this.buttonNavigateSender.Location = new System.Drawing.Point(1, 103);
            this.buttonNavigateSender.Margin = new System.Windows.Forms.Padding(0);
            this.buttonNavigateSender.Name = "buttonNavigateSender";
            this.buttonNavigateSender.RichToolTip = null;
            this.buttonNavigateSender.Selected = false;
            this.buttonNavigateSender.Size = new System.Drawing.Size(30, 30);
            this.buttonNavigateSender.StyleName = "ActionPanelButton";
            this.buttonNavigateSender.TabIndex = 2;
            this.buttonNavigateSender.TabStop = false;
            this.buttonNavigateSender.ToolTip = null;
            this.buttonNavigateSender.UseVisualStyleBackColor = false;
            // 
            // buttonNavigateOrganization
            // 
            this.buttonNavigateOrganization.BackColor = System.Drawing.Color.Transparent;
            this.buttonNavigateOrganization.BackColorBegin = System.Drawing.Color.Empty;
            this.buttonNavigateOrganization.BackColorEnd = System.Drawing.Color.Empty;
            this.buttonNavigateOrganization.BaseColor = System.Drawing.Color.Empty;
            this.buttonNavigateOrganization.BorderColor = System.Drawing.Color.Empty;
            this.buttonNavigateOrganization.BorderWidth = 0;
            this.buttonNavigateOrganization.CornerRadius = 3;
            this.buttonNavigateOrganization.Cursor = System.Windows.Forms.Cursors.Hand;
            this.buttonNavigateOrganization.Data = null;
            this.buttonNavigateOrganization.DisplayName = null;
            this.buttonNavigateOrganization.EnableGradient = true;
            this.buttonNavigateOrganization.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(171)))), ((int)(((byte)(217)))), ((int)(((byte)(233)))));
            this.buttonNavigateOrganization.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonNavigateOrganization.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.buttonNavigateOrganization.HoveredBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(210)))), ((int)(((byte)(210)))));
            this.buttonNavigateOrganization.HoveredBorderWidth = 1;
            this.buttonNavigateOrganization.Location = new System.Drawing.Point(1, 134);
            this.buttonNavigateOrganization.Margin = new System.Windows.Forms.Padding(0);
            this.buttonNavigateOrganization.Name = "buttonNavigateOrganization";
            this.buttonNavigateOrganization.RichToolTip = null;
            this.buttonNavigateOrganization.Selected = false;
            this.buttonNavigateOrganization.Size = new System.Drawing.Size(30, 30);
            this.buttonNavigateOrganization.StyleName = "ActionPanelButton";
            this.buttonNavigateOrganization.TabIndex = 3;
            this.buttonNavigateOrganization.TabStop = false;
            this.buttonNavigateOrganization.ToolTip = null;
            this.buttonNavigateOrganization.UseVisualStyleBackColor = false;
            // 
            // buttonNavigateAttachment
            // 
            this.buttonNavigateAttachment.BackColor = System.Drawing.Color.Transparent;
            this.buttonNavigateAttachment.BackColorBegin = System.Drawing.Color.Empty;
            this.buttonNavigateAttachment.BackColorEnd = System.Drawing.Color.Empty;
            this.buttonNavigateAttachment.BaseColor = System.Drawing.Color.Empty;
            this.buttonNavigateAttachment.BorderColor = System.Drawing.Color.Empty;
            this.buttonNavigateAttachment.BorderWidth = 0;
            this.buttonNavigateAttachment.CornerRadius = 3;
            this.buttonNavigateAttachment.Cursor = System.Windows.Forms.Cursors.Hand;
            this.buttonNavigateAttachment.Data = null;
            this.buttonNavigateAttachment.DisplayName = null;
            this.buttonNavigateAttachment.EnableGradient = true;
            this.buttonNavigateAttachment.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(171)))), ((int)(((byte)(217)))), ((int)(((byte)(233)))));
            this.buttonNavigateAttachment.FlatAppearance.BorderSize = 0;
            this.buttonNavigateAttachment.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonNavigateAttachment.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.buttonNavigateAttachment.HoveredBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(210)))), ((int)(((byte)(210)))));
            this.buttonNavigateAttachment.HoveredBorderWidth = 1;
            this.buttonNavigateAttachment.Location = new System.Drawing.Point(1, 165);
            this.buttonNavigateAttachment.Margin = new System.Windows.Forms.Padding(0);
            this.buttonNavigateAttachment.Name = "buttonNavigateAttachment";
            this.buttonNavigateAttachment.RichToolTip = null;
            this.buttonNavigateAttachment.Selected = false;
            this.buttonNavigateAttachment.Size = new System.Drawing.Size(30, 30);
            this.buttonNavigateAttachment.StyleName = "ActionPanelButton";
            this.buttonNavigateAttachment.TabIndex = 4;
            this.buttonNavigateAttachment.TabStop = false;
            this.buttonNavigateAttachment.ToolTip = null;
            this.buttonNavigateAttachment.UseVisualStyleBackColor = false;
            this.buttonNavigateAttachment.Visible = false;
            // 
            // pictureLogo
            // 
            this.pictureLogo.BackColor = System.Drawing.Color.Transparent;
            this.pictureLogo.BorderColor = System.Drawing.Color.Empty;
            this.pictureLogo.BorderWidth = 1;
            this.pictureLogo.CenterHorizontally = true;
            this.pictureLogo.CenterVertically = true;
            this.pictureLogo.Image = global::Priberex.Merced.Outlook.Properties.Resources.LogoVertical;
            this.pictureLogo.Location = new System.Drawing.Point(1, 234);
            this.pictureLogo.Name = "pictureLogo";
            this.pictureLogo.RichToolTip = null;
            this.pictureLogo.Size = new System.Drawing.Size(30, 90);
            this.pictureLogo.SizeMode = Priberex.Merced.Outlook.Ui.Controls.PictureBoxEx.SizeModeEx.CenterImage;
            this.pictureLogo.StyleName = null;
            this.pictureLogo.TabIndex = 34;
            this.pictureLogo.TabStop = false;
            // 
            // buttonTellAFriend
            // 
            this.buttonTellAFriend.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonTellAFriend.BackColor = System.Drawing.Color.Transparent;
            this.buttonTellAFriend.BackColorBegin = System.Drawing.Color.Empty;
            this.buttonTellAFriend.BackColorEnd = System.Drawing.Color.Empty;
            this.buttonTellAFriend.BaseColor = System.Drawing.Color.Empty;
            this.buttonTellAFriend.BorderColor = System.Drawing.Color.Empty;
            this.buttonTellAFriend.BorderWidth = 0;
            this.buttonTellAFriend.CornerRadius = 3;
            this.buttonTellAFriend.Cursor = System.Windows.Forms.Cursors.Hand;
            this.buttonTellAFriend.Data = null;
            this.buttonTellAFriend.DisplayName = null;
            this.buttonTellAFriend.EnableGradient = false;
            this.buttonTellAFriend.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(171)))), ((int)(((byte)(217)))), ((int)(((byte)(233)))));
            this.buttonTellAFriend.FlatAppearance.BorderSize = 0;
            this.buttonTellAFriend.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonTellAFriend.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.buttonTellAFriend.HoveredBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(210)))), ((int)(((byte)(210)))));
            this.buttonTellAFriend.HoveredBorderWidth = 1;
            this.buttonTellAFriend.Location = new System.Drawing.Point(1, 511);
            this.buttonTellAFriend.Margin = new System.Windows.Forms.Padding(0);
            this.buttonTellAFriend.Name = "buttonTellAFriend";
            this.buttonTellAFriend.RichToolTip = null;
            this.buttonTellAFriend.Selected = false;
            this.buttonTellAFriend.Size = new System.Drawing.Size(30, 30);
            this.buttonTellAFriend.StyleName = "ActionPanelButton";
            this.buttonTellAFriend.TabIndex = 6;
            this.buttonTellAFriend.TabStop = false;
            this.buttonTellAFriend.ToolTip = null;
            this.buttonTellAFriend.UseVisualStyleBackColor = false;
            // 
            // senderPicture
            // 
            this.senderPicture.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(200)))), ((int)(((byte)(200)))));
            this.senderPicture.BorderWidth = 1;
            this.senderPicture.CenterHorizontally = true;
            this.senderPicture.CenterVertically = true;
            this.senderPicture.Location = new System.Drawing.Point(2, 4);
            this.senderPicture.Name = "senderPicture";
            this.senderPicture.RichToolTip = null;
            this.senderPicture.Size = new System.Drawing.Size(28, 28);
            this.senderPicture.StyleName = "PersonPicture";
            this.senderPicture.TabIndex = 35;
            this.senderPicture.TabStop = false;
            // 
            // separatorPanel
            // 
            this.separatorPanel.BackColor = System.Drawing.Color.Black;
            this.separatorPanel.Location = new System.Drawing.Point(4, 36);
            this.separatorPanel.Name = "separatorPanel";
            this.separatorPanel.Size = new System.Drawing.Size(24, 1);
            this.separatorPanel.TabIndex = 12;
            // 
            // indexingIndicator
            // 
            this.indexingIndicator.BackColor = System.Drawing.Color.Transparent;
            this.indexingIndicator.BorderColor = System.Drawing.Color.Empty;
            this.indexingIndicator.BorderWidth = 1;
            this.indexingIndicator.CenterHorizontally = true;
            this.indexingIndicator.CenterVertically = true;
            this.indexingIndicator.Location = new System.Drawing.Point(1, 202);
            this.indexingIndicator.Name = "indexingIndicator";
            this.indexingIndicator.RichToolTip = null;
            this.indexingIndicator.Size = new System.Drawing.Size(30, 30);
            this.indexingIndicator.StyleName = null;
            this.indexingIndicator.TabIndex = 36;
            this.indexingIndicator.TabStop = false;
            // 
            // ActionPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(66)))), ((int)(((byte)(99)))), ((int)(((byte)(196)))));
            this.Controls.Add(this.indexingIndicator);
            this.Controls.Add(this.separatorPanel);
            this.Controls.Add(this.senderPicture);
            this.Controls.Add(this.buttonNavigateAttachment);
            this.Controls.Add(this.buttonNavigateOrganization);
            this.Controls.Add(this.buttonNavigateSender);
            this.Controls.Add(this.buttonNavigateConversation);
            this.Controls.Add(this.toggleBarButton);
            this.Controls.Add(this.buttonNavigateHome);
            this.Controls.Add(this.buttonTellAFriend);
            this.Controls.Add(this.buttonSettings);
            this.Controls.Add(this.buttonAbout);
            this.Controls.Add(this.buttonFeedback);
            this.Controls.Add(this.buttonDashboard);
            this.Controls.Add(this.pictureLogo);
            this.Name = "ActionPanel";
            this.Size = new System.Drawing.Size(32, 670);
            ((System.ComponentModel.ISupportInitialize)(this.pictureLogo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.senderPicture)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.indexingIndicator)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        #region enums

		/// <summary>
		/// Chooses which of the four previews OnPreviewDelayTimerTick shows; each value is set by
		/// one hover handler.
		/// </summary>
		private enum PreviewType
		{
			Message,
			Conversation,
			Person,
			Organization
		};

		#endregion enums
	}
}
