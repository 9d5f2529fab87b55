/*
 * Reverses a comparer by calling it with its arguments swapped, so sorts that use it run
 * descending; a missing or null source falls back to the type's default comparer.
 */
using System.Collections.Generic;

namespace Priberex.Collections.Generic
{
    public class ReverseComparer<T> : IComparer<T>
    {
        private readonly IComparer<T> _sourceComparer;

        public ReverseComparer()
            : this(Comparer<T>.Default)
        { }

        public ReverseComparer(IComparer<T> sourceComparer)
        {
            _sourceComparer = sourceComparer ?? Comparer<T>.Default;
        }
        #region Implementation of IComparer<T>

        public int Compare(T x, T y)
        {
            return _sourceComparer.Compare(y, x);
        }

        #endregion
    }
}
