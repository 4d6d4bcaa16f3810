/*
 * Keeps the add-profile window's setting controls consistent with the check boxes and radio
 * buttons that gate them. Each Checked/Unchecked handler enables or disables dependent controls,
 * and switches label text between black and gray (RGB 109,109,109). Checking the BIOS or
 * device-control section opens a supervisor logon. That logon is shared through
 * bSupervisorPwdInput, so one success covers both sections, and it is only shown once
 * IsInitialized is true. Window_Loaded sets IsInitialized after InitialUI and OptimizeScrollbar,
 * and Window_Closing clears it. Scrollbar visibility compares each tab's content grid height with
 * its scroll viewer, and is recomputed on load, resize and tab clicks.
 */
#region using
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using CommLib;
#endregion

namespace ConUI
{
    /// <summary>
    /// Window_AddProfile.xaml 的互動邏輯
    /// </summary>
    public partial class Window_AddProfile : Window
    {
        #region CheckBox/Radio Method
        /// <summary>
        /// Disables both complexity radio buttons and grays the label, whichever radio button is
        /// selected, so the choice is kept but cannot be edited.
        /// </summary>
        private void CheckBox_PasswordComplexity_Unchecked(object sender, RoutedEventArgs e)
        {
            this.Radio_EnableComplexity.IsEnabled = false;
            this.Radio_DisableComplexity.IsEnabled = false;
            this.tb_PasswordComplexity.Foreground = new SolidColorBrush(Color.FromRgb(109, 109, 109));
        }

        /// <summary>
        /// Enables the lockout controls from the two parent boxes, CheckBox_UserAccountSetting and
        /// CheckBox_SecurityControl, and never reads this box's own state. Each IsChecked.Value
        /// read needs a non-null IsChecked; an indeterminate (null) state would throw
        /// InvalidOperationException. Example: user account setting checked but security control
        /// unchecked leaves both radio buttons disabled, whatever this box shows.
        /// </summary>
        private void CheckBox_AccountLockout_Checked(object sender, RoutedEventArgs e)
        {
            if (this.CheckBox_UserAccountSetting.IsChecked.Value && this.CheckBox_SecurityControl.IsChecked.Value)
            {
                this.Radio_AccountLockout_Disable.IsEnabled = true;
                this.Radio_AccountLockout_Enable.IsEnabled = true;
            }
            else
            {
                this.Radio_AccountLockout_Disable.IsEnabled = false;
                this.Radio_AccountLockout_Enable.IsEnabled = false;
            }

            // The threshold and duration inputs need the Enable radio button on top of both parent
            // boxes. Example: Enable selected with both parents checked makes both text boxes
            // editable and six labels black. Unchecking either parent disables and grays them,
            // even with Enable still selected.
            if (this.Radio_AccountLockout_Enable.IsChecked.Value && this.CheckBox_UserAccountSetting.IsChecked.Value && this.CheckBox_SecurityControl.IsChecked.Value)
            {
                this.tbx_Lockout.IsEnabled = true;
                this.tb_Lockoutthreshold.Foreground = new SolidColorBrush(Colors.Black);
                this.tb_LockoutTimes.Foreground = new SolidColorBrush(Colors.Black);
                this.tb_LockoutTimes_Desc.Foreground = new SolidColorBrush(Colors.Black);
                this.tbx_Minutes.IsEnabled = true;
                this.tb_LockoutDuration.Foreground = new SolidColorBrush(Colors.Black);
                this.tb_Minutes.Foreground = new SolidColorBrush(Colors.Black);
                this.tb_Minutes_Desc.Foreground = new SolidColorBrush(Colors.Black);
            }
            else
            {
                this.tbx_Lockout.IsEnabled = false;
                this.tbx_Minutes.IsEnabled = false;
                this.tb_Lockoutthreshold.Foreground = new SolidColorBrush(Color.FromRgb(109, 109, 109));
                this.tb_LockoutTimes.Foreground = new SolidColorBrush(Color.FromRgb(109, 109, 109));
                this.tb_LockoutTimes_Desc.Foreground = new SolidColorBrush(Color.FromRgb(109, 109, 109));
                this.tb_LockoutDuration.Foreground = new SolidColorBrush(Color.FromRgb(109, 109, 109));
                this.tb_Minutes.Foreground = new SolidColorBrush(Color.FromRgb(109, 109, 109));
                this.tb_Minutes_Desc.Foreground = new SolidColorBrush(Color.FromRgb(109, 109, 109));
            }
        }

