/*
 * Loads the Outlook add-in assembly when the type initializes. It tries three folders in order:
 * the folder recorded as the current version in the user settings registry key, then the recorded
 * previous-version folder, then the folder of the executing assembly. When a fallback folder
 * works, it is written back as the current version and the previous-version entry is cleared, so
 * the next start goes straight there. If all three fail, a message box is shown and MercedAssembly
 * stays null.
 */
using System;
using System.IO;
using System.Reflection;
using Microsoft.Win32;
using Priberex.Merced.Utilities;
using System.Windows.Forms;

namespace Priberex.Merced.CommonShell
{
    public class VersionLocator
    {
        const string MercedAssemblyName = "Priberex.Merced.Outlook.dll";
        public const string CurrentVersionKeyName = "Application.CurrentVersion.Path";
        public const string PreviousVersionKeyName = "Application.PreviousVersion.Path";


        public static Assembly MercedAssembly
        {
            get;
            private set;
        }

        public static RegistryKey ApplicationVersionKey
        {
            get
            {
                return RegistryUtilities.CurrentUserSettingsKey;
            }
        }


        /// <summary>
        /// The static constructor runs once, before the first use of any static member, so the
        /// first read of MercedAssembly triggers the whole fallback chain.
        /// </summary>
        static VersionLocator()
        {
            string mercedAssemblyPath = Path.Combine(GetCurrentVersionPath(), MercedAssemblyName);
            try
            {
                LoadAssembly(mercedAssemblyPath);
            }
            catch
            {
                try
                {
                    // If no previous path is stored, the value is null, Path.Combine throws, and
                    // control drops to the executing-directory attempt.
                    mercedAssemblyPath = Path.Combine(GetPreviousVersionPath(), MercedAssemblyName);
                    LoadAssembly(mercedAssemblyPath);
                    // The previous path is read again here before the next line clears it;
                    // swapping these two calls would store an empty current path.
                    SetCurrentVersionPath(GetPreviousVersionPath());
                    SetPreviousVersionPath(string.Empty);
                }
                catch
                {
                    try
                    {
                        string executingDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                        mercedAssemblyPath = Path.Combine(executingDirectory, MercedAssemblyName);
                        LoadAssembly(mercedAssemblyPath);
                        SetCurrentVersionPath(executingDirectory);
                        SetPreviousVersionPath(string.Empty);
                    }
                    catch
                    {
                        MessageBox.Show("Prilator could not initialize. Please reinstall software.", "Prilator", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                }
            }
        }

        private static void LoadAssembly(string assemblyPath)
        {
            try
            {
                MercedAssembly = Assembly.LoadFrom(assemblyPath);
            }
            catch
            {
                // Rethrowing lets the caller's nested catch blocks move on to the next candidate
                // folder.
                throw;
            }
        }

        private static void SetCurrentVersionPath(string assemblyPath)
        {
            ApplicationVersionKey.SetValue(CurrentVersionKeyName, assemblyPath);
        }


        private static void SetPreviousVersionPath(string assemblyPath)
        {
            ApplicationVersionKey.SetValue(PreviousVersionKeyName, assemblyPath);
        }



        public static string GetApplicationVersionRootPath()
        {
            // With LocalApplicationData at C:\Users\x\AppData\Local, this gives
            // C:\Users\x\AppData\Local\Prilator\Updates.
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"Prilator\Updates");
        }

        public static string GetCurrentVersionPath()
        {

            string currentVersionPath = ApplicationVersionKey.GetValue(CurrentVersionKeyName) as string;
            // A missing, empty or non-string value falls back to the executing assembly's folder,
            // which is saved so that later reads return it.
            if (string.IsNullOrEmpty(currentVersionPath))
            {
                currentVersionPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                ApplicationVersionKey.SetValue(CurrentVersionKeyName, currentVersionPath);
            }
            return currentVersionPath;
        }



        public static string GetPreviousVersionPath()
        {
            string previousVersionPath = ApplicationVersionKey.GetValue(PreviousVersionKeyName) as string;
            // Returns null when the value is absent or is not a string.
            return previousVersionPath;
        }
    }
}
