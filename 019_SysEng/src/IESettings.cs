/*
 * Reads the current user's Internet Explorer start page and the security levels of four zones
 * through SystemSettings.ReadValue. Each getter returns false and leaves its ref argument
 * unchanged when the value is missing or is not one of the known levels.
 */
using System;
using Microsoft.Win32;
using CommLib;

namespace SysEng
{
    /// <summary>
    /// Reads this user's Internet Explorer home page and zone security levels from the registry.
    /// </summary>
    public static class IESettings
    {
        private const string _RegPath_IEMain = @"Software\Microsoft\Internet Explorer\Main";
        /// <summary>
        /// Ends in a backslash so the zone number can be appended, giving Zones\3 for the Internet
        /// zone.
        /// </summary>
        private const string _RegPath_Zones = @"Software\Microsoft\Windows\CurrentVersion\Internet Settings\Zones\";
        private const int _Zone_LocalIntranet = 1;
        private const int _Zone_TrustedSites = 2;
        private const int _Zone_Internet = 3;
        private const int _Zone_RestrictedSites = 4;

        public static bool GetHomepage(ref string _homepage)
        {
            // Reads from HKEY_CURRENT_USER, so the result is the running user's setting.
            object value = SystemSettings.ReadValue(Registry.CurrentUser, _RegPath_IEMain, "Start Page");
            if (value == null)
            {
                return false;
            }
            // Any registry type is turned into text, so an empty start page still returns true.
            _homepage = value.ToString();
            return true;
        }

        public static bool GetSecureInternet(ref IESecLevel _level)
        {
            return GetZoneLevel(_Zone_Internet, ref _level);
        }

        public static bool GetSecureLocalIntranet(ref IESecLevel _level)
        {
            return GetZoneLevel(_Zone_LocalIntranet, ref _level);
        }

        public static bool GetSecureTrustedWeb(ref IESecLevel _level)
        {
            return GetZoneLevel(_Zone_TrustedSites, ref _level);
        }

        public static bool GetSecureRestrictWeb(ref IESecLevel _level)
        {
            return GetZoneLevel(_Zone_RestrictedSites, ref _level);
        }

        /// <summary>
        /// Zones\n\CurrentLevel: 0x10000 Low, 0x10500 Medium-low, 0x11000 Medium, 0x11500 Medium-high, 0x12000 High (0: custom).
        /// </summary>
        private static bool GetZoneLevel(int _zone, ref IESecLevel _level)
        {
            object value = SystemSettings.ReadValue(Registry.CurrentUser, _RegPath_Zones + _zone, "CurrentLevel");
            // A missing value becomes 0 and falls to the default case, as a custom level does; for
            // example, 0x11000 maps to ENUM_MEDIUM, while 0x11001 returns false.
            switch (Convert.ToInt32(value ?? 0))
            {
                case 0x10000: _level = IESecLevel.ENUM_LOW; return true;
                case 0x10500: _level = IESecLevel.ENUM_MEDIUM_LOW; return true;
                case 0x11000: _level = IESecLevel.ENUM_MEDIUM; return true;
                case 0x11500: _level = IESecLevel.ENUM_MEDIUM_HIGH; return true;
                case 0x12000: _level = IESecLevel.ENUM_HIGH; return true;
                default: return false;
            }
        }
    }
}