        /// <summary>
        /// Unlike the Checked handler, this checks no other box: both radio buttons, both text
        /// boxes and all six labels are always disabled or grayed.
        /// </summary>
        private void CheckBox_AccountLockout_Unchecked(object sender, RoutedEventArgs e)
        {
            this.Radio_AccountLockout_Disable.IsEnabled = false;
            this.Radio_AccountLockout_Enable.IsEnabled = false;
            this.tbx_Lockout.IsEnabled = false;
            this.tbx_Minutes.IsEnabled = false;
            this.tb_Lockoutthreshold.Foreground = new SolidColorBrush(Color.FromRgb(109, 109, 109));
            this.tb_LockoutTimes.Foreground = new SolidColorBrush(Color.FromRgb(109, 109, 109));
            this.tb_LockoutTimes_Desc.Foreground = new SolidColorBrush(Color.FromRgb(109, 109, 109));
            this.tb_LockoutDuration.Foreground = new SolidColorBrush(Color.FromRgb(109, 109, 109));
            this.tb_Minutes.Foreground = new SolidColorBrush(Color.FromRgb(109, 109, 109));
            this.tb_Minutes_Desc.Foreground = new SolidColorBrush(Color.FromRgb(109, 109, 109));
        }

        /// <summary>
        /// Turns on all six power combo boxes, the battery set and the _Plug set, together with
        /// their five labels. No other check box is consulted.
        /// </summary>
        private void CheckBox_GreenSetting_Checked(object sender, RoutedEventArgs e)
        {
            this.Combo_DimDisplay.IsEnabled = true;
            this.Combo_TurnOffDisplay.IsEnabled = true;
            this.Combo_ToS3.IsEnabled = true;
            this.Combo_DimDisplay_Plug.IsEnabled = true;
            this.Combo_TurnOffDisplay_Plug.IsEnabled = true;
            this.Combo_ToS3_Plug.IsEnabled = true;

            this.tb_PlugInItem.Foreground = new SolidColorBrush(Colors.Black);
            this.tb_BatteryItem.Foreground = new SolidColorBrush(Colors.Black);
            this.tb_DimDisplay.Foreground = new SolidColorBrush(Colors.Black);
            this.tb_TurnOffDisplay.Foreground = new SolidColorBrush(Colors.Black);
            this.tb_ToS3.Foreground = new SolidColorBrush(Colors.Black);
        }

        /// <summary>
        /// Mirror of the Checked handler: the same six combo boxes and five labels are disabled and
        /// grayed. The selected combo values are left as they are.
        /// </summary>
        private void CheckBox_GreenSetting_Unchecked(object sender, RoutedEventArgs e)
        {
            this.Combo_DimDisplay.IsEnabled = false;
            this.Combo_TurnOffDisplay.IsEnabled = false;
            this.Combo_ToS3.IsEnabled = false;
            this.Combo_DimDisplay_Plug.IsEnabled = false;
            this.Combo_TurnOffDisplay_Plug.IsEnabled = false;
            this.Combo_ToS3_Plug.IsEnabled = false;

            this.tb_PlugInItem.Foreground = new SolidColorBrush(Color.FromRgb(109, 109, 109));
            this.tb_BatteryItem.Foreground = new SolidColorBrush(Color.FromRgb(109, 109, 109));
            this.tb_DimDisplay.Foreground = new SolidColorBrush(Color.FromRgb(109, 109, 109));
            this.tb_TurnOffDisplay.Foreground = new SolidColorBrush(Color.FromRgb(109, 109, 109));
            this.tb_ToS3.Foreground = new SolidColorBrush(Color.FromRgb(109, 109, 109));
        }

