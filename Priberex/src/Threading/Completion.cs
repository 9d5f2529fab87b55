/*
 * Pairs an asynchronous begin delegate with its end delegate. Begin starts the operation, passing
 * a MultiCompletion<T> as the async state, and returns a CompletionResult that can cancel it. When
 * the operation completes, the callback runs the end delegate and reports its value, together with
 * the slot index, to that MultiCompletion<T>.
 */
using System;

namespace Priberex.Threading
{
    public sealed class Completion<T>
    {
        public readonly CompletionBeginHandler BeginHandler;
        public readonly CompletionEndHandler<T> EndHandler;

        public Completion(CompletionBeginHandler beginHandler, CompletionEndHandler<T> endHandler)
        {
            this.BeginHandler = beginHandler;
            this.EndHandler = endHandler;
        }

        public CompletionResult<T> Begin(int index, MultiCompletion<T> state)
        {
            return new CompletionResult<T>(this.BeginHandler, this.EndHandler, index, state);
        }
    }

    public sealed class CompletionResult<T>
    {
        private readonly CompletionEndHandler<T> _endHandler;
        private readonly int _index;
        private readonly IAsyncResult _result;

        public CompletionResult(CompletionBeginHandler beginHandler, CompletionEndHandler<T> endHandler, int index, MultiCompletion<T> state)
        {
            this._endHandler = endHandler;
            this._index = index;

            // The fields the callback reads are set before beginHandler runs, because the callback
            // may run before it returns.
            this._result = beginHandler(CompleteCallback, state);
        }

        public void Cancel()
        {
            // Cancel does nothing unless the begin delegate returned an ICancelableAsyncResult.
            var cancel = this._result as ICancelableAsyncResult;
            if (cancel != null)
            {
                cancel.Cancel();
            }
        }

        private void CompleteCallback(IAsyncResult ar)
        {
            // Relies on beginHandler passing the state argument through as AsyncState.
            var state = (MultiCompletion<T>)ar.AsyncState;
            state.Complete(_index, _endHandler(ar));
        }
    }

    
}
