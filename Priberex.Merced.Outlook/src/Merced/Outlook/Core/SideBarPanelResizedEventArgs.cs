using System;

namespace Priberex.Merced.Outlook.Core
{
    /// <summary>
    /// The sidebar's width before and after a resize.
    /// </summary>
    public class SideBarPanelResizedEventArgs : EventArgs
    {
        public int OldWidth { get; set; }

        public int NewWidth { get; set; }
    }
}
