namespace Priberex.Merced.Core.Query
{
    public struct SnippetRange
    {
        public int Offset; // offset in utf-8 bytes, should not overlap with any other token type
        public int Length; // number of utf-8 bytes that make up the token

        public SnippetRange(int offset, int length)
        {
            this.Offset = offset;
            this.Length = length;
        }

        /// <summary>
        /// Returns 0 when the ranges are equal or one encloses the other. Returns -1 or 1 when they
        /// overlap, x starting first or later. Returns -2 or 2 when they are disjoint. Touching
        /// ranges count as overlapping: for (0,5) against (5,3), x's end reaches offset 5, giving
        /// -1.
        /// </summary>
        public static int Compare(SnippetRange x, SnippetRange y)
        {
            int comparision = 0;

            if ((x.Length == y.Length && x.Offset == y.Offset)
            || ((x.Offset <= y.Offset && x.Offset + x.Length >= y.Offset + y.Length) //x encloses y
                || (x.Offset >= y.Offset && x.Offset + x.Length <= y.Offset + y.Length))) // y encloses x
            {
                comparision = 0;
            }
            else if (x.Offset <= y.Offset && x.Offset + x.Length >= y.Offset) // x beginning matches y, or is less, and x extends into y
            {
                comparision = -1;
            }
            else if (x.Offset < y.Offset && x.Offset + x.Length < y.Offset) //x ends before y
            {
                comparision = -2;
            }
            else if (x.Offset >= y.Offset && x.Offset <= y.Offset + y.Length) // x beginning greater than y, and x overlaps y
            {
                comparision = 1;
            }
            else if (x.Offset > y.Offset && x.Offset > y.Offset + y.Length) // x beginning greater than y, and no overlap
            {
                comparision = 2;
            }


            return comparision;
        }

        /// <summary>
        /// Shifts the range by a signed byte count, in place. The Length stays the same.
        /// </summary>
        public void Move(int offset)
        {
            this.Offset += offset;
        }
    }
}
