/*
 * Batches items issued from any thread and passes them to a handler on one dedicated worker
 * thread. Issue enqueues under _guard and pulses the worker. The worker hands over a batch once
 * the threshold count is queued, after a timeout with no pulse, or on every pass while a Flush is
 * pending; Flush blocks until the queue is drained. Both sides keep smoothed per-item rates in
 * Stopwatch ticks, and when handling is slower than issuing, Issue makes its caller wait on
 * _lagGuard for the estimated lag. Dispose discards queued items, joins the worker and releases
 * callers held in that wait.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Linq;

namespace Priberex.Threading
{
    public class Pipeline<T> : ThreadingComponent, IDisposable
    {
        private const double DecelerationRatio = 0.2d;
        private const double AccelerationRatio = 0.8d;
        private const double DefaultInitialRateMilliseconds = 50d;

        private const string DefaultName = "Pipeline";

        private readonly Thread _thread;
        private readonly Action<IEnumerable<T>> _handler;
        private readonly int _handleThresholdCount;
        private readonly int _handleTimeoutMilliseconds;
        private readonly Queue<T> _waiting;
        private readonly string _name;

        private State _state;
        private DateTime _runStarted;
        private long _issueRateTicks;
        private long _handleRateTicks;

        public Pipeline(Action<IEnumerable<T>> handler,
            int handleThresholdCount, int handleTimeoutMilliseconds)
            : this(handler, handleThresholdCount, handleTimeoutMilliseconds, DefaultInitialRateMilliseconds)
        {
        }

        public Pipeline(Action<IEnumerable<T>> handler,
            int handleThresholdCount, int handleTimeoutMilliseconds, double initialRateMilliseconds)
            : this(handler, handleThresholdCount, handleTimeoutMilliseconds, initialRateMilliseconds, ThreadPriority.Normal)
        {
        }

        public Pipeline(Action<IEnumerable<T>> handler,
            int handleThresholdCount, int handleTimeoutMilliseconds, double initialRateMilliseconds,
            ThreadPriority threadPriority)
            : this(handler, handleThresholdCount, handleTimeoutMilliseconds, initialRateMilliseconds, threadPriority, 0)
        {
        }

        public Pipeline(Action<IEnumerable<T>> handler,
            int handleThresholdCount, int handleTimeoutMilliseconds, double initialRateMilliseconds,
            ThreadPriority threadPriority, int maximumStackSizeBytes)
            : this(handler, handleThresholdCount, handleTimeoutMilliseconds, initialRateMilliseconds, threadPriority, maximumStackSizeBytes, ApartmentState.Unknown)
        {
        }

        public Pipeline(Action<IEnumerable<T>> handler,
            int handleThresholdCount, int handleTimeoutMilliseconds, double initialRateMilliseconds,
            ThreadPriority threadPriority, int maximumStackSizeBytes, ApartmentState apartmentState)
            : this(handler, handleThresholdCount, handleTimeoutMilliseconds, initialRateMilliseconds, 
            threadPriority, maximumStackSizeBytes, apartmentState, DefaultName)
        {
        }

        public Pipeline(Action<IEnumerable<T>> handler,
            int handleThresholdCount, int handleTimeoutMilliseconds, double initialRateMilliseconds,
            ThreadPriority threadPriority, int maximumStackSizeBytes, ApartmentState apartmentState, string name)
        {
            if (handleThresholdCount < 0 || handleTimeoutMilliseconds < 0 || initialRateMilliseconds < 0)
                throw new ArgumentException();

            _handler = handler;
            _handleThresholdCount = handleThresholdCount;
            _handleTimeoutMilliseconds = handleTimeoutMilliseconds;
            _issueRateTicks = MillisecondsToTicks(initialRateMilliseconds);
            _handleRateTicks = MillisecondsToTicks(initialRateMilliseconds);
            _name = name;
            _waiting = new Queue<T>(_handleThresholdCount * 2);

            _thread = new Thread(RunSafe, maximumStackSizeBytes);
            _thread.Name = _name;

            if (apartmentState != ApartmentState.Unknown
                && !_thread.TrySetApartmentState(apartmentState))
                throw new InvalidOperationException("Failed to set thread apartment state");

            _thread.Start();

            Register(this);
        }

        public void Dispose()
        {
            bool disposed = false;

            lock (_guard)
            {
                if ((_state & State.Disposed) == 0)
                {
                    _waiting.Clear();
                    _state |= State.Disposed;

                    // While a flush is pending the worker never waits on _guard, so a pulse could
                    // only wake the Flush caller. The worker sees Disposed on its next pass and
                    // then pulses every waiter itself.
                    if ((_state & State.FlushRequested) == 0)
                        Monitor.Pulse(_guard);

                    disposed = true;
                }
            }

            if (disposed)
            {
                Unregister(this);
                // Joining is skipped when Dispose runs on the worker itself, such as from inside
                // the handler, since joining the current thread would block forever.
                if (_thread != Thread.CurrentThread)
                    _thread.Join();
                // Releases any Issue callers still waiting out a lag, since no further handling
                // will happen.
                ForceIssue();
            }
        }

        public double HandleRateMilliseconds
        {
            get
            {
                lock (_guard)
                    return _handleRateTicks / (Stopwatch.Frequency / 1000d);
            }
        }

        public double IssueRateMilliseconds
        {
            get
            {
                lock (_guard)
                    return _issueRateTicks / (Stopwatch.Frequency / 1000d);
            }
        }

        public void ForceIssue()
        {
            lock (_lagGuard)
                Monitor.PulseAll(_lagGuard);
        }

        /// <summary>
        /// Field initializers run before the constructor body, so these monitors exist before the
        /// worker thread starts even though they are declared further down.
        /// </summary>
        private readonly object _guard = new object();
        private readonly object _lagGuard = new object();
        /// <summary>
        /// Measures the time since the previous Issue, or since construction for the first call.
        /// </summary>
        private Stopwatch _issueWatch = Stopwatch.StartNew();

        public void Issue(IEnumerable<T> items)
        {
            double lag;
            // An empty sequence makes Length zero; such a call only checks for disposal and
            // returns without enqueuing anything.
            T[] itemsArray = items.ToArray();

            // The sequence was enumerated before taking _guard, so a slow enumerator never holds
            // up the worker.
            lock (_guard)
            {
                CheckDisposed();

                if (itemsArray.Length == 0)
                    return;

                for (int i = 0; i < itemsArray.Length; i++)
                {
                    _waiting.Enqueue(itemsArray[i]);
                }

                _issueWatch.Stop();
                // Dividing by the item count turns the gap into a per-item interval. For example,
                // 10 items arriving 5 ms after the last call give 0.5 ms per item, which
                // GetRateTicks then blends into the running rate.
                _issueRateTicks = GetRateTicks(_issueRateTicks, _issueWatch.ElapsedTicks / itemsArray.Length, false);
                _issueWatch = Stopwatch.StartNew();

                if ((_state & State.FlushRequested) == 0)
                    Monitor.Pulse(_guard);

                // Example: a handle rate of 2 ms, an issue rate of 0.5 ms and 10 items give (2 -
                // 0.5) * 10 = 15 ms. A faster handler gives a negative lag and no wait.
                lag = TicksToMilliseconds((_handleRateTicks - _issueRateTicks) * itemsArray.Length);

                if (lag > 0)
                {
                    Trace.WriteLine(String.Format("Pipeline issue lag {0:F4} ms; handle rate {1:F4} ms; issue rate {2:F4} ms; waiting {3}"
                        , lag, TicksToMilliseconds(_handleRateTicks)
                        , TicksToMilliseconds(_issueRateTicks), _waiting.Count));
                }
            }

            // The wait happens after _guard is released so the worker can keep taking items. It
            // lasts at most the lag truncated to whole milliseconds and ends early on ForceIssue.
            if (lag > 0)
                lock (_lagGuard)
                    Monitor.Wait(_lagGuard, (int)lag);
        }

        public void Flush()
        {
            lock (_guard)
            {
                CheckDisposed();

                if ((_state & State.FlushRequested) == 0)
                {
                    _state |= State.FlushRequested;
                    Monitor.Pulse(_guard);
                    // Wait releases _guard so the worker can drain the queue. It returns when the
                    // worker clears the flush flags and pulses, or when the worker stops after
                    // Dispose; a second Flush while one is pending returns at once without
                    // waiting.
                    Monitor.Wait(_guard);
                }
            }
        }

        private void RunSafe()
        {
            try
            {
                Run();
            }
            catch (Exception x)
            {
                HandleException(x);
            }
        }

        private void Run()
        {
            // The buffer is reused for every batch, so the handler must finish with its sequence
            // before returning; a kept sequence would later show other items.
            T[] actualItems = new T[_handleThresholdCount];
            int actualItemsCount = 0;
            // Per-item time of the last successful batch, blended into _handleRateTicks on the
            // next pass under _guard. It starts equal to that rate, so the first pass changes
            // nothing.
            long batchProcessingRateTicks = _handleRateTicks;
            double nextHandleCost = 0.0d;

            for (; ; )
            {
                actualItemsCount = 0;

                lock (_guard)
                {
                    if ((_state & State.Disposed) != 0)
                    {
                        // PulseAll releases a Flush caller that would otherwise wait forever once
                        // the worker has stopped.
                        Monitor.PulseAll(_guard);
                        break;
                    }

                    if ((_state & State.Running) != 0)
                        _state &= ~State.Running;

                    // Flushing was set on the pass that emptied the queue, so the flush ends one
                    // pass after the last batch has been handled, and only then is the Flush
                    // caller woken.
                    if ((_state & State.Flushing) != 0)
                    {
                        _state &= ~(State.Flushing | State.FlushRequested);
                        Monitor.Pulse(_guard);
                    }

                    if ((_state & State.FlushRequested) != 0)
                    {
                        for (; _waiting.Count != 0 && actualItemsCount < _handleThresholdCount; actualItemsCount++)
                            actualItems[actualItemsCount] = _waiting.Dequeue();

                        // With a zero threshold no item is ever taken here, and the flush ends on
                        // the next pass with the queue untouched.
                        if (_waiting.Count == 0 || _handleThresholdCount == 0)
                            _state |= State.Flushing;
                    }
                    else if (_handleThresholdCount != 0 && _waiting.Count >= _handleThresholdCount)
                    {
                        for (; actualItemsCount < _handleThresholdCount; actualItemsCount++)
                            actualItems[actualItemsCount] = _waiting.Dequeue();
                    }
                    else if (!Monitor.Wait(_guard, _handleTimeoutMilliseconds))
                    {
                        // Reached only when the timeout passed with no pulse; a pulse from Issue
                        // or Dispose makes this pass take nothing, and the next pass rechecks the
                        // count with a fresh timeout. Example: with threshold 10, timeout 100 ms
                        // and 3 items queued, no Issue for 100 ms gives a batch of 3.
                        for (; _waiting.Count != 0 && actualItemsCount < _handleThresholdCount; actualItemsCount++)
                            actualItems[actualItemsCount] = _waiting.Dequeue();
                    }

                    if (batchProcessingRateTicks != _handleRateTicks)
                        _handleRateTicks = GetRateTicks(_handleRateTicks, batchProcessingRateTicks, true);
                    
                    // Counts whole batches still queued, using integer division; for example, 25
                    // waiting items with a threshold of 10 give 2.
                    nextHandleCost = _handleThresholdCount == 0 ? 0 : _waiting.Count/_handleThresholdCount;

                    if (actualItemsCount != 0)
                    {
                        _state |= State.Running;
                        _runStarted = DateTime.UtcNow;
                    }
                }

                if (actualItemsCount != 0)
                {
                    Stopwatch recalculateHandleRate = Stopwatch.StartNew();

                    try
                    {
                        // Take is lazy over the shared buffer and runs outside _guard, so Issue
                        // can keep enqueuing while the handler works.
                        _handler(actualItems.Take(actualItemsCount));

                        recalculateHandleRate.Stop();
                        batchProcessingRateTicks = recalculateHandleRate.ElapsedTicks / actualItemsCount;
                        // The per-item time is raised by the backlog factor: with a factor of 2, a
                        // measured 3 ms becomes 9 ms, which pushes the handle rate, and with it
                        // the lag in Issue, upward.
                        batchProcessingRateTicks += (long)(batchProcessingRateTicks*nextHandleCost);
                    }
                    catch (Exception x)
                    {
                        // A failed batch leaves batchProcessingRateTicks at its previous value, so
                        // the handle rate is not updated from it.
                        HandleException(x);
                    }
                    finally
                    {
                        if (recalculateHandleRate.IsRunning)
                            recalculateHandleRate.Stop();
                    }
                }
            }
        }

        private void CheckDisposed()
        {
            if ((_state & State.Disposed) != 0)
                throw new ObjectDisposedException(_name);
        }

        /// <summary>
        /// Moves only 20% of the way toward the next rate when it is slower (flag false) or faster
        /// (flag true) than the current one, and 80% of the way otherwise. Issue passes false and
        /// the worker passes true, so the lag estimate rises fast and falls slowly. Example:
        /// current 100 and next 200 give 120 with false and 180 with true.
        /// </summary>
        private static long GetRateTicks(long currentRateTicks, long nextRateTicks, bool accelerateNext)
        {
            if ((!accelerateNext && nextRateTicks > currentRateTicks)
                || (accelerateNext && nextRateTicks < currentRateTicks))
                return (long)((currentRateTicks * AccelerationRatio) + (nextRateTicks * DecelerationRatio));
            else
                return (long)((currentRateTicks * (1d - AccelerationRatio)) + (nextRateTicks * AccelerationRatio));
        }

        private static long MillisecondsToTicks(double milliseconds)
        {
            return (long)(Stopwatch.Frequency / 1000d * milliseconds);
        }

        private static double TicksToMilliseconds(long ticks)
        {
            return ticks / (Stopwatch.Frequency / 1000d);
        }

        protected override IEnumerable<IThreadingActivity> RunningActivities
        {
            get
            {
                // A batch counts as running from the moment it is taken until the worker's next
                // pass clears Running, which comes after the handler returns.
                lock (_guard)
                    if ((_state & State.Running) != 0)
                        return new[] { new ThreadingActivity(_name, _runStarted, _thread) };

                return ThreadingComponent.EmptyActivities;
            }
        }

        [Flags]
        private enum State
        {
            None = 0x0,
            FlushRequested = 0x1,
            Flushing = 0x2,
            Running = 0x4,
            Disposed = 0x10,
        }

        private class ThreadingActivity : IThreadingActivity
        {
            private readonly string _componentName;
            private readonly DateTime _started;
            private readonly Thread _thread;

            public ThreadingActivity(string componentName, DateTime started, Thread thread)
            {
                _componentName = componentName;
                _started = started;
                _thread = thread;
            }

            public string ComponentName
            {
                get { return _componentName; }
            }

            public IThreadingTrace Trace
            {
                get { return null; }
            }

            public DateTime Started
            {
                get { return _started; }
            }

            public TimeSpan Timeout
            {
                get { return TimeSpan.MaxValue; }
            }

            public Thread Thread
            {
                get { return _thread; }
            }
        }
    }
}
