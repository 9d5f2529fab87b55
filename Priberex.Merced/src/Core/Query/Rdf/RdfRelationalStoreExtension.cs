/*
 * Extension methods that run relational store queries and hand back fully loaded node sequences.
 * Each SelectNodes overload fills in defaults and forwards to a fuller one. The fullest non-paging
 * ones build an ordered statement list with GetStatements, run it through SelectRelations, turn
 * relations into nodes with ToNodes and wrap the result in NodePagingEnumerable. Paging overloads
 * first get a total, return EmptyNodes when it is zero, and otherwise either add a limiter
 * statement or fall back to the full load. The kernel comes from a statement, a key set, a folded
 * key/value set or a full-text search runtime.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Priberex.Filter;
using Priberex.Merced.Core.Query;
using Priberex.Merced.Core.Store;
using Priberex.Merced.Utilities;

namespace Priberex.Merced.Core.Query.Rdf
{
    public static class RdfRelationalStoreExtension
    {
        /// <summary>
        /// Shared empty result that every paging overload returns when the total is zero; it holds
        /// no nodes and reports TotalCount and PageCount of 0, and callers receive this same
        /// instance each time.
        /// </summary>
        public static IPagingEnumerable<INode> EmptyNodes = new NodePagingEnumerable();

        #region nonfolding joins

        #region non-paging select

        public static IPagingEnumerable<INode> SelectNodes(this IRelationalStore store, IStatement kernel, params IParameter[] parameters)
        {
            // An empty decorator array and a null orderer are supplied; the cast to IStatement
            // makes the null bind to the orderer parameter of the overload below rather than to
            // the params array.
            return store.SelectNodes(kernel, new IStatement[0], (IStatement)null, parameters);
        }

        public static IPagingEnumerable<INode> SelectNodes(this IRelationalStore store, IStatement kernel, IStatement decorator, params IParameter[] parameters)
        {
            return store.SelectNodes(kernel, new[] { decorator }, (IStatement)null, parameters);
        }

        public static IPagingEnumerable<INode> SelectNodes(this IRelationalStore store, IStatement kernel, IEnumerable<IStatement> decorators, params IParameter[] parameters)
        {
            return store.SelectNodes(kernel, decorators, (IStatement)null, parameters);
        }

        public static IPagingEnumerable<INode> SelectNodes(
            this IRelationalStore store,
            IStatement kernel,
            IEnumerable<IStatement> decorators,
            IStatement orderer,
            params IParameter[] parameters)
        {
            // An empty search string is the default, passed on to ToNodes and from there to each
            // RdfNodeFactory.
            return store.SelectNodes(kernel, decorators, orderer, String.Empty, parameters);
        }

        public static IPagingEnumerable<INode> SelectNodes(
            this IRelationalStore store,
            IStatement kernel,
            IEnumerable<IStatement> decorators,
            IStatement orderer,
            string searchString,
            params IParameter[] parameters)
        {
            // Statements go out as kernel, orderer, decorators; the relations are turned into
            // nodes and copied into an array at once, so TotalCount here equals the number of
            // nodes built, which can be below the number of relations because ToNodes skips the
            // ones it cannot convert.
            return new NodePagingEnumerable(store
                .SelectRelations(GetStatements(kernel, null, null, orderer, null, decorators), parameters)
                .ToNodes(searchString));
        }


        public static IPagingEnumerable<INode> SelectNodes(
            this IRelationalStore store,
            IStatement kernel,
            IEnumerable<IStatement> filters,
            IEnumerable<IStatement> decorators,
            IStatement orderer,
            string searchString,
            params IParameter[] parameters)
        {
            // Same as the overload above, with the filter statements yielded right after the
            // kernel.
            return new NodePagingEnumerable(store
                .SelectRelations(GetStatements(kernel, filters, null, orderer, null, decorators), parameters)
                .ToNodes(searchString));
        }

        #endregion

        #region paging select

        public static IPagingEnumerable<INode> SelectNodes(this IRelationalStore store, IStatement kernel, PagingSettings pagingSettings, params IParameter[] parameters)
        {
            // A kernel alone with paging: null filters, an empty decorator list and a null orderer
            // are forwarded, ending in the full paging overload below.
            return store.SelectNodes(kernel, null, new IStatement[0], null, pagingSettings, parameters);
        }

        public static IPagingEnumerable<INode> SelectNodes(this IRelationalStore store, IStatement kernel, IStatement decorator, PagingSettings pagingSettings, params IParameter[] parameters)
        {
            return store.SelectNodes(kernel, null, new[] { decorator }, null, pagingSettings, parameters);
        }

        public static IPagingEnumerable<INode> SelectNodes(this IRelationalStore store, IStatement kernel, IEnumerable<IStatement> decorators, PagingSettings pagingSettings, params IParameter[] parameters)
        {
            return store.SelectNodes(kernel, null, decorators, null, pagingSettings, parameters);
        }

        public static IPagingEnumerable<INode> SelectNodes(
            this IRelationalStore store,
            IStatement kernel,
            IEnumerable<IStatement> filters,
            IEnumerable<IStatement> decorators,
            IStatement orderer,
            PagingSettings pagingSettings,
            params IParameter[] parameters)
        {
            return store.SelectNodes(kernel, filters, decorators, orderer, pagingSettings, String.Empty, parameters);
        }


        public static IPagingEnumerable<INode> SelectNodes(
            this IRelationalStore store,
            IStatement kernel,
            IEnumerable<IStatement> filters,
            IEnumerable<IStatement> decorators,
            IStatement orderer,
            PagingSettings pagingSettings,
            string searchString,
            params IParameter[] parameters)
        {
            // Counting runs first as its own query built from kernel, filters and a count(*)
            // statement over [kernel]; the long result is cast to int and becomes the TotalCount
            // reported for a limited page.
            int totalCount = (int)store.SelectScalar<long>(GetStatementsWithCounter(store, kernel, filters), parameters);
            // Nothing matches, so no relation query runs and the shared empty instance is
            // returned.
            if (totalCount == 0)
                return EmptyNodes;

            //cargar los nodos
            if (pagingSettings.HasLimit)
            {
                // The limit applies when there is no threshold or the total exceeds it. Example:
                // limit 50, threshold 200; a total of 150 fails 200 < 150 and all 150 are loaded,
                // while a total of 500 loads a limited page whose TotalCount is 500.
                if (!pagingSettings.HasThreshold || pagingSettings.ThresholdCount < totalCount)
                {
                    // The limiter restricts the kernel to LimitCount rows and comes before the
                    // decorators in the statement list, so PageCount is what was loaded while
                    // TotalCount is the counted total.
                    return new NodePagingEnumerable(store
                        .SelectRelations(GetStatementsWithLimiter(store, kernel, filters, orderer, pagingSettings.LimitCount, decorators), parameters)
                        .ToNodes(searchString), totalCount);
                }
            }

            //devolver todos los nodos
            return SelectNodes(store, kernel, filters, decorators, orderer, searchString, parameters);
        }

        #endregion

        #endregion
        #region for RdfReference

        #region nonfolding joins

        #region non-paging select

        /// <summary>
        /// In the key-based overloads the given keys stand in for the kernel, so GetStatements gets
        /// a null kernel and SelectRelations receives the keys separately.
        /// </summary>
        public static IPagingEnumerable<INode> SelectNodes(this IRelationalStore store, IEnumerable<long> kernelKeys, IEnumerable<IStatement> decorators)
        {
            return store.SelectNodes(kernelKeys, null, decorators, null);
        }

        public static IPagingEnumerable<INode> SelectNodes(
            this IRelationalStore store,
            IEnumerable<long> kernelKeys,
            IEnumerable<IStatement> filters,
            IEnumerable<IStatement> decorators,
            IStatement orderer,
            params IParameter[] parameters)
        {
            return store.SelectNodes(kernelKeys, filters, decorators, orderer, String.Empty, parameters);
        }

        public static IPagingEnumerable<INode> SelectNodes(
            this IRelationalStore store,
            IEnumerable<long> kernelKeys,
            IEnumerable<IStatement> filters,
            IEnumerable<IStatement> decorators,
            IStatement orderer,
            string searchString,
            params IParameter[] parameters)
        {
            return new NodePagingEnumerable(store
                .SelectRelations(kernelKeys, GetStatements(null, filters, null, orderer, null, decorators), parameters)
                .ToNodes(searchString));
        }

        #endregion

        #region paging select

        public static IPagingEnumerable<INode> SelectNodes(this IRelationalStore store, IEnumerable<long> kernelKeys, IEnumerable<IStatement> decorators, PagingSettings pagingSettings)
        {
            return store.SelectNodes(kernelKeys, null, decorators, null, pagingSettings);
        }

        public static IPagingEnumerable<INode> SelectNodes(
            this IRelationalStore store,
            IEnumerable<long> kernelKeys,
            IEnumerable<IStatement> filters,
            IEnumerable<IStatement> decorators,
            IStatement orderer,
            PagingSettings pagingSettings)
        {
            return store.SelectNodes(kernelKeys, filters, decorators, orderer, pagingSettings, String.Empty);
        }

        public static IPagingEnumerable<INode> SelectNodes(
            this IRelationalStore store,
            IEnumerable<long> kernelKeys,
            IEnumerable<IStatement> filters,
            IEnumerable<IStatement> decorators,
            IStatement orderer,
            PagingSettings pagingSettings,
            string searchString,
            params IParameter[] parameters)
        {
            int totalCount;
            // A HashSet gives its count without enumerating; any other sequence is counted with
            // Count(), which walks it unless it is a collection, so a lazy sequence is evaluated
            // here just to count it.
            var kernelKeysHashSet = kernelKeys as HashSet<long>;
            if (kernelKeysHashSet != null)
            {
                totalCount = kernelKeysHashSet.Count;
            }
            else
            {
                totalCount = kernelKeys.Count();
            }

            // The total is the number of keys, taken before any filter runs, so with filters a
            // limited page can hold fewer nodes than TotalCount; an empty key set returns at once
            // without querying.
            if (totalCount == 0)
                return EmptyNodes;

            //cargar los nodos
            if (pagingSettings.HasLimit)
            {
                //ver el threshold
                if (!pagingSettings.HasThreshold || pagingSettings.ThresholdCount < totalCount)
                {
                    // Same threshold rule as the statement-kernel overload; the limiter is built
                    // with a null kernel because the keys take its place.
                    return new NodePagingEnumerable(store
                        .SelectRelations(kernelKeys, GetStatementsWithLimiter(store, null, filters, orderer, pagingSettings.LimitCount, decorators), parameters)
                        .ToNodes(searchString), totalCount);
                }
            }

            //devolver todos los nodos correspondientes a los keys
            return store.SelectNodes(kernelKeys, filters, decorators, orderer, searchString, parameters);
        }

        #endregion

        #endregion

        #region folding joins

        #region non-paging select

        /// <summary>
        /// Folding overloads take key/value pairs plus a fold name, both handed to SelectRelations
        /// next to the statements; this class never reads the values of type T.
        /// </summary>
        public static IPagingEnumerable<INode> SelectNodes<T>(
            this IRelationalStore store,
            IEnumerable<KeyValuePair<long, T>> kernelKeys,
            string foldName,
            IEnumerable<IStatement> decorators)
        {
            return store.SelectNodes(kernelKeys, foldName, null, decorators, null);
        }

        public static IPagingEnumerable<INode> SelectNodes<T>(
            this IRelationalStore store,
            IEnumerable<KeyValuePair<long, T>> kernelKeys,
            string foldName,
            IEnumerable<IStatement> filters,
            IEnumerable<IStatement> decorators,
            IStatement orderer,
            params IParameter[] parameters)
        {
            return store.SelectNodes(kernelKeys, foldName, filters, decorators, orderer, String.Empty, parameters);
        }

        public static IPagingEnumerable<INode> SelectNodes<T>(
            this IRelationalStore store,
            IEnumerable<KeyValuePair<long, T>> kernelKeys,
            string foldName,
            IEnumerable<IStatement> filters,
            IEnumerable<IStatement> decorators,
            IStatement orderer,
            string searchString,
            params IParameter[] parameters)
        {
            return new NodePagingEnumerable(store
                .SelectRelations(kernelKeys, foldName, GetStatements(null, filters, null, orderer, null, decorators), parameters)
                .ToNodes(searchString));
        }

        #endregion

        #region paging select

        public static IPagingEnumerable<INode> SelectNodes<T>(
            this IRelationalStore store,
            IEnumerable<KeyValuePair<long, T>> kernelKeys,
            string foldName,
            IEnumerable<IStatement> decorators,
            PagingSettings pagingSettings)
        {
            return store.SelectNodes(kernelKeys, foldName, null, decorators, null, pagingSettings);
        }

        public static IPagingEnumerable<INode> SelectNodes<T>(
            this IRelationalStore store,
            IEnumerable<KeyValuePair<long, T>> kernelKeys,
            string foldName,
            IEnumerable<IStatement> filters,
            IEnumerable<IStatement> decorators,
            IStatement orderer,
            PagingSettings pagingSettings,
            params IParameter[] parameters)
        {
            return store.SelectNodes(kernelKeys, foldName, filters, decorators, orderer, pagingSettings, String.Empty, parameters);
        }

        public static IPagingEnumerable<INode> SelectNodes<T>(
            this IRelationalStore store,
            IEnumerable<KeyValuePair<long, T>> kernelKeys,
            string foldName,
            IEnumerable<IStatement> filters,
            IEnumerable<IStatement> decorators,
            IStatement orderer,
            PagingSettings pagingSettings,
            string searchString,
            params IParameter[] parameters)
        {
            int totalCount;
            // A Dictionary reports its count directly; any other pair sequence is counted with
            // Count(), so pairs sharing a key are each counted there, while a Dictionary cannot
            // hold duplicate keys.
            var kernelKeysDictionary = kernelKeys as Dictionary<long, T>;
            if (kernelKeysDictionary != null)
            {
                totalCount = kernelKeysDictionary.Count;
            }
            else
            {
                totalCount = kernelKeys.Count();
            }

            if (totalCount == 0)
                return EmptyNodes;

            //cargar los nodos
            if (pagingSettings.HasLimit)
            {
                //ver el threshold
                if (!pagingSettings.HasThreshold || pagingSettings.ThresholdCount < totalCount)
                {
                    // Example: with a limit of 20 and threshold 100, 80 pairs fail 100 < 80 and
                    // load everything through the non-paging folding overload, while 300 pairs
                    // load a limited page with TotalCount 300.
                    return new NodePagingEnumerable(store
                        .SelectRelations(kernelKeys, foldName, GetStatementsWithLimiter(store, null, filters, orderer, pagingSettings.LimitCount, decorators), parameters)
                        .ToNodes(searchString), totalCount);
                }
            }

            //devolver todos los nodos correspondientes a los keys
            return store.SelectNodes(kernelKeys, foldName, filters, decorators, orderer, searchString, parameters);
        }

        #endregion

        #endregion

        #endregion
        #region for FullTextSearchRuntime

        #region non-paging 

        /// <summary>
        /// Full-text variants: the search string goes to the runtime's SelectRelations as well as
        /// to ToNodes, and count and limiter statements are built on runtime.Store.
        /// </summary>
        public static IPagingEnumerable<INode> SelectNodes(
            this FullTextSearchRuntime2 runtime,
            IStatement kernel,
            IEnumerable<IStatement> decorators,
            IStatement orderer,
            string searchString,
            params IParameter[] parameters)
        {
            return new NodePagingEnumerable(runtime
                .SelectRelations(searchString, GetStatements(kernel, null, null, orderer, null, decorators), parameters)
                .ToNodes(searchString));
        }

        public static IPagingEnumerable<INode> SelectNodes(
            this FullTextSearchRuntime2 runtime,
            IStatement kernel,
            IEnumerable<IStatement> filters,
            IEnumerable<IStatement> decorators,
            IStatement orderer,
            string searchString,
            params IParameter[] parameters)
        {
            return new NodePagingEnumerable(runtime
                .SelectRelations(searchString, GetStatements(kernel, filters, null, orderer, null, decorators), parameters)
                .ToNodes(searchString));
        }

        #endregion

        #region paging

        public static IPagingEnumerable<INode> SelectNodes(
            this FullTextSearchRuntime2 runtime,
            IStatement kernel,
            IEnumerable<IStatement> filters,
            IEnumerable<IStatement> decorators,
            IStatement orderer,
            PagingSettings pagingSettings,
            string searchString,
            params IParameter[] parameters)
        {
            // The count query is built on runtime.Store but run by the runtime together with the
            // search string; the zero argument is forwarded unchanged.
            int totalCount = (int)runtime.SelectScalar<long>(searchString, 0, GetStatementsWithCounter(runtime.Store, kernel, filters), parameters);
            if (totalCount == 0)
                return EmptyNodes;

            //cargar los nodos
            if (pagingSettings.HasLimit)
            {
                //ver el threshold
                if (!pagingSettings.HasThreshold || pagingSettings.ThresholdCount < totalCount)
                {
                    return new NodePagingEnumerable(runtime
                        .SelectRelations(searchString, GetStatementsWithLimiter(runtime.Store, kernel, filters, orderer, pagingSettings.LimitCount, decorators), parameters)
                        .ToNodes(searchString), totalCount);
                }
            }

            //devolver todos los nodos
            return SelectNodes(runtime, kernel, filters, decorators, orderer, searchString, parameters);
        }

        #endregion

        #endregion

        #region readers

        #region read relations

        /// <summary>
        /// Lazily turns relations into nodes: one RdfNodeFactory is made from the first relation
        /// and the search string, then reused for every later relation, and relations it cannot
        /// convert are skipped. With no relations no factory is made and nothing is yielded;
        /// nothing runs until the sequence is enumerated, which NodePagingEnumerable does in its
        /// constructor.
        /// </summary>
        private static IEnumerable<INode> ToNodes(this IEnumerable<IRelation> relations, string searchString)
        {
            RdfNodeFactory factory = null;
            foreach (var relation in relations)
            {
                if (factory == null)
                    factory = new RdfNodeFactory(relation, searchString);

                INode node;
                if (factory.TryCreateNode(relation, out node))
                    yield return node;
            }
        }

        #endregion

        /// <summary>
        /// Holds a fully loaded node array; PageCount is the number of nodes held and TotalCount is
        /// either that same number or a total supplied by the paging overloads.
        /// </summary>
        private class NodePagingEnumerable : IPagingEnumerable<INode>
        {
            public static readonly NodePagingEnumerable Empty = new NodePagingEnumerable(Enumerable.Empty<INode>(), 0);
            private readonly INode[] _array;

            /// <summary>
            /// Create an empty instance class
            /// </summary>
            public NodePagingEnumerable()
            {
                _array = new INode[0];
                TotalCount = 0;
                PageCount = 0;
            }

            public NodePagingEnumerable(IEnumerable<INode> enumerable, int totalCount)
            {
                // ToArray enumerates the lazy ToNodes chain here, so the relation query runs
                // during construction and any error it raises comes out of this constructor.
                _array = enumerable.ToArray();
                TotalCount = totalCount;
                PageCount = _array.Length;
            }

            public NodePagingEnumerable(IEnumerable<INode> enumerable)
            {
                _array = enumerable.ToArray();
                // Without a supplied total, the total is just the number of nodes loaded.
                TotalCount = _array.Length;
                PageCount = TotalCount;
            }

            public int PageCount { get; private set; }

            public int TotalCount { get; private set; }

            /// <summary>
            /// Return an enumerator
            /// </summary>
            public IEnumerator<INode> GetEnumerator()
            {
                // AsEnumerable exposes the array as IEnumerable<INode> to get a typed enumerator;
                // the non-generic version below uses the array's own enumerator.
                return _array.AsEnumerable().GetEnumerator();
            }

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return _array.GetEnumerator();
            }
        }

        #endregion

        #region statements builder

        /// <summary>
        /// Yields kernel, filters and then a statement named (count) whose SQL counts the rows of
        /// [kernel]; orderer and decorators are left out because only the number is needed.
        /// </summary>
        private static IEnumerable<IStatement> GetStatementsWithCounter(
            IRelationalStore store,
            IStatement kernel,
            IEnumerable<IStatement> filters)
        {
            return GetStatements(kernel, filters, store.WithStatement("select count(*) from [kernel]", "(count)"), null, null, null);
        }

        /// <summary>
        /// Adds a statement named (limit) that selects the first limitCount rows of [kernel], with
        /// the int formatted into the SQL text. Example: limitCount 25 gives "select ke.* from
        /// [kernel] ke limit 25".
        /// </summary>
        private static IEnumerable<IStatement> GetStatementsWithLimiter(
            IRelationalStore store,
            IStatement kernel,
            IEnumerable<IStatement> filters,
            IStatement orderer,
            int limitCount,
            IEnumerable<IStatement> decorators)
        {
            return GetStatements(kernel, filters, null, orderer, store.WithStatement(String.Format("select ke.* from [kernel] ke limit {0}", limitCount), "(limit)"), decorators);
        }

        /// <summary>
        /// Yields statements lazily in a fixed order: kernel, filters, counter, orderer, limiter,
        /// decorators, skipping any null argument or null list; the counter and limiter SQL read
        /// from [kernel] and follow it. The sequence is rebuilt each time it is enumerated.
        /// </summary>
        private static IEnumerable<IStatement> GetStatements(IStatement kernel, IEnumerable<IStatement> filters, IStatement counter, IStatement orderer, IStatement limiter, IEnumerable<IStatement> decorators)
        {
            if (kernel != null)
                yield return kernel;

            if (filters != null)
                foreach (var statement in filters)
                    yield return statement;

            if (counter != null)
                yield return counter;

            if (orderer != null)
                yield return orderer;

            if (limiter != null)
                yield return limiter;

            if (decorators != null)
                foreach (var statement in decorators)
                    yield return statement;
        }

        #endregion
    }
}
