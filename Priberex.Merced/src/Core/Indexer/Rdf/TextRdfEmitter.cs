/*
 * Defines the networks that locate patterns in UTF-8 text with the FSM library and run their work
 * through a scheduler. AsyncNetwork is the base: Begin only stores the bytes as a scheduler task's
 * state, and End runs the synchronous ApplyAndLocatePatterns on them. Static networks are loaded
 * by name into a shared FsmClient that owns them. Local networks hold their own FsmNetwork and
 * make every call to it under one global lock. NetworkPriority orders networks by an overlapping
 * level and an exact level within it.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Linq;
using Priberex.Filter;
using Priberex.Fsm;
using Priberex.Merced.Core.Store.Rdf;
using Priberex.Threading;

namespace Priberex.Merced.Core.Indexer.Rdf
{
    sealed class TextRdfEmitter
    {
        /// <summary>
        /// Count is 2, the number of members declared before it.
        /// </summary>
        enum StaticNetworkPhase
        {
            Primary,
            Composite,
            Count,
        }

        public TextRdfEmitter()
        {
        }

        #region Static Networks

        class StaticAsyncNetwork : AsyncNetwork
        {
            /// <summary>
            /// This overload loads the named network from fileName into the shared client; the
            /// other constructor does not load it, so the client must already know that name.
            /// </summary>
            public StaticAsyncNetwork(Scheduler scheduler, string name, NetworkPriority priority, string fileName, StaticNetworkPhase phase,
                FsmClient client, FsmNetworkSettings settings)
                : this(scheduler, name, priority, phase, client)
            {
                _client.LoadDefined(Name, fileName, settings);
            }

            public StaticAsyncNetwork(Scheduler scheduler, string name, NetworkPriority priority, StaticNetworkPhase phase,
                FsmClient client)
                : base(scheduler, name, priority)
            {
                _phase = phase;
                _client = client;
            }

            public override void Dispose()
            {
                // Disposed by FsmClient
            }

            public StaticNetworkPhase Phase
            {
                get
                {
                    return _phase;
                }
            }

            /// <summary>
            /// Calls the shared client by network name, without the global lock that local networks
            /// take, and materializes the matches with ToArray.
            /// </summary>
            public override IEnumerable<PatternLocation> ApplyAndLocatePatterns(byte[] contentUtf8Bytes)
            {
                var stopWatch =Stopwatch.StartNew();

                var results = _client.ApplyAndLocatePatterns(Name, contentUtf8Bytes).ToArray();

                stopWatch.Stop();

                return results;
            }
            readonly StaticNetworkPhase _phase;

            readonly FsmClient _client;
        }
        #endregion

        #region Local Networks
        /// <summary>
        /// A two-level ordering. NextOverlapping moves to the next overlapping level and resets the
        /// exact level to 0, while NextExact raises only the exact level. For example, (1,
        /// 3).NextOverlapping() gives (2, 0) and (1, 3).NextExact() gives (1, 4).
        /// </summary>
        struct NetworkPriority
        {
            public static readonly NetworkPriority Base = new NetworkPriority(0, 0);

            public readonly int OverlappingPriority;

            public readonly int ExactPriority;

            public NetworkPriority(int overlappingPriority, int exactPriority)
            {
                OverlappingPriority = overlappingPriority;

                ExactPriority = exactPriority;
            }

            public NetworkPriority NextOverlapping()
            {
                return new NetworkPriority(OverlappingPriority + 1, 0);
            }

            public NetworkPriority NextExact()
            {
                return new NetworkPriority(OverlappingPriority, ExactPriority + 1);
            }
        }
        abstract class LocalAsyncNetwork : AsyncNetwork
        {
            public LocalAsyncNetwork(Scheduler scheduler, string name, NetworkPriority priority)
                : base(scheduler, name, priority)
            {
            }

            /// <summary>
            /// Takes the same global lock as ApplyAndLocatePatterns, so a network can't be disposed
            /// in the middle of a call made through this class; a network that was never created is
            /// skipped.
            /// </summary>
            public override void Dispose()
            {
                lock (FsmLibraryThreadSafe.Guard)
                {
                    if (Network != null)
                    {
                        Network.Dispose();
                    }
                }
            }

            /// <summary>
            /// Creating and applying the network both happen inside the lock; when TryEnsureNetwork
            /// fails, an empty array is returned instead of null.
            /// </summary>
            public override IEnumerable<PatternLocation> ApplyAndLocatePatterns(byte[] contentUtf8Bytes)
            {
                PatternLocation[] results = null;

                // FSM library is not aware of CLR thread synchronisation
                // Than, it should wrapped and synchronized here

                lock (FsmLibraryThreadSafe.Guard)
                {
                    if (TryEnsureNetwork())
                    {
                        var stopWatch = Stopwatch.StartNew();

                        results = Network.ApplyAndLocatePatterns(contentUtf8Bytes).ToArray();

                        stopWatch.Stop();
                    }
                }

                return results ?? new PatternLocation[0];
            }

            protected abstract FsmNetwork Network { get; }

            /// <summary>
            /// Called while the FSM lock is held; returning false makes ApplyAndLocatePatterns
            /// yield no results.
            /// </summary>
            protected abstract bool TryEnsureNetwork();
        }
        #endregion

        #region AsyncNetwork

        abstract class AsyncNetwork : IDisposable
        {
            public abstract void Dispose();

            public abstract IEnumerable<PatternLocation> ApplyAndLocatePatterns(byte[] contentUtf8Bytes);

            public string Name
            {
                get
                {
                    return _name;
                }
            }

            public NetworkPriority Priority
            {
                get
                {
                    return _priority;
                }
            }

            public AsyncNetwork(Scheduler scheduler, string name, NetworkPriority priority)
            {
                _scheduler = scheduler;

                _name = name;

                _priority = priority;
            }

            /// <summary>
            /// Nothing is matched here: the bytes become the task's state, and matching happens in
            /// EndApplyAndLocatePatterns on the calling thread.
            /// </summary>
            public IAsyncResult BeginApplyAndLocatePatterns(byte[] contentUtf8Bytes, AsyncCallback callback, object state)
            {
                return _scheduler.CreateTask(contentUtf8Bytes, callback, state);
            }

            /// <summary>
            /// The cast requires result to come from BeginApplyAndLocatePatterns; the task is
            /// disposed after its state has been matched.
            /// </summary>
            public IEnumerable<PatternLocation> EndApplyAndLocatePatterns(IAsyncResult result)
            {
                using (var task = (Task<byte[]>)result)
                {
                    return ApplyAndLocatePatterns(task.State);
                }
            }

            readonly Scheduler _scheduler;

            readonly string _name;

            readonly NetworkPriority _priority;
        }
        #endregion


    }
}
