using System;
using System.IO;
using Microsoft.Office.Interop.Outlook;
using Priberex.Merced.CommonShell;
using Priberex.Merced.OutlookShell;
using Priberex.Merced.Utilities;
using OutlookStandIn;
using Xunit;

namespace Priberex.Tests.Outlook
{
    /// <summary>
    /// VersionLocator settles once per AppDomain, so each case runs in a fresh one.
    /// </summary>
    public class OutlookShellTest
    {
        private static readonly string BinDirectory = Path.GetDirectoryName(typeof(OutlookShellTest).Assembly.Location);

        [Fact]
        public void TheStandInCreatesTheShellByProgIdAndTheShellLoadsTheAddInThroughVersionLocator()
        {
            var result = InFreshDomain(probe => probe.ConnectShell());

            Assert.Equal(typeof(MercedProxyAddIn).FullName, result[0]);
            Assert.Equal(Path.Combine(BinDirectory, "Priberex.Merced.Outlook.dll"), result[1]);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void VersionLocatorFallsBackToThePreviousVersionThenToItsOwnFolderAndRecordsIt(bool hasPreviousVersion)
        {
            string previous = Path.Combine(Path.GetTempPath(), "outlook-previous-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(previous);
            File.Copy(Path.Combine(BinDirectory, "Priberex.Merced.Outlook.dll"), Path.Combine(previous, "Priberex.Merced.Outlook.dll"));
            try
            {
                var result = InFreshDomain(probe => probe.LocateAddIn(Path.Combine(previous, "missing"), hasPreviousVersion ? previous : null));

                // Mono shares an assembly already loaded in the process among AppDomains, so the
                // folder VersionLocator settled on is told by the path it recorded.
                Assert.Equal("Priberex.Merced.Outlook.dll", Path.GetFileName(result[1]));
                Assert.Equal(hasPreviousVersion ? previous : BinDirectory, result[2]);
                Assert.Equal(string.Empty, result[3]);
            }
            finally
            {
                Directory.Delete(previous, true);
            }
        }

        private static string[] InFreshDomain(Func<Probe, string[]> run)
        {
            var domain = AppDomain.CreateDomain("outlook", null, new AppDomainSetup { ApplicationBase = BinDirectory });
            try
            {
                return run((Probe)domain.CreateInstanceAndUnwrap(typeof(Probe).Assembly.FullName, typeof(Probe).FullName));
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        /// <summary>
        /// Works in its own AppDomain, where it also sets and restores the stored version paths:
        /// Mono's registry keeps a copy of the values in each AppDomain.
        /// </summary>
        public class Probe : MarshalByRefObject
        {
            /// <summary>
            /// The shell's class, and where VersionLocator found the add-in assembly once the host
            /// had connected the shell.
            /// </summary>
            public string[] ConnectShell()
            {
                return WithVersionPaths(BinDirectory, null, () =>
                {
                    var mailbox = OutlookMailbox.Mailbox.Load(Path.Combine(BinDirectory, "SampleMailbox", "mailbox.xml"));
                    var host = new AddInHost(new ApplicationClass(mailbox), Program.AddInProgId);
                    host.Connect(null);
                    host.Shutdown();
                    return host.AddIn.GetType().FullName;
                });
            }

            public string[] LocateAddIn(string currentPath, string previousPath)
            {
                return WithVersionPaths(currentPath, previousPath, () => null);
            }

            /// <summary>
            /// Runs with these stored paths, then gives its result, VersionLocator's assembly and
            /// the paths it left stored.
            /// </summary>
            private static string[] WithVersionPaths(string currentPath, string previousPath, Func<string> run)
            {
                using (var key = RegistryUtilities.CurrentUserSettingsKey)
                {
                    object savedCurrent = key.GetValue(VersionLocator.CurrentVersionKeyName);
                    object savedPrevious = key.GetValue(VersionLocator.PreviousVersionKeyName);
                    try
                    {
                        Store(key, VersionLocator.CurrentVersionKeyName, currentPath);
                        Store(key, VersionLocator.PreviousVersionKeyName, previousPath);
                        string result = run();
                        return new[]
                        {
                            result, VersionLocator.MercedAssembly.Location,
                            (string)key.GetValue(VersionLocator.CurrentVersionKeyName), (string)key.GetValue(VersionLocator.PreviousVersionKeyName)
                        };
                    }
                    finally
                    {
                        // The add-in's shutdown may have made the settings key anew.
                        using (var current = RegistryUtilities.CurrentUserSettingsKey)
                        {
                            Store(current, VersionLocator.CurrentVersionKeyName, savedCurrent);
                            Store(current, VersionLocator.PreviousVersionKeyName, savedPrevious);
                        }
                    }
                }
            }

            private static void Store(Microsoft.Win32.RegistryKey key, string name, object value)
            {
                if (value != null)
                    key.SetValue(name, value);
                else
                    key.DeleteValue(name, false);
            }
        }
    }
}
