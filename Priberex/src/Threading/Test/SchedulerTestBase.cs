/*
 * A test helper that records how a scheduler drives one piece of work. Run sleeps, counts a run
 * and can mark the work as completing. The next OnIdle after that marks it complete and wakes the
 * waiter. WaitAndGetElapsedMilliseconds blocks until then and returns the time since the helper
 * was created.
 */
using System;
using System.Diagnostics;
using System.Threading;
using Xunit;

namespace Priberex.Threading.Test
{
    public abstract class SchedulerTestBase
    {
        protected SchedulerTestBase()
        {
        }

        protected class Test : IDisposable
        {
            public void Dispose()
            {
                lock (_guard)
                    _disposeCount++;
            }

            public int RunCount { get { return _runCount; } }
            public int DisposeCount { get { return _disposeCount; } }

            public void OnIdle(object source, EventArgs args)
            {
                lock (_guard)
                {
                    // An idle event that comes before any completing run is ignored, so completion
                    // is never signalled early.
                    if (_completing)
                    {
                        _complete = true;
                        Monitor.Pulse(_guard);
                    }
                }
            }

            public void Run(int milliseconds, bool completing)
            {
                // Sleeping outside the lock keeps a slow run from blocking OnIdle or the waiter.
                Thread.Sleep(milliseconds);
                lock (_guard)
                {
                    _runCount++;
                    if (completing)
                        _completing = true;
                }
            }

            public long WaitAndGetElapsedMilliseconds()
            {
                long elapsedMilliseconds;
                lock (_guard)
                {
                    if (!_complete)
                        Monitor.Wait(_guard);
                    _stopwatch.Stop();
                    elapsedMilliseconds = _stopwatch.ElapsedMilliseconds;
                }
                return elapsedMilliseconds;
            }

            private readonly object _guard = new object();
            /// <summary>
            /// Started at construction, so the elapsed time covers every run and the final idle
            /// event.
            /// </summary>
            private readonly Stopwatch _stopwatch = Stopwatch.StartNew();
            private bool _completing;
            private bool _complete;
            private int _runCount;
            private int _disposeCount;
        }
    }
}
