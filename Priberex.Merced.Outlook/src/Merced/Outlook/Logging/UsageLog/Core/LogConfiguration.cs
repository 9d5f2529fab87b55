/*
 * Works out where the usage log lives. The folder comes from FileUtilities for the "Usage Log"
 * name, and the file inside it is named after the client id with a "log" extension. Every property
 * is recomputed on each read, so nothing is cached here.
 */
using System;
using System.IO;

using Priberex.Merced.Utilities;

namespace Priberex.Merced.Outlook.Logging.UsageLog.Core {
    internal static class LogConfiguration {

        private const string UsageLogFolder =
            "Usage Log";

        /// <summary>
        /// 43,200,000 ms = 12 h × 60 min × 60 s × 1000 ms.
        /// </summary>
        internal const double LogDumpIntervalInMilliseconds =
            43200000; // every 12 hours


        internal static string LogFolder {
            get {
                return FileUtilities.GetTemporaryDirectoryName(UsageLogFolder);
            }
        }

        internal static string LogFileName {
            get {
                return String.Format("{0}.{1}", ClientIdUtilities.ClientId, LogExtension);
            }
        }

        internal static FileInfo LogFileInfo {
            get {
                return new FileInfo(Path.Combine(LogFolder, LogFileName));
            }
        }

        internal static string LogExtension {
            get {
                return "log";
            }
        }
    }
}
