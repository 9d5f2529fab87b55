/*
 * Key uniqueness mode; Multiple is zero, so it is the default value.
 */
namespace Priberex.Merced.Core.Store
{
    public enum KeyUniqueMode
    {
        Multiple = 0,
        SingleFirst = 1,
        SingleLast = 2
    }
}
