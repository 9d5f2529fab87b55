/*
 * Shows a borderless popup form with one preview panel at a time beside an item, drawn as a box
 * whose right edge carries an arrow pointing at that item. The constructor creates the panels, and
 * Initialize must then add them, hidden and docked into the content pane, and load their saved
 * state; Dispose saves that state and disposes them. SetActiveView shows one panel and sizes the
 * form to that panel's desired size plus fixed margins. ShowItemPreview places the form left of
 * the item, centred on it and clamped to the primary screen. After each layout, _needUpdate makes
 * the next paint rebuild the window Region, and the hide timer closes the popup after 100 ms.
 */
#region using statements

using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using ApplicationContext = Priberex.Merced.Outlook.Core.ApplicationContext;
using System.Drawing;
using System.Drawing.Drawing2D;
using Priberex.Merced.Outlook.Core;
using Priberex.Merced.Outlook.Model;
using Priberex.Merced.Outlook.Utilities;
using Priberex.Merced.Outlook.Ui.Controls;
using Priberex.Merced.Outlook.Ui.Views;
using Priberex.Merced.Utilities;

#endregion

namespace Priberex.Merced.Outlook.Ui.Core
{
	public class PopupBar : Form
	{
		/// <summary>
		/// Value stored per panel in _viewHash; it records the panel's size at the moment it was
		/// added.
		/// </summary>
		private class ViewInfo
		{
			public Size ViewSize;
		}

		private const int PreviewBarVerticalMargin = 20;                       // The number of pixels between the preview bar and the top and bottom of the work area.
		private const int PreviewBarHorizontalOffset = -5;                     // The number of pixels between the pointer of the preview bar and the right edge of the current item.
		private const int POINTER_SIZE = 10;                                   // Size of the pointer
		private const int HidePopupTimerInterval = 100;                        // Time interval to wait until close the preview pane
		private System.ComponentModel.IContainer components;
		private ViewHeaderPanel panelViewHeader;
		private Controls.PanelEx viewCanvas;
		private Controls.PanelEx contentPane;
		/// <summary>
		/// Set after every layout change so the next Paint rebuilds the window Region from the
		/// current shape; OnPaintHandler clears it.
		/// </summary>
		private bool _needUpdate = true;
		private readonly Timer _hidePopupTimer = new Timer();
		private readonly Hashtable _viewHash = new Hashtable();
		private readonly List<PreviewPanel> _views = new List<PreviewPanel>();
		private OutlookSideBarController _controller;
		private ViewPanel _activeView;
		private readonly int _horizontalMargin;
		private readonly int _verticalMargin;
		/// <summary>
		/// Guards against re-entry, because setting the form Size resizes the docked panels, whose
		/// SizeChanged events would call UpdateViewSize again.
		/// </summary>
		private bool _changingViewSize;
		private string _currentPreviewItemId;
		private Point _currentItemLocation;
		private readonly PreviewHeaderPanelController _headerController;

