using System;

namespace Priberex.Merced.Outlook.Utilities
{
    /// <summary>
    /// Extension Methods to the <see cref="TimeSpan"/> structure.
    /// These methods ease things like getting a printable string 
    /// out of a <see cref="TimeSpan"/> object.
    /// </summary>
    public static class TimeSpanExtensions
    {
        #region Const Private Properties
        private const string DaysFormatShort = "{0}d";
        private const string HoursFormatShort = "{0}h";
        private const string MinutesFormatShort = "{0}m";
        private const string SecondsFormatShort = "{0}s";

        private const string OneDayFormatShort = "{0}d";
        private const string OneHourFormatShort = "{0}h";
        private const string OneMinuteFormatShort = "{0}m";
        private const string OneSecondFormatShort = "{0}s";

        private const string DaysFormatMedium = "{0} days";
        private const string HoursFormatMedium = "{0} hours";
        private const string MinutesFormatMedium = "{0} mins";
        private const string SecondsFormatMedium = "{0} secs";

        private const string OneDayFormatMedium = "{0} day";
        private const string OneHourFormatMedium = "{0} hour";
        private const string OneMinuteFormatMedium = "{0} min";
        private const string OneSecondFormatMedium = "{0} sec";

        private const string DaysFormatLong = "{0} days";
        private const string HoursFormatLong = "{0} hours";
        private const string MinutesFormatLong = "{0} mins";
        private const string SecondsFormatLong = "{0} secs";

        private const string OneDayFormatLong = "{0} day";
        private const string OneHourFormatLong = "{0} hour";
        private const string OneMinuteFormatLong = "{0} min";
        private const string OneSecondFormatLong = "{0} sec";

        private const string Separator = " ";
        #endregion

        #region Enums
        /// <summary>
        /// Specifies the TimeSpan format to use when parsing the time to string.
        /// </summary>
        public enum TimeSpanFormat
        {
            /// <summary>
            /// Specifies that you want the printable version to use the
            /// Long time format. This gives strings like: "1 day" or "3 hours"
            /// or "7 mins".
            /// </summary>
            Long,
            /// <summary>
            /// Specifies that you want the printable version to use the
            /// Medium time format. This gives times like: "1 day", "3 hours"
            /// or "7 mins".
            /// </summary>
            Medium,
            /// <summary>
            /// Specifies that you want the printable version to use the
            /// Short time format. This gives times like: "1d", "3h"
            /// or "7m".
            /// </summary>
            Short,
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Returns a short "pretty" formatted string of the current <see cref="TimeSpan"/> object
        /// plus it fills out with the appropriate labelling (or lack thereof). The format of this
        /// method is in short format.
        /// </summary>
        /// <param name="timeSpan">Required. The TimeSpan object on which we are to operate.</param>
        /// <returns>Returns a printable version of the given <see cref="TimeSpan"/> object.</returns>
        public static string ToFormattedString(this TimeSpan timeSpan)
        {
            return ToFormattedString(timeSpan, TimeSpanFormat.Short);
        }
        /// <summary>
        /// Returns a short "pretty" formatted string of the current <see cref="TimeSpan"/> object
        /// plus it fills out with the appropriate labelling (or lack thereof). 
        /// </summary>
        /// <param name="timeSpan">Required. The TimeSpan object on which we are to operate.</param>
        /// <param name="format">Required. Value that specifies the format you wish this
        /// method to use when labeling the return value.</param>
        /// <returns>Returns a printable version of the given <see cref="TimeSpan"/> object.</returns>
        public static string ToFormattedString(this TimeSpan timeSpan, TimeSpanFormat format)
        {
            string timeString = string.Empty;

            // Days use TotalDays, not Days, and the cast drops the fraction, so 2.9 days gives 2.
            AppendIfGraterThanZero(ref timeString, GetDaysFormat(false, format), GetDaysFormat(true, format), (int)timeSpan.TotalDays);
            // Hours are still written when the day count is above zero, so 1 day and 0 hours gives
            // "1d 0h" and the column is not skipped.
            AppendIfGraterThanZero(ref timeString, GetHoursFormat(false, format), GetHoursFormat(true, format), timeSpan.Hours,(int)timeSpan.TotalDays);
            // Minutes are written whenever hours are above zero; when days are above zero but
            // hours are zero, minutes are written only if they are above zero themselves.
            AppendIfGraterThanZero(ref timeString, GetMinutesFormat(false, format), GetMinutesFormat(true, format), timeSpan.Minutes, timeSpan.Hours);
            // Seconds follow the same rule, depending only on minutes: 2 hours, 0 minutes and 5
            // seconds gives "2h 5s".
            AppendIfGraterThanZero(ref timeString, GetSecondsFormat(false, format), GetSecondsFormat(true, format), timeSpan.Seconds, timeSpan.Minutes);

            // A span under one second, or a negative one, gives an empty string, because every
            // test needs a value above zero.
            return timeString;
        }

