/*
 * SQLite-backed core store that, when constructed, can delete its database files and then makes
 * sure the database exists. It creates a missing database from an embedded SQL script and tells
 * the startup handler whether the database is new. On the first connection it initializes, it can
 * also tidy the database folder once per instance, removing files of other database versions,
 * left-over main journals and older Priberex.Merced.Core.* files. Exceptions from DeleteDatabase
 * leave the constructor, while cleanup failures are only logged.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using Priberex.Merced.Utilities;

namespace Priberex.Merced.Core.Store.SqLite
{
    public class SqLiteCoreStore : SqLiteRelationalStore
    {
        private const string InitializeResourceName = "Priberex.Merced.Core.SqLite.Core.sql";
        /// <summary>
        /// Static, so database existence checks and creation are serialized across all instances in
        /// the process.
        /// </summary>
        private static readonly object __ensureDatabaseGuard = new object();

        private readonly bool _isDatabaseFolderCleanUpEnabled;
        /// <summary>
        /// Set before the cleanup runs, so a failed cleanup is not retried on later connections.
        /// </summary>
        private bool _isDatabaseFolderCleanedUp;
        public SqLiteCoreStore() : this(new SqLiteCoreStoreSettings())
        {
        }

        private readonly object _databaseFolderCleanUpGuard = new object();

        public SqLiteCoreStore(SqLiteCoreStoreSettings settings)
            : base(settings.Host, settings.DatabaseFileName, settings.Consistency)
        {
            this._isDatabaseFolderCleanUpEnabled = settings.IsDatabaseFolderCleanUpEnabled;

            System.Diagnostics.Stopwatch sw;
            // Deleting first leaves the file missing, so EnsureDatabase below recreates it from
            // the script.
            if (settings.IsRecreatingDatabase)
            {
                sw = System.Diagnostics.Stopwatch.StartNew();
                DeleteDatabase();
                sw.Stop();
                System.Diagnostics.Trace.WriteLine(string.Format("Deleted database [{0} ms]", sw.ElapsedMilliseconds));
            }
            sw = System.Diagnostics.Stopwatch.StartNew();
            this.EnsureDatabase(settings.StartupHandler);
            sw.Stop();
            System.Diagnostics.Trace.WriteLine(string.Format("Ensured database [{0} ms]", sw.ElapsedMilliseconds));
        }

        protected override void InitializeConnection(System.Data.IDbConnection connection)
        {
            base.InitializeConnection(connection);

            // The unlocked check skips the lock on every later connection, and the second check
            // inside the lock keeps two threads that both passed the first one from cleaning up
            // twice.
            if (this._isDatabaseFolderCleanUpEnabled && !this._isDatabaseFolderCleanedUp)
            {
                lock (this._databaseFolderCleanUpGuard)
                {
                    if (!this._isDatabaseFolderCleanedUp)
                    {
                        this._isDatabaseFolderCleanedUp = true;
                        try
                        {
                            System.Diagnostics.Stopwatch sw = System.Diagnostics.Stopwatch.StartNew();
                            this.CleanUpDatabaseFolder();
                            sw.Stop();
                            System.Diagnostics.Trace.WriteLine(string.Format("Cleaned up database folder [{0} ms]", sw.ElapsedMilliseconds));
                        }
                        catch (System.Exception ex)
                        {
                            LogUtilities.LogError(ex.Message);
                        }
                    }
                }
            }
        }

        private void EnsureDatabase(StoreStartupHandler startupHandler)
        {
            lock(__ensureDatabaseGuard)
            {
                // Only the file's existence decides the path: a present but empty or partial file
                // counts as existing and the script is not run.
                if (!System.IO.File.Exists(this.DatabaseFileName))
                {
                    string directoryPath = System.IO.Path.GetDirectoryName(this.DatabaseFileName);
                    if (!System.IO.Directory.Exists(directoryPath))
                    {
                        System.IO.Directory.CreateDirectory(directoryPath);
                    }

                    // The whole script is sent as one command on a writing connection taken from
                    // the pool.
                    using (StreamReader reader = new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream(InitializeResourceName), Encoding.UTF8))
                    using (Pooling.IPooled<ConnectionSite> connectionPooled = this.DispenseWritingConnection())
                    using (System.Data.IDbCommand command = this.CreateCommand(connectionPooled.Value.Connection))
                    {
                        command.CommandText = reader.ReadToEnd();
                        command.ExecuteGuardedNonQuery();
                    }

                    // The startup handler runs inside the static lock, with true for a newly
                    // created database and false otherwise.
                    startupHandler(this, true);
                }
                else
                {
                    startupHandler(this, false);
                }
            }
        }

        private void DeleteDatabase()
        {
            FileInfo databaseFileInfo = new FileInfo(this.DatabaseFileName);
            // For X.db3 the pattern X.db3* also matches companion files whose names start with the
            // full file name; names containing the SQLite error-log extension are kept.
            string databaseMainFilePattern = string.Format("{0}*", databaseFileInfo.Name);
            // Auxiliary files are fts.* files that carry the current version followed by the
            // database extension.
            string databaseAuxileryFilePattern = string.Format("fts.*{0}{1}*", SqLiteCoreStoreSettings.DatabaseVersion, databaseFileInfo.Extension);

            DirectoryInfo databaseDirectoryInfo = new DirectoryInfo(databaseFileInfo.DirectoryName);
            if (!databaseDirectoryInfo.Exists)
            {
                // Nothing is deleted when the folder does not exist; exceptions from Delete below
                // are not caught here.
                return;
            }
            foreach (FileInfo fileInfo in databaseDirectoryInfo.GetFiles(databaseMainFilePattern))
            {
                if (fileInfo.Name.IndexOf(SQLiteErrorLogExtension, StringComparison.OrdinalIgnoreCase) < 0)
                {
                    LogUtilities.LogMethodCheckPoint(string.Format("Deleting file:{0}", fileInfo.FullName));
                    fileInfo.Delete();
                }
            }
            foreach (FileInfo fileInfo in databaseDirectoryInfo.GetFiles(databaseAuxileryFilePattern))
            {
                LogUtilities.LogMethodCheckPoint(string.Format("Deleting file:{0}", fileInfo.FullName));
                fileInfo.Delete();
            }

        }
        private void CleanUpDatabaseFolder()
        {
            try
            {
                // An exception in the old cleanup is caught below and also skips the rest of this
                // method.
                this.CleanUpDatabaseFolderOld();

                // e.g. c:\\path\\to\\data\\InformationStore.db3
                FileInfo databaseFileInfo = new FileInfo(this.DatabaseFileName);
                // Removes the extension, the version and one separator character. For a name such
                // as Store_5.db3 with version "5", 11 - 4 - 1 - 1 = 5 gives the prefix Store and
                // the pattern Store*.
                int databaseNameLength = databaseFileInfo.Name.Length - databaseFileInfo.Extension.Length - SqLiteCoreStoreSettings.DatabaseVersion.Length - 1;
                // A name too short to hold the version skips the cleanup below.
                if (databaseNameLength > 0)
                {
                    string databaseMainFilePattern = string.Format("{0}*", databaseFileInfo.Name.Substring(0, databaseNameLength));
                    string databaseMainJournalFilePattern = string.Format("{0}-mj", databaseFileInfo.Name);
                    string databaseAuxileryFilePattern = string.Format("fts.*{0}*", databaseFileInfo.Extension);
                    string databaseAuxileryFileInclusionCriterion = SqLiteCoreStoreSettings.DatabaseVersion;

                    DirectoryInfo databaseDirectoryInfo = new DirectoryInfo(databaseFileInfo.DirectoryName);
                    foreach (FileInfo fileInfo in databaseDirectoryInfo.GetFiles(databaseMainFilePattern))
                    {
                        // Files with the prefix but without the current full name, such as
                        // Store_4.db3 in that example, belong to other versions and are deleted.
                        if (fileInfo.Name.IndexOf(databaseFileInfo.Name, StringComparison.OrdinalIgnoreCase) < 0)
                        {
                            LogUtilities.LogMethodCheckPoint(string.Format("Deleting file:{0}", fileInfo.FullName));
                            fileInfo.Delete();
                        }
                        else if (fileInfo.Name.IndexOf(databaseMainJournalFilePattern, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            // Clean up left over main journal files
                            LogUtilities.LogMethodCheckPoint(string.Format("Deleting file:{0}", fileInfo.FullName));
                            fileInfo.Delete();
                        }
                    }
                    foreach (FileInfo fileInfo in databaseDirectoryInfo.GetFiles(databaseAuxileryFilePattern))
                    {
                        // fts files with the same extension are kept only if their name contains
                        // the current version.
                        if (fileInfo.Name.IndexOf(databaseAuxileryFileInclusionCriterion, StringComparison.OrdinalIgnoreCase) < 0)
                        {
                            LogUtilities.LogMethodCheckPoint(string.Format("Deleting file:{0}", fileInfo.FullName));
                            fileInfo.Delete();
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                LogUtilities.LogError(e.Message);
            }

        }
        private void CleanUpDatabaseFolderOld()
        {
            // Works in the local directory, not the database folder, and deletes every matching
            // file whose extension does not contain txt.
            DirectoryInfo i = new DirectoryInfo(FileUtilities.GetLocalDirectoryPath());

            foreach (FileInfo fi in i.GetFiles("Priberex.Merced.Core.*"))
            {
                if (fi.Extension.IndexOf("txt", StringComparison.OrdinalIgnoreCase) < 0)
                {
                    LogUtilities.LogMethodCheckPoint(String.Format("Deleting file:{0}", fi.FullName));
                    fi.Delete();
                }
            }

            foreach (DirectoryInfo di in i.GetDirectories("Priberex.Merced.Core.*"))
            {
                LogUtilities.LogMethodCheckPoint(String.Format("Deleting directory:{0}", di.FullName));
                // Matching directories are removed together with their contents.
                di.Delete(true);
            }
        }
    }
}
