using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using Priberex.Merced.Outlook.Model;
using Priberex.Merced.Outlook.Utilities;
using Priberex.Merced.Utilities;
using Redemption;

namespace Priberex.Merced.Outlook.Core
{
    /// <summary>
    /// Walks the folders chosen for indexing and their items. A crawl runs from StartCrawling to
    /// FinishCrawling: first Analyzing (the folders are read), then Indexing (the queue drains).
    /// While paused, every thread that calls WaitWhilePaused waits, and the indexer service is
    /// paused too.
    /// </summary>
    public class OutlookCrawler : IDisposable
    {
        public delegate void OutlookCrawlerHandler();

        public delegate void UiResp_MessageProcessedHandler(int current, int total);

        public delegate void UiResp_ThreadFinishedHandler();

        public enum CrawlerStatus
        {
            Idle,
            Analyzing,
            Indexing
        }

        private ApplicationContext _context;
        private readonly object _stateLock = new object();
        private readonly ManualResetEvent _runningEvent = new ManualResetEvent(true);
        private volatile bool _isCrawling;
        private volatile bool _isPaused;
        private volatile bool _isDisposed;
        private CrawlerStatus _status = CrawlerStatus.Idle;

        public event OutlookCrawlerHandler OutlookCrawlerStarted;
        public event OutlookCrawlerHandler OutlookCrawlerFinished;
        public event OutlookCrawlerHandler OutlookCrawlerPaused;
        public event OutlookCrawlerHandler OutlookCrawlerResumed;

        public event UiResp_MessageProcessedHandler UiResp_MessageProcessed;
        public event UiResp_ThreadFinishedHandler UiResp_ThreadFinished;

        public OutlookCrawler(ApplicationContext context)
        {
            using (LogMethodCheckPointScope.Create())
            {
                _context = context;
            }
        }

        public void Dispose()
        {
            using (LogMethodCheckPointScope.Create())
            {
                // Waiting threads are let go so they see the flag and stop.
                _isDisposed = true;
                _runningEvent.Set();
            }
        }

        public bool IsCrawling
        {
            get { return _isCrawling; }
        }

        public bool IsCrawlingPaused
        {
            get { return _isPaused; }
        }

        public CrawlerStatus Status
        {
            get { return _status; }
        }

        private ApplicationContext Context
        {
            get { return _context; }
        }

        #region Crawl state

        /// <summary>
        /// Returns false, and changes nothing, when a crawl is already running.
        /// </summary>
        public bool StartCrawling()
        {
            lock (_stateLock)
            {
                if (_isCrawling || _isDisposed)
                {
                    return false;
                }
                _isCrawling = true;
                _status = CrawlerStatus.Analyzing;
            }
            Raise(OutlookCrawlerStarted);
            return true;
        }

        public void BeginIndexing()
        {
            _status = CrawlerStatus.Indexing;
        }

        public void FinishCrawling()
        {
            lock (_stateLock)
            {
                if (!_isCrawling)
                {
                    return;
                }
                _isCrawling = false;
                _status = CrawlerStatus.Idle;
            }
            Raise(OutlookCrawlerFinished);
        }

        public void PauseCrawler()
        {
            lock (_stateLock)
            {
                if (_isPaused)
                {
                    return;
                }
                _isPaused = true;
                _runningEvent.Reset();
            }
            IndexerUtilities.PauseIndexer();
            Raise(OutlookCrawlerPaused);
        }

        public void ResumeCrawler()
        {
            lock (_stateLock)
            {
                if (!_isPaused)
                {
                    return;
                }
                _isPaused = false;
                _runningEvent.Set();
            }
            IndexerUtilities.ResumeIndexer();
            Raise(OutlookCrawlerResumed);
        }

        /// <summary>
        /// Blocks the calling thread while the crawler is paused; returns false once disposed.
        /// </summary>
        public bool WaitWhilePaused()
        {
            _runningEvent.WaitOne();
            return !_isDisposed;
        }

        private static void Raise(OutlookCrawlerHandler handler)
        {
            if (handler != null)
            {
                handler();
            }
        }

        #endregion

        #region Folders and items

        /// <summary>
        /// The chosen folders and every indexable folder below them, each once. The caller
        /// releases them.
        /// </summary>
        public List<RDOFolder> GetFoldersToCrawl()
        {
            var folders = new List<RDOFolder>();
            var entryIds = new HashSet<string>();
            foreach (RDOFolder folder in Context.FolderSettingsManager.SuperFoldersToInclude)
            {
                AddFolderToCrawl(folder, folders, entryIds);
            }
            return folders;
        }

        private void AddFolderToCrawl(RDOFolder folder, List<RDOFolder> folders, HashSet<string> entryIds)
        {
            if (_isDisposed || folder == null || !folder.IsValid() || !entryIds.Add(folder.EntryID))
            {
                return;
            }

            if (Context.FolderSettingsManager.IsFolderIndexable(folder))
            {
                folders.Add(folder);
            }

            using (var scope = new ComObjectScope<RDOFolders>(folder.Folders))
            {
                foreach (RDOFolder subFolder in scope.Object)
                {
                    AddFolderToCrawl(subFolder, folders, entryIds);
                }
            }
        }

