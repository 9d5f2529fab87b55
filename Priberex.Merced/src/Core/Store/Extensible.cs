/*
 * Acts as a bag of extension objects keyed by exact runtime type; Set keeps one entry per type,
 * and lookups return the first matching entry.
 */
using System.Collections.Generic;

namespace Priberex.Merced.Core.Store
{
    public class Extensible : List<object>
    {
        #region Constructors

        public Extensible()
            : base(0)
        { }

        public Extensible(Extensible from)
        {
            if (null != from) AddRange(from);
        }

        #endregion

        public T Get<T>()
        {
            T value;
            // On a miss this returns default(T), which looks the same as a stored default; use
            // TryGet to tell them apart.
            return (TryGet(out value)) ? value : default(T);
        }

        public bool TryGet<T>(out T value)
        {
            for (int i = 0; i < Count; i++)
            {
                object obj = this[i];
                // Only the exact runtime type matches, so asking for a base class or interface
                // never finds a derived instance.
                if (obj.GetType() == typeof(T))
                {
                    value = (T)obj;
                    return true;
                }
            }
            value = default(T);
            return false;
        }

        public void Set<T>(T value)
        {
            for (int i = 0; i < Count; i++)
            {
                object obj = this[i];
                if (obj.GetType() == typeof(T))
                {
                    // Replaces in place, keeping the entry's position; a type not yet present is
                    // appended.
                    this[i] = value;
                    return;
                }
            }
            Add(value);
        }
    }
}
