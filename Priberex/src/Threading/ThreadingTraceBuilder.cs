/*
 * Builds named traces, each a string-to-string dictionary. A new builder copies the entries of the
 * current activity's trace, if there is one. Add sets or overwrites keys, and Complete hands back
 * a clone, so later Adds never reach a trace already returned.
 */
using System;
using System.Collections.Generic;

namespace Priberex.Threading
{
    public sealed class ThreadingTraceBuilder
    {
        private sealed class ThreadingTrace : Dictionary<String, String>, IThreadingTrace
        {
            public ThreadingTrace(String name, IThreadingTrace init)
            {
                Name = name;

                if (init != null)
                {
                    foreach (var kvp in init)
                    {
                        // Copies each entry from init into this dictionary; init itself is not
                        // kept.
                        this[kvp.Key] = kvp.Value;
                    }
                }
            }

            public String Name { get; private set; }

            public IThreadingTrace Clone()
            {
                return new ThreadingTrace(Name, this);
            }
        }

        /// <summary>
        /// Shared trace with an empty name and no entries, used wherever a caller gives no trace.
        /// </summary>
        public static readonly IThreadingTrace Empty = new ThreadingTrace(String.Empty, null);

        /// <summary>
        /// A snapshot of the current activity's trace under a new name, with nothing added.
        /// </summary>
        public static IThreadingTrace Complete(String name)
        {
            return new ThreadingTraceBuilder(name).Complete();
        }

        private readonly ThreadingTrace _trace;

        public ThreadingTraceBuilder(String name)
            : this(name, CurrentTrace)
        {
        }

        static IThreadingTrace CurrentTrace
        {
            get
            {
                // With no current activity the builder starts with no entries.
                if (ThreadingComponent.CurrentActivity != null)
                {
                    return ThreadingComponent.CurrentActivity.Trace;
                }

                return null;
            }
        }

        private ThreadingTraceBuilder(String name, IThreadingTrace init)
        {
            _trace = new ThreadingTrace(name, init);
        }

        public void Add(String key, String value)
        {
            _trace[key] = value;
        }

        public IThreadingTrace Complete()
        {
            return _trace.Clone();
        }
    }
}
