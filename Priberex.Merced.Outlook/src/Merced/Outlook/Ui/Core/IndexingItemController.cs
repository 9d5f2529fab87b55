using System;
using Priberex.Merced.Outlook.Core;
using Priberex.Merced.Outlook.Ui.Controls;
using Priberex.Merced.Outlook.Utilities;
using Priberex.Merced.Outlook.Model;

namespace Priberex.Merced.Outlook.Ui.Core
{
    /// <summary>
    /// Handles indexing item update status
    /// </summary>
    public class IndexingItemController : IDisposable
    {
        #region Fields

        /// <summary>
        /// The label which will be displayed on ItemsSearchedPanel or SyncPanel
        /// </summary>
        private LabelEx _label;

        #endregion Fields

        #region Events

        /// <summary>
        /// Kept in a field so that Dispose can remove the same delegate instance; a freshly built
        /// delegate would not match the subscribed one.
        /// </summary>
        private Priberex.Merced.Outlook.Core.EventDispatcher.ItemSyncProgressChangedHandler _itemSyncProgressChangedHandler;

        #endregion Events

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="IndexingItemController"/> class.
        /// </summary>
        public IndexingItemController(LabelEx label)
        {
            _label = label;

            // Subscribe before the first update so a progress change raised during construction is
            // not missed; the initial update fills the label without waiting for an event.
            SubscribeToEvents();
            UpdateIndexingStatus();
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Performs appllication-defined task associated with releasing, releasing, or
        /// resetting unmanaged resource.
        /// </summary>
        public void Dispose()
        {
            // Removes the handler so the dispatcher stops calling into a controller whose label
            // may already be gone.
            UnSubscribeFromEvents();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the context.
        /// </summary>
        /// <value>
        /// The context.
        /// </value>
        private ApplicationContext Context
        {
            get { return MercedAddIn.Context; }
        }

        #endregion

        #region Subscription To Events

        /// <summary>
        /// Subscribes to events.
        /// </summary>
        private void SubscribeToEvents()
        {
            // Context can be null, in which case no handler is attached and the label only gets
            // the initial update.
            if (Context != null)
            {
                _itemSyncProgressChangedHandler = ((Action)OnOutlookSyncProgressChanged).EventHandler().Invoke;
                Context.EventDispatcher.ItemSyncProgressChanged += _itemSyncProgressChangedHandler;
            }
        }

        /// <summary>
        /// Unsubscribes from events.
        /// </summary>
        private void UnSubscribeFromEvents()
        {
            if (Context != null)
            {
                // Nulling the field afterwards makes a second Dispose a harmless removal of a null
                // handler.
                Context.EventDispatcher.ItemSyncProgressChanged -= _itemSyncProgressChangedHandler;
                _itemSyncProgressChangedHandler = null;
            }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Called when outlook sync progress changed.
        /// </summary>
        private void OnOutlookSyncProgressChanged()
        {
            UpdateIndexingStatus();
        }

        #endregion

        #region Updating UI

        /// <summary>
        /// Updates the indexing status.
        /// </summary>
        private void UpdateIndexingStatus()
        {
            // Progress events may arrive off the UI thread; label text must only be set on the
            // thread that owns the control, so the update is posted there asynchronously.
            if (UiUtilities.InvokeRequired)
            {
                UiUtilities.InvokeAsync(UpdateStatusImpl);
                return;
            }

            UpdateStatusImpl();
        }

        /// <summary>
        /// The implementation of updating the indexing status.
        /// </summary>
        private void UpdateStatusImpl()
        {
            // The label can be disposed while a posted update is still queued, so the check runs
            // at execution time rather than when the update was requested.
            if (Context != null && Context.IndexerMonitor != null && _label != null && !_label.IsDisposed && !_label.Disposing)
            {
                var currentItem = Context.IndexerMonitor.CurrentItem;

                if (currentItem != null)
                {
                    _label.Text = currentItem.Subject;
                }
                else
                {
                    // No current item clears the label rather than leaving the last subject shown.
                    _label.Text = string.Empty;
                }
            }
        }

        #endregion
    }
}