		protected override void Dispose(bool disposing)
		{
			if(disposing && (components != null))
			{
				components.Dispose();
			}

			// SaveState runs before the panels are disposed so each one can still persist its
			// state.
			if(disposing)
			{
				SaveState();

				foreach(PreviewPanel view in _views)
				{
					view.Dispose();
				}
				_views.Clear();
				_viewHash.Clear();

				_headerController.Dispose();

				_controller = null;
				_activeView = null;
			}

			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			viewCanvas = new Controls.PanelEx();
			contentPane = new Controls.PanelEx();
			panelViewHeader = new ViewHeaderPanel();
			viewCanvas.SuspendLayout();
			SuspendLayout();
			// 
			// viewCanvas
			// 
			viewCanvas.BackColor = Color.FromArgb(238, 238, 238);
			viewCanvas.BackColorBegin = Color.Empty;
			viewCanvas.BackColorEnd = Color.Empty;
			viewCanvas.BaseColor = Color.FromArgb(105, 105, 105);
			viewCanvas.BorderColor = Color.Empty;
			viewCanvas.BorderWidth = 1;
			viewCanvas.Controls.Add(contentPane);
			viewCanvas.CornerRadius = 0;
			viewCanvas.CornerRadiusLeftBottom = 3;
			viewCanvas.CornerRadiusLeftTop = 0;
			viewCanvas.CornerRadiusRightBottom = 3;
			viewCanvas.CornerRadiusRightTop = 0;
			viewCanvas.Dock = DockStyle.Fill;
			viewCanvas.EnableGradient = false;
			viewCanvas.GradientMode = LinearGradientMode.Vertical;
			viewCanvas.Location = new Point(8, 38);
			viewCanvas.Name = "viewCanvas";
			viewCanvas.Padding = new Padding(5, 0, 5, 4);
			viewCanvas.Size = new Size(294, 244);
			viewCanvas.StyleName = "PreviewCanvas";
			viewCanvas.TabIndex = 16;
			// 
			// contentPane
			// 
			contentPane.Dock = DockStyle.Fill;
			contentPane.Location = new Point(5, 0);
			contentPane.Name = "contentPane";
			contentPane.Size = new Size(284, 240);
			contentPane.StyleName = "ContentPane";
			contentPane.TabIndex = 20;
			// 
			// panelViewHeader
			// 
			panelViewHeader.BackColor = Color.FromArgb(217, 196, 228);
			panelViewHeader.BackColorBegin = Color.FromArgb(0, 158, 229);
			panelViewHeader.BackColorEnd = Color.FromArgb(0, 97, 176);
			panelViewHeader.BaseColor = Color.FromArgb(105, 105, 105);
			panelViewHeader.BorderColor = Color.FromArgb(255, 255, 255);
			panelViewHeader.BorderWidth = 1;
			panelViewHeader.CornerRadius = 0;
			panelViewHeader.CornerRadiusLeftBottom = 0;
			panelViewHeader.CornerRadiusLeftTop = 3;
			panelViewHeader.CornerRadiusRightBottom = 0;
			panelViewHeader.CornerRadiusRightTop = 3;
			panelViewHeader.Dock = DockStyle.Top;
			panelViewHeader.EnableGradient = true;
			panelViewHeader.GradientMode = LinearGradientMode.Vertical;
			panelViewHeader.Icon = null;
			panelViewHeader.Location = new Point(8, 8);
			panelViewHeader.Margin = new Padding(0);
			panelViewHeader.Name = "panelViewHeader";
			panelViewHeader.Size = new Size(294, 30);
			panelViewHeader.StyleName = "PreviewHeader";
			panelViewHeader.TabIndex = 14;
			panelViewHeader.Title = "View Name";
			// 
			// PopupBar
			// 
			AutoScaleDimensions = new SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			ClientSize = new Size(320, 291);
			ControlBox = false;
			Controls.Add(viewCanvas);
			Controls.Add(panelViewHeader);
			FormBorderStyle = FormBorderStyle.None;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "PopupBar";
			Padding = new Padding(8, 8, 18, 9);
			ShowIcon = false;
			ShowInTaskbar = false;
			Text = "PopupBar";
			viewCanvas.ResumeLayout(false);
			ResumeLayout(false);
		}

		public string StyleName { get; set; }

		private Color BorderColor { get; set; }
		private int CornerRadius { get; set; }

		public PopupBar() : this(false)
		{
		}

		public PopupBar(bool allowPreviews)
		{
			using(LogMethodInfoScope.Create())
			{
				// The panels are only created here; they are not placed on the form until
				// Initialize calls AddView.
				AttachmentPreview = new AttachmentPreviewPanel(allowPreviews);
				DocumentPreview = new DocumentPreviewPanel(allowPreviews);
				NoDocumentPreview = new NoPreviewPanel();
				ConversationPreview = new ConversationPreviewPanel(allowPreviews);
				PersonPreview = new PersonPreviewPanel(allowPreviews);
				TopicPreview = new TopicPreviewPanel(allowPreviews);
                OrganizationPreview = new OrganizationPreviewPanel(allowPreviews);
                LinkPreview = new LinkPreviewPanel(allowPreviews);
                FilePreview = new FilePreviewPanel();
                AppointmentPreview = new AppointmentPreviewPanel(allowPreviews);
                AddressPreview = new AddressPreviewPanel(allowPreviews);
                NamedItemPreview = new NamedItemPreviewPanel(allowPreviews);

				InitializeComponent();
				SubscribeToEvents();

				// Captures the space around the content pane (form padding, header, canvas
				// padding) so UpdateViewSize can add it back to a panel's desired size.
				_horizontalMargin = Width - contentPane.Width;
				_verticalMargin = Height - contentPane.Height;
				_headerController = new PreviewHeaderPanelController(panelViewHeader, !allowPreviews);

				StyleName = "PopupBar";
			}
		}

