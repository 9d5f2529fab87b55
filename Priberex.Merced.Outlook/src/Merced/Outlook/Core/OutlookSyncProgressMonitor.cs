using System;
using Priberex.Merced.Outlook.Utilities;
using Priberex.Merced.Utilities;

namespace Priberex.Merced.Outlook.Core
{
    /// <summary>
    /// Follows the crawler, the indexing queue and the items in the indexer, and reports the
    /// progress through EventDispatcher.NotifyItemSyncProgressChanged whenever it changes. It ends
    /// the crawl once the crawler is Indexing and nothing is left to index.
    /// </summary>
    public class OutlookSyncProgressMonitor : IDisposable
    {
        public enum ProgressStatus
        {
            Idle,
            Paused,
            Analyzing,
            IndexingNew,
            IndexingOld
        }

        private ApplicationContext _context;
        private readonly object _progressLock = new object();
        private int _indexedItemsCount;
        private int _totalIndexedItemsCount;
        private DateTime _crawlStartTime = DateTime.Now;
        private ProgressStatus _lastStatus = ProgressStatus.Idle;
        private int _lastItemsToIndexCount;
        private int _lastIndexedItemsCount;

        private OutlookCrawler.OutlookCrawlerHandler _crawlerStartedHandler;
        private OutlookCrawler.OutlookCrawlerHandler _crawlerChangedHandler;
        private EventHandler _queueModifiedHandler;
        private EventHandler _itemProcessedHandler;
        private EventDispatcher.ItemMonitorFinishedHandler _indexerMonitorFinishedHandler;

        public OutlookSyncProgressMonitor(ApplicationContext context)
        {
            using (LogMethodCheckPointScope.Create())
            {
                _context = context;

                _crawlerStartedHandler = GenericUtilities.EventHandler(OnCrawlerStarted).Invoke;
                _crawlerChangedHandler = GenericUtilities.EventHandler(UpdateProgress).Invoke;
                _queueModifiedHandler = GenericUtilities.EventHandler<object, EventArgs>(OnQueueChanged).Invoke;
                _itemProcessedHandler = GenericUtilities.EventHandler<object, EventArgs>(OnItemProcessed).Invoke;
                _indexerMonitorFinishedHandler = GenericUtilities.EventHandler<string, ItemIndexedState>(OnIndexerMonitorFinished).Invoke;

                Context.OutlookCrawler.OutlookCrawlerStarted += _crawlerStartedHandler;
                Context.OutlookCrawler.OutlookCrawlerFinished += _crawlerChangedHandler;
                Context.OutlookCrawler.OutlookCrawlerPaused += _crawlerChangedHandler;
                Context.OutlookCrawler.OutlookCrawlerResumed += _crawlerChangedHandler;
                Context.OutlookIndexingQueue.IndexingQueueModified += _queueModifiedHandler;
                Context.OutlookIndexingQueueMonitor.ItemProcessed += _itemProcessedHandler;
                Context.EventDispatcher.IndexerMonitorFinished += _indexerMonitorFinishedHandler;
            }
        }

        public void Dispose()
        {
            using (LogMethodCheckPointScope.Create())
            {
                if (_crawlerStartedHandler != null)
                {
                    Context.OutlookCrawler.OutlookCrawlerStarted -= _crawlerStartedHandler;
                    Context.OutlookCrawler.OutlookCrawlerFinished -= _crawlerChangedHandler;
                    Context.OutlookCrawler.OutlookCrawlerPaused -= _crawlerChangedHandler;
                    Context.OutlookCrawler.OutlookCrawlerResumed -= _crawlerChangedHandler;
                    Context.OutlookIndexingQueue.IndexingQueueModified -= _queueModifiedHandler;
                    Context.OutlookIndexingQueueMonitor.ItemProcessed -= _itemProcessedHandler;
                    Context.EventDispatcher.IndexerMonitorFinished -= _indexerMonitorFinishedHandler;
                    _crawlerStartedHandler = null;
                }
            }
        }

        private ApplicationContext Context
        {
            get { return _context; }
        }

