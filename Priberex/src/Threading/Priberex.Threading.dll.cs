/*
 * Runs queued actions on a fixed set of worker threads. Enqueue puts a work item on a shared queue
 * under _guard and pulses one waiting worker. Each worker in Run takes items in FIFO order,
 * records them in its own slot so RunningActivities can report them, and waits on _guard when
 * there is nothing to do. When the queue is empty and no work is running, the first worker to
 * notice marks the scheduler idle and raises OnIdle outside the lock. Pause stops workers from
 * taking new items without interrupting running ones, and Dispose drops queued items, wakes every
 * worker and joins them.
 */
namespace Priberex.Threading
{
    using System;
	using System.Collections.Generic;
	using System.Threading;

	public class Scheduler:ThreadingComponent,IDisposable
	{
        private const string DefaultName = "Scheduler";

        private static readonly EventArgs IdleEventArgs = new EventArgs();

        private readonly object _guard = new object();

        /// <summary>
        /// FIFO of pending work; items are removed only under _guard, either by a worker or by
        /// Dispose.
        /// </summary>
        private readonly Queue<IWork> _works = new Queue<IWork>();

        private readonly Thread[] _threads;

        /// <summary>
        /// Slot i holds the work thread i is running, or null; it is cleared outside the lock with
        /// Interlocked, so readers see either the whole reference or null.
        /// </summary>
        private readonly IWork[] _current;

        /// <summary>
        /// Start time for slot i; it is only meaningful while _current[i] is non-null.
        /// </summary>
        private readonly DateTime[] _started;

        private readonly string _name;

        /// <summary>
        /// Combination of State flags, read and written only under _guard.
        /// </summary>
        private State _state;

        /// <summary>
        /// Counts items taken but not finished. It is incremented under the lock but decremented
        /// outside it, so the idle check sees an item as running until its finally block ends.
        /// </summary>
        private int _runningCount;

        private EventHandler<EventArgs> _onIdle;

        public Scheduler(int threadCount): this(threadCount, ThreadPriority.Normal)
        { 
        }

        public Scheduler(int threadCount, ThreadPriority threadPriority): this(threadCount, threadPriority, 0)
        {
        }

        public Scheduler(int threadCount, ThreadPriority threadPriority, int maximumStackSizeBytes) : this(threadCount, threadPriority, maximumStackSizeBytes, ApartmentState.Unknown)
        { 
        }

        public Scheduler(int threadCount, ThreadPriority threadPriority, int maximumStackSizeBytes, ApartmentState apartmentState): this(threadCount, threadPriority, maximumStackSizeBytes, apartmentState, DefaultName)
        { 
        }
        
        /// <summary>
        /// Threads are created and configured in one loop and started in a second, so an
        /// apartment-state failure throws before any worker has started. A threadCount of 0 gives a
        /// scheduler that queues work but never runs it.
        /// </summary>
        public Scheduler(int threadCount, ThreadPriority threadPriority, int maximumStackSizeBytes, ApartmentState apartmentState, string name)
        {
            _name = name;

            _threads = new Thread[threadCount];

            _current = new IWork[threadCount];

            _started = new DateTime[threadCount];

            // Starting in Idle keeps workers from raising OnIdle before anything has been
            // enqueued.
            _state = State.Idle;

            for (int i = 0; i < _threads.Length; i++)
            {
                _threads[i] = new Thread(RunSafe, maximumStackSizeBytes);

                _threads[i].Priority = threadPriority;

                // With the default name, the threads are named Scheduler#0, Scheduler#1 and so on.
                _threads[i].Name = string.Format("{0}#{1}", name, i);

                if (apartmentState != ApartmentState.Unknown)
                {
                    if (!_threads[i].TrySetApartmentState(apartmentState))
                    {
                        throw new InvalidOperationException("Failed to set thread apartment state");
                    }
                }
            }

            for (int i = 0; i < _threads.Length; i++)
            {
                _threads[i].Start(new ThreadContext(i));
            }

            Register(this);
        }

