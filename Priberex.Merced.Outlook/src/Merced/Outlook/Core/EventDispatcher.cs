/*
 * Central publish-and-subscribe point for the add-in: components attach to its events, and others
 * call the matching Notify method, which runs every current subscriber synchronously in the order
 * they subscribed. Most events live in this object, but StartupComplete and SidebarEnabling are
 * forwarded to the host's dispatcher, both for subscribing and for raising. NotifySidebarEnabled
 * writes Enabled and NotifyMailItemSelectionChanged reads it, so those two calls share state.
 * Dispose only breaks the link to the host, and subscribers of the local events stay attached.
 */
using System;
using Microsoft.Office.Interop.Outlook;
using Priberex.Merced.Core.Indexer;
using Priberex.Merced.Outlook.Model;
using Priberex.Merced.Outlook.Ui.Core;
using Priberex.Merced.Outlook.Ui.Panels;
using Priberex.Merced.Outlook.Ui.Views;
using Priberex.Merced.Outlook.Utilities;
using Priberex.Merced.UpdateService.Client.Model;
using Redemption;

namespace Priberex.Merced.Outlook.Core
{
    /// <summary>
    /// The add-in's event hub: each Notify method raises its event on the calling thread.
    /// StartupComplete and SidebarEnabling are kept by the host's AddinEventDispatcher, so what
    /// is raised on either dispatcher reaches the listeners of both. While Enabled is false (the
    /// sidebar is off) selection changes are not passed on; the flag follows SidebarEnabled.
    /// </summary>
    public class EventDispatcher : IDisposable
    {
        /// <summary>
        /// Every event has its own delegate type rather than EventHandler&lt;T&gt;, so handlers
        /// take only the payload with no sender, and a handler must match the listed parameters
        /// exactly to subscribe.
        /// </summary>
        public delegate void StartupCompleteHandler();
        public delegate void InitializationCompleteHandler();
        /// <summary>
        /// The bool is the requested sidebar state; handlers of this type are stored on the host
        /// dispatcher through the SidebarEnabling accessors below.
        /// </summary>
        public delegate void SidebarEnablingHandler(bool enable);
        /// <summary>
        /// Unlike SidebarEnablingHandler, this also carries the SideBarPanel, and
        /// NotifySidebarEnabled passes both values through unchanged.
        /// </summary>
        public delegate void SidebarEnabledHandler(bool enable, SideBarPanel sideBar);
        public delegate void ViewActivatedHandler(ViewActivatedEventArgs arguments);
        /// <summary>
        /// Deactivation handlers get the ViewPanel as well as the arguments, while
        /// ViewActivatedHandler takes the arguments alone.
        /// </summary>
        public delegate void ViewDeactivatedHandler(ViewPanel view, ViewActivatedEventArgs arguments);
        public delegate void ItemSyncProgressChangedHandler();
        public delegate void MailItemSelectionChangedHandler(LightMailItem mailItem);
        public delegate void MailItemAddedHandler(LightMailItem mailItem);
        public delegate void MailItemChangeHandler(LightMailItem mailItem);
        public delegate void MailItemIndexedHandler(LightMailItem mailItem);
        /// <summary>
        /// The mail index start and finish handlers receive an ItemState, whereas the contact and
        /// directory-entry index events below identify the item only by its entry id string.
        /// </summary>
        public delegate void MailItemIndexStartedHandler(ItemState itemState);
        public delegate void MailItemIndexFinishedHandler(ItemState itemState);
        public delegate void ContactItemIndexStartedHandler(string entryId);
        public delegate void ContactItemIndexFinishedHandler(string entryId);
        /// <summary>
        /// ContactItemIndexed and AppointmentItemAdded pass the Redemption RDO object itself rather
        /// than an id.
        /// </summary>
        public delegate void ContactItemIndexedHandler(RDOContactItem contactItem);
        public delegate void DirectoryEntryIndexFinishedHandler(string entryId);
        public delegate void AppointmentItemAddedHandler(RDOAppointmentItem appointmentItem);
        public delegate void ItemPreviewShownHandler();
        public delegate void ItemPreviewHiddenHandler(ItemPreviewHiddenEventArgs arguments);
        public delegate void PreviewActivatedHandler(PreviewActivatedEventArgs arguments);
        public delegate void ItemLaunchedHandler(ItemLaunchedEventArgs arguments);
        public delegate void ButtonClickedHandler(ButtonClickedEventArgs arguments);
        public delegate void MenuItemClickedHandler(MenuItemClickedEventArgs arguments);
        public delegate void ItemsPanelStateChangedHandler(StateChangedEventArgs arguments);
        public delegate void ListItemsPanelSortingChangedHandler(ListItemsPanelSortingChangedEventArgs arguments);
        public delegate void SearchInvokedHandler(string text, SearchEventArgs arguments);
        public delegate void SideBarPanelResizedHandler(SideBarPanelResizedEventArgs arguments);
        /// <summary>
        /// Both update events carry the IUpdateInformation exactly as given by the caller of
        /// NotifyUpdatesAvailable or NotifyUpdateCompleted.
        /// </summary>
        public delegate void UpdateAvailableHandler(IUpdateInformation updateInformation);
        public delegate void UpdateCompletedHandler(IUpdateInformation updateInformation);
        public delegate void ProfileImageExcludedHandler(PersonItem person);
        public delegate void SocialMediaLoggedInHandler();
        /// <summary>
        /// Inspector and explorer handlers receive the Outlook interop objects themselves, so a
        /// handler that stores one holds on to that interop object.
        /// </summary>
        public delegate void InspectorAddedHandler(Inspector inspector);
        public delegate void InspectorClosedHandler(Inspector inspector);
        public delegate void ExplorerAddedHandler(Explorer explorer);
        public delegate void ExplorerActivatedHandler(Explorer explorer);
        public delegate void ExplorerClosedHandler(Explorer explorer);
        public delegate void ItemMonitorStartedHandler(string entryId);
        /// <summary>
        /// The finished event reports the entry id together with an ItemIndexedState.
        /// </summary>
        public delegate void ItemMonitorFinishedHandler(string entryId, ItemIndexedState state);
        public delegate void IndexerCommitedHandler(IndexerCommitEventArgs arguments);
        /// <summary>
        /// The first-experience events take no arguments; listeners learn only that the step
        /// happened.
        /// </summary>
        public delegate void FirstExperienceInitiatedHandler();
        public delegate void FirstExperienceCompleteHandler();
        public delegate void FolderSelectedForIndexingHandler(string entryId);
        public delegate void FolderUnselectedForIndexingHandler(string entryId);

