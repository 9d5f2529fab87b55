/*
 * Keeps an index status panel in step with the add-in's crawler. The constructor registers itself
 * as the panel's controller and subscribes to the crawler's started, finished, paused and resumed
 * events and to the dispatcher's item sync progress event. Every event runs UpdateIndexingStatus,
 * which asks the panel whether its controls need refreshing and then builds a snapshot of four
 * status strings from the crawler and progress monitor. A snapshot is pushed to the panel only
 * when it differs from the last one. The queue and time-left text is throttled to one refresh per
 * 500 ms except when the queue is empty. Dispose removes the subscriptions.
 */
using System;

using Priberex.Merced.Outlook.Core;
using Priberex.Merced.Outlook.Utilities;


namespace Priberex.Merced.Outlook.Ui.Core
{
    public class IndexStatusController : IDisposable
    {
        #region Constructors and Destructors

        /// <summary>
        /// The panel gets its controller before any event can arrive; if MercedAddIn.Context is
        /// null no events are subscribed.
        /// </summary>
        public IndexStatusController(IndexStatusPanelBase panel)
        {
            _panel = panel;
            _panel.Controller = this;

            SubscribeToEvents();
        }

        /// <summary>
        /// Only unsubscribes; the panel itself is not disposed here.
        /// </summary>
        public void Dispose()
        {
            UnSubscribeFromEvents();
        }

        #endregion

        #region Public Methods

        public void Pause()
        {
            Context.OutlookCrawler.PauseCrawler();
        }

        public void Resume()
        {
            Context.OutlookCrawler.ResumeCrawler();
        }

        #endregion

        #region Public Members

        /// <summary>
        /// Reports false when there is no crawler rather than failing.
        /// </summary>
        public bool IsPaused
        {
            get
            {
                return Context.OutlookCrawler != null && Context.OutlookCrawler.IsCrawlingPaused;
            }
        }

        #endregion

        #region Data Members

        private IndexStatusPanelBase _panel;

        #endregion

        #region Private Members

        private IndexStatusPanelBase Panel
        {
            get { return _panel; }
        }

        private ApplicationContext Context
        {
            get { return MercedAddIn.Context; }
        }

        /// <summary>
        /// The wrapped delegates are kept in fields because removing a handler needs the same
        /// delegate instance that was added.
        /// </summary>
        private void SubscribeToEvents()
        {
            if (Context != null)
            {
                _outlookCrawlerStartedHandler = GenericUtilities.EventHandler(OnOutlookCrawlerStarted).Invoke;
                _outlookCrawlerFinishedHandler = GenericUtilities.EventHandler(OnOutlookCrawlerFinished).Invoke;
                _outlookCrawlerPausedHandler = GenericUtilities.EventHandler(OnOutlookCrawlerPaused).Invoke;
                _outlookCrawlerResumedHandler = GenericUtilities.EventHandler(OnOutlookCrawlerResumed).Invoke;

                _itemSyncProgressChangedHandler = GenericUtilities.EventHandler(OnOutlookSyncProgressChanged).Invoke;

                Context.OutlookCrawler.OutlookCrawlerStarted += _outlookCrawlerStartedHandler;
                Context.OutlookCrawler.OutlookCrawlerFinished += _outlookCrawlerFinishedHandler;
                Context.OutlookCrawler.OutlookCrawlerPaused += _outlookCrawlerPausedHandler;
                Context.OutlookCrawler.OutlookCrawlerResumed += _outlookCrawlerResumedHandler;

                Context.EventDispatcher.ItemSyncProgressChanged += _itemSyncProgressChangedHandler;

            }
        }

