/*
 * Code-behind for the profile editor window. It lets the user reorder a boot-device list and store
 * power timeouts chosen in combo boxes, and it drives the IE security-zone panel, where iEIndex
 * (1–4) selects a zone and ieSecLavel holds one level per zone. Zone clicks and slider moves write
 * to that shared state, then ChangeIESetting redraws the slider and description text from it. The
 * remaining checkbox handlers grey out or re-enable dependent controls. A Checked handler
 * re-derives each control's state from its nested checkboxes and radio buttons, and the matching
 * Unchecked handler switches the whole group off.
 */
using CommLib;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Media;
namespace ConUI
{
    /// <summary>
    /// Window_AddProfile.xaml 的互動邏輯
    /// </summary>
    public partial class Window_AddProfile : Window
    {
        /// <summary>
        /// Moves the selected boot device one place down. With nothing selected, the first item is
        /// selected and nothing moves. The last item cannot move down.
        /// </summary>
        private void btn_Down_Click(object sender, RoutedEventArgs e)
        {
            if (listBox_BootSeq.SelectedIndex == -1)
            {
                listBox_BootSeq.SelectedIndex = 0;
                return;
            }
            // Stops at the bottom so the insert below never goes past the end of the list.
            if (listBox_BootSeq.SelectedIndex == (listBox_BootSeq.Items.Count - 1)) return;
            BootSeqDev o = ((BootSeqDev)(listBox_BootSeq.SelectedItem));
            int index = listBox_BootSeq.SelectedIndex;
            // Trace for A,B,C with A selected at 0: removing A leaves B,C, and index 0 now points
            // at B.
            listBox_BootSeq.Items.Remove(o);
            listBox_BootSeq.SelectedIndex = index;
            // A is inserted at index+1, giving B,A,C. B stays at the selected index because the
            // insert lands after it, so the increment moves the selection onto A at 1.
            listBox_BootSeq.Items.Insert(listBox_BootSeq.SelectedIndex + 1, o);
            listBox_BootSeq.SelectedIndex += 1;
        }

        /// <summary>
        /// Moves the selected boot device one place up. With nothing selected, the first item is
        /// selected and nothing moves. The first item cannot move up.
        /// </summary>
        private void btn_UP_Click(object sender, RoutedEventArgs e)
        {
            if (listBox_BootSeq.SelectedIndex == -1)
            {
                listBox_BootSeq.SelectedIndex = 0;
                return;
            }
            if (listBox_BootSeq.SelectedIndex == 0) return;
            BootSeqDev o = ((BootSeqDev)(listBox_BootSeq.SelectedItem));
            int index = listBox_BootSeq.SelectedIndex;
            // Trace for A,B,C with C selected at 2: removing C leaves A,B, and the selection is
            // moved to index 1, which is B.
            listBox_BootSeq.Items.Remove(o);
            listBox_BootSeq.SelectedIndex = index - 1;
            // C is inserted at the selected index, giving A,C,B. Unlike the down case, the insert
            // lands before the previously selected item, and the decrement then steps the
            // selection back by one from where the insert left it.
            listBox_BootSeq.Items.Insert(listBox_BootSeq.SelectedIndex, o);
            listBox_BootSeq.SelectedIndex -= 1;
        }

        /// <summary>
        /// The null check skips the event raised when the selection is cleared, so GetPowerSetting
        /// only runs while an item is chosen. Its result goes into the battery dim-display field of
        /// BalanceSetting. The five handlers below follow the same pattern, each for its own
        /// BalanceSetting field.
        /// </summary>
        private void Combo_DimDisplay_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (Combo_DimDisplay.SelectedItem == null) return;
            // The combo field is passed by ref, so GetPowerSetting receives the window's field
            // itself rather than a copy of the reference.
            BalanceSetting.DimDisplay_Battery = GetPowerSetting(ref Combo_DimDisplay);
        }

