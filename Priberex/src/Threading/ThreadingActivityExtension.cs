using System.Diagnostics;
using System.Threading;

namespace Priberex.Threading
{
    public static class ThreadingActivityExtension
    {
        private static readonly object __guard = new object();

        /// <summary>
        /// Returns null when called on the activity's own thread, or when its thread cannot be
        /// suspended or resumed, because ThreadStateException is swallowed, or when the runtime
        /// cannot take another thread's stack (Mono's StackTrace(Thread) is not implemented).
        /// </summary>
        public static StackTrace CaptureStackTrace(this IThreadingActivity activity, bool needFileInfo)
        {
            StackTrace stackTrace = null;

            try
            {
                if (Thread.CurrentThread.ManagedThreadId != activity.Thread.ManagedThreadId)
                {
                    // The static lock allows only one suspension at a time across all activities.
                    lock (__guard)
                    {
                        activity.Thread.Suspend();

                        try
                        {
                            stackTrace = new StackTrace(activity.Thread, needFileInfo);
                        }
                        finally
                        {
                            // Resume runs in finally so the target thread is never left suspended
                            // if StackTrace throws.
                            activity.Thread.Resume();
                        }
                    }
                }
            }
            catch (ThreadStateException)
            {
            }
            catch (System.NotImplementedException)
            {
            }

            return stackTrace;
        }
    }
}
