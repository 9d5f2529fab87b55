/*
 * A WinForms panel that hosts an owner-drawn list view, an optional "show more" strip under it,
 * and a small dive-in button that floats over the hovered item when that item can navigate.
 * List-view mouse events are re-raised as the panel's own, and clicks on the two buttons surface
 * as the DiveIn and MoreInfoRequested events. GroupHeader controls are laid over the list view,
 * one per entry in its group parameters. UpdateLayout sizes the list view to its maximum height
 * and stacks the strip below it. OnSizeChanged keeps widths in step, except while Animating is
 * set. Handlers are kept in fields so Dispose can detach the exact delegates it attached.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using Priberex.Merced.Outlook.Utilities;

namespace Priberex.Merced.Outlook.Ui.Controls
{
    public partial class ListViewPanel : PanelEx
    {
        #region Constants

        /// <summary>
        /// Added to the show-more height in CalculateMaximumHeight; at 0 it contributes nothing.
        /// </summary>
        private const int VerticalMargin = 0;

        #endregion

        #region Members
        /// <summary>
        /// Header controls currently overlaid on the list view; rebuilt by CreateAddGroupHeaders
        /// and emptied, with each header disposed, by ClearHeaders.
        /// </summary>
        private readonly List<GroupHeader> _groupHeaders = new List<GroupHeader>();
        /// <summary>
        /// Backs EnableShowMore: decides whether panelShowMore is visible and whether its height
        /// counts in CalculateMaximumHeight.
        /// </summary>
        private bool _enableShowMore;

        public delegate void DiveInHandler(ListViewItem item);

        /// <summary>
        /// Raised with ListView.HoveredItem when the dive-in button is clicked.
        /// </summary>
        public event DiveInHandler DiveIn;
        /// <summary>
        /// Raised with a null EventArgs when the "Show All" link is clicked, so handlers must not
        /// read e.
        /// </summary>
        public event EventHandler MoreInfoRequested;

        //Event handlers
        private EventHandler _diveInHandler;
        /// <summary>
        /// Each delegate is created once in SubscribeToEvents and kept, because -= only detaches
        /// the same delegate instance that += attached.
        /// </summary>
        private EventHandler _showMoreHandler;
        private EventHandler _mouseEnterHandler;
        private EventHandler _mouseLeaveHandler;
        private MouseEventHandler _mouseWheelHandler;
        private MouseEventHandler _mouseDoubleClickHandler;
        private MouseEventHandler _mouseClickHandler;
        private MouseEventHandler _mouseMoveHandler;

        private ListViewEx.HoveredItemChangedHandler _itemHoveredHandler;
        #endregion

        #region Constructors
        /// <summary>
        /// InitializeComponent must run first because SubscribeToEvents attaches to the child
        /// controls it creates. UpdateControls then applies the default state: show-more hidden,
        /// dive-in placed or hidden, headers built.
        /// </summary>
        public ListViewPanel()
        {
            InitializeComponent();
            SubscribeToEvents();
            UpdateControls();

            diveInButton.StyleName = "DiveInButton";
        }

        #endregion

        #region Methods

        #region Private Methods

        #region Event Methods

        /// <summary>
        /// Builds every handler before attaching any, then attaches each to its control; the
        /// matching removals are in UnSubscribeFromEvents.
        /// </summary>
        private void SubscribeToEvents()
        {
            _diveInHandler = GenericUtilities.EventHandler<object, EventArgs>(OnDiveIn).Invoke;
            _showMoreHandler = GenericUtilities.EventHandler<object, EventArgs>(OnShowAll).Invoke;
            _mouseEnterHandler = GenericUtilities.EventHandler<object, EventArgs>(OnListItemsMouseEnter).Invoke;
            _mouseLeaveHandler = GenericUtilities.EventHandler<object, EventArgs>(OnListItemsMouseLeave).Invoke;
            _mouseWheelHandler = GenericUtilities.EventHandler<object, MouseEventArgs>(OnListItemsMouseWheel).Invoke;
            _mouseDoubleClickHandler = GenericUtilities.EventHandler<object, MouseEventArgs>(OnListItemsDoubleClick).Invoke;
            _mouseClickHandler = GenericUtilities.EventHandler<object, MouseEventArgs>(OnListItemsClick).Invoke;
            _mouseMoveHandler = GenericUtilities.EventHandler<object, MouseEventArgs>(OnListItemsMouseMove).Invoke;
            _itemHoveredHandler = GenericUtilities.EventHandler<ListViewItem>(OnHoveredItemChanged).Invoke;



            diveInButton.Click += _diveInHandler;
            showMore.Click += _showMoreHandler;
            ListView.MouseEnter += _mouseEnterHandler;
            ListView.MouseLeave += _mouseLeaveHandler;
            ListView.MouseWheel += _mouseWheelHandler;
            ListView.MouseDoubleClick += _mouseDoubleClickHandler;
            ListView.MouseClick += _mouseClickHandler;
            ListView.MouseMove += _mouseMoveHandler;
            ListView.HoveredItemChanged += _itemHoveredHandler;
        }

        /// <summary>
        /// Called from Dispose before components are disposed, so no list-view or button event
        /// reaches a panel that is being torn down. The fields are nulled afterwards.
        /// </summary>
        private void UnSubscribeFromEvents()
        {
            diveInButton.Click -= _diveInHandler;
            showMore.Click -= _showMoreHandler;
            ListView.MouseEnter -= _mouseEnterHandler;
            ListView.MouseLeave -= _mouseLeaveHandler;
            ListView.MouseWheel -= _mouseWheelHandler;
            ListView.MouseDoubleClick -= _mouseDoubleClickHandler;
            ListView.MouseClick -= _mouseClickHandler;
            ListView.MouseMove -= _mouseMoveHandler;
            ListView.HoveredItemChanged -= _itemHoveredHandler;

            _diveInHandler = null;
            _showMoreHandler = null;
            _mouseEnterHandler = null;
            _mouseLeaveHandler = null;
            _mouseWheelHandler = null;
            _mouseDoubleClickHandler = null;
            _mouseClickHandler = null;
            _mouseMoveHandler = null;
            _itemHoveredHandler = null;
        }

        #endregion

        #endregion

        #region Protected Methods

        /// <summary>
        /// When the list view becomes active, the current scroll offset is returned (negated, as
        /// AutoScrollPosition uses) instead of the base position, so the panel does not jump.
        /// Example: vertical scroll at 40 with no horizontal bar gives (0, -40), the position it
        /// already has. Other controls get the default behaviour.
        /// </summary>
        protected override Point ScrollToControl(Control activeControl)
        {
            if (activeControl == ListView)
            {
                var hscroll = (HorizontalScroll.Enabled && HorizontalScroll.Visible) ? -HorizontalScroll.Value : 0;
                var vscroll = (VerticalScroll.Enabled && VerticalScroll.Visible) ? -VerticalScroll.Value : 0;
                return new Point(hscroll, vscroll);
            }
            
            return base.ScrollToControl(activeControl);
        }
        #endregion

        #region Public Methods
        public bool EnableShowMore
        {
            get { return _enableShowMore; }
            // Setting reruns layout first, so the strip is repositioned, and then UpdateControls
            // to show or hide it.
            set
            {
                _enableShowMore = value;
                UpdateLayout();
                UpdateControls();
            }
        }

        public ListViewEx ListView
        {
            get { return listView; }
        }

        /// <summary>
        /// Unscaled width; OnSizeChanged multiplies it by StyleManager.HorizontalScalingFactor
        /// before subtracting it.
        /// </summary>
        private int ScrollBarWidth
        {
            get { return ListView.ScrollBarWidth; }
        }

        /// <summary>
        /// Keeps the list view, the strip and the "Show All" link aligned to the panel width.
        /// Example: width 240 with a vertical bar of width 17 at scale 1.25 gives list width 240 -
        /// (int)21.25 = 219, and the link's left becomes 219 - 68 - 2 = 149.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            
            // Burden: we don't want to bother about costy layout during the animation. 
            // On animation end handle this in code.
            if(Animating) return;

            if (ListView != null)
            {
                ListView.Width = Width;
                // Group parameters are refreshed after the width is set to the full panel width
                // and before any scrollbar width is removed.
                ListView.RefreshGroupParams();
                if(VScroll)
                {
                    ListView.Width -= (int) (ScrollBarWidth * StyleManager.HorizontalScalingFactor);
                }
                panelShowMore.Left = ListView.Left;
                panelShowMore.Width = ListView.Width;
                showMore.Left = panelShowMore.Width - showMore.Width - 2;
            }
        }

        /// <summary>
        /// Set by callers during size animations. While true, OnSizeChanged skips layout, and the
        /// internal OnSizeChanged() overload can be called afterwards to catch up.
        /// </summary>
        public bool Animating { get; set; }

        protected override void OnPaint(PaintEventArgs e)
        {
            // With groups present, the list view is pushed behind its siblings so the GroupHeader
            // overlays, brought to front in AddGroupHeader, stay visible.
            if (ListView.Groups.Count > 0)
                ListView.SendToBack();

            base.OnPaint(e);
        }

        public void UpdateControls()
        {
            panelShowMore.Visible = _enableShowMore;
            UpdateDiveInButton(ListView.HoveredItem);
            CreateAddGroupHeaders();
        }

        /// <summary>
        /// Clearing first means repeated calls never stack duplicate headers; with no groups the
        /// panel ends with none.
        /// </summary>
        public void CreateAddGroupHeaders()
        {
            ClearHeaders();
            if (listView.Groups.Count == 0)
                return;

            foreach (var groupDrawParams in ListView.GroupParams)
            {
                AddGroupHeader(groupDrawParams);
            }
        }

        private void AddGroupHeader(GroupDrawParams t)
        {
            // Anchored left and right so the header stretches with the panel; its two mouse
            // handlers are detached again in ClearHeaders.
            var gh = new GroupHeader(t) { Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right };
            _groupHeaders.Add(gh);
            Controls.Add(gh);
            gh.BringToFront();
            gh.Show();
            gh.MouseEnter += OnGroupHeaderMouseEnter;
            gh.MouseLeave += OnGroupHeaderMouseLeave;
        }

       
        private void OnGroupHeaderMouseEnter(object sender,EventArgs e)
        {
            OnMouseEnter(e);
        }

        /// <summary>
        /// MouseLeave is forwarded only when HitTest() returns false; part of the mouse-leave
        /// handling described in OnListItemsMouseLeave.
        /// </summary>
        private void OnGroupHeaderMouseLeave(object sender, EventArgs e)
        {
            if (!HitTest())
            {
                OnMouseLeave(e);
            }
        }



        /// <summary>
        /// Only the list view height and the strip position change here. The strip sits one pixel
        /// below the list, so a list height of 48 puts it at y = 49.
        /// </summary>
        public void UpdateLayout()
        {
            var maximumHeight = ListView.CalculateMaximumHeight();
            ListView.Height = maximumHeight;
            panelShowMore.Location = new Point(0, (ListView.Height + 1));
        }

        /// <summary>
        /// Shows the button only for a ListViewItemEx whose Item reports CanNavigate(); any other
        /// item, or null, hides it. Position comes from ListView.HoveredItem's bounds. Example:
        /// client width 240 and button 14 give left 221; item top 32, height 16 and no scroll give
        /// top 32 + (16 - 14) / 2 = 33.
        /// </summary>
        private void UpdateDiveInButton(ListViewItem hoveredItem)
        {
            var lvItem = hoveredItem as ListViewItemEx;
            var canNavigate = lvItem!= null && lvItem.Item != null && lvItem.Item.CanNavigate();

            if (canNavigate)
            {
                // Calculate Location
                var hoveredBounds = ListView.HoveredItem.Bounds;
                var left = ListView.ClientSize.Width - (diveInButton.Width + 5);
                var currentScroll = (VerticalScroll.Visible ? VerticalScroll.Value : 0);
                var top = hoveredBounds.Top + ((hoveredBounds.Height - diveInButton.Height) / 2) - currentScroll;

                // Show dive in and move to the right place
                diveInButton.Location = new Point(left, top);
                diveInButton.Visible = true;
            }
            else
            {
                // Hide dive in
                HideDiveInButton();
            }
        }

        private void HideDiveInButton()
        {
            diveInButton.Visible = false;
        }

        /// <summary>
        /// Example: list height 48 with show-more enabled (strip 25) gives 73; disabled gives 48.
        /// </summary>
        public int CalculateMaximumHeight()
        {
            var listViewHeight = ListView.CalculateMaximumHeight(); 
            var panelShowMoreHeight = (EnableShowMore ? panelShowMore.Height : 0) + VerticalMargin;
            var maximumHeight = listViewHeight + panelShowMoreHeight;
            return maximumHeight;
        }

        #region Listview methods

        /// <summary>
        /// These handlers re-raise list-view mouse events through the panel's own On* methods, so
        /// subscribers to the panel see them with the panel as sender.
        /// </summary>
        private void OnListItemsDoubleClick(object sender, MouseEventArgs e)
        {
            TraceEx.WriteLine("OnListItemsDoubleClick: Enter");
            OnMouseDoubleClick(e);
            TraceEx.WriteLine("OnListItemsDoubleClick: Leave");
        }

        private void OnListItemsClick(object sender, MouseEventArgs e)
        {
            TraceEx.WriteLine("OnListItemsClick: Enter");
            OnMouseClick(e);
            TraceEx.WriteLine("OnListItemsClick: Leave");
        }

        private void OnListItemsMouseMove(object sender, MouseEventArgs e)
        {
            OnMouseMove(e);
        }

        private void OnListItemsMouseLeave(object sender, EventArgs e)
        {

            // Since WinForms' events in this controls are garbled in an unexpected way
            // we need to have this (somewhat stinky) code that clears the highlight on mouse enter. 
            // Which we probably don't want. In this case the MouseLeave event is distracted by the 
            // child control mouse leave. And since none of them checks for the mouse position during
            // these events.
            // Parts of the solution are here:
            //      OnListItemsMouseLeave
            //      GroupHeader.OnMouseLeave
            //      GroupHeader.OnMouseEnter

            var clientMousePos = Cursor.Position;
            clientMousePos = PointToClient(clientMousePos);
            // The cursor is converted to panel client coordinates, so the hover highlight is
            // cleared only when the pointer has left the whole panel. MouseLeave is forwarded in
            // either case.
            if (!ClientRectangle.Contains(clientMousePos))
            {
                ListView.ClearControl();
            }
            

            OnMouseLeave(e);
        }

        private void OnListItemsMouseWheel(object sender, MouseEventArgs e)
        {

            OnMouseWheel(e);
        }

        private void OnListItemsMouseEnter(object sender, EventArgs e)
        {
            OnMouseEnter(e);

        }

        #endregion


        #region Controls events

        private void OnHoveredItemChanged(ListViewItem item)
        {
            // Each hover change moves the dive-in button onto the new item or hides it.
            UpdateDiveInButton(item);
        }

        private void OnShowAll(object sender, EventArgs e)
        {
            OnMoreInfoRequested();
        }

        private void OnDiveIn(object sender, EventArgs e)
        {
            OnDiveIn(ListView.HoveredItem);
        }

        #endregion

        #region Routed events

        protected void OnMoreInfoRequested()
        {
            if (MoreInfoRequested != null)
                MoreInfoRequested(this, null);
        }

        protected void OnDiveIn(ListViewItem item)
        {
            if (DiveIn != null)
                DiveIn(item);
        }
        #endregion

        /// <summary>
        /// Detaches both handlers, removes each header from Controls and disposes it before
        /// emptying the list, so nothing still references a disposed header.
        /// </summary>
        public void ClearHeaders()
        {
            foreach (var wrapper in _groupHeaders)
            {
                wrapper.MouseEnter -= OnGroupHeaderMouseEnter;
                wrapper.MouseLeave -= OnGroupHeaderMouseLeave;

                Controls.Remove(wrapper);
                wrapper.Dispose();
            }
            _groupHeaders.Clear();
        }
        #endregion

        /// <summary>
        /// Lets code in this assembly rerun the resize layout with empty arguments, for example
        /// once Animating has been cleared.
        /// </summary>
        internal void OnSizeChanged()
        {
            OnSizeChanged(System.EventArgs.Empty);
        }
        #endregion

    }
}
