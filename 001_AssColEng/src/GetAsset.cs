/*
 * Collects this machine's inventory into objects and lists the caller supplies: installed
 * software, hotfixes, BIOS diagnostic results, software deployment results, system configuration
 * and hardware. The data comes from WMI through Query and Prop, and from the registry's Uninstall
 * keys through GetUninstallEntries. GetSoftwares and GetHotfixs read the same uninstall entries
 * and split them with IsUpdate, so a program and its updates land in different lists. Each public
 * method appends to what it is given, logs failures to the shared _Log, and reports a failed read
 * by returning false.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Management;
using CommLib;
using dBAccess;
using LogMgr;
using Microsoft.Win32;

namespace AssColEng
{
    /// <summary>
    /// Asset collection engine: reads this machine's assets from WMI and the registry
    /// </summary>
    public static class GetAsset
    {
        /// <summary>
        /// One log shared by every method here; all ERROR and DEBUG lines go to AssColEng.txt.
        /// </summary>
        private static Log _Log = new Log("AssColEng.txt", false);

        /// <summary>
        /// Both the native and the 32-bit (Wow6432Node) views are read, so 32-bit programs on
        /// 64-bit Windows are included. On a 32-bit system the second key does not open and is
        /// skipped. A program registered in both views yields two entries.
        /// </summary>
        private static readonly string[] _UninstallKeys =
        {
            @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall",
            @"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall"
        };

        #region Software & Hotfix
        /// <summary>
        /// Installed software: the Uninstall entries of the registry that are neither system components nor updates
        /// </summary>
        public static bool GetSoftwares(ref List<Software> lsSoftware)
        {
            _Log.WriteLog(LogLevel.DEBUG, "GetSoftwares() Start");
            // Entries arrive already limited to subkeys that have a DisplayName.
            foreach (Dictionary<string, string> entry in GetUninstallEntries())
            {
                // Updates are left for GetHotfixs, and entries flagged SystemComponent = 1 are not
                // listed at all. The flag compares against "1" because registry DWORDs are
                // converted to decimal strings.
                if (IsUpdate(entry) || GetValue(entry, "SystemComponent") == "1")
                {
                    continue;
                }
                Software sw = new Software(GetValue(entry, "DisplayName"), GetValue(entry, "Publisher"),
                                           GetValue(entry, "DisplayVersion"), GetValue(entry, "InstallDate"));
                // Duplicates are dropped by name and publisher, including items the caller put in
                // the list earlier. When the same program appears under both uninstall keys, the
                // native-view entry is kept because it is read first.
                if (!lsSoftware.Exists(s => s.name == sw.name && s.publisher == sw.publisher))
                {
                    lsSoftware.Add(sw);
                }
            }
            _Log.WriteLog(LogLevel.DEBUG, "GetSoftwares() End, count: " + lsSoftware.Count);
            // Always true: registry failures are caught and logged inside GetUninstallEntries.
            return true;
        }

        /// <summary>
        /// Hotfixes: Windows ones from Win32_QuickFixEngineering, and the updates of programs from the registry
        /// </summary>
        public static bool GetHotfixs(ref List<Hotfix> lsHotfix)
        {
            _Log.WriteLog(LogLevel.DEBUG, "GetHotfixs() Start");
            bool bRet = true;
            try
            {
                // Windows hotfixes get a fixed publisher, and their KB number is the HotFixID
                // itself.
                foreach (ManagementObject mo in Query("SELECT * FROM Win32_QuickFixEngineering"))
                {
                    Hotfix hf = new Hotfix(Prop(mo, "Description"), Prop(mo, "HotFixID"), Prop(mo, "InstalledOn"), "Microsoft Corporation");
                    hf.kbnumber = hf.id;
                    lsHotfix.Add(hf);
                }
            }
            catch (Exception ex)
            {
                // A WMI failure marks the result false, but the registry part below still runs and
                // adds its updates.
                bRet = false;
                _Log.WriteLog(LogLevel.ERROR, "GetHotfixs() WMI exception: " + ex.Message);
            }

            foreach (Dictionary<string, string> entry in GetUninstallEntries())
            {
                if (!IsUpdate(entry))
                {
                    continue;
                }
                // The program name is ParentDisplayName when present; otherwise ReleaseType is
                // used instead.
                string program = GetValue(entry, "ParentDisplayName");
                Hotfix hf = new Hotfix(program != string.Empty ? program : GetValue(entry, "ReleaseType"),
                                       GetValue(entry, "DisplayName"), GetValue(entry, "InstallDate"), GetValue(entry, "Publisher"));
                // The KB number is cut from the first "KB" in the display name, in either case, to
                // the end, with trailing ')' and spaces removed. For example, "Update for X
                // (KB1234567)" yields "KB1234567". A name with no "KB" gives an empty string.
                int iKB = hf.id.IndexOf("KB", StringComparison.OrdinalIgnoreCase);
                hf.kbnumber = iKB >= 0 ? hf.id.Substring(iKB).TrimEnd(')', ' ') : string.Empty;
                lsHotfix.Add(hf);
            }
            _Log.WriteLog(LogLevel.DEBUG, "GetHotfixs() End, count: " + lsHotfix.Count);
            // Only the WMI part can make this false.
            return bRet;
        }

        /// <summary>
        /// An entry counts as an update if it names a parent key or if its ReleaseType is exactly
        /// one of the three strings (case-sensitive).
        /// </summary>
        private static bool IsUpdate(Dictionary<string, string> entry)
        {
            string releaseType = GetValue(entry, "ReleaseType");
            return GetValue(entry, "ParentKeyName") != string.Empty
                || releaseType == "Security Update" || releaseType == "Update" || releaseType == "Hotfix";
        }

        /// <summary>
        /// Returns one dictionary per uninstall subkey that has a DisplayName, mapping each value
        /// name to its data as a string.
        /// </summary>
        private static List<Dictionary<string, string>> GetUninstallEntries()
        {
            List<Dictionary<string, string>> entries = new List<Dictionary<string, string>>();
            foreach (string strKey in _UninstallKeys)
            {
                try
                {
                    using (RegistryKey key = Registry.LocalMachine.OpenSubKey(strKey))
                    {
                        if (key == null)
                        {
                            continue;
                        }
                        foreach (string strSub in key.GetSubKeyNames())
                        {
                            using (RegistryKey sub = key.OpenSubKey(strSub))
                            {
                                // A subkey that cannot be opened, or that has no DisplayName, is
                                // skipped.
                                if (sub == null || sub.GetValue("DisplayName") == null)
                                {
                                    continue;
                                }
                                Dictionary<string, string> entry = new Dictionary<string, string>();
                                foreach (string strName in sub.GetValueNames())
                                {
                                    // Converting with the invariant culture turns DWORDs into
                                    // plain decimal text such as "1". An array value such as
                                    // REG_MULTI_SZ becomes its type name, not its contents.
                                    entry[strName] = Convert.ToString(sub.GetValue(strName), CultureInfo.InvariantCulture);
                                }
                                entries.Add(entry);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // An exception stops the rest of this root key only; the next root key is
                    // still read.
                    _Log.WriteLog(LogLevel.ERROR, "GetUninstallEntries() " + strKey + " exception: " + ex.Message);
                }
            }
            return entries;
        }

        /// <summary>
        /// Absent or null values come back as an empty string, so callers compare against
        /// string.Empty and never check for null.
        /// </summary>
        private static string GetValue(Dictionary<string, string> entry, string strName)
        {
            string value;
            return entry.TryGetValue(strName, out value) && value != null ? value : string.Empty;
        }
        #endregion

        #region Diagnostic & Software deployment
        /// <summary>
        /// Results of the BIOS diagnostics (memory and HDD tests) through the UtilityFunction class of root\WMI
        /// </summary>
        public static bool GetDiagnostics(ref List<Diagnostic> lsDiagnostic, bool is_Diagnostic)
        {
            // With the flag off, nothing is added and success is reported.
            if (!is_Diagnostic)
            {
                return true;
            }
            try
            {
                ManagementObject utility = null;
                // Reads the root\WMI namespace and uses the first instance that has an
                // InstanceName; with none, the method returns false.
                foreach (ManagementObject mo in Query(@"\root\WMI", "select * from UtilityFunction"))
                {
                    if (mo["InstanceName"] != null)
                    {
                        utility = mo;
                        break;
                    }
                }
                if (utility == null)
                {
                    _Log.WriteLog(LogLevel.DEBUG, "GetDiagnostics() no UtilityFunction instance");
                    return false;
                }

                string strCapability = string.Empty;
                // Command 0 is mapped by its Capability value: 0 or 1 gives "HDD not supported"
                // and 2 gives "MEM not supported". Any other value, including -1 from a failed
                // call, leaves the text empty.
                int iCapability = GetDiagnosticStatus(utility, 0, "Capability");
                if (iCapability == 0 || iCapability == 1)
                {
                    strCapability = "HDD not supported";
                }
                else if (iCapability == 2)
                {
                    strCapability = "MEM not supported";
                }
                // The second argument comes from command 2's Result and the fourth from command
                // 1's Result, each mapped by DiagnosticResult.
                lsDiagnostic.Add(new Diagnostic(strCapability, DiagnosticResult(GetDiagnosticStatus(utility, 2, "Result")),
                                                string.Empty, DiagnosticResult(GetDiagnosticStatus(utility, 1, "Result"))));
                return true;
            }
            catch (Exception ex)
            {
                _Log.WriteLog(LogLevel.ERROR, "GetDiagnostics() exception: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Invokes the WMI method with the given command and Reserved = 0, then reads the output
        /// parameter named by strOut. A nonzero ReturnCode yields -1, which DiagnosticResult turns
        /// into "NOTCOMPLETE".
        /// </summary>
        private static int GetDiagnosticStatus(ManagementObject utility, int iCommand, string strOut)
        {
            ManagementBaseObject inParams = utility.GetMethodParameters("GetAlririoDiagnosticStatus");
            inParams.SetPropertyValue("GetCommand", iCommand);
            inParams.SetPropertyValue("Reserved", 0);
            ManagementBaseObject outParams = utility.InvokeMethod("GetAlririoDiagnosticStatus", inParams, new InvokeMethodOptions());
            if (Convert.ToInt32(outParams["ReturnCode"]) != 0)
            {
                return -1;
            }
            return Convert.ToInt32(outParams[strOut]);
        }

        /// <summary>
        /// Only 1 and 2 have meanings here; every other value, including -1, is "NOTCOMPLETE".
        /// </summary>
        private static string DiagnosticResult(int iResult)
        {
            if (iResult == 1)
            {
                return "PASS";
            }
            else if (iResult == 2)
            {
                return "FAILURE";
            }
            return "NOTCOMPLETE";
        }

        /// <summary>
        /// Results of the software packages deployed to this machine: the values (package name = installer exit code)
        /// under HKLM\[product key]\SoftwareDeployment
        /// </summary>
        public static bool GetSoftwareDeployment(ref List<SWDeployment> lsDeployment, bool is_Diagnostic)
        {
            if (!is_Diagnostic)
            {
                return true;
            }
            try
            {
                // A missing key adds nothing and still returns true.
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(CommDef._RegPath + "\\SoftwareDeployment"))
                {
                    if (key != null)
                    {
                        foreach (string strName in key.GetValueNames())
                        {
                            // One entry per value: the value name and its data as invariant text.
                            lsDeployment.Add(new SWDeployment(strName, Convert.ToString(key.GetValue(strName), CultureInfo.InvariantCulture)));
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                _Log.WriteLog(LogLevel.ERROR, "GetSoftwareDeployment() exception: " + ex.Message);
                return false;
            }
        }
        #endregion

        #region System configuration
        /// <summary>
        /// Fills sysConf from six WMI classes. For classes with several instances, the last one
        /// wins, except Win32_Processor, which takes the first. An exception stops the remaining
        /// queries and keeps the fields already set, and the method returns false.
        /// </summary>
        public static bool GetSysConf(ref SysConfiguration sysConf)
        {
            _Log.WriteLog(LogLevel.DEBUG, "GetSysConf() Start");
            try
            {
                foreach (ManagementObject mo in Query("SELECT * FROM Win32_OperatingSystem"))
                {
                    sysConf.osname = Prop(mo, "Caption");
                    sysConf.osversion = Prop(mo, "Version");
                    sysConf.osmanufacturer = Prop(mo, "Manufacturer");
                    sysConf.oscsname = Prop(mo, "CSName");
                }
                foreach (ManagementObject mo in Query("SELECT * FROM Win32_ComputerSystem"))
                {
                    sysConf.csmanufacturer = Prop(mo, "Manufacturer");
                    sysConf.csmodel = Prop(mo, "Model");
                    sysConf.cssystemtype = Prop(mo, "SystemType");
                    sysConf.cstotalphysicalmemory = Prop(mo, "TotalPhysicalMemory");
                }
                foreach (ManagementObject mo in Query("SELECT * FROM Win32_Processor"))
                {
                    sysConf.processorname = Prop(mo, "Name");
                    sysConf.processornumberofcores = Prop(mo, "NumberOfCores");
                    // Only the first processor is described.
                    break;
                }
                foreach (ManagementObject mo in Query("SELECT * FROM Win32_BIOS"))
                {
                    sysConf.biosmanufacturer = Prop(mo, "Manufacturer");
                    sysConf.biosreleasedate = Prop(mo, "ReleaseDate");
                    sysConf.biossmbiosversion = Prop(mo, "SMBIOSBIOSVersion");
                    sysConf.biossmbiosmajorversion = Prop(mo, "SMBIOSMajorVersion");
                    sysConf.biossmbiosminorversion = Prop(mo, "SMBIOSMinorVersion");
                    sysConf.SerialNumber = Prop(mo, "SerialNumber");
                }
                foreach (ManagementObject mo in Query("SELECT * FROM Win32_TimeZone"))
                {
                    sysConf.timezonestandardname = Prop(mo, "StandardName");
                }
                foreach (ManagementObject mo in Query("SELECT * FROM Win32_SystemEnclosure"))
                {
                    sysConf.AssetTag = Prop(mo, "SMBIOSAssetTag");
                }
                int intYear = 0;
                int intMonth = 0;
                int intDay = 0;
                // FirstBootTime is set only when the install date parses; otherwise it keeps its
                // previous value.
                if (GetFirstUseBoot(ref intYear, ref intMonth, ref intDay))
                {
                    sysConf.FirstBootTime = new DateTime(intYear, intMonth, intDay);
                }
            }
            catch (Exception ex)
            {
                _Log.WriteLog(LogLevel.ERROR, "GetSysConf() exception: " + ex.Message);
                return false;
            }
            _Log.WriteLog(LogLevel.DEBUG, "GetSysConf() End");
            return true;
        }

        /// <summary>
        /// Date of the first boot of this machine: the install date of its OS (Win32_OperatingSystem.InstallDate)
        /// </summary>
        public static bool GetFirstUseBoot(ref int intYear, ref int intMonth, ref int intDay)
        {
            // InstallDate is a WMI datetime string that begins with yyyyMMdd. Only those first
            // eight characters are parsed, so the time and offset are ignored. When no instance
            // parses or an error occurs, the method returns false and leaves the ref values
            // unchanged.
            try
            {
                foreach (ManagementObject mo in Query("SELECT * FROM Win32_OperatingSystem"))
                {
                    DateTime dt;
                    string strDate = Prop(mo, "InstallDate");
                    if (strDate.Length >= 8 && DateTime.TryParseExact(strDate.Substring(0, 8), "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out dt))
                    {
                        intYear = dt.Year;
                        intMonth = dt.Month;
                        intDay = dt.Day;
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                _Log.WriteLog(LogLevel.ERROR, "GetFirstUseBoot() exception: " + ex.Message);
            }
            return false;
        }
        #endregion

        #region Hardware
        public static bool GetHardware(ref Hardware hw)
        {
            _Log.WriteLog(LogLevel.DEBUG, "GetHardware() Start");
            bool bRet = true;
            // Every Collect runs even after an earlier one fails, because &= always evaluates its
            // right side. The result is false if any query failed.
            bRet &= Collect("SELECT * FROM Win32_Processor", hw.cpus, mo => new CPU(Prop(mo, "Name"), Prop(mo, "ProcessorId"),
                            CPUType(Prop(mo, "Architecture")), Prop(mo, "Manufacturer"), Prop(mo, "MaxClockSpeed"),
                            Prop(mo, "NumberOfCores"), Prop(mo, "NumberOfLogicalProcessors")));
            // Prop never returns null, so Trim can be called directly.
            bRet &= Collect("SELECT * FROM Win32_PhysicalMemory", hw.rams, mo => new RAM(Prop(mo, "Capacity"), Prop(mo, "PartNumber").Trim(),
                            Prop(mo, "SerialNumber").Trim(), Prop(mo, "Speed")));
            bRet &= Collect("SELECT * FROM Win32_VideoController", hw.vgas, mo => new VGA(Prop(mo, "Name"), Prop(mo, "AdapterCompatibility"), Prop(mo, "AdapterRAM")));
            bRet &= Collect("SELECT * FROM Win32_DiskDrive", hw.hdds, mo => new HDD(Prop(mo, "Caption"), Prop(mo, "SerialNumber").Trim(), Prop(mo, "Size"), Prop(mo, "InterfaceType")));
            bRet &= Collect("SELECT * FROM Win32_CDROMDrive", hw.odds, mo => new ODD(Prop(mo, "Name"), Prop(mo, "SerialNumber").Trim(), Prop(mo, "MediaType")));
            // Only physical adapters are listed, which excludes virtual and miniport adapters.
            bRet &= Collect("SELECT * FROM Win32_NetworkAdapter WHERE PhysicalAdapter = TRUE", hw.networks,
                            mo => new NETWORK(Prop(mo, "Name"), Prop(mo, "MACAddress"), Prop(mo, "Manufacturer"), NetworkType(mo)));
            bRet &= Collect("SELECT * FROM Win32_POTSModem", hw.modems, mo => new MODEM(Prop(mo, "Name"), Prop(mo, "AttachedTo"), Prop(mo, "ProviderName")));
            bRet &= Collect("SELECT * FROM Win32_Battery", hw.batterys, mo => new BATTERY(Prop(mo, "Name")));
            bRet &= Collect("SELECT * FROM Win32_PnPEntity WHERE PNPClass = 'Bluetooth'", hw.bluetoothes, mo => new BLUETOOTH(Prop(mo, "Name")));
            // IDE and USB controllers both go into the chipsets list.
            bRet &= Collect("SELECT * FROM Win32_IDEController", hw.chipsets, mo => new CHIPSET(Prop(mo, "Name")));
            bRet &= Collect("SELECT * FROM Win32_USBController", hw.chipsets, mo => new CHIPSET(Prop(mo, "Name")));
            bRet &= Collect("SELECT * FROM Win32_SoundDevice", hw.sounddeices, mo => new SOUNDDEVICE(Prop(mo, "Name"), Prop(mo, "Manufacturer")));
            _Log.WriteLog(LogLevel.DEBUG, "GetHardware() End");
            return bRet;
        }

        /// <summary>
        /// Runs one query and adds one item per instance. A failure partway keeps the items already
        /// added. A null list also ends in the catch, with a logged error and false.
        /// </summary>
        private static bool Collect<T>(string strQuery, List<T> list, Func<ManagementObject, T> create)
        {
            try
            {
                foreach (ManagementObject mo in Query(strQuery))
                {
                    list.Add(create(mo));
                }
                return true;
            }
            catch (Exception ex)
            {
                _Log.WriteLog(LogLevel.ERROR, string.Format("GetHardware() {0} exception: {1}", strQuery, ex.Message));
                return false;
            }
        }

        /// <summary>
        /// Maps Win32_Processor.Architecture codes to names; unknown codes are passed through
        /// unchanged.
        /// </summary>
        private static string CPUType(string strArchitecture)
        {
            switch (strArchitecture)
            {
                case "0": return "x86";
                case "5": return "ARM";
                case "6": return "IA64";
                case "9": return "x64";
                case "12": return "ARM64";
                default: return strArchitecture;
            }
        }

        /// <summary>
        /// LAN, WLAN or mobile broadband, from the adapter type (9 = wireless) and name
        /// </summary>
        private static string NetworkType(ManagementObject mo)
        {
            string strName = Prop(mo, "Name").ToLowerInvariant();
            if (strName.Contains("mobile broadband") || strName.Contains("wwan"))
            {
                return CommDef.MobileBroanbandString;
            }
            if (Prop(mo, "AdapterTypeID") == "9" || strName.Contains("wireless") || strName.Contains("wi-fi") || strName.Contains("wlan") || strName.Contains("802.11"))
            {
                return "WLAN";
            }
            return "LAN";
        }
        #endregion

        #region WMI
        /// <summary>
        /// The default namespace for the Win32_* classes used here.
        /// </summary>
        private static ManagementObjectCollection Query(string strQuery)
        {
            return Query(@"\root\cimv2", strQuery);
        }

        /// <summary>
        /// A new scope is connected with impersonation on every call. Connection or query errors
        /// are thrown to the caller, and every caller catches them.
        /// </summary>
        private static ManagementObjectCollection Query(string strScope, string strQuery)
        {
            ConnectionOptions options = new ConnectionOptions();
            options.Impersonation = ImpersonationLevel.Impersonate;
            ManagementScope scope = new ManagementScope(strScope, options);
            scope.Connect();
            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(scope, new WqlObjectQuery(strQuery)))
            {
                return searcher.Get();
            }
        }

        /// <summary>
        /// A null value, or a property the class lacks (a ManagementException), both become an
        /// empty string. Numbers such as byte sizes come out as plain invariant digits.
        /// </summary>
        private static string Prop(ManagementBaseObject mo, string strName)
        {
            try
            {
                object value = mo[strName];
                return value == null ? string.Empty : Convert.ToString(value, CultureInfo.InvariantCulture);
            }
            catch (ManagementException)
            {
                return string.Empty;
            }
        }
        #endregion
    }
}
