/*
 * Tags input segments that exactly match any string added at run time. TryAddMatch encodes each
 * string as UTF-8 into space allocated from the match extent in the shared byte buffer and records
 * its offset and length as a Segment. The set decides equality with the base class's
 * CreateEqualityComparer. A hit yields a TagLocation with the offset relative to the input start,
 * the decoded text and the fixed tag.
 */
namespace Priberex.Merced.Text
{
    using System;
    using System.Collections.Generic;
    using System.Text;

    public sealed class DynamicSetTagger : SegmentingTagger
    {
        private const Int32 DefaultStackDepth = 6;
        private readonly DynamicExtent _match;
        private readonly String _tag;
        private readonly HashSet<Segment> _set;

        public DynamicSetTagger(Byte[] bytes, Extent input, DynamicExtent match, String tag)
            : this(bytes, input, match, tag, DefaultStackDepth)
        {
        }

        public DynamicSetTagger(Byte[] bytes, Extent input, DynamicExtent match, String tag, Int32 stackDepth)
            : base(bytes, input, stackDepth)
        {
            // A null match extent or a null tag is rejected at construction.
            if (match == null)
            {
                throw new ArgumentException();
            }

            if (tag == null)
            {
                throw new ArgumentException();
            }

            _match = match;
            _tag = tag;
            _set = new HashSet<Segment>(CreateEqualityComparer());
        }

        public Boolean TryAddMatch(String match)
        {
            // The byte count is measured first so exactly that many bytes are allocated; for
            // example "né" takes 3 bytes for 2 characters.
            var byteCount = Encoding.UTF8.GetByteCount(match);
            var matchOffset = default(Int32);

            var success = _match.TryAllocateNext(byteCount, out matchOffset);

            // When the match extent has no room left, nothing is written and false is returned.
            if (!success)
            {
                return false;
            }

            Encoding.UTF8.GetBytes
            (
                match,
                     0,
                match.Length,
                Bytes,
                matchOffset
            );

            Segment segment;

            // If TryCreate fails, the bytes already written stay in the allocated space, but no
            // set entry is added and false is returned.
            if (Segment.TryCreate(matchOffset, byteCount, out segment))
            {
                // Adding a string already in the set still returns true, because HashSet.Add's
                // result is ignored.
                _set.Add(segment);
                return true;
            }

            return false;
        }

        protected override Boolean TryTagSegment(Byte[] inputBytes, Int32 inputOffset, Int32 segmentOffset, Int32 segmentLength, out TagLocation location)
        {
            Segment segment;

            if (Segment.TryCreate(segmentOffset, segmentLength, out segment) && _set.Contains(segment))
            {
                // The offset is made relative to the input, so inputOffset 100 and segmentOffset
                // 112 give 12. The text is decoded from the shared Bytes buffer, not from
                // inputBytes.
                location = new TagLocation
                (
                    segmentOffset - inputOffset,
                    segmentLength,
                    Encoding.UTF8.GetString
                    (
                        Bytes,
                        segmentOffset,
                        segmentLength
                    ),
                    _tag
                );

                return true;
            }

            location = null;
            return false;
        }
    }
}