        /// <summary>
        /// Only the first call does the work: queued items are dropped, Disposed is set, and all
        /// waiting workers are woken so they leave their loop. The joins run outside the lock,
        /// because workers need _guard to see the flag. A worker calling Dispose from its own
        /// action skips joining itself, which would block forever. Items already running still
        /// finish before their threads exit.
        /// </summary>
        public void Dispose()
        {
            bool disposed = false;

            lock (_guard)
            {
                if ((_state & State.Disposed) == 0)
                {
                    // Disposing a queued item disposes only the IDisposable passed with it; its
                    // handler never runs.
                    foreach (var work in _works)
                    {
                        work.Dispose();
                    }

                    _works.Clear();

                    _state |= State.Disposed;

                    Monitor.PulseAll(_guard);

                    disposed = true;
                }
            }

            if (disposed)
            {
                Unregister(this);

                for (int i = 0; i < _threads.Length; i++)
                {
                    if (_threads[i] != Thread.CurrentThread)
                    {
                        _threads[i].Join();
                    }
                }
            }
        }

		public event EventHandler<EventArgs> OnIdle
		{
			// Lock-free add: combine with the snapshot, publish with CompareExchange, and retry
			// against the newer value if another thread changed the delegate in the meantime.
			add
			{
				EventHandler<EventArgs> oldValue = _onIdle;

				while (true)
				{
					EventHandler<EventArgs> newValue = (EventHandler<EventArgs>)Delegate.Combine(oldValue, value);

					EventHandler<EventArgs> initialValue = Interlocked.CompareExchange(ref _onIdle, newValue, oldValue);

					if (initialValue == oldValue)
					{
						break;
					}

					oldValue = initialValue;
				}
			}

			// Same retry loop as add, using Delegate.Remove; removing a handler that is not
			// subscribed leaves the list unchanged.
			remove
			{
				EventHandler<EventArgs> oldValue = _onIdle;

				while (true)
				{
					EventHandler<EventArgs> newValue = (EventHandler<EventArgs>)Delegate.Remove(oldValue, value);

					EventHandler<EventArgs> initialValue = Interlocked.CompareExchange(ref _onIdle, newValue, oldValue);

					if (initialValue == oldValue)
					{
						break;
					}

					oldValue = initialValue;
				}
			}
		}

        /// <summary>
        /// Workers finish the items they are running, then wait until Resume, even if the queue is
        /// non-empty. OnIdle is not raised while paused.
        /// </summary>
        public void Pause()
        {
            lock (_guard)
            {
                CheckDisposed();

                _state |= State.Paused;
            }
        }

        public void Resume()
        {
            lock (_guard)
            {
                CheckDisposed();

                _state &= ~State.Paused;

                // PulseAll wakes every worker, since any number of queued items may now be
                // runnable.
                Monitor.PulseAll(_guard);
            }
        }

        public bool IsPaused
        {
            get
            {
                bool result;

                lock (_guard)
                {
                    result = (_state & State.Paused) != 0;
                }

                return result;
            }
        }

        /// <summary>
        /// True from construction until the first accepted Enqueue, and true again once a worker
        /// has seen an empty queue with nothing running.
        /// </summary>
        public bool IsIdle
        {
            get
            {
                bool result;

                lock (_guard)
                {
                    result = (_state & State.Idle) != 0;
                }

                return result;
            }
        }

        public void Enqueue(Action handler)
        {
            Enqueue(handler, null);
        }

        public void EnqueueIfEmpty(Action handler)
        {
            Enqueue(handler, null, true);
        }

        public void Enqueue(Action handler, IDisposable disposable)
        {
            Enqueue(handler, disposable, false);
        }

        public void Enqueue(Action handler, IDisposable disposable, bool ifEmpty)
        {
            Enqueue(handler, disposable, ifEmpty, ThreadingTraceBuilder.Empty, TimeSpan.MaxValue);
        }

        /// <summary>
        /// With ifEmpty set, the item is dropped if anything is still queued; items already running
        /// do not count. Throws ObjectDisposedException after Dispose. Pulse wakes one worker,
        /// which is enough for one new item.
        /// </summary>
        public void Enqueue(Action handler, IDisposable disposable, bool ifEmpty, IThreadingTrace trace, TimeSpan timeout)
        {
            lock (_guard)
            {
                CheckDisposed();

                if (ifEmpty && _works.Count != 0)
                {
                    return;
                }

                _works.Enqueue(new Work(handler, disposable, trace, timeout));

                _state &= ~State.Idle;

                Monitor.Pulse(_guard);
            }
        }

        public void Enqueue<T>(Action<T> handler, T state)
        {
            Enqueue(handler, state, null);
        }

        public void EnqueueIfEmpty<T>(Action<T> handler, T state)
        {
            Enqueue(handler, state, null, true);
        }

        public void Enqueue<T>(Action<T> handler, T state, IDisposable disposable)
        {
            Enqueue(handler, state, disposable, false);
        }

