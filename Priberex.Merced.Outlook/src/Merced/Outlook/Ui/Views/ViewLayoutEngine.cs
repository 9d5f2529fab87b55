/*
 * Stacks a view's visible panels from the top down and shares out the view's height among them.
 * Each Layout call builds a fresh status object and gives every panel its minimum height. It then
 * spends the leftover height over up to five passes. Finally it places each panel at the left
 * margin with the full inner width and its planned height, animating only when the call came from
 * a panel state change. Layout runs again when an items panel changes size, visibility or expanded
 * state. Maximizing one items panel forces the others to minimized.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Priberex.Merced.Outlook.Ui.Panels;
using Priberex.Merced.Outlook.Utilities;
using Priberex.Merced.Outlook.Ui.Controls;

namespace Priberex.Merced.Outlook.Ui.Views
{
    public class ViewLayoutEngine
    {
        /// <summary>
        /// Caps the redistribution passes; any height still left after the fifth pass stays unused.
        /// </summary>
        private const int MaximumNumberOfLayoutIterations = 5;
        /// <summary>
        /// Static, so every engine shares one set of margins; each constructor rereads them from
        /// StyleManager, with the current value as fallback.
        /// </summary>
        private static int ViewLeftMargin = 2;
        private static int ViewRightMargin = 2;
        private static int ViewTopMargin = 0;
        private static int ViewBottomMargin = 0;
        private static int ViewVerticalGap = 4;

        private ViewPanel _view;
        /// <summary>
        /// Set while OnStateChanged pushes states to other panels, so the StateChanged events those
        /// panels raise are not handled again.
        /// </summary>
        private bool _updatingState;
        /// <summary>
        /// Guards against reentry: resizing panels inside Layout raises SizeChanged, which calls
        /// Layout again, and those nested calls return at once.
        /// </summary>
        private bool _updatingLayout;

        public ViewLayoutEngine(ViewPanel view)
        {
            _view = view;

            InitializeStyle();

            SubscribeToEvents();
        }

        public ViewPanel View
        { 
            get { return _view; }
        }

        private void InitializeStyle()
        {
            ViewLeftMargin = StyleManager.GetInt("ViewLeftMargin", ViewLeftMargin);
            ViewRightMargin = StyleManager.GetInt("ViewRightMargin", ViewRightMargin);
            ViewTopMargin = StyleManager.GetInt("ViewTopMargin", ViewTopMargin);
            ViewBottomMargin = StyleManager.GetInt("ViewBottomMargin", ViewBottomMargin);
            ViewVerticalGap = StyleManager.GetInt("ViewVerticalGap", ViewVerticalGap);
        }

        public void Layout()
        {
            Layout(false);
        }

        /// <summary>
        /// activatedManually is true only when called from OnStateChanged; it is what allows
        /// animation in AdjustSizesAndLocations.
        /// </summary>
        private void Layout(bool activatedManually)
        {
            
            if (!_updatingLayout)
            {
                _updatingLayout = true;

                // Suspending the view's layout avoids a relayout after every panel change;
                // ResumeLayoutInternal applies it once at the end.
                SuspendLayoutInternal();

                var status = new ViewLayoutEngineStatus();

                InitializeSizes(status);

                DistributeExtraHeight(status);

                AdjustSizesAndLocations(status, activatedManually);

                ResumeLayoutInternal();

                _updatingLayout = false;
            }
        }

        /// <summary>
        /// Sums, over the visible panels, the larger of each panel's minimum and maximum height;
        /// margins and gaps are not added.
        /// </summary>
        public int CalculateIdealHeight()
        {
            var idealContentHeight = 0;
            foreach (var panel in View.VisiblePanels)
            {
                var maxPanelHeight = Math.Max(panel.CalculateMinimumHeight(), panel.CalculateMaximumHeight());
                idealContentHeight += maxPanelHeight;
            }

            return idealContentHeight;
        }

        private void SuspendLayoutInternal()
        {
            View.SuspendLayout();
        }

        private void ResumeLayoutInternal()
        {
            View.ResumeLayout(true);
        }

        private int CalculateExtraContentHeight(ViewLayoutEngineStatus status)
        {
            // This is negative when the minimum heights already overflow the view, and
            // DistributeExtraHeight then stops at once.
            var extraHeight = View.Height - CalculateContentHeight(status);
            return extraHeight;
        }

        /// <summary>
        /// Adds the planned heights, the top and bottom margins, and one gap per panel flagged
        /// SeparateFromPreviousPanel. Panels of 100 and 150, one of them flagged, with a gap of 4
        /// and zero margins, give 254.
        /// </summary>
        private int CalculateContentHeight(ViewLayoutEngineStatus status)
        {
            var count = 0;
            var contentHeight = 0;

            var totalGapsHeight = 0;
            foreach (var panel in View.VisiblePanels)
            {
                contentHeight += status.GetPanelHeight(panel);

                var shouldSeparate = panel.SeparateFromPreviousPanel;
                if (shouldSeparate)
                {
                    totalGapsHeight += ViewVerticalGap;
                }

                count++;
            }

            var viewExtraHeight = ViewTopMargin + totalGapsHeight + ViewBottomMargin;
            contentHeight += viewExtraHeight;

            return contentHeight;
        }

        private void AdjustSizesAndLocations(ViewLayoutEngineStatus status, bool activatedManually)
        {
            // y runs down the view: each panel is placed after its gap, then y advances by its
            // height, so the order of VisiblePanels is the on-screen order.
            var y = ViewTopMargin;
            var width = View.Width - (ViewLeftMargin + ViewRightMargin);

            foreach (var panel in View.VisiblePanels)
            {
                var height = status.GetPanelHeight(panel);
                var location = panel.Location;
                
                var shouldSeparate = panel.SeparateFromPreviousPanel;
                if (shouldSeparate)
                    y += ViewVerticalGap;

                location.X = ViewLeftMargin;
                location.Y = y;
                if (panel is IAnimatable)
                {
                    var animatable = panel as IAnimatable;
                    // A panel that is still animating is left untouched, but y still advances by
                    // its planned height.
                    if (!animatable.Animating)
                    {
                        // Animation needs both the style switch and a state-change trigger; size
                        // or visibility changes place panels directly.
                        if (StyleManager.UseAnimations && activatedManually)
                        {
                            animatable.Animate(location, new Size(width, height));
                        }
                        else
                        {
                            // When an animator control exists, it takes the location and size, and
                            // the panel itself only gets the size.
                            if (animatable.Animator != null)
                            {
                                ((Control)animatable.Animator).Location = location;
                                ((Control)animatable.Animator).Height = height;
                                ((Control)animatable.Animator).Width = width;
                            }
                            else
                            {
                                panel.Location = location;
                            }

                            panel.Height = height;
                            panel.Width = width;
                        }
                    }
                }
                else
                {
                    panel.Location = location;
                    panel.Height = height;
                    panel.Width = width;
                }

                y += height;
            }
        }

        private void InitializeSizes(ViewLayoutEngineStatus status)
        {
            foreach (var panel in View.VisiblePanels)
            {
                // Every pass starts each panel at its minimum height; extra height is only added
                // after that.
                status.SetPanelHeight(panel, panel.CalculateMinimumHeight());
            }
        }

        private void DistributeExtraHeight(ViewLayoutEngineStatus status)
        {
            var forceRedistribute = true;
            // Passes repeat while the last one grew some panel and height remains, so height that
            // one panel declined is offered to the others again.
            for (var i = 0; forceRedistribute && i < MaximumNumberOfLayoutIterations; i++)
            {
                var extraHeight = CalculateExtraContentHeight(status);
                
                // No extra height means that all the panels have been fully expanded
                if (extraHeight <= 0)
                    break;


                forceRedistribute = DistributeExtraHeightInternal(status, extraHeight);
            }
        }

        private bool IsExtraHeightRequired(ViewLayoutEngineStatus status, DataPanel panel)
        {
            var isRequired = false;

            // Fixed panels never get extra height; other panels do while their planned height is
            // below CalculateMaximumHeight.
            if (panel.SizeMode != DataPanel.PanelSizeMode.Fixed)
            {
                var currentHeight = status.GetPanelHeight(panel);
                var idealHeight = panel.CalculateMaximumHeight();
                var extraHeight = idealHeight - currentHeight;
                isRequired = extraHeight > 0;
            }

            return isRequired;
        }

        // Calculates the extra height for each panel
        // Returns true if the are panels that haven't reached their maximum height
        private bool DistributeExtraHeightInternal(ViewLayoutEngineStatus status, int extraHeight)
        {
            var forceRedistribute = false;

            // count tracks how many panels still wait for a share, so each one is offered the
            // remaining height divided among those left.
            var count = 0;
            foreach (var panel in View.VisiblePanels)
            {
                if (IsExtraHeightRequired(status, panel))
                    count++;
            }

            foreach (var panel in View.VisiblePanels)
            {
                if (IsExtraHeightRequired(status, panel))
                {
                    // With 90 pixels and 3 panels, the first panel is offered 30. If
                    // CalculateHeight grants it only 10, the remaining 80 is split over 2,
                    // offering 40 each.
                    var borrowedHeight = extraHeight / count;
                    var currentHeight = status.GetPanelHeight(panel);
                    var idealHeight = currentHeight + borrowedHeight;
                    // CalculateHeight decides how much of the offer the panel accepts; only a real
                    // increase is recorded and deducted.
                    var newHeight = panel.CalculateHeight(idealHeight);
                    var extraNeededHeight = newHeight - currentHeight;
                    if (extraNeededHeight > 0)
                    {
                        status.SetPanelHeight(panel, newHeight);
                        forceRedistribute = true;
                        extraHeight -= extraNeededHeight;
                    }

                    // count drops even when the panel took nothing, so its unused share passes to
                    // the panels after it.
                    count--;
                }
            }

            return forceRedistribute;
        }

        private void SubscribeToEvents()
        {
            foreach (var panel in View.Panels)
            {
                SubscribeToPanelEvents(panel);
            }
            
            // Panels added later are hooked through PanelAdded, so they trigger layout as well.
            View.PanelAdded += GenericUtilities.EventHandler<object, EventArgs>(OnPanelAdded).Invoke;
        }

        private void SubscribeToPanelEvents(DataPanel panel)
        {
            // Only ItemsPanel instances are subscribed; other panel types never trigger layout
            // through their own events.
            if (panel is ItemsPanel)
            {
                var itemPanel = panel as ItemsPanel;
                itemPanel.StateChanged += GenericUtilities.EventHandler<object, EventArgs>(OnStateChanged).Invoke;
                itemPanel.SizeChanged += GenericUtilities.EventHandler<object, EventArgs>(OnSizeChanged).Invoke;
                itemPanel.VisibleChanged += GenericUtilities.EventHandler<object, EventArgs>(OnVisibleChanged).Invoke;
            }
        }

        private void OnPanelAdded(object sender, EventArgs e)
        {
            // The event sender is taken to be the added panel.
            var panel = sender as DataPanel;
            SubscribeToPanelEvents(panel);
        }

        private void OnSizeChanged(object sender, EventArgs e)
        {
            Layout();
        }

        private void OnVisibleChanged(object sender, EventArgs e)
        {
            Layout();
        }

        private void OnStateChanged(object sender, EventArgs e)
        {
            // If the sender update the state of other panels
            // don't handle the state changed event
            if (!_updatingState)
            {
                _updatingState = true;

                var eventArgs = e as StateChangedEventArgs;
                // Becoming Maximized forces the other items panels to Minimized. Leaving
                // Maximized, or becoming Normal, resets their forced state to None. Layout then
                // runs with animation allowed, including for nested events.
                var toMaximized = eventArgs.NewState == ItemsPanel.State.Maximized;
                var fromMaximized = eventArgs.PreviousState == ItemsPanel.State.Maximized
                    || eventArgs.NewState == ItemsPanel.State.Normal;

                if (toMaximized)
                {
                    UpdatePanelsState(ItemsPanel.State.Minimized, eventArgs.Panel);
                }
                else if (fromMaximized)
                {
                    UpdatePanelsState(ItemsPanel.State.None, eventArgs.Panel);
                }

                _updatingState = false;
            }

            Layout(true);
        }

        /// <summary>
        /// Only visible items panels other than the sender are changed. A Maximized one is first
        /// returned to Normal with the new state, and every one gets ExpandedForcedState set.
        /// </summary>
        private void UpdatePanelsState(ItemsPanel.State newState, ItemsPanel exceptionPanel)
        {
            foreach (var dataPanel in View.VisiblePanels)
            {
                var itemPanel = dataPanel as ItemsPanel;

                if (itemPanel != null && itemPanel != exceptionPanel)
                {
                    var expandedState = itemPanel.ExpandedState;
                    if (expandedState == ItemsPanel.State.Maximized)
                    {
                        itemPanel.SetExpandedStates(ItemsPanel.State.Normal, newState);
                    }

                    itemPanel.ExpandedForcedState = newState;
                }
            }
        }
    }
}