        /// <summary>
        /// Hands each valid mail item of the folder to the visitor, one at a time, waiting while
        /// paused and paced by the Outlook throttler. Stops once disposed.
        /// </summary>
        public void CrawlFolder(RDOFolder folder, Action<RDOMail> visitor)
        {
            using (var items = new ComObjectScope<RDOItems>(folder.Items))
            {
                foreach (object item in items.Object)
                {
                    RDOMail mailItem = item as RDOMail;
                    using (ComObjectScope.Create(mailItem))
                    {
                        if (!WaitWhilePaused())
                        {
                            break;
                        }
                        if (Context.OutlookThrottler != null)
                        {
                            Context.OutlookThrottler.BeforeNextCall();
                        }
                        if (mailItem != null && mailItem.IsValid())
                        {
                            try
                            {
                                visitor(mailItem);
                            }
                            catch (Exception ex)
                            {
                                ReportingUtilities.ReportException(ex, Priberex.Reporting.ReportingMode.Log);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs the visitor over every mail item of the folders to crawl as one crawl; does nothing
        /// when another crawl is running.
        /// </summary>
        private void CrawlAllMailItems(Action<RDOFolder, RDOMail> visitor)
        {
            if (!StartCrawling())
            {
                return;
            }
            try
            {
                var folders = GetFoldersToCrawl();
                using (EnumerableOfComObjectsScope<RDOFolder>.Create(folders))
                {
                    foreach (var folder in folders)
                    {
                        CrawlFolder(folder, mailItem => visitor(folder, mailItem));
                    }
                }
            }
            finally
            {
                FinishCrawling();
            }
        }

        #endregion

        #region Debug scans

        /// <summary>
        /// Writes one line per mail item of the indexed folders (folder, entry id, stable id,
        /// subject) to a file in the temp folder and logs its name.
        /// </summary>
        public void ExportMailMessages()
        {
            using (LogMethodInfoScope.Create())
            {
                string fileName = Path.Combine(Path.GetTempPath(), string.Format("MailMessages_{0}.txt", DateTime.Now.Ticks));
                using (var writer = new StreamWriter(fileName, false, Encoding.UTF8))
                {
                    CrawlAllMailItems((folder, mailItem) =>
                        writer.WriteLine("{0}\t{1}\t{2}\t{3}", folder.FullFolderPath(), mailItem.EntryID, MailItemHelper.CreateStableId(mailItem), mailItem.Subject));
                }
                LogUtilities.LogMethodInfo("Mail messages exported to " + fileName);
            }
        }

        /// <summary>
        /// Reads the main properties of every mail item of the indexed folders and logs the count
        /// and the time taken.
        /// </summary>
        public void IterateMailMessages()
        {
            using (LogMethodInfoScope.Create())
            {
                int count = 0;
                var stopwatch = Stopwatch.StartNew();
                CrawlAllMailItems((folder, mailItem) =>
                {
                    var properties = new object[] { mailItem.EntryID, mailItem.Subject, mailItem.MessageClass, mailItem.SenderEmailAddress, mailItem.Body };
                    count++;
                });
                LogUtilities.LogMethodInfo(string.Format("Iterated {0} mail messages in {1} ms", count, stopwatch.ElapsedMilliseconds));
            }
        }

        /// <summary>
        /// Reads the MAPI table columns the indexer uses from every folder of every store; returns
        /// a line (folder path and error) for each folder where that fails.
        /// </summary>
        public List<string> DEBUG_ScanFoldersForMapiColumnIssues()
        {
            var bogusFolders = new List<string>();
            using (var stores = new ComObjectScope<RDOStores>(OutlookUtilities.RedemptionSession.Stores))
            {
                foreach (RDOStore store in stores.Object)
                {
                    using (var scopedStore = new ComObjectScope<RDOStore>(store))
                    {
                        if (scopedStore.Object.IsValid())
                        {
                            ScanFolderForMapiColumnIssues(scopedStore.Object.IPMRootFolder, bogusFolders);
                        }
                    }
                }
            }
            return bogusFolders;
        }

        private void ScanFolderForMapiColumnIssues(RDOFolder folder, List<string> bogusFolders)
        {
            using (var scopedFolder = new ComObjectScope<RDOFolder>(folder))
            {
                if (folder == null || _isDisposed)
                {
                    return;
                }
                try
                {
                    using (var items = new ComObjectScope<RDOItems>(folder.Items))
                    {
                        ((MAPITable)items.Object.MAPITable).ExecSQL("SELECT EntryID, Subject, MessageClass FROM Folder");
                    }
                }
                catch (Exception ex)
                {
                    bogusFolders.Add(string.Format("{0}: {1}", folder.FullFolderPath(), ex.Message));
                }
                using (var subFolders = new ComObjectScope<RDOFolders>(folder.Folders))
                {
                    foreach (RDOFolder subFolder in subFolders.Object)
                    {
                        ScanFolderForMapiColumnIssues(subFolder, bogusFolders);
                    }
                }
            }
        }

        #endregion
    }
}
