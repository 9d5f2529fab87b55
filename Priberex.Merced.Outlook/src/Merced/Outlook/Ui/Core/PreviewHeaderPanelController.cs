/*
 * Keeps a view header panel in step with the preview last activated for one sidebar controller,
 * and gives the panel a single minimize/maximize button. The constructor builds the button and
 * subscribes to the dispatcher's PreviewActivated event, and Dispose removes that same stored
 * delegate. An activation for the matching controller always records the view. The icon, title,
 * colour and button are redrawn only when the activation's level equals this panel's level.
 * Clicking the button toggles the active preview's Minimized flag and then refreshes the button.
 */
using System;

using System.Drawing;
using System.Windows.Forms;

using Priberex.Merced.Outlook.Core;
using Priberex.Merced.Outlook.Ui.Assets;
using Priberex.Merced.Outlook.Ui.Controls;
using Priberex.Merced.Outlook.Ui.Views;
using Priberex.Merced.Outlook.Utilities;

namespace Priberex.Merced.Outlook.Ui.Core {
    public class PreviewHeaderPanelController : IDisposable {

        #region Fields

        private const string TooltipMaximizePreview = "Maximize Preview";
        private const string TooltipMinimizePreview = "Minimize Preview";

        private const int GapBetweenPanelButtons = 2;
        private const int PanelButtonsRightMargin = 10;
        private const int PanelButtonWidth = 14;
        private const int PanelButtonHeight = 14;

        private ViewHeaderPanel _panel;
        /// <summary>
        /// Must be set before activations arrive: while it is null, only views whose
        /// SideBarController is also null match in OnPreviewActivated.
        /// </summary>
        private OutlookSideBarController _controller;

        private ViewPanel _activeView;

        private ButtonEx _resizeViewButton;

        /// <summary>
        /// Selects which activations redraw this panel: only those whose SecondLevel equals this
        /// value.
        /// </summary>
        private bool _secondLevel;
        /// <summary>
        /// Stored so UnSubscribeFromEvents removes the exact instance that was added; a freshly
        /// built wrapper around GenericUtilities.EventHandler might not compare equal.
        /// </summary>
        private EventDispatcher.PreviewActivatedHandler _previewActivatedHandler;

        #endregion

        public PreviewHeaderPanelController(ViewHeaderPanel panel, bool secondLevel) {
            _secondLevel = secondLevel;
            _panel = panel;
            // _panel must be assigned first, because InitializeControls reads Panel's size and
            // adds the button to it.
            InitializeControls();
            SubscribeToEvents();
        }

        private ViewHeaderPanel Panel {
            get { return _panel; }
        }

        public OutlookSideBarController Controller {
            get { return _controller; }
            set { _controller = value; }
        }

        private ViewPanel ActiveView {
            get { return _activeView; }
            set {
                _activeView = value; }
        }

        private Priberex.Merced.Outlook.Core.ApplicationContext Context {
            get { return MercedAddIn.Context; }
        }

        #region Event subscription

        public void Dispose() {
            UnSubscribeFromEvents();
        }

        private void SubscribeToEvents() {
            _previewActivatedHandler = new EventDispatcher.PreviewActivatedHandler(
                GenericUtilities.EventHandler<PreviewActivatedEventArgs>(OnPreviewActivated).Invoke);
            Context.EventDispatcher.PreviewActivated +=
                _previewActivatedHandler;
        }

        private void UnSubscribeFromEvents() {
            Context.EventDispatcher.PreviewActivated -=
                _previewActivatedHandler;
            _previewActivatedHandler = null;
        }

        #endregion

        #region Controls

        private void InitializeControls() {
            _resizeViewButton = new ButtonEx();
            _resizeViewButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            _resizeViewButton.BackColor = Color.Transparent;
            _resizeViewButton.StyleName = "PreviewHeaderPanelButton";
            _resizeViewButton.Size = new Size(PanelButtonWidth, PanelButtonHeight);
            _resizeViewButton.Click += new EventHandler(
                GenericUtilities.EventHandler<object, EventArgs>(OnResizeButton).Invoke);
            // Example: a panel 200 wide and 20 high puts the button at x = 200 - (14 + 10) = 176
            // and y = (20 - 14) / 2 = 3; the Top|Right anchor keeps that right margin when the
            // panel resizes.
            int indexTopRight = Panel.Width - (PanelButtonWidth + PanelButtonsRightMargin);
            int indexTopMiddle = (Panel.Height - PanelButtonHeight) / 2;
            _resizeViewButton.Location = new Point(indexTopRight, indexTopMiddle);
            // Stays hidden until UpdateResizeButton finds a minimizable preview.
            _resizeViewButton.Visible = false;
            Panel.Controls.Add(_resizeViewButton);
            // Index 0 is the front of the Controls z-order, so the title and icon drawn by the
            // panel cannot cover the button.
            Panel.Controls.SetChildIndex(_resizeViewButton, 0); // put last button on top of Z-order
        }

        #endregion

        private void OnResizeButton(object sender, EventArgs e) {
            // Clicks are ignored while the active view is not a PreviewPanel.
            if (ActiveView is PreviewPanel)
            {
                PreviewPanel activePreviewPanel = ActiveView as PreviewPanel;
                if (activePreviewPanel.Minimizable)
                {
                    activePreviewPanel.Minimized = !activePreviewPanel.Minimized;
                }
                // The image and tooltip are refreshed even when nothing was toggled, so the button
                // always reflects the current Minimized state.
                UpdateResizeButton();
            }
        }

        private void UpdateResizeButton() {

            if (ActiveView is PreviewPanel) {

                PreviewPanel previewPanel = ActiveView as PreviewPanel;
                _resizeViewButton.Visible = previewPanel.Minimizable;
                // The image shows the action the next click will take: maximize while minimized,
                // minimize otherwise.
                _resizeViewButton.Image = previewPanel.Minimized ? Assets.Assets.MaximizeCommand : Assets.Assets.MinimizeCommand;
                _resizeViewButton.ToolTip = previewPanel.Minimized ? TooltipMaximizePreview : TooltipMinimizePreview;

            }
        }

        #region Event handling

        private void OnPreviewActivated(PreviewActivatedEventArgs arguments) {

            if (arguments.View.SideBarController == Controller) {
                // Recorded before the level check, so a later click acts on this view even if this
                // panel's title and icon were not redrawn for it.
                ActiveView = arguments.View;
                if (_secondLevel == arguments.SecondLevel) {
                    UpdateView();
                }
            }
        }

        private void UpdateView() {
            // Nothing is redrawn until some matching activation has set ActiveView.
            if (ActiveView != null) {
                Panel.Icon = ActiveView.ViewIcon;
                Panel.Title = ActiveView.ViewTitle;
                Panel.BackColor = ActiveView.ViewColor;
                UpdateResizeButton();
            }
        }

        #endregion

    }
}
