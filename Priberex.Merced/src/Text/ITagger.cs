/*
 * Tagger that yields TagLocation values for the span given by offset and length.
 */
using System.Collections.Generic;

namespace Priberex.Merced.Text
{
    public interface ITagger
    {
        IEnumerable<TagLocation> Apply(int offset, int length);
    }
}
