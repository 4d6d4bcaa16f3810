/*
 * Captures the machine's current settings into one policy profile and hands it to a profile
 * manager to be saved. GeneratePolicyProfile reads the settings in a fixed order and copies each
 * value into a single PolicyProfile object: browser homepage and four zone security levels, OS
 * password and lockout policy, power-plan timeouts, wallpaper, screensaver and autoplay, then the
 * BIOS asset tag, boot order and device port states. A failed read is logged and the run carries
 * on, leaving that profile field as the new PolicyProfile had it. Only the final NewProfile call
 * decides the return value.
 */
using System.Collections.Generic; //List
using LogMgr;
using CommLib;


namespace SysEng
{
    public class PolicyBackup
    {
        /// <summary>
        /// Shared by all callers. Each GeneratePolicyProfile call replaces it with a new log for
        /// SysEng.txt, so messages from one run go to the log created for that run.
        /// </summary>
        public static LogMgr.Log _Log;
        /// <summary>
        /// Returns true only when the profile manager accepts the finished profile. Failed reads
        /// along the way are logged but never change the result. The string "0" is passed both to
        /// the factory and later as the profile key in NewProfile, so the two must stay in step.
        /// </summary>
        public static bool GeneratePolicyProfile(string _filepath, bool bConsole)
        {
            _Log = new LogMgr.Log("SysEng.txt", bConsole);

            // Always overwritten by the NewProfile outcome at the end, so this starting value is
            // never what gets returned.
            bool nRtnVal = true;

            // Obtained before any reading but used only at the very end, when the assembled
            // profile is written through it.
            SysPfMgr.IPolicyProfileMgr zmgr = SysPfMgr.PolicyFactory.GetPolicyProfileMgr(_filepath, "0");

            SysPfMgr.PolicyProfile zprofile = new SysPfMgr.PolicyProfile();

            //Get IE HomePage
            string sHomepage = "";

            // GetHomepage fills sHomepage through ref and reports success with its bool. On
            // failure the profile's homepage field is not assigned.
            if (IESettings.GetHomepage(ref sHomepage))
            {
                zprofile.GenSysHomepage = sHomepage;
            }
            else
            {
                _Log.WriteLog(LogLevel.Error, "PolicyBackup->GeneratePolicyProfile(): Get IE Hompage Failed!");
            }
            //Get IE Internet zone security level
            IESecLevel zInternetLvl = new IESecLevel();
            // The preset level is what the ref argument starts with. It is copied into the profile
            // only if the getter reports success; on failure the profile field is left untouched.
            zInternetLvl = IESecLevel.ENUM_MEDIUM_HIGH;
            if (IESettings.GetSecureInternet(ref zInternetLvl))
            {
                zprofile.SecIEInternetLvl = zInternetLvl;
            }
            else
            {
                _Log.WriteLog(LogLevel.Error, "PolicyBackup->GeneratePolicyProfile(): Get IE Internet Security Failed!");
            }
            //Get IE Local Net zone security level
            zInternetLvl = IESecLevel.ENUM_MEDIUM_LOW;
            // The same local is reused for every zone. It is reset to a different starting level
            // before each call so the previous zone's result is not passed into the next getter.
            if (IESettings.GetSecureLocalIntranet(ref zInternetLvl))
            {
                zprofile.SecIEIntranetLvl = zInternetLvl;
            }
            else
            {
                _Log.WriteLog(LogLevel.Error, "PolicyBackup->GeneratePolicyProfile(): Get IE Local Intranet Security Failed!");
            }

            //Get IE Trusted Site zone security level
            zInternetLvl = IESecLevel.ENUM_MEDIUM;
            // Same pattern as the Internet and intranet zones: preset, read by ref, and copy only
            // on success.
            if (IESettings.GetSecureTrustedWeb(ref zInternetLvl))
            {
                zprofile.SecIETrustedSiteLvl = zInternetLvl;
            }
            else
            {
                _Log.WriteLog(LogLevel.Error, "PolicyBackup->GeneratePolicyProfile(): Get IE Trusted Web Security Failed!");
            }

            //Get IE Restricted Site zone security level
            zInternetLvl = IESecLevel.ENUM_HIGH;
            // Last of the four zone reads. After it, zInternetLvl is no longer used.
            if (IESettings.GetSecureRestrictWeb(ref zInternetLvl))
            {
                zprofile.SecIERestrictedSiteLvl = zInternetLvl;
            }
            else
            {
                _Log.WriteLog(LogLevel.Error, "PolicyBackup->GeneratePolicyProfile(): Get IE Restricted Web Security Failed!");
            }

            //Get OS User Account Security Policy
            UserAccountPolicy zUserAccountPolicy = new UserAccountPolicy();

            // The six password and lockout fields are copied together or not at all. If
            // GetUserAccountPolicy fails, none of them are set.
            if (OSUserAccount.GetUserAccountPolicy(ref zUserAccountPolicy))
            {
                zprofile.SecOSUserPwMaxAge = zUserAccountPolicy.MaxPasswordAge;
                zprofile.SecOSUserPwMinAge = zUserAccountPolicy.MinPasswordAge;
                zprofile.SecOSUserPwMinLen = zUserAccountPolicy.MinPasswordLength;
                zprofile.SecOSUserPwComplexValue = zUserAccountPolicy.PasswordComplexity;
                zprofile.SecOSUserPwLockBadCount = zUserAccountPolicy.LockoutBadCount;
                zprofile.SecOSUserLockPwDuration = zUserAccountPolicy.LockoutDuration;
            }
            else
            {
                _Log.WriteLog(LogLevel.Error, "PolicyBackup->GeneratePolicyProfile(): Get OS User Account Failed!");
            }
            //Get Power count down
            StPwrPlanPolicy zPwrPlan = new StPwrPlanPolicy();
            // The struct is filled by GetPowerPlanPolicy below, and its return value is not
            // checked. Whatever the struct holds afterwards is copied into the profile, even when
            // nothing was read for the current OS.
            zPwrPlan = new StPwrPlanPolicy();
            //GetPowerPlanPolicy(-1) is used because after running two Power Plans, GetPowerPlanPolicy(1) failed
            SysEng.PowerPlan.GetPowerPlanPolicy(-1, ref zPwrPlan); 
            // Each raw timeout is converted with integer division by 60, which drops the
            // remainder. For example, 600 becomes 10, 90 becomes 1 and 59 becomes 0.
            zprofile.DimDisplayOnBattery = zPwrPlan.wDCDimDisplay / 60;
            zprofile.DimDisplayPluggedIn = zPwrPlan.wACDimDisplay / 60;
            zprofile.TurnOffDisplayOnBattery = zPwrPlan.wDCOffDisplay / 60;
            zprofile.TurnOffDisplayPluggedIn = zPwrPlan.wACOffDisplay / 60;
            zprofile.SleepOnBattery = zPwrPlan.wDCSleep / 60;
            zprofile.SleepPluggedIn = zPwrPlan.wACSleep / 60;

            //Get System OS
            CommLib.OSVersion currentVer = new CommLib.OSVersion();
            // The version is read here only to be passed to GetAutoPlay. Its own success is not
            // checked.
            SystemSettings.GetOSVersion(ref currentVer);

            //Get System Wallpaper
            string sWallpaper = "";
            if (SystemSettings.GetWallpaper(ref sWallpaper))
            {
                zprofile.GenSysWallpaper = sWallpaper;
            }
            else
            {
                _Log.WriteLog(LogLevel.Error, "PolicyBackup->GeneratePolicyProfile(): Get Wallpaper Failed!");
            }

            //Get System Screensaver

            string sScrSaver = "";
            if (SystemSettings.GetScreensaver(ref sScrSaver))
            {
                zprofile.GenSysScrSaver = sScrSaver;
            }
            else
            {
                _Log.WriteLog(LogLevel.Error, "PolicyBackup->GeneratePolicyProfile(): Get ScreenSaver Failed!");
            }

            //Get System Autoplay
            bool bAutoPlay = true;
            // GetAutoPlay takes the OS version from above. On success, only the autoplay value
            // comes from the system; both autorun fields are written as false no matter what was
            // read.
            if (SystemSettings.GetAutoPlay(currentVer, ref bAutoPlay))
            {
                zprofile.GenSysAutoplayValue = bAutoPlay;
                zprofile.GenSysAutorunEnable = false;
                zprofile.GenSysAutorunValue = false;

            }
            else
            {
                _Log.WriteLog(LogLevel.Error, "PolicyBackup->GeneratePolicyProfile(): Get AutoPlay Failed!");
            }

            //============ Create BIOS related Policy================

            BIOSSettings zBIOS = BIOSSettings.GetInstance(false);

            //Get asset tag
            string _BIOS_AssetTag = "";
            // Every BIOS read goes through the single BIOSSettings instance obtained just above.
            // Its failure messages point to that component's own log file rather than SysEng.txt.
            if (zBIOS.GetAssetTag(ref _BIOS_AssetTag))
            {
                zprofile.BIOSAssetTag = _BIOS_AssetTag;
            }
            else
            {
                _Log.WriteLog(LogLevel.Error, "PolicyBackup -> GetAssetTag Failed. Please check BIOSSettings.Log");
            }

            //Get Boot Sequence
            List<BootSeqDev> listBootSeq = new List<BootSeqDev>();
            // The profile takes the list object filled by GetBootSequence, not a copy of it.
            if (zBIOS.GetBootSequence(ref listBootSeq))
            {
                zprofile.BIOSBootSeq = listBootSeq;
            }
            else
            {
                _Log.WriteLog(LogLevel.Error, "PolicyBackup -> GetBootSequence Failed. Please check BIOSSettings.Log");
            }

            //Get USB device state
            SysEng.BIOSSettings.DevicePortState state = BIOSSettings.DevicePortState.Enable;
            // Both variables are shared by every device query below. Only state is examined;
            // lock_state is filled by each call but never read here.
            SysEng.BIOSSettings.DevicePortState lock_state = BIOSSettings.DevicePortState.Disable;
            // Enable maps to true and any other port state maps to false. If the query itself
            // fails, DevCTLUSBValue is not assigned.
            if (zBIOS.GetDevicePortState(BIOSSettings.DeviceID.ExternalUsb, ref state, ref lock_state))
            {
                if (state == BIOSSettings.DevicePortState.Enable)
                {
                    zprofile.DevCTLUSBValue = true;
                }
                else
                {
                    zprofile.DevCTLUSBValue = false;
                }
            }
            else
            {
                _Log.WriteLog(LogLevel.Error, "PolicyBackup -> Get USB State Failed. Please check BIOSSettings.Log");
            }

            //Get _3G device state
            if (zBIOS.GetDevicePortState(BIOSSettings.DeviceID.ThreeG, ref state, ref lock_state))
            {
                if (state == BIOSSettings.DevicePortState.Enable)
                {
                    zprofile.DevCTL3GValue = true;
                }
                else
                {
                    zprofile.DevCTL3GValue = false;
                }
            }
            else
            {
                _Log.WriteLog(LogLevel.Error, "PolicyBackup -> Get 3G State Failed. Please check BIOSSettings.Log");
            }

            //Get BT device state
            if (zBIOS.GetDevicePortState(BIOSSettings.DeviceID.BlueTooth, ref state, ref lock_state))
            {
                if (state == BIOSSettings.DevicePortState.Enable)
                {
                    zprofile.DevCTLBTValue = true;
                }
                else
                {
                    zprofile.DevCTLBTValue = false;
                }
            }
            else
            {
                _Log.WriteLog(LogLevel.Error, "PolicyBackup -> Get BT State Failed. Please check BIOSSettings.Log");
            }

            //Get LAN device state
            if (zBIOS.GetDevicePortState(BIOSSettings.DeviceID.Lan, ref state, ref lock_state))
            {
                if (state == BIOSSettings.DevicePortState.Enable)
                {
                    zprofile.DevCTLLANValue = true;
                }
                else
                {
                    zprofile.DevCTLLANValue = false;
                }
            }
            else
            {
                _Log.WriteLog(LogLevel.Error, "PolicyBackup -> Get LAN State Failed. Please check BIOSSettings.Log");
            }

            //Get WLAN device state
            if (zBIOS.GetDevicePortState(BIOSSettings.DeviceID.WiFi, ref state, ref lock_state))
            {
                if (state == BIOSSettings.DevicePortState.Enable)
                {
                    zprofile.DevCTLWLANValue = true;
                }
                else
                {
                    zprofile.DevCTLWLANValue = false;
                }
            }
            else
            {
                _Log.WriteLog(LogLevel.Error, "PolicyBackup -> Get WLAN State Failed. Please check BIOSSettings.Log");
            }

            //Get CardReader device state
            if (zBIOS.GetDevicePortState(BIOSSettings.DeviceID.UsbCardReader, ref state, ref lock_state))
            {
                if (state == BIOSSettings.DevicePortState.Enable)
                {
                    zprofile.DevCTLCardReaderValue = true;
                }
                else
                {
                    zprofile.DevCTLCardReaderValue = false;
                }
            }
            else
            {
                _Log.WriteLog(LogLevel.Error, "PolicyBackup -> Get Card Reader State Failed. Please check BIOSSettings.Log");
            }

            //Get TPM device state
            if (zBIOS.GetDevicePortState(BIOSSettings.DeviceID.TPM, ref state, ref lock_state))
            {
                if (state == BIOSSettings.DevicePortState.Enable)
                {
                    zprofile.DevCTLTPMValue = true;
                }
                else
                {
                    zprofile.DevCTLTPMValue = false;
                }
            }
            else
            {
                _Log.WriteLog(LogLevel.Error, "PolicyBackup -> Get TPM State Failed. Please check BIOSSettings.Log");
            }

            //Get Camera device state
            if (zBIOS.GetDevicePortState(BIOSSettings.DeviceID.Camera, ref state, ref lock_state))
            {
                if (state == BIOSSettings.DevicePortState.Enable)
                {
                    zprofile.DevCTLCameraValue = true;
                }
                else
                {
                    zprofile.DevCTLCameraValue = false;
                }
            }
            else
            {
                _Log.WriteLog(LogLevel.Error, "PolicyBackup -> Get Camera State Failed. Please check BIOSSettings.Log");
            }

            //Get odd device state
            if (zBIOS.GetDevicePortState(BIOSSettings.DeviceID.ODD, ref state, ref lock_state))
            {
                if (state == BIOSSettings.DevicePortState.Enable)
                {
                    zprofile.DevCTLODDValue = true;
                }
                else
                {
                    zprofile.DevCTLODDValue = false;
                }
            }
            else
            {
                // Unlike the devices above, a failed ODD query explicitly stores false, so the
                // profile field has a defined value either way. Wimax below does the same.
                zprofile.DevCTLODDValue = false;
                _Log.WriteLog(LogLevel.Error, "PolicyBackup -> Get ODD State Failed. Maybe it's WMI version issue (2.4/2.5). Please check BIOSSettings.Log");
            }

            //Get wimax device state
            if (zBIOS.GetDevicePortState(BIOSSettings.DeviceID.Wimax, ref state, ref lock_state))
            {
                if (state == BIOSSettings.DevicePortState.Enable)
                {
                    zprofile.DevCTLWimaxValue = true;
                }
                else
                {
                    zprofile.DevCTLWimaxValue = false;
                }
            }
            else
            {
                // As with ODD, a failed query still leaves a definite false in the profile.
                zprofile.DevCTLWimaxValue = false;
                _Log.WriteLog(LogLevel.Error, "PolicyBackup -> Get Wimax State Failed. Maybe it's WMI version issue (2.4/2.5). Please check BIOSSettings.Log");
            }

            //==================>Create Profile==================

            if (zmgr.NewProfile("0", zprofile))
            {
                // The method's result comes only from this branch and the one below it.
                nRtnVal = true;
            }
            else
            {
                nRtnVal = false;
                _Log.WriteLog(LogLevel.Error, "PolicyBackup->GeneratePolicyProfile(): Create Failed!");
            }

            return nRtnVal;
        }

    }
}
