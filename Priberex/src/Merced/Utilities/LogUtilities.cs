/*
 * Provides process-wide file logging with separate switches per category. Initialize opens or
 * creates the log file, reads the switches from the current user's registry settings, schedules
 * deletion of old files, starts a background writer thread and then marks the logger initialized;
 * until that flag is set, every log call is dropped. Public log calls stamp an entry and queue it,
 * and the writer thread drains the queue in batches, writing to the file and optionally to Trace
 * under one lock. The logger's own messages are written synchronously under the same lock. Dispose
 * sets a flag and wakes the writer so it drains what is left and exits.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Threading;
using Microsoft.Win32;
using Priberex.Merced.Utilities;
using System.Collections.Generic;

namespace Priberex.Merced.Utilities
{
    public static class LogUtilities
    {
        #region Public methods
        /// <summary>
        /// Uses the default settings, not settings passed by a caller. The parameterized overload
        /// alone neither starts the writer thread nor sets the initialized flag.
        /// </summary>
        public static void Initialize()
        {
            Initialize(LogSettings.DefaultLogSettings);

            __logWriterThread = new Thread(WriteLogs);
            __logWriterThread.Priority = ThreadPriority.BelowNormal;
            __logWriterThread.Name = "Prilator Log Writer";
            __logWriterThread.Start();

            // Set only after the writer thread starts, so the thread's own "started" message is
            // written only if the thread reaches that call after this line.
            __initialized = true;

            LogLoggerInfo("LogUtilities::Initialize: Log utilities initialized");
        }

        public static void Dispose()
        {
            LogLoggerInfo("LogUtilities::Dispose: Log utilities is about to be disposed");

            // The writer checks this flag inside the queue lock. Pulsing under the same lock wakes
            // it if it is waiting on an empty queue, and it exits once the queue is empty.
            __disposed = true;

            lock (__logQueueLock)
            {
                Monitor.PulseAll(__logQueueLock);
            }
        }

        public static void Initialize(LogSettings settings)
        {
            // A null argument falls back to the default settings.
            __settings = settings ?? LogSettings.DefaultLogSettings;

            // An existing file is appended to; otherwise its directory is created before the file.
            if (Settings.LogFileInfo.Exists)
            {
                __logWriter = Settings.LogFileInfo.AppendText();
            }
            else
            {
                FileUtilities.EnsureDirectoryExists(Settings.LogFileInfo.DirectoryName);
                __logWriter = Settings.LogFileInfo.CreateText();
            }

            using (RegistryKey registryKey = RegistryUtilities.CurrentUserSettingsKey)
            {
                object enableErrorLogging = registryKey.GetValue(EnableErrorLoggingKey, null);

                // Each switch changes only when the registry value is an int: 1 turns it on and
                // any other number turns it off. A missing or non-int value keeps the current
                // setting.
                if (enableErrorLogging != null && enableErrorLogging is int)
                {
                    EnableErrorLogging = ((int)enableErrorLogging == 1);
                }

                object enableCheckPointLogging = registryKey.GetValue(EnableCheckPointLoggingKey, null);

                if (enableCheckPointLogging != null && enableCheckPointLogging is int)
                {
                    EnableCheckPointLogging = ((int)enableCheckPointLogging == 1);
                }

                object enableInfoLogging = registryKey.GetValue(EnableInfoLoggingKey, null);

                if (enableInfoLogging != null && enableInfoLogging is int)
                {
                    EnableInfoLogging = ((int)enableInfoLogging == 1);
                }

                object enablePersonImageLogging = registryKey.GetValue(EnablePersonImageLoggingKey, null);

                if (enablePersonImageLogging != null && enablePersonImageLogging is int)
                {
                    EnablePersonImageLogging = ((int)enablePersonImageLogging == 1);
                }
            }

            // Runs on the thread pool; its checkpoint messages are dropped while the initialized
            // flag is still false.
            CleanUpOldLogs();
        }
        #endregion

        #region Properties
        static Boolean __enableLogTracing = true;
        public static Boolean EnableLogTracing
        {
            get { return __enableLogTracing; }
            set { __enableLogTracing = value; }
        }

        static Boolean __enableErrorLogging = true;
        public static Boolean EnableErrorLogging
        {
            get { return __enableErrorLogging; }
            set { __enableErrorLogging = value; }
        }

        static Boolean __enableCheckPointLogging = true;
        public static Boolean EnableCheckPointLogging
        {
            get { return __enableCheckPointLogging; }
            set { __enableCheckPointLogging = value; }
        }

        /// <summary>
        /// Info and person-image logging start off and the others start on, until the registry or a
        /// caller changes them.
        /// </summary>
        static Boolean __enableInfoLogging = false;
        public static Boolean EnableInfoLogging
        {
            get { return __enableInfoLogging; }
            set { __enableInfoLogging = value; }
        }

        static Boolean __enablePersonImageLogging = false;
        public static Boolean EnablePersonImageLogging
        {
            get { return __enablePersonImageLogging; }
            set { __enablePersonImageLogging = value; }
        }
        #endregion

        #region public log interface
        public static void LogError(String message)
        {
            if (__initialized && EnableErrorLogging)
            {
                Log(message, EntryTypeError, false);
            }
        }

        public static void LogCheckPoint(String message)
        {
            // Checkpoint entries are also written when only info logging is on.
            if (__initialized && (EnableCheckPointLogging || EnableInfoLogging))
            {
                Log(message, EntryTypeCheckPoint, false);
            }
        }

        public static void LogMethodCheckPoint(String message)
        {
            if (__initialized && (EnableCheckPointLogging || EnableInfoLogging))
            {
                // Example: a call from Foo.Bar with "done" gives "Foo.Bar(): done". The frame
                // search skips every LogUtilities frame, including this one.
                String formattedMessage = String.Format(MethodInfoFormat, GetCallerMethod(), message);
                LogCheckPoint(formattedMessage);
            }
        }

        public static void LogInfo(String message)
        {
            if (__initialized && EnableInfoLogging)
            {
                Log(message, EntryTypeInfo, false);
            }
        }

        public static void LogMethodInfo(String message)
        {
            if (__initialized && EnableInfoLogging)
            {
                String formattedMessage = String.Format(MethodInfoFormat, GetCallerMethod(), message);
                LogInfo(formattedMessage);
            }
        }

        public static void LogFormattedMethodInfo(String message, Object arg0)
        {
            if (__initialized && EnableInfoLogging)
            {
                // message is a composite format string; String.Format throws if it is null or
                // refers to a missing argument.
                String formattedMessage = String.Format(message, arg0);

                // The caller is still found correctly through this extra call, because every frame
                // inside LogUtilities is skipped.
                LogMethodInfo(formattedMessage);
            }
        }

        public static void LogFormattedMethodInfo(String message, Object arg0, Object arg1)
        {
            if (__initialized && EnableInfoLogging)
            {
                String formattedMessage = String.Format(message, arg0, arg1);

                LogMethodInfo(formattedMessage);
            }
        }

        public static void LogFormattedMethodInfo(String message, Object arg0, Object arg1, Object arg2)
        {
            if (__initialized && EnableInfoLogging)
            {
                String formattedMessage = String.Format(message, arg0, arg1, arg2);

                LogMethodInfo(formattedMessage);
            }
        }

        public static void LogFormattedMethodInfo(String message, params object[] args)
        {
            if (__initialized && EnableInfoLogging)
            {
                String formattedMessage = String.Format(message, args);

                LogMethodInfo(formattedMessage);
            }
        }

        public static void LogPersonImageInfo(String message)
        {
            if (__initialized && EnablePersonImageLogging)
            {
                Log(message, EntryTypePersonImage, false);
            }
        }
        #endregion

        #region private methods
        static String GetCallerMethod()
        {
            return GetCallerMethod(String.Empty);
        }

        /// <summary>
        /// Walks the stack from the innermost frame outward and returns the first method whose
        /// declaring type name matches neither bypassClassName nor LogUtilities, formatted as
        /// "Type.Method()". Returns an empty string when every frame is skipped. Only the simple
        /// type name is compared, so a class named LogUtilities in another namespace is skipped
        /// too.
        /// </summary>
        public static String GetCallerMethod(string bypassClassName)
        {
            String retVal = String.Empty;

            StackTrace st = new StackTrace();
            for (int i = 0; i < st.FrameCount; i++)
            {
                StackFrame frame = st.GetFrame(i);
                System.Reflection.MethodBase method = frame.GetMethod();

                if ( method.DeclaringType.Name != bypassClassName && 
                     method.DeclaringType.Name != "LogUtilities")
                {
                    retVal = String.Format(CallerMethodFormat, method.DeclaringType.Name, method.Name);
                    break;
                }
            }

            return retVal;
        }

        static readonly String CallerMethodFormat = "{0}.{1}()";
        static readonly String MethodInfoFormat = "{0}: {1}";

        static void LogLoggerError(String message)
        {
            if (__initialized && EnableErrorLogging)
            {
                // logNow bypasses the queue and writes synchronously, so these messages reach the
                // file even when the writer thread is not running.
                Log(message, EntryTypeError, true);
            }
        }

        static void LogLoggerInfo(String message)
        {
            if (__initialized && EnableInfoLogging)
            {
                Log(message, EntryTypeInfo, true);
            }
        }

        static readonly String LogEntryMessageFormat = "[{0}]: [{1}]: {2}";

        static readonly String EnableErrorLoggingKey = "Logging.EnableErrorLogging";
        static readonly String EnableCheckPointLoggingKey = "Logging.EnableCheckPointLogging";
        static readonly String EnableInfoLoggingKey = "Logging.EnableInfoLogging";
        static readonly String EnablePersonImageLoggingKey = "Logging.EnablePersonImageLogging";

        static readonly String EntryTypeError = "Error";
        static readonly String EntryTypeCheckPoint = "CheckPoint";
        static readonly String EntryTypeInfo = "Info";
        static readonly String EntryTypePersonImage = "PersonImageInfo";

        static void Log(String message, String type, Boolean logNow)
        {
            // The timestamp is taken at the call, not when the writer thread writes the entry, so
            // queued entries keep their call time.
            DateTime dateTime = (Settings.DateTimeKind == DateTimeKind.Local) ? DateTime.Now : DateTime.UtcNow;

            LogEntry logEntry = new LogEntry
            {
                DateTime = dateTime,
                Message = message,
                Type = type
            };

            if (logNow)
            {
                LogInternal(logEntry);
            }
            else
            {
                EnqueueLogEntry(logEntry);
            }
        }

        class LogEntry
        {
            public DateTime DateTime { get; set; }
            public String Message { get; set; }
            public String Type { get; set; }
        }

        static readonly String TraceCategory = "LogTrace";

        static void EnqueueLogEntry(LogEntry logEntry)
        {
            lock (__logQueueLock)
            {
                __logEntries.Enqueue(logEntry);
                // Wakes the writer thread from its wait in DequeueLogEntries.
                Monitor.PulseAll(__logQueueLock);
            }
        }

        public const String ErrorMessageFormat = "Error location: {0}\r\n\r\nError message: {1}\r\n\r\nStack trace: {2}";

        /// <summary>
        /// __logWriterLock serializes file writes between the writer thread and synchronous logger
        /// messages. __logQueueLock guards the queue and is the monitor the writer waits on.
        /// </summary>
        static Object __logWriterLock = new Object();
        static Object __logQueueLock = new Object();

        static StreamWriter __logWriter = null;

        static Thread __logWriterThread = null;

        static Boolean __initialized = false;
        static Boolean __disposed = false;

        static readonly Double TimeToDeleteLogs = 72; // Hours
        #endregion
        #region queue/dequeue log entries
        static Queue<LogEntry> __logEntries = new Queue<LogEntry>();

        /// <summary>
        /// Blocks while the queue is empty and Dispose has not run, then takes every queued entry
        /// at once. An empty result means the logger was disposed with nothing left, which
        /// WriteLogs treats as the signal to stop.
        /// </summary>
        static LogEntry[] DequeueLogEntries()
        {
            List<LogEntry> entries = new List<LogEntry>();

            lock (__logQueueLock)
            {
                if (__logEntries.Count == 0 && !__disposed)
                {
                    Monitor.Wait(__logQueueLock);
                }

                while (__logEntries.Count > 0)
                {
                    LogEntry logEntry = __logEntries.Dequeue();
                    entries.Add(logEntry);
                }
            }

            return entries.ToArray();
        }

        static void LogInternal(LogEntry logEntry)
        {
            LogInternal(new LogEntry[] { logEntry });
        }

        static void LogInternal(LogEntry[] logEntries)
        {
            lock (__logWriterLock)
            {
                foreach (LogEntry logEntry in logEntries)
                {
                    // Each line holds the entry time, type and message, as "[time]: [Error]:
                    // message", with the time in DateTime's default ToString form for the current
                    // culture.
                    String logEntryInfo = String.Format(LogEntryMessageFormat, logEntry.DateTime.ToString(), logEntry.Type, logEntry.Message);

                    __logWriter.WriteLine(logEntryInfo);

                    if (EnableLogTracing)
                    {
                        Trace.WriteLine(logEntryInfo, TraceCategory);
                    }
                }

                // One Flush per batch, after all its lines have been written.
                __logWriter.Flush();
            }
        }
        #endregion

        static LogSettings __settings;
        /// <summary>
        /// Falls back to the default settings if read before Initialize assigns any.
        /// </summary>
        static LogSettings Settings
        {
            get
            {
                if (__settings == null)
                {
                    __settings = LogSettings.DefaultLogSettings;
                }

                return __settings;
            }
        }

        /// <summary>
        /// Loops until DequeueLogEntries returns an empty batch, which happens only after Dispose.
        /// </summary>
        static void WriteLogs()
        {
            LogLoggerInfo("LogUtilities::WriteLogs: Log writer thread started");

            while (true)
            {
                LogEntry[] logEntries = DequeueLogEntries();

                if (logEntries == null || logEntries.Length <= 0)
                {
                    break;
                }

                LogInternal(logEntries);
            }

            LogLoggerInfo("LogUtilities::WriteLogs: Log writer thread is about to exit");
        }

        static void CleanUpOldLogs()
        {
            // Deletion runs on a pool thread, so Initialize returns without waiting for the
            // directory scan.
            Priberex.Threading.ThreadPoolEx.QueueItem(CleanUpOldLogsImpl);
        }

        static void CleanUpOldLogsImpl()
        {
            String directoryPath = Settings.LogFileInfo.DirectoryName;
            DateTime currentDateTime = DateTime.Now;

            // Any exception, such as one from deleting a file in use, ends the scan and is
            // discarded, so the remaining files are left for a later Initialize.
            try
            {
                if (!String.IsNullOrEmpty(directoryPath) && Directory.Exists(directoryPath))
                {
                    // Every file in the log file's directory is considered, not only files written
                    // by this logger.
                    String[] filePaths = Directory.GetFiles(directoryPath);

                    foreach (String filePath in filePaths)
                    {
                        DateTime lastWriteTime = File.GetLastWriteTime(filePath);
                        TimeSpan timeDifference = currentDateTime.Subtract(lastWriteTime);

                        // Strictly more than 72 hours: a file last written 73 hours before the
                        // scan is deleted, while one written exactly 72 hours before is kept. Both
                        // times are local.
                        if (timeDifference.TotalHours > TimeToDeleteLogs)
                        {
                            LogCheckPoint(String.Format("LogUtilities::CleanUpOldLogs: Deleting old ({0}) log file: {1}", lastWriteTime, filePath));
                            File.Delete(filePath);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
