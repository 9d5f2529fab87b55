/*
 * Extension methods that run one full-text statement through SelectRelations and reduce the
 * returned relations to Int64 keys read from one column. Intersection keeps only keys that also
 * appear in the caller's set, and union adds every key it reads to a copy of the caller's keys.
 * SelectKeys is a union that starts from an empty set. Overloads without keyIndex read column 0.
 * Every result is a HashSet, so duplicates collapse and no order is promised.
 */
namespace Priberex.Merced.Core.Store
{
    using System;
    using System.Collections.Generic;

    public static class FullTextSearchRuntime2JoinExtension2
    {
        public static IEnumerable<Int64> SelectIntersection
        (
            this FullTextSearchRuntime2 runtime,
            String searchString,
            IEnumerable<Int64> keys,
            Int32 keyIndex,
            IStatement statement,
            params IParameter[] parameters
        )
        {
            // An existing HashSet is used as is for lookups and never modified; any other sequence
            // is copied once into a set so each Contains check is constant time.
            var keySet = keys as HashSet<Int64> ?? new HashSet<Int64>(keys);
            // Example: keys {1,2,3} and relation key values 2, 2, 5 give {2}; 5 is dropped because
            // it is not in keys, and the second 2 collapses.
            var resultSet = new HashSet<Int64>();

            foreach (var relation in runtime.SelectRelations(searchString, new[] { statement }, parameters))
            {
                var key = relation.Get<Int64>(keyIndex);

                if (keySet.Contains(key))
                {
                    resultSet.Add(key);
                }
            }

            return resultSet;
        }

        public static IEnumerable<Int64> SelectIntersection
        (
            this FullTextSearchRuntime2 runtime,
            String searchString,
            IEnumerable<Int64> keys,
            IStatement statement,
            params IParameter[] parameters
        )
        {
            // Same as the overload above, reading the key from column 0 of each relation.
            return runtime.SelectIntersection(searchString, keys, 0, statement, parameters);
        }

        public static IEnumerable<Int64> SelectUnion
        (
            this FullTextSearchRuntime2 runtime,
            String searchString,
            IEnumerable<Int64> keys,
            Int32 keyIndex,
            IStatement statement,
            params IParameter[] parameters
        )
        {
            // The caller's keys are copied into a new set, so the caller's collection is not
            // changed. Example: keys {1,2} and relation values 2, 7 give {1,2,7}.
            var resultSet = new HashSet<Int64>(keys);

            foreach (var relation in runtime.SelectRelations(searchString, new[] { statement }, parameters))
            {
                resultSet.Add(relation.Get<Int64>(keyIndex));
            }

            return resultSet;
        }

        public static IEnumerable<Int64> SelectUnion
        (
            this FullTextSearchRuntime2 runtime,
            String searchString,
            IEnumerable<Int64> keys,
            IStatement statement,
            params IParameter[] parameters
        )
        {
            return runtime.SelectUnion(searchString, keys, 0, statement, parameters);
        }

        public static IEnumerable<Int64> SelectKeys
        (
            this FullTextSearchRuntime2 runtime,
            String searchString,
            Int32 keyIndex,
            IStatement statement,
            params IParameter[] parameters
        )
        {
            // Starting from an empty array makes the union equal to just the distinct keys read
            // from the relations.
            var empty = new Int64[0];

            return runtime.SelectUnion
            (
                searchString,
                empty,
                keyIndex,
                statement,
                parameters
            );
        }

        public static IEnumerable<Int64> SelectKeys
        (
            this FullTextSearchRuntime2 runtime,
            String searchString, 
            IStatement statement,
            params IParameter[] parameters
        )
        {
            // Reads the key from column 0 of each relation.
            return runtime.SelectKeys(searchString, 0, statement, parameters);
        }
    }
}
