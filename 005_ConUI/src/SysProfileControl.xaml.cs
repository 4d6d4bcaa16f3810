/*
 * Lists the stored policy profiles, shows five enable check boxes for the selected one, and lets
 * the user add, edit, delete, save and deploy profiles. All profile data goes through the profile
 * manager created in the constructor. Choosing a list item stores its GroupName in
 * currentSelectedProfile and queries that profile into myPolicy. UpdateCheckBoxStatus then copies
 * the profile's flags to the check boxes and disables Save. Check box changes enable Save only
 * after the first load, and btn_Save_Click writes the check box states back through EditProfile.
 * Each icon button stacks three images whose visibility the mouse handlers swap for idle, hover
 * and pressed.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using CommLib;
using dBAccess;
using ConRemotObj;
using LogMgr;
using static ConUI.MsgDef;
using SysPfMgr;
using ConUI;

namespace ConUI
{
    /// <summary>
    /// SysProfileControl.xaml 的互動邏輯
    /// </summary>
    public partial class SysProfileControl : UserControl
    {
        /// <summary>
        /// Static, so every instance of this control shares it. It holds the loaded profile's
        /// BIOSSupervisorPwPrevious and is written back into the policy on Save. It is cleared on
        /// every selection change and when the profile list becomes empty.
        /// </summary>
        public static string _CurrentSupervisorPwd = string.Empty;
        /// <summary>
        /// Set to true by the BIOS and device control check box handlers and reset to false on
        /// every selection change.
        /// </summary>
        private static bool IsSupervisorPasswordNeeded = false;

        /// <summary>
        /// Profile currently shown. It is replaced by each QueryProfile call; when the query yields
        /// null, UpdateCheckBoxStatus and btn_Save_Click return without doing anything.
        /// </summary>
        private PolicyProfile myPolicy;
        private IPolicyProfileMgr myPolicyProfileMgr;
        /// <summary>
        /// GroupName of the selected list item. The empty string means no profile, and the delete,
        /// edit and EditPolicy paths then skip their dialogs.
        /// </summary>
        private string currentSelectedProfile = "";
        private RomoteObjSvr ObjServer;
        /// <summary>
        /// Passed into every Window_AddProfile dialog. Deploy calls it with the profile name and
        /// the chosen machine UUIDs, and skips the call when it is null.
        /// </summary>
        private Window1.ApplyPolicy _ApplyPolicy = null;
        /// <summary>
        /// False until UpdateCheckBoxStatus first runs, so check box events raised while the
        /// control is being set up do not enable Save. Nothing in this class sets it back to false.
        /// </summary>
        private bool initialized;

        /// <summary>
        /// English defaults, replaced by localized strings when GetMUIText runs from the
        /// constructor through SetMUILayout.
        /// </summary>
        private string MUI_Deploy = "Deploy policy";
        private string MUI_SelectClients = "Select the client(s)";

        //HOVER TOOLTIP V,.,V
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
        /// Constructor
        /// </summary>
        public SysProfileControl(RomoteObjSvr objServer, Window1.ApplyPolicy ApplyPolicy)
        {
            // Must run first so the named elements exist before the logging, image loading and
            // label setup below use them.
            InitializeComponent();
            Window1._Log.WriteLog(LogLevel.Debug, "[SysProfileControl] constructor");

            // A failure here is logged and construction goes on, so the image and text setup still
            // runs.
            try 
            {
                _ApplyPolicy = ApplyPolicy;
                ObjServer = objServer;                
                myPolicy = new PolicyProfile();
                // The manager is opened on the database path from CommDef. Every list, query, edit
                // and delete in this control goes through it.
                myPolicyProfileMgr = PolicyFactory.GetPolicyProfileMgr(CommDef.DBPath());
            }
            catch (Exception e)
            {
                Window1._Log.WriteLog(LogLevel.Error, String.Format("[SysProfileControl] exception: {0}, source: {1}", e.Message, e.Source));
            }

            // Images and localized text are set once here; the profile list itself is filled later
            // by LoadAllProfile or RefreshAllProfile.
            LoadImage();
            SetMUILayout();

            // Overriding the highlight text brush in the list's own resources makes the text of
            // the selected item black instead of the system highlight text color.
            ListBox_Profile.Resources.Add(SystemColors.HighlightTextBrushKey, Brushes.Black);
            Window1._Log.WriteLog(LogLevel.Debug, "[SysProfileControl] constructor end");
        }

        /// <summary>
        /// Reads each localized string by key into the MUI fields, which SetMUILayout then applies.
        /// The five edit links share one label built from t_Edit: if that key returns "Edit", every
        /// link shows "(Edit)".
        /// </summary>
        public void GetMUIText()
        {
            MUI_Deploy = MUISetting.GetMUIString("t_DeployPolicy1");
            MUI_SelectClients = MUISetting.GetMUIString("t_SelectClient");

            MUI_AddPolicy = MUISetting.GetMUIString("t_AddaPolicy");
            MUI_DeletePolicy = MUISetting.GetMUIString("t_DeletePolicy");
            MUI_EditPolicy = MUISetting.GetMUIString("t_EditPolicy");
            MUI_DeployPolicy = MUISetting.GetMUIString("t_DeployPolicy");

            MUI_EnableGeneral = MUISetting.GetMUIString("t_EnableGeneral");
            MUI_EnableSecurity = MUISetting.GetMUIString("t_EnableSecurity");
            MUI_EnableGreen = MUISetting.GetMUIString("t_EnableGreen");
            MUI_EnableBIOS = MUISetting.GetMUIString("t_EnableBIOSSetting");
            MUI_EnableDevice = MUISetting.GetMUIString("t_EnableDevcie");

            MUI_Save = MUISetting.GetMUIString("t_Save");

            tb_Edit_General.Text = string.Format("({0})", MUISetting.GetMUIString("t_Edit"));
            // The other four edit links copy the general link's finished text instead of
            // formatting the string again.
            tb_Edit_Green.Text = tb_Edit_General.Text;
            tb_Edit_Security.Text = tb_Edit_General.Text;
            tb_Edit_BIOS.Text = tb_Edit_General.Text;
            tb_Edit_Device_Control.Text = tb_Edit_General.Text;
        }

        /// <summary>
        /// GetMUIText must run first because the tooltips, check box captions and Save caption
        /// below read the fields it fills. The method is public so the labels can be applied again.
        /// </summary>
        public void SetMUILayout()
        {
            Window1._Log.WriteLog(LogLevel.Debug, "[SysProfileControl] SetMUILayout()");
            
            GetMUIText();

            btn_Add_Profile.ToolTip = MUI_AddPolicy;
            btn_Delete_Profile.ToolTip = MUI_DeletePolicy;
            btn_Edit_Profile.ToolTip = MUI_EditPolicy;
            btn_Deploy.ToolTip = MUI_DeployPolicy;

            tb_AddNewProfile.Text = MUI_AddPolicy;

            CheckBox_General.Content = MUI_EnableGeneral;
            CheckBox_Security.Content = MUI_EnableSecurity;
            CheckBox_Green.Content = MUI_EnableGreen;
            CheckBox_BIOS.Content = MUI_EnableBIOS;
            CheckBox_Device_Control.Content = MUI_EnableDevice;

            btn_Save.Content = MUI_Save;
            Window1._Log.WriteLog(LogLevel.Debug, "[SysProfileControl] SetMUILayout() end");
        }

        /// <summary>
        /// Each image gets an absolute URI made of Window1._IamgePath plus a file name. Setting
        /// UriSource between BeginInit and EndInit makes the bitmap load only once its source is
        /// set. Each of the four buttons gets three images: the _n file is shown normally, the _h
        /// file on hover and the _p file while pressed.
        /// </summary>
        private void LoadImage()
        {
            Window1._Log.WriteLog(LogLevel.Debug, "[SysProfileControl] LoadImage()");
            BitmapImage aBitmapImage = new BitmapImage();
            aBitmapImage.BeginInit();
            // Title bar image; the remaining twelve loads are the add, delete, edit and deploy
            // button states.
            aBitmapImage.UriSource = new Uri(Window1._IamgePath + "title_03.png", UriKind.Absolute);
            aBitmapImage.EndInit();
            Image_Bar.Source = aBitmapImage;

            aBitmapImage = new BitmapImage();
            aBitmapImage.BeginInit();
            aBitmapImage.UriSource = new Uri(Window1._IamgePath + "icon_add_n.png", UriKind.Absolute);
            aBitmapImage.EndInit();
            Add_N.Source = aBitmapImage;

            aBitmapImage = new BitmapImage();
            aBitmapImage.BeginInit();
            aBitmapImage.UriSource = new Uri(Window1._IamgePath + "icon_add_h.png", UriKind.Absolute);
            aBitmapImage.EndInit();
            Add_H.Source = aBitmapImage;

            aBitmapImage = new BitmapImage();
            aBitmapImage.BeginInit();
            aBitmapImage.UriSource = new Uri(Window1._IamgePath + "icon_add_p.png", UriKind.Absolute);
            aBitmapImage.EndInit();
            Add_P.Source = aBitmapImage;

            aBitmapImage = new BitmapImage();
            aBitmapImage.BeginInit();
            aBitmapImage.UriSource = new Uri(Window1._IamgePath + "icon_delete_n.png", UriKind.Absolute);
            aBitmapImage.EndInit();
            Del_N.Source = aBitmapImage;

            aBitmapImage = new BitmapImage();
            aBitmapImage.BeginInit();
            aBitmapImage.UriSource = new Uri(Window1._IamgePath + "icon_delete_h.png", UriKind.Absolute);
            aBitmapImage.EndInit();
            Del_H.Source = aBitmapImage;

            aBitmapImage = new BitmapImage();
            aBitmapImage.BeginInit();
            aBitmapImage.UriSource = new Uri(Window1._IamgePath + "icon_delete_p.png", UriKind.Absolute);
            aBitmapImage.EndInit();
            Del_P.Source = aBitmapImage;

            aBitmapImage = new BitmapImage();
            aBitmapImage.BeginInit();
            aBitmapImage.UriSource = new Uri(Window1._IamgePath + "icon_edit_n.png", UriKind.Absolute);
            aBitmapImage.EndInit();
            Edit_N.Source = aBitmapImage;

            aBitmapImage = new BitmapImage();
            aBitmapImage.BeginInit();
            aBitmapImage.UriSource = new Uri(Window1._IamgePath + "icon_edit_h.png", UriKind.Absolute);
            aBitmapImage.EndInit();
            Edit_H.Source = aBitmapImage;

            aBitmapImage = new BitmapImage();
            aBitmapImage.BeginInit();
            aBitmapImage.UriSource = new Uri(Window1._IamgePath + "icon_edit_p.png", UriKind.Absolute);
            aBitmapImage.EndInit();
            Edit_P.Source = aBitmapImage;

            aBitmapImage = new BitmapImage();
            aBitmapImage.BeginInit();
            aBitmapImage.UriSource = new Uri(Window1._IamgePath + "icon_deploy_n.png", UriKind.Absolute);
            aBitmapImage.EndInit();
            Deploy_N.Source = aBitmapImage;

            aBitmapImage = new BitmapImage();
            aBitmapImage.BeginInit();
            aBitmapImage.UriSource = new Uri(Window1._IamgePath + "icon_deploy_h.png", UriKind.Absolute);
            aBitmapImage.EndInit();
            Deploy_H.Source = aBitmapImage;

            aBitmapImage = new BitmapImage();
            aBitmapImage.BeginInit();
            aBitmapImage.UriSource = new Uri(Window1._IamgePath + "icon_deploy_p.png", UriKind.Absolute);
            aBitmapImage.EndInit();
            Deploy_P.Source = aBitmapImage;
        }
        #region Manage profile functions
        /// <summary>
        /// Clicking the add-profile prompt opens the dialog built only from the deploy delegate.
        /// Unlike the add button, it reloads the list whatever the dialog result is.
        /// </summary>
        private void tb_AddNewProfile_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Window_AddProfile aWindow_NewProfile = new Window_AddProfile(_ApplyPolicy);
            aWindow_NewProfile.ShowDialog();
            LoadAllProfile();

            // With still no profiles, LoadAllProfile has already applied the empty layout, so
            // there is nothing more to do.
            if (ListBox_Profile.Items.Count == 0) return;

            StackPanel_General.Visibility = Visibility.Visible;
            StackPanel_Security.Visibility = Visibility.Visible;
            StackPanel_Green.Visibility = Visibility.Visible;
            StackPanel_BIOS.Visibility = Visibility.Visible;
            StackPanel_Device_Control.Visibility = Visibility.Visible;
            tb_AddNewProfile.Visibility = Visibility.Hidden;

            btn_Deploy.IsEnabled = true;
            btn_Deploy.Opacity = 1;
            btn_Edit_Profile.IsEnabled = true;
            btn_Edit_Profile.Opacity = 1;
            btn_Delete_Profile.IsEnabled = true;
            btn_Delete_Profile.Opacity = 1;
            btn_Save.Visibility = Visibility.Visible;

            // Selects the first profile and queries it directly, so the check boxes are filled
            // before this handler returns.
            ListBox_Profile.SelectedIndex = 0;
            currentSelectedProfile = ((ListItem_Button)ListBox_Profile.SelectedItem).GroupName;
            myPolicy = null;
            myPolicy = myPolicyProfileMgr.QueryProfile(currentSelectedProfile);
            UpdateCheckBoxStatus();
        }
        /// <summary>
        /// Rebuilds the list and shows the first profile. When the list is empty it only leaves the
        /// empty layout that LoadAllProfile set.
        /// </summary>
        public void RefreshAllProfile()
        {
            LoadAllProfile();

            if (ListBox_Profile.Items.Count > 0)
            {
                ListBox_Profile.SelectedIndex = 0;
                // Guards the cast and GroupName read in case the first item could not be selected.
                if (ListBox_Profile.SelectedItem != null)
                {
                    currentSelectedProfile = ((ListItem_Button)ListBox_Profile.SelectedItem).GroupName;
                    myPolicy = null;
                    myPolicy = myPolicyProfileMgr.QueryProfile(currentSelectedProfile);
                    UpdateCheckBoxStatus();
                }
            }
        }
        /// <summary>
        /// Rebuilds the list from scratch, adding one ListItem_Button per stored name in the order
        /// the manager returns them. It then switches the panel between the filled layout and the
        /// empty layout.
        /// </summary>
        public void LoadAllProfile()
        {
            ListBox_Profile.Items.Clear();

            List<string> list = myPolicyProfileMgr.GetAllProfileName();
            for (int i = 0; i < list.Count; i++)
            {
                // Each item gets the normal brand setting and the shared image path; its GroupName
                // is what the rest of the control uses as the profile name.
                ListItem_Button NewItem = new ListItem_Button(list[i], BrandSetting.Normal, Window1._IamgePath);
                ListBox_Profile.Items.Add(NewItem);
            }

            if (ListBox_Profile.Items.Count != 0)
            {
                tb_AddNewProfile.Visibility = Visibility.Hidden;
                btn_Deploy.IsEnabled = true;
                btn_Deploy.Opacity = 1;
                btn_Edit_Profile.IsEnabled = true;
                btn_Edit_Profile.Opacity = 1;
                btn_Delete_Profile.IsEnabled = true;
                btn_Delete_Profile.Opacity = 1;

                StackPanel_General.Visibility = Visibility.Visible;
                StackPanel_Security.Visibility = Visibility.Visible;
                StackPanel_Green.Visibility = Visibility.Visible;
                StackPanel_BIOS.Visibility = Visibility.Visible;
                StackPanel_Device_Control.Visibility = Visibility.Visible;
                btn_Save.Visibility = Visibility.Visible;

                // The list was just cleared, so moving the selection to the first item raises
                // SelectionChanged, which queries that profile on the dispatcher.
                ListBox_Profile.SelectedIndex = 0;
            }
            else
            {
                // Empty layout: only the add-profile prompt stays usable, and deploy, edit and
                // delete are disabled and faded to 0.6 opacity.
                tb_AddNewProfile.Visibility = Visibility.Visible;
                btn_Deploy.IsEnabled = false;
                btn_Deploy.Opacity = 0.6;
                btn_Edit_Profile.IsEnabled = false;
                btn_Edit_Profile.Opacity = 0.6;
                btn_Delete_Profile.IsEnabled = false;
                btn_Delete_Profile.Opacity = 0.6;

                StackPanel_General.Visibility = Visibility.Hidden;
                StackPanel_Security.Visibility = Visibility.Hidden;
                StackPanel_Green.Visibility = Visibility.Hidden;
                StackPanel_BIOS.Visibility = Visibility.Hidden;
                StackPanel_Device_Control.Visibility = Visibility.Hidden;
                btn_Save.Visibility = Visibility.Hidden;
                // No profile is loaded, so no supervisor password may be carried into a later
                // save.
                _CurrentSupervisorPwd = string.Empty;
            }
        }

        /// <summary>
        /// Copies the profile's five enable flags and its previous BIOS supervisor password into
        /// the UI. Setting the check boxes raises their Checked or Unchecked handlers, which turn
        /// Save on once initialized is true.
        /// </summary>
        private void UpdateCheckBoxStatus()
        {
            if (myPolicy == null)
                return;
            _CurrentSupervisorPwd = myPolicy.BIOSSupervisorPwPrevious;
            CheckBox_General.IsChecked = myPolicy.GenEnable;
            CheckBox_Security.IsChecked = myPolicy.SecEnable;
            CheckBox_Green.IsChecked = myPolicy.GreenEnable;
            CheckBox_BIOS.IsChecked = myPolicy.BIOSEnable;
            CheckBox_Device_Control.IsChecked = myPolicy.DevCTLEnable;
            initialized = true;
            // Must come after the check boxes are set. Otherwise their own events would leave Save
            // enabled for a profile that has not changed.
            btn_Save.IsEnabled = false;
        }

        /// <summary>
        /// Both resets run before the null check, so a cleared selection also drops the password
        /// and the password-needed flag.
        /// </summary>
        private void ListBox_Profile_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            IsSupervisorPasswordNeeded = false;
            _CurrentSupervisorPwd = string.Empty;
            if (ListBox_Profile.SelectedItem == null)
                return;

            ListItem_Button UserItem = (ListItem_Button)ListBox_Profile.SelectedItem;
            // Marks only the chosen item as selected and unmarks all others, so exactly one item
            // shows the selected look.
            foreach (ListItem_Button Item in ListBox_Profile.Items)
            { 
                if(Item.Equals(UserItem))
                    Item.SelectItem(true);
                else
                    Item.SelectItem(false);
            }

            currentSelectedProfile = ((ListItem_Button)ListBox_Profile.SelectedItem).GroupName;

            // The worker thread does no work of its own. GetProfile hands the query and the UI
            // update back to the dispatcher.
            Thread GetProfileThread = new Thread(GetProfile);
            GetProfileThread.Priority = ThreadPriority.Normal;
            GetProfileThread.Start();
        }

        private void GetProfile()
        {
            // The query and the check box update run inside this delegate because UI elements may
            // only be touched on the dispatcher thread.
            ThreadStart showAddDevice = delegate()
            {
                myPolicy = null;
                myPolicy = myPolicyProfileMgr.QueryProfile(currentSelectedProfile);
                UpdateCheckBoxStatus();

                return;
            };

            // Invoke blocks the worker thread until the delegate has run. ApplicationIdle priority
            // delays it until the dispatcher has finished its higher-priority work, such as input
            // and rendering.
            this.Dispatcher.Invoke(showAddDevice, DispatcherPriority.ApplicationIdle, null);
        }

        /// <summary>
        /// Every Checked and Unchecked handler follows one pattern. Each ignores events that arrive
        /// before btn_Save is connected or before the first profile load, and otherwise enables
        /// Save.
        /// </summary>
        private void CheckBox_General_Checked(object sender, RoutedEventArgs e)
        {
            if (btn_Save == null) return;

            if (initialized == false)
                return;

            btn_Save.IsEnabled = true;
        }

        private void CheckBox_General_Unchecked(object sender, RoutedEventArgs e)
        {
            if (btn_Save == null) return;

            if (initialized == false)
                return;

            btn_Save.IsEnabled = true;
        }

        private void CheckBox_Security_Unchecked(object sender, RoutedEventArgs e)
        {
            if (btn_Save == null) return;

            if (initialized == false)
                return;

            btn_Save.IsEnabled = true;
        }

        private void CheckBox_Security_Checked(object sender, RoutedEventArgs e)
        {
            if (btn_Save == null) return;

            if (initialized == false)
                return;

            btn_Save.IsEnabled = true;
        }

        private void CheckBox_Green_Checked(object sender, RoutedEventArgs e)
        {
            if (btn_Save == null) return;

            if (initialized == false)
                return;

            btn_Save.IsEnabled = true;
        }

        private void CheckBox_Green_Unchecked(object sender, RoutedEventArgs e)
        {
            if (btn_Save == null) return;

            if (initialized == false)
                return;

            btn_Save.IsEnabled = true;
        }

        /// <summary>
        /// Like the other handlers, but changing the BIOS setting also marks the supervisor
        /// password as needed.
        /// </summary>
        private void CheckBox_BIOS_Checked(object sender, RoutedEventArgs e)
        {
            if (btn_Save == null) return;

            if (initialized == false)
                return;

            IsSupervisorPasswordNeeded = true;
            btn_Save.IsEnabled = true;
        }

        private void CheckBox_BIOS_Unchecked(object sender, RoutedEventArgs e)
        {
            if (btn_Save == null) return;

            if (initialized == false)
                return;

            IsSupervisorPasswordNeeded = true;
            btn_Save.IsEnabled = true;
        }

        /// <summary>
        /// Device control changes also mark the supervisor password as needed, the same as the BIOS
        /// check box.
        /// </summary>
        private void CheckBox_Device_Control_Checked(object sender, RoutedEventArgs e)
        {
            if (btn_Save == null) return;
            if (initialized == false) return;

            IsSupervisorPasswordNeeded = true;
            btn_Save.IsEnabled = true;
        }

        private void CheckBox_Device_Control_Unchecked(object sender, RoutedEventArgs e)
        {
            if (btn_Save == null) return;
            if (initialized == false) return;

            IsSupervisorPasswordNeeded = true;
            btn_Save.IsEnabled = true;
        }
        #endregion

        /// <summary>
        /// Copies the carried password and the five check box states into the loaded profile and
        /// stores it under its current name. The name is passed for both name arguments, so the
        /// profile is updated under the name it already has.
        /// </summary>
        private void btn_Save_Click(object sender, RoutedEventArgs e)
        {
            if (myPolicy == null)
                return;

            myPolicy.BIOSSupervisorPwPrevious = _CurrentSupervisorPwd;
            myPolicy.GenEnable = CheckBox_General.IsChecked.Value;
            myPolicy.SecEnable = CheckBox_Security.IsChecked.Value;
            myPolicy.GreenEnable = CheckBox_Green.IsChecked.Value;
            myPolicy.BIOSEnable = CheckBox_BIOS.IsChecked.Value;
            myPolicy.DevCTLEnable = CheckBox_Device_Control.IsChecked.Value;

            myPolicyProfileMgr.EditProfile(currentSelectedProfile, currentSelectedProfile, myPolicy);
            // Save stays disabled until the next check box change.
            btn_Save.IsEnabled = false;
        }

        #region Add Profile Button
        /// <summary>
        /// On release the button goes back to its idle image. The dialog gets every existing
        /// profile name, and a false result cancels without reloading.
        /// </summary>
        private void btn_Add_Profile_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Add_N.Visibility = Visibility.Visible;
            Add_H.Visibility = Visibility.Hidden;
            Add_P.Visibility = Visibility.Hidden;

            List<string> list = myPolicyProfileMgr.GetAllProfileName();
            Window_AddProfile aWindow_NewProfile = new Window_AddProfile(list, true, _ApplyPolicy);
            aWindow_NewProfile.ShowDialog();

            if (aWindow_NewProfile.DialogResult == false)
                return;

            LoadAllProfile();

            // The dialog was accepted but no profiles exist, so the empty layout from
            // LoadAllProfile stays in place.
            if (ListBox_Profile.Items.Count == 0) return;

            StackPanel_General.Visibility = Visibility.Visible;
            StackPanel_Security.Visibility = Visibility.Visible;
            StackPanel_Green.Visibility = Visibility.Visible;
            StackPanel_BIOS.Visibility = Visibility.Visible;
            StackPanel_Device_Control.Visibility = Visibility.Visible;
            tb_AddNewProfile.Visibility = Visibility.Hidden;

            btn_Deploy.IsEnabled = true;
            btn_Deploy.Opacity = 1;
            btn_Edit_Profile.IsEnabled = true;
            btn_Edit_Profile.Opacity = 1;
            btn_Delete_Profile.IsEnabled = true;
            btn_Delete_Profile.Opacity = 1;
            btn_Save.Visibility = Visibility.Visible;

            // The list is rebuilt again. The first profile is then selected and queried directly,
            // the same as after the add-profile prompt.
            LoadAllProfile();
            ListBox_Profile.SelectedIndex = 0;
            currentSelectedProfile = ((ListItem_Button)ListBox_Profile.SelectedItem).GroupName;
            myPolicy = null;
            myPolicy = myPolicyProfileMgr.QueryProfile(currentSelectedProfile);
            UpdateCheckBoxStatus();
        }

        /// <summary>
        /// Hover shows only the _h image. Leaving shows the _n image and pressing shows the _p
        /// image, so exactly one of the three is visible at a time.
        /// </summary>
        private void btn_Add_Profile_MouseEnter(object sender, MouseEventArgs e)
        {
            Add_N.Visibility = Visibility.Hidden;
            Add_H.Visibility = Visibility.Visible;
            Add_P.Visibility = Visibility.Hidden;
        }

        private void btn_Add_Profile_MouseLeave(object sender, MouseEventArgs e)
        {
            Add_N.Visibility = Visibility.Visible;
            Add_H.Visibility = Visibility.Hidden;
            Add_P.Visibility = Visibility.Hidden;
        }

        private void btn_Add_Profile_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Add_N.Visibility = Visibility.Hidden;
            Add_H.Visibility = Visibility.Hidden;
            Add_P.Visibility = Visibility.Visible;
        }
        #endregion

        /// <summary>
        /// Same three-image swap as the add button, applied to the delete button's images.
        /// </summary>
        private void btn_Delete_Profile_MouseEnter(object sender, MouseEventArgs e)
        {
            Del_N.Visibility = Visibility.Hidden;
            Del_H.Visibility = Visibility.Visible;
            Del_P.Visibility = Visibility.Hidden;
        }

        private void btn_Delete_Profile_MouseLeave(object sender, MouseEventArgs e)
        {
            Del_N.Visibility = Visibility.Visible;
            Del_H.Visibility = Visibility.Hidden;
            Del_P.Visibility = Visibility.Hidden;
        }

        private void btn_Delete_Profile_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Del_N.Visibility = Visibility.Hidden;
            Del_H.Visibility = Visibility.Hidden;
            Del_P.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// After the delete confirmation, the profile is removed from the profile store. Only if
        /// that succeeds, its policy is removed from the agent records and two remote commands are
        /// sent to delete its screen saver and wallpaper. Each command has its own try block, so a
        /// failed send is logged and the next one still runs.
        /// </summary>
        private void btn_Delete_Profile_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Del_N.Visibility = Visibility.Visible;
            Del_H.Visibility = Visibility.Hidden;
            Del_P.Visibility = Visibility.Hidden;

            if (currentSelectedProfile != "")
            {
                List<string> listPara = new List<string>();
                listPara.Add(currentSelectedProfile);
                // The profile name is passed as a parameter of the confirmation message.
                Window_Msg aWindow = new Window_Msg(MsgEnum.SysProfile_DeleteConfirm, MsgType.Warning, listPara);
                aWindow.ShowDialog();

                if (aWindow.DialogResult == true)
                {
                    //remove param file
                    if (myPolicyProfileMgr.DeleteProfile(currentSelectedProfile))
                    {
                        // The agent manager is opened on the same database path as the profile
                        // manager.
                        IAgentMgr agentMgr = BRAVATRAFactory.CreateAgentMgr(CommDef.DBPath());
                        agentMgr.DeletePolicy(currentSelectedProfile);

                        #region send Shared command to delete Screen Saber.
                        List<String> args = new List<String>();
                        args.Add("Remote_Policy_DeleteScreenSaver");
                        args.Add(currentSelectedProfile);

                        try
                        {
                            Window1.rmobj_Server.SendMessageToServer(args);
                        }
                        catch (Exception ex)
                        { Window1._Log.WriteLog(LogLevel.Error, "[SysProfileControl] btn_Delete_Profile_MouseLeftButtonUp() Remote_Policy_DeleteScreenSaver: " + ex.Message + ex.Source); }

                        #endregion

                        #region send Shared command to delete Wallpaper.
                        List<String> args1 = new List<String>();
                        args1.Add("Remote_Policy_DeleteWallpaper");
                        args1.Add(currentSelectedProfile);

                        try
                        {
                            Window1.rmobj_Server.SendMessageToServer(args1);
                        }
                        catch (Exception ex)
                        { Window1._Log.WriteLog(LogLevel.Error, "[SysProfileControl] btn_Delete_Profile_MouseLeftButtonUp() Remote_Policy_DeleteWallpaper: " + ex.Message + ex.Source); }

                        #endregion                      
                    }

                    //remove profile display
                    ListBox_Profile.Items.RemoveAt(ListBox_Profile.SelectedIndex);
                    // Selects the last remaining item. For example, with three items and one
                    // deleted, index 1 is selected. With none left, Count - 1 is -1, which clears
                    // the selection and leads into the empty layout below.
                    ListBox_Profile.SelectedIndex = ListBox_Profile.Items.Count - 1;
                }
            }

            // This check also runs when nothing was deleted. Whenever no item is selected, it
            // applies the empty layout, fading the buttons to 0.4 opacity.
            if (ListBox_Profile.SelectedIndex == -1)
            {
                StackPanel_General.Visibility = Visibility.Hidden;
                StackPanel_Security.Visibility = Visibility.Hidden;
                StackPanel_Green.Visibility = Visibility.Hidden;
                StackPanel_BIOS.Visibility = Visibility.Hidden;
                StackPanel_Device_Control.Visibility = Visibility.Hidden;
                btn_Save.Visibility = Visibility.Hidden;

                tb_AddNewProfile.Visibility = Visibility.Visible;
                btn_Deploy.IsEnabled = false;
                btn_Deploy.Opacity = 0.4;
                btn_Edit_Profile.IsEnabled = false;
                btn_Edit_Profile.Opacity = 0.4;
                btn_Delete_Profile.IsEnabled = false;
                btn_Delete_Profile.Opacity = 0.4;
            }
        }

        /// <summary>
        /// Same three-image swap for the edit button.
        /// </summary>
        private void btn_Edit_Profile_MouseEnter(object sender, MouseEventArgs e)
        {
            Edit_N.Visibility = Visibility.Hidden;
            Edit_H.Visibility = Visibility.Visible;
            Edit_P.Visibility = Visibility.Hidden;
        }

        private void btn_Edit_Profile_MouseLeave(object sender, MouseEventArgs e)
        {
            Edit_N.Visibility = Visibility.Visible;
            Edit_H.Visibility = Visibility.Hidden;
            Edit_P.Visibility = Visibility.Hidden;
        }

        private void btn_Edit_Profile_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Edit_N.Visibility = Visibility.Hidden;
            Edit_H.Visibility = Visibility.Hidden;
            Edit_P.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Opens the edit dialog with the current name and every existing name. The list is then
        /// reloaded and the profile named by the dialog's static NewPolicyName is queried, rather
        /// than currentSelectedProfile.
        /// </summary>
        private void btn_Edit_Profile_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Edit_N.Visibility = Visibility.Visible;
            Edit_H.Visibility = Visibility.Hidden;
            Edit_P.Visibility = Visibility.Hidden;

            if (currentSelectedProfile != "")
            {
                List<string> listPara = myPolicyProfileMgr.GetAllProfileName();

                Window_AddProfile aWindow_NewProfile = new Window_AddProfile(currentSelectedProfile, listPara, _ApplyPolicy);
                aWindow_NewProfile.ShowDialog();

                LoadAllProfile();
                myPolicy = null;
                myPolicy = myPolicyProfileMgr.QueryProfile(Window_AddProfile.NewPolicyName);
                UpdateCheckBoxStatus();
            }
        }

        /// <summary>
        /// Same three-image swap for the deploy button.
        /// </summary>
        private void btn_Deploy_MouseEnter(object sender, MouseEventArgs e)
        {
            Deploy_N.Visibility = Visibility.Hidden;
            Deploy_H.Visibility = Visibility.Visible;
            Deploy_P.Visibility = Visibility.Hidden;
        }

        private void btn_Deploy_MouseLeave(object sender, MouseEventArgs e)
        {
            Deploy_N.Visibility = Visibility.Visible;
            Deploy_H.Visibility = Visibility.Hidden;
            Deploy_P.Visibility = Visibility.Hidden;
        }

        private void btn_Deploy_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Deploy_N.Visibility = Visibility.Hidden;
            Deploy_H.Visibility = Visibility.Hidden;
            Deploy_P.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Opens the agent picker with the localized title and prompt. On OK, it passes the chosen
        /// machine UUIDs and the current profile name to the deploy delegate, but only when at
        /// least one machine is chosen and the delegate is set.
        /// </summary>
        private void btn_Deploy_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Deploy_N.Visibility = Visibility.Visible;
            Deploy_H.Visibility = Visibility.Hidden;
            Deploy_P.Visibility = Visibility.Hidden;

            UserGroup userGroupWindow = new UserGroup(MUI_Deploy, MUI_SelectClients, false, UserGroupType.Agent, null);

            userGroupWindow.ShowDialog();

            if (userGroupWindow.DialogResult == true)
            {
                try
                {
                    // The picker returns its choice through a static list. Copying the UUIDs into
                    // a new list means the list handed to the delegate is separate from the one
                    // ClearList is called on afterwards.
                    List<string> list_uuid = UserGroup.userChecked_UUID;
                    if (list_uuid.Count > 0 && _ApplyPolicy != null)
                    {
                        List<string> listMachine = new List<string>();
                        listMachine.AddRange(list_uuid);
                        _ApplyPolicy(currentSelectedProfile, listMachine);
                    }
                }
                catch { }
            }

            // Runs after OK and after cancel alike, so each deploy starts with no machines chosen.
            UserGroup.ClearList();
        }

        private void btn_Deploy_Click(object sender, RoutedEventArgs e)
        {
        }

        #region Edit Policy Content
        /// <summary>
        /// Each edit link opens the edit dialog on the PolicyTab that matches its section.
        /// </summary>
        private void tb_Edit_General_MouseUp(object sender, MouseButtonEventArgs e)
        {
            EditPolicy(PolicyTab.WindowSetting);
        }

        private void tb_Edit_Security_MouseUp(object sender, MouseButtonEventArgs e)
        {
            EditPolicy(PolicyTab.Security);
        }

        private void tb_Edit_Green_MouseUp(object sender, MouseButtonEventArgs e)
        {
            EditPolicy(PolicyTab.Green);
        }

        private void tb_Edit_BIOS_MouseUp(object sender, MouseButtonEventArgs e)
        {
            EditPolicy(PolicyTab.BIOS);
        }

        private void tb_Edit_Device_Control_MouseUp(object sender, MouseButtonEventArgs e)
        {
            EditPolicy(PolicyTab.DevCTL);
        }

        /// <summary>
        /// Opens the edit dialog for the selected profile at the given tab. The profile is queried
        /// again whatever the dialog result, so the check boxes match the stored profile and Save
        /// is disabled afterwards.
        /// </summary>
        private void EditPolicy(PolicyTab tabIndex)
        {
            if (currentSelectedProfile != "")
            {
                List<string> listPara = myPolicyProfileMgr.GetAllProfileName();

                Window_AddProfile aWindow_NewProfile = new Window_AddProfile(currentSelectedProfile, listPara, tabIndex, _ApplyPolicy);
                aWindow_NewProfile.ShowDialog();

                myPolicy = null;
                myPolicy = myPolicyProfileMgr.QueryProfile(currentSelectedProfile);
                UpdateCheckBoxStatus();
            }
        }
        #endregion

    }
}
