/*
 * Keeps one lazily created Scheduler per priority in a static array and forwards every queue call
 * to the matching one. The Normal, High and Low schedulers get 4, 2 and 1 threads, all at normal
 * thread priority in the MTA and named after their priority. Slots are filled with CompareExchange
 * and cleared with Exchange, so a queue call after Dispose builds a fresh scheduler.
 */
using System;
using System.Threading;

namespace Priberex.Threading
{
    /// <summary>
    /// INTERIM IMPLEMENTATION: INSTEAD OF THREAD POOL, WE'RE USING SCHEDULER!!!
    /// </summary>
    public static class ThreadPoolEx
    {
        private enum Priority
        {
            Normal,
            High,
            Low,
            /// <summary>
            /// Kept last so its value equals the number of real priorities, which sizes the
            /// scheduler array.
            /// </summary>
            Length,
        };

        private static readonly Scheduler[] __schedulers = new Scheduler[(int)Priority.Length];

        /// <summary>
        /// Indexed by the enum's numeric values, so the entries must stay in Normal, High, Low
        /// order.
        /// </summary>
        private static readonly int[] ThreadCount = new[]
        {
            4,
            2,
            1,
        };

        private const int NormalThreadCount = 4;
        private const int HighThreadCount = 2;
        private const int LowThreadCount = 1;

        /// <summary>
        /// Lazy-initializes a specific scheduler.
        /// </summary>
        ///
        /// <param name="priority">
        /// Indentifies a scheduler.
        /// </param>
        ///
        /// <returns>
        /// Scheduler.
        /// </returns>
        private static Scheduler EnsureScheduler(Priority priority)
        {
            // This check is not locked. Two racing callers can each build a scheduler, and the
            // loser of the exchange disposes the one it built.
            if (__schedulers[(int)priority] == null)
            {
                // The priority is formatted by name, giving for example "ThreadPoolEx#High".
                Scheduler newScheduler = new Scheduler(ThreadCount[(int)priority], ThreadPriority.Normal, 0, ApartmentState.MTA,
                    string.Format("ThreadPoolEx#{0}", priority));

                Scheduler currentScheduler = Interlocked.CompareExchange(
                    ref __schedulers[(int)priority],
                    newScheduler, null);

                if (currentScheduler != null)
                    newScheduler.Dispose();
            }

            // Reads the slot again rather than returning newScheduler, so a caller that lost the
            // exchange gets the winner's scheduler.
            return __schedulers[(int)priority];
        }

        /// <summary>
        /// Disposes a specific scheduler if it has been created.
        /// </summary>
        ///
        /// <param name="priority">
        /// Priority of the scheduler.
        /// </param>
        private static void DisposeScheduler(Priority priority)
        {
            // Exchange takes the scheduler out atomically, so two concurrent calls cannot both
            // dispose the same instance, and the next queue call for this priority creates a new
            // one.
            Scheduler oldScheduler = Interlocked.Exchange(
                ref __schedulers[(int)priority],
                null);

            if (oldScheduler != null)
                oldScheduler.Dispose();
        }

        public static void QueueItem(Action action)
        {
            EnsureScheduler(Priority.Normal).Enqueue(action);
        }

        /// <summary>
        /// The overloads that take a trace and timeout pass null and false for the other Enqueue
        /// arguments.
        /// </summary>
        public static void QueueItem(Action action, IThreadingTrace trace, TimeSpan timeout)
        {
            EnsureScheduler(Priority.Normal).Enqueue(action, null, false, trace, timeout);
        }

        public static void QueueItem<T>(Action<T> action, T state)
        {
            EnsureScheduler(Priority.Normal).Enqueue(action, state);
        }

        public static void QueueItem<T>(Action<T> action, T state, IThreadingTrace trace, TimeSpan timeout)
        {
            EnsureScheduler(Priority.Normal).Enqueue(action, state, null, false, trace, timeout);
        }

        public static void QueueHighPriorityItem(Action action)
        {
            EnsureScheduler(Priority.High).Enqueue(action);
        }

        public static void QueueHighPriorityItem(Action action, IThreadingTrace trace, TimeSpan timeout)
        {
            EnsureScheduler(Priority.High).Enqueue(action, null, false, trace, timeout);
        }

        public static void QueueHighPriorityItem<T>(Action<T> action, T state)
        {
            EnsureScheduler(Priority.High).Enqueue(action, state);
        }

        public static void QueueHighPriorityItem<T>(Action<T> action, T state, IThreadingTrace trace, TimeSpan timeout)
        {
            EnsureScheduler(Priority.High).Enqueue(action, state, null, false, trace, timeout);
        }

        public static void QueueLowPriorityItem(Action action)
        {
            EnsureScheduler(Priority.Low).Enqueue(action);
        }

        public static void QueueLowPriorityItem(Action action, IThreadingTrace trace, TimeSpan timeout)
        {
            EnsureScheduler(Priority.Low).Enqueue(action, null, false, trace, timeout);
        }

        public static void QueueLowPriorityItem<T>(Action<T> action, T state)
        {
            EnsureScheduler(Priority.Low).Enqueue(action, state);
        }

        public static void QueueLowPriorityItem<T>(Action<T> action, T state, IThreadingTrace trace, TimeSpan timeout)
        {
            EnsureScheduler(Priority.Low).Enqueue(action, state, null, false, trace, timeout);
        }

        /// <summary>
        /// Executes a certain action through the ThreadPool, and waits until it is done.
        /// </summary>
        /// <param name="theAction"></param>
        public static void ExecuteSynchronouslyOnNormalPriorityQueueThread(System.Action theAction)
        {
            // The event is disposed only after WaitOne returns, which comes after the action's
            // Set.
            using (AutoResetEvent mon = new AutoResetEvent(false))
            {
                System.Action action = () =>
                                       {
                                           try
                                           {
                                               theAction();
                                           }
                                           finally
                                           {
                                               // Set is in a finally block so the caller is
                                               // released even when theAction throws; that
                                               // exception is not rethrown to the caller by this
                                               // method.
                                               mon.Set();
                                           }
                                       };
                ThreadPoolEx.QueueItem(action);

                // Blocks the calling thread until the action has run on one of the normal-priority
                // scheduler threads.
                mon.WaitOne();
            }
        }

        /// <summary>
        /// Disposes the schedulers in Normal, High, Low order; a priority that was never used has
        /// nothing to dispose.
        /// </summary>
        public static void Dispose()
        {
            DisposeScheduler(Priority.Normal);
            DisposeScheduler(Priority.High);
            DisposeScheduler(Priority.Low);
        }
    }
}
