/*
 * Read-only index of RdfTriple entries grouped by key, with a key test, key enumeration and lookup
 * by key.
 */
using System.Collections.Generic;

namespace Priberex.Merced.Core.Rdf
{
    public interface IRdfIndexByKey<TSubject, TKey>
    {
        bool HasKey(TKey key);
        IEnumerable<TKey> Keys { get; }
        IEnumerable<RdfTriple<TSubject>> this[TKey key] { get; }
    }
}
