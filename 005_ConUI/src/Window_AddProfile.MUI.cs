/*
 * Sets up the profile editing window: it loads a saved policy profile, fills the window with
 * localized text, and opens it on a chosen settings tab. The constructor reads the named profile
 * from the policy database and locks the name field. It then calls SetMUILayout, which first calls
 * GetMUIText to load localized strings into the MUI_ fields and then copies them onto tab headers,
 * check boxes, radio buttons and labels. SetMUILayout reads those fields, so GetMUIText must run
 * before it. The six power combo boxes are rebuilt from one list of time choices, and the serial
 * and parallel port captions are chosen from the current UI culture rather than from the string
 * table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

using CommLib;
using SysPfMgr;

namespace ConUI
{
    /// <summary>
    /// Window_AddProfile.xaml 的互動邏輯
    /// </summary>
    public partial class Window_AddProfile : Window
    {
        /// <summary>
        /// Opens the window on an existing profile: currentProfile names the profile to load,
        /// myfileList is the caller's list of existing profile names, tabIndex picks the tab that
        /// gets focus, and ApplyPolicy is the callback kept in _ApplyPolicy. The name is shown but
        /// cannot be edited, and the password-input flags start cleared.
        /// </summary>
        public Window_AddProfile(string currentProfile, List<string> myfileList, PolicyTab tabIndex, Window1.ApplyPolicy ApplyPolicy)
        {
            // The named controls used below are created by InitializeComponent, so it must run
            // before any of them is touched.
            InitializeComponent();
            this.Title = Window1._Caption;

            // Stores a reference to the caller's list, not a copy, so later changes on either side
            // are seen by both.
            existProfileList = myfileList;
            CurrentProflie = currentProfile;
            _ApplyPolicy = ApplyPolicy;


            // The profile manager is built on the database path from CommDef, and the profile
            // whose name matches currentProfile is loaded into policy.
            IPolicyProfileMgr m_PolicyProfileMgr = PolicyFactory.GetPolicyProfileMgr(CommDef.DBPath());
            policy = m_PolicyProfileMgr.QueryProfile(currentProfile);
            // The name box shows the loaded profile's name and is then disabled, so the name
            // cannot be changed in this window.
            tbx_PolicyName.Text = currentProfile;
            tbx_PolicyName.IsEnabled = false;
            // Localized text is applied here, after the controls exist and before the tab switch,
            // so captions and combo items are in place when a tab takes focus.
            SetMUILayout();
            editMode = true;

            // Moves focus to the tab item that matches tabIndex; for example, PolicyTab.Green
            // focuses TI_Green.
            switch (tabIndex)
            {
                case PolicyTab.General:
                    TI_General.Focus();
                    break;
                case PolicyTab.Security:
                    TI_General_Security.Focus();
                    break;
                case PolicyTab.Green:
                    TI_Green.Focus();
                    break;
                case PolicyTab.BIOS:
                    // The BIOS and Device Control tabs both force their vertical scroll bar to
                    // stay visible. BIOS sets it before focusing its tab, and Device Control sets
                    // it after.
                    ScrollViwer_BIOS.VerticalScrollBarVisibility = ScrollBarVisibility.Visible;
                    TI_BIOS.Focus();
                    break;
                case PolicyTab.Device:
                    TI_DeviceControl.Focus();
                    ScrollViewer_DeviceControl.VerticalScrollBarVisibility = ScrollBarVisibility.Visible;
                    break;
                // Any other tab value leaves focus where the XAML layout puts it.
                default:
                    break;
            }

            // Both password-input flags start false each time the window is built, whatever the
            // loaded profile holds.
            bSupervisorPwdInput = false;
            bUserPwdInput = false;
        }

        /// <summary>
        /// Reads each localized string by its key from CommLib.MUISetting and stores it in a MUI_
        /// field for SetMUILayout to use. The security-zone fields come in sets of three: a zone
        /// caption, a level name, and a bullet list of what that level does. Save and Cancel are
        /// not loaded here; SetMUILayout reads them directly.
        /// </summary>
        public void GetMUIText()
        {
            // The license string is read into a local variable and is not used anywhere else in
            // this method.
            string t_DeploySWLicense = CommLib.MUISetting.GetMUIString("t_DeploySWLicense");
            MUI_minute = CommLib.MUISetting.GetMUIString("t_Minute");
            MUI_minutes = CommLib.MUISetting.GetMUIString("t_Minutes");
            // Three minute forms are kept: the singular and plural forms make the power combo
            // items, and the short form labels the lockout duration.
            MUI_minute_s = CommLib.MUISetting.GetMUIString("t_Min");
            MUI_hour = CommLib.MUISetting.GetMUIString("t_Hour");
            MUI_hours = CommLib.MUISetting.GetMUIString("t_Hours");
            MUI_never = CommLib.MUISetting.GetMUIString("t_Never");

            MUI_Internet = CommLib.MUISetting.GetMUIString("t_Internet");
            MUI_Internet_M1 = CommLib.MUISetting.GetMUIString("t_IESecurity1");
            MUI_Internet_M2 = CommLib.MUISetting.GetMUIString("t_Medium");
            // Each description joins its lines with a leading dash, giving text of the form "-A"
            // newline "-B" when the two keys resolve to A and B.
            MUI_Internet_M3 = "-" + CommLib.MUISetting.GetMUIString("t_IESecurity2") + "\n-" +
                            CommLib.MUISetting.GetMUIString("t_IESecurity3");

            // Medium-high builds three bullet lines in the same way; its third line uses the same
            // key as the medium level's last line.
            MUI_Internet_MH1 = CommLib.MUISetting.GetMUIString("t_IESecurity1");
            MUI_Internet_MH2 = CommLib.MUISetting.GetMUIString("t_MediumHigh");
            MUI_Internet_MH3 = "-" + CommLib.MUISetting.GetMUIString("t_IESecurity4") + "\n-" +
                CommLib.MUISetting.GetMUIString("t_IESecurity5") + "\n-" +
                            CommLib.MUISetting.GetMUIString("t_IESecurity3");

            // The high level gets three bullet lines, and its level text comes from the same
            // t_High key used by every zone's high level.
            MUI_Internet_H1 = CommLib.MUISetting.GetMUIString("t_IESecurity1");
            MUI_Internet_H2 = CommLib.MUISetting.GetMUIString("t_High");
            MUI_Internet_H3 = "-" + CommLib.MUISetting.GetMUIString("t_IESecurity6") + "\n-" +
                CommLib.MUISetting.GetMUIString("t_IESecurity7") + "\n-" +
                            CommLib.MUISetting.GetMUIString("t_IESecurity8");

            // The Intranet zone has five levels, from low to high. Its low level lists four bullet
            // lines.
            MUI_Intranet = CommLib.MUISetting.GetMUIString("t_Intranet");
            MUI_Intranet_L1 = CommLib.MUISetting.GetMUIString("t_IESecurity9");
            MUI_Intranet_L2 = CommLib.MUISetting.GetMUIString("t_Low");
            MUI_Intranet_L3 = "-" + CommLib.MUISetting.GetMUIString("t_IESecurity10") + "\n-" + CommLib.MUISetting.GetMUIString("t_IESecurity11") + "\n-" +
                              CommLib.MUISetting.GetMUIString("t_IESecurity12") + "\n-" + CommLib.MUISetting.GetMUIString("t_IESecurity13");

            MUI_Intranet_ML1 = CommLib.MUISetting.GetMUIString("t_IESecurity9");
            MUI_Intranet_ML2 = CommLib.MUISetting.GetMUIString("t_MediumLow");
            MUI_Intranet_ML3 = "-" + CommLib.MUISetting.GetMUIString("t_IESecurity14") + "\n-" +
                CommLib.MUISetting.GetMUIString("t_IESecurity15") + "\n-" +
                               CommLib.MUISetting.GetMUIString("t_IESecurity3") + "\n-" + CommLib.MUISetting.GetMUIString("t_IESecurity16");

            // Intranet medium uses exactly the same keys as Internet medium, so the two
            // descriptions read the same.
            MUI_Intranet_M1 = CommLib.MUISetting.GetMUIString("t_IESecurity9");
            MUI_Intranet_M2 = CommLib.MUISetting.GetMUIString("t_Medium");
            MUI_Intranet_M3 = "-" + CommLib.MUISetting.GetMUIString("t_IESecurity2") + "\n-" + CommLib.MUISetting.GetMUIString("t_IESecurity3");

            MUI_Intranet_MH1 = CommLib.MUISetting.GetMUIString("t_IESecurity9");
            MUI_Intranet_MH2 = CommLib.MUISetting.GetMUIString("t_MediumHigh");
            // This medium-high list is not the same as the Internet one: its second line uses the
            // medium key t_IESecurity2 instead of t_IESecurity5.
            MUI_Intranet_MH3 = "-" + CommLib.MUISetting.GetMUIString("t_IESecurity4") + "\n-" + CommLib.MUISetting.GetMUIString("t_IESecurity2") +
                "\n-" + CommLib.MUISetting.GetMUIString("t_IESecurity3");

            MUI_Intranet_H1 = CommLib.MUISetting.GetMUIString("t_IESecurity9");
            MUI_Intranet_H2 = CommLib.MUISetting.GetMUIString("t_High");
            MUI_Intranet_H3 = "-" + CommLib.MUISetting.GetMUIString("t_IESecurity6") + "\n-" + CommLib.MUISetting.GetMUIString("t_IESecurity7") + "\n-" +
                CommLib.MUISetting.GetMUIString("t_IESecurity8");


            // Trusted sites repeats the Intranet set of five levels with the same bullet keys;
            // only the zone caption key t_IESecurity17 is different.
            MUI_TrustedSite = CommLib.MUISetting.GetMUIString("t_TrustedSites");
            MUI_TrustedSite_L1 = CommLib.MUISetting.GetMUIString("t_IESecurity17");
            MUI_TrustedSite_L2 = CommLib.MUISetting.GetMUIString("t_Low");
            MUI_TrustedSite_L3 = "-" + CommLib.MUISetting.GetMUIString("t_IESecurity10") + "\n-" + CommLib.MUISetting.GetMUIString("t_IESecurity11") + "\n-" +
             CommLib.MUISetting.GetMUIString("t_IESecurity12") + "\n-" + CommLib.MUISetting.GetMUIString("t_IESecurity13");

            MUI_TrustedSite_ML1 = CommLib.MUISetting.GetMUIString("t_IESecurity17");
            MUI_TrustedSite_ML2 = CommLib.MUISetting.GetMUIString("t_MediumLow");
            MUI_TrustedSite_ML3 = "-" + CommLib.MUISetting.GetMUIString("t_IESecurity14") + "\n-" +
                CommLib.MUISetting.GetMUIString("t_IESecurity15") + "\n-" +
                               CommLib.MUISetting.GetMUIString("t_IESecurity3") + "\n-" + CommLib.MUISetting.GetMUIString("t_IESecurity16");

            MUI_TrustedSite_M1 = CommLib.MUISetting.GetMUIString("t_IESecurity17");
            MUI_TrustedSite_M2 = CommLib.MUISetting.GetMUIString("t_Medium");
            MUI_TrustedSite_M3 = "-" + CommLib.MUISetting.GetMUIString("t_IESecurity2") + "\n-" + CommLib.MUISetting.GetMUIString("t_IESecurity3");

            MUI_TrustedSite_MH1 = CommLib.MUISetting.GetMUIString("t_IESecurity17");
            MUI_TrustedSite_MH2 = CommLib.MUISetting.GetMUIString("t_MediumHigh");
            MUI_TrustedSite_MH3 = "-" + CommLib.MUISetting.GetMUIString("t_IESecurity4") + "\n-" + CommLib.MUISetting.GetMUIString("t_IESecurity2") +
                "\n-" + CommLib.MUISetting.GetMUIString("t_IESecurity3");

            MUI_TrustedSite_H1 = CommLib.MUISetting.GetMUIString("t_IESecurity17");
            MUI_TrustedSite_H2 = CommLib.MUISetting.GetMUIString("t_High");
            MUI_TrustedSite_H3 = "-" + CommLib.MUISetting.GetMUIString("t_IESecurity6") + "\n-" + CommLib.MUISetting.GetMUIString("t_IESecurity7") + "\n-" +
                CommLib.MUISetting.GetMUIString("t_IESecurity8");


            // Restricted sites has only a high level, built from the same three keys as the other
            // zones' high level.
            MUI_RestrictedSite = CommLib.MUISetting.GetMUIString("t_RestrictedSites");
            MUI_RestrictedSite_H1 = CommLib.MUISetting.GetMUIString("t_IESecurity18");
            MUI_RestrictedSite_H2 = CommLib.MUISetting.GetMUIString("t_High");
            MUI_RestrictedSite_H3 = "-" + CommLib.MUISetting.GetMUIString("t_IESecurity6") + "\n-" + CommLib.MUISetting.GetMUIString("t_IESecurity7") + "\n-" +
                CommLib.MUISetting.GetMUIString("t_IESecurity8");

            MUI_PolicyName = CommLib.MUISetting.GetMUIString("t_PolicyName");
            MUI_General = CommLib.MUISetting.GetMUIString("t_General");
            MUI_Security = CommLib.MUISetting.GetMUIString("t_Security");
            MUI_Green = CommLib.MUISetting.GetMUIString("t_PowerOptions");
            MUI_Device = CommLib.MUISetting.GetMUIString("t_Device");
            MUI_EnableGeneral = CommLib.MUISetting.GetMUIString("t_EnableGeneral");
            MUI_EnableSecurity = CommLib.MUISetting.GetMUIString("t_EnableSecurity");
            MUI_EnableGreen = CommLib.MUISetting.GetMUIString("t_EnableGreen");
            MUI_EnableBIOS = CommLib.MUISetting.GetMUIString("t_EnableBIOSSetting");
            MUI_EnableDevice = CommLib.MUISetting.GetMUIString("t_EnableDevcie");

            MUI_WallPaper = CommLib.MUISetting.GetMUIString("t_WallPaper");
            MUI_Browse = CommLib.MUISetting.GetMUIString("t_Browse");
            MUI_ScreenSaver = CommLib.MUISetting.GetMUIString("t_ScreenSaver");
            MUI_HomePage = CommLib.MUISetting.GetMUIString("t_HomePage");
            MUI_Autoplay = CommLib.MUISetting.GetMUIString("t_EnableAutoPlay");
            MUI_Enable = CommLib.MUISetting.GetMUIString("t_Enable");
            MUI_Disable = CommLib.MUISetting.GetMUIString("t_Disable");

            MUI_EnableSecuritySetting = CommLib.MUISetting.GetMUIString("t_EnableIESetting");

            MUI_EnableUserAccountSetting = CommLib.MUISetting.GetMUIString("t_EnableUserAccount");
            MUI_PasswordAge = CommLib.MUISetting.GetMUIString("t_PSDAge");
            MUI_PasswordLength = CommLib.MUISetting.GetMUIString("t_MinPSDLength");
            MUI_PasswordComplexity = CommLib.MUISetting.GetMUIString("t_PSDSecurity");
            MUI_AccountLockout = CommLib.MUISetting.GetMUIString("t_AccountLockout");

            MUI_MinPSDAge = CommLib.MUISetting.GetMUIString("t_MinPSDAge");
            MUI_MaxPSDAge = CommLib.MUISetting.GetMUIString("t_MaxPSDAge");
            // Both day labels come from one key; they are kept as two fields because two separate
            // text blocks display them.
            MUI_Days1 = CommLib.MUISetting.GetMUIString("t_Day");
            MUI_Days2 = CommLib.MUISetting.GetMUIString("t_Day");

            MUI_LockoutDuration = CommLib.MUISetting.GetMUIString("t_AccountLockoutDuration");
            MUI_Lockoutthreshold = CommLib.MUISetting.GetMUIString("t_AccountLockoutThreshold");

            MUI_PSDLength = CommLib.MUISetting.GetMUIString("t_Char");

            MUI_LockoutTimes = CommLib.MUISetting.GetMUIString("t_Times");

            MUI_DimDisplay = CommLib.MUISetting.GetMUIString("t_DimDisplay");
            MUI_TurnOffDisplay = CommLib.MUISetting.GetMUIString("t_TurnOffDisplay");
            MUI_ToS3 = CommLib.MUISetting.GetMUIString("t_PutPCSleep");

            MUI_BatteryItem = CommLib.MUISetting.GetMUIString("t_OnBattery");
            MUI_PlugInItem = CommLib.MUISetting.GetMUIString("t_PlugIn");
            MUI_Notificaion = CommLib.MUISetting.GetMUIString("t_GreenNotification");

            MUI_Supervisor_PSD = CommLib.MUISetting.GetMUIString("t_SupervisorPSD");
            // The length limit text is wrapped in parentheses, for example "(" + text + ")", and
            // SetMUILayout shows it beside both BIOS password boxes.
            MUI_Limit = "(" + CommLib.MUISetting.GetMUIString("t_4To8Char") + ")";
            MUI_User_PSD = CommLib.MUISetting.GetMUIString("t_UserPSD");

            MUI_BootSequence = CommLib.MUISetting.GetMUIString("t_ChangeBootSequence");
            MUI_AssetTag = CommLib.MUISetting.GetMUIString("t_AssetTag");

            MUI_USB = CommLib.MUISetting.GetMUIString("t_ExterNalUSB");
            MUI_Lock = CommLib.MUISetting.GetMUIString("t_Lock");
            MUI_3G = CommLib.MUISetting.GetMUIString("t_MoblieBD_3G");
            MUI_Bluetooth = CommLib.MUISetting.GetMUIString("t_BT");
            MUI_ODD = CommLib.MUISetting.GetMUIString("t_ODD");
            MUI_LAN = CommLib.MUISetting.GetMUIString("t_LAN");
            MUI_WLAN = CommLib.MUISetting.GetMUIString("t_WIFI");
            MUI_CardReader = CommLib.MUISetting.GetMUIString("t_CardReader");
            MUI_Camera = CommLib.MUISetting.GetMUIString("t_Camera");
            MUI_Wimax = CommLib.MUISetting.GetMUIString("t_Wimax");
            MUI_Audio = CommLib.MUISetting.GetMUIString("t_Audio");

            MUI_Desc_AutoPlay = CommLib.MUISetting.GetMUIString("t_Autoplay_Desc");

            MUI_Desc_IESecurity = CommLib.MUISetting.GetMUIString("t_ControlDiffZones");
            MUI_Desc_AccountPolicy = CommLib.MUISetting.GetMUIString("t_UserAccount_Desc");
            MUI_Desc_MaxPasswordAge = CommLib.MUISetting.GetMUIString("t_MaxPasswordAge_Desc");
            MUI_Desc_MinPasswordAge = CommLib.MUISetting.GetMUIString("t_MinPasswordAge_Desc");
            MUI_Desc_MinPasswordLength = CommLib.MUISetting.GetMUIString("t_MinPSDChars_Desc");
            MUI_Desc_PasswordComplexity = CommLib.MUISetting.GetMUIString("t_StrongPSD_Desc");
            MUI_Desc_AccountLockoutDuration = CommLib.MUISetting.GetMUIString("t_LockoutAccount_Desc");
            MUI_Desc_AccountLockoutThreshold = CommLib.MUISetting.GetMUIString("t_MaxPSDTryingTime_Desc");

            // The home-page choices use their own custom and blank captions instead of the generic
            // Enable and Disable strings.
            MUI_HomePage_Custom = CommLib.MUISetting.GetMUIString("t_Polkicy_Custom_Homepage");
            MUI_HomePage_Blank = CommLib.MUISetting.GetMUIString("t_Polkicy_Blank_Homepage");
        }

        /// <summary>
        /// Loads the localized strings and writes them onto every control on the five tabs. It also
        /// refills the six power combo boxes with the same time choices in the same order. It can
        /// be called again; the combo boxes are cleared first, so calling it twice does not add
        /// their items twice.
        /// </summary>
        public void SetMUILayout()
        {
            
            // Must come first, because every assignment below reads a MUI_ field that this call
            // fills.
            GetMUIText();

            // MUI
            tb_PolicyName.Text = MUI_PolicyName;
            // Each tab header gets its localized title, so headers follow the UI language instead
            // of the XAML text.
            TI_General.Header = MUI_General;
            TI_General_Security.Header = MUI_Security;
            TI_Green.Header = MUI_Green;
            TI_BIOS.Header = MUI_BIOS;
            TI_DeviceControl.Header = MUI_Device;

            // General settings
            CheckBox_EnableGeneralSetting.Content = MUI_EnableGeneral;
            
            CheckBox_EnableWallPaper.Content = MUI_WallPaper;
            btn_BrowseWallPaper.Content = MUI_Browse;
            btn_BrowseScreenSaver.Content = MUI_Browse;
            CheckBox_ScreenSaver.Content = MUI_ScreenSaver;
            CheckBox_HomePage.Content = MUI_HomePage;

            CheckBox_Autoplay.Content = MUI_Autoplay;
            tb_EnableAutoPlay.Text = MUI_Desc_AutoPlay;
            Radio_EnableAutoPlay.Content = MUI_Enable;
            Radio_DisableAutoPlay.Content = MUI_Disable;

            Radio_ScreenSaver_Enable.Content = MUI_Enable;
            Radio_ScreenSaver_Disable.Content = MUI_Disable;

            // Unlike the other radio pairs, the home-page pair is labeled with the custom and
            // blank captions.
            Radio_HomePage_Enable.Content = MUI_HomePage_Custom;
            Radio_HomePage_Disable.Content = MUI_HomePage_Blank;
            // Security settings

            CheckBox_SecurityControl.Content = MUI_EnableSecurity;
            CheckBox_SecuritySetting.Content = MUI_EnableSecuritySetting;
            tb_IESecuritySetting.Text = MUI_Desc_IESecurity;
            txt_Internet.Text = MUI_Internet;
            txt_Intranet.Text = MUI_Intranet;
            txt_Trusted.Text = MUI_TrustedSite;
            txt_Restricted.Text = MUI_RestrictedSite;

            

            CheckBox_UserAccountSetting.Content = MUI_EnableUserAccountSetting;
            tb_UserAccountSetting.Text = MUI_Desc_AccountPolicy;
            CheckBox_PasswordAge.Content = MUI_PasswordAge;
            // Captions placed in front of an input get a colon added here; it is not part of the
            // localized string.
            CheckBox_PasswordLength.Content = MUI_PasswordLength+":";
            CheckBox_PasswordComplexity.Content = MUI_PasswordComplexity;
            tb_PasswordComplexity.Text = MUI_Desc_PasswordComplexity;
            CheckBox_AccountLockout.Content = MUI_AccountLockout+":";

            tb_MinPSDAge.Text = MUI_MinPSDAge + ":";
            tb_MinPSDAge_Desc.Text = MUI_Desc_MinPasswordAge;
            tb_MaxPSDAge.Text = MUI_MaxPSDAge + ":";
            tb_MaxPSDAge_Desc.Text = MUI_Desc_MaxPasswordAge;
            tb_Days1.Text = MUI_Days1;
            tb_Days2.Text = MUI_Days2;

            tb_LockoutDuration.Text = MUI_LockoutDuration + ":";
            tb_Lockoutthreshold.Text = MUI_Lockoutthreshold + ":";

            // The lockout duration unit uses the short minute form, not the singular or plural
            // form used by the combo items.
            tb_Minutes.Text = MUI_minute_s;
            tb_Minutes_Desc.Text = MUI_Desc_AccountLockoutDuration;

            tb_PSDLength.Text = MUI_PSDLength;
            tb_PSDLength_Desc.Text = MUI_Desc_MinPasswordLength;

            tb_LockoutTimes.Text = MUI_LockoutTimes;
            tb_LockoutTimes_Desc.Text = MUI_Desc_AccountLockoutThreshold;

            // Each enable/disable pair below uses the shared MUI_Enable and MUI_Disable captions,
            // so changing either string updates all pairs.
            Radio_EnableComplexity.Content = MUI_Enable;
            Radio_DisableComplexity.Content = MUI_Disable;
            
            Radio_MinPSDAge_Disable.Content = MUI_Disable;
            Radio_MinPSDAge_Enable.Content = MUI_Enable;

            Radio_MaxPSDAge_Disable.Content = MUI_Disable;
            Radio_MaxPSDAge_Enable.Content = MUI_Enable;

            Radio_PasswordLength_Disable.Content = MUI_Disable;
            Radio_PasswordLength_Enable.Content = MUI_Enable;

            Radio_AccountLockout_Disable.Content = MUI_Disable;
            Radio_AccountLockout_Enable.Content = MUI_Enable;

            // Green settings

            CheckBox_GreenSetting.Content = MUI_EnableGreen;

            // All six combo boxes are emptied before filling; without this, a second call would
            // append a second set of 16 items.
            Combo_DimDisplay.Items.Clear();
            Combo_DimDisplay_Plug.Items.Clear();
            Combo_ToS3.Items.Clear();
            Combo_ToS3_Plug.Items.Clear();
            Combo_TurnOffDisplay.Items.Clear();
            Combo_TurnOffDisplay_Plug.Items.Clear();

            // Sixteen choices in fixed order: index 0 is "1 " plus the singular minute, indexes 1
            // to 9 run from 2 to 45 minutes, index 10 is one hour, indexes 11 to 14 are 2 to 5
            // hours, and index 15 is the never string.
            Combo_DimDisplay.Items.Add("1 " + MUI_minute);
            Combo_DimDisplay.Items.Add("2 " + MUI_minutes);
            Combo_DimDisplay.Items.Add("3 " + MUI_minutes);
            Combo_DimDisplay.Items.Add("5 " + MUI_minutes);
            Combo_DimDisplay.Items.Add("10 " + MUI_minutes);
            Combo_DimDisplay.Items.Add("15 " + MUI_minutes);
            Combo_DimDisplay.Items.Add("20 " + MUI_minutes);
            Combo_DimDisplay.Items.Add("25 " + MUI_minutes);
            Combo_DimDisplay.Items.Add("30 " + MUI_minutes);
            Combo_DimDisplay.Items.Add("45 " + MUI_minutes);
            Combo_DimDisplay.Items.Add("1 " + MUI_hour);
            Combo_DimDisplay.Items.Add("2 " + MUI_hours);
            Combo_DimDisplay.Items.Add("3 " + MUI_hours);
            Combo_DimDisplay.Items.Add("4 " + MUI_hours);
            Combo_DimDisplay.Items.Add("5 " + MUI_hours);
            Combo_DimDisplay.Items.Add(MUI_never);

            // The other five combo boxes get a string copy of each dim-display item in the same
            // order, so a given index means the same choice in all six boxes.
            foreach (var item in Combo_DimDisplay.Items)
            {
                Combo_DimDisplay_Plug.Items.Add(item.ToString());
                Combo_ToS3.Items.Add(item.ToString());
                Combo_ToS3_Plug.Items.Add(item.ToString());
                Combo_TurnOffDisplay.Items.Add(item.ToString());
                Combo_TurnOffDisplay_Plug.Items.Add(item.ToString());
            }

            // The battery and plug-in combo boxes share these three row labels; only the column
            // headers below tell the two apart.
            tb_DimDisplay.Text = MUI_DimDisplay+":";
            tb_TurnOffDisplay.Text = MUI_TurnOffDisplay + ":";
            tb_ToS3.Text = MUI_ToS3 + ":";

            tb_BatteryItem.Text = MUI_BatteryItem;
            tb_PlugInItem.Text = MUI_PlugInItem;
            tb_Notificaion.Text = MUI_Notificaion;
            
            // BIOS settings

            CheckBox_BIOSSetting.Content = MUI_EnableBIOS;
            // The supervisor and user password rows share the one limit text set just below.
            CheckBox_Supervisor_PSD.Content = MUI_Supervisor_PSD+":";
            tb_SupervisorPSD_Limit.Text = MUI_Limit;
            tb_User_Limit.Text = MUI_Limit;

            CheckBox_User_PSD.Content = MUI_User_PSD+":";

            // The boot sequence check box uses only its caption here; no radio pair is labeled for
            // it in this method.
            CheckBox_BootSequence.Content = MUI_BootSequence;

            Radio_Supervisor_PSD_Disable.Content = MUI_Disable;
            Radio_Supervisor_PSD_Enable.Content = MUI_Enable;

            Radio_User_PSD_Disable.Content = MUI_Disable;
            Radio_User_PSD_Enable.Content = MUI_Enable;

            // Device Control settings

            Checkbox_DeviceControl.Content = MUI_EnableDevice;
            // Each device row follows the same pattern: a device check box, a Lock check box, an
            // enable/disable pair for the device, and another pair for its lock.
            CheckBox_USB.Content = MUI_USB;
            CheckBox_USBLock.Content = MUI_Lock;
            Radio_EnableUSB.Content = MUI_Enable;
            Radio_DisableUSB.Content = MUI_Disable;
            Radio_EnableLockUSB.Content = MUI_Enable;
            Radio_DisableLockUSB.Content = MUI_Disable;


            // 3G, Bluetooth, optical drive, LAN, WLAN, card reader, camera and WiMAX below all
            // repeat the USB row pattern with their own captions.
            CheckBox_3G.Content = MUI_3G;
            CheckBox_3GLock.Content = MUI_Lock;
            Radio_Enable3G.Content = MUI_Enable;
            Radio_Disable3G.Content = MUI_Disable;
            Radio_EnableLock3G.Content = MUI_Enable;
            Radio_DisableLock3G.Content = MUI_Disable;


            CheckBox_Bluetooth.Content = MUI_Bluetooth;
            CheckBox_BluetoothLock.Content = MUI_Lock;
            Radio_EnableBluetooth.Content = MUI_Enable;
            Radio_DisableBluetooth.Content = MUI_Disable;
            Radio_EnableLockBluetooth.Content = MUI_Enable;
            Radio_DisableLockBluetooth.Content = MUI_Disable;


            CheckBox_ODD.Content = MUI_ODD;
            CheckBox_ODDLock.Content = MUI_Lock;
            Radio_EnableODD.Content = MUI_Enable;
            Radio_DisableODD.Content = MUI_Disable;
            Radio_EnableLockODD.Content = MUI_Enable;
            Radio_DisableLockODD.Content = MUI_Disable;



            CheckBox_LAN.Content = MUI_LAN;
            CheckBox_LANLock.Content = MUI_Lock;
            Radio_EnableLAN.Content = MUI_Enable;
            Radio_DisableLAN.Content = MUI_Disable;
            Radio_EnableLockLAN.Content = MUI_Enable;
            Radio_DisableLockLAN.Content = MUI_Disable;



            CheckBox_WLAN.Content = MUI_WLAN;
            CheckBox_WLANLock.Content = MUI_Lock;
            Radio_EnableWLAN.Content = MUI_Enable;
            Radio_DisableWLAN.Content = MUI_Disable;
            Radio_EnableLockWLAN.Content = MUI_Enable;
            Radio_DisableLockWLAN.Content = MUI_Disable;


            CheckBox_CardReader.Content = MUI_CardReader;
            CheckBox_CardReaderLock.Content = MUI_Lock;
            Radio_EnableCardReader.Content = MUI_Enable;
            Radio_DisableCardReader.Content = MUI_Disable;
            Radio_EnableLockCardReader.Content = MUI_Enable;
            Radio_DisableLockCardReader.Content = MUI_Disable;


            CheckBox_Camera.Content = MUI_Camera;
            CheckBox_CameraLock.Content = MUI_Lock;
            Radio_EnableCamera.Content = MUI_Enable;
            Radio_DisableCamera.Content = MUI_Disable;
            Radio_EnableLockCamera.Content = MUI_Enable;
            Radio_DisableLockCamera.Content = MUI_Disable;

            CheckBox_Wimax.Content = MUI_Wimax;
            CheckBox_WimaxLock.Content = MUI_Lock;
            Radio_EnableWimax.Content = MUI_Enable;
            Radio_DisableWimax.Content = MUI_Disable;
            Radio_EnableLockWimax.Content = MUI_Enable;
            Radio_DisableLockWimax.Content = MUI_Disable;

            // For the eSATA row, only the Lock caption and the two radio pairs are labeled here.
            CheckBox_eSATALock.Content = MUI_Lock;
            Radio_EnableeSATA.Content = MUI_Enable;
            Radio_DisableeSATA.Content = MUI_Disable;
            Radio_EnableLockeSATA.Content = MUI_Enable;
            Radio_DisableLockeSATA.Content = MUI_Disable;

            // For the audio row, the device caption and both radio pairs are labeled here.
            CheckBox_Audio.Content = MUI_Audio;
            Radio_EnableAudio.Content = MUI_Enable;
            Radio_DisableAudio.Content = MUI_Disable;
            Radio_EnableLockAudio.Content = MUI_Enable;
            Radio_DisableLockAudio.Content = MUI_Disable;

            #region Serial/Parallel port
            // The port captions do not come from the string table. They are chosen by matching
            // substrings of the lowercased UI culture name.
            string strCultureName = System.Globalization.CultureInfo.CurrentUICulture.Name;
            CheckBox_Serial.Content = "Serial Port";
            // A culture name containing "ja", such as ja-JP, gives the Japanese caption; one
            // containing "cn" or "sg", such as zh-CN or zh-SG, gives the Chinese caption. Any
            // other culture keeps the English text.
            if (strCultureName.ToLowerInvariant().Contains("ja"))
            {
                CheckBox_Serial.Content = "シリアルポート";
            }
            else if (strCultureName.ToLowerInvariant().Contains("cn") || strCultureName.ToLowerInvariant().Contains("sg"))
            {
                CheckBox_Serial.Content = "串行端口";
            }
            Radio_EnableSerial.Content = MUI_Enable;
            Radio_DisableSerial.Content = MUI_Disable;
            Radio_EnableLockSerial.Content = MUI_Enable;
            Radio_DisableLockSerial.Content = MUI_Disable;

            // The parallel port caption uses the same culture rules as the serial caption: English
            // by default, then Japanese or Chinese.
            CheckBox_Parallel.Content = "Parallel Port";
            if (strCultureName.ToLowerInvariant().Contains("ja"))
            {
                CheckBox_Parallel.Content = "パラレルポート";
            }
            else if (strCultureName.ToLowerInvariant().Contains("cn") || strCultureName.ToLowerInvariant().Contains("sg"))
            {
                CheckBox_Parallel.Content = "并口";
            }
            Radio_EnableParallel.Content = MUI_Enable;
            Radio_DisableParallel.Content = MUI_Disable;
            Radio_EnableLockParallel.Content = MUI_Enable;
            Radio_DisableLockParallel.Content = MUI_Disable;
            #endregion


            // The Save and Cancel captions are read straight from the string table instead of
            // through a MUI_ field.
            btn_Save.Content = CommLib.MUISetting.GetMUIString("t_Save");
            btn_Cancel.Content = CommLib.MUISetting.GetMUIString("t_Cancel");
    
        }
    }
}
