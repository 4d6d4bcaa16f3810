/*
 * Backs a WPF window that builds a new policy profile or edits an existing one, and holds the
 * state the window's handlers share. Each of the three constructors runs InitializeComponent,
 * takes the caption from Window1._Caption, stores the ApplyPolicy value and keeps a list of
 * existing profile names. Each then loads a PolicyProfile through the manager that PolicyFactory
 * returns for the database path, and finally calls SetMUILayout. The edit constructor asks for the
 * named profile rather than the default query, puts that name in tbx_PolicyName and sets editMode
 * last. The remaining fields are English UI texts, per-zone images and working values that start
 * at fixed defaults.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Resources;
using SysPfMgr;
using System.Windows.Media.Imaging;
using Microsoft.VisualBasic;
using System.Security.Principal;

namespace ConUI
{
    #region COMMLIB_REF
    using IESecLevel = CommLib.IESecLevel;
    #endregion

    /// <summary>
    /// Window_AddProfile.xaml 的互動邏輯
    /// </summary>
    public partial class Window_AddProfile : Window
    {
        #region imports
        /// <summary>
        /// Shell folder ids for the nFolder argument of SHGetFolderPath.
        /// </summary>
        private const int CSIDL_SYSTEM = 0x0025;      // <windows>\system32
        private const int CSIDL_MYPICTURES = 0x0027;  // My Pictures
        /// <summary>
        /// SHGetFolderPath writes the folder path into the StringBuilder the caller passes, so that
        /// builder needs room for MAX_PATH (260) characters; it returns an HRESULT, where 0 means
        /// success.
        /// </summary>
        [DllImport("shell32.dll")]
        private static extern int SHGetFolderPath(IntPtr hwndOwner, int nFolder,            //CA1060
                                                  IntPtr hToken, uint dwFlags,              //CA1060
                                                  [Out] StringBuilder pszPath);             //CA1060

        /// <summary>
        /// SHGetKnownFolderPath takes a known-folder GUID and hands back a shell-allocated string
        /// pointer, which the caller must read with Marshal.PtrToStringUni and free with
        /// Marshal.FreeCoTaskMem.
        /// </summary>
        [DllImport("shell32.dll")]
        private static extern int SHGetKnownFolderPath( //CA1060
            [MarshalAs(UnmanagedType.LPStruct)] Guid rfid, //CA1060
            uint dwFlags, //CA1060
            IntPtr hToken, //CA1060
            out IntPtr pszPath); //CA1060
        #endregion

        #region private param

        /// <summary>
        /// Always filled by the constructors: the two new-profile constructors call QueryProfile()
        /// with no name, while the edit constructor calls QueryProfile(currentProfile).
        /// </summary>
        private SysPfMgr.PolicyProfile policy;
        /// <summary>
        /// Only the edit constructor sets this to true, so it stays false for both new-profile
        /// paths.
        /// </summary>
        private bool editMode;
        /// <summary>
        /// The first constructor creates an empty list; the other two store the caller's list
        /// object itself, so any change made through either reference shows up in both.
        /// </summary>
        private List<string> existProfileList;
        /// <summary>
        /// This flag and the next one are set to false at the end of every constructor.
        /// </summary>
        private bool bSupervisorPwdInput;
        private bool bUserPwdInput;
        #region Get DirAC Mode
        /// <summary>
        /// Stored unchanged from the ApplyPolicy argument of whichever constructor ran.
        /// </summary>
        Window1.ApplyPolicy _ApplyPolicy;
        #endregion
        /// <summary>
        /// None of the constructors assign these two caches, so they start as null.
        /// </summary>
        private string cache_tbx_PolicyName;
        private string cache_tbx_HomePage;
        /// <summary>
        /// 目前登入的Profile
        /// </summary>
        private string CurrentProflie = "";

        /// <summary>
        /// Starts as an empty list of CommLib.IESecLevel entries.
        /// </summary>
        private List<IESecLevel> ieSecLavel = new List<IESecLevel>();
        /// <summary>
        /// A fresh CommLib.PowerPlanSetting is created for every window instance.
        /// </summary>
        private CommLib.PowerPlanSetting BalanceSetting = new CommLib.PowerPlanSetting();
        /// <summary>
        /// Starts at 1 rather than 0.
        /// </summary>
        private int iEIndex = 1;

        #endregion

        #region MUI
        /// <summary>
        /// Field initializers run before any constructor body, so these English texts are already
        /// in place when SetMUILayout is called.
        /// </summary>
        private string MUI_minute = "minute";
        private string MUI_minutes = "minutes";
        private string MUI_minute_s = "minute(s)";
        private string MUI_hour = "hour";
        private string MUI_hours = "hours";
        private string MUI_never = "Never";

        #region Internet
        /// <summary>
        /// Each zone group uses suffix 1 for the zone description, 2 for the level name and 3 for
        /// the level's bullet lines, with the lines separated by \n.
        /// </summary>
        private string MUI_Internet = "Internet";

        /// <summary>
        /// The Internet zone defines texts for three levels: M, MH and H.
        /// </summary>
        private string MUI_Internet_M1 = "This zone for Internet websites, except those listed in trusted and restricted zones";
        private string MUI_Internet_M2 = "Medium";
        private string MUI_Internet_M3 = "-Prompt before downloading potentially unsafe content.\n-Unsighed ActiveX controls will not be download.";

        private string MUI_Internet_MH1 = "This zone for Internet websites, except those listed in trusted and restricted zones";
        private string MUI_Internet_MH2 = "Medium-high";
        private string MUI_Internet_MH3 = "-Appropriate for most websites.\n-Prompt before downloading potentially unsafe content.\n-Unsighed ActiveX controls will not be download.";

        private string MUI_Internet_H1 = "This zone for Internet websites, except those listed in trusted and restricted zones";
        private string MUI_Internet_H2 = "High";
        private string MUI_Internet_H3 = "-Appropriate for websites that might have harmful content.\n-Maxinum safeguards.\n-Less secure features are disabled.";
        #endregion

        #region Intranet
        /// <summary>
        /// The Intranet zone defines texts for five levels: L, ML, M, MH and H.
        /// </summary>
        private string MUI_Intranet = "Intranet";
        private string MUI_Intranet_L1 = "This zone is for all websites that are found on your intranet.";
        private string MUI_Intranet_L2 = "Low";
        private string MUI_Intranet_L3 = "-Minimal safeguards and warning prompts are provided.\n-Most content is downloaded and run without prompts.\n-All active content can run.\n-Appropriate for sites that you absolutely trust.";

        private string MUI_Intranet_ML1 = "This zone is for all websites that are found on your intranet.";
        private string MUI_Intranet_ML2 = "Medium-low";
        private string MUI_Intranet_ML3 = "-Appropriate for websites on the local network(intranet).\n-Most content will be run without prompting you.\n-Unsigned activex controls will not be downloaded.\n-Same as medium level without prompts.";

        private string MUI_Intranet_M1 = "This zone is for all websites that are found on your intranet.";
        private string MUI_Intranet_M2 = "Medium";
        private string MUI_Intranet_M3 = "-Prompt before downloading potentially unsafe content.\n-Unsighed ActiveX controls will not be download.";

        private string MUI_Intranet_MH1 = "This zone is for all websites that are found on your intranet.";
        private string MUI_Intranet_MH2 = "Medium-high";
        private string MUI_Intranet_MH3 = "-Appropriate for most websites.\n-Prompt before downloading potentially unsafe content.\n-Unsighed ActiveX controls will not be download.";

        private string MUI_Intranet_H1 = "This zone is for all websites that are found on your intranet.";
        private string MUI_Intranet_H2 = "High";
        private string MUI_Intranet_H3 = "-Appropriate for websites that might have harmful content.\n-Maxinum safeguards.\n-Less secure features are disabled.";
        #endregion

        #region Trusted sites
        /// <summary>
        /// Trusted Sites defines the same five levels as the Intranet zone, L through H.
        /// </summary>
        private string MUI_TrustedSite = "Trusted Sites";
        private string MUI_TrustedSite_L1 = "This zone contains websites that you trust not to damage your computer or your files.";
        private string MUI_TrustedSite_L2 = "Low";
        private string MUI_TrustedSite_L3 = "-Minimal safeguards and warning prompts are provided.\n-Most content is downloaded and run without prompts.\n-All active content can run.\n-Appropriate for sites that you absolutely trust.";

        private string MUI_TrustedSite_ML1 = "This zone contains websites that you trust not to damage your computer or your files.";
        private string MUI_TrustedSite_ML2 = "Medium-low";
        private string MUI_TrustedSite_ML3 = "-Appropriate for websites on the local network(intranet).\n-Most content will be run without prompting you.\n-Unsigned activex controls will not be downloaded.\n-Same as medium level without prompts.";

        private string MUI_TrustedSite_M1 = "This zone contains websites that you trust not to damage your computer or your files.";
        private string MUI_TrustedSite_M2 = "Medium";
        private string MUI_TrustedSite_M3 = "-Prompt before downloading potentially unsafe content.\n-Unsighed ActiveX controls will not be download.";

        private string MUI_TrustedSite_MH1 = "This zone contains websites that you trust not to damage your computer or your files.";
        private string MUI_TrustedSite_MH2 = "Medium-high";
        private string MUI_TrustedSite_MH3 = "-Appropriate for most websites.\n-Prompt before downloading potentially unsafe content.\n-Unsighed ActiveX controls will not be download.";

        private string MUI_TrustedSite_H1 = "This zone contains websites that you trust not to damage your computer or your files.";
        private string MUI_TrustedSite_H2 = "High";
        private string MUI_TrustedSite_H3 = "-Appropriate for websites that might have harmful content.\n-Maxinum safeguards.\n-Less secure features are disabled.";
        #endregion

        #region Restricted sites
        /// <summary>
        /// Restricted Sites defines texts for the H level only.
        /// </summary>
        private string MUI_RestrictedSite = "Restricted Sites";
        private string MUI_RestrictedSite_H1 = "This zone contains websites that might damage your computer or your files.";
        private string MUI_RestrictedSite_H2 = "High";
        private string MUI_RestrictedSite_H3 = "-Appropriate for websites that might have harmful content.\n-Maxinum safeguards.\n-Less secure features are disabled.";
        #endregion

        /// <summary>
        /// Names of the profile name field and of the five sections: General, Security, Green, BIOS
        /// and Device.
        /// </summary>
        private string MUI_PolicyName = "Policy Name";
        private string MUI_General = "General";
        private string MUI_Security = "Security";
        private string MUI_Green = "Green";
        private string MUI_BIOS = "BIOS";
        private string MUI_Device = "Device";

        /// <summary>
        /// Labels that switch each section's control on, in the same order as the section names
        /// above.
        /// </summary>
        private string MUI_EnableGeneral = "Enable general control";
        private string MUI_EnableSecurity = "Enable security control";
        private string MUI_EnableGreen = "Enable green control";
        private string MUI_EnableBIOS = "Enable BIOS control";
        private string MUI_EnableDevice = "Enable device control";

        /// <summary>
        /// Texts for the General section, covering wallpaper, screen saver, home page and AutoPlay.
        /// </summary>
        private string MUI_WallPaper = "WallPaper";
        private string MUI_Browse = "Browse";
        private string MUI_ScreenSaver = "Screen saver";
        private string MUI_HomePage = "Home page";
        private string MUI_Autoplay = "Auto play";
        private string MUI_Enable = "Enable";
        private string MUI_Disable = "Disable";
        private string MUI_HomePage_Custom = "Use following as your home page";
        private string MUI_HomePage_Blank = "Use blank as your home page";


        /// <summary>
        /// Texts for the Security section's user account policy: password age, password length,
        /// password complexity and account lockout.
        /// </summary>
        private string MUI_EnableSecuritySetting = "Enable security setting";
        private string MUI_EnableUserAccountSetting = "Enable user account policy";
        private string MUI_PasswordAge = "Password age";
        private string MUI_PasswordLength = "Minimum password length";
        private string MUI_PasswordComplexity = "Password Complexity";
        private string MUI_AccountLockout = "Account lockout";

        private string MUI_MinPSDAge = "Minimum password age";
        private string MUI_MaxPSDAge = "Maximum password age";
        /// <summary>
        /// MUI_Days1 and MUI_Days2 hold the same text.
        /// </summary>
        private string MUI_Days1 = "Day(s)";
        private string MUI_Days2 = "Day(s)";

        private string MUI_LockoutDuration = "Account lockout duration";
        private string MUI_Lockoutthreshold = "Account lockout threshold";

        private string MUI_PSDLength = "Character(s)";
        private string MUI_LockoutTimes = "Time(s)";

        /// <summary>
        /// Texts for the Green section, listing the display and sleep items for on-battery and
        /// plugged-in power.
        /// </summary>
        private string MUI_DimDisplay = "Dim the display";
        private string MUI_TurnOffDisplay = "Turn off the display";
        private string MUI_ToS3 = "Put the computer to sleep";
        private string MUI_BatteryItem = "On battery";
        private string MUI_PlugInItem = "Plugged in";
        /// <summary>
        /// The escaped quotes put the words Dim the display inside literal quote marks in the shown
        /// text.
        /// </summary>
        private string MUI_Notificaion = "\"Dim the display\" setting will be only applied on Windows 7.";

        /// <summary>
        /// Texts for the BIOS section; MUI_Limit is only a displayed hint about password length.
        /// </summary>
        private string MUI_Supervisor_PSD = "Supervisor password";
        private string MUI_Limit = "(4-8 characters)";
        private string MUI_User_PSD = "User password";
        private string MUI_BootSequence = "Change boot sequence settings";
        private string MUI_AssetTag = "Asset tag";

        /// <summary>
        /// Device names for the Device section, together with the Lock label.
        /// </summary>
        private string MUI_USB = "USB";
        private string MUI_Lock = "Lock";
        private string MUI_3G = "3G";
        private string MUI_Bluetooth = "Bluetooth";
        private string MUI_ODD = "Optical Disk Drive";
        private string MUI_LAN = "LAN";
        private string MUI_WLAN = "WLAN";
        private string MUI_CardReader = "Card reader";
        private string MUI_Camera = "Camera";
        private string MUI_Wimax = "Wimax";
        private string MUI_Audio = "Audio";

        /// <summary>
        /// Longer description texts for the AutoPlay, IE security and account policy items.
        /// </summary>
        private string MUI_Desc_AutoPlay = "Control AutoPlay function for all media and device";
        private string MUI_Desc_IESecurity = "Control security setting for different zones";
        private string MUI_Desc_AccountPolicy = "It helps avoid the threat of acquiring the credentials of a compromised user account via manual ways or by using tools and attemping to try to logon system via trial and error.";
        private string MUI_Desc_MaxPasswordAge = "Determine the number of days that a password can be used before the system requires the user to change it";
        private string MUI_Desc_MinPasswordAge = "Determine the number of days that a password must be used before the user is allowed to change it";
        private string MUI_Desc_MinPasswordLength = "Determine the least number of characters that can make up a password for a user account.";
        private string MUI_Desc_PasswordComplexity = "Determine whether passwords must meet a series of guidelines that are considered important for a strong password.";
        private string MUI_Desc_AccountLockoutDuration = "Determine the number of minutes a locked-out account remains locked out before automatically becoming unlocked";
        private string MUI_Desc_AccountLockoutThreshold = "Determine the number of failed logon attempts that will cause a user account to be locked out. A locked-out account cannot be used until the number of minutes specified by Account lockout duration expires.";
        #endregion

        #region Image
        /// <summary>
        /// Each zone gets an _N and a _D BitmapImage; they are created here with no source set.
        /// </summary>
        BitmapImage img_Internet_N = new BitmapImage();
        BitmapImage img_Internet_D = new BitmapImage();

        BitmapImage img_Intranet_N = new BitmapImage();
        BitmapImage img_Intranet_D = new BitmapImage();

        BitmapImage img_TrustedSite_N = new BitmapImage();
        BitmapImage img_TrustedSite_D = new BitmapImage();

        BitmapImage img_RestrictedSite_N = new BitmapImage();
        BitmapImage img_RestrictedSite_D = new BitmapImage();
        #endregion

        /// <summary>
        /// Defaults to true; only the constructor that takes an AskApply parameter changes it.
        /// </summary>
        bool _AskApply = true;

        #region Constructor
        /// <summary>
        /// this constructor funcion is for new.
        /// </summary>
        /// <param name="ApplyPolicy"></param>
        public Window_AddProfile(Window1.ApplyPolicy ApplyPolicy)
        {
            // Must run first, because the named XAML elements are only created here; the edit
            // constructor writes tbx_PolicyName soon after this call.
            InitializeComponent();

            // No name list is passed to this constructor, so it supplies an empty one to keep
            // existProfileList non-null.
            existProfileList = new List<string>();
            this.Title = Window1._Caption;
            this._ApplyPolicy = ApplyPolicy;

            // The manager is built from CommLib.CommDef.DBPath(), and QueryProfile() is called
            // without a profile name.
            IPolicyProfileMgr lMgr = PolicyFactory.GetPolicyProfileMgr(CommLib.CommDef.DBPath());
            policy = lMgr.QueryProfile();

            // Runs after both the controls and policy have been set up.
            SetMUILayout();
            // The two password-input flags start false in every construction path.
            bSupervisorPwdInput = false;
            bUserPwdInput = false;
        }

        /// <summary>
        /// this constructor funcion is for new.
        /// </summary>
        /// <param name="myfileList"></param>
        /// <param name="AskApply"></param>
        /// <param name="ApplyPolicy"></param>
        public Window_AddProfile(List<string> myfileList, bool AskApply, Window1.ApplyPolicy ApplyPolicy)
        {
            // Same setup as the first constructor, except that it keeps the caller's name list and
            // replaces the _AskApply default.
            InitializeComponent();

            // This is the caller's list object, not a copy of it.
            existProfileList = myfileList;
            this.Title = Window1._Caption;
            this._ApplyPolicy = ApplyPolicy;

            IPolicyProfileMgr lMgr = PolicyFactory.GetPolicyProfileMgr(CommLib.CommDef.DBPath());
            policy = lMgr.QueryProfile();

            SetMUILayout();
            // Assigned after SetMUILayout, so while that method runs _AskApply still holds its
            // default of true.
            _AskApply = AskApply;
            bSupervisorPwdInput = false;
            bUserPwdInput = false;
        }

        /// <summary>
        /// this constructor funcion is for edit.
        /// </summary>
        /// <param name="currentProfile"></param>
        /// <param name="myfileList"></param>
        /// <param name="ApplyPolicy"></param>
        public Window_AddProfile(string currentProfile, List<string> myfileList, Window1.ApplyPolicy ApplyPolicy)
        {
            // The edit path: it stores the profile name, loads that profile and marks the window
            // as editing.
            InitializeComponent();

            this.Title = Window1._Caption;
            existProfileList = myfileList;
            // Only this constructor sets CurrentProflie; the other two leave it as an empty
            // string.
            CurrentProflie = currentProfile;
            this._ApplyPolicy = ApplyPolicy;

            IPolicyProfileMgr lMgr = PolicyFactory.GetPolicyProfileMgr(CommLib.CommDef.DBPath());
            // Loads the profile whose name was passed in, unlike the unnamed query the new-profile
            // constructors use.
            policy = lMgr.QueryProfile(currentProfile);

            // The name box is filled before SetMUILayout runs, so during that call the box already
            // holds the edited profile's name.
            tbx_PolicyName.Text = currentProfile;
            SetMUILayout();

            // Set after SetMUILayout, so editMode is still false while that method runs, even on
            // this edit path.
            editMode = true;
            bSupervisorPwdInput = false;
            bUserPwdInput = false;
        }
        #endregion
    }
}
