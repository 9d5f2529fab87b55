/*
 * Names the Outlook color themes, with values starting at 1.
 */
namespace Priberex.Merced.Outlook.Utilities
{
    public enum OutlookTheme
    {        
        Blue = 1,
        Silver = 2,
        Black = 3
    }
}
