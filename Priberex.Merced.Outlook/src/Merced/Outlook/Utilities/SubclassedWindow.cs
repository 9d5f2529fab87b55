using System;

using System.Windows.Forms;

namespace Priberex.Merced.Outlook.Utilities
{
    /// <summary>
    /// Hack: inherit from NativeWindow.
    /// </summary>
    /// <devdoc>
    ///     Creates a new Window object. This version of CreateHandle assumes that you want
    ///     to directly subclass a particular class to provide additional functionality.
    ///     You should add handlers for WndProc, Handle Destroyed etc.
    /// </devdoc>
    internal sealed class SubclassedWindow : NativeWindow
    {
        public event EventHandler SizeChanged;
        public event EventHandler Destroyed;
        public event EventHandler WindowPosChanging;

        protected override void WndProc(ref Message m)
        {
            // The default processing runs first, so handlers see the window after the message has
            // already been handled.
            base.WndProc(ref m);
            if (m.Msg == 5) // WM_SIZE
                this.OnSizeChanged();
            else if (m.Msg == 0x111) // WM_COMMAND
                this.OnCommand(ref m);
            else if (m.Msg == 2) // WM_DESTROY
                this.OnDestroy();
            else if (m.Msg == 0x46) // WM_WINDOWPOSCHANGING
                this.OnWindowPosChanging();
        }

        private void OnWindowPosChanging()
        {
            if (this.WindowPosChanging != null)
            {
                // Handlers get null event args; they must not dereference them.
                this.WindowPosChanging(this, null);
            }
        }

        private void OnDestroy()
        {
            if (Destroyed != null)
            {
                Destroyed(this, null);
            }
        }

        private void OnSizeChanged()
        {
            if (SizeChanged != null)
            {
                SizeChanged(this, null);
            }
        }

        private void OnCommand(ref Message m)
        {
        }
    }
}
