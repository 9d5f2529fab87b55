using Priberex.Merced.Outlook.Ui.Core;
using Priberex.Merced.Outlook.Utilities;

namespace Priberex.Merced.Outlook.Core
{
    /// <summary>
    /// The delegates SubscribeToEvents adds and UnsubscribeFromEvents removes; each handler is
    /// wrapped so an exception in it is reported instead of reaching the raiser.
    /// </summary>
    public partial class ExplorerWrapper
    {
        private void InitializeEventHandlers()
        {
            _outlookCrawlerStartedHandler = GenericUtilities.EventHandler(OnOutlookCrawlerStarted).Invoke;
            _outlookCrawlerFinishedHandler = GenericUtilities.EventHandler(OnOutlookCrawlerFinished).Invoke;
            _sidebarEnablingHandler = GenericUtilities.EventHandler<bool>(OnSidebarEnabling).Invoke;
            _sidebarEnabledHandler = GenericUtilities.EventHandler<bool, SideBarPanel>(OnSidebarEnabled).Invoke;
            _explorerActivatedHandler = GenericUtilities.EventHandler(OnExplorerActivated).Invoke;
            _explorerClosedHandler = GenericUtilities.EventHandler(OnExplorerClosed).Invoke;
            _selectionChangedHandler = GenericUtilities.EventHandler(OnOutlookSelectionChange).Invoke;
        }
    }
}