        public void Enqueue<T>(Action<T> handler, T state, IDisposable disposable, bool ifEmpty)
        {
            Enqueue(handler, state, disposable, ifEmpty, ThreadingTraceBuilder.Empty, TimeSpan.MaxValue);
        }

        /// <summary>
        /// Same as the non-generic overload; state is stored with the item and passed to handler
        /// when it runs.
        /// </summary>
        public void Enqueue<T>(Action<T> handler, T state, IDisposable disposable, bool ifEmpty, IThreadingTrace trace, TimeSpan timeout)
        {
            lock (_guard)
            {
                CheckDisposed();

                if (ifEmpty && _works.Count != 0)
                {
                    return;
                }

                _works.Enqueue(new Work<T>(handler, state, disposable, trace, timeout));

                _state &= ~State.Idle;

                Monitor.Pulse(_guard);
            }
        }

		/// <summary>
		/// Anything escaping the loop goes to HandleException and ends that worker thread.
		/// </summary>
		private void RunSafe(object o)
		{
			try
			{
				Run(o);
			}
			catch (Exception e)
			{
				HandleException(e);
			}
		}

		private void Run(object o)
		{
			var context = (ThreadContext)o;

			while (true)
			{
				IWork work = null;

				ThreadingActivity activity = null;

				bool fireIdleEvent = false;
					
				// One pass under the lock either takes an item, claims the idle transition or
				// waits; the work and the event then run outside the lock, so other workers and
				// Enqueue callers are not blocked.
				lock (_guard)
				{
					if ((_state & State.Disposed) != 0)
					{
						break;
					}

					if ((_state & State.Paused) == 0)
					{
						if (_works.Count == 0)
						{
							// Idle needs both an empty queue and no item running anywhere, so
							// OnIdle fires once per busy period. Example with two workers and one
							// item: the free worker sees a running count of 1 and waits, and the
							// busy worker then finds 0 after finishing and raises the event.
							if (_runningCount == 0)
							{
								if ((_state & State.Idle) == 0)
								{
									fireIdleEvent = true;

									_state |= State.Idle;
								}
							}
						}
						else
						{
							DateTime now = DateTime.UtcNow;

							work = _works.Dequeue();

							activity = new ThreadingActivity(_name, now, _threads[context.Index], work);

							_started[context.Index] = now;

							Interlocked.Exchange(ref _current[context.Index], work);

							Interlocked.Increment(ref _runningCount);
						}
					}

					if (work == null && !fireIdleEvent)
					{
						// Monitor.Wait releases _guard until a pulse from Enqueue, Resume or
						// Dispose; the worker then re-checks every condition from the top.
						Monitor.Wait(_guard);

						continue;
					}
				}

				// The handler list is read once, so an add or remove made during the raise takes
				// effect on the next raise, not this one.
				var currentOnIdle = _onIdle;

				if (work != null)
				{
					EnterActivity(activity);

					try
					{
						try
						{
							work.Run();
						}
						catch (Exception e)
						{
							// A failing item is reported, and the worker goes on to the next one.
							HandleException(e);
						}
					}
					finally
					{
						LeaveActivity(activity);

						Interlocked.Exchange(ref _current[context.Index], null);

						Interlocked.Decrement(ref _runningCount);
					}

					// After an item, the loop goes straight back to the lock, where this worker
					// may be the one that detects idle.
					continue;
				}

				if (fireIdleEvent)
				{
					if (currentOnIdle != null)
					{
						try
						{
							currentOnIdle(this, IdleEventArgs);
						}
						catch (Exception e)
						{
							HandleException(e);
						}
					}
				}
			}
		}
        
        private void CheckDisposed()
        {
            if ((_state & State.Disposed) != 0)
            {
                throw new ObjectDisposedException(_name);
            }
        }

		/// <summary>
		/// Builds a snapshot under the lock, or returns the base class's EmptyActivities when
		/// nothing is running; a slot cleared just before it is read is left out.
		/// </summary>
		protected override IEnumerable<IThreadingActivity> RunningActivities
		{
			get
			{
				lock (_guard)
				{
					if (_runningCount != 0)
					{
						List<IThreadingActivity> activities = new List<IThreadingActivity>();

						for (int i = 0; i < _threads.Length; i++)
						{
							DateTime started = _started[i];

							IWork work = _current[i];

							if (work != null)
							{
								activities.Add(new ThreadingActivity(_name, started, _threads[i], work));
							}
						}

						return activities;
					}
				}

				return EmptyActivities;
			}
		}

		private class ThreadContext
		{
			private readonly int _index;

