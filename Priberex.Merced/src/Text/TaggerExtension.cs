/*
 * Extension methods that load text into the shared input region through an InputReader, from a
 * byte range, a stream or a string. Each then runs the tagger from offset 0 over the length the
 * reader returns.
 */
using System.Collections.Generic;
using System.IO;
using Priberex.Fsm;
using Priberex.Merced.Utilities;

namespace Priberex.Merced.Text
{
    public static class TaggerExtension
    {
        #region Public Methods 

        public static IEnumerable<TagLocation> Apply(
            this ITagger tagger,
            InputReader inputReader,
            byte[] bytes,
            int offset,
            int length)
        {
            // The read is evaluated as an argument, so the text is in the input region before the
            // tagger is applied.
            return tagger.Apply(0, inputReader.Read(bytes, offset, length));
        }

        public static IEnumerable<TagLocation> Apply(this ITagger tagger, InputReader inputReader, Stream stream, int length)
        {
            return tagger.Apply(0, inputReader.Read(stream, length));
        }

        public static IEnumerable<TagLocation> Apply(this ITagger tagger, InputReader inputReader, string input)
        {
            return tagger.Apply(0, inputReader.Read(input));
        }

        #endregion
    }
}
