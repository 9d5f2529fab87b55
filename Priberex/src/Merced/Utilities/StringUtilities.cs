using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Priberex.Merced.Utilities
{
    /// <summary>
    /// Text helpers for removing bracketed annotations, repeating strings and stripping characters
    /// that XML does not allow.
    /// </summary>
    public static class StringUtilities
    {
        /// <summary>
        /// This is a hard coded dictionary that is used to exclude comments. If a comment
        /// starts with particular indicators, we want to remove the entire comment. This
        /// involves first removing the indicators, but also recognizing where the comment
        /// ends and removing everything from the starting indicators to the end indicators. 
        /// </summary>
        private static Dictionary<string, string> __annotationIndicators;

        static StringUtilities()
        {
            __annotationIndicators = new Dictionary<string, string>();
            // Pairs are handled one after another: every [...] is removed before any (...), and so
            // on.
            __annotationIndicators.Add("[", "]");
            __annotationIndicators.Add("(", ")");
            __annotationIndicators.Add("{", "}");
            __annotationIndicators.Add("<", ">");
        }

        /// <summary>
        /// This method removes annotations in various forms [blah blah], {blah blah2}, <</// stuff
        /// Any matching beginning and ending annotation mark pairs will be removed, no matter how far 
        /// apart they actually are. </summary>
        /// <param name="annotatedString"></param>
        /// <returns></returns>
        public static string RemoveAnnotations(this string annotatedString)
        {
            string theNewString = annotatedString;

            if (!string.IsNullOrEmpty(theNewString))
            {
                foreach (KeyValuePair<string, string> theKVP in __annotationIndicators)
                {
                    bool notFinished = false;

                    do
                    {
                        notFinished = false;
                        string startAnnotation = theKVP.Key;
                        string endAnnotation = theKVP.Value;

                        // Nesting is not tracked. "[a[b]c]" removes "[a[b]" and leaves "c]".
                        int firstStartIndex = theNewString.IndexOf(startAnnotation);

                        if (firstStartIndex >= 0)
                        {
                            //I'm searching for the very next ending indicator. If I go the end of the string,
                            //that's fine too (typically).
                            int firstEndIndex = theNewString.IndexOf(endAnnotation, firstStartIndex);


                            // An opener with no closer after it is left in place and ends the loop
                            // for that pair.
                            if (firstEndIndex > 0)
                            {
                                int lengthToRemove = firstEndIndex - firstStartIndex + 1;
                                theNewString = theNewString.Remove(firstStartIndex, lengthToRemove);
                                notFinished = true;
                            }
                        }
                    } while (notFinished);
                }

                //Clean up any leading or trailing whitespace
                theNewString = theNewString.Trim();

                //Remove duplicated whitespace. While this isn't exactly where I want to be here,
                //it should be a fine one off deal, as most problems are the same handful of words.
                theNewString = theNewString.Replace("  ", " ");
            }

            return theNewString;
        }

        /// <summary>
        /// Repeats the string the required number of times.
        /// </summary>
        /// <param name="stringToRepeat"></param>
        /// <param name="numTimes"></param>
        /// <returns></returns>
        public static string Repeat(this string stringToRepeat, int numTimes)
        {
            // A null string throws here. A negative count throws from the StringBuilder capacity.
            StringBuilder sb = new StringBuilder(stringToRepeat.Length * numTimes);

            for (int i = 0; i < numTimes; i++)
            {
                sb.Append(stringToRepeat);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Cleans a string of potentially non-xml allowable characters.
        /// 
        /// This will be used to remove nasty characters from the email body and the subject.
        /// This is far from a perfect method - for instance it will remove row and column separator 
        /// characters, but preserve the alignment.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string XmlClean(this string value)
        {
            // Surrogate halves fall inside none of the allowed ranges, so characters outside the
            // BMP are dropped entirely.
            StringBuilder sb = new StringBuilder(value.Length);

            foreach (char c in value)
            {
                if (c.IsLegalXml())
                    sb.Append(c);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Tests if an individual character is xml legal or not.
        /// </summary>
        /// <param name="origChar"></param>
        /// <returns></returns>
        public static bool IsLegalXml(this char origChar)
        {
            int value = origChar;
            return (
                       value == 0x9 ||
                       value == 0xA ||
                       value == 0xD ||
                       (value >= 0x20 && value <= 0xD7FF) ||
                       (value >= 0xE000 && value <= 0xFFFD) ||
                       (value >= 0x10000 && value <= 0x10FFFF)
                   );
        }
    }
}
