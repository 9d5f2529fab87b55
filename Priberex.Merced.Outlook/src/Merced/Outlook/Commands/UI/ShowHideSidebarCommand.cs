/*
 * A UI command that flips the sidebar option stored in the options manager and then tells the
 * event dispatcher about the change. The command is always enabled. ButtonState maps the stored
 * option onto the Office toggle button state: up when the option is off, down when it is on.
 */
using Microsoft.Office.Core;
using Priberex.Merced.Outlook.Commands.Core;
using Priberex.Merced.Outlook.Core;

namespace Priberex.Merced.Outlook.Commands.UI
{
    public class ShowHideSidebarCommand : UiCommandBase
    {
        public ShowHideSidebarCommand(ApplicationContext context) : base(context)
        {
        }

        protected override void ExecuteInternal()
        {          
            // The options manager holds the only state. The notification below reads the option
            // again after this write, so it reports whatever the manager now holds.
            IsSidebarEnabled = !IsSidebarEnabled;

            Context.HostContext.EventDispatcher.NotifySidebarEnabling(IsSidebarEnabled);
        }

        public override bool Enabled
        {
            get { return true; }
        }

        public MsoButtonState ButtonState
        {
            get
            {
                if (IsSidebarEnabled == false)
                    return MsoButtonState.msobstUp;
                else
                    return MsoButtonState.msobstDown;
            }
        }

        public bool IsSidebarEnabled
        {
            get { return Context.HostContext.OptionsManager.EnableSidebar; }
            private set { Context.HostContext.OptionsManager.EnableSidebar = value; }
        }
    }
}
