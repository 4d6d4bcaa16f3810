using System;

namespace CommLib
{
    /// <summary>
    /// Constants and paths shared by the console, its service and the agent.
    /// </summary>
    public static partial class CommDef
    {
        #region Paths

        /// <summary>The console's data folder (databases, XML files, logs).</summary>
        public static string DBPath()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\OEM\\Office Manager Console\\Log";
        }

        /// <summary>Where a data migration package is unpacked.</summary>
        public static string MigTmpPath()
        {
            return DBPath() + "\\MigTmp";
        }

        /// <summary>Where software deployment packages are built.</summary>
        public static string SoftwareTempPath()
        {
            return DBPath() + "\\SoftwareTemp";
        }

        /// <summary>Where the deploy scripts of software packages are kept.</summary>
        public static string SoftwareSourcePath()
        {
            return DBPath() + "\\SoftwareSource";
        }

        /// <summary>The agent's data folder.</summary>
        public static string DBPath_Agnet()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\OEM\\Office Manager Agent\\Log";
        }

        #endregion

        #region Registry

        public const string _RegPath = "SOFTWARE\\OEM\\Office Manager Console";
        public const string _RegPath_Log = _RegPath;
        public const string _RegKey_Log = "Log";
        public const string _RegKey_ConSvcReadyState = "ConSvcReadyState";
        public const string _RegKey_LockProgram_Idle = "LockProgram_Idle";
        public const string _RegKey_LockProgram_Resume = "LockProgram_Resume";
        public const string _RegKey_LockProgram_Timeout = "LockProgram_Timeout";
        public const string _RegKey_Notification_OfflineTimeout = "Notification_OfflineTimeout";
        public const string _RegKey_Notification_FirstBootOverdue = "Notification_FirstBootOverdue";
        public const string _RegKey_Notification_SWLicenseOverdue = "Notification_SWLicenseOverdue";

        #endregion

        #region Migration

        /// <summary>The console's data files (in DBPath) that a migration package carries.</summary>
        public static readonly string[] MigFiles = new string[] { "General.db", "SysPolicyProfile.xml", "TaskScheduler.xml" };

        /// <summary>Marks a file as a migration package (its first 16 bytes).</summary>
        public static readonly Guid MigGUID = new Guid("{5B0E3B3E-8A4C-4F7B-9C1E-2D6A0F4E7C21}");

        /// <summary>Format version of the migration packages this console writes.</summary>
        public const int CurrentMigrationVersion = 1;

        #endregion

        #region Product names

        public const string _PureProductName_Alririo = "Alririo Office Manager";
        public const string _PureProductName_Gateway = "Gateway Office Manager";
        public const string _PureProductName_Founder = "Founder Office Manager";

        #endregion

        /// <summary>The program the OS task scheduler starts for a console task (020 TskDlvr).</summary>
        public const string TriggerExeName = "TskDlvr.exe";

        /// <summary>Name prefix of the profile file written for one agent's policy deployment.</summary>
        public const string TmpDeployProfile = "TmpDeployProfile";

        /// <summary>Password of software deployment packages.</summary>
        public const string _SoftwareDeploymentZipPassword = "OMC#SWDeploy@Pkg";

        /// <summary>Sent as the BIOS password when the BIOS has none.</summary>
        public const string EmptyBIOSPasswordGUID = "{2E1D5C8B-7A3F-4B6E-9D0C-8F4A1B2C3D4E}";

        /// <summary>Group name that stands for the ungrouped clients in a task's target.</summary>
        public const string Group_UngroupedClient = "UngroupedClient";

        /// <summary>Publisher filter that means every publisher.</summary>
        public const string Asset_Publisher_All = "All";

        /// <summary>Type text of a mobile broadband network adapter in the asset data.</summary>
        public const string MobileBroanbandString = "Mobile Broadband";

        /// <summary>Name of the event that cancels the pairing of an agent.</summary>
        public static string GetCancelPairingEventString(string strUUID)
        {
            return "CancelPairingEvent_" + strUUID;
        }

        /// <summary>Previous-policy value of an agent whose policy may not be rolled back.</summary>
        public const string ForbiddenRollbackGUID = "{00000000-0000-0000-0000-000000000001}";
    }
}
