using System;
using System.Collections.Generic;
using System.Linq;
using Priberex.Merced.Utilities;

namespace Priberex.Merced.Core.Store
{
    /// <summary>
    /// Extends <see cref="FullTextSearchRuntime2"/> to allow for left joins with FTS tables.
    /// </summary>
    /// <remarks>
    /// <para>This was original an extension method to <see cref="FullTextSearchRuntime"/>,
    /// but is an extension method to <see cref="FullTextSearchRuntime2"/> to cause less
    /// changes in <see cref="HandleFullTextQueriesFromRdfQuery"/> during the upgrade to
    /// SQLite 3.x.</para>
    /// </remarks>
    public static class FullTextSearchRuntime2FoldingJoinExtension2
    {
        /// <summary>
        /// Selects a set of keys as an intersection of the given set of keys.
        /// </summary>
        /// <typeparam name="T">The type of values in the input <paramref name="keys"/>.</typeparam>
        /// <param name="runtime">The runtime instance this method is defined over.</param>
        /// <param name="searchString">A string that is understood by <see
        /// cref="FullTextSearchRuntime2.Query(string,IStatement,IParameter[])"/>.</param>
        /// <param name="keys">A map from keys to associated values that act as a filter to the
        /// set of results.</param>
        /// <param name="keyIndex">Indicates which column from the FTS table contains the keys
        /// to use to join against the filter map.</param>
        /// <param name="statement">The statement to get the search results from.</param>
        /// <param name="parameters">Parameters to use in searching from the full text search.</param>
        /// <returns>A map from keys to associated values from the inputted <paramref
        /// name="keys"/> which also
        /// have an entry in the results of a FTS query.</returns>
        /// <seealso cref="SelectUnion{T}(FullTextSearchRuntime2,string,IEnumerable{KeyValuePair{long,T}},int,T,Func{T,T,T},IStatement,IParameter[])"/>
        public static IEnumerable<KeyValuePair<long,T>> SelectIntersection<T>(
            this FullTextSearchRuntime2 runtime,
            string searchString,
            IEnumerable<KeyValuePair<long, T>> keys,
            int keyIndex,
            IStatement statement,
            params IParameter[] parameters)
        {
            // If keys is already a Dictionary it is used for lookups as it stands, without a copy;
            // this method only reads it and never mutates it. Any other sequence is copied, and
            // ToDictionary throws ArgumentException on a duplicate key.
            var dictionary = keys as Dictionary<long, T>;
            var resultMap = new Dictionary<long, T>();
            if (dictionary == null)
            {
                dictionary = keys.ToDictionary(p => p.Key, p => p.Value);
            }
            foreach (var relation in runtime.SelectRelations( searchString, new[] { statement }, parameters ))
            {
                // Column indexes are zero-based, and the overloads pass 0 for the first column.
                // The chosen column must hold an integer key.
                long relationKey = relation.Get<long>( keyIndex );
                T inputKeysTValue;
                if (dictionary.TryGetValue(relationKey, out inputKeysTValue))
                {
                    // A key can occur in several result rows, but the indexer assignment records
                    // it only once. Input keys that never appear in the results are dropped, and
                    // an empty input always yields an empty map even though the query still runs.
                    resultMap[relationKey] = inputKeysTValue;
                }
            }

            // The result is always a new map and never the caller's dictionary, so it is
            // independent of later changes to the input.
            return resultMap;
        }

        /// <inheritdoc cref="SelectIntersection{T}(FullTextSearchRuntime2,string,IEnumerable{KeyValuePair{long,T}},int,IStatement,IParameter[])" />
        /// <remarks>This version assumes the column to join against is the first.</remarks>
        public static IEnumerable<KeyValuePair<long,T>> SelectIntersection<T>(
            this FullTextSearchRuntime2 runtime,
            string searchString,
            IEnumerable<KeyValuePair<long, T>> keys,
            IStatement statement,
            params IParameter[] parameters)
        {
            // The named arguments and keyIndex 0 route this call to the overload that joins on the
            // first column.
            return runtime.SelectIntersection(
                searchString,
                keys,
                keyIndex: 0,
                statement: statement,
                parameters: parameters);
        }

