/*
 * Turns a logbook entry, meaning an action code, a result code and an optional list of string
 * arguments, into one localized line of text, and also supplies the localized sheet name and
 * column headings used when logs are exported. Callers get the single shared instance through
 * GetInstance. Building that instance runs every field initializer, so all localized text is
 * fetched from MUISetting once and kept in instance fields. GetLogString then only picks among
 * those cached strings, first by action and then by result, and sometimes substitutes arguments
 * into a template. Any action and result pair it does not handle yields an empty string, and so
 * does any exception. Nothing here writes a field after construction, so calls after GetInstance
 * may come in any order.
 */
using CommLib.Message;
using System;
using System.Threading;

namespace CommLib
{
    /// <summary>
    /// Holds every localized log phrase as a per-instance string. Creating the instance evaluates
    /// all of the MUISetting.GetMUIString calls in the field initializers, which makes the first
    /// GetInstance call the costly one. Later calls reuse the cached text. The constructor is
    /// private, so GetInstance is the only way to get an instance.
    /// </summary>
    public class LogTranslate
    {
        /// <summary>
        /// The body is empty, but C# runs the instance field initializers before the constructor
        /// body. Constructing therefore triggers every GetMUIString lookup below. If a lookup
        /// throws, the exception leaves the constructor, instance stays null, and the next
        /// GetInstance call tries again.
        /// </summary>
        private LogTranslate()
        {
        }

        /// <summary>
        /// Returns the process-wide instance, creating it on first use with double-checked locking.
        /// The outer null test lets every call after creation return without taking the lock. The
        /// inner test, made while holding syncObject, covers the race. For example, threads A and B
        /// both see null at the outer test. A takes the lock and builds the instance. When B then
        /// gets the lock, the inner test sees A's instance, so B does not build a second one and
        /// does not run all the string lookups again.
        /// </summary>
        public static LogTranslate GetInstance()
        {
            // This test runs without the lock and is only a shortcut. A null here does not prove
            // that no other thread is building the instance, which is why the test is repeated
            // inside the lock.
            if (instance == null)
            {
                // syncObject is private, so only this class can lock on it. Outside code locking
                // on the type or on the instance cannot interfere with creation.
                lock (syncObject)
                {
                    // Repeating the check inside the lock is what keeps construction to one run.
                    // Only the first thread to enter the lock while instance is still null builds
                    // it.
                    if (instance == null)
                    {
                        instance = new LogTranslate();
                    }
                }
            }

            // Every caller gets the same object. The cached strings are therefore shared by all
            // callers for as long as the process runs.
            return instance;
        }

        #region Member

        /// <summary>
        /// Stays null until the first successful GetInstance call. Nothing in this class resets it,
        /// so the strings fetched at that moment remain in use for the rest of the process.
        /// </summary>
        private static LogTranslate instance = null;
        /// <summary>
        /// A dedicated lock object used only by GetInstance. Being static and readonly, it exists
        /// before any instance does and cannot be swapped out between the two null checks.
        /// </summary>
        private static readonly object syncObject = new object();
        /// <summary>
        /// These four strings serve the export helpers at the end of the class. MUI_Log is the
        /// sheet name. Client, Detail and Time are the column headings, returned in that order.
        /// </summary>
        private string MUI_Log = MUISetting.GetMUIString("t_Logs");
        private string MUI_Client = MUISetting.GetMUIString("t_Client");
        private string MUI_Detail = MUISetting.GetMUIString("t_Detail");
        private string MUI_Time = MUISetting.GetMUIString("t_Time");

