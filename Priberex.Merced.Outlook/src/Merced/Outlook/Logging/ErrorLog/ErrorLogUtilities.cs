using System;
using System.Collections.Generic;

using Priberex.Merced.Outlook.Core;
using Priberex.Merced.Outlook.Utilities;
using Priberex.Merced.Utilities;
using Priberex.Reporting;

namespace Priberex.Merced.Outlook.Logging.ErrorLog
{
    /// <summary>
    /// Writes error reports as XML files into the error-log folder, from where ErrorLogManager
    /// uploads them. Reports are written only while the ErrorLog.Enabled option is on.
    /// </summary>
    public static class ErrorLogUtilities
    {
        private static Guid __sessionId = Guid.NewGuid();

        /// <summary>
        /// Every report of one error session carries this id.
        /// </summary>
        public static Guid SessionId
        {
            get { return __sessionId; }
        }

        /// <summary>
        /// Starts a new error session and makes sure the error-log folder exists.
        /// </summary>
        public static void Initialize()
        {
            __sessionId = Guid.NewGuid();
            FileUtilities.EnsureDirectoryExists(ErrorLogConfiguration.LogFolder);
        }

        /// <summary>
        /// The file is written on a pool thread; statistics leave out the sensitive entries.
        /// </summary>
        public static void DumpErrorReportXMLToFile(Exception exception, string errorTitle, Dictionary<string, string> additionalInfo, ReportingMode mode)
        {
            ApplicationContext context = MercedAddIn.Context;
            if (context != null && context.OptionsManager != null && !context.OptionsManager.EnableErrorLog)
            {
                return;
            }

            XmlErrorReportLogger.Log(exception, ClientIdUtilities.ClientId, SessionId, errorTitle, additionalInfo,
                StatisticsManager.DumpStatisticsToCollection(false), mode, true);
        }
    }
}