		/// <summary>
		/// Call once after construction: AddView uses Hashtable.Add, which throws on a duplicate
		/// key, so a second call would fail on the first panel.
		/// </summary>
		public void Initialize()
		{
			using(LogMethodInfoScope.Create())
			{
				AddView(AddressPreview);
				AddView(AppointmentPreview);
				AddView(AttachmentPreview);
				AddView(ConversationPreview);
				AddView(NoDocumentPreview);
				AddView(DocumentPreview);
				AddView(LinkPreview);
				AddView(FilePreview);
                AddView(NamedItemPreview);
                AddView(OrganizationPreview);
				AddView(PersonPreview);
				AddView(TopicPreview);

				LoadState();
			}
		}

		private void SubscribeToEvents()
		{
			using(LogMethodInfoScope.Create())
			{
				_hidePopupTimer.Tick += new EventHandler(GenericUtilities.EventHandler<object, EventArgs>(OnTimerEvent));
				_hidePopupTimer.Interval = HidePopupTimerInterval;
				Load += new EventHandler(GenericUtilities.EventHandler<object, EventArgs>(OnLoaded));
				Paint += new PaintEventHandler(GenericUtilities.EventHandler<object, PaintEventArgs>(OnPaintHandler));
				MouseEnter += new EventHandler(GenericUtilities.EventHandler<object, EventArgs>(OnMouseEnter));
				Activated += new EventHandler(GenericUtilities.EventHandler<object, EventArgs>(OnActivated));
				MouseLeave += new EventHandler(GenericUtilities.EventHandler<object, EventArgs>(OnMouseLeave));
			}
		}

		private void LoadState()
		{
			foreach(PreviewPanel view in _views)
			{
				view.LoadState();
			}
		}

		public void SaveState()
		{
			foreach(PreviewPanel view in _views)
			{
				view.SaveState();
			}
		}

		public AttachmentPreviewPanel AttachmentPreview { get; private set; }

		public DocumentPreviewPanel DocumentPreview { get; private set; }

		public NoPreviewPanel NoDocumentPreview { get; private set; }

		public ConversationPreviewPanel ConversationPreview { get; private set; }

		public PersonPreviewPanel PersonPreview { get; private set; }

		public TopicPreviewPanel TopicPreview { get; private set; }

        public OrganizationPreviewPanel OrganizationPreview { get; private set; }

        public LinkPreviewPanel LinkPreview { get; private set; }

        public FilePreviewPanel FilePreview { get; private set; }

        public AppointmentPreviewPanel AppointmentPreview { get; private set; }

        public AddressPreviewPanel AddressPreview { get; private set; }

        public NamedItemPreviewPanel NamedItemPreview { get; private set; }

        private int PointerOffset { get; set; }

		public OutlookSideBarController Controller
		{
			get
			{
				return _controller;
			}
			set
			{
				_controller = value;
				_headerController.Controller = _controller;
				// Reaches panels already added; AddView also copies Controller into each new
				// panel, so the order of Initialize and this setter does not matter.
				_views.ForEach(view =>
				{
					view.SideBarController = _controller;
				});
			}
		}

		private void AddView(PreviewPanel view)
		{
			ViewInfo viewInfo = new ViewInfo
			{
				ViewSize = view.Size
			};
			_viewHash.Add(view, viewInfo);
			_views.Add(view);

			contentPane.Controls.Add(view);
			// Each panel fills the content pane and starts hidden; only SetActiveView makes a
			// panel visible.
			view.Dock = DockStyle.Fill;
			view.Visible = false;
			view.SideBarController = Controller;

			SubscribeToViewEvents(view);
		}

		public string ItemId
		{
			get
			{
				return _currentPreviewItemId;
			}
		}

		/// <summary>
		/// The form is shown if hidden, and a full repaint is forced when the item changed or the
		/// popup was hidden. UpdateControl then repositions it. The new id is stored only
		/// afterwards, so the check compares against the previous item.
		/// </summary>
		public void ShowItemPreview(Item item, ActivatePreviewArguments arguments)
		{
			using(LogMethodInfoScope.Create())
			{
				_showPreviewStart = DateTime.UtcNow;

				_currentItemLocation = arguments.Location;
				string currentItemId = item.Node.Id.ToString();
				bool isPreviwVisible = Visible;

				if(!isPreviwVisible)
				{
					ShowItemPreviewInternal();                                 // Show Preview Bar if it was hidden
					Focus();
				}

				if(currentItemId != _currentPreviewItemId || !isPreviwVisible)
				{
					Invalidate(true);
					Update();
				}

				UpdateControl();
				_currentPreviewItemId = currentItemId;
			}
		}

