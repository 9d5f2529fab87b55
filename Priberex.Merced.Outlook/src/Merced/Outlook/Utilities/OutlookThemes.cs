using Microsoft.Win32;

namespace Priberex.Merced.Outlook.Utilities
{
    /// <summary>
    /// The colour scheme chosen in Office's options, which Office 2007 and 2010 keep as the DWORD
    /// Common\Theme (1 blue, 2 silver, 3 black). Blue when no Office version has it set.
    /// </summary>
    public static class OutlookThemes
    {
        private static readonly string[] OfficeVersions = { "14.0", "12.0" };

        public static OutlookTheme CurrentTheme
        {
            get
            {
                foreach (var version in OfficeVersions)
                {
                    using (var key = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Office\" + version + @"\Common"))
                    {
                        var theme = key != null ? key.GetValue("Theme") as int? : null;
                        if (theme >= (int)OutlookTheme.Blue && theme <= (int)OutlookTheme.Black)
                        {
                            return (OutlookTheme)theme.Value;
                        }
                    }
                }
                return OutlookTheme.Blue;
            }
        }
    }
}
