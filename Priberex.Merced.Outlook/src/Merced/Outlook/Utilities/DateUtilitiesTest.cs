/*
 * Exercises the date helpers with xUnit: validity checks through DateExtensions.IsValid, relative
 * phrases from DateUtilities.DateAsRelative, weekday names, and the IsToday / IsThisWeek /
 * IsLastMonth family of period predicates. Most tests anchor on DateTime.Now or DateTime.Today.
 * The week-based tests find the Sunday that starts the current week by subtracting the numeric
 * DayOfWeek, which works because Sunday is 0. Relative-phrase checks go through TestRelativeDays,
 * which passes an explicit base date, so every weekday can act as "today". Predicate checks feed
 * times spread across a day into per-period helpers that assert one predicate true and the
 * conflicting ones false.
 */
using System;
using Xunit;

namespace Priberex.Merced.Outlook.Utilities
{
    public sealed class DateUtilitiesTest
    {
        [Fact]
        public void TestValidDateIsValid()
        {
            // The current clock time and a fixed past date must both count as valid.
            DateTime now = DateTime.Now;
            Assert.True(DateExtensions.IsValid(now));
            DateTime pastDate = new DateTime(1977, 5, 21);
            Assert.True(DateExtensions.IsValid(pastDate));
        }

        [Fact]
        public void TestInvalidDateIsInvalid()
        {
            // Builds the value from a raw tick count instead of calendar fields; IsValid is
            // expected to reject it.
            DateTime invalidDate = new DateTime(1420062624000000000L);
            Assert.False(DateExtensions.IsValid(invalidDate));
        }

        [Fact]
        public void TestDateAsRelativeToday()
        {
            DateTime now = DateTime.Now;
            // Uses the one-argument overload, which compares against the current date rather than
            // a supplied base date.
            string result = DateUtilities.DateAsRelative(now);
            Assert.Equal<string>("Today", result);
        }

        [Fact]
        public void TestDateAsRelativeTomorrow()
        {
            DateTime now = DateTime.Now;
            // AddDays keeps the time of day, so this is exactly 24 hours ahead and must map to
            // "Tomorrow", not "Today".
            DateTime tomorrow = now.AddDays(1);
            string result = DateUtilities.DateAsRelative(tomorrow);
            Assert.Equal<string>("Tomorrow", result);
        }

        [Fact]
        public void TestDateAsRelativeYesterday()
        {
            DateTime now = DateTime.Now;
            DateTime yesterday = now.AddDays(-1);
            string result = DateUtilities.DateAsRelative(yesterday);
            Assert.Equal<string>("Yesterday", result);
        }

        [Fact]
        public void TestDayOfWeekToString()
        {
            // Each DayOfWeek value must map to its English name, covering all seven enum members.
            Assert.Equal<string>("Monday", DateUtilities.DayOfWeekToString(DayOfWeek.Monday));
            Assert.Equal<string>("Tuesday", DateUtilities.DayOfWeekToString(DayOfWeek.Tuesday));
            Assert.Equal<string>("Wednesday", DateUtilities.DayOfWeekToString(DayOfWeek.Wednesday));
            Assert.Equal<string>("Thursday", DateUtilities.DayOfWeekToString(DayOfWeek.Thursday));
            Assert.Equal<string>("Friday", DateUtilities.DayOfWeekToString(DayOfWeek.Friday));
            Assert.Equal<string>("Saturday", DateUtilities.DayOfWeekToString(DayOfWeek.Saturday));
            Assert.Equal<string>("Sunday", DateUtilities.DayOfWeekToString(DayOfWeek.Sunday));
        }

