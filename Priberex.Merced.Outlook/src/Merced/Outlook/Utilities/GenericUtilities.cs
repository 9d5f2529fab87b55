using System;
using Timer = System.Windows.Forms.Timer;
using Priberex.Merced.Outlook.Core;

namespace Priberex.Merced.Outlook.Utilities
{
    public static class GenericUtilities
    {
        /// <summary>
        /// Sizes are truncated to whole units: 1536 bytes shows as "1 KB", 1048575 as "1023 KB".
        /// </summary>
        private const int BytesPerKilobyte = 1024;
        private const int BytesPerMegabyte = 1048576;
        private const int BytesPerGigabyte = 1073741824;

        private const int NumberOfDaysToDiscardHours = 3;
        private const int NumberOfHoursToDiscardMinutes = 3;

        private const string DurationSeparator = ", ";

        /// <summary>
        /// Wraps an event handler in an exception handler.  Currently subscribed event handlers should not call this method as no trace handler
        /// would be able to remove a handler that returns a different reference than the one subscribed to the original event.
        /// </summary>
        /// <param name="action">The handler to wrap (target)</param>
        /// <returns>The target's behavior wrapped in an exception handler</returns>
        public static Action EventHandler(this Action action)
        {
            return delegate
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    ExceptionHandler.HandleAndReport(e);
                }
            };
        }

        /// <summary>
        /// Wraps an event handler in an exception handler.  Currently subscribed event handlers should not call this method as no trace handler
        /// would be able to remove a handler that returns a different reference than the one subscribed to the original event.
        /// </summary>
        /// <param name="action">The handler to wrap (target)</param>
        /// <returns>The target's behavior wrapped in an exception handler</returns>
        public static Action<T> EventHandler<T>(Action<T> action)
        {
            return delegate(T t)
            {
                try
                {
                    action(t);
                }
                catch (Exception e)
                {
                    ExceptionHandler.HandleAndReport(e);
                }
            };
        }

        /// <summary>
        /// Wraps an event handler, i.e. a method that returns void and accepts two parameters (a sender and an event args),
        /// in an exception handler.  Currently subscribed event handlers should not call this method as no trace handler
        /// would be able to remove a handler that returns a different reference than the one subscribed to the original event.
        /// </summary>
        /// <param name="action">The handler to wrap (target)</param>
        /// <returns>The target's behavior wrapped in an exception handler</returns>
        public static Action<T, U> EventHandler<T, U>(Action<T, U> action)
        {
            return delegate(T t, U u)
            {
                try
                {
                    action(t, u);
                }
                catch (Exception e)
                {
                    ExceptionHandler.HandleAndReport(e);
                }
            };
        }

        /// <summary>
        /// Zero and negative sizes give an empty string.
        /// </summary>
        public static string BytesToString(long sizeBytes)
        {
            string displayString = string.Empty;

            long size = sizeBytes;

            if (size > 0)
            {
                if (size < BytesPerKilobyte)
                {
                    displayString = string.Format("{0} bytes", size);
                }
                else if (size < BytesPerMegabyte)
                {
                    displayString = string.Format("{0} KB", (int)(size / BytesPerKilobyte));
                }
                else if (size < BytesPerGigabyte)
                {
                    displayString = string.Format("{0} MB", (int)(size / BytesPerMegabyte));
                }
                else
                {
                    displayString = string.Format("{0} GB", (int)(size / BytesPerGigabyte));
                }
            }

            return displayString;
        }

        /// <summary>
        /// Empty result when either date fails IsValid, when end precedes start, or when the span
        /// is under one minute.
        /// </summary>
        public static string DurationToString(DateTime startDate, DateTime endDate)
        {
            TimeSpan span = endDate.Subtract(startDate);
            string durationDisplay = string.Empty;

            if (startDate.IsValid() && endDate.IsValid())
            {
                if (span.Days > 0)
                {
                    int days = span.Days;

                    // discard hour accuracy for durations exceeding 3 days, round up
                    if ((days > NumberOfDaysToDiscardHours) && (span.Hours > 0))
                    {
                        days++;
                    }

                    durationDisplay = (days == 1) ? string.Format("{0} day", days) : string.Format("{0} days", days);
                }

                // Hours appear only for spans under 3 whole days, e.g. "2 days, 5 hours".
                if ((span.Hours > 0) && (span.Days < NumberOfDaysToDiscardHours))
                {
                    if (!string.IsNullOrEmpty(durationDisplay))
                    {
                        durationDisplay += DurationSeparator;
                    }

                    int hours = span.Hours;

                    // discard minute accuracy for durations exceeding 3 hours, round up
                    if ((hours > NumberOfHoursToDiscardMinutes) && (span.Minutes > 0))
                    {
                        hours++;
                    }

                    durationDisplay += (hours == 1) ? string.Format("{0} hour", hours) : string.Format("{0} hours", hours);
                }

                // Minutes appear only when the total span is under 3 hours, e.g. "2 hours, 15
                // minutes".
                if ((span.Minutes > 0) && (span.TotalHours < NumberOfHoursToDiscardMinutes))
                {
                    if (!string.IsNullOrEmpty(durationDisplay))
                    {
                        durationDisplay += DurationSeparator;
                    }

                    durationDisplay += (span.Minutes == 1) ? string.Format("{0} minute", span.Minutes) : string.Format("{0} minutes", span.Minutes);
                }
            }

            return durationDisplay;
        }

        /// <summary>
        /// Formats a given date relative to the current date and time.
        /// </summary>
        /// <param name="date">The date to format.</param>
        /// <returns>A relative formatted date string.</returns>
        public static string RelativeDateToString(DateTime date)
        {
            DateTime isoStartDate = date;
            // Local time is used, so date should be local too; a future date gives an empty
            // string.
            DateTime isoEndDate = DateTime.Now;
            string durationDisplay = DurationToString(isoStartDate, isoEndDate);

            if (!string.IsNullOrEmpty(durationDisplay))
            {
                durationDisplay = string.Format("{0} ago", durationDisplay);
            }

            return durationDisplay;
        }
    }
}
