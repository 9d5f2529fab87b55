/*
 * Queues RDF triples and writes them to a store in batches that Pipeline2 passes to Handler.
 * Handler writes a batch inside a read-write scope and raises OnBeforeCommit before completing the
 * scope. It then forces a full garbage collection and raises OnAfterCommit with the same event
 * arguments. A dummy queue skips the write but still raises both events.
 */
namespace Priberex.Merced.Core.Store.Rdf
{
    using System;
    using System.Collections.Generic;
    using Priberex.Threading;
    using Priberex.Merced.Core.Rdf;

    public sealed class RdfTripleStoreQueue : IDisposable
    {
        /// <summary>
        /// Passed to the pipeline together with the timeout below; these two constants are the only
        /// batching settings this class gives it.
        /// </summary>
        private const Int32 HandleThresholdCount = 100000;
        private const Int32 HandleTimeoutMilliseconds = 10000;
        private const Int32 BackoffMilliseconds = 0;
        private readonly IStore _store;
        private readonly Boolean _isBackoffDisabled;
        private readonly Boolean _isDummy;
        private readonly Pipeline2<RdfTriple> _pipeline;

        public RdfTripleStoreQueue(IStore store, Boolean isBackoffDisabled, Boolean isDummy)
        {
            _store = store;
            _isBackoffDisabled = isBackoffDisabled;
            _isDummy = isDummy;

            _pipeline = new Pipeline2<RdfTriple>
            (
                Handler,
                HandleThresholdCount,
                HandleTimeoutMilliseconds
            );
        }

        public event EventHandler<RdfStoreQueueEventArgs> OnBeforeCommit;

        public event EventHandler<RdfStoreQueueEventArgs> OnAfterCommit;

        public void Dispose()
        {
            _pipeline.Dispose();
        }

        public void Flush()
        {
            _pipeline.Flush();
        }

        public void NotifyAboutToDispose()
        {
            _pipeline.NotifyAboutToDispose();
        }

        public void SetTriples(IEnumerable<RdfTriple> triples)
        {
            _pipeline.Issue(triples);
        }

        private void Handler(IEnumerable<RdfTriple> triples)
        {
            // Node identities are gathered before the write: each triple's object id, plus the
            // subject of triples whose subject is an Identity. The HashSet drops repeats, so event
            // subscribers see each node once.
            var nodeIds = new HashSet<Identity>(GetTripleIdentities(triples));
            var eventArgs = new RdfStoreQueueEventArgs(_store, nodeIds);

            // OnBeforeCommit subscribers run inside the open write scope, before SetComplete.
            // OnAfterCommit runs only after the scope has been disposed.
            using (var scope = _store.BeginReadWriteScope())
            {
                if (!_isDummy)
                {
                    _store.SetTriples(triples);
                }

                NotifyBeforeCommit(eventArgs);
                scope.SetComplete();
            }

            // Drops this method's reference to the batch before forcing a blocking collection of
            // all generations.
            triples = null;
            GC.Collect
            (
                GC.MaxGeneration,
                GCCollectionMode.Forced
            );

            NotifyAfterCommit(eventArgs);

            // BackoffMilliseconds is 0, so this Thread.Sleep only gives up the rest of the
            // thread's time slice.
            if (!_isBackoffDisabled)
            {
                System.Threading.Thread.Sleep(BackoffMilliseconds);
            }
        }

        private void NotifyBeforeCommit(RdfStoreQueueEventArgs eventArguments)
        {
            // With no subscribers nothing is raised. A subscriber's exception goes to
            // ThreadingComponent.HandleException instead of escaping, so the scope is still
            // completed.
            if (OnBeforeCommit != null)
            {
                try
                {
                    OnBeforeCommit(this, eventArguments);
                }
                catch (Exception exception)
                {
                    ThreadingComponent.HandleException(exception);
                }
            }
        }

        private void NotifyAfterCommit(RdfStoreQueueEventArgs eventArguments)
        {
            if (OnAfterCommit != null)
            {
                try
                {
                    OnAfterCommit(this, eventArguments);
                }
                catch (Exception exception)
                {
                    ThreadingComponent.HandleException(exception);
                }
            }
        }

        /// <summary>
        /// Yields lazily, object before subject. Example: a plain triple with object a, then a
        /// reference triple with subject b and object c, yields a, c, b.
        /// </summary>
        private static IEnumerable<Identity> GetTripleIdentities(IEnumerable<RdfTriple> triples)
        {
            foreach (var triple in triples)
            {
                yield return triple.ObjectId;

                var referenceTriple = triple as RdfTriple<Identity>;

                if (referenceTriple != null)
                {
                    yield return referenceTriple.Subject;
                }
            }
        }
    }
}
