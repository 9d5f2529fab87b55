using System;
using Priberex.Merced.Outlook.Utilities;
using Priberex.Merced.Utilities;

namespace Priberex.Merced.Outlook.Core
{
    /// <summary>
    /// Adds the Outlook profile and the add-in's reporting settings to the statistics that error
    /// reports and statistics dumps carry.
    /// </summary>
    public class OutlookSettingsReportingManager : IDisposable
    {
        public OutlookSettingsReportingManager(ApplicationContext context)
        {
            using (LogMethodCheckPointScope.Create())
            {
                StatisticsManager.AddProperty("Outlook Profile", context.GetApplication().Session.CurrentProfileName);
                StatisticsManager.AddProperty("Settings: UsageLog.Enabled", context.OptionsManager.EnableUsageLog);
                StatisticsManager.AddProperty("Settings: ErrorLog.Enabled", context.OptionsManager.EnableErrorLog);
                StatisticsManager.AddProperty("Settings: Updates.Enabled", context.OptionsManager.EnableUpdates);
            }
        }

        public void Dispose()
        {
        }
    }
}
