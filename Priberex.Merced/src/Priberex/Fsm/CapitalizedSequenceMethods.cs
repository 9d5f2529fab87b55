using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Priberex.Fsm
{
    public static class CapitalizedSequenceMethods
    {
        private static string beginSentenceMarker = "~SS";
        private static List<string> stopPhrases =
            new List<string> { "Original Message", "Forwarded Message" };

        /// <summary>
        /// The tag is ignored; only the match is post-processed.
        /// </summary>
        public static bool TryPostProcess(ref string tag, ref string match)
        {
            return PostProcess(ref match);
        }

        /// <summary>
        /// Returns false for stop phrases, and for sentence-start matches that leave fewer than two
        /// words once the leading lowercase words are dropped.
        /// </summary>
        public static bool PostProcess(ref string match)
        {
            // strip off the start-of-sentence marker if present
            // and remember whether it was there
            bool startOfSentence = false;
            // Ordinal comparison keeps the marker test independent of the current culture.
            if (match.StartsWith(beginSentenceMarker, StringComparison.Ordinal))
            {
                startOfSentence = true;
                match = match.Substring(beginSentenceMarker.Length);
            }

            // after stripping out the start-of-sentence marker we
            // check the stop-phrase list to exclude common phrases,
            // most of which have a more robust handler elsewhere.
            if (isStopPhrase(match))
                return false;

            // A capital at the start of a sentence proves nothing, so the first word is skipped
            // and the match restarts at the next capitalized word or marker.
            if (startOfSentence)
            {
                match = match.Trim();
                // Splitting on runs of whitespace after Trim keeps empty parts out, so parts[i][0]
                // is always defined.
                string[] parts = Regex.Split(match, "\\s+");
                int i;
                for (i = 1; i < parts.Length; ++i)
                {
                    if (Char.IsUpper(parts[i][0]) || parts[i][0] == '~')
                    {
                        // For example "~SSThe New York office" becomes "New York office", starting
                        // at the second part, and leaves three parts.
                        match = String.Join(" ", parts, i, parts.Length - i);
                        break;
                    }
                }

                // if we left more than one part then we'll
                // count the sequence as valid
                if (parts.Length - i > 1)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        private static bool isStopPhrase(string match)
        {
            return stopPhrases.Contains(match);
        }
    }
}