        /// <summary>
        /// Selects a set of keys from the FTS table which have the <paramref name="keyIndex"
        /// /> column equal to the keys in the inputted <paramref name="keys"/> map.
        /// </summary>
        /// <typeparam name="T">The type of the map of discovered keys returned and the input keys and keyFolds.</typeparam>
        /// <param name="runtime">The runtime instance this method is defined over.</param>
        /// <param name="searchString">A string that is understood by <see
        /// cref="FullTextSearchRuntime2.Query(string,IStatement,IParameter[])"/>.</param>
        /// <param name="keys">A map from keys to associated values that act as a filter to the
        /// set of results.</param>
        /// <param name="keyIndex">Indicates which column from the FTS table contains the
        /// keys to use to join against the filter map.</param>
        /// <param name="keyFold">The initial value to use to fold with the results.</param>
        /// <param name="folding">A function that will be called to allow the map of discovered keys
        /// to adjust its value based on whether an inputted key exists in the result set.  Also
        /// allows the map of discovered keys to arrive at a final value.</param>
        /// <param name="statement">The statement to get the search results from.</param>
        /// <param name="parameters">Parameters to use in search of the full text search.</param>
        /// <returns>A map of the keys found in the results of a query where foldings indicate the merger with
        /// the input map of keys due to <paramref name="folding"/>.</returns>
        /// <seealso cref="SelectUnion{T}(FullTextSearchRuntime2,string,IEnumerable{KeyValuePair{long,T}},int,T,Func{T,T,T},IStatement,IParameter[])"/>
        public static IEnumerable<KeyValuePair<long,T>> SelectUnion<T>(
            this FullTextSearchRuntime2 runtime,
            string searchString,
            IEnumerable<KeyValuePair<long, T>> keys,
            int keyIndex,
            T keyFold,
            Func<T,T,T> folding,
            IStatement statement,
            params IParameter[] parameters)
        {
            // The input is always copied, even when it is a Dictionary, because the loop below
            // writes to the map. The caller's collection is never changed. Duplicate input keys
            // throw ArgumentException.
            var dictionary = keys.ToDictionary(p => p.Key, p => p.Value);
            foreach (var relation in runtime.SelectRelations( searchString, new[] { statement }, parameters ))
            {
                long relationKey = relation.Get<long>(keyIndex);
                T inputKeysTValue;
                if (dictionary.TryGetValue(relationKey, out inputKeysTValue))
                {
                    // The current value is the first argument and keyFold the second. Folding runs
                    // once per matching row, so repeats accumulate. For example, with input {5:1},
                    // keyFold 10 and addition, two rows with key 5 give 1+10=11 and then 11+10=21.
                    dictionary[relationKey] = folding(inputKeysTValue, keyFold);
                }
                else
                {
                    // A key found only in the results takes keyFold unchanged, and folding is not
                    // called for it. A second row with the same key then folds against that stored
                    // keyFold.
                    dictionary.Add(relationKey, keyFold);
                }
            }

            // This is a union, so every input key is kept whether or not it matched, along with
            // every key found in the results.
            return dictionary;
        }

        /// <inheritdoc cref="SelectUnion{T}(FullTextSearchRuntime2,string,IEnumerable{KeyValuePair{long,T}},int,T,Func{T,T,T},IStatement,IParameter[])" />
        /// <remarks>This version assumes the column to join against is the first.</remarks>
        public static IEnumerable<KeyValuePair<long,T>> SelectUnion<T>(
            this FullTextSearchRuntime2 runtime,
            string searchString,
            IEnumerable<KeyValuePair<long, T>> keys,
            T keyFold,
            Func<T,T,T> folding,
            IStatement statement,
            params IParameter[] parameters)
        {
            // The named arguments select the keyFold overload. When T is int, the foldIndex
            // overload has the same positional shape and the call would be ambiguous.
            return runtime.SelectUnion(
                searchString,
                keys,
                keyIndex: 0,
                keyFold: keyFold,
                folding: folding,
                statement: statement,
                parameters: parameters);
        }