        /// <summary>
        /// Removes the exact instances stored by SubscribeToEvents, then drops them.
        /// </summary>
        private void UnSubscribeFromEvents()
        {
            if (Context != null)
            {
                Context.OutlookCrawler.OutlookCrawlerStarted -= _outlookCrawlerStartedHandler;
                Context.OutlookCrawler.OutlookCrawlerFinished -= _outlookCrawlerFinishedHandler;
                Context.OutlookCrawler.OutlookCrawlerPaused -= _outlookCrawlerPausedHandler;
                Context.OutlookCrawler.OutlookCrawlerResumed -= _outlookCrawlerResumedHandler;

                Context.EventDispatcher.ItemSyncProgressChanged -= _itemSyncProgressChangedHandler;

                _outlookCrawlerStartedHandler = null;
                _outlookCrawlerFinishedHandler = null;
                _outlookCrawlerPausedHandler = null;
                _outlookCrawlerResumedHandler = null;

                _itemSyncProgressChangedHandler = null;

            }
        }

        #endregion

        #region Events

        /// <summary>
        /// All five handlers funnel into the same full refresh.
        /// </summary>
        private void OnOutlookCrawlerStarted()
        {
            UpdateIndexingStatus();
        }

        private void OnOutlookCrawlerFinished()
        {
            UpdateIndexingStatus();
        }

        private void OnOutlookCrawlerPaused()
        {
            UpdateIndexingStatus();
        }

        private void OnOutlookCrawlerResumed()
        {
            UpdateIndexingStatus();
        }

        private void OnOutlookSyncProgressChanged()
        {
            UpdateIndexingStatus();
        }

        #endregion

        #region Private Data Members

        private OutlookCrawler.OutlookCrawlerHandler _outlookCrawlerStartedHandler;
        private OutlookCrawler.OutlookCrawlerHandler _outlookCrawlerFinishedHandler;
        private OutlookCrawler.OutlookCrawlerHandler _outlookCrawlerPausedHandler;
        private OutlookCrawler.OutlookCrawlerHandler _outlookCrawlerResumedHandler;

        private EventDispatcher.ItemSyncProgressChangedHandler _itemSyncProgressChangedHandler;

        /// <summary>
        /// Starts at construction time, so extended text first appears after 500 ms unless the
        /// queue is already empty.
        /// </summary>
        private DateTime _lastProgressUpdateTime = DateTime.Now;
        /// <summary>
        /// Starts with all fields null, so the first snapshot taken while crawling, whose status
        /// strings are non-null, always differs and gets pushed.
        /// </summary>
        private IndexingStatusState _previousIndexingState = new IndexingStatusState();
        private const int DelayBetweenProgressUpdates = 500;

        #endregion

        #region Indexing Status

        /// <summary>
        /// Control state is refreshed before the text.
        /// </summary>
        private void UpdateIndexingStatus()
        {
            UpdateIndexingActionImpl();
            UpdateIndexingTextImpl();
        }

        private void UpdateIndexingAction()
        {
            UpdateIndexingActionImpl();
        }

        /// <summary>
        /// The check runs on the calling thread; only UpdateControls is deferred through
        /// InvokeAsync.
        /// </summary>
        private void UpdateIndexingActionImpl()
        {
            if (Panel.IsUpdateRequired())
            {
                UiUtilities.InvokeAsync(() => { Panel.UpdateControls(); });
            }
        }

        /// <summary>
        /// For 120 queued items this yields "120 messages left "; it is empty when not crawling or
        /// when the queue is empty.
        /// </summary>
        private string GetIndexQueueDescription()
        {
            string str = string.Empty;
            if (Context.OutlookCrawler.IsCrawling)
            {
                if (Context.ProgressMonitor.ItemsToIndexCount > 0)
                {
                    int itemsToIndexCount = Context.ProgressMonitor.ItemsToIndexCount;
                    str = string.Format("{0} messages left ", itemsToIndexCount);
                }
            }
            return str;
        }


