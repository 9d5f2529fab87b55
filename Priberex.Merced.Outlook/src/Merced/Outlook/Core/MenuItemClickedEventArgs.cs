using System;
using System.Windows.Forms;

namespace Priberex.Merced.Outlook.Core
{
    /// <summary>
    /// Identifies which menu item was clicked and the control that hosts the menu.
    /// </summary>
    public class MenuItemClickedEventArgs : EventArgs
    {
        public MenuItemClickedEventArgs(Control parent, ToolStripMenuItem menuItem)
        {
            Parent = parent;
            MenuItem = menuItem;
        }

        public Control Parent { get; private set; }

        public ToolStripMenuItem MenuItem { get; private set; }
    }
}
