using System;
using System.Threading;
using Priberex.Merced.Outlook.Model;
using Priberex.Merced.Outlook.Utilities;
using Priberex.Merced.Utilities;

namespace Priberex.Merced.Outlook.Core
{
    /// <summary>
    /// Drains the indexing queue into the indexer on its own thread, one entry id at a time,
    /// highest priority first, waiting while the crawler is paused. It also queues mail items that
    /// Outlook reports as changed, so a moved item is brought up to date.
    /// </summary>
    public class OutlookIndexingQueueMonitor : IDisposable
    {
        private ApplicationContext _context;
        private Thread _monitorThread;
        private volatile bool _isDisposed;
        private volatile string _currentEntryId;

        private EventDispatcher.MailItemChangeHandler _mailItemChangeHandler;

        /// <summary>
        /// Raised after each entry id taken from the queue has been handed to the indexer.
        /// </summary>
        public event EventHandler ItemProcessed;

        public OutlookIndexingQueueMonitor(ApplicationContext context)
        {
            using (LogMethodCheckPointScope.Create())
            {
                _context = context;
                _mailItemChangeHandler = GenericUtilities.EventHandler<LightMailItem>(OnMailItemChange).Invoke;
                Context.EventDispatcher.MailItemChange += _mailItemChangeHandler;
            }
        }

        public void Dispose()
        {
            using (LogMethodCheckPointScope.Create())
            {
                // The thread leaves its loop when the queue is disposed and wakes it.
                _isDisposed = true;
                if (_mailItemChangeHandler != null)
                {
                    Context.EventDispatcher.MailItemChange -= _mailItemChangeHandler;
                    _mailItemChangeHandler = null;
                }
            }
        }

        private ApplicationContext Context
        {
            get { return _context; }
        }

        /// <summary>
        /// The entry id taken from the queue and not yet handed to the indexer, or null.
        /// </summary>
        public string CurrentEntryId
        {
            get { return _currentEntryId; }
        }

        /// <summary>
        /// Starts the draining thread; a second call does nothing.
        /// </summary>
        public void StartMonitoring()
        {
            using (LogMethodCheckPointScope.Create())
            {
                if (_monitorThread == null && !_isDisposed)
                {
                    _monitorThread = new Thread(MonitorQueue);
                    _monitorThread.Name = "OutlookIndexingQueueMonitor";
                    _monitorThread.IsBackground = true;
                    _monitorThread.Priority = ThreadPriority.BelowNormal;
                    _monitorThread.Start();
                }
            }
        }

        private void MonitorQueue()
        {
            while (!_isDisposed)
            {
                // An empty id means the queue was disposed.
                string entryId = Context.OutlookIndexingQueue.GetNextOrWait();
                if (string.IsNullOrEmpty(entryId))
                {
                    break;
                }

                _currentEntryId = entryId;
                try
                {
                    if (Context.OutlookCrawler.WaitWhilePaused() && !_isDisposed)
                    {
                        IndexerUtilities.SyncMailItem(entryId);
                    }
                }
                catch (Exception ex)
                {
                    ReportingUtilities.ReportException(ex, Priberex.Reporting.ReportingMode.Log);
                }
                finally
                {
                    _currentEntryId = null;
                }

                var handler = ItemProcessed;
                if (handler != null)
                {
                    handler(this, EventArgs.Empty);
                }
            }
        }

        private void OnMailItemChange(LightMailItem lightMailItem)
        {
            var mailItem = lightMailItem.CreateRdoMailItem();
            using (ComObjectScope.Create(mailItem))
            {
                Context.OutlookIndexingQueue.EnqueueMailItemIfValid(mailItem);
            }
        }
    }
}
