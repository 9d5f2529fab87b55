/*
 * Lays lengths end to end from an extent's offset: lengths (3, 2) from offset 10 give (10,3) and
 * (13,2); the extent's own length is ignored.
 */
using System.Collections.Generic;

namespace Priberex.Merced.Text
{
    public static class ExtentExtension
    {
        public static IEnumerable<Extent> Align(this Extent extent, IEnumerable<int> lengths)
        {
            int offset = extent.Offset;
            foreach (int length in lengths)
            {
                yield return new Extent(offset, length);
                offset += length;
            }
        }
    }
}
