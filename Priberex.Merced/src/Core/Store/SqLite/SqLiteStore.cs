/*
 * Keeps node, key and value data in SQLite. Each public operation opens a scope, resolves the
 * key's number through a shared cache that is reloaded from table key on a miss, and runs SQL
 * against that key's table on the scope's connection. Scopes are tracked per thread, so nested
 * calls on one thread reuse the outermost scope's pooled connection and transaction, and only the
 * outermost disposal commits or rolls back. Writers take turns on a one-connection pool, while
 * readers share four connections. A committed writing scope rearms an idle timer that later runs
 * the registered jobs, and Dispose waits for any running job before it closes both pools.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using System.Threading;
using Priberex.Merced.Core.Store.SqLite.Rdf;
using Priberex.Pooling;

namespace Priberex.Merced.Core.Store.SqLite
{
    /// <summary>
    /// The SQLite engine under the relational store: pooled connections (one writer, several
    /// readers), scopes that nest on a thread within one transaction, and the key/value layout:
    /// table node (num, id), table key (num, type) and one table key{num} (node, value) per key,
    /// with Identity values held as node numbers. Full-text segments are fts4 tables fts_{name}.
    /// </summary>
    public abstract class SqLiteStore : SqLiteBase, IStore, IFullTextSearchStore
    {
        protected const string SQLiteErrorLogExtension = ".errors.log";
        private const int DefaultTimeoutSeconds = 30;
        private const int DefaultCacheSizePages = 2000;
        /// <summary>
        /// The size of the reading pool, which bounds how many outermost read scopes hold a
        /// connection at the same time.
        /// </summary>
        private const int ReadingConnectionCount = 4;
        // The registered jobs run by themselves once no write has committed for this long.
        private const int IdleJobsDelayMilliseconds = 5000;

        private readonly IStoreHost _host;
        private readonly string _databaseFileName;
        private readonly string _connectionString;
        private readonly int _timeoutSeconds;
        private readonly StoreConsistency _storeConsistency;
        /// <summary>
        /// With one connection, outermost writing scopes take turns; "begin immediate" also takes
        /// SQLite's write lock at the start of the transaction.
        /// </summary>
        private readonly FixedPool<ConnectionSite> _writingPool;
        private readonly FixedPool<ConnectionSite> _readingPool;
        /// <summary>
        /// The innermost live scope of each thread; a new Scope takes it as its parent.
        /// </summary>
        private readonly ThreadLocal<Scope> _currentScope = new ThreadLocal<Scope>();
        private readonly List<JobHandler> _jobs = new List<JobHandler>();
        /// <summary>
        /// Held for a whole job run, so runs never overlap and Dispose can wait for a run to
        /// finish.
        /// </summary>
        private readonly object _jobsRunGuard = new object();
        /// <summary>
        /// Marks the thread that is running jobs, so the jobs' own commits do not restart the idle
        /// countdown.
        /// </summary>
        private readonly ThreadLocal<bool> _isRunningJobs = new ThreadLocal<bool>();
        /// <summary>
        /// Created without a due time, so it fires only after DelayIdleJobs has armed it.
        /// </summary>
        private readonly Timer _idleTimer;
        private volatile bool _isDisposed;
        /// <summary>
        /// Filled only by DeclareFullTextSearchSegments on this instance; value writes and deletes
        /// touch only the segments listed here.
        /// </summary>
        private readonly HashSet<string> _segmentNames = new HashSet<string>();
        private readonly object _keyCacheGuard = new object();
        /// <summary>
        /// Updated only through SqLiteStoreKeyCache.Merge under _keyCacheGuard; lookups read the
        /// field without taking that lock.
        /// </summary>
        private SqLiteStoreKeyCache _keyCache = SqLiteStoreKeyCache.Empty;

        static SqLiteStore()
        {
            // Registers the custom SQL functions once per process, so every connection opened
            // later can call them in queries.
            SQLiteFunction.RegisterFunction(typeof(RdfSqLiteDecay));
            SQLiteFunction.RegisterFunction(typeof(RdfSqLiteViterbi));
        }

        protected SqLiteStore(IStoreHost host, string databaseFileName, StoreConsistency storeConsistency)
            : this(host, databaseFileName, DefaultTimeoutSeconds, DefaultCacheSizePages, storeConsistency)
        {
        }

        protected SqLiteStore(IStoreHost host, string databaseFileName, int timeoutSeconds, int cacheSizePages, StoreConsistency storeConsistency)
        {
            _host = host;
            _databaseFileName = databaseFileName;
            _timeoutSeconds = timeoutSeconds;
            _storeConsistency = storeConsistency;
            // ADO.NET pooling is off because the store keeps its own fixed pools. DefaultTimeout
            // is given in seconds.
            _connectionString = new SQLiteConnectionStringBuilder
            {
                DataSource = databaseFileName,
                Pooling = false,
                DefaultTimeout = timeoutSeconds,
                CacheSize = cacheSizePages,
            }.ToString();
            _writingPool = new FixedPool<ConnectionSite>(OpenConnectionSite, s => s.Connection.Dispose(), 1);
            _readingPool = new FixedPool<ConnectionSite>(OpenConnectionSite, s => s.Connection.Dispose(), ReadingConnectionCount);
            _idleTimer = new Timer(RunJobsWhenIdle);
        }

        public string DatabaseFileName
        {
            get { return _databaseFileName; }
        }

        /// <summary>
        /// An open connection of the store.
        /// </summary>
        protected sealed class ConnectionSite
        {
            public readonly IDbConnection Connection;

            public ConnectionSite(IDbConnection connection)
            {
                Connection = connection;
            }
        }

        /// <summary>
        /// A scope as the store itself uses it: commands on the scope's connection.
        /// </summary>
        protected interface IScopeInternal : IScope
        {
            /// <summary>
            /// Null once the scope was canceled.
            /// </summary>
            IDbCommand CreateCommand();
            bool TryGetKeyTableName(Identity keyId, out string tableName);
        }

        private ConnectionSite OpenConnectionSite()
        {
            var connection = new SQLiteConnection(_connectionString);
            connection.GuardedOpen();
            InitializeConnection(connection);
            return new ConnectionSite(connection);
        }

        protected virtual void InitializeConnection(IDbConnection connection)
        {
            using (IDbCommand command = CreateCommand(connection))
            {
                // WAL lets readers keep working while the writer commits. synchronous takes the
                // enum's numeric value, and busy_timeout is in milliseconds, so the default 30
                // seconds gives 30000.
                command.CommandText = string.Format(
                    "pragma journal_mode = wal; pragma synchronous = {0}; pragma busy_timeout = {1}",
                    (int)_storeConsistency, _timeoutSeconds * 1000);
                command.ExecuteGuardedNonQuery();
            }
        }

        protected IPooled<ConnectionSite> DispenseWritingConnection()
        {
            return _writingPool.Dispense();
        }

        protected IDbCommand CreateCommand(IDbConnection connection)
        {
            return connection.GuardedCreateCommand();
        }

        public virtual void Dispose()
        {
            // Setting the flag under the jobs lock stops DelayIdleJobs from arming a timer that is
            // already disposed.
            lock (_jobs)
            {
                _isDisposed = true;
                _idleTimer.Dispose();
            }
            // Waits for jobs that are running.
            lock (_jobsRunGuard)
            {
            }
            // The pools close only after any job run has ended, so a running job keeps its
            // connection until it finishes.
            _writingPool.Dispose();
            _readingPool.Dispose();
        }

        #region Scopes

        public IScope BeginScope(bool isWriting, IEnumerable<string> dropOnDisposeTableNames, IEnumerable<AttachedDatabase> attachedDatabase, object causality)
        {
            // A null causality is inherited from the scope that is current on this thread.
            return new Scope(this, isWriting, dropOnDisposeTableNames, attachedDatabase, causality);
        }

        public IScope CurrentScope
        {
            // Per thread, so each thread sees only its own scope, or null.
            get { return _currentScope.Value; }
        }

        protected IScopeInternal BeginScopeInternal()
        {
            return BeginScopeInternal(false);
        }

        protected IScopeInternal BeginScopeInternal(bool isWriting)
        {
            return new Scope(this, isWriting, null, null, null);
        }

        /// <summary>
        /// The first scope on a thread takes a connection and begins a transaction; scopes begun
        /// inside it share both. The transaction commits when the outermost scope ends and every
        /// scope in it was completed.
        /// </summary>
        private sealed class Scope : IScopeInternal
        {
            private readonly SqLiteStore _store;
            private readonly Scope _parent;
            private readonly Scope _root;
            private readonly string[] _dropOnDisposeTableNames;
            private readonly AttachedDatabase[] _attachedDatabases;
            private readonly object _causality;
            private IPooled<ConnectionSite> _pooled;
            private readonly bool _isWriting;
            // Keys declared in this transaction: other connections see them once it commits.
            public readonly List<SqLiteKeyCacheEntry> PendingKeys = new List<SqLiteKeyCacheEntry>();
            private bool _isComplete;
            private bool _isFailed;
            private bool _isCanceled;
            private bool _isDisposed;

            public Scope(SqLiteStore store, bool isWriting, IEnumerable<string> dropOnDisposeTableNames, IEnumerable<AttachedDatabase> attachedDatabases, object causality)
            {
                _store = store;
                // The parent is whatever scope is current on this thread, so scopes nest by the
                // order of calls, not by any argument.
                _parent = store._currentScope.Value;
                // Every nested scope points at the outermost one, which alone owns the connection
                // and the transaction state.
                _root = _parent != null ? _parent._root : this;
                _dropOnDisposeTableNames = (dropOnDisposeTableNames ?? new string[0]).ToArray();
                _attachedDatabases = (attachedDatabases ?? AttachedDatabase.EmptyList).ToArray();
                _causality = causality ?? (_parent != null ? _parent._causality : null);
                _isWriting = isWriting;
                if (_root == this)
                {
                    // The pool is chosen by the root's isWriting alone; a nested scope uses
                    // whatever connection its root holds.
                    _pooled = isWriting ? store._writingPool.Dispense() : store._readingPool.Dispense();
                    foreach (var database in _attachedDatabases)
                        Execute("attach database @file as [" + database.Name + "]", database.FileName);
                    // "begin immediate" takes the write lock at once, so a writer waits here, up
                    // to busy_timeout, rather than failing later on its first write.
                    Execute(isWriting ? "begin immediate" : "begin", null);
                }
                store._currentScope.Value = this;
            }

            public Scope Root
            {
                get { return _root; }
            }

            private IDbConnection Connection
            {
                // Always the root's connection, so commands from nested scopes run inside the same
                // transaction.
                get { return _root._pooled.Value.Connection; }
            }

            private void Execute(string text, string file)
            {
                using (IDbCommand command = Connection.GuardedCreateCommand())
                {
                    command.CommandText = text;
                    if (file != null)
                        BuildParameter(command, "@file", file);
                    command.ExecuteGuardedNonQuery();
                }
            }

            public object Causality
            {
                get { return _causality; }
            }

            public void SetComplete()
            {
                _isComplete = true;
            }

            /// <summary>
            /// Makes this scope current on the calling thread and enters the root's pooled
            /// connection. Detach reverses both steps, and clears the thread's scope only if it is
            /// still this one.
            /// </summary>
            public void Attach()
            {
                _root._pooled.Enter();
                _store._currentScope.Value = this;
            }

            public void Detach()
            {
                if (_store._currentScope.Value == this)
                    _store._currentScope.Value = null;
                _root._pooled.Leave();
            }

            public void Cancel()
            {
                // The cancellation is recorded on the root, so the whole transaction rolls back
                // and every scope in it gets null from CreateCommand.
                _root._isCanceled = true;
            }

            public IDbCommand CreateCommand()
            {
                return _root._isCanceled ? null : Connection.GuardedCreateCommand();
            }

            public bool TryGetKeyTableName(Identity keyId, out string tableName)
            {
                long number;
                if (_store.TryGetKeyNumber(this, keyId, out number))
                {
                    tableName = KeyTableName(number);
                    return true;
                }
                tableName = null;
                return false;
            }

            public void Dispose()
            {
                // A second Dispose returns at once, so the parent chain and the transaction end
                // are handled only once.
                if (_isDisposed)
                    return;
                _isDisposed = true;
                // Ancestors that are already disposed are skipped, so disposing out of order still
                // leaves the thread pointing at a live scope, or at null.
                var current = _parent;
                while (current != null && current._isDisposed)
                    current = current._parent;
                _store._currentScope.Value = current;
                try
                {
                    // These tables are dropped even when the scope failed. The drop runs before
                    // the root ends the transaction, so it commits or rolls back together with the
                    // transaction.
                    foreach (var tableName in _dropOnDisposeTableNames)
                        Execute("drop table if exists " + tableName, null);
                }
                finally
                {
                    // One scope left without SetComplete anywhere in the nesting makes the root
                    // roll back.
                    if (!_isComplete)
                        _root._isFailed = true;
                    if (_root == this)
                        EndTransaction();
                }
            }

            private void EndTransaction()
            {
                try
                {
                    // For example, if the root completed but a nested scope was disposed without
                    // SetComplete, _isFailed is true and the transaction rolls back.
                    Execute(_isFailed || _isCanceled ? "rollback" : "commit", null);
                    if (!_isFailed && !_isCanceled)
                    {
                        // Keys declared in this transaction enter the shared cache only after a
                        // commit; on a rollback they disappear together with the tables they name.
                        SqLiteStoreKeyCache.Merge(_store._keyCacheGuard, ref _store._keyCache, SqLiteStoreKeyCache.Create(PendingKeys));
                        if (_isWriting)
                            _store.DelayIdleJobs();
                    }
                    // Detaching follows the commit or rollback because SQLite does not allow it
                    // inside a transaction. The finally block still returns the connection to its
                    // pool if any of these statements throws.
                    foreach (var database in _attachedDatabases)
                        Execute("detach database [" + database.Name + "]", null);
                }
                finally
                {
                    _pooled.Dispose();
                }
            }
        }

        #endregion

        #region Keys

        private static string KeyTableName(long number)
        {
            return "key" + number;
        }

        /// <summary>
        /// A key declared by another connection is found by reloading the cache from table key;
        /// one declared in the scope's own transaction, among its pending keys.
        /// </summary>
        private bool TryGetKeyNumber(IScopeInternal scope, Identity keyId, out long number)
        {
            // Fast path for committed keys, whichever connection declared them.
            if (_keyCache.TryGetKeyNumber(keyId, out number))
                return true;
            // Keys declared in this transaction but not yet committed are found only in the root's
            // pending list.
            var pendingKeys = ((Scope)scope).Root.PendingKeys;
            var pending = pendingKeys.FirstOrDefault(e => e.Id == keyId);
            if (pending != null)
            {
                number = pending.Number;
                return true;
            }
            var entries = new List<SqLiteKeyCacheEntry>();
            using (IDbCommand command = scope.CreateCommand())
            {
                // A cancelled scope reports the key as unknown without running a query.
                if (command == null)
                    return false;
                // Reloads every declared key, joining node to get each key's identity from its
                // number.
                command.CommandText = "select n.id, k.num, k.type from key k join node n on n.num = k.num";
                using (IDataReader reader = command.ExecuteGuardedReader())
                {
                    while (reader != null && reader.GuardedRead())
                        entries.Add(new SqLiteKeyCacheEntry(ReadValue<Identity>(reader, 0), ReadValue<long>(reader, 1), Type.GetType(ReadValue<string>(reader, 2))));
                }
            }
            // This connection can see its own uncommitted keys. They are removed here so that they
            // reach the shared cache only at commit, through PendingKeys.
            entries.RemoveAll(e => pendingKeys.Any(p => p.Id == e.Id));
            SqLiteStoreKeyCache.Merge(_keyCacheGuard, ref _keyCache, SqLiteStoreKeyCache.Create(entries));
            return _keyCache.TryGetKeyNumber(keyId, out number);
        }

        private static string ToColumnType(Type type)
        {
            // Identity maps to integer because the values of Identity keys are stored as node
            // numbers.
            if (type == typeof(Identity) || type == typeof(long)) return "integer";
            if (type == typeof(int)) return "int";
            if (type == typeof(short)) return "smallint";
            if (type == typeof(byte)) return "tinyint";
            if (type == typeof(bool)) return "boolean";
            if (type == typeof(double) || type == typeof(float)) return "double";
            if (type == typeof(decimal)) return "decimal";
            if (type == typeof(DateTime)) return "datetime";
            if (type == typeof(string)) return "text";
            // Any type not listed here gets a blob column.
            return "blob";
        }

        private static long EnsureNode(IScopeInternal scope, Identity nodeId)
        {
            // "insert or ignore" leaves an existing row alone, so the select returns the existing
            // number for a known id and the new number otherwise.
            return ExecuteScalar<long>(scope, "insert or ignore into node (id) values (@id); select num from node where id = @id", nodeId);
        }

        private static T ExecuteScalar<T>(IScopeInternal scope, string text, Identity id)
        {
            using (IDbCommand command = scope.CreateCommand())
            {
                if (command == null)
                    throw new ScopeCanceledException();
                command.CommandText = text;
                BuildParameter(command, "@id", id);
                return ReadValue<T>(command.ExecuteGuardedScalar());
            }
        }

        private static void ExecuteNonQuery(IScopeInternal scope, string text, params KeyValuePair<string, object>[] parameters)
        {
            using (IDbCommand command = scope.CreateCommand())
            {
                if (command == null)
                    throw new ScopeCanceledException();
                command.CommandText = text;
                foreach (var parameter in parameters)
                    BuildParameter(command, parameter.Key, parameter.Value);
                command.ExecuteGuardedNonQuery();
            }
        }

        private static KeyValuePair<string, object> P(string name, object value)
        {
            return new KeyValuePair<string, object>(name, value);
        }

        /// <summary>
        /// Single-valued keys are unique by node, multiple-valued ones by node and value; Index
        /// keys (the default) also index their values.
        /// </summary>
        private long EnsureKey<T>(IScopeInternal scope, Identity keyId, KeyPolicy keyPolicy)
        {
            long number;
            // An existing key keeps its table and its original policy; a later call with a
            // different policy changes nothing.
            if (TryGetKeyNumber(scope, keyId, out number))
                return number;
            // A key's number is its own node number, which is why DeleteNodes keeps nodes that are
            // listed in table key.
            number = EnsureNode(scope, keyId);
            string table = KeyTableName(number);
            // Every mode except Multiple makes the table unique on node alone; Multiple makes it
            // unique on node and value.
            bool isSingle = keyPolicy.Get<KeyUniqueMode>() != KeyUniqueMode.Multiple;
            ExecuteNonQuery(scope, string.Format(
                "insert into key (num, type) values (@num, @type); create table {0} (node integer not null, value {1}, unique (node{2}))",
                table, ToColumnType(typeof(T)), isSingle ? string.Empty : ", value"),
                P("@num", number), P("@type", typeof(T).AssemblyQualifiedName));
            if (keyPolicy.Get<KeyValueMode>() == KeyValueMode.Index)
                ExecuteNonQuery(scope, string.Format("create index {0}_value on {0} (value)", table));
            ((Scope)scope).Root.PendingKeys.Add(new SqLiteKeyCacheEntry(keyId, number, typeof(T)));
            return number;
        }

        public void EnsureKey<T>(Identity keyId, KeyPolicy keyPolicy)
        {
            using (IScopeInternal scope = BeginScopeInternal(true))
            {
                EnsureKey<T>(scope, keyId, keyPolicy);
                scope.SetComplete();
            }
        }

        public bool IsKeyDeclared(Identity keyId)
        {
            using (IScopeInternal scope = BeginScopeInternal())
            {
                long number;
                bool isDeclared = TryGetKeyNumber(scope, keyId, out number);
                scope.SetComplete();
                return isDeclared;
            }
        }

        public IEnumerable<KeyScheme> KeySchemata
        {
            get
            {
                // Called for its side effect: when the empty identity is not cached, the cache is
                // reloaded from table key before the entries are read.
                IsKeyDeclared(Identity.Empty);
                return _keyCache.Entries.Select(e => new KeyScheme(e.Id, e.Type)).ToArray();
            }
        }

        public bool IsExistingNode(Identity nodeId)
        {
            using (IScopeInternal scope = BeginScopeInternal())
            {
                // count(*) is 0 or 1, because node ids are looked up one at a time.
                bool isExisting = ExecuteScalar<long>(scope, "select count(*) from node where id = @id", nodeId) != 0;
                scope.SetComplete();
                return isExisting;
            }
        }

        #endregion

        #region Values

        /// <summary>
        /// SingleLast replaces a node's value, SingleFirst keeps the first one, Multiple adds the
        /// values not held yet. A key with a full-text segment copies its values into it.
        /// </summary>
        public void SetKeyValues<T>(Identity keyId, KeyPolicy keyPolicy, IEnumerable<KeyValuePair<Identity, IEnumerable<T>>> nodeValues)
        {
            // Read once before the scope opens; it is null when the policy names no full-text
            // segment.
            var segment = keyPolicy.Get<KeyFullTextSearchPolicy>();
            using (IScopeInternal scope = BeginScopeInternal(true))
            {
                long keyNumber = EnsureKey<T>(scope, keyId, keyPolicy);
                // With unique(node), "insert or replace" deletes the clashing row, so the new
                // value wins, while "insert or ignore" keeps the first value. With unique(node,
                // value), ignore skips only duplicates.
                string verb = keyPolicy.Get<KeyUniqueMode>() == KeyUniqueMode.SingleLast ? "insert or replace" : "insert or ignore";
                string text = string.Format("{0} into {1} (node, value) values (@node, @value)", verb, KeyTableName(keyNumber));
                foreach (var pair in nodeValues)
                {
                    long nodeNumber = EnsureNode(scope, pair.Key);
                    foreach (T value in pair.Value)
                    {
                        // An Identity value is stored as a node number, and the target node is
                        // created if it does not exist yet.
                        object stored = value is Identity ? (object)EnsureNode(scope, (Identity)(object)value) : value;
                        ExecuteNonQuery(scope, text, P("@node", nodeNumber), P("@value", stored));
                    }
                    // The node's rows for this key are rebuilt from the key table, so the segment
                    // always mirrors all of the node's current values and not just the ones added
                    // now.
                    if (segment != null && _segmentNames.Contains(segment.SegmentName))
                    {
                        ExecuteNonQuery(scope, string.Format(
                            "delete from [fts_{0}] where node = @node and key = @key; insert into [fts_{0}] (node, key, content) select node, @key, value from {1} where node = @node",
                            segment.SegmentName, KeyTableName(keyNumber)), P("@node", nodeNumber), P("@key", keyNumber));
                    }
                }
                scope.SetComplete();
            }
            // The host is notified after the scope is disposed, so an outermost call has already
            // committed at that point.
            if (_host != null)
                _host.KeyValueInserted();
        }

        public void DeleteKeyValues<T>(Identity keyId, KeyPolicy keyPolicy, IEnumerable<Identity> nodeIds)
        {
            DeleteKeyValues(keyId, "where node in (select num from node where id = @id)", nodeIds);
        }

        public void DeleteKeyValues<T>(Identity keyId, KeyPolicy keyPolicy)
        {
            // With an empty condition and one placeholder id, the delete runs once over the whole
            // key table.
            DeleteKeyValues(keyId, string.Empty, new[] { Identity.Empty });
        }

        private void DeleteKeyValues(Identity keyId, string condition, IEnumerable<Identity> nodeIds)
        {
            using (IScopeInternal scope = BeginScopeInternal(true))
            {
                long keyNumber;
                if (TryGetKeyNumber(scope, keyId, out keyNumber))
                {
                    foreach (var nodeId in nodeIds)
                    {
                        // ExecuteScalar is used for its @id binding; its result is discarded.
                        ExecuteScalar<object>(scope, string.Format("delete from {0} {1}", KeyTableName(keyNumber), condition), nodeId);
                        foreach (var segmentName in _segmentNames)
                            ExecuteNonQuery(scope, string.Format("delete from [fts_{0}] where key = @key{1}", segmentName, condition.Replace("where", " and")), P("@key", keyNumber), P("@id", nodeId.ToBytes()));
                    }
                }
                scope.SetComplete();
            }
        }

        /// <summary>
        /// Removes the nodes' values, the values that point at them, and the nodes themselves
        /// unless they are keys.
        /// </summary>
        public void DeleteNodes(IEnumerable<Identity> nodeIds)
        {
            using (IScopeInternal scope = BeginScopeInternal(true))
            {
                // Refreshes the key cache so that every declared key table is visited below.
                IsKeyDeclared(Identity.Empty);
                foreach (var nodeId in nodeIds)
                {
                    long nodeNumber = ExecuteScalar<long>(scope, "select num from node where id = @id", nodeId);
                    // A node number of 0 is taken to mean that no such node exists, and the id is
                    // skipped.
                    if (nodeNumber == 0)
                        continue;
                    foreach (var entry in _keyCache.Entries)
                    {
                        // For Identity keys, the values that point at the node are removed as
                        // well, since they hold its number.
                        ExecuteNonQuery(scope, string.Format(entry.Type == typeof(Identity)
                            ? "delete from {0} where node = @num or value = @num" : "delete from {0} where node = @num", KeyTableName(entry.Number)), P("@num", nodeNumber));
                    }
                    foreach (var segmentName in _segmentNames)
                        ExecuteNonQuery(scope, string.Format("delete from [fts_{0}] where node = @num", segmentName), P("@num", nodeNumber));
                    // Key nodes are kept because a key's table is named after its node number.
                    ExecuteNonQuery(scope, "delete from node where num = @num and num not in (select num from key)", P("@num", nodeNumber));
                }
                scope.SetComplete();
            }
        }

        public IEnumerable<T> GetValues<T>(IEnumerable<Identity> nodeIds, Identity keyId, KeyPolicy keyPolicy)
        {
            // SelectMany is lazy, so each node id opens its own read scope only when the result is
            // enumerated.
            return nodeIds.SelectMany(nodeId => Select(keyId, "select {1} from {0} k join node n on n.num = k.node where n.id = @id", typeof(T) == typeof(Identity), nodeId, r => ReadValue<T>(r, 0)));
        }

        public IEnumerable<KeyValuePair<Identity, T>> GetValues<T>(Identity keyId, KeyPolicy keyPolicy)
        {
            // Identity.Empty only fills @id, which this query does not use.
            return Select(keyId, "select n.id, {1} from {0} k join node n on n.num = k.node", typeof(T) == typeof(Identity), Identity.Empty,
                r => new KeyValuePair<Identity, T>(ReadValue<Identity>(r, 0), ReadValue<T>(r, 1)));
        }

        public IEnumerable<Identity> GetIdentities<T>(Identity keyId, KeyPolicy keyPolicy, T value)
        {
            bool isReference = typeof(T) == typeof(Identity);
            using (IScopeInternal scope = BeginScopeInternal())
            {
                long keyNumber;
                var identities = new List<Identity>();
                if (TryGetKeyNumber(scope, keyId, out keyNumber))
                {
                    using (IDbCommand command = scope.CreateCommand())
                    {
                        command.CommandText = string.Format("select distinct n.id from {0} k join node n on n.num = k.node where k.value = {1}",
                            KeyTableName(keyNumber), isReference ? "(select num from node where id = @value)" : "@value");
                        BuildParameter(command, "@value", value);
                        using (IDataReader reader = command.ExecuteGuardedReader())
                            while (reader != null && reader.GuardedRead())
                                identities.Add(ReadValue<Identity>(reader, 0));
                    }
                }
                scope.SetComplete();
                return identities;
            }
        }

        public IEnumerable<Identity> GetIdentities(Identity keyId, KeyPolicy keyPolicy)
        {
            return Select(keyId, "select distinct n.id from {0} k join node n on n.num = k.node", false, Identity.Empty, r => ReadValue<Identity>(r, 0));
        }

        /// <summary>
        /// Reads a key's table; {0} is the table and {1} the value, read back as an identity for
        /// reference keys. An undeclared key gives nothing.
        /// </summary>
        private IEnumerable<TResult> Select<TResult>(Identity keyId, string text, bool isReference, Identity id, Func<IDataRecord, TResult> read)
        {
            var results = new List<TResult>();
            using (IScopeInternal scope = BeginScopeInternal())
            {
                long keyNumber;
                if (TryGetKeyNumber(scope, keyId, out keyNumber))
                {
                    using (IDbCommand command = scope.CreateCommand())
                    {
                        // {1} becomes a subquery for reference keys, so the stored node number is
                        // read back as the node's identity.
                        command.CommandText = string.Format(text, KeyTableName(keyNumber), isReference ? "(select id from node where num = k.value)" : "k.value");
                        BuildParameter(command, "@id", id);
                        using (IDataReader reader = command.ExecuteGuardedReader())
                            while (reader != null && reader.GuardedRead())
                                results.Add(read(reader));
                    }
                }
                scope.SetComplete();
            }
            return results;
        }

        #endregion

        #region Full-text search

        public void DeclareFullTextSearchSegments(IEnumerable<string> segmentNames)
        {
            using (IScopeInternal scope = BeginScopeInternal(true))
            {
                foreach (var segmentName in segmentNames)
                {
                    // "if not exists" makes declaring a segment again harmless. node and key are
                    // stored but not indexed, so match searches only content.
                    ExecuteNonQuery(scope, string.Format("create virtual table if not exists [fts_{0}] using fts4(node, key, content, notindexed=node, notindexed=key)", segmentName));
                    _segmentNames.Add(segmentName);
                }
                scope.SetComplete();
            }
        }

        /// <summary>
        /// Writes each node whose values match, with the number of matching values as its rank.
        /// </summary>
        public void ExecuteFullTextSearch2(string segmentName, string tableName, string matchExpression)
        {
            using (IScopeInternal scope = BeginScopeInternal())
            {
                // An empty expression writes nothing but still completes the scope.
                if (!string.IsNullOrEmpty(matchExpression))
                {
                    ExecuteNonQuery(scope, string.Format(
                        "insert or ignore into {0} (docid, rank) select node, count(*) from [fts_{1}] where content match @match group by node",
                        tableName, segmentName), P("@match", matchExpression));
                }
                scope.SetComplete();
            }
        }

        #endregion

        #region Jobs and engine

        /// <summary>
        /// Jobs stay registered; they run when the store is idle (IdleJobsDelayMilliseconds after
        /// the last write committed, writes of the jobs themselves aside), and ForceJobs runs each
        /// of them at once. One run at a time.
        /// </summary>
        public void AddJob(JobHandler handler)
        {
            lock (_jobs)
                _jobs.Add(handler);
        }

        public void ForceJobs()
        {
            JobHandler[] jobs;
            // A snapshot taken under the list lock, so jobs added during a run wait for the next
            // run.
            lock (_jobs)
                jobs = _jobs.ToArray();
            lock (_jobsRunGuard)
            {
                // Checked under the run lock, so once Dispose has passed that lock, no new run
                // starts.
                if (_isDisposed)
                    return;
                // Commits made by the jobs on this thread skip DelayIdleJobs, so the jobs do not
                // keep rescheduling themselves.
                _isRunningJobs.Value = true;
                try
                {
                    foreach (var job in jobs)
                        job(this);
                }
                finally
                {
                    _isRunningJobs.Value = false;
                }
            }
        }

        private void DelayIdleJobs()
        {
            if (_isRunningJobs.Value)
                return;
            lock (_jobs)
            {
                // Change restarts a single-shot countdown, so a burst of writes runs the jobs
                // once, 5000 ms after the last commit.
                if (!_isDisposed && _jobs.Count > 0)
                    _idleTimer.Change(IdleJobsDelayMilliseconds, Timeout.Infinite);
            }
        }

        private void RunJobsWhenIdle(object state)
        {
            try
            {
                // Timer callbacks run on thread-pool threads, so exceptions are logged here
                // instead of escaping.
                ForceJobs();
            }
            catch (Exception exception)
            {
                Priberex.Merced.Utilities.LogUtilities.LogError(exception.ToString());
            }
        }

        public string EngineName
        {
            get { return "SQLite"; }
        }

        public string EngineVersion
        {
            get { return SQLiteConnection.SQLiteVersion; }
        }

        public string EngineOptions
        {
            get { return string.Format("synchronous={0}; timeout={1}s", _storeConsistency, _timeoutSeconds); }
        }

        #endregion
    }
}
