/*
 * Hands out per-category asset managers and exports their stored data to Excel workbooks. Each
 * Get...AssMgr method builds a new manager over a database path. The private Query...Export
 * helpers call those factories with CommDef.DBPath(), sort the records by computer name and turn
 * them into a jagged string table whose row 0 is the caller's column list. Export and
 * ExportListView first read the registry to decide whether a usable Excel exists and check that
 * the target directory exists. They then hand the data to AssReport12, making up to one attempt
 * per installed version until one returns OkExport. The only state shared between methods is the
 * log opened in the constructor.
 */
using System;
using System.Collections.Generic;
using System.IO;
using dBAccess;
using AssColEng;
using System.Collections;
using AssReport12;
using CommLib;
using static AssMgr.AssInfoConst;
using LogMgr;
using Microsoft.Win32;
using System.Windows.Forms;

namespace AssMgr
{
    /// <summary>
    /// Implements IAssMgr. Its only state is the log, so every method works from the database and
    /// the registry as they stand at call time.
    /// </summary>
    public class AssMgr : IAssMgr
    {
        /// <summary>
        /// Log written by every method. It is set in the constructor and never reassigned, so it is
        /// non-null for the life of the object.
        /// </summary>
        protected Log _log;
        //
        // Constructor
        //
        #region Constructors
        public AssMgr()
        {
            // Opens the log before any other member can run, because all methods write to _log
            // without checking it.
            _log = new Log("AssMgr.txt", true);
            _log.WriteLog(LogLevel.DEBUG, "AssMgr() constructor");
        }
        #endregion

        //
        // Get ISoftLicAssMgr
        //
        #region GetSoftLicAssMgr
        public ISoftLicAssMgr GetSoftLicAssMgr(string strDBPath)
        {
            // Builds a new SoftLicAssMgr on every call with the path passed through unchanged.
            // Nothing is cached, so two calls with the same path give two separate objects. Every
            // other Get...AssMgr method below follows this same pattern for its own category.
            ISoftLicAssMgr iSoftLicAssMgr;
            SoftLicAssMgr softLicAssMgr;

            softLicAssMgr = new SoftLicAssMgr(strDBPath);
            iSoftLicAssMgr = softLicAssMgr;

            return iSoftLicAssMgr;
        }
        #endregion

        //
        // Get ISysInfoAssMgr
        //
        #region GetSysInfoAssMgr
        public ISysInfoAssMgr GetSysInfoAssMgr(string strDBPath)
        {
            ISysInfoAssMgr iSysInfoAssMgr;
            SysInfoAssMgr sysInfoAssMgr;
            
            // QuerySysInfoHWExport gets its system records through this factory. Those records
            // decide how many rows the system sheet has and in which order.
            sysInfoAssMgr = new SysInfoAssMgr(strDBPath);
            iSysInfoAssMgr = sysInfoAssMgr;

            return iSysInfoAssMgr;
        }
        #endregion

        //
        // Get ISoftwareAssMgr
        //
        #region GetSoftwareAssMgr
        public ISoftwareAssMgr GetSoftwareAssMgr(string strDBPath)
        {
            ISoftwareAssMgr iSoftwareAssMgr;
            SoftwareAssMgr softwareAssMgr;

            // QuerySoftwareExport takes the rows of the software sheet from the manager built
            // here.
            softwareAssMgr = new SoftwareAssMgr(strDBPath);
            iSoftwareAssMgr = softwareAssMgr;

            return iSoftwareAssMgr;
        }
        #endregion

        //
        // Get IHotfixAssMgr
        //
        #region GetHotfixAssMgr
        public IHotfixAssMgr GetHotfixAssMgr(string strDBPath)
        {
            IHotfixAssMgr iHotfixAssMgr;
            HotfixAssMgr hotfixAssMgr;

            // QueryHotfixExport takes the rows of the hotfix sheet from the manager built here.
            hotfixAssMgr = new HotfixAssMgr(strDBPath);
            iHotfixAssMgr = hotfixAssMgr;

            return iHotfixAssMgr;
        }
        #endregion

        //
        // Get IHWCPUAssMgr
        //
        #region GetHWCPUAssMgr
        public IHWCPUAssMgr GetHWCPUAssMgr(string strDBPath)
        {
            IHWCPUAssMgr iHWCPUAssMgr;
            HWCPUAssMgr hwCPUAssMgr;

            // GetCPUDictionary reads all CPU records through the manager created here.
            hwCPUAssMgr = new HWCPUAssMgr(strDBPath);
            iHWCPUAssMgr = hwCPUAssMgr;

            return iHWCPUAssMgr;
        }
        #endregion

        //
        // Get IHWRAMAssMgr
        //
        #region GetHWRAMAssMgr
        public IHWRAMAssMgr GetHWRAMAssMgr(string strDBPath)
        {
            IHWRAMAssMgr iHWRAMAssMgr;
            HWRAMAssMgr hwRAMAssMgr;

            // GetRAMDictionary reads all memory records through the manager created here.
            hwRAMAssMgr = new HWRAMAssMgr(strDBPath);
            iHWRAMAssMgr = hwRAMAssMgr;

            return iHWRAMAssMgr;
        }
        #endregion

        //
        // Get IHWVGAAssMgr
        //
        #region GetHWVGAAssMgr
        public IHWVGAAssMgr GetHWVGAAssMgr(string strDBPath)
        {
            IHWVGAAssMgr iHWVGAAssMgr;
            HWVGAAssMgr hwVGAAssMgr;

            hwVGAAssMgr = new HWVGAAssMgr(strDBPath);
            iHWVGAAssMgr = hwVGAAssMgr;

            return iHWVGAAssMgr;
        }
        #endregion

        //
        // Get IHWHDDAssMgr
        //
        #region GetHWHDDAssMgr
        public IHWHDDAssMgr GetHWHDDAssMgr(string strDBPath)
        {
            IHWHDDAssMgr iHWHDDAssMgr;
            HWHDDAssMgr hwHDDAssMgr;

            hwHDDAssMgr = new HWHDDAssMgr(strDBPath);
            iHWHDDAssMgr = hwHDDAssMgr;

            return iHWHDDAssMgr;
        }
        #endregion

        //
        // Get IHWODDAssMgr
        //
        #region GetHWODDAssMgr
        public IHWODDAssMgr GetHWODDAssMgr(string strDBPath)
        {
            IHWODDAssMgr iHWODDAssMgr;
            HWODDAssMgr hwODDAssMgr;

            hwODDAssMgr = new HWODDAssMgr(strDBPath);
            iHWODDAssMgr = hwODDAssMgr;

            return iHWODDAssMgr;
        }
        #endregion

        //
        // Get IHWNetworkAssMgr
        //
        #region GetHWNetworkAssMgr
        public IHWNetworkAssMgr GetHWNetworkAssMgr(string strDBPath)
        {
            IHWNetworkAssMgr iHWNetworkAssMgr;
            HWNetworkAssMgr hwNetworkAssMgr;

            // Six lookup builders call this: LAN, LAN MAC, WLAN, WLAN MAC, mobile broadband and
            // its MAC. Each builds its own instance, so one system-sheet export creates six
            // network managers and runs six network queries.
            hwNetworkAssMgr = new HWNetworkAssMgr(strDBPath);
            iHWNetworkAssMgr = hwNetworkAssMgr;

            return iHWNetworkAssMgr;
        }
        #endregion

