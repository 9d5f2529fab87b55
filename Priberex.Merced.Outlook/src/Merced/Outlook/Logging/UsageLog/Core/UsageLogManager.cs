/*
 * Turns a fixed set of dispatcher events into Activity records, wraps each in a LogEntry and
 * buffers it in memory; DumpAndUpload, called by a PeriodicTimer and once more from Dispose,
 * writes the buffer to disk and uploads the file. The buffer is shared between event threads and
 * the timer, so every access locks it. The usage-log option is read on every Record and every
 * dump, so switching it off takes effect at once: nothing more is added and anything already
 * buffered is discarded at the next dump.
 */
using System;
using System.IO;
using System.Xml;
using Microsoft.Office.Interop.Outlook;
using Priberex.Merced.Outlook.Core;
using Priberex.Merced.Outlook.Logging.AWS;
using Priberex.Merced.Outlook.Logging.UsageLog.Model;
using Priberex.Merced.Utilities;
using Priberex.Threading;

namespace Priberex.Merced.Outlook.Logging.UsageLog.Core
{
    /// <summary>
    /// While the UsageLog.Enabled option is on, records the session's activities that the
    /// EventDispatcher reports. Every 12 hours and at shutdown the recorded entries are appended to
    /// the usage log file (Usage Log\&lt;ClientId&gt;.log in the temporary folder) and the whole
    /// file is uploaded, replacing the client's earlier upload.
    /// </summary>
    public class UsageLogManager : IDisposable
    {
        /// <summary>
        /// Destination bucket handed to the uploader when it is first created.
        /// </summary>
        private const string UsageLogBucketName = "priberex-welvorix-outlook-usagelog";

        /// <summary>
        /// The only state shared between threads; Record and DumpAndUpload both lock on this object
        /// itself.
        /// </summary>
        private readonly LogEntries _entries = new LogEntries();
        private PeriodicTimer _dumpTimer;
        private IFileUploader _fileUploader;

        public UsageLogManager(ApplicationContext context)
        {
            using (LogMethodCheckPointScope.Create())
            {
                Context = context;
                // A new GUID per instance, written as the SessionId attribute of every dump, so
                // dumps from one instance can be grouped and told apart from other sessions in the
                // same file.
                SessionId = Guid.NewGuid();
                // Context is assigned first because subscribing and Record both read it.
                SubscribeToEvents();
                Record(new StartupActivity());
                // Created last, so no tick can dump before the startup activity is buffered; the
                // interval is cast to int, and 12 hours gives 43,200,000 ms, well inside the int
                // limit of 2,147,483,647.
                _dumpTimer = new PeriodicTimer(DumpAndUpload, (int)LogConfiguration.LogDumpIntervalInMilliseconds, false);
            }
        }

        public Guid SessionId { get; private set; }

        private ApplicationContext Context { get; set; }

        public void Dispose()
        {
            using (LogMethodCheckPointScope.Create())
            {
                // Unsubscribing first means no new activity arrives while the final dump runs, so
                // the shutdown activity is the last entry recorded.
                UnsubscribeFromEvents();
                if (_dumpTimer != null)
                {
                    // The timer is disposed before the final dump; if a tick is already inside
                    // DumpAndUpload, the lock on _entries makes the two dumps run one after the
                    // other.
                    _dumpTimer.Dispose();
                    _dumpTimer = null;
                }
                Record(new ShutdownActivity());
                // Runs on the disposing thread, so disposal waits for the file write and the call
                // to Upload.
                DumpAndUpload();
            }
        }

        private void SubscribeToEvents()
        {
            EventDispatcher dispatcher = Context.EventDispatcher;
            dispatcher.ExplorerAdded += OnExplorerAdded;
            dispatcher.ExplorerClosed += OnExplorerClosed;
            dispatcher.InspectorAdded += OnInspectorAdded;
            dispatcher.InspectorClosed += OnInspectorClosed;
            dispatcher.ItemLaunched += OnItemLaunched;
            dispatcher.ItemPreviewHidden += OnItemPreviewHidden;
            dispatcher.ButtonClicked += OnButtonClicked;
            dispatcher.MenuItemClicked += OnMenuItemClicked;
            dispatcher.ListItemsPanelSortingChanged += OnSortingChanged;
            dispatcher.SideBarPanelResized += OnSideBarPanelResized;
        }

        private void UnsubscribeFromEvents()
        {
            EventDispatcher dispatcher = Context.EventDispatcher;
            dispatcher.ExplorerAdded -= OnExplorerAdded;
            dispatcher.ExplorerClosed -= OnExplorerClosed;
            dispatcher.InspectorAdded -= OnInspectorAdded;
            dispatcher.InspectorClosed -= OnInspectorClosed;
            dispatcher.ItemLaunched -= OnItemLaunched;
            dispatcher.ItemPreviewHidden -= OnItemPreviewHidden;
            dispatcher.ButtonClicked -= OnButtonClicked;
            dispatcher.MenuItemClicked -= OnMenuItemClicked;
            dispatcher.ListItemsPanelSortingChanged -= OnSortingChanged;
            dispatcher.SideBarPanelResized -= OnSideBarPanelResized;
        }