        /// <summary>
        /// Set from the context in the constructor and cleared by Dispose; the two forwarded events
        /// and the two forwarding Notify methods all go through it.
        /// </summary>
        private AddinEventDispatcher _hostDispatcher;

        /// <summary>
        /// The context's HostContext must already hold its EventDispatcher, because it is read once
        /// here; a later replacement of that host dispatcher is not followed.
        /// </summary>
        public EventDispatcher(ApplicationContext context)
        {
            _hostDispatcher = context.HostContext.EventDispatcher;
            // Starts true, so selection changes are passed on until NotifySidebarEnabled is called
            // with false.
            Enabled = true;
        }

        public void Dispose()
        {
            // Only the host link is dropped: handlers on the local events are kept and their
            // Notify methods still work, while the host-backed add accessors,
            // NotifyStartupComplete and NotifySidebarEnabling need the link and so must not be
            // used after this.
            _hostDispatcher = null;
        }

        /// <summary>
        /// The setter is public, so code outside NotifySidebarEnabled can also turn selection
        /// forwarding on or off; within this class only NotifyMailItemSelectionChanged reads it.
        /// </summary>
        public bool Enabled { get; set; }

        /// <summary>
        /// Custom add and remove accessors store nothing in this object: the handler list belongs
        /// to the host dispatcher, so a handler stays there after this object is disposed unless it
        /// is removed.
        /// </summary>
        public event StartupCompleteHandler StartupComplete
        {
            add { _hostDispatcher.StartupComplete += value; }
            // Removal checks the link first, so unsubscribing after Dispose does nothing instead
            // of throwing.
            remove { if (_hostDispatcher != null) _hostDispatcher.StartupComplete -= value; }
        }

