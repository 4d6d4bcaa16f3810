/*
 * Shows one managed client's stored inventory in four list views: system information, hardware,
 * software and hotfixes. When a pending asset file exists for that client, it also marks in red
 * every difference between that file and the database, with a tooltip giving the previous and
 * current values. The constructor localizes the labels, binds the four ObservableCollections,
 * decides whether a change is pending and calls LoadData. LoadData reads the asset file if needed
 * and hands the same AssetInfo to the four Load methods. Save sends an "AgentSaveAssetChange"
 * request through the service object, then waits on the client object for the matching
 * "AgentSaveAssetChange_Done" reply, after which every tab reloads from the database alone.
 */
using System;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.Windows.Controls;

using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Net;

using dBAccess;

namespace ConUI
{
    /// <summary>
    /// Row model for the system information tab. Item holds the localized label; the value, colour
    /// and tooltip that LoadSysInfo sets on each row are members inherited from ListViewItem_Info.
    /// </summary>
    public class ListViewItem_SysInfo : ListViewItem_Info
    {
        /// <summary>
        /// The constructor sets this to an empty string, not null, so the setter's Equals call has
        /// an object to run on at the first assignment.
        /// </summary>
        private string item;

        public string Item
        {
            get { return item; }
            set
            {
                // Comparing first means assigning the same text again raises no PropertyChanged,
                // so bound views are not refreshed for nothing. string.Equals is ordinal and
                // case-sensitive, so a change in letter case alone does count as a change.
                if (!item.Equals(value))
                {
                    item = value;
                    // The name passed here must match the property name exactly, or WPF bindings
                    // on that column will not pick up the new value.
                    OnPropertyChanged(new PropertyChangedEventArgs("Item"));
                }
            }
        }

        public ListViewItem_SysInfo()
        {
            item = string.Empty;
        }
    }

    /// <summary>
    /// Row model for the hardware tab. LoadHardware adds one of these per device, or one N/A row
    /// for an empty category, and sets the inherited colour and tooltip when the category changed.
    /// </summary>
    public class ListViewItem_Hardware : ListViewItem_Info
    {
        /// <summary>
        /// All three backing fields are set to empty strings in the constructor, and each setter
        /// below relies on that for its first Equals call.
        /// </summary>
        private string type;
        private string deviceName;
        private string manufacture;

