/*
 * Lists the stored software deployment profiles, shows the details of the selected one and lets
 * the operator add, edit, delete and deploy them. The constructor loads the button images and
 * localized text, then opens the profile manager on the database path. LoadAllProfile builds the
 * list box from that manager and switches between the empty-state prompt and the details panel.
 * Selecting an item runs ListBox_Software_SelectionChanged, which sets currentSelectedSoftware and
 * fills the details through SetSoftwareInfo. Add, edit and delete open modal windows and then
 * reload the list, while deploy gathers client UUIDs from a UserGroup dialog and passes them to
 * the owner's ApplySoftware delegate.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using SysSwMgr;
using CommLib;
using static ConUI.MsgDef;
using dBAccess;
using System.IO;

namespace ConUI
{
    /// <summary>
    /// SoftwareControl.xaml 的互動邏輯
    /// </summary>
    public partial class SoftwareControl : UserControl
    {
        /// <summary>
        /// Profile name the edit, delete and deploy actions act on, read from the selected item's
        /// GroupName; the edit and delete handlers do nothing while it is the empty string.
        /// </summary>
        private string currentSelectedSoftware = "";
        public static string _CurrentSupervisorPwd = string.Empty;
        public static SortedDictionary<string, string> _SoftwareList = new SortedDictionary<string, string>();
        /// <summary>
        /// Set from QueryProfile after an add or edit; the details panel is filled from the list
        /// item's own softwareInfo, not from this field.
        /// </summary>
        SoftwareProfile mySoftware = null;
        /// <summary>
        /// Profile store opened in the constructor and used by every list rebuild and every delete.
        /// If creating it throws, the constructor logs the error and this stays null, so
        /// LoadAllProfile must not run before a successful constructor.
        /// </summary>
        ISoftwaresProfileMgr mySoftwareProfileMgr = null;
        /// <summary>
        /// Deployment callback supplied by the owning window; it is passed to the add and edit
        /// windows, and the deploy handler calls it with the profile name and the chosen client
        /// UUIDs, skipping the call when it is null.
        /// </summary>
        private Window1.ApplySoftware _ApplySoftware = null;

        #region MUI
        /// <summary>
        /// English defaults; GetMUIText replaces only some of them, so the rest keep this text.
        /// </summary>
        private string MUI_Deploy = "Deploy policy";
        private string MUI_SelectClients = "Select the client(s)";
        private string MUI_AddPolicy = "Add a policy";
        private string MUI_DeletePolicy = "Delete the selected policy";
        private string MUI_EditPolicy = "Edit the selected policy";
        private string MUI_DeployPolicy = "Deploy the selected policy to agents";
        private string MUI_EnableGeneral = "Enable general settings control";
        private string MUI_EnableSecurity = "Enable security control";
        private string MUI_EnableGreen = "Enable green control";
        private string MUI_EnableBIOS = "Enable BIOS control";
        private string MUI_EnableDevice = "Enable device control";
        private string MUI_Save = "Save";

        /// <summary>
        /// These start empty, so the tooltips and labels that use them stay blank until
        /// SetMUILayout has run GetMUIText.
        /// </summary>
        private string MUI_SWD_Add = "";
        private string MUI_SWD_Del = "";
        private string MUI_SWD_Modify = "";
        private string MUI_SWD_DeployTo = "";
        private string MUI_SWD_PackageType = "";
        private string MUI_SWD_Software = "";
        private string MUI_SWD_Hotfix = "";
        private string MUI_SWD_Browse = "";
        private string MUI_SWD_InstallCommand = "";
        private string MUI_SWD_Condition = "";
        private string MUI_SWD_OS = "";
        private string MUI_SWD_WindowsLater = "";
        private string MUI_SWD_PackageName = "";
        private string MUI_SWD_SelectFile = "";
        private string MUI_SWD_SelModel = "";
        private string MUI_SWD_Platform = "";
        private string MUI_SWD_Title = "";
        
        /// <summary>
        /// Reads each localized string by its resource key; MUI_AddPolicy through MUI_EnableDevice
        /// are never reloaded and keep their defaults.
        /// </summary>
        public void GetMUIText()
        {
            MUI_Deploy = MUISetting.GetMUIString("t_DeployPolicy1");
            MUI_SelectClients = MUISetting.GetMUIString("t_SelectClient");
            MUI_SWD_Add = MUISetting.GetMUIString("MUI_SWD_Add");
             MUI_SWD_Del = MUISetting.GetMUIString("MUI_SWD_Del");
             MUI_SWD_Modify = MUISetting.GetMUIString("MUI_SWD_Modify");
             MUI_SWD_DeployTo = MUISetting.GetMUIString("MUI_SWD_DeployTo");
             MUI_Save = MUISetting.GetMUIString("t_Save");

             MUI_SWD_PackageType = MUISetting.GetMUIString("MUI_SWD_PackageType");
             MUI_SWD_Software = MUISetting.GetMUIString("MUI_SWD_Software");
             MUI_SWD_Hotfix = MUISetting.GetMUIString("MUI_SWD_Hotfix");
             MUI_SWD_Browse = MUISetting.GetMUIString("MUI_SWD_Browse");
             MUI_SWD_InstallCommand = MUISetting.GetMUIString("MUI_SWD_InstallCommand");
             MUI_SWD_Condition = MUISetting.GetMUIString("MUI_SWD_Condition");
             MUI_SWD_OS = MUISetting.GetMUIString("MUI_SWD_OS");
             MUI_SWD_WindowsLater = MUISetting.GetMUIString("MUI_SWD_WindowsLater");
             MUI_SWD_PackageName = MUISetting.GetMUIString("MUI_SWD_PackageName");
             MUI_SWD_SelectFile = MUISetting.GetMUIString("MUI_SWD_SelectFile");
             MUI_SWD_SelModel = MUISetting.GetMUIString("MUI_SWD_SelModel");
             MUI_SWD_Platform = MUISetting.GetMUIString("MUI_SWD_Platform");
             MUI_SWD_Title = MUISetting.GetMUIString("MUI_SWD_Title");
        }
        /// <summary>
        /// Refreshes the strings first and then writes them into the tooltips and labels, so
        /// calling it again after a language change updates the visible text.
        /// </summary>
        public void SetMUILayout()
        {
            Window1._Log.WriteLog(LogMgr.LogLevel.Debug, "[SysProfileControl] SetMUILayout()");
            GetMUIText();

            btn_Add_Software.ToolTip = MUI_SWD_Add;
            btn_Delete_Software.ToolTip = MUI_SWD_Del;
            btn_Edit_Software.ToolTip = MUI_SWD_Modify;
            btn_Deploy_Software.ToolTip = MUI_SWD_DeployTo;

            tb_AddNewSoftware.Text = MUI_SWD_Add;
            tb_type.Text = MUI_SWD_PackageType;
            tb_package.Text = MUI_SWD_PackageName;
            tb_file.Text = MUI_SWD_SelectFile;
            tb_model.Text = MUI_SWD_SelModel;
            tb_osSupport.Text = MUI_SWD_Platform;
            tb_platformSupport.Text = MUI_SWD_OS;
            tb_command.Text = MUI_SWD_InstallCommand;
            tb_osSupportW81later.Text = MUI_SWD_WindowsLater;
            
            
            Window1._Log.WriteLog(LogMgr.LogLevel.Debug, "[SysProfileControl] SetMUILayout() end");
        }
        #endregion

        /// <summary>
        /// Each button has three stacked images, _N, _H and _P, for its normal, hover and pressed
        /// looks; the mouse handlers below keep exactly one of them visible. The URIs are built by
        /// plain concatenation with UriKind.Absolute, so Window1._IamgePath must be an absolute
        /// location ending in a separator.
        /// </summary>
        private void LoadImage()
        {
            Window1._Log.WriteLog(LogMgr.LogLevel.Debug, "[SysProfileControl] LoadImage()");
            BitmapImage bi2 = new BitmapImage();

            //top bar
            bi2.BeginInit();
            bi2.UriSource = new Uri(Window1._IamgePath + "title_03.png", UriKind.Absolute);
            bi2.EndInit();
            Image_Bar.Source = bi2;
           
            // A fresh BitmapImage is created for each file because a BitmapImage that has been
            // through BeginInit and EndInit cannot be initialized again with another source.
            bi2 = new BitmapImage(); //Add
            bi2.BeginInit();
            bi2.UriSource = new Uri(Window1._IamgePath + "icon_add_n.png", UriKind.Absolute);
            bi2.EndInit();
            Add_N.Source = bi2;

            bi2 = new BitmapImage();
            bi2.BeginInit();
            bi2.UriSource = new Uri(Window1._IamgePath + "icon_add_h.png", UriKind.Absolute);
            bi2.EndInit();
            Add_H.Source = bi2;

            bi2 = new BitmapImage();
            bi2.BeginInit();
            bi2.UriSource = new Uri(Window1._IamgePath + "icon_add_p.png", UriKind.Absolute);
            bi2.EndInit();
            Add_P.Source = bi2;

            bi2 = new BitmapImage(); //delete

            bi2.BeginInit();
            bi2.UriSource = new Uri(Window1._IamgePath + "icon_delete_n.png", UriKind.Absolute);
            bi2.EndInit();
            this.Del_N.Source = bi2;
            bi2 = new BitmapImage();

            bi2.BeginInit();
            bi2.UriSource = new Uri(Window1._IamgePath + "icon_delete_h.png", UriKind.Absolute);
            bi2.EndInit();
            this.Del_H.Source = bi2;

            bi2 = new BitmapImage();
            bi2.BeginInit();
            bi2.UriSource = new Uri(Window1._IamgePath + "icon_delete_p.png", UriKind.Absolute);
            bi2.EndInit();
            this.Del_P.Source = bi2;

            bi2 = new BitmapImage();//edit

            bi2.BeginInit();
            bi2.UriSource = new Uri(Window1._IamgePath + "icon_edit_n.png", UriKind.Absolute);
            bi2.EndInit();
            this.Edit_N.Source = bi2;
            bi2 = new BitmapImage();

            bi2.BeginInit();
            bi2.UriSource = new Uri(Window1._IamgePath + "icon_edit_h.png", UriKind.Absolute);
            bi2.EndInit();
            this.Edit_H.Source = bi2;

            bi2 = new BitmapImage();
            bi2.BeginInit();
            bi2.UriSource = new Uri(Window1._IamgePath + "icon_edit_p.png", UriKind.Absolute);
            bi2.EndInit();
            this.Edit_P.Source = bi2;

            bi2 = new BitmapImage();//deploy

            bi2.BeginInit();
            bi2.UriSource = new Uri(Window1._IamgePath + "icon_deploy_n.png", UriKind.Absolute);
            bi2.EndInit();
            this.Deploy_N.Source = bi2;
            bi2 = new BitmapImage();

            bi2.BeginInit();
            bi2.UriSource = new Uri(Window1._IamgePath + "icon_deploy_h.png", UriKind.Absolute);
            bi2.EndInit();
            this.Deploy_H.Source = bi2;

            bi2 = new BitmapImage();
            bi2.BeginInit();
            bi2.UriSource = new Uri(Window1._IamgePath + "icon_deploy_p.png", UriKind.Absolute);
            bi2.EndInit();
            this.Deploy_P.Source = bi2;
        }

        //just refresh list , don't auto refresh policy control block
        public void RefreshAllSoftware()
        {
            LoadAllProfile();
            if(ListBox_Software.Items.Count > 0)
            {
                ListBox_Software.SelectedIndex = 0;

                if(ListBox_Software.SelectedItem != null)
                {
                    currentSelectedSoftware = ((ListItem_Button)ListBox_Software.SelectedItem).GroupName;
                }
            }
            
        }

        /// <summary>
        /// Rebuilds the list box from the profile store, adding one ListItem_Button per stored name
        /// in the order the manager returns them; the other handlers later read GroupName and
        /// softwareInfo from these items.
        /// </summary>
        public void LoadAllProfile()
        {
            // Clearing first keeps items from doubling, since every add, edit and delete path
            // calls this method again.
            ListBox_Software.Items.Clear();

            List<string> SoftwareNameArr = mySoftwareProfileMgr.GetAllProfileName();
            for (int i = 0; i < SoftwareNameArr.Count; i++)
            {
                ListItem_Button theItem = new ListItem_Button(
                                            SoftwareNameArr[i], BrandSetting.Western16,
                                            Window1._IamgePath, true);
                ListBox_Software.Items.Add(theItem);
            }

            //onece there is item , show right block
            if(ListBox_Software.Items.Count != 0)
            {
                // With at least one profile the prompt is hidden and the details panel shown; the
                // add button is made visible in both branches.
                this.tb_AddNewSoftware.Visibility = Visibility.Hidden;
                this.softwareInfo.Visibility = Visibility.Visible;
                btn_Add_Software.Visibility = Visibility.Visible;

                // Opacity 1.0 with IsEnabled true marks these buttons usable; the empty branch
                // dims them to 0.6.
                btn_Deploy_Software.IsEnabled = true; btn_Deploy_Software.Opacity = 1.0;
                btn_Edit_Software.IsEnabled = true; btn_Edit_Software.Opacity = 1.0;
                btn_Delete_Software.IsEnabled = true; btn_Delete_Software.Opacity = 1.0;

                //select first one
                ListBox_Software.SelectedIndex = 0;
            }
            else	//no item , show no action block
            {
                this.tb_AddNewSoftware.Visibility = Visibility.Visible;
                this.softwareInfo.Visibility = Visibility.Hidden;

                btn_Add_Software.Visibility = Visibility.Visible;

                // Nothing exists to deploy, edit or delete, so these buttons are disabled and
                // dimmed. The delete handler sets 0.4 for the same state, but its closing call to
                // this method leaves them at 0.6.
                btn_Deploy_Software.IsEnabled = false; btn_Deploy_Software.Opacity = 0.6;
                btn_Edit_Software.IsEnabled = false; btn_Edit_Software.Opacity = 0.6;
                btn_Delete_Software.IsEnabled = false; btn_Delete_Software.Opacity = 0.6;
            }
        }

        /// <summary>
        /// InitializeComponent must run first so that the named elements exist before LoadImage and
        /// SetMUILayout touch them. Those two calls sit outside the try, so their exceptions reach
        /// the caller; only the manager setup below is caught and logged as Fatal.
        /// </summary>
        public SoftwareControl(Window1.ApplySoftware ApplySoftware)
        {
            InitializeComponent();
            LoadImage();
            SetMUILayout();
            try
            {
                _ApplySoftware = ApplySoftware;
                mySoftware = new SoftwareProfile();
                // The store is opened on the database path from CommDef.DBPath(); the list itself
                // is not filled here, so the owner has to call RefreshAllSoftware or
                // LoadAllProfile.
                mySoftwareProfileMgr = SoftwareFactory.GetSoftwareProfileMgr(CommDef.DBPath());
                
                // Overrides the system highlight text brush inside the list box only, so a
                // selected item's text is drawn black instead of the system highlight text colour.
                ListBox_Software.Resources.Add(SystemColors.HighlightTextBrushKey, Brushes.Black);
                

            }
            catch (Exception _e)
            {
                Window1._Log.WriteLog(LogMgr.LogLevel.Fatal,string.Format("[SysProfileControl] exception: {0}, source: {1}",
                    _e.Message, _e.Source));
            }
        }

        /// <summary>
        /// Restores the normal image on release, then opens the add window modally.
        /// </summary>
        private void btn_Add_Software_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Add_N.Visibility = Visibility.Visible;
            Add_H.Visibility = Visibility.Hidden;
            Add_P.Visibility = Visibility.Hidden;
            Window_AddSoftware _add = new Window_AddSoftware(_ApplySoftware);
            _add.ShowDialog();
            // DialogResult is a nullable bool, so only an explicit false counts as cancel; a
            // window closed with a null result still goes on to reload the list.
            if (_add.DialogResult == false)
            {
                return;
            }
            LoadAllProfile();
            //Reset the discretion if form has something
            if (ListBox_Software.Items.Count == 0)
            {
                return;
            }
            // The add button is hidden and the three action buttons enabled here, and the
            // LoadAllProfile call that follows sets the add button visible again.
            btn_Add_Software.Visibility = Visibility.Hidden;
            btn_Deploy_Software.IsEnabled = true; btn_Deploy_Software.Opacity = 1.0;
            btn_Edit_Software.IsEnabled = true; btn_Edit_Software.Opacity = 1.0;
            btn_Delete_Software.IsEnabled = true; btn_Delete_Software.Opacity = 1.0;
            // This reload selects index 0, so the name read next belongs to the first profile in
            // list order, not necessarily the one just added.
            LoadAllProfile();
            // SelectedItem is not null here because the list was just found non-empty and index 0
            // selected.
            currentSelectedSoftware = ((ListItem_Button)ListBox_Software.SelectedItem).GroupName;
            mySoftware = null;
            mySoftware = mySoftwareProfileMgr.QueryProfile(currentSelectedSoftware);
        }

        /// <summary>
        /// Hover shows only the _H image, leaving restores _N and pressing shows _P; the same
        /// pattern repeats for the delete, edit and deploy buttons.
        /// </summary>
        private void btn_Add_Software_MouseEnter(object sender, MouseEventArgs e)
        {
            Add_N.Visibility = Visibility.Hidden;
            Add_H.Visibility = Visibility.Visible;
            Add_P.Visibility = Visibility.Hidden;
        }

        private void btn_Add_Software_MouseLeave(object sender, MouseEventArgs e)
        {
            Add_N.Visibility = Visibility.Visible;
            Add_H.Visibility = Visibility.Hidden;
            Add_P.Visibility = Visibility.Hidden;
        }
        
        private void btn_Add_Software_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Add_N.Visibility = Visibility.Hidden;
            Add_H.Visibility = Visibility.Hidden;
            Add_P.Visibility = Visibility.Visible;
        }

        private void btn_Delete_Software_MouseEnter(object sender, MouseEventArgs e)
        {
            Del_N.Visibility = Visibility.Hidden;
            Del_H.Visibility = Visibility.Visible;
            Del_P.Visibility = Visibility.Hidden;
        }

        private void btn_Delete_Software_MouseLeave(object sender, MouseEventArgs e)
        {
            Del_N.Visibility = Visibility.Visible;
            Del_H.Visibility = Visibility.Hidden;
            Del_P.Visibility = Visibility.Hidden;
        }

        private void btn_Delete_Software_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Del_N.Visibility = Visibility.Hidden;
            Del_H.Visibility = Visibility.Hidden;
            Del_P.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Restores the normal image, then deletes the current profile only after the user
        /// confirms. The list is rebuilt from the store at the end, so it always shows what the
        /// store holds.
        /// </summary>
        private void btn_Delete_Software_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Del_N.Visibility = Visibility.Visible;
            Del_H.Visibility = Visibility.Hidden;
            Del_P.Visibility = Visibility.Hidden;
            if (currentSelectedSoftware != "")
            {
                List<string> _arg = new List<string>();
                _arg.Add(currentSelectedSoftware);
                // The profile name is handed to the confirmation message as its argument list.
                Window_Msg _win = new Window_Msg(MsgEnum.SysSoftware_DeleteConfirm, MsgType.Warning, _arg);
                _win.ShowDialog();
                // Only an explicit true from the confirmation deletes; false and null both skip.
                if (_win.DialogResult == true)
                {
                    // Policies with the same name are removed through the agent manager only when
                    // the store reports the profile deleted.
                    if (mySoftwareProfileMgr.DeleteProfile(currentSelectedSoftware))
                    {
                        IAgentMgr _agent = BRAVATRAFactory.CreateAgentMgr(CommDef.DBPath());
                        _agent.DeletePolicy(currentSelectedSoftware);
                    }
                    // The selected item is removed from the list even when DeleteProfile returned
                    // false; the final reload then brings back any profile still stored.
                    ListBox_Software.Items.RemoveAt(ListBox_Software.SelectedIndex);
                    // Moves the selection to the last remaining item; when the removed item was
                    // the only one this gives -1, which the next check treats as the empty state.
                    ListBox_Software.SelectedIndex = ListBox_Software.Items.Count - 1;
                }
            }
            // Runs whether or not anything was deleted; with no selection it shows the add prompt
            // and disables the action buttons.
            if (ListBox_Software.SelectedIndex == -1)
            {
                this.tb_AddNewSoftware.Visibility = Visibility.Visible;

                btn_Deploy_Software.IsEnabled = false; btn_Deploy_Software.Opacity = 0.4;
                btn_Edit_Software.IsEnabled = false; btn_Edit_Software.Opacity = 0.4;
                btn_Delete_Software.IsEnabled = false; btn_Delete_Software.Opacity = 0.4;
            }
            LoadAllProfile();
        }

        private void btn_Edit_Software_MouseEnter(object sender, MouseEventArgs e)
        {
            Edit_N.Visibility = Visibility.Hidden;
            Edit_H.Visibility = Visibility.Visible;
            Edit_P.Visibility = Visibility.Hidden;
        }

        private void btn_Edit_Software_MouseLeave(object sender, MouseEventArgs e)
        {
            Edit_N.Visibility = Visibility.Visible;
            Edit_H.Visibility = Visibility.Hidden;
            Edit_P.Visibility = Visibility.Hidden;
        }

        private void btn_Edit_Software_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Edit_N.Visibility = Visibility.Hidden;
            Edit_H.Visibility = Visibility.Hidden;
            Edit_P.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Opens the add window in edit mode for the current profile and reloads the list whatever
        /// the dialog result.
        /// </summary>
        private void btn_Edit_Software_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Edit_N.Visibility = Visibility.Visible;
            Edit_H.Visibility = Visibility.Hidden;
            Edit_P.Visibility = Visibility.Hidden;
           
            if (currentSelectedSoftware != "")
            {
                List<string> _list = mySoftwareProfileMgr.GetAllProfileName();

                Window_AddSoftware _eidt = new Window_AddSoftware(currentSelectedSoftware,_ApplySoftware);
                _eidt.ShowDialog();

                LoadAllProfile();
                // The selection moves back to the first profile after editing, and
                // currentSelectedSoftware and mySoftware follow it.
                ListBox_Software.SelectedIndex = 0;
                currentSelectedSoftware = ((ListItem_Button)ListBox_Software.SelectedItem).GroupName;
                mySoftware = null;
                mySoftware = mySoftwareProfileMgr.QueryProfile(currentSelectedSoftware);
            }
        }

        private void btn_Deploy_Software_MouseEnter(object sender, MouseEventArgs e)
        {
            Deploy_N.Visibility = Visibility.Hidden;
            Deploy_H.Visibility = Visibility.Visible;
            Deploy_P.Visibility = Visibility.Hidden;
        }

        private void btn_Deploy_Software_MouseLeave(object sender, MouseEventArgs e)
        {
            Deploy_N.Visibility = Visibility.Visible;
            Deploy_H.Visibility = Visibility.Hidden;
            Deploy_P.Visibility = Visibility.Hidden;
        }

        private void btn_Deploy_Software_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Deploy_N.Visibility = Visibility.Hidden;
            Deploy_H.Visibility = Visibility.Hidden;
            Deploy_P.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Restores the normal image, loads the current profile through a new manager instance and
        /// lets the user pick clients in a UserGroup dialog.
        /// </summary>
        private void btn_Deploy_Software_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Deploy_N.Visibility = Visibility.Visible;
           Deploy_H.Visibility = Visibility.Hidden;
            Deploy_P.Visibility = Visibility.Hidden;

            SoftwareProfile _soft;
            var _Mgr = SoftwareFactory.GetSoftwareProfileMgr(CommDef.DBPath());
            _soft = _Mgr.QueryProfile(currentSelectedSoftware);
            UserGroup _select = new UserGroup(MUI_SWD_Title, MUI_SelectClients, false, UserGroupType.Softeare, null, _soft);
            _select.ShowDialog();
            // The dialog returns its choices through static lists on UserGroup; only the UUID list
            // is used below.
            List<string> userChecked = UserGroup.userChecked;
            List<string> userChecked_UUID = UserGroup.userChecked_UUID;
            // Deploys only when the dialog returned true and at least one client UUID was chosen.
            if (_select.DialogResult == true && userChecked_UUID.Count != 0)
            {
                try
                {
                    if (userChecked_UUID.Count > 0 && _ApplySoftware != null)
                    {
                        // The UUIDs are copied into a new list so the delegate receives its own
                        // list, not the shared static one cleared below.
                        List<string> _eps4 = new List<string>();
                        _eps4.AddRange(userChecked_UUID);
                        _ApplySoftware(currentSelectedSoftware, _eps4);
                    }
                }
                catch (Exception ex)
                {
                    ex.ToString();
                }
            }
            // Clears the dialog's static selection on every exit path, so the next deploy starts
            // with no clients checked.
            UserGroup.ClearList();
        }

        /// <summary>
        /// Marks only the chosen item as selected through SelectItem so the item visuals match the
        /// list selection, then records its name and shows its details.
        /// </summary>
        private void ListBox_Software_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedItem is null after Items.Clear or when the selection is set to -1, and the
            // handler then leaves everything unchanged.
            if(ListBox_Software.SelectedItem == null)
            {
                return;
            }
            ListItem_Button _clicked = (ListItem_Button)ListBox_Software.SelectedItem;
            
            foreach ( ListItem_Button _prof in ListBox_Software.Items)
            {
                if(_prof.Equals(_clicked))
                {
                    _prof.SelectItem(true);
                }
                else
                {
                    _prof.SelectItem(false);
                }   
            }
            currentSelectedSoftware = ((ListItem_Button)ListBox_Software.SelectedItem).GroupName;

            //select one of item to modify , but do not show modif block
            SetSoftwareInfo(((ListItem_Button)ListBox_Software.SelectedItem).softwareInfo);
        }

        /// <summary>
        /// Called with the available width; the command text box gets that width minus a fixed 440
        /// for the rest of the row, so 1000 gives 560.
        /// </summary>
        public void SizeChanged(double tempwidth)
        {
            tb_commandText.Width = tempwidth - 440;
        }

        /// <summary>
        /// Fills the details panel from a profile. The type label and name are set first, then
        /// every optional row and every OS and architecture badge is collapsed, so flags from the
        /// previously shown profile do not linger; the switch shows again only the ones this type
        /// and its flags call for.
        /// </summary>
        private void SetSoftwareInfo(SoftwareProfile mySoftwareInfo)
        {
            softwareInfo.Visibility = Visibility.Visible;

            //file info

            if (mySoftwareInfo.type == SoftwareProfile.softwareType.software)
            {
                tb_packageType.Text = MUI_SWD_Software;
            }
            else if(mySoftwareInfo.type == SoftwareProfile.softwareType.hotfix)
            {
                tb_packageType.Text = MUI_SWD_Hotfix;
            }
            else if (mySoftwareInfo.type == SoftwareProfile.softwareType.bios)
            {
                // The BIOS type label is a fixed literal rather than a localized string.
                tb_packageType.Text = "BIOS";
            }
            tb_packageName.Text = mySoftwareInfo.name;
            softwareInfo_Command.Visibility = Visibility.Collapsed;
            softwareInfo_model.Visibility = Visibility.Collapsed;
            softwareInfo_OS.Visibility = Visibility.Collapsed;
            softwareInfo_Platform.Visibility = Visibility.Collapsed;

            tb_osSupportW7.Visibility = Visibility.Collapsed;
            tb_osSupportW8.Visibility = Visibility.Collapsed;
            tb_osSupportW81later.Visibility = Visibility.Collapsed;

            tb_architectureX86.Visibility = Visibility.Collapsed;
            tb_architectureX64.Visibility = Visibility.Collapsed;

            try
            {
                switch (mySoftwareInfo.type)
                {
                    case SoftwareProfile.softwareType.software:
                        softwareInfo_Command.Visibility = Visibility.Visible;
                        softwareInfo_model.Visibility = Visibility.Collapsed;
                        softwareInfo_OS.Visibility = Visibility.Visible;
                        softwareInfo_Platform.Visibility = Visibility.Visible;

                        // GetFileName keeps only the file name, so c:\pkg\setup.exe is shown as
                        // setup.exe.
                        tb_filePath.Text = System.IO.Path.GetFileName(mySoftwareInfo._software.s_filePath);
                        tb_commandText.Text = mySoftwareInfo._software.s_command;

                        if (mySoftwareInfo._software.s_w7)
                        {
                            tb_osSupportW7.Visibility = Visibility.Visible;
                        }
                        if (mySoftwareInfo._software.s_w8)
                        {
                            tb_osSupportW8.Visibility = Visibility.Visible;
                        }
                        if (mySoftwareInfo._software.s_w81later)
                        {
                            tb_osSupportW81later.Visibility = Visibility.Visible;
                        }

                        if (mySoftwareInfo._software.s_x86)
                        {
                            tb_architectureX86.Visibility = Visibility.Visible;
                        }
                        if (mySoftwareInfo._software.s_x64)
                        {
                            tb_architectureX64.Visibility = Visibility.Visible;
                        }
                        break;
                    // BIOS packages show the model row instead of the command, OS and platform
                    // rows.
                    case SoftwareProfile.softwareType.bios:
                        softwareInfo_Command.Visibility = Visibility.Collapsed;
                        softwareInfo_model.Visibility = Visibility.Visible;
                        softwareInfo_OS.Visibility = Visibility.Collapsed;
                        softwareInfo_Platform.Visibility = Visibility.Collapsed;

                        tb_filePath.Text = System.IO.Path.GetFileName(mySoftwareInfo._bios.b_filePath);
                        tb_modelName.Text = mySoftwareInfo._bios.b_model;

                        break;
                    // Hotfixes show the OS and platform rows like software but have no install
                    // command.
                    case SoftwareProfile.softwareType.hotfix:
                        softwareInfo_Command.Visibility = Visibility.Collapsed;
                        softwareInfo_model.Visibility = Visibility.Collapsed;
                        softwareInfo_OS.Visibility = Visibility.Visible;
                        softwareInfo_Platform.Visibility = Visibility.Visible;

                        tb_filePath.Text = System.IO.Path.GetFileName(mySoftwareInfo._hotfix.h_filePath);

                        if (mySoftwareInfo._hotfix.h_w7)
                        {
                            tb_osSupportW7.Visibility = Visibility.Visible;
                        }
                        if (mySoftwareInfo._hotfix.h_w8)
                        {
                            tb_osSupportW8.Visibility = Visibility.Visible;
                        }
                        if (mySoftwareInfo._hotfix.h_w81later)
                        {
                            tb_osSupportW81later.Visibility = Visibility.Visible;
                        }

                        if (mySoftwareInfo._hotfix.h_x86)
                        {
                            tb_architectureX86.Visibility = Visibility.Visible;
                        }
                        if (mySoftwareInfo._hotfix.h_x64)
                        {
                            tb_architectureX64.Visibility = Visibility.Visible;
                        }
                        break;
                    default:
                        break;
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Handles a click on the empty-state prompt the same way as the add button, but hides the
        /// prompt before reloading.
        /// </summary>
        private void tb_AddNewSoftware_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Window_AddSoftware _add = new Window_AddSoftware(_ApplySoftware);
            _add.ShowDialog();
            // Only an explicit false cancels; a null result also goes on to reload.
            if (_add.DialogResult == false)
            {
                return;
            }
            this.tb_AddNewSoftware.Visibility = Visibility.Hidden;
            LoadAllProfile();
            //Reset the discretion if form has something
            if (ListBox_Software.Items.Count == 0)
            {
                return;
            }
            btn_Add_Software.Visibility = Visibility.Hidden;
            btn_Deploy_Software.IsEnabled = true; btn_Deploy_Software.Opacity = 1.0;
            btn_Edit_Software.IsEnabled = true; btn_Edit_Software.Opacity = 1.0;
            btn_Delete_Software.IsEnabled = true; btn_Delete_Software.Opacity = 1.0;
            LoadAllProfile();
            // Index 0 is selected so the first profile in list order becomes the current one and
            // is queried into mySoftware.
            ListBox_Software.SelectedIndex = 0;
            currentSelectedSoftware = ((ListItem_Button)ListBox_Software.SelectedItem).GroupName;
            mySoftware = null;
            mySoftware = mySoftwareProfileMgr.QueryProfile(currentSelectedSoftware);
        }
    }
}
