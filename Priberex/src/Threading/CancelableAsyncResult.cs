/*
 * Adds cancellation to an async result: Cancel sets the flag once and runs the registered handler,
 * and a handler registered after cancellation runs at once, so the handler fires whichever call
 * comes second.
 */
using System;

namespace Priberex.Threading
{
    public class CancelableAsyncResult : AsyncResult, ICancelableAsyncResult
	{
        private readonly object _guard = new object();
		private bool _isCanceled;
        private Action _handler;

		public CancelableAsyncResult(AsyncCallback callback, object asyncState, bool requireWaitHandle)
			: base(callback, asyncState, requireWaitHandle)
		{
		}

        public void SetCancelHandler(Action handler)
        {
            lock (_guard)
            {
                if (_isCanceled)
                {
                    // Handlers run while _guard is held, so a handler must not wait on another
                    // thread that uses this result.
                    handler();
                }
                else
                {
                    // Replaces any earlier handler; only the last one set before Cancel runs.
                    _handler = handler;
                }
            }
        }

        public bool IsCanceled { get { return _isCanceled; } }

        public void Cancel()
		{
            lock (_guard)
            {
                if (!_isCanceled)
                {
                    _isCanceled = true;

                    if (_handler != null)
                    {
                        _handler();
                    }
                }
            }
		}
	}
}