        /// <summary>
        /// Type holds the localized category label, such as the processor or memory text, not a
        /// code.
        /// </summary>
        public string Type
        {
            get { return type; }
            set
            {
                if (!type.Equals(value))
                {
                    type = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("Type"));
                }
            }
        }
        /// <summary>
        /// DeviceName carries the per-device text built by LoadHardware, for instance a disk's
        /// "caption (interface type)" or the RAM total such as "6 GB".
        /// </summary>
        public string DeviceName
        {
            get { return deviceName; }
            set
            {
                if (!deviceName.Equals(value))
                {
                    deviceName = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("DeviceName"));
                }
            }
        }
        /// <summary>
        /// Manufacture is filled only for graphics, network, modem and sound rows. CPU, RAM,
        /// chipset, disk, optical drive, Bluetooth and battery rows leave it empty.
        /// </summary>
        public string Manufacture
        {
            get { return manufacture; }
            set
            {
                if (!manufacture.Equals(value))
                {
                    manufacture = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("Manufacture"));
                }
            }
        }

        /// <summary>
        /// The empty starting values also mean a column that is never assigned shows blank text
        /// rather than nothing bound.
        /// </summary>
        public ListViewItem_Hardware()
        {
            type = string.Empty;
            deviceName = string.Empty;
            manufacture = string.Empty;
        }
    }

    /// <summary>
    /// Row model shared by the software and hotfix tabs. For hotfixes, LoadHotfix puts the hotfix
    /// id in Name, the description in Publisher and the date in Date.
    /// </summary>
    public class ListViewItem_Software : ListViewItem_Info
    {
        private string name;
        private string publisher;
        /// <summary>
        /// Date is kept exactly as the text the data source supplies; nothing here parses or
        /// reformats it.
        /// </summary>
        private string date;
        private string version;

        public string Name
        {
            get { return name; }
            set
            {
                if (!name.Equals(value))
                {
                    name = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("Name"));
                }
            }
        }
        /// <summary>
        /// In the hotfix tab this column carries the hotfix description rather than a publisher.
        /// </summary>
        public string Publisher
        {
            get { return publisher; }
            set
            {
                if (!publisher.Equals(value))
                {
                    publisher = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("Publisher"));
                }
            }
        }
        public string Date
        {
            get { return date; }
            set
            {
                if (!date.Equals(value))
                {
                    date = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("Date"));
                }
            }
        }
        /// <summary>
        /// Hotfix rows never assign Version, so it keeps the empty string from the constructor
        /// there.
        /// </summary>
        public string Version
        {
            get { return version; }
            set
            {
                if (!version.Equals(value))
                {
                    version = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("Version"));
                }
            }
        }

        /// <summary>
        /// Every backing field starts as an empty string, which the setters' Equals calls depend
        /// on.
        /// </summary>
        public ListViewItem_Software()
        {
            name = string.Empty;
            publisher = string.Empty;
            date = string.Empty;
            version = string.Empty;
        }
    }

    public partial class Window_Client_AgentDetail : Window
    {
        /// <summary>
        /// Set in the constructor from the pending asset file and the managed-agent list. LoadData
        /// clears it when that file cannot be parsed, and the reply handler clears it once the
        /// service reports the save is done. Every Load method reads it to choose between the
        /// file's data and the database's.
        /// </summary>
        private bool _IsAssetChanged = false; // true: Asset is changed (false: Asset is not Changed(DB))
        private bool _IsOnline = false;

        #region ==============MUI==============
        /// <summary>
        /// Replaces the built-in English defaults below with localized strings. The constructor
        /// calls it before any label, header or tooltip is built, so all later text uses the
        /// localized values. Some keys are read into two fields, for example t_ComputerName,
        /// t_Version and t_Type.
        /// </summary>
        public void GetMUIText()
        {
            MUI_ComputerName = CommLib.MUISetting.GetMUIString("t_ComputerName");
            MUI_Save = CommLib.MUISetting.GetMUIString("t_SaveChange");

            MUI_SystemInfo = CommLib.MUISetting.GetMUIString("t_SysInfo");
            MUI_OSName = CommLib.MUISetting.GetMUIString("t_OSName");
            MUI_OSVersion = CommLib.MUISetting.GetMUIString("t_Version");
            MUI_OSManufacturer = CommLib.MUISetting.GetMUIString("t_OSManufacturer");
            MUI_AssetTag = CommLib.MUISetting.GetMUIString("t_AssetTag");
            MUI_OSCSName = CommLib.MUISetting.GetMUIString("t_ComputerName");
            MUI_CSManufacturer = CommLib.MUISetting.GetMUIString("t_SysManufacturer");
            MUI_CSModel = CommLib.MUISetting.GetMUIString("t_SysModel");
            MUI_CSType = CommLib.MUISetting.GetMUIString("t_Type");
            MUI_BIOSVersion = CommLib.MUISetting.GetMUIString("t_BIOSVersion");
            MUI_BIOSDate = CommLib.MUISetting.GetMUIString("t_BIOSDate");
            MUI_BIOSSMBIOSVersion = CommLib.MUISetting.GetMUIString("t_SMBIOSVersion");
            MUI_BIOSSerialNumber = CommLib.MUISetting.GetMUIString("t_SerielNum");
            MUI_FirstBoot = CommLib.MUISetting.GetMUIString("t_SysFirsyBootTime");

            MUI_Hardware = CommLib.MUISetting.GetMUIString("t_HW");
            MUI_Type = CommLib.MUISetting.GetMUIString("t_Type");
            MUI_DeviceName = CommLib.MUISetting.GetMUIString("t_Device");
            MUI_Manufacture = CommLib.MUISetting.GetMUIString("t_Manufacturer");
            MUI_SysProfile_Item = CommLib.MUISetting.GetMUIString("t_Item");
            MUI_SysProfile_Value = CommLib.MUISetting.GetMUIString("t_Value");
            MUI_CPU = CommLib.MUISetting.GetMUIString("t_Processor");
            MUI_VGA = CommLib.MUISetting.GetMUIString("t_Graphic");
            MUI_RAM = CommLib.MUISetting.GetMUIString("t_Memory");
            MUI_HDD = CommLib.MUISetting.GetMUIString("t_HDD");
            MUI_ODD = CommLib.MUISetting.GetMUIString("t_ODD");
            MUI_NETWORK_LAN = CommLib.MUISetting.GetMUIString("t_LAN_Full");
            MUI_NETWORK_WLAN = CommLib.MUISetting.GetMUIString("t_WLAN_Full");
            MUI_NETWORK_3G = CommLib.MUISetting.GetMUIString("t_MobileBD");
            MUI_MODEM = CommLib.MUISetting.GetMUIString("t_Modem");
            MUI_BATTERY = CommLib.MUISetting.GetMUIString("t_Battery");
            MUI_BLUETOOTH = CommLib.MUISetting.GetMUIString("t_BT");
            MUI_CHIPSET = CommLib.MUISetting.GetMUIString("t_Chipset");
            MUI_SOUNDDEVICE = CommLib.MUISetting.GetMUIString("t_Sound");

            MUI_Software = CommLib.MUISetting.GetMUIString("t_SW");
            MUI_Hotfix = CommLib.MUISetting.GetMUIString("t_Hotfix");
            MUI_Name = CommLib.MUISetting.GetMUIString("t_Name");
            MUI_Publisher = CommLib.MUISetting.GetMUIString("t_Publisher");
            MUI_Version = CommLib.MUISetting.GetMUIString("t_Version");
            MUI_Date = CommLib.MUISetting.GetMUIString("t_InstallDate");
            MUI_SoftwareName = CommLib.MUISetting.GetMUIString("t_SWName");

            MUI_IntelAMT_Version = CommLib.MUISetting.GetMUIString("t_IntelAMTVersion");
            MUI_IntelAMT_UserName = CommLib.MUISetting.GetMUIString("t_UserName");
            MUI_IntelAMT_Password = CommLib.MUISetting.GetMUIString("t_Password");
            MUI_IntelAMT_IP = CommLib.MUISetting.GetMUIString("t_IP");
            MUI_IntelAMT_MAC = CommLib.MUISetting.GetMUIString("t_MAC");

            MUI_NA = CommLib.MUISetting.GetMUIString("t_NA");
            MUI_Edit = CommLib.MUISetting.GetMUIString("t_Edit");

            // The localized change text acts as a template: every Load method replaces the
            // substring "CPU" in it with the row's or category's label, so one string serves as
            // the tooltip heading for every item.
            MUI_Changed = CommLib.MUISetting.GetMUIString("t_CPUChnaged");
            MUI_SW_Installed = CommLib.MUISetting.GetMUIString("t_SoftwareInstalled");
            MUI_SW_Removed = CommLib.MUISetting.GetMUIString("t_SoftwareRemoved");
            MUI_Hotfix_Installed = CommLib.MUISetting.GetMUIString("t_HotfixInstalled");
            MUI_Hotfix_Removed = CommLib.MUISetting.GetMUIString("t_HotfixRemoved");
            MUI_Previous = CommLib.MUISetting.GetMUIString("t_PreviousStatus");
            MUI_Current = CommLib.MUISetting.GetMUIString("t_Current");
        }

        /// <summary>
        /// Field initializers run before the constructor body, so these English texts are already
        /// in place when GetMUIText overwrites them. They remain in use for any field GetMUIText
        /// does not assign.
        /// </summary>
        private string MUI_ComputerName = "Computer name";
        private string MUI_Save = "Save changes";

        private string MUI_SystemInfo = "System information";
        private string MUI_OSName = "OS name";
        private string MUI_OSVersion = "Version";
        private string MUI_OSManufacturer = "OS manufacturer";
        private string MUI_AssetTag = "Asset tag";
        private string MUI_OSCSName = "Computer name";
        private string MUI_CSManufacturer = "System manufacturer";
        private string MUI_CSModel = "System model";
        private string MUI_CSType = "System type";
        private string MUI_BIOSVersion = "BIOS version";
        private string MUI_BIOSDate = "BIOS date";
        private string MUI_BIOSSMBIOSVersion = "SMBIOS version";
        private string MUI_BIOSSerialNumber = "Serial number";
        private string MUI_FirstBoot = "System first boot time";

        private string MUI_Hardware = "Hardware";
        private string MUI_Type = "Type";
        private string MUI_DeviceName = "Device";
        private string MUI_Manufacture = "Manufacture";
        private string MUI_SysProfile_Item = "Item";
        private string MUI_SysProfile_Value = "Value";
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

        private string MUI_Software = "Software";
        private string MUI_Hotfix = "Hotfix";
        private string MUI_Name = "Name";
        private string MUI_Publisher = "Publisher";
        private string MUI_Version = "Version";
        private string MUI_Date = "Installed on";
        private string MUI_SoftwareName = "Software name";

        /// <summary>
        /// GetMUIText does not assign this field, so it always keeps this default text.
        /// </summary>
        private string MUI_IntelAMT = "Intel AMT";
        private string MUI_IntelAMT_Version = "Intel AMT version";
        private string MUI_IntelAMT_UserName = "Username";
        private string MUI_IntelAMT_Password = "Password";
        private string MUI_IntelAMT_IP = "IP address";
        private string MUI_IntelAMT_MAC = "MAC address";

        private string MUI_NA = "N/A";
        private string MUI_Edit = "Edit";

        /// <summary>
        /// This default contains no "CPU", so with it the Replace calls leave every tooltip heading
        /// as plain "changed".
        /// </summary>
        private string MUI_Changed = "changed";
        private string MUI_SW_Installed = "Software installed";
        private string MUI_SW_Removed = "Software removed";
        private string MUI_Hotfix_Installed = "Hotfix installed";
        private string MUI_Hotfix_Removed = "Hotfix removed";
        private string MUI_Previous = "Previous";
        private string MUI_Current = "Current";
        #endregion

        /// <summary>
        /// _name is the computer name the caller passed in. _UUID keys every database lookup, the
        /// asset file name and both messages sent to the service.
        /// </summary>
        private string _name = string.Empty;
        private string _UUID = string.Empty;

        /// <summary>
        /// Intel AMT settings read from the stored hardware in the constructor and handed to the
        /// AMT settings dialog. After an accepted edit, the dialog's username and password replace
        /// the last two.
        /// </summary>
        private string _AMT_Version = string.Empty;
        private string _AMT_Username = string.Empty;
        private string _AMT_Password = string.Empty;

        /// <summary>
        /// One brush shared by every row flagged as changed, across all four tabs.
        /// </summary>
        private System.Windows.Media.SolidColorBrush _RedColor = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Red);

        /// <summary>
        /// Bound as the ItemsSource of listView_SysInfo in the constructor. LoadSysInfo clears and
        /// refills it, and the collection's change notifications update the view.
        /// </summary>
        public ObservableCollection<ListViewItem_SysInfo> SysInfo_Collection
            = new ObservableCollection<ListViewItem_SysInfo>();

        /// <summary>
        /// Bound to listView_Hardware; LoadHardware clears and rebuilds it in category order.
        /// </summary>
        public ObservableCollection<ListViewItem_Hardware> Hardware_Collection
            = new ObservableCollection<ListViewItem_Hardware>();

        /// <summary>
        /// Bound to listView_Software; LoadSoftware clears and refills it, placing removed entries
        /// last.
        /// </summary>
        public ObservableCollection<ListViewItem_Software> Software_Collection
            = new ObservableCollection<ListViewItem_Software>();

        /// <summary>
        /// Hotfixes reuse the software row model; LoadHotfix explains how its three columns are
        /// filled.
        /// </summary>
        public ObservableCollection<ListViewItem_Software> Hotfix_Collection
            = new ObservableCollection<ListViewItem_Software>();

        /// <summary>
        /// rmtObj is the object whose ServerMessageReceived event delivers service replies;
        /// rmobj_Svc is the one used to send requests. Both are the instances held by Window1, not
        /// created here.
        /// </summary>
        ConRemotObj.RomoteObjClt rmtObj;
        ConRemotObj.RomoteObjSvr rmobj_Svc;

        /// <summary>
        /// Order matters here. InitializeComponent creates the named controls, and GetMUIText must
        /// run before any text is assigned. The collections are bound before LoadData fills them,
        /// and _UUID is stored before the asset check and the database reads that use it.
        /// </summary>
        public Window_Client_AgentDetail(string name, string UUID)
        {
            this.InitializeComponent();
            GetMUIText();

            // The window takes the main window's caption as its title.
            Title = Window1._Caption;

            #region ==============GUI==============
            // Binding before loading means each Clear and Add in the Load methods is reflected in
            // the view as it happens.
            this.listView_SysInfo.ItemsSource = SysInfo_Collection;
            this.listView_Hardware.ItemsSource = Hardware_Collection;
            this.listView_Software.ItemsSource = Software_Collection;
            this.listView_HotFix.ItemsSource = Hotfix_Collection;
            #endregion

            _name = name;
            _UUID = UUID;

            rmobj_Svc = Window1.rmobj_Server;
            rmtObj = Window1.rmtObj;

            // The title line starts with the name the caller passed in. After a completed save,
            // the reply handler replaces it with the computer name stored in the database.
            TextBlock_Name.Text = MUI_ComputerName + ": " + name;
            button_Save.Content = MUI_Save;
            // This button label is fetched directly by key rather than through a MUI field.
            button_IntelAMT.Content = CommLib.MUISetting.GetMUIString("t_W_EditIntelAMT");

            Tab_SysInfo.Header = MUI_SystemInfo;
            Tab_Hardware.Header = MUI_Hardware;
            Tab_Software.Header = MUI_Software;
            Tab_HotFix.Header = MUI_Hotfix;
            
            ColumnHeader_SysInfo_Item.Header = MUI_SysProfile_Item;
            ColumnHeader_SysInfo_Value.Header = MUI_SysProfile_Value;

            ColumnHeader_Hardware_Type.Header = MUI_Type;
            ColumnHeader_Hardware_DeviceName.Header = MUI_DeviceName;

            ColumnHeader_Software_Name.Header = MUI_Name;
            ColumnHeader_Software_Publisher.Header = MUI_Publisher;
            ColumnHeader_Software_Version.Header = MUI_Version;
            ColumnHeader_Software_Date.Header = MUI_Date;

            ColumnHeader_Hotfix_Name.Header = MUI_Name;
            // The second hotfix column shows each hotfix's description, which is stored in
            // Publisher, under the software-name heading.
            ColumnHeader_Hotfix_Publisher.Header = MUI_SoftwareName;
            ColumnHeader_Hotfix_Date.Header = MUI_Date;

            // BeginInit and EndInit bracket the property setup, as BitmapImage requires before it
            // loads the file.
            BitmapImage bitmap = new BitmapImage();
            bitmap.BeginInit();
            // With UriKind.Absolute, Window1._IamgePath plus the file name must form an absolute
            // URI. Otherwise the Uri constructor throws, and nothing here catches it.
            bitmap.UriSource = new Uri(Window1._IamgePath + @"categoryicon_clientmanagement_f.png", UriKind.Absolute);
            bitmap.EndInit();
            Image_Computer.Source = bitmap;

            #region ==============檢查是否有Asset Change==============
            try
            {
                Window1._Log.WriteLog(LogMgr.LogLevel.Debug, "[Window_Client_AgentDetail] constructer - check if asset change");
                // Save starts disabled and is enabled only when a change is pending. An exception
                // during the check therefore leaves it disabled, and the window shows database
                // data only.
                button_Save.IsEnabled = false;
                // A change counts as pending only when both conditions hold. An XML file named
                // after the UUID must exist in the AssetFile folder under the database path, and
                // the UUID must be in Window1's managed-agent list.
                if (System.IO.File.Exists(CommLib.CommDef.DBPath() + @"\AssetFile\" + _UUID + ".xml") && Window1._Managed_AgList.ContainsKey(_UUID))
                {
                    _IsAssetChanged = true;
                    button_Save.IsEnabled = true;
                }
            }
            catch (Exception ex)
            {
                // The error is logged with its message and source; construction continues with the
                // flag still false.
                Window1._Log.WriteLog(LogMgr.LogLevel.Error, "[Window_Client_AgentDetail] constructer - check if asset change:" + ex.Message + ex.Source);
            }
            #endregion

            // Hardware is read from the database here only to obtain the Intel AMT settings.
            // LoadHardware reads it again for display.
            Hardware hw = new Hardware();
            IHardwareMgr MgrHW = BRAVATRAFactory.CreateHardwareMgr(CommLib.CommDef.DBPath(), _UUID);
            // Gets fills hw through the ref parameter.
            MgrHW.Gets(ref hw);

            // Cleared before reading, so a failed read below leaves empty settings rather than
            // leftovers.
            _AMT_Version = string.Empty;
            _AMT_Username = string.Empty;
            _AMT_Password = string.Empty;
            try
            {
                // Only the first AMT entry is used. If the collection exists but is empty, the [0]
                // index throws, and the empty catch leaves all three settings empty.
                if (hw.intelamts != null)
                {
                    _AMT_Version = hw.intelamts[0].Version;
                    _AMT_Username = hw.intelamts[0].UserName;
                    _AMT_Password = hw.intelamts[0].Password;
                }
            }
            catch { }

            // Runs last, once _IsAssetChanged, the bindings and the AMT settings are all in place.
            LoadData();
        }

        /// <summary>
        /// Returns the first address in the local host's DNS entry, or the argument unchanged when
        /// the lookup throws or lists no address. The loop breaks after one pass, so it only ever
        /// takes the first element.
        /// </summary>
        private string GetLocalIP(string IP)
        {
            string strIp = IP;
            try
            {
                IPHostEntry IPHost = System.Net.Dns.GetHostByName(Dns.GetHostName());
                IPAddress[] addr = IPHost.AddressList;
                foreach (IPAddress ip in addr)
                {
                    strIp = ip.ToString();
                    break;
                }
            }
            catch (Exception) { }

            return strIp;
        }

        /// <summary>
        /// Inserts a dash after every second character and drops a trailing dash. For
        /// "001A2B3C4D5E" the loop builds "00-1A-2B-3C-4D-5E-", and the final step trims it to
        /// "00-1A-2B-3C-4D-5E". An odd-length input such as "ABC" gives "AB-C", and an empty string
        /// stays empty.
        /// </summary>
        public string ConvertMACToReadFormat(string _MAC)
        {
            string fixMAC = string.Empty;
            int count = 0;
            foreach (char c in _MAC)
            {
                fixMAC += c;

                // count alternates 0, 1, 0, 1 and so on, so a dash follows the 2nd, 4th, 6th and
                // every later even-position character.
                if (1 == count)
                {
                    count = 0;
                    fixMAC += "-";
                }
                else
                    ++count;
            }
            // An even-length input always ends with a loop-added dash, which is removed here. The
            // length check keeps an empty result away from Remove.
            if (fixMAC.Length > 0)
                if (fixMAC.LastIndexOf("-") == fixMAC.Length - 1)
                    fixMAC = fixMAC.Remove(fixMAC.Length - 1);

            return fixMAC;
        }

        /// <summary>
        /// Starts from a fresh AssetInfo, fills it from the pending asset file when a change is
        /// flagged, and passes the same object to all four loaders. Because the flag is settled
        /// before any loader runs, the four tabs always agree on whether they show file data or
        /// database data.
        /// </summary>
        private void LoadData()
        {
            AssColEng.AssetInfo _assInfo_New = new AssColEng.AssetInfo(true);

            if (_IsAssetChanged)
            {
                XMLParser.XMLParserEng gAssetInfoxml = new XMLParser.XMLParserEng(true);
                // The file is looked up by UUID in the same AssetFile folder the constructor
                // checked. If ReadAssetInfo reports failure, clearing the flag makes every loader
                // show database data with no red rows.
                if (!gAssetInfoxml.ReadAssetInfo(CommLib.CommDef.DBPath() + @"\AssetFile", _UUID, ref _assInfo_New))
                    _IsAssetChanged = false;
            }

            // Each loader clears and rebuilds its own collection, which lets the reply handler
            // call LoadData again after a save to refresh every tab.
            LoadSysInfo(_assInfo_New);
            LoadHardware(_assInfo_New); //比較目前的與上次的, 如果硬體發生異動，請以紅色font顯示
            LoadSoftware(_assInfo_New);
            LoadHotfix(_assInfo_New);
        }

        /// <summary>
        /// Builds thirteen rows in a fixed order, from OS name to asset tag. Values come from the
        /// asset file when a change is pending, otherwise from the first stored configuration. When
        /// pending, each row whose file value differs from the database value turns red. Its
        /// tooltip has five lines: the heading, "Previous:", the old value, "Current:" and the new
        /// value.
        /// </summary>
        private void LoadSysInfo(AssColEng.AssetInfo _assInfo_New)
        {
            List<SysConfiguration> _Listsysconf = new List<SysConfiguration>();
            AssColEng.AssetInfo _assInfo_DB = new AssColEng.AssetInfo(true);

            ISysConfiguration ISYS = BRAVATRAFactory.CreateSysConfiguration(Window1._DBPath, _UUID);
            ISYS.GetSysConfigurations(ref _Listsysconf);
            // Returns before clearing, so when the database holds no configuration the tab keeps
            // whatever rows it had (none on first load), even if an asset file was read.
            if (_Listsysconf.Count <= 0)
                return;

            this.SysInfo_Collection.Clear();

            SysConfiguration _sysconf_New = _assInfo_New.SysConfiguration;
            // Only the first stored configuration is shown and compared; any further entries are
            // ignored.
            SysConfiguration _sysconf_DB = _Listsysconf[0];
            SysConfiguration _sysconf = new SysConfiguration();
            // _sysconf is the displayed source, while _sysconf_New and _sysconf_DB are the two
            // sides of every comparison below.
            if (_IsAssetChanged) _sysconf = _sysconf_New;
            else _sysconf = _sysconf_DB;


            ListViewItem_SysInfo item = new ListViewItem_SysInfo() { Item = MUI_OSName, Info = _sysconf.osname, };
            if (_IsAssetChanged && !_sysconf_New.osname.Equals(_sysconf_DB.osname))
            {
                item.ForeColor = _RedColor;
                // The heading is MUI_Changed with "CPU" replaced by the OS-name label. Example:
                // with "A" stored and "B" in the file, the tooltip lines read heading,
                // "Previous:", "A", "Current:", "B".
                item.ToolTip =
                    string.Format("{0}\n{1}:\n{2}\n{3}:\n{4}",
                    MUI_Changed.Replace("CPU", MUI_OSName), MUI_Previous, _sysconf_DB.osname, MUI_Current, _sysconf_New.osname);
            }
            SysInfo_Collection.Add(item);
            item = new ListViewItem_SysInfo() { Item = MUI_OSVersion, Info = _sysconf.osversion, };
            if (_IsAssetChanged && !_sysconf_New.osversion.Equals(_sysconf_DB.osversion))
            {
                item.ForeColor = _RedColor;
                item.ToolTip =
                    string.Format("{0}\n{1}:\n{2}\n{3}:\n{4}",
                    MUI_Changed.Replace("CPU", MUI_OSVersion), MUI_Previous, _sysconf_DB.osversion, MUI_Current, _sysconf_New.osversion);
            }
            SysInfo_Collection.Add(item);
            item = new ListViewItem_SysInfo() { Item = MUI_OSManufacturer, Info = _sysconf.osmanufacturer, };
            if (_IsAssetChanged && !_sysconf_New.osmanufacturer.Equals(_sysconf_DB.osmanufacturer))
            {
                item.ForeColor = _RedColor;
                item.ToolTip =
                    string.Format("{0}\n{1}:\n{2}\n{3}:\n{4}",
                    MUI_Changed.Replace("CPU", MUI_OSManufacturer), MUI_Previous, _sysconf_DB.osmanufacturer, MUI_Current, _sysconf_New.osmanufacturer);
            }
            SysInfo_Collection.Add(item);
            item = new ListViewItem_SysInfo() { Item = MUI_OSCSName, Info = _sysconf.oscsname, };
            if (_IsAssetChanged && !_sysconf_New.oscsname.Equals(_sysconf_DB.oscsname))
            {
                item.ForeColor = _RedColor;
                item.ToolTip =
                    string.Format("{0}\n{1}:\n{2}\n{3}:\n{4}",
                    MUI_Changed.Replace("CPU", MUI_OSCSName), MUI_Previous, _sysconf_DB.oscsname, MUI_Current, _sysconf_New.oscsname);
            }
            SysInfo_Collection.Add(item);
            item = new ListViewItem_SysInfo() { Item = MUI_CSManufacturer, Info = _sysconf.csmanufacturer, };
            if (_IsAssetChanged && !_sysconf_New.csmanufacturer.Equals(_sysconf_DB.csmanufacturer))
            {
                item.ForeColor = _RedColor;
                item.ToolTip =
                    string.Format("{0}\n{1}:\n{2}\n{3}:\n{4}",
                    MUI_Changed.Replace("CPU", MUI_CSManufacturer), MUI_Previous, _sysconf_DB.csmanufacturer, MUI_Current, _sysconf_New.csmanufacturer);
            }
            SysInfo_Collection.Add(item);
            item = new ListViewItem_SysInfo() { Item = MUI_CSModel, Info = _sysconf.csmodel, };
            if (_IsAssetChanged && !_sysconf_New.csmodel.Equals(_sysconf_DB.csmodel))
            {
                item.ForeColor = _RedColor;
                item.ToolTip =
                    string.Format("{0}\n{1}:\n{2}\n{3}:\n{4}",
                    MUI_Changed.Replace("CPU", MUI_CSModel), MUI_Previous, _sysconf_DB.csmodel, MUI_Current, _sysconf_New.csmodel);
            }
            SysInfo_Collection.Add(item);
            item = new ListViewItem_SysInfo() { Item = MUI_CSType, Info = _sysconf.cssystemtype, };
            if (_IsAssetChanged && !_sysconf_New.cssystemtype.Equals(_sysconf_DB.cssystemtype))
            {
                item.ForeColor = _RedColor;
                item.ToolTip =
                    string.Format("{0}\n{1}:\n{2}\n{3}:\n{4}",
                    MUI_Changed.Replace("CPU", MUI_CSType), MUI_Previous, _sysconf_DB.cssystemtype, MUI_Current, _sysconf_New.cssystemtype);
            }
            SysInfo_Collection.Add(item);
            // BIOS version is shown as the trimmed BIOS manufacturer, a space, then
            // biossmbiosversion. The same text is built for both sources and compared as a whole
            // string.
            item = new ListViewItem_SysInfo() { Item = MUI_BIOSVersion, Info = _sysconf.biosmanufacturer.Trim() + " " + _sysconf.biossmbiosversion, };
            if (_IsAssetChanged)
            {
                // In this branch _sysconf is the file's configuration, so strNew and the displayed
                // Info are the same text.
                string strNew = _sysconf.biosmanufacturer.Trim() + " " + _sysconf.biossmbiosversion;
                string strDB = _sysconf_DB.biosmanufacturer.Trim() + " " + _sysconf_DB.biossmbiosversion;
                if (!strNew.Equals(strDB))
                {
                    item.ForeColor = _RedColor;
                    item.ToolTip =
                        string.Format("{0}\n{1}:\n{2}\n{3}:\n{4}",
                        MUI_Changed.Replace("CPU", MUI_BIOSVersion), MUI_Previous, strDB, MUI_Current, strNew);
                }
            }
            SysInfo_Collection.Add(item);
            // biosreleasedate is read as fixed-width digits: four for the year, then two each for
            // month, day, hour, minute and second. "20100315123045" becomes 2010-03-15 12:30:45,
            // shown in the current culture's format. A string too short, a non-numeric part or an
            // impossible date throws, and the raw string is shown instead. For example, "2010"
            // fails at Remove(2) on the empty remainder.
            string systimeNew = string.Empty;
            try
            {
                string Year = _sysconf.biosreleasedate.Remove(4);
                string Month = _sysconf.biosreleasedate.Remove(0, 4).Remove(2);
                string Day = _sysconf.biosreleasedate.Remove(0, 6).Remove(2);
                string Hour = _sysconf.biosreleasedate.Remove(0, 8).Remove(2);
                string Minute = _sysconf.biosreleasedate.Remove(0, 10).Remove(2);
                string Second = _sysconf.biosreleasedate.Remove(0, 12).Remove(2);
                DateTime localTime = new DateTime(Convert.ToInt32(Year), Convert.ToInt32(Month), Convert.ToInt32(Day), Convert.ToInt32(Hour), Convert.ToInt32(Minute), Convert.ToInt32(Second));
                systimeNew = localTime.ToString();
            }
            catch (Exception) { systimeNew = _sysconf.biosreleasedate; }
            item = new ListViewItem_SysInfo() { Item = MUI_BIOSDate, Info = systimeNew, };
            if (_IsAssetChanged)
            {
                // The stored date goes through the same conversion, so when both parse they are
                // compared as text in the same culture format.
                string systimeDB = string.Empty;
                try
                {
                    string Year = _sysconf_DB.biosreleasedate.Remove(4);
                    string Month = _sysconf_DB.biosreleasedate.Remove(0, 4).Remove(2);
                    string Day = _sysconf_DB.biosreleasedate.Remove(0, 6).Remove(2);
                    string Hour = _sysconf_DB.biosreleasedate.Remove(0, 8).Remove(2);
                    string Minute = _sysconf_DB.biosreleasedate.Remove(0, 10).Remove(2);
                    string Second = _sysconf_DB.biosreleasedate.Remove(0, 12).Remove(2);
                    DateTime localTime = new DateTime(Convert.ToInt32(Year), Convert.ToInt32(Month), Convert.ToInt32(Day), Convert.ToInt32(Hour), Convert.ToInt32(Minute), Convert.ToInt32(Second));
                    systimeDB = localTime.ToString();
                }
                catch (Exception) { systimeDB = _sysconf_DB.biosreleasedate; }
                if (!systimeNew.Equals(systimeDB))
                {
                    item.ForeColor = _RedColor;
                    item.ToolTip =
                        string.Format("{0}\n{1}:\n{2}\n{3}:\n{4}",
                        MUI_Changed.Replace("CPU", MUI_BIOSDate), MUI_Previous, systimeDB, MUI_Current, systimeNew);
                }
            }
            SysInfo_Collection.Add(item);
            // SMBIOS version is the major and minor numbers joined by a dot; for example 2 and 6
            // give "2.6".
            item = new ListViewItem_SysInfo() { Item = MUI_BIOSSMBIOSVersion, Info = _sysconf.biossmbiosmajorversion + "." + _sysconf.biossmbiosminorversion };
            if (_IsAssetChanged)
            {
                string strNew = _sysconf.biossmbiosmajorversion + "." + _sysconf.biossmbiosminorversion;
                string strDB = _sysconf_DB.biossmbiosmajorversion + "." + _sysconf_DB.biossmbiosminorversion;
                if (!strNew.Equals(strDB))
                {
                    item.ForeColor = _RedColor;
                    item.ToolTip =
                        string.Format("{0}\n{1}:\n{2}\n{3}:\n{4}",
                        MUI_Changed.Replace("CPU", MUI_BIOSSMBIOSVersion), MUI_Previous, strDB, MUI_Current, strNew);
                }
            }
            SysInfo_Collection.Add(item);
            item = new ListViewItem_SysInfo() { Item = MUI_BIOSSerialNumber, Info = _sysconf.SerialNumber, };
            // This row compares _sysconf, which is the file's configuration whenever this branch
            // runs.
            if (_IsAssetChanged && !_sysconf.SerialNumber.Equals(_sysconf_DB.SerialNumber))
            {
                item.ForeColor = _RedColor;
                item.ToolTip =
                    string.Format("{0}\n{1}:\n{2}\n{3}:\n{4}",
                    MUI_Changed.Replace("CPU", MUI_BIOSSerialNumber), MUI_Previous, _sysconf_DB.SerialNumber, MUI_Current, _sysconf.SerialNumber);
            }
            SysInfo_Collection.Add(item);
            item = new ListViewItem_SysInfo() { Item = MUI_FirstBoot, };
            // A first-boot date in year 1, month 1, day 1 is treated as not recorded and shown as
            // N/A. Otherwise only the date part is shown, as yyyy/MM/dd with invariant culture, so
            // it does not vary with the user's locale.
            if (1 == _sysconf.FirstBootTime.Year && 1 == _sysconf.FirstBootTime.Month && 1 == _sysconf.FirstBootTime.Day)
                item.Info = MUI_NA;
            else
                item.Info = _sysconf.FirstBootTime.ToString("yyyy/MM/dd", System.Globalization.DateTimeFormatInfo.InvariantInfo);
            if (_IsAssetChanged)
            {
                // DateTime.Equals compares the full value, time of day included, while both
                // tooltip texts show only the date.
                if (!_sysconf.FirstBootTime.Equals(_sysconf_DB.FirstBootTime))
                {
                    string strDB = string.Empty;
                    if (1 == _sysconf_DB.FirstBootTime.Year && 1 == _sysconf_DB.FirstBootTime.Month && 1 == _sysconf_DB.FirstBootTime.Day)
                        strDB = MUI_NA;
                    else
                        strDB = _sysconf_DB.FirstBootTime.ToString("yyyy/MM/dd", System.Globalization.DateTimeFormatInfo.InvariantInfo);

                    item.ForeColor = _RedColor;
                    item.ToolTip =
                        string.Format("{0}\n{1}:\n{2}\n{3}:\n{4}",
                        MUI_Changed.Replace("CPU", MUI_FirstBoot), MUI_Previous, strDB, MUI_Current, item.Info);
                }
            }
            SysInfo_Collection.Add(item);
            // Asset tag is added last, after first boot time.
            item = new ListViewItem_SysInfo() { Item = MUI_AssetTag, Info = _sysconf.AssetTag, };
            if (_IsAssetChanged && !_sysconf_New.AssetTag.Equals(_sysconf_DB.AssetTag))
            {
                item.ForeColor = _RedColor;
                item.ToolTip =
                    string.Format("{0}\n{1}:\n{2}\n{3}:\n{4}",
                    MUI_Changed.Replace("CPU", MUI_AssetTag), MUI_Previous, _sysconf_DB.AssetTag, MUI_Current, _sysconf_New.AssetTag);
            }
            SysInfo_Collection.Add(item);
        }

        /// <summary>
        /// Lists devices by category in a fixed order: CPU, RAM, graphics, chipset, hard disk,
        /// optical drive, network, modem, Bluetooth, sound and battery. With a change pending, each
        /// category's file and database devices are folded into a signature string and a
        /// newline-joined name list. Differing signatures turn every row of that category red with
        /// one shared tooltip. An empty category still gets an N/A row, except networks when no
        /// split comparison is made.
        /// </summary>
        private void LoadHardware(AssColEng.AssetInfo _assInfo_New)
        {
            Hardware hw = new Hardware();
            Hardware hw_New = _assInfo_New.Hardware;
            Hardware hw_DB = new Hardware();
            IHardwareMgr MgrHW = BRAVATRAFactory.CreateHardwareMgr(CommLib.CommDef.DBPath(), _UUID);
            // The database copy is always read. It is the display source when nothing is pending
            // and the baseline for every comparison when something is.
            MgrHW.Gets(ref hw_DB);
            this.Hardware_Collection.Clear();
            // hw refers to whichever source is displayed; every row below is built from it.
            if (_IsAssetChanged) hw = hw_New;
            else hw = hw_DB;

            ListViewItem_Hardware item;

            #region CPU
            bool _CPU_Changed_Flag = false; //CPU 需比較目前的與上次的
            string _CPU_Changed_Info = string.Empty;

            if (_IsAssetChanged)
            {
                // These locals are declared per category, so each signature and name list starts
                // empty.
                string Info_New = string.Empty;
                string Info_DB = string.Empty;
                string _name_New = string.Empty;
                string _name_DB = string.Empty;

                // The signature is each CPU's fields concatenated in list order, so the same CPUs
                // listed in another order also count as changed. Names are joined with newlines
                // for the tooltip, or N/A when the list is empty. Example: two CPUs named X give
                // the name text "X\nX".
                if (hw_New.cpus.Count > 0)
                {
                    foreach (CPU cpu in hw_New.cpus)
                    {
                        Info_New += cpu.ID
                            + cpu.manufacturer
                            + cpu.maxclockspeed
                            + cpu.name
                            + cpu.numberofcores
                            + cpu.numberoflogicalprocessores
                            + cpu.type;

                        if (string.IsNullOrEmpty(_name_New))
                            _name_New = cpu.name;
                        else
                            _name_New = _name_New + "\n" + cpu.name;
                    }
                }
                else
                    _name_New = MUI_NA;

                // An empty database list yields an empty signature and N/A names, so CPUs that
                // appear where none were stored are flagged.
                if (hw_DB.cpus.Count > 0)
                {
                    foreach (CPU cpu in hw_DB.cpus)
                    {
                        Info_DB += cpu.ID
                            + cpu.manufacturer
                            + cpu.maxclockspeed
                            + cpu.name
                            + cpu.numberofcores
                            + cpu.numberoflogicalprocessores
                            + cpu.type;

                        if (string.IsNullOrEmpty(_name_DB))
                            _name_DB = cpu.name;
                        else
                            _name_DB = _name_DB + "\n" + cpu.name;
                    }
                }
                else
                    _name_DB = MUI_NA;

                // Only the signatures decide the flag. The tooltip can therefore show identical
                // name lists when a field other than the name changed, such as clock speed or core
                // count.
                if (!Info_New.Equals(Info_DB))
                {
                    _CPU_Changed_Flag = true;
                    _CPU_Changed_Info = string.Format("{0}\n{1}:\n{2}\n{3}:\n{4}",
                        MUI_Changed.Replace("CPU", MUI_CPU), MUI_Previous, _name_DB, MUI_Current, _name_New);
                }
            }


            // Every CPU row gets the same flag and tooltip, so one changed CPU colours them all.
            if (hw.cpus.Count > 0)
            {
                foreach (CPU cpu in hw.cpus)
                {
                    item = new ListViewItem_Hardware()
                    {
                        Type = MUI_CPU,
                        DeviceName = cpu.name,
                    };
                    if (_CPU_Changed_Flag)
                    {
                        item.ForeColor = _RedColor;
                        item.ToolTip = _CPU_Changed_Info;
                    }
                    Hardware_Collection.Add(item);
                }
            }
            else
            {
                // The N/A row can still be red when the file lists no CPUs but the database had
                // some.
                item = new ListViewItem_Hardware() { Type = MUI_CPU, DeviceName = MUI_NA, };
                if (_CPU_Changed_Flag)
                {
                    item.ForeColor = _RedColor;
                    item.ToolTip = _CPU_Changed_Info;
                }
                Hardware_Collection.Add(item);
            }
            #endregion

            #region RAM
            // RAM is one summary row. Capacities are summed in bytes and shifted right by 30,
            // which divides by 2^30 and truncates. Example: 4294967296 + 2147483648 = 6442450944
            // bytes gives 6 GB, while a single 1610612736-byte module gives 1 GB.
            string strRam_New = string.Empty;
            string strRam_DB = string.Empty;
            ulong RamSize = 0;
            foreach (RAM ram in hw.rams)
            {
                strRam_New += ram.capacity
                        + ram.partNumber
                        + ram.serialNumber
                        + ram.speed;

                // A capacity that Convert.ToUInt64 rejects is left out of the total, but it still
                // takes part in the signature built above.
                try
                {
                    ulong tmpsize = Convert.ToUInt64(ram.capacity);
                    RamSize += tmpsize;
                }
                catch { }
            }
            RamSize >>= 30;

            bool _ram_Changed_Flag = false; //ram 需比較目前的與上次的
            string _ram_Changed_Info = string.Empty;

            // strRam_New was built from hw, which is the file's data whenever this branch runs.
            if (_IsAssetChanged)
            {
                ulong RamSize_DB = 0;
                foreach (RAM ram in hw_DB.rams)
                {
                    strRam_DB += ram.capacity
                            + ram.partNumber
                            + ram.serialNumber
                            + ram.speed;

                    try
                    {
                        ulong tmpsize = Convert.ToUInt64(ram.capacity);
                        RamSize_DB += tmpsize;
                    }
                    catch { }
                }
                // The database total is truncated the same way, so both tooltip figures are whole
                // GB.
                RamSize_DB >>= 30;

                // Part number, serial number and speed are in the signature, so swapping a module
                // for one of equal size is flagged even though the tooltip shows the same GB
                // figure twice.
                if (!strRam_New.Equals(strRam_DB))
                {
                    _ram_Changed_Flag = true;
                    _ram_Changed_Info = string.Format("{0}\n{1}:\n{2}\n{3}:\n{4}",
                        MUI_Changed.Replace("CPU", MUI_RAM), MUI_Previous, RamSize_DB.ToString() + " GB", MUI_Current, RamSize.ToString() + " GB");
                }
            }

            // This row is always added, showing "0 GB" when there are no modules.
            item = new ListViewItem_Hardware() { Type = MUI_RAM, DeviceName = RamSize.ToString() + " GB", };
            if (_ram_Changed_Flag)
            {
                item.ForeColor = _RedColor;
                item.ToolTip = _ram_Changed_Info;
            }
            Hardware_Collection.Add(item);
            #endregion

            #region VGA
            bool _vga_Changed_Flag = false; //VGA 需比較目前的與上次的
            string _vga_Changed_Info = string.Empty;

            if (_IsAssetChanged)
            {
                string Info_New = string.Empty;
                string Info_DB = string.Empty;
                string _name_New = string.Empty;
                string _name_DB = string.Empty;

                // The graphics signature uses adapter compatibility, adapter RAM and name; the
                // tooltip lists names only.
                if (hw_New.vgas.Count > 0)
                {
                    foreach (VGA vga in hw_New.vgas)
                    {
                        Info_New += vga.adaptercompatibility
                                + vga.adapterram
                                + vga.name;

                        if (string.IsNullOrEmpty(_name_New))
                            _name_New = vga.name;
                        else
                            _name_New = _name_New + "\n" + vga.name;
                    }
                }
                else
                    _name_New = MUI_NA;

                if (hw_DB.vgas.Count > 0)
                {
                    foreach (VGA vga in hw_DB.vgas)
                    {
                        Info_DB += vga.adaptercompatibility
                                + vga.adapterram
                                + vga.name;

                        if (string.IsNullOrEmpty(_name_DB))
                            _name_DB = vga.name;
                        else
                            _name_DB = _name_DB + "\n" + vga.name;
                    }
                }
                else
                    _name_DB = MUI_NA;

                if (!Info_New.Equals(Info_DB))
                {
                    _vga_Changed_Flag = true;
                    _vga_Changed_Info = string.Format("{0}\n{1}:\n{2}\n{3}:\n{4}",
                        MUI_Changed.Replace("CPU", MUI_VGA), MUI_Previous, _name_DB, MUI_Current, _name_New);
                }
            }

            // Graphics rows show the adapter compatibility text in the manufacturer column. The
            // N/A row fills both columns with N/A.
            if (hw.vgas.Count > 0)
            {
                foreach (VGA vga in hw.vgas)
                {
                    item = new ListViewItem_Hardware()
                    {
                        Type = MUI_VGA,
                        DeviceName = vga.name,
                        Manufacture = vga.adaptercompatibility,
                    };
                    if (_vga_Changed_Flag)
                    {
                        item.ForeColor = _RedColor;
                        item.ToolTip = _vga_Changed_Info;
                    }
                    Hardware_Collection.Add(item);
                }
            }
            else
            {
                item = new ListViewItem_Hardware() { Type = MUI_VGA, DeviceName = MUI_NA, Manufacture = MUI_NA, };
                if (_vga_Changed_Flag)
                {
                    item.ForeColor = _RedColor;
                    item.ToolTip = _vga_Changed_Info;
                }
                Hardware_Collection.Add(item);
            }
            #endregion

            #region Chipset
            bool _chipset_Changed_Flag = false; //chipset 需比較目前的與上次的
            string _chipset_Changed_Info = string.Empty;

            if (_IsAssetChanged)
            {
                string Info_New = string.Empty;
                string Info_DB = string.Empty;
                string _name_New = string.Empty;
                string _name_DB = string.Empty;

                // Chipsets, Bluetooth devices and batteries are compared by name alone.
                if (hw_New.chipsets.Count > 0)
                {
                    foreach (CHIPSET chipset in hw_New.chipsets)
                    {
                        Info_New += chipset.name;

                        if (string.IsNullOrEmpty(_name_New))
                            _name_New = chipset.name;
                        else
                            _name_New = _name_New + "\n" + chipset.name;
                    }
                }
                else
                    _name_New = MUI_NA;

                if (hw_DB.chipsets.Count > 0)
                {
                    foreach (CHIPSET chipset in hw_DB.chipsets)
                    {
                        Info_DB += chipset.name;

                        if (string.IsNullOrEmpty(_name_DB))
                            _name_DB = chipset.name;
                        else
                            _name_DB = _name_DB + "\n" + chipset.name;
                    }
                }
                else
                    _name_DB = MUI_NA;

                if (!Info_New.Equals(Info_DB))
                {
                    _chipset_Changed_Flag = true;
                    _chipset_Changed_Info = string.Format("{0}\n{1}:\n{2}\n{3}:\n{4}",
                        MUI_Changed.Replace("CPU", MUI_CHIPSET), MUI_Previous, _name_DB, MUI_Current, _name_New);
                }
            }

            if (hw.chipsets.Count > 0)
            {
                foreach (CHIPSET chipset in hw.chipsets)
                {
                    item = new ListViewItem_Hardware()
                    {
                        Type = MUI_CHIPSET,
                        DeviceName = chipset.name,
                    };
                    if (_chipset_Changed_Flag)
                    {
                        item.ForeColor = _RedColor;
                        item.ToolTip = _chipset_Changed_Info;
                    }
                    Hardware_Collection.Add(item);
                }
            }
            else
            {
                item = new ListViewItem_Hardware() { Type = MUI_CHIPSET, DeviceName = MUI_NA, };
                if (_chipset_Changed_Flag)
                {
                    item.ForeColor = _RedColor;
                    item.ToolTip = _chipset_Changed_Info;
                }
                Hardware_Collection.Add(item);
            }
            #endregion

            #region HDD
            bool _hdd_Changed_Flag = false; //Hdd 需比較目前的與上次的
            string _hdd_Changed_Info = string.Empty;

            if (_IsAssetChanged)
            {
                string Info_New = string.Empty;
                string Info_DB = string.Empty;
                string _name_New = string.Empty;
                string _name_DB = string.Empty;

                // Hard disks are named "caption (interface type)" in both the tooltip and the
                // rows. The signature also includes serial number and size, which are not
                // displayed.
                if (hw_New.hdds.Count > 0)
                {
                    foreach (HDD hdd in hw_New.hdds)
                    {
                        Info_New += hdd.caption
                            + hdd.interfacetype
                            + hdd.serialNumber
                            + hdd.size;

                        if (string.IsNullOrEmpty(_name_New))
                            _name_New = string.Format("{0} ({1})", hdd.caption, hdd.interfacetype);
                        else
                            _name_New = _name_New + "\n" + string.Format("{0} ({1})", hdd.caption, hdd.interfacetype);
                    }
                }
                else
                    _name_New = MUI_NA;

                if (hw_DB.hdds.Count > 0)
                {
                    foreach (HDD hdd in hw_DB.hdds)
                    {
                        Info_DB += hdd.caption
                            + hdd.interfacetype
                            + hdd.serialNumber
                            + hdd.size;

                        if (string.IsNullOrEmpty(_name_DB))
                            _name_DB = string.Format("{0} ({1})", hdd.caption, hdd.interfacetype);
                        else
                            _name_DB = _name_DB + "\n" + string.Format("{0} ({1})", hdd.caption, hdd.interfacetype);
                    }
                }
                else
                    _name_DB = MUI_NA;

                if (!Info_New.Equals(Info_DB))
                {
                    _hdd_Changed_Flag = true;
                    _hdd_Changed_Info = string.Format("{0}\n{1}:\n{2}\n{3}:\n{4}",
                        MUI_Changed.Replace("CPU", MUI_HDD), MUI_Previous, _name_DB, MUI_Current, _name_New);
                }
            }

            if (hw.hdds.Count > 0)
            {
                foreach (HDD hdd in hw.hdds)
                {
                    item = new ListViewItem_Hardware() { Type = MUI_HDD, DeviceName = string.Format("{0} ({1})", hdd.caption, hdd.interfacetype), };
                    if (_hdd_Changed_Flag)
                    {
                        item.ForeColor = _RedColor;
                        item.ToolTip = _hdd_Changed_Info;
                    }
                    Hardware_Collection.Add(item);
                }
            }
            else
            {
                item = new ListViewItem_Hardware() { Type = MUI_HDD, DeviceName = MUI_NA, };
                if (_hdd_Changed_Flag)
                {
                    item.ForeColor = _RedColor;
                    item.ToolTip = _hdd_Changed_Info;
                }
                Hardware_Collection.Add(item);
            }
            #endregion

            #region ODD
            bool _odd_Changed_Flag = false; //Odd 需比較目前的與上次的
            string _odd_Changed_Info = string.Empty;

            if (_IsAssetChanged)
            {
                string Info_New = string.Empty;
                string Info_DB = string.Empty;
                string _name_New = string.Empty;
                string _name_DB = string.Empty;

                // Optical drives are named "name (media type)"; the signature adds the serial
                // number.
                if (hw_New.odds.Count > 0)
                {
                    foreach (ODD odd in hw_New.odds)
                    {
                        Info_New += odd.mediatype
                                + odd.name
                                + odd.serialNumber;

                        if (string.IsNullOrEmpty(_name_New))
                            _name_New = string.Format("{0} ({1})", odd.name, odd.mediatype);
                        else
                            _name_New = _name_New + "\n" + string.Format("{0} ({1})", odd.name, odd.mediatype);
                    }
                }
                else
                    _name_New = MUI_NA;

                if (hw_DB.odds.Count > 0)
                {
                    foreach (ODD odd in hw_DB.odds)
                    {
                        Info_DB += odd.mediatype
                                + odd.name
                                + odd.serialNumber;

                        if (string.IsNullOrEmpty(_name_DB))
                            _name_DB = string.Format("{0} ({1})", odd.name, odd.mediatype);
                        else
                            _name_DB = _name_DB + "\n" + string.Format("{0} ({1})", odd.name, odd.mediatype);
                    }
                }
                else
                    _name_DB = MUI_NA;

                if (!Info_New.Equals(Info_DB))
                {
                    _odd_Changed_Flag = true;
                    _odd_Changed_Info = string.Format("{0}\n{1}:\n{2}\n{3}:\n{4}",
                        MUI_Changed.Replace("CPU", MUI_ODD), MUI_Previous, _name_DB, MUI_Current, _name_New);
                }
            }

            if (hw.odds.Count > 0)
            {
                foreach (ODD odd in hw.odds)
                {
                    item = new ListViewItem_Hardware() { Type = MUI_ODD, DeviceName = string.Format("{0} ({1})", odd.name, odd.mediatype), };
                    if (_odd_Changed_Flag)
                    {
                        item.ForeColor = _RedColor;
                        item.ToolTip = _odd_Changed_Info;
                    }
                    Hardware_Collection.Add(item);
                }
            }
            else
            {
                item = new ListViewItem_Hardware() { Type = MUI_ODD, DeviceName = MUI_NA, };
                if (_odd_Changed_Flag)
                {
                    item.ForeColor = _RedColor;
                    item.ToolTip = _odd_Changed_Info;
                }
                Hardware_Collection.Add(item);
            }
            #endregion

            #region NETWORK
            // The split view below is used only when a change is pending and the two network
            // collections are not equal by their own type's Equals. Otherwise the else branch
            // lists hw's adapters without any comparison.
            if (_IsAssetChanged && !hw_New.networks.Equals(hw_DB.networks))
            {
                // One list per adapter type per source. The file lists decide which rows appear;
                // the database lists only feed the comparison.
                List<NETWORK> lan_New = new List<NETWORK>();
                List<NETWORK> wlan_New = new List<NETWORK>();
                List<NETWORK> mb3g_New = new List<NETWORK>();
                List<NETWORK> lan_DB = new List<NETWORK>();
                List<NETWORK> wlan_DB = new List<NETWORK>();
                List<NETWORK> mb3g_DB = new List<NETWORK>();

                // Adapters are sorted by their type text compared in lower case against "lan",
                // "wlan" and "mobile broadband". An adapter of any other type is left out of this
                // view entirely.
                foreach (NETWORK network_New in hw_New.networks)
                {
                    if (network_New.type.ToLower().Equals("lan"))
                        lan_New.Add((NETWORK)network_New.Clone());
                    else if (network_New.type.ToLower().Equals("wlan"))
                        wlan_New.Add((NETWORK)network_New.Clone());
                    else if (network_New.type.ToLower().Equals("mobile broadband"))
                        mb3g_New.Add((NETWORK)network_New.Clone());
                }
                foreach (NETWORK network_DB in hw_DB.networks)
                {
                    if (network_DB.type.ToLower().Equals("lan"))
                        lan_DB.Add((NETWORK)network_DB.Clone());
                    else if (network_DB.type.ToLower().Equals("wlan"))
                        wlan_DB.Add((NETWORK)network_DB.Clone());
                    else if (network_DB.type.ToLower().Equals("mobile broadband"))
                        mb3g_DB.Add((NETWORK)network_DB.Clone());
                }

                #region LAN
                // LAN, WLAN and mobile broadband each follow the CPU pattern on their own
                // sub-list, so each gets its own flag, tooltip and N/A row.
                bool _network_lan_Changed_Flag = false; //Lan 需比較目前的與上次的
                string _network_lan_Changed_Info = string.Empty;
                
                string Info_New = string.Empty;
                string Info_DB = string.Empty;
                string _name_New = string.Empty;
                string _name_DB = string.Empty;

                if (lan_New.Count > 0)
                {
                    foreach (NETWORK network_New in lan_New)
                    {
                        Info_New += network_New.mac
                            + network_New.manufacturer
                            + network_New.name
                            + network_New.type;

                        if (string.IsNullOrEmpty(_name_New))
                            _name_New = network_New.name;
                        else
                            _name_New = _name_New + "\n" + network_New.name;
                    }
                }
                else
                    _name_New = MUI_NA;

                if (lan_DB.Count > 0)
                {
                    foreach (NETWORK network_DB in lan_DB)
                    {
                        Info_DB += network_DB.mac
                            + network_DB.manufacturer
                            + network_DB.name
                            + network_DB.type;

                        if (string.IsNullOrEmpty(_name_DB))
                            _name_DB = network_DB.name;
                        else
                            _name_DB = _name_DB + "\n" + network_DB.name;
                    }
                }
                else
                    _name_DB = MUI_NA;

                if (!Info_New.Equals(Info_DB))
                {
                    _network_lan_Changed_Flag = true;
                    _network_lan_Changed_Info = string.Format("{0}\n{1}:\n{2}\n{3}:\n{4}",
                        MUI_Changed.Replace("CPU", MUI_NETWORK_LAN), MUI_Previous, _name_DB, MUI_Current, _name_New);
                }

                // Rows come from the file's LAN list, since this branch runs only with a pending
                // change.
                if (lan_New.Count > 0)
                {
                    foreach (NETWORK network_New in lan_New)
                    {
                        item = new ListViewItem_Hardware()
                        {
                            DeviceName = network_New.name,
                            Manufacture = network_New.manufacturer,
                            Type = MUI_NETWORK_LAN,
                        };
                        if (_network_lan_Changed_Flag)
                        {
                            item.ForeColor = _RedColor;
                            item.ToolTip = _network_lan_Changed_Info;
                        }
                        Hardware_Collection.Add(item);
                    }
                }
                else
                {
                    item = new ListViewItem_Hardware()
                    {
                        DeviceName = MUI_NA,
                        Manufacture = MUI_NA,
                        Type = MUI_NETWORK_LAN,
                    };
                    if (_network_lan_Changed_Flag)
                    {
                        item.ForeColor = _RedColor;
                        item.ToolTip = _network_lan_Changed_Info;
                    }
                    Hardware_Collection.Add(item);
                }
                #endregion

                #region WLAN
                bool _network_wlan_Changed_Flag = false; //Wlan 需比較目前的與上次的
                string _network_wlan_Changed_Info = string.Empty;

                // The shared locals are reset so the WLAN signature and names do not carry over
                // LAN text.
                Info_New = string.Empty;
                Info_DB = string.Empty;
                _name_New = string.Empty;
                _name_DB = string.Empty;

                if (wlan_New.Count > 0)
                {
                    foreach (NETWORK network_New in wlan_New)
                    {
                        Info_New += network_New.mac
                            + network_New.manufacturer
                            + network_New.name
                            + network_New.type;

                        if (string.IsNullOrEmpty(_name_New))
                            _name_New = network_New.name;
                        else
                            _name_New = _name_New + "\n" + network_New.name;
                    }
                }
                else
                    _name_New = MUI_NA;

                if (wlan_DB.Count > 0)
                {
                    foreach (NETWORK network_DB in wlan_DB)
                    {
                        Info_DB += network_DB.mac
                            + network_DB.manufacturer
                            + network_DB.name
                            + network_DB.type;

                        if (string.IsNullOrEmpty(_name_DB))
                            _name_DB = network_DB.name;
                        else
                            _name_DB = _name_DB + "\n" + network_DB.name;
                    }
                }
                else
                    _name_DB = MUI_NA;

                if (!Info_New.Equals(Info_DB))
                {
                    _network_wlan_Changed_Flag = true;
                    _network_wlan_Changed_Info = string.Format("{0}\n{1}:\n{2}\n{3}:\n{4}",
                        MUI_Changed.Replace("CPU", MUI_NETWORK_WLAN), MUI_Previous, _name_DB, MUI_Current, _name_New);
                }

                if (wlan_New.Count > 0)
                {
                    foreach (NETWORK network_New in wlan_New)
                    {
                        item = new ListViewItem_Hardware()
                        {
                            DeviceName = network_New.name,
                            Manufacture = network_New.manufacturer,
                            Type = MUI_NETWORK_WLAN,
                        };
                        if (_network_wlan_Changed_Flag)
                        {
                            item.ForeColor = _RedColor;
                            item.ToolTip = _network_wlan_Changed_Info;
                        }
                        Hardware_Collection.Add(item);
                    }
                }
                else
                {
                    item = new ListViewItem_Hardware()
                    {
                        DeviceName = MUI_NA,
                        Manufacture = MUI_NA,
                        Type = MUI_NETWORK_WLAN,
                    };
                    if (_network_wlan_Changed_Flag)
                    {
                        item.ForeColor = _RedColor;
                        item.ToolTip = _network_wlan_Changed_Info;
                    }
                    Hardware_Collection.Add(item);
                }
                #endregion

                #region 3G
                bool _network_3g_Changed_Flag = false; //3G 需比較目前的與上次的
                string _network_3g_Changed_Info = string.Empty;

                Info_New = string.Empty;
                Info_DB = string.Empty;
                _name_New = string.Empty;
                _name_DB = string.Empty;

                // Mobile broadband signatures leave out the MAC address, unlike LAN and WLAN. The
                // database list is processed first here, which does not change the result.
                if (mb3g_DB.Count > 0)
                {
                    foreach (NETWORK network_DB in mb3g_DB)
                    {
                        Info_DB += network_DB.manufacturer
                            + network_DB.name
                            + network_DB.type;

                        if (string.IsNullOrEmpty(_name_DB))
                            _name_DB = network_DB.name;
                        else
                            _name_DB = _name_DB + "\n" + network_DB.name;
                    }
                }
                else
                    _name_DB = MUI_NA;

                if (mb3g_New.Count > 0)
                {
                    foreach (NETWORK network_New in mb3g_New)
                    {
                        Info_New += network_New.manufacturer
                            + network_New.name
                            + network_New.type;

                        if (string.IsNullOrEmpty(_name_New))
                            _name_New = network_New.name;
                        else
                            _name_New = _name_New + "\n" + network_New.name;
                    }
                }
                else
                    _name_New = MUI_NA;

                if (!Info_New.Equals(Info_DB))
                {
                    _network_3g_Changed_Flag = true;
                    _network_3g_Changed_Info = string.Format("{0}\n{1}:\n{2}\n{3}:\n{4}",
                        MUI_Changed.Replace("CPU", MUI_NETWORK_3G), MUI_Previous, _name_DB, MUI_Current, _name_New);
                }

                if (mb3g_New.Count > 0)
                {
                    foreach (NETWORK network_New in mb3g_New)
                    {
                        item = new ListViewItem_Hardware()
                        {
                            DeviceName = network_New.name,
                            Manufacture = network_New.manufacturer,
                            Type = MUI_NETWORK_3G,
                        };
                        if (_network_3g_Changed_Flag)
                        {
                            item.ForeColor = _RedColor;
                            item.ToolTip = _network_3g_Changed_Info;
                        }
                        Hardware_Collection.Add(item);
                    }
                }
                else
                {
                    item = new ListViewItem_Hardware()
                    {
                        DeviceName = MUI_NA,
                        Manufacture = MUI_NA,
                        Type = MUI_NETWORK_3G,
                    };
                    if (_network_3g_Changed_Flag)
                    {
                        item.ForeColor = _RedColor;
                        item.ToolTip = _network_3g_Changed_Info;
                    }
                    Hardware_Collection.Add(item);
                }
                #endregion
            }
            else
            {
                // Without the split view, only adapters of the three known types are listed. No
                // N/A rows are added for missing types, and nothing is marked red.
                foreach (NETWORK network in hw.networks)
                {
                    string _type = string.Empty;
                    if (network.type.ToLower().Equals("lan"))
                        _type = MUI_NETWORK_LAN;
                    else if (network.type.ToLower().Equals("wlan"))
                        _type = MUI_NETWORK_WLAN;
                    else if (network.type.ToLower().Equals("mobile broadband"))
                        _type = MUI_NETWORK_3G;

                    if (!string.IsNullOrEmpty(_type))
                    {
                        item = new ListViewItem_Hardware()
                        {
                            DeviceName = network.name,
                            Manufacture = network.manufacturer,
                            Type = _type,
                        };
                        Hardware_Collection.Add(item);
                    }
                }
            }
            #endregion

            #region MODEM
            bool _modem_Changed_Flag = false; //Modem 需比較目前的與上次的
            string _modem_Changed_Info = string.Empty;

            if (_IsAssetChanged)
            {
                string Info_New = string.Empty;
                string Info_DB = string.Empty;
                string _name_New = string.Empty;
                string _name_DB = string.Empty;

                // Modems are named "name (port)". The signature adds the provider name, which the
                // rows show in the manufacturer column.
                if (hw_New.modems.Count > 0)
                {
                    foreach (MODEM modem in hw_New.modems)
                    {
                        Info_New += modem.name
                            + modem.port
                            + modem.providername;

                        if (string.IsNullOrEmpty(_name_New))
                            _name_New = string.Format("{0} ({1})", modem.name, modem.port);
                        else
                            _name_New = _name_New + "\n" + string.Format("{0} ({1})", modem.name, modem.port);
                    }
                }
                else
                    _name_New = MUI_NA;

                if (hw_DB.modems.Count > 0)
                {
                    foreach (MODEM modem in hw_DB.modems)
                    {
                        Info_DB += modem.name
                            + modem.port
                            + modem.providername;

                        if (string.IsNullOrEmpty(_name_DB))
                            _name_DB = string.Format("{0} ({1})", modem.name, modem.port);
                        else
                            _name_DB = _name_DB + "\n" + string.Format("{0} ({1})", modem.name, modem.port);
                    }
                }
                else
                    _name_DB = MUI_NA;

                if (!Info_New.Equals(Info_DB))
                {
                    _modem_Changed_Flag = true;
                    _modem_Changed_Info = string.Format("{0}\n{1}:\n{2}\n{3}:\n{4}",
                        MUI_Changed.Replace("CPU", MUI_MODEM), MUI_Previous, _name_DB, MUI_Current, _name_New);
                }
            }

            if (hw.modems.Count > 0)
            {
                foreach (MODEM modem in hw.modems)
                {
                    item = new ListViewItem_Hardware()
                    {
                        Type = MUI_MODEM,
                        DeviceName = string.Format("{0} ({1})", modem.name, modem.port),
                        Manufacture = modem.providername,
                    };
                    if (_modem_Changed_Flag)
                    {
                        item.ForeColor = _RedColor;
                        item.ToolTip = _modem_Changed_Info;
                    }
                    Hardware_Collection.Add(item);
                }
            }
            else
            {
                item = new ListViewItem_Hardware() { Type = MUI_MODEM, DeviceName = MUI_NA, Manufacture = MUI_NA, };
                if (_modem_Changed_Flag)
                {
                    item.ForeColor = _RedColor;
                    item.ToolTip = _modem_Changed_Info;
                }
                Hardware_Collection.Add(item);
            }
            #endregion

            #region BLUETOOTH
            bool _bluetooth_Changed_Flag = false; //Bluetooth 需比較目前的與上次的
            string _bluetooth_Changed_Info = string.Empty;

            if (_IsAssetChanged)
            {
                string Info_New = string.Empty;
                string Info_DB = string.Empty;
                string _name_New = string.Empty;
                string _name_DB = string.Empty;

                if (hw_New.bluetoothes.Count > 0)
                {
                    foreach (BLUETOOTH bluetooth in hw_New.bluetoothes)
                    {
                        Info_New += bluetooth.name;

                        if (string.IsNullOrEmpty(_name_New))
                            _name_New = bluetooth.name;
                        else
                            _name_New = _name_New + "\n" + bluetooth.name;
                    }
                }
                else
                    _name_New = MUI_NA;

                if (hw_DB.bluetoothes.Count > 0)
                {
                    foreach (BLUETOOTH bluetooth in hw_DB.bluetoothes)
                    {
                        Info_DB += bluetooth.name;

                        if (string.IsNullOrEmpty(_name_DB))
                            _name_DB = bluetooth.name;
                        else
                            _name_DB = _name_DB + "\n" + bluetooth.name;
                    }
                }
                else
                    _name_DB = MUI_NA;

                if (!Info_New.Equals(Info_DB))
                {
                    _bluetooth_Changed_Flag = true;
                    _bluetooth_Changed_Info = string.Format("{0}\n{1}:\n{2}\n{3}:\n{4}",
                        MUI_Changed.Replace("CPU", MUI_BLUETOOTH), MUI_Previous, _name_DB, MUI_Current, _name_New);
                }
            }

            if (hw.bluetoothes.Count > 0)
            {
                foreach (BLUETOOTH bluetooth in hw.bluetoothes)
                {
                    item = new ListViewItem_Hardware() { Type = MUI_BLUETOOTH, DeviceName = bluetooth.name, };
                    if (_bluetooth_Changed_Flag)
                    {
                        item.ForeColor = _RedColor;
                        item.ToolTip = _bluetooth_Changed_Info;
                    }
                    Hardware_Collection.Add(item);
                }
            }
            else
            {
                item = new ListViewItem_Hardware() { Type = MUI_BLUETOOTH, DeviceName = MUI_NA, };
                if (_bluetooth_Changed_Flag)
                {
                    item.ForeColor = _RedColor;
                    item.ToolTip = _bluetooth_Changed_Info;
                }
                Hardware_Collection.Add(item);
            }
            #endregion

            #region SOUNDDEVICE
            bool _sounddevice_Changed_Flag = false; //Sounddevice 需比較目前的與上次的
            string _sounddevice_Changed_Info = string.Empty;

            if (_IsAssetChanged)
            {
                string Info_New = string.Empty;
                string Info_DB = string.Empty;
                string _name_New = string.Empty;
                string _name_DB = string.Empty;

                // The sound signature is name plus manufacturer, so a manufacturer change alone is
                // flagged, though the tooltip lists names only.
                if (hw_New.sounddeices.Count > 0)
                {
                    foreach (SOUNDDEVICE sounddevice in hw_New.sounddeices)
                    {
                        Info_New += sounddevice.name + sounddevice.manufacturer;

                        if (string.IsNullOrEmpty(_name_New))
                            _name_New = sounddevice.name;
                        else
                            _name_New = _name_New + "\n" + sounddevice.name;
                    }
                }
                else
                    _name_New = MUI_NA;

                if (hw_DB.sounddeices.Count > 0)
                {
                    foreach (SOUNDDEVICE sounddevice in hw_DB.sounddeices)
                    {
                        Info_DB += sounddevice.name + sounddevice.manufacturer;

                        if (string.IsNullOrEmpty(_name_DB))
                            _name_DB = sounddevice.name;
                        else
                            _name_DB = _name_DB + "\n" + sounddevice.name;
                    }
                }
                else
                    _name_DB = MUI_NA;

                if (!Info_New.Equals(Info_DB))
                {
                    _sounddevice_Changed_Flag = true;
                    _sounddevice_Changed_Info = string.Format("{0}\n{1}:\n{2}\n{3}:\n{4}",
                        MUI_Changed.Replace("CPU", MUI_SOUNDDEVICE), MUI_Previous, _name_DB, MUI_Current, _name_New);
                }
            }

            // Sound rows also show the manufacturer; the N/A row fills that column with N/A too.
            if (hw.sounddeices.Count > 0)
            {
                foreach (SOUNDDEVICE sounddevice in hw.sounddeices)
                {
                    item = new ListViewItem_Hardware()
                    {
                        Type = MUI_SOUNDDEVICE,
                        DeviceName = sounddevice.name,
                        Manufacture = sounddevice.manufacturer
                    };
                    if (_sounddevice_Changed_Flag)
                    {
                        item.ForeColor = _RedColor;
                        item.ToolTip = _sounddevice_Changed_Info;
                    }
                    Hardware_Collection.Add(item);
                }
            }
            else
            {
                item = new ListViewItem_Hardware() { Type = MUI_SOUNDDEVICE, DeviceName = MUI_NA, Manufacture = MUI_NA, };
                if (_sounddevice_Changed_Flag)
                {
                    item.ForeColor = _RedColor;
                    item.ToolTip = _sounddevice_Changed_Info;
                }
                Hardware_Collection.Add(item);
            }
            #endregion

            #region BATTERY
            // Battery is the last category, so its rows close the hardware list.
            bool _battery_Changed_Flag = false; //Battery 需比較目前的與上次的
            string _battery_Changed_Info = string.Empty;

            if (_IsAssetChanged)
            {
                string Info_New = string.Empty;
                string Info_DB = string.Empty;
                string _name_New = string.Empty;
                string _name_DB = string.Empty;

                if (hw_New.batterys.Count > 0)
                {
                    foreach (BATTERY battery in hw_New.batterys)
                    {
                        Info_New += battery.name;

                        if (string.IsNullOrEmpty(_name_New))
                            _name_New = battery.name;
                        else
                            _name_New = _name_New + "\n" + battery.name;
                    }
                }
                else
                    _name_New = MUI_NA;

                if (hw_DB.batterys.Count > 0)
                {
                    foreach (BATTERY battery in hw_DB.batterys)
                    {
                        Info_DB += battery.name;

                        if (string.IsNullOrEmpty(_name_DB))
                            _name_DB = battery.name;
                        else
                            _name_DB = _name_DB + "\n" + battery.name;
                    }
                }
                else
                    _name_DB = MUI_NA;

                if (!Info_New.Equals(Info_DB))
                {
                    _battery_Changed_Flag = true;
                    _battery_Changed_Info = string.Format("{0}\n{1}:\n{2}\n{3}:\n{4}",
                        MUI_Changed.Replace("CPU", MUI_BATTERY), MUI_Previous, _name_DB, MUI_Current, _name_New);
                }
            }

            if (hw.batterys.Count > 0)
            {
                foreach (BATTERY battery in hw.batterys)
                {
                    item = new ListViewItem_Hardware() { Type = MUI_BATTERY, DeviceName = battery.name, };
                    if (_battery_Changed_Flag)
                    {
                        item.ForeColor = _RedColor;
                        item.ToolTip = _battery_Changed_Info;
                    }
                    Hardware_Collection.Add(item);
                }
            }
            else
            {
                item = new ListViewItem_Hardware() { Type = MUI_BATTERY, DeviceName = MUI_NA, };
                if (_battery_Changed_Flag)
                {
                    item.ForeColor = _RedColor;
                    item.ToolTip = _battery_Changed_Info;
                }
                Hardware_Collection.Add(item);
            }
            #endregion
        }

        /// <summary>
        /// Shows the file's list when a change is pending, otherwise the database's. Entries match
        /// on name + publisher + version; the install date is ignored. An entry in the file with no
        /// database match is red "installed", then each unmatched database entry is appended in red
        /// as "removed". Example: database A 1.0, file A 2.0 gives A 2.0 installed and A 1.0
        /// removed.
        /// </summary>
        private void LoadSoftware(AssColEng.AssetInfo _assInfo_New)
        {
            List<Software> lstSW_New = _assInfo_New.Softwares;
            List<Software> lstSW_DB = new List<Software>();
            List<Software> lstSW = new List<Software>();
            ISoftware MgrSW = BRAVATRAFactory.CreateSoftware(CommLib.CommDef.DBPath(), _UUID);
            MgrSW.GetSoftwares(ref lstSW_DB);
            if (_IsAssetChanged) lstSW = lstSW_New;
            else lstSW = lstSW_DB;

            this.Software_Collection.Clear();

            ListViewItem_Software item;
            foreach (Software sw_out in lstSW)
            {
                bool _isAdd = true;
                string out_info = string.Empty;
                out_info += sw_out.name +
                    sw_out.publisher +
                    sw_out.version;
                item = new ListViewItem_Software()
                {
                    Name = sw_out.name,
                    Publisher = sw_out.publisher,
                    Date = sw_out.date,
                    Version = sw_out.version,
                };

                // Each entry is checked with a linear scan of the database list, so the cost grows
                // with the product of the two list sizes.
                if (_IsAssetChanged)
                {
                    foreach (Software sw_in in lstSW_DB)
                    {
                        string in_info = string.Empty;
                        in_info += sw_in.name +
                            sw_in.publisher +
                            sw_in.version;
                        // The match is exact and case-sensitive, so a publisher spelled with
                        // different case counts as a different entry.
                        if (out_info.Equals(in_info))
                        {
                            _isAdd = false; break;
                        }
                    }
                }
                else _isAdd = false;

                if (_isAdd)
                {
                    item.ForeColor = _RedColor;
                    item.ToolTip = MUI_SW_Installed;
                }

                Software_Collection.Add(item);
            }

            // Removed entries are added after all current ones, so they always appear at the end
            // of the list.
            if (_IsAssetChanged)
            {
                foreach (Software sw_in in lstSW_DB)
                {
                    bool _isAdd = true;
                    string in_info = string.Empty;
                    in_info += sw_in.name +
                        sw_in.publisher +
                        sw_in.version;

                    // The database entry is matched against the file's list directly; in this
                    // branch lstSW is that list.
                    foreach (Software sw_out in lstSW_New)
                    {
                        string out_info = string.Empty;
                        out_info += sw_out.name +
                        sw_out.publisher +
                        sw_out.version;
                        if (out_info.Equals(in_info))
                        {
                            _isAdd = false;
                            break;
                        }
                    }

                    if(_isAdd)
                    {
                        item = new ListViewItem_Software()
                        {
                            Name = sw_in.name,
                            Publisher = sw_in.publisher,
                            Date = sw_in.date,
                            Version = sw_in.version,
                            ForeColor = _RedColor,
                            ToolTip = MUI_SW_Removed,
                        };

                        Software_Collection.Add(item);
                    }
                }
            }
        }

        /// <summary>
        /// Same two-pass pattern as LoadSoftware, applied to hotfixes and matched on id +
        /// description, with the date ignored. Rows put the id in Name, the description in
        /// Publisher and the date in Date, and leave Version empty.
        /// </summary>
        private void LoadHotfix(AssColEng.AssetInfo _assInfo_New)
        {
            List<Hotfix> _Listhfix_New = _assInfo_New.Hotfixs;
            List<Hotfix> _Listhfix_DB = new List<Hotfix>();
            List<Hotfix> lstHF = new List<Hotfix>();
            IHotfix Mgrhft = BRAVATRAFactory.CreateHotfix(CommLib.CommDef.DBPath(), _UUID);
            Mgrhft.GetHotFixes(ref _Listhfix_DB);
            if (_IsAssetChanged) lstHF = _Listhfix_New;
            else lstHF = _Listhfix_DB;

            this.Hotfix_Collection.Clear();

            ListViewItem_Software item;
            foreach (Hotfix fix_out in lstHF)
            {
                bool _isAdd = true;
                string out_info = string.Empty;
                // The key is the id followed directly by the description.
                out_info += fix_out.id +
                    fix_out.description;

                item = new ListViewItem_Software() { Name = fix_out.id, Publisher = fix_out.description, Date = fix_out.date, };

                if (_IsAssetChanged)
                {
                    foreach (Hotfix fix_in in _Listhfix_DB)
                    {
                        string in_info = string.Empty;
                        in_info += fix_in.id +
                            fix_in.description;
                        if (out_info.Equals(in_info))
                        {
                            _isAdd = false; break;
                        }
                    }
                }
                else _isAdd = false;

                if (_isAdd)
                {
                    item.ForeColor = _RedColor;
                    item.ToolTip = MUI_Hotfix_Installed;
                }

                Hotfix_Collection.Add(item);
            }

            // Hotfixes stored in the database but missing from the file are appended in red as
            // removed, after all current rows.
            if (_IsAssetChanged)
            {
                foreach (Hotfix fix_in in _Listhfix_DB)
                {
                    bool _isAdd = true;
                    string in_info = string.Empty;
                    in_info += fix_in.id +
                        fix_in.description;

                    foreach (Hotfix fix_out in _Listhfix_New)
                    {
                        string out_info = string.Empty;
                        out_info += fix_out.id +
                        fix_out.description;
                        if (out_info.Equals(in_info))
                        {
                            _isAdd = false;
                            break;
                        }
                    }

                    if (_isAdd)
                    {
                        item = new ListViewItem_Software()
                        {
                            Name = fix_in.id,
                            Publisher = fix_in.description,
                            Date = fix_in.date,
                            ForeColor = _RedColor,
                            ToolTip = MUI_Hotfix_Removed,
                        };

                        Hotfix_Collection.Add(item);
                    }
                }
            }
        }

        #region ==============Event Handle==============
        /// <summary>
        /// Handles service replies delivered through rmtObj. Anything that touches controls is run
        /// through this window's Dispatcher. It is subscribed only by button_Save_Click and
        /// unsubscribes itself once the reply for this client arrives.
        /// </summary>
        public void MessageReceivedFromConSvc(object sender, ConRemotObj.MessageReceiveArg e)
        {
            // Messages are ignored once the main window is closing.
            if (Window1._IsUIClosing) return; 
            
            try
            {
                Window1._Log.WriteLog(LogMgr.LogLevel.Debug, "[Window_Client_AgnetDetail]");
                List<string> lstImputMessage = e.Message;

                // Message layout: element 0 is the command name and element 1 the client UUID. A
                // done reply must carry both.
                if (lstImputMessage.Count > 0)
                {
                    if (lstImputMessage[0].Equals("AgentSaveAssetChange_Done"))
                    {
                        // Invoke blocks the calling thread until the delegate has run on the UI
                        // thread at ApplicationIdle priority, after higher-priority pending work.
                        this.Dispatcher.Invoke(new System.Threading.ThreadStart(delegate()
                        {
                            // Replies for other clients are ignored and leave the handler
                            // subscribed, so it keeps waiting for this client's reply.
                            if (lstImputMessage[1].Equals(_UUID))
                            {
                                // Clearing the flag before LoadData makes every tab reload from
                                // the database alone, with no red rows.
                                _IsAssetChanged = false;
                                // The agent record is fetched by UUID through the ref parameter,
                                // and its stored computer name replaces the title line.
                                IAgentMgr AgentMgr = BRAVATRAFactory.CreateAgentMgr(Window1._DBPath);
                                AgentInfo _agInfo = new AgentInfo(_UUID);
                                AgentMgr.GetAgentByUUID(ref _agInfo);
                                TextBlock_Name.Text = MUI_ComputerName + ": " + _agInfo.ComputerName;
                                LoadData();

                                // Removing with a newly created delegate works because delegate
                                // equality compares target and method.
                                rmtObj.ServerMessageReceived -= new EventHandler<ConRemotObj.MessageReceiveArg>(MessageReceivedFromConSvc);
                                this.button_Save.IsEnabled = false;

                                List<string> lstMessage = new List<string>();

                                // The success notice is shown without a detail list.
                                Window_Msg w = new Window_Msg(MsgDef.MsgEnum.Client_SaveAsset_OK, MsgDef.MsgType.Success, lstMessage);
                                w.Show();
                            }
                        }), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Save is disabled first, so a second click cannot send another request. Replies are
        /// subscribed to before sending, so a prompt reply is not missed. If sending throws, the
        /// error is logged, and the button stays disabled with the handler still subscribed.
        /// </summary>
        private void button_Save_Click(object sender, RoutedEventArgs e)
        {
            this.button_Save.IsEnabled = false;
            rmtObj.ServerMessageReceived += new EventHandler<ConRemotObj.MessageReceiveArg>(MessageReceivedFromConSvc);

            List<string> lstString = new List<string>();
            // Request layout: command name, then the client UUID, which the reply handler checks
            // in element 1.
            lstString.Add("AgentSaveAssetChange");
            lstString.Add(_UUID);
            try
            {
                rmobj_Svc.SendMessageToServer(lstString);
            }
            catch (Exception ex) 
            {
                Window1._Log.WriteLog(LogMgr.LogLevel.Error, "[Window_Client_AgentDetail] button_Save_Click(): " + ex.Message + ex.Source);
            }
        }

        /// <summary>Edits the client's Intel AMT username and password; after a save the service reads the AMT version with them (Window1 shows its reply).</summary>
        private void button_IntelAMT_Click(object sender, RoutedEventArgs e)
        {
            // The dialog is opened with the current version and credentials. Setting Owner keeps
            // it tied to this window while it is shown modally.
            Window_ChangeAMTSettings win = new Window_ChangeAMTSettings(_UUID, _AMT_Version, _AMT_Username, _AMT_Password);
            win.Owner = this;
            // ShowDialog returns a nullable bool. Only an explicit true stores the new credentials
            // and asks the service for the AMT version.
            if (true == win.ShowDialog())
            {
                // The values are read straight from the dialog's text boxes; only the local copies
                // change here.
                _AMT_Username = win.TextBox_Username.Text;
                _AMT_Password = win.TextBox_Password.Text;
                try
                {
                    rmobj_Svc.SendMessageToServer(new List<string>() { "Remote_AMTGetVersion", _UUID });
                }
                catch (Exception ex)
                {
                    Window1._Log.WriteLog(LogMgr.LogLevel.Error, "[Window_Client_AgentDetail] button_IntelAMT_Click(): " + ex.Message + ex.Source);
                }
            }
        }
        #endregion

        /// <summary>
        /// Splits the list width into four software columns: name gets a quarter, publisher a
        /// quarter plus 40, date a quarter minus 40 and version a quarter minus 15. At 800 that
        /// gives 200, 240, 160 and 185, totalling 785, so 15 units are left free.
        /// </summary>
        private void listView_Software_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            try
            {
                Size listViewSize = listView_Software.RenderSize;
                // A zero width, as before layout, is skipped. Any exception from setting a width
                // is swallowed by the empty catch.
                if (listViewSize.Width > 0)
                {
                    ColumnHeader_Software_Name.Width = listView_Software.RenderSize.Width / 4;
                    ColumnHeader_Software_Publisher.Width = listView_Software.RenderSize.Width / 4 + 40;
                    ColumnHeader_Software_Date.Width = listView_Software.RenderSize.Width / 4 - 40;
                    ColumnHeader_Software_Version.Width = listView_Software.RenderSize.Width / 4 - 15;
                }
            }
            catch { }
        }

        /// <summary>
        /// Item gets a quarter of the width and Value the remaining three quarters minus 15; at
        /// 800, that is 200 and 585.
        /// </summary>
        private void listView_SysInfo_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            try
            {
                Size listViewSize = listView_SysInfo.RenderSize;
                if (listViewSize.Width > 0)
                {
                    ColumnHeader_SysInfo_Item.Width = listView_SysInfo.RenderSize.Width / 4;
                    ColumnHeader_SysInfo_Value.Width = listView_SysInfo.RenderSize.Width * 3 / 4 - 15;
                }
            }
            catch { }
        }

        /// <summary>
        /// Same split as the system information list: at 800, type gets 200 and device 585.
        /// </summary>
        private void listView_Hardware_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            try
            {
                Size listViewSize = listView_Hardware.RenderSize;
                if (listViewSize.Width > 0)
                {
                    ColumnHeader_Hardware_Type.Width = listView_Hardware.RenderSize.Width / 4;
                    ColumnHeader_Hardware_DeviceName.Width = listView_Hardware.RenderSize.Width * 3 / 4 - 15;
                }
            }
            catch { }
        }

        /// <summary>
        /// Name gets half the width, description a quarter plus 40 and date a quarter minus 55. At
        /// 800 that is 400, 240 and 145, totalling 785.
        /// </summary>
        private void listView_HotFix_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            try
            {
                Size listViewSize = listView_HotFix.RenderSize;
                if (listViewSize.Width > 0)
                {
                    ColumnHeader_Hotfix_Name.Width = listView_HotFix.RenderSize.Width / 2;
                    ColumnHeader_Hotfix_Publisher.Width = listView_HotFix.RenderSize.Width / 4 + 40;
                    ColumnHeader_Hotfix_Date.Width = listView_HotFix.RenderSize.Width / 4 - 40 - 15;
                }
            }
            catch { }
        }
    }
}
