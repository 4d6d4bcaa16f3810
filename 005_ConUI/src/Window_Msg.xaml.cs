/*
 * Shows one modal message box whose text, buttons and icon are chosen from a message code, a
 * message type and an optional list of values. The constructor loads localized strings through
 * GetMUIText, picks an icon from the type, and then walks one long chain of message-code branches
 * that fills textBlock_Msg and labels or hides button_OK and button_Cancel. Progress codes keep
 * the window open and poll once per second on the UI thread, and then show a result or close
 * themselves. What they poll is either static result fields written by ImportThread or
 * ExportThread, or completion flags on ClientMgrControl and bExportLogDone. Window_Closing sets
 * _IsUIClosing, which every polling and animation timer checks before restarting, and
 * button_OK_Click is the path that hands a true DialogResult to the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Imaging;
using CommLib;
using MigMgr;
using ConRemotObj;
using System.Threading;
using System.Windows.Threading;
namespace ConUI
{
    public partial class Window_Msg : Window    {

        /// <summary>
        /// Frame number of the loading animation, shared by every Window_Msg because it is static.
        /// It starts at 0, which the animation tick treats as no frame yet, then runs from 1 to 24
        /// and wraps back to 1. A second progress window therefore continues from whatever frame
        /// the previous one reached instead of restarting at frame 1.
        /// </summary>
        public static int iImageCounter = 0;
        /// <summary>
        /// Result of the last import, written by ImportThread on a worker thread and read by the
        /// import polling timer on the UI thread. The Import branch sets it back to Importing
        /// before starting the worker. Any value other than the five result codes the timer checks,
        /// Importing included, makes the timer poll again. Window_Closing also reads it to decide
        /// the dialog result.
        /// </summary>
        private static MigErrCode eRetImport = MigErrCode.Importing;

        /// <summary>
        /// Outcome of MigMgr.Export, meaningful only once bRetExportDone is true; the Export branch
        /// clears both flags before starting ExportThread.
        /// </summary>
        private static bool bRetExport = false;
        /// <summary>
        /// Completion signal for the export worker. ExportThread sets it only after storing
        /// bRetExport, so when the polling timer sees true, the outcome is already in place.
        /// </summary>
        private static bool bRetExportDone = false;
        /// <summary>
        /// Completion flag for the ExportLog_Progress message, set to true by code outside this
        /// class. The polling tick that sees true resets it to false before closing, so the next
        /// log-export progress window waits again instead of closing on its first check.
        /// </summary>
        public static bool bExportLogDone = false;
        /// <summary>
        /// Path handed to MigMgr for import or export, copied from advInfo[0]. It is static so the
        /// parameterless worker methods can read it, and opening another import or export window
        /// overwrites it.
        /// </summary>
        private static string _DataPath = string.Empty;

        /// <summary>
        /// Replaces the English defaults in the MUI_ fields with strings looked up by key through
        /// CommLib.MUISetting.GetMUIString; the constructor calls it right after
        /// InitializeComponent and before any field is read. Strings that take a value have each 0
        /// (and 1) character turned into the token 0+-()[] (or 1+-()[]), which the constructor
        /// later replaces with an entry of advInfo. Example: a looked-up text Delete group "0"?
        /// becomes Delete group "0+-()[]"?, and with advInfo[0] = Sales it finally reads Delete
        /// group "Sales"?.
        /// </summary>
        public void GetMUIText()
        {
            // Keys without placeholders are stored exactly as returned, each lookup replacing the
            // field initializer's English text.
            MUI_GroupNameIsExisted = CommLib.MUISetting.GetMUIString("t_DuplicateName");
            // Every 0 character in the looked-up text is converted, not just the placeholder, so a
            // localized string that used 0 as an ordinary digit would also carry the token there.
            // Because the token is long and made of punctuation, a value such as a name ending in
            // 10 is inserted intact and is not matched by a later token replacement.
            MUI_DeleteGroupConfirm = CommLib.MUISetting.GetMUIString("t_QDeleteGroup").Replace("0", "0+-()[]");
            // Two placeholders are converted in order, 0 first and then 1. The first pass adds no
            // 1 characters, so the second pass only hits the original 1. Example: "0" is added to
            // 1. becomes "0+-()[]" is added to 1+-()[].
            MUI_AddToGroupSuccessful = CommLib.MUISetting.GetMUIString("t_AddedFrom").Replace("0", "0+-()[]").Replace("1", "1+-()[]");
            MUI_AddToGroupSuccessful_NoGroup = CommLib.MUISetting.GetMUIString("t_Added").Replace("0", "0+-()[]");
            MUI_AddToGroupFail = CommLib.MUISetting.GetMUIString("t_Msg_Cannot_Add_Client");
            MUI_AddToGroupSuccessful_Multi = CommLib.MUISetting.GetMUIString("t_AddedTo").Replace("0", "0+-()[]");
            MUI_RenameGroupConfirm = CommLib.MUISetting.GetMUIString("t_RenameFrom").Replace("0", "0+-()[]").Replace("1", "1+-()[]");
            MUI_DeleteProfileConfirm = CommLib.MUISetting.GetMUIString("t_DeletePofile").Replace("0", "0+-()[]");
            MUI_DeleteSoftwareConfirm = CommLib.MUISetting.GetMUIString("t_DeleteSoftware").Replace("0", "0+-()[]");
            MUI_DeleteAgentConfirm = CommLib.MUISetting.GetMUIString("t_DeleteClient").Replace("0", "0+-()[]");
            MUI_PasswordIncorrect = CommLib.MUISetting.GetMUIString("t_W_IncorrectPSD");
            MUI_PairingFailed = CommLib.MUISetting.GetMUIString("t_W_ParingFail").Replace("0", "0+-()[]");
            MUI_PasswordWarning = CommLib.MUISetting.GetMUIString("t_W_MinChar");
            MUI_PasswordMismatch = CommLib.MUISetting.GetMUIString("t_W_PSDMismatch");
            MUI_PasswordEmpty = CommLib.MUISetting.GetMUIString("t_W_SetPSD");
            MUI_EmailPasswordEmpty = CommLib.MUISetting.GetMUIString("t_W_EnterPSD");
            MUI_EmailAddress = CommLib.MUISetting.GetMUIString("t_EnterEmail");
            MUI_SMTPServer = CommLib.MUISetting.GetMUIString("t_W_EnterSMTPServer");
            MUI_SMTPPort = CommLib.MUISetting.GetMUIString("t_W_EnterPort");
            MUI_PasswordInvalid = CommLib.MUISetting.GetMUIString("t_W_InvaidChar");
            MUI_PolicyNameEmpty = CommLib.MUISetting.GetMUIString("t_W_InvalidPolicyName");
            MUI_PolicyNameInvlaid = CommLib.MUISetting.GetMUIString("t_W_InvaidPolicyName");
            MUI_SoftwareNameInvalid = CommLib.MUISetting.GetMUIString("t_W_InvaidSoftwareName");
            MUI_ExportFileOK = CommLib.MUISetting.GetMUIString("t_W_GenerateReport_Success");
            MUI_ExportFileFail = CommLib.MUISetting.GetMUIString("t_W_GenerateReport_Fail");
            MUI_WallPaperEmpty = CommLib.MUISetting.GetMUIString("t_W_NotWallPaper");
            MUI_ScreenSaverEmpty = CommLib.MUISetting.GetMUIString("t_W_NotScreenSaver");
            MUI_ProfileNameExist = CommLib.MUISetting.GetMUIString("t_W_PolicyNameExist");
            MUI_DeleteLicense = CommLib.MUISetting.GetMUIString("t_Msg_Delete_Confirm");
            MUI_InvalidPath = CommLib.MUISetting.GetMUIString("t_W_InvaildPath");
            MUI_ExcelNotInstalled = CommLib.MUISetting.GetMUIString("t_W_CheckExcel");
            MUI_TaskExist = CommLib.MUISetting.GetMUIString("t_W_TaskExist").Replace("0", "0+-()[]");
            MUI_TaskNameInvalid = CommLib.MUISetting.GetMUIString("t_W_InvaidTaskName");            
            MUI_RefreshFailed = CommLib.MUISetting.GetMUIString("t_W_RefreshStatusFail");
            MUI_RefreshOK = CommLib.MUISetting.GetMUIString("t_W_RefreshStatus");
            MUI_RenameFailed = CommLib.MUISetting.GetMUIString("t_W_RenameFail");
            // Two keys are joined with a single space into one message; the same pattern builds
            // the console password, asset tag, Excel-for-task and certificate import texts further
            // down.
            MUI_RenameOK = CommLib.MUISetting.GetMUIString("t_W_Rename") + " " + CommLib.MUISetting.GetMUIString("t_Reboot_Rename");
            MUI_DeleteOK = CommLib.MUISetting.GetMUIString("t_W_ClientDelete");
            MUI_DeleteFailed = CommLib.MUISetting.GetMUIString("t_W_ClientDelete_Fail");
            MUI_GuestAccount = CommLib.MUISetting.GetMUIString("t_Guest_Console");
            MUI_HomePageNull = CommLib.MUISetting.GetMUIString("t_W_EnterHomePage");
            MUI_NotAdmin = CommLib.MUISetting.GetMUIString("t_W_AdminRequired");       
            MUI_TaskConfirm = CommLib.MUISetting.GetMUIString("t_QEnableTsk");
            MUI_ImportingData = CommLib.MUISetting.GetMUIString("t_Ing_Import");
            MUI_ImportSucceeded = CommLib.MUISetting.GetMUIString("t_W_DataImported");
            MUI_ImportFail = CommLib.MUISetting.GetMUIString("t_W_ImportData_Fail");
            MUI_ImportFail_FileNotFound = CommLib.MUISetting.GetMUIString("t_W_FindData_Fail").Replace("0", "0+-()[]");
            MUI_ImportFail_InvalidFormat = CommLib.MUISetting.GetMUIString("t_W_InvaildFormat");
            MUI_ImportFail_NewerVersion = CommLib.MUISetting.GetMUIString("t_W_WrongFormat");
            MUI_ExportingData = CommLib.MUISetting.GetMUIString("t_Ing_Export");
            MUI_ExportSucceeded = CommLib.MUISetting.GetMUIString("t_Msg_Data_Export_Done");
            MUI_ExportFail = CommLib.MUISetting.GetMUIString("t_Msg_Data_Export_Fail");
            MUI_PasswordAgeInvalid = CommLib.MUISetting.GetMUIString("t_Msg_Password_Age_Must_Number");
            MUI_PasswordAgeError = CommLib.MUISetting.GetMUIString("t_Msg_Password_Age_MaxMin");
            MUI_ExcelVersionIsNotMatched = CommLib.MUISetting.GetMUIString("t_Msg_Excel_Not_Support");
            MUI_OK = CommLib.MUISetting.GetMUIString("t_OK");
            MUI_Cancel = CommLib.MUISetting.GetMUIString("t_Cancel");
            MUI_Edit = CommLib.MUISetting.GetMUIString("t_Edit");
            MUI_Yes = CommLib.MUISetting.GetMUIString("t_Yes");
            MUI_No = CommLib.MUISetting.GetMUIString("t_No");
            MUI_Retry = CommLib.MUISetting.GetMUIString("t_W_Retry");
            MUI_Close = CommLib.MUISetting.GetMUIString("t_W_Close");
            MUI_PasswordLengthEmpty = CommLib.MUISetting.GetMUIString("t_Msg_Password_Length_Must");
            MUI_IntelAMTSaved = CommLib.MUISetting.GetMUIString("t_W_IntelAMTSaved");
            MUI_IntelAMTUpdateVersion_OK = CommLib.MUISetting.GetMUIString("t_W_IntelAMTUpdated");
            MUI_IntelAMTUpdateVersion_Fail = CommLib.MUISetting.GetMUIString("t_W_GetIntelAMTVersion_Fail");
            MUI_AssetSaved = CommLib.MUISetting.GetMUIString("t_W_AssetSaved");
            MUI_Refreshing = CommLib.MUISetting.GetMUIString("t_Ing_RefreshStatus");
            MUI_DepolyPolicy_OK = CommLib.MUISetting.GetMUIString("t_PolicyDeployedToClient");
            MUI_DepolyPolicy_Fail = CommLib.MUISetting.GetMUIString("t_PolicyDeployedToClient_Failed");
            MUI_RollbackPolicy_OK = CommLib.MUISetting.GetMUIString("t_PolicyRolledBack");
            MUI_RollbackPolicy_Fail = CommLib.MUISetting.GetMUIString("t_PolicyRolledBack_Failed");
            MUI_Client_GroupRefreshDone = CommLib.MUISetting.GetMUIString("t_ClientRefreshed");
            MUI_GroupRefreshing = CommLib.MUISetting.GetMUIString("t_Ing_RefreshGroupClient");
            MUI_CannotEmpty = CommLib.MUISetting.GetMUIString("t_Msg_Cannot_Be_Empty");
            MUI_MailRecoveryKey_Fail = CommLib.MUISetting.GetMUIString("t_SendPSDRecoveryKey_Failed");
            MUI_MailRecoveryKey_Fail_NoeMailSetting = CommLib.MUISetting.GetMUIString("t_Msg_Cannot_Send_PwdRecoveryKey_No_Email");
            MUI_MailRecoveryKey_OK = CommLib.MUISetting.GetMUIString("t_PSDRecoveryKeySent");
            MUI_RecoveryKey_Incorrect = CommLib.MUISetting.GetMUIString("t_WrongPSDRecoveryKey");
            MUI_ShowPassword = CommLib.MUISetting.GetMUIString("t_PasswordValue");
            MUI_DepolyPolicy_Group_Done = CommLib.MUISetting.GetMUIString("t_PolicyDeployedToGroup");
            MUI_RollbackPolicy_Group_Done = CommLib.MUISetting.GetMUIString("t_PolicyRolledBack_Group");     
            MUI_ConSvc_NotReady = CommLib.MUISetting.GetMUIString("t_Msg_Console_Service_Initializing");        
            MUI_ConsolePasswordInvalid = CommLib.MUISetting.GetMUIString("t_Msg_Invalid_Password") + " " + CommLib.MUISetting.GetMUIString("t_Console_Password_Format");        
            MUI_DeleteAgentConfirm_Multi = CommLib.MUISetting.GetMUIString("t_Msg_Delete_Clients_Confirm");
            MUI_DeleteFail = CommLib.MUISetting.GetMUIString("t_Delete_Fail");            
            // MUI_RefreshFailed was already loaded from t_W_RefreshStatusFail above. This later
            // assignment replaces that value, so the refresh failure text comes from
            // t_Msg_Cannot_Refresh_Status, and the constructor fills it by replacing the bare
            // character 0 rather than a token.
            MUI_RefreshFailed = CommLib.MUISetting.GetMUIString("t_Msg_Cannot_Refresh_Status");            
            MUI_ChangeAssetTag_OK = CommLib.MUISetting.GetMUIString("t_Msg_AssetTag_Changed") + " " + CommLib.MUISetting.GetMUIString("t_Msg_AssetTag_Activated_After_Reboot");            
            MUI_ChangeAssetTag_Fail = CommLib.MUISetting.GetMUIString("t_Msg_Cannot_Change_AssetTag");         
            MUI_ExcelNotInstalled_Task = CommLib.MUISetting.GetMUIString("t_Msg_Excel_Not_Installed") + " " + CommLib.MUISetting.GetMUIString("t_Msg_Save_Task_Confirm");
            MUI_DeployingPolicy = CommLib.MUISetting.GetMUIString("t_DeployPolicyToClient");
            MUI_RollingBackPolicy = CommLib.MUISetting.GetMUIString("t_RollingBackPolicy");            
            MUI_DeployPolicyNow = CommLib.MUISetting.GetMUIString("t_Msg_Apply_Policy_Confirm");           
            MUI_PairConfirm = CommLib.MUISetting.GetMUIString("t_Msg_Add_Client_Confirm");            
            MUI_PairRequestSent = CommLib.MUISetting.GetMUIString("t_Msg_Pair_Request_Send");
            MUI_ApplyPolicyOffline = CommLib.MUISetting.GetMUIString("t_Msg_Policy_For_Offline_Client");
            MUI_RollbackOffline = CommLib.MUISetting.GetMUIString("t_Msg_Rollback_For_Offline_Client");            
            MUI_SetupMailConfirm = CommLib.MUISetting.GetMUIString("t_Msg_No_Email_Fonfigured");
            MUI_SetupNow = CommLib.MUISetting.GetMUIString("t_Sent_Up_Now");
            MUI_SetupLater = CommLib.MUISetting.GetMUIString("t_Sent_Up_Later");           
            // Three separate keys are joined with single spaces into one certificate-import
            // message.
            MUI_ImportCertOK = CommLib.MUISetting.GetMUIString("t_Msg_Certificate_Imported") + " " + CommLib.MUISetting.GetMUIString("t_Msg_Activate_Certificate_Reboot") + " " +CommLib.MUISetting.GetMUIString("t_Msg_Certificate_Import_On_Client");           
            MUI_ImportCertFail = CommLib.MUISetting.GetMUIString("t_Msg_Cannot_Import_Certificate");
            MUI_GenerateCertOK = CommLib.MUISetting.GetMUIString("t_Msg_Certificate_Generated");
            MUI_GenerateCertFail = CommLib.MUISetting.GetMUIString("t_Msg_Cannot_Generate_Certificate");
            MUI_AskToImportNow = CommLib.MUISetting.GetMUIString("t_Msg_Import_Certificate_As_Custom");            
            MUI_ExportLog_OK = CommLib.MUISetting.GetMUIString("t_Msg_Log_Exported");
            MUI_ExportLog_Fail = CommLib.MUISetting.GetMUIString("t_Msg_Cannot_Export_Log");
            MUI_ExportLog_ExcelNotInstalled = CommLib.MUISetting.GetMUIString("t_Excel_Not_Installed_Log");
            MUI_LogSizeReachThreshold = CommLib.MUISetting.GetMUIString("t_Msg_Log_Size_Over");
            MUI_TakeAWhile = CommLib.MUISetting.GetMUIString("t_Msg_Exporting_Data_Waiting");          
            MUI_InvlaidAssetTag = CommLib.MUISetting.GetMUIString("t_W_InvaidAssetTag");
            MUI_InvlaidComputerName = CommLib.MUISetting.GetMUIString("t_W_InvaidComputerName");          
            // Converted to the token form because the OverManaged_PC_MAX branch fills it from
            // advInfo[0]; the English default already contains the token.
            MUI_OverManaged_PC_MAX = CommLib.MUISetting.GetMUIString("t_W_OverManaged_PC_MAX").Replace("0", "0+-()[]");

            // These package-related keys use the MUI_SWD_ prefix instead of t_, and none of them
            // carries a placeholder, so they are stored as returned.
            MUI_SoftwareSupportOSFail = CommLib.MUISetting.GetMUIString("MUI_SWD_PlsSelOS");
            MUI_SoftwareSupportPlatformFail = CommLib.MUISetting.GetMUIString("MUI_SWD_PlsSelPlatform");
            MUI_SoftwareModelEmpty = CommLib.MUISetting.GetMUIString("MUI_SWD_PlsSelModel");
            MUI_SoftwareNameEmpty = CommLib.MUISetting.GetMUIString("MUI_SWD_PakcageNameEmpty");
            // MUI_SoftwareNameInvalid is assigned a second time here from MUI_SWD_InvalidChar, and
            // this later value is the one the constructor shows.
            MUI_SoftwareNameInvalid = CommLib.MUISetting.GetMUIString("MUI_SWD_InvalidChar");
            MUI_SoftwareNameExist = CommLib.MUISetting.GetMUIString("MUI_SWD_PackageAlreadyExist");
            MUI_SoftwareFilePathFail = CommLib.MUISetting.GetMUIString("MUI_SWD_NoSelect");
            MUI_SWD_BIOSZipFormat = CommLib.MUISetting.GetMUIString("MUI_SWD_BIOSZipFormat");
            MUI_SWD_Deploying = CommLib.MUISetting.GetMUIString("MUI_SWD_Deploying");
            MUI_DepolySoftware_OK = CommLib.MUISetting.GetMUIString("MUI_SWD_SWPackageDeployToClient");
            MUI_DeploySoftwareNow = CommLib.MUISetting.GetMUIString("MUI_SWD_ShureDeployNow");
           
        }
        /// <summary>
        /// Has no English default, so it is null until GetMUIText assigns it; the
        /// Client_DepolyingSoftware branch depends on that call having run first.
        /// </summary>
        private string MUI_SWD_Deploying;
        /// <summary>
        /// English fallback texts. GetMUIText overwrites each field it assigns, so these literals
        /// are what the user sees only for fields that method leaves alone. Defaults that take a
        /// value already contain the 0+-()[] or 1+-()[] tokens, matching the converted localized
        /// strings.
        /// </summary>
        private string MUI_GroupNameIsExisted = "Another group already has this name.";
        private string MUI_DeleteGroupConfirm = "Do you want to delete the group \"0+-()[]\"?";
        private string MUI_AddToGroupSuccessful = "\"0+-()[]\" is successfully added to 1+-()[].";
        private string MUI_AddToGroupSuccessful_NoGroup = "\"0+-()[]\" is successfully added.";
        private string MUI_AddToGroupFail = "Cannot add \"0+-()[]\" to 1+-()[].";
        private string MUI_AddToGroupSuccessful_Multi = "Clients are added to 0+-()[] successfully.";
        private string MUI_RenameGroupConfirm = "Do you want to rename \"0+-()[]\" to \"1+-()[]\"?";        
        private string MUI_DeleteProfileConfirm = "Do you want to delete \"0+-()[]\"?";
        private string MUI_DeleteSoftwareConfirm = "Do you want to delete \"0+-()[]\"?";
        private string MUI_DeleteAgentConfirm = "Do you want to delete the client \"0+-()[]\"?";
        private string MUI_DeleteAgentConfirm_Multi = "Do you want to delete the selected clients?";
        private string MUI_PasswordIncorrect = "Password is incorrect.";
        private string MUI_PairingFailed = "Cannot pair with client \"0+-()[]\".";
        private string MUI_PasswordWarning = "At least 8 characters is required.";
        private string MUI_PasswordMismatch = "Password and Confirm Password are mismatching.";
        private string MUI_PasswordEmpty = "Please setup the password to continue the process.";
        private string MUI_EmailPasswordEmpty = "Please enter the password.";
        private string MUI_EmailAddress = "Please enter the email address.";
        private string MUI_SMTPServer = "Please enter the SMTP server address.";
        private string MUI_SMTPPort = "Please enter the port.";
        private string MUI_PasswordInvalid = "Invalided characters. Characters Allowed: A-Z a-z 0-9 -=[].,;/\"";        
        private string MUI_PolicyNameEmpty = "The Policy name cannot be empty.";
        private string MUI_SoftwareNameEmpty = "The package name cannot be empty.";
        private string MUI_SoftwareNameInvalid = "Invalid package name.";
        private string MUI_SoftwareNameExist = "The package name is already existed.";
        private string MUI_SoftwareFilePathFail = "Please browse a legal file path.";
        private string MUI_SWD_BIOSZipFormat = "The BIOS zip file format does not meet the Alririo Office Manager rules. Please refer to the Help file.";
        private string MUI_SoftwareModelEmpty = "The Model name cannot be empty.";
        private string MUI_SoftwareSupportPlatformFail = "Please select platform supporting type.";
        private string MUI_SoftwareSupportOSFail = "Please select OS supporting type.";
        private string MUI_PolicyNameInvlaid = "Invalid policy name.";
        private string MUI_ExportFileOK = "Report generated successfully .";
        private string MUI_ExportFileFail = "Fail to generate the report.";
        private string MUI_WallPaperEmpty = "No wallpaper selected.";
        private string MUI_ScreenSaverEmpty = "No screen saver selected.";
        private string MUI_ProfileNameExist = "The policy name is already existed.";
        /// <summary>
        /// Uses a %d marker instead of a token. GetMUIText does not convert it, so the localized
        /// text must also contain %d for the DeleteLicense branch to insert its value.
        /// </summary>
        private string MUI_DeleteLicense = "Do you want to Delete %d";
        private string MUI_InvalidPath = "Invaild file path";
        private string MUI_ExcelNotInstalled = "Cannot generate report, please check if Microsoft Excel is installed.";
        private string MUI_TaskExist = "The task \"0+-()[]\" is already existed.";
        private string MUI_TaskNameInvalid = "The task \"0+-()[]\" is already existed.";        
        /// <summary>
        /// The placeholder here is a bare 0, filled by replacing every 0 character, unlike the
        /// token-based strings above.
        /// </summary>
        private string MUI_RefreshFailed = "Cannot refresh status of 0.";
        private string MUI_RefreshOK = "Client status refreshed.";
        private string MUI_RenameFailed = "Cannot rename this client.";
        private string MUI_RenameOK = "This client is successfully renamed. New computer name will be activated after restarting this client.";
        private string MUI_DeleteOK = "This client is successfully deleted.";
        private string MUI_DeleteFailed = "Cannot delete this client.";      
        private string MUI_GuestAccount = "Guest account cannot run the 0+-()[].";
        private string MUI_HomePageNull = "Please enter the home page.";
        private string MUI_NotAdmin = "Only administrator can run the 0+-()[].";        
        private string MUI_TaskConfirm = "Would you like to enable task now?";
        private string MUI_ImportingData = "Importing data.";
        private string MUI_ImportSucceeded = "Data was successfully imported.";
        private string MUI_ImportFail = "Cannot import data.";
        private string MUI_ImportFail_FileNotFound = "Cannot find data file at 0+-()[].";
        private string MUI_ImportFail_InvalidFormat = "Cannot import data in invalid format.";
        private string MUI_ImportFail_NewerVersion = "Cannot import data in newer format.";
        private string MUI_ExportingData = "Exporting data.";
        private string MUI_ExportSucceeded = "Data was successfully exported.";
        private string MUI_ExportFail = "Cannot export data.";
        private string MUI_PasswordAgeInvalid = "The maxinum/minimum password age should be integer.";
        private string MUI_PasswordAgeError = "The maxinum password age should larger than the minimum password age.";   
        private string MUI_ExcelVersionIsNotMatched = "Current Excel version installed in your computer is not supported.";
        private string MUI_OK = "OK";
        private string MUI_Cancel = "Cancel";
        private string MUI_Edit = "Edit";
        private string MUI_Yes = "Yes";
        private string MUI_No = "No";
        private string MUI_Retry = "Retry";
        private string MUI_Close = "Close";
        private string MUI_PasswordLengthEmpty = "Password length can not be empty.";
        private string MUI_IntelAMTSaved = "Intel AMT username and password are saved.";
        private string MUI_IntelAMTUpdateVersion_OK = "Intel AMT version is updated.";
        private string MUI_IntelAMTUpdateVersion_Fail = "Cannot update Intel AMT version.";
        private string MUI_AssetSaved = "Asset changes are saved.";       
        private string MUI_Refreshing = "Refreshing status of selected client.";        
        private string MUI_DepolyPolicy_OK = "Policy is deployed to client(s)";
        private string MUI_DepolyPolicy_Fail = "Cannot deploy policy to selected client.";
        private string MUI_DepolySoftware_OK = "Software is deployed to client(s)";
        private string MUI_DepolySoftware_Fail = "Cannot deploy software to selected client.";
        private string MUI_RollbackPolicy_OK = "Policy is rolled back";
        private string MUI_RollbackPolicy_Fail = "Cannot roll back policy.";
        private string MUI_Client_GroupRefreshDone = "Clients in this group is refreshed.";        
        private string MUI_GroupRefreshing = "Refreshing status of clients in this group.";        
        private string MUI_CannotEmpty = "%d cannot be empty.";
        private string MUI_MailRecoveryKey_Fail_NoeMailSetting = "Cannot send the password recovery key because no email address is configured. Please first set up an email address from the Settings page.";
        private string MUI_MailRecoveryKey_Fail = "Cannot send password recovery key";
        private string MUI_MailRecoveryKey_OK = "Password recovery key was sent";
        private string MUI_RecoveryKey_Incorrect = "Incorrect password recovery key";
        /// <summary>
        /// Filled by replacing every 0 character with the password; String.Replace does not rescan
        /// inserted text, so a password such as a0b is shown as typed.
        /// </summary>
        private string MUI_ShowPassword = "Your password is \"0\"";
        private string MUI_DepolyPolicy_Group_Done = "Policy is deployed to this group";
        private string MUI_DepolySoftware_Group_Done = "Software is deployed to this group";
        private string MUI_RollbackPolicy_Group_Done = "Client(s) in this group is rolled back";        
        private string MUI_ConSvc_NotReady = "Office Manager Service is still initializing, please try again later.";
        private string MUI_ConsolePasswordInvalid = "Invalid password. Password must have at least one digit, one upper case character (A-Z) and one lower case character (a-z).";
        private string MUI_DeleteFail = "\"0\" cannot be deleted.";        
        private string MUI_ChangeAssetTag_OK = "Asset tag is changed. New asset tag will be activated after restarting this client.";
        private string MUI_ChangeAssetTag_Fail = "Cannot change asset tag.";        
        private string MUI_ExcelNotInstalled_Task = "Cannot generate report because Microsoft Office Excel is not installed. Are you sure you want to save this task?";        
        private string MUI_DeployingPolicy = "Deploying policy to client(s).";
        private string MUI_RollingBackPolicy = "Rolling back policy.";        
        private string MUI_DeployPolicyNow = "This policy is saved. Do you want to deploy this policy now?";
        private string MUI_DeploySoftwareNow = "This software is saved. Do you want to deploy this software now?";
        private string MUI_PairConfirm = "Are you sure you want to add the selected client(s)?";
        private string MUI_PairRequestSent = "Pairing request has been sent to selected client(s).";
        private string MUI_ApplyPolicyOffline = "For offline client(s), policy will be deployed as client(s) is online.";
        private string MUI_ApplySoftwareOffline = "For offline client(s), software will be deployed as client(s) is online.";
        private string MUI_RollbackOffline = "For offline client(s), policy will be rolled back as client(s) is online.";
        private string MUI_SetupMailConfirm = "The email address is not configured. You can set up the email address on console/settings/administration settings later.";
        private string MUI_SetupNow = "Setup now";
        private string MUI_SetupLater = "Setup later";
        private string MUI_ImportCertOK = "Certificate is imported.";
        private string MUI_ImportCertFail = "Cannot import certificate file.";
        private string MUI_GenerateCertOK = "Certificate is generated.";
        private string MUI_GenerateCertFail = "Cannot generate certificate.";
        private string MUI_AskToImportNow = "Do you want to use this certificate as your custom certificate?";
        private string MUI_InvlaidAssetTag = "InvlaidAssetTag";
        private string MUI_InvlaidComputerName = "MUI_InvlaidComputerName";        
        private string MUI_ExportLog_OK = "Log was exported.";
        private string MUI_ExportLog_Fail = "Cannot export log.";
        private string MUI_ExportLog_ExcelNotInstalled = "Cannot export log because Microsoft Office Excel is not installed.";
        /// <summary>
        /// The 0 here is replaced with 100 by the LogSizeReachThreshold branch, giving Log data is
        /// more than 100 MB.
        /// </summary>
        private string MUI_LogSizeReachThreshold = "Log data is more than 0 MB, please export and backup log data from the Log page.";        
        private string MUI_TakeAWhile = "This function may take a while to export data.";        
        private string MUI_OverManaged_PC_MAX = "For the best performance, no more than 0 clients should be managed at one time. If you add more clients, you may encounter degraded performance. Add client(s)?";
        
        
        
        /// <summary>
        /// Drives the loading-frame animation. It is started only for the Processing type, but
        /// every progress branch calls Stop on it when its work finishes. That stop keeps a later
        /// tick from replacing the success or error icon with a loading frame.
        /// </summary>
        DispatcherTimer _timerAnimation = new DispatcherTimer();

        /// <summary>
        /// Set to true only in Window_Closing. Each self-rescheduling timer checks it before
        /// calling Start again, so once the window starts closing every timer fires at most once
        /// more and then stays stopped.
        /// </summary>
        public bool _IsUIClosing;
        /// <summary>
        /// Message code kept for Window_Closing, which handles the Import code differently from all
        /// others.
        /// </summary>
        private MsgDef.MsgEnum _msg;
        private MsgDef.MsgType _type;
        /// <summary>
        /// Builds the whole dialog before it is shown: msg selects the text, button labels and any
        /// polling behavior, type selects the icon, and advInfo supplies the values put into the
        /// text. advInfo must not be null for branches that read Count or index it. It must hold as
        /// many entries as the branch indexes, otherwise List indexing throws
        /// ArgumentOutOfRangeException; branches that never touch advInfo accept any list.
        /// </summary>
        public Window_Msg(MsgDef.MsgEnum msg, MsgDef.MsgType type, List<string> advInfo)
        {
            // Must run first, because it creates textBlock_Msg, Image_Icon and the two buttons
            // that every later step writes to.
            InitializeComponent();
            // Loads localized text into the MUI_ fields; every branch below reads those fields, so
            // this call has to come before them.
            this.GetMUIText();
            this.Title = Window1._Caption;
            // A new window starts as not closing, so the timers created below are allowed to
            // reschedule themselves.
            _IsUIClosing = false;
            _msg = msg;
            _type = type;

            // icon
            BrandSetting eBrand = CommFunc.CheckBrand(true);
            // Product name for the current brand, later put into the guest, admin,
            // service-not-ready and another-user messages by replacing their 0 character. Gateway
            // and Founder each get their own name, and any other brand result falls back to the
            // Alririo name.
            String sProductName = String.Empty;
            if (BrandSetting.eGateway == eBrand)
            {
                sProductName = CommDef._PureProductName_Gateway;
            }
            else if (BrandSetting.eFounder == eBrand)
            {
                sProductName = CommDef._PureProductName_Founder;
            }
            else
            {
                sProductName = CommDef._PureProductName_Alririo;
            }
            // Icon by message type: Error and Warning share info_icon_1.png, Information uses
            // info_icon_2.png, Success uses info_icon_3.png, and Processing starts on the first
            // loading frame and then animates. No icon is set here for any other type.
            if (MsgDef.MsgType.Error == type)
            {
                // Window1._IamgePath plus the file name must form an absolute URI, since
                // UriKind.Absolute makes the Uri constructor throw on a relative one. BitmapImage
                // needs UriSource set between BeginInit and EndInit, and the same three-step
                // pattern repeats for every icon in this class.
                var uriSource = new Uri(@Window1._IamgePath + "info_icon_1.png", UriKind.Absolute);
                BitmapImage Error_Icon = new BitmapImage();
                Error_Icon.BeginInit();
                Error_Icon.UriSource = uriSource;
                Error_Icon.EndInit();
                Image_Icon.Source = Error_Icon;
            }
            else if (MsgDef.MsgType.Information == type)
            {
                var uriSource = new Uri(@Window1._IamgePath + "info_icon_2.png", UriKind.Absolute);
                BitmapImage Information_Icon = new BitmapImage();
                Information_Icon.BeginInit();
                Information_Icon.UriSource = uriSource;
                Information_Icon.EndInit();
                Image_Icon.Source = Information_Icon;
            }
            else if (MsgDef.MsgType.Success == type)
            {
                var uriSource = new Uri(@Window1._IamgePath + "info_icon_3.png", UriKind.Absolute);
                BitmapImage Success_Icon = new BitmapImage();
                Success_Icon.BeginInit();
                Success_Icon.UriSource = uriSource;
                Success_Icon.EndInit();
                Image_Icon.Source = Success_Icon;
            }
            else if (MsgDef.MsgType.Warning == type)
            {
                // Warning reuses the error icon file, so the two types look the same on screen.
                var uriSource = new Uri(@Window1._IamgePath + "info_icon_1.png", UriKind.Absolute);
                BitmapImage Warm_Icon = new BitmapImage();
                Warm_Icon.BeginInit();
                Warm_Icon.UriSource = uriSource;
                Warm_Icon.EndInit();
                Image_Icon.Source = Warm_Icon;
            }
            else if (MsgDef.MsgType.Processing == type)
            {
                // Processing shows the first loading frame at once, then a 150 ms timer steps
                // through 24 frames, so one full cycle takes 24 x 150 = 3600 ms.
                var uriSource = new Uri(@Window1._IamgePath + "Loading_01.png", UriKind.Absolute);
                BitmapImage Processing_Icon = new BitmapImage();
                Processing_Icon.BeginInit();
                Processing_Icon.UriSource = uriSource;
                Processing_Icon.EndInit();
                Image_Icon.Source = Processing_Icon;
                _timerAnimation.Interval = TimeSpan.FromMilliseconds(150);
                // The tick stops the timer first and restarts it at the end only while the window
                // is not closing. This way ticks cannot pile up, and the cycle ends once
                // Window_Closing sets _IsUIClosing.
                _timerAnimation.Tick += new EventHandler((s, a) =>
                {
                    _timerAnimation.Stop();
                    // Counter 0 is outside the range, so while the static counter is still at its
                    // initial 0 the first tick changes no image and only advances the counter to
                    // 1. Example: counter 0, tick 1 shows nothing new and sets 1; tick 2 shows
                    // Loading_01.png and sets 2; tick 25 shows Loading_024.png and wraps to 1.
                    if (iImageCounter >= 1 && iImageCounter <= 24)
                    {
                        Uri _uriSource = null;
                        if (1 == iImageCounter)
                        {
                            _uriSource = new Uri(@Window1._IamgePath + "Loading_01.png", UriKind.Absolute);
                        }
                        else if (2 == iImageCounter)
                        {
                            _uriSource = new Uri(@Window1._IamgePath + "Loading_02.png", UriKind.Absolute);
                        }
                        else if (3 == iImageCounter)
                        {
                            _uriSource = new Uri(@Window1._IamgePath + "Loading_03.png", UriKind.Absolute);
                        }
                        else if (4 == iImageCounter)
                        {
                            _uriSource = new Uri(@Window1._IamgePath + "Loading_04.png", UriKind.Absolute);
                        }
                        else if (5 == iImageCounter)
                        {
                            _uriSource = new Uri(@Window1._IamgePath + "Loading_05.png", UriKind.Absolute);
                        }
                        else if (6 == iImageCounter)
                        {
                            _uriSource = new Uri(@Window1._IamgePath + "Loading_06.png", UriKind.Absolute);
                        }
                        else if (7 == iImageCounter)
                        {
                            _uriSource = new Uri(@Window1._IamgePath + "Loading_07.png", UriKind.Absolute);
                        }
                        else if (8 == iImageCounter)
                        {
                            _uriSource = new Uri(@Window1._IamgePath + "Loading_08.png", UriKind.Absolute);
                        }
                        else if (9 == iImageCounter)
                        {
                            _uriSource = new Uri(@Window1._IamgePath + "Loading_09.png", UriKind.Absolute);
                        }
                        else if (10 == iImageCounter)
                        {
                            // From frame 10 on, the file names keep the leading 0 before the
                            // two-digit number, Loading_010.png through Loading_024.png, while
                            // frames 1 to 9 are Loading_01.png to Loading_09.png.
                            _uriSource = new Uri(@Window1._IamgePath + "Loading_010.png", UriKind.Absolute);
                        }
                        else if (11 == iImageCounter)
                        {
                            _uriSource = new Uri(@Window1._IamgePath + "Loading_011.png", UriKind.Absolute);
                        }
                        else if (12 == iImageCounter)
                        {
                            _uriSource = new Uri(@Window1._IamgePath + "Loading_012.png", UriKind.Absolute);
                        }
                        else if (13 == iImageCounter)
                        {
                            _uriSource = new Uri(@Window1._IamgePath + "Loading_013.png", UriKind.Absolute);
                        }
                        else if (14 == iImageCounter)
                        {
                            _uriSource = new Uri(@Window1._IamgePath + "Loading_014.png", UriKind.Absolute);
                        }
                        else if (15 == iImageCounter)
                        {
                            _uriSource = new Uri(@Window1._IamgePath + "Loading_015.png", UriKind.Absolute);
                        }
                        else if (16 == iImageCounter)
                        {
                            _uriSource = new Uri(@Window1._IamgePath + "Loading_016.png", UriKind.Absolute);
                        }
                        else if (17 == iImageCounter)
                        {
                            _uriSource = new Uri(@Window1._IamgePath + "Loading_017.png", UriKind.Absolute);
                        }
                        else if (18 == iImageCounter)
                        {
                            _uriSource = new Uri(@Window1._IamgePath + "Loading_018.png", UriKind.Absolute);
                        }
                        else if (19 == iImageCounter)
                        {
                            _uriSource = new Uri(@Window1._IamgePath + "Loading_019.png", UriKind.Absolute);
                        }
                        else if (20 == iImageCounter)
                        {
                            _uriSource = new Uri(@Window1._IamgePath + "Loading_020.png", UriKind.Absolute);
                        }
                        else if (21 == iImageCounter)
                        {
                            _uriSource = new Uri(@Window1._IamgePath + "Loading_021.png", UriKind.Absolute);
                        }
                        else if (22 == iImageCounter)
                        {
                            _uriSource = new Uri(@Window1._IamgePath + "Loading_022.png", UriKind.Absolute);
                        }
                        else if (23 == iImageCounter)
                        {
                            _uriSource = new Uri(@Window1._IamgePath + "Loading_023.png", UriKind.Absolute);
                        }
                        else if (24 == iImageCounter)
                        {
                            _uriSource = new Uri(@Window1._IamgePath + "Loading_024.png", UriKind.Absolute);
                        }
                        
                        // Inside the 1 to 24 range every counter value has a matching branch
                        // above, so _uriSource is always set before it is used here.
                        BitmapImage Processing_Icon_Animation = new BitmapImage();
                        Processing_Icon_Animation.BeginInit();
                        Processing_Icon_Animation.UriSource = _uriSource;
                        Processing_Icon_Animation.EndInit();
                        Image_Icon.Source = Processing_Icon_Animation;
                    }
                    // Wraps after frame 24 so the counter never leaves 1 to 24 once it has
                    // started; being static, it keeps its value after this window closes.
                    if (24 == iImageCounter)
                    {
                        iImageCounter = 1;
                    }
                    else
                    {
                        iImageCounter++;
                    }
                    // Checked on every tick, so after Window_Closing runs the animation stops
                    // after at most one more frame.
                    if (!_IsUIClosing)
                        _timerAnimation.Start();
                });
                // First start; every later start happens inside the tick handler.
                _timerAnimation.Start();
            }            

            // Information message
            if (MsgDef.MsgEnum.Client_GroupNameExist == _msg)
            {
                // Exactly one branch of this chain runs per code, and a code without a branch
                // keeps the text and buttons from InitializeComponent. Questions show button_OK
                // (Yes, Retry, Edit or Setup now), which closes with DialogResult true, plus
                // button_Cancel for the negative answer. Plain notices hide button_OK and relabel
                // button_Cancel as OK or Close, which closes without setting DialogResult. Hidden
                // keeps a button's layout space, unlike Collapsed.
                textBlock_Msg.Text = MUI_GroupNameIsExisted;
                button_OK.Visibility = System.Windows.Visibility.Visible;
                button_Cancel.Visibility = System.Windows.Visibility.Visible;
                // Edit is the positive button here, so DialogResult becomes true only when the
                // user chooses to edit the duplicate name.
                button_OK.Content = MUI_Edit;
                button_Cancel.Content = MUI_Cancel;
            }
            else if (MsgDef.MsgEnum.Client_DeleteGroupConfirm == _msg)
            {
                // Needs advInfo[0], the group name, which replaces the token.
                textBlock_Msg.Text = MUI_DeleteGroupConfirm.Replace("0+-()[]", advInfo[0]);
                button_OK.Visibility = System.Windows.Visibility.Visible;
                button_Cancel.Visibility = System.Windows.Visibility.Visible;
                button_OK.Content = MUI_Yes;
                button_Cancel.Content = MUI_No;
            }
            else if (MsgDef.MsgEnum.Client_AddToGroupSuccessful == _msg)
            {
                string MUI_Multi = string.Empty;
                // advInfo must hold two entries, the client name and the group name. An empty or
                // null group name selects the shorter text without a group. With the English
                // wording, PC-7 and "" give "PC-7" is successfully added., while PC-7 and Sales
                // give "PC-7" is successfully added to Sales.
                if (string.IsNullOrEmpty(advInfo[1]))
                {
                    MUI_Multi = MUI_AddToGroupSuccessful_NoGroup;
                    MUI_Multi = MUI_Multi.Replace("0+-()[]", advInfo[0]);
                }
                else
                {
                    MUI_Multi = MUI_AddToGroupSuccessful;
                    MUI_Multi = MUI_Multi.Replace("0+-()[]", advInfo[0]);                    
                    MUI_Multi = MUI_Multi.Replace("1+-()[]", advInfo[1]);
                }
                textBlock_Msg.Text = MUI_Multi;
                // The single visible button_Cancel carries the OK label; button_OK is hidden.
                button_OK.Visibility = System.Windows.Visibility.Hidden;
                button_Cancel.Visibility = System.Windows.Visibility.Visible;
                button_Cancel.Content = MUI_OK;
            }
            else if (MsgDef.MsgEnum.Client_AddToGroupSuccessful_Multi == _msg)
            {
                // Only advInfo[0], the target group, is used for the multi-client text.
                string MUI_Multi = MUI_AddToGroupSuccessful_Multi.Replace("0+-()[]", advInfo[0]);
                textBlock_Msg.Text = MUI_Multi;
                button_OK.Visibility = System.Windows.Visibility.Hidden;
                button_Cancel.Visibility = System.Windows.Visibility.Visible;
                button_Cancel.Content = MUI_OK;
            }
           else if (MsgDef.MsgEnum.PasswordWarning == _msg)
            {
                // From here through the screen saver notice, each message is a fixed text with
                // button_OK hidden and button_Cancel relabeled OK; advInfo is never read.
                textBlock_Msg.Text = MUI_PasswordWarning;
                button_OK.Visibility = System.Windows.Visibility.Hidden;
                button_Cancel.Visibility = System.Windows.Visibility.Visible;
                button_Cancel.Content = MUI_OK;
            }
            else if (MsgDef.MsgEnum.PasswordEmpty == _msg)
            {
                textBlock_Msg.Text = MUI_PasswordEmpty;
                button_OK.Visibility = System.Windows.Visibility.Hidden;
                button_Cancel.Visibility = System.Windows.Visibility.Visible;
                button_Cancel.Content = MUI_OK;
            }
            else if (MsgDef.MsgEnum.PasswordAgeInvalid == _msg)
            {
                textBlock_Msg.Text = MUI_PasswordAgeInvalid;
                button_OK.Visibility = System.Windows.Visibility.Hidden;
                button_Cancel.Visibility = System.Windows.Visibility.Visible;
                button_Cancel.Content = MUI_OK;
            }
            else if (MsgDef.MsgEnum.PasswordAgeError == _msg)
            {
                textBlock_Msg.Text = MUI_PasswordAgeError;
                button_OK.Visibility = System.Windows.Visibility.Hidden;
                button_Cancel.Visibility = System.Windows.Visibility.Visible;
                button_Cancel.Content = MUI_OK;
            }
            else if (MsgDef.MsgEnum.PasswordMismatch == _msg)
            {
                textBlock_Msg.Text = MUI_PasswordMismatch;
                button_OK.Visibility = System.Windows.Visibility.Hidden;
                button_Cancel.Visibility = System.Windows.Visibility.Visible;
                button_Cancel.Content = MUI_OK;
            }
            else if (MsgDef.MsgEnum.PolicyNameExist == _msg)
            {
                textBlock_Msg.Text = MUI_ProfileNameExist;
                button_OK.Visibility = System.Windows.Visibility.Hidden;
                button_Cancel.Visibility = System.Windows.Visibility.Visible;
                button_Cancel.Content = MUI_OK;
            }
            else if (MsgDef.MsgEnum.HomePageNull == _msg)
            {
                textBlock_Msg.Text = MUI_HomePageNull;
                button_OK.Visibility = System.Windows.Visibility.Hidden;
                button_Cancel.Visibility = System.Windows.Visibility.Visible;
                button_Cancel.Content = MUI_OK;
            }
            else if (MsgDef.MsgEnum.EmailEmpty == _msg)
            {
                textBlock_Msg.Text = MUI_EmailAddress;
                button_OK.Visibility = System.Windows.Visibility.Hidden;
                button_Cancel.Visibility = System.Windows.Visibility.Visible;
                button_Cancel.Content = MUI_OK;
            }
            else if (MsgDef.MsgEnum.EmailPasswordEmpty == _msg)
            {
                textBlock_Msg.Text = MUI_EmailPasswordEmpty;
                button_OK.Visibility = System.Windows.Visibility.Hidden;
                button_Cancel.Visibility = System.Windows.Visibility.Visible;
                button_Cancel.Content = MUI_OK;
            }
            else if (MsgDef.MsgEnum.SMPTServerEmpty == _msg)
            {
                textBlock_Msg.Text = MUI_SMTPServer;
                button_OK.Visibility = System.Windows.Visibility.Hidden;
                button_Cancel.Visibility = System.Windows.Visibility.Visible;
                button_Cancel.Content = MUI_OK;
            }
            else if (MsgDef.MsgEnum.PortEmpty == _msg)
            {
                textBlock_Msg.Text = MUI_SMTPPort;
                button_OK.Visibility = System.Windows.Visibility.Hidden;
                button_Cancel.Visibility = System.Windows.Visibility.Visible;
                button_Cancel.Content = MUI_OK;
            }
            else if (MsgDef.MsgEnum.PasswordInvalid == _msg)
            {
                textBlock_Msg.Text = MUI_PasswordInvalid;
                button_OK.Visibility = System.Windows.Visibility.Hidden;
                button_Cancel.Visibility = System.Windows.Visibility.Visible;
                button_Cancel.Content = MUI_OK;
            }
            else if (MsgDef.MsgEnum.ConsolePasswordInvalid == _msg)
            {
                textBlock_Msg.Text = MUI_ConsolePasswordInvalid;
                button_OK.Visibility = System.Windows.Visibility.Hidden;
                button_Cancel.Visibility = System.Windows.Visibility.Visible;
                button_Cancel.Content = MUI_OK;
            }
            else if (MsgDef.MsgEnum.PasswordLengthEmpty == _msg)
            {
                textBlock_Msg.Text = MUI_PasswordLengthEmpty;
                button_OK.Visibility = System.Windows.Visibility.Hidden;
                button_Cancel.Visibility = System.Windows.Visibility.Visible;
                button_Cancel.Content = MUI_OK;
            }
            else if (MsgDef.MsgEnum.ExportFileOK == _msg)
            {
                textBlock_Msg.Text = MUI_ExportFileOK;
                button_OK.Visibility = System.Windows.Visibility.Hidden;
                button_Cancel.Visibility = System.Windows.Visibility.Visible;
                button_Cancel.Content = MUI_OK;
            }
            else if (MsgDef.MsgEnum.ExportFileFail == _msg)
            {
                textBlock_Msg.Text = MUI_ExportFileFail;
                button_OK.Visibility = System.Windows.Visibility.Hidden;
                button_Cancel.Visibility = System.Windows.Visibility.Visible;
                button_Cancel.Content = MUI_OK;
            }
            else if (MsgDef.MsgEnum.InvalidPath == _msg)
            {
                textBlock_Msg.Text = MUI_InvalidPath;
                button_OK.Visibility = System.Windows.Visibility.Hidden;
                button_Cancel.Visibility = System.Windows.Visibility.Visible;
                button_Cancel.Content = MUI_OK;
            }
            else if (MsgDef.MsgEnum.ExcelNotInstall == _msg)
            {
                textBlock_Msg.Text = MUI_ExcelNotInstalled;
                button_OK.Visibility = System.Windows.Visibility.Hidden;
                button_Cancel.Visibility = System.Windows.Visibility.Visible;
                button_Cancel.Content = MUI_OK;
            }
            else if (MsgDef.MsgEnum.PolicyNameEmpty == _msg)
            {
                textBlock_Msg.Text = MUI_PolicyNameEmpty;
                button_OK.Visibility = System.Windows.Visibility.Hidden;
                button_Cancel.Visibility = System.Windows.Visibility.Visible;
                button_Cancel.Content = MUI_OK;
            }
            else if (MsgDef.MsgEnum.PolicyNameInvalid == _msg)
            {
                textBlock_Msg.Text = MUI_PolicyNameInvlaid;
                button_OK.Visibility = System.Windows.Visibility.Hidden;
                button_Cancel.Visibility = System.Windows.Visibility.Visible;
                button_Cancel.Content = MUI_OK;
            }
            else if (MsgDef.MsgEnum.SoftwareNameEmpty == _msg)
            {
                textBlock_Msg.Text = MUI_SoftwareNameEmpty;
                button_OK.Visibility = System.Windows.Visibility.Hidden;
                button_Cancel.Visibility = System.Windows.Visibility.Visible;
                button_Cancel.Content = MUI_OK;
            }
            else if (MsgDef.MsgEnum.SoftwareNameInvalid == _msg)
            {
                textBlock_Msg.Text = MUI_SoftwareNameInvalid;
                button_OK.Visibility = System.Windows.Visibility.Hidden;
                button_Cancel.Visibility = System.Windows.Visibility.Visible;
                button_Cancel.Content = MUI_OK;
            }
            else if (MsgDef.MsgEnum.SoftwareNameExist == _msg)
            {
                textBlock_Msg.Text = MUI_SoftwareNameExist;
                button_OK.Visibility = System.Windows.Visibility.Hidden;
                button_Cancel.Visibility = System.Windows.Visibility.Visible;
                button_Cancel.Content = MUI_OK;
            }
            else if (MsgDef.MsgEnum.SoftwareFilePathFail == _msg)
            {
                textBlock_Msg.Text = MUI_SoftwareFilePathFail;
                button_OK.Visibility = System.Windows.Visibility.Hidden;
                button_Cancel.Visibility = System.Windows.Visibility.Visible;
                button_Cancel.Content = MUI_OK;
            }
            else if (MsgDef.MsgEnum.SoftwareSupportOSFail == _msg)
            {
                textBlock_Msg.Text = MUI_SoftwareSupportOSFail;
                button_OK.Visibility = System.Windows.Visibility.Hidden;
                button_Cancel.Visibility = System.Windows.Visibility.Visible;
                button_Cancel.Content = MUI_OK;
            }
            else if (MsgDef.MsgEnum.SoftwareSupportPlatformFail == _msg)
            {
                textBlock_Msg.Text = MUI_SoftwareSupportPlatformFail;
                button_OK.Visibility = System.Windows.Visibility.Hidden;
                button_Cancel.Visibility = System.Windows.Visibility.Visible;
                button_Cancel.Content = MUI_OK;
            }            
            else if (MsgDef.MsgEnum.SoftwareModelEmpty == _msg)
            {
                textBlock_Msg.Text = MUI_SoftwareModelEmpty;
                button_OK.Visibility = System.Windows.Visibility.Hidden;
                button_Cancel.Visibility = System.Windows.Visibility.Visible;
                button_Cancel.Content = MUI_OK;
            }            
            else if (MsgDef.MsgEnum.ExcelVersionIsNotMatched == _msg)
            {
                // Composed from the generic export failure text and the Excel version text, joined
                // by a space.
                textBlock_Msg.Text = MUI_ExportFail + " " + MUI_ExcelVersionIsNotMatched;
                button_OK.Visibility = System.Windows.Visibility.Hidden;
                button_Cancel.Visibility = System.Windows.Visibility.Visible;
                button_Cancel.Content = MUI_OK;
            }
            else if (MsgDef.MsgEnum.ExcelNotSupported_Stater2010 == _msg)
            {
                // Same text as the previous branch, with a literal (Office Starter 2010) suffix
                // appended directly, with no space before it.
                textBlock_Msg.Text = MUI_ExportFail + " " + MUI_ExcelVersionIsNotMatched + "(Office Starter 2010)";
                button_OK.Visibility = System.Windows.Visibility.Hidden;
                button_Cancel.Visibility = System.Windows.Visibility.Visible;
                button_Cancel.Content = MUI_OK;
            }
            else if (MsgDef.MsgEnum.WallPaperNull == _msg)
            {
                textBlock_Msg.Text = MUI_WallPaperEmpty;
                button_OK.Visibility = System.Windows.Visibility.Hidden;
                button_Cancel.Visibility = System.Windows.Visibility.Visible;
                button_Cancel.Content = MUI_OK;
            }
            else if (MsgDef.MsgEnum.ScreenSaverNull == _msg)
            {
                textBlock_Msg.Text = MUI_ScreenSaverEmpty;
                button_OK.Visibility = System.Windows.Visibility.Hidden;
                button_Cancel.Visibility = System.Windows.Visibility.Visible;
                button_Cancel.Content = MUI_OK;
            }

            // Notification information
            else if (MsgDef.MsgEnum.Client_AddToGroupFail == _msg)
            {
                // Replaces both tokens, the first with advInfo[0] and the second with advInfo[1],
                // so advInfo needs two entries.
                string MUI = MUI_AddToGroupFail;
                MUI = MUI.Replace("0+-()[]", advInfo[0]);                
                MUI = MUI.Replace("1+-()[]", advInfo[1]);
                textBlock_Msg.Text = MUI;
                button_OK.Visibility = System.Windows.Visibility.Hidden;
                button_Cancel.Visibility = System.Windows.Visibility.Visible;
                button_Cancel.Content = MUI_OK;
            }
            else if (MsgDef.MsgEnum.SysProfile_DeleteConfirm == _msg)
            {
                textBlock_Msg.Text = MUI_DeleteProfileConfirm.Replace("0+-()[]", advInfo[0]);
                button_OK.Visibility = System.Windows.Visibility.Visible;
                button_Cancel.Visibility = System.Windows.Visibility.Visible;
                button_OK.Content = MUI_Yes;
                button_Cancel.Content = MUI_No;
            }
            else if (MsgDef.MsgEnum.SysSoftware_DeleteConfirm == _msg)
            {
                textBlock_Msg.Text = MUI_DeleteSoftwareConfirm.Replace("0+-()[]", advInfo[0]);
                button_OK.Visibility = System.Windows.Visibility.Visible;
                button_Cancel.Visibility = System.Windows.Visibility.Visible;
                button_OK.Content = MUI_Yes;
                button_Cancel.Content = MUI_No;
            }
            else if (MsgDef.MsgEnum.Client_RenameConfirm == _msg)
            {
                // advInfo[0] fills the 0 token and advInfo[1] the 1 token. With the English
                // wording, Sales and Finance give Do you want to rename "Sales" to "Finance"?.
                string MUI = MUI_RenameGroupConfirm.Replace("0+-()[]", advInfo[0]);
                textBlock_Msg.Text = MUI.Replace("1+-()[]", advInfo[1]);
                button_OK.Visibility = System.Windows.Visibility.Visible;
                button_Cancel.Visibility = System.Windows.Visibility.Visible;
                button_OK.Content = MUI_Yes;
                button_Cancel.Content = MUI_No;
            }
            else if (MsgDef.MsgEnum.Client_DeleteAgentConfirm == _msg)
            {
                textBlock_Msg.Text = MUI_DeleteAgentConfirm.Replace("0+-()[]", advInfo[0]);
                button_OK.Visibility = System.Windows.Visibility.Visible;
                button_Cancel.Visibility = System.Windows.Visibility.Visible;
                button_OK.Content = MUI_Yes;
                button_Cancel.Content = MUI_No;
            }
            else if (MsgDef.MsgEnum.Client_DeleteAgentConfirm_Multi == _msg)
            {
                textBlock_Msg.Text = MUI_DeleteAgentConfirm_Multi;
                button_OK.Visibility = System.Windows.Visibility.Visible;
                button_Cancel.Visibility = System.Windows.Visibility.Visible;
                button_OK.Content = MUI_Yes;
                button_Cancel.Content = MUI_No;
            }
            else if (MsgDef.MsgEnum.Login_WrongPassword == _msg)
            {
                // Wrong password offers Retry as the positive button, so a true dialog result here
                // means the user wants to try again.
                textBlock_Msg.Text = MUI_PasswordIncorrect;
                button_OK.Visibility = System.Windows.Visibility.Visible;
                button_Cancel.Visibility = System.Windows.Visibility.Visible;
                button_OK.Content = MUI_Retry;
                button_Cancel.Content = MUI_Cancel;
            }
            else if (MsgDef.MsgEnum.Client_PairingFailed == _msg)
            {
                // A single Close button; advInfo[0] names the client that could not be paired.
                textBlock_Msg.Text = MUI_PairingFailed.Replace("0+-()[]", advInfo[0]);
                button_OK.Visibility = System.Windows.Visibility.Hidden;
                button_Cancel.Visibility = System.Windows.Visibility.Visible;
                button_Cancel.Content = MUI_Close;
            }
            else if (MsgDef.MsgEnum.Task_TaskExist == _msg)
            {
                // advInfo[0] fills the task name; Retry closes with DialogResult true.
                textBlock_Msg.Text = MUI_TaskExist.Replace("0+-()[]", advInfo[0]);
                button_OK.Visibility = System.Windows.Visibility.Visible;
                button_Cancel.Visibility = System.Windows.Visibility.Visible;
                button_OK.Content = MUI_Retry;
                button_Cancel.Content = MUI_Cancel;
            }
            else if (MsgDef.MsgEnum.Task_NameInvalid == _msg)
            {
                textBlock_Msg.Text = MUI_TaskNameInvalid;
                button_OK.Visibility = System.Windows.Visibility.Visible;
                button_Cancel.Visibility = System.Windows.Visibility.Visible;
                button_OK.Content = MUI_Retry;
                button_Cancel.Content = MUI_Cancel;
            }            
            else if (MsgDef.MsgEnum.Client_RefreshFailed == _msg)
            {
                // Replaces every 0 character, not a token, so advInfo[0] lands wherever a 0
                // appears in the loaded text. With the English default, PC-7 gives Cannot refresh
                // status of PC-7.
                textBlock_Msg.Text = MUI_RefreshFailed.Replace("0", advInfo[0]);
                button_OK.Visibility = System.Windows.Visibility.Hidden;
                button_Cancel.Visibility = System.Windows.Visibility.Visible;
                button_Cancel.Content = MUI_OK;
            }
            else if (MsgDef.MsgEnum.Client_RefreshOK == _msg)
            {
                textBlock_Msg.Text = MUI_RefreshOK;
                button_OK.Visibility = System.Windows.Visibility.Hidden;
                button_Cancel.Visibility = System.Windows.Visibility.Visible;
                button_Cancel.Content = MUI_OK;
            }
            else if (MsgDef.MsgEnum.Client_RenameAgent_OK == _msg)
            {
                textBlock_Msg.Text = MUI_RenameOK;
                button_OK.Visibility = System.Windows.Visibility.Hidden;
                button_Cancel.Visibility = System.Windows.Visibility.Visible;
                button_Cancel.Content = MUI_OK;
            }
            else if (MsgDef.MsgEnum.Client_RenameAgent_Fail == _msg)
            {
                textBlock_Msg.Text = MUI_RenameFailed;
                button_OK.Visibility = System.Windows.Visibility.Hidden;
                button_Cancel.Visibility = System.Windows.Visibility.Visible;
                button_Cancel.Content = MUI_OK;
            }
            else if (MsgDef.MsgEnum.Client_DeleteAgent_OK == _msg)
            {
                textBlock_Msg.Text = MUI_DeleteOK;
                button_OK.Visibility = System.Windows.Visibility.Hidden;
                button_Cancel.Visibility = System.Windows.Visibility.Visible;
                button_Cancel.Content = MUI_OK;
            }
            else if (MsgDef.MsgEnum.Client_DeleteAgent_Fail == _msg)
            {
                // Bare 0 replacement as well; with the English default, PC-7 gives "PC-7" cannot
                // be deleted.
                textBlock_Msg.Text = MUI_DeleteFail.Replace("0", advInfo[0]);
                button_OK.Visibility = System.Windows.Visibility.Hidden;
                button_Cancel.Visibility = System.Windows.Visibility.Visible;
                button_Cancel.Content = MUI_OK;
            }
            else if (MsgDef.MsgEnum.GusetAccount == _msg)
            {
                // The product name picked from the brand above replaces each 0 character.
                textBlock_Msg.Text = MUI_GuestAccount.Replace("0", sProductName);
                button_OK.Visibility = System.Windows.Visibility.Hidden;
                button_Cancel.Visibility = System.Windows.Visibility.Visible;
                button_Cancel.Content = MUI_Close;
            }
            else if (MsgDef.MsgEnum.NotAdmin == _msg)
            {
                textBlock_Msg.Text = MUI_NotAdmin.Replace("0", sProductName);
                button_OK.Visibility = System.Windows.Visibility.Hidden;
                button_Cancel.Visibility = System.Windows.Visibility.Visible;
                button_Cancel.Content = MUI_Close;
            }
            else if (MsgDef.MsgEnum.Task_EnableConfirm == _msg)
            {
                textBlock_Msg.Text = MUI_TaskConfirm;
                button_OK.Visibility = System.Windows.Visibility.Visible;
                button_Cancel.Visibility = System.Windows.Visibility.Visible;
                button_OK.Content = MUI_Yes;
                button_Cancel.Content = MUI_No;
            }
            else if (MsgDef.MsgEnum.ImportSucceeded == _msg)
            {
                textBlock_Msg.Text = MUI_ImportSucceeded;
                button_OK.Visibility = System.Windows.Visibility.Hidden;
                button_Cancel.Visibility = System.Windows.Visibility.Visible;
                button_Cancel.Content = MUI_Close;
            }
            else if (MsgDef.MsgEnum.ImportFail == _msg)
            {
                textBlock_Msg.Text = MUI_ImportFail;
                button_OK.Visibility = System.Windows.Visibility.Hidden;
                button_Cancel.Visibility = System.Windows.Visibility.Visible;
                button_Cancel.Content = MUI_Close;
            }
            else if (MsgDef.MsgEnum.ImportFail_FileNotFound == _msg)
            {
                textBlock_Msg.Text = MUI_ImportFail_FileNotFound.Replace("0+-()[]", advInfo[0]);
                button_OK.Visibility = System.Windows.Visibility.Hidden;
                button_Cancel.Visibility = System.Windows.Visibility.Visible;
                button_Cancel.Content = MUI_Close;
            }
            else if (MsgDef.MsgEnum.ImportFail_InvalidFormat == _msg)
            {
                textBlock_Msg.Text = MUI_ImportFail_InvalidFormat;
                button_OK.Visibility = System.Windows.Visibility.Hidden;
                button_Cancel.Visibility = System.Windows.Visibility.Visible;
                button_Cancel.Content = MUI_Close;
            }
            else if (MsgDef.MsgEnum.ImportFail_NewerVersion == _msg)
            {
                textBlock_Msg.Text = MUI_ImportFail_NewerVersion;
                button_OK.Visibility = System.Windows.Visibility.Hidden;
                button_Cancel.Visibility = System.Windows.Visibility.Visible;
                button_Cancel.Content = MUI_Close;
            }
            else if (MsgDef.MsgEnum.DeleteLicense == _msg)
            {
                // Replaces the %d marker, not a token, with advInfo[0].
                textBlock_Msg.Text = MUI_DeleteLicense.Replace("%d", advInfo[0]);
                button_OK.Visibility = System.Windows.Visibility.Visible;
                button_Cancel.Visibility = System.Windows.Visibility.Visible;
                button_OK.Content = MUI_Yes;
                button_Cancel.Content = MUI_No;
            }
            else if (MsgDef.MsgEnum.IntelAMTSaved == _msg)
            {
                textBlock_Msg.Text = MUI_IntelAMTSaved;
                button_OK.Visibility = System.Windows.Visibility.Hidden;
                button_Cancel.Visibility = System.Windows.Visibility.Visible;
                button_Cancel.Content = MUI_Close;
            }
            else if (MsgDef.MsgEnum.IntelAMTUpdateVersion_OK == _msg)
            {
                textBlock_Msg.Text = MUI_IntelAMTUpdateVersion_OK;
                button_OK.Visibility = System.Windows.Visibility.Hidden;
                button_Cancel.Visibility = System.Windows.Visibility.Visible;
                button_Cancel.Content = MUI_Close;
            }
            else if (MsgDef.MsgEnum.IntelAMTUpdateVersion_Fail == _msg)
            {
                textBlock_Msg.Text = MUI_IntelAMTUpdateVersion_Fail;
                button_OK.Visibility = System.Windows.Visibility.Hidden;
                button_Cancel.Visibility = System.Windows.Visibility.Visible;
                button_Cancel.Content = MUI_Close;
            }
            else if (MsgDef.MsgEnum.Client_SaveAsset_OK == _msg)
            {
                textBlock_Msg.Text = MUI_AssetSaved;
                button_OK.Visibility = System.Windows.Visibility.Hidden;
                button_Cancel.Visibility = System.Windows.Visibility.Visible;
                button_Cancel.Content = MUI_Close;
            }
            else if (MsgDef.MsgEnum.BIOS_FORMAT_NOT_CORRECT == _msg)
            {
                textBlock_Msg.Text = MUI_SWD_BIOSZipFormat;
                button_OK.Visibility = System.Windows.Visibility.Hidden;
                button_Cancel.Visibility = System.Windows.Visibility.Visible;
                button_Cancel.Content = MUI_OK;
            }
            else if (MsgDef.MsgEnum.Import == _msg)
            {
                // Import runs MigMgr.Import on a worker thread while a 1000 ms timer on the UI
                // thread watches eRetImport. Both buttons start hidden, so the window cannot be
                // dismissed by a button until a result arrives, and button_Cancel is pre-labeled
                // Close for that moment.
                textBlock_Msg.Text = MUI_ImportingData;
                button_OK.Visibility = System.Windows.Visibility.Hidden;
                button_Cancel.Visibility = System.Windows.Visibility.Hidden;
                button_Cancel.Content = MUI_Close;
                // Reset before the worker starts so the timer never reads the outcome of an
                // earlier import; advInfo[0] must be the data path.
                eRetImport = MigErrCode.Importing;
                _DataPath = advInfo[0];
                // Local timer captured by its own tick handler; it is not kept in a field, so only
                // that handler and _IsUIClosing decide when it stops.
                DispatcherTimer _timerCheckImport = new DispatcherTimer();
                _timerCheckImport.Interval = TimeSpan.FromMilliseconds(1000);
                _timerCheckImport.Tick += new EventHandler((s, a) =>
                {
                    _timerCheckImport.Stop();
                    // Each final result stops the loading animation, swaps in the success or error
                    // icon, shows the matching text and reveals the Close button. The timer is not
                    // restarted after any of them.
                    if (MigErrCode.OK == eRetImport)
                    {
                        _timerAnimation.Stop();

                        var uriSource = new Uri(@Window1._IamgePath + "info_icon_3.png", UriKind.Absolute);
                        BitmapImage Success_Icon = new BitmapImage();
                        Success_Icon.BeginInit();
                        Success_Icon.UriSource = uriSource;
                        Success_Icon.EndInit();
                        Image_Icon.Source = Success_Icon;

                        textBlock_Msg.Text = MUI_ImportSucceeded;
                        button_Cancel.Visibility = System.Windows.Visibility.Visible;
                    }
                    else if (MigErrCode.Fail == eRetImport)
                    {
                        _timerAnimation.Stop();

                        var uriSource = new Uri(@Window1._IamgePath + "info_icon_1.png", UriKind.Absolute);
                        BitmapImage Error_Icon = new BitmapImage();
                        Error_Icon.BeginInit();
                        Error_Icon.UriSource = uriSource;
                        Error_Icon.EndInit();
                        Image_Icon.Source = Error_Icon;

                        textBlock_Msg.Text = MUI_ImportFail;
                        button_Cancel.Visibility = System.Windows.Visibility.Visible;
                    }
                    else if (MigErrCode.FileNotFound == eRetImport)
                    {
                        _timerAnimation.Stop();

                        var uriSource = new Uri(@Window1._IamgePath + "info_icon_1.png", UriKind.Absolute);
                        BitmapImage Error_Icon = new BitmapImage();
                        Error_Icon.BeginInit();
                        Error_Icon.UriSource = uriSource;
                        Error_Icon.EndInit();
                        Image_Icon.Source = Error_Icon;

                        // The file-not-found text gets the path saved in _DataPath when the import
                        // began.
                        textBlock_Msg.Text = MUI_ImportFail_FileNotFound.Replace("0+-()[]", _DataPath);
                        button_Cancel.Visibility = System.Windows.Visibility.Visible;
                    }
                    else if (MigErrCode.InvalidFormat == eRetImport)
                    {
                        _timerAnimation.Stop();

                        var uriSource = new Uri(@Window1._IamgePath + "info_icon_1.png", UriKind.Absolute);
                        BitmapImage Error_Icon = new BitmapImage();
                        Error_Icon.BeginInit();
                        Error_Icon.UriSource = uriSource;
                        Error_Icon.EndInit();
                        Image_Icon.Source = Error_Icon;

                        textBlock_Msg.Text = MUI_ImportFail_InvalidFormat;
                        button_Cancel.Visibility = System.Windows.Visibility.Visible;
                    }
                    else if (MigErrCode.NewerVersion == eRetImport)
                    {
                        _timerAnimation.Stop();

                        var uriSource = new Uri(@Window1._IamgePath + "info_icon_1.png", UriKind.Absolute);
                        BitmapImage Error_Icon = new BitmapImage();
                        Error_Icon.BeginInit();
                        Error_Icon.UriSource = uriSource;
                        Error_Icon.EndInit();
                        Image_Icon.Source = Error_Icon;

                        textBlock_Msg.Text = MUI_ImportFail_NewerVersion;
                        button_Cancel.Visibility = System.Windows.Visibility.Visible;
                    }
                    else //Importing
                    {
                        // Still Importing, or any code not listed above: check again in one second
                        // unless the window is closing.
                        if (!_IsUIClosing)
                            _timerCheckImport.Start();
                    }
                });
                // Started before the worker, so the first check comes one second later, by which
                // time a quick import may already have stored its result.
                _timerCheckImport.Start();
                // A plain Thread is a foreground thread by default, so the import keeps running,
                // and keeps the process alive, even if the window closes first.
                Thread tImport = new Thread(new ThreadStart(ImportThread));
                tImport.Start();
            }
            else if (MsgDef.MsgEnum.Client_Refreshing == _msg)
            {
                // Shows no buttons and waits for the client refresh to finish, then stops the
                // animation and closes itself without setting DialogResult.
                textBlock_Msg.Text = MUI_Refreshing;
                button_OK.Visibility = System.Windows.Visibility.Hidden;
                button_Cancel.Visibility = System.Windows.Visibility.Hidden;
                button_Cancel.Content = MUI_Close;

                DispatcherTimer _timerCheckExport = new DispatcherTimer();
                _timerCheckExport.Interval = TimeSpan.FromMilliseconds(1000);
                _timerCheckExport.Tick += new EventHandler((s, a) =>
                {
                    _timerCheckExport.Stop();
                    // ClientMgrControl._IsClientRefreshed is maintained elsewhere and must already
                    // be false when this window opens; otherwise the first check, one second
                    // later, closes the window at once.
                    if (ClientMgrControl._IsClientRefreshed == true)
                    {
                        _timerAnimation.Stop();
                        // Close goes through Dispatcher.Invoke at ApplicationIdle priority; every
                        // self-closing progress message below uses this same step.
                        this.Dispatcher.Invoke(new ThreadStart(() =>
                        {
                            this.Close();
                        }), System.Windows.Threading.DispatcherPriority.ApplicationIdle, null);
                    }
                    else
                    {
                        if (!_IsUIClosing)
                            _timerCheckExport.Start();
                    }
                });
                _timerCheckExport.Start();
            }
            else if (MsgDef.MsgEnum.Export == _msg)
            {
                // Export mirrors Import but uses two static flags: bRetExportDone says the worker
                // finished and bRetExport says whether it succeeded. Both buttons stay hidden
                // until the timer shows the result.
                textBlock_Msg.Text = MUI_ExportingData;
                button_OK.Visibility = System.Windows.Visibility.Hidden;
                button_Cancel.Visibility = System.Windows.Visibility.Hidden; 
                button_Cancel.Content = MUI_Close;
                // Both flags are cleared before the worker starts so the result of an earlier
                // export cannot end this one early.
                bRetExportDone = false;
                bRetExport = false;
                _DataPath = advInfo[0];
                DispatcherTimer _timerCheckExport = new DispatcherTimer();
                _timerCheckExport.Interval = TimeSpan.FromMilliseconds(1000);
                _timerCheckExport.Tick += new EventHandler((s, a) =>
                {
                    _timerCheckExport.Stop();
                    // The outcome is read only after the done flag, relying on ExportThread
                    // storing bRetExport before it sets bRetExportDone.
                    if (bRetExportDone == true)
                    {
                        // Success and failure both stop the animation, set their icon and text,
                        // and reveal the Close button, with no restart afterwards.
                        if (bRetExport == true)
                        {
                            _timerAnimation.Stop();

                            var uriSource = new Uri(@Window1._IamgePath + "info_icon_3.png", UriKind.Absolute);
                            BitmapImage Success_Icon = new BitmapImage();
                            Success_Icon.BeginInit();
                            Success_Icon.UriSource = uriSource;
                            Success_Icon.EndInit();
                            Image_Icon.Source = Success_Icon;


                            textBlock_Msg.Text = MUI_ExportSucceeded;
                            button_Cancel.Visibility = System.Windows.Visibility.Visible;
                        }
                        else
                        {
                            _timerAnimation.Stop();

                            var uriSource = new Uri(@Window1._IamgePath + "info_icon_1.png", UriKind.Absolute);
                            BitmapImage Error_Icon = new BitmapImage();
                            Error_Icon.BeginInit();
                            Error_Icon.UriSource = uriSource;
                            Error_Icon.EndInit();
                            Image_Icon.Source = Error_Icon;

                            textBlock_Msg.Text = MUI_ExportFail;
                            button_Cancel.Visibility = System.Windows.Visibility.Visible;
                        }
                    }
                    else
                    {
                        if (!_IsUIClosing)
                            _timerCheckExport.Start();
                    }
                });
                _timerCheckExport.Start();
                Thread tExport = new Thread(new ThreadStart(ExportThread));
                tExport.Start();
            }
            else if (MsgDef.MsgEnum.Client_DepolyPolicy_OK == _msg)
            {
                // The contents of advInfo are ignored here: any entry at all appends the note that
                // offline clients get the policy once they are online. An empty list shows only
                // the success sentence, and a null list throws on Count.
                textBlock_Msg.Text = MUI_DepolyPolicy_OK;
                if(0<advInfo.Count)
                    textBlock_Msg.Text = textBlock_Msg.Text + " " + MUI_ApplyPolicyOffline;
                button_OK.Visibility = System.Windows.Visibility.Hidden;
                button_Cancel.Visibility = System.Windows.Visibility.Visible;
                button_Cancel.Content = MUI_Close;
            }
            else if (MsgDef.MsgEnum.Client_DepolyPolicy_Fail == _msg)
            {
                textBlock_Msg.Text = MUI_DepolyPolicy_Fail;
                button_OK.Visibility = System.Windows.Visibility.Hidden;
                button_Cancel.Visibility = System.Windows.Visibility.Visible;
                button_Cancel.Content = MUI_Close;
            }
            else if (MsgDef.MsgEnum.Client_DepolySoftware_OK == _msg)
            {
                // Same count-only rule as the policy case, appending the software offline note
                // instead.
                textBlock_Msg.Text = MUI_DepolySoftware_OK;
                if (0 < advInfo.Count)
                    textBlock_Msg.Text = textBlock_Msg.Text + " " + MUI_ApplySoftwareOffline;
                button_OK.Visibility = System.Windows.Visibility.Hidden;
                button_Cancel.Visibility = System.Windows.Visibility.Visible;
                button_Cancel.Content = MUI_Close;
            }
            else if (MsgDef.MsgEnum.Client_DepolySoftware_Fail == _msg)
            {
                textBlock_Msg.Text = MUI_DepolySoftware_Fail;
                button_OK.Visibility = System.Windows.Visibility.Hidden;
                button_Cancel.Visibility = System.Windows.Visibility.Visible;
                button_Cancel.Content = MUI_Close;
            }
            else if (MsgDef.MsgEnum.Client_RollbackPolicy_OK == _msg)
            {
                // Rollback uses the same count-only rule to append the offline rollback note.
                textBlock_Msg.Text = MUI_RollbackPolicy_OK;
                if(0<advInfo.Count )
                    textBlock_Msg.Text = textBlock_Msg.Text + " " + MUI_RollbackOffline;
                button_OK.Visibility = System.Windows.Visibility.Hidden;
                button_Cancel.Visibility = System.Windows.Visibility.Visible;
                button_Cancel.Content = MUI_Close;
            }
            else if (MsgDef.MsgEnum.Client_RollbackPolicy_Fail == _msg)
            {
                textBlock_Msg.Text = MUI_RollbackPolicy_Fail;
                button_OK.Visibility = System.Windows.Visibility.Hidden;
                button_Cancel.Visibility = System.Windows.Visibility.Visible;
                button_Cancel.Content = MUI_Close;
            }
            else if (MsgDef.MsgEnum.Client_GroupRefreshDone == _msg)
            {
                textBlock_Msg.Text = MUI_Client_GroupRefreshDone;
                button_OK.Visibility = System.Windows.Visibility.Hidden;
                button_Cancel.Visibility = System.Windows.Visibility.Visible;
                button_Cancel.Content = MUI_Close;
            }           
            else if (MsgDef.MsgEnum.Group_Refreshing == _msg)
            {
                // Group refresh waits on the opposite polarity from client refresh, closing when
                // ClientMgrControl._IsGroupRefreshing turns false.
                textBlock_Msg.Text = MUI_GroupRefreshing;
                button_OK.Visibility = System.Windows.Visibility.Hidden;
                button_Cancel.Visibility = System.Windows.Visibility.Hidden;
                button_Cancel.Content = MUI_Close;

                DispatcherTimer _timerCheckExport = new DispatcherTimer();
                _timerCheckExport.Interval = TimeSpan.FromMilliseconds(1000);
                _timerCheckExport.Tick += new EventHandler((s, a) =>
                {                    
                    _timerCheckExport.Stop();
                    // If the flag is already false when the window opens, the window closes at the
                    // first check, one second later.
                    if (ClientMgrControl._IsGroupRefreshing == false)
                    {
                        _timerAnimation.Stop();
                        this.Dispatcher.Invoke(new ThreadStart(() =>
                        {
                            this.Close();
                        }), System.Windows.Threading.DispatcherPriority.ApplicationIdle, null);
                    }
                    else
                    {
                        if (!_IsUIClosing)
                            _timerCheckExport.Start();
                    }
                });
                _timerCheckExport.Start();
            }
            else if (MsgDef.MsgEnum.Mail_PasswordRecoveryKey_OK == _msg)
            {
                textBlock_Msg.Text = MUI_MailRecoveryKey_OK;
                button_OK.Visibility = System.Windows.Visibility.Hidden;
                button_Cancel.Visibility = System.Windows.Visibility.Visible;
                button_Cancel.Content = MUI_Close;
            }
            else if (MsgDef.MsgEnum.Mail_PasswordRecoveryKey_Fail == _msg)
            {
                textBlock_Msg.Text = MUI_MailRecoveryKey_Fail;
                button_OK.Visibility = System.Windows.Visibility.Hidden;
                button_Cancel.Visibility = System.Windows.Visibility.Visible;
                button_Cancel.Content = MUI_Close;
            }
            else if (MsgDef.MsgEnum.Mail_PasswordRecoveryKey_Fail_NoeMailSetting == _msg)
            {
                textBlock_Msg.Text = MUI_MailRecoveryKey_Fail_NoeMailSetting;
                button_OK.Visibility = System.Windows.Visibility.Hidden;
                button_Cancel.Visibility = System.Windows.Visibility.Visible;
                button_Cancel.Content = MUI_Close;
            }
            else if (MsgDef.MsgEnum.PasswordRecoveryKey_Incorrect == _msg)
            {
                textBlock_Msg.Text = MUI_RecoveryKey_Incorrect;
                button_OK.Visibility = System.Windows.Visibility.Visible;
                button_Cancel.Visibility = System.Windows.Visibility.Visible;
                button_OK.Content = MUI_Retry;
                button_Cancel.Content = MUI_Cancel;
            }
            else if (MsgDef.MsgEnum.Show_Password == _msg)
            {
                // Every 0 character in the loaded text is replaced by advInfo[0]; inserted text is
                // not rescanned, so zeros inside the password stay as typed.
                textBlock_Msg.Text = MUI_ShowPassword.Replace("0", advInfo[0]);
                button_OK.Visibility = System.Windows.Visibility.Hidden;
                button_Cancel.Visibility = System.Windows.Visibility.Visible;
                button_Cancel.Content = MUI_Close;
            }
            else if (MsgDef.MsgEnum.Group_DepolyPolicy_Done == _msg)
            {
                // The group deploy, group software and group rollback notices follow the same
                // count-only rule for their offline notes.
                textBlock_Msg.Text = MUI_DepolyPolicy_Group_Done;
                if (0 < advInfo.Count)
                    textBlock_Msg.Text = textBlock_Msg.Text + " " + MUI_ApplyPolicyOffline;
                button_OK.Visibility = System.Windows.Visibility.Hidden;
                button_Cancel.Visibility = System.Windows.Visibility.Visible;
                button_Cancel.Content = MUI_Close;
            }
            else if (MsgDef.MsgEnum.Group_DepolySoftware_Done == _msg)
            {
                textBlock_Msg.Text = MUI_DepolySoftware_Group_Done;
                if (0 < advInfo.Count)
                    textBlock_Msg.Text = textBlock_Msg.Text + " " + MUI_ApplySoftwareOffline;
                button_OK.Visibility = System.Windows.Visibility.Hidden;
                button_Cancel.Visibility = System.Windows.Visibility.Visible;
                button_Cancel.Content = MUI_Close;
            }
            else if (MsgDef.MsgEnum.Group_RollbackPolicy_Done == _msg)
            {
                textBlock_Msg.Text = MUI_RollbackPolicy_Group_Done;
                if (0 < advInfo.Count)
                    textBlock_Msg.Text = textBlock_Msg.Text + " " + MUI_RollbackOffline;
                button_OK.Visibility = System.Windows.Visibility.Hidden;
                button_Cancel.Visibility = System.Windows.Visibility.Visible;
                button_Cancel.Content = MUI_Close;
            }            
            else if (MsgDef.MsgEnum.ConSvc_NotReady == _msg)
            {
                // Replaces each 0 character with the product name; the English default has no 0,
                // so it would show unchanged.
                textBlock_Msg.Text = MUI_ConSvc_NotReady.Replace("0", sProductName);
                button_OK.Visibility = System.Windows.Visibility.Hidden;
                button_Cancel.Visibility = System.Windows.Visibility.Visible;
                button_Cancel.Content = MUI_Close;
            }
            else if (MsgDef.MsgEnum.Client_ChangeAssetTag_OK == _msg)
            {
                textBlock_Msg.Text = MUI_ChangeAssetTag_OK;
                button_OK.Visibility = System.Windows.Visibility.Hidden;
                button_Cancel.Visibility = System.Windows.Visibility.Visible;
                button_Cancel.Content = MUI_Close;
            }
            else if (MsgDef.MsgEnum.Client_ChangeAssetTag_Fail == _msg)
            {
                textBlock_Msg.Text = MUI_ChangeAssetTag_Fail;
                button_OK.Visibility = System.Windows.Visibility.Hidden;
                button_Cancel.Visibility = System.Windows.Visibility.Visible;
                button_Cancel.Content = MUI_Close;
            }
            else if (MsgDef.MsgEnum.ExcelNotInstall_Task == _msg)
            {
                textBlock_Msg.Text = MUI_ExcelNotInstalled_Task;
                button_OK.Visibility = System.Windows.Visibility.Visible;
                button_Cancel.Visibility = System.Windows.Visibility.Visible;
                button_OK.Content = MUI_Yes;
                button_Cancel.Content = MUI_No;
            }
            else if (MsgDef.MsgEnum.Client_DepolyingPolicy == _msg)
            {
                // Policy deployment shows no buttons and closes itself once
                // ClientMgrControl._IsPolicyDeployed is true, checked every 1000 ms.
                textBlock_Msg.Text = MUI_DeployingPolicy;
                button_OK.Visibility = System.Windows.Visibility.Hidden;
                button_Cancel.Visibility = System.Windows.Visibility.Hidden;
                button_Cancel.Content = MUI_Close;

                DispatcherTimer _timerCheck = new DispatcherTimer();
                _timerCheck.Interval = TimeSpan.FromMilliseconds(1000);
                _timerCheck.Tick += new EventHandler((s, a) =>
                {
                    _timerCheck.Stop();
                    // If the flag is already true when the window opens, the window closes at the
                    // first check.
                    if (ClientMgrControl._IsPolicyDeployed == true)
                    {
                        _timerAnimation.Stop();
                        this.Dispatcher.Invoke(new ThreadStart(() =>
                        {
                            this.Close();
                        }), System.Windows.Threading.DispatcherPriority.ApplicationIdle, null);
                    }
                    else
                    {
                        if (!_IsUIClosing)
                            _timerCheck.Start();
                    }
                });
                _timerCheck.Start();
            }
            else if (MsgDef.MsgEnum.Client_DepolyingSoftware == _msg)
            {
                // Software deployment shows MUI_SWD_Deploying and uses the same poll-and-close
                // pattern as policy deployment.
                textBlock_Msg.Text = MUI_SWD_Deploying;
                button_OK.Visibility = System.Windows.Visibility.Hidden;
                button_Cancel.Visibility = System.Windows.Visibility.Hidden;
                button_Cancel.Content = MUI_Close;

                DispatcherTimer _timerCheck = new DispatcherTimer();
                _timerCheck.Interval = TimeSpan.FromMilliseconds(1000);
                _timerCheck.Tick += new EventHandler((s, a) =>
                {
                    _timerCheck.Stop();
                    if (ClientMgrControl._IsPolicyDeployed == true)
                    {
                        _timerAnimation.Stop();
                        this.Dispatcher.Invoke(new ThreadStart(() =>
                        {
                            this.Close();
                        }), System.Windows.Threading.DispatcherPriority.ApplicationIdle, null);
                    }
                    else
                    {
                        if (!_IsUIClosing)
                            _timerCheck.Start();
                    }
                });
                _timerCheck.Start();
            }
            else if (MsgDef.MsgEnum.Client_RollingBackPolicy == _msg)
            {
                // Rollback progress closes itself once ClientMgrControl._IsRolledBack is true.
                textBlock_Msg.Text = MUI_RollingBackPolicy;
                button_OK.Visibility = System.Windows.Visibility.Hidden;
                button_Cancel.Visibility = System.Windows.Visibility.Hidden;
                button_Cancel.Content = MUI_Close;

                DispatcherTimer _timerCheck = new DispatcherTimer();
                _timerCheck.Interval = TimeSpan.FromMilliseconds(1000);
                _timerCheck.Tick += new EventHandler((s, a) =>
                {
                    _timerCheck.Stop();
                    if (ClientMgrControl._IsRolledBack == true)
                    {
                        _timerAnimation.Stop();
                        this.Dispatcher.Invoke(new ThreadStart(() =>
                        {
                            this.Close();
                        }), System.Windows.Threading.DispatcherPriority.ApplicationIdle, null);
                    }
                    else
                    {
                        if (!_IsUIClosing)
                            _timerCheck.Start();
                    }
                });
                _timerCheck.Start();
            }
            else if (MsgDef.MsgEnum.PolicySave_DeployNow == _msg)
            {
                // Saved-policy prompt: Yes closes with DialogResult true, No closes without it.
                textBlock_Msg.Text = MUI_DeployPolicyNow;
                button_OK.Visibility = System.Windows.Visibility.Visible;
                button_Cancel.Visibility = System.Windows.Visibility.Visible;
                button_OK.Content = MUI_Yes;
                button_Cancel.Content = MUI_No;
            }
            else if (MsgDef.MsgEnum.SoftwareSave_DeployNow == _msg)
            {
                textBlock_Msg.Text = MUI_DeploySoftwareNow;
                button_OK.Visibility = System.Windows.Visibility.Visible;
                button_Cancel.Visibility = System.Windows.Visibility.Visible;
                button_OK.Content = MUI_Yes;
                button_Cancel.Content = MUI_No;
            }
            else if (MsgDef.MsgEnum.PairConfirm == _msg)
            {
                textBlock_Msg.Text = MUI_PairConfirm;
                button_OK.Visibility = System.Windows.Visibility.Visible;
                button_Cancel.Visibility = System.Windows.Visibility.Visible;
                button_OK.Content = MUI_Yes;
                button_Cancel.Content = MUI_No;
            }
            else if (MsgDef.MsgEnum.PairRequestSent == _msg)
            {
                textBlock_Msg.Text = MUI_PairRequestSent;
                button_OK.Visibility = System.Windows.Visibility.Hidden;
                button_Cancel.Visibility = System.Windows.Visibility.Visible;
                button_Cancel.Content = MUI_Close;
            }
            else if (MsgDef.MsgEnum.SetupMailConfirm == _msg)
            {
                // Setup now is the positive button and Setup later the negative one.
                textBlock_Msg.Text = MUI_SetupMailConfirm;
                button_OK.Visibility = System.Windows.Visibility.Visible;
                button_Cancel.Visibility = System.Windows.Visibility.Visible;
                button_OK.Content = MUI_SetupNow;
                button_Cancel.Content = MUI_SetupLater;
            }
            else if (MsgDef.MsgEnum.GenerateCertFail == _msg)
            {
                textBlock_Msg.Text = MUI_GenerateCertFail;
                button_OK.Visibility = System.Windows.Visibility.Hidden;
                button_Cancel.Visibility = System.Windows.Visibility.Visible;
                button_Cancel.Content = MUI_Close;
            }
            else if (MsgDef.MsgEnum.GenerateCertOK == _msg)
            {
                textBlock_Msg.Text = MUI_GenerateCertOK;
                button_OK.Visibility = System.Windows.Visibility.Hidden;
                button_Cancel.Visibility = System.Windows.Visibility.Visible;
                button_Cancel.Content = MUI_Close;
            }
            else if (MsgDef.MsgEnum.GenerateCertOK_AskToImportNow == _msg)
            {
                // The generated-certificate text and the import question are joined by a space;
                // Yes closes with DialogResult true.
                textBlock_Msg.Text = MUI_GenerateCertOK + " " + MUI_AskToImportNow;
                button_OK.Visibility = System.Windows.Visibility.Visible;
                button_Cancel.Visibility = System.Windows.Visibility.Visible;
                button_OK.Content = MUI_Yes;
                button_Cancel.Content = MUI_No;
            }
            else if (MsgDef.MsgEnum.ImportCertOK == _msg)
            {
                textBlock_Msg.Text = MUI_ImportCertOK;
                button_OK.Visibility = System.Windows.Visibility.Hidden;
                button_Cancel.Visibility = System.Windows.Visibility.Visible;
                button_Cancel.Content = MUI_Close;
            }
            else if (MsgDef.MsgEnum.ImportCertFail == _msg)
            {
                textBlock_Msg.Text = MUI_ImportCertFail;
                button_OK.Visibility = System.Windows.Visibility.Hidden;
                button_Cancel.Visibility = System.Windows.Visibility.Visible;
                button_Cancel.Content = MUI_Close;
            }           
            else if (MsgDef.MsgEnum.ExportLog_OK == _msg)
            {
                textBlock_Msg.Text = MUI_ExportLog_OK;
                button_OK.Visibility = System.Windows.Visibility.Hidden;
                button_Cancel.Visibility = System.Windows.Visibility.Visible;
                button_Cancel.Content = MUI_Close;
            }        
            else if (MsgDef.MsgEnum.ExportLog_Fail == _msg)
            {
                textBlock_Msg.Text = MUI_ExportLog_Fail;
                button_OK.Visibility = System.Windows.Visibility.Hidden;
                button_Cancel.Visibility = System.Windows.Visibility.Visible;
                button_Cancel.Content = MUI_Close;
            }
            else if (MsgDef.MsgEnum.ExportLog_ExcelNotInstall == _msg)
            {
                textBlock_Msg.Text = MUI_ExportLog_ExcelNotInstalled;
                button_OK.Visibility = System.Windows.Visibility.Hidden;
                button_Cancel.Visibility = System.Windows.Visibility.Visible;
                button_Cancel.Content = MUI_Close;
            }
            else if (MsgDef.MsgEnum.ExportLog_ExcelVersionIsNotMatched == _msg)
            {
                textBlock_Msg.Text = MUI_ExportLog_Fail + " " + MUI_ExcelVersionIsNotMatched;
                button_OK.Visibility = System.Windows.Visibility.Hidden;
                button_Cancel.Visibility = System.Windows.Visibility.Visible;
                button_Cancel.Content = MUI_Close;
            }
            else if (MsgDef.MsgEnum.LogSizeReachThreshold == _msg)
            {
                // The threshold shown is the fixed value 100 from 100d.ToString(), which replaces
                // every 0 in the loaded text. With the English default, Log data is more than 0 MB
                // becomes Log data is more than 100 MB.
                textBlock_Msg.Text = MUI_LogSizeReachThreshold.Replace("0", 100d.ToString());
                button_OK.Visibility = System.Windows.Visibility.Hidden;
                button_Cancel.Visibility = System.Windows.Visibility.Visible;
                button_Cancel.Content = MUI_Close;
            }
            else if (MsgDef.MsgEnum.ExportLog_Progress == _msg)
            {
                // Log export progress: unlike data export, the work runs outside this class and
                // signals completion through the public static bExportLogDone.
                textBlock_Msg.Text = MUI_ExportingData + " " + MUI_TakeAWhile;
                button_OK.Visibility = System.Windows.Visibility.Hidden;
                button_Cancel.Visibility = System.Windows.Visibility.Hidden;
                button_Cancel.Content = MUI_Close;
                DispatcherTimer _timerCheckExport = new DispatcherTimer();
                _timerCheckExport.Interval = TimeSpan.FromMilliseconds(1000);
                _timerCheckExport.Tick += new EventHandler((s, a) =>
                {
                    _timerCheckExport.Stop();
                    // Read on the UI thread once per second until other code sets it to true.
                    if (Window_Msg.bExportLogDone == true)
                    {
                        _timerAnimation.Stop();
                        // Consumed here: resetting the flag before closing keeps the next
                        // log-export progress window from closing on its first check.
                        Window_Msg.bExportLogDone = false;
                        this.Dispatcher.Invoke(new ThreadStart(() =>
                        {
                            this.Close();
                        }), System.Windows.Threading.DispatcherPriority.ApplicationIdle, null);
                    }
                    else
                    {
                        if (!_IsUIClosing)
                            _timerCheckExport.Start();
                    }
                });
                _timerCheckExport.Start();
            }
            else if (MsgDef.MsgEnum.ClearLog == _msg)
            {
                // Text is looked up directly rather than through a MUI_ field; Yes is the positive
                // button.
                textBlock_Msg.Text = CommLib.MUISetting.GetMUIString("t_Msg_Clear_Log_Confirm");
                button_OK.Visibility = System.Windows.Visibility.Visible;
                button_OK.Content = MUI_Yes;
                button_Cancel.Content = MUI_No;
            }
            else if (MsgDef.MsgEnum.AnotherUserRunning == _msg)
            {
                // Looked up directly and filled with the product name by replacing each 0
                // character; button_OK is hidden, leaving button_Cancel, labeled Close, as the way
                // out.
                textBlock_Msg.Text = CommLib.MUISetting.GetMUIString("MSG_Another_Account_Console").Replace("0", sProductName);
                button_OK.Visibility = System.Windows.Visibility.Hidden;
                button_OK.Content = MUI_Close;
                button_Cancel.Content = MUI_Close;
            }
            else if (MsgDef.MsgEnum.InvalidAssetTag == _msg)
            {
                // The asset tag and computer name messages are plain notices with a single OK
                // button.
                textBlock_Msg.Text = MUI_InvlaidAssetTag;
                button_OK.Visibility = System.Windows.Visibility.Hidden;
                button_Cancel.Visibility = System.Windows.Visibility.Visible;
                button_Cancel.Content = MUI_OK;
            }
            else if (MsgDef.MsgEnum.InvalidComputerName == _msg)
            {
                textBlock_Msg.Text = MUI_InvlaidComputerName;
                button_OK.Visibility = System.Windows.Visibility.Hidden;
                button_Cancel.Visibility = System.Windows.Visibility.Visible;
                button_Cancel.Content = MUI_OK;
            }
            else if (MsgDef.MsgEnum.OverManaged_PC_MAX == _msg)
            {
                // advInfo[0] is put where the text names the client count; Yes closes with
                // DialogResult true.
                textBlock_Msg.Text = MUI_OverManaged_PC_MAX.Replace("0+-()[]", advInfo[0]);
                button_OK.Visibility = System.Windows.Visibility.Visible;
                button_Cancel.Visibility = System.Windows.Visibility.Visible;
                button_OK.Content = MUI_Yes;
                button_Cancel.Content = MUI_No;                
            }
        }

        /// <summary>
        /// Runs on the worker thread started by the Import branch; its only output is the static
        /// eRetImport, which the UI timer polls.
        /// </summary>
        private void ImportThread()
        {
            eRetImport = MigMgr.MigMgr.Import(_DataPath);
        }

        /// <summary>
        /// Stores the outcome before raising the done flag. If the two lines were swapped, the UI
        /// timer could see the export as done while bRetExport is still false, and report a
        /// successful export as failed.
        /// </summary>
        private void ExportThread()
        {
            bRetExport = MigMgr.MigMgr.Export(_DataPath);
            bRetExportDone = true;
        }        

        /// <summary>
        /// Positive answer: DialogResult true is what a caller of ShowDialog sees, and Close then
        /// ends the window.
        /// </summary>
        private void button_OK_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }

        /// <summary>
        /// Negative answer or dismissal: closes without setting DialogResult, so ShowDialog does
        /// not return true.
        /// </summary>
        private void button_Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
       
        /// <summary>
        /// Runs for every close path, both buttons and self-closing timers alike. For Import it
        /// reports success to the caller, since the only button an import window shows is
        /// button_Cancel, which never sets DialogResult itself.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (MsgDef.MsgEnum.Import == _msg)
            {
                // A failed or still-running import leaves DialogResult unset.
                if (MigErrCode.OK == eRetImport)
                {
                    this.DialogResult = true;
                }
                
            }
            // Set after the result check; from now on each timer tick sees the flag and stops
            // rescheduling, ending the animation and any polling. The worker threads are not
            // stopped.
            _IsUIClosing = true;
        }

        /// <summary>
        /// Has no body; all setup happens in the constructor.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }

        
    }
}