        //
        // Get IHWModemAssMgr
        //
        #region GetHWModemAssMgr
        public IHWModemAssMgr GetHWModemAssMgr(string strDBPath)
        {
            IHWModemAssMgr iHWModemAssMgr;
            HWModemAssMgr hwModemAssMgr;

            hwModemAssMgr = new HWModemAssMgr(strDBPath);
            iHWModemAssMgr = hwModemAssMgr;

            return iHWModemAssMgr;
        }
        #endregion

        //
        // Get IHWBatteryAssMgr
        //
        #region GetHWBatteryAssMgr
        public IHWBatteryAssMgr GetHWBatteryAssMgr(string strDBPath)
        {
            IHWBatteryAssMgr iHWBatteryAssMgr;
            HWBatteryAssMgr hwBatteryAssMgr;

            hwBatteryAssMgr = new HWBatteryAssMgr(strDBPath);
            iHWBatteryAssMgr = hwBatteryAssMgr;

            return iHWBatteryAssMgr;
        }
        #endregion

        //
        // Get IHWBluetoothAssMgr
        //
        #region GetHWBluetoothAssMgr
        public IHWBluetoothAssMgr GetHWBluetoothAssMgr(string strDBPath)
        {
            IHWBluetoothAssMgr iHWBluetoothAssMgr;
            HWBluetoothAssMgr hwBluetoothAssMgr;

            hwBluetoothAssMgr = new HWBluetoothAssMgr(strDBPath);
            iHWBluetoothAssMgr = hwBluetoothAssMgr;

            return iHWBluetoothAssMgr;
        }
        #endregion
        
        //
        // Get IHWChipsetAssMgr
        //
        #region GetHWChipsetAssMgr
        public IHWChipsetAssMgr GetHWChipsetAssMgr(string strDBPath)
        {
            IHWChipsetAssMgr iHWChipsetAssMgr;
            HWChipsetAssMgr hwChipsetAssMgr;

            hwChipsetAssMgr = new HWChipsetAssMgr(strDBPath);
            iHWChipsetAssMgr = hwChipsetAssMgr;

            return iHWChipsetAssMgr;
        }
        #endregion

        //
        // Get IHWSoundDeviceAssMgr
        //
        #region GetHWSoundDeviceAssMgr
        public IHWSoundDeviceAssMgr GetHWSoundDeviceAssMgr(string strDBPath)
        {
            IHWSoundDeviceAssMgr iHWSoundDeviceAssMgr;
            HWSoundDeviceAssMgr hwSoundDeviceAssMgr;

            hwSoundDeviceAssMgr = new HWSoundDeviceAssMgr(strDBPath);
            iHWSoundDeviceAssMgr = hwSoundDeviceAssMgr;

            return iHWSoundDeviceAssMgr;
        }
        #endregion

        //
        // Get IHWIntelAMTAssMgr
        //
        #region GetHWIntelAMTAssMgr
        public IHWIntelAMTAssMgr GetHWIntelAMTAssMgr(string strDBPath)
        {
            IHWIntelAMTAssMgr iHWIntelAMTAssMgr;
            HWIntelAMTAssMgr hwIntelAMTAssMgr;
            
            // GetIntelAMTDictionary reads its version records through the manager created here.
            hwIntelAMTAssMgr = new HWIntelAMTAssMgr(strDBPath);
            iHWIntelAMTAssMgr = hwIntelAMTAssMgr;

            return iHWIntelAMTAssMgr;
        }
        #endregion

	    //
	    // Export Report
	    //
	    #region Export
        public AssstExportErrorCode Export(string fullpathFileName, Dictionary<AssetExport, ExportColumnAndSheetName> param, bool isService)
	    {
            // Unknown is what the caller receives when param is empty. It is also returned when an
            // exception occurs before any export attempt, or when the version list holds none of
            // the four versions that are tried.
            AssstExportErrorCode hr = AssstExportErrorCode.Unknown;
            _log.WriteLog(LogLevel.DEBUG, "Export() Start");
            try
            {
                // Checks the single best version first, so a missing or unsuitable Excel is
                // reported before the path is looked at. The path is validated only when a usable
                // version was detected.
                ExcelVersion iVersion = GetExcelVersion();
                if (iVersion == ExcelVersion.ExcelNotInstalled)
                {
                    _log.WriteLog(LogLevel.DEBUG, "Export() Excel is not installed, return CommLib.AssstExportErrorCode.OfficeIsNotInstalled");
                    hr = AssstExportErrorCode.OfficeIsNotInstalled;
                }
                else if (iVersion == ExcelVersion.ExcelUnknown)
                {
                    _log.WriteLog(LogLevel.DEBUG, "Export() Excel 2007/2010 is not installed, return CommLib.AssstExportErrorCode.ExcelVersionIsNotMatched");
                    hr = AssstExportErrorCode.ExcelVersionIsNotMatched;
                }
                else if (iVersion == ExcelVersion.ExcelStarter2010)
                {
                    _log.WriteLog(LogLevel.DEBUG, "Export() Excel 2010 starter is installed, return CommLib.AssstExportErrorCode.ExcelNotSupported_Starter2010");
                    hr = AssstExportErrorCode.ExcelNotSupported_Starter2010;
                }
                else if (fullpathFileName.LastIndexOf("\\") == -1)
                {
                    _log.WriteLog(LogLevel.DEBUG, "Export() path didn't contain \\, return CommLib.AssstExportErrorCode.InvalidPath");
                    hr = AssstExportErrorCode.InvalidPath;
                }
                else
                {
                    string path = fullpathFileName.Substring(0, fullpathFileName.LastIndexOf("\\"));
                    // Directory.Exists returns false both for a missing directory and for one that
                    // cannot be accessed. The target file itself does not need to exist yet.
                    if (System.IO.Directory.Exists(path) == false)
                    {
                        _log.WriteLog(LogLevel.DEBUG, "Export() path is not existed, return CommLib.AssstExportErrorCode.InvalidPath");
                        hr = AssstExportErrorCode.InvalidPath;
                    }
                    else
                    {
                        // An empty param skips every query and every export attempt, so hr stays
                        // Unknown.
                        if (param.Count > 0)
                        {
                            // Only three keys are read from param: system info with hardware,
                            // software and hotfix. Any other key is ignored and produces no sheet,
                            // and each key found adds one entry under the same key.
                            Dictionary<AssetExport, ExportColumnAndSheetNameAndData> expParam = new Dictionary<AssetExport, ExportColumnAndSheetNameAndData>();
                            //
                            // SystemInfo
                            //
                            if (param.ContainsKey(AssetExport.SysInfoData_With_HW_Column) == true)
                            {
                                // Copies the caller's columns and sheet name, then fills datas
                                // with a table whose row 0 is that same column list. The header
                                // row written therefore matches exactly what the caller passed.
                                ExportColumnAndSheetNameAndData columnsAndDatas = new ExportColumnAndSheetNameAndData(param[AssetExport.SysInfoData_With_HW_Column]);
                                List<string> columns = columnsAndDatas.columns;
                                columnsAndDatas.datas = QueryAssetData(AssetExport.SysInfoData_With_HW_Column, ref columns);
                                expParam.Add(AssetExport.SysInfoData_With_HW_Column, columnsAndDatas);
                            }
                            //
                            // SoftwareInfo
                            //
                            if (param.ContainsKey(AssetExport.SoftwareInfo_Column) == true)
                            {
                                ExportColumnAndSheetNameAndData columnsAndDatas = new ExportColumnAndSheetNameAndData(param[AssetExport.SoftwareInfo_Column]);
                                List<string> columns = columnsAndDatas.columns;
                                columnsAndDatas.datas = QueryAssetData(AssetExport.SoftwareInfo_Column, ref columns);
                                expParam.Add(AssetExport.SoftwareInfo_Column, columnsAndDatas);
                            }
                            //
                            // HotfixInfo
                            //
                            if (param.ContainsKey(AssetExport.HotfixInfo_Column) == true)
                            {
                                ExportColumnAndSheetNameAndData columnsAndDatas = new ExportColumnAndSheetNameAndData(param[AssetExport.HotfixInfo_Column]);
                                List<string> columns = columnsAndDatas.columns;
                                columnsAndDatas.datas = QueryAssetData(AssetExport.HotfixInfo_Column, ref columns);
                                expParam.Add(AssetExport.HotfixInfo_Column, columnsAndDatas);
                            }

                            // The newer-format attempts write to the given name with "x" appended.
                            // For example, "D:\out\assets.xls" becomes "D:\out\assets.xlsx". Only
                            // the Excel2003 attempt uses the name unchanged.
                            string path2 = fullpathFileName + "x";
                            // Attempts run in a fixed order (2013, 2010, 2007, 2003) regardless of
                            // the list's order. Each later attempt runs only if the previous one
                            // did not return OkExport. Example: with 2010 and 2003 registered, the
                            // first attempt writes the .xlsx file, and if it fails the 2003
                            // attempt writes the original name. Every attempt calls the same
                            // AssReport12.Export, so only the file name differs between them.
                            List<ExcelVersion> listExcelVer = GetExcelVersionEx();
                            
                            if (listExcelVer.Contains(ExcelVersion.Excel2013))
                            {
                                hr = AssReport12.AssReport12.Export(path2, expParam, isService);
                                // Forces a full garbage collection after the 2013 attempt, before
                                // any fallback attempt runs. The other attempts are not followed
                                // by one.
                                GC.Collect();
                            }

                            if (hr != AssstExportErrorCode.OkExport && listExcelVer.Contains(ExcelVersion.Excel2010))
                            {
                                hr = AssReport12.AssReport12.Export(path2, expParam, isService);
                            }
                            if (hr != AssstExportErrorCode.OkExport && listExcelVer.Contains(ExcelVersion.Excel2007))
                            {
                                hr = AssReport12.AssReport12.Export(path2, expParam, isService);
                            }
                            if (hr != AssstExportErrorCode.OkExport && listExcelVer.Contains(ExcelVersion.Excel2003))
                            {
                                hr = AssReport12.AssReport12.Export(fullpathFileName, expParam, isService);
                            }
                        }
                    }
                }
            }//try
            catch (Exception ex)
            {
                // The catch leaves hr as it was. A failure before any attempt returns Unknown, and
                // a failure during a fallback attempt returns the code left by the previous
                // attempt.
                _log.WriteLog(LogLevel.ERROR, string.Format("Export() Exception: {0}, Stack: {1}", ex.Message, ex.StackTrace));
            }
            _log.WriteLog(LogLevel.DEBUG, "Export() End");
            return hr;
	    }
	    #endregion

