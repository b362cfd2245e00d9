using System;
using System.IO;

namespace VeldaRix.Utils
{
    /// <summary>
    /// Facts about the system the program runs on.
    /// </summary>
    static class Platform
    {
        /// <summary>
        /// The folder of the native system tools (bcdboot, bcdedit, diskpart, DISM) as this process
        /// sees it. A 32-bit process on 64-bit Windows is redirected from System32 to SysWOW64,
        /// which has no such tools or only 32-bit ones, so it goes through Sysnative.
        /// </summary>
        public static string GetSysFolderPath()
        {
            string folder = Environment.Is64BitOperatingSystem && !Environment.Is64BitProcess ? "Sysnative" : "System32";
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Windows), folder);
        }
    }
}
