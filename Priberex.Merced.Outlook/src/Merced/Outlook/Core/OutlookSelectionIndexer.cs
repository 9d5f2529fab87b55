/*
 * Keeps the indexing queue in step with the mail items selected across Outlook explorers. Each
 * selection-changed event enqueues a job on a dedicated scheduler. The job collects the selected
 * entry id from each explorer wrapper and compares the result with the set saved by the previous
 * job. Newly selected items are checked and passed to the indexing queue. Items that are no longer
 * selected and are still held by the queue are passed to it again. Dispose unsubscribes from the
 * event before stopping the scheduler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Priberex.Merced.Utilities;
using Priberex.Merced.Outlook.Utilities;
using Priberex.Merced.Outlook.Model;
using Priberex.Threading;

namespace Priberex.Merced.Outlook.Core
{
    /// <summary>
    /// Queues the emails currently selected in the Outlook explorers for indexing
    /// </summary>
    public class OutlookSelectionIndexer : IDisposable
    {
        #region Private Fields

        private ApplicationContext _context;
        private bool _isDisposed;

        /// <summary>
        /// Every selection update runs through this scheduler, and that job is the only code that
        /// reads or replaces _selectedEntryIds.
        /// </summary>
        private Priberex.Threading.SerialScheduler _selectionIndexerScheduler;

        /// <summary>
        /// The set of entry ids from the previous update. It starts empty, so the first update
        /// treats every current selection as new.
        /// </summary>
        private HashSet<string> _selectedEntryIds = new HashSet<string>();

        // keep a pointer to event handler so we can unsubscribe
        private EventDispatcher.MailItemSelectionChangedHandler _selectionChangedHandler;

        #endregion // Private Fields

        #region Constructors

        public OutlookSelectionIndexer(ApplicationContext context)
        {
            using (var scope = LogMethodCheckPointScope.Create())
            {
                _context = context;
                // The scheduler is created before subscribing, so a selection event raised during
                // construction already has a scheduler to enqueue on.
                _selectionIndexerScheduler = new SerialScheduler(System.Threading.ThreadPriority.Normal, 0, System.Threading.ApartmentState.Unknown, "OutlookSelectionIndexer");

                SubscribeToEvents();
            }
        }

        #endregion // Constructors

        #region Properties

        private ApplicationContext Context
        {
            get { return _context; }
        }

        #endregion // Properties

        #region Public Methods

        public void Dispose()
        {
            using (var scope = LogMethodCheckPointScope.Create())
            {
                if (!_isDisposed)
                {
                    // Unsubscribing first stops new events from enqueueing onto the scheduler that
                    // is about to be disposed. The _isDisposed flag makes a second Dispose call do
                    // nothing.
                    UnsubscribeFromEvents();

                    // Its thread is a foreground thread: stopped here, so the host process can end.
                    _selectionIndexerScheduler.Dispose();
                    _selectionIndexerScheduler = null;

                    _isDisposed = true;
                }
            }
        }

        #endregion // Public Methods

        #region Private Methods

        private void SubscribeToEvents()
        {
            using (var scope = LogMethodCheckPointScope.Create())
            {
                _selectionChangedHandler = new EventDispatcher.MailItemSelectionChangedHandler(GenericUtilities.EventHandler<LightMailItem>(OnSelectionChanged).Invoke);
                Context.EventDispatcher.MailItemSelectionChanged += _selectionChangedHandler;
            }
        }

        private void UnsubscribeFromEvents()
        {
            using (var scope = LogMethodCheckPointScope.Create())
            {
                if (_selectionChangedHandler != null)
                {
                    Context.EventDispatcher.MailItemSelectionChanged -= _selectionChangedHandler;
                    _selectionChangedHandler = null;
                }
            }
        }

        private HashSet<string> GetCurrentlySelectedItems()
        {
            HashSet<string> selectedItems = new HashSet<string>();
            foreach (ExplorerWrapper explorerWrapper in Context.UiManager.ExplorerWrappers)
            {
                // Each explorer contributes at most one id. Null or empty ids are skipped, and the
                // set merges duplicates, so two explorers showing the same mail yield one entry.
                var selectedEntryId = explorerWrapper.SelectionMonitor.SelectedItemEntryId;
                if (!string.IsNullOrEmpty(selectedEntryId))
                    selectedItems.Add(selectedEntryId);
            }
            return selectedItems;
        }

        private void UpdatePriorities()
        {
            _selectionIndexerScheduler.Enqueue(UpdatePrioritiesImpl);
        }

        private void UpdatePrioritiesImpl()
        {
            var currentlySelectedItems = GetCurrentlySelectedItems();
            // Example: a previous set {A, B} and a current set {B, C} give newSelectedItems [C]
            // and newlyUnselectedItems [A]. B is still selected, so it needs no action.
            var previouslySelectedItems = _selectedEntryIds;

            List<string> newSelectedItems = new List<string>();
            foreach (var newItem in currentlySelectedItems)
            {
                if (!previouslySelectedItems.Contains(newItem))
                    newSelectedItems.Add(newItem);
            }

            List<string> newlyUnselectedItems = new List<string>();
            foreach (var oldItem in previouslySelectedItems)
            {
                if (!currentlySelectedItems.Contains(oldItem))
                    newlyUnselectedItems.Add(oldItem);
            }

            // The saved set is replaced before any item is processed. Each per-item method catches
            // and reports its own exceptions, so one failing entry id does not stop the rest of
            // the loop.
            _selectedEntryIds = currentlySelectedItems;

            foreach (var newSelection in newSelectedItems)
                IndexSelectedItem(newSelection);

            foreach (var unselection in newlyUnselectedItems)
                DeprioritizeUnselectedItem(unselection);
        }

        private void IndexSelectedItem(string entryId)
        {
            try
            {
                var mailItem = OutlookUtilities.GetMailItemFromEntryId(entryId);
                // The scope is disposed around the COM mail item when the block ends, including
                // when the work inside it throws.
                using (var disp = ComObjectScope.Create(mailItem))
                {
                    Exception ignored;
                    var messageItem = MessageItem.CreateFromMailItem(mailItem, out ignored);

                    //Only queue message if it is valid
                    if (messageItem == null && ignored == null)
                        Context.OutlookIndexingQueue.EnqueueMailItemIfValid(mailItem);  
                }
            }
            catch (Exception ex)
            {
                // Failures for a single entry id are reported and swallowed, so the other items in
                // the same update are still processed.
                ReportingUtilities.ReportException(ex);
            }
        }

        private void DeprioritizeUnselectedItem(string entryId)
        {
            try
            {
                // Entry ids the indexing queue does not hold are skipped without fetching their
                // mail item from Outlook.
                if (Context.OutlookIndexingQueue.HasEntryId(entryId))
                {
                    var mailItem = OutlookUtilities.GetMailItemFromEntryId(entryId);
                    using (var disp = ComObjectScope.Create(mailItem))
                    {
                        Context.OutlookIndexingQueue.EnqueueMailItemIfValid(mailItem);
                    }
                }
            }
            catch (Exception ex)
            {
                ReportingUtilities.ReportException(ex);
            }
        }

        #endregion // Private Methods

        #region Event Handlers

        /// <summary>
        /// The received item is ignored. Any selection change triggers a full recomparison across
        /// all explorers.
        /// </summary>
        private void OnSelectionChanged(LightMailItem lightMailItem)
        {
            UpdatePriorities();
        }

        #endregion // Event Handlers
    }
}
