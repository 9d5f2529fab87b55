/*
 * Static helpers for file names, paths and the application's working folders. Name and path
 * cleanup replace each rejected character through two regex character classes that are built once,
 * and CalculateSafeFilePath runs both cleanups and shortens names that would pass the length
 * limits. The folder helpers build paths under a fixed subfolder of either the temp directory or
 * the local application-data folder; they create that root on each call and deeper folders on
 * request. DeleteExpiredFilesFromDirectory removes files older than a given age and then the
 * subfolders they emptied, and sizes are formatted through a native shell call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using System.IO;

using System.Runtime.InteropServices;

using Priberex.Merced.Utilities;
using System.Text.RegularExpressions;
using System.Runtime.CompilerServices;

namespace Priberex.Merced.Utilities
{
    public static class FileUtilities
    {
        public const int MAX_PATH = 218; //windows limit is 260, but this must account for good filename size.

        /// <summary>
        /// Evaluates to 216, since 218 - 2 is below 248; CalculateSafeFilePath truncates the name
        /// whenever the cleaned folder is at least this long.
        /// </summary>
        public static readonly int MAX_FOLDER_LENGTH = Math.Min(248, MAX_PATH - 2);

        private const string DestinationPathSuffix = "Prilator";
        private const string AttachmentsSuffix = "Attachments";

        public const string DefaultFilenameReplacementString = "_";

        private const string WildcardChars = "*?";

        private static object __thumbnailLock = new object();

        public const string TruncatedFilenameIndicator = "~";

        /// <summary>
        /// One character class holds every invalid file-name character plus * and ?; Regex.Escape
        /// keeps characters such as * and ? literal inside the brackets.
        /// </summary>
        private static readonly string InvalidFilenameCharsRegexStr = string.Format("[{0}]", Regex.Escape(new string(Path.GetInvalidFileNameChars()) + WildcardChars));
        /// <summary>
        /// The path class also holds both directory separators, the volume and path separators and
        /// a space, so a path cleaned with it loses its folder structure as well as its bad
        /// characters.
        /// </summary>
        private static readonly string InvalidPathCharsRegexStr = string.Format("[{0}]", Regex.Escape(new string(Path.GetInvalidPathChars())
                                                                                                    + new string(Path.GetInvalidFileNameChars())
                                                                                                    + Path.DirectorySeparatorChar
                                                                                                    + Path.AltDirectorySeparatorChar
                                                                                                    + Path.VolumeSeparatorChar
                                                                                                    + Path.PathSeparator
                                                                                                    + " *?"
                                                                                           ));

        private static readonly char[] VolumeSeparatorChars = new[] { Path.VolumeSeparatorChar };
        private static readonly string VolumeSeparatorString = Path.VolumeSeparatorChar.ToString();
        private static readonly string UncPrefix = VolumeSeparatorString + VolumeSeparatorString;

        /// <summary>
        /// Windows shell function that writes a human-readable size into the buffer, up to
        /// bufferSize characters; its return value is not used here.
        /// </summary>
        [DllImport("Shlwapi.dll", CharSet = CharSet.Auto)]
        public static extern long StrFormatByteSize(long fileSize, [MarshalAs(UnmanagedType.LPTStr)]StringBuilder buffer, int bufferSize);

        /// <summary>
        /// Gets a size string with the appropriate scalar suffix (uses shlwapi.dll StrFormatByteSize)
        /// </summary>
        /// <param name="fileSize"></param>
        /// <returns></returns>
        public static string SizeToString(long fileSize)
        {
            // The capacity given to the native call matches the builder's 32 characters.
            var buffer = new StringBuilder(32);
            FileUtilities.StrFormatByteSize(fileSize, buffer, 32);
            return buffer.ToString();
        }

        /// <summary>
        /// Gets a size string with the appropriate scalar suffix (uses shlwapi.dll StrFormatByteSize)
        /// </summary>
        /// <param name="fileSize"></param>
        /// <returns></returns>
        public static string SizeToString(ulong fileSize)
        {
            // Values above long.MaxValue wrap to negative numbers under the default unchecked
            // cast.
            return SizeToString((long)fileSize);
        }

        public static string MakeValidFileName(string name)
        {
            return MakeValidFileName(name, DefaultFilenameReplacementString);
        }

        public static string MakeValidFileName(string name, string replacementChars)
        {
            // Each invalid character is replaced on its own, so "a?b*c" becomes "a_b_c" with the
            // default replacement.
            return Regex.Replace(name, InvalidFilenameCharsRegexStr, replacementChars);
        }

        public static string MakeValidPath(string name)
        {
            return MakeValidPath(name, DefaultFilenameReplacementString);
        }

        public static string MakeValidPath(string name, string replacementChars)
        {
            //First, if the path is already valid, leave it be.
            try
            {
                // Any exception from these two calls is taken to mean the name needs cleaning;
                // when neither throws, the name is returned as given, without trimming.
                Path.GetDirectoryName(name);
                Path.GetExtension(name);
                return name;
            }
            catch (Exception)
            { }

            
            //Otherwise, sanify it.
            var paramName = name.Trim();

            // Every rejected character is replaced separately, separators included, so "C:\a|b"
            // becomes "C__a_b".
            var newValue = Regex.Replace(paramName, FileUtilities.InvalidPathCharsRegexStr, replacementChars);

            return newValue;
        }

        public static string CalculateSafeFilePath(string folderName, string desiredFileName)
        {
            string result;

            // The cleaned lengths, not the inputs, are tested: a 100-character folder and a
            // 50-character name give 100 < 216 and 151 < 218, so the two are simply combined.
            var safeDirectory = MakeValidPath(folderName);
            var safeFileName = MakeValidFileName(desiredFileName);

            //if the combined lengths plus separator reach MAX_PATH, then truncate.
            if (safeDirectory.Length < MAX_FOLDER_LENGTH && safeDirectory.Length + safeFileName.Length + 1 < MAX_PATH)
            {
                //path is safe
                result = Path.Combine(safeDirectory, safeFileName);
            }
            else
            {
                //correct short names
                var newExtension = Path.GetExtension(safeFileName);

                var indicatorSize = FileUtilities.TruncatedFilenameIndicator.Length + newExtension.Length;

                const int padding = 1 //the path seperator, "\"
                                   + 1; //the terminating null char

                // Example: a 200-character folder and a 30-character name ending in ".pdf" fail
                // the test (231 >= 218); indicatorSize is 5, so maxNameSize is 218 - (202 + 5) =
                // 11 and the name becomes those 11 characters, "~" and ".pdf". A folder of 216
                // characters or more drives this to 0, which leaves only "~" and the extension.
                var maxNameSize = Math.Max(0, MAX_PATH - ((safeDirectory.Length + padding) + indicatorSize));

                var shortName = safeFileName.Substring(0, maxNameSize) + FileUtilities.TruncatedFilenameIndicator + newExtension;
                result = Path.Combine(safeDirectory, FileUtilities.MakeValidFileName(shortName));
            }
            return result;
        }

        /// <summary>
        /// Only IOException is swallowed, so a directory that fails for that reason is silently
        /// left missing, while other failures such as denied access propagate.
        /// </summary>
        public static void EnsureDirectoryExists(string name)
        {
            if (!Directory.Exists(name))
            {
                try
                {
                    Directory.CreateDirectory(name);
                }
                catch (IOException)
                {
                }
            }
        }

        public static string GetTemporaryDirectoryPath()
        {
            // Every temporary path below is built on this one, so each such call makes sure this
            // root folder exists.
            string result = Path.Combine(Path.GetTempPath(), DestinationPathSuffix);
            FileUtilities.EnsureDirectoryExists(result);
            return result;
        }

        /// <summary>
        /// "C" is returned when the local folder path does not start with a letter, a colon and a
        /// backslash, as with a network path; "D:\..." yields "D" in its original case. Calling
        /// this also creates the local folder.
        /// </summary>
        public static string GetLocalDirectoryDriveLetter()
        {
            //get local drive letter
            var driveLetter = "C";

            var appDir = GetLocalDirectoryPath();
            if (!string.IsNullOrEmpty(appDir))
            {
                var resultMatches = Regex.Match(appDir, @"^[a-zA-Z]:\\");
                if (resultMatches.Success)
                {
                    driveLetter = appDir.Substring(0, 1);
                }
            }
            return driveLetter;
        }

        public static string EnsureAndGetTemporaryDirectoryName(string suffix)
        {
            var result = GetTemporaryDirectoryName(suffix, true);
            return result;
        }

        public static string GetTemporaryDirectoryName(string suffix)
        {
            // The suffix folder itself is not created here, and a rooted suffix replaces the base
            // entirely, as Path.Combine does.
            string result = Path.Combine(FileUtilities.GetTemporaryDirectoryPath(), suffix);
            return result;
        }

        public static string GetTemporaryDirectoryName(string suffix, bool ensureExists)
        {
            string result = FileUtilities.GetTemporaryDirectoryName(suffix);

            if (ensureExists)
            {
                FileUtilities.EnsureDirectoryExists(result);
            }

            return result;
        }

        /// <summary>
        /// Local time to the second, zero-padded, with hyphens in the time part, so the text holds
        /// no colons and works as a folder name; two calls within one second give the same string.
        /// </summary>
        public static string GenerateTimestampString()
        {
            string timestampString;
            var currentDateTime = DateTime.Now;

            timestampString = String.Format("{0:d4}-{1:d2}-{2:d2} {3:d2}-{4:d2}-{5:d2}"
                                                    , currentDateTime.Year
                                                    , currentDateTime.Month
                                                    , currentDateTime.Day
                                                    , currentDateTime.Hour
                                                    , currentDateTime.Minute
                                                    , currentDateTime.Second);

            return timestampString;
        }

        public static string GetTimestampedDirectoryName(string prefix)
        {
            string timestampString;

            timestampString = FileUtilities.GenerateTimestampString();

            string result;

            // The prefix becomes a parent folder with the timestamp beneath it; neither of them is
            // created here.
            result = FileUtilities.GetTemporaryDirectoryName(Path.Combine(prefix, timestampString));

            return result;
        }

        public static string GetTimestampedDirectoryName()
        {
            string timestampString;

            timestampString = FileUtilities.GenerateTimestampString();

            string result;

            result = FileUtilities.GetTemporaryDirectoryName(timestampString);

            return result;
        }

        public static string GetAttachmentsDirectoryName()
        {
            string result;

            result = FileUtilities.GetTemporaryDirectoryName(FileUtilities.AttachmentsSuffix);

            return result;
        }

        public static string GetLocalDirectoryPath()
        {
            // Unlike the temporary root, this root sits in the per-user local application-data
            // folder.
            string result = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), DestinationPathSuffix);
            FileUtilities.EnsureDirectoryExists(result);
            return result;
        }

        public static string EnsureAndGetLocalDirectoryName(string suffix)
        {
            var result = GetLocalDirectoryName(suffix, true);
            return result;
        }

        public static string GetLocalDirectoryName(string suffix, bool ensureExists)
        {
            string result = FileUtilities.GetLocalDirectoryName(suffix);

            if (ensureExists)
            {
                FileUtilities.EnsureDirectoryExists(result);
            }

            return result;
        }

        public static string GetLocalDirectoryName(string suffix)
        {
            string result = Path.Combine(FileUtilities.GetLocalDirectoryPath(), suffix);

            return result;
        }

        /// <summary>
        /// expirationDelay is in milliseconds and is compared with the time since each file's
        /// creation, so 86400000 removes files created a day or more ago.
        /// </summary>
        public static void DeleteExpiredFilesFromDirectory(string directory, int expirationDelay)
        {
            using (var logMethodScope = LogMethodInfoScope.Create())
            {
                var systemDatetime = DateTime.Now;
                var currentDirectory = new DirectoryInfo(directory);
                var FilesToRemove = new List<FileInfo>();

                if (currentDirectory.Exists == true)
                {
                    // Files are collected from the whole tree before any is deleted; a missing
                    // directory leaves the list empty and nothing happens.
                    var subfiles = currentDirectory.GetFiles("*", SearchOption.AllDirectories);

                    foreach (var subfile in subfiles)
                    {
                        var fileAge = systemDatetime.Subtract(subfile.CreationTime);

                        if (fileAge.TotalMilliseconds >= expirationDelay)
                        {
                            FilesToRemove.Add(subfile);
                        }
                    }
                }

                var directoriesToCheckForPruning = new HashSet<string>();

                foreach (var subfile in FilesToRemove)
                {
                    try
                    {
                        directoriesToCheckForPruning.Add(subfile.DirectoryName);
                        // Clearing the read-only flag lets Delete remove such files; any failure
                        // skips that file without stopping the rest.
                        subfile.IsReadOnly = false;
                        subfile.Delete();
                        LogUtilities.LogMethodInfo(string.Format("Deleted {0}", subfile.FullName));
                    }
                    catch (Exception)
                    {
                    }
                }

                // Only folders that lost a file are checked, and the entry equal to the given
                // directory string is dropped from that set.
                directoriesToCheckForPruning.Remove(directory);

                foreach (var subdirectory in directoriesToCheckForPruning)
                {
                    try
                    {
                        var files = new DirectoryInfo(subdirectory);

                        if (files.Exists)
                        {
                            // Only files are counted, so a folder that still holds subfolders
                            // makes the non-recursive Delete throw, and that exception is
                            // swallowed; parent folders that became empty are not revisited.
                            var subfiles = files.GetFiles();

                            if (subfiles == null || subfiles.Length == 0)
                            {
                                files.Delete();
                                LogUtilities.LogMethodInfo(string.Format("Deleted {0}", files.FullName));
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// "TXT" and ".Txt" both give ".txt", an empty string gives ".", and null throws on
        /// ToLowerInvariant.
        /// </summary>
        public static string NormalizeExtension(string extension)
        {
            var normalized = extension.ToLowerInvariant();
            if (!normalized.StartsWith("."))
            {
                normalized = "." + normalized;
            }

            return normalized;
        }
    }
}
