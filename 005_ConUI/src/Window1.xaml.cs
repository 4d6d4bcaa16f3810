/*
 * Links the console to the service over IPC remoting, builds each page once and swaps them into
 * one content area. ConnectToConSvc registers a channel, publishes a RomoteObjClt for the service
 * to call, gets a proxy to RomoteObjSvr and then asks for agent status and certificate data.
 * Replies arrive off the UI thread and are queued onto it. Agent lists fill the static
 * dictionaries, and other replies are routed by their first item. Pages reach one another only
 * through delegates that call back into this window. An idle timer or a resume locks the window
 * until the console password is given.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Security.Principal;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

using CommLib;
using ConRemotObj;
using LogMgr;
using Microsoft.Win32;

namespace ConUI
{
    /// <summary>
    /// The console's main window. It links the UI with the console service (ConSvc) over IPC remoting: it hosts
    /// RomoteObjClt as "Client" on "SMB IT Console ClientToServer Channel" (the service calls it with its replies)
    /// and sends to the service's RomoteObjSvr ("Server" on "SMB IT Console ServerToClient Channel").
    /// It keeps the agent lists the service sends, holds the settings every screen reads, and shows the pages
    /// (dashboard, clients, asset, policy, software, task schedule, settings), joining them through its delegates.
    /// </summary>
    public partial class Window1 : Window
    {
        #region Delegates the pages are built with
        /// <summary>
        /// These are the signatures the page constructors take. Each page calls back into a private
        /// method here, which switches the page or forwards the call to another page.
        /// </summary>
        public delegate void ApplyPolicy(string strPolicyName, List<string> listUUID);
        public delegate void ApplySoftware(string strPackageName, List<string> listUUID);
        public delegate void ClientDeleted(string strUUID);
        public delegate void NotificationChanged();
        public delegate void GoToClientMgrPage();
        public delegate void ClientImported();
        public delegate bool ToCheckWarning(string strUUID);
        #endregion

        #region Shared by the screens
        /// <summary>
        /// These are static so pages and dialogs reach them without a reference to the window; they
        /// are set when the class is first used, before any window is built.
        /// </summary>
        public static Log _Log = new Log("ConUI.txt", true);
        public static string _IamgePath = AppDomain.CurrentDomain.BaseDirectory + "Images\\";
        public static string _DBPath = CommDef.DBPath();
        public static BrandSetting _Brand = CommFunc.CheckBrand(true);
        /// <summary>
        /// It is computed from _Brand, so it must stay declared below it.
        /// </summary>
        public static string _Caption = GetCaption(_Brand);
        public static DPISetting _DPI = DPISetting.DPISetting_96;
        /// <summary>
        /// _IsLocked blocks a second lock while the logon dialog is open; once _IsUIClosing is set,
        /// the service callbacks drop their data.
        /// </summary>
        public static bool _IsLocked = false;
        public static bool _IsUIClosing = false;

        /// <summary>
        /// Keyed by the agent key the service sends. An agent that arrives managed is stored here
        /// and removed from the unmanaged list.
        /// </summary>
        public static SortedDictionary<string, RemoteAgentInfo> _Managed_AgList = new SortedDictionary<string, RemoteAgentInfo>();
        public static SortedDictionary<string, RemoteAgentInfo> _Un_Managed_AgList = new SortedDictionary<string, RemoteAgentInfo>();
        public static SortedDictionary<string, RemoteAgentInfo> _PairList = new SortedDictionary<string, RemoteAgentInfo>();

        /// <summary>
        /// Both are set in ConnectToConSvc and stay null if it throws before reaching them; the
        /// pages are built with rmobj_Server either way.
        /// </summary>
        public static RomoteObjSvr rmobj_Server = null;
        public static RomoteObjClt rmtObj = null;

        /// <summary>
        /// Filled from the Remote_GetCertDate reply; they stay empty until it arrives.
        /// </summary>
        public static string _CertDate = string.Empty;
        public static string _CertIssuer = string.Empty;
        public static string _CertThumbPrint = string.Empty;

        /// <summary>
        /// These defaults apply until the constructor loads the looked-up texts.
        /// </summary>
        public static string MUI_Client_Online = "Online";
        public static string MUI_Client_Offline = "Offline";
        #endregion

        /// <summary>
        /// This is the port this process listens on; the service reaches rmtObj on it under the
        /// name Client.
        /// </summary>
        private const string _ClientChannel = "SMB IT Console ClientToServer Channel";
        private const string _ServerUrl = "ipc://SMB IT Console ServerToClient Channel/Server";
        /// <summary>
        /// Indexed by the stored timeout setting, so index 2 means 5 minutes.
        /// </summary>
        private static readonly int[] _IdleMinutes = new int[] { 1, 3, 5, 10, 20, 30 };
        /// <summary>
        /// Zero means idle locking is off.
        /// </summary>
        private static TimeSpan _IdleLimit = TimeSpan.Zero;
        /// <summary>
        /// Reset on each mouse-button or key input, when the lock settings change and when an
        /// unlock ends; the idle timer measures from it.
        /// </summary>
        private static DateTime _LastInput = DateTime.Now;
        /// <summary>
        /// Lets the static UpdateIdleTimeout reach this window's timer.
        /// </summary>
        private static Window1 _Instance = null;

        private IpcChannel _Channel = null;
        private DispatcherTimer _IdleTimer = new DispatcherTimer();

        private DashBoardControl _DashBoard;
        private ClientMgrControl _ClientMgr;
        private AssetControl _Asset;
        private SysProfileControl _SysProfile;
        private SoftwareControl _Software;
        private TaskControl _Task;
        private SettingControl _Setting;

        public Window1()
        {
            InitializeComponent();
            // Set first so that UpdateIdleTimeout, called later in this constructor, can switch
            // the timer on.
            _Instance = this;
            this.Title = _Caption;
            _Log.WriteLog(LogLevel.DEBUG, "[Window1] constructor");

            // Drops trailing colons and spaces from the looked-up status texts.
            MUI_Client_Online = MUISetting.GetMUIString("t_Online").TrimEnd(':', ' ');
            MUI_Client_Offline = MUISetting.GetMUIString("t_Offline").TrimEnd(':', ' ');
            Button_DashBoard.Content = MUISetting.GetMUIString("t_Notifications");
            Button_ClientMgr.Content = MUISetting.GetMUIString("t_Client");
            Button_Asset.Content = MUISetting.GetMUIString("t_AssetStatus");
            Button_SysProfile.Content = MUISetting.GetMUIString("t_Policy");
            Button_Software.Content = MUISetting.GetMUIString("MUI_SWD_Title");
            Button_Task.Content = MUISetting.GetMUIString("t_TskSchedule");
            Button_Setting.Content = MUISetting.GetMUIString("T_AdminSetting");

            // Must run before the pages are built, because several pages take rmobj_Server, which
            // this sets.
            ConnectToConSvc();

            _DashBoard = new DashBoardControl(rmobj_Server, GoToClientMgr, this);
            _ClientMgr = new ClientMgrControl(CheckWarning, ClientIsDeleted);
            _Asset = new AssetControl(rmobj_Server);
            _SysProfile = new SysProfileControl(rmobj_Server, ApplyPolicyTo);
            _Software = new SoftwareControl(ApplySoftwareTo);
            _Task = new TaskControl();
            _Setting = new SettingControl(ClientIsImported, NotificationIsChanged);

            // Hooks every input event of the application, not only this window's, so typing in a
            // dialog also counts as activity. Mouse moves without a button press do not reset the
            // idle clock.
            InputManager.Current.PostProcessInput += (s, e) =>
            {
                if (e.StagingItem.Input is MouseButtonEventArgs || e.StagingItem.Input is KeyboardEventArgs)
                {
                    _LastInput = DateTime.Now;
                }
            };
            // With a 10-second tick, the lock comes at most about 10 seconds after the limit is
            // reached.
            _IdleTimer.Interval = TimeSpan.FromSeconds(10);
            _IdleTimer.Tick += IdleTimer_Tick;
            // Idle locking is on only when the registry flag is exactly 1, and the timeout value
            // is read as an index into _IdleMinutes.
            UpdateIdleTimeout(1 == CommFunc.GetLocalMachineRegistry_Int(CommDef._RegPath, CommDef._RegKey_LockProgram_Idle),
                CommFunc.GetLocalMachineRegistry_Int(CommDef._RegPath, CommDef._RegKey_LockProgram_Timeout));
            // This is a static event, so the handler is removed in Window_Closing; while attached,
            // it keeps this window referenced.
            SystemEvents.PowerModeChanged += SystemEvents_PowerModeChanged;

            // Opens on the dashboard, and ShowPage also refreshes the dashboard's client status.
            ShowPage(_DashBoard);
        }

        /// <summary>
        /// Gateway and Founder get their own product names; any other brand gets the remaining
        /// name.
        /// </summary>
        private static string GetCaption(BrandSetting brand)
        {
            if (BrandSetting.Gateway == brand)
            {
                return CommDef._PureProductName_Gateway;
            }
            if (BrandSetting.Founder == brand)
            {
                return CommDef._PureProductName_Founder;
            }
            return CommDef._PureProductName_Alririo;
        }

        #region Remoting with ConSvc
        private void ConnectToConSvc()
        {
            _Log.WriteLog(LogLevel.DEBUG, "[Window1] ConnectToConSvc() start");
            try
            {
                BinaryClientFormatterSinkProvider clientFormatter = new BinaryClientFormatterSinkProvider();
                BinaryServerFormatterSinkProvider serverFormatter = new BinaryServerFormatterSinkProvider();
                // The server side, which receives the service's calls on rmtObj, uses the Low type
                // filter level.
                serverFormatter.TypeFilterLevel = System.Runtime.Serialization.Formatters.TypeFilterLevel.Low;
                // The built-in Users SID is translated to its account name on this system, which
                // becomes the channel's authorized group.
                SecurityIdentifier securityIdentifier = new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null);

                IDictionary props = new Hashtable();
                props["name"] = "ipc";
                props["portName"] = _ClientChannel;
                props["authorizedGroup"] = securityIdentifier.Translate(typeof(NTAccount)).ToString();

                _Channel = new IpcChannel(props, clientFormatter, serverFormatter);
                ChannelServices.RegisterChannel(_Channel, false);

                rmtObj = new RomoteObjClt();
                // Publishes rmtObj under the name Client on this channel; the handlers are
                // attached right after it is published.
                RemotingServices.Marshal(rmtObj, "Client");
                rmtObj.ServerMessageReceived += MessageReceivedFromConSvc;
                rmtObj.ServerMessageDictionaryReceived += AgentListReceivedFromConSvc;

                // GetObject only builds a proxy. The first real call below throws if the service
                // cannot be reached, and the catch then skips the remaining requests.
                rmobj_Server = (RomoteObjSvr)Activator.GetObject(typeof(RomoteObjSvr), _ServerUrl);
                rmobj_Server.SendUIOpenCloseToServer(true);
                rmobj_Server.SendMessageToServer(new List<string>() { "ConsoleOnline" });
                // The answers to GetAllAgentStatus and Remote_GetCertDate come back through the
                // two receive methods below.
                rmobj_Server.SendMessageToServer(new List<string>() { "GetAllAgentStatus" });
                rmobj_Server.SendMessageToServer(new List<string>() { "Remote_GetCertDate" });
            }
            catch (Exception ex)
            {
                _Log.WriteLog(LogLevel.ERROR, "[Window1] ConnectToConSvc(): " + ex.Message);
            }
            _Log.WriteLog(LogLevel.DEBUG, "[Window1] ConnectToConSvc() end");
        }

        /// <summary>The service's agent lists (all of them on GetAllAgentStatus, changed ones later): keeps them and updates the pages.</summary>
        private void AgentListReceivedFromConSvc(object sender, DictionaryReceiveArg e)
        {
            // Checked on the calling thread, so nothing is queued once closing has begun.
            if (_IsUIClosing || e.AgentDictionary == null)
            {
                return;
            }
            // The dictionaries and pages are touched only on the UI thread; BeginInvoke queues the
            // work without holding up the service's call.
            this.Dispatcher.BeginInvoke(new ThreadStart(() =>
            {
                try
                {
                    foreach (KeyValuePair<string, RemoteAgentInfo> kvp in e.AgentDictionary)
                    {
                        // A managed agent replaces its entry and leaves the unmanaged list. An
                        // unmanaged agent only adds or replaces its own entry here and is not
                        // taken out of the managed list.
                        if (Managed.Managed == kvp.Value.ManagedType)
                        {
                            _Managed_AgList[kvp.Key] = kvp.Value;
                            _Un_Managed_AgList.Remove(kvp.Key);
                            _ClientMgr.UpadteClientStatus(kvp.Key);
                            _DashBoard.CheckAssetChange(kvp.Key);
                        }
                        else
                        {
                            _Un_Managed_AgList[kvp.Key] = kvp.Value;
                        }
                    }
                    // The dashboard totals are recomputed once after the whole batch, not once per
                    // agent.
                    _DashBoard.UpdateNewComputerEvent();
                    _DashBoard.UpadteClientStatus();
                }
                catch (Exception ex)
                {
                    // An exception stops the rest of the batch, and the entries stored before it
                    // stay.
                    _Log.WriteLog(LogLevel.ERROR, "[Window1] AgentListReceivedFromConSvc(): " + ex.Message);
                }
            }));
        }

        /// <summary>The service's replies no page waits for itself.</summary>
        private void MessageReceivedFromConSvc(object sender, MessageReceiveArg e)
        {
            List<string> msg = e.Message;
            // Null or empty messages are dropped, because every case reads msg[0].
            if (_IsUIClosing || msg == null || msg.Count == 0)
            {
                return;
            }
            this.Dispatcher.BeginInvoke(new ThreadStart(() =>
            {
                try
                {
                    // Branches that read more items also require enough of them, so a reply that
                    // is too short matches no branch and is ignored.
                    if (msg[0].Equals("GetAllAgentStatus_Done"))
                    {
                        _DashBoard.CheckOfflineTimeoutClients();
                        _DashBoard.CheckFirstBootOverdue();
                    }
                    else if (msg[0].Equals("AgentAddSuccess"))
                    {
                        _ClientMgr.ComputerAdded();
                    }
                    else if (msg[0].Equals("AgentSaveAssetChange_Done") && msg.Count > 1)
                    {
                        _DashBoard.CheckAssetChange(msg[1]);
                    }
                    else if (msg[0].Equals("Remote_GetCertDate") && msg.Count > 3)
                    {
                        // The reply's items come in the order date, thumbprint, issuer.
                        _CertDate = msg[1];
                        _CertThumbPrint = msg[2];
                        _CertIssuer = msg[3];
                        _Setting.UpdateCertDate();
                    }
                    else if (msg[0].Equals("Remote_ImportCert_OK") || msg[0].Equals("Remote_ImportCert_Fail"))
                    {
                        bool ok = msg[0].Equals("Remote_ImportCert_OK");
                        Window_Msg win = new Window_Msg(ok ? MsgDef.MsgEnum.ImportCertOK : MsgDef.MsgEnum.ImportCertFail,
                            ok ? MsgDef.MsgType.Success : MsgDef.MsgType.Warning, new List<string>());
                        win.ShowDialog();
                    }
                    else if (msg[0].StartsWith("Remote_Task_") && msg.Count > 1)
                    {
                        // Every reply that starts with Remote_Task_ and carries a GUID goes to the
                        // task page, which handles only the cases it knows.
                        _Task.TaskReplied(msg[0], msg[1]);
                    }
                    else if (msg[0].Equals("Remote_AMTGetVersion_OK") || msg[0].Equals("Remote_AMTGetVersion_Fail"))
                    {
                        bool ok = msg[0].Equals("Remote_AMTGetVersion_OK");
                        new Window_Msg(ok ? MsgDef.MsgEnum.IntelAMTUpdateVersion_OK : MsgDef.MsgEnum.IntelAMTUpdateVersion_Fail,
                            ok ? MsgDef.MsgType.Success : MsgDef.MsgType.Warning, new List<string>()).ShowDialog();
                    }
                }
                catch (Exception ex)
                {
                    _Log.WriteLog(LogLevel.ERROR, "[Window1] MessageReceivedFromConSvc(): " + ex.Message);
                }
            }));
        }
        #endregion

        #region Joins of the pages
        private void ApplyPolicyTo(string strPolicyName, List<string> listUUID)
        {
            // Switches to the client page first so ShowPage initializes its data before the deploy
            // request reaches it.
            ShowPage(_ClientMgr);
            _ClientMgr.DeployPolicyTo(strPolicyName, listUUID);
        }

        private void ApplySoftwareTo(string strPackageName, List<string> listUUID)
        {
            ShowPage(_ClientMgr);
            _ClientMgr.DeploySoftwareTo(strPackageName, listUUID);
        }

        private void GoToClientMgr()
        {
            ShowPage(_ClientMgr);
            // Shows the client page with its all-clients group selected, for the dashboard to jump
            // to.
            _ClientMgr.GoToAllGroup();
        }

        private bool CheckWarning(string strUUID)
        {
            return _DashBoard.CheckWarning(strUUID);
        }

        private void ClientIsDeleted(string strUUID)
        {
            _DashBoard.ClientIsDeleted(strUUID);
        }

        private void ClientIsImported()
        {
            // After an import, both the client page data and the dashboard counts are rebuilt.
            _ClientMgr.ReInitializeData();
            _DashBoard.UpadteClientStatus();
        }

        private void NotificationIsChanged()
        {
            // Clears the notifications and rebuilds them under the new settings, using the same
            // two checks that run after GetAllAgentStatus_Done.
            _DashBoard.ClearNotifications();
            _DashBoard.CheckOfflineTimeoutClients();
            _DashBoard.CheckFirstBootOverdue();
        }

        private void ShowPage(UserControl page)
        {
            // Pages are built once and reused. Only the dashboard, client, policy and software
            // pages refresh here; the task page reloads through its own Loaded handler.
            ContentControl_Page.Content = page;
            if (page == _DashBoard)
            {
                _DashBoard.UpadteClientStatus();
            }
            else if (page == _ClientMgr)
            {
                _ClientMgr.InitializeData();
            }
            else if (page == _SysProfile)
            {
                _SysProfile.RefreshAllProfile();
            }
            else if (page == _Software)
            {
                _Software.RefreshAllSoftware();
            }
        }

        private void Button_Page_Click(object sender, RoutedEventArgs e)
        {
            // One handler serves all the menu buttons and tells them apart by sender; any other
            // sender changes nothing.
            if (sender == Button_DashBoard) ShowPage(_DashBoard);
            else if (sender == Button_ClientMgr) ShowPage(_ClientMgr);
            else if (sender == Button_Asset) ShowPage(_Asset);
            else if (sender == Button_SysProfile) ShowPage(_SysProfile);
            else if (sender == Button_Software) ShowPage(_Software);
            else if (sender == Button_Task) ShowPage(_Task);
            else if (sender == Button_Setting) ShowPage(_Setting);
        }
        #endregion

        #region Lock
        /// <summary>Sets the idle time (index of 1, 3, 5, 10, 20, 30 minutes) after which the console locks; off when bEnable is false.</summary>
        public static void UpdateIdleTimeout(bool bEnable, int durationIndex)
        {
            // For example, enabled with index 3 gives 10 minutes, while index 6, index -1 or
            // bEnable false gives zero and stops the timer.
            _IdleLimit = (bEnable && durationIndex >= 0 && durationIndex < _IdleMinutes.Length)
                ? TimeSpan.FromMinutes(_IdleMinutes[durationIndex]) : TimeSpan.Zero;
            // Restarting the idle clock keeps a new, shorter limit from locking at once.
            _LastInput = DateTime.Now;
            if (_Instance != null)
            {
                // Before the window exists, only the limit is stored; the constructor calls this
                // again once _Instance is set.
                _Instance._IdleTimer.IsEnabled = (_IdleLimit != TimeSpan.Zero);
            }
        }

        private void IdleTimer_Tick(object sender, EventArgs e)
        {
            // For example, with a 5-minute limit and the last input 5 minutes 3 seconds ago, this
            // tick locks.
            if (_IdleLimit != TimeSpan.Zero && DateTime.Now - _LastInput >= _IdleLimit)
            {
                Lock();
            }
        }

        private void SystemEvents_PowerModeChanged(object sender, PowerModeChangedEventArgs e)
        {
            // Locks on resume only when the resume registry flag is exactly 1. Lock is queued
            // through the Dispatcher so it runs on the UI thread.
            if (PowerModes.Resume == e.Mode &&
                1 == CommFunc.GetLocalMachineRegistry_Int(CommDef._RegPath, CommDef._RegKey_LockProgram_Resume))
            {
                this.Dispatcher.BeginInvoke(new ThreadStart(Lock));
            }
        }

        /// <summary>Hides the console until its password is entered again.</summary>
        private void Lock()
        {
            // ShowDialog's modal loop keeps dispatching timer ticks and queued calls, so this
            // guard stops a second lock from starting while the logon dialog is open.
            if (_IsLocked)
            {
                return;
            }
            _IsLocked = true;
            _Log.WriteLog(LogLevel.DEBUG, "[Window1] Lock()");
            this.Visibility = Visibility.Hidden;
            // The logon dialog repeats until it returns true; closing or cancelling it only brings
            // it back.
            while (new Window_Logon(LoginMode.CONSOLE_PWD).ShowDialog() != true)
            {
            }
            this.Visibility = Visibility.Visible;
            // Resets the idle clock so the timer does not lock again right after the unlock.
            _LastInput = DateTime.Now;
            _IsLocked = false;
        }
        #endregion

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Only the exact string "1" counts as ready; any other value shows the warning once
            // the window has loaded.
            if (!"1".Equals(CommFunc.GetLocalMachineRegistry(CommDef._RegPath, CommDef._RegKey_ConSvcReadyState)))
            {
                new Window_Msg(MsgDef.MsgEnum.ConSvc_NotReady, MsgDef.MsgType.Warning, new List<string>()).ShowDialog();
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Set first so callbacks that arrive during shutdown are dropped.
            _IsUIClosing = true;
            _IdleTimer.Stop();
            SystemEvents.PowerModeChanged -= SystemEvents_PowerModeChanged;
            try
            {
                if (rmobj_Server != null)
                {
                    // Tells the service the UI is closing, then unregisters the channel so no
                    // further calls reach rmtObj. Failures are logged, and the window still
                    // closes.
                    rmobj_Server.SendUIOpenCloseToServer(false);
                }
                if (_Channel != null)
                {
                    ChannelServices.UnregisterChannel(_Channel);
                }
            }
            catch (Exception ex)
            {
                _Log.WriteLog(LogLevel.ERROR, "[Window1] Window_Closing(): " + ex.Message);
            }
        }
    }
}