        private void Combo_TurnOffDisplay_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (Combo_TurnOffDisplay.SelectedItem == null) return;
            BalanceSetting.TurnOffDisplay_Battery = GetPowerSetting(ref Combo_TurnOffDisplay);
        }

        private void Combo_ToS3_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (Combo_ToS3.SelectedItem == null) return;
            BalanceSetting.S3_Battery = GetPowerSetting(ref Combo_ToS3);
        }

        private void Combo_DimDisplay_Plug_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (Combo_DimDisplay_Plug.SelectedItem == null) return;
            BalanceSetting.DimDisplay_PlugIn = GetPowerSetting(ref Combo_DimDisplay_Plug);
        }

        private void Combo_TurnOffDisplay_Plug_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (Combo_TurnOffDisplay_Plug.SelectedItem == null) return;
            BalanceSetting.TurnOffDisplay_Plug = GetPowerSetting(ref Combo_TurnOffDisplay_Plug);
        }

        private void Combo_ToS3_Plug_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (Combo_ToS3_Plug.SelectedItem == null) return;
            BalanceSetting.S3_PlugIn = GetPowerSetting(ref Combo_ToS3_Plug);
        }

        /// <summary>
        /// Clicking a zone tile shows that zone's focus marker and hides the other three, then
        /// records the zone number in iEIndex. ChangeIESetting then redraws the slider and texts
        /// for that zone. Internet is 1, Intranet 2, Trusted Sites 3 and Restricted Sites 4,
        /// matching the branches in ChangeIESetting.
        /// </summary>
        private void GD_Internet_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Internet_Focus.Visibility = Visibility.Visible;
            Intranet_Focus.Visibility = Visibility.Hidden;
            TrustedSite_Focus.Visibility = Visibility.Hidden;
            RestrictedSite_Focus.Visibility = Visibility.Hidden;
            iEIndex = 1;
            ChangeIESetting();
        }

        private void GD_TrustedSite_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Internet_Focus.Visibility = Visibility.Hidden;
            Intranet_Focus.Visibility = Visibility.Hidden;
            TrustedSite_Focus.Visibility = Visibility.Visible;
            RestrictedSite_Focus.Visibility = Visibility.Hidden;
            // Trusted Sites uses 3 even though its handler sits before Intranet's. The number, not
            // the order of these handlers, picks the ieSecLavel slot (iEIndex minus one).
            iEIndex = 3;
            ChangeIESetting();
        }

        private void GD_Intranet_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Internet_Focus.Visibility = Visibility.Hidden;
            Intranet_Focus.Visibility = Visibility.Visible;
            TrustedSite_Focus.Visibility = Visibility.Hidden;
            RestrictedSite_Focus.Visibility = Visibility.Hidden;
            iEIndex = 2;
            ChangeIESetting();
        }

        private void GD_RestrictedSite_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Internet_Focus.Visibility = Visibility.Hidden;
            Intranet_Focus.Visibility = Visibility.Hidden;
            TrustedSite_Focus.Visibility = Visibility.Hidden;
            RestrictedSite_Focus.Visibility = Visibility.Visible;
            iEIndex = 4;
            ChangeIESetting();
        }         
                                             
    	/// <summary>
    	/// Turns the slider position into a security level for the current zone and stores it in
    	/// that zone's ieSecLavel slot, then redraws. An empty ieSecLavel means the levels are not
    	/// loaded yet, so nothing is written. The code indexes slots 0–3 directly, so once loaded
    	/// the list must have at least four entries.
    	/// </summary>
    	private void Slider_Security_ValueChanged(object sender, RoutedEventArgs e)
        {
            if (ieSecLavel.Count == 0)
                return;
                                                         
            // Starting value for positions that no case below matches. For example, an Internet
            // slider value of 3 leaves ENUM_LOW.
            IESecLevel _level = IESecLevel.ENUM_LOW;   
            switch (iEIndex)
            {
                case 1:
                    // The cast truncates, so 1.8 counts as position 1. The Internet zone has only
                    // three positions, starting at MEDIUM: 0 is MEDIUM, 1 is MEDIUM_HIGH and 2 is
                    // HIGH. ChangeIESetting caps the slider at 2 for this zone.
                    switch ((int)Slider_Security.Value)
                    {
                        case 0:
                            _level = IESecLevel.ENUM_MEDIUM;  
                            break;
                        case 1:
                            _level = IESecLevel.ENUM_MEDIUM_HIGH;  
                            break;
                        case 2:
                            _level = IESecLevel.ENUM_HIGH;  
                            break;
                    }            
                    ieSecLavel[0] = _level;
                    break;
                case 2:
                    // The Intranet, Trusted and Restricted zones use five positions, from 0 = LOW
                    // up to 4 = HIGH, with the slider maximum set to 4.
                    switch ((int)Slider_Security.Value)
                    {
                        case 0:
                            _level = IESecLevel.ENUM_LOW;
                            break;
                        case 1:
                            _level = IESecLevel.ENUM_MEDIUM_LOW;
                            break;
                        case 2:
                            _level = IESecLevel.ENUM_MEDIUM;
                            break;
                        case 3:
                            _level = IESecLevel.ENUM_MEDIUM_HIGH;
                            break;
                        case 4:
                            _level = IESecLevel.ENUM_HIGH;
                            break;
                    } 
                    ieSecLavel[1] = _level;
                    break;
                case 3:
                    switch ((int)Slider_Security.Value)
                    {
                        case 0:
                            _level = IESecLevel.ENUM_LOW;
                            break;
                        case 1:
                            _level = IESecLevel.ENUM_MEDIUM_LOW;
                            break;
                        case 2:
                            _level = IESecLevel.ENUM_MEDIUM;
                            break;
                        case 3:
                            _level = IESecLevel.ENUM_MEDIUM_HIGH;
                            break;
                        case 4:
                            _level = IESecLevel.ENUM_HIGH;
                            break;
                    }
                    ieSecLavel[2] = _level;
                    break;
                case 4:
                    // For Restricted Sites the slider is disabled and pinned at 4 by
                    // ChangeIESetting, so in practice this branch stores HIGH.
                    switch ((int)Slider_Security.Value)
                    {
                        case 0:
                            _level = IESecLevel.ENUM_LOW;
                            break;
                        case 1:
                            _level = IESecLevel.ENUM_MEDIUM_LOW;
                            break;
                        case 2:
                            _level = IESecLevel.ENUM_MEDIUM;
                            break;
                        case 3:
                            _level = IESecLevel.ENUM_MEDIUM_HIGH;
                            break;
                        case 4:
                            _level = IESecLevel.ENUM_HIGH;
                            break;
                    }
                    ieSecLavel[3] = _level;
                    break;
            }
            
            // Redrawing writes Slider_Security.Value back. That can raise this handler again for
            // the same zone, but the value maps to the level just stored, so the second pass
            // changes nothing.
            ChangeIESetting();
        }

        /// <summary>
        /// Returns true when every character of password falls in the allowed set, and false at the
        /// first character that does not. The allowed set is digits, letters A–Z in either case,
        /// and the symbols . ; , = / - \ [ ]. An empty string has no characters to reject, so it
        /// returns true. A null password fails at GetEnumerator with a NullReferenceException.
        /// </summary>
        private Boolean IsInvalidPasswordString(string password)
        {
            IEnumerator etor = password.GetEnumerator();
            // The class matches a single character, and each character is tested on its own below.
            // "Pass-1" therefore returns true, while "Pass 1" returns false at the space.
            Regex expression_good = new Regex(@"[0-9A-Z\.;,=/\-\\\[\]]", RegexOptions.IgnoreCase);
            
            while(etor.MoveNext())
            {
                Match mat = expression_good.Match(etor.Current.ToString());
                if (!mat.Success)
                {
                    return false;
                }               
            }

            return true;
        }

        /// <summary>
        /// Redraws the security panel from iEIndex and that zone's stored level. It sets the zone
        /// label, the three description lines, the slider position and its maximum. It is called
        /// after every zone click, slider move and re-check, so the panel always reflects the
        /// stored levels. A level with no case for that zone (for example LOW in the Internet slot)
        /// leaves the slider and texts as the previous zone left them.
        /// </summary>
        private void ChangeIESetting()
        {

            if (ieSecLavel.Count == 0)
                return;

            if (iEIndex == 1)   //Internet
            {  
                Slider_Security.IsEnabled = true;
                tb_Security_L1.Text = MUI_Internet + ": ";
                // The focus marker is only shown while security settings are enabled.
                // IsChecked.Value throws if the checkbox is in the indeterminate state. Other
                // zones' markers are not hidden here; the zone click handlers and the Unchecked
                // handler take care of that.
                if (CheckBox_SecuritySetting.IsChecked.Value == true)
                {
                    Internet_Focus.Visibility = Visibility.Visible;
                }

                switch (ieSecLavel[0])
                {
                    case IESecLevel.ENUM_MEDIUM:
                        // Value is set while Maximum may still be 4 from another zone, and Maximum
                        // drops to 2 only after the switch. The values written here never exceed
                        // 2, so the later cap does not clamp them.
                        Slider_Security.Value = 0;
                        tb_Security_L1Content.Text = MUI_Internet_M1;
                        tb_Security_L2.Text = MUI_Internet_M2;
                        tb_Security_L3.Text = MUI_Internet_M3;
                        break;
                    case IESecLevel.ENUM_MEDIUM_HIGH:
                        Slider_Security.Value = 1;
                        tb_Security_L1Content.Text = MUI_Internet_MH1;
                        tb_Security_L2.Text = MUI_Internet_MH2;
                        tb_Security_L3.Text = MUI_Internet_MH3;
                        break;
                    case IESecLevel.ENUM_HIGH:
                        Slider_Security.Value = 2;
                        tb_Security_L1Content.Text = MUI_Internet_H1;
                        tb_Security_L2.Text = MUI_Internet_H2;
                        tb_Security_L3.Text = MUI_Internet_H3;
                        break;
                }
                Slider_Security.Maximum = 2;
            }
            else if (iEIndex == 2)  //Intranet
            {
                // Maximum is raised before Value is set, so position 4 (HIGH) is not clamped down
                // by a smaller maximum left over from the Internet zone.
                Slider_Security.Maximum = 4;
                Slider_Security.IsEnabled = true;
                tb_Security_L1.Text = MUI_Intranet + ": ";
                if (CheckBox_SecuritySetting.IsChecked.Value == true)
                {
                    Intranet_Focus.Visibility = Visibility.Visible;
                }

                switch (ieSecLavel[1])
                {
                    case IESecLevel.ENUM_LOW:
                        Slider_Security.Value = 0;
                        tb_Security_L1Content.Text = MUI_Intranet_L1;
                        tb_Security_L2.Text = MUI_Intranet_L2;
                        tb_Security_L3.Text = MUI_Intranet_L3;
                        break;
                    case IESecLevel.ENUM_MEDIUM_LOW:
                        Slider_Security.Value = 1;
                        tb_Security_L1Content.Text = MUI_Intranet_ML1;
                        tb_Security_L2.Text = MUI_Intranet_ML2;
                        tb_Security_L3.Text = MUI_Intranet_ML3;
                        break;
                    case IESecLevel.ENUM_MEDIUM:
                        Slider_Security.Value = 2;
                        tb_Security_L1Content.Text = MUI_Intranet_M1;
                        tb_Security_L2.Text = MUI_Intranet_M2;
                        tb_Security_L3.Text = MUI_Intranet_M3;
                        break;
                    case IESecLevel.ENUM_MEDIUM_HIGH:
                        Slider_Security.Value = 3;
                        tb_Security_L1Content.Text = MUI_Intranet_MH1;
                        tb_Security_L2.Text = MUI_Intranet_MH2;
                        tb_Security_L3.Text = MUI_Intranet_MH3;
                        break;
                    case IESecLevel.ENUM_HIGH:
                        Slider_Security.Value = 4;
                        tb_Security_L1Content.Text = MUI_Intranet_H1;
                        tb_Security_L2.Text = MUI_Intranet_H2;
                        tb_Security_L3.Text = MUI_Intranet_H3;
                        break;
                }
            }
            else if (iEIndex == 3)   //Trusted Site
            {
                Slider_Security.Maximum = 4;
                Slider_Security.IsEnabled = true;
                tb_Security_L1.Text = MUI_TrustedSite + ": ";
                if (CheckBox_SecuritySetting.IsChecked.Value == true)
                {
                    TrustedSite_Focus.Visibility = Visibility.Visible;
                }

                switch (ieSecLavel[2])
                {
                    case IESecLevel.ENUM_LOW:
                        Slider_Security.Value = 0;
                        tb_Security_L1Content.Text = MUI_TrustedSite_L1;
                        tb_Security_L2.Text = MUI_TrustedSite_L2;
                        tb_Security_L3.Text = MUI_TrustedSite_L3;
                        break;
                    case IESecLevel.ENUM_MEDIUM_LOW:
                        Slider_Security.Value = 1;
                        tb_Security_L1Content.Text = MUI_TrustedSite_ML1;
                        tb_Security_L2.Text = MUI_TrustedSite_ML2;
                        tb_Security_L3.Text = MUI_TrustedSite_ML3;
                        break;
                    case IESecLevel.ENUM_MEDIUM:
                        Slider_Security.Value = 2;
                        tb_Security_L1Content.Text = MUI_TrustedSite_M1;
                        tb_Security_L2.Text = MUI_TrustedSite_M2;
                        tb_Security_L3.Text = MUI_TrustedSite_M3;
                        break;
                    case IESecLevel.ENUM_MEDIUM_HIGH:
                        Slider_Security.Value = 3;
                        tb_Security_L1Content.Text = MUI_TrustedSite_MH1;
                        tb_Security_L2.Text = MUI_TrustedSite_MH2;
                        tb_Security_L3.Text = MUI_TrustedSite_MH3;
                        break;
                    case IESecLevel.ENUM_HIGH:
                        Slider_Security.Value = 4;
                        tb_Security_L1Content.Text = MUI_TrustedSite_H1;
                        tb_Security_L2.Text = MUI_TrustedSite_H2;
                        tb_Security_L3.Text = MUI_TrustedSite_H3;
                        break;
                }
            }
            else if (iEIndex == 4)   //Restricted Site
            {
                // Restricted Sites is fixed: the slider is disabled and pinned to its top
                // position, and the stored level is overwritten with HIGH on every redraw,
                // whatever value the slot held before.
                Slider_Security.Maximum = 4;
                Slider_Security.IsEnabled = false;
                Slider_Security.Value = 4;
                tb_Security_L1.Text = MUI_RestrictedSite + ": ";
                if (CheckBox_SecuritySetting.IsChecked.Value == true)
                {          
                    RestrictedSite_Focus.Visibility = Visibility.Visible;        
                }

                ieSecLavel[3] = IESecLevel.ENUM_HIGH;
                tb_Security_L1Content.Text = MUI_RestrictedSite_H1;
                tb_Security_L2.Text = MUI_RestrictedSite_H2;
                tb_Security_L3.Text = MUI_RestrictedSite_H3;
            }
        }

        /// <summary>
        /// Re-enables the security section: zone tiles, slider and black text, and hides the
        /// SEC_Disable overlay. ChangeIESetting runs last, so it can restore the current zone's
        /// focus marker and disable the slider again when Restricted Sites is selected.
        /// </summary>
        private void CheckBox_SecuritySetting_Checked(object sender, RoutedEventArgs e)
        {
            tb_IESecuritySetting.Foreground = new SolidColorBrush(Colors.Black);
            GD_Internet.IsEnabled = true;
            GD_Intranet.IsEnabled = true;
            GD_TrustedSite.IsEnabled = true;
            GD_RestrictedSite.IsEnabled = true;
            Slider_Security.IsEnabled = true;
            tb_Security_L1.Foreground = new SolidColorBrush(Colors.Black);
            tb_Security_L1Content.Foreground = new SolidColorBrush(Colors.Black);
            tb_Security_L2.Foreground = new SolidColorBrush(Colors.Black);
            tb_Security_L3.Foreground = new SolidColorBrush(Colors.Black); 
            SEC_Disable.Visibility = Visibility.Hidden;
            ChangeIESetting();
        }
        
        /// <summary>
        /// Greys out the security section with RGB 109,109,109 and hides every focus marker and
        /// input. iEIndex and ieSecLavel are left as they are, so checking the box again restores
        /// the same zone and levels.
        /// </summary>
        private void CheckBox_SecuritySetting_Unchecked(object sender, RoutedEventArgs e)
        {
            tb_IESecuritySetting.Foreground = new SolidColorBrush(Color.FromRgb(109, 109, 109));    
            GD_Internet.IsEnabled = false;
            GD_Intranet.IsEnabled = false;
            GD_TrustedSite.IsEnabled = false;
            GD_RestrictedSite.IsEnabled = false;
            Internet_Focus.Visibility = Visibility.Hidden;
            Intranet_Focus.Visibility = Visibility.Hidden;
            TrustedSite_Focus.Visibility = Visibility.Hidden;
            RestrictedSite_Focus.Visibility = Visibility.Hidden;
            SEC_Disable.Visibility = Visibility.Visible;
            Slider_Security.IsEnabled = false;
            tb_Security_L1.Foreground = new SolidColorBrush(Color.FromRgb(109, 109, 109));
            tb_Security_L1Content.Foreground = new SolidColorBrush(Color.FromRgb(109, 109, 109));
            tb_Security_L2.Foreground = new SolidColorBrush(Color.FromRgb(109, 109, 109));
            tb_Security_L3.Foreground = new SolidColorBrush(Color.FromRgb(109, 109, 109)); 
        }

        /// <summary>
        /// Re-enables the user-account group. Password age and password length controls are only
        /// touched when both their own checkbox and CheckBox_SecurityControl are checked; otherwise
        /// they keep the disabled state the Unchecked handler gave them. Within each group, a text
        /// box is enabled only when its Enable radio button is checked.
        /// </summary>
        private void CheckBox_UserAccountSetting_Checked(object sender, RoutedEventArgs e)
        {
            GD_UserAccount.IsEnabled = true;
            tb_UserAccountSetting.Foreground = new SolidColorBrush(Colors.Black);
            if (CheckBox_PasswordAge.IsChecked.Value == true)
            {
                if (CheckBox_SecurityControl.IsChecked.Value == true)
                {
                    Radio_MinPSDAge_Disable.IsEnabled = true;
                    Radio_MinPSDAge_Enable.IsEnabled = true;
                    Radio_MaxPSDAge_Disable.IsEnabled = true;
                    Radio_MaxPSDAge_Enable.IsEnabled = true;

                    // Minimum and maximum age are handled separately, so one day box can be active
                    // while the other stays grey.
                    if (Radio_MinPSDAge_Enable.IsChecked.Value == true)
                    {
                        tbx_MinPSDAge.IsEnabled = true;
                        tb_Days1.Foreground = new SolidColorBrush(Colors.Black);
                    }
                    else
                    {
                        tbx_MinPSDAge.IsEnabled = false;
                        tb_Days1.Foreground = new SolidColorBrush(Color.FromRgb(109, 109, 109));
                    }

                    if (Radio_MaxPSDAge_Enable.IsChecked.Value == true)
                    {
                        tbx_MaxPSDAge.IsEnabled = true;
                        tb_Days2.Foreground = new SolidColorBrush(Colors.Black);
                    }
                    else
                    {
                        tbx_MaxPSDAge.IsEnabled = false;
                        tb_Days2.Foreground = new SolidColorBrush(Color.FromRgb(109, 109, 109));
                    }
                    // The age labels turn black whenever the age radios are enabled, whichever
                    // radio is selected. Only the "days" labels follow the radio choice.
                    tb_MinPSDAge.Foreground = new SolidColorBrush(Colors.Black);
                    tb_MinPSDAge_Desc.Foreground = new SolidColorBrush(Colors.Black);
                    tb_MaxPSDAge.Foreground = new SolidColorBrush(Colors.Black);
                    tb_MaxPSDAge_Desc.Foreground = new SolidColorBrush(Colors.Black);
                }
            }

            if (CheckBox_PasswordLength.IsChecked.Value == true)
            {
                if (CheckBox_SecurityControl.IsChecked.Value == true)
                {
                    Radio_PasswordLength_Disable.IsEnabled = true;
                    Radio_PasswordLength_Enable.IsEnabled = true;

                    if (Radio_PasswordLength_Enable.IsChecked.Value == true)
                    {
                        tbx_MinPSDLength.IsEnabled = true;
                        tb_PSDLength.Foreground = new SolidColorBrush(Colors.Black);
                        tb_PSDLength_Desc.Foreground = new SolidColorBrush(Colors.Black);
                    }
                    else
                    {
                        tbx_MinPSDLength.IsEnabled = false;
                        tb_PSDLength.Foreground = new SolidColorBrush(Color.FromRgb(109, 109, 109));
                        tb_PSDLength_Desc.Foreground = new SolidColorBrush(Color.FromRgb(109, 109, 109));
                    }
                }
            }

            // Unlike the two groups above, lockout handles both outcomes. Its radios are enabled
            // only when both checkboxes are checked and are disabled explicitly in every other
            // case.
            if (CheckBox_AccountLockout.IsChecked.Value == true
                && CheckBox_SecurityControl.IsChecked.Value == true)
            {
                Radio_AccountLockout_Disable.IsEnabled = true;
                Radio_AccountLockout_Enable.IsEnabled = true;
            }
            else
            {
                Radio_AccountLockout_Disable.IsEnabled = false;
                Radio_AccountLockout_Enable.IsEnabled = false;
            }

            // The threshold and duration boxes need all three conditions: the lockout checkbox,
            // the Enable radio and security control. For example, with
            // Radio_AccountLockout_Disable selected, both boxes stay disabled and their labels
            // grey even though the radios themselves are enabled.
            if (CheckBox_AccountLockout.IsChecked.Value == true
                && Radio_AccountLockout_Enable.IsChecked.Value == true 
                && CheckBox_SecurityControl.IsChecked.Value == true)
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
                tbx_Minutes.IsEnabled = false;
                tb_Lockoutthreshold.Foreground = new SolidColorBrush(Color.FromRgb(109, 109, 109));
                tb_LockoutTimes.Foreground = new SolidColorBrush(Color.FromRgb(109, 109, 109));
                tb_LockoutTimes_Desc.Foreground = new SolidColorBrush(Color.FromRgb(109, 109, 109));
                tb_LockoutDuration.Foreground = new SolidColorBrush(Color.FromRgb(109, 109, 109));
                tb_Minutes.Foreground = new SolidColorBrush(Color.FromRgb(109, 109, 109));
                tb_Minutes_Desc.Foreground = new SolidColorBrush(Color.FromRgb(109, 109, 109));
            }
        }

        /// <summary>
        /// Disables and greys every control in the user-account group without checking any radio or
        /// sub-checkbox. The Checked handler re-derives each control's state when the group comes
        /// back.
        /// </summary>
        private void CheckBox_UserAccountSetting_Unchecked(object sender, RoutedEventArgs e)
        {
            GD_UserAccount.IsEnabled = false;         
            tb_UserAccountSetting.Foreground = new SolidColorBrush(Color.FromRgb(109, 109, 109));
            Radio_MinPSDAge_Disable.IsEnabled = false;
            Radio_MinPSDAge_Enable.IsEnabled = false;
            tbx_MinPSDAge.IsEnabled = false;
            tb_MinPSDAge.Foreground = new SolidColorBrush(Color.FromRgb(109, 109, 109));
            tb_MinPSDAge_Desc.Foreground = new SolidColorBrush(Color.FromRgb(109, 109, 109));
            tb_Days1.Foreground = new SolidColorBrush(Color.FromRgb(109, 109, 109));
            Radio_MaxPSDAge_Disable.IsEnabled = false;
            Radio_MaxPSDAge_Enable.IsEnabled = false;
            tbx_MaxPSDAge.IsEnabled = false;
            tb_MaxPSDAge.Foreground = new SolidColorBrush(Color.FromRgb(109, 109, 109));
            tb_Days2.Foreground = new SolidColorBrush(Color.FromRgb(109, 109, 109));
            tb_MaxPSDAge_Desc.Foreground = new SolidColorBrush(Color.FromRgb(109, 109, 109));

            Radio_PasswordLength_Disable.IsEnabled = false;
            Radio_PasswordLength_Enable.IsEnabled = false;
            tbx_MinPSDLength.IsEnabled = false;
            tb_PSDLength.Foreground = new SolidColorBrush(Color.FromRgb(109, 109, 109));
            tb_PSDLength_Desc.Foreground = new SolidColorBrush(Color.FromRgb(109, 109, 109));
            
            Radio_AccountLockout_Disable.IsEnabled = false;
            Radio_AccountLockout_Enable.IsEnabled = false;
            tbx_Lockout.IsEnabled = false;
            tbx_Minutes.IsEnabled = false;
            tb_Lockoutthreshold.Foreground = new SolidColorBrush(Color.FromRgb(109, 109, 109));
            tb_LockoutTimes.Foreground = new SolidColorBrush(Color.FromRgb(109, 109, 109));
            tb_LockoutTimes_Desc.Foreground = new SolidColorBrush(Color.FromRgb(109, 109, 109));
            tb_LockoutDuration.Foreground = new SolidColorBrush(Color.FromRgb(109, 109, 109));
            tb_Minutes.Foreground = new SolidColorBrush(Color.FromRgb(109, 109, 109));
            tb_Minutes_Desc.Foreground = new SolidColorBrush(Color.FromRgb(109, 109, 109));
        }

        /// <summary>
        /// The wallpaper path box and its browse button are tied directly to this checkbox, with no
        /// radio button in between.
        /// </summary>
        private void CheckBox_EnableWallPaper_Checked(object sender, RoutedEventArgs e)
        {
            tbx_WallPaper.IsEnabled = true;
            btn_BrowseWallPaper.IsEnabled = true;
        }

        private void CheckBox_EnableWallPaper_Unchecked(object sender, RoutedEventArgs e)
        {
            tbx_WallPaper.IsEnabled = false;
            btn_BrowseWallPaper.IsEnabled = false;
        }

        /// <summary>
        /// The radios follow the checkbox. The path box and browse button also need the Enable
        /// radio, so with Disable selected they stay off even after the checkbox is checked.
        /// </summary>
        private void CheckBox_ScreenSaver_Checked(object sender, RoutedEventArgs e)
        {
            Radio_ScreenSaver_Enable.IsEnabled = true;
            Radio_ScreenSaver_Disable.IsEnabled = true;
            if (Radio_ScreenSaver_Enable.IsChecked.Value == true)
            {
                tbx_ScreenSaver.IsEnabled = true;
                btn_BrowseScreenSaver.IsEnabled = true;
            }
            else
            {
                tbx_ScreenSaver.IsEnabled = false;
                btn_BrowseScreenSaver.IsEnabled = false;
            }
        }

        /// <summary>
        /// Turns off the radios and path controls together, whichever radio is selected.
        /// </summary>
        private void CheckBox_ScreenSaver_Unchecked(object sender, RoutedEventArgs e)
        {
            Radio_ScreenSaver_Enable.IsEnabled = false;
            Radio_ScreenSaver_Disable.IsEnabled = false;
            tbx_ScreenSaver.IsEnabled = false;
            btn_BrowseScreenSaver.IsEnabled = false;
        }

        /// <summary>
        /// Same pattern as the screen saver: the home page text box is enabled only when the
        /// checkbox is checked and the Enable radio is selected.
        /// </summary>
        private void CheckBox_HomePage_Checked(object sender, RoutedEventArgs e)
        {
            Radio_HomePage_Enable.IsEnabled = true;
            Radio_HomePage_Disable.IsEnabled = true;
            if (Radio_HomePage_Enable.IsChecked.Value == true)
            {
                tbx_HomePage.IsEnabled = true;
            }
            else
            {
                tbx_HomePage.IsEnabled = false;
            }
        }

        /// <summary>
        /// Disables both radios and the text box regardless of which radio is selected.
        /// </summary>
        private void CheckBox_HomePage_Unchecked(object sender, RoutedEventArgs e)
        {
            Radio_HomePage_Enable.IsEnabled = false;
            Radio_HomePage_Disable.IsEnabled = false;
            tbx_HomePage.IsEnabled = false;
        }

        /// <summary>
        /// Enables the single autoplay radio button and turns its label black.
        /// </summary>
        private void CheckBox_Autoplay_Checked(object sender, RoutedEventArgs e)
        {
            Radio_Autoplay.IsEnabled = true;
            tb_EnableAutoPlay.Foreground = new SolidColorBrush(Colors.Black);
        }

        /// <summary>
        /// Disables the autoplay radio button and greys its label with the same RGB 109,109,109
        /// used elsewhere for disabled text.
        /// </summary>
        private void CheckBox_Autoplay_Unchecked(object sender, RoutedEventArgs e)
        {
            Radio_Autoplay.IsEnabled = false;
            tb_EnableAutoPlay.Foreground = new SolidColorBrush(Color.FromRgb(109, 109, 109));
        }
    }
}
