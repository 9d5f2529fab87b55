/*
 * Filters and indexes collections of RDF triples. Every FindTriples overload ends in the one
 * taking a Func<RdfTriple, bool>. That overload filters lazily as the result is enumerated and
 * reads the source again on each enumeration. The typed overloads first keep triples whose
 * predicate Id equals the given predicate's, then cast them to RdfTriple<TSubject>. The two index
 * classes instead read the source once, in their constructors, and group triples into dictionaries
 * of lists, keyed either by a mapped key or by object id. Looking up a missing key returns a
 * shared empty array instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Priberex.Merced.Core.Rdf
{
    public static class RdfTripleIndexExtension
    {
        public static IEnumerable<RdfTriple<TSubject>> FindTriples<TSubject>(this IEnumerable<RdfTriple> triples, RdfPredicate<TSubject> predicate)
        {
            // Accepts every triple that has the predicate.
            return triples.FindTriples(predicate, (RdfTriple<TSubject> triple) => true);
        }

        public static IEnumerable<RdfTriple<TSubject>> FindTriples<TSubject>(this IEnumerable<RdfTriple> triples, RdfPredicate<TSubject> predicate, TSubject subject)
        {
            // subject must not be null, because Equals is called on it for each candidate.
            return triples.FindTriples(predicate, (TSubject s) => subject.Equals(s));
        }

        public static IEnumerable<RdfTriple<TSubject>> FindTriples<TSubject>(this IEnumerable<RdfTriple> triples, RdfPredicate<TSubject> predicate, Func<TSubject, bool> condition)
        {
            return triples.FindTriples(predicate, (RdfTriple<TSubject> triple) => condition(triple.Subject));
        }

        public static IEnumerable<RdfTriple<TSubject>> FindTriples<TSubject>(this IEnumerable<RdfTriple> triples, RdfPredicate<TSubject> predicate, Func<RdfTriple<TSubject>, bool> condition)
        {
            // Because && short-circuits, only triples with this predicate's Id reach the cast.
            // Each of them must really be an RdfTriple<TSubject>, or the cast throws.
            return triples.FindTriples(triple => triple.Predicate.Id == predicate.Id && condition((RdfTriple<TSubject>)triple)).Cast<RdfTriple<TSubject>>();
        }

        public static IEnumerable<RdfTriple> FindTriples(this IEnumerable<RdfTriple> triples, Func<RdfTriple, bool> condition)
        {
            foreach (RdfTriple triple in triples)
            {
                if (condition(triple))
                {
                    yield return triple;
                }
            }
        }

        public static IRdfIndexByKey<TSubject, TKey> CreateIndexByKey<TSubject, TKey>(this IEnumerable<RdfTriple> triples, RdfPredicate<TSubject> predicate, Func<RdfTriple<TSubject>, TKey> map)
        {
            return new RdfIndexByKey<TSubject, TKey>(triples, predicate, map);
        }

        public static IRdfIndexByObject CreateIndexByObject(this IEnumerable<RdfTriple> triples)
        {
            return new RdfIndexByObject(triples);
        }

        private class RdfIndexByKey<TSubject, TKey> : IRdfIndexByKey<TSubject, TKey>
        {
            /// <summary>
            /// Triples for which predicate.AsTyped returns null are skipped. The rest are grouped
            /// under map's key in source order, and a null key makes the dictionary throw.
            /// </summary>
            public RdfIndexByKey(IEnumerable<RdfTriple> triples, RdfPredicate<TSubject> predicate, Func<RdfTriple<TSubject>, TKey> map)
            {
                List<RdfTriple<TSubject>> keyTriples;
                foreach (RdfTriple triple in triples)
                {
                    RdfTriple<TSubject> typedTriple = predicate.AsTyped(triple);
                    if (typedTriple != null)
                    {
                        TKey key = map(typedTriple);
                        if (!_keyTriples.TryGetValue(key, out keyTriples))
                        {
                            keyTriples = new List<RdfTriple<TSubject>>();
                            _keyTriples.Add(key, keyTriples);
                        }
                        keyTriples.Add(typedTriple);
                    }
                }
            }

            #region IRdfIndexByKey Members

            public bool HasKey(TKey key)
            {
                return _keyTriples.ContainsKey(key);
            }

            public IEnumerable<TKey> Keys
            {
                get { return _keyTriples.Keys; }
            }

            public IEnumerable<RdfTriple<TSubject>> this[TKey key]
            {
                get
                {
                    List<RdfTriple<TSubject>> keyTriples;
                    // A found key returns the index's own list; a missing key returns the shared
                    // empty array.
                    return _keyTriples.TryGetValue(key, out keyTriples) ? keyTriples : __emptyList;
                }
            }

            #endregion

            private static readonly IEnumerable<RdfTriple<TSubject>> __emptyList = new RdfTriple<TSubject>[0];

            private readonly Dictionary<TKey, List<RdfTriple<TSubject>>> _keyTriples = new Dictionary<TKey, List<RdfTriple<TSubject>>>();
        }

        private class RdfIndexByObject : IRdfIndexByObject
        {
            public RdfIndexByObject(IEnumerable<RdfTriple> triples)
            {
                List<RdfTriple> objectTriples;
                foreach (RdfTriple triple in triples)
                {
                    // Groups every triple by ObjectId, with no predicate filter, and keeps source
                    // order within each object.
                    if (!_objectTriples.TryGetValue(triple.ObjectId, out objectTriples))
                    {
                        objectTriples = new List<RdfTriple>();
                        _objectTriples.Add(triple.ObjectId, objectTriples);
                    }
                    objectTriples.Add(triple);
                }
            }

            #region IRdfIndexByObject Members

            public bool HasObject(Identity objectId)
            {
                return _objectTriples.ContainsKey(objectId);
            }

            public IEnumerable<Identity> ObjectIds
            {
                get { return _objectTriples.Keys; }
            }

            public IEnumerable<RdfTriple> this[Identity objectId]
            {
                get
                {
                    List<RdfTriple> objectTriples;
                    return _objectTriples.TryGetValue(objectId, out objectTriples) ? objectTriples : __emptyList;
                }
            }

            #endregion

            private static readonly IEnumerable<RdfTriple> __emptyList = new RdfTriple[0];

            private readonly Dictionary<Identity, List<RdfTriple>> _objectTriples = new Dictionary<Identity, List<RdfTriple>>();
        }
    }
}