        /// <summary>
        /// Enables the BIOS grid, then derives the supervisor password controls, then the user
        /// password controls, which depend on the supervisor state. The logon prompt comes last.
        /// </summary>
        private void CheckBox_BIOSSetting_Checked(object sender, RoutedEventArgs e)
        {
            this.GD_BIOSSetting.IsEnabled = true;

            // The supervisor radio buttons follow the supervisor check box. The password box also
            // needs the Enable radio button. Example: box checked and Disable selected gives
            // active radio buttons but a locked password box and a gray limit label.
            if (this.CheckBox_Supervisor_PSD.IsChecked.Value)
            {
                this.Radio_Supervisor_PSD_Disable.IsEnabled = true;
                this.Radio_Supervisor_PSD_Enable.IsEnabled = true;

                if (this.Radio_Supervisor_PSD_Enable.IsChecked.Value)
                {
                    this.tbx_SupervisorPSD.IsEnabled = true;
                    this.tb_SupervisorPSD_Limit.Foreground = new SolidColorBrush(Colors.Black);
                }
                else
                {
                    this.tbx_SupervisorPSD.IsEnabled = false;
                    this.tb_SupervisorPSD_Limit.Foreground = new SolidColorBrush(Color.FromRgb(109, 109, 109));
                }
            }
            else
            {
                this.Radio_Supervisor_PSD_Disable.IsEnabled = false;
                this.Radio_Supervisor_PSD_Enable.IsEnabled = false;
                this.tbx_SupervisorPSD.IsEnabled = false;
                this.tb_SupervisorPSD_Limit.Foreground = new SolidColorBrush(Color.FromRgb(109, 109, 109));
            }

            // A user password cannot be kept while the supervisor password is checked and set to
            // Disable. The user box is unchecked and disabled along with its radio buttons and
            // text box. Setting IsChecked to false raises the user box's Unchecked event if it was
            // checked.
            if (this.CheckBox_User_PSD.IsChecked.Value && this.CheckBox_Supervisor_PSD.IsChecked.Value && this.Radio_Supervisor_PSD_Disable.IsChecked.Value)
            {
                this.CheckBox_User_PSD.IsEnabled = false;
                this.CheckBox_User_PSD.IsChecked = false;
                this.Radio_User_PSD_Disable.IsEnabled = false;
                this.Radio_User_PSD_Enable.IsEnabled = false;
                this.tbx_UserPSD.IsEnabled = false;
                this.tb_User_Limit.Foreground = new SolidColorBrush(Color.FromRgb(109, 109, 109));
            }
            else
            {
                // In every other case the user box is re-enabled. Its radio buttons follow its own
                // checked state, and its password box needs both that state and the Enable radio
                // button.
                this.CheckBox_User_PSD.IsEnabled = true;

                if (this.CheckBox_User_PSD.IsChecked.Value)
                {
                    this.Radio_User_PSD_Disable.IsEnabled = true;
                    this.Radio_User_PSD_Enable.IsEnabled = true;
                }
                else
                {
                    this.Radio_User_PSD_Disable.IsEnabled = false;
                    this.Radio_User_PSD_Enable.IsEnabled = false;
                }
                if (this.CheckBox_User_PSD.IsChecked.Value && this.Radio_User_PSD_Enable.IsChecked.Value)
                {
                    this.tbx_UserPSD.IsEnabled = true;
                    this.tb_User_Limit.Foreground = new SolidColorBrush(Colors.Black);
                }
                else
                {
                    this.tbx_UserPSD.IsEnabled = false;
                    this.tb_User_Limit.Foreground = new SolidColorBrush(Color.FromRgb(109, 109, 109));
                }
            }
            // The prompt is skipped before load finishes (IsInitialized false), so check states
            // set during InitialUI never open a dialog. It is also skipped once a supervisor logon
            // has succeeded. ShowDialog returns bool?, and only an explicit true counts as
            // success. A false or null result unchecks the box, which raises the Unchecked event
            // and disables the grid again. The controls enabled above stay active while the dialog
            // is open.
            if (IsInitialized && !bSupervisorPwdInput)
            {
                Window_Logon login = new Window_Logon(LoginMode.Logon_Supervisor);
                bool? res = login.ShowDialog();
                if (res.HasValue && res.Value)
                {
                    bSupervisorPwdInput = true;
                }
                else
                {
                    this.CheckBox_BIOSSetting.IsChecked = false;
                }
            }
        }

        /// <summary>
        /// Disables the grid and all four password radio buttons and grays both limit labels.
        /// Password text boxes and CheckBox_User_PSD are not changed directly, so their own states
        /// come back unchanged when the section is rechecked.
        /// </summary>
        private void CheckBox_BIOSSetting_Unchecked(object sender, RoutedEventArgs e)
        {
            this.GD_BIOSSetting.IsEnabled = false;
            this.Radio_Supervisor_PSD_Disable.IsEnabled = false;
            this.Radio_Supervisor_PSD_Enable.IsEnabled = false;
            this.Radio_User_PSD_Disable.IsEnabled = false;
            this.Radio_User_PSD_Enable.IsEnabled = false;
            this.tb_SupervisorPSD_Limit.Foreground = new SolidColorBrush(Color.FromRgb(109, 109, 109));
            this.tb_User_Limit.Foreground = new SolidColorBrush(Color.FromRgb(109, 109, 109));
        }

