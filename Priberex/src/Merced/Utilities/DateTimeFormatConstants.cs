/*
 * Holds standard .NET date and time format specifiers: "t" for short time and "o" for round-trip.
 */
namespace Priberex.Merced.Utilities
{
    /// <summary>
    /// http://msdn.microsoft.com/en-us/library/az4se3k1.aspx#tFormatString
    /// </summary>
    public class DateTimeFormatConstants
    {
        public const string ShortTime = "t";
        public const string RoundTripDateTime = "o";
    }
}
