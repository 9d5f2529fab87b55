/*
 * Tests the add-in's error log, usage log and notifications end to end. Error reports are written
 * as XML to a temporary folder, then moved into a bucket folder under the storage folder while an
 * ErrorLogManager exists. Usage log, notification and concurrent-report checks run the add-in
 * inside a separate AppDomain through Probe. NewStorageFolder must point THREESHARP_FOLDER at a
 * fresh folder before anything uploads. Reports finds files by the unique title each test writes
 * into them, and WaitFor polls until the asynchronous writers and uploaders catch up. InAddIn
 * starts Probe, runs one step, adds the usage log path and session id to the step's result, and
 * always stops Outlook and unloads the domain.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Win32;
using OutlookMailbox;
using OutlookStandIn;
using Priberex.Merced.CommonShell;
using Priberex.Merced.Outlook.Core;
using Priberex.Merced.Outlook.Logging.ErrorLog;
using Priberex.Merced.Outlook.Ui.Controls;
using Priberex.Merced.Outlook.Ui.Core;
using Priberex.Merced.Outlook.Ui.Notifications;
using Priberex.Merced.Outlook.Utilities;
using Priberex.Merced.Utilities;
using Priberex.Reporting;
using Priberex.Threading;
using Xunit;

namespace Priberex.Tests.Logs
{
    /// <summary>
    /// The S3 stand-in keeps each bucket as a folder under THREESHARP_FOLDER.
    /// </summary>
    public class LogsTest
    {
        /// <summary>
        /// Folder of the test assembly. The new AppDomain uses it as its base so the same
        /// assemblies resolve there, and the sample mailbox is read from below it.
        /// </summary>
        private static readonly string BinDirectory = Path.GetDirectoryName(typeof(LogsTest).Assembly.Location);

        [Fact]
        public void AnErrorReportIsWrittenAsXmlThenUploadedAndRemovedLocally()
        {
            // Set first, so any upload made in this test goes to a folder that no other test
            // shares.
            string storage = NewStorageFolder();
            // A fresh GUID in the title lets Reports pick out this test's report among others left
            // in the shared local folder.
            string title = "Report " + Guid.NewGuid().ToString("N");
            // As in the add-in, another activity is at work while the report is made.
            using (var scheduler = new Scheduler(1))
            using (var running = new ManualResetEvent(false))
            using (var release = new ManualResetEvent(false))
            {
                // The queued job signals running and then blocks on release, so the scheduler
                // stays busy for the whole time the report is being made.
                scheduler.Enqueue(() => { running.Set(); release.WaitOne(); }, null, false, ThreadingTraceBuilder.Complete("busy"), TimeSpan.MaxValue);
                // Waits until the job is really running; without this the report could be made
                // before the scheduler is busy.
                running.WaitOne();
                try
                {
                    // Thrown and caught so the exception carries a stack trace, unlike the one in
                    // AnExceptionThatWasNeverThrownIsReportedToo.
                    throw new InvalidOperationException("The crane is broken.");
                }
                catch (System.Exception exception)
                {
                    // With GlobalLog the report is expected in the XMLErrorLog temporary folder
                    // checked below.
                    ExceptionHandler.HandleAndReport(exception, title, ReportingMode.GlobalLog);
                }
                // Lets the blocking job end before the using block disposes the scheduler and the
                // events the job waits on.
                release.Set();
            }

            // Reports are first written to this local folder; the bucket is a subfolder of the
            // storage folder set above.
            string local = FileUtilities.GetTemporaryDirectoryName("XMLErrorLog");
            string bucket = Path.Combine(storage, "priberex-welvorix-outlook-errorlog");
            // The report must appear locally before any manager exists, so writing it does not
            // depend on the upload.
            Assert.True(WaitFor(() => Reports(local, title).Any()));
            // Only while this manager exists is the report expected to move: present in the bucket
            // and gone from the local folder.
            using (new ErrorLogManager(null))
            {
                Assert.True(WaitFor(() => Reports(bucket, title).Any() && !Reports(local, title).Any()));
            }
            // Single also requires exactly one uploaded file with this title.
            XElement details = XDocument.Load(Reports(bucket, title).Single()).Root.Element("Details");
            Assert.Equal("The crane is broken.", details.Element("Exception").Element("Message").Value);
            Directory.Delete(storage, true);
        }

        [Fact]
        public void TheUsageLogNotificationShowsNoStopsItAskingAndYesTurnsTheUsageLogOn()
        {
            // Starts with the usage log off, so both the No and the Yes answer have a visible
            // effect on the options.
            InAddIn(false, addIn => addIn.AnswerUsageLogNotifications());
        }

        [Fact]
        public void ReportsShownFromAWorkerAndFromTheUiThreadAtOnceDoNotBlockEachOther()
        {
            InAddIn(false, addIn => addIn.ReportFromAWorkerAndFromTheUiThread());
        }

        [Fact]
        public void ASessionsActivitiesLandInTheUsageLogAndAreUploaded()
        {
            string storage = NewStorageFolder();
            // Usage log on, so the resize is recorded; InAddIn appends the log file path and
            // session id after the step's empty result, putting them at 0 and 1.
            string[] result = InAddIn(true, addIn => addIn.RecordActivities());

            // The file holds one top-level element per session, so it is wrapped in a log element
            // to parse as one document; other sessions may share the file, hence the pick by
            // SessionId.
            XElement session = XDocument.Parse("<log>" + File.ReadAllText(result[0]) + "</log>").Root.Elements("ApplicationUsagesAnalytics")
                .Single(element => (string)element.Attribute("SessionId") == result[1]);
            // Each LogEntry holds one element named after its activity type.
            string[] activities = session.Element("LogEntries").Elements("LogEntry").Select(entry => entry.Elements().Single().Name.LocalName).ToArray();
            Assert.Equal("StartupActivity", activities.First());
            Assert.Contains("SideBarResizedActivity", activities);
            // Stop has already run inside InAddIn, so the shutdown entry is written by the time
            // the file is read.
            Assert.Equal("ShutdownActivity", activities.Last());
            // 260 is the NewWidth that Probe.RecordActivities passes.
            Assert.Equal("260", session.Descendants("NewWidth").Single().Value);
            // The uploaded copy, under the same file name in the usage log bucket, must match the
            // local file's text exactly.
            Assert.Equal(File.ReadAllText(result[0]), File.ReadAllText(Path.Combine(storage, "priberex-welvorix-outlook-usagelog", Path.GetFileName(result[0]))));
            Directory.Delete(storage, true);
        }

        [Fact]
        public void AnExceptionThatWasNeverThrownIsReportedToo()
        {
            // As the add-in reports a failed session: an exception made, not thrown, has no stack trace.
            string title = "Report " + Guid.NewGuid().ToString("N");
            ExceptionHandler.HandleAndReport(new InvalidOperationException("The session failed."), title, ReportingMode.GlobalLog);
            Assert.True(WaitFor(() => Reports(FileUtilities.GetTemporaryDirectoryName("XMLErrorLog"), title).Any()));
        }

        /// <summary>
        /// Makes a unique path and points THREESHARP_FOLDER at it for this process; the folder
        /// itself is not created here.
        /// </summary>
        private static string NewStorageFolder()
        {
            string storage = Path.Combine(Path.GetTempPath(), "threesharp-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("THREESHARP_FOLDER", storage);
            return storage;
        }

        /// <summary>
        /// Returns none when the folder does not exist yet, which is the case before the first
        /// report or upload.
        /// </summary>
        private static string[] Reports(string folder, string title)
        {
            return Directory.Exists(folder)
                ? Directory.GetFiles(folder, "*.xml").Where(file => File.ReadAllText(file).Contains(title)).ToArray()
                : new string[0];
        }

        /// <summary>
        /// Checks every 100 ms, up to timeout milliseconds (one minute by default); false on
        /// timeout, which callers turn into a failed Assert.True.
        /// </summary>
        private static bool WaitFor(Func<bool> condition, int timeout = 60000)
        {
            return SpinWait.SpinUntil(() => { Thread.Sleep(100); return condition(); }, timeout);
        }

        /// <summary>
        /// Starts the add-in in the Outlook stand-in, in a fresh AppDomain (the add-in's context is
        /// static), runs the step on it, then closes Outlook.
        /// </summary>
        private static string[] InAddIn(bool usageLogEnabled, Func<Probe, string[]> step)
        {
            var domain = AppDomain.CreateDomain("logs", null, new AppDomainSetup { ApplicationBase = BinDirectory });
            try
            {
                // The instance is made inside the new domain, so the add-in's static context it
                // starts lives and ends with that domain.
                var probe = (Probe)domain.CreateInstanceAndUnwrap(typeof(Probe).Assembly.FullName, typeof(Probe).FullName);
                probe.Start(Path.Combine(BinDirectory, "SampleMailbox", "mailbox.xml"), usageLogEnabled);
                try
                {
                    // The step's results come first, then the usage log path and session id.
                    return step(probe).Concat(probe.UsageLog()).ToArray();
                }
                finally
                {
                    // Runs even when the step fails, so Outlook is closed before the domain is
                    // unloaded.
                    probe.Stop();
                }
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        /// <summary>
        /// Plays Outlook on its own UI thread with a fresh, empty profile, the first launch done, the
        /// given UsageLog.Enabled and no notification shown before; Stop puts the settings back.
        /// </summary>
        public class Probe : StandInProbe
        {
            /// <summary>
            /// Where the notification state is kept for the current user; Start deletes it so no
            /// notification counts as shown before.
            /// </summary>
            private const string NotificationsKey = @"Software\PRIBEREX\Prilator\Notifications";

            /// <summary>
            /// Taken once initialization is complete, so UsageLog can still return it after Stop.
            /// </summary>
            private Guid _sessionId;

            private static Priberex.Merced.Outlook.Core.ApplicationContext Context
            {
                get { return MercedAddIn.Context; }
            }

            public void Start(string mailboxPath, bool usageLogEnabled)
            {
                // Passing false means a missing key raises no error.
                Registry.CurrentUser.DeleteSubKeyTree(NotificationsKey, false);
                var mailbox = Mailbox.Load(mailboxPath);
                // Nothing to index: these jobs need no mail.
                foreach (MailFolder folder in mailbox.AllFolders)
                    folder.Items.Clear();
                // Settings for the session: first launch marked done, the usage log switch as 1 or
                // 0, and no never-remind value.
                StartOutlook(mailbox, "logs", new System.Collections.Generic.Dictionary<string, object>
                    { { "Startup.IsFirstLaunch", "False" }, { "UsageLog.Enabled", usageLogEnabled ? 1 : 0 }, { "UsageLog.NeverRemind", null } });
                // The session id is only read once the add-in reports its initialization complete.
                Assert.True(WaitFor(() => Context.InitializationManager.InitializationComplete));
                _sessionId = Context.UsageLogManager.SessionId;
            }

            /// <summary>
            /// The usage log file and this session's id.
            /// </summary>
            public string[] UsageLog()
            {
                // The usage log file is named after the client id and lives in the Usage Log
                // temporary folder.
                return new[] { Path.Combine(FileUtilities.GetTemporaryDirectoryName("Usage Log"), ClientIdUtilities.ClientId + ".log"), _sessionId.ToString() };
            }

            /// <summary>
            /// A notification panel loads the usage log and social media notifications the start put
            /// in the registry and shows them one after the other; a usage log notification as the
            /// debug menu shows it waits behind them.
            /// </summary>
            public string[] AnswerUsageLogNotifications()
            {
                // Created, added to the window and initialized on the UI thread, as the panel's
                // controls require.
                NotificationPanel panel = OnUi(() => { var p = new NotificationPanel(); _window.Controls.Add(p); p.Initialize(); return p; });
                // The first notification shown must be the usage log one.
                Assert.True(WaitFor(() => OnUi(() => Shown(panel) is UsageLogsNotification)));
                // No must set never-remind, keep the usage log off and leave that notification's
                // reminder entry empty.
                OnUi(() => Click(Shown(panel), "No"));
                Assert.True(Context.OptionsManager.NeverRemindUsageLogs);
                Assert.False(Context.OptionsManager.EnableUsageLog);
                Assert.Equal(string.Empty, Reminder(NotificationPanel.UsageLogs));

                // The social media notification is next in line, so the first Yes below answers it
                // and the second answers this one.
                OnUi(() => panel.AddActiveNotification(new UsageLogsNotification()));
                OnUi(() => Click(Shown(panel), "Yes"));
                // Yes on the social media notification stores a reminder time later than today.
                Assert.True(DateTime.Parse(Reminder(NotificationPanel.SocialMedia)) > DateTime.Today);
                OnUi(() => Click(Shown(panel), "Yes"));
                Assert.True(Context.OptionsManager.EnableUsageLog);
                // With no notification left the panel has hidden itself.
                Assert.False(OnUi(() => panel.Visible));
                return new string[0];
            }

            private static string Reminder(string notification)
            {
                // Single fails if the entry for the notification is missing or repeated.
                return NotificationPanel.TheRegistry.Cast<System.Collections.Generic.KeyValuePair<string, string>>().Single(kvp => kvp.Key == notification).Value;
            }

            /// <summary>
            /// The worker's report holds the reporting lock while it hands the report to the UI
            /// thread, which meanwhile reports too.
            /// </summary>
            public string[] ReportFromAWorkerAndFromTheUiThread()
            {
                // Runs on the window's UI thread; BeginInvoke returns at once so this thread can
                // bound the whole run with a timeout.
                IAsyncResult reported = _window.BeginInvoke((Func<bool>)(() =>
                {
                    var worker = new Thread(() => ReportingUtilities.ReportError("worker", ReportingMode.ShowToUser));
                    worker.Start();
                    // Gives the worker time to take the reporting lock before the UI thread
                    // reports.
                    Thread.Sleep(1000);
                    ReportingUtilities.ReportError("ui", ReportingMode.ShowToUser);
                    // True only if the worker finished within 10 seconds, meaning the two reports
                    // did not block each other.
                    return worker.Join(10000);
                }));
                // 20 seconds covers the 1 second sleep and the 10 second join; a timeout here
                // means the UI thread itself was stuck.
                Assert.True(reported.AsyncWaitHandle.WaitOne(20000));
                Assert.True((bool)_window.EndInvoke(reported));
                return new string[0];
            }

            public string[] RecordActivities()
            {
                // Produces the SideBarResizedActivity with NewWidth 260 that the usage log test
                // looks for.
                Context.EventDispatcher.NotifySideBarPanelResized(new SideBarPanelResizedEventArgs { OldWidth = 200, NewWidth = 260 });
                return new string[0];
            }

            private static Notification Shown(NotificationPanel panel)
            {
                // Notifications sit one level below the panel's children; null when none is shown,
                // and an exception if more than one is.
                return panel.Controls.Cast<Control>().SelectMany(child => child.Controls.OfType<Notification>()).SingleOrDefault();
            }

            private static bool Click(Control notification, string text)
            {
                // Single fails if the notification has no button with this text; the true result
                // gives the call a value to hand back through OnUi.
                notification.Controls.OfType<ButtonEx>().Single(button => button.Text == text).PerformClick();
                return true;
            }
        }
    }
}