        /// <summary>
        /// Uses the same gate as the BIOS section and the same bSupervisorPwdInput flag. After a
        /// successful logon in either section, checking the other one opens no dialog. On failure
        /// or cancel the box is unchecked, and its Unchecked handler disables GD_DeviceControl
        /// again.
        /// </summary>
        private void Checkbox_DeviceControl_Checked(object sender, RoutedEventArgs e)
        {
            this.GD_DeviceControl.IsEnabled = true;
            if (IsInitialized && !bSupervisorPwdInput)
            {
                Window_Logon login = new Window_Logon(LoginMode.Logon_Supervisor);
                bool? res = login.ShowDialog();
                if (res.HasValue && res.Value)
                {
                    bSupervisorPwdInput = true;
                }
                else
                {
                    Checkbox_DeviceControl.IsChecked = false;
                }
            }
        }

        private void Checkbox_DeviceControl_Unchecked(object sender, RoutedEventArgs e)
        {
            this.GD_DeviceControl.IsEnabled = false;
        }

        /// <summary>
        /// Each device follows the same pattern from here down: its check box enables or disables
        /// only its own Enable/Disable radio pair. The selected radio button is kept while
        /// disabled, so rechecking the box shows the earlier choice.
        /// </summary>
        private void CheckBox_USB_Checked(object sender, RoutedEventArgs e)
        {
            this.Radio_EnableUSB.IsEnabled = true;
            this.Radio_DisableUSB.IsEnabled = true;
        }

        private void CheckBox_USB_Unchecked(object sender, RoutedEventArgs e)
        {
            this.Radio_EnableUSB.IsEnabled = false;
            this.Radio_DisableUSB.IsEnabled = false;
        }

        /// <summary>
        /// The lock box gates a separate radio pair and does not look at the matching device box.
        /// The lock radio buttons can be active while CheckBox_USB is unchecked.
        /// </summary>
        private void CheckBox_USBLock_Checked(object sender, RoutedEventArgs e)
        {
            this.Radio_EnableLockUSB.IsEnabled = true;
            this.Radio_DisableLockUSB.IsEnabled = true;
        }

        private void CheckBox_USBLock_Unchecked(object sender, RoutedEventArgs e)
        {
            this.Radio_EnableLockUSB.IsEnabled = false;
            this.Radio_DisableLockUSB.IsEnabled = false;
        }

        /// <summary>
        /// Same pairing as USB: only the 3G radio pair is changed here.
        /// </summary>
        private void CheckBox_3G_Checked(object sender, RoutedEventArgs e)
        {
            this.Radio_Enable3G.IsEnabled = true;
            this.Radio_Disable3G.IsEnabled = true;
        }

        private void CheckBox_3G_Unchecked(object sender, RoutedEventArgs e)
        {
            this.Radio_Enable3G.IsEnabled = false;
            this.Radio_Disable3G.IsEnabled = false;
        }

        /// <summary>
        /// The 3G lock pair is independent of the 3G box, as with USB.
        /// </summary>
        private void CheckBox_3GLock_Checked(object sender, RoutedEventArgs e)
        {
            this.Radio_EnableLock3G.IsEnabled = true;
            this.Radio_DisableLock3G.IsEnabled = true;
        }

        private void CheckBox_3GLock_Unchecked(object sender, RoutedEventArgs e)
        {
            this.Radio_EnableLock3G.IsEnabled = false;
            this.Radio_DisableLock3G.IsEnabled = false;
        }

        /// <summary>
        /// Bluetooth box toggles its Enable/Disable pair only.
        /// </summary>
        private void CheckBox_Bluetooth_Checked(object sender, RoutedEventArgs e)
        {
            this.Radio_EnableBluetooth.IsEnabled = true;
            this.Radio_DisableBluetooth.IsEnabled = true;
        }

        private void CheckBox_Bluetooth_Unchecked(object sender, RoutedEventArgs e)
        {
            this.Radio_EnableBluetooth.IsEnabled = false;
            this.Radio_DisableBluetooth.IsEnabled = false;
        }

        private void CheckBox_BluetoothLock_Checked(object sender, RoutedEventArgs e)
        {
            this.Radio_EnableLockBluetooth.IsEnabled = true;
            this.Radio_DisableLockBluetooth.IsEnabled = true;
        }

        private void CheckBox_BluetoothLock_Unchecked(object sender, RoutedEventArgs e)
        {
            this.Radio_EnableLockBluetooth.IsEnabled = false;
            this.Radio_DisableLockBluetooth.IsEnabled = false;
        }

