/*
 * Holds a priority queue of Outlook entry IDs waiting to be indexed, shared between producer and
 * consumer threads. Producers call EnqueueMailItemIfValid or EnqueueItem, which score the item
 * with an ItemPriorityCalculator, add its entry ID and pulse any waiting consumers. A consumer
 * blocks in GetNextOrWait until an ID arrives or Dispose wakes it. Enqueue, dequeue and lookup run
 * under _queueLock, while IndexingQueueModified is raised outside the lock after each enqueue and
 * after each dequeue that yields an ID.
 */
using System;
using System.Threading;
using Priberex.Collections.Generic;
using Priberex.Merced.Outlook.Utilities;
using Priberex.Merced.Utilities;

namespace Priberex.Merced.Outlook.Core
{
    public class OutlookIndexingQueue : IDisposable
    {
        private ApplicationContext _applicationContext;

        #region IDisposable Members

        /// <summary>
        /// Runs once, guarded by _isDisposed. PulseAll wakes consumers blocked in GetNextOrWait;
        /// they then see _isDisposed and leave their loop without an entry.
        /// </summary>
        public void Dispose()
        {
            using (LogMethodCheckPointScope.Create())
            {
                if (!_isDisposed)
                {
                    _isDisposed = true;
                    _priorityCalculator = null;
                    lock (_queueLock)
                    {
                        Monitor.PulseAll(_queueLock); // Force any waiting threads to return with nulls
                    }
                }
            }
        }

        private bool _isDisposed = false;
        #endregion

        public event EventHandler IndexingQueueModified;

        void OnModified()
        {
            if (IndexingQueueModified != null)
            {
                IndexingQueueModified(this, null);
            }
        }

        private ApplicationContext Context
        {
            get { return _applicationContext; }
        }
        /// <summary>
        /// Keys are entry IDs and values are the long priorities from the calculator.
        /// </summary>
        private MutablePriorityQueue<string, long> _queue = new MutablePriorityQueue<string, long>();
        private object _queueLock = new object();
        private ItemPriorityCalculator _priorityCalculator;

        public OutlookIndexingQueue(ApplicationContext context)
        {
            using (LogMethodCheckPointScope.Create())
            {
                _applicationContext = context;
                _priorityCalculator = new ItemPriorityCalculator(context);
            }
        }

        /// <summary>
        /// A null or empty ID returns false without querying the queue.
        /// </summary>
        public bool HasEntryId(string entryId)
        {
            bool retVal = false;

            lock (_queueLock)
            {
                if (!string.IsNullOrEmpty(entryId))
                {
                    retVal = _queue.HasItem(entryId);
                }
            }
            return retVal;
        }

        public void EnqueueMailItemIfValid(Redemption.RDOMail mailItem)
        {
            try
            {
                // The checks run in order: non-null, still valid, supported message class, then
                // folder settings allowing indexing. Any exception is logged and swallowed, so one
                // bad item does not reach the caller.
                if (mailItem != null && mailItem.IsValid() && OutlookUtilities.IsSupportedMessageClass(mailItem.MessageClass) && Context.FolderSettingsManager.IsMailItemIdexable(mailItem))
                {
                    LogUtilities.LogMethodInfo("\"" + mailItem.Subject + "\"");
                    ItemState item = IndexerUtilities.CreateItemStateFromMailItem(mailItem);
                    if (item != null)
                    {
                        EnqueueItem(item);
                    }
                }
            }
            catch (Exception e)
            {
                ReportingUtilities.ReportException(e, Priberex.Reporting.ReportingMode.Log);
            }
        }

        public void EnqueueItem(ItemState itemState)
        {
            // The priority is computed before the lock is taken, which keeps the calculator's work
            // out of the critical section.
            long priority = _priorityCalculator.CalculateItemPriority(itemState);
            lock (_queueLock)
            {
                _queue.Enqueue(itemState.EntryId, priority);
                TraceEx.WriteLine("Queuing item: EntryId = {0}, StableId = {1}, Sender = {2}", itemState.EntryId, itemState.StableId, itemState.Subject);
                Monitor.PulseAll(_queueLock); // Wake any waiting threads to pick up the new item
            }
            OnModified();
        }
        /// <summary>
        /// Loops because Wait can return with nothing to take, for example when another consumer
        /// took the item first. It exits on a non-empty ID or on disposal; in the disposal case it
        /// returns a null or empty value. The modified event fires only when a real ID is returned.
        /// </summary>
        public string GetNextOrWait()
        {
            string entryId = string.Empty;
            while (string.IsNullOrEmpty(entryId) && !_isDisposed)
            {
                lock (_queueLock)
                {
                    entryId = _queue.Dequeue();
                    if (string.IsNullOrEmpty(entryId) && !_isDisposed)
                    {
                        Monitor.Wait(_queueLock);
                    }
                }
            }
            if (!string.IsNullOrEmpty(entryId))
            {
                OnModified();
            }
            return entryId;
        }
        public bool IsEmpty
        {
            get { return _queue.Count == 0; }
        }

        public int ItemCount
        {
            get { return _queue.Count; }
        }

    }
}
