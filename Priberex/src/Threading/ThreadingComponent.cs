using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Priberex.Threading
{
    /// <summary>
    /// Base of the components that run work on threads of their own (Scheduler, Pipeline,
    /// Pipeline2, PeriodicTimer). Keeps the registry of live components, so their running
    /// activities can be listed for error reports, the activity that runs on the current thread,
    /// and the one handler that every component's unhandled exceptions go to.
    /// </summary>
    public abstract class ThreadingComponent
    {
        private static readonly object __guard = new object();
        private static readonly List<ThreadingComponent> __components = new List<ThreadingComponent>();
        private static Action<Exception> __exceptionHandler;

        [ThreadStatic]
        private static Stack<IThreadingActivity> __activities;

        protected static readonly IEnumerable<IThreadingActivity> EmptyActivities = new IThreadingActivity[0];

        /// <summary>
        /// The activities this component is running now; none unless a component says otherwise.
        /// </summary>
        protected virtual IEnumerable<IThreadingActivity> RunningActivities
        {
            get { return EmptyActivities; }
        }

        /// <summary>
        /// The running activities of every registered component.
        /// </summary>
        public static IEnumerable<IThreadingActivity> AllRunningActivities
        {
            get
            {
                ThreadingComponent[] components;
                lock (__guard)
                    components = __components.ToArray();

                return components.SelectMany(c => c.RunningActivities).ToArray();
            }
        }

        /// <summary>
        /// The innermost activity entered on this thread, or null outside any.
        /// </summary>
        public static IThreadingActivity CurrentActivity
        {
            get
            {
                var activities = __activities;
                return activities != null && activities.Count != 0 ? activities.Peek() : null;
            }
        }

        public static void SetExceptionHandler(Action<Exception> handler)
        {
            __exceptionHandler = handler;
        }

        protected static void Register(ThreadingComponent component)
        {
            lock (__guard)
                __components.Add(component);
        }

        protected static void Unregister(ThreadingComponent component)
        {
            lock (__guard)
                __components.Remove(component);
        }

        protected static void EnterActivity(IThreadingActivity activity)
        {
            if (__activities == null)
                __activities = new Stack<IThreadingActivity>();
            __activities.Push(activity);
        }

        protected static void LeaveActivity(IThreadingActivity activity)
        {
            var activities = __activities;
            if (activities != null && activities.Count != 0 && activities.Peek() == activity)
                activities.Pop();
        }

        /// <summary>
        /// Hands an exception that escaped a component's work to the handler set with
        /// SetExceptionHandler, or traces it when none is set. Never throws.
        /// </summary>
        public static void HandleException(Exception exception)
        {
            var handler = __exceptionHandler;
            try
            {
                if (handler != null)
                {
                    handler(exception);
                    return;
                }
            }
            catch (Exception e)
            {
                exception = e;
            }

            Trace.TraceError("Unhandled exception in a threading component: {0}", exception);
        }
    }
}
