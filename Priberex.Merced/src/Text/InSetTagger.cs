/*
 * Tags each segment whose bounded form is found in the tagger's set, reporting its position
 * relative to the input extent under one fixed tag.
 */
using System;
using System.Collections.Generic;

namespace Priberex.Merced.Text
{
    public sealed class InSetTagger : SetTagger
    {
        /// <summary>
        /// Without a tag argument, matches are reported under String.Empty.
        /// </summary>
        public InSetTagger(byte[] bytes, Extent input, IEnumerable<Extent> segments) :
            this(bytes, input, segments, String.Empty)
        { }

        public InSetTagger(byte[] bytes, Extent input, IEnumerable<Extent> segments, string tag) :
            base(bytes, input, segments, tag)
        { }
        public InSetTagger(byte[] bytes, Extent input, IEnumerable<Extent> segments, string tag, int stackDepth) :
            base(bytes, input, segments, tag, stackDepth)
        { }

        protected override bool TryTagSegment(byte[] inputBytes, int inputOffset, int segmentOffset, int segmentLength, out TagLocation location)
        {
            SegmentingTagger.Segment boundedSegment;
            // A segment that cannot form a bounded segment is never tagged, even if its bytes
            // appear in the set.
            if (SegmentingTagger.Segment.TryCreate(segmentOffset, segmentLength, out boundedSegment))
            {
                if (Contains(boundedSegment))
                {
                    // The offset is relative to the input: a segment at byte 120 with input offset
                    // 100 is reported at 20. The text value stays null.
                    location = new TagLocation(segmentOffset - inputOffset, segmentLength, null, Tag);
                    return true;
                }
            }
            location = null;
            return false;
        }
    }
}
