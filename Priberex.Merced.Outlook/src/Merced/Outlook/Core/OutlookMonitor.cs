/*
 * OutlookMonitor watches a running Outlook session and passes what it sees to the context's
 * EventDispatcher. The constructor reads the Inspectors and Explorers collections and calls
 * SubscribeToEvents. When InitializationComplete fires and folder monitoring is not disabled, a
 * thread-pool job walks the included super folders and creates a FolderMonitor for each valid,
 * indexable folder. Item and folder events become LightMailItem notifications or changes to the
 * monitor list. _folderMonitors is shared between that background walk and event callbacks, so it
 * is locked on itself. Dispose sets _isDisposed first, then unsubscribes and disposes every
 * monitor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Priberex.Merced.Outlook.Utilities;
namespace Priberex.Merced.Outlook.Core
{
    public partial class OutlookMonitor : IDisposable
    {
        /// <summary>
        /// Set once in the constructor; it supplies the Outlook application, EventDispatcher,
        /// OptionsManager and FolderSettingsManager used by every method here.
        /// </summary>
        private ApplicationContext _context;
        /// <summary>
        /// Set at the start of Dispose and read by the folder walk on the thread pool, so a walk
        /// still running stops at its next check.
        /// </summary>
        private bool _isDisposed;
        /// <summary>
        /// Held in a field so UnsubscribeFromEvents detaches from the same collection object that
        /// Initialize read.
        /// </summary>
        private global::Microsoft.Office.Interop.Outlook.Explorers _outlookExplorers = null;
        private global::Microsoft.Office.Interop.Outlook.Inspectors _outlookInspectors = null;

        /// <summary>
        /// UnsubscribeFromEvents removes these exact delegate instances and then nulls them,
        /// because removing a delegate only matches an equal target and method.
        /// </summary>
        private EventDispatcher.InitializationCompleteHandler _initializationCompleteHandler;
        private EventDispatcher.FolderSelectedForIndexingHandler _folderSelectedForIndexingHandler;
        private EventDispatcher.FolderUnselectedForIndexingHandler _folderUnselectedForIndexingHandler;
        private global::Microsoft.Office.Interop.Outlook.InspectorsEvents_NewInspectorEventHandler _newInspectorHandler;
        private global::Microsoft.Office.Interop.Outlook.ExplorersEvents_NewExplorerEventHandler _newExplorerHandler;
        /// <summary>
        /// One monitor per subscribed folder. Every add, remove and the dispose loop lock this
        /// list, because the thread-pool walk adds while Outlook callbacks may remove.
        /// </summary>
        private List<FolderMonitor> _folderMonitors = new List<FolderMonitor>();
        /// <summary>
        /// The context must already give access to the Outlook application, since Initialize reads
        /// from it straight away.
        /// </summary>
        public OutlookMonitor(ApplicationContext context)
        {
            using (Merced.Utilities.LogMethodCheckPointScope.Create())
            {
                _context = context;
                Initialize();
            }
        }


        #region IDisposable members
        public void Dispose()
        {
            using (Merced.Utilities.LogMethodCheckPointScope.Create())
            {
                // Set before the lock below. SubscribeToCurrentFolderEvents checks this flag
                // inside the same lock, so once Clear has run no new monitor can be added.
                _isDisposed = true;
                UnsubscribeFromEvents();

                lock (_folderMonitors)
                {
                    foreach (var fm in _folderMonitors)
                    {
                        fm.Dispose();
                    }
                    // The list is emptied only after each monitor has released its own
                    // subscriptions.
                    _folderMonitors.Clear();
                }
            }
        }
        #endregion

        #region Private members

        private ApplicationContext Context
        {
            get
            {
                return _context;
            }
        }
        #region Init / uninit
        private void Initialize()
        {
            using (Merced.Utilities.LogMethodInfoScope.Create())
            {
                // The collections are read before SubscribeToEvents, which needs them to attach
                // the new-inspector and new-explorer handlers.
                _outlookInspectors = Context.GetApplication().Inspectors;
                _outlookExplorers = Context.GetApplication().Explorers;
                SubscribeToEvents();
            }
        }


        /// <summary>
        /// Detaches the dispatcher handlers, then the Outlook collection handlers. The fields are
        /// nulled at the end so a later call removes nothing twice.
        /// </summary>
        private void UnsubscribeFromEvents()
        {
            using (Merced.Utilities.LogMethodInfoScope.Create())
            {
                Merced.Utilities.LogUtilities.LogMethodInfo("Unsubscribing from initialization complete event...");
                Context.EventDispatcher.InitializationComplete -= _initializationCompleteHandler;

                Merced.Utilities.LogUtilities.LogMethodInfo("Unsubscribing from folder selected for indexing event...");
                Context.EventDispatcher.FolderSelectedForIndexing -= _folderSelectedForIndexingHandler;

                Merced.Utilities.LogUtilities.LogMethodInfo("Unsubscribing from folder unselected for indexing event...");
                Context.EventDispatcher.FolderUnselectedForIndexing -= _folderUnselectedForIndexingHandler;

                Merced.Utilities.LogUtilities.LogMethodInfo("Unsubscribing from new inspector event...");
                ((global::Microsoft.Office.Interop.Outlook.InspectorsEvents_Event)_outlookInspectors).NewInspector -= _newInspectorHandler;

                Merced.Utilities.LogUtilities.LogMethodInfo("Unsubscribing from new explorer event...");
                ((global::Microsoft.Office.Interop.Outlook.ExplorersEvents_Event)_outlookExplorers).NewExplorer -= _newExplorerHandler;

                // Nulling drops the references to the delegates, and through them to this
                // instance.
                _initializationCompleteHandler = null;
                _folderSelectedForIndexingHandler = null;
                _folderUnselectedForIndexingHandler = null;
                _newInspectorHandler = null;
                _newExplorerHandler = null;
            }
        }

        #endregion

        #region Event handling

        /// <summary>
        /// Folder monitoring starts only when an OptionsManager exists and DisableFolderMonitoring
        /// is false. A null OptionsManager means no folder is ever watched.
        /// </summary>
        private void OnInitializationComplete()
        {
            using (Merced.Utilities.LogMethodInfoScope.Create())
            {
                if (Context.OptionsManager != null)
                {
                    if (!Context.OptionsManager.DisableFolderMonitoring)
                        SubscribeToFolderEvents();
                }
            }
        }
        #endregion

        #region Folder monitoring

        /// <summary>
        /// Queued so the walk over every store and subfolder runs off the thread that raised the
        /// event.
        /// </summary>
        private void SubscribeToFolderEvents()
        {
            Threading.ThreadPoolEx.QueueItem(() => { SubscribeToFolderEventsImpl(); });
        }

        private void SubscribeToFolderEventsImpl()
        {
            using (Merced.Utilities.LogMethodInfoScope.Create())
            {
                // The stores are warmed before the folder tree is read.
                Utilities.OutlookUtilities.WarmUpFolderStores();
                // Collects the indexable folders first and subscribes afterwards, so the recursive
                // walk and the creation of monitors are separate passes.
                var folders = PrepareFoldersToSubscribe(Context.FolderSettingsManager.SuperFoldersToInclude);
                using (Merced.Utilities.EnumerableOfComObjectsScope<Redemption.RDOFolder> scope = Merced.Utilities.EnumerableOfComObjectsScope<Redemption.RDOFolder>.Create(folders))
                {
                    foreach (var folder in folders)
                    {
                        // Stops creating monitors as soon as Dispose has begun.
                        if (_isDisposed)
                            break;
                        OnFolderAdded(folder);
                    }
                }
            }
        }

        /// <summary>
        /// Flattens each root and all its descendants into one depth-first list of indexable
        /// folders. For example, if root A is indexable, its child B is not, and B's child C is,
        /// the result is A then C.
        /// </summary>
        private List<Redemption.RDOFolder> PrepareFoldersToSubscribe(List<Redemption.RDOFolder> folders)
        {
            using (Merced.Utilities.LogMethodInfoScope.Create())
            {
                List<Redemption.RDOFolder> suitableFolders = new List<Redemption.RDOFolder>();
                foreach (var folder in folders)
                {
                    if (_isDisposed)
                        break;
                    PrepareFolderToSubscribe(folder, suitableFolders);
                }
                return suitableFolders;
            }
        }

        private void PrepareFolderToSubscribe(Redemption.RDOFolder folder, List<Redemption.RDOFolder> folders)
        {
            // A null or invalid folder cuts off its whole subtree. A disposed monitor stops
            // descending at once.
            if (!_isDisposed && folder != null && folder.IsValid())
            {
                if (Context.FolderSettingsManager.IsFolderIndexable(folder))
                {
                    folders.Add(folder);
                }

                // Children are visited even when the parent itself was not indexable, which is how
                // C in the example above is reached through B.
                using (Merced.Utilities.ComObjectScope<Redemption.RDOFolders> scope = new Merced.Utilities.ComObjectScope<Redemption.RDOFolders>(folder.Folders))
                {
                    foreach (Redemption.RDOFolder subFolder in scope.Object)
                    {
                        PrepareFolderToSubscribe(subFolder, folders);
                    }
                }
            }
        }

        /// <summary>
        /// Validity and indexability are checked again here, under the lock, because this method is
        /// also reached from OnFolderAdded, outside the walk.
        /// </summary>
        private void SubscribeToCurrentFolderEvents(Redemption.RDOFolder folder)
        {
            lock (_folderMonitors)
            {
                if (!_isDisposed && folder != null && folder.IsValid() && Context.FolderSettingsManager.IsFolderIndexable(folder))
                {
                    // The new monitor holds the folder from here on, per its constructor's
                    // comment.
                    FolderMonitor fm = new FolderMonitor(folder, this);
                    _folderMonitors.Add(fm);
                }
            }
        }

        /// <summary>
        /// Only RDOMail items are handled; any other item type is ignored. A valid mail is reduced
        /// to a LightMailItem and sent to DispatchMailItemAddedEvent.
        /// </summary>
        private void OnItemAdded(object item)
        {
            if (item is Redemption.RDOMail)
            {
                Redemption.RDOMail rdoMail = item as Redemption.RDOMail;

                // The scope is opened before the validity check, so the mail object is wrapped
                // whether or not it is dispatched.
                using (Merced.Utilities.ComObjectScope os = Merced.Utilities.ComObjectScope.Create(rdoMail))
                {
                    if (rdoMail != null && rdoMail.IsValid())
                    {
                        //Dispatch the event.... Mail Item added
                        Model.LightMailItem lightMailItem = Model.LightMailItem.CreateFromMailItem(rdoMail);
                        Merced.Utilities.LogUtilities.LogMethodInfo(string.Format("\"{0}\"", rdoMail.Subject));
                        DispatchMailItemAddedEvent(lightMailItem);
                    }
                }
            }
        }

        /// <summary>
        /// Ignores anything that isn't an RDOMail. For a valid mail it builds a LightMailItem and
        /// hands it to DispatchMailItemAddedEvent.
        /// </summary>
        private void OnItemRemoved(object item)
        {
            if (item is Redemption.RDOMail)
            {
                Redemption.RDOMail rdoMail = item as Redemption.RDOMail;

                using (Merced.Utilities.ComObjectScope os = Merced.Utilities.ComObjectScope.Create(rdoMail))
                {
                    if (rdoMail != null && rdoMail.IsValid())
                    {
                        Model.LightMailItem lightMailItem = Model.LightMailItem.CreateFromMailItem(rdoMail);
                        Merced.Utilities.LogUtilities.LogMethodInfo(string.Format("\"{0}\"", rdoMail.Subject));
                        DispatchMailItemAddedEvent(lightMailItem);
                    }
                }
            }
        }

        /// <summary>
        /// Same shape as OnItemAdded, but ends in DispatchMailItemChangeEvent.
        /// </summary>
        private void OnItemChange(object item)
        {
            if (item is Redemption.RDOMail)
            {
                Redemption.RDOMail rdoMail = item as Redemption.RDOMail;

                using (Merced.Utilities.ComObjectScope os = Merced.Utilities.ComObjectScope.Create(rdoMail))
                {
                    if (rdoMail != null && rdoMail.IsValid(false)) //an additional check; do not check for lookups as we have no chances to refresh it
                    {
                        //Dispatch the event.... Mail Item changed
                        Model.LightMailItem lightMailItem = Model.LightMailItem.CreateFromMailItem(rdoMail);
                        Merced.Utilities.LogUtilities.LogMethodInfo(string.Format("\"{0}\"", rdoMail.Subject));
                        DispatchMailItemChangeEvent(lightMailItem);
                    }
                }
            }
        }

        /// <summary>
        /// Only logs the name of a valid folder; no monitor is added or removed.
        /// </summary>
        private void OnFolderChanged(Redemption.RDOFolder folder)
        {
            if (folder != null && folder.IsValid())
            {
                Merced.Utilities.LogUtilities.LogMethodInfo(string.Format("\"{0}\"", folder.Name));
            }
        }

        /// <summary>
        /// Resolves the entry ID to a folder and defers to the overload, which handles a null
        /// result.
        /// </summary>
        private void OnFolderAdded(string folderEntryId)
        {
            Redemption.RDOFolder folder = Utilities.OutlookUtilities.GetFolderFromEntryId(folderEntryId);
            OnFolderAdded(folder);
        }

        /// <summary>
        /// Logs the folder, then relies on SubscribeToCurrentFolderEvents for the indexability
        /// check and for adding the monitor.
        /// </summary>
        private void OnFolderAdded(Redemption.RDOFolder folder)
        {
            {
                if (folder != null && folder.IsValid())
                {
                    Merced.Utilities.LogUtilities.LogMethodInfo(string.Format("\"{0}\"", folder.Name));
                    SubscribeToCurrentFolderEvents(folder);
                }
            }
        }

        /// <summary>
        /// Resolves the entry ID and defers to the overload, which ignores a null result.
        /// </summary>
        private void OnFolderRemoved(string folderEntryId)
        {
            Redemption.RDOFolder folder = Utilities.OutlookUtilities.GetFolderFromEntryId(folderEntryId);
            OnFolderRemoved(folder);
        }

        /// <summary>
        /// Matches on the EntryID cached by each monitor, so only the first monitor with an equal
        /// entry ID string is removed. It leaves the list before it is disposed, and both happen
        /// under the lock.
        /// </summary>
        private void OnFolderRemoved(Redemption.RDOFolder folder)
        {
            if (folder != null && folder.IsValid())
            {
                Merced.Utilities.LogUtilities.LogMethodInfo(string.Format("\"{0}\"", folder.Name));
                lock (_folderMonitors)
                {
                    var fm = _folderMonitors.Find((fmMotitor) => folder.EntryID == fmMotitor.EntryId);
                    if (fm != null)
                    {
                        _folderMonitors.Remove(fm);
                        fm.Dispose();
                        fm = null;
                    }
                }
            }
        }

        /// <summary>
        /// Logs the subject, then forwards the item to the EventDispatcher.
        /// </summary>
        private void DispatchMailItemAddedEvent(Model.LightMailItem lightMailItem)
        {
            Merced.Utilities.LogUtilities.LogMethodInfo("Mail: " + lightMailItem.Subject);
            Context.EventDispatcher.NotifyMailItemAdded(lightMailItem);
        }

        private void DispatchMailItemChangeEvent(Model.LightMailItem lightMailItem)
        {
            Merced.Utilities.LogUtilities.LogMethodInfo("Mail: " + lightMailItem.Subject);
            Context.EventDispatcher.NotifyMailItemChange(lightMailItem);
        }

        /// <summary>
        /// The release call comes after NotifyAppointmentItemAdded has returned, so listeners
        /// receive the item before its references are released.
        /// </summary>
        private void DispatchAppointmentItemAddedEvent(Redemption.RDOAppointmentItem appointmentItem)
        {
            Merced.Utilities.LogUtilities.LogMethodInfo("Appointment: " + appointmentItem.Subject);
            Context.EventDispatcher.NotifyAppointmentItemAdded(appointmentItem);
            Utilities.OutlookUtilities.ReleaseAllOutstandingReferencesOnComObject(appointmentItem);
        }
        #endregion

        #region Outlook events

        /// <summary>
        /// A null inspector is logged but not forwarded.
        /// </summary>
        private void OnOutlookNewInspector(global::Microsoft.Office.Interop.Outlook.Inspector inspector)
        {
            Merced.Utilities.LogUtilities.LogMethodInfo("New inspector added");
            if (inspector != null)
            {
                //Dispatch the event.... Inspector added
                Context.EventDispatcher.NotifyInspectorAdded(inspector);
            }
        }

        /// <summary>
        /// A null explorer is logged but not forwarded.
        /// </summary>
        private void OnOutlookNewExplorer(global::Microsoft.Office.Interop.Outlook.Explorer explorer)
        {
            Merced.Utilities.LogUtilities.LogMethodInfo("New explorer added");
            if (explorer != null)
            {
                //Dispatch the event.... Explore added
                Context.EventDispatcher.NotifyExplorerAdded(explorer);
            }
        }

        #endregion
        #endregion

        #region Helper classes

        private partial class FolderMonitor : IDisposable
        {
            #region Public members

            /// <summary>
            /// Items and Folders hand out the wrapped objects that UnsubscribeFromEvents casts to
            /// detach the handlers.
            /// </summary>
            public Redemption.RDOItems Items { get { return _itemsWrapper.Object; } }
            public Redemption.RDOFolders Folders { get { return _subFoldersWrapper.Object; } }
            /// <summary>
            /// Read once in the constructor, so OnFolderRemoved can match monitors without touching
            /// the folder object.
            /// </summary>
            public string EntryId
            {
                get
                {
                    return _entryId;
                }
            }
            #endregion


            #region Private members

            /// <summary>
            /// All three wrappers are created in the constructor, and Dispose releases them in the
            /// reverse order.
            /// </summary>
            private Merced.Utilities.ComObjectScope<Redemption.RDOFolder> _folderWrapper = null;
            private Merced.Utilities.ComObjectScope<Redemption.RDOItems> _itemsWrapper = null;
            private Merced.Utilities.ComObjectScope<Redemption.RDOFolders> _subFoldersWrapper = null;
            private string _entryId = null;

            /// <summary>
            /// Back-reference to the monitor that owns this instance.
            /// </summary>
            private OutlookMonitor _host = null;

            /// <summary>
            /// These exact delegate instances are removed in UnsubscribeFromEvents, then nulled.
            /// </summary>
            private Redemption.IRDOItemsEvents_ItemChangeEventHandler _itemChangeHandler = null;
            private Redemption.IRDOItemsEvents_ItemAddEventHandler _itemAddHandler = null;
            private Redemption.IRDOFoldersEvents_FolderAddEventHandler _folderAddHandler = null;
            private Redemption.IRDOFoldersEvents_FolderChangeEventHandler _folderChangeHandler = null;

            #endregion

            #region Constructors

            /// <summary>
            /// Takes on ownership of the folder.
            /// </summary>
            /// <param name="folder"></param>
            public FolderMonitor(Redemption.RDOFolder folder, OutlookMonitor host)
            {
                using (Merced.Utilities.LogMethodCheckPointScope.Create())
                {
                    _host = host;
                    _folderWrapper = new Merced.Utilities.ComObjectScope<Redemption.RDOFolder>(folder);
                    // Items and Folders both come from the folder, so they are wrapped separately
                    // from it.
                    _itemsWrapper = new Merced.Utilities.ComObjectScope<Redemption.RDOItems>(folder.Items);
                    _subFoldersWrapper = new Merced.Utilities.ComObjectScope<Redemption.RDOFolders>(folder.Folders);
                    // The entry ID is read once here, for matching in OnFolderRemoved.
                    _entryId = folder.EntryID;
                    SubscribeToEvents();
                }
            }

            #endregion
            #region IDisposable Members

            /// <summary>
            /// Detaches the handlers while Items and Folders are still wrapped, then disposes the
            /// subfolders, items and folder, the folder last.
            /// </summary>
            public void Dispose()
            {
                using (Merced.Utilities.LogMethodCheckPointScope.Create())
                {
                    UnsubscribeFromEvents();
                    _subFoldersWrapper.Dispose();
                    _itemsWrapper.Dispose();
                    _folderWrapper.Dispose();
                }
            }

            #endregion

            /// <summary>
            /// The event members are declared on the interop event interfaces, so Items and Folders
            /// are cast before each handler is removed.
            /// </summary>
            private void UnsubscribeFromEvents()
            {
                using (Merced.Utilities.LogMethodInfoScope.Create())
                {
                    ((Redemption.IRDOItemsEvents_Event)Items).ItemChange -= _itemChangeHandler;
                    ((Redemption.IRDOItemsEvents_Event)Items).ItemAdd -= _itemAddHandler;
                    ((Redemption.IRDOFoldersEvents_Event)Folders).FolderAdd -= _folderAddHandler;
                    ((Redemption.IRDOFoldersEvents_Event)Folders).FolderChange -= _folderChangeHandler;

                    _itemChangeHandler = null;
                    _itemAddHandler = null;
                    _folderAddHandler = null;
                    _folderChangeHandler = null;
                }
            }
        }
        #endregion
    }
}
