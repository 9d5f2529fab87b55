/*
 * Reads dates whose time zone is a trailing numeric offset or a short zone name. It rewrites that
 * zone into a "+hh:mm" offset and then hands the text to DateTime.TryParse under the invariant
 * culture. A zone name that is missing from the fixed table makes parsing fail instead of being
 * guessed.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Priberex.Merced.Outlook.Utilities
{
    /// <summary>
    /// Reads the RFC 822 dates of RSS feeds ("Tue, 10 Jun 2003 04:00:00 +0000", "... EDT"), whose
    /// time zones the general parser does not take.
    /// </summary>
    public static class RssDateTime
    {
        private static readonly Regex NumericZone = new Regex(@"\s([+-]\d\d)(\d\d)$");
        private static readonly Regex NamedZone = new Regex(@"\s([A-Z]{1,3})$");

        private static readonly string[,] ZoneOffsets =
        {
            { "GMT", "+00:00" }, { "UT", "+00:00" }, { "UTC", "+00:00" }, { "Z", "+00:00" },
            { "EST", "-05:00" }, { "EDT", "-04:00" }, { "CST", "-06:00" }, { "CDT", "-05:00" },
            { "MST", "-07:00" }, { "MDT", "-06:00" }, { "PST", "-08:00" }, { "PDT", "-07:00" }
        };

        public static bool TryParse(string text, out DateTime dateTime)
        {
            dateTime = new DateTime();
            if (string.IsNullOrEmpty(text))
            {
                return false;
            }

            // A trailing "+0000" style offset gains a colon. For example, "... 04:00:00 -0500"
            // becomes "... 04:00:00 -05:00".
            string normalized = NumericZone.Replace(text.Trim(), " $1:$2");
            Match zone = NamedZone.Match(normalized);
            if (zone.Success)
            {
                string offset = null;
                for (int i = 0; i < ZoneOffsets.GetLength(0); i++)
                {
                    // Every entry is compared, so a later match would overwrite an earlier one;
                    // the names in the table are distinct, so at most one entry matches.
                    if (ZoneOffsets[i, 0] == zone.Groups[1].Value)
                    {
                        offset = ZoneOffsets[i, 1];
                    }
                }
                if (offset == null)
                {
                    return false;
                }
                // The name and the space before it are replaced by a single space and the offset.
                // For example, "... EDT" becomes "... -04:00".
                normalized = normalized.Substring(0, zone.Index) + " " + offset;
            }

            // With an offset present and no adjusting style, DateTime.TryParse converts the result
            // to local time. On failure, dateTime holds the default value.
            return DateTime.TryParse(normalized, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out dateTime);
        }
    }
}
