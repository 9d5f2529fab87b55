/*
 * Result row read by integer column position, with Length giving the column count.
 */
namespace Priberex.Merced.Core.Store
{
    public interface IRelation
    {
        bool IsNull(int i);
        T Get<T>(int i);
        string GetName(int i);

        int Length { get; }
    }
}
