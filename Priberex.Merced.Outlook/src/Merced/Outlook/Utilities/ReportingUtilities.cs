/*
 * Builds plain-text error and thread reports and routes them by ReportingMode flags. LocalLog
 * writes the text to LogUtilities, ShowToUser hands it to the sidebar on the UI thread, and
 * GlobalLog also dumps an XML report through ErrorLogUtilities. All ReportException overloads end
 * in ReportExceptionInternal. The overloads without an explicit mode use ShowToUser, unless the
 * exception is a ReportableException carrying its own mode. ReportExceptionInternal and
 * ReportError catch their own failures and only trace them.
 */
using System;
using System.Text;
using System.Reflection;
using System.Diagnostics;
using System.Collections.Generic;


using Priberex.Merced.Outlook.Core;
using Priberex.Merced.Outlook.Ui;
using Priberex.Merced.Outlook.Ui.Core;
using Priberex.Merced.Outlook.Model;
using Priberex.Merced.Outlook.Utilities;
using Priberex.Merced.Utilities;
using Priberex.Merced.Outlook.Logging.ErrorLog;
using Priberex.Reporting;
using Priberex.Threading;

namespace Priberex.Merced.Outlook.Utilities {
    public static class ReportingUtilities {

        /// <summary>
        /// Serializes DisplayReport so reports from different threads are queued to the UI one at a
        /// time.
        /// </summary>
        private static object __errorReportingLock = new object();

        private static bool __forceShowAllToUser = false;

        /// <summary>
        /// When true, ReportError displays every non-empty report even if the mode lacks
        /// ShowToUser; thread reports from ReportThreadsInternal ignore this flag.
        /// </summary>
        public static bool ForceShowAllToUser {
            get { return __forceShowAllToUser; }
            set { __forceShowAllToUser = value; }
        }


        //
        // Exception reporting

        private const string NewLine =
            "\r\n";
        private const string DoubleNewLine =
            "\r\n\r\n";
        private const string ErrorReportBegin =
            "***** ERROR REPORT BEGIN *****************************************************************\r\n\r\n";
        private const string ErrorReportEnd =
            "\r\n***** ERROR REPORT END *******************************************************************\r\n\r\n";
        private const string ThreadReportBegin =
            "***** THREAD REPORT BEGIN *****************************************************************\r\n\r\n";
        private const string ThreadReportEnd =
            "\r\n***** THREAD REPORT END *******************************************************************\r\n\r\n";
        private const string CallerFormat =
            "Current stack trace:\r\n{0}\r\n";
        private const string TitleFormat =
            "{0} \r\n\r\n";
        private const string ParameterFormat =
            "{0}: {1}\r\n";
        private const string ExceptionTypeFormat =
            "Exception type: {0}\r\n\r\n";
        private const string ExceptionFormat =
            "Exception message:\r\n{0}\r\n\r\nException stack trace:\r\n{1}\r\n";
        private const ReportingMode DefaultReportingMode =
            ReportingMode.ShowToUser;


        public static void ReportException(Exception exception) {
            ReportException(exception, string.Empty);
        }

        public static void ReportException(Exception exception, string errorTitle) {
            ReportException(exception, errorTitle, null);
        }

        /// <summary>
        /// The only extension overload, allowing exception.ReportException(mode); an explicit mode
        /// skips the ReportableException lookup.
        /// </summary>
        public static void ReportException(this Exception exception, ReportingMode mode) {
            ReportExceptionInternal(exception, string.Empty, null, mode);
        }

        public static void ReportException(Exception exception, string errorTitle, ReportingMode mode) {
            ReportExceptionInternal(exception, errorTitle, null, mode);
        }

        public static void ReportException(Exception exception, Dictionary<string, string> additionalInfo) {
            ReportException(exception, string.Empty, additionalInfo);
        }

        public static void ReportException(Exception exception, string errorTitle, Dictionary<string, string> additionalInfo) {
            ReportingMode mode = DefaultReportingMode;
            // A ReportableException's own Mode replaces the ShowToUser default.
            if (exception is ReportableException) {
                mode = ((ReportableException)exception).Mode;
            }
            ReportExceptionInternal(exception, errorTitle, additionalInfo, mode);
        }