        /// <summary>
        /// This is the base text for every AddAgent outcome. On success it is used alone. For a
        /// failure it is followed by one of the reason strings further down, placed in parentheses.
        /// </summary>
        private string MUI_Log_Pair = MUISetting.GetMUIString("t_Log_Add_Computer");
        private string MUI_Log_DeploySWLicense = MUISetting.GetMUIString("t_DeploySWLicense");
        private string MUI_Log_DeployPolicy = MUISetting.GetMUIString("t_Log_Deploy_Policy");
        /// <summary>
        /// Fallback for a policy deployment entry that carries no arguments, so there is no policy
        /// name to put into the MUI_Log_DeployPolicy template.
        /// </summary>
        private string MUI_Log_DeployPolicy_NoName = MUISetting.GetMUIString("t_Deploy policy");
        private string MUI_Log_DeployPolicy_Failed = MUISetting.GetMUIString("t_Log_Deploy_Policy_Fail");
        private string MUI_Log_DeployWallpaper = MUISetting.GetMUIString("t_ApplyWallPaper");
        private string MUI_Log_Rollback = MUISetting.GetMUIString("t_Log_Rollback_Policy");
        private string MUI_Log_Rollback_Failed = MUISetting.GetMUIString("t_Log_Rollback_Policy_Fail");
        private string MUI_Log_Refresh = MUISetting.GetMUIString("t_Log_Refresh_Client");
        private string MUI_Log_UpdateAMT = MUISetting.GetMUIString("t_W_IntelAMTUpdated");
        private string MUI_Log_ClientAssetChanged = MUISetting.GetMUIString("t_Log_Client_Asset_Changed");
        private string MUI_Log_Rename = MUISetting.GetMUIString("t_Log_Rename_Client");
        private string MUI_Log_ClientDeleted = MUISetting.GetMUIString("t_Log_Delete_Client");
        private string MUI_Log_SetAssetTag = MUISetting.GetMUIString("t_Log_Save_AssetTag");
        private string MUI_Log_ChangePassword = MUISetting.GetMUIString("t_Log_Change_Password");
        /// <summary>
        /// Each remote-control label is built once from two resources. The generic remote-control
        /// text comes first and the specific operation follows in parentheses, for example
        /// "&lt;remote control&gt; (&lt;sleep&gt;)". The six remote-control actions in GetLogString
        /// return these strings as they are.
        /// </summary>
        private string MUI_Log_Sleep = MUISetting.GetMUIString("t_RomoteCtrl") + " (" + MUISetting.GetMUIString("t_Sleep") + ")";
        private string MUI_Log_Hibernate = MUISetting.GetMUIString("t_RomoteCtrl") + " (" + MUISetting.GetMUIString("t_Hibernate") + ")";
        private string MUI_Log_Restart = MUISetting.GetMUIString("t_RomoteCtrl") + " (" + MUISetting.GetMUIString("t_Restart") + ")";
        private string MUI_Log_Shutdown = MUISetting.GetMUIString("t_RomoteCtrl") + " (" + MUISetting.GetMUIString("t_ShutDown") + ")";
        private string MUI_Log_Wake = MUISetting.GetMUIString("t_RomoteCtrl") + " (" + MUISetting.GetMUIString("t_WakeOn") + ")";
        private string MUI_Log_PowerOn = MUISetting.GetMUIString("t_RomoteCtrl") + " (" + MUISetting.GetMUIString("t_PowerOn") + ")";
        /// <summary>
        /// Template for TaskTrigger entries. GetLogString either replaces the 0 placeholder with
        /// the task name or strips the quoted placeholder, depending on whether an argument is
        /// present.
        /// </summary>
        private string MUI_Log_Task = MUISetting.GetMUIString("t_Log_Task_Triggered");
        private string MUI_Log_ClientOnline = MUISetting.GetMUIString("t_Log_Client_Online");
        private string MUI_Log_ClientOffline = MUISetting.GetMUIString("t_Log_Client_Offline");
        /// <summary>
        /// The "cannot" texts below serve two kinds of action. The Deploy_* cases use them for a
        /// failed result, and most Apply_* cases reuse the same text for their Failed or
        /// DisableFailed result, so a deploy failure and an apply failure read alike.
        /// </summary>
        private string MUI_Log_Deploy_Wallpapter = MUISetting.GetMUIString("t_Log_Cannot_Deploy_Wallpaper");
        private string MUI_Log_Deploy_ScreenSaver = MUISetting.GetMUIString("t_Log_Cannot_Deploy_ScreenSaver");
        private string MUI_Log_Deploy_HomePage = MUISetting.GetMUIString("t_Log_Cannot_Change_Homepage");
        private string MUI_Log_Deploy_Autoplay_Enable = MUISetting.GetMUIString("t_Log_Cannot_Enable_Autoplay");
        private string MUI_Log_Deploy_Autoplay_Disable = MUISetting.GetMUIString("t_Log_Cannot_Disable_Autoplay");
        private string MUI_Log_Deploy_IE_Internet = MUISetting.GetMUIString("t_Log_Cannot_Set_IE_Internet");
        private string MUI_Log_Deploy_IE_Intranet = MUISetting.GetMUIString("t_Log_Cannot_Set_IE_Intranet");
        private string MUI_Log_Deploy_IE_Trusted = MUISetting.GetMUIString("t_Log_Cannot_Set_IE_TrustedSite");
        private string MUI_Log_Deploy_IE_Restricted = MUISetting.GetMUIString("t_Log_Cannot_Set_IE_RestrictedSite");
        private string MUI_Log_Deploy_UserAccount = MUISetting.GetMUIString("t_Log_Cannot_Set_AccountPolicy");
        private string MUI_Log_Deploy_Green_DimDisplay = MUISetting.GetMUIString("t_Log_Cannot_Set_Power_Dim");
        private string MUI_Log_Deploy_Green_TurnOffDisplay = MUISetting.GetMUIString("t_Log_Cannot_Set_Power_TurnOff");
        private string MUI_Log_Deploy_Green_Sleep = MUISetting.GetMUIString("t_Log_Cannot_Set_Power_Sleep");
        private string MUI_Log_Deploy_BIOS_SupervisiorPW = MUISetting.GetMUIString("t_Log_Cannot_Change_SupervisorPassword");
        private string MUI_Log_Deploy_BIOS_UserPW = MUISetting.GetMUIString("t_Log_Cannot_Change_UserPassword");
        private string MUI_Log_Deploy_BIOS_BootSequence = MUISetting.GetMUIString("t_Log_Cannot_Change_BootSeq");
        /// <summary>
        /// Device-control texts come in Enable/Disable pairs. The _Enable string is chosen for
        /// Failed and DeviceNotDetect results. The _Disable string is chosen for DisableFailed and
        /// DisableFailed_DeviceNotDetect results, with the no-such-device suffix added in the
        /// DeviceNotDetect cases.
        /// </summary>
        private string MUI_Log_Deploy_DEVCTL_USB_Enable = MUISetting.GetMUIString("t_Log_Cannot_Enable_USB");
        private string MUI_Log_Deploy_DEVCTL_USB_Disable = MUISetting.GetMUIString("t_Log_Cannot_Disable_USB");
        private string MUI_Log_Deploy_DEVCTL_3G_Enable = MUISetting.GetMUIString("t_Log_Cannot_Enable_3G");
        private string MUI_Log_Deploy_DEVCTL_3G_Disable = MUISetting.GetMUIString("t_Log_Cannot_Disable_3G");
        private string MUI_Log_Deploy_DEVCTL_Bluetooth_Enable = MUISetting.GetMUIString("t_Log_Cannot_Enable_BT");
        private string MUI_Log_Deploy_DEVCTL_Bluetooth_Disable = MUISetting.GetMUIString("t_Log_Cannot_Disable_BT");
        private string MUI_Log_Deploy_DEVCTL_ODD_Enable = MUISetting.GetMUIString("t_Log_Cannot_Enable_ODD");
        private string MUI_Log_Deploy_DEVCTL_ODD_Disable = MUISetting.GetMUIString("t_Log_Cannot_Disable_ODD");
        private string MUI_Log_Deploy_DEVCTL_LAN_Enable = MUISetting.GetMUIString("t_Log_Cannot_Enable_LAN");
        private string MUI_Log_Deploy_DEVCTL_LAN_Disable = MUISetting.GetMUIString("t_Log_Cannot_Disable_LAN");
        private string MUI_Log_Deploy_DEVCTL_WLAN_Enable = MUISetting.GetMUIString("t_Log_Cannot_Enable_WiFi");
        private string MUI_Log_Deploy_DEVCTL_WLAN_Disable = MUISetting.GetMUIString("t_Log_Cannot_Disable_WiFi");
        private string MUI_Log_Deploy_DEVCTL_CardReader_Enable = MUISetting.GetMUIString("t_Log_Cannot_Enable_CardReader");
        private string MUI_Log_Deploy_DEVCTL_CardReader_Disable = MUISetting.GetMUIString("t_Log_Cannot_Disable_CardReader");
        private string MUI_Log_Deploy_DEVCTL_Carema_Enable = MUISetting.GetMUIString("t_Log_Cannot_Enable_Camera");
        private string MUI_Log_Deploy_DEVCTL_Carema_Disable = MUISetting.GetMUIString("t_Log_Cannot_Disable_Camera");
        private string MUI_Log_Deploy_DEVCTL_WiMax_Enable = MUISetting.GetMUIString("t_Log_Cannot_Enable_WiMax");
        private string MUI_Log_Deploy_DEVCTL_WiMax_Disable = MUISetting.GetMUIString("t_Log_Cannot_Disable_WiMax");
        private string MUI_Log_Deploy_DEVCTL_eSATA_Enable = MUISetting.GetMUIString("t_Log_Cannot_Enable_eSATA");
        private string MUI_Log_Deploy_DEVCTL_eSATA_Disable = MUISetting.GetMUIString("t_Log_Cannot_Disable_eSATA");
        private string MUI_Log_Deploy_DEVCTL_Serial_Enable = MUISetting.GetMUIString("t_Log_Cannot_Enable_SerialPort");
        private string MUI_Log_Deploy_DEVCTL_Serial_Disable = MUISetting.GetMUIString("t_Log_Cannot_Disable_SerialPort");
        private string MUI_Log_Deploy_DEVCTL_Parallel_Enable = MUISetting.GetMUIString("t_Log_Cannot_Enable_ParallelPort");
        private string MUI_Log_Deploy_DEVCTL_Parallel_Disable = MUISetting.GetMUIString("t_Log_Cannot_Disable_ParallelPort");
        private string MUI_Log_Deploy_DEVCTL_Audio_Enable = MUISetting.GetMUIString("t_Log_Cannot_Enable_Audio");
        private string MUI_Log_Deploy_DEVCTL_Audio_Disable = MUISetting.GetMUIString("t_Log_Cannot_Disable_Audio");
        /// <summary>
        /// Already wrapped as " (&lt;text&gt;)" with a leading space, so it can be appended
        /// straight after a device failure string. For example, the USB enable text plus this
        /// suffix gives "&lt;cannot enable USB&gt; (&lt;no such device&gt;)".
        /// </summary>
        private string MUI_Log_NoSuchDeivce = " (" + MUISetting.GetMUIString("t_Log_Error_No_Such_Device") + ")";
        /// <summary>
        /// Reason texts that GetLogString puts inside parentheses after MUI_Log_Pair for
        /// unsuccessful AddAgent results. MUI_Log_Pair_CertificateNotMatch is also returned alone
        /// for AgentCertificateNotMatch entries.
        /// </summary>
        private string MUI_Log_Pair_Timeout = MUISetting.GetMUIString("t_Log_Client_Not_Responding");
        private string MUI_Log_Pair_Failed = MUISetting.GetMUIString("t_Log_Unknown_Error");
        private string MUI_Log_Pair_Reject = MUISetting.GetMUIString("t_Log_Pair_Reject");
        private string MUI_Log_Pair_CertificateNotMatch = MUISetting.GetMUIString("t_Log_Pair_Certificate_Not_Match");
        /// <summary>
        /// Apply_Wallpapter and Apply_ScreenSaver have their own apply-failure strings, defined
        /// here. The other Apply_* cases reuse the Deploy failure strings above for failures and
        /// take only their success text from the fields below.
        /// </summary>
        private string MUI_Log_Apply_SetWallpaper_Failed = MUISetting.GetMUIString("t_Log_Cannot_Apply_Wallpaper");
        private string MUI_Log_Apply_SetScreenSaver_Failed = MUISetting.GetMUIString("t_Log_Cannot_Apply_ScreenSaver");
        /// <summary>
        /// Success texts for the Apply_* cases. Where a setting can be turned on or off, Success
        /// selects the Enable string and DisableSuccess selects the Disable string.
        /// </summary>
        private string MUI_Log_Apply_SetWallpaper_Success = MUISetting.GetMUIString("t_Log_Applied_Wallpaper");
        private string MUI_Log_Apply_SetScreenSaver_Success = MUISetting.GetMUIString("t_Log_Applied_ScreenSaver");
        private string MUI_Log_Apply_SetHomePage_Success = MUISetting.GetMUIString("t_Log_Applied_Homepage");
        private string MUI_Log_Apply_EnableAutoplay_Success = MUISetting.GetMUIString("t_Log_Applied_Enable_Autoplay");
        private string MUI_Log_Apply_DisableAutoplay_Success = MUISetting.GetMUIString("t_Log_Applied_Disable_Autoplay");
        private string MUI_Log_Apply_SetInternet_Success = MUISetting.GetMUIString("t_Log_Applied_Internet");
        private string MUI_Log_Apply_SetIntranet_Success = MUISetting.GetMUIString("t_Log_Applied_Intranet");
        private string MUI_Log_Apply_SetTrustedSite_Success = MUISetting.GetMUIString("t_Log_Applied_TrustedSite");
        private string MUI_Log_Apply_SetRestrictedSite_Success = MUISetting.GetMUIString("t_Log_Applied_RestrictedSite");
        private string MUI_Log_Apply_SetUserAccount_Success = MUISetting.GetMUIString("t_Log_Applied_UserAccount");
        private string MUI_Log_Apply_SetDimDisplay_Success = MUISetting.GetMUIString("t_Log_Applied_Power_Dim");
        private string MUI_Log_Apply_SetTurnOffDisplay_Success = MUISetting.GetMUIString("t_Log_Applied_Power_TurnOff");
        private string MUI_Log_Apply_SetSleep_Success = MUISetting.GetMUIString("t_Log_Applied_Power_Sleep");
        private string MUI_Log_Apply_SetSupervisiorPW_Success = MUISetting.GetMUIString("t_Log_Applied_SupervisoPwd");
        private string MUI_Log_Apply_SetUserPW_Success = MUISetting.GetMUIString("t_Log_Applied_UserPwd");
        private string MUI_Log_Apply_SetBootSequence_Success = MUISetting.GetMUIString("t_Log_Applied_BootSeq");
        private string MUI_Log_Apply_Enable3G_Success = MUISetting.GetMUIString("t_Log_Applied_Enable_3G");
        private string MUI_Log_Apply_Disable3G_Success = MUISetting.GetMUIString("t_Log_Applied_Disable_3G");
        private string MUI_Log_Apply_EnableODD_Success = MUISetting.GetMUIString("t_Log_Applied_Enable_ODD");
        private string MUI_Log_Apply_DisableODD_Success = MUISetting.GetMUIString("t_Log_Applied_Disable_ODD");
        private string MUI_Log_Apply_EnableBluetooth_Success = MUISetting.GetMUIString("t_Log_Applied_Enable_BT");
        private string MUI_Log_Apply_DisableBluetooth_Success = MUISetting.GetMUIString("t_Log_Applied_Disable_BT");
        private string MUI_Log_Apply_EnableUSB_Success = MUISetting.GetMUIString("t_Log_Applied_Enable_USB");
        private string MUI_Log_Apply_DisableUSB_Success = MUISetting.GetMUIString("t_Log_Applied_Disable_USB");
        private string MUI_Log_Apply_EnableCardReader_Success = MUISetting.GetMUIString("t_Log_Applied_Enable_CardReader");
        private string MUI_Log_Apply_DisableCardReader_Success = MUISetting.GetMUIString("t_Log_Applied_Disable_CardReader");
        private string MUI_Log_Apply_EnableCamera_Success = MUISetting.GetMUIString("t_Log_Applied_Enable_Camera");
        private string MUI_Log_Apply_DisableCamera_Success = MUISetting.GetMUIString("t_Log_Applied_Disable_Camera");
        private string MUI_Log_Apply_EnableLAN_Success = MUISetting.GetMUIString("t_Log_Applied_Enable_LAN");
        private string MUI_Log_Apply_DisableLAN_Success = MUISetting.GetMUIString("t_Log_Applied_Disable_LAN");
        private string MUI_Log_Apply_EnableWLAN_Success = MUISetting.GetMUIString("t_Log_Applied_Enable_WLAN");
        private string MUI_Log_Apply_DisableWLAN_Success = MUISetting.GetMUIString("t_Log_Applied_Disable_WLAN");
        private string MUI_Log_Apply_EnableSerial_Success = MUISetting.GetMUIString("t_Log_Applied_Enable_SerialPort");
        private string MUI_Log_Apply_DisableSerial_Success = MUISetting.GetMUIString("t_Log_Applied_Disable_SerialPort");
        private string MUI_Log_Apply_EnableWiMax_Success = MUISetting.GetMUIString("t_Log_Applied_Enable_WiMAX");
        private string MUI_Log_Apply_DisableWiMax_Success = MUISetting.GetMUIString("t_Log_Applied_Disable_WiMAX");
        private string MUI_Log_Apply_EnableParallel_Success = MUISetting.GetMUIString("t_Log_Applied_Enable_ParallelPort");
        private string MUI_Log_Apply_DisableParallel_Success = MUISetting.GetMUIString("t_Log_Applied_Disable_ParallelPort");
        private string MUI_Log_Apply_EnableAudio_Success = MUISetting.GetMUIString("t_Log_Applied_Enable_Audio");
        private string MUI_Log_Apply_DisableAudio_Success = MUISetting.GetMUIString("t_Log_Applied_Disable_Audio");
        private string MUI_Log_Apply_EnableeSATA_Success = MUISetting.GetMUIString("t_Log_Applied_Enable_eSATA");
        private string MUI_Log_Apply_DisableeSATA_Success = MUISetting.GetMUIString("t_Log_Applied_Disable_eSATA");
        /// <summary>
        /// Returned for every Pairing entry, whatever its result.
        /// </summary>
        private string MUI_Log_Paring = MUISetting.GetMUIString("t_Log_Managed_By_Console");
        /// <summary>
        /// Returned for every ApplyPolicy_Agent entry, whatever its result.
        /// </summary>
        private string MUI_Log_ApplyPolicy = MUISetting.GetMUIString("t_ApplyPolicy");
        /// <summary>
        /// SetAssetTag and ApplyAssetTag share this success/failure pair, so both actions show
        /// identical text.
        /// </summary>
        private string MUI_Log_SetAssetTagSuccess = MUISetting.GetMUIString("t_Msg_AssetTag_Changed");
        private string MUI_Log_SetAssetTagFailed = MUISetting.GetMUIString("t_Msg_Cannot_Change_AssetTag");

