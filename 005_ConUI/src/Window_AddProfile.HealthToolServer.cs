/*
 * Builds the window for creating a policy profile. The constructor labels every control from the
 * Con_server's string properties, then ticks the device check boxes from the server's
 * MyDCConfigurationMgr policy flags, then shows the tabs and puts the cursor in the name box. Each
 * device check box has Checked and Unchecked handlers: ticking a device shows its lock option, and
 * unticking clears and hides it. Audio, Parallel and Serial have handlers that do nothing.
 * SettingHideItem resets the lock options in bulk, and the constructor calls it before applying
 * the policy flags, so the handlers start from hidden lock grids. Browse buttons fill the
 * wallpaper and screen saver paths through a file dialog, and tab clicks hand their tab to
 * FixTabScrollViewerBug.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;
using System.IO;
using System.Windows.Forms;
using System.ServiceProcess;

using Common;
using LogMgr;
using Microsoft.Win32;
using AssetCollect;
using dBConnection;
using ConRemoteInterface;
using CommLib;
using AssetDataEngine;
using SysPref;
using DCNotify;
using System.Timers;
using System.Windows.Automation.Peers;
using SMConfiguration;
using SysDefPkgList;
using NotifyTemplateXML;
using System.Xml;
using ConpkgGen;
using ConMgr;
using System.Threading.Tasks;
using System.Xml.Schema;
using XPath = System.Xml.XPath;

namespace ConUI
{
    public partial class Window_AddProfile : Window
    {
        /// <summary>
        /// Server object that supplies every label string and, through
        /// CreatePolicyUtil.CONObj.MyDCConfigurationMgr, the device-control policy flags that tick
        /// the check boxes in the constructor.
        /// </summary>
        private Con_server MySrver;
        /// <summary>
        /// Deploy window passed in by the caller, stored as given.
        /// </summary>
        private Window_DeploySoftPkg rw_Origin;
        /// <summary>
        /// Database accessor created with the window, with m_QueryTimeOut passed as its query
        /// timeout.
        /// </summary>
        private dBAccess db = new dBAccess(m_QueryTimeOut);
        private settingxmlhandle objConfig = new settingxmlhandle();
        private int TotalSet = 12;
        private string SecurityStr = "SECURITY_INFO";
        private XmlStrCollect CollectObj = new XmlStrCollect();
        /// <summary>
        /// User value handed to the constructor; it is stored before the controls are built.
        /// </summary>
        private int lastUser;
        #region constructor

        /// <summary>
        /// Runs in a fixed order: store the arguments, build the markup controls, label them, reset
        /// the lock options, tick the device boxes from the policy flags, then show the tabs and
        /// focus the name box. ms must not be null, and its
        /// CreatePolicyUtil.CONObj.MyDCConfigurationMgr chain must be reachable, because every
        /// label and flag below is read through it.
        /// </summary>
        public Window_AddProfile(Con_server ms,Window_DeploySoftPkg rw,int user)
        {
            lastUser = user;
            MySrver = ms;
            rw_Origin = rw;

            // InitializeComponent creates the named controls that every later line writes to, so
            // it has to run before any of them. Touching a control earlier would hit a null field.
            InitializeComponent();

            
            // Each Content or Text takes whatever string ms holds, including null, which leaves
            // the control blank.
            btn_Save.Content = ms.STR_Save;
            btn_Cancel.Content = ms.STR_Close;
            tb_PolicyName.Text = ms.STR_CreateName;
            tb_General.Text = ms.STR_General;
            tb_Security.Text = ms.STR_Security;
            tb_BIOS.Text = ms.STR_BIOS;
            tb_Green.Text = ms.STR_Green;

            // Labels for the General and Security tab options; the autoplay and home page radio
            // pairs reuse the shared TI_Enable and STR_Disable strings.
            CheckBox_EnableGeneralSetting.Content = ms.STR_CreateOSSetting;
            CheckBox_EnableWallPaper.Content = ms.STR_CreateWPaper;
            CheckBox_ScreenSaver.Content = ms.STR_CreateScreensaver;
            CheckBox_HomePage.Content = ms.STR_BrowserHomePage;
            CheckBox_Autoplay.Content = ms.STR_Autoplay;
            tb_EnableAutoPlay.Text = ms.STR_Empty;
            Radio_EnableAutoPlay.Content = ms.TI_Enable;
            Radio_DisableAutoPlay.Content = ms.STR_Disable;


            Radio_HomePage_Disable.Content = ms.STR_Disable;
            Radio_HomePage_Enable.Content = ms.TI_Enable;
            CheckBox_SecurityControl.Content = ms.STR_CreateSECControl;
            CheckBox_SecuritySetting.Content = ms.STR_CreateIESECSetting;
            // Must run before the policy flags are applied. With false it unticks the boxes it
            // lists and sets the USB, Bluetooth, LAN, ODD and 3G lock grids to Hidden. That is the
            // exact state those devices' Checked handlers test for before they reveal a lock
            // option.
            SettingHideItem(false);

            CheckBox_Supervisor_PSD.Content = ms.STR_SupervisorPW;
            tb_SupervisorPSD_Limit.Text = ms.STR_PSDLimit;
            CheckBox_User_PSD.Content = ms.STR_UserPW;
            tb_User_Limit.Text = ms.STR_PSDLimit;
            CheckBox_BootSequence.Content = ms.STR_ChangeBootSeq;

            CheckBox_GreenSetting.Content = ms.STR_ChangeGreenConfig;

            CheckBox_Bluetooth.Content = ms.STR_Bluetooth;
            CheckBox_CardReader.Content = ms.STR_CardReader;
            CheckBox_Camera.Content = ms.STR_Camera;
            CheckBox_eSATA.Content = ms.STR_eSATA;
            CheckBox_USB.Content = ms.STR_USB;
            CheckBox_Audio.Content = ms.STR_Audio;
            CheckBox_LAN.Content = ms.STR_LAN;
            CheckBox_Parallel.Content = ms.STR_Parallel;
            CheckBox_ODD.Content = ms.STR_ODD;
            CheckBox_Serial.Content = ms.STR_Serial;
            CheckBox_TPM.Content = ms.STR_TPM;

            // Lock boxes for USB, 3G, WLAN and Wimax get the generic STR_Lock text, while the
            // other lock boxes reuse their device name.
            CheckBox_USBLock.Content = ms.STR_Lock;
            CheckBox_Bluetooth.Content = ms.STR_Bluetooth;
            CheckBox_CardReaderLock.Content = ms.STR_CardReader;
            CheckBox_CameraLock.Content = ms.STR_Camera;
            CheckBox_eSATALock.Content = ms.STR_eSATA;

            CheckBox_LANLock.Content = ms.STR_LAN;
            CheckBox_ODDLock.Content = ms.STR_ODD;
            CheckBox_TPMLock.Content = ms.STR_TPM;
            CheckBox_3G.Content = ms.STR_3G;
            CheckBox_3GLock.Content = ms.STR_Lock;

            CheckBox_WLAN.Content = ms.STR_WLAN;

            CheckBox_Wimax.Content = ms.STR_WiMax;
            CheckBox_WLANLock.Content = ms.STR_Lock;
            CheckBox_WimaxLock.Content = ms.STR_Lock;


            // Fourteen devices each get two radio pairs, one for the device and one for its lock,
            // all labeled from the same TI_Enable and STR_Disable strings.
            Radio_EnableUSB.Content = ms.TI_Enable;
            Radio_DisableUSB.Content = ms.STR_Disable;
            Radio_EnableLockUSB.Content = ms.TI_Enable;
            Radio_DisableLockUSB.Content = ms.STR_Disable;
            Radio_Enable3G.Content = ms.TI_Enable;
            Radio_Disable3G.Content = ms.STR_Disable;
            Radio_EnableLock3G.Content = ms.TI_Enable;
            Radio_DisableLock3G.Content = ms.STR_Disable;

            Radio_EnableBluetooth.Content = ms.TI_Enable;
            Radio_DisableBluetooth.Content = ms.STR_Disable;
            Radio_EnableLockBluetooth.Content = ms.TI_Enable;
            Radio_DisableLockBluetooth.Content = ms.STR_Disable;

            Radio_EnableCardReader.Content = ms.TI_Enable;
            Radio_DisableCardReader.Content = ms.STR_Disable;
            Radio_EnableLockCardReader.Content = ms.TI_Enable;
            Radio_DisableLockCardReader.Content = ms.STR_Disable;

            Radio_EnableCamera.Content = ms.TI_Enable;
            Radio_DisableCamera.Content = ms.STR_Disable;
            Radio_EnableLockCamera.Content = ms.TI_Enable;
            Radio_DisableLockCamera.Content = ms.STR_Disable;

            Radio_EnableeSATA.Content = ms.TI_Enable;
            Radio_DisableeSATA.Content = ms.STR_Disable;
            Radio_EnableLockeSATA.Content = ms.TI_Enable;
            Radio_DisableLockeSATA.Content = ms.STR_Disable;

            Radio_EnableAudio.Content = ms.TI_Enable;
            Radio_DisableAudio.Content = ms.STR_Disable;
            Radio_EnableLockAudio.Content = ms.TI_Enable;
            Radio_DisableLockAudio.Content = ms.STR_Disable;

            Radio_EnableLAN.Content = ms.TI_Enable;
            Radio_DisableLAN.Content = ms.STR_Disable;
            Radio_EnableLockLAN.Content = ms.TI_Enable;
            Radio_DisableLockLAN.Content = ms.STR_Disable;

            Radio_EnableParallel.Content = ms.TI_Enable;
            Radio_DisableParallel.Content = ms.STR_Disable;
            Radio_EnableLockParallel.Content = ms.TI_Enable;
            Radio_DisableLockParallel.Content = ms.STR_Disable;

            Radio_EnableODD.Content = ms.TI_Enable;
            Radio_DisableODD.Content = ms.STR_Disable;
            Radio_EnableLockODD.Content = ms.TI_Enable;
            Radio_DisableLockODD.Content = ms.STR_Disable;

            Radio_EnableSerial.Content = ms.TI_Enable;
            Radio_DisableSerial.Content = ms.STR_Disable;
            Radio_EnableLockSerial.Content = ms.TI_Enable;
            Radio_DisableLockSerial.Content = ms.STR_Disable;

            Radio_EnableTPM.Content = ms.TI_Enable;
            Radio_DisableTPM.Content = ms.STR_Disable;
            Radio_EnableLockTPM.Content = ms.TI_Enable;
            Radio_DisableLockTPM.Content = ms.STR_Disable;

            Radio_EnableWimax.Content = ms.TI_Enable;
            Radio_DisableWimax.Content = ms.STR_Disable;
            Radio_EnableLockWimax.Content = ms.TI_Enable;
            Radio_DisableLockWimax.Content = ms.STR_Disable;

            Radio_EnableWLAN.Content = ms.TI_Enable;
            Radio_DisableWLAN.Content = ms.STR_Disable;
            Radio_EnableLockWLAN.Content = ms.TI_Enable;
            Radio_DisableLockWLAN.Content = ms.STR_Disable;


            // Tab headers: the Security and Device Control tabs take STR_ strings, and the others
            // take TI_ strings.
            TI_General.Header = ms.TI_General;
            TI_General_Security.Header = ms.STR_Security;
            TI_Green.Header  = ms.TI_Green;
            TI_DeviceControl.Header  = ms.STR_DeviceCntrl;
            TI_BIOS.Header = ms.TI_BIOS;


            Checkbox_DeviceControl.Content = ms.STR_DeviceCntrl;
            // In WPF, setting IsChecked to true on an unticked box raises its Checked event. With
            // the handlers below attached, a device enabled in the policy therefore shows its lock
            // option right here. Fourteen enabled flags and ten lock flags are read. USB, Audio,
            // Parallel and Serial get no lock flag, so their lock boxes keep whatever state
            // SettingHideItem left.
            CheckBox_CardReader.IsChecked =  MySrver.CreatePolicyUtil.CONObj.MyDCConfigurationMgr.isPolicyCardReaderEnabled;
            CheckBox_CardReaderLock.IsChecked = MySrver.CreatePolicyUtil.CONObj.MyDCConfigurationMgr.isPolicyCardReaderLocked;
            CheckBox_Camera.IsChecked = MySrver.CreatePolicyUtil.CONObj.MyDCConfigurationMgr.isPolicyCameraEnabled;
            CheckBox_CameraLock.IsChecked = MySrver.CreatePolicyUtil.CONObj.MyDCConfigurationMgr.isPolicyCameraLocked;
            CheckBox_eSATA.IsChecked = MySrver.CreatePolicyUtil.CONObj.MyDCConfigurationMgr.isPolicyeSATAEnabled;
            CheckBox_eSATALock.IsChecked = MySrver.CreatePolicyUtil.CONObj.MyDCConfigurationMgr.isPolicyeSATALocked;
            CheckBox_USB.IsChecked = MySrver.CreatePolicyUtil.CONObj.MyDCConfigurationMgr.isPolicyUSBEnabled;
            CheckBox_Audio.IsChecked = MySrver.CreatePolicyUtil.CONObj.MyDCConfigurationMgr.isPolicyAudioEnabled;
            CheckBox_LAN.IsChecked = MySrver.CreatePolicyUtil.CONObj.MyDCConfigurationMgr.isPolicyLANEnabled;
            CheckBox_LANLock.IsChecked = MySrver.CreatePolicyUtil.CONObj.MyDCConfigurationMgr.isPolicyLANLocked;
            CheckBox_Parallel.IsChecked = MySrver.CreatePolicyUtil.CONObj.MyDCConfigurationMgr.isPolicyParallelEnabled;
            CheckBox_ODD.IsChecked = MySrver.CreatePolicyUtil.CONObj.MyDCConfigurationMgr.isPolicyODDEnabled;
            CheckBox_ODDLock.IsChecked = MySrver.CreatePolicyUtil.CONObj.MyDCConfigurationMgr.isPolicyODDLocked;
            CheckBox_Serial.IsChecked = MySrver.CreatePolicyUtil.CONObj.MyDCConfigurationMgr.isPolicySerialEnabled;
            CheckBox_TPM.IsChecked = MySrver.CreatePolicyUtil.CONObj.MyDCConfigurationMgr.isPolicyTPMEnabled;
            CheckBox_TPMLock.IsChecked = MySrver.CreatePolicyUtil.CONObj.MyDCConfigurationMgr.isPolicyTPMLocked;
            CheckBox_3G.IsChecked = MySrver.CreatePolicyUtil.CONObj.MyDCConfigurationMgr.isPolicyWWANEnabled;
            CheckBox_3GLock.IsChecked = MySrver.CreatePolicyUtil.CONObj.MyDCConfigurationMgr.isPolicyWWANLocked;
            CheckBox_Bluetooth.IsChecked = MySrver.CreatePolicyUtil.CONObj.MyDCConfigurationMgr.isPolicyBluetoothEnabled;
            CheckBox_BluetoothLock.IsChecked = MySrver.CreatePolicyUtil.CONObj.MyDCConfigurationMgr.isPolicyBluetoothLocked;
            CheckBox_WLAN.IsChecked = MySrver.CreatePolicyUtil.CONObj.MyDCConfigurationMgr.isPolicyWLANEnabled;
            CheckBox_WLANLock.IsChecked = MySrver.CreatePolicyUtil.CONObj.MyDCConfigurationMgr.isPolicyWLANLocked;
            CheckBox_Wimax.IsChecked = MySrver.CreatePolicyUtil.CONObj.MyDCConfigurationMgr.isPolicyWimaxEnabled;
            CheckBox_WimaxLock.IsChecked = MySrver.CreatePolicyUtil.CONObj.MyDCConfigurationMgr.isPolicyWimaxLocked;
            
            //set controls' visibility according to template workcenter classification
            TabGrid.Visibility = Visibility.Visible;
            // Forces the tab grid, every tab, the name box and both buttons to be visible and
            // enabled, whatever the markup set.
            TI_General.Visibility = Visibility.Visible;            
            TI_Green.Visibility = Visibility.Visible;
            // Device_Pressed starts visible; the Device Control check box handlers later swap it
            // with GD_Device_Control.
            Device_Pressed.Visibility = System.Windows.Visibility.Visible;
            
            TI_BIOS.Visibility = Visibility.Visible;
            TI_General_Security.Visibility = Visibility.Visible;
            TI_DeviceControl.Visibility = Visibility.Visible;
            TI_DeviceControl.IsEnabled = true;
            tbx_PolicyName.IsEnabled = true;
            btn_Save.IsEnabled = true;
            btn_Cancel.IsEnabled = true;
            // Focus is called last, after the name box and its containers are visible and enabled.
            // WPF refuses focus to an element that is disabled or not visible, so calling it
            // earlier could leave the box without the cursor.
            tbx_PolicyName.Focus();



        }

        /// <summary>
        /// Bulk reset of the lock options. false unticks the boxes listed and hides five lock
        /// grids, but leaves the boxes' own visibility alone. true hides the listed boxes and the
        /// same five grids, but keeps their checked state. Both use Hidden rather than Collapsed,
        /// so the controls keep their layout space and the tab does not shift. They also stay in
        /// the state the grid-guarded Checked handlers look for.
        /// </summary>
        public void SettingHideItem(bool val) 
        {
            // A bool switch: the two cases cover every input.
            switch (val)
            {
                case false:
                    CheckBox_USBLock.IsChecked = false;
                    CheckBox_Bluetooth.IsChecked = false;
                    CheckBox_CardReaderLock.IsChecked = false;
                    CheckBox_CameraLock.IsChecked = false;
                    CheckBox_eSATALock.IsChecked = false;

                    CheckBox_LANLock.IsChecked = false;
                    CheckBox_ODDLock.IsChecked = false;
                    CheckBox_TPMLock.IsChecked = false;

                    CheckBox_3GLock.IsChecked = false;
                    CheckBox_WLANLock.IsChecked = false;
                    CheckBox_WimaxLock.IsChecked = false;

                    // Only USB, Bluetooth, LAN, ODD and 3G have a lock grid here. Card reader,
                    // camera, eSATA, TPM, WLAN and Wimax lock options consist of the check box
                    // alone.
                    Grid_USBLock.Visibility = System.Windows.Visibility.Hidden;
                    Grid_BluetoothLock.Visibility = System.Windows.Visibility.Hidden;

                    Grid_LANLock.Visibility = System.Windows.Visibility.Hidden;
                    Grid_ODDLock.Visibility = System.Windows.Visibility.Hidden;

                    Grid_3GLock.Visibility = System.Windows.Visibility.Hidden;

                    break;
                case true:
                    //hide lock option
                    CheckBox_USBLock.Visibility = System.Windows.Visibility.Hidden;
                    CheckBox_Bluetooth.Visibility = System.Windows.Visibility.Hidden;
                    CheckBox_CardReaderLock.Visibility = System.Windows.Visibility.Hidden;
                    CheckBox_CameraLock.Visibility = System.Windows.Visibility.Hidden;
                    CheckBox_eSATALock.Visibility = System.Windows.Visibility.Hidden;

                    CheckBox_LANLock.Visibility = System.Windows.Visibility.Hidden;
                    CheckBox_ODDLock.Visibility = System.Windows.Visibility.Hidden;
                    CheckBox_TPMLock.Visibility = System.Windows.Visibility.Hidden;
                    CheckBox_3GLock.Visibility = System.Windows.Visibility.Hidden;
                    CheckBox_WLANLock.Visibility = System.Windows.Visibility.Hidden;
                    CheckBox_WimaxLock.Visibility = System.Windows.Visibility.Hidden;

                    // The grids end up Hidden in this case too, so a later tick on one of these
                    // five devices can reveal its lock again.
                    Grid_USBLock.Visibility = System.Windows.Visibility.Hidden;
                    Grid_BluetoothLock.Visibility = System.Windows.Visibility.Hidden;

                    Grid_LANLock.Visibility = System.Windows.Visibility.Hidden;
                    Grid_ODDLock.Visibility = System.Windows.Visibility.Hidden;
                    Grid_3GLock.Visibility = System.Windows.Visibility.Hidden;

                    break;
            }
        
        }

        


        

        

        #endregion

        #region Windows form control

        /// <summary>
        /// Closes the window without saving; nothing entered on the tabs is written anywhere by
        /// this handler.
        /// </summary>
        private void btn_Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Uses the WinForms OpenFileDialog from WPF. The filter holds five description|pattern
        /// pairs and Bitmap comes first, so it is the type shown when the dialog opens. Only one
        /// file can be picked.
        /// </summary>
        private void btn_BrowseWallPaper_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.OpenFileDialog fDialog = new System.Windows.Forms.OpenFileDialog();
            fDialog.Filter = "Bitmap (*.bmp)|*.bmp|JPEG (*.jpg)|*.jpg|TIFF (*.tif)|*.tif|GIF (*.gif)|*.gif|ICON (*.ico)|*.ico";
            fDialog.Multiselect = false;
            // Any result other than OK, such as Cancel or closing the dialog, leaves the path box
            // unchanged.
            if (fDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // If File.Exists rejects the picked path, a message box reports it and the path is
                // not stored, so the box only receives paths that existed when checked.
                if (!File.Exists(fDialog.FileName))
                    System.Windows.MessageBox.Show("The file " + fDialog.FileName + " doesn't exist.", "Error");
                else
                {
                    // Writes only a different path; picking the same file again leaves the box as
                    // it is.
                    if (tbx_WallPaper.Text != fDialog.FileName)
                    {
                        tbx_WallPaper.Text = fDialog.FileName;
                    }

                }
            }
        }

        /// <summary>
        /// Same flow as the wallpaper browse, with a single .scr filter. An existing, different
        /// path replaces the text in tbx_ScreenSaver.
        /// </summary>
        private void btn_BrowseScreenSaver_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.OpenFileDialog fDialog = new System.Windows.Forms.OpenFileDialog();
            fDialog.Filter = "ScreenSaver (*.scr)|*.scr";
            fDialog.Multiselect = false;
            if (fDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                if (!File.Exists(fDialog.FileName))
                    System.Windows.MessageBox.Show("The file " + fDialog.FileName + " doesn't exist.", "Error");
                else
                {
                    if (tbx_ScreenSaver.Text != fDialog.FileName)
                    {
                        tbx_ScreenSaver.Text = fDialog.FileName;
                    }
                }
            }
        }

        /// <summary>
        /// Shared TextChanged handler: any edit resets the box's background to white (255, 255,
        /// 255), whatever colour it had before. It expects a TextBox sender; any other sender makes
        /// the as cast yield null, and the next line throws.
        /// </summary>
        private void MyTextChanged(object sender, TextChangedEventArgs e)
        {
            System.Windows.Controls.TextBox tbx = sender as System.Windows.Controls.TextBox;
            tbx.Background = new SolidColorBrush(Color.FromRgb(255, 255, 255));
        }

        #endregion

        #region Tab Control Action
        /// <summary>
        /// Passes both the tab item and e.OriginalSource, the element actually clicked, to
        /// FixTabScrollViewerBug. OriginalSource can be a child deep inside the tab rather than the
        /// sender.
        /// </summary>
        private void Tab_General_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            FixTabScrollViewerBug(TI_General, e.OriginalSource);
        }

        private void Tab_Security_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            FixTabScrollViewerBug(TI_General_Security, e.OriginalSource);
        }

        /// <summary>
        /// A click on the Green tab does nothing.
        /// </summary>
        private void Tab_Green_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
           

        }

        private void Tab_Device_Control_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            FixTabScrollViewerBug(TI_DeviceControl, e.OriginalSource);
        }

        private void Tab_BIOS_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {

            // Forwards the click only when the header was set. The header comes from ms.TI_BIOS in
            // the constructor, so a null string there makes BIOS tab clicks do nothing.
            if (TI_BIOS.Header != null)
            {
                 
                FixTabScrollViewerBug(TI_BIOS, e.OriginalSource);
            }

        }


        #endregion



        #region USB Power

        /// <summary>
        /// Reveals the lock box and its grid only when the grid is Hidden. Example: after
        /// SettingHideItem(false) the grid is Hidden, so ticking USB shows both. A grid that is
        /// already Visible, or is Collapsed, is left as it is.
        /// </summary>
        private void CheckBox_USB_Checked(object sender, RoutedEventArgs e)
        {
            if (Grid_USBLock.Visibility == System.Windows.Visibility.Hidden)
            {
                CheckBox_USBLock.Visibility = System.Windows.Visibility.Visible;
               
                Grid_USBLock.Visibility = System.Windows.Visibility.Visible;
                
            }
        }
        /// <summary>
        /// Clears the lock tick before hiding it, so a lock option never stays ticked while hidden.
        /// The guard requires a Visible grid; if the grid was already hidden, the lock box keeps
        /// its tick.
        /// </summary>
        private void CheckBox_USB_Unchecked(object sender, RoutedEventArgs e)
        {
            if (Grid_USBLock.Visibility == System.Windows.Visibility.Visible)
            {
                
                CheckBox_USBLock.IsChecked = false;
                CheckBox_USBLock.Visibility = System.Windows.Visibility.Hidden;
                
                Grid_USBLock.Visibility = System.Windows.Visibility.Hidden;

            }
        }

        #endregion

        #region Bluetooth

        /// <summary>
        /// Same reveal rule as USB, keyed on Grid_BluetoothLock being Hidden.
        /// </summary>
        private void CheckBox_Bluetooth_Checked(object sender, RoutedEventArgs e)
        {
            if (Grid_BluetoothLock.Visibility == System.Windows.Visibility.Hidden)
            {
                CheckBox_BluetoothLock.Visibility = System.Windows.Visibility.Visible;

                Grid_BluetoothLock.Visibility = System.Windows.Visibility.Visible;
                
            }

        }
        /// <summary>
        /// Unticks CheckBox_BluetoothLock first, then hides it and its grid, so the policy cannot
        /// keep a lock on an unticked device.
        /// </summary>
        private void CheckBox_Bluetooth_Unchecked(object sender, RoutedEventArgs e)
        {
            if (Grid_BluetoothLock.Visibility == System.Windows.Visibility.Visible)
            {
                CheckBox_BluetoothLock.IsChecked = false;
                CheckBox_BluetoothLock.Visibility = System.Windows.Visibility.Hidden;

                Grid_BluetoothLock.Visibility = System.Windows.Visibility.Hidden;
                
            }

        }
        #endregion

        #region CardReader
        /// <summary>
        /// No lock grid exists for the card reader, so the guard tests the lock box's own
        /// visibility. SettingHideItem(false) does not change that visibility, so whether a tick
        /// reveals the box depends on the visibility it already had.
        /// </summary>
        private void CheckBox_CardReader_Checked(object sender, RoutedEventArgs e)
        {
            if (CheckBox_CardReaderLock.Visibility == System.Windows.Visibility.Hidden)
            {
                CheckBox_CardReaderLock.Visibility = System.Windows.Visibility.Visible;
                
            }
        }
        /// <summary>
        /// Clears the card reader lock before hiding it; a lock box that is already hidden keeps
        /// its tick.
        /// </summary>
        private void CheckBox_CardReader_Unchecked(object sender, RoutedEventArgs e)
        {
            if (CheckBox_CardReaderLock.Visibility == System.Windows.Visibility.Visible)
            {
                CheckBox_CardReaderLock.IsChecked = false;
                CheckBox_CardReaderLock.Visibility = System.Windows.Visibility.Hidden;
                
            }
        }
        #endregion

        #region Camera
        /// <summary>
        /// Same pattern as the card reader: the guard is the lock box's own visibility, since the
        /// camera has no lock grid.
        /// </summary>
        private void CheckBox_Camera_Checked(object sender, RoutedEventArgs e)
        {
            if (CheckBox_CameraLock.Visibility == System.Windows.Visibility.Hidden)
            {
                CheckBox_CameraLock.Visibility = System.Windows.Visibility.Visible;
                
            }
        }
        /// <summary>
        /// Unticks the camera lock before hiding it, but only while that box is Visible.
        /// </summary>
        private void CheckBox_Camera_Unchecked(object sender, RoutedEventArgs e)
        {
            if (CheckBox_CameraLock.Visibility == System.Windows.Visibility.Visible)
            {
                CheckBox_CameraLock.IsChecked = false;
                CheckBox_CameraLock.Visibility = System.Windows.Visibility.Hidden;
                
            }
        }
        #endregion

        #region eSATA
        /// <summary>
        /// eSATA follows the card reader pattern and reveals only its lock box.
        /// </summary>
        private void CheckBox_eSATA_Checked(object sender, RoutedEventArgs e)
        {
            if (CheckBox_eSATALock.Visibility == System.Windows.Visibility.Hidden)
            {
                CheckBox_eSATALock.Visibility = System.Windows.Visibility.Visible;
                
            }
        }
        /// <summary>
        /// Clears and hides the eSATA lock while it is Visible; a hidden one is left untouched.
        /// </summary>
        private void CheckBox_eSATA_Unchecked(object sender, RoutedEventArgs e)
        {
            if (CheckBox_eSATALock.Visibility == System.Windows.Visibility.Visible)
            {
                CheckBox_eSATALock.IsChecked = false;
                CheckBox_eSATALock.Visibility = System.Windows.Visibility.Hidden;
                
            }
        }
        #endregion

        #region Audio
        /// <summary>
        /// Audio has no lock toggling; both handlers do nothing.
        /// </summary>
        private void CheckBox_Audio_Checked(object sender, RoutedEventArgs e)
        {
        }
        private void CheckBox_Audio_Unchecked(object sender, RoutedEventArgs e)
        {
        }
        #endregion

        #region LAN
        /// <summary>
        /// LAN follows the USB pattern: the guard is Grid_LANLock, and both the lock box and the
        /// grid are revealed.
        /// </summary>
        private void CheckBox_LAN_Checked(object sender, RoutedEventArgs e)
        {
            if (Grid_LANLock.Visibility == System.Windows.Visibility.Hidden)
            {
                CheckBox_LANLock.Visibility = System.Windows.Visibility.Visible;

                Grid_LANLock.Visibility = System.Windows.Visibility.Visible;
                
            }
        }
        /// <summary>
        /// Unticks the LAN lock, then hides it and its grid.
        /// </summary>
        private void CheckBox_LAN_Unchecked(object sender, RoutedEventArgs e)
        {
            if (Grid_LANLock.Visibility == System.Windows.Visibility.Visible)
            {
                CheckBox_LANLock.IsChecked = false;
                CheckBox_LANLock.Visibility = System.Windows.Visibility.Hidden;

                Grid_LANLock.Visibility = System.Windows.Visibility.Hidden;
                
            }
        }
        #endregion

        #region Parallel
        /// <summary>
        /// Parallel has no lock toggling; both handlers do nothing.
        /// </summary>
        private void CheckBox_Parallel_Checked(object sender, RoutedEventArgs e)
        {
        }
        private void CheckBox_Parallel_Unchecked(object sender, RoutedEventArgs e)
        {
        }
        #endregion

        #region ODD
        /// <summary>
        /// ODD follows the USB pattern, keyed on Grid_ODDLock being Hidden.
        /// </summary>
        private void CheckBox_ODD_Checked(object sender, RoutedEventArgs e)
        {
            if (Grid_ODDLock.Visibility == System.Windows.Visibility.Hidden)
            {
                CheckBox_ODDLock.Visibility = System.Windows.Visibility.Visible;

                Grid_ODDLock.Visibility = System.Windows.Visibility.Visible;

            }
        }
        /// <summary>
        /// Clears the ODD lock before hiding it and its grid.
        /// </summary>
        private void CheckBox_ODD_Unchecked(object sender, RoutedEventArgs e)
        {
            if (Grid_ODDLock.Visibility == System.Windows.Visibility.Visible)
            {
                CheckBox_ODDLock.IsChecked = false;
                CheckBox_ODDLock.Visibility = System.Windows.Visibility.Hidden;

                Grid_ODDLock.Visibility = System.Windows.Visibility.Hidden;
                
            }
        }
        #endregion


        #region Serial

        /// <summary>
        /// Serial has no lock toggling; both handlers do nothing.
        /// </summary>
        private void CheckBox_Serial_Checked(object sender, RoutedEventArgs e)
        {
        }

        private void CheckBox_Serial_Unchecked(object sender, RoutedEventArgs e)
        {
        }
        #endregion

        #region TPM
        /// <summary>
        /// TPM follows the card reader pattern, with no grid and a guard on the lock box itself.
        /// </summary>
        private void CheckBox_TPM_Checked(object sender, RoutedEventArgs e)
        {
            if (CheckBox_TPMLock.Visibility == System.Windows.Visibility.Hidden)
            {
                CheckBox_TPMLock.Visibility = System.Windows.Visibility.Visible;
                
            }
        }
        /// <summary>
        /// Clears and hides the TPM lock while it is Visible.
        /// </summary>
        private void CheckBox_TPM_Unchecked(object sender, RoutedEventArgs e)
        {
            if (CheckBox_TPMLock.Visibility == System.Windows.Visibility.Visible)
            {
                CheckBox_TPMLock.IsChecked = false;
                CheckBox_TPMLock.Visibility = System.Windows.Visibility.Hidden;
                
            }
        }
        #endregion

        #region 3G
        /// <summary>
        /// The 3G boxes are ticked from the WWAN policy flags in the constructor. The reveal is
        /// keyed on Grid_3GLock being Hidden.
        /// </summary>
        private void CheckBox_3G_Checked(object sender, RoutedEventArgs e)
        {
            if (Grid_3GLock.Visibility == System.Windows.Visibility.Hidden)
            {
                CheckBox_3GLock.Visibility = System.Windows.Visibility.Visible;

                Grid_3GLock.Visibility = System.Windows.Visibility.Visible;
                
            }
        }
        /// <summary>
        /// Clears the 3G lock before hiding it and its grid.
        /// </summary>
        private void CheckBox_3G_Unchecked(object sender, RoutedEventArgs e)
        {
            if (Grid_3GLock.Visibility == System.Windows.Visibility.Visible)
            {
                CheckBox_3GLock.IsChecked = false;
                CheckBox_3GLock.Visibility = System.Windows.Visibility.Hidden;

                Grid_3GLock.Visibility = System.Windows.Visibility.Hidden;
                
            }
        }
        #endregion

        #region WLAN
        /// <summary>
        /// WLAN follows the card reader pattern and reveals only CheckBox_WLANLock.
        /// </summary>
        private void CheckBox_WLAN_Checked(object sender, RoutedEventArgs e)
        {
            if (CheckBox_WLANLock.Visibility == System.Windows.Visibility.Hidden)
            {
                CheckBox_WLANLock.Visibility = System.Windows.Visibility.Visible;
                
            }
        }
        /// <summary>
        /// Unticks and hides the WLAN lock while it is Visible.
        /// </summary>
        private void CheckBox_WLAN_Unchecked(object sender, RoutedEventArgs e)
        {
            if (CheckBox_WLANLock.Visibility == System.Windows.Visibility.Visible)
            {
                CheckBox_WLANLock.IsChecked = false;
                CheckBox_WLANLock.Visibility = System.Windows.Visibility.Hidden;
                
            }
        }
        #endregion

        #region Wimax
        /// <summary>
        /// Wimax follows the card reader pattern and reveals only CheckBox_WimaxLock.
        /// </summary>
        private void CheckBox_Wimax_Checked(object sender, RoutedEventArgs e)
        {
            if (CheckBox_WimaxLock.Visibility == System.Windows.Visibility.Hidden)
            {
                CheckBox_WimaxLock.Visibility = System.Windows.Visibility.Visible;
                
            }
        }
        /// <summary>
        /// Unticks and hides the Wimax lock while it is Visible.
        /// </summary>
        private void CheckBox_Wimax_Unchecked(object sender, RoutedEventArgs e)
        {
            if (CheckBox_WimaxLock.Visibility == System.Windows.Visibility.Visible)
            {
                CheckBox_WimaxLock.IsChecked = false;
                CheckBox_WimaxLock.Visibility = System.Windows.Visibility.Hidden;

            }
        }
        #endregion

        /// <summary>
        /// Swaps two elements that share a place: ticking shows GD_Device_Control and hides
        /// Device_Pressed.
        /// </summary>
        private void Checkbox_DeviceControl_Checked(object sender, RoutedEventArgs e)
        {
            GD_Device_Control.Visibility = System.Windows.Visibility.Visible;
            Device_Pressed.Visibility = System.Windows.Visibility.Hidden;
        }

        /// <summary>
        /// Reverses the swap, putting Device_Pressed back in view. This matches the state the
        /// constructor sets before the box is first ticked.
        /// </summary>
        private void Checkbox_DeviceControl_Unchecked(object sender, RoutedEventArgs e)
        {
            GD_Device_Control.Visibility = System.Windows.Visibility.Hidden;
            Device_Pressed.Visibility = System.Windows.Visibility.Visible;
            
        }
    }

}
