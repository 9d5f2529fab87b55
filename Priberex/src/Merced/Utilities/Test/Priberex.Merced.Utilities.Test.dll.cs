/*
 * Pins how StringUtilities.RemoveAnnotations strips annotations in angle, round, square and curly
 * brackets and leaves single spaces between the remaining words.
 */
namespace Priberex.Merced.Utilities.Test
{
    #region using ...
    using Xunit;
    #endregion
    public class StringUtilitiesTest
    {
        [Fact]
        public void RemoveAnnotationsTest()
        {
            Assert.Equal("Ivan Pupkin", StringUtilities.RemoveAnnotations("Ivan Pupkin {from PRIBEREX}"));
            Assert.Equal("Ivan Pupkin", StringUtilities.RemoveAnnotations("<from PRIBEREX> Ivan Pupkin"));
            Assert.Equal("Ivan Pupkin", StringUtilities.RemoveAnnotations("Ivan (from PRIBEREX) Pupkin"));
            Assert.Equal("Ivan Pupkin", StringUtilities.RemoveAnnotations("Ivan [] Pupkin"));
            // With nested brackets of the same kind, the first closing bracket ends the
            // annotation, so the outer closing bracket stays.
            Assert.Equal("Ivan ) Pupkin", StringUtilities.RemoveAnnotations("Ivan (from (PRIBEREX)) Pupkin"));
            Assert.Equal("Ivan Pupkin", StringUtilities.RemoveAnnotations("Ivan (from [PRIBEREX]) Pupkin"));
            // With crossed brackets, the square pair is removed and the opening parenthesis, now
            // unmatched, stays in the text.
            Assert.Equal("Ivan (from Pupkin", StringUtilities.RemoveAnnotations("Ivan (from [PRIBEREX)] Pupkin"));
            // Empty annotations and a string that is wholly an annotation both reduce to an empty
            // string.
            Assert.Equal("", StringUtilities.RemoveAnnotations("<>"));
            Assert.Equal("", StringUtilities.RemoveAnnotations("<>()[]{}"));
            Assert.Equal("", StringUtilities.RemoveAnnotations("<Ivan Pupkin>"));
        }
    }
}