			public ThreadContext(int index)
			{
				_index = index;
			}

			public int Index
			{
				get
				{
					return _index;
				}
			}
		}

        /// <summary>
        /// The flags combine; Running is the absence of all others, and Disposed is never cleared.
        /// </summary>
        [Flags]
        private enum State
        {
			Running = 0,

            Idle = 1,

            Paused = 2,

            Disposed = 16,
        }

        private interface IWork:IDisposable
        {
            void Run();

			DateTime Enqueued
			{
				get;
			}

			IThreadingTrace Trace
			{
				get;
			}

			TimeSpan Timeout
			{
				get;
			}
        }

		/// <summary>
		/// Captures the UTC enqueue time at construction; Dispose releases only the optional
		/// IDisposable handed to Enqueue, never the handler.
		/// </summary>
		private abstract class WorkBase:IWork
		{
			private readonly IDisposable _disposable;

			private readonly DateTime _enqueued;

			private readonly IThreadingTrace _trace;

			private readonly TimeSpan _timeout;

			public WorkBase(IDisposable disposable, IThreadingTrace trace, TimeSpan timeout)
			{
				_disposable = disposable;

				_enqueued = DateTime.UtcNow;

				_trace = trace;

				_timeout = timeout;
			}

			public abstract void Run();

			public void Dispose()
			{
				if (_disposable != null)
				{
					_disposable.Dispose();
				}
			}

			public DateTime Enqueued
			{
				get
				{
					return _enqueued;
				}
			}

			public IThreadingTrace Trace
			{
				get
				{
					return _trace;
				}
			}

			public TimeSpan Timeout
			{
				get
				{
					return _timeout;
				}
			}
		}

		private class Work<T>:WorkBase
        {
            private readonly Action<T> _action;

            private readonly T _state;

            public Work(Action<T> action, T state, IDisposable disposable, IThreadingTrace trace, TimeSpan timeout):base(disposable, trace, timeout)
			{
                _action = action;

                _state = state;
            }
            
            public override void Run()
            {
                _action(_state);
            }
        }

        private class Work:WorkBase
		{
            private readonly Action _action;

            public Work(Action action, IDisposable disposable, IThreadingTrace trace, TimeSpan timeout) : base(disposable, trace, timeout)
			{
                _action = action;
            }
            
            public override void Run()
            {
                _action();
            }
        }

		/// <summary>
		/// Read-only view of one running item for reporting; Trace and Timeout come from the item
		/// itself.
		/// </summary>
		private class ThreadingActivity:IThreadingActivity
		{
			private readonly string _componentName;

			private readonly DateTime _started;

			private readonly Thread _thread;

			private readonly IWork _work;

			public ThreadingActivity(string componentName, DateTime started, Thread thread, IWork work)
			{
				_componentName = componentName;

				_started = started;

				_thread = thread;

				_work = work;
			}

			public string ComponentName
			{
				get
				{
					return _componentName;
				}
			}

			public IThreadingTrace Trace
			{
				get
				{
					return _work.Trace;
				}
			}

			public DateTime Started
			{
				get
				{
					return _started;
				}
			}

			public TimeSpan Timeout
			{
				get
				{
					return _work.Timeout;
				}
			}

			public Thread Thread
			{
				get
				{
					return _thread;
				}
			}
		}
	}
}
namespace Priberex.Threading
{
    using System;

    /// <summary>
    /// A single worker thread, so items run one at a time in the order they were enqueued.
    /// </summary>
    public class SerialScheduler : Scheduler
    {
        private const int SerialThreadCount = 1;

        public SerialScheduler():base(SerialThreadCount)
        {
        }

        public SerialScheduler(System.Threading.ThreadPriority threadPriority) : base(SerialThreadCount, threadPriority)
        { 
        }

        public SerialScheduler(System.Threading.ThreadPriority threadPriority, int maximumStackSizeBytes):base(SerialThreadCount, threadPriority, maximumStackSizeBytes)
        { 
        }

        public SerialScheduler(System.Threading.ThreadPriority threadPriority, int maximumStackSizeBytes, System.Threading.ApartmentState apartmentState) : base(SerialThreadCount, threadPriority, maximumStackSizeBytes, apartmentState)
        { 
        }

        public SerialScheduler(System.Threading.ThreadPriority threadPriority, int maximumStackSizeBytes, System.Threading.ApartmentState apartmentState, String name):base(SerialThreadCount, threadPriority, maximumStackSizeBytes, apartmentState, name)
        { 
        }
    }
}
