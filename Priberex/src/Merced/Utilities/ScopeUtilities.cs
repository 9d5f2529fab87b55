using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace Priberex.Merced.Utilities
{
    /// <summary>
    /// A class that wraps the construction and destruction of a <see cref="Stopwatch"/>.
    /// When the scope is entered, this will start the stopwatch.
    /// When the scope terminates, this will stop the stopwatch.
    /// The elapsed milliseconds used by the stopwatch will be logged as an information level method.
    /// </summary>
    public class StopwatchScope : IDisposable
    {
        /// <summary>
        /// With the default threshold, scopes faster than 150 ms log nothing on exit.
        /// </summary>
        private const int DefaultMinimumMillisecondsToLog = 150;
        private const bool DefaultLogEnterScope = false;

        private bool _isDisposed;
        private readonly int _minMillisecondsToLog;
        private readonly bool _logEnterScope;

        /// <summary>
        /// Constructs a new <see cref="StopwatchScope"/>
        /// </summary>
        public StopwatchScope()
            : this(String.Empty)
        {
        }

        public StopwatchScope(bool logEnterScope)
            : this(String.Empty, logEnterScope)
        {
        }

        /// <summary>
        /// Constructs a new <see cref="StopwatchScope"/>
        /// </summary>
        /// <param name="scopeName">
        /// The name of the scope. This will be output when the scope is entered
        /// and when the scope is left
        /// </param>
        public StopwatchScope(string scopeName)
            : this(scopeName, DefaultMinimumMillisecondsToLog, DefaultLogEnterScope)
        {
        }

        /// <summary>
        /// Constructs a new <see cref="StopwatchScope"/>
        /// </summary>
        /// <param name="scopeName">
        /// The name of the scope. This will be output when the scope is entered (if logEnterScope is true)
        /// and when the scope is left
        /// </param>
        /// <param name="logEnterScope">
        /// True to log when the scope is entered
        /// </param>
        public StopwatchScope(string scopeName, bool logEnterScope)
            : this(scopeName, DefaultMinimumMillisecondsToLog, logEnterScope)
        {
        }

        private Stopwatch _stopwatch = new Stopwatch();
        private string _scopeName = String.Empty;

        /// <summary>
        /// Constructs a new <see cref="StopwatchScope"/>
        /// </summary>
        /// <param name="scopeName">
        /// The name of the scope. This will be output when the scope is entered (if logEnterScope is true) 
        /// and when the scope is left 
        /// </param>
        /// <param name="minMillisecondsToLog">
        /// This scope will not output anything if the time spent in the scope is less than this value in milliseconds
        /// </param>
        /// <param name="logEnterScope">
        /// True to log when the scope is entered
        /// </param>
        public StopwatchScope(string scopeName, int minMillisecondsToLog, bool logEnterScope)
        {
            _scopeName = scopeName;
            _logEnterScope = logEnterScope;
            _minMillisecondsToLog = minMillisecondsToLog;
            StopwatchScopeEntering();
        }

        /// <summary>
        /// Terminates the scope and stops the stopwatch
        /// </summary>
        public void Dispose()
        {
            // Only the first Dispose logs; later calls do nothing.
            if (!_isDisposed)
            {
                _isDisposed = true;
                StopwatchScopeLeaving();
            }
        }

        /// <summary>
        /// A factory method to create a new instance of <see cref="StopwatchScope"/>
        /// </summary>
        /// <returns>
        /// A new instance of the <see cref="StopwatchScope"/> object
        /// </returns>
        public static StopwatchScope Create()
        {
            return new StopwatchScope();
        }

        /// <summary>
        /// A factory method to create a new instance of <see cref="StopwatchScope"/>
        /// </summary>
        /// <param name="scopeName">
        /// The name of the scope. This will be output when the scope is entered 
        /// and when the scope is left 
        /// </param>
        /// <returns>
        /// A new instance of the <see cref="StopwatchScope"/> object
        /// </returns>
        public static StopwatchScope Create(string scopeName)
        {
            return new StopwatchScope(scopeName);
        }

        /// <summary>
        /// On entering the scope, this method starts the stopwatch
        /// </summary>
        private void StopwatchScopeEntering()
        {
            if (_logEnterScope)
            {
                if (!String.IsNullOrEmpty(_scopeName))
                {
                    Trace.WriteLine(String.Format("Action '{0}' started...", _scopeName));
                }
                else
                {
                    Trace.WriteLine(String.Format("Action started..."));
                }
            }
            _stopwatch.Start();
        }

        /// <summary>
        /// On leaving the scope, this method stops the stopwatch and logs the
        /// elapsed milliseconds as an information method.
        /// </summary>
        private void StopwatchScopeLeaving()
        {
            _stopwatch.Stop();
            // When entry is logged, exit is always logged too, whatever the elapsed time, so each
            // "started" line is paired with an "executed" line.
            if (_logEnterScope ||
                _stopwatch.ElapsedMilliseconds >= _minMillisecondsToLog)
            {
                if (!String.IsNullOrEmpty(_scopeName))
                {
                    Trace.WriteLine(String.Format("Action '{0}' executed in {1} ms", _scopeName, _stopwatch.ElapsedMilliseconds));
                }
                else
                {
                    Trace.WriteLine(String.Format("Action executed in {0} ms", _stopwatch.ElapsedMilliseconds));
                }
            }
        }
    }

    /// <summary>
    /// A class that wraps the construction and destruction of a <see cref="Stopwatch"/>.
    /// When the scope is entered, this will start the stopwatch.
    /// When the scope terminates, this will stop the stopwatch.
    /// The elapsed milliseconds used by the stopwatch will be logged as an information level method.
    /// This class specifically logs timings on entry and the output has 'Indexing:IO:' prepended to the scope name.
    /// </summary>
    public class IndexingIoStopwatchScope : StopwatchScope
    {
        /// <summary>
        /// Indexing I/O scopes log on entry and on exit every time, because logEnterScope is true;
        /// the 10 ms threshold is never consulted.
        /// </summary>
        private const int MinMsToLogForIndexingIo = 10;

        /// <summary>
        /// Constructs a new <see cref="StopwatchScope"/>
        /// </summary>
        /// <param name="scopeName">
        /// The name of the scope. This will be output when the scope is entered and when the scope is left 
        /// The string 'Indexing:IO:' will be prepended to the specified value.
        /// </param>
        public IndexingIoStopwatchScope(string scopeName)
            : base("Indexing:IO:" + scopeName, MinMsToLogForIndexingIo, true)
        {
        }

    }

    /// <summary>
    /// Create returns null for a null object, so callers can write using (ComObjectScope.Create(x))
    /// without a null check, since using skips a null resource.
    /// </summary>
    public class ComObjectScope : IDisposable
    {
        private object _comObject;

        public ComObjectScope(object comObject)
        {
            _comObject = comObject;
        }

        public void Dispose()
        {
            if (_comObject != null)
            {
                // Releases one reference count per Dispose; a second Dispose does nothing because
                // the field has been cleared.
                ComUtilities.ReleaseComObject(_comObject);
                _comObject = null;
            }
        }

        public static ComObjectScope Create(object comObject)
        {
            if (comObject == null)
            {
                return null;
            }
            return new ComObjectScope(comObject);
        }

    }


    /// <summary>
    /// Unlike the non-generic scope, a finalizer also releases the object if Dispose is never
    /// called, and Object throws once the scope is disposed.
    /// </summary>
    public class ComObjectScope<T> : IDisposable where T : class
    {
        private volatile bool _isDisposed;

        public ComObjectScope(T comObject)
        {
            _object = comObject;
        }

        private T _object = default(T);

        public T Object
        {
            get
            {
                if (_isDisposed)
                {
                    throw new ObjectDisposedException(this.GetType().Name);
                }
                return _object;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }

        public static ComObjectScope<T> Create(T comObject)
        {
            if (comObject == null)
            {
                return null;
            }
            return new ComObjectScope<T>(comObject);
        }

        protected void Dispose(bool isDisposing)
        {
            if(!_isDisposed)
            {
                _isDisposed = true;
                if(isDisposing)
                {
                    // The finalizer path skips this; releasing the COM object from the finalizer
                    // thread may happen after its apartment has gone away.
                    GC.SuppressFinalize(this);
                }

                if(_object != null)
                {
                    ComUtilities.ReleaseComObject(_object);
                    _object = default(T);
                }
            }
        }
        ~ComObjectScope()
        {
            Dispose(false);
        }
    }
}
