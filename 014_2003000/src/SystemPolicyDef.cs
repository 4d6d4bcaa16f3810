/*
 * Holds system policy settings as pairs of a switch string and a value string: general desktop and
 * browser options, and browser zone and OS password security options. Even the on/off switches are
 * strings, so how they are read depends on the code that uses them. Both classes copy themselves
 * with MemberwiseClone.
 */
using System;

namespace MigMgr
{
    /// <summary>
    /// General settings: a master switch, a class switch, and for wallpaper, screen saver, browser
    /// home page, autoplay and autorun a switch plus its value.
    /// </summary>
    public class SysPfGeneralV1 : ICloneable
    {
        public string GenEnable { get; set; }

        public string GenSysClassEnable { get; set; }

        public string GenSysWallPaperEanble { get; set; }
        public string GenSysWallpaper { get; set; }

        public string GenSysScrSaverEnable { get; set; }
        public string GenSysScrSaver { get; set; }

        public string GenSysIEHomepageClassEnable { get; set; }
        public string GenSysHomepage { get; set; }

        public string GenSysAutoplayClassEnable { get; set; }
        public string GenSysAutoplayEnable { get; set; }
        public string GenSysAutoplayValue { get; set; }

        public string GenSysAutorunEnable { get; set; }
        public string GenSysAutorunValue { get; set; }
        #region ICloneable 成員

        /// <summary>
        /// Every member is a string, so the shallow copy is fully independent.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }

        #endregion
    }

    /// <summary>
    /// Security settings: browser zone switches with levels for internet, intranet, trusted and
    /// restricted sites, and OS account password rules such as complexity, age, minimum length and
    /// lockout.
    /// </summary>
    public class SysPfSecurityV1 : ICloneable
    {
        public string SecEnable { get; set; }

        public string SecIESecEnable { get; set; }

        public string SecIEInternetEnable { get; set; }
        public string SecIEInternetLvl { get; set; }

        public string SecIEIntranetEnable { get; set; }
        public string SecIEIntranetLvl { get; set; }

        public string SecIETrustedSiteEnable { get; set; }
        public string SecIETrustedSiteLvl { get; set; }

        public string SecIERestrictedSiteEnable { get; set; }
        public string SecIERestrictedSiteLvl { get; set; }

        public string SecOSUserEnable { get; set; }
        public string SecOSUserPwComplexEnable { get; set; }
        public string SecOSUserPwComplexValue { get; set; }
        public string SecOSUserPwAgeEnable { get; set; }
        public string SecOSUserPwMaxAge { get; set; }
        public string SecOSUserPwMinAge { get; set; }
        public string SecOSUserPwMinLenEnable { get; set; }
        public string SecOSUserPwMinLen { get; set; }
        public string SecOSUserPwLockEnable { get; set; }
        public string SecOSUserPwLockBadCount { get; set; }
        public string SecOSUserLockPwDuration { get; set; }

        #region ICloneable 成員

        /// <summary>
        /// Shallow copy of string properties only, so it can be edited without affecting the
        /// source.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }

        #endregion
    }
}