        /// <summary>
        /// Software-deployment texts, looked up by keys that differ in style from the t_ keys
        /// above. MUI_SWD_PackageNotExist holds a %package% token, which GetLogString removes
        /// rather than fills.
        /// </summary>
        private string MUI_SWD_NotDeploy =  MUISetting.GetMUIString("MUI_SWD_NotDeploy");
        private string MUI_SWD_Deployed = MUISetting.GetMUIString("MUI_SWD_Deployed");
        private string MUI_SWD_PackageNotExist = MUISetting.GetMUIString("MUI_SWD_PackageNotExist");
        private string MUI_SWD_SWConditionNotMeet = MUISetting.GetMUIString("MUI_SWD_SWConditionNotMeet");
        private string MUI_SWD_AgentNotSupport = MUISetting.GetMUIString("MUI_SWD_AgentNotSupport");
        private string MUI_SWD_AgentLog = MUISetting.GetMUIString("MUI_SWD_AgentLog");


        #endregion
        /// <summary>
        /// Maps one entry to display text. The outer switch picks the action. Many cases then pick
        /// by result, using either an inner switch or an if chain, and a few also read Argument.
        /// Every branch only assigns a cached string, or a string built from one, to
        /// logDescription. Any pair not listed falls through and leaves it empty. The method reads
        /// the entry's LogAction, LogResult and Argument and writes nothing back to the entry or to
        /// this object.
        /// </summary>
        public string GetLogString(LogbookEntry mylogEntry)
        {
            // This initial value is what callers receive for any action or result not handled
            // below, and whenever an exception ends the try block early.
            string logDescription = string.Empty;

            // All exceptions are caught and discarded. For example, a null mylogEntry, a null
            // Argument list or a null cached template would throw inside the switch, and the
            // method then returns logDescription as it stood at that moment instead of failing the
            // caller. Callers should therefore treat an empty string as "no text available" rather
            // than expect an error.
            try
            {
                // Translate the log description 
                switch (mylogEntry.LogAction)
                {
                    // The pair text is always the prefix. Success shows it alone, and each other
                    // listed result adds a reason in parentheses. Timeout gives "<pair> (<client
                    // not responding>)" and AgentIsOffline reuses the client-offline text as its
                    // reason. Any result outside this chain leaves the description empty.
                    case LogbookAction.AddAgent:

                        if (mylogEntry.LogResult == LogbookResult.Success)
                        {
                            logDescription = MUI_Log_Pair;
                        }
                        else if (mylogEntry.LogResult == LogbookResult.Timeout)
                        {
                            // string.Format puts the first argument at {0} and the second at {1},
                            // so the output is the pair text, a space, and the reason in
                            // parentheses. This matches the shape of MUI_Log_NoSuchDeivce.
                            logDescription = string.Format("{0} ({1})", MUI_Log_Pair, MUI_Log_Pair_Timeout);
                        }
                        else if (mylogEntry.LogResult == LogbookResult.Failed)
                        {
                            logDescription = string.Format("{0} ({1})", MUI_Log_Pair, MUI_Log_Pair_Failed);
                        }
                        else if (mylogEntry.LogResult == LogbookResult.Reject)
                        {
                            logDescription = string.Format("{0} ({1})", MUI_Log_Pair, MUI_Log_Pair_Reject);
                        }
                        else if (mylogEntry.LogResult == LogbookResult.CertificateNotMatch)
                        {
                            logDescription = string.Format("{0} ({1})", MUI_Log_Pair, MUI_Log_Pair_CertificateNotMatch);
                        }
                        else if (mylogEntry.LogResult == LogbookResult.AgentIsOffline)
                        {
                            logDescription = string.Format("{0} ({1})", MUI_Log_Pair, MUI_Log_ClientOffline);
                        }
                        break;
                    // The result is not consulted. Every Pairing entry gets the same text.
                    case LogbookAction.Pairing:
                        logDescription = MUI_Log_Paring;
                        break;
                    // Three outcomes: Failed gets the fixed failure text. Success and every other
                    // result take the default path, so a result such as Timeout also shows the
                    // deployed-policy wording.
                    case LogbookAction.DepolyPolicy:
                        {
                            switch (mylogEntry.LogResult)
                            {
                                case LogbookResult.Failed:
                                    logDescription = MUI_Log_DeployPolicy_Failed;
                                    break;
                                case LogbookResult.Success:
                                    {
                                        // Argument[0] is used as the policy name. String.Replace
                                        // swaps every '0' character in the localized template, not
                                        // just one placeholder. For a template such as Deployed
                                        // "0" and an argument of Base, the result is Deployed
                                        // "Base". If a translation contained another 0, that digit
                                        // would be replaced as well.
                                        if (mylogEntry.Argument.Count > 0)
                                        {
                                            logDescription = MUI_Log_DeployPolicy.Replace("0", mylogEntry.Argument[0]);
                                        }
                                        else
                                        {
                                            // Without an argument there is no name to insert, so
                                            // the no-name text is used instead of leaving a bare 0
                                            // in the output.
                                            logDescription = MUI_Log_DeployPolicy_NoName;
                                        }
                                        break;
                                    }
                                // This duplicates the Success branch exactly, so a change to the
                                // Success wording or logic has to be made here too or the two
                                // results will diverge.
                                default:
                                    {
                                        if (mylogEntry.Argument.Count > 0)
                                        {
                                            logDescription = MUI_Log_DeployPolicy.Replace("0", mylogEntry.Argument[0]);
                                        }
                                        else
                                        {
                                            logDescription = MUI_Log_DeployPolicy_NoName;
                                        }
                                        break;
                                    }
                            }
                        }
                        break;
                    case LogbookAction.DeploySoftware:
                        {
                            // Failed and DeployFileIsBroken both map to the not-deployed text, so
                            // the display does not distinguish them. Results not listed, such as
                            // Timeout, leave the description empty.
                            switch (mylogEntry.LogResult)
                            {
                                case LogbookResult.Failed:
                                    logDescription = MUI_SWD_NotDeploy;
                                    break;
                                case LogbookResult.Success:
                                    logDescription = MUI_SWD_Deployed;
                                    break;
                                case LogbookResult.DeployFileIsBroken:
                                    logDescription = MUI_SWD_NotDeploy;
                                    break;
                                case LogbookResult.DeployFileNotExist:
                                    // The %package% token is removed, not replaced with a package
                                    // name, so the sentence shows without a name and the text
                                    // around the token is kept as it is.
                                    logDescription = MUI_SWD_PackageNotExist.Replace("%package%", "");
                                    break;
                                case LogbookResult.DeployFileNotMeetCondition:
                                    logDescription = MUI_SWD_SWConditionNotMeet;
                                    break;
                                case LogbookResult.AgentNotSupportSoftwareDeployment:
                                    logDescription = MUI_SWD_AgentNotSupport;
                                    break;
                            }
                        }
                        break;
                    case LogbookAction.RollbackPolicy:
                        {
                            // Only Failed and Success produce text. Any other rollback result
                            // gives an empty string.
                            switch (mylogEntry.LogResult)
                            {
                                case LogbookResult.Failed:
                                    logDescription = MUI_Log_Rollback_Failed;
                                    break;
                                case LogbookResult.Success:
                                    logDescription = MUI_Log_Rollback;
                                    break;
                            }
                        }
                        break;
                    // The agent-side rollback ignores the result and always uses the success
                    // wording of MUI_Log_Rollback.
                    case LogbookAction.RollbackPolicy_Agent:
                        logDescription = MUI_Log_Rollback;
                        break;
                    case LogbookAction.ApplyPolicy_Agent:
                        logDescription = MUI_Log_ApplyPolicy;
                        break;
                    // These single-string cases ignore both LogResult and Argument. The same text
                    // is shown whatever the outcome.
                    case LogbookAction.DepolyWallpaper:
                        logDescription = MUI_Log_DeployWallpaper;
                        break;
                    case LogbookAction.DeploySWLicense:
                        logDescription = MUI_Log_DeploySWLicense;
                        break;
                    case LogbookAction.RefreshAgent:
                        logDescription = MUI_Log_Refresh;
                        break;
                    case LogbookAction.GetIntelAMTData:
                        logDescription = MUI_Log_UpdateAMT;
                        break;
                    case LogbookAction.AgentAssetChange:
                        logDescription = MUI_Log_ClientAssetChanged;
                        break;
                    // The rename template holds two placeholders: 0 for one name and 1 for the
                    // other, taken from Argument[0] and Argument[1]. The digits are first turned
                    // into marker text and the markers are then replaced by the names. This stops
                    // a digit inside the first name from being caught by the second replacement.
                    case LogbookAction.RenameAgent:
                        {
                            try
                            {
                                String tmp = MUI_Log_Rename;
                                // Replacing the bare digits in place would corrupt names. With a
                                // template 0 -> 1, old name PC10 and new name PC20, replacing "0"
                                // gives PC10 -> 1, and replacing "1" then gives PCPC200 -> PC20.
                                // With markers, the template becomes 0+-()[] -> 1+-()[] and the
                                // result is PC10 -> PC20. Neither marker contains the other digit,
                                // so these two marking steps do not affect each other.
                                tmp = tmp.Replace("0", "0+-()[]");
                                tmp = tmp.Replace("1", "1+-()[]");
                                
                                // The text is produced only when exactly two arguments are
                                // present. With one, three or none, logDescription stays empty and
                                // the marked template is thrown away.
                                if (2 == mylogEntry.Argument.Count)
                                {
                                    // The first name goes in before the second marker is resolved.
                                    // A first name containing the literal text 1+-()[] would
                                    // therefore be altered by the next line. Any ordinary name,
                                    // including one with digits, passes through unchanged.
                                    tmp = tmp.Replace("0+-()[]", mylogEntry.Argument[0]);
                                    tmp = tmp.Replace("1+-()[]", mylogEntry.Argument[1]);
                                    logDescription = tmp;
                                }
                            }
                            catch
                            {}
                            
                        }
                        break;
                    case LogbookAction.DeleteAgent:
                        logDescription = MUI_Log_ClientDeleted;
                        break;
                    // SetAssetTag and ApplyAssetTag below map Failed and Success to the same two
                    // strings. Other results give an empty string.
                    case LogbookAction.SetAssetTag:
                        {
                            switch (mylogEntry.LogResult)
                            {
                                case LogbookResult.Failed:
                                    logDescription = MUI_Log_SetAssetTagFailed;
                                    break;
                                case LogbookResult.Success:
                                    logDescription = MUI_Log_SetAssetTagSuccess;
                                    break;
                            }
                        }
                        break;
                    case LogbookAction.ApplyAssetTag:
                        {
                            switch (mylogEntry.LogResult)
                            {
                                case LogbookResult.Failed:
                                    logDescription = MUI_Log_SetAssetTagFailed;
                                    break;
                                case LogbookResult.Success:
                                    logDescription = MUI_Log_SetAssetTagSuccess;
                                    break;
                            }
                        }
                        break;
                    // From here through AgentOffline, every case returns a fixed string and
                    // ignores both the result and the arguments.
                    case LogbookAction.ChangePassword:
                        logDescription = MUI_Log_ChangePassword;
                        break;
                    case LogbookAction.RemoteControlSleep:
                        logDescription = MUI_Log_Sleep;
                        break;
                    case LogbookAction.RemoteControlHibernate:
                        logDescription = MUI_Log_Hibernate;
                        break;
                    case LogbookAction.RemoteControlRestart:
                        logDescription = MUI_Log_Restart;
                        break;
                    case LogbookAction.RemoteControlShutdown:
                        logDescription = MUI_Log_Shutdown;
                        break;
                    case LogbookAction.RemoteControlWakeup:
                        logDescription = MUI_Log_Wake;
                        break;
                    case LogbookAction.RemoteControlPowerOn:
                        logDescription = MUI_Log_PowerOn;
                        break;
                    // Argument[0] is the task name, and every '0' in the template is replaced by
                    // it. Without an argument, the exact five-character sequence quote, zero,
                    // quote, space is deleted, so a template phrased as Task "0" triggered becomes
                    // Task triggered. A translation that does not contain that exact sequence is
                    // returned unchanged, 0 included.
                    case LogbookAction.TaskTrigger:
                        if (mylogEntry.Argument.Count > 0)
                            logDescription = MUI_Log_Task.Replace("0", mylogEntry.Argument[0]);
                        else
                            logDescription = MUI_Log_Task.Replace("\"0\" ", "");
                        break;
                    case LogbookAction.AgentOnline:
                        logDescription = MUI_Log_ClientOnline;
                        break;
                    case LogbookAction.AgentOffline:
                        logDescription = MUI_Log_ClientOffline;
                        break;
                    // A stand-alone certificate-mismatch event shows the reason text alone,
                    // without the pair prefix that the AddAgent case puts in front of it.
                    case LogbookAction.AgentCertificateNotMatch:
                        logDescription = MUI_Log_Pair_CertificateNotMatch;
                        break;
                    // The Deploy_* cases that follow only report failures. A Success, or any other
                    // result not tested, leaves the description empty, so successful deployment
                    // rows have no text from this method.
                    case LogbookAction.Deploy_Wallpapter:
                        if (LogbookResult.Failed == mylogEntry.LogResult)
                        {
                            logDescription = MUI_Log_Deploy_Wallpapter;
                        }
                        break;
                    case LogbookAction.Deploy_ScreenSaver:
                        if (LogbookResult.Failed == mylogEntry.LogResult)
                        {
                            logDescription = MUI_Log_Deploy_ScreenSaver;
                        }
                        break;
                    case LogbookAction.Deploy_HomePage:
                        if (LogbookResult.Failed == mylogEntry.LogResult)
                        {
                            logDescription = MUI_Log_Deploy_HomePage;
                        }
                        break;
                    // Autoplay has two failure texts: Failed means the enable could not be applied
                    // and DisableFailed means the disable could not be applied.
                    case LogbookAction.Deploy_Autoplay:
                        if (LogbookResult.Failed == mylogEntry.LogResult)
                        {
                            logDescription = MUI_Log_Deploy_Autoplay_Enable;
                        }
                        else if (LogbookResult.DisableFailed == mylogEntry.LogResult)
                        {
                            logDescription = MUI_Log_Deploy_Autoplay_Disable;
                        }
                        break;
                    case LogbookAction.Deploy_IE_Internet:
                        if (LogbookResult.Failed == mylogEntry.LogResult)
                        {
                            logDescription = MUI_Log_Deploy_IE_Internet;
                        }
                        break;
                    case LogbookAction.Deploy_IE_Intranet:
                        if (LogbookResult.Failed == mylogEntry.LogResult)
                        {
                            logDescription = MUI_Log_Deploy_IE_Intranet;
                        }
                        break;
                    case LogbookAction.Deploy_IE_Trusted:
                        if (LogbookResult.Failed == mylogEntry.LogResult)
                        {
                            logDescription = MUI_Log_Deploy_IE_Trusted;
                        }
                        break;
                    case LogbookAction.Deploy_IE_Restricted:
                        if (LogbookResult.Failed == mylogEntry.LogResult)
                        {
                            logDescription = MUI_Log_Deploy_IE_Restricted;
                        }
                        break;
                    case LogbookAction.Deploy_UserAccount:
                        if (LogbookResult.Failed == mylogEntry.LogResult)
                        {
                            logDescription = MUI_Log_Deploy_UserAccount;
                        }
                        break;
                    case LogbookAction.Deploy_Green_DimDisplay:
                        if (LogbookResult.Failed == mylogEntry.LogResult)
                        {
                            logDescription = MUI_Log_Deploy_Green_DimDisplay;
                        }
                        break;
                    case LogbookAction.Deploy_Green_TurnOffDisplay:
                        if (LogbookResult.Failed == mylogEntry.LogResult)
                        {
                            logDescription = MUI_Log_Deploy_Green_TurnOffDisplay;
                        }
                        break;
                    case LogbookAction.Deploy_Green_Sleep:
                        if (LogbookResult.Failed == mylogEntry.LogResult)
                        {
                            logDescription = MUI_Log_Deploy_Green_Sleep;
                        }
                        break;
                    case LogbookAction.Deploy_BIOS_SupervisiorPW:
                        if (LogbookResult.Failed == mylogEntry.LogResult)
                        {
                            logDescription = MUI_Log_Deploy_BIOS_SupervisiorPW;
                        }
                        break;
                    case LogbookAction.Deploy_BIOS_UserPW:
                        if (LogbookResult.Failed == mylogEntry.LogResult)
                        {
                            logDescription = MUI_Log_Deploy_BIOS_UserPW;
                        }
                        break;
                    case LogbookAction.Deploy_BIOS_BootSequence:
                        if (LogbookResult.Failed == mylogEntry.LogResult)
                        {
                            logDescription = MUI_Log_Deploy_BIOS_BootSequence;
                        }
                        break;
                    // The device-control Deploy cases use two separate if chains. LogResult holds
                    // a single value, so at most one of the four comparisons matches, and the
                    // second chain never overwrites a value set by the first. For example,
                    // DisableFailed_DeviceNotDetect skips the first chain and gives the USB
                    // disable text plus " (<no such device>)". Success matches nothing and leaves
                    // the description empty.
                    case LogbookAction.Deploy_DEVCTL_USB:
                        if (LogbookResult.Failed == mylogEntry.LogResult)
                        {
                            logDescription = MUI_Log_Deploy_DEVCTL_USB_Enable;
                        }
                        else if (LogbookResult.DisableFailed == mylogEntry.LogResult)
                        {
                            logDescription = MUI_Log_Deploy_DEVCTL_USB_Disable;
                        }

                        if (LogbookResult.DeviceNotDetect == mylogEntry.LogResult)
                        {
                            logDescription = MUI_Log_Deploy_DEVCTL_USB_Enable + MUI_Log_NoSuchDeivce;
                        }
                        else if (LogbookResult.DisableFailed_DeviceNotDetect == mylogEntry.LogResult)
                        {
                            logDescription = MUI_Log_Deploy_DEVCTL_USB_Disable + MUI_Log_NoSuchDeivce;
                        }
                        break;
                    // 3G follows the same four-way mapping as USB: Failed or DeviceNotDetect gives
                    // the enable text, DisableFailed or DisableFailed_DeviceNotDetect gives the
                    // disable text, and the DeviceNotDetect results add the suffix.
                    case LogbookAction.Deploy_DEVCTL_3G:
                        if (LogbookResult.Failed == mylogEntry.LogResult)
                        {
                            logDescription = MUI_Log_Deploy_DEVCTL_3G_Enable;
                        }
                        else if (LogbookResult.DisableFailed == mylogEntry.LogResult)
                        {
                            logDescription = MUI_Log_Deploy_DEVCTL_3G_Disable;
                        }
                        if (LogbookResult.DeviceNotDetect == mylogEntry.LogResult)
                        {
                            logDescription = MUI_Log_Deploy_DEVCTL_3G_Enable + MUI_Log_NoSuchDeivce;
                        }
                        else if (LogbookResult.DisableFailed_DeviceNotDetect == mylogEntry.LogResult)
                        {
                            logDescription = MUI_Log_Deploy_DEVCTL_3G_Disable + MUI_Log_NoSuchDeivce;
                        }
                        break;
                    // Bluetooth uses the same two-chain, four-result mapping as USB.
                    case LogbookAction.Deploy_DEVCTL_Bluetooth:
                        if (LogbookResult.Failed == mylogEntry.LogResult)
                        {
                            logDescription = MUI_Log_Deploy_DEVCTL_Bluetooth_Enable;
                        }
                        else if (LogbookResult.DisableFailed == mylogEntry.LogResult)
                        {
                            logDescription = MUI_Log_Deploy_DEVCTL_Bluetooth_Disable;
                        }
                        if (LogbookResult.DeviceNotDetect == mylogEntry.LogResult)
                        {
                            logDescription = MUI_Log_Deploy_DEVCTL_Bluetooth_Enable + MUI_Log_NoSuchDeivce;
                        }
                        else if (LogbookResult.DisableFailed_DeviceNotDetect == mylogEntry.LogResult)
                        {
                            logDescription = MUI_Log_Deploy_DEVCTL_Bluetooth_Disable + MUI_Log_NoSuchDeivce;
                        }
                        break;
                    // ODD uses the same mapping, so its no-such-device variants read "<cannot
                    // enable/disable ODD> (<no such device>)".
                    case LogbookAction.Deploy_DEVCTL_ODD:
                        if (LogbookResult.Failed == mylogEntry.LogResult)
                        {
                            logDescription = MUI_Log_Deploy_DEVCTL_ODD_Enable;
                        }
                        else if (LogbookResult.DisableFailed == mylogEntry.LogResult)
                        {
                            logDescription = MUI_Log_Deploy_DEVCTL_ODD_Disable;
                        }
                        if (LogbookResult.DeviceNotDetect == mylogEntry.LogResult)
                        {
                            logDescription = MUI_Log_Deploy_DEVCTL_ODD_Enable + MUI_Log_NoSuchDeivce;
                        }
                        else if (LogbookResult.DisableFailed_DeviceNotDetect == mylogEntry.LogResult)
                        {
                            logDescription = MUI_Log_Deploy_DEVCTL_ODD_Disable + MUI_Log_NoSuchDeivce;
                        }
                        break;
                    // LAN uses the same mapping as the other device-control deploy cases.
                    case LogbookAction.Deploy_DEVCTL_LAN:
                        if (LogbookResult.Failed == mylogEntry.LogResult)
                        {
                            logDescription = MUI_Log_Deploy_DEVCTL_LAN_Enable;
                        }
                        else if (LogbookResult.DisableFailed == mylogEntry.LogResult)
                        {
                            logDescription = MUI_Log_Deploy_DEVCTL_LAN_Disable;
                        }
                        if (LogbookResult.DeviceNotDetect == mylogEntry.LogResult)
                        {
                            logDescription = MUI_Log_Deploy_DEVCTL_LAN_Enable + MUI_Log_NoSuchDeivce;
                        }
                        else if (LogbookResult.DisableFailed_DeviceNotDetect == mylogEntry.LogResult)
                        {
                            logDescription = MUI_Log_Deploy_DEVCTL_LAN_Disable + MUI_Log_NoSuchDeivce;
                        }
                        break;
                    // WLAN uses the same mapping. Results other than the four failure kinds leave
                    // the text empty.
                    case LogbookAction.Deploy_DEVCTL_WLAN:
                        if (LogbookResult.Failed == mylogEntry.LogResult)
                        {
                            logDescription = MUI_Log_Deploy_DEVCTL_WLAN_Enable;
                        }
                        else if (LogbookResult.DisableFailed == mylogEntry.LogResult)
                        {
                            logDescription = MUI_Log_Deploy_DEVCTL_WLAN_Disable;
                        }
                        if (LogbookResult.DeviceNotDetect == mylogEntry.LogResult)
                        {
                            logDescription = MUI_Log_Deploy_DEVCTL_WLAN_Enable + MUI_Log_NoSuchDeivce;
                        }
                        else if (LogbookResult.DisableFailed_DeviceNotDetect == mylogEntry.LogResult)
                        {
                            logDescription = MUI_Log_Deploy_DEVCTL_WLAN_Disable + MUI_Log_NoSuchDeivce;
                        }
                        break;
                    // Card reader uses the same mapping.
                    case LogbookAction.Deploy_DEVCTL_CardReader:
                        if (LogbookResult.Failed == mylogEntry.LogResult)
                        {
                            logDescription = MUI_Log_Deploy_DEVCTL_CardReader_Enable;
                        }
                        else if (LogbookResult.DisableFailed == mylogEntry.LogResult)
                        {
                            logDescription = MUI_Log_Deploy_DEVCTL_CardReader_Disable;
                        }
                        if (LogbookResult.DeviceNotDetect == mylogEntry.LogResult)
                        {
                            logDescription = MUI_Log_Deploy_DEVCTL_CardReader_Enable + MUI_Log_NoSuchDeivce;
                        }
                        else if (LogbookResult.DisableFailed_DeviceNotDetect == mylogEntry.LogResult)
                        {
                            logDescription = MUI_Log_Deploy_DEVCTL_CardReader_Disable + MUI_Log_NoSuchDeivce;
                        }
                        break;
                    // Camera uses the same mapping, through the Carema-named fields.
                    case LogbookAction.Deploy_DEVCTL_Carema:
                        if (LogbookResult.Failed == mylogEntry.LogResult)
                        {
                            logDescription = MUI_Log_Deploy_DEVCTL_Carema_Enable;
                        }
                        else if (LogbookResult.DisableFailed == mylogEntry.LogResult)
                        {
                            logDescription = MUI_Log_Deploy_DEVCTL_Carema_Disable;
                        }
                        if (LogbookResult.DeviceNotDetect == mylogEntry.LogResult)
                        {
                            logDescription = MUI_Log_Deploy_DEVCTL_Carema_Enable + MUI_Log_NoSuchDeivce;
                        }
                        else if (LogbookResult.DisableFailed_DeviceNotDetect == mylogEntry.LogResult)
                        {
                            logDescription = MUI_Log_Deploy_DEVCTL_Carema_Disable + MUI_Log_NoSuchDeivce;
                        }
                        break;
                    // WiMax uses the same mapping.
                    case LogbookAction.Deploy_DEVCTL_WiMax:
                        if (LogbookResult.Failed == mylogEntry.LogResult)
                        {
                            logDescription = MUI_Log_Deploy_DEVCTL_WiMax_Enable;
                        }
                        else if (LogbookResult.DisableFailed == mylogEntry.LogResult)
                        {
                            logDescription = MUI_Log_Deploy_DEVCTL_WiMax_Disable;
                        }
                        if (LogbookResult.DeviceNotDetect == mylogEntry.LogResult)
                        {
                            logDescription = MUI_Log_Deploy_DEVCTL_WiMax_Enable + MUI_Log_NoSuchDeivce;
                        }
                        else if (LogbookResult.DisableFailed_DeviceNotDetect == mylogEntry.LogResult)
                        {
                            logDescription = MUI_Log_Deploy_DEVCTL_WiMax_Disable + MUI_Log_NoSuchDeivce;
                        }
                        break;
                    // eSATA puts all four comparisons in one else-if chain. Because only one can
                    // match, it gives the same results as the two-chain form used for the other
                    // devices.
                    case LogbookAction.Deploy_DEVCTL_eSATA:
                        {
                            if (LogbookResult.Failed == mylogEntry.LogResult)
                            {
                                logDescription = MUI_Log_Deploy_DEVCTL_eSATA_Enable;
                            }
                            else if (LogbookResult.DisableFailed == mylogEntry.LogResult)
                            {
                                logDescription = MUI_Log_Deploy_DEVCTL_eSATA_Disable;
                            }
                            else if (LogbookResult.DeviceNotDetect == mylogEntry.LogResult)
                            {
                                logDescription = MUI_Log_Deploy_DEVCTL_eSATA_Enable + MUI_Log_NoSuchDeivce;
                            }
                            else if (LogbookResult.DisableFailed_DeviceNotDetect == mylogEntry.LogResult)
                            {
                                logDescription = MUI_Log_Deploy_DEVCTL_eSATA_Disable + MUI_Log_NoSuchDeivce;
                            }
                        }
                        break;
                    // The installer entry ignores its result and always shows the agent
                    // software-deployment log text.
                    case LogbookAction.Apply_Installer:
                        logDescription = MUI_SWD_AgentLog;
                        break;
                    // Apply_* cases report both outcomes. Success picks the applied text and
                    // Failed picks a failure text. Any other result leaves the description empty.
                    case LogbookAction.Apply_Wallpapter:
                        {
                            switch (mylogEntry.LogResult)
                            {
                                case LogbookResult.Failed:
                                    logDescription = MUI_Log_Apply_SetWallpaper_Failed;
                                    break;
                                case LogbookResult.Success:
                                    logDescription = MUI_Log_Apply_SetWallpaper_Success;
                                    break;
                            }
                        }
                        break;
                    case LogbookAction.Apply_ScreenSaver:
                        {
                            switch (mylogEntry.LogResult)
                            {
                                case LogbookResult.Failed:
                                    logDescription = MUI_Log_Apply_SetScreenSaver_Failed;
                                    break;
                                case LogbookResult.Success:
                                    logDescription = MUI_Log_Apply_SetScreenSaver_Success;
                                    break;
                            }
                        }
                        break;
                    // A home-page apply failure reuses the deploy failure string, so a failed
                    // deploy and a failed apply show the same sentence.
                    case LogbookAction.Apply_HomePage:
                        {
                            switch (mylogEntry.LogResult)
                            {
                                case LogbookResult.Failed:
                                    logDescription = MUI_Log_Deploy_HomePage;
                                    break;
                                case LogbookResult.Success:
                                    logDescription = MUI_Log_Apply_SetHomePage_Success;
                                    break;
                            }
                        }
                        break;
                    // Autoplay handles four results: Success and DisableSuccess pick the
                    // applied-enable and applied-disable texts, while Failed and DisableFailed
                    // reuse the deploy failure texts.
                    case LogbookAction.Apply_Autoplay:
                        {
                            switch (mylogEntry.LogResult)
                            {
                                case LogbookResult.Failed:
                                    logDescription = MUI_Log_Deploy_Autoplay_Enable;
                                    break;
                                case LogbookResult.Success:
                                    logDescription = MUI_Log_Apply_EnableAutoplay_Success;
                                    break;
                                case LogbookResult.DisableFailed:
                                    logDescription = MUI_Log_Deploy_Autoplay_Disable;
                                    break;
                                case LogbookResult.DisableSuccess:
                                    logDescription = MUI_Log_Apply_DisableAutoplay_Success;
                                    break;
                            }
                        }
                        break;
                    // IE zone cases (Internet, Intranet, Trusted and, further down, Restricted)
                    // pair a reused deploy failure text with their own applied text.
                    case LogbookAction.Apply_IE_Internet:
                        {
                            switch (mylogEntry.LogResult)
                            {
                                case LogbookResult.Failed:
                                    logDescription = MUI_Log_Deploy_IE_Internet;
                                    break;
                                case LogbookResult.Success:
                                    logDescription = MUI_Log_Apply_SetInternet_Success;
                                    break;
                            }
                        }
                        break;
                    case LogbookAction.Apply_IE_Intranet:
                        {
                            switch (mylogEntry.LogResult)
                            {
                                case LogbookResult.Failed:
                                    logDescription = MUI_Log_Deploy_IE_Intranet;
                                    break;
                                case LogbookResult.Success:
                                    logDescription = MUI_Log_Apply_SetIntranet_Success;
                                    break;
                            }
                        }
                        break;
                    case LogbookAction.Apply_IE_Trusted:
                        {
                            switch (mylogEntry.LogResult)
                            {
                                case LogbookResult.Failed:
                                    logDescription = MUI_Log_Deploy_IE_Trusted;
                                    break;
                                case LogbookResult.Success:
                                    logDescription = MUI_Log_Apply_SetTrustedSite_Success;
                                    break;
                            }
                        }
                        break;
                    // Power settings (dim, turn off display, sleep) follow the same Failed/Success
                    // pattern.
                    case LogbookAction.Apply_Green_DimDisplay:
                        {
                            switch (mylogEntry.LogResult)
                            {
                                case LogbookResult.Failed:
                                    logDescription = MUI_Log_Deploy_Green_DimDisplay;
                                    break;
                                case LogbookResult.Success:
                                    logDescription = MUI_Log_Apply_SetDimDisplay_Success;
                                    break;
                            }
                        }
                        break;
                    case LogbookAction.Apply_Green_TurnOffDisplay:
                        {
                            switch (mylogEntry.LogResult)
                            {
                                case LogbookResult.Failed:
                                    logDescription = MUI_Log_Deploy_Green_TurnOffDisplay;
                                    break;
                                case LogbookResult.Success:
                                    logDescription = MUI_Log_Apply_SetTurnOffDisplay_Success;
                                    break;
                            }
                        }
                        break;
                    case LogbookAction.Apply_Green_Sleep:
                        {
                            switch (mylogEntry.LogResult)
                            {
                                case LogbookResult.Failed:
                                    logDescription = MUI_Log_Deploy_Green_Sleep;
                                    break;
                                case LogbookResult.Success:
                                    logDescription = MUI_Log_Apply_SetSleep_Success;
                                    break;
                            }
                        }
                        break;
                    case LogbookAction.Apply_IE_Restricted:
                        {
                            switch (mylogEntry.LogResult)
                            {
                                case LogbookResult.Failed:
                                    logDescription = MUI_Log_Deploy_IE_Restricted;
                                    break;
                                case LogbookResult.Success:
                                    logDescription = MUI_Log_Apply_SetRestrictedSite_Success;
                                    break;
                            }
                        }
                        break;
                    case LogbookAction.Apply_UserAccount:
                        {
                            switch (mylogEntry.LogResult)
                            {
                                case LogbookResult.Failed:
                                    logDescription = MUI_Log_Deploy_UserAccount;
                                    break;
                                case LogbookResult.Success:
                                    logDescription = MUI_Log_Apply_SetUserAccount_Success;
                                    break;
                            }
                        }
                        break;
                    // BIOS cases follow the same pattern. Failure texts come from the Deploy_BIOS
                    // fields.
                    case LogbookAction.Apply_BIOS_SupervisiorPW:
                        {
                            switch (mylogEntry.LogResult)
                            {
                                case LogbookResult.Failed:
                                    logDescription = MUI_Log_Deploy_BIOS_SupervisiorPW;
                                    break;
                                case LogbookResult.Success:
                                    logDescription = MUI_Log_Apply_SetSupervisiorPW_Success;
                                    break;
                            }
                        }
                        break;
                    case LogbookAction.Apply_BIOS_UserPW:
                        {
                            switch (mylogEntry.LogResult)
                            {
                                case LogbookResult.Failed:
                                    logDescription = MUI_Log_Deploy_BIOS_UserPW;
                                    break;
                                case LogbookResult.Success:
                                    logDescription = MUI_Log_Apply_SetUserPW_Success;
                                    break;
                            }
                        }
                        break;
                    case LogbookAction.Apply_BIOS_BootSequence:
                        {
                            switch (mylogEntry.LogResult)
                            {
                                case LogbookResult.Failed:
                                    logDescription = MUI_Log_Deploy_BIOS_BootSequence;
                                    break;
                                case LogbookResult.Success:
                                    logDescription = MUI_Log_Apply_SetBootSequence_Success;
                                    break;
                            }
                        }
                        break;
                    // Apply device-control cases map four results: Failed to the enable failure,
                    // DisableFailed to the disable failure, Success to the applied-enable text and
                    // DisableSuccess to the applied-disable text. For example, Apply_DEVCTL_3G
                    // with DisableSuccess returns MUI_Log_Apply_Disable3G_Success. Unlike the
                    // Deploy cases, the DeviceNotDetect results are not handled here and give an
                    // empty string.
                    case LogbookAction.Apply_DEVCTL_3G:
                        {
                            switch (mylogEntry.LogResult)
                            {
                                case LogbookResult.Failed:
                                    logDescription = MUI_Log_Deploy_DEVCTL_3G_Enable;
                                    break;
                                case LogbookResult.DisableFailed:
                                    logDescription = MUI_Log_Deploy_DEVCTL_3G_Disable;
                                    break;
                                case LogbookResult.Success:
                                    logDescription = MUI_Log_Apply_Enable3G_Success;
                                    break;
                                case LogbookResult.DisableSuccess:
                                    logDescription = MUI_Log_Apply_Disable3G_Success;
                                    break;
                            }
                        }
                        break;
                    case LogbookAction.Apply_DEVCTL_Bluetooth:
                        {
                            switch (mylogEntry.LogResult)
                            {
                                case LogbookResult.Failed:
                                    logDescription = MUI_Log_Deploy_DEVCTL_Bluetooth_Enable;
                                    break;
                                case LogbookResult.DisableFailed:
                                    logDescription = MUI_Log_Deploy_DEVCTL_Bluetooth_Disable;
                                    break;
                                case LogbookResult.Success:
                                    logDescription = MUI_Log_Apply_EnableBluetooth_Success;
                                    break;
                                case LogbookResult.DisableSuccess:
                                    logDescription = MUI_Log_Apply_DisableBluetooth_Success;
                                    break;
                            }
                        }
                        break;
                    case LogbookAction.Apply_DEVCTL_CardReader:
                        {
                            switch (mylogEntry.LogResult)
                            {
                                case LogbookResult.Failed:
                                    logDescription = MUI_Log_Deploy_DEVCTL_CardReader_Enable;
                                    break;
                                case LogbookResult.DisableFailed:
                                    logDescription = MUI_Log_Deploy_DEVCTL_CardReader_Disable;
                                    break;
                                case LogbookResult.Success:
                                    logDescription = MUI_Log_Apply_EnableCardReader_Success;
                                    break;
                                case LogbookResult.DisableSuccess:
                                    logDescription = MUI_Log_Apply_DisableCardReader_Success;
                                    break;
                            }
                        }
                        break;
                    case LogbookAction.Apply_DEVCTL_Carema:
                        {
                            switch (mylogEntry.LogResult)
                            {
                                case LogbookResult.Failed:
                                    logDescription = MUI_Log_Deploy_DEVCTL_Carema_Enable;
                                    break;
                                case LogbookResult.DisableFailed:
                                    logDescription = MUI_Log_Deploy_DEVCTL_Carema_Disable;
                                    break;
                                case LogbookResult.Success:
                                    logDescription = MUI_Log_Apply_EnableCamera_Success;
                                    break;
                                case LogbookResult.DisableSuccess:
                                    logDescription = MUI_Log_Apply_DisableCamera_Success;
                                    break;
                            }
                        }
                        break;
                    case LogbookAction.Apply_DEVCTL_LAN:
                        {
                            switch (mylogEntry.LogResult)
                            {
                                case LogbookResult.Failed:
                                    logDescription = MUI_Log_Deploy_DEVCTL_LAN_Enable;
                                    break;
                                case LogbookResult.DisableFailed:
                                    logDescription = MUI_Log_Deploy_DEVCTL_LAN_Disable;
                                    break;
                                case LogbookResult.Success:
                                    logDescription = MUI_Log_Apply_EnableLAN_Success;
                                    break;
                                case LogbookResult.DisableSuccess:
                                    logDescription = MUI_Log_Apply_DisableLAN_Success;
                                    break;
                            }
                        }
                        break;
                    // Audio has an Apply case, with the same four-result mapping, but no Deploy
                    // case, so Deploy-style audio entries fall through to an empty string.
                    case LogbookAction.Apply_DEVCTL_Audio:
                        {
                            switch (mylogEntry.LogResult)
                            {
                                case LogbookResult.Failed:
                                    logDescription = MUI_Log_Deploy_DEVCTL_Audio_Enable;
                                    break;
                                case LogbookResult.DisableFailed:
                                    logDescription = MUI_Log_Deploy_DEVCTL_Audio_Disable;
                                    break;
                                case LogbookResult.Success:
                                    logDescription = MUI_Log_Apply_EnableAudio_Success;
                                    break;
                                case LogbookResult.DisableSuccess:
                                    logDescription = MUI_Log_Apply_DisableAudio_Success;
                                    break;
                            }
                        }
                        break;
                    case LogbookAction.Apply_DEVCTL_ODD:
                        {
                            switch (mylogEntry.LogResult)
                            {
                                case LogbookResult.Failed:
                                    logDescription = MUI_Log_Deploy_DEVCTL_ODD_Enable;
                                    break;
                                case LogbookResult.DisableFailed:
                                    logDescription = MUI_Log_Deploy_DEVCTL_ODD_Disable;
                                    break;
                                case LogbookResult.Success:
                                    logDescription = MUI_Log_Apply_EnableODD_Success;
                                    break;
                                case LogbookResult.DisableSuccess:
                                    logDescription = MUI_Log_Apply_DisableODD_Success;
                                    break;
                            }
                        }
                        break;
                    case LogbookAction.Apply_DEVCTL_USB:
                        {
                            switch (mylogEntry.LogResult)
                            {
                                case LogbookResult.Failed:
                                    logDescription = MUI_Log_Deploy_DEVCTL_USB_Enable;
                                    break;
                                case LogbookResult.DisableFailed:
                                    logDescription = MUI_Log_Deploy_DEVCTL_USB_Disable;
                                    break;
                                case LogbookResult.Success:
                                    logDescription = MUI_Log_Apply_EnableUSB_Success;
                                    break;
                                case LogbookResult.DisableSuccess:
                                    logDescription = MUI_Log_Apply_DisableUSB_Success;
                                    break;
                            }
                        }
                        break;
                    case LogbookAction.Apply_DEVCTL_eSATA:
                        {
                            switch (mylogEntry.LogResult)
                            {
                                case LogbookResult.Failed:
                                    logDescription = MUI_Log_Deploy_DEVCTL_eSATA_Enable;
                                    break;
                                case LogbookResult.DisableFailed:
                                    logDescription = MUI_Log_Deploy_DEVCTL_eSATA_Disable;
                                    break;
                                case LogbookResult.Success:
                                    logDescription = MUI_Log_Apply_EnableeSATA_Success;
                                    break;
                                case LogbookResult.DisableSuccess:
                                    logDescription = MUI_Log_Apply_DisableeSATA_Success;
                                    break;
                            }
                        }
                        break;
                    case LogbookAction.Apply_DEVCTL_WLAN:
                        {
                            switch (mylogEntry.LogResult)
                            {
                                case LogbookResult.Failed:
                                    logDescription = MUI_Log_Deploy_DEVCTL_WLAN_Enable;
                                    break;
                                case LogbookResult.DisableFailed:
                                    logDescription = MUI_Log_Deploy_DEVCTL_WLAN_Disable;
                                    break;
                                case LogbookResult.Success:
                                    logDescription = MUI_Log_Apply_EnableWLAN_Success;
                                    break;
                                case LogbookResult.DisableSuccess:
                                    logDescription = MUI_Log_Apply_DisableWLAN_Success;
                                    break;
                            }
                        }
                        break;
                    // Serial and Parallel also appear only as Apply cases, using the shared
                    // four-result mapping.
                    case LogbookAction.Apply_DEVCTL_Serial:
                        {
                            switch (mylogEntry.LogResult)
                            {
                                case LogbookResult.Failed:
                                    logDescription = MUI_Log_Deploy_DEVCTL_Serial_Enable;
                                    break;
                                case LogbookResult.DisableFailed:
                                    logDescription = MUI_Log_Deploy_DEVCTL_Serial_Disable;
                                    break;
                                case LogbookResult.Success:
                                    logDescription = MUI_Log_Apply_EnableSerial_Success;
                                    break;
                                case LogbookResult.DisableSuccess:
                                    logDescription = MUI_Log_Apply_DisableSerial_Success;
                                    break;
                            }
                        }
                        break;
                    case LogbookAction.Apply_DEVCTL_Parallel:
                        {
                            switch (mylogEntry.LogResult)
                            {
                                case LogbookResult.Failed:
                                    logDescription = MUI_Log_Deploy_DEVCTL_Parallel_Enable;
                                    break;
                                case LogbookResult.DisableFailed:
                                    logDescription = MUI_Log_Deploy_DEVCTL_Parallel_Disable;
                                    break;
                                case LogbookResult.Success:
                                    logDescription = MUI_Log_Apply_EnableParallel_Success;
                                    break;
                                case LogbookResult.DisableSuccess:
                                    logDescription = MUI_Log_Apply_DisableParallel_Success;
                                    break;
                            }
                        }
                        break;
                }
            }
            catch
            {}

            // Either the chosen text or the initial empty string. A null is returned only if the
            // chosen cached string was itself null.
            return logDescription;
        }

        /// <summary>
        /// Returns the localized logs title cached at construction, for use as the export sheet
        /// name.
        /// </summary>
        public string GetLogSheetName()
        {
            return MUI_Log;
        }

        /// <summary>
        /// Builds the export header row in the order client, detail, time. A new array is created
        /// on every call, so a caller can change its copy without affecting others, while the
        /// strings inside are the shared cached ones.
        /// </summary>
        public string[] GetExportLogTitle()
        {
            String[] ExportLogTitle;

            ExportLogTitle = new String[] { MUI_Client, MUI_Detail, MUI_Time };
            return ExportLogTitle;
        }

    }
}