		/// <summary>
		/// Clamps the form vertically to the primary monitor with a 20 px margin and returns the
		/// shift. For example, with a 1080 px screen, Height 300 and Y 900, the bottom 1200 exceeds
		/// 1060, so the shift is -140 and Y becomes 760; with Y 5 the shift is +15.
		/// </summary>
		private int AdjustPreviewVerticalLocation()
		{
			int verticalAdjustment = 0;
			Point location = Location;
			if(location.Y < PreviewBarVerticalMargin)
			{
				verticalAdjustment = PreviewBarVerticalMargin - location.Y;
			}
			else if(location.Y + Height > SystemInformation.PrimaryMonitorSize.Height - PreviewBarVerticalMargin)
			{
				verticalAdjustment = (SystemInformation.PrimaryMonitorSize.Height - PreviewBarVerticalMargin) - (location.Y + Height);
			}

			location.Y += verticalAdjustment;
			Location = location;

			return verticalAdjustment;
		}

	    private DateTime _showPreviewStart = DateTime.MinValue;

		private void SubscribeToViewEvents(ViewPanel view)
		{
			if(view == null)
			{
				return;
			}

			view.SizeChanged += new EventHandler(GenericUtilities.EventHandler<object, EventArgs>(OnViewSizeChanged));
			view.LoadingStateChanged += new EventHandler(GenericUtilities.EventHandler<object, EventArgs>(OnViewLoadingStateChanged));
		}

		private void OnViewLoadingStateChanged(object sender, EventArgs e)
		{
			// Only the active panel finishing its load resizes the form; loading events from
			// hidden panels are ignored.
			if(sender == ActiveView && ActiveView.LoadingState == ViewPanel.ViewLoadingState.Loaded)
			{
				UpdateViewSize();
			}
		}

		private void OnViewSizeChanged(object sender, EventArgs e)
		{
			if(!_changingViewSize)
			{
				UpdateViewSize();
			}
		}

		private void UpdateViewSize()
		{
			if(_changingViewSize)
			{
				return;
			}

			_changingViewSize = true;
			Size size = CalculateDesiredPreviewSize();
			// Adds the captured margins so the content pane ends up at the panel's desired size.
			Size preferredSize = new Size(size.Width + _horizontalMargin, size.Height + _verticalMargin);

			Size = preferredSize;
			panelViewHeader.Width = viewCanvas.Width;
			UpdateControl();

			_changingViewSize = false;
		}

		/// <summary>
		/// Does nothing while hidden or with no active view. The location must be set before the
		/// pointer offset, because UpdatePointerOffset clamps that location and offsets the pointer
		/// by the shift.
		/// </summary>
		private void UpdateControl()
		{
			if(!Visible || ActiveView == null)
			{
				return;
			}

			UpdateViewLocation();
			UpdatePointerOffset();
			ActiveView.UpdateLayout();

			_needUpdate = true;

			Invalidate(true);
			Update();
			Refresh();
		}

		private void UpdateViewLocation()
		{
			// PreviewBarHorizontalOffset is -5, so subtracting it moves the anchor 5 px right of
			// the item. With item X 400 and Width 320, the form's X becomes 405 - 320 = 85,
			// putting its right edge and arrow tip at the anchor.
			Point itemLocation = new Point(_currentItemLocation.X - PreviewBarHorizontalOffset, _currentItemLocation.Y);
			Point preferredLocation = itemLocation;
			preferredLocation.X -= Width;                                      // Adjust horizontal position by width
			// With item Y 500 and Height 300, the form's Y becomes 350, so its middle lines up
			// with the item.
			preferredLocation.Y -= Height / 2;                                 // Center vertical position

			Location = preferredLocation;
		}

		/// <summary>
		/// The pointer starts at the form's vertical middle and moves opposite to any clamping
		/// shift so it still points at the item. With Height 300 and the form pushed down 15 px,
		/// the offset is 150 - 15 = 135.
		/// </summary>
		private void UpdatePointerOffset()
		{
			int offset = Height / 2;
			int verticalAdjustment = AdjustPreviewVerticalLocation();
			offset -= verticalAdjustment;

			PointerOffset = offset;
		}

		private static ApplicationContext Context
		{
			get
			{
				return MercedAddIn.Context;
			}
		}

		public ViewPanel ActiveView
		{
			get
			{
				return _activeView;
			}
		}

		/// <summary>
		/// Switching to a different panel hides the old one and the whole popup. A non-null panel
		/// is then shown, resizes the form and raises PreviewActivated; passing null only hides.
		/// </summary>
		public void SetActiveView(ViewPanel newView, bool secondLevelPreview)
		{
			using(LogMethodInfoScope.Create())
			{
				ViewPanel currentView = _activeView;
				if(currentView != null && currentView != newView)
				{
					currentView.Visible = false;

					HideItemPreview();
				}

				_activeView = newView;
				if(_activeView != null)
				{
					_activeView.Visible = true;

					UpdateViewSize();

					PreviewActivatedEventArgs eventArgs = new PreviewActivatedEventArgs(_activeView, secondLevelPreview);
					Context.EventDispatcher.NotifyPreviewActivated(eventArgs);
				}
			}
		}

