using System;
using System.Threading;
using Priberex.Merced.Utilities;

namespace Priberex.Threading
{
    /// <summary>
    /// A simple timer, executing a handler periodically in a thread.
    /// </summary>
    public class PeriodicTimer : ThreadingComponent, IDisposable
    {
        #region Types

        /// <summary>
        /// Running is zero, so it is the absence of all other flags, not a bit to test. Forcing and
        /// Forced, and Paused and Resuming, each form a request-and-acknowledge pair handled under
        /// _guard.
        /// </summary>
        [Flags]
        private enum State : int
        {
            Running = 0,
            Forcing = 0x10,
            Forced = 0x20,
            Paused = 0x100,
            Resuming = 0x200,
            Disposed = 0x1000
        }

        #endregion

        #region Constants

        private const string DefaultName           = "PeriodicTimer";
        private const int    SpinningYieldMilliseconds = 100;

        #endregion

        #region Fields

        private readonly Thread         _thread;
        private readonly Action         _handler;
        private readonly string         _name;
        private readonly object         _guard = new object();
        private State                   _state;
        private int                     _periodMilliseconds;

        #endregion

        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="PeriodicTimer"/> class.
        /// </summary>
        /// <param name="handler">Action to invoke periodically.</param>
        /// <param name="periodMilliseconds">Delay between action invocations.</param>
        public PeriodicTimer(Action handler, int periodMilliseconds)
            : this(handler, periodMilliseconds, false)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PeriodicTimer"/> class.
        /// </summary>
        /// <param name="handler">Action to invoke periodically.</param>
        /// <param name="periodMilliseconds">Delay between action invocations.</param>
        /// <param name="initializePaused">State to initialize the timer.
        /// Where <c>true</c> is paused, <c>false</c> is running.</param>
        public PeriodicTimer(Action handler, int periodMilliseconds, bool initializePaused)
            : this(handler, periodMilliseconds, initializePaused, ThreadPriority.Normal)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PeriodicTimer"/> class.
        /// </summary>
        /// <param name="handler">Action to invoke periodically.</param>
        /// <param name="periodMilliseconds">Delay between action invocations.</param>
        /// <param name="initializePaused">State to initialize the timer.
        /// Where <c>true</c> is paused, <c>false</c> is running.</param>
        /// <param name="threadPriority">Execution thread priority.</param>
        public PeriodicTimer(Action handler, int periodMilliseconds, bool initializePaused, ThreadPriority threadPriority)
            : this(handler, periodMilliseconds, initializePaused, threadPriority, 0)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PeriodicTimer"/> class.
        /// </summary>
        /// <param name="handler">Action to invoke periodically.</param>
        /// <param name="periodMilliseconds">Delay between action invocations.</param>
        /// <param name="initializePaused">State to initialize the timer.
        /// Where <c>true</c> is paused, <c>false</c> is running.</param>
        /// <param name="threadPriority">Execution thread priority.</param>
        /// <param name="maximumStackSizeBytes">Maximum stack size of the execution thread.</param>
        public PeriodicTimer(Action handler, int periodMilliseconds, bool initializePaused, ThreadPriority threadPriority, int maximumStackSizeBytes)
            : this(handler, periodMilliseconds, initializePaused, threadPriority, maximumStackSizeBytes, ApartmentState.Unknown)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PeriodicTimer"/> class.
        /// </summary>
        /// <param name="handler">Action to invoke periodically.</param>
        /// <param name="periodMilliseconds">Delay between action invocations.</param>
        /// <param name="initializePaused">State to initialize the timer.
        /// Where <c>true</c> is paused, <c>false</c> is running.</param>
        /// <param name="threadPriority">Execution thread priority.</param>
        /// <param name="maximumStackSizeBytes">Maximum stack size of the execution thread.</param>
        /// <param name="apartmentState">COM apartment state of the execution thread.</param>
        public PeriodicTimer(Action handler, int periodMilliseconds, bool initializePaused, ThreadPriority threadPriority, int maximumStackSizeBytes, ApartmentState apartmentState)
            : this(handler, periodMilliseconds, initializePaused, threadPriority, maximumStackSizeBytes, apartmentState, DefaultName)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PeriodicTimer"/> class.
        /// </summary>
        /// <param name="handler">Action to invoke periodically.</param>
        /// <param name="periodMilliseconds">Delay between action invocations.</param>
        /// <param name="initializePaused">State to initialize the timer.
        /// Where <c>true</c> is paused, <c>false</c> is running.</param>
        /// <param name="threadPriority">Execution thread priority.</param>
        /// <param name="maximumStackSizeBytes">Maximum stack size of the execution thread.</param>
        /// <param name="apartmentState">COM apartment state of the execution thread.</param>
        /// <param name="name">Debugging name of the execution thread.</param>
        public PeriodicTimer(Action handler, int periodMilliseconds, bool initializePaused, ThreadPriority threadPriority, int maximumStackSizeBytes, ApartmentState apartmentState, string name)
        {
            // Zero is allowed and means the thread waits only SpinningYieldMilliseconds between
            // runs.
            if (periodMilliseconds < 0)
                throw new ArgumentException();

            _handler = handler;
            _periodMilliseconds = periodMilliseconds;
            _name = name;
            // A stack size of 0 selects the default thread stack size.
            _thread = new Thread(RunSafe, maximumStackSizeBytes);
            _thread.Name = _name;
            _thread.Priority = threadPriority;
            // The apartment must be set before Start; Unknown leaves the default.
            if (apartmentState != ApartmentState.Unknown && !_thread.TrySetApartmentState(apartmentState))
                throw new InvalidOperationException("Failed to set thread apartment state");
            // Set before the thread starts, so a paused timer never runs the handler before its
            // first Resume.
            if (initializePaused)
                _state |= State.Paused;

            _thread.Start();
            Register(this);
        }

