/*
 * Immutable result of a tagger: the span found, by offset and length, plus the output text and tag
 * name given when it was created.
 */
namespace Priberex.Merced.Text
{
    public sealed class TagLocation
    {
        //
        // public fields
        //
        public readonly int Offset;
        public readonly int Length;
        public readonly string Output;
        public readonly string Tag;
        
        //
        // public methods
        //
        public TagLocation(int offset, int length, string output, string tag)
        {
            Offset = offset;
            Length = length;
            Output = output;
            Tag = tag;
        }
    }
}
