/*
 * Lays out and drives a docked side bar control: a resizable expanded pane, a narrow action spine
 * on the right, a search bar with a drop-down search pad, a back button, an error alert strip and
 * two popup preview bars. UpdateControls is the single layout routine, and nearly every state
 * change (expand or collapse, error shown, search pad height, startup and initialization events)
 * ends in a call to it. The constructor wires events, Initialize must then attach the panels and
 * load the persisted expanded state and width, and Dispose saves that state and unwires the
 * events. Errors are collected in static text shared by all instances and announced through static
 * events that each instance subscribes to. Width is changed by dragging the left-edge separator: a
 * preview bar follows the mouse and the clamped width is applied on mouse up.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using ApplicationContext = Priberex.Merced.Outlook.Core.ApplicationContext;
using Priberex.Merced.Outlook.Core;
using Priberex.Merced.Outlook.Ui.Controls;
using Priberex.Merced.Outlook.Ui.Panels;
using Priberex.Merced.Outlook.Ui.Views;
using Priberex.Merced.Outlook.Utilities;
using Priberex.Merced.Utilities;
using PanelEx=Priberex.Merced.Outlook.Ui.Controls.PanelEx;

namespace Priberex.Merced.Outlook.Ui.Core
{
	public sealed class SideBarPanel : UserControl
	{
		#region Constants

		/// <summary>
		/// Runs once per AppDomain, before any instance exists, so the instance initializer for
		/// _expandedWidth already sees ExpandedWidthDefault. The three expanded-width values are
		/// read without a fallback argument, while the collapsed width and the theme colors pass
		/// the Default* constants below as their fallback arguments.
		/// </summary>
		static SideBarPanel()
		{
			ExpandedWidthDefault  = StyleManager.GetInt("SideBar", "ExpandedWidthDefault");
			ExpandedWidthMinimum  = StyleManager.GetInt("SideBar", "ExpandedWidthMinimum");
			ExpandedWidthMaximum  = StyleManager.GetInt("SideBar", "ExpandedWidthMaximum");
			CollapsedWidth        = StyleManager.GetInt("SideBar", "CollapsedWidth", DefaultCollapsedWidth);
			StyledBackColor       = StyleManager.GetColor("SideBar", "BackColor");

			PanelSeparatorStyledCursor   = StyleManager.GetCursor("SideBarPanelSeparator", "Cursor");
			BluePanelSeparatorColor      = StyleManager.GetColor("SideBarPanelSeparator", "BlueOutlookThemeColor", DefaultBlueSeparatorColor);
			SilverPanelSeparatorColor    = StyleManager.GetColor("SideBarPanelSeparator", "SilverOutlookThemeColor", DefaultSilverSeparatorColor);
			BlackPanelSeparatorColor     = StyleManager.GetColor("SideBarPanelSeparator", "BlackOutlookThemeColor", DefaultBlackSeparatorColor);

			BlueResizePreviewBarColor   = StyleManager.GetColor("ResizePreviewBar", "BlueOutlookThemeColor", DefaultBlueResizePreviewBarColor);
			SilverResizePreviewBarColor = StyleManager.GetColor("ResizePreviewBar", "SilverOutlookThemeColor", DefaultSilverResizePreviewBarColor);
			BlackResizePreviewBarColor  = StyleManager.GetColor("ResizePreviewBar", "BlackOutlookThemeColor", DefaultBlackResizePreviewBarColor);
		}

		#endregion
		#region Fields

		/// <summary>
		/// Used only by ReportError: entries are joined by a blank line and each one starts with a
		/// header that holds its timestamp.
		/// </summary>
		const string ExceptionSeparator = "\r\n\r\n";
		const string ExceptionHeaderFormat = "***** {0} \r\n";

		/// <summary>
		/// Joined with GetStateKeyPrefix to build state keys such as "SideBarPanel.Expanded" and
		/// "SideBarPanel.Width".
		/// </summary>
		const string ExpandedStateKey = "Expanded";
		const string WidthKey = "Width";
		const bool ExpandedStateDefault = true;

		/// <summary>
		/// Pixel layout constants used by UpdateControls and its helpers; CollapsedWidth and the
		/// spine width are further multiplied by StyleManager.HorizontalScalingFactor.
		/// </summary>
		const int PanelMargin = 4;
		const int DefaultCollapsedWidth = 38;
		const int DefaultSpineWidth = 32;
		const int SidebarPadding = 3;
		const int SearchBarOffset = 2;

		/// <summary>
		/// Fallbacks passed to StyleManager in the static constructor; static field initializers
		/// run before the static constructor body, so they are set by the time it reads them.
		/// </summary>
		static readonly Color DefaultBlueSeparatorColor   = Color.FromArgb(196, 218, 250);
		static readonly Color DefaultSilverSeparatorColor = Color.FromArgb(208, 212, 221);
		static readonly Color DefaultBlackSeparatorColor  = Color.FromArgb(83, 83  , 83);

		static readonly Color DefaultBlueResizePreviewBarColor   = Color.FromArgb(156, 178, 240);
		static readonly Color DefaultSilverResizePreviewBarColor = Color.FromArgb(168, 172, 181);
		static readonly Color DefaultBlackResizePreviewBarColor  = Color.FromArgb(43, 43 , 43);

		/// <summary>
		/// Chosen by SeparatorColor and ResizePreviewColor according to the current Outlook theme.
		/// </summary>
		static readonly Color BluePanelSeparatorColor;
		static readonly Color SilverPanelSeparatorColor;
		static readonly Color BlackPanelSeparatorColor;

		static readonly Color BlueResizePreviewBarColor;
		static readonly Color SilverResizePreviewBarColor;
		static readonly Color BlackResizePreviewBarColor;

		readonly ApplicationContext _context;
		bool _expanded = ExpandedStateDefault;
		/// <summary>
		/// Width the control takes while Expanded is true; while collapsed, the width comes from
		/// CollapsedWidth instead and this value is kept unchanged.
		/// </summary>
		int _expandedWidth = ExpandedWidthDefault;

		OutlookSideBarController _controller;

		/// <summary>
		/// Until set by CompleteInitialization, UpdateControls keeps the search bar, search button,
		/// back button and search pad hidden.
		/// </summary>
		[SuppressMessage("Microsoft.Performance", "CA1805:DoNotInitializeUnnecessarily")]
		bool _initializationComplete = false;

		/// <summary>
		/// Drag state: the width and screen X recorded on mouse down are the base for every width
		/// computed during the drag.
		/// </summary>
		bool _isResizing = false;
		int _panelWidthBeforeResizing;
		int _mousePositionBeforeResizing;
		readonly ResizePreviewBar _resizePreview = new ResizePreviewBar();

		/// <summary>
		/// The wrapped delegates are stored so that the exact same instances can be removed in
		/// UnSubscribeFromEvents.
		/// </summary>
		EventHandler _searchButtonClickHandler;
		EventHandler _backButtonClickHandler;
		EventHandler _mouseCaptureChangedHandler;
		MouseEventHandler _mouseMoveHandler;
		MouseEventHandler _mouseDownHandler;
		MouseEventHandler _mouseUpHandler;
		EventHandler _loadedHandler;
		EventHandler _newErrorHandler;
		EventHandler _dismissErrorsHandler;

		/// <summary>
		/// Static, so one ReportError or DismissErrorAlerts call reaches every SideBarPanel that
		/// has subscribed.
		/// </summary>
		static event EventHandler NewError;
		static event EventHandler DismissErrors;

		#endregion
		#region SideBarPanel

		/// <summary>
		/// InitializeComponent must run first because the following lines use the designer child
		/// controls, and the panels and popups must exist before SubscribeToEvents attaches
		/// handlers to them. ExpandedPanel and NotificationPanel are only created here; Initialize
		/// adds them to the open pane.
		/// </summary>
		public SideBarPanel(ApplicationContext context)
		{
			using (LogMethodInfoScope.Create())
			{
				_context = context;

				InitializeComponent();

				DoubleBuffered = true;
				panelSeparator.Cursor = PanelSeparatorStyledCursor;

				ExpandedPanel = new ExpandedPanel();
				NotificationPanel = new NotificationPanel();

				Preview = new PopupBar(true);
				SecondPreview = new PopupBar(false);

				SearchBar.Context = context;
				searchButton.ToolTip = Properties.Resources.SearchButtonTooltip;

				SubscribeToEvents();
				UpdateControls();
			}
		}

		#endregion
		#region Dispose

        /// <summary>
        /// SaveState runs before the popups are disposed because it calls their own SaveState.
        /// </summary>
        protected override void Dispose(bool disposing)
		{
			using (LogMethodInfoScope.Create())
			{
				if (disposing)
				{
					SaveState();

					if (components != null)
					{
						components.Dispose();
					}

					ExpandedPanel.Dispose();
					NotificationPanel.Dispose();
					Preview.Dispose();
					SecondPreview.Dispose();

					UnSubscribeFromEvents();
				}

				base.Dispose(disposing);
			}
		}

		#endregion
		#region Common

		/// <summary>
		/// Sends the given text by email to the feedback address through OutlookUtilities.
		/// </summary>
		internal static void ReportInfo(string reportText)
		{
			OutlookUtilities.SendEmail(Properties.Resources.FeedbackEmailAddress, Properties.Resources.FeedbackSubjectReport, reportText);
		}

		/// <summary>
		/// Appends a timestamped entry to the shared error text. The first call gives "*****
		/// &lt;time&gt; \r\n" followed by the text. Later calls first add a blank line, so the
		/// entries stay in the order they were reported. Subscribed panels then show their alert
		/// strip.
		/// </summary>
		public static void ReportError(string errorText)
		{
			ErrorCount++;

			string finalString = ErrorText;
			if (!string.IsNullOrEmpty(finalString))
			{
				finalString += ExceptionSeparator;
			}
			finalString += string.Format(ExceptionHeaderFormat, DateTime.Now.ToShortDateTimeString());
			finalString += errorText;

			ErrorText = finalString;

			if (NewError != null)
			{
				NewError(null, EventArgs.Empty);
			}
		}

		/// <summary>
		/// When sendEmail is true, the whole accumulated text is mailed before it is cleared. Every
		/// subscribed panel is then told to hide its alert.
		/// </summary>
		public static void DismissErrorAlerts(bool sendEmail)
		{
			if (sendEmail)
			{
				OutlookUtilities.SendEmail(Properties.Resources.FeedbackEmailAddress, Properties.Resources.FeedbackSubjectReport, ErrorText);
			}

			ErrorCount = 0;
			ErrorText = string.Empty;

			if (DismissErrors != null)
			{
				DismissErrors(null, EventArgs.Empty);
			}
		}

		#endregion
		#region Events

		/// <summary>
		/// Only called from the constructor. ViewActivated, the button clicks, separator drag,
		/// popup deactivation, search pad height, Load and the static error events are all wired
		/// here.
		/// </summary>
		void SubscribeToEvents()
		{
			using (LogMethodInfoScope.Create())
			{
				//These won't dispose properly unless they're attached to an appropriate object
				_searchButtonClickHandler  = new EventHandler(GenericUtilities.EventHandler<object, EventArgs>(SearchButtonClick).Invoke);
				_backButtonClickHandler = new EventHandler(GenericUtilities.EventHandler<object, EventArgs>(BackButtonClick).Invoke);
				_mouseCaptureChangedHandler = new EventHandler(GenericUtilities.EventHandler<object, EventArgs>(OnSeparatorMouseCaptureChanged).Invoke);
				_mouseMoveHandler = new MouseEventHandler(GenericUtilities.EventHandler<object, MouseEventArgs>(OnSeparatorMouseMove).Invoke);
				_mouseDownHandler = new MouseEventHandler(GenericUtilities.EventHandler<object, MouseEventArgs>(OnSeparatorMouseDown).Invoke);
				_mouseUpHandler = new MouseEventHandler(GenericUtilities.EventHandler<object, MouseEventArgs>(OnSeparatorMouseUp).Invoke);
				_loadedHandler = new EventHandler(GenericUtilities.EventHandler<object, EventArgs>(OnLoaded).Invoke);
				_newErrorHandler = new EventHandler(GenericUtilities.EventHandler<object, EventArgs>(OnNewError).Invoke);
				_dismissErrorsHandler = new EventHandler(GenericUtilities.EventHandler<object, EventArgs>(OnDismissErrors).Invoke);

				Context.EventDispatcher.ViewActivated += OnViewActivated;

				searchButton.Click += _searchButtonClickHandler;
				backButton.Click += _backButtonClickHandler;
				panelSeparator.MouseCaptureChanged += _mouseCaptureChangedHandler;
				panelSeparator.MouseMove += _mouseMoveHandler;
				panelSeparator.MouseDown += _mouseDownHandler;
				panelSeparator.MouseUp += _mouseUpHandler;
				Preview.Deactivate += OnPreviewDeactivate;
				SecondPreview.Deactivate += OnSecondPreviewDeactivate;
				SearchPad.HeightChanged += OnSearchPadHeightChanged;
				Load += _loadedHandler;

				NewError += _newErrorHandler;
				DismissErrors += _dismissErrorsHandler;

				// The drag handlers are attached either way, but dropping is enabled only when the
				// search pad option is on.
				SearchBar.AllowDrop = Context.OptionsManager.EnableSearchPad;
				SearchBar.DragOver += new DragEventHandler(GenericUtilities.EventHandler<object, DragEventArgs>(OnSearchDragOver).Invoke);
				SearchBar.DragDrop += new DragEventHandler(GenericUtilities.EventHandler<object, DragEventArgs>(OnSearchDragDrop).Invoke);

				SearchPad.AllowDrop = Context.OptionsManager.EnableSearchPad;
				SearchPad.DragOver += new DragEventHandler(GenericUtilities.EventHandler<object, DragEventArgs>(OnSearchDragOver).Invoke);
				SearchPad.DragDrop += new DragEventHandler(GenericUtilities.EventHandler<object, DragEventArgs>(OnSearchDragDrop).Invoke);

				// The handlers for these three events marshal their layout work through
				// UiUtilities.Invoke.
				if (Context != null)
				{
					Context.EventDispatcher.StartupComplete += OnStartupComplete;
					Context.EventDispatcher.InitializationComplete += OnInitializationComplete;
					Context.OutlookCrawler.OutlookCrawlerFinished += OnOutlookCrawlerFinished;
				}
			}
		}

		/// <summary>
		/// Acts only when the strip changes from hidden to shown, so repeated errors do not trigger
		/// a new layout. The visible strip takes its height plus a margin away from the spine and
		/// open pane.
		/// </summary>
		private void OnNewError(object sender, EventArgs e)
		{
			if (!ErrorAlertPanel.Visible)
			{
				ErrorAlertPanel.Show();
				UpdateControls();
			}
		}

		private void OnDismissErrors(object sender, EventArgs e)
		{
			if (ErrorAlertPanel.Visible)
			{
				ErrorAlertPanel.Hide();
				UpdateControls();
			}
		}

		private void OnSearchPadHeightChanged(object sender, EventArgs e)
		{
			UpdateControls();
		}

		/// <summary>
		/// The Copy effect is offered only for data the search bar accepts; for any other data the
		/// effect is left as it was.
		/// </summary>
		private void OnSearchDragOver(object sender, DragEventArgs e)
		{
			if (SearchBar.CanDrop(e.Data))
			{
				e.Effect = DragDropEffects.Copy;
			}
		}

		/// <summary>
		/// After the dropped item is searched, both popups start their hide timers.
		/// </summary>
		private void OnSearchDragDrop(object sender, DragEventArgs e)
		{
			SearchBar.SearchItem(e.Data);
			SecondPreview.StartHidePopupTimer();
			Preview.StartHidePopupTimer();
		}

		/// <summary>
		/// Mirrors SubscribeToEvents and then clears the stored delegates. It is called from
		/// Dispose.
		/// </summary>
		void UnSubscribeFromEvents()
		{
			Context.EventDispatcher.ViewActivated -= OnViewActivated;

			searchButton.Click -= _searchButtonClickHandler;
			backButton.Click -= _backButtonClickHandler;
			panelSeparator.MouseCaptureChanged -= _mouseCaptureChangedHandler;
			panelSeparator.MouseMove -= _mouseMoveHandler;
			panelSeparator.MouseDown -= _mouseDownHandler;
			panelSeparator.MouseUp -= _mouseUpHandler;
			Preview.Deactivate -= OnPreviewDeactivate;
			SecondPreview.Deactivate -= OnSecondPreviewDeactivate;
			SearchPad.HeightChanged -= OnSearchPadHeightChanged;
			Load -= _loadedHandler;

			NewError -= _newErrorHandler;
			DismissErrors -= _dismissErrorsHandler;

			if (Context != null)
			{
				Context.EventDispatcher.StartupComplete -= OnStartupComplete;
				Context.EventDispatcher.InitializationComplete -= OnInitializationComplete;
				Context.OutlookCrawler.OutlookCrawlerFinished -= OnOutlookCrawlerFinished;
			}

			SearchBar.DragOver -= new DragEventHandler(GenericUtilities.EventHandler<object, DragEventArgs>(OnSearchDragOver).Invoke);
			SearchBar.DragDrop -= new DragEventHandler(GenericUtilities.EventHandler<object, DragEventArgs>(OnSearchDragDrop).Invoke);
			SearchPad.DragOver -= new DragEventHandler(GenericUtilities.EventHandler<object, DragEventArgs>(OnSearchDragOver).Invoke);
			SearchPad.DragDrop -= new DragEventHandler(GenericUtilities.EventHandler<object, DragEventArgs>(OnSearchDragDrop).Invoke);

			_searchButtonClickHandler = null;
			_backButtonClickHandler = null;
			_mouseCaptureChangedHandler = null;
			_mouseMoveHandler = null;
			_mouseDownHandler = null;
			_mouseUpHandler = null;
			_loadedHandler = null;
			_newErrorHandler = null;
			_dismissErrorsHandler = null;
		}

		/// <summary>
		/// The first popup starts hiding only if it is the only one open and the pointer is not
		/// inside a rich tooltip.
		/// </summary>
		void OnPreviewDeactivate(object sender, EventArgs e)
		{
			if (!SecondPreview.Visible &&
				Preview.Visible &&
				!RichToolTip.InRichToolTip)
				Preview.StartHidePopupTimer();
		}

		/// <summary>
		/// Closing the second popup also starts the timer on the first one, so both popups go away
		/// together.
		/// </summary>
		void OnSecondPreviewDeactivate(object sender, EventArgs e)
		{
			if (SecondPreview.Visible &&
				!RichToolTip.InRichToolTip)
			{
				SecondPreview.StartHidePopupTimer();
				Preview.StartHidePopupTimer();
			}
		}

		/// <summary>
		/// Ignores views that belong to another controller. Most views close the search pad and
		/// clear the search state. Attachment-variant and related-message views keep the search
		/// state, and with the search pad enabled they only refresh the layout. The back button is
		/// refreshed in both cases.
		/// </summary>
		void OnViewActivated(ViewActivatedEventArgs arguments)
		{
			if (arguments.View.SideBarController == ExpandedPanel.Controller)
			{
				if (!(arguments.View is AttachmentVariantsViewPanel) && !(arguments.View is RelatedMessagesViewPanel))
				{
					if (SearchPad.Visible)
					{
						SearchPad.CloseSearchPad();
						UpdateControls();
					}
					SearchBar.ClearSearchedItem();
					SearchPad.ClearControl();
				}
				else
				{
					if (Context.OptionsManager.EnableSearchPad)
						UpdateControls();
				}

				UpdateNavigateBackButton();
			}
		}

		/// <summary>
		/// The button is enabled only when history has a previous item; that item is formatted into
		/// the tooltip.
		/// </summary>
		void UpdateNavigateBackButton()
		{
			ViewHistoryItem backItem = ExpandedPanel.Controller.History.GetPreviousHistoryItem();

			bool enabled = (backItem != null);
			string tooltip = enabled
				? string.Format(Properties.Resources.Navigate_Back_Format, backItem)
				: Properties.Resources.Navigate_Back;

			backButton.Enabled = enabled;
			backButton.ToolTip = tooltip;
		}

		void OnOutlookCrawlerFinished()
		{
			UiUtilities.Invoke(UpdateControls);
		}

		void OnStartupComplete()
		{
			UiUtilities.Invoke(UpdateControls);
		}

		void OnInitializationComplete()
		{
			CompleteInitialization();
		}

		/// <summary>
		/// The flag is set at once on the calling thread, and the child updates run through
		/// UiUtilities.Invoke. Because of that early flag, the check at the end of Initialize does
		/// not run this method a second time.
		/// </summary>
		void CompleteInitialization()
		{
			_initializationComplete = true;

			UiUtilities.Invoke(() =>
			{
				NotificationPanel.Initialize();
				UpdateControls();
			});
		}

		#endregion
		#region Initialize

		/// <summary>
		/// Call after construction. Layout is suspended while the child panels are docked into
		/// openPane. LoadState can change Expanded, and the setter lays out again, so the final
		/// UpdateControls call is what applies the loaded width.
		/// </summary>
		public void Initialize()
		{
			SuspendLayout();

			ExpandedPanel.Initialize();
			openPane.Controls.Add(ExpandedPanel);
			ExpandedPanel.Dock = DockStyle.Fill;

			NotificationPanel.Visible = false;
			openPane.Controls.Add(NotificationPanel);
			NotificationPanel.Dock = DockStyle.Bottom;

			Spine.Initialize();

			SearchBar.OverrideKeyboardHandling = true;
			SearchBar.SearchIcon = Ui.Assets.Assets.SearchIcon;

			Preview.Initialize();
			SecondPreview.Initialize();

			ResumeLayout();

			ResetSearchQuerySafe();
			LoadState();
			UpdateControls();

			//in case InitializationComplete event is triggered before Side bar is initiliazed
			if (Context.InitializationManager.InitializationComplete && !_initializationComplete)
			{
				CompleteInitialization();
			}
		}

		/// <summary>
		/// Stores the control's current Width. While collapsed this is the collapsed width, for
		/// example 38; LoadState clamps any stored value into the expanded range.
		/// </summary>
		public void SaveState()
		{
			string expandedKey = GetStateKeyPrefix() + "." + ExpandedStateKey;
			Context.StateManager.SetPropertyValue(expandedKey, Expanded);

			string widthKey = GetStateKeyPrefix() + "." + WidthKey;
			Context.StateManager.SetPropertyValue(widthKey, Width);

			Preview.SaveState();
			SecondPreview.SaveState();
		}

		/// <summary>
		/// Expanded is applied first. Its setter relays out only if the value actually changes, and
		/// the clamped width is applied only by the closing UpdateControls call.
		/// </summary>
		public void LoadState()
		{
			string expandedKey = GetStateKeyPrefix() + "." + ExpandedStateKey;
			bool newExpanded = Context.StateManager.GetPropertyValueAsBool(expandedKey, ExpandedStateDefault);
			Expanded = newExpanded;

			string widthKey = GetStateKeyPrefix() + "." + WidthKey;
			int suggestedWidth = Context.StateManager.GetPropertyValueAsInt(widthKey, ExpandedWidthDefault);
			int newWidth = CalculateNewWidth(suggestedWidth);
			_expandedWidth = newWidth;

			UpdateControls();
		}

		/// <summary>
		/// The class is sealed, so the prefix is always "SideBarPanel".
		/// </summary>
		string GetStateKeyPrefix()
		{
			string typeName = GetType().Name;
			string result = typeName;

			return result;
		}

		#endregion
		#region Properties

		private Priberex.Merced.Outlook.Core.ApplicationContext Context
		{
			get { return _context; }
		}

		static Color StyledBackColor
		{
			get;
			set;
		}

		static Cursor PanelSeparatorStyledCursor
		{
			get;
			set;
		}

		static int ErrorCount
		{
			get;
			set;
		}

		static string ErrorText
		{
			get;
			set;
		}

		public ExpandedPanel ExpandedPanel
		{
			get;
			private set;
		}

		public NotificationPanel NotificationPanel
		{
			get;
			private set;
		}

		public PopupBar Preview
		{
			get;
			private set;
		}

		public PopupBar SecondPreview
		{
			get;
			private set;
		}

		/// <summary>
		/// Returns the second popup while it is visible, otherwise the first.
		/// </summary>
		public PopupBar PopupBar
		{
			get
			{
				if (!SecondPreview.Visible)
					return Preview;

				return SecondPreview;
			}
		}

		/// <summary>
		/// Compares a screen point with this control's left screen edge. With the control at X
		/// 1000, a point at 1000 or more returns Preview and a point at 990 returns SecondPreview.
		/// </summary>
		public PopupBar GetPreview(Point location)
		{
			Point myLocation = PointToScreen(new Point(0, 0));
			if (location.X >= myLocation.X)
				return Preview;

			return SecondPreview;
		}

		public ActionPanel Spine
		{
			get { return spine; }
		}

		public SearchBar SearchBar
		{
			get { return searchBar; }
		}

		/// <summary>
		/// Setting the same value does nothing. Collapsing closes the search pad after the new
		/// layout has been applied.
		/// </summary>
		public bool Expanded
		{
			get
			{
				return _expanded;
			}
			set
			{
				if (_expanded == value)
					return;

				_expanded = value;
				UpdateControls();

				if (!value)
				{
					SearchPad.CloseSearchPad();
				}
			}
		}

		public int ExpandedWidth
		{
			get { return _expandedWidth; }
		}

		/// <summary>
		/// Hands the controller to every child that needs one. NotificationPanel.Inspector is set
		/// to true for inspector controllers and is never set back to false here.
		/// </summary>
		public OutlookSideBarController Controller
		{
			get { return _controller; }
			set
			{
				_controller = value;

				Preview.Controller = value;
				SecondPreview.Controller = value;
				Spine.Controller = value;
				SearchBar.Controller = value;
				SearchPad.SideBarController = value;

				ExpandedPanel.Controller = value;

				if (value is OutlookInspectorUiController)
				{
					NotificationPanel.Inspector = true;
				}
			}
		}

		#endregion
		#region UI

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			Invalidate();
		}

		/// <summary>
		/// Runs on Load because it needs Controller's window handle, so Controller must be set
		/// before the control loads.
		/// </summary>
		void OnLoaded(object sender, EventArgs e)
		{
			BackColor = StyledBackColor;

			RichToolTip errorAlertToolTip = ErrorAlertToolTip.CreateRichTooltip(Context, Controller.GetWindowHandle());
			ErrorAlertPanel.RichToolTip = errorAlertToolTip;
		}

		/// <summary>
		/// Sets the width, then the vertical layout. Collapsed width example: 38 × a scaling factor
		/// of 1.25 = 47.5, truncated to 47. Once initialized, with the search bar bottom at 30 and
		/// a pad height of 7, aboveSearchHeight is 30 + 4 + 7 = 41, belowSearchLine is 45 and, in a
		/// 479-pixel control, belowSearchHeight is 434; a visible 46-pixel alert strip cuts this to
		/// 384.
		/// </summary>
		void UpdateControls()
		{
			SuspendLayout();

			TraceEx.WriteLine("SideBarPanel.UpdateControls()");
			Size panelSize = Size;

			// UpdateSearchControls may hide the search bar again just after, so this line alone
			// does not decide its visibility.
			SearchBar.Visible = _initializationComplete;

			if (Expanded)
			{
				panelSize.Width = _expandedWidth;
				openPane.Visible = true;
				panelSeparator.Visible = true;
				backButton.Visible = (MercedAddIn.Context != null && _initializationComplete);
			}
			else
			{
				panelSize.Width = (int)(CollapsedWidth * StyleManager.HorizontalScalingFactor);
				searchButton.Visible = (MercedAddIn.Context != null && _initializationComplete);
				openPane.Hide();
				panelSeparator.Hide();
				backButton.Hide();
			}
			Size = panelSize;

			int aboveSearchHeight;
			if(MercedAddIn.Context == null || !_initializationComplete)
				aboveSearchHeight = PanelMargin;
			else
				aboveSearchHeight = SearchBar.Bottom + PanelMargin + SearchPad.Height;

			int belowSearchLine = aboveSearchHeight + PanelMargin;
			int belowSearchHeight = Height - belowSearchLine;

			if (ErrorAlertPanel.Visible)
				belowSearchHeight -= ErrorAlertPanel.Height + PanelMargin;

			UpdateTopLocations();
			// aboveSearchHeight is passed as the top edge of the spine and the open pane, while
			// their height is taken from belowSearchLine.
			UpdateBottomLocations(aboveSearchHeight, belowSearchHeight);

			ExpandedPanel.UpdateControls();
			ExpandedPanel.Invalidate();
			ExpandedPanel.Update();

			NotificationPanel.Invalidate();
			NotificationPanel.Update();

			Invalidate();
			Update();
			ResumeLayout();
		}

		/// <summary>
		/// The search pad is placed from the back button's current bounds, which are recomputed
		/// only at the end of this method.
		/// </summary>
		private void UpdateTopLocations()
		{
			UpdateSearchControls();

			SearchPad.Visible = Context.OptionsManager.EnableSearchPad && Expanded && _initializationComplete;
			if (SearchPad.Visible && Expanded)
			{
				SearchPad.Location = new Point(backButton.Left, backButton.Bottom);
				SearchPad.Width = searchBar.Right - backButton.Left;
			}

			backButton.Left = panelSeparator.Width + SidebarPadding;
			backButton.Top = SearchBar.Top;
			backButton.Height = SearchBar.Height;
		}

		/// <summary>
		/// Spine width is the scaled collapsed width minus 6, right-aligned with a 3-pixel gap: for
		/// a width of 38 the spine is 32 wide at Width - 35. With Width 247 and a 4-pixel
		/// separator, the open pane starts at 7 and is 247 - 7 - 32 - 6 = 202 wide. The alert strip
		/// spans from the pane to the spine's right edge, or just the spine when collapsed.
		/// </summary>
		private void UpdateBottomLocations(int belowSearchLine, int belowSearchHeight)
		{
			// location and size the spine
			Spine.CollapsedMode = !Expanded;
			Spine.Width = (int)(CollapsedWidth * StyleManager.HorizontalScalingFactor) - SidebarPadding * 2;
			Spine.Height = belowSearchHeight;
			Spine.Location = new Point(Width - Spine.Width - SidebarPadding, belowSearchLine);
			Spine.Show();
			Spine.Refresh();

			// location and size the open pane
			openPane.Left = panelSeparator.Width + SidebarPadding;
			openPane.Top = belowSearchLine;
			openPane.Height = belowSearchHeight;
			openPane.Width = Expanded ? Width - openPane.Location.X - Spine.Width - SidebarPadding * 2 : openPane.Width;
			openPane.Invalidate();
			openPane.Update();

			// location the error alert panel
			ErrorAlertPanel.Top = openPane.Bottom + PanelMargin;
			ErrorAlertPanel.Left = Expanded ? openPane.Left : Spine.Left;
			ErrorAlertPanel.Width = (Expanded) ? Spine.Right - openPane.Left : spine.Right - Spine.Left;
			ErrorAlertPanel.SetExpandedState(Expanded);
		}

		/// <summary>
		/// The search button appears only when the panel is collapsed and the search bar only when
		/// it is expanded, and both need the add-in context and completed initialization. While the
		/// pad is open the bar switches to its "SearchControlNoBottom" style, and it fills the
		/// width from 2 pixels right of the back button to 3 pixels from the right edge.
		/// </summary>
		void UpdateSearchControls()
		{
			// hide/show the search button
			if (Expanded || MercedAddIn.Context == null || !_initializationComplete)
			{
				searchButton.Hide();
			}
			else
			{
				searchButton.Left = Spine.Left;
				searchButton.Width = Spine.Width;
				searchButton.Height = SearchBar.Height;
				searchButton.Top = SearchBar.Top;
				searchButton.Show();
			}

			// hide/show the search panel
			if (!Expanded || MercedAddIn.Context == null || !_initializationComplete)
			{
				SearchBar.Hide();
			}
			else
			{
				if (SearchPad.Open)
					SearchBar.StyleName = "SearchControlNoBottom";
				else
					SearchBar.StyleName = "SearchControl";
				searchBar.Left = backButton.Right + SearchBarOffset;
				SearchBar.Width = Width - (SearchBar.Left + SidebarPadding);
				SearchBar.Show();
			}
		}

		public void ResetSearchQuerySafe()
		{
			// if the side bar is in search view, cleaning
			// up the search query will cause a tab switch
			// that cannot be undone, so in this case
			// do not clean up the search input
			if (ExpandedPanel.ActiveView != ExpandedPanel.SearchView)
			{
				SearchBar.ResetSearchQuery();
			}
		}

		#endregion
		#region EventHandling

		void BackButtonClick(object sender, EventArgs e)
		{
			ExpandedPanel.Controller.NavigateBack(PrepareViewArguments(true));
		}

		/// <summary>
		/// Marks the navigation as manual and backwards, with this panel as the source.
		/// </summary>
		ViewActivatedEventArgs PrepareViewArguments(bool backwards)
		{
			ViewActivatedEventArgs arguments = new ViewActivatedEventArgs
				{
					Source = this,
					SourceType = EventSourceType.ActionClick,
					ActivatedManually = true,
					Backwards = backwards,
				};

			return arguments;
		}

		/// <summary>
		/// Clicks the spine's toggle button, then puts focus in the search bar.
		/// </summary>
		void SearchButtonClick(object sender, EventArgs e)
		{
			Spine.ToggleBarButton.PerformClick();
			SearchBar.Focus();
		}

		public void ClearSearchView()
		{
			ExpandedPanel.SearchView.ClearControl(true);
		}

		#endregion
		#region Painting

		/// <summary>
		/// The separator colour is taken again on every paint, so a theme change shows at the next
		/// repaint.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

			panelSeparator.BackColor = SeparatorColor;
		}

		/// <summary>
		/// Any theme other than Blue, Silver or Black uses the blue colour.
		/// </summary>
		static Color SeparatorColor
		{
			get
			{
				switch (OutlookThemes.CurrentTheme)
				{
					case OutlookTheme.Blue:
						return BluePanelSeparatorColor;
					case OutlookTheme.Silver:
						return SilverPanelSeparatorColor;
					case OutlookTheme.Black:
						return BlackPanelSeparatorColor;
					default:
						return BluePanelSeparatorColor;
				}
			}
		}

		#endregion
		#region Search

		public SearchPad SearchPad
		{
			get { return searchPad; }
		}

		#endregion
		#region AlertError

		public ErrorAlertPanel ErrorAlertPanel
		{
			get { return errorAlertPanel; }
		}

		#endregion
		#region Size

		public static int ExpandedWidthDefault
		{
			get;
			private set;
		}

		public static int ExpandedWidthMinimum
		{
			get;
			private set;
		}

		public static int ExpandedWidthMaximum
		{
			get;
			private set;
		}

		public static int CollapsedWidth
		{
			get;
			private set;
		}

		public static int PanelSeparatorColorDelta
		{
			get;
			private set;
		}

		/// <summary>
		/// Separator coordinates are converted to screen coordinates, so the drag keeps working
		/// after the separator itself moves.
		/// </summary>
		void OnSeparatorMouseDown(object sender, MouseEventArgs e)
		{
			Point screenLocation = panelSeparator.PointToScreen(e.Location);
			StartResizing(screenLocation.X);
		}

		/// <summary>
		/// The event carries the width from before the drag and the committed width; if clamping
		/// left the width unchanged, the two are equal.
		/// </summary>
		void OnSeparatorMouseUp(object sender, MouseEventArgs e)
		{
			if (_isResizing)
			{
				Point screenLocation = panelSeparator.PointToScreen(e.Location);
				FinishResizing(screenLocation.X);

				SideBarPanelResizedEventArgs resizeArgs = new SideBarPanelResizedEventArgs();
				resizeArgs.OldWidth = _panelWidthBeforeResizing;
				resizeArgs.NewWidth = _expandedWidth;
				Context.EventDispatcher.NotifySideBarPanelResized(resizeArgs);
			}
		}

		void OnSeparatorMouseMove(object sender, MouseEventArgs e)
		{
			if (_isResizing)
			{
				Point screenLocation = panelSeparator.PointToScreen(e.Location);
				ContinueResizing(screenLocation.X);
			}
		}

		/// <summary>
		/// Losing mouse capture ends the drag state without applying a new width.
		/// </summary>
		void OnSeparatorMouseCaptureChanged(object sender, EventArgs e)
		{
			_isResizing = false;
		}

		/// <summary>
		/// Applies the width only when it differs from the current one, then lets the search pad
		/// adjust its height and repaints the control and all its children.
		/// </summary>
		void ResizeWidth(int mousePositionX)
		{
			if (_isResizing)
			{
				int newWidth = CalculateWidthFromMousePosition(mousePositionX);
				if (newWidth != Width)
				{
					Width = newWidth;
					_expandedWidth = Width;
					SearchPad.AdjustHeight();

					Invalidate(true);
					Update();
				}
			}
		}

		void StartResizing(int positionX)
		{
			_isResizing = true;
			_panelWidthBeforeResizing = Width;
			_mousePositionBeforeResizing = positionX;
			panelSeparator.Capture = true;

			ShowResizePreview(positionX);
		}

		/// <summary>
		/// During the drag only the preview bar moves; the real width changes in FinishResizing.
		/// </summary>
		void ContinueResizing(int positionX)
		{
			if (_isResizing)
			{
				MoveResizePreview(positionX);
			}
		}

		void FinishResizing(int positionX)
		{
			if (_isResizing)
			{
				HideResizePreview();
				ResizeWidth(positionX);
				panelSeparator.Capture = false;
				_isResizing = false;
			}
		}

		void CancelResizing()
		{
			HideResizePreview();
			Capture = false;
			_isResizing = false;
		}

		/// <summary>
		/// The preview bar gets the separator's screen position and size and the theme colour.
		/// </summary>
		void ShowResizePreview(int positionX)
		{
			Point myScreenLocation = panelSeparator.PointToScreen(new Point(0, 0));
			Size mySize = panelSeparator.Size;

			_resizePreview.BackColor = ResizePreviewColor;
			_resizePreview.Location = myScreenLocation;
			_resizePreview.Show();
			_resizePreview.Size = mySize;
			_resizePreview.Invalidate();
			_resizePreview.Update();
		}

		void HideResizePreview()
		{
			_resizePreview.Hide();
		}

		/// <summary>
		/// Moves the preview left by as much as the width would grow. With Width 250 and a new
		/// width of 290 the difference is -40, so the bar moves 40 pixels left, and it stops moving
		/// once clamping is reached.
		/// </summary>
		void MoveResizePreview(int mousePositionX)
		{
			Point myScreenLocation = panelSeparator.PointToScreen(new Point(0, 0));
			int newWidth = CalculateWidthFromMousePosition(mousePositionX);
			int differenceWidth = Width - newWidth;

			myScreenLocation.X += differenceWidth;
			_resizePreview.Location = myScreenLocation;
		}

		/// <summary>
		/// The separator sits on the left edge, so moving the mouse left widens the panel. Starting
		/// at width 250 and X 800, a mouse at X 760 suggests 290, which is then clamped.
		/// </summary>
		int CalculateWidthFromMousePosition(int mousePositionX)
		{
			int mouseDifference = _mousePositionBeforeResizing - mousePositionX;
			int suggestedWidth = _panelWidthBeforeResizing + mouseDifference;
			int newWidth = CalculateNewWidth(suggestedWidth);
			return newWidth;
		}

		/// <summary>
		/// Caps at the maximum first and raises to the minimum last, so the minimum wins if the
		/// styled minimum exceeds the maximum.
		/// </summary>
		int CalculateNewWidth(int suggestedWidth)
		{
			int newWidth = suggestedWidth;
			newWidth = Math.Min(newWidth, ExpandedWidthMaximum);
			newWidth = Math.Max(newWidth, ExpandedWidthMinimum);
			return newWidth;
		}

		/// <summary>
		/// Uses the same theme mapping as SeparatorColor, with blue for unknown themes.
		/// </summary>
		Color ResizePreviewColor
		{
			get
			{
				switch (OutlookThemes.CurrentTheme)
				{
					case OutlookTheme.Blue:
						return BlueResizePreviewBarColor;
					case OutlookTheme.Silver:
						return SilverResizePreviewBarColor;
					case OutlookTheme.Black:
						return BlackResizePreviewBarColor;
					default:
						return BlueResizePreviewBarColor;
				}
			}
		}

		#endregion
		#region Component Designer generated code

		/// <summary>
		/// Designer child controls; their designer positions and sizes are only starting values,
		/// and UpdateControls overwrites most of them.
		/// </summary>
		IContainer components = null;
		PanelEx openPane;
		PanelEx panelSeparator;
		SearchBar searchBar;
		ActionPanel spine;
		ButtonEx backButton;
		ButtonEx searchButton;
		SearchPad searchPad;
		ErrorAlertPanel errorAlertPanel;

		/// <summary>
		/// Builds the children with designer defaults. Controls added earlier sit higher in the
		/// z-order, so the error alert strip is on top and the open pane is at the bottom.
		/// </summary>
		void InitializeComponent()
		{
			this.errorAlertPanel = new ErrorAlertPanel();
			this.openPane = new PanelEx();
			this.panelSeparator = new PanelEx();
			this.searchBar = new SearchBar();
			this.searchButton = new ButtonEx();
			this.backButton = new ButtonEx();
			this.spine = new ActionPanel();
			this.searchPad = new SearchPad();
			this.SuspendLayout();
			// 
			// errorAlertPanel
			// 
			this.errorAlertPanel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.errorAlertPanel.BackColor = Color.FromArgb(216, 216, 0);
			this.errorAlertPanel.BackColorBegin = Color.Empty;
			this.errorAlertPanel.BackColorEnd = Color.Empty;
			this.errorAlertPanel.BaseColor = Color.Empty;
			this.errorAlertPanel.BorderColor = Color.Empty;
			this.errorAlertPanel.BorderCorner = RectangleCorner.All;
			this.errorAlertPanel.BorderSide = RectangleSide.All;
			this.errorAlertPanel.BorderWidth = 0;
			this.errorAlertPanel.CornerRadius = 0;
			this.errorAlertPanel.CornerRadiusLeftBottom = 0;
			this.errorAlertPanel.CornerRadiusLeftTop = 0;
			this.errorAlertPanel.CornerRadiusRightBottom = 0;
			this.errorAlertPanel.CornerRadiusRightTop = 0;
			this.errorAlertPanel.EnableGradient = false;
			this.errorAlertPanel.EnableTextHighlighting = true;
			this.errorAlertPanel.GradientMode = LinearGradientMode.Vertical;
			this.errorAlertPanel.Location = new Point(3, 430);
			this.errorAlertPanel.Name = "errorAlertPanel";
			this.errorAlertPanel.Size = new Size(240, 46);
			this.errorAlertPanel.StyleName = null;
			this.errorAlertPanel.TabIndex = 7;
			this.errorAlertPanel.TextToHighlight = null;
			this.errorAlertPanel.Visible = false;
			// 
			// openPane
			// 
			this.openPane.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.openPane.BackColor = Color.Transparent;
			this.openPane.BackColorBegin = Color.Empty;
			this.openPane.BackColorEnd = Color.Empty;
			this.openPane.BaseColor = Color.Empty;
			this.openPane.BorderColor = Color.Empty;
			this.openPane.BorderCorner = RectangleCorner.All;
			this.openPane.BorderSide = RectangleSide.All;
			this.openPane.BorderWidth = 0;
			this.openPane.CornerRadius = 0;
			this.openPane.CornerRadiusLeftBottom = 0;
			this.openPane.CornerRadiusLeftTop = 0;
			this.openPane.CornerRadiusRightBottom = 0;
			this.openPane.CornerRadiusRightTop = 0;
			this.openPane.EnableGradient = false;
			this.openPane.GradientMode = LinearGradientMode.Vertical;
			this.openPane.Location = new Point(3, 37);
			this.openPane.Name = "openPane";
			this.openPane.Size = new Size(204, 394);
			this.openPane.StyleName = null;
			this.openPane.TabIndex = 0;
			// 
			// panelSeparator
			// 
			this.panelSeparator.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
			this.panelSeparator.BackColor = Color.Transparent;
			this.panelSeparator.BackColorBegin = Color.Empty;
			this.panelSeparator.BackColorEnd = Color.Empty;
			this.panelSeparator.BaseColor = Color.Empty;
			this.panelSeparator.BorderColor = Color.Empty;
			this.panelSeparator.BorderCorner = RectangleCorner.All;
			this.panelSeparator.BorderSide = RectangleSide.All;
			this.panelSeparator.BorderWidth = 0;
			this.panelSeparator.CornerRadius = 0;
			this.panelSeparator.CornerRadiusLeftBottom = 0;
			this.panelSeparator.CornerRadiusLeftTop = 0;
			this.panelSeparator.CornerRadiusRightBottom = 0;
			this.panelSeparator.CornerRadiusRightTop = 0;
			this.panelSeparator.Cursor = Cursors.SizeWE;
			this.panelSeparator.EnableGradient = false;
			this.panelSeparator.GradientMode = LinearGradientMode.Vertical;
			this.panelSeparator.Location = new Point(0, 0);
			this.panelSeparator.Name = "panelSeparator";
			this.panelSeparator.Size = new Size(4, 479);
			this.panelSeparator.StyleName = null;
			this.panelSeparator.TabIndex = 0;
			// 
			// searchBar
			// 
			this.searchBar.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.searchBar.BackColor = Color.FromArgb(255, 255, 255);
			this.searchBar.BackColorBegin = Color.FromArgb(172, 229, 0);
			this.searchBar.BackColorEnd = Color.FromArgb(109, 176, 0);
			this.searchBar.BaseColor = Color.FromArgb(51, 51, 51);
			this.searchBar.BorderColor = Color.FromArgb(93, 146, 8);
			this.searchBar.BorderCorner = RectangleCorner.All;
			this.searchBar.BorderSide = RectangleSide.All;
			this.searchBar.BorderWidth = 1;
			this.searchBar.Controller = null;
			this.searchBar.CornerRadius = 0;
			this.searchBar.CornerRadiusLeftBottom = 0;
			this.searchBar.CornerRadiusLeftTop = 0;
			this.searchBar.CornerRadiusRightBottom = 3;
			this.searchBar.CornerRadiusRightTop = 3;
			this.searchBar.EnableGradient = true;
			this.searchBar.Font = Ui.Assets.Assets.DefaultFont;
			this.searchBar.GradientMode = LinearGradientMode.Vertical;
			this.searchBar.Hint = Properties.Resources.SearchHint;
			this.searchBar.Location = new Point(DefaultSpineWidth, 3);
			this.searchBar.Name = "searchBar";
			this.searchBar.OverrideKeyboardHandling = false;
			this.searchBar.SearchIcon = Ui.Assets.Assets.SearchIcon;
			this.searchBar.SearchText = "";
			this.searchBar.Size = new Size(208, 27);
			this.searchBar.StyleName = "SearchControl";
			this.searchBar.TabIndex = 3;
			// 
			// searchButton
			// 
			this.searchButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			((Control)this.searchButton).BackColor = SystemColors.Control;
			this.searchButton.BackColorBegin = Color.FromArgb(172, 229, 0);
			this.searchButton.BackColorEnd = Color.FromArgb(109, 176, 0);
			this.searchButton.BaseColor = Color.FromArgb(51, 51, 51);
			this.searchButton.BorderColor = Color.FromArgb(93, 146, 8);
			this.searchButton.BorderWidth = 1;
			this.searchButton.CornerRadius = 3;
			this.searchButton.Cursor = Cursors.Hand;
			this.searchButton.Data = null;
			this.searchButton.DisplayName = null;
			this.searchButton.EnableGradient = true;
			this.searchButton.FlatAppearance.BorderColor = Color.FromArgb(171, 217, 233);
			this.searchButton.FlatStyle = FlatStyle.Flat;
			this.searchButton.GradientMode = LinearGradientMode.Vertical;
			this.searchButton.HoveredBorderColor = Color.White;
			this.searchButton.HoveredBorderWidth = 1;
			this.searchButton.Image = Ui.Assets.Assets.SearchIcon;
			this.searchButton.Location = new Point(212, 3);
			this.searchButton.Margin = new Padding(0);
			this.searchButton.Name = "searchButton";
			this.searchButton.RichToolTip = null;
			this.searchButton.Selected = false;
			this.searchButton.Size = new Size(30, 30);
			this.searchButton.StyleName = "SearchButton";
			this.searchButton.TabIndex = 5;
			this.searchButton.TabStop = false;
			this.searchButton.ToolTip = null;
			this.searchButton.UseVisualStyleBackColor = false;
			// 
			// backButton
			// 
			((Control)this.backButton).BackColor = SystemColors.Control;
			this.backButton.BackColorBegin = Color.FromArgb(172, 229, 0);
			this.backButton.BackColorEnd = Color.FromArgb(109, 176, 0);
			this.backButton.BaseColor = Color.FromArgb(51, 51, 51);
			this.backButton.BorderColor = Color.FromArgb(93, 146, 8);
			this.backButton.BorderWidth = 1;
			this.backButton.CornerRadius = 0;
			this.backButton.Cursor = Cursors.Hand;
			this.backButton.Data = null;
			this.backButton.DisplayName = null;
			this.backButton.EnableGradient = true;
			this.backButton.FlatAppearance.BorderColor = Color.FromArgb(171, 217, 233);
			this.backButton.FlatStyle = FlatStyle.Flat;
			this.backButton.GradientMode = LinearGradientMode.Vertical;
			this.backButton.HoveredBorderColor = Color.White;
			this.backButton.HoveredBorderWidth = 1;
			this.backButton.Image = Ui.Assets.Assets.NavigateBack;
			this.backButton.Location = new Point(3, 3);
			this.backButton.Margin = new Padding(0);
			this.backButton.Name = "backButton";
			this.backButton.RichToolTip = null;
			this.backButton.Selected = false;
			this.backButton.Size = new Size(30, 30);
			this.backButton.StyleName = "BackButton";
			this.backButton.TabIndex = 4;
			this.backButton.TabStop = false;
			this.backButton.ToolTip = null;
			this.backButton.UseVisualStyleBackColor = false;
			// 
			// spine
			// 
			this.spine.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
			this.spine.BackColor = Color.FromArgb(0, 111, 199);
			this.spine.BackColorBegin = Color.FromArgb(0, 111, 199);
			this.spine.BackColorEnd = Color.FromArgb(0, 82, 169);
			this.spine.BaseColor = Color.Empty;
			this.spine.BorderColor = Color.FromArgb(157, 184, 229);
			this.spine.BorderCorner = RectangleCorner.All;
			this.spine.BorderSide = RectangleSide.All;
			this.spine.BorderWidth = 1;
			this.spine.CollapsedMode = true;
			this.spine.Controller = null;
			this.spine.CornerRadius = 3;
			this.spine.CornerRadiusLeftBottom = 0;
			this.spine.CornerRadiusLeftTop = 0;
			this.spine.CornerRadiusRightBottom = 0;
			this.spine.CornerRadiusRightTop = 0;
			this.spine.DisplayName = "Action Panel";
			this.spine.EnableGradient = true;
			this.spine.GradientMode = LinearGradientMode.Horizontal;
			this.spine.Location = new Point(211, 37);
			this.spine.Name = "spine";
			this.spine.Size = new Size(DefaultSpineWidth, 394);
			this.spine.StyleName = "ActionPanel";
			this.spine.TabIndex = 0;
			// 
			// searchPad
			// 
			this.searchPad.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.searchPad.BackColor = Color.Transparent;
			this.searchPad.CurrentItem = null;
			this.searchPad.InitiatingItem = null;
			this.searchPad.Location = new Point(3, 30);
			this.searchPad.Name = "searchPad";
			this.searchPad.Size = new Size(240, 7);
			this.searchPad.StyleName = "SearchPad";
			this.searchPad.TabIndex = 6;
			this.searchPad.Visible = false;
			// 
			// SideBarPanel
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.errorAlertPanel);
			this.Controls.Add(this.searchPad);
			this.Controls.Add(this.searchBar);
			this.Controls.Add(this.searchButton);
			this.Controls.Add(this.backButton);
			this.Controls.Add(this.spine);
			this.Controls.Add(this.panelSeparator);
			this.Controls.Add(this.openPane);
			this.Name = "SideBarPanel";
			this.Size = new Size(247, 479);
			this.ResumeLayout(false);
		}

		#endregion
	}
}
