/*
 * Grows arrays to the smallest 1024-times-power-of-two size covering a needed length, and never
 * shrinks them.
 */
namespace Priberex.Merced.Core.Store.Rdf
{
    public static class GrowingArray
    {
        public const int
            InitialCapacity = 1024;

        public static void Ensure<T>(ref T[] array, int length)
        {
            var size = InitialCapacity;
            // Example: length 3000 takes size from 1024 to 2048 to 4096.
            while (length > size)
                size *= 2;
            if (array == null)
                array = new T[size];
            else if (size > array.Length)
                System.Array.Resize(ref array, size);
        }

        public static void SetAt<T>(ref T[] array, int index, T value)
        {
            Ensure(ref array, index + 1);
            array[index] = value;
        }
    }
}
