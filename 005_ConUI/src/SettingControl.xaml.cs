/*
 * Settings page of the console window. A list of five categories decides which of five panels is
 * visible. The settings panels read their current values at construction from database factories,
 * the registry and the common Startup folder. Most changes are sent as string lists through
 * Window1.rmobj_Server, and the first element of each list names the operation. Localized text is
 * loaded into the MUI_ fields before any control or list item uses it. The _IsInited flag is set
 * only when the layout loads, so values assigned during construction do not enable the Save
 * buttons. Certificate generation and import run on worker threads that receive their paths
 * through fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Reflection;
using System.Globalization;
using System.Threading;

//Add using
using CommLib;
using dBAccess;
using static ConUI.MsgDef;
using XMLParser;
using System.IO;
using System.Runtime.InteropServices;
using System.ServiceProcess;
using Cert;

namespace ConUI
{
    /// <summary>
    /// SettingControl.xaml 的互動邏輯
    /// </summary>
    /// 
    public partial class SettingControl : UserControl
    {
        #region var
        //Const
        private const int CSIDL_COMMON_STARTMENU = 0x0016;

        //Winodws API
        [DllImport("shell32.dll")]
        private static extern bool SHGetSpecialFolderPath(IntPtr hwndOwner, [Out] StringBuilder lpszPath, int nFolder, bool fCreate);

        [DllImport("shell32.dll")]
        private static extern int SHGetFolderPath(IntPtr hwndOwner, int nFolder, IntPtr hToken, uint dwFlags, [Out] StringBuilder pszPath);

        //Multilingual Support : MUI
        string MUI_AdminSetting = "Administration settings";//T_AdminSetting
        /// <summary>
        /// Each MUI_ field holds English text at first, and GetMUIText reassigns every one of them
        /// from the key named in its trailing comment. The constructor calls GetMUIText before
        /// anything reads these fields, so the initial values never reach a control.
        /// </summary>
        string MUI_ProgramPref = "Preference settings";//t_PrefSetting
        string MUI_NotificationSetting = "Notification settings";//t_NotiSetting
        string MUI_DataMigration = "Data migration";//t_DataMigration
        string MUI_Certificate = "Certificate";//t_Cert

        string MUI_EMailSetting = "Email settings"; //t_EmailSetting
        string MUI_EMailAddress = "Email address"; //t_EmailAddress
        string MUI_EMailServer = "SMTP server"; //t_SMPTServer
        string MUI_EMailPort = "Port"; //t_Port
        string MUI_EMailPassword = "Password"; //t_Password
        string MUI_Ex = "ex"; //t_eg

        string MUI_PasswordSetting = "Password setting";//t_EditPSDSetting
        string MUI_Password = "Password";//t_Password
        string MUI_Edit = "Edit"; //t_Edit
        string MUI_Change = "Change"; //t_Change

        string MUI_AutoLaunch = "Automatically launch program as system boots up."; //t_AutoStartAOM
        string MUI_AutoLockTimeout = "Automatically lock program as system is idle for:";//t_AutoLockProgram_Idle
        string MUI_AutoLockSuspend = "Automatically lock program when the system has woken up from Sleep or Hibernate mode."; //t_AutoLockProgram_S3S4     
        string MUI_Duration = "Duration";//t_Duration
        /// <summary>
        /// Only the one-minute entry uses the singular key. The 3 to 30 minute entries share
        /// t_Minutes, and GetMUIText puts the number in front of the word.
        /// </summary>
        string MUI_Duration_1Min = "1 minute";//t_Minute
        string MUI_Duration_3Min = "3 minutes"; //t_Minutes
        string MUI_Duration_5Min = "5 minutes";//t_Minutes
        string MUI_Duration_10Min = "10 minutes"; //t_Minutes
        string MUI_Duration_20Min = "20 minutes"; //t_Minutes
        string MUI_Duration_30Min = "30 minutes"; //t_Minutes       

        string MUI_ShowOffline = "Show client on dashboard as client is offline up to"; //t_ShowClient_Offline
        string MUI_ShowLicenseKey = "Show software on dashboard as license will be overdue after"; //t_ShowClient_Expire
        string MUI_ShowFirstBoot = "Show client on dashboard as client is used up to"; //t_ShowClient_UsedUp
        string MUI_Days = "day(s)"; //t_days
        string MUI_Years = "year(s)"; //t_years

        string MUI_Save = "Save";//t_Save

        string MUI_Import = "Import";//t_Import
        string MUI_Export = "Export";//t_Export

        string MUI_DESC_Cert = "Creating new certificate when the certificate is expired or you need new one.";  //t_Cert_Create_Desc
        string MUI_Cert_Title = "Create new certificate";  //t_Cert_Create
        string MUI_Cert_Title_Info = "Certificate information";  //t_Cert_Info

        string MUI_ImportCert_Title = "Import certificate";  //t_Cert_Import 
        string MUI_Cert_Generate = "Generate";  //t_Cert_Generate

        string MUI_Cert_Import = "Import";  //t_Import
        string MUI_Cert_ExpireDate = "Expired date of current certificate";  //t_Cert_ExpirationDate
        string MUI_Cert_Issuer = "Certificate issuer"; //t_Cert_Issuer
        string MUI_Cert_Thumbprint = "Certificate thumbprint";  //t_Cert_Thumbprint
        string MUI_Cert_NA = "N/A"; //t_NA

        //Local
        private bool _IsInited;
        /// <summary>
        /// Holds the stored SMTP password. LoadSettings fills it, and so does a confirmed email
        /// edit, and the masked password box displays it.
        /// </summary>
        private string _eMail_Password = string.Empty;
        /// <summary>
        /// Holds the machine key read from the database. It is shown masked in
        /// TextBox_AdminSetting_Pwd and read again after a successful password change.
        /// </summary>
        private string _Console_Password = string.Empty;
        /// <summary>
        /// Static so the worker thread started by Button_Cert_Generate_Click can read the path
        /// chosen on the UI thread. CertThread resets it to empty when it finishes. Because it is
        /// static, every SettingControl instance shares it.
        /// </summary>
        private static string _CertPath = string.Empty;
        public bool IsLogLoaded = false;

        //Delegate
        private Window1.ClientImported _ClientImported;
        /// <summary>
        /// Callbacks handed in by Window1. _ClientImported runs after an import has added agents to
        /// the managed list. _NotificationChanged runs after the notification thresholds have been
        /// saved.
        /// </summary>
        private Window1.NotificationChanged _NotificationChanged;

        #endregion var

        #region cert

        /// <summary>
        /// Source and destination of a certificate import. Button_Cert_Import_Click sets both on
        /// the UI thread before PfxStart reads them on a worker thread. The destination is always
        /// import.pfx in the database folder.
        /// </summary>
        private string _inputFullFileName = "";
        private string _outputFullFileName = "";

        #endregion cert

        public SettingControl(Window1.ClientImported ClientImported, Window1.NotificationChanged NotificationChanged)
        {
           // InitializeComponent has to run first, because every line after it uses the named
           // controls.
           InitializeComponent();
           _ClientImported = ClientImported;
           _NotificationChanged = NotificationChanged;
            
           
           //Multilingual Support: MUI
           GetMUIText();

            // The order of these items fixes the indexes that ListBox_Settings_SelectionChanged
            // maps to panels: 0 admin, 1 preferences, 2 notifications, 3 data migration, 4
            // certificate. The captions are copied from the MUI_ fields, so GetMUIText has to run
            // before this.
            ListBox_Settings.Items.Add(new ListItem_Button(MUI_AdminSetting, 0, Window1._DPI, Window1._Brand, Window1._IamgePath, GroupBoxType.ADMINSETTING, false));
            ListBox_Settings.Items.Add(new ListItem_Button(MUI_ProgramPref, 0, Window1._DPI, Window1._Brand, Window1._IamgePath, GroupBoxType.PREF, false));
            ListBox_Settings.Items.Add(new ListItem_Button(MUI_NotificationSetting, 0, Window1._DPI, Window1._Brand, Window1._IamgePath, GroupBoxType.NOTIFICATION, false));
            ListBox_Settings.Items.Add(new ListItem_Button(MUI_DataMigration, 0, Window1._DPI, Window1._Brand, Window1._IamgePath, GroupBoxType.DATAMIGRATION, false));
            ListBox_Settings.Items.Add(new ListItem_Button(MUI_Certificate, 0, Window1._DPI, Window1._Brand, Window1._IamgePath, GroupBoxType.CERTIFICATION, false));
            
            // InitWording fills ComboBox_Duration, so it must come before LoadSettings, which
            // selects an index in that box from the registry.
            InitWording();
            // SetListBoxStyle adds HighlightBrushKey to the list's resources. A ResourceDictionary
            // throws if the same key is added twice, so call it only once per control.
            SetListBoxStyle();
            // Setting index 0 raises SelectionChanged, which highlights the first item and shows
            // only the admin panel.
            ListBox_Settings.SelectedIndex = 0;

            // Runs before the Loaded event, so _IsInited is still false and the change handlers
            // leave the Save buttons as they are.
            LoadSettings();

            // The Uri is absolute and built by plain concatenation, so _IamgePath must be an
            // absolute folder path that already ends with a separator.
            BitmapImage b = new BitmapImage();
            b.BeginInit();
            b.UriSource = new Uri(Window1._IamgePath + "title_03.png", UriKind.Absolute); 
            b.EndInit();
            Image_Bar.Source = b;

            // Turns on visual styles for the Windows Forms file and folder dialogs that the button
            // handlers open.
            System.Windows.Forms.Application.EnableVisualStyles();

            //Change selection color
            ListBox_Settings.Resources.Add(SystemColors.HighlightTextBrushKey, Brushes.Black);

            // Fills the certificate labels from the values Window1 holds at this point.
            UpdateCertDate();
        }

        #region Method

        /// <summary>
        /// Public, so it can be called again after Window1's certificate fields change. Each label
        /// reads as the caption, a colon and the value, for example the localized issuer caption
        /// followed by Window1._CertIssuer.
        /// </summary>
        public void UpdateCertDate()
        {
            TextBlock_Cert_ExpireDate.Text = string.Format("{0}: {1}", MUI_Cert_ExpireDate, Window1._CertDate);
            TextBlock_Cert_Issuer.Text = string.Format("{0}: {1}", MUI_Cert_Issuer, Window1._CertIssuer);
            TextBlock_Cert_Thumbprint.Text = string.Format("{0}: {1}", MUI_Cert_Thumbprint, Window1._CertThumbPrint);
        }

        /// <summary>
        /// Replaces every MUI_ default with the string MUISetting returns for its key. InitWording
        /// and the list captions copy these strings instead of binding to them, so this must run
        /// before both.
        /// </summary>
        public void GetMUIText()
        {
            //Settings
            MUI_AdminSetting = MUISetting.GetMUIString("T_AdminSetting");
            MUI_ProgramPref = MUISetting.GetMUIString("t_PrefSetting");
            MUI_NotificationSetting = MUISetting.GetMUIString("t_NotiSetting");
            MUI_DataMigration = MUISetting.GetMUIString("t_DataMigration");

            //eMail
            MUI_EMailSetting = MUISetting.GetMUIString("t_EmailSetting"); 
            MUI_EMailAddress = MUISetting.GetMUIString("t_EmailAddress"); 
            MUI_EMailServer = MUISetting.GetMUIString("t_SMPTServer"); 
            MUI_EMailPort = MUISetting.GetMUIString("t_Port"); 
            MUI_EMailPassword = MUISetting.GetMUIString("t_Password"); 
            MUI_Ex = MUISetting.GetMUIString("t_eg"); 

            //Password
            MUI_PasswordSetting = MUISetting.GetMUIString("t_EditPSDSetting");
            MUI_Password = MUISetting.GetMUIString("t_Password");
            MUI_Edit = MUISetting.GetMUIString("t_Edit"); 
            MUI_Change = MUISetting.GetMUIString("t_Change"); 

            //Preference 
            MUI_AutoLaunch = MUISetting.GetMUIString("t_AutoStartAOM"); 
            // A colon is appended to the localized idle-lock text, so the label leads into the
            // duration box next to it.
            MUI_AutoLockTimeout = MUISetting.GetMUIString("t_AutoLockProgram_Idle") + ":"; 
            MUI_AutoLockSuspend = MUISetting.GetMUIString("t_AutoLockProgram_S3S4"); 
            MUI_Duration = MUISetting.GetMUIString("t_Duration"); 
            // The order 1, 3, 5, 10, 20, 30 becomes the combo box order. The registry stores the
            // index of the chosen entry, not the number of minutes.
            MUI_Duration_1Min = "1 " + MUISetting.GetMUIString("t_Minute");  
            MUI_Duration_3Min = "3 " + MUISetting.GetMUIString("t_Minutes"); 
            MUI_Duration_5Min = "5 " + MUISetting.GetMUIString("t_Minutes"); 
            MUI_Duration_10Min = "10 " + MUISetting.GetMUIString("t_Minutes"); 
            MUI_Duration_20Min = "20 " + MUISetting.GetMUIString("t_Minutes"); 
            MUI_Duration_30Min = "30 " + MUISetting.GetMUIString("t_Minutes"); 

            //Notification
            MUI_ShowOffline = MUISetting.GetMUIString("t_ShowClient_Offline"); 
            MUI_ShowLicenseKey = MUISetting.GetMUIString("t_ShowClient_Expire"); 
            MUI_ShowFirstBoot = MUISetting.GetMUIString("t_ShowClient_UsedUp"); 
            MUI_Days = MUISetting.GetMUIString("t_days"); 
            MUI_Years = MUISetting.GetMUIString("t_years");

            //Save
            MUI_Save = MUISetting.GetMUIString("t_Save"); 

            //Data migration
            MUI_Import = MUISetting.GetMUIString("t_Import"); 
            MUI_Export = MUISetting.GetMUIString("t_Export");

            //Cert
            MUI_DESC_Cert = MUISetting.GetMUIString("t_Cert_Create_Desc");
            MUI_Cert_Title = MUISetting.GetMUIString("t_Cert_Create");
            MUI_Cert_Title_Info = MUISetting.GetMUIString("t_Cert_Info");

            MUI_ImportCert_Title = MUISetting.GetMUIString("t_Cert_Import");
            MUI_Cert_Generate = MUISetting.GetMUIString("t_Cert_Generate");

            // The certificate import button uses the same t_Import key as the data migration
            // import button.
            MUI_Cert_Import = MUISetting.GetMUIString("t_Import");
            MUI_Cert_ExpireDate = MUISetting.GetMUIString("t_Cert_ExpirationDate");
            MUI_Cert_Issuer = MUISetting.GetMUIString("t_Cert_Issuer");
            MUI_Cert_Thumbprint = MUISetting.GetMUIString("t_Cert_Thumbprint");
            MUI_Cert_NA = MUISetting.GetMUIString("t_NA");
            MUI_Certificate = MUISetting.GetMUIString("t_Cert");
        }

        /// <summary>
        /// Copies the localized strings into the controls and fills ComboBox_Duration. Items are
        /// added without clearing the box first, so calling this a second time would list every
        /// duration twice.
        /// </summary>
        private void InitWording()
        {
            tb_Cert_Desc.Text = MUI_DESC_Cert;

            //eMail
            TextBlock_AdminSetting_eMailTitle.Text = MUI_EMailSetting;
            TextBlock_AdminSetting_eMailDesc_Address.Text = MUI_EMailAddress;
            TextBlock_AdminSetting_eMailDesc_Server.Text = MUI_EMailServer;
            TextBlock_AdminSetting_eMailDesc_Port.Text = MUI_EMailPort;
            TextBlock_AdminSetting_eMailDesc_Password.Text = MUI_EMailPassword;
            TextBlock_AdminSetting_eMail_ServerEx.Text = "(" + MUI_Ex + ": smtp.gmail.com)";
            // The email edit button shows the localized Edit text, and the password button below
            // shows Change.
            Button_ChangeEmail.Content = MUI_Edit;

            //Admin Setting
            Button_ChangePwd.Content = MUI_Change;
            TextBlock_AdminSetting_PwdTitle.Text = MUI_PasswordSetting;
            TextBlock_AdminSetting_PwdDesc.Text = MUI_Password;

            //Preference
            TextBlock_ProgramPref_AutoLaunch.Text = MUI_AutoLaunch;
            TextBlock_ProgramPref_AutoLockTimeout.Text = MUI_AutoLockTimeout;
            TextBlock_ProgramPref_AutoLockSuspend.Text = MUI_AutoLockSuspend;
            TextBlock_ProgramPref_DurationDesc.Text = MUI_Duration;
            Button_ProgramPref_Save.Content = MUI_Save;
            // Index 0 is 1 minute and index 5 is 30 minutes. A stored index of 3 therefore selects
            // 10 minutes.
            ComboBox_Duration.Items.Add(MUI_Duration_1Min);
            ComboBox_Duration.Items.Add(MUI_Duration_3Min);
            ComboBox_Duration.Items.Add(MUI_Duration_5Min);
            ComboBox_Duration.Items.Add(MUI_Duration_10Min);
            ComboBox_Duration.Items.Add(MUI_Duration_20Min);
            ComboBox_Duration.Items.Add(MUI_Duration_30Min);

            //Notification
            TextBlock_Notification_ShowOffline.Text = MUI_ShowOffline;
            TextBlock_Notification_OfflineTimeout.Text = MUI_Days;
            TextBlock_Notification_FirstBootTimeOverdue.Text = MUI_ShowFirstBoot;
            TextBlock_Notification_FirstBootTimetimeout.Text = MUI_Years;
            Button_Notification_Save.Content = MUI_Save;

            //Data
            string product_name = string.Empty;
            // Picks the product name that matches Window1._Brand. For a brand not listed here,
            // product_name stays empty.
            if (Window1._Brand == BrandSetting.Alririo)
            {
                product_name = CommDef._PureProductName_Alririo;
            }
            else if (BrandSetting.Gateway == Window1._Brand)
            {
                product_name = CommDef._PureProductName_Gateway;
            }
            else if (BrandSetting.Founder == Window1._Brand)
            {
                product_name = CommDef._PureProductName_Founder;
            }
            // String.Replace puts product_name in place of each '0' character found in the
            // localized export description.
            TextBlock_DataMigration_ExportDesc.Text = MUISetting.GetMUIString("t_Migration_ExportData").Replace("0", product_name);
            Button_DataMigration_Export.Content = MUI_Export;
            Button_DataMigration_Import.Content = MUI_Import;

            //Cert
            TextBlock_Cert_Title.Text = MUI_Cert_Title;
            Button_Cert_Generate.Content = MUI_Cert_Generate;
            TextBlock_ImportCert_Title.Text = MUI_ImportCert_Title;
            Button_Cert_Import.Content = MUI_Cert_Import;
            TextBlock_Cert_TitleExpire.Text = MUI_Cert_Title_Info;
        }
        #endregion Method

        #region Event

        /// <summary>
        /// Reads the current state into the controls. Email settings and the console password come
        /// from the database, auto-launch comes from whether the Startup shortcut exists, and the
        /// lock and notification options come from local-machine registry values under
        /// CommDef._RegPath.
        /// </summary>
        private void LoadSettings()
        {
            //eMail UI
            MailSetting emailsetting = new MailSetting();
            IEmailSetting iMailSetting = BRAVATRAFactory.CreateMailSetting(CommDef.DBPath());
            iMailSetting.Get(ref emailsetting);
            // The password goes into the field first and is then shown in the PasswordBox, so the
            // field and the box hold the same stored value.
            _eMail_Password = emailsetting.Password;

            TextBox_AdminSetting_eMail_Address.Text = emailsetting.Address;
            TextBox_AdminSetting_eMail_Server.Text = emailsetting.SMTPServer;
            TextBox_AdminSetting_eMail_Port.Text = emailsetting.Port;
            TextBox_AdminSetting_eMail_Password.Password = _eMail_Password;

            //Password
            MachineKey key = new MachineKey();
            // This reads the machine key through Window1._DBPath, while the email settings above
            // use CommDef.DBPath().
            IMachineKey iMachineKey = BRAVATRAFactory.CreateMachineKey(Window1._DBPath);
            iMachineKey.GetMachineKey(ref key);
            _Console_Password = key.machineKey;
            TextBox_AdminSetting_Pwd.Password = _Console_Password;

            //Preference
            StringBuilder sb = new StringBuilder(260);
            // 0x0016 = CSIDL_COMMON_STARTMENU
            SHGetSpecialFolderPath(IntPtr.Zero, sb, CSIDL_COMMON_STARTMENU, false);
            // The buffer is 260 characters, the classic Windows path limit. The shortcut path is
            // the common Start Menu followed by \Programs\Startup\ and the caption with .lnk.
            // Button_ProgramPref_Save_Click builds the same path, so the two must stay in step.
            string startmenu_path = sb.ToString();
            string strShortCut_SMRemote = startmenu_path + "\\Programs\\Startup" + @"\" + Window1._Caption + ".lnk";
            // The auto-launch box is checked exactly when that shortcut file exists.
            if (true == File.Exists(strShortCut_SMRemote))
            {
                CheckBox_ProgramPref_AutoLaunch.IsChecked = true;
            }
            else
            {
                CheckBox_ProgramPref_AutoLaunch.IsChecked = false;
            }

            // A registry value of 1 means enabled. Any other value shows the option off and
            // disables the duration box, as the click handler does.
            if (1 == CommFunc.GetLocalMachineRegistry_Int(CommDef._RegPath, CommDef._RegKey_LockProgram_Idle))
            {
                CheckBox_ProgramPref_AutoLockTimeout.IsChecked = true;
                ComboBox_Duration.IsEnabled = true;
            }
            else
            {
                CheckBox_ProgramPref_AutoLockTimeout.IsChecked = false;
                ComboBox_Duration.IsEnabled = false;
            }

            // The stored value is a combo box index, and -1 falls back to index 0, which is 1
            // minute. For example, a stored 4 selects the 20-minute entry.
            int index = CommFunc.GetLocalMachineRegistry_Int(CommDef._RegPath, CommDef._RegKey_LockProgram_Timeout);
            if (index != -1)
            {
                ComboBox_Duration.SelectedIndex = index;
            }
            else
            {
                ComboBox_Duration.SelectedIndex = 0;
            }

            // Same rule as above: only the value 1 checks the lock-after-sleep-or-hibernate box.
            if (1 == CommFunc.GetLocalMachineRegistry_Int(CommDef._RegPath, CommDef._RegKey_LockProgram_Resume))
            {
                CheckBox_ProgramPref_AutoLockSuspend.IsChecked = true;
            }
            else
            {
                CheckBox_ProgramPref_AutoLockSuspend.IsChecked = false;
            }

            //Notification
            TextBox_Notification_OfflineSetting.Text = CommFunc.GetLocalMachineRegistry(CommDef._RegPath, CommDef._RegKey_Notification_OfflineTimeout);
            // Both notification thresholds are read as raw registry strings and placed in the
            // boxes unchanged.
            TextBox_Notification_FirstBootTimeOverdue.Text = CommFunc.GetLocalMachineRegistry(CommDef._RegPath, CommDef._RegKey_Notification_FirstBootOverdue);


        }

        /// <summary>
        /// Gives the category list a dark gray background (RGB 61,61,61) and makes the system
        /// highlight brush transparent. The selected item is then shown by
        /// ListItem_Button.SelectItem instead of the default selection color.
        /// </summary>
        private void SetListBoxStyle()
        {
            Style s = new Style(typeof(ListBox));
            s.Setters.Add(new Setter { Property = Control.BackgroundProperty, Value = new SolidColorBrush(Color.FromRgb(61, 61, 61)) });
            ListBox_Settings.Style = s;

            ListBox_Settings.Resources.Add(SystemColors.HighlightBrushKey,
                                          Brushes.Transparent);
        }

        /// <summary>
        /// First marks only the chosen item as selected through SelectItem. Then it shows the one
        /// panel that matches SelectedIndex and collapses the other four.
        /// </summary>
        private void ListBox_Settings_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ListBox_Settings.SelectedItem != null)
            {
                ListItem_Button item = (ListItem_Button)ListBox_Settings.SelectedItem;
                foreach (ListItem_Button button in ListBox_Settings.Items)
                {
                    if (button.Equals(item))
                    {
                        button.SelectItem(true);
                    }
                    else
                    {
                        button.SelectItem(false);
                    }
                }
            }

            // Index 0 and -1 (no selection) both fall through to default and show the admin panel.
            // For example, index 3 shows only StackPanel_DataMigration.
            switch (ListBox_Settings.SelectedIndex)
            {
                case 1:
                    StackPanel_AdminSetting.Visibility = System.Windows.Visibility.Collapsed;
                    StackPanel_ProgramPref.Visibility = System.Windows.Visibility.Visible;
                    StackPanel_Notification.Visibility = System.Windows.Visibility.Collapsed;
                    StackPanel_DataMigration.Visibility = System.Windows.Visibility.Collapsed;
                    Grid_Cert.Visibility = System.Windows.Visibility.Collapsed;
                    break;
                case 2:
                    StackPanel_AdminSetting.Visibility = System.Windows.Visibility.Collapsed;
                    StackPanel_ProgramPref.Visibility = System.Windows.Visibility.Collapsed;
                    StackPanel_Notification.Visibility = System.Windows.Visibility.Visible;
                    StackPanel_DataMigration.Visibility = System.Windows.Visibility.Collapsed;
                    Grid_Cert.Visibility = System.Windows.Visibility.Collapsed;
                    break;
                case 3:
                    StackPanel_AdminSetting.Visibility = System.Windows.Visibility.Collapsed;
                    StackPanel_ProgramPref.Visibility = System.Windows.Visibility.Collapsed;
                    StackPanel_Notification.Visibility = System.Windows.Visibility.Collapsed;
                    StackPanel_DataMigration.Visibility = System.Windows.Visibility.Visible;
                    Grid_Cert.Visibility = System.Windows.Visibility.Collapsed;
                    break;
                case 4:
                    StackPanel_AdminSetting.Visibility = System.Windows.Visibility.Collapsed;
                    StackPanel_ProgramPref.Visibility = System.Windows.Visibility.Collapsed;
                    StackPanel_Notification.Visibility = System.Windows.Visibility.Collapsed;
                    StackPanel_DataMigration.Visibility = System.Windows.Visibility.Collapsed;
                    Grid_Cert.Visibility = System.Windows.Visibility.Visible;
                    break;
                default:
                    StackPanel_AdminSetting.Visibility = System.Windows.Visibility.Visible;
                    StackPanel_ProgramPref.Visibility = System.Windows.Visibility.Collapsed;
                    StackPanel_Notification.Visibility = System.Windows.Visibility.Collapsed;
                    StackPanel_DataMigration.Visibility = System.Windows.Visibility.Collapsed;
                    Grid_Cert.Visibility = System.Windows.Visibility.Collapsed;
                    break;
            }
        }

        /// <summary>
        /// Sends the preference settings to the server as up to four separate commands. Each send
        /// has its own try/catch, so a failed send is logged and the remaining ones still go out.
        /// </summary>
        private void Button_ProgramPref_Save_Click(object sender, RoutedEventArgs e)
        {
            //Autorun start menu flag
            if (true == CheckBox_ProgramPref_AutoLaunch.IsChecked)
            {
                // The Start Menu path is looked up again here instead of being reused from
                // LoadSettings.
                StringBuilder sb = new StringBuilder(260);
                SHGetSpecialFolderPath(IntPtr.Zero, sb, CSIDL_COMMON_STARTMENU, false);
                string startmenu_path = sb.ToString();

                List<string> listQuery_SM = new List<string>();
                listQuery_SM.Add("Remote_CreateShortcut");
                // After the command name, the arguments are: the shortcut path, the target
                // executable, the caption used as shortcut name, and the icon file.
                listQuery_SM.Add(startmenu_path + "\\Programs\\Startup" + @"\" + Window1._Caption + ".lnk");
                // The target is ConUI.exe in the folder of the currently running assembly.
                listQuery_SM.Add(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\ConUI.exe");
                listQuery_SM.Add(Window1._Caption);
                listQuery_SM.Add(Window1._IamgePath + "AP_ICON.ico");
                try
                {
                    Window1.rmobj_Server.SendMessageToServer(listQuery_SM);
                }
                catch (Exception ex)
                {
                    Window1._Log.WriteLog(LogMgr.LogLevel.error, "[SettingControl] Button_ProgramPref_Save() Create shortcut in start menu: " + ex.Message + ex.Source);
                }
            }
            else
            {
                StringBuilder sb = new StringBuilder(260);
                SHGetSpecialFolderPath(IntPtr.Zero, sb, CSIDL_COMMON_STARTMENU, false);
                string startmenu_path = sb.ToString();

                List<string> listQuery_SM2 = new List<string>();
                // Deleting needs only the shortcut path, built the same way as when it is created
                // and when it is checked in LoadSettings.
                listQuery_SM2.Add("Remote_DeleteShortcut");
                listQuery_SM2.Add(startmenu_path + "\\Programs\\Startup" + @"\" + Window1._Caption + ".lnk");
                try
                {
                    Window1.rmobj_Server.SendMessageToServer(listQuery_SM2);
                }
                catch (Exception ex)
                {
                    Window1._Log.WriteLog(LogMgr.LogLevel.error, "[SettingControl] Button_ProgramPref_Save() Delete shortcut in start menu: " + ex.Message + ex.Source);
                }
            }


            //AOM AutoLockTimeout
            List<string> SendQuery = new List<string>();           
            // The flag is sent as the string "1" or "0". The value 1 is what LoadSettings treats
            // as enabled when it reads the registry.
            SendQuery.Add("Remote_Update_ProgramPref_AutoLockTimeout");
            
            if (CheckBox_ProgramPref_AutoLockTimeout.IsChecked == true)
            {
                SendQuery.Add("1");
            }
            else
            {
                SendQuery.Add("0");
            }

            try
            {
                Window1.rmobj_Server.SendMessageToServer(SendQuery);
            }
            catch (Exception ex)
            {
                Window1._Log.WriteLog(LogMgr.LogLevel.error, "[SettingControl] Button_ProgramPref_Save() Set AutoLockTimeout: " + ex.Message + ex.Source);
            }         

            //AOM AutoLockIdle Duration
            if (ComboBox_Duration.SelectedIndex >= 0)
            {
                // Sent only when an entry is selected. The index is sent, not the minutes, so 5
                // minutes goes out as "2".
                SendQuery = new List<string>();
                SendQuery.Add("Remote_Update_ProgramPref_LockProgram_Timeout");
                SendQuery.Add(ComboBox_Duration.SelectedIndex.ToString());

                try
                {
                    Window1.rmobj_Server.SendMessageToServer(SendQuery);
                }
                catch (Exception ex)
                {
                    Window1._Log.WriteLog(LogMgr.LogLevel.error, "[SettingControl] Button_ProgramPref_Save() Set AutoLock Duration: " + ex.Message + ex.Source);
                }
            }

            //AOM AutoLockSuspend
            SendQuery = new List<string>();
            // The lock-after-resume flag is also sent as "1" or "0", whether or not the earlier
            // sends succeeded.
            SendQuery.Add("Remote_Update_ProgramPref_AutoLockSuspend");
            if (CheckBox_ProgramPref_AutoLockSuspend.IsChecked == true)
            {
                SendQuery.Add("1");
            }
            else
            {
                SendQuery.Add("0");
            }

            try
            {
                Window1.rmobj_Server.SendMessageToServer(SendQuery);
            }
            catch (Exception ex)
            {
                Window1._Log.WriteLog(LogMgr.LogLevel.error, "[SettingControl] Button_ProgramPref_Save() Set AutoLockSuspend: " + ex.Message + ex.Source);
            }


            // Save stays disabled until a change handler enables it again.
            // Window1.UpdateIdleTimeout receives the same checkbox state and duration index that
            // were just sent.
            Button_ProgramPref_Save.IsEnabled = false;
            Window1.UpdateIdleTimeout(CheckBox_ProgramPref_AutoLockTimeout.IsChecked.Value, ComboBox_Duration.SelectedIndex);
        }

        /// <summary>
        /// This handler and the two checkbox handlers after it enable Save only after Loaded has
        /// set _IsInited. Values assigned during construction therefore do not count as edits.
        /// </summary>
        private void ComboBox_Duration_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (true == _IsInited)
            {
                Button_ProgramPref_Save.IsEnabled = true;
            }
        }

        private void CheckBox_ProgramPref_AutoLockSuspend_Click(object sender, RoutedEventArgs e)
        {
            if (true == _IsInited)
            {
                Button_ProgramPref_Save.IsEnabled = true;
            }
        }

        private void CheckBox_ProgramPref_AutoLaunch_Click(object sender, RoutedEventArgs e)
        {
            if (true == _IsInited)
            {
                Button_ProgramPref_Save.IsEnabled = true;
            }
        }

        /// <summary>
        /// Unlike the handlers above, this one enables Save without checking _IsInited. It also
        /// ties the duration box's enabled state to the checkbox, the same rule LoadSettings
        /// applies.
        /// </summary>
        private void CheckBox_ProgramPref_AutoLockTimeout_Click(object sender, RoutedEventArgs e)
        {
            Button_ProgramPref_Save.IsEnabled = true;

            if (CheckBox_ProgramPref_AutoLockTimeout.IsChecked == true)
            {
                ComboBox_Duration.IsEnabled = true;
            }
            else
            {
                ComboBox_Duration.IsEnabled = false;
            }
        }

        /// <summary>
        /// Each threshold is sent only when its box holds text, so an empty box leaves its stored
        /// value as it was. Save is then disabled and Window1 is told through _NotificationChanged.
        /// </summary>
        private void Button_Notification_Save_Click(object sender, RoutedEventArgs e)
        {
            if (TextBox_Notification_OfflineSetting.Text.Length > 0)
            {
                List<string> SendQuery = new List<string>();
                SendQuery.Add("Remote_Update_Notification_OfflineSetting");
                SendQuery.Add(TextBox_Notification_OfflineSetting.Text);

                try
                {
                    Window1.rmobj_Server.SendMessageToServer(SendQuery);
                }
                catch (Exception ex)
                {
                    Window1._Log.WriteLog(LogMgr.LogLevel.error, "[SettingControl] Button_Notification_Save_Click() Set Notification OfflineSetting: " + ex.Message + ex.Source);
                }
            }

            if (TextBox_Notification_FirstBootTimeOverdue.Text.Length > 0)
            {
                List<string> SendQuery = new List<string>();
                SendQuery.Add("Remote_Update_Notification_FirstBootTimeOverdue");
                SendQuery.Add(TextBox_Notification_FirstBootTimeOverdue.Text);

                try
                {
                    Window1.rmobj_Server.SendMessageToServer(SendQuery);
                }
                catch (Exception ex)
                {
                    Window1._Log.WriteLog(LogMgr.LogLevel.error, "[SettingControl] Button_Notification_Save_Click() Set Notification FirstBootTimeOverdue: " + ex.Message + ex.Source);
                }
            }

            Button_Notification_Save.IsEnabled = false;

            _NotificationChanged();
        }

        /// <summary>
        /// Set once the layout has loaded, after the constructor has filled every control, so later
        /// value changes count as user edits.
        /// </summary>
        private void LayoutRoot_Loaded(object sender, RoutedEventArgs e)
        {
            _IsInited = true;
        }

        /// <summary>
        /// The console password must be entered again before the change dialog opens.
        /// Window1._IsLocked is true only while the logon dialog is open.
        /// </summary>
        private void Button_ChangePwd_Click(object sender, RoutedEventArgs e)
        {
            Window1._IsLocked = true;
            Window_Logon win = new Window_Logon(LoginMode.CONSOLE_PWD);
            bool? result = win.ShowDialog();
            Window1._IsLocked = false;

            // A null or false result means the dialog was closed or cancelled, and the method
            // returns without changing anything.
            if (!(result ?? false))
                return;
            else
            {
                Window_Setting_ChangeConsolePwd win_cp = new Window_Setting_ChangeConsolePwd();
                bool? result_cp = win_cp.ShowDialog();

                // After a confirmed change, the key is read back from the database instead of
                // taken from the dialog, so the box shows what was stored.
                if (result_cp == true)
                {
                    MachineKey key = new MachineKey();
                    IMachineKey iMachineKey = BRAVATRAFactory.CreateMachineKey(Window1._DBPath);
                    iMachineKey.GetMachineKey(ref key);
                    _Console_Password = key.machineKey;
                    TextBox_AdminSetting_Pwd.Password = _Console_Password;
                }
            }           
        }


        /// <summary>
        /// Same pattern as the password change but with LoginMode.EMAIL. After the logon and a
        /// confirmed edit, all four email fields are read again from the database and shown.
        /// </summary>
        private void Button_ChangeEmail_Click(object sender, RoutedEventArgs e)
        {
            Window1._IsLocked = true;
            Window_Logon win = new Window_Logon(LoginMode.EMAIL);
            win.ShowDialog();
            Window1._IsLocked = false;

            if (win.DialogResult == true)
            {
                Window_Setting_ChangeEmail win_changeEmail = new Window_Setting_ChangeEmail();
                win_changeEmail.ShowDialog();

                if (win_changeEmail.DialogResult == true)
                {
                    MailSetting emailsetting = new MailSetting();
                    IEmailSetting iMailSetting = BRAVATRAFactory.CreateMailSetting(CommDef.DBPath());
                    iMailSetting.Get(ref emailsetting);
                    _eMail_Password = emailsetting.Password;

                    TextBox_AdminSetting_eMail_Address.Text = emailsetting.Address;
                    TextBox_AdminSetting_eMail_Server.Text = emailsetting.SMTPServer;
                    TextBox_AdminSetting_eMail_Port.Text = emailsetting.Port;
                    TextBox_AdminSetting_eMail_Password.Password = _eMail_Password;
                }
            }
        }

        private void StackPanel_Email_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Keeps the password description as wide as the email panel whenever that panel is
            // resized.
            TextBlock_AdminSetting_PwdDesc.Width = StackPanel_Email.ActualWidth;
        }

        /// <summary>
        /// Imports an .smb file. It first removes every current task from the server, then lets
        /// Window_Msg run the import. Afterwards it restores old tasks whose names the import
        /// lacks, or all old tasks if the import was not confirmed, and finally registers every
        /// stored task with the server again.
        /// </summary>
        private void Button_DataMigration_Import_Click(object sender, RoutedEventArgs e)
        {
            Window1._Log.WriteLog(LogMgr.LogLevel.debug, "[SettingControl] Button_DataMigration_Import_Click() start");
            try
            {
                System.Windows.Forms.OpenFileDialog ofd = new System.Windows.Forms.OpenFileDialog();
                ofd.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                ofd.Filter = "SMB files(*.smb)|*.smb";
                ofd.ShowDialog();

                // FileName stays empty when the dialog is cancelled, and then nothing is changed.
                if (ofd.FileName != "")
                {
                    //Remove all tasks
                    ITaskScheduleXMLMgr iTaskScheduleXMLMgr = TaskSchedulerXMLFactory.GetTaskScheduleXMLMgr(Window1._DBPath);
                    iTaskScheduleXMLMgr.GetAllTaskName();

                    List<TaskData> importTaskList = new List<TaskData>();
                    // This list holds the tasks stored before the import. They are deleted on the
                    // server now and may be restored later.
                    importTaskList = iTaskScheduleXMLMgr.Get();
                    foreach (TaskData data in importTaskList)
                    {
                        List<string> listQueryRecv = new List<string>();
                        listQueryRecv.Add("Remote_Task_Delete");
                        listQueryRecv.Add(data.GUID);
                        try
                        {
                            Window1.rmobj_Server.SendMessageToServer(listQueryRecv);
                        }
                        catch (Exception ex)
                        {
                            Window1._Log.WriteLog(LogMgr.LogLevel.error, "[SettingControl] Button_DataMigration_Import_Click() Delete old task: " + ex.Message + ex.Source);
                        }
                    }

                    //Import data from outside
                    List<string> Query = new List<string>();
                    Query.Add(ofd.FileName);
                    // Window_Msg receives the file path as its only query element and reports
                    // whether the import succeeded through DialogResult.
                    Window_Msg msg_box = new Window_Msg(MsgDef.MsgEnum.Import, MsgDef.MsgType.Processing, Query);
                    msg_box.ShowDialog();

                    if (msg_box.DialogResult == true)
                    {
                        List<TaskData> beforeImportTaskList = new List<TaskData>();
                        // Read again after the import, so this list holds whatever the task store
                        // contains now.
                        beforeImportTaskList = iTaskScheduleXMLMgr.Get(); //Get already added task

                        //Check repeat data
                        foreach (var importData in importTaskList)
                        {
                            // Tasks are matched by Name only. For example, with old tasks A and B
                            // and an import that brings B, task A is added back and the imported B
                            // stays.
                            bool isRepeat = false;
                            foreach (var savedData in beforeImportTaskList)
                            {
                                if (importData.Name.Equals(savedData.Name))
                                {
                                    isRepeat = true;
                                    break;
                                }
                            }

                            if (isRepeat == false)
                            {
                                iTaskScheduleXMLMgr.Add(importData);
                            }
                        }

                        //Import Agent Info
                        bool IsUpdate = false;
                        try
                        {
                            // Every agent in the database whose UUID is not yet in
                            // Window1._Managed_AgList is added as an unmanaged, offline entry with
                            // an empty IPv4 address. Agents already in the list are left
                            // untouched.
                            IAgentMgr iAgentMgr = BRAVATRAFactory.CreateAgentMgr(Window1._DBPath);
                            List<AgentInfo> clientlist = new List<AgentInfo>();
                            iAgentMgr.GetAgent(ref clientlist);
                            foreach (AgentInfo data in clientlist)
                            {
                                if (!Window1._Managed_AgList.ContainsKey(data.UUID))
                                {
                                    RemoteAgentInfo remoteAgentInfo = new RemoteAgentInfo();
                                    remoteAgentInfo.ManagedType = Managed.no;
                                    remoteAgentInfo.IsOnline = false;
                                    remoteAgentInfo.IPv4Address = "";
                                    remoteAgentInfo.MAC = data.MACAddress;
                                    remoteAgentInfo.UUID = data.UUID;
                                    remoteAgentInfo.ComputerName = data.ComputerName;
                                    remoteAgentInfo.LoginTime = data.LoginTime;
                                    remoteAgentInfo.LogoutTime = data.LogoutTime;
                                    Window1._Managed_AgList.Add(data.UUID, remoteAgentInfo);
                                    IsUpdate = true;
                                }
                            }

                            Window1._Log.WriteLog(LogMgr.LogLevel.debug, "[SettingControl] Button_DataMigration_Import_Click() update _Managed_AgList done");
                        }
                        catch (Exception ex)
                        {
                            Window1._Log.WriteLog(LogMgr.LogLevel.error, "[SettingControl] Button_DataMigration_Import_Click() update _Managed_AgList: " + ex.Message + ex.Source);
                        }

                        // The callback and the server notification happen only when at least one
                        // agent was added.
                        if (IsUpdate == true)
                        {
                            _ClientImported();

                            //Notify ConSvc update
                            List<string> listQuerySend = new List<string>();
                            listQuerySend.Add("Remote_UpdateListAfterImport");
                            try
                            {
                                Window1.rmobj_Server.SendMessageToServer(listQuerySend);
                            }
                            catch (Exception ex)
                            {
                                Window1._Log.WriteLog(LogMgr.LogLevel.error, "[SettingControl] Button_DataMigration_Import_Click() notify ConSvc to update Managed List: " + ex.Message + ex.Source);
                            }
                        }
                    }
                    else //Does not Import task data, keep old
                    {
                        // The import was not confirmed, so every task removed earlier is written
                        // back to the store.
                        foreach (var data in importTaskList) //Add Deleted data
                        {
                            iTaskScheduleXMLMgr.Add(data);
                        }
                    }

                    List<TaskData> afterImportTaskList = new List<TaskData>();
                    // Whichever branch ran, each task now in the store is sent with
                    // Remote_Task_Add, matching the Remote_Task_Delete messages sent at the start.
                    afterImportTaskList = iTaskScheduleXMLMgr.Get(); //Get Tasks
                    foreach (TaskData data in afterImportTaskList)
                    {
                        List<string> listQuery = new List<string>();
                        listQuery.Add("Remote_Task_Add");
                        listQuery.Add(data.GUID);
                        try
                        {
                            Window1.rmobj_Server.SendMessageToServer(listQuery);
                        }
                        catch(Exception ex)
                        {
                            Window1._Log.WriteLog(LogMgr.LogLevel.error, "[SettingControl] Button_DataMigration_Import_Click() To add tasks after import: " + ex.Message + ex.Source);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any other failure, such as one from the task store or the dialog, is only
                // logged, and the end marker below is still written.
                Window1._Log.WriteLog(LogMgr.LogLevel.error, "[SettingControl] Button_DataMigration_Import_Click():" + ex.Message + ex.Source);
            }
            Window1._Log.WriteLog(LogMgr.LogLevel.debug, "[SettingControl] Button_DataMigration_Import_Click() end");
        }

        /// <summary>
        /// Exports to a folder the user chooses, under a name with a timestamp. Window_Msg with
        /// Export and Processing does the work on that path.
        /// </summary>
        private void Button_DataMigration_Export_Click(object sender, RoutedEventArgs e)
        {
            //Select path
            string fullfilename = string.Empty;
            System.Windows.Forms.FolderBrowserDialog openfolder = new System.Windows.Forms.FolderBrowserDialog();
            openfolder.SelectedPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            System.Windows.Forms.DialogResult result = openfolder.ShowDialog();
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                fullfilename = openfolder.SelectedPath;
                // Uses the invariant culture so the digits do not depend on the locale. FFFFFFF
                // prints up to seven fractional-second digits and drops trailing zeros. The result
                // looks like SMBData_ followed by the date, the time and the fraction, with .smb
                // at the end.
                String time = DateTime.Now.ToString("yyyyMMdd_HHmmss_FFFFFFF", DateTimeFormatInfo.InvariantInfo);
                fullfilename += "\\SMBData_" + time + ".smb";
                List<string> Query = new List<string>();
                Query.Add(fullfilename);
                Window_Msg msg_box = new Window_Msg(MsgDef.MsgEnum.Export, MsgDef.MsgType.Processing, Query);
                msg_box.ShowDialog();
            }
        }

        /// <summary>
        /// Colors the rows in alternating shades: even indexes get gray 234 and odd indexes get
        /// gray 220. Every item must be a ListViewItem_Log, or the cast throws. Refresh redraws the
        /// rows with their new CellColor.
        /// </summary>
        private void DrawListviewItemGrid(ref ListView listview)
        {
            //將每格設置為隔行異色
            for (int i = 0; i < listview.Items.Count; i++)
            {
                if (i % 2 == 0)
                {
                    //將listview的行設為灰底
                    ((ListViewItem_Log)listview.Items[i]).CellColor = new SolidColorBrush(Color.FromRgb(234, 234, 234));
                }
                else
                {
                    ((ListViewItem_Log)listview.Items[i]).CellColor = new SolidColorBrush(Color.FromRgb(220, 220, 220));
                }
            }
            listview.Items.Refresh();
        }
                
        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            
        }

        #region Cert manager: Generate and Import
        /// <summary>
        /// Asks for a .pfx destination, stores it in _CertPath and starts CertThread on a new
        /// thread so the dialog-driven UI keeps running. CertThread shows the result message.
        /// </summary>
        private void Button_Cert_Generate_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                System.Windows.Forms.SaveFileDialog sfd = new System.Windows.Forms.SaveFileDialog();
                sfd.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                sfd.Filter = "Certificate files(*.pfx)|*.pfx";
                sfd.ShowDialog();

                if (sfd.FileName != "")
                {
                    _CertPath = sfd.FileName;
                    Thread generateThread = new Thread(CertThread);
                    generateThread.Start();                    
                }
            }
            catch (PathTooLongException)
            {
                #region PATH_TOO_LONG_EXCEPTION

                // A path that is too long and any other exception both show the same warning that
                // generation failed.
                Window_Msg win_GenerateFail = new Window_Msg(MsgEnum.GenerateCertFail, MsgType.Warning, new List<string>());
                win_GenerateFail.ShowDialog();

                #endregion PATH_TOO_LONG_EXCEPTION
            }
            catch (Exception)
            {
                Window_Msg win_GenerateFail = new Window_Msg(MsgEnum.GenerateCertFail, MsgType.Warning, new List<string>());
                win_GenerateFail.ShowDialog();
            }
        }

        /// <summary>
        /// Runs on a worker thread. It replaces any earlier import.pfx with a copy of the chosen
        /// file and then asks the server to import it. Any exception, from the copy or from the
        /// send, ends the method without a message.
        /// </summary>
        private void PfxStart()
        {
            try
            {
                // The old file is deleted first because File.Copy without the overwrite flag
                // throws when the destination already exists.
                if (System.IO.File.Exists(_outputFullFileName))
                {
                    System.IO.File.Delete(_outputFullFileName);
                }

                System.IO.File.Copy(_inputFullFileName, _outputFullFileName);
                // Without a server connection the file is still copied, but no import is
                // requested.
                if (Window1.rmobj_Server != null)
                {
                    List<string> Query = new List<string>();
                    Query.Add("Remote_ImportCert");
                    Query.Add(_outputFullFileName);
                    Window1.rmobj_Server.SendMessageToServer(Query);
                }
            }
            catch
            {
            }
        }
               
        /// <summary>
        /// Stores the chosen file and the fixed destination in the fields, then starts PfxStart.
        /// Cancelling the dialog leaves FileName empty, and nothing happens.
        /// </summary>
        private void Button_Cert_Import_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.OpenFileDialog ofd = new System.Windows.Forms.OpenFileDialog();
            ofd.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            ofd.Filter = "Certificate files(*.pfx)|*.pfx";
            ofd.ShowDialog();

            if (ofd.FileName != "")
            {
                try
                {
                    _inputFullFileName = ofd.FileName;
                    _outputFullFileName = CommDef.DBPath() + "\\import.pfx";
                    Thread generateThread = new Thread(PfxStart);
                    generateThread.Start();
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Body of the worker thread. It generates the certificate at _CertPath and shows the
        /// success or failure message on the UI thread.
        /// </summary>
        private void CertThread()
        {            
            CertClass aCert = new CertClass();
            if (aCert.GenerateCert(_CertPath))
            {
                ThreadStart thread_ok = delegate
                {
                    Window_Msg win_GenerateOK = new Window_Msg(MsgEnum.GenerateCertOK, MsgType.Success, new List<string>());
                    win_GenerateOK.ShowDialog();
                };
                // Dispatcher.Invoke blocks this thread until the delegate returns. Because
                // ShowDialog is modal, that happens when the user closes the message.
                // ApplicationIdle priority delays the delegate until the UI thread is idle.
                Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.ApplicationIdle, thread_ok);
            }
            else
            {
                ThreadStart thread_fail = delegate
                {

                    Window_Msg win_GenerateFail = new Window_Msg(MsgEnum.GenerateCertFail, MsgType.Warning, new List<string>());
                    win_GenerateFail.ShowDialog();
                };
                Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.ApplicationIdle, thread_fail);
            }

            // Cleared only after the message has been closed, because Invoke waited for it.
            _CertPath = string.Empty;            
        }

        #endregion Cert manager: Generate and Import

        /// <summary>
        /// Limits Value to at most 30, then keeps only the digits, so '1a2' becomes '12'. After
        /// loading, Save is enabled only when both threshold boxes contain text. Any exception is
        /// ignored, which leaves the box as it was.
        /// </summary>
        private void TextBox_Notification_FirstBootTimeOverdue_TextChanged(object sender, EventArgs e)
        {
            try
            {
                if (TextBox_Notification_FirstBootTimeOverdue.Value > 30)
                {
                    TextBox_Notification_FirstBootTimeOverdue.Value = 30;
                }

                string temp = string.Empty;
                foreach (char c in TextBox_Notification_FirstBootTimeOverdue.Text.ToCharArray())
                {
                    if (char.IsDigit(c))
                        temp += c;
                }
                TextBox_Notification_FirstBootTimeOverdue.Text = temp;

                if (true == _IsInited)
                {
                    if (TextBox_Notification_FirstBootTimeOverdue.Text.Length >= 1 &&
                        TextBox_Notification_OfflineSetting.Text.Length >= 1)
                    {
                        Button_Notification_Save.IsEnabled = true;
                    }
                    else
                    {
                        Button_Notification_Save.IsEnabled = false;
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Same rules as the first-boot box: the value is capped at 30, only digits are kept, and
        /// after loading Save is enabled only while both boxes are non-empty.
        /// </summary>
        private void TextBox_Notification_OfflineSetting_TextChanged(object sender, EventArgs e)
        {
            try
            {
                if (TextBox_Notification_OfflineSetting.Value > 30)
                {
                    TextBox_Notification_OfflineSetting.Value = 30;
                }

                string temp = string.Empty;
                foreach (char c in TextBox_Notification_OfflineSetting.Text.ToCharArray())
                {
                    if (char.IsDigit(c))
                        temp += c;
                }
                TextBox_Notification_OfflineSetting.Text = temp;

                if (true == _IsInited)
                {
                    if (TextBox_Notification_FirstBootTimeOverdue.Text.Length >= 1 &&
                        TextBox_Notification_OfflineSetting.Text.Length >= 1)
                    {
                        Button_Notification_Save.IsEnabled = true;
                    }
                    else
                    {
                        Button_Notification_Save.IsEnabled = false;
                    }
                }
            }
            catch { }
        }        
        #endregion Event
    }
}
