using System;

namespace Priberex.Merced.Outlook.Core
{
    /// <summary>
    /// The host-level dispatcher on AddinContext. It keeps the two events that the host raises
    /// before or apart from the application context; the EventDispatcher of the application
    /// context adds and removes its StartupComplete and SidebarEnabling listeners here.
    /// </summary>
    public class AddinEventDispatcher : IDisposable
    {
        public event EventDispatcher.StartupCompleteHandler StartupComplete;
        public event EventDispatcher.SidebarEnablingHandler SidebarEnabling;

        public void NotifyStartupComplete()
        {
            var handler = StartupComplete;
            if (handler != null)
                handler();
        }

        public void NotifySidebarEnabling(bool enable)
        {
            var handler = SidebarEnabling;
            if (handler != null)
                handler(enable);
        }

        public void Dispose()
        {
            StartupComplete = null;
            SidebarEnabling = null;
        }
    }
}