        /// <summary>
        /// With 300 indexed and 100 queued, 100 * 300 / 400 gives "75%"; integer division
        /// truncates, so 1 of 3 gives "33%". A zero total yields an empty string instead of
        /// dividing by zero.
        /// </summary>
        private string GetPercentCompleteDescription()
        {
            string percentCompleteDescription = string.Empty;
            if (Context.OutlookCrawler.IsCrawling)
            {
                int totalItems = Context.ProgressMonitor.IndexedItemsCount + Context.ProgressMonitor.ItemsToIndexCount;
                if (totalItems > 0)
                {
                    int percent = 100 * Context.ProgressMonitor.IndexedItemsCount / totalItems;
                    percentCompleteDescription = string.Format("{0}%", percent);
                }
            }
            return percentCompleteDescription;
        }

        /// <summary>
        /// When paused the estimate is skipped. Otherwise the time left is shown only if it is at
        /// least one whole millisecond and its formatted text is non-empty, wrapped as "(text).".
        /// </summary>
        private string GetTimeLeftDescription()
        {
            string timeLeft = string.Empty;
            if (Context.OutlookCrawler.IsCrawling)
            {
                if (Context.OutlookCrawler.IsCrawlingPaused)
                {
                    timeLeft = "[Paused] ";
                }
                else
                {
                    TimeSpan indexingTimeLeft = Context.ProgressMonitor.GetNormalizedIndexingTimeLeft();
                    if ((int)indexingTimeLeft.TotalMilliseconds > 0)
                    {
                        string humanizedTimeLeft = indexingTimeLeft.ToFormattedString();
                        if (!string.IsNullOrEmpty(humanizedTimeLeft))
                        {
                            timeLeft = string.Format("({0}).", humanizedTimeLeft);
                        }
                    }
                }
            }
            return timeLeft;
        }

        /// <summary>
        /// Only the Indexing and Analyzing statuses produce text; any other status leaves it empty.
        /// </summary>
        private string GetStatusDescription()
        {
            string statusDescription = string.Empty;
            if (Context.OutlookCrawler.IsCrawling)
            {
                if (Context.OutlookCrawler.Status == OutlookCrawler.CrawlerStatus.Indexing)
                {
                    statusDescription = "Indexing your email... ";
                }
                else if (Context.OutlookCrawler.Status == OutlookCrawler.CrawlerStatus.Analyzing)
                {
                    statusDescription = "Analyzing your email... ";
                }
            }
            return statusDescription;
        }

        /// <summary>
        /// A paused crawler shows "[Paused]" whatever its status.
        /// </summary>
        private string GetShortStatusDescription()
        {
            string statusDescription = string.Empty;
            if (Context.OutlookCrawler.IsCrawling)
            {
                if (Context.OutlookCrawler.IsCrawlingPaused)
                {
                    statusDescription = "[Paused]";
                }
                else if (Context.OutlookCrawler.Status == OutlookCrawler.CrawlerStatus.Indexing)
                {
                    statusDescription = "Indexing... ";
                }
                else if (Context.OutlookCrawler.Status == OutlookCrawler.CrawlerStatus.Analyzing)
                {
                    statusDescription = "Analyzing... ";
                }
            }
            return statusDescription;
        }

        private void UpdateIndexingText()
        {
            UiUtilities.InvokeAsync(() =>
                                        {
                                            UpdateIndexingTextImpl();
                                        });
        }

        /// <summary>
        /// Snapshot of the four strings shown on the panel, used to skip redundant UI updates.
        /// </summary>
        private class IndexingStatusState
        {
            #region Public Methods

            /// <summary>
            /// String == compares values, and two nulls count as equal.
            /// </summary>
            public bool IsEqual(IndexingStatusState state)
            {
                return StatusText == state.StatusText &&
                        PercentageComplete == state.PercentageComplete &&
                        ShortStatusText == state.ShortStatusText &&
                        ExtendedStatusText == state.ExtendedStatusText;
            }

            #endregion

            #region Public Static Methods

