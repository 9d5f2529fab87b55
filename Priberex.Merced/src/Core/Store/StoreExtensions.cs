/*
 * Extensions over IStore that open scopes with no drop-on-dispose tables, no attached databases
 * and no causality. They also repack single values or key/value pairs into the batched
 * SetKeyValues and GetValues calls.
 */
namespace Priberex.Merced.Core.Store
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public static class StoreExtensions
    {
        /// <summary>
        /// One shared empty array, so opening a scope does not allocate a new list each time.
        /// </summary>
        private static readonly IEnumerable<String> EmptyTableNames = new String[0];

        public static IScope BeginReadWriteScope(this IStore store)
        {
            return store.BeginScope
            (
                isWriting: true,
                dropOnDisposeTableNames: EmptyTableNames,
                attachedDatabase: AttachedDatabase.EmptyList,
                causality: null
            );
        }

        public static IScope BeginReadOnlyScope(this IStore store)
        {
            return store.BeginScope
            (
                isWriting: false,
                dropOnDisposeTableNames: EmptyTableNames,
                attachedDatabase: AttachedDatabase.EmptyList,
                causality: null
            );
        }

        public static void SetKeyValue<T>(this IStore store, Identity nodeId, Identity keyId, KeyPolicy keyPolicy, T value)
        {
            // Wraps the single value in a one-element array and forwards it to the per-key
            // overload below.
            store.SetKeyValues(nodeId, keyId, keyPolicy, new T[] {value});
        }

        public static void SetKeyValues<T>(this IStore store, Identity nodeId, IEnumerable<KeyValuePair<Identity, T>> pairs, KeyPolicy keyPolicy)
        {
            // All groups are written in one read-write scope, and SetComplete runs only after
            // every group is written, so an exception from any group skips it.
            using (var scope = store.BeginReadWriteScope())
            {
                // Example: pairs (k1,a), (k2,b), (k1,c) make two calls, k1 with a and c, then k2
                // with b, in the order each key first appears.
                foreach (var grouping in pairs.GroupBy(p => p.Key, p => p.Value))
                {
                    store.SetKeyValues(nodeId, grouping.Key, keyPolicy, grouping);
                }

                scope.SetComplete();
            }
        }

        public static void SetKeyValues<T>(this IStore store, Identity nodeId, Identity keyId, KeyPolicy keyPolicy, IEnumerable<T> values)
        {
            // Repacks one node's values into the store's batched form: a single key with a
            // one-entry list mapping nodeId to the given sequence, passed on without being
            // enumerated here.
            store.SetKeyValues
            (
                            keyId, 
                keyPolicy, 
                new [] {
                    new KeyValuePair<Identity, IEnumerable<T>>
                    (
                        nodeId,
                        values
                    )
                }
            );
        }

        public static IEnumerable<T> GetValues<T>(this IStore store, Identity nodeId, Identity keyId, KeyPolicy keyPolicy)
        {
            // Wraps nodeId in a one-element array for the multi-node GetValues call.
            return store.GetValues<T>(new[] { nodeId }, keyId, keyPolicy);
        }
    }
}
