/*
 * Saves the policy-profile editor. btn_Save_Click checks the form in a fixed order and stops at
 * the first failure with a Window_Msg dialog. It then copies each control's state into the shared
 * policy object, stores the profile through the profile manager and keeps the agent-side policy
 * name in step. It also sends screensaver and wallpaper copy-or-delete messages to the server and
 * may offer immediate deployment. The work relies on state set up elsewhere in the class: policy,
 * editMode, CurrentProflie, existProfileList, ieSecLavel and the previous BIOS passwords. Smaller
 * helpers map power-setting values to combo-box positions and back, switch the visible tab page,
 * and open file pickers for the wallpaper and screensaver paths.
 */
namespace ConUI
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Resources;
    using CommLib;
    using dBAccess;
    using LogMgr;
    
    /// <summary>
    /// Interaction logic for Window_AddProfile.xaml
    /// </summary>
    public partial class Window_AddProfile : Window
    {
        /// <summary>
        /// Maps a stored power-setting value to a fixed combo-box position. The list order puts 0
        /// last, at index 15, and 1 through 300 at indices 0 to 14. A value outside the table, such
        /// as 7, leaves the current selection as it is, and any exception from setting the index is
        /// swallowed. GetPowerSetting holds the inverse table, so both tables must change together:
        /// 45 selects index 9, and index 9 reads back as 45.
        /// </summary>
        private void SetPowerSetting(ref ComboBox cbx, Int32 setting)
        {
            try
            {
                switch (setting)
                {
                    case 0:
                        cbx.SelectedIndex = 15;
                        break;

                    case 1:
                        cbx.SelectedIndex = 0;
                        break;

                    case 2:
                        cbx.SelectedIndex = 1;
                        break;

                    case 3:
                        cbx.SelectedIndex = 2;
                        break;

                    case 5:
                        cbx.SelectedIndex = 3;
                        break;

                    case 10:
                        cbx.SelectedIndex = 4;
                        break;

                    case 15:
                        cbx.SelectedIndex = 5;
                        break;

                    case 20:
                        cbx.SelectedIndex = 6;
                        break;

                    case 25:
                        cbx.SelectedIndex = 7;
                        break;

                    case 30:
                        cbx.SelectedIndex = 8;
                        break;

                    case 45:
                        cbx.SelectedIndex = 9;
                        break;

                    case 60:
                        cbx.SelectedIndex = 10;
                        break;

                    case 120:
                        cbx.SelectedIndex = 11;
                        break;

                    case 180:
                        cbx.SelectedIndex = 12;
                        break;

                    case 240:
                        cbx.SelectedIndex = 13;
                        break;

                    case 300:
                        cbx.SelectedIndex = 14;
                        break;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Inverse of SetPowerSetting: reads the combo-box position and returns the value it stands
        /// for. An index that is not in the table, such as -1 when nothing is selected, matches no
        /// case and keeps the initial 0. Index 15 also gives 0, so both cases read back the same.
        /// Any exception while reading also yields 0.
        /// </summary>
        private Int32 GetPowerSetting(ref ComboBox cbx)
        {
            Int32 result = 0;
            try
            {
                switch (cbx.SelectedIndex)
                {
                    case 15:
                        result = 0;
                        break;

                    case 0:
                        result = 1;
                        break;

                    case 1:
                        result = 2;
                        break;

                    case 2:
                        result = 3;
                        break;

                    case 3:
                        result = 5;
                        break;

                    case 4:
                        result = 10;
                        break;

                    case 5:
                        result = 15;
                        break;

                    case 6:
                        result = 20;
                        break;

                    case 7:
                        result = 25;
                        break;

                    case 8:
                        result = 30;
                        break;

                    case 9:
                        result = 45;
                        break;

                    case 10:
                        result = 60;
                        break;

                    case 11:
                        result = 120;
                        break;

                    case 12:
                        result = 180;
                        break;

                    case 13:
                        result = 240;
                        break;

                    case 14:
                        result = 300;
                        break;
                }
            }
            catch
            {
                result = 0;
            }
            return result;
        }

        /// <summary>
        /// Shows one tab page and its pressed-state header. It first hides all five header/page
        /// pairs, then makes the chosen pair visible. The index order is General 0, Security 1,
        /// Green 2, BIOS 3, Device control 4, which differs from the order the controls are hidden
        /// in. Any other index leaves every page hidden.
        /// </summary>
        private void ChangeFocusTab(int index)
        {
            this.General_Pressed.Visibility = Visibility.Hidden;
            this.Security_Pressed.Visibility = Visibility.Hidden;
            this.Green_Pressed.Visibility = Visibility.Hidden;
            this.Device_Pressed.Visibility = Visibility.Hidden;
            this.BIOS_Pressed.Visibility = Visibility.Hidden;
            this.GD_General.Visibility = Visibility.Hidden;
            this.GD_Security.Visibility = Visibility.Hidden;
            this.GD_Green.Visibility = Visibility.Hidden;
            this.GD_Device_Control.Visibility = Visibility.Hidden;
            this.GD_BIOS.Visibility = Visibility.Hidden;

            switch (index)
            {
                case 0:
                    this.General_Pressed.Visibility = Visibility.Visible;
                    this.GD_General.Visibility = Visibility.Visible;
                    break;

                case 1:
                    this.Security_Pressed.Visibility = Visibility.Visible;
                    this.GD_Security.Visibility = Visibility.Visible;
                    break;

                case 2:
                    this.Green_Pressed.Visibility = Visibility.Visible;
                    this.GD_Green.Visibility = Visibility.Visible;
                    break;

                case 3:
                    this.BIOS_Pressed.Visibility = Visibility.Visible;
                    this.GD_BIOS.Visibility = Visibility.Visible;
                    break;

                case 4:
                    this.Device_Pressed.Visibility = Visibility.Visible;
                    this.GD_Device_Control.Visibility = Visibility.Visible;
                    break;
            }
        }

        // ---------------------------------------------------------------
        private void btn_Save_Click(object sender, RoutedEventArgs e)
        {
            // ckeck name
            if (this.tbx_PolicyName.Text == "")
            {
                // Validation runs before anything is saved, and each failing check returns at
                // once, leaving this dialog open for correction. The empty check compares the raw
                // text, while the duplicate check and the save itself use the trimmed name.
                List<string> tmp = new List<string>();
                Window_Msg msg = new Window_Msg(MsgDef.MsgEnum.PolicyNameEmpty, MsgDef.MsgType.Fail, tmp);
                msg.ShowDialog();
                return;
            }
            else if (ContainInvalidFileTaskName(tbx_PolicyName.Text))
            {
                // When ContainInvalidFileTaskName rejects the name, the text is selected and
                // focused after the message so the user can retype it directly.
                Window_Msg msg = new Window_Msg(MsgDef.MsgEnum.PolicyNameInvalid, MsgDef.MsgType.Warning, new List<string>());
                msg.ShowDialog();
                tbx_PolicyName.SelectAll();
                tbx_PolicyName.Focus();
                return;
            }

            // The duplicate check compares the trimmed input against existProfileList ignoring
            // case. For example, with an existing "Office", typing " office " for a new profile is
            // refused with PolicyNameExist.
            string inputName = tbx_PolicyName.Text.Trim();
            for (int i = 0; i < existProfileList.Count; i++)
            {
                // In edit mode, keeping the profile's current name (ignoring case) skips every
                // entry, so the profile does not clash with itself. After a rename, the new name
                // is checked against the whole list.
                if (editMode && (inputName.ToLower() == CurrentProflie.ToLower()))
                    continue;

                if (inputName.ToLower() == existProfileList[i].ToLower())
                {
                    List<string> tmp = new List<string>();
                    Window_Msg msg = new Window_Msg(MsgDef.MsgEnum.PolicyNameExist, MsgDef.MsgType.Fail, tmp);
                    msg.ShowDialog();
                    return;
                }
            }
            // ----------------------------------------------------
            // Only check when enabled general setting
            if (this.CheckBox_EnableGeneralSetting.IsChecked.Value)
            {
                // The wallpaper path is required only when general settings and the wallpaper
                // checkbox are both ticked; there is no Enable/Disable radio for it.
                if (this.CheckBox_EnableWallPaper.IsChecked.Value)
                {
                    if (this.tbx_WallPaper.Text == "")
                    {
                        List<string> tmp = new List<string>();
                        Window_Msg msg = new Window_Msg(MsgDef.MsgEnum.WallPaperNull, MsgDef.MsgType.Fail, tmp);
                        msg.ShowDialog();
                        return;
                    }
                }
                // ------------------------------------------------
                if (this.CheckBox_ScreenSaver.IsChecked.Value && this.Radio_ScreenSaver_Enable.IsChecked.Value)
                {
                    // The screensaver path is required only when its checkbox is ticked and the
                    // Enable radio is chosen. A Disable choice saves with an empty path.
                    if (this.tbx_ScreenSaver.Text == "")
                    {
                        List<string> tmp = new List<string>();
                        Window_Msg msg = new Window_Msg(MsgDef.MsgEnum.ScreenSaverNull, MsgDef.MsgType.Fail, tmp);
                        msg.ShowDialog();
                        return;
                    }
                }
                // ------------------------------------------------
                if (this.CheckBox_HomePage.IsChecked.Value && this.Radio_HomePage_Enable.IsChecked.Value)
                {
                    // The home-page URL follows the same rule: required only with the checkbox
                    // ticked and Enable chosen.
                    if (this.tbx_HomePage.Text == "")
                    {
                        List<string> tmp = new List<string>();
                        Window_Msg msg = new Window_Msg(MsgDef.MsgEnum.HomePageNull, MsgDef.MsgType.Fail, tmp);
                        msg.ShowDialog();
                        return;
                    }
                }
            }
            // -----------------------------------------------
            if (this.CheckBox_BIOSSetting.IsChecked.Value)
            {
                // With BIOS settings on, an enabled supervisor password needs at least 4
                // characters. For example, "abc" is refused with PasswordEmpty, and "abcd" passes.
                if (this.CheckBox_Supervisor_PSD.IsChecked.Value)
                    if (this.Radio_Supervisor_PSD_Enable.IsChecked.Value)
                        if (this.tbx_SupervisorPSD.Password.Length < 4)
                        {
                            List<string> tmp = new List<string>();
                            Window_Msg msg = new Window_Msg(MsgDef.MsgEnum.PasswordEmpty, MsgDef.MsgType.Fail, tmp);
                            msg.ShowDialog();
                            return;
                        }
            }
            // -----------------------------------------------
            if (this.CheckBox_BIOSSetting.IsChecked.Value)
            {
                // The user-password length is checked only when the supervisor password is not
                // being enabled. If a supervisor password is being set, a short or empty user
                // password passes this step.
                if (!(this.CheckBox_Supervisor_PSD.IsChecked.Value && this.Radio_Supervisor_PSD_Enable.IsChecked.Value))
                {
                    if (this.CheckBox_User_PSD.IsChecked.Value)
                        if (this.Radio_User_PSD_Enable.IsChecked.Value)
                            if (this.tbx_UserPSD.Password.Length < 4)
                            {
                                List<string> tmp = new List<string>();
                                Window_Msg msg = new Window_Msg(MsgDef.MsgEnum.PasswordEmpty, MsgDef.MsgType.Fail, tmp);
                                msg.ShowDialog();
                                return;
                            }
                }
            }
            // ------------------------------------
            if (IsInvalidPasswordString(this.tbx_SupervisorPSD.Password))
            {
                this.policy.BIOSSupervisorPw = this.tbx_SupervisorPSD.Password;
            }
            else
            {
                List<string> tmp = new List<string>();
                Window_Msg msg = new Window_Msg(MsgDef.MsgEnum.PasswordInvalid, MsgDef.MsgType.Fail, tmp);
                msg.ShowDialog();
                return;
            }
            // ------------------------------------
            if (IsInvalidPasswordString(this.tbx_UserPSD.Password))
            {
                this.policy.BIOSUserPw = this.tbx_UserPSD.Password;
            }
            else
            {
                List<string> tmp = new List<string>();
                Window_Msg msg = new Window_Msg(MsgDef.MsgEnum.PasswordInvalid, MsgDef.MsgType.Fail, tmp);
                msg.ShowDialog();
                return;
            }
            // ------------------------------------
            this.policy.BIOSSupervisorPwPrevious = _SupervisorPwd;
            this.policy.BIOSUserPwPrevious = _UserPwd;
            // ------------------- Check Pasword Age -----------------
            if (this.CheckBox_PasswordAge.IsChecked.Value)
                if (this.Radio_MinPSDAge_Enable.IsChecked.Value)
                    if (this.Radio_MaxPSDAge_Enable.IsChecked.Value)
                        try
                        {
                            // When both age limits are enabled, the maximum must be strictly
                            // greater than the minimum. Min 30 with max 30 is refused; min 30 with
                            // max 31 passes. Text Int32.Parse cannot read, including an empty box,
                            // ends in the catch and reports PasswordAgeInvalid instead.
                            if (Int32.Parse(this.tbx_MaxPSDAge.Text) <= Int32.Parse(this.tbx_MinPSDAge.Text))
                            {
                                List<string> tmp = new List<string>();
                                Window_Msg msg = new Window_Msg(MsgDef.MsgEnum.PasswordAgeError, MsgDef.MsgType.Fail, tmp);
                                msg.ShowDialog();
                                return;
                            }
                        }
                        catch
                        {
                            List<string> tmp = new List<string>();
                            Window_Msg msg = new Window_Msg(MsgDef.MsgEnum.PasswordAgeInvalid, MsgDef.MsgType.Fail, tmp);
                            msg.ShowDialog();
                            return;
                        }
            // ---------------- BIOS ---------------------------
            this.policy.BIOSUserPwEnable = this.CheckBox_User_PSD.IsChecked.Value;
            // From here on no check can stop the save. Controls are copied into policy section by
            // section, and each field mirrors one checkbox or radio's IsChecked value.
            this.policy.BIOSEnable = this.CheckBox_BIOSSetting.IsChecked.Value;
            this.policy.BIOSSupervisorPwEnable = this.CheckBox_Supervisor_PSD.IsChecked.Value;
            this.policy.BIOSBootSeqEnable = this.CheckBox_BootSequence.IsChecked.Value;
            // The boot order saved is the list box's current item order. An item that is not a
            // BootSeqDev ends the loop through the catch, keeping the devices added before it.
            List<BootSeqDev> tmp1 = new List<BootSeqDev>();
            try
            {
                for (int i = 0; i < this.listBox_BootSeq.Items.Count; i++)
                {
                    tmp1.Add((BootSeqDev)this.listBox_BootSeq.Items[i]);
                }
            }
            catch
            {
            }

            this.policy.BIOSBootSeq = tmp1;

            // ---------------- General ---------------------------
            this.policy.GenEnable = this.CheckBox_EnableGeneralSetting.IsChecked.Value;
            this.policy.GenSysScrSaverEnable = this.CheckBox_ScreenSaver.IsChecked.Value;
            // Path and URL texts are saved even when their checkbox is off, so the text typed
            // earlier stays in the profile.
            this.policy.GenSysScrSaver = this.tbx_ScreenSaver.Text;
            this.policy.GenSysWallPaperEanble = this.CheckBox_EnableWallPaper.IsChecked.Value;
            this.policy.GenSysWallpaper = this.tbx_WallPaper.Text;
            this.policy.GenSysIEHomepageClassEnable = this.CheckBox_HomePage.IsChecked.Value;
            this.policy.GenSysHomepage = this.tbx_HomePage.Text;
            this.policy.GenSysAutoplayEnable = this.CheckBox_Autoplay.IsChecked.Value;
            this.policy.GenSysAutoplayValue = this.Radio_EnableAutoPlay.IsChecked.Value;
            // ---------------- Security --------------------------
            this.policy.SecEnable = this.CheckBox_SecurityControl.IsChecked.Value;
            this.policy.SecIESecEnable = this.CheckBox_SecuritySetting.IsChecked.Value;
            // ieSecLavel supplies four zone levels by position: 0 Internet, 1 Intranet, 2 Trusted
            // sites, 3 Restricted sites.
            this.policy.SecIEInternetLvl = ieSecLavel[0];
            this.policy.SecIEIntranetLvl = ieSecLavel[1];
            this.policy.SecIETrustedSiteLvl = ieSecLavel[2];
            this.policy.SecIERestrictedSiteLvl = ieSecLavel[3];

            this.policy.SecOSUserEnable = this.CheckBox_UserAccountSetting.IsChecked.Value;
            this.policy.SecOSUserPwAgeEnable = this.CheckBox_PasswordAge.IsChecked.Value;
            try
            {
                // Numeric boxes that fail to parse are saved as 0 instead of stopping the save.
                // This holds for max and min age, minimum length, lockout count and lockout
                // duration; for example, "abc" in the minimum-length box stores 0. The ages were
                // validated above only when both age limits were enabled.
                this.policy.SecOSUserPwMaxAge = Int32.Parse(this.tbx_MaxPSDAge.Text);
            }
            catch
            {
                this.policy.SecOSUserPwMaxAge = 0;
            }

            try
            {
                this.policy.SecOSUserPwMinAge = Int32.Parse(this.tbx_MinPSDAge.Text);
            }
            catch
            {
                this.policy.SecOSUserPwMinAge = 0;
            }
            this.policy.SecOSUserPwMinLenEnable = this.CheckBox_PasswordLength.IsChecked.Value;
            try
            {
                this.policy.SecOSUserPwMinLen = Int32.Parse(this.tbx_MinPSDLength.Text);
            }
            catch
            {
                this.policy.SecOSUserPwMinLen = 0;
            }
            this.policy.SecOSUserPwComplexEnable = this.CheckBox_PasswordComplexity.IsChecked.Value;
            this.policy.SecOSUserPwLockEnable = this.CheckBox_AccountLockout.IsChecked.Value;

            try
            {
                this.policy.SecOSUserPwLockBadCount = Int32.Parse(this.tbx_Lockout.Text);
            }
            catch
            {
                this.policy.SecOSUserPwLockBadCount = 0;
            }

            this.policy.SecOSUserPwComplexValue = this.Radio_EnableComplexity.IsChecked.Value;
            try
            {
                this.policy.SecOSUserLockPwDuration = Int32.Parse(this.tbx_Minutes.Text);
            }
            catch
            {
                this.policy.SecOSUserLockPwDuration = 0;
            }

            // ---------------- Green ------------------------
            this.policy.GreenEnable = this.CheckBox_GreenSetting.IsChecked.Value;
            // The Green section takes its values from BalanceSetting rather than from controls
            // read here; only the overall enable comes from this form.
            this.policy.DimDisplayOnBattery = BalanceSetting.DimDisplay_Battery;
            this.policy.DimDisplayPluggedIn = BalanceSetting.DimDisplay_PlugIn;
            this.policy.TurnOffDisplayOnBattery = BalanceSetting.TurnOffDisplay_Battery;
            this.policy.TurnOffDisplayPluggedIn = BalanceSetting.TurnOffDisplay_Plug;
            this.policy.SleepOnBattery = BalanceSetting.S3_Battery;
            this.policy.SleepPluggedIn = BalanceSetting.S3_PlugIn;
            // --------------- Device control ---------------
            this.policy.DevCTLEnable = this.Checkbox_DeviceControl.IsChecked.Value;
            // Each device has four fields: whether control applies (its checkbox), the Enable
            // radio's state, whether locking applies (its Lock checkbox), and the lock radio's
            // state.
            this.policy.DevCTLUSBEnable = this.CheckBox_USB.IsChecked.Value;
            this.policy.DevCTLUSBValue = this.Radio_EnableUSB.IsChecked.Value;
            this.policy.DevCTLUSBLockEnable = this.CheckBox_USBLock.IsChecked.Value;
            this.policy.DevCTLUSBLockValue = this.Radio_EnableLockUSB.IsChecked.Value;

            this.policy.DevCTL3GEnable = this.CheckBox_3G.IsChecked.Value;
            this.policy.DevCTL3GValue = this.Radio_Enable3G.IsChecked.Value;
            this.policy.DevCTL3GLockEnable = this.CheckBox_3GLock.IsChecked.Value;
            this.policy.DevCTL3GLockValue = this.Radio_EnableLock3G.IsChecked.Value;

            this.policy.DevCTLBTEnable = this.CheckBox_Bluetooth.IsChecked.Value;
            this.policy.DevCTLBTValue = this.Radio_EnableBluetooth.IsChecked.Value;
            this.policy.DevCTLBTLockEnable = this.CheckBox_BluetoothLock.IsChecked.Value;
            this.policy.DevCTLBTLockValue = this.Radio_EnableLockBluetooth.IsChecked.Value;

            this.policy.DevCTLODDEnable = this.CheckBox_ODD.IsChecked.Value;
            this.policy.DevCTLODDValue = this.Radio_EnableODD.IsChecked.Value;
            this.policy.DevCTLODDLockEnable = this.CheckBox_ODDLock.IsChecked.Value;
            this.policy.DevCTLODDLockValue = this.Radio_EnableLockODD.IsChecked.Value;

            this.policy.DevCTLLANEnable = this.CheckBox_LAN.IsChecked.Value;
            this.policy.DevCTLLANValue = this.Radio_EnableLAN.IsChecked.Value;
            this.policy.DevCTLLANLockEnable = this.CheckBox_LANLock.IsChecked.Value;
            this.policy.DevCTLLANLockValue = this.Radio_EnableLockLAN.IsChecked.Value;

            this.policy.DevCTLWLANEnable = this.CheckBox_WLAN.IsChecked.Value;
            this.policy.DevCTLWLANValue = this.Radio_EnableWLAN.IsChecked.Value;
            this.policy.DevCTLWLANLockEnable = this.CheckBox_WLANLock.IsChecked.Value;
            this.policy.DevCTLWLANLockValue = this.Radio_EnableLockWLAN.IsChecked.Value;

            this.policy.DevCTLCardReaderEnable = this.CheckBox_CardReader.IsChecked.Value;
            this.policy.DevCTLCardReaderValue = this.Radio_EnableCardReader.IsChecked.Value;
            this.policy.DevCTLCardReaderLockEnable = this.CheckBox_CardReaderLock.IsChecked.Value;
            this.policy.DevCTLCardReaderLockValue = this.Radio_EnableLockCardReader.IsChecked.Value;

            this.policy.DevCTLTPMEnable = this.CheckBox_TPM.IsChecked.Value;
            this.policy.DevCTLTPMValue = this.Radio_EnableTPM.IsChecked.Value;
            this.policy.DevCTLTPMLockEnable = this.CheckBox_TPMLock.IsChecked.Value;
            this.policy.DevCTLTPMLockValue = this.Radio_EnableLockTPM.IsChecked.Value;

            this.policy.DevCTLCameraEnable = this.CheckBox_Camera.IsChecked.Value;
            this.policy.DevCTLCameraValue = this.Radio_EnableCamera.IsChecked.Value;
            this.policy.DevCTLCameraLockEnable = this.CheckBox_CameraLock.IsChecked.Value;
            this.policy.DevCTLCameraLockValue = this.Radio_EnableLockCamera.IsChecked.Value;

            this.policy.DevCTLWimaxEnable = this.CheckBox_Wimax.IsChecked.Value;
            this.policy.DevCTLWimaxValue = this.Radio_EnableWimax.IsChecked.Value;
            this.policy.DevCTLWimaxLockEnable = this.CheckBox_WimaxLock.IsChecked.Value;
            this.policy.DevCTLWimaxLockValue = this.Radio_EnableLockWimax.IsChecked.Value;

            this.policy.DevCTLeSATAEnable = this.CheckBox_eSATA.IsChecked.Value;
            this.policy.DevCTLeSATAValue = this.Radio_EnableeSATA.IsChecked.Value;
            this.policy.DevCTLeSATALockEnable = this.CheckBox_eSATALock.IsChecked.Value;
            this.policy.DevCTLeSATALockValue = this.Radio_EnableLockeSATA.IsChecked.Value;

            this.policy.DevCTLAudioEnable = this.CheckBox_Audio.IsChecked.Value;
            this.policy.DevCTLAudioValue = this.Radio_EnableAudio.IsChecked.Value;
            // Audio, serial and parallel have no lock controls on this form, so their lock fields
            // are written as false.
            this.policy.DevCTLAudioLockEnable = false;
            this.policy.DevCTLAudioLockValue = false;

            this.policy.DevCTLSerialEnable = this.CheckBox_Serial.IsChecked.Value;
            this.policy.DevCTLSerialValue = this.Radio_EnableSerial.IsChecked.Value;
            this.policy.DevCTLSerialLockEnable = false;
            this.policy.DevCTLSerialLockValue = false;

            this.policy.DevCTLParallelEnable = this.CheckBox_Parallel.IsChecked.Value;
            this.policy.DevCTLParallelValue = this.Radio_EnableParallel.IsChecked.Value;
            this.policy.DevCTLParallelLockEnable = false;
            this.policy.DevCTLParallelLockValue = false;


            // Both managers open the database at CommDef.DBPath(). profileMgr stores the settings
            // under the profile name, and agentMgr keeps the policy name known on the agent side.
            IAgentMgr agentMgr = BRAVATRAFactory.CreateAgentMgr(CommDef.DBPath());
            SysPfMgr.IPolicyProfileMgr profileMgr = SysPfMgr.PolicyFactory.GetPolicyProfileMgr(CommDef.DBPath());
            // edit
            if (editMode)
            {
                // EditProfile receives the old and new names together with the settings.
                // RenamePolicy runs only when the name changed beyond letter case; for example,
                // "Office" to "office" is not renamed there.
                profileMgr.EditProfile(CurrentProflie, inputName, this.policy);
                if (!CurrentProflie.ToLower().Equals(inputName.ToLower()))
                    agentMgr.RenamePolicy(CurrentProflie, inputName);
            }
            else
            {   // new
                // The new profile is stored first, then CreatePolicy registers the same trimmed
                // name with the agent manager.
                profileMgr.NewProfile(inputName, this.policy);
                agentMgr.CreatePolicy(inputName);
            }

            // Each server message is a list holding the command string, then the policy name, then
            // the file path for copy commands. Send failures are swallowed, so the save still
            // completes when the server call throws.
            if (this.CheckBox_ScreenSaver.IsChecked.Value)
            {
                // A copy is sent only when the screensaver is ticked, Enable is chosen and the
                // path is not blank. Every other case sends a delete for this policy name.
                if (this.Radio_ScreenSaver_Enable.IsChecked.Value && this.tbx_ScreenSaver.Text.Trim().Length > 0)
                {
                    List<string> message = new List<string>();
                    message.Add("Remote_Policy_CopyScreenSaver");
                    message.Add(inputName);
                    message.Add(this.tbx_ScreenSaver.Text);
                    try
                    {
                        Window1.rmobj_Server.SendMessageToServer(message);
                    }
                    catch
                    {
                    }
                }
                else
                {
                    List<string> message = new List<string>();
                    message.Add("Remote_Policy_DeleteScreenSaver");
                    message.Add(inputName);
                    try
                    {
                        Window1.rmobj_Server.SendMessageToServer(message);
                    }
                    catch
                    {
                    }
                }
            }
            else
            {
                // With the screensaver checkbox off, the same delete message is sent.
                List<string> message = new List<string>();
                message.Add("Remote_Policy_DeleteScreenSaver");
                message.Add(inputName);
                try
                {
                    Window1.rmobj_Server.SendMessageToServer(message);
                }
                catch
                {
                }
            }

            // The wallpaper decision uses only its checkbox and a non-blank path. Otherwise a
            // delete message for this policy name is sent.
            if (this.CheckBox_EnableWallPaper.IsChecked.Value && this.tbx_WallPaper.Text.Trim().Length > 0)
            {
                List<string> message = new List<string>();
                message.Add("Remote_Policy_CopyWallpaper");
                message.Add(inputName);
                message.Add(this.tbx_WallPaper.Text);
                try
                {
                    Window1.rmobj_Server.SendMessageToServer(message);
                }
                catch
                {
                }
            }
            else
            {
                List<string> message = new List<string>();
                message.Add("Remote_Policy_DeleteWallpaper");
                message.Add(inputName);
                try
                {
                    Window1.rmobj_Server.SendMessageToServer(message);
                }
                catch
                {
                }
            }

            // NewPolicyName exposes the saved, trimmed name to the code that opened this dialog,
            // and the deploy callback below uses it too.
            NewPolicyName = inputName;

            // The deploy prompt appears only when _AskApply is set and at least one managed agent
            // is listed. Answering no skips straight to closing.
            if (this._AskApply && Window1._Managed_AgList.Count > 0)
            {
                Window_Msg __dialog = new Window_Msg(MsgDef.MsgEnum.PolicySave_DeployNow, MsgDef.MsgType.Success, new List<string>());
                Boolean? _r = __dialog.ShowDialog();
                if (_r.HasValue && _r.Value)
                {
                    // The UserGroup picker reports its choices through the static lists
                    // userChecked and userChecked_UUID, which are read after the picker closes.
                    UserGroup userGroup_dialog = new UserGroup(
                    MUISetting.GetMUIString("t_DeployPolicy1"), MUISetting.GetMUIString("t_SelectClient")
                    , false, UserGroupType.unitalone, null);
                    userGroup_dialog.ShowDialog();
                    List<string> ret = UserGroup.userChecked;
                    List<string> _retUUID = UserGroup.userChecked_UUID;

                    if (userGroup_dialog.DialogResult == true)
                    {
                        try
                        {
                            // Deployment happens only when the picker was confirmed, at least one
                            // client UUID was chosen and a callback is set. The UUIDs are copied
                            // into a new list before _ApplyPolicy receives it with the policy
                            // name, and exceptions from the callback are swallowed.
                            if (_retUUID.Count > 0 && this._ApplyPolicy != null)
                            {
                                List<string> __Client = new List<string>();
                                __Client.AddRange(_retUUID);
                                this._ApplyPolicy.Invoke(NewPolicyName, __Client);
                            }
                        }
                        catch { }
                    }

                    // ClearList resets the static selections so a later picker starts empty. It
                    // runs whether the picker was confirmed or cancelled.
                    UserGroup.ClearList();
                }
            }

            // True tells the caller of ShowDialog that the profile was stored; Cancel reports
            // false.
            this.DialogResult = true;
            this.Close();
        }

        /// <summary>
        /// Closes without writing policy, the database or any server message, so ShowDialog returns
        /// false.
        /// </summary>
        private void btn_Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        private void btn_BrowseWallPaper_Click(object sender, RoutedEventArgs e)
        {
            // The picker starts at "c:\\" unless the shell lookup supplies the Pictures folder.
            // Major version 6 covers Windows Vista through 8.1, where the Pictures library known
            // folder is queried.
            string initDir = "c:\\";
            if (System.Environment.OSVersion.Version.Major == 6)
            {
                IntPtr pToPath;
                // SHGetKnownFolderPath returns 0 (S_OK) on success. The string it returns is
                // COM-allocated, so it is copied first and then released with FreeCoTaskMem.
                if (SHGetKnownFolderPath(FOLDERID_PicturesLibrary, 0, IntPtr.Zero, out pToPath) == 0)
                {
                    initDir = System.Runtime.InteropServices.Marshal.PtrToStringUni(pToPath);
                    System.Runtime.InteropServices.Marshal.FreeCoTaskMem(pToPath);
                }
            }
            else
            {
                // Other versions ask SHGetFolderPath for My Pictures into a 260-character buffer
                // that starts as "c:\\". The buffer's contents are used whatever the call returns.
                System.Text.StringBuilder tmpPath = new System.Text.StringBuilder("c:\\", 260);
                SHGetFolderPath(IntPtr.Zero, CSIDL_MYPICTURES, IntPtr.Zero, 0, tmpPath);
                initDir = tmpPath.ToString();
            }

            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
            dlg.InitialDirectory = initDir;
            dlg.RestoreDirectory = true;
            // Three filter entries are offered: JPEG, bitmap and PNG, with the first selected by
            // default.
            dlg.Filter = "JPEG files (*.jpg)(*.jpeg)|*.jpg;*.jpeg|Bitmap (*.bmp)(*.dib)|*.bmp;*.dib|PNG (*.png)|*.png";
            Boolean? result = dlg.ShowDialog();

            if (result == true)
            {
                // Only the chosen path is kept here. The file is sent to the server at save time
                // through Remote_Policy_CopyWallpaper.
                this.tbx_WallPaper.Text = dlg.FileName;
            }
        }

        private void btn_BrowseScreenSaver_Click(object sender, RoutedEventArgs e)
        {
            // The picker starts in the system folder from SHGetFolderPath, using a 260-character
            // buffer pre-filled with a fallback path. Only .scr files are offered.
            System.Text.StringBuilder tmpPath = new System.Text.StringBuilder("c:\\windows\\system32", 260);
            SHGetFolderPath(IntPtr.Zero, CSIDL_SYSTEM, IntPtr.Zero, 0, tmpPath);

            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
            dlg.InitialDirectory = tmpPath.ToString();
            dlg.RestoreDirectory = true;
            dlg.Filter = "SCR files (*.scr)|*.scr";
            Boolean? result = dlg.ShowDialog();

            if (result == true)
            {
                // Only the path is stored; Remote_Policy_CopyScreenSaver sends it at save time
                // when the screensaver is enabled.
                this.tbx_ScreenSaver.Text = dlg.FileName;
            }
        }

        private void Tab_General_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }

        private void Tab_Security_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }

        private void Tab_Green_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }

        private void Tab_BIOS_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }

        private void Tab_Device_Control_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }
    }
}
