/*
 * Tags input segments by lookup. The constructor takes each match extent, uses the two MapHandler
 * delegates to pick a tag extent and an output extent by the match's index, and keys the pair by
 * the match segment. While tagging, a segment found in that map becomes a TagLocation relative to
 * the input offset. Its text and tag are decoded as UTF-8 from the constructor's byte array, and
 * the tag is given the configured prefix. Segments not in the map get no tag.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.Linq;
using System.Text;

namespace Priberex.Merced.Text
{
    /// <summary>
    /// Given a mapping (new-stack -> [original-stack, tag]) to a 
    /// set of tags with a new stack, creates a set of corresponding
    /// positions in a document with a given original stack, tag and
    /// document stack.
    /// </summary>
    public sealed class MapTagger : SegmentingTagger
    {
        /// <summary>
        /// Passed to the base constructor as the stack depth.
        /// </summary>
        private const int DefaultStackDepth = 6;
        private readonly string _tagPrefix;
        /// <summary>
        /// Keyed by match segment; the value's Key is the tag segment and its Value is the output
        /// segment. Whether two segments are equal is decided by the comparer from
        /// CreateEqualityComparer.
        /// </summary>
        private readonly Dictionary<Segment, KeyValuePair<Segment, Segment>> _map;

        public MapTagger(
            byte[] bytes,
            Extent input,
            IEnumerable<Extent> matchSegments,
            IEnumerable<Extent> outputSegments,
            MapHandler outputMap,
            IEnumerable<Extent> tagSegments,
            MapHandler tagMap,
            string tagPrefix)
            : base(bytes, input, DefaultStackDepth)
        {
            if (bytes == null)
            {
                throw new ArgumentException();
            }
            if (tagPrefix == null)
            {
                throw new ArgumentException();
            }
            if (outputSegments == null || tagSegments == null)
            {
                throw new ArgumentException();
            }

            _tagPrefix = tagPrefix;
            _map = new Dictionary<Segment, KeyValuePair<Segment, Segment>>(CreateEqualityComparer());

            var matches = matchSegments.ToArray();
            var outputs = outputSegments.ToArray();
            var tags = tagSegments.ToArray();
            // For each match index i, outputMap(i) and tagMap(i) give indexes into outputs and
            // tags, and these must fall inside those arrays. For example, a tagMap returning i/2
            // makes matches 0 and 1 share tags[0].
            for (int i = 0; i < matches.Length; i++)
            {
                var outputIndex = outputMap(i);
                var tagIndex = tagMap(i);

                Segment entrySegment, tagSegment, outputSegment;
                // A match is skipped when any of its three extents fails Segment.TryCreate. Two
                // match segments that the comparer treats as equal make Add throw.
                if (Segment.TryCreate(matches[i].Offset, matches[i].Length, out entrySegment) &&
                    Segment.TryCreate(tags[tagIndex].Offset, tags[tagIndex].Length, out tagSegment) &&
                    Segment.TryCreate(outputs[outputIndex].Offset, outputs[outputIndex].Length, out outputSegment))
                {
                    _map.Add(entrySegment, new KeyValuePair<Segment, Segment>(tagSegment, outputSegment));
                }
            }
        }

        /// <summary>
        /// A segment is found by its offset and length. The returned offset is relative to
        /// inputOffset, so a segment at 120 with an inputOffset of 100 is reported at 20.
        /// </summary>
        protected override bool TryTagSegment(
            byte[] inputBytes,
            int inputOffset,
            int segmentOffset,
            int segmentLength,
            out TagLocation location)
        {
            KeyValuePair<Segment, Segment> sourceAndTag;
            Segment segment;
            if (Segment.TryCreate(segmentOffset, segmentLength, out segment) &&
                _map.TryGetValue(segment, out sourceAndTag))
            {
                // Both strings are read from the constructor's Bytes, not from inputBytes. The
                // output segment gives the text and the tag segment gives the tag name, which is
                // placed after the prefix.
                location = new TagLocation(
                    segmentOffset - inputOffset,
                    segmentLength,
                    Encoding.UTF8.GetString(Bytes, sourceAndTag.Value.Offset, sourceAndTag.Value.Length),
                    _tagPrefix + Encoding.UTF8.GetString(Bytes, sourceAndTag.Key.Offset, sourceAndTag.Key.Length));
                return true;
            }

            location = null;
            return false;
        }
    }
}