		private void ShowItemPreviewInternal()
		{
			using(LogMethodInfoScope.Create())
			{
				_needUpdate = true;
				Show();

				Context.EventDispatcher.NotifyItemPreviewShown();
			}
		}

		/// <summary>
		/// Clearing the id makes the next ShowItemPreview repaint even for the same item. The
		/// reported time runs from the last ShowItemPreview call.
		/// </summary>
		public void HideItemPreview()
		{
			using(LogMethodInfoScope.Create())
			{
				if(!Visible)
				{
					return;
				}

				Hide();
				_currentPreviewItemId = null;

				TimeSpan timeElapsed = (DateTime.UtcNow - _showPreviewStart);
				Context.EventDispatcher.NotifyItemPreviewHidden(new ItemPreviewHiddenEventArgs(_activeView, timeElapsed));
			}
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			base.OnPaintBackground(e);

			// Draws the same outline that OnPaintHandler uses as the window Region, in the styled
			// BorderColor.
			using(GraphicsPath shapePath = PrepareShapePath())
			{
				using(Pen borderPen = new Pen(BorderColor, 2))
				{
					borderPen.Alignment = PenAlignment.Center;
					e.Graphics.DrawPath(borderPen, shapePath);
				}
			}
		}

		/// <summary>
		/// Builds a rectangle Width - POINTER_SIZE wide with a triangle on its right edge. With
		/// Width 320 and PointerOffset 150, the edge is at x 310, the tip at (320,150) and the base
		/// runs from (310,140) to (310,160).
		/// </summary>
		private GraphicsPath PrepareShapePath()
		{
			GraphicsPath path = new GraphicsPath();
			Point topLeft = new Point(0, 0);
			Point topRight = new Point(Width - POINTER_SIZE, 0);
			Point point1 = new Point(topRight.X, PointerOffset - POINTER_SIZE);
			Point point2 = new Point(Width, PointerOffset);
			Point point3 = new Point(topRight.X, PointerOffset + POINTER_SIZE);
			Point bottomRight = new Point(topRight.X, Height);
			Point bottomLeft = new Point(0, Height);

			Point[] points = new[] { topLeft, topRight, point1, point2, point3, bottomRight, bottomLeft };

			path.AddPolygon(points);
			return path;
		}

		private Size CalculateDesiredPreviewSize()
		{
			// Falls back to the current content pane size when the active view is null or is not a
			// PreviewPanel.
			Size size = contentPane.Size;
			PreviewPanel trail = ActiveView as PreviewPanel;
			if(trail != null)
			{
				size = trail.CalculateDesiredSize();
			}

			return size;
		}

		/// <summary>
		/// Clips the form to the pointer shape, rebuilding the Region only once per layout change
		/// rather than on every paint.
		/// </summary>
		private void OnPaintHandler(object sender, PaintEventArgs e)
		{
			if(!_needUpdate)
			{
				return;
			}

			using(GraphicsPath shapePath = PrepareShapePath())
			{
				Region = new Region(shapePath);
			}

			_needUpdate = false;
		}

		private void OnLoaded(object sender, EventArgs e)
		{
			ApplyStyle();
		}

		/// <summary>
		/// Runs on Load. An unknown style leaves the defaults, and each lookup falls back to the
		/// current value, so BorderColor stays Color.Empty unless the style sets it.
		/// </summary>
		private void ApplyStyle()
		{
			if(!StyleManager.HasStyle(StyleName))
			{
				return;
			}

			BackColor = StyleManager.GetColor(StyleName, "BackColor", BackColor);
			BorderColor = StyleManager.GetColor(StyleName, "BorderColor", BorderColor);
			CornerRadius = StyleManager.GetInt(StyleName, "CornerRadius", CornerRadius);
		}

		private void OnActivated(object sender, EventArgs e)
		{
		}

		public void StartHidePopupTimer()
		{
			_hidePopupTimer.Start();
		}

		private void OnMouseEnter(object sender, EventArgs e)
		{
		}

		private void OnMouseLeave(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Stops the timer first so one StartHidePopupTimer call leads to a single hide.
		/// </summary>
		private void OnTimerEvent(object source, EventArgs e)
		{
			_hidePopupTimer.Stop();
			UiUtilities.Invoke(HideItemPreview);
		}
	}
}
