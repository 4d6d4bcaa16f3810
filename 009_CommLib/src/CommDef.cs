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

        #endregion

        /// <summary>Previous-policy value of an agent whose policy may not be rolled back.</summary>
        public const string ForbiddenRollbackGUID = "{00000000-0000-0000-0000-000000000001}";
    }
}