        public static void ReportException(Exception exception, Dictionary<string, string> additionalInfo, ReportingMode mode) {
             ReportExceptionInternal(exception, string.Empty, additionalInfo, mode);
        }

        public static void ReportException(Exception exception, string errorTitle, Dictionary<string, string> additionalInfo, ReportingMode mode) {
            ReportExceptionInternal(exception, errorTitle, additionalInfo, mode);
        }

        private static void ReportExceptionInternal(Exception exception, string errorTitle, Dictionary<string, string> additionalInfo, ReportingMode mode) 
        {
            try
            {
                String report = PrepareErrorReportString(exception, errorTitle, additionalInfo);
                ReportError(report, mode);

                // ReportError catches its own exceptions, so a failed local log or display still
                // lets the XML dump run.
                if ((mode & ReportingMode.GlobalLog) != 0)
                {
                    ErrorLogUtilities.DumpErrorReportXMLToFile(exception, errorTitle, additionalInfo, mode);
                }
            }
            catch (Exception e) {
                TraceEx.WriteLine("Failed to report error: {0}", e.ToString());
            }
        }

        public static void ReportError(string errorString, ReportingMode mode) {
            try {
                // A null or empty string is dropped silently in every mode.
                if (!string.IsNullOrEmpty(errorString)) {
                    if ((mode & ReportingMode.LocalLog) != 0) {
                        LogError(errorString);
                    }
                    if ((mode & ReportingMode.ShowToUser) != 0 || ForceShowAllToUser) {
                        DisplayReport(errorString);
                    }
                }
            }
            catch (Exception e) {
                TraceEx.WriteLine("Failed to report error: {0}", e.ToString());
            }
        }

        private static string PrepareErrorReportString(Exception exception, string errorTitle, Dictionary<string, string> additionalInfo) {
            StringBuilder sb = new StringBuilder();
            sb.Append(ErrorReportBegin);
            // Taken here so the trace starts at the first frame outside this class, not inside the
            // reporting code.
            StackTrace callerStackTrace = GetCallerStackTrace();
            if (callerStackTrace != null) {
                sb.AppendFormat(CallerFormat, callerStackTrace.ToString());
            }
            if (!string.IsNullOrEmpty(errorTitle)) {
                sb.AppendFormat(TitleFormat, errorTitle);
            }
            // A non-null but empty dictionary still adds the blank separator line; entries appear
            // in the dictionary's enumeration order.
            if (additionalInfo != null) {
                foreach (string key in additionalInfo.Keys) {
                    string value = additionalInfo[key];
                    sb.AppendFormat(ParameterFormat, key, value);
                }
                sb.Append(NewLine);
            }

            // Walks the InnerException chain outermost first, writing type, message and stack
            // trace for each; a null exception adds no exception section.
            for (Exception e = exception; e != null; e = e.InnerException) {
                sb.AppendFormat(ExceptionTypeFormat, e.GetType().ToString());
                sb.AppendFormat(ExceptionFormat, e.Message, e.StackTrace);
            }

            sb.Append(NewLine);

            sb.AppendLine(StatisticsManager.DumpStatisticsToString());

            // Each error report embeds a full thread report, including its own begin/end markers
            // and a second statistics dump.
            string threadsReport = PrepareThreadsReportString();

            sb.Append(NewLine);
            sb.AppendLine(threadsReport);
            sb.Append(ErrorReportEnd);
            return sb.ToString();
        }

        private static void LogError(string errorText) {
            LogUtilities.LogError(errorText);
        }

        private static void LogCheckPoint(string infoText) {
            LogUtilities.LogInfo(infoText);
        }

        private static void LogInfo(string infoText) {
            LogUtilities.LogInfo(infoText);
        }