        /// <summary>
        /// Selects a set of keys from the FTS table which have the <paramref name="keyIndex"
        /// /> equal to the keys in the inputted <paramref name="keys"/> map.
        /// </summary>
        /// <typeparam name="T">The type of the map of discovered keys returned and of the folds.</typeparam>
        /// <param name="runtime">The runtime instance this method is defined over.</param>
        /// <param name="searchString">A string that is understood by <see
        /// cref="FullTextSearchRuntime2.Query(string,IStatement,IParameter[])"/>.</param>
        /// <param name="keys">A map from keys to associated values that act as a filter to the
        /// set of results.</param>
        /// <param name="keyIndex">Indicates which column from the FTS table contains the keys
        /// to use to join against the filter map.</param>
        /// <param name="foldIndex">Indicates which column from the FTS table contains the folds
        /// to use to join against the filter map.</param>
        /// <param name="folding">A function that will be called to allow the map of discovered keys
        /// to adjust its value based on whether an inputted key exists in the result set.  Also
        /// allows the map of discovered keys to arrive at a final value.</param>
        /// <param name="statement">The statement to get the search results from.</param>
        /// <param name="parameters">Parameters to use in searching from the full text search.</param>
        /// <returns>A map of the keys found in the results of a query where foldings indicate andy
        /// merger with the input map of keys due to <paramref name="folding"/>.</returns>
        public static IEnumerable<KeyValuePair<long, T>> SelectUnion<T>(
            this FullTextSearchRuntime2 runtime,
            string searchString,
            IEnumerable<KeyValuePair<long, T>> keys,
            int keyIndex,
            int foldIndex,
            Func<T, T, T> folding,
            IStatement statement,
            params IParameter[] parameters)
        {
            var dictionary = keys.ToDictionary(p => p.Key, p => p.Value);
            foreach (var relation in runtime.SelectRelations(
                searchString,
                new[] { statement },
                parameters))
            {
                long relationKey = relation.Get<long>(keyIndex);
                // The fold value comes from the row itself, so the foldIndex column must be
                // readable as T.
                var relationFold = relation.Get<T>(foldIndex);
                T inputKeysTValue;
                if (dictionary.TryGetValue(relationKey, out inputKeysTValue))
                {
                    // For example, input {7:"a"} with rows (7,"b") and (9,"c") and string
                    // concatenation gives {7:"ab", 9:"c"}. A key seen twice keeps folding in row
                    // order.
                    dictionary[relationKey] = folding(inputKeysTValue, relationFold);
                }
                else
                {
                    dictionary.Add(relationKey, relationFold);
                }
            }

            return dictionary;
        }

        /// <inheritdoc cref="SelectUnion{T}(FullTextSearchRuntime2,string,IEnumerable{KeyValuePair{long,T}},int,int,Func{T,T,T},IStatement,IParameter[])" />
        /// <remarks>In this version, the key column is assumed to be the first.</remarks>
        public static IEnumerable<KeyValuePair<long, T>> SelectUnion<T>(
            this FullTextSearchRuntime2 runtime,
            string searchString,
            IEnumerable<KeyValuePair<long, T>> keys,
            int foldIndex,
            Func<T, T, T> folding,
            IStatement statement,
            params IParameter[] parameters)
        {
            // The named foldIndex argument picks the column-fold overload over the keyFold one.
            // Both match positionally when T is int.
            return runtime.SelectUnion(
                searchString,
                keys,
                keyIndex: 0,
                foldIndex: foldIndex,
                folding: folding,
                statement: statement,
                parameters: parameters);
        }

