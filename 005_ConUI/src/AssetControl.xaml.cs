/*
 * Shows asset inventory records from a local database in a WPF panel with five tabs (system
 * information, hardware, software, hotfixes and software licenses) and exports them to spreadsheet
 * files. Each tab click sets selectedIndex and currentShowingAsset, swaps which filter controls
 * and ListView are visible, and fills the first filter combo. Setting a combo's SelectedIndex to 0
 * raises its SelectionChanged handler, which fills the next combo or calls a Query method, so
 * loading is driven by these chained index changes. Query methods ask the matching manager
 * interface for records, copy them into the shared itemSource list and the ObservableCollection
 * bound to the visible ListView, then stripe the rows and scroll to the top. Exports build a
 * string grid or a sheet map on a worker thread, report the result through Dispatcher.Invoke, and
 * then re-enable the control that started them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Shell;
using System.Windows.Threading;


using AssMgr;
using LogMgr;
using CommLib;

using System.Runtime.InteropServices;

using ConRemotObj;
using NtfyEng;


namespace ConUI
{
    public partial class AssetControl : UserControl
    {
        #region Private Variables

        /// <summary>
        /// Display strings that start as English defaults and are overwritten by GetMUIText, which
        /// the constructor calls through SetMUILayout. Several of them also act as sentinel combo
        /// items, because handlers compare the selected item's text with MUI_All or MUI_Unknown to
        /// decide whether to filter.
        /// </summary>
        private string MUI_Search						= "Search";
        private string MUI_Clear						= "Clear";
        private string MUI_All							= "All";
        private string MUI_NA							= "N/A";
        /// <summary>
        /// Suffix appended to processor speeds; GetMUIText sets it to the same literal instead of
        /// looking it up, so it is never localized.
        /// </summary>
        private string MUI_GHZ							= "GHz";
        private string MUI_Manufacturer					= "Manufacturer";
        private string MUI_Type							= "Type";
        private string MUI_Processor					= "Processor";
        private string MUI_Memory						= "Memory";
        private string MUI_Graphic						= "Graphic";
        private string MUI_GraphicName					= "Graphic Name";
        private string MUI_HardDiskDrive				= "Hard disk drive";
        private string MUI_HardDiskName					= "Disk name";
        private string MUI_OpticalDiskDrive				= "Optical disk drive";
        private string MUI_OpticalDiskName				= "Optical disk name";
        private string MUI_NetworkName                  = "Network name";
        private string MUI_LAN							= "LAN";
        private string MUI_MACADDR                      = "Mac Address";
        private string MUI_WLAN							= "WLAN";
        private string MUI_MobileBroadband				= "Mobile broadband";
        private string MUI_Modem						= "Modem";
        private string MUI_ModemName					= "Modem name";
        private string MUI_Battery						= "Battery";
        private string MUI_BatteryName					= "Battery name";
        private string MUI_Bluetooth					= "Bluetooth";
        private string MUI_BluetoothName				= "Bluetooth name";
        private string MUI_Chipset						= "Chipset";
        private string MUI_ChipsetName					= "Chipset name";
        private string MUI_Sound						= "Sound";
        private string MUI_SoundName					= "Sound name";
        private string MUI_IntelAMT						= "Intel AMT";

        /// <summary>
        /// Header texts used by the license export grid in ExportData.
        /// </summary>
        private string MUI_SoftwareName					= "Software name";
        private string MUI_ProductKey					= "Product key";
        private string MUI_ExpirationDate				= "Expiration date";

        private string MUI_ComputerName					= "Computer name";
        private string MUI_Publisher					= "Publisher";
        private string MUI_Date							= "Date";
        private string MUI_Version						= "Version";
        private string MUI_Speed						= "Speed";
        private string MUI_Model						= "Model";
        private string MUI_Name							= "Name";
        private string MUI_OSName						= "OS Name";
        private string MUI_OS							= "OS";
        private string MUI_OSVersion					= "OS Version";
        private string MUI_BIOS							= "BIOS";
        private string MUI_FisrtBootTime				= "First boot time";
        private string MUI_AssetTag						= "Asset tag";
        private string MUI_SeriesNumber					= "Serial number";
        private string MUI_Hotfix						= "Hotfix";
        private string MUI_InstallIn					= "Install in";
        private string MUI_TotalMemory					= "Total memory";
        private string MUI_Slot							= "Slot";
        private string MUI_LocalAreaNetwork				= "Local area network (LAN)";
        private string MUI_WirelessLocalAreaNetwork		= "Wireless local area network (WLAN)";
        private string MUI_SystemInformationAndHardware	= "System Information & Hardware";
        private string MUI_Software						= "Software";
        private string MUI_ProgramName					= "Program";
        private string MUI_SoftwareLicense				= "Software license";
        private string MUI_License						= "License key";
        private string MUI_SystenInfo					= "System Information";
        private string MUI_Hardware						= "Hardware";
        private string MUI_DueDate						= "Due Date";
        private string MUI_ExportResult					= "Export Result";
        /// <summary>
        /// Shown in the publisher combo in place of a null or empty publisher; choosing it queries
        /// the software manager with string.Empty.
        /// </summary>
        private string MUI_Unknown						= "Unknown";
        private string MUI_AddLicense					= "Add software license";
        private string MUI_DeleteLicense				= "Delete software license";
        private string MUI_EditLicense					= "Edit software license";

        /// <summary>
        /// Header for the group column, used by the list headers, ExportData and ExportFile alike.
        /// </summary>
        private string MUI_GroupName                    = "Group name";
        private string MUI_InstalledOn                  = "Installed on";

        /// <summary>
        /// One ObservableCollection per ListView, bound as ItemsSource in the constructor, so Clear
        /// and Add here update the lists directly. SetListViewVisible empties all of them on each
        /// call, so a query must fill its collection after that call.
        /// </summary>
        public ObservableCollection<ListViewItem_Asset> software_License_Collection = new ObservableCollection<ListViewItem_Asset>();
        public ObservableCollection<ListViewItem_Asset> software_Collection = new ObservableCollection<ListViewItem_Asset>();
        public ObservableCollection<ListViewItem_Asset> systemOS_Collection = new ObservableCollection<ListViewItem_Asset>();
        public ObservableCollection<ListViewItem_Asset> Hotfix_Collection = new ObservableCollection<ListViewItem_Asset>();
        public ObservableCollection<ListViewItem_Asset> CPU_Collection = new ObservableCollection<ListViewItem_Asset>();
        public ObservableCollection<ListViewItem_Asset> Memory_Collection = new ObservableCollection<ListViewItem_Asset>();
        public ObservableCollection<ListViewItem_Asset> VGA_Collection = new ObservableCollection<ListViewItem_Asset>();
        public ObservableCollection<ListViewItem_Asset> HDD_Collection = new ObservableCollection<ListViewItem_Asset>();
        public ObservableCollection<ListViewItem_Asset> ODD_Collection = new ObservableCollection<ListViewItem_Asset>();
        /// <summary>
        /// Shared by the LAN, WLAN and mobile broadband choices, which all display in
        /// ListView_Network.
        /// </summary>
        public ObservableCollection<ListViewItem_Asset> Network_Collection = new ObservableCollection<ListViewItem_Asset>();
        public ObservableCollection<ListViewItem_Asset> Modem_Collection = new ObservableCollection<ListViewItem_Asset>();
        public ObservableCollection<ListViewItem_Asset> Battery_Collection = new ObservableCollection<ListViewItem_Asset>();
        public ObservableCollection<ListViewItem_Asset> Bluetooth_Collection = new ObservableCollection<ListViewItem_Asset>();
        public ObservableCollection<ListViewItem_Asset> Chipset_Collection = new ObservableCollection<ListViewItem_Asset>();
        public ObservableCollection<ListViewItem_Asset> SoundDevice_Collection = new ObservableCollection<ListViewItem_Asset>();

        /// <summary>
        /// Scratch list reused by every Query method: each clears it and appends one
        /// ListViewItem_Asset per record, then adds that same object to the bound collection.
        /// Because every loop starts from an empty list, itemSource[i] is the row built for record
        /// i, except in QuerySystemInfo, which skips records and indexes the last entry instead.
        /// </summary>
        private List<ListViewItem_Asset> itemSource = new List<ListViewItem_Asset>();

        /// <summary>
        /// Key of the active tab: System, Hardware, Software, Hotfix or License. The search button
        /// and ExportData branch on this exact text, so a new tab needs a value here and a matching
        /// branch in both places.
        /// </summary>
        private string currentShowingAsset = "System";

        /// <summary>
        /// Tab number used for background colouring: 1 system, 2 hardware, 3 software, 4 hotfix, 5
        /// license. MouseEnter and MouseLeave handlers skip recolouring the tab whose number
        /// matches, so the selected tab keeps its selected background.
        /// </summary>
        private int selectedIndex = 1;
        /// <summary>
        /// Matches no case in SetListViewVisible, so passing it hides every ListView; in
        /// SetHardwareComponentVisibility it falls to the default branch and hides the hardware
        /// selector.
        /// </summary>
        private const int ListViewVisible_Default = -1;
        /// <summary>
        /// Values 996 to 999 select the non-hardware lists and lie outside 0–12, so they cannot
        /// collide with a Combo_Hardware index. ListViewVisible_System also tells
        /// SetHardwareComponentVisibility to show the hardware selector without loading any
        /// component.
        /// </summary>
        private const int ListViewVisible_System = 999;
        private const int ListViewVisible_Software = 998;
        private const int ListViewVisible_Hotfix = 997;
        private const int ListViewVisible_License = 996;
        /// <summary>
        /// Values 0 to 12 equal the positions of the labels InitializeUI adds to Combo_Hardware, so
        /// Combo_Hardware.SelectedIndex is passed straight to SetListViewVisible and
        /// SetHardwareComponentVisibility; reordering those labels requires renumbering these and
        /// the switch cases in QueryHardwareInventory and ExportData.
        /// </summary>
        private const int ListViewVisible_Processor = 0;
        private const int ListViewVisible_Memory = 1;
        private const int ListViewVisible_Graphic = 2;
        private const int ListViewVisible_HardDiskDrive = 3;
        private const int ListViewVisible_OpticalDiskDrive = 4;
        private const int ListViewVisible_LAN = 5;
        private const int ListViewVisible_WLAN = 6;
        private const int ListViewVisible_MobileBroadband = 7;
        private const int ListViewVisible_Modem = 8;
        private const int ListViewVisible_Battery = 9;
        private const int ListViewVisible_Bluetooth = 10;
        private const int ListViewVisible_Chipset = 11;
        private const int ListViewVisible_Sound = 12;

        /// <summary>
        /// Target workbook path, written on the UI thread just before an export thread starts and
        /// read by ExportData or ExportFile on that thread.
        /// </summary>
        private string filePath = "";
        #endregion

        #region DllImport

        /// <summary>
        /// Win32 shell folder lookup; the API writes the folder into pszPath, so the StringBuilder
        /// passed in needs capacity for a full path before the call.
        /// </summary>
        [DllImport("shell32.dll")]
        private static extern int SHGetFolderPath(IntPtr hwndOwner, int nFolder, IntPtr hToken, uint dwFlags, [Out] StringBuilder pszPath);

        #endregion

        /// <summary>
        /// Kept to hand to the AddProduct dialogs opened by the add and edit license actions.
        /// </summary>
        private ConRemotObj.RomoteObjSvr ObjServer;

        /// <summary>
        /// Manager interfaces created once in the constructor, all opened on the same
        /// CommDef.DBPath(). Several handlers test their manager for null and return early, which
        /// leaves the related list empty.
        /// </summary>
        private ISoftLicAssMgr mySoftLicMgr;
        private ISoftwareAssMgr mySoftwareMgr;
        private ISysInfoAssMgr mySysInfoAssMgr;
        private IHotfixAssMgr myHotfixAssMgr;
        private IHWCPUAssMgr myCPUAssMgr;
        private IHWRAMAssMgr myRAMAssMgr;
        private IHWVGAAssMgr myVGAAssMgr;
        private IHWODDAssMgr myODDAssMgr;
        private IHWHDDAssMgr myHDDAssMgr;
        private IHWNetworkAssMgr myNetworkAssMgr;
        private IHWModemAssMgr myModemAssMgr;
        private IHWSoundDeviceAssMgr mySoundAssMgr;

        private IHWBatteryAssMgr myBattertAssMgr;
        private IHWBluetoothAssMgr myBluetoothAssMgr;
        private IHWChipsetAssMgr myChipsetAssMgr;
        private IHWIntelAMTAssMgr myIntelAMTAssMgr;

        /// <summary>
        /// Set by the host; the size and visibility handlers adjust column widths only while it is
        /// true.
        /// </summary>
        public bool AssetFocus = false;
         public AssetControl(RomoteObjSvr objServer)
        {
            // Must run first: LoadImage, SetMUILayout and the ItemsSource assignments below all
            // use the named elements it creates.
            InitializeComponent();
            ObjServer = objServer;
            // Image loading happens in the constructor, so a bad image path fails construction of
            // the control.
            LoadImage();
            // Loads localized text before any combo is filled, because later code adds MUI_All as
            // a combo item and compares selections with it.
            SetMUILayout();
            // Binding the collections once means later Clear and Add calls show up in the lists
            // without reassigning ItemsSource.
            ListView_SW_License.ItemsSource = software_License_Collection;
            ListView_SW.ItemsSource = software_Collection;
            ListView_SystemOS.ItemsSource = systemOS_Collection;
            ListView_CPU.ItemsSource = CPU_Collection;
            ListView_Memory.ItemsSource = Memory_Collection;
            ListView_VGA.ItemsSource = VGA_Collection;
            ListView_HDD.ItemsSource = HDD_Collection;
            ListView_ODD.ItemsSource = ODD_Collection;
            ListView_Network.ItemsSource = Network_Collection;
            ListView_Modem.ItemsSource = Modem_Collection;
            ListView_Battery.ItemsSource = Battery_Collection;
            ListView_Bluetooth.ItemsSource = Bluetooth_Collection;
            ListView_Chipset.ItemsSource = Chipset_Collection;
            ListView_Sound.ItemsSource = SoundDevice_Collection;
            ListView_HotFix.ItemsSource = Hotfix_Collection;

            // One factory object supplies every manager this control uses; each query method later
            // calls only its own manager.
            AssMgrFactory factory = new AssMgrFactory();
            IAssMgr assMgrObj = factory.CreateAssMgr();
            // All managers share this path; the license delete action opens its own store on the
            // same path.
            string dbPath = CommDef.DBPath();

            mySoftLicMgr = assMgrObj.GetSoftLicAssMgr(dbPath);
            mySoftwareMgr = assMgrObj.GetSoftwareAssMgr(dbPath);
            mySysInfoAssMgr = assMgrObj.GetSysInfoAssMgr(dbPath);
            myHotfixAssMgr = assMgrObj.GetHotfixAssMgr(dbPath);
            myCPUAssMgr = assMgrObj.GetHWCPUAssMgr(dbPath);
            myVGAAssMgr = assMgrObj.GetHWVGAAssMgr(dbPath);
            myODDAssMgr = assMgrObj.GetHWODDAssMgr(dbPath);
            myHDDAssMgr = assMgrObj.GetHWHDDAssMgr(dbPath);
            myNetworkAssMgr = assMgrObj.GetHWNetworkAssMgr(dbPath);
            myModemAssMgr = assMgrObj.GetHWModemAssMgr(dbPath);
            mySoundAssMgr = assMgrObj.GetHWSoundDeviceAssMgr(dbPath);
            myRAMAssMgr = assMgrObj.GetHWRAMAssMgr(dbPath);
            myBattertAssMgr = assMgrObj.GetHWBatteryAssMgr(dbPath);
            myBluetoothAssMgr = assMgrObj.GetHWBluetoothAssMgr(dbPath);
            myChipsetAssMgr = assMgrObj.GetHWChipsetAssMgr(dbPath);
            myIntelAMTAssMgr = assMgrObj.GetHWIntelAMTAssMgr(dbPath);

            // Needs mySysInfoAssMgr, so it must follow the manager setup; it shows the system list
            // and fills the model and hardware combos.
            InitializeUI();
            // Applies the fixed column widths before the control has a measured size.
            InitialAllListviewSize();
        }

        #region Events

        private void btn_Search_Click(object sender, RoutedEventArgs e)
        {
        }

        #region Left Tableview
        /// <summary>
        /// Three stacked images act as one button: N shows at rest, H while the pointer is over it,
        /// P while pressed. Each of these handlers makes exactly one of the three visible.
        /// </summary>
        private void GD_Gen_Report_MouseEnter(object sender, MouseEventArgs e)
        {
            Gen_Report_N.Visibility = Visibility.Hidden;
            Gen_Report_H.Visibility = Visibility.Visible;
            Gen_Report_P.Visibility = Visibility.Hidden;
        }
        private void GD_Gen_Report_MouseLeave(object sender, MouseEventArgs e)
        {
            Gen_Report_N.Visibility = Visibility.Visible;
            Gen_Report_H.Visibility = Visibility.Hidden;
            Gen_Report_P.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Pressed image only; the report action runs on button up.
        /// </summary>
        private void GD_Gen_Report_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Gen_Report_N.Visibility = Visibility.Hidden;
            Gen_Report_H.Visibility = Visibility.Hidden;
            Gen_Report_P.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Releasing the button restores the rest image, asks which report sheets to include, asks
        /// for a folder, and starts ExportFile on a new thread with the chosen keys. Cancelling
        /// either dialog returns with nothing started and the control still enabled.
        /// </summary>
        private void GD_Gen_Report_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Gen_Report_N.Visibility = Visibility.Visible;
            Gen_Report_H.Visibility = Visibility.Hidden;
            Gen_Report_P.Visibility = Visibility.Hidden;

            // Modal dialog; it leaves the checked report keys in the static
            // Window_Generate_Report.ReportChecked list.
            Window_Generate_Report window_Generate_Report = new Window_Generate_Report();
            window_Generate_Report.ShowDialog();

            AssMgrFactory factory =new AssMgrFactory();
            IAssMgr assMgrObj = factory.CreateAssMgr();

            List<string> RederenceList_CheckedValue = new List<string>(); 

            // Copy the keys before clearing the static list, so the next dialog starts empty and
            // the worker thread gets its own list. Any DialogResult other than true cancels the
            // report.
            if (window_Generate_Report.DialogResult == true)
            {
                for (int i = 0; i < Window_Generate_Report.ReportChecked.Count; i++)
                {
                    RederenceList_CheckedValue.Add(Window_Generate_Report.ReportChecked[i]);
                
                }
                Window_Generate_Report.ReportChecked.Clear();
            }
            else {
                return;
            }

            // Windows Forms folder picker, starting in the user's Documents folder
            // (SpecialFolder.Personal).
            System.Windows.Forms.FolderBrowserDialog folderDialog = new System.Windows.Forms.FolderBrowserDialog();
            folderDialog.SelectedPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            

            // Cancel or an empty selection starts nothing and leaves the report control enabled.
            if (System.Windows.Forms.DialogResult.OK == folderDialog.ShowDialog() && folderDialog.SelectedPath != "")
            {
                // The file name embeds the local time with the invariant culture: yyyyMMdd_HHmmss,
                // then up to seven fraction-of-second digits, where FFFFFFF drops trailing zeros,
                // so two reports started within the same second still get different names unless
                // their times match to the tick.
                filePath = folderDialog.SelectedPath + string.Format(@"\AssetReport_{0}.xls", DateTime.Now.ToString("yyyyMMdd_HHmmss_FFFFFFF", DateTimeFormatInfo.InvariantInfo));
                // ExportFile receives the copied key list as its object argument and casts it back
                // to List<string>.
                ParameterizedThreadStart ParStart = new ParameterizedThreadStart(ExportFile);
                 Thread myThread= new Thread(ParStart);
                myThread.Priority = ThreadPriority.Normal;
                myThread.Start(RederenceList_CheckedValue);
                 // Stays disabled until ExportFile's dispatched delegate re-enables it;
                 // GD_Gen_Report_IsEnabledChanged dims it meanwhile.
                 GD_Gen_Report.IsEnabled = false;
            }
        }
        #endregion

        #region Top Tableview
        /// <summary>
        /// Switches to the license tab: shows the search box background, hides the hardware and
        /// other filters, then loads all licenses or those matching the keyword. The other tab
        /// handlers follow the same pattern with their own selectedIndex, key and list.
        /// </summary>
        private void GD_SW_License_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Rec_SearchBG.Visibility = Visibility.Visible;
            selectedIndex = 5;
            SetHardwareComponentVisibility(ListViewVisible_Default);
            currentShowingAsset = "License";
            SetTopGridVisibility("License");
            // Hides and empties every list; QuerySoftwareLicense shows the license list again only
            // when it finds rows.
            SetListViewVisible(ListViewVisible_Default);
            Combo_Model.Visibility = Visibility.Hidden;
            Combo_OS.Visibility = Visibility.Hidden;
            // The license combo is filled only after an add or delete; here it is just emptied.
            Combo_SW_License.Items.Clear();

            if (mySoftLicMgr == null)
            {
                return;
            }

            // Puts the caret in the keyword box, so typing filters right away through
            // tbx_SW_License_TextChanged.
            tbx_SW_License.Focus();
            
            QuerySoftwareLicense();

            // Tab backgrounds: the selected tab gets the lighter grey 182, the others the base
            // grey 141,141,143; the MouseEnter handlers use 164 on tabs that are not selected.
            GD_HW_Inventory.Background = new SolidColorBrush(Color.FromRgb(141, 141, 143));
            GD_SW_Inventory.Background = new SolidColorBrush(Color.FromRgb(141, 141, 143));
            GD_HotFix.Background = new SolidColorBrush(Color.FromRgb(141, 141, 143));
            GD_SW_License.Background = new SolidColorBrush(Color.FromRgb(182, 182, 182));
            GD_SysInfo.Background = new SolidColorBrush(Color.FromRgb(141, 141, 143));
        }
        /// <summary>
        /// The highlight applies only while this tab is not selected, so the selected colour is not
        /// overwritten by MouseEnter or MouseLeave.
        /// </summary>
        private void GD_SW_License_MouseEnter(object sender, MouseEventArgs e)
        {
            if (selectedIndex != 5)
            {
                GD_SW_License.Background = new SolidColorBrush(Color.FromRgb(164, 164, 164));
            }
        }

        private void GD_SW_License_MouseLeave(object sender, MouseEventArgs e)
        {
            if (selectedIndex != 5)
            {
                GD_SW_License.Background = new SolidColorBrush(Color.FromRgb(141, 141, 143));
            }
        }
        /// <summary>
        /// Switches to the software tab and fills the publisher combo with MUI_All followed by each
        /// publisher from the manager. No publisher is selected here, so the list stays empty until
        /// the user picks one and Combo_publisher_SelectionChanged runs.
        /// </summary>
        private void GD_SW_Inventory_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Rec_SearchBG.Visibility = Visibility.Hidden;
            selectedIndex = 3;
            SetHardwareComponentVisibility(ListViewVisible_Default);
            currentShowingAsset = "Software";
            SetListViewVisible(ListViewVisible_Software);
            // Runs on the collection that was just emptied; the rows that arrive later are striped
            // by QuerySoftwareInventory.
            DrawListviewItemGrid(ref ListView_SW);
            software_Collection.Clear();
            SetTopGridVisibility("SW");
            // Clearing these combos can raise their SelectionChanged handlers, which then find no
            // selection and empty the software list.
            Combo_publisher.Items.Clear();
            Combo_name.Items.Clear();
            if (mySoftLicMgr == null)
            {
                return;
            }

            // MUI_All goes first, so it is index 0 and its text is what later handlers test for.
            Combo_publisher.Items.Add(MUI_All);

            List<string> PublisherList = mySoftwareMgr.GetAllSoftwarePublisher();
            for (int i = 0; i < PublisherList.Count; i++)
            {
                // Null or empty publishers appear as MUI_Unknown; several such entries would each
                // add their own MUI_Unknown item.
                if ((string.IsNullOrEmpty(PublisherList[i])))
                {
                    Combo_publisher.Items.Add(MUI_Unknown);
                    continue;
                }
                Combo_publisher.Items.Add(PublisherList[i]);
            }
            GD_HW_Inventory.Background = new SolidColorBrush(Color.FromRgb(141, 141, 143));
            GD_SW_Inventory.Background = new SolidColorBrush(Color.FromRgb(182, 182, 182));
            GD_SW_License.Background = new SolidColorBrush(Color.FromRgb(141, 141, 143));
            GD_SysInfo.Background = new SolidColorBrush(Color.FromRgb(141, 141, 143));
            GD_HotFix.Background = new SolidColorBrush(Color.FromRgb(141, 141, 143));
        }

        private void GD_SW_Inventory_MouseEnter(object sender, MouseEventArgs e)
        {
            if (selectedIndex != 3)
            {
                GD_SW_Inventory.Background = new SolidColorBrush(Color.FromRgb(164, 164, 164));
            }
        }

        private void GD_SW_Inventory_MouseLeave(object sender, MouseEventArgs e)
        {
            if (selectedIndex != 3)
            {
                GD_SW_Inventory.Background = new SolidColorBrush(Color.FromRgb(141, 141, 143));
            }

        }

        /// <summary>
        /// Same highlight rule as the other tabs, keyed on selectedIndex 4.
        /// </summary>
        private void GD_HotFix_MouseEnter(object sender, MouseEventArgs e)
        {
            if (selectedIndex != 4)
            {
                GD_HotFix.Background = new SolidColorBrush(Color.FromRgb(164, 164, 164));
            }
        }

        private void GD_HotFix_MouseLeave(object sender, MouseEventArgs e)
        {
            if (selectedIndex != 4)
            {
                GD_HotFix.Background = new SolidColorBrush(Color.FromRgb(141, 141, 143));
            }
        }

        /// <summary>
        /// Switches to the hotfix tab and fills the program combo with MUI_All at index 0, which
        /// Combo_program_SelectionChanged and QueryHotfixInventory treat as no program filter. No
        /// program is selected here, so the KB combo and the list stay empty until the user picks
        /// one.
        /// </summary>
        private void GD_HotFix_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            selectedIndex = 4;
            Rec_SearchBG.Visibility = Visibility.Hidden;
            SetListViewVisible(ListViewVisible_Hotfix);
            currentShowingAsset = "Hotfix";
            SetHardwareComponentVisibility(ListViewVisible_Default);
            SetTopGridVisibility("Hotfix");
            DrawListviewItemGrid(ref ListView_HotFix);
            Hotfix_Collection.Clear();
            Combo_program.Items.Clear();
            Combo_KB.Items.Clear();

            // A missing manager leaves both combos empty and the list hidden.
            if (myHotfixAssMgr != null)
            {
                List<string> findResult = myHotfixAssMgr.GetAllProgram();

                Combo_program.Items.Add(MUI_All);

                foreach (var winItem in findResult)
                {
                    Combo_program.Items.Add(winItem);
                }
            }

            GD_HW_Inventory.Background = new SolidColorBrush(Color.FromRgb(141, 141, 143));
            GD_SW_Inventory.Background = new SolidColorBrush(Color.FromRgb(141, 141, 143));
            GD_SW_License.Background = new SolidColorBrush(Color.FromRgb(141, 141, 143));
            GD_SysInfo.Background = new SolidColorBrush(Color.FromRgb(141, 141, 143));
            GD_HotFix.Background = new SolidColorBrush(Color.FromRgb(182, 182, 182));
        }

        /// <summary>
        /// Switches to the hardware tab; no component is loaded until the user picks one in
        /// Combo_Hardware.
        /// </summary>
        private void GD_HW_Inventory_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Rec_SearchBG.Visibility = Visibility.Hidden;
            selectedIndex = 2;
            // Hides all lists; a component list appears only after a choice in Combo_Hardware.
            SetListViewVisible(ListViewVisible_Default);
            // Reset so that choosing the same component as before raises SelectionChanged again;
            // Combo_Hardware_SelectionChanged ignores index -1.
            Combo_Hardware.SelectedIndex = -1; //  Hardware Combobox reset
            currentShowingAsset = "Hardware";
            // Passing ListViewVisible_System shows the hardware selector and its label without
            // loading a component or a condition combo.
            SetHardwareComponentVisibility(ListViewVisible_System);
            // Hides Combo_Hardware and then shows it again as part of the HW set, leaving the
            // selector visible.
            SetTopGridVisibility("HW");

            GD_HW_Inventory.Background = new SolidColorBrush(Color.FromRgb(182, 182, 182));
            GD_SW_Inventory.Background = new SolidColorBrush(Color.FromRgb(141, 141, 143));
            GD_SW_License.Background = new SolidColorBrush(Color.FromRgb(141, 141, 143));
            GD_SysInfo.Background = new SolidColorBrush(Color.FromRgb(141, 141, 143));
            GD_HotFix.Background = new SolidColorBrush(Color.FromRgb(141, 141, 143));
        }

        private void GD_HW_Inventory_MouseEnter(object sender, MouseEventArgs e)
        {
            if (selectedIndex != 2)
            {
                GD_HW_Inventory.Background = new SolidColorBrush(Color.FromRgb(164, 164, 164));
            }
        }

        private void GD_HW_Inventory_MouseLeave(object sender, MouseEventArgs e)
        {
            if (selectedIndex != 2)
            {
                GD_HW_Inventory.Background = new SolidColorBrush(Color.FromRgb(141, 141, 143));
            }
        }

        /// <summary>
        /// Switches to the system information tab and rebuilds the model combo; the list fills only
        /// after a model is chosen, through Combo_Model_SelectionChanged and
        /// Combo_OS_SelectionChanged.
        /// </summary>
        private void GD_SysInfo_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Rec_SearchBG.Visibility = Visibility.Hidden;
            selectedIndex = 1;
            SetHardwareComponentVisibility(ListViewVisible_Default);
            currentShowingAsset = "System";
            SetTopGridVisibility("System");
            DrawListviewItemGrid(ref ListView_SystemOS);
            SetListViewVisible(ListViewVisible_System);
            systemOS_Collection.Clear();

            // Distinct models from the system information manager; the manager is used without a
            // null test here.
            List<string> findResult = mySysInfoAssMgr.GetAllChoose(AssInfoConst.AssSysInfoCondition.Model);

            
            // Clearing drops any selection, which can raise Combo_Model_SelectionChanged with
            // index -1; that handler then empties the OS combo and the list.
            Combo_Model.Items.Clear();
            // MUI_All comes first, so QuerySystemInfo can test for the All choice by text.
            Combo_Model.Items.Add(MUI_All);

            foreach (var winItem in findResult)
            {
                Combo_Model.Items.Add(winItem);
            }
            GD_HW_Inventory.Background = new SolidColorBrush(Color.FromRgb(141, 141, 143));
            GD_SW_Inventory.Background = new SolidColorBrush(Color.FromRgb(141, 141, 143));
            GD_SW_License.Background = new SolidColorBrush(Color.FromRgb(141, 141, 143));
            GD_HotFix.Background = new SolidColorBrush(Color.FromRgb(141, 141, 143));
            GD_SysInfo.Background = new SolidColorBrush(Color.FromRgb(182, 182, 182));
        }

        private void GD_SysInfo_MouseEnter(object sender, MouseEventArgs e)
        {
            if (selectedIndex != 1)
            {
                GD_SysInfo.Background = new SolidColorBrush(Color.FromRgb(164, 164, 164));
            }
        }

        private void GD_SysInfo_MouseLeave(object sender, MouseEventArgs e)
        {
            if (selectedIndex != 1)
            {
                GD_SysInfo.Background = new SolidColorBrush(Color.FromRgb(141, 141, 143));
            }
        }
        #endregion

        #region ListView

        private void ListView_SW_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            
        }

        /// <summary>
        /// Enables delete and edit whenever any license rows exist, not only when a row is
        /// selected; the button handlers return on their own when SelectedItem is null. Opacity 0.6
        /// gives the disabled look.
        /// </summary>
        private void ListView_SW_License_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (software_License_Collection.Count == 0)
            {
                btn_Delete.IsEnabled = false;
                btn_Edit.IsEnabled = false;
                btn_Delete.Opacity = 0.6;
                btn_Edit.Opacity = 0.6;
            }
            else
            {
                btn_Delete.IsEnabled = true;
                btn_Edit.IsEnabled = true;
                btn_Delete.Opacity = 1;
                btn_Edit.Opacity = 1;
            }
        }

        #endregion

        #region Combo
        /// <summary>
        /// Rebuilds the software name combo for the chosen publisher. The selection is matched by
        /// text: MUI_All maps to CommDef.Asset_Publisher_All and MUI_Unknown to string.Empty, any
        /// other text is passed as the publisher. Setting the name combo to index 0 (MUI_All)
        /// raises Combo_name_SelectionChanged, which runs QuerySoftwareInventory. Exceptions are
        /// swallowed, leaving the combos as far as they got.
        /// </summary>
        private void Combo_publisher_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {

             
                // A null selection occurs while the publisher combo is being cleared on a tab
                // switch.
                if (mySoftLicMgr == null || Combo_publisher.SelectedItem == null)
                {
                    software_Collection.Clear();
                    return;
                }

                List<string> findResult = new List<string>();
                if (Combo_publisher.SelectedItem.ToString().Equals(MUI_All))
                {
                    findResult = mySoftwareMgr.GetAllSoftwareByPublisher(CommDef.Asset_Publisher_All);
                }
                else if (Combo_publisher.SelectedItem.ToString().Equals(MUI_Unknown))
                {
                    findResult = mySoftwareMgr.GetAllSoftwareByPublisher(string.Empty);
                }
                else
                {
                    findResult = mySoftwareMgr.GetAllSoftwareByPublisher(Combo_publisher.SelectedItem.ToString());
                }

                // Clearing here can raise Combo_name_SelectionChanged with no items, which only
                // empties the software list.
                if (Combo_name.Items.Count > 0)
                {
                    Combo_name.Items.Clear();
                }

                Combo_name.Items.Add(MUI_All);

                for (int i = 0; i < findResult.Count; i++)
                {
                    Combo_name.Items.Add(findResult[i]);
                }

                if (Combo_name.Items.Count > 0)
                {
                    // This index change triggers the query; there is no direct call here.
                    Combo_name.SelectedIndex = 0;
                }



            }
            catch (Exception ex)
            {
            }

        }


        /// <summary>
        /// Rebuilds the OS combo from the records of the chosen model: MUI_All first, then each
        /// distinct OSName gathered in a HashSet. Setting Combo_OS to index 0 raises
        /// Combo_OS_SelectionChanged, which runs QuerySystemInfo with the All OS choice. The full
        /// record set is queried on every call, even when the model index is -1.
        /// </summary>
        private void Combo_Model_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            Window1._Log.WriteLog(LogLevel.DEBUG, "[AssetControl] Combo_Model_SelectionChanged()");

            // Clearing the OS items first can raise Combo_OS_SelectionChanged with zero items,
            // which empties the list.
            Combo_OS.Items.Clear();
            // HashSet keeps each OS name once however many computers report it.
            HashSet<string> companyList = new HashSet<string>();
            List<AssSystemInfo> res = new List<AssSystemInfo>();
            res = mySysInfoAssMgr.Query();
            systemOS_Collection.Clear();

            try
            {
                if (Combo_Model.SelectedIndex != (-1))
                {
                    Combo_OS.Items.Add(MUI_All);

                    if (Combo_Model.SelectedItem.ToString() == MUI_All)
                    {

                        for (int i = 0; i < res.Count; i++)
                        {
                            // Null names are skipped in the All branch, so the ToString calls
                            // below see no null there.
                            if (res[i].OSName != null)
                            {
                                companyList.Add(res[i].OSName);
                            }
                        }

                        foreach (string item in companyList)
                        {
                            Combo_OS.Items.Add(item.ToString());
                        }

                    }
                    else
                    {
                        // Exact, case-sensitive match of the model text against each record's
                        // Model.
                        string strconditions = Combo_Model.SelectedItem.ToString();

                        for (int i = 0; i < res.Count; i++)
                        {
                            if (res[i].Model == strconditions)
                            {
                                companyList.Add(res[i].OSName);
                            }
                        }

                        foreach (string item in companyList)
                        {
                            Combo_OS.Items.Add(item.ToString());
                        }

                    }

                    // Always true once MUI_All has been added, so index 0 is selected whenever a
                    // model is chosen.
                    if (Combo_OS.Items.Count >= 1)
                    {
                        Combo_OS.SelectedIndex = 0;
                    }
                }
            }
            catch (Exception ex)
            {
                // On failure the model text is blanked and the error logged; the OS combo keeps
                // whatever was added before the exception.
                Combo_Model.Text = "";
                Window1._Log.WriteLog(LogLevel.ERROR, "[AssetControl] Combo_Model_SelectionChanged() : " + ex.Message);
            }

            Window1._Log.WriteLog(LogLevel.DEBUG, "[AssetControl] Combo_Model_SelectionChanged() End");
        }

        /// <summary>
        /// Zero items means the model handler has just cleared the combo; the list is emptied
        /// instead of querying without an OS choice.
        /// </summary>
        private void Combo_OS_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Window1._Log.WriteLog(LogLevel.DEBUG, "[AssetControl] Combo_OS_SelectionChanged()");

            if (Combo_OS.Items.Count <= 0)
            {
                systemOS_Collection.Clear();
                return;
            }
            QuerySystemInfo();
        }

        /// <summary>
        /// Rebuilds the KB combo: MUI_All, then hotfix names for all programs (index 0) or for the
        /// chosen program. Index -1 occurs while the program combo is cleared and returns with only
        /// MUI_All listed. Setting the KB index to 0 raises Combo_KB_SelectionChanged, which runs
        /// QueryHotfixInventory. Any exception empties the KB combo completely.
        /// </summary>
        private void Combo_program_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                Combo_KB.Items.Clear();
                Combo_KB.Items.Add(MUI_All);

                if (myHotfixAssMgr == null)
                {
                    return;
                }

                List<string> findResult;

                // Index 0 is the MUI_All item added by the hotfix tab handler, so the overload
                // without a program is used.
                if (Combo_program.SelectedIndex == 0)
                {
                    findResult = myHotfixAssMgr.GetAllHotfixByProgram();
                }
                else if (Combo_program.SelectedIndex != -1)
                {
                    findResult = myHotfixAssMgr.GetAllHotfixByProgram(Combo_program.SelectedItem.ToString());
                }
                else
                {
                    return;
                }

                foreach (var winItem in findResult)
                {
                    Combo_KB.Items.Add(winItem);
                }

                if (Combo_KB.Items.Count > 0)
                {
                    Combo_KB.SelectedIndex = 0;
                }
            }
            catch
            {
                Combo_KB.Items.Clear();
                return;
            }
        }

        /// <summary>
        /// Index -1 comes from the reset in the hardware tab handler and is ignored. Any other
        /// index is a component number 0–12 that SetHardwareComponentVisibility uses to fill the
        /// condition combo or to query at once.
        /// </summary>
        private void Combo_Hardware_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (Combo_Hardware.SelectedIndex == (-1))
            {
                return;
            }

            SetHardwareComponentVisibility(Combo_Hardware.SelectedIndex);
        }

        #endregion

        #region TextBox
        /// <summary>
        /// Requeries on every keystroke: empty text lists all licenses, other text goes to
        /// QueryWithKeyword. The rebuilt list has no selection, so delete and edit stay disabled.
        /// </summary>
        private void tbx_SW_License_TextChanged(object sender, TextChangedEventArgs e)
        {
            QuerySoftwareLicense();
            btn_Delete.IsEnabled = false;
            btn_Edit.IsEnabled = false;
            btn_Delete.Opacity = 0.6;
            btn_Edit.Opacity = 0.6;
        }

        #endregion
        #region Add license
        /// <summary>
        /// Same three-image button scheme as the report control: H while the pointer is over it.
        /// </summary>
        private void btn_Add_MouseEnter(object sender, MouseEventArgs e)
        {
            Add_N.Visibility = Visibility.Hidden;
            Add_H.Visibility = Visibility.Visible;
            Add_P.Visibility = Visibility.Hidden;
        }

        private void btn_Add_MouseLeave(object sender, MouseEventArgs e)
        {
            Add_N.Visibility = Visibility.Visible;
            Add_H.Visibility = Visibility.Hidden;
            Add_P.Visibility = Visibility.Hidden;
        }

        private void btn_Add_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Add_N.Visibility = Visibility.Hidden;
            Add_H.Visibility = Visibility.Hidden;
            Add_P.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Opens the add dialog modally; the static AddProduct.AddSoftware flag decides whether
        /// anything changed. On success the license combo is rebuilt with MUI_All plus every
        /// software name and the list is requeried with the current keyword.
        /// </summary>
        private void btn_Add_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Add_N.Visibility = Visibility.Visible;
            Add_H.Visibility = Visibility.Hidden;
            Add_P.Visibility = Visibility.Hidden;

            // ObjServer is passed through to the dialog.
            AddProduct addproduct = new AddProduct(ObjServer);
            addproduct.ShowDialog();

            if (AddProduct.AddSoftware == true)
            {
                Combo_SW_License.Items.Clear();
                // Without a license manager the combo stays empty and the list is not refreshed.
                if (mySoftLicMgr == null)
                {
                    return;
                }

                List<string> findResult = mySoftLicMgr.GetAllSoftware();

                Combo_SW_License.Items.Add(MUI_All);
                for (int i = 0; i < findResult.Count; i++)
                {
                    Combo_SW_License.Items.Add(findResult[i]);
                }
                // Selects the MUI_All entry added first.
                Combo_SW_License.SelectedIndex = 0;

                QuerySoftwareLicense();
            }
        }
        #endregion

        #region Delete license
        /// <summary>
        /// Same three-image button scheme as the add button.
        /// </summary>
        private void btn_Delete_MouseEnter(object sender, MouseEventArgs e)
        {
            Delete_N.Visibility = Visibility.Hidden;
            Delete_H.Visibility = Visibility.Visible;
            Delete_P.Visibility = Visibility.Hidden;
        }

        private void btn_Delete_MouseLeave(object sender, MouseEventArgs e)
        {
            Delete_N.Visibility = Visibility.Visible;
            Delete_H.Visibility = Visibility.Hidden;
            Delete_P.Visibility = Visibility.Hidden;
        }

        private void btn_Delete_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Delete_N.Visibility = Visibility.Hidden;
            Delete_H.Visibility = Visibility.Hidden;
            Delete_P.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Deletes the selected license row after confirmation. A row groups every computer sharing
        /// one software name and key, with owners joined by ", "; the row is split back into UUIDs
        /// and one Remove call is made per UUID. Example: UUID "u1, u2" splits into "u1" and " u2",
        /// spaces are stripped, and the keys (K, u1) and (K, u2) are removed in turn.
        /// </summary>
        private void btn_Delete_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Delete_N.Visibility = Visibility.Visible;
            Delete_H.Visibility = Visibility.Hidden;
            Delete_P.Visibility = Visibility.Hidden;

            // Without a selection the release only restores the button image.
            if (ListView_SW_License.SelectedItem == null)
                return;

            List<string> Add_Item = new List<string>();
            // The software name is put in quotes for the warning text.
            Add_Item.Add("\"" + ((ListViewItem_Asset)ListView_SW_License.SelectedItem).SoftwareName + "\"");

            Window_Msg window_Msg = new Window_Msg(MsgDef.MsgEnum.DeleteLicense, MsgDef.MsgType.Warning, Add_Item);

            bool? result = window_Msg.ShowDialog();
            // Only an explicit false cancels; a true result continues to the removal.
            if (result == false)
            {
                return;
            }

            SWLicMgr.XMLSWLicFactory fac = new SWLicMgr.XMLSWLicFactory();
            // License store for this one software name, opened on the same database path as the
            // managers.
            SWLicMgr.ISWLicense MySWLic = fac.CreateSWLicMgr(CommDef.DBPath(), ((ListViewItem_Asset)ListView_SW_License.SelectedItem).SoftwareName);
            string[] ComName = ((ListViewItem_Asset)ListView_SW_License.SelectedItem).UUID.Split(',');
            for (int i = 0; i < ComName.Length; ++i)
            {
                // Replace strips every space from the UUID, including the one left after each
                // comma by the ", " join.
                SWLicMgr.LicenseKey tmpKey = new SWLicMgr.LicenseKey(((ListViewItem_Asset)ListView_SW_License.SelectedItem).LicenseKey, ComName[i].Replace(" ", ""));
                List<SWLicMgr.LicenseKey> keyList = new List<SWLicMgr.LicenseKey>();
                keyList.Add(tmpKey);
                // Remove takes the list by ref; a fresh single-entry list is built for each UUID.
                MySWLic.Remove(ref keyList);
            }

            // The combo is rebuilt with MUI_All and the current names, which may no longer include
            // the deleted software.
            Combo_SW_License.Items.Clear();
            if (mySoftLicMgr == null)
            {
                return;
            }

            List<string> findResult = mySoftLicMgr.GetAllSoftware();
            Combo_SW_License.Items.Add(MUI_All);

            for (int i = 0; i < findResult.Count; i++)
            {
                Combo_SW_License.Items.Add(findResult[i]);
            }

            Combo_SW_License.SelectedIndex = 0;

            QuerySoftwareLicense();
        }

        #endregion

        #region Edit license
        /// <summary>
        /// Same three-image button scheme as the add button.
        /// </summary>
        private void btn_Edit_MouseEnter(object sender, MouseEventArgs e)
        {
            Edit_N.Visibility = Visibility.Hidden;
            Edit_H.Visibility = Visibility.Visible;
            Edit_P.Visibility = Visibility.Hidden;
        }

        private void btn_Edit_MouseLeave(object sender, MouseEventArgs e)
        {
            Edit_N.Visibility = Visibility.Visible;
            Edit_H.Visibility = Visibility.Hidden;
            Edit_P.Visibility = Visibility.Hidden;
        }

        private void btn_Edit_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Edit_N.Visibility = Visibility.Hidden;
            Edit_H.Visibility = Visibility.Hidden;
            Edit_P.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Opens the add dialog filled with the selected row for editing, then requeries whatever
        /// the dialog result. Delete and edit are disabled first, since the requery rebuilds the
        /// list without a selection.
        /// </summary>
        private void btn_Edit_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Edit_N.Visibility = Visibility.Visible;
            Edit_H.Visibility = Visibility.Hidden;
            Edit_P.Visibility = Visibility.Hidden;

            if (ListView_SW_License.SelectedItem == null)
            {
                return;
            }

            btn_Delete.IsEnabled = false;
            btn_Edit.IsEnabled = false;
            btn_Delete.Opacity = 0.6;
            btn_Edit.Opacity = 0.6;

            // UUID and ComputerName were built by the same ", " joins in QuerySoftwareLicense, so
            // the two arrays line up index by index.
            string[] UUIDList = ((ListViewItem_Asset)ListView_SW_License.SelectedItem).UUID.Split(',');
            string[] ComputerNameList = ((ListViewItem_Asset)ListView_SW_License.SelectedItem).ComputerName.Split(',');

            List<string> newUUIDList = new List<string>();
            List<string> newComputerNameList = new List<string>();

            for (int i = 0; i < UUIDList.Length; ++i)
            {
                // Each part after the first starts with the space from the join; removing one
                // character restores the single value. Example: "PC1, PC2" gives "PC1" and " PC2",
                // which becomes "PC2". The computer name at the same index is trimmed based on the
                // UUID's test.
                if (UUIDList[i].StartsWith(" "))
                {
                    newUUIDList.Add(UUIDList[i].Remove(0, 1));
                    newComputerNameList.Add(ComputerNameList[i].Remove(0, 1));
                }
                else
                {
                    newUUIDList.Add(UUIDList[i]);
                    newComputerNameList.Add(ComputerNameList[i]);
                }
            }

            // DueDate.Date passes the due date with its time part at midnight.
            AddProduct addproduct = new AddProduct(
                ObjServer,
                ((ListViewItem_Asset)ListView_SW_License.SelectedItem).SoftwareName,
                ((ListViewItem_Asset)ListView_SW_License.SelectedItem).LicenseKey,
                ((ListViewItem_Asset)ListView_SW_License.SelectedItem).DueDate.Date,
                newComputerNameList, 
                newUUIDList);
            addproduct.ShowDialog();

            // Runs after the modal dialog closes, so any change it saved is shown.
            QuerySoftwareLicense();
        }

        #endregion

        #region Search license

        /// <summary>
        /// Requeries the tab named by currentShowingAsset; each known key matches one branch. On
        /// the license tab the keyword box is cleared first, which, when it held text, raises
        /// tbx_SW_License_TextChanged and queries once; the explicit call then queries again
        /// without a keyword.
        /// </summary>
        private void btn_Search_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Search_N.Visibility = Visibility.Visible;
            Search_H.Visibility = Visibility.Hidden;
            Search_P.Visibility = Visibility.Hidden;

            if (currentShowingAsset == "License")
            {
                tbx_SW_License.Text = "";// Set searchbox clear

                QuerySoftwareLicense();
            }

            if (currentShowingAsset == "Software")
            {
                QuerySoftwareInventory();
            }

            if (currentShowingAsset == "System")
            {
                QuerySystemInfo();
            }

            if (currentShowingAsset == "Hardware")
            {
                QueryHardwareInventory();
            }

            if (currentShowingAsset == "Hotfix")
            {
                QueryHotfixInventory();
            }
        }

        /// <summary>
        /// Pressed image of the search button; the search itself runs on release.
        /// </summary>
        private void btn_Search_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Search_N.Visibility = Visibility.Hidden;
            Search_H.Visibility = Visibility.Hidden;
            Search_P.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Same three-image button scheme as the other buttons.
        /// </summary>
        private void btn_Search_MouseEnter(object sender, MouseEventArgs e)
        {
            Search_N.Visibility = Visibility.Hidden;
            Search_H.Visibility = Visibility.Visible;
            Search_P.Visibility = Visibility.Hidden;
        }

        private void btn_Search_MouseLeave(object sender, MouseEventArgs e)
        {
            Search_N.Visibility = Visibility.Visible;
            Search_H.Visibility = Visibility.Hidden;
            Search_P.Visibility = Visibility.Hidden;
        }

        #endregion


        #region Export data
        /// <summary>
        /// Exports the rows of the list currently shown. After a folder is chosen the path goes
        /// into filePath and ExportData runs on a new thread; the button stays disabled until
        /// ExportData re-enables it through the dispatcher. Errors raised by the dialog are logged
        /// and swallowed.
        /// </summary>
        private void btn_ExportData_Click(object sender, RoutedEventArgs e)
        {
            Window1._Log.WriteLog(LogLevel.DEBUG, "[AssetControl] btn_ExportData_Click() start");

            try
            {
                System.Windows.Forms.FolderBrowserDialog folderDialog = new System.Windows.Forms.FolderBrowserDialog();
                folderDialog.SelectedPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

                if (System.Windows.Forms.DialogResult.OK == folderDialog.ShowDialog() && folderDialog.SelectedPath != "")
                {
                    // Same timestamped file name pattern as the report export.
                    filePath = folderDialog.SelectedPath + string.Format(@"\AssetReport_{0}.xls", DateTime.Now.ToString("yyyyMMdd_HHmmss_FFFFFFF", DateTimeFormatInfo.InvariantInfo));
                    // ExportData takes no argument; it reads currentShowingAsset and the visible
                    // list itself.
                    Thread myThread = new Thread(ExportData);
                    myThread.Priority = ThreadPriority.Normal;
                    myThread.Start();
                    btn_ExportData.IsEnabled = false;
                }
            }
            catch (Exception ex)
            {
                Window1._Log.WriteLog(LogLevel.ERROR, "[AssetControl] btn_ExportData_Click(): " + ex.Message + ex.Source);
            }

            Window1._Log.WriteLog(LogLevel.DEBUG, "[AssetControl] btn_ExportData_Click() end");
        }
        #endregion
        /// <summary>
        /// Column widths follow the list width only while AssetFocus is true; otherwise a resize
        /// leaves widths unchanged.
        /// </summary>
        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (AssetFocus)
                SetAllListviewSize();
        }
        /// <summary>
        /// When the control becomes visible with AssetFocus set, a rendered width of exactly 753
        /// selects the fixed widths and any other width the proportional ones; SetAllListviewSize
        /// makes the same test itself.
        /// </summary>
        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (AssetFocus)
            {
                if (this.IsVisible == true)
                {

                    if (this.RenderSize.Width == 753)
                    {
                        InitialAllListviewSize();
                    }
                    else
                    {
                        SetAllListviewSize();
                    }
                }
            }

        }

        #endregion

        #region Inner Functions
        /// <summary>
        /// Loads license records and merges them into one row per software name and license key.
        /// Each record is either appended as a new row or, when an earlier row has the same name
        /// and key, its ComputerName and Owner are joined onto that row with ", ". Example: records
        /// (Office, K, PC1, u1) and (Office, K, PC2, u2) give one row with ComputerName "PC1, PC2"
        /// and UUID "u1, u2". Number then becomes used/quota and the list is striped and scrolled
        /// to the top.
        /// </summary>
        private void QuerySoftwareLicense()
        {
            if (mySoftLicMgr == null)
            {
                return;
            }
           
            // The rebuilt list has no selection, so delete and edit start disabled.
            btn_Delete.IsEnabled = false;
            btn_Edit.IsEnabled = false;
            btn_Delete.Opacity = 0.6;
            btn_Edit.Opacity = 0.6;

            List<AssSoftwareLicense> findResult = null;  
            // Both lists are emptied before the query, so a failed or empty query leaves nothing
            // shown.
            itemSource.Clear();
            software_License_Collection.Clear();

           

            // Empty text lists everything; any other text, including spaces alone, goes to the
            // keyword query.
            if (tbx_SW_License.Text == "")
            {
                findResult = mySoftLicMgr.Query();
            }
            else
            {
                findResult = mySoftLicMgr.QueryWithKeyword(tbx_SW_License.Text);
            }


            // A null result leaves the lists cleared and the list visibility as the caller set it.
            if (findResult == null)
            {
                Window1._Log.WriteLog(LogLevel.DEBUG, "[AssetControl] QuerySoftwareLicense(),No software license");
                return;
            }

            if (findResult != null)
            {
                // Shows the license list only when rows exist; an empty result hides every list.
                if (findResult.Count != 0)
                {
                    SetListViewVisible(ListViewVisible_License);
                }
                else
                {
                    SetListViewVisible(ListViewVisible_Default);
                    Window1._Log.WriteLog(LogLevel.DEBUG, "[AssetControl] QuerySoftwareLicense(),No software license");
                    return;
                }

                for (int i = 0; i < findResult.Count; i++)
                {
                    // The search runs over the rows built so far, so merging takes time
                    // proportional to rows times records.
                    bool ifAppend = false;

                    for (int j = 0; j < software_License_Collection.Count; j++)
                    {
                        // Records are cast to AssSoftwareLicenseRaw to read the key, computer,
                        // owner and due date; the cast throws InvalidCastException for a record of
                        // another type.
                        if (findResult[i].SoftwareName == software_License_Collection[j].SoftwareName &&
                            ((AssSoftwareLicenseRaw)findResult[i]).LicKey == software_License_Collection[j].LicenseKey)
                        {
                            // Each further computer is appended after ", ", the separator the
                            // delete and edit actions split on.
                            software_License_Collection[j].ComputerName = software_License_Collection[j].ComputerName + ", " + ((AssSoftwareLicenseRaw)findResult[i]).ComputerName;
                            software_License_Collection[j].UUID = software_License_Collection[j].UUID + ", " + ((AssSoftwareLicenseRaw)findResult[i]).Owner;
                            
                            // itemSource still gets one entry per record, merged or not, so
                            // itemSource[i] keeps referring to record i; merged entries stay in
                            // itemSource but are not added to the bound collection.
                            itemSource.Add(new ListViewItem_Asset());
                            itemSource[i].ComputerName = ((AssSoftwareLicenseRaw)findResult[i]).ComputerName;
                            itemSource[i].LicenseKey = ((AssSoftwareLicenseRaw)findResult[i]).LicKey;
                            itemSource[i].SoftwareName = findResult[i].SoftwareName;
                            itemSource[i].UUID = ((AssSoftwareLicenseRaw)findResult[i]).Owner;
                            itemSource[i].DueDate = ((AssSoftwareLicenseRaw)findResult[i]).DueDate;
                            ifAppend = true;
                            break;
                        }
                    }

                    if (!ifAppend)
                    {
                        itemSource.Add(new ListViewItem_Asset());
                        itemSource[i].ComputerName = ((AssSoftwareLicenseRaw)findResult[i]).ComputerName;
                        itemSource[i].LicenseKey = ((AssSoftwareLicenseRaw)findResult[i]).LicKey;
                        itemSource[i].SoftwareName = findResult[i].SoftwareName;
                        itemSource[i].UUID = ((AssSoftwareLicenseRaw)findResult[i]).Owner;
                        itemSource[i].DueDate = ((AssSoftwareLicenseRaw)findResult[i]).DueDate;

                        software_License_Collection.Add(itemSource[i]);
                    }
                }

                // The used count is the number of comma-separated computer names, and an empty
                // ComputerName counts as 0. Example: "PC1, PC2" splits into 2 parts, giving "2/"
                // followed by the Quota of the findResult element at the same index i.
                for (int i = 0; i < software_License_Collection.Count; ++i)
                {
                    int licenseQuantity = 0;

                    if (software_License_Collection[i].ComputerName != "")
                    {
                        licenseQuantity = software_License_Collection[i].ComputerName.Split(',').Length;
                    }

                    software_License_Collection[i].Number = licenseQuantity.ToString() + "/" + ((AssSoftwareLicenseRaw)findResult[i]).Quota;
                }
            }

            // Striping runs after merging, so row colours follow the final positions.
            DrawListviewItemGrid(ref ListView_SW_License);

            try
            {
                // Reaches the ScrollViewer inside the ListView's template: the first visual child
                // as a Decorator, then its Child. Before the template is applied GetChild throws
                // or a cast yields null; the catch ignores both and the scroll position stays as
                // it was.
                Decorator border = VisualTreeHelper.GetChild(ListView_SW_License, 0) as Decorator;
                ScrollViewer scrollViewer = border.Child as ScrollViewer;//get scroll viewer
                scrollViewer.ScrollToTop();

            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Queries installed software for the publisher and name chosen in the two combos and fills
        /// software_Collection sorted by AssSoftwareSortCriterion.Date. Sentinels map as in
        /// Combo_publisher_SelectionChanged: MUI_All publisher becomes CommDef.Asset_Publisher_All,
        /// MUI_Unknown becomes string.Empty. A null or empty result returns before striping and
        /// scrolling, leaving the list empty.
        /// </summary>
        private void QuerySoftwareInventory()
        {
            Window1._Log.WriteLog(LogLevel.DEBUG, "[AssetControl] QuerySoftwareInventory()");
            // Either combo without a selection occurs while they are being rebuilt; the list is
            // emptied instead.
            if ((mySoftwareMgr == null) || (Combo_publisher.SelectedItem == null) || (Combo_name.SelectedItem == null))
            {
                software_Collection.Clear();
                return;
            }

            // Selections are read as text and compared with the localized MUI_All and MUI_Unknown
            // labels.
            string strPublisher = (string)Combo_publisher.SelectedItem.ToString().Clone();
            string strSoftwareName = (string)Combo_name.SelectedItem.ToString().Clone();

            List<AssMgr.AssSoftware> listResult = null;

            // Both All: the unfiltered Query. Name All: filter by publisher only. Publisher All:
            // the all-publishers constant with the name. Otherwise both are passed, with
            // MUI_Unknown turned into string.Empty.
            if (strPublisher == MUI_All && strSoftwareName == MUI_All)
            {
                listResult = mySoftwareMgr.Query();
            }
            else if(strSoftwareName == MUI_All)
            {
                if (strPublisher.Equals(MUI_Unknown))
                {
                    listResult = mySoftwareMgr.Query(string.Empty);
                }
                else
                {
                    listResult = mySoftwareMgr.Query(strPublisher);
                }

            }
            else if (strPublisher.Equals(MUI_All))
            {
                listResult = mySoftwareMgr.Query(CommDef.Asset_Publisher_All, strSoftwareName);
            }
            else if (strPublisher.Equals(MUI_Unknown))
            {
                listResult = mySoftwareMgr.Query(string.Empty, strSoftwareName);
            }
            else
            {
                listResult = mySoftwareMgr.Query(strPublisher, strSoftwareName);
            }

            itemSource.Clear();
            software_Collection.Clear();

            if (listResult == null)
            {
                Window1._Log.WriteLog(LogLevel.WARN, "[AssetControl] QuerySoftwareInventory(),No software found (softwareList is null)");
                return;
            }
            else if (listResult.Count == 0)
            {
                Window1._Log.WriteLog(LogLevel.WARN, "[AssetControl] QuerySoftwareInventory(),No software found");
                
                return;
            }
            else
            {

                // Sorted before rows are built, so the list order is the comparer's date order.
                listResult.Sort(new AssSoftwareComparer<AssSoftware>(AssSoftwareSortCriterion.Date));

                for (int i = 0; i < listResult.Count; i++)
                {
                    // One new row per record, so itemSource[i] is the row just added.
                    itemSource.Add(new ListViewItem_Asset());
                    itemSource[i].ComputerName = listResult[i].ComputerName;
                    itemSource[i].Publisher = listResult[i].publisher;
                    itemSource[i].SoftwareName = listResult[i].softwarename;
                    itemSource[i].Version = listResult[i].version;
                    itemSource[i].Date = listResult[i].date;
                    itemSource[i].GroupName = listResult[i].GroupName;
                    software_Collection.Add(itemSource[i]);
                }
            }
            
            DrawListviewItemGrid(ref ListView_SW);

            try
            {
                Decorator border = VisualTreeHelper.GetChild(ListView_SW, 0) as Decorator;
                ScrollViewer scrollViewer = border.Child as ScrollViewer;//get scroll viewer
                scrollViewer.ScrollToTop();

            }
            catch (Exception ex)
            {

            }

            Window1._Log.WriteLog(LogLevel.DEBUG, "[AssetControl] QuerySoftwareInventory() End");
        }

        /// <summary>
        /// Fetches every system record and filters in memory by model and OS. The model is compared
        /// by text with MUI_All; the OS uses index 0, the MUI_All item that
        /// Combo_Model_SelectionChanged puts first. Example: model All with OS index 2 keeps only
        /// records whose OSName equals that item's text. Kept rows get a first-boot date or MUI_NA
        /// and are added to systemOS_Collection.
        /// </summary>
        private void QuerySystemInfo()
        {

            Window1._Log.WriteLog(LogLevel.DEBUG, "[AssetControl] QuerySystemInfo()");

            // Either combo without a selection occurs while they are being rebuilt; the list is
            // emptied instead.
            if (mySysInfoAssMgr == null || (Combo_Model.SelectedItem == null) || (Combo_OS.SelectedItem == null))

            {
                systemOS_Collection.Clear();
                return;
            }

            List<AssSystemInfo> allresult = new List<AssSystemInfo>();
            List<AssSystemInfo> findresult = new List<AssSystemInfo>();

            Dictionary<AssInfoConst.AssSysInfoCondition, string> td = new Dictionary<AssInfoConst.AssSysInfoCondition, string>();

            string strModel = Combo_Model.SelectedItem.ToString();
            string strOS = Combo_OS.SelectedItem.ToString();

            // Model All and OS All: every record is kept as returned.
            if (strModel == MUI_All && Combo_OS.SelectedIndex == 0)
            {
                findresult = mySysInfoAssMgr.Query();
            }
            else if (strModel == MUI_All && Combo_OS.SelectedIndex != 0)
            {
                // Model All, one OS: keep records with that exact OSName.
                allresult = mySysInfoAssMgr.Query();

                for (int i = 0; i < allresult.Count; i++)
                {

                    if (allresult[i].OSName == strOS)
                    {
                        findresult.Add(allresult[i]);
                    }

                }
            }
            else if (strModel != MUI_All && Combo_OS.SelectedIndex == 0)
            {
                // One model, OS All: keep records with that exact Model.
                allresult = mySysInfoAssMgr.Query();

                for (int i = 0; i < allresult.Count; i++)
                {
                    if (allresult[i].Model == strModel)
                    {
                        findresult.Add(allresult[i]);
                    }

                }
            }
            else if (strModel != MUI_All && Combo_OS.SelectedIndex != 0)
            {
                // Both chosen: a record must match both texts.
                allresult = mySysInfoAssMgr.Query();

                for (int i = 0; i < allresult.Count; i++)
                {
                    if (allresult[i].OSName == strOS && allresult[i].Model == strModel)
                    {
                        findresult.Add(allresult[i]);
                    }
                }
            }


            itemSource.Clear();
            systemOS_Collection.Clear();

            if (findresult == null)
            {
                Window1._Log.WriteLog(LogLevel.DEBUG, "[AssetControl] QuerySystemInfo(),No System Info found");
                return;
            }
            else if (findresult.Count != 0)
            {
                // Shows the system list, which also empties every collection, before rows are
                // added.
                SetListViewVisible(ListViewVisible_System);
            }
            else
            {
                Window1._Log.WriteLog(LogLevel.DEBUG, "[AssetControl] QuerySystemInfo(),No System Info found");
                return;
            }

			if(Combo_Model.SelectedItem == null)
			{
				return;
			}

            for (int i = 0; i < findresult.Count; i++)
            {
                // Checks the model again on each kept record; with the branches above every record
                // reaching here already passes it.
                if (findresult[i].Model == Combo_Model.SelectedItem.ToString() || Combo_Model.SelectedItem.ToString() == MUI_All)
                {
                    // Rows are addressed at itemSource.Count - 1 because skipped records would
                    // break an index-i mapping.
                    itemSource.Add(new ListViewItem_Asset());
                    itemSource[itemSource.Count - 1].Manufacturer = findresult[i].Manufacturer;
                    itemSource[itemSource.Count - 1].OSName = findresult[i].OSName;
                    itemSource[itemSource.Count - 1].Version = findresult[i].OSVersion;
                    itemSource[itemSource.Count - 1].AssetTag = findresult[i].AssetTag;
                    itemSource[itemSource.Count - 1].UUID = findresult[i].UUID;
                    itemSource[itemSource.Count - 1].BIOS = findresult[i].BIOS;
                    itemSource[itemSource.Count - 1].ComputerName = findresult[i].ComputerName;
                    // Number carries the serial number in this view; other views reuse the same
                    // field for other values.
                    itemSource[itemSource.Count - 1].Number = findresult[i].SerialNumber;
                    itemSource[itemSource.Count - 1].Model = findresult[i].Model;
                    itemSource[itemSource.Count - 1].GroupName = findresult[i].GroupName;

                    // Year, month and day all 1 is the date of DateTime's default value, treated
                    // as no boot time and shown as MUI_NA.
                    if ((1 == findresult[i].FirstBootTime.Year) && (1 == findresult[i].FirstBootTime.Month) && (1 == findresult[i].FirstBootTime.Day))
                    {
                        itemSource[itemSource.Count - 1].Date = MUI_NA;
                    }
                    else
                    {
                        // Invariant culture gives month, two-digit day and four-digit year
                        // separated by slashes whatever the user's culture.
                        itemSource[itemSource.Count - 1].Date = findresult[i].FirstBootTime.ToString("MM/dd/yyyy", DateTimeFormatInfo.InvariantInfo);
                    }
                    
                    systemOS_Collection.Add(itemSource[itemSource.Count - 1]);

                }

            }

            DrawListviewItemGrid(ref ListView_SystemOS);

            try
            {
                Decorator border = VisualTreeHelper.GetChild(ListView_SystemOS, 0) as Decorator;
                ScrollViewer scrollViewer = border.Child as ScrollViewer;//get scroll viewer
                scrollViewer.ScrollToTop();

            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Queries hotfix records for the program and KB choices, where index 0 in either combo is
        /// MUI_All. Results are sorted by hotfix date and shown with the program in SoftwareName
        /// and the hotfix name in Number. The whole body sits in a catch-all, so any manager or
        /// cast error leaves the list as it was at that point.
        /// </summary>
        private void QueryHotfixInventory()
        {
            Window1._Log.WriteLog(LogLevel.DEBUG, "[AssetControl] QueryHotfixInventory()");

            try
            {

                // Either combo without a selection occurs while they are being rebuilt; the list
                // is emptied instead.
                if ((myHotfixAssMgr == null) || (Combo_program.SelectedItem == null) || (Combo_KB.SelectedItem == null))

                { 
                    Hotfix_Collection.Clear();
                    return;
                }

                List<AssHotfix> findResult;
                // Four cases: both All, program only, KB only with a null program, or both.
                if (Combo_program.SelectedIndex == 0 && Combo_KB.SelectedIndex == 0)
                {
                    findResult = myHotfixAssMgr.Query();
                }
                else if (Combo_program.SelectedIndex != 0 && Combo_KB.SelectedIndex == 0)
                {
                    string se = Combo_program.SelectedItem.ToString();
                    findResult = myHotfixAssMgr.Query(se);
                }
                else if (Combo_program.SelectedIndex == 0 && Combo_KB.SelectedIndex != 0)
                {
                    string se = Combo_KB.SelectedItem.ToString();
                    // A null program tells the manager to match the KB across all programs.
                    findResult = myHotfixAssMgr.Query(null, se);
                }
                else
                {
                    string se1 = Combo_program.SelectedItem.ToString();
                    string se2 = Combo_KB.SelectedItem.ToString();
                    findResult = myHotfixAssMgr.Query(se1, se2);
                }

                itemSource.Clear();
                Hotfix_Collection.Clear();

                // Sorts by AssHotfixSortCriterion.HotfixDate before rows are built.
                findResult.Sort(new AssHotfixComparer<AssHotfix>(AssHotfixSortCriterion.HotfixDate));

                if (findResult == null)
                {
                    Window1._Log.WriteLog(LogLevel.DEBUG, "[AssetControl] QueryHotfixInventory(),No Hotfix found (listResult is null)");
                    Hotfix_Collection.Clear();
                    return;
                }
                else if (findResult.Count == 0)
                {
                    Window1._Log.WriteLog(LogLevel.DEBUG, "[AssetControl] QueryHotfixInventory(),No Hotfix found");
                    Hotfix_Collection.Clear();
                    return;
                }

                for (int i = 0; i < findResult.Count; i++)
                {
                    itemSource.Add(new ListViewItem_Asset());
                    itemSource[i].SoftwareName = findResult[i].HotfixProgram;
                    // Number holds the hotfix name here, which ExportData writes under the name
                    // column.
                    itemSource[i].Number = findResult[i].HotfixName;
                    itemSource[i].Date = findResult[i].HotfixDate;
                    itemSource[i].ComputerName = findResult[i].ComputerName;
                    itemSource[i].GroupName = findResult[i].GroupName;
                    Hotfix_Collection.Add(itemSource[i]);
                }

                DrawListviewItemGrid(ref ListView_HotFix);

                try
                {
                    Decorator border = VisualTreeHelper.GetChild(ListView_HotFix, 0) as Decorator;
                    ScrollViewer scrollViewer = border.Child as ScrollViewer;//get scroll viewer
                    scrollViewer.ScrollToTop();
                }
                catch (Exception)
                {

                }
            }
            catch
            { 

            }
        }

        /// <summary>
        /// Loads the component chosen in Combo_Hardware, index 0–12 in the order InitializeUI added
        /// them. Cases 0, 2, 3, 4, 8 and 12 also read Combo_Condition1: MUI_All queries everything,
        /// other text adds one Equal SearchCondition on manufacturer (processor, graphic, modem,
        /// sound) or type (hard and optical disk). Memory, network, battery, Bluetooth and chipset
        /// query with no condition. Each case shows its list, fills its collection, stripes and
        /// scrolls to the top.
        /// </summary>
        private void QueryHardwareInventory()
        {
            // Cleared before the switch so each case can index itemSource from 0.
            itemSource.Clear();

            if (Combo_Hardware.SelectedItem == null)
            {
                return;
            }

			// Shared by the three network cases, which differ only in the adapter type they query.
			List<AssHWNetwork> listResult;
            switch (Combo_Hardware.SelectedIndex)
            {
                // An index outside 0–12 loads nothing.
                default:
                    return;
                case 0://Processor 
                    SetListViewVisible(ListViewVisible_Processor);
                    CPU_Collection.Clear();

                    // With no condition selected yet (the combo was just cleared) the list stays
                    // empty; Combo_Condition1_SelectionChanged reruns this once an item is chosen.
                    if (Combo_Condition1.SelectedIndex == -1)
                    {
                        return;
                    }

                    List<AssHWCPU> hwcpuResult;
                    List<SearchCondition> search_CPU;

                    if (Combo_Condition1.SelectedItem.ToString() == MUI_All)
                    {
                        hwcpuResult = myCPUAssMgr.Query();
                    }
                    else
                    {
                        search_CPU = new List<SearchCondition>();
                        // Index 0 is MUI_All, which the branch above already handled, so the
                        // filter is added whenever this branch runs.
                        if (Combo_Condition1.SelectedIndex != 0 && Combo_Condition1.SelectedItem.ToString() != MUI_All)
                        {
                            search_CPU.Add(new SearchCondition
                            {
                                strConditionField = AssHardwareCPUSortCriterion.Manufacturer.ToString(),
                                eCondition = SearchConditionType.Equal,
                                strConditionData = Combo_Condition1.SelectedItem.ToString()

                            });
                        }
                        hwcpuResult = myCPUAssMgr.Query(search_CPU);

                    }

                    for (int i = 0; i < hwcpuResult.Count; i++)
                    {
                        itemSource.Add(new ListViewItem_Asset());

                        itemSource[i].Name = hwcpuResult[i].Name;
                        // MaxClockSpeedMHz is parsed as text and divided by 1000 for two-decimal
                        // GHz, e.g. "2400" gives "2.40 GHz". double.Parse uses the current culture
                        // and throws on text it cannot parse; nothing in this method catches that.
                        itemSource[i].Speed = ((double.Parse(hwcpuResult[i].MaxClockSpeedMHz)) / 1000).ToString("0.00") + " " + MUI_GHZ;
                        itemSource[i].ComputerName = hwcpuResult[i].ComputerName;
                        itemSource[i].GroupName = hwcpuResult[i].GroupName;
                        CPU_Collection.Add(itemSource[i]);
                    }

                    DrawListviewItemGrid(ref ListView_CPU);
                    try
                    {
                        Decorator border = VisualTreeHelper.GetChild(ListView_CPU, 0) as Decorator;
                        ScrollViewer scrollViewer = border.Child as ScrollViewer;//get scroll viewer
                        scrollViewer.ScrollToTop();
                    }
                    catch (Exception)
                    {
                    }
                    break;
                case 1://Memory
                    SetListViewVisible(ListViewVisible_Memory);
					Memory_Collection.Clear();

					// Memory has no condition combo, so it queries directly.
					var ramResult = myRAMAssMgr.Query();
					for(int i = 0; i<ramResult.Count; ++i)
					{
						itemSource.Add(new ListViewItem_Asset());

						// TotalSizeGB is shown with a " GB" suffix.
						itemSource[i].Size = ramResult[i].TotalSizeGB + " GB";
						itemSource[i].Slot = ramResult[i].Slot;
						itemSource[i].ComputerName = ramResult[i].ComputerName;
						itemSource[i].GroupName = ramResult[i].GroupName;
						Memory_Collection.Add(itemSource[i]);
					}

					DrawListviewItemGrid(ref ListView_Memory);
					try
					{
						Decorator border = VisualTreeHelper.GetChild(ListView_Memory, 0) as Decorator;
						ScrollViewer scrollViewer = border.Child as ScrollViewer;//get scroll viewer
						scrollViewer.ScrollToTop();
					}
					catch (Exception)
					{
					}
					break;
                case 2://Graphic
                    SetListViewVisible(ListViewVisible_Graphic);
                    VGA_Collection.Clear();

                    if (Combo_Condition1.SelectedIndex == -1)
                    {
                        return;
                    }

                    List<AssHWVGA> hwvgaResult;
                    List<SearchCondition> search_Graphic;

                    // MUI_All queries everything; any other text filters on the VGA manufacturer
                    // field.
                    if (Combo_Condition1.SelectedItem.ToString() == MUI_All)
                    {
                        hwvgaResult = myVGAAssMgr.Query();
                    }
                    else
                    {
                        search_Graphic = new List<SearchCondition>();
                        search_Graphic.Add(new SearchCondition
                        {
                            strConditionField = AssHardwareVGASortCriterion.Manufacturer.ToString(),
                            eCondition = SearchConditionType.Equal,
                            strConditionData = Combo_Condition1.SelectedItem.ToString()

                        });
                        hwvgaResult = myVGAAssMgr.Query(search_Graphic);

                    }

                    for (int i = 0; i < hwvgaResult.Count; i++)
                    {
                        itemSource.Add(new ListViewItem_Asset());

                        itemSource[i].Name = hwvgaResult[i].Name;
                        // SizeMB is shown with an " MB" suffix.
                        itemSource[i].Size = hwvgaResult[i].SizeMB + " MB";
                        itemSource[i].ComputerName = hwvgaResult[i].ComputerName;
                        itemSource[i].Manufacturer = hwvgaResult[i].Manufacturer;
                        itemSource[i].GroupName = hwvgaResult[i].GroupName;
                        VGA_Collection.Add(itemSource[i]);
                    }

                    DrawListviewItemGrid(ref ListView_VGA);
                    try
                    {
                        Decorator border = VisualTreeHelper.GetChild(ListView_VGA, 0) as Decorator;
                        ScrollViewer scrollViewer = border.Child as ScrollViewer;//get scroll viewer
                        scrollViewer.ScrollToTop();
                    }
                    catch (Exception)
                    {
                    }

                    break;
                case 3://Hard disk drive
                    SetListViewVisible(ListViewVisible_HardDiskDrive);
                    HDD_Collection.Clear();

                    if (Combo_Condition1.SelectedIndex == -1)
                    {
                        return;
                    }

                    List<AssHWHDD> hwhddResult;
                    List<SearchCondition> search_HardDiskDrive;

                    // MUI_All queries everything; any other text filters on the disk type field.
                    if (Combo_Condition1.SelectedItem.ToString() == MUI_All)
                    {
                        hwhddResult = myHDDAssMgr.Query();
                    }
                    else
                    {
                        search_HardDiskDrive = new List<SearchCondition>();
                        // Always true here, because index -1 returned earlier.
                        if (Combo_Condition1.SelectedIndex != -1)
                        {
                            search_HardDiskDrive.Add(new SearchCondition
                            {
                                strConditionField = AssHardwareHDDSortCriterion.Type.ToString(),
                                eCondition = SearchConditionType.Equal,
                                strConditionData = Combo_Condition1.SelectedItem.ToString()

                            });
                        }
                        hwhddResult = myHDDAssMgr.Query(search_HardDiskDrive);
                    }

                    for (int i = 0; i < hwhddResult.Count; i++)
                    {
                        itemSource.Add(new ListViewItem_Asset());
                        itemSource[i].Name = hwhddResult[i].Name;
                        // SizeGB is shown with a " GB" suffix but ExportData writes only name and
                        // type for this view.
                        itemSource[i].Size = hwhddResult[i].SizeGB + " GB";
                        itemSource[i].ComputerName = hwhddResult[i].ComputerName;
                        itemSource[i].Type = hwhddResult[i].Type;
                        itemSource[i].GroupName = hwhddResult[i].GroupName;
                        HDD_Collection.Add(itemSource[i]);
                    }

                    DrawListviewItemGrid(ref ListView_HDD);

                    try
                    {
                        Decorator border = VisualTreeHelper.GetChild(ListView_HDD, 0) as Decorator;
                        ScrollViewer scrollViewer = border.Child as ScrollViewer;//get scroll viewer
                        scrollViewer.ScrollToTop();
                    }
                    catch (Exception)
                    {
                    }
                    break;
                case 4://Optical disk drive
                    SetListViewVisible(ListViewVisible_OpticalDiskDrive);
                    ODD_Collection.Clear();

                    if (Combo_Condition1.SelectedIndex == -1)
                    {
                        return;
                    }

                    List<AssHWODD> hwoddResult;
                    List<SearchCondition> search_OptDriver;

                    // MUI_All queries everything; any other text filters on the optical drive type
                    // field.
                    if (Combo_Condition1.SelectedItem.ToString() == MUI_All)
                    {
                        hwoddResult = myODDAssMgr.Query();
                    }
                    else
                    {
                        search_OptDriver = new List<SearchCondition>();
                        search_OptDriver.Add(new SearchCondition
                        {
                            strConditionField = AssHardwareODDSortCriterion.Type.ToString(),
                            eCondition = SearchConditionType.Equal,
                            strConditionData = Combo_Condition1.SelectedItem.ToString()

                        });
                        hwoddResult = myODDAssMgr.Query(search_OptDriver);

                    }

                    for (int i = 0; i < hwoddResult.Count; i++)
                    {
                        itemSource.Add(new ListViewItem_Asset());

                        itemSource[i].Name = hwoddResult[i].Name;
                        itemSource[i].ComputerName = hwoddResult[i].ComputerName;
                        itemSource[i].Type = hwoddResult[i].Type;
                        itemSource[i].GroupName = hwoddResult[i].GroupName;
                        ODD_Collection.Add(itemSource[i]);
                    }

                    DrawListviewItemGrid(ref ListView_ODD);
                    try
                    {
                        Decorator border = VisualTreeHelper.GetChild(ListView_ODD, 0) as Decorator;
                        ScrollViewer scrollViewer = border.Child as ScrollViewer;//get scroll viewer
                        scrollViewer.ScrollToTop();
                    }
                    catch (Exception)
                    {
                    }
                    break;
                case 5://LAN
                    SetListViewVisible(ListViewVisible_LAN);
                    Network_Collection.Clear();

                    // LAN, WLAN and mobile broadband reuse ListView_Network and
                    // Network_Collection, differing only in the NetworkAdapterType passed.
                    listResult = myNetworkAssMgr.Query(AssMgr.NetworkAdapterType.LAN);

                    for (int i = 0; i < listResult.Count; i++)
                    {
                        itemSource.Add(new ListViewItem_Asset());
                        itemSource[i].Name = listResult[i].Name;
                        itemSource[i].ComputerName = listResult[i].ComputerName;
                        itemSource[i].Manufacturer = listResult[i].Manufacturer;
                        itemSource[i].GroupName = listResult[i].GroupName;

                        // The adapter's MAC goes into MACAddress, which ExportData writes as its
                        // own column.
                        itemSource[i].MACAddress = listResult[i].MAC;
                        Network_Collection.Add(itemSource[i]);
                    }

                    DrawListviewItemGrid(ref ListView_Network);
                    try
                    {
                        Decorator border = VisualTreeHelper.GetChild(ListView_Network, 0) as Decorator;
                        ScrollViewer scrollViewer = border.Child as ScrollViewer;//get scroll viewer
                        scrollViewer.ScrollToTop();
                    }
                    catch (Exception)
                    {
                    }
                    break;
                case 6:
                    SetListViewVisible(ListViewVisible_WLAN);
                    Network_Collection.Clear();

                    // Same as the LAN case with the WLAN adapter type.
                    listResult = myNetworkAssMgr.Query(AssMgr.NetworkAdapterType.WLAN);

                    for (int i = 0; i < listResult.Count; i++)
                    {
                        itemSource.Add(new ListViewItem_Asset());
                        itemSource[i].Name = listResult[i].Name;
                        itemSource[i].ComputerName = listResult[i].ComputerName;
                        itemSource[i].Manufacturer = listResult[i].Manufacturer;
                        itemSource[i].GroupName = listResult[i].GroupName;

                        itemSource[i].MACAddress = listResult[i].MAC;
                        Network_Collection.Add(itemSource[i]);
                    }

                    DrawListviewItemGrid(ref ListView_Network);
                    try
                    {
                        Decorator border = VisualTreeHelper.GetChild(ListView_Network, 0) as Decorator;
                        ScrollViewer scrollViewer = border.Child as ScrollViewer;//get scroll viewer
                        scrollViewer.ScrollToTop();
                    }
                    catch (Exception)
                    {
                    }
                    break;
                case 7:// Mobile broadband
                    SetListViewVisible(ListViewVisible_MobileBroadband);
                    Network_Collection.Clear();

                    // Same as the LAN case with the mobile broadband adapter type.
                    listResult = myNetworkAssMgr.Query(AssMgr.NetworkAdapterType.MobileBroadband);

                    for (int i = 0; i < listResult.Count; i++)
                    {
                        itemSource.Add(new ListViewItem_Asset());
                        itemSource[i].Name = listResult[i].Name;
                        itemSource[i].ComputerName = listResult[i].ComputerName;
                        itemSource[i].Manufacturer = listResult[i].Manufacturer;
                        itemSource[i].GroupName = listResult[i].GroupName;

                        itemSource[i].MACAddress = listResult[i].MAC;
                        Network_Collection.Add(itemSource[i]);
                    }

                    DrawListviewItemGrid(ref ListView_Network);
                    try
                    {
                        Decorator border = VisualTreeHelper.GetChild(ListView_Network, 0) as Decorator;
                        ScrollViewer scrollViewer = border.Child as ScrollViewer;//get scroll viewer
                        scrollViewer.ScrollToTop();
                    }
                    catch (Exception)
                    {
                    }
                    break;
                case 8://Modem 
                    SetListViewVisible(ListViewVisible_Modem);
                    Modem_Collection.Clear();

                    if (Combo_Condition1.SelectedIndex == -1)
                    {
                        return;
                    }

                    List<AssHWModem> hwmodemList;
                    List<SearchCondition> search_Modem;

                    // MUI_All queries everything; any other text filters on the modem manufacturer
                    // field.
                    if (Combo_Condition1.SelectedItem.ToString() == MUI_All)
                    {
                        hwmodemList = myModemAssMgr.Query();
                    }
                    else
                    {
                        search_Modem = new List<SearchCondition>();
                        if (Combo_Condition1.SelectedIndex != -1)
                        {
                            search_Modem.Add(new SearchCondition
                            {
                                strConditionField = AssHardwareModemSortCriterion.Manufacturer.ToString(),
                                eCondition = SearchConditionType.Equal,
                                strConditionData = Combo_Condition1.SelectedItem.ToString()
                            });
                        }
                        hwmodemList = myModemAssMgr.Query(search_Modem);
                    }

                    for (int i = 0; i < hwmodemList.Count; i++)
                    {
                        itemSource.Add(new ListViewItem_Asset());
                        itemSource[i].Name = hwmodemList[i].Name;
                        itemSource[i].ComputerName = hwmodemList[i].ComputerName;
                        itemSource[i].Manufacturer = hwmodemList[i].Manufacturer;
                        itemSource[i].GroupName = hwmodemList[i].GroupName;

                        Modem_Collection.Add(itemSource[i]);
                    }

                    DrawListviewItemGrid(ref ListView_Modem);
                    try
                    {
                        Decorator border = VisualTreeHelper.GetChild(ListView_Modem, 0) as Decorator;
                        ScrollViewer scrollViewer = border.Child as ScrollViewer;//get scroll viewer
                        scrollViewer.ScrollToTop();
                    }
                    catch (Exception)
                    {
                    }
                    break;
                case 9:
                    SetListViewVisible(ListViewVisible_Battery);
                    Battery_Collection.Clear();
                    // Battery has no condition combo, so all records are listed.
                    var batteryResult = myBattertAssMgr.Query();
                    for (int i = 0; i < batteryResult.Count; ++i)
                    {
                        itemSource.Add(new ListViewItem_Asset());
                        itemSource[i].Name = batteryResult[i].Name;
                        itemSource[i].ComputerName = batteryResult[i].ComputerName;
                        itemSource[i].GroupName = batteryResult[i].GroupName;
                        Battery_Collection.Add(itemSource[i]);
                    }

                    DrawListviewItemGrid(ref ListView_Battery);
                    try
                    {
                        Decorator border = VisualTreeHelper.GetChild(ListView_Battery, 0) as Decorator;
                        ScrollViewer scrollViewer = border.Child as ScrollViewer;//get scroll viewer
                        scrollViewer.ScrollToTop();
                    }
                    catch (Exception)
                    {
                    }
                    break;

                case 10:
                    SetListViewVisible(ListViewVisible_Bluetooth);
                    Bluetooth_Collection.Clear();
                    // Bluetooth has no condition combo, so all records are listed.
                    var bluetoothResult = myBluetoothAssMgr.Query();
                    for (int i = 0; i < bluetoothResult.Count; ++i)
                    {
                        itemSource.Add(new ListViewItem_Asset());
                        itemSource[i].Name = bluetoothResult[i].Name;
                        itemSource[i].ComputerName = bluetoothResult[i].ComputerName;
                        itemSource[i].GroupName = bluetoothResult[i].GroupName;
                        Bluetooth_Collection.Add(itemSource[i]);
                    }

                    DrawListviewItemGrid(ref ListView_Bluetooth);
                    try
                    {
                        Decorator border = VisualTreeHelper.GetChild(ListView_Bluetooth, 0) as Decorator;
                        ScrollViewer scrollViewer = border.Child as ScrollViewer;//get scroll viewer
                        scrollViewer.ScrollToTop();
                    }
                    catch (Exception)
                    {
                    }
                    break;

                case 11:
                    SetListViewVisible(ListViewVisible_Chipset);
                    Chipset_Collection.Clear();
                    // Chipset has no condition combo, so all records are listed.
                    var chipsetResult = myChipsetAssMgr.Query();
                    for (int i = 0; i < chipsetResult.Count; ++i)
                    {
                        itemSource.Add(new ListViewItem_Asset());
                        itemSource[i].Name = chipsetResult[i].Name;
                        itemSource[i].ComputerName = chipsetResult[i].ComputerName;
                        itemSource[i].GroupName = chipsetResult[i].GroupName;
                        Chipset_Collection.Add(itemSource[i]);
                    }

                    DrawListviewItemGrid(ref ListView_Chipset);
                    try
                    {
                        Decorator border = VisualTreeHelper.GetChild(ListView_Chipset, 0) as Decorator;
                        ScrollViewer scrollViewer = border.Child as ScrollViewer;//get scroll viewer
                        scrollViewer.ScrollToTop();
                    }
                    catch (Exception)
                    {
                    }
                    break;
                case 12://Sound
                    SetListViewVisible(ListViewVisible_Sound);
                    SoundDevice_Collection.Clear();

                    if (Combo_Condition1.SelectedIndex == -1)
                    {
                        return;
                    }

                    List<AssHWSoundDevice> hwsounddeviceResult;
                    List<SearchCondition> search_SoundDevice;

                    // MUI_All queries everything; any other text filters on the sound device
                    // manufacturer field.
                    if (Combo_Condition1.SelectedItem.ToString() == MUI_All)
                    {
                        hwsounddeviceResult = mySoundAssMgr.Query();
                    }
                    else
                    {
                        search_SoundDevice = new List<SearchCondition>();
                        if (Combo_Condition1.SelectedIndex != -1)
                        {
                            search_SoundDevice.Add(new SearchCondition
                            {
                                strConditionField = AssHardwareSoundDeviceSortCriterion.Manufacturer.ToString(),
                                eCondition = SearchConditionType.Equal,
                                strConditionData = Combo_Condition1.SelectedItem.ToString()

                            });
                        }
                        hwsounddeviceResult = mySoundAssMgr.Query(search_SoundDevice);
                    }

                    for (int i = 0; i < hwsounddeviceResult.Count; i++)
                    {
                        itemSource.Add(new ListViewItem_Asset());
                        itemSource[i].Name = hwsounddeviceResult[i].Name;
                        itemSource[i].ComputerName = hwsounddeviceResult[i].ComputerName;
                        itemSource[i].Manufacturer = hwsounddeviceResult[i].Manufacturer;
                        itemSource[i].GroupName = hwsounddeviceResult[i].GroupName;

                        SoundDevice_Collection.Add(itemSource[i]);
                    }

                    DrawListviewItemGrid(ref ListView_Sound);
                    try
                    {

                        Decorator border = VisualTreeHelper.GetChild(ListView_Sound, 0) as Decorator;
                        ScrollViewer scrollViewer = border.Child as ScrollViewer;//get scroll viewer
                        scrollViewer.ScrollToTop();
                    }
                    catch (Exception)
                    {
                    }
                    break;
            }
        }


        /// <summary>
        /// Alternates row backgrounds by setting CellColor on each item: even indexes get the
        /// lighter grey 234, odd ones 220, so row 0 is light, row 1 darker, row 2 light again.
        /// Items are cast to ListViewItem_Asset, so every item in the list must be that type.
        /// Items.Refresh regenerates the rows so the new brushes show.
        /// </summary>
        private void DrawListviewItemGrid(ref ListView listview)
        {
            for (int i = 0; i < listview.Items.Count; i++)
            {
                if (i % 2 == 0)
                {
                    ((ListViewItem_Asset)listview.Items[i]).CellColor = new SolidColorBrush(Color.FromRgb(234, 234, 234));
                }
                else
                {

                    ((ListViewItem_Asset)listview.Items[i]).CellColor = new SolidColorBrush(Color.FromRgb(220, 220, 220));
                }
            }

            listview.Items.Refresh();
        }

        /// <summary>
        /// Hides every ListView, empties every bound collection, then makes the one list for iType
        /// visible. Because of the clearing, callers must fill their collection after this call.
        /// LAN, WLAN and mobile broadband all show ListView_Network; ListViewVisible_Default and
        /// unknown values leave all lists hidden.
        /// </summary>
        private void SetListViewVisible(int iType)//ListViewVisible_Type
        {
            ListView_SW_License.Visibility = System.Windows.Visibility.Hidden;
            ListView_SW.Visibility = System.Windows.Visibility.Hidden;
            ListView_SystemOS.Visibility = System.Windows.Visibility.Hidden;
            ListView_HotFix.Visibility = System.Windows.Visibility.Hidden;
            ListView_CPU.Visibility = System.Windows.Visibility.Hidden;
            ListView_Memory.Visibility = System.Windows.Visibility.Hidden;
            ListView_VGA.Visibility = System.Windows.Visibility.Hidden;
            ListView_HDD.Visibility = System.Windows.Visibility.Hidden;
            ListView_ODD.Visibility = System.Windows.Visibility.Hidden;
            ListView_Network.Visibility = System.Windows.Visibility.Hidden;
            ListView_Modem.Visibility = System.Windows.Visibility.Hidden;
            ListView_Battery.Visibility = System.Windows.Visibility.Hidden;
            ListView_Bluetooth.Visibility = System.Windows.Visibility.Hidden;
            ListView_Chipset.Visibility = System.Windows.Visibility.Hidden;
            ListView_Sound.Visibility = System.Windows.Visibility.Hidden;
            // ListView_IntelAMT is hidden here and no case below shows it.
            ListView_IntelAMT.Visibility = System.Windows.Visibility.Hidden;

			// Errors while clearing are ignored so that visibility is still set.
			try
			{
				// The two software lists are tested through the ListView item count and the rest
				// through their collections; with ItemsSource bound and no view filter the two
				// counts agree.
				if (ListView_SW_License.Items.Count != 0)
				{
					software_License_Collection.Clear();
				}

				if (ListView_SW.Items.Count != 0)
				{
					software_Collection.Clear();
				}

				if (systemOS_Collection.Count != 0)
				{
					systemOS_Collection.Clear();
				}

				if (Hotfix_Collection.Count != 0)
				{
					Hotfix_Collection.Clear();
				}

				if (CPU_Collection.Count != 0)
				{
					CPU_Collection.Clear();
				}

				if (Memory_Collection.Count != 0)
				{
					Memory_Collection.Clear();
				}

				if (VGA_Collection.Count != 0)
				{
					VGA_Collection.Clear();
				}

				if (HDD_Collection.Count != 0)
				{
					HDD_Collection.Clear();
				}

				if (ODD_Collection.Count != 0)
				{
					ODD_Collection.Clear();
				}

				if (Network_Collection.Count != 0)
				{
					Network_Collection.Clear();
				}

				if (Modem_Collection.Count != 0)
				{
					Modem_Collection.Clear();
				}

				if (Battery_Collection.Count != 0)
				{
					Battery_Collection.Clear();
				}

				if (Bluetooth_Collection.Count != 0)
				{
					Bluetooth_Collection.Clear();
				}

				if (Chipset_Collection.Count != 0)
				{
					Chipset_Collection.Clear();
				}

				if (SoundDevice_Collection.Count != 0)
				{
					SoundDevice_Collection.Clear();
				}
			}
			catch
			{

			}

            switch (iType)//ListViewVisible_Type
            {
                // The license view opens with delete and edit disabled because the new list has no
                // selection.
                case ListViewVisible_License:
                    ListView_SW_License.Visibility = Visibility.Visible;
                    btn_Delete.IsEnabled = false;
                    btn_Edit.IsEnabled = false;
                    btn_Delete.Opacity = 0.6;
                    btn_Edit.Opacity = 0.6;
                    break;
                case ListViewVisible_Software:
                    ListView_SW.Visibility = Visibility.Visible;
                    break;
                case ListViewVisible_System:
                    ListView_SystemOS.Visibility = Visibility.Visible;
                    break;
                case ListViewVisible_Hotfix:
                    ListView_HotFix.Visibility = Visibility.Visible;
                    break;
                case ListViewVisible_Processor:
                    ListView_CPU.Visibility = Visibility.Visible;
                    break;
                case ListViewVisible_Memory:
                    ListView_Memory.Visibility = Visibility.Visible;
                    break;
                case ListViewVisible_Graphic:
                    ListView_VGA.Visibility = Visibility.Visible;
                    break;
                case ListViewVisible_HardDiskDrive:
                    ListView_HDD.Visibility = Visibility.Visible;
                    break;
                case ListViewVisible_OpticalDiskDrive:
                    ListView_ODD.Visibility = Visibility.Visible;
                    break;
                // The three network values share ListView_Network.
                case ListViewVisible_LAN:
                    ListView_Network.Visibility = Visibility.Visible;
                    break;
                case ListViewVisible_WLAN:
                    ListView_Network.Visibility = Visibility.Visible;
                    break;
                case ListViewVisible_MobileBroadband:
                    ListView_Network.Visibility = Visibility.Visible;
                    break;
                case ListViewVisible_Modem:
                    ListView_Modem.Visibility = Visibility.Visible;
                    break;
                case ListViewVisible_Battery:
                    ListView_Battery.Visibility = Visibility.Visible;
                    break;
                case ListViewVisible_Bluetooth:
                    ListView_Bluetooth.Visibility = Visibility.Visible;
                    break;
                case ListViewVisible_Chipset:
                    ListView_Chipset.Visibility = Visibility.Visible;
                    break;

                case ListViewVisible_Sound:
                    ListView_Sound.Visibility = Visibility.Visible;
                    break;
            }
        }

        /// <summary>
        /// Hides every filter label, combo and license button, then shows the set for the tab key:
        /// SW, HW, System, License or Hotfix. Any other key leaves the filter bar empty.
        /// tb_Hardware, tb_Condition1 and Combo_Condition1 are not hidden here;
        /// SetHardwareComponentVisibility manages them.
        /// </summary>
        private void SetTopGridVisibility(string asset)
        {
            Combo_Hardware.Visibility = Visibility.Hidden;

            tb_Publisher.Visibility = Visibility.Hidden;
            Combo_publisher.Visibility = Visibility.Hidden;

            tb_License.Visibility = Visibility.Hidden;
            Combo_SW_License.Visibility = Visibility.Hidden;

            tb_Name.Visibility = Visibility.Hidden;
            Combo_name.Visibility = Visibility.Hidden;

            btn_Add.Visibility = Visibility.Hidden;
            btn_Delete.Visibility = Visibility.Hidden;
            btn_Edit.Visibility = Visibility.Hidden;

            tb_Model.Visibility = Visibility.Hidden;
            tb_OS.Visibility = Visibility.Hidden;
            Combo_Model.Visibility = Visibility.Hidden;
            Combo_OS.Visibility = Visibility.Hidden;

            tb_Program.Visibility = Visibility.Hidden;
            tb_KB.Visibility = Visibility.Hidden;
            Combo_KB.Visibility = Visibility.Hidden;
            Combo_program.Visibility = Visibility.Hidden;

            tbx_SW_License.Visibility = Visibility.Hidden;
            switch (asset)
            {
                // Publisher and software name filters for the software tab.
                case "SW":
                    tb_Publisher.Visibility = Visibility.Visible;
                    Combo_publisher.Visibility = Visibility.Visible;
                    tb_Name.Visibility = Visibility.Visible;
                    Combo_name.Visibility = Visibility.Visible;
                    break;
                // Only the component selector; its condition combo is handled separately.
                case "HW":
                    Combo_Hardware.Visibility = Visibility.Visible;
                    tb_Hardware.Visibility = Visibility.Visible;
                    break;
                case "System":
                    tb_Model.Visibility = Visibility.Visible;
                    tb_OS.Visibility = Visibility.Visible;
                    Combo_Model.Visibility = Visibility.Visible;
                    Combo_OS.Visibility = Visibility.Visible;
                    break;
                // The license tab uses a keyword box and the add, delete and edit buttons instead
                // of combos.
                case "License":
                    tb_License.Visibility = Visibility.Visible;
                    btn_Add.Visibility = Visibility.Visible;
                    btn_Delete.Visibility = Visibility.Visible;
                    btn_Edit.Visibility = Visibility.Visible;
                    tbx_SW_License.Visibility = Visibility.Visible;
                    break;

                // Program and KB filters for the hotfix tab.
                case "Hotfix":
                    tb_Program.Visibility = Visibility.Visible;
                    tb_KB.Visibility = Visibility.Visible;
                    Combo_KB.Visibility = Visibility.Visible;
                    Combo_program.Visibility = Visibility.Visible;
                    break;
            }
        }

        /// <summary>
        /// Prepares the hardware filter bar for a component number 0–12, or for the special values
        /// ListViewVisible_System (show the selector only) and any other value (hide the selector).
        /// Components with a condition combo fill it with MUI_All plus manufacturers or types and
        /// select index 0, which raises Combo_Condition1_SelectionChanged and so
        /// QueryHardwareInventory; the others call QueryHardwareInventory directly. The condition
        /// combo is cleared on every call.
        /// </summary>
        private void SetHardwareComponentVisibility(int ihardware)
        {
            tb_Hardware.Visibility = Visibility.Visible;
            tb_Condition1.Visibility = Visibility.Hidden;
            Combo_Hardware.Visibility = Visibility.Visible;
            Combo_Condition1.Visibility = Visibility.Hidden;
            // Clearing can raise Combo_Condition1_SelectionChanged with no items, which returns;
            // the component list loads only after the combo is refilled.
            Combo_Condition1.Items.Clear();
            List<string> manufaturerList_CPU;
            List<string> manufaturerList_Graphic;
            List<string> typeList_HardDiskDrive;
            List<string> typeList_OpticalDiskDrive;
            List<string> manufaturerList_Modem;
            List<string> manufaturerList_Sound;


            switch (ihardware)
            {
                default:
                    // The default case handles the non-component values: ListViewVisible_System
                    // keeps the selector visible, anything else hides it.
                    if (ihardware == ListViewVisible_System)
                    {
                        tb_Hardware.Visibility = Visibility.Visible;
                        Combo_Hardware.Visibility = Visibility.Visible;
                        return;
                    }

                    tb_Hardware.Visibility = Visibility.Hidden;
                    Combo_Hardware.Visibility = Visibility.Hidden;
                    break;
                case 0:
                    // Each component case resets its list background to white.
                    ListView_CPU.Background = new SolidColorBrush(Color.FromRgb(255, 255, 255));
                    manufaturerList_CPU = myCPUAssMgr.GetAllManufacturer();

                    // MUI_All must be index 0; QueryHardwareInventory treats that text as no
                    // filter.
                    Combo_Condition1.Items.Add(MUI_All);
                    foreach (var itrList in manufaturerList_CPU)
                    {
                        Combo_Condition1.Items.Add(itrList);
                    }
                    tb_Condition1.Visibility = Visibility.Visible;
                    tb_Condition1.Text = MUI_Manufacturer + ":";
                    Combo_Condition1.Visibility = Visibility.Visible;
                    // This assignment triggers the query; these cases have no direct call.
                    Combo_Condition1.SelectedIndex = 0;
                    break;
                case 1:
                    ListView_Memory.Background = new SolidColorBrush(Color.FromRgb(255, 255, 255));
                    // Memory has no condition, so it queries directly.
                    QueryHardwareInventory();
                    break;
                case 2:
                    ListView_VGA.Background = new SolidColorBrush(Color.FromRgb(255, 255, 255));
                    Combo_Condition1.Items.Add(MUI_All);
                    manufaturerList_Graphic = myVGAAssMgr.GetAllManufacturer();

                    foreach (var itrList in manufaturerList_Graphic)
                    {
                        Combo_Condition1.Items.Add(itrList);
                    }
                    tb_Condition1.Visibility = Visibility.Visible;
                    tb_Condition1.Text = MUI_Manufacturer + ":";
                    Combo_Condition1.Visibility = Visibility.Visible;
                    Combo_Condition1.SelectedIndex = 0;
                    break;
                case 3:
                    ListView_HDD.Background = new SolidColorBrush(Color.FromRgb(255, 255, 255));
                    // Hard disk filtering uses types rather than manufacturers, and the label says
                    // so.
                    typeList_HardDiskDrive = myHDDAssMgr.GetAllType();
                    Combo_Condition1.Items.Add(MUI_All);
                    foreach (var itrList in typeList_HardDiskDrive)
                    {
                        Combo_Condition1.Items.Add(itrList);
                    }
                    tb_Condition1.Visibility = Visibility.Visible;
                    tb_Condition1.Text = MUI_Type + ":";
                    Combo_Condition1.Visibility = Visibility.Visible;
                    Combo_Condition1.SelectedIndex = 0;
                    break;
                case 4:
                    ListView_ODD.Background = new SolidColorBrush(Color.FromRgb(255, 255, 255));
                    Combo_Condition1.Items.Add(MUI_All);
                    typeList_OpticalDiskDrive = myODDAssMgr.GetAllType();
                    foreach (var itrList in typeList_OpticalDiskDrive)
                    {
                        Combo_Condition1.Items.Add(itrList);
                    }
                    tb_Condition1.Visibility = Visibility.Visible;
                    tb_Condition1.Text = MUI_Type + ":";
                    Combo_Condition1.Visibility = Visibility.Visible;
                    Combo_Condition1.SelectedIndex = 0;
                    break;
                case 5:
                    ListView_Network.Background = new SolidColorBrush(Color.FromRgb(255, 255, 255));
                    // The network cases have no condition, so they query directly.
                    QueryHardwareInventory();
                    break;
                case 6:
                    ListView_Network.Background = new SolidColorBrush(Color.FromRgb(255, 255, 255));
                    QueryHardwareInventory();
                    break;
                case 7:
                    ListView_Network.Background = new SolidColorBrush(Color.FromRgb(255, 255, 255));
                    QueryHardwareInventory();
                    break;
                case 8:
                    ListView_Modem.Background = new SolidColorBrush(Color.FromRgb(255, 255, 255));
                    Combo_Condition1.Items.Add(MUI_All);
                    manufaturerList_Modem = myModemAssMgr.GetAllManufacturer();
                    foreach (var itrList in manufaturerList_Modem)
                    {
                        Combo_Condition1.Items.Add(itrList);
                    }
                    tb_Condition1.Visibility = Visibility.Visible;
                    tb_Condition1.Text = MUI_Manufacturer + ":";
                    Combo_Condition1.Visibility = Visibility.Visible;
                    Combo_Condition1.SelectedIndex = 0;
                    break;
                case 9:
                    ListView_Battery.Background = new SolidColorBrush(Color.FromRgb(255, 255, 255));
                    QueryHardwareInventory();
                    break;
                case 10:
                    ListView_Bluetooth.Background = new SolidColorBrush(Color.FromRgb(255, 255, 255));
                    QueryHardwareInventory();
                    break;
                case 11:
                    ListView_Chipset.Background = new SolidColorBrush(Color.FromRgb(255, 255, 255));
                    QueryHardwareInventory();
                    break;
                case 12:
                    ListView_Sound.Background = new SolidColorBrush(Color.FromRgb(255, 255, 255));
                    Combo_Condition1.Items.Add(MUI_All);
                    manufaturerList_Sound = mySoundAssMgr.GetAllManufacturer();

                    foreach (var itrList in manufaturerList_Sound)
                    {
                        Combo_Condition1.Items.Add(itrList);
                    }
                    tb_Condition1.Visibility = Visibility.Visible;
                    tb_Condition1.Text = MUI_Manufacturer + ":";
                    Combo_Condition1.Visibility = Visibility.Visible;
                    Combo_Condition1.SelectedIndex = 0;
                    break;
            }
        }

        /// <summary>
        /// Startup state: the system list shown, the model combo filled with MUI_All plus every
        /// model, and the hardware combo filled with 13 component labels. The order of those labels
        /// defines the indexes 0–12 used by QueryHardwareInventory, SetHardwareComponentVisibility
        /// and ExportData.
        /// </summary>
        private void InitializeUI()
        {
            SetListViewVisible(ListViewVisible_System);

            // The model combo is left without a selection, so the system list stays empty until a
            // model is chosen.
            List<string> findResult = mySysInfoAssMgr.GetAllChoose(AssInfoConst.AssSysInfoCondition.Model);
            Combo_Model.Items.Clear();
            Combo_Model.Items.Add(MUI_All);
            foreach (var winItem in findResult)
                Combo_Model.Items.Add(winItem);
            // Label order here must stay in step with the ListViewVisible_ constants 0–12.
            Combo_Hardware.Items.Clear();
            Combo_Hardware.Items.Add(MUI_Processor);
            Combo_Hardware.Items.Add(MUI_Memory);
            Combo_Hardware.Items.Add(MUI_Graphic);
            Combo_Hardware.Items.Add(MUI_HardDiskDrive);
            Combo_Hardware.Items.Add(MUI_OpticalDiskDrive);
            Combo_Hardware.Items.Add(MUI_LAN);
            Combo_Hardware.Items.Add(MUI_WLAN);
            Combo_Hardware.Items.Add(MUI_MobileBroadband);
            Combo_Hardware.Items.Add(MUI_Modem);
            Combo_Hardware.Items.Add(MUI_Battery);
            Combo_Hardware.Items.Add(MUI_Bluetooth);
            Combo_Hardware.Items.Add(MUI_Chipset);
            Combo_Hardware.Items.Add(MUI_Sound);

        }
        /// <summary>
        /// Runs on the thread started by btn_ExportData_Click. Builds a string grid from the active
        /// tab's list, with row 0 holding localized headers and each later row one list item, then
        /// hands it to ExportListView with a sheet title for that tab. Example: 3 CPU rows give a 4
        /// by 4 grid. The result code selects a message window shown through the dispatcher, and
        /// the export button is re-enabled afterwards whether or not the export ran.
        /// </summary>
        private void ExportData()
        {
			CommLib.AssstExportErrorCode errorCode = CommLib.AssstExportErrorCode.noError;

            Window1._Log.WriteLog(LogLevel.ERROR, "[AssetControl] ExportData() start");

            try
            {
                ThreadStart errorCodeThread = null;

                string[,] columnRecordString = null;

                // columnRecordString stays null when no branch matches, which skips both the
                // export and any message.
                if (currentShowingAsset == "License")
                {
                    // One header row plus one row per listed item; the column count is fixed per
                    // tab.
                    int rows = ListView_SW_License.Items.Count + 1;
                    int columns = 5;
                    columnRecordString = new string[rows, columns];

                    columnRecordString[0, 0] = this.MUI_SoftwareName;
                    columnRecordString[0, 1] = this.MUI_ProductKey;
                    columnRecordString[0, 2] = this.MUI_ExpirationDate;
                    columnRecordString[0, 3] = "UUID";
                    columnRecordString[0, 4] = this.MUI_ComputerName;
                    
                    for (int i = 0; i < ListView_SW_License.Items.Count; i++)
                    {
                        columnRecordString[i + 1, 0] = ((ListViewItem_Asset)ListView_SW_License.Items[i]).SoftwareName;
                        columnRecordString[i + 1, 1] = ((ListViewItem_Asset)ListView_SW_License.Items[i]).LicenseKey;
                        // DueDate.Date.ToString uses the current culture's date and time format,
                        // with the time shown as midnight.
                        columnRecordString[i + 1, 2] = ((ListViewItem_Asset)ListView_SW_License.Items[i]).DueDate.Date.ToString();
                        columnRecordString[i + 1, 3] = ((ListViewItem_Asset)ListView_SW_License.Items[i]).UUID;
                        columnRecordString[i + 1, 4] = ((ListViewItem_Asset)ListView_SW_License.Items[i]).ComputerName;
                    }
                }
                else if (currentShowingAsset == "Software")
                {
                    // Software grid has 6 columns in the order of the headers below.
                    int rows = ListView_SW.Items.Count + 1;
                    int columns = 6;
                    columnRecordString = new string[rows, columns];

                    columnRecordString[0, 0] = this.MUI_ComputerName;
                    columnRecordString[0, 1] = this.MUI_GroupName;
                    columnRecordString[0, 2] = this.MUI_Publisher;
                    columnRecordString[0, 3] = this.MUI_SoftwareName;
                    columnRecordString[0, 4] = this.MUI_Version;
                    columnRecordString[0, 5] = this.MUI_Date;

                    for (int i = 0; i < ListView_SW.Items.Count; i++)
                    {

                        columnRecordString[i + 1, 0] = ((ListViewItem_Asset)ListView_SW.Items[i]).ComputerName;
                        columnRecordString[i + 1, 1] = ((ListViewItem_Asset)ListView_SW.Items[i]).GroupName;
                        columnRecordString[i + 1, 2] = ((ListViewItem_Asset)ListView_SW.Items[i]).Publisher;
                        columnRecordString[i + 1, 3] = ((ListViewItem_Asset)ListView_SW.Items[i]).SoftwareName;
                        columnRecordString[i + 1, 4] = ((ListViewItem_Asset)ListView_SW.Items[i]).Version;
                        columnRecordString[i + 1, 5] = ((ListViewItem_Asset)ListView_SW.Items[i]).Date;
                    }
                }
                else if (currentShowingAsset == "System")//System Information
                {
                    // System grid has 9 columns; the last takes Number, which holds the serial
                    // number in this view.
                    int rows = ListView_SystemOS.Items.Count + 1;
                    int columns = 9;
                    columnRecordString = new string[rows, columns];

                    columnRecordString[0, 0] = this.MUI_ComputerName;
                    columnRecordString[0, 1] = this.MUI_GroupName;
                    columnRecordString[0, 2] = this.MUI_Model;
                    columnRecordString[0, 3] = this.MUI_OSName;
                    columnRecordString[0, 4] = this.MUI_Version;
                    columnRecordString[0, 5] = this.MUI_BIOS;
                    columnRecordString[0, 6] = this.MUI_FisrtBootTime;
                    columnRecordString[0, 7] = this.MUI_AssetTag;
                    columnRecordString[0, 8] = this.MUI_SeriesNumber;
                    
                    for (int i = 0; i < ListView_SystemOS.Items.Count; i++)
                    {
                        columnRecordString[i + 1, 0] = ((ListViewItem_Asset)ListView_SystemOS.Items[i]).ComputerName;
                        columnRecordString[i + 1, 1] = ((ListViewItem_Asset)ListView_SystemOS.Items[i]).GroupName;
                        columnRecordString[i + 1, 2] = ((ListViewItem_Asset)ListView_SystemOS.Items[i]).Model;
                        columnRecordString[i + 1, 3] = ((ListViewItem_Asset)ListView_SystemOS.Items[i]).OSName;
                        columnRecordString[i + 1, 4] = ((ListViewItem_Asset)ListView_SystemOS.Items[i]).Version;
                        columnRecordString[i + 1, 5] = ((ListViewItem_Asset)ListView_SystemOS.Items[i]).BIOS;
                        columnRecordString[i + 1, 6] = ((ListViewItem_Asset)ListView_SystemOS.Items[i]).Date;
                        columnRecordString[i + 1, 7] = ((ListViewItem_Asset)ListView_SystemOS.Items[i]).AssetTag;
                        columnRecordString[i + 1, 8] = ((ListViewItem_Asset)ListView_SystemOS.Items[i]).Number;
                    }
                }
                else if (currentShowingAsset == "Hotfix")//Hotfix
                {
                    // Hotfix grid has 5 columns; Number holds the hotfix name in this view.
                    int rows = ListView_HotFix.Items.Count + 1;
                    int columns = 5;
                    columnRecordString = new string[rows, columns];

                    columnRecordString[0, 0] = this.MUI_ComputerName;
                    columnRecordString[0, 1] = this.MUI_GroupName;
                    columnRecordString[0, 2] = this.MUI_SoftwareName;
                    columnRecordString[0, 3] = this.MUI_Name;
                    columnRecordString[0, 4] = this.MUI_InstalledOn;
                    
                    for (int i = 0; i < ListView_HotFix.Items.Count; i++)
                    {

                        columnRecordString[i + 1, 0] = ((ListViewItem_Asset)ListView_HotFix.Items[i]).ComputerName;
                        columnRecordString[i + 1, 1] = ((ListViewItem_Asset)ListView_HotFix.Items[i]).GroupName;
                        columnRecordString[i + 1, 2] = ((ListViewItem_Asset)ListView_HotFix.Items[i]).SoftwareName;
                        columnRecordString[i + 1, 3] = ((ListViewItem_Asset)ListView_HotFix.Items[i]).Number;
                        columnRecordString[i + 1, 4] = ((ListViewItem_Asset)ListView_HotFix.Items[i]).Date;
                    }
                }
                else if (currentShowingAsset == "Hardware")//Hardware
                {
                    int rows = 0;
                    int columns = 0;

                    int nSelectedIndex = -1;
                    // The hardware index is read on the UI thread through Dispatcher.Invoke, which
                    // waits for the delegate to finish, so nSelectedIndex is set before the switch
                    // below.
                    ThreadStart getindex = new ThreadStart(() => {
                        nSelectedIndex = Combo_Hardware.SelectedIndex;
                    });

                    this.Dispatcher.Invoke(getindex, DispatcherPriority.ApplicationIdle, null);
                    // Index -1 or an unknown index leaves columnRecordString null, so nothing is
                    // exported.
                    switch (nSelectedIndex)
                    {
                        case 0://Processor
                            rows = ListView_CPU.Items.Count + 1;
                            columns = 4;
                            columnRecordString = new string[rows, columns];
                            columnRecordString[0, 0] = this.MUI_ComputerName;
                            columnRecordString[0, 1] = this.MUI_GroupName;
                            columnRecordString[0, 2] = this.MUI_Processor;
                            columnRecordString[0, 3] = this.MUI_Speed;
                            for (int itr = 0; itr < ListView_CPU.Items.Count; ++itr)
                            {
                                columnRecordString[itr + 1, 0] = ((ListViewItem_Asset)ListView_CPU.Items[itr]).ComputerName;
                                columnRecordString[itr + 1, 1] = ((ListViewItem_Asset)ListView_CPU.Items[itr]).GroupName;
                                columnRecordString[itr + 1, 2] = ((ListViewItem_Asset)ListView_CPU.Items[itr]).Name;
                                columnRecordString[itr + 1, 3] = ((ListViewItem_Asset)ListView_CPU.Items[itr]).Speed;
                            }
                            break;
                        case 1://Memory
                            rows = ListView_Memory.Items.Count + 1;
                            columns = 4;
                            columnRecordString = new string[rows, columns];
                            columnRecordString[0, 0] = this.MUI_ComputerName;
                            columnRecordString[0, 1] = this.MUI_GroupName;
                            columnRecordString[0, 2] = this.MUI_TotalMemory;
                            columnRecordString[0, 3] = this.MUI_Slot;
                            for (int itr = 0; itr < ListView_Memory.Items.Count; ++itr)
                            {
                                columnRecordString[itr + 1, 0] = ((ListViewItem_Asset)ListView_Memory.Items[itr]).ComputerName;
                                columnRecordString[itr + 1, 1] = ((ListViewItem_Asset)ListView_Memory.Items[itr]).GroupName;
                                columnRecordString[itr + 1, 2] = ((ListViewItem_Asset)ListView_Memory.Items[itr]).Size;
                                columnRecordString[itr + 1, 3] = ((ListViewItem_Asset)ListView_Memory.Items[itr]).Slot;
                            }
                            break;
                        case 2://Grahphic
                            rows = ListView_VGA.Items.Count + 1;
                            columns = 5;
                            columnRecordString = new string[rows, columns];
                            columnRecordString[0, 0] = this.MUI_ComputerName;
                            columnRecordString[0, 1] = this.MUI_GroupName;
                            columnRecordString[0, 2] = this.MUI_Graphic;
                            // The VGA size column is headed with MUI_TotalMemory.
                            columnRecordString[0, 3] = this.MUI_TotalMemory;
                            columnRecordString[0, 4] = this.MUI_Manufacturer;
                            for (int itr = 0; itr < ListView_VGA.Items.Count; ++itr)
                            {
                                columnRecordString[itr + 1, 0] = ((ListViewItem_Asset)ListView_VGA.Items[itr]).ComputerName;
                                columnRecordString[itr + 1, 1] = ((ListViewItem_Asset)ListView_VGA.Items[itr]).GroupName;
                                columnRecordString[itr + 1, 2] = ((ListViewItem_Asset)ListView_VGA.Items[itr]).Name;
                                columnRecordString[itr + 1, 3] = ((ListViewItem_Asset)ListView_VGA.Items[itr]).Size;
                                columnRecordString[itr + 1, 4] = ((ListViewItem_Asset)ListView_VGA.Items[itr]).Manufacturer;
                            }
                            break;
                        case 3://Hard disk drive
                            rows = ListView_HDD.Items.Count + 1;
                            columns = 4;
                            columnRecordString = new string[rows, columns];
                            columnRecordString[0, 0] = this.MUI_ComputerName;
                            columnRecordString[0, 1] = this.MUI_GroupName;
                            columnRecordString[0, 2] = this.MUI_Name;
                            columnRecordString[0, 3] = this.MUI_Type;
                            for (int itr = 0; itr < ListView_HDD.Items.Count; ++itr)
                            {
                                columnRecordString[itr + 1, 0] = ((ListViewItem_Asset)ListView_HDD.Items[itr]).ComputerName;
                                columnRecordString[itr + 1, 1] = ((ListViewItem_Asset)ListView_HDD.Items[itr]).GroupName;
                                columnRecordString[itr + 1, 2] = ((ListViewItem_Asset)ListView_HDD.Items[itr]).Name;
                                columnRecordString[itr + 1, 3] = ((ListViewItem_Asset)ListView_HDD.Items[itr]).Type;
                            }
                            break;
                        case 4://Optical disk drive
                            rows = ListView_ODD.Items.Count + 1;
                            columns = 4;
                            columnRecordString = new string[rows, columns];
                            columnRecordString[0, 0] = this.MUI_ComputerName;
                            columnRecordString[0, 1] = this.MUI_GroupName;
                            columnRecordString[0, 2] = this.MUI_Name;
                            columnRecordString[0, 3] = this.MUI_Type;
                            for (int itr = 0; itr < ListView_ODD.Items.Count; ++itr)
                            {
                                columnRecordString[itr + 1, 0] = ((ListViewItem_Asset)ListView_ODD.Items[itr]).ComputerName;
                                columnRecordString[itr + 1, 1] = ((ListViewItem_Asset)ListView_ODD.Items[itr]).GroupName;
                                columnRecordString[itr + 1, 2] = ((ListViewItem_Asset)ListView_ODD.Items[itr]).Name;
                                columnRecordString[itr + 1, 3] = ((ListViewItem_Asset)ListView_ODD.Items[itr]).Type;
                            }
                            break;
                        case 5://LAN
                            // The three network cases build the same 5-column grid from
                            // ListView_Network.
                            rows = ListView_Network.Items.Count + 1;
                            columns = 5;
                            columnRecordString = new string[rows, columns];
                            columnRecordString[0, 0] = this.MUI_ComputerName;
                            columnRecordString[0, 1] = this.MUI_GroupName;
                            columnRecordString[0, 2] = this.MUI_Name;
                            columnRecordString[0, 3] = this.MUI_MACADDR;
                            columnRecordString[0, 4] = this.MUI_Manufacturer;
                            for (int itr = 0; itr < ListView_Network.Items.Count; ++itr)
                            {
                                columnRecordString[itr + 1, 0] = ((ListViewItem_Asset)ListView_Network.Items[itr]).ComputerName;
                                columnRecordString[itr + 1, 1] = ((ListViewItem_Asset)ListView_Network.Items[itr]).GroupName;
                                columnRecordString[itr + 1, 2] = ((ListViewItem_Asset)ListView_Network.Items[itr]).Name;
                                columnRecordString[itr + 1, 3] = ((ListViewItem_Asset)ListView_Network.Items[itr]).MACAddress;
                                columnRecordString[itr + 1, 4] = ((ListViewItem_Asset)ListView_Network.Items[itr]).Manufacturer;
                            }
                            break;
                        case 6://WLAN
                            rows = ListView_Network.Items.Count + 1;
                            columns = 5;
                            columnRecordString = new string[rows, columns];
                            columnRecordString[0, 0] = this.MUI_ComputerName;
                            columnRecordString[0, 1] = this.MUI_GroupName;
                            columnRecordString[0, 2] = this.MUI_Name;
                            columnRecordString[0, 3] = this.MUI_MACADDR;
                            columnRecordString[0, 4] = this.MUI_Manufacturer;
                            for (int itr = 0; itr < ListView_Network.Items.Count; ++itr)
                            {
                                columnRecordString[itr + 1, 0] = ((ListViewItem_Asset)ListView_Network.Items[itr]).ComputerName;
                                columnRecordString[itr + 1, 1] = ((ListViewItem_Asset)ListView_Network.Items[itr]).GroupName;
                                columnRecordString[itr + 1, 2] = ((ListViewItem_Asset)ListView_Network.Items[itr]).Name;
                                columnRecordString[itr + 1, 3] = ((ListViewItem_Asset)ListView_Network.Items[itr]).MACAddress;
                                columnRecordString[itr + 1, 4] = ((ListViewItem_Asset)ListView_Network.Items[itr]).Manufacturer;
                            }
                            break;
                        case 7://Mobile broadband
                            rows = ListView_Network.Items.Count + 1;
                            columns = 5;
                            columnRecordString = new string[rows, columns];
                            columnRecordString[0, 0] = this.MUI_ComputerName;
                            columnRecordString[0, 1] = this.MUI_GroupName;
                            columnRecordString[0, 2] = this.MUI_Name;
                            columnRecordString[0, 3] = this.MUI_MACADDR;
                            columnRecordString[0, 4] = this.MUI_Manufacturer;
                            for (int itr = 0; itr < ListView_Network.Items.Count; ++itr)
                            {
                                columnRecordString[itr + 1, 0] = ((ListViewItem_Asset)ListView_Network.Items[itr]).ComputerName;
                                columnRecordString[itr + 1, 1] = ((ListViewItem_Asset)ListView_Network.Items[itr]).GroupName;
                                columnRecordString[itr + 1, 2] = ((ListViewItem_Asset)ListView_Network.Items[itr]).Name;
                                columnRecordString[itr + 1, 3] = ((ListViewItem_Asset)ListView_Network.Items[itr]).MACAddress;
                                columnRecordString[itr + 1, 4] = ((ListViewItem_Asset)ListView_Network.Items[itr]).Manufacturer;
                            }
                            break;
                        case 8://Modem
                            rows = ListView_Modem.Items.Count + 1;
                            columns = 4;
                            columnRecordString = new string[rows, columns];
                            columnRecordString[0, 0] = this.MUI_ComputerName;
                            columnRecordString[0, 1] = this.MUI_GroupName;
                            columnRecordString[0, 2] = this.MUI_Name;
                            columnRecordString[0, 3] = this.MUI_Manufacturer;
                            for (int itr = 0; itr < ListView_Modem.Items.Count; ++itr)
                            {
                                columnRecordString[itr + 1, 0] = ((ListViewItem_Asset)ListView_Modem.Items[itr]).ComputerName;
                                columnRecordString[itr + 1, 1] = ((ListViewItem_Asset)ListView_Modem.Items[itr]).GroupName;
                                columnRecordString[itr + 1, 2] = ((ListViewItem_Asset)ListView_Modem.Items[itr]).Name;
                                columnRecordString[itr + 1, 3] = ((ListViewItem_Asset)ListView_Modem.Items[itr]).Manufacturer;
                            }
                            break;
                        case 9://Battery
                            rows = ListView_Battery.Items.Count + 1;
                            // Battery, Bluetooth and chipset grids have 3 columns: computer, group
                            // and name.
                            columns = 3;
                            columnRecordString = new string[rows, columns];
                            columnRecordString[0, 0] = this.MUI_ComputerName;
                            columnRecordString[0, 1] = this.MUI_GroupName;
                            columnRecordString[0, 2] = this.MUI_Name;
                            for (int itr = 0; itr < ListView_Battery.Items.Count; ++itr)
                            {
                                columnRecordString[itr + 1, 0] = ((ListViewItem_Asset)ListView_Battery.Items[itr]).ComputerName;
                                columnRecordString[itr + 1, 1] = ((ListViewItem_Asset)ListView_Battery.Items[itr]).GroupName;
                                columnRecordString[itr + 1, 2] = ((ListViewItem_Asset)ListView_Battery.Items[itr]).Name;
                            }
                            break;
                        case 10://Bluetooth
                            rows = ListView_Bluetooth.Items.Count + 1;
                            columns = 3;
                            columnRecordString = new string[rows, columns];
                            columnRecordString[0, 0] = this.MUI_ComputerName;
                            columnRecordString[0, 1] = this.MUI_GroupName;
                            columnRecordString[0, 2] = this.MUI_Name;
                            for (int itr = 0; itr < ListView_Bluetooth.Items.Count; ++itr)
                            {
                                columnRecordString[itr + 1, 0] = ((ListViewItem_Asset)ListView_Bluetooth.Items[itr]).ComputerName;
                                columnRecordString[itr + 1, 1] = ((ListViewItem_Asset)ListView_Bluetooth.Items[itr]).GroupName;
                                columnRecordString[itr + 1, 2] = ((ListViewItem_Asset)ListView_Bluetooth.Items[itr]).Name;
                            }
                            break;
                        case 11://Chipset
                            rows = ListView_Chipset.Items.Count + 1;
                            columns = 3;
                            columnRecordString = new string[rows, columns];
                            columnRecordString[0, 0] = this.MUI_ComputerName;
                            columnRecordString[0, 1] = this.MUI_GroupName;
                            columnRecordString[0, 2] = this.MUI_Name;
                            for (int itr = 0; itr < ListView_Chipset.Items.Count; ++itr)
                            {
                                columnRecordString[itr + 1, 0] = ((ListViewItem_Asset)ListView_Chipset.Items[itr]).ComputerName;
                                columnRecordString[itr + 1, 1] = ((ListViewItem_Asset)ListView_Chipset.Items[itr]).GroupName;
                                columnRecordString[itr + 1, 2] = ((ListViewItem_Asset)ListView_Chipset.Items[itr]).Name;
                            }
                            break;
                        case 12://Sound
                            rows = ListView_Sound.Items.Count + 1;
                            columns = 4;
                            columnRecordString = new string[rows, columns];
                            columnRecordString[0, 0] = this.MUI_ComputerName;
                            columnRecordString[0, 1] = this.MUI_GroupName;
                            columnRecordString[0, 2] = this.MUI_Name;
                            columnRecordString[0, 3] = this.MUI_Manufacturer;
                            for (int itr = 0; itr < ListView_Sound.Items.Count; ++itr)
                            {
                                columnRecordString[itr + 1, 0] = ((ListViewItem_Asset)ListView_Sound.Items[itr]).ComputerName;
                                columnRecordString[itr + 1, 1] = ((ListViewItem_Asset)ListView_Sound.Items[itr]).GroupName;
                                columnRecordString[itr + 1, 2] = ((ListViewItem_Asset)ListView_Sound.Items[itr]).Name;
                                columnRecordString[itr + 1, 3] = ((ListViewItem_Asset)ListView_Sound.Items[itr]).Manufacturer;
                            }
                            break;
                    }
                }

                // A separate manager object from the factory performs the export.
                AssMgrFactory factory = new AssMgrFactory();
                IAssMgr assMgrObj = factory.CreateAssMgr();

                if (columnRecordString != null)
                {
                    try
                    {
                        // Sheet titles are fixed English text, unlike the localized headers.
                        switch (currentShowingAsset)
                        {
                            case "Software":
                                errorCode = assMgrObj.ExportListView(filePath, "Software Inventory", ref columnRecordString);
                                break;
                            case "Hardware":
                                errorCode = assMgrObj.ExportListView(filePath, "Hardware", ref columnRecordString);
                                break;
                            case "License":
                                errorCode = assMgrObj.ExportListView(filePath, "Software License", ref columnRecordString);
                                break;
                            case "Hotfix":
                                errorCode = assMgrObj.ExportListView(filePath, "Hotfix", ref columnRecordString);
                                break;
                            case "System":
                                errorCode = assMgrObj.ExportListView(filePath, "System Information", ref columnRecordString);
                                break;                            
                        }

                        Window1._Log.WriteLog(LogMgr.LogLevel.DEBUG, "[AssetControl] ExportData() Export done, result:" + errorCode.ToString());

                    }
                    catch (Exception ex)
                    {
                        Window1._Log.WriteLog(LogMgr.LogLevel.DEBUG, "[AssetControl] ExportData() myAssMgr.ExportListView():" + ex.Message + ex.Source);
                        // Any exception from ExportListView is reported to the user as a generic
                        // failure.
                        errorCode = AssstExportErrorCode.fail;
                    }

                    // The delegate captures errorCode, whose value is settled by the time it runs.
                    if (errorCodeThread == null)
                    {
                        errorCodeThread = new ThreadStart(() =>
                        {
                            // Each known code opens one Window_Msg; a code not listed here shows
                            // nothing.
                            if (errorCode == AssstExportErrorCode.fail)
                            {//fail
                                List<string> Add_Set = new List<string>();

                                Window_Msg window_SetContent = new Window_Msg(MsgDef.MsgEnum.ExportFileFail, MsgDef.MsgType.Warning, Add_Set);
                                window_SetContent.ShowDialog();
                            }
                            else if (errorCode == AssstExportErrorCode.invalidPath)
                            {//invalid path
                                List<string> Add_Set = new List<string>();

                                Window_Msg window_SetContent = new Window_Msg(MsgDef.MsgEnum.InvalidPath, MsgDef.MsgType.Warning, Add_Set);
                                window_SetContent.ShowDialog();
                            }
                            else if (errorCode == AssstExportErrorCode.excelNotInstall)
                            {//excel isn't install
                                List<string> Add_Set = new List<string>();

                                Window_Msg window_SetContent = new Window_Msg(MsgDef.MsgEnum.ExcelNotInstall, MsgDef.MsgType.Warning, Add_Set);
                                window_SetContent.ShowDialog();
                            }
                            else if (errorCode == AssstExportErrorCode.excelVersionNotMatched)
                            {//excel version not matched
                                List<string> Add_Set = new List<string>();

                                Window_Msg window_SetContent = new Window_Msg(MsgDef.MsgEnum.ExcelVersionIsNotMatched, MsgDef.MsgType.Warning, Add_Set);
                                window_SetContent.ShowDialog();
                            }
                            else if (errorCode == AssstExportErrorCode.excelStarter2010NotSupported)
                            {//excel starter 2010 not supported
                                List<string> Add_Set = new List<string>();

                                Window_Msg window_SetContent = new Window_Msg(MsgDef.MsgEnum.ExcelNotSupported_Stater2010, MsgDef.MsgType.Warning, Add_Set);
                                window_SetContent.ShowDialog();
                            }
                            else if (errorCode == AssstExportErrorCode.noError)
                            {//ok
                                List<string> Add_Set = new List<string>();

                                Window_Msg window_SetContent = new Window_Msg(MsgDef.MsgEnum.ExportFileOK, MsgDef.MsgType.Success, Add_Set);
                                window_SetContent.ShowDialog();
                            }
                        });
                    }

                    // Invoke blocks this worker until the message window closes, because
                    // ShowDialog runs inside the delegate.
                    this.Dispatcher.Invoke(errorCodeThread, DispatcherPriority.ApplicationIdle, null);
                }
            }
            catch (Exception ex)
            {
                Window1._Log.WriteLog(LogLevel.ERROR, "[AssetControl] ExportData(): " + ex.Message + ex.Source);
            }

				// Placed after the try/catch, so the button is re-enabled even after an error.
				ThreadStart exportInfoThread2;
				exportInfoThread2 = new ThreadStart(() => { btn_ExportData.IsEnabled = true; });
				this.Dispatcher.Invoke(exportInfoThread2, DispatcherPriority.ApplicationIdle, null);

            Window1._Log.WriteLog(LogLevel.ERROR, "[AssetControl] ExportData() end");
        }

        /// <summary>
        /// Runs on the thread started by the report handler, with the checked keys as its argument.
        /// Builds three sheet definitions (system information with hardware, software, hotfix),
        /// each with localized columns, and puts only the checked ones in Record keyed by
        /// AssetExport. Export writes them to filePath; the result code selects a message window,
        /// and the report control is re-enabled inside the same dispatched delegate.
        /// </summary>
        private void ExportFile(object o)
        {
            List<string> ReferenceList_CheckedValue = (List<string>)o;
            Dictionary<AssetExport, ExportColumnAndSheetName> Record = new Dictionary<AssetExport, ExportColumnAndSheetName>();
            // Combined sheet: system fields followed by one column per hardware component.
            ExportColumnAndSheetName Allasset = new ExportColumnAndSheetName();
            Allasset.SheetName = MUI_SystemInformationAndHardware;
            Allasset.columns.Add(MUI_ComputerName);
            Allasset.columns.Add(MUI_GroupName);
            Allasset.columns.Add(MUI_Model);
            Allasset.columns.Add(MUI_Manufacturer);
            Allasset.columns.Add(MUI_SeriesNumber);
            Allasset.columns.Add("UUID");
            Allasset.columns.Add(MUI_OSName);
            Allasset.columns.Add(MUI_OSVersion);
            Allasset.columns.Add(MUI_BIOS);
            Allasset.columns.Add(MUI_AssetTag);
            Allasset.columns.Add(MUI_Processor);
            Allasset.columns.Add(MUI_Memory);
            Allasset.columns.Add(MUI_Chipset);
            Allasset.columns.Add(MUI_Graphic);
            Allasset.columns.Add(MUI_HardDiskDrive);
            Allasset.columns.Add(MUI_OpticalDiskDrive);
            Allasset.columns.Add(MUI_LAN);
            // One MAC column follows each of the LAN, WLAN and mobile broadband columns, so that
            // header text appears three times.
            Allasset.columns.Add(MUI_MACADDR);
            Allasset.columns.Add(MUI_WLAN);
            Allasset.columns.Add(MUI_MACADDR);
            Allasset.columns.Add(MUI_MobileBroadband);
            Allasset.columns.Add(MUI_MACADDR);
            Allasset.columns.Add(MUI_Modem);
            Allasset.columns.Add(MUI_Bluetooth);
            Allasset.columns.Add(MUI_Battery);
            Allasset.columns.Add(MUI_Sound);

            // Software sheet columns.
            ExportColumnAndSheetName SW = new ExportColumnAndSheetName();
            SW.SheetName = MUI_Software;
            SW.columns.Add(MUI_ComputerName);
            SW.columns.Add(MUI_GroupName);
            SW.columns.Add(MUI_SoftwareName);
            SW.columns.Add(MUI_Publisher);
            SW.columns.Add(MUI_Version);
            SW.columns.Add(MUI_Date);

            // Hotfix sheet columns.
            ExportColumnAndSheetName HotFix = new ExportColumnAndSheetName();
            HotFix.SheetName = MUI_Hotfix;
            HotFix.columns.Add(MUI_ComputerName);
            HotFix.columns.Add(MUI_GroupName);
			HotFix.columns.Add(MUI_ProgramName);
            HotFix.columns.Add(MUI_Name);
            HotFix.columns.Add(MUI_InstalledOn);

            // Keys are matched exactly against System_HW, SW and HotFix; other text is ignored.
            // Record.Add throws on a repeated key, and this loop is outside the try, so each key
            // may appear only once.
            for (int i = 0; i < ReferenceList_CheckedValue.Count; i++)
            {
                if (ReferenceList_CheckedValue[i] == "System_HW")
                {
                    Record.Add(AssetExport.System_HW, Allasset);
                }
                else if (ReferenceList_CheckedValue[i] == "SW")
                {
                    Record.Add(AssetExport.SW, SW);
                }
                else if (ReferenceList_CheckedValue[i] == "HotFix")
                {
                    Record.Add(AssetExport.HotFix, HotFix);
                }
            }

            AssMgrFactory factory = new AssMgrFactory();
            IAssMgr assMgrObj = factory.CreateAssMgr();

            AssstExportErrorCode errorCode = AssstExportErrorCode.noError;

            try
            {
                // Record is passed to Export even when no key matched and it is empty.
                errorCode = assMgrObj.Export(filePath, Record, false);
                
                Window1._Log.WriteLog(LogMgr.LogLevel.DEBUG, "[AssetControl] ExportFile() Export done, result:" + errorCode.ToString());
            }
            catch (Exception ex)
            {
                Window1._Log.WriteLog(LogMgr.LogLevel.DEBUG, "[AssetControl] ExportFile() myAssMgr.Export():" + ex.Message + ex.Source);
                errorCode = AssstExportErrorCode.fail;
            }

            ThreadStart errorCodeThread;
            // The same result-code-to-message mapping as ExportData, plus re-enabling the report
            // control.
            errorCodeThread = new ThreadStart(() =>
            {
                if (errorCode == AssstExportErrorCode.fail)
                {//fail
                    List<string> Add_Set = new List<string>();

                    Window_Msg window_SetContent = new Window_Msg(MsgDef.MsgEnum.ExportFileFail, MsgDef.MsgType.Warning, Add_Set);
                    window_SetContent.ShowDialog();
                }
                else if (errorCode == AssstExportErrorCode.invalidPath)
                {//invalid path
                    List<string> Add_Set = new List<string>();

                    Window_Msg window_SetContent = new Window_Msg(MsgDef.MsgEnum.InvalidPath, MsgDef.MsgType.Warning, Add_Set);
                    window_SetContent.ShowDialog();
                }
                else if (errorCode == AssstExportErrorCode.excelNotInstall)
                {//excel isn't install
                    List<string> Add_Set = new List<string>();

                    Window_Msg window_SetContent = new Window_Msg(MsgDef.MsgEnum.ExcelNotInstall, MsgDef.MsgType.Warning, Add_Set);
                    window_SetContent.ShowDialog();
                }
                else if (errorCode == AssstExportErrorCode.excelVersionNotMatched)
                {//excel version not matched
                    List<string> Add_Set = new List<string>();

                    Window_Msg window_SetContent = new Window_Msg(MsgDef.MsgEnum.ExcelVersionIsNotMatched, MsgDef.MsgType.Warning, Add_Set);
                    window_SetContent.ShowDialog();
                }
                else if (errorCode == AssstExportErrorCode.excelStarter2010NotSupported)
                {//excel starter 2010 not supported
                    List<string> Add_Set = new List<string>();

                    Window_Msg window_SetContent = new Window_Msg(MsgDef.MsgEnum.ExcelNotSupported_Stater2010, MsgDef.MsgType.Warning, Add_Set);
                    window_SetContent.ShowDialog();
                }
                else if (errorCode == AssstExportErrorCode.noError)
                {//ok
                    List<string> Add_Set = new List<string>();

                    Window_Msg window_SetContent = new Window_Msg(MsgDef.MsgEnum.ExportFileOK, MsgDef.MsgType.Success, Add_Set);
                    window_SetContent.ShowDialog();
                }

                // Re-enabled on the UI thread after the message window closes.
                GD_Gen_Report.IsEnabled = true;
            });

                // Invoke blocks this worker until the delegate, including the modal message, has
                // finished.
                this.Dispatcher.Invoke(errorCodeThread, DispatcherPriority.ApplicationIdle, null);
        }

        /// <summary>
        /// A rendered width of exactly 753 selects the fixed widths of InitialAllListviewSize; any
        /// other width divides each list's rendered width evenly among its columns. Example:
        /// ListView_CPU at 800 wide gives four columns of 200, ListView_VGA at 800 gives five of
        /// 160.
        /// </summary>
        private void SetAllListviewSize()
        {
            if (this.RenderSize.Width == 753)
            {
                InitialAllListviewSize();
            }
            else
            {
                // The system view has nine columns but each gets a quarter of the width, so
                // together they take 2.25 times the list width.
                SystemOS_AssetTag.Width = this.ListView_SystemOS.RenderSize.Width / 4;
                SystemOS_Group_Name.Width = this.ListView_SystemOS.RenderSize.Width / 4;
                SystemOS_BIOS.Width = this.ListView_SystemOS.RenderSize.Width / 4;
                SystemOS_Computer_Name.Width = this.ListView_SystemOS.RenderSize.Width / 4;
                SystemOS_FirstBoot.Width = this.ListView_SystemOS.RenderSize.Width / 4;
                SystemOS_Model.Width = this.ListView_SystemOS.RenderSize.Width / 4;
                SystemOS_OSName.Width = this.ListView_SystemOS.RenderSize.Width / 4;
                SystemOS_SerialNumber.Width = this.ListView_SystemOS.RenderSize.Width / 4;
                SystemOS_Version.Width = this.ListView_SystemOS.RenderSize.Width / 4;

                CPU_Computer_Name.Width = CPU_Name.Width = CPU_Speed.Width = CPU_Group_Name.Width = this.ListView_CPU.RenderSize.Width / 4;
                Memory_Computer_Name.Width = Memory_Size.Width = Memory_Slot.Width = Memory_Group_Name.Width = this.ListView_Memory.RenderSize.Width / 4;
                VGA_Computer_Name.Width = VGA_Manufacturer.Width = VGA_Name.Width = VGA_Size.Width = VGA_Group_Name.Width = this.ListView_VGA.RenderSize.Width / 5;
                HDD_Computer_Name.Width = HDD_Name.Width = HDD_Type.Width = HDD_Group_Name.Width = this.ListView_HDD.RenderSize.Width / 4;
                ODD_Computer_Name.Width = ODD_Name.Width = ODD_Type.Width = ODD_Group_Name.Width = this.ListView_ODD.RenderSize.Width / 4;
                // Five network columns, each a fifth of the list width.
                Network_Computer_Name.Width = Network_Manufacturer.Width = Network_Name.Width = Network_Group_Name.Width = Network_Mac_Address.Width = this.ListView_Network.RenderSize.Width / 5;
                Modem_Computer_Name.Width = Modem_Manufacturer.Width = Modem_Name.Width = Modem_Group_Name.Width = this.ListView_Modem.RenderSize.Width / 4;
                Battery_Computer_Name.Width = Battery_Name.Width = Battery_Group_Name.Width = this.ListView_Battery.RenderSize.Width / 3;
                Bluetooth_Computer_Name.Width = Bluetooth_Name.Width = Bluetooth_Group_Name.Width = this.ListView_Bluetooth.RenderSize.Width / 3;
                Chipset_Computer_Name.Width = Chipset_Name.Width = Chipset_Group_Name.Width = this.ListView_Chipset.RenderSize.Width / 3;
                Sound_Manufacturer.Width = Sound_Computer_Name.Width = Sound_Name.Width = Sound_Group_Name.Width = this.ListView_Sound.RenderSize.Width / 4;

                IntelAMT_Computer_Name.Width = IntelAMT_Version.Width = IntelAMT_Group_Name.Width = this.ListView_IntelAMT.RenderSize.Width / 3;

                // Six software columns, each a sixth of the list width.
                SW_Computer_Name.Width = SW_Date.Width = SW_Name.Width = SW_Publisher.Width = SW_Version.Width = SW_Group_Name.Width = this.ListView_SW.RenderSize.Width / 6;
                Hotfix_Computer_Name.Width = Hotfix_Date.Width = Hotfix_Name.Width = Hotfix_SW_Name.Width = Hotfix_Group_Name.Width = this.ListView_HotFix.RenderSize.Width / 5;
                // Five license columns, each a fifth of the list width.
                License_Computer_Name.Width = License_DueDate.Width = License_Key.Width = License_Name.Width = License_Quota.Width = this.ListView_SW_License.RenderSize.Width / 5;
            }
        }

        /// <summary>
        /// Fixed column widths: 175 for the three-column lists, 105 for most others, 87 for the
        /// software list. One column per list is then narrowed by 13 to 15 units, e.g. CPU_Speed
        /// becomes 105 - 14 = 91.
        /// </summary>
        private void InitialAllListviewSize()
        {
            // width_3 and width_4 hold the same value, 105.
            double width_2 = 175;
            double width_3 = 105;
            double width_4 = 105;
            double width_5 = 87;

            SystemOS_AssetTag.Width = width_3;
            SystemOS_Group_Name.Width = width_3;
            SystemOS_BIOS.Width = width_3;
            SystemOS_Computer_Name.Width = width_3;
            SystemOS_FirstBoot.Width = width_3;
            SystemOS_Model.Width = width_3;
            SystemOS_OSName.Width = width_3;
            SystemOS_SerialNumber.Width = width_3;
            SystemOS_Version.Width = width_3;

            CPU_Computer_Name.Width = CPU_Name.Width = CPU_Speed.Width = CPU_Group_Name.Width = width_3;
            // Example: 105 - 14 leaves CPU_Speed at 91.
            CPU_Speed.Width = CPU_Speed.Width - 14;

            Memory_Computer_Name.Width = Memory_Size.Width = Memory_Slot.Width = Memory_Group_Name.Width = width_3;
            Memory_Slot.Width = Memory_Slot.Width - 14;

            VGA_Computer_Name.Width = VGA_Manufacturer.Width = VGA_Name.Width = VGA_Size.Width = VGA_Group_Name.Width = width_4;
            VGA_Manufacturer.Width = VGA_Manufacturer.Width - 13;

            HDD_Computer_Name.Width = HDD_Name.Width = HDD_Type.Width = HDD_Group_Name.Width = width_3;
            HDD_Type.Width = HDD_Type.Width - 14;

            ODD_Computer_Name.Width = ODD_Name.Width = ODD_Type.Width = ODD_Group_Name.Width = width_3;
            ODD_Type.Width = ODD_Type.Width - 14;

            Network_Computer_Name.Width = Network_Manufacturer.Width = Network_Name.Width = Network_Group_Name.Width = Network_Mac_Address.Width = width_3;
            Network_Manufacturer.Width -= 14;

            Modem_Computer_Name.Width = Modem_Manufacturer.Width = Modem_Name.Width = Modem_Group_Name.Width = width_3;
            Modem_Manufacturer.Width = Modem_Manufacturer.Width - 14;

            Battery_Computer_Name.Width = Battery_Name.Width = Battery_Group_Name.Width = width_2;
            // Example: 175 - 15 leaves Battery_Name at 160.
            Battery_Name.Width = Battery_Name.Width - 15;

            Bluetooth_Computer_Name.Width = Bluetooth_Name.Width = Bluetooth_Group_Name.Width = width_2;
            Bluetooth_Name.Width = Bluetooth_Name.Width - 15;

            Chipset_Computer_Name.Width = Chipset_Name.Width = Chipset_Group_Name.Width = width_2;
            Chipset_Name.Width = Chipset_Name.Width - 15;

            Sound_Manufacturer.Width = Sound_Computer_Name.Width = Sound_Name.Width = Sound_Group_Name.Width = width_3;
            Sound_Manufacturer.Width = Sound_Manufacturer.Width - 14;

            IntelAMT_Computer_Name.Width = IntelAMT_Version.Width = IntelAMT_Group_Name.Width = width_2;
            IntelAMT_Version.Width = IntelAMT_Version.Width - 15;

            SW_Computer_Name.Width = SW_Name.Width = SW_Publisher.Width = SW_Version.Width = SW_Group_Name.Width = width_5;
            // SW_Date is set apart: 105 - 14 = 91, while the other five software columns get 87.
            SW_Date.Width = width_4 - 14;

            Hotfix_Computer_Name.Width = Hotfix_Name.Width = Hotfix_SW_Name.Width = Hotfix_Group_Name.Width = width_4;
            // Hotfix_Date gets 105 - 13 = 92.
            Hotfix_Date.Width = width_3 - 13;

            License_Computer_Name.Width = License_Key.Width = License_Name.Width = License_Quota.Width = width_4;
            // License_DueDate gets 105 - 14 = 91.
            License_DueDate.Width = width_4 - 14;
        }

        /// <summary>
        /// Loads the N, H and P images for the add, delete, edit, report and search buttons from
        /// absolute URIs under Window1._IamgePath. A path that is not absolute makes the Uri
        /// constructor throw, and this runs inside the control's constructor.
        /// </summary>
        private void LoadImage()
        {
            BitmapImage bm;

            BitmapImage bm_gen_report_n;
            BitmapImage bm_gen_report_h;
            BitmapImage bm_gen_report_p;
            

            bm = new BitmapImage();

            bm.BeginInit();
            bm.UriSource = new Uri(Window1._IamgePath + "icon_add_n.png", UriKind.Absolute);
            bm.EndInit();
            Add_N.Source = bm;

            bm = new BitmapImage();
            bm.BeginInit();
            bm.UriSource = new Uri(Window1._IamgePath + "icon_add_h.png", UriKind.Absolute);
            bm.EndInit();
            Add_H.Source = bm;

            bm = new BitmapImage();
            bm.BeginInit();
            bm.UriSource = new Uri(Window1._IamgePath + "icon_add_p.png", UriKind.Absolute);
            bm.EndInit();
            Add_P.Source = bm;

            bm = new BitmapImage();
            bm.BeginInit();
            bm.UriSource = new Uri(Window1._IamgePath + "icon_delete_n.png", UriKind.Absolute);
            bm.EndInit();
            Delete_N.Source = bm;

            bm = new BitmapImage();
            bm.BeginInit();
            bm.UriSource = new Uri(Window1._IamgePath + "icon_delete_h.png", UriKind.Absolute);
            bm.EndInit();
            Delete_H.Source = bm;

            bm = new BitmapImage();
            bm.BeginInit();
            bm.UriSource = new Uri(Window1._IamgePath + "icon_delete_p.png", UriKind.Absolute);
            bm.EndInit();
            Delete_P.Source = bm;

            bm = new BitmapImage();
            bm.BeginInit();
            bm.UriSource = new Uri(Window1._IamgePath + "icon_edit_n.png", UriKind.Absolute);
            bm.EndInit();
            Edit_N.Source = bm;

            bm = new BitmapImage();
            bm.BeginInit();
            bm.UriSource = new Uri(Window1._IamgePath + "icon_edit_h.png", UriKind.Absolute);
            bm.EndInit();
            Edit_H.Source = bm;

            bm = new BitmapImage();
            bm.BeginInit();
            bm.UriSource = new Uri(Window1._IamgePath + "icon_edit_p.png", UriKind.Absolute);
            bm.EndInit();
            Edit_P.Source = bm;

            bm_gen_report_n = new BitmapImage();
            bm_gen_report_n.BeginInit();
            bm_gen_report_n.UriSource = new Uri(Window1._IamgePath + "icon_generatereport_n.png", UriKind.Absolute);
            bm_gen_report_n.EndInit();
            Gen_Report_N.Source = bm_gen_report_n;

            bm_gen_report_h = new BitmapImage();
            bm_gen_report_h.BeginInit();
            bm_gen_report_h.UriSource = new Uri(Window1._IamgePath + "icon_generatereport_h.png", UriKind.Absolute);
            bm_gen_report_h.EndInit();
            Gen_Report_H.Source = bm_gen_report_h;

            bm_gen_report_p = new BitmapImage();
            bm_gen_report_p.BeginInit();
            bm_gen_report_p.UriSource = new Uri(Window1._IamgePath + "icon_generatereport_p.png", UriKind.Absolute);
            bm_gen_report_p.EndInit();
            Gen_Report_P.Source = bm_gen_report_p;

            bm = new BitmapImage();
            bm.BeginInit();
            bm.UriSource = new Uri(Window1._IamgePath + "icon_search_n.png", UriKind.Absolute);
            bm.EndInit();
            Search_N.Source = bm;

            bm = new BitmapImage();
            bm.BeginInit();
            bm.UriSource = new Uri(Window1._IamgePath + "icon_search_h.png", UriKind.Absolute);
            bm.EndInit();
            Search_H.Source = bm;

            bm = new BitmapImage();
            bm.BeginInit();
            bm.UriSource = new Uri(Window1._IamgePath + "icon_search_p.png", UriKind.Absolute);
            bm.EndInit();
            Search_P.Source = bm;
        }

        /// <summary>
        /// Replaces the English defaults with strings from CommLib.MUISetting by key. Several
        /// fields share one key, e.g. all component-name headers use t_Name and MUI_OSVersion uses
        /// t_Version. Call it before filling combos: handlers compare selections with MUI_All and
        /// MUI_Unknown, so items added earlier would no longer match once these change.
        /// </summary>
        public void GetMUIText()
        {
            MUI_Search = CommLib.MUISetting.GetMUIString("t_Search");
            MUI_Clear = CommLib.MUISetting.GetMUIString("t_Clear");
            MUI_All = CommLib.MUISetting.GetMUIString("t_All");
            MUI_Manufacturer = CommLib.MUISetting.GetMUIString("t_Manufacturer");
            MUI_Type = CommLib.MUISetting.GetMUIString("t_Type");
            MUI_Processor = CommLib.MUISetting.GetMUIString("t_Processor");
            MUI_Memory = CommLib.MUISetting.GetMUIString("t_Memory");
            MUI_Graphic = CommLib.MUISetting.GetMUIString("t_Graphic");
            MUI_HardDiskDrive = CommLib.MUISetting.GetMUIString("t_HDD");
            MUI_OpticalDiskDrive = CommLib.MUISetting.GetMUIString("t_ODD");
            MUI_LAN = CommLib.MUISetting.GetMUIString("t_LAN");
            MUI_MACADDR = CommLib.MUISetting.GetMUIString("MUI_MACADDR");
            MUI_MobileBroadband = CommLib.MUISetting.GetMUIString("t_MobileBD");
            MUI_Modem = CommLib.MUISetting.GetMUIString("t_Modem");
            MUI_Battery = CommLib.MUISetting.GetMUIString("t_Battery");
            MUI_Bluetooth = CommLib.MUISetting.GetMUIString("t_BT");
            MUI_Chipset = CommLib.MUISetting.GetMUIString("t_Chipset");
            MUI_Sound = CommLib.MUISetting.GetMUIString("t_Sound");
            MUI_IntelAMT = CommLib.MUISetting.GetMUIString("t_IntelAMT");


            MUI_SoftwareName = CommLib.MUISetting.GetMUIString("t_SWName");
            MUI_ProductKey = CommLib.MUISetting.GetMUIString("t_ProductKey");
            MUI_ExpirationDate = CommLib.MUISetting.GetMUIString("t_ExpirationDate");

            MUI_ComputerName = CommLib.MUISetting.GetMUIString("t_ComputerName");
            MUI_Publisher = CommLib.MUISetting.GetMUIString("t_Publisher");
            MUI_Date = CommLib.MUISetting.GetMUIString("t_Date");
            MUI_Version = CommLib.MUISetting.GetMUIString("t_Version");
            MUI_Speed = CommLib.MUISetting.GetMUIString("t_Speed");
            MUI_Model = CommLib.MUISetting.GetMUIString("t_Model");
            MUI_Name = CommLib.MUISetting.GetMUIString("t_Name");
            MUI_OS = CommLib.MUISetting.GetMUIString("t_OS");
            MUI_OSName = CommLib.MUISetting.GetMUIString("t_OSName");
            MUI_OSVersion = CommLib.MUISetting.GetMUIString("t_Version");
            MUI_AssetTag = CommLib.MUISetting.GetMUIString("t_AssetTag");
            MUI_SeriesNumber = CommLib.MUISetting.GetMUIString("t_SerielNum");
            MUI_Hotfix = CommLib.MUISetting.GetMUIString("t_Hotfix");
            MUI_InstallIn = CommLib.MUISetting.GetMUIString("t_InstallDate");
            MUI_TotalMemory = CommLib.MUISetting.GetMUIString("t_TotalMemory");
            MUI_Slot = CommLib.MUISetting.GetMUIString("t_Slot");
            MUI_LocalAreaNetwork = CommLib.MUISetting.GetMUIString("t_LAN_Full");
            MUI_WirelessLocalAreaNetwork = CommLib.MUISetting.GetMUIString("t_WLAN_Full");
            MUI_Software = CommLib.MUISetting.GetMUIString("t_SW");
            MUI_SoftwareLicense = CommLib.MUISetting.GetMUIString("t_SWLicense");
            MUI_SystenInfo = CommLib.MUISetting.GetMUIString("t_SysInfo");
            MUI_Hardware = CommLib.MUISetting.GetMUIString("t_HW");
            MUI_DueDate = CommLib.MUISetting.GetMUIString("t_ExpirationDate");
            MUI_ExportResult = CommLib.MUISetting.GetMUIString("t_ExportResult");
            MUI_AddLicense = CommLib.MUISetting.GetMUIString("t_AddLicense");
            MUI_DeleteLicense = CommLib.MUISetting.GetMUIString("t_DeleteLicense");
            MUI_EditLicense = CommLib.MUISetting.GetMUIString("t_EditLicense");
            MUI_SoundName = CommLib.MUISetting.GetMUIString("t_Name");
            MUI_ChipsetName = CommLib.MUISetting.GetMUIString("t_Name");
            MUI_BluetoothName = CommLib.MUISetting.GetMUIString("t_Name");
            MUI_BatteryName = CommLib.MUISetting.GetMUIString("t_Name");
            MUI_ModemName = CommLib.MUISetting.GetMUIString("t_Name");
            MUI_OpticalDiskName = CommLib.MUISetting.GetMUIString("t_Name");
            MUI_NetworkName = CommLib.MUISetting.GetMUIString("t_Name");
            MUI_HardDiskName = CommLib.MUISetting.GetMUIString("t_Name");
            MUI_GraphicName = CommLib.MUISetting.GetMUIString("t_Name");
            MUI_FisrtBootTime = CommLib.MUISetting.GetMUIString("t_SysFirsyBootTime");
            MUI_GroupName = CommLib.MUISetting.GetMUIString("t_GroupName");
            MUI_NA = CommLib.MUISetting.GetMUIString("t_NA");
            // Kept as a literal, so the speed suffix is never localized.
            MUI_GHZ = "GHz";
            MUI_Unknown = CommLib.MUISetting.GetMUIString("t_Unknown");

            MUI_License = CommLib.MUISetting.GetMUIString("t_ProductKey");
            MUI_ProgramName = CommLib.MUISetting.GetMUIString("t_SW");
			// Combined sheet name built from two strings joined with " & ".
			MUI_SystemInformationAndHardware = CommLib.MUISetting.GetMUIString("t_SysInfo")+" & "+ CommLib.MUISetting.GetMUIString("t_HW");
            MUI_WLAN = CommLib.MUISetting.GetMUIString("t_WIFI");
            MUI_InstalledOn = CommLib.MUISetting.GetMUIString("t_InstallDate");
        }

        /// <summary>
        /// Loads the strings, then applies them to tab tooltips, filter labels with a trailing
        /// colon, and every column header. Called once from the constructor; calling it again
        /// relabels controls, but items already in the combos keep their old text.
        /// </summary>
        public void SetMUILayout()
        {
            GetMUIText();

            GD_SysInfo.ToolTip = MUI_SystenInfo;
            tb_SysInfo.Text = MUI_SystenInfo;
            GD_SW_Inventory.ToolTip = MUI_Software;
            tb_SW_Inventory.Text = MUI_Software;
            GD_SW_License.ToolTip = MUI_SoftwareLicense;
            tb_SW_License.Text = MUI_SoftwareLicense;
            // Labels get a trailing colon; tooltips and headers do not.
            tb_Hardware.Text = MUI_Hardware+":";
            GD_HotFix.ToolTip = MUI_Hotfix;
            tb_HotFix.Text = MUI_Hotfix;
            GD_HW_Inventory.ToolTip = MUI_Hardware;
            tb_HW_Inventory.Text = MUI_Hardware;
            tb_Model.Text = MUI_Model+":";
            tb_OS.Text = MUI_OS+":";
            tb_Name.Text = MUI_SoftwareName+":";
            tb_Program.Text = MUI_ProgramName+":";
            tb_KB.Text = MUI_Hotfix+":";
            tb_License.Text = MUI_SoftwareName+":";
            tb_Publisher.Text = MUI_Publisher+":";
            btn_ExportData.Content = MUI_ExportResult;
            btn_Add.ToolTip = MUI_AddLicense;
            btn_Delete.ToolTip = MUI_DeleteLicense;
            btn_Edit.ToolTip = MUI_EditLicense;

            // Headers use the same strings that ExportData and ExportFile write as column titles.
            SystemOS_AssetTag.Header = MUI_AssetTag;
            SystemOS_BIOS.Header = MUI_BIOS;
            SystemOS_Computer_Name.Header = MUI_ComputerName;
            SystemOS_FirstBoot.Header = MUI_FisrtBootTime;
            SystemOS_Model.Header = MUI_Model;
            SystemOS_OSName.Header = MUI_OSName;
            SystemOS_SerialNumber.Header = MUI_SeriesNumber;
            SystemOS_Version.Header = MUI_Version;
            SystemOS_Group_Name.Header = MUI_GroupName;

            CPU_Computer_Name.Header = MUI_ComputerName;
            CPU_Name.Header = MUI_Processor;
            CPU_Speed.Header = MUI_Speed;
            CPU_Group_Name.Header = MUI_GroupName;

            Memory_Computer_Name.Header = MUI_ComputerName;
            Memory_Size.Header = MUI_TotalMemory;
            Memory_Slot.Header = MUI_Slot;
            Memory_Group_Name.Header = MUI_GroupName;

            VGA_Computer_Name.Header = MUI_ComputerName;
            VGA_Manufacturer.Header = MUI_Manufacturer;
            VGA_Name.Header = MUI_GraphicName;
            VGA_Size.Header = MUI_Memory;
            VGA_Group_Name.Header = MUI_GroupName;

            HDD_Computer_Name.Header = MUI_ComputerName;
            HDD_Name.Header = MUI_HardDiskName;
            HDD_Type.Header = MUI_Type;
            HDD_Group_Name.Header = MUI_GroupName;

            ODD_Computer_Name.Header = MUI_ComputerName;
            ODD_Name.Header = MUI_OpticalDiskName;
            ODD_Type.Header = MUI_Type;
            ODD_Group_Name.Header = MUI_GroupName;

            Network_Computer_Name.Header = MUI_ComputerName;
            Network_Manufacturer.Header = MUI_Manufacturer;
            Network_Name.Header = MUI_NetworkName;
            Network_Group_Name.Header = MUI_GroupName;

            Modem_Computer_Name.Header = MUI_ComputerName;
            Modem_Manufacturer.Header = MUI_Manufacturer;
            Modem_Name.Header = MUI_ModemName;
            Modem_Group_Name.Header = MUI_GroupName;

            Battery_Computer_Name.Header = MUI_ComputerName;
            Battery_Name.Header = MUI_BatteryName;
            Battery_Group_Name.Header = MUI_GroupName;

            Bluetooth_Computer_Name.Header = MUI_ComputerName;
            Bluetooth_Name.Header = MUI_BluetoothName;
            Bluetooth_Group_Name.Header = MUI_GroupName;

            Chipset_Computer_Name.Header = MUI_ComputerName;
            Chipset_Name.Header = MUI_ChipsetName;
            Chipset_Group_Name.Header = MUI_GroupName;

            Sound_Manufacturer.Header = MUI_Manufacturer;
            Sound_Computer_Name.Header = MUI_ComputerName;
            Sound_Name.Header = MUI_SoundName;
            Sound_Group_Name.Header = MUI_GroupName;

            IntelAMT_Computer_Name.Header = MUI_ComputerName;
            IntelAMT_Version.Header = MUI_Version;
            IntelAMT_Group_Name.Header = MUI_GroupName;

            SW_Computer_Name.Header = MUI_ComputerName;
            SW_Date.Header = MUI_Date;
            SW_Publisher.Header = MUI_Publisher;
            SW_Version.Header = MUI_Version;
            SW_Group_Name.Header = MUI_GroupName;
            SW_Name.Header = MUI_SoftwareName;

            Hotfix_Computer_Name.Header = MUI_ComputerName;
            Hotfix_Date.Header = MUI_InstallIn;
            Hotfix_Name.Header = MUI_Name;
            Hotfix_SW_Name.Header = MUI_SoftwareName;
            Hotfix_Group_Name.Header = MUI_GroupName;

            // The report tooltip is looked up here directly rather than kept in a field.
            GD_Gen_Report.ToolTip = CommLib.MUISetting.GetMUIString("t_GenerateReport");
        }

        /// <summary>
        /// Returns the control to the system information tab, like clicking that tab, and also
        /// empties the OS combo. The model combo is refilled with no selection, so the list stays
        /// empty until a model is chosen.
        /// </summary>
        public void ResetPage()
        {

            Rec_SearchBG.Visibility = Visibility.Hidden;
            selectedIndex = 1;
            SetHardwareComponentVisibility(ListViewVisible_Default);
            currentShowingAsset = "System";
            SetTopGridVisibility("System");
            DrawListviewItemGrid(ref ListView_SystemOS);
            SetListViewVisible(ListViewVisible_System);

            // The system information manager is used without a null test here.
            List<string> findResult = mySysInfoAssMgr.GetAllChoose(AssInfoConst.AssSysInfoCondition.Model);
            Combo_Model.Items.Clear();
            Combo_Model.Items.Add(MUI_All);
            foreach (var winItem in findResult)
                Combo_Model.Items.Add(winItem);

            // Clearing can raise Combo_OS_SelectionChanged with no items, which empties the list.
            Combo_OS.Items.Clear();

            GD_HW_Inventory.Background = new SolidColorBrush(Color.FromRgb(141, 141, 143));
            GD_SW_Inventory.Background = new SolidColorBrush(Color.FromRgb(141, 141, 143));
            GD_SW_License.Background = new SolidColorBrush(Color.FromRgb(141, 141, 143));
            GD_HotFix.Background = new SolidColorBrush(Color.FromRgb(141, 141, 143));
            // The system tab gets the selected colour; the others the base grey.
            GD_SysInfo.Background = new SolidColorBrush(Color.FromRgb(182, 182, 182));
        }

        /// <summary>
        /// Zero items means the combo is being cleared; empty the list instead of querying.
        /// </summary>
        private void Combo_name_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (Combo_name.Items.Count <= 0)
            {
                software_Collection.Clear();
                return;
            }
            QuerySoftwareInventory();
        }

        /// <summary>
        /// Zero items means the combo is being cleared; empty the list instead of querying.
        /// </summary>
        private void Combo_KB_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (Combo_KB.Items.Count <= 0)
            {
                Hotfix_Collection.Clear();
                return;
            }
            QueryHotfixInventory();
        }

        /// <summary>
        /// Returns on an empty combo, which occurs during the clear at the start of
        /// SetHardwareComponentVisibility; otherwise reloads the current component with the new
        /// condition.
        /// </summary>
        private void Combo_Condition1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (Combo_Condition1.Items.Count <= 0)
            {
                return;
            }
            QueryHardwareInventory();
        }

        /// <summary>
        /// Dims the report control to 0.4 opacity while it is disabled during ExportFile and
        /// restores full opacity when it is re-enabled.
        /// </summary>
        private void GD_Gen_Report_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (GD_Gen_Report.IsEnabled == true)
            {
                GD_Gen_Report.Opacity = 1;
            }
            else
            {
                GD_Gen_Report.Opacity = 0.4;
            }
        }
        #endregion

    }

}
