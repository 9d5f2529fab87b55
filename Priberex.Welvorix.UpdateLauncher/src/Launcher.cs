/*
 * Runs a console update check: it turns three command-line arguments into a ProductInformation for
 * the installed product, asks an Updater whether a newer one exists, and prints the installed and
 * latest details side by side. If the user answers Y, it subscribes a completion handler and runs
 * the update. Bad arguments print the usage text and stop before any check is made. Other
 * exceptions are caught either around Update or in Main, and are printed with their message and
 * stack trace.
 */
using System;
using Priberex.Merced.UpdateService.Client;
using Priberex.Merced.UpdateService.Client.Core;
using Priberex.Merced.UpdateService.Client.Model;
using Priberex.Merced.Utilities;

namespace Priberex.Welvorix.UpdateLauncher
{
    public class Launcher
    {
        private const string UpdateClientExecutable = "Priberex.Welvorix.UpdateService.Client.exe";
        /// <summary>
        /// Any count other than exactly three, including none, prints the usage text and skips the
        /// update check.
        /// </summary>
        private const int RequiredArgumentCount = 3;

        private const string UsageInstructions =
            "Usage: <Executable> <ProductLineId> <UpdateScopeId> <InstalledVersion>\n" +
            "E.g.:  <Executable> fee4c3205dcf41d29bfa3a546dbc0dd7 b9d43cb85e184f7588c7cb06f812a0cc 1.0.0.0";

        /// <summary>
        /// Placeholders 0 to 2 hold the installed values, 3 to 5 the latest values, and 6 the
        /// download Url; callers pass GUIDs formatted with "N", which gives 32 hex digits with no
        /// hyphens.
        /// </summary>
        private const string UpdateInformationFormat =
            "-------------------------------------------------------------------------------------------------\n" +
            "UPDATE INFORMATION\n\n" +
            "               Installed\t\t\t\tLatest\n" +
            "ProductLineId: {0}\t\t{3}\n" +
            "UpdateScopeId: {1}\t\t{4}\n" +
            "Version:       {2}\t\t\t\t\t{5}\n" +
            "Url:           \t\t\t\t\t\t{6}\n" +
            "-------------------------------------------------------------------------------------------------";

        public static void Main(string[] args)
        {
            try
            {
                ProductInformation installed = ProcessArguments(args);

                // A null result means the arguments were rejected and the usage text has already
                // been shown, so nothing is left to do.
                if (installed != null)
                {
                    CheckForUpdates(installed);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(GetErrorMessage(ex));
            }
        }

        private static ProductInformation ProcessArguments(string[] args)
        {
            if (args.Length != RequiredArgumentCount)
            {
                Console.WriteLine(UsageInstructions);

                return null;
            }

            var installed = new ProductInformation();

            // If any of the three parses throws, the input is rejected as a whole and no partial
            // ProductInformation is returned.
            try
            {
                installed.ProductLineId = new Guid(args[0]);
                installed.UpdateScopeId = new Guid(args[1]);
                installed.Version = new Version(args[2]);
            }
            catch
            {
                Console.WriteLine("\nError: invalid input!");
                Console.WriteLine();
                Console.WriteLine(UsageInstructions);

                return null;
            }

            return installed;
        }

        private static void CheckForUpdates(ProductInformation installed)
        {
            var updater = new Updater(installed, new StateManager());

            IUpdateInformation updateInfo;

            // updateInfo is read only when an update is reported, since it is only needed to fill
            // the table.
            if (updater.IsUpdateAvailable(out updateInfo))
            {
                Console.WriteLine("\nUpdate is available.");

                ProductInformation latest = updateInfo.LatestProduct;

                string errorMessage = string.Format(UpdateInformationFormat,
                                                    installed.ProductLineId.ToString("N"),
                                                    installed.UpdateScopeId.ToString("N"),
                                                    installed.Version,
                                                    latest.ProductLineId.ToString("N"),
                                                    latest.UpdateScopeId.ToString("N"),
                                                    latest.Version,
                                                    updateInfo.Url);

                Console.WriteLine("\n" + errorMessage);

                Console.Write("\nInstall update? (Y/N) ");

                // Only a trimmed "Y" or "y" starts the update; any other answer ends the run
                // quietly. If input is closed, ReadLine returns null and the exception reaches
                // Main's handler.
                if (Console.ReadLine().Trim().Equals("Y", StringComparison.OrdinalIgnoreCase))
                {
                    try
                    {
                        // The handler is attached before Update runs, so a completion event raised
                        // during that call is not missed.
                        updater.UpdateCompleted += OnUpdateComplete;
                        updater.Update();
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(GetErrorMessage(e));
                    }
                }
            }
            else
            {
                Console.WriteLine("\nNo update is available.");
            }
        }

        /// <summary>
        /// The update details passed in are not used; only a fixed message is printed.
        /// </summary>
        private static void OnUpdateComplete(IUpdateInformation updateInfo)
        {
            Console.WriteLine("\nUpdate complete.");
        }

        private static string GetErrorMessage(Exception ex)
        {
            // The location text is fixed, so it names Main even when the exception came from the
            // Update call.
            return string.Format("Error location: {0}\r\n\r\nError message: {1}\r\n\r\nStack trace: {2}",
                                 "UpdateLauncher.Program::Main", ex.Message, ex.StackTrace);
        }
    }
}
