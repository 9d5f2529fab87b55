/*
 * Keeps a disk cache of attachment files, tracked in two registry-backed dictionaries that share
 * one key per attachment: one maps it to the cached file path, the other to that file's last-write
 * time recorded after saving. The constructor first deletes files older than the configured
 * expiration delay, then opens both registry keys; a failure in that step is reported and
 * swallowed, leaving one or both dictionaries unset. GetCachedAttachmentPath compares the recorded
 * time with the file on disk and, when they differ or anything is missing, has the caller's action
 * write the file again, marks it read-only and records the new time.
 */
using System;
using System.IO;
using Microsoft.Win32;
using Priberex.Merced.Utilities;

namespace Priberex.Merced.Outlook.Core
{
    public class AttachmentManager : IDisposable
    {
        #region Fields

        #region Constant Fields

        /// <summary>
        /// 86,400,000 = 24 × 60 × 60 × 1000; used only when the state manager holds no value for
        /// the expiration option.
        /// </summary>
        private const int DefaultAttachmentExpirationDelay = 86400000;  // 1 day, in milliseconds
        private const string OptionAttachmentExpirationDelay = "Attachments.ExpirationDelay";

        /// <summary>
        /// Subkey under the current user's settings key that holds the path map; the name can be
        /// overridden by option, and the timestamps sit in a "TS" subkey beneath it.
        /// </summary>
        private const string DefaultCacheInfoSubKeyName = "Attmts";
        private const string OptionAttachmentCacheInfoSubKeyName = "Attachments.CacheInfoSubKeyName";
        private const string CacheFileTimestampSubKeyName = "TS";

        #endregion

        #region Readonly Fields

        /// <summary>
        /// Both dictionaries are keyed by "messageId-index"; the first holds file paths, the second
        /// holds FileTime values stored as strings.
        /// </summary>
        private readonly RegistryBackedDictionary _cacheInfo;
        private readonly RegistryBackedDictionary _cacheTimestamps;

        #endregion

        #endregion

        #region Constructors

        public AttachmentManager(ApplicationContext context)
        {
            using (LogMethodCheckPointScope.Create())
            {
                this.Context = context;

                try
                {
                    // Runs before the registry dictionaries are opened; the instance overload logs
                    // its own failures, so an expiry error does not stop cache setup.
                    DeleteCachedAttachments();

                    _cacheInfo = PrepareCacheInfo();
                    _cacheTimestamps = PrepareCacheTimestamps();
                }
                catch (Exception ex)
                {
                    Utilities.ExceptionHandler.HandleAndReport(ex);
                }
            }
        }

        #endregion

        #region Public Static Methods

