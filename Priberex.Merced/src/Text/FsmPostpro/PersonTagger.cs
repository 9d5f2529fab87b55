/*
 * Finds person names in a UTF-8 byte range. Five set taggers mark spans as first or last names
 * (ambiguous or not), or as capitalized words missing from a dictionary. Apply paints those marks
 * as code letters into a copy of the bytes, runs a postprocessing FSM over that coded copy, and
 * returns each span the FSM locates. Each result's value is its original text, reduced to
 * space-separated capitalized words.
 */
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using Priberex.Fsm;

namespace Priberex.Merced.Text.FsmPostpro
{
    public sealed class PersonTagger : MultiTagger
    {
        private const string UnambiguousFirstNameTag = "UnambiguousFirstName";
        private const string UnambiguousLastNameTag = "UnambiguousLastName";
        private const string AmbiguousFirstNameTag = "AmbiguousFirstName";
        private const string AmbiguousLastNameTag = "AmbiguousLastName";
        private const string DictionaryWordTag = "DictionaryWord";

        /// <summary>
        /// Written over the first byte of every tagged span, so adjacent spans stay separate in the
        /// coded copy.
        /// </summary>
        private static readonly byte __prefixByte = (byte)'~';
        /// <summary>
        /// Code letter per tag: 'A', 'B', 'D', 'H' and 'P' each set a different bit, so OR-ing two
        /// of them keeps both visible, for example 'A' | 'D' gives 'E'.
        /// </summary>
        private static readonly Dictionary<string, byte> __fillingBytes = new Dictionary<string, byte>();
        /// <summary>
        /// Only one uppercase letter followed by lowercase letters counts as a segment, so bare
        /// initials, all-caps words and punctuation are dropped.
        /// </summary>
        private static readonly Regex __normalizePersonSegmentRegex =
            new Regex(@"\p{Lu}\p{Ll}+", RegexOptions.Compiled);

        static PersonTagger()
        {
            __fillingBytes[AmbiguousFirstNameTag] = (byte)'A';
            __fillingBytes[UnambiguousFirstNameTag] = (byte)'B';
            __fillingBytes[AmbiguousLastNameTag] = (byte)'D';
            __fillingBytes[UnambiguousLastNameTag] = (byte)'H';
            __fillingBytes[DictionaryWordTag] = (byte)'P';
        }
                         

#region Constructor
        /// <summary>
        /// Every inner tagger gets the same bytes and input extent; because their results are
        /// concatenated in array order, this order decides which tag is painted first.
        /// </summary>
        public PersonTagger(
            byte[] bytes,
            Extent input,
            IEnumerable<Extent> unambiguousFirstNameBuffer,
            IEnumerable<Extent> unambiguousLastNameBuffer,
            IEnumerable<Extent> ambiguousFirstNameBuffer,
            IEnumerable<Extent> ambiguousLastNameBuffer,
            IEnumerable<Extent> dictionaryWordBuffer,
            FsmNetwork postproNet) :
            base(new ITagger[] {
                new InSetTagger(bytes, input, unambiguousFirstNameBuffer, UnambiguousFirstNameTag),
                new InSetTagger(bytes, input, unambiguousLastNameBuffer, UnambiguousLastNameTag),
                new InSetTagger(bytes, input, ambiguousFirstNameBuffer, AmbiguousFirstNameTag),
                new InSetTagger(bytes, input, ambiguousLastNameBuffer, AmbiguousLastNameTag),
                new CapitalizedNotInSetTagger(bytes, input, dictionaryWordBuffer, DictionaryWordTag) })
        {
            _bytes = bytes;
            _input = input;
            _postproNet = postproNet;
        }
#endregion

        private readonly FsmNetwork _postproNet;
        private readonly byte[] _bytes;
        private readonly Extent _input;

        // bridge to allow base class method invocation within an enumerator
        private IEnumerable<TagLocation> ApplyBase(int offset, int length)
        { return base.Apply(offset, length); }

