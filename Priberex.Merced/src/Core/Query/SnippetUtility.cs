/*
 * Builds highlighted text snippets for search results. PrepareSearch turns a raw query into keys
 * and an exact-match flag. CreateSummary and CreateDetail accept only a search made by
 * PrepareSearch and hand it to the private Snippet class. In exact mode the keys must appear in
 * order, adjacent except for characters that are not letters or digits. Otherwise each key is
 * matched on its own wherever IsNearMatch sees a word boundary. A detail snippet keeps the whole
 * text and marks every match. A summary cuts the text to at most 128 characters around the first
 * match, then runs CreateDetail on the kept part to mark further matches.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Priberex.Merced.Core.Query
{
    public static class SnippetUtility
    {
        /// <summary>
        /// Search state is produced only by PrepareSearch. The public CreateSummary and
        /// CreateDetail reject any other ISnippetSearch implementation.
        /// </summary>
        private class SnippetSearch : ISnippetSearch
        {
            #region ISnippetSearch Members

            public bool IsExactMatch
            {
                get;
                set;
            }

            public string[] Keys
            {
                get;
                set;
            }

            #endregion
        }

        private sealed class Snippet : ISnippet
        {
            /// <summary>
            /// The constructor is private, so snippets are built only by CreateSummary and
            /// CreateDetail, which fill _ranges through AddRange.
            /// </summary>
            private Snippet(string text, string[] keys)
            {
                _text = text;
                _keys = keys;
            }

            /// <summary>
            /// In exact mode, a single word is split into pieces on @#$%&amp;_, for example
            /// "john_smith" gives "john" and "smith", while several words are used as they are.
            /// Otherwise keys run from longest to shortest: first the whole phrase rejoined with
            /// single spaces, then (for three or more words) the leading runs from n-1 words down
            /// to two, then, for each word, the word itself, its pieces between punctuation, and
            /// each @#$%&amp;_ it contains as a one-character key. Order matters because
            /// CreateSummary stops at the first key that matches.
            /// </summary>
            public static string[] GenerateKeys(string searchString, bool isExactMatch)
            {
                string[] keys = new string[0];
                string[] words = searchString.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                int lenght = words.Length;
                if (isExactMatch)
                {
                    if (lenght == 1)
                    {
                        keys =
                            searchString.Split(
                                new char[] { '@', '#', '$', '%', '&', '_' },
                                StringSplitOptions.RemoveEmptyEntries);
                    }
                    else
                    {
                        keys = words;
                    }
                }
                else if (lenght > 0)
                {
                    // For example, "foo bar-baz" yields "foo bar-baz", "foo", "foo", "bar-baz",
                    // "bar", "baz"; "a b c" yields "a b c", "a b", then the per-word keys.
                    List<string> theKeys = new List<string>(lenght * 2 - 1);
                    if (lenght > 1)
                    {
                        StringBuilder buf = new StringBuilder(lenght);
                        for (int i = 0; i < lenght; i++)
                        {
                            string key = words[i];
                            if (i != 0)
                            {
                                buf.Append(" ");
                            }
                            buf.Append(key);
                        }
                        theKeys.Add(buf.ToString());
                        if (lenght > 2)
                        {
                            buf = new StringBuilder();
                            // Each pass appends words[0] up to words[last-1]. When first reaches
                            // last, the run is saved (runs of three or more words here, the final
                            // two-word run after the loop), first resets and last shrinks by one.
                            // The loop ends once last drops below 2. With four words this saves
                            // "w0 w1 w2" and then "w0 w1".
                            for (int first = 0, last = lenght - 1; ; )
                            {
                                if (first >= last)
                                {
                                    if (last > 2)
                                    {
                                        theKeys.Add(buf.ToString());
                                        buf = new StringBuilder();
                                    }
                                    first = 0;
                                    last--;
                                }

                                if (last < 2)
                                {
                                    break;
                                }
                                string key = words[first];
                                if (first != 0)
                                {
                                    buf.Append(" ");
                                }
                                buf.Append(key);
                                first++;
                            }
                            // This adds the last run, which is always the first two words.
                            theKeys.Add(buf.ToString());
                        }
                    }
                    for (int i = 0; i < lenght; i++)
                    {
                        // 1. 'abcdef'
                        theKeys.Add(words[i]);
                        // 2. 'abc', 'def'
                        string[] splited = words[i].Split(
                                                    new char[]
                                                        {'~', '!', '@', '#', '$', '%', '^',
                                                         '&', '*', '(', ')', '-', '+', ':', '"', '<', '>', '>', ';', ',',
                                                         '.', '?', '/', '|', '\\', '=', '-', '\'', '`', '_'}, 
                                                    StringSplitOptions.RemoveEmptyEntries);
                        if (splited.Length > 0)
                        {
                            theKeys.AddRange(splited);
                        }

                        // 3. 'abcdef@', 'abcdef#', 'abcdef$', 'abcdef%', 'abcdef&', 'abcdef_'
                        int prevInd = 0, ind = 0;
                        // Adds one key for each occurrence of these characters. Once none remain
                        // after ind, IndexOfAny returns -1, which is not above prevInd, so the
                        // loop ends.
                        do
                        {
                            prevInd = ind;
                            ind =
                                words[i].IndexOfAny(
                                    new char[] { '@', '#', '$', '%', '&', '_' }, ind);
                            if (ind >= 0)
                            {
                                theKeys.Add(words[i].Substring(ind, 1));
                                ind++;
                            }
                        } while (ind > prevInd);
                    }
                    // Keys can repeat, and with no words the result is empty.
                    keys = theKeys.ToArray();
                }


                return keys;
            }

            /// <summary>
            /// Looks for all searchKeys in order from start. The first key may occur anywhere from
            /// the scan position. Each later key must begin exactly where the scan stopped after
            /// the previous key, which skips characters that are not letters or digits; in symbol
            /// mode the scan also stops on the next key's first character. On success, match is the
            /// first key's start and lenght runs to the end of the last key. For example, "New-York
            /// city" with keys "new" and "york" finds "new" at 0, skips '-', finds "york" at 4, and
            /// gives match 0 and lenght 4 - 0 + 4 = 8.
            /// </summary>
            private static bool FindExactMatch(string value, string[] searchKeys, int start, out int match, out int lenght, bool noSymbolsSearch)
            {
                bool find = false;
                int ind = start;
                int prevIn = start;
                match = -1;
                lenght = -1;
                while (!find && ind >= 0 && value.Length > ind)
                {
                    int prevInBefore = prevIn;
                    for (int k = 0; k < searchKeys.Length; k++)
                    {
                        string key = searchKeys[k];
                        // With noSymbolsSearch, each key is stripped down to letters and digits,
                        // and keys left empty are skipped.
                        if (noSymbolsSearch)
                        {
                            key = RemoveSymbol(key);
                        }
                        if (!string.IsNullOrEmpty(key))
                        {
                            ind = value.IndexOf(key, prevIn, StringComparison.OrdinalIgnoreCase);
                            // The first key may match at or after prevIn; later keys match only at
                            // exactly prevIn. A -1 from IndexOf fails both tests.
                            if ((ind >= prevIn && k == 0) || ind == prevIn)
                            {
                                prevIn = ind;
                                if (match < 0)
                                {
                                    match = ind;
                                }
                                lenght = ind - match + key.Length;
                                if (k < searchKeys.Length - 1)
                                {
                                    for (int i = ind + key.Length; i < value.Length; i++)
                                    {
                                        if ((noSymbolsSearch && char.IsLetterOrDigit(value[i])) ||
                                            (!noSymbolsSearch && CheckSymbol(value[i], searchKeys[k + 1])))
                                        {
                                            prevIn = i;
                                            break;
                                        }
                                    }
                                    continue;
                                }
                                else
                                {
                                    ind = prevIn;
                                    find = true;
                                    break;
                                }
                            }
                            // A failed key clears the partial match. If that key occurs further
                            // on, the outer loop retries from prevIn, which has moved past the
                            // first key's match. If it occurs nowhere, ind is -1 and the search
                            // ends.
                            find = false;
                            match = -1;
                            lenght = -1;
                            break;
                        }
                    }
                    // A pass that found nothing and did not move the scan would repeat forever.
                    if (!find && prevIn == prevInBefore)
                    {
                        match = -1;
                        lenght = -1;
                        break;
                    }
                }
                return find;
            }

            /// <summary>
            /// Removes every character that is not a letter or digit, so "o'neil" becomes "oneil"
            /// and an all-symbol key becomes empty.
            /// </summary>
            private static string RemoveSymbol(string key)
            {
                foreach (char ch in key.ToCharArray())
                {
                    if (!char.IsLetterOrDigit(ch))
                    {
                        key = key.Replace(ch.ToString(), string.Empty);
                    }
                }
                return key;
            }

            /// <summary>
            /// Returns true where the scan after a key may stop: on a letter or digit, or on the
            /// first character of the next key, which keeps a key that starts with a symbol
            /// adjacent.
            /// </summary>
            private static bool CheckSymbol(char value, string nextKey)
            {
                return ((!string.IsNullOrEmpty(nextKey) && value == nextKey[0]) || char.IsLetterOrDigit(value)) ?
                                    true : false;
            }
            /// <summary>
            /// Counts index as a boundary hit when it is 0, when the character before it is a
            /// separator, when it sits where letters-or-digits change to other characters or back,
            /// or when the key is a single @#$%&amp;_ character. An index of -1 fails every clause,
            /// so callers pass IndexOf results straight in. For example, "art" at 2 in "start"
            /// fails, but at 4 in "the art" it passes.
            /// </summary>
            private static bool IsNearMatch(string value, string searchKey, int index)
            {
                // non-alphanumeric string
                return ((index > 0 && !char.IsLetterOrDigit(value[index - 1]) && char.IsLetterOrDigit(value[index]))
                        || (index > 0 && char.IsLetterOrDigit(value[index - 1]) && !char.IsLetterOrDigit(value[index]))
                        || (index > 0 && char.IsSeparator(value[index - 1]))
                        || ((index >= 0 && searchKey.Length == 1 && searchKey.IndexOfAny(new char[] { '@', '#', '$', '%', '&', '_' }) == 0))
                        || index == 0);
            }

            #region Properties

            public string Text
            {
                get
                {
                    return _text;
                }
            }

            public IEnumerable<SnippetRange> Ranges
            {
                get
                {
                    return _ranges;
                }
            }

            private string[] Keys
            {
                get
                {
                    return _keys;
                }
            }

            #endregion Properties

            /// <summary>
            /// Skips a range equal by SnippetRange.Compare to one already held, so the same span is
            /// never marked twice. The check is a linear scan of _ranges.
            /// </summary>
            private void AddRange(SnippetRange item)
            {
                bool rangeIsPresent = false;
                foreach (SnippetRange range in _ranges)
                {
                    if (SnippetRange.Compare(range, item) == 0)
                    {
                        rangeIsPresent = true;
                        break;
                    }
                }
                if (!rangeIsPresent)
                {
                    _ranges.Add(item);
                }
            }

            #region Data handlers

            /// <summary>
            /// Returns null for null or empty text, and also when nothing matches and the text is
            /// at most 128 characters. When nothing matches in longer text, it returns the first
            /// 125 characters plus "..." with no ranges.
            /// </summary>
            public static ISnippet CreateSummary(string text, SnippetSearch search)
            {
                string[] keys = search.Keys;
                Snippet resultSnippet = null;
                string str = text;
                if (!string.IsNullOrEmpty(str))
                {
                    int match = -1;
                    int lenght = -1;
                    if (search.IsExactMatch)
                    {
                        // The exact search runs first with symbols kept, then again with symbols
                        // removed from the keys.
                        if (!FindExactMatch(str, keys, 0, out match, out lenght, false))
                        {
                            FindExactMatch(str, keys, 0, out match, out lenght, true);
                        }
                    }
                    else
                    {
                        // Keys are tried in GenerateKeys order, and the loop stops at the first
                        // key with a boundary match, so a whole-phrase hit beats single words.
                        // Occurrences of a key that are not at a boundary are skipped by stepping
                        // forward the key's length.
                        foreach (string key in keys)
                        {
                            int prevInd = 0, klen = key.Length, ind = 0;
                            do
                            {
                                prevInd = ind;
                                ind = str.IndexOf(key, ind, StringComparison.OrdinalIgnoreCase);

                                if (IsNearMatch(str, key, ind))
                                {
                                    match = ind;
                                    lenght = key.Length;
                                    break;
                                }
                                if (ind >= 0)
                                {
                                    ind += klen;
                                }
                            } while (ind > prevInd);
                            // ind is non-negative only if the inner loop left through its break; a
                            // search that finds nothing ends with ind at -1.
                            if (ind >= 0)
                            {
                                break;
                            }
                        }
                    }
                    int len = str.Length;
                    int maxLenght = 128;
                    int endLineLenght = "...".Length;
                    int v_fragmentLen = 7;
                    if (match >= 0)
                    {
                        StringBuilder buf = new StringBuilder();
                        int lMatch = match, lLength = lenght;
                        bool add1 = false, add2 = false;
                        string text2 = string.Empty;
                        // Here the window starts 7 characters before the match, after a leading
                        // "...", so the match lands at offset 3 + 7 = 10. count first reaches
                        // exactly to the end of the text; if it exceeds 125 it is cut to 122 and
                        // "..." is appended. For example, length 200 with match 50 gives "..." +
                        // text[43..165) + "...", 128 characters.
                        if (lMatch >= 10 && len > 30)
                        {
                            buf.Append("...");
                            add1 = true;
                            int count = len - lMatch + v_fragmentLen;
                            if (count > maxLenght - endLineLenght)
                            {
                                count = maxLenght - 2 * endLineLenght;
                                add2 = true;
                            }
                            text2 = str.Substring(lMatch - v_fragmentLen, count);
                            buf.Append(text2);
                            lMatch = 10;
                            if (lLength > count)
                            {
                                lLength = count;
                            }

                        }
                        else if (len > maxLenght)
                        {
                            // For a match near the start of a long text, the first 125 characters
                            // are kept and "..." is added. The match keeps its own offset, and its
                            // length is cut to fit.
                            int count = maxLenght - endLineLenght;
                            text2 = str.Substring(0, count);
                            buf.Append(text2);
                            add2 = true;
                            if (lLength > count)
                            {
                                lLength = count;
                            }
                        }
                        else
                        {
                            text2 = str;
                            buf.Append(text2);
                        }
                        if (add2)
                        {
                            buf.Append("...");
                        }

                        string retText = buf.ToString();
                        // Each line break becomes one space, so range offsets still line up with
                        // the text.
                        retText = retText.Replace("\n", " ");
                        retText = retText.Replace("\r", " ");
                        resultSnippet = new Snippet(retText, keys);
                        resultSnippet.AddRange(new SnippetRange(lMatch, lLength));
                        // Further matches come from CreateDetail on the fragment without the
                        // leading "...", so they are shifted by 3 when that prefix was added. Any
                        // range equal to one already added is dropped by AddRange.
                        ISnippet detail = CreateDetail(text2, search);
                        foreach (SnippetRange range in detail.Ranges)
                        {
                            if (add1)
                            {
                                range.Move(endLineLenght);
                            }
                            resultSnippet.AddRange(range);
                        }
                    }
                    else if (len > maxLenght)
                    {
                        int count = maxLenght - endLineLenght;
                        resultSnippet = new Snippet(str.Substring(0, count) + "...", keys);
                    }
                }
                return resultSnippet;
            }

            /// <summary>
            /// Always returns a snippet holding the full, unchanged text, with a range for each
            /// match found; empty text gets no ranges.
            /// </summary>
            public static ISnippet CreateDetail(string text, SnippetSearch search)
            {
                string[] keys = search.Keys;
                Snippet resultSnippet = new Snippet(text, keys);
                string str = text;
                int markCount = 0;
                if (!string.IsNullOrEmpty(str))
                {
                    if (search.IsExactMatch)
                    {
                        int start = 0, match = 0, lenght = 0;
                        // Each exact match moves start past itself, so matches never overlap. Only
                        // if nothing is found with symbols are the keys retried with symbols
                        // removed, again from 0, because start has not moved.
                        while (FindExactMatch(str, keys, start, out match, out lenght, false))
                        {
                            resultSnippet.AddRange(new SnippetRange(match, lenght));
                            markCount++;
                            start = match + lenght;
                        }
                        if (markCount == 0)
                        {
                            while (FindExactMatch(str, keys, start, out match, out lenght, true))
                            {
                                resultSnippet.AddRange(new SnippetRange(match, lenght));
                                markCount++;
                                start = match + lenght;
                            }
                        }
                    }
                    else
                    {
                        // markCount counts every boundary hit, including those AddRange drops as
                        // duplicates, and both loops stop once it reaches 1024.
                        const int maxCount = 1024;
                        foreach (string key in keys)
                        {
                            int prevInd = 0, ind = 0, klen = key.Length;
                            do
                            {
                                prevInd = ind;
                                ind = str.IndexOf(key, ind, StringComparison.OrdinalIgnoreCase);

                                if (IsNearMatch(str, key, ind))
                                {
                                    resultSnippet.AddRange(new SnippetRange(ind, key.Length));
                                    markCount++;
                                }
                                if (ind >= 0)
                                {
                                    ind += klen;
                                }
                            } while (ind > prevInd && markCount < maxCount);

                            if (markCount >= maxCount)
                            {
                                break;
                            }
                        }
                    }
                }
                return resultSnippet;
            }

            #endregion Data handlers

            private readonly string _text;
            private readonly string[] _keys;
            /// <summary>
            /// Filled only through AddRange; the Ranges property returns this list itself.
            /// </summary>
            private List<SnippetRange> _ranges = new List<SnippetRange>();
        }

        /// <summary>
        /// Prepares a search object from the search string
        /// </summary>
        public static ISnippetSearch PrepareSearch(string searchString)
        {
            // After trimming, a query counts as exact only if it is at least 5 characters long and
            // starts and ends with a double quote; every double quote is then removed. For
            // example, "\"new york\"" is exact with keys "new" and "york", while "\"ab\"" has 4
            // characters and becomes a plain search for "ab". A null searchString throws at Trim.
            bool isExactMatch = false;
            searchString = searchString.Trim();
            isExactMatch = searchString.Length >= 5 && searchString[0] == '"' && searchString[searchString.Length - 1] == '"';
            searchString = searchString.Replace("\"", string.Empty);
                string[] keys = Snippet.GenerateKeys(searchString, isExactMatch);
                SnippetSearch searchObject = new SnippetSearch()
                {
                    Keys = keys,
                    IsExactMatch = isExactMatch
                };
                return searchObject;
          
        }

        public static ISnippet CreateSummary(string text, ISnippetSearch searchKeys)
        {
            // The cast rejects any ISnippetSearch not created by PrepareSearch and throws the same
            // ArgumentNullException as for null.
            SnippetSearch search = searchKeys as SnippetSearch;
            if (search == null)
            {
                throw new ArgumentNullException("searchKeys");
            }
            return Snippet.CreateSummary(text, search);
        }

        public static ISnippet CreateDetail(string text, ISnippetSearch searchKeys)
        {
            SnippetSearch search = searchKeys as SnippetSearch;
            if (search == null)
            {
                throw new ArgumentNullException("searchKeys");
            }
            return Snippet.CreateDetail(text, search);
        }
    }
}
