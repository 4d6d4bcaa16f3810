/*
 * Loads the window's icons, then copies the settings held in policy into the controls for the
 * general, security control, user account password, power, BIOS and device control sections. Most
 * sections follow one pattern. A section checkbox takes the policy's enable flag, and a radio pair
 * is picked from the stored value, often by whether it is zero or empty. The dependent text boxes,
 * radios and labels are then enabled or greyed from the combination of those checkboxes and
 * radios. InitialUI reads policy and writes fields shared with the rest of the partial class, such
 * as _SupervisorPwd, _UserPwd, ieSecLavel, BalanceSetting and the img_*_N/_D bitmaps, so policy
 * must be set before it runs.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using CommLib;

namespace ConUI
{
    /// <summary>
    /// Window_AddProfile.xaml 的互動邏輯
    /// </summary>
    public partial class Window_AddProfile : Window
    {


        #region Initial PageInfo By Edit/Add mode

        /// <summary>
        /// Runs every step top to bottom with no early return. Active labels are painted
        /// Colors.Black and inactive ones RGB 109,109,109. Several labels are painted on only one
        /// branch, so a label's final colour can depend on which branch ran and on its colour
        /// before this call.
        /// </summary>
        private void InitialUI()
        {
            //---- Initial Image ----
            BitmapImage bitmapIcon = new BitmapImage();
            // UriSource has to be set between BeginInit and EndInit; EndInit is where the bitmap
            // is built from that URI.
            bitmapIcon.BeginInit();
            // The file name is appended straight to Window1._IamgePath with no separator, so that
            // path must already end with one and form an absolute URI; with UriKind.Absolute the
            // Uri constructor throws UriFormatException otherwise.
            bitmapIcon.UriSource = new Uri(Window1._IamgePath + "categoryicon_systemprofile_f.png", UriKind.Absolute);
            bitmapIcon.EndInit();
            img_PolicyTitle.Source = bitmapIcon;
            //---- Initial Image ----
            bitmapIcon = new BitmapImage();
            bitmapIcon.BeginInit();
            bitmapIcon.UriSource = new Uri(Window1._IamgePath + "info_icon_1.png", UriKind.Absolute);
            bitmapIcon.EndInit();
            img_warning.Source = bitmapIcon;

            // The eight zone bitmaps, a _N and a _D file each for internet, local intranet,
            // trusted sites and restricted sites, are stored in fields rather than locals so they
            // outlive this method. The pack URIs resolve against resources built into the
            // application, not against Window1._IamgePath.
            img_Internet_N = new BitmapImage();
            img_Internet_N.BeginInit();
            img_Internet_N.UriSource = new Uri("pack://application:,,/ResourceFiles/securitysetting_internet.png");
            img_Internet_N.EndInit();

            img_Internet_D = new BitmapImage();
            img_Internet_D.BeginInit();
            img_Internet_D.UriSource = new Uri("pack://application:,,/ResourceFiles/securitysetting_internet_d.png");
            img_Internet_D.EndInit();

            img_Intranet_N = new BitmapImage();
            img_Intranet_N.BeginInit();
            img_Intranet_N.UriSource = new Uri("pack://application:,,/ResourceFiles/securitysetting_localintranet.png");
            img_Intranet_N.EndInit();

            img_Intranet_D = new BitmapImage();
            img_Intranet_D.BeginInit();
            img_Intranet_D.UriSource = new Uri("pack://application:,,/ResourceFiles/securitysetting_localintranet_d.png");
            img_Intranet_D.EndInit();

            img_TrustedSite_N = new BitmapImage();
            img_TrustedSite_N.BeginInit();
            img_TrustedSite_N.UriSource = new Uri("pack://application:,,/ResourceFiles/securitysetting_trustedsites.png");
            img_TrustedSite_N.EndInit();

            img_TrustedSite_D = new BitmapImage();
            img_TrustedSite_D.BeginInit();
            img_TrustedSite_D.UriSource = new Uri("pack://application:,,/ResourceFiles/securitysetting_trustedsites_d.png");
            img_TrustedSite_D.EndInit();

            img_RestrictedSite_N = new BitmapImage();
            img_RestrictedSite_N.BeginInit();
            img_RestrictedSite_N.UriSource = new Uri("pack://application:,,/ResourceFiles/securitysetting_restrictedsites.png");
            img_RestrictedSite_N.EndInit();

            img_RestrictedSite_D = new BitmapImage();
            img_RestrictedSite_D.BeginInit();
            img_RestrictedSite_D.UriSource = new Uri("pack://application:,,/ResourceFiles/securitysetting_restrictedsites_d.png");
            img_RestrictedSite_D.EndInit();


            //----Copy Password from global variable to sub-window variable----
            _SupervisorPwd = policy.BIOSSupervisorPwPrevious;
            _UserPwd = policy.BIOSUserPwPrevious;




            //---------General--------------
            CheckBox_EnableGeneralSetting.IsChecked = policy.GenEnable;
            // The section grid's IsEnabled follows the flag just written to IsChecked. IsChecked
            // is bool?, so comparing it with true treats null as unchecked.
            if (CheckBox_EnableGeneralSetting.IsChecked == true)
            {
                GD_GeneralSetting.IsEnabled = true;
            }
            else
            {
                GD_GeneralSetting.IsEnabled = false;
            }

          


            // The radio choice below comes from the text, not from GenSysScrSaverEnable: a
            // non-empty path selects Enable and an empty one selects Disable. GenSysScrSaver must
            // not be null, because its Length is read.
            tbx_ScreenSaver.Text = policy.GenSysScrSaver;    //---- SetScreenSaver -----

            if (policy.GenSysScrSaver.Length > 0)
            {
                Radio_ScreenSaver_Enable.IsChecked = true;
            }
            else
            {
                Radio_ScreenSaver_Disable.IsChecked = true;
            }

            CheckBox_ScreenSaver.IsChecked = policy.GenSysScrSaverEnable;

            // The text box and browse button need both the checkbox and the Enable radio. Example:
            // GenSysScrSaverEnable true with an empty path leaves Disable checked, so both stay
            // disabled; a non-empty path with the checkbox false also leaves them disabled.
            if (CheckBox_ScreenSaver.IsChecked == true && Radio_ScreenSaver_Enable.IsChecked == true)
            {
                tbx_ScreenSaver.IsEnabled = true;
                btn_BrowseScreenSaver.IsEnabled = true;
            }
            else
            {
                tbx_ScreenSaver.IsEnabled = false;
                btn_BrowseScreenSaver.IsEnabled = false;

            }




            // Wallpaper has no radio pair, so its text box and browse button follow the checkbox
            // alone. The text is filled afterwards whether or not they are enabled.
            CheckBox_EnableWallPaper.IsChecked = policy.GenSysWallPaperEanble;
            if (CheckBox_EnableWallPaper.IsChecked == true)
            {
                tbx_WallPaper.IsEnabled = true;
                btn_BrowseWallPaper.IsEnabled = true;
            }
            else
            {
                tbx_WallPaper.IsEnabled = false;
                btn_BrowseWallPaper.IsEnabled = false;
            }
            tbx_WallPaper.Text = policy.GenSysWallpaper;




            // Home page works like the screen saver: a non-empty GenSysHomepage picks the Enable
            // radio, and the text box is editable only when both that radio and CheckBox_HomePage
            // are checked. GenSysHomepage must not be null.
            CheckBox_HomePage.IsChecked = policy.GenSysIEHomepageClassEnable;
            tbx_HomePage.Text = policy.GenSysHomepage;
            if (policy.GenSysHomepage.Length > 0)
            {
               
                Radio_HomePage_Enable.IsChecked = true;
            }
            else
            {
                Radio_HomePage_Disable.IsChecked = true;
            }

            if (CheckBox_HomePage.IsChecked == true && Radio_HomePage_Enable.IsChecked == true)
            {
                tbx_HomePage.IsEnabled = true;
            }
            else
            {
                tbx_HomePage.IsEnabled = false;
            }
           




            // Only Radio_Autoplay's IsEnabled follows the checkbox. tb_EnableAutoPlay is greyed
            // when the checkbox is off and left as it is otherwise. Radio_EnableAutoPlay is then
            // checked from GenSysAutoplayValue whatever the enable state.
            CheckBox_Autoplay.IsChecked = policy.GenSysAutoplayEnable;
            if (CheckBox_Autoplay.IsChecked == true)
            {
                Radio_Autoplay.IsEnabled = true;

            }
            else
            {
                Radio_Autoplay.IsEnabled = false;
                tb_EnableAutoPlay.Foreground = new SolidColorBrush(Color.FromRgb(109, 109, 109));
            }
            Radio_EnableAutoPlay.IsChecked = policy.GenSysAutoplayValue;



            #region Security control

            // The list is cleared before the four zone levels are appended, so each call leaves
            // exactly four entries in the order internet, intranet, trusted site, restricted site.
            // Without the clear, a repeat call would append after the old entries, and index 0,
            // which the switch below reads, would still hold the old internet level.
            ieSecLavel.Clear();
            CheckBox_SecurityControl.IsChecked = policy.SecEnable;

            if (CheckBox_SecurityControl.IsChecked == true)
            {
                GD_SecurityControl.IsEnabled = true;
            }
            else
            {
                GD_SecurityControl.IsEnabled = false;
            }

            CheckBox_SecuritySetting.IsChecked = policy.SecIESecEnable;
            ieSecLavel.Add(policy.SecIEInternetLvl);
            ieSecLavel.Add(policy.SecIEIntranetLvl);
            ieSecLavel.Add(policy.SecIETrustedSiteLvl);
            ieSecLavel.Add(policy.SecIERestrictedSiteLvl);

            // The IE zone controls need both the security control checkbox and the IE security
            // checkbox. When both are on, SEC_Disable is hidden and ChangeIESetting runs after all
            // four levels are already in ieSecLavel. Otherwise SEC_Disable is shown, the four
            // *_Focus elements are hidden, and the zone and level labels are greyed.
            if (CheckBox_SecuritySetting.IsChecked == true && CheckBox_SecurityControl.IsChecked == true)
            {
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
            else
            {
                tb_IESecuritySetting.Foreground = new SolidColorBrush(Color.FromRgb(109, 109, 109));
                GD_Internet.IsEnabled = false;
                GD_Intranet.IsEnabled = false ;
                GD_TrustedSite.IsEnabled = false;
                GD_RestrictedSite.IsEnabled = false;

                Internet_Focus.Visibility = Visibility.Hidden;
                Intranet_Focus.Visibility = Visibility.Hidden;
                TrustedSite_Focus.Visibility = Visibility.Hidden;
                RestrictedSite_Focus.Visibility = Visibility.Hidden;

                SEC_Disable.Visibility = Visibility.Visible;

                Slider_Security.IsEnabled = false;
                txt_Internet.Foreground = new SolidColorBrush(Color.FromRgb(109, 109, 109));
                txt_Intranet.Foreground = new SolidColorBrush(Color.FromRgb(109, 109, 109));
                txt_Trusted.Foreground = new SolidColorBrush(Color.FromRgb(109, 109, 109));
                txt_Restricted.Foreground = new SolidColorBrush(Color.FromRgb(109, 109, 109));

                tb_Security_L1.Foreground = new SolidColorBrush(Color.FromRgb(109, 109, 109));
                tb_Security_L1Content.Foreground = new SolidColorBrush(Color.FromRgb(109, 109, 109));
                tb_Security_L2.Foreground = new SolidColorBrush(Color.FromRgb(109, 109, 109));
                tb_Security_L3.Foreground = new SolidColorBrush(Color.FromRgb(109, 109, 109));
            }

            // The user account grid follows its checkbox, and its heading is greyed only when the
            // checkbox is off.
            CheckBox_UserAccountSetting.IsChecked = policy.SecOSUserEnable;
            if (CheckBox_UserAccountSetting.IsChecked == true)
            {
                GD_UserAccount.IsEnabled = true;
            }
            else
            {
                GD_UserAccount.IsEnabled = false;
                tb_UserAccountSetting.Foreground = new SolidColorBrush(Color.FromRgb(109, 109, 109));
            }


            // Each password age radio pair is picked from its own number: zero selects Disable and
            // any other value selects Enable. Example: SecOSUserPwMinAge 0 and SecOSUserPwMaxAge
            // 42 give Min Disable and Max Enable, and the text boxes still show "0" and "42".
            CheckBox_PasswordAge.IsChecked = policy.SecOSUserPwAgeEnable;

            if (policy.SecOSUserPwMinAge == 0)
            {
                Radio_MinPSDAge_Disable.IsChecked = true;
            }
            else
            {
                Radio_MinPSDAge_Enable.IsChecked = true;
            }

            if (policy.SecOSUserPwMaxAge == 0)
            {
                Radio_MaxPSDAge_Disable.IsChecked = true;
            }
            else
            {
                Radio_MaxPSDAge_Enable.IsChecked = true;
            }

            tbx_MaxPSDAge.Text = policy.SecOSUserPwMaxAge.ToString();
            tbx_MinPSDAge.Text = policy.SecOSUserPwMinAge.ToString();

            // The (bool) casts rely on these checkboxes having received non-null values above,
            // because casting a null IsChecked throws InvalidOperationException. The age radios
            // are enabled only when the password age, security control and user account checkboxes
            // are all checked.
            if ((bool)CheckBox_PasswordAge.IsChecked)
            {
                if ((bool)CheckBox_SecurityControl.IsChecked && 
                    (bool)CheckBox_UserAccountSetting.IsChecked)
                {
                    Radio_MinPSDAge_Disable.IsEnabled = true;
                    Radio_MinPSDAge_Enable.IsEnabled = true;
                    Radio_MaxPSDAge_Disable.IsEnabled = true;
                    Radio_MaxPSDAge_Enable.IsEnabled = true;
                }
                else
                {
                    Radio_MinPSDAge_Disable.IsEnabled = false;
                    Radio_MinPSDAge_Enable.IsEnabled = false;
                    Radio_MaxPSDAge_Disable.IsEnabled = false;
                    Radio_MaxPSDAge_Enable.IsEnabled = false;
                }

                // Each age text box also needs its own Enable radio. Example: with the checkboxes
                // on, Min Disable and Max Enable, tbx_MinPSDAge is disabled with tb_Days1 grey,
                // while tbx_MaxPSDAge is enabled with tb_Days2 black.
                if (Radio_MinPSDAge_Enable.IsChecked == true && 
                    CheckBox_PasswordAge.IsChecked == true && 
                    CheckBox_UserAccountSetting.IsChecked == true)
                {
                    tbx_MinPSDAge.IsEnabled = true;
                    tb_Days1.Foreground = new SolidColorBrush(Colors.Black);
                }
                else
                {
                    tbx_MinPSDAge.IsEnabled = false;
                    tb_Days1.Foreground = new SolidColorBrush(Color.FromRgb(109, 109, 109));
                }

                if (Radio_MaxPSDAge_Enable.IsChecked == true && 
                    CheckBox_PasswordAge.IsChecked == true && 
                    CheckBox_UserAccountSetting.IsChecked == true)
                {
                    tbx_MaxPSDAge.IsEnabled = true;
                    tb_Days2.Foreground = new SolidColorBrush(Colors.Black);
                }
                else
                {
                    tbx_MaxPSDAge.IsEnabled = false;
                    tb_Days2.Foreground = new SolidColorBrush(Color.FromRgb(109, 109, 109));
                }



                // Inside the password age branch the four headings are black whatever the radios
                // hold; only the day labels follow their text boxes.
                tb_MinPSDAge.Foreground = new SolidColorBrush(Colors.Black);
                tb_MinPSDAge_Desc.Foreground = new SolidColorBrush(Colors.Black);
                tb_MaxPSDAge.Foreground = new SolidColorBrush(Colors.Black);
                tb_MaxPSDAge_Desc.Foreground = new SolidColorBrush(Colors.Black);
            }
            else
            {
                // With password age unchecked, all age radios and text boxes are disabled and all
                // six labels are greyed, whatever the stored numbers are.
                tbx_MinPSDAge.IsEnabled = false;
                tbx_MaxPSDAge.IsEnabled = false;
                Radio_MinPSDAge_Disable.IsEnabled = false;
                Radio_MinPSDAge_Enable.IsEnabled = false;
                Radio_MaxPSDAge_Disable.IsEnabled = false;
                Radio_MaxPSDAge_Enable.IsEnabled = false;

                tb_MinPSDAge.Foreground = new SolidColorBrush(Color.FromRgb(109, 109, 109));
                tb_MinPSDAge_Desc.Foreground = new SolidColorBrush(Color.FromRgb(109, 109, 109));
                tb_Days1.Foreground = new SolidColorBrush(Color.FromRgb(109, 109, 109));
                tb_MaxPSDAge.Foreground = new SolidColorBrush(Color.FromRgb(109, 109, 109));
                tb_MaxPSDAge_Desc.Foreground = new SolidColorBrush(Color.FromRgb(109, 109, 109));
                tb_Days2.Foreground = new SolidColorBrush(Color.FromRgb(109, 109, 109));
            }


            #endregion
            // Minimum length follows the same scheme as password age. A zero SecOSUserPwMinLen
            // picks the Disable radio, the radios need security control and user account, and the
            // text box also needs the Enable radio. Example: length 8 with all three checkboxes on
            // enables tbx_MinPSDLength showing "8".
            CheckBox_PasswordLength.IsChecked = policy.SecOSUserPwMinLenEnable;

            if (policy.SecOSUserPwMinLen == 0)
            {
                Radio_PasswordLength_Disable.IsChecked = true;
            }
            else
            {
                Radio_PasswordLength_Enable.IsChecked = true;
            }

            tbx_MinPSDLength.Text = policy.SecOSUserPwMinLen.ToString();

            if ((bool)CheckBox_PasswordLength.IsChecked)
            {
                if ((bool)CheckBox_SecurityControl.IsChecked && 
                    (bool)CheckBox_UserAccountSetting.IsChecked)
                {

                    Radio_PasswordLength_Disable.IsEnabled = true;
                    Radio_PasswordLength_Enable.IsEnabled = true;
                }
                else
                {
                    Radio_PasswordLength_Disable.IsEnabled = false;
                    Radio_PasswordLength_Enable.IsEnabled = false;
                }

                if ((bool)Radio_PasswordLength_Enable.IsChecked && 
                    (bool)CheckBox_SecurityControl.IsChecked && 
                    (bool)CheckBox_UserAccountSetting.IsChecked)
                {
                    tbx_MinPSDLength.IsEnabled = true;
                    tb_PSDLength.Foreground = new SolidColorBrush(Colors.Black);
                }
                else
                {
                    tbx_MinPSDLength.IsEnabled = false;
                    tb_PSDLength.Foreground = new SolidColorBrush(Color.FromRgb(109, 109, 109));
                }
            }
            else
            {
                // tb_PSDLength_Desc is greyed only on this branch; the branch above sets
                // tb_PSDLength alone.
                Radio_PasswordLength_Disable.IsEnabled = false;
                Radio_PasswordLength_Enable.IsEnabled = false;
                tbx_MinPSDLength.IsEnabled = false;
                tb_PSDLength.Foreground = new SolidColorBrush(Color.FromRgb(109, 109, 109));
                tb_PSDLength_Desc.Foreground = new SolidColorBrush(Color.FromRgb(109, 109, 109));
            }





            // The complexity radios follow only CheckBox_PasswordComplexity, and the heading is
            // greyed when it is off.
            CheckBox_PasswordComplexity.IsChecked = policy.SecOSUserPwComplexEnable;

            if (CheckBox_PasswordComplexity.IsChecked == true)
            {
                Radio_EnableComplexity.IsEnabled = true;
                Radio_DisableComplexity.IsEnabled = true;
            }
            else
            {
                Radio_EnableComplexity.IsEnabled = false;
                Radio_DisableComplexity.IsEnabled = false;
                tb_PasswordComplexity.Foreground = new SolidColorBrush(Color.FromRgb(109, 109, 109));
            }

            // The Disable radio is written from the Enable radio's state right after it is set, so
            // the pair is explicitly set to opposite values.
            Radio_EnableComplexity.IsChecked = policy.SecOSUserPwComplexValue;
            Radio_DisableComplexity.IsChecked = !Radio_EnableComplexity.IsChecked;

            CheckBox_AccountLockout.IsChecked = policy.SecOSUserPwLockEnable;

            // The lockout radios are picked from whether SecOSUserPwLockBadCount is zero; the
            // duration plays no part in the choice.
            if (policy.SecOSUserPwLockBadCount == 0)
            {
                Radio_AccountLockout_Disable.IsChecked = true;
            }
            else
            {
                Radio_AccountLockout_Enable.IsChecked = true;
            }

            // Both lockout radios need the lockout, user account and security control checkboxes
            // all checked.
            if ((bool)CheckBox_AccountLockout.IsChecked == true &&
                (bool)CheckBox_UserAccountSetting.IsChecked == true &&
                (bool)CheckBox_SecurityControl.IsChecked == true)
            {
                Radio_AccountLockout_Disable.IsEnabled = true;
                Radio_AccountLockout_Enable.IsEnabled = true;
            }
            else
            {
                Radio_AccountLockout_Disable.IsEnabled = false;
                Radio_AccountLockout_Enable.IsEnabled = false;
            }

            // Both lockout text boxes share one condition, which adds the Enable radio to the
            // three checkboxes. Example: count 5 with all checkboxes on enables tbx_Lockout and
            // tbx_Minutes and blackens their six labels. Count 0 leaves both disabled and grey
            // even with every checkbox on.
            if ((bool)CheckBox_AccountLockout.IsChecked == true && 
                Radio_AccountLockout_Enable.IsChecked == true && 
                CheckBox_UserAccountSetting.IsChecked == true &&
                CheckBox_SecurityControl.IsChecked == true)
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


            // The numbers are written after, and regardless of, the enable states, so a disabled
            // box still shows its stored value, including 0.
            tbx_Lockout.Text = policy.SecOSUserPwLockBadCount.ToString();
            tbx_Minutes.Text = policy.SecOSUserLockPwDuration.ToString();
            



            // Index 0 is the internet level because it was added first above. Medium, medium-high
            // and high map to slider positions 0.0, 1.0 and 2.0, and the three text blocks get the
            // matching MUI_Internet strings. Any other level leaves the slider and texts
            // unchanged.
            switch (ieSecLavel[0])
            {
                case IESecLevel.ENUM_MEDIUM:
                    Slider_Security.Value = 0.0;


                    tb_Security_L1Content.Text = MUI_Internet_M1;
                    tb_Security_L2.Text = MUI_Internet_M2;
                    tb_Security_L3.Text = MUI_Internet_M3;
                    break;
                case IESecLevel.ENUM_MEDIUM_HIGH:
                    Slider_Security.Value = 1.0;

                    tb_Security_L1Content.Text = MUI_Internet_MH1;
                    tb_Security_L2.Text = MUI_Internet_MH2;
                    tb_Security_L3.Text = MUI_Internet_MH3;
                    break;
                case IESecLevel.ENUM_HIGH:
                    Slider_Security.Value = 2.0;

                    tb_Security_L1Content.Text = MUI_Internet_H1;
                    tb_Security_L2.Text = MUI_Internet_H2;
                    tb_Security_L3.Text = MUI_Internet_H3;
                    break;
            }




            // The six power combos follow CheckBox_GreenSetting. The five labels are greyed only
            // when it is off and are not set on the other branch.
            CheckBox_GreenSetting.IsChecked = policy.GreenEnable;

            if (CheckBox_GreenSetting.IsChecked == true)
            {
                Combo_DimDisplay.IsEnabled = true;
                Combo_TurnOffDisplay.IsEnabled = true;
                Combo_ToS3.IsEnabled = true;
                Combo_DimDisplay_Plug.IsEnabled = true;
                Combo_TurnOffDisplay_Plug.IsEnabled = true;
                Combo_ToS3_Plug.IsEnabled = true;
            }
            else
            {
                Combo_DimDisplay.IsEnabled = false;
                Combo_TurnOffDisplay.IsEnabled = false;
                Combo_ToS3.IsEnabled = false;
                Combo_DimDisplay_Plug.IsEnabled = false;
                Combo_TurnOffDisplay_Plug.IsEnabled = false;
                Combo_ToS3_Plug.IsEnabled = false;

                tb_PlugInItem.Foreground = new SolidColorBrush(Color.FromRgb(109, 109, 109));
                tb_BatteryItem.Foreground = new SolidColorBrush(Color.FromRgb(109, 109, 109));
                tb_DimDisplay.Foreground = new SolidColorBrush(Color.FromRgb(109, 109, 109));
                tb_TurnOffDisplay.Foreground = new SolidColorBrush(Color.FromRgb(109, 109, 109));
                tb_ToS3.Foreground = new SolidColorBrush(Color.FromRgb(109, 109, 109));

            }

            // The policy values are first copied into BalanceSetting, then each combo is filled
            // from that copy: battery values go to the plain combos and plug-in values to the
            // _Plug ones. The combo fields are passed to SetPowerSetting by ref.
            BalanceSetting.DimDisplay_Battery = policy.DimDisplayOnBattery;
            BalanceSetting.DimDisplay_PlugIn = policy.DimDisplayPluggedIn;
            BalanceSetting.TurnOffDisplay_Battery = policy.TurnOffDisplayOnBattery;
            BalanceSetting.TurnOffDisplay_Plug = policy.TurnOffDisplayPluggedIn;
            BalanceSetting.S3_Battery = policy.SleepOnBattery;
            BalanceSetting.S3_PlugIn = policy.SleepPluggedIn;

            SetPowerSetting(ref Combo_DimDisplay, BalanceSetting.DimDisplay_Battery);
            SetPowerSetting(ref Combo_DimDisplay_Plug, BalanceSetting.DimDisplay_PlugIn);
            SetPowerSetting(ref Combo_TurnOffDisplay, BalanceSetting.TurnOffDisplay_Battery);
            SetPowerSetting(ref Combo_TurnOffDisplay_Plug, BalanceSetting.TurnOffDisplay_Plug);
            SetPowerSetting(ref Combo_ToS3, BalanceSetting.S3_Battery);
            SetPowerSetting(ref Combo_ToS3_Plug, BalanceSetting.S3_PlugIn);


            // The supervisor and user radios are chosen by whether the stored password string is
            // null or empty, not by the enable flags. The password boxes then receive the same
            // strings.
            CheckBox_Supervisor_PSD.IsChecked = policy.BIOSSupervisorPwEnable;

            if (string.IsNullOrEmpty(policy.BIOSSupervisorPw))
            {
                Radio_Supervisor_PSD_Disable.IsChecked = true;
            }
            else
            {
                Radio_Supervisor_PSD_Enable.IsChecked = true;
            }

            if (string.IsNullOrEmpty(policy.BIOSUserPw))
            {
                Radio_User_PSD_Disable.IsChecked = true;
            }
            else
            {
                Radio_User_PSD_Enable.IsChecked = true;
            }

            tbx_SupervisorPSD.Password = policy.BIOSSupervisorPw;

            CheckBox_User_PSD.IsChecked = policy.BIOSUserPwEnable;
            tbx_UserPSD.Password = policy.BIOSUserPw;
            CheckBox_BootSequence.IsChecked = policy.BIOSBootSeqEnable;

            CheckBox_BIOSSetting.IsChecked = policy.BIOSEnable;

            
            // Both limit labels are greyed first and turned black below only when the BIOS
            // section, that password's checkbox and its Enable radio are all on. Any path that
            // does not reach those lines leaves them grey.
            tb_User_Limit.Foreground = new SolidColorBrush(Color.FromRgb(109, 109, 109));
            tb_SupervisorPSD_Limit.Foreground = new SolidColorBrush(Color.FromRgb(109, 109, 109));

            // Each password's radios need both CheckBox_BIOSSetting and the password's own
            // checkbox, and its password box also needs the Enable radio. Example: BIOS on,
            // supervisor checkbox on and a non-empty BIOSSupervisorPw enable tbx_SupervisorPSD
            // with a black limit label. With the user checkbox off, the user radios are disabled
            // and tbx_UserPSD's enabled state is not touched here.
            if (CheckBox_BIOSSetting.IsChecked == true)
            {
                GD_BIOSSetting.IsEnabled = true;
                if (CheckBox_Supervisor_PSD.IsChecked == true)
                {
                    Radio_Supervisor_PSD_Disable.IsEnabled = true;
                    Radio_Supervisor_PSD_Enable.IsEnabled = true;
                    if (Radio_Supervisor_PSD_Enable.IsChecked == true)
                    {
                        tbx_SupervisorPSD.IsEnabled = true;
                        tb_SupervisorPSD_Limit.Foreground = new SolidColorBrush(Colors.Black);
                    }
                    else
                    {
                        tbx_SupervisorPSD.IsEnabled = false;
                        tb_SupervisorPSD_Limit.Foreground = new SolidColorBrush(Color.FromRgb(109, 109, 109));
                    }

                }
                else
                {
                    Radio_Supervisor_PSD_Disable.IsEnabled = false;
                    Radio_Supervisor_PSD_Enable.IsEnabled = false;

                }

                if (CheckBox_User_PSD.IsChecked == true)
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
                        tb_User_Limit.Foreground = new SolidColorBrush(Color.FromRgb(109, 109, 109));
                    }
                }
                else
                {
                    Radio_User_PSD_Disable.IsEnabled = false;
                    Radio_User_PSD_Enable.IsEnabled = false;
                }
                

            }
            else
            {
                // With the BIOS section off, the grid and all four password radios are disabled;
                // the password boxes' own IsEnabled is left as it is.
                GD_BIOSSetting.IsEnabled = false;

                Radio_Supervisor_PSD_Disable.IsEnabled = false;
                Radio_Supervisor_PSD_Enable.IsEnabled = false;

                Radio_User_PSD_Disable.IsEnabled = false;
                Radio_User_PSD_Enable.IsEnabled = false;
            }

            // Items are appended, in policy order, to whatever listBox_BootSeq already holds, and
            // the first is selected. If BIOSBootSeq is null or any step throws, the exception is
            // caught and discarded, so the device control setup below still runs.
            try
            {
                for (int i = 0; i < policy.BIOSBootSeq.Count; i++)
                {
                    listBox_BootSeq.Items.Add(policy.BIOSBootSeq[i]);
                }
                listBox_BootSeq.SelectedIndex = 0;
            }
            catch
            {
                
            }


            // The device grid follows Checkbox_DeviceControl; the individual device radios get no
            // IsEnabled setting here.
            Checkbox_DeviceControl.IsChecked = policy.DevCTLEnable;

            if (Checkbox_DeviceControl.IsChecked == true)
            {
                GD_DeviceControl.IsEnabled = true;
            }
            else
            {
                GD_DeviceControl.IsEnabled = false;
            }


            // Each device gets a checkbox from its Enable flag and a radio pair from its Value,
            // with the Disable radio set to the negation of the Enable radio; a Lock checkbox and
            // Lock pair follow the same pattern. Example: DevCTLUSBValue false and
            // DevCTLUSBLockValue true leave Disable USB and Enable Lock USB checked.
            CheckBox_USB.IsChecked = policy.DevCTLUSBEnable;
            Radio_EnableUSB.IsChecked = policy.DevCTLUSBValue;
            Radio_DisableUSB.IsChecked = !Radio_EnableUSB.IsChecked;
            CheckBox_USBLock.IsChecked = policy.DevCTLUSBLockEnable;
            Radio_EnableLockUSB.IsChecked = policy.DevCTLUSBLockValue;
            Radio_DisableLockUSB.IsChecked = !Radio_EnableLockUSB.IsChecked;

            CheckBox_3G.IsChecked = policy.DevCTL3GEnable;
            Radio_Enable3G.IsChecked = policy.DevCTL3GValue;
            Radio_Disable3G.IsChecked = !Radio_Enable3G.IsChecked;
            CheckBox_3GLock.IsChecked = policy.DevCTL3GLockEnable;
            Radio_EnableLock3G.IsChecked = policy.DevCTL3GLockValue;
            Radio_DisableLock3G.IsChecked = !Radio_EnableLock3G.IsChecked;

            CheckBox_Bluetooth.IsChecked = policy.DevCTLBTEnable;
            Radio_EnableBluetooth.IsChecked = policy.DevCTLBTValue;
            Radio_DisableBluetooth.IsChecked = !Radio_EnableBluetooth.IsChecked;
            CheckBox_BluetoothLock.IsChecked = policy.DevCTLBTLockEnable;
            Radio_EnableLockBluetooth.IsChecked = policy.DevCTLBTLockValue;
            Radio_DisableLockBluetooth.IsChecked = !Radio_EnableLockBluetooth.IsChecked;

            CheckBox_ODD.IsChecked = policy.DevCTLODDEnable;
            Radio_EnableODD.IsChecked = policy.DevCTLODDValue;
            Radio_DisableODD.IsChecked = !Radio_EnableODD.IsChecked;
            CheckBox_ODDLock.IsChecked = policy.DevCTLODDLockEnable;
            Radio_EnableLockODD.IsChecked = policy.DevCTLODDLockValue;
            Radio_DisableLockODD.IsChecked = !Radio_EnableLockODD.IsChecked;

            CheckBox_LAN.IsChecked = policy.DevCTLLANEnable;
            Radio_EnableLAN.IsChecked = policy.DevCTLLANValue;
            Radio_DisableLAN.IsChecked = !Radio_EnableLAN.IsChecked;
            CheckBox_LANLock.IsChecked = policy.DevCTLLANLockEnable;
            Radio_EnableLockLAN.IsChecked = policy.DevCTLLANLockValue;
            Radio_DisableLockLAN.IsChecked = !Radio_EnableLockLAN.IsChecked;

            CheckBox_WLAN.IsChecked = policy.DevCTLWLANEnable;
            Radio_EnableWLAN.IsChecked = policy.DevCTLWLANValue;
            Radio_DisableWLAN.IsChecked = !Radio_EnableWLAN.IsChecked;
            CheckBox_WLANLock.IsChecked = policy.DevCTLWLANLockEnable;
            Radio_EnableLockWLAN.IsChecked = policy.DevCTLWLANLockValue;
            Radio_DisableLockWLAN.IsChecked = !Radio_EnableLockWLAN.IsChecked;

            CheckBox_CardReader.IsChecked = policy.DevCTLCardReaderEnable;
            Radio_EnableCardReader.IsChecked = policy.DevCTLCardReaderValue;
            Radio_DisableCardReader.IsChecked = !Radio_EnableCardReader.IsChecked;
            CheckBox_CardReaderLock.IsChecked = policy.DevCTLCardReaderLockEnable;
            Radio_EnableLockCardReader.IsChecked = policy.DevCTLCardReaderLockValue;
            Radio_DisableLockCardReader.IsChecked = !Radio_EnableLockCardReader.IsChecked;

            CheckBox_TPM.IsChecked = policy.DevCTLTPMEnable;
            Radio_EnableTPM.IsChecked = policy.DevCTLTPMValue;
            Radio_DisableTPM.IsChecked = !Radio_EnableTPM.IsChecked;
            CheckBox_TPMLock.IsChecked = policy.DevCTLTPMLockEnable;
            Radio_EnableLockTPM.IsChecked = policy.DevCTLTPMLockValue;
            Radio_DisableLockTPM.IsChecked = !Radio_EnableLockTPM.IsChecked;


            CheckBox_Camera.IsChecked = policy.DevCTLCameraEnable;
            Radio_EnableCamera.IsChecked = policy.DevCTLCameraValue;
            Radio_DisableCamera.IsChecked = !Radio_EnableCamera.IsChecked;
            CheckBox_CameraLock.IsChecked = policy.DevCTLCameraLockEnable;
            Radio_EnableLockCamera.IsChecked = policy.DevCTLCameraLockValue;
            Radio_DisableLockCamera.IsChecked = !Radio_EnableLockCamera.IsChecked;

            CheckBox_Wimax.IsChecked = policy.DevCTLWimaxEnable;
            Radio_EnableWimax.IsChecked = policy.DevCTLWimaxValue;
            Radio_DisableWimax.IsChecked = !Radio_EnableWimax.IsChecked;
            CheckBox_WimaxLock.IsChecked = policy.DevCTLWimaxLockEnable;
            Radio_EnableLockWimax.IsChecked = policy.DevCTLWimaxLockValue;
            Radio_DisableLockWimax.IsChecked = !Radio_EnableLockWimax.IsChecked;


            CheckBox_eSATA.IsChecked = policy.DevCTLeSATAEnable;
            Radio_EnableeSATA.IsChecked = policy.DevCTLeSATAValue;
            Radio_DisableeSATA.IsChecked = !Radio_EnableeSATA.IsChecked;
            CheckBox_eSATALock.IsChecked = policy.DevCTLeSATALockEnable;
            Radio_EnableLockeSATA.IsChecked = policy.DevCTLeSATALockValue;
            Radio_DisableLockeSATA.IsChecked = !Radio_EnableLockeSATA.IsChecked;



            // Audio, serial and parallel have only the enable checkbox and radio pair, with no
            // lock controls.
            CheckBox_Audio.IsChecked = policy.DevCTLAudioEnable;
            Radio_EnableAudio.IsChecked = policy.DevCTLAudioValue;
            Radio_DisableAudio.IsChecked = !Radio_EnableAudio.IsChecked;

            CheckBox_Serial.IsChecked = policy.DevCTLSerialEnable;
            Radio_EnableSerial.IsChecked = policy.DevCTLSerialValue;
            Radio_DisableSerial.IsChecked = !Radio_EnableSerial.IsChecked;

            CheckBox_Parallel.IsChecked = policy.DevCTLParallelEnable;
            Radio_EnableParallel.IsChecked = policy.DevCTLParallelValue;
            Radio_DisableParallel.IsChecked = !Radio_EnableParallel.IsChecked;
        }



        #endregion



    }
}
