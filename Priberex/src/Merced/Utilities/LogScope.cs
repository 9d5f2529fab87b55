/*
 * Writes a pair of info lines around a block of code as an IDisposable. The constructor logs
 * "name: Begin" and starts a stopwatch. Dispose logs "name: End", followed by the elapsed
 * milliseconds and any additional info. The static Create methods return null when info logging is
 * off, so no scope object is built at all. The two derived classes take the scope name from the
 * calling method found on the stack instead of from an argument.
 */
using System;
using System.Diagnostics;

namespace Priberex.Merced.Utilities
{
    public class LogScope : IDisposable
    {
        static readonly Boolean EnableTimingDefault = true;
        static readonly String MethodEnteringSuffix = "Begin";
        static readonly String MethodLeavingSuffix = "End";
        static readonly String ScopeInfoFormat = "{0}: {1}";
        static readonly String DurationFormat = " [{0} ms]";
        static readonly String AdditionalInfoFormat = " [{0}]";

        /// <summary>
        /// Guards Dispose so that a second call writes no second End line.
        /// </summary>
        Boolean _isDisposed = false;
        Stopwatch _stopwatch = new Stopwatch();
        Boolean _enableTiming = true; // default value
        String _scopeName = String.Empty;
        String _additionalInfo = String.Empty;

        public LogScope(String scopeName) : this(scopeName, String.Empty, EnableTimingDefault)
        {
        }

        public LogScope(String scopeName, String additionalInfo) : this(scopeName, additionalInfo, EnableTimingDefault)
        {
        }

        public LogScope(String scopeName, String additionalInfo, Boolean enableTiming)
        {
            _scopeName = scopeName;
            _enableTiming = enableTiming;
            _additionalInfo = additionalInfo;
            // Begin is written during construction, so the stopwatch covers the time from here
            // until the first Dispose.
            LogScopeEntering();
        }

        public void Dispose()
        {
            if (!_isDisposed)
            {
                _isDisposed = true;
                LogScopeLeaving();
            }
        }

        /// <summary>
        /// Returns null when info logging is off. A using statement accepts a null resource, but
        /// callers that dereference the result must check for null.
        /// </summary>
        public static LogScope Create(String scopeName)
        {
            if (!LogUtilities.EnableInfoLogging)
            {
                return null;
            }
            else
            {
                return new LogScope(scopeName);
            }
        }

        public static LogScope Create(String scopeName, String additionalInfo)
        {
            if (!LogUtilities.EnableInfoLogging)
            {
                return null;
            }
            else
            {
                return new LogScope(scopeName, additionalInfo);
            }
        }

        public static LogScope Create(String scopeName, String additionalInfo, Boolean enableTiming)
        {
            if (!LogUtilities.EnableInfoLogging)
            {
                return null;
            }
            else
            {
                return new LogScope(scopeName, additionalInfo, enableTiming);
            }
        }

        void LogScopeEntering()
        {
            // The flag is read again here and in LogScopeLeaving. A scope made directly with new
            // while logging is off writes nothing, and a flag change between Begin and End can
            // leave an unpaired line.
            if (!LogUtilities.EnableInfoLogging)
            {
                return;
            }

            if (_enableTiming)
            {
                _stopwatch.Start();
            }

            LogScopeInfo(MethodEnteringSuffix);
        }

        void LogScopeLeaving()
        {
            if (!LogUtilities.EnableInfoLogging)
            {
                return;
            }

            String timeString = String.Empty;
            String additionalInfo = String.Empty;

            if (_enableTiming)
            {
                _stopwatch.Stop();
                // Example: scope "Load", 12 ms elapsed and additional info "id=3" give "Load: End
                // [12 ms] [id=3]"; the additional info never appears on the Begin line.
                timeString = String.Format(DurationFormat, _stopwatch.ElapsedMilliseconds);
            }

            // Null or empty additional info adds nothing to the End line.
            if (!String.IsNullOrEmpty(_additionalInfo))
            {
                additionalInfo = String.Format(AdditionalInfoFormat, _additionalInfo);
            }

            LogScopeInfo(MethodLeavingSuffix + timeString + additionalInfo);
        }

        void LogScopeInfo(String info)
        {
            String info2 = String.Format(ScopeInfoFormat, _scopeName, info);

            // Goes through LogInfo, which drops the line unless logging is initialized and info
            // logging is on.
            LogUtilities.LogInfo(info2);
        }
    }

    /// <summary>
    /// Passes its own class name to GetCallerMethod so the frames of this constructor and of Create
    /// are skipped. The scope is then named after the method that created it, as "Type.Method()".
    /// </summary>
    public class LogMethodInfoScope : LogScope
    {
        public LogMethodInfoScope()
            : base(LogUtilities.GetCallerMethod("LogMethodInfoScope"))
        {
        }

        public LogMethodInfoScope(String additionalInfo)
            : base(LogUtilities.GetCallerMethod("LogMethodInfoScope"), additionalInfo)
        {
        }

        public new static LogMethodInfoScope Create()
        {
            if (!LogUtilities.EnableInfoLogging)
            {
                return null;
            }
            else
            {
                return new LogMethodInfoScope();
            }
        }

        public new static LogMethodInfoScope Create(String additionalInfo)
        {
            if (!LogUtilities.EnableInfoLogging)
            {
                return null;
            }
            else
            {
                return new LogMethodInfoScope(additionalInfo);
            }
        }
    }

    public class LogMethodCheckPointScope : LogScope
    {
        public LogMethodCheckPointScope()
            : base(LogUtilities.GetCallerMethod("LogMethodCheckPointScope"))
        {
        }

        public LogMethodCheckPointScope(String additionalInfo)
            : base(LogUtilities.GetCallerMethod("LogMethodCheckPointScope"), additionalInfo)
        {
        }

        public new static LogMethodCheckPointScope Create()
        {
            // Returns an instance when either info or checkpoint logging is on. The Begin and End
            // lines are still written through LogInfo, so with only checkpoint logging on, the
            // scope writes nothing.
            if (!LogUtilities.EnableInfoLogging && !LogUtilities.EnableCheckPointLogging)
            {
                return null;
            }
            else
            {
                return new LogMethodCheckPointScope();
            }
        }

        public new static LogMethodCheckPointScope Create(String additionalInfo)
        {
            if (!LogUtilities.EnableInfoLogging && !LogUtilities.EnableCheckPointLogging)
            {
                return null;
            }
            else
            {
                return new LogMethodCheckPointScope(additionalInfo);
            }
        }
    }
}
