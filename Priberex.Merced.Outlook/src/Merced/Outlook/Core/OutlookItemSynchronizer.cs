using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Priberex.Merced.Core;
using Priberex.Merced.Outlook.Utilities;
using Priberex.Merced.Utilities;
using Priberex.Threading;
using Redemption;

namespace Priberex.Merced.Outlook.Core
{
    /// <summary>
    /// Brings the index up to date with the folders chosen for indexing, as one crawl of the
    /// OutlookCrawler: mail items not indexed yet are queued, items indexed under an older entry id
    /// are marked again, and indexed mail items no longer found in those folders are removed.
    /// Synchronizations run one at a time on the synchronizer's own thread; a change of the folder
    /// selection starts one. The default Contacts folder's contacts are synced too, and from the
    /// first synchronization on a contact added or changed there is synced when it is saved.
    /// </summary>
    public class OutlookItemSynchronizer : IDisposable
    {
        private ApplicationContext _context;
        private SerialScheduler _scheduler;
        private volatile bool _isCrawling;
        private int _totalItemCount;
        private int _totalFolderCount;

        private EventDispatcher.FolderSelectedForIndexingHandler _folderSelectedHandler;
        private EventDispatcher.FolderUnselectedForIndexingHandler _folderUnselectedHandler;
        private RDOItems _contactItems;
        private IRDOItemsEvents_ItemAddEventHandler _contactAddHandler;
        private IRDOItemsEvents_ItemChangeEventHandler _contactChangeHandler;

        public OutlookItemSynchronizer(ApplicationContext context)
        {
            using (LogMethodCheckPointScope.Create())
            {
                _context = context;
                _scheduler = new SerialScheduler(ThreadPriority.BelowNormal, 0, ApartmentState.Unknown, "OutlookItemSynchronizer");

                _folderSelectedHandler = GenericUtilities.EventHandler<string>(OnFolderSelectionChanged).Invoke;
                _folderUnselectedHandler = GenericUtilities.EventHandler<string>(OnFolderSelectionChanged).Invoke;
                Context.EventDispatcher.FolderSelectedForIndexing += _folderSelectedHandler;
                Context.EventDispatcher.FolderUnselectedForIndexing += _folderUnselectedHandler;
            }
        }

        public void Dispose()
        {
            using (LogMethodCheckPointScope.Create())
            {
                if (_scheduler != null)
                {
                    Context.EventDispatcher.FolderSelectedForIndexing -= _folderSelectedHandler;
                    Context.EventDispatcher.FolderUnselectedForIndexing -= _folderUnselectedHandler;
                    if (_contactItems != null)
                    {
                        ((IRDOItemsEvents_Event)_contactItems).ItemAdd -= _contactAddHandler;
                        ((IRDOItemsEvents_Event)_contactItems).ItemChange -= _contactChangeHandler;
                        ComUtilities.ReleaseComObject(_contactItems);
                        _contactItems = null;
                    }
                    _scheduler.Dispose();
                    _scheduler = null;
                }
            }
        }

        private ApplicationContext Context
        {
            get { return _context; }
        }

        /// <summary>
        /// True while the folders are being read (the Analyzing part of the crawl).
        /// </summary>
        public bool IsCrawling
        {
            get { return _isCrawling; }
        }

        /// <summary>
        /// Mail items found by the last synchronization.
        /// </summary>
        public int TotalItemCount
        {
            get { return _totalItemCount; }
        }

        public int TotalFolderCount
        {
            get { return _totalFolderCount; }
        }

        /// <summary>
        /// Queues a synchronization; one already waiting makes this one unnecessary.
        /// </summary>
        public void Synchronize()
        {
            _scheduler.EnqueueIfEmpty(SynchronizeImpl);
        }

        private void SynchronizeImpl()
        {
            using (LogMethodInfoScope.Create())
            {
                // A crawl still draining the queue from the previous synchronization keeps going;
                // wait for it rather than lose this one.
                while (!Context.OutlookCrawler.StartCrawling())
                {
                    if (_scheduler == null)
                    {
                        return;
                    }
                    Thread.Sleep(500);
                }

                var itemsToIndex = new List<ItemState>();
                try
                {
                    _isCrawling = true;
                    var seenStableIds = new HashSet<string>();
                    int itemCount = 0;

                    var folders = Context.OutlookCrawler.GetFoldersToCrawl();
                    using (EnumerableOfComObjectsScope<RDOFolder>.Create(folders))
                    {
                        _totalFolderCount = folders.Count;
                        foreach (var folder in folders)
                        {
                            Context.OutlookCrawler.CrawlFolder(folder, mailItem =>
                            {
                                itemCount++;
                                AnalyzeMailItem(mailItem, seenStableIds, itemsToIndex);
                            });
                        }
                    }
                    _totalItemCount = itemCount;

                    SynchronizeContacts();

                    RemoveItemsNotFound(seenStableIds);
                }
                catch (Exception ex)
                {
                    ExceptionHandler.HandleAndReport(ex);
                }
                finally
                {
                    _isCrawling = false;
                }

                // Every item is queued before the crawl moves on to Indexing, so the crawl cannot
                // be seen as done while items are still being queued.
                foreach (var itemState in itemsToIndex)
                {
                    Context.OutlookIndexingQueue.EnqueueItem(itemState);
                }
                Context.OutlookCrawler.BeginIndexing();
                Context.ProgressMonitor.UpdateProgress();
            }
        }

