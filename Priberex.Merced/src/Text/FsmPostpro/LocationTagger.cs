/*
 * Finds location patterns in a UTF-8 byte buffer. Two set taggers mark spans that appear in the
 * city list and in the unambiguous-city list. Apply rewrites a copy of the requested input slice
 * so that each marked span starts with a prefix byte and is filled with its tag's byte, then runs
 * the post-processing FSM network over that copy. The pattern locations found are returned with
 * their text read from the original bytes, so the rewriting never appears in the output.
 */
using System;
using System.Collections.Generic;
using Priberex.Fsm;

namespace Priberex.Merced.Text.FsmPostpro
{
    public sealed class LocationTagger : MultiTagger
    {
        public LocationTagger(
            byte[] bytes, 
            Extent input, 
            IEnumerable<Extent> cityBuffer, 
            IEnumerable<Extent> unambiguousCityBuffer,
            FsmNetwork postproNet)
            : base(new ITagger[]
                {
                    new InSetTagger(bytes, input, cityBuffer, CityTag, CityStackDepth),
                    new InSetTagger(bytes, input, unambiguousCityBuffer, UnambiguousCityTag, CityStackDepth)
                })
        {
            _bytes = bytes;
            _input = input;
            _postproNet = postproNet;
        }

        #region BaseTagger Members

        private IEnumerable<TagLocation> ApplyBase(int offset, int length)
        {
            return base.Apply(offset, length);
        }

        public override IEnumerable<TagLocation> Apply(int offset, int length)
        {
            // All of this runs lazily on first enumeration, including this copy. The slice must
            // lie inside _bytes, or BlockCopy throws.
            byte[] postproBytes = new byte[length];
            Buffer.BlockCopy(_bytes, _input.Offset + offset, postproBytes, 0, length);
            foreach (TagLocation tl in ApplyBase(offset, length))
            {
                if (tl.Length > 1) // Skip single character names
                {
                    // Only the two tags listed in __fillingBytes come from the base taggers; any
                    // other tag would make this lookup throw.
                    byte fillingByte = __fillingBytes[tl.Tag];
                    // If an earlier span already wrote the prefix byte at this offset, the filling
                    // is OR-ed into what that span wrote. A span tagged by both lists from the
                    // same start therefore carries both filling bytes combined.
                    bool isFirstByteFree = (postproBytes[tl.Offset] != __prefixByte);
                    for (int i = tl.Offset; i < tl.Offset + tl.Length; i++)
                    {
                        if (i == tl.Offset)
                        {
                            postproBytes[i] = __prefixByte;
                        }
                        else
                        {
                            if (isFirstByteFree)
                            {
                                postproBytes[i] = fillingByte;
                            }
                            else
                            {
                                postproBytes[i] |= fillingByte;
                            }
                        }
                    }
                }
            }

            foreach (PatternLocation pl in _postproNet.ApplyAndLocatePatterns(postproBytes))
            {
                // The text is decoded from the original bytes at the same offsets, not from
                // postproBytes.
                yield return new TagLocation(pl.Offset, pl.Length, System.Text.Encoding.UTF8.GetString(_bytes, _input.Offset + pl.Offset, pl.Length), pl.Tag);
            }
        }
        #endregion BaseTagger Methods

        private const string CityTag = "CityTag";
        private const string UnambiguousCityTag = "UnambiguousCityTag";
        private const int CityStackDepth = 6;
        private static readonly byte __prefixByte = 126;
        /// <summary>
        /// Each tag has its own filling byte so the network can tell city spans from
        /// unambiguous-city spans.
        /// </summary>
        private static readonly Dictionary<string, byte> __fillingBytes = new Dictionary<string, byte>()
        {
            {CityTag, 65},
            {UnambiguousCityTag, 66}
        };

        private readonly FsmNetwork _postproNet;
        private readonly byte[] _bytes;
        private readonly Extent _input;
    }
}
