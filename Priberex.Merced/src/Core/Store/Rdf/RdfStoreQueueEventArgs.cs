using System;
using System.Collections.Generic;

namespace Priberex.Merced.Core.Store.Rdf
{
    /// <summary>
    /// Event data holding the store and a snapshot of the queued node ids.
    /// </summary>
    public sealed class RdfStoreQueueEventArgs : EventArgs
    {
        private readonly IStore
            _store;

        private readonly HashSet<Identity>
            _ids;

        public RdfStoreQueueEventArgs(IStore store, HashSet<Identity> ids)
        {
            _store = store;
            // The ids are copied, so later changes to the caller's set do not affect this
            // snapshot.
            _ids = new HashSet<Identity>(ids);
        }

        public IStore Store
        {
            get { return _store; }
        }

        public bool IsNodeQueued(Identity id)
        {
            return _ids.Contains(id);
        }
    }
}
