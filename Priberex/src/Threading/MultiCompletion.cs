/*
 * Starts a set of completions together and hands each result to a subclass as it arrives. The
 * constructor drops null entries and sizes the results array and the outstanding count to what is
 * left. Begin starts each completion with its index and this object, and keeps what it returns so
 * that Cancel can reach it. Complete counts down atomically and tells the subclass whether this
 * call was the last; the last call also stops the stopwatch that has run since construction.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;

namespace Priberex.Threading
{
    public abstract class MultiCompletion<T> : ICancelable
    {
        private readonly Completion<T>[] _completions;
        private readonly CompletionResult<T>[] _results;
        private readonly Stopwatch _sw = Stopwatch.StartNew();
        private int _incompleteCount;

        public MultiCompletion(IEnumerable<Completion<T>> completions)
        {
            _completions = completions.Where(c => c != null).ToArray();
            _results = new CompletionResult<T>[_completions.Length];
            _incompleteCount = _completions.Length;
        }

        public void Begin()
        {
            for (var i = 0; i < _results.Length; i++)
            {
                _results[i] = _completions[i].Begin(i, this);
            }
        }

        public void Cancel()
        {
            for (var i = 0; i < _results.Length; i++)
            {
                // A slot stays null until Begin reaches it, so Cancel called before or during
                // Begin skips completions not yet started.
                if (_results[i] != null)
                {
                    _results[i].Cancel();
                }
            }
        }

        internal void Complete(int index, T value)
        {
            // The decrement is atomic, and its returned value is used, so only one caller
            // can see zero.
            var remaining = Interlocked.Decrement(ref _incompleteCount);
            
            var allComplete = remaining == 0;
            if (allComplete)
            {
                _sw.Stop();
            }

            OnNextComplete(index, value, allComplete);
        }

        protected abstract void OnNextComplete(int index, T value, bool allComplete);

        public long ElapsedMilliseconds { get { return _sw.ElapsedMilliseconds; } }

        public int Count { get { return _results.Length; } }

        public CompletionResult<T> this[int i] { get { return _results[i]; } }
    }
}
