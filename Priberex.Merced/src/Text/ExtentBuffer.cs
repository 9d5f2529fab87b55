/*
 * Builds one byte array sized to the total length of all allocations and lays them out back to
 * back. Each allocation initializes its own extent, and the extents are then indexed in allocation
 * order.
 */
namespace Priberex.Merced.Text
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public sealed class ExtentBuffer
    {
        private readonly Byte[] _bytes;
        private readonly Extent[] _extents;

        public Byte[] Bytes
        {
            get { return _bytes; }
        }

        public Int32 Count
        {
            get { return _extents.Length; }
        }

        public Extent this[Int32 i]
        {
            get { return _extents[i]; }
        }

        public ExtentBuffer(IEnumerable<IExtentAllocation> allocations)
        {
            // Allocations are enumerated twice, here and in the loop, so the sequence must yield
            // the same items both times. Example: lengths 4, 0, 6 give a 10-byte array with
            // extents (0,4), (4,0), (4,6).
            _bytes = new Byte[allocations.Sum(a => a.Length)];

            var nextOffset = 0;
            var extents = new List<Extent>();

            foreach (var allocation in allocations)
            {
                var extent = new Extent(nextOffset, allocation.Length);
                extents.Add(extent);

                allocation.Initialize(_bytes, extent);
                nextOffset += allocation.Length;
            }

            _extents = extents.ToArray();
        }
    }
}
