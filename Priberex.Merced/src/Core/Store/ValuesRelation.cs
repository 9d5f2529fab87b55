/*
 * Holds one row as parallel arrays of column names and values, filled at construction, and serves
 * index lookups; indexes at or past the end read as null, default or an empty name.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace Priberex.Merced.Core.Store
{
    public class ValuesRelation : IRelation
    {
        private readonly string[] _names;
        private readonly object[] _values;

        public ValuesRelation(IEnumerable<string> names, IEnumerable<object> values)
        {
            _names = names.ToArray();
            _values = values.ToArray();
        }
        /// <summary>
        /// The pairs are enumerated twice, once for keys and once for values, so both arrays share
        /// one order.
        /// </summary>
        public ValuesRelation(IEnumerable<KeyValuePair<string, object>> pairs)
        {
            _names = pairs.Select(p => p.Key).ToArray();
            _values = pairs.Select(p => p.Value).ToArray();
        }
        public bool IsNull(int i)
        {
            return i >= _values.Length || _values[i] == null;
        }
        public T Get<T>(int i)
        {
            if (i < _values.Length)
            {
                // A direct cast, so a stored value of another type throws InvalidCastException.
                return (T)_values[i];
            }

            return default (T);
        }
        public string GetName(int i)
        {
            if (i < _names.Length)
            {
                return _names[i];
            }

            return String.Empty;
        }
        public int Length
        {
            // Counts values only; the names array can differ in length.
            get { return _values.Length; }
        }
    }
}
