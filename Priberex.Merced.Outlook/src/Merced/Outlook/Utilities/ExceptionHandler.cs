/*
 * Sends exceptions to ReportingUtilities.ReportException after a shared pre-step. Each
 * HandleAndReport overload first calls Handle, which sets the user setting
 * Indexing.DatabaseCorrupted to 1 when a ReportableException reports a corrupted SQLite database,
 * and then reports. Overloads without a mode argument get one from FindBestReportingMode, except
 * the title-plus-additionalInfo overload, which passes no mode. The mode comes from the first rule
 * that applies: a recoverable outer ReportableException gives Log, then the Mode of the first
 * ReportableException in the inner-exception chain, and otherwise LogAndShowToUser.
 */
using System;
using System.Collections.Generic;

using Priberex.Reporting;
using Priberex.Merced.Utilities;

namespace Priberex.Merced.Outlook.Utilities
{
    public static class ExceptionHandler
    {
        private static void Handle(Exception exception)
        {
            ReportableException reportable = exception as ReportableException;
            // Only the outer exception is checked, so a corrupted-database ReportableException
            // wrapped as an inner exception does not set the flag.
            if (reportable != null && reportable.IsSQLiteDatabaseCorrupted())
            {
                // Stores 1 in the user settings so the corruption flag outlives this call; nothing
                // in this class resets it.
                RegistryUtilities.SetUserSettingsValue<int>("Indexing.DatabaseCorrupted", 1);
            }
        }

        public static void HandleAndReport(Exception exception)
        {
            // Handle runs before reporting, so the flag is already written even if reporting
            // throws.
            Handle(exception);
            ReportingUtilities.ReportException(exception, FindBestReportingMode(exception));
        }

        public static void HandleAndReport(Exception exception, string errorTitle)
        {
            Handle(exception);
            ReportingUtilities.ReportException(exception, errorTitle, FindBestReportingMode(exception));
        }

        public static void HandleAndReport(Exception exception, ReportingMode mode)
        {
            Handle(exception);
            ReportingUtilities.ReportException(exception, mode);
        }

        public static void HandleAndReport(Exception exception, string errorTitle, ReportingMode mode)
        {
            Handle(exception);
            ReportingUtilities.ReportException(exception, errorTitle, mode);
        }

        public static void HandleAndReport(Exception exception, Dictionary<string, string> additionalInfo)
        {
            Handle(exception);
            ReportingUtilities.ReportException(exception, additionalInfo, FindBestReportingMode(exception));
        }

        public static void HandleAndReport(Exception exception, string errorTitle, Dictionary<string, string> additionalInfo)
        {
            Handle(exception);
            // No mode is passed, so ReportingUtilities decides the mode for this overload instead
            // of FindBestReportingMode.
            ReportingUtilities.ReportException(exception, errorTitle, additionalInfo);
        }

        public static void HandleAndReport(Exception exception, Dictionary<string, string> additionalInfo, ReportingMode mode)
        {
            Handle(exception);
            ReportingUtilities.ReportException(exception, additionalInfo, mode);
        }

        public static void HandleAndReport(Exception exception, string errorTitle, Dictionary<string, string> additionalInfo, ReportingMode mode)
        {
            Handle(exception);
            ReportingUtilities.ReportException(exception, errorTitle, additionalInfo, mode);
        }

        /// <summary>
        /// Looks only at the outer exception; a non-reportable exception or null gives false.
        /// </summary>
        private static bool IsRecoverable(Exception e)
        {
            bool isRecoverable = false;

            if (e is ReportableException)
            {
                ReportableException reportable = e as ReportableException;
                isRecoverable = reportable.IsRecoverable();
            }

            return isRecoverable;
        }

        private static ReportingMode FindBestReportingMode(Exception e)
        {
            bool recoverable = IsRecoverable(e);

            // Default used when no ReportableException is found in the chain.
            ReportingMode mode = ReportingMode.LogAndShowToUser;

            if (recoverable)
            {
                mode = ReportingMode.Log;
            }
            else
            {
                // Recoverability is judged on the outer exception only, but this search walks the
                // whole chain; for example, an IOException wrapping a ReportableException whose
                // Mode is Log yields Log.
                TryGetReportingModeFromException(e, ref mode);
            }

            return mode;
        }

        /// <summary>
        /// Visits e, then e.InnerException, and so on, stopping at the first ReportableException;
        /// if there is none, mode keeps its incoming value and false is returned.
        /// </summary>
        private static bool TryGetReportingModeFromException(Exception e, ref ReportingMode mode)
        {
            bool found = false;

            Exception inner = e;
            ReportableException reportable = null;

            while (inner != null)
            {
                reportable = inner as ReportableException;

                if (reportable != null)
                {
                    mode = reportable.Mode;
                    found = true;
                    break;
                }

                inner = inner.InnerException;
            }

            return found;
        }
    }
}
