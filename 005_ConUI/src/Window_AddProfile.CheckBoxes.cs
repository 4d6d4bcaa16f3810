/*
 * Keeps the add-profile window's dependent controls in step with their checkboxes. Each Checked or
 * Unchecked handler enables or disables the radio buttons, text boxes, lists and buttons under a
 * checkbox, and paints their labels black when live or gray (RGB 109,109,109) when dimmed. Checked
 * handlers rebuild child state from the current parent checkboxes and radio selections, so a row
 * comes back as the user left it; Unchecked handlers mostly switch things off unconditionally. The
 * gating is nested: BIOS setting sits over the Supervisor and User password rows, and Security
 * control with user account setting sits over password age, length and lockout. The User password
 * row is tied to the Supervisor row, and ticking it can open a modal logon dialog whose success is
 * kept in the bUserPwdInput flag.
 */
namespace ConUI
{
    /// <summary>
    /// Window_AddProfile.xaml 的交互逻辑
    /// </summary>
    public partial class Window_AddProfile
    {
        /// <summary>
        /// Runs when the Supervisor password box is ticked. The text box is enabled first. When
        /// BIOS setting is also ticked, the Enable and Disable radios become usable, and the text
        /// box and its limit label then follow the Enable radio, so choosing Disable leaves the box
        /// grayed. With BIOS setting unticked, only the two radios are turned off.
        /// </summary>
        private void CheckBox_Supervisor_PSD_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            tbx_SupervisorPSD.IsEnabled = true;
            if (CheckBox_BIOSSetting.IsChecked == true)
            {
                Radio_Supervisor_PSD_Disable.IsEnabled = true;
                Radio_Supervisor_PSD_Enable.IsEnabled = true;
                // Disabled radio buttons keep their IsChecked value, so whichever of Enable or
                // Disable was chosen earlier still decides whether the text box comes back
                // editable once the radios are re-enabled.
                if (Radio_Supervisor_PSD_Enable.IsChecked == true)
                {
                    tbx_SupervisorPSD.IsEnabled = true;
                    tb_SupervisorPSD_Limit.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
                }
                else
                {
                    tbx_SupervisorPSD.IsEnabled = false;

                    tb_SupervisorPSD_Limit.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(109, 109, 109));
                }
            }
            else
            {
                Radio_Supervisor_PSD_Disable.IsEnabled = false;
                Radio_Supervisor_PSD_Enable.IsEnabled = false;
            }