        /// <summary>
        /// Static so expired files can be purged without an instance; the instance overload passes
        /// the configured delay, whose default is given in milliseconds.
        /// </summary>
        public static void DeleteCachedAttachments(int expirationDelay)
        {
            var directoryName = FileUtilities.GetAttachmentsDirectoryName();
            FileUtilities.DeleteExpiredFilesFromDirectory(directoryName, expirationDelay);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Example: stable id "ABC" with index 2 gives the key "ABC-2", and its stored path and
        /// timestamp are looked up under that key.
        /// </summary>
        public string GetCachedAttachmentPath(string messageStableId, int attachmentIndex, string attachmentFileName, Action<string> saveAttachmentAction)
        {
            var key = this.FormatKey(messageStableId, attachmentIndex);
            var path = _cacheInfo[key];

            // Dirty when no path or timestamp is stored, the stored timestamp does not parse, or
            // the file's current last-write time differs from the recorded one.
            if (this.IsCacheFileDirty(key))
            {
                if (string.IsNullOrEmpty(path))
                {
                    // A fresh GUID directory per attachment keeps files with the same name from
                    // different messages apart.
                    var directory = new DirectoryInfo(Path.Combine(FileUtilities.GetAttachmentsDirectoryName(), Guid.NewGuid().ToString()));
                    if (!directory.Exists)
                    {
                        directory.Create();
                    }

                    path = FileUtilities.CalculateSafeFilePath(directory.FullName, attachmentFileName);

                    _cacheInfo[key] = path;
                }
                else
                {
                    // The path is kept but its directory may have been removed by expiry, so it is
                    // recreated before saving.
                    var directory = new DirectoryInfo(Path.GetDirectoryName(path));
                    if (!directory.Exists)
                    {
                        directory.Create();
                    }
                }

                // The action must write the file at this path; if it throws, the exception reaches
                // the caller and no new timestamp is recorded, so the next call tries again.
                saveAttachmentAction(path);

                MakeReadOnly(path);
                // Recording the time last means the entry only counts as clean after the save has
                // completed.
                UpdateTimestampInfo(key, path);
            }

            return path;
        }

        #region IDisposable Members

        /// <summary>
        /// Unsubscribes from events.
        /// </summary>
        public void Dispose()
        {
            using (LogMethodCheckPointScope.Create())
            {
                this.UnsubscribeFromEvents();
            }
        }

        #endregion

        #endregion
        #region Initialize
        public void Initialize()
        {
            using (LogMethodCheckPointScope.Create())
            {
                this.SubscribeToEvents();
            }
        }

        #endregion

        #region Public Properties

        public ApplicationContext Context
        {
            get;
            private set;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Failure to set the attribute is ignored; the path is still returned to the caller.
        /// </summary>
        private void MakeReadOnly(string attachmentPath)
        {
            try
            {
                var fileInfo = new FileInfo(attachmentPath);
                fileInfo.IsReadOnly = true;
            }
            catch (Exception)
            {
                // Intentionally ignore exceptions. No big deal.
            }
        }

        private void UpdateTimestampInfo(string key, string attachmentPath)
        {
            _cacheTimestamps[key] = this.GetFileTimestampAsLong(attachmentPath).ToString();
        }

        /// <summary>
        /// Example: a recorded value of "1000" and a file whose last write converts to 1000 give
        /// false, so the cached file is reused unchanged.
        /// </summary>
        private bool IsCacheFileDirty(string key)
        {
            var isDirty = true;
            var cachePath = _cacheInfo[key];
            var cacheTimestampString = _cacheTimestamps[key];

            if (!string.IsNullOrEmpty(cachePath)
                && !string.IsNullOrEmpty(cacheTimestampString))
            {
                var cacheTimestamp = long.MinValue;
                if (long.TryParse(cacheTimestampString, out cacheTimestamp))
                {
                    // A missing or unreadable file yields long.MinValue here.
                    var fileTimestamp = this.GetFileTimestampAsLong(cachePath);
                    if (cacheTimestamp == fileTimestamp)
                    {
                        isDirty = false;
                    }
                }
            }

            return isDirty;
        }

        #region Timestamp Methods

        /// <summary>
        /// Returns the last write time as a UTC FileTime, counted in 100-nanosecond intervals since
        /// 1601, or long.MinValue if the file does not exist or reading it fails.
        /// </summary>
        private long GetFileTimestampAsLong(string filePath)
        {
            long timestamp = long.MinValue;

            try
            {
                var fileInfo = new FileInfo(filePath);
                if (fileInfo.Exists)
                {
                    timestamp = fileInfo.LastWriteTimeUtc.ToFileTimeUtc();
                }
            }
            catch (Exception)
            {
                // Intentionally ignore exceptions. No big deal.
            }

            return timestamp;
        }

        #endregion

        private string FormatKey(string messageStableId, int attachmentIndex)
        {
            return string.Format("{0}-{1}", messageStableId, attachmentIndex);
        }

        private RegistryBackedDictionary PrepareCacheInfo()
        {
            var key = this.GetCacheInfoKey();
            var dictionary = new RegistryBackedDictionary(key);

            return dictionary;
        }

        /// <summary>
        /// CreateSubKey opens the "TS" subkey if it exists and creates it otherwise.
        /// </summary>
        private RegistryBackedDictionary PrepareCacheTimestamps()
        {
            var cacheInfoKey = this.GetCacheInfoKey();
            var key = cacheInfoKey.CreateSubKey(CacheFileTimestampSubKeyName);
            var dictionary = new RegistryBackedDictionary(key);

            return dictionary;
        }

        /// <summary>
        /// Reads the subkey name from the state manager on each call, so both dictionaries are
        /// built from the same name during construction.
        /// </summary>
        private RegistryKey GetCacheInfoKey()
        {
            var subKeyName = this.Context.StateManager.GetPropertyValueAsString(OptionAttachmentCacheInfoSubKeyName, DefaultCacheInfoSubKeyName);
            var key = RegistryUtilities.CurrentUserSettingsKey.CreateSubKey(subKeyName);

            return key;
        }

        private void SubscribeToEvents()
        {
        }

        private void UnsubscribeFromEvents()
        {
        }

        /// <summary>
        /// Reported in log mode only, so a cleanup failure does not interrupt startup.
        /// </summary>
        private void DeleteCachedAttachments()
        {
            try
            {
                var expirationDelay = this.Context.StateManager.GetPropertyValueAsInt(OptionAttachmentExpirationDelay, DefaultAttachmentExpirationDelay);
                DeleteCachedAttachments(expirationDelay);
            }
            catch (Exception ex)
            {
                Utilities.ExceptionHandler.HandleAndReport(ex, Priberex.Reporting.ReportingMode.Log);
            }
        }

        #endregion
    }
}
