using System;

namespace Priberex.Merced.Utilities
{
    /// <summary>
    /// Tells whether the system and this process are 64-bit, to choose among helper hosts.
    /// </summary>
    public static class OsBitnessUtilities
    {
        public static bool Is64BitOperatingSystem()
        {
            return Environment.Is64BitOperatingSystem;
        }

        public static bool Is64BitProcess()
        {
            return Environment.Is64BitProcess;
        }
    }
}
