/*
 * Pairs one caller-supplied state value, fixed at construction and read through State, with a
 * cancelable async result; the three-argument constructor always requests a wait handle.
 */
using System;

namespace Priberex.Threading
{
    public class TaskState<TState>
        : CancelableAsyncResult
    {
        private readonly TState _state;
        public TState State { get { return _state; } }

        public TaskState(
            TState state,
            AsyncCallback callback,
            object asyncState)
            : this(state, callback, asyncState, true)
        {
        }

        public TaskState(
            TState state,
            AsyncCallback callback,
            object asyncState,
            bool requireWaitHandle)
            : base(callback, asyncState, requireWaitHandle)
        {
            _state = state;
        }
    }
}