        [Fact]
        public void TestDateAsRelativeDay()
        {
            DateTime now = DateTime.Now;
            // Subtracting the numeric DayOfWeek (Sunday = 0) lands on this week's Sunday at the
            // current time of day. For example, on a Thursday (4) it goes back 4 days.
            DateTime startOfWeek = now.AddDays(-(int)now.DayOfWeek);
            for (DayOfWeek day = DayOfWeek.Sunday; day <= DayOfWeek.Saturday; day++)
            {
                // baseDate plays the role of "today" for this pass, from Sunday (0) through
                // Saturday (6) of the current week.
                DateTime baseDate = startOfWeek.AddDays((int)day);
                // Offsets count days from this week's Sunday. -7..-1 covers the previous week,
                // 0..6 the current week and 7..13 the following week.
                int firstOffset = -7;
                int lastOffset = 13;
                for (int offset = firstOffset; offset <= lastOffset; offset++)
                {
                    DateTime date = startOfWeek.AddDays(offset);
                    string expected;
                    // The branch order decides overlaps. For example, with day = Sunday (0) and
                    // offset -1, the Yesterday test (0 == -1 + 1) matches before the "Last week"
                    // branch. With day = Saturday (6) and offset 7, Tomorrow matches before "Next
                    // week".
                    if ((int)day == offset)
                    {
                        expected = "Today";
                    }
                    else if ((int)day + 1 == offset)
                    {
                        expected = "Tomorrow";
                    }
                    else if ((int)day == offset + 1)
                    {
                        expected = "Yesterday";
                    }
                    else if (offset < 0)
                    {
                        // Any day in the previous week that is not the day before baseDate reads
                        // as "Last week".
                        expected = "Last week";
                    }
                    else if (offset >= 7)
                    {
                        // Any day in the following week that is not the day after baseDate reads
                        // as "Next week".
                        expected = "Next week";
                    }
                    else
                    {
                        // Days of the current week that are not adjacent to baseDate are named by
                        // weekday. For example, with baseDate Wednesday (3), offset 5 expects
                        // Friday's name from DateToDayOfWeekString.
                        expected = DateUtilities.DateToDayOfWeekString(date);
                    }
                    TestRelativeDays(expected, date, baseDate);
                }
            }
        }

        [Fact]
        public void TestDateAsRelativeWeek()
        {
            DateTime now = DateTime.Now;
            // Same Sunday anchor as the day test, with each weekday tried as the base date.
            DateTime startOfWeek = now.AddDays(-(int)now.DayOfWeek);
            for (DayOfWeek day = DayOfWeek.Sunday; day <= DayOfWeek.Saturday; day++)
            {
                DateTime baseDate = startOfWeek.AddDays((int)day);
                int firstWeek = -5;
                int lastWeek = 5;
                // Week 0 is skipped, so only whole-week shifts between 5 weeks back and 5 weeks
                // ahead of baseDate are checked.
                for (int week = firstWeek; week <= lastWeek; week++)
                {
                    if (week != 0)
                    {
                        // Shifting by whole weeks keeps the weekday and time. For example, week =
                        // -3 gives the same weekday three weeks earlier.
                        DateTime date = baseDate.AddDays(week * 7);
                        string expected = string.Empty;
                        if (week == -1)
                        {
                            expected = "Last week";
                        }
                        else if (week == 1)
                        {
                            expected = "Next week";
                        }
                        else if (week < -5)
                        {
                            expected = string.Format("Last month", Math.Abs(week));
                        }
                        else if (week > 5)
                        {
                            expected = string.Format("Next month", Math.Abs(week));
                        }
                        else if (week < -1)
                        {
                            // Two to five weeks back gives the count in words. For example, week
                            // -3 expects "3 weeks ago".
                            expected = string.Format("{0} weeks ago", Math.Abs(week));
                        }
                        else if (week > 1)
                        {
                            // Two to five weeks ahead gives the count in words. For example, week
                            // 4 expects "In 4 weeks".
                            expected = string.Format("In {0} weeks", Math.Abs(week));
                        }
                        TestRelativeDays(expected, date, baseDate);
                    }
                }
            }
        }

        public void TestDateAsRelativeMonth()
        {
            DateTime now = DateTime.Now;
            DateTime startOfWeek = now.AddDays(-(int)now.DayOfWeek);
            for (DayOfWeek day = DayOfWeek.Sunday; day <= DayOfWeek.Saturday; day++)
            {
                DateTime baseDate = startOfWeek.AddDays((int)day);
                int firstMonth = -12;
                int lastMonth = 12;
                // Only shifts of at least two months either way are checked, because of the
                // condition below.
                for (int month = firstMonth; month <= lastMonth; month++)
                {
                    if (month < -1 || month > 1)
                    {
                        string expected = string.Empty;
                        DateTime date = baseDate.AddMonths(month);
                        // Moves the target a further 7 days past the whole-month shift. For
                        // example, month = -2 lands two months back plus one week.
                        date = date.AddDays(7);
                        if (month == -1)
                        {
                            expected = "Last month";
                        }
                        else if (month == 1)
                        {
                            expected = "Next month";
                        }
                        else if (month == firstMonth)
                        {
                            // The -12 boundary expects "Last year" rather than "12 months ago".
                            expected = "Last year";
                        }
                        else if (month == lastMonth)
                        {
                            // The +12 boundary expects "Next year" rather than "In 12 months".
                            expected = "Next year";
                        }
                        else if (month < -1)
                        {
                            // For example, month = -3 expects "3 months ago".
                            expected = string.Format("{0} months ago", Math.Abs(month));
                        }
                        else if (month > 1)
                        {
                            expected = string.Format("In {0} months", Math.Abs(month));
                        }
                        TestRelativeDays(expected, date, baseDate);
                    }
                }
            }
        }

