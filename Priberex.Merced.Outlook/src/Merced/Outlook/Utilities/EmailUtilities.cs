/*
 * Regex helpers for email addresses. There is a strict whole-string check, a search for the first
 * address in free text, and a parser for the "Last, First <address>" form. The parser validates
 * the bracketed part with the strict check before it extracts the names or the address. Each
 * method builds its regex on every call. The three Outlook-form methods return false or an empty
 * string when the text does not match.
 */
using System.Text.RegularExpressions;

namespace Priberex.Merced.Outlook.Utilities
{
    public static class EmailUtilities
    {
        #region Constants

        /// <summary>
        /// The final dot-suffix must be 2 to 5 letters. This pattern has no anchors, so it finds an
        /// address inside longer text.
        /// </summary>
        private const string EmailPattern
            = @"([a-zA-Z0-9_\-\.\+]+)@([a-zA-Z0-9_\-\.]+)\.([a-zA-Z]{2,5})";

        private const string ExactEmailPattern
            = @"^([a-zA-Z0-9_\-\.\+]+)@([a-zA-Z0-9_\-\.]+)\.([a-zA-Z]{2,5})$";

        /// <summary>
        /// The last and first names are each one run of word characters, and the bracketed part
        /// must start with a letter (either case, given IgnoreCase). The pattern is unanchored, so
        /// any words before the matched "Last, First" are skipped.
        /// </summary>
        private const string OutlookEmailPattern
            = @"(?<lastname>\w+),\s*(?<firstname>\w+)\s*\s*(<(?<email>[a-z].+)>)";
        #endregion // Constants

        #region Public Methods

        public static bool IsEmailAddress(string text)
        {
            if (string.IsNullOrEmpty(text) == true)
                return false;

            // With Multiline, ^ and $ also match at line breaks, so one line of multi-line text
            // that holds just an address is enough for a match.
            var regX = new Regex(ExactEmailPattern, RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.IgnorePatternWhitespace);
            if (regX.IsMatch(text))
                return true;

             return false; 
        }

        public static bool IsOutlookEmailAddress(string text)
        {
            var isEmail = false;
            if (string.IsNullOrEmpty(text) == false)
            {
                var match = Regex.Match(text, OutlookEmailPattern, RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.IgnorePatternWhitespace);

                if (match.Success) // match for "lastname, firstname <emailaddress>"
                {
                    var email = match.Groups["email"].Value;
                    // The greedy ".+" runs up to the last '>' in the text, and the captured part
                    // must then pass the exact whole-string check.
                    if (IsEmailAddress(email))
                        isEmail = true;
                }
            }

            return isEmail;
        }

        public static string GetDisplayNameFromOutlookEmailAddress(string text)
        {
            var displayName  = string.Empty;
            if (IsOutlookEmailAddress(text) == true)
            {
                var match = Regex.Match(text, OutlookEmailPattern, RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.IgnorePatternWhitespace);

                if (match.Success) // match for "lastname, firstname <emailaddress>"
                {
                    var firstname = match.Groups["firstname"].Value;
                    var lastname = match.Groups["lastname"].Value;

                    displayName = firstname + " " + lastname;                    
                }               
            }

            return displayName;
        }

        
        public static string GetEmailFromOutlookEmailAddress(string text)
        {
            var email = string.Empty;
            if (IsOutlookEmailAddress(text) == true)
            {
                var match = Regex.Match(text, OutlookEmailPattern, RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.IgnorePatternWhitespace);

                if (match.Success) // match for "lastname, firstname <emailaddress>"
                {                    
                    email = match.Groups["email"].Value;
                }
            }

            return email;
        }

        /// <summary>
        /// Pattern match a string looking for valid email addresses; returns the first email address found
        /// </summary>
        public static string ExtractEmailFromText(string text)
        {
            var match = Regex.Match(text, EmailPattern, RegexOptions.Multiline | RegexOptions.IgnorePatternWhitespace);
            return match.Value;
        }

        #endregion //Public Methods
    }
}
