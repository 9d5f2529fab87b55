using System;
using System.Windows.Forms;
using Priberex.Merced.Outlook.Model;

namespace Priberex.Merced.Outlook.Core
{
    /// <summary>
    /// Identifies the list panel whose sorting changed and the property it is now sorted by
    /// (null when the sorting was removed).
    /// </summary>
    public class ListItemsPanelSortingChangedEventArgs : EventArgs
    {
        public ListItemsPanelSortingChangedEventArgs(Control panel, ItemProperty sortedBy)
        {
            Panel = panel;
            SortedBy = sortedBy;
        }

        public Control Panel { get; private set; }

        public ItemProperty SortedBy { get; private set; }
    }
}