        private void OnExplorerAdded(Explorer explorer) { Record(new ExplorerAddedActivity()); }
        private void OnExplorerClosed(Explorer explorer) { Record(new ExplorerClosedActivity()); }
        private void OnInspectorAdded(Inspector inspector) { Record(new InspectorAddedActivity()); }
        private void OnInspectorClosed(Inspector inspector) { Record(new InspectorClosedActivity()); }

        private void OnItemLaunched(ItemLaunchedEventArgs arguments)
        {
            Record(new ItemLaunchedActivity { Entity = new Entity(arguments.Item.Node) });
        }

        private void OnItemPreviewHidden(ItemPreviewHiddenEventArgs arguments)
        {
            var preview = new Preview
            {
                Name = arguments.View.Name,
                InitiatingEntity = new Entity(arguments.View.InitiatingNode),
                CurrentEntity = new Entity(arguments.View.CurrentNode)
            };
            // Shown time is stored as ticks of 100 ns; a preview shown for 2.5 seconds is recorded
            // as 25,000,000.
            Record(new ItemPreviewHiddenActivity { Preview = preview, ShownTimeSpanTicks = arguments.ShownTimeSpan.Ticks });
        }

        private void OnButtonClicked(ButtonClickedEventArgs arguments)
        {
            Record(new ButtonClickedActivity { Panel = new Panel { Name = arguments.Parent.Name }, Button = new Button { Name = arguments.Button.Name } });
        }

        private void OnMenuItemClicked(MenuItemClickedEventArgs arguments)
        {
            Record(new MenuItemClickedActivity { Panel = new Panel { Name = arguments.Parent.Name }, MenuItem = new MenuItem { Name = arguments.MenuItem.Name } });
        }

        private void OnSortingChanged(ListItemsPanelSortingChangedEventArgs arguments)
        {
            // A null SortedBy stays null instead of having ToString called on it.
            string sortedBy = arguments.SortedBy != null ? arguments.SortedBy.ToString() : null;
            Record(new SortingChangedActivity { Panel = new Panel { Name = arguments.Panel.Name }, SortedBy = sortedBy });
        }

        private void OnSideBarPanelResized(SideBarPanelResizedEventArgs arguments)
        {
            Record(new SideBarResizedActivity { OldWidth = arguments.OldWidth, NewWidth = arguments.NewWidth });
        }

        /// <summary>
        /// Activities arriving while the option is off are dropped here and never reach the file.
        /// </summary>
        private void Record(Activity activity)
        {
            if (Context.OptionsManager.EnableUsageLog)
            {
                lock (_entries)
                {
                    _entries.Add(new LogEntry(activity));
                }
            }
        }

        /// <summary>
        /// Appends the recorded entries, under this session's id and the system information, to
        /// the usage log file, then uploads the file. With the usage log turned off the entries
        /// are dropped.
        /// </summary>
        private void DumpAndUpload()
        {
            try
            {
                FileInfo logFile = LogConfiguration.LogFileInfo;
                // The lock is held across the file write, so Record calls made meanwhile wait
                // until the write ends.
                lock (_entries)
                {
                    // With nothing buffered, the file is neither touched nor uploaded.
                    if (_entries.Count == 0)
                    {
                        return;
                    }
                    // The option may have been switched off after entries were buffered; they are
                    // discarded rather than written.
                    if (!Context.OptionsManager.EnableUsageLog)
                    {
                        _entries.Clear();
                        return;
                    }

                    FileUtilities.EnsureDirectoryExists(LogConfiguration.LogFolder);
                    // Fragment conformance lets the file hold one ApplicationUsagesAnalytics
                    // element per dump side by side without a single root, and the StreamWriter
                    // opens in append mode so earlier dumps stay.
                    var settings = new XmlWriterSettings { Indent = true, ConformanceLevel = ConformanceLevel.Fragment };
                    using (var stream = new StreamWriter(logFile.FullName, true))
                    using (XmlWriter writer = XmlWriter.Create(stream, settings))
                    {
                        writer.WriteStartElement("ApplicationUsagesAnalytics");
                        writer.WriteAttributeString("SessionId", SessionId.ToString());
                        new SystemInfo(ClientIdUtilities.ClientId).WriteXml(writer);
                        writer.WriteStartElement("LogEntries");
                        _entries.WriteXml(writer);
                        writer.WriteEndElement();
                        writer.WriteEndElement();
                    }
                    // Reached only when the writer closes without error; if writing throws, the
                    // catch below skips this and the entries stay buffered for the next dump.
                    _entries.Clear();
                }

                // The upload runs outside the lock so recording is not held up while it runs, and
                // it sends the whole file, earlier dumps included.
                FileUploader.Upload(logFile);
            }
            catch (System.Exception exception)
            {
                // Failures are only logged, never rethrown, so neither the timer nor Dispose sees
                // them.
                LogUtilities.LogError(String.Format("Error: {0}\r\nStack Trace:\r\n{1}", exception.Message, exception.StackTrace));
            }
        }

        private IFileUploader FileUploader
        {
            get
            {
                // Built on the first dump that reaches the upload, from the AWS configuration's
                // key pair and the bucket above; a session that never reaches an upload never
                // creates it.
                if (_fileUploader == null)
                {
                    _fileUploader = new LoggedS3FileUploader(AwsConfiguration.AwsAccessKeyId, AwsConfiguration.AwsSecretAccessKey, UsageLogBucketName);
                }

                return _fileUploader;
            }
        }
    }
}
