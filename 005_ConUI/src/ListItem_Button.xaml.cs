/*
 * Builds one side-panel entry for the main window: a coloured row with an icon, a label, an
 * optional warning badge and drag-and-drop support for clients. Three constructors set up three
 * kinds of entry: groups and built-in pages, plain profiles, and software profiles read from the
 * database. Each constructor picks its own icon and label. The mouse and drag handlers repaint
 * Grid_Main from the shared _IsSelected flag, and only SelectItem changes that flag, so a selected
 * row keeps its highlight through hover and leave. A drop on an eligible group raises
 * mEV_DropGroup with the dragged UUID list and this entry's name.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace ConUI
{
    /// <summary>
    /// Event_DropGroup 事件委派
    /// </summary>
    /// <param name="_UUIDList">被拖拉Client節點</param>
    /// <param name="GroupName">欲添加新群組名稱</param>
    public delegate void Event_DropGroup(List<string> _UUIDList, string GroupName);
    
    /// <summary>
    /// ListItem_Button.xaml 的互動邏輯
    /// </summary>
    public partial class ListItem_Button : UserControl
    {
        /// <summary>
        /// The software-profile constructor fills this value. For entries built any other way, the
        /// getter creates and caches an empty SoftwareProfile on first read. The getter therefore
        /// never returns null.
        /// </summary>
        public SysSwMgr.SoftwareProfile softwareInfo
        {
            get
            {
                if (this._softwareInfo == null)
                {
                    this._softwareInfo = new SysSwMgr.SoftwareProfile();
                }
                return this._softwareInfo;
            }
        }
        #region Object
        /// <summary>
        /// 群組名稱
        /// </summary>
        private string _name = null;
        /// <summary>
        /// Number of clients in the group. Only the group constructor sets it, and IsAnyClient
        /// reads it, so it stays 0 for profile entries.
        /// </summary>
        private int _count =0 ;
        /// <summary>
        /// 次物件是否被選擇
        /// </summary>
        private Boolean _IsSelected = false;
        /// <summary>
        /// DPI
        /// </summary>
        private CommLib.DPISetting _dpi = CommLib.DPISetting.DPISetting_96;
        /// <summary>
        /// Brand
        /// </summary>
        private CommLib.BrandSetting _brand;
        /// <summary>
        /// 圖片路徑
        /// </summary>
        private String _ImagePath = null;
        /// <summary>
        /// 是否要顯示警告圖示
        /// </summary>
        private bool _bWarning = false;
        /// <summary>
        /// Window1 Side Tab Type
        /// </summary>
        private CommLib.GroupBoxType _type;

        /// <summary>
        /// Backing field for softwareInfo. The software-profile constructor fills it from the
        /// database; otherwise the getter fills it lazily.
        /// </summary>
        private SysSwMgr.SoftwareProfile _softwareInfo;
        /// <summary>
        /// 事件
        /// </summary>
        private event Event_DropGroup cr;
        /// <summary>
        /// Drop Action 的事件
        /// </summary>
        public event Event_DropGroup mEV_DropGroup
        {
            // Handlers added through the public event are stored on the private cr, which
            // UserControl_Drop invokes. Outside code can subscribe but cannot raise the event.
            add { cr += value; }
            remove { cr -= value; }
        }
        #endregion
        #region Constructor
        /// <summary>
        /// Constructor For Set group item
        /// </summary>
        /// <param name="name"></param>
        /// <param name="count"></param>
        public ListItem_Button(string name,int count,CommLib.DPISetting dpi,CommLib.BrandSetting brand,String ImagePath,CommLib.GroupBoxType type,bool bWarning)
        {
            // Must run first because it creates Grid_Main, TextBlock_GroupName and the images that
            // the rest of the constructor assigns.
            this.InitializeComponent();
            this._name = name;
            this._count = count;
            this._IsSelected = false;
            this._dpi = dpi;
            this._brand = brand;
            this._ImagePath = ImagePath;
            this._bWarning = bWarning;
            this._type = type;
            this.Grid_Main.Background = new SolidColorBrush(Color.FromRgb(0x8d, 0x8d, 0x8f));//第 2 階層07	141 141 143 「側邊/上方選單未選擇」背景色
            // Stays null when _type matches none of the branches below. In that case this
            // constructor assigns no icon and no label text.
            Uri SourceUri =null;
            
            if (this._type == CommLib.GroupBoxType.CUSTOM_GROUP)
            {
                // Window1._IamgePath must hold an absolute location, because the Uri is built with
                // UriKind.Absolute and its constructor throws UriFormatException otherwise.
                SourceUri = new Uri(Window1._IamgePath + "sidepanelicon_computer02.png", UriKind.Absolute);
                // Only the two client-group kinds append the count, e.g. name "Lab" with count 3
                // shows "Lab (3)". Only these kinds set AllowDrop so clients can be dropped onto
                // them; the built-in kinds below show the bare name and accept no drops.
                this.TextBlock_GroupName.Text = string.Format("{0} ({1})", name, count.ToString());
                this.ToolTip = this.TextBlock_GroupName.Text;
                this.AllowDrop = true;
            }
            else if (CommLib.GroupBoxType.DEFAULT_GROUP == this._type)
            {
                SourceUri = new Uri(Window1._IamgePath + "sidepanelicon_computer01.png", UriKind.Absolute);
                this.TextBlock_GroupName.Text = string.Format("{0} ({1})", name, count.ToString());
                this.ToolTip = this.TextBlock_GroupName.Text;
                this.AllowDrop = true;
            }
            else if (CommLib.GroupBoxType.BUILT_IN_ADMIN == this._type)
            {
                SourceUri = new Uri(Window1._IamgePath + "sidepanelicon_administration.png", UriKind.Absolute);
                this.TextBlock_GroupName.Text = name;
                this.ToolTip = name;
            }
            else if (CommLib.GroupBoxType.BUILT_IN_GROUP == this._type)
            {
                SourceUri = new Uri(Window1._IamgePath + "sidepanelicon_programpreference.png", UriKind.Absolute);
                this.TextBlock_GroupName.Text = name;
                this.ToolTip = name;
            }
            else if (CommLib.GroupBoxType.ALERTOBJECT == this._type)
            {
                SourceUri = new Uri(Window1._IamgePath + "sidepanelicon_notification.png", UriKind.Absolute);
                this.TextBlock_GroupName.Text = name;
                this.ToolTip = name;
            }
            else if (CommLib.GroupBoxType.MIGRATIONCENTER == this._type)
            {
                SourceUri = new Uri(Window1._IamgePath + "sidepanelicon_datamigration.png", UriKind.Absolute);
                this.TextBlock_GroupName.Text = name;
                this.ToolTip = name;
            }
            else if (CommLib.GroupBoxType.CERTIFICATE_MGR == this._type)
            {
                SourceUri = new Uri(Window1._IamgePath + "sidepanelicon_certificate.png", UriKind.Absolute); 
                this.TextBlock_GroupName.Text = name;
                this.ToolTip = name;
            }

            #region Side Image
            if (SourceUri!=null)
            {
                // BitmapImage properties can only be set between BeginInit and EndInit. EndInit
                // applies the UriSource and starts loading.
                System.Windows.Media.Imaging.BitmapImage bitmapSource = new System.Windows.Media.Imaging.BitmapImage();
                bitmapSource.BeginInit();
                bitmapSource.UriSource = SourceUri;
                bitmapSource.EndInit();
                this.Image_Main.Source = bitmapSource;
            }
            #endregion
            #region Warning
            // The warning icon is loaded whether or not it is shown, so updateWarning later only
            // has to toggle visibility.
            System.Windows.Media.Imaging.BitmapImage bitmapSource2 = new System.Windows.Media.Imaging.BitmapImage();
            bitmapSource2.BeginInit();
            bitmapSource2.UriSource = new Uri(Window1._IamgePath + "sidepanelicon_warning.png", UriKind.Absolute);
            bitmapSource2.EndInit();
            this.Image_Warning.Source = bitmapSource2;

            // Only a true flag changes visibility here. A false flag leaves whatever visibility
            // the XAML gave Image_Warning.
            if (this._bWarning)
            {
                this.Image_Warning.Visibility = Visibility.Visible;
            }
            #endregion
        }
        /// <summary>
        /// Constructor (Profile)
        /// </summary>
        /// <param name="name"></param>
        /// <param name="brand"></param>
        /// <param name="ImagePath"></param>
        public ListItem_Button(string name,CommLib.BrandSetting brand, String ImagePath)
        {
            // Profile entry: _count stays 0 and _dpi keeps its field default. _type is left unset,
            // no AllowDrop is set, the label is the bare name and the icon is the fixed profile
            // image.
            this.InitializeComponent();
            this._name = name;
            
            this._brand = brand;
            this._ImagePath = ImagePath;

            #region Appearance
            this.TextBlock_GroupName.Text = name;
            this.ToolTip = name;
            #endregion
            #region Side Image
            Uri SourceUri = null;
            SourceUri = new Uri(Window1._IamgePath + "sidepanelicon_profile.png", UriKind.Absolute);
            if (SourceUri != null)
            {
                System.Windows.Media.Imaging.BitmapImage bitmapSource = new System.Windows.Media.Imaging.BitmapImage();
                bitmapSource.BeginInit();
                bitmapSource.UriSource = SourceUri;
                bitmapSource.EndInit();
                this.Image_Main.Source = bitmapSource;
            }
            #endregion
            this.Grid_Main.Background = new SolidColorBrush(Color.FromRgb(0x8d, 0x8d, 0x8f));//第 2 階層07	141 141 143 「側邊/上方選單未選擇」背景色
        }
        /// <summary>
        /// Constructor (Software Profile)
        /// </summary>
        /// <param name="name"></param>
        /// <param name="brand"></param>
        /// <param name="ImagePath"></param>
        /// <param name="software"></param>
        public ListItem_Button(string name, CommLib.BrandSetting brand, String ImagePath, bool software)
        {
            this.InitializeComponent();

            this._softwareInfo = new SysSwMgr.SoftwareProfile();
            // Looks up the stored profile by name in the database at CommLib.CommDef.DBPath(). Its
            // type decides the icon below, and softwareInfo exposes it later.
            SysSwMgr.ISoftwaresProfileMgr softwaresMgr = SysSwMgr.SoftwareFactory.GetSoftwareProfileMgr(CommLib.CommDef.DBPath());
            this._softwareInfo = softwaresMgr.QueryProfile(name);

            this._name = name;

            this._brand = brand;
            this._ImagePath = ImagePath;

            #region Appearance
            this.TextBlock_GroupName.Text = name;
            this.ToolTip = name;
            #endregion
            #region Side Image
            Uri SourceUri = null;
            // The icon folder comes from the window-wide Window1._DPI, not the _dpi field.
            // DPISetting_96 uses the 96 folder, DPISetting_144 the 120 folder, and DPISetting_192
            // or any other value the 144 folder.
            string source = @"\ResourceFiles\";
            if (Window1._DPI == CommLib.DPISetting.DPISetting_96)
            {
                source += "96\\";
            }
            else if (Window1._DPI == CommLib.DPISetting.DPISetting_144)
            {
                source += "120\\";
            }
            else if (Window1._DPI == CommLib.DPISetting.DPISetting_192)
            {
                source += "144\\";
            }
            else
            {
                source += "144\\";
            }
            // A single type value matches at most one of these three checks, so at most one sets
            // SourceUri. Any other type leaves it null and no icon is set. These URIs are
            // relative, unlike the absolute paths built from Window1._IamgePath in the other
            // constructors.
            if (this._softwareInfo.type == SysSwMgr.SoftwareProfile.softwareType.SOFTWARE)
            {
                SourceUri = new Uri(source + "ic_profile_software.png", UriKind.Relative);
            }
            if (this._softwareInfo.type == SysSwMgr.SoftwareProfile.softwareType.BIOS)
            {
                SourceUri = new Uri(source + "ic_profile_bios.png", UriKind.Relative);
            }
            if (this._softwareInfo.type == SysSwMgr.SoftwareProfile.softwareType.HOTFIX)
            {
                SourceUri = new Uri(source + "ic_profile_hotfix.png", UriKind.Relative);
            }

            if (SourceUri != null)
            {
                System.Windows.Media.Imaging.BitmapImage bitmapSource = new System.Windows.Media.Imaging.BitmapImage();
                bitmapSource.BeginInit();
                bitmapSource.UriSource = SourceUri;
                bitmapSource.EndInit();
                this.Image_Main.Source = bitmapSource;
            }
            #endregion
            this.Grid_Main.Background = new SolidColorBrush(Color.FromRgb(0x8d, 0x8d, 0x8f));//第 2 階層07	141 141 143 「側邊/上方選單未選擇」背景色
        }

        /// <summary>
        /// 獲得群組名稱
        /// </summary>
        public String GroupName
        {
            get
            {
                return _name;
            }
        }
        /// <summary>
        /// 確認次群組底下是否存在Client
        /// </summary>
        public Boolean IsAnyClient
        {
            get
            {
                // True only for a positive count. A count of 0 or below, or an entry built without
                // a count, gives false.
                if (this._count > 0)
                    return true;
                else
                    return false;
            }
        }

        #endregion

        #region Method
        /// <summary>
        /// 滑鼠移到元件上
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // The hover colour applies only to unselected rows, so hovering never hides the
            // selected highlight.
            if (!this._IsSelected)
            {
                this.Grid_Main.Background = new SolidColorBrush(Color.FromRgb(0xa4, 0xa4, 0xa4));//第 2 階層07	164 「側邊/上方選單滑過」背景色
            }
        }
        /// <summary>
        ///  滑鼠離開元件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // The colour is recomputed from _IsSelected rather than restored from a saved value.
            // This also clears the pressed colour set by MouseLeftButtonDown when the pointer
            // leaves.
            if (this._IsSelected)
            {
                this.Grid_Main.Background = new SolidColorBrush(Color.FromRgb(0xb6, 0xb6, 0xb6));//第 2 階層07	182 「側邊/上方選單按下」背景色
            }
            else
            {
                this.Grid_Main.Background = new SolidColorBrush(Color.FromRgb(0x8d, 0x8d, 0x8f));//第 2 階層07	141 141 143 「側邊/上方選單未選擇」背景色
            }
        }
        /// <summary>
        /// 滑鼠按在元件上
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Shows the pressed colour without setting _IsSelected. The row stays unselected until
            // SelectItem(true) is called.
            if (!this._IsSelected)
            {
                this.Grid_Main.Background = new SolidColorBrush(Color.FromRgb(0x71, 0x71, 0x71));//第 2 階層07	113 113 113 「側邊/上方選單按下」背景色
            }
        }
        /// <summary>
        /// 被選取
        /// </summary>
        /// <param name="bSelected"></param>
        public void SelectItem(Boolean bSelected)
        {
            // The only place _IsSelected changes. The hover, leave and drag handlers all read it
            // to pick their colour.
            this._IsSelected = bSelected;
            if (this._IsSelected)
            {
                this.Grid_Main.Background = new SolidColorBrush(Color.FromRgb(0xb6, 0xb6, 0xb6));//第 2 階層07	182, 182, 182 「側邊/上方選單按下」背景色
            }
            else
            {
                this.Grid_Main.Background = new SolidColorBrush(Color.FromRgb(0x8d, 0x8d, 0x8f));//第 2 階層07	141 141 143 「側邊/上方選單未選擇」背景色
            }
        }

        /// <summary>
        /// updateWarning (Show or hide the warning image)
        /// </summary>
        /// <param name="bWarning"></param>
        public void updateWarning(bool bWarning)
        {
            // Uses Hidden rather than Collapsed, so the icon keeps its layout space and the label
            // does not shift when the warning toggles.
            this._bWarning = bWarning;
            if (this._bWarning)
            {
                this.Image_Warning.Visibility = Visibility.Visible;
            }
            else
            {
                this.Image_Warning.Visibility = Visibility.Hidden;
            }
        }
        #region Drag
        /// <summary>
        /// UserControl_Drop (Drop to the end)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_Drop(object sender, DragEventArgs e)
        {
            // Any exception in this block, including one thrown by a handler, is caught and
            // discarded, so a failed drop ends silently.
            try
            {
                List<string> _UUIDList = new List<string>();
                // The drag data is read as a List<string> of client UUIDs. If the data holds
                // another type, the as cast yields null and null is passed to the handlers.
                _UUIDList = e.Data.GetData(typeof(List<string>)) as List<string>;
                // Drops onto the group currently shown, or onto the entry named
                // ClientMgrControl.MUI_AllComputer, are ignored. The event is raised only for
                // other groups.
                if (ClientMgrControl.GetCurrectGroup().Equals(this._name) || this._name.Equals(ClientMgrControl.MUI_AllComputer))
                {
                    return;
                }
                // Raised only when at least one handler is subscribed. Invoking a null delegate
                // would throw.
                if(this.cr !=null)
                {
                    this.cr(_UUIDList,this._name);
                }
            }
            catch
            {
            }
            
            

        }
        /// <summary>
        /// UserControl_DragEnter (Drag enter)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_DragEnter(object sender, DragEventArgs e)
        {
            List<string> temp = new List<string>();
            temp = e.Data.GetData(typeof(List<string>)) as List<string>;

            // Same filter as UserControl_Drop, so ineligible targets get no highlight while
            // something is dragged over them.
            if (ClientMgrControl.GetCurrectGroup().Equals(this._name) || this._name.Equals(ClientMgrControl.MUI_AllComputer))
            {
                return;
            }

            if (!this._IsSelected)
            {
                this.Grid_Main.Background = new SolidColorBrush(Color.FromRgb(0xa4, 0xa4, 0xa4));//第 2 階層07	164 164 164 「側邊/上方選單滑過」背景色
            }
        }
        /// <summary>
        /// UserControl_DragLeave (Drag exit)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_DragLeave(object sender, DragEventArgs e)
        {
            // Mirrors UserControl_MouseLeave: when the drag moves off, the colour falls back to
            // the selected or unselected shade.
            if (this._IsSelected)
            {
                this.Grid_Main.Background = new SolidColorBrush(Color.FromRgb(0xb6, 0xb6, 0xb6));//第 2 階層07	182, 182, 182 「側邊/上方選單按下」背景色
            }
            else
            {
                this.Grid_Main.Background = new SolidColorBrush(Color.FromRgb(0x8d, 0x8d, 0x8f));//第 2 階層07	141 141 143 「側邊/上方選單未選擇」背景色
            }
        }
        #endregion
        #endregion
    }
}
