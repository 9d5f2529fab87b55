using System;
using System.Threading;
using System.Windows.Forms;
using Priberex.Merced.Outlook.Core;

namespace Priberex.Merced.Outlook.Ui.Controls
{
    /// <summary>
    /// Base of the notifications the NotificationPanel shows: a text on the notification panel's
    /// background. Duration is how long it stays shown; Frequency how long it stays hidden before
    /// it asks to be shown again (OnReshow).
    /// </summary>
    public class Notification : PanelEx
    {
        /// <summary>
        /// One week.
        /// </summary>
        public static readonly TimeSpan DefaultRefresh = TimeSpan.FromDays(7);

        private static int __lastId;

        private readonly Label _textLabel;
        private readonly System.Windows.Forms.Timer _reshowTimer = new System.Windows.Forms.Timer();

        public event NotificationEventHandler OnDismissed;
        public event NotificationEventHandler OnDisposed;
        public event NotificationEventHandler OnReshow;

        public Notification() : this(TimeSpan.MaxValue, DefaultRefresh) { }

        public Notification(TimeSpan duration, TimeSpan frequency)
        {
            Id = Interlocked.Increment(ref __lastId);
            Duration = duration;
            Frequency = frequency;
            _textLabel = new Label
            {
                Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right,
                BackColor = System.Drawing.Color.Transparent,
                Font = Assets.Assets.DefaultFont,
                Location = new System.Drawing.Point(8, 6),
                Size = new System.Drawing.Size(290, 36)
            };
            // Sized before the label comes in, so the label's anchors keep it inside the panel.
            Size = new System.Drawing.Size(306, 70);
            Controls.Add(_textLabel);
            StyleName = "NotificationPanel";
            _reshowTimer.Tick += OnReshowTimerTick;
        }

        public int Id { get; private set; }

        public TimeSpan Duration { get; private set; }

        public TimeSpan Frequency { get; private set; }

        public string NotificationText
        {
            get { return _textLabel.Text; }
            set { _textLabel.Text = value; }
        }

        protected Priberex.Merced.Outlook.Core.ApplicationContext Context
        {
            get { return MercedAddIn.Context; }
        }

        /// <summary>
        /// Hides the notification; when Frequency fits a timer, onReshow is raised after it.
        /// </summary>
        public void HideNotification(NotificationEventHandler onReshow)
        {
            Hide();
            OnReshow += onReshow;
            if (Frequency > TimeSpan.Zero && Frequency <= TimeSpan.FromMilliseconds(int.MaxValue))
            {
                _reshowTimer.Interval = (int)Frequency.TotalMilliseconds;
                _reshowTimer.Start();
            }
        }

        private void OnReshowTimerTick(object sender, EventArgs e)
        {
            _reshowTimer.Stop();
            Show();
            Raise(OnReshow);
        }

        /// <summary>
        /// The user put the notification aside: it is shown again after Frequency.
        /// </summary>
        protected void Dismiss()
        {
            Raise(OnDismissed);
        }

        /// <summary>
        /// Adds a button at the bottom right row, as the notifications lay them out.
        /// </summary>
        protected ButtonEx AddButton(string text, string styleName, int left, EventHandler click)
        {
            var button = new ButtonEx
            {
                Anchor = AnchorStyles.Bottom | AnchorStyles.Right,
                Font = Assets.Assets.DefaultFont,
                Location = new System.Drawing.Point(left, 44),
                Size = new System.Drawing.Size(75, 21),
                StyleName = styleName,
                TabStop = false,
                Text = text
            };
            button.Click += click;
            Controls.Add(button);
            return button;
        }

        protected void OnRemoveSelf()
        {
            RemoveSelf();
        }

        /// <summary>
        /// The notification is done with: the panel (OnDisposed) takes it away and disposes it.
        /// </summary>
        protected virtual void RemoveSelf()
        {
            Raise(OnDisposed);
            if (!IsDisposed)
            {
                Dispose();
            }
        }

        private void Raise(NotificationEventHandler handler)
        {
            if (handler != null)
            {
                handler(this, new NotificationEventArgs(this));
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _reshowTimer.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
