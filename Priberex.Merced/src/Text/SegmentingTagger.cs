/*
 * Scans a byte buffer for candidate phrases and asks a subclass to tag them. ApplyInternal walks
 * the input and records each whitespace run or punctuation mark as a boundary in a fixed-depth
 * stack. Whenever a new boundary arrives, the span from the oldest filled boundary to each newer
 * one is passed to TryTagSegment, so spans crossing up to stackDepth − 1 gaps between boundaries
 * are tried. Segment packs an offset and length into one uint and compares or hashes byte ranges
 * with each whitespace run read as one space, which lets SegmentComparer key a HashSet on text
 * rather than position.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Priberex.Merced.Text
{
    /// <summary>
    /// Represents a base class for taggers who process buffers of text broken into segments, where a segment is defined by a maximal sequence of alphabetic characters.
    /// </summary>
    public abstract class SegmentingTagger : ITagger
    {
        //
        // public structures
        //
        protected struct Segment
        {
            //
            //  Represents a bitfield of 3 bytes of location and 1 byte of length
            //
            private const int OffsetBits = 24;
            /// <summary>
            /// Largest values that fit in the low 24 offset bits and the high 8 length bits;
            /// TryCreate rejects anything above them.
            /// </summary>
            public const int MaximumOffset = 0xffffff;
            public const int MaximumLength = 0xff;


            //
            // private constants
            //
            private static readonly byte __spaceCharacter;

            /// <summary>
            /// Start index in __constBytes and UTF-8 byte count of each whitespace character, in
            /// matching order.
            /// </summary>
            private static readonly int[] __whitespaceOffsets;
            private static readonly int[] __whitespaceLengths;

            /// <summary>
            /// Same pair of tables for the punctuation characters.
            /// </summary>
            private static readonly int[] __punctiationOffsets;
            private static readonly int[] __punctiationLengths;

            /// <summary>
            /// Holds the UTF-8 bytes of all the whitespace characters and then all the punctuation
            /// characters, back to back.
            /// </summary>
            private static readonly byte[] __constBytes;


            //
            // private variables
            //
            private readonly uint _location;


            //
            // public methods
            //
            public static bool TryCreate(int offset, int length, out Segment segment)
            {
                // Only the upper bounds are checked; on failure the out segment is the default,
                // with offset 0 and length 0.
                if (offset <= MaximumOffset && length <= MaximumLength)
                {
                    segment = new Segment(offset, length);
                    return true;
                }
                segment = default(Segment);
                return false;
            }

            //
            // private methods
            //
            private Segment(int offset, int length)
            {
                // Offset 5 and length 3 pack to 0x03000005.
                _location = (uint)(offset | (length << OffsetBits));
            }

            public bool Equals(byte[] bytes, byte[] compareToBytes)
            {
                // Compares this segment against the whole of compareToBytes, with the same
                // whitespace rules as the three-argument overload.
                return Equals(bytes, compareToBytes, new Segment(0, compareToBytes.Length));
            }

            public int Offset
            {
                get
                {
                    // The mask drops the length byte even when that byte makes the cast int
                    // negative.
                    return unchecked((int)_location & MaximumOffset);
                }
            }

            public int Length
            {
                get
                {
                    return unchecked((int)(_location >> OffsetBits));
                }
            }

            /// <summary>
            /// Walks both ranges in step through their normalized bytes. Each whitespace run counts
            /// as one space, and all other bytes must match exactly, so the comparison is
            /// case-sensitive. For example, "a  b" equals "a\tb" but not "ab". The two ranges may
            /// lie in different arrays.
            /// </summary>
            public bool Equals(byte[] bytes, byte[] compareToBytes, Segment compareToSegment)
            {
                // Starting at zero rather than at a space means leading whitespace still yields
                // one space, so " a" does not equal "a".
                byte nextByte0 = 0;
                byte nextByte1 = 0;

                int segmentOffset = Offset;
                int segmentLimitOffset = segmentOffset + Length;

                int compareToSegmentOffset = compareToSegment.Offset;
                int compareToSegmentLimitOffset = compareToSegmentOffset + compareToSegment.Length;

                int nextSegmentOffset = segmentOffset;
                int nextCompareToSegmentOffset = compareToSegmentOffset;

                while (true)
                {
                    bool found = TryGetNextNonWhitespaceByte(bytes, ref nextSegmentOffset, segmentLimitOffset, ref nextByte0);
                    bool compareToFound = TryGetNextNonWhitespaceByte(compareToBytes, ref nextCompareToSegmentOffset, compareToSegmentLimitOffset, ref nextByte1);

                    // One side ran out while the other still has bytes, so the normalized lengths
                    // differ.
                    if (found != compareToFound)
                    {
                        return false;
                    }

                    if (found && (nextByte0 != nextByte1))
                    {
                        return false;
                    }

                    // Both sides ended together with every byte matching.
                    if (!found)
                    {
                        return true;
                    }
                }

            }

            /// <summary>
            /// Hashes the same normalized byte stream as Equals, so segments that compare equal
            /// also hash equal. Bytes are packed big-endian into 32-bit words, and the words are
            /// XORed together. For "ab", the partial word 0x6162 is shifted left 16 bits to
            /// 0x61620000.
            /// </summary>
            public int GetHashCode(byte[] bytes)
            {
                int hash = 0;

                byte nextByte = 0;

                int segmentOffset = Offset;
                int segmentLimitOffset = segmentOffset + Length;

                int nextSegmentByteOffset = segmentOffset;
                int nextHashWord = 0;
                int nextHashWordOffset = 0;

                while (TryGetNextNonWhitespaceByte(bytes, ref nextSegmentByteOffset, segmentLimitOffset, ref nextByte))
                {
                    nextHashWordOffset += 1;
                    nextHashWord <<= 8;
                    nextHashWord |= nextByte;

                    if (nextHashWordOffset == 4)
                    {
                        hash ^= nextHashWord;
                        nextHashWordOffset = 0;
                        nextHashWord = 0;
                    }
                }

                if (nextHashWordOffset != 0)
                {
                    nextHashWord <<= (8 * (4 - nextHashWordOffset));
                    hash ^= nextHashWord;
                }

                return hash;
            }

            /// <summary>
            /// Returns the next normalized byte and advances currentOffset. nextByte carries the
            /// previous result between calls, and that is how whitespace collapses: a whitespace
            /// token yields a space only if the last byte returned was not already a space.
            /// </summary>
            private bool TryGetNextNonWhitespaceByte(byte[] bytes, ref int currentOffset, int limitOffset, ref byte nextByte)
            {
                while (currentOffset < limitOffset)
                {
                    int matchLength = MatchWhitespace(bytes, currentOffset);
                    if (matchLength == 0)
                    {
                        // found the next non-whitespace character (i.e., 'eat' it)
                        nextByte = bytes[currentOffset];
                        currentOffset += 1;
                        return true;
                    }
                    else
                    {
                        // advance through the length of the whitespace 'token'
                        currentOffset += matchLength;

                        // match a space token on the first whitespace character found
                        if (nextByte != __spaceCharacter)
                        {
                            nextByte = __spaceCharacter;
                            return true;
                        }
                    }
                }
                // Reached at limitOffset; trailing whitespace after a space yields nothing more.
                return false;
            }

            //
            // private static methods
            //
            private static int MatchCharacters(int[] characterOffsets, int[] characterLength, byte[] bytes, int offset)
            {
                // Returns the byte length of the first listed character whose encoding matches at
                // offset, or 0 if none does; candidates that would run past the array's end are
                // skipped.
                for (int i = 0; i < characterOffsets.Length; ++i)
                {
                    if (((offset + characterLength[i]) <= bytes.Length))
                    {
                        int m = 0;
                        for (; m < characterLength[i]; ++m)
                        {
                            if (bytes[m + offset] != __constBytes[m + characterOffsets[i]])
                            {
                                break;
                            }
                        }

                        if (m == characterLength[i])
                        {
                            return m;
                        }
                    }
                }

                return 0;
            }

            public static int MatchPunctiation(byte[] bytes, int offset)
            {
                return MatchCharacters(__punctiationOffsets, __punctiationLengths, bytes, offset);
            }

            public static int MatchWhitespace(byte[] bytes, int offset)
            {
                return MatchCharacters(__whitespaceOffsets, __whitespaceLengths, bytes, offset);
            }

            //
            // constructors
            //
            static Segment()
            {
                // The encoded space byte that TryGetNextNonWhitespaceByte compares nextByte
                // against.
                __spaceCharacter = Encoding.UTF8.GetBytes(" ")[0];

                __constBytes = new byte[1024];
                int c = 0;

                // The shared counter c makes the punctuation bytes follow the whitespace bytes in
                // __constBytes.
                InitializeConstBytes(new char[] { ' ', '\r', '\n', '\t' }, ref c, out __whitespaceOffsets, out __whitespaceLengths);
                // These all encode to one UTF-8 byte except the em dash, which takes three, so
                // MatchPunctiation returns 1 or 3; the table uses far fewer than the 1024 bytes
                // allocated.
                InitializeConstBytes(new char[] { '.', '!', '?', ',', ':', ';', ')', '(', ']', '[', '}', '{', '\'', '`', '"', '-', '—' }, ref c, out __punctiationOffsets, out __punctiationLengths);
            }

            private static void InitializeConstBytes(char[] characters, ref int constOffset, out int[] offsets, out int[] lengths)
            {
                var l = new List<int>();
                var p = new List<int>();

                for (int i = 0; i < characters.Length; ++i)
                {
                    // Encodes one character straight into __constBytes at constOffset, then
                    // records where it starts and how many bytes it took.
                    int b = Encoding.UTF8.GetBytes(characters, i, 1, __constBytes, constOffset);
                    l.Add(constOffset);
                    p.Add(b);

                    constOffset += b;
                }

                offsets = l.ToArray();
                lengths = p.ToArray();
            }
        }

        /// <summary>
        /// Compares segments by their text rather than their position, reading both segments from
        /// the one buffer it was built with, so both must point into that buffer.
        /// </summary>
        private class SegmentComparer : IEqualityComparer<Segment>
        {
            //
            // private variables
            //
            private readonly byte[] _bytes;

            //
            // public methods
            //
            public SegmentComparer(byte[] bytes)
            {
                _bytes = bytes;
            }

            //
            // IEqualityComparer<Segment> methods
            //
            public bool Equals(Segment segment0, Segment segment1)
            {
                return segment0.Equals(_bytes, _bytes, segment1);
            }

            public int GetHashCode(Segment segment)
            {
                return segment.GetHashCode(_bytes);
            }
        }
        //
        // private variables
        //
        private readonly byte[] _bytes;
        private readonly Extent _input;
        /// <summary>
        /// Number of boundaries ApplyInternal keeps at a time.
        /// </summary>
        private readonly int _stackDepth;
        
        //
        // protected methods
        //
        protected abstract bool TryTagSegment(byte[] inputBytes, int inputOffset, int segmentOffset, int segmentLength, out TagLocation location);
        
        //
        // public methods
        //
        public SegmentingTagger(byte[] bytes, Extent input, int stackDepth)
        {
            if (bytes == null)
            {
                throw new ArgumentException();
            }
            if (input == null || input.Length == 0)
            {
                throw new ArgumentException();
            }
            // At least two boundaries are needed to enclose a span.
            if (stackDepth < 2)
            {
                throw new ArgumentException();
            }

            _bytes = bytes;
            _input = input;
            _stackDepth = stackDepth;
        }

        public byte[] Bytes
        {
            get
            {
                return _bytes;
            }
        }

        //
        // ITagger methods
        //
        public virtual IEnumerable<TagLocation> Apply(int offset, int length)
        {
            // offset is relative to the input extent and is turned into a buffer position before
            // scanning.
            return ApplyInternal(_input.Offset + offset, length);
        }

        //
        // private methods
        //
        private IEnumerable<TagLocation> ApplyInternal(int inputOffset, int inputLength)
        {
            // Parallel stacks of boundary offsets and lengths, with the newest at the last index;
            // a boundary is a whitespace run or a single punctuation mark.
            int[] o = new int[_stackDepth];
            int[] l = new int[_stackDepth];

            for (int s = 0; s < _stackDepth; ++s)
            {
                o[s] = -1;
            }

            // Seeds a zero-length boundary at the start, so the first word has a left edge.
            o[_stackDepth - 1] = inputOffset;
            l[_stackDepth - 1] = 0;

            int inputLimitOffset = inputOffset + inputLength;

            // Runs stackDepth + 1 steps past the end. Each of those steps pushes a zero-length
            // boundary, the first one at the input end, so the remaining boundaries shift down and
            // get paired with the end.
            for (int i = inputOffset; i <= (inputLimitOffset + _stackDepth); i++)
            {
                bool isNewSegmentFound = false;
                if (i < inputLimitOffset)
                {
                    bool isWhitespace = true;
                    int wlm = Segment.MatchWhitespace(_bytes, i);
                    if (wlm == 0)
                    {
                        isWhitespace = false;
                        wlm = Segment.MatchPunctiation(_bytes, i);
                    }
                    if (wlm != 0)
                    {
                        //
                        // is a whitespace or a punctuation
                        //
                        if (isWhitespace && ((o[_stackDepth - 1] + l[_stackDepth - 1]) == i))
                        {
                            // Whitespace touching the end of the newest boundary extends it, so
                            // the two spaces in "a  b" form one boundary of length 2, and a space
                            // after a period joins the period's boundary.
                            l[_stackDepth - 1] += wlm;
                        }
                        else
                        {
                            // Punctuation, or whitespace not touching the last boundary, starts a
                            // new boundary; consecutive punctuation marks each get their own.
                            PushStack(o, l, i, wlm);
                            isNewSegmentFound = true;
                        }
                    }
                }
                else
                {
                    PushStack(o, l, i, 0);
                    isNewSegmentFound = true;
                }

                // Once the oldest boundary is at or past the input end, no span can start inside
                // the input.
                if (o[0] < inputLimitOffset)
                {
                    if (isNewSegmentFound)
                    {
                        int segmentStackStart = 0;
                        while (segmentStackStart < _stackDepth)
                        {
                            // Slots still holding -1 are taken as unfilled and skipped.
                            if (o[segmentStackStart] != -1)
                            {
                                break;
                            }
                            ++segmentStackStart;
                        }

                        // Pairs the oldest filled boundary with each newer one, longest span
                        // first. With stackDepth 3 over "red car", reaching the end tries "red
                        // car" and then "red", and the next step tries "car".
                        for (int segmentStackEnd = _stackDepth - 1; segmentStackEnd > segmentStackStart; --segmentStackEnd)
                        {
                            int segmentOffset = o[segmentStackStart] + l[segmentStackStart];
                            // A span runs from the end of the older boundary to the start of the
                            // newer one, so the outer boundaries are left out and any inner ones
                            // are kept.
                            int segmentLength = o[segmentStackEnd] - segmentOffset;

                            TagLocation location;
                            // Skips empty spans between adjacent boundaries, spans longer than a
                            // Segment can hold, and spans that end on a flush boundary past the
                            // input end.
                            if (segmentLength != 0 && segmentLength <= Segment.MaximumLength && o[segmentStackEnd] <= inputLimitOffset && TryTagSegment(_bytes, inputOffset, segmentOffset, segmentLength, out location))
                            {
                                yield return location;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Shifts every slot down by one, dropping the oldest boundary, and puts the new one at the
        /// top.
        /// </summary>
        private void PushStack(int[] offsetStack, int[] lengthStack, int offset, int length)
        {
            for (int i = 1; i < _stackDepth; ++i)
            {
                offsetStack[i - 1] = offsetStack[i];
                lengthStack[i - 1] = lengthStack[i];
            }
            offsetStack[_stackDepth - 1] = offset;
            lengthStack[_stackDepth - 1] = length;
        }

        /// <summary>
        /// The comparer is bound to this tagger's buffer, for hash sets of segments that point into
        /// it.
        /// </summary>
        protected IEqualityComparer<Segment> CreateEqualityComparer()
        {
            return new SegmentComparer(_bytes);
        }
    }
}
