using System;
using Microsoft.Office.Interop.Outlook;
using Priberex.Merced.Outlook.Utilities;
using Priberex.Merced.Utilities;

namespace Priberex.Merced.Outlook.Core
{
    /// <summary>
    /// The subscriptions UnsubscribeFromEvents removes: a selection change or a folder switch
    /// (which changes the selection too) restarts the debounce timer, whose tick reads the
    /// selection.
    /// </summary>
    public partial class OutlookSelectionMonitor
    {
        private void SubscribeToEvents()
        {
            using (LogMethodCheckPointScope.Create())
            {
                var explorer = Explorer as ExplorerEvents_Event;
                _selectionChangeHandler = GenericUtilities.EventHandler(OnSelectionChange).Invoke;
                _folderSwitchHandler = GenericUtilities.EventHandler(OnSelectionChange).Invoke;
                _timerHandler = new EventHandler(GenericUtilities.EventHandler<object, EventArgs>(OnSelectionTimer).Invoke);
                explorer.SelectionChange += _selectionChangeHandler;
                explorer.FolderSwitch += _folderSwitchHandler;
                _selectionTimer.Tick += _timerHandler;
            }
        }
    }
}
