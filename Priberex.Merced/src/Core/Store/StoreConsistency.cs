/*
 * Consistency level from Off to Full; Off is zero, so it is the default.
 */
namespace Priberex.Merced.Core.Store
{
    public enum StoreConsistency
    {
        Off = 0,
        Normal = 1,
        Full = 2,
    }
}
