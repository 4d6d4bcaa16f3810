using System;
using System.Management;
using LogMgr;
using CommLib;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Linq;
using System.Threading;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace SysEng
{
    public partial class WmiClass
    {
        /// <summary>
        /// Log shared by the methods; it stays null until GetACPIBIOSInstance or
        /// GetDiagnosticStatus creates it, which is why most catch blocks test it for null before
        /// writing.
        /// </summary>
        protected Log _log = null;

        /// <summary>
        /// True when the chassis was classed as desktop. GetACPIBIOSInstance sets it, and
        /// GetBootSequence and SetBootSequence read it to choose the group-based desktop path over
        /// the flat notebook call; if GetACPIBIOSInstance never runs it stays false and the
        /// notebook path is used.
        /// </summary>
        public bool bDT = false;
        /// <summary>
        /// Selects 12 password slots instead of 8 in SetAssetTag, CheckPassword, SetPassword,
        /// SetBootSequence and SetDevicePortState; the other password-taking methods always use 8
        /// slots whatever this flag says.
        /// </summary>
        public bool bPwdLen12 = false;
        public bool bLog = false;
        /// <summary>
        /// Overwritten from SystemSettings.Is64BitOperatingSystem when GetACPIBIOSInstance runs, so
        /// the initial true holds only until then.
        /// </summary>
        public bool bX64 = true;

        /// <summary>
        /// SetRandomKeyRequest sets this to WMI24 when no SecEvent arrives during its wait;
        /// otherwise that method leaves it unchanged.
        /// </summary>
        public BIOSSettings.WMIVersion verWMI;

        #region data structures private fields
        /// <summary>
        /// Parameter object reused by most methods; each of them fetches a new one from
        /// GetMethodParameters before setting properties, so no values carry over from an earlier
        /// call, but since it is a field, calls made at the same time on one object share it.
        /// </summary>
        ManagementBaseObject inParams = null;

        ManagementBaseObject inParams_SerialParallel = null;
        /// <summary>
        /// Parameter object for SetDiagnosticStatus only; GetDiagnosticStatus declares a local with
        /// the same name instead.
        /// </summary>
        ManagementBaseObject inParams_Diag = null;

        /// <summary>
        /// Default InvokeMethodOptions passed to most InvokeMethod calls; GetDevicePortState passes
        /// null instead, and the diagnostic and serial/parallel methods build their own options.
        /// </summary>
        InvokeMethodOptions op2 = new InvokeMethodOptions();

        /// <summary>
        /// Result of the latest InvokeMethod made through the shared fields; each method reads
        /// ReturnCode and its output properties from it right after the call.
        /// </summary>
        ManagementBaseObject outParams = null;

        /// <summary>
        /// Static, so the objects found by the search methods are shared by every WmiClass
        /// instance; until a search assigns a found instance they hold empty ManagementObject
        /// objects with no path.
        /// </summary>
        public static ManagementObject BIOSSettingInstance = new ManagementObject();
        /// <summary>
        /// Found by GetACPIBIOSInstance and searched for again by SetDiagnosticStatus and
        /// GetDiagnosticStatus; CheckPassword, SetPassword, GetBIOSSettings, SetBIOSSettings and
        /// the diagnostic calls invoke methods on it.
        /// </summary>
        public static ManagementObject UtilityFunctionInstance = new ManagementObject();
        /// <summary>
        /// The DataTrans object found by GetSecuredWMIInstance; the random-key methods and the
        /// encrypted-command methods invoke its SetBIOSSettings and GetBIOSSettings.
        /// </summary>
        public static ManagementObject SecureMethodInstance = new ManagementObject();
        public static ManagementObject SecureEventInstance = new ManagementObject();
        /// <summary>
        /// The APGeAction object found by GetSerialParallelWMIInstance; SetSerialParallelStatus and
        /// GetSerialParallelStatus call its SetFunction and GetFunction.
        /// </summary>
        public static ManagementObject SecureMethodInstance_SerialParallel = new ManagementObject();

        #endregion data structures

        #region color red
        public delegate void LocalOBRPushedHandler();
        #endregion color red

        /// <summary>
        /// 16-byte key filled by GetRandomKey. Its bytes form the first half of the SHA-1 input in
        /// every key-derivation method, so those methods only give the expected result after
        /// GetRandomKey has succeeded; IsRandomKeyNull reports whether it is still all zero.
        /// </summary>
        private byte[] btaryRandomKey = new byte[16];

        /// <summary>
        /// 24-byte result of EncryptBEOFDataFunction, which also copies the same bytes into the
        /// caller's array.
        /// </summary>
        public byte[] btaryBEOFData = new byte[24];

        /// <summary>
        /// Sixteen space-separated hex tokens; each derivation method splits it and places the
        /// tokens in reverse order after the random key to make a 32-byte hash input.
        /// </summary>
        private string szFixedKey = "00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00";
        /// <summary>
        /// Identifier in the 32-hex-digit form the Guid constructor accepts; GetBEOFTenderVersion
        /// and EncryptBEOFDataFunction embed its 16-byte form in their commands.
        /// </summary>
        private string szGuidEndOfProf = "795c4904e9d1444593fb17ab7bb10ee6";
        /// <summary>
        /// Per-device identifiers in the same hex form, chosen by DeviceID in SecuredGetDeviceState
        /// and EncryptDeviceStateDataFunction; a DeviceID without its own case there falls back to
        /// szGuidUsb.
        /// </summary>
        private string szGuid3G = "b191c1d656214322a8b323d1b8f9becc";
        private string szGuidUsb = "e884fd0732c24f87bbd820397b315d1a";
        private string szGuidBT = "9744bc8016544dae9a634d82006ae7d0";
        private string szGuidODD = "bce5ad82e4844874a01c8be567085931";
        private string szGuidLAN = "d3810e2d270a4d96a841a136ef9ed506";
        private string szGuidExpressCard = "fd1e977b4fd7452ca8a17483eba58603";
        private string szGuidCardReader = "7425907f9952481b8454230a882e6c6a";
        private string szGuidAudio = "fffa051afef942df90a2976e599651ff";
        private string szGuidCamera = "7198fd3227334d53b92808a1c868c20c";
        private string szGuidFingerPrint = "309aab36fe4d43a3be90f1eba74c8da7";
        private string szGuidWimax = "870744e5edad4dd4a2ef5ac99ba2c833";
        private string szGuidWLAN = "b4a5290d7a4e430595a8b1b5080770bc";

        #region private dllinfo
        /// <summary>
        /// Win32 call that maps a character to its keyboard scan code in the low word and shift
        /// state in the high word; every password is sent to the BIOS as these values, one per
        /// character, never as text.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "OemKeyScan")]
        private static extern uint OemKeyScan(
                                         ushort wOemChar
        );

        /// <summary>
        /// Win32 call that writes a key and value under a section of an INI file, returning false
        /// on failure.
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern bool WritePrivateProfileString(
                                            string lpAppName, string lpKeyName, string lpString, string lpFileName);
        #endregion private dllinfo

        #region Private members
        /// <summary>
        /// Event indicated the random key is ready
        /// </summary>
        public EventHandler<EventArgs> RandomKeyReadyReceiver;

        /// <summary>
        /// Flag to indicate if Event received.
        /// </summary>
        private bool bReceiveEvent = false;

        /// <summary>
        /// Function to return the error string for each error code in BIOS WMI function excecution
        /// </summary>
        /// <param name="nErrorCode"> Function execution error code retrun form BIOS </param>
        /// <returns> Return the corresponding WMI function execution error string. </returns>
        public string GetErrorReason(int nErrorCode)
        {
            // Codes 1 to 4 get plain texts, while 225 to 231 and 239 get texts tagged [Secured];
            // any other value, 0 included, falls to "Unknown error.", so callers pass only failing
            // codes. Example: GetErrorReason(2) returns "Incorrect password.".
            string szReason = "";

            switch (nErrorCode)
            {
                case 1:
                    szReason = "Control method nor support.";
                    break;
                case 2:
                    szReason = "Incorrect password.";
                    break;
                case 3:
                    szReason = "Incorrect parameters.";
                    break;
                case 4:
                    szReason = "No user default found.";
                    break;
                case 225:
                    szReason = "[Secured] Function not support.";
                    break;
                case 226:
                    szReason = "[Secured] Undefined device.";
                    break;
                case 227:
                    szReason = "[Secured] EC no respond.";
                    break;
                case 228:
                    szReason = "[Secured] Invalid parameter.";
                    break;
                case 229:
                    szReason = "[Secured] Decrypt error.";
                    break;
                case 230:
                    szReason = "[Secured] Key expired.";
                    break;
                case 231:
                    szReason = "[Secured] Data error.";
                    break;
                case 239:
                    szReason = "[Secured] Unexpected error.";
                    break;
                default:
                    szReason = "Unknown error.";
                    break;
            }

            return szReason;
        }

        /// <summary>
        /// Function to identify desktop or notebook
        /// </summary>
        /// <returns> Return the type of system hardware, true is desktop, false is notebook </returns>
        public bool GetSystemType()
        {
            // Local flag that shadows the bDT field; this method only returns its result, and
            // GetACPIBIOSInstance is what stores it in the field.
            bool bDT = false;

            try
            {
                ManagementScope mgntScope = null;
                ConnectionOptions options = null;
                options = new System.Management.ConnectionOptions();
                // Impersonation lets WMI act under the caller's identity and EnablePrivileges
                // turns on the caller's privileges for the calls; each connection in this class
                // uses the same two options.
                options.Impersonation = System.Management.ImpersonationLevel.Impersonate;
                options.EnablePrivileges = true;
                // The enclosure comes from root\cimv2, the standard Windows namespace, while the
                // BIOS classes used later live in root\WMI.
                mgntScope = new System.Management.ManagementScope(@"\root\cimv2", options);
                mgntScope.Connect();

                System.Management.WqlObjectQuery oq = new System.Management.WqlObjectQuery("select * from Win32_SystemEnclosure");
                System.Management.ManagementObjectSearcher OS_moSearcher = new System.Management.ManagementObjectSearcher(mgntScope, oq);
                System.Management.ManagementObject fox = new System.Management.ManagementObject();

                short nChassisType = 0;
                // Only the first enclosure returned and the first entry of its ChassisTypes array
                // are used; with no enclosure at all the type stays 0, which is not in the desktop
                // list, so the result is false.
                foreach (ManagementObject strMgnt in OS_moSearcher.Get())
                {
                    if (strMgnt != null)
                    {
                        // A null or empty ChassisTypes array makes this line throw, and the catch
                        // below then reports notebook (false).
                        short[] chassisType = strMgnt.Properties["ChassisTypes"].Value as short[];
                        nChassisType = chassisType[0];
                        break;
                    }
                }
                OS_moSearcher.Dispose();

                if (_log != null)
                {
                    _log.WriteLog(LogLevel.Debug, "GetSystemType() Win32_SystemEnclosure ChassisTypes is: " + nChassisType.ToString());
                }

                // Chassis types 3, 4, 6 and 7 count as desktop; any other value, for example 10,
                // gives false.
                if (3 == nChassisType ||
                    4 == nChassisType ||
                    6 == nChassisType ||
                    7 == nChassisType)
                {
                    bDT = true;
                }
            }
            catch (Exception ex)
            {
                string ef = "Excpetion: " + ex.Message;
                // Any failure, from connecting to reading the property, yields false, so a machine
                // whose enclosure cannot be read is handled as a notebook.
                bDT = false;
            }

            return bDT;
        }

        /// <summary>
        /// Function to identify WMI version is 2.9 or less than 2.9
        /// </summary>
        /// <param name="MajorVer"> Return the Major version of SMBIOS using system. </param>
        /// <param name="MinorVer"> Return the Minor version of SMBIOS using system. </param>
        /// <returns> Return successfully get ACPI BIOS WMI instance or not. </returns>
        public bool GetWMIVersion(ref int MajorVer, ref int MinorVer)
        {
            // Returns true whenever the table was read without an exception, even when no type 172
            // structure exists; MajorVer and MinorVer then keep the caller's values, which are 0
            // when GetACPIBIOSInstance calls it.
            bool bResult = false;

            try
            {
                ManagementScope mgntScope = null;
                ConnectionOptions options = null;
                options = new System.Management.ConnectionOptions();
                options.Impersonation = System.Management.ImpersonationLevel.Impersonate;
                options.EnablePrivileges = true;
                // The raw SMBIOS table is read from root\WMI, unlike the enclosure query in
                // GetSystemType.
                mgntScope = new System.Management.ManagementScope(@"\root\wmi", options);
                mgntScope.Connect();

                // Gets the MSSMBios_RawSMBiosTables instance which is only supported on WMI-capable(SMBIOS 2.6) BIOS.
                System.Management.WqlObjectQuery oq = new System.Management.WqlObjectQuery("select * from MSSMBios_RawSMBiosTables");
                System.Management.ManagementObjectSearcher OS_moSearcher = new System.Management.ManagementObjectSearcher(mgntScope, oq);

                int uiStructureLen = 0;
                // Size gives the table length in bytes; only the first instance returned is used.
                foreach (ManagementObject strMgnt in OS_moSearcher.Get())
                {
                    if (strMgnt != null)
                    {
                        // Size is converted through its string form, so any numeric WMI type it
                        // arrives as is accepted.
                        uiStructureLen = Convert.ToInt32(strMgnt.Properties["Size"].Value.ToString());
                        break;
                    }
                }

                if (uiStructureLen > 0)
                {
                    byte[] structurePoint_tmp = new byte[uiStructureLen];
                    // The query runs a second time to read the SMBiosData bytes of the same first
                    // instance.
                    foreach (ManagementObject strMgnt in OS_moSearcher.Get())
                    {
                        if (strMgnt != null)
                        {
                            structurePoint_tmp = strMgnt.Properties["SMBiosData"].Value as byte[];
                            break;
                        }
                    }

                    // Walks the table one structure at a time: uiSpan counts consumed bytes, and
                    // after each step the remaining bytes are shifted to the front of
                    // structurePoint_tmp so the structure being handled always starts at index 0.
                    for (int uiSpan = 0; uiSpan < uiStructureLen; )
                    {
                        // Byte 0 of a structure is its type and byte 1 the length of its formatted
                        // part; a string set follows that ends with two zero bytes.
                        byte uType = structurePoint_tmp[0];
                        byte uLength = structurePoint_tmp[1];
                        byte[] tmpBuf = new byte[uiStructureLen + 1];

                        // Copy unformed string
                        System.Array.Copy(structurePoint_tmp, uLength, tmpBuf, 0, uiStructureLen - uLength);

                        // Find the end of the structure more than 2 bytes zero is the end of structure
                        for (int uiFind = 0; true; uiFind++)
                        {
                            // Searches the string set for the double zero. Example: a structure of
                            // length 0x18 followed by 'A', 'B', 0, 0 gives uiFind = 2 and consumes
                            // 0x18 + 2 + 2 = 28 bytes; a structure with no strings has 0, 0 at
                            // once, so uiFind = 0 and it consumes its length + 2.
                            if (0 == tmpBuf[uiFind] && 0 == tmpBuf[uiFind + 1])
                            {
                                uiSpan = uiSpan + uLength + uiFind + 2;
                                // Shifts the rest of the table left over the consumed structure;
                                // the loop ends once uiSpan reaches the table length, so bytes
                                // left past the new end are not read as structures.
                                System.Array.Copy(structurePoint_tmp, uLength + uiFind + 2, structurePoint_tmp, 0, uiStructureLen - (uLength + uiFind + 2));
                                break;
                            }
                        }

                        // WMI spec structure
                        if (172 == structurePoint_tmp[0])
                        {
                            MajorVer = structurePoint_tmp[4];
                            MinorVer = structurePoint_tmp[5];
                        }
                    }
                }
                OS_moSearcher.Dispose();

                bResult = true;
            }
            catch (Exception ex)
            {
                // Any exception makes the method return false; MajorVer and MinorVer may already
                // have been set by then.
                string ef = "Excpetion: " + ex.Message;
                bResult = false;
            }

            return bResult;
        }

        #endregion Private members

        #region Public members

        /// <summary>
        /// Constructor to initialize member data.
        /// </summary>
        public WmiClass()
        {
        }

        /// <summary>
        /// Function to get the ACPI BIOS WMI instance and environment
        /// </summary>
        /// <param name="szErrorReason"> Return error message of the operation execution </param>
        /// <returns> Return whether successfully allocate ACPI BIOS WMI </returns>
        public bool GetACPIBIOSInstance(ref string szErrorReason, bool bConsole)
        {

            // Creates the log that the other methods write to; until this line runs, _log is null
            // and their catch blocks skip logging.
            _log = new LogMgr.Log("WmiClass.txt", bConsole);
            _log.WriteLog(LogMgr.LogLevel.Debug, "GetACPIBIOSInstance() Starts");
            // Log creation and these detections run before the try block, so an exception here
            // reaches the caller instead of szErrorReason; GetSystemType and GetWMIVersion catch
            // their own errors and report false.
            bX64 = SystemSettings.Is64BitOperatingSystem;
            bDT = GetSystemType();
            // Desktop rule: major 2 with minor 9 or more, or any major above 2, selects 12 slots.
            // Examples: 2.9 gives 12, 2.8 gives 8, 3.0 gives 12 and 1.5 gives 8.
            if (bDT) // Desktop
            {
                _log.WriteLog(LogMgr.LogLevel.Debug, "Desktop.");

                // Major.Minor SMBIOS or WMI spec
                int MajorVer = 0;
                int MinorVer = 0;
                // GetWMIVersion can succeed without finding a type 172 structure; the versions
                // then stay 0 and both the desktop and notebook branches pick 8 slots.
                if (GetWMIVersion(ref MajorVer, ref MinorVer))
                {
                    _log.WriteLog(LogMgr.LogLevel.Debug, "MajorVer = " + MajorVer + " MinorVer = " + MinorVer);

                    if ((2 == MajorVer) && (9 <= MinorVer))
                    {
                        bPwdLen12 = true;
                        _log.WriteLog(LogMgr.LogLevel.Debug, " version >= 2.9 WMI spec (password 12 byte).");
                    }
                    else if ((2 == MajorVer) && (9 > MinorVer))
                    {
                        bPwdLen12 = false;
                        _log.WriteLog(LogMgr.LogLevel.Debug, " version < 2.9 WMI spec (password 8 byte).");
                    }
                    else if (2 < MajorVer)
                    {
                        bPwdLen12 = true;
                        _log.WriteLog(LogMgr.LogLevel.Debug, " version >= 3.x WMI spec (password 12 byte).");
                    }
                    else
                    {
                        bPwdLen12 = false;
                        _log.WriteLog(LogMgr.LogLevel.Debug, " version <= 1.x WMI spec (password 8 byte).");
                    }
                }
                else
                {
                    bPwdLen12 = false;
                    _log.WriteLog(LogMgr.LogLevel.Debug, "GetWMIVersion fail.");
                    _log.WriteLog(LogMgr.LogLevel.Debug, "WMI spec (password 8 byte).");
                }
            }
            else // Notebook
            {
                // Notebook rule accepts 12 slots from version 2.2 on, so a reported 2.5 gives 12
                // here but 8 on a desktop.
                _log.WriteLog(LogMgr.LogLevel.Debug, "Notebook.");
                int MajorVer = 0;
                int MinorVer = 0;
                if (GetWMIVersion(ref MajorVer, ref MinorVer))
                {
                    _log.WriteLog(LogMgr.LogLevel.Debug, string.Format("GetWMIVersion OK. MajorVer:{0} , MinorVer:{1}",
                                                                        MajorVer.ToString(), MinorVer.ToString()));
                    if (MajorVer > 2)
                    {
                        _log.WriteLog(LogMgr.LogLevel.Debug, "New WMI spec (password 12 byte).");
                        bPwdLen12 = true;
                    }
                    else if ((MajorVer == 2) && (MinorVer >= 2))
                    {
                        _log.WriteLog(LogMgr.LogLevel.Debug, "New WMI spec (password 12 byte).");
                        bPwdLen12 = true;

                    }
                    else
                    {
                        _log.WriteLog(LogMgr.LogLevel.Debug, "Old WMI spec (password 8 byte).");
                        bPwdLen12 = false;
                    }
                }
                else
                {
                    // A failed version read falls back to 8 slots on either platform.
                    bPwdLen12 = false;
                    _log.WriteLog(LogMgr.LogLevel.Debug, "GetWMIVersion fail.");
                    _log.WriteLog(LogMgr.LogLevel.Debug, "Old WMI spec (password 8 byte).");
                }
            }

            try
            {
                ManagementScope mgntScope = null;
                ConnectionOptions options = null;
                options = new System.Management.ConnectionOptions();
                options.Impersonation = System.Management.ImpersonationLevel.Impersonate;
                options.EnablePrivileges = true;
                mgntScope = new System.Management.ManagementScope(@"\root\WMI", options);
                mgntScope.Connect();


                // get all information in BIOSSetting mehods and properties

                System.Management.WqlObjectQuery oq = new System.Management.WqlObjectQuery("select * from BIOSSetting");
                // Keeps the first BIOSSetting object that has an InstanceName in the static field;
                // if none is found the field keeps its earlier object and the method still returns
                // true.
                System.Management.ManagementObjectSearcher OS_moSearcher = new System.Management.ManagementObjectSearcher(mgntScope, oq);
                foreach (ManagementObject strMgnt in OS_moSearcher.Get())
                {
                    if (strMgnt != null && strMgnt["InstanceName"] != null)
                    {
                        string val = strMgnt["InstanceName"].ToString();
                        BIOSSettingInstance = strMgnt;
                        break;
                    }
                }
                OS_moSearcher.Dispose();

                _log.WriteLog(LogMgr.LogLevel.Debug, "START Utility.");

                // Get the UtilityFunction instance
                oq = new System.Management.WqlObjectQuery("select * from UtilityFunction");
                // Same search for UtilityFunction, with the same rule when nothing is found.
                OS_moSearcher = new System.Management.ManagementObjectSearcher(mgntScope, oq);

                foreach (ManagementObject strMgnt in OS_moSearcher.Get())
                {
                    if (strMgnt != null && strMgnt["InstanceName"] != null)
                    {
                        string val = strMgnt["InstanceName"].ToString();
                        UtilityFunctionInstance = strMgnt;
                        break;
                    }
                }
                OS_moSearcher.Dispose();

                _log.WriteLog(LogMgr.LogLevel.Debug, "END Utility.");
            }
            catch (Exception ex)
            {
                // Only failures from the connection and the two searches reach this catch; they
                // fill szErrorReason and return false.
                szErrorReason = "Excpetion: " + ex.Message;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Function to check password existence
        /// </summary>
        /// <param name="PasswordType"> Administration or user </param>
        /// <param name="bPasswordExist"> Flag to indicate password existant </param>
        /// <param name="szErrorReason"> Return error message of the operation execution </param>
        /// <returns> Return whether CheckPasswordExist successfully excuted </returns>
        public bool CheckPasswordExistence(PasswordType PasswordType, ref bool bPasswordExist, ref string szErrorReason)
        {
            // Any PasswordType other than Administrator is queried as USER.
            string szCommand = "";

            try
            {
                //build parameter
                if (PasswordType == PasswordType.Administrator)
                {
                    szCommand = "ADMIN";
                }
                else
                {
                    szCommand = "USER";
                }

                // GetMethodParameters gives a new parameter object for the named method, so
                // earlier values in the shared inParams field play no part.
                this.inParams = BIOSSettingInstance.GetMethodParameters("CheckPasswordExist");
                this.inParams.SetPropertyValue("Command", szCommand);

                // excute WMI
                this.outParams = BIOSSettingInstance.InvokeMethod(
                    "CheckPasswordExist",
                    this.inParams,
                    this.op2);

                // Return False if execute error
                if (Convert.ToInt32(this.outParams["ReturnCode"]) != 0)
                {
                    // A non-zero ReturnCode leaves bPasswordExist as the caller passed it and
                    // reports the text from GetErrorReason.
                    szErrorReason = this.GetErrorReason(Convert.ToInt32(this.outParams["ReturnCode"]));
                    return false;
                }
                else
                {
                    // get the value of paassword existence
                    if (Convert.ToInt32(this.outParams["PasswordExists"]) == 1)
                    {
                        // Only a PasswordExists value of exactly 1 counts as set; 0 or any other
                        // number gives false.
                        bPasswordExist = true;
                    }
                    else
                    {
                        bPasswordExist = false;
                    }
                }
            }
            catch (Exception ex)
            {
                if (_log != null)
                {
                    _log.WriteLog(LogLevel.Error, "CheckPasswordExistence(). ex:" + ex.Message);
                }
                // On an exception szErrorReason is not filled; the message goes only to the log,
                // and only if GetACPIBIOSInstance has created it.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Function to get power on password set or not.
        /// </summary>
        /// <param name="bEnable"> Flag to indicate poweron password enable status </param>
        /// <param name="szErrorReason"> Return error message of the operation execution </param>
        /// <returns> Return whether GetPowerOnPasswordStatus successfully excuted </returns>
        public bool GetPowerOnPasswordStatus(ref bool bEnable, ref string szErrorReason)
        {
            try
            {
                // GetPowerOnPasswordStatus takes no input, so null is passed in place of a
                // parameter object.
                this.outParams = BIOSSettingInstance.InvokeMethod(
                    "GetPowerOnPasswordStatus",
                    null,
                    this.op2);

                // check error code
                int nReturnCode = Convert.ToInt32(this.outParams["ReturnCode"]);
                if (nReturnCode != 0)
                {
                    szErrorReason = this.GetErrorReason(nReturnCode);
                    return false;
                }

                // get the value of power-on password status
                if (Convert.ToInt32(this.outParams["PowerOnPasswordStatus"]) == 1)
                {
                    // Status 1 means enabled; every other value reads as disabled.
                    bEnable = true;
                }
                else
                {
                    bEnable = false;
                }
            }
            catch (Exception ex)
            {
                if (_log != null)
                {
                    _log.WriteLog(LogLevel.Error, "GetPowerOnPasswordStatus(). ex:" + ex.Message);
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// Function to set poweron password enable/disable
        /// </summary>
        /// <param name="szSuperPassword"> Super password </param>
        /// <param name="bEnable"> Flag to indicate enable/disable </param>
        /// <param name="szErrorReason"> Return error message of the operation execution </param>
        /// <returns> Return whether SetPowerOnPasswordStatus successfully excuted </returns>
        public bool SetPowerOnPasswordStatus(string szSuperPassword, bool bEnable, ref string szErrorReason)
        {
            // The password is converted before the try block, so a null szSuperPassword throws
            // NullReferenceException to the caller rather than returning false.
            int nPwdLen = 0;
            char[] pwdChar = new char[8];
            uint[] pwdWChar = new uint[8];

            // Handle SuperPassword
            nPwdLen = szSuperPassword.ToCharArray().Length;
            // Caps the length at 8; for example "secret123" (9 characters) sends PasswordLen 8 and
            // drops the final '3'.
            if (nPwdLen >= 8)
            {
                nPwdLen = 8;
            }

            pwdChar = szSuperPassword.ToCharArray(); // Get char array

            // Fills all 8 slots: characters below nPwdLen become OemKeyScan values and the
            // remaining slots are 0, so "abc" gives three scan values followed by five zeros. This
            // method always uses 8 slots, whatever bPwdLen12 says.
            for (int nIdx = 0; nIdx < 8; nIdx++)
            {
                if (nIdx < nPwdLen)
                {
                    pwdWChar[nIdx] = OemKeyScan(Convert.ToUInt16(pwdChar[nIdx]));
                }
                else
                {
                    pwdWChar[nIdx] = 0;
                }
            }

            try
            {
                // build parameter
                this.inParams = BIOSSettingInstance.GetMethodParameters("SetPowerOnPasswordStatus");
                // PasswordLen tells the BIOS how many of the 8 slots hold real characters; an
                // empty password sends 0 and eight zero slots.
                this.inParams.SetPropertyValue("PasswordLen", nPwdLen);
                this.inParams.SetPropertyValue("Password", pwdWChar);
                this.inParams.SetPropertyValue("PowerOnPasswordStatus", bEnable);

                // excute WMI
                this.outParams = BIOSSettingInstance.InvokeMethod(
                    "SetPowerOnPasswordStatus",
                    this.inParams,
                    this.op2);

                // Return False if execute error
                if (Convert.ToInt32(this.outParams["ReturnCode"]) != 0)
                {
                    szErrorReason = this.GetErrorReason(Convert.ToInt32(this.outParams["ReturnCode"]));
                    return false;
                }
            }
            catch (Exception ex)
            {
                if (_log != null)
                {
                    _log.WriteLog(LogLevel.Error, "SetPowerOnPasswordStatus(). ex:" + ex.Message);
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// Function to get group boot sequence.
        /// </summary>
        /// <param name="nHddOrder"> Boot order of hard disk peripheral class group </param>
        /// <param name="nOddOrder"> Boot order of CD/DVD Rom peripheral class group </param>
        /// <param name="nLanOrder"> Boot order of LAN peripheral group </param>
        /// <param name="nRemovableOrder"> Boot order of Removable peripheral class group </param>
        /// <param name="szErrorReason"> Return error message of the operation execution </param>
        /// <returns> Return whether GetGroupBootSequence successfully excuted </returns>
        public bool GetGroupBootSequence(ref byte nHddOrder, ref byte nOddOrder, ref byte nLanOrder, ref byte nRmv, ref string szErrorReason)
        {
            try
            {
                // The BIOS returns one order number per group (HDD, ODD, LAN, RMV); the ref
                // outputs change only when ReturnCode is 0.
                this.outParams = BIOSSettingInstance.InvokeMethod(
                    "GetGroupBootSequence",
                    null,
                    this.op2);

                // Return False if execute error
                if (Convert.ToInt32(this.outParams["ReturnCode"]) == 0)
                {
                    // Convert.ToByte throws OverflowException for a value above 255, and the catch
                    // then returns false with szErrorReason unchanged.
                    nHddOrder = Convert.ToByte(this.outParams["HDD"]);
                    nOddOrder = Convert.ToByte(this.outParams["ODD"]);
                    nLanOrder = Convert.ToByte(this.outParams["LAN"]);
                    nRmv = Convert.ToByte(this.outParams["RMV"]);
                }
                else
                {
                    szErrorReason = this.GetErrorReason(Convert.ToInt32(this.outParams["ReturnCode"]));
                    return false;
                }
            }
            catch (Exception ex)
            {
                if (_log != null)
                {
                    _log.WriteLog(LogLevel.Error, "GetGroupBootSequence(). ex:" + ex.Message);
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// Function to set group boot sequence
        /// </summary>
        /// <param name="szSuperPassword"> Super password </param>
        /// <param name="nHddOrder"> Boot order of hard disk peripheral class group </param>
        /// <param name="nOddOrder"> Boot order of CD/DVD Rom peripheral class group </param>
        /// <param name="nLanOrder"> Boot order of LAN peripheral group </param>
        /// <param name="nRemovableOrder"> Boot order of Removable peripheral class group </param>
        /// <param name="szErrorReason"> Return error message of the operation execution </param>
        /// <returns> Return whether SetGroupBootSequence successfully excuted </returns>
        public bool SetGroupBootSequence(string szSuperPassword, byte nHddOrder, byte nOddOrder, byte nLanOrder, byte nRmv, ref string szErrorReason)
        {
            // Same 8-slot password encoding as the other fixed-length setters, except that the
            // length is kept as a short when sent as PasswordLen.
            short nPwdLen = 0;
            char[] pwdChar = new char[8];
            uint[] pwdWChar = new uint[8];

            // Handle SuperPassword
            nPwdLen = (short)szSuperPassword.ToCharArray().Length;
            if (nPwdLen >= 8)
            {
                nPwdLen = 8;
            }

            pwdChar = szSuperPassword.ToCharArray(); // Get char array

            for (int nIdx = 0; nIdx < 8; nIdx++)
            {
                if (nIdx < nPwdLen)
                {
                    pwdWChar[nIdx] = OemKeyScan(Convert.ToUInt16(pwdChar[nIdx]));
                }
                else
                {
                    pwdWChar[nIdx] = 0;
                }
            }

            try
            {
                // build parameter
                this.inParams = BIOSSettingInstance.GetMethodParameters("SetGroupBootSequence");
                this.inParams.SetPropertyValue("PasswordLen", nPwdLen);
                this.inParams.SetPropertyValue("Password", pwdWChar);

                // Each group receives the order number the caller supplies; this method does not
                // compare the four numbers with each other.
                this.inParams.SetPropertyValue("HDD", nHddOrder);
                this.inParams.SetPropertyValue("ODD", nOddOrder);
                this.inParams.SetPropertyValue("LAN", nLanOrder);
                this.inParams.SetPropertyValue("RMV", nRmv);

                // excute WMI
                this.outParams = BIOSSettingInstance.InvokeMethod(
                    "SetGroupBootSequence",
                    this.inParams,
                    this.op2);

                // Return False if execute error
                if (Convert.ToInt32(this.outParams["ReturnCode"]) != 0)
                {
                    szErrorReason = this.GetErrorReason(Convert.ToInt32(this.outParams["ReturnCode"]));
                    return false;
                }
            }
            catch (Exception ex)
            {
                if (_log != null)
                {
                    _log.WriteLog(LogLevel.Error, "SetGroupBootSequence(). ex:" + ex.Message);
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// Function to get detail boot order in the boot peripheral class group.
        /// </summary>
        /// <param name="szCommand"> Group name: HDD / ODD / LAN / RMV </param>
        /// <param name="szErrorReason"> Return error message of the operation execution </param>
        /// <param name="bDevBootPriority"> Boot priority array for each device in this boot peripheral class group </param>
        /// <param name="nDevCount"> Total count of devices in this boot peripheral class group </param>
        /// <returns> Return whether GetDeviceBootPriority successfully excuted </returns>
        public bool GetDeviceBootPriority(string szCommand, ref string szErrorReason, ref byte[] bDevBootPriority, ref int nDevCount)
        {
            try
            {
                // build parameter
                this.inParams = BIOSSettingInstance.GetMethodParameters("GetDeviceBootPriority");
                // szCommand names the group to read, for example "HDD" or "ODD" as GetBootSequence
                // passes.
                this.inParams.SetPropertyValue("Command", szCommand);

                // excute WMI
                this.outParams = BIOSSettingInstance.InvokeMethod(
                    "GetDeviceBootPriority",
                    this.inParams,
                    this.op2);

                // Return False if execute error
                if (Convert.ToInt32(this.outParams["ReturnCode"]) != 0)
                {
                    szErrorReason = this.GetErrorReason(Convert.ToInt32(this.outParams["ReturnCode"]));
                    return false;
                }
                // get the value of boot order
                else
                {
                    byte[] bDevOrder = new byte[17];
                    byte[] cBlank = new byte[16];
                    bDevOrder = (byte[])this.outParams["DeviceBootPriority"];

                    // Copies entries into the caller's array up to and including the first 0xff,
                    // and nDevCount becomes that 0xff's index, i.e. the number of devices before
                    // it. Example: {3, 1, 2, 0xff, ...} copies four bytes and sets nDevCount = 3.
                    // If no 0xff appears, the whole array is copied and nDevCount keeps its
                    // incoming value.
                    for (int nOrderIndex = 0; nOrderIndex < bDevOrder.Length; nOrderIndex++)
                    {
                        if (bDevOrder[nOrderIndex] == 0xff)
                        {
                            // The caller's array must be at least as long as the data up to the
                            // terminator, otherwise the write throws and the catch returns false.
                            bDevBootPriority[nOrderIndex] = bDevOrder[nOrderIndex];
                            nDevCount = nOrderIndex;
                            nOrderIndex = cBlank.Length;
                            break;
                        }
                        else
                        {
                            bDevBootPriority[nOrderIndex] = bDevOrder[nOrderIndex];
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (_log != null)
                {
                    _log.WriteLog(LogLevel.Error, "GetDeviceBootPriority(). ex:" + ex.Message);
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// Function to set sub boot order
        /// </summary>
        /// <param name="szSuperPassword"> Super password </param>
        /// <param name="szCommand"> Group name </param>
        /// <param name="bDevBootPriority"> Boot priority array for setting device </param>
        /// <param name="szErrorReason"> Return error message of the operation execution </param>
        /// <returns> Return whether SetDeviceBootPriority successfully excuted </returns>
        public bool SetDeviceBootPriority(string szSuperPassword, string szCommand, byte[] bDevBootPriority, ref string szErrorReason)
        {
            int nPwdLen = 0;
            char[] pwdChar = new char[8];
            uint[] pwdWChar = new uint[8];

            // Handle SuperPassword
            nPwdLen = szSuperPassword.ToCharArray().Length;
            if (nPwdLen >= 8)
            {
                nPwdLen = 8;
            }
            pwdChar = szSuperPassword.ToCharArray(); // Get char array
            for (int nIdx = 0; nIdx < 8; nIdx++)
            {
                if (nIdx < nPwdLen)
                {
                    pwdWChar[nIdx] = OemKeyScan(Convert.ToUInt16(pwdChar[nIdx]));
                }
                else
                {
                    pwdWChar[nIdx] = 0;
                }
            }

            // Handle BootOrder
            int[] DeviceBootPriority = new int[17];
            // Widens the caller's bytes into a 17-slot int array; this runs before the try block,
            // so an input longer than 17 bytes throws IndexOutOfRangeException to the caller.
            for (int i = 0; i < bDevBootPriority.Length; i++)
            {
                DeviceBootPriority[i] = bDevBootPriority[i];
            }
            // A 255 end marker follows the caller's entries, and slot 16 is always 255. Example:
            // {2, 1} becomes {2, 1, 255, 0, ..., 0, 255}; a 16-byte input gets 255 only in slot
            // 16, and a 17-byte input has its last byte replaced by 255.
            if (bDevBootPriority.Length < 17)
            {
                DeviceBootPriority[bDevBootPriority.Length] = 255; // end of list
            }
            DeviceBootPriority[16] = 255; // append list

            try
            {
                // build parameter
                this.inParams = BIOSSettingInstance.GetMethodParameters("SetDeviceBootPriority");
                this.inParams.SetPropertyValue("PasswordLen", nPwdLen);
                this.inParams.SetPropertyValue("Password", pwdWChar);
                this.inParams.SetPropertyValue("Command", szCommand);
                this.inParams.SetPropertyValue("DeviceBootPriority", DeviceBootPriority);

                // excute WMI
                this.outParams = BIOSSettingInstance.InvokeMethod(
                    "SetDeviceBootPriority",
                    this.inParams,
                    this.op2);

                // Return False if execute error
                if (Convert.ToInt32(this.outParams["ReturnCode"]) != 0)
                {
                    szErrorReason = this.GetErrorReason(Convert.ToInt32(this.outParams["ReturnCode"]));
                    return false;
                }
            }
            catch (Exception ex)
            {
                if (_log != null)
                {
                    _log.WriteLog(LogLevel.Error, "SetDeviceBootPriority(). ex:" + ex.Message);
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// Function to get model name of boot device in boot order.
        /// </summary>
        /// <param name="szCommand"> Group name </param>
        /// <param name="byte nDiskNumber"> Hard disk number in Group </param>
        /// <param name="szModelName"> Model name of querying device </param>
        /// <param name="szErrorReason"> Return error message of the operation execution </param>
        /// <returns> Return whether GetBootDeviceModelName successfully excuted </returns>
        public bool GetBootDeviceModelName(string szCommnad, int nDiskNumber, ref string szModelName, ref string szErrorReason)
        {
            // nDiskNumber is one of the non-zero values from the group's DeviceBootPriority array,
            // which is how GetBootSequence and SetBootSequence use it.
            try
            {
                // build parameter
                this.inParams = BIOSSettingInstance.GetMethodParameters("GetBootDeviceModelName");
                this.inParams.SetPropertyValue("Command", szCommnad);
                this.inParams.SetPropertyValue("DiskNumber", nDiskNumber);

                // excute WMI
                this.outParams = BIOSSettingInstance.InvokeMethod(
                    "GetBootDeviceModelName",
                    this.inParams,
                    this.op2);

                // Return False if execute error
                if (Convert.ToInt32(this.outParams["ReturnCode"]) != 0)
                {
                    szErrorReason = this.GetErrorReason(Convert.ToInt32(this.outParams["ReturnCode"]));
                    return false;
                }
                // get the value of boot order
                else
                {
                    // A null ModelName makes ToString throw, and the catch turns that into false
                    // with szErrorReason unchanged.
                    szModelName = this.outParams["ModelName"].ToString();
                }
            }
            catch (Exception ex)
            {
                if (_log != null)
                {
                    _log.WriteLog(LogLevel.Error, "GetBootDeviceModelName(). ex:" + ex.Message);
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// Function to get serial number of boot device in boot order.
        /// </summary>
        /// <param name="szCommand"> Group name </param>
        /// <param name="byte nDiskNumber"> Hard disk number in Group </param>
        /// <param name="szSerialNum"> Serial number of querying device </param>
        /// <param name="szErrorReason"> Return error message of the operation execution </param>
        /// <returns> Return whether GetBootDeviceSerialNumber successfully excuted </returns>
        public bool GetBootDeviceSerialNumber(string szCommnad, int nDiskNumber, ref string szSerialNum, ref string szErrorReason)
        {
            try
            {
                // build parameter
                this.inParams = BIOSSettingInstance.GetMethodParameters("GetBootDeviceSerialNumber");
                this.inParams.SetPropertyValue("Command", szCommnad);
                this.inParams.SetPropertyValue("DiskNumber", nDiskNumber);

                // excute WMI
                this.outParams = BIOSSettingInstance.InvokeMethod(
                    "GetBootDeviceSerialNumber",
                    this.inParams,
                    this.op2);

                // Return False if execute error
                if (Convert.ToInt32(this.outParams["ReturnCode"]) != 0)
                {
                    szErrorReason = this.GetErrorReason(Convert.ToInt32(this.outParams["ReturnCode"]));
                    return false;
                }
                // get the value of boot order
                else
                {
                    // As with the model name, a null SerialNum throws here and the method returns
                    // false.
                    szSerialNum = this.outParams["SerialNum"].ToString();
                }
            }
            catch (Exception ex)
            {
                if (_log != null)
                {
                    _log.WriteLog(LogLevel.Error, "GetBootDeviceSerialNumber(). ex:" + ex.Message);
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// Function to get asset tag.
        /// </summary>
        /// <param name="szAssetTag"> Asset tag </param>
        /// <param name="szErrorReason"> Return error message of the operation execution </param>
        /// <returns> Return whether GetAssetTag successfully excuted </returns>
        public bool GetAssetTag(ref string szAssetTag, ref string szErrorReason)
        {
            try
            {
                // build parameter
                this.inParams = BIOSSettingInstance.GetMethodParameters("GetAssetTag");

                // excute WMI
                this.outParams = BIOSSettingInstance.InvokeMethod(
                    "GetAssetTag",
                    this.inParams,
                    this.op2);

                // Return False if execute error
                if (Convert.ToInt32(this.outParams["ReturnCode"]) == 0)
                {
                    // A null AssetTag is returned as an empty string instead of failing.
                    if (this.outParams["AssetTag"] != null)
                        szAssetTag = this.outParams["AssetTag"].ToString();
                    else
                        szAssetTag = "";
                    return true;
                }
                else
                {
                    szErrorReason = this.GetErrorReason(Convert.ToInt32(this.outParams["ReturnCode"]));
                    return false;
                }
            }
            catch (Exception ex)
            {
                if (_log != null)
                {
                    _log.WriteLog(LogLevel.Error, "GetAssetTag(). ex:" + ex.Message);
                }
                return false;
            }
        }

        /// <summary>
        /// Function to set asset tag.
        /// </summary>
        /// <param name="szSuperPassword"> Super password </param>
        /// <param name="szAssetTag"> Asset tag to be set </param>
        /// <param name="szErrorReason"> Return error message of the operation execution </param>
        /// <returns> Return whether SetAssetTag successfully excuted </returns>
        public bool SetAssetTag(string szSuperPassword, string szAssetTag, ref string szErrorReason)
        {
            // Slot count follows bPwdLen12: 12 on the newer WMI versions, 8 otherwise. A
            // 10-character password is sent whole with 12 slots but cut to its first 8 characters
            // with 8 slots.
            int pwdLength = 8;
            if (bPwdLen12)
            {
                pwdLength = 12;
            }
            int nPwdLen = 0;
            char[] pwdChar = new char[pwdLength];
            uint[] pwdWChar = new uint[pwdLength];

            // Handle SuperPassword
            nPwdLen = szSuperPassword.ToCharArray().Length;
            if (nPwdLen >= (pwdLength))
            {
                nPwdLen = pwdLength;
            }
            pwdChar = szSuperPassword.ToCharArray(); // Get char array
            for (int nIdx = 0; nIdx < pwdLength; nIdx++)
            {
                if (nIdx < nPwdLen)
                {
                    pwdWChar[nIdx] = OemKeyScan(Convert.ToUInt16(pwdChar[nIdx]));
                }
                else
                {
                    pwdWChar[nIdx] = 0;
                }
            }

            try
            {
                // build parameter
                this.inParams = BIOSSettingInstance.GetMethodParameters("SetAssetTag");
                this.inParams.SetPropertyValue("PasswordLen", nPwdLen);
                this.inParams.SetPropertyValue("Password", pwdWChar);
                this.inParams.SetPropertyValue("AssetTag", szAssetTag);

                // excute WMI
                this.outParams = BIOSSettingInstance.InvokeMethod(
                    "SetAssetTag",
                    this.inParams,
                    this.op2);

                // Return False if execute error
                if (Convert.ToInt32(this.outParams["ReturnCode"].ToString()) == 0)
                {
                    return true;
                }
                else
                {
                    szErrorReason = this.GetErrorReason(Convert.ToInt32(this.outParams["ReturnCode"]));
                    return false;
                }
            }
            catch (Exception ex)
            {
                if (_log != null)
                {
                    _log.WriteLog(LogLevel.Error, "SetAssetTag(). ex:" + ex.Message);
                }
                return false;
            }
        }

        /// <summary>
        /// Function to get D2D Recovery protection enable status.
        /// </summary>
        /// <param name="bD2DEnabled"> D2D recovery wake-up function enable or not </param>
        /// <param name="szErrorReason"> Return error message of the operation execution </param>
        /// <returns> Return whether GetD2DEnableStatus successfully excuted </returns>
        public bool GetD2DEnableStatus(ref bool bD2DEnabled, ref string szErrorReason)
        {
            try
            {
                // build parameter
                this.inParams = BIOSSettingInstance.GetMethodParameters("GetD2DRecoveryStatus");

                // excute WMI
                this.outParams = BIOSSettingInstance.InvokeMethod(
                    "GetD2DRecoveryStatus",
                    this.inParams,
                    this.op2);

                // A non-zero ReturnCode also returns true, touching neither bD2DEnabled nor
                // szErrorReason; only an exception yields false.
                if (Convert.ToInt32(this.outParams["ReturnCode"]) == 0)
                {
                    // Any non-zero status counts as enabled.
                    if (Convert.ToInt32(this.outParams["D2DEnableStatus"]) != 0)
                    {
                        bD2DEnabled = true;
                        return true;
                    }
                    else
                    {
                        bD2DEnabled = false;
                        return true;
                    }
                }
                else
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                if (_log != null)
                {
                    _log.WriteLog(LogLevel.Error, "GetD2DEnableStatus(). ex:" + ex.Message);
                }
                return false;
            }
        }

        /// <summary>
        /// Function to Windows 8 support: Load BIOS Default using super password.
        /// </summary>
        /// <param name="szSuperPassword"> Supervisor password </param>
        /// <param name="szErrorReason"> Return error message of the operation execution </param>
        /// <returns> Return whether LoadBIOSDefault successfully excuted </returns>
        public bool LoadBIOSDefault(string szSuperPassword, ref string szErrorReason)
        {
            // Uses the fixed 8-slot encoding described at SetPowerOnPasswordStatus, whatever
            // bPwdLen12 says.
            int nPwdLen = 0;
            char[] pwdChar = new char[8];
            uint[] pwdWChar = new uint[8];

            // Handle SuperPassword
            nPwdLen = szSuperPassword.ToCharArray().Length;
            if (nPwdLen >= 8)
            {
                nPwdLen = 8;
            }
            pwdChar = szSuperPassword.ToCharArray(); // Get char array
            for (int nIdx = 0; nIdx < 8; nIdx++)
            {
                if (nIdx < nPwdLen)
                {
                    pwdWChar[nIdx] = OemKeyScan(Convert.ToUInt16(pwdChar[nIdx]));
                }
                else
                {
                    pwdWChar[nIdx] = 0;
                }
            }

            try
            {
                // build parameter
                this.inParams = BIOSSettingInstance.GetMethodParameters("LoadBIOSDefault");
                this.inParams.SetPropertyValue("PasswordLen", nPwdLen);
                this.inParams.SetPropertyValue("Password", pwdWChar);

                // excute WMI
                this.outParams = BIOSSettingInstance.InvokeMethod(
                    "LoadBIOSDefault",
                    this.inParams,
                    this.op2);

                // Return False if execute error
                if (Convert.ToInt32(this.outParams["ReturnCode"].ToString()) == 0)
                {
                    return true;
                }
                else
                {
                    szErrorReason = this.GetErrorReason(Convert.ToInt32(this.outParams["ReturnCode"]));
                    return false;
                }
            }
            catch (Exception ex)
            {
                if (_log != null)
                {
                    _log.WriteLog(LogLevel.Error, "LoadBIOSDefault(). ex:" + ex.Message);
                }
                return false;
            }
        }

        /// <summary>
        /// Function to Windows 8 support: Load User BIOS Defaults using supervisor and user password
        /// </summary>
        /// <param name="szSuperPassword"> Supervisor password </param>
        /// <param name="szErrorReason"> Return error message of the operation execution </param>
        /// <returns> Return whether LoadUserBIOSDefault successfully excuted </returns>
        public bool LoadUserBIOSDefault(string szSuperPassword, ref string szErrorReason)
        {
            // Same 8-slot encoding and the same parameters as LoadBIOSDefault; only the BIOS
            // method name differs.
            int nPwdLen = 0;
            char[] pwdChar = new char[8];
            uint[] pwdWChar = new uint[8];

            // Handle SuperPassword
            nPwdLen = szSuperPassword.ToCharArray().Length;
            if (nPwdLen >= 8)
            {
                nPwdLen = 8;
            }
            pwdChar = szSuperPassword.ToCharArray(); // Get char array
            for (int nIdx = 0; nIdx < 8; nIdx++)
            {
                if (nIdx < nPwdLen)
                {
                    pwdWChar[nIdx] = OemKeyScan(Convert.ToUInt16(pwdChar[nIdx]));
                }
                else
                {
                    pwdWChar[nIdx] = 0;
                }
            }

            try
            {
                // build parameter
                this.inParams = BIOSSettingInstance.GetMethodParameters("LoadUserBIOSDefault");
                this.inParams.SetPropertyValue("PasswordLen", nPwdLen);
                this.inParams.SetPropertyValue("Password", pwdWChar);

                // excute WMI
                this.outParams = BIOSSettingInstance.InvokeMethod(
                    "LoadUserBIOSDefault",
                    this.inParams,
                    this.op2);

                // Return False if execute error
                if (Convert.ToInt32(this.outParams["ReturnCode"].ToString()) == 0)
                {
                    return true;
                }
                else
                {
                    szErrorReason = this.GetErrorReason(Convert.ToInt32(this.outParams["ReturnCode"]));
                    return false;
                }
            }
            catch (Exception ex)
            {
                if (_log != null)
                {
                    _log.WriteLog(LogLevel.Error, "LoadUserBIOSDefault(). ex:" + ex.Message);
                }
                return false;
            }
        }

        /// <summary>
        /// Function to check specific password is same with administrator or user password
        /// </summary>
        /// <param name="szSuperPassword"> Supervisor password </param>
        /// <param name="PasswordType"> Administration or user </param>
        /// <param name="bPasswordExist"> Password setting is same with supervisor or user or not </param>
        /// <param name="szErrorReason"> Return error message of the operation execution </param>
        /// <returns> Return whether CheckPassword successfully excuted </returns>
        public bool CheckPassword(string szSuperPassword, PasswordType PasswordType, ref bool bSamePassword, ref string szErrorReason)
        {
            // szCommand is picked after the password encoding below; any type other than
            // Administrator checks the USER password.
            string szCommand = "";
            int pwdLength = 8;
            if (bPwdLen12)
            {
                pwdLength = 12;
            }
            int nPwdLen = 0;
            char[] pwdChar = new char[pwdLength];
            uint[] pwdWChar = new uint[pwdLength];

            nPwdLen = szSuperPassword.ToCharArray().Length;
            if (nPwdLen >= (pwdLength))
            {
                nPwdLen = pwdLength;
            }

            // password
            pwdChar = szSuperPassword.ToCharArray(); // Get char array
            for (int nIdx = 0; nIdx < pwdLength; nIdx++)
            {
                if (nIdx < nPwdLen)
                {
                    pwdWChar[nIdx] = OemKeyScan(Convert.ToUInt16(pwdChar[nIdx]));
                }
                else
                {
                    pwdWChar[nIdx] = 0;
                }
            }

            // password type
            if (PasswordType == PasswordType.Administrator)
            {
                szCommand = "ADMIN";
            }
            else
            {
                szCommand = "USER";
            }

            try
            {
                // build parameter
                this.inParams = UtilityFunctionInstance.GetMethodParameters("CheckPassword");
                // This check runs on UtilityFunctionInstance rather than BIOSSettingInstance, with
                // the slot count set by bPwdLen12.
                this.inParams.SetPropertyValue("PasswordLen", nPwdLen);
                this.inParams.SetPropertyValue("Password", pwdWChar);
                this.inParams.SetPropertyValue("Command", szCommand);

                // excute WMI
                this.outParams = UtilityFunctionInstance.InvokeMethod(
                    "CheckPassword",
                    this.inParams,
                    this.op2);
                // Return False if execute error
                if (Convert.ToInt32(this.outParams["ReturnCode"]) == 0)
                {
                    // PasswordIsDifferent of 0 means the supplied password matches, so the value
                    // is inverted into bSamePassword; for example a reply of 1 gives false.
                    if (Convert.ToInt32(this.outParams["PasswordIsDifferent"]) == 0)
                    {
                        bSamePassword = true;
                    }
                    else
                    {
                        bSamePassword = false;
                    }
                    return true;
                }
                else
                {
                    szErrorReason = this.GetErrorReason(Convert.ToInt32(this.outParams["ReturnCode"]));
                    return false;
                }
            }
            catch (Exception ex)
            {
                if (_log != null)
                {
                    _log.WriteLog(LogLevel.Error, "CheckPassword(). ex:" + ex.Message);
                }
                return false;
            }
        }

        /// <summary>
        /// Function to set diagnostic.
        /// </summary>
        /// <param name="cmd"> Diagnostic command </param>
        /// <returns> Return whether SetDiagnosticStatus successfully excuted </returns>
        public bool SetDiagnosticStatus(string cmd)
        {
            // The connection and search run outside the try block, so a failed connection throws
            // to the caller; the search also replaces the static UtilityFunctionInstance shared by
            // every WmiClass object.
            ManagementScope mgntScope = null;
            ConnectionOptions options = null;
            options = new System.Management.ConnectionOptions();
            options.Impersonation = System.Management.ImpersonationLevel.Impersonate;
            options.EnablePrivileges = true;
            mgntScope = new System.Management.ManagementScope(@"\root\WMI", options);
            mgntScope.Connect();

            // Get the UtilityFunction instance
            ManagementObjectSearcher OS_moSearcher;
            System.Management.WqlObjectQuery oq = new System.Management.WqlObjectQuery("select * from UtilityFunction");
            OS_moSearcher = new System.Management.ManagementObjectSearcher(mgntScope, oq);

            foreach (ManagementObject strMgnt in OS_moSearcher.Get())
            {
                if (strMgnt != null && strMgnt["InstanceName"] != null)
                {
                    string val = strMgnt["InstanceName"].ToString();
                    UtilityFunctionInstance = strMgnt;
                    break;
                }
            }
            OS_moSearcher.Dispose();

            // Local outParams shadows the shared field, so this call leaves this.outParams
            // unchanged.
            ManagementBaseObject outParams = null;
            InvokeMethodOptions options_Diag = new InvokeMethodOptions();

            try
            {
                // build parameter
                this.inParams_Diag = UtilityFunctionInstance.GetMethodParameters("SetAlririoDiagnostic");

                // Starts from SetCommand 1, SubFunc 0, which is also what "MEM" sets, so an
                // unrecognised cmd is sent as the MEM request. Mapping: MEM gives (1, 0), HDD_LONG
                // (2, 1), HDD_SHORT (2, 2) and CLEAN (0, 0).
                this.inParams_Diag.SetPropertyValue("SetCommand", 1);
                this.inParams_Diag.SetPropertyValue("SubFunc", 0);

                // String.CompareTo compares by current culture and case, so "mem" does not match
                // and keeps the default values.
                if (cmd.CompareTo("MEM") == 0)
                {
                    this.inParams_Diag.SetPropertyValue("SetCommand", 1);
                    this.inParams_Diag.SetPropertyValue("SubFunc", 0);
                }
                else if (cmd.CompareTo("HDD_LONG") == 0)
                {
                    this.inParams_Diag.SetPropertyValue("SetCommand", 2);
                    this.inParams_Diag.SetPropertyValue("SubFunc", 1);
                }
                else if (cmd.CompareTo("HDD_SHORT") == 0)
                {
                    this.inParams_Diag.SetPropertyValue("SetCommand", 2);
                    this.inParams_Diag.SetPropertyValue("SubFunc", 2);
                }
                else if (cmd.CompareTo("CLEAN") == 0)
                {
                    this.inParams_Diag.SetPropertyValue("SetCommand", 0);
                    this.inParams_Diag.SetPropertyValue("SubFunc", 0);
                }

                // excute WMI
                outParams = UtilityFunctionInstance.InvokeMethod(
                    "SetAlririoDiagnostic",
                    this.inParams_Diag,
                    options_Diag);

                // Return False if execute error
                if (Convert.ToInt32(outParams["ReturnCode"]) == 0)
                {
                    return true;
                }
                else return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Function to get diagnostic status.
        /// </summary>
        /// <param name="cmd"> Diagnostic query command </param>
        /// <returns> Return the diagnostic status string </returns>
        public string GetDiagnosticStatus(string cmd)
        {
            // Replaces _log with a new Log on every call, so methods called afterwards write to
            // this log instead of the one GetACPIBIOSInstance created.
            _log = new Log("WmiClassforjdoe.txt", true);
            _log.WriteLog(LogLevel.Debug, "GetDiagnosticStatus() Starts");

            ManagementScope mgntScope = null;
            ConnectionOptions options = null;
            options = new System.Management.ConnectionOptions();
            options.Impersonation = System.Management.ImpersonationLevel.Impersonate;
            options.EnablePrivileges = true;
            mgntScope = new System.Management.ManagementScope(@"\root\WMI", options);
            // As in SetDiagnosticStatus, connecting and searching run outside the try block and
            // refresh the static UtilityFunctionInstance.
            mgntScope.Connect();

            // Get the UtilityFunction instance
            ManagementObjectSearcher OS_moSearcher;
            System.Management.WqlObjectQuery oq = new System.Management.WqlObjectQuery("select * from UtilityFunction");
            OS_moSearcher = new System.Management.ManagementObjectSearcher(mgntScope, oq);

            foreach (ManagementObject strMgnt in OS_moSearcher.Get())
            {
                if (strMgnt != null && strMgnt["InstanceName"] != null)
                {
                    string val = strMgnt["InstanceName"].ToString();
                    UtilityFunctionInstance = strMgnt;
                    break;
                }
            }
            OS_moSearcher.Dispose();
            // Locals that shadow the inParams_Diag and outParams fields, so the shared fields are
            // left untouched.
            ManagementBaseObject inParams_Diag = null;
            ManagementBaseObject outParams = null;
            InvokeMethodOptions options_Diag = new InvokeMethodOptions();

            try
            {
                _log.WriteLog(LogLevel.Debug, "GetDiagnosticStatus() try");
                // build parameter
                inParams_Diag = UtilityFunctionInstance.GetMethodParameters("GetAlririoDiagnosticStatus");
                _log.WriteLog(LogLevel.Debug, "GetDiagnosticStatus() inParams_Diag" + cmd);
                // Mapping: CAPABILITY selects GetCommand 0, MEMRESULT 1 and HDDRESULT 2, each with
                // Reserved 0; any other cmd sends the parameters as GetMethodParameters created
                // them.
                if (cmd.ToUpperInvariant().Equals("CAPABILITY"))
                {
                    _log.WriteLog(LogLevel.Debug, "GetDiagnosticStatus() set start");
                    inParams_Diag.SetPropertyValue("GetCommand", 0);
                    inParams_Diag.SetPropertyValue("Reserved", 0);
                    _log.WriteLog(LogLevel.Debug, "GetDiagnosticStatus() set function");

                }
                else if (cmd.CompareTo("MEMRESULT") == 0)
                {
                    inParams_Diag.SetPropertyValue("GetCommand", 1);
                    inParams_Diag.SetPropertyValue("Reserved", 0);
                }
                else if (cmd.CompareTo("HDDRESULT") == 0)
                {
                    inParams_Diag.SetPropertyValue("GetCommand", 2);
                    inParams_Diag.SetPropertyValue("Reserved", 0);
                }

                // excute WMI
                outParams = UtilityFunctionInstance.InvokeMethod(
                    "GetAlririoDiagnosticStatus",
                    inParams_Diag,
                    options_Diag);
                _log.WriteLog(LogLevel.Debug, "GetDiagnosticStatus() get output:" + outParams);
                // Return False if execute error
                if (Convert.ToInt32(outParams["ReturnCode"]) == 0)
                {
                    // Result codes map to fixed strings: 0 gives NOTCOMPLETE, 1 PASS, 2 FAILURE
                    // and anything else UNKNOW; for example a HDDRESULT query answered with Result
                    // 2 returns "FAILURE".
                    if (cmd.CompareTo("MEMRESULT") == 0 || cmd.CompareTo("HDDRESULT") == 0)
                    {
                        if (Convert.ToInt32(outParams["Result"]) == 0)
                        {
                            return "NOTCOMPLETE";
                        }
                        else if (Convert.ToInt32(outParams["Result"]) == 1)
                        {
                            return "PASS";
                        }
                        else if (Convert.ToInt32(outParams["Result"]) == 2)
                        {
                            return "FAILURE";
                        }
                        else
                        {
                            return "UNKNOW";
                        }
                    }
                    else if (cmd.CompareTo("CAPABILITY") == 0)
                    {
                        // Capability 3 gives ALLSUPPORT, 2 HDDSUPPORT, 1 MEMSUPPORT, 0
                        // ALLNOTSUPPORT and any other value UNKNOW.
                        if (Convert.ToInt32(outParams["Capability"]) == 3)
                        {
                            return "ALLSUPPORT";
                        }
                        else if (Convert.ToInt32(outParams["Capability"]) == 2)
                        {
                            return "HDDSUPPORT";
                        }
                        else if (Convert.ToInt32(outParams["Capability"]) == 1)
                        {
                            return "MEMSUPPORT";
                        }
                        else if (Convert.ToInt32(outParams["Capability"]) == 0)
                        {
                            return "ALLNOTSUPPORT";
                        }
                        else
                        {
                            return "UNKNOW";
                        }
                    }
                    // Reached by a successful call whose cmd is none of the three recognised
                    // names.
                    return "UNKNOW";
                }
                else
                {
                    // Every non-zero ReturnCode becomes this single string; the code itself is not
                    // passed back.
                    return "FUNCTIONNOTSUPPORT";
                }
            }
            catch (Exception)
            {
                // Exceptions raised inside the try are turned into the string "EXPTION" instead of
                // propagating.
                return "EXPTION";
            }
        }

        /// <summary>
        /// Function to set specific password to another vlaue.
        /// </summary>
        /// <param name="szOldPassword"> Old password </param>
        /// <param name="szNewPassword"> New password to be set </param>
        /// <param name="PasswordType"> Adminitrator or user </param>
        /// <param name="szErrorReason"> Return error message of the operation execution </param>
        /// <returns> Return whether SetPassword successfully excuted </returns>
        public bool SetPassword(string szOldPassword, string szNewPassword, PasswordType PasswordType, ref string szErrorReason)
        {
            string szCommand = "";
            // Both the old and the new password use the slot count chosen by bPwdLen12.
            int pwdLength = 8;
            if (bPwdLen12)
            {
                pwdLength = 12;
            }
            // Only masked placeholders are logged for the two passwords; the type and slot count
            // are logged as they are.
            if (_log != null)
            {
                _log.WriteLog(LogLevel.Debug, "SetPassword(). szOldPassword:******");
                _log.WriteLog(LogLevel.Debug, "SetPassword(). szNewPassword:******");
                _log.WriteLog(LogLevel.Debug, "SetPassword(). PasswordType:" + PasswordType.ToString());
                _log.WriteLog(LogLevel.Debug, "SetPassword(). pwdsize:" + pwdLength.ToString());
            }

            short nOldPwdLen = 0;
            short nNewPwdLen = 0;
            char[] pwdChar = new char[pwdLength];
            uint[] OldPwdWChar = new uint[pwdLength];
            uint[] NewPwdWChar = new uint[pwdLength];




            // password
            nOldPwdLen = (short)szOldPassword.ToCharArray().Length;
            // Each password is capped at the slot count on its own; with 8 slots, old "abc" sends
            // length 3 while new "abcdefghij" sends length 8 and drops "ij".
            if (nOldPwdLen >= (short)(pwdLength))
            {
                nOldPwdLen = (short)pwdLength;
            }

            pwdChar = szOldPassword.ToCharArray(); // Get char array
            for (int nIdx = 0; nIdx < pwdLength; nIdx++)
            {
                if (nIdx < nOldPwdLen)
                {
                    OldPwdWChar[nIdx] = OemKeyScan(Convert.ToUInt16(pwdChar[nIdx]));
                }
                else
                {
                    OldPwdWChar[nIdx] = 0;
                }
            }

            // new password
            nNewPwdLen = (short)szNewPassword.ToCharArray().Length;
            if (nNewPwdLen >= (short)(pwdLength))
            {
                nNewPwdLen = (short)pwdLength;
            }

            pwdChar = szNewPassword.ToCharArray(); // Get char array
            for (int nIdx = 0; nIdx < pwdLength; nIdx++)
            {
                if (nIdx < nNewPwdLen)
                {
                    NewPwdWChar[nIdx] = OemKeyScan(Convert.ToUInt16(pwdChar[nIdx]));
                }
                else
                {
                    NewPwdWChar[nIdx] = 0;
                }
            }


            try
            {
                // These WriteLog calls have no null check, so this method needs _log from
                // GetACPIBIOSInstance; without it the first call throws, and the catch returns
                // false with the exception message in szErrorReason.
                _log.WriteLog(LogLevel.Debug, "SetPropertyValue Start");
                // build parameter
                _log.WriteLog(LogLevel.Debug, "GetMethodParameters : SetPassword");
                this.inParams = UtilityFunctionInstance.GetMethodParameters("SetPassword");
                _log.WriteLog(LogLevel.Debug, "OldPasswordLen : " + nOldPwdLen);
                this.inParams.SetPropertyValue("OldPasswordLen", nOldPwdLen);
                // Concatenating a uint[] writes the array's type name to the log, not its scan
                // values.
                _log.WriteLog(LogLevel.Debug, "OldPassword : " + OldPwdWChar);
                this.inParams.SetPropertyValue("OldPassword", OldPwdWChar);
                _log.WriteLog(LogLevel.Debug, "NewPasswordLen : " + nNewPwdLen);
                this.inParams.SetPropertyValue("NewPasswordLen", nNewPwdLen);
                _log.WriteLog(LogLevel.Debug, "NewPassword : " + NewPwdWChar);
                this.inParams.SetPropertyValue("NewPassword", NewPwdWChar);

                // password type
                if (PasswordType == PasswordType.Administrator)
                {
                    // Any type other than Administrator changes the USER password.
                    szCommand = "ADMIN";
                    _log.WriteLog(LogLevel.Debug, "PasswordType Supervisor");
                }
                else
                {
                    szCommand = "USER";
                    _log.WriteLog(LogLevel.Debug, "PasswordType User");
                }

                this.inParams.SetPropertyValue("Command", szCommand);
                _log.WriteLog(LogLevel.Debug, "SetPropertyValue End");
                // excute WMI
                this.outParams = UtilityFunctionInstance.InvokeMethod(
                    "SetPassword",
                    this.inParams,
                    this.op2);

                // Return False if execute error
                if (Convert.ToInt32(this.outParams["ReturnCode"]) == 0)
                {
                    return true;
                }
                else
                {
                    szErrorReason = this.GetErrorReason(Convert.ToInt32(this.outParams["ReturnCode"]));
                    return false;
                }
            }
            catch (Exception ex)
            {
                if (_log != null)
                {
                    _log.WriteLog(LogLevel.Error, "SetPassword(). ex:" + ex.Message);
                }
                // Unlike most methods here, an exception also fills szErrorReason with its
                // message.
                szErrorReason = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Function to get specific setting value in BIOS by index.
        /// </summary>
        /// <param name="szSuperPassword"> Super password </param>
        /// <param name="nSettingIdx"> BIOS setting index with 2 byte </param>
        /// <param name="uiDataLength"> BIOS setting value length with 2 byte </param>
        /// <param name="DataAry"> BIOS setting with uiDataLength bytes </param>
        /// <param name="szErrorReason"> Return error message of the operation execution </param>
        /// <returns> Return whether GetBIOSSettings successfully excuted </returns>
        public bool GetBIOSSettings(string szSuperPassword, short nSettingIdx, ref short nDataLength, ref Byte[] DataAry, ref string szErrorReason)
        {
            // Fixed 8-slot password encoding, as at SetPowerOnPasswordStatus.
            int nPwdLen = 0;
            char[] pwdChar = new char[8];
            uint[] pwdWChar = new uint[8];

            // Handle SuperPassword
            nPwdLen = szSuperPassword.ToCharArray().Length;
            if (nPwdLen >= 8)
            {
                nPwdLen = 8;
            }
            pwdChar = szSuperPassword.ToCharArray(); // Get char array
            for (int nIdx = 0; nIdx < 8; nIdx++)
            {
                if (nIdx < nPwdLen)
                {
                    pwdWChar[nIdx] = OemKeyScan(Convert.ToUInt16(pwdChar[nIdx]));
                }
                else
                {
                    pwdWChar[nIdx] = 0;
                }
            }

            try
            {
                // build parameter
                this.inParams = UtilityFunctionInstance.GetMethodParameters("GetBIOSSettings");
                // nSettingIdx, sent as SettingsIndex, selects which setting the BIOS returns.
                this.inParams.SetPropertyValue("PasswordLen", nPwdLen);
                this.inParams.SetPropertyValue("Password", pwdWChar);
                this.inParams.SetPropertyValue("SettingsIndex", nSettingIdx);

                // excute WMI
                this.outParams = UtilityFunctionInstance.InvokeMethod(
                    "GetBIOSSettings",
                    this.inParams,
                    this.op2);
                // Return False if execute error
                if (Convert.ToInt32(this.outParams["ReturnCode"]) == 0)
                {
                    // DataAry is replaced by the array the BIOS returns, so its incoming size does
                    // not matter; nDataLength carries the DataLen reported alongside it.
                    nDataLength = Convert.ToInt16(this.outParams["DataLen"]);
                    DataAry = (byte[])this.outParams["Data"];
                    return true;
                }
                else
                {
                    szErrorReason = this.GetErrorReason(Convert.ToInt32(this.outParams["ReturnCode"]));
                    return false;
                }
            }
            catch (Exception ex)
            {
                if (_log != null)
                {
                    _log.WriteLog(LogLevel.Error, "GetBIOSSettings(). ex:" + ex.Message);
                }
                return false;
            }
        }

        /// <summary>
        /// Function to set specific setting value.
        /// </summary>
        /// <param name="szSuperPassword"> Super password </param>
        /// <param name="nSettingIdx"> BIOS setting index with 2 byte </param>
        /// <param name="uiDataLength"> BIOS setting value length with 2 byte </param>
        /// <param name="DataAry"> BIOS setting with uiDataLength bytes </param>
        /// <param name="szErrorReason"> Return error message of the operation execution </param>
        /// <returns> Return whether SetBIOSSettings successfully excuted </returns>
        public bool SetBIOSSettings(string szSuperPassword, short nSettingIdx, short nDataLength, byte[] DataAry, ref string szErrorReason)
        {
            int nPwdLen = 0;
            char[] pwdChar = new char[8];
            uint[] pwdWChar = new uint[8];
            // Data always goes out in a 512-byte buffer with DataLen marking the used part; bytes
            // past nDataLength stay 0.
            byte[] btaryDataAry = new byte[512];
            // Handle SuperPassword
            nPwdLen = szSuperPassword.ToCharArray().Length;
            if (nPwdLen >= 8)
            {
                nPwdLen = 8;
            }
            pwdChar = szSuperPassword.ToCharArray(); // Get char array
            for (int nIdx = 0; nIdx < 8; nIdx++)
            {
                if (nIdx < nPwdLen)
                {
                    pwdWChar[nIdx] = OemKeyScan(Convert.ToUInt16(pwdChar[nIdx]));
                }
                else
                {
                    pwdWChar[nIdx] = 0;
                }
            }

            // Runs before the try block, so nDataLength above 512 or above DataAry.Length throws
            // IndexOutOfRangeException to the caller; a zero or negative length copies nothing.
            for (int i = 0; i < nDataLength; i++)
            {
                btaryDataAry[i] = DataAry[i];
            }

            try
            {
                // build parameter
                this.inParams = UtilityFunctionInstance.GetMethodParameters("SetBIOSSettings");
                this.inParams.SetPropertyValue("PasswordLen", nPwdLen);
                this.inParams.SetPropertyValue("Password", pwdWChar);
                // The index property here is named uSettingsIndex, while GetBIOSSettings sends
                // SettingsIndex.
                this.inParams.SetPropertyValue("uSettingsIndex", nSettingIdx);
                this.inParams.SetPropertyValue("DataLen", nDataLength);
                this.inParams.SetPropertyValue("Data", btaryDataAry);

                // excute WMI
                this.outParams = UtilityFunctionInstance.InvokeMethod(
                    "SetBIOSSettings",
                    this.inParams,
                    this.op2);

                // Return False if execute error
                if (Convert.ToInt32(this.outParams["ReturnCode"]) == 0)
                {
                    return true;
                }
                else
                {
                    szErrorReason = this.GetErrorReason(Convert.ToInt32(this.outParams["ReturnCode"]));
                    return false;
                }
            }
            catch (Exception ex)
            {
                if (_log != null)
                {
                    _log.WriteLog(LogLevel.Error, "GetBIOSSettings(). ex:" + ex.Message);
                }
                return false;
            }
        }

        /// <summary>
        /// Treats a device name as embedded when it starts with P, one or more digits and a colon,
        /// ignoring case: "P0: DiskA" and "p12:x" match, "USB: DiskB" and "P:x" do not. The
        /// boot-sequence methods use this to split a group into embedded and other devices.
        /// </summary>
        public bool IsEmbeddedDeviceName(string strDevName)
        {
            bool isEmbedded = false;
            // A null name makes Regex.IsMatch throw ArgumentNullException, which is caught, so the
            // method returns false.
            try
            {
                isEmbedded = Regex.IsMatch(strDevName, @"^P\d+:", RegexOptions.IgnoreCase);
            }
            catch (Exception exc)
            {
                if (_log != null)
                {
                    _log.WriteLog(LogLevel.Error, exc.ToString());
                }
            }

            return isEmbedded;
        }

        /// <summary>
        /// Returns the number between the P and the first colon, e.g. "P12: Disk" gives
        /// Substring(1, 2) = "12", so 12; a name that is not embedded gives 0xff (255).
        /// </summary>
        public int GetPNumberOfDisk(string strDev)
        {
            if (this.IsEmbeddedDeviceName(strDev))
            {
                return Convert.ToInt32(strDev.Substring(1, strDev.IndexOf(":") - 1));
            }
            return 0xff;
        }

        /// <summary>
        /// Function to get boot sequence in BIOS by index.
        /// </summary>
        /// <param name="bBootSequence"> Boot sequence value </param>
        /// <param name="szErrorReason"> Return error message of the operation execution </param>
        /// <returns> Return whether GetBootSequence successfully excuted </returns>
        public bool GetBootSequence(ref byte[] bBootSequence, ref string szErrorReason)
        {
            // Desktop path: reads the four group order numbers and, for the ODD and HDD groups,
            // their device lists, then rebuilds a flat BootSeqDev sequence ending in 0xff. The
            // notebook path below copies the array the BIOS already keeps.
            if (bDT)
            {
                try
                {
                    // Records which flat entries have been written; the HDD and RMV branches
                    // consult it so a USBHDD already added by one of them is not added again by
                    // the other.
                    Dictionary<BootSeqDev, bool> dicBootDevEnumerated =
                        new Dictionary<CommLib.BootSeqDev, bool>();
                    // Keyed by order number, so enumerating it visits the groups from first to
                    // last boot position; two groups with the same number make Add throw, and the
                    // catch returns false.
                    SortedDictionary<int, DTBootGroup> dicBootOrder = new SortedDictionary<int, DTBootGroup>();
                    // initialize containter
                    dicBootDevEnumerated.Add(BootSeqDev.HDD, false);
                    dicBootDevEnumerated.Add(BootSeqDev.ODD, false);
                    dicBootDevEnumerated.Add(BootSeqDev.NETWORK, false);
                    dicBootDevEnumerated.Add(BootSeqDev.USBHDD, false);
                    dicBootDevEnumerated.Add(BootSeqDev.ODDEmbed, false);
                    dicBootDevEnumerated.Add(BootSeqDev.USBODD, false);

                    // build parameter
                    this.inParams = BIOSSettingInstance.GetMethodParameters("GetGroupBootSequence");

                    this.outParams = BIOSSettingInstance.InvokeMethod(
                        "GetGroupBootSequence",
                        this.inParams,
                        this.op2);

                    // Return False if execute error
                    if (Convert.ToInt32(this.outParams["ReturnCode"]) == 0)
                    {
                        _log.WriteLog(LogLevel.Debug, "GetBootSequence() - 1");
                        dicBootOrder.Add(Convert.ToInt32(this.outParams["HDD"]), DTBootGroup.HDD);
                        dicBootOrder.Add(Convert.ToInt32(this.outParams["ODD"]), DTBootGroup.ODD);
                        dicBootOrder.Add(Convert.ToInt32(this.outParams["RMV"]), DTBootGroup.RMV);
                        dicBootOrder.Add(Convert.ToInt32(this.outParams["LAN"]), DTBootGroup.LAN);

                        //  Calculate boot sequence priority
                        // Get boot group order
                        Queue<DTBootGroup> queBootOrder =
                            new Queue<DTBootGroup>();
                        // The queue only fixes that visit order for the loop below.
                        foreach (KeyValuePair<int, DTBootGroup> item in dicBootOrder)
                        {
                            queBootOrder.Enqueue(item.Value);
                        }

                        // Generate boot sequence
                        int nSeqIndex = 0;
                        // Across the four groups at most seven entries are written, plus the 0xff
                        // terminator, so bBootSequence needs at least eight bytes.
                        while (queBootOrder.Count > 0)
                        {
                            _log.WriteLog(LogLevel.Debug, "GetBootSequence() - 2");
                            DTBootGroup bootGroup = queBootOrder.Dequeue();
                            // The LAN group contributes a single NETWORK entry.
                            if (bootGroup == DTBootGroup.LAN)
                            {
                                _log.WriteLog(LogLevel.Debug, "GetBootSequence() - 3");
                                bBootSequence[nSeqIndex++] = (byte)BootSeqDev.NETWORK;
                                dicBootDevEnumerated[BootSeqDev.NETWORK] = true;
                            }
                            else if (bootGroup == DTBootGroup.ODD)
                            {
                                _log.WriteLog(LogLevel.Debug, "GetBootSequence() - 4");
                                // calling BIOS GetDeviceBootPriority for ODD
                                ManagementBaseObject inParams = BIOSSettingInstance.GetMethodParameters("GetDeviceBootPriority");
                                // Local inParams and outParams shadow the shared fields, so the
                                // group result held in this.outParams stays readable.
                                inParams.SetPropertyValue("Command", "ODD");

                                ManagementBaseObject outParams = BIOSSettingInstance.InvokeMethod("GetDeviceBootPriority", inParams, this.op2);
                                // Return False if execute error
                                if (Convert.ToInt32(outParams["ReturnCode"]) == 0)
                                {
                                    _log.WriteLog(LogLevel.Debug, "GetBootSequence() - 5");
                                    byte[] btaryTmpDevBootPriority = new byte[17];
                                    btaryTmpDevBootPriority = (byte[])outParams["DeviceBootPriority"];
                                    List<int> listInvalidPos = new List<int>();
                                    List<String> listDevNames = new List<string>();
                                    // Scans device slots until 0xff; zero entries are skipped and
                                    // each non-zero value is used as a DiskNumber to fetch that
                                    // device's model name, so listDevNames keeps BIOS priority
                                    // order.
                                    for (int i = 0; i < btaryTmpDevBootPriority.Length; i++)
                                    {
                                        if (btaryTmpDevBootPriority[i] == 0xff)
                                        {
                                            break;
                                        }
                                        if (btaryTmpDevBootPriority[i] > 0)
                                        {
                                            listInvalidPos.Add(btaryTmpDevBootPriority[i]);
                                            // calling WMI getBootDevice
                                            ManagementBaseObject inParams_01 = BIOSSettingInstance.GetMethodParameters("GetBootDeviceModelName");
                                            inParams_01.SetPropertyValue("Command", "ODD");
                                            inParams_01.SetPropertyValue("DiskNumber", btaryTmpDevBootPriority[i]);

                                            ManagementBaseObject outParams_01 = BIOSSettingInstance.InvokeMethod("GetBootDeviceModelName", inParams_01, this.op2);
                                            // Return False if execute error
                                            if (Convert.ToInt32(outParams_01["ReturnCode"]) == 0)
                                            {
                                                listDevNames.Add((string)outParams_01["ModelName"]);
                                            }
                                            else
                                            {
                                                szErrorReason = this.GetErrorReason(Convert.ToInt32(outParams["ReturnCode"]));
                                                return false;
                                            }
                                        }
                                    }

                                    // The ODD group always yields two entries, only their order
                                    // varies: an empty list or an embedded first device gives ODD
                                    // then ODDEmbed, while a first device such as "USB DVD" gives
                                    // ODDEmbed then ODD.
                                    if (listDevNames.Count <= 0)
                                    {
                                        _log.WriteLog(LogLevel.Debug, "GetBootSequence() - 6");
                                        bBootSequence[nSeqIndex++] = (byte)BootSeqDev.ODD;
                                        bBootSequence[nSeqIndex++] = (byte)BootSeqDev.ODDEmbed;
                                    }
                                    else if (this.IsEmbeddedDeviceName(listDevNames[0]))
                                    {
                                        _log.WriteLog(LogLevel.Debug, "GetBootSequence() - 7");
                                        bBootSequence[nSeqIndex++] = (byte)BootSeqDev.ODD;
                                        bBootSequence[nSeqIndex++] = (byte)BootSeqDev.ODDEmbed;
                                    }
                                    else
                                    {
                                        _log.WriteLog(LogLevel.Debug, "GetBootSequence() - 8");
                                        bBootSequence[nSeqIndex++] = (byte)BootSeqDev.ODDEmbed;
                                        bBootSequence[nSeqIndex++] = (byte)BootSeqDev.ODD;
                                    }
                                    _log.WriteLog(LogLevel.Debug, "GetBootSequence() - 9");
                                    dicBootDevEnumerated[BootSeqDev.ODD] = true;
                                    dicBootDevEnumerated[BootSeqDev.ODDEmbed] = true;
                                    _log.WriteLog(LogLevel.Debug, "GetBootSequence() - 10");
                                }
                                else
                                {
                                    _log.WriteLog(LogLevel.Debug, "GetBootSequence() - 11");
                                    szErrorReason = this.GetErrorReason(Convert.ToInt32(outParams["ReturnCode"]));
                                    return false;
                                }
                            }
                            else if (bootGroup == DTBootGroup.HDD)
                            {
                                _log.WriteLog(LogLevel.Debug, "GetBootSequence() - 12");
                                // calling BIOS GetDeviceBootPriority for HDD
                                ManagementBaseObject inParams_03 =
                                    BIOSSettingInstance.GetMethodParameters("GetDeviceBootPriority");
                                inParams_03.SetPropertyValue("Command", "HDD");

                                ManagementBaseObject outParams_03 =
                                    BIOSSettingInstance.InvokeMethod("GetDeviceBootPriority", inParams_03, this.op2);
                                // Return False if execute error
                                if (Convert.ToInt32(outParams_03["ReturnCode"]) == 0)
                                {
                                    _log.WriteLog(LogLevel.Debug, "GetBootSequence() - 13");
                                    byte[] btaryTmpDevBootPriority = new byte[17];
                                    btaryTmpDevBootPriority = (byte[])outParams_03["DeviceBootPriority"];
                                    List<int> listInvalidPos = new List<int>();
                                    List<String> listDevNames = new List<string>();
                                    // Same scan as for ODD, collecting the HDD group's model names
                                    // in priority order.
                                    for (int i = 0; i < btaryTmpDevBootPriority.Length; i++)
                                    {
                                        _log.WriteLog(LogLevel.Debug, "GetBootSequence() - 14");
                                        if (btaryTmpDevBootPriority[i] == 0xff)
                                        {
                                            break;
                                        }
                                        if (btaryTmpDevBootPriority[i] > 0)
                                        {
                                            _log.WriteLog(LogLevel.Debug, "GetBootSequence() - 15");
                                            listInvalidPos.Add(btaryTmpDevBootPriority[i]);
                                            // calling WMI getBootDevice
                                            ManagementBaseObject inParams_04 = BIOSSettingInstance.GetMethodParameters("GetBootDeviceModelName");
                                            inParams_04.SetPropertyValue("Command", "HDD");
                                            inParams_04.SetPropertyValue("DiskNumber", btaryTmpDevBootPriority[i]);

                                            ManagementBaseObject outParams_04 = BIOSSettingInstance.InvokeMethod("GetBootDeviceModelName", inParams_04, this.op2);
                                            // Return False if execute error
                                            if (Convert.ToInt32(outParams_04["ReturnCode"]) == 0)
                                            {
                                                listDevNames.Add((string)outParams_04["ModelName"]);
                                            }
                                            else
                                            {
                                                szErrorReason = this.GetErrorReason(Convert.ToInt32(outParams_03["ReturnCode"]));
                                                return false;
                                            }
                                        }
                                    }
                                    _log.WriteLog(LogLevel.Debug, "GetBootSequence() - 16");
                                    // listEmbedHDD keeps the embedded names in the same order;
                                    // comparing its count with listDevNames chooses between an
                                    // empty group, an all-embedded group and a mixed group.
                                    var listHDDName =
                                        from s in listDevNames
                                        where this.IsEmbeddedDeviceName(s)
                                        select s;
                                    List<String> listEmbedHDD = new List<string>(listHDDName);
                                    _log.WriteLog(LogLevel.Debug, "GetBootSequence() - 16. listHDDName.Count=" + listDevNames.Count + "listEmbedHDD.Count=" + listEmbedHDD.Count);
                                    // Empty HDD group: USBODD can only be written already if RMV
                                    // was visited earlier, so that flag decides the order. Before
                                    // RMV: HDD, then USBHDD if missing; after RMV: USBHDD if
                                    // missing, then HDD.
                                    if (listDevNames.Count <= 0)
                                    {
                                        _log.WriteLog(LogLevel.Debug, "GetBootSequence() - 17");
                                        if (!dicBootDevEnumerated[BootSeqDev.USBODD])
                                        {
                                            _log.WriteLog(LogLevel.Debug, "GetBootSequence() - 18");
                                            bBootSequence[nSeqIndex++] = (byte)BootSeqDev.HDD;
                                            if (!dicBootDevEnumerated[BootSeqDev.USBHDD])
                                            {
                                                bBootSequence[nSeqIndex++] = (byte)BootSeqDev.USBHDD;
                                            }
                                        }
                                        else
                                        {
                                            _log.WriteLog(LogLevel.Debug, "GetBootSequence() - 19");
                                            if (!dicBootDevEnumerated[BootSeqDev.USBHDD])
                                            {
                                                bBootSequence[nSeqIndex++] = (byte)BootSeqDev.USBHDD;
                                            }
                                            bBootSequence[nSeqIndex++] = (byte)BootSeqDev.HDD;
                                        }
                                        _log.WriteLog(LogLevel.Debug, "GetBootSequence() - 20");
                                        dicBootDevEnumerated[BootSeqDev.USBHDD] = true;
                                    }
                                    else if (listEmbedHDD.Count == listDevNames.Count)
                                    {
                                        // All devices embedded: one disk yields only HDD, several
                                        // yield HDD and HDDEmbed, HDD first when the first
                                        // embedded name begins with "P0:". USBHDD is not marked in
                                        // this case.
                                        _log.WriteLog(LogLevel.Debug, "GetBootSequence() - 21");
                                        if (listEmbedHDD.Count == 1)
                                        {
                                            _log.WriteLog(LogLevel.Debug, "GetBootSequence() - 22");
                                            bBootSequence[nSeqIndex++] = (byte)BootSeqDev.HDD;
                                        }
                                        else
                                        {
                                            _log.WriteLog(LogLevel.Debug, "GetBootSequence() - 23");
                                            if (listEmbedHDD[0].IndexOf("P0:") == 0)
                                            {
                                                bBootSequence[nSeqIndex++] = (byte)BootSeqDev.HDD;
                                                bBootSequence[nSeqIndex++] = (byte)BootSeqDev.HDDEmbed;
                                            }
                                            else
                                            {
                                                bBootSequence[nSeqIndex++] = (byte)BootSeqDev.HDDEmbed;
                                                bBootSequence[nSeqIndex++] = (byte)BootSeqDev.HDD;
                                            }
                                        }
                                        _log.WriteLog(LogLevel.Debug, "GetBootSequence() - 24");
                                    }
                                    else
                                    {
                                        // Mixed group with no embedded disk at all: HDD and then
                                        // USBHDD are written without consulting the dictionary.
                                        if (listEmbedHDD.Count == 0)
                                        {
                                            _log.WriteLog(LogLevel.Debug, "GetBootSequence() - Bug Fix ");
                                            // listEmbedHDD.Count != listDevNames.Count && listEmbedHDD.Count == 0. It means only has USBHDD. Set HDD first and then USBHDD
                                            bBootSequence[nSeqIndex++] = (byte)BootSeqDev.HDD;
                                            bBootSequence[nSeqIndex++] = (byte)BootSeqDev.USBHDD;
                                        }
                                        else if (listEmbedHDD.Count == 1)
                                        {
                                            // Exactly one embedded disk: whether the first device
                                            // in priority order is embedded decides if HDD comes
                                            // before or after USBHDD.
                                            _log.WriteLog(LogLevel.Debug, "GetBootSequence() - 25");
                                            if (this.IsEmbeddedDeviceName(listDevNames[0]))
                                            {
                                                _log.WriteLog(LogLevel.Debug, "GetBootSequence() - 26");
                                                bBootSequence[nSeqIndex++] = (byte)BootSeqDev.HDD;
                                                if (!dicBootDevEnumerated[BootSeqDev.USBHDD])
                                                {
                                                    bBootSequence[nSeqIndex++] = (byte)BootSeqDev.USBHDD;
                                                }
                                            }
                                            else
                                            {
                                                _log.WriteLog(LogLevel.Debug, "GetBootSequence() - 27");
                                                if (!dicBootDevEnumerated[BootSeqDev.USBHDD])
                                                {
                                                    bBootSequence[nSeqIndex++] = (byte)BootSeqDev.USBHDD;
                                                }
                                                bBootSequence[nSeqIndex++] = (byte)BootSeqDev.HDD;
                                            }
                                            _log.WriteLog(LogLevel.Debug, "GetBootSequence() - 28");

                                        }
                                        else
                                        {
                                            // Two or more embedded disks: the first embedded
                                            // name's P0 test decides the HDD versus HDDEmbed
                                            // order, and whether the first device overall is
                                            // embedded decides if USBHDD follows or precedes them.
                                            // Example: ["P1: A", "USB B", "P0: C"] takes the A2
                                            // branch with an embedded first device and yields
                                            // HDDEmbed, HDD, then USBHDD if not yet written.
                                            _log.WriteLog(LogLevel.Debug, "GetBootSequence() - 29");
                                            _log.WriteLog(LogLevel.Debug, "listEmbedHDD.Length:" + listEmbedHDD.Count);
                                            if (listEmbedHDD[0].IndexOf("P0:") == 0)
                                            {
                                                _log.WriteLog(LogLevel.Debug, "GetBootSequence() - A1");
                                                if (this.IsEmbeddedDeviceName(listDevNames[0]))
                                                {
                                                    _log.WriteLog(LogLevel.Debug, "GetBootSequence() - 30");
                                                    bBootSequence[nSeqIndex++] = (byte)BootSeqDev.HDD;
                                                    bBootSequence[nSeqIndex++] = (byte)BootSeqDev.HDDEmbed;
                                                    if (!dicBootDevEnumerated[BootSeqDev.USBHDD])
                                                    {
                                                        _log.WriteLog(LogLevel.Debug, "GetBootSequence() - 31");
                                                        bBootSequence[nSeqIndex++] = (byte)BootSeqDev.USBHDD;
                                                    }
                                                }
                                                else
                                                {
                                                    _log.WriteLog(LogLevel.Debug, "GetBootSequence() - 32");
                                                    if (!dicBootDevEnumerated[BootSeqDev.USBHDD])
                                                    {
                                                        _log.WriteLog(LogLevel.Debug, "GetBootSequence() - 33");
                                                        bBootSequence[nSeqIndex++] = (byte)BootSeqDev.USBHDD;
                                                    }
                                                    bBootSequence[nSeqIndex++] = (byte)BootSeqDev.HDD;
                                                    bBootSequence[nSeqIndex++] = (byte)BootSeqDev.HDDEmbed;
                                                    _log.WriteLog(LogLevel.Debug, "GetBootSequence() - 34");
                                                }

                                            }
                                            else
                                            {
                                                _log.WriteLog(LogLevel.Debug, "GetBootSequence() - A2");
                                                if (this.IsEmbeddedDeviceName(listDevNames[0]))
                                                {
                                                    _log.WriteLog(LogLevel.Debug, "GetBootSequence() - 35");
                                                    bBootSequence[nSeqIndex++] = (byte)BootSeqDev.HDDEmbed;
                                                    bBootSequence[nSeqIndex++] = (byte)BootSeqDev.HDD;
                                                    if (!dicBootDevEnumerated[BootSeqDev.USBHDD])
                                                    {
                                                        _log.WriteLog(LogLevel.Debug, "GetBootSequence() - 36");
                                                        bBootSequence[nSeqIndex++] = (byte)BootSeqDev.USBHDD;
                                                    }
                                                }
                                                else
                                                {
                                                    if (!dicBootDevEnumerated[BootSeqDev.USBHDD])
                                                    {
                                                        _log.WriteLog(LogLevel.Debug, "GetBootSequence() - 37");
                                                        bBootSequence[nSeqIndex++] = (byte)BootSeqDev.USBHDD;
                                                    }
                                                    bBootSequence[nSeqIndex++] = (byte)BootSeqDev.HDDEmbed;
                                                    bBootSequence[nSeqIndex++] = (byte)BootSeqDev.HDD;
                                                    _log.WriteLog(LogLevel.Debug, "GetBootSequence() - 38");
                                                }
                                            }
                                        }

                                        // Every mixed case marks USBHDD as written, so a later RMV
                                        // group will not add it again.
                                        dicBootDevEnumerated[BootSeqDev.USBHDD] = true;
                                        _log.WriteLog(LogLevel.Debug, "GetBootSequence() - 39");
                                    }

                                    dicBootDevEnumerated[BootSeqDev.HDD] = true;
                                    _log.WriteLog(LogLevel.Debug, "GetBootSequence() - 40");
                                }
                                else
                                {
                                    szErrorReason = this.GetErrorReason(Convert.ToInt32(outParams_03["ReturnCode"]));
                                    return false;
                                }
                            }
                            else if (bootGroup == DTBootGroup.RMV)
                            {
                                _log.WriteLog(LogLevel.Debug, "GetBootSequence() - 41");
                                // RMV adds USBHDD and USBODD only where earlier groups have not
                                // written them; USBODD is written nowhere else.
                                if (!dicBootDevEnumerated[BootSeqDev.USBHDD])
                                {
                                    _log.WriteLog(LogLevel.Debug, "GetBootSequence() - 42");
                                    bBootSequence[nSeqIndex++] = (byte)BootSeqDev.USBHDD;
                                    dicBootDevEnumerated[BootSeqDev.USBHDD] = true;
                                }

                                if (!dicBootDevEnumerated[BootSeqDev.USBODD])
                                {
                                    _log.WriteLog(LogLevel.Debug, "GetBootSequence() - 43");
                                    bBootSequence[nSeqIndex++] = (byte)BootSeqDev.USBODD;
                                    dicBootDevEnumerated[BootSeqDev.USBODD] = true;
                                }
                                _log.WriteLog(LogLevel.Debug, "GetBootSequence() - 44");
                            }
                            else
                            {
                                _log.WriteLog(LogLevel.Warning, "GetBootSequence() Shouldn't happened (Not HDD/ODD/RMV/LAN Group)");
                            }
                        }

                        // Terminates the flat sequence; nSeqIndex equals the number of entries
                        // written.
                        bBootSequence[nSeqIndex] = 0xff;

                        _log.WriteLog(LogLevel.Debug, "GetBootSequence() - 45");
                    }
                    else
                    {
                        szErrorReason = this.GetErrorReason(Convert.ToInt32(this.outParams["ReturnCode"]));
                        return false;
                    }
                }
                catch (Exception ex)
                {
                    if (_log != null)
                    {
                        _log.WriteLog(LogLevel.Error, "GetBootSequence() - DT. ex:" + ex.ToString());
                    }
                    // Desktop failures put the full exception text, stack trace included, into
                    // szErrorReason.
                    szErrorReason = ex.ToString();
                    return false;
                }
            }
            else
            {
                // NB needs to calling GetBootSequence(BIOS: GetBootSequence)
                try
                {
                    // build parameter
                    this.inParams = BIOSSettingInstance.GetMethodParameters("GetBootSequence");

                    this.outParams = BIOSSettingInstance.InvokeMethod(
                        "GetBootSequence",
                        this.inParams,
                        this.op2);

                    // Return False if execute error
                    if (Convert.ToInt32(this.outParams["ReturnCode"]) == 0)
                    {
                        // Notebook path: bytes are copied up to and including the first 0xff;
                        // without a 0xff the whole returned array is copied, and either way the
                        // caller's array must be long enough.
                        byte[] btarry = new byte[16];
                        btarry = (byte[])this.outParams["BootPriority"];
                        for (int nIndex = 0; nIndex < btarry.Length; nIndex++)
                        {
                            if (btarry[nIndex] == 0xff)
                            {
                                bBootSequence[nIndex] = btarry[nIndex];
                                break;
                            }
                            else
                            {
                                bBootSequence[nIndex] = btarry[nIndex];
                            }
                        }
                    }
                    else
                    {
                        szErrorReason = this.GetErrorReason(Convert.ToInt32(this.outParams["ReturnCode"]));
                        return false;
                    }
                }
                catch (Exception ex)
                {
                    if (_log != null)
                    {
                        _log.WriteLog(LogLevel.Error, "GetBIOSSettings() - NB. ex:" + ex.Message);
                    }
                    // Notebook failures put only the stack trace into szErrorReason.
                    szErrorReason = ex.StackTrace;
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Function to set boot sequence with array data
        /// </summary>
        /// <param name="szSuperPassword"> Super password </param>
        /// <param name="bBootSequence"> Boot sequence </param>
        /// <param name="szErrorReason"> Return error message of the operation execution </param>
        /// <returns> Return whether SetBootSequence successfully excuted </returns>
        public bool SetBootSequence(string szSuperPassword, byte[] bBootSequence, ref string szErrorReason)
        {
            // Handle SuperPassword
            int pwdLength = 8;
            // The password is encoded once, before the platform choice, and reused by every set
            // call below; a null password throws to the caller.
            if (bPwdLen12)
            {
                pwdLength = 12;
            }
            int nPwdLen = 0;
            char[] pwdChar = new char[pwdLength];
            uint[] pwdWChar = new uint[pwdLength];

            nPwdLen = szSuperPassword.ToCharArray().Length;
            if (nPwdLen >= pwdLength)
            {
                nPwdLen = pwdLength;
            }
            pwdChar = szSuperPassword.ToCharArray(); // Get char array
            for (int nIdx = 0; nIdx < pwdLength; nIdx++)
            {
                if (nIdx < nPwdLen)
                {
                    pwdWChar[nIdx] = OemKeyScan(Convert.ToUInt16(pwdChar[nIdx]));
                }
                else
                {
                    pwdWChar[nIdx] = 0;
                }
            }

            // Desktop path: turns the flat sequence into group order numbers for
            // SetGroupBootSequence, then reorders devices inside the ODD and HDD groups with
            // SetDeviceBootPriority. Only a failed group update or model lookup makes the method
            // return false; the per-group updates only log their result.
            if (bDT)
            {
                try
                {
                    Dictionary<BootSeqDev, bool> dicBootDevEnumerated =
                        new Dictionary<CommLib.BootSeqDev, bool>();
                    // Marks groups that already have an order number, so only a group's first
                    // appearance in the sequence numbers it.
                    Dictionary<DTBootGroup, bool> dicBootGroupEnumeated =
                        new Dictionary<DTBootGroup, bool>();

                    // Initialize dictionary
                    dicBootDevEnumerated.Add(BootSeqDev.HDD, false);
                    dicBootDevEnumerated.Add(BootSeqDev.ODD, false);
                    dicBootDevEnumerated.Add(BootSeqDev.NETWORK, false);
                    dicBootDevEnumerated.Add(BootSeqDev.USBHDD, false);
                    dicBootDevEnumerated.Add(BootSeqDev.ODDEmbed, false);
                    dicBootDevEnumerated.Add(BootSeqDev.USBODD, false);

                    dicBootGroupEnumeated.Add(DTBootGroup.HDD, false);
                    dicBootGroupEnumeated.Add(DTBootGroup.ODD, false);
                    dicBootGroupEnumeated.Add(DTBootGroup.RMV, false);
                    dicBootGroupEnumeated.Add(DTBootGroup.LAN, false);

                    Queue<BootSeqDev> queBootOrder = new Queue<BootSeqDev>();
                    // Reads the caller's sequence up to the first 0xff; a byte that is none of the
                    // seven listed BootSeqDev values is dropped, so the queue holds only known
                    // entries in the caller's order.
                    for (int i = 0; i < bBootSequence.Length; i++)
                    {
                        if (bBootSequence[i] == 0xff)
                        {
                            break;
                        }
                        if (bBootSequence[i] == (byte)BootSeqDev.HDD)
                        {
                            queBootOrder.Enqueue(BootSeqDev.HDD);
                        }
                        else if (bBootSequence[i] == (byte)BootSeqDev.ODD)
                        {
                            queBootOrder.Enqueue(BootSeqDev.ODD);
                        }
                        else if (bBootSequence[i] == (byte)BootSeqDev.NETWORK)
                        {
                            queBootOrder.Enqueue(BootSeqDev.NETWORK);
                        }
                        else if (bBootSequence[i] == (byte)BootSeqDev.USBHDD)
                        {
                            queBootOrder.Enqueue(BootSeqDev.USBHDD);
                        }
                        else if (bBootSequence[i] == (byte)BootSeqDev.ODDEmbed)
                        {
                            queBootOrder.Enqueue(BootSeqDev.ODDEmbed);
                        }
                        else if (bBootSequence[i] == (byte)BootSeqDev.USBODD)
                        {
                            queBootOrder.Enqueue(BootSeqDev.USBODD);
                        }
                        else if (bBootSequence[i] == (byte)BootSeqDev.HDDEmbed)
                        {
                            queBootOrder.Enqueue(BootSeqDev.HDDEmbed);
                        }
                    }

                    // queDT is used up while numbering groups, so queBootOrder stays intact for
                    // the position lookups afterwards.
                    Queue<BootSeqDev> queDT = new Queue<BootSeqDev>(queBootOrder);

                    // build parameter
                    this.inParams = BIOSSettingInstance.GetMethodParameters("SetGroupBootSequence");
                    // The group parameter object gets the password now and its order numbers in
                    // the loop further down; a group that never appears in the sequence is not
                    // set.
                    this.inParams.SetPropertyValue("PasswordLen", nPwdLen);
                    this.inParams.SetPropertyValue("Password", pwdWChar);

                    // Reads the current HDD group to learn which disks are embedded; with a
                    // non-zero ReturnCode the lists stay empty, USBHDD then counts as removable,
                    // and the HDD reordering below is skipped.
                    ManagementBaseObject inParams_02 = BIOSSettingInstance.GetMethodParameters("GetDeviceBootPriority");
                    inParams_02.SetPropertyValue("Command", "HDD");

                    ManagementBaseObject outParams_02 = BIOSSettingInstance.InvokeMethod("GetDeviceBootPriority", inParams_02, op2);

                    List<byte> listDevBootPri_HDD = new List<byte>();
                    List<String> listDevNames_HDD = new List<string>();
                    List<String> listEmbedHDD = new List<String>();

                    if (Convert.ToInt32(outParams_02["ReturnCode"]) == 0)
                    {
                        byte[] btaryTmpDevBootPriority = new byte[17];
                        btaryTmpDevBootPriority = (byte[])outParams_02["DeviceBootPriority"];

                        for (int i = 0; i < btaryTmpDevBootPriority.Length; i++)
                        {
                            if (btaryTmpDevBootPriority[i] == 0xff)
                            {
                                break;
                            }
                            // A failed model-name lookup returns false before anything has been
                            // sent to the BIOS.
                            if (btaryTmpDevBootPriority[i] > 0)
                            {
                                listDevBootPri_HDD.Add(btaryTmpDevBootPriority[i]);
                                // calling WMI getBootDevice
                                ManagementBaseObject inParams_03 = BIOSSettingInstance.GetMethodParameters("GetBootDeviceModelName");
                                inParams_03.SetPropertyValue("Command", "HDD");
                                inParams_03.SetPropertyValue("DiskNumber", btaryTmpDevBootPriority[i]);

                                ManagementBaseObject outParams_03 = BIOSSettingInstance.InvokeMethod("GetBootDeviceModelName", inParams_03, op2);
                                // Return False if execute error
                                if (Convert.ToInt32(outParams_03["ReturnCode"]) == 0)
                                {
                                    listDevNames_HDD.Add((string)outParams_03["ModelName"]);
                                }
                                else
                                {
                                    szErrorReason = this.GetErrorReason(Convert.ToInt32(outParams_02["ReturnCode"]));
                                    return false;
                                }
                            }
                        }

                        var listHDDName =
                                    from s in listDevNames_HDD
                                    where this.IsEmbeddedDeviceName(s)
                                    select s;
                        listEmbedHDD = new List<string>(listHDDName);
                    }

                    // Pairs each embedded name with its priority byte in BIOS order, so
                    // listDevBootPri_Embed[i] belongs to listEmbedHDD[i].
                    List<byte> listDevBootPri_Embed = new List<byte>();
                    for (int i = 0; i < listDevNames_HDD.Count; i++)
                    {
                        if (listEmbedHDD.Contains(listDevNames_HDD[i]))
                        {
                            listDevBootPri_Embed.Add(listDevBootPri_HDD[i]);
                        }
                    }

                    // Disks that are not embedded are handled as USB hard disks; Except yields
                    // distinct values in first-seen order.
                    List<Byte> listDevBootPri_USBHDD =
                        new List<byte>(listDevBootPri_HDD.Except(listDevBootPri_Embed));
                    List<String> listDevName_USBHDD =
                        new List<string>(listDevNames_HDD.Except(listEmbedHDD));

                    for (int i = 0; i < listDevBootPri_HDD.Count; i++)
                    {
                        _log.WriteLog(LogLevel.Debug, "SetBootSequence() HDD Group - " + listDevBootPri_HDD[i].ToString() + ": " + listDevNames_HDD[i]);
                    }
                    for (int i = 0; i < listDevBootPri_Embed.Count; i++)
                    {
                        _log.WriteLog(LogLevel.Debug, "SetBootSequence() HDD Embed - " + listDevBootPri_Embed[i].ToString() + ": " + listEmbedHDD[i]);
                    }
                    for (int i = 0; i < listDevBootPri_USBHDD.Count; i++)
                    {
                        _log.WriteLog(LogLevel.Debug, "SetBootSequence() USBHDD - " + listDevBootPri_USBHDD[i].ToString() + ": " + listDevName_USBHDD[i]);
                    }

                    // Group order numbers start at 1 and rise with each group's first appearance.
                    // Example: with a non-embedded disk in the HDD group, {USBHDD, NETWORK, HDD,
                    // ODD} gives HDD = 1, LAN = 2, ODD = 3 and leaves RMV unset.
                    int nBootOrder = 1;
                    while (queDT.Count > 0)
                    {
                        BootSeqDev bootSeqDev = queDT.Dequeue();
                        if (bootSeqDev == BootSeqDev.NETWORK)
                        {
                            inParams.SetPropertyValue("LAN", nBootOrder++);
                            dicBootGroupEnumeated[DTBootGroup.LAN] = true;
                        }
                        else if (bootSeqDev == BootSeqDev.ODD ||
                            bootSeqDev == BootSeqDev.ODDEmbed)
                        {
                            if (!dicBootGroupEnumeated[DTBootGroup.ODD])
                            {
                                inParams.SetPropertyValue("ODD", nBootOrder++);
                                dicBootGroupEnumeated[DTBootGroup.ODD] = true;
                            }
                        }
                        else if (bootSeqDev == BootSeqDev.USBODD)
                        {
                            if (!dicBootGroupEnumeated[DTBootGroup.RMV])
                            {
                                inParams.SetPropertyValue("RMV", nBootOrder++);
                                dicBootGroupEnumeated[DTBootGroup.RMV] = true;
                            }
                        }
                        else if (bootSeqDev == BootSeqDev.HDD ||
                            bootSeqDev == BootSeqDev.HDDEmbed)
                        {
                            if (!dicBootGroupEnumeated[DTBootGroup.HDD])
                            {
                                inParams.SetPropertyValue("HDD", nBootOrder++);
                                dicBootGroupEnumeated[DTBootGroup.HDD] = true;
                            }
                        }
                        else if (bootSeqDev == BootSeqDev.USBHDD)
                        {
                            // USBHDD belongs to the HDD group when that group holds at least one
                            // non-embedded disk; otherwise it is handled as removable and numbers
                            // RMV.
                            if (listDevNames_HDD.Count > listEmbedHDD.Count)
                            {
                                if (!dicBootGroupEnumeated[DTBootGroup.HDD])
                                {
                                    inParams.SetPropertyValue("HDD", nBootOrder++);
                                    dicBootGroupEnumeated[DTBootGroup.HDD] = true;
                                }
                            }
                            else
                            {
                                if (!dicBootGroupEnumeated[DTBootGroup.RMV])
                                {
                                    inParams.SetPropertyValue("RMV", nBootOrder++);
                                    dicBootGroupEnumeated[DTBootGroup.RMV] = true;
                                }
                            }
                        }
                        else
                        {
                            _log.WriteLog(LogLevel.Debug, "SetBootSequence() - Contain predefined device, this shouldn't be happened");
                        }
                    }

                    outParams = BIOSSettingInstance.InvokeMethod(
                        "SetGroupBootSequence",
                        this.inParams,
                        this.op2);

                    // A failed group update returns here, before any device order inside a group
                    // is changed.
                    int nResultGroup = Convert.ToInt32(outParams["ReturnCode"]);
                    if (nResultGroup == 0)
                    {
                        _log.WriteLog(LogLevel.Debug, "SetBootSequence() Set BOOT Groups Success");
                    }
                    else
                    {
                        _log.WriteLog(LogLevel.Debug, "SetBootSequence() Set BOOT Groups Failed, error code: " + nResultGroup);
                        szErrorReason = this.GetErrorReason(nResultGroup);
                        return false;
                    }

                    int nODDBootSeq = -1;
                    int nEmbedODDBootSeq = -1;
                    int nHDDBootSeq = -1;
                    int nEmbedHDDBootSeq = -1;
                    int nUSBHDDBootSeq = -1;
                    // Records each type's position in the sequence, -1 when absent; if a type
                    // repeats, its later position wins. These positions drive the ODD and HDD
                    // reordering below.
                    for (int i = 0; i < queBootOrder.Count; i++)
                    {
                        if (queBootOrder.ElementAt<BootSeqDev>(i) == BootSeqDev.ODD)
                        {
                            nODDBootSeq = i;
                        }
                        else if (queBootOrder.ElementAt<BootSeqDev>(i) == BootSeqDev.ODDEmbed)
                        {
                            nEmbedODDBootSeq = i;
                        }
                        else if (queBootOrder.ElementAt<BootSeqDev>(i) == BootSeqDev.HDD)
                        {
                            nHDDBootSeq = i;
                        }
                        else if (queBootOrder.ElementAt<BootSeqDev>(i) == BootSeqDev.HDDEmbed)
                        {
                            nEmbedHDDBootSeq = i;
                        }
                        else if (queBootOrder.ElementAt<BootSeqDev>(i) == BootSeqDev.USBHDD)
                        {
                            nUSBHDDBootSeq = i;
                        }
                    }

                    // Set ODD order
                    ManagementBaseObject inParams_ODD = null;
                    ManagementBaseObject outParams_ODD = null;

                    // Get Device BootPriority for ODD Group
                    inParams_ODD = BIOSSettingInstance.GetMethodParameters("GetDeviceBootPriority");
                    // Same scan as for HDD, collecting the ODD group's priority bytes and model
                    // names.
                    inParams_ODD.SetPropertyValue("Command", "ODD");

                    outParams_ODD = BIOSSettingInstance.InvokeMethod("GetDeviceBootPriority", inParams_ODD, op2);

                    // Get USBODD and ODDEmbed from BIOS
                    byte[] btaryTmpDevBootPriority_ODD = new byte[17];
                    btaryTmpDevBootPriority_ODD = (byte[])outParams_ODD["DeviceBootPriority"];
                    List<byte> listDevBootPri_ODD = new List<byte>();
                    List<String> listDevNames_ODD = new List<string>();
                    for (int i = 0; i < btaryTmpDevBootPriority_ODD.Length; i++)
                    {
                        if (btaryTmpDevBootPriority_ODD[i] == 0xff)
                        {
                            break;
                        }
                        if (btaryTmpDevBootPriority_ODD[i] > 0)
                        {
                            listDevBootPri_ODD.Add(btaryTmpDevBootPriority_ODD[i]);
                            // calling WMI getBootDevice
                            ManagementBaseObject inParams_01 = BIOSSettingInstance.GetMethodParameters("GetBootDeviceModelName");
                            inParams_01.SetPropertyValue("Command", "ODD");
                            inParams_01.SetPropertyValue("DiskNumber", btaryTmpDevBootPriority_ODD[i]);

                            ManagementBaseObject outParams_01 = BIOSSettingInstance.InvokeMethod("GetBootDeviceModelName", inParams_01, this.op2);
                            listDevNames_ODD.Add((string)outParams_01["ModelName"]);
                        }
                    }

                    var listODDName =
                                from s in listDevNames_ODD
                                where this.IsEmbeddedDeviceName(s)
                                select s;
                    List<String> listEmbedODD = new List<string>(listODDName);

                    List<byte> listDevBootPri_EmbedODD = new List<byte>();
                    for (int i = 0; i < listDevNames_ODD.Count; i++)
                    {
                        if (listEmbedODD.Contains(listDevNames_ODD[i]))
                        {
                            listDevBootPri_EmbedODD.Add(listDevBootPri_ODD[i]);
                        }
                    }

                    List<Byte> listDevBootPri_USBODD =
                        new List<byte>(listDevBootPri_ODD.Except(listDevBootPri_EmbedODD));
                    List<String> listDevName_USBODD =
                        new List<string>(listDevNames_ODD.Except(listEmbedODD));

                    for (int i = 0; i < listDevBootPri_ODD.Count; i++)
                    {
                        _log.WriteLog(LogLevel.Debug, "SetBootSequence() ODD Group - " + listDevBootPri_ODD[i].ToString() + ": " + listDevNames_ODD[i]);
                    }
                    for (int i = 0; i < listDevBootPri_EmbedODD.Count; i++)
                    {
                        _log.WriteLog(LogLevel.Debug, "SetBootSequence() ODD Embed - " + listDevBootPri_EmbedODD[i].ToString() + ": " + listEmbedODD[i]);
                    }
                    for (int i = 0; i < listDevBootPri_USBODD.Count; i++)
                    {
                        _log.WriteLog(LogLevel.Debug, "SetBootSequence() USBODD - " + listDevBootPri_USBODD[i].ToString() + ": " + listDevName_USBODD[i]);
                    }

                    // Only modify when USBODD and ODDEmbed exist in ODD Group both
                    if ((listDevBootPri_ODD.Count > 0) && (listEmbedODD.Count < listDevNames_ODD.Count))
                    {
                        // This block runs only when the ODD group has at least one non-embedded
                        // drive. Embedded drives go first when ODD's position is below ODDEmbed's:
                        // {ODD, ODDEmbed} at 0 and 1 puts embedded then USB, {ODDEmbed, ODD} puts
                        // USB first, and with neither present -1 < -1 is false, so USB drives go
                        // first.
                        Byte[] btaryTmpDevBootPriority_04 = new byte[17];
                        int nCountIndex_04 = 0;

                        if (nODDBootSeq < nEmbedODDBootSeq)
                        {
                            foreach (Byte itm in listDevBootPri_EmbedODD)
                            {
                                btaryTmpDevBootPriority_04[nCountIndex_04++] = itm;
                            }

                            foreach (Byte itm in listDevBootPri_USBODD)
                            {
                                btaryTmpDevBootPriority_04[nCountIndex_04++] = itm;
                            }
                        }
                        else
                        {
                            foreach (Byte itm in listDevBootPri_USBODD)
                            {
                                btaryTmpDevBootPriority_04[nCountIndex_04++] = itm;
                            }

                            foreach (Byte itm in listDevBootPri_EmbedODD)
                            {
                                btaryTmpDevBootPriority_04[nCountIndex_04++] = itm;
                            }
                        }

                        // 0xff ends the list; the rest of the 17-byte buffer stays 0.
                        btaryTmpDevBootPriority_04[nCountIndex_04++] = 0xff;
                        ManagementBaseObject inParams_04 =
                            BIOSSettingInstance.GetMethodParameters("SetDeviceBootPriority");
                        inParams_04.SetPropertyValue("Command", "ODD");
                        inParams_04.SetPropertyValue("PasswordLen", nPwdLen);
                        inParams_04.SetPropertyValue("Password", pwdWChar);
                        inParams_04.SetPropertyValue("DeviceBootPriority", btaryTmpDevBootPriority_04);
                        ManagementBaseObject outParams_04 =
                            BIOSSettingInstance.InvokeMethod("SetDeviceBootPriority", inParams_04, op2);

                        int nResultODD = Convert.ToInt32(outParams_04["ReturnCode"]);
                        // A failed device-order update is only logged and does not change the
                        // method's result.
                        if (nResultODD == 0)
                        {
                            _log.WriteLog(LogLevel.Debug, "SetBootSequence() Set ODD Group Success");
                        }
                        else
                        {
                            _log.WriteLog(LogLevel.Debug, "SetBootSequence() Set ODD Group Failed, error code: " + nResultODD);
                        }
                    }

                    // Set HDD order
                    if (nEmbedHDDBootSeq == -1)
                    {
                        _log.WriteLog(LogLevel.Debug, "SetBootSequence() NO Second HDD");
                        // Only modify when USBHDD and HDDEmbed exist in HDD Group both
                        if ((listDevBootPri_HDD.Count > 0) && (listEmbedHDD.Count < listDevNames_HDD.Count))
                        {
                            // Runs only when the HDD group has a non-embedded disk. Embedded disks
                            // go first only when HDD's position is below USBHDD's; with USBHDD
                            // absent its -1 is the smaller value, so USB disks go first.
                            Byte[] btaryTmpDevBootPriority = new byte[17];
                            int nCountIndex = 0;

                            if (nHDDBootSeq < nUSBHDDBootSeq)
                            {
                                foreach (Byte itm in listDevBootPri_Embed)
                                {
                                    btaryTmpDevBootPriority[nCountIndex++] = itm;
                                }

                                foreach (Byte itm in listDevBootPri_USBHDD)
                                {
                                    btaryTmpDevBootPriority[nCountIndex++] = itm;
                                }
                            }
                            else
                            {
                                foreach (Byte itm in listDevBootPri_USBHDD)
                                {
                                    btaryTmpDevBootPriority[nCountIndex++] = itm;
                                }

                                foreach (Byte itm in listDevBootPri_Embed)
                                {
                                    btaryTmpDevBootPriority[nCountIndex++] = itm;
                                }
                            }


                            btaryTmpDevBootPriority[nCountIndex++] = 0xff;

                            ManagementBaseObject inParams_05 = BIOSSettingInstance.GetMethodParameters("SetDeviceBootPriority");
                            inParams_05.SetPropertyValue("Command", "HDD");
                            inParams_05.SetPropertyValue("PasswordLen", nPwdLen);
                            inParams_05.SetPropertyValue("Password", pwdWChar);
                            inParams_05.SetPropertyValue("DeviceBootPriority", btaryTmpDevBootPriority);
                            ManagementBaseObject outParams_05 =
                                BIOSSettingInstance.InvokeMethod("SetDeviceBootPriority", inParams_05, op2);

                            int nResultHDD = Convert.ToInt32(outParams_05["ReturnCode"]);
                            if (nResultHDD == 0)
                            {
                                _log.WriteLog(LogLevel.Debug, "SetBootSequence() Set HDD Group Success");
                            }
                            else
                            {
                                _log.WriteLog(LogLevel.Debug, "SetBootSequence() Set HDD Group Failed, error code: " + nResultHDD);
                            }
                        }
                    }
                    else
                    {
                        // has second embedded HDD
                        _log.WriteLog(LogLevel.Debug, "SetBootSequence() Have Second HDD");
                        // HDDEmbed appears in the sequence: the embedded disks are split into the
                        // one with the lowest P number, tied to HDD, and the rest, tied to
                        // HDDEmbed, matching GetBootSequence reporting a P0 disk as HDD.
                        if (listEmbedHDD.Count > 0)
                        {
                            _log.WriteLog(LogLevel.Debug, "SetBootSequence() There is embed HDD");
                            // Finds the embedded disk with the smallest P number. Example: names
                            // ["P2: A", "P0: B"] with priorities [5, 3] pick index 1, so
                            // listPriorHDDEmbed = [3] and listNormalHDDEmbed = [5]. Starting from
                            // 0xff, a P number of 255 or more is never chosen and the prior list
                            // then stays empty.
                            int nIndexMinPNum = 255;
                            int nBytPNumber = 0xff;

                            for (int i = 0; i < listDevBootPri_Embed.Count; i++)
                            {
                                int nPNumber = this.GetPNumberOfDisk(listEmbedHDD[i]);
                                if (nPNumber < nBytPNumber)
                                {
                                    nBytPNumber = nPNumber;
                                    nIndexMinPNum = i;
                                }
                            }

                            List<Byte> listPriorHDDEmbed = new List<byte>();
                            if (nIndexMinPNum != 0xff)
                            {
                                listPriorHDDEmbed.Add(listDevBootPri_Embed[nIndexMinPNum]);
                            }

                            List<Byte> listNormalHDDEmbed =
                                new List<byte>(listDevBootPri_Embed.Except(listPriorHDDEmbed));

                            // Whichever of HDD, HDDEmbed and USBHDD sits latest in the sequence
                            // has its disks written first, and the other two follow in ascending
                            // position. Example: {HDD, HDDEmbed, USBHDD} at 0, 1, 2 writes the USB
                            // disks, then the prior disk, then the other embedded ones.
                            List<int> listBootSeqPos = new List<int>();
                            listBootSeqPos.Add(nHDDBootSeq);
                            listBootSeqPos.Add(nEmbedHDDBootSeq);
                            listBootSeqPos.Add(nUSBHDDBootSeq);

                            Byte[] btaryTmpDevBootPriority_04 = new byte[17];
                            int nCountIndex_04 = 0;

                            if (listBootSeqPos.Max<int>() == nUSBHDDBootSeq)
                            {
                                foreach (Byte itm in listDevBootPri_USBHDD)
                                {
                                    btaryTmpDevBootPriority_04[nCountIndex_04++] = itm;
                                }

                                if (nHDDBootSeq < nEmbedHDDBootSeq)
                                {
                                    foreach (Byte itm in listPriorHDDEmbed)
                                    {
                                        btaryTmpDevBootPriority_04[nCountIndex_04++] = itm;
                                    }

                                    foreach (Byte itm in listNormalHDDEmbed)
                                    {
                                        btaryTmpDevBootPriority_04[nCountIndex_04++] = itm;
                                    }
                                }
                                else
                                {
                                    foreach (Byte itm in listNormalHDDEmbed)
                                    {
                                        btaryTmpDevBootPriority_04[nCountIndex_04++] = itm;
                                    }

                                    foreach (Byte itm in listPriorHDDEmbed)
                                    {
                                        btaryTmpDevBootPriority_04[nCountIndex_04++] = itm;
                                    }
                                }
                            }
                            else if (listBootSeqPos.Max<int>() == nHDDBootSeq)
                            {
                                foreach (Byte itm in listPriorHDDEmbed)
                                {
                                    btaryTmpDevBootPriority_04[nCountIndex_04++] = itm;
                                }

                                if (nEmbedHDDBootSeq < nUSBHDDBootSeq)
                                {
                                    foreach (Byte itm in listNormalHDDEmbed)
                                    {
                                        btaryTmpDevBootPriority_04[nCountIndex_04++] = itm;
                                    }

                                    foreach (Byte itm in listDevBootPri_USBHDD)
                                    {
                                        btaryTmpDevBootPriority_04[nCountIndex_04++] = itm;
                                    }
                                }
                                else
                                {
                                    foreach (Byte itm in listDevBootPri_USBHDD)
                                    {
                                        btaryTmpDevBootPriority_04[nCountIndex_04++] = itm;
                                    }

                                    foreach (Byte itm in listNormalHDDEmbed)
                                    {
                                        btaryTmpDevBootPriority_04[nCountIndex_04++] = itm;
                                    }
                                }
                            }
                            else
                            {
                                foreach (Byte itm in listNormalHDDEmbed)
                                {
                                    btaryTmpDevBootPriority_04[nCountIndex_04++] = itm;
                                }

                                if (nHDDBootSeq < nUSBHDDBootSeq)
                                {
                                    foreach (Byte itm in listPriorHDDEmbed)
                                    {
                                        btaryTmpDevBootPriority_04[nCountIndex_04++] = itm;
                                    }

                                    foreach (Byte itm in listDevBootPri_USBHDD)
                                    {
                                        btaryTmpDevBootPriority_04[nCountIndex_04++] = itm;
                                    }
                                }
                                else
                                {
                                    foreach (Byte itm in listDevBootPri_USBHDD)
                                    {
                                        btaryTmpDevBootPriority_04[nCountIndex_04++] = itm;
                                    }

                                    foreach (Byte itm in listPriorHDDEmbed)
                                    {
                                        btaryTmpDevBootPriority_04[nCountIndex_04++] = itm;
                                    }
                                }
                            }

                            // Terminates the merged device list with 0xff before sending it.
                            btaryTmpDevBootPriority_04[nCountIndex_04++] = 0xff;

                            ManagementBaseObject inParams_04 =
                                BIOSSettingInstance.GetMethodParameters("SetDeviceBootPriority");
                            inParams_04.SetPropertyValue("Command", "HDD");
                            inParams_04.SetPropertyValue("PasswordLen", nPwdLen);
                            inParams_04.SetPropertyValue("Password", pwdWChar);
                            inParams_04.SetPropertyValue("DeviceBootPriority", btaryTmpDevBootPriority_04);
                            ManagementBaseObject outParams_06 =
                                BIOSSettingInstance.InvokeMethod("SetDeviceBootPriority", inParams_04, op2);

                            int nResultHDD = Convert.ToInt32(outParams_06["ReturnCode"]);
                            if (nResultHDD == 0)
                            {
                                _log.WriteLog(LogLevel.Debug, "SetBootSequence() Set HDD Group Success");
                            }
                            else
                            {
                                _log.WriteLog(LogLevel.Debug, "SetBootSequence() Set HDD Group Failed, error code: " + nResultHDD);
                            }
                        }
                        else
                        {
                            // With HDDEmbed in the sequence but no embedded disk in the group, the
                            // HDD device order is left as the BIOS has it.
                            _log.WriteLog(LogLevel.Debug, "SetBootSequence() There is NO embed HDD");
                        }
                    }
                }
                catch (Exception ex)
                {
                    if (_log != null)
                    {
                        _log.WriteLog(LogLevel.Error, "SetBootSequence() - DT. ex:" + ex.Message);
                    }
                    // Desktop exceptions report only the message; updates already sent to the BIOS
                    // before the exception stay in place.
                    szErrorReason = ex.Message;
                    return false;
                }
            }
            else
            {
                // Notebook path hands the caller's array to the BIOS unchanged as BootPriority.
                try
                {
                    // build parameter
                    this.inParams = BIOSSettingInstance.GetMethodParameters("SetBootSequence");
                    this.inParams.SetPropertyValue("PasswordLen", nPwdLen);
                    this.inParams.SetPropertyValue("Password", pwdWChar);
                    this.inParams.SetPropertyValue("BootPriority", bBootSequence);

                    // excute WMI
                    this.outParams = BIOSSettingInstance.InvokeMethod(
                        "SetBootSequence",
                        this.inParams,
                        this.op2);

                    // Return False if execute error
                    if (Convert.ToInt32(this.outParams["ReturnCode"]) == 0)
                    {
                        return true;
                    }
                    else
                    {
                        szErrorReason = this.GetErrorReason(Convert.ToInt32(this.outParams["ReturnCode"]));
                        return false;
                    }
                }
                catch (Exception ex)
                {
                    if (_log != null)
                    {
                        _log.WriteLog(LogLevel.Error, "SetBootSequence() - NB. ex:" + ex.Message);
                    }
                    szErrorReason = ex.Message;
                    return false;
                }
            }

            // Reached only by the desktop path, after the group update succeeded.
            return true;
        }

        /// <summary>
        /// function to get the device port state
        /// </summary>
        /// <param name="deviceid">device id@ref DeviceID</param>
        /// <param name="state">reference device port state</param>
        /// <returns></returns>
        public bool GetDevicePortState(BIOSSettings.DeviceID deviceid, ref BIOSSettings.DevicePortState state, ref string szErrorReason)
        {
            try
            {
                // The DeviceID enum value is sent as the numeric device type.
                UInt32 did = (UInt32)deviceid;
                // build parameter
                this.inParams = BIOSSettingInstance.GetMethodParameters("GetDevicePortState");
                this.inParams.SetPropertyValue("DeviceTypeID", did);
                // excute WMI
                this.outParams = BIOSSettingInstance.InvokeMethod(
                    "GetDevicePortState",
                    this.inParams,
                    null);
                // Return False if execute error
                if (Convert.ToInt32(this.outParams["ReturnCode"].ToString()) == 0)
                {
                    // get the value of device port state
                    int devstatus = Convert.ToInt32(this.outParams["DeviceState"].ToString()) & 0xff;
                    // Only the low byte of DeviceState is read: 0 is Disable, 1 Enable, anything
                    // else NotExist; for example 0x0101 masks to 1 and reads as Enable.
                    if (devstatus == 0)
                        state = BIOSSettings.DevicePortState.Disable;
                    else if (devstatus == 1)
                        state = BIOSSettings.DevicePortState.Enable;
                    else
                        state = BIOSSettings.DevicePortState.NotExist;

                    return true;
                }
                else
                {
                    szErrorReason = this.GetErrorReason(Convert.ToInt32(this.outParams["ReturnCode"]));
                    return false;
                }
            }
            catch (Exception ex)
            {
                if (_log != null)
                {
                    _log.WriteLog(LogLevel.Error, "GetDevicePortState(). ex:" + ex.Message);
                }
                // Here an exception also fills szErrorReason with its message.
                szErrorReason = ex.Message;
                return false;
            }

        }

        /// <summary>
        /// function to set the device port state
        /// </summary>
        /// <param name="pswd">super password</param>
        /// <param name="deviceid">device id@ref DeviceID</param>
        /// <param name="state">@ref device port state</param>
        /// <returns></returns>
        public bool SetDevicePortState(string szSuperPassword, BIOSSettings.DeviceID deviceid, BIOSSettings.DevicePortState state, ref string szErrorReason)
        {
            // Password slots follow bPwdLen12, as in SetAssetTag.
            int pwdLength = 8;
            if (bPwdLen12)
            {
                pwdLength = 12;
            }
            int nPwdLen = 0;
            char[] pwdChar = new char[pwdLength];
            uint[] pwdWChar = new uint[pwdLength];

            nPwdLen = szSuperPassword.ToCharArray().Length;
            if (nPwdLen >= (pwdLength))
            {
                nPwdLen = pwdLength;
            }

            pwdChar = szSuperPassword.ToCharArray(); // Get char array
            for (int nIdx = 0; nIdx < pwdLength; nIdx++)
            {
                if (nIdx < nPwdLen)
                {
                    pwdWChar[nIdx] = OemKeyScan(Convert.ToUInt16(pwdChar[nIdx]));
                }
                else
                {
                    pwdWChar[nIdx] = 0;
                }
            }

            try
            {
                // build parameter
                this.inParams = BIOSSettingInstance.GetMethodParameters("SetDevicePortState");

                // Both enums are sent as their numeric values, and Reserved always goes out as 0.
                this.inParams.SetPropertyValue("DeviceTypeID", (UInt32)deviceid);
                this.inParams.SetPropertyValue("DeviceState", (UInt32)state);
                this.inParams.SetPropertyValue("PasswordLen", nPwdLen);
                this.inParams.SetPropertyValue("Password", pwdWChar);
                UInt32 ureserve = 0;
                this.inParams.SetPropertyValue("Reserved", ureserve);
                // excute WMI
                this.outParams = BIOSSettingInstance.InvokeMethod(
                    "SetDevicePortState",
                    this.inParams,
                    op2);

                // Return False if execute error
                if (Convert.ToInt32(this.outParams["ReturnCode"]) == 8)
                {
                    // This method treats ReturnCode 8 as success, not 0; any other code, 0
                    // included, is reported as a failure.
                    return true;
                }
                else
                {
                    // The failing code and its text go to a separate Log created here, whether or
                    // not _log exists.
                    LogMgr.Log tlog = new LogMgr.Log("WmiClass.txt", false);
                    tlog.WriteLog(LogLevel.Debug, Convert.ToInt32(this.outParams["ReturnCode"]).ToString());
                    szErrorReason = this.GetErrorReason(Convert.ToInt32(this.outParams["ReturnCode"]));
                    tlog.WriteLog(LogLevel.Debug, "Reason:" + szErrorReason);
                    return false;
                }
            }
            catch (Exception ex)
            {
                if (_log != null)
                {
                    _log.WriteLog(LogLevel.Error, "SetDevicePortState(). ex:" + ex.Message);
                }
                szErrorReason = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Raises RandomKeyReadyReceiver; WaitForRandomKeyReady calls it, so handlers run on that
        /// background thread, not on the thread that called SetRandomKeyRequest.
        /// </summary>
        public void RandomKeyReadyEvent()
        {
            // Copying the delegate first means a handler removed by another thread between the
            // null test and the call cannot lead to invoking null.
            EventHandler<EventArgs> randomKeyRedy = RandomKeyReadyReceiver;

            if (randomKeyRedy != null)
            {
                randomKeyRedy(this, new EventArgs());
            }
        }
        /// <summary>
        /// Function to get ACPI BIOS WMI Class
        /// </summary>
        /// <param name="szErrorReason"> Return error message for operation failed </param>
        /// <returns> Return whether successfully allocate ACPI BIOS WMI Class </returns>
        public bool GetSecuredWMIInstance(ref string szErrorReason)
        {
            // Finds the DataTrans object that SetRandomKeyRequest, GetRandomKey and the secured
            // command methods invoke, so it must run before them; if none is found it still
            // returns true and SecureMethodInstance keeps its earlier object.
            try
            {
                ManagementScope mgntScope = null;
                ConnectionOptions options = null;
                options = new System.Management.ConnectionOptions();
                options.Impersonation = System.Management.ImpersonationLevel.Impersonate;
                options.EnablePrivileges = true;
                mgntScope = new System.Management.ManagementScope(@"\root\WMI", options);
                mgntScope.Connect();

                // Get the DataTrans instance
                System.Management.WqlObjectQuery oq = new System.Management.WqlObjectQuery("select * from DataTrans");
                System.Management.ManagementObjectSearcher OS_moSearcher = new System.Management.ManagementObjectSearcher(mgntScope, oq);

                foreach (ManagementObject strMgnt in OS_moSearcher.Get())
                {
                    if (strMgnt != null && strMgnt["InstanceName"] != null)
                    {
                        string val = strMgnt["InstanceName"].ToString();
                        SecureMethodInstance = strMgnt;
                        break;
                    }
                }
                OS_moSearcher.Dispose();
            }
            catch (Exception)
            {
                // szErrorReason is not filled when this fails.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Sends one uiInput value to APGeAction's SetFunction, chosen from enable and device_id,
        /// so GetSerialParallelWMIInstance must run first. Only "Serial" and "Parallel" select a
        /// value, other ids send 0; a uiOutput of 0 returns true, and any other output or an
        /// exception returns false.
        /// </summary>
        public bool SetSerialParallelStatus(ref string szErrorReason, bool enable, bool closelock, string device_id)
        {
            ManagementBaseObject inParams_Serial = null;
            ManagementBaseObject outParams_Serial = null;
            // Local op2 shadows the shared field with a new default options object.
            System.Management.InvokeMethodOptions op2 = new System.Management.InvokeMethodOptions();
            try
            {
                inParams_Serial = SecureMethodInstance_SerialParallel.GetMethodParameters("SetFunction");

                if (enable == true)
                {
                    int SState = 0;
                    if (device_id.CompareTo("Serial") == 0)
                    {
                        SState = 16780803;
                    }
                    else if (device_id.CompareTo("Parallel") == 0)
                    {
                        SState = 16781059;
                    }

                    inParams_Serial.SetPropertyValue("uiInput", SState);
                    outParams_Serial = SecureMethodInstance_SerialParallel.InvokeMethod("SetFunction", inParams_Serial, op2);

                    Int64 test2 = Convert.ToInt64(outParams_Serial["uiOutput"].ToString());

                    if (Convert.ToInt64(outParams_Serial["uiOutput"].ToString()) == 0)
                        return true;
                }
                else if (enable == false)
                {
                    int SState = 0;
                    if (device_id.CompareTo("Serial") == 0)
                    {
                        SState = 3587;
                    }
                    else if (device_id.CompareTo("Parallel") == 0)
                    {
                        SState = 3843;
                    }

                    inParams_Serial.SetPropertyValue("uiInput", SState);
                    outParams_Serial = SecureMethodInstance_SerialParallel.InvokeMethod("SetFunction", inParams_Serial, op2);

                    Int64 test2 = Convert.ToInt64(outParams_Serial["uiOutput"].ToString());

                    if (Convert.ToInt64(outParams_Serial["uiOutput"].ToString()) == 0)
                        return true;
                }
            }
            catch (Exception ex)
            {
                _log.WriteLog(LogLevel.Debug, "SetSerialParallelStatus() An error occur: " + ex.ToString());
            }
            return false;
        }

        /// <summary>
        /// Function to get device port state
        /// </summary>
        /// <param name="deviceid"> Device id </param>
        /// <param name="state"> Reference device port state </param>
        /// <returns> Return successfully get device port state </returns>
        public bool GetSerialParallelStatus(BIOSSettings.DeviceID deviceid, ref BIOSSettings.DevicePortState state, ref string szErrorReason)
        {
            ManagementBaseObject inParams_Serial = null;
            ManagementBaseObject outParams_Serial = null;
            System.Management.InvokeMethodOptions op2 = new System.Management.InvokeMethodOptions();
            try
            {
                inParams_Serial = SecureMethodInstance_SerialParallel.GetMethodParameters("GetFunction");
                int SState = 0;
                // Compares the enum member's name, so only DeviceID members named exactly Serial
                // or Parallel pick a query value; any other id sends 0.
                if (deviceid.ToString().CompareTo("Serial") == 0)
                {
                    SState = 3586;
                }
                else if (deviceid.ToString().CompareTo("Parallel") == 0)
                {
                    SState = 3842;
                }

                inParams_Serial.SetPropertyValue("uiInput", SState);
                outParams_Serial = SecureMethodInstance_SerialParallel.InvokeMethod("GetFunction", inParams_Serial, op2);

                Int64 value = Convert.ToInt64(outParams_Serial["uiOutput"].ToString());
                // uiOutput 0 is Disable, 1 Enable, anything else NotExist; an exception leaves
                // state as it was and returns false.
                if (value == 0)
                {
                    state = BIOSSettings.DevicePortState.Disable;
                }
                else if (value == 1)
                {
                    state = BIOSSettings.DevicePortState.Enable;
                }
                else
                {
                    state = BIOSSettings.DevicePortState.NotExist;
                }
                return true;
            }
            catch (Exception ex)
            {
                _log.WriteLog(LogLevel.Debug, "SetSerialParallelStatus() An error occur: " + ex.ToString());
            }
            return false;
        }

        /// <summary>
        /// Function to get ACPI BIOS WMI Class
        /// </summary>
        /// <param name="szErrorReason"> Return error message for operation failed </param>
        /// <returns> Return whether successfully allocate ACPI BIOS WMI Class </returns>
        public bool GetSerialParallelWMIInstance(ref string szErrorReason)
        {
            // Stores the first APGeAction object with an InstanceName in
            // SecureMethodInstance_SerialParallel; returns true even when none is found, and false
            // only on an exception.
            try
            {
                ManagementScope mgntScope = null;
                ConnectionOptions options = null;
                options = new System.Management.ConnectionOptions();
                options.Impersonation = System.Management.ImpersonationLevel.Impersonate;
                options.EnablePrivileges = true;
                mgntScope = new System.Management.ManagementScope(@"\root\WMI", options);
                mgntScope.Connect();

                // Get the APGeAction instance
                System.Management.WqlObjectQuery oq = new System.Management.WqlObjectQuery("select * from APGeAction");
                System.Management.ManagementObjectSearcher OS_moSearcher = new System.Management.ManagementObjectSearcher(mgntScope, oq);

                foreach (ManagementObject strMgnt in OS_moSearcher.Get())
                {
                    if (strMgnt != null && strMgnt["InstanceName"] != null)
                    {
                        string val = strMgnt["InstanceName"].ToString();
                        SecureMethodInstance_SerialParallel = strMgnt;
                        break;
                    }
                }
                OS_moSearcher.Dispose();
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Function to request (Get) random key from system
        /// </summary>
        /// <param name="szErrorReason"> Return error message for operation failed </param>
        /// <returns> Return whether operation successfully excuted </returns>
        public bool SetRandomKeyRequest(ref string szErrorReason)
        {
            szErrorReason = "";

            // Starts a background thread that blocks until a SecEvent arrives; the BIOS call below
            // is sent while it waits.
            Thread secEvent = new Thread(new ThreadStart(this.WaitForRandomKeyReady));

            try
            {
                // The 500 ms pause after starting gives the watcher time to subscribe before the
                // request goes out; an event raised before the subscription would not be seen.
                secEvent.Start();

                // Delay some sending time to ensure SecEvent object is initilized.
                Thread.Sleep(500);

                // Write SecEvent
                this.inParams = SecureMethodInstance.GetMethodParameters("SetBIOSSettings");
                // The request carries no payload: FunctionNum 2, EncyMethod 16, DataLen 0 and a
                // 128-byte zero-filled EncyData, all sent as ints or bytes.
                int uFunctionNum = 2;
                this.inParams.SetPropertyValue("FunctionNum", uFunctionNum);
                int uEncyMethod = 16;
                this.inParams.SetPropertyValue("EncyMethod", uEncyMethod);
                int uReserved = 0;
                this.inParams.SetPropertyValue("Reserved", uReserved);
                this.inParams.SetPropertyValue("DataLen", uReserved);

                int nEncybyteCount = 128;
                byte[] btaryZero = new byte[nEncybyteCount];
                for (int i = 0; i < nEncybyteCount; i++)
                {
                    btaryZero[i] = 0;
                }
                this.inParams.SetPropertyValue("EncyData", btaryZero);

                // excute WMI
                this.outParams = SecureMethodInstance.InvokeMethod(
                    "SetBIOSSettings",
                    this.inParams,
                    this.op2);

                // Check WMI implement
                if (Convert.ToInt32(this.outParams["ReturnCode"]) != 0)
                {
                    // Return False if execute error
                    szErrorReason = this.GetErrorReason(Convert.ToInt32(this.outParams["ReturnCode"]));
                    // On a BIOS error the waiting thread is aborted so it does not stay blocked.
                    secEvent.Abort();
                    return false;
                }
            }
            catch (Exception ex)
            {
                szErrorReason = ex.Message;
                secEvent.Abort();
                return false;
            }

            // Waits a fixed 2.5 seconds for the event; the method returns true whether or not it
            // arrived, and a missing event is recorded by setting verWMI to WMI24 instead.
            Thread.Sleep(2500);

            // if no event return (not support OBR)
            if (!bReceiveEvent)
            {
                // Abort thread if sent event fail
                secEvent.Abort();
                verWMI = BIOSSettings.WMIVersion.WMI24;
            }

            return true;
        }

        /// <summary>
        /// Function to get random key from OEM BIOS
        /// </summary>
        /// <param name="btaryRandomKey"> Random key </param>
        /// <param name="szErrorReason"> Return error message of the operation execution </param>
        /// <returns> Return whether successfully get random key from OEM BIOS </returns>
        public bool GetRandomKey(ref byte[] _btaryRandomKey, ref string szErrorReason)
        {
            szErrorReason = "";

            try
            {
                // Transfer key
                this.inParams = SecureMethodInstance.GetMethodParameters("GetBIOSSettings");
                // Reads the key back with FunctionNum 2, EncyMethod 1 and an empty command: CmdLen
                // 0 and 64 zero bytes of EncyCmd.
                int uFunctionNum = 2;
                this.inParams.SetPropertyValue("FunctionNum", uFunctionNum);
                int uEncyMethod = 1;
                this.inParams.SetPropertyValue("EncyMethod", uEncyMethod);
                int uReserved = 0;
                this.inParams.SetPropertyValue("Reserved", uReserved);
                this.inParams.SetPropertyValue("CmdLen", uReserved);

                int nEncybyteCount = 64;
                byte[] btaryZero = new byte[nEncybyteCount];
                for (int i = 0; i < nEncybyteCount; i++)
                {
                    btaryZero[i] = 0;
                }
                this.inParams.SetPropertyValue("EncyCmd", btaryZero);

                // excute WMI
                this.outParams = SecureMethodInstance.InvokeMethod(
                    "GetBIOSSettings",
                    this.inParams,
                    this.op2);

                // Return False if execute error
                if (Convert.ToInt32(this.outParams["ReturnCode"]) != 0)
                {
                    szErrorReason = this.GetErrorReason(Convert.ToInt32(this.outParams["ReturnCode"]));
                    return false;
                }

                // get random key
                UInt16 usKeyLen = (UInt16)this.outParams["DataLen"];
                // The unboxing cast above needs DataLen to arrive as a UInt16, otherwise
                // InvalidCastException is caught and false returned; the returned Data array then
                // replaces this buffer.
                byte[] uTempStructure = new byte[usKeyLen];
                uTempStructure = (byte[])this.outParams["Data"];

                // Copies DataLen bytes into both the caller's array and btaryRandomKey: DataLen 16
                // fills the whole key, while a larger value overflows the 16-byte field after the
                // first 16 bytes and the catch returns false. The caller's array must hold DataLen
                // bytes.
                for (int i = 0; i < usKeyLen; i++)
                {
                    _btaryRandomKey[i] = uTempStructure[i];
                    btaryRandomKey[i] = uTempStructure[i];
                }
            }
            catch (Exception ex)
            {
                szErrorReason = ex.Message;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Same BIOS call as the overload above, but stores the key only in btaryRandomKey.
        /// </summary>
        public bool GetRandomKey(ref string szErrorReason)
        {
            szErrorReason = "";

            try
            {
                // Transfer key
                this.inParams = SecureMethodInstance.GetMethodParameters("GetBIOSSettings");
                int uFunctionNum = 2;
                this.inParams.SetPropertyValue("FunctionNum", uFunctionNum);
                int uEncyMethod = 1;
                this.inParams.SetPropertyValue("EncyMethod", uEncyMethod);
                int uReserved = 0;
                this.inParams.SetPropertyValue("Reserved", uReserved);
                this.inParams.SetPropertyValue("CmdLen", uReserved);

                int nEncybyteCount = 64;
                byte[] btaryZero = new byte[nEncybyteCount];
                for (int i = 0; i < nEncybyteCount; i++)
                {
                    btaryZero[i] = 0;
                }
                this.inParams.SetPropertyValue("EncyCmd", btaryZero);

                // excute WMI
                this.outParams = SecureMethodInstance.InvokeMethod(
                    "GetBIOSSettings",
                    this.inParams,
                    this.op2);

                // Return False if execute error
                if (Convert.ToInt32(this.outParams["ReturnCode"]) != 0)
                {
                    szErrorReason = this.GetErrorReason(Convert.ToInt32(this.outParams["ReturnCode"]));
                    return false;
                }

                // get random key
                UInt16 usKeyLen = (UInt16)this.outParams["DataLen"];
                byte[] uTempStructure = new byte[usKeyLen];
                uTempStructure = (byte[])this.outParams["Data"];

                for (int i = 0; i < usKeyLen; i++)
                {
                    btaryRandomKey[i] = uTempStructure[i];
                }
            }
            catch (Exception ex)
            {
                szErrorReason = ex.Message;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Function to response if random key is null
        /// </summary>
        /// <returns> Return whether random key is null </returns>
        public bool IsRandomKeyNull()
        {
            // True only when all 16 key bytes are zero, which holds before any successful
            // GetRandomKey because a new byte array starts zeroed.
            bool bResult = true;
            for (int i = 0; i < 16; i++)
            {
                if (0 != btaryRandomKey[i])
                {
                    bResult = false;
                    break;
                }
            }

            return bResult;
        }

        /// <summary>
        /// Function to isten to BIOS WMI event
        /// </summary>
        public void WaitForRandomKeyReady()
        {
            // Runs on the thread started by SetRandomKeyRequest; no timeout is set here, so
            // WaitForNextEvent returns only when a SecEvent arrives, and otherwise the thread ends
            // only through Abort.
            WqlEventQuery query = new WqlEventQuery("select * from SecEvent");
            ManagementEventWatcher watcher = new ManagementEventWatcher(query);
            ManagementScope scope = new ManagementScope(@"\root\WMI");
            scope.Connect();
            watcher.Scope = scope;

            watcher.WaitForNextEvent();

            // The flag is set before the handlers run, so SetRandomKeyRequest sees it after its
            // wait even if a handler is slow.
            bReceiveEvent = true;
            RandomKeyReadyEvent();
        }

        /// <summary>
        /// Function to get status of wifi/bt and lan insteadly
        /// </summary>
        /// <returns> Return whether successful implement function </returns>
        public bool SecuredGetFunction()
        {
            return true;
        }

        /// <summary>
        /// Function to set wifi/bt and lan enable/disable instead
        /// </summary>
        /// <param name="btaryData"> Instead status </param>
        /// <param name="szErrorReason"> Return error message for operation failed </param>
        /// <returns> Return whether operation successfully excuted </returns>
        public bool SecuredSetFunction(byte[] btaryData, ref string szErrorReason)
        {
            szErrorReason = "";

            try
            {
                // build parameter
                this.inParams = SecureMethodInstance.GetMethodParameters("SetBIOSSettings");
                // Sends btaryData as the caller prepared it with FunctionNum 1 and EncyMethod 1;
                // nothing is encrypted in this method.
                int uFunctionNum = 1;
                this.inParams.SetPropertyValue("FunctionNum", uFunctionNum);
                int uEncyMethod = 1;
                this.inParams.SetPropertyValue("EncyMethod", uEncyMethod);
                int uReserved = 0;
                this.inParams.SetPropertyValue("Reserved", uReserved);

                // DataLen is the caller's length, but EncyData is always 128 bytes: input fills
                // the front, the rest is 0, and any bytes past 128 are not sent. Example: a
                // 20-byte buffer sends DataLen 20 with slots 20 to 127 zero.
                int nByteCount = btaryData.Length;
                this.inParams.SetPropertyValue("DataLen", nByteCount);

                int nEncybyteCount = 128;

                byte[] btaryZero = new byte[nEncybyteCount];
                for (int i = 0; i < nEncybyteCount; i++)
                {
                    if (i >= 0 && i < (nByteCount))
                    {
                        btaryZero[i] = btaryData[i];
                    }
                    else
                    {
                        btaryZero[i] = 0;
                    }
                }

                this.inParams.SetPropertyValue("EncyData", btaryZero);

                // excute WMI
                this.outParams = SecureMethodInstance.InvokeMethod(
                    "SetBIOSSettings",
                    this.inParams,
                    this.op2);

                // Return False if execute error
                if (Convert.ToInt32(this.outParams["ReturnCode"]) != 0)
                {
                    szErrorReason = this.GetErrorReason(Convert.ToInt32(this.outParams["ReturnCode"]));
                    return false;
                }
            }
            catch (Exception ex)
            {
                szErrorReason = ex.Message;
                return false;
            }

            return true;
        }

        public bool GetBEOFTenderVersion(ref byte[] btarybeoftv, ref string szErrorReason)
        {
            szErrorReason = "";

            //Get Key
            String szDeNt = szFixedKey;

            // Builds a 32-byte hash input: bytes 0 to 15 are btaryRandomKey and bytes 16 to 31 are
            // the szFixedKey tokens in reverse order, so i = 16 takes token 15 and i = 31 takes
            // token 0. GetRandomKey must have filled the key first.
            String[] szaryDeKYBD = szDeNt.Split(' ');
            byte[] btarydeim = new byte[32];

            for (byte i = 0; i < 32; i++)
            {
                if (i >= 0 && i < 16)
                {
                    btarydeim[i] = btaryRandomKey[i];
                }
                else
                {
                    Int32 nim = System.Convert.ToInt32(szaryDeKYBD[31 - i], 16);
                    btarydeim[i] = (Byte)nim;
                }
            }

            byte[] btarydeex = new byte[20];

            //Encrypt algorithm with SHA-1
            SHA1 hash1;
            // SHA-1 yields 20 bytes, which are stored reversed in btarydeex, so btarydeex[0] is
            // the digest's last byte.
            hash1 = new SHA1CryptoServiceProvider();
            byte[] btaryHash;
            btaryHash = hash1.ComputeHash(btarydeim);

            for (int i = 0; i < btaryHash.Length; i++)
            {
                btarydeex[i] = btaryHash[19 - i];
            }

            //Generate ID
            Guid g;
            // Guid.ToByteArray stores the first three GUID fields little-endian, so its bytes
            // differ from the order of the hex text; the loop below then reverses all 16 bytes.
            g = new Guid(szGuidEndOfProf);
            Byte[] btarytempGUID;
            btarytempGUID = g.ToByteArray();
            Byte[] btaryBEOFID = new byte[16];
            for (Byte i = 0; i < btarytempGUID.Length; i++)
                btaryBEOFID[i] = btarytempGUID[15 - i];

            Byte[] btaryfGkey = new byte[16];

            // Only the first 16 of the 20 reversed digest bytes serve as the XOR key for the
            // 16-byte identifier.
            for (byte i = 0; i < 16; i++)
            {
                btaryfGkey[i] = btarydeex[i];
            }

            Byte[] btaryBEOFXORID = new Byte[16];

            for (byte i = 0; i < btaryfGkey.Length; i++)
            {
                btaryBEOFXORID[i] = System.Convert.ToByte(btaryBEOFID[i] ^ btaryfGkey[i]);
            }

            byte[] btarybeoftvraw = new byte[16];

            // RotateFunction is called with 1 and 7 on the XORed identifier, and its 16-byte
            // output is reversed once more before sending.
            RotateFunction(btaryBEOFXORID, ref btarybeoftvraw, 1, 7);

            byte[] btarybeoftvraw2 = new byte[16];
            for (byte i = 0; i < 16; i++)
            {
                btarybeoftvraw2[i] = btarybeoftvraw[15 - i];
            }

            try
            {
                // call WMI function
                inParams = SecureMethodInstance.GetMethodParameters("GetBIOSSettings");
                // FunctionNum 1, EncyMethod 1 and CmdLen 16: the 16 prepared bytes lead a 64-byte
                // EncyCmd and the rest stays 0.
                int uFunctionNum = 1;
                this.inParams.SetPropertyValue("FunctionNum", uFunctionNum);
                int uEncyMethod = 1;
                this.inParams.SetPropertyValue("EncyMethod", uEncyMethod);
                int uReserved = 0;
                this.inParams.SetPropertyValue("Reserved", uReserved);
                // The command length.
                int nCommadLength = 16;
                this.inParams.SetPropertyValue("CmdLen", nCommadLength);
                // The encrypted command data.
                int nEncybyteCount = 64;
                Byte[] btaryEncyResult = new Byte[nEncybyteCount];

                for (Byte i = 0; i < nEncybyteCount; i++)
                {
                    if (i >= 0 && i < 16)
                    {
                        btaryEncyResult[i] = btarybeoftvraw2[i];
                    }
                    else
                    {
                        btaryEncyResult[i] = 0;
                    }
                }

                this.inParams.SetPropertyValue("EncyCmd", btaryEncyResult);

                // excute WMI
                this.outParams = SecureMethodInstance.InvokeMethod(
                    "GetBIOSSettings",
                    this.inParams,
                    this.op2);

                // Return False if execute error
                if (Convert.ToInt32(this.outParams["ReturnCode"]) != 0)
                {
                    szErrorReason = this.GetErrorReason(Convert.ToInt32(this.outParams["ReturnCode"]));
                    return false;
                }

                UInt16 usKeyLen = (UInt16)this.outParams["DataLen"];
                byte[] uTempStructure = new byte[usKeyLen];
                uTempStructure = (byte[])this.outParams["Data"];
                // Returns Data bytes 5 down to 1 reversed: for Data d0 to d5 the result is d5, d4,
                // d3, d2, d1 and d0 is not used. The caller's array needs at least 5 bytes and
                // Data at least 6, or the catch returns false.
                btarybeoftv[0] = uTempStructure[5];
                btarybeoftv[1] = uTempStructure[4];
                btarybeoftv[2] = uTempStructure[3];
                btarybeoftv[3] = uTempStructure[2];
                btarybeoftv[4] = uTempStructure[1];
            }
            catch (Exception ex)
            {
                szErrorReason = ex.Message;
                return false;
            }

            return true;
        }

        public bool SecuredGetDeviceState(BIOSSettings.DeviceID deviceid,
                                                    ref bool bEnable,
                                                    ref bool bLocked,
                                                    ref string szErrorReason)
        {
            szErrorReason = "";
            //Get Key
            String szDeNt = szFixedKey;

            // Same key derivation as GetBEOFTenderVersion: the random key plus the reversed
            // fixed-key tokens, hashed with SHA-1 and reversed.
            String[] szaryDeKYBD = szDeNt.Split(' ');
            byte[] btarydeim = new byte[32];

            for (byte i = 0; i < 32; i++)
            {
                if (i >= 0 && i < 16)
                {
                    btarydeim[i] = btaryRandomKey[i];
                }
                else
                {
                    Int32 nim = System.Convert.ToInt32(
                                        szaryDeKYBD[32 - i - 1], 16);
                    btarydeim[i] = (Byte)nim;
                }
            }

            byte[] btarydeex = new byte[20];

            //Encrypt algorithm
            SHA1 hash1;
            hash1 = new SHA1CryptoServiceProvider();
            byte[] btaryHash;
            btaryHash = hash1.ComputeHash(btarydeim);

            for (int k = 0; k < btaryHash.Length; k++)
            {
                btarydeex[k] = btaryHash[20 - k - 1];
            }

            //Transfer GUID to binary format,
            //binary frmat is ***different*** with String format.
            Guid g;
            // Picks the device identifier; any DeviceID without a case here uses the USB
            // identifier.
            switch (deviceid)
            {
                case BIOSSettings.DeviceID.ExternalUsb:
                    g = new Guid(szGuidUsb);
                    break;
                case BIOSSettings.DeviceID.ThreeG:
                    g = new Guid(szGuid3G);
                    break;
                case BIOSSettings.DeviceID.BlueTooth:
                    g = new Guid(szGuidBT);
                    break;
                case BIOSSettings.DeviceID.ODD:
                    g = new Guid(szGuidODD);
                    break;
                case BIOSSettings.DeviceID.Lan:
                    g = new Guid(szGuidLAN);
                    break;
                case BIOSSettings.DeviceID.UsbCardReader:
                    g = new Guid(szGuidCardReader);
                    break;
                case BIOSSettings.DeviceID.Audio:
                    g = new Guid(szGuidAudio);
                    break;
                case BIOSSettings.DeviceID.Camera:
                    g = new Guid(szGuidCamera);
                    break;
                case BIOSSettings.DeviceID.FingerPrint:
                    g = new Guid(szGuidFingerPrint);
                    break;
                case BIOSSettings.DeviceID.Wimax:
                    g = new Guid(szGuidWimax);
                    break;
                case BIOSSettings.DeviceID.WiFi:
                    g = new Guid(szGuidWLAN);
                    break;
                default:
                    g = new Guid(szGuidUsb);
                    break;
            }

            byte[] tempGUID;
            tempGUID = g.ToByteArray();
            byte[] btaryGUID = new byte[16];
            for (byte i = 0; i < tempGUID.Length; i++)
                btaryGUID[i] = tempGUID[15 - i];

            byte[] btaryfGkey = new byte[16];

            for (byte i = 0; i < 16; i++)
            {
                btaryfGkey[i] = btarydeex[i];
            }

            byte[] btaryXORGUID = new byte[16];

            // XORs the reversed identifier bytes with the first 16 digest bytes; RotateFunction
            // and a final reversal then give the 16-byte command.
            for (byte i = 0; i < btaryfGkey.Length; i++)
            {
                btaryXORGUID[i] = System.Convert.ToByte(btaryGUID[i] ^ btaryfGkey[i]);
            }

            byte[] btaryXORGUIDVersion = new byte[16];

            RotateFunction(btaryXORGUID, ref btaryXORGUIDVersion, 1, 7);

            byte[] btaryXORGUIDSec = new byte[16];
            for (byte i = 0; i < 16; i++)
            {
                btaryXORGUIDSec[i] = btaryXORGUIDVersion[15 - i];
            }

            try
            {
                // call WMI function
                inParams = SecureMethodInstance.GetMethodParameters("GetBIOSSettings");
                // Same call shape as GetBEOFTenderVersion; only the identifier inside the command
                // differs.
                int uFunctionNum = 1;
                this.inParams.SetPropertyValue("FunctionNum", uFunctionNum);
                int uEncyMethod = 1;
                this.inParams.SetPropertyValue("EncyMethod", uEncyMethod);
                int uReserved = 0;
                this.inParams.SetPropertyValue("Reserved", uReserved);
                // The command length.
                int nCommadLength = 16;
                this.inParams.SetPropertyValue("CmdLen", nCommadLength);
                // The encrypted command data.
                int nEncybyteCount = 64;
                Byte[] btaryEncyResult = new Byte[nEncybyteCount];

                for (Byte i = 0; i < nEncybyteCount; i++)
                {
                    if (i >= 0 && i < 16)
                    {
                        btaryEncyResult[i] = btaryXORGUIDSec[i];
                    }
                    else
                    {
                        btaryEncyResult[i] = 0;
                    }
                }

                this.inParams.SetPropertyValue("EncyCmd", btaryEncyResult);

                // excute WMI
                this.outParams = SecureMethodInstance.InvokeMethod(
                    "GetBIOSSettings",
                    this.inParams,
                    this.op2);

                // Return False if execute error
                if (Convert.ToInt32(this.outParams["ReturnCode"]) != 0)
                {
                    szErrorReason = this.GetErrorReason(Convert.ToInt32(this.outParams["ReturnCode"]));
                    return false;
                }

                // Data[0] == 1 sets bLocked and Data[1] == 1 sets bEnable, any other value gives
                // false; Data must hold at least 2 bytes or the catch returns false.
                byte[] uTempStructure = new byte[2];
                uTempStructure = (byte[])this.outParams["Data"];

                if (uTempStructure[0] == 1)
                {
                    bLocked = true;
                }
                else
                {
                    bLocked = false;
                }
                if (uTempStructure[1] == 1)
                {
                    bEnable = true;
                }
                else
                {
                    bEnable = false;
                }
            }
            catch (Exception ex)
            {
                szErrorReason = ex.Message;
                return false;
            }

            return true;
        }

        //IN: 	bEnable, bLocked - Device State to be set
        //		deviceid - Device ID in GUID format
        //		btaryData - pointer to buffer for data to be set
        //OUT:	btaryData - Pointer to preallocated buffer for encrypted data.
        public void EncryptDeviceStateDataFunction(BIOSSettings.DeviceID deviceid,
                                                    bool enable,
                                                    bool locked,
                                                    ref byte[] btaryData)
        {
            // Same device-to-identifier mapping as SecuredGetDeviceState, with USB as the
            // fallback.
            Guid g;
            switch (deviceid)
            {
                case BIOSSettings.DeviceID.ExternalUsb:
                    g = new Guid(szGuidUsb);
                    break;
                case BIOSSettings.DeviceID.ThreeG:
                    g = new Guid(szGuid3G);
                    break;
                case BIOSSettings.DeviceID.BlueTooth:
                    g = new Guid(szGuidBT);
                    break;
                case BIOSSettings.DeviceID.ODD:
                    g = new Guid(szGuidODD);
                    break;
                case BIOSSettings.DeviceID.Lan:
                    g = new Guid(szGuidLAN);
                    break;
                case BIOSSettings.DeviceID.UsbCardReader:
                    g = new Guid(szGuidCardReader);
                    break;
                case BIOSSettings.DeviceID.Audio:
                    g = new Guid(szGuidAudio);
                    break;
                case BIOSSettings.DeviceID.Camera:
                    g = new Guid(szGuidCamera);
                    break;
                case BIOSSettings.DeviceID.FingerPrint:
                    g = new Guid(szGuidFingerPrint);
                    break;
                case BIOSSettings.DeviceID.Wimax:
                    g = new Guid(szGuidWimax);
                    break;
                case BIOSSettings.DeviceID.WiFi:
                    g = new Guid(szGuidWLAN);
                    break;
                default:
                    g = new Guid(szGuidUsb);
                    break;
            }

            //Get Key
            String szDeNt = szFixedKey;

            // Same hash input and reversed SHA-1 digest as the other derivation methods, but here
            // all 20 digest bytes are used.
            String[] szaryDeKYBD = szDeNt.Split(' ');
            byte[] btarydeim = new byte[32];

            for (byte i = 0; i < 32; i++)
            {
                if (i >= 0 && i < 16)
                {
                    btarydeim[i] = btaryRandomKey[i];
                }
                else
                {
                    Int32 nim = System.Convert.ToInt32(
                                        szaryDeKYBD[32 - i - 1], 16);
                    btarydeim[i] = (Byte)nim;
                }
            }

            //Encrypt algorithm
            SHA1 hash1;
            hash1 = new SHA1CryptoServiceProvider();
            byte[] btaryHash;
            btaryHash = hash1.ComputeHash(btarydeim);
            byte[] btarydeex = new byte[20];

            for (int k = 0; k < btaryHash.Length; k++)
            {
                btarydeex[k] = btaryHash[20 - k - 1];
            }

            //Transfer GUID to binary format,
            //binary frmat is ***different*** with String format.
            byte[] tempGUID;
            tempGUID = g.ToByteArray();
            byte[] btaryGUID = new byte[16];
            for (byte i = 0; i < tempGUID.Length; i++)
                btaryGUID[i] = tempGUID[15 - i];

            byte[] btarydata = new byte[20];

            // Plain 20-byte record: byte 0 is 1 when enable is set, byte 1 is 0, byte 2 is 1, byte
            // 3 is 1 when locked is set, and bytes 4 to 19 hold the reversed identifier. Example:
            // enable = true, locked = false starts 01 00 01 00.
            for (byte i = 0; i < 20; i++)
            {
                if (i == 0)
                {
                    if (enable)
                    {
                        btarydata[i] = 0x01;
                    }
                    else
                    {
                        btarydata[i] = 0x00;
                    }
                }
                else if (i == 1)
                {
                    btarydata[i] = 0x00;
                }
                else if (i == 2)
                {
                    btarydata[i] = 0x01;
                }
                else if (i == 3)
                {
                    if (locked)
                    {
                        btarydata[i] = 0x01;
                    }
                    else
                    {
                        btarydata[i] = 0x00;
                    }
                }
                else
                {
                    btarydata[i] = btaryGUID[i - 4];
                }
            }

            byte[] btaryXOR = new byte[20];

            // Each of the 20 record bytes is XORed with the matching digest byte; the bound comes
            // from btarydeex, which is 20 long.
            for (byte i = 0; i < btarydeex.Length; i++)
            {
                //013008-Data colume must equals to 20. 
                btaryXOR[i] = System.Convert.ToByte(btarydata[i] ^ btarydeex[i]);
            }

            byte[] btaryData2 = new byte[20];

            // After RotateFunction the bytes are written reversed into btaryData, which must
            // already hold at least 20 bytes; nothing is sent to the BIOS here, and
            // SecuredSetFunction can carry the result.
            RotateFunction(btaryXOR, ref btaryData2, 1, 7);

            for (byte i = 0; i < 20; i++)
                btaryData[i] = btaryData2[20 - i - 1];
        }

        public void EncryptBEOFDataFunction(byte[] btaryBEOFTV, ref byte[] _btaryBEOFData)
        {
            //Get Key
            String szDeNt = szFixedKey;

            // Same hash input and digest reversal as the other derivation methods.
            String[] szaryDeKYBD = szDeNt.Split(' ');
            byte[] btarydeim = new byte[32];

            for (byte i = 0; i < 32; i++)
            {
                if (i >= 0 && i < 16)
                {
                    btarydeim[i] = btaryRandomKey[i];
                }
                else
                {
                    Int32 nim = System.Convert.ToInt32(
                                        szaryDeKYBD[32 - i - 1], 16);
                    btarydeim[i] = (Byte)nim;
                }
            }

            byte[] btarydeex = new byte[20];

            //Encrypt algorithm with SHA-1
            SHA1 hash1;
            hash1 = new SHA1CryptoServiceProvider();
            byte[] btaryHash;
            btaryHash = hash1.ComputeHash(btarydeim);

            for (int i = 0; i < btaryHash.Length; i++)
            {
                btarydeex[i] = btaryHash[20 - i - 1];
            }

            //TempKey Generation Key comean key for CRC-32
            byte[] btaryCRCTempKey = new byte[24];
            // Stretches the 20-byte digest to 24 bytes by repeating its first 4 bytes: positions
            // 20 to 23 take digest bytes 0 to 3.
            for (byte i = 0; i < 24; i++)
            {
                if (i >= 0 && i < 20)
                {
                    btaryCRCTempKey[i] = btarydeex[i];
                }
                else
                {
                    btaryCRCTempKey[i] = btarydeex[i - 20];
                }
            }

            //Generate ID
            Guid g;
            g = new Guid(szGuidEndOfProf);
            Byte[] btarytempGUID;
            btarytempGUID = g.ToByteArray();
            Byte[] btaryBEOFID = new byte[16];
            for (Byte i = 0; i < btarytempGUID.Length; i++)
                btaryBEOFID[i] = btarytempGUID[15 - i];

            //dataxor - beofdata as data to be set by WMI
            Byte[] btaryBEOFXORID = new byte[24];

            // Plain 24-byte record: bytes 0 to 4 copy btaryBEOFTV, such as the five bytes
            // GetBEOFTenderVersion fills, bytes 5 to 7 are 00 05 00, and bytes 8 to 23 hold the
            // reversed end-of-profile identifier; btaryBEOFTV needs at least 5 bytes.
            for (int i = 0; i < 24; i++)
            {
                if (i == 0)
                {
                    btaryBEOFXORID[i] = btaryBEOFTV[0];
                }
                else if (i == 1)
                {
                    btaryBEOFXORID[i] = btaryBEOFTV[1];
                }
                else if (i == 2)
                {
                    btaryBEOFXORID[i] = btaryBEOFTV[2];
                }
                else if (i == 3)
                {
                    btaryBEOFXORID[i] = btaryBEOFTV[3];
                }
                else if (i == 4)
                {
                    btaryBEOFXORID[i] = btaryBEOFTV[4];
                }
                else if (i == 5)
                {
                    btaryBEOFXORID[i] = 0x00;
                }
                //013208-Bus dev vendor 0x05
                else if (i == 6)
                {
                    btaryBEOFXORID[i] = 0x05;
                }
                else if (i == 7)
                {
                    btaryBEOFXORID[i] = 0x00;
                }
                else
                {
                    btaryBEOFXORID[i] = btaryBEOFID[i - 8];
                }
            }

            byte[] btaryBEOFDataSec = new byte[24];

            // Each record byte is XORed with the matching byte of the 24-byte key before
            // RotateFunction.
            for (byte i = 0; i < btaryBEOFDataSec.Length; i++)
            {
                btaryBEOFDataSec[i] = System.Convert.ToByte(btaryBEOFXORID[i] ^ btaryCRCTempKey[i]);
            }

            byte[] btaryBEOFDataRaw = new byte[24];

            RotateFunction(btaryBEOFDataSec, ref btaryBEOFDataRaw, 1, 7);

            // The result is written reversed into both the caller's array, which needs at least 24
            // bytes, and the btaryBEOFData field.
            for (byte i = 0; i < 24; i++)
            {
                _btaryBEOFData[i] = btaryBEOFDataRaw[24 - i - 1];
                this.btaryBEOFData[i] = btaryBEOFDataRaw[24 - i - 1];
            }
        }

        #endregion Public members                
    }
}
