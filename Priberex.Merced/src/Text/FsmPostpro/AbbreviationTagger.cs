/*
 * Finds abbreviations by running a postpro network over a slice of the shared input region. It
 * keeps only those matches where none of four word sets reports a location: dictionary words,
 * upper dictionary words, unambiguous first names and unambiguous last names. The base MultiTagger
 * runs the four set taggers, and Apply adds the network pass and the filter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Priberex.Fsm;

namespace Priberex.Merced.Text.FsmPostpro
{
    #region Public Types

    public sealed class AbbreviationTagger : MultiTagger
    {
        #region Private Fields

        private readonly FsmNetwork _postproNet;
        private readonly byte[] _bytes;
        private readonly Extent _input;

        #endregion

        #region Public Constructors

        public AbbreviationTagger(
            byte[] bytes,
            Extent input,
            IEnumerable<Extent> dictionaryWordBuffer,
            IEnumerable<Extent> upperDictionaryWordBuffer,
            IEnumerable<Extent> unambiguousFirstBuffer,
            IEnumerable<Extent> unambiguousLastBuffer,
            FsmNetwork postproNet)
            : base(new ITagger[]
                {
                    new InSetTagger(bytes, input, dictionaryWordBuffer),
                    new InSetTagger(bytes, input, upperDictionaryWordBuffer),
                    new InSetTagger(bytes, input, unambiguousFirstBuffer),
                    new InSetTagger(bytes, input, unambiguousLastBuffer)
                })
        {
            _bytes = bytes;
            _input = input;
            _postproNet = postproNet;
        }

        #endregion

        #region Public Properties

        public byte[] Bytes
        {
            get { return _bytes; }
        }

        public Extent Input
        {
            get { return _input; }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Apply overrides the base method and is an iterator, so it reaches the MultiTagger
        /// implementation through this helper; calling Apply here would reenter the override.
        /// </summary>
        private IEnumerable<TagLocation> ApplyBase(int offset, int length)
        {
            return base.Apply(offset, length);
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Runs lazily: nothing is copied until enumeration starts. It copies length bytes of the
        /// input region, starting at offset, into a fresh array for the network. For each network
        /// location it reruns the four set taggers over that span. Reported text is decoded as
        /// UTF-8 from the shared buffer at the location.
        /// </summary>
        public override IEnumerable<TagLocation> Apply(int offset, int length)
        {
            var postproBytes = new byte[length];
            Buffer.BlockCopy(_bytes, _input.Offset + offset, postproBytes, 0, length);

            foreach (var pl in _postproNet.ApplyAndLocatePatterns(postproBytes))
            {
                // Do not report a location that overlaps any other tag location
                if (ApplyBase(pl.Offset, pl.Length).Count() == 0)
                {
                    yield return new TagLocation(
                        pl.Offset,
                        pl.Length,
                        Encoding.UTF8.GetString(_bytes, _input.Offset + pl.Offset, pl.Length),
                        pl.Tag);
                }
            }
        }

        #endregion
    }

    #endregion
}
