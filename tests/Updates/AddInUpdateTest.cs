/*
 * Runs the add-in against a real update-service process and checks the whole update flow. The test
 * builds a package folder with a zip and an updates.txt index, starts UpdateService.exe under mono
 * and waits for its Listening line. It then creates a Probe in a separate AppDomain and calls
 * ShowAndInstallUpdate, which returns the update notice text, the installed readme and the notice
 * shown after installing. The finally block unloads the domain before killing the server and
 * deleting the packages.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Priberex.Merced.CommonShell;
using Priberex.Merced.Outlook.Core;
using Texts = Priberex.Merced.Outlook.Properties.Resources;
using Priberex.Merced.Outlook.Ui.Controls;
using Priberex.Merced.Outlook.Ui.Core;
using Priberex.Merced.Outlook.Ui.Notifications;
using Xunit;

namespace Priberex.Tests.Updates
{
    /// <summary>
    /// The add-in in the Outlook stand-in (LogsTest's probe, its own AppDomain) asks the update-server
    /// stand-in 15 s after its start, shows the update notification in the sidebar, and OK installs.
    /// </summary>
    public class AddInUpdateTest
    {
        private static readonly string BinPath = Path.GetDirectoryName(typeof(AddInUpdateTest).Assembly.Location);

        [Fact]
        public void TheAddInShowsTheUpdateOfAnOlderVersionInTheSidebarAndOkInstallsIt()
        {
            // A free loopback port avoids clashes with other listeners; the same URL goes into the
            // index line and into the add-in's settings.
            string serviceUrl = "http://localhost:" + LoopbackPort.Free() + "/";
            string packages = Path.Combine(Path.GetTempPath(), "updates-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(packages);
            using (var zip = new ZipArchive(File.Create(Path.Combine(packages, "Prilator-1.2.0.0.zip")), ZipArchiveMode.Create))
            using (var writer = new StreamWriter(zip.CreateEntry("readme.txt").Open()))
                writer.Write("version 1.2");
            // One index line: product line and scope ids from UpdateManager formatted with N (no
            // hyphens), the version, and the package URL on this service.
            File.WriteAllText(Path.Combine(packages, "updates.txt"), string.Format("{0:N} {1:N} 1.2.0.0 {2}Prilator-1.2.0.0.zip\n",
                UpdateManager.ProductLineId, UpdateManager.UpdateScopeId, serviceUrl));

            var server = Process.Start(new ProcessStartInfo("mono", Path.Combine(BinPath, "UpdateService.exe") + " " + serviceUrl + " " + Path.Combine(packages, "updates.txt"))
                { UseShellExecute = false, RedirectStandardOutput = true });
            // A separate AppDomain gives the add-in its own static state, such as
            // MercedAddIn.Context, which AppDomain.Unload discards afterwards.
            var domain = AppDomain.CreateDomain("updates", null, new AppDomainSetup { ApplicationBase = BinPath });
            try
            {
                // Reading one line blocks until the server reports it is listening, so the
                // add-in's first query does not find a closed port.
                Assert.StartsWith("Listening", server.StandardOutput.ReadLine());
                var probe = (Probe)domain.CreateInstanceAndUnwrap(typeof(Probe).Assembly.FullName, typeof(Probe).FullName);
                string[] result = probe.ShowAndInstallUpdate(Path.Combine(BinPath, "SampleMailbox", "mailbox.xml"), serviceUrl);

                // If anything throws, the probe returns only the exception text, so this
                // comparison fails and shows the error.
                Assert.Equal(new[] { Texts.SoftwareUpdatesUpdateAvailable, "version 1.2", Texts.SoftwareUpdatesUpdated }, result);
            }
            finally
            {
                AppDomain.Unload(domain);
                server.Kill();
                Directory.Delete(packages, true);
            }
        }

        /// <summary>
        /// Points the add-in at the service (updates on, not silent, no social media notice in the
        /// way), answers the notice with OK and gives the notice's text, the installed file and the
        /// notice that follows; all settings and the installed folder are put back.
        /// </summary>
        public class Probe : Priberex.Tests.Logs.LogsTest.Probe
        {
            public string[] ShowAndInstallUpdate(string mailboxPath, string serviceUrl)
            {
                // The install sets the previous version's path: it is kept as it is, to be put back too.
                object previousVersion;
                // CreateSubKey opens the settings key, creating it if absent; the value read may
                // be null when no previous version was recorded.
                using (var key = Registry.CurrentUser.CreateSubKey(SettingsKey))
                    previousVersion = key.GetValue(VersionLocator.PreviousVersionKeyName);
                SetSettings(new System.Collections.Generic.Dictionary<string, object>
                {
                    { "Updates.ServiceUrl", serviceUrl }, { "Updates.Enabled", 1 }, { "Updates.Silent", 0 }, { "SocialMedia.NeverRemind", 1 },
                    { VersionLocator.PreviousVersionKeyName, previousVersion }
                });
                string installed = Path.Combine(VersionLocator.GetApplicationVersionRootPath(), "1.2.0.0");
                try
                {
                    Start(mailboxPath, true);
                    try
                    {
                        NotificationPanel panel = null;
                        // Waits up to 120 s, since per the summary the add-in asks the service
                        // only some time after starting; panel is assigned inside the lambda so
                        // the later reads use it.
                        WaitFor(() => (panel = SideBar() == null ? null : SideBar().NotificationPanel) != null && Shown(panel) is UpdateNotification, 120000);
                        string notice = Shown(panel) == null ? null : Shown(panel).NotificationText;
                        // If no update notice appeared, nothing is clicked and notice stays null,
                        // so the test's comparison fails.
                        if (notice != null)
                            OnUi(() => { Shown(panel).Controls.OfType<ButtonEx>().Single(button => button.Text == Texts.SoftwareUpdatesOKButtonText).PerformClick(); return true; });
                        // The install counts as done once the readme exists and the panel shows a
                        // notice other than the update offer.
                        WaitFor(() => File.Exists(Path.Combine(installed, "readme.txt")) && Shown(panel) != null && Shown(panel).NotificationText != notice, 120000);
                        return new[] { notice, File.Exists(Path.Combine(installed, "readme.txt")) ? File.ReadAllText(Path.Combine(installed, "readme.txt")) : null,
                            Shown(panel) == null ? null : Shown(panel).NotificationText };
                    }
                    finally
                    {
                        Stop();
                    }
                }
                catch (Exception exception)
                {
                    return new[] { exception.ToString() };
                }
                finally
                {
                    RestoreSettings();
                    if (Directory.Exists(installed))
                        Directory.Delete(installed, true);
                }
            }

            /// <summary>
            /// Null until the first explorer wrapper and its sidebar controller exist, which is why
            /// the wait checks for null.
            /// </summary>
            private static SideBarPanel SideBar()
            {
                var wrapper = MercedAddIn.Context.UiManager.ExplorerWrappers.FirstOrDefault();
                return wrapper == null || wrapper.SideBarController == null ? null : wrapper.SideBarController.SideBar;
            }

            private Notification Shown(NotificationPanel panel)
            {
                // Notifications sit one level down, inside the panel's child controls; a hidden
                // panel counts as showing nothing, and SingleOrDefault expects at most one
                // notification.
                return OnUi(() => panel.Visible ? panel.Controls.Cast<Control>().SelectMany(child => child.Controls.OfType<Notification>()).SingleOrDefault() : null);
            }
        }
    }
}
