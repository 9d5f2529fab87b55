/*
 * Runs chained select statements and batched execute statements against SQLite, each inside a
 * scope from BeginScopeInternal that gets SetComplete after the work. Commands are built from
 * Statement objects: select text nests statements through [kernel], and execute text joins them
 * with semicolons. An empty command text means an alias or kernel could not be resolved, so
 * nothing runs but the scope still completes. Selects bind only the first value of each parameter,
 * while executes run once per combination of parameter values. Timings and the combined statement
 * names go to Trace.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;

namespace Priberex.Merced.Core.Store.SqLite
{
    public abstract partial class SqLiteRelationalStore : SqLiteStore, IRelationalStore, IFullTextSearchStore, IStore
    {
        public SqLiteRelationalStore(IStoreHost host, string databaseFileName, StoreConsistency storeConsistency)
            : base(host, databaseFileName, storeConsistency)
        {
        }

        public SqLiteRelationalStore(IStoreHost host, string databaseFileName, int timeoutSeconds, int cacheSizePages, StoreConsistency storeConsistency)
            : base(host, databaseFileName, timeoutSeconds, cacheSizePages, storeConsistency)
        {
        }

        public IStatement WithStatement(string text, string name, bool isAliasingDisabled)
        {
            return new Statement(text, name, isAliasingDisabled);
        }

        /// <summary>
        /// Returns ReadValue&lt;T&gt;(null) when the scope gives no command or the text is empty.
        /// When there is no command, SetComplete is not called. Multiple-value parameters
        /// contribute only their first value here.
        /// </summary>
        public T SelectScalar<T>(IEnumerable<IStatement> statements, params IParameter[] parameters)
        {
            string name;
            Stopwatch timer = Stopwatch.StartNew();
            object scalarValue = null;
            using (IScopeInternal scope = BeginScopeInternal())
            {
                // The cached lambda captures the command, so every parameter's handlers bind to
                // this command.
                Func<IPreparator, IEnumerable<Action>> selector = null;
                using (IDbCommand command = CreateSelectCommand(scope, statements, out name))
                {
                    if (command != null)
                    {
                        if (!String.IsNullOrEmpty(command.CommandText))
                        {
                            PrepareFirst(
                                parameters.OfType<IPreparator>().Select(
                                    selector ??
                                    (selector = p => p.CreatePrepareHandlers(command))));

                            scalarValue = command.ExecuteGuardedScalar();

                            timer.Stop();

                            Trace.WriteLine(string.Format(
                                "Selected scalar [{0} ms]: '{1}'",
                                timer.ElapsedMilliseconds,
                                name));
                        }

                        scope.SetComplete();
                    }
                }
            }
            return ReadValue<T>(scalarValue);
        }

        /// <summary>
        /// This is an iterator method: the scope, command and reader are opened on the first
        /// MoveNext and stay open while the caller enumerates. Disposing the enumerator early
        /// closes them without SetComplete. Every row yields the same Relation over the reader.
        /// </summary>
        public IEnumerable<IRelation> SelectRelations(IEnumerable<IStatement> statements, params IParameter[] parameters)
        {
            string name;
            Stopwatch timer = Stopwatch.StartNew();
            using (IScopeInternal scope = BeginScopeInternal())
            {
                Func<IPreparator, IEnumerable<Action>> selector = null;
                using (IDbCommand command = CreateSelectCommand(scope, statements, out name))
                {
                    if (command != null)
                    {
                        if (!String.IsNullOrEmpty(command.CommandText))
                        {
                            PrepareFirst(
                                parameters.OfType<IPreparator>().Select(
                                    selector ??
                                    (selector = p => p.CreatePrepareHandlers(command))));

                            using (IDataReader reader = command.ExecuteGuardedReader())
                            {
                                if (reader != null)
                                {
                                    Relation relation = new Relation(reader);

                                    timer.Stop();

                                    Trace.WriteLine(string.Format(
                                        "Selected relations [{0} ms]: '{1}'",
                                        timer.ElapsedMilliseconds,
                                        name));

                                    // Restarts the timer so that the final trace measures only the
                                    // enumeration of rows.
                                    timer = Stopwatch.StartNew();
                                    while (reader.GuardedRead())
                                        yield return relation;
                                }
                            }
                        }

                        scope.SetComplete();
                    }
                }
            }
            timer.Stop();

            Trace.WriteLine(string.Format(
                "Enumerated relations [{0} ms]: '{1}'",
                timer.ElapsedMilliseconds,
                name));
        }

        public void ExecuteReadWrite(IEnumerable<IStatement> statements, params IParameter[] parameters)
        {
            ExecuteInternal(statements, true, parameters);
        }

        public void ExecuteReadOnly(IEnumerable<IStatement> statements, params IParameter[] parameters)
        {
            try
            {
                ExecuteInternal(statements, false, parameters);
            }
            catch (ScopeCanceledException)
            {
                // NOTE: in this case, we have an attempt to execute a read-only query while we
                // are in the process of recovering the database.  In such cases we want to fail quietly,
                // as the query in question must not be critical to the read-only system state.
            }
        }

        /// <summary>
        /// Unlike the selects, a null command throws ScopeCanceledException through
        /// CreateExecuteCommand. Each combination of parameter values reruns the same command, so a
        /// multiple-values parameter with three values runs the whole batch three times.
        /// </summary>
        private void ExecuteInternal(IEnumerable<IStatement> statements, bool isWriting, IParameter[] parameters)
        {
            string name;
            Stopwatch timer = Stopwatch.StartNew();
            using (IScopeInternal scope = BeginScopeInternal(isWriting))
            {
                Func<IPreparator, IEnumerable<Action>> selector = null;
                using (IDbCommand command = CreateExecuteCommand(scope, statements, out name))
                {
                    // An empty text means an alias or kernel failed to resolve. Nothing executes,
                    // but the scope is still completed.
                    if (!String.IsNullOrEmpty(command.CommandText))
                    {
                        Prepare(
                            command,
                            c => c.ExecuteGuardedNonQuery(),
                            parameters.OfType<IPreparator>().Select(
                                selector ??
                                (selector = p => p.CreatePrepareHandlers(command))));
                    }

                    scope.SetComplete();
                }
            }
            timer.Stop();

            Trace.WriteLine(string.Format(
                "Executed statement [{0} ms]: '{1}'",
                timer.ElapsedMilliseconds,
                name));
        }

        /// <summary>
        /// When the scope gives a null command, it is returned as is with an empty name. Only
        /// Statement instances are used, since OfType drops other IStatement implementations. The
        /// filtered sequence is lazy and is enumerated twice, once for the text and once for the
        /// name.
        /// </summary>
        private IDbCommand CreateSelectCommand(IScopeInternal scope, IEnumerable<IStatement> statements, out string name)
        {
            name = string.Empty;
            IDbCommand command = scope.CreateCommand();
            if (command != null)
            {
                var actualStatements = statements.OfType<Statement>();
                command.CommandText = Statement.BuildSelectCommandText(this, actualStatements);
                name = Statement.BuildSelectCommandName(actualStatements);
            }
            return command;
        }

        private IDbCommand CreateExecuteCommand(IScopeInternal scope, IEnumerable<IStatement> statements, out string name)
        {
            name = string.Empty;
            IDbCommand command = scope.CreateCommand();
            if (command == null)
                throw new ScopeCanceledException();

            var actualStatements = statements.OfType<Statement>();
            command.CommandText = Statement.BuildExecuteCommandText(this, actualStatements);
            name = Statement.BuildExecuteCommandName(actualStatements);

            return command;
        }

        /// <summary>
        /// Called while the command text is built, once per non-kernel alias, and each call opens
        /// its own scope.
        /// </summary>
        private bool TryGetKeyTableName(Identity keyId, out string tableName)
        {
            bool returnValue;
            using (IScopeInternal scope = BeginScopeInternal())
            {
                returnValue = scope.TryGetKeyTableName(keyId, out tableName);
                scope.SetComplete();
            }
            return returnValue;
        }

        /// <summary>
        /// Aliasing is disabled, so the brackets-free text runs as written. analyze refreshes
        /// sqlite_stat1 before it is read, and each row's table name without its first three
        /// characters is matched against node.num.
        /// </summary>
        public IEnumerable<IRelation> SelectStatistics()
        {
            return SelectRelations(new[]
            { 
                WithStatement("analyze;select s.tbl, s.idx, s.stat, n.id from (select substr(tbl,4) as num, tbl, idx, stat from sqlite_stat1) s left join node n on n.num = s.num;", "(select statistics)", true) 
            });
        }
    }
}
