/*
 * Runs a WPF dashboard with three lists: notifications about managed clients, newly seen clients
 * waiting to be paired, and the latest log entries, plus total, online and offline client counts.
 * Notifications come from comparing each client's newest asset XML file with its stored database
 * records, from diagnostic and software deployment results in that file, and from offline and
 * first-boot age limits read from the registry. New clients come from Window1's unmanaged agent
 * list minus its pair list; the user can pair checked ones or send a save request for checked
 * notifications to the server. Log loading and report export run on worker threads and pass every
 * change to the bound collections and controls back through the dispatcher. Localized texts are
 * loaded once in the constructor and then used as templates by the check methods.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.IO;
using System.Windows.Media.Imaging;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Threading;
using System.Windows.Input;
using AssMgr;
using System.Globalization;
using System.Timers;
using CommLib;
using AssColEng;
using System.Windows.Threading;
using ConRemotObj;
using System.Runtime.InteropServices;
using System.Text;
using SWLicMgr;
using XMLParser;
using dBAccess;
namespace ConUI
{
    /// <summary>
    /// Interaction logic for DashBoardControl.xaml
    /// </summary>
    public partial class DashBoardControl : UserControl
    {
        [DllImport("shell32.dll")]
        static extern int SHGetFolderPath(IntPtr hwndOwner, int nFolder, IntPtr hToken, uint dwFlags, [Out] StringBuilder pszPath); 

        /// <summary>
        /// Server connection passed to the constructor. Only the save handler uses it, sending one
        /// message per checked notification, and it skips sending when the reference is null.
        /// </summary>
        private RomoteObjSvr rmobj_Svc;
        /// <summary>
        /// These defaults are overwritten by GetMUIText during construction. A field that
        /// GetMUIText never assigns, such as MUI_BIOS, MUI_HDD_NOT_SUPPORT or
        /// MUI_LicenseHasOverdued, keeps the English text written here for the life of the control.
        /// </summary>
        public string strAssetChange = "Asset change status";
        public string strNewComputer = "New client";
        /// <summary>
        /// The day, year and license templates carry the marker 0+-()[] where a number belongs.
        /// GetMUIText puts the same marker into the localized texts, and the notification builders
        /// later replace the marker with the computed count, so the marker text must stay identical
        /// in all of these places.
        /// </summary>
        public string MUI_Offlinetimeout = "Client is offline up to 0+-()[] day(s)";
        public string MUI_FirstBootTimeout = "Client is used up to 0+-()[] year(s)";
        public string MUI_LicenseOverdue = "License will be overdue after 0+-()[] day(s)";
        public string MUI_LicenseHasOverdued = "License has been expired";
        /// <summary>
        /// The count labels end in ": " so that UpadteClientStatus can append the number directly,
        /// for example "Online: " followed by 3.
        /// </summary>
        private string MUI_Client_Total = "Total clients: ";
        private string MUI_Client_Online = "Online: ";
        private string MUI_Client_Offline = "Offline: ";
        public string strComputerName = "Client";
        public string strDetail = "Detail";
        public string strSave = "Save";
        public string strPair = "Add";
        public string strGenerateReport = "Generate report";
        String filePath = String.Empty;
        private string MUI_OSManufacturer = "OS manufacturer";
        private string MUI_OSCSName = "Computer name";
        private string MUI_CSManufacturer = "System manufacturer";
        private string MUI_CSModel = "System model";
        private string MUI_CSType = "System type";
        private string MUI_BIOSVersion = "BIOS version";
        private string MUI_BIOSDate = "BIOS date";
        private string MUI_BIOSSMBIOSVersion = "SMBIOS version";
        private string MUI_BIOSSerialNumber = "Serial number";
        private string MUI_FirstBoot = "System first boot time";
        private string MUI_CPU = "Processor";
        private string MUI_VGA = "Graphic";
        private string MUI_RAM = "Memory";
        private string MUI_HDD = "Hard disk drive";
        private string MUI_ODD = "Optical disk drive";
        private string MUI_NETWORK_LAN = "Local area network (LAN)";
        private string MUI_NETWORK_WLAN = "Wireless local area network (WLAN)";
        private string MUI_NETWORK_3G = "Mobile Broadband";
        private string MUI_MODEM = "Modem";
        private string MUI_BATTERY = "Battery";
        private string MUI_BLUETOOTH = "Bluetooth";
        private string MUI_CHIPSET = "Chipset";
        private string MUI_SOUNDDEVICE = "Sound";
        private string MUI_Changed = "changed";
        private string MUI_SW_Installed = "Software installed";
        private string MUI_SW_Removed = "Software removed";
        private string MUI_Hotfix_Installed = "Hotfix installed";
        private string MUI_Hotfix_Removed = "Hotfix removed";
        private string MUI_SystemInformationAndHardware = "System Information & Hardware";
        private string MUI_ComputerName = "Computer name";
        private string MUI_GroupName = "Group name";
        private string MUI_Model = "Model";
        private string MUI_Manufacturer = "Manufacturer";
        private string MUI_SeriesNumber = "Serial number";
        private string MUI_OSName = "OS Name";
        private string MUI_OSVersion = "OS Version";
        private string MUI_BIOS = "BIOS";
        private string MUI_AssetTag = "Asset tag";
        private string MUI_Processor = "Processor";
        private string MUI_Memory = "Memory";
        private string MUI_Chipset = "Chipset";
        private string MUI_Graphic = "Graphic";
        private string MUI_HardDiskDrive = "Hard disk drive";
        private string MUI_OpticalDiskDrive = "Optical disk drive";
        private string MUI_LAN = "LAN";
        private string MUI_MACADDR = "Mac Address";
        private string MUI_WLAN = "WLAN";
        private string MUI_MobileBroadband = "Mobile broadband";
        private string MUI_Modem = "Modem";
        private string MUI_Bluetooth = "Bluetooth";
        private string MUI_Battery = "Battery";
        private string MUI_Sound = "Sound";
        private string MUI_IntelAMT = "Intel AMT";
        private string MUI_Software = "Software";
        private string MUI_SoftwareName = "Software name";
        private string MUI_Publisher = "Publisher";
        private string MUI_Date = "Date";
        private string MUI_Version = "Version";
        private string MUI_Hotfix = "Hotfix";
        private string MUI_ProgramName = "Program";
        private string MUI_SoftwareLicense = "Software license";
        private string MUI_License = "License key";
        private string MUI_DueDate = "Due Date";
        private string MUI_Log = "Log";
        private string MUI_Notifications = "Notifications";
        /// <summary>
        /// The "0" here is a placeholder that the constructor replaces with "50", the same number
        /// of entries that LoadLogs fetches.
        /// </summary>
        private string MUI_LatestLogs = "Latest 0 logs";
        private string MUI_Client = "Client";
        private string MUI_Time = "Time";
        private string MUI_AND = "and";
        private string MUI_Name = "Name";
        private string MUI_InstalledOn = "Installed on";
        private string MUI_Refresh = "Refresh";
        private string MUI_HDD_NOT_SUPPORT = "HDD diagnostic is not supported";
        private string MUI_HDD_FULL_PASS = "HDD full test is pass";
        private string MUI_HDD_FULL_FAIL = "HDD full test is fail";
        private string MUI_HDD_FULL_NOT_COMPLETE = "HDD full test is not complete";
        private string MUI_HDD_QUICK_FAIL = "HDD quick test is fail";
        private string MUI_HDD_QUICK_PASS = "HDD quick test is pass";
        private string MUI_HDD_QUICK_NOT_COMPLETE = "HDD quick test is not complete";
        private string MUI_MEM_FAIL = "Memory test is fail";
        private string MUI_MEM_PASS = "Memory test is pass";
        private string MUI_MEM_NOT_COMPLETE = "Memory test is not complete";
        private string MUI_MEM_NOT_SUPPORT = "Memory diagnostic is not supported";
        /// <summary>
        /// %package% is replaced with each deployment's package name in CheckInstallResult, giving
        /// one notification line per package.
        /// </summary>
        private string MUI_INSTALL_PASS = "%package% is install success on the client.";
        private string MUI_INSTALL_FAIL = "%package% is install fail on the client.";
        /// <summary>
        /// These three collections are the ItemsSource of the three list views. WPF requires bound
        /// collections like these to be changed on the UI thread, which is why LoadLogs, running on
        /// a worker thread, sends every Clear and Add through the dispatcher.
        /// AssetChange_Collection holds every notification kind at once, and the methods below tell
        /// them apart by EventType.
        /// </summary>
        public ObservableCollection<ListViewItem_AgentEvent> AssetChange_Collection = new ObservableCollection<ListViewItem_AgentEvent>();
        public ObservableCollection<ListViewItem_AgentEvent> NewClient_Collection = new ObservableCollection<ListViewItem_AgentEvent>();
        public ObservableCollection<ListViewItem_Log> Log_Collection = new ObservableCollection<ListViewItem_Log>();

        /// <summary>
        /// The header check boxes live inside list view templates, so XAML does not generate fields
        /// for them. Their Loaded handlers store them in these fields, and any code that reads them
        /// before the headers have loaded would get null.
        /// </summary>
        private CheckBox CheckBox_AssetChange_SelectAll;
        private CheckBox CheckBox_NewComputer_SelectAll;
        private TextBlock TextBlock_AssetChange_Name;
        private TextBlock TextBlock_NewComputer_Name;
        private TextBlock TextBlock_Offline_Name;
        /// <summary>
        /// Navigation callback from Window1. It is invoked when the total-clients text is clicked,
        /// and the call is skipped when the callback is null.
        /// </summary>
        private Window1.GoToClientMgrPage _GoToClientMgr;
        /// <summary>
        /// Remembers which tab, notifications or logs, was last chosen with a mouse release. The
        /// mouse-leave handlers use it to choose between the focused image and the plain image for
        /// each tab.
        /// </summary>
        private DashView _DashView;
        /// <summary>
        /// Static, so one flag is shared by every instance of the control. LoadLogs sets it for the
        /// duration of a load, the log buttons check it before starting another load thread, and
        /// the constructor resets it.
        /// </summary>
        private static bool bLoadingLogs = false;
        /// <summary>
        /// Binds the three collections to their list views, stores the server and navigation
        /// references, and copies localized texts into headers and buttons. GetMUIText has to run
        /// before those copies are made, because the headers keep the copied strings and are not
        /// updated afterwards. The Save and Add buttons start disabled; the checkbox handlers
        /// enable them once a row is checked.
        /// </summary>
        public DashBoardControl(RomoteObjSvr objServer, Window1.GoToClientMgrPage GoToClientMgr, Window1 root)
        {
            // _root is stored before InitializeComponent. The detail windows opened later receive
            // it as their owner argument.
            _root = root;
            InitializeComponent();
            this.GetMUIText();
            this.ListView_Event_Asset.ItemsSource = AssetChange_Collection;
            this.ListView_Event_NewComputer.ItemsSource = NewClient_Collection;
            this.ListView_Event_Log.ItemsSource = Log_Collection;
            Button_SaveAssetChange.IsEnabled = false;
            Button_Pair.IsEnabled = false;
            this.rmobj_Svc = objServer;
            this._GoToClientMgr = GoToClientMgr;
            this.TextBlock_NewComputerDesc.Text = strNewComputer;
            this.ColumnHeader_Asset_Name.Header = strComputerName;
            this.ColumnHeader_Asset_Detail.Header = strDetail;
            this.ColumnHeader_Asset_Time.Header = MUI_Time;

            this.ColumnHeader_Log_Client.Header = MUI_Client;
            this.ColumnHeader_Log_Event.Header = strDetail;
            this.ColumnHeader_Log_Time.Header = MUI_Time;

            this.ColumnHeader_NewComputer_Name.Header = strComputerName;
            tb_SaveAsset.Text = strSave;
            tb_GenerateReport.Text = strGenerateReport;
            tb_Pair.Text = strPair;
            tb_RefreshLog.Text = MUI_Refresh;
            tb_LogView.Text = MUI_Log;
            tb_Asset.Text = MUI_Notifications;
            // Turns the localized "Latest 0 logs" text into "Latest 50 logs". Note that every "0"
            // in the localized text is replaced, not only the placeholder.
            this.TextBlock_LatestLog.Text = MUI_LatestLogs.Replace("0", "50");
            this.LoadImage();
            // Clears the shared loading flag so that a new instance can start its own log load.
            bLoadingLogs = false;
        }
        /// <summary>
        /// Replaces the default texts with localized strings looked up by key. Some keys feed more
        /// than one field; for example, t_SWName fills both the software-name and program-name
        /// columns. Strings used as templates get their placeholders prepared here, so this method
        /// must run before any check method builds notification text.
        /// </summary>
        public void GetMUIText()
        {
            strAssetChange = CommLib.MUISetting.GetMUIString("t_AssetStatus");
            strNewComputer = CommLib.MUISetting.GetMUIString("t_NewClient");
            // Every "0" in the localized day, year and license texts becomes the marker. For
            // example, "Client is offline up to 0 day(s)" becomes "Client is offline up to 0+-()[]
            // day(s)", and CheckOfflineTimeoutClients later turns the marker into the actual
            // count, such as 9.
            this.MUI_Offlinetimeout = CommLib.MUISetting.GetMUIString("t_ClientOffline_day").Replace("0", "0+-()[]");
            this.MUI_FirstBootTimeout = CommLib.MUISetting.GetMUIString("t_ClientOffline_year").Replace("0", "0+-()[]");
            this.MUI_LicenseOverdue = CommLib.MUISetting.GetMUIString("t_LicenseExpire_day").Replace("0", "0+-()[]");
            this.strComputerName = CommLib.MUISetting.GetMUIString("t_Client");
            this.strDetail = CommLib.MUISetting.GetMUIString("t_Detail");
            this.strSave = CommLib.MUISetting.GetMUIString("t_Save");
            this.strPair = CommLib.MUISetting.GetMUIString("t_Add");
            this.strGenerateReport = CommLib.MUISetting.GetMUIString("t_GenerateReport");
            // A colon and a space are appended so that UpadteClientStatus can simply concatenate
            // the count onto these labels.
            this.MUI_Client_Total = CommLib.MUISetting.GetMUIString("t_TotalClient") + ": ";
            this.MUI_Client_Online = CommLib.MUISetting.GetMUIString("t_Online") + ": ";
            this.MUI_Client_Offline = CommLib.MUISetting.GetMUIString("t_Offline") + ": ";

            this.MUI_OSName = CommLib.MUISetting.GetMUIString("t_OSName");
            this.MUI_OSVersion = CommLib.MUISetting.GetMUIString("t_Version");
            this.MUI_OSManufacturer = CommLib.MUISetting.GetMUIString("t_OSManufacturer");
            this.MUI_AssetTag = CommLib.MUISetting.GetMUIString("t_AssetTag");
            this.MUI_OSCSName = CommLib.MUISetting.GetMUIString("t_ComputerName");
            this.MUI_CSManufacturer = CommLib.MUISetting.GetMUIString("t_SysManufacturer");
            this.MUI_CSModel = CommLib.MUISetting.GetMUIString("t_SysModel");
            this.MUI_CSType = CommLib.MUISetting.GetMUIString("t_Type");
            this.MUI_BIOSVersion = CommLib.MUISetting.GetMUIString("t_BIOSVersion");
            this.MUI_BIOSDate = CommLib.MUISetting.GetMUIString("t_BIOSDate");
            this.MUI_BIOSSerialNumber = CommLib.MUISetting.GetMUIString("t_SerielNum");
            this.MUI_FirstBoot = CommLib.MUISetting.GetMUIString("t_SysFirsyBootTime");
            this.MUI_CPU = CommLib.MUISetting.GetMUIString("t_Processor");
            this.MUI_VGA = CommLib.MUISetting.GetMUIString("t_Graphic");
            this.MUI_RAM = CommLib.MUISetting.GetMUIString("t_Memory");
            this.MUI_HDD = CommLib.MUISetting.GetMUIString("t_HDD");
            this.MUI_ODD = CommLib.MUISetting.GetMUIString("t_ODD");
            this.MUI_NETWORK_LAN = CommLib.MUISetting.GetMUIString("t_LAN_Full");
            this.MUI_NETWORK_WLAN = CommLib.MUISetting.GetMUIString("t_WLAN_Full");
            this.MUI_NETWORK_3G = CommLib.MUISetting.GetMUIString("t_MobileBD");
            this.MUI_MODEM = CommLib.MUISetting.GetMUIString("t_Modem");
            this.MUI_BATTERY = CommLib.MUISetting.GetMUIString("t_Battery");
            this.MUI_BLUETOOTH = CommLib.MUISetting.GetMUIString("t_BT");
            this.MUI_CHIPSET = CommLib.MUISetting.GetMUIString("t_Chipset");
            this.MUI_SOUNDDEVICE = CommLib.MUISetting.GetMUIString("t_Sound");
            this.MUI_Software = CommLib.MUISetting.GetMUIString("t_SW");
            this.MUI_Hotfix = CommLib.MUISetting.GetMUIString("t_Hotfix");
            // The system and hardware labels are joined with " & " to form the first sheet name of
            // the exported report.
            this.MUI_SystemInformationAndHardware = CommLib.MUISetting.GetMUIString("t_SysInfo") + " & " + CommLib.MUISetting.GetMUIString("t_HW");

            this.MUI_WLAN = CommLib.MUISetting.GetMUIString("t_WIFI");
            this.MUI_MobileBroadband = CommLib.MUISetting.GetMUIString("t_MobileBD");
            this.MUI_BIOSSMBIOSVersion = CommLib.MUISetting.GetMUIString("t_SMBIOSVersion");
            // Every comparison method calls Replace("CPU", label) on this text. A component label
            // therefore appears only where the localized text contains CPU; the built-in default
            // "changed" has no such token and would be shown unchanged for every component.
            this.MUI_Changed = CommLib.MUISetting.GetMUIString("t_CPUChnaged");
            this.MUI_SW_Installed = CommLib.MUISetting.GetMUIString("t_SoftwareInstalled");
            this.MUI_SW_Removed = CommLib.MUISetting.GetMUIString("t_SoftwareRemoved");
            this.MUI_Hotfix_Installed = CommLib.MUISetting.GetMUIString("t_HotfixInstalled");
            this.MUI_Hotfix_Removed = CommLib.MUISetting.GetMUIString("t_HotfixRemoved");
            this.MUI_ComputerName = CommLib.MUISetting.GetMUIString("t_ComputerName");
            this.MUI_GroupName = CommLib.MUISetting.GetMUIString("t_GroupName");
            this.MUI_Model = CommLib.MUISetting.GetMUIString("t_Model");
            this.MUI_Manufacturer = CommLib.MUISetting.GetMUIString("t_Manufacturer");
            this.MUI_Modem = CommLib.MUISetting.GetMUIString("t_Modem");
            this.MUI_Battery = CommLib.MUISetting.GetMUIString("t_Battery");
            this.MUI_Sound = CommLib.MUISetting.GetMUIString("t_Sound");
            this.MUI_SeriesNumber = CommLib.MUISetting.GetMUIString("t_SerielNum");
            this.MUI_Processor = CommLib.MUISetting.GetMUIString("t_Processor");
            this.MUI_Memory = CommLib.MUISetting.GetMUIString("t_Memory");
            this.MUI_Graphic = CommLib.MUISetting.GetMUIString("t_Graphic");
            this.MUI_HardDiskDrive = CommLib.MUISetting.GetMUIString("t_HDD");
            this.MUI_OpticalDiskDrive = CommLib.MUISetting.GetMUIString("t_ODD");
            this.MUI_LAN = CommLib.MUISetting.GetMUIString("t_LAN");
            this.MUI_MACADDR = CommLib.MUISetting.GetMUIString("MUI_MACADDR");
            this.MUI_Bluetooth = CommLib.MUISetting.GetMUIString("t_BT");
            this.MUI_Chipset = CommLib.MUISetting.GetMUIString("t_Chipset");
            this.MUI_WLAN = CommLib.MUISetting.GetMUIString("t_WIFI");
            this.MUI_MobileBroadband = CommLib.MUISetting.GetMUIString("t_MobileBD");
            this.MUI_IntelAMT = CommLib.MUISetting.GetMUIString("t_IntelAMT");

            this.MUI_SoftwareName = CommLib.MUISetting.GetMUIString("t_SWName");
            this.MUI_Publisher = CommLib.MUISetting.GetMUIString("t_Publisher");
            this.MUI_Date = CommLib.MUISetting.GetMUIString("t_Date");
            this.MUI_Version = CommLib.MUISetting.GetMUIString("t_Version");
            this.MUI_ProgramName = CommLib.MUISetting.GetMUIString("t_SWName");
            this.MUI_SoftwareLicense = CommLib.MUISetting.GetMUIString("t_SWLicense");
            this.MUI_License = CommLib.MUISetting.GetMUIString("t_ProductKey");
            this.MUI_DueDate = CommLib.MUISetting.GetMUIString("t_ExpirationDate");
            this.MUI_Log = CommLib.MUISetting.GetMUIString("t_Logs");
            this.MUI_Notifications = CommLib.MUISetting.GetMUIString("t_Notifications");
            this.MUI_LatestLogs = CommLib.MUISetting.GetMUIString("t_Log_LatestLogs");
            this.MUI_Client = CommLib.MUISetting.GetMUIString("t_Client");
            this.MUI_Time = CommLib.MUISetting.GetMUIString("t_Time");
            this.MUI_AND = CommLib.MUISetting.GetMUIString("t_And");
            this.MUI_Name = CommLib.MUISetting.GetMUIString("t_Name");
            this.MUI_InstalledOn = CommLib.MUISetting.GetMUIString("t_InstallDate");
            this.MUI_Refresh = CommLib.MUISetting.GetMUIString("t_Refresh");

            this.MUI_HDD_FULL_PASS = CommLib.MUISetting.GetMUIString("MUI_HDD_FULL_PASS");
            this.MUI_HDD_FULL_FAIL = CommLib.MUISetting.GetMUIString("MUI_HDD_FULL_FAIL");
            this.MUI_HDD_FULL_NOT_COMPLETE = CommLib.MUISetting.GetMUIString("MUI_HDD_FULL_NOT_COMPLETE");
            this.MUI_HDD_QUICK_FAIL = CommLib.MUISetting.GetMUIString("MUI_HDD_QUICK_FAIL");
            this.MUI_HDD_QUICK_PASS = CommLib.MUISetting.GetMUIString("MUI_HDD_QUICK_PASS");
            this.MUI_HDD_QUICK_NOT_COMPLETE = CommLib.MUISetting.GetMUIString("MUI_HDD_QUICK_NOT_COMPLETE");
            this.MUI_MEM_FAIL = CommLib.MUISetting.GetMUIString("MUI_MEM_FAIL");
            this.MUI_MEM_PASS = CommLib.MUISetting.GetMUIString("MUI_MEM_PASS");
            this.MUI_MEM_NOT_COMPLETE = CommLib.MUISetting.GetMUIString("MUI_MEM_NOT_COMPLETE");
            this.MUI_MEM_NOT_SUPPORT = CommLib.MUISetting.GetMUIString("MUI_MEM_NOT_SUPPORT");

            // Install result templates. Their %package% token is filled per package in
            // CheckInstallResult.
            this.MUI_INSTALL_PASS = CommLib.MUISetting.GetMUIString("MUI_SWD_InstallSuccess");
            this.MUI_INSTALL_FAIL = CommLib.MUISetting.GetMUIString("MUI_SWD_InstallFail");
        }
        /// <summary>
        /// Shades rows by their index: even rows get RGB 234 gray and odd rows RGB 220 gray, so
        /// that adjacent rows alternate. Because the shade depends on position, the method must run
        /// again after rows are added or removed, otherwise neighbouring rows can end up with the
        /// same shade. Every item in the list must be a ListViewItem_AgentEvent, or the cast
        /// throws.
        /// </summary>
        private void DrawListviewItemGrid(ref ListView listview)
        {
            for (int i = 0; i < listview.Items.Count; i++)
            {
                if ((i % 2) == 0)
                {
                    ((ListViewItem_AgentEvent)(listview.Items[i])).CellColor = new SolidColorBrush(System.Windows.Media.Color.FromRgb(234, 234, 234));
                }
                else
                {
                    ((ListViewItem_AgentEvent)(listview.Items[i])).CellColor = new SolidColorBrush(System.Windows.Media.Color.FromRgb(220, 220, 220));
                }
            }
            // CellColor is set on the existing items, so the items view is refreshed to make the
            // templates pick up the new brushes.
            listview.Items.Refresh();
        }
        /// <summary>
        /// The same alternating shading as DrawListviewItemGrid, but for the log list. It casts
        /// every item to ListViewItem_Log.
        /// </summary>
        private void DrawListviewItemGrid_Log(ref ListView listview)
        {
            for (int i = 0; i < listview.Items.Count; i++)
            {
                if ((i % 2) == 0)
                {
                    ((ListViewItem_Log)(listview.Items[i])).CellColor = new SolidColorBrush(System.Windows.Media.Color.FromRgb(234, 234, 234));
                }
                else
                {
                    ((ListViewItem_Log)(listview.Items[i])).CellColor = new SolidColorBrush(System.Windows.Media.Color.FromRgb(220, 220, 220));
                }
            }
            listview.Items.Refresh();
        }
        private void TextBlock_AssetChange_Name_Loaded(object sender, RoutedEventArgs e)
        {
        }
        /// <summary>
        /// Captures the notification header check box, which the select-all logic, the Save button
        /// logic and the checkbox handlers read later.
        /// </summary>
        private void CheckBox_AssetChange_SelectAll_Loaded(object sender, RoutedEventArgs e)
        {
            this.CheckBox_AssetChange_SelectAll = sender as CheckBox;
        }
        private void TextBlock_NewComputer_Name_Loaded(object sender, RoutedEventArgs e)
        {
        }
        /// <summary>
        /// Captures the new-client header check box, which UpdateNewComputerEvent and the Add flow
        /// read later.
        /// </summary>
        private void CheckBox_NewComputer_SelectAll_Loaded(object sender, RoutedEventArgs e)
        {
            this.CheckBox_NewComputer_SelectAll = sender as CheckBox;
        }
        /// <summary>
        /// Stores the offline list header and sets its text to the localized client label as soon
        /// as it loads.
        /// </summary>
        private void TextBlock_Offline_Name_Loaded(object sender, RoutedEventArgs e)
        {
            this.TextBlock_Offline_Name = sender as TextBlock;
            this.TextBlock_Offline_Name.Text = strComputerName;
        }
        /// <summary>
        /// Loads four images from Window1._IamgePath as absolute URIs. That path must therefore be
        /// absolute and end with a separator, because each file name is appended to it directly.
        /// The first three images fill the count icons; the fourth is wrapped in an ImageBrush and
        /// used as the background of the client-count panel.
        /// </summary>
        private void LoadImage()
        {
            BitmapImage bi3 = new BitmapImage();
            bi3.BeginInit();
            bi3.UriSource = new Uri(Window1._IamgePath + "sidepanelicon_computer01.png", UriKind.Absolute);
            bi3.EndInit();
            Image_AllComputers.Source = bi3;

            bi3 = new BitmapImage();
            bi3.BeginInit();
            bi3.UriSource = new Uri(Window1._IamgePath + "icon_online.png", UriKind.Absolute);
            bi3.EndInit();
            Image_Online.Source = bi3;

            bi3 = new BitmapImage();
            bi3.BeginInit();
            bi3.UriSource = new Uri(Window1._IamgePath + "icon_offline.png", UriKind.Absolute);
            bi3.EndInit();
            Image_Offline.Source = bi3;

            bi3 = new BitmapImage();
            bi3.BeginInit();
            bi3.UriSource = new Uri(Window1._IamgePath + "title_03.png", UriKind.Absolute);
            bi3.EndInit();
            ImageBrush myBrush = new ImageBrush(bi3);
            StatckPanel_Clients.Background = myBrush;
        }
        /// <summary>
        /// The notifications list is the view shown at start, so the focused notifications-tab
        /// image for the current brand is made visible. A brand that matches none of the three
        /// cases leaves no focused image shown. OptimizeUI then sizes the layout from the loaded
        /// width.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            switch (Window1._Brand)
            {
                case CommLib.BrandSetting.BRAND_ALRIRIO:
                    btn_Asset_F_ALRIRIO.Visibility = Visibility.Visible;
                    break;
                case CommLib.BrandSetting.BRAND_GATEWAY:
                    btn_Asset_F_GATEWAY.Visibility = Visibility.Visible;
                    break;
                case CommLib.BrandSetting.BRAND_FOUNDER:
                    btn_Asset_F_FOUNDER.Visibility = Visibility.Visible;
                    break;
            }
            this.OptimizeUI();
        }
        private void ColumnHeader_Asset_Name_WidthChanged(object sender, PropertyChangedEventArgs e)
        {
        }
        private void ColumnHeader_NewComputer_Name_WidthChanged(object sender, PropertyChangedEventArgs e)
        {
        }
        /// <summary>
        /// Brings the new-client list in line with Window1's unmanaged agents. It drops rows for
        /// clients that are gone or already being paired, adds rows for clients not yet listed,
        /// reshades the list and recomputes the select-all box. Rows that persist keep their
        /// checked state, because existing items are never recreated.
        /// </summary>
        public void UpdateNewComputerEvent()
        {
            Window1._Log.WriteLog(LogMgr.LogLevel.DEBUG, "[DashBoardControl] UpdateNewComputerEvent() start");

            Window1._Log.WriteLog(LogMgr.LogLevel.DEBUG, "[DashBoardControl] UpdateNewComputerEvent() _Un_Managed_AgList count:" + Window1._Un_Managed_AgList.Count.ToString());

            // Works on a copy so that entries can be removed while Window1's shared dictionary is
            // left untouched.
            SortedDictionary<string, RemoteAgentInfo> _Un_Managed_AgList = new SortedDictionary<string, RemoteAgentInfo>(Window1._Un_Managed_AgList);
            List<ListViewItem_AgentEvent> r_list = new List<ListViewItem_AgentEvent>();
            try
            {
                //filter pair list client
                foreach (KeyValuePair<string, RemoteAgentInfo> kvp in new List<KeyValuePair<string, RemoteAgentInfo>>(_Un_Managed_AgList))
                {
                    // The outer loop walks a list snapshot of the copy, so removing keys that are
                    // in the pair list does not break the enumeration. Any exception in this
                    // filtering step is ignored and the method carries on with whatever the copy
                    // holds at that point.
                    foreach (KeyValuePair<string, RemoteAgentInfo> p_kvp in Window1._PairList)
                    {
                        if (kvp.Key.Equals(p_kvp.Key))
                        {
                            _Un_Managed_AgList.Remove(p_kvp.Key);
                            break;
                        }
                    }
                }
            }
            catch
            {
            }

            try
            {
                // A shown row is removed when its client is no longer unmanaged or is in the pair
                // list. Removals are collected in r_list rather than made inside the loop, because
                // changing the collection during enumeration would throw.
                foreach (ListViewItem_AgentEvent client in NewClient_Collection)
                {
                    bool stillExist = false;
                    foreach (KeyValuePair<string, RemoteAgentInfo> kvp in _Un_Managed_AgList)
                    {
                        if (client.UUID.Equals(kvp.Key))
                        {
                            stillExist = true;
                            // Removing the key means the client will not be added a second time
                            // below. The break straight after Remove is what makes this legal: the
                            // dictionary enumerator is never advanced after the change.
                            _Un_Managed_AgList.Remove(kvp.Key);
                            break;
                        }
                    }
                    foreach (KeyValuePair<string, RemoteAgentInfo> p_kvp in Window1._PairList)
                    {
                        if (client.UUID.Equals(p_kvp.Key))
                        {
                            // A paired client's key was already removed from the copy, so
                            // stillExist is false for it and the row lands in r_list twice. The
                            // second Remove on the ObservableCollection finds nothing and returns
                            // false.
                            r_list.Add(client);
                            break;
                        }
                    }
                    if (false == stillExist)
                    {
                        r_list.Add(client);
                    }
                }
                // Deferred removal, done after enumeration has finished.
                foreach (ListViewItem_AgentEvent r in r_list)
                {
                    NewClient_Collection.Remove(r);
                }

                // Whatever remains in the copy was not matched to any shown row, so each remaining
                // entry becomes a new row.
                foreach (KeyValuePair<string, RemoteAgentInfo> kvp in _Un_Managed_AgList)
                {
                    ListViewItem_AgentEvent _item = new ListViewItem_AgentEvent();
                    _item.Name = kvp.Value.ComputerName;
                    _item.UUID = kvp.Value.UUID;
                    _item.MAC = kvp.Value.MAC;
                    _item.EventType = ListViewItem_AgentEvent.AgentEventType.EventType_NewComputer;
                    NewClient_Collection.Add(_item);
                }
                // Reshading is needed because removals and additions shift row positions.
                DrawListviewItemGrid(ref ListView_Event_NewComputer);
            }
            catch (Exception ex)
            {
                Window1._Log.WriteLog(LogMgr.LogLevel.ERROR, "[DashBoardControl] UpdateNewComputerEvent(): " + ex.Message + ex.Source);
            }
            // The header is checked only when the list is non-empty and every row is checked. For
            // example, three rows with one unchecked leave it cleared, and an empty list also
            // leaves it cleared. This part needs the header check box to have loaded.
            bool unselected = false;
            foreach (ListViewItem_AgentEvent client in NewClient_Collection)
            {
                if (!client.IsChecked)
                {
                    unselected = true;
                    break;
                }
            }

            if (0 == NewClient_Collection.Count)
            {
                this.CheckBox_NewComputer_SelectAll.IsChecked = false;
            }
            else if (unselected)
            {
                this.CheckBox_NewComputer_SelectAll.IsChecked = false;
            }
            else
            {
                this.CheckBox_NewComputer_SelectAll.IsChecked = true;
            }
            Window1._Log.WriteLog(LogMgr.LogLevel.DEBUG, "[DashBoardControl] UpdateNewComputerEvent() end");
        }
        /// <summary>
        /// Appends one notification of type EventType_AssetChange with a visible checkbox and the
        /// current time, then reshades the list. CheckSelectAllClient then pushes the header state
        /// onto every row. As a result, a new event checks all rows when select-all is on and
        /// clears all individual checks when it is off.
        /// </summary>
        public void AddAssetChangeEvent(RemoteAgentInfo agInfo, string detail)
        {
            Window1._Log.WriteLog(LogMgr.LogLevel.DEBUG, "[DashBoardControl] AddAssetChangeEvent() start");
            ListViewItem_AgentEvent _item = new ListViewItem_AgentEvent();
            _item.Name = agInfo.ComputerName;
            _item.UUID = agInfo.UUID;
            _item.MAC = agInfo.MAC;
            _item.EventType = ListViewItem_AgentEvent.AgentEventType.EventType_AssetChange;
            _item.IsCheckBoxVisible = System.Windows.Visibility.Visible;
            _item.AssetDetail = detail;
            _item.Time = System.DateTime.Now;

            AssetChange_Collection.Add(_item);
            DrawListviewItemGrid(ref ListView_Event_Asset);
            CheckSelectAllClient();
        }
        /// <summary>
        /// Re-examines every managed client's asset file. One failing client stops the loop,
        /// because the try block wraps the whole loop; the per-client call catches most errors
        /// itself.
        /// </summary>
        public void CheckAssetChange()
        {
            Window1._Log.WriteLog(LogMgr.LogLevel.DEBUG, "[DashBoardControl] CheckAssetChange() start");
            try
            {
                foreach (KeyValuePair<string, RemoteAgentInfo> kvp in Window1._Managed_AgList)
                {
                    CheckAssetChange(kvp.Value.UUID);
                }
            }
            catch (Exception ex)
            {
                Window1._Log.WriteLog(LogMgr.LogLevel.ERROR, "[DashBoardControl] CheckAssetChange(): " + ex.Message + ex.Source);
            }
            Window1._Log.WriteLog(LogMgr.LogLevel.DEBUG, "[DashBoardControl] CheckAssetChange() end");
        }
        /// <summary>
        /// Removes every EventType_AssetChange row for the client, leaving its offline and
        /// first-boot rows in place.
        /// </summary>
        public void DeleteAssetChange(string UUID)
        {
            bool re_do = true;
            // Removing an item ends the foreach, because a modified collection invalidates its
            // enumerator. The scan therefore restarts after each removal and stops only after a
            // full pass removes nothing.
            while (re_do)
            {
                re_do = false;
                foreach (ListViewItem_AgentEvent _item in AssetChange_Collection)
                {
                    if ((_item.UUID.Equals(UUID)) && (_item.EventType == ListViewItem_AgentEvent.AgentEventType.EventType_AssetChange))
                    {
                        AssetChange_Collection.Remove(_item);
                        re_do = true;
                        break; ;
                    }
                }
            }
        }
        /// <summary>
        /// Rebuilds the asset-change notifications for one client. Old asset-change rows are
        /// cleared first so that repeated checks do not pile up duplicates. New rows are added only
        /// when the client's XML file exists and the client is managed: one summary row for asset
        /// differences, one for diagnostics, and one per deployed package. Each helper parses the
        /// XML file again on its own.
        /// </summary>
        public void CheckAssetChange(string UUID)
        {
            Window1._Log.WriteLog(LogMgr.LogLevel.DEBUG, "[DashBoardControl] CheckAssetChange(UUID) start, UUID:" + UUID);
            DeleteAssetChange(UUID);
            try
            {
                // The file checked is the database path plus \AssetFile\ plus the UUID plus .xml.
                // For UUID ABC this is DBPath()\AssetFile\ABC.xml, the same folder and name the
                // parser is given below.
                if (File.Exists(CommDef.DBPath() + "\\AssetFile\\" + UUID + ".xml"))
                {
                    if (Window1._Managed_AgList.ContainsKey(UUID))
                    {
                        Window1._Log.WriteLog(LogMgr.LogLevel.DEBUG, "[DashBoardControl] CheckAssetChange(UUID) - Show Asset changed");
                        // Asset changed
                        /**asset detail**/
                        string assetDetail = string.Empty;
                        // Builds a sentence such as "OS Name changed, Memory changed and Software
                        // installed". An empty result means either that nothing differed or that
                        // the file could not be read; both cases only log and add no row.
                        assetDetail = CheckAssetDetail(UUID);

                        if (string.IsNullOrEmpty(assetDetail))
                        {
                            Window1._Log.WriteLog(LogMgr.LogLevel.DEBUG, "[DashBoardControl] CheckAssetChange(UUID) - Asset changed but cannot get detail info");
                        }
                        else
                        {
                            AddAssetChangeEvent(Window1._Managed_AgList[UUID], assetDetail);
                        }

                        // check diag detail
                        string DiagDetail = string.Empty;
                        // Diagnostic results come from the same XML file and form a separate
                        // notification row.
                        DiagDetail = CheckDiagDetail(UUID);

                        if (string.IsNullOrEmpty(DiagDetail))
                        {
                            Window1._Log.WriteLog(LogMgr.LogLevel.DEBUG, "[DashBoardControl] CheckDiagDetail(UUID) - Asset changed but cannot get Diag Result");
                        }
                        else
                        {
                            AddAssetChangeEvent(Window1._Managed_AgList[UUID], DiagDetail);
                        }

                        // check sw deployment result
                        List<string> dResult = CheckInstallResult(UUID);
                        // CheckInstallResult returns an empty list rather than null on every path,
                        // so Count is always safe to read here. Each package yields its own
                        // notification row.
                        if (dResult.Count == 0)
                        {
                            Window1._Log.WriteLog(LogMgr.LogLevel.DEBUG, "[DashBoardControl] CheckDiagDetail(UUID) - Asset changed but cannot get SW Deployment Result");
                        }
                        else
                        {
                            foreach (string dPackage in dResult)
                            {
                                AddAssetChangeEvent(Window1._Managed_AgList[UUID], dPackage);
                            }
                        }

                    }
                    else
                    {
                        Window1._Log.WriteLog(LogMgr.LogLevel.DEBUG, "[DashBoardControl] CheckAssetChange(UUID) - Cannot find in _Managed_AgList");
                    }
                }
                else
                {
                    Window1._Log.WriteLog(LogMgr.LogLevel.DEBUG, "[DashBoardControl] CheckAssetChange(UUID) - Cannot find new asset xml file");
                }
            }
            catch (Exception ex)
            {
                Window1._Log.WriteLog(LogMgr.LogLevel.ERROR, "[DashBoardControl] CheckAssetChange(): " + ex.Message + ex.Source);
            }
            Window1._Log.WriteLog(LogMgr.LogLevel.DEBUG, "[DashBoardControl] CheckAssetChange() done");
        }
        /// <summary>
        /// Parses the client's XML file and compares it with the database in four passes, in this
        /// order: system configuration, hardware, software, hotfixes. The changed-item phrases are
        /// joined into one sentence in that same order. A read failure returns an empty string, and
        /// an exception is logged and also returns whatever was built so far.
        /// </summary>
        private string CheckAssetDetail(string UUID)
        {
            string result = string.Empty;
            try
            {
                AssetInfo _assInfo_New = new AssetInfo(true);
                XMLParserEng engParser = new XMLParserEng(true);
                if (!engParser.ReadAssetInfo(CommDef.DBPath() + "\\AssetFile", UUID, ref _assInfo_New))
                {
                    result = string.Empty;
                }
                else
                {
                    #region DB access
                    // resultList is handed to each comparison by ref. Each comparison assigns its
                    // own new list to it, and its contents are copied into chaggedList before the
                    // next pass runs.
                    List<string> chaggedList = new List<string>();
                    List<string> resultList = new List<string>();

                    // check sys configuration
                    CheckAssetDetail_SysConfiguration(UUID, _assInfo_New, ref resultList);
                    if (resultList.Count > 0) { chaggedList.AddRange(resultList); resultList.Clear(); }

                    // check hardware
                    CheckAssetDetail_Hardware(UUID, _assInfo_New, ref resultList);
                    if (resultList.Count > 0) { chaggedList.AddRange(resultList); resultList.Clear(); }

                    // check software
                    CheckAssetDetail_Software(UUID, _assInfo_New, ref resultList);
                    if (resultList.Count > 0) { chaggedList.AddRange(resultList); resultList.Clear(); }

                    // check hotfix
                    CheckAssetDetail_Hotfix(UUID, _assInfo_New, ref resultList);
                    if (resultList.Count > 0) { chaggedList.AddRange(resultList); }
                    #endregion

                    // Joins the phrases with commas and puts the localized "and" before the last
                    // one. With A, B and C: at i=0, 0 <= 0 appends ", "; at i=1, i equals Count-2
                    // and appends " and "; at i=2 nothing is appended, giving "A, B and C". Two
                    // phrases give "A and B", and one phrase is returned unchanged.
                    if (chaggedList.Count > 0)
                    {
                        for (int i = 0; i < chaggedList.Count; i++)
                        {
                            result += chaggedList[i];
                            if (i <= (chaggedList.Count - 3))
                            {
                                result += ", ";
                            }
                            else if (i == (chaggedList.Count - 2))
                            {
                                result += " " + MUI_AND + " ";
                            }
                        }
                    } 
                }
            }
            catch (Exception ex)
            {
                Window1._Log.WriteLog(LogMgr.LogLevel.ERROR, "[DashBoardControl] CheckAssetDetail(string UUID):" + ex.Message + ex.Source);
            }

            return result;
        }
        /// <summary>
        /// Summarizes only the first diagnostic entry in the XML file. A null or empty list, or a
        /// file that cannot be read, yields an empty string. The result is one line per reported
        /// test, each ending with a newline, or else a single not-supported message.
        /// </summary>
        private string CheckDiagDetail(string UUID)
        {
            string result = string.Empty;
            try
            {

                AssetInfo _assInfo_New = new AssetInfo(true);
                XMLParserEng engParser = new XMLParserEng(true);
                if (!engParser.ReadAssetInfo(CommDef.DBPath() + "\\AssetFile", UUID, ref _assInfo_New))
                {
                    result = string.Empty;
                }
                else
                {
                    List<string> chaggedList = new List<string>();
                    List<string> resultList = new List<string>();

                    List<Diagnostic> _diagResult = _assInfo_New.Diagnostics;
                    if (_diagResult == null) { return result; }
                    if (_diagResult.Count == 0) { return result; }
                    // An empty Capability means the tests ran. Each non-empty result for memory,
                    // the full disk test and the quick disk test adds one line, in that fixed
                    // order.
                    if (string.IsNullOrEmpty(_diagResult[0].Capability))
                    {
                        if (false == string.IsNullOrEmpty(_diagResult[0].MEM))
                        {
                            // The comparison is case-insensitive, because the value is lowered
                            // first. "pass" and "failure" map to their messages, and any other
                            // non-empty value, such as "aborted", maps to not complete.
                            if ("pass" == _diagResult[0].MEM.ToLowerInvariant())
                            {
                                result += MUI_MEM_PASS + Environment.NewLine; ;
                            }
                            else if ("failure" == _diagResult[0].MEM.ToLowerInvariant())
                            {
                                result += MUI_MEM_FAIL + Environment.NewLine; ;
                            }
                            else
                            {
                                result += MUI_MEM_NOT_COMPLETE + Environment.NewLine; ;
                            }
                        }

                        if (false == string.IsNullOrEmpty(_diagResult[0].HDDLong))
                        {
                            if ("pass" == _diagResult[0].HDDLong.ToLowerInvariant())
                            {
                                result += MUI_HDD_FULL_PASS + Environment.NewLine; ;
                            }
                            else if ("failure" == _diagResult[0].HDDLong.ToLowerInvariant())
                            {
                                result += MUI_HDD_FULL_FAIL + Environment.NewLine; ;
                            }
                            else
                            {
                                result += MUI_HDD_FULL_NOT_COMPLETE + Environment.NewLine; ;
                            }
                        }

                        if (false == string.IsNullOrEmpty(_diagResult[0].HDDShort))
                        {
                            if ("pass" == _diagResult[0].HDDShort.ToLowerInvariant())
                            {
                                result += MUI_HDD_QUICK_PASS + Environment.NewLine; ;
                            }
                            else if ("failure" == _diagResult[0].HDDShort.ToLowerInvariant())
                            {
                                result += MUI_HDD_QUICK_FAIL + Environment.NewLine; ;
                            }
                            else
                            {
                                result += MUI_HDD_QUICK_NOT_COMPLETE + Environment.NewLine; ;
                            }
                        }                       
                    }
                    else
                    {
                        // A non-empty Capability replaces the whole result. "HDD Not Supported" in
                        // any case gives the disk message, "mem not supported" gives the memory
                        // message, and any other text leaves the result empty, so no row is added.
                        if ("hdd not supported" == _diagResult[0].Capability.ToLowerInvariant())
                        {
                            result = MUI_HDD_NOT_SUPPORT;
                        }
                        else if ("mem not supported" == _diagResult[0].Capability.ToLowerInvariant())
                        {
                            result = MUI_MEM_NOT_SUPPORT;
                        }
                    }
                    
                    
                }
            }
            catch (Exception ex)
            {
                Window1._Log.WriteLog(LogMgr.LogLevel.ERROR, "[DashBoardControl] CheckAssetDetail(string UUID):" + ex.Message + ex.Source);
            }

            return result;
        }
        /// <summary>
        /// Builds one localized line per software deployment entry in the client's XML file. It
        /// returns an empty list when the file cannot be read or has no deployments. If an
        /// exception occurs partway, the lines built before it are still returned.
        /// </summary>
        private List<string> CheckInstallResult(string UUID)
        {
            List<string> result = new List<string>();
            try
            {
                AssetInfo _assInfo_New = new AssetInfo(true);
                XMLParserEng engParser = new XMLParserEng(true);
                if (engParser.ReadAssetInfo(CommDef.DBPath() + "\\AssetFile", UUID, ref _assInfo_New))
                {
                    List<string> chaggedList = new List<string>();
                    List<string> resultList = new List<string>();

                    List<SWDeployment> _swDResult = _assInfo_New.SWDeployment;
                    if (_swDResult == null) { return result; }
                    if (_swDResult.Count == 0) { return result; }

                    foreach (SWDeployment swd in _swDResult)
                    {
                        // Only the result codes "0" and "3010" count as success. Any other value,
                        // including an empty string, produces the failure line for that package.
                        if (swd.Result.Equals("0") || swd.Result.Equals("3010"))
                        {
                            result.Add(MUI_INSTALL_PASS.Replace("%package%", swd.PackageName));
                        }
                        else
                        {
                            result.Add(MUI_INSTALL_FAIL.Replace("%package%", swd.PackageName));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Window1._Log.WriteLog(LogMgr.LogLevel.ERROR, "[DashBoardControl] CheckAssetDetail(string UUID):" + ex.Message + ex.Source);
            }

            return result;
        }
        /// <summary>
        /// Compares the system configuration in the parsed file with the first stored record and
        /// adds one changed-phrase per differing field. The comparison is exact, so differences in
        /// case or spacing count as changes. An exception, such as a null field in the new data,
        /// stops the checks, and the phrases found so far are still handed back.
        /// </summary>
        private void CheckAssetDetail_SysConfiguration (string UUID, AssetInfo _assInfo_New, ref List<string> _out)
        {
            List<string> _result = new List<string>();
            try
            {
                List<SysConfiguration> _SysConfiguration_Old_List = new List<SysConfiguration>();
                AssetInfo _assInf_Old = new AssetInfo(true);
                ISysConfiguration ISysDB = BRAVATRAFactory.CreateSysConfiguration(Window1._DBPath, UUID);
                ISysDB.GetSysConfigurations(ref _SysConfiguration_Old_List);
                // This return skips the final assignment to _out, so the caller's list is left as
                // it was passed in; in CheckAssetDetail that list is empty at this point. No
                // stored record means there is nothing to compare against.
                if (_SysConfiguration_Old_List.Count <= 0) { return; }


                SysConfiguration _new = _assInfo_New.SysConfiguration;
                // Only the first stored record is used as the baseline.
                SysConfiguration _db = _SysConfiguration_Old_List[0];
                if (false == _new.osname.Equals(_db.osname))
                {
                    _result.Add(MUI_Changed.Replace("CPU", MUI_OSName));
                }
                if (false == _new.osversion.Equals(_db.osversion))
                {
                    _result.Add(MUI_Changed.Replace("CPU", MUI_OSVersion));
                }
                if (false == _new.osmanufacturer.Equals(_db.osmanufacturer))
                {
                    _result.Add(MUI_Changed.Replace("CPU", MUI_OSManufacturer));
                }
                if (false == _new.oscsname.Equals(_db.oscsname))
                {
                    _result.Add(MUI_Changed.Replace("CPU", MUI_OSCSName));
                }
                if (false == _new.csmanufacturer.Equals(_db.csmanufacturer))
                {
                    _result.Add(MUI_Changed.Replace("CPU", MUI_CSManufacturer));
                }
                if (false == _new.csmodel.Equals(_db.csmodel))
                {
                    _result.Add(MUI_Changed.Replace("CPU", MUI_CSModel));
                }
                if (false == _new.cssystemtype.Equals(_db.cssystemtype))
                {
                    _result.Add(MUI_Changed.Replace("CPU", MUI_CSType));
                }
                // BIOS version is compared as the trimmed manufacturer, a space, and the SMBIOS
                // version string together. A change in either part, but not in trailing or leading
                // spaces of the manufacturer, reports the BIOS version as changed.
                string _new_tmp = _new.biosmanufacturer.Trim() +" "+ _new.biossmbiosversion;
                string _db_tmp = _db.biosmanufacturer.Trim() +" "+ _db.biossmbiosversion;
                if (false == _new_tmp.Equals(_db_tmp))
                {
                    _result.Add(MUI_Changed.Replace("CPU", MUI_BIOSVersion));
                }
                if (false == _new.biosreleasedate.Equals(_db.biosreleasedate))
                {
                    _result.Add(MUI_Changed.Replace("CPU", MUI_BIOSDate));
                }
                // The SMBIOS version is compared as "major.minor". For example, major 2 and minor
                // 7 on both sides give "2.7", and no change is reported.
                _new_tmp = _new.biossmbiosmajorversion + "." + _new.biossmbiosminorversion;
                _db_tmp = _db.biossmbiosmajorversion + "." + _db.biossmbiosminorversion;
                if (false == _new_tmp.Equals(_db_tmp))
                {
                    _result.Add(MUI_Changed.Replace("CPU", MUI_BIOSSMBIOSVersion));
                }
                if (false == _new.SerialNumber.Equals(_db.SerialNumber))
                {
                    _result.Add(MUI_Changed.Replace("CPU", MUI_BIOSSerialNumber));
                }
                // Exact equality of the first boot time, so any difference, even a second, reports
                // it as changed.
                if (false == _new.FirstBootTime.Equals(_db.FirstBootTime))
                {
                    _result.Add(MUI_Changed.Replace("CPU", MUI_FirstBoot));
                }
                if (false == _new.AssetTag.Equals(_db.AssetTag))
                {
                    _result.Add(MUI_Changed.Replace("CPU", MUI_AssetTag));
                }
            }
            catch (Exception ex)
            {
                Window1._Log.WriteLog(LogMgr.LogLevel.ERROR, "[DashBoardControl] CheckAssetDetail_SysConfiguration():" + ex.Message + ex.Source);
            }
            // Reached both normally and after a caught exception, so partial results also reach
            // the caller.
            _out = _result;
        }
        /// <summary>
        /// Compares each hardware category between the parsed file and the stored records by
        /// joining the chosen fields of every device into one string per side. A single mismatch in
        /// a category adds one phrase for that category. The joined strings depend on device order,
        /// so the same devices listed in a different order count as a change. An exception ends the
        /// remaining categories, and the phrases found so far are returned.
        /// </summary>
        private void CheckAssetDetail_Hardware(string UUID, AssetInfo _assInfo_New, ref List<string> _out)
        {
            List<string> _result = new List<string>();
            try
            {
                // _new_new holds the hardware parsed from the file, while _new is filled from the
                // database by Gets. Below, _newTmp is always built from _new_new and _dbTmp from
                // _new.
                Hardware _new_new = _assInfo_New.Hardware;
                Hardware _new = new Hardware();
                IHardwareMgr _db = BRAVATRAFactory.CreateHardwareMgr(CommDef.DBPath(), UUID);
                _db.Gets(ref _new);
                String _newTmp = string.Empty;
                String _dbTmp = string.Empty;

                List<NETWORK> _newLanList, _newWlanList, _new3gList, _dbLanList, _dbWlanList, _db3gList;

                #region CPU
                // The fields are concatenated without separators. For example, a CPU with ID X and
                // name Y contributes "X…Y…" to the string. Values that shift between neighbouring
                // fields can produce the same string, and that is then treated as no change.
                foreach (CPU _cpu in _new_new.cpus)
                {
                    _newTmp += _cpu.ID
                        + _cpu.manufacturer + _cpu.maxclockspeed
                        + _cpu.name + _cpu.numberofcores
                        + _cpu.numberoflogicalprocessores + _cpu.type;
                }
                foreach (CPU _cpu in _new.cpus)
                {
                    _dbTmp += _cpu.ID
                        + _cpu.manufacturer + _cpu.maxclockspeed
                        + _cpu.name + _cpu.numberofcores
                        + _cpu.numberoflogicalprocessores + _cpu.type;
                }
                if (false == _newTmp.Equals(_dbTmp))
                {
                    _result.Add(MUI_Changed.Replace("CPU", MUI_CPU));
                }
                #endregion

                #region RAM
                _newTmp = string.Empty;
                _dbTmp = string.Empty;
                foreach (RAM _ram in _new_new.rams)
                {
                    _newTmp += _ram.capacity
                        + _ram.partNumber + _ram.serialNumber + _ram.speed;
                }
                foreach (RAM _ram in _new.rams)
                {
                    _dbTmp += _ram.capacity
                        + _ram.partNumber + _ram.serialNumber + _ram.speed;
                }
                if (false == _newTmp.Equals(_dbTmp))
                {
                    _result.Add(MUI_Changed.Replace("CPU", MUI_RAM));
                }
                #endregion

                #region VGA
                _newTmp = string.Empty;
                _dbTmp = string.Empty;
                foreach (VGA _vga in _new_new.vgas)
                {
                    _newTmp += _vga.adaptercompatibility
                        + _vga.adapterram + _vga.name;
                }
                foreach (VGA _vga in _new.vgas)
                {
                    _dbTmp += _vga.adaptercompatibility
                        + _vga.adapterram + _vga.name;
                }
                if (false == _newTmp.Equals(_dbTmp))
                {
                    _result.Add(MUI_Changed.Replace("CPU", MUI_VGA));
                }
                #endregion

                #region Chipset
                _newTmp = string.Empty;
                _dbTmp = string.Empty;

                foreach (CHIPSET _chipset in _new_new.chipsets)
                {
                    _newTmp += _chipset.name;
                }
                foreach (CHIPSET _chipset in _new.chipsets)
                {
                    _dbTmp += _chipset.name;
                }
                if (false == _newTmp.Equals(_dbTmp))
                {
                    _result.Add(MUI_Changed.Replace("CPU", MUI_CHIPSET));
                }
                #endregion

                #region HDD
                _newTmp = string.Empty;
                _dbTmp = string.Empty;
                foreach (HDD _hdd in _new_new.hdds)
                {
                    _newTmp += _hdd.caption
                        + _hdd.interfacetype + _hdd.serialNumber + _hdd.size;
                }
                foreach (HDD _hdd in _new.hdds)
                {
                    _dbTmp += _hdd.caption
                        + _hdd.interfacetype + _hdd.serialNumber + _hdd.size;
                }
                if (false == _newTmp.Equals(_dbTmp))
                {
                    _result.Add(MUI_Changed.Replace("CPU", MUI_HDD));
                }
                #endregion

                #region Optical Disk Driver
                _newTmp = string.Empty;
                _dbTmp = string.Empty;
                foreach (ODD _odd in _new_new.odds)
                {
                    _newTmp += _odd.mediatype
                        + _odd.name + _odd.serialNumber;
                }
                foreach (ODD _odd in _new.odds)
                {
                    _dbTmp += _odd.mediatype
                        + _odd.name + _odd.serialNumber;
                }
                if (false == _newTmp.Equals(_dbTmp))
                {
                    _result.Add(MUI_Changed.Replace("CPU", MUI_ODD));
                }
                #endregion

                #region NIC
                _newLanList = new List<NETWORK>();
                _newWlanList = new List<NETWORK>();
                _new3gList = new List<NETWORK>();
                _dbLanList = new List<NETWORK>();
                _dbWlanList = new List<NETWORK>();
                _db3gList = new List<NETWORK>();

                // Network adapters are split by type, compared in lower case, into LAN, WLAN and
                // mobile broadband lists. Adapters of any other type take part in no comparison.
                // Clones are stored rather than the original objects.
                foreach (NETWORK _network in _new_new.networks)
                {
                    if (_network.type.ToLower().Equals("lan"))
                    {
                        _newLanList.Add((NETWORK)_network.Clone());
                    }
                    else if (_network.type.ToLower().Equals("wlan"))
                    {
                        _newWlanList.Add((NETWORK)_network.Clone());
                    }
                    else if (_network.type.ToLower().Equals("mobile broadband"))
                    {
                        _new3gList.Add((NETWORK)_network.Clone());
                    }
                }

                foreach (NETWORK _network in _new.networks)
                {
                    if (_network.type.ToLower().Equals("lan"))
                    {
                        _dbLanList.Add((NETWORK)_network.Clone());
                    }
                    else if (_network.type.ToLower().Equals("wlan"))
                    {
                        _dbWlanList.Add((NETWORK)_network.Clone());
                    }
                    else if (_network.type.ToLower().Equals("mobile broadband"))
                    {
                        _db3gList.Add((NETWORK)_network.Clone());
                    }
                }

                _newTmp = string.Empty;
                _dbTmp = string.Empty;

                //Check null
                if (_newLanList != null && _dbLanList != null)
                {
                    foreach (NETWORK _network in _newLanList)
                    {
                        // LAN and WLAN comparisons include the MAC address, so replacing an
                        // adapter with an otherwise identical one still reports a change.
                        _newTmp += _network.mac + _network.manufacturer + _network.name + _network.type;
                    }
                    foreach (NETWORK _network in _dbLanList)
                    {
                        _dbTmp += _network.mac + _network.manufacturer + _network.name + _network.type;
                    }
                    if (false == _newTmp.Equals(_dbTmp))
                    {
                        _result.Add(MUI_Changed.Replace("CPU", MUI_NETWORK_LAN));
                    }
                }

                _newTmp = string.Empty;
                _dbTmp = string.Empty;

                //Check null
                if (_newWlanList != null && _dbWlanList != null)
                {
                    foreach (NETWORK _network in _newWlanList)
                    {
                        _newTmp += _network.mac + _network.manufacturer + _network.name + _network.type;
                    }
                    foreach (NETWORK _network in _dbWlanList)
                    {
                        _dbTmp += _network.mac + _network.manufacturer + _network.name + _network.type;
                    }
                    if (false == _newTmp.Equals(_dbTmp))
                    {
                        _result.Add(MUI_Changed.Replace("CPU", MUI_NETWORK_WLAN));
                    }
                }
                _newTmp = string.Empty; 
                _dbTmp = string.Empty;
                
                //Check null
                if (_new3gList != null && _dbWlanList != null)
                {
                    foreach (NETWORK _network in _new3gList)
                    {
                        // Mobile broadband adapters are compared without the MAC address, using
                        // only manufacturer, name and type.
                        _newTmp += _network.manufacturer + _network.name + _network.type;
                    }
                    foreach (NETWORK _network in _db3gList)
                    {
                        _dbTmp += _network.manufacturer + _network.name + _network.type;
                    }
                    if (false == _newTmp.Equals(_dbTmp))
                    {
                        _result.Add(MUI_Changed.Replace("CPU", MUI_NETWORK_3G));
                    }
                }
                #endregion

                #region Modem
                _newTmp = string.Empty;
                _dbTmp = string.Empty;
                // Modems are compared by name, port and provider.
                foreach (MODEM _modem in _new_new.modems)
                {
                    _newTmp += _modem.name + _modem.port + _modem.providername;
                }
                foreach (MODEM _modem in _new.modems)
                {
                    _dbTmp += _modem.name + _modem.port + _modem.providername;
                }
                if (false == _newTmp.Equals(_dbTmp))
                {
                    _result.Add(MUI_Changed.Replace("CPU", MUI_MODEM));
                }
                #endregion

                #region Bluetooth
                _newTmp = string.Empty;
                _dbTmp = string.Empty;
                // Bluetooth, sound and battery devices are compared mostly by name; sound devices
                // also include the manufacturer.
                foreach (BLUETOOTH _bluetooth in _new_new.bluetoothes)
                {
                    _newTmp += _bluetooth.name;
                }
                foreach (BLUETOOTH _bluetooth in _new.bluetoothes)
                {
                    _dbTmp += _bluetooth.name;
                }
                if (false == _newTmp.Equals(_dbTmp))
                {
                    _result.Add(MUI_Changed.Replace("CPU", MUI_BLUETOOTH));
                }
                #endregion

                #region Soundcard
                _newTmp = string.Empty;
                _dbTmp = string.Empty;
                foreach (SOUNDDEVICE _sounddevice in _new_new.sounddeices)
                {
                    _newTmp += _sounddevice.name + _sounddevice.manufacturer;
                }
                foreach (SOUNDDEVICE _sounddevice in _new.sounddeices)
                {
                    _dbTmp += _sounddevice.name + _sounddevice.manufacturer;
                }
                if (false == _newTmp.Equals(_dbTmp))
                {
                    _result.Add(MUI_Changed.Replace("CPU", MUI_SOUNDDEVICE));
                }
                #endregion

                #region Battery
                _newTmp = string.Empty;
                _dbTmp = string.Empty;
                foreach (BATTERY _battery in _new_new.batterys)
                {
                    _newTmp += _battery.name;
                }
                foreach (BATTERY _battery in _new.batterys)
                {
                    _dbTmp += _battery.name;
                }
                if (false == _newTmp.Equals(_dbTmp))
                {
                    _result.Add(MUI_Changed.Replace("CPU", MUI_BATTERY));
                }
                #endregion
            }
            catch (Exception ex)
            {
                Window1._Log.WriteLog(LogMgr.LogLevel.ERROR, "[DashBoardControl] CheckAssetDetail_Hardware():" + ex.Message + ex.Source);
            }
            _out = _result;
        }
        /// <summary>
        /// Reports at most one "installed" phrase and at most one "removed" phrase, no matter how
        /// many packages differ. A package counts as the same only when name, publisher and version
        /// all match. A version upgrade therefore shows up as both installed and removed. Each pass
        /// is a nested scan of both lists.
        /// </summary>
        private void CheckAssetDetail_Software(string UUID, AssetInfo _assInfo_New, ref List<string> _out)
        {
            List<string> _result = new List<string>();
            try
            {
                List<Software> _new = _assInfo_New.Softwares;
                List<Software> _db = new List<Software>();
                ISoftware swMgr = BRAVATRAFactory.CreateSoftware(CommDef.DBPath(), UUID);
                swMgr.GetSoftwares(ref _db);


                bool missedInNew = true;
                string newTmp = string.Empty;
                string dbTmp = string.Empty;
                // First pass: stop at the first package in the file that has no match in the
                // database and report it as installed.
                foreach (Software _sw_new in _new)
                {
                    missedInNew = true;
                    newTmp = string.Empty;
                    newTmp += (_sw_new.name + _sw_new.publisher + _sw_new.version);
                    foreach (Software _sw_db in _db)
                    {
                        dbTmp = string.Empty;
                        dbTmp += (_sw_db.name + _sw_db.publisher + _sw_db.version);
                        if (newTmp.Equals(dbTmp))
                        {
                            missedInNew = false;
                            break;
                        }
                    }
                    if (missedInNew)
                    {
                        _result.Add(MUI_SW_Installed);
                        // The break limits the output to one phrase, because the message does not
                        // name the package.
                        break;
                    }
                }
                bool missedInDB = true;
                string _dbTmp = string.Empty;
                string _newTmp = string.Empty;
                // Second pass, in the opposite direction: stop at the first database package that
                // is missing from the file and report it as removed.
                foreach (Software _sw_db in _db)
                {
                    missedInDB = true;
                    _dbTmp = string.Empty;
                    _dbTmp += (_sw_db.name + _sw_db.publisher + _sw_db.version);
                    foreach (Software _sw_new in _new)
                    {
                        _newTmp = string.Empty;
                        _newTmp += (_sw_new.name + _sw_new.publisher + _sw_new.version);
                        if (_newTmp.Equals(_dbTmp))
                        {
                            missedInDB = false;
                            break;
                        }
                    }
                    if (missedInDB)
                    {
                        _result.Add(MUI_SW_Removed);
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                Window1._Log.WriteLog(LogMgr.LogLevel.ERROR, "[DashBoardControl] CheckAssetDetail_Software():" + ex.Message + ex.Source);
            }
            _out = _result;
        }        
        /// <summary>
        /// Works like the software comparison, but the key is the hotfix id joined with its
        /// description. It yields at most one installed phrase and one removed phrase.
        /// </summary>
        private void CheckAssetDetail_Hotfix(string UUID, AssetInfo _assInfo_New, ref List<string> _out)
        {
            List<string> _result = new List<string>();
            try
            {
                List<Hotfix> _new = _assInfo_New.Hotfixs;
                List<Hotfix> _db = new List<Hotfix>();
                IHotfix htMgr = BRAVATRAFactory.CreateHotfix(CommDef.DBPath(), UUID);
                htMgr.GetHotFixes(ref _db);

                bool missedInNew = true;
                string newTmp = string.Empty;
                string dbTmp = string.Empty;
                foreach (Hotfix _ht_new in _new)
                {
                    missedInNew = true;
                    newTmp = string.Empty;
                    newTmp += (_ht_new.id + _ht_new.description);
                    foreach (Hotfix _ht_db in _db)
                    {
                        dbTmp = string.Empty;
                        dbTmp += (_ht_db.id + _ht_db.description);
                        if (newTmp.Equals(dbTmp))
                        {
                            missedInNew = false;
                            break;
                        }
                    }
                    if (missedInNew)
                    {
                        _result.Add(MUI_Hotfix_Installed);
                        break;
                    }
                }
                bool missedInDB = true;
                string _dbTmp = string.Empty;
                string _newTmp= string.Empty;
                foreach (Hotfix _ht_db in _db)
                {
                    missedInDB = true;
                    _dbTmp = string.Empty;
                    _dbTmp += (_ht_db.id + _ht_db.description);
                    foreach (Hotfix _ht_new in _new)
                    {
                        _newTmp = string.Empty;
                        _newTmp += (_ht_new.id + _ht_new.description);
                        if (_newTmp.Equals(_dbTmp))
                        {
                            missedInDB = false;
                            break;
                        }
                    }
                    if (missedInDB)
                    {
                        _result.Add(MUI_Hotfix_Removed);
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                Window1._Log.WriteLog(LogMgr.LogLevel.ERROR, "[DashBoardControl] CheckAssetDetail_Hotfix():" + ex.Message + ex.Source);
            }
            _out = _result;
        }
        /// <summary>
        /// Removes the first-boot, offline and overdue-license rows and keeps the asset-change
        /// rows. The scan restarts after each removal because the collection cannot change during
        /// enumeration. The list is not reshaded here, so a caller that goes on to add rows relies
        /// on their own reshading.
        /// </summary>
        public void ClearNotifications()
        {
            bool re_do;
            do
            {
                re_do = false;
                foreach (ListViewItem_AgentEvent _item in AssetChange_Collection)
                {
                    if ((ListViewItem_AgentEvent.AgentEventType.EventType_FirstBootSoftware == _item.EventType)
                        || (ListViewItem_AgentEvent.AgentEventType.EventType_OfflineTimeout == _item.EventType)
                        || (ListViewItem_AgentEvent.AgentEventType.EventType_OverdueSoftware == _item.EventType)
                        )
                    {
                        AssetChange_Collection.Remove(_item);
                        re_do = true;
                        break; ;
                    }
                }
            }
            while (re_do);
        }
        /// <summary>
        /// Adds an offline notification for every managed client that is offline and whose last
        /// login is at least the registry limit in days old. It does not check for an existing row
        /// for the same client, unlike AddOfflineTimeoutEvent. A registry value that cannot be
        /// converted throws, is logged, and adds nothing.
        /// </summary>
        public void CheckOfflineTimeoutClients()
        {
            Window1._Log.WriteLog(LogMgr.LogLevel.DEBUG, "[DashBoardControl] CheckOfflineTimeoutClients() start");
            try
            {

                // The registry holds the limit in days, read as text and converted to an integer.
                int offlineLimit = Convert.ToInt32(CommFunc.GetLocalMachineRegistry(CommDef._RegPath, CommDef._RegKey_Notification_OfflineTimeout));
                DateTime _Now = System.DateTime.Now;
                foreach (KeyValuePair<string, RemoteAgentInfo> kvp in Window1._Managed_AgList)
                {
                    if (false == kvp.Value.IsOnline)
                    {
                        // For example, with a limit of 7 and a login 9.6 days ago, TotalDays is
                        // 9.6, which is at least 7, so a row is added.
                        TimeSpan offlineTS = new TimeSpan(_Now.Ticks - kvp.Value.LoginTime.Ticks);
                        if (offlineTS.TotalDays >= offlineLimit)
                        {
                            ListViewItem_AgentEvent _item = new ListViewItem_AgentEvent();
                            _item.Name = kvp.Value.ComputerName;
                            _item.UUID = kvp.Value.UUID;
                            _item.MAC = kvp.Value.MAC;
                            _item.EventType = ListViewItem_AgentEvent.AgentEventType.EventType_OfflineTimeout;
                            // Days is the whole-day part of the offline span, so 9.6 days shows as
                            // 9 in the message.
                            _item.AssetDetail = MUI_Offlinetimeout.Replace("0+-()[]", offlineTS.Days.ToString());
                            _item.Time = System.DateTime.Now;

                            AssetChange_Collection.Add(_item);
                        }
                    }
                }
                DrawListviewItemGrid(ref ListView_Event_Asset);
                CheckSelectAllClient();
            }
            catch (Exception ex)
            {
                Window1._Log.WriteLog(LogMgr.LogLevel.ERROR, "[DashBoardControl] CheckOfflineTimeoutClients(): " + ex.Message);
            }
            Window1._Log.WriteLog(LogMgr.LogLevel.DEBUG, "[DashBoardControl] CheckOfflineTimeoutClients() end");
        }
        /// <summary>
        /// Adds a notification for every managed client whose first boot time in the database is at
        /// least the registry limit, in years, in the past. One year is counted as 365 days.
        /// Clients with no stored record, or with the default first boot time, are skipped.
        /// </summary>
        public void CheckFirstBootOverdue()
        {
            Window1._Log.WriteLog(LogMgr.LogLevel.DEBUG, "[DashBoardControl] CheckFirstBootOverdue() start");
            try
            {
                int firstusedYear = Convert.ToInt32(CommFunc.GetLocalMachineRegistry(CommDef._RegPath, CommDef._RegKey_Notification_FirstBootOverdue));
                // For example, a registry value of 3 gives a limit of 3 × 365 = 1095 days.
                int firstusedLimit = 365 * firstusedYear;
                DateTime _Now = System.DateTime.Now;
                foreach (KeyValuePair<string, RemoteAgentInfo> kvp in Window1._Managed_AgList)
                {
                    List<SysConfiguration> _SysConfiguration_List = new List<SysConfiguration>();
                    ISysConfiguration ISysDB = BRAVATRAFactory.CreateSysConfiguration(Window1._DBPath, kvp.Value.UUID);
                    ISysDB.GetSysConfigurations(ref _SysConfiguration_List);
                    if (_SysConfiguration_List.Count <= 0) { continue; }
                    // Year 1, month 1, day 1 is the default DateTime value. It means no first boot
                    // time was recorded, so the client is skipped instead of appearing to be two
                    // thousand years old.
                    if (1 == _SysConfiguration_List[0].FirstBootTime.Year)
                    {
                        if (1 == _SysConfiguration_List[0].FirstBootTime.Month)
                        {
                            if (1 == _SysConfiguration_List[0].FirstBootTime.Day)
                            {
                                continue;
                            }
                        }
                    }

                    TimeSpan firstbootTS = new TimeSpan(_Now.Ticks - _SysConfiguration_List[0].FirstBootTime.Ticks);
                    if (firstbootTS.TotalDays >= firstusedLimit)
                    {
                        // Whole years by integer division. With 1200 days since first boot, 1200 /
                        // 365 = 3, so the message reads "up to 3 year(s)".
                        int yearOverdued = firstbootTS.Days / 365;
                        ListViewItem_AgentEvent _item = new ListViewItem_AgentEvent();
                        _item.Name = kvp.Value.ComputerName;
                        _item.UUID = kvp.Value.UUID;
                        _item.MAC = kvp.Value.MAC;
                        _item.EventType = ListViewItem_AgentEvent.AgentEventType.EventType_FirstBootSoftware;
                        _item.AssetDetail = MUI_FirstBootTimeout.Replace("0+-()[]", yearOverdued.ToString());
                        _item.Time = System.DateTime.Now;

                        AssetChange_Collection.Add(_item);
                    }
                }

                DrawListviewItemGrid(ref ListView_Event_Asset);
                CheckSelectAllClient();
            }
            catch (Exception ex)
            {
                Window1._Log.WriteLog(LogMgr.LogLevel.ERROR, "[DashBoardControl] CheckFirstBootOverdue(): " + ex.Message);
            }
            Window1._Log.WriteLog(LogMgr.LogLevel.DEBUG, "[DashBoardControl] CheckFirstBootOverdue() end");
        }
        /// <summary>
        /// Removes only the first first-boot row for the client. The break is required, because
        /// continuing to enumerate after Remove would throw.
        /// </summary>
        public void DeleteFirstBootOverdue(string UUID)
        {
            if (AssetChange_Collection.Count > 0)
            {
                foreach (ListViewItem_AgentEvent _item in AssetChange_Collection)
                {
                    if ((_item.UUID.Equals(UUID)) && (_item.EventType == ListViewItem_AgentEvent.AgentEventType.EventType_FirstBootSoftware))
                    {
                        AssetChange_Collection.Remove(_item);
                        break; ;
                    }
                }
            }
        }
        /// <summary>
        /// Adds an offline row for the client unless one already exists for its UUID. The list is
        /// reshaded and the select-all state is re-applied in either case.
        /// </summary>
        public void AddOfflineTimeoutEvent(RemoteAgentInfo agInfo)
        {
            Window1._Log.WriteLog(LogMgr.LogLevel.DEBUG, "[DashBoardControl] AddOfflineTimeoutEvent() start");
            bool sameItemIsFound = false;
            foreach (ListViewItem_AgentEvent _item in AssetChange_Collection)
            {
                if ((_item.UUID.Equals(agInfo.UUID)) && (_item.EventType == ListViewItem_AgentEvent.AgentEventType.EventType_OfflineTimeout))
                {
                    sameItemIsFound = true;
                    break;
                }
            }

            if (false == sameItemIsFound)
            {
                ListViewItem_AgentEvent _item = new ListViewItem_AgentEvent();
                _item.Name = agInfo.ComputerName;
                _item.UUID = agInfo.UUID;
                _item.MAC = agInfo.MAC;
                _item.EventType = ListViewItem_AgentEvent.AgentEventType.EventType_OfflineTimeout;
                // The message shows the configured limit read from the registry, not the days
                // actually spent offline as CheckOfflineTimeoutClients does.
                _item.AssetDetail = MUI_Offlinetimeout.Replace("0+-()[]", CommFunc.GetLocalMachineRegistry(CommDef._RegPath, CommDef._RegKey_Notification_OfflineTimeout));
                _item.Time = System.DateTime.Now;

                AssetChange_Collection.Add(_item);
            }
            DrawListviewItemGrid(ref ListView_Event_Asset);
            CheckSelectAllClient();
        }
        /// <summary>
        /// Removes at most one offline row for the client, stopping right after the removal for the
        /// same enumeration reason as above.
        /// </summary>
        public void DeleteOfflineTimeout(string UUID)
        {
            if (AssetChange_Collection.Count > 0)
            {
                foreach (ListViewItem_AgentEvent _item in AssetChange_Collection)
                {
                    if ((_item.UUID.Equals(UUID)) && (_item.EventType == ListViewItem_AgentEvent.AgentEventType.EventType_OfflineTimeout))
                    {
                        AssetChange_Collection.Remove(_item);
                        break; ;
                    }
                }
            }
        }
        /// <summary>
        /// Counts the managed clients and how many are online, and derives the offline count by
        /// subtraction. For example, 10 managed clients with 7 online show 10, 7 and 3.
        /// </summary>
        public void UpadteClientStatus()
        {
            Window1._Log.WriteLog(LogMgr.LogLevel.DEBUG, "[DashBoardControl] UpadteClientStatus() start");
            try
            {
                int oline = 0;
                int offline = 0;
                int alltotal = Window1._Managed_AgList.Count;
                foreach (KeyValuePair<string, RemoteAgentInfo> kvp in Window1._Managed_AgList)
                {
                    if (kvp.Value.IsOnline)
                    {
                        oline = oline + 1;
                    }
                }
                offline = alltotal - oline;
                TextBlock_AllComputers.Text = MUI_Client_Total + alltotal.ToString();
                TextBlock_Online.Text = MUI_Client_Online + oline.ToString();
                TextBlock_Offline.Text = MUI_Client_Offline + offline.ToString();
            }
            catch (Exception ex)
            {
                Window1._Log.WriteLog(LogMgr.LogLevel.ERROR, "[DashBoardControl] UpadteClientStatus()" + ex.Message + ex.Source);
            }
            Window1._Log.WriteLog(LogMgr.LogLevel.DEBUG, "[DashBoardControl] UpadteClientStatus() end");
        }
        /// <summary>
        /// Returns true when the client has at least one asset-change row. Offline, first-boot and
        /// overdue rows are ignored.
        /// </summary>
        public bool CheckWarning(string UUID)
        {
            bool found = false;
            if (AssetChange_Collection.Count > 0)
            {
                foreach (ListViewItem_AgentEvent _item in AssetChange_Collection)
                {
                    if (_item.UUID.Equals(UUID) && (ListViewItem_AgentEvent.AgentEventType.EventType_AssetChange == _item.EventType))
                    {
                        found = true;
                        break;
                    }
                }
            }
            return found;
        }
        /// <summary>
        /// Clears a removed client's offline, asset-change and first-boot rows and refreshes the
        /// counts. The offline and first-boot deletes each remove at most one row.
        /// </summary>
        public void ClientIsDeleted(string UUID)
        {
            DeleteOfflineTimeout(UUID);
            DeleteAssetChange(UUID);
            DeleteFirstBootOverdue(UUID);
            UpadteClientStatus();
        }
        /// <summary>
        /// Copies the clicked header's state onto the stored header field and then pushes that
        /// state onto every row.
        /// </summary>
        private void CheckBox_AssetChange_SelectAll_Click(object sender, RoutedEventArgs e)
        {
            var _checked = (sender as CheckBox).IsChecked;
            CheckBox_AssetChange_SelectAll.IsChecked = false;
            if ((bool)_checked)
            {
                CheckBox_AssetChange_SelectAll.IsChecked = true;
            }
            CheckSelectAllClient();
        }
        /// <summary>
        /// Sets every notification row's checkbox to the header state. With the header checked,
        /// Save is enabled only if at least one asset-change row exists; otherwise the button's
        /// state is left as it was. With the header unchecked, Save is disabled. Every caller that
        /// adds events goes through here, so individual row checks are overwritten each time.
        /// </summary>
        private void CheckSelectAllClient()
        {
            bool any_failed = false;
            foreach (ListViewItem_AgentEvent client in AssetChange_Collection)
            {
                if ((bool)CheckBox_AssetChange_SelectAll.IsChecked)
                {
                    client.IsChecked = true;
                    if (client.EventType == ListViewItem_AgentEvent.AgentEventType.EventType_AssetChange)
                    {
                        any_failed = true;
                    }
                }
                else
                {
                    client.IsChecked = false;
                }
            }
            // IsChecked is changed on the data items directly, so the view is refreshed to redraw
            // the checkboxes.
            ListView_Event_Asset.Items.Refresh();
            if ((bool)CheckBox_AssetChange_SelectAll.IsChecked)
            {
                if (any_failed)
                {
                    Button_SaveAssetChange.IsEnabled = true;
                }
            }
            else
            {
                Button_SaveAssetChange.IsEnabled = false;
            }
        }
        /// <summary>
        /// A row was checked, so Save becomes enabled and the row is selected. The header is then
        /// checked only if every asset-change row is checked; other row types are ignored. When
        /// there are no asset-change rows at all, the header is cleared.
        /// </summary>
        private void CheckBox_Asset_Checked(object sender, RoutedEventArgs e)
        {
            Button_SaveAssetChange.IsEnabled = true;
            if (sender != null)
            {
                // The sender is the checkbox inside the row template. Walking up the visual tree
                // finds the ListViewItem container, whose Content is the data item to select.
                ListViewItem item = GetVisualParent<ListViewItem>(sender);
                if (item != null)
                {
                    this.ListView_Event_Asset.SelectedItem = item.Content;
                }

                bool unselected = false;
                bool AnyOne = false;
                foreach (ListViewItem_AgentEvent client in AssetChange_Collection)
                {
                    if (client.EventType == ListViewItem_AgentEvent.AgentEventType.EventType_AssetChange)
                    {
                        AnyOne = true;
                        if (!client.IsChecked)
                        {
                            unselected = true;
                            break;
                        }
                    }
                }
                if (AnyOne)
                {
                    if (unselected)
                    {
                        this.CheckBox_AssetChange_SelectAll.IsChecked = false;
                    }
                    else
                    {
                        this.CheckBox_AssetChange_SelectAll.IsChecked = true;
                    }
                }
                else
                {
                    this.CheckBox_AssetChange_SelectAll.IsChecked = false;
                }
            }
        }
        /// <summary>
        /// Walks up the visual tree from the given object until it reaches an element of type T. It
        /// returns null when the object is not a DependencyObject or when no ancestor of that type
        /// exists.
        /// </summary>
        public T GetVisualParent<T>(object childObject) where T : Visual
        {
            DependencyObject child = childObject as DependencyObject;

            while ((child != null) && !(child is T))
            {
                child = VisualTreeHelper.GetParent(child);
            }

            return child as T;
        }
        /// <summary>
        /// Unchecking any row clears the header. Save stays enabled only while some asset-change
        /// row is still checked, so a checked offline row alone does not keep it enabled.
        /// </summary>
        private void CheckBox_Asset_Unchecked(object sender, RoutedEventArgs e)
        {
            this.CheckBox_AssetChange_SelectAll.IsChecked = false;
            bool AnyOneChecked = false;
            foreach (ListViewItem_AgentEvent client in AssetChange_Collection)
            {
                if (client.IsChecked && (client.EventType == ListViewItem_AgentEvent.AgentEventType.EventType_AssetChange))
                {
                    AnyOneChecked = true;
                    break;
                }
            }
            if (sender != null)
            {
                ListViewItem item = GetVisualParent<ListViewItem>(sender);
                if (item != null)
                {
                    this.ListView_Event_Asset.SelectedItem = item.Content;
                }
            }
            if (AnyOneChecked)
            {
                Button_SaveAssetChange.IsEnabled = true;
            }
            else
            {
                Button_SaveAssetChange.IsEnabled = false;
            }
        }
        /// <summary>
        /// Applies the header state to every new-client row. Add becomes enabled only when checking
        /// with at least one row present, and unchecking disables it.
        /// </summary>
        private void CheckBox_NewComputer_SelectAll_Click(object sender, RoutedEventArgs e)
        {
            var _checked = (sender as CheckBox).IsChecked;
            foreach (ListViewItem_AgentEvent client in NewClient_Collection)
            {
                if ((bool)_checked)
                {
                    client.IsChecked = true;
                }
                else
                {
                    client.IsChecked = false;
                }
            }
            ListView_Event_NewComputer.Items.Refresh();
            if ((bool)_checked)
            {
                if (NewClient_Collection.Count > 0)
                {
                    Button_Pair.IsEnabled = true;
                }
            }
            else
            {
                Button_Pair.IsEnabled = false;
            }
        }
        /// <summary>
        /// Enables Add, selects the row, and checks the header only when every new-client row is
        /// checked.
        /// </summary>
        private void CheckBox_NewComputer_Checked(object sender, RoutedEventArgs e)
        {
            Button_Pair.IsEnabled = true;

            bool unselected = false;
            if (sender != null)
            {
                ListViewItem item = GetVisualParent<ListViewItem>(sender);
                if (item != null)
                {
                    this.ListView_Event_NewComputer.SelectedItem = item.Content;
                }

                foreach (ListViewItem_AgentEvent client in NewClient_Collection)
                {
                    if (!client.IsChecked)
                    {
                        unselected = true;
                        break;
                    }
                }
                if (unselected)
                {
                    this.CheckBox_NewComputer_SelectAll.IsChecked = false;
                }
                else
                {
                    this.CheckBox_NewComputer_SelectAll.IsChecked = true;
                }
            }
        }
        /// <summary>
        /// Clears the header. Add stays enabled while any new-client row remains checked.
        /// </summary>
        private void CheckBox_NewComputer_Unchecked(object sender, RoutedEventArgs e)
        {
            this.CheckBox_NewComputer_SelectAll.IsChecked = false;
            bool _checkedItem = false;
            foreach (ListViewItem_AgentEvent client in NewClient_Collection)
            {
                if (client.IsChecked)
                {
                    _checkedItem = true;
                    break;
                }
            }

            if (sender != null)
            {
                ListViewItem item = GetVisualParent<ListViewItem>(sender);
                if (item != null)
                {
                    this.ListView_Event_NewComputer.SelectedItem = item.Content;
                }
            }

            if (_checkedItem)
            {
                Button_Pair.IsEnabled = true;
            }
            else
            {
                Button_Pair.IsEnabled = false;
            }
        }
        /// <summary>
        /// Clears the selection when the list loses focus, so no highlighted row remains.
        /// </summary>
        private void ListView_Event_Asset_LostFocus(object sender, RoutedEventArgs e)
        {
            if ((AssetChange_Collection.Count > 0) && (ListView_Event_Asset.SelectedItem != null))
            {
                ListView_Event_Asset.SelectedIndex = -1;
            }
        }
        private void ListView_Event_NewComputer_LostFocus(object sender, RoutedEventArgs e)
        {
            if ((NewClient_Collection.Count > 0) && (ListView_Event_NewComputer.SelectedItem != null))
            {
                ListView_Event_NewComputer.SelectedIndex = -1;
            }
        }
        /// <summary>
        /// Runs on a worker thread started by the report button. It receives the sheet tokens the
        /// user chose and builds localized sheet and column names for each. It then exports to
        /// filePath and finally shows the result and re-enables the button on the UI thread.
        /// filePath is set on the UI thread before the thread starts, and nothing changes it while
        /// the button is disabled.
        /// </summary>
        private void ExportFile(object o)
        {
            Window1._Log.WriteLog(LogMgr.LogLevel.DEBUG, "[DashBoardControl] ExportFile() start");
            List<string> list = (List<string>)o;
            Dictionary<AssetExport, ExportColumnAndSheetName> columnNames = new Dictionary<AssetExport, ExportColumnAndSheetName>();

            ExportColumnAndSheetName system_hw_col = new ExportColumnAndSheetName();
            system_hw_col.SheetName = this.MUI_SystemInformationAndHardware;
            system_hw_col.columns.Add(MUI_ComputerName);
            system_hw_col.columns.Add(MUI_GroupName);
            system_hw_col.columns.Add(MUI_Model);
            system_hw_col.columns.Add(MUI_Manufacturer);
            system_hw_col.columns.Add(MUI_SeriesNumber);
            system_hw_col.columns.Add("UUID");
            system_hw_col.columns.Add(MUI_OSName);
            system_hw_col.columns.Add(MUI_OSVersion);
            system_hw_col.columns.Add(MUI_BIOS);
            system_hw_col.columns.Add(MUI_AssetTag);
            system_hw_col.columns.Add(MUI_Processor);
            system_hw_col.columns.Add(MUI_Memory);
            system_hw_col.columns.Add(MUI_Chipset);
            system_hw_col.columns.Add(MUI_Graphic);
            system_hw_col.columns.Add(MUI_HardDiskDrive);
            system_hw_col.columns.Add(MUI_OpticalDiskDrive);
            system_hw_col.columns.Add(MUI_LAN);
            // The MAC address column follows each of the LAN, WLAN and mobile broadband columns,
            // so the same header text appears three times.
            system_hw_col.columns.Add(MUI_MACADDR);
            system_hw_col.columns.Add(MUI_WLAN);
            system_hw_col.columns.Add(MUI_MACADDR);
            system_hw_col.columns.Add(MUI_MobileBroadband);
            system_hw_col.columns.Add(MUI_MACADDR);
            system_hw_col.columns.Add(MUI_Modem);
            system_hw_col.columns.Add(MUI_Bluetooth);
            system_hw_col.columns.Add(MUI_Battery);
            system_hw_col.columns.Add(MUI_Sound);

            ExportColumnAndSheetName sw_col = new ExportColumnAndSheetName();
            sw_col.SheetName = this.MUI_Software;
            sw_col.columns.Add(MUI_ComputerName);
            sw_col.columns.Add(MUI_GroupName);
            sw_col.columns.Add(MUI_SoftwareName);
            sw_col.columns.Add(MUI_Publisher);
            sw_col.columns.Add(MUI_Version);
            sw_col.columns.Add(MUI_Date);

            ExportColumnAndSheetName hotfix_col = new ExportColumnAndSheetName();
            hotfix_col.SheetName = this.MUI_Hotfix;
            hotfix_col.columns.Add(MUI_ComputerName);
            hotfix_col.columns.Add(MUI_GroupName);
            hotfix_col.columns.Add(MUI_ProgramName);
            hotfix_col.columns.Add(MUI_Name);
            hotfix_col.columns.Add(MUI_InstalledOn);

            // Only the tokens "System_HW", "SW" and "HotFix" select sheets, and any other token is
            // ignored. Dictionary.Add throws on a repeated key, so each token may appear only
            // once.
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i] == "System_HW")
                {
                    columnNames.Add(AssetExport.HardwareSet, system_hw_col);
                }
                else if (list[i] == "SW")
                {
                    columnNames.Add(AssetExport.Software, sw_col);
                }
                else if (list[i] == "HotFix")
                {
                    columnNames.Add(AssetExport.HOTFIX, hotfix_col);
                }
            }
            Window1._Log.WriteLog(LogMgr.LogLevel.DEBUG, "[DashBoardControl] ExportFile() Add text to Excel column done -> To export");

            AssMgrFactory myFactory = new AssMgrFactory();
            IAssMgr myAssMgr = myFactory.CreateAssMgr();

            AssstExportErrorCode retcode = AssstExportErrorCode.AssstExport_Successful;
            try
            {
                // A thrown exception is mapped to the generic failure code, so the user sees the
                // export-failed message.
                retcode = myAssMgr.Export(filePath, columnNames, false);
                Window1._Log.WriteLog(LogMgr.LogLevel.DEBUG, "[DashBoardControl] ExportFile() Export done, result:" + retcode.ToString());
            }
            catch (Exception ex)
            {
                Window1._Log.WriteLog(LogMgr.LogLevel.DEBUG, "[DashBoardControl] ExportFile() myAssMgr.Export():" + ex.Message + ex.Source);
                retcode = AssstExportErrorCode.AssstExport_Export_Failre;
            }
            // Maps the export code to a message window. A code matching none of these branches
            // shows nothing, but the button is still re-enabled.
            ThreadStart addListViewFailed = delegate
            {
                try
                {
                    if (retcode == AssstExportErrorCode.AssstExport_Export_Failre)
                    {
                        List<string> parameter = new List<string>();
                        Window_Msg msg = new Window_Msg(MsgDef.MsgEnum.ExportFileFail, MsgDef.MsgType.Warning, parameter);
                        msg.ShowDialog();
                    }
                    else if (retcode == AssstExportErrorCode.AssstExport_Invalid_Path)
                    {
                        List<string> parameter = new List<string>();
                        Window_Msg msg = new Window_Msg(MsgDef.MsgEnum.InvalidPath, MsgDef.MsgType.Warning, parameter);
                        msg.ShowDialog();
                    }
                    else if (retcode == AssstExportErrorCode.AssstExport_Excel_Notinstall)
                    {
                        List<string> parameter = new List<string>();
                        Window_Msg msg = new Window_Msg(MsgDef.MsgEnum.ExcelNotInstall, MsgDef.MsgType.Warning, parameter);
                        msg.ShowDialog();
                    }
                    else if (retcode == AssstExportErrorCode.AssstExport_Excel_Version_Not_Match)
                    {
                        List<string> parameter = new List<string>();
                        Window_Msg msg = new Window_Msg(MsgDef.MsgEnum.ExcelVersionIsNotMatched, MsgDef.MsgType.Warning, parameter);
                        msg.ShowDialog();
                    }
                    else if (retcode == AssstExportErrorCode.AssstExport_Excel_2010_Not_Yet_Supported)
                    {
                        List<string> parameter = new List<string>();
                        Window_Msg msg = new Window_Msg(MsgDef.MsgEnum.ExcelNotSupported_Stater2010, MsgDef.MsgType.Warning, parameter);
                        msg.ShowDialog();
                    }
                    else if (retcode == AssstExportErrorCode.AssstExport_Successful)
                    {
                        List<string> parameter = new List<string>();
                        Window_Msg msg = new Window_Msg(MsgDef.MsgEnum.ExportFileOK, MsgDef.MsgType.Success, parameter);
                        msg.ShowDialog();
                    }
                }
                catch (Exception ex)
                {
                    Window1._Log.WriteLog(LogMgr.LogLevel.DEBUG, "[DashBoardControl] ExportFile() Check result:" + ex.Message + ex.Source);
                }
                // The report button was disabled when this thread started; this line is the only
                // place that enables it again.
                this.Button_GenerateReport.IsEnabled = true;
            };
            // Invoke blocks this worker thread until the UI thread runs the delegate at idle
            // priority. The modal message is therefore shown and closed before the worker logs its
            // end and exits.
            this.Dispatcher.Invoke(addListViewFailed, DispatcherPriority.ApplicationIdle);
            Window1._Log.WriteLog(LogMgr.LogLevel.DEBUG, "[DashBoardControl] ExportFile() end");
        }


        /// <summary>
        /// Set when the asset-change detail window is opened and not cleared here. While it stays
        /// true, clicks bring the existing window forward instead of creating a new one.
        /// </summary>
        public bool _isShowDetial = false;
        private Window1 _root;
        private Window_AssetChangeDetail wDiag;
        public Window_LogDetail wDtail;
        public bool _isShowDetialLog = false;
        /// <summary>
        /// The first click creates the detail window, marks the event handled and shows the window
        /// on top. Later clicks raise the same window. Exceptions in either path are swallowed.
        /// </summary>
        private void TextBlock_Detail_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (_isShowDetial == false)
            {
                e.Handled = true;

                try
                {
                    _isShowDetial = true;
                    wDiag = new Window_AssetChangeDetail(_root, this);
                    wDiag.Topmost = true;
                    wDiag.Show();
                }
                catch (Exception ex)
                {
                }
            }
            else
            {
                try
                {
                    wDiag.Topmost = true;
                    // Switching Topmost on and back off brings the window to the front without
                    // leaving it pinned above other windows. The 50 ms sleep blocks the UI thread
                    // for that moment.
                    Thread.Sleep(50);
                    wDiag.Topmost = false;
                    // A 100 ms one-shot timer focuses the window on a later dispatcher tick
                    // instead of inside this click handler. A new timer is created on each click.
                    DispatcherTimer myDT = new DispatcherTimer();
                    myDT.Interval = new TimeSpan(0, 0, 0, 0, 100);
                    myDT.Tick += new EventHandler(DT_Tick);
                    myDT.Start();
                }
                catch (Exception ex)
                {
                }
            }
        }
        /// <summary>
        /// Stops the timer so it fires only once, then focuses the detail window.
        /// </summary>
        void DT_Tick(object sender, EventArgs e)
        {
            try
            {
                DispatcherTimer dt = sender as DispatcherTimer;
                dt.Stop();
                wDiag.Focus();
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Runs on a worker thread. It clears the log list and loads the entries in the last 50
        /// positions of the logbook, newest position first. It adds one row per entry whose
        /// translation is non-empty, then reshades the list and re-enables the refresh button.
        /// Every change to the list goes through the dispatcher, because the collection is bound to
        /// the list view.
        /// </summary>
        public void LoadLogs()
        {
            bLoadingLogs = true;
            ThreadStart delAction = delegate
            {
                Log_Collection.Clear();
            };
            // The clear happens first and synchronously, so the old rows are gone before the new
            // ones arrive.
            this.Dispatcher.Invoke(delAction, DispatcherPriority.ApplicationIdle);

            XMLParser.ILogbook log = XMLParser.LogbookFactory.GetLogbookMgr(Window1._DBPath);
            int allcount = log.GetAllLogbookEntryCount();
            List<CommLib.LogbookEntry> lists = null;
            try
            {
                if(allcount != 0)
                {
                    CommLib.LogTranslate LogTranslater = CommLib.LogTranslate.GetInstance();
                    // With 120 entries this requests Get(70, 50), which covers positions 70 to
                    // 119. With 30 entries it requests Get(0, 30), all of them.
                    if (allcount > 50)
                    {
                        lists = log.Get(allcount - 50, 50);
                    }
                    else
                    {
                        lists = log.Get(0, allcount);
                    }
                    // Reversing puts the last position at the top of the list.
                    lists.Reverse();

                    foreach (CommLib.LogbookEntry _item in lists)
                    {
                        ListViewItem_Log _log = new ListViewItem_Log();
                        // The invariant format keeps the time text the same in every locale, for
                        // example 2024/01/05 14:03:09.
                        _log.Time = _item.EntryDatetime.ToString("yyyy/MM/dd HH:mm:ss", DateTimeFormatInfo.InvariantInfo);
                        _log.Name = _item.AgentComputerName;
                        _log.Event = string.Empty;
                        try
                        {
                            _log.Event = LogTranslater.GetLogString(_item);
                            // Entries that translate to an empty text, or whose translation
                            // throws, are skipped, so fewer than 50 rows can appear.
                            if (false == string.IsNullOrEmpty(_log.Event))
                            {
                                ThreadStart d_act = delegate
                                {
                                    Log_Collection.Add(_log);
                                };
                                this.Dispatcher.Invoke(d_act, DispatcherPriority.ApplicationIdle);
                            }
                        }
                        catch
                        {
                        }
                    }
                }
            }
            catch
            {
            }
            // Reshading has to wait until all rows are in place, so it runs once at the end,
            // together with re-enabling the refresh button.
            ThreadStart resetUI = delegate
            {
                DrawListviewItemGrid_Log(ref ListView_Event_Log);
                Button_RefreshLog.IsEnabled = true;
            };
            this.Dispatcher.Invoke(resetUI, DispatcherPriority.ApplicationIdle);
            // Cleared last, after the UI has been reset, so a new load can start.
            bLoadingLogs = false;
        }
        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            this.OptimizeUI();
        }
        /// <summary>
        /// Splits the control's rendered width: three quarters minus 20 go to the notification and
        /// log lists, and one quarter minus 10 goes to the new-client list, which is placed 10 to
        /// the right. For example, at a width of 1200 the lists are 880 and 290 wide. The
        /// notification columns then get 220, 440 and 213.5, and the log columns copy those widths.
        /// </summary>
        private void OptimizeUI()
        {
            Grid_Asset_BG.Width = (this.UserControl.RenderSize.Width / 4) * 3 - 20;
            ListView_Event_Asset.Width = Grid_Asset_BG.Width;
            ListView_Event_Log.Width = Grid_Asset_BG.Width;
            
            Grid_New_Computer_BG.Width = (this.UserControl.RenderSize.Width / 4) - 10;
            Grid_New_Computer_BG.Margin = new Thickness(Grid_Asset_BG.Margin.Left + Grid_Asset_BG.Width + 10, 78, 0, 0);
            ListView_Event_NewComputer.Margin = new Thickness(Grid_New_Computer_BG.Margin.Left, 116, 0, 10);
            ListView_Event_NewComputer.Width = Grid_New_Computer_BG.Width;

            // Right-aligns the notification button panel and the refresh button inside the
            // notification area, 10 from its right edge, using their current rendered widths.
            panel_Asset.Margin = new Thickness(Grid_Asset_BG.Margin.Left + Grid_Asset_BG.Width - panel_Asset.RenderSize.Width - 10, 82, 0, 0); 
            Button_RefreshLog.Margin = new Thickness(Grid_Asset_BG.Margin.Left + Grid_Asset_BG.Width - Button_RefreshLog.RenderSize.Width - 10, 82, 0, 0);
            Grid_NewClients.Margin = new Thickness(Grid_New_Computer_BG.Margin.Left + 7, 80, 0, 0);

            ColumnHeader_NewComputer_Name.Width = ListView_Event_NewComputer.Width - 7;
            ColumnHeader_Asset_Name.Width = ListView_Event_Asset.Width / 4;
            ColumnHeader_Asset_Detail.Width = ListView_Event_Asset.Width / 2;
            ColumnHeader_Asset_Time.Width = ListView_Event_Asset.Width / 4 - 6.5;
            

            ColumnHeader_Log_Client.Width = ColumnHeader_Asset_Name.Width;
            ColumnHeader_Log_Event.Width = ColumnHeader_Asset_Detail.Width;
            ColumnHeader_Log_Time.Width = ColumnHeader_Asset_Time.Width;
        }
        /// <summary>
        /// The report button has one image per state; hover shows the _H image and hides the
        /// others.
        /// </summary>
        private void Button_GenerateReport_MouseEnter(object sender, MouseEventArgs e)
        {
            btn_GenerateReport_H.Visibility = Visibility.Visible;
            btn_GenerateReport_N.Visibility = Visibility.Hidden;
            btn_GenerateReport_P.Visibility = Visibility.Hidden;
        }
        /// <summary>
        /// Leaving the button restores the _N image.
        /// </summary>
        private void Button_GenerateReport_MouseLeave(object sender, MouseEventArgs e)
        {
            btn_GenerateReport_N.Visibility = Visibility.Visible;
            btn_GenerateReport_H.Visibility = Visibility.Hidden;
            btn_GenerateReport_P.Visibility = Visibility.Hidden;
        }
        /// <summary>
        /// A press shows the _P image.
        /// </summary>
        private void Button_GenerateReport_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            btn_GenerateReport_P.Visibility = Visibility.Visible;
            btn_GenerateReport_N.Visibility = Visibility.Hidden;
            btn_GenerateReport_H.Visibility = Visibility.Hidden;
        }
        /// <summary>
        /// On release, shows the report options dialog. If it is confirmed, asks for a folder and
        /// starts ExportFile on a new thread with the chosen tokens. Cancelling either dialog
        /// exports nothing. Any exception is logged.
        /// </summary>
        private void Button_GenerateReport_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            btn_GenerateReport_N.Visibility = Visibility.Visible;
            btn_GenerateReport_H.Visibility = Visibility.Hidden;
            btn_GenerateReport_P.Visibility = Visibility.Hidden;

            Window1._Log.WriteLog(LogMgr.LogLevel.DEBUG, "[DashBoardControl] Button_GenerateReport_Click() start");
            try
            {
                Window_Generate_Report ReportWindow = new Window_Generate_Report();
                ReportWindow.ShowDialog();
                List<string> chkList1 = new List<string>();
                if (ReportWindow.DialogResult == true)
                {
                    Window1._Log.WriteLog(LogMgr.LogLevel.DEBUG, "[DashBoardControl] Button_GenerateReport_Click() - Window_Generate_Report OK");

                    // ReportChecked is a static list on the dialog class. It is copied into a
                    // local list for the worker thread and then cleared, so the worker never reads
                    // the shared list.
                    for (int i = 0; i < Window_Generate_Report.ReportChecked.Count; i++)
                    {
                        chkList1.Add(Window_Generate_Report.ReportChecked[i]);
                    }
                    Window_Generate_Report.ReportChecked.Clear();
                }
                else
                {
                    Window1._Log.WriteLog(LogMgr.LogLevel.DEBUG, "[DashBoardControl] Button_GenerateReport_Click() - Window_Generate_Report cancel");
                    return;
                }
                System.Windows.Forms.FolderBrowserDialog folder = new System.Windows.Forms.FolderBrowserDialog();
                // The folder dialog starts in the user's Documents folder.
                folder.SelectedPath = Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);

                if (System.Windows.Forms.DialogResult.OK == folder.ShowDialog()
                    && folder.SelectedPath != "")
                {
                    // The file name has a timestamp, so repeated exports do not collide. For
                    // example, a report made at 14:03:09.5 on 5 January 2024 is named
                    // AssetReport_20240105_140309_5.xls, because the F specifiers drop trailing
                    // zeros of the fraction.
                    filePath = folder.SelectedPath + String.Format(@"\AssetReport_{0}.xls", DateTime.Now.ToString("yyyyMMdd_HHmmss_FFFFFFF", DateTimeFormatInfo.InvariantInfo));


                    ParameterizedThreadStart exportThread = new ParameterizedThreadStart(ExportFile);
                    Thread thread1 = new Thread(exportThread);
                    thread1.Priority = ThreadPriority.Normal;
                    thread1.Start(chkList1);

                    // Disabling after Start is still ordered correctly: the worker's Invoke cannot
                    // run on the UI thread until this handler returns, so the re-enable always
                    // comes after the disable.
                    Button_GenerateReport.IsEnabled = false;
                }
                else
                {
                    Window1._Log.WriteLog(LogMgr.LogLevel.DEBUG, "[DashBoardControl] Button_GenerateReport_Click() - Did not select folder");
                }
            }
            catch (Exception ex)
            {
                Window1._Log.WriteLog(LogMgr.LogLevel.ERROR,"[DashBoardControl] Button_GenerateReport_Click():" + ex.Message + ex.Source);
            }
        }
        /// <summary>
        /// The Save button image states work the same way as the report button's: hover, leave and
        /// press each show one image.
        /// </summary>
        private void Button_SaveAssetChange_MouseEnter(object sender, MouseEventArgs e)
        {
            btn_SaveAsset_H.Visibility = Visibility.Visible;
            btn_SaveAsset_N.Visibility = Visibility.Hidden;
            btn_SaveAsset_P.Visibility = Visibility.Hidden;
        }
        private void Button_SaveAssetChange_MouseLeave(object sender, MouseEventArgs e)
        {
            btn_SaveAsset_N.Visibility = Visibility.Visible;
            btn_SaveAsset_H.Visibility = Visibility.Hidden;
            btn_SaveAsset_P.Visibility = Visibility.Hidden;
        }
        private void Button_SaveAssetChange_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            btn_SaveAsset_P.Visibility = Visibility.Visible;
            btn_SaveAsset_H.Visibility = Visibility.Hidden;
            btn_SaveAsset_N.Visibility = Visibility.Hidden;
        }
        /// <summary>
        /// For every checked row, of any event type, sends the server a two-part message:
        /// "AgentSaveAssetChange" and the client UUID. A failed send is logged and the loop
        /// continues with the next row.
        /// </summary>
        private void Button_SaveAssetChange_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            btn_SaveAsset_N.Visibility = Visibility.Visible;
            btn_SaveAsset_H.Visibility = Visibility.Hidden;
            btn_SaveAsset_P.Visibility = Visibility.Hidden;

            foreach (ListViewItem_AgentEvent _item in AssetChange_Collection) 
            {
                if (_item.IsChecked)
                {
                    List<string> _parameter = new List<string>();
                    _parameter.Add("AgentSaveAssetChange");
                    _parameter.Add(_item.UUID);
                    if (null != rmobj_Svc)
                    {
                        try
                        {
                            rmobj_Svc.SendMessageToServer(_parameter);
                        }
                        catch (Exception ex)
                        {
                            Window1._Log.WriteLog(LogMgr.LogLevel.ERROR, "[DashBoardControl] Button_SaveAssetChange_PreviewMouseLeftButtonUp(): " + ex.Message);
                        }
                    }
                }
            }
            // Setting IsChecked from code does not raise the header's Click event.
            // CheckSelectAllClient therefore does not run, and the rows keep their checks even
            // though the header shows unchecked.
            this.Button_SaveAssetChange.IsEnabled = false;
            CheckBox_AssetChange_SelectAll.IsChecked = false;
        }
        /// <summary>
        /// Swaps between the _N and _D images and dims the label to 0.2 opacity while the report
        /// button is disabled.
        /// </summary>
        private void Button_GenerateReport_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (Button_GenerateReport.IsEnabled == true)
            {
                btn_GenerateReport_D.Visibility = Visibility.Hidden;
                btn_GenerateReport_N.Visibility = Visibility.Visible;
                tb_GenerateReport.Opacity = 1;
            }
            else
            {
                btn_GenerateReport_N.Visibility = Visibility.Hidden;
                btn_GenerateReport_D.Visibility = Visibility.Visible;
                tb_GenerateReport.Opacity = 0.2;
            }
        }
        /// <summary>
        /// Same enabled and disabled visuals for the Save button.
        /// </summary>
        private void Button_SaveAssetChange_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (Button_SaveAssetChange.IsEnabled == true)
            {
                btn_SaveAsset_D.Visibility = Visibility.Hidden;
                btn_SaveAsset_N.Visibility = Visibility.Visible;
                tb_SaveAsset.Opacity = 1;
            }
            else
            {
                btn_SaveAsset_N.Visibility = Visibility.Hidden;
                btn_SaveAsset_D.Visibility = Visibility.Visible;
                tb_SaveAsset.Opacity = 0.2;
            }
        }
        /// <summary>
        /// The Add button image states follow the same hover, leave and press pattern.
        /// </summary>
        private void Button_Pair_MouseEnter(object sender, MouseEventArgs e)
        {
            btn_Pair_H.Visibility = Visibility.Visible;
            btn_Pair_P.Visibility = Visibility.Hidden;
            btn_Pair_N.Visibility = Visibility.Hidden;
        }
        private void Button_Pair_MouseLeave(object sender, MouseEventArgs e)
        {
            btn_Pair_N.Visibility = Visibility.Visible;
            btn_Pair_P.Visibility = Visibility.Hidden;
            btn_Pair_H.Visibility = Visibility.Hidden;
        }
        private void Button_Pair_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            btn_Pair_P.Visibility = Visibility.Visible;
            btn_Pair_H.Visibility = Visibility.Hidden;
            btn_Pair_N.Visibility = Visibility.Hidden;
        }
        /// <summary>
        /// Pairs the checked new clients. It builds a pair list from the checked rows that are
        /// still unmanaged and asks for confirmation. On confirmation it adds them to Window1's
        /// pair list and opens the pairing window. Afterwards it refreshes the new-client list and
        /// the counts, and clears the header and the Add button.
        /// </summary>
        private void Button_Pair_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            btn_Pair_N.Visibility = Visibility.Visible;
            btn_Pair_P.Visibility = Visibility.Hidden;
            btn_Pair_H.Visibility = Visibility.Hidden;

            Window1._Log.WriteLog(LogMgr.LogLevel.DEBUG, "[DashBoardControl] Pair_Click()");
            SortedDictionary<string, RemoteAgentInfo> _pair_list = new SortedDictionary<string, RemoteAgentInfo>();
            try
            {
                //clone new client dict
                SortedDictionary<string, RemoteAgentInfo> _Un_list = new SortedDictionary<string, RemoteAgentInfo>(Window1._Un_Managed_AgList);

                //prepare pairing list
                foreach (ListViewItem_AgentEvent _item in NewClient_Collection)
                {
                    // Only checked rows whose UUID is still in the copied unmanaged list are
                    // taken. A missing key throws KeyNotFoundException, and the empty catch skips
                    // that row.
                    if (_item.IsChecked)
                    {
                        try
                        {
                            _pair_list.Add(_item.UUID, _Un_list[_item.UUID]);
                        }
                        catch
                        {
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Window1._Log.WriteLog(LogMgr.LogLevel.ERROR, "[DashBoardControl] Pair_Click(): " + ex.Message);
            }
            // Nothing to pair, either because no row was checked or because every checked client
            // has left the unmanaged list, so the method stops before the confirmation dialog.
            if (_pair_list.Count <= 0)
            {
                Window1._Log.WriteLog(LogMgr.LogLevel.WARN, "[DashBoardControl] Pair_Click() - No client for pairing");
                return;
            }

            // The confirmation is modal. Only an explicit true result continues; a false or null
            // result does nothing beyond logging.
            Window_Msg _msg = new Window_Msg(MsgDef.MsgEnum.PairConfirm, MsgDef.MsgType.Warning, new List<string>());
            bool? OK = false;
            OK = _msg.ShowDialog();

            if (OK == true)
            {
                try
                {
                    //add pairing clients to pair list
                    foreach (KeyValuePair<string, RemoteAgentInfo> kvp in _pair_list)
                    {
                        try
                        {
                            // Any exception from adding to the shared pair list is ignored, so one
                            // failing client does not stop the others from being added.
                            Window1._PairList.Add(kvp.Key, kvp.Value);
                        }
                        catch
                        {
                        }
                    }
                    Window1._Log.WriteLog(LogMgr.LogLevel.DEBUG, "[DashBoardControl] Pair_Click() - Pair list ready");
                }
                catch (Exception ex)
                {
                    Window1._Log.WriteLog(LogMgr.LogLevel.ERROR, "[DashBoardControl] Pair_Click() - Make Pair list" + ex.Message);
                }



                try
                {
                    //Window_Paring sends "add" command to ConSvc and takes the answered clients out of the pair list
                    Window_Paring _paring = new Window_Paring(Window1._PairList);
                    _paring.Owner = Window.GetWindow(this);
                    _paring.ShowDialog();
                    Window1._Log.WriteLog(LogMgr.LogLevel.DEBUG, "[DashBoardControl] Pair_Click() - done");
                    // Runs after the modal pairing window closes, so rows for clients now in the
                    // pair list or no longer unmanaged disappear, and the counts include newly
                    // managed clients.
                    this.UpdateNewComputerEvent();
                    this.UpadteClientStatus();

                }
                catch (Exception ex)
                {
                    Window1._Log.WriteLog(LogMgr.LogLevel.ERROR, "[DashBoardControl] Pair_Click(): " + ex.Message);
                }
                // Rows were already reshaded inside UpdateNewComputerEvent. This second pass also
                // runs when the pairing window threw.
                this.DrawListviewItemGrid(ref this.ListView_Event_NewComputer);
                CheckBox_NewComputer_SelectAll.IsChecked = false;
                Button_Pair.IsEnabled = false;
            }
            else
            {
                Window1._Log.WriteLog(LogMgr.LogLevel.WARN, "[DashBoardControl] Pair_Click() - User did not agree pairing");
            }
            Window1._Log.WriteLog(LogMgr.LogLevel.DEBUG,"[DashBoardControl] Pair_Click() End");
        }
        /// <summary>
        /// Enabled and disabled visuals for the Add button, as for the other buttons.
        /// </summary>
        private void Button_Pair_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (Button_Pair.IsEnabled == true)
            {
                btn_Pair_D.Visibility = Visibility.Hidden;
                btn_Pair_N.Visibility = Visibility.Visible;
                tb_Pair.Opacity = 1;
            }
            else
            {
                btn_Pair_N.Visibility = Visibility.Hidden;
                btn_Pair_D.Visibility = Visibility.Visible;
                tb_Pair.Opacity = 0.2;
            }
        }
        /// <summary>
        /// Clicking the total-clients text navigates to the client management page through the
        /// callback supplied by Window1.
        /// </summary>
        private void TextBlock_AllComputers_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (this._GoToClientMgr != null)
            {
                this._GoToClientMgr();
            }
        }
        /// <summary>
        /// The handler unsubscribes itself, so the button width is fitted to the label only once,
        /// at the first measured size plus 25. Later text changes do not resize the button.
        /// </summary>
        private void tb_GenerateReport_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            tb_GenerateReport.SizeChanged -= new SizeChangedEventHandler(tb_GenerateReport_SizeChanged);
            Button_GenerateReport.Width = tb_GenerateReport.ActualWidth + 25;
        }
        private void tb_SaveAsset_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            tb_SaveAsset.SizeChanged -= new SizeChangedEventHandler(tb_SaveAsset_SizeChanged);
            Button_SaveAssetChange.Width = tb_SaveAsset.ActualWidth + 25;
        }
        private void tb_Pair_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            tb_Pair.SizeChanged -= new SizeChangedEventHandler(tb_Pair_SizeChanged);
            Button_Pair.Width = tb_Pair.ActualWidth + 25;
        }
        /// <summary>
        /// Hovering over the notifications tab shows only its _H image, including hiding any
        /// brand-focused image.
        /// </summary>
        private void Button_Asset_MouseEnter(object sender, MouseEventArgs e)
        {
            btn_Asset_N.Visibility = Visibility.Hidden;
            btn_Asset_P.Visibility = Visibility.Hidden;
            btn_Asset_H.Visibility = Visibility.Visible;
            btn_Asset_D.Visibility = Visibility.Hidden;
            btn_Asset_F_ALRIRIO.Visibility = Visibility.Hidden;
            btn_Asset_F_GATEWAY.Visibility = Visibility.Hidden;
            btn_Asset_F_FOUNDER.Visibility = Visibility.Hidden;
        }
        /// <summary>
        /// On leave, shows the brand's focused image if the notifications view is the chosen one,
        /// or the plain image if not. An unknown brand in the chosen state leaves every image
        /// hidden.
        /// </summary>
        private void Button_Asset_MouseLeave(object sender, MouseEventArgs e)
        {
            btn_Asset_P.Visibility = Visibility.Hidden;
            btn_Asset_H.Visibility = Visibility.Hidden;
            btn_Asset_D.Visibility = Visibility.Hidden;
            btn_Asset_N.Visibility = Visibility.Hidden;
            btn_Asset_F_ALRIRIO.Visibility = Visibility.Hidden;
            btn_Asset_F_GATEWAY.Visibility = Visibility.Hidden;
            btn_Asset_F_FOUNDER.Visibility = Visibility.Hidden;

            if (DashView.AssetView == this._DashView)
            {
                switch (Window1._Brand)
                {
                    case CommLib.BrandSetting.BRAND_ALRIRIO:
                        btn_Asset_F_ALRIRIO.Visibility = Visibility.Visible;
                        break;
                    case CommLib.BrandSetting.BRAND_GATEWAY:
                        btn_Asset_F_GATEWAY.Visibility = Visibility.Visible;
                        break;
                    case CommLib.BrandSetting.BRAND_FOUNDER:
                        btn_Asset_F_FOUNDER.Visibility = Visibility.Visible;
                        break;
                }
            }
            else
            {
                btn_Asset_N.Visibility = Visibility.Visible;
            }
        }
        /// <summary>
        /// A press shows only the _P image.
        /// </summary>
        private void Button_Asset_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            btn_Asset_N.Visibility = Visibility.Hidden;
            btn_Asset_P.Visibility = Visibility.Visible;
            btn_Asset_H.Visibility = Visibility.Hidden;
            btn_Asset_D.Visibility = Visibility.Hidden;
            btn_Asset_F_ALRIRIO.Visibility = Visibility.Hidden;
            btn_Asset_F_GATEWAY.Visibility = Visibility.Hidden;
            btn_Asset_F_FOUNDER.Visibility = Visibility.Hidden;
        }
        /// <summary>
        /// Selects the notifications view. It shows the brand's focused tab image, makes the
        /// notification list and buttons visible, hides the log list and its controls, and resets
        /// the log tab to its plain image.
        /// </summary>
        private void Button_Asset_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this._DashView = DashView.AssetView;
            btn_Asset_P.Visibility = Visibility.Hidden;
            btn_Asset_H.Visibility = Visibility.Hidden;
            btn_Asset_D.Visibility = Visibility.Hidden;
            btn_Asset_N.Visibility = Visibility.Hidden;
            btn_Asset_F_ALRIRIO.Visibility = Visibility.Hidden;
            btn_Asset_F_GATEWAY.Visibility = Visibility.Hidden;
            btn_Asset_F_FOUNDER.Visibility = Visibility.Hidden;

            // _DashView was set to AssetView just above, so only the brand switch runs here.
            if (DashView.AssetView == this._DashView)
            {
                switch (Window1._Brand)
                {
                    case CommLib.BrandSetting.BRAND_ALRIRIO:
                        btn_Asset_F_ALRIRIO.Visibility = Visibility.Visible;
                        break;
                    case CommLib.BrandSetting.BRAND_GATEWAY:
                        btn_Asset_F_GATEWAY.Visibility = Visibility.Visible;
                        break;
                    case CommLib.BrandSetting.BRAND_FOUNDER:
                        btn_Asset_F_FOUNDER.Visibility = Visibility.Visible;
                        break;
                }
            }
            else
            {
                btn_Asset_N.Visibility = Visibility.Visible;
            }

            panel_Asset.Visibility = Visibility.Visible;
            ListView_Event_Asset.Visibility = Visibility.Visible;
            ListView_Event_Log.Visibility = Visibility.Hidden;
            TextBlock_LatestLog.Visibility = Visibility.Hidden;
            Button_RefreshLog.Visibility = Visibility.Hidden;

            btn_LogView_N.Visibility = Visibility.Visible;
            btn_LogView_P.Visibility = Visibility.Hidden;
            btn_LogView_H.Visibility = Visibility.Hidden;
            btn_LogView_D.Visibility = Visibility.Hidden;
            btn_LogView_F_ALRIRIO.Visibility = Visibility.Hidden;
            btn_LogView_F_GATEWAY.Visibility = Visibility.Hidden;
            btn_LogView_F_FOUNDER.Visibility = Visibility.Hidden;
        }
        /// <summary>
        /// Fits the notifications tab to its label once, as with the other label size handlers.
        /// </summary>
        private void tb_Asset_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            tb_Asset.SizeChanged -= new SizeChangedEventHandler(tb_Asset_SizeChanged);
            Button_Asset.Width = tb_Asset.ActualWidth + 25;
        }
        private void Button_Asset_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
        }
        private void Button_LogView_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
        }
        /// <summary>
        /// Hovering over the log tab shows only its _H image.
        /// </summary>
        private void Button_LogView_MouseEnter(object sender, MouseEventArgs e)
        {
            btn_LogView_N.Visibility = Visibility.Hidden;
            btn_LogView_P.Visibility = Visibility.Hidden;
            btn_LogView_H.Visibility = Visibility.Visible;
            btn_LogView_D.Visibility = Visibility.Hidden;
            btn_LogView_F_ALRIRIO.Visibility = Visibility.Hidden;
            btn_LogView_F_GATEWAY.Visibility = Visibility.Hidden;
            btn_LogView_F_FOUNDER.Visibility = Visibility.Hidden;
        }
        /// <summary>
        /// On leave, shows the brand-focused log image when the log view is the chosen one, and the
        /// plain image otherwise.
        /// </summary>
        private void Button_LogView_MouseLeave(object sender, MouseEventArgs e)
        {
            btn_LogView_N.Visibility = Visibility.Hidden;
            btn_LogView_P.Visibility = Visibility.Hidden;
            btn_LogView_H.Visibility = Visibility.Hidden;
            btn_LogView_D.Visibility = Visibility.Hidden;
            btn_LogView_F_ALRIRIO.Visibility = Visibility.Hidden;
            btn_LogView_F_GATEWAY.Visibility = Visibility.Hidden;
            btn_LogView_F_FOUNDER.Visibility = Visibility.Hidden;
            if (DashView.LogView == this._DashView)
            {
                switch (Window1._Brand)
                {
                    case CommLib.BrandSetting.BRAND_ALRIRIO:
                        btn_LogView_F_ALRIRIO.Visibility = Visibility.Visible;
                        break;
                    case CommLib.BrandSetting.BRAND_GATEWAY:
                        btn_LogView_F_GATEWAY.Visibility = Visibility.Visible;
                        break;
                    case CommLib.BrandSetting.BRAND_FOUNDER:
                        btn_LogView_F_FOUNDER.Visibility = Visibility.Visible;
                        break;
                }
            }
            else
            {
                btn_LogView_N.Visibility = Visibility.Visible;
            }
        }
        /// <summary>
        /// A press shows only the log tab's _P image.
        /// </summary>
        private void Button_LogView_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            btn_LogView_N.Visibility = Visibility.Hidden;
            btn_LogView_P.Visibility = Visibility.Visible;
            btn_LogView_H.Visibility = Visibility.Hidden;
            btn_LogView_D.Visibility = Visibility.Hidden;
            btn_LogView_F_ALRIRIO.Visibility = Visibility.Hidden;
            btn_LogView_F_GATEWAY.Visibility = Visibility.Hidden;
            btn_LogView_F_FOUNDER.Visibility = Visibility.Hidden;
        }
        /// <summary>
        /// Selects the log view. It shows the log list and refresh button, hides the notification
        /// list and panel, resets the notifications tab to its plain image, and starts a log load
        /// unless one is already running.
        /// </summary>
        private void Button_LogView_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this._DashView = DashView.LogView;
            btn_LogView_N.Visibility = Visibility.Hidden;
            btn_LogView_P.Visibility = Visibility.Hidden;
            btn_LogView_H.Visibility = Visibility.Hidden;
            btn_LogView_D.Visibility = Visibility.Hidden;
            btn_LogView_F_ALRIRIO.Visibility = Visibility.Hidden;
            btn_LogView_F_GATEWAY.Visibility = Visibility.Hidden;
            btn_LogView_F_FOUNDER.Visibility = Visibility.Hidden;
            if (DashView.LogView == this._DashView)
            {
                switch (Window1._Brand)
                {
                    case CommLib.BrandSetting.BRAND_ALRIRIO:
                        btn_LogView_F_ALRIRIO.Visibility = Visibility.Visible;
                        break;
                    case CommLib.BrandSetting.BRAND_GATEWAY:
                        btn_LogView_F_GATEWAY.Visibility = Visibility.Visible;
                        break;
                    case CommLib.BrandSetting.BRAND_FOUNDER:
                        btn_LogView_F_FOUNDER.Visibility = Visibility.Visible;
                        break;
                }
            }
            else
            {
                btn_LogView_N.Visibility = Visibility.Visible;
            }
            ListView_Event_Log.Visibility = Visibility.Visible;
            TextBlock_LatestLog.Visibility = Visibility.Visible;
            Button_RefreshLog.Visibility = Visibility.Visible;

            panel_Asset.Visibility = Visibility.Hidden;
            ListView_Event_Asset.Visibility = Visibility.Hidden;
            btn_Asset_N.Visibility = Visibility.Visible;
            btn_Asset_P.Visibility = Visibility.Hidden;
            btn_Asset_H.Visibility = Visibility.Hidden;
            btn_Asset_D.Visibility = Visibility.Hidden;
            btn_Asset_F_ALRIRIO.Visibility = Visibility.Hidden;
            btn_Asset_F_GATEWAY.Visibility = Visibility.Hidden;
            btn_Asset_F_FOUNDER.Visibility = Visibility.Hidden;
            // The refresh button is disabled before the thread starts, and LoadLogs re-enables it
            // when it finishes.
            if (bLoadingLogs == false)
            {
                Button_RefreshLog.IsEnabled = false;

                Thread th = new Thread(LoadLogs);
                th.Priority = ThreadPriority.Normal;
                th.Start();
            }
        }
        /// <summary>
        /// Fits the log tab width to its label once.
        /// </summary>
        private void tb_LogView_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            tb_LogView.SizeChanged -= new SizeChangedEventHandler(tb_LogView_SizeChanged);
            Button_LogView.Width = tb_LogView.ActualWidth + 25;
        }
        /// <summary>
        /// The same open-or-raise behavior as the asset detail text, but for the log detail window,
        /// tracked by _isShowDetialLog.
        /// </summary>
        private void TextBlock_LogDetail_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (_isShowDetialLog == false)
            {
                e.Handled = true;
                try
                {
                    _isShowDetialLog = true;
                    wDtail = new Window_LogDetail(_root, this);
                    wDtail.Topmost = true;
                    wDtail.Show();
                }
                catch (Exception ex)
                {
                }
            }
            else
            {
                try
                {
                    // Raises the existing log detail window without leaving it topmost, then
                    // focuses it on a later 100 ms timer tick.
                    wDtail.Topmost = true;
                    Thread.Sleep(50);
                    wDtail.Topmost = false;
                    DispatcherTimer myDT = new DispatcherTimer();
                    myDT.Interval = new TimeSpan(0, 0, 0, 0, 100);
                    myDT.Tick += new EventHandler(DT2_Tick);
                    myDT.Start();
                }
                catch (Exception ex)
                {
                }
            }
        }
        /// <summary>
        /// One-shot tick: stops its timer and focuses the log detail window.
        /// </summary>
        void DT2_Tick(object sender, EventArgs e)
        {
            try
            {
                DispatcherTimer dt = sender as DispatcherTimer;
                dt.Stop();
                wDtail.Focus();
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// The refresh button images follow the same hover, leave and press pattern.
        /// </summary>
        private void Button_RefreshLog_MouseEnter(object sender, MouseEventArgs e)
        {
            btn_RefreshLog_N.Visibility = Visibility.Hidden;
            btn_RefreshLog_H.Visibility = Visibility.Visible;
            btn_RefreshLog_P.Visibility = Visibility.Hidden;
        }
        private void Button_RefreshLog_MouseLeave(object sender, MouseEventArgs e)
        {
            btn_RefreshLog_N.Visibility = Visibility.Visible;
            btn_RefreshLog_H.Visibility = Visibility.Hidden;
            btn_RefreshLog_P.Visibility = Visibility.Hidden;
        }
        private void Button_RefreshLog_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            btn_RefreshLog_N.Visibility = Visibility.Hidden;
            btn_RefreshLog_H.Visibility = Visibility.Hidden;
            btn_RefreshLog_P.Visibility = Visibility.Visible;
        }
        /// <summary>
        /// Restores the plain image and starts a new LoadLogs thread unless a load is already
        /// marked as running. The button is disabled until that load finishes.
        /// </summary>
        private void Button_RefreshLog_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            btn_RefreshLog_N.Visibility = Visibility.Visible;
            btn_RefreshLog_H.Visibility = Visibility.Hidden;
            btn_RefreshLog_P.Visibility = Visibility.Hidden;
            if (bLoadingLogs == false)
            {
                Button_RefreshLog.IsEnabled = false;

                Thread th = new Thread(LoadLogs);
                th.Priority = ThreadPriority.Normal;
                th.Start();
            }
        }
        /// <summary>
        /// Enabled shows only the _N image at full opacity; disabled shows only the _D image with
        /// the label dimmed to 0.2.
        /// </summary>
        private void Button_RefreshLog_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (Button_RefreshLog.IsEnabled == true)
            {
                btn_RefreshLog_D.Visibility = Visibility.Hidden;
                btn_RefreshLog_H.Visibility = Visibility.Hidden; ;
                btn_RefreshLog_P.Visibility = Visibility.Hidden;
                btn_RefreshLog_N.Visibility = Visibility.Visible;
                tb_RefreshLog.Opacity = 1;
            }
            else
            {
                btn_RefreshLog_D.Visibility = Visibility.Visible;
                btn_RefreshLog_H.Visibility = Visibility.Hidden; ;
                btn_RefreshLog_P.Visibility = Visibility.Hidden;
                btn_RefreshLog_N.Visibility = Visibility.Hidden;
                tb_RefreshLog.Opacity = 0.2;
            }
        }
        /// <summary>
        /// Fits the refresh button width to its label once. The empty catch ignores any failure
        /// while doing so.
        /// </summary>
        private void tb_RefreshLog_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            try
            {
                tb_RefreshLog.SizeChanged -= new SizeChangedEventHandler(tb_RefreshLog_SizeChanged);
                Button_RefreshLog.Width = tb_RefreshLog.ActualWidth + 25;
            }
            catch
            {
            }
        }
    }
}
