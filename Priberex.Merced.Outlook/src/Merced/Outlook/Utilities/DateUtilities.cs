/*
 * Places a date relative to today or to a given base date and names the distance in English. It
 * tries the day first, then the Sunday-based week, then the calendar month, then the year, and
 * returns at the first scale that gives a match. The Is* predicates test the same buckets against
 * DateTime.Today, one scale at a time. Every comparison goes through Date, StartOfWeek or
 * IsSameMonth, so the time of day never counts.
 */
using System;

namespace Priberex.Merced.Outlook.Utilities
{
    /// <summary>
    /// Tells where a date lies from today (or from another date) in days, weeks (Sunday to
    /// Saturday), months and years, and names it that way.
    /// </summary>
    public static class DateUtilities
    {
        /// <summary>
        /// Outlook stores "no date" as 1 January 4501.
        /// </summary>
        private static readonly DateTime OutlookNoDate = new DateTime(4501, 1, 1);

        public static bool IsValid(DateTime date)
        {
            // Both bounds are exclusive, so DateTime.MinValue and the no-date sentinel are both
            // invalid.
            return date > DateTime.MinValue && date < OutlookNoDate;
        }

        public static string DateAsRelative(DateTime date)
        {
            return DateAsRelative(date, DateTime.Now);
        }

        public static string DateAsRelative(DateTime date, DateTime baseDate)
        {
            // Only the calendar dates are compared. For example, 23:59 yesterday against 00:01
            // today gives -1, which is "Yesterday", even though only two minutes lie between them.
            int days = (date.Date - baseDate.Date).Days;
            if (days == 0) return "Today";
            if (days == 1) return "Tomorrow";
            if (days == -1) return "Yesterday";

            // Both week starts are Sunday midnights, so the difference is an exact multiple of 7.
            // For example, a Monday date against the Saturday before it is two days apart, so the
            // day checks miss, but the week starts differ by 7 and weeks = 1 gives "Next week".
            int weeks = (StartOfWeek(date) - StartOfWeek(baseDate)).Days / 7;
            if (weeks == 0) return DateToDayOfWeekString(date);
            if (weeks == -1) return "Last week";
            if (weeks == 1) return "Next week";
            // A date six or more weeks away falls through to the month count.
            if (weeks < 0 && weeks >= -5) return string.Format("{0} weeks ago", -weeks);
            if (weeks > 0 && weeks <= 5) return string.Format("In {0} weeks", weeks);

            // This counts month boundaries crossed, not elapsed time. For example, a base in
            // January and a date in April of the same year give (0 * 12) + 4 - 1 = 3, which is "In
            // 3 months".
            int months = (date.Year - baseDate.Year) * 12 + date.Month - baseDate.Month;
            if (months == -1) return "Last month";
            if (months == 1) return "Next month";
            if (months < 0 && months > -12) return string.Format("{0} months ago", -months);
            if (months > 0 && months < 12) return string.Format("In {0} months", months);

            // Integer division truncates toward zero, so 12 to 23 months give 1 and -12 to -23
            // give -1. For example, 25 months gives years = 2, which is "In 2 years".
            int years = months / 12;
            if (years == -1) return "Last year";
            if (years == 1) return "Next year";
            return years < 0 ? string.Format("{0} years ago", -years) : string.Format("In {0} years", years);
        }

        public static string DayOfWeekToString(DayOfWeek dayOfWeek)
        {
            // This is the enum member's name, so the day is always named in English, whatever the
            // current culture.
            return dayOfWeek.ToString();
        }

        public static string DateToDayOfWeekString(DateTime date)
        {
            return DayOfWeekToString(date.DayOfWeek);
        }

        /// <summary>
        /// These depend on DateTime.Today, so their answers change at local midnight.
        /// </summary>
        public static bool IsToday(DateTime date) { return date.Date == DateTime.Today; }
        public static bool IsTomorrow(DateTime date) { return date.Date == DateTime.Today.AddDays(1); }
        public static bool IsYesterday(DateTime date) { return date.Date == DateTime.Today.AddDays(-1); }

        public static bool IsThisWeek(DateTime date) { return StartOfWeek(date) == StartOfWeek(DateTime.Today); }
        /// <summary>
        /// The current week's Sunday plus 7 days is next week's Sunday, so any day from that Sunday
        /// through Saturday matches.
        /// </summary>
        public static bool IsNextWeek(DateTime date) { return StartOfWeek(date) == StartOfWeek(DateTime.Today).AddDays(7); }
        public static bool IsLastWeek(DateTime date) { return StartOfWeek(date) == StartOfWeek(DateTime.Today).AddDays(-7); }

        public static bool IsThisMonth(DateTime date) { return IsSameMonth(date, DateTime.Today); }
        /// <summary>
        /// AddMonths may clamp the day to the end of the month, but only the year and month are
        /// compared, so the clamping has no effect.
        /// </summary>
        public static bool IsNextMonth(DateTime date) { return IsSameMonth(date, DateTime.Today.AddMonths(1)); }
        public static bool IsLastMonth(DateTime date) { return IsSameMonth(date, DateTime.Today.AddMonths(-1)); }

        public static bool IsThisYear(DateTime date) { return date.Year == DateTime.Today.Year; }
        public static bool IsNextYear(DateTime date) { return date.Year == DateTime.Today.Year + 1; }
        public static bool IsLastYear(DateTime date) { return date.Year == DateTime.Today.Year - 1; }

        private static DateTime StartOfWeek(DateTime date)
        {
            // DayOfWeek numbers Sunday as 0, so subtracting it lands on the Sunday at or before
            // the date. For example, a Wednesday (3) moves back three days.
            return date.Date.AddDays(-(int)date.DayOfWeek);
        }

        private static bool IsSameMonth(DateTime date, DateTime other)
        {
            return date.Year == other.Year && date.Month == other.Month;
        }
    }
}
