/*
 * Combines a set of long keys with query results. SelectRelations writes the keys into a temporary
 * table with a unique name and runs a select over that table ahead of the caller's statements, so
 * those statements can join against it. The other methods work in memory with hash sets.
 * Intersection keeps the input keys that also appear in a chosen result column. Union adds every
 * value of that column to the input keys. SelectKeys is a union that starts from no keys.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Priberex.Merced.Core.Store
{
    public static class RelationalStoreJoinExtension
    {
        /// <summary>
        /// This is an iterator, so nothing runs until the caller enumerates. The scope, the table
        /// creation and the insert all happen on the first MoveNext, and the scope stays open while
        /// the caller reads. SetComplete is reached only if enumeration runs to the end; stopping
        /// early disposes the scope without it.
        /// </summary>
        public static IEnumerable<IRelation> SelectRelations(
            this IRelationalStore store,
            IEnumerable<long> keys,
            IEnumerable<IStatement> statements,
            IParameter[] parameters)
        {
            // NOTE: Use '_s' suffix for names so we avoid conflicts with suffix-less table names (i.e. tables used by the outer query)
            var tableName = GenerateTableName();
            // The scope is opened for writing because the method creates and fills a table, and it
            // lists that table to be dropped when the scope is disposed.
            using (var scope = store.BeginScope(
                        isWriting: true,
                        dropOnDisposeTableNames: new[] { tableName },
                        attachedDatabase: AttachedDatabase.EmptyList,
                        causality: null))
            {
                // Any leftover table with this name is dropped before it is created. The input
                // keys must be distinct, because num is the primary key.
                var ensureBuilder = new StringBuilder("drop table if exists ");
                ensureBuilder.Append(tableName);
                ensureBuilder.Append("; create temporary table ");
                ensureBuilder.Append(tableName);
                ensureBuilder.Append(" ([num] integer primary key)");
                store.ExecuteReadOnly(store.WithStatement(ensureBuilder.ToString(), "(ensure kernel)", true));
                var initializeBuilder = new StringBuilder("insert into ");
                initializeBuilder.Append(tableName);
                initializeBuilder.Append(" values (@num)");
                // A single insert statement is bound once for each key through WithMultipleValues.
                store.ExecuteReadOnly(
                    store.WithStatement(initializeBuilder.ToString(), "(init kernel)", true),
                    store.WithMultipleValues("@num", keys));

                // The kernel select over the temporary table comes first, followed by the caller's
                // statements in their given order.
                foreach (var relation in store.SelectRelations(GetTemporaryKernelStatements(store, tableName, statements), parameters))
                {
                    yield return relation;
                }

                scope.SetComplete();
            }
        }

        public static IEnumerable<long> SelectIntersection(
            this IRelationalStore store,
            IEnumerable<long> keys,
            int keyIndex,
            IStatement statement,
            params IParameter[] parameters)
        {
            // Reuses the input when it is already a HashSet and copies it otherwise. Each matching
            // key appears once; for example, keys {1,2,3} and column values 2, 2, 5 give {2}.
            var set = keys as HashSet<long> ?? new HashSet<long>(keys);
            var joined = new HashSet<long>();
            foreach (var relation in RelationalStoreExtension.SelectRelations(store, statement, parameters))
            {
                var key = relation.Get<long>(keyIndex);
                if (set.Contains(key))
                {
                    joined.Add(key);
                }
            }

            return joined;
        }

        public static IEnumerable<long> SelectIntersection(
            this IRelationalStore store,
            IEnumerable<long> keys,
            IStatement statement,
            params IParameter[] parameters)
        {
            return SelectIntersection(store, keys, 0, statement, parameters);
        }

        public static IEnumerable<long> SelectUnion(
            this IRelationalStore store,
            IEnumerable<long> keys,
            int keyIndex,
            IStatement statement,
            params IParameter[] parameters)
        {
            // Always copies the keys, so the caller's collection is not changed; for example, keys
            // {1} and column values 1, 4 give {1,4}.
            var set = new HashSet<long>(keys);
            foreach (var relation in RelationalStoreExtension.SelectRelations(store, statement, parameters))
            {
                set.Add(relation.Get<long>(keyIndex));
            }

            return set;
        }

        public static IEnumerable<long> SelectUnion(
             this IRelationalStore store,
             IEnumerable<long> keys,
             IStatement statement,
             params IParameter[] parameters)
        {
            return SelectUnion(store, keys, 0, statement, parameters);
        }

        public static IEnumerable<long> SelectKeys(
            this IRelationalStore store,
            int keyIndex,
            IStatement statement,
            params IParameter[] parameters)
        {
            // A union with an empty array leaves just the distinct values of the chosen column.
            return SelectUnion(store, new long[0], keyIndex, statement, parameters);
        }

        public static IEnumerable<long> SelectKeys(
            this IRelationalStore store,
            IStatement statement,
            params IParameter[] parameters)
        {
            return SelectKeys(store, 0, statement, parameters);
        }

        /// <summary>
        /// Yields lazily: first the select of num from the temporary table, then each caller
        /// statement.
        /// </summary>
        private static IEnumerable<IStatement> GetTemporaryKernelStatements(
            IRelationalStore store,
            string tableName,
            IEnumerable<IStatement> statements)
        {
            var builder = new StringBuilder("select [num] from ");
            builder.Append(tableName);
            yield return store.WithStatement(builder.ToString(), "(kernel)", true);
            foreach (var statement in statements)
            {
                yield return statement;
            }
        }

        /// <summary>
        /// Uses a GUID with its dashes removed, inside brackets, so every call gets its own table
        /// name.
        /// </summary>
        private static string GenerateTableName()
        {
            return String.Format("[temp_ke{0}]", Guid.NewGuid().ToString().Replace("-", String.Empty));
        }
    }
}