        //
        // Export asset mgr listview
        //
        #region ExportListView
        public AssstExportErrorCode ExportListView(string fullpathFileName, string sheetName, ref string[,] listviewData)
        {
            // Uses the same gate order and return codes as Export. It has no try/catch, so
            // exceptions thrown by the AssReport12 calls reach the caller.
            AssstExportErrorCode hr = AssstExportErrorCode.Unknown;
            _log.WriteLog(LogLevel.DEBUG, "ExportListView() Start");

            ExcelVersion iVersion = GetExcelVersion();
            if (iVersion == ExcelVersion.ExcelNotInstalled)
            {
                _log.WriteLog(LogLevel.DEBUG, "ExportListView() Excel is not installed, return CommLib.AssstExportErrorCode.OfficeIsNotInstalled");
                hr = AssstExportErrorCode.OfficeIsNotInstalled;
            }
            else if (iVersion == ExcelVersion.ExcelUnknown)
            {
                _log.WriteLog(LogLevel.DEBUG, "ExportListView() Excel 2003/2007/2010 is not installed, return CommLib.AssstExportErrorCode.ExcelVersionIsNotMatched");
                hr = AssstExportErrorCode.ExcelVersionIsNotMatched;
            }
            else if (iVersion == ExcelVersion.ExcelStarter2010)
            {
                _log.WriteLog(LogLevel.DEBUG, "ExportListView() Excel 2010 starter is installed, return CommLib.AssstExportErrorCode.ExcelNotSupported_Starter2010");
                hr = AssstExportErrorCode.ExcelNotSupported_Starter2010;
            }
            else if (fullpathFileName.LastIndexOf("\\") == -1)
            {
                _log.WriteLog(LogLevel.DEBUG, "ExportListView() path didn't contain \\, return CommLib.AssstExportErrorCode.InvalidPath");
                hr = AssstExportErrorCode.InvalidPath;
            }
            else
            {
                // Same backslash-based directory split and existence check as in Export. For
                // example, "D:\out\list.xls" checks "D:\out".
                string path = fullpathFileName.Substring(0, fullpathFileName.LastIndexOf("\\"));
                if (System.IO.Directory.Exists(path) == false)
                {
                    _log.WriteLog(LogLevel.DEBUG, "ExportListView() path is not existed, return CommLib.AssstExportErrorCode.InvalidPath");
                    hr = AssstExportErrorCode.InvalidPath;	
                }
                else
                {
                    //
                    // Try to export with Excel 2007, Excel 2010
                    //
                    string path2 = fullpathFileName + "x";
                    // Same fixed attempt order and "x"-suffixed file name as Export. listviewData
                    // is passed by ref to each attempt, so a fallback attempt sees the array as
                    // the previous attempt left it.
                    List<ExcelVersion> listExcelVer = GetExcelVersionEx();

                    if (listExcelVer.Contains(ExcelVersion.Excel2013))
                    {
                        hr = AssReport12.AssReport12.ExportListView(path2, sheetName, ref listviewData);
                        GC.Collect();
                    }

                    if (hr != AssstExportErrorCode.OkExport && listExcelVer.Contains(ExcelVersion.Excel2010))
                    {
                        hr = AssReport12.AssReport12.ExportListView(path2, sheetName, ref listviewData);
                    }
                    if (hr != AssstExportErrorCode.OkExport && listExcelVer.Contains(ExcelVersion.Excel2007))
                    {
                        hr = AssReport12.AssReport12.ExportListView(path2, sheetName, ref listviewData);
                    }
                    if (hr != AssstExportErrorCode.OkExport && listExcelVer.Contains(ExcelVersion.Excel2003))
                    {
                        hr = AssReport12.AssReport12.ExportListView(fullpathFileName, sheetName, ref listviewData);
                    }
                }
            }
            return hr;
        }
        #endregion
        
