/*
 * Opens a read-only store scope for the life of a using block and sends the async result's
 * cancellation to that scope. Dispose marks the scope complete and then disposes it.
 */
using System;
using Priberex.Threading;

namespace Priberex.Merced.Core.Store
{
    public sealed class CancelableContext : IDisposable
    {
        private readonly IScope _scope;

        public CancelableContext(CancelableAsyncResult car, IStore store)
        {
            _scope = store.BeginReadOnlyScope();
            car.SetCancelHandler(_scope.Cancel);
        }

        public void Dispose()
        {
            _scope.SetComplete();
            _scope.Dispose();
        }
    }
}
