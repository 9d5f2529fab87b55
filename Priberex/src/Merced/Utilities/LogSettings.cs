/*
 * Holds logging options that are filled with defaults on first read. The defaults are a
 * timestamp-named .txt file under the directory FileUtilities.GetTemporaryDirectoryName gives for
 * the Logs suffix, a Local DateTimeKind and the "t" short-time format. Setters override them, and
 * assigning null to LogFileInfo or DateTimeFormat makes the next read build the default again.
 */
using System.IO;

namespace Priberex.Merced.Utilities
{
    public class LogSettings
    {
        public LogSettings()
        {

        }

        private static readonly string LogFolderSuffix = "Logs";
        private static readonly string LogFileExtension = ".txt";


        private FileInfo _logFileInfo;
        public FileInfo LogFileInfo
        {
            get
            {
                // The path is built on first read rather than in the constructor, so its timestamp
                // is that of first access; later reads return the same FileInfo.
                if (_logFileInfo == null)
                {
                    string tempDirectory = FileUtilities.GetTemporaryDirectoryName(LogFolderSuffix);
                    string tempFileName = FileUtilities.GenerateTimestampString() + LogFileExtension;
                    string filePath = Path.Combine(tempDirectory, tempFileName);
                    _logFileInfo = new FileInfo(filePath);

                }
                return _logFileInfo;
            }
            set
            {
                _logFileInfo = value;
            }
        }


        private static readonly System.DateTimeKind DefaultDateTimeKind = System.DateTimeKind.Local;

        private System.DateTimeKind? _dateTimeKind;
        public System.DateTimeKind DateTimeKind
        {
            get
            {
                if (!_dateTimeKind.HasValue)
                {
                    _dateTimeKind = DefaultDateTimeKind;
                }
                return _dateTimeKind.Value;
            }
            set
            {
                _dateTimeKind = value;
            }
        }


        private static readonly string DefaultDateTimeFormat = "t"; //Not a typo, this is the ShortTime format

        private string _dateTimeFormat;
        public string DateTimeFormat
        {
            get
            {
                if (_dateTimeFormat == null)
                {
                    _dateTimeFormat = DefaultDateTimeFormat;
                }
                return _dateTimeFormat;
            }
            set
            {
                _dateTimeFormat = value;
            }
        }

        /// <summary>
        /// Returns a fresh instance on every read, so changing one result never affects the next.
        /// </summary>
        public static LogSettings DefaultLogSettings
        {
            get
            {
                return new LogSettings();
            }
        }
    }
}