        /// <summary>
        /// ODD box toggles its Enable/Disable pair only; its lock box below gates a separate pair.
        /// </summary>
        private void CheckBox_ODD_Checked(object sender, RoutedEventArgs e)
        {
            this.Radio_EnableODD.IsEnabled = true;
            this.Radio_DisableODD.IsEnabled = true;
        }

        private void CheckBox_ODD_Unchecked(object sender, RoutedEventArgs e)
        {
            this.Radio_EnableODD.IsEnabled = false;
            this.Radio_DisableODD.IsEnabled = false;
        }

        private void CheckBox_ODDLock_Checked(object sender, RoutedEventArgs e)
        {
            this.Radio_EnableLockODD.IsEnabled = true;
            this.Radio_DisableLockODD.IsEnabled = true;
        }

        private void CheckBox_ODDLock_Unchecked(object sender, RoutedEventArgs e)
        {
            this.Radio_EnableLockODD.IsEnabled = false;
            this.Radio_DisableLockODD.IsEnabled = false;
        }

        /// <summary>
        /// LAN box toggles its Enable/Disable pair only.
        /// </summary>
        private void CheckBox_LAN_Checked(object sender, RoutedEventArgs e)
        {
            this.Radio_EnableLAN.IsEnabled = true;
            this.Radio_DisableLAN.IsEnabled = true;
        }

        private void CheckBox_LAN_Unchecked(object sender, RoutedEventArgs e)
        {
            this.Radio_EnableLAN.IsEnabled = false;
            this.Radio_DisableLAN.IsEnabled = false;
        }

        private void CheckBox_LANLock_Checked(object sender, RoutedEventArgs e)
        {
            this.Radio_EnableLockLAN.IsEnabled = true;
            this.Radio_DisableLockLAN.IsEnabled = true;
        }

        private void CheckBox_LANLock_Unchecked(object sender, RoutedEventArgs e)
        {
            this.Radio_EnableLockLAN.IsEnabled = false;
            this.Radio_DisableLockLAN.IsEnabled = false;
        }

        /// <summary>
        /// WLAN box toggles its Enable/Disable pair only.
        /// </summary>
        private void CheckBox_WLAN_Checked(object sender, RoutedEventArgs e)
        {
            this.Radio_EnableWLAN.IsEnabled = true;
            this.Radio_DisableWLAN.IsEnabled = true;
        }

        private void CheckBox_WLAN_Unchecked(object sender, RoutedEventArgs e)
        {
            this.Radio_EnableWLAN.IsEnabled = false;
            this.Radio_DisableWLAN.IsEnabled = false;
        }

        private void CheckBox_WLANLock_Checked(object sender, RoutedEventArgs e)
        {
            this.Radio_EnableLockWLAN.IsEnabled = true;
            this.Radio_DisableLockWLAN.IsEnabled = true;
        }

        private void CheckBox_WLANLock_Unchecked(object sender, RoutedEventArgs e)
        {
            this.Radio_EnableLockWLAN.IsEnabled = false;
            this.Radio_DisableLockWLAN.IsEnabled = false;
        }

        /// <summary>
        /// Card reader box toggles its Enable/Disable pair only.
        /// </summary>
        private void CheckBox_CardReader_Checked(object sender, RoutedEventArgs e)
        {
            this.Radio_EnableCardReader.IsEnabled = true;
            this.Radio_DisableCardReader.IsEnabled = true;
        }

        private void CheckBox_CardReader_Unchecked(object sender, RoutedEventArgs e)
        {
            this.Radio_EnableCardReader.IsEnabled = false;
            this.Radio_DisableCardReader.IsEnabled = false;
        }

        private void CheckBox_CardReaderLock_Checked(object sender, RoutedEventArgs e)
        {
            this.Radio_EnableLockCardReader.IsEnabled = true;
            this.Radio_DisableLockCardReader.IsEnabled = true;
        }

        private void CheckBox_CardReaderLock_Unchecked(object sender, RoutedEventArgs e)
        {
            this.Radio_EnableLockCardReader.IsEnabled = false;
            this.Radio_DisableLockCardReader.IsEnabled = false;
        }

        /// <summary>
        /// TPM box toggles its Enable/Disable pair only.
        /// </summary>
        private void CheckBox_TPM_Checked(object sender, RoutedEventArgs e)
        {
            this.Radio_EnableTPM.IsEnabled = true;
            this.Radio_DisableTPM.IsEnabled = true;
        }

        private void CheckBox_TPM_Unchecked(object sender, RoutedEventArgs e)
        {
            this.Radio_EnableTPM.IsEnabled = false;
            this.Radio_DisableTPM.IsEnabled = false;
        }

