/*
 * A WPF dialog that creates a software deployment profile or edits an existing one. A profile is
 * one of three kinds: an .exe/.msi installer, a BIOS zip, or a .msu hotfix. Each constructor loads
 * a profile from the manager opened on CommLib.CommDef.DBPath(), and Window_Loaded then fills
 * labels, saved names and models and shows the panel for the profile's type. Radio buttons,
 * checkboxes, the model combo box and the Browse buttons write straight into the shared software
 * profile. Save checks the name, file, BIOS zip content and conditions before storing the profile,
 * and can then hand the chosen client UUIDs to the ApplySoftware delegate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Shapes;
using SysSwMgr;
using Microsoft.Win32;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.IO;
using static ConUI.MsgDef;
using ConRemotObj;
using AssMgr;

namespace ConUI
{
    public partial class Window_AddSoftware : Window
    {
        /// <summary>
        /// Field initializers run before either constructor body, so every localized label is read
        /// once per window instance; the trailing comment gives the default text for each key.
        /// </summary>
        string MUI_SWD_PackageName = CommLib.MUISetting.GetMUIString("MUI_SWD_PackageName"); // "Package Information";
        string MUI_SWD_PackageType = CommLib.MUISetting.GetMUIString("MUI_SWD_PackageType"); // "Package Type";
        string MUI_SWD_PackageSetting = CommLib.MUISetting.GetMUIString("MUI_SWD_PackageSetting"); // "Package Setting";
        string MUI_BIOSSettings = CommLib.MUISetting.GetMUIString("MUI_SWD_PackageSetting");//"BIOS Settings";
        string MUI_HotfixSettings = CommLib.MUISetting.GetMUIString("MUI_SWD_PackageSetting");//"Hotfix Settings";
        string MUI_InstallFile_Software = CommLib.MUISetting.GetMUIString("MUI_SWD_SelectFile"); // "Select File";
        string MUI_InstallFile_BIOS = CommLib.MUISetting.GetMUIString("MUI_SWD_SelectFile"); // "Select File";
        string MUI_InstallFile_Hotfix = CommLib.MUISetting.GetMUIString("MUI_SWD_SelectFile"); // "Select File";
        string MUI_SWD_InstallCommand = CommLib.MUISetting.GetMUIString("MUI_SWD_InstallCommand"); // "Installation Command:";
        /// <summary>
        /// The localized example text always gets " /quiet" appended, and Window_Loaded shows the
        /// result under the installation command box.
        /// </summary>
        string MUI_SWD_EX = CommLib.MUISetting.GetMUIString("MUI_SWD_EX")+ " /quiet"; // "Example: file_name /AdminFile AdminFile.aip /qn";
        string MUI_SelectModel = CommLib.MUISetting.GetMUIString("MUI_SWD_SelModel"); // "Select Model:";
        string MUI_SWD_Condition = CommLib.MUISetting.GetMUIString("MUI_SWD_Condition"); // "Conditions";
        string MUI_SWD_Platform = CommLib.MUISetting.GetMUIString("MUI_SWD_Platform"); // "Processor Platform:";
        string MUI_SWD_OS = CommLib.MUISetting.GetMUIString("MUI_SWD_OS"); // "Operating System: ";

        string MUI_Browse = CommLib.MUISetting.GetMUIString("MUI_SWD_Browse"); // "Browse...";
        string MUI_Save = CommLib.MUISetting.GetMUIString("t_Save"); // "Save";
        string MUI_Cancel = CommLib.MUISetting.GetMUIString("t_Cancel"); // "Cancel";

        string MUI_SWD_WindowsLater = CommLib.MUISetting.GetMUIString("MUI_SWD_WindowsLater"); // "Windows 8.1 or later"

        string MUI_SWD_Software = CommLib.MUISetting.GetMUIString("MUI_SWD_Software");// "Software"
        /// <summary>
        /// The BIOS radio label is a literal, so it reads the same in every language.
        /// </summary>
        string MUI_SWD_BIOS = "BIOS";  // "BIOS";
        string MUI_SWD_Hotfix = CommLib.MUISetting.GetMUIString("MUI_SWD_Hotfix");  // "Hotfix";
        public string NewSoftwareName = string.Empty;
        /// <summary>
        /// These two strings title the client-picker dialog that Save opens after a successful
        /// save.
        /// </summary>
        private string MUI_SelectClients = CommLib.MUISetting.GetMUIString("t_SelectClient");   // "Select Clients";
        private string MUI_SWD_Title = CommLib.MUISetting.GetMUIString("MUI_SWD_Title");   // "Software Deployment";
        /// <summary>
        /// BIOS Model Collection
        /// </summary>
        private Dictionary<string, string> biosModelCollection;

        /// <summary>
        /// BIOS Model Collection
        /// </summary>
        private List<string> biosModelCollections;

        /// <summary>
        /// Exist software list
        /// </summary>
        private List<string> existSoftwareList;

        /// <summary>
        /// Apply pre-defined software to selected offline clients
        /// </summary>
        private Window1.ApplySoftware _ApplySoftware = null;

        /// <summary>
        /// software is the working profile that every handler in the window writes into and Save
        /// validates and stores; softwareOld is the state handed to EditProfile as the old profile
        /// and used to allow an unchanged name in edit mode.
        /// </summary>
        private SysSwMgr.SoftwareProfile software = null;
        private SysSwMgr.SoftwareProfile softwareOld = null;

        /// <summary>
        /// editMode is set only by the edit constructor; it lets Save keep the profile's own name
        /// and makes Save call EditProfile instead of NewProfile.
        /// </summary>
        private SysSwMgr.ISoftwaresProfileMgr mySoftwareProfileMgr = null;
        private bool editMode = false;

        private  string cache_tbx_PolicyName;
        private string cache_gsx_InstallerCommand;

        // 枚举错误类型
        public enum ErrorMsgs
        {
            /// <summary>
            /// Non means no error: ShowErrMsg shows nothing for it and returns false, while each
            /// other value maps to its own MsgEnum message.
            /// </summary>
            Non,
            BIOS_model_not_select,
            OS_type_not_select,
            Platform_not_select,
            Package_name_empty,
            Package_name_invalid,
            Package_name_exist,
            File_path_fail,
            BIOS_FORMAT_NOT_CORRECT
        }

        /// <summary>
        /// Constructor of Window 
        /// Opens the window to create a new policy.
        /// </summary>
        public Window_AddSoftware(Window1.ApplySoftware ApplySoftware)
        {
            // The named controls exist only after InitializeComponent, so it must run before the
            // label assignments below.
            InitializeComponent();
            Title = Window1._Caption;
            _ApplySoftware = ApplySoftware;
            // The manager and the profile come from the same database path that Save later uses to
            // build sourceCopyPath.
            mySoftwareProfileMgr = SoftwareFactory.GetSoftwareProfileMgr(CommLib.CommDef.DBPath());

            // With no name, QueryProfile supplies the profile for a new entry, and softwareOld is
            // a fresh SoftwareProfile because there is no earlier state to replace.
            software = mySoftwareProfileMgr.QueryProfile();
            softwareOld = new SoftwareProfile();

            // init software BIOS Model Collection
            biosModelCollection = new Dictionary<string, string>();
            
            // 软件选择中的browser字的国际化
            gsb_InstallerName.Content = MUI_Browse;
            gbb_InstallerName.Content = MUI_Browse;
            ghb_InstallerName.Content = MUI_Browse;
            btn_Save.Content = MUI_Save;
            btn_Cancel.Content = MUI_Cancel;
            gh_InstallerCodition1OS81orlater.Content = MUI_SWD_WindowsLater;
            gs_InstallerCodition1OS81orlater.Content = MUI_SWD_WindowsLater;

            // radio select senction
            Radio_Software.Content = MUI_SWD_Software;
            Radio_BIOS.Content = MUI_SWD_BIOS;
            Radio_Hotfix.Content = MUI_SWD_Hotfix;
        }
       
        /// <summary>
        /// Constructor of Window
        /// 
        /// The purpose of this constructor is to open a window to edit a specified policy.
        /// </summary>
        /// <param name="currentSelectedSoftware"></param>
        public Window_AddSoftware(string currentSelectedSoftware, Window1.ApplySoftware ApplySoftware)
        {
            InitializeComponent();
            Title = Window1._Caption;
            _ApplySoftware = ApplySoftware;
            mySoftwareProfileMgr = SoftwareFactory.GetSoftwareProfileMgr(CommLib.CommDef.DBPath());

            // edit software
            software = mySoftwareProfileMgr.QueryProfile(currentSelectedSoftware);
            // softwareOld is built from the loaded profile before any handler changes software, so
            // it still holds the stored name when Save runs.
            softwareOld = new SoftwareProfile(software);
            editMode = true;

            gsb_InstallerName.Content = MUI_Browse;
            gbb_InstallerName.Content = MUI_Browse;
            ghb_InstallerName.Content = MUI_Browse;
            btn_Save.Content = MUI_Save;
            btn_Cancel.Content = MUI_Cancel;
            gh_InstallerCodition1OS81orlater.Content = MUI_SWD_WindowsLater;
            gs_InstallerCodition1OS81orlater.Content = MUI_SWD_WindowsLater;
            Radio_Software.Content = MUI_SWD_Software;
            Radio_BIOS.Content = MUI_SWD_BIOS;
            Radio_Hotfix.Content = MUI_SWD_Hotfix;
        }

        /// <summary>
        /// First Method to be called.
        /// 
        /// Reference to window initialize
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The TextBlock captions are filled here rather than in the constructor, so they are
            // set once the window has loaded.
            text_PackageName.Text = MUI_SWD_PackageName;
            text_PackageType.Text = MUI_SWD_PackageType;
            text_PackageSettings.Text = MUI_SWD_PackageSetting;
            text_BIOSSettings.Text = MUI_BIOSSettings;
            text_HotfixSettings.Text = MUI_HotfixSettings;
            text_InstallFileSoftware.Text = MUI_InstallFile_Software;
            text_InstallFile_BIOS.Text = MUI_InstallFile_BIOS;
            text_InstallFile_Hotfix.Text = MUI_InstallFile_Hotfix;
            text_InstallationCommand.Text = MUI_SWD_InstallCommand;
            text_InstallationCommandExample.Text = MUI_SWD_EX;
            text_SelectModel.Text = MUI_SelectModel;
            text_ConditionTarget_Software.Text = MUI_SWD_Condition;
            text_ConditionTarget_Hotfix.Text = MUI_SWD_Condition;
            text_ProcessorPlatform_Hotfix.Text = MUI_SWD_Platform;
            text_ProcessorPlatform_Software.Text = MUI_SWD_Platform;
            text_OperatingSystem_Hotfix.Text = MUI_SWD_OS;
            text_OperatingSystem_Software.Text = MUI_SWD_OS;

            // Save compares the entered name against this list, so it is loaded before the user
            // can press Save.
            existSoftwareList = mySoftwareProfileMgr.GetAllProfileName();

            // radio select senction
            if (software.type == SoftwareProfile.softwareType.None)
            {
                software.type = SoftwareProfile.softwareType.Software;
            }
            else
            {
                // For a typed profile, ChangeUI shows the matching grid and checks the matching
                // radio button, and SetUI then copies that kind's stored values into the controls.
                switch (software.type)
                {
                    // software
                    case SoftwareProfile.softwareType.Software:
                        ChangeUI(SoftwareProfile.softwareType.Software);
                        SetUI(SoftwareProfile.softwareType.Software);
                        break;

                    // BIOS
                    case SoftwareProfile.softwareType.BIOS:
                        ChangeUI(SoftwareProfile.softwareType.BIOS);
                        SetUI(SoftwareProfile.softwareType.BIOS);
                        break;

                    // Hotfix
                    case SoftwareProfile.softwareType.Hotfix:
                        ChangeUI(SoftwareProfile.softwareType.Hotfix);
                        SetUI(SoftwareProfile.softwareType.Hotfix);
                        break;
                }
            }

            // The model choices come from the system-info asset manager on the same database path.
            IAssMgrFactory assMgrF = new AssMgrFactory();
            IAssMgr am = assMgrF.CreateAssMgr();
            string DBPath = CommLib.CommDef.DBPath();
            ISysInfoAssMgr sysInfoAssMgr = am.GetSysInfoAssMgr(DBPath);
            List<string> modelLtr = sysInfoAssMgr.GetAllChoose(AssInfoConst.AssSysInfoCondition.Model);

            foreach (string model in modelLtr)
            {
                gb_ComboModelSelection.Items.Add(model.ToString());

                // The match ignores case, so a stored model "abc-12" selects the list item
                // "ABC-12"; IndexOf gives the position of the first entry equal to that item.
                if (model.ToString().ToLower().Equals(software._bios.b_model.ToLower()))
                {
                    gb_ComboModelSelection.SelectedIndex = modelLtr.IndexOf(model);
                }
            }

            // If no item matched the stored model, the first model is selected, so the combo box
            // always has a selection whenever the list is not empty.
            if (gb_ComboModelSelection.Items.Count != 0 && gb_ComboModelSelection.SelectedIndex < 0)
            {
                gb_ComboModelSelection.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Automatically change size according to window initialize size
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The command box follows the window width with a 110 pixel margin; for example, a
            // 600-wide window gives a 490-wide box.
            double r_w = this.Width;
            gsx_InstallerCommand.Width = r_w - 110;
        }

        /// <summary>
        /// Close the window
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
        }

        /// <summary>
        /// Cancel to edit policy
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_Cancel_Click(object sender, RoutedEventArgs e)
        {
            // A false DialogResult tells the caller of ShowDialog that nothing was saved.
            this.DialogResult = false;
            this.Close();
        }

        /// <summary>
        /// Check file name string
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        private bool ContainInvalidFileTaskName(string str)
        {
            // "\/:*?<>|/""
            string regexToFind = @"\\/:\*\?<>|""";
            // The character class matches any one of backslash, slash, colon, asterisk, question
            // mark, angle brackets, pipe or double quote; for example, "setup:v2" is rejected and
            // "setup v2" passes.
            string pattern = string.Format("[{0}]+", regexToFind);
            return Regex.Match(str, pattern).Success;
        }

        /// <summary>
        /// Event function
        /// save policys and edit policys
        /// assign policys to clients      
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_Save_Click(object sender, RoutedEventArgs e)
        {
            // ShowErrMsg returns true for every value other than Non, so each failed check below
            // shows its message and ends the save.
            string packageName = tbx_PolicyName.Text;
            if (packageName == "")
            {
                if (ShowErrMsg(Window_AddSoftware.ErrorMsgs.Package_name_empty))
                {
                    return;
                }
            }
            else
            {
                // The invalid-character test runs on the untrimmed text, and the name is trimmed
                // only after it passes.
                if (ContainInvalidFileTaskName(tbx_PolicyName.Text))
                {
                    if (ShowErrMsg(Window_AddSoftware.ErrorMsgs.Package_name_invalid))
                    {
                        tbx_PolicyName.SelectAll();
                        tbx_PolicyName.Focus();
                    }
                    return;
                }
            }

            // The trimmed name is stored in the profile before the duplicate check, so " Tool "
            // and "Tool" count as the same name.
            software.name = tbx_PolicyName.Text.ToString().Trim();
            // check whether name is exist.
            for (int i = 0; i < existSoftwareList.Count; ++i)
            {
                // In edit mode a name that matches the profile's own old name, ignoring case, is
                // allowed; any other case-insensitive match with a saved name stops the save.
                if (software.name.ToLower() == softwareOld.name.ToLower() && editMode)
                {
                }
                else if (software.name.ToLower() == existSoftwareList[i].ToLower())
                {
                    if (ShowErrMsg(Window_AddSoftware.ErrorMsgs.Package_name_exist))
                    {
                        return;
                    }
                }
            }

            // check if file path is valid.
            bool IsfileValid = false;
            string packagePath = "";
            string fileName = "";
            try
            {
                // The path checked comes from the profile, which the Browse buttons or SetUI
                // filled, not from text typed into the path boxes; the box text is copied into the
                // profile only further down.
                if (software.type == SoftwareProfile.softwareType.Software)
                {
                    packagePath = software._software.s_filePath;
                    IsfileValid = File.Exists(software._software.s_filePath);
                }
                if (software.type == SoftwareProfile.softwareType.BIOS)
                {
                    packagePath = software._bios.b_filePath;
                    IsfileValid = File.Exists(software._bios.b_filePath);
                }
                if (software.type == SoftwareProfile.softwareType.Hotfix)
                {
                    packagePath = software._hotfix.h_filePath;
                    IsfileValid = File.Exists(software._hotfix.h_filePath);
                }
               
                // An exception from the path calls is caught and discarded, leaving fileName empty
                // and IsfileValid at its value so far.
                fileName = System.IO.Path.GetFileName(packagePath);
            }
            catch (Exception ex)
            {
            }

            // The copy target is built even when the file check then fails; for example, a
            // database path D:\Data, name Tool and file setup.exe give D:\Data\Software
            // Deployment\Source\Tool\setup.exe.
            software.sourceCopyPath = System.IO.Path.Combine(CommLib.CommDef.DBPath(), "Software Deployment\\Source\\" + software.name + "\\" + fileName);
            if (!IsfileValid)
            {
                if (ShowErrMsg(Window_AddSoftware.ErrorMsgs.File_path_fail))
                {
                    return;
                }
            }

            // A BIOS zip is accepted only if some entry name contains "Flash.bat"; the test is a
            // case-sensitive substring, so "pkg/Flash.bat" passes and "flash.bat" does not.
            if (software.type == SoftwareProfile.softwareType.BIOS)
            {
                List<string> fileList = CommLib.ZipEng.GetZipEntries(software._bios.b_filePath);
                bool isFlashBat = false;
                foreach (string filename in fileList)
                {
                    if (filename.Contains("Flash.bat"))
                    {
                        isFlashBat = true;
                        break;
                    }
                }

                if (!isFlashBat)
                {
                    if (ShowErrMsg(Window_AddSoftware.ErrorMsgs.BIOS_FORMAT_NOT_CORRECT))
                    {
                        return;
                    }
                }
            }

            //save
            software._software.s_filePath = gsx_InstallerName.Text.ToString();
            software._software.s_command = gsx_InstallerCommand.Text.ToString();
            software._bios.b_filePath = gbx_InstallerName.Text.ToString();
            software._bios.b_model = gb_ComboModelSelection.Text.ToString();
            software._hotfix.h_filePath = ghx_InstallerName.Text.ToString();
            // Hotfix packages always get this fixed command, since the hotfix panel offers no
            // command box.
            software._hotfix.h_command = "/quiet /norestart";

            // check part is over save data.
            // Generate Structure.
            softwareDeployStructure genSoftwareStructure = new softwareDeployStructure(software);

            if (ShowErrMsg(genSoftwareStructure.GetConditionErrorCheck()))
            {
                return;
            }

            ISoftwaresProfileMgr mySoftwareProfileMgr = SoftwareFactory.GetSoftwareProfileMgr(CommLib.CommDef.DBPath());
            // Edit mode replaces the stored softwareOld entry with software, while a new profile
            // is added through NewProfile.
            if (editMode)
            {
                mySoftwareProfileMgr.EditProfile(softwareOld, software);
            }
            else
            {
                //Make dir and copy to
                mySoftwareProfileMgr.NewProfile(software, false);
             }
            // The deploy-now prompt appears only when Window1._Managed_AgList holds at least one
            // entry; otherwise the window closes straight after saving.
            if (Window1._Managed_AgList.Count > 0)
            {
                Window_Msg window_Msg = new Window_Msg(MsgEnum.SoftwareSave_DeployNow, MsgType.Success, new List<string> { });
                // The prompt is modal, and only a true result goes on to client selection.
                if (window_Msg.ShowDialog().Value)
                {
                    // 选择客户端的操作
                    UserGroup userGrp = new UserGroup(MUI_SWD_Title,MUI_SelectClients, false, CommLib.UserGroupType.SoftwareDeployment, null, software);
                    userGrp.ShowDialog();
                    List<string> IPList = UserGroup.userChecked;
                    List<string> UUIDList = UserGroup.userChecked_UUID;

                    // Software is applied only when the picker was confirmed and at least one
                    // client UUID was checked.
                    if (userGrp.DialogResult == true && UUIDList.Count != 0)
                    {
                        try
                        {
                            if (UUIDList.Count > 0 && _ApplySoftware != null)
                            {
                                // The UUIDs are copied into a new list so the delegate keeps its
                                // own list after UserGroup.ClearList runs below.
                                List<string> ff = new List<string>();
                                ff.AddRange(UUIDList);
                                _ApplySoftware(software.name, ff);
                            }
                        }
                        catch (Exception exc)
                        {
                            // An exception from the apply callback is caught and discarded, so the
                            // window still closes with DialogResult true.
                            exc.ToString();
                        }
                    }

                    // The static selection lists are reset whether or not anything was applied, so
                    // the next picker starts empty.
                    UserGroup.ClearList();
                }
            }
          
            // True tells the caller that a profile was stored.
            this.DialogResult = true;
            this.Close();
        }

        /// <summary>
        /// Show exist an error while creating policy
        /// </summary>
        /// <param name="ert"></param>
        /// <returns></returns>
        private bool ShowErrMsg(Window_AddSoftware.ErrorMsgs ert)
        {
            // Each error value is mapped to a MsgEnum message and shown in a modal failure dialog
            // with an empty target list; the return value tells the caller whether a message was
            // shown.
            bool isMsgShow = false;
            List<string> targets = new List<string>();
            MsgEnum my_existErrorMsg = MsgEnum.Null; 

            switch (ert)
            {
                case Window_AddSoftware.ErrorMsgs.OS_type_not_select:
                    my_existErrorMsg = MsgEnum.SoftwareSupportOSFail;
                    break;

                case Window_AddSoftware.ErrorMsgs.Platform_not_select:
                    my_existErrorMsg = MsgEnum.SoftwareSupportPlatformFail;
                    break;

                case Window_AddSoftware.ErrorMsgs.BIOS_model_not_select:
                    my_existErrorMsg = MsgEnum.SoftwareModelEmpty;
                    break;

                case Window_AddSoftware.ErrorMsgs.Package_name_empty:
                    my_existErrorMsg = MsgEnum.SoftwareNameEmpty;
                    break;

                case Window_AddSoftware.ErrorMsgs.Package_name_invalid:
                    my_existErrorMsg = MsgEnum.SoftwareNameInvalid;
                    break;

                case Window_AddSoftware.ErrorMsgs.Package_name_exist:
                    my_existErrorMsg = MsgEnum.SoftwareNameExist;
                    break;

                case Window_AddSoftware.ErrorMsgs.File_path_fail:
                    my_existErrorMsg = MsgEnum.SoftwareFilePathFail;
                    break;
                case Window_AddSoftware.ErrorMsgs.BIOS_FORMAT_NOT_CORRECT:
                    my_existErrorMsg = MsgEnum.BIOS_FORMAT_NOT_CORRECT;
                    break;
                case Window_AddSoftware.ErrorMsgs.Non:
                    break;
            }

            // no problem
            if (ert != Window_AddSoftware.ErrorMsgs.Non)
            {
                // have problem
                Window_Msg window_Msg = new Window_Msg(my_existErrorMsg, MsgType.Fail, targets);
                // The dialog is modal, so the caller returns only after the user dismisses the
                // message.
                window_Msg.ShowDialog();
                isMsgShow = true;
            }

            return isMsgShow;
        }

        /// <summary>
        /// Allow to modify exist package task 
        /// </summary>
        private void ModifyExistSoftware()
        {

        }

        private void tb_PolicyName_SizeChanged(object sender, SizeChangedEventArgs e)
        {

        }

        /// <summary>
        /// Each checkbox handler pair keeps one boolean condition of the installer profile in step
        /// with its box. SetUI sets IsChecked, which raises these events and writes the same value
        /// back.
        /// </summary>
        private void gs_InstallerCodition1OS7_Checked(object sender, RoutedEventArgs e)
        {
            software._software.s_w7 = true;
        }

        private void gs_InstallerCodition1OS7_Unchecked(object sender, RoutedEventArgs e)
        {
            software._software.s_w7 = false;
        }

        private void gs_InstallerCodition1OS8_Checked(object sender, RoutedEventArgs e)
        {
            software._software.s_w8 = true;
        }

        private void gs_InstallerCodition1OS8_Unchecked(object sender, RoutedEventArgs e)
        {
            software._software.s_w8 = false;
        }

        private void gs_InstallerCodition1OS81orlater_Checked(object sender, RoutedEventArgs e)
        {
            software._software.s_w81later = true;
        }

        private void gs_InstallerCodition1OS81orlater_Unchecked(object sender, RoutedEventArgs e)
        {
            software._software.s_w81later = false;
        }

        private void gs_InstallerCodition1x86_Checked(object sender, RoutedEventArgs e)
        {
            software._software.s_x86 = true;
        }

        private void gs_InstallerCodition1x64_Checked(object sender, RoutedEventArgs e)
        {
            software._software.s_x64 = true;
        }

        private void gs_InstallerCodition1x86_Unchecked(object sender, RoutedEventArgs e)
        {
            software._software.s_x86 = false;
        }

        private void gs_InstallerCodition1x64_Unchecked(object sender, RoutedEventArgs e)
        {
            software._software.s_x64 = false;
        }

        /// <summary>
        /// The hotfix checkboxes mirror the installer ones but write into the hotfix part of the
        /// profile.
        /// </summary>
        private void gh_InstallerCodition1x86_Checked(object sender, RoutedEventArgs e)
        {
            software._hotfix.h_x86 = true;
        }

        private void gh_InstallerCodition1x64_Checked(object sender, RoutedEventArgs e)
        {
            software._hotfix.h_x64 = true;
        }

        private void gh_InstallerCodition1x86_Unchecked(object sender, RoutedEventArgs e)
        {
            software._hotfix.h_x86 = false;
        }

        private void gh_InstallerCodition1x64_Unchecked(object sender, RoutedEventArgs e)
        {
            software._hotfix.h_x64 = false;
        }

        private void gh_InstallerCodition1OS7_Checked(object sender, RoutedEventArgs e)
        {
            software._hotfix.h_w7 = true;
        }

        private void gh_InstallerCodition1OS8_Checked(object sender, RoutedEventArgs e)
        {
            software._hotfix.h_w8 = true;
        }

        private void gh_InstallerCodition1OS7_Unchecked(object sender, RoutedEventArgs e)
        {
            software._hotfix.h_w7 = false;
        }

        private void gh_InstallerCodition1OS8_Unchecked(object sender, RoutedEventArgs e)
        {
            software._hotfix.h_w8 = false;
        }

        private void gh_InstallerCodition1OS81orlater_Checked(object sender, RoutedEventArgs e)
        {
            software._hotfix.h_w81later = true;
        }

        private void gh_InstallerCodition1OS81orlater_Unchecked(object sender, RoutedEventArgs e)
        {
            software._hotfix.h_w81later = false;
        }

        /// <summary>
        /// The selected model is written into the BIOS part of the profile as the user changes it,
        /// and Save reads the combo box text again before storing.
        /// </summary>
        private void gb_ComboModelSelection_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            software._bios.b_model = gb_ComboModelSelection.Text.ToString();
        }

        /// <summary>
        /// Each radio handler sets the type and points sourcePath at that kind's stored file, then
        /// ChangeUI shows the matching panel and SetUI fills it from the profile.
        /// </summary>
        private void Radio_Software_Click(object sender, RoutedEventArgs e)
        {
            software.type = SoftwareProfile.softwareType.Software;
            software.sourcePath = software._software.s_filePath;
            ChangeUI(SoftwareProfile.softwareType.Software);
            SetUI(SoftwareProfile.softwareType.Software);
        }

        private void Radio_BIOS_Click(object sender, RoutedEventArgs e)
        {
            software.type = SoftwareProfile.softwareType.BIOS;
            software.sourcePath = software._bios.b_filePath;
            ChangeUI(SoftwareProfile.softwareType.BIOS);
            SetUI(SoftwareProfile.softwareType.BIOS);
        }

        private void Radio_Hotfix_Click(object sender, RoutedEventArgs e)
        {
            software.type = SoftwareProfile.softwareType.Hotfix;
            software.sourcePath = software._hotfix.h_filePath;
            ChangeUI(SoftwareProfile.softwareType.Hotfix);
            SetUI(SoftwareProfile.softwareType.Hotfix);
        }

        /// <summary>
        /// Exactly one radio button ends up checked and one grid visible; the other grids are
        /// Hidden rather than Collapsed, so they keep their layout space.
        /// </summary>
        private void ChangeUI(SoftwareProfile.softwareType type)
        {
            switch (type)
            {
                case SoftwareProfile.softwareType.Software:
                    software.type = SoftwareProfile.softwareType.Software;
                    Radio_Software.IsChecked = true;
                    Radio_BIOS.IsChecked = false;
                    Radio_Hotfix.IsChecked = false;
                    Grid_Software.Visibility = System.Windows.Visibility.Visible;
                    Grid_BIOS.Visibility = System.Windows.Visibility.Hidden;
                    Grid_Hotfix.Visibility = System.Windows.Visibility.Hidden;
                    break;

                case SoftwareProfile.softwareType.BIOS:
                    software.type = SoftwareProfile.softwareType.BIOS;
                    Radio_Software.IsChecked = false;
                    Radio_BIOS.IsChecked = true;
                    Radio_Hotfix.IsChecked = false;
                    Grid_Software.Visibility = System.Windows.Visibility.Hidden;
                    Grid_BIOS.Visibility = System.Windows.Visibility.Visible;
                    Grid_Hotfix.Visibility = System.Windows.Visibility.Hidden;
                    break;

                case SoftwareProfile.softwareType.Hotfix:
                    software.type = SoftwareProfile.softwareType.Hotfix;
                    Radio_Software.IsChecked = false;
                    Radio_BIOS.IsChecked = false;
                    Radio_Hotfix.IsChecked = true;
                    Grid_Software.Visibility = System.Windows.Visibility.Hidden;
                    Grid_BIOS.Visibility = System.Windows.Visibility.Hidden;
                    Grid_Hotfix.Visibility = System.Windows.Visibility.Visible;
                    break;
            }
        }

        /// <summary>
        /// SetUI fills only the selected kind's controls; the other panels keep whatever they
        /// showed before.
        /// </summary>
        private void SetUI(SoftwareProfile.softwareType type)
        {
            // A profile whose name equals XMLSoftwareProfileMgr.DefaultName leaves the name box
            // untouched, so that name is never shown to the user.
            if (!software.name.Equals(SysSwMgr.XMLSoftwareProfileMgr.DefaultName))
            {
                tbx_PolicyName.Text = software.name;
            }
            switch (type)
            {
                case SoftwareProfile.softwareType.Software:
                    gsx_InstallerName.Text = software._software.s_filePath;
                    gsx_InstallerCommand.Text = software._software.s_command;
                    gs_InstallerCodition1x86.IsChecked = software._software.s_x86;
                    gs_InstallerCodition1x64.IsChecked = software._software.s_x64;
                    gs_InstallerCodition1OS7.IsChecked = software._software.s_w7;
                    gs_InstallerCodition1OS8.IsChecked = software._software.s_w8;
                    gs_InstallerCodition1OS81orlater.IsChecked = software._software.s_w81later;
                    break;

                case SoftwareProfile.softwareType.BIOS:
                    gbx_InstallerName.Text = software._bios.b_filePath;
                    break;

                case SoftwareProfile.softwareType.Hotfix:
                    ghx_InstallerName.Text = software._hotfix.h_filePath;
                    gh_InstallerCodition1x86.IsChecked = software._hotfix.h_x86;
                    gh_InstallerCodition1x64.IsChecked = software._hotfix.h_x64;
                    gh_InstallerCodition1OS7.IsChecked = software._hotfix.h_w7;
                    gh_InstallerCodition1OS8.IsChecked = software._hotfix.h_w8;
                    gh_InstallerCodition1OS81orlater.IsChecked = software._hotfix.h_w81later;
                    break;
            }
        }

        /// <summary>
        /// Set software installer file
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gsb_InstallerName_Click(object sender, RoutedEventArgs e)
        {
            // The dialog starts at c:\ unless the profile already has an installer path, in which
            // case that stored path is passed as InitialDirectory.
            string initialDirectory = @"c:\";
            if (!software._software.s_filePath.Equals(""))
            {
                initialDirectory = software._software.s_filePath;
            }
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.InitialDirectory = initialDirectory;
            // RestoreDirectory puts the process's current directory back after the dialog closes.
            dialog.RestoreDirectory = true;
            // The first filter entry accepts both .exe and .msi files; the other two limit the
            // list to one extension.
            dialog.Filter = "Installer files (*.exe)(*.msi)|*.exe;*.msi|exe (*.exe)|*.exe;|msi (*.msi)|*.msi;";
            if (dialog.ShowDialog() == true)
            {
                // A chosen file updates the text box, the installer path and sourcePath together;
                // cancelling the dialog changes nothing.
                gsx_InstallerName.Text = dialog.FileName;
                software._software.s_filePath = dialog.FileName;
                software.sourcePath = software._software.s_filePath;
            }
        }

        /// <summary>
        /// Set hotfix installer file
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ghb_InstallerName_Click(object sender, RoutedEventArgs e)
        {
            string initialDirectory = @"c:\";
            if (!software._hotfix.h_filePath.Equals(""))
            {
                initialDirectory = software._hotfix.h_filePath;
            }
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.InitialDirectory = initialDirectory;
            dialog.RestoreDirectory = true;
            // Hotfix packages are limited to .msu files.
            dialog.Filter = "Hotfix files (*.msu)|*.msu;";
            if (dialog.ShowDialog() == true)
            {
                ghx_InstallerName.Text = dialog.FileName;
                software._hotfix.h_filePath = dialog.FileName;
                software.sourcePath = software._hotfix.h_filePath;
            }
        }

        /// <summary>
        /// Set BIOS package file
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gbb_InstallerName_Click(object sender, RoutedEventArgs e)
        {
            string initialDirectory = @"c:\";
            if (!software._bios.b_filePath.Equals(""))
            {
                initialDirectory = software._bios.b_filePath;
            }
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.InitialDirectory = initialDirectory;
            dialog.RestoreDirectory = true;
            // BIOS packages must be zip files, because Save reads the zip's entries to look for
            // Flash.bat.
            dialog.Filter = "Zip files (*.zip)|*.zip;";
            if (dialog.ShowDialog() == true)
            {
                gbx_InstallerName.Text = dialog.FileName;
                software._bios.b_filePath = dialog.FileName;
                software.sourcePath = software._bios.b_filePath;
            }
        }

        private void MyTextChanged(object sender, TextChangedEventArgs e)
        {

        }
    }
}
