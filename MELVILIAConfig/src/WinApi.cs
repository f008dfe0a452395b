using System;

namespace MELVILIA.Common
{
    public static class WinApi
    {
        /// <summary>
        /// True on Windows versions older than Windows 7 (NT 6.1), which the program no longer
        /// supports; other platforms are not deprecated.
        /// </summary>
        public static bool IsOSDeprecated()
        {
            OperatingSystem os = Environment.OSVersion;
            return os.Platform == PlatformID.Win32NT && os.Version < new Version(6, 1);
        }
    }
}