        //
        // Check Excel is installed
        //
        #region CheckExcelInstalled
        public bool CheckExcelInstalled()
        {
            _log.WriteLog(LogLevel.DEBUG, "CheckExcelInstalled() Start");
            // Looks for the version-independent ProgID under HKEY_CLASSES_ROOT. The presence of
            // the key is the whole test; no version is read here.
            string keyName = "Excel.Application";
            bool bInstalled = false;

            try
            {
                // OpenSubKey opens the key read-only and returns null when it is absent. An
                // exception while reading is caught below and also gives false.
                RegistryKey subKey = Registry.ClassesRoot.OpenSubKey(keyName);

                if (subKey != null)
                {
                    _log.WriteLog(LogLevel.DEBUG, "CheckExcelInstalled() Excel is installed");
                    bInstalled = true;
                    subKey.Close();
                }
                else
                {
                    _log.WriteLog(LogLevel.DEBUG, "CheckExcelInstalled() Excel is NOT installed");
                }
            }
            catch (Exception ex)
            {
                _log.WriteLog(LogLevel.ERROR, string.Format("CheckExcelInstalled() - Msg: {0}, Source: {1}, Stack: {2}", ex.Message, ex.Source, ex.StackTrace));
            }
            return bInstalled;
        }
        #endregion

        //
        // Get Excel Version
        //
        #region GetExcelVersion
        public ExcelVersion GetExcelVersion()
        {
            _log.WriteLog(LogLevel.DEBUG, "GetExcelVersion() Start");
            // Starts as ExcelNotInstalled, which is also the result whenever the registry read
            // below throws.
            ExcelVersion eVersion = ExcelVersion.ExcelNotInstalled;

            if (CheckExcelInstalled() == false)
            {
                eVersion = ExcelVersion.ExcelNotInstalled;

                // When the base key is missing, the installed-software list is scanned. Any name
                // containing "office 2010" in any letter case turns the result into ExcelUnknown,
                // so Export reports ExcelVersionIsNotMatched instead of OfficeIsNotInstalled. The
                // first match stops the scan.
                List<Software> listSoftware = new List<Software>();
                GetAsset.GetSoftwares(ref listSoftware);

                foreach (Software s in listSoftware)
                {
                    if (s.name.ToLower().IndexOf("office 2010") != -1)
                    {
                        eVersion = ExcelVersion.ExcelUnknown;
                        break;
                    }
                }
            }
            else
            {
                // Version-specific ProgIDs. This method maps the suffixes .11, .12, .14 and .15 to
                // Excel2003, Excel2007, Excel2010 and Excel2013.
                string excel2003 = "Excel.Application.11";
                string excel2007 = "Excel.Application.12";
                string excel2010 = "Excel.Application.14";
                string excel2013 = "Excel.Application.15";

                try
                {
                    RegistryKey subKey2003 = Registry.ClassesRoot.OpenSubKey(excel2003);
                    RegistryKey subKey2007 = Registry.ClassesRoot.OpenSubKey(excel2007);
                    RegistryKey subKey2010 = Registry.ClassesRoot.OpenSubKey(excel2010);
                    RegistryKey subKey2013 = Registry.ClassesRoot.OpenSubKey(excel2013);

                    // Only one version is returned and the newest key found wins. With both the
                    // .12 and .15 keys present, the result is Excel2013. If the base key exists
                    // but none of the four version keys do, the result is ExcelUnknown.
                    if (subKey2003 == null && subKey2007 == null && subKey2010 == null && subKey2013 == null)
                    {
                        eVersion = ExcelVersion.ExcelUnknown;
                        _log.WriteLog(LogLevel.DEBUG, "GetExcelVersion() - ExcelUnknown");
                    }
                    else if (subKey2013 != null)
                    {
                        eVersion = ExcelVersion.Excel2013;
                        _log.WriteLog(LogLevel.DEBUG, "GetExcelVersion() - Excel2013");
                    }
                    else if (subKey2010 != null)
                    {
                        eVersion = ExcelVersion.Excel2010;
                        _log.WriteLog(LogLevel.DEBUG, "GetExcelVersion() - Excel2010");
                    }
                    else if (subKey2007 != null)
                    {
                        eVersion = ExcelVersion.Excel2007;
                        _log.WriteLog(LogLevel.DEBUG, "GetExcelVersion() - Excel2007");
                    }
                    else
                    {
                        eVersion = ExcelVersion.Excel2003;
                        _log.WriteLog(LogLevel.DEBUG, "GetExcelVersion() - Excel2003");
                    }

                    // Each key that was opened is closed once the choice is made; null entries are
                    // skipped.
                    if (subKey2003 != null)
                    {
                        subKey2003.Close();
                    }
                    if (subKey2007 != null)
                    {
                        subKey2007.Close();
                    }
                    if (subKey2010 != null)
                    {
                        subKey2010.Close();
                    }
                    if (subKey2013 != null)
                    {
                        subKey2013.Close();
                    }
                }
                catch (Exception ex)
                {
                    // Any exception here turns the result into ExcelNotInstalled even though the
                    // base key exists, so callers report OfficeIsNotInstalled.
                    eVersion = ExcelVersion.ExcelNotInstalled;
                    _log.WriteLog(LogLevel.DEBUG, string.Format("GetExcelVersion() - Msg: {0}, Source: {1}, Stack: {2}", ex.Message, ex.Source, ex.StackTrace));
                }
            }
            _log.WriteLog(LogLevel.DEBUG, "GetExcelVersion() End");
            return eVersion;
        }
        #endregion