        #endregion

        #region IDisposable Implementation

        /// <summary>
        /// Dispose of the timer.
        /// Waits for the handler (if any) to complete.
        /// </summary>
        public void Dispose()
        {
            bool wait = false;
            lock (_guard)
            {
                if ((_state & State.Disposed) == 0)
                {
                    _state |= State.Disposed;
                    // While a Force is pending, the Force caller is already waiting on the
                    // monitor, and Pulse could wake that caller instead of the worker thread, so
                    // no pulse is sent. The worker still sees Disposed after its current handler
                    // run.
                    if ((_state & State.Forcing) == 0)
                        Monitor.Pulse(_guard);
                    wait = true;
                }
            }
            if (wait)
            {
                Unregister(this);
                // Join blocks until the current handler returns; from inside the handler there is
                // nothing to wait for.
                if (_thread != Thread.CurrentThread)
                    _thread.Join();
            }
        }

        #endregion


        #region Methods

        /// <summary>
        /// Force the immediate execution of the handler.
        /// Waits for the forced execution to complete.
        /// </summary>
        public void Force()
        {
            lock (_guard)
            {
                CheckDisposed();
                if ((_state & State.Forcing) == 0)
                {
                    // Force sets Forcing, wakes the worker, then waits; the worker sets Forced,
                    // releases the lock, runs the handler, and on its next pass clears both flags
                    // and pulses this caller. A second concurrent Force while one is pending
                    // returns at once without waiting.
                    _state |= State.Forcing;
                    Monitor.Pulse(_guard);
                    Monitor.Wait(_guard);
                }
            }
        }

        /// <summary>
        /// Pause the timer so that the handler is not invoked.
        /// </summary>
        public void Pause()
        {
            lock (_guard)
            {
                CheckDisposed();
                // Pause takes effect on the next wake-up; a handler already running finishes.
                if ((_state & State.Paused) == 0)
                    _state |= State.Paused;
            }
        }

        /// <summary>
        /// Resume a paused timer.
        /// </summary>
        public void Resume()
        {
            lock (_guard)
            {
                CheckDisposed();
                if ((_state & State.Paused) != 0)
                {
                    // Resume only requests; the worker clears Paused and Resuming and then waits a
                    // full period before running again, without running at once.
                    _state |= State.Resuming;
                    if ((_state & State.Forcing) == 0)
                        Monitor.Pulse(_guard);
                }
            }
        }

        /// <summary>
        /// Gets or sets the interval between actions.
        /// </summary>
        /// <value>The time in milliseconds.</value>
        public int PeriodMilliseconds
        {
            get { lock (_guard) return _periodMilliseconds; }
            set
            {
                if (value < 0)
                    throw new ArgumentException();
                // A new period applies from the next wait; a wait in progress keeps its old
                // timeout.
                lock (_guard)
                    _periodMilliseconds = value;
            }
        }

        private void RunSafe()
        {
            try
            {
                Run();
            }
            catch (Exception e)
            {
                HandleException(e);
            }
        }

        private void Run()
        {
            while (true)
            {
                lock (_guard)
                {
                    // The forced run has completed, so its caller, blocked in Force, is released
                    // here before the next wait.
                    if ((_state & State.Forced) != 0)
                    {
                        _state &= ~(State.Forcing | State.Forced);
                        Monitor.Pulse(_guard);
                    }
                    if ((_state & State.Disposed) != 0)
                        break;
                    if (_periodMilliseconds != 0)
                    {
                        // Returns early on any pulse; the flag checks below decide whether a pulse
                        // or a timeout leads to a handler run.
                        Monitor.Wait(_guard, _periodMilliseconds);
                    }
                    else
                    {
                        Monitor.Wait(_guard, SpinningYieldMilliseconds);
                    }

                    if ((_state & State.Disposed) != 0)
                        break;
                    // Forcing overrides Paused, so Force runs the handler even on a paused timer.
                    if ((_state & State.Forcing) != 0)
                    {
                        _state |= State.Forced;
                    }
                    else
                    {
                        if ((_state & State.Resuming) != 0)
                        {
                            _state &= ~(State.Paused | State.Resuming);
                            continue;
                        }
                        if ((_state & State.Paused) != 0)
                            continue;
                    }
                }

                // Runs outside the lock, so Pause, Resume and Force calls are not blocked by a
                // long handler. A handler exception is reported and the loop continues.
                try { _handler(); }
                catch (Exception e) { HandleException(e); }
            }
        }

        /// <summary>
        /// Callers must hold _guard so the read of _state is consistent.
        /// </summary>
        private void CheckDisposed()
        {
            if ((_state & State.Disposed) != 0)
                throw new ObjectDisposedException(_name);
        }

        #endregion
    }
}
