/*
 * Builds a set of Segments from extents of the shared buffer, keyed by their whitespace-normalized
 * text, for subclasses to test scanned spans against with Contains. The default stack depth of 2
 * makes the base scan try only the spans between neighbouring boundaries.
 */
using System;
using System.Collections.Generic;

namespace Priberex.Merced.Text
{
    /// <summary>
    /// Represents a base class for taggers that resolve sequences of text against a set.
    /// </summary>
    public abstract class SetTagger : SegmentingTagger
    {
        private const int DefaultStackDepth = 2;

        //
        // private variables
        //
        private readonly string _tag;
        private readonly HashSet<Segment> _set;

        //
        // protected methods
        //
        protected bool Contains(Segment segment)
        {
            // Matches by text, not position, because the set uses the comparer bound to the
            // buffer.
            return _set.Contains(segment);
        }
        
        protected string Tag
        {
            get
            {
                return _tag;
            }
        }

        //
        // public methods
        //
        public SetTagger(byte[] bytes, Extent input, IEnumerable<Extent> segments, string tag)
            : this(bytes, input, segments, tag, DefaultStackDepth)
        {
        }

        public SetTagger(byte[] bytes, Extent input, IEnumerable<Extent> segments, string tag, int stackDepth)
            : base(bytes, input, stackDepth)
        {
            if (tag == null)
            {
                throw new ArgumentException();
            }
            _tag = tag;
            _set = new HashSet<Segment>(CreateEqualityComparer());

            Segment segment;
            // Extents whose offset or length exceed a Segment's limits are left out, and extents
            // with the same text collapse to one entry.
            foreach (var e in segments)
            {
                if (Segment.TryCreate(e.Offset, e.Length, out segment))
                {
                    _set.Add(segment);
                }
            }
        }
    }
}
