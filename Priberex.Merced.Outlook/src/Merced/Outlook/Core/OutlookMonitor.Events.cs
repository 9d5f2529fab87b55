/*
 * Creates the delegates for the monitor's subscriptions, keeps them in fields and attaches them:
 * dispatcher events for initialization and folder selection, Outlook's new inspector and explorer
 * events, and for each FolderMonitor the Redemption item and folder events. Keeping the exact
 * delegate instances is what lets them be removed later. The casts to the Events_Event interfaces
 * are how the interop types expose these COM events.
 */
using Priberex.Merced.Outlook.Utilities;

namespace Priberex.Merced.Outlook.Core
{
    /// <summary>
    /// The subscriptions that UnsubscribeFromEvents removes: the dispatcher's events, Outlook's new
    /// inspectors and explorers, and each monitored folder's items and sub-folders.
    /// </summary>
    public partial class OutlookMonitor
    {
        private void SubscribeToEvents()
        {
            using (Merced.Utilities.LogMethodInfoScope.Create())
            {
                // All handlers are built before any is attached, so an event fired during
                // subscription finds its field already set.
                _initializationCompleteHandler = GenericUtilities.EventHandler(OnInitializationComplete).Invoke;
                _folderSelectedForIndexingHandler = GenericUtilities.EventHandler<string>(OnFolderAdded).Invoke;
                _folderUnselectedForIndexingHandler = GenericUtilities.EventHandler<string>(OnFolderRemoved).Invoke;
                _newInspectorHandler = GenericUtilities.EventHandler<global::Microsoft.Office.Interop.Outlook.Inspector>(OnOutlookNewInspector).Invoke;
                _newExplorerHandler = GenericUtilities.EventHandler<global::Microsoft.Office.Interop.Outlook.Explorer>(OnOutlookNewExplorer).Invoke;

                // These go to the add-in's own dispatcher, so folder selection made through
                // NotifyFolderSelectedForIndexing reaches OnFolderAdded here.
                Context.EventDispatcher.InitializationComplete += _initializationCompleteHandler;
                Context.EventDispatcher.FolderSelectedForIndexing += _folderSelectedForIndexingHandler;
                Context.EventDispatcher.FolderUnselectedForIndexing += _folderUnselectedForIndexingHandler;
                ((global::Microsoft.Office.Interop.Outlook.InspectorsEvents_Event)_outlookInspectors).NewInspector += _newInspectorHandler;
                ((global::Microsoft.Office.Interop.Outlook.ExplorersEvents_Event)_outlookExplorers).NewExplorer += _newExplorerHandler;
            }
        }

        private partial class FolderMonitor
        {
            /// <summary>
            /// Items and Folders must already refer to the monitored folder's collections, since
            /// their events are attached here.
            /// </summary>
            private void SubscribeToEvents()
            {
                using (Merced.Utilities.LogMethodInfoScope.Create())
                {
                    // Every FolderMonitor routes into the same host OutlookMonitor methods, so all
                    // monitored folders report item and sub-folder changes to one place.
                    _itemChangeHandler = GenericUtilities.EventHandler<Redemption.RDOMail>(_host.OnItemChange).Invoke;
                    _itemAddHandler = GenericUtilities.EventHandler<Redemption.RDOMail>(_host.OnItemAdded).Invoke;
                    _folderAddHandler = GenericUtilities.EventHandler<Redemption.RDOFolder>(_host.OnFolderAdded).Invoke;
                    _folderChangeHandler = GenericUtilities.EventHandler<Redemption.RDOFolder>(_host.OnFolderChanged).Invoke;

                    ((Redemption.IRDOItemsEvents_Event)Items).ItemChange += _itemChangeHandler;
                    ((Redemption.IRDOItemsEvents_Event)Items).ItemAdd += _itemAddHandler;
                    ((Redemption.IRDOFoldersEvents_Event)Folders).FolderAdd += _folderAddHandler;
                    ((Redemption.IRDOFoldersEvents_Event)Folders).FolderChange += _folderChangeHandler;
                }
            }
        }
    }
}
