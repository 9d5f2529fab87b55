/*
 * Host callback invoked through KeyValueInserted, which takes no arguments and returns nothing.
 */
namespace Priberex.Merced.Core.Store
{
    public interface IStoreHost
    {
        void KeyValueInserted();
    }
}
