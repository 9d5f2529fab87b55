/*
 * Builds an XML error report for an exception and writes it as a file in a temporary folder. Log
 * first builds the whole document as a string in GenerateXml, then DumpToFile chooses the path and
 * writes on the calling thread or on a thread-pool thread. The ErrorReport root carries client,
 * session, time and mode attributes. Its children come in a fixed order: CallStack, Details with
 * one Exception element per link of the inner-exception chain, AdditionalInfo, ThreadsInfo and
 * SystemInfo. AddXmlItem turns every key/value collection into Detail elements.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Priberex.Threading;
using Priberex.Merced.Utilities;
using Priberex.IO;

namespace Priberex.Reporting
{
    public static class XmlErrorReportLogger
    {
        /// <summary>
        /// Errors while building the XML always reach the caller; file-write errors reach it only
        /// when isAsyncWrite is false.
        /// </summary>
        public static void Log(Exception exception, String clientId, Guid sessionId, string errorTitle, Dictionary<string, string> additionalInfo, IEnumerable<KeyValuePair<string, object>> statisticsList, ReportingMode mode, bool isAsyncWrite)
        {
            string xml = GenerateXml(exception, clientId, sessionId, errorTitle, additionalInfo, statisticsList, mode);
            DumpToFile(isAsyncWrite, clientId, sessionId, xml);
        }

        // ----------------------------------- INTERNAL WORK -----------------------------------    
        private static string GenerateXml(Exception exception, String clientId, Guid sessionId, string errorTitle, Dictionary<string, string> additionalInfo, IEnumerable<KeyValuePair<string, object>> statisticsList, ReportingMode mode)
        {
            XmlDocument doc = new XmlDocument();

            XmlElement root = doc.CreateElement("ErrorReport");
            root.SetAttribute("ClientId", clientId.ToString());
            root.SetAttribute("Version", "2.1");
            root.SetAttribute("SessionId", sessionId.ToString());
            // Taken when the report is built, in UTC, not when the exception was thrown.
            root.SetAttribute("UtcTime", DateTime.UtcNow.ToString("MM/dd/yyyy hh:mm:ss"));
            if (!String.IsNullOrEmpty(errorTitle))
                root.SetAttribute("Title", errorTitle);
            doc.AppendChild(root);

            root.SetAttribute("LogMode", mode.ToString());
            
            StackTrace st = new StackTrace();
            int skipOffset = 0;
            for (int i = 0; i < st.FrameCount; i++)
            {
                StackFrame stackFrame = st.GetFrame(i);
                MethodBase methodInfo = stackFrame.GetMethod();
                if (methodInfo.DeclaringType.Name != "ReportingUtilities" || methodInfo.DeclaringType.Name != "ErrorLogUtilities")
                {
                    skipOffset = i;
                    break;
                }
            }

            XmlElement callStack = doc.CreateElement("CallStack");
            // StackTrace(skipOffset) captures the current thread's stack minus that many top
            // frames, so this records where the report was generated, separately from each
            // exception's own trace.
            callStack.InnerText = new StackTrace(skipOffset).ToString();
            root.AppendChild(callStack);

            // unrauvel exception chain
            XmlElement details = doc.CreateElement("Details");
            // Walks outward-in through InnerException; an exception A wrapping B produces two
            // Exception elements, A first, then B.
            Exception currExc = exception;
            while (currExc != null)
            {
                XmlElement xmlExceptionInfo = doc.CreateElement("Exception");

                XmlElement excDetails = doc.CreateElement("Message");
                excDetails.InnerText = currExc.Message;
                xmlExceptionInfo.AppendChild(excDetails);

                XmlElement type = doc.CreateElement("Type");
                type.InnerText = currExc.GetType().FullName;
                xmlExceptionInfo.AppendChild(type);

                XmlElement callstack = doc.CreateElement("StackTrace");
                // StackTrace is null for an exception that was never thrown, so it is written as
                // empty text.
                callstack.InnerText = currExc.StackTrace ?? string.Empty;
                xmlExceptionInfo.AppendChild(callstack);

                ReportableException reportableException = currExc as ReportableException;
                if (reportableException != null)
                {
                    XmlElement reportableExceptoinInfo = doc.CreateElement("ReportableException");
                    XmlElement reportableExceptionDetails = doc.CreateElement("Details");
                    IEnumerable<KeyValuePair<string, string>> rDetails = reportableException.Details;
                    foreach (KeyValuePair<string, string> dt in rDetails)
                    {
                        // The Detail items are added directly under the ReportableException
                        // element.
                        AddXmlItem(reportableExceptoinInfo, dt.Key, dt.Value);
                    }
                    xmlExceptionInfo.AppendChild(reportableExceptoinInfo);
                }

                details.AppendChild(xmlExceptionInfo);

                currExc = currExc.InnerException;
            }
            root.AppendChild(details);

            // Additional Info
            XmlElement info = doc.CreateElement("AdditionalInfo");
            // A null dictionary still produces an empty AdditionalInfo element, so the layout of
            // the report is the same either way.
            if (additionalInfo != null)
            {
                foreach (KeyValuePair<string, string> dt in additionalInfo)
                {
                    AddXmlItem(info, dt.Key, dt.Value);
                }
            }
            root.AppendChild(info);
            
            // All threads info
            XmlElement threads = doc.CreateElement("ThreadsInfo");
            // Each running activity becomes one Thread element whose text is four header lines,
            // optionally followed by its stack trace.
            IEnumerable<IThreadingActivity> allThreads = ThreadingComponent.AllRunningActivities;
            foreach (IThreadingActivity activity in allThreads)
            {
                XmlElement thdInfo = doc.CreateElement("Thread");

                StringBuilder bld = new StringBuilder();
                bld.AppendFormat("Component: {0}\r\n", activity.ComponentName);
                bld.AppendFormat("Started (UTC): {0}\r\n", activity.Started);
                bld.AppendFormat("Timeout (ms): {0}\r\n", activity.Timeout.TotalMilliseconds);
                // Elapsed time is measured against DateTime.UtcNow, in line with the UTC label on
                // Started.
                bld.AppendFormat("Running (ms): {0}\r\n", DateTime.UtcNow.Subtract(activity.Started).TotalMilliseconds);
                // When CaptureStackTrace returns null, only the four header lines are written.
                StackTrace thStackTrace = activity.CaptureStackTrace(false);
                if (thStackTrace != null)
                {
                    bld.AppendLine(thStackTrace.ToString());
                }

                thdInfo.InnerText = bld.ToString();
                threads.AppendChild(thdInfo);
            }
            root.AppendChild(threads);

            // Statistics
            XmlElement system = doc.CreateElement("SystemInfo");
            // As with AdditionalInfo, a null list still yields an empty SystemInfo element.
            if (statisticsList != null)
            {
                foreach (KeyValuePair<string, object> dt in statisticsList)
                {
                    AddXmlItem(system, dt.Key, dt.Value);
                }
            }
            root.AppendChild(system);

            // No XmlDeclaration was added to the document, so the string starts directly with the
            // ErrorReport element.
            return doc.OuterXml;
        }

        private static void AddXmlItem(XmlElement parent, string name, object value)
        {
            // Key is always set, but Value only for non-null values, so a null value leaves no
            // Value attribute while an empty string gives Value="".
            XmlElement element = parent.OwnerDocument.CreateElement("Detail");
            element.SetAttribute("Key", name);
            if (value != null)
                element.SetAttribute("Value", value.ToString());
            parent.AppendChild(element);
        }

        private static void DumpToFile(bool isAsyncWrite, String clientId, Guid sessionId, string xml)
        {
            string directory = FileUtilities.GetTemporaryDirectoryName("XMLErrorLog");
            // Name is clientId_sessionId.N.xml, where N is local ticks plus a random 0 to 9; for
            // example 1000 ticks plus 3 gives "1003". The random part makes two reports written in
            // the same tick less likely to share a name.
            string file = Path.Combine(directory, string.Format("{0}_{1}.{2}.xml", clientId, sessionId, DateTime.Now.Ticks + (new Random()).Next(10)));

            if (isAsyncWrite)
            {
                // The lambda captures directory, file and xml, so the write happens after Log has
                // returned.
                ThreadPool.QueueUserWorkItem((x) =>
                                            {
                                                // Make sure we don't report exceptions back in this case
                                                try
                                                {
                                                    // Any exception is swallowed here, because an
                                                    // unhandled exception on a thread-pool thread would
                                                    // end the process.
                                                    WriteFile(directory, file, xml);
                                                }
                                                catch { }
                                            });
            }
            else
            {
                // Synchronous path: IO errors propagate to the caller of Log.
                WriteFile(directory, file, xml);
            }
        }
        
        private static void WriteFile(string directoryName, string fileName, string content)
        {
            // The directory is created only here, just before writing, and not when the path is
            // chosen.
            FileUtilities.EnsureDirectoryExists(directoryName);
            // StreamWriter(path) creates or overwrites the file and writes UTF-8.
            using (StreamWriter sw = new StreamWriter(fileName))
            {
                sw.Write(content);
            }
        }
    }
}
