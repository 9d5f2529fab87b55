/*
 * Collects diagnostic facts about the machine, the process and the add-in's indexer, and returns
 * them as ordered name/value pairs or as copy-paste text. Startup facts are gathered once by
 * AddSystemStatistics and AddOutlookStatistics into a shared property list. Each dump copies that
 * list and then appends freshly measured values in a fixed order: versions and session ids,
 * indexer counts, running time, then memory, disk, process and GUI figures. The
 * includeSensitiveInfo flag drops the assembly location and the local directory listing. The
 * public dump methods swallow every exception, so a failure yields empty text or a null
 * collection.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Reflection;
using System.Linq;
using System.IO;
using System.Globalization;
using System.Management;
using System.Security;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using Microsoft.VisualBasic.Devices;
using Priberex.Merced.Outlook.Core;
using Priberex.Merced.Outlook.Logging.ErrorLog;
using Priberex.Merced.Utilities;


namespace Priberex.Merced.Outlook.Utilities
{
    /// <summary>
    /// Capture various dynamic stats and info about the environment
    /// </summary>
    public static class StatisticsManager
    {
        #region bitness
        /// <summary>
        /// Labels returned by the Windows and Outlook bitness probes and stored as the "OS Bitness"
        /// and "Outlook Bitness" values.
        /// </summary>
        private static string BITNESS_64 = "64-bit";
        private static string BITNESS_32 = "32-bit";
        #endregion

        /// <summary>
        /// Startup properties shared by every dump. AddProperty only appends, so repeated keys are
        /// kept in insertion order, and each dump copies the list rather than draining it.
        /// </summary>
        private static List<KeyValuePair<string, object>> __properties = new List<KeyValuePair<string, object>>();
        /// <summary>
        /// Set when the type's static fields are initialized; DumpRunningTime measures from this
        /// moment rather than from process start.
        /// </summary>
        private static readonly DateTime __initializationTime = DateTime.Now;
        /// <summary>
        /// Renders one pair as a text line, for example "Processor Count: 8".
        /// </summary>
        private const string StatisticEntryFormat = "{0}: {1}";

        /// <summary>
        /// Performance counters are created lazily by CpuCounter and MemoryCounter and kept for
        /// later reads. They stay null while creation fails, so each later access tries again.
        /// </summary>
        private static System.Diagnostics.PerformanceCounter _cpuCounter = null;
        private static System.Diagnostics.PerformanceCounter _memoryCounter = null;

        /// <summary>
        /// Win32 call that counts GUI handles held by a process; flag 0 selects GDI objects and 1
        /// selects USER objects.
        /// </summary>
        [DllImport("User32", EntryPoint = "GetGuiResources")]
        public static extern int GetGuiResources(IntPtr hProcess,
           int uiFlags);

        public static void AddProperty(string property, object value)
        {
            // Appends without checking for an existing key, so calling AddSystemStatistics twice
            // stores every startup property twice.
            __properties.Add(new KeyValuePair<string, object>(property, value));
        }

        public static object GetSingleProperty(string property)
        {
            object returnValue = null;

            // The key match ignores case. When nothing matches, FirstOrDefault gives a default
            // pair whose Value is null, so a missing property returns null. With duplicate keys,
            // the earliest entry wins.
            var singleProperty = __properties.FirstOrDefault(name => string.Compare(name.Key, property, true) == 0);
            returnValue = singleProperty.Value;
            return returnValue;
        }

        /// <summary>
        /// Gather and collate information into a copy/paste-able form
        /// </summary>
        /// <returns></returns>
        public static string DumpStatisticsToString()
        {
            var copyString = string.Empty;
            var statisticsBuilder = new StringBuilder();

            try
            {
                // Always asks for sensitive data, so the text includes the assembly location and
                // the local file listing.
                var pairs = DumpStatisticsInternal(true);
                pairs.ForEach(p =>
                {
                    // Values are objects formatted through string.Format, so each is written with
                    // its own ToString, such as a CultureInfo shown by its culture name.
                    statisticsBuilder.AppendLine(string.Format(StatisticEntryFormat, p.Key, p.Value));
                });
            }
            catch (Exception)
            {
                // From some bizarre reason we have encountered frequent timeouts when we attempt to collect statistics.
                // should be safe to ignore.
            }

            // If DumpStatisticsInternal throws, nothing has been appended and the result is an
            // empty string.
            return statisticsBuilder.ToString();
        }

        public static IEnumerable<KeyValuePair<string, object>> DumpStatisticsToCollection(bool includeSensitiveInfo)
        {
            // Stays null when collection throws, so callers must handle a null result as well as
            // an empty one.
            IEnumerable<KeyValuePair<string, object>> pairs = null;
            try
            {
                pairs = DumpStatisticsInternal(includeSensitiveInfo);
            }
            catch (Exception)
            {
                // From some bizarre reason we have encountered frequent timeouts when we attempt to collect statistics.
                // should be safe to ignore.
            }
            
            return pairs;
        }

        /// <summary>
        /// Builds the full list in a fixed order: stored properties first, then version info,
        /// indexer counts, running time and live system figures. An exception from any step, such
        /// as a failed disk query, leaves this method and is swallowed by the public callers.
        /// </summary>
        private static List<KeyValuePair<string, object>> DumpStatisticsInternal(bool includeSensitiveInfo)
        {
            var pairs = new List<KeyValuePair<string, object>>();
            if (includeSensitiveInfo)
            {
                pairs.AddRange(__properties);
            }
            else
            {
                // Only the "Executing Assembly Location" entry is filtered out here, matched
                // case-insensitively; the local directory listing is removed separately inside
                // DumpLocalDirectoryFileInfo.
                pairs.AddRange(__properties.Where(name => string.Compare(name.Key, "Executing Assembly Location", true) != 0));
            }

            DumpVersionInfo(pairs, includeSensitiveInfo);
            DumpIndexStatistics(pairs, includeSensitiveInfo);
            DumpRunningTime(pairs, includeSensitiveInfo);
            DumpDynamicSystemInfo(pairs, includeSensitiveInfo);
           

            return pairs;
        }

        private static ApplicationContext Context
        {
            // Read afresh on each access, so a context created or cleared after startup is picked
            // up by the next dump.
            get { return MercedAddIn.Context; }
        }

        private static void DumpIndexStatistics(List<KeyValuePair<string, object>> list, bool includeSensitiveInfo)
        {
            // Each group of indexer values is added only when its component exists, so the number
            // of Indexer entries varies with how far the add-in has started.
            if (Context != null)
            {
                if (Context.ProgressMonitor != null)
                    AddPair(list, "Indexer.IsPaused", MercedAddIn.Context.ProgressMonitor.IsPaused);

                if (Context.OutlookItemSynchronizer != null)
                {
                    AddPair(list, "Indexer.IsAnalyzing", MercedAddIn.Context.OutlookItemSynchronizer.IsCrawling);
                    AddPair(list, "Indexer.TotalItemCount", MercedAddIn.Context.OutlookItemSynchronizer.TotalItemCount);
                    AddPair(list, "Indexer.TotalFolderCount", MercedAddIn.Context.OutlookItemSynchronizer.TotalFolderCount);
                }

                if (Context.ProgressMonitor != null)
                {
                    AddPair(list, "Indexer.RecentlyIndexedCount", MercedAddIn.Context.ProgressMonitor.IndexedItemsCount);
                    AddPair(list, "Indexer.TotalIndexedCount", MercedAddIn.Context.ProgressMonitor.TotalIndexedItemsCount);
                    AddPair(list, "Indexer.QueuedForIndexingCount", MercedAddIn.Context.ProgressMonitor.ItemsToIndexCount);
                }

                if (Context.IndexerMonitor != null)
                    AddPair(list, "Indexer.IndexingNowCount", MercedAddIn.Context.IndexerMonitor.ItemCount);
            }
        }

        private static void DumpRunningTime(List<KeyValuePair<string, object>> list, bool includeSensitiveInfo)
        {
            // For example, with initialization at 10:00 and a dump at 11:30, the span is 1 hour 30
            // minutes, shown through the Medium format of ToFormattedString.
            var runningTime = DateTime.Now.Subtract(__initializationTime);
            AddPair(list, "Running Time", runningTime.ToFormattedString(TimeSpanExtensions.TimeSpanFormat.Medium));
        }

        private static void DumpDiskInfo(List<KeyValuePair<string, object>> list, 
                                         string driveLetter,
                                         bool includeSensitiveInfo)
        {
            // WMI path for one logical disk; for driveLetter "C", it builds
            // win32_logicaldisk.deviceid='C:'.
            ManagementObject localDisk = new ManagementObject(
               string.Format("win32_logicaldisk.deviceid='{0}:'", driveLetter));
            if (localDisk != null)
            {
                // Get fetches the disk's properties. Size and FreeSpace are read as text and
                // parsed to long before being formatted as sizes. A missing drive or an empty
                // property throws, and that ends the whole dump.
                localDisk.Get();
                AddPair(list, string.Format("Logical Disk Size ({0}:)", driveLetter), FileUtilities.SizeToString(long.Parse(localDisk["Size"].ToString())));
                AddPair(list, string.Format("Logical Disk FreeSpace ({0}:)", driveLetter), FileUtilities.SizeToString(long.Parse(localDisk["FreeSpace"].ToString())));
            }
        }

        private static void DumpLocalDirectoryFileInfo(List<KeyValuePair<string, object>> list, bool includeSensitiveInfo)
        {
            // The path and every file name are treated as sensitive, so nothing from this method
            // appears when the flag is false.
            if (includeSensitiveInfo)
            {
                // Added before the listing is attempted, so the path is still reported when
                // reading the directory fails.
                AddPair(list, "Local directory path", FileUtilities.GetLocalDirectoryPath());
                try
                {
                    var localDirectory = new DirectoryInfo(FileUtilities.GetLocalDirectoryPath());
                    // Lists every file at the top level of the directory, with its size and its
                    // creation and last-write times.
                    var files = localDirectory.GetFiles();
                    foreach(var file in files) {
                        AddPair(list, string.Format("File '{0}'", file.Name), string.Format("Size:{0}\tCreated Date:{1}\tLast Mod. Date:{2}", FileUtilities.SizeToString(file.Length), file.CreationTime, file.LastWriteTime));
                    }

                    var subdirectories = localDirectory.GetDirectories();
                    foreach (var subdirectory in subdirectories)
                    {
                        var subdirFiles = subdirectory.GetFiles();
                        // Only one level of subdirectories is examined, and only its ten largest
                        // files by length are reported. A subdirectory with fewer files reports
                        // all of them.
                        var topFiles = subdirFiles.OrderByDescending(subdirFile => subdirFile.Length);
                        foreach (var file in topFiles.Take(10))
                        {
                            AddPair(list, string.Format("File '\\{0}\\{1}'", subdirectory.Name, file.Name), string.Format("Size:{0}\tCreated Date:{1}\tLast Mod. Date:{2}", FileUtilities.SizeToString(file.Length), file.CreationTime, file.LastWriteTime)); 
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any failure while listing is recorded as a pair instead of being thrown, and
                    // pairs already added stay in the list.
                    AddPair(list, "Error getting file list", ex.Message);
                }
            }

        }

        private static void DumpDynamicSystemInfo(List<KeyValuePair<string, object>> list, bool includeSensitiveInfo)
        {

            AddPair(list, "Working Set", FileUtilities.SizeToString(Environment.WorkingSet));
            DumpLocalDirectoryFileInfo(list, includeSensitiveInfo);
            // The local directory's drive is always reported. C is added as well when the drive
            // differs; the upper-case comparison makes a drive letter of "c" count as C. For
            // example, a local directory on D yields entries for D and then C, while one on C
            // yields only C.
            DumpDiskInfo(list, FileUtilities.GetLocalDirectoryDriveLetter(), includeSensitiveInfo);
            
            if (FileUtilities.GetLocalDirectoryDriveLetter().ToUpper() != "C")
            {
                DumpDiskInfo(list, "C", includeSensitiveInfo);
            }


            // Machine-wide physical and virtual memory totals and free amounts, each formatted as
            // a size.
            var computerInfo = new ComputerInfo();
            AddPair(list, "Total Physical Memory", FileUtilities.SizeToString(computerInfo.TotalPhysicalMemory));
            AddPair(list, "Available Physical Memory", FileUtilities.SizeToString(computerInfo.AvailablePhysicalMemory));
            AddPair(list, "Total Virtual Memory", FileUtilities.SizeToString(computerInfo.TotalVirtualMemory));
            AddPair(list, "Available Virtual Memory", FileUtilities.SizeToString(computerInfo.AvailableVirtualMemory));

            var p = System.Diagnostics.Process.GetCurrentProcess();
            AddPair(list, "Process: Virtual Memory Size", FileUtilities.SizeToString(p.VirtualMemorySize64));
            AddPair(list, "Process: Working Set", FileUtilities.SizeToString(p.WorkingSet64));
            AddPair(list, "Process: Max Working Set", FileUtilities.SizeToString(p.MaxWorkingSet.ToInt64()));
            AddPair(list, "Process: Min Working Set", FileUtilities.SizeToString(p.MinWorkingSet.ToInt64()));
            AddPair(list, "Process: NonpagedSystemMemorySize", FileUtilities.SizeToString(p.NonpagedSystemMemorySize64));
            AddPair(list, "Process: PagedMemorySize", FileUtilities.SizeToString(p.PagedMemorySize64));
            AddPair(list, "Process: PagedSystemMemorySize", FileUtilities.SizeToString(p.PagedSystemMemorySize64));
            AddPair(list, "Process: PeakPagedMemorySize", FileUtilities.SizeToString(p.PeakPagedMemorySize64));
            AddPair(list, "Process: PeakVirtualMemorySize", FileUtilities.SizeToString(p.PeakVirtualMemorySize64));
            AddPair(list, "Process: PeakWorkingSet", FileUtilities.SizeToString(p.PeakWorkingSet64));
            AddPair(list, "Process: PrivateMemorySize", FileUtilities.SizeToString(p.PrivateMemorySize64));

            // Both readers return 0 when their counter is unavailable, so 0% or 0 MBytes can also
            // mean no reading.
            AddPair(list, "CPU: % Processor time", string.Concat(CpuPercent, "%"));
            AddPair(list, "Memory: Available MBytes", string.Concat(MemoryAvailable, " MBytes"));

            var totalProcessesHandles = 0;
            var totalProcessThreads = 0;
            // Walks every process on the machine and sums its handles and threads into int totals.
            foreach (var runningProcess in System.Diagnostics.Process.GetProcesses())
            {
                totalProcessesHandles += runningProcess.HandleCount;
                totalProcessThreads += runningProcess.Threads.Count;
            }
            AddPair(list, "Processes: Total Handle Count", totalProcessesHandles);
            AddPair(list, "Processes: Total Thread Count", totalProcessThreads);

            // These "Outlook Process" figures come from the current process, the same one reported
            // above under "Process:".
            var outlookProcess = System.Diagnostics.Process.GetCurrentProcess();
            AddPair(list, "Outlook Process: Handle Count", outlookProcess.HandleCount);
            AddPair(list, "Outlook Process: Threads Count", outlookProcess.Threads.Count);
            AddPair(list, "Outlook Process: GDI objects", GetGuiResourcesGDICount());
            AddPair(list, "Outlook Process: USER objects", GetGuiResourcesUserCount());
            AddPair(list, "Outlook Process: NonpagedSystemMemorySize", FileUtilities.SizeToString(outlookProcess.NonpagedSystemMemorySize64));
            AddPair(list, "Outlook Process: PagedMemorySize", FileUtilities.SizeToString(outlookProcess.PagedMemorySize64));
            AddPair(list, "Outlook Process: VirtualMemorySize", FileUtilities.SizeToString(outlookProcess.VirtualMemorySize64));
            AddPair(list, "Outlook Process: WorkingSet", FileUtilities.SizeToString(outlookProcess.WorkingSet64));

            // Display scaling factors from StyleManager, stored as their raw values.
            AddPair(list, "Style Settings: HorizontalScalingFactor", StyleManager.HorizontalScalingFactor);
            AddPair(list, "Style Settings: VerticalScalingFactor", StyleManager.VerticalScalingFactor);
        }

        private static void DumpVersionInfo(List<KeyValuePair<string, object>> list, bool includeSensitiveInfo)
        {
            // An empty string is reported when the Internet Explorer registry value is missing.
            AddPair(list, "Internet Explorer version", GetIEVersion());
            AddPair(list, "Client Id", ClientIdUtilities.ClientId);
            // The usage session id appears only once the usage log manager exists. The client id
            // and the error session id are always added.
            if (Context != null && Context.UsageLogManager != null)
            {
               AddPair(list, "Usage session Id", Context.UsageLogManager.SessionId);
            }
            AddPair(list, "Error session Id", ErrorLogUtilities.SessionId);
        }

        /// <summary>
        /// Declared as an extension method, though it is called in static form. It appends without
        /// checking for duplicate names.
        /// </summary>
        private static void AddPair(this List<KeyValuePair<string, object>> list, string name, object value)
        {
            list.Add(new KeyValuePair<string, object>(name, value));
        }

        private static System.Diagnostics.PerformanceCounter CpuCounter
        {
            get
            {
                if (_cpuCounter == null)
                {
                    try
                    {
                        // The counter is created only when both the category and the counter
                        // exist. Otherwise it stays null and the check is repeated on the next
                        // access.
                        if (System.Diagnostics.PerformanceCounterCategory.Exists("Processor") &&
                            System.Diagnostics.PerformanceCounterCategory.CounterExists("% Processor Time", "Processor"))
                        {
                            _cpuCounter = new System.Diagnostics.PerformanceCounter("Processor", "% Processor Time", "_Total");
                        }
                    }
                    catch
                    {
                        // Creation failures are only traced, and the property returns null.
                        TraceEx.WriteLine("_Total instance does not exist!");
                    }

                }
                return _cpuCounter;
            }
        }        

        private static System.Diagnostics.PerformanceCounter MemoryCounter
        {
            get
            {
                if (_memoryCounter == null)
                {
                    try
                    {
                        // Unlike the CPU counter, no existence check is made here; a failed
                        // creation is caught and tried again on the next access.
                        _memoryCounter = new System.Diagnostics.PerformanceCounter("Memory", "Available MBytes");
                    }
                    catch
                    {
                        TraceEx.WriteLine("Memory Available MBytes instance does not exist!");
                    }
                }

                return _memoryCounter;
            }
        }        

        private static float MemoryAvailable
        {
            get
            {
                float memMBAvail = 0f;
                if (MemoryCounter != null)
                {
                    // Returns the current Available MBytes value from the kept counter.
                    memMBAvail = MemoryCounter.NextValue();
                }
                return memMBAvail;
            }
        }

        /// <summary>
        /// Reads the kept counter once, giving the average load since the previous read. If the
        /// counter is missing or the read is 0, the result is 0.
        /// </summary>
        private static float CpuPercent {
            get {
                float cpuPercent = 0f;
                float sum = 0f;
                int num = 0;
                if (CpuCounter != null)
                {
                    // The counter is kept between calls, so one read gives the average load since
                    // the previous read without blocking the caller; the very first read is 0.
                    float nextValue = CpuCounter.NextValue();
                    if (nextValue > 0)
                    {
                        sum += nextValue;
                        num++;
                    }

                }
                // At most one read is counted, so the result is that read itself. For example, a
                // read of 12.5 gives 12.5 / 1 = 12.5, while a read of 0 leaves num at 0 and
                // returns 0.
                if (num > 0)
                {
                    cpuPercent = sum / num;
                }
                return cpuPercent;
            }
        }

        public static int GetGuiResourcesGDICount()
        {
            System.Diagnostics.Process p = System.Diagnostics.Process.GetCurrentProcess();

            // Uses the current process handle with flag 0 to count GDI objects.
            return GetGuiResources(p.Handle, 0);
        }

        public static int GetGuiResourcesUserCount()
        {
            System.Diagnostics.Process p = System.Diagnostics.Process.GetCurrentProcess();

            // Same call with flag 1, counting USER objects.
            return GetGuiResources(p.Handle, 1);
        }

        private static string GetIEVersion()
        {
            String keyName = @"SOFTWARE\Microsoft\Internet Explorer";
            // Reads the Version value under HKEY_LOCAL_MACHINE. A missing key or value gives an
            // empty string.
            RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(keyName);
            
            string version = string.Empty;

            if (registryKey != null && registryKey.GetValue("Version") != null)
            {
                version = registryKey.GetValue("Version").ToString();
            }

            return version;
        }

        private static string GetWindowsBitness()
        {
            // The presence of the Wow6432Node key is taken to mean 64-bit Windows. Any case where
            // the key cannot be opened reports 32-bit.
            String keyName = @"SOFTWARE\Wow6432Node";
            RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(keyName);

            string bitness = string.Empty;
            if (registryKey != null)
            {
                bitness = BITNESS_64;
            }
            else
            {
                bitness = BITNESS_32;
            }
            return bitness; 
        }

        private static string GetOutlookBitness()
        {
            // Looks only at the Office 14.0 Outlook key under Wow6432Node. If that key or its
            // Bitness value is missing, the result is an empty string rather than either bitness
            // label.
            String keyName = @"SOFTWARE\Wow6432Node\Microsoft\Office\14.0\Outlook\";
            RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(keyName);

            string bitness = string.Empty;
            string result = string.Empty;
            
            if (registryKey != null && registryKey.GetValue("Bitness") != null)
            {
                bitness = registryKey.GetValue("Bitness").ToString();
                // Only the exact value "x64" maps to 64-bit; any other stored value reports
                // 32-bit.
                if (bitness == "x64")
                {
                    result = BITNESS_64; 
                }
                else
                {
                    result = BITNESS_32;
                }
            }
            return result; 
        }

        private static void AddOfficeInfo()
        {
            // Stored as startup properties, so these versions are measured once rather than on
            // every dump.
            AddProperty("MS Word Version", GetOfficeApplicationVersion("Word", "Winword.exe"));
            AddProperty("MS PowerPoint Version", GetOfficeApplicationVersion("Power Point", "powerpnt.exe"));            
        }

        private static string GetOfficeApplicationVersion(string applicationName, string fileName)
        {
            var version = "Unknown";

            var path = GetApplicationPathFromRegistry(fileName);
            // A missing App Paths entry leaves the result as "Unknown".
            if (!String.IsNullOrEmpty(path))
            {
                string versionString = string.Empty;
                // The install path is matched by case-sensitive substring against the OfficeN
                // folder names. For example, a path containing "Office12" with applicationName
                // "Word" gives "Microsoft Word 2007 (12.0)". A path matching none of these folders
                // also stays "Unknown".
                if (path.IndexOf("Office7") >= 0)
                    versionString = "95 (7.0)";
                else if (path.IndexOf("Office8") >= 0)
                    versionString = "97 (8.0)";
                else if (path.IndexOf("Office9") >= 0)
                    versionString = "2000 (9.0)";
                else if (path.IndexOf("Office10") >= 0)
                    versionString = "XP/2002 (10.0)";
                else if (path.IndexOf("Office11") >= 0)
                    versionString = "2003 (11.0)";
                else if (path.IndexOf("Office12") >= 0)
                    versionString = "2007 (12.0)";
                else if (path.IndexOf("Office14") >= 0)
                    versionString = "2010 (14.0)";

                if (!string.IsNullOrEmpty(versionString))
                {
                    version = string.Format("Microsoft {0} {1}", applicationName, versionString);
                }
            }

            return version;
        }

        private static string GetApplicationPathFromRegistry(string applicationName)
        {
            // Looks up the executable's App Paths key and returns its Path value, or an empty
            // string when the key or value is missing.
            string keyName = @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\" + applicationName;
            RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(keyName);

            string path = string.Empty;

            if (registryKey != null && registryKey.GetValue("Path") != null)
            {
                path = registryKey.GetValue("Path").ToString();
            }

            return path;
        }

        /// <summary>
        /// Appends the startup properties in this order. It should run before a dump if those
        /// values are to appear in it, and each extra call appends another full set.
        /// </summary>
        public static void AddSystemStatistics()
        {
            AddSystemInfo();
            AddAssemblyInfo();
            AddComputerInfo();
            AddOfficeInfo();
            AddCultureInfo();
        }

        private static void AddSystemInfo()
        {
            // Values are stored as objects, such as a Size or a Version, and are turned into text
            // only when a dump formats them.
            AddProperty("Primary Monitor Size", System.Windows.Forms.SystemInformation.PrimaryMonitorSize);
            AddProperty("Monitor Count", System.Windows.Forms.SystemInformation.MonitorCount);
            AddProperty("Processor Count", System.Environment.ProcessorCount);
            AddProperty("CLR Version", System.Environment.Version);
        }

        private static void AddAssemblyInfo()
        {
            Assembly executingAssembly = Assembly.GetExecutingAssembly();

            AddProperty("Executing Assembly", executingAssembly.FullName);

            // This is the entry that DumpStatisticsInternal filters out when sensitive info is
            // excluded.
            AddProperty("Executing Assembly Location", executingAssembly.Location);

            string assemblyCreationDateTime = string.Empty;
            // The creation time is added only when the file could be read; otherwise no entry is
            // stored for it.
            if (TryGetDateTimeStringForFile(executingAssembly.Location, out assemblyCreationDateTime))
            {
                AddProperty("Executing Assembly Creation DateTime", assemblyCreationDateTime);
            }
        }

        private static bool TryGetDateTimeStringForFile(string path, out string createtionDateTime)
        {
            bool result = false;
            // Set first so the out value is empty on every failure path.
            createtionDateTime = string.Empty;

            try
            {
                // A null or empty path returns false without touching the file system.
                if (!String.IsNullOrEmpty(path))
                {
                    FileInfo fileInfo = new FileInfo(path);
                    // Only the listed exception types are caught and turn into false; any other
                    // exception reaches the caller.
                    createtionDateTime = fileInfo.CreationTime.ToShortDateTimeString();
                    result = true;
                }
            }
            catch (SecurityException)
            {
            }
            catch (ArgumentException)
            {
            }

            catch (UnauthorizedAccessException)
            {
            }

            catch (PathTooLongException)
            {
            }

            catch (NotSupportedException)
            {
            }

            return result;
        }

        private static void AddComputerInfo()
        {
            ComputerInfo computerInfo = new ComputerInfo();
            AddProperty("OS Full Name", computerInfo.OSFullName);
            AddProperty("OS Platform", computerInfo.OSPlatform);
            AddProperty("OS Version", computerInfo.OSVersion);
            // Bitness comes from the registry probe, not from ComputerInfo.
            AddProperty("OS Bitness", GetWindowsBitness());
        }

        private static void AddCultureInfo()
        {
            // Stores the current thread's culture, its UI culture and the installed UI culture as
            // taken when this runs; later culture changes are not reflected.
            AddProperty("CurrentCulture", CultureInfo.CurrentCulture);
            AddProperty("CurrentUICulture", CultureInfo.CurrentUICulture);
            AddProperty("InstalledUICulture", CultureInfo.InstalledUICulture);
        }

        public static void AddOutlookStatistics(Microsoft.Office.Interop.Outlook._Application application)
        {
            // With no application object, neither the Outlook version nor its bitness is recorded.
            if (application != null)
            {
                AddProperty("OutlookVersion", application.Version);
                AddProperty("Outlook Bitness", GetOutlookBitness());
            }
        }
    }
}
