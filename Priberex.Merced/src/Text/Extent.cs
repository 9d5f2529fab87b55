/*
 * Describes a fixed range of a byte buffer by offset and length, and a subclass that hands out
 * consecutive sub-ranges from that range.
 */
namespace Priberex.Merced.Text
{
    public class Extent
    {
        //
        // private variables
        //
        private readonly int _offset;
        private readonly int _length;

        //
        // public methods
        //
        public Extent(int offset, int length)
        {
            _offset = offset;
            _length = length;
        }

        public int Offset
        {
            get
            {
                return _offset;
            }
        }

        public int Length
        {
            get
            {
                return _length;
            }
        }
    }

    /// <summary>
    /// Bump allocator over its extent: each successful allocation starts where the previous one
    /// ended, and space is never given back.
    /// </summary>
    public class DynamicExtent : Extent
    {
        //
        // private variables
        //
        private int _freeOffset;

        //
        // public methods
        //
        public DynamicExtent(int offset, int length)
            : base(offset, length)
        {
            _freeOffset = Offset;
        }

        public bool TryAllocateNext(int length, out int offset)
        {
            // Rejects a request that would run past the extent's end; with offset 10 and length 8,
            // after 5 bytes are taken, a request for 4 fails because 5 + 4 > 8.
            if (_freeOffset - Offset + length > Length)
            {
                offset = 0;
                return false;
            }

            offset = _freeOffset;
            _freeOffset += length;
            return true;
        }
    }
}
