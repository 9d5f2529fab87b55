/*
 * Names the Windows XP visual themes, with None as default.
 */
namespace Priberex.Merced.Outlook.Utilities
{
    public enum XpTheme
    {
        None,
        Blue,
        Silver,
        Green,
        Gray
    }
}
