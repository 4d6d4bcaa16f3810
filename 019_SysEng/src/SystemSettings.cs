/*
 * Reads the OS version, wallpaper, screen saver and AutoPlay state from the registry; each getter
 * returns false without touching its ref argument when the value is missing. ReadValue is the
 * shared helper, also used by IESettings: it opens a key read-only and returns null when the key
 * or the value is missing.
 */
using System;
using Microsoft.Win32;
using LogMgr;
using CommLib;

namespace SysEng
{
    /// <summary>
    /// Reads this machine's OS version and desktop settings (wallpaper, screen saver, AutoPlay) from the registry.
    /// </summary>
    public static class SystemSettings
    {
        private const string _RegPath_CurrentVersion = @"SOFTWARE\Microsoft\Windows NT\CurrentVersion";
        private const string _RegPath_Desktop = @"Control Panel\Desktop";
        private const string _RegPath_AutoplayHandlers = @"Software\Microsoft\Windows\CurrentVersion\Explorer\AutoplayHandlers";
        private const string _RegPath_ExplorerPolicies = @"Software\Microsoft\Windows\CurrentVersion\Policies\Explorer";
        // Windows default of NoDriveTypeAutoRun (AutoRun off for unknown and network drives only); 0xFF turns it off everywhere
        private const int _AutoRunDefault = 0x91;
        private const int _AutoRunAllOff = 0xFF;

        public static bool Is64BitOperatingSystem
        {
            // Reports the bitness of the OS, not of this process.
            get { return Environment.Is64BitOperatingSystem; }
        }

        /// <summary>
        /// Get OS version (HKLM\SOFTWARE\Microsoft\Windows NT\CurrentVersion: 5.1/5.2 XP, 6.1 Windows 7)
        /// </summary>
        /// <returns>false when the OS is none of them</returns>
        public static bool GetOSVersion(ref OSVersion _version)
        {
            // A missing value becomes an empty string, which matches no case.
            string szVersion = Convert.ToString(ReadValue(Registry.LocalMachine, _RegPath_CurrentVersion, "CurrentVersion"));
            if (szVersion == "5.1" || szVersion == "5.2")
            {
                _version = OSVersion.WinXP;
                return true;
            }
            if (szVersion == "6.1")
            {
                _version = Is64BitOperatingSystem ? OSVersion.Win7_x64 : OSVersion.Win7;
                return true;
            }
            // Any other version string returns false and leaves _version as it was.
            return false;
        }

        public static bool GetWallpaper(ref string _wallpaper)
        {
            object value = ReadValue(Registry.CurrentUser, _RegPath_Desktop, "Wallpaper");
            if (value == null)
            {
                return false;
            }
            _wallpaper = value.ToString();
            return true;
        }

        public static bool GetScreensaver(ref string _scrsaver)
        {
            object value = ReadValue(Registry.CurrentUser, _RegPath_Desktop, "SCRNSAVE.EXE");
            if (value == null)
            {
                return false;
            }
            _scrsaver = value.ToString();
            return true;
        }

        /// <summary>
        /// Get whether AutoPlay is on: Windows 7 keeps it in AutoplayHandlers\DisableAutoplay, XP in the NoDriveTypeAutoRun policy.
        /// </summary>
        public static bool GetAutoPlay(OSVersion _version, ref bool _autoplay)
        {
            try
            {
                if (_version == OSVersion.Win7 || _version == OSVersion.Win7_x64)
                {
                    // AutoPlay counts as off only when DisableAutoplay is exactly 1; a missing
                    // value counts as on.
                    _autoplay = Convert.ToInt32(ReadValue(Registry.CurrentUser, _RegPath_AutoplayHandlers, "DisableAutoplay") ?? 0) != 1;
                }
                else
                {
                    // Only the low byte is compared: the default 0x91 leaves AutoPlay on, while
                    // 0x1FF masks to 0xFF and turns it off. Every version other than the two
                    // Windows 7 values takes this branch.
                    _autoplay = (Convert.ToInt32(ReadValue(Registry.CurrentUser, _RegPath_ExplorerPolicies, "NoDriveTypeAutoRun") ?? _AutoRunDefault) & 0xFF) != _AutoRunAllOff;
                }
                return true;
            }
            catch (Exception ex)
            {
                // A value that Convert cannot turn into an integer lands here and is logged to
                // SysEng.txt.
                new Log("SysEng.txt", false).WriteLog(LogLevel.Error, "SystemSettings->GetAutoPlay(): " + ex.Message);
                return false;
            }
        }

        internal static object ReadValue(RegistryKey _root, string _path, string _name)
        {
            using (RegistryKey key = _root.OpenSubKey(_path))
            {
                // The key is disposed when the using block ends, after GetValue has returned the
                // value.
                return key == null ? null : key.GetValue(_name);
            }
        }
    }
}
