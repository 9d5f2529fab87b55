/*
 * Formats a DateTime as its culture-specific short date and short time joined by a space. When
 * DateUtilities reports the date as not valid, the caller's fallback text is returned instead.
 */
using System;


namespace Priberex.Merced.Outlook.Utilities
{
    public static class DateExtensions
    {
		/// <summary>
		/// This is the fallback text used by the one-argument overload.
		/// </summary>
		private const String DefaultInvalidDateText = "";

		#region Public methods

		public static String ToShortDateTimeString(this DateTime date)
		{
			return ToShortDateTimeString(date, DefaultInvalidDateText);
		}

		public static String ToShortDateTimeString(this DateTime date, String invalidDateText)
		{
			if (!IsValid(date))
			{
				return invalidDateText;
			}
			return ToShortDateTimeStringInternal(date);
		}

		#endregion

		#region Private methods

		private static String ToShortDateTimeStringInternal(DateTime date)
		{
			return date.ToShortDateString() + " " + date.ToShortTimeString();
		}

		/// <summary>
		/// This extension sits in the private region but is public, and it only defers to
		/// DateUtilities.
		/// </summary>
		public static Boolean IsValid(this DateTime date)
		{
			return DateUtilities.IsValid(date);
		}

		#endregion
    }
}
