/*
 * Batches items issued from any thread and hands them to a handler on one dedicated worker thread.
 * Issue copies items in small blocks into a ring twice the size of the batch threshold, and waits
 * when the ring lacks room. The ring is tracked by ever-growing write and read positions under one
 * lock. The worker, started by the constructor, wakes on a signal or a timeout, passes the handler
 * up to the threshold count of queued items, and then advances the read position. Flush pushes out
 * whatever is queued, Dispose stops and joins the worker, and the pipeline reports an activity to
 * ThreadingComponent while a batch runs.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using System.Linq;

namespace Priberex.Threading
{
    public class Pipeline2<T>: ThreadingComponent, IDisposable
    {
        private const string DefaultName = "Pipeline";
        private const int DefaultFlushTimeoutMilliseconds = 250;

        private object _guard = new object();

        private ManualResetEvent _disposedEvent = new ManualResetEvent(false);
        private AutoResetEvent _issuedEvent = new AutoResetEvent(false);

        private Thread _thread;
        private T[] _issueRing;


        private Action<IEnumerable<T>> _handler;
        private int _handleThresholdCount;
        private int _handleTimeoutMilliseconds;
        private int _flushTimeoutMilliseconds;
        private string _name;

        /// <summary>
        /// The positions only grow, so write minus read is the queued count, and each position maps
        /// into the ring modulo its length.
        /// </summary>
        private long _readPosition;
        private long _writePosition;

        private bool _isDisposed;
        private bool _isRunning;
        private bool _isFlusing;
        private DateTime _started;

        #region Constructors

        public Pipeline2(Action<IEnumerable<T>> handler, int handleThresholdCount, int handleTimeoutMilliseconds)
            : this(handler, handleThresholdCount, handleTimeoutMilliseconds, DefaultFlushTimeoutMilliseconds)
        { }

        public Pipeline2(Action<IEnumerable<T>> handler, int handleThresholdCount, int handleTimeoutMilliseconds, int flushTimeoutMilliseconds)
            : this(handler, handleThresholdCount, handleTimeoutMilliseconds, flushTimeoutMilliseconds, ThreadPriority.Normal)
        { }

        public Pipeline2(Action<IEnumerable<T>> handler, int handleThresholdCount, int handleTimeoutMilliseconds, int flushTimeoutMilliseconds, ThreadPriority threadPriority)
            : this(handler, handleThresholdCount, handleTimeoutMilliseconds, flushTimeoutMilliseconds, threadPriority, 0)
        { }

        public Pipeline2(Action<IEnumerable<T>> handler, int handleThresholdCount, int handleTimeoutMilliseconds, int flushTimeoutMilliseconds, ThreadPriority threadPriority, int maximumStackSizeBytes)
            : this(handler, handleThresholdCount, handleTimeoutMilliseconds, flushTimeoutMilliseconds, threadPriority, maximumStackSizeBytes, ApartmentState.Unknown)
        { }

        public Pipeline2(Action<IEnumerable<T>> handler, int handleThresholdCount, int handleTimeoutMilliseconds, int flushTimeoutMilliseconds, ThreadPriority threadPriority, int maximumStackSizeBytes, ApartmentState apartmentState)
            : this(handler, handleThresholdCount, handleTimeoutMilliseconds, flushTimeoutMilliseconds, threadPriority, maximumStackSizeBytes, apartmentState, DefaultName)
        { }

        public Pipeline2(Action<IEnumerable<T>> handler, int handleThresholdCount, int handleTimeoutMilliseconds, int flushTimeoutMilliseconds, ThreadPriority threadPriority, int maximumStackSizeBytes, ApartmentState apartmentState, string name)
        {
            // Negative counts or timeouts throw; a threshold of 0 gives an empty ring that accepts
            // nothing, so Issue then waits until disposal.
            if (handleThresholdCount < 0
                || handleTimeoutMilliseconds < 0
                || flushTimeoutMilliseconds < 0)
            {
                throw new ArgumentException();
            }

            // A ring of twice the threshold lets issuers fill a second batch while the worker
            // handles the first; with a threshold of 100, up to 200 items can be queued.
            _issueRing = new T[handleThresholdCount * 2];

            _handler = handler;
            _handleThresholdCount = handleThresholdCount;
            _handleTimeoutMilliseconds = handleTimeoutMilliseconds;

            _flushTimeoutMilliseconds = flushTimeoutMilliseconds;
            _name = name;

            // A maximum stack size of 0 gives the default size, and the thread is not marked as
            // background, so it keeps the process alive until the worker loop ends.
            _thread = new Thread(RunSafe, maximumStackSizeBytes);

            _thread.Name = _name;

            if (apartmentState != ApartmentState.Unknown)
            {
                if (!(_thread.TrySetApartmentState(apartmentState)))
                {
                    throw new InvalidOperationException("Failed to set thread apartment state");
                }
            }

            // TrySetApartmentState only works before Start, so the thread starts after the checks
            // above.
            _thread.Start();

            ThreadingComponent.Register(this);
        }

        #endregion Constructors

        public void Dispose()
        {
            var unregisterAndJoin = false;

            lock (_guard)
            {
                if (!(_isDisposed))
                {
                    unregisterAndJoin = true;
                    _isDisposed = true;
                }
            }

            if (unregisterAndJoin)
            {
                ThreadingComponent.Unregister(this);
                NotifyAboutToDispose();
                // Dispose called from the handler on the worker itself skips the join, which could
                // never return, and leaves the events open. Otherwise it waits for any running
                // batch to finish, and items still queued are not handed to the handler.
                if (_thread != Thread.CurrentThread)
                {
                    _thread.Join();

                    _disposedEvent.Close();
                    _issuedEvent.Close();
                }
            }
        }

        public void NotifyAboutToDispose()
        {
            // Setting this event alone ends the worker loop and makes waiting Issue and Flush
            // calls give up, without marking the pipeline disposed.
            _disposedEvent.Set();
        }

        public void Issue(IEnumerable<T> items)
        {
            CheckDisposed();

            // A block is a tenth of the threshold, and at least 1, so a threshold of 100 copies 10
            // items per lock; the array is reused between blocks because IssueBlock copies its
            // contents.
            var issue = new T[Math.Max(1, _handleThresholdCount / 10)];
            var position = 0;

            foreach (var item in items)
            {
                if (position == issue.Length)
                {
                    IssueBlock(issue, position);
                    position = 0;
                }

                issue[position++] = item;
            }

            if (position != 0)
            {
                IssueBlock(issue, position);
            }
        }

        public void Flush()
        {
            CheckDisposed();

            do
            {
                lock (_guard)
                {
                    // Flush returns once the queue is empty, or when disposal sets the event it
                    // waits on.
                    if (_writePosition - _readPosition == 0)
                    {
                        break;
                    }

                    if (!(_isFlusing))
                    {
                        // The flag is set under the lock before signalling, so the worker sees it
                        // when it wakes and handles a partial batch.
                        _isFlusing = true;
                    }
                }
                _issuedEvent.Set();
            }
            while (!(_disposedEvent.WaitOne(_flushTimeoutMilliseconds)));
        }

        private void RunSafe()
        {
            try
            {
                Run();
            }
            catch (Exception exception)
            {
                ThreadingComponent.HandleException(exception);
            }
        }

        private void IssueBlock(T[] issue, int position)
        {
            do
            {
                lock (_guard)
                {
                    // Example: with a ring length of 200, a write position of 190 and a read
                    // position of 0, a block of 10 fits exactly (200 <= 200); a further block
                    // waits until the worker advances the read position.
                    if (_writePosition + position - _readPosition <= _issueRing.Length)
                    {
                        for (var i = 0; i < position; i++)
                        {
                            _issueRing[(_writePosition + i) % _issueRing.Length] = issue[i];
                        }

                        // A block that fits sends no signal, so the worker picks it up at its next
                        // timeout, flush or full-ring wakeup.
                        _writePosition += position;
                        break;
                    }
                }

                // With no room, the worker is woken to drain the ring and this call retries after
                // the flush timeout; if the pipeline is disposed in the meantime, the block is not
                // stored.
                _issuedEvent.Set();
            }
            while (!(_disposedEvent.WaitOne(_flushTimeoutMilliseconds)));
        }

        private IEnumerable<T> YieldReady(int count)
        {
            for (var i = 0; i < count; i++)
            {
                // Reads the ring lazily at the current read position, so the handler must
                // enumerate it during the call; those slots stay untouched until the read position
                // advances.
                yield return _issueRing[(_readPosition + i) % _issueRing.Length];
            }
        }

        private void ClearReady(int count)
        {
            for (var i = 0; i < count; i++)
            {
                _issueRing[(_readPosition + i) % _issueRing.Length] = default(T);
            }
        }

        private void Run()
        {
            var events = new WaitHandle[] { _disposedEvent, _issuedEvent };

            int result;

            // Index 0 is the dispose event, and WaitAny reports the lowest signalled index, so
            // disposal ends the loop even when the issue event is also set; a timeout returns
            // WaitTimeout and keeps the loop going.
            while ((result = WaitHandle.WaitAny(events, _handleTimeoutMilliseconds)) != 0)
            {
                bool run;
                int ready;

                lock (_guard)
                {
                    // A batch holds at most one threshold's worth: with a threshold of 100 and 150
                    // items queued, 100 are handled now and 50 on a later wakeup.
                    ready = (int)Math.Min(_writePosition - _readPosition, _handleThresholdCount);

                    if (ready == 0)
                    {
                        run = false;
                    }
                    else
                    {
                        // A partial batch runs only after a timeout or during a Flush; a plain
                        // issue signal with 40 of 100 items queued goes back to waiting.
                        if (ready == _handleThresholdCount)
                        {
                            run = true;
                        }
                        else if (result == WaitHandle.WaitTimeout)
                        {
                            run = true;
                        }
                        else if (_isFlusing)
                        {
                            run = true;
                        }
                        else
                        {
                            run = false;
                        }
                    }

                    if (run)
                    {
                        _isRunning = true;
                        _started = DateTime.UtcNow;
                    }

                    // The flush request is cleared on every wakeup, whether or not a batch ran;
                    // Flush sets it again on its next pass while items remain.
                    if (_isFlusing)
                    {
                        _isFlusing = false;
                    }
                }

                if (run)
                {
                    try
                    {
                        // The handler runs outside the lock so that Issue can keep filling free
                        // slots, and ClearReady drops the ring's references to the handled items.
                        _handler(YieldReady(ready));
                        ClearReady(ready);
                    }
                    catch (Exception exception)
                    {
                        ThreadingComponent.HandleException(exception);
                    }

                    lock (_guard)
                    {
                        // The read position advances only after the handler returns, which keeps
                        // issuers from overwriting slots still being read. It advances even when
                        // the handler threw, so that batch is not retried.
                        _readPosition += ready;
                        ready = 0;
                        _isRunning = false;
                    }
                }
            }
        }

        private void CheckDisposed()
        {
            lock (_guard)
            {
                if (_isDisposed)
                {
                    throw new ObjectDisposedException(_name);
                }
            }
        }

        protected override IEnumerable<IThreadingActivity> RunningActivities
        {
            get
            {
                IEnumerable<IThreadingActivity> result;

                lock (_guard)
                {
                    // An activity is reported only while a batch is in the handler, timed from the
                    // UTC start that Run stored.
                    if (_isRunning)
                    {
                        result = new[] { new ThreadingActivity(_name, _started, _thread) };
                    }
                    else
                    {
                        return ThreadingComponent.EmptyActivities;
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Snapshot of one running batch: the pipeline's name, its start time and the worker
        /// thread, with no trace and an unlimited timeout.
        /// </summary>
        private class ThreadingActivity: IThreadingActivity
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