            // IsInitialized is false while WPF is still building the window from its XAML, so a
            // box ticked in markup fires this handler before the cross-row rule below should
            // apply. The guard keeps that start-up pass from clearing the User password row.
            if (IsInitialized)
            {
                if (CheckBox_BIOSSetting.IsChecked == true)
                {
                    // With BIOS setting ticked and the Supervisor row set to Disable, the User
                    // password row is locked: it is unticked and all its controls are disabled and
                    // dimmed. Example: BIOS ticked, Supervisor ticked, Disable chosen, so the User
                    // box is cleared; with Enable chosen, nothing here changes.
                    if (Radio_Supervisor_PSD_Disable.IsChecked.Value == true)
                    {
                        // Disabling the box as well as unticking it stops the user from ticking it
                        // again while the lock holds. Only CheckBox_Supervisor_PSD_Unchecked below
                        // re-enables it.
                        CheckBox_User_PSD.IsEnabled = false;
                        CheckBox_User_PSD.IsChecked = false;
                        Radio_User_PSD_Disable.IsEnabled = false;
                        Radio_User_PSD_Enable.IsEnabled = false;
                        tbx_UserPSD.IsEnabled = false;
                        tb_User_Limit.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(109, 109, 109));
                    }
                }
            }
        }

        /// <summary>
        /// Turns off the whole Supervisor row. Because the lock set by the Checked handler no
        /// longer applies, it hands the User password row back when BIOS setting is ticked. The
        /// User box is only re-enabled, not re-ticked. Its radios and text box are restored from
        /// their kept selections only if that box is still ticked; otherwise they stay off.
        /// </summary>
        private void CheckBox_Supervisor_PSD_Unchecked(object sender, System.Windows.RoutedEventArgs e)
        {
            tbx_SupervisorPSD.IsEnabled = false;
            Radio_Supervisor_PSD_Disable.IsEnabled = false;
            Radio_Supervisor_PSD_Enable.IsEnabled = false;
            tb_SupervisorPSD_Limit.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(109, 109, 109));

            if (CheckBox_BIOSSetting.IsChecked == true)
            {
                CheckBox_User_PSD.IsEnabled = true;
                if (CheckBox_User_PSD.IsChecked == true)
                {
                    Radio_User_PSD_Disable.IsEnabled = true;
                    Radio_User_PSD_Enable.IsEnabled = true;
                    // Same rule as the Supervisor row: the Enable radio decides whether the
                    // password text box is editable and whether its limit label is drawn black or
                    // gray.
                    if (Radio_User_PSD_Enable.IsChecked == true)
                    {
                        tbx_UserPSD.IsEnabled = true;
                        tb_User_Limit.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
                    }
                    else
                    {
                        tbx_UserPSD.IsEnabled = false;
                        tb_User_Limit.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(109, 109, 109));
                    }
                }
                else
                {
                    Radio_User_PSD_Disable.IsEnabled = false;
                    Radio_User_PSD_Enable.IsEnabled = false;
                    tbx_UserPSD.IsEnabled = false;
                    tb_User_Limit.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(109, 109, 109));
                }
            }
        }


        /// <summary>
        /// Enables the User password radios only when BIOS setting is ticked and the Supervisor row
        /// is not ticked with Disable selected, which is the same condition the Supervisor handler
        /// uses to lock this row. Example: BIOS ticked and Supervisor unticked gives live radios
        /// and, with Enable chosen, an editable text box with a black label. BIOS unticked keeps
        /// the whole row dimmed even though the box itself is ticked.
        /// </summary>
        private void CheckBox_User_PSD_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            //2016-6-11【特殊处理】User Password与Supervisor Password对互斥关系进行了限制，如果Supervisor Password处于Enable状态下，当用户在Client登录时若设置User Password选项为可编辑状态时，需要弹出密码输入框进行身份验证。

            if (CheckBox_BIOSSetting.IsChecked == true && !(CheckBox_Supervisor_PSD.IsChecked == true && Radio_Supervisor_PSD_Disable.IsChecked == true))
            {
                Radio_User_PSD_Disable.IsEnabled = true;
                Radio_User_PSD_Enable.IsEnabled = true;
                if (Radio_User_PSD_Enable.IsChecked == true)
                {
                    tbx_UserPSD.IsEnabled = true;
                    tb_User_Limit.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
                }
                else
                {
                    tbx_UserPSD.IsEnabled = false;
                    tb_User_Limit.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(109, 109, 109));
                }
            }
            else
            {
                Radio_User_PSD_Disable.IsEnabled = false;
                Radio_User_PSD_Enable.IsEnabled = false;
                tbx_UserPSD.IsEnabled = false;
                tb_User_Limit.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(109, 109, 109));
            }

            // A logon is asked for before the User password option can be edited, unless one
            // already succeeded (bUserPwdInput) or the window is still initializing. The inner
            // test skips the prompt in the locked Supervisor-Disable state, where the row is being
            // kept off anyway. Only that full three-part condition suppresses it, so the prompt
            // also appears when BIOS setting is unticked.
            if (IsInitialized && bUserPwdInput == false)
            {
                if (!(CheckBox_BIOSSetting.IsChecked == true && CheckBox_Supervisor_PSD.IsChecked == true && Radio_Supervisor_PSD_Disable.IsChecked == true))
                {
                    // ShowDialog blocks until the logon window closes and returns a nullable bool.
                    // Only an explicit true counts as success, so false or null is treated as a
                    // refusal.
                    Window_Logon wdlogon = new Window_Logon(CommLib.LoginMode.loginADUnlock);
                    bool? result = wdlogon.ShowDialog();

                    if (result == true)
                    {
                        // The flag is never reset in this file, so after one successful logon,
                        // unticking and re-ticking the box does not prompt again.
                        bUserPwdInput = true;
                    }
                    else
                    {
                        // Reverting the tick raises the box's Unchecked routed event. When
                        // CheckBox_User_PSD_Unchecked handles it, the radios enabled above are
                        // turned off again, and the row ends disabled.
                        CheckBox_User_PSD.IsChecked = false;
                    }
                }
            }
        }

        /// <summary>
        /// Disables and dims the User password row whatever the parent boxes say. The radios keep
        /// their selection for the next time the box is ticked.
        /// </summary>
        private void CheckBox_User_PSD_Unchecked(object sender, System.Windows.RoutedEventArgs e)
        {
            Radio_User_PSD_Disable.IsEnabled = false;
            Radio_User_PSD_Enable.IsEnabled = false;
            tbx_UserPSD.IsEnabled = false;
            tb_User_Limit.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(109, 109, 109));
        }

        /// <summary>
        /// The boot order list and its up and down buttons can be used only while the boot sequence
        /// box is ticked. The list contents are not touched, so the chosen order survives toggling
        /// the box.
        /// </summary>
        private void CheckBox_BootSequence_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            listBox_BootSeq.IsEnabled = true;
            btn_Down.IsEnabled = true;
            btn_UP.IsEnabled = true;
        }

        private void CheckBox_BootSequence_Unchecked(object sender, System.Windows.RoutedEventArgs e)
        {
            listBox_BootSeq.IsEnabled = false;
            btn_Down.IsEnabled = false;
            btn_UP.IsEnabled = false;
        }

        /// <summary>
        /// Re-enables the general settings grid, then rebuilds the home page and screen saver rows
        /// from their own checkboxes and radios. A child whose own IsEnabled was set to false stays
        /// off even inside an enabled grid, so each row has to be decided again here. Example:
        /// screen saver ticked with Disable chosen gives live radios but a disabled path box and
        /// Browse button.
        /// </summary>
        private void CheckBox_EnableGeneralSetting_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            GD_GeneralSetting.IsEnabled = true;
            if (CheckBox_HomePage.IsChecked == true)
            {
                Radio_HomePage_Enable.IsEnabled = true;
                Radio_HomePage_Disable.IsEnabled = true;
                if (Radio_HomePage_Enable.IsChecked == true)
                {
                    tbx_HomePage.IsEnabled = true;
                }
                else
                {
                    tbx_HomePage.IsEnabled = false;
                }
            }
            else
            {
                Radio_HomePage_Enable.IsEnabled = false;
                Radio_HomePage_Disable.IsEnabled = false;
                tbx_HomePage.IsEnabled = false;
            }

            if (CheckBox_ScreenSaver.IsChecked == true)
            {
                Radio_ScreenSaver_Enable.IsEnabled = true;
                Radio_ScreenSaver_Disable.IsEnabled = true;
                if (Radio_ScreenSaver_Enable.IsChecked == true)
                {
                    // The Browse button follows the path text box, so a file can be picked only
                    // while the box is editable.
                    tbx_ScreenSaver.IsEnabled = true;
                    btn_BrowseScreenSaver.IsEnabled = true;
                }
                else
                {
                    tbx_ScreenSaver.IsEnabled = false;
                    btn_BrowseScreenSaver.IsEnabled = false;
                }
            }
            else
            {
                Radio_ScreenSaver_Enable.IsEnabled = false;
                Radio_ScreenSaver_Disable.IsEnabled = false;
                tbx_ScreenSaver.IsEnabled = false;
                btn_BrowseScreenSaver.IsEnabled = false;
            }

        }

        /// <summary>
        /// In WPF, disabling the grid also makes every child report IsEnabled false. The home page
        /// row is turned off explicitly as well, so re-enabling the grid alone does not bring it
        /// back; the Checked handler decides that row again.
        /// </summary>
        private void CheckBox_EnableGeneralSetting_Unchecked(object sender, System.Windows.RoutedEventArgs e)
        {
            GD_GeneralSetting.IsEnabled = false;
            Radio_HomePage_Enable.IsEnabled = false;
            Radio_HomePage_Disable.IsEnabled = false;
            tbx_HomePage.IsEnabled = false;
        }


        /// <summary>
        /// Counterpart of CheckBox_SecurityControl_Unchecked. It re-enables the grid and rebuilds
        /// four areas in turn: IE security zones, password age, password length and account
        /// lockout. Each area is judged from its own checkbox, the user account setting box and,
        /// where present, its Enable radio.
        /// </summary>
        private void CheckBox_SecurityControl_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            GD_SecurityControl.IsEnabled = true;

            // The zone grids, the slider and the level labels come back only when the security
            // setting box is ticked. SEC_Disable is hidden, and ChangeIESetting is called last,
            // after these controls and labels are already live.
            if (CheckBox_SecuritySetting.IsChecked == true)
            {
                tb_IESecuritySetting.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
                GD_Internet.IsEnabled = true;
                GD_Intranet.IsEnabled = true;
                GD_TrustedSite.IsEnabled = true;
                GD_RestrictedSite.IsEnabled = true;
                Slider_Security.IsEnabled = true;
                tb_Security_L1.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
                tb_Security_L1Content.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
                tb_Security_L2.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
                tb_Security_L3.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);

                SEC_Disable.Visibility = System.Windows.Visibility.Hidden;
                ChangeIESetting();
            }

            // Password age is handled only when both the user account setting box and the password
            // age box are ticked. When either is unticked, this handler leaves those controls
            // unchanged.
            if (CheckBox_UserAccountSetting.IsChecked == true)
            {
                if (CheckBox_PasswordAge.IsChecked == true)
                {
                    Radio_MinPSDAge_Disable.IsEnabled = true;
                    Radio_MinPSDAge_Enable.IsEnabled = true;
                    Radio_MaxPSDAge_Disable.IsEnabled = true;
                    Radio_MaxPSDAge_Enable.IsEnabled = true;

                    // The minimum and maximum ages are independent: each text box and its Days
                    // label follow their own Enable radio, while the four row labels turn black
                    // whenever the row is active. Example: Min set to Enable and Max set to
                    // Disable gives an editable minimum box and a grayed maximum box.
                    if (Radio_MinPSDAge_Enable.IsChecked == true)
                    {
                        tbx_MinPSDAge.IsEnabled = true;
                        tb_Days1.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
                    }
                    else
                    {
                        tbx_MinPSDAge.IsEnabled = false;
                        tb_Days1.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(109, 109, 109));
                    }

                    if (Radio_MaxPSDAge_Enable.IsChecked == true)
                    {
                        tbx_MaxPSDAge.IsEnabled = true;
                        tb_Days2.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
                    }
                    else
                    {
                        tbx_MaxPSDAge.IsEnabled = false;
                        tb_Days2.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(109, 109, 109));
                    }

                    tb_MinPSDAge.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
                    tb_MinPSDAge_Desc.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
                    tb_MaxPSDAge.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
                    tb_MaxPSDAge_Desc.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
                }
            }

            // Password length needs both the user account setting box and the password length box.
            // If either is unticked, the radios, the text box and both labels are all turned off.
            if (CheckBox_UserAccountSetting.IsChecked == true && CheckBox_PasswordLength.IsChecked == true)
            {
                Radio_PasswordLength_Enable.IsEnabled = true;
                Radio_PasswordLength_Disable.IsEnabled = true;
                if (Radio_PasswordLength_Enable.IsChecked == true)
                {
                    tbx_MinPSDLength.IsEnabled = true;
                    tb_PSDLength.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
                    tb_PSDLength_Desc.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
                }
                else
                {
                    tbx_MinPSDLength.IsEnabled = false;
                    tb_PSDLength.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(109, 109, 109));
                    tb_PSDLength_Desc.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(109, 109, 109));
                }

            }
            else
            {
                Radio_PasswordLength_Enable.IsEnabled = false;
                Radio_PasswordLength_Disable.IsEnabled = false;
                tbx_MinPSDLength.IsEnabled = false;
                tb_PSDLength.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(109, 109, 109));
                tb_PSDLength_Desc.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(109, 109, 109));
            }

            // Lockout is decided in two passes. The radios need the lockout box and the user
            // account setting box, and the threshold and duration boxes also need the Enable
            // radio. Example: lockout ticked and user account unticked leaves the radios off and
            // both text boxes off, even if Enable was chosen.
            if (CheckBox_AccountLockout.IsChecked == true)
            {
                if (CheckBox_UserAccountSetting.IsChecked == true)
                {
                    Radio_AccountLockout_Disable.IsEnabled = true;
                    Radio_AccountLockout_Enable.IsEnabled = true;
                }
                else
                {
                    Radio_AccountLockout_Disable.IsEnabled = false;
                    Radio_AccountLockout_Enable.IsEnabled = false;
                }
            }
            else
            {
                Radio_AccountLockout_Disable.IsEnabled = false;
                Radio_AccountLockout_Enable.IsEnabled = false;
            }


            if (CheckBox_AccountLockout.IsChecked == true)
            {
                if (Radio_AccountLockout_Enable.IsChecked == true && CheckBox_UserAccountSetting.IsChecked == true)
                {
                    tbx_Lockout.IsEnabled = true;
                    tb_Lockoutthreshold.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
                    tb_LockoutTimes.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
                    tb_LockoutTimes_Desc.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);

                    tbx_Minutes.IsEnabled = true;
                    tb_LockoutDuration.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
                    tb_Minutes.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
                    tb_Minutes_Desc.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
                }
                else
                {
                    tbx_Lockout.IsEnabled = false;
                    tbx_Minutes.IsEnabled = false;
                    tb_Lockoutthreshold.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(109, 109, 109));
                    tb_LockoutTimes.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(109, 109, 109));
                    tb_LockoutTimes_Desc.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(109, 109, 109));
                    tb_LockoutDuration.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(109, 109, 109));
                    tb_Minutes.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(109, 109, 109));
                    tb_Minutes_Desc.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(109, 109, 109));
                }
            }
            else
            {
                tbx_Lockout.IsEnabled = false;
                tbx_Minutes.IsEnabled = false;
                tb_Lockoutthreshold.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(109, 109, 109));
                tb_LockoutTimes.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(109, 109, 109));
                tb_LockoutTimes_Desc.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(109, 109, 109));
                tb_LockoutDuration.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(109, 109, 109));
                tb_Minutes.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(109, 109, 109));
                tb_Minutes_Desc.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(109, 109, 109));
            }
        }

        /// <summary>
        /// Switches off each security sub-control and dims its label one by one, not just the grid.
        /// They stay off until the Checked handler re-derives them from their own checkboxes and
        /// radios.
        /// </summary>
        private void CheckBox_SecurityControl_Unchecked(object sender, System.Windows.RoutedEventArgs e)
        {
            GD_SecurityControl.IsEnabled = false;
            tb_Security_L1.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(109, 109, 109));
            tb_Security_L1Content.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(109, 109, 109));
            tb_Security_L2.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(109, 109, 109));
            tb_Security_L3.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(109, 109, 109));

            Radio_MinPSDAge_Disable.IsEnabled = false;
            Radio_MinPSDAge_Enable.IsEnabled = false;
            tb_MinPSDAge.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(109, 109, 109));
            tb_MinPSDAge_Desc.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(109, 109, 109));
            tb_Days1.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(109, 109, 109));

            Radio_MaxPSDAge_Disable.IsEnabled = false;
            Radio_MaxPSDAge_Enable.IsEnabled = false;
            tb_MaxPSDAge.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(109, 109, 109));
            tb_Days2.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(109, 109, 109));
            tb_MaxPSDAge_Desc.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(109, 109, 109));

            Radio_PasswordLength_Disable.IsEnabled = false;
            Radio_PasswordLength_Enable.IsEnabled = false;
            tbx_MinPSDLength.IsEnabled = false;
            tb_PSDLength.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(109, 109, 109));
            tb_PSDLength_Desc.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(109, 109, 109));

            Radio_AccountLockout_Disable.IsEnabled = false;
            Radio_AccountLockout_Enable.IsEnabled = false;
            tbx_Lockout.IsEnabled = false;
            tbx_Minutes.IsEnabled = false;
            tb_Lockoutthreshold.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(109, 109, 109));
            tb_LockoutTimes.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(109, 109, 109));
            tb_LockoutTimes_Desc.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(109, 109, 109));
            tb_LockoutDuration.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(109, 109, 109));
            tb_Minutes.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(109, 109, 109));
            tb_Minutes_Desc.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(109, 109, 109));
        }

        /// <summary>
        /// Requires both Security control and user account setting to be ticked before the minimum
        /// and maximum age rows come alive. Both ticked gives live radios, with each text box
        /// following its Enable radio. If either is unticked, both rows are fully disabled and
        /// dimmed by one of the two else branches.
        /// </summary>
        private void CheckBox_PasswordAge_Checked(object sender, System.Windows.RoutedEventArgs e)
        {

            if (CheckBox_SecurityControl.IsChecked == true)
            {
                if (CheckBox_UserAccountSetting.IsChecked == true)
                {
                    Radio_MinPSDAge_Disable.IsEnabled = true;
                    Radio_MinPSDAge_Enable.IsEnabled = true;
                    if (Radio_MinPSDAge_Enable.IsChecked == true)
                    {
                        tbx_MinPSDAge.IsEnabled = true;
                        tb_Days1.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
                    }
                    else
                    {
                        tbx_MinPSDAge.IsEnabled = false;
                        tb_Days1.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(109, 109, 109));
                    }
                    Radio_MaxPSDAge_Disable.IsEnabled = true;
                    Radio_MaxPSDAge_Enable.IsEnabled = true;
                    if (Radio_MaxPSDAge_Enable.IsChecked == true)
                    {
                        tbx_MaxPSDAge.IsEnabled = true;
                        tb_Days2.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
                    }
                    else
                    {
                        tbx_MaxPSDAge.IsEnabled = false;
                        tb_Days2.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(109, 109, 109));
                    }
                    tb_MinPSDAge.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
                    tb_MinPSDAge_Desc.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
                    tb_MaxPSDAge.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
                    tb_MaxPSDAge_Desc.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
                }
                else
                {
                    Radio_MinPSDAge_Disable.IsEnabled = false;
                    Radio_MinPSDAge_Enable.IsEnabled = false;
                    Radio_MaxPSDAge_Disable.IsEnabled = false;
                    Radio_MaxPSDAge_Enable.IsEnabled = false;
                    tbx_MinPSDAge.IsEnabled = false;
                    tbx_MaxPSDAge.IsEnabled = false;
                    tb_MinPSDAge.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(109, 109, 109));
                    tb_MinPSDAge_Desc.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(109, 109, 109));
                    tb_Days1.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(109, 109, 109));
                    tb_MaxPSDAge.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(109, 109, 109));
                    tb_MaxPSDAge_Desc.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(109, 109, 109));
                    tb_Days2.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(109, 109, 109));
                }
            }
            else
            {
                Radio_MinPSDAge_Disable.IsEnabled = false;
                Radio_MinPSDAge_Enable.IsEnabled = false;
                Radio_MaxPSDAge_Disable.IsEnabled = false;
                Radio_MaxPSDAge_Enable.IsEnabled = false;
                tbx_MinPSDAge.IsEnabled = false;
                tbx_MaxPSDAge.IsEnabled = false;
                tb_MinPSDAge.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(109, 109, 109));
                tb_MinPSDAge_Desc.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(109, 109, 109));
                tb_Days1.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(109, 109, 109));
                tb_MaxPSDAge.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(109, 109, 109));
                tb_MaxPSDAge_Desc.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(109, 109, 109));
                tb_Days2.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(109, 109, 109));
            }
        }

        /// <summary>
        /// Disables both age rows and grays their labels without looking at the parent boxes. The
        /// radio selections are kept for the next time the box is ticked.
        /// </summary>
        private void CheckBox_PasswordAge_Unchecked(object sender, System.Windows.RoutedEventArgs e)
        {
            Radio_MinPSDAge_Disable.IsEnabled = false;
            Radio_MinPSDAge_Enable.IsEnabled = false;
            Radio_MaxPSDAge_Disable.IsEnabled = false;
            Radio_MaxPSDAge_Enable.IsEnabled = false;
            tbx_MinPSDAge.IsEnabled = false;
            tbx_MaxPSDAge.IsEnabled = false;
            tb_MinPSDAge.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(109, 109, 109));
            tb_MinPSDAge_Desc.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(109, 109, 109));
            tb_Days1.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(109, 109, 109));
            tb_MaxPSDAge.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(109, 109, 109));
            tb_MaxPSDAge_Desc.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(109, 109, 109));
            tb_Days2.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(109, 109, 109));
        }

        /// <summary>
        /// The radios are gated on both the user account setting box and the Security control box.
        /// The text box and labels also need the Enable radio. Example: both parents ticked with
        /// Disable chosen gives live radios but a grayed box.
        /// </summary>
        private void CheckBox_PasswordLength_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (CheckBox_UserAccountSetting.IsChecked == true)
            {
                if (CheckBox_SecurityControl.IsChecked == true)
                {
                    Radio_PasswordLength_Disable.IsEnabled = true;
                    Radio_PasswordLength_Enable.IsEnabled = true;
                }
                else
                {
                    Radio_PasswordLength_Disable.IsEnabled = false;
                    Radio_PasswordLength_Enable.IsEnabled = false;
                }
            }
            else
            {
                Radio_PasswordLength_Disable.IsEnabled = false;
                Radio_PasswordLength_Enable.IsEnabled = false;
            }


            // The radio's IsChecked is read even if the radio was just disabled above. An earlier
            // Enable choice therefore unlocks the text box only when the same two parent checks
            // also pass.
            if (Radio_PasswordLength_Enable.IsChecked == true)
            {
                if (CheckBox_UserAccountSetting.IsChecked == true && CheckBox_SecurityControl.IsChecked == true)
                {
                    tbx_MinPSDLength.IsEnabled = true;
                    tb_PSDLength.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
                    tb_PSDLength_Desc.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
                }
                else
                {
                    tbx_MinPSDLength.IsEnabled = false;
                    tb_PSDLength.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(109, 109, 109));
                    tb_PSDLength_Desc.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(109, 109, 109));
                }
            }
            else
            {
                tbx_MinPSDLength.IsEnabled = false;
                tb_PSDLength.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(109, 109, 109));
                tb_PSDLength_Desc.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(109, 109, 109));
            }
        }

        /// <summary>
        /// Turns the password length row off and grays its labels, whatever the state of the parent
        /// boxes.
        /// </summary>
        private void CheckBox_PasswordLength_Unchecked(object sender, System.Windows.RoutedEventArgs e)
        {
            Radio_PasswordLength_Disable.IsEnabled = false;
            Radio_PasswordLength_Enable.IsEnabled = false;
            tbx_MinPSDLength.IsEnabled = false;
            tb_PSDLength.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(109, 109, 109));
            tb_PSDLength_Desc.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(109, 109, 109));
        }

        /// <summary>
        /// Enables both complexity radios and darkens the label without checking any parent box.
        /// </summary>
        private void CheckBox_PasswordComplexity_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            Radio_EnableComplexity.IsEnabled = true;
            Radio_DisableComplexity.IsEnabled = true;
            tb_PasswordComplexity.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
        }
    }
}