        /// <summary>
        /// Items waiting in the queue, taken from it but not yet in the indexer, and in the indexer.
        /// </summary>
        public int ItemsToIndexCount
        {
            get
            {
                int count = Context.OutlookIndexingQueue.ItemCount + Context.IndexerMonitor.ItemCount;
                string currentEntryId = Context.OutlookIndexingQueueMonitor.CurrentEntryId;
                if (currentEntryId != null && !Context.IndexerMonitor.IsIndexingEntryId(currentEntryId))
                {
                    count++;
                }
                return count;
            }
        }

        /// <summary>
        /// Items taken through indexing since the current (or last) crawl started.
        /// </summary>
        public int IndexedItemsCount
        {
            get { return _indexedItemsCount; }
        }

        /// <summary>
        /// Items taken through indexing since start-up.
        /// </summary>
        public int TotalIndexedItemsCount
        {
            get { return _totalIndexedItemsCount; }
        }

        public bool IsPaused
        {
            get { return Context.OutlookCrawler.IsCrawlingPaused; }
        }

        public bool IsInProgress
        {
            get { return CurrentProgressStatus != ProgressStatus.Idle; }
        }

        /// <summary>
        /// Paused wins; then Analyzing while the folders are read; then items left to index are
        /// old mail during a crawl and new mail otherwise.
        /// </summary>
        public ProgressStatus CurrentProgressStatus
        {
            get
            {
                if (Context.OutlookCrawler.IsCrawlingPaused)
                {
                    return ProgressStatus.Paused;
                }
                if (Context.OutlookCrawler.IsCrawling && Context.OutlookCrawler.Status == OutlookCrawler.CrawlerStatus.Analyzing)
                {
                    return ProgressStatus.Analyzing;
                }
                if (ItemsToIndexCount > 0)
                {
                    return Context.OutlookCrawler.IsCrawling ? ProgressStatus.IndexingOld : ProgressStatus.IndexingNew;
                }
                return ProgressStatus.Idle;
            }
        }

        /// <summary>
        /// The time the items left would take at the pace of this crawl so far, in whole seconds;
        /// zero before the first item is done.
        /// </summary>
        public TimeSpan GetNormalizedIndexingTimeLeft()
        {
            int indexedItemsCount = _indexedItemsCount;
            if (indexedItemsCount == 0)
            {
                return TimeSpan.Zero;
            }
            double secondsPerItem = DateTime.Now.Subtract(_crawlStartTime).TotalSeconds / indexedItemsCount;
            return TimeSpan.FromSeconds(Math.Ceiling(secondsPerItem * ItemsToIndexCount));
        }

        /// <summary>
        /// Ends a crawl that has nothing left to index, and notifies when the status or the counts
        /// changed since the last notification.
        /// </summary>
        public void UpdateProgress()
        {
            // Its Finished event comes back here, so this is done outside the lock.
            if (Context.OutlookCrawler.IsCrawling &&
                Context.OutlookCrawler.Status == OutlookCrawler.CrawlerStatus.Indexing &&
                ItemsToIndexCount == 0)
            {
                Context.OutlookCrawler.FinishCrawling();
            }

            bool changed;
            lock (_progressLock)
            {
                var status = CurrentProgressStatus;
                int itemsToIndexCount = ItemsToIndexCount;
                changed = status != _lastStatus || itemsToIndexCount != _lastItemsToIndexCount || _indexedItemsCount != _lastIndexedItemsCount;
                _lastStatus = status;
                _lastItemsToIndexCount = itemsToIndexCount;
                _lastIndexedItemsCount = _indexedItemsCount;
            }

            if (changed)
            {
                Context.EventDispatcher.NotifyItemSyncProgressChanged();
            }
        }

        private void OnCrawlerStarted()
        {
            lock (_progressLock)
            {
                _indexedItemsCount = 0;
                _crawlStartTime = DateTime.Now;
            }
            UpdateProgress();
        }

        private void OnQueueChanged(object sender, EventArgs e)
        {
            UpdateProgress();
        }

        /// <summary>
        /// The indexer monitor has already dropped the item when this is raised.
        /// </summary>
        private void OnIndexerMonitorFinished(string entryId, ItemIndexedState state)
        {
            UpdateProgress();
        }

        private void OnItemProcessed(object sender, EventArgs e)
        {
            lock (_progressLock)
            {
                _indexedItemsCount++;
                _totalIndexedItemsCount++;
            }
            UpdateProgress();
        }
    }
}