        //
        // Get Excel Version Ex
        //
        #region GetExcelVersionEx
        public List<ExcelVersion> GetExcelVersionEx()
        {
            _log.WriteLog(LogLevel.DEBUG, "GetExcelVersionEx() Start");
            // The returned list is never empty. It holds either ExcelNotInstalled alone, the
            // versions found, or ExcelUnknown alone.
            List<ExcelVersion> listExcelVersion = new List<ExcelVersion>();

            if (CheckExcelInstalled() == false)
            {
                _log.WriteLog(LogLevel.DEBUG, "GetExcelVersionEx() Excel Not Installed");
                listExcelVersion.Add(ExcelVersion.ExcelNotInstalled);
                return listExcelVersion;
            }

            string excel2003 = "Excel.Application.11";
            string excel2007 = "Excel.Application.12";
            string excel2010 = "Excel.Application.14";
            string excel2013 = "Excel.Application.15";

            // Each probe has its own try, so a failure reading one version's key is logged and the
            // remaining versions are still checked. Versions are added newest first; for example,
            // .14 and .11 keys present give [Excel2010, Excel2003].
            try
            {
                RegistryKey subKey2013 = Registry.ClassesRoot.OpenSubKey(excel2013);
                if (subKey2013 != null)
                {
                    _log.WriteLog(LogLevel.DEBUG, "GetExcelVersionEx() Excel 2013 is Installed");
                    listExcelVersion.Add(ExcelVersion.Excel2013);
                }

            }
            catch (Exception ex)
            {
                _log.WriteLog(LogLevel.ERROR, string.Format("GetExcelVersionEx() try to get Excel 2013 ExceptionMsg: {0}", ex.Message));
            }

            try
            {
                RegistryKey subKey2010 = Registry.ClassesRoot.OpenSubKey(excel2010);
                if(subKey2010 != null)
                {
                    _log.WriteLog(LogLevel.DEBUG, "GetExcelVersionEx() Excel 2010 is Installed");
                    listExcelVersion.Add(ExcelVersion.Excel2010);
                }

            }
            catch (Exception ex)
            {
                _log.WriteLog(LogLevel.ERROR, string.Format("GetExcelVersionEx() try to get Excel 2010 ExceptionMsg: {0}", ex.Message));
            }

            try
            {
                RegistryKey subKey2007 = Registry.ClassesRoot.OpenSubKey(excel2007);
                if(subKey2007 != null)
                {
                    _log.WriteLog(LogLevel.DEBUG, "GetExcelVersionEx() Excel 2007 is Installed");
                    listExcelVersion.Add(ExcelVersion.Excel2007);
                }

            }
            catch (Exception ex)
            {
                _log.WriteLog(LogLevel.ERROR, string.Format("GetExcelVersionEx() try to get Excel 2007 ExceptionMsg: {0}", ex.Message));
            }

            try
            {
                RegistryKey subKey2003 = Registry.ClassesRoot.OpenSubKey(excel2003);
                if(subKey2003 != null)
                {
                    _log.WriteLog(LogLevel.DEBUG, "GetExcelVersionEx() Excel 2003 is Installed");
                    listExcelVersion.Add(ExcelVersion.Excel2003);
                }
            }
            catch (Exception ex)
            {
                _log.WriteLog(LogLevel.ERROR, string.Format("GetExcelVersionEx() try to get Excel 2003 ExceptionMsg: {0}", ex.Message));
            }

            // The base key exists but none of the four version keys were found. The list becomes
            // [ExcelUnknown], which matches none of the attempts in Export or ExportListView.
            if (listExcelVersion.Count == 0)
            {
                _log.WriteLog(LogLevel.DEBUG, "GetExcelVersionEx() Excel Unknown Version is Installed");
                listExcelVersion.Add(ExcelVersion.ExcelUnknown);
            }

            _log.WriteLog(LogLevel.DEBUG, "GetExcelVersionEx() End");
            return listExcelVersion;
        }
        #endregion

        //
        // QueryAssetData
        //
        #region QueryAssetData
        private string[][] QueryAssetData(AssetExport eType, ref List<string> listColumn)
        {
            // Picks the query by sheet type. Any value other than the two tested falls through to
            // the hotfix query, so a new sheet type needs its own branch here.
            string[][] columnAndDatas;
            if (eType == AssetExport.SysInfoData_With_HW_Column)
            {
                columnAndDatas = QuerySysInfoHWExport(ref listColumn);
            }
            else if (eType == AssetExport.SoftwareInfo_Column)
            {
                columnAndDatas = QuerySoftwareExport(ref listColumn);
            }
            else
            {
                columnAndDatas = QueryHotfixExport(ref listColumn);
            }
            return columnAndDatas;
        }
        #endregion

        //
        // GetCPUDictionary
        //
        #region GetCPUDictionary
        private Dictionary<string, AssHWCPU> GetCPUDictionary()
        {
            // Keyed by UUID. Only the first CPU returned for a UUID is kept and later ones are
            // dropped, unlike the other hardware lookups, which join duplicates. The whole record
            // is stored, and QuerySysInfoHWExport reads its Name.
            IHWCPUAssMgr iHWCPUAssMgr = GetHWCPUAssMgr(CommDef.DBPath());
            List<AssHWCPU> listAssHWCPU = iHWCPUAssMgr.Query();

            Dictionary<string, AssHWCPU> dicAssHWCPU = new Dictionary<string, AssHWCPU>();
            foreach (AssHWCPU cpu in listAssHWCPU)
            {
                if (dicAssHWCPU.ContainsKey(cpu.UUID) == false)
                {
                    dicAssHWCPU.Add(cpu.UUID, cpu);
                }
            }
            return dicAssHWCPU;
        }
        #endregion
        
        //
        // GetRAMDictionary
        //
        #region GetRAMDictionary
        private Dictionary<string, string> GetRAMDictionary()
        {
            IHWRAMAssMgr iHWRAMAssMgr = GetHWRAMAssMgr(CommDef.DBPath());
            List<AssHWRAM> listAssHWRAM = iHWRAMAssMgr.Query();

            Dictionary<string, string> dicAssHWRAM = new Dictionary<string, string>();
            foreach (AssHWRAM ram in listAssHWRAM)
            {
                if (dicAssHWRAM.ContainsKey(ram.UUID) == false)
                {
                    // Only the first RAM record per UUID is used. TotalSizeGB is parsed as a whole
                    // number: "8" gives "8 GB", while "7.5" or "" throws FormatException and gives
                    // "0 GB". A null string converts to 0 and also gives "0 GB".
                    string strRAM = ram.TotalSizeGB;
                    Int32 iRAMGB = 0;
                    try
                    {
                        iRAMGB = Convert.ToInt32(strRAM);
                    }
                    catch (Exception )
                    {
                        iRAMGB = 0;
                    }
                    dicAssHWRAM.Add(ram.UUID, iRAMGB.ToString() + " GB");
                }
            }
            return dicAssHWRAM;
        }
        #endregion
        
        //
        // GetChipsetDictionary
        //
        #region GetChipsetDictionary
        private Dictionary<string, string> GetChipsetDictionary()
        {
            IHWChipsetAssMgr iHWChipsetAssMgr = GetHWChipsetAssMgr(CommDef.DBPath());
            List<AssHWChipset> listAssHWChipset = iHWChipsetAssMgr.Query();

            Dictionary<string, string> dicAssHWChipset = new Dictionary<string, string>();
            foreach (AssHWChipset chipset in listAssHWChipset)
            {
                // Several chipsets under one UUID are joined with "\n" in the order Query returns
                // them, so "A" then "B" becomes "A\nB", one name per line of the cell. The VGA,
                // ODD, network, modem, Bluetooth, battery, sound and AMT lookups below use the
                // same joining rule.
                if (dicAssHWChipset.ContainsKey(chipset.UUID) == false)
                {
                    dicAssHWChipset.Add(chipset.UUID, chipset.Name);
                }
                else
                {
                    dicAssHWChipset[chipset.UUID] = dicAssHWChipset[chipset.UUID] + "\n" + chipset.Name;
                }
            }
            return dicAssHWChipset;
        }
        #endregion
        
        //
        // GetVGADictionary
        //
        #region GetVGADictionary
        private Dictionary<string, string> GetVGADictionary()
        {
            IHWVGAAssMgr iHWVGAAssMgr = GetHWVGAAssMgr(CommDef.DBPath());
            List<AssHWVGA> listAssHWVGA = iHWVGAAssMgr.Query();

            Dictionary<string, string> dicAssHWVGA = new Dictionary<string, string>();
            foreach (AssHWVGA vga in listAssHWVGA)
            {
                if (dicAssHWVGA.ContainsKey(vga.UUID) == false)
                {
                    dicAssHWVGA.Add(vga.UUID, vga.Name);
                }
                else
                {
                    dicAssHWVGA[vga.UUID] = dicAssHWVGA[vga.UUID] + "\n" + vga.Name;
                }
            }
            return dicAssHWVGA;
        }
        #endregion

