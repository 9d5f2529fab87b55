using System;
using System.Threading;

namespace Priberex.Threading
{
    /// <summary>
    /// An IAsyncResult that completes once, when DoCallback runs: it is then marked complete, its
    /// wait handle (made at once when required, else on first use) is set and the callback runs.
    /// </summary>
    public class AsyncResult : IAsyncResult, IDisposable
    {
        private readonly AsyncCallback _callback;
        private readonly object _asyncState;
        private readonly object _guard = new object();
        private ManualResetEvent _waitHandle;
        private volatile bool _isCompleted;

        public AsyncResult(AsyncCallback callback, object asyncState)
            : this(callback, asyncState, false)
        {
        }

        public AsyncResult(AsyncCallback callback, object asyncState, bool requireWaitHandle)
        {
            _callback = callback;
            _asyncState = asyncState;

            if (requireWaitHandle)
                _waitHandle = new ManualResetEvent(false);
        }

        public object AsyncState { get { return _asyncState; } }

        public bool CompletedSynchronously { get { return false; } }

        public bool IsCompleted { get { return _isCompleted; } }

        public WaitHandle AsyncWaitHandle
        {
            get
            {
                lock (_guard)
                {
                    if (_waitHandle == null)
                        _waitHandle = new ManualResetEvent(_isCompleted);

                    return _waitHandle;
                }
            }
        }

        /// <summary>
        /// Completes the operation: sets the wait handle, then runs the callback with this result.
        /// </summary>
        public void DoCallback()
        {
            lock (_guard)
            {
                _isCompleted = true;

                if (_waitHandle != null)
                    _waitHandle.Set();
            }

            if (_callback != null)
                _callback(this);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                lock (_guard)
                {
                    if (_waitHandle != null)
                        _waitHandle.Close();
                }
            }
        }
    }
}
