using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Priberex.Merced.Outlook.Ui.Controls
{
    /// <summary>
    /// A tool tip window that holds a whole control (buttons, links), shown beside the control that
    /// owns it. Dismiss waits a moment and keeps the tip open while the pointer is inside it, so the
    /// user can reach its buttons; DismissNow closes it at once.
    /// </summary>
    public class RichToolTip : Form
    {
        public enum Position
        {
            Left
        }

        private const int DismissDelay = 300;

        private static readonly List<RichToolTip> ShownToolTips = new List<RichToolTip>();

        private readonly Position _position;
        private readonly Timer _dismissTimer = new Timer();

        public RichToolTip(Control content, Position position, IntPtr windowHandle)
        {
            _position = position;

            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            TopMost = true;
            ClientSize = content.Size;
            content.Dock = DockStyle.Fill;
            Controls.Add(content);

            _dismissTimer.Interval = DismissDelay;
            _dismissTimer.Tick += OnDismissTimerTick;
        }

        /// <summary>
        /// True while the pointer is inside any rich tool tip on screen.
        /// </summary>
        public static bool InRichToolTip
        {
            get
            {
                Point pointer = Cursor.Position;
                lock (ShownToolTips)
                {
                    return ShownToolTips.Exists(toolTip => toolTip.Visible && toolTip.Bounds.Contains(pointer));
                }
            }
        }

        /// <summary>
        /// The screen location of the control the tip was last shown for.
        /// </summary>
        public Point ControlLocation { get; private set; }

        protected override bool ShowWithoutActivation
        {
            get { return true; }
        }

        /// <summary>
        /// Shows the tip beside the control at controlLocation (screen coordinates), kept on the
        /// control's screen.
        /// </summary>
        public void Show(Point controlLocation, Size controlSize, IntPtr controlHandle)
        {
            _dismissTimer.Stop();
            ControlLocation = controlLocation;

            Rectangle screen = Screen.FromPoint(controlLocation).WorkingArea;
            Point location = controlLocation;
            if (_position == Position.Left)
            {
                location.X -= Width;
            }
            location.X = Math.Max(screen.Left, Math.Min(location.X, screen.Right - Width));
            location.Y = Math.Max(screen.Top, Math.Min(location.Y, screen.Bottom - Height));
            Location = location;

            lock (ShownToolTips)
            {
                if (!ShownToolTips.Contains(this))
                {
                    ShownToolTips.Add(this);
                }
            }
            Show();
        }

        public void Dismiss()
        {
            if (Visible)
            {
                _dismissTimer.Start();
            }
        }

        public void DismissNow()
        {
            _dismissTimer.Stop();
            lock (ShownToolTips)
            {
                ShownToolTips.Remove(this);
            }
            Hide();
        }

        private void OnDismissTimerTick(object sender, EventArgs e)
        {
            if (!Bounds.Contains(Cursor.Position))
            {
                DismissNow();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                DismissNow();
                _dismissTimer.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
