/*
 * Allocation initialized from a byte array and an Extent, exposing an int Length.
 */
namespace Priberex.Merced.Text
{
    public interface IExtentAllocation
    {
        void Initialize(byte[] bytes, Extent extent);

        int Length { get; }
    }
}
