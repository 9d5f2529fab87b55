/*
 * Turns a snippet into marked-up text: it sorts the ranges, wraps each range's characters in
 * beginTag and endTag, and copies the text between ranges unchanged.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Priberex.Merced.Core.Query
{
    public static class SnippetExtension
    {
        public static string SnippetToMarkup(this ISnippet snippet, string beginTag, string endTag)
        {
            StringBuilder sb = new StringBuilder();
            int start = 0;
            // Sorting this copy leaves the order of the snippet's own Ranges untouched.
            List<SnippetRange> snippetRanges = new List<SnippetRange>(snippet.Ranges);
            snippetRanges.Sort(delegate(SnippetRange x, SnippetRange y) { return SnippetRange.Compare(x, y); });
            foreach (SnippetRange range in snippetRanges)
            {
                sb.Append(snippet.Text.Substring(start, range.Offset - start));
                sb.Append(beginTag);
                sb.Append(snippet.Text.Substring(range.Offset, range.Length));
                sb.Append(endTag);
                // This equals range.Offset + range.Length. For example, "hello world" with range
                // (6,5) and tags "<b>" and "</b>" gives "hello <b>world</b>". Sorted ranges must
                // not overlap, because an offset below start gives Substring a negative length.
                start = (range.Offset - start) + start + range.Length;
            }
            sb.Append(snippet.Text.Substring(start, snippet.Text.Length - start));
            return sb.ToString();
        }
    }
}
