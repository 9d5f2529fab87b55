/*
 * Startup callback that receives the store and an isBootstrapped flag.
 */
namespace Priberex.Merced.Core.Store
{
    public delegate void StoreStartupHandler(IStore store, bool isBootstrapped);
}