        /// <summary>
        /// Shared assertion for the relative-phrase tests. It calls the two-argument DateAsRelative
        /// so the result is measured from baseDate instead of the clock.
        /// </summary>
        private void TestRelativeDays(string expectedResult, DateTime date, DateTime baseDate)
        {
            string result = DateUtilities.DateAsRelative(date, baseDate);
            Assert.Equal<string>(expectedResult, result);
        }

        [Fact]
        public void TestToday()
        {
            DateTime now = DateTime.Now;
            DateTime today = DateTime.Today;
            // Rebuilds local midnight from its calendar parts. The hour, minute and second steps
            // below then reach 23:00, 23:59 and 23:59:59 of the same day.
            DateTime startOfDay = new DateTime(today.Year, today.Month, today.Day);
            DateTime lastHour = startOfDay.AddHours(23);
            DateTime lastMinute = lastHour.AddMinutes(59);
            DateTime lastSecond = lastMinute.AddSeconds(59);
            TestTodayImpl(now);
            TestTodayImpl(today);
            TestTodayImpl(startOfDay);
            TestTodayImpl(lastHour);
            TestTodayImpl(lastMinute);
            TestTodayImpl(lastSecond);
        }

        /// <summary>
        /// A moment within today must fall inside the current week, month and year, and inside none
        /// of the neighbouring days or periods.
        /// </summary>
        private void TestTodayImpl(DateTime date)
        {
            Assert.True(DateUtilities.IsToday(date));
            Assert.True(DateUtilities.IsThisWeek(date));
            Assert.True(DateUtilities.IsThisMonth(date));
            Assert.True(DateUtilities.IsThisYear(date));
            Assert.False(DateUtilities.IsTomorrow(date));
            Assert.False(DateUtilities.IsYesterday(date));
            Assert.False(DateUtilities.IsLastWeek(date));
            Assert.False(DateUtilities.IsNextWeek(date));
            Assert.False(DateUtilities.IsLastMonth(date));
            Assert.False(DateUtilities.IsNextMonth(date));
            Assert.False(DateUtilities.IsLastYear(date));
            Assert.False(DateUtilities.IsNextYear(date));
        }

        [Fact]
        public void TestTomorrow()
        {
            DateTime now = DateTime.Now;
            DateTime today = DateTime.Today;
            DateTime startOfDay = new DateTime(today.Year, today.Month, today.Day);
            DateTime nowTomorrow = now.AddDays(1);
            DateTime todayTomorrow = today.AddDays(1);
            // The same six probes as TestToday, each moved one day ahead, run from midnight to
            // 23:59:59 of tomorrow.
            DateTime startOfTomorrow = startOfDay.AddDays(1);
            DateTime lastHour = startOfTomorrow.AddHours(23);
            DateTime lastMinute = lastHour.AddMinutes(59);
            DateTime lastSecond = lastMinute.AddSeconds(59);
            TestTomorrowImpl(nowTomorrow);
            TestTomorrowImpl(todayTomorrow);
            TestTomorrowImpl(startOfTomorrow);
            TestTomorrowImpl(lastHour);
            TestTomorrowImpl(lastMinute);
            TestTomorrowImpl(lastSecond);
        }

