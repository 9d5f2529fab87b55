/*
 * Marks each abbreviation-tagger match longer than one byte in a copy of the input range. The
 * match's first byte becomes '~', and its remaining bytes are set to, or OR'ed with, 'A'. The FSM
 * network then runs over the rewritten bytes. Matches are reported with text decoded as UTF-8 from
 * the original bytes.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Priberex.Fsm;

namespace Priberex.Merced.Text.FsmPostpro
{
    public sealed class CapitalizedSequenceTagger : ITagger
    {
        private static readonly byte
            __prefixByte = (byte)'~';

        private static readonly byte
            __fillingByte = (byte)'A';

        private readonly FsmNetwork _postproNet;
        private readonly AbbreviationTagger _abbreviationTagger;

        public CapitalizedSequenceTagger(FsmNetwork postproNet, AbbreviationTagger abbreviationTagger)
        {
            _postproNet = postproNet;
            _abbreviationTagger = abbreviationTagger;
        }

        public IEnumerable<TagLocation> Apply(int offset, int length)
        {
            var postproBytes = new byte[length];
            // The copy keeps the abbreviation tagger's bytes unchanged. Tag offsets are then used
            // as indexes into this copy, so they must be relative to the start of the range.
            Buffer.BlockCopy(_abbreviationTagger.Bytes, _abbreviationTagger.Input.Offset + offset, postproBytes, 0, length);
            foreach (var abbreviationTag in _abbreviationTagger.Apply(offset, length)) {
                if (abbreviationTag.Length > 1) {
                    // If the first byte is already '~', the remaining bytes are OR'ed with 'A'
                    // rather than overwritten.
                    var isPrefix = postproBytes[abbreviationTag.Offset] != __prefixByte;
                    for (var i = abbreviationTag.Offset; i < abbreviationTag.Offset + abbreviationTag.Length; ++i)
                        if (i == abbreviationTag.Offset)
                            postproBytes[i] = __prefixByte;
                        else if (isPrefix)
                            postproBytes[i] = __fillingByte;
                        else
                            postproBytes[i] |= __fillingByte;
                }
            }
            // Text is taken from the unmodified input at each match's offset, not from the
            // rewritten copy.
            foreach (var pl in _postproNet.ApplyAndLocatePatterns(postproBytes))
                yield return new TagLocation(pl.Offset, pl.Length, Encoding.UTF8.GetString(_abbreviationTagger.Bytes, _abbreviationTagger.Input.Offset + pl.Offset, pl.Length), pl.Tag);
        }
    }
}
