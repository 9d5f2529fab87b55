/*
 * Returns the value held in a ref field, filling it from the delegate while it is null.
 * SafeEvalAndFetch does the same while holding a lock on the caller's guard.
 */
using System;

namespace Priberex.Threading
{
    public static class Lazy
    {
        public static T EvalAndFetch<T>(ref T item, Func<T> evalItem)
        {
            if (item == null)
            {
                item = evalItem();
            }

            return item;
        }

        public static T SafeEvalAndFetch<T>(Object guard, ref T item, Func<T> evalItem)
        {
            lock (guard)
            {
                return EvalAndFetch(ref item, evalItem);
            }
        }
    }
}