        /// <summary>
        /// Tomorrow can fall in the next week, month or year depending on today's date. So only the
        /// backward-looking and same-day predicates are asserted false.
        /// </summary>
        private void TestTomorrowImpl(DateTime date)
        {
            Assert.True(DateUtilities.IsTomorrow(date));
            Assert.False(DateUtilities.IsToday(date));
            Assert.False(DateUtilities.IsYesterday(date));
            Assert.False(DateUtilities.IsLastWeek(date));
            Assert.False(DateUtilities.IsLastMonth(date));
            Assert.False(DateUtilities.IsLastYear(date));
        }

        [Fact]
        public void TestYesterday()
        {
            DateTime now = DateTime.Now;
            DateTime today = DateTime.Today;
            DateTime startOfDay = new DateTime(today.Year, today.Month, today.Day);
            DateTime nowYesterday = now.AddDays(-1);
            DateTime todayYesterday = today.AddDays(-1);
            // The same probes as TestToday moved back one day, covering all of yesterday from
            // midnight to its last second.
            DateTime startOfYesterday = startOfDay.AddDays(-1);
            DateTime lastHour = startOfYesterday.AddHours(23);
            DateTime lastMinute = lastHour.AddMinutes(59);
            DateTime lastSecond = lastMinute.AddSeconds(59);
            TestYesterdayImpl(nowYesterday);
            TestYesterdayImpl(todayYesterday);
            TestYesterdayImpl(startOfYesterday);
            TestYesterdayImpl(lastHour);
            TestYesterdayImpl(lastMinute);
            TestYesterdayImpl(lastSecond);
        }

        /// <summary>
        /// Yesterday can belong to the previous week, month or year on boundary dates. So only the
        /// forward-looking and same-day predicates are asserted false.
        /// </summary>
        private void TestYesterdayImpl(DateTime date)
        {
            Assert.True(DateUtilities.IsYesterday(date));
            Assert.False(DateUtilities.IsToday(date));
            Assert.False(DateUtilities.IsTomorrow(date));
            Assert.False(DateUtilities.IsNextWeek(date));
            Assert.False(DateUtilities.IsNextMonth(date));
            Assert.False(DateUtilities.IsNextYear(date));
        }

        [Fact]
        public void TestThisWeek()
        {
            DateTime now = DateTime.Now;
            DateTime today = DateTime.Today;
            DateTime startOfDay = new DateTime(today.Year, today.Month, today.Day);
            DateTime lastHour = startOfDay.AddHours(23);
            DateTime lastMinute = lastHour.AddMinutes(59);
            DateTime lastSecond = lastMinute.AddSeconds(59);
            // Each probe time is moved back to this week's Sunday while keeping its time of day.
            // For example, Tuesday 23:59:59 becomes Sunday 23:59:59.
            DateTime nowWeekStart = now.AddDays(-(int)now.DayOfWeek);
            DateTime todayWeekStart = today.AddDays(-(int)today.DayOfWeek);
            DateTime startOfDayWeekStart = startOfDay.AddDays(-(int)startOfDay.DayOfWeek);
            DateTime lastHourWeekStart = lastHour.AddDays(-(int)lastHour.DayOfWeek);
            DateTime lastMinuteWeekStart = lastMinute.AddDays(-(int)lastMinute.DayOfWeek);
            DateTime lastSecondWeekStart = lastSecond.AddDays(-(int)lastSecond.DayOfWeek);
            // i = 0..6 walks Sunday through Saturday. This puts every day of the current week, at
            // each probe time, through the this-week predicates.
            for (int i = 0; i < 7; i++)
            {
                TestThisWeekImpl(nowWeekStart.AddDays(i));
                TestThisWeekImpl(todayWeekStart.AddDays(i));
                TestThisWeekImpl(startOfDayWeekStart.AddDays(i));
                TestThisWeekImpl(lastHourWeekStart.AddDays(i));
                TestThisWeekImpl(lastMinuteWeekStart.AddDays(i));
                TestThisWeekImpl(lastSecondWeekStart.AddDays(i));
            }
        }

        private void TestThisWeekImpl(DateTime date)
        {
            Assert.True(DateUtilities.IsThisWeek(date));
            Assert.False(DateUtilities.IsLastWeek(date));
            Assert.False(DateUtilities.IsNextWeek(date));
        }

