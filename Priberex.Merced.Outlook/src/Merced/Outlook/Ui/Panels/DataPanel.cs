/*
 * Provides the shared base for a view's panels. It holds the owning view, the size mode, whether
 * the panel shows in the minimized view, and whether a separator precedes it. It keeps a
 * three-step loading state that raises LoadingStateChanged only on real changes. It also offers
 * virtual hooks for state, content and height, and the default height hooks keep a panel at its
 * current height.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Priberex.Merced.Outlook.Core;
using Priberex.Merced.Outlook.Ui.Controls;
using Priberex.Merced.Outlook.Ui.Core;
using Priberex.Merced.Outlook.Ui.Views;

namespace Priberex.Merced.Outlook.Ui.Panels
{
    /// <summary>
    /// Base of every panel of a view: its place in the layout, its loading state and the hooks
    /// the panels override to fill, clear and size themselves.
    /// </summary>
    public class DataPanel : PanelEx
    {
        public enum PanelSizeMode
        {
            Fixed,
            DynamicFlexible,
            DynamicSnappable
        }

        public enum PanelLoadingState
        {
            NotLoaded,
            Loading,
            Loaded
        }

        public delegate void LoadingStateChangedHandler(DataPanel panel);

        public event LoadingStateChangedHandler LoadingStateChanged;

        public event EventHandler ContentChanged;

        private PanelLoadingState _loadingState = PanelLoadingState.NotLoaded;

        public ViewPanel View { get; set; }

        public PanelSizeMode SizeMode { get; set; }

        public bool IncludeInMinimizedView { get; set; }

        public bool SeparateFromPreviousPanel { get; set; }

        public PanelLoadingState LoadingState
        {
            get { return _loadingState; }
        }

        public OutlookSideBarController SideBarController
        {
            // Without an owning view there is no controller, so callers get null until View is
            // set.
            get { return View != null ? View.SideBarController : null; }
        }

        protected ApplicationContext Context
        {
            get { return MercedAddIn.Context; }
        }

        #region Overridables

        public virtual void ClearControl()
        {
            ChangeLoadingState(PanelLoadingState.NotLoaded);
        }

        public virtual void SaveState()
        {
        }

        public virtual void LoadState()
        {
        }

        public virtual int CalculateMinimumHeight()
        {
            return Height;
        }

        public virtual int CalculateMaximumHeight()
        {
            // The default maximum equals the minimum, which defaults to the current height, so a
            // panel that overrides neither stays fixed in size.
            return CalculateMinimumHeight();
        }

        public virtual int CalculateHeight(int suggestedHeight)
        {
            // The suggested height is clamped between minimum and maximum. For example, with
            // minimum 40 and maximum 120, a suggestion of 200 gives 120 and a suggestion of 10
            // gives 40. If a subclass returns a maximum below its minimum, the maximum wins.
            return Math.Min(Math.Max(suggestedHeight, CalculateMinimumHeight()), CalculateMaximumHeight());
        }

        protected virtual ArrayList OnInitializeItems(Utilities.NodeEnumerator nodeEnumerator)
        {
            return new ArrayList();
        }

        protected virtual ArrayList OnInitializeItems(IEnumerable<Model.Item> items)
        {
            // The items are copied into a new list, so later changes to the source sequence do not
            // affect the returned list.
            return new ArrayList(new List<Model.Item>(items));
        }

        protected virtual void UpdateListContent(ArrayList itemsToAdd)
        {
        }

        protected virtual void UpdateControl()
        {
            Invalidate();
        }

        protected virtual void OnSearchModified(string newSearchString)
        {
        }

        protected virtual void AddButtons()
        {
        }

        #endregion

        #region Loading state

        protected void OnConrolLoading()
        {
            ChangeLoadingState(PanelLoadingState.Loading);
        }

        protected virtual void OnControlLoaded()
        {
            ChangeLoadingState(PanelLoadingState.Loaded);
        }

        private void ChangeLoadingState(PanelLoadingState state)
        {
            // Setting the same state again raises nothing, so a repeated OnControlLoaded or
            // ClearControl notifies listeners only once.
            if (_loadingState != state)
            {
                _loadingState = state;
                if (LoadingStateChanged != null)
                {
                    LoadingStateChanged(this);
                }
            }
        }

        protected void RaiseContentChanged()
        {
            // ContentChanged is raised only when a subclass calls this method; loading-state
            // changes do not raise it.
            if (ContentChanged != null)
            {
                ContentChanged(this, EventArgs.Empty);
            }
        }

        #endregion
    }
}
