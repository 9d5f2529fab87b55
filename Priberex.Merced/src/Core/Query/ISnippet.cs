/*
 * Snippet text with an accompanying sequence of SnippetRange values.
 */
using System.Collections.Generic;

namespace Priberex.Merced.Core.Query
{
    public interface ISnippet
    {
        string Text { get; }
        IEnumerable<SnippetRange> Ranges { get; }
    }
}
