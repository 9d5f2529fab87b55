/*
 * Shows notifications one at a time inside a styled content panel. Any that arrive while one is
 * visible are queued, and the panel hides or advances when the active one is dismissed, times out
 * or is removed. Every added notification is tracked by Id with its dismissed and disposed events
 * wired here. Those whose Frequency exceeds one day get their next due date written as a value,
 * named after the notification type, under a per-user registry key. Initialize must run after
 * construction: it creates the dismiss timer used whenever a notification is shown, and starts a
 * 30-second one-shot timer after which due registry entries become new notifications.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Priberex.Merced.Outlook.Ui.Controls;
using Priberex.Merced.Outlook.Ui.Notifications;
using Priberex.Merced.Outlook.Utilities;
using Microsoft.Win32;
using Priberex.Merced.Utilities;
using Priberex.Merced.Outlook.Core;
using Telerik.WinControls;
using Telerik.WinControls.UI;

namespace Priberex.Merced.Outlook.Ui.Core
{
    public class NotificationPanel
        : RadPanel
    {
        /// <summary>
        /// Milliseconds the panel waits after Initialize before reading the registry (30 s).
        /// </summary>
        private const int StartupDelay = 30000;
        private const string NotificationsRegistryKey = @"Software\PRIBEREX\Prilator\Notifications\";
        /// <summary>
        /// These three strings equal the full type names of the notification classes, because
        /// SaveToRegistry(Notification) uses GetType().ToString() as the registry value name.
        /// ShouldRemind and NewNotification switch on them, so renaming or moving a notification
        /// class breaks the match.
        /// </summary>
        public const string SocialMedia = @"Priberex.Merced.Outlook.Ui.Notifications.SocialMediaNotification";
        public const string UsageLogs = @"Priberex.Merced.Outlook.Ui.Notifications.UsageLogsNotification";
        public const string Updates = @"Priberex.Merced.Outlook.Ui.Notifications.UpdateNotification";
        /// <summary>
        /// Used only by the internal SaveToRegistry overload, which maps each member to the
        /// matching type-name constant.
        /// </summary>
        public enum NotificationType
        {
            Update = 0,
            SocialMedia = 1,
            UsageLogs = 2
        }

        private static readonly TimeSpan OneDay = TimeSpan.FromDays(1);
        /// <summary>
        /// Captured once when the class is first used; the ShouldRemind* helpers read login and
        /// option state from it.
        /// </summary>
        private static readonly Priberex.Merced.Outlook.Core.ApplicationContext Context = MercedAddIn.Context;
        private System.ComponentModel.IContainer components;
        private PanelEx contentPanel;
        /// <summary>
        /// Backing field for ActiveNotification; null means nothing is shown.
        /// </summary>
        private Notification _activeNotification;

        #region methods

        /// <summary>
        /// contentPanel sits 2 px below the top of a panel that is 2 px taller than it, and the
        /// ActiveNotification setter keeps that same 2 px difference.
        /// </summary>
        private void InitializeComponent()
        {
            RectangleColors rectangleColors1 = new RectangleColors();
            this.contentPanel = new Priberex.Merced.Outlook.Ui.Controls.PanelEx();
            this.SuspendLayout();
            // 
            // contentPanel
            // 
            this.contentPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left) 
						| System.Windows.Forms.AnchorStyles.Right));
            this.contentPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(217)))), ((int)(((byte)(196)))), ((int)(((byte)(228)))));
            this.contentPanel.BackColorBegin = System.Drawing.Color.FromArgb(((int)(((byte)(242)))), ((int)(((byte)(210)))), ((int)(((byte)(50)))));
            this.contentPanel.BackColorEnd = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(193)))), ((int)(((byte)(25)))));
            this.contentPanel.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.contentPanel.BorderColor = System.Drawing.Color.Empty;
            this.contentPanel.BorderColors = rectangleColors1;
            this.contentPanel.BorderCorner = Priberex.Merced.Outlook.Utilities.RectangleCorner.All;
            this.contentPanel.BorderSide = Priberex.Merced.Outlook.Utilities.RectangleSide.All;
            this.contentPanel.BorderWidth = 1;
            this.contentPanel.CornerRadius = 3;
            this.contentPanel.CornerRadiusLeftBottom = 0;
            this.contentPanel.CornerRadiusLeftTop = 0;
            this.contentPanel.CornerRadiusRightBottom = 0;
            this.contentPanel.CornerRadiusRightTop = 0;
            this.contentPanel.EnableGradient = true;
            this.contentPanel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.contentPanel.Location = new System.Drawing.Point(0, 2);
            this.contentPanel.Name = "contentPanel";
            this.contentPanel.Size = new System.Drawing.Size(306, 70);
            this.contentPanel.StyleName = "NotificationPanel";
            this.contentPanel.TabIndex = 0;
            // 
            // NotificationPanel
            // 
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.contentPanel);
            this.Name = "NotificationPanel";
            this.Size = new System.Drawing.Size(306, 72);
            this.StyleName = "";
            this.ResumeLayout(false);

        }


        /// <summary>
        /// Copied to the content panel only when ApplyStyle is called; setting it alone changes
        /// nothing.
        /// </summary>
        public string StyleName { get; set; }

        /// <summary>
        /// When true, ActivateNotification returns immediately, so ActiveNotification stays null.
        /// Later additions then also try to activate instead of queueing, and the panel never shows
        /// anything.
        /// </summary>
        public bool Inspector { get; set; }

        private Notification ActiveNotification
        {
            get { return _activeNotification; }
            // The old control is removed from contentPanel but not disposed, and the dismiss timer
            // is stopped. For a non-null value the panel is resized to fit and the timer
            // restarted. DismissTimer must already exist, so Initialize has to have run.
            set
            {
                // remove the current notification
                if (_activeNotification != null)
                {
                    contentPanel.Controls.Remove(_activeNotification);
                }

                DismissTimer.Stop();
                _activeNotification = value;
                if (value != null)
                {
                    // The panel is kept 2 px taller than the notification, matching the
                    // contentPanel offset in the designer layout.
                    Height = _activeNotification.Height + 2;
                    contentPanel.Height = _activeNotification.Height;
                    _activeNotification.Width = Width;
                    _activeNotification.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                    contentPanel.Controls.Add(_activeNotification);

                    // Timer.Interval is an int of milliseconds, so only durations up to
                    // int.MaxValue ms (about 24.8 days) start the timer. For example, 10 s gives
                    // Interval 10000, while TimeSpan.MaxValue leaves the notification up until it
                    // is dismissed or removed.
                    if (_activeNotification.Duration <= new TimeSpan(0, 0, 0, 0, int.MaxValue))
                    {
                        DismissTimer.Interval = (int)_activeNotification.Duration.TotalMilliseconds;
                        DismissTimer.Start();
                    }
                }
            }
        }

        /// <summary>
        /// Notifications waiting to be shown, in arrival order. Entries may be disposed by the time
        /// they are dequeued; ActivateNextNotification skips those.
        /// </summary>
        private Queue<Notification> ActiveNotifications { get; set; }

        /// <summary>
        /// Every notification added through this panel, keyed by its Id. Keys must be unique
        /// because AddNotification uses Dictionary.Add.
        /// </summary>
        private Dictionary<int, Notification> Notifications { get; set; }

        private Timer DismissTimer { get; set; }

        private Timer StartupDelayTimer { get; set; }

        /// <summary>
        /// Builds only the layout and the collections; Initialize creates the timers later.
        /// </summary>
        public NotificationPanel()
            : base()
        {
            using (LogMethodInfoScope.Create())
            {
                this.InitializeComponent();
                this.Notifications = new Dictionary<int, Notification>();
                this.ActiveNotifications = new Queue<Notification>();
            }
        }

        /// <summary>
        /// Call once after construction. The startup timer delays the registry scan by
        /// StartupDelay, and DismissTimer gets its interval only when a notification with a bounded
        /// Duration is shown.
        /// </summary>
        public void Initialize()
        {
            this.DismissTimer = new Timer();
            this.DismissTimer.Tick += new EventHandler(this.OnTimedDismiss);


            this.StartupDelayTimer = new Timer();
            this.StartupDelayTimer.Interval = StartupDelay;
            this.StartupDelayTimer.Tick += this.OnStartupDelayTimerTick;
            this.StartupDelayTimer.Start();
        }


        private void OnStartupDelayTimerTick(object sender, EventArgs e)
        {
            Priberex.Merced.Outlook.Utilities.GenericUtilities.EventHandler<object, System.EventArgs>(this.OnStartupDelayTimerTickImpl).Invoke(sender, e);
        }

        /// <summary>
        /// One-shot: the startup timer is stopped, disposed and set to null before loading, so it
        /// never fires again and Dispose finds nothing to release.
        /// </summary>
        private void OnStartupDelayTimerTickImpl(object sender, EventArgs e)
        {
            this.StartupDelayTimer.Stop();
            this.StartupDelayTimer.Dispose();
            this.StartupDelayTimer = null;

            this.LoadFromRegistry();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            using (LogMethodInfoScope.Create())
            {
                if (disposing && this.components != null)
                {
                    this.components.Dispose();
                }

                // Stopping the startup timer here keeps LoadFromRegistry from running after
                // disposal; LoadFromRegistry also checks Disposing and IsDisposed itself.
                if (this.StartupDelayTimer != null)
                {
                    this.StartupDelayTimer.Stop();
                    this.StartupDelayTimer.Dispose();
                    this.StartupDelayTimer = null;
                }

                if (this.Notifications != null && this.Notifications.Count > 0)
                {
                    // DisposeNotification unsubscribes OnDisposed before disposing each
                    // notification, so RemoveNotification is not reached through that event while
                    // this dictionary is being enumerated.
                    foreach (KeyValuePair<int, Notification> notification in this.Notifications)
                    {
                        this.DisposeNotification(notification.Value);
                    }

                    this.Notifications.Clear();
                    this.Notifications = null;
                }

                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Pushes StyleName onto contentPanel, replacing the style name set on it at design time.
        /// </summary>
        public void ApplyStyle()
        {
            contentPanel.StyleName = StyleName;
            contentPanel.ApplyStyle();
        }

        /// <summary>
        /// Returns the notification's Id, which is the key for GetNotification and
        /// RemoveNotification.
        /// </summary>
        public int AddActiveNotification(Notification notification)
        {
            AddActiveNotification(this, new NotificationEventArgs(notification));
            return CreateUniqueIdentifier(notification);
        }

        private void AddActiveNotification(object sender, NotificationEventArgs args)
        {
            // Control.Invoke re-runs this method synchronously on the UI thread, since it touches
            // controls and the collections.
            if (InvokeRequired)
            {
                Invoke(new NotificationEventHandler(AddActiveNotification), sender, args);
            }
            else
            {
                if (ActiveNotification == null)
                {
                    // if there's no notification currently active, go ahead and show it
                    this.ActivateNotification(args.Notification);
                }
                else
                {
                    ActiveNotifications.Enqueue(args.Notification);
                }

                // Registration runs after activation or queueing, so a duplicate Id makes
                // Dictionary.Add throw when the notification is already showing or queued.
                this.AddNotification(args);
            }
        }

        /// <summary>
        /// Registers a notification without showing it. ReNotify persists it if its Frequency
        /// exceeds a day and hands HideNotification the OnReshow callback, through which the
        /// notification is later shown or queued.
        /// </summary>
        public int AddDelayedNotification(Notification notification)
        {
            AddDelayedNotification(this, new NotificationEventArgs(notification));
            return CreateUniqueIdentifier(notification);
        }

        private void AddDelayedNotification(object sender, NotificationEventArgs args)
        {
            if (InvokeRequired)
            {
                UiUtilities.Invoke(() => this.AddDelayedNotification(sender, args));
            }
            else
            {
                this.ReNotify(args.Notification);
                this.AddNotification(args);
            }
        }

        /// <summary>
        /// Every tracked notification reports dismissal and disposal here; DisposeNotification
        /// removes these same handlers plus OnReshow.
        /// </summary>
        private void AddNotification(NotificationEventArgs args)
        {
            args.Notification.OnDismissed += this.OnNotificationDismissed;
            args.Notification.OnDisposed += this.OnNotificationDisposeed;
            Notifications.Add(args.Notification.Id, args.Notification);
        }

        /// <summary>
        /// A notification that disposes itself is removed from tracking and, if visible, replaced
        /// by the next one in the queue.
        /// </summary>
        private void OnNotificationDisposeed(object sender, NotificationEventArgs args)
        {
            this.RemoveNotification(args.Notification.Id);
        }

        /// <summary>
        /// Handles the OnDismissed event of a Notification
        /// </summary>
        /// <param name="sender">Notification that fired the event</param>
        /// <param name="args"> event args</param>
        private void OnNotificationDismissed(object sender, NotificationEventArgs args)
        {
            // Only a dismissal of the visible notification stops the timer and hides the panel.
            // ReNotify and ActivateNextNotification run in every case, so the visible notification
            // is also replaced by the next queued entry, or cleared, when a different one is
            // dismissed.
            if (ReferenceEquals(args.Notification, ActiveNotification))
            {
                // the currently visible notification is dismissed: hide notification panel and stop timer
                DismissTimer.Stop();
                Hide();
            }

            this.ReNotify(args.Notification);
            this.ActivateNextNotification();
        }

        /// <summary>
        /// Passing null clears the active notification. With animations on, the panel is shown at
        /// zero height and its root element's bounds are animated up into place.
        /// </summary>
        private void ActivateNotification(Notification notification)
        {
            if (this.Inspector == true)
                return;

            this.ActiveNotification = notification;
            // force bounds.Height the hard way
            if (ActiveNotification != null)
            {
                // The full height is saved before the panel collapses, because it sets both the
                // animation distance and the size restored on failure.
                int height = Height;
                if (StyleManager.UseAnimations)
                {
                    Height = 0;
                }

                this.Show();

                if (StyleManager.UseAnimations)
                {
                    try
                    {
                        var rootElement = RootElement;
                        // The start bounds sit one panel height below the current root top, and
                        // the end rectangle moves back up by that height at that height. For
                        // example, with height 72 and a root top of 0, the element slides from top
                        // 72 to top 0 at 72 px tall.
                        var bounds = new Rectangle(rootElement.Bounds.Left, rootElement.Bounds.Top + height, rootElement.Bounds.Width, rootElement.Bounds.Height);
                        this.AutoSize = true;

                        AnimatedPropertySetting animSetting = new AnimatedPropertySetting();
                        animSetting.NumFrames = StyleManager.GetAnimationValue("NotificationFrames");
                        animSetting.Interval = StyleManager.GetAnimationValue("NotificationInterval");
                        animSetting.ApplyEasingType = RadEasingType.OutCubic;
                        animSetting.UnapplyEasingType = RadEasingType.OutCubic; 
                        animSetting.StartValue = bounds;
                        animSetting.EndValue = new Rectangle(new Point(bounds.X, bounds.Y - height), new Size(bounds.Width, height));
                        animSetting.Property = VisualElement.BoundsProperty;
                        animSetting.ApplyValue(rootElement);
                    }
                    catch (NullReferenceException e)
                    {
                        // A null reference anywhere in the animation setup is logged and the
                        // height restored, so the panel appears without animation.
                        Priberex.Merced.Utilities.LogUtilities.LogError(string.Format("Error: {0}\r\nStack Trace:\r\n{1}", e.Message, e.StackTrace));
                        Height = height;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the notification's own Id unchanged.
        /// </summary>
        private static int CreateUniqueIdentifier(Notification notification)
        {
            return notification.Id;
        }

        /// <summary>
        /// The indexer throws KeyNotFoundException for an Id that is not tracked.
        /// </summary>
        public Notification GetNotification(int notificationId)
        {
            return Notifications[notificationId];
        }

        /// <summary>
        /// If the removed notification is visible, the next queued one replaces it, and the panel
        /// hides when none remains. The removed notification is then untracked and disposed, and an
        /// unknown Id throws KeyNotFoundException.
        /// </summary>
        public void RemoveNotification(int notificationId)
        {
            Notification removed = Notifications[notificationId];
            if (ReferenceEquals(removed, ActiveNotification))
            {
                this.DismissTimer.Stop();
                this.ActivateNextNotification();

                if (ActiveNotification == null)
                {
                    this.Hide();
                }
            }

            Notifications.Remove(notificationId);
            this.DisposeNotification(removed);
        }

        private void DisposeNotification(Notification removed)
        {
            removed.OnDismissed -= this.OnNotificationDismissed;
            removed.OnDisposed -= this.OnNotificationDisposeed;
            removed.OnReshow -= this.OnReshow;
            removed.Dispose();
        }

        private void ActivateNextNotification()
        {
            Notification notification;
            do
            {
                if (ActiveNotifications.Count == 0)
                {
                    notification = null;
                    break;
                }

                // Queued entries that are null or already disposed are dropped; for example, a
                // queue of disposed A then live B discards A and shows B. An empty queue leads to
                // ActivateNotification(null), which clears the active notification.
                notification = ActiveNotifications.Dequeue();
            } while (notification == null || notification.IsDisposed);

            this.ActivateNotification(notification);
        }

        private void OnTimedDismiss(object sender, EventArgs e)
        {
            GenericUtilities.EventHandler<object, EventArgs>(this.OnTimedDismissImpl).Invoke(sender, e);
        }

        /// <summary>
        /// On timeout the visible notification is treated like a dismissal: it is re-scheduled, the
        /// panel hides, and the next one is shown.
        /// </summary>
        private void OnTimedDismissImpl(object sender, EventArgs e)
        {
            DismissTimer.Stop();
            this.ReNotify(ActiveNotification);
            this.Hide();
            ActivateNextNotification();
        }

        private void ReNotify(Notification notification)
        {
            // Only a frequency strictly over one day is persisted, so a notification repeating
            // daily or more often is not written to the registry. Either way, HideNotification is
            // given OnReshow as its callback.
            if (notification.Frequency > OneDay)
            {
                SaveToRegistry(notification);
            }

            notification.HideNotification(this.OnReshow);
        }

        #region Registry

        /// <summary>
        /// Save the notification to the registry, so that is appears again
        /// after launching the application. For ever.
        /// </summary>
        /// <param name="notification"></param>
        private static void SaveToRegistry(Notification notification)
        {
            // Stores only the date part of now plus Frequency, so the entry becomes due from the
            // start of that day; a 7-day frequency stores today's date plus seven days.
            DateTime nextTime = DateTime.Now + notification.Frequency;
            string nextTimeString = nextTime.Date.ToString();
            // The type's full name becomes the value name, matching the SocialMedia, UsageLogs and
            // Updates constants.
            string key = notification.GetType().ToString();
            SaveToRegistry(key, nextTimeString);
        }


        /// <summary>
        /// Unlike the Notification overload, this stores the full date and time given. An enum
        /// value outside the three cases writes nothing.
        /// </summary>
        internal static void SaveToRegistry(NotificationType type, DateTime dateTime)
        {
            switch (type)
            {
                case NotificationType.SocialMedia:
                    SaveToRegistry(SocialMedia, dateTime.ToString());
                    break;
                case NotificationType.Update:
                    SaveToRegistry(NotificationPanel.Updates, dateTime.ToString());
                    break;
                case NotificationType.UsageLogs:
                    SaveToRegistry(UsageLogs, dateTime.ToString());
                    break;
            }
        }

        /// <summary>
        /// Values are written with DateTime.ToString in the current culture and read back with
        /// DateTime.Parse, so the same culture must be in effect when they are loaded.
        /// </summary>
        private static void SaveToRegistry(string registryKey, string registryValue)
        {
            // CreateSubKey opens the key if it exists and creates it otherwise.
            RegistryKey notifications = Registry.CurrentUser.CreateSubKey(NotificationsRegistryKey);
            if (notifications != null)
            {
                // Both a subkey and a value with the same name are written; TheRegistry lists the
                // values (Mono keeps subkey names in lower case only).
                RegistryKey key = notifications.CreateSubKey(registryKey);
                notifications.SetValue(registryKey, registryValue);
            }
        }

        private void LoadFromRegistry()
        {
            // No notifications are created once disposal has begun.
            if (Disposing || IsDisposed)
                return;

            // loop over all the registry entries dated less than current date and create a notification for each
            foreach (KeyValuePair<string, string> entry in TheRegistry.Cast<KeyValuePair<string, string>>().Where(
                kvp => kvp.Value != string.Empty && !IsInFuture(kvp.Value)))
            {
                // ShouldRemind throws ArgumentException for a value name that is not one of the
                // three type names, which ends the whole scan.
                if (!this.ShouldRemind(entry.Key))
                {
                    // The entry is blanked so later scans skip it.
                    RemoveFromRegistry(entry.Key);
                }
                else
                {
                    Notification notification = NewNotification(entry.Key);
                    // Dismissing or disposing the notification clears its registry entry; a
                    // dismissal can write a new date again through ReNotify when the frequency
                    // exceeds a day.
                    notification.OnDismissed += this.OnRemoveFromRegistry;
                    notification.OnDisposed += this.OnRemoveFromRegistry;
                    AddActiveNotification(notification);
                }
            }
        }

        private static bool IsInFuture(string date)
        {
            DateTime now = DateTime.Now;
            // Compares date parts only; DateTime.Parse throws FormatException on a value it cannot
            // read.
            return now.Date < DateTime.Parse(date).Date;
        }

        private bool ShouldRemind(string notificationType)
        {
            switch (notificationType)
            {
                case SocialMedia:
                    return ShouldRemindSocialMedia();

                case UsageLogs:
                    return ShouldRemindUsageLogs();

                case Updates:
                    return ShouldRemindUpdate();

                default:
                    throw new ArgumentException(string.Format("There is no notification of type {0}", notificationType));
            }
        }

        /// <summary>
        /// If there are any social media services with Merced access, and user has not clicked
        /// on the NeverShow checkbox, then you should notify the social media notification.
        /// </summary>
        /// <returns></returns>
        private static bool ShouldRemindSocialMedia()
        {
            // True only when neither the Facebook nor the LinkedIn manager reports a logged-in
            // user and the never-remind option is off.
            return !(Context.FacebookManager.IsUserLoggedIn || Context.LinkedInManager.IsUserLoggedIn || Context.OptionsManager.NeverRemindSocialMedia);
        }

        private static bool ShouldRemindUsageLogs()
        {
            // True only when usage logging is off and the never-remind option is off.
            return !(Context.OptionsManager.EnableUsageLog || Context.OptionsManager.NeverRemindUsageLogs);
        }

        /// <summary>
        /// Always false, so LoadFromRegistry blanks a due Updates entry instead of showing it.
        /// </summary>
        private bool ShouldRemindUpdate()
        {
            return false;
        }

        private void OnRemoveFromRegistry(object sender, NotificationEventArgs args)
        {
            RemoveFromRegistry(args.Notification.GetType().ToString());
        }

        /// <summary>
        /// The entry is blanked rather than deleted; TheRegistry still lists it, and
        /// LoadFromRegistry filters out the empty value. Nothing happens if the key does not exist.
        /// </summary>
        private static void RemoveFromRegistry(string key)
        {
            RegistryKey notifications = Registry.CurrentUser.OpenSubKey(NotificationsRegistryKey, true);
            if (notifications != null)
            {
                notifications.SetValue(key, string.Empty);
            }
        }

        private static Notification NewNotification(string notificationType)
        {
            switch (notificationType)
            {
                case SocialMedia:
                    return new SocialMediaNotification();

                case UsageLogs:
                    return new UsageLogsNotification();

                case Updates:
                    return new UpdateNotification();

                default:
                    throw new ArgumentException(string.Format("There is no notification of type {0}", notificationType));
            }
        }

        /// <summary>
        /// Name/value pairs of every value under the notifications key, as strings, built fresh on
        /// each read and empty when the key is missing. The property is typed as IEnumerable, so
        /// callers cast the elements back to KeyValuePair&lt;string, string&gt;.
        /// </summary>
        public static IEnumerable TheRegistry
        {
            get
            {
                List<KeyValuePair<string, string>> notificationStrings = new List<KeyValuePair<string, string>>();
                RegistryKey notifications = Registry.CurrentUser.OpenSubKey(NotificationsRegistryKey);
                if (notifications != null)
                {
                    string[] valueNames = notifications.GetValueNames();
                    notificationStrings.AddRange(valueNames.Select(t => new KeyValuePair<string, string>(t, notifications.GetValue(t).ToString())));
                }
                return notificationStrings;
            }
        }

        #endregion Registry

        /// <summary>
        /// Each HideNotification registration fires at most once because the handler unsubscribes
        /// itself first. A reshown notification is shown at once if nothing is active; otherwise it
        /// is queued.
        /// </summary>
        private void OnReshow(object sender, NotificationEventArgs args)
        {
            args.Notification.OnReshow -= this.OnReshow;
            if (args.Notification == null || args.Notification.IsDisposed)
            {
                return;
            }

            if (ActiveNotification == null)
            {
                ActivateNotification(args.Notification);
            }
            else
            {
                ActiveNotifications.Enqueue(args.Notification);
            }
        }
        #endregion methods
    }
}