        public override IEnumerable<TagLocation> Apply(int offset, int length)
        {
            // Tag offsets from the inner taggers are used directly as indices into this copy, and
            // located patterns are mapped back into _bytes through _input.Offset.
            byte[] postproBytes = new byte[length];
            System.Buffer.BlockCopy(_bytes, _input.Offset + offset, postproBytes, 0, length);
            foreach (TagLocation tagLocation in ApplyBase(offset, length))
            {
                // Single-byte spans are skipped, so one-character words leave the copy unchanged.
                if (tagLocation.Length > 1)
                {
                    // Every inner tagger uses one of the five tags in the table, so the lookup
                    // finds an entry.
                    byte filler = __fillingBytes[tagLocation.Tag];
                    // Read before painting, because painting replaces this byte with the prefix; a
                    // prefix already here means an earlier span started at the same offset.
                    bool hasPrefix = postproBytes[tagLocation.Offset] == __prefixByte;
                    for (int i = tagLocation.Offset; i < (tagLocation.Offset + tagLocation.Length); i++)
                    {
                        if (i == tagLocation.Offset)
                        {
                            postproBytes[i] = __prefixByte;
                        }
                        else if (hasPrefix)
                        {
                            // A second tag on the same span is combined with the letters already
                            // there, so "~AAA" tagged again with 'D' becomes "~EEE".
                            postproBytes[i] |= filler;
                        }
                        else
                        {
                            // First paint of a span, for example "Anna" tagged as an ambiguous
                            // first name becomes "~AAA".
                            postproBytes[i] = filler;
                        }
                    }
                }
            }
            // The FSM sees only the coded copy; the text for each located pattern is cut from the
            // original bytes at the same offset and length.
            foreach (PatternLocation pl in _postproNet.ApplyAndLocatePatterns(postproBytes))
            {
                yield return new TagLocation(
                    pl.Offset,
                    pl.Length,
                    NormalizePerson(Encoding.UTF8.GetString(_bytes, _input.Offset + pl.Offset, pl.Length)),
                    pl.Tag);
            }
        }

        private static string NormalizePerson(string output)
        {
            // normalize whitespace and segments
            StringBuilder result = new StringBuilder();
            // Segments are joined with single spaces: "SMITH, John  Paul" becomes "John Paul", and
            // "McDonald" becomes "Mc Donald".
            foreach (Match m in __normalizePersonSegmentRegex.Matches(output))
            {
                if (result.Length > 0)
                { result.Append(' '); }
                result.Append(m.Value);
            }
            return result.ToString();
        }

        /// <summary>
        /// Tags capitalized segments that are not in the given dictionary set, the reverse of the
        /// membership test in InSetTagger.
        /// </summary>
        class CapitalizedNotInSetTagger : SetTagger
        {
            public CapitalizedNotInSetTagger(byte[] bytes, Extent input, IEnumerable<Extent> segments, string tag)
                : base(bytes, input, segments, tag)
            {
            }

            /// <summary>
            /// Anchored only at the start, so "Paris2" matches on its leading "Paris".
            /// </summary>
            private static readonly Regex __capitalizedRegex = new Regex(@"\A\p{Lu}\p{Ll}+", RegexOptions.Compiled);

            protected override bool TryTagSegment(byte[] inputBytes, int inputOffset, int segmentOffset, int segmentLength, out TagLocation location)
            {
                string str = Encoding.UTF8.GetString(inputBytes, segmentOffset, segmentLength);
                if (__capitalizedRegex.IsMatch(str))
                {
                    SegmentingTagger.Segment boundedSegment;
                    if (SegmentingTagger.Segment.TryCreate(segmentOffset, segmentLength, out boundedSegment))
                    {
                        if (!Contains(boundedSegment))
                        {
                            // yields the post process tag so that the postpro fsm can match against it.
                            location = new TagLocation(segmentOffset - inputOffset, segmentLength, null, Tag);
                            return true;
                        }
                    }
                }
                location = null;
                return false;
            }
        }
    }
}
