/*
 * Runs a set of handlers against one shared state value and completes a single async result once
 * all of them have finished. The Create overloads pick a subclass by handler type and fall back to
 * a callback-only task when the list is empty. Plain actions are queued on the scheduler, continue
 * handlers start inline and report back through an AsyncCallback, and action-and-continue handlers
 * are queued and may start further continuations. Each subclass counts its outstanding work with
 * Interlocked and calls DoCallback when the count reaches zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Priberex.Threading
{
    public abstract class Task<TState>
        : TaskState<TState>
    {
        private readonly Scheduler _scheduler;
        private readonly IThreadingTrace _trace;
        private readonly TimeSpan _timeout;

        private Scheduler Scheduler { get { return _scheduler; } }
        private IThreadingTrace Trace { get { return _trace; } }
        private TimeSpan Timeout { get { return _timeout; } }

        private Task(
            TState state,
            Scheduler scheduler,
            AsyncCallback callback,
            object asyncState,
            bool requireWaitHandle,
            IThreadingTrace trace,
            TimeSpan timeout)
            : base(state, callback, asyncState, requireWaitHandle)
        {
            _scheduler = scheduler;
            _trace = trace;
            _timeout = timeout;
        }

        public static Task<TState> Create(
            TState state,
            Scheduler scheduler,
            AsyncCallback callback,
            object asyncState,
            IThreadingTrace trace,
            TimeSpan timeout)
        {
            return new CallbackTask(
                state,
                scheduler,
                callback,
                asyncState,
                trace,
                timeout);
        }

        public static Task<TState> Create(
            TState state,
            Scheduler scheduler,
            AsyncCallback callback,
            object asyncState,
            IEnumerable<Action<TState>> handlers,
            IThreadingTrace trace,
            TimeSpan timeout)
        {
            // ToArray enumerates the sequence once and lets an empty list route to the
            // callback-only task.
            var handlersArray = handlers.ToArray();

            if (handlersArray.Length == 0)
            {
                return Create(
                    state,
                    scheduler,
                    callback,
                    asyncState,
                    trace,
                    timeout);
            }

            return new ActionTask(
                state,
                scheduler,
                callback,
                asyncState,
                handlersArray,
                trace,
                timeout);
        }

        public static Task<TState> Create(
            TState state,
            Scheduler scheduler,
            AsyncCallback callback,
            object asyncState,
            IEnumerable<ContinueHandler<TState>> handlers,
            IThreadingTrace trace,
            TimeSpan timeout)
        {
            var handlersArray = handlers.ToArray();

            if (handlersArray.Length == 0)
            {
                return Create(
                    state,
                    scheduler,
                    callback,
                    asyncState,
                    trace,
                    timeout);
            }

            return new ContinueTask(
                state,
                scheduler,
                callback,
                asyncState,
                handlersArray,
                trace,
                timeout);
        }

        public static Task<TState> Create(
            TState state,
            Scheduler scheduler,
            AsyncCallback callback,
            object asyncState,
            IEnumerable<ActionAndContinueHandler<TState>> handlers,
            IThreadingTrace trace,
            TimeSpan timeout)
        {
            var handlersArray = handlers.ToArray();

            if (handlersArray.Length == 0)
            {
                return Create(
                    state,
                    scheduler,
                    callback,
                    asyncState,
                    trace,
                    timeout);
            }

            return new ActionAndContinueTask(
                state,
                scheduler,
                callback,
                asyncState,
                handlersArray,
                trace,
                timeout);
        }

        private void EnqueueCallback()
        {
            // Completion is posted to the scheduler instead of running inline; ContinueTask uses
            // this when it finishes inside its own constructor.
            Scheduler.Enqueue(() => DoCallback(), this, false, Trace, Timeout);
        }

        private class ContinueTask
            : Task<TState>
        {
            /// <summary>
            /// Starts at 1 as a guard held by the constructor, so continuations that complete
            /// synchronously during the loop cannot bring the count to zero before every handler
            /// has been started.
            /// </summary>
            private int _count = 1;

                public ContinueTask(
                TState state,
                Scheduler scheduler,
                AsyncCallback callback,
                object asyncState,
                ContinueHandler<TState>[] handlers,
                IThreadingTrace trace,
                TimeSpan timeout)
                : base(state, scheduler, callback, asyncState, true, trace, timeout)
            {
                try
                {
                    foreach (var handler in handlers)
                    {
                        // Incremented before the handler starts, because the handler may complete
                        // and call ContinueCallback before it returns.
                        Interlocked.Increment(ref _count);

                        // The task itself is passed as the async state; ContinueCallback casts
                        // AsyncState back to ContinueTask, so each handler must carry that state
                        // through to its IAsyncResult.
                        handler(State, ContinueCallback, this);
                    }
                }
                finally
                {
                    // Drops the guard, also when a handler throws. Example: two handlers raise the
                    // count to 3; if both finished synchronously it is 1 here and this decrement
                    // completes the task, posting the callback because the constructor is still
                    // running; otherwise the last ContinueCallback completes it inline.
                    TryComplete(true);
                }
            }

            private static void ContinueCallback(IAsyncResult ar)
            {
                ((ContinueTask)ar.AsyncState).TryComplete(false);
            }

            private void TryComplete(bool enqueue)
            {
                if (Interlocked.Decrement(ref _count) == 0)
                {
                    if (enqueue)
                    {
                        EnqueueCallback();
                    }
                    else
                    {
                        DoCallback();
                    }
                }
            }
        }

        private class ActionTask
            : Task<TState>
        {
            private int _count;

            public ActionTask(
                TState state,
                Scheduler scheduler,
                AsyncCallback callback,
                object asyncState,
                Action<TState>[] handlers,
                IThreadingTrace trace,
                TimeSpan timeout)
                : base(state, scheduler, callback, asyncState, true, trace, timeout)
            {
                // One count per handler; each queued action takes one away whether or not it
                // throws.
                _count = handlers.Length;

                EnqueueActions(handlers);
            }

            private void EnqueueActions(Action<TState>[] handlers)
            {
                for (var index = 0; index < handlers.Length; index++)
                {
                    Scheduler.Enqueue(DoAction, handlers[index], this, false, Trace, Timeout);
                }
            }

            private void DoAction(Action<TState> handler)
            {
                try
                {
                    handler(State);
                }
                finally
                {
                    // Decremented in finally so a throwing handler still counts as done; whichever
                    // thread reaches zero calls DoCallback directly.
                    if (Interlocked.Decrement(ref _count) == 0)
                    {
                        DoCallback();
                    }
                }
            }
        }

        private class ActionAndContinueTask
            : Task<TState>
        {
            private int _count;

            public ActionAndContinueTask(
                TState state,
                Scheduler scheduler,
                AsyncCallback callback,
                object asyncState,
                ActionAndContinueHandler<TState>[] handlers,
                IThreadingTrace trace,
                TimeSpan timeout)
                : base(state, scheduler, callback, asyncState, true, trace, timeout)
            {
                // Starts at the number of queued actions; each action may add one count for every
                // continuation it starts.
                _count = handlers.Length;

                EnqueueActions(handlers);
            }

            private void EnqueueActions(ActionAndContinueHandler<TState>[] handlers)
            {
                for (var index = 0; index < handlers.Length; index++)
                {
                    Scheduler.Enqueue(DoAction, handlers[index], this, false, Trace, Timeout);
                }
            }

            private void DoAction(ActionAndContinueHandler<TState> handler)
            {
                try
                {
                    // The action returns the continuations to start next; ToArray enumerates them
                    // once before any of them starts.
                    var handlers = handler(State).ToArray();

                    foreach (var newHandler in handlers)
                    {
                        // Counting each continuation before starting it keeps the total above zero
                        // until this action's own decrement and every continuation's callback have
                        // happened. Example: one action returning two continuations moves the
                        // count 1, 2, 3, then back to 0 after its finally and both callbacks.
                        Interlocked.Increment(ref _count);

                        newHandler(State, ContinueCallback, this);
                    }
                }
                finally
                {
                    // Releases this action's own count even if the action or a continuation start
                    // threw.
                    TryComplete();
                }
            }

            private static void ContinueCallback(IAsyncResult ar)
            {
                ((ActionAndContinueTask)ar.AsyncState).TryComplete();
            }

            private void TryComplete()
            {
                if (Interlocked.Decrement(ref _count) == 0)
                {
                    DoCallback();
                }
            }
        }

        private class CallbackTask
            : Task<TState>
        {
            /// <summary>
            /// Has no handlers, so it completes at once. A wait handle is requested only when
            /// created on UserInterfaceThread, where completion is posted to the scheduler;
            /// elsewhere DoCallback runs before the constructor returns.
            /// </summary>
            public CallbackTask(
                TState state,
                Scheduler scheduler,
                AsyncCallback callback,
                object asyncState,
                IThreadingTrace trace,
                TimeSpan timeout)
                : base(state, scheduler, callback, asyncState, UserInterfaceThread.IsCurrent, trace, timeout)
            {
                if (UserInterfaceThread.IsCurrent)
                {
                    EnqueueCallback();
                }
                else
                {
                    DoCallback();
                }
            }
        }
    }
}
