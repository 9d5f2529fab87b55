/*
 * Extension methods on IRelationalStore that combine a caller's set of long keys, each paired with
 * a value of type T, with the rows that store statements return. SelectRelations loads the pairs
 * into a temporary table with a fresh name inside a store scope, then runs a select over that
 * table followed by the caller's statements and streams the resulting relations.
 * SelectIntersection keeps the input keys that appear in a statement's results. SelectUnion merges
 * result keys into the input, combining values through a folding function, and SelectKeys builds a
 * map from the results alone. Overloads without keyIndex read the key from column 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Priberex.Merced.Core.Store
{
	public static class RelationalStoreFoldingJoinExtension
	{
		/// <summary>
		/// This is an iterator, so no SQL runs until the caller enumerates it, and
		/// scope.SetComplete is reached only if the caller enumerates to the end.
		/// </summary>
		public static IEnumerable<IRelation> SelectRelations<T>(this IRelationalStore store, IEnumerable<KeyValuePair<long, T>> keys, string foldName, IEnumerable<IStatement> statements, params IParameter[] parameters)
		{
			var tableName = GenerateTableName();
			using (var scope = store.BeginScope(false, new[] { tableName }, AttachedDatabase.EmptyList, null))
			{
				var beginStatement = new StringBuilder("drop table if exists ");
				beginStatement.Append(tableName);
				beginStatement.Append("; create temporary table ");
				beginStatement.Append(tableName);
				// foldName goes in verbatim as the second column's definition, and
				// GetTemporaryKernelStatements reuses it as a column reference, so it must be
				// valid text in both places.
				beginStatement.Append(" ([num] integer primary key, ");
				beginStatement.Append(foldName);
				beginStatement.Append(")");
				var insertStatement = new StringBuilder("insert into ");
				insertStatement.Append(tableName);
				insertStatement.Append(" values (@num, @fold_value)");
				store.ExecuteReadOnly(store.WithStatement(beginStatement.ToString(), "(ensure fold kernel)", true));
				// Each pair becomes one row bound to @num and @fold_value; duplicate keys in a
				// plain sequence would collide on the [num] primary key.
				store.ExecuteReadOnly(
					store.WithStatement(insertStatement.ToString(), "(init fold kernel)", true), 
					store.WithMultipleValues(new Tuple<string, string>("@num", "@fold_value"), keys.Select(p => new Tuple<long, T>(p.Key, p.Value)))
				);
				// The kernel select over the temporary table comes first, ahead of the caller's
				// statements.
				foreach (var r in store.SelectRelations(GetTemporaryKernelStatements(store, foldName, tableName, statements), parameters))
				{
					yield return r;
				}
				scope.SetComplete();
			}
		}

		public static IEnumerable<KeyValuePair<long, T>> SelectIntersection<T>(this IRelationalStore store, IEnumerable<KeyValuePair<long, T>> keys, int keyIndex, IStatement statement, params IParameter[] parameters)
		{
			// A Dictionary argument is used as is; any other sequence is copied, and ToDictionary
			// throws on duplicate keys.
			var tempKeys = keys as Dictionary<long, T>;
			var r = new Dictionary<long, T>();
			if (tempKeys == null)
			{
				tempKeys = keys.ToDictionary(p => p.Key, p => p.Value);
			}
			// Values always come from the input, and a key seen in several rows is just stored
			// again. Example: input {1:a, 2:b} with result keys 2, 3, 2 gives {2:b}.
			foreach (var relation in store.SelectRelations(statement, parameters))
			{
				var key = relation.Get<long>(keyIndex);
				T value;
				if (tempKeys.TryGetValue(key, out value))
				{
					r[key] = value;
				}
			}
			return r;
		}

		public static IEnumerable<KeyValuePair<long, T>> SelectIntersection<T>(this IRelationalStore store, IEnumerable<KeyValuePair<long, T>> keys, IStatement statement, params IParameter[] parameters)
		{
			return store.SelectIntersection(keys, 0, statement, parameters);
		}

		public static IEnumerable<KeyValuePair<long, T>> SelectUnion<T>(this IRelationalStore store, IEnumerable<KeyValuePair<long, T>> keys, int keyIndex, T foldValue, Func<T, T, T> folding, IStatement statement, params IParameter[] parameters)
		{
			// The input is copied, so the caller's collection is not changed; duplicate input keys
			// make ToDictionary throw.
			var union = keys.ToDictionary(p => p.Key, p => p.Value);
			foreach (var relation in store.SelectRelations(statement, parameters))
			{
				var key = relation.Get<long>(keyIndex);
				T value;
				if (union.TryGetValue(key, out value))
				{
					// Example with summing and foldValue 10: input {5:1} and result keys 5, 7, 7
					// give 5→11, then 7→10, then 7→20.
					union[key] = folding(value, foldValue);
				}
				else
				{
					union.Add(key, foldValue);
				}
			}
			return union;
		}

		public static IEnumerable<KeyValuePair<long, T>> SelectUnion<T>(this IRelationalStore store, IEnumerable<KeyValuePair<long, T>> keys, T foldValue, Func<T, T, T> folding, IStatement statement, params IParameter[] parameters)
		{
			return store.SelectUnion(keys, 0, foldValue, folding, statement, parameters);
		}

		public static IEnumerable<KeyValuePair<long, T>> SelectUnion<T>(this IRelationalStore store, IEnumerable<KeyValuePair<long, T>> keys, int keyIndex, int foldIndex, Func<T, T, T> folding, IStatement statement, params IParameter[] parameters)
		{
			var union = keys.ToDictionary(p => p.Key, p => p.Value);
			foreach (var relation in store.SelectRelations(statement, parameters))
			{
				var key = relation.Get<long>(keyIndex);
				// Unlike the overload above, each row supplies its own fold value from column
				// foldIndex.
				var foldValue = relation.Get<T>(foldIndex);
				T value;
				if (union.TryGetValue(key, out value))
				{
					union[key] = folding(value, foldValue);
				}
				else
				{
					union.Add(key, foldValue);
				}
			}
			return union;
		}

		public static IEnumerable<KeyValuePair<long, T>> SelectUnion<T>(this IRelationalStore store, IEnumerable<KeyValuePair<long, T>> keys, int foldIndex, Func<T, T, T> folding, IStatement statement, params IParameter[] parameters)
		{
			return store.SelectUnion(keys, 0, foldIndex, folding, statement, parameters);
		}

		public static IEnumerable<KeyValuePair<long, T>> SelectKeys<T>(this IRelationalStore store, int keyIndex, T foldValue, IStatement statement, params IParameter[] parameters)
		{
			// An empty start and a folding that keeps the incoming value map every result key to
			// foldValue.
			return store.SelectUnion(new KeyValuePair<long, T>[0], keyIndex, foldValue, (_, inputValue) => inputValue, statement, parameters);
		}

		public static IEnumerable<KeyValuePair<long, T>> SelectKeys<T>(this IRelationalStore store, T foldValue, IStatement statement, params IParameter[] parameters)
		{
			return store.SelectKeys(0, foldValue, statement, parameters);
		}

		public static IEnumerable<KeyValuePair<long, T>> SelectKeys<T>(this IRelationalStore store, int keyIndex, int foldIndex, IStatement statement, params IParameter[] parameters)
		{
			// A folding that returns the incoming value means the last row seen for a key decides
			// its value.
			return store.SelectUnion(new KeyValuePair<long, T>[0], keyIndex, foldIndex, (_, inputFold) => inputFold, statement, parameters);
		}

		public static IEnumerable<KeyValuePair<long, T>> SelectKeys<T>(this IRelationalStore store, int foldIndex, IStatement statement, params IParameter[] parameters)
		{
			return store.SelectKeys<T>(0, foldIndex, statement, parameters);
		}

		private static IEnumerable<IStatement> GetTemporaryKernelStatements(IRelationalStore store, string foldName, string tableName, IEnumerable<IStatement> statements)
		{
			var builder = new StringBuilder("select [num], ");
			builder.Append(foldName);
			builder.Append(" from ");
			builder.Append(tableName);
			yield return store.WithStatement(builder.ToString(), "(fold kernel)", true);
			foreach (var statement in statements)
			{
				yield return statement;
			}
		}

		private static string GenerateTableName()
		{
			// Removing the dashes from a new GUID gives each call its own table name, and the
			// brackets quote it as an identifier.
			return string.Format("[temp_fold_ke{0}]", Guid.NewGuid().ToString().Replace("-", string.Empty));
		}
	}
}
