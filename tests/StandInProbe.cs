using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Win32;
using OutlookMailbox;
using OutlookStandIn;
using Priberex.Merced.CommonShell;

namespace Priberex.Tests
{
    /// <summary>
    /// Plays Outlook as OutlookStandIn.exe does, on its own UI thread, in the AppDomain it is made in
    /// (the add-in's context is static): a mailbox under a fresh profile (so a fresh index), the add-in
    /// connected through its ProgId. The settings it sets hold until Stop (or RestoreSettings) puts the
    /// values before back.
    /// </summary>
    public abstract class StandInProbe : MarshalByRefObject
    {
        protected const int Timeout = 60000;
        protected const string SettingsKey = @"Software\PRIBEREX\Prilator\Settings";

        private readonly Dictionary<string, object> _savedSettings = new Dictionary<string, object>();
        protected Mailbox _mailbox;
        protected ApplicationClass _application;
        protected Explorer _explorer;
        protected AddInHost _host;
        protected ExplorerForm _window;
        protected TaskPaneFactory _taskPanes;
        private Thread _uiThread;

        public override object InitializeLifetimeService()
        {
            return null;
        }

        /// <summary>
        /// Sets each setting (a null value deletes it), keeping the value it had first.
        /// </summary>
        protected void SetSettings(IDictionary<string, object> settings)
        {
            using (var key = Registry.CurrentUser.CreateSubKey(SettingsKey))
            {
                foreach (var setting in settings)
                {
                    if (!_savedSettings.ContainsKey(setting.Key))
                        _savedSettings[setting.Key] = key.GetValue(setting.Key);
                    if (setting.Value != null)
                        key.SetValue(setting.Key, setting.Value);
                    else
                        key.DeleteValue(setting.Key, false);
                }
            }
        }

        protected void RestoreSettings()
        {
            SetSettings(new Dictionary<string, object>(_savedSettings));
            _savedSettings.Clear();
        }

        /// <summary>
        /// Sets the settings and the add-in's version path (this folder), then starts Outlook on the
        /// mailbox with the explorer on its Inbox; connected runs on the UI thread once the add-in is
        /// connected, before StartupComplete. Without a fresh profile the profile is the one named.
        /// </summary>
        protected void StartOutlook(Mailbox mailbox, string profile, IDictionary<string, object> settings, Action connected = null, bool freshProfile = true)
        {
            settings[VersionLocator.CurrentVersionKeyName] = AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar);
            SetSettings(settings);

            _mailbox = mailbox;
            _mailbox.ProfileName = freshProfile ? profile + "-" + Guid.NewGuid().ToString("N") : profile;
            var started = new ManualResetEvent(false);
            Exception startError = null;
            _uiThread = new Thread(() =>
            {
                try
                {
                    _application = new ApplicationClass(_mailbox);
                    _explorer = _application.Explorers.Add(_application.Session.GetFolderFromID(Folder("Inbox").EntryID));
                    _host = new AddInHost(_application, Program.AddInProgId);
                    _taskPanes = new TaskPaneFactory(_application);
                    _window = new ExplorerForm(_application, _explorer, _host);
                    _taskPanes.Windows[_explorer] = _window;
                    _host.Connect(_taskPanes);
                    if (connected != null)
                        connected();
                    _host.StartupComplete();
                }
                catch (Exception exception)
                {
                    startError = exception;
                    return;
                }
                finally
                {
                    started.Set();
                }
                System.Windows.Forms.Application.Run(_window);
            });
            _uiThread.SetApartmentState(ApartmentState.STA);
            _uiThread.Start();
            if (!started.WaitOne(Timeout))
                throw new TimeoutException("Outlook's start did not end");
            if (startError != null)
            {
                _uiThread.Join();
                throw new InvalidOperationException("Outlook's start failed", startError);
            }
        }

        /// <summary>
        /// Closes Outlook and puts the settings back.
        /// </summary>
        public void Stop()
        {
            // After a failed start there is no window loop to close.
            if (_uiThread.IsAlive)
                _window.BeginInvoke((Action)_window.Close);
            _uiThread.Join(Timeout);
            RestoreSettings();
        }

        protected MailFolder Folder(string name)
        {
            return _mailbox.AllFolders.First(folder => folder.Name == name);
        }

        protected T OnUi<T>(Func<T> function)
        {
            return (T)_window.Invoke(function);
        }

        protected void OnUi(Action action)
        {
            _window.Invoke(action);
        }

        protected static bool WaitFor(Func<bool> condition, int timeout = Timeout)
        {
            var deadline = DateTime.Now.AddMilliseconds(timeout);
            while (!condition())
            {
                if (DateTime.Now > deadline)
                    return false;
                Thread.Sleep(100);
            }
            return true;
        }
    }

    /// <summary>
    /// A class fixture: the probe, started on the sample mailbox in an AppDomain of its own, stopped
    /// and unloaded at the end (also when its start fails).
    /// </summary>
    public abstract class StandInFixture<TProbe> : IDisposable where TProbe : StandInProbe, IStartable
    {
        private readonly AppDomain _domain;

        protected StandInFixture(string name)
        {
            string binDirectory = Path.GetDirectoryName(typeof(StandInProbe).Assembly.Location);
            _domain = AppDomain.CreateDomain(name, null, new AppDomainSetup { ApplicationBase = binDirectory });
            AddIn = (TProbe)_domain.CreateInstanceAndUnwrap(typeof(TProbe).Assembly.FullName, typeof(TProbe).FullName);
            try
            {
                AddIn.Start(Path.Combine(binDirectory, "SampleMailbox", "mailbox.xml"));
            }
            catch
            {
                Dispose();
                throw;
            }
        }

        public TProbe AddIn { get; private set; }

        public void Dispose()
        {
            AddIn.Stop();
            AppDomain.Unload(_domain);
        }
    }

    /// <summary>
    /// A probe the fixture starts: Start throws where the add-in did not start as the tests need it.
    /// </summary>
    public interface IStartable
    {
        void Start(string mailboxPath);
    }

    /// <summary>
    /// A loopback port free at the moment of asking, for a stand-in server a test starts.
    /// </summary>
    public static class LoopbackPort
    {
        public static int Free()
        {
            var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start();
            int port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
