/*
 * Gathers the command texts shared by the console and the agent in one static class of const
 * strings; C# copies a const value into every assembly that uses it when that assembly is built,
 * so a changed value only reaches the console and the agent after both are rebuilt.
 */
namespace CAComm
{
    /// <summary>
    /// The commands the console sends to an agent over WCF, each the first (encrypted) text of the call.
    /// An agent answers a check command by echoing it.
    /// </summary>
    public static class WcfCmd
    {
        /// <summary>
        /// The string, not the member name, is what travels in the call, so a member may be renamed
        /// while its value must stay exactly as it is, spelling and case included, for both sides
        /// to match it.
        /// </summary>
        public const string _CMD_PING = "PING";
        public const string _CMD_CheckCertificate = "CheckCertificate";
        public const string _CMD_DiagnosisWCF = "DiagnosisWCF";
        public const string _CMD_CheckAuthenticationKey = "CheckAuthenticationKey";
        public const string _CMD_SetAuthenticationKey = "SetAuthenticationKey";
        public const string _CMD_SetAuthenticationKeyWitoutApprove = "SetAuthenticationKeyWitoutApprove";
        public const string _CMD_ChangeAuthenticationKey = "ChangeAuthenticationKey";
        public const string _CMD_CheckPairingResult = "CheckPairingResult";
        public const string _CMD_CancelPairing = "CancelPairing";
        public const string _CMD_UpdateConsoleComputerName = "UpdateConsoleComputerName";
        public const string _CMD_SetEmailSetting = "SetEmailSetting";
        public const string _CMD_ChangeEmailSetting = "ChangeEmailSetting";
        public const string _CMD_CheckAsset = "CheckAsset";
        public const string _CMD_GetAsset = "GetAsset";
        public const string _CMD_SaveAsset = "SaveAsset";
        public const string _CMD_SetAssetTag = "SetAssetTag";
        public const string _CMD_RenameClient = "RenameClient";
        public const string _CMD_DeleteClient = "DeleteClient";
        public const string _CMD_SetLicenseKey = "SetLicenseKey";
        public const string _CMD_Sleep = "Sleep";
        public const string _CMD_Hibernate = "Hibernate";
        public const string _CMD_Restart = "Restart";
        public const string _CMD_PowerOff = "PowerOff";
        public const string _CMD_HDD_Long_Diag = "HDD_Long_Diag";
        public const string _CMD_HDD_Short_Diag = "HDD_Short_Diag";
        public const string _CMD_Mem_Diag = "Mem_Diag";
        public const string _CMD_CollectCurrentPolicy = "CollectCurrentPolicy";
        public const string _CMD_RollBackPolicy = "RollBackPolicy";
        public const string _CMD_ApplyWallpaper = "ApplyWallpaper";
        public const string _CMD_TrySoftwareDeployment = "TrySoftwareDeployment";

        /// <summary>Sends a file: followed by the file's type (_CMD_SetFileType_*) and name; FSend then carries the file.</summary>
        public const string _CMD_SetFile = "SetFile";
        /// <summary>
        /// These type texts go right after _CMD_SetFile in the same call and follow the same rule:
        /// keep each value unchanged and distinct from the others, since the type travels as this
        /// text.
        /// </summary>
        public const string _CMD_SetFileType_DeploySystemPolicy = "DeploySystemPolicy";
        public const string _CMD_SetFileType_PolictRelatedFile = "PolictRelatedFile";
        public const string _CMD_SetFileType_SendTaskApplyWallpaper = "SendTaskApplyWallpaper";
        public const string _CMD_SetFileType_SoftwarePackage = "SoftwarePackage";
    }
}
