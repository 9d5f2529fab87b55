/*
 * SQLite core store for RDF triples that installs the RDF startup handler into its settings and
 * owns an RdfTripleStoreQueue built on itself. The Create overloads default both queue flags to
 * false.
 */
using Priberex.Merced.Core.Store.Rdf;

namespace Priberex.Merced.Core.Store.SqLite.Rdf
{
    public sealed class RdfTripleSqLiteCoreStore : SqLiteCoreStore, IRdfTripleStore
    {
        public static RdfTripleSqLiteCoreStore Create()
        {
            return Create(new SqLiteCoreStoreSettings());
        }
        public static RdfTripleSqLiteCoreStore Create(SqLiteCoreStoreSettings settings)
        {
            return Create(settings, false);
        }
        public static RdfTripleSqLiteCoreStore Create(SqLiteCoreStoreSettings settings, bool isQueueBackoffDisabled)
        {
            return Create(settings, isQueueBackoffDisabled, false);
        }
        public static RdfTripleSqLiteCoreStore Create(SqLiteCoreStoreSettings settings, bool isQueueBackoffDisabled, bool isQueueDummy)
        {
            return new RdfTripleSqLiteCoreStore(settings, isQueueBackoffDisabled, isQueueDummy);
        }

        public override void Dispose()
        {
            // The queue is disposed first, while the store it was given is still open, and only
            // then the base store.
            this._queue.Dispose();

            base.Dispose();
        }
        public RdfTripleStoreQueue Queue
        {
            get
            {
                return this._queue;
            }
        }

        private readonly RdfTripleStoreQueue _queue;

        /// <summary>
        /// InitializeSettings runs as the base constructor's argument, so the handler is in place
        /// before the base constructor ensures the database and calls it. The queue is only created
        /// after that, so it does not exist yet while the handler runs.
        /// </summary>
        private RdfTripleSqLiteCoreStore(SqLiteCoreStoreSettings settings, bool isQueueBackoffDisabled, bool isQueueDummy)
            : base(InitializeSettings(settings))
        {
            this._queue = new RdfTripleStoreQueue(this, isQueueBackoffDisabled, isQueueDummy);
        }
        private static SqLiteCoreStoreSettings InitializeSettings(SqLiteCoreStoreSettings settings)
        {
            // Overwrites any StartupHandler already set and changes the caller's settings object
            // rather than a copy.
            settings.StartupHandler = new StoreStartupHandler(RdfCoreStoreStartup.Startup);
            return settings;
        }
    }
}
