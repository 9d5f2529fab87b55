#region Using
using System;
using System.Collections.Generic;
using Priberex.Merced.Outlook.Core;
using Priberex.Merced.Outlook.Ui.Views;
using Priberex.Merced.Outlook.Utilities;
using Priberex.Merced.Utilities;
#endregion

namespace Priberex.Merced.Outlook.Ui.Core
{
    /// <summary>
    /// The ViewHistory class is responsible for managing view history.
    /// </summary>
    public class ViewHistory : IDisposable
    {
        #region Private Members

        // SideBarController that owns this ViewHistory object.
        private OutlookSideBarController _controller;

        // The list of ViewHistoryItem objects representing views in the history.
        private List<ViewHistoryItem> _viewHistoryItems;

        /// <summary>
        /// Most recently visited views, newest first; each view appears once, since a revisit
        /// replaces the older entry. Unlike the back list, it is never emptied by a programmatic
        /// switch.
        /// </summary>
        private List<ViewHistoryItem> _recentViewItems;

        // Information about the last activated view.
        private ViewActivatedEventArgs _lastActivatedViewArguments;

        // A flag indicating if we are currently processing a backwards navigation request.
        private bool _isNavigatingBack;

        // Event handlers for event subscribed by this class.
        private EventDispatcher.ViewActivatedHandler _viewActivatedHandler;
        private EventDispatcher.ViewDeactivatedHandler _viewDeactivatedHandler;

        #endregion

        #region Constructors