        [Fact]
        public void TestNextWeek()
        {
            DateTime now = DateTime.Now;
            DateTime today = DateTime.Today;
            DateTime startOfDay = new DateTime(today.Year, today.Month, today.Day);
            DateTime lastHour = startOfDay.AddHours(23);
            DateTime lastMinute = lastHour.AddMinutes(59);
            DateTime lastSecond = lastMinute.AddSeconds(59);
            // Adding 7 minus the DayOfWeek lands on next Sunday. For example, from Tuesday (2) it
            // moves 5 days ahead.
            DateTime nowWeekStart = now.AddDays(7 - (int)now.DayOfWeek);
            DateTime todayWeekStart = today.AddDays(7 - (int)today.DayOfWeek);
            DateTime startOfDayWeekStart = startOfDay.AddDays(7 - (int)startOfDay.DayOfWeek);
            DateTime lastHourWeekStart = lastHour.AddDays(7 - (int)lastHour.DayOfWeek);
            DateTime lastMinuteWeekStart = lastMinute.AddDays(7 - (int)lastMinute.DayOfWeek);
            DateTime lastSecondWeekStart = lastSecond.AddDays(7 - (int)lastSecond.DayOfWeek);
            for (int i = 0; i < 7; i++)
            {
                TestNextWeekImpl(nowWeekStart.AddDays(i));
                TestNextWeekImpl(todayWeekStart.AddDays(i));
                TestNextWeekImpl(startOfDayWeekStart.AddDays(i));
                TestNextWeekImpl(lastHourWeekStart.AddDays(i));
                TestNextWeekImpl(lastMinuteWeekStart.AddDays(i));
                TestNextWeekImpl(lastSecondWeekStart.AddDays(i));
            }
        }

        /// <summary>
        /// Any day of next week lies after today, so it cannot be in last week, last month or last
        /// year.
        /// </summary>
        private void TestNextWeekImpl(DateTime date)
        {
            Assert.True(DateUtilities.IsNextWeek(date));
            Assert.False(DateUtilities.IsThisWeek(date));
            Assert.False(DateUtilities.IsLastWeek(date));
            Assert.False(DateUtilities.IsLastMonth(date));
            Assert.False(DateUtilities.IsLastYear(date));
        }

        [Fact]
        public void TestLastWeek()
        {
            DateTime now = DateTime.Now;
            DateTime today = DateTime.Today;
            DateTime startOfDay = new DateTime(today.Year, today.Month, today.Day);
            DateTime lastHour = startOfDay.AddHours(23);
            DateTime lastMinute = lastHour.AddMinutes(59);
            DateTime lastSecond = lastMinute.AddSeconds(59);
            // Subtracting 7 plus the DayOfWeek lands on the previous week's Sunday. For example,
            // from Tuesday (2) it moves back 9 days.
            DateTime nowWeekStart = now.AddDays(-7 - (int)now.DayOfWeek);
            DateTime todayWeekStart = today.AddDays(-7 - (int)today.DayOfWeek);
            DateTime startOfDayWeekStart = startOfDay.AddDays(-7 - (int)startOfDay.DayOfWeek);
            DateTime lastHourWeekStart = lastHour.AddDays(-7 - (int)lastHour.DayOfWeek);
            DateTime lastMinuteWeekStart = lastMinute.AddDays(-7 - (int)lastMinute.DayOfWeek);
            DateTime lastSecondWeekStart = lastSecond.AddDays(-7 - (int)lastSecond.DayOfWeek);
            for (int i = 0; i < 7; i++)
            {
                TestLastWeekImpl(nowWeekStart.AddDays(i));
                TestLastWeekImpl(todayWeekStart.AddDays(i));
                TestLastWeekImpl(startOfDayWeekStart.AddDays(i));
                TestLastWeekImpl(lastHourWeekStart.AddDays(i));
                TestLastWeekImpl(lastMinuteWeekStart.AddDays(i));
                TestLastWeekImpl(lastSecondWeekStart.AddDays(i));
            }
        }

        /// <summary>
        /// Any day of last week lies before today, so it cannot be in next week, next month or next
        /// year.
        /// </summary>
        private void TestLastWeekImpl(DateTime date)
        {
            Assert.True(DateUtilities.IsLastWeek(date));
            Assert.False(DateUtilities.IsThisWeek(date));
            Assert.False(DateUtilities.IsNextWeek(date));
            Assert.False(DateUtilities.IsNextMonth(date));
            Assert.False(DateUtilities.IsNextYear(date));
        }
    }
}
