/*
 * Holds the settings of a SQLite-backed store and derives the database file path from them. The
 * path is DatabaseLocation, then a directory named index with an optional suffix, then a file
 * named from data, DatabaseVersion and the .db3 extension. When IsAutoSuffix is set, the suffix
 * comes from the first index directory already found on disk. Otherwise it is a hex MD5 hash of
 * DatabaseSuffix, or no suffix at all when that is empty.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Priberex.Merced.Utilities;
using Priberex.Security;

namespace Priberex.Merced.Core.Store.SqLite
{
    public sealed class SqLiteCoreStoreSettings
    {
        //
        // private constants
        //
        private const string DatabaseDirectoryNameBase = "index";
        private const string DatabaseFileNameBase = "data";

        //
        // public constants
        //
        public static readonly string DatabaseVersion = "0.5";

        //
        // private variables
        //
        private string _databaseLocation;

        //
        // public properties
        //
        public string DatabaseFileName
        {
            get
            {
                var sb = new StringBuilder(DatabaseDirectoryNameBase);

                // Auto suffix reuses an existing directory: index.abc gives the suffix abc, and a
                // bare index gives an empty suffix, so no dot is added; with no match, plain index
                // is used.
                if (IsAutoSuffix)
                {
                    // Retrieve the first directory that matches index.
                    string suffix = FindDatabaseSuffixes().FirstOrDefault();
                    if (!String.IsNullOrEmpty(suffix))
                    {
                        sb.Append('.');
                        sb.Append(suffix);
                    }
                }
                else if (!String.IsNullOrEmpty(DatabaseSuffix))
                {
                    sb.Append('.');
                    using (var md5 = new MD5Algorithm())
                    {
                        byte[] sourceBytes = Encoding.UTF8.GetBytes(DatabaseSuffix);
                        byte[] hashBytes = md5.ComputeHash(sourceBytes, 0, sourceBytes.Length);

                        // Each hash byte becomes two lowercase hex digits, high nibble first.
                        for (var i = 0; i < hashBytes.Length; ++i)
                        {
                            sb.Append((char) ToHex((hashBytes[i] >> 4)));
                            sb.Append((char) ToHex((hashBytes[i] & 0xf)));
                        }
                    }
                }

                sb.Append(Path.DirectorySeparatorChar);
                sb.Append(DatabaseFileNameBase);
                sb.Append('.');
                sb.Append(DatabaseVersion);
                sb.Append(".db3");

                // With no suffix, this yields DatabaseLocation combined with index, the platform
                // separator and data.0.5.db3.
                return Path.Combine(DatabaseLocation, sb.ToString());
            }
        }

        //
        // properties
        //
        public IStoreHost Host { get; set; }

        public StoreConsistency Consistency { get; set; }

        public StoreStartupHandler StartupHandler { get; set; }

        public bool IsDatabaseFolderCleanUpEnabled { get; set; }

        public bool IsRecreatingDatabase { get; set; }

        public bool IsTemporaryDatabase { get; set; }

        public bool IsAutoSuffix { get; set; }

        public string DatabaseSuffix { get; set; }

        public string DatabaseLocation
        {
            get
            {
                // An explicit location wins; otherwise temporary databases go under the system
                // temp path and others under FileUtilities.GetLocalDirectoryPath.
                if (!string.IsNullOrEmpty(_databaseLocation))
                {
                    return _databaseLocation;
                }
                if (IsTemporaryDatabase)
                {
                    return Path.GetTempPath();
                }

                return FileUtilities.GetLocalDirectoryPath();
            }
            set
            {
                _databaseLocation = value;
            }
        }
        
        //
        // private methods
        //
        private IEnumerable<string> FindDatabaseSuffixes()
        {
            // Lazily yields a suffix for each directory under DatabaseLocation whose name starts
            // with index, compared case-insensitively, in the order Directory.GetDirectories
            // returns them; a missing location yields nothing.
            if (!Directory.Exists(DatabaseLocation))
            {
                yield break;
            }
            foreach (string directory in Directory.GetDirectories(DatabaseLocation))
            {
                string databaseDirectoryName = Path.GetFileName(directory);
                if (databaseDirectoryName.Equals(DatabaseDirectoryNameBase, StringComparison.InvariantCultureIgnoreCase))
                {
                    yield return String.Empty;
                }
                else if (databaseDirectoryName.StartsWith(DatabaseDirectoryNameBase, StringComparison.InvariantCultureIgnoreCase) && databaseDirectoryName.Length > DatabaseDirectoryNameBase.Length)
                {
                    // Skips the one character after index, so index.abc yields abc.
                    yield return databaseDirectoryName.Substring(DatabaseDirectoryNameBase.Length + 1);
                }
            }
        }

        private static int ToHex(int b)
        {
            // Maps 0–9 to '0'–'9' and 10–15 to 'a'–'f'; 'W' is 87, so 10 + 87 = 97, which is 'a'.
            return b < 10 ? b + '0' : b + 'W';
        }
    }
}