        /// <summary>
        /// ViewHistory constructor.
        /// </summary>
        /// <param name="controller"></param>
        public ViewHistory(OutlookSideBarController controller)
        {
            _controller = controller;
            _viewHistoryItems = new List<ViewHistoryItem>();
            _recentViewItems = new List<ViewHistoryItem>();

            // Handlers are stored in fields so Dispose can remove the same delegate instances; a
            // fresh delegate would not unsubscribe.
            SubscribeToEvents();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Releases all resources acquired by the class.
        /// </summary>
        public void Dispose()
        {
            // Unsubscribe before nulling the lists, otherwise a late deactivation event would
            // reach CreateHistoryItem with a null list.
            UnSubscribeFromEvents();
            _viewHistoryItems.Clear();
            _viewHistoryItems = null;

            _recentViewItems.Clear();
            _recentViewItems = null;

            _lastActivatedViewArguments = null;
        }

        /// <summary>
        /// Returns the previous ViewHistoryItem in the view history.
        /// </summary>
        /// <returns>A ViewHistoryItem object.</returns>
        public ViewHistoryItem GetPreviousHistoryItem()
        {
            // The back list is a stack: the last element is the most recent view. Returns null
            // when empty.
            ViewHistoryItem previousHistoryItem = null;

            if (_viewHistoryItems.Count > 0)
            {
                previousHistoryItem = _viewHistoryItems[_viewHistoryItems.Count - 1];
            }

            return previousHistoryItem;
        }

        /// <summary>
        /// Causes the previous ViewHistoryItem to become active and removes the item from the history list.
        /// </summary>
        /// <param name="arguments">A ViewActivatedEventArgs instance used to set the state of the new active view.</param>
        public void NavigateBack(ViewActivatedEventArgs arguments)
        {
            if (_viewHistoryItems.Count > 0)
            {
                ViewHistoryItem ViewHistoryItem = _viewHistoryItems[_viewHistoryItems.Count - 1];
                // Pop before activating, because activating raises ViewDeactivated for the current
                // view, which must not be pushed back.
                _viewHistoryItems.Remove(_viewHistoryItems[_viewHistoryItems.Count - 1]);
                // Suppresses recording the view being left; OnViewActivated clears the flag once
                // the target view is active.
                _isNavigatingBack = true;
                ViewHistoryItem.ActivateView(arguments);
            }
        }


        /// <summary>
        /// Activates the given View History
        /// </summary>
        /// <param name="historyItem"></param>
        /// <param name="arguments"></param>
        public void NavigateToViewHistoryItem(ViewHistoryItem historyItem, ViewActivatedEventArgs arguments)
        {
            if (historyItem != null)
            {
                // Unlike NavigateBack, the back list is left untouched and the leaving view is
                // still recorded.
                historyItem.ActivateView(arguments);
            }
        }

        /// <summary>
        /// The count of the number of recent view items in the view history.
        /// </summary>
        public int RecentViewItemsCount
        {
            get { return _recentViewItems.Count; }
        }


        /// <summary>
        /// Returns the complete view history
        /// </summary>
        /// <returns>A list of ViewHistoryItem objects.</returns>
        public IEnumerable<ViewHistoryItem> GetRecentViewItems()
        {
            // Lazy enumeration: modifying the list while a caller is iterating, such as by a view
            // switch, makes the enumerator throw.
            foreach (var existingItem in _recentViewItems)
            {
                yield return existingItem;
            }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the count of the number of items in the view history.
        /// </summary>
        public int Depth
        {
            get { return _viewHistoryItems.Count; }
        }

        #endregion

        #region Private Properties

        /// <summary>
        /// Gets the SideBarController associated with this ViewHistory object.
        /// </summary>
        private OutlookSideBarController Controller
        {
            get { return _controller; }
        }

        #endregion

        #region Event Subscription EventHandlers
        private void SubscribeToEvents()
        {
            // Handlers are wrapped by GenericUtilities.EventHandler before being attached to the
            // dispatcher.
            _viewActivatedHandler = new EventDispatcher.ViewActivatedHandler(GenericUtilities.EventHandler<ViewActivatedEventArgs>(OnViewActivated).Invoke);
            _viewDeactivatedHandler = new EventDispatcher.ViewDeactivatedHandler(GenericUtilities.EventHandler<ViewPanel, ViewActivatedEventArgs>(OnViewDeactivated).Invoke);

            Controller.Context.EventDispatcher.ViewActivated += _viewActivatedHandler;
            Controller.Context.EventDispatcher.ViewDeactivated += _viewDeactivatedHandler;
        }

        private void UnSubscribeFromEvents()
        {
            Controller.Context.EventDispatcher.ViewActivated -= _viewActivatedHandler;
            Controller.Context.EventDispatcher.ViewDeactivated -= _viewDeactivatedHandler;
            _viewActivatedHandler = null;
            _viewDeactivatedHandler = null;
        }

        private void OnViewActivated(ViewActivatedEventArgs arguments)
        {
            // Clearing here ends the back navigation started in NavigateBack, so later switches
            // are recorded again.
            _lastActivatedViewArguments = arguments;
            _isNavigatingBack = false;
        }

        private void OnViewDeactivated(ViewPanel deactivatingView, ViewActivatedEventArgs arguments)
        {
            /*
             * We create a ViewHistoryItem for the deactivating view. Since we are now 
             * creating the history item in response to an event for DEACTIVATING a view
             * we don't have the an allowance of the activation args for the soon to be
             * activated view. But sleuthing this info isn't that hard.
            */

            bool manualActivation = arguments.ActivatedManually;
            // The args describe the view being activated, so its manual flag decides how the view
            // being left is recorded.
            CreateHistoryItem(deactivatingView, manualActivation);
        }

        #endregion

        /// <summary>
        /// Creates a ViewHistoryItem for the given view.
        /// </summary>
        /// <param name="view">The view from which to create a history item.</param>
        private void CreateHistoryItem(ViewPanel view, bool manualActivation)
        {
            // The dispatcher is shared; only views belonging to this controller are recorded.
            if (view.SideBarController == Controller)
            {
                if (_isNavigatingBack == false)
                {
				    // A null item means the view opts out of history, and it then touches neither
				    // list.
				    ViewHistoryItem viewHistoryItem = view.CreateHistoryItem();

                    // Discard view histories from search results views.
                    if (viewHistoryItem != null)
                    {
						if (manualActivation)
	                    {
		                    _viewHistoryItems.Add(viewHistoryItem);
	                    }
						else
						{
							// A switch not made by the user resets the back stack, so Back cannot
							// return to views left before it.
							_viewHistoryItems.Clear();
						}
                    }

                    // Add the history to the list of visited items (overriding previously visited views)
                    // Search result views are not recorded in the recent view history.
                    if (viewHistoryItem != null)
                    {
                        foreach (var existingItem in _recentViewItems)
                        {
                            if (existingItem.Compare(viewHistoryItem))
                            {
                                // Break right after removing, since the foreach enumerator is
                                // invalid once the list changes; at most one match is removed.
                                _recentViewItems.Remove(existingItem);
                                break;
                            }
                        }

                        _recentViewItems.Insert(0, viewHistoryItem);
                    }
                    // Depth is the back stack size after this change, e.g. 3 after three manual
                    // switches.
                    LogUtilities.LogMethodInfo(String.Format("ViewDepth = {0}", Depth.ToString()));
                }
            }
        }
    }
}
