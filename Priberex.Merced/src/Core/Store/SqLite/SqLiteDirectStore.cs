/*
 * A SqLiteRelationalStore with no behaviour of its own; both constructors pass host, database file
 * name and consistency, plus timeout seconds and cache size in pages in the second, straight to
 * the base class.
 */
namespace Priberex.Merced.Core.Store.SqLite
{
    using System;

    public sealed class SqLiteDirectStore : SqLiteRelationalStore
    {
        public SqLiteDirectStore(IStoreHost host, String databaseFileName, StoreConsistency storeConsistency)
            : base(host, databaseFileName, storeConsistency)
        {
        }

        public SqLiteDirectStore(IStoreHost host, String databaseFileName, Int32 timeoutSeconds, Int32 cacheSizePages, StoreConsistency storeConsistency)
            : base(host, databaseFileName, timeoutSeconds, cacheSizePages, storeConsistency)
        {
        }
    }
}
