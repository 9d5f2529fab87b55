/*
 * Unit of work that receives the store; IStore.AddJob accepts these delegates.
 */
namespace Priberex.Merced.Core.Store
{
    public delegate void JobHandler(IStore store);
}
