/*
 * Keeps a ViewHeaderPanel showing the icon, title and background color of the view most recently
 * activated through its own side bar controller. The constructor subscribes to the shared event
 * dispatcher's ViewActivated event, reached through MercedAddIn.Context, and Dispose removes that
 * subscription. The handler ignores activations whose view belongs to a different side bar
 * controller, so Controller must be assigned before activations can update this panel. Replacing
 * the active view goes through a property that hands the old and new view to per-view unsubscribe
 * and subscribe hooks.
 */
using Priberex.Merced.Outlook.Core;
using Priberex.Merced.Outlook.Ui.Assets;
using Priberex.Merced.Outlook.Ui.Views;
using System;

namespace Priberex.Merced.Outlook.Ui.Core
{
    /// <summary>
    /// Implements the behavior of the ViewHeaderPanel
    /// </summary>
    public class ViewHeaderPanelController : IDisposable
    {
        private const int GapBetweenPanelButtons = 2;
        private const int PanelButtonsRightMargin = 2;
        private const int PanelButtonWidth = 15;
        private const int PanelButtonHeight = 15;

        /// <summary>
        /// Defines the panel controlled by this controller
        /// </summary>
        private ViewHeaderPanel _panel;

        /// <summary>
        /// The side bar controller whose activated views are shown in the panel
        /// </summary>
        private OutlookSideBarController _controller;

        /// <summary>
        /// Defines the view that is currently selected by SideBar to show its content
        /// </summary>
        private ViewPanel _activeView;

        /// <summary>
        /// Subscription starts as soon as the controller is built. The dispatcher then holds a
        /// reference to this controller until Dispose removes the handler.
        /// </summary>
        public ViewHeaderPanelController(ViewHeaderPanel panel)
        {
            _panel = panel;
            SubscribeToEvents();
        }

        private ViewHeaderPanel Panel
        {
            get { return _panel; }
        }

        public OutlookSideBarController Controller
        {
            get { return _controller; }
            // While Controller is null, OnViewActivated matches only views whose SideBarController
            // is also null.
            set { _controller = value; }
        }

        private ViewPanel ActiveView
        {
            get { return _activeView; }
            set
            {
                // The old view is passed to the unsubscribe hook before the field is overwritten,
                // so the hook still sees it. On the first assignment it receives null.
                UnsubscribeFromViewEvents(_activeView);
                _activeView = value;
                SubscribeToViewEvents(_activeView);
            }
        }

        private ApplicationContext Context
        {
            // The static add-in context is read on every access rather than cached here.
            get { return MercedAddIn.Context; }
        }

        #region Event handlers

        private void SubscribeToEvents()
        {
            Context.EventDispatcher.ViewActivated += OnViewActivated;
        }

        private void UnSubscribeFromEvents()
        {
            Context.EventDispatcher.ViewActivated -= OnViewActivated;
        }

        #endregion

        public void Dispose()
        {
            // The fields are cleared directly, bypassing the ActiveView setter and its per-view
            // hooks. The panel reference is kept.
            UnSubscribeFromEvents();

            _activeView = null;
            _controller = null;
        }

        private void SubscribeToViewEvents(ViewPanel view)
        {
        }

        private void UnsubscribeFromViewEvents(ViewPanel view)
        {
        }

        private void OnItemsPanelStateChanged(object sender, EventArgs e)
        {
            UpdatePanelStrip();
        }

        private void OnItemsPanelContentChanged(object sender, EventArgs e)
        {
            UpdatePanelStrip();
        }

        private void OnViewActivated(ViewActivatedEventArgs arguments)
        {
            // Update panel only if the Controller is the same as the one who activated this view
            if (arguments.View.SideBarController == Controller)
            {
                // arguments.View was already dereferenced in the check above, so a null view never
                // reaches this assignment.
                ActiveView = arguments.View;
                UpdateView();
            }
        }

        #region View Updates

        private void UpdateView()
        {
            if (ActiveView != null)
            {
                Panel.Icon = ActiveView.ViewIcon;
                Panel.Title = ActiveView.ViewTitle;
                Panel.BackColor = ActiveView.ViewColor;
            }
        }

        private void UpdateButtons()
        {
        }

        private void UpdatePanelStrip()
        {
        }

        #endregion
    }
}
