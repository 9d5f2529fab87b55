/*
 * Tracks which mail items the indexer is currently processing, keyed by entry ID, and relays
 * indexer events through the application's EventDispatcher. On construction it subscribes to the
 * dispatcher's initialization-complete, index-started and index-finished events. Only after
 * initialization completes does it subscribe to the indexer service's commit event, which it
 * forwards through NotifyIndexerCommited. Start and finish events add and remove dictionary
 * entries under a lock and raise monitor notifications after the lock is released.
 */
using System;
using System.Collections.Generic;
using Priberex.Merced.Core.Indexer;
using Priberex.Merced.Outlook.Utilities;
using Priberex.Merced.Utilities;

namespace Priberex.Merced.Outlook.Core
{
    public class IndexerMonitor : IDisposable
    {
        #region Private Members

        private ApplicationContext _context;
        /// <summary>
        /// Handler fields are kept so that unsubscribing removes the same delegate instances that
        /// were added.
        /// </summary>
        private EventHandler<IndexerCommitEventArgs> _indexerCommitedHandler;
        private EventDispatcher.InitializationCompleteHandler _initializationCompleteHandler;
        private EventDispatcher.MailItemIndexStartedHandler _mailItemIndexStartedHandler;
        private EventDispatcher.MailItemIndexFinishedHandler _mailItemIndexFinishedHandler;

        /// <summary>
        /// Maps entry ID to in-progress state. The dictionary object itself is the lock taken by
        /// CurrentItem, IsIndexingEntryId and the start and finish handlers.
        /// </summary>
        Dictionary<string, ItemIndexedState> _indexingEntryIds = new Dictionary<string, ItemIndexedState>();

        #endregion

        #region Constructor

        /// <summary>
        /// A subscription failure is reported and swallowed, so construction still succeeds but the
        /// monitor receives no events.
        /// </summary>
        public IndexerMonitor(ApplicationContext context)
        {
            using (LogMethodCheckPointScope.Create())
            {
                _context = context;

                try
                {
                    SubscribeToEvents();
                }
                catch (Exception e)
                {
                    ExceptionHandler.HandleAndReport(e);
                }
            }
        }

        /// <summary>
        /// Indicates whether the item list is empty.
        /// </summary>
        public bool IsEmpty
        {
            get { return _indexingEntryIds.Count == 0; }
        }

        public int ItemCount
        {
            get { return _indexingEntryIds.Count; }
        }

        /// <summary>
        /// Returns "any" item that is currently being processed (by the indexer).  Used to display in the system center.
        /// </summary>
        public ItemIndexedState CurrentItem
        {
            // Returns the first entry in Dictionary order, which is arbitrary, or null when empty.
            // It enumerates under the lock so that concurrent start or finish events cannot interfere.
            get
            {
                ItemIndexedState item = null;

                lock (_indexingEntryIds)
                {
                    foreach (ItemIndexedState i in _indexingEntryIds.Values)
                    {
                        item = i;
                        break;
                    }
                }

                return item;
            }
        }

        public bool IsIndexingEntryId(string entryId)
        {
            lock (_indexingEntryIds)
            {
                return _indexingEntryIds.ContainsKey(entryId);
            }
        }

        #endregion

        #region Subscription to events

        void SubscribeToEvents()
        {
            // Each method is wrapped through GenericUtilities and the result stored, so
            // UnSubscribeFromEvents can remove exactly these instances.
            _initializationCompleteHandler = GenericUtilities.EventHandler(OnInitializationComplete).Invoke;
            _mailItemIndexStartedHandler = GenericUtilities.EventHandler<ItemState>(OnMailItemIndexStarted).Invoke;
            _mailItemIndexFinishedHandler = GenericUtilities.EventHandler<ItemState>(OnMailItemIndexFinished).Invoke;

            Context.EventDispatcher.InitializationComplete += _initializationCompleteHandler;
            Context.EventDispatcher.MailItemIndexStarted += _mailItemIndexStartedHandler;
            Context.EventDispatcher.MailItemIndexFinished += _mailItemIndexFinishedHandler;
        }

        void UnSubscribeFromEvents()
        {
            Context.EventDispatcher.InitializationComplete -= _initializationCompleteHandler;
            Context.EventDispatcher.MailItemIndexStarted -= _mailItemIndexStartedHandler;
            Context.EventDispatcher.MailItemIndexFinished -= _mailItemIndexFinishedHandler;

            _initializationCompleteHandler = null;
            _mailItemIndexStartedHandler = null;
            _mailItemIndexFinishedHandler = null;
        }

        void SubscribeToIndexerEvents()
        {
            // Called only from OnInitializationComplete, so commit forwarding starts after the
            // dispatcher reports initialization complete.
            _indexerCommitedHandler = GenericUtilities.EventHandler<Object, IndexerCommitEventArgs>(OnIndexerServiceCommitted).Invoke;
            Context.IndexerService.OnAfterCommit += _indexerCommitedHandler;
        }

        void UnsubscribeFromIndexerEvents()
        {
            Context.IndexerService.OnAfterCommit -= _indexerCommitedHandler;
            _indexerCommitedHandler = null;
        }

        #endregion

        #region Properties

        private ApplicationContext Context
        {
            get { return _context; }
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            using (LogMethodCheckPointScope.Create())
            {
                // The indexer subscription is removed before the dispatcher subscriptions, and
                // each stored handler is cleared afterwards.
                UnsubscribeFromIndexerEvents();
                UnSubscribeFromEvents();
            }
        }

        #endregion

        #region Event handlers

        private void OnInitializationComplete()
        {
            SubscribeToIndexerEvents();
        }

        private void OnIndexerServiceCommitted(object sender, IndexerCommitEventArgs e)
        {
            Context.EventDispatcher.NotifyIndexerCommited(e);
        }

        void OnMailItemIndexStarted(ItemState itemState)
        {
            // A repeated start for an entry ID already tracked keeps the original state and start
            // time and raises no second notification.
            bool startNotification = false;
            lock (_indexingEntryIds)
            {
                ItemIndexedState state =
                    new ItemIndexedState()
                        {
                            EntryId = itemState.EntryId,
                            IndexingStartedTime = DateTime.Now,
                            Subject = itemState.Subject
                        };

                if (!_indexingEntryIds.ContainsKey(itemState.EntryId))
                {
                    _indexingEntryIds.Add(itemState.EntryId, state);
                    startNotification = true;
                }
            }

            // Raised outside the lock, so listeners run without the dictionary lock held.
            if (startNotification)
            {
                _context.EventDispatcher.NotifyIndexerMonitorStarted(itemState.EntryId);
            }
        }

        void OnMailItemIndexFinished(ItemState itemState)
        {
            // A finish for an entry ID that was never started, or was already finished, is
            // ignored. Otherwise the entry is removed and its state, stamped with the finish time,
            // is passed on; for example, a finish two seconds after the start yields a state
            // spanning two seconds.
            ItemIndexedState indexedState = null;

            lock (_indexingEntryIds)
            {
                if (_indexingEntryIds.TryGetValue(itemState.EntryId, out indexedState))
                {
                    _indexingEntryIds.Remove(itemState.EntryId);
                }
            }

            if (indexedState != null)
            {
                indexedState.IndexingFinishedTime = DateTime.Now;
                _context.EventDispatcher.NotifyIndexerMonitorFinished(itemState.EntryId, indexedState);
            }
        }
        #endregion
    }
}