        //
        // GetHDDDictionary
        //
        #region GetHDDDictionary
        private Dictionary<string, string> GetHDDDictionary()
        {
            IHWHDDAssMgr iHWHDDAssMgr = GetHWHDDAssMgr(CommDef.DBPath());
            Dictionary<string, string> dicAssHWHDD = new Dictionary<string, string>();
            List<AssHWHDD> listAssHWHDD = iHWHDDAssMgr.Query();
            foreach (AssHWHDD i in listAssHWHDD)
            {
                if (dicAssHWHDD.ContainsKey(i.UUID) == false)
                {
                    // Each disk becomes Name, two spaces, SizeGB and " GB". A disk "Disk0" of 500
                    // gives "Disk0  500 GB", and a second disk adds "\n" followed by its own
                    // entry.
                    dicAssHWHDD.Add(i.UUID, i.Name + "  " + i.SizeGB.ToString() + " GB");
                }
                else
                {
                    dicAssHWHDD[i.UUID] = dicAssHWHDD[i.UUID] + "\n" + i.Name + "  " + i.SizeGB.ToString() + " GB";
                }
            }
            return dicAssHWHDD;
        }
        #endregion

        //
        // GetODDDictionary
        //
        #region GetODDDictionary
        private Dictionary<string, string> GetODDDictionary()
        {
            IHWODDAssMgr iHWODDAssMgr = GetHWODDAssMgr(CommDef.DBPath());
            Dictionary<string, string> dicAssHWODD = new Dictionary<string, string>();
            List<AssHWODD> listAssHWODD = iHWODDAssMgr.Query();
            foreach (AssHWODD i in listAssHWODD)
            {
                if (dicAssHWODD.ContainsKey(i.UUID) == false)
                {
                    dicAssHWODD.Add(i.UUID, i.Name);
                }
                else
                {
                    dicAssHWODD[i.UUID] = dicAssHWODD[i.UUID] + "\n" + i.Name;
                }
            }
            return dicAssHWODD;
        }
        #endregion
        
        //
        // GetLANDictionary
        //
        #region GetLANDictionary
        private Dictionary<string, string> GetLANDictionary()
        {
            IHWNetworkAssMgr iHWNetworkAssMgr = GetHWNetworkAssMgr(CommDef.DBPath());
            Dictionary<string, string> dicAssHWLAN = new Dictionary<string, string>();
            // Filtered to LAN adapters and holds names only. GetLANMACDictionary runs the same
            // query again for MAC addresses. Line n of the name cell matches line n of the MAC
            // cell only if both queries return the adapters in the same order.
            List<AssHWNetwork> listAssHWLAN = iHWNetworkAssMgr.Query(NetworkAdapterType.LAN);
            foreach (AssHWNetwork i in listAssHWLAN)
            {
                if (dicAssHWLAN.ContainsKey(i.UUID) == false)
                {
                    dicAssHWLAN.Add(i.UUID, i.Name);
                }
                else
                {
                    dicAssHWLAN[i.UUID] = dicAssHWLAN[i.UUID] + "\n" + i.Name;
                }
            }
            return dicAssHWLAN;
        }
        #endregion
        
        //
        // GetLANMACDictionary
        //
        #region GetLANMACDictionary
        private Dictionary<string, string> GetLANMACDictionary()
        {
            IHWNetworkAssMgr iHWNetworkAssMgr = GetHWNetworkAssMgr(CommDef.DBPath());
            Dictionary<string, string> dicAssHWLANMAC = new Dictionary<string, string>();
            // Separate query with the same LAN filter; the value is the MAC addresses joined by
            // "\n".
            List<AssHWNetwork> listAssHWLANMAC = iHWNetworkAssMgr.Query(NetworkAdapterType.LAN);
            foreach (AssHWNetwork i in listAssHWLANMAC)
            {
                if (dicAssHWLANMAC.ContainsKey(i.UUID) == false)
                {
                    dicAssHWLANMAC.Add(i.UUID, i.MAC);
                }
                else
                {
                    dicAssHWLANMAC[i.UUID] = dicAssHWLANMAC[i.UUID] + "\n" + i.MAC;
                }
            }
            return dicAssHWLANMAC;
        }
        #endregion
        
        //
        // GetWLANDictionary
        //
        #region GetWLANDictionary
        private Dictionary<string, string> GetWLANDictionary()
        {
            IHWNetworkAssMgr iHWNetworkAssMgr = GetHWNetworkAssMgr(CommDef.DBPath());
            Dictionary<string, string> dicAssHWWLAN = new Dictionary<string, string>();
            // Filtered to WLAN adapters. It pairs with GetWLANMACDictionary the same way the LAN
            // lookups pair, so line alignment again depends on both queries returning the same
            // order.
            List<AssHWNetwork> listAssHWWLAN = iHWNetworkAssMgr.Query(NetworkAdapterType.WLAN);
            foreach (AssHWNetwork i in listAssHWWLAN)
            {
                if (dicAssHWWLAN.ContainsKey(i.UUID) == false)
                {
                    dicAssHWWLAN.Add(i.UUID, i.Name);
                }
                else
                {
                    dicAssHWWLAN[i.UUID] = dicAssHWWLAN[i.UUID] + "\n" + i.Name;
                }
            }
            return dicAssHWWLAN;
        }
        #endregion

        //
        // GetWLANMACDictionary
        //
        #region GetWLANMACDictionary
        private Dictionary<string, string> GetWLANMACDictionary()
        {
            IHWNetworkAssMgr iHWNetworkAssMgr = GetHWNetworkAssMgr(CommDef.DBPath());
            Dictionary<string, string> dicAssHWWLANMAC = new Dictionary<string, string>();
            List<AssHWNetwork> listAssHWWLANMAC = iHWNetworkAssMgr.Query(NetworkAdapterType.WLAN);
            foreach (AssHWNetwork i in listAssHWWLANMAC)
            {
                if (dicAssHWWLANMAC.ContainsKey(i.UUID) == false)
                {
                    dicAssHWWLANMAC.Add(i.UUID, i.MAC);
                }
                else
                {
                    dicAssHWWLANMAC[i.UUID] = dicAssHWWLANMAC[i.UUID] + "\n" + i.MAC;
                }
            }
            return dicAssHWWLANMAC;
        }
        #endregion
        
        //
        // GetMobileBroadbandDictionary
        //
        #region GetMobileBroadbandDictionary
        private Dictionary<string, string> GetMobileBroadbandDictionary()
        {
            IHWNetworkAssMgr iHWNetworkAssMgr = GetHWNetworkAssMgr(CommDef.DBPath());
            Dictionary<string, string> dicAssHWMbrBand = new Dictionary<string, string>();
            // Filtered to mobile broadband adapters. It pairs with GetMobileBroadbandMACDictionary
            // under the same ordering rule.
            List<AssHWNetwork> listAssHWMbrBand = iHWNetworkAssMgr.Query(NetworkAdapterType.MobileBroadband);
            foreach (AssHWNetwork i in listAssHWMbrBand)
            {
                if (dicAssHWMbrBand.ContainsKey(i.UUID) == false)
                {
                    dicAssHWMbrBand.Add(i.UUID, i.Name);
                }
                else
                {
                    dicAssHWMbrBand[i.UUID] = dicAssHWMbrBand[i.UUID] + "\n" + i.Name;
                }
            }
            return dicAssHWMbrBand;
        }
        #endregion