        /// <inheritdoc cref="SelectUnion{T}(FullTextSearchRuntime2,string,IEnumerable{KeyValuePair{long,T}},int,T,Func{T,T,T},IStatement,IParameter[])" />
        /// <overloads>
        /// <summary>
        /// Selects a dictionary of keys from the keyIndex column of a search string result in a full text search table.
        /// </summary>
        /// </overloads>
        /// <remarks>This version doesn't take input keys in, so its return type is a
        /// dictionary of key type and the keyFold type.  This is also a 1-column return type,
        /// which helpful in searches which only create 1 column.</remarks>
        public static IEnumerable<KeyValuePair<long, T>> SelectKeys<T>(
            this FullTextSearchRuntime2 runtime,
            string searchString,
            int keyIndex,
            T keyFold,
            IStatement statement,
            params IParameter[] parameters)
        {
            // With no input keys, every key found maps to keyFold. The folding discards the stored
            // value, so repeated rows still leave keyFold.
            return runtime.SelectUnion(
                searchString,
                new KeyValuePair<long, T>[0], // key-value pairs are of keys & their folds
                keyIndex,
                keyFold,
                (_, inputFold) => inputFold,
                statement,
                parameters);
        }

        /// <summary>
        /// Selects a dictionary of keys from the first column of a search string result in a full text search table
        /// </summary>
        /// <remarks>This version doesn't take input keys in, so its return type is a
        /// dictionary of key type and the keyFold type.  This is also a 1-column return
        /// type, which is helpful in searches which only create 1 column.</remarks>
        public static IEnumerable<KeyValuePair<long, T>> SelectKeys<T>(
            this FullTextSearchRuntime2 runtime,
            string searchString,
            T keyFold,
            IStatement statement,
            params IParameter[] parameters)
        {
            // The named keyFold argument selects the keyFold overload. When T is int, the
            // foldIndex overload has the same positional shape.
            return runtime.SelectKeys(
                searchString,
                keyIndex: 0,
                keyFold: keyFold,
                statement: statement,
                parameters: parameters);
        }

        /// <inheritdoc cref="SelectKeys{T}(FullTextSearchRuntime2,string,int,T,IStatement,IParameter[])" />
        /// <overloads>
        /// <summary>
        /// Selects a dictionary of keys from the keyIndex column of a search string result in a full text search table.
        /// </summary>
        /// </overloads>
        /// <remarks>This version depends upon a folding against fold values from a foldIndex.</remarks>
        public static IEnumerable<KeyValuePair<long, T>> SelectKeys<T>(
            this FullTextSearchRuntime2 runtime,
            string searchString,
            int keyIndex,
            int foldIndex,
            IStatement statement,
            params IParameter[] parameters)        
        {
            // The folding keeps only its second argument, so a key found in several rows ends with
            // the fold value of the last row read.
            return runtime.SelectUnion(
                searchString,
                new KeyValuePair<long, T>[0], // key-value pairs are of keys & their folds
                keyIndex: keyIndex,
                foldIndex: foldIndex,
                folding: (_, inputFold) => inputFold,
                statement: statement,
                parameters: parameters);
        }

        /// <summary>
        /// Selects a dictionary of keys from the first column of a search string result in a full text search table
        /// </summary>
        /// <remarks>This version depends upon a folding against fold values from a foldIndex.</remarks>
        public static IEnumerable<KeyValuePair<long, T>> SelectKeys<T>(
            this FullTextSearchRuntime2 runtime,
            string searchString,
            int foldIndex,
            IStatement statement,
            params IParameter[] parameters)
        {
            // T must be given explicitly because no argument has type T to infer it from. The
            // named arguments select the keyIndex/foldIndex overload.
            return runtime.SelectKeys<T>(
                searchString,
                keyIndex: 0,
                foldIndex: foldIndex,
                statement: statement,
                parameters: parameters);
        }
    }
}
