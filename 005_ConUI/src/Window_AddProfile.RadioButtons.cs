/*
 * Keeps the add-profile window's password, lockout and BIOS controls consistent with the radio
 * buttons and check boxes that govern them. Each Disable radio handler resets its field to 0 or an
 * empty password, disables it and turns its labels gray. Each Enable handler raises the field's
 * Minimum to 1, turns a 0 into 1, and enables the field only when every check box above it is
 * checked; otherwise it stays disabled and gray. The supervisor password handlers also gate the
 * whole user password group, so a user password can only be edited while a supervisor password is
 * enabled. Smaller handlers pair device check boxes with their radios, place the policy-name box
 * beside its label, and test names for reserved characters.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Text.RegularExpressions;

namespace ConUI
{
    /// <summary>
    /// Interaction logic for Window_AddProfile.xaml
    /// </summary>
    public partial class Window_AddProfile : Window
    {
        #region Security Control of Profile

        #region User Password Age Control
        /// <summary>
        /// Enabling the minimum password age only makes the box editable when the security control,
        /// user account setting and password age check boxes are all checked; if any is unchecked,
        /// the bound and value still change but the box stays disabled and gray.
        /// </summary>
        private void Radio_MinPSDAge_Enable_Checked(object sender, RoutedEventArgs e)
        {
            // The minimum is raised before the text is checked, and a value of exactly "0" is
            // replaced with "1" so the shown value meets the new bound; any other text, such as
            // "5", is kept.
            tbx_MinPSDAge.Minimum = 1;

            if ("0" == tbx_MinPSDAge.Text)
            {
                tbx_MinPSDAge.Text = "1";
            }

            if (CheckBox_SecurityControl.IsChecked == true && CheckBox_UserAccountSetting.IsChecked == true
                && CheckBox_PasswordAge.IsChecked == true)
            {
                tbx_MinPSDAge.IsEnabled = true;
                tb_Days1.Foreground = new SolidColorBrush(Colors.Black);
            }
            else
            {
                tbx_MinPSDAge.IsEnabled = false;
                // This gray is the same disabled-label color used by every handler in this class,
                // and Colors.Black marks the enabled state.
                tb_Days1.Foreground = new SolidColorBrush(Color.FromRgb(0x6D, 0x6D, 0x6D));
            }
        }
        /// <summary>
        /// Disabling ignores the parent check boxes and always forces 0, so a later Enable finds
        /// "0" and turns it into 1.
        /// </summary>
        private void Radio_MaxPSDAge_Disable_Checked(object sender, RoutedEventArgs e)
        {
            tbx_MaxPSDAge.Minimum = 0;
            tbx_MaxPSDAge.Text = "0";
            tbx_MaxPSDAge.IsEnabled = false;
            tb_Days2.Foreground = new SolidColorBrush(Color.FromRgb(0x6D, 0x6D, 0x6D));
        }
        /// <summary>
        /// Mirrors the minimum age handler for the maximum age box and its days label, using the
        /// same three parent check boxes.
        /// </summary>
        private void Radio_MaxPSDAge_Enable_Checked(object sender, RoutedEventArgs e)
        {
            tbx_MaxPSDAge.Minimum = 1;

            if ("0" == tbx_MaxPSDAge.Text)
            {
                tbx_MaxPSDAge.Text = "1";
            }

            if (CheckBox_SecurityControl.IsChecked == true && CheckBox_UserAccountSetting.IsChecked == true
                && CheckBox_PasswordAge.IsChecked == true)
            {
                tbx_MaxPSDAge.IsEnabled = true;
                tb_Days2.Foreground = new SolidColorBrush(Colors.Black);
            }
            else
            {
                tbx_MaxPSDAge.IsEnabled = false;
                tb_Days2.Foreground = new SolidColorBrush(Color.FromRgb(0x6D, 0x6D, 0x6D));
            }
        }
        #endregion

        #region User Password Length Control
        /// <summary>
        /// Drops the lower bound back to 0 before writing "0", so the value stays within bounds,
        /// then disables the box and grays only tb_PSDLength; tb_PSDLength_Desc is left unchanged
        /// here.
        /// </summary>
        private void Radio_PasswordLength_Disable_Checked(object sender, RoutedEventArgs e)
        {
            tbx_MinPSDLength.Minimum = 0;
            tbx_MinPSDLength.Text = "0";
            tbx_MinPSDLength.IsEnabled = false;
            tb_PSDLength.Foreground = new SolidColorBrush(Color.FromRgb(0x6D, 0x6D, 0x6D));
        }
        /// <summary>
        /// Same pattern as the age handlers, gated on the password length check box instead of
        /// password age, and it colors both the length label and its description.
        /// </summary>
        private void Radio_PasswordLength_Enable_Checked(object sender, RoutedEventArgs e)
        {
            tbx_MinPSDLength.Minimum = 1;

            if ("0" == tbx_MinPSDLength.Text)
            {
                tbx_MinPSDLength.Text = "1";
            }

            if (CheckBox_SecurityControl.IsChecked == true && CheckBox_UserAccountSetting.IsChecked == true
                && CheckBox_PasswordLength.IsChecked == true)
            {
                tbx_MinPSDLength.IsEnabled = true;
                tb_PSDLength.Foreground = new SolidColorBrush(Colors.Black);
                tb_PSDLength_Desc.Foreground = new SolidColorBrush(Colors.Black);
            }
            else
            {
                tbx_MinPSDLength.IsEnabled = false;
                tb_PSDLength.Foreground = new SolidColorBrush(Color.FromRgb(0x6D, 0x6D, 0x6D));
                tb_PSDLength_Desc.Foreground = new SolidColorBrush(Color.FromRgb(0x6D, 0x6D, 0x6D));
            }
        }
        #endregion

        #region Account Loakout Control
        /// <summary>
        /// The lockout threshold and the lockout duration in minutes are switched together: both
        /// bounds drop to 0, both values become "0", both boxes are disabled and all six labels are
        /// grayed.
        /// </summary>
        private void Radio_AccountLockout_Disable_Checked(object sender, RoutedEventArgs e)
        {
            tbx_Lockout.Minimum = 0;
            tbx_Lockout.Text = "0";
            tbx_Lockout.IsEnabled = false;
            tb_Lockoutthreshold.Foreground = new SolidColorBrush(Color.FromRgb(0x6D, 0x6D, 0x6D));
            tb_LockoutTimes.Foreground = new SolidColorBrush(Color.FromRgb(0x6D, 0x6D, 0x6D));
            tb_LockoutTimes_Desc.Foreground = new SolidColorBrush(Color.FromRgb(0x6D, 0x6D, 0x6D));
            tbx_Minutes.Minimum = 0;
            tbx_Minutes.Text = "0";
            tbx_Minutes.IsEnabled = false;
            tb_LockoutDuration.Foreground = new SolidColorBrush(Color.FromRgb(0x6D, 0x6D, 0x6D));
            tb_Minutes.Foreground = new SolidColorBrush(Color.FromRgb(0x6D, 0x6D, 0x6D));
            tb_Minutes_Desc.Foreground = new SolidColorBrush(Color.FromRgb(0x6D, 0x6D, 0x6D));
        }
        /// <summary>
        /// Enables threshold and duration as one unit under the security control, user account
        /// setting and account lockout check boxes.
        /// </summary>
        private void Radio_AccountLockout_Enable_Checked(object sender, RoutedEventArgs e)
        {
            tbx_Lockout.Minimum = 1;

            // Only a "0" threshold is replaced, so a threshold such as "3" survives being switched
            // off and on again only if Disable was not run in between.
            if (tbx_Lockout.Text.Equals("0"))
            {
                tbx_Lockout.Text = "1";
            }

            tbx_Minutes.Minimum = 1;

            // Unlike the threshold, the duration is reset to "1" every time this runs after the
            // window is initialized, whatever its previous value; while the markup is still
            // loading, the text set there is left alone.
            if (IsInitialized == true)
            {
                tbx_Minutes.Text = "1";
            }

            if (CheckBox_SecurityControl.IsChecked == true && CheckBox_UserAccountSetting.IsChecked == true
                && CheckBox_AccountLockout.IsChecked == true)
            {
                tbx_Lockout.IsEnabled = true;
                tb_Lockoutthreshold.Foreground = new SolidColorBrush(Colors.Black);
                tb_LockoutTimes.Foreground = new SolidColorBrush(Colors.Black);
                tb_LockoutTimes_Desc.Foreground = new SolidColorBrush(Colors.Black);
                tbx_Minutes.IsEnabled = true;
                tb_LockoutDuration.Foreground = new SolidColorBrush(Colors.Black);
                tb_Minutes.Foreground = new SolidColorBrush(Colors.Black);
                tb_Minutes_Desc.Foreground = new SolidColorBrush(Colors.Black);
            }
            else
            {
                tbx_Lockout.IsEnabled = false;
                tb_Lockoutthreshold.Foreground = new SolidColorBrush(Color.FromRgb(0x6D, 0x6D, 0x6D));
                tb_LockoutTimes.Foreground = new SolidColorBrush(Color.FromRgb(0x6D, 0x6D, 0x6D));
                tb_LockoutTimes_Desc.Foreground = new SolidColorBrush(Color.FromRgb(0x6D, 0x6D, 0x6D));
                tbx_Minutes.IsEnabled = false;
                tb_LockoutDuration.Foreground = new SolidColorBrush(Color.FromRgb(0x6D, 0x6D, 0x6D));
                tb_Minutes.Foreground = new SolidColorBrush(Color.FromRgb(0x6D, 0x6D, 0x6D));
                tb_Minutes_Desc.Foreground = new SolidColorBrush(Color.FromRgb(0x6D, 0x6D, 0x6D));
            }
        }
        #endregion

        #region BIOS Password Control
        /// <summary>
        /// Turning the supervisor password off clears whatever was typed, and after initialization
        /// also locks the user password group, because a user password is offered only alongside a
        /// supervisor password.
        /// </summary>
        private void Radio_Supervisor_PSD_Disable_Checked(object sender, RoutedEventArgs e)
        {
            tbx_SupervisorPSD.Password = string.Empty;
            tbx_SupervisorPSD.IsEnabled = false;
            tb_SupervisorPSD_Limit.Foreground = new SolidColorBrush(Color.FromRgb(0x6D, 0x6D, 0x6D));

            // Skipped during initialization, when a Checked event raised from markup may fire
            // before the user password controls are set up.
            if (IsInitialized == true)
            {
                CheckBox_User_PSD.IsEnabled = false;
                // Unchecking here also withdraws an earlier user password choice, so re-enabling
                // the supervisor password leaves the user check box unchecked.
                CheckBox_User_PSD.IsChecked = false;
                Radio_User_PSD_Enable.IsEnabled = false;
                Radio_User_PSD_Disable.IsEnabled = false;
                tbx_UserPSD.IsEnabled = false;
                tb_User_Limit.Foreground = new SolidColorBrush(Color.FromRgb(0x6D, 0x6D, 0x6D));
            }
        }
        /// <summary>
        /// The supervisor password box itself depends on the supervisor and BIOS setting check
        /// boxes; the user password group is then rebuilt from the current state of all related
        /// controls.
        /// </summary>
        private void Radio_Supervisor_PSD_Enable_Checked(object sender, RoutedEventArgs e)
        {
            if (CheckBox_Supervisor_PSD.IsChecked == true && CheckBox_BIOSSetting.IsChecked == true)
            {
                tbx_SupervisorPSD.IsEnabled = true;
                tb_SupervisorPSD_Limit.Foreground = new SolidColorBrush(Colors.Black);
            }
            else
            {
                tbx_SupervisorPSD.IsEnabled = false;
                tb_SupervisorPSD_Limit.Foreground = new SolidColorBrush(Color.FromRgb(0x6D, 0x6D, 0x6D));
            }

            if (IsInitialized == true)
            {
                // The user password check box is offered only when the BIOS setting, the
                // supervisor check box and this Enable radio are all checked; otherwise the else
                // branch locks and unchecks the whole user group.
                if (CheckBox_BIOSSetting.IsChecked == true && CheckBox_Supervisor_PSD.IsChecked == true
                    && Radio_Supervisor_PSD_Enable.IsChecked == true)
                {
                    CheckBox_User_PSD.IsEnabled = true;

                    // The user radios become usable only if the user check box is already checked;
                    // the password box then follows whichever user radio is selected.
                    if (CheckBox_BIOSSetting.IsChecked == true && CheckBox_User_PSD.IsChecked == true)
                    {
                        Radio_User_PSD_Disable.IsEnabled = true;
                        Radio_User_PSD_Enable.IsEnabled = true;

                        if (Radio_User_PSD_Enable.IsChecked == true)
                        {
                            tbx_UserPSD.IsEnabled = true;
                            tb_User_Limit.Foreground = new SolidColorBrush(Colors.Black);
                        }
                        else
                        {
                            tbx_UserPSD.IsEnabled = false;
                            tb_User_Limit.Foreground = new SolidColorBrush(Color.FromRgb(0x6D, 0x6D, 0x6D));
                        }
                    }
                    else
                    {
                        Radio_User_PSD_Disable.IsEnabled = false;
                        Radio_User_PSD_Enable.IsEnabled = false;
                        tbx_UserPSD.IsEnabled = false;
                        tb_User_Limit.Foreground = new SolidColorBrush(Color.FromRgb(0x6D, 0x6D, 0x6D));
                    }
                }
                else
                {
                    CheckBox_User_PSD.IsEnabled = false;
                    CheckBox_User_PSD.IsChecked = false;
                    Radio_User_PSD_Enable.IsEnabled = false;
                    Radio_User_PSD_Disable.IsEnabled = false;
                    tbx_UserPSD.IsEnabled = false;
                    tb_User_Limit.Foreground = new SolidColorBrush(Color.FromRgb(0x6D, 0x6D, 0x6D));
                }
            }
        }
        /// <summary>
        /// Clears the typed user password so a disabled password is never kept in the control.
        /// </summary>
        private void Radio_User_PSD_Disable_Checked(object sender, RoutedEventArgs e)
        {
            tbx_UserPSD.Password = string.Empty;
            tbx_UserPSD.IsEnabled = false;
            tb_User_Limit.Foreground = new SolidColorBrush(Color.FromRgb(0x6D, 0x6D, 0x6D));
        }
        /// <summary>
        /// The user password box becomes editable only when both the user password and BIOS setting
        /// check boxes are checked; the supervisor state is not consulted here.
        /// </summary>
        private void Radio_User_PSD_Enable_Checked(object sender, RoutedEventArgs e)
        {
            if (CheckBox_User_PSD.IsChecked == true && CheckBox_BIOSSetting.IsChecked == true)
            {
                tbx_UserPSD.IsEnabled = true;
                tb_User_Limit.Foreground = new SolidColorBrush(Colors.Black);
            }
            else
            {
                tbx_UserPSD.IsEnabled = false;
                tb_User_Limit.Foreground = new SolidColorBrush(Color.FromRgb(0x6D, 0x6D, 0x6D));
            }
        }
        #endregion

        /// <summary>
        /// Repositions the policy-name box whenever the label's size changes, so longer label text
        /// never overlaps it.
        /// </summary>
        private void tb_PolicyName_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The left margin is the label's left margin plus its rendered width plus a 10-unit
            // gap; for example, a label at margin 20 with width 80 puts the box at 110, with fixed
            // top 14.5, right 50 and bottom 10.
            tbx_PolicyName.Margin = new Thickness(tb_PolicyName.Margin.Left + tb_PolicyName.RenderSize.Width + 10,
                14.5, 50,
                10);
        }

        #region BIOS Setting Control
        /// <summary>
        /// Each device check box below only enables or disables its pair of radios and does not
        /// change which radio is selected.
        /// </summary>
        private void CheckBox_eSATA_Checked(object sender, RoutedEventArgs e)
        {
            Radio_EnableeSATA.IsEnabled = true;
            Radio_DisableeSATA.IsEnabled = true;
        }

        private void CheckBox_eSATA_Unchecked(object sender, RoutedEventArgs e)
        {
            Radio_EnableeSATA.IsEnabled = false;
            Radio_DisableeSATA.IsEnabled = false;
        }

        private void CheckBox_eSATALock_Checked(object sender, RoutedEventArgs e)
        {
            Radio_EnableLockeSATA.IsEnabled = true;
            Radio_DisableLockeSATA.IsEnabled = true;
        }

        private void CheckBox_eSATALock_Unchecked(object sender, RoutedEventArgs e)
        {
            Radio_EnableLockeSATA.IsEnabled = false;
            Radio_DisableLockeSATA.IsEnabled = false;
        }
        #endregion

        /// <summary>
        /// Returns true if the string contains at least one of the characters backslash, slash,
        /// colon, asterisk, question mark, less-than, greater-than, pipe or double quote; for
        /// example, "a:b" gives true and "ab" gives false.
        /// </summary>
        private bool ContainInvalidFileTaskName(string str)
        {
            // Inside the verbatim string the backslash, asterisk and question mark are escaped for
            // the regex, and the doubled quote yields one literal quote.
            string reg = @"\\/:\*\?<>|""";
            string pattern = string.Format(@"[{0}]+", reg);
            // Regex.Match throws ArgumentNullException on a null input, so callers must pass a
            // non-null string; an empty string returns false.
            bool rtb = Regex.Match(str, pattern).Success;

            return rtb;
        }

        #region Audio Setting Control
        /// <summary>
        /// Audio, serial and parallel follow the same rule as eSATA: checking enables both radios,
        /// unchecking disables both.
        /// </summary>
        private void CheckBox_Audio_Checked(object sender, RoutedEventArgs e)
        {
            Radio_EnableAudio.IsEnabled = true;
            Radio_DisableAudio.IsEnabled = true;
        }

        private void CheckBox_Audio_Unchecked(object sender, RoutedEventArgs e)
        {
            Radio_EnableAudio.IsEnabled = false;
            Radio_DisableAudio.IsEnabled = false;
        }
        #endregion

        #region Serial Setting Control
        private void CheckBox_Serial_Checked(object sender, RoutedEventArgs e)
        {
            Radio_EnableSerial.IsEnabled = true;
            Radio_DisableSerial.IsEnabled = true;
        }

        private void CheckBox_Serial_Unchecked(object sender, RoutedEventArgs e)
        {
            Radio_EnableSerial.IsEnabled = false;
            Radio_DisableSerial.IsEnabled = false;
        }
        #endregion

        #region Parallel Setting Control
        private void CheckBox_Parallel_Checked(object sender, RoutedEventArgs e)
        {
            Radio_EnableParallel.IsEnabled = true;
            Radio_DisableParallel.IsEnabled = true;
        }

        private void CheckBox_Parallel_Unchecked(object sender, RoutedEventArgs e)
        {
            Radio_EnableParallel.IsEnabled = false;
            Radio_DisableParallel.IsEnabled = false;
        }
        #endregion

        #endregion

        /// <summary>
        /// Has an empty body, so any text change routed to it has no effect.
        /// </summary>
        private void MyTextChanged(object sender, TextChangedEventArgs e)
        {
        }
    }
}
