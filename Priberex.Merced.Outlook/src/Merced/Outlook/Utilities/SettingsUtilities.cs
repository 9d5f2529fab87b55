/*
 * Reads three values from the application's default settings object and returns them as they are,
 * except that a null attachment-extension list becomes an empty string, so callers can split or
 * search it without a null check. Each call reads the setting again, so a changed setting is seen
 * on the next call.
 */
using Priberex.Merced.Outlook.Properties;

namespace Priberex.Merced.Outlook.Utilities
{
    /// <summary>
    /// Shortcut to get application settings
    /// </summary>
    public static class SettingsUtilities
    {
        public static bool IsLogginEnabled()
        {
            bool loggingIsEnabled = Priberex.Merced.Outlook.Properties.Settings.Default.EnableLogging;
            return loggingIsEnabled;
        }

        public static bool IsAttachmentsIndexingEnabled()
        {
            bool indexAttachments = Priberex.Merced.Outlook.Properties.Settings.Default.EnableAttachmentIndexing;
            return indexAttachments;
        }

        public static string GetIndexedAttachmentsExtensions()
        {
            string extensions = Priberex.Merced.Outlook.Properties.Settings.Default.IndexedAttachmentsExtensions;
            if (extensions == null)
            {
                extensions = string.Empty;
            }
            return extensions;
        }
    }
}
