/*
 * Builds a detail window that lists problem rows for clients: clients offline too long, software
 * licenses expired or close to their due date, machines in use too long since first boot, and
 * differences between a newly received asset snapshot and the asset data stored in the database.
 * The constructor loads localized labels and binds one observable collection to the list view. It
 * then runs the three threshold checks and finally the asset comparison, each appending rows to
 * that collection. Asset-change rows carry a checkbox, and checking one checks every change row of
 * the same client. Save sends one message per checked client UUID to the server, and when the
 * server reports the save as done, that client's change rows are removed on the UI thread.
 * Count-bearing templates hold a placeholder token that each check replaces with its number.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;

using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Threading;
using System.Xml.Serialization;
using System.IO;

using AssColEng;
using XMLParser;
using AssMgr;
using dBAccess;
using SysSwMgr;
using CommLib;
using ConRemotObj;
using System.Diagnostics;
using Microsoft.Win32;
using System.Security.Principal;
using ThreadState = System.Threading.ThreadState;
using System.ServiceProcess;
using System.Security.Cryptography;
using System.Security.AccessControl;
using System.Security.Cryptography.X509Certificates;
using Cert;
using System.Windows.Media.Animation;
using MigMgr;
using SWLicMgr;
namespace ConUI
{
    /// <summary>
    /// Window_AssetChangeDetail.xaml 的互動邏輯
    /// </summary>
    public partial class Window_AssetChangeDetail : Window
    {
        #region Private data member
        /// <summary>
        /// Default English labels; GetMUIText overwrites almost all of them with localized strings
        /// before the constructor uses any of them for headers or rows.
        /// </summary>
        string MUI_Title = "Detail information of asset changes";
        string MUI_Client = "Client";
        string MUI_Detail = "Detail";
        /// <summary>
        /// The token 0+-()[] marks where a count goes; the checks substitute it with Replace, so
        /// with 12 this default would read "Client is offline up to 12 day(s)".
        /// </summary>
        string MUI_Offlinetimeout = "Client is offline up to 0+-()[] day(s)";
        string MUI_FirstBootTimeout = "Client is used up to 0+-()[] year(s)";
        string MUI_LicenseOverdue = "License will be overdue after 0+-()[] day(s)";
        /// <summary>
        /// GetMUIText never assigns this field, so expired-license rows always carry this initial
        /// text.
        /// </summary>
        string MUI_LicenseHasOverdued = "License has been expired";
        string MUI_OSName = "OS name";
        string MUI_OSVersion = "Version";
        string MUI_OSManufacturer = "OS manufacturer";
        string MUI_AssetTag = "Asset tag";
        string MUI_OSCSName = "Computer name";
        string MUI_CSManufacturer = "System manufacturer";
        string MUI_CSModel = "System model";
        string MUI_CSType = "System type";
        string MUI_BIOSVersion = "BIOS version";
        string MUI_BIOSDate = "BIOS date";
        string MUI_BIOSSMBIOSVersion = "SMBIOS version";
        string MUI_BIOSSerialNumber = "Serial number";
        string MUI_FirstBoot = "System first boot time";
        string MUI_CPU = "Processor";
        string MUI_VGA = "Graphic";
        string MUI_RAM = "Memory";
        string MUI_HDD = "Hard disk drive";
        string MUI_ODD = "Optical disk drive";
        string MUI_NETWORK_LAN = "Local area network (LAN)";
        string MUI_NETWORK_WLAN = "Wireless local area network (WLAN)";
        string MUI_NETWORK_3G = "Mobile Broadband";
        string MUI_MODEM = "Modem";
        string MUI_BATTERY = "Battery";
        string MUI_BLUETOOTH = "Bluetooth";
        string MUI_CHIPSET = "Chipset";
        string MUI_SOUNDDEVICE = "Sound";
        string MUI_SysInfo = "System information";
        string MUI_HW = "Hardware";
        string MUI_Software = "Software";
        string MUI_Hotfix = "Hotfix";
        string MUI_SW_Installed = "Software installed";
        string MUI_SW_Removed = "Software removed";
        string MUI_Hotfix_Installed = "Hotfix installed";
        string MUI_Hotfix_Removed = "Hotfix removed";
        string MUI_Current = "Current status";
        string MUI_Previous = "Previous status";
        string MUI_NA = "N/A";
        string MUI_Save = "Save";
        /// <summary>
        /// Header select-all checkbox, assigned only by CheckBox_Loaded; it is null until then, and
        /// both row checkbox handlers dereference it.
        /// </summary>
        CheckBox CheckBox_AssetChange_SelectAll = null;

        /// <summary>
        /// Main window reference kept from the constructor.
        /// </summary>
        private Window1 _root = null;
        /// <summary>
        /// Dashboard that opened this window; Window_Closing clears its detail-shown flag through
        /// this reference.
        /// </summary>
        private DashBoardControl _dbc = null;

        /// <summary>
        /// Single backing store for the list rows. Every check appends to it, DeleteAssetChange
        /// removes from it, and the striping, checkbox and save logic all walk it.
        /// </summary>
        public ObservableCollection<ListViewItem_AgentEvent> AgentEvent_Collection = new ObservableCollection<ListViewItem_AgentEvent>();
        #endregion
        #region Public method
        /// <summary>
        /// Runs the whole population on construction, so the window opens already filled and no
        /// separate refresh call is needed.
        /// </summary>
        public Window_AssetChangeDetail(Window1 root, DashBoardControl dbc):base()
        {
            // Named XAML elements exist only after InitializeComponent, so it must come before any
            // header or list access below.
            InitializeComponent();
            _dbc = dbc;
            _root = root;
            // Labels must be loaded before the headers are set and before the checks run, because
            // both read the MUI fields.
            GetMUIText();
            this.Title = Window1._Caption;            
            // Binding the collection before the checks run lets each later Add appear in the list
            // directly.
            ListView_Event_AssetChangeDetail.ItemsSource = AgentEvent_Collection;  
            TextBlock_Title.Text = MUI_Title;
            ColumnHeader_Asset_Name.Header = MUI_Client;
            // The Type header is read straight from the localized string table rather than from a
            // MUI field.
            ColumnHeader_Asset_Type.Header = CommLib.MUISetting.GetMUIString("t_Type");
            ColumnHeader_Asset_Curret.Header = MUI_Current;
            ColumnHeader_Asset_Previous.Header = MUI_Previous;
            Button_SaveAssetChange.Content = MUI_Save;

            #region Clients are offline up to {0} day(s)
            // The checks run in this order, so offline, license and first-boot rows precede the
            // asset-change rows in the list.
            CheckOfflineTimeoutClients();
            #endregion
            #region License will be overdue after {0} day(s)
            CheckSWLicenseOverdue();
            #endregion
            #region Check system first boot time, Clients are used up to {0} year(s)
            CheckFirstBootOverdue();
            #endregion
            // The parameterless overload runs last and walks every managed agent for pending asset
            // files.
            CheckAssetChange();
        }

        /// <summary>
        /// Replaces the default labels with localized strings looked up by key through
        /// CommLib.MUISetting.
        /// </summary>
        public void GetMUIText()
        {
            MUI_Title = CommLib.MUISetting.GetMUIString("t_Dashboard_Notification_Detail");
            MUI_Client = CommLib.MUISetting.GetMUIString("t_Client");
            MUI_Detail = CommLib.MUISetting.GetMUIString("t_Detail");
            // Every "0" character in the localized template becomes the placeholder token, which
            // the offline, first-boot and license checks later replace with their count.
            MUI_Offlinetimeout = CommLib.MUISetting.GetMUIString("t_ClientOffline_day").Replace("0", "0+-()[]"); 
            MUI_FirstBootTimeout = CommLib.MUISetting.GetMUIString("t_ClientOffline_year").Replace("0", "0+-()[]"); 
            MUI_LicenseOverdue = CommLib.MUISetting.GetMUIString("t_LicenseExpire_day").Replace("0", "0+-()[]"); 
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
            MUI_BIOSSerialNumber = CommLib.MUISetting.GetMUIString("t_SerialNum");
            MUI_FirstBoot = CommLib.MUISetting.GetMUIString("t_SysFirsyBootTime");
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
            MUI_SysInfo = CommLib.MUISetting.GetMUIString("t_SysInfo");
            MUI_HW = CommLib.MUISetting.GetMUIString("t_HW");
            MUI_Software = CommLib.MUISetting.GetMUIString("t_SW");
            MUI_Hotfix = CommLib.MUISetting.GetMUIString("t_Hotfix");
            MUI_SW_Installed = CommLib.MUISetting.GetMUIString("t_SoftwareInstalled"); 
            MUI_SW_Removed = CommLib.MUISetting.GetMUIString("t_SoftwareRemoved"); 
            MUI_Hotfix_Installed = CommLib.MUISetting.GetMUIString("t_HotfixInstalled"); 
            MUI_Hotfix_Removed = CommLib.MUISetting.GetMUIString("t_HotfixRemoved");
            MUI_Current = CommLib.MUISetting.GetMUIString("t_Current");
            MUI_Previous = CommLib.MUISetting.GetMUIString("t_PreviousStatus");
            MUI_NA = CommLib.MUISetting.GetMUIString("t_NA"); 
            MUI_Save = CommLib.MUISetting.GetMUIString("t_Save"); 
        }

        /// <summary>
        /// Restripes every row by index: even indexes get RGB 234,234,234 and odd ones 220,220,220,
        /// so rows 0, 1, 2 come out light, darker, light. Each item is cast to
        /// ListViewItem_AgentEvent, which holds because the list's ItemsSource is
        /// AgentEvent_Collection. Because stripes depend on position, this is rerun after rows are
        /// added.
        /// </summary>
        private void DrawListviewItemGrid(ref System.Windows.Controls.ListView listview)
        {
            for (int counter = 0; counter < listview.Items.Count; counter++)
            {
                if (counter % 2 == 0)
                {
                    ((ListViewItem_AgentEvent)listview.Items[counter]).CellColor = new SolidColorBrush(System.Windows.Media.Color.FromRgb(234, 234, 234));
                }
                else
                {
                    ((ListViewItem_AgentEvent)listview.Items[counter]).CellColor = new SolidColorBrush(System.Windows.Media.Color.FromRgb(220, 220, 220));
                }
            }
            // Refresh re-reads the items so the new CellColor values show on screen.
            listview.Items.Refresh();
        }

        /// <summary>
        /// Runs the per-client comparison for every managed agent. One try wraps the whole loop, so
        /// an exception escaping a single client's step stops the remaining clients.
        /// </summary>
        public void CheckAssetChange()
        {
            Window1._Log.WriteLog(LogMgr.LogLevel.DEBUG, "[Window_AssetChangeDetail] CheckAssetChange() start");
            try
            {
                foreach (KeyValuePair<string, RemoteAgentInfo> pair in Window1._Managed_AgList)
                {
                    // The agent is cloned before the check, which reads only UUID, ComputerName
                    // and MAC from it.
                    RemoteAgentInfo tmpAg = (RemoteAgentInfo)pair.Value.Clone();
                    CheckAssetChange(tmpAg);
                }
            }
            catch (Exception e)
            {
                Window1._Log.WriteLog(LogMgr.LogLevel.ERROR, "[Window_AssetChangeDetail] CheckAssetChange(): " + e.Message + e.Source);
            }

            Window1._Log.WriteLog(LogMgr.LogLevel.DEBUG, "[Window_AssetChangeDetail] CheckAssetChange() end");
        }

        /// <summary>
        /// A client counts as changed only when a pending asset file named after its UUID exists,
        /// i.e. DBPath\AssetFile\UUID.xml; without that file nothing is compared and no rows are
        /// added.
        /// </summary>
        public void CheckAssetChange(RemoteAgentInfo ag)
        {
            Window1._Log.WriteLog(LogMgr.LogLevel.DEBUG, "[Window_AssetChangeDetail] CheckAssetChange() start");
            try
            {
                // The existence test is the only trigger; the file's contents are read later by
                // CheckAssetDetail.
                if (File.Exists(CommDef.DBPath() + "\\AssetFile\\" + ag.UUID + ".xml"))
                {
                    Window1._Log.WriteLog(LogMgr.LogLevel.DEBUG, "[Window_AssetChangeDetail] CheckAssetChange() - Asset changed");
                    
                    CheckAssetDetail(ag);                    
                }
            }
            catch (Exception e)
            {
                Window1._Log.WriteLog(LogMgr.LogLevel.ERROR, "[Window_AssetChangeDetail] CheckAssetChange(): " + e.Message + e.Source);
            }            
            Window1._Log.WriteLog(LogMgr.LogLevel.DEBUG, "[Window_AssetChangeDetail] CheckAssetChange() done");
        }

        #region private method
        /// <summary>
        /// Loads the snapshot from the asset file into a fresh AssetInfo and, if that succeeds,
        /// compares it with the database copy in four groups, each appending its own rows.
        /// </summary>
        private void CheckAssetDetail(RemoteAgentInfo ag)
        {
            Window1._Log.WriteLog(LogMgr.LogLevel.DEBUG, "[Window_AssetChangeDetail] CheckAssetDetail() start");
            try
            {
                AssetInfo _assInfo_New = new AssetInfo(true);                
                XMLParserEng _xmlParser = new XMLParserEng(true);
                // ReadAssetInfo takes the folder and the UUID and fills the AssetInfo by ref; a
                // false result is only logged, so that client gets no change rows.
                if (!_xmlParser.ReadAssetInfo(CommDef.DBPath() + "\\AssetFile", ag.UUID, ref _assInfo_New))
                {
                    Window1._Log.WriteLog(LogMgr.LogLevel.DEBUG, "[Window_AssetChangeDetail] CheckAssetDetail() - ReadAssetInfo fail, UUID:" + ag.UUID);
                }
                else
                {
                    // Each of the four groups has its own try, so a failure in one group does not
                    // stop the groups after it.
                    CheckAssetDetail_SysConfiguration(ag, _assInfo_New);
                    CheckAssetDetail_Hardware(ag, _assInfo_New);
                    CheckAssetDetail_Software(ag, _assInfo_New);
                    CheckAssetDetail_Hotfix(ag, _assInfo_New);                    
                }
            }
            catch (Exception excep)
            {
                Window1._Log.WriteLog(LogMgr.LogLevel.ERROR, "[DashBoardControl] CheckAssetDetail(string UUID):" + excep.Message + excep.Source);
            }
            // Restriping runs even when reading failed, and after all four groups have appended
            // their rows.
            this.DrawListviewItemGrid(ref this.ListView_Event_AssetChangeDetail);
            Window1._Log.WriteLog(LogMgr.LogLevel.DEBUG, "[Window_AssetChangeDetail] CheckAssetDetail() end");
        }

        /// <summary>
        /// Builds one asset-change row: client name, UUID and MAC from the agent, the field label
        /// in the Type column, and current and previous values. The checkbox is made visible so the
        /// row can be picked for Save, and the UUID groups rows per client for checking and
        /// removal.
        /// </summary>
        private void AddAssetChangeEvent(RemoteAgentInfo ag, string _type, string current, string previous)
        {
            ListViewItem_AgentEvent item = new ListViewItem_AgentEvent()
            {
                Name = ag.ComputerName,
                UUID = ag.UUID,
                MAC = ag.MAC,
                EventType = ListViewItem_AgentEvent.AgentEventType.EventType_AssetChange,
                AssetDetail = current,
                PreviousAssetDetail = previous,
                IsCheckBoxVisible = Visibility.Visible,
                Type = _type
            };
            AgentEvent_Collection.Add(item);
        }

        /// <summary>
        /// Removes every asset-change row whose UUID matches; rows of other event types are kept
        /// even if they share that UUID.
        /// </summary>
        private void DeleteAssetChange(string UUID)
        {
            bool isExist = false;
            // Removing inside foreach invalidates the enumerator, so each pass removes one match
            // and breaks, and the do-while repeats until a full pass finds none. Three matching
            // rows therefore take four passes.
            do
            {
                isExist = false;
                foreach (ListViewItem_AgentEvent item in AgentEvent_Collection)
                {
                    if (ListViewItem_AgentEvent.AgentEventType.EventType_AssetChange == item.EventType)
                    {
                        if (item.UUID.Equals(UUID))
                        {
                            isExist = true;
                            AgentEvent_Collection.Remove(item);
                            break;
                        }
                    }
                }
            } while (isExist);
            // Refresh redraws the list after removal; the stripes are not recomputed here, so
            // remaining rows keep their previous colors.
            this.ListView_Event_AssetChangeDetail.Items.Refresh();
        }

        /// <summary>
        /// Compares the stored system configuration with the snapshot field by field and adds one
        /// row per differing field, labelled with that field's MUI name.
        /// </summary>
        private void CheckAssetDetail_SysConfiguration(RemoteAgentInfo ag, AssetInfo _assInfo_New)
        {
            try
            {
                System.Collections.Generic.List<SysConfiguration> sc = new System.Collections.Generic.List<SysConfiguration>();
                AssetInfo _assInfo_Org = new AssetInfo(true);

                // This group reads through Window1._DBPath, while the hardware, software and
                // hotfix groups use CommDef.DBPath().
                ISysConfiguration sysConfig = BRAVATRAFactory.CreateSysConfiguration(Window1._DBPath, ag.UUID);
                sysConfig.GetSysConfigurations(ref sc);
                // With no stored configuration there is nothing to compare, so no system rows are
                // added for this client.
                if (sc.Count <= 0) { return; }

                SysConfiguration sc_New = _assInfo_New.SysConfiguration;
                // Only the first stored configuration is used as the previous state.
                SysConfiguration sc_Org = sc[0];

                //check system information

                #region OS
                if (!sc_New.osname.Equals(sc_Org.osname))
                {
                    // Each row shows the new value as current and the stored value as previous.
                    this.AddAssetChangeEvent(ag, MUI_OSName, sc_New.osname, sc_Org.osname);
                }
                if (!sc_New.osversion.Equals(sc_Org.osversion))
                {
                    this.AddAssetChangeEvent(ag, MUI_OSVersion, sc_New.osversion, sc_Org.osversion);
                }
                if (!sc_New.osmanufacturer.Equals(sc_Org.osmanufacturer))
                {
                    this.AddAssetChangeEvent(ag, MUI_OSManufacturer, sc_New.osmanufacturer, sc_Org.osmanufacturer);
                }
                #endregion
                #region Computer
                if (!sc_New.oscsname.Equals(sc_Org.oscsname))
                {
                    this.AddAssetChangeEvent(ag, MUI_OSCSName, sc_New.oscsname, sc_Org.oscsname);
                }

                if (!sc_New.csmanufacturer.Equals(sc_Org.csmanufacturer))
                {
                    this.AddAssetChangeEvent(ag, MUI_CSManufacturer, sc_New.csmanufacturer, sc_Org.csmanufacturer);
                }
                if (!sc_New.csmodel.Equals(sc_Org.csmodel))
                {
                    this.AddAssetChangeEvent(ag, MUI_CSModel, sc_New.csmodel, sc_Org.csmodel);
                }
                if (!sc_New.cssystemtype.Equals(sc_Org.cssystemtype))
                {
                    this.AddAssetChangeEvent(ag, MUI_CSType, sc_New.cssystemtype, sc_Org.cssystemtype);
                }
                #endregion
                #region BIOS
                // BIOS version is compared as trimmed manufacturer, a space, then
                // biossmbiosversion; " ABC " with "V1.05" gives "ABC V1.05", so a change in either
                // part yields one row.
                string current = sc_New.biosmanufacturer.Trim();
                current += " " + sc_New.biossmbiosversion;
                string previous = sc_Org.biosmanufacturer.Trim();
                previous += " " + sc_Org.biossmbiosversion;
                if (!current.Equals(previous))
                {
                    this.AddAssetChangeEvent(ag, MUI_BIOSVersion, current, previous);
                }
                if (!sc_New.biosreleasedate.Equals(sc_Org.biosreleasedate))
                {
                    this.AddAssetChangeEvent(ag, MUI_BIOSDate, sc_New.biosreleasedate, sc_Org.biosreleasedate);
                }
                // SMBIOS version is built from the major and minor numbers, e.g. 2 and 7 give
                // "2.7".
                current = sc_New.biossmbiosmajorversion + "." + sc_New.biossmbiosminorversion;
                previous = sc_Org.biossmbiosmajorversion + "." + sc_Org.biossmbiosminorversion;
                if (!current.Equals(previous))
                {
                    this.AddAssetChangeEvent(ag, MUI_BIOSSMBIOSVersion, current, previous);
                }
                if (!sc_New.SerialNumber.Equals(sc_Org.SerialNumber))
                {
                    this.AddAssetChangeEvent(ag, MUI_BIOSSerialNumber, sc_New.SerialNumber, sc_Org.SerialNumber);
                }
                #endregion
                #region System
                // The full DateTime values are compared, so times differing only within a day
                // still add a row, even if both shown dates match.
                if (!sc_New.FirstBootTime.Equals(sc_Org.FirstBootTime))
                {
                    // Year, month and day all equal to 1 (the date of DateTime.MinValue) means the
                    // boot time is unknown and is shown as N/A; other dates use yyyy/MM/dd with
                    // invariant formatting.
                    if ((1 == sc_New.FirstBootTime.Year)
                        && (1 == sc_New.FirstBootTime.Month)
                        && (1 == sc_New.FirstBootTime.Day))
                    {
                        current = MUI_NA;
                    }
                    else
                    {
                        current = sc_New.FirstBootTime.ToString("yyyy/MM/dd", System.Globalization.DateTimeFormatInfo.InvariantInfo);
                    }

                    if ((1 == sc_Org.FirstBootTime.Year)
                        && (1 == sc_Org.FirstBootTime.Month)
                        && (1 == sc_Org.FirstBootTime.Day))
                    {
                        previous = MUI_NA;
                    }
                    else
                    {
                        previous = sc_Org.FirstBootTime.ToString("yyyy/MM/dd", System.Globalization.DateTimeFormatInfo.InvariantInfo);
                    }

                    this.AddAssetChangeEvent(ag, MUI_FirstBoot, current, previous);
                }                
                #endregion
                #region Asset tag
                // An empty or null tag on either side is shown as N/A, so a newly set tag shows
                // N/A as the previous value.
                if (!sc_New.AssetTag.Equals(sc_Org.AssetTag))
                {
                    current = sc_New.AssetTag;
                    if (string.IsNullOrEmpty(sc_New.AssetTag))
                    {
                        current = MUI_NA;
                    }
                    previous = sc_Org.AssetTag;
                    if (string.IsNullOrEmpty(sc_Org.AssetTag))
                    {
                        previous = MUI_NA;
                    }
                    this.AddAssetChangeEvent(ag, MUI_AssetTag, current, previous);
                }
                #endregion
            }
            catch (Exception excep)
            {
                Window1._Log.WriteLog(LogMgr.LogLevel.ERROR, "[DashBoardControl] CheckAssetDetail_SysConfiguration():" + excep.Message + excep.Source);
            }
        }

        /// <summary>
        /// Compares each hardware category of the snapshot with the stored hardware. Per category
        /// it builds a fingerprint from several fields, used only for the comparison, plus a
        /// comma-separated name list for display. Fingerprints follow list order, so the same
        /// devices listed in a different order count as a change. Every hardware row uses the
        /// generic hardware label in the Type column.
        /// </summary>
        private void CheckAssetDetail_Hardware(RemoteAgentInfo ag, AssetInfo _assInfo_New)
        {
            // One try covers all categories, so an exception in one category skips every later
            // category while rows already added remain.
            try
            {
                Hardware hw_New = _assInfo_New.Hardware;

                Hardware hw_Org = new Hardware();

                #region get Original asset info
                // Stored hardware for this UUID is read from the database into hw_Org by ref.
                IHardwareMgr hwMgr_Org = BRAVATRAFactory.CreateHardwareMgr(CommDef.DBPath(), ag.UUID);

                hwMgr_Org.Gets(ref hw_Org);
                #endregion

                //check hardware information
                #region CPU
                string current = string.Empty;
                // current and previous hold fingerprints, current_ref and previous_ref the display
                // lists; each category resets all four before use.
                string previous = string.Empty;
                string current_ref = string.Empty;
                string previous_ref = string.Empty;
                foreach (CPU cpu in hw_New.cpus)
                {
                    // A separator is added only once the list is non-empty, so two CPUs named A
                    // and B display as "A, B".
                    if (!string.IsNullOrEmpty(current_ref))
                    {
                        current_ref += ", ";
                    }
                    current_ref += cpu.name;
                    // Fingerprint concatenates ID, manufacturer, maximum clock speed, name, core
                    // count, logical processor count and type with no separators.
                    current += cpu.ID + cpu.manufacturer + cpu.maxclockspeed + cpu.name + cpu.numberofcores + cpu.numberoflogicalprocessores + cpu.type;
                }
                foreach (CPU cpu in hw_Org.cpus)
                {
                    if (!string.IsNullOrEmpty(previous_ref))
                    {
                        previous_ref += ", ";
                    }
                    previous_ref += cpu.name;
                    previous += cpu.ID + cpu.manufacturer + cpu.maxclockspeed + cpu.name + cpu.numberofcores + cpu.numberoflogicalprocessores + cpu.type;
                }
                // A row is added only when fingerprints differ; it shows names only, so a change
                // in, say, clock speed shows the same names on both sides.
                if (!current.Equals(previous))
                {
                    this.AddAssetChangeEvent(ag, MUI_HW, current_ref, previous_ref);
                }
                #endregion

                #region RAM
                // Capacities are summed in bytes; a value Convert.ToUInt64 rejects is skipped by
                // the empty catch but still enters the fingerprint.
                ulong cap_cur = 0;
                ulong cap_pre = 0;
                current = string.Empty;
                previous = string.Empty;
                foreach (RAM ram in hw_New.rams)
                {
                    try
                    {
                        cap_cur = cap_cur + Convert.ToUInt64(ram.capacity);
                    }
                    catch { }
                    // Fingerprint covers capacity, part number, serial number and speed of each
                    // module.
                    current = current + ram.capacity + ram.partNumber + ram.serialNumber + ram.speed;
                }
                foreach (RAM ram in hw_Org.rams)
                {
                    try
                    {
                        cap_pre = cap_pre + Convert.ToUInt64(ram.capacity);
                    }
                    catch { }
                    previous = previous + ram.capacity + ram.partNumber + ram.serialNumber + ram.speed;
                }
                // Shifting by 30 divides by 2^30, giving whole GiB rounded down: two
                // 4294967296-byte modules sum to 8589934592, which becomes 8, while a lone
                // 536870912-byte module becomes 0.
                cap_cur = cap_cur >> 30;
                cap_pre = cap_pre >> 30;
                // Because serial and part numbers are in the fingerprint, swapping a module for an
                // equal-size one adds a row such as "8 GB" against "8 GB".
                if (!current.Equals(previous))
                {
                    this.AddAssetChangeEvent(ag, MUI_HW, cap_cur.ToString() + " GB", cap_pre.ToString() + " GB");
                }
                #endregion
                #region VGA
                current = string.Empty;
                previous = string.Empty;
                current_ref = string.Empty;
                previous_ref = string.Empty;
                foreach (VGA vga in hw_New.vgas)
                {
                    if (!string.IsNullOrEmpty(current_ref))
                    {
                        current_ref += ", ";
                    }
                    current_ref += vga.name;
                    // VGA fingerprint uses adapter compatibility, adapter RAM and name.
                    current = current + vga.adaptercompatibility + vga.adapterram + vga.name;
                }
                foreach (VGA vga in hw_Org.vgas)
                {
                    if (!string.IsNullOrEmpty(previous_ref))
                    {
                        previous_ref += ", ";
                    }
                    previous_ref += vga.name;
                    previous = previous + vga.adaptercompatibility + vga.adapterram + vga.name;
                }
                if (!current.Equals(previous))
                {
                    this.AddAssetChangeEvent(ag, MUI_HW, current_ref, previous_ref);
                }
                #endregion
                #region CHIPSET
                current = string.Empty;
                previous = string.Empty;
                current_ref = string.Empty;
                previous_ref = string.Empty;
                foreach (CHIPSET chipset in hw_New.chipsets)
                {
                    if (!string.IsNullOrEmpty(current_ref))
                    {
                        current_ref += ", ";
                    }
                    current_ref += chipset.name;
                    // Chipset, Bluetooth and battery fingerprints hold only names, so only a name,
                    // count or order change adds a row for them.
                    current += chipset.name;
                }
                foreach (CHIPSET chipset in hw_Org.chipsets)
                {
                    if (!string.IsNullOrEmpty(previous_ref))
                    {
                        previous_ref += ", ";
                    }
                    previous_ref += chipset.name;
                    previous += chipset.name;
                }
                if (!current.Equals(previous))
                {
                    this.AddAssetChangeEvent(ag, MUI_HW, current_ref, previous_ref);
                }
                #endregion
                #region HDD
                current = string.Empty;
                previous = string.Empty;
                current_ref = string.Empty;
                previous_ref = string.Empty;
                foreach (HDD hdd in hw_New.hdds)
                {
                    if (!string.IsNullOrEmpty(current_ref))
                    {
                        current_ref += ", ";
                    }
                    current_ref += hdd.caption;
                    // HDD fingerprint uses caption, interface type, serial number and size, so a
                    // replaced disk with the same caption still differs by serial.
                    current = current + hdd.caption + hdd.interfacetype + hdd.serialNumber + hdd.size;
                }
                foreach (HDD hdd in hw_Org.hdds)
                {
                    if (!string.IsNullOrEmpty(previous_ref))
                    {
                        previous_ref += ", ";
                    }
                    previous_ref += hdd.caption;
                    previous = previous + hdd.caption + hdd.interfacetype + hdd.serialNumber + hdd.size;
                }
                if (!current.Equals(previous))
                {
                    this.AddAssetChangeEvent(ag, MUI_HW, current_ref, previous_ref);
                }
                #endregion
                #region ODD
                current = string.Empty;
                previous = string.Empty;
                current_ref = string.Empty;
                previous_ref = string.Empty;
                foreach (ODD odd in hw_New.odds)
                {
                    if (!string.IsNullOrEmpty(current_ref))
                    {
                        current_ref += ", ";
                    }
                    current_ref += odd.name;
                    // Optical drive fingerprint uses media type, name and serial number.
                    current = current + odd.mediatype + odd.name + odd.serialNumber;
                }
                foreach (ODD odd in hw_Org.odds)
                {
                    if (!string.IsNullOrEmpty(previous_ref))
                    {
                        previous_ref += ", ";
                    }
                    previous_ref += odd.name;
                    previous = previous + odd.mediatype + odd.name + odd.serialNumber;
                }
                if (!current.Equals(previous))
                {
                    this.AddAssetChangeEvent(ag, MUI_HW, current_ref, previous_ref);
                }
                #endregion
                #region NETWORK
                // Adapters are split by type so LAN, WLAN and mobile broadband are compared
                // separately, each able to produce its own row.
                List<NETWORK> lan_new = new List<NETWORK>();
                List<NETWORK> wlan_new = new List<NETWORK>();
                List<NETWORK> mb_new = new List<NETWORK>();
                List<NETWORK> lan_old = new List<NETWORK>();
                List<NETWORK> wlan_old = new List<NETWORK>();
                List<NETWORK> mb_old = new List<NETWORK>();

                foreach (NETWORK network in hw_New.networks)
                {
                    // Type is matched after ToLower, so "LAN" and "lan" both count; adapters of
                    // any other type land in no list and are never compared.
                    if (network.type.ToLower().Equals("lan"))
                    {
                        // Clones are stored in the per-type lists.
                        lan_new.Add((NETWORK)network.Clone());
                    }
                    else if (network.type.ToLower().Equals("wlan"))
                    {
                        wlan_new.Add((NETWORK)network.Clone());
                    }
                    else if (network.type.ToLower().Equals("mobile broadband"))
                    {
                        mb_new.Add((NETWORK)network.Clone());
                    }
                }
                foreach (NETWORK network in hw_Org.networks)
                {
                    if (network.type.ToLower().Equals("lan"))
                    {
                        lan_old.Add((NETWORK)network.Clone());
                    }
                    else if (network.type.ToLower().Equals("wlan"))
                    {
                        wlan_old.Add((NETWORK)network.Clone());
                    }
                    else if (network.type.ToLower().Equals("mobile broadband"))
                    {
                        mb_old.Add((NETWORK)network.Clone());
                    }
                }
                #region LAN
                current = string.Empty;
                previous = string.Empty;
                current_ref = string.Empty;
                previous_ref = string.Empty;
                foreach (NETWORK network in lan_new)
                {
                    if (!string.IsNullOrEmpty(current_ref))
                    {
                        current_ref += ", ";
                    }
                    current_ref += network.name;
                    // LAN and WLAN fingerprints include MAC address, manufacturer, name and type.
                    current += network.mac + network.manufacturer + network.name + network.type;
                }
                foreach (NETWORK network in lan_old)
                {
                    if (!string.IsNullOrEmpty(previous_ref))
                    {
                        previous_ref += ", ";
                    }
                    previous_ref += network.name;
                    previous += network.mac + network.manufacturer + network.name + network.type;
                }
                if (!current.Equals(previous))
                {
                    this.AddAssetChangeEvent(ag, MUI_HW, current_ref, previous_ref);
                }
                #endregion
                #region WLAN
                current = string.Empty;
                previous = string.Empty;
                current_ref = string.Empty;
                previous_ref = string.Empty;
                foreach (NETWORK network in wlan_new)
                {
                    if (!string.IsNullOrEmpty(current_ref))
                    {
                        current_ref += ", ";
                    }
                    current_ref += network.name;
                    current += network.mac + network.manufacturer + network.name + network.type;
                }
                foreach (NETWORK network in wlan_old)
                {
                    if (!string.IsNullOrEmpty(previous_ref))
                    {
                        previous_ref += ", ";
                    }
                    previous_ref += network.name;
                    previous += network.mac + network.manufacturer + network.name + network.type;
                }
                if (!current.Equals(previous))
                {
                    this.AddAssetChangeEvent(ag, MUI_HW, current_ref, previous_ref);
                }
                #endregion
                #region Mobile Broadband
                current = string.Empty;
                previous = string.Empty;
                current_ref = string.Empty;
                previous_ref = string.Empty;
                foreach (NETWORK network in mb_new)
                {
                    if (!string.IsNullOrEmpty(current_ref))
                    {
                        current_ref += ", ";
                    }
                    current_ref += network.name;
                    // The mobile broadband fingerprint leaves out the MAC, so only manufacturer,
                    // name or type changes count there.
                    current = current + network.manufacturer + network.name + network.type;
                }
                foreach (NETWORK network in mb_old)
                {
                    if (!string.IsNullOrEmpty(previous_ref))
                    {
                        previous_ref += ", ";
                    }
                    previous_ref += network.name;
                    previous = previous + network.manufacturer + network.name + network.type;
                }
                if (!current.Equals(previous))
                {
                    this.AddAssetChangeEvent(ag, MUI_HW, current_ref, previous_ref);
                }
                #endregion
                #endregion
                #region MODEM_DIALING
                current = string.Empty;
                previous = string.Empty;
                current_ref = string.Empty;
                previous_ref = string.Empty;
                foreach (MODEM modem in hw_New.modems)
                {
                    if (!string.IsNullOrEmpty(current_ref))
                    {
                        current_ref += ", ";
                    }
                    current_ref += modem.name;
                    // Modem fingerprint uses name, port and provider name.
                    current = current + modem.name + modem.port + modem.providername;
                }
                foreach (MODEM modem in hw_Org.modems)
                {
                    if (!string.IsNullOrEmpty(previous_ref))
                    {
                        previous_ref += ", ";
                    }
                    previous_ref += modem.name;
                    previous = previous + modem.name + modem.port + modem.providername;
                }
                if (!current.Equals(previous))
                {
                    this.AddAssetChangeEvent(ag, MUI_HW, current_ref, previous_ref);
                }
                #endregion
                #region BLUETOOTH
                current = string.Empty;
                previous = string.Empty;
                current_ref = string.Empty;
                previous_ref = string.Empty;
                foreach (BLUETOOTH bluetooth in hw_New.bluetoothes)
                {
                    if (!string.IsNullOrEmpty(current_ref))
                    {
                        current_ref += ", ";
                    }
                    current_ref += bluetooth.name;
                    current += bluetooth.name;
                }
                foreach (BLUETOOTH bluetooth in hw_Org.bluetoothes)
                {
                    if (!string.IsNullOrEmpty(previous_ref))
                    {
                        previous_ref += ", ";
                    }
                    previous_ref += bluetooth.name;
                    previous += bluetooth.name;
                }
                if (!current.Equals(previous))
                {
                    this.AddAssetChangeEvent(ag, MUI_HW, current_ref, previous_ref);
                }
                #endregion
                #region SOUNDDEVICE
                current = string.Empty;
                previous = string.Empty;
                current_ref = string.Empty;
                previous_ref = string.Empty;
                foreach (SOUNDDEVICE sounddevice in hw_New.sounddeices)
                {
                    if (!string.IsNullOrEmpty(current_ref))
                    {
                        current_ref += ", ";
                    }
                    current_ref += sounddevice.name;
                    // Sound device fingerprint uses name and manufacturer.
                    current = current + sounddevice.name + sounddevice.manufacturer;
                }
                foreach (SOUNDDEVICE sounddevice in hw_Org.sounddeices)
                {
                    if (!string.IsNullOrEmpty(previous_ref))
                    {
                        previous_ref += ", ";
                    }
                    previous_ref += sounddevice.name;
                    previous = previous + sounddevice.name + sounddevice.manufacturer;
                }
                if (!current.Equals(previous))
                {
                    this.AddAssetChangeEvent(ag, MUI_HW, current_ref, previous_ref);
                }
                #endregion
                #region BATTERY
                current = string.Empty;
                previous = string.Empty;
                current_ref = string.Empty;
                previous_ref = string.Empty;
                foreach (BATTERY battery in hw_New.batterys)
                {
                    if (!string.IsNullOrEmpty(current_ref))
                    {
                        current_ref += ", ";
                    }
                    current_ref += battery.name;
                    current += battery.name;
                }
                foreach (BATTERY battery in hw_Org.batterys)
                {
                    if (!string.IsNullOrEmpty(previous_ref))
                    {
                        previous_ref += ", ";
                    }
                    previous_ref += battery.name;
                    previous += battery.name;
                }
                if (!current.Equals(previous))
                {
                    this.AddAssetChangeEvent(ag, MUI_HW, current_ref, previous_ref);
                }
                #endregion
            }
            catch (Exception excep)
            {
                Window1._Log.WriteLog(LogMgr.LogLevel.ERROR, "[DashBoardControl] CheckAssetDetail_Hardware():" + excep.Message + excep.Source);
            }            
        }

        /// <summary>
        /// Matches programs by name and publisher concatenated, so name Foo with publisher Bar
        /// gives key "FooBar". A match with a different version adds a row with both versions, a
        /// snapshot program with no stored match adds a row with an empty previous value, and a
        /// stored program missing from the snapshot adds a row whose current side is the removed
        /// label.
        /// </summary>
        private void CheckAssetDetail_Software(RemoteAgentInfo ag, AssetInfo _assInfo_New)
        {
            try
            {
                List<Software> _sw_New = _assInfo_New.Softwares;
                List<Software> _sw_Org = new List<Software>();

                #region Get Original asset info
                // Stored software for this UUID is read from the database into _sw_Org by ref.
                ISoftware swMgr_Org = BRAVATRAFactory.CreateSoftware(CommDef.DBPath(), ag.UUID);
                swMgr_Org.GetSoftwares(ref _sw_Org);
                #endregion
                #region check software information
                foreach (Software sw_New in _sw_New)
                {
                    bool isInstalled = true;
                    string tmp = string.Empty;
                    tmp = sw_New.name + sw_New.publisher;
                    foreach (Software sw_Org in _sw_Org)
                    {
                        string tmp2 = string.Empty;
                        tmp2 = sw_Org.name + sw_Org.publisher;
                        if (tmp.Equals(tmp2))
                        {
                            // Only the first stored entry with the same key is examined because of
                            // the break below.
                            if (!sw_New.version.Equals(sw_Org.version))
                            {
                                AddAssetChangeEvent(ag, MUI_Software, 
                                    string.Format("{0} ({1})", sw_New.name, sw_New.version), 
                                    string.Format("{0} ({1})", sw_Org.name, sw_Org.version));
                            }
                            // Clearing isInstalled marks the program as known even when only its
                            // version changed, so it is not also reported as new.
                            isInstalled = false;
                            break;
                        }
                    }

                    if (isInstalled)
                    {
                        // New program: current shows "name (version)", e.g. "Foo (1.2)", and
                        // previous is empty.
                        this.AddAssetChangeEvent(ag,  MUI_Software,                            
                            string.Format("{0} ({1})", sw_New.name, sw_New.version),
                            string.Empty);
                    }
                }
                

                //check removed software by comparing name and publisher
                foreach (Software sw_Org in _sw_Org)
                {
                    // Second pass runs the match the other way round to find stored programs no
                    // longer present.
                    bool isRemoved = true;
                    string tmp = string.Empty;
                    tmp = sw_Org.name + sw_Org.publisher;
                    foreach (Software sw_New in _sw_New)
                    {
                        string tmp2 = string.Empty;
                        tmp2 = sw_New.name + sw_New.publisher;
                        if (tmp2.Equals(tmp))
                        {
                            isRemoved = false;
                            break;
                        }
                    }

                    if (isRemoved)
                    {
                        // Removed program: current shows the removed label and previous shows the
                        // old "name (version)".
                        this.AddAssetChangeEvent(ag, MUI_Software, 
                            MUI_SW_Removed, 
                            string.Format("{0} ({1})", sw_Org.name, sw_Org.version));
                    }
                }
                #endregion
            }
            catch (Exception excep)
            {
                Window1._Log.WriteLog(LogMgr.LogLevel.ERROR, "[DashBoardControl] CheckAssetDetail_Software():" + excep.Message + excep.Source);
            }            
        }

        /// <summary>
        /// Same two-pass match as software but keyed by id plus description. Hotfixes carry no
        /// version, so an entry is only ever new (current id, empty previous) or removed (removed
        /// label as current, old id as previous).
        /// </summary>
        private void CheckAssetDetail_Hotfix(RemoteAgentInfo ag, AssetInfo _assInfo_New)
        {
            try
            {
                List<Hotfix> _hf_New = _assInfo_New.Hotfixs;
                List<Hotfix> _hf_Org = new List<Hotfix>();

                #region Get Original asset info
                // Stored hotfixes for this UUID are read from the database into _hf_Org by ref.
                IHotfix hfMgr_Org = BRAVATRAFactory.CreateHotfix(CommDef.DBPath(), ag.UUID);
                hfMgr_Org.GetHotFixes(ref _hf_Org);
                #endregion
                #region check hotfix information
                foreach (Hotfix hf_New in _hf_New)
                {
                    bool isInstalled = true;
                    string tmp = string.Empty;
                    // A hotfix whose description changed while its id stayed the same gets a new
                    // key, so it is reported both as new and as removed.
                    tmp=tmp+hf_New.id+hf_New.description;
                    foreach (Hotfix hf_Org in _hf_Org)
                    {
                        string tmp2 = string.Empty;
                        tmp2=tmp2+hf_Org.id+hf_Org.description;
                        if (tmp.Equals(tmp2))
                        {
                            isInstalled = false;
                            break;
                        }
                    }

                    if (isInstalled)
                    {
                        this.AddAssetChangeEvent(ag,  MUI_Hotfix, 
                            hf_New.id,
                            string.Empty);
                    }
                }


                //check removed hotfixes by comparing id and description
                foreach (Hotfix hf_Org in _hf_Org)
                {
                    bool isRemoved = true;
                    string tmp = string.Empty;
                    tmp = tmp+hf_Org.id+hf_Org.description;
                    foreach (Hotfix hf_New in _hf_New)
                    {
                        string tmp2 = string.Empty;
                        tmp2 = tmp2 + hf_New.id + hf_New.description;
                        if (tmp2.Equals(tmp))
                        {
                            isRemoved = false;
                            break;
                        }
                    }

                    if (isRemoved)
                    {
                        this.AddAssetChangeEvent(ag, MUI_Hotfix, 
                            MUI_Hotfix_Removed, hf_Org.id);
                    }
                }
                #endregion
            }
            catch (Exception excep)
            {
                Window1._Log.WriteLog(LogMgr.LogLevel.ERROR, "[DashBoardControl] CheckAssetDetail_Hotfix():" + excep.Message + excep.Source);
            }
            
        }
        #endregion
        #endregion

        #region  check detail information for abnormal state
        #region Clients are offline up to {0} day(s)
        /// <summary>
        /// Adds a row for each managed client that is offline and whose last login is at least the
        /// registry threshold in days old.
        /// </summary>
        public void CheckOfflineTimeoutClients()
        {

            Window1._Log.WriteLog(LogMgr.LogLevel.DEBUG, "[Window_AssetChangeDetail] CheckOfflineTimeoutClients() start");
            try
            {
                // If the registry value cannot be converted the exception is caught below and no
                // offline rows are added.
                int _RegValue_OfflineTimeout = Convert.ToInt32(CommFunc.GetLocalMachineRegistry(CommDef._RegPath, CommDef._RegKey_Notification_OfflineTimeout));
                DateTime now = System.DateTime.Now;
                foreach (KeyValuePair<string, RemoteAgentInfo> pair in Window1._Managed_AgList)
                {
                    // Online clients are never flagged, however old their login time.
                    if (!pair.Value.IsOnline)
                    {
                        // Elapsed time is measured from LoginTime. TotalDays keeps the fraction
                        // for the threshold test while ts.Days, the whole days, goes into the
                        // message: with threshold 7 and 7.5 days elapsed the row shows 7; at 6.9
                        // days there is no row.
                        TimeSpan ts = new TimeSpan(now.Ticks - pair.Value.LoginTime.Ticks);
                        if (ts.TotalDays >= _RegValue_OfflineTimeout)
                        {
                            //timeout
                            ListViewItem_AgentEvent item = new ListViewItem_AgentEvent()
                            {
                                Name = pair.Value.ComputerName,
                                UUID = pair.Value.UUID,
                                MAC = pair.Value.MAC,
                                EventType = ListViewItem_AgentEvent.AgentEventType.EventType_OfflineTimeout,
                                AssetDetail = MUI_Offlinetimeout.Replace("0+-()[]", ts.Days.ToString())
                            };
                            // These rows are not asset-change rows, so select-all never checks
                            // them and DeleteAssetChange never removes them.
                            this.AgentEvent_Collection.Add(item);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                //handle exception
                Window1._Log.WriteLog(LogMgr.LogLevel.ERROR, "[Window_AssetChangeDetail] CheckOfflineTimeoutClients(): " + e.Message);
            }
            // Restriping follows even when the check failed part way.
            this.DrawListviewItemGrid(ref this.ListView_Event_AssetChangeDetail);
            Window1._Log.WriteLog(LogMgr.LogLevel.DEBUG, "[Window_AssetChangeDetail] CheckOfflineTimeoutClients() end");
        }
        #endregion
        #region License will be overdue after {0} day(s)
        /// <summary>
        /// Unlike the other checks, clients come from the license store by name, not from the
        /// managed agent list, so these rows carry empty UUID and MAC.
        /// </summary>
        public void CheckSWLicenseOverdue()
        {
            Window1._Log.WriteLog(LogMgr.LogLevel.DEBUG, "[Window_AssetChangeDetail] CheckSWLicenseOverdue() start");
            try 
            {
                // Threshold in days read from the registry; a conversion failure ends the check
                // with no license rows.
                int _RegValue_SWLicenseOverdue = Convert.ToInt32(CommFunc.GetLocalMachineRegistry(CommDef._RegPath, CommDef._RegKey_Notification_SWLicenseOverdue));
                DateTime now = System.DateTime.Now;
                SWLicMgr.XMLSWLicFactory swXMLLicFact = new XMLSWLicFactory();
                List<string> clientNameList = new List<string>();
                // Fills clientNameList with the client names that have license data under the
                // database path.
                SWLicMgr.XMLSWLicense.Gets(Window1._DBPath, ref clientNameList);
                foreach (string clientName in clientNameList)
                {
                    List<string> licKeys = new List<string>();
                    swXMLLicFact = new XMLSWLicFactory();
                    // A license manager is created per client name and reads that client's keys
                    // into licKeyList.
                    SWLicMgr.ISWLicense swLicMgr = swXMLLicFact.CreateSWLicMgr(Window1._DBPath, clientName);
                    List<LicenseKey> licKeyList = new List<LicenseKey>();
                    swLicMgr.Gets(ref licKeyList);
                    foreach (LicenseKey licKey in licKeyList)
                    {
                        // licKeys is per client and records only keys already reported, so a key
                        // repeated in one client's list gives one row for that client.
                        if (licKeys.IndexOf(licKey.LicKey) > -1)
                        {
                            continue;
                        }
                        bool isAdd = false;
                        string msg = string.Empty;
                        // A due date before now means expired and always gets a row, independent
                        // of the threshold.
                        if (licKey.DueDate.Ticks < now.Ticks)
                        {
                            //expired                            
                            msg = this.MUI_LicenseHasOverdued;
                            isAdd = true;
                        }
                        else
                        {
                            // Remaining time under the threshold reports ts.Days + 1, so 2.3 days
                            // left shows 3, and exactly 2.0 days also shows 3; a due date equal to
                            // now shows 1.
                            TimeSpan ts = new TimeSpan(licKey.DueDate.Ticks - now.Ticks);                            
                            if (ts.TotalDays < _RegValue_SWLicenseOverdue)
                            {
                                //going to expire
                                isAdd = true;

                                int day = ts.Days + 1;

                                msg = this.MUI_LicenseOverdue.Replace("0+-()[]", day.ToString());
                            }
                        }
                        if (isAdd)
                        {
                            // The key is recorded only when a row is added.
                            licKeys.Add(licKey.LicKey);
                            ListViewItem_AgentEvent item = new ListViewItem_AgentEvent()
                            {
                                Name = clientName,
                                UUID = string.Empty,
                                MAC = string.Empty,
                                EventType = ListViewItem_AgentEvent.AgentEventType.EventType_OverdueSoftware,
                                AssetDetail = msg
                            };
                            this.AgentEvent_Collection.Add(item);
                        }
                    }

                }
            }
            catch (Exception e)
            {
                Window1._Log.WriteLog(LogMgr.LogLevel.ERROR, "[Window_AssetChangeDetail] CheckSWLicenseOverdue():" + e.Message + e.Source);
            }
            this.DrawListviewItemGrid(ref this.ListView_Event_AssetChangeDetail);
            Window1._Log.WriteLog(LogMgr.LogLevel.DEBUG, "[Window_AssetChangeDetail] CheckSWLicenseOverdue() end");
        }
        #endregion
        #region Check system first boot time, Clients are used up to {0} year(s)
        /// <summary>
        /// Adds a row for each managed client whose stored first boot time is at least the
        /// threshold in years old, with one year counted as 365 days.
        /// </summary>
        public void CheckFirstBootOverdue()
        {
            Window1._Log.WriteLog(LogMgr.LogLevel.DEBUG, "[Window_AssetChangeDetail] CheckFirstBootOverdue() start");
            // One try wraps the whole loop, so a failure reading any client's configuration skips
            // every later client.
            try
            {
                int _RegValue_FirstbootOverdue = Convert.ToInt32(CommFunc.GetLocalMachineRegistry(CommDef._RegPath, CommDef._RegKey_Notification_FirstBootOverdue));
                // Threshold years become days by multiplying by 365, e.g. 3 gives 1095.
                int total_days = 365 * _RegValue_FirstbootOverdue;
                DateTime now = System.DateTime.Now;

                foreach (KeyValuePair<string, RemoteAgentInfo> pair in Window1._Managed_AgList)
                {
                    List<SysConfiguration> sc;

                    // The boot time comes from the stored configuration, not from a pending asset
                    // snapshot.
                    ISysConfiguration sysConfig = BRAVATRAFactory.CreateSysConfiguration(Window1._DBPath, pair.Value.UUID);

                    sc = new List<SysConfiguration>();

                    sysConfig.GetSysConfigurations(ref sc);

                    if (sc.Count <= 0)
                    {
                        continue;
                    }

                    // A boot time of year, month and day all 1 is unknown, so the client is not
                    // judged.
                    if ((1 == sc[0].FirstBootTime.Year)
                        && (1 == sc[0].FirstBootTime.Month)
                        && (1 == sc[0].FirstBootTime.Day))
                    {
                        //no need to check since system first boot time is NA
                        continue;
                    }

                    TimeSpan ts2 = new TimeSpan(now.Ticks - sc[0].FirstBootTime.Ticks);
                    // The reported age is whole days divided by 365 and truncated: 1200 days
                    // against a 3-year threshold passes and shows 3.
                    if (ts2.TotalDays >= total_days)
                    {
                        //timeout
                        int year = ts2.Days / 365;

                        ListViewItem_AgentEvent item = new ListViewItem_AgentEvent()
                        {
                            Name = pair.Value.ComputerName,
                            UUID = pair.Value.UUID,
                            MAC = pair.Value.MAC,
                            EventType = ListViewItem_AgentEvent.AgentEventType.EventType_FirstBootSoftware,
                            AssetDetail = MUI_FirstBootTimeout.Replace("0+-()[]", year.ToString())
                        };
                        this.AgentEvent_Collection.Add(item);
                    }
                }
            }
            catch (Exception e)
            {
                //handle exception
                Window1._Log.WriteLog(LogMgr.LogLevel.ERROR, "[Window_AssetChangeDetail] CheckFirstBootOverdue(): " + e.Message);
            }
            this.DrawListviewItemGrid(ref this.ListView_Event_AssetChangeDetail);
            Window1._Log.WriteLog(LogMgr.LogLevel.DEBUG, "[Window_AssetChangeDetail] CheckFirstBootOverdue() end");
        }
        #endregion
        #endregion
        #region saving asset change event
        /// <summary>
        /// Save only notifies the server; the rows stay until the server replies
        /// AgentSaveAssetChange_Done for each UUID, handled in MessageReceivedFromConSvc.
        /// </summary>
        private void Button_Save_Click(object sender, RoutedEventArgs e)
        {
            List<string> uuidList = new List<string>();
            try
            {
                // Collects the distinct UUIDs of all checked rows, so a client with many checked
                // rows is sent once.
                foreach (ListViewItem_AgentEvent item in AgentEvent_Collection)
                {
                    if (item.IsChecked)
                    {
                        // to avoid multiple evnet of different hardware such as HDD, CPU, RAM, SW and other things
                        // we only need to send one(only store one) message to ConSvc so that there will be few load for ConSvc
                        if (!uuidList.Contains(item.UUID))
                        {
                            uuidList.Add(item.UUID);
                        }
                    }
                }
            }
            catch (Exception excep)
            {
                Window1._Log.WriteLog(LogMgr.LogLevel.ERROR, "[Window_AssetChangeDetail] Button_Save_Click(), get list: " + excep.Message);
            }

            foreach (string uuid in uuidList)
            {
                // Each UUID is sent in its own try, so one failed send does not stop the others.
                try
                {
                    // The message is a two-item list: the command name, then the UUID.
                    List<string> msg = new List<string>();
                    msg.Add("AgentSaveAssetChange");
                    msg.Add(uuid);
                    // With no server object the send is skipped without logging.
                    if (null != Window1.rmobj_Server)
                    {
                        Window1.rmobj_Server.SendMessageToServer(msg);
                    }
                }
                catch (Exception excep)
                {
                    Window1._Log.WriteLog(LogMgr.LogLevel.ERROR, "[Window_AssetChangeDetail] Button_Save_Click(), notify ConSvc: " + excep.Message);
                }
            }
        }
        #endregion
        #region event handler
        #region CheckBox Event handler
        /// <summary>
        /// Checking the header checks only asset-change rows and enables Save if at least one
        /// exists; unchecking it, or a null indeterminate state, clears every row of any type and
        /// disables Save.
        /// </summary>
        private void CheckBox_AssetChange_SelectAll_Click(object sender, RoutedEventArgs e)
        {
            bool isHasAssetChangeItem = false;
            bool? ischecked = (sender as CheckBox).IsChecked;
            foreach (ListViewItem_AgentEvent item in AgentEvent_Collection)
            {
                if (ischecked.HasValue && ischecked.Value)
                {
                    if (item.EventType == ListViewItem_AgentEvent.AgentEventType.EventType_AssetChange)
                    {
                        item.IsChecked = true;
                        isHasAssetChangeItem = true;
                    }
                }
                else
                {
                    item.IsChecked = false;
                }
            }
            // Refresh makes the row checkboxes show the new IsChecked values.
            this.ListView_Event_AssetChangeDetail.Items.Refresh();
            if (ischecked.HasValue && ischecked.Value)
            {
                // With no asset-change rows Save keeps its current enabled state.
                if (isHasAssetChangeItem)
                {
                    this.Button_SaveAssetChange.IsEnabled = true;
                }
            }
            else
            {
                this.Button_SaveAssetChange.IsEnabled = false;
            }            
        }

        /// <summary>
        /// Checking one row checks every asset-change row of the same client, matching Save, which
        /// works per UUID.
        /// </summary>
        private void CheckBox_Asset_Checked(object sender, RoutedEventArgs e)
        {
            this.Button_SaveAssetChange.IsEnabled = true;
            //just for fix defect don't set interactive listview item
            if (null != sender)
            {
                // The row's content becomes the selected item so SelectedItem names the client
                // whose checkbox was clicked, not a row selected earlier.
                System.Windows.Controls.ListViewItem listViewItem = this.GetVisualParent<System.Windows.Controls.ListViewItem>(sender);
                if (null != listViewItem)
                {
                    this.ListView_Event_AssetChangeDetail.SelectedItem = listViewItem.Content;
                }
            }
            if (null != this.ListView_Event_AssetChangeDetail.SelectedItem)
            {
                // The cast assumes the selected item is a row from AgentEvent_Collection, which is
                // the list's source.
                string UUID = ((ListViewItem_AgentEvent)(this.ListView_Event_AssetChangeDetail.SelectedItem)).UUID;
                foreach (ListViewItem_AgentEvent item in AgentEvent_Collection)
                {
                    if (ListViewItem_AgentEvent.AgentEventType.EventType_AssetChange == item.EventType)
                    {
                        if (item.UUID.Equals(UUID))
                        {
                            item.IsChecked = true;
                        }
                    }
                }
            }
            // The header checkbox mirrors whether all asset-change rows are checked; setting
            // IsChecked in code raises no Click, so the select-all handler does not run again.
            bool bAllTrue = true;
            foreach (ListViewItem_AgentEvent item in AgentEvent_Collection)
            {
                if (ListViewItem_AgentEvent.AgentEventType.EventType_AssetChange == item.EventType)
                {
                    if (!item.IsChecked)
                    {
                        bAllTrue = false;
                        break;
                    }
                }
            }
            if (bAllTrue)
            {
                this.CheckBox_AssetChange_SelectAll.IsChecked = true;
            }
            else
            {
                this.CheckBox_AssetChange_SelectAll.IsChecked = false;
            }
            // Refresh shows the group of rows checked above.
            this.ListView_Event_AssetChangeDetail.Items.Refresh();
        }

        /// <summary>
        /// Walks up the visual tree and returns the first element of type T, the object itself if
        /// it already is one, or null when the top is reached or the object is not a
        /// DependencyObject.
        /// </summary>
        public T GetVisualParent<T>(object childObject) where T : Visual
        {
            DependencyObject child = childObject as DependencyObject;
            while ((child != null) && !(child is T))
            {
                child = System.Windows.Media.VisualTreeHelper.GetParent(child);
            }
            return child as T;
        }

        /// <summary>
        /// Unchecking one row clears every asset-change row of the same client and unchecks the
        /// header checkbox.
        /// </summary>
        private void CheckBox_Asset_Unchecked(object sender, RoutedEventArgs e)
        {
            this.CheckBox_AssetChange_SelectAll.IsChecked = false;
            // Set when any asset-change row is still checked; it decides whether Save stays
            // enabled.
            bool hasItemChecked = false;
            //if no item be checked again, we can't save the change
            foreach (ListViewItem_AgentEvent item in AgentEvent_Collection)
            {
                if (item.IsChecked && item.EventType == ListViewItem_AgentEvent.AgentEventType.EventType_AssetChange)
                {
                    hasItemChecked = true;
                    break;
                }
            }            
            //just for fix defect don't set interactive listview item
            if (null != sender)
            {
                // Same selection step as in CheckBox_Asset_Checked, so SelectedItem names the row
                // just unchecked.
                System.Windows.Controls.ListViewItem listViewItem = this.GetVisualParent<System.Windows.Controls.ListViewItem>(sender);
                if (null != listViewItem)
                {
                    this.ListView_Event_AssetChangeDetail.SelectedItem = listViewItem.Content;
                }
            }            
            if (null != this.ListView_Event_AssetChangeDetail.SelectedItem)
            {
                string UUID = ((ListViewItem_AgentEvent)(this.ListView_Event_AssetChangeDetail.SelectedItem)).UUID;                
                foreach (ListViewItem_AgentEvent item in AgentEvent_Collection)
                {
                    if (ListViewItem_AgentEvent.AgentEventType.EventType_AssetChange == item.EventType)
                    {
                        if (item.UUID.Equals(UUID))
                        {
                            // Unchecks the rest of this client's group.
                            item.IsChecked = false;
                        }
                    }
                }                    
            }
            this.ListView_Event_AssetChangeDetail.Items.Refresh();            
            
            this.CheckBox_AssetChange_SelectAll.IsChecked = false;
            // Save enablement follows hasItemChecked from the scan above.
            if (hasItemChecked)
            {
                this.Button_SaveAssetChange.IsEnabled = true;
            }
            else
            {
                this.Button_SaveAssetChange.IsEnabled = false;
            }
        }

        /// <summary>
        /// The header checkbox is reached through its Loaded event; this is the only assignment of
        /// the field.
        /// </summary>
        private void CheckBox_Loaded(object sender, RoutedEventArgs e)
        {
            this.CheckBox_AssetChange_SelectAll = sender as CheckBox;
        }
        #endregion

        /// <summary>
        /// Subscribes to server messages for the window's lifetime; Window_Closing removes the same
        /// handler. Failures here are swallowed.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                #region register ConSvc message event handler
                Window1.rmtObj.ServerMessageReceived += new EventHandler<MessageReceiveArg>(this.MessageReceivedFromConSvc);
                #endregion

                #region ?? if this window is top window, some events will be sent to this window until click icon(original) ??
                // One-shot 100 ms timer: DT_Tick stops it on its first tick.
                DispatcherTimer dt = new DispatcherTimer();
                dt.Interval = new System.TimeSpan(0, 0, 0, 0, 100);
                dt.Tick += new EventHandler(this.DT_Tick);
                dt.Start();
                #endregion
            }
            catch { }
        }

        /// <summary>
        /// Stops the timer so it fires once, then focuses the window and clears Topmost so it no
        /// longer stays above other windows.
        /// </summary>
        private void DT_Tick(object sender, EventArgs e)
        {
            try
            {
                DispatcherTimer tmpDT = (sender as DispatcherTimer);
                tmpDT.Stop();
                (this as Window_AssetChangeDetail).Focus();
                Topmost = false;
            }
            catch (Exception)
            {
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                #region de-register ConSvc message event handler
                // A new delegate for the same method and instance compares equal, so -= removes
                // the handler added in Window_Loaded.
                Window1.rmtObj.ServerMessageReceived -= new EventHandler<MessageReceiveArg>(this.MessageReceivedFromConSvc);
                #endregion
                // Clears the dashboard's flag for this detail window.
                this._dbc._isShowDetial = false;
            }
            catch { }
        }
        #endregion
        #region messages sent from ConSvc
        /// <summary>
        /// Ignores messages once the main UI is closing. For AgentSaveAssetChange_Done the second
        /// item is the UUID whose rows are removed; other messages and empty lists are ignored, and
        /// any exception is swallowed.
        /// </summary>
        public void MessageReceivedFromConSvc(object sender, MessageReceiveArg e)
        {
            if (Window1._IsUIClosing)
            {
                return;
            }
            try
            {
                List<string> msg = e.Message;
                if (msg.Count > 0)
                {                    
                    if (msg[0].Equals("AgentSaveAssetChange_Done"))
                    {
                        // Invoke runs the removal on this window's dispatcher thread, which owns
                        // the bound collection, at idle priority, and waits for it to finish.
                        this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.ApplicationIdle,
                            new System.Threading.ThreadStart(() =>
                            {
                                this.DeleteAssetChange(msg[1]);
                            }));
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion

        /// <summary>
        /// Splits the width as 1/5, 2/15 + 20, 1/3 - 20 and 1/3 - 20, together 20 px less than the
        /// list: at 900 px that gives 180, 140, 280 and 280. A zero width is skipped, since it
        /// would give negative widths.
        /// </summary>
        private void ListView_Event_AssetChangeDetail_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            try
            {
                Size s = ListView_Event_AssetChangeDetail.RenderSize;
                if (s.Width > 0)
                {
                    ColumnHeader_Asset_Name.Width = ListView_Event_AssetChangeDetail.RenderSize.Width / 5;
                    ColumnHeader_Asset_Type.Width = ListView_Event_AssetChangeDetail.RenderSize.Width*2 / 15 + 20;
                    ColumnHeader_Asset_Curret.Width = ListView_Event_AssetChangeDetail.RenderSize.Width / 3 - 20;
                    ColumnHeader_Asset_Previous.Width = ListView_Event_AssetChangeDetail.RenderSize.Width / 3 - 20;

                }
            }
            catch { }
        }
    }
}
