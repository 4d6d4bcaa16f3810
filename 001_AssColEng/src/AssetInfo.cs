/*
 * Collects a snapshot of one machine's assets: hotfixes, diagnostics, software deployments,
 * installed software, system configuration, hardware and a first-use boot date. GetAssetInfo fills
 * these by passing the instance's fields by ref to static GetAsset methods, and getter-only
 * properties expose them. The constructor must run first, since it creates the containers and the
 * static log that GetAssetInfo writes to. SoftwareNameDate is a name and date text pair.
 */
using System;
using System.Collections.Generic;
using dBAccess;
using System.Management;
using Microsoft.Win32;
using LogMgr;

namespace AssColEng
{
    public class AssetInfo
    {
        /// <summary>
        /// Static, so every new AssetInfo replaces the log that all instances share.
        /// </summary>
        public static Log _Log;
        public AssetInfo(bool bConsole)
        {
            _ls_Hotfix = new List<Hotfix>();
            _ls_Software = new List<Software>();
            _SysConf = new SysConfiguration();
            _Hardware = new Hardware();
            _ls_Diagnostic = new List<Diagnostic>();
            _ls_Deployment = new List<SWDeployment>();
            _Log = new Log("AssColEng.txt", bConsole);
        }

        /// <summary>
        /// Get All asset
        /// </summary>
        public void GetAssetInfo(bool is_Diagnostic)
        {
            _Log.WriteLog(LogLevel.Debug, "GetAssetInfo() Start");
            // Each collection is passed by ref, so GetAsset may fill the list the constructor
            // created or swap in another one.
            GetAsset.GetHotfixs(ref _ls_Hotfix);
            _Log.WriteLog(LogLevel.Debug, "GetAssetInfo() GetHotfixs() done");

            // is_Diagnostic reaches only the diagnostic and deployment collection steps.
            GetAsset.GetDiagnostics(ref _ls_Diagnostic, is_Diagnostic);
            _Log.WriteLog(LogLevel.Debug, "GetAssetInfo() GetDiagnostic() done");

            GetAsset.GetSoftwareDeployment(ref _ls_Deployment, is_Diagnostic);
            _Log.WriteLog(LogLevel.Debug, "GetAssetInfo() GetSoftwareDeployment() done");

            GetAsset.GetSoftwares(ref _ls_Software);
            _Log.WriteLog(LogLevel.Debug, "GetAssetInfo() GetSoftwares() done");

            GetAsset.GetSysConf(ref _SysConf);
            _Log.WriteLog(LogLevel.Debug, "GetAssetInfo() GetSysConf() done");

            GetAsset.GetHardware(ref _Hardware);
            // Sorting after collection makes the chipset order depend on CHIPSETComparer, not on
            // the order in which the hardware query returned them.
            _Hardware.chipsets.Sort(new CHIPSETComparer<CHIPSET>());
            _Log.WriteLog(LogLevel.Debug, "GetAssetInfo() GetHardware() done");

            int intYear=0;
            int intMonth=0;
            int intDay=0;
            if (!GetAsset.GetFirstUseBoot(ref intYear, ref intMonth, ref intDay))
            { 
                _Log.WriteLog(LogLevel.Error, "GetAssetInfo() -> GetFirstUseBoot() Failed");
                // On failure FUB becomes default(DateTime), 01/01/0001, so callers can tell a
                // missing date from a real one.
                _FUBDate = new DateTime();
            }
            else
            {
                // The DateTime constructor throws ArgumentOutOfRangeException if the returned
                // parts are invalid, for example month 0 or day 31 in April.
                _FUBDate = new DateTime(intYear, intMonth, intDay);
            }
            _Log.WriteLog(LogLevel.Debug, "GetAssetInfo() GetFirstUseBoot() done");
            _Log.WriteLog(LogLevel.Debug, "GetAssetInfo() End");
        }

        /// <summary>
        /// Compare two assets
        /// </summary>
        /// <param name="_oldAsset">An old asset</param>
        public bool IsAssetChanged(AssetInfo _oldAsset)
        {
            return false;
        }

        #region private & public variables

        private List<Hotfix> _ls_Hotfix;
        private List<Software> _ls_Software;
        private List<Diagnostic> _ls_Diagnostic;
        private List<SWDeployment> _ls_Deployment;
        private SysConfiguration _SysConf;
        private Hardware _Hardware;
        private DateTime _FUBDate;

        public List<Hotfix> Hotfixs
        {
            get
            {
                return _ls_Hotfix;
            }
        }
        public List<Software> Softwares
        {
            get
            {
                return _ls_Software;
            }
        }
        public List<Diagnostic> Diagnostics
        {
            get
            {
                return _ls_Diagnostic;
            }
        }
        public List<SWDeployment> SWDeployment
        {
            get
            {
                return _ls_Deployment;
            }
        }
        public SysConfiguration SysConfiguration
        {
            get
            {
                return _SysConf;
            }
        }
        public Hardware Hardware
        {
            get
            {
                return _Hardware;
            }
        }
        /// <summary>
        /// Reads as default(DateTime) until GetAssetInfo has run and found a first-use boot date.
        /// </summary>
        public DateTime FUB
        {
            get
            {
                return _FUBDate;
            }
        }
        #endregion
    };



    public class SoftwareNameDate
    {
        public SoftwareNameDate()
        {
            this.Name = String.Empty;
            this.DateTime = String.Empty;
        }
        public String Name { get; set; }
        /// <summary>
        /// Holds the date as text, not as a System.DateTime, and starts as an empty string.
        /// </summary>
        public String DateTime { get; set; } 
    };
}