        private void AnalyzeMailItem(RDOMail mailItem, HashSet<string> seenStableIds, List<ItemState> itemsToIndex)
        {
            if (!OutlookUtilities.IsSupportedMessageClass(mailItem.MessageClass))
            {
                return;
            }

            ItemState itemState = IndexerUtilities.CreateItemStateFromMailItem(mailItem);
            if (itemState != null && !string.IsNullOrEmpty(itemState.StableId))
            {
                seenStableIds.Add(itemState.StableId);
                string cachedEntryId = IndexerUtilities.GetCachedEntryId(itemState.StableId);
                if (IndexerUtilities.GetMailItemIndexingStatus(itemState, cachedEntryId) == IndexerUtilities.IndexingStatus.Required)
                {
                    itemsToIndex.Add(itemState);
                }
            }
        }

        /// <summary>
        /// Removes the indexed mail items (those with an entry id and a mail message class) that
        /// this synchronization did not find in the chosen folders and that are deleted or in a
        /// folder no longer chosen.
        /// </summary>
        private void RemoveItemsNotFound(HashSet<string> seenStableIds)
        {
            var nodesToRemove = new List<Identity>();
            foreach (var pair in Context.AttributeService.GetValues(IndexerUtilities.EntryIdProperty).ToList())
            {
                string messageClass;
                if (!string.IsNullOrEmpty(pair.Value) &&
                    !seenStableIds.Contains(pair.Key.ToString()) &&
                    Context.AttributeService.TryGetValue(pair.Key, IndexerUtilities.MessageClassProperty, out messageClass) &&
                    OutlookUtilities.IsSupportedMessageClass(messageClass) &&
                    !IsIndexableMailItem(pair.Value))
                {
                    nodesToRemove.Add(pair.Key);
                }
            }

            if (nodesToRemove.Count > 0)
            {
                LogUtilities.LogMethodInfo(string.Format("Removing {0} items from the index", nodesToRemove.Count));
                Context.IndexerService.EndDeleteNodes(Context.IndexerService.BeginDeleteNodes(nodesToRemove, null, null));
            }
        }

        /// <summary>
        /// A mail item that arrived after its folder was read is still found here.
        /// </summary>
        private bool IsIndexableMailItem(string entryId)
        {
            var mailItem = OutlookUtilities.GetMailItemFromEntryId(entryId);
            using (ComObjectScope.Create(mailItem))
            {
                return mailItem != null && Context.FolderSettingsManager.IsMailItemIdexable(mailItem);
            }
        }

        private void SynchronizeContacts()
        {
            RDOFolder folder = OutlookUtilities.RedemptionSession.GetDefaultFolder(rdoDefaultFolders.olFolderContacts);
            using (ComObjectScope.Create(folder))
            {
                if (folder == null || !folder.IsValid())
                {
                    return;
                }
                if (_contactItems == null)
                {
                    _contactItems = folder.Items;
                    _contactAddHandler = GenericUtilities.EventHandler<RDOMail>(OnContactItemSaved).Invoke;
                    _contactChangeHandler = GenericUtilities.EventHandler<RDOMail>(OnContactItemSaved).Invoke;
                    ((IRDOItemsEvents_Event)_contactItems).ItemAdd += _contactAddHandler;
                    ((IRDOItemsEvents_Event)_contactItems).ItemChange += _contactChangeHandler;
                }
                // Not through CrawlFolder: a contact is no valid mail item. SyncContactItem
                // releases each contact.
                using (var items = new ComObjectScope<RDOItems>(folder.Items))
                {
                    foreach (object item in items.Object)
                    {
                        var contactItem = item as RDOContactItem;
                        if (contactItem != null && Context.OutlookCrawler.WaitWhilePaused())
                        {
                            IndexerUtilities.SyncContactItem(contactItem);
                        }
                    }
                }
            }
        }

        private void OnContactItemSaved(RDOMail item)
        {
            string entryId = item != null ? item.EntryID : null;
            var scheduler = _scheduler;
            if (!string.IsNullOrEmpty(entryId) && scheduler != null)
            {
                // A saved contact is indexed anew: its stable id stays when it is edited.
                scheduler.Enqueue(() => IndexerUtilities.IndexContactItem(entryId));
            }
        }

        private void OnFolderSelectionChanged(string folderEntryId)
        {
            Synchronize();
        }
    }
}