        private void CheckBox_TPMLock_Checked(object sender, RoutedEventArgs e)
        {
            this.Radio_EnableLockTPM.IsEnabled = true;
            this.Radio_DisableLockTPM.IsEnabled = true;
        }

        private void CheckBox_TPMLock_Unchecked(object sender, RoutedEventArgs e)
        {
            this.Radio_EnableLockTPM.IsEnabled = false;
            this.Radio_DisableLockTPM.IsEnabled = false;
        }

        /// <summary>
        /// Camera box toggles its Enable/Disable pair only.
        /// </summary>
        private void CheckBox_Camera_Checked(object sender, RoutedEventArgs e)
        {
            this.Radio_EnableCamera.IsEnabled = true;
            this.Radio_DisableCamera.IsEnabled = true;
        }

        private void CheckBox_Camera_Unchecked(object sender, RoutedEventArgs e)
        {
            this.Radio_EnableCamera.IsEnabled = false;
            this.Radio_DisableCamera.IsEnabled = false;
        }

        private void CheckBox_CameraLock_Checked(object sender, RoutedEventArgs e)
        {
            this.Radio_EnableLockCamera.IsEnabled = true;
            this.Radio_DisableLockCamera.IsEnabled = true;
        }

        private void CheckBox_CameraLock_Unchecked(object sender, RoutedEventArgs e)
        {
            this.Radio_EnableLockCamera.IsEnabled = false;
            this.Radio_DisableLockCamera.IsEnabled = false;
        }

        /// <summary>
        /// Wimax box toggles its Enable/Disable pair only; the Wimax lock pair below is the last of
        /// these device pairs.
        /// </summary>
        private void CheckBox_Wimax_Checked(object sender, RoutedEventArgs e)
        {
            this.Radio_EnableWimax.IsEnabled = true;
            this.Radio_DisableWimax.IsEnabled = true;
        }

        private void CheckBox_Wimax_Unchecked(object sender, RoutedEventArgs e)
        {
            this.Radio_EnableWimax.IsEnabled = false;
            this.Radio_DisableWimax.IsEnabled = false;
        }

        private void CheckBox_WimaxLock_Checked(object sender, RoutedEventArgs e)
        {
            this.Radio_EnableLockWimax.IsEnabled = true;
            this.Radio_DisableLockWimax.IsEnabled = true;
        }

        private void CheckBox_WimaxLock_Unchecked(object sender, RoutedEventArgs e)
        {
            this.Radio_EnableLockWimax.IsEnabled = false;
            this.Radio_DisableLockWimax.IsEnabled = false;
        }
        #endregion

        /// <summary>
        /// Order matters here. The IsEnabledChanged subscriptions come first, so enable changes
        /// made inside InitialUI also update the zone images and text colors. OptimizeScrollbar
        /// then measures the laid-out tabs. IsInitialized is set last, so check boxes set by
        /// InitialUI never trigger the supervisor logon.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            //IE Setting Lock 當其一checkbox的checked狀態改變時必須分別使對應的文字字體的顏色與其他沒checked的不一樣
            this.GD_Internet.IsEnabledChanged += GD_Internet_IsEnabledChanged;
            this.GD_Intranet.IsEnabledChanged += GD_Intranet_IsEnabledChanged;
            this.GD_TrustedSite.IsEnabledChanged += GD_TrustedSite_IsEnabledChanged;
            this.GD_RestrictedSite.IsEnabledChanged += GD_RestrictedSite_IsEnabledChanged;
            
            InitialUI();
            OptimizeScrollbar();
            System.Threading.Thread.Sleep(30);
            // The UI thread is blocked for 30 ms before the flag is raised. Logon prompts become
            // possible only from this point on.
            IsInitialized = true;
        }

