/*
 * Holds the client error log's settings: the XML error log folder, resolved through
 * FileUtilities.GetTemporaryDirectoryName each time LogFolder is read, and a thirty-second upload
 * interval.
 */
#define TRACE


using Priberex.Merced.Utilities;

namespace Priberex.Merced.Outlook.Logging.ErrorLog
{
    /// <summary>
    /// Configuration-related constants for the Client-side Error logging component.
    /// </summary>
    internal static class ErrorLogConfiguration
    {
        #region Constants

        private const string ErrorLogFolder = "XMLErrorLog";
        internal const double UploadIntervalInMilliseconds = 30000; // 30 seconds

        internal static string LogFolder
        {
            get { return FileUtilities.GetTemporaryDirectoryName(ErrorLogFolder); }
        }

        #endregion
    }
}
