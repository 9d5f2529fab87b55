/*
 * Stores triples as key values, grouped per predicate and then per ObjectId. SetTriples fills
 * static per-predicate buffers and sorts each buffer's used range by ObjectId. It then calls the
 * store's SetKeyValues, using the predicate's Type as the generic argument through a cached
 * reflected method. Each group carries one ObjectId as the node and its triples' Subject values.
 * The buffers and the method cache are static, shared across calls and protected by one lock.
 * Buffers are reused with Length reset and cleared after each use.
 */
using System;
using System.Collections.Generic;
using Priberex.Merced.Core.Rdf;
using System.Reflection;

namespace Priberex.Merced.Core.Store.Rdf
{
    public static class RdfTripleStoreExtensions
    {
        /// <summary>
        /// Triples is a reusable array grown by GrowingArray. Only the first Length entries are
        /// valid for the current call.
        /// </summary>
        private class PredicateBuffer
        {
            public RdfPredicate Predicate;
            public RdfTriple[] Triples;
            public int Length;
        }

        private class TripleObjectIdComparer : IComparer<RdfTriple>
        {
            public int Compare(RdfTriple t0, RdfTriple t1)
            {
                return t0.ObjectId.CompareTo(t1.ObjectId);
            }
            private readonly HashSet<Identity>
                _h = new HashSet<Identity>();
        }

        /// <summary>
        /// Keyed by predicate id. Entries persist between calls, and each keeps the first
        /// RdfPredicate seen for its id.
        /// </summary>
        private static readonly Dictionary<Identity, PredicateBuffer>
            __buffers = new Dictionary<Identity, PredicateBuffer>();

        /// <summary>
        /// Closed generic methods, cached by the full name of the predicate type.
        /// </summary>
        private static readonly Dictionary<string, MethodInfo>
            __typedMethods = new Dictionary<string, MethodInfo>();

        private static readonly TripleObjectIdComparer
            __tripleObjectIdComparer = new TripleObjectIdComparer();

        private static readonly object
            __guard = new object();

        public static void SetTriples(this IStore store, IEnumerable<RdfTriple> triples)
        {
            // The lock is required because every call shares the same static buffers. Triples
            // whose predicate has no Type are ignored.
            lock (__guard) {
                // first reset Length to 0
                foreach (var buffer in __buffers.Values)
                    buffer.Length = 0;
                // now load up the buffers
                foreach (var t in triples) {
                    // get the predicate
                    var predicate = t.Predicate;
                    var predicateId = predicate.Id;
                    // continue if the predicate has no type
                    if (predicate.Type == null)
                        continue;
                    // get the buffer or create it if one doesn't exist
                    PredicateBuffer buffer;
                    // The post-increment on Length writes the triple at the current count and then
                    // advances it, growing the array as needed.
                    if (!__buffers.TryGetValue(predicateId, out buffer)) {
                        buffer = new PredicateBuffer {
                            Predicate = predicate
                        };
                        __buffers.Add(predicateId, buffer);
                    }
                    // load the triple into the buffer
                    GrowingArray.SetAt(ref buffer.Triples, buffer.Length++, t);
                }
                // now load the type arrays into the key store
                foreach (var buffer in __buffers.Values) {
                    // can't sort or process if the array is empty
                    if (buffer.Length == 0)
                        continue;
                    // sort the triples by object id
                    Array.Sort(buffer.Triples, 0, buffer.Length, __tripleObjectIdComparer);
                    // group the triples into node-value sets
                    SetPredicateTriples(store, buffer);
                    // clear the buffer
                    Array.Clear(buffer.Triples, 0, buffer.Length);
                }
            }
        }

        private static void SetPredicateTriples(IStore store, PredicateBuffer buffer)
        {
            var subjectType = buffer.Predicate.Type;
            MethodInfo typedMethod;
            // A type's generic method is built through reflection once and then reused.
            if (!__typedMethods.TryGetValue(subjectType.FullName, out typedMethod)) {
                var generic = typeof(RdfTripleStoreExtensions).GetMethod(
                    "SetPredicateTypedTriples",
                    BindingFlags.Static | BindingFlags.NonPublic
                );
                typedMethod = generic.MakeGenericMethod(subjectType);
                __typedMethods.Add(subjectType.FullName, typedMethod);
            }
            // SetKeyValues gets a lazy sequence over the buffer, and the buffer is cleared right
            // after this returns. The store must therefore enumerate the values during the call.
            // Exceptions from the typed method arrive wrapped in TargetInvocationException.
            typedMethod.Invoke(null, new object[] { store, buffer });
        }

        private static void SetPredicateTypedTriples<TSubject>(IStore store, PredicateBuffer buffer)
        {
            var predicate = buffer.Predicate;
            KeyPolicy policy;
            // Falls back to KeyPolicy.Default when the predicate carries no policy.
            if (!predicate.TryGet(out policy))
                policy = KeyPolicy.Default;
            store.SetKeyValues<TSubject>(
                predicate.Id,
                policy,
                YieldNodeValues<TSubject>(buffer)
            );
        }

        private static IEnumerable<KeyValuePair<Identity, IEnumerable<TSubject>>> YieldNodeValues<TSubject>(PredicateBuffer buffer)
        {
            var start = 0;
            // Requires Length of at least 1, which the caller ensures by skipping empty buffers.
            // Example: sorted ObjectIds [x, x, y] yield (x, entries 0 to 1), then (y, entry 2).
            var lastObjectId = buffer.Triples[0].ObjectId;
            for (var i = 1; i < buffer.Length; ++i) {
                var t = buffer.Triples[i];
                if (t.ObjectId != lastObjectId) {
                    yield return new KeyValuePair<Identity, IEnumerable<TSubject>>(lastObjectId, YieldValues<TSubject>(buffer, start, i));
                    start = i;
                    lastObjectId = t.ObjectId;
                }
            }
            yield return new KeyValuePair<Identity, IEnumerable<TSubject>>(lastObjectId, YieldValues<TSubject>(buffer, start, buffer.Length));
        }

        private static IEnumerable<TSubject> YieldValues<TSubject>(PredicateBuffer buffer, int start, int end)
        {
            // The cast throws InvalidCastException if a triple in the range is not an RdfTriple of
            // the predicate's type.
            for (var i = start; i < end; ++i)
                yield return (((RdfTriple<TSubject>)buffer.Triples[i]).Subject);
        }
    }
}