        /// <summary>
        /// IsEnabledChanged fires only on an actual change of the grid's effective IsEnabled,
        /// including one inherited from a parent. The image and text are therefore only refreshed
        /// when the state flips. Enabled shows img_Internet_N and black text; disabled shows
        /// img_Internet_D and gray text.
        /// </summary>
        void GD_Internet_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.GD_Internet.IsEnabled)
            {
                this.Image_Internet.Source = this.img_Internet_N;
                this.txt_Internet.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
            }
            else
            {
                this.Image_Internet.Source = this.img_Internet_D;
                this.txt_Internet.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(109, 109, 109));
            }
        }

        /// <summary>
        /// Same enabled/disabled image and color switch as the Internet zone, applied to the
        /// Intranet grid.
        /// </summary>
        void GD_Intranet_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.GD_Intranet.IsEnabled)
            {
                this.Image_Intranet.Source = this.img_Intranet_N;
                this.txt_Intranet.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
            }
            else
            {
                this.Image_Intranet.Source = this.img_Intranet_D;
                this.txt_Intranet.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(109, 109, 109));
            }
        }

        /// <summary>
        /// Same switch for the trusted-site grid; its label is txt_Trusted.
        /// </summary>
        void GD_TrustedSite_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.GD_TrustedSite.IsEnabled)
            {
                this.Image_TrustedSite.Source = this.img_TrustedSite_N;
                this.txt_Trusted.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
            }
            else
            {
                this.Image_TrustedSite.Source = this.img_TrustedSite_D;
                this.txt_Trusted.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(109, 109, 109));
            }
        }

        /// <summary>
        /// Same switch for the restricted-site grid; its label is txt_Restricted.
        /// </summary>
        void GD_RestrictedSite_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.GD_RestrictedSite.IsEnabled)
            {
                this.Image_RestrictedSite.Source = this.img_RestrictedSite_N;
                this.txt_Restricted.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
            }
            else
            {
                this.Image_RestrictedSite.Source = this.img_RestrictedSite_D;
                this.txt_Restricted.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(109, 109, 109));
            }
        }

        private void tbx_SupervisorPSD_PasswordChanged(object sender, RoutedEventArgs e)
        {

        }

        private void tbx_UserPSD_PasswordChanged(object sender, RoutedEventArgs e)
        {

        }

        //當內容區超過可視範圍時，顯示Scrollbar
        private void OptimizeScrollbar()
        {
            // Checks the three tabs one after another, each comparing its content grid with its
            // scroll viewer. Equal heights count as fitting. Example: grid 480 in a 500 viewer
            // hides the bar, grid 520 shows it. A grid that has not been laid out yet has a zero
            // RenderSize, so 0 <= 0 hides its bar. The tab-click handlers below redo the check for
            // BIOS and device control.
            Size szGrid;

            //General Setting
            szGrid = this.GD_GeneralSetting.RenderSize;

            // RenderSize reflects the last layout pass, so this is only as current as that pass.
            if (szGrid.Height <= this.ScrollViewer_General.RenderSize.Height)
                this.ScrollViewer_General.VerticalScrollBarVisibility = ScrollBarVisibility.Hidden;
            else
                this.ScrollViewer_General.VerticalScrollBarVisibility = ScrollBarVisibility.Visible;

            //BIOS Setting
            szGrid = this.GD_BIOS.RenderSize;

            // BIOS tab: same comparison against ScrollViwer_BIOS.
            if (szGrid.Height <= this.ScrollViwer_BIOS.RenderSize.Height)
                this.ScrollViwer_BIOS.VerticalScrollBarVisibility = ScrollBarVisibility.Hidden;
            else
                this.ScrollViwer_BIOS.VerticalScrollBarVisibility = ScrollBarVisibility.Visible;

            //Device Setting
            szGrid = this.GD_Device.RenderSize;

            // Device control tab: same comparison against ScrollViewer_DeviceControl.
            if (szGrid.Height <= this.ScrollViewer_DeviceControl.RenderSize.Height)
                this.ScrollViewer_DeviceControl.VerticalScrollBarVisibility = ScrollBarVisibility.Hidden;
            else
                this.ScrollViewer_DeviceControl.VerticalScrollBarVisibility = ScrollBarVisibility.Visible;
        }

        /// <summary>
        /// Runs on every resize. The scrollbars are recomputed first, then the two security text
        /// widths are re-derived from the new window width.
        /// </summary>
        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            OptimizeScrollbar();

            //在縮小此視窗時，在布局上增加一個自動調整大小
            if (this.RenderSize.Width > 0)
            {
                try
                {
                    //此控制項隨著視窗大小改變而改變大小
                    if (this.tb_Security_L1.ActualWidth != double.NaN)
                    {
                        // Content width is the window width minus the label's width minus a 200
                        // margin. Example: window 900 and label 150 give 550. A window narrow
                        // enough to make this negative is an invalid Width; the exception is
                        // swallowed and the previous width stays.
                        this.tb_Security_L1Content.Width = this.RenderSize.Width - this.tb_Security_L1.RenderSize.Width - 200;
                    }
                }
                catch
                {
                }

                //設定下行字串的TB_View長度自動改變
                try
                {
                    // The lower security line tracks the window width minus 110. Example: a window
                    // 800 wide gives 690. The try/catch keeps an invalid width, such as a negative
                    // one below 110, from ending the resize handling.
                    this.tb_Security_L3.Width = (this.RenderSize.Width - 110);
                }
                catch 
                {
                }
            }
        }

        /// <summary>
        /// Recomputes the same width as Window_SizeChanged when the label itself changes size, for
        /// example when its text changes, so the content box follows without a window resize.
        /// </summary>
        private void tb_Security_L1_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            try
            {
                // A window with no width yet is skipped, so no width is derived from an unlaid-out
                // window.
                if (this.RenderSize.Width > 0)
                {
                    if (this.tb_Security_L1.ActualWidth != double.NaN)
                    {
                        this.tb_Security_L1Content.Width = this.RenderSize.Width - this.tb_Security_L1.RenderSize.Width - 200;
                    }
                }
            }
            catch
            { 
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Clearing the flag makes the logon condition false, so check box events raised while
            // the window closes open no supervisor dialog.
            IsInitialized = false;
        }
        //BIOS
        private void TI_BIOS_PreviewMouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Redoes the BIOS part of OptimizeScrollbar when its tab header is clicked, since that
            // tab's grid may have had no size when the window loaded or was last resized.
            Size szGrid = this.GD_BIOS.RenderSize;

            if (szGrid.Height <= this.ScrollViwer_BIOS.RenderSize.Height)
                this.ScrollViwer_BIOS.VerticalScrollBarVisibility = ScrollBarVisibility.Hidden;
            else
                this.ScrollViwer_BIOS.VerticalScrollBarVisibility = ScrollBarVisibility.Visible;
        }
        //DeviceControl
        private void TI_DeviceControl_PreviewMouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Same recomputation for the device control tab on click of its header.
            Size szGrid = this.GD_Device.RenderSize;

            if (szGrid.Height <= this.ScrollViewer_DeviceControl.RenderSize.Height)
                this.ScrollViewer_DeviceControl.VerticalScrollBarVisibility = ScrollBarVisibility.Hidden;
            else
                this.ScrollViewer_DeviceControl.VerticalScrollBarVisibility = ScrollBarVisibility.Visible;
        }

        /// <summary>
        /// Selecting Enable only unlocks the path box and Browse button while CheckBox_ScreenSaver
        /// is checked. With the box unchecked, both stay disabled even though Enable is selected.
        /// </summary>
        private void Radio_ScreenSaver_Enable_Checked(object sender, RoutedEventArgs e)
        {
            if (this.CheckBox_ScreenSaver.IsChecked.Value == true)
            {
                this.tbx_ScreenSaver.IsEnabled = true;
                this.btn_BrowseScreenSaver.IsEnabled = true;
            }
            else
            {
                this.tbx_ScreenSaver.IsEnabled = false;
                this.btn_BrowseScreenSaver.IsEnabled = false;
            }
        }

        /// <summary>
        /// Choosing Disable locks the inputs and also clears the path text. Switching back to
        /// Enable starts from an empty path.
        /// </summary>
        private void Radio_ScreenSaver_Disable_Checked(object sender, RoutedEventArgs e)
        {
            this.tbx_ScreenSaver.IsEnabled = false;
            tbx_ScreenSaver.Text = string.Empty;
            this.btn_BrowseScreenSaver.IsEnabled = false;
        }

        /// <summary>
        /// Clears the home page text before disabling the box, so a disabled home page never
        /// carries a stale address.
        /// </summary>
        private void Radio_HomePage_Disable_Checked(object sender, RoutedEventArgs e)
        {
            tbx_HomePage.Text = string.Empty;
            tbx_HomePage.IsEnabled = false;
        }
        
        /// <summary>
        /// The home page box becomes editable only when CheckBox_HomePage is checked as well as
        /// Enable being selected.
        /// </summary>
        private void Radio_HomePage_Enable_Checked(object sender, RoutedEventArgs e)
        {
            if (CheckBox_HomePage.IsChecked.Value == true)
            {
                tbx_HomePage.IsEnabled = true;
            }
            else
            {
                tbx_HomePage.IsEnabled = false;
            }
        }

        private void Radio_MinPSDAge_Disable_Checked(object sender, RoutedEventArgs e)
        {
            
            // Minimum is lowered to 0 before the text is set to "0", so the value written is never
            // below the control's minimum. The box is then locked and its days label grayed.
            tbx_MinPSDAge.Minimum = 0;
            tbx_MinPSDAge.Text = "0";
            tbx_MinPSDAge.IsEnabled = false;
            tb_Days1.Foreground = new SolidColorBrush(Color.FromRgb(109, 109, 109));
        }
    }
}