        /// <summary>
        /// Same forwarding as StartupComplete, for the sidebar-enabling notification.
        /// </summary>
        public event SidebarEnablingHandler SidebarEnabling
        {
            add { _hostDispatcher.SidebarEnabling += value; }
            remove { if (_hostDispatcher != null) _hostDispatcher.SidebarEnabling -= value; }
        }

        /// <summary>
        /// C# field-like events: each keeps its own delegate, and add and remove swap it
        /// atomically, so subscribing from several threads at once loses no handler.
        /// </summary>
        public event InitializationCompleteHandler InitializationComplete;
        public event SidebarEnabledHandler SidebarEnabled;
        public event ViewActivatedHandler ViewActivated;
        public event ViewDeactivatedHandler ViewDeactivated;
        public event ItemSyncProgressChangedHandler ItemSyncProgressChanged;
        /// <summary>
        /// Gated by Enabled in NotifyMailItemSelectionChanged; every other local event is raised
        /// regardless of the flag.
        /// </summary>
        public event MailItemSelectionChangedHandler MailItemSelectionChanged;
        public event MailItemAddedHandler MailItemAdded;
        public event MailItemChangeHandler MailItemChange;
        public event MailItemIndexedHandler MailItemIndexed;
        public event MailItemIndexStartedHandler MailItemIndexStarted;
        public event MailItemIndexFinishedHandler MailItemIndexFinished;
        public event ContactItemIndexStartedHandler ContactItemIndexStarted;
        public event ContactItemIndexFinishedHandler ContactItemIndexFinished;
        public event ContactItemIndexedHandler ContactItemIndexed;
        public event DirectoryEntryIndexFinishedHandler DirectoryEntryIndexFinished;
        public event AppointmentItemAddedHandler AppointmentItemAdded;
        public event ItemPreviewShownHandler ItemPreviewShown;
        public event ItemPreviewHiddenHandler ItemPreviewHidden;
        public event PreviewActivatedHandler PreviewActivated;
        public event ItemLaunchedHandler ItemLaunched;
        public event ButtonClickedHandler ButtonClicked;
        public event MenuItemClickedHandler MenuItemClicked;
        public event ItemsPanelStateChangedHandler ItemsPanelStateChanged;
        public event ListItemsPanelSortingChangedHandler ListItemsPanelSortingChanged;
        public event SearchInvokedHandler SearchInvoked;
        public event SideBarPanelResizedHandler SideBarPanelResized;
        public event UpdateAvailableHandler UpdateAvailable;
        public event UpdateCompletedHandler UpdateCompleted;
        public event ProfileImageExcludedHandler ProfileImageExcluded;
        public event SocialMediaLoggedInHandler SocialMediaLoggedIn;
        public event InspectorAddedHandler InspectorAdded;
        public event InspectorClosedHandler InspectorClosed;
        public event ExplorerAddedHandler ExplorerAdded;
        public event ExplorerActivatedHandler ExplorerActivated;
        public event ExplorerClosedHandler ExplorerClosed;
        public event ItemMonitorStartedHandler IndexerMonitorStarted;
        public event ItemMonitorFinishedHandler IndexerMonitorFinished;
        public event IndexerCommitedHandler IndexerCommited;
        public event FirstExperienceInitiatedHandler FirstExperienceInitiated;
        public event FirstExperienceCompleteHandler FirstExperienceComplete;
        public event FolderSelectedForIndexingHandler FolderSelectedForIndexing;
        public event FolderUnselectedForIndexingHandler FolderUnselectedForIndexing;