        /// <summary>
        /// Long is also the default case, so an unknown format value is handled like Long.
        /// </summary>
        private static string GetDaysFormat(bool plural, TimeSpanFormat format)
        {
            string dayFormat = string.Empty;


            switch(format)
            {
                case TimeSpanFormat.Short:
                    dayFormat = plural ? DaysFormatShort : OneDayFormatShort;
                    break;
                case TimeSpanFormat.Medium:
                    dayFormat = plural ? DaysFormatMedium : OneDayFormatMedium;
                    break;
                case TimeSpanFormat.Long:
                default:
                    dayFormat = plural ? DaysFormatLong : OneDayFormatLong;
                    break;
            }

            return dayFormat;
        }

        private static string GetHoursFormat(bool plural, TimeSpanFormat format)
        {
            string hourFormat = string.Empty;


            switch (format)
            {
                case TimeSpanFormat.Short:
                    hourFormat = plural ? HoursFormatShort : OneHourFormatShort;
                    break;
                case TimeSpanFormat.Medium:
                    hourFormat = plural ? HoursFormatMedium : OneHourFormatMedium;
                    break;
                case TimeSpanFormat.Long:
                default:
                    hourFormat = plural ? HoursFormatLong : OneHourFormatLong;
                    break;
            }

            return hourFormat;
        }

        private static string GetMinutesFormat(bool plural, TimeSpanFormat format)
        {
            string minuteFormat = string.Empty;


            switch (format)
            {
                case TimeSpanFormat.Short:
                    minuteFormat = plural ? MinutesFormatShort : OneMinuteFormatShort;
                    break;
                case TimeSpanFormat.Medium:
                    minuteFormat = plural ? MinutesFormatMedium : OneMinuteFormatMedium;
                    break;
                case TimeSpanFormat.Long:
                default:
                    minuteFormat = plural ? MinutesFormatLong : OneMinuteFormatLong;
                    break;
            }

            return minuteFormat;
        }

        private static string GetSecondsFormat(bool plural, TimeSpanFormat format)
        {
            string secondFormat = string.Empty;


            switch (format)
            {
                case TimeSpanFormat.Short:
                    secondFormat = plural ? SecondsFormatShort : OneSecondFormatShort;
                    break;
                case TimeSpanFormat.Medium:
                    secondFormat = plural ? SecondsFormatMedium : OneSecondFormatMedium;
                    break;
                case TimeSpanFormat.Long:
                default:
                    secondFormat = plural ? SecondsFormatLong : OneSecondFormatLong;
                    break;
            }

            return secondFormat;
        }

        /// <summary>
        /// The secondary value is 0 here, so the part is written only when its own value is above
        /// zero.
        /// </summary>
        private static void AppendIfGraterThanZero(ref string baseString,string formatSingular, string formatPlural, int value)
        {
            AppendIfGraterThanZero(ref baseString, formatSingular, formatPlural, value, 0);
        }

        private static void AppendIfGraterThanZero(ref string baseString, string formatSingular, string formatPlural, int value, int secondaryValue)
        {
            // The secondary value is the next larger unit; when it is above zero, this part is
            // written even if its value is zero.
            if ((value > 0) || (secondaryValue>0))
            {
                // The separator goes in only between parts, so there is no leading space.
                if (!string.IsNullOrEmpty(baseString))
                {
                    baseString = baseString + Separator;
                }

                // Only a value of exactly 1 takes the singular format; 0 takes the plural, as in
                // "0 hours".
                baseString = baseString + 
                    string.Format((value == 1) ? formatSingular : formatPlural, value);
            }
        }

        #endregion
    }
}