            /// <summary>
            /// A null source gives a state with all fields null.
            /// </summary>
            public static IndexingStatusState CreateFrom(IndexingStatusState state)
            {
                IndexingStatusState newState = new IndexingStatusState();
                if (state != null)
                {
                    newState.StatusText = state.StatusText;
                    newState.PercentageComplete = state.PercentageComplete;
                    newState.ShortStatusText = state.ShortStatusText;
                    newState.ExtendedStatusText = state.ExtendedStatusText;
                }
                return newState;
            }

            #endregion

            #region Data Members

            public string StatusText;
            public string PercentageComplete;
            public string ShortStatusText;
            public string ExtendedStatusText;

            #endregion
        }

        /// <summary>
        /// The new snapshot starts as a copy of the previous one, so a throttled ExtendedStatusText
        /// keeps its last value. When the crawler is not crawling nothing is computed and the panel
        /// keeps whatever it last showed. For example, 200 ms after the last refresh with 50 items
        /// queued the extended text is left unchanged; once the queue reaches 0 the throttle is
        /// bypassed and the text becomes empty.
        /// </summary>
        private void UpdateIndexingTextImpl()
        {
            string extendedStatusText = string.Empty;
            IndexingStatusState newIndexingState = IndexingStatusState.CreateFrom(_previousIndexingState);

            if (Context.OutlookCrawler.IsCrawling)
            {
                if (Context.OutlookCrawler.Status == OutlookCrawler.CrawlerStatus.Indexing)
                {
                    int itemsToIndex = Context.ProgressMonitor.ItemsToIndexCount;

                    DateTime now = DateTime.Now;
                    // Elapsed time since the last extended-text refresh, in whole milliseconds.
                    int milliseconds = (int)((now.Ticks - _lastProgressUpdateTime.Ticks) / TimeSpan.TicksPerMillisecond);
                    bool updateIndexingStatus = milliseconds > DelayBetweenProgressUpdates;

                    if (updateIndexingStatus || itemsToIndex == 0)
                    {
                        if (itemsToIndex > 0 &&
                            Context.OutlookCrawler.Status == OutlookCrawler.CrawlerStatus.Indexing)
                        {
                            extendedStatusText += GetIndexQueueDescription();
                            extendedStatusText += GetTimeLeftDescription();
                        }
                        _lastProgressUpdateTime = DateTime.Now;
                        newIndexingState.ExtendedStatusText = extendedStatusText;
                    }
                }
                else
                {
                    // Leaving the Indexing status clears the extended text at once, without
                    // waiting for the throttle.
                    newIndexingState.ExtendedStatusText = string.Empty;
                }

                string percentCompleteDescription = GetPercentCompleteDescription();
                string statusDescription = GetStatusDescription();

                if (!string.IsNullOrEmpty(percentCompleteDescription))
                {
                    // For example "Indexing your email... " and "75%" combine into "Indexing your
                    // email... 75% complete.".
                    statusDescription = statusDescription + percentCompleteDescription + " complete.";
                }

                string shortStatusDescription = GetShortStatusDescription();
                newIndexingState.StatusText = statusDescription;
                newIndexingState.PercentageComplete = percentCompleteDescription;
                newIndexingState.ShortStatusText = shortStatusDescription;

                UpdateIndexingTextIfNeeded(newIndexingState);
            }
        }

        /// <summary>
        /// The previous state is replaced before the UI update is posted, and each call builds a
        /// new state object, so the posted lambda always applies the snapshot it captured.
        /// Unchanged snapshots cause no UI work.
        /// </summary>
        private void UpdateIndexingTextIfNeeded(IndexingStatusState state)
        {
            if (!_previousIndexingState.IsEqual(state))
            {
                _previousIndexingState = state;
                UiUtilities.InvokeAsync(() =>
                                            {
                                                Panel.StatusText = state.StatusText;
                                                Panel.PercentageComplete = state.PercentageComplete;
                                                Panel.ShortStatusText = state.ShortStatusText;
                                                Panel.ExtendedStatusText = state.ExtendedStatusText;
                                            });
            }
        }

        #endregion

        private delegate void Handler();
    }
}
