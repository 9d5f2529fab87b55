/*
 * Builds one list pairing each menu button field with its click handler and walks that same list
 * both to attach and to detach, so the two directions always cover the same buttons. Because the
 * list is rebuilt from the fields on every call, it reflects whichever buttons exist at that
 * moment. Attaching and detaching are expected to be paired calls, since nothing here records
 * whether the handlers are already attached.
 */
using System.Collections.Generic;

namespace Priberex.Merced.Outlook.Core
{
    using Office = Microsoft.Office.Core;

    /// <summary>
    /// Joins each "&amp;Prilator" menu button to its click handler. A button that was not created
    /// (the debug menu is off, or the menu bar was never built) is null and is skipped.
    /// </summary>
    public partial class ExplorerWrapper
    {
        /// <summary>
        /// A new list and one new delegate per handler method are made on each call; only the
        /// current field values decide which buttons appear.
        /// </summary>
        private IEnumerable<KeyValuePair<Office.CommandBarButton, Office._CommandBarButtonEvents_ClickEventHandler>> MenuButtonHandlers()
        {
            var handlers = new List<KeyValuePair<Office.CommandBarButton, Office._CommandBarButtonEvents_ClickEventHandler>>();
            // The local join only wraps building the pair; it captures the handlers list, so every
            // call appends to the list made just above.
            System.Action<Office.CommandBarButton, Office._CommandBarButtonEvents_ClickEventHandler> join =
                (button, handler) => handlers.Add(new KeyValuePair<Office.CommandBarButton, Office._CommandBarButtonEvents_ClickEventHandler>(button, handler));

            join(_aboutButton, OnAboutButtonClick);
            join(_settingsButton, OnOptionsButtonClick);
            join(_sendFeedbackButton, OnSendFeedbackButtonClick);
            join(_tellAFriendButton, OnTellAFriendButtonClick);
            join(_showHideSidebarButton, OnShowHideSidebarButtonClick);
            join(_seeHowPrilatorWorksButton, OnSeeHowPrilatorWorksClick);

            // Position in the list decides only the order in which Click handlers are attached and
            // removed.
            join(_facebookLoginButton, OnFacebookButtonClick);
            join(_debugViewButton, OnDebugViewButtonClick);
            join(_wipeSocialConfigurationButton, OnWipeSocialConfigurationButtonClick);
            join(_dumpFeedbackButton, OnDumpFeedbackButtonClick);
            join(_dumpStatisticsButton, OnDumpStatisticsButtonClick);
            join(_dumpSQLStatisticsButton, OnSQLDumpStatisticsButtonClick);
            join(_dumpDashboardButton, OnDumpDashboardButtonClick);
            join(_indexMessageButton, OnIndexMessageButtonClick);
            join(_changeQueryOptionsButton, OnChangeQueryOptionsButtonClick);
            join(_eraseIndexButton, OnEraseIndexButtonClick);
            join(_throwExceptionButton, OnThrowExceptionButtonClick);
            join(_extractImagesButton, OnExtractDocumentImagesButtonClick);
            join(_showUiButton, OnShowUiButtonClick);
            join(_reInitMonitorButton, OnReInitMonitorButtonClick);
            join(_findWindowsButton, OnFindWindowsButtonClick);
            join(_findEmailButton, OnFindEmailButtonClick);
            join(_generateTestMessagesButton, OnGenerateTestMessagesButtonClick);
            join(_verifyStableIdsUniqueButton, OnVerifyStableIdsUniqueButtonClick);
            join(_dumpThreadsButton, OnDumpThreadsButtonClick);
            join(_scanEmailButton, OnScanButtonClick);
            join(_scanFoldersForMapiColumnsIssuesButton, OnScanFoldersForMapiColumnProblemsClick);
            join(_uiResponsivenessTestingButton, UiResponsivenessTestingButtonClick);
            join(_iterateEmailButton, OnIterateButtonClick);
            join(_iterateAppointmentsButton, OnIterateAppointmentsButtonClick);
            join(_showTodaysAppointmentsButton, OnShowTodaysAppointmentsButtonClick);
            join(_resizePanelsButton, OnResizePanelsButtonClick);

            join(_showUpdatesNotificationButton, OnShowUpdatesNotificationButtonClick);
            join(_showUsageLogNotificationButton, OnShowUsageLogNotificationButtonClick);
            join(_showSocialMediaNotificationButton, OnShowSocialMediaNotificationButtonClick);
            join(_clearNeverRemindUsageLogsButton, OnClearNeverRemindUsageLogsButtonClick);
            join(_clearNeverRemindSocialMediaButton, OnClearNeverRemindSocialMediaButtonClick);
            join(_checkForUpdatesButton, OnCheckForUpdates);

            // Returned as IEnumerable so callers only iterate it; each loop below walks it once.
            return handlers;
        }

        /// <summary>
        /// Pairs whose button is still null get nothing, and a button created after this runs stays
        /// without a handler until the method is called again.
        /// </summary>
        void SubscribeToMenuEvents()
        {
            foreach (var pair in MenuButtonHandlers())
            {
                if (pair.Key != null)
                {
                    // Each call adds another delegate, so running this twice without
                    // UnsubscribeFromMenuEvents in between makes every click run its handler
                    // twice.
                    pair.Key.Click += pair.Value;
                }
            }
        }

        /// <summary>
        /// A delegate of the same method on this wrapper equals the one added, so each removal
        /// finds its handler; removing a handler that was never added does nothing.
        /// </summary>
        void UnsubscribeFromMenuEvents()
        {
            foreach (var pair in MenuButtonHandlers())
            {
                if (pair.Key != null)
                {
                    pair.Key.Click -= pair.Value;
                }
            }
        }
    }
}
