/*
 * Runs the console's client-management page: a group list (the All row, the Ungrouped row, then
 * user groups in sorted order) beside the agents of the selected group, shown as an icon list or
 * as a detail list view. Agents, groups, policy mappings and asset records are read through an
 * IAgentMgr and other managers on the local database. Remote actions such as refresh, delete,
 * rename, asset tag, policy or software deployment, rollback, power commands and diagnostics go to
 * Window1.rmobj_Server as string lists. Replies come back through MessageReceivedFromConSvc, which
 * removes each agent from a static pending dictionary (_Ref_AgList, _Del_AgList, _PolicyList or
 * _RollbackList) and shows a summary once that dictionary is empty. Most handlers then call
 * LoadGroup and LoadAgents with the static _SelectedGroup, so that field must name the group on
 * screen.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;
using System.Threading;
using ConRemotObj;
using dBAccess;
using LogMgr;
using CommLib;
using AssMgr;

namespace ConUI
{
    /// <summary>
    /// Interaction logic for ClientMgrControl.xaml
    /// </summary>
    public partial class ClientMgrControl : UserControl
    {
        /// <summary>
        /// Display name of the pseudo-group that holds every agent. It is static and GetMUIText
        /// overwrites it with localized text. Group-name comparisons across the class treat any
        /// name equal to this text as the All row: Delete and Rename are disabled, and member lists
        /// come from GetAgent instead of GetAgentsInGroup.
        /// </summary>
        public static string MUI_AllComputer = "All clients";
        /// <summary>
        /// Display name of the pseudo-group of agents in no group. It is also used as a move
        /// target: moving or dropping agents onto a name equal to this text only removes them from
        /// their group and adds them to none.
        /// </summary>
        public static string MUI_UnGroupedComputer = "Ungrouped clients";
        /// <summary>
        /// These instance defaults are replaced by GetMUIText, which the constructor calls right
        /// after InitializeComponent and before any of them are read.
        /// </summary>
        private string MUI_NoManagedComputer = "No managed client";
        private string MUI_DefaultSearch = "Search";
        /// <summary>
        /// The diagnostic headers below also act as keys: item_Diag_Click compares the clicked
        /// header with MUI_FULL_TEST, MUI_QUICK_TEST and MUI_MEM_TEST to pick the command. The
        /// localized texts must therefore differ from each other.
        /// </summary>
        private string MUI_DIAGNOSTIC = "Diagnostic";
        private string MUI_HARD_DISK = "Hard Disk";
        private string MUI_FULL_TEST = "Full test";
        private string MUI_QUICK_TEST = "Quick test";
        private string MUI_MEM_TEST = "Memory Test";
        private string MUI_Add = "Add a group";
        private string MUI_Scan = "Scan";
        private string MUI_Refresh = "Refresh";
        private string MUI_Delete = "Delete";
        private string MUI_Rename = "Rename";
        /// <summary>
        /// Tooltip of the search-area button. That button clears the filter (see
        /// Btn_Agent_Search_Click) instead of starting a search.
        /// </summary>
        private string MUI_Search = "Clear";
        private string MUI_Move = "Move";
        private string MUI_DeployPolicy = "Deploy policy";
        private string MUI_RollBackPolicy = "Roll back policy";
        /// <summary>
        /// The six remote-control headers are compared by text in AgentMenu_RemoteControl_Click and
        /// GroupMenu_RemoteControl_Click to choose the command. If two localized texts were equal,
        /// the first matching branch in that order would always win.
        /// </summary>
        private string MUI_RemoteControl = "Remote control";
        private string MUI_RemoteControl_WakeOn = "Wake on";
        private string MUI_RemoteControl_Sleep = "Sleep";
        private string MUI_RemoteControl_Hibernate = "Hibernate";
        private string MUI_RemoteControl_Restart = "Restart";
        private string MUI_RemoteControl_Shutdown = "Shut down";
        private string MUI_RemoteControl_PowerOn = "Power on";
        private string MUI_ViewDetail = "View detail";
        private string MUI_NewPolicy = string.Empty;
        private string MUI_ChangeAssetTag = "Change asset tag";

        // listview style
        private string MUI_GridView = "Icons";
        /// <summary>
        /// Labels handed to the view-style switch through SetText. cb_Style_SelectionChanged treats
        /// switch index 0 as the icon view and any other index as the detail view.
        /// </summary>
        private string MUI_DetailView = "Detail";

        /// <summary>
        /// Placeholder for the OS and Policy columns of the detail view when no policy mapping or
        /// asset system record matches the agent's UUID.
        /// </summary>
        private string MUI_NA = "N/A";
        /// <summary>
        /// Header of the last entry in an agent's Move submenu. AgentMenu_MoveComputer_Click
        /// compares the clicked header with it and, on a match, opens the create-group dialog
        /// instead of moving to a group of that name.
        /// </summary>
        private string MUI_NewGroup = "New group";

        public static string _AddToGroup = string.Empty;
        /// <summary>
        /// Name of the group whose agents are listed, or empty before any selection. It is the
        /// localized display text for the two pseudo-groups. Group-wide commands, reloads after
        /// replies and GetCurrectGroup all read it. When it is empty, the group-wide commands find
        /// no agents.
        /// </summary>
        public static string _SelectedGroup = string.Empty;
        /// <summary>
        /// UUID of the agent whose rename was last sent. MessageReceivedFromConSvc shows rename
        /// results only for replies carrying this UUID and logs any others as not matching.
        /// </summary>
        public static string _Rename_UUID = string.Empty;
        public static string _Rename_NewName = string.Empty;
        /// <summary>
        /// Asset-tag exchange state. The UUID names the agent awaiting a reply and is emptied once
        /// a matching reply is shown. The new tag and supervisor password are emptied before
        /// Window_AssetTag opens, and their values after it closes are what gets sent.
        /// </summary>
        public static string _AssetTag_UUID = string.Empty;
        public static string _AssetTag_NewTag = string.Empty;
        public static string _AssetTag_SupervisorPwd = string.Empty;
        /// <summary>
        /// Set to false by Refresh_Agents before sending, and to true by the single-client reply
        /// path once _Ref_AgList is empty.
        /// </summary>
        public static bool _IsClientRefreshed = false;
        /// <summary>
        /// Set to false when a policy or software deployment starts, and to true once _PolicyList
        /// has been drained by replies.
        /// </summary>
        public static bool _IsPolicyDeployed = false;
        public static bool _IsSoftwareDeployed = false;
        /// <summary>
        /// Set to false when a rollback starts, and to true once _RollbackList has been drained by
        /// rollback replies.
        /// </summary>
        public static bool _IsRolledBack = false;
        /// <summary>
        /// Current view style, shared statically. It is forced back to GridView whenever the
        /// database holds no agents. LoadAgents, the menus and every selection-based handler branch
        /// on it to decide which list to read.
        /// </summary>
        public static ListviewStyle _ListViewStyle = ListviewStyle.GridView;
        /// <summary>
        /// Selected-row count of whichever agent list last raised a selection change.
        /// </summary>
        public static int _SelectedAgentCount = 0;
        /// <summary>
        /// Commands an agent or group menu can send. DoRemoteControl_Agent maps the six power
        /// commands to server message names, and DoRemoteControlDiagnostic_Agent maps the three
        /// diagnostic ones.
        /// </summary>
        private enum RemoteCtrlType
        {
            RemoteCtrlType_WakeOn,
            RemoteCtrlType_Sleep,
            RemoteCtrlType_Hibernate,
            RemoteCtrlType_Restart,
            RemoteCtrlType_Shutdown,
            RemoteCtrlType_PowerOn,
            RemoteCtrlType_HDDDiagLong,
            RemoteCtrlType_HDDDiagShort,
            RemoteCtrlType_MemDiag
        }

        /// <summary>
        /// True from the moment Refresh_Group starts sending until the reply that empties
        /// _Ref_AgList. While it is set, refresh replies take the group path, which ends in one
        /// summary message instead of reloading the agent list.
        /// </summary>
        public static bool _IsGroupRefreshing = false;
        /// <summary>
        /// Agents with a refresh pending, as UUID to computer name. SortedDictionary.Add throws on
        /// a duplicate key, which is why each add sits in its own try block. The name is read back
        /// to label a failure warning.
        /// </summary>
        public static SortedDictionary<string, string> _Ref_AgList = new SortedDictionary<string, string>();
        /// <summary>
        /// Chooses which summary MessageReceivedFromConSvc shows when _PolicyList empties: Group_
        /// messages when true, Client_ messages when false. It is cleared once the group summary is
        /// shown.
        /// </summary>
        public static bool _IsGroupDeployPolicy = false;
        /// <summary>
        /// Set when any deploy reply reports success. The _Offline flag is set when such a reply
        /// names an agent whose Window1._Managed_AgList entry is not online. When set, the summary
        /// message receives the list ["True"].
        /// </summary>
        public static bool _IsAnyPolicyDeployed = false;
        public static bool _IsAnyPolicyDeployed_Offline = false;
        /// <summary>
        /// Rollback counterparts of the deploy flags. The _Offline flag becomes the single "True"
        /// entry of the rollback summary's list.
        /// </summary>
        public static bool _IsAnyPolicyRolledBack = false;
        public static bool _IsAnyPolicyRolledBack_Offline = false;
        /// <summary>
        /// Agents with a deployment reply pending, as UUID to computer name. Policy and software
        /// deployments both add to it, and both kinds of replies remove from it.
        /// </summary>
        public static SortedDictionary<string, string> _PolicyList = new SortedDictionary<string, string>();
        public static SortedDictionary<string, string> _SoftwareList = new SortedDictionary<string, string>();
        /// <summary>
        /// Chooses the group rollback path in MessageReceivedFromConSvc. RollBack_Group sets it,
        /// and it is cleared when the group summary is shown.
        /// </summary>
        public static bool _IsGroupRollback = false;
        public static bool _IsAnyPolicyRolled = false;
        /// <summary>
        /// Agents with a rollback reply pending, as UUID to computer name. Only agents for which
        /// IsRollbackAvailable returned true are added.
        /// </summary>
        public static SortedDictionary<string, string> _RollbackList = new SortedDictionary<string, string>();
        /// <summary>
        /// Agents with a delete reply pending, as UUID to computer name. Entries are added before
        /// the confirm dialog, removed again if it is cancelled, and removed by delete replies.
        /// When it empties, groups and agents are reloaded.
        /// </summary>
        public static SortedDictionary<string, string> _Del_AgList = new SortedDictionary<string, string>();

        /// <summary>
        /// Agent manager over Window1._DBPath. The constructor creates it, and UpadteClientStatus
        /// replaces it with a fresh one. Some menu builders create their own local manager instead
        /// of using this field.
        /// </summary>
        private IAgentMgr myAgentMgr;
        /// <summary>
        /// User group names as last read by LoadGroup, sorted. Add and Rename copy it before their
        /// dialog and compare it with the reloaded list to find the new name.
        /// </summary>
        private List<string> listGroup;
        // top area
        BitmapImage bmImage_G_Add_N;
        /// <summary>
        /// Images for the initial button states, loaded once in LoadImage. Hover, press and
        /// enabled-state images are decoded anew by the mouse and IsEnabledChanged handlers instead
        /// of being taken from these fields.
        /// </summary>
        BitmapImage bmImage_G_Delete_D;
        BitmapImage bmImage_G_Rename_D;
        BitmapImage bmImage_GroupTool;

        // bottom area
        BitmapImage bmImage_A_Move_D;
        BitmapImage bmImage_A_Scan_D;
        BitmapImage bmImage_A_Refresh_D;
        BitmapImage bmImage_A_Search_N;
        BitmapImage bmImage_AgentTool;
        BitmapImage bmImage_A_Search_BG_N;

        Window1.ToCheckWarning _CheckWarning;
        /// <summary>
        /// Callback from Window1, invoked with a UUID after a delete reply removes that agent from
        /// Window1._Managed_AgList.
        /// </summary>
        Window1.ClientDeleted _ClientIsDeleted;

        /// <summary>
        /// Client-side remote object. Its ServerMessageReceived event feeds
        /// MessageReceivedFromConSvc, and refresh and delete send only while it is non-null.
        /// </summary>
        RomoteObjClt rmtObj;

        /// <summary>
        /// Static references to the two agent lists, set in each constructor, so they point at the
        /// controls of the most recently created instance.
        /// </summary>
        public static ListBox _listBox_Grid;
        public static ListView _listView_Detail;
        /// <summary>
        /// ItemsSource of the detail view. LoadAgents clears and refills it in place, so the
        /// binding is kept and no new collection is assigned.
        /// </summary>
        public ObservableCollection<ListViewItem_ClientDetail> ClientDetail_Collection = new ObservableCollection<ListViewItem_ClientDetail>();
        private AdornerHelper m_AdornerHelper;

        /// <summary>
        /// True while the search box shows the gray placeholder. LoadAgents(string) reads it so
        /// that the placeholder word is never used as a filter.
        /// </summary>
        private bool _SearchBoxEmpty = true;
        /// <summary>
        /// Icon/detail style switch. It is disabled while there are no agents, and HideList calls
        /// its LostFocus.
        /// </summary>
        UserControl_Viewbox _cb_Style;

        /// <summary>
        /// The order of steps matters here. GetMUIText must run before tooltips, switch labels and
        /// the placeholder are set. The static list references must be taken before anything can
        /// call LoadAgents. The style starts as icons, whatever a previous instance left in the
        /// static _ListViewStyle.
        /// </summary>
        public ClientMgrControl(Window1.ToCheckWarning CheckWarning, Window1.ClientDeleted ClientIsDeleted)
        {
            InitializeComponent();
            GetMUIText();
            _CheckWarning = CheckWarning;
            _ClientIsDeleted = ClientIsDeleted;
            rmtObj = Window1.rmtObj;
            _listBox_Grid = ListBox_Agent;
            _listView_Detail = ListBox_Agent_Detail;
            _ListViewStyle = ListviewStyle.GridView;
            ListBox_Agent_Detail.ItemsSource = ClientDetail_Collection;
            m_AdornerHelper = new AdornerHelper(ListBox_Agent_Detail, new List<string>());

            _cb_Style = new UserControl_Viewbox();
            // Scales the switch to three quarters about the point (200, 0). A point at x = 200
            // stays where it is, one at x = 400 moves to 350, and one at x = 0 moves to 50, so the
            // control shrinks toward that point.
            ScaleTransform myScaleTransform = new ScaleTransform(0.75, 0.75, 200, 0);
            _cb_Style.RenderTransform = myScaleTransform;
            gd_ListviewStyle.Children.Add(_cb_Style);
            _cb_Style.SetText(MUI_GridView, MUI_DetailView);
            // A user change of style reloads the agent list through cb_Style_SelectionChanged, but
            // only after InitializeData has run.
            _cb_Style.mEV_UserControl_Viewbox_Selectionchanged += new Event_UserControl_Viewbox_Selectionchanged(cb_Style_SelectionChanged);

            // handle rmtObj event
            try
            {
                // If subscribing fails, the error is logged and construction continues, but no
                // service replies will reach this page. UserControl_Unloaded removes the handler
                // only when Window1._IsUIClosing is set.
                rmtObj.ServerMessageReceived += MessageReceivedFromConSvc;
            }
            catch (Exception ex)
            {
                Window1._Log.WriteLog(LogLevel.ERR, "ClientMgrControl() ctr, initialize rmtObj.ServerMessageReceived, ex: " + ex.Message);
            }

            // get client mgr
            myAgentMgr = BRAVATRAFactory.CreateAgentMgr(Window1._DBPath);
            // LoadGroup clears and refills this list, so it must exist before the first LoadGroup
            // call.
            listGroup = new List<string>();

            // top area
            this.Btn_Group_Add.ToolTip = MUI_Add;
            this.Btn_Group_Delete.ToolTip = MUI_Delete;
            this.Btn_Group_Rename.ToolTip = MUI_Rename;
            // bottom area
            this.Btn_Agent_Move.ToolTip = MUI_Move;
            this.Btn_Agent_Delete.ToolTip = MUI_Delete;
            this.Btn_Agent_Scan.ToolTip = MUI_Scan;
            this.Btn_Agent_Refresh.ToolTip = MUI_Refresh;
            this.Btn_Agent_Search.ToolTip = MUI_Search;

            this.TextBlock_NoComputer.Text = MUI_NoManagedComputer;
            BitmapImage bmImageIcon = new BitmapImage();
            bmImageIcon.BeginInit();
            // The path is joined by plain concatenation and parsed as an absolute URI.
            // Window1._IamgePath must therefore be absolute and end with a separator, since the
            // file name is appended directly.
            bmImageIcon.UriSource = new Uri(Window1._IamgePath + "contenticon_computer.png", UriKind.Absolute);
            bmImageIcon.EndInit();
            this.Image_NoComputer.Source = bmImageIcon;

            this.TextBox_Search.Text = MUI_DefaultSearch;
            // Gray 151,151,151 marks placeholder text. ActivateSearchBox switches the text to
            // black once the box gains focus.
            this.TextBox_Search.Foreground = new SolidColorBrush(Color.FromRgb((byte)151, (byte)151, (byte)151));

            LoadImage();
            SetGroupListBoxStyle();
            SetAgentListBoxStyle();
        }

        /// <summary>
        /// Loads localized texts from MUISetting by resource key. The two static group names change
        /// for every instance. Group rows, menu headers and name comparisons all use these strings,
        /// so rows built before a later call would keep the old texts until LoadGroup runs again.
        /// </summary>
        public void GetMUIText()
        {
            MUI_AllComputer = MUISetting.GetMUIString("t_AllClient");
            MUI_UnGroupedComputer = MUISetting.GetMUIString("t_UngroupedClient");
            MUI_NoManagedComputer = MUISetting.GetMUIString("t_ClientMgr_No_Managed_Client");
            MUI_DefaultSearch = MUISetting.GetMUIString("t_Search");
            MUI_Add = MUISetting.GetMUIString("t_AddGroup");
            MUI_Scan = MUISetting.GetMUIString("t_ScanClient"); ;
            MUI_Refresh = MUISetting.GetMUIString("t_Refresh");
            MUI_Delete = MUISetting.GetMUIString("t_Delete");
            MUI_Rename = MUISetting.GetMUIString("t_Rename");
            MUI_Search = MUISetting.GetMUIString("t_Clear");
            MUI_Move = MUISetting.GetMUIString("t_Move");
            MUI_DeployPolicy = MUISetting.GetMUIString("t_Deploy policy");
            MUI_RollBackPolicy = MUISetting.GetMUIString("t_RollBackPolicy");
            MUI_RemoteControl = MUISetting.GetMUIString("t_RomoteCtrl");
            MUI_RemoteControl_WakeOn = MUISetting.GetMUIString("t_WakeOn");
            MUI_RemoteControl_Sleep = MUISetting.GetMUIString("t_Sleep");
            MUI_RemoteControl_Hibernate = MUISetting.GetMUIString("t_Hibernate");
            MUI_RemoteControl_Restart = MUISetting.GetMUIString("t_Restart");
            MUI_RemoteControl_Shutdown = MUISetting.GetMUIString("t_ShutDown");
            MUI_RemoteControl_PowerOn = MUISetting.GetMUIString("t_PowerOn");
            MUI_ViewDetail = MUISetting.GetMUIString("t_ViewDetail");
            MUI_NewPolicy = MUISetting.GetMUIString("t_NewPolicy");
            MUI_ChangeAssetTag = MUISetting.GetMUIString("t_ChangeAssetTag");
            MUI_GridView = MUISetting.GetMUIString("t_Icons");
            MUI_DetailView = MUISetting.GetMUIString("t_Details");

            // Column headers are also set here, so this must run after InitializeComponent has
            // created the columns.
            ColumnHeader_Client_Name.Header = MUISetting.GetMUIString("t_Name"); ;
            ColumnHeader_Client_Status.Header = MUISetting.GetMUIString("t_Status");
            ColumnHeader_Client_OS.Header = MUISetting.GetMUIString("t_OSName");
            ColumnHeader_Client_Policy.Header = MUISetting.GetMUIString("t_AppliedPolicy");
            MUI_NA = MUISetting.GetMUIString("t_NA");
            MUI_NewGroup = MUISetting.GetMUIString("t_NewGroup");

            MUI_DIAGNOSTIC = MUISetting.GetMUIString("MUI_DIAGNOSTIC");
            MUI_HARD_DISK = MUISetting.GetMUIString("MUI_HARD_DISK");
            MUI_FULL_TEST = MUISetting.GetMUIString("MUI_FULL_TEST");
            MUI_QUICK_TEST = MUISetting.GetMUIString("MUI_QUICK_TEST");
            MUI_MEM_TEST = MUISetting.GetMUIString("MUI_MEM_TEST");
        }

        /// <summary>
        /// Gives the group list a dark gray 61,61,61 background. It also replaces the system
        /// highlight brushes with Transparent and Black in the list's resources, so WPF's own
        /// selected-row fill does not cover the look that ListItem_Button.SelectItem applies.
        /// </summary>
        private void SetGroupListBoxStyle()
        {
            Style s = new Style(typeof(ListBox));
            s.Setters.Add(new Setter(ListBox.BackgroundProperty, new SolidColorBrush(Color.FromRgb((byte)61, (byte)61, (byte)61))));
            ListBox_Group.Style = s;

            ListBox_Group.Resources.Add(SystemColors.HighlightBrushKey, Brushes.Transparent);
            ListBox_Group.Resources.Add(SystemColors.HighlightTextBrushKey, Brushes.Black);
        }

        private void SetAgentListBoxStyle()
        {
            // Only the highlight text brush is replaced for the icon list, so selected items keep
            // the system highlight background but draw black text.
            ListBox_Agent.Resources.Add(SystemColors.HighlightTextBrushKey, Brushes.Black);
        }

        /// <summary>
        /// Loads the initial icons and the two toolbar backgrounds from Window1._IamgePath. The
        /// group and agent Delete buttons share one BitmapImage, the disabled delete image.
        /// </summary>
        private void LoadImage()
        {
            bmImage_G_Add_N = new BitmapImage();
            bmImage_G_Add_N.BeginInit();
            bmImage_G_Add_N.UriSource = new Uri(Window1._IamgePath + "icon_add_n.png", UriKind.Absolute);
            bmImage_G_Add_N.EndInit();
            this.Btn_Group_Add.Source = bmImage_G_Add_N;

            bmImage_G_Delete_D = new BitmapImage();
            bmImage_G_Delete_D.BeginInit();
            bmImage_G_Delete_D.UriSource = new Uri(Window1._IamgePath + "icon_delete_d.png", UriKind.Absolute);
            bmImage_G_Delete_D.EndInit();
            this.Btn_Group_Delete.Source = bmImage_G_Delete_D;

            bmImage_G_Rename_D = new BitmapImage();
            bmImage_G_Rename_D.BeginInit();
            bmImage_G_Rename_D.UriSource = new Uri(Window1._IamgePath + "icon_rename_d.png", UriKind.Absolute);
            bmImage_G_Rename_D.EndInit();
            this.Btn_Group_Rename.Source = bmImage_G_Rename_D;

            bmImage_GroupTool = new BitmapImage();
            bmImage_GroupTool.BeginInit();
            bmImage_GroupTool.UriSource = new Uri(Window1._IamgePath + "title_01.png", UriKind.Absolute);
            bmImage_GroupTool.EndInit();
            this.StatckPanel_GroupTools.Background = new ImageBrush(bmImage_GroupTool);

            // bottom
            bmImage_A_Move_D = new BitmapImage();
            bmImage_A_Move_D.BeginInit();
            bmImage_A_Move_D.UriSource = new Uri(Window1._IamgePath + "icon_move_d.png", UriKind.Absolute);
            bmImage_A_Move_D.EndInit();
            this.Btn_Agent_Move.Source = bmImage_A_Move_D;

            this.Btn_Agent_Delete.Source = bmImage_G_Delete_D;

            bmImage_A_Scan_D = new BitmapImage();
            bmImage_A_Scan_D.BeginInit();
            bmImage_A_Scan_D.UriSource = new Uri(Window1._IamgePath + "icon_scan_d.png", UriKind.Absolute);
            bmImage_A_Scan_D.EndInit();
            this.Btn_Agent_Scan.Source = bmImage_A_Scan_D;

            bmImage_A_Refresh_D = new BitmapImage();
            bmImage_A_Refresh_D.BeginInit();
            bmImage_A_Refresh_D.UriSource = new Uri(Window1._IamgePath + "icon_refresh_d.png", UriKind.Absolute);
            bmImage_A_Refresh_D.EndInit();
            this.Btn_Agent_Refresh.Source = bmImage_A_Refresh_D;

            bmImage_A_Search_N = new BitmapImage();
            bmImage_A_Search_N.BeginInit();
            bmImage_A_Search_N.UriSource = new Uri(Window1._IamgePath + "icon_clear_n.png", UriKind.Absolute);
            bmImage_A_Search_N.EndInit();
            this.Btn_Agent_Search_Fore.Source = bmImage_A_Search_N;

            bmImage_AgentTool = new BitmapImage();
            bmImage_AgentTool.BeginInit();
            bmImage_AgentTool.UriSource = new Uri(Window1._IamgePath + "title_02.png", UriKind.Absolute);
            bmImage_AgentTool.EndInit();
            this.StatckPanel_AgentTools.Background = new ImageBrush(bmImage_AgentTool);

            bmImage_A_Search_BG_N = new BitmapImage();
            bmImage_A_Search_BG_N.BeginInit();
            bmImage_A_Search_BG_N.UriSource = new Uri(Window1._IamgePath + "searcharea_r_n.png", UriKind.Absolute);
            bmImage_A_Search_BG_N.EndInit();
            this.Btn_Agent_Search_BG.Source = bmImage_A_Search_BG_N;
        }

        /// <summary>
        /// Returns the static _SelectedGroup, which is empty before any group has been selected and
        /// otherwise a group display name, possibly one of the pseudo-group texts.
        /// </summary>
        public static string GetCurrectGroup()
        {
            return _SelectedGroup;
        }

        /// <summary>
        /// Called through the dispatcher after an AgentRefreshDone reply. It reads the agent again,
        /// updates its row in the active view (name, online state, warning flag), then recomputes
        /// every group row's warning badge. Status is Online only when Window1._Managed_AgList has
        /// a non-null entry for the UUID with IsOnline true. A missing entry shows Offline.
        /// </summary>
        public void UpadteClientStatus(string _UUID)
        {
            Window1._Log.WriteLog(LogLevel.DEBUG, "[ClientMgrControl] UpadteClientStatus() start:" + _UUID);
            bool isfoundin = false;
            // A fresh manager replaces the field, so later calls in this instance use this one.
            myAgentMgr = BRAVATRAFactory.CreateAgentMgr(Window1._DBPath);
            AgentInfo _agentinfo = new AgentInfo(_UUID);
            // The record is filled by ref from the database. Its ComputerName becomes the row
            // name, so a name changed on the service side shows up here after a refresh.
            myAgentMgr.GetAgentByUUID(ref _agentinfo);

            try
            {
                if (ListviewStyle.GridView == _ListViewStyle)
                {
                    if (ListBox_Agent.Items.Count > 0)
                    {
                        // The loop does not stop at the first match, so every row with this UUID
                        // is updated.
                        foreach (ListItem_ImageAgent li in ListBox_Agent.Items)
                        {
                            if (li.UUID().Equals(_UUID))
                            {
                                AgentStatus _stat = AgentStatus.Offline;
                                RemoteAgentInfo _agentrcv = new RemoteAgentInfo();
                                if (Window1._Managed_AgList.TryGetValue(_UUID, out _agentrcv) && _agentrcv != null && _agentrcv.IsOnline)
                                {
                                    _stat = AgentStatus.Online;
                                }
                                // A warning means an asset-change file exists for the agent (see
                                // CheckWarning_Client). The result is only logged and shown as a
                                // badge.
                                bool iswarning = CheckWarning_Client(_UUID);
                                if (iswarning)
                                {
                                    Window1._Log.WriteLog(LogLevel.DEBUG, "[ClientMgrControl] UpadteClientStatus() - Asset changed");
                                }
                                else
                                {
                                    Window1._Log.WriteLog(LogLevel.DEBUG, "[ClientMgrControl] UpadteClientStatus() - Asset NOT changed");
                                }
                                li.UpdateStatus(_agentinfo.ComputerName, _stat, iswarning);
                                isfoundin = true;
                            }
                        }
                    }
                    // The agent view is redrawn only when some row matched. A UUID that is not on
                    // screen leaves the agent list alone but still updates the group badges below.
                    if (isfoundin)
                    {
                        if (ListBox_Agent.ContextMenu != null)
                        {
                            ListBox_Agent.ContextMenu.IsOpen = false;
                        }
                        ListBox_Agent.Items.Refresh();
                    }
                }
                else if (ListviewStyle.DetailsView == _ListViewStyle)
                {
                    if (ListBox_Agent_Detail.Items.Count > 0)
                    {
                        foreach (ListViewItem_ClientDetail li in ListBox_Agent_Detail.Items)
                        {
                            if (li.UUID.Equals(_UUID))
                            {
                                AgentStatus _stat = AgentStatus.Offline;
                                RemoteAgentInfo _agentrcv = new RemoteAgentInfo();
                                if (Window1._Managed_AgList.TryGetValue(_UUID, out _agentrcv) && _agentrcv != null && _agentrcv.IsOnline)
                                {
                                    _stat = AgentStatus.Online;
                                }
                                bool iswarning = CheckWarning_Client(_UUID);
                                if (iswarning)
                                {
                                    Window1._Log.WriteLog(LogLevel.DEBUG, "[ClientMgrControl] UpadteClientStatus() - Asset changed");
                                }
                                else
                                {
                                    Window1._Log.WriteLog(LogLevel.DEBUG, "[ClientMgrControl] UpadteClientStatus() - Asset NOT changed");
                                }
                                // Detail rows are updated through their properties, and
                                // Items.Refresh below redraws them.
                                li.agStatus = _stat;
                                li.IsWarning = iswarning;
                                li.Name = _agentinfo.ComputerName;
                                isfoundin = true;
                            }
                        }
                    }
                    if (isfoundin)
                    {
                        if (ListBox_Agent_Detail.ContextMenu != null)
                        {
                            ListBox_Agent_Detail.ContextMenu.IsOpen = false;
                        }
                        ListBox_Agent_Detail.Items.Refresh();
                    }
                }

                // For every group row, membership is queried again and then checked with
                // CheckWarning_Group. This costs one database query per row plus up to one
                // File.Exists call per member, stopping at the first warning.
                if (ListBox_Group.Items.Count > 0)
                {
                    // The selected name is captured before the rows are refreshed, and the row
                    // with that name is selected again afterwards, matched by name rather than by
                    // object.
                    string _currentgroup = _SelectedGroup;
                    foreach (ListItem_Button li in ListBox_Group.Items)
                    {
                        List<AgentInfo> _taglist = new List<AgentInfo>();
                        if (li.GroupName.Equals(MUI_AllComputer))
                        {
                            myAgentMgr.GetAgent(ref _taglist);
                        }
                        else if (li.GroupName.Equals(MUI_UnGroupedComputer))
                        {
                            myAgentMgr.GetAgentsNotGrouped(ref _taglist);
                        }
                        else
                        {
                            myAgentMgr.GetAgentsInGroup(ref _taglist, li.GroupName);
                        }
                        li.updateWarning(CheckWarning_Group(_taglist));
                    }
                    ListBox_Group.Items.Refresh();
                    if (!_currentgroup.Equals(string.Empty))
                    {
                        foreach (ListItem_Button li in ListBox_Group.Items)
                        {
                            if (li.GroupName.Equals(_currentgroup))
                            {
                                ListBox_Group.SelectedItem = li;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are logged with message and source, and the status update is abandoned.
                Window1._Log.WriteLog(LogLevel.ERR, "[ClientMgrControl] UpadteClientStatus(): " + ex.Message + ex.Source);
            }
            Window1._Log.WriteLog(LogLevel.DEBUG, "[ClientMgrControl] UpadteClientStatus() end");
        }

        /// <summary>
        /// Called after agents are added. With no agents in the database it shows the placeholder,
        /// clears both lists and returns without touching groups. Otherwise it shows the list for
        /// the current style and rebuilds the group list, which repeats the same visibility choice.
        /// </summary>
        public void ComputerAdded()
        {
            List<AgentInfo> _taglist = new List<AgentInfo>();
            myAgentMgr.GetAgent(ref _taglist);
            if (_taglist.Count == 0)
            {
                StackPanel_NoComputer.Visibility = Visibility.Visible;
                ListBox_Agent.Visibility = Visibility.Hidden;
                ListBox_Agent_Detail.Visibility = Visibility.Hidden;
                ListBox_Agent.Items.Clear();
                ClientDetail_Collection.Clear();
                if (null != _cb_Style)
                {
                    _cb_Style.IsEnabled = false;
                    // With no agents the style switch is disabled and the icon view is forced, so
                    // the first agent to arrive is shown as an icon.
                    _ListViewStyle = ListviewStyle.GridView;
                }
                StackPanel_NoComputer.Focus();
                return;
            }
            else
            {
                StackPanel_NoComputer.Visibility = Visibility.Hidden;
                if (ListviewStyle.DetailsView == _ListViewStyle)
                {
                    ListBox_Agent_Detail.Visibility = Visibility.Visible;
                }
                else
                {
                    ListBox_Agent.Visibility = Visibility.Visible;
                }
                if (null != _cb_Style)
                {
                    _cb_Style.IsEnabled = true;
                }
            }
            LoadGroup();
        }

        /*
         *         Return toocek warning or not
         */
        private bool CheckWarning_Group(List<AgentInfo> listAgent)
        {
            // The loop stops at the first agent with an asset-change file, so the result is true
            // if any member has one, and an empty list gives false. Example: for three agents
            // where only the second has a file, two File.Exists calls are made and true is
            // returned.
            bool isover = false;
            if (listAgent.Count > 0)
            {
                foreach (AgentInfo agent in listAgent)
                {
                    isover = CheckWarning_Client(agent.UUID);
                    if (isover)
                    {
                        break;
                    }
                }
            }
            return isover;
        }
        /// <summary>
        /// The path is built as CommDef.DBPath() + "\AssetFile\" + UUID + ".xml". For a database
        /// path C:\Data and UUID abc, the file checked is C:\Data\AssetFile\abc.xml. The file's
        /// content is not read: its presence alone is the warning.
        /// </summary>
        private bool CheckWarning_Client(string UUID)
        {
            if (File.Exists(CommDef.DBPath() + "\\AssetFile\\" + UUID + ".xml"))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Forgets the loaded state and the selected group, so InitializeData rebuilds the group
        /// list and selects its first row.
        /// </summary>
        public void ReInitializeData()
        {
            _Initialized = false;
            _SelectedGroup = string.Empty;
            InitializeData();
        }
        /// <summary>
        /// Guards the one-time group load in InitializeData. It also keeps
        /// cb_Style_SelectionChanged from loading agents before the page is set up.
        /// </summary>
        private bool _Initialized = false;
        /// <summary>
        /// On the first call, or after ReInitializeData, it rebuilds the groups and selects index
        /// 0, the All row that LoadGroup adds first. That selection raises
        /// ListBox_Group_SelectionChanged, which loads the agents. Later calls only redo the empty
        /// or non-empty visibility.
        /// </summary>
        public void InitializeData()
        {
            if (!_Initialized)
            {
                LoadGroup();
            }
            if (!_Initialized && ListBox_Group.Items.Count > 0)
            {
                ListBox_Group.SelectedIndex = 0;
            }
            List<AgentInfo> _taglist = new List<AgentInfo>();
            myAgentMgr.GetAgent(ref _taglist);
            if (_taglist.Count == 0)
            {
                StackPanel_NoComputer.Visibility = Visibility.Visible;
                ListBox_Agent.Visibility = Visibility.Hidden;
                ListBox_Agent_Detail.Visibility = Visibility.Hidden;
                ListBox_Agent.Items.Clear();
                ClientDetail_Collection.Clear();
                if (null != _cb_Style)
                {
                    _cb_Style.IsEnabled = false;
                    _ListViewStyle = ListviewStyle.GridView;
                }
                StackPanel_NoComputer.Focus();
            }
            else
            {
                StackPanel_NoComputer.Visibility = Visibility.Hidden;
                if (ListviewStyle.DetailsView == _ListViewStyle)
                {
                    ListBox_Agent_Detail.Visibility = Visibility.Visible;
                }
                else
                {
                    ListBox_Agent.Visibility = Visibility.Visible;
                }
                if (null != _cb_Style)
                {
                    _cb_Style.IsEnabled = true;
                }
            }
            _Initialized = true;
        }
        /// <summary>
        /// Rebuilds the group rows from the database: All, then Ungrouped, then each user group
        /// sorted with List.Sort's default string comparison. Each row carries its member count and
        /// a warning flag. Afterwards it selects _SelectedGroup by name again and sets the
        /// placeholder from the total agent count. Any failure is logged and leaves the list partly
        /// filled.
        /// </summary>
        private void LoadGroup()
        {
            try
            {
                // Clearing the items drops the selection. ListBox_Group_SelectionChanged ignores
                // that event because SelectedItem is null, but it still resets the search box.
                ListBox_Group.Items.Clear();

                List<AgentInfo> _taglist = new List<AgentInfo>();
                myAgentMgr.GetAgent(ref _taglist);
                // Both pseudo rows use GroupBoxType.ALL, and only user groups use
                // GroupBoxType.USER.
                ListItem_Button _item = new ListItem_Button(MUI_AllComputer, _taglist.Count, Window1._DPI, Window1._Brand, Window1._IamgePath, GroupBoxType.ALL, this.CheckWarning_Group(_taglist));
                ListBox_Group.Items.Add(_item);

                List<AgentInfo> _taglist1 = new List<AgentInfo>();
                myAgentMgr.GetAgentsNotGrouped(ref _taglist1);
                ListItem_Button _item1 = new ListItem_Button(MUI_UnGroupedComputer, _taglist1.Count, Window1._DPI, Window1._Brand, Window1._IamgePath, GroupBoxType.ALL, this.CheckWarning_Group(_taglist1));
                // Only the Ungrouped row and user rows subscribe to drops. Dropping agents on the
                // All row therefore changes nothing.
                _item1.mEV_DropGroup += new Event_DropGroup(AgentDrop);
                ListBox_Group.Items.Add(_item1);

                listGroup.Clear();
                myAgentMgr.GetGroups(ref listGroup);
                if (listGroup.Count > 0)
                {
                    // Sorting here also fixes the order of listGroup, which Add and Rename then
                    // scan for the first new name.
                    listGroup.Sort();
                    foreach (string p in listGroup)
                    {
                        List<AgentInfo> apList = new List<AgentInfo>();
                        myAgentMgr.GetAgentsInGroup(ref apList, p);
                        ListItem_Button _li = new ListItem_Button(p, apList.Count, Window1._DPI, Window1._Brand, Window1._IamgePath, GroupBoxType.USER, this.CheckWarning_Group(apList));
                        _li.mEV_DropGroup += new Event_DropGroup(AgentDrop);
                        ListBox_Group.Items.Add(_li);
                    }
                }

                // Selecting the stored group again raises ListBox_Group_SelectionChanged. That
                // handler sets _SelectedGroup and reloads the agents, so the agent list is already
                // reloaded from here whenever a row matches.
                if (!_SelectedGroup.Equals(string.Empty))
                {
                    foreach (ListItem_Button li in ListBox_Group.Items)
                    {
                        if (li.GroupName.Equals(_SelectedGroup))
                        {
                            ListBox_Group.SelectedItem = li;
                            break;
                        }
                    }
                }
                ListBox_Group.Items.Refresh();

                if (_taglist.Count == 0)
                {
                    StackPanel_NoComputer.Visibility = Visibility.Visible;
                    ListBox_Agent.Visibility = Visibility.Hidden;
                    ListBox_Agent_Detail.Visibility = Visibility.Hidden;
                    ListBox_Agent.Items.Clear();
                    ClientDetail_Collection.Clear();
                    if (null != _cb_Style)
                    {
                        _cb_Style.IsEnabled = false;
                        _ListViewStyle = ListviewStyle.GridView;
                    }
                    StackPanel_NoComputer.Focus();
                }
                else
                {
                    StackPanel_NoComputer.Visibility = Visibility.Hidden;
                    if (ListviewStyle.DetailsView == _ListViewStyle)
                    {
                        ListBox_Agent_Detail.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        ListBox_Agent.Visibility = Visibility.Visible;
                    }
                    if (null != _cb_Style)
                    {
                        _cb_Style.IsEnabled = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Window1._Log.WriteLog(LogLevel.ERR, "[ClientMgrControl] LoadGroup(): " + ex.Message + ex.Source);
            }
        }

        /// <summary>
        /// Passes the search text only after the user has activated the box. Otherwise it passes an
        /// empty string, so the gray placeholder word never filters the list.
        /// </summary>
        private void LoadAgents(string GroupName)
        {
            if (_SearchBoxEmpty)
            {
                LoadAgents(GroupName, string.Empty);
            }
            else
            {
                LoadAgents(GroupName, TextBox_Search.Text);
            }
        }

        /// <summary>
        /// Rebuilds the visible agents of GroupName in the current style. The All row copies the
        /// full list that was already fetched, while Ungrouped and user groups query the manager. A
        /// row is kept when GroupName is empty or the computer name contains SearchWord, ignoring
        /// case. An empty SearchWord gives IndexOf 0, so every agent is kept. Example: the word
        /// "lab" keeps LAB-PC01 ("lab-pc01" gives index 0) and drops office-2 (index -1).
        /// </summary>
        private void LoadAgents(string GroupName, string SearchWord)
        {
            Window1._Log.WriteLog(LogLevel.DEBUG, "[ClientMgrControl] LoadAgents() start");
            AgentStatus _stat = AgentStatus.Unknown;
            try
            {
                List<AgentInfo> _taglist0 = new List<AgentInfo>();
                myAgentMgr.GetAgent(ref _taglist0);


                // No agents in the database at all: show the placeholder, empty both views and
                // force the icon style, whatever group was asked for.
                if (_taglist0.Count == 0)
                {
                    StackPanel_NoComputer.Visibility = Visibility.Visible;
                    ListBox_Agent.Visibility = Visibility.Hidden;
                    ListBox_Agent.Items.Clear();
                    ListBox_Agent_Detail.Visibility = Visibility.Hidden;
                    ClientDetail_Collection.Clear();
                    if (null != _cb_Style)
                    {
                        _cb_Style.IsEnabled = false;
                        _ListViewStyle = ListviewStyle.GridView;
                    }
                }
                else
                {
                    StackPanel_NoComputer.Visibility = Visibility.Hidden;
                    if (null != _cb_Style)
                    {
                        _cb_Style.IsEnabled = true;
                    }
                    List<AgentInfo> _taglist = new List<AgentInfo>();
                    if (GroupName.Equals(MUI_AllComputer))
                    {
                        // GetRange(0, Count) makes a separate list, so the full list fetched above
                        // is not shared with the loop.
                        _taglist = _taglist0.GetRange(0, _taglist0.Count);
                    }
                    else if (GroupName.Equals(MUI_UnGroupedComputer))
                    {
                        myAgentMgr.GetAgentsNotGrouped(ref _taglist);
                    }
                    else
                    {
                        myAgentMgr.GetAgentsInGroup(ref _taglist, GroupName);
                    }
                    // Both views are cleared whatever the style, so switching styles later never
                    // shows rows left over from the other view.
                    ListBox_Agent.Items.Clear();
                    ClientDetail_Collection.Clear();
                    if (_ListViewStyle == ListviewStyle.GridView)
                    {
                        ListBox_Agent_Detail.Visibility = Visibility.Hidden;
                        ListBox_Agent.Visibility = Visibility.Visible;
                        if (0 < _taglist.Count)
                        {
                            RemoteAgentInfo _agentrcv = new RemoteAgentInfo();
                            foreach (AgentInfo _info in _taglist)
                            {
                                if ((string.IsNullOrEmpty(GroupName)) || (_info.ComputerName.ToLower().IndexOf(SearchWord.ToLower()) > -1))
                                {
                                    _stat = AgentStatus.Offline;
                                    _agentrcv = new RemoteAgentInfo();
                                    // Online status comes from Window1._Managed_AgList. A UUID
                                    // missing from it, or an entry that is null or not online,
                                    // shows as Offline.
                                    if (Window1._Managed_AgList.TryGetValue(_info.UUID, out _agentrcv) && _agentrcv != null && _agentrcv.IsOnline)
                                    {
                                        _stat = AgentStatus.Online;
                                    }
                                    //check asset warning.
                                    bool _iswarning = CheckWarning_Client(_info.UUID);
                                    // Each icon row is subscribed to its selected event, which
                                    // opens the agent detail dialog through AgentSelected.
                                    ListItem_ImageAgent _li = new ListItem_ImageAgent(_info.ComputerName, _info.UUID, GroupName, _stat, Window1._IamgePath, _iswarning);
                                    _li.mEV_ListItem_ImageAgent_Selected += new Event_ListItem_ImageAgent_Selected(AgentSelected);
                                    ListBox_Agent.Items.Add(_li);
                                }
                            }
                        }
                        try
                        {
                            // Scrolls back to the top by taking the list's first visual child as a
                            // Decorator whose child is a ScrollViewer. Any failure, such as a
                            // template of another shape or a list not yet rendered, is swallowed
                            // and leaves the scroll position unchanged.
                            var decorator = VisualTreeHelper.GetChild(ListBox_Agent, 0) as Decorator;
                            var scrollViewer = decorator.Child as ScrollViewer;
                            scrollViewer.ScrollToTop();
                        }
                        catch (Exception)
                        {
                        }
                    }
                    else
                    {
                        ListBox_Agent.Visibility = Visibility.Hidden;
                        ListBox_Agent_Detail.Visibility = Visibility.Visible;
                        if (0 < _taglist.Count)
                        {
                            // The detail view needs every policy mapping and every asset system
                            // record. Both are loaded once per call and then searched linearly per
                            // agent, so the work grows as agents times (mappings plus records).
                            // The first matching entry wins.
                            List<PolicyMapping> listPolicyMapping0 = myAgentMgr.GetAllPolicyMapping();
                            AssMgrFactory fac = new AssMgrFactory();
                            IAssMgr mgr = fac.CreateAssMgr();
                            ISysInfoAssMgr sysinfoMgr = mgr.GetSysInfoAssMgr(CommDef.DBPath());
                            List<AssSystemInfo> listAssSysInfo = sysinfoMgr.Query();
                            RemoteAgentInfo _agentrcv = new RemoteAgentInfo();
                            foreach (AgentInfo _info in _taglist)
                            {
                                if ((string.IsNullOrEmpty(GroupName)) || (_info.ComputerName.ToLower().IndexOf(SearchWord.ToLower()) > -1))
                                {
                                    _stat = AgentStatus.Offline;
                                    _agentrcv = new RemoteAgentInfo();
                                    if (Window1._Managed_AgList.TryGetValue(_info.UUID, out _agentrcv) && _agentrcv != null && _agentrcv.IsOnline)
                                    {
                                        _stat = AgentStatus.Online;
                                    }
                                    // Columns default to the N/A text and are replaced only when a
                                    // mapping or asset record with an equal UUID is found.
                                    string _CurrentPolicy = MUI_NA;
                                    string _OSName = MUI_NA;
                                    foreach (PolicyMapping pm in listPolicyMapping0)
                                    {
                                        if (pm.AgentUUID.Equals(_info.UUID))
                                        {
                                            _CurrentPolicy = pm.CurrentPolicy;
                                            break;
                                        }
                                    }
                                    foreach (AssSystemInfo assinfo in listAssSysInfo)
                                    {
                                        if (assinfo.UUID.Equals(_info.UUID))
                                        {
                                            _OSName = assinfo.OSName;
                                            break;
                                        }
                                    }
                                    //check asset warning.
                                    bool _iswarning = CheckWarning_Client(_info.UUID);
                                    ListViewItem_ClientDetail _li = new ListViewItem_ClientDetail()
                                    {
                                        Name = _info.ComputerName,
                                        UUID = _info.UUID,
                                        Group = GroupName,
                                        agStatus = _stat,
                                        IsWarning = _iswarning,
                                        OS = _OSName,
                                        Policy = _CurrentPolicy
                                    };
                                    ClientDetail_Collection.Add(_li);
                                }
                            }
                            // Stripes are applied after all rows are added, because the color
                            // depends on each row's final index.
                            DrawListviewItemGrid(ref ListBox_Agent_Detail);
                            try
                            {
                                var decorator = VisualTreeHelper.GetChild(ListBox_Agent_Detail, 0) as Decorator;
                                var scrollViewer = decorator.Child as ScrollViewer;
                                scrollViewer.ScrollToTop();
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                }
                // Any open context menu of the active view is closed, since it was built for the
                // rows that were just replaced.
                if (ListviewStyle.GridView == _ListViewStyle)
                {
                    if (ListBox_Agent.ContextMenu != null)
                    {
                        ListBox_Agent.ContextMenu.IsOpen = false;
                    }
                }
                else
                {
                    if (ListviewStyle.DetailsView == _ListViewStyle)
                    {
                        if (ListBox_Agent_Detail.ContextMenu != null)
                        {
                            ListBox_Agent_Detail.ContextMenu.IsOpen = false;
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // An exception is logged, and the views are left as far as they got.
                Window1._Log.WriteLog(LogLevel.ERR, "[ClientMgrControl] LoadAgents(): " + ex.Message + ex.Source);
            }
            Window1._Log.WriteLog(LogLevel.DEBUG, "[ClientMgrControl] LoadAgents() start");
        }

        #region Search control

        private void ResetSearchBox()
        {
            // The flag is set before Text is assigned, because assigning Text raises TextChanged
            // and that handler calls LoadAgents, which must already see the box as empty and load
            // unfiltered.
            _SearchBoxEmpty = true;
            TextBox_Search.Text = MUI_DefaultSearch;
            TextBox_Search.Foreground = new SolidColorBrush(Color.FromRgb((byte)151, (byte)151, (byte)151));
        }

        /// <summary>
        /// Clears the placeholder on focus. Assigning the empty text raises TextChanged while
        /// _SearchBoxEmpty is still true, so that reload is unfiltered. The flag is cleared
        /// afterwards, so later typing filters the list.
        /// </summary>
        private void ActivateSearchBox()
        {
            if (_SearchBoxEmpty)
            {
                TextBox_Search.Text = string.Empty;
            }
            _SearchBoxEmpty = false;
            TextBox_Search.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(System.Windows.Media.Colors.Black.R, System.Windows.Media.Colors.Black.G, System.Windows.Media.Colors.Black.B));
        }
        #endregion

        #region Group
        /// <summary>
        /// Reacts to a new group row: it records the name in _SelectedGroup, loads that group's
        /// agents, allows Delete and Rename only for user groups, and marks only the chosen row as
        /// selected. Events with no selected item, such as when LoadGroup clears the list, only
        /// reset the search box.
        /// </summary>
        private void ListBox_Group_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // ResetSearchBox runs before _SelectedGroup changes. If the box held typed text, its
            // TextChanged reload uses the previous group, and the LoadAgents call below then loads
            // the new one.
            ResetSearchBox();
            if (ListBox_Group.Items.Count > 0 && ListBox_Group.SelectedItem != null)
            {
                ListItem_Button _li = (ListItem_Button)ListBox_Group.SelectedItem;
                _SelectedGroup = _li.GroupName;
                LoadAgents(_li.GroupName);
                if (_SelectedGroup.Equals(MUI_AllComputer) || _SelectedGroup.Equals(MUI_UnGroupedComputer))
                {
                    Btn_Group_Delete.IsEnabled = false;
                    Btn_Group_Rename.IsEnabled = false;
                }
                else
                {
                    Btn_Group_Delete.IsEnabled = true;
                    Btn_Group_Rename.IsEnabled = true;
                }
                foreach (ListItem_Button li in ListBox_Group.Items)
                {
                    if (li.Equals(_li))
                    {
                        li.SelectItem(true);
                    }
                    else
                    {
                        li.SelectItem(false);
                    }
                }
            }
        }
        #endregion
        #region AgentItem

        /// <summary>
        /// Opens the agent detail dialog modally. Icon rows call it through their selected event,
        /// and the View detail menu item calls it for a single selection.
        /// </summary>
        private void AgentSelected(string name, string UUID)
        {
            Window_Client_AgentDetail _win = new Window_Client_AgentDetail(name, UUID);
            _win.ShowDialog();
        }

        /// <summary>
        /// Hit-tests the pointer, walks up to the ListBoxItem and selects its content before
        /// showing the menu, so the menu always applies to the row under the pointer. Selecting
        /// raises ListBox_Group_SelectionChanged, which loads that group. A right-click on empty
        /// space shows no menu.
        /// </summary>
        private void ListBox_Group_PreviewMouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            Point p = e.GetPosition(ListBox_Group);
            var item = ListBox_Group.InputHitTest(p);
            if (null != item)
            {
                ListBoxItem listBoxItem = this.GetVisualParent<ListBoxItem>(item);
                if (null != listBoxItem)
                {
                    ListBox_Group.SelectedItem = listBoxItem.Content;
                    ShowGroupItemMenu(sender);
                }
            }
        }

        /// <summary>
        /// Marks the bubbling right-button-up event handled, which keeps WPF from opening the
        /// ContextMenu last assigned to the list on its own. Menus then appear only through the
        /// preview handler above.
        /// </summary>
        private void ListBox_Group_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// Walks up the visual tree from childObject until it reaches a T or runs out of parents.
        /// An input that is already a T is returned as is, and one that is not a DependencyObject
        /// gives null.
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
        /// Dispatches a service reply by its first string, msg[0], where msg[1] is usually an agent
        /// UUID. Each branch updates its pending dictionary on the calling thread and does UI work
        /// through Dispatcher.Invoke at ApplicationIdle priority. Invoke waits for that work, so
        /// the handler returns only after it has run. Any exception, including the one from an
        /// empty message list, is swallowed by the outer catch.
        /// </summary>
        public void MessageReceivedFromConSvc(object sender, MessageReceiveArg e)
        {
            // Replies that arrive while the console is closing are dropped before any UI is
            // touched.
            if (Window1._IsUIClosing)
            {
                return;
            }
            try
            {
                List<string> msg = e.Message;
                Window1._Log.WriteLog(LogLevel.DEBUG, "[ClientMgrControl] MessageReceivedFromConSvc(), count:" + msg.Count.ToString() + ", " + msg[0]);
                // Done, Fail and Offline refresh replies all count as answers: each one removes
                // its agent from _Ref_AgList. Only Done also updates the agent's row.
                if ((msg[0].Equals("AgentRefreshDone")) || (msg[0].Equals("AgentRefreshFail")) || (msg[0].Equals("AgentRefreshOffline")))
                {
                    #region
                    // A refresh reply needs the UUID in msg[1]. A reply without it is ignored, and
                    // nothing pending is changed.
                    if (msg.Count >= 2)
                    {
                        Window1._Log.WriteLog(LogLevel.DEBUG, "[ClientMgrControl] MessageReceivedFromConSvc(), msg[1]:" + msg[1]);
                    }
                    else
                    {
                        return;
                    }
                    if (msg[0].Equals("AgentRefreshDone"))
                    {

                        this.Dispatcher.Invoke(new ThreadStart(() => { UpadteClientStatus(msg[1]); }), System.Windows.Threading.DispatcherPriority.ApplicationIdle, null);
                    }
                    // The group path never reloads the agent list. It only warns about failures
                    // and shows one summary when the last pending reply arrives.
                    if (_IsGroupRefreshing) //if from Group Refresh
                    {
                        #region
                        Window1._Log.WriteLog(LogLevel.DEBUG, "[ClientMgrControl] MessageReceivedFromConSvc(), Refresh group");
                        string _name = string.Empty;
                        // An unknown UUID leaves the pending list unchanged and _name empty, so a
                        // later failure for it shows no warning.
                        if (_Ref_AgList.Count > 0 && _Ref_AgList.ContainsKey(msg[1]))
                        {
                            _name = _Ref_AgList[msg[1]];
                            _Ref_AgList.Remove(msg[1]);
                        }
                        if (msg[0].Equals("AgentRefreshFail"))
                        {
                            Window1._Log.WriteLog(LogLevel.DEBUG, "[ClientMgrControl] MessageReceivedFromConSvc(), Remote_AgentRefreshFail");
                            this.Dispatcher.Invoke(new ThreadStart(() =>
                            {
                                if (!string.IsNullOrEmpty(_name))
                                {
                                    List<string> _list = new List<string>();
                                    _list.Add(_name);
                                    Window_Msg _msg = new Window_Msg(MsgDef.MsgEnum.Client_RefreshFailed, MsgDef.MsgType.Warning, _list);
                                    _msg.Show();
                                }
                            }), System.Windows.Threading.DispatcherPriority.ApplicationIdle, null);
                        }
                        // The summary is shown once the last pending reply has arrived, whatever
                        // mix of results came in. Example: for a group of three whose replies are
                        // Done, Fail and Offline, one failure warning is shown, then after the
                        // third reply the flag is cleared and Client_RefreshOK is shown.
                        if (_Ref_AgList.Count == 0)
                        {
                            _IsGroupRefreshing = false;
                            this.Dispatcher.Invoke(new ThreadStart(() =>
                            {
                                Window_Msg _msg = new Window_Msg(MsgDef.MsgEnum.Client_RefreshOK, MsgDef.MsgType.Success, new List<string>());
                                _msg.Show();
                            }), System.Windows.Threading.DispatcherPriority.ApplicationIdle, null);
                        }
                        #endregion
                    }
                    else
                    {
                        #region
                        // Single-client path. The name is looked up and removed in a try block, so
                        // a reply for an agent not in the list changes nothing here.
                        Window1._Log.WriteLog(LogLevel.DEBUG, "[ClientMgrControl] MessageReceivedFromConSvc(), Refresh single client; UUID:" + msg[1]);
                        string _name = string.Empty;
                        try
                        {
                            if (_Ref_AgList.ContainsKey(msg[1]))
                            {
                                _name = _Ref_AgList[msg[1]];
                                _Ref_AgList.Remove(msg[1]);
                            }
                        }
                        catch { }
                        if (_Ref_AgList.Count == 0)
                        {
                            _IsClientRefreshed = true;
                        }
                        if (msg[0].Equals("AgentRefreshFail"))
                        {
                            Window1._Log.WriteLog(LogLevel.DEBUG, "[ClientMgrControl] MessageReceivedFromConSvc(), Remote_AgentRefreshFail");
                            this.Dispatcher.Invoke(new ThreadStart(() =>
                            {
                                if (!string.IsNullOrEmpty(_name))
                                {
                                    List<string> _list = new List<string>();
                                    _list.Add(_name);
                                    Window_Msg _msg = new Window_Msg(MsgDef.MsgEnum.Client_RefreshFailed, MsgDef.MsgType.Warning, _list);
                                    _msg.Show();
                                }
                            }), System.Windows.Threading.DispatcherPriority.ApplicationIdle, null);
                        }
                        // After the last pending reply, the selected group row's agents are
                        // reloaded and that row is selected again and focused. The OK message
                        // appears only if this reply's UUID was found in the pending list.
                        if (_Ref_AgList.Count == 0)
                        {
                            Window1._Log.WriteLog(LogLevel.DEBUG, "[ClientMgrControl] MessageReceivedFromConSvc(), Remote_AgentRefreshDone or Remote_AgentRefreshOffline");
                            this.Dispatcher.Invoke(new ThreadStart(() =>
                            {
                                 string _grp = string.Empty;
                                if (ListBox_Group.SelectedItem != null)
                                {
                                    _grp = ((ListItem_Button)ListBox_Group.SelectedItem).GroupName;
                                }
                                if (!string.IsNullOrEmpty(_grp))
                                {
                                    LoadAgents(_grp);
                                    _SelectedGroup = _grp;
                                    foreach (ListItem_Button li in ListBox_Group.Items)
                                    {
                                        if (li.GroupName.Equals(_grp))
                                        {
                                            ListBox_Group.SelectedItem = li;
                                            ListBox_Group.ScrollIntoView(li);
                                            ListBox_Group.Focus();
                                            break;
                                        }
                                    }
                                }

                                if (!string.IsNullOrEmpty(_name))
                                {
                                    Window_Msg _msg = new Window_Msg(MsgDef.MsgEnum.Client_RefreshOK, MsgDef.MsgType.Success, new List<string>());
                                    _msg.Show();
                                }
                            }), System.Windows.Threading.DispatcherPriority.ApplicationIdle, null);
                        }
                        #endregion
                    }
                    #endregion
                }
                else if ((msg[0].Equals("Remote_AgentDeleteDone")) || (msg[0].Equals("Remote_AgentDeleteFail")))
                {
                    #region
                    // Delete replies must carry exactly two strings. Any other count returns
                    // without touching the pending list.
                    if (msg.Count == 2)
                    {
                        Window1._Log.WriteLog(LogLevel.DEBUG, "[ClientMgrControl] MessageReceivedFromConSvc(), msg[1]:" + msg[1]);
                    }
                    else
                    {
                        return;
                    }
                    if (msg[0].Equals("Remote_AgentDeleteDone"))
                    {
                        Window1._Log.WriteLog(LogLevel.DEBUG, "[ClientMgrControl] MessageReceivedFromConSvc(), Remote_AgentDeleteDone, UUID:" + msg[1]);
                        this.Dispatcher.Invoke(new ThreadStart(() =>
                        {
                            try
                            {
                                // The agent is removed from Window1._Managed_AgList and Window1 is
                                // told only if an entry exists, so the callback runs at most once
                                // per agent.
                                if (Window1._Managed_AgList.ContainsKey(msg[1]))
                                {
                                    Window1._Managed_AgList.Remove(msg[1]);
                                    _ClientIsDeleted(msg[1]);
                                }
                            }
                            catch (Exception)
                            { }
                            try
                            {
                                if (_Del_AgList.ContainsKey(msg[1]))
                                {
                                    _Del_AgList.Remove(msg[1]);
                                }
                            }
                            catch (Exception)
                            { }
                            // Groups and agents are rebuilt only when no deletes are pending. A
                            // batch therefore redraws once, after its last reply.
                            if (_Del_AgList.Count == 0)
                            {
                                LoadGroup();
                                LoadAgents(_SelectedGroup);
                            }
                        }), System.Windows.Threading.DispatcherPriority.ApplicationIdle, null);
                    }
                    else if (msg[0].Equals("Remote_AgentDeleteFail"))
                    {
                        Window1._Log.WriteLog(LogLevel.DEBUG, "[ClientMgrControl] MessageReceivedFromConSvc(), Remote_AgentDeleteFail");
                        this.Dispatcher.Invoke(new ThreadStart(() =>
                        {
                            try
                            {
                                // The warning names the agent from the pending list. An unknown
                                // UUID shows nothing but still leads to the reload check below.
                                if (_Del_AgList.ContainsKey(msg[1]))
                                {
                                    List<string> _list = new List<string>();
                                    _list.Add(_Del_AgList[msg[1]]);
                                    Window_Msg _msg = new Window_Msg(MsgDef.MsgEnum.Client_DeleteAgent_Fail, MsgDef.MsgType.Warning, _list);
                                    _msg.Show();
                                    _Del_AgList.Remove(msg[1]);
                                }
                            }
                            catch { }
                            if (_Del_AgList.Count == 0)
                            {
                                LoadGroup();
                                LoadAgents(_SelectedGroup);
                            }
                        }), System.Windows.Threading.DispatcherPriority.ApplicationIdle, null);
                    }
                    #endregion
                }
                else if ((msg[0].Equals("AgentRenameSuccess")) || (msg[0].Equals("AgentRenameFailed")))
                {
                    #region
                    Window1._Log.WriteLog(LogLevel.DEBUG, "[ClientMgrControl] MessageReceivedFromConSvc() - Remote_AgentRenameSuccess or Remote_AgentRenameFailed start");
                    // Results are shown only for the rename this page sent last. A reply with no
                    // second string throws here, and the outer catch ends the handler.
                    if (msg[1].Equals(_Rename_UUID))
                    {
                        if (msg[0].Equals("AgentRenameSuccess"))
                        {
                            Window1._Log.WriteLog(LogLevel.DEBUG, "[ClientMgrControl] MessageReceivedFromConSvc() - Remote_AgentRenameSuccess");
                            this.Dispatcher.Invoke(new ThreadStart(() =>
                            {
                                try
                                {
                                    Window1._Log.WriteLog(LogLevel.DEBUG, "[ClientMgrControl] MessageReceivedFromConSvc() - Remote_AgentRenameSuccess End");
                                    Window_Msg _msg = new Window_Msg(MsgDef.MsgEnum.Client_RenameAgent_OK, MsgDef.MsgType.Success, new List<string>());
                                    _msg.Show();
                                }
                                catch (Exception ex)
                                {
                                    Window1._Log.WriteLog(LogLevel.ERR, "[ClientMgrControl] MessageReceivedFromConSvc(): " + ex.Message + ex.Source);
                                }
                            }), System.Windows.Threading.DispatcherPriority.ApplicationIdle, null);
                        }
                        else
                        {
                            Window1._Log.WriteLog(LogLevel.DEBUG, "[ClientMgrControl] MessageReceivedFromConSvc() - Remote_AgentRenameFailed");
                            this.Dispatcher.Invoke(new ThreadStart(() =>
                            {
                                Window_Msg _msg = new Window_Msg(MsgDef.MsgEnum.Client_RenameAgent_Fail, MsgDef.MsgType.Warning, new List<string>());
                                _msg.Show();
                            }), System.Windows.Threading.DispatcherPriority.ApplicationIdle, null);
                        }
                    }
                    else
                    {
                        Window1._Log.WriteLog(LogLevel.DEBUG, "[ClientMgrControl] MessageReceivedFromConSvc() - Remote_AgentRenameSuccess or Remote_AgentRenameFailed, UUID not match");
                    }
                    #endregion
                }
                else if ((msg[0].Equals("DepolySystemProfileOK")) || (msg[0].Equals("DepolySystemProfileFailed")))
                {
                    #region
                    Window1._Log.WriteLog(LogLevel.DEBUG, "[ClientMgrControl] MessageReceivedFromConSvc()");
                    // The reply's UUID leaves the pending list whether the deployment succeeded or
                    // failed.
                    if (_PolicyList.Count > 0)
                    {
                        try
                        {
                            if (_PolicyList.ContainsKey(msg[1]))
                            {
                                _PolicyList.Remove(msg[1]);
                            }
                        }
                        catch (Exception)
                        {
                            Window1._Log.WriteLog(LogLevel.DEBUG, "[ClientMgrControl] MessageReceivedFromConSvc() - update _PolicyGroup list");
                        }
                    }
                    if (_PolicyList.Count == 0)
                    {
                        _IsPolicyDeployed = true;
                    }
                    // Only a success can set the offline flag, and once it is set, later replies
                    // skip the lookup.
                    if (!msg[0].Equals("DepolySystemProfileFailed"))
                    {
                        _IsAnyPolicyDeployed = true;
                        if (!_IsAnyPolicyDeployed_Offline)
                        {
                            try
                            {
                                if (Window1._Managed_AgList.ContainsKey(msg[1]) && (!Window1._Managed_AgList[msg[1]].IsOnline))
                                {
                                    _IsAnyPolicyDeployed_Offline = true;
                                }
                            }
                            catch { }
                        }
                    }
                    // When nothing is pending, one summary is shown: the Group_ message kind for a
                    // group deploy, otherwise the Client_ kind. Its list holds "True" if any
                    // successful reply named an offline agent, otherwise it is empty.
                    if (_PolicyList.Count == 0)
                    {
                        if (_IsGroupDeployPolicy)
                        {
                            _IsGroupDeployPolicy = false;
                            this.Dispatcher.Invoke(new ThreadStart(() =>
                            {
                                List<String> _list = new List<string>();
                                if (_IsAnyPolicyDeployed_Offline)
                                {
                                    _list.Add(_IsAnyPolicyDeployed_Offline.ToString());
                                }
                                Window_Msg _msg = new Window_Msg(MsgDef.MsgEnum.Group_DepolyPolicy_Done, MsgDef.MsgType.Success, _list);
                                _msg.Show();
                            }), System.Windows.Threading.DispatcherPriority.ApplicationIdle, null);
                        }
                        else
                        {
                            this.Dispatcher.Invoke(new ThreadStart(() =>
                            {
                                List<String> _list = new List<string>();
                                if (_IsAnyPolicyDeployed_Offline)
                                {
                                    _list.Add(_IsAnyPolicyDeployed_Offline.ToString());
                                }
                                Window_Msg _msg = new Window_Msg(MsgDef.MsgEnum.Client_DepolyPolicy_OK, MsgDef.MsgType.Success, _list);
                                _msg.Show();
                            }), System.Windows.Threading.DispatcherPriority.ApplicationIdle, null);
                        }
                    }
                    // The agent list is reloaded after every deploy reply, even in the middle of a
                    // batch, so the Policy column follows each completed agent.
                    this.Dispatcher.Invoke(new ThreadStart(() => { LoadAgents(_SelectedGroup); }), System.Windows.Threading.DispatcherPriority.ApplicationIdle, null);
                    #endregion
                }
                else if ((msg[0].Equals("DepolySoftwarePackageOK")) || (msg[0].Equals("DepolySoftwarePackageFailed")))
                {
                    #region
                    // Same sequence as the system profile branch, with software message kinds.
                    // Both branches drain _PolicyList and share the deploy flags.
                    Window1._Log.WriteLog(LogLevel.DEBUG, "[ClientMgrControl] MessageReceivedFromConSvc() ===> " + msg[0].ToString());
                    if (_PolicyList.Count > 0)
                    {
                        try
                        {
                            Window1._Log.WriteLog(LogLevel.DEBUG, "[_PolicyList] count ===> " + _PolicyList.Count);
                            foreach (var item in _PolicyList)
                            {
                                // Each pending entry is logged through KeyValuePair.ToString,
                                // which gives the form [UUID, name].
                                Window1._Log.WriteLog(LogLevel.DEBUG, "[_PolicyList] item ===> " + item.ToString());
                            }
                            if (_PolicyList.ContainsKey(msg[1]))
                            {
                                _PolicyList.Remove(msg[1]);
                            }
                        }
                        catch (Exception)
                        {
                            Window1._Log.WriteLog(LogLevel.DEBUG, "[ClientMgrControl] MessageReceivedFromConSvc() - update _PolicyGroup list Remote_DepolySoftwarePackageOK");
                        }
                    }
                    if (_PolicyList.Count == 0)
                    {
                        _IsPolicyDeployed = true;
                    }
                    if (!msg[0].Equals("DepolySoftwarePackageFailed"))
                    {
                        _IsAnyPolicyDeployed = true;
                        if (!_IsAnyPolicyDeployed_Offline)
                        {
                            try
                            {
                                if (Window1._Managed_AgList.ContainsKey(msg[1]) && (!Window1._Managed_AgList[msg[1]].IsOnline))
                                {
                                    _IsAnyPolicyDeployed_Offline = true;
                                }
                            }
                            catch { }
                        }
                    }

                    if (_PolicyList.Count == 0)
                    {
                        if (_IsGroupDeployPolicy)
                        {
                            _IsGroupDeployPolicy = false;
                            this.Dispatcher.Invoke(new ThreadStart(() =>
                            {
                                List<String> _list = new List<string>();
                                if (_IsAnyPolicyDeployed_Offline)
                                {
                                    _list.Add(_IsAnyPolicyDeployed_Offline.ToString());
                                }
                                Window_Msg _msg = new Window_Msg(MsgDef.MsgEnum.Group_DepolySoftware_Done, MsgDef.MsgType.Success, _list);
                                _msg.Show();
                            }), System.Windows.Threading.DispatcherPriority.ApplicationIdle, null);
                        }
                        else
                        {
                            this.Dispatcher.Invoke(new ThreadStart(() =>
                            {
                                List<String> _list = new List<string>();
                                if (_IsAnyPolicyDeployed_Offline)
                                {
                                    _list.Add(_IsAnyPolicyDeployed_Offline.ToString());
                                }
                                Window_Msg _msg = new Window_Msg(MsgDef.MsgEnum.Client_DepolySoftware_OK, MsgDef.MsgType.Success, _list);
                                _msg.Show();
                            }), System.Windows.Threading.DispatcherPriority.ApplicationIdle, null);
                        }
                    }
                    this.Dispatcher.Invoke(new ThreadStart(() => { LoadAgents(_SelectedGroup); }), System.Windows.Threading.DispatcherPriority.ApplicationIdle, null);
                    #endregion
                }
                else if ((msg[0].Equals("Remote_RollbackPolicyOK")) || (msg[0].Equals("Remote_RollbackPolicyFailed")))
                {
                    #region

                    // The reply's UUID leaves the pending rollback list whatever the result.
                    if (_RollbackList.Count > 0)
                    {
                        try
                        {
                            if (_RollbackList.ContainsKey(msg[1]))
                            {
                                _RollbackList.Remove(msg[1]);
                            }
                        }
                        catch (Exception)
                        {
                            Window1._Log.WriteLog(LogLevel.DEBUG, "[ClientMgrControl] MessageReceivedFromConSvc() - update _PolicyGroup list");
                        }
                    }
                    if (_RollbackList.Count == 0)
                    {
                        _IsRolledBack = true;
                    }
                    // Group rollback: a successful reply can only set the offline flag, and the
                    // Group_RollbackPolicy_Done summary follows once the list is empty.
                    if (_IsGroupRollback)
                    {
                        #region
                        Window1._Log.WriteLog(LogLevel.DEBUG, "[ClientMgrControl] MessageReceivedFromConSvc(), Rollback a group");

                        if ((!msg[0].Equals("Remote_RollbackPolicyFailed")) && (!_IsAnyPolicyRolledBack_Offline))
                        {
                            try
                            {
                                if (Window1._Managed_AgList.ContainsKey(msg[1]) && (!Window1._Managed_AgList[msg[1]].IsOnline))
                                {
                                    _IsAnyPolicyRolledBack_Offline = true;
                                }
                            }
                            catch { }
                        }

                        if (_RollbackList.Count == 0)
                        {
                            _IsGroupRollback = false;
                            this.Dispatcher.Invoke(new ThreadStart(() =>
                            {
                                List<String> _list = new List<string>();
                                if (_IsAnyPolicyRolledBack_Offline)
                                {
                                    _list.Add(_IsAnyPolicyRolledBack_Offline.ToString());
                                }
                                Window_Msg _msg = new Window_Msg(MsgDef.MsgEnum.Group_RollbackPolicy_Done, MsgDef.MsgType.Success, _list);
                                _msg.Show();
                            }), System.Windows.Threading.DispatcherPriority.ApplicationIdle, null);
                        }
                        #endregion
                    }
                    else
                    {
                        #region
                        // The condition holds only for Remote_RollbackPolicyOK. A success sets the
                        // any-rolled-back flag and, if not already set, the offline flag for an
                        // offline agent.
                        if ((!msg[0].Equals("Remote_RollbackPolicyFailed")) && (msg[0].Equals("Remote_RollbackPolicyOK")))
                        {
                            _IsAnyPolicyRolledBack = true;
                            if (!_IsAnyPolicyRolledBack_Offline)
                            {
                                try
                                {
                                    if (Window1._Managed_AgList.ContainsKey(msg[1]) && (!Window1._Managed_AgList[msg[1]].IsOnline))
                                    {
                                        _IsAnyPolicyRolledBack_Offline = true;
                                    }
                                }
                                catch { }
                            }
                        }
                        if (_RollbackList.Count == 0)
                        {
                            Window1._Log.WriteLog(LogLevel.DEBUG, "[ClientMgrControl] MessageReceivedFromConSvc() - Remote_RollbackPolicyOK");

                            this.Dispatcher.Invoke(new ThreadStart(() =>
                            {
                                List<String> _list = new List<string>();
                                if (_IsAnyPolicyRolledBack_Offline)
                                {
                                    _list.Add(_IsAnyPolicyRolledBack_Offline.ToString());
                                }
                                Window_Msg _msg = new Window_Msg(MsgDef.MsgEnum.Client_RollbackPolicy_OK, MsgDef.MsgType.Success, _list);
                                _msg.Show();
                            }), System.Windows.Threading.DispatcherPriority.ApplicationIdle, null);
                        }
                        #endregion
                    }
                    // The agent list is reloaded after every rollback reply, so the Policy column
                    // changes as each agent answers.
                    this.Dispatcher.Invoke(new ThreadStart(() => { LoadAgents(_SelectedGroup); }), System.Windows.Threading.DispatcherPriority.ApplicationIdle, null);

                    #endregion
                }
                else if ((msg[0].Equals("Remote_AgentAssetTag_Done")) || (msg[0].Equals("Remote_AgentAssetTag_Fail")))
                {
                    #region
                    try
                    {
                        // Only a reply for the UUID awaiting an asset tag is shown. Emptying
                        // _AssetTag_UUID afterwards makes any repeated reply for it be ignored.
                        if ((msg.Count >= 2) && msg[1].Equals(_AssetTag_UUID))
                        {
                            if (msg[0].Equals("Remote_AgentAssetTag_Done"))
                            {
                                this.Dispatcher.Invoke(new ThreadStart(() =>
                                {
                                    Window_Msg _msg = new Window_Msg(MsgDef.MsgEnum.Client_ChangeAssetTag_OK, MsgDef.MsgType.Success, new List<string>());
                                    _msg.Show();
                                }), System.Windows.Threading.DispatcherPriority.ApplicationIdle, null);
                            }
                            else
                            {
                                this.Dispatcher.Invoke(new ThreadStart(() =>
                                {
                                    Window_Msg _msg = new Window_Msg(MsgDef.MsgEnum.Client_ChangeAssetTag_Fail, MsgDef.MsgType.Warning, new List<string>());
                                    _msg.Show();
                                }), System.Windows.Threading.DispatcherPriority.ApplicationIdle, null);
                            }
                            _AssetTag_UUID = string.Empty;
                        }
                    }
                    catch 
                    { 
                    }
                    #endregion
                }

            }
            catch (Exception)
            {
            }
        }


        #endregion
        /// <summary>
        /// Builds a fresh context menu for the selected group row on every right-click. Rename and
        /// Delete are off for the pseudo-groups. Deploy, Remote control and Refresh need at least
        /// one client in the row. Roll back is on when any member has a rollback available. The
        /// menu is stored on the group list after it opens.
        /// </summary>
        private void ShowGroupItemMenu(object sender)
        {
            ListItem_Button _li = null;
            if (ListBox_Group.SelectedItem != null)
            {
                _li = ListBox_Group.SelectedItem as ListItem_Button;
            }
            else
            {
                return;
            }
            bool _IsRollback = false;
            // A local manager is used here and hides the field of the same name.
            IAgentMgr myAgentMgr = BRAVATRAFactory.CreateAgentMgr(Window1._DBPath);
            string _GroupName = _li.GroupName;
            List<AgentInfo> myList = new List<AgentInfo>();
            if (_GroupName.Equals(MUI_AllComputer))
            {
                myAgentMgr.GetAgent(ref myList);
            }
            else if (_GroupName.Equals(MUI_UnGroupedComputer))
            {
                myAgentMgr.GetAgentsNotGrouped(ref myList);
            }
            else
            {
                myAgentMgr.GetAgentsInGroup(ref myList, _GroupName);
            }
            foreach (AgentInfo _info in myList)
            {
                // The scan stops at the first member with a rollback available, which is enough to
                // enable the item.
                if (myAgentMgr.IsRollbackAvailable(_info.UUID))
                {
                    _IsRollback = true;
                    break;
                }
            }
            ContextMenu _cm = new ContextMenu();

            MenuItem _item1 = new MenuItem();
            _item1.Header = MUI_Rename;
            // _SelectedGroup is already the right-clicked row, because the preview handler
            // selected it before calling this method.
            if (_SelectedGroup.Equals(MUI_AllComputer) || _SelectedGroup.Equals(MUI_UnGroupedComputer))
            {
                _item1.IsEnabled = false;
            }
            else
            {
                _item1.IsEnabled = true;
            }
            _item1.Click += Btn_Group_Rename_Click;
            _cm.Items.Add(_item1);

            MenuItem _item2 = new MenuItem();
            _item2.Header = MUI_Delete;
            if (_SelectedGroup.Equals(MUI_AllComputer) || _SelectedGroup.Equals(MUI_UnGroupedComputer))
            {
                _item2.IsEnabled = false;
            }
            else
            {
                _item2.IsEnabled = true;
            }
            _item2.Click += Btn_Group_Delete_Click;
            _cm.Items.Add(_item2);

            _cm.Items.Add(new Separator());

            MenuItem _item3 = new MenuItem();
            _item3.Header = MUI_DeployPolicy;
            SysPfMgr.IPolicyProfileMgr _ipmgr = SysPfMgr.PolicyFactory.GetPolicyProfileMgr(Window1._DBPath);
            List<string> _policynamelist = _ipmgr.GetAllProfileName();
            // Policy names are listed as submenu entries only when the row has clients, but the
            // New policy entry is always added.
            if (_li.IsAnyClient)
            {
                _item3.IsEnabled = true;
            }
            else
            {
                _item3.IsEnabled = false;
            }
            _cm.Items.Add(_item3);

            //add sys policy.
            if (_li.IsAnyClient)
            {
                for (int i = 0; i < _policynamelist.Count; i++)
                {
                    MenuItem _mi = new MenuItem();
                    _mi.FontFamily = new System.Windows.Media.FontFamily("Segoe UI Symbol");
                    _mi.Header = _policynamelist[i];
                    _mi.Click += GroupMenu_SystemPolicy_Click;
                    _item3.Items.Add(_mi);
                }
            }
            //add new policy
            MenuItem _mi1 = new MenuItem();
            _mi1.Header = MUI_NewPolicy;
            _mi1.Click += GroupMenu_NewPolicy_Click;
            _item3.Items.Add(_mi1);

            MenuItem _item4 = new MenuItem();
            _item4.Header = MUI_RollBackPolicy;
            _item4.IsEnabled = _IsRollback;
            _item4.Click += Btn_Group_RollBackPolicy_Click;
            _cm.Items.Add(_item4);

            _cm.Items.Add(new Separator());

            MenuItem _item5 = new MenuItem();
            _item5.Header = MUI_RemoteControl;
            _item5.IsEnabled = _li.IsAnyClient;
            _cm.Items.Add(_item5);

            MenuItem _item5_1 = new MenuItem();
            _item5_1.Header = MUI_RemoteControl_WakeOn;
            _item5_1.Click += GroupMenu_RemoteControl_Click;
            _item5.Items.Add(_item5_1);

            MenuItem _item5_2 = new MenuItem();
            _item5_2.Header = MUI_RemoteControl_Sleep;
            _item5_2.Click += GroupMenu_RemoteControl_Click;
            _item5.Items.Add(_item5_2);

            MenuItem _item5_3 = new MenuItem();
            _item5_3.Header = MUI_RemoteControl_Hibernate;
            _item5_3.Click += GroupMenu_RemoteControl_Click;
            _item5.Items.Add(_item5_3);

            _item5.Items.Add(new Separator());

            MenuItem _item5_4 = new MenuItem();
            _item5_4.Header = MUI_RemoteControl_Restart;
            _item5_4.Click += GroupMenu_RemoteControl_Click;
            _item5.Items.Add(_item5_4);

            MenuItem _item5_5 = new MenuItem();
            _item5_5.Header = MUI_RemoteControl_Shutdown;
            _item5_5.Click += GroupMenu_RemoteControl_Click;
            _item5.Items.Add(_item5_5);

            MenuItem _item5_6 = new MenuItem();
            _item5_6.Header = MUI_RemoteControl_PowerOn;
            _item5_6.Click += GroupMenu_RemoteControl_Click;
            _item5.Items.Add(_item5_6);

            MenuItem _item6 = new MenuItem();
            _item6.Header = MUI_Refresh;
            _item6.IsEnabled = _li.IsAnyClient;
            _item6.Click += GroupMenu_Refresh_Click;
            _cm.Items.Add(_item6);

            _cm.PlacementTarget = sender as UIElement;
            _cm.IsOpen = true;
            ListBox_Group.ContextMenu = _cm;

        }

        /// <summary>
        /// After the create-group dialog returns true, groups are reloaded and the first name
        /// missing from the earlier snapshot is selected, loaded and scrolled into view. Example:
        /// old [A, C] and new [A, B, C] give B. If no new name appears, nothing is selected.
        /// </summary>
        private void Btn_Group_Add_Click(object sender, RoutedEventArgs e)
        {
            List<string> oldGroupList = listGroup.GetRange(0, listGroup.Count);
            Window_Client_CreateGroup _win = new Window_Client_CreateGroup(false);
            if (_win.ShowDialog() == true)
            {
                LoadGroup();
                foreach (string item in listGroup)
                {
                    if (oldGroupList.IndexOf(item) < 0)
                    {
                        LoadAgents(item);
                        _SelectedGroup = item;
                        foreach (ListItem_Button li in ListBox_Group.Items)
                        {
                            if (li.GroupName.Equals(item))
                            {
                                ListBox_Group.SelectedItem = li;
                                ListBox_Group.ScrollIntoView(li);
                                ListBox_Group.Focus();
                                Btn_Group_Delete.IsEnabled = true;
                                break;
                            }
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Handles agents dropped on a group row. Dropping on Ungrouped only removes each agent
        /// from its group. Any other row first removes and then adds, so after a drop each moved
        /// agent belongs to exactly that group. Groups and the current view are reloaded once at
        /// the end.
        /// </summary>
        private void AgentDrop(List<string> _UUIDList, string GroupName)
        {
            foreach (string _tag in _UUIDList)
            {
                if (GroupName.Equals(MUI_UnGroupedComputer))
                {
                    myAgentMgr.RemoveFromGroup(_tag);
                }
                else
                {
                    myAgentMgr.RemoveFromGroup(_tag);
                    myAgentMgr.AddToGroup(_tag, GroupName);
                }
            }
            LoadGroup();
            LoadAgents(_SelectedGroup);
        }

        /// <summary>
        /// The clicked header is the target group. For New group, the dialog's static name is
        /// cleared before and after use, and cancelling moves nothing. The Ungrouped test reads the
        /// header, not the possibly new GroupName, and the move mirrors AgentDrop for the selection
        /// of the active view.
        /// </summary>
        private void AgentMenu_MoveComputer_Click(object sender, RoutedEventArgs e)
        {
            MenuItem _mi = sender as MenuItem;
            string GroupName = _mi.Header.ToString();
            if (GroupName.Equals(MUI_NewGroup))
            {
                Window_Client_CreateGroup._NewGroupName = string.Empty;
                Window_Client_CreateGroup _win = new Window_Client_CreateGroup(true);
                if (_win.ShowDialog() == true)
                {
                    GroupName = Window_Client_CreateGroup._NewGroupName;
                    Window_Client_CreateGroup._NewGroupName = string.Empty;
                }
                else
                {
                    return;
                }
            }
            if (_ListViewStyle == ListviewStyle.GridView)
            {
                foreach (ListItem_ImageAgent item in ListBox_Agent.SelectedItems)
                {
                    if (_mi.Header.ToString().Equals(MUI_UnGroupedComputer))
                    {
                        myAgentMgr.RemoveFromGroup(item.UUID());
                    }
                    else
                    {
                        myAgentMgr.RemoveFromGroup(item.UUID());
                        myAgentMgr.AddToGroup(item.UUID(), GroupName);
                    }
                }
            }
            else if (_ListViewStyle == ListviewStyle.DetailsView)
            {
                foreach (ListViewItem_ClientDetail item in ListBox_Agent_Detail.SelectedItems)
                {
                    if (_mi.Header.ToString().Equals(MUI_UnGroupedComputer))
                    {
                        myAgentMgr.RemoveFromGroup(item.UUID);
                    }
                    else
                    {
                        myAgentMgr.RemoveFromGroup(item.UUID);
                        myAgentMgr.AddToGroup(item.UUID, GroupName);
                    }
                }
            }
            LoadGroup();
            LoadAgents(_SelectedGroup);
        }

        /// <summary>
        /// Deploys the clicked policy, named by the menu header, to the selected agents. Each agent
        /// is recorded in _PolicyList for the reply handler and in a local list that drives the
        /// sends. If a UUID is already pending, its _PolicyList.Add throws and is ignored, but it
        /// is still sent again. The processing message is shown before any sending.
        /// </summary>
        private void AgentMenu_Policy_Click(object sender, RoutedEventArgs e)
        {
            SortedDictionary<string, string> _myList = new SortedDictionary<string, string>();
            _IsPolicyDeployed = false;
            Window_Msg _msg = new Window_Msg(MsgDef.MsgEnum.Client_DepolyingPolicy, MsgDef.MsgType.Processing, new List<string>());
            _msg.Show();
            MenuItem _mi = sender as MenuItem;
            string _policyName = _mi.Header.ToString();
            if ((_ListViewStyle == ListviewStyle.GridView) && (ListBox_Agent.SelectedItems.Count > 0))
            {
                // The any-deployed flags are reset only when there is a selection, so they
                // describe this batch alone.
                _IsAnyPolicyDeployed = false;
                _IsAnyPolicyDeployed_Offline = false;
                foreach (ListItem_ImageAgent item in ListBox_Agent.SelectedItems)
                {
                    try
                    {
                        _PolicyList.Add(item.UUID(), item.Name());
                    }
                    catch { }
                    try
                    {
                        _myList.Add(item.UUID(), item.Name());
                    }
                    catch { }
                }
            }
            else if ((_ListViewStyle == ListviewStyle.DetailsView) && (ListBox_Agent_Detail.SelectedItems.Count > 0))
            {
                _IsAnyPolicyDeployed = false;
                _IsAnyPolicyDeployed_Offline = false;
                foreach (ListViewItem_ClientDetail item in ListBox_Agent_Detail.SelectedItems)
                {
                    try
                    {
                        _PolicyList.Add(item.UUID, item.Name);
                    }
                    catch { }
                    try
                    {
                        _myList.Add(item.UUID, item.Name);
                    }
                    catch { }
                }
            }
            foreach (KeyValuePair<string, string> item in _myList)
            {
                try
                {
                    ApplySysPolicy_Agent(item.Key, _policyName);
                }
                catch { }
            }
        }

        /// <summary>
        /// Deploys a named policy to the given UUIDs without using the selection. Each agent's
        /// computer name is read from the database for _PolicyList, and then one
        /// DepolySystemProfile message is sent per UUID.
        /// </summary>
        public void DeployPolicyTo(string policy, List<string> UUIDList) //for Default install 
        {
            _IsPolicyDeployed = false;
            Window_Msg _msg = new Window_Msg(MsgDef.MsgEnum.Client_DepolyingPolicy, MsgDef.MsgType.Processing, new List<string>());
            _msg.Show();

            string _policyName = policy;
            _IsAnyPolicyDeployed = false;
            _IsAnyPolicyDeployed_Offline = false;
            foreach (string item in UUIDList)
            {
                AgentInfo _ag = new AgentInfo(item);
                // The record is filled by ref. Its ComputerName is what a failure summary could
                // name.
                myAgentMgr.GetAgentByUUID(ref _ag);
                try
                {
                    _PolicyList.Add(item, _ag.ComputerName);
                }
                catch { }
            }
            foreach (string item in UUIDList)
            {
                try
                {
                    ApplySysPolicy_Agent(item, _policyName);
                }
                catch { }
            }


        }
        /// <summary>
        /// Software counterpart of DeployPolicyTo. It registers agents in the same _PolicyList and
        /// sends DepolySoftwarePackage messages, so its replies drain the same pending list as
        /// policy deployments.
        /// </summary>
        public void DeploySoftwareTo(string policy, List<string> UUIDList) //for Default install 
        {
            _IsPolicyDeployed = false;
            Window_Msg _msg = new Window_Msg(MsgDef.MsgEnum.Client_DepolyingSoftware, MsgDef.MsgType.Processing, new List<string>());
            _msg.Show();

            string _packageName = policy;
            _IsAnyPolicyDeployed = false;
            _IsAnyPolicyDeployed_Offline = false;
            foreach (string item in UUIDList)
            {
                AgentInfo _ag = new AgentInfo(item);
                myAgentMgr.GetAgentByUUID(ref _ag);
                try
                {
                    _PolicyList.Add(item, _ag.ComputerName);
                }
                catch { }
            }
            foreach (string item in UUIDList)
            {
                try
                {
                    ApplySysSoftware_Agent(item, _packageName);
                }
                catch { }
            }


        }

        /// <summary>
        /// Opens the add-profile dialog with the existing profile names. Only on a true result does
        /// it register the selected agents and deploy the new profile, whose name it reads from the
        /// static Window_AddProfile.NewPolicyName. With nothing selected, no message is shown and
        /// nothing is sent.
        /// </summary>
        private void AgentMenu_NewPolicy_Click(object sender, RoutedEventArgs e)
        {
            SortedDictionary<string, string> _myList = new SortedDictionary<string, string>();

            SysPfMgr.IPolicyProfileMgr _policyProfileMgr = SysPfMgr.PolicyFactory.GetPolicyProfileMgr(CommDef.DBPath());
            List<string> _names = _policyProfileMgr.GetAllProfileName();
            Window_AddProfile _win = new Window_AddProfile(_names, false, null);
            _win.ShowDialog();

            if ((_win.DialogResult != null) && (_win.DialogResult.Value == true))
            {
                if ((_ListViewStyle == ListviewStyle.GridView) && (ListBox_Agent.SelectedItems.Count > 0))
                {
                    foreach (ListItem_ImageAgent item in ListBox_Agent.SelectedItems)
                    {
                        try
                        {
                            _PolicyList.Add(item.UUID(), item.Name());
                        }
                        catch { }
                        try
                        {
                            _myList.Add(item.UUID(), item.Name());
                        }
                        catch { }
                    }
                }
                if ((_ListViewStyle == ListviewStyle.DetailsView) && (ListBox_Agent_Detail.SelectedItems.Count > 0))
                {
                    foreach (ListViewItem_ClientDetail item in ListBox_Agent_Detail.SelectedItems)
                    {
                        try
                        {
                            _PolicyList.Add(item.UUID, item.Name);
                        }
                        catch { }
                        try
                        {
                            _myList.Add(item.UUID, item.Name);
                        }
                        catch { }
                    }
                }
                if (_myList.Count > 0)
                {
                    _IsPolicyDeployed = false;
                    Window_Msg _msg = new Window_Msg(MsgDef.MsgEnum.Client_DepolyingPolicy, MsgDef.MsgType.Processing, new List<string>());
                    _msg.Show();

                    string _policyName = Window_AddProfile.NewPolicyName;
                    _IsAnyPolicyDeployed = false;
                    _IsAnyPolicyDeployed_Offline = false;
                    foreach (KeyValuePair<string, string> item in _myList)
                    {
                        try
                        {
                            ApplySysPolicy_Agent(item.Key, _policyName);
                        }
                        catch { }
                    }
                }
            }
        }

        /// <summary>
        /// Rolls back only the selected agents that have a rollback available. They are recorded in
        /// both the local list and _RollbackList, and the flags are reset, before one
        /// RollbackPolicy message is sent per agent. If none qualify, nothing is shown or sent.
        /// </summary>
        private void AgentMenu_RollBackPolicy_Click(object sender, RoutedEventArgs e)
        {
            SortedDictionary<string, string> _myList = new SortedDictionary<string, string>();
            IAgentMgr myAgentMgr = BRAVATRAFactory.CreateAgentMgr(Window1._DBPath);
            if ((_ListViewStyle == ListviewStyle.GridView) && (ListBox_Agent.SelectedItems.Count > 0))
            {
                foreach (ListItem_ImageAgent item in ListBox_Agent.SelectedItems)
                {
                    try
                    {
                        if (myAgentMgr.IsRollbackAvailable(item.UUID()))
                        {
                            _myList.Add(item.UUID(), item.Name());
                            _RollbackList.Add(item.UUID(), item.Name());
                        }
                    }
                    catch { }
                }
            }
            if ((_ListViewStyle == ListviewStyle.DetailsView) && (ListBox_Agent_Detail.SelectedItems.Count > 0))
            {
                foreach (ListViewItem_ClientDetail item in ListBox_Agent_Detail.SelectedItems)
                {
                    try
                    {
                        if (myAgentMgr.IsRollbackAvailable(item.UUID))
                        {
                            _myList.Add(item.UUID, item.Name);
                            _RollbackList.Add(item.UUID, item.Name);
                        }
                    }
                    catch { }
                }
            }
            if (_myList.Count > 0)
            {
                _IsAnyPolicyRolledBack = false;
                _IsRolledBack = false;
                _IsAnyPolicyRolledBack_Offline = false;
                Window_Msg _msg = new Window_Msg(MsgDef.MsgEnum.Client_RollingBackPolicy, MsgDef.MsgType.Processing, new List<string>());
                _msg.Show();
                foreach (KeyValuePair<string, string> item in _myList)
                {
                    try
                    {
                        // The server object is read again for each agent. If it is null, that
                        // agent is skipped silently, but it stays in _RollbackList.
                        RomoteObjSvr rmobj_s = null;
                        rmobj_s = Window1.rmobj_Server;
                        if (null != rmobj_s)
                        {
                            List<string> _list = new List<string>();
                            _list.Add("RollbackPolicy");
                            _list.Add(item.Key);
                            rmobj_s.SendMessageToServer(_list);
                        }
                    }
                    catch (Exception ex)
                    {
                        Window1._Log.WriteLog(LogLevel.ERR, "[ClientMgrControl] AgentMenu_RollBackPolicy_Click(): " + ex.Message + ex.Source);
                    }
                }
            }
        }



        /// <summary>
        /// Collects the selected UUIDs of the active view, then matches the clicked header with the
        /// localized power texts to pick the command. A header matching none of them sends nothing.
        /// </summary>
        private void AgentMenu_RemoteControl_Click(object sender, RoutedEventArgs e)
        {
            List<string> myList = new List<string>();
            if ((_ListViewStyle == ListviewStyle.GridView) && (ListBox_Agent.SelectedItems.Count > 0))
            {
                foreach (ListItem_ImageAgent item in ListBox_Agent.SelectedItems)
                {
                    myList.Add(item.UUID());
                }
            }
            else if ((_ListViewStyle == ListviewStyle.DetailsView) && (ListBox_Agent_Detail.SelectedItems.Count > 0))
            {
                foreach (ListViewItem_ClientDetail item in ListBox_Agent_Detail.SelectedItems)
                {
                    myList.Add(item.UUID);
                }
            }
            if (myList.Count > 0)
            {
                MenuItem _mi = sender as MenuItem;
                foreach (string item in myList)
                {
                    if (_mi.Header.ToString().Equals(MUI_RemoteControl_WakeOn)) //wake on
                    {
                        DoRemoteControl_Agent(item, RemoteCtrlType.RemoteCtrlType_WakeOn);
                    }
                    else if (_mi.Header.ToString().Equals(MUI_RemoteControl_Sleep)) //sleep
                    {
                        DoRemoteControl_Agent(item, RemoteCtrlType.RemoteCtrlType_Sleep);
                    }
                    else if (_mi.Header.ToString().Equals(MUI_RemoteControl_Hibernate)) //Hibernate
                    {
                        DoRemoteControl_Agent(item, RemoteCtrlType.RemoteCtrlType_Hibernate);
                    }
                    else if (_mi.Header.ToString().Equals(MUI_RemoteControl_Restart)) //Restart
                    {
                        DoRemoteControl_Agent(item, RemoteCtrlType.RemoteCtrlType_Restart);
                    }
                    else if (_mi.Header.ToString().Equals(MUI_RemoteControl_Shutdown)) //Shut down
                    {
                        DoRemoteControl_Agent(item, RemoteCtrlType.RemoteCtrlType_Shutdown);
                    }
                    else if (_mi.Header.ToString().Equals(MUI_RemoteControl_PowerOn)) //Power on
                    {
                        DoRemoteControl_Agent(item, RemoteCtrlType.RemoteCtrlType_PowerOn);
                    }
                }
            }
        }

        private void AgentMenu_Refresh_Click(object sender, RoutedEventArgs e)
        {
            Refresh_Agents();
        }

        /// <summary>
        /// Opens the detail dialog only when exactly one agent is selected in the active view.
        /// </summary>
        private void AgentMenu_ViewDetail_Click(object sender, RoutedEventArgs e)
        {
            if ((_ListViewStyle == ListviewStyle.GridView) && (1 == ListBox_Agent.SelectedItems.Count))
            {
                ListItem_ImageAgent _ag = ListBox_Agent.SelectedItem as ListItem_ImageAgent;
                AgentSelected(_ag.Name(), _ag.UUID());
            }
            else if ((_ListViewStyle == ListviewStyle.DetailsView) && (1 == ListBox_Agent_Detail.SelectedItems.Count))
            {
                ListViewItem_ClientDetail _ag = ListBox_Agent_Detail.SelectedItem as ListViewItem_ClientDetail;
                AgentSelected(_ag.Name, _ag.UUID);
            }
        }

        /// <summary>
        /// Maps the clicked header to a command for the whole selected group. Matching is by
        /// localized text, as in the agent menu.
        /// </summary>
        private void GroupMenu_RemoteControl_Click(object sender, RoutedEventArgs e)
        {
            MenuItem _mi = sender as MenuItem;
            if (_mi.Header.ToString().Equals(MUI_RemoteControl_WakeOn)) //wake on
            {
                DoRemoteControl_Group(RemoteCtrlType.RemoteCtrlType_WakeOn);
            }
            else if (_mi.Header.ToString().Equals(MUI_RemoteControl_Sleep)) //sleep
            {
                DoRemoteControl_Group(RemoteCtrlType.RemoteCtrlType_Sleep);
            }
            else if (_mi.Header.ToString().Equals(MUI_RemoteControl_Hibernate)) //Hibernate
            {
                DoRemoteControl_Group(RemoteCtrlType.RemoteCtrlType_Hibernate);
            }
            else if (_mi.Header.ToString().Equals(MUI_RemoteControl_Restart)) //Restart
            {
                DoRemoteControl_Group(RemoteCtrlType.RemoteCtrlType_Restart);
            }
            else if (_mi.Header.ToString().Equals(MUI_RemoteControl_Shutdown)) //Shut down
            {
                DoRemoteControl_Group(RemoteCtrlType.RemoteCtrlType_Shutdown);
            }
            else if (_mi.Header.ToString().Equals(MUI_RemoteControl_PowerOn)) //Power on
            {
                DoRemoteControl_Group(RemoteCtrlType.RemoteCtrlType_PowerOn);
            }
        }

        private void Btn_Group_RollBackPolicy_Click(object sender, RoutedEventArgs e)
        {
            RollBack_Group();
        }

        /// <summary>
        /// Asks for confirmation with the group name, deletes the group, rebuilds the list and
        /// falls back to the All row. Deleting a group only removes the group itself: its agents
        /// are not deleted.
        /// </summary>
        private void Btn_Group_Delete_Click(object sender, RoutedEventArgs e)
        {
            List<string> _list = new List<string>();
            _list.Add(_SelectedGroup);
            Window_Msg _win = new Window_Msg(MsgDef.MsgEnum.Client_DeleteGroupConfirm, MsgDef.MsgType.Warning, _list);
            if ((bool)_win.ShowDialog() == true)
            {
                myAgentMgr.DeleteGroup(_SelectedGroup);
                LoadGroup();
                // _SelectedGroup is set to All before loading, because LoadGroup could not select
                // the deleted name again.
                _SelectedGroup = MUI_AllComputer;
                LoadAgents(_SelectedGroup);
                foreach (ListItem_Button li in ListBox_Group.Items)
                {
                    if (li.GroupName.Equals(MUI_AllComputer))
                    {
                        ListBox_Group.SelectedItem = li;
                        ListBox_Group.Focus();
                        Btn_Group_Delete.IsEnabled = false;
                        break;
                    }
                }
            }
        }
        
        /// <summary>
        /// Finds the renamed group the same way Add finds a new one: the first name in the reloaded
        /// list that was not in the snapshot. Example: old [A, B] and renaming B to Z gives new [A,
        /// Z], so Z is selected.
        /// </summary>
        private void Btn_Group_Rename_Click(object sender, RoutedEventArgs e)
        {
            List<string> oldGroupList = listGroup.GetRange(0, listGroup.Count);
            List<string> _group = new List<string>();
            _group.Add(_SelectedGroup);
            Window_Client_Rename _win = new Window_Client_Rename(MsgDef.MsgEnum.Client_RenameGroup, _group);
            if (_win.ShowDialog() == true)
            {
                LoadGroup();
                foreach (string item in listGroup)
                {
                    if (oldGroupList.IndexOf(item) < 0)
                    {
                        LoadAgents(item);
                        _SelectedGroup = item;
                        foreach (ListItem_Button li in ListBox_Group.Items)
                        {
                            if (li.GroupName.Equals(item))
                            {
                                ListBox_Group.SelectedItem = li;
                                ListBox_Group.ScrollIntoView(li);
                                ListBox_Group.Focus();
                                Btn_Group_Delete.IsEnabled = true;
                                break;
                            }
                        }
                        break;
                    }
                }
            }
        }

        private void GroupMenu_SystemPolicy_Click(object sender, RoutedEventArgs e)
        {
            MenuItem _mi = sender as MenuItem;
            ApplySysPolicy_Group(_mi.Header.ToString());
        }

        /// <summary>
        /// Opens the add-profile dialog and, only on a true result, deploys the new profile to
        /// every agent of the selected group.
        /// </summary>
        private void GroupMenu_NewPolicy_Click(object sender, RoutedEventArgs e)
        {
            SysPfMgr.IPolicyProfileMgr _policyProfileMgr = SysPfMgr.PolicyFactory.GetPolicyProfileMgr(CommDef.DBPath());
            List<string> _names = _policyProfileMgr.GetAllProfileName();
            Window_AddProfile _win = new Window_AddProfile(_names, false, null);
            _win.ShowDialog();
            if ((_win.DialogResult != null) && (_win.DialogResult.Value == true))
            {
                ApplySysPolicy_Group(Window_AddProfile.NewPolicyName);
            }
        }

        private void GroupMenu_Refresh_Click(object sender, RoutedEventArgs e)
        {
            Refresh_Group();
        }



        /// <summary>
        /// Resolves _SelectedGroup to its agents (all, ungrouped or members) and sends the command
        /// to each one. An empty _SelectedGroup gives no agents and sends nothing.
        /// </summary>
        private void DoRemoteControl_Group(RemoteCtrlType type)
        {
            List<AgentInfo> myList = new List<AgentInfo>();
            if (_SelectedGroup.Equals(MUI_AllComputer))
            {
                myAgentMgr.GetAgent(ref myList);
            }
            else if (_SelectedGroup.Equals(MUI_UnGroupedComputer))
            {
                myAgentMgr.GetAgentsNotGrouped(ref myList);
            }
            else if (!string.IsNullOrEmpty(_SelectedGroup))
            {
                myAgentMgr.GetAgentsInGroup(ref myList, _SelectedGroup);
            }
            foreach (AgentInfo item in myList)
            {
                DoRemoteControl_Agent(item.UUID, type);
            }
        }

        /// <summary>
        /// Sends [command, UUID] to the server object. Nothing is sent if Window1.rmobj_Server is
        /// null, and send failures are logged and not retried.
        /// </summary>
        private void DoRemoteControl_Agent(string UUID, RemoteCtrlType type)
        {
            try
            {
                RomoteObjSvr rmobj_s = null;
                rmobj_s = Window1.rmobj_Server;
                if (null != rmobj_s)
                {
                    List<string> _list = new List<string>();
                    if (RemoteCtrlType.RemoteCtrlType_Sleep == type)
                    {
                        _list.Add("AgentSleep");
                    }
                    else if (RemoteCtrlType.RemoteCtrlType_Hibernate == type)
                    {
                        _list.Add("AgentHibernate");
                    }
                    else if (RemoteCtrlType.RemoteCtrlType_Restart == type)
                    {
                        _list.Add("AgentRestart");
                    }
                    else if (RemoteCtrlType.RemoteCtrlType_Shutdown == type)
                    {
                        _list.Add("AgentShutdown");
                    }
                    else if (type == RemoteCtrlType.RemoteCtrlType_WakeOn)
                    {
                        _list.Add("Remote_AgentWakeup");
                    }
                    else if (RemoteCtrlType.RemoteCtrlType_PowerOn == type)
                    {
                        _list.Add("Remote_AgentPowerOn");
                    }
                    _list.Add(UUID);
                    rmobj_s.SendMessageToServer(_list);
                }
            }
            catch (Exception ex)
            {
                Window1._Log.WriteLog(LogLevel.ERR, "[ClientMgrControl] DoRemoteControl_Agent(): " + ex.Message);
            }
        }

        /// <summary>
        /// Deploys a profile to every agent of the selected group. The processing message appears
        /// even for an empty group. _IsGroupDeployPolicy is set only when there are agents, so the
        /// reply handler shows the Group_ summary. Each message is [DepolySystemProfile, policy,
        /// UUID].
        /// </summary>
        private void ApplySysPolicy_Group(string policy)
        {
            List<AgentInfo> myList = new List<AgentInfo>();
            if (_SelectedGroup.Equals(MUI_AllComputer))
            {
                myAgentMgr.GetAgent(ref myList);
            }
            else if (_SelectedGroup.Equals(MUI_UnGroupedComputer))
            {
                myAgentMgr.GetAgentsNotGrouped(ref myList);
            }
            else if (!string.IsNullOrEmpty(_SelectedGroup))
            {
                myAgentMgr.GetAgentsInGroup(ref myList, _SelectedGroup);
            }

            _IsPolicyDeployed = false;
            Window_Msg _msg = new Window_Msg(MsgDef.MsgEnum.Client_DepolyingPolicy, MsgDef.MsgType.Processing, new List<string>());
            _msg.Show();

            _IsAnyPolicyDeployed = false;
            _IsAnyPolicyDeployed_Offline = false;
            foreach (AgentInfo item in myList)
            {
                try
                {
                    // A UUID already pending from an earlier deploy makes Add throw. It is
                    // ignored, so the entry keeps its earlier name.
                    _PolicyList.Add(item.UUID, item.ComputerName);
                }
                catch { }
            }
            if (myList.Count > 0)
            {
                _IsGroupDeployPolicy = true;
                foreach (AgentInfo item in myList)
                {
                    try
                    {
                        RomoteObjSvr rmobj_s = null;
                        rmobj_s = Window1.rmobj_Server;
                        if (null != rmobj_s)
                        {
                            List<string> _list = new List<string>();
                            _list.Add("DepolySystemProfile");
                            _list.Add(policy);
                            _list.Add(item.UUID);
                            rmobj_s.SendMessageToServer(_list);
                        }
                    }
                    catch (Exception ex)
                    {
                        Window1._Log.WriteLog(LogLevel.ERR, "[ClientMgrControl] ApplySysPolicy_Group(): " + ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Sends [DepolySystemProfile, policy, UUID] for one agent. Pending tracking is left to the
        /// caller.
        /// </summary>
        private void ApplySysPolicy_Agent(string UUID, string policy)
        {
            Window1._Log.WriteLog(LogLevel.DEBUG, "[ClientMgrControl] ApplySysPolicy_Agent(): " + UUID + ", " + policy);
            try
            {
                RomoteObjSvr rmobj_s = null;
                rmobj_s = Window1.rmobj_Server;
                if (null != rmobj_s)
                {
                    List<string> _list = new List<string>();
                    _list.Add("DepolySystemProfile");
                    _list.Add(policy);
                    _list.Add(UUID);
                    rmobj_s.SendMessageToServer(_list);
                }
            }
            catch (Exception ex)
            {
                Window1._Log.WriteLog(LogLevel.ERR, "[ClientMgrControl] ApplySysPolicy_Agent(): " + ex.Message);
            }
        }

        /// <summary>
        /// Sends [DepolySoftwarePackage, package, UUID] for one agent. As with policies, the caller
        /// records it in _PolicyList.
        /// </summary>
        private void ApplySysSoftware_Agent(string UUID, string packageName)
        {
            Window1._Log.WriteLog(LogLevel.DEBUG, "[ClientMgrControl] SendSoftwarePackage(): " + UUID + ", " + packageName);
            try
            {
                RomoteObjSvr rmobj_s = null;
                rmobj_s = Window1.rmobj_Server;
                if (null != rmobj_s)
                {
                    List<string> _list = new List<string>();
                    _list.Add("DepolySoftwarePackage");
                    _list.Add(packageName);
                    _list.Add(UUID);
                    rmobj_s.SendMessageToServer(_list);
                }
            }
            catch (Exception ex)
            {
                Window1._Log.WriteLog(LogLevel.ERR, "[ClientMgrControl] ApplySysPolicy_Agent(): " + ex.Message);
            }
        }

        /// <summary>
        /// Records in _RollbackList only the members with a rollback available, then, if the group
        /// has any members, resets the flags, shows the processing message, sets the group path and
        /// sends RollbackPolicy to those same agents. IsRollbackAvailable is asked twice per agent,
        /// once for the list and once before sending.
        /// </summary>
        private void RollBack_Group()
        {
            List<AgentInfo> myList = new List<AgentInfo>();

            if (_SelectedGroup.Equals(MUI_AllComputer))
            {
                myAgentMgr.GetAgent(ref myList);
            }
            else if (_SelectedGroup.Equals(MUI_UnGroupedComputer))
            {
                myAgentMgr.GetAgentsNotGrouped(ref myList);
            }
            else if (!string.IsNullOrEmpty(_SelectedGroup))
            {
                myAgentMgr.GetAgentsInGroup(ref myList, _SelectedGroup);
            }
            foreach (AgentInfo _info in myList)
            {
                try
                {
                    if (myAgentMgr.IsRollbackAvailable(_info.UUID))
                    {
                        _RollbackList.Add(_info.UUID, _info.ComputerName);
                    }
                }
                catch
                { }
            }
            if (myList.Count > 0)
            {
                _IsRolledBack = false;
                _IsAnyPolicyRolledBack = false;
                _IsAnyPolicyRolledBack_Offline = false;
                Window_Msg _msg = new Window_Msg(MsgDef.MsgEnum.Client_RollingBackPolicy, MsgDef.MsgType.Processing, new List<string>());
                _msg.Show();
                _IsGroupRollback = true;
                foreach (AgentInfo item in myList)
                {
                    try
                    {
                        if (myAgentMgr.IsRollbackAvailable(item.UUID))
                        {
                            RomoteObjSvr rmobj_s = null;
                            rmobj_s = Window1.rmobj_Server;
                            if (null != rmobj_s)
                            {
                                List<string> _list = new List<string>();
                                _list.Add("RollbackPolicy");
                                _list.Add(item.UUID);
                                rmobj_s.SendMessageToServer(_list);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Window1._Log.WriteLog(LogLevel.ERR, "[ClientMgrControl] RollBack_Group(): " + ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Clears _Ref_AgList, so any refresh still pending is forgotten. It fills the list with
        /// the group's agents, sets _IsGroupRefreshing, sends AgentRefresh to each agent, and then
        /// blocks in a modal Group_Refreshing message. Replies still reach the UI through the
        /// dispatcher while that dialog is open.
        /// </summary>
        private void Refresh_Group()
        {
            Window1._Log.WriteLog(LogLevel.DEBUG, "[ClientMgrControl] Refresh_Group() start");
            try
            {
                SortedDictionary<string, string> _myList = new SortedDictionary<string, string>();
                List<AgentInfo> _list = new List<AgentInfo>();
                if (_SelectedGroup.Equals(MUI_AllComputer))
                {
                    myAgentMgr.GetAgent(ref _list);
                }
                else if (_SelectedGroup.Equals(MUI_UnGroupedComputer))
                {
                    myAgentMgr.GetAgentsNotGrouped(ref _list);
                }
                else if (!string.IsNullOrEmpty(_SelectedGroup))
                {
                    myAgentMgr.GetAgentsInGroup(ref _list, _SelectedGroup);
                }
                _Ref_AgList.Clear();
                foreach (AgentInfo _info in _list)
                {
                    try
                    {
                        _Ref_AgList.Add(_info.UUID, _info.ComputerName);
                    }
                    catch { }
                    try
                    {
                        _myList.Add(_info.UUID, _info.ComputerName);
                    }
                    catch { }
                }
                Window1._Log.WriteLog(LogLevel.DEBUG, "[ClientMgrControl] Refresh_Group() - refresh list is got");

                // The flag is set before the first send, so even a very fast reply takes the group
                // path.
                _IsGroupRefreshing = true;
                foreach (KeyValuePair<string, string> item in _myList)
                {
                    RomoteObjSvr rmobj_s = null;
                    rmobj_s = Window1.rmobj_Server;
                    // Each send needs both the server object and this page's client object. If
                    // either is missing, that agent stays pending with no request sent.
                    if ((null != rmobj_s) && (null != rmtObj))
                    {
                        List<string> _lst = new List<string>();
                        _lst.Add("AgentRefresh");
                        _lst.Add(item.Key);
                        rmobj_s.SendMessageToServer(_lst);
                    }
                }

                Window_Msg _msg = new Window_Msg(MsgDef.MsgEnum.Group_Refreshing, MsgDef.MsgType.Processing, new List<string>());
                _msg.ShowDialog();
            }
            catch (Exception ex)
            {
                Window1._Log.WriteLog(LogLevel.ERR, "[ClientMgrControl] Refresh_Group(): " + ex.Message + ex.Source);
            }
            Window1._Log.WriteLog(LogLevel.DEBUG, "[ClientMgrControl] Refresh_Group() end");
        }

        /// <summary>
        /// Refreshes the selected agents of the active view and does nothing with no selection.
        /// Unlike Refresh_Group it adds to _Ref_AgList without clearing it, so a duplicate UUID
        /// keeps its existing entry. After sending it blocks in a modal Client_Refreshing message.
        /// </summary>
        private void Refresh_Agents()
        {
            if (((_ListViewStyle == ListviewStyle.GridView) && ListBox_Agent.SelectedItems.Count < 1) ||
                ((_ListViewStyle == ListviewStyle.DetailsView) && (ListBox_Agent_Detail.SelectedItems.Count < 1)))
            {
                return;
            }
            SortedDictionary<string, string> _myList = new SortedDictionary<string, string>();
            if (_ListViewStyle == ListviewStyle.GridView)
            {
                foreach (ListItem_ImageAgent item in ListBox_Agent.SelectedItems)
                {
                    try
                    {
                        _Ref_AgList.Add(item.UUID(), item.Name());
                    }
                    catch { }
                    try
                    {
                        _myList.Add(item.UUID(), item.Name());
                    }
                    catch { }
                }
            }
            else
            {
                if (_ListViewStyle == ListviewStyle.DetailsView)
                {
                    foreach (ListViewItem_ClientDetail item in ListBox_Agent_Detail.SelectedItems)
                    {
                        try
                        {
                            _Ref_AgList.Add(item.UUID, item.Name);
                        }
                        catch { }
                        try
                        {
                            _myList.Add(item.UUID, item.Name);
                        }
                        catch { }
                    }
                }
            }
            try
            {
                _IsClientRefreshed = false;
                foreach (KeyValuePair<string, string> item in _myList)
                {
                    RomoteObjSvr rmobj_s = null;
                    rmobj_s = Window1.rmobj_Server;
                    if ((null != rmobj_s) && (null != rmtObj))
                    {
                        List<string> _lst = new List<string>();
                        _lst.Add("AgentRefresh");
                        _lst.Add(item.Key);
                        rmobj_s.SendMessageToServer(_lst);
                    }
                }
            }
            catch (Exception ex)
            {
                Window1._Log.WriteLog(LogLevel.ERR, "[ClientMgrControl] Refresh_Agent() exception:" + ex.Message);
            }
            Window_Msg _msg = new Window_Msg(MsgDef.MsgEnum.Client_Refreshing, MsgDef.MsgType.Processing, new List<string>());
            _msg.ShowDialog();
        }

        /// <summary>
        /// Lists the Move targets for one agent. isIn_NoGroup ends false when the agent appears in
        /// the ungrouped list: then every user group is offered and Ungrouped is not. Otherwise
        /// every group not containing the agent is offered, followed by Ungrouped. Example: with
        /// groups [A, B] and the agent in A, the result is [B, Ungrouped]. With the agent
        /// ungrouped, it is [A, B].
        /// </summary>
        private List<string> CheckGroupsToMove(string UUID)
        {
            bool isIn_NoGroup = true;
            bool isIn_AnyGroup = false;
            List<string> myList = new List<string>();

            List<AgentInfo> _listnGrp = new List<AgentInfo>();
            myAgentMgr.GetAgentsNotGrouped(ref _listnGrp);
            foreach (AgentInfo item in _listnGrp)
            {
                if (UUID.Equals(item.UUID))
                {
                    isIn_NoGroup = false;
                    break;
                }
            }

            List<string> _grouplist = new List<string>();
            List<AgentInfo> _list = new List<AgentInfo>();
            myAgentMgr.GetGroups(ref _grouplist);
            foreach (string item in _grouplist)
            {
                isIn_AnyGroup = false;
                if (isIn_NoGroup)
                {
                    _list.Clear();
                    myAgentMgr.GetAgentsInGroup(ref _list, item);
                    foreach (AgentInfo item2 in _list)
                    {
                        if (UUID.Equals(item2.UUID))
                        {
                            isIn_AnyGroup = true;
                            break;
                        }
                    }
                }
                if (!isIn_AnyGroup)
                {
                    myList.Add(item);
                }
            }
            if (isIn_NoGroup)
            {
                myList.Add(MUI_UnGroupedComputer);
            }
            return myList;
        }

        #region Client Group Tools
        /// <summary>
        /// With one selected agent, it finds the agent's current group (empty if ungrouped) and
        /// passes [UUID, group] to Window_RadioSelect. With several, it passes [selected group,
        /// UUIDs...]. A true result reloads groups and agents. An agent found in no list opens no
        /// dialog.
        /// </summary>
        private void Btn_Agent_Move_Click(object sender, RoutedEventArgs e)
        {
            if (((_ListViewStyle == ListviewStyle.GridView) && (ListBox_Agent.SelectedItems.Count < 1)) ||
                ((_ListViewStyle == ListviewStyle.DetailsView) && (ListBox_Agent_Detail.SelectedItems.Count < 1)))
            {
                return;
            }
            if (_ListViewStyle == ListviewStyle.GridView)
            {
                if (1 == ListBox_Agent.SelectedItems.Count)
                {
                    ListItem_ImageAgent _li = ListBox_Agent.SelectedItem as ListItem_ImageAgent;
                    bool _isIn = false;
                    string _currentGroup = string.Empty;
                    List<string> _list = new List<string>();

                    List<AgentInfo> _listnGrp = new List<AgentInfo>();
                    myAgentMgr.GetAgentsNotGrouped(ref _listnGrp);
                    foreach (AgentInfo item in _listnGrp)
                    {
                        if (_li.UUID().Equals(item.UUID))
                        {
                            _isIn = true;
                            _currentGroup = string.Empty;
                            break;
                        }
                    }

                    if (!_isIn)
                    {
                        _list.Clear();
                        myAgentMgr.GetGroups(ref _list);
                        // The inner break leaves only the member loop and the group loop goes on,
                        // so for an agent listed in several groups the last one found is used.
                        foreach (string item in _list)
                        {
                            _listnGrp.Clear();
                            myAgentMgr.GetAgentsInGroup(ref _listnGrp, item);
                            foreach (AgentInfo item2 in _listnGrp)
                            {
                                if (_li.UUID().Equals(item2.UUID))
                                {
                                    _isIn = true;
                                    _currentGroup = item;
                                    break;
                                }
                            }
                        }
                    }
                    if (_isIn)
                    {
                        List<string> _list1 = new List<string>();
                        _list1.Add(_li.UUID());
                        _list1.Add(_currentGroup);
                        Window_RadioSelect _win = new Window_RadioSelect(MsgDef.wRadioSelect.RadioSelect_MoveToGroup, _list1);
                        if (_win.ShowDialog() == true)
                        {
                            LoadGroup();
                            LoadAgents(_SelectedGroup);
                        }
                    }
                }
                else
                {
                    List<string> _list = new List<string>();
                    _list.Add(_SelectedGroup);
                    foreach (ListItem_ImageAgent li in ListBox_Agent.SelectedItems)
                    {
                        _list.Add(li.UUID());
                    }
                    Window_RadioSelect _win = new Window_RadioSelect(MsgDef.wRadioSelect.RadioSelect_MoveToGroup_Multi, _list);
                    if (_win.ShowDialog() == true)
                    {
                        LoadGroup();
                        LoadAgents(_SelectedGroup);
                    }
                }
            }
            else if (_ListViewStyle == ListviewStyle.DetailsView)
            {
                if (1 == ListBox_Agent_Detail.SelectedItems.Count)
                {
                    ListViewItem_ClientDetail _li = ListBox_Agent_Detail.SelectedItem as ListViewItem_ClientDetail;
                    bool _isIn = false;
                    string _currentGroup = string.Empty;
                    List<string> _list = new List<string>();

                    List<AgentInfo> _listnGrp = new List<AgentInfo>();
                    myAgentMgr.GetAgentsNotGrouped(ref _listnGrp);
                    foreach (AgentInfo item in _listnGrp)
                    {
                        if (_li.UUID.Equals(item.UUID))
                        {
                            _isIn = true;
                            _currentGroup = string.Empty;
                            break;
                        }
                    }

                    if (!_isIn)
                    {
                        _list.Clear();
                        myAgentMgr.GetGroups(ref _list);
                        foreach (string item in _list)
                        {
                            _listnGrp.Clear();
                            myAgentMgr.GetAgentsInGroup(ref _listnGrp, item);
                            foreach (AgentInfo item2 in _listnGrp)
                            {
                                if (_li.UUID.Equals(item2.UUID))
                                {
                                    _isIn = true;
                                    _currentGroup = item;
                                    break;
                                }
                            }
                        }
                    }
                    if (_isIn)
                    {
                        List<string> _list1 = new List<string>();
                        _list1.Add(_li.UUID);
                        _list1.Add(_currentGroup);
                        Window_RadioSelect _win = new Window_RadioSelect(MsgDef.wRadioSelect.RadioSelect_MoveToGroup, _list1);
                        if (_win.ShowDialog() == true)
                        {
                            LoadGroup();
                            LoadAgents(_SelectedGroup);
                        }
                    }
                }
                else
                {
                    List<string> _list = new List<string>();
                    _list.Add(_SelectedGroup);
                    foreach (ListViewItem_ClientDetail li in ListBox_Agent_Detail.SelectedItems)
                    {
                        _list.Add(li.UUID);
                    }
                    Window_RadioSelect _win = new Window_RadioSelect(MsgDef.wRadioSelect.RadioSelect_MoveToGroup_Multi, _list);
                    if (_win.ShowDialog() == true)
                    {
                        LoadGroup();
                        LoadAgents(_SelectedGroup);
                    }
                }
            }
        }
        /// <summary>
        /// Works only with exactly one selected agent. Tag and password are cleared, the dialog
        /// runs, and [Remote_AgentAssetTag_Change, UUID, password, tag] is sent. _AssetTag_UUID is
        /// set first, so the reply handler can match the answer.
        /// </summary>
        private void Btn_Agent_AssetTag_Click(object sender, RoutedEventArgs e)
        {
            if (((_ListViewStyle == ListviewStyle.GridView) && (ListBox_Agent.SelectedItems.Count != 1)) ||
                ((_ListViewStyle == ListviewStyle.DetailsView) && (ListBox_Agent_Detail.SelectedItems.Count != 1)))
            {
                return;
            }
            _AssetTag_SupervisorPwd = string.Empty;
            _AssetTag_NewTag = string.Empty;
            Window_AssetTag win = new Window_AssetTag();
            if (win.ShowDialog() == false)
            {
                return;
            }
            if (_ListViewStyle == ListviewStyle.GridView)
            {
                ListItem_ImageAgent agent = ListBox_Agent.SelectedItem as ListItem_ImageAgent;
                _AssetTag_UUID = agent.UUID();
            }
            else if (_ListViewStyle == ListviewStyle.DetailsView)
            {
                ListViewItem_ClientDetail agent = ListBox_Agent_Detail.SelectedItem as ListViewItem_ClientDetail;
                _AssetTag_UUID = agent.UUID;
            }
            try
            {
                RomoteObjSvr rmobj_s = null;
                rmobj_s = Window1.rmobj_Server;
                List<string> _lst = new List<string>();
                _lst.Add("Remote_AgentAssetTag_Change");
                _lst.Add(_AssetTag_UUID);
                _lst.Add(_AssetTag_SupervisorPwd);
                _lst.Add(_AssetTag_NewTag);
                rmobj_s.SendMessageToServer(_lst);
            }
            catch (Exception ex)
            {
                Window1._Log.WriteLog(LogLevel.ERR, "[ClientMgrControl] Btn_Agent_Rename_Click(): " + ex.Message);
            }
        }
        /// <summary>
        /// Works only with exactly one selected agent. _Rename_UUID is recorded before the dialog
        /// so the reply can be matched, and the new name read from the dialog's static _NewName is
        /// sent as [AgentRename, UUID, name]. The list reloads straight away, showing whatever the
        /// database holds at that moment.
        /// </summary>
        private void Btn_Agent_Rename_Click(object sender, RoutedEventArgs e)
        {
            if (((_ListViewStyle == ListviewStyle.GridView) && (ListBox_Agent.SelectedItems.Count != 1)) ||
                ((_ListViewStyle == ListviewStyle.DetailsView) && (ListBox_Agent_Detail.SelectedItems.Count != 1)))
            {
                return;
            }
            _Rename_UUID = string.Empty;
            _Rename_NewName = string.Empty;
            List<string> _list = new List<string>();
            if (_ListViewStyle == ListviewStyle.GridView)
            {
                ListItem_ImageAgent agent = ListBox_Agent.SelectedItem as ListItem_ImageAgent;
                _list.Add(agent.UUID());
                _list.Add(agent.Name());
                _Rename_UUID = agent.UUID();
            }
            else if (_ListViewStyle == ListviewStyle.DetailsView)
            {
                ListViewItem_ClientDetail agent = ListBox_Agent_Detail.SelectedItem as ListViewItem_ClientDetail;
                _list.Add(agent.UUID);
                _list.Add(agent.Name);
                _Rename_UUID = agent.UUID;
            }
            Window_Client_Rename _win = new Window_Client_Rename(MsgDef.MsgEnum.Client_RenameAgent, _list);
            if (_win.ShowDialog() == true)
            {
                try
                {
                    _Rename_NewName = Window_Client_Rename._NewName;
                    RomoteObjSvr rmobj_s = null;
                    rmobj_s = Window1.rmobj_Server;
                    List<string> _lst = new List<string>();
                    _lst.Add("AgentRename");
                    _lst.Add(_list[0]);
                    _lst.Add(Window_Client_Rename._NewName);
                    rmobj_s.SendMessageToServer(_lst);
                }
                catch (Exception ex)
                {
                    Window1._Log.WriteLog(LogLevel.ERR, "[ClientMgrControl] Btn_Agent_Rename_Click(): " + ex.Message);
                }
                LoadAgents(_SelectedGroup);
            }
        }
        /// <summary>
        /// Agents go into _Del_AgList before the confirm dialog appears. A single selection names
        /// the agent in the prompt, while several use the multi-agent prompt with no names. On
        /// confirm, one Remote_AgentDelete is sent per agent. On cancel, the same UUIDs are removed
        /// from _Del_AgList again.
        /// </summary>
        private void Btn_Agent_Delete_Click(object sender, RoutedEventArgs e)
        {
            Window_Msg _win;
            SortedDictionary<string, string> _list = new SortedDictionary<string, string>();
            if (_ListViewStyle == ListviewStyle.GridView)
            {
                #region
                if (ListBox_Agent.SelectedItems.Count <= 0)
                {
                    return;
                }
                if (1 == ListBox_Agent.SelectedItems.Count)
                {
                    ListItem_ImageAgent item = ListBox_Agent.SelectedItem as ListItem_ImageAgent;
                    List<string> _agList = new List<string>();
                    _agList.Add(item.Name());
                    _win = new Window_Msg(MsgDef.MsgEnum.Client_DeleteAgentConfirm, MsgDef.MsgType.Warning, _agList);
                    try
                    {
                        _Del_AgList.Add(item.UUID(), item.Name());
                    }
                    catch { }
                    try
                    {
                        _list.Add(item.UUID(), item.Name());
                    }
                    catch { }
                }
                else
                {
                    List<string> _agList = new List<string>();
                    _win = new Window_Msg(MsgDef.MsgEnum.Client_DeleteAgentConfirm_Multi, MsgDef.MsgType.Warning, _agList);
                    foreach (ListItem_ImageAgent item in ListBox_Agent.SelectedItems)
                    {
                        try
                        {
                            _Del_AgList.Add(item.UUID(), item.Name());
                        }
                        catch { }
                        try
                        {
                            _list.Add(item.UUID(), item.Name());
                        }
                        catch { }
                    }
                }
                #endregion
            }
            else
            {
                #region
                if (ListBox_Agent_Detail.SelectedItems.Count <= 0)
                {
                    return;
                }
                if (1 == ListBox_Agent_Detail.SelectedItems.Count)
                {
                    ListViewItem_ClientDetail item = ListBox_Agent_Detail.SelectedItem as ListViewItem_ClientDetail;
                    List<string> _agList = new List<string>();
                    _agList.Add(item.Name);
                    _win = new Window_Msg(MsgDef.MsgEnum.Client_DeleteAgentConfirm, MsgDef.MsgType.Warning, _agList);
                    try
                    {
                        _Del_AgList.Add(item.UUID, item.Name);
                    }
                    catch { }
                    try
                    {
                        _list.Add(item.UUID, item.Name);
                    }
                    catch { }
                }
                else
                {
                    List<string> _agList = new List<string>();
                    _win = new Window_Msg(MsgDef.MsgEnum.Client_DeleteAgentConfirm_Multi, MsgDef.MsgType.Warning, _agList);
                    foreach (ListViewItem_ClientDetail item in ListBox_Agent_Detail.SelectedItems)
                    {
                        try
                        {
                            _Del_AgList.Add(item.UUID,item.Name);
                        }
                        catch { }
                        try
                        {
                            _list.Add(item.UUID, item.Name);
                        }
                        catch { }
                    }
                }
                #endregion
            }
            // The nullable ShowDialog result is cast to bool, which requires the dialog to return
            // a value rather than null.
            if ((bool)_win.ShowDialog() == true)
            {
                Window1._Log.WriteLog(LogLevel.DEBUG, "[ClientMgrControl] Btn_Agent_Delete_Click() - to notify ConSvc (multi)");
                try
                {
                    RomoteObjSvr rmobj_s = null;
                    rmobj_s = Window1.rmobj_Server;
                    if ((null != rmobj_s) && (null != rmtObj))
                    {
                        foreach (KeyValuePair<string, string> item in _list)
                        {
                            List<string> _lst = new List<string>();
                            _lst.Add("Remote_AgentDelete");
                            _lst.Add(item.Key);
                            rmobj_s.SendMessageToServer(_lst);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Window1._Log.WriteLog(LogLevel.ERR, "[ClientMgrControl] Btn_Agent_Delete_Click():" + ex.Message);
                }
            }
            else
            {
                foreach (KeyValuePair<string, string> item in _list)
                {
                    _Del_AgList.Remove(item.Key);
                }
            }
        }
        private void Btn_Agent_Scan_Click(object sender, RoutedEventArgs e)
        {
        }
        private void Btn_Agent_Refresh_Click(object sender, RoutedEventArgs e)
        {
            Refresh_Agents();
        }

        /// <summary>
        /// Clears the filter: the search box returns to the placeholder, focus moves to the group
        /// list, and the current group is loaded unfiltered.
        /// </summary>
        private void Btn_Agent_Search_Click(object sender, RoutedEventArgs e)
        {
            ResetSearchBox();
            ListBox_Group.Focus();
            this.LoadAgents(_SelectedGroup);
        }

        /// <summary>
        /// Move, Delete and Refresh follow whether any icon row is selected, and the count is
        /// stored statically. Each IsEnabled change swaps the button image through its
        /// IsEnabledChanged handler.
        /// </summary>
        private void ListBox_Agent_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (0 == ListBox_Agent.SelectedItems.Count)
            {
                Btn_Agent_Move.IsEnabled = false;
                Btn_Agent_Delete.IsEnabled = false;
                Btn_Agent_Refresh.IsEnabled = false;
            }
            else
            {
                Btn_Agent_Move.IsEnabled = true;
                Btn_Agent_Delete.IsEnabled = true;
                Btn_Agent_Refresh.IsEnabled = false;  //disable 'refresh' button
                Btn_Agent_Refresh.IsEnabled = true;
            }
            _SelectedAgentCount = ListBox_Agent.SelectedItems.Count;
        }
        private void ListBox_Agent_Detail_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (0 == ListBox_Agent_Detail.SelectedItems.Count)
            {
                Btn_Agent_Move.IsEnabled = false;
                Btn_Agent_Delete.IsEnabled = false;
                Btn_Agent_Refresh.IsEnabled = false;
            }
            else
            {
                Btn_Agent_Move.IsEnabled = true;
                Btn_Agent_Delete.IsEnabled = true;
                Btn_Agent_Refresh.IsEnabled = false;  //disable 'refresh' button
                Btn_Agent_Refresh.IsEnabled = true;
            }
            _SelectedAgentCount = ListBox_Agent_Detail.SelectedItems.Count;
          
        }

        #endregion
        #region ListBox_Agent_LostFocus
        /// <summary>
        /// Any loss of focus clears the icon list's selection.
        /// </summary>
        private void ListBox_Agent_LostFocus(object sender, RoutedEventArgs e)
        {
            ListBox_Agent.SelectedIndex = -1;
        }
        #endregion
        #region MouseRightButtonUp
        private void ListBox_Agent_Detail_LostFocus(object sender, RoutedEventArgs e)
        {
            // The detail list keeps its selection while Ctrl or Shift is held, so focus leaving
            // during a multi-select gesture does not clear it.
            if (((Keyboard.Modifiers & ModifierKeys.Control) == 0) && ((Keyboard.Modifiers & ModifierKeys.Shift) == 0))
            {
                ListBox_Agent_Detail.SelectedIndex = -1;
            }
        }
        #endregion
        #region MouseRightButtonUp
        private void ListBox_Agent_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }
        private void ListBox_Agent_Detail_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// A right-button release over an icon row opens the agent menu. The row's selection is
        /// left as it is, because the preview mouse-down handler below may have kept a
        /// multi-selection.
        /// </summary>
        private void ListBox_Agent_PreviewMouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            Point p = e.GetPosition(ListBox_Agent);
            var item = ListBox_Agent.InputHitTest(p);
            if (null != item)
            {
                ListBoxItem listBoxItem = this.GetVisualParent<ListBoxItem>(item);
                if (null != listBoxItem)
                {
                    ShowAgentItemMenu(sender);
                }
            }
        }

        private void ListBox_Agent_Detail_PreviewMouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            Point p = e.GetPosition(ListBox_Agent_Detail);
            var item = ListBox_Agent_Detail.InputHitTest(p);
            if (null != item)
            {
                ListViewItem listBoxItem = this.GetVisualParent<ListViewItem>(item);
                if (null != listBoxItem)
                {
                    ShowAgentItemMenu(sender);
                }
            }
        }

        /// <summary>
        /// Builds a fresh agent menu from the current selection. Rename, Change asset tag,
        /// diagnostics and View detail need a single selection, and all but View detail also need
        /// that agent online. Several power commands need at least one selected agent online. Roll
        /// back needs at least one agent with a rollback available. Online state is read from the
        /// rows as last loaded, not asked for again.
        /// </summary>
        private void ShowAgentItemMenu(object sender)
        {
            bool isenableview = false;
            bool isselsingle = false;
            string _SelectedUUID = string.Empty;
            bool _IsOnline = false;
            bool _IsRollback = false;

            IAgentMgr myAgentMgr = BRAVATRAFactory.CreateAgentMgr(Window1._DBPath);

            if (_ListViewStyle == ListviewStyle.GridView)
            {
                #region
                if (ListBox_Agent.SelectedItems.Count <= 0)
                {
                    return;
                }
                if (1 == ListBox_Agent.SelectedItems.Count)
                {
                    isselsingle = true;
                    ListItem_ImageAgent item = ListBox_Agent.SelectedItem as ListItem_ImageAgent;
                    _SelectedUUID = item.UUID();
                    // isenableview is set only for a single online agent, and it alone enables the
                    // Diagnostic submenu.
                    if (AgentStatus.Online == item.AgentStatus())
                    {
                        _IsOnline = true;
                        isenableview = true;
                    }
                    _IsRollback = myAgentMgr.IsRollbackAvailable(_SelectedUUID);
                }
                else
                {
                    foreach (ListItem_ImageAgent item in ListBox_Agent.SelectedItems)
                    {
                        if (AgentStatus.Online == item.AgentStatus())
                        {
                            _IsOnline = true;
                        }
                        if (!_IsRollback)
                        {
                            // After the first agent with a rollback available, the remaining
                            // agents are not queried.
                            _IsRollback = myAgentMgr.IsRollbackAvailable(item.UUID());
                        }
                    }
                }
                #endregion
            }
            else if (_ListViewStyle == ListviewStyle.DetailsView)
            {
                #region
                if (ListBox_Agent_Detail.SelectedItems.Count <= 0)
                {
                    return;
                }
                if (1 == ListBox_Agent_Detail.SelectedItems.Count)
                {
                    isselsingle = true;
                    ListViewItem_ClientDetail item = ListBox_Agent_Detail.SelectedItem as ListViewItem_ClientDetail;
                    _SelectedUUID = item.UUID;
                    if (AgentStatus.Online == item.agStatus)
                    {
                        _IsOnline = true;
                        isenableview = true;
                    }
                    _IsRollback = myAgentMgr.IsRollbackAvailable(_SelectedUUID);
                }
                else
                {
                    foreach (ListViewItem_ClientDetail item in ListBox_Agent_Detail.SelectedItems)
                    {
                        if (AgentStatus.Online == item.agStatus)
                        {
                            _IsOnline = true;
                        }
                        if (!_IsRollback)
                        {
                            _IsRollback = myAgentMgr.IsRollbackAvailable(item.UUID);
                        }
                    }

                }
                #endregion
            }
            ContextMenu _cm = new ContextMenu();

            MenuItem _item1 = new MenuItem();
            _item1.Header = MUI_Rename;
            _item1.Click += Btn_Agent_Rename_Click;
            // A MenuItem starts enabled, so Rename stays enabled only for one online agent. It is
            // disabled for several agents or when none are online.
            if (_IsOnline)
            {
                if (!isselsingle)
                {
                    _item1.IsEnabled = false;
                }
            }
            else
            {
                _item1.IsEnabled = false;
            }
            _cm.Items.Add(_item1);

            MenuItem _item2 = new MenuItem();
            _item2.Header = MUI_ChangeAssetTag;
            _item2.Click += Btn_Agent_AssetTag_Click;

            if (_IsOnline)
            {
                if (!isselsingle)
                {
                    _item2.IsEnabled = false;
                }
            }
            else
            {
                _item2.IsEnabled = false;
            }
            _cm.Items.Add(_item2);

            List<string> _groupList = new List<string>();
            if (isselsingle)
            {
                // For several agents: the All row offers only New group, the Ungrouped row offers
                // every user group, and a user group offers the other groups plus Ungrouped.
                // Example: groups [A, B] with A selected give [B, Ungrouped].
                _groupList = CheckGroupsToMove(_SelectedUUID);
            }
            else
            {
                if (!_SelectedGroup.Equals(MUI_AllComputer))
                {
                    myAgentMgr.GetGroups(ref _groupList);
                    if (!_SelectedGroup.Equals(MUI_UnGroupedComputer))
                    {
                        _groupList.Remove(_SelectedGroup);
                        _groupList.Add(MUI_UnGroupedComputer);
                    }
                }
            }
            MenuItem _item3 = new MenuItem();
            _item3.Header = MUI_Move;
            _cm.Items.Add(_item3);
            foreach (string item in _groupList)
            {
                MenuItem _item31 = new MenuItem();
                _item31.Header = item;
                _item31.FontFamily = new System.Windows.Media.FontFamily("Segoe UI Symbol");
                _item31.Click += AgentMenu_MoveComputer_Click;
                _item3.Items.Add(_item31);
            }
            MenuItem _item32 = new MenuItem();
            _item32.Header = MUI_NewGroup;
            _item32.Click += AgentMenu_MoveComputer_Click;
            _item3.Items.Add(_item32);

            MenuItem _item5 = new MenuItem();
            _item5.Header = MUI_Delete;
            _item5.Click += Btn_Agent_Delete_Click;
            _cm.Items.Add(_item5);

            _cm.Items.Add(new Separator());

            MenuItem _item6 = new MenuItem();
            _item6.Header = MUI_DeployPolicy;


            SysPfMgr.IPolicyProfileMgr _ipmgr2 = SysPfMgr.PolicyFactory.GetPolicyProfileMgr(Window1._DBPath);
            List<string> _policynamelist = _ipmgr2.GetAllProfileName();
            for (int i = 0; i < _policynamelist.Count; i++)
            {
                MenuItem _mi = new MenuItem();
                _mi.FontFamily = new System.Windows.Media.FontFamily("Segoe UI Symbol");
                _mi.Header = _policynamelist[i];
                _mi.Click += AgentMenu_Policy_Click;
                _item6.Items.Add(_mi);
            }
            //add new policy
            MenuItem _mi1 = new MenuItem();
            _mi1.Header = MUI_NewPolicy;
            _mi1.Click += AgentMenu_NewPolicy_Click;
            _item6.Items.Add(_mi1);

            _cm.Items.Add(_item6);

            MenuItem _item7 = new MenuItem();
            _item7.Header = MUI_RollBackPolicy;
            _item7.Click += AgentMenu_RollBackPolicy_Click;
            if (!_IsRollback)
            {
                _item7.IsEnabled = false;
            }
            _cm.Items.Add(_item7);

            MenuItem _item8 = new MenuItem();
            _item8.Header = MUI_RemoteControl;
            _cm.Items.Add(_item8);

            MenuItem _item8_1 = new MenuItem();
            _item8_1.Header = MUI_RemoteControl_WakeOn;
            _item8_1.Click += AgentMenu_RemoteControl_Click;
            _item8.Items.Add(_item8_1);

            MenuItem _item8_2 = new MenuItem();
            _item8_2.Header = MUI_RemoteControl_Sleep;
            _item8_2.Click += AgentMenu_RemoteControl_Click;
            // Sleep, Hibernate, Restart and Shut down need some selected agent online. Wake on and
            // Power on stay enabled for offline agents.
            if (!_IsOnline)
            {
                _item8_2.IsEnabled = false;
            }
            _item8.Items.Add(_item8_2);

            MenuItem _item8_3 = new MenuItem();
            _item8_3.Header = MUI_RemoteControl_Hibernate;
            if (!_IsOnline)
            {
                _item8_3.IsEnabled = false;
            }
            _item8_3.Click += AgentMenu_RemoteControl_Click;
            _item8.Items.Add(_item8_3);

            _item8.Items.Add(new Separator());

            MenuItem _item8_4 = new MenuItem();
            _item8_4.Header = MUI_RemoteControl_Restart;
            if (!_IsOnline)
            {
                _item8_4.IsEnabled = false;
            }
            _item8_4.Click += AgentMenu_RemoteControl_Click;
            _item8.Items.Add(_item8_4);

            MenuItem _item8_5 = new MenuItem();
            _item8_5.Header = MUI_RemoteControl_Shutdown;
            if (!_IsOnline)
            {
                _item8_5.IsEnabled = false;
            }
            _item8_5.Click += AgentMenu_RemoteControl_Click;
            _item8.Items.Add(_item8_5);

            MenuItem _item8_6 = new MenuItem();
            _item8_6.Header = MUI_RemoteControl_PowerOn;
            _item8_6.Click += AgentMenu_RemoteControl_Click;
            _item8.Items.Add(_item8_6);

            MenuItem _item9 = new MenuItem();
            _item9.Header = MUI_Refresh;
            _item9.Click += AgentMenu_Refresh_Click;
            _cm.Items.Add(_item9);

            MenuItem _item_Diag_HDD = new MenuItem();
            _item_Diag_HDD.Header = MUI_DIAGNOSTIC;
            if (!isenableview)
            {
                _item_Diag_HDD.IsEnabled = false;
            }
            _cm.Items.Add(_item_Diag_HDD);

            MenuItem _item_Diag_HDD1 = new MenuItem();
            _item_Diag_HDD1.Header = MUI_HARD_DISK;
            _item_Diag_HDD.Items.Add(_item_Diag_HDD1);

            MenuItem _item_Diag_HDD2 = new MenuItem();
            _item_Diag_HDD2.Header = MUI_FULL_TEST;
            _item_Diag_HDD2.Click += new RoutedEventHandler(item_Diag_Click);
            _item_Diag_HDD1.Items.Add(_item_Diag_HDD2);

            MenuItem _item_Diag_HDD3 = new MenuItem();
            _item_Diag_HDD3.Header = MUI_QUICK_TEST;
            _item_Diag_HDD3.Click += new RoutedEventHandler(item_Diag_Click);
            _item_Diag_HDD1.Items.Add(_item_Diag_HDD3);

            MenuItem _item_Diag_Mem = new MenuItem();
            _item_Diag_Mem.Header = MUI_MEM_TEST;
            _item_Diag_Mem.Click += new RoutedEventHandler(item_Diag_Click);
            _item_Diag_HDD.Items.Add(_item_Diag_Mem);

            MenuItem _item10 = new MenuItem();
            _item10.Header = MUI_ViewDetail;
            _item10.Click += AgentMenu_ViewDetail_Click;
            if (!isselsingle)
            {
                _item10.IsEnabled = false;
            }
            _cm.Items.Add(_item10);
            _cm.PlacementTarget = sender as UIElement;
            _cm.IsOpen = true;
            // The menu is stored on the active view, so later reloads and status updates can close
            // it through that view's ContextMenu.
            if (_ListViewStyle == ListviewStyle.GridView)
            {
                ListBox_Agent.ContextMenu = _cm;
            }
            else if (_ListViewStyle == ListviewStyle.DetailsView)
            {
                ListBox_Agent_Detail.ContextMenu = _cm;
            }
        }
        #region Add Item Diagnostic functian
        /// <summary>
        /// Collects the selected UUIDs of the active view and sends the diagnostic matching the
        /// clicked header to each one. Headers are compared with the localized test names, and a
        /// header matching none of them sends nothing.
        /// </summary>
        private void item_Diag_Click(object sender, RoutedEventArgs e)
        {
            List<string> myList = new List<string>();
            if ((_ListViewStyle == ListviewStyle.GridView) && (ListBox_Agent.SelectedItems.Count > 0))
            {
                foreach (ListItem_ImageAgent item in ListBox_Agent.SelectedItems)
                {
                    myList.Add(item.UUID());
                }
            }
            else if ((_ListViewStyle == ListviewStyle.DetailsView) && (ListBox_Agent_Detail.SelectedItems.Count > 0))
            {
                foreach (ListViewItem_ClientDetail item in ListBox_Agent_Detail.SelectedItems)
                {
                    myList.Add(item.UUID);
                }
            }
            if (myList.Count > 0)
            {
                MenuItem _mi = sender as MenuItem;
                foreach (string item in myList)
                {
                    if (_mi.Header.ToString().Equals(MUI_FULL_TEST)) //full test.
                    {
                        DoRemoteControlDiagnostic_Agent(item, RemoteCtrlType.RemoteCtrlType_HDDDiagLong);

                    }
                    else if (_mi.Header.ToString().Equals(MUI_QUICK_TEST)) //quick test
                    {
                        DoRemoteControlDiagnostic_Agent(item, RemoteCtrlType.RemoteCtrlType_HDDDiagShort);
                    }
                    else if (_mi.Header.ToString().Equals(MUI_MEM_TEST)) //Memory test
                    {
                        DoRemoteControlDiagnostic_Agent(item, RemoteCtrlType.RemoteCtrlType_MemDiag);
                    }
                }
            }

        }
        /// <summary>
        /// Sends [command, UUID] for the three diagnostic types. Nothing is sent without a server
        /// object, and errors are only logged.
        /// </summary>
        private void DoRemoteControlDiagnostic_Agent(string UUID, RemoteCtrlType type)
        {
            try
            {
                RomoteObjSvr rmobj_s = null;
                rmobj_s = Window1.rmobj_Server;
                if (null != rmobj_s)
                {
                    List<string> _list = new List<string>();
                    if (RemoteCtrlType.RemoteCtrlType_HDDDiagLong == type)
                    {
                        _list.Add("Remote_HDDDiagLong");
                    }
                    else if (RemoteCtrlType.RemoteCtrlType_HDDDiagShort == type)
                    {
                        _list.Add("Remote_HDDDiagShort");
                    }
                    else if (RemoteCtrlType.RemoteCtrlType_MemDiag == type)
                    {
                        _list.Add("Remote_MemDiag");
                    }
                    _list.Add(UUID);
                    rmobj_s.SendMessageToServer(_list);
                }
            }
            catch (Exception ex)
            {
                Window1._Log.WriteLog(LogLevel.ERR, "[ClientMgrControl] DoRemoteControl_Agent(): " + ex.Message);
            }
        }
        #endregion
        #endregion

        #region Button

        private void TextBox_Search_GotFocus(object sender, RoutedEventArgs e)
        {
            ActivateSearchBox();
        }
        /// <summary>
        /// The hover, leave and press handlers below swap a button's image to the file ending in
        /// _h, _n or _p, decoding a new BitmapImage from disk on each event. Press handlers also
        /// call HideList first.
        /// </summary>
        private void Btn_Agent_Move_MouseEnter(object sender, MouseEventArgs e)
        {
            BitmapImage bmImage = new BitmapImage();
            bmImage.BeginInit();
            bmImage.UriSource = new Uri(Window1._IamgePath + "icon_move_h.png", UriKind.Absolute);
            bmImage.EndInit();
            this.Btn_Agent_Move.Source = bmImage;
        }
        private void Btn_Agent_Move_MouseLeave(object sender, MouseEventArgs e)
        {
            BitmapImage bmImage = new BitmapImage();
            bmImage.BeginInit();
            bmImage.UriSource = new Uri(Window1._IamgePath + "icon_move_n.png", UriKind.Absolute);
            bmImage.EndInit();
            this.Btn_Agent_Move.Source = bmImage;
        }
        private void Btn_Agent_Move_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            HideList();
            BitmapImage bmImage = new BitmapImage();
            bmImage.BeginInit();
            bmImage.UriSource = new Uri(Window1._IamgePath + "icon_move_p.png", UriKind.Absolute);
            bmImage.EndInit();
            this.Btn_Agent_Move.Source = bmImage;
        }
        private void Btn_Agent_Delete_MouseEnter(object sender, MouseEventArgs e)
        {
            BitmapImage bmImage = new BitmapImage();
            bmImage.BeginInit();
            bmImage.UriSource = new Uri(Window1._IamgePath + "icon_delete_h.png", UriKind.Absolute);
            bmImage.EndInit();
            this.Btn_Agent_Delete.Source = bmImage;
        }
        private void Btn_Agent_Delete_MouseLeave(object sender, MouseEventArgs e)
        {
            BitmapImage bmImage = new BitmapImage();
            bmImage.BeginInit();
            bmImage.UriSource = new Uri(Window1._IamgePath + "icon_delete_n.png", UriKind.Absolute);
            bmImage.EndInit();
            this.Btn_Agent_Delete.Source = bmImage;
        }
        private void Btn_Agent_Delete_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            HideList();
            BitmapImage bmImage = new BitmapImage();
            bmImage.BeginInit();
            bmImage.UriSource = new Uri(Window1._IamgePath + "icon_delete_p.png", UriKind.Absolute);
            bmImage.EndInit();
            this.Btn_Agent_Delete.Source = bmImage;
        }
        private void Btn_Agent_Scan_MouseEnter(object sender, MouseEventArgs e)
        {
            BitmapImage bmImage = new BitmapImage();
            bmImage.BeginInit();
            bmImage.UriSource = new Uri(Window1._IamgePath + "icon_scan_h.png", UriKind.Absolute);
            bmImage.EndInit();
            this.Btn_Agent_Scan.Source = bmImage;
        }
        private void Btn_Agent_Scan_MouseLeave(object sender, MouseEventArgs e)
        {
            BitmapImage bmImage = new BitmapImage();
            bmImage.BeginInit();
            bmImage.UriSource = new Uri(Window1._IamgePath + "icon_scan_n.png", UriKind.Absolute);
            bmImage.EndInit();
            this.Btn_Agent_Scan.Source = bmImage;
        }
        private void Btn_Agent_Scan_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            HideList();
            BitmapImage bmImage = new BitmapImage();
            bmImage.BeginInit();
            bmImage.UriSource = new Uri(Window1._IamgePath + "icon_scan_p.png", UriKind.Absolute);
            bmImage.EndInit();
            this.Btn_Agent_Scan.Source = bmImage;
        }
        private void Btn_Agent_Refresh_MouseEnter(object sender, MouseEventArgs e)
        {
            BitmapImage bmImage = new BitmapImage();
            bmImage.BeginInit();
            bmImage.UriSource = new Uri(Window1._IamgePath + "icon_refresh_h.png", UriKind.Absolute);
            bmImage.EndInit();
            this.Btn_Agent_Refresh.Source = bmImage;
        }
        private void Btn_Agent_Refresh_MouseLeave(object sender, MouseEventArgs e)
        {
            BitmapImage bmImage = new BitmapImage();
            bmImage.BeginInit();
            bmImage.UriSource = new Uri(Window1._IamgePath + "icon_refresh_n.png", UriKind.Absolute);
            bmImage.EndInit();
            this.Btn_Agent_Refresh.Source = bmImage;
        }
        private void Btn_Agent_Refresh_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            HideList();
            BitmapImage bmImage = new BitmapImage();
            bmImage.BeginInit();
            bmImage.UriSource = new Uri(Window1._IamgePath + "icon_refresh_p.png", UriKind.Absolute);
            bmImage.EndInit();
            this.Btn_Agent_Refresh.Source = bmImage;
        }

        private void Btn_Group_Add_MouseEnter(object sender, MouseEventArgs e)
        {
            BitmapImage bmImage = new BitmapImage();
            bmImage.BeginInit();
            bmImage.UriSource = new Uri(Window1._IamgePath + "icon_add_h.png", UriKind.Absolute);
            bmImage.EndInit();
            this.Btn_Group_Add.Source = bmImage;
        }
        private void Btn_Group_Add_MouseLeave(object sender, MouseEventArgs e)
        {
            BitmapImage bmImage = new BitmapImage();
            bmImage.BeginInit();
            bmImage.UriSource = new Uri(Window1._IamgePath + "icon_add_n.png", UriKind.Absolute);
            bmImage.EndInit();
            this.Btn_Group_Add.Source = bmImage;
        }
        private void Btn_Group_Add_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            HideList();
            BitmapImage bmImage = new BitmapImage();
            bmImage.BeginInit();
            bmImage.UriSource = new Uri(Window1._IamgePath + "icon_add_p.png", UriKind.Absolute);
            bmImage.EndInit();
            this.Btn_Group_Add.Source = bmImage;
        }
        private void Btn_Group_Delete_MouseEnter(object sender, MouseEventArgs e)
        {
            BitmapImage bmImage = new BitmapImage();
            bmImage.BeginInit();
            bmImage.UriSource = new Uri(Window1._IamgePath + "icon_delete_h.png", UriKind.Absolute);
            bmImage.EndInit();
            this.Btn_Group_Delete.Source = bmImage;
        }
        private void Btn_Group_Delete_MouseLeave(object sender, MouseEventArgs e)
        {
            BitmapImage bmImage = new BitmapImage();
            bmImage.BeginInit();
            bmImage.UriSource = new Uri(Window1._IamgePath + "icon_delete_n.png", UriKind.Absolute);
            bmImage.EndInit();
            this.Btn_Group_Delete.Source = bmImage;
        }
        private void Btn_Group_Delete_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            HideList();
            BitmapImage bmImage = new BitmapImage();
            bmImage.BeginInit();
            bmImage.UriSource = new Uri(Window1._IamgePath + "icon_delete_p.png", UriKind.Absolute);
            bmImage.EndInit();
            this.Btn_Group_Delete.Source = bmImage;
        }
        private void Btn_Group_Rename_MouseEnter(object sender, MouseEventArgs e)
        {
            BitmapImage bmImage = new BitmapImage();
            bmImage.BeginInit();
            bmImage.UriSource = new Uri(Window1._IamgePath + "icon_rename_h.png", UriKind.Absolute);
            bmImage.EndInit();
            this.Btn_Group_Rename.Source = bmImage;
        }
        private void Btn_Group_Rename_MouseLeave(object sender, MouseEventArgs e)
        {
            BitmapImage bmImage = new BitmapImage();
            bmImage.BeginInit();
            bmImage.UriSource = new Uri(Window1._IamgePath + "icon_rename_n.png", UriKind.Absolute);
            bmImage.EndInit();
            this.Btn_Group_Rename.Source = bmImage;
        }
        private void Btn_Group_Rename_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            HideList();
            BitmapImage bmImage = new BitmapImage();
            bmImage.BeginInit();
            bmImage.UriSource = new Uri(Window1._IamgePath + "icon_rename_p.png", UriKind.Absolute);
            bmImage.EndInit();
            this.Btn_Group_Rename.Source = bmImage;
        }
        private void Btn_Agent_Search_MouseEnter(object sender, MouseEventArgs e)
        {
            BitmapImage bmImage = new BitmapImage();
            bmImage.BeginInit();
            bmImage.UriSource = new Uri(Window1._IamgePath + "icon_clear_h.png", UriKind.Absolute);
            bmImage.EndInit();
            this.Btn_Agent_Search_Fore.Source = bmImage;

            BitmapImage bmImage2 = new BitmapImage();
            bmImage2.BeginInit();
            bmImage2.UriSource = new Uri(Window1._IamgePath + "searcharea_r_h.png", UriKind.Absolute);
            bmImage2.EndInit();
            this.Btn_Agent_Search_BG.Source = bmImage2;
        }
        private void Btn_Agent_Search_MouseLeave(object sender, MouseEventArgs e)
        {
            BitmapImage bmImage = new BitmapImage();
            bmImage.BeginInit();
            bmImage.UriSource = new Uri(Window1._IamgePath + "icon_clear_n.png", UriKind.Absolute);
            bmImage.EndInit();
            this.Btn_Agent_Search_Fore.Source = bmImage;

            BitmapImage bmImage2 = new BitmapImage();
            bmImage2.BeginInit();
            bmImage2.UriSource = new Uri(Window1._IamgePath + "searcharea_r_n.png", UriKind.Absolute);
            bmImage2.EndInit();
            this.Btn_Agent_Search_BG.Source = bmImage2;
        }
        private void Btn_Agent_Search_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            HideList();
            BitmapImage bmImage = new BitmapImage();
            bmImage.BeginInit();
            bmImage.UriSource = new Uri(Window1._IamgePath + "icon_clear_p.png", UriKind.Absolute);
            bmImage.EndInit();
            this.Btn_Agent_Search_Fore.Source = bmImage;

            BitmapImage bmImage2 = new BitmapImage();
            bmImage2.BeginInit();
            bmImage2.UriSource = new Uri(Window1._IamgePath + "searcharea_r_p.png", UriKind.Absolute);
            bmImage2.EndInit();
            this.Btn_Agent_Search_BG.Source = bmImage2;
        }
        #region ButtonEnable Image
        /// <summary>
        /// Shows the _d image while disabled and the _n image otherwise, so the IsEnabled changes
        /// made by selection handlers also change the icon.
        /// </summary>
        private void Btn_Group_Delete_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            BitmapImage bmImage = new BitmapImage();
            bmImage.BeginInit();
            if (!Btn_Group_Delete.IsEnabled)
            {
                bmImage.UriSource = new Uri(Window1._IamgePath + "icon_delete_d.png", UriKind.Absolute);
            }
            else
            {
                bmImage.UriSource = new Uri(Window1._IamgePath + "icon_delete_n.png", UriKind.Absolute);
            }
            bmImage.EndInit();
            Btn_Group_Delete.Source = bmImage;
        }
        private void Btn_Group_Rename_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            BitmapImage bmImage = new BitmapImage();
            bmImage.BeginInit();
            if (!Btn_Group_Rename.IsEnabled)
            {
                bmImage.UriSource = new Uri(Window1._IamgePath + "icon_rename_d.png", UriKind.Absolute);
            }
            else
            {
                bmImage.UriSource = new Uri(Window1._IamgePath + "icon_rename_n.png", UriKind.Absolute);
            }
            bmImage.EndInit();
            Btn_Group_Rename.Source = bmImage;
        }
        private void Btn_Agent_Move_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            BitmapImage bmImage = new BitmapImage();
            bmImage.BeginInit();
            if (!Btn_Agent_Move.IsEnabled)
            {
                bmImage.UriSource = new Uri(Window1._IamgePath + "icon_move_d.png", UriKind.Absolute);
            }
            else
            {
                bmImage.UriSource = new Uri(Window1._IamgePath + "icon_move_n.png", UriKind.Absolute);
            }
            bmImage.EndInit();
            Btn_Agent_Move.Source = bmImage;
        }
        private void Btn_Agent_Delete_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            BitmapImage bmImage = new BitmapImage();
            bmImage.BeginInit();
            if (!Btn_Agent_Delete.IsEnabled)
            {
                bmImage.UriSource = new Uri(Window1._IamgePath + "icon_delete_d.png", UriKind.Absolute);
            }
            else
            {
                bmImage.UriSource = new Uri(Window1._IamgePath + "icon_delete_n.png", UriKind.Absolute);
            }
            bmImage.EndInit();
            Btn_Agent_Delete.Source = bmImage;
        }

        #endregion
        /// <summary>
        /// Every text change reloads the current group, whether from typing or from code such as
        /// ResetSearchBox and ActivateSearchBox.
        /// </summary>
        private void TextBox_Search_TextChanged(object sender, TextChangedEventArgs e)
        {
            LoadAgents(_SelectedGroup);
        }
        private void Btn_Agent_Refresh_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            BitmapImage bmImage = new BitmapImage();
            bmImage.BeginInit();
            if (!Btn_Agent_Refresh.IsEnabled)
            {
                bmImage.UriSource = new Uri(Window1._IamgePath + "icon_refresh_d.png", UriKind.Absolute);
            }
            else
            {
                bmImage.UriSource = new Uri(Window1._IamgePath + "icon_refresh_n.png", UriKind.Absolute);
            }
            bmImage.EndInit();
            Btn_Agent_Refresh.Source = bmImage;
        }
        #endregion
        /// <summary>
        /// Centers the placeholder vertically: the image's top margin is (panel height − image
        /// height − text height) / 2, and the text sits 55 below it. Example: with a panel of 400,
        /// image 48 and text 20, the image top is 166 and the text top 221. The search box takes
        /// the toolbar width minus 390, and the button sits right after it.
        /// </summary>
        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            Image_NoComputer.Margin = new Thickness(0, (StackPanel_NoComputer.RenderSize.Height - Image_NoComputer.Height - TextBlock_NoComputer.Height) / 2, 0, 0);
            TextBlock_NoComputer.Margin = new Thickness(0, Image_NoComputer.Margin.Top + 55, 0, 0);

            TextBox_Search.Width = StatckPanel_AgentTools.RenderSize.Width - 390;
            Btn_Agent_Search.Margin = new Thickness(TextBox_Search.Margin.Left + TextBox_Search.Width, 0, 0, 0);
        }
        /// <summary>
        /// When the right button goes down over an already selected icon row, the event is marked
        /// handled. The list then does not collapse a multi-selection to that one row, and the menu
        /// applies to the whole selection. A press on an unselected row passes through and selects
        /// it normally.
        /// </summary>
        private void ListBox_Agent_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            Point p = e.GetPosition(ListBox_Agent);
            foreach (ListItem_ImageAgent item in ListBox_Agent.SelectedItems)
            {
                var lbi = ListBox_Agent.ItemContainerGenerator.ContainerFromItem(item) as FrameworkElement;
               
                if (null != lbi)
                {
                    Point elementPoint = lbi.TranslatePoint(new Point(), ListBox_Agent);
                    Rect rectangle = new Rect(elementPoint.X, elementPoint.Y, lbi.ActualWidth, lbi.ActualHeight);
                    // The pointer becomes a 1×1 rectangle, which is tested against each selected
                    // row's bounds in list coordinates.
                    if (rectangle.IntersectsWith(new Rect(p.X, p.Y, 1, 1)))
                    {
                        e.Handled = true;
                        break;
                    }
                }
            }
        }

        private void ListBox_Agent_Detail_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            Point p = e.GetPosition(ListBox_Agent_Detail);
            foreach (ListViewItem_ClientDetail item in ListBox_Agent_Detail.SelectedItems)
            {
                var lbi = ListBox_Agent_Detail.ItemContainerGenerator.ContainerFromItem(item) as FrameworkElement;

                if (null != lbi)
                {
                    Point elementPoint = lbi.TranslatePoint(new Point(), ListBox_Agent_Detail);
                    Rect rectangle = new Rect(elementPoint.X, elementPoint.Y, lbi.ActualWidth, lbi.ActualHeight);
                    if (rectangle.IntersectsWith(new Rect(p.X, p.Y, 1, 1)))
                    {
                        e.Handled = true;
                        break;
                    }
                }
            }
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Window1 keeps this page and swaps it out of view: its replies must still come until the console closes
            if (Window1._IsUIClosing)
            {
                rmtObj.ServerMessageReceived -= MessageReceivedFromConSvc;
            }
        }
        #region ListView style
        #region UserControl_Viewbox Event
        private void ListBox_Agent_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }
        /// <summary>
        /// Switch index 0 selects the icon view and any other index the detail view. The list is
        /// reloaded only after InitializeData has run, so changes during setup only record the
        /// style.
        /// </summary>
        private void cb_Style_SelectionChanged()
        {
            if (_cb_Style.SelectedIndex == 0)
            {
                _ListViewStyle = ListviewStyle.GridView;
            }
            else
            {
                _ListViewStyle = ListviewStyle.DetailsView;
            }
            if (_Initialized)
            {
                LoadAgents(_SelectedGroup);
            }
        }
        #endregion
        /// <summary>
        /// The warning column is fixed at 40, and the other four each take a quarter of the list
        /// width minus 18. Example: a width of 800 gives 182 per column, so 4 × 182 + 40 = 768,
        /// leaving 32 to spare.
        /// </summary>
        private void ListBox_Agent_Detail_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            ColumnHeader_Client_Warning.Width = 40;
            ColumnHeader_Client_Name.Width = (ListBox_Agent_Detail.RenderSize.Width / 4) - 18;
            ColumnHeader_Client_Status.Width = ColumnHeader_Client_Name.Width;
            ColumnHeader_Client_OS.Width = ColumnHeader_Client_Name.Width;
            ColumnHeader_Client_Policy.Width = ColumnHeader_Client_Name.Width;

        }
        /// <summary>
        /// Stripes the detail rows by index: even rows get gray 234, odd rows gray 220.
        /// Items.Refresh redraws them afterwards. Each row must be a ListViewItem_ClientDetail, or
        /// the cast throws.
        /// </summary>
        private void DrawListviewItemGrid(ref ListView listview)
        {
            for (int i = 0; i < listview.Items.Count; i++)
            {
                if (i % 2 == 0)
                {
                    ((ListViewItem_ClientDetail)listview.Items[i]).CellColor = new SolidColorBrush(Color.FromRgb((byte)234, (byte)234, (byte)234));
                }
                else
                {
                    ((ListViewItem_ClientDetail)listview.Items[i]).CellColor = new SolidColorBrush(Color.FromRgb((byte)220, (byte)220, (byte)220));
                }
            }
            listview.Items.Refresh();
        }
        /// <summary>
        /// Calls LostFocus on the view-style switch. Button presses and focus moving into any of
        /// the three lists use it.
        /// </summary>
        private void HideList()
        {
            if (null != _cb_Style)
            {
                _cb_Style.LostFocus();
            }
        }

        #endregion

        #region listview doubleclick
        /// <summary>
        /// Selects the first group row, the All row, unless it is already selected. The selection
        /// handler then loads all agents, and any exception is ignored.
        /// </summary>
        public void GoToAllGroup()
        {
            try
            {
                if ((ListBox_Group.Items.Count > 0) && (ListBox_Group.SelectedIndex != 0))
                {
                    ListBox_Group.SelectedIndex = 0;
                }
            }
            catch
            { 
            }
        }
        /// <summary>
        /// The sender must be a ListViewItem whose content is a ListViewItem_ClientDetail. Its name
        /// and UUID open the modal detail dialog, just like the icon view's selected event.
        /// </summary>
        private void HandleDoubleClick(object sender, MouseButtonEventArgs e)
        {
            string _name = string.Empty;
            string _uuid = string.Empty;
            ListViewItem_ClientDetail _item = ((ListViewItem)sender).Content as ListViewItem_ClientDetail;
            _name = _item.Name;
            _uuid = _item.UUID;
            Window_Client_AgentDetail _win = new Window_Client_AgentDetail(_name, _uuid);
            _win.ShowDialog();
        }

        #endregion

        /// <summary>
        /// The three focus handlers below call HideList when a list gains focus.
        /// </summary>
        private void ListBox_Group_GotFocus(object sender, RoutedEventArgs e)
        {
            HideList();
        }

        private void ListBox_Agent_Detail_GotFocus(object sender, RoutedEventArgs e)
        {
            HideList();
        }

        private void ListBox_Agent_GotFocus(object sender, RoutedEventArgs e)
        {
            HideList();
        }




    }
}