        //
        // GetMobileBroadbandMACDictionary
        //
        #region GetMobileBroadbandMACDictionary
        private Dictionary<string, string> GetMobileBroadbandMACDictionary()
        {
            IHWNetworkAssMgr iHWNetworkAssMgr = GetHWNetworkAssMgr(CommDef.DBPath());
            Dictionary<string, string> dicAssMbrBandMAC = new Dictionary<string, string>();
            List<AssHWNetwork> listAssMbrBandMAC = iHWNetworkAssMgr.Query(NetworkAdapterType.MobileBroadband);
            foreach (AssHWNetwork i in listAssMbrBandMAC)
            {
                if (dicAssMbrBandMAC.ContainsKey(i.UUID) == false)
                {
                    dicAssMbrBandMAC.Add(i.UUID, i.MAC);
                }
                else
                {
                    dicAssMbrBandMAC[i.UUID] = dicAssMbrBandMAC[i.UUID] + "\n" + i.MAC;
                }                
            }
            return dicAssMbrBandMAC;
        }
        #endregion

        //
        // GetModemDictionary
        //
        #region GetModemDictionary
        private Dictionary<string, string> GetModemDictionary()
        {
            IHWModemAssMgr iHWModemAssMgr = GetHWModemAssMgr(CommDef.DBPath());
            Dictionary<string, string> dicAssModem = new Dictionary<string, string>();
            List<AssHWModem> listAssModem = iHWModemAssMgr.Query();
            foreach (AssHWModem i in listAssModem)
            {
                if (dicAssModem.ContainsKey(i.UUID) == false)
                {
                    dicAssModem.Add(i.UUID, i.Name);
                }
                else
                {
                    dicAssModem[i.UUID] = dicAssModem[i.UUID] + "\n" + i.Name;
                }
            }
            return dicAssModem;
        }
        #endregion

        //
        // GetBluetoothDictionary
        //
        #region GetBluetoothDictionary
        private Dictionary<string, string> GetBluetoothDictionary()
        {
            IHWBluetoothAssMgr iHWBluetoothAssMgr = GetHWBluetoothAssMgr(CommDef.DBPath());
            Dictionary<string, string> dicAssBluetooth = new Dictionary<string, string>();
            List<AssHWBluetooth> listAssBluetooth = iHWBluetoothAssMgr.Query();
            foreach (AssHWBluetooth i in listAssBluetooth)
            {
                if (dicAssBluetooth.ContainsKey(i.UUID) == false)
                {
                    dicAssBluetooth.Add(i.UUID, i.Name);
                }
                else
                {
                    dicAssBluetooth[i.UUID] = dicAssBluetooth[i.UUID] + "\n" + i.Name;
                }
            }
            return dicAssBluetooth;
        }
        #endregion
        
        //
        // GetBatteryDictionary
        //
        #region GetBatteryDictionary
        private Dictionary<string, string> GetBatteryDictionary()
        {
            IHWBatteryAssMgr iHWBatteryAssMgr = GetHWBatteryAssMgr(CommDef.DBPath());
            Dictionary<string, string> dicAssBattery = new Dictionary<string, string>();
            List<AssHWBattery> listAssBattery = iHWBatteryAssMgr.Query();
            foreach (AssHWBattery i in listAssBattery)
            {
                if (dicAssBattery.ContainsKey(i.UUID) == false)
                {
                    dicAssBattery.Add(i.UUID, i.Name);
                }
                else
                {
                    dicAssBattery[i.UUID] = dicAssBattery[i.UUID] + "\n" + i.Name;
                }
            }
            return dicAssBattery;
        }
        #endregion
        
        //
        // GetSoundDictionary
        //
        #region GetSoundDictionary
        private Dictionary<string, string> GetSoundDictionary()
        {
            IHWSoundDeviceAssMgr iHWSoundDeviceAssMgr = GetHWSoundDeviceAssMgr(CommDef.DBPath());
            Dictionary<string, string> dicAssSoundDevice = new Dictionary<string, string>();
            List<AssHWSoundDevice> listAssSoundDevice = iHWSoundDeviceAssMgr.Query();
            foreach (AssHWSoundDevice i in listAssSoundDevice)
            {
                if (dicAssSoundDevice.ContainsKey(i.UUID) == false)
                {
                    dicAssSoundDevice.Add(i.UUID, i.Name);
                }
                else
                {
                    dicAssSoundDevice[i.UUID] = dicAssSoundDevice[i.UUID] + "\n" + i.Name;
                }
            }
            return dicAssSoundDevice;
        }
        #endregion
        
        //
        // GetIntelAMTDictionary
        //
        #region GetIntelAMTDictionary
        private Dictionary<string, string> GetIntelAMTDictionary()
        {
            IHWIntelAMTAssMgr iHWIntelAmtAssMgr = GetHWIntelAMTAssMgr(CommDef.DBPath());
            Dictionary<string, string> dicAssIntelAmt = new Dictionary<string, string>();
            List<AssHWIntelAMT> listAssIntelAmt = iHWIntelAmtAssMgr.Query();
            foreach (AssHWIntelAMT i in listAssIntelAmt)
            {
                if (dicAssIntelAmt.ContainsKey(i.UUID) == false)
                {
                    // Stores the Version field rather than a name; duplicates per UUID are joined
                    // with "\n".
                    dicAssIntelAmt.Add(i.UUID, i.Version);
                }
                else
                {
                    dicAssIntelAmt[i.UUID] = dicAssIntelAmt[i.UUID] + "\n" + i.Version;
                }
            }
            return dicAssIntelAmt;
        }
        #endregion

