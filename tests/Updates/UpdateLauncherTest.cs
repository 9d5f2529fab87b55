using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using Xunit;

namespace Priberex.Tests.Updates
{
    /// <summary>
    /// Runs the update launcher against the update-service stand-in, each run with its own home folder
    /// (Mono's registry and the Updates folder live there).
    /// </summary>
    public class UpdateLauncherTest : IDisposable
    {
        private const string ProductLineId = "fee4c3205dcf41d29bfa3a546dbc0dd7";
        private const string UpdateScopeId = "b9d43cb85e184f7588c7cb06f812a0cc";
        private static readonly string BinPath = Path.GetDirectoryName(typeof(UpdateLauncherTest).Assembly.Location);
        private readonly string _root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        private readonly Process _server;

        public UpdateLauncherTest()
        {
            string serviceUrl = "http://localhost:" + LoopbackPort.Free() + "/";

            Directory.CreateDirectory(Path.Combine(_root, "packages"));
            using (var zip = new ZipArchive(File.Create(Path.Combine(_root, "packages", "Prilator-1.2.0.0.zip")), ZipArchiveMode.Create))
            using (var writer = new StreamWriter(zip.CreateEntry("readme.txt").Open()))
                writer.Write("version 1.2");
            File.WriteAllText(Path.Combine(_root, "packages", "updates.txt"),
                string.Format("{0} {1} 1.2.0.0 {2}Prilator-1.2.0.0.zip\n", ProductLineId, UpdateScopeId, serviceUrl));
            // Mono keeps the current-user registry as files under HOME, so writing values.xml here
            // gives the launcher its service URL without touching the real registry.
            string settings = Path.Combine(_root, "home", ".mono", "registry", "CurrentUser", "software", "priberex", "prilator", "settings");
            Directory.CreateDirectory(settings);
            File.WriteAllText(Path.Combine(settings, "values.xml"),
                "<values>\n<value name=\"Updates.ServiceUrl\"\ntype=\"string\">" + serviceUrl + "</value>\n</values>\n");

            _server = Start("UpdateService.exe", serviceUrl + " " + Path.Combine(_root, "packages", "updates.txt"));
            Assert.StartsWith("Listening", _server.StandardOutput.ReadLine());
        }

        public void Dispose()
        {
            _server.Kill();
            Directory.Delete(_root, true);
        }

        [Fact]
        public void LauncherShowsTheUpdateOfAnOlderVersionAndInstallsItOnY()
        {
            string output = RunLauncher(ProductLineId + " " + UpdateScopeId + " 1.0.0.0", "Y");

            Assert.Contains("Update is available.", output);
            Assert.Contains("Version:       1.0.0.0\t\t\t\t\t1.2.0.0", output);
            Assert.Contains("Install update? (Y/N) \nUpdate complete.", output);
            // With HOME redirected and XDG_DATA_HOME removed, the data folder is
            // home/.local/share; the backslashed name is one folder name there, not two levels.
            string installed = Path.Combine(_root, "home", ".local", "share", @"Prilator\Updates", "1.2.0.0", "readme.txt");
            Assert.Equal("version 1.2", File.ReadAllText(installed));
        }

        [Fact]
        public void LauncherAnswersLatestVersionNoWrongArgumentsAndBadIds()
        {
            // The same version gets no offer; N declines and leaves no Updates folder; two
            // arguments print the usage; a scope that is not a GUID is rejected.
            Assert.Contains("No update is available.", RunLauncher(ProductLineId + " " + UpdateScopeId + " 1.2.0.0", ""));
            Assert.DoesNotContain("Update complete.", RunLauncher(ProductLineId + " " + UpdateScopeId + " 1.0.0.0", "N"));
            Assert.False(Directory.Exists(Path.Combine(_root, "home", ".local", "share", @"Prilator\Updates")));
            Assert.StartsWith("Usage: <Executable> <ProductLineId>", RunLauncher(ProductLineId + " " + UpdateScopeId, ""));
            Assert.StartsWith("\nError: invalid input!", RunLauncher(ProductLineId + " not-a-guid 1.0.0.0", ""));
        }

        private string RunLauncher(string arguments, string input)
        {
            using (var launcher = Start("Priberex.Welvorix.UpdateLauncher.exe", arguments))
            {
                launcher.StandardInput.WriteLine(input);
                // Output is read to its end before waiting for exit, so a full output pipe cannot
                // stall the launcher.
                string output = launcher.StandardOutput.ReadToEnd();
                Assert.True(launcher.WaitForExit(60000));
                return output;
            }
        }

        private Process Start(string program, string arguments)
        {
            var startInfo = new ProcessStartInfo("mono", Path.Combine(BinPath, program) + " " + arguments)
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true
            };
            startInfo.EnvironmentVariables["HOME"] = Path.Combine(_root, "home");
            // Removing XDG_DATA_HOME makes the data folder fall back to HOME's .local/share, where
            // the tests look for installs.
            startInfo.EnvironmentVariables.Remove("XDG_DATA_HOME");
            return Process.Start(startInfo);
        }
    }
}
