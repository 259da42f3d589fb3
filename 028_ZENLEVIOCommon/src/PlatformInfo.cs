using System;

namespace ZENLEVIO.Common
{
    /// <summary>
    /// Bitness of the operating system and of the running process.
    /// </summary>
    public static class PlatformInfo
    {
        public static bool Is64BitOperatingSystem
        {
            get { return Environment.Is64BitOperatingSystem; }
        }

        /// <summary>
        /// True for a 32-bit process running on a 64-bit system.
        /// </summary>
        public static bool IsWow64_32bitProcess()
        {
            return Environment.Is64BitOperatingSystem && !Environment.Is64BitProcess;
        }
    }
}