        //
        // QuerySysInfoHWExport
        //
        #region QuerySysInfoHWExport
        private string[][] QuerySysInfoHWExport(ref List<string> listColumn)
        {
            ISysInfoAssMgr iSysInfoAssMgr = GetSysInfoAssMgr(CommDef.DBPath());
            List<AssSystemInfo> listSysInfo = iSysInfoAssMgr.Query();
            // Data rows follow this sort by computer name; the hardware lookups have no effect on
            // row order.
            listSysInfo.Sort(new AssSystemInfoComparer<AssSystemInfo>(AssSysInfoCondition.ComputerName));

            // Sixteen lookups, each loading its whole table once, so the per-system cell lookups
            // below are dictionary hits rather than queries. A hardware record whose UUID matches
            // no system record is loaded but never written.
            Dictionary<string, AssHWCPU> dicHwCPU = GetCPUDictionary();
            Dictionary<string, string> dicHwRAM = GetRAMDictionary();
            Dictionary<string, string> dicHwVGA = GetVGADictionary();
            Dictionary<string, string> dicHwChipset = GetChipsetDictionary();
            Dictionary<string, string> dicHwHDD = GetHDDDictionary();
            Dictionary<string, string> dicHwODD = GetODDDictionary();

            Dictionary<string, string> dicHwLAN = GetLANDictionary();
            Dictionary<string, string> dicHwLANMAC = GetLANMACDictionary();

            Dictionary<string, string> dicHwWLAN = GetWLANDictionary();
            Dictionary<string, string> dicHwWLANMAC = GetWLANMACDictionary();

            Dictionary<string, string> dicHwMbrBand = GetMobileBroadbandDictionary();
            Dictionary<string, string> dicHwMbrBandMAC = GetMobileBroadbandMACDictionary();

            Dictionary<string, string> dicHwModem = GetModemDictionary();
            Dictionary<string, string> dicHwBluetooth = GetBluetoothDictionary();
            Dictionary<string, string> dicHwBattery = GetBatteryDictionary();
            Dictionary<string, string> dicHwSound = GetSoundDictionary();

            // One row per system plus the header row. Three systems give four rows: the header at
            // index 0 and data at indexes 1 to 3.
            string[][] columnAndDatas = new string[listSysInfo.Count + 1][];
            // The header is the caller's column list as it is. Its length is not compared with the
            // 26 values each data row carries, so the caller's columns must follow the order of
            // the array built below.
            columnAndDatas[0] = listColumn.ToArray();
            Int32 recordNo = 0;
            foreach (AssSystemInfo s in listSysInfo)
            {
                // Each hardware cell stays empty when the system's UUID has no entry in that
                // lookup.
                string cpu = string.Empty;
                string ram = string.Empty;
                string chipset = string.Empty;
                string vga = string.Empty;
                string hdd = string.Empty;
                string odd = string.Empty;
                string lan = string.Empty;
                string lanMAC = string.Empty;
                string wlan = string.Empty;
                string wlanMAC = string.Empty;
                string mbrBand = string.Empty;
                string mbrBandMAC = string.Empty;
                string modem = string.Empty;
                string bt = string.Empty;
                string battery = string.Empty;
                string sound = string.Empty;
                
                if (dicHwCPU.ContainsKey(s.UUID))
                {
                    // The CPU lookup holds whole records, so only this cell reads a field. Every
                    // other lookup already holds display strings.
                    cpu = dicHwCPU[s.UUID].Name;
                }
                if (dicHwRAM.ContainsKey(s.UUID))
                {
                    ram = dicHwRAM[s.UUID];
                }
                if (dicHwChipset.ContainsKey(s.UUID))
                {
                    chipset = dicHwChipset[s.UUID];
                }
                if (dicHwVGA.ContainsKey(s.UUID))
                {
                    vga = dicHwVGA[s.UUID];
                }
                if (dicHwHDD.ContainsKey(s.UUID))
                {
                    hdd = dicHwHDD[s.UUID];
                }
                if (dicHwODD.ContainsKey(s.UUID))
                {
                    odd = dicHwODD[s.UUID];
                }
                if (dicHwLAN.ContainsKey(s.UUID))
                {
                    lan = dicHwLAN[s.UUID];
                }
                if (dicHwLANMAC.ContainsKey(s.UUID))
                {
                    lanMAC = dicHwLANMAC[s.UUID];
                }
                if (dicHwWLAN.ContainsKey(s.UUID))
                {
                    wlan = dicHwWLAN[s.UUID];
                }
                if (dicHwWLANMAC.ContainsKey(s.UUID))
                {
                    wlanMAC = dicHwWLANMAC[s.UUID];
                }
                if (dicHwMbrBand.ContainsKey(s.UUID))
                {
                    mbrBand = dicHwMbrBand[s.UUID];
                }
                if (dicHwMbrBandMAC.ContainsKey(s.UUID))
                {
                    mbrBandMAC = dicHwMbrBandMAC[s.UUID];
                }
                if (dicHwModem.ContainsKey(s.UUID))
                {
                    modem = dicHwModem[s.UUID];
                }
                if (dicHwBluetooth.ContainsKey(s.UUID))
                {
                    bt = dicHwBluetooth[s.UUID];
                }
                if (dicHwBattery.ContainsKey(s.UUID))
                {
                    battery = dicHwBattery[s.UUID];
                }
                if (dicHwSound.ContainsKey(s.UUID))
                {
                    sound = dicHwSound[s.UUID];
                }
                // The pre-increment places the first system at index 1, leaving row 0 for the
                // header. The row holds ten system fields followed by sixteen hardware cells, in
                // the order the lookups were declared above.
                columnAndDatas[++recordNo] = new string[] { s.ComputerName, s.GroupName, s.Model, s.Manufacturer, s.SerialNumber, s.UUID, s.OSName, s.OSVersion, s.BIOS, s.AssetTag, cpu, ram, chipset, vga, hdd, odd, lan, lanMAC, wlan, wlanMAC, mbrBand, mbrBandMAC, modem, bt, battery, sound };
            }
            return columnAndDatas;
        }
        #endregion

        //
        // QuerySoftwareExport
        //
        #region QuerySoftwareExport
        private string[][] QuerySoftwareExport(ref List<string> listColumn)
        {
            ISoftwareAssMgr iSoftwareAssMgr = GetSoftwareAssMgr(CommDef.DBPath());
            List<AssSoftware> listSw = iSoftwareAssMgr.Query();
            // Sorted by computer name. Each row has six values: computer, group, software name,
            // publisher, version and date.
            listSw.Sort(new AssSoftwareComparer<AssSoftware>(AssSoftwareSortCriterion.ComputerName));

            string[][] columnAndDatas = new string[listSw.Count + 1][];
            columnAndDatas[0] = listColumn.ToArray();
            Int32 recordNo = 0;
            foreach (AssSoftware s in listSw)
            {
                columnAndDatas[++recordNo] = new string[] { s.ComputerName, s.GroupName, s.softwarename, s.publisher, s.version, s.date };
            }
            return columnAndDatas;
        }
        #endregion
        
        //
        // QueryHotfixExport
        //
        #region QueryHotfixExport
        private string[][] QueryHotfixExport(ref List<string> listColumn)
        {
            IHotfixAssMgr iHotfixAssMgr = GetHotfixAssMgr(CommDef.DBPath());
            List<AssHotfix> listHotfix = iHotfixAssMgr.Query();
            // Sorted by computer name. Each row has five values: computer, group, program, hotfix
            // name and date.
            listHotfix.Sort(new AssHotfixComparer<AssHotfix>(AssHotfixSortCriterion.ComputerName));

            string[][] columnAndDatas = new string[listHotfix.Count + 1][];
            columnAndDatas[0] = listColumn.ToArray();
            Int32 recordNo = 0;
            foreach (AssHotfix s in listHotfix)
            {
                columnAndDatas[++recordNo] = new string[] { s.ComputerName, s.GroupName, s.HotfixProgram, s.HotfixName, s.HotfixDate };
            }
            return columnAndDatas;
        }
        #endregion

        //
        // QuerySWLicExport
        //
        #region QuerySWLicExport
        private string[][] QuerySWLicExport(ref List<string> listColumn)
        {
            ISoftLicAssMgr iSoftLicAssMgr = GetSoftLicAssMgr(CommDef.DBPath());
            List<AssSoftwareLicense> listLic = iSoftLicAssMgr.Query();
            // License rows are sorted by computer name. Each row carries five values and takes the
            // due date as text from DueDateString.
            listLic.Sort(new AssSoftwareLicenseComParer<AssSoftwareLicense>(AssLicKeySortCriterion.ComputerName));

            string[][] columnAndDatas = new string[listLic.Count + 1][];
            columnAndDatas[0] = listColumn.ToArray();
            Int32 recordNo = 0;
            foreach (AssSoftwareLicense s in listLic)
            {
                columnAndDatas[++recordNo] = new string[] { s.ComputerName, s.GroupName, s.SoftwareName, s.LicKey, s.DueDateString };
            }
            return columnAndDatas;
        }
        #endregion
    }
}