        /// <summary>
        /// Skips leading frames whose declaring type's simple name is ReportingUtilities. Example:
        /// frames 0–3 are GetCallerStackTrace, PrepareErrorReportString, ReportExceptionInternal
        /// and ReportException, and frame 4 is the caller, so offset = 4. If every frame belongs to
        /// this class, offset stays 0 and the full trace is kept. The returned trace is created in
        /// this same method, so the same offset lines up.
        /// </summary>
        private static StackTrace GetCallerStackTrace() {
            var callerStackTrace = new StackTrace();
            int offset = 0;
            for (int i = 0; i < callerStackTrace.FrameCount; i++) {
                StackFrame frame = callerStackTrace.GetFrame(i);
                MethodBase frameMethod = frame.GetMethod();
                if (frameMethod.DeclaringType.Name != "ReportingUtilities") {
                    offset = i;
                    break;
                }
            }
            return new StackTrace(offset);
        }

        //
        // Thread dump

        public static void ReportThreads() {
            // Returns at once; the report is built on a pool thread with the default mode,
            // ShowToUser only, so it is displayed through ReportInfo and not logged.
            ThreadPoolEx.QueueItem(() => {
                ReportThreadsInternal(DefaultReportingMode);
            });
        }

        private static void ReportThreadsInternal(ReportingMode mode) {
            string report = PrepareThreadsReportString();
            if (!String.IsNullOrEmpty(report)) {
                if ((mode & ReportingMode.LocalLog) != 0) {
                    LogInfo(report);
                }
                if ((mode & ReportingMode.ShowToUser) != 0) {
                    DisplayReport(report, true);
                }
            }
        }

        private static string PrepareThreadsReportString() {
            StringBuilder sb = new StringBuilder();
            sb.Append(ThreadReportBegin);
            // One block per running activity: component, optional trace name and key/value pairs,
            // start time, timeout, elapsed time and its captured stack.
            foreach (IThreadingActivity activity in Priberex.Threading.ThreadingComponent.AllRunningActivities) {
                sb.AppendFormat("Component: {0}\r\n", activity.ComponentName);
                if (activity.Trace != null) {
                    if (!String.IsNullOrEmpty(activity.Trace.Name)) {
                        sb.AppendFormat("Trace: {0}\r\n", activity.Trace.Name);
                    }
                    foreach (var kvp in activity.Trace) {
                        sb.AppendFormat(ParameterFormat, kvp.Key, kvp.Value);
                    }
                }
                sb.AppendFormat("Started (UTC): {0}\r\n", activity.Started);
                sb.AppendFormat("Timeout (ms): {0}\r\n", activity.Timeout.TotalMilliseconds);
                // Elapsed time is the current UTC time minus Started; for example, an activity
                // started 1.5 s ago prints 1500.
                sb.AppendFormat("Running (ms): {0}\r\n", DateTime.UtcNow.Subtract(activity.Started).TotalMilliseconds);
                StackTrace stackTrace = activity.CaptureStackTrace(false);
                // Activities whose stack could not be captured get no stack section.
                if (stackTrace != null) {
                    sb.AppendLine(stackTrace.ToString());
                }
            }
            sb.AppendLine(StatisticsManager.DumpStatisticsToString());
            sb.Append(ThreadReportEnd);
            return sb.ToString();
        }

        public static void DisplayReport(string reportText) {
            DisplayReport(reportText, false);
        }

        /// <summary>
        /// Does nothing while MercedAddIn.Context is null. skipNotification chooses ReportInfo over
        /// ReportError. The UI hand-off happens inside the lock, so reports from different threads
        /// are queued one at a time; it does not wait for the UI thread, which may itself be
        /// waiting for this lock to report.
        /// </summary>
        internal static void DisplayReport(string reportText, bool skipNotification)
        {
            Action action = null;

            lock (__errorReportingLock)
            {
                if (MercedAddIn.Context != null)
                {
                    if (action == null)
                    {
                        // The closure captures this call's reportText and skipNotification, so the
                        // UI thread shows exactly what was passed in.
                        action = delegate()
                        {
                            if (skipNotification)
                            {
                                SideBarPanel.ReportInfo(reportText);
                            }
                            else
                            {
                                SideBarPanel.ReportError(reportText);
                            }
                        };
                    }
                    UiUtilities.InvokeAsync(action);
                }
            }
        }

    }
}