        /// <summary>
        /// Raising goes through the host dispatcher, so the handlers reached are those stored
        /// there, whether they subscribed here or on the host.
        /// </summary>
        public void NotifyStartupComplete() { _hostDispatcher.NotifyStartupComplete(); }
        public void NotifySidebarEnabling(bool enable) { _hostDispatcher.NotifySidebarEnabling(enable); }

        public void NotifySidebarEnabled(bool enable, SideBarPanel sideBar)
        {
            // Enabled is written before the handlers run, so a handler that triggers
            // NotifyMailItemSelectionChanged already sees the new state.
            Enabled = enable;
            // Taking the event into a local first means a handler removed by another thread
            // between the null check and the call cannot leave a null delegate to invoke; with no
            // subscribers nothing happens.
            var handler = SidebarEnabled; if (handler != null) handler(enable, sideBar);
        }

        public void NotifyMailItemSelectionChanged(LightMailItem mailItem)
        {
            // Both conditions must hold; with Enabled false the item is dropped rather than
            // queued, so listeners never see a selection made while the sidebar was off.
            var handler = MailItemSelectionChanged; if (Enabled && handler != null) handler(mailItem);
        }

        /// <summary>
        /// The remaining Notify methods share one pattern: take the current delegate into a local,
        /// invoke it if any handler is attached, and pass the arguments through unchanged, null
        /// included. If a handler throws, later handlers in the list are skipped and the exception
        /// reaches the Notify caller.
        /// </summary>
        public void NotifyInitializationComplete() { var handler = InitializationComplete; if (handler != null) handler(); }
        public void NotifyViewActivated(ViewPanel view, ViewActivatedEventArgs arguments) { var handler = ViewActivated; if (handler != null) handler(arguments); }
        public void NotifyViewDeactivated(ViewPanel view, ViewActivatedEventArgs arguments) { var handler = ViewDeactivated; if (handler != null) handler(view, arguments); }
        public void NotifyItemSyncProgressChanged() { var handler = ItemSyncProgressChanged; if (handler != null) handler(); }
        public void NotifyMailItemAdded(LightMailItem mailItem) { var handler = MailItemAdded; if (handler != null) handler(mailItem); }
        public void NotifyMailItemChange(LightMailItem mailItem) { var handler = MailItemChange; if (handler != null) handler(mailItem); }
        public void NotifyMailItemIndexed(LightMailItem mailItem) { var handler = MailItemIndexed; if (handler != null) handler(mailItem); }
        public void NotifyMailItemIndexStarted(ItemState itemState) { var handler = MailItemIndexStarted; if (handler != null) handler(itemState); }
        public void NotifyMailItemIndexFinished(ItemState itemState) { var handler = MailItemIndexFinished; if (handler != null) handler(itemState); }
        public void NotifyContactItemIndexStarted(string entryId) { var handler = ContactItemIndexStarted; if (handler != null) handler(entryId); }
        public void NotifyContactItemIndexFinished(string entryId) { var handler = ContactItemIndexFinished; if (handler != null) handler(entryId); }
        public void NotifyContactItemIndexed(RDOContactItem contactItem) { var handler = ContactItemIndexed; if (handler != null) handler(contactItem); }
        public void NotifyDirectoryEntryIndexFinished(string entryId) { var handler = DirectoryEntryIndexFinished; if (handler != null) handler(entryId); }
        public void NotifyAppointmentItemAdded(RDOAppointmentItem appointmentItem) { var handler = AppointmentItemAdded; if (handler != null) handler(appointmentItem); }
        public void NotifyItemPreviewShown() { var handler = ItemPreviewShown; if (handler != null) handler(); }
        public void NotifyItemPreviewHidden(ItemPreviewHiddenEventArgs arguments) { var handler = ItemPreviewHidden; if (handler != null) handler(arguments); }
        public void NotifyPreviewActivated(PreviewActivatedEventArgs arguments) { var handler = PreviewActivated; if (handler != null) handler(arguments); }
        public void NotifyItemLaunched(ItemLaunchedEventArgs arguments) { var handler = ItemLaunched; if (handler != null) handler(arguments); }
        public void NotifyButtonClicked(ButtonClickedEventArgs arguments) { var handler = ButtonClicked; if (handler != null) handler(arguments); }
        public void NotifyMenuItemClicked(MenuItemClickedEventArgs arguments) { var handler = MenuItemClicked; if (handler != null) handler(arguments); }
        public void NotifyItemsPanelStateChanged(StateChangedEventArgs arguments) { var handler = ItemsPanelStateChanged; if (handler != null) handler(arguments); }
        public void NotifyListItemsPanelSortingChanged(ListItemsPanelSortingChangedEventArgs arguments) { var handler = ListItemsPanelSortingChanged; if (handler != null) handler(arguments); }
        public void NotifySearchInvoked(string text, SearchEventArgs arguments) { var handler = SearchInvoked; if (handler != null) handler(text, arguments); }
        public void NotifySideBarPanelResized(SideBarPanelResizedEventArgs arguments) { var handler = SideBarPanelResized; if (handler != null) handler(arguments); }
        public void NotifyUpdatesAvailable(IUpdateInformation updateInformation) { var handler = UpdateAvailable; if (handler != null) handler(updateInformation); }
        public void NotifyUpdateCompleted(IUpdateInformation updateInformation) { var handler = UpdateCompleted; if (handler != null) handler(updateInformation); }
        public void NotifyProfileImageExcluded(PersonItem person) { var handler = ProfileImageExcluded; if (handler != null) handler(person); }
        public void NotifySocialMediaLoggedIn() { var handler = SocialMediaLoggedIn; if (handler != null) handler(); }
        public void NotifyInspectorAdded(Inspector inspector) { var handler = InspectorAdded; if (handler != null) handler(inspector); }
        public void NotifyInspectorClosed(Inspector inspector) { var handler = InspectorClosed; if (handler != null) handler(inspector); }
        public void NotifyExplorerAdded(Explorer explorer) { var handler = ExplorerAdded; if (handler != null) handler(explorer); }
        public void NotifyExplorerActivated(Explorer explorer) { var handler = ExplorerActivated; if (handler != null) handler(explorer); }
        public void NotifyExplorerClosed(Explorer explorer) { var handler = ExplorerClosed; if (handler != null) handler(explorer); }
        public void NotifyIndexerMonitorStarted(string entryId) { var handler = IndexerMonitorStarted; if (handler != null) handler(entryId); }
        /// <summary>
        /// The state is passed through as given; no value of it is filtered here.
        /// </summary>
        public void NotifyIndexerMonitorFinished(string entryId, ItemIndexedState state) { var handler = IndexerMonitorFinished; if (handler != null) handler(entryId, state); }
        public void NotifyIndexerCommited(IndexerCommitEventArgs arguments) { var handler = IndexerCommited; if (handler != null) handler(arguments); }
        public void NotifyFirstExperienceInitiated() { var handler = FirstExperienceInitiated; if (handler != null) handler(); }
        public void NotifyFirstExperienceComplete() { var handler = FirstExperienceComplete; if (handler != null) handler(); }
        public void NotifyFolderSelectedForIndexing(string entryId) { var handler = FolderSelectedForIndexing; if (handler != null) handler(entryId); }
        public void NotifyFolderUnselectedForIndexing(string entryId) { var handler = FolderUnselectedForIndexing; if (handler != null) handler(entryId); }
    }
}
