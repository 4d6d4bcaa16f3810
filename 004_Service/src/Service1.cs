/*
 * Runs as a Windows service that tracks remote agents in two in-memory tables keyed by UUID and
 * acts on commands from a local UI sent over .NET Remoting IPC. One table holds managed agents
 * loaded from the database; the other holds unmanaged agents seen only through SNMP. OnStart marks
 * the console not ready in the registry and runs InitData on its own thread. InitData sets up the
 * SNMP receiver and both IPC channels, loads the managed agents, enables the 30-second
 * online-check timer and finally marks the console ready. MessageReceivedFromClient dispatches
 * each command by its first element, usually starting a work-item thread for an online agent or
 * writing a task-queue entry for an offline one. SNMPCallback turns agent traps into work items
 * that call back into table-maintenance methods such as AddAgentToDictionary, UpdateOnlineStatus
 * and MoveUnmanageddToManaged, while replies reach the UI through SendMessageToClient and
 * SendOnlineMessageToClient.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.ServiceModel;
using System.ServiceProcess;
using System.Runtime.Remoting;

using System.Net.NetworkInformation;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;

using System.Security.Principal;
using System.Net.Sockets;
using System.Threading;

using System.Security.Cryptography;

using Microsoft.Win32;

using SNMPLib;
using CommLib;
using ConRemotObj;
using LogMgr;

using System.Management;

using RemoCtrl;
using XMLParser;

using dBAccess;

namespace WcfConsoleService
{
    /// <summary>
    /// Service host whose methods run on many threads at once: the service control thread, remoting
    /// call threads, the timer's thread-pool threads, the SNMP receiver and the many work-item
    /// threads it starts. All of them read and write the shared agent tables below.
    /// </summary>
    public class Service1 : ServiceBase
    {
        public ServiceHost serviceHost = null;

        /// <summary>
        /// Server-side remoting object published under the URI "Server" on the server-to-client
        /// channel. Its three events are wired to this class's handlers in CreateRemotingToClient,
        /// and that is how UI commands enter the service.
        /// </summary>
        private RomoteObjSvr rmtObj;

        /// <summary>
        /// Proxy to the UI's remoting object. SendMessageToClient and SendOnlineMessageToClient
        /// reassign it on every send attempt instead of reusing a proxy between calls.
        /// </summary>
        RomoteObjClt rmobj_Client;

        /// <summary>
        /// IPC channels registered in CreateRemotingToClient and CreateRemotingToTaskClient and
        /// unregistered in OnStop. Each stays null if its creation threw, since those methods catch
        /// and only log.
        /// </summary>
        private IpcChannel serviceChannel = null;
        private IpcChannel serviceTaskChannel = null;

        /// <summary>
        /// Created in InitData and set to null in OnStop. The SNMP send helpers test for null, so
        /// traps are skipped before initialisation and after stop.
        /// </summary>
        private SNMPLib.SNMPAgent _SNMPagent = null;

        /// <summary>
        /// Key handed to every work item that contacts an agent. It is empty until InitData stores
        /// the value it is given, and SavePassword, ChangePassword and Remote_UpdateListAfterImport
        /// replace it while the service runs.
        /// </summary>
        private string _AuthKey = string.Empty;

        /// <summary>
        /// Managed agents keyed by UUID. Agents are loaded from the database at start and added
        /// when promoted out of the unmanaged table. Entries stay here while offline, with IsOnline
        /// tracking reachability. Static, so every instance shares the same table and the
        /// constructor replaces it.
        /// </summary>
        private static SortedDictionary<string, CommLib.RemoteAgentInfo> agentList;
        /// <summary>
        /// Agents that have reported over SNMP but were never added. An entry leaves when it is
        /// promoted to agentList, when its LoginTime is 60 s old on a timer tick, or when the
        /// network goes down.
        /// </summary>
        private static SortedDictionary<string, CommLib.RemoteAgentInfo> UnManagedagentList;

        /// <summary>
        /// UUIDs recorded through AddToUnCertificateList. That method checks Contains first, so a
        /// UUID appears at most once. DeleteAgentInDictionary removes a UUID when its agent is
        /// deleted.
        /// </summary>
        private static List<string> UnCertificatedUUIDList;

        /// <summary>
        /// UUIDs whose WCF diagnosis is running. SNMPCallback adds a UUID before launching the
        /// diagnosis and ignores further diagnosis traps for it until RemoveDiagnosisUUID takes it
        /// out.
        /// </summary>
        private static List<string> DiagnosisUUIDList;

        private LogMgr.Log _Log;
        /// <summary>
        /// Periodic online check. It is created in the constructor but only enabled at the end of
        /// InitData and disabled in OnStop.
        /// </summary>
        private System.Timers.Timer checkOnlineStatusTimer;

        /// <summary>
        /// Set by UIOpenCloseFromClient. Both UI send methods do nothing while it is false, and it
        /// starts false, so no message is pushed until the UI reports that it is open.
        /// </summary>
        private bool bUIOpenState;

        /// <summary>
        /// Scheduler updater built on the database path. InitData calls Recalculate once, and
        /// TaskSchedulerAction calls UpdateTask after each triggered task.
        /// </summary>
        private XMLParser.TaskSchedulerUpdater myTaskScheduleUpdater;

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Creates the shared tables, the log, the disabled timer and the scheduler updater.
        /// Nothing that listens or sends starts here; that waits for OnStart and InitData. Because
        /// the tables are static, a second Service1 instance would replace the tables the first one
        /// is using.
        /// </summary>
        public Service1()
        {
            InitializeComponent();

            agentList = new SortedDictionary<string, RemoteAgentInfo>();
            UnManagedagentList = new SortedDictionary<string, RemoteAgentInfo>();

            UnCertificatedUUIDList = new List<string>();

            DiagnosisUUIDList = new List<string>();

            _Log = new Log("ConSvc.txt", true);

            bUIOpenState = false;

            // A 30000 ms interval with AutoReset set to true makes Elapsed fire every 30 s.
            // Elapsed runs on a thread-pool thread, so the handler can overlap with remoting and
            // SNMP threads, and with itself if one tick runs longer than 30 s.
            checkOnlineStatusTimer = new System.Timers.Timer(30000);
            checkOnlineStatusTimer.AutoReset = true;
            checkOnlineStatusTimer.Elapsed += new System.Timers.ElapsedEventHandler(checkOnlineStatusTimer_Elapsed);

            // The concrete ConSvcTaskScheduler is stored through the TaskSchedulerUpdater field
            // type. Only Recalculate and UpdateTask are called on it in this class.
            myTaskScheduleUpdater = new ConSvcTaskScheduler(CommLib.CommDef.DBPath());
        }

        /// <summary>
        /// Standard component disposal. Only the designer container is disposed here; channels and
        /// the timer are handled in OnStop.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets the name the Service Control Manager knows this service by. It must match the name
        /// the service was installed under.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.ServiceName = "WCFAgentService";
        }

        #region Check online timer elapsed
        /// <summary>
        /// On each tick, drops unmanaged agents whose LoginTime is overdue and reports them offline
        /// to the UI on a separate thread, re-announces the console over SNMP, then starts a ping
        /// thread for each managed agent flagged online. The ping callbacks update the online flag
        /// and the UI. Any exception is logged so that later ticks still run.
        /// </summary>
        void checkOnlineStatusTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            _Log.WriteLog(LogLevel.DEBUG, string.Format("[Online Check Timer] Start"));
            try
            {
                // With ticks 30 s apart and this 60 s threshold, an unmanaged entry whose
                // LoginTime is not refreshed is dropped on the first tick at least 60 s after it,
                // so 60 to 90 s later depending on tick phase. AddAgentToDictionary overwrites
                // LoginTime with whatever the reporting work item supplies.
                TimeSpan tsThreshold = new TimeSpan(0, 0, 60);

                // check unmanaged
                SortedDictionary<string, RemoteAgentInfo> overdueAgents = GetOverdueUnmanagedAgents(tsThreshold);

                // The offline notice goes out on its own thread because the UI send can retry for
                // about 10 s (100 tries at 100 ms) and would otherwise hold up the ping checks
                // below.
                SendRemoteAgentsToUIThread threadWorkItem = new SendRemoteAgentsToUIThread(overdueAgents, SendOnlineMessageToClient);
                Thread sendRemoteAgentThread = new Thread(new ThreadStart(threadWorkItem.doAction));
                sendRemoteAgentThread.Start();
                
                // Sends the console-online trap on every tick, not just at start or on network
                // change.
                SendSNMPConsoleOnline();

                // check managed
                List<KeyValuePair<string, RemoteAgentInfo>> managedAgents;
                // Copies the pairs under the lock so the loop is not broken by Add or Remove on
                // other threads. The copied values are still the live RemoteAgentInfo objects, so
                // IsOnline is read at the moment of the check.
                lock (agentList)
                {
                    managedAgents = new List<KeyValuePair<string, RemoteAgentInfo>>(agentList);
                }
                foreach (KeyValuePair<string, RemoteAgentInfo> kvp in managedAgents)
                {
                    _Log.WriteLog(LogLevel.DEBUG, string.Format("[Online Check Timer] ComputerName: {0}, UUID: {1}, IsOnline: {2}, try to check status",
                        kvp.Value.ComputerName, kvp.Key, kvp.Value.IsOnline.ToString()));

                    // Offline managed agents are not pinged here. They return to online through
                    // the SNMP "Agent online" path into AddAgentToDictionary.
                    if (kvp.Value.IsOnline)
                    {
                        // One ping thread per online agent per tick: with 20 online agents, 20
                        // threads start every 30 s. The work item reports through
                        // UpdateOnlineStatus and UpdateUIOnlineStatusCallback.
                        WCFPingWorkItem wcfPingWorkItem = new WCFPingWorkItem(kvp.Key, kvp.Value.IPv4Address, _AuthKey, kvp.Value.ComputerName, 
                            SendMessageToClient, UpdateOnlineStatus, UpdateUIOnlineStatusCallback);
                        Thread WCFPingThread = new Thread(new ThreadStart(wcfPingWorkItem.doAction));
                        WCFPingThread.Start();
                    }
                }
            }
            catch (Exception exc)
            {
                _Log.WriteLog(LogLevel.ERROR, string.Format("[Online Check Timer] ExMsg: {0}, Stack: {1}", exc.Message, exc.StackTrace));
            }
            _Log.WriteLog(LogLevel.DEBUG, string.Format("[Online Check Timer] End"));
        }

        /// <summary>
        /// Returns clones of the unmanaged entries whose age is at least tsThreshold, each flagged
        /// offline, and removes the originals from UnManagedagentList, all under that table's lock.
        /// It collects first and removes in a second pass because removing from a SortedDictionary
        /// while enumerating it throws InvalidOperationException. An empty table gives an empty
        /// result.
        /// </summary>
        protected SortedDictionary<string, RemoteAgentInfo> GetOverdueUnmanagedAgents(TimeSpan tsThreshold)
        {
            SortedDictionary<string, RemoteAgentInfo> result = new SortedDictionary<string, RemoteAgentInfo>();

            DateTime nowTime = DateTime.Now;

            // Check overdue
            lock (UnManagedagentList)
            {
            foreach (KeyValuePair<string, RemoteAgentInfo> kvp in UnManagedagentList)
            {
                // The test is >=, so an entry exactly 60 s old counts as overdue.
                if ( (nowTime - kvp.Value.LoginTime) >= tsThreshold )
                {
                    _Log.WriteLog(LogLevel.DEBUG, string.Format("GetOverdueUnmanagedAgents - UUID: {0} overdue", kvp.Key));
                    // The clone is what the caller sends to the UI, so clearing its IsOnline flag
                    // does not touch the table entry before removal.
                    result.Add(kvp.Key, (RemoteAgentInfo)kvp.Value.Clone());
                }
            }

            foreach (KeyValuePair<string, RemoteAgentInfo> kvp in result)
            {
                // The UI receives these entries with IsOnline false, which is how it learns the
                // agent has gone.
                kvp.Value.IsOnline = false;

                // remove from list
                if (UnManagedagentList.ContainsKey(kvp.Key))
                {
                    _Log.WriteLog(LogLevel.DEBUG, string.Format("GetOverdueUnmanagedAgents - UUID: {0} remove it from UnManagedagentList", kvp.Key));
                    UnManagedagentList.Remove(kvp.Key);
                }
            }
            }

            return result;
        }
        #endregion Check online timer elapsed

        /// <summary>
        /// Writes a not-ready flag, then runs InitData on a separate thread so OnStart returns to
        /// the Service Control Manager without waiting for SNMP, remoting and database setup. A
        /// failure to write the registry is ignored, and any other exception is only logged, so the
        /// service still reports as started.
        /// </summary>
        protected override void OnStart(string[] args)
        {
            _Log.WriteLog(LogLevel.DEBUG, "OnStart()");

            try
            {
                try
                {
                    // write registry for agent ready state need restart before 8.1
                    // if console ready show as 1
                    //    else 0
                    RegistryKey subRegShutdown = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(CommDef._RegPath, RegistryKeyPermissionCheck.ReadWriteSubTree);
                    // CreateSubKey opens the key if it exists and creates it otherwise, so this
                    // write works on a fresh install. The later writes use OpenSubKey instead.
                    if (subRegShutdown != null)
                    {
                        subRegShutdown.SetValue(CommDef._RegKey_ConSvcReadyState, "0");
                        subRegShutdown.Close();
                    }
                }
                catch (Exception exc)
                {

                }

                // InitData takes the key as a parameter; the work item's doAction is what calls it
                // on the new thread.
                InitDataWorkItem mInitDataWorkItem = new InitDataWorkItem(InitData);
                Thread thread = new Thread(new ThreadStart(mInitDataWorkItem.doAction));

                thread.Start();

            }
            catch (Exception e)
            {
                _Log.WriteLog(LogLevel.ERROR, "OnStart(): " + e.Message);
            }

            base.OnStart(args);
        }

        /// <summary>
        /// For the machine the service runs on, starts a work item addressed to "localhost" with
        /// this machine's hardware UUID, name and first Ethernet MAC, and passes it the table and
        /// UI callbacks. It does nothing but log while _AuthKey is empty, which is the case before
        /// InitData has stored a key.
        /// </summary>
        private void CheckLocalAgent()
        {
            _Log.WriteLog(LogLevel.DEBUG, "CheckLocalAgent()");
            try
            {
                string uuid = getUUID();
                if ( string.IsNullOrEmpty(_AuthKey) )
                {
                    _Log.WriteLog(LogLevel.DEBUG, "CheckLocalAgent() _AuthKey is still empty");
                }
                else
                {
                    List<string> ipv4address = new List<string>();

                    ipv4address.Add("localhost");
                    List<string> ipv6address = new List<string>();

                    CheckLocalAgentWorkItem mCheckLocalAgentWorkItem = new CheckLocalAgentWorkItem(
                        uuid,
                        "localhost",
                        _AuthKey,
                        System.Environment.MachineName,
                        getMAC(),
                        SendMessageToClient,
                        AddAgentToDictionary,
                        SendAgentsToUI,
                        UpdateOnlineStatus,
                        UpdateUIOnlineStatusCallback);
                    Thread thread = new Thread(new ThreadStart(mCheckLocalAgentWorkItem.doAction));

                    thread.Start();
                }
            }
            catch (Exception e)
            {
                _Log.WriteLog(LogLevel.ERROR, "CheckLocalAgent():" + e.Message);
            }
            _Log.WriteLog(LogLevel.DEBUG, "CheckLocalAgent() End");
        }

        /// <summary>
        /// Reads the UUID property of Win32_ComputerSystemProduct through WMI. If several objects
        /// come back, the last one wins; if none do, the result is an empty string. A missing UUID
        /// value throws at ToString, and the caller catches that.
        /// </summary>
        private static string getUUID()
        {
            string result = string.Empty;

            ManagementObjectSearcher query = new ManagementObjectSearcher("SELECT * FROM Win32_ComputerSystemProduct");
            ManagementObjectCollection queryCollection = query.Get();

            foreach (ManagementObject mo in queryCollection)
            {
                result = mo["UUID"].ToString();
            }
            return result;
        }

        /// <summary>
        /// Returns the physical address of the first Ethernet adapter that has a non-empty one, as
        /// PhysicalAddress.ToString formats it: hex digits without separators, such as
        /// 001A2B3C4D5E. Wireless and other adapter types are skipped, and the result is an empty
        /// string when none match or enumeration throws.
        /// </summary>
        private static string getMAC()
        {
            string rstr2 = string.Empty;

            try
            {
                NetworkInterface[] adapters = NetworkInterface.GetAllNetworkInterfaces();
                for (int i = 0; i < adapters.Length; i++)
                {
                    if ((adapters[i].GetPhysicalAddress().ToString().Length > 0) &&
                             (adapters[i].NetworkInterfaceType == NetworkInterfaceType.Ethernet))
                    {
                        rstr2 = adapters[i].GetPhysicalAddress().ToString();
                        break;
                    }
                }
            }
            catch (Exception e)
            {

            }

            return rstr2;
        }

        /// <summary>
        /// Order matters here. The SNMP receiver and IPC channels come first so traps and UI
        /// commands can arrive; managed agents are loaded before the timer is enabled so the first
        /// tick sees them; the ready flag is written last. The channel methods catch their own
        /// errors, so the flag is still set to 1 when channel setup logged a failure.
        /// </summary>
        private void InitData(string strAuthKey)
        {
            _Log.WriteLog(LogLevel.DEBUG, "InitData() Start");

            _AuthKey = strAuthKey;

            // The receiver callback runs SNMPCallback for each incoming trap from this point on,
            // even while the steps below are still running.
            _SNMPagent = new SNMPAgent(SNMPAgent.SNMPType.NOTSET);
            _SNMPagent.InitializeReceiver(new SNMPAgent.CallbackDelegate(SNMPCallback));
            CreateRemotingToClient();

            CreateRemotingToTaskClient();

            if (string.IsNullOrEmpty(_AuthKey))
            {
                _Log.WriteLog(LogLevel.DEBUG, "InitData No password");
            }
            else
            {
                _Log.WriteLog(LogLevel.DEBUG, "InitData Has Password");
            }

            // 讀取所有Agent
            if (System.IO.File.Exists(CommDef.DBPath() + "\\General.db"))
            {
                GetAllAgentInDatabase();
            }

            // From here on, losing the network marks every agent offline and regaining it
            // re-announces the console.
            NetworkChange.NetworkAvailabilityChanged += new NetworkAvailabilityChangedEventHandler(NetworkChange_NetworkAvailabilityChanged);

            // A separate thread, because SendSNMPThread sleeps 3 s before its announcement and
            // InitData should not wait for that.
            Thread _sendSNMPThread = new Thread(new ThreadStart(this.SendSNMPThread));
            _sendSNMPThread.Start();

            // The first tick comes 30 s after this line, and then every 30 s.
            checkOnlineStatusTimer.Enabled = true;

            myTaskScheduleUpdater.Recalculate();

            try
            {
                // write registry for agent ready state need restart before 8.1
                // if console ready show as 1
                //    else 0
                using (RegistryKey subRegShutdown = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(CommDef._RegPath,
                    RegistryKeyPermissionCheck.ReadWriteSubTree))
                {
                    if (subRegShutdown != null)
                    {
                        subRegShutdown.SetValue(CommDef._RegKey_ConSvcReadyState, "1");
                        subRegShutdown.Close();
                    }
                }
            }
            catch (Exception exc)
            {

            }

            _Log.WriteLog(LogLevel.DEBUG, "InitData() End");
        }

        /// <summary>
        /// Waits 3 s after InitData starts it, then sends the console-online trap only if the
        /// machine reports any network as available. Exceptions are swallowed.
        /// </summary>
        private void SendSNMPThread()
        {
            _Log.WriteLog(LogLevel.DEBUG, "SendSNMPThread()");

            System.Threading.Thread.Sleep(3000);

            try
            {
                if (NetworkInterface.GetIsNetworkAvailable())
                {
                    _Log.WriteLog(LogLevel.DEBUG, "ConSvc is online now");
                    SendSNMPConsoleOnline();
                }
                else
                {
                    _Log.WriteLog(LogLevel.DEBUG, "ConSvc is offline now");
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// When the network comes back, the console is re-announced. When it goes down, every agent
        /// in both tables is flagged offline, both tables are pushed to the UI, and the unmanaged
        /// table is emptied. Managed entries are set offline directly, not through
        /// UpdateOnlineStatus, so no Offline logbook entries are written for them.
        /// </summary>
        private void NetworkChange_NetworkAvailabilityChanged(object sender, NetworkAvailabilityEventArgs e)
        {
            if (e.IsAvailable)
            {
                _Log.WriteLog(LogLevel.DEBUG, "NetworkChange_NetworkAvailabilityChanged() - online now");
                SendSNMPConsoleOnline();
            }
            else
            {
                _Log.WriteLog(LogLevel.DEBUG, "NetworkChange_NetworkAvailabilityChanged() - offline now");
                foreach (KeyValuePair<string, RemoteAgentInfo> kvp in agentList)
                {
                    if (kvp.Value.IsOnline)
                    {
                        kvp.Value.IsOnline = false;
                    }
                }

                // unmanaged agent
                foreach (KeyValuePair<string, RemoteAgentInfo> kvp in UnManagedagentList)
                {
                    if (kvp.Value.IsOnline)
                    {
                        kvp.Value.IsOnline = false;
                    }
                }

                SendOnlineMessageToClient(agentList);
                SendOnlineMessageToClient(UnManagedagentList);

                // The table is cleared only after its offline state has been sent. The entries
                // come back when their agents next report over SNMP.
                lock (UnManagedagentList) UnManagedagentList.Clear();
            }
        }

        /// <summary>
        /// Empties both tables, drops the SNMP agent, unregisters both IPC channels, stops the
        /// timer and writes the not-ready flag. Worker threads already running are not stopped and
        /// may still call back into the emptied tables.
        /// </summary>
        protected override void OnStop()
        {
            try
            {
                _Log.WriteLog(LogLevel.DEBUG, "OnStop()");

                lock (agentList) agentList.Clear();
                lock (UnManagedagentList) UnManagedagentList.Clear();

                // DiagnosisSNMPCheck threads already running keep the reference they copied at
                // construction and carry on sending; only code reading this field sees null.
                _SNMPagent = null;

                // Unregister channel
                ChannelServices.UnregisterChannel(serviceChannel);
                ChannelServices.UnregisterChannel(serviceTaskChannel);

                checkOnlineStatusTimer.Enabled = false;
                try
                {
                    // write registry for agent ready state need restart before 8.1
                    // if console ready show as 1
                    //    else 0
                    using (RegistryKey subRegShutdown = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(CommDef._RegPath, 
                        RegistryKeyPermissionCheck.ReadWriteSubTree))
                    {
                        if (subRegShutdown != null)
                        {
                            subRegShutdown.SetValue(CommDef._RegKey_ConSvcReadyState, "0");
                            subRegShutdown.Close();
                        }
                    }
                }
                catch (Exception exc)
                {

                }

                base.OnStop();

            }
            catch (Exception e)
            {
                _Log.WriteLog(LogLevel.ERROR, e.Message);
            }
        }

        /// <summary>
        /// Only logs and defers to the base class. The ready flag is not reset on this path.
        /// </summary>
        protected override void OnShutdown()
        {
            _Log.WriteLog(LogLevel.DEBUG, "OnShutdown()");

            base.OnShutdown();
        }

        /// <summary>
        /// Loads every agent row into agentList as a managed, offline entry with an empty address;
        /// the address is filled in when the agent reports. Entries are added with Add, so a UUID
        /// already in the table throws ArgumentException. That exception is swallowed and stops the
        /// load, leaving any later rows out.
        /// </summary>
        public void GetAllAgentInDatabase()
        {
            _Log.WriteLog(LogLevel.DEBUG, "GetAllAgentInDatabase()");

            try
            {
                List<AgentInfo> mAgentList = new List<AgentInfo>();
                IAgentMgr mAgentMgr = dBAccess.BRAVATRAFactory.CreateAgentMgr(CommLib.CommDef.DBPath());
                mAgentMgr.GetAgent(ref mAgentList);

                foreach (AgentInfo iter in mAgentList)
                {
                    agentList.Add(iter.UUID, new RemoteAgentInfo()
                    {
                        UUID = iter.UUID,
                        ComputerName = iter.ComputerName,
                        MAC = iter.MACAddress,
                        IPv4Address = string.Empty,
                        IsOnline = false,
                        ManagedType = Managed.Managed,
                        LoginTime = iter.LoginTime,
                        LogoutTime = iter.LogoutTime,
                    });
                }
            }
            catch (Exception e)
            {

            }
        }

        #region Remoting & WCF
        /// <summary>
        /// Creates the server-to-client IPC channel named "ipc", lets the built-in Users group
        /// connect, publishes rmtObj as "Server" and subscribes this class to its UI events. The
        /// group SID is translated to an account name at run time so the group matches on localised
        /// Windows.
        /// </summary>
        public void CreateRemotingToClient()
        {
            _Log.WriteLog(LogLevel.DEBUG, "CreateRemotingToClient() start");

            try
            {
                rmtObj = new RomoteObjSvr();

                // Passed to the IpcChannel as its client sink provider, used when this channel
                // makes outgoing calls. The next provider handles incoming calls.
                BinaryClientFormatterSinkProvider serverFormatter = new BinaryClientFormatterSinkProvider();
                BinaryServerFormatterSinkProvider receiverFormatter = new BinaryServerFormatterSinkProvider();
                SecurityIdentifier securityIdentifier = new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null);

                IDictionary props = new Hashtable();
                props["name"] = "ipc";
                props["portName"] = "SMB IT Console ServerToClient Channel";
                // Translate returns a name such as BUILTIN\Users in the local language, which is
                // the form the authorizedGroup property expects.
                props["authorizedGroup"] = securityIdentifier.Translate(typeof(NTAccount)).ToString();

                // Low makes the binary formatter refuse to deserialise types that need Full level,
                // such as delegates or object references passed as arguments to rmtObj.
                receiverFormatter.TypeFilterLevel = System.Runtime.Serialization.Formatters.TypeFilterLevel.Low;

                serviceChannel = new IpcChannel(props, serverFormatter, receiverFormatter);
                // Passing false for ensureSecurity leaves encryption and signing off on this
                // channel.
                ChannelServices.RegisterChannel(serviceChannel, false);
                RemotingServices.Marshal(rmtObj, "Server");

                // Every UI command arrives through this event and is handled on a remoting thread.
                rmtObj.ClientMessageReceived += MessageReceivedFromClient;
                rmtObj.ClientOnlineInfoReceived += OnlineInfoReceivedFromClient;
                rmtObj.ClientOpenClosedReceive += UIOpenCloseFromClient;
            }
            catch (Exception e)
            {
                _Log.WriteLog(LogLevel.ERROR, "CreateRemotingToClient():" + e.Message);
            }

            _Log.WriteLog(LogLevel.DEBUG, "CreateRemotingToClient() end");
        }

        /// <summary>
        /// Registers a second IPC channel with its own name and port. The name must differ from
        /// "ipc" because ChannelServices refuses a second channel registered under an existing
        /// name. No object is published on this channel here.
        /// </summary>
        public void CreateRemotingToTaskClient()
        {
            _Log.WriteLog(LogLevel.DEBUG, "CreateRemotingToTaskClient() start");

            try
            {
                BinaryClientFormatterSinkProvider serverFormatter = new BinaryClientFormatterSinkProvider();
                BinaryServerFormatterSinkProvider receiverFormatter = new BinaryServerFormatterSinkProvider();

                SecurityIdentifier securityIdentifier = new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null);

                IDictionary props = new Hashtable();
                props["name"] = "ipc task";
                props["portName"] = "SMB IT Console ServerToTaskClient Channel";
                props["authorizedGroup"] = securityIdentifier.Translate(typeof(NTAccount)).ToString();

                receiverFormatter.TypeFilterLevel = System.Runtime.Serialization.Formatters.TypeFilterLevel.Low;

                serviceTaskChannel = new IpcChannel(props, serverFormatter, receiverFormatter);
                ChannelServices.RegisterChannel(serviceTaskChannel, false);
            }
            catch (Exception e)
            {
                _Log.WriteLog(LogLevel.ERROR, "CreateRemotingToTaskClient():" + e.Message);
            }

            _Log.WriteLog(LogLevel.DEBUG, "CreateRemotingToTaskClient() end");
        }

        public void OnlineInfoReceivedFromClient(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Records whether the UI is open. While the flag is false, both UI send methods skip
        /// sending, so work items finishing during that time deliver nothing.
        /// </summary>
        public void UIOpenCloseFromClient(object sender, UIOpenCloseReceiveArg e)
        {
            bool bUIOpen = e.UiOpen;
            try
            {
                if (bUIOpen == false)
                {
                    _Log.WriteLog(LogLevel.DEBUG, "UIOpenCloseFromClient() - UI Close");
                    bUIOpenState = false;
                }
                else
                {
                    _Log.WriteLog(LogLevel.DEBUG, "UIOpenCloseFromClient() - UI Open");
                    bUIOpenState = true;
                }
            }
            catch (Exception exc)
            {
                _Log.WriteLog(LogLevel.ERROR, string.Format("UIOpenCloseFromClient() Msg: {0}, Stack: {1}", exc.Message, exc.StackTrace));
            }
        }

        /// <summary>
        /// Element 1 is the agent UUID. For an unknown UUID the agentList indexer throws
        /// KeyNotFoundException, which the outer catch logs. An offline agent is skipped with no
        /// queue entry, and the null message callback means the UI is not told the result.
        /// </summary>
        public void AgentHDDLongDiag(List<string> msg)
        {
            _Log.WriteLog(LogLevel.DEBUG, "AgentHDDLongDiag()");

            // 處理維護功能- Long
            if (msg.Count > 1)
            {
                try
                {
                    if ( agentList[msg[1]].IsOnline )
                    {
                        List<string> mDestinationIPaddress = new List<string>();
                        mDestinationIPaddress.Add(agentList[msg[1]].IPv4Address);

                        try
                        {
                            // The work item is passed DeleteAgentInDictionary as its second
                            // callback alongside the agent's last known address.
                            WcfFunc_CmdA mCmdWorkItemHDDLong = new WcfFunc_CmdA(mDestinationIPaddress, _AuthKey, msg[1],
                                agentList[msg[1]].ComputerName, "Remote_HDDDiagLong", new List<string>(),
                                null, DeleteAgentInDictionary);
                            Thread agentHDDLongThread = new Thread(new ThreadStart(mCmdWorkItemHDDLong.doAction));
                            agentHDDLongThread.Start();
                        }
                        catch (Exception exc)
                        {
                            _Log.WriteLog(LogLevel.ERROR, string.Format("AgentHDDLongDiag ExMsg: {0}, Stack: {1}", exc.Message, exc.StackTrace));
                        }
                    }
                    else
                    {
                        _Log.WriteLog(LogLevel.DEBUG, string.Format("AgentHDDLongDiag UUID: {0} is offline do nop", msg[1]));
                    }
                }
                catch (Exception exc)
                {
                    _Log.WriteLog(LogLevel.ERROR, string.Format("AgentHDDLongDiag EMsg: {0}, Stack: {1}", exc.Message, exc.StackTrace));
                }
            }
        }

        /// <summary>
        /// Same flow as AgentHDDLongDiag with the short command string: only online agents are
        /// reached, and unknown UUIDs end in a logged exception.
        /// </summary>
        public void AgentHDDShortDiag(List<string> msg)
        {
            _Log.WriteLog(LogLevel.DEBUG, "AgentHDDShortDiag()");

            // 處理維護功能- Short
            if (msg.Count > 1)
            {
                try
                {
                    if (agentList[msg[1]].IsOnline)
                    {
                        List<string> mDestinationIPaddress = new List<string>();
                        mDestinationIPaddress.Add(agentList[msg[1]].IPv4Address);

                        try
                        {
                            WcfFunc_CmdA mCmdWorkItemHDDShort = new WcfFunc_CmdA(mDestinationIPaddress, _AuthKey, msg[1],
                                agentList[msg[1]].ComputerName, "Remote_HDDDiagShort", new List<string>(),
                                null, DeleteAgentInDictionary);
                            Thread agentHDDShortThread = new Thread(new ThreadStart(mCmdWorkItemHDDShort.doAction));
                            agentHDDShortThread.Start();
                        }
                        catch (Exception exc)
                        {
                            _Log.WriteLog(LogLevel.ERROR, string.Format("AgentHDDShortDiag ExMsg: {0}, Stack: {1}", exc.Message, exc.StackTrace));
                        }
                    }
                    else
                    {
                        _Log.WriteLog(LogLevel.DEBUG, string.Format("AgentHDDShortDiag UUID: {0} is offline do nop", msg[1]));
                    }
                }
                catch (Exception exc)
                {
                    _Log.WriteLog(LogLevel.ERROR, string.Format("AgentHDDShortDiag EMsg: {0}, Stack: {1}", exc.Message, exc.StackTrace));
                }
            }
        }

        /// <summary>
        /// Same flow as the disk diagnoses but sends the memory diagnosis command; offline agents
        /// are skipped with only a log line.
        /// </summary>
        public void AgentMemoryDiag(List<string> msg)
        {
            _Log.WriteLog(LogLevel.DEBUG, "AgentMemoryDiag()");

            // 處理維護功能- Mem
            if ( msg.Count > 1 )
            {
                try
                {
                    if (agentList[msg[1]].IsOnline)
                    {
                        List<string> mDestinationIPaddress = new List<string>();
                        mDestinationIPaddress.Add(agentList[msg[1]].IPv4Address);

                        try
                        {
                            WcfFunc_CmdA mCmdWorkItemHDDLong = new WcfFunc_CmdA(mDestinationIPaddress, _AuthKey, msg[1], 
                                agentList[msg[1]].ComputerName, "Remote_MemDiag", new List<string>(),
                                null, DeleteAgentInDictionary);
                            Thread agentHDDLongThread = new Thread(new ThreadStart(mCmdWorkItemHDDLong.doAction));
                            agentHDDLongThread.Start();
                        }
                        catch (Exception exc)
                        {
                            _Log.WriteLog(LogLevel.ERROR, string.Format("AgentMemoryDiag ExMsg: {0}, Stack: {1}", exc.Message, exc.StackTrace));
                        }
                    }
                    else
                    {
                        _Log.WriteLog(LogLevel.DEBUG, string.Format("AgentMemoryDiag UUID: {0} is offline do nop", msg[1]));
                    }
                }
                catch (Exception exc)
                {
                    _Log.WriteLog(LogLevel.ERROR, string.Format("AgentMemoryDiag EMsg: {0}, Stack: {1}", exc.Message, exc.StackTrace));
                }
            }
        }

        /// <summary>
        /// Handles every UI command: element 0 names the command and later elements carry its
        /// arguments. Matching uses exact, case-sensitive string Equals, and unknown names fall
        /// through with only the log line below. Several branches index elements 1 to 4 without a
        /// count check, so a short message raises an exception that the outer catch logs. Slow work
        /// is handed to threads so the remoting call returns quickly.
        /// </summary>
        public void MessageReceivedFromClient(object sender, MessageReceiveArg e)
        {
            _Log.WriteLog(LogLevel.DEBUG, "MessageReceivedFromClient() - start");

            try
            {
                List<string> CommandMsg = e.Message;
                if (CommandMsg.Count > 0)
                {
                    _Log.WriteLog(LogLevel.DEBUG, "MessageReceivedFromClient(): " + CommandMsg[0]);
                    if (CommandMsg[0].Equals("ConsoleOnline"))
                    {
                        SendSNMPConsoleOnline();
                    }
                    else if (CommandMsg[0].Equals("GetAsset") || CommandMsg[0].Equals("AgentRefresh"))
                    {
                        RefreshAgent(CommandMsg);
                    }
                    else if (CommandMsg[0].Equals("DeploySoftwareLicenseKey"))
                    {
                        DeploySoftware(CommandMsg);
                    }
                    else if (CommandMsg[0].Equals("GetAllAgentStatus"))
                    {
                        // 取得列表回傳
                        _Log.WriteLog(LogLevel.DEBUG, "Remote_GetAllAgentStatus");

                        _Log.WriteLog(LogLevel.DEBUG, "Remote_GetAllAgentStatus to generate client list");

                        // Merges both tables into one dictionary for the UI. The values are the
                        // live objects, not copies. If a UUID is in both tables, Add throws on the
                        // second copy; the catch below logs it and the partly filled list is still
                        // sent.
                        SortedDictionary<string, RemoteAgentInfo> sortList = new SortedDictionary<string, RemoteAgentInfo>();
                        try
                        {
                            if (agentList != null)
                            {
                                foreach (KeyValuePair<string, RemoteAgentInfo> kvp in agentList)
                                {
                                    sortList.Add(kvp.Key, kvp.Value);
                                }
                            }
                            else
                            {
                                _Log.WriteLog(LogLevel.DEBUG, "Remote_GetAllAgentStatus - agentList is null");
                            }

                            if (UnManagedagentList != null)
                            {
                                foreach (KeyValuePair<string, RemoteAgentInfo> kvp in UnManagedagentList)
                                {
                                    sortList.Add(kvp.Key, kvp.Value);
                                }
                            }
                            else
                            {
                                _Log.WriteLog(LogLevel.DEBUG, "Remote_GetAllAgentStatus - UnManagedagentList is null");
                            }
                        }
                        catch (Exception exc)
                        {
                            _Log.WriteLog(LogLevel.ERROR, "Remote_GetAllAgentStatus:" + exc.Message);
                        }

                        _Log.WriteLog(LogLevel.DEBUG, "Remote_GetAllAgentStatus run SendToUIWorkItem");
                        // The send runs on its own thread because SendOnlineMessageToClient can
                        // retry for about 10 s.
                        SendToUIWorkItem mSendToUIWorkItem = new SendToUIWorkItem(sortList, SendOnlineMessageToClient, SendMessageToClient);
                        Thread SendToUIThread = new Thread(new ThreadStart(mSendToUIWorkItem.doAction));
                        SendToUIThread.Start();

                        _Log.WriteLog(LogLevel.DEBUG, "Remote_GetAllAgentStatus end");
                    }
                    else if (CommandMsg[0].Equals("AgentAdd"))
                    {
                        // Only an agent already in the unmanaged table can be added. It is passed
                        // as a clone so the add work item does not see updates made to the table
                        // entry while it runs.
                        if (CommandMsg.Count > 1)
                        {
                            if (UnManagedagentList.ContainsKey(CommandMsg[1]))
                            {
                                _Log.WriteLog(LogLevel.DEBUG, "Remote_AgentAdd - New Agent is in UnManagedagentList");
                                AgentAdd(CommandMsg, (RemoteAgentInfo)UnManagedagentList[CommandMsg[1]].Clone());
                            }
                            else
                            {
                                _Log.WriteLog(LogLevel.DEBUG, "Remote_AgentAdd - New Agent is NOT in UnManagedagentList");
                                // For an unknown UUID, the UI is told AgentAddFailed on a thread,
                                // and a failed logbook entry is written when the message has a
                                // third element. Logbook insert errors are swallowed.
                                List<string> temp = new List<string>();
                                temp.Add("AgentAddFailed");
                                temp.Add(CommandMsg[1]);
                                SendMessageToUIThread mSendMessageToUIThread = new SendMessageToUIThread(temp, SendMessageToClient);
                                Thread sendMessageToUIThread = new Thread(new ThreadStart(mSendMessageToUIThread.doAction));
                                sendMessageToUIThread.Start();

                                // Write logbook
                                if (CommandMsg.Count > 2)
                                {
                                    ILogbook mLogbookMgr = XMLParser.LogbookFactory.GetLogbookMgr(CommDef.DBPath());
                                    LogbookEntry tmpLogbookEntry =
                                        new LogbookEntry(CommandMsg[1], CommandMsg[2], LogbookAction.RecogDigifence, LogbookResult.Failed);
                                    try
                                    {
                                        mLogbookMgr.Insert(tmpLogbookEntry);
                                    }
                                    catch (Exception exc)
                                    {
                                    }
                                }
                            }
                        }
                        else
                        {
                            _Log.WriteLog(LogLevel.DEBUG, "Remote_AgentAdd - length of msg is less than 2");
                        }
                    }
                    else if (CommandMsg[0].Equals("DepolySystemProfile"))
                    {
                        DeploySystemProfilePolicy(CommandMsg);
                    }
                    else if (CommandMsg[0].Equals("DepolySoftwarePackage"))
                    {
                        DeploySoftwarePackage(CommandMsg);
                    }
                    else if (CommandMsg[0].Equals("Remote_Policy_CopyScreenSaver"))
                    {
                        // Element 1 supplies the stored name and element 2 the source file.
                        // GetFileName strips any folders from the name so the copy stays inside
                        // Policy. For example, name "a\Calm" with source "C:\x\calm.SCR" copies to
                        // Policy\Calm.scr, overwriting any existing file. Sources without a .scr
                        // extension, in any letter case, are ignored.
                        _Log.WriteLog(LogLevel.DEBUG, "Remote_Policy_CopyScreenSaver");
                        try
                        {
                            if (!System.IO.Directory.Exists(CommDef.DBPath() + "\\Policy"))
                            {
                                System.IO.Directory.CreateDirectory(CommDef.DBPath() + "\\Policy");
                            }
                            string scrName = System.IO.Path.GetFileName(CommandMsg[1]);
                            if (System.IO.Path.GetExtension(CommandMsg[2]).Equals(".scr", StringComparison.OrdinalIgnoreCase))
                            {
                                System.IO.File.Copy(CommandMsg[2], CommDef.DBPath() + "\\Policy\\" + scrName + ".scr", true);
                            }
                        }
                        catch (Exception exc)
                        {
                            _Log.WriteLog(LogLevel.ERROR, "Remote_Policy_CopyScreenSaver:" + exc.Message);
                        }
                    }
                    else if (CommandMsg[0].Equals("Remote_Policy_DeleteScreenSaver"))
                    {
                        _Log.WriteLog(LogLevel.DEBUG, "Remote_Policy_DeleteScreenSaver, name:" + CommandMsg[1]);
                        try
                        {
                            // File.Delete does not throw when the file is missing, so deleting an
                            // unknown screen saver name is silent.
                            System.IO.File.Delete(CommDef.DBPath() + "\\Policy\\" + System.IO.Path.GetFileName(CommandMsg[1]) + ".scr");
                        }
                        catch (Exception exc)
                        {
                            _Log.WriteLog(LogLevel.ERROR, "Remote_Policy_DeleteScreenSaver:" + exc.Message);
                        }
                    }
                    else if (CommandMsg[0].Equals("Remote_Policy_CopyWallpaper"))
                    {
                        // Only the copy below runs when the source's extension, compared in lower
                        // case, is one of the six listed. The stored file keeps the extension's
                        // original case.
                        _Log.WriteLog(LogLevel.DEBUG, "Remote_Policy_CopyWallpaper");
                        try
                        {
                            if (!System.IO.Directory.Exists(CommDef.DBPath() + "\\Policy"))
                            {
                                System.IO.Directory.CreateDirectory(CommDef.DBPath() + "\\Policy");
                            }
                            // The extension is the text from the last dot of the file-name part.
                            // For "C:\Pics\sea.view.PNG": the parent is "C:\Pics", cutstr is
                            // "sea.view.PNG" and cutstr1 is ".PNG". A name with no dot gives
                            // LastIndexOf = -1, so Remove throws and the catch below logs it.
                            string tmpstr = System.IO.Directory.GetParent(CommandMsg[2]).FullName;
                            string cutstr = CommandMsg[2].Replace(tmpstr + "\\", "");
                            string cutstr1 = cutstr.Remove(0, cutstr.LastIndexOf("."));

                            if (new List<string> { ".jpg", ".jpeg", ".bmp", ".dib", ".png", ".gif" }.Contains(cutstr1.ToLower()))
                            {
                                System.IO.File.Copy(CommandMsg[2], CommDef.DBPath() + "\\Policy\\" + System.IO.Path.GetFileName(CommandMsg[1]) + cutstr1, true);
                            }
                        }
                        catch (Exception exc)
                        {
                            _Log.WriteLog(LogLevel.ERROR, "Remote_Policy_CopyWallpaper:" + exc.Message);
                        }
                    }
                    else if (CommandMsg[0].Equals("Remote_Policy_DeleteWallpaper"))
                    {
                        // Tries the extensions in this fixed order and deletes only the first
                        // match. If "Logo.jpg" and "Logo.png" both exist, only the .jpg goes.
                        // Element 1 is overwritten in place with its bare file name.
                        _Log.WriteLog(LogLevel.DEBUG, "Remote_Policy_DeleteWallpaper, name:" + CommandMsg[1]);
                        try
                        {
                            CommandMsg[1] = System.IO.Path.GetFileName(CommandMsg[1]);
                            if (System.IO.File.Exists(CommDef.DBPath() + "\\Policy\\" + CommandMsg[1] + ".jpg"))
                            {
                                System.IO.File.Delete(CommDef.DBPath() + "\\Policy\\" + CommandMsg[1] + ".jpg");
                            }
                            else if (System.IO.File.Exists(CommDef.DBPath() + "\\Policy\\" + CommandMsg[1] + ".jpeg"))
                            {
                                System.IO.File.Delete(CommDef.DBPath() + "\\Policy\\" + CommandMsg[1] + ".jpeg");
                            }
                            else if (System.IO.File.Exists(CommDef.DBPath() + "\\Policy\\" + CommandMsg[1] + ".bmp"))
                            {
                                System.IO.File.Delete(CommDef.DBPath() + "\\Policy\\" + CommandMsg[1] + ".bmp");
                            }
                            else if (System.IO.File.Exists(CommDef.DBPath() + "\\Policy\\" + CommandMsg[1] + ".dib"))
                            {
                                System.IO.File.Delete(CommDef.DBPath() + "\\Policy\\" + CommandMsg[1] + ".dib");
                            }
                            else if (System.IO.File.Exists(CommDef.DBPath() + "\\Policy\\" + CommandMsg[1] + ".png"))
                            {
                                System.IO.File.Delete(CommDef.DBPath() + "\\Policy\\" + CommandMsg[1] + ".png");
                            }
                            else if (System.IO.File.Exists(CommDef.DBPath() + "\\Policy\\" + CommandMsg[1] + ".gif"))
                            {
                                System.IO.File.Delete(CommDef.DBPath() + "\\Policy\\" + CommandMsg[1] + ".gif");
                            }
                            else if (System.IO.File.Exists(CommDef.DBPath() + "\\Policy\\" + CommandMsg[1] + ".tif"))
                            {
                                System.IO.File.Delete(CommDef.DBPath() + "\\Policy\\" + CommandMsg[1] + ".tif");
                            }
                            else if (System.IO.File.Exists(CommDef.DBPath() + "\\Policy\\" + CommandMsg[1] + ".tiff"))
                            {
                                System.IO.File.Delete(CommDef.DBPath() + "\\Policy\\" + CommandMsg[1] + ".tiff");
                            }
                        }
                        catch (Exception exc)
                        {
                            _Log.WriteLog(LogLevel.ERROR, "Remote_Policy_DeleteWallpaper:" + exc.Message);
                        }
                    }
                    else if (CommandMsg[0].Equals("RollbackPolicy"))
                    {
                        RollBackSystemPolicy(CommandMsg);
                    }
                    else if (CommandMsg[0].Equals("TestFunc"))
                    {
                        _Log.WriteLog(LogLevel.DEBUG, "TestFunc");
                        _Log.WriteLog(LogLevel.DEBUG, "TestFunc");
                    }
                    else if (CommandMsg[0].Equals("SavePassword"))
                    {
                        if (3 == CommandMsg.Count)
                        {
                            _AuthKey = CommandMsg[1];// save new password
                            _Log.WriteLog(LogLevel.DEBUG, string.Format("Remote_SavePassword - Hint{0}", CommandMsg[2]));

                            IMachineKey mMachineKeyMgr = dBAccess.BRAVATRAFactory.CreateMachineKey(CommDef.DBPath());
                            MachineKey mMachineKey = new MachineKey(CommandMsg[1], CommandMsg[2]);
                            mMachineKeyMgr.Insert(mMachineKey);

                            SendSNMPConsoleOnline();
                        }
                    }
                    else if (CommandMsg[0].Equals("ChangePassword"))
                    {
                        if (3 == CommandMsg.Count)
                        {
                            _Log.WriteLog(LogLevel.DEBUG, "Remote_ChangePassword");

                            // Log
                            LogbookEntry tmpLogbookEntry =
                                new LogbookEntry(DateTime.Now, string.Empty, string.Empty, LogbookAction.ChangePassword, LogbookResult.Succeed);
                            try
                            {
                                ILogbook mLogbookMgr = XMLParser.LogbookFactory.GetLogbookMgr(CommDef.DBPath());
                                mLogbookMgr.Insert(tmpLogbookEntry);
                            }
                            catch (Exception exc)
                            {
                                _Log.WriteLog(LogLevel.ERROR, string.Format("Remote_ChangePassword - ILogbook.Insert() ExMsg: {0}, Stack: {1}", exc.Message, exc.StackTrace));
                            }

                            IMachineKey mMachineKeyMgr = dBAccess.BRAVATRAFactory.CreateMachineKey(CommDef.DBPath());
                            string oldPwd = _AuthKey;
                            _Log.WriteLog(LogLevel.DEBUG, "Old password read");
                            _AuthKey = CommandMsg[1];// save new password
                            _Log.WriteLog(LogLevel.DEBUG, "New password set");

                            MachineKey mMachineKey = new MachineKey(_AuthKey, CommandMsg[2]);
                            if (mMachineKeyMgr.Insert(mMachineKey) != 0)
                            {
                                _Log.WriteLog(LogLevel.DEBUG, "Save new password OK");
                            }
                            else
                            {
                                _Log.WriteLog(LogLevel.DEBUG, "Save new password Fail");
                            }

                            // 只有在線上的傳送指令
                            List<string> newPwdList = new List<string>();
                            // The work item authenticates with the new key in _AuthKey and gets
                            // the previous key as its only parameter.
                            newPwdList.Add(oldPwd);

                            List<string> agentIPv4 = new List<string>();
                            foreach (KeyValuePair<string, RemoteAgentInfo> pair in agentList)
                            {
                                if (pair.Value.IsOnline)
                                {
                                    agentIPv4.Add(pair.Value.IPv4Address);
                                }
                                else
                                {
                                    ITaskQueueMgr taskQueueMgr = XMLParser.TaskQueueFactory.GetTaskQueueMgr(CommDef.DBPath());

                                    List<string> cmdList = new List<string>();
                                    cmdList.Add(oldPwd);
                                    cmdList.Add(_AuthKey);
                                    // Queued entries hold [old key, new key] so the change can be
                                    // applied when the agent next comes online; CheckTaskQueue
                                    // starts that processing.
                                    taskQueueMgr.Insert(new TaskQueueEntry(pair.Key, TaskQueueCategory.ChangePassword, TaskQueueItem.ChangePassword, cmdList));
                                }
                            }
                            try
                            {
                                // One work item covers all online addresses. It starts even when
                                // agentIPv4 is empty because no agent is online.
                                WcfFunc_CmdA mCmdWorkItemHDDLong = new WcfFunc_CmdA(agentIPv4, _AuthKey, string.Empty,
                                    string.Empty, "ChangePassword", newPwdList, SendMessageToClient, DeleteAgentInDictionary);
                                Thread agentHDDLongThread = new Thread(new ThreadStart(mCmdWorkItemHDDLong.doAction));
                                agentHDDLongThread.Start();
                            }
                            catch (Exception exc)
                            {
                                _Log.WriteLog(LogLevel.ERROR, string.Format("[Service 1] Remote_ChangePassword Msg: {0}, Stack: {1}", exc.Message, exc.StackTrace));
                            }
                        }
                    }
                    else if (CommandMsg[0].Equals("Remote_AMTGetVersion"))
                    {
                        _Log.WriteLog(LogLevel.DEBUG, "[Service 1] Remote_AMTGetVersion");

                        List<string> IPv4Address = new List<string>();

                        // TryGetValue guards against unknown UUIDs. Nothing happens for an unknown
                        // or offline agent, and the result reaches the UI through
                        // SendMessageToClient.
                        if((agentList.TryGetValue(CommandMsg[1], out RemoteAgentInfo tmpRemoteAgentInfo)) && tmpRemoteAgentInfo.IsOnline )
                        {
                            AMTWorkItemBasic mAMTWorkItemBasic = new AMTWorkItemBasic(tmpRemoteAgentInfo.IPv4Address, CommandMsg[1],
                                agentList[CommandMsg[1]].ComputerName, SendMessageToClient);
                            Thread agentHDDLongThread = new Thread(new ThreadStart(mAMTWorkItemBasic.doAction));
                            agentHDDLongThread.Start();
                        }
                    }
                    else if (CommandMsg[0].Equals("AgentSaveAssetChange"))
                    {
                        _Log.WriteLog(LogLevel.DEBUG, "[Service 1] Remote_AgentSaveAssetChange");

                        List<string> IPv4Address = new List<string>();

                        // Online agents get the save command with a single marker parameter.
                        // Offline agents are handled by a separate work item that needs only the
                        // UUID and the UI callback. Unknown UUIDs are ignored.
                        if ((agentList.TryGetValue(CommandMsg[1], out RemoteAgentInfo tmpRemoteAgentInfo )))
                        {
                            if (tmpRemoteAgentInfo.IsOnline)
                            {
                                IPv4Address.Add(tmpRemoteAgentInfo.IPv4Address);

                                List<string> AssetData = new List<string>();
                                AssetData.Add("Remote_AgentSaveAssetChangeOnline");

                                try
                                {
                                    WcfFunc_CmdA mCmdWorkItemHDDLong = new WcfFunc_CmdA(
                                        IPv4Address, _AuthKey, CommandMsg[1],
                                        agentList[CommandMsg[1]].ComputerName, "AgentSaveAssetChange", AssetData, 
                                        SendMessageToClient, DeleteAgentInDictionary);
                                    Thread threadAgentHDDLong = new Thread(new ThreadStart(mCmdWorkItemHDDLong.doAction));
                                    threadAgentHDDLong.Start();
                                }
                                catch (Exception exc)
                                {
                                    _Log.WriteLog(LogLevel.ERROR, string.Format("[Service 1] Remote_AgentSaveAssetChange Msg: {0}, Stack: {1}",
                                        exc.Message, exc.StackTrace));
                                }
                            }
                            else
                            {
                                SaveAssetConsoleOfflineWorkItem saveOfflineWorkItem = new SaveAssetConsoleOfflineWorkItem(
                                    tmpRemoteAgentInfo.UUID, SendMessageToClient);
                                Thread SOThread = new Thread(new ThreadStart(saveOfflineWorkItem.doAction));
                                SOThread.Start();
                            }
                        }
                    }
                    else if (CommandMsg[0].Equals("Remote_SaveHint"))
                    {
                        // Needs exactly two elements. The stored key record is read and written
                        // back with the key unchanged and element 1 as the new hint.
                        if ( 2 == CommandMsg.Count )
                        {
                            MachineKey mMachineKey = new MachineKey();
                            IMachineKey mMachineKeyMgr = dBAccess.BRAVATRAFactory.CreateMachineKey(CommDef.DBPath());

                            mMachineKeyMgr.GetMachineKey(ref mMachineKey);

                            MachineKey newMachineKey = new MachineKey(mMachineKey.machineKey, CommandMsg[1]);
                            mMachineKeyMgr.Insert(newMachineKey);
                        }
                    }
                    else if (CommandMsg[0].Equals("Remote_SaveEmailSetting") || CommandMsg[0].Equals("Remote_ChangeEmailSetting"))
                    {
                        // Needs exactly five elements: four mail fields, stored with an empty
                        // fifth value. The Save form only stores them; the Change form also pushes
                        // them to every managed agent.
                        if (5 == CommandMsg.Count)
                        {
                            IEmailSetting mEmailSetting = BRAVATRAFactory.CreateMailSetting(CommDef.DBPath());
                            mEmailSetting.Insert(new MailSetting(CommandMsg[1], CommandMsg[2], CommandMsg[3], CommandMsg[4], ""));

                            if (CommandMsg[0].Equals("Remote_ChangeEmailSetting"))
                            {
                                // 只有在線上的傳送指令
                                List<string> newEmailSettingList = new List<string>();
                                newEmailSettingList.Add(CommandMsg[1]);
                                newEmailSettingList.Add(CommandMsg[2]);
                                newEmailSettingList.Add(CommandMsg[3]);
                                newEmailSettingList.Add(CommandMsg[4]);

                                List<string> agentIPv4 = new List<string>();
                                foreach (KeyValuePair<string, RemoteAgentInfo> pair in agentList)
                                {
                                    if (pair.Value.IsOnline)
                                    {
                                        // A fresh address list for each agent gives each work item
                                        // a single destination. All of them share the same
                                        // settings list, which nothing modifies afterwards.
                                        agentIPv4 = new List<string>();
                                        agentIPv4.Add(pair.Value.IPv4Address);

                                        WcfFunc_CmdA mCmdWorkItemHDDLong = new WcfFunc_CmdA(agentIPv4, _AuthKey, pair.Value.UUID,
                                            pair.Value.ComputerName, "Remote_ChangeEmailSetting", newEmailSettingList, 
                                            SendMessageToClient, DeleteAgentInDictionary);
                                        Thread agentHDDLongThread = new Thread(new ThreadStart(mCmdWorkItemHDDLong.doAction));
                                        agentHDDLongThread.Start();
                                    }
                                    else
                                    {
                                        ITaskQueueMgr taskQueueMgr = XMLParser.TaskQueueFactory.GetTaskQueueMgr(CommDef.DBPath());
                                        // Offline agents get their own copy of the four settings
                                        // queued for delivery once they are online.
                                        taskQueueMgr.Insert(new TaskQueueEntry(pair.Key, TaskQueueCategory.AdvancedSettings, TaskQueueItem.Notification,
                                            new List<string>(newEmailSettingList)));
                                    }
                                }
                            }
                        }
                    }
                    else if (CommandMsg[0].Equals("TaskSchedulerTriger"))
                    {
                        // Element 1 is the task GUID. The scheduler logs the run, starts the
                        // task's work and moves its next run time forward.
                        TaskSchedulerAction(CommandMsg);
                    }
                    else if (CommandMsg[0].Equals("Remote_Task_Add"))
                    {
                        // Adding and editing a task both go through NewEditTaskWorkItem; see
                        // AddNewTask and EditTask.
                        AddNewTask(CommandMsg);
                    }
                    else if (CommandMsg[0].Equals("Remote_Task_Delete"))
                    {
                        DeleteTask(CommandMsg);
                    }
                    else if (CommandMsg[0].Equals("Remote_Task_Edit"))
                    {
                        EditTask(CommandMsg);
                    }
                    else if (CommandMsg[0].Equals("Remote_Task_Enable"))
                    {
                        EnableTask(CommandMsg);
                    }
                    else if (CommandMsg[0].Equals("Remote_Task_Disable"))
                    {
                        DisableTask(CommandMsg);
                    }
                    else if ( CommandMsg[0].Equals("AgentSleep"))
                    {
                        // The power commands act only on agents that are online at this moment.
                        // Nothing is queued for offline agents.
                        AgentSleep(CommandMsg);
                    }
                    else if (CommandMsg[0].Equals("AgentHibernate"))
                    {
                        AgentHibernate(CommandMsg);
                    }
                    else if (CommandMsg[0].Equals("AgentRestart"))
                    {
                        AgentRestart(CommandMsg);
                    }
                    else if (CommandMsg[0].Equals("AgentShutdown"))
                    {
                        AgentShutdown(CommandMsg);
                    }
                    else if (CommandMsg[0].Equals("Remote_AgentWakeup"))
                    {
                        // Wake-up and power-on share one path and differ only in the logbook
                        // action recorded.
                        AgentWakeup(CommandMsg, LogbookAction.WakeUp);
                    }
                    else if (CommandMsg[0].Equals("Remote_AgentPowerOn"))
                    {
                        AgentWakeup(CommandMsg, LogbookAction.PowerUp);
                    }
                    else if ( CommandMsg[0].Equals("Remote_HDDDiagLong") )
                    {
                        AgentHDDLongDiag(CommandMsg);
                    }
                    else if (CommandMsg[0].Equals("Remote_HDDDiagShort"))
                    {
                        AgentHDDShortDiag(CommandMsg);
                    }
                    else if (CommandMsg[0].Equals("Remote_MemDiag"))
                    {
                        AgentMemoryDiag(CommandMsg);
                    }
                    else if (CommandMsg[0].Equals("Remote_AgentDelete"))
                    {
                        List<string> mDestinationIPaddress = new List<string>();
                        // For an online agent, the delete is sent over WCF and the work item is
                        // given DeleteAgentInDictionary. For an offline agent, everything is done
                        // locally at once, and a queued DeleteAgent entry remains for the agent
                        // itself.
                        if ((agentList.TryGetValue(CommandMsg[1], out RemoteAgentInfo tmpRemoteAgentInfo)))
                        {
                            if ( tmpRemoteAgentInfo.IsOnline )
                            {
                                mDestinationIPaddress.Add(tmpRemoteAgentInfo.IPv4Address);

                                _Log.WriteLog(LogLevel.DEBUG, string.Format("Remote_AgentDelete - UUID: {0}, ComputerName: {1} is online, Address: {2}",
                                    CommandMsg[1], agentList[CommandMsg[1]].ComputerName, tmpRemoteAgentInfo.IPv4Address));

                                List<string> param = new List<string>();
                                WcfFunc_CmdA mCmdWorkItemHDDLong = new WcfFunc_CmdA(mDestinationIPaddress, _AuthKey, CommandMsg[1], agentList[CommandMsg[1]].ComputerName, "Remote_AgentDelete", param, SendMessageToClient, DeleteAgentInDictionary);
                                Thread agentHDDLongThread = new Thread(new ThreadStart(mCmdWorkItemHDDLong.doAction));
                                agentHDDLongThread.Start();
                            }
                            else
                            {
                                _Log.WriteLog(LogLevel.DEBUG, "MessageReceivedFromClient() Remote_AgentDelete - agent is offline now");

                                ITaskQueueMgr taskQueueMgr = XMLParser.TaskQueueFactory.GetTaskQueueMgr(CommDef.DBPath());
                                // The queue entry is written before the database row and table
                                // entry are removed below.
                                taskQueueMgr.Insert(new TaskQueueEntry(tmpRemoteAgentInfo.UUID, TaskQueueCategory.DeleteAgent, TaskQueueItem.DeleteAgent));
                                
                                List<string> tmpMSG = new List<string>();
                                tmpMSG.Add("Remote_AgentDeleteDone");
                                tmpMSG.Add(tmpRemoteAgentInfo.UUID);

                                IAgentMgr mAgentMgr = dBAccess.BRAVATRAFactory.CreateAgentMgr(CommDef.DBPath());
                                List<string> delUUIDList = new List<string>();
                                delUUIDList.Add(tmpRemoteAgentInfo.UUID);
                                mAgentMgr.DeleteAgent(ref delUUIDList);

                                DeleteAgentInDictionary(tmpRemoteAgentInfo.UUID);
                                if (System.IO.File.Exists(CommDef.DBPath() + "\\AssetFile\\" + tmpRemoteAgentInfo.UUID + ".xml"))
                                {
                                    System.IO.File.Delete(CommDef.DBPath() + "\\AssetFile\\" + tmpRemoteAgentInfo.UUID + ".xml");
                                    _Log.WriteLog(LogLevel.DEBUG, "[WorkItem] WcfFunc_CmdA() - Remote_AgentDelete OK - delete file ");
                                }

                                // remove from all tasks
                                TaskSchedulerXMLFactory.GetTaskScheduleXMLMgr(CommDef.DBPath()).RemoveDeletedAgent(tmpRemoteAgentInfo.UUID);

                                SendMessageToUIThread mSendMessageToUIThread = new SendMessageToUIThread(tmpMSG, SendMessageToClient);
                                Thread sendMessageToUIThread = new Thread(new ThreadStart(mSendMessageToUIThread.doAction));
                                sendMessageToUIThread.Start();
                            }
                        }
                        else
                        {
                            _Log.WriteLog(LogLevel.DEBUG, "MessageReceivedFromClient() Remote_AgentDelete - Cannot find in agentList");
                        }
                    }
                    else if (CommandMsg[0].Equals("AgentRename"))
                    {
                        List<string> mDestinationIPaddress = new List<string>();
                        // Element 2 is the new name. The local table's ComputerName is not changed
                        // here; it is updated when the agent next reports through
                        // AddAgentToDictionary. Offline agents get the rename queued as a copy of
                        // the parameter list.
                        if ((agentList.TryGetValue(CommandMsg[1], out RemoteAgentInfo tmpRemoteAgentInfo)))
                        {
                            List<string> param = new List<string>();
                            param.Add(CommandMsg[2]);
                            if ( tmpRemoteAgentInfo.IsOnline )
                            {
                                mDestinationIPaddress.Add(tmpRemoteAgentInfo.IPv4Address);

                                try
                                {
                                    WcfFunc_CmdA mCmdWorkItemHDDLong = new WcfFunc_CmdA(mDestinationIPaddress, _AuthKey, CommandMsg[1],
                                        agentList[CommandMsg[1]].ComputerName, "AgentRename", param, SendMessageToClient, DeleteAgentInDictionary);
                                    Thread agentHDDLongThread = new Thread(new ThreadStart(mCmdWorkItemHDDLong.doAction));
                                    agentHDDLongThread.Start();
                                }
                                catch (Exception exc)
                                {
                                    _Log.WriteLog(LogLevel.ERROR, string.Format("Remote_AgentRename - ExMsg: {0}, Stack: {1}",
                                        exc.Message, exc.StackTrace));
                                }
                            }
                            else
                            {
                                _Log.WriteLog(LogLevel.DEBUG, "MessageReceivedFromClient() Remote_AgentRename - agent is offline now");
                                
                                ITaskQueueMgr taskQueueMgr = XMLParser.TaskQueueFactory.GetTaskQueueMgr(CommDef.DBPath());
                                taskQueueMgr.Insert(new TaskQueueEntry(tmpRemoteAgentInfo.UUID, TaskQueueCategory.RenameAgent, TaskQueueItem.RenameAgent, new List<string>(param) ));
                            }
                        }
                        else
                        {
                            _Log.WriteLog(LogLevel.DEBUG, "MessageReceivedFromClient() Remote_AgentRename - Cannot find in agentList");
                        }
                    }
                    else if (CommandMsg[0].Equals("Remote_CreateShortcut"))
                    {
                        // Builds a shortcut through the Windows Script Host COM object. Element 1
                        // is the shortcut file path, element 2 its target, element 3 its
                        // description and element 4 its icon location. Any failure, including a
                        // short message, is logged.
                        try
                        {
                            IWshRuntimeLibrary.WshShellClass shell = new IWshRuntimeLibrary.WshShellClass();
                            IWshRuntimeLibrary.IWshShortcut shortcut = (IWshRuntimeLibrary.IWshShortcut)shell.CreateShortcut(CommandMsg[1]);
                            shortcut.TargetPath = CommandMsg[2];
                            shortcut.Description = CommandMsg[3];
                            shortcut.IconLocation = CommandMsg[4];
                            shortcut.Save();
                        }
                        catch (Exception exc)
                        {
                            _Log.WriteLog(LogLevel.ERROR, string.Format("Remote_CreateShortcut - ExMsg: {0}, Stack: {1}",
                                exc.Message, exc.StackTrace));
                        }
                    }
                    else if (CommandMsg[0].Equals("Remote_DeleteShortcut"))
                    {
                        // Deletes the file at element 1 if it exists, and logs either way.
                        try
                        {
                            _Log.WriteLog(LogLevel.DEBUG, "MessageReceivedFromClient() Remote_DeleteShortcut:" + CommandMsg[1]);
                            if (System.IO.File.Exists(CommandMsg[1]))
                            {
                                _Log.WriteLog(LogLevel.DEBUG, "MessageReceivedFromClient() Remote_DeleteShortcut - file is existed");
                                System.IO.File.Delete(CommandMsg[1]);
                            }
                            else
                            {
                                _Log.WriteLog(LogLevel.DEBUG, "MessageReceivedFromClient() Remote_DeleteShortcut - file is not existed");
                            }
                        }
                        catch (Exception exc)
                        {
                            _Log.WriteLog(LogLevel.ERROR, string.Format("Remote_CreateShortcut - ExMsg: {0}, Stack: {1}", 
                                exc.Message, exc.StackTrace));
                        }
                    }
                    else if (CommandMsg[0].Equals("Remote_UpdateListAfterImport"))
                    {
                        // After a database import, reloads the stored key into _AuthKey and adds
                        // every database agent missing from agentList as an offline managed entry.
                        // Agents already in the table keep their current state. Errors are
                        // swallowed.
                        try
                        {
                            _Log.WriteLog(LogLevel.DEBUG, "MessageReceivedFromClient() Remote_UpdateListAfterImport");
                            IMachineKey mMachineKeyMgr = dBAccess.BRAVATRAFactory.CreateMachineKey(CommDef.DBPath());
                            MachineKey machineKeyData = new MachineKey();
                            mMachineKeyMgr.GetMachineKey(ref machineKeyData);

                            _AuthKey = machineKeyData.machineKey;

                            // Read Agent from DB
                            IAgentMgr mAgentMgr = dBAccess.BRAVATRAFactory.CreateAgentMgr(CommDef.DBPath());
                            List<AgentInfo> mAgentList = new List<AgentInfo>();
                            mAgentMgr.GetAgent(ref mAgentList);

                            // 略過已存在的資料
                            foreach (AgentInfo iter in mAgentList)
                            {
                                if (!(agentList.ContainsKey(iter.UUID)))
                                {
                                    lock (agentList) agentList.Add(iter.UUID, new RemoteAgentInfo()
                                    {
                                        UUID = iter.UUID,
                                        ComputerName = iter.ComputerName,
                                        MAC = iter.MACAddress,
                                        ManagedType = Managed.Managed,
                                        LoginTime = iter.LoginTime,
                                        LogoutTime = iter.LogoutTime,
                                        IPv4Address = string.Empty, IsOnline = false,
                                    });
                                }
                            }
                        }
                        catch (Exception)
                        {

                        }
                    }
                    else if (CommandMsg[0].Equals("Remote_Update_Notification_OfflineSetting"))
                    {
                        // TryParse sets its out value to 0 on failure, so the fallback must be
                        // reassigned. For example, "abc" leaves 0 and is then set to 3, while "5"
                        // stores 5.
                        try
                        {
                            int offlineTimeout = 3;
                            if ( !int.TryParse(CommandMsg[1], out offlineTimeout) )
                            {
                                offlineTimeout = 3;
                            }
                            CommFunc.SetLocalMachineRegistry(CommDef._RegPath, CommDef._RegKey_Notification_OfflineTimeout, offlineTimeout);
                        }
                        catch (Exception exc)
                        {
                            _Log.WriteLog(LogLevel.ERROR, "MessageReceivedFromClient() - Remote_Update_Notification_OfflineSetting: " + exc.Message + " " + exc.Source);
                        }
                    }
                    else if (CommandMsg[0].Equals("Remote_Update_Notification_SWLicenseOverdue"))
                    {
                        // Same parse-and-store pattern as the offline setting, with 3 as the
                        // fallback for unparseable input.
                        try
                        {
                            int swLicenseOverdueTimeout = 3;
                            if (!int.TryParse(CommandMsg[1], out swLicenseOverdueTimeout))
                            {
                                swLicenseOverdueTimeout = 3;
                            }
                            CommFunc.SetLocalMachineRegistry(CommDef._RegPath, CommDef._RegKey_Notification_SWLicenseOverdue, swLicenseOverdueTimeout);
                        }
                        catch (Exception exc)
                        {
                            _Log.WriteLog(LogLevel.ERROR, "MessageReceivedFromClient() - Remote_Update_Notification_SWLicenseOverdue: " + exc.Message + " " + exc.Source);
                        }
                    }
                    else if (CommandMsg[0].Equals("Remote_Update_Notification_FirstBootTimeOverdue"))
                    {
                        // The fallback here is 1 rather than 3.
                        try
                        {
                            int fbTimeout = 1;
                            if (!int.TryParse(CommandMsg[1], out fbTimeout))
                            {
                                fbTimeout = 1;
                            }
                            CommFunc.SetLocalMachineRegistry(CommDef._RegPath, CommDef._RegKey_Notification_FirstBootOverdue, fbTimeout);
                        }
                        catch (Exception exc)
                        {
                            _Log.WriteLog(LogLevel.ERROR, "MessageReceivedFromClient() - Remote_Update_Notification_FirstBootTimeOverdue: " + exc.Message + " " + exc.Source);
                        }
                    }
                    else if (CommandMsg[0].Equals("Remote_Update_ProgramPref_AutoLockTimeout"))
                    {
                        // Unparseable input stores 0. Because TryParse already leaves 0 on
                        // failure, the reassignment below does not change the value.
                        try
                        {
                            int autoLockTimeout = 0;
                            if (!int.TryParse(CommandMsg[1], out autoLockTimeout))
                            {
                                autoLockTimeout = 0;
                            }
                            CommFunc.SetLocalMachineRegistry(CommDef._RegPath, CommDef._RegKey_LockProgram_Idle, autoLockTimeout);
                        }
                        catch (Exception exc)
                        {
                            _Log.WriteLog(LogLevel.ERROR, "MessageReceivedFromClient() - Remote_Update_ProgramPref_AutoLockTimeout: " + exc.Message + " " + exc.Source);
                        }
                    }
                    else if (CommandMsg[0].Equals("Remote_Update_ProgramPref_LockProgram_Timeout"))
                    {
                        // Same pattern with 0 as the fallback, written to the lock-timeout
                        // registry value.
                        try
                        {
                            int lockProgramTimeout = 0;
                            if (!int.TryParse(CommandMsg[1], out lockProgramTimeout))
                            {
                                lockProgramTimeout = 0;
                            }
                            CommFunc.SetLocalMachineRegistry(CommDef._RegPath, CommDef._RegKey_LockProgram_Timeout, lockProgramTimeout);
                        }
                        catch (Exception exc)
                        {
                            _Log.WriteLog(LogLevel.ERROR, "MessageReceivedFromClient() - Remote_Update_ProgramPref_LockProgram_Timeout: " + exc.Message + " " + exc.Source);
                        }
                    }
                    else if (CommandMsg[0].Equals("Remote_Update_ProgramPref_AutoLockSuspend"))
                    {
                        // Same pattern with 0 as the fallback, written to the lock-resume registry
                        // value.
                        try
                        {
                            int autoLockResume = 0;
                            if (!int.TryParse(CommandMsg[1], out autoLockResume))
                            {
                                autoLockResume = 0;
                            }
                            CommFunc.SetLocalMachineRegistry(CommDef._RegPath, CommDef._RegKey_LockProgram_Resume, autoLockResume);
                        }
                        catch (Exception exc)
                        {
                            _Log.WriteLog(LogLevel.ERROR, "MessageReceivedFromClient() - Remote_Update_ProgramPref_AutoLockSuspend: " + exc.Message + " " + exc.Source);
                        }
                    }
                    else if (CommandMsg[0].Equals("CancelPair"))
                    {
                        // The outer branch already ensures at least one element, so this test is
                        // always true. A message without element 1 throws when the event name is
                        // built and is logged by the outer catch.
                        if (CommandMsg.Count > 0)
                        {
                            string pairEventName = CommDef.GetCancelPairingEventString(CommandMsg[1]);
                            try
                            {
                                bool bEventCreated = false;
                                // Opens the named manual-reset event, or creates it unset, then
                                // sets it. Any thread in this session waiting on the same name is
                                // released, and it stays signalled until reset.
                                EventWaitHandle eventWaitHandle = new EventWaitHandle(false, EventResetMode.ManualReset, pairEventName, out bEventCreated);

                                if (bEventCreated)
                                {
                                    _Log.WriteLog(LogLevel.DEBUG, string.Format("MessageReceivedFromClient - Remote_CancelPair Create a new event - {0}", pairEventName));
                                }
                                else
                                {
                                    _Log.WriteLog(LogLevel.DEBUG, string.Format("MessageReceivedFromClient - Remote_CancelPair Get an event - {0}", pairEventName));
                                }

                                if (eventWaitHandle.Set())
                                {
                                    _Log.WriteLog(LogLevel.DEBUG, string.Format("MessageReceivedFromClient - Remote_CancelPair Set {0} event success", pairEventName));
                                }
                                else
                                {
                                    _Log.WriteLog(LogLevel.DEBUG, string.Format("MessageReceivedFromClient - Remote_CancelPair Set {0} event failed", pairEventName));
                                }
                            }
                            catch (Exception exc)
                            {
                                _Log.WriteLog(LogLevel.ERROR, string.Format("MessageReceivedFromClient - Remote_CancelPair - Event: {0}, ExMsg: {1}, Stack: {2}",
                                    pairEventName, exc.Message, exc.StackTrace));
                            }
                        }
                        
                    }
                    else if (CommandMsg[0].Equals("Remote_AgentAssetTag_Change"))
                    {
                        SetAssetTag(CommandMsg);
                    }
                    else if (CommandMsg[0].Equals("Remote_ImportCert"))
                    {
                        // The whole message goes to the certificate work items, which parse their
                        // own arguments and report through SendMessageToClient.
                        ImportCertWorkItem importCertWorkItem = new ImportCertWorkItem(CommandMsg, SendMessageToClient);
                        Thread importCertThread = new Thread(new ThreadStart(importCertWorkItem.doAction));
                        importCertThread.Start();
                    }
                    else if (CommandMsg[0].Equals("Remote_GetCertDate"))
                    {
                        GetCertDateWorkItem getCertDateWorkItem = new GetCertDateWorkItem(CommandMsg, SendMessageToClient);
                        Thread getCertDateThread = new Thread(new ThreadStart(getCertDateWorkItem.doAction));
                        getCertDateThread.Start();
                    }
                }
            }
            catch (Exception exc)
            {
                _Log.WriteLog(LogLevel.ERROR, "MessageReceivedFromClient(): " + exc.Message + " " + exc.Source);
            }
        }

        /// <summary>
        /// Delivers a string list to the UI's remoting object at the fixed client URL. This is
        /// attempted only while the UI is flagged open. Activator.GetObject builds a proxy without
        /// contacting the UI, so failures show up as exceptions from the call itself. Each failure
        /// waits 100 ms and retries, up to 100 times (about 10 s), and the first success ends the
        /// loop. Callers run it on their own threads because of that delay.
        /// </summary>
        public void SendMessageToClient(List<string> msg)
        {
            try
            {
                if ( bUIOpenState == true )
                {
                    _Log.WriteLog(LogLevel.DEBUG, "SendMessageToClient() - UI is Open, try to get object");
                    for (int i = 0; i < 100; i++)
                    {
                        try
                        {
                            // The UI side must listen on an IPC port with this exact name and
                            // publish its object under the URI "Client".
                            rmobj_Client = (RomoteObjClt)Activator.GetObject(typeof(RomoteObjClt), "ipc://SMB IT Console ClientToServer Channel/Client");
                            if (rmobj_Client != null)
                            {
                                _Log.WriteLog(LogLevel.DEBUG, "SendMessageToClient() - rmobj_Client is not null, send");
                                rmobj_Client.SendMessageToClient(msg);
                                break;
                            }
                            else
                            {
                                _Log.WriteLog(LogLevel.DEBUG, "SendMessageToClient() - rmobj_Client is null, wait 100 ms");
                                Thread.Sleep(100);
                            }
                        }
                        catch (System.Exception exc)
                        {
                            _Log.WriteLog(LogLevel.ERROR, string.Format("SendMessageToClient() - Msg: {0}, Stack: {1}", 
                                exc.Message, exc.StackTrace));
                            Thread.Sleep(100);
                        }
                    }
                }
                else
                {
                    _Log.WriteLog(LogLevel.DEBUG, "SendMessageToClient() - UI is Close, do nop");
                }
            }
            catch (Exception exc)
            {
                _Log.WriteLog(LogLevel.ERROR, string.Format("SendMessageToClient() Msg: {0}, Stack: {1}", exc.Message, exc.StackTrace));
            }
        }

        /// <summary>
        /// Passes the live unmanaged table. Remoting serialises it at call time, so later changes
        /// are not seen by the UI.
        /// </summary>
        private void SendUnmanageListToClient()
        {
            SendOnlineMessageToClient(UnManagedagentList);
        }

        /// <summary>
        /// Sends an agent table to the UI with the same 100-attempt, 100 ms retry as
        /// SendMessageToClient. The open flag is checked again just before each call, so if the UI
        /// closes during the retries the loop stops without sending.
        /// </summary>
        private void SendOnlineMessageToClient(SortedDictionary<string, RemoteAgentInfo> AgentDictionary)
        {
            try
            {
                if ( bUIOpenState )
                {
                    _Log.WriteLog(LogLevel.DEBUG, "SendOnlineMessageToClient() - UI is Open, try to get object");

                    for (int i = 0; i < 100; i++)
                    {
                        try
                        {
                            rmobj_Client = (RomoteObjClt)Activator.GetObject(typeof(RomoteObjClt), "ipc://SMB IT Console ClientToServer Channel/Client");
                            if (rmobj_Client != null)
                            {
                                _Log.WriteLog(LogLevel.DEBUG, "SendOnlineMessageToClient() - rmobj_Client is not null, send");
                                if (bUIOpenState)
                                {
                                    rmobj_Client.SendMessageToClient(AgentDictionary);
                                }
                                break;
                            }
                            else
                            {
                                _Log.WriteLog(LogLevel.DEBUG, "SendOnlineMessageToClient() - rmobj_Client is null, wait 1s");
                                Thread.Sleep(100);
                            }
                        }
                        catch (Exception exc)
                        {
                            _Log.WriteLog(LogLevel.ERROR, string.Format("SendOnlineMessageToClient() - Msg: {0}, Stack: {1}", 
                                exc.Message, exc.StackTrace));
                            Thread.Sleep(100);
                        }
                    }
                }
                else
                {
                    _Log.WriteLog(LogLevel.DEBUG,"SendOnlineMessageToClient() - UI is Close, do nop");
                }
            }
            catch (Exception exc)
            {
                _Log.WriteLog(LogLevel.ERROR, string.Format("SendOnlineMessageToClient Msg: {0}, {1}", exc.Message, exc.StackTrace));
            }
        }
        #endregion Remoting

        #region Data Handling
        /// <summary>
        /// For Managed, only existing entries are updated, so an unknown managed UUID is ignored;
        /// AddManagedAgentToDictionaryForce covers that case. An Online logbook entry is written
        /// only on an offline-to-online change. Queued tasks are checked on every report, even when
        /// the agent was already online. For UnManaged, the entry is updated or added. Any other
        /// state does nothing.
        /// </summary>
        public void AddAgentToDictionary(Managed managestate, RemoteAgentInfo remotedata)
        {
            _Log.WriteLog(LogLevel.DEBUG, string.Format("AddAgentToDictionary() Start UUID: {0}", remotedata.UUID));
            if (managestate == Managed.Managed)
            {
                _Log.WriteLog(LogLevel.DEBUG, string.Format("AddAgentToDictionary() Managed UUID: {0}", remotedata.UUID));
                if (agentList.ContainsKey(remotedata.UUID))
                {
                    _Log.WriteLog(LogLevel.DEBUG, string.Format("AddAgentToDictionary() agentList contain Managed UUID: {0}", remotedata.UUID));
                    // write an online log for this agent
                    if ( agentList[remotedata.UUID].IsOnline == false)
                    {
                        _Log.WriteLog(LogLevel.DEBUG, string.Format("AddAgentToDictionary() agentList contain Managed UUID: {0} is offline original, write online log", remotedata.UUID));

                        ILogbook mLogbookMgr = LogbookFactory.GetLogbookMgr(CommDef.DBPath());

                        // Log
                        LogbookEntry tmpLogbookEntry =
                                new LogbookEntry(DateTime.Now,  remotedata.UUID,agentList[remotedata.UUID].ComputerName,
                                    LogbookAction.Online, LogbookResult.Succeed);
                        try
                        {
                            mLogbookMgr.Insert(tmpLogbookEntry);
                        }
                        catch (Exception exc)
                        {
                            _Log.WriteLog(LogLevel.ERROR, string.Format("AddAgentToDictionary - ILogbook.Insert() ExMsg: {0}, Stack: {1}", exc.Message, exc.StackTrace));
                        }
                    }

                    // Fields are updated in place on the shared object, so threads holding it,
                    // such as a UI send in progress, see the new values. LogoutTime is left as it
                    // was.
                    agentList[remotedata.UUID].ComputerName = remotedata.ComputerName;
                    agentList[remotedata.UUID].MAC = remotedata.MAC;
                    agentList[remotedata.UUID].IPv4Address = remotedata.IPv4Address;
                    agentList[remotedata.UUID].IsOnline = true;
                    agentList[remotedata.UUID].ManagedType = managestate;
                    agentList[remotedata.UUID].LoginTime = remotedata.LoginTime;

                    // Runs after IsOnline is set true, so the queue work item's
                    // GetOnlineStatusOfManagedAgent checks see the agent as online.
                    CheckTaskQueue(remotedata.UUID);
                }
            }
            else if (managestate == Managed.UnManaged)
            {
                _Log.WriteLog(LogLevel.DEBUG, string.Format("AddAgentToDictionary() UnManaged UUID: {0}", remotedata.UUID));
                // The update path changes the existing object without taking the lock; only the
                // Add below takes it.
                if (UnManagedagentList.ContainsKey(remotedata.UUID))
                {
                    UnManagedagentList[remotedata.UUID].ComputerName = remotedata.ComputerName;
                    UnManagedagentList[remotedata.UUID].MAC = remotedata.MAC;
                    UnManagedagentList[remotedata.UUID].IPv4Address = remotedata.IPv4Address;
                    UnManagedagentList[remotedata.UUID].IsOnline = true;
                    UnManagedagentList[remotedata.UUID].ManagedType = managestate;
                    UnManagedagentList[remotedata.UUID].LoginTime = remotedata.LoginTime;
                }
                else
                {
                    lock (UnManagedagentList) UnManagedagentList.Add(remotedata.UUID, new RemoteAgentInfo()
                    {
                        UUID = remotedata.UUID,
                        ComputerName = remotedata.ComputerName,
                        IPv4Address = remotedata.IPv4Address,
                        IsOnline = true,
                        MAC = remotedata.MAC,
                        ManagedType = managestate,
                        LoginTime = remotedata.LoginTime,
                    });
                }
            }
        }

        /// <summary>
        /// Adds a managed entry only when the UUID is missing, copying the given IsOnline value,
        /// and writes an Online logbook entry and starts a queue check even if that value is false.
        /// An existing UUID leaves the table unchanged and only logs.
        /// </summary>
        public void AddManagedAgentToDictionaryForce(RemoteAgentInfo remotedata)
        {
            _Log.WriteLog(LogLevel.DEBUG, string.Format("AddManagedAgentToDictionaryForce() Start UUID: {0}", remotedata.UUID));

            if (!agentList.ContainsKey(remotedata.UUID))
            {
                _Log.WriteLog(LogLevel.DEBUG, string.Format("AddManagedAgentToDictionaryForce() didn't contain UUID: {0}, force to add", remotedata.UUID));

                lock (agentList) agentList.Add(remotedata.UUID, new RemoteAgentInfo()
                {
                    UUID = remotedata.UUID,
                    ComputerName = remotedata.ComputerName,
                    IPv4Address = remotedata.IPv4Address,
                    IsOnline = remotedata.IsOnline,
                    MAC = remotedata.MAC,
                    ManagedType = Managed.Managed,
                    LoginTime = remotedata.LoginTime,
                    LogoutTime = remotedata.LogoutTime,
                });

                // write an online log for this agent
                _Log.WriteLog(LogLevel.DEBUG, string.Format("AddManagedAgentToDictionaryForce() agentList contain Managed UUID: {0} is offline original, write online log", remotedata.UUID));

                ILogbook mLogbookMgr = LogbookFactory.GetLogbookMgr(CommDef.DBPath());

                // Log
                LogbookEntry tmpLogbookEntry =
                        new LogbookEntry(DateTime.Now, remotedata.UUID, agentList[remotedata.UUID].ComputerName,
                            LogbookAction.Online, LogbookResult.Succeed);
                try
                {
                    mLogbookMgr.Insert(tmpLogbookEntry);
                }
                catch (Exception exc)
                {
                    _Log.WriteLog(LogLevel.ERROR, string.Format("AddManagedAgentToDictionaryForce - ILogbook.Insert() ExMsg: {0}, Stack: {1}", exc.Message, exc.StackTrace));
                }

                CheckTaskQueue(remotedata.UUID);
            }

            _Log.WriteLog(LogLevel.DEBUG, string.Format("AddManagedAgentToDictionaryForce() End: {0}", remotedata.UUID));
        }

        /// <summary>
        /// Removes the UUID from the managed table, the uncertified list and the diagnosis list.
        /// The unmanaged table is not touched. Errors are logged.
        /// </summary>
        public void DeleteAgentInDictionary(string strUUID)
        {
            try
            {
                if (agentList.ContainsKey(strUUID))
                {
                    lock (agentList) agentList.Remove(strUUID);
                }

                if (UnCertificatedUUIDList.Contains(strUUID))
                {
                    UnCertificatedUUIDList.Remove(strUUID);
                }
                RemoveDiagnosisUUID(strUUID);
            }
            catch (Exception e)
            {
                _Log.WriteLog(LogLevel.ERROR, string.Format("DeleteAgentInDictionary() ExMsg: {0}", e.ToString()));
            }
        }

        /// <summary>
        /// Passed to work items as a callback so they can re-check an agent's live online state
        /// while they run. An unknown UUID counts as offline.
        /// </summary>
        public bool GetOnlineStatusOfManagedAgent( string strUUID )
        {
            if (agentList.ContainsKey(strUUID) == false)
            {
                _Log.WriteLog(LogLevel.DEBUG, string.Format("GetOnlineStatusOfManagedAgent() - {0} is not in agentList, return false", strUUID));
                return false;
            }
            else
            {
                _Log.WriteLog(LogLevel.DEBUG, string.Format("GetOnlineStatusOfManagedAgent() - {0} is in agentList, return {1}", strUUID, agentList[strUUID].IsOnline));
                return agentList[strUUID].IsOnline;
            }
        }

        /// <summary>
        /// Wraps the given object itself, not a copy, in a one-entry table for the UI.
        /// </summary>
        public void SendAgentsToUI(RemoteAgentInfo remotedata)
        {
            SortedDictionary<string, RemoteAgentInfo> AgentList = new SortedDictionary<string, RemoteAgentInfo>();
            AgentList.Add(remotedata.UUID, remotedata);
            SendOnlineMessageToClient(AgentList);
        }

        /// <summary>
        /// Searches managed agents first, then unmanaged, and returns null if neither holds the
        /// UUID. The result is the live table object, not a copy.
        /// </summary>
        public RemoteAgentInfo GetAgentInfoInServiceByUUID(string strUUID)
        {
            RemoteAgentInfo result = null;
            if (agentList.ContainsKey(strUUID))
            {
                result = agentList[strUUID];
            }
            else if (UnManagedagentList.ContainsKey(strUUID))
            {
                result = UnManagedagentList[strUUID];
            }

            return result;
        }

        /// <summary>
        /// Changes the online flag of a managed agent only; an unknown UUID is logged and ignored.
        /// An Offline logbook entry is written only on a true-to-false change. A false-to-true
        /// change writes no logbook entry here; AddAgentToDictionary does that.
        /// </summary>
        public void UpdateOnlineStatus(string strUUID, bool online)
        {
            _Log.WriteLog(LogLevel.DEBUG, string.Format("UpdateOnlineStatus() UUID: {0}, onlineStatus: {1}", strUUID, online));
            if (agentList.ContainsKey(strUUID))
            {
                _Log.WriteLog(LogLevel.DEBUG, string.Format("UpdateOnlineStatus() agentList contain UUID: {0}", strUUID));
                _Log.WriteLog(LogLevel.DEBUG, string.Format("UpdateOnlineStatus() UUID: {0}, ComputerName: {1} Online Status Changed {2} -> {3}", strUUID, agentList[strUUID].ComputerName,
                        agentList[strUUID].IsOnline, online));

                if ( (agentList[strUUID].IsOnline == true) && (online == false) )
                {
                    // write offline log
                    _Log.WriteLog(LogLevel.DEBUG, "UpdateOnlineStatus() online status update from online -> offline, write offline log");

                    // Log
                    LogbookEntry tmpLogbookEntry =
                            new LogbookEntry(DateTime.Now,  strUUID, agentList[strUUID].ComputerName,
                                LogbookAction.Offline, LogbookResult.Succeed);
                    try
                    {
                        ILogbook mLogbookMgr = LogbookFactory.GetLogbookMgr(CommDef.DBPath());
                        mLogbookMgr.Insert(tmpLogbookEntry);
                    }
                    catch (Exception exc)
                    {
                        _Log.WriteLog(LogLevel.ERROR, string.Format("UpdateOnlineStatus() - ILogbook.Insert() ExMsg: {0}, Stack: {1}", exc.Message, exc.StackTrace));
                    }
                }
                else
                {
                    _Log.WriteLog(LogLevel.DEBUG, "UpdateOnlineStatus() online status is NOT update from online -> offline, write offline log");
                }

                agentList[strUUID].IsOnline = online;
            }
            else
            {
                _Log.WriteLog(LogLevel.DEBUG, string.Format("UpdateOnlineStatus() agentList didn't contain UUID: {0}", strUUID));
            }
        }

        /// <summary>
        /// Copies each field of the current entry into a new object so the UI gets a snapshot
        /// rather than the live object. An unknown UUID sends nothing.
        /// </summary>
        public void UpdateUIOnlineStatusCallback(string strUUID)
        {
            if (agentList.ContainsKey(strUUID))
            {
                SortedDictionary<string, RemoteAgentInfo> AgentList = new SortedDictionary<string, RemoteAgentInfo>();
                RemoteAgentInfo remoteDevice = new RemoteAgentInfo()
                {
                    UUID = strUUID,
                    ComputerName = agentList[strUUID].ComputerName,
                    IPv4Address = agentList[strUUID].IPv4Address,
                    IsOnline = agentList[strUUID].IsOnline,
                    MAC = agentList[strUUID].MAC,
                    ManagedType = agentList[strUUID].ManagedType,
                    LoginTime = agentList[strUUID].LoginTime,
                    LogoutTime = agentList[strUUID].LogoutTime,
                };
                AgentList.Add(strUUID, remoteDevice);
                SendOnlineMessageToClient(AgentList);
            }
        }

        /// <summary>
        /// Contains before Add keeps each UUID at most once in the list.
        /// </summary>
        public void AddToUnCertificateList(string strUUID)
        {
            if (!UnCertificatedUUIDList.Contains(strUUID))
            {
                UnCertificatedUUIDList.Add(strUUID);
            }
        }

        public bool IsExistedInUnCertificateList(string strUUID)
        {
            return UnCertificatedUUIDList.Contains(strUUID);
        }

        public bool IsManagedAgent(string strUUID)
        {
            bool result = agentList.ContainsKey(strUUID);
            if (result)
            {
                _Log.WriteLog(LogLevel.DEBUG, string.Format("IsManagedAgent({0}) managed", strUUID));
            }
            else
            {
                _Log.WriteLog(LogLevel.DEBUG, string.Format("IsManagedAgent({0}) NOT managed", strUUID));
            }
            return result;
        }

        /// <summary>
        /// Called when a WCF diagnosis ends, and from DeleteAgentInDictionary. After it runs, a new
        /// diagnosis trap for the UUID is accepted again.
        /// </summary>
        public void RemoveDiagnosisUUID(string strUUID)
        {
            try
            {
                if ( DiagnosisUUIDList.Contains(strUUID) )
                {
                    DiagnosisUUIDList.Remove(strUUID);
                }
            }
            catch
            {
            }
        }
        #endregion Date Handling

        /// <summary>
        /// Opens the service's registry key for writing, creates it if missing and stores the value
        /// as a string. Failures are logged.
        /// </summary>
        private void SaveReg(string key, string value)
        {
            _Log.WriteLog(LogLevel.DEBUG, "[Service1] SaveReg(), key:" + key + ",value:" + value);
            try
            {
                Microsoft.Win32.RegistryKey mKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(CommDef._RegPath, true);
                if (mKey == null)
                    mKey = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(CommDef._RegPath);

                mKey.SetValue(key, value);
                mKey.Close();
            }
            catch (Exception e)
            {
                _Log.WriteLog(LogLevel.ERROR, "[Service1] SaveReg():" + e.Message);
            }
        }

        /// <summary>
        /// Promotes an unmanaged agent. A clone is stored in agentList, replacing any existing
        /// entry, and marked Managed. The unmanaged entry is then flagged offline and the whole
        /// unmanaged table is sent to the UI before the entry is removed. Sending after the removal
        /// would leave the entry out of that message. The clone is taken before the flag changes,
        /// so the managed copy keeps IsOnline true if the agent was online.
        /// </summary>
        private void MoveUnmanageddToManaged(string strUUID)
        {
            _Log.WriteLog(LogLevel.DEBUG, "MoveUnmanageddToManaged() Run");
            if (UnManagedagentList.ContainsKey(strUUID))
            {
                _Log.WriteLog(LogLevel.DEBUG, string.Format("MoveUnmanageddToManaged() {0} is existed in UnManagedagentList", strUUID));
                if (agentList.ContainsKey(strUUID))
                {
                    lock (agentList) agentList[strUUID] = (RemoteAgentInfo) UnManagedagentList[strUUID].Clone();
                }
                else
                {
                    lock (agentList) agentList.Add(strUUID, (RemoteAgentInfo)UnManagedagentList[strUUID].Clone());
                }
                agentList[strUUID].ManagedType = Managed.Managed;

                // send offline info to UI
                try
                {
                    UnManagedagentList[strUUID].IsOnline = false;

                    SendOnlineMessageToClient(UnManagedagentList);
                }
                catch
                {

                }

                lock (UnManagedagentList) UnManagedagentList.Remove(strUUID);
            }
            else
            {
                _Log.WriteLog(LogLevel.DEBUG, string.Format("MoveUnmanageddToManaged() {0} is NOT existed in UnManagedagentList", strUUID));
            }
        }

        /// <summary>
        /// Stores the given object itself, not a clone, as the managed entry and removes the UUID
        /// from the unmanaged table without telling the UI, unlike MoveUnmanageddToManaged. Later
        /// changes the caller makes to remoteData therefore show up in agentList.
        /// </summary>
        private void CopyAgentDataIntoManaged(RemoteAgentInfo remoteData)
        {
            _Log.WriteLog(LogLevel.DEBUG, "CopyAgentDataIntoManaged() Run");
            if (UnManagedagentList.ContainsKey(remoteData.UUID))
            {
                _Log.WriteLog(LogLevel.DEBUG, string.Format("CopyAgentDataIntoManaged() {0} is existed in UnManagedagentList", remoteData.UUID));
                lock (UnManagedagentList) UnManagedagentList.Remove(remoteData.UUID);
            }
            else
            {
                _Log.WriteLog(LogLevel.DEBUG, string.Format("CopyAgentDataIntoManaged() {0} is NOT existed in UnManagedagentList", remoteData.UUID));
            }

            if (agentList.ContainsKey(remoteData.UUID))
            {
                _Log.WriteLog(LogLevel.DEBUG, string.Format("CopyAgentDataIntoManaged() {0} is existed in agentList", remoteData.UUID));
                lock (agentList) agentList[remoteData.UUID] = remoteData;
            }
            else
            {
                _Log.WriteLog(LogLevel.DEBUG, string.Format("CopyAgentDataIntoManaged() {0} is existed in agentList", remoteData.UUID));
                lock (agentList) agentList.Add(remoteData.UUID, remoteData);
            }
            agentList[remoteData.UUID].ManagedType = Managed.Managed;
        }

        /// <summary>
        /// Passed to CheckAssetWorkItem so an SNMP report can start the add flow itself. It sends
        /// the stored mail settings as [address, password, SMTP server, port] and ends with true,
        /// whereas AgentAdd ends with false and takes the UUID from the UI message.
        /// </summary>
        private void AddManagedAgent(RemoteAgentInfo agentInfo)
        {
            _Log.WriteLog(LogLevel.DEBUG, "AddManagedAgent()");

            try
            {
                MailSetting remoteSetting = new MailSetting();
                IEmailSetting mEmailSettingMgr = BRAVATRAFactory.CreateMailSetting(CommDef.DBPath());
                mEmailSettingMgr.Get(ref remoteSetting);

                List<string> mailSettingList = new List<string>();
                mailSettingList.Add(remoteSetting.Address);
                mailSettingList.Add(remoteSetting.Password);
                mailSettingList.Add(remoteSetting.SMTPServer);
                mailSettingList.Add(remoteSetting.Port);
                AddNewAgent mAddNewAgent = new AddNewAgent(agentInfo.UUID, agentInfo.IPv4Address, _AuthKey, agentInfo.MAC,
                    agentInfo.ComputerName, mailSettingList, SendMessageToClient, MoveUnmanageddToManaged,
                    UpdateOnlineStatus, agentInfo, CopyAgentDataIntoManaged, SendAgentsToUI, UpdateUIOnlineStatusCallback,
                    AddToUnCertificateList, IsExistedInUnCertificateList, true);
                Thread AddNewAgentThread = new Thread(new ThreadStart(mAddNewAgent.doAction));
                AddNewAgentThread.Start();
            }
            catch (Exception e)
            {
                _Log.WriteLog(LogLevel.ERROR, "AddManagedAgent():" + e.Message);
            }
            _Log.WriteLog(LogLevel.DEBUG, "AddManagedAgent() End");
        }

        /// <summary>
        /// Drains queued tasks for an agent on a new thread. The work item gets a clone of the
        /// entry plus GetOnlineStatusOfManagedAgent so it can check whether the agent is still
        /// online. The UUID must be in agentList or the indexer throws; both callers call it only
        /// after confirming or adding the entry.
        /// </summary>
        private void CheckTaskQueue(string strUUID)
        {
            _Log.WriteLog(LogLevel.DEBUG, string.Format("CheckTaskQueue({0}) Start", strUUID));
            CheckQueueWorkItem mCheckQueueWorkItem = new CheckQueueWorkItem(_AuthKey, 
                (RemoteAgentInfo)agentList[strUUID].Clone(), GetOnlineStatusOfManagedAgent);
            Thread threadSendQueue = new Thread(new ThreadStart(mCheckQueueWorkItem.doAction));
            threadSendQueue.Start();
            _Log.WriteLog(LogLevel.DEBUG, string.Format("CheckTaskQueue({0}) End", strUUID));
        }

        #region SNMP
        /// <summary>
        /// Sends an SNMP v1 trap with one varbind whose text is "Console online". Errors are
        /// swallowed, and nothing is sent while the SNMP agent is null.
        /// </summary>
        private void SendSNMPConsoleOnline()
        {
            _Log.WriteLog(LogLevel.DEBUG, "SendSNMPConsoleOnline()");
            try
            {
                if (_SNMPagent != null)
                {
                    VbCollection AgentStateColl = new VbCollection();
                    AgentStateColl.Add("1.3.6.1.2.1.1.1.0", "Console online");
                    _SNMPagent.SendV1Trap(AgentStateColl);
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Reports a WCF diagnosis result as a trap carrying the UUID, the diagnosis ID and a
        /// result string. Result values other than the three named ones are sent as
        /// WCFFailed_Others.
        /// </summary>
        private void SendDiagnosisWCFCheck(string strUUID, string strSNMPID, DiagnosisWCFResult dWCFResult)
        {
            _Log.WriteLog(LogLevel.DEBUG, "SendDiagnosisWCFCheck()");
            try
            {
                if (_SNMPagent != null)
                {
                    VbCollection DiagnosisWCFCheckColl = new VbCollection();
                    DiagnosisWCFCheckColl.Add("1.3.6.1.2.1.1.1.0", "Check_WCF_ConoleToAgent");
                    DiagnosisWCFCheckColl.Add("1.3.6.1.2.1.2.2.0", strUUID);
                    DiagnosisWCFCheckColl.Add("1.3.6.1.2.1.2.6.0", strSNMPID);

                    string sRet = "WCFFailed_Others";
                    if (dWCFResult == DiagnosisWCFResult.WCFSucess)
                    {
                        sRet = "WCFSuccess";
                    }
                    else if (dWCFResult == DiagnosisWCFResult.WCFFailed_Certificate)
                    {
                        sRet = "WCFFailed_Certificate";
                    }
                    else if (dWCFResult == DiagnosisWCFResult.WCFFailed_Firewall)
                    {
                        sRet = "WCFFailed_Firewall";
                    }

                    DiagnosisWCFCheckColl.Add("1.3.6.1.2.1.2.3.0", sRet);

                    _SNMPagent.SendV1Trap(DiagnosisWCFCheckColl);
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Dispatches each incoming trap on the text of its first varbind. "Agent online" starts
        /// the asset check, which calls back into most table methods. The two Check_ texts start
        /// SNMP or WCF diagnoses. "Console online" and any other text are only logged, and a trap
        /// with no varbinds is ignored. Exceptions are swallowed.
        /// </summary>
        public void SNMPCallback(SnmpV1TrapPacket packet)
        {
            _Log.WriteLog(LogLevel.DEBUG, "SNMPCallback() - Start");
            try
            {
                if (packet.VbCount > 0)
                {
                    if (packet.VbList[0].Value.Equals("Agent online"))
                    {
                        _Log.WriteLog(LogLevel.DEBUG, string.Format("SNMPCallback() - {0}", packet.VbList[0].Value));

                        // Every "Agent online" trap starts a new thread, so an agent reporting
                        // again before an earlier check ends has two checks running at once.
                        CheckAssetWorkItem checkAssetWorkItem = new CheckAssetWorkItem(_AuthKey, SendMessageToClient, packet,
                            AddAgentToDictionary, SendAgentsToUI, UpdateOnlineStatus, SendUnmanageListToClient, GetOnlineStatusOfManagedAgent, 
                            AddManagedAgent, UpdateUIOnlineStatusCallback, 
                            AddToUnCertificateList, IsExistedInUnCertificateList, IsManagedAgent 
                            ,AddManagedAgentToDictionaryForce, MoveUnmanageddToManaged, CopyAgentDataIntoManaged
                            );
                        Thread checkAssetThread = new Thread(new ThreadStart(checkAssetWorkItem.doAction));
                        checkAssetThread.Start();
                    }
                    else if (packet.VbList[0].Value.Equals("Console online"))
                    {
                        _Log.WriteLog(LogLevel.DEBUG, string.Format("SNMPCallback() - {0} <==|==> {1}", 
                            packet.VbList[0].Value, packet.VbList[0].Value));
                    }
                    else if (packet.VbList[0].Value.Equals("Check_SNMP_AgentToConole"))
                    {
                        _Log.WriteLog(LogLevel.DEBUG, string.Format("SNMPCallback() - {0}", packet.VbList[0].Value));

                        string UUID = string.Empty;
                        string SNMPID = string.Empty;
                        
                        // With fewer than three varbinds, the reply still goes out three times
                        // with an empty UUID and ID.
                        if (packet.VbCount > 2)
                        {
                            UUID = packet.VbList[1].Value;
                            SNMPID = packet.VbList[2].Value;
                            _Log.WriteLog(LogLevel.DEBUG, string.Format("SNMPCallback() - packet.VbCount > 2, agentUUID: {0}, SNMPID: {1}", UUID, SNMPID));
                        }

                        DiagnosisSNMPCheck mDiagnosisSNMPCheck = new DiagnosisSNMPCheck(UUID, SNMPID, ref _SNMPagent, ref _Log);
                        Thread SNMPCheckThread = new Thread(new ThreadStart(mDiagnosisSNMPCheck.doAction));
                        SNMPCheckThread.Start();
                    }
                    else if (packet.VbList[0].Value.Equals("Check_WCF_AgentToConole"))
                    {
                        _Log.WriteLog(LogLevel.DEBUG, string.Format("SNMPCallback() - {0}", packet.VbList[0].Value));

                        // Needs at least four varbinds: [1] UUID, [2] IP address, [3] diagnosis
                        // ID. Shorter traps are ignored.
                        if (packet.VbCount > 3)
                        {
                            // SNMP diag 容易多重執行，這邊要check...
                            if (!DiagnosisUUIDList.Contains(packet.VbList[1].Value))
                            {
                                _Log.WriteLog(LogLevel.DEBUG, string.Format("SNMPCallback() - packet.VbCount > 3, agentUUID: {0}, IPaddress: {1}, SNMPID: {2} and NOT diagnosising, launch diagnosis thread",
                                    packet.VbList[1].Value, packet.VbList[2].Value, packet.VbList[3].Value));
                                // The UUID is added before the thread starts so a repeat trap
                                // arriving meanwhile is rejected. If starting the diagnosis
                                // throws, the UUID stays listed, and its diagnoses are ignored
                                // until DeleteAgentInDictionary removes it.
                                DiagnosisUUIDList.Add(packet.VbList[1].Value);
                                DiagnosisWCF(packet.VbList[1].Value, packet.VbList[2].Value, packet.VbList[3].Value,
                                    this.RemoveDiagnosisUUID);
                            }
                            else
                            {
                                _Log.WriteLog(LogLevel.DEBUG, string.Format("SNMPCallback() - packet.VbCount > 3, agentUUID: {0}, IPaddress: {1}, SNMPID: {2} and is diagnosising, do nop",
                                    packet.VbList[1].Value, packet.VbList[2].Value, packet.VbList[3].Value));
                            }
                        }
                    }
                    else
                    {
                        _Log.WriteLog(LogLevel.DEBUG, string.Format("SNMPCallback() - {0}", packet.VbList[0].Value));
                    }
                }
            }
            catch (Exception)
            {

            }
            _Log.WriteLog(LogLevel.DEBUG, "SNMPCallback() - End");
        }

        /// <summary>
        /// Answers an agent's SNMP diagnosis by sending three traps one second apart, each carrying
        /// the agent's UUID and the diagnosis ID. The sleep also follows the last send, so doAction
        /// runs for about 3 s.
        /// </summary>
        private class DiagnosisSNMPCheck
        {
            private string UUID = string.Empty;
            private string SNMPID = string.Empty;

            private LogMgr.Log _Log = null;
            private SNMPLib.SNMPAgent _SNMPagent;

            /// <summary>
            /// The ref parameters only supply the current references, which are copied into fields.
            /// Later changes to the service's fields, such as OnStop clearing the SNMP agent, are
            /// not seen by this object.
            /// </summary>
            public DiagnosisSNMPCheck(string strUUID, string strSNMPID, ref SNMPAgent snmpAgent, ref Log _log)
            {
                UUID = strUUID;
                SNMPID = strSNMPID;
                _Log = _log;
                _SNMPagent = snmpAgent;
            }

            public void doAction()
            {
                _Log.WriteLog(LogLevel.DEBUG, "DiagnosisSNMPCheck doAction()");

                // 執行 3 次
                for (int i = 0; i < 3; i++)
                {
                    try
                    {
                        if (_SNMPagent != null)
                        {
                            VbCollection DiagnosisSNMPConsoleToAgentColl = new VbCollection();
                            DiagnosisSNMPConsoleToAgentColl.Add("1.3.6.1.2.1.1.1.0", "Check_SNMP_ConoleToAgent");
                            DiagnosisSNMPConsoleToAgentColl.Add("1.3.6.1.2.1.1.9.0", UUID);
                            DiagnosisSNMPConsoleToAgentColl.Add("1.3.6.1.2.1.2.5.0", SNMPID);
                            _SNMPagent.SendV1Trap(DiagnosisSNMPConsoleToAgentColl);
                        }
                    }
                    catch (Exception exc)
                    {
                        _Log.WriteLog(LogLevel.DEBUG, string.Format("SendDiagnosisSNMPCheck() ExMsg: {0}, Stack: {1}", exc.Message, exc.StackTrace));
                    }

                    // 每次間隔 1s
                    System.Threading.Thread.Sleep(1000);
                }

                _Log.WriteLog(LogLevel.DEBUG, "DiagnosisSNMPCheck doAction()");
            }
        }

        #endregion SNMP

        #region Command
        /// <summary>
        /// Element 1 is the UUID. The work item starts whether or not the agent is flagged online
        /// and gets GetOnlineStatusOfManagedAgent to check. An unknown UUID throws
        /// KeyNotFoundException, which is logged at debug level.
        /// </summary>
        private void RefreshAgent(List<string> msg)
        {
            _Log.WriteLog(LogLevel.DEBUG, "RefreshAgent() Start");
            try
            {
                if (msg.Count > 1)
                {
                    _Log.WriteLog(LogLevel.DEBUG, "RefreshAgent() try to launch RefreshAgentWorkItem");
                    RefreshAgentWorkItem mRefreshAgentWorkItem = new RefreshAgentWorkItem(msg[1], agentList[msg[1]].IPv4Address,
                        _AuthKey, agentList[msg[1]].ComputerName, SendMessageToClient, UpdateOnlineStatus,
                        UpdateUIOnlineStatusCallback, GetOnlineStatusOfManagedAgent);
                    Thread RefreshAgentThread = new Thread(new ThreadStart(mRefreshAgentWorkItem.doAction));
                    RefreshAgentThread.Start();
                }
            }
            catch (Exception e)
            {
                _Log.WriteLog(LogLevel.DEBUG, string.Format("RefreshAgent() Ex: {0}, Stack: {1}", e.Message, e.StackTrace));
            }
            _Log.WriteLog(LogLevel.DEBUG, "RefreshAgent() End");
        }

        /// <summary>
        /// Expects [command, product, key, method, UUID1, UUID2, ...]. Elements from 1 onward are
        /// copied only when there are more than three, and at least one UUID is required. Unknown
        /// UUIDs are skipped, and exceptions are swallowed.
        /// </summary>
        private void DeploySoftware(List<string> msg)
        {
            _Log.WriteLog(LogLevel.DEBUG, "DeploySoftware()");
            try
            {
                if (msg.Count > 1)
                {
                    List<string> tmpmsg = new List<string>();
                    if (msg.Count > 3)
                    {
                        // For [cmd, P, K, W, U1, U2], tmpmsg becomes [P, K, W, U1, U2] and the
                        // loop below visits i = 3 and 4, giving U1 and U2 the parameters [P, K, W,
                        // Ui].
                        for (int i = 1; i < msg.Count; i++)
                        {
                            tmpmsg.Add(msg[i]);
                        }
                    }
                    if (tmpmsg.Count > 3)
                    {
                        ITaskQueueMgr taskQueueMgr = XMLParser.TaskQueueFactory.GetTaskQueueMgr(CommDef.DBPath());

                        // first 3 item is product name, license key, way to license
                        // begin with 3, the 4th cmd

                        for (int i = 3; i < tmpmsg.Count; i++)
                        {
                            List<string> insertParam = new List<string>();
                            insertParam.Add(tmpmsg[0]);
                            insertParam.Add(tmpmsg[1]);
                            insertParam.Add(tmpmsg[2]);
                            insertParam.Add(tmpmsg[i]);

                            if ( agentList.ContainsKey(tmpmsg[i]) )
                            {
                                _Log.WriteLog(LogLevel.DEBUG, string.Format("DeploySoftware() - {0} is Exist in agentList", tmpmsg[i]));
                                if ( agentList[tmpmsg[i]].IsOnline )
                                {
                                    _Log.WriteLog(LogLevel.DEBUG, string.Format("DeploySoftware() - {0} is Online, Launch WorkItem", tmpmsg[i]));

                                    DeploySWLicKey mDeploySWLicKey = new DeploySWLicKey(tmpmsg[i], agentList[tmpmsg[i]].IPv4Address, _AuthKey,
                                        agentList[tmpmsg[i]].ComputerName, insertParam, SendMessageToClient);
                                    Thread threadDeploySWLicKey = new Thread(new ThreadStart(mDeploySWLicKey.doAction));

                                    threadDeploySWLicKey.Start();
                                }
                                else
                                {
                                    _Log.WriteLog(LogLevel.DEBUG, string.Format("DeploySoftware() - {0} is Offline, Save into TaskQueue", tmpmsg[i]));

                                    // Offline agents get only the first two values queued, under
                                    // the ChangeAddress category and item.
                                    List<string> tmplist = new List<string>();
                                    tmplist.Add(tmpmsg[0]);
                                    tmplist.Add(tmpmsg[1]);

                                    taskQueueMgr.Insert(new TaskQueueEntry(tmpmsg[i], TaskQueueCategory.ChangeAddress, TaskQueueItem.ChangeAddress, tmplist));
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {

            }
        }

        /// <summary>
        /// Starts the add flow for an agent taken from the unmanaged table. The flow moves it into
        /// agentList through the promotion callbacks and reports to the UI. Mail settings come from
        /// the database in the same order as in AddManagedAgent. Errors such as an unreadable mail
        /// setting stop the add and are logged.
        /// </summary>
        private void AgentAdd(List<string> msg, CommLib.RemoteAgentInfo agentInfo)
        {
            _Log.WriteLog(LogLevel.DEBUG, "AgentAdd()");
            try
            {
                MailSetting remoteSetting = new MailSetting();
                IEmailSetting mEmailSettingMgr = BRAVATRAFactory.CreateMailSetting(CommDef.DBPath());
                mEmailSettingMgr.Get(ref remoteSetting);

                List<string> mailSettingList = new List<string>();
                mailSettingList.Add(remoteSetting.Address);
                mailSettingList.Add(remoteSetting.Password);
                mailSettingList.Add(remoteSetting.SMTPServer);
                mailSettingList.Add(remoteSetting.Port);
                AddNewAgent mAddNewAgent = new AddNewAgent(msg[1], agentInfo.IPv4Address, _AuthKey,
                    agentInfo.MAC, agentInfo.ComputerName, mailSettingList, SendMessageToClient, MoveUnmanageddToManaged, UpdateOnlineStatus,
                    agentInfo, CopyAgentDataIntoManaged, SendAgentsToUI, UpdateUIOnlineStatusCallback, AddToUnCertificateList, IsExistedInUnCertificateList, false);
                Thread AddNewAgentThread = new Thread(new ThreadStart(mAddNewAgent.doAction));
                AddNewAgentThread.Start();
            }
            catch (Exception e)
            {
                _Log.WriteLog(LogLevel.ERROR, "AgentAdd():" + e.Message);
            }
            _Log.WriteLog(LogLevel.DEBUG, "AgentAdd() End");
        }

        /// <summary>
        /// Expects [command, XML path, UUID, ...]. Each managed UUID gets the policy: online agents
        /// at once through a work item, offline ones through the task queue. For offline agents the
        /// UI is sent DepolySystemProfileOK right away, meaning queued rather than applied. UUIDs
        /// not in agentList are only logged.
        /// </summary>
        public void DeploySystemProfilePolicy(List<string> msg)
        {
            _Log.WriteLog(LogLevel.DEBUG, "DeploySystemProfilePolicy() - Start");

            try
            {
                for (int i = 0; i < msg.Count; i++)
                {
                    _Log.WriteLog(LogLevel.DEBUG, string.Format("DeploySystemProfilePolicy() msg[{0}] = {1}", i, msg[i]));
                }

                if (msg.Count > 2)
                {
                    string strXMLFile = msg[1];

                    ITaskQueueMgr taskQueueMgr = XMLParser.TaskQueueFactory.GetTaskQueueMgr(CommDef.DBPath());

                    for (int i = 2; i < msg.Count; i++)
                    {
                        _Log.WriteLog(LogLevel.DEBUG, string.Format("DeploySystemProfilePolicy Index: {0}({1}), IP: {2}", i-2, i,
                            agentList.ContainsKey(msg[i]) ? agentList[msg[i]].IPv4Address : string.Empty));
                        // i begin with 2, first cmd is setting path
                        if ( agentList.ContainsKey(msg[i]) )
                        {
                            _Log.WriteLog(LogLevel.DEBUG, string.Format("DeploySystemProfilePolicy() - {0} is Exist in agentList", msg[i]));
                            if (agentList[msg[i]].IsOnline)
                            {
                                _Log.WriteLog(LogLevel.DEBUG, string.Format("DeploySystemProfilePolicy() - {0} is Online, Launch WorkItem", msg[i]));

                                DeploySystemProfilePolicyWorkItem mDeploySystemProfilePolicyWorkItem = new DeploySystemProfilePolicyWorkItem(
                                    msg[i], agentList[msg[i]].IPv4Address, _AuthKey, agentList[msg[i]].ComputerName, 
                                    SendMessageToClient, msg[1]);
                                Thread threadDeploySP = new Thread(new ThreadStart(mDeploySystemProfilePolicyWorkItem.doAction));

                                threadDeploySP.Start();
                            }
                            else
                            {
                                _Log.WriteLog(LogLevel.DEBUG, string.Format("DeploySystemProfilePolicy() - {0} is Offline, Save into TaskQueue", msg[i]));

                                List<string> tmp = new List<string>();
                                tmp.Add(msg[1]);

                                taskQueueMgr.Insert(new TaskQueueEntry(msg[i], TaskQueueCategory.Policy,
                                    TaskQueueItem.DeploySP, tmp));

                                List<string> tmpMSG = new List<string>();
                                tmpMSG.Add("DepolySystemProfileOK");
                                tmpMSG.Add(msg[i]);
                                SendMessageToUIThread mSendMessageToUIThread = new SendMessageToUIThread(tmpMSG, SendMessageToClient);
                                Thread sendMessageToUIThread = new Thread(new ThreadStart(mSendMessageToUIThread.doAction));
                                sendMessageToUIThread.Start();
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                _Log.WriteLog(LogLevel.ERROR, string.Format("Message: {0}, StackTrace: {1}", e.Message, e.StackTrace));
            }
            _Log.WriteLog(LogLevel.DEBUG, "DeploySystemProfilePolicy() - End");
        }

        /// <summary>
        /// Same message layout and flow as DeploySystemProfilePolicy: element 1 is the XML file
        /// given to online agents or queued for offline ones, and offline agents are reported to
        /// the UI as DepolySoftwarePackageOK once queued.
        /// </summary>
        public void DeploySoftwarePackage(List<string> msg)
        {
            _Log.WriteLog(LogLevel.DEBUG, "DeploySoftwarePackage() - Start");
            try
            {
                for (int i = 0; i < msg.Count; i++)
                {
                    _Log.WriteLog(LogLevel.DEBUG, string.Format("DeploySoftwarePackage() msg[{0}] = {1}", i, msg[i]));
                }

                if (msg.Count > 2)
                {
                    string strXMLFile = msg[1];
                    string agentFileName = msg[2];

                    ITaskQueueMgr taskQueueMgr = XMLParser.TaskQueueFactory.GetTaskQueueMgr(CommDef.DBPath());

                    for (int i = 2; i < msg.Count; i++)
                    {
                        _Log.WriteLog(LogLevel.DEBUG, string.Format("DeploySoftwarePackage Index: {0}({1}), IP: {2}", i - 2, i,
                            agentList.ContainsKey(msg[i]) ? agentList[msg[i]].IPv4Address : string.Empty));
                        // i begin with 2, first cmd is setting path
                        if (agentList.ContainsKey(msg[i]))
                        {
                            _Log.WriteLog(LogLevel.DEBUG, string.Format("DeploySoftwarePackage() - {0} is Exist in agentList", msg[i]));
                            if (agentList[msg[i]].IsOnline)
                            {
                                _Log.WriteLog(LogLevel.DEBUG, string.Format("DeploySoftwarePackage() - {0} is Online, Launch WorkItem", msg[i]));

                                DeploySoftwarePackageWorkItem mDeploySoftwarePackageWorkItem = new DeploySoftwarePackageWorkItem(
                                    msg[i], agentList[msg[i]].IPv4Address, _AuthKey, agentList[msg[i]].ComputerName, SendMessageToClient, strXMLFile);
                                Thread threadDeploySP = new Thread(new ThreadStart(mDeploySoftwarePackageWorkItem.doAction));

                                threadDeploySP.Start();
                            }
                            else
                            {
                                _Log.WriteLog(LogLevel.DEBUG, string.Format("DeploySoftwarePackage() - {0} is Offline, Save into TaskQueue", msg[i]));

                                List<string> tmp = new List<string>();
                                tmp.Add(msg[1]);

                                taskQueueMgr.Insert(new TaskQueueEntry(msg[i], TaskQueueCategory.Deploy,
                                    TaskQueueItem.DepolySoftwarePackage, tmp));

                                List<string> tmpMSG = new List<string>();
                                tmpMSG.Add("DepolySoftwarePackageOK");
                                tmpMSG.Add(msg[i]);
                                SendMessageToUIThread mSendMessageToUIThread = new SendMessageToUIThread(tmpMSG, SendMessageToClient);
                                Thread sendMessageToUIThread = new Thread(new ThreadStart(mSendMessageToUIThread.doAction));
                                sendMessageToUIThread.Start();
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                _Log.WriteLog(LogLevel.ERROR, string.Format("Message: {0}, StackTrace: {1}", e.Message, e.StackTrace));
            }
            _Log.WriteLog(LogLevel.DEBUG, "DeploySoftwarePackage() - End");
        }

        /// <summary>
        /// Every element from 1 onward is a UUID. Online agents are rolled back through a work
        /// item. Offline agents get a queued Rollback entry and an immediate
        /// Remote_RollbackPolicyOK to the UI. Unknown UUIDs are skipped.
        /// </summary>
        public void RollBackSystemPolicy(List<string> msg)
        {
            _Log.WriteLog(LogLevel.DEBUG, "RollBackSystemPolicy() - Start");
            try
            {
                if (msg.Count > 1)
                {
                    ITaskQueueMgr taskQueueMgr = XMLParser.TaskQueueFactory.GetTaskQueueMgr(CommDef.DBPath());

                    for ( int i = 1; i < msg.Count; i++ )
                    {
                        if (agentList.ContainsKey(msg[i]))
                        {
                            _Log.WriteLog(LogLevel.DEBUG, string.Format("RollBackSystemPolicy() - {0} is Exist in agentList", msg[i]));
                            if (agentList[msg[i]].IsOnline)
                            {
                                _Log.WriteLog(LogLevel.DEBUG, string.Format("RollBackSystemPolicy() - {0} is Online, Launch WorkItem", msg[i]));

                                RollBackPolicyWorkItem mRollBackPolicyWorkItem = new RollBackPolicyWorkItem(
                                    msg[i], agentList[msg[i]].IPv4Address, _AuthKey, agentList[msg[i]].ComputerName, SendMessageToClient);
                                Thread threadDeploySP = new Thread(new ThreadStart(mRollBackPolicyWorkItem.doAction));

                                threadDeploySP.Start();
                            }
                            else
                            {
                                _Log.WriteLog(LogLevel.DEBUG, string.Format("RollBackSystemPolicy() - {0} is Offline, Save into TaskQueue", msg[i]));

                                taskQueueMgr.Insert(new TaskQueueEntry(msg[i], TaskQueueCategory.Policy,
                                    TaskQueueItem.Rollback));

                                List<string> tmpMSG = new List<string>();
                                tmpMSG.Add("Remote_RollbackPolicyOK");
                                tmpMSG.Add(msg[i]);
                                SendMessageToUIThread mSendMessageToUIThread = new SendMessageToUIThread(tmpMSG, SendMessageToClient);
                                Thread sendMessageToUIThread = new Thread(new ThreadStart(mSendMessageToUIThread.doAction));
                                sendMessageToUIThread.Start();
                            }
                        }
                    }

                }
            }
            catch (Exception e)
            {
                _Log.WriteLog(LogLevel.ERROR, string.Format("Message: {0}, StackTrace: {1}", e.Message, e.StackTrace));
            }
            _Log.WriteLog(LogLevel.DEBUG, "RollBackSystemPolicy() - End");
        }

        /// <summary>
        /// Element 1 is the task GUID. The enable runs on a work-item thread that reports through
        /// SendMessageToClient, and a message without a GUID does nothing.
        /// </summary>
        public void EnableTask(List<string> msg)
        {
            _Log.WriteLog(LogLevel.DEBUG, "EnableTask() - Start");

            try
            {
                if ((msg.Count > 1))
                {
                    _Log.WriteLog(LogLevel.DEBUG, string.Format("EnableTask() Task GUID: {0}", msg[1]));

                    // 啟用排程
                    EnableTaskWorkItem mEnableTaskWorkItem = new EnableTaskWorkItem(msg[1],SendMessageToClient);
                    Thread threadEnableTask = new Thread(new ThreadStart(mEnableTaskWorkItem.doAction));
                    threadEnableTask.Start();
                }
            }
            catch (Exception e)
            {
                _Log.WriteLog(LogLevel.ERROR, string.Format("Message: {0}, StackTrace: {1}", e.Message, e.StackTrace));
            }

            _Log.WriteLog(LogLevel.DEBUG, "EnableTask() - End");
        }

        /// <summary>
        /// Mirror of EnableTask: the GUID in element 1 goes to a disable work item on its own
        /// thread.
        /// </summary>
        public void DisableTask(List<string> msg)
        {
            _Log.WriteLog(LogLevel.DEBUG, "DisableTask() - Start");

            try
            {
                if ((msg.Count > 1))
                {
                    _Log.WriteLog(LogLevel.DEBUG, string.Format("DisableTask() Task GUID: {0}", msg[1]));

                    // 放棄排程
                    DisableTaskWorkItem mDisableTaskWorkItem = new DisableTaskWorkItem(msg[1], SendMessageToClient);
                    Thread threadDisableTask = new Thread(new ThreadStart(mDisableTaskWorkItem.doAction));
                    threadDisableTask.Start();
                }
            }
            catch (Exception e)
            {
                _Log.WriteLog(LogLevel.ERROR, string.Format("Message: {0}, StackTrace: {1}", e.Message, e.StackTrace));
            }
            _Log.WriteLog(LogLevel.DEBUG, "DisableTask() - End");
        }

        /// <summary>
        /// Element 1 is the task GUID, handed to a delete work item on its own thread.
        /// </summary>
        public void DeleteTask(List<string> msg)
        {
            _Log.WriteLog(LogLevel.DEBUG, "DeleteTask() - Start");

            try
            {
                if ((msg.Count > 1))
                {
                    _Log.WriteLog(LogLevel.DEBUG, string.Format("DeleteTask() Task GUID: {0}", msg[1]));

                    // 放棄排程
                    DeleteTaskWorkItem mDeleteTaskWorkItem = new DeleteTaskWorkItem(msg[1], SendMessageToClient);
                    Thread threadDeleteTask = new Thread(new ThreadStart(mDeleteTaskWorkItem.doAction));
                    threadDeleteTask.Start();
                }
            }
            catch (Exception e)
            {
                _Log.WriteLog(LogLevel.ERROR, string.Format("Message: {0}, StackTrace: {1}", e.Message, e.StackTrace));
            }
            _Log.WriteLog(LogLevel.DEBUG, "DeleteTask() - End");
        }

        /// <summary>
        /// Creating and editing a task both hand the GUID to NewEditTaskWorkItem, which reads the
        /// saved task itself.
        /// </summary>
        public void AddNewTask(List<string> msg)
        {
            _Log.WriteLog(LogLevel.DEBUG, "AddNewTask() - Start");

            try
            {
                if ((msg.Count > 1))
                {
                    _Log.WriteLog(LogLevel.DEBUG, string.Format("AddNewTask() Task GUID: {0}", msg[1]));

                    NewEditTaskWorkItem mNewEditTaskWorkItem = new NewEditTaskWorkItem(msg[1], SendMessageToClient);
                    Thread threadAddTask = new Thread(new ThreadStart(mNewEditTaskWorkItem.doAction));
                    threadAddTask.Start();
                }
            }
            catch (Exception e)
            {
                _Log.WriteLog(LogLevel.ERROR, string.Format("Message: {0}, StackTrace: {1}", e.Message, e.StackTrace));
            }
            _Log.WriteLog(LogLevel.DEBUG, "AddNewTask() - End");
        }

        public void EditTask(List<string> msg)
        {
            _Log.WriteLog(LogLevel.DEBUG, "EditTask() - Start");

            try
            {
                if ((msg.Count > 1))
                {
                    _Log.WriteLog(LogLevel.DEBUG, string.Format("EditTask() Task GUID: {0}", msg[1]));

                    NewEditTaskWorkItem mNewEditTaskWorkItem = new NewEditTaskWorkItem(msg[1], SendMessageToClient);
                    Thread threadAddTask = new Thread(new ThreadStart(mNewEditTaskWorkItem.doAction));
                    threadAddTask.Start();
                }
            }
            catch (Exception e)
            {
                _Log.WriteLog(LogLevel.ERROR, string.Format("Message: {0}, StackTrace: {1}", e.Message, e.StackTrace));
            }
            _Log.WriteLog(LogLevel.DEBUG, "EditTask() - End");
        }

        /// <summary>
        /// Runs a scheduled task by GUID. It reads the task, writes a Schedule logbook entry with
        /// the task name, starts the action thread and then moves the task's next run time on. If
        /// GetByBUID returns null, reading Name throws, the catch logs it and nothing runs.
        /// </summary>
        public void TaskSchedulerAction(List<string> msg)
        {
            _Log.WriteLog(LogLevel.DEBUG, "TaskSchedulerAction() - Start");

            try
            {
                if ((msg.Count > 1))
                {
                    _Log.WriteLog(LogLevel.DEBUG, string.Format("TaskSchedulerAction() Task GUID: {0}", msg[1]));

                    // get target task
                    ITaskScheduleXMLMgr myXMLMgr = TaskSchedulerXMLFactory.GetTaskScheduleXMLMgr(CommDef.DBPath());
                    XMLParser.TaskData _triggedTask = myXMLMgr.GetByBUID(msg[1]);

                    // Log
                    List<string> mParam = new List<string>();
                    mParam.Add(_triggedTask.Name);
                    LogbookEntry tmpLogbookEntryAdd =
                        new LogbookEntry(DateTime.Now, string.Empty, string.Empty, LogbookAction.Schedule, LogbookResult.Succeed, mParam);
                    try
                    {
                        ILogbook mLogbookMgr = LogbookFactory.GetLogbookMgr(CommDef.DBPath());
                        mLogbookMgr.Insert(tmpLogbookEntryAdd);
                    }
                    catch (Exception exc)
                    {
                        _Log.WriteLog(LogLevel.ERROR, string.Format("TaskSchedulerAction - ILogbook.Insert() ExMsg: {0}, Stack: {1}", exc.Message, exc.StackTrace));
                    }

                    // 啟用排程
                    TaskSchedulerActionWorkItem mTaskSchedulerActionWorkItem = new TaskSchedulerActionWorkItem(msg[1],
                        _AuthKey, null, GetAgentInfoInServiceByUUID);
                    Thread TaskSchedulerActionThread = new Thread(new ThreadStart(mTaskSchedulerActionWorkItem.doAction));
                    TaskSchedulerActionThread.Start();

                    // update next time for shcedule item
                    myTaskScheduleUpdater.UpdateTask(_triggedTask);
                }
            }
            catch (Exception e)
            {
                _Log.WriteLog(LogLevel.ERROR, string.Format("Message: {0}, StackTrace: {1}", e.Message, e.StackTrace));
            }
            _Log.WriteLog(LogLevel.DEBUG, "TaskSchedulerAction() - End");
        }

        /// <summary>
        /// Sends the sleep command only to an online managed agent; an offline one is just logged.
        /// An unknown UUID throws at the indexer and is logged. The null message callback means the
        /// UI gets no result.
        /// </summary>
        public void AgentSleep(List<string> msg)
        {
            if (msg.Count > 1)
            {
                try
                {
                    if (agentList[msg[1]].IsOnline)
                    {
                        List<string> mDestinationIPaddress = new List<string>();
                        mDestinationIPaddress.Add(agentList[msg[1]].IPv4Address);

                        try
                        {
                            WcfFunc_CmdA mCmdWorkItemHDDLong = new WcfFunc_CmdA(mDestinationIPaddress, _AuthKey, msg[1], agentList[msg[1]].ComputerName, "AgentSleep", new List<string>(), null, DeleteAgentInDictionary);
                            Thread agentHDDLongThread = new Thread(new ThreadStart(mCmdWorkItemHDDLong.doAction));
                            agentHDDLongThread.Start();
                        }
                        catch (Exception exc)
                        {
                            _Log.WriteLog(LogLevel.ERROR, string.Format("AgentSleep ExMsg: {0}, Stack: {1}", exc.Message, exc.StackTrace));
                        }
                    }
                    else
                    {
                        _Log.WriteLog(LogLevel.DEBUG, string.Format("AgentSleep UUID: {0} is offline do nop", msg[1]));
                    }
                }
                catch (Exception exc)
                {
                    _Log.WriteLog(LogLevel.ERROR, string.Format("AgentSleep EMsg: {0}, Stack: {1}", exc.Message, exc.StackTrace));
                }
            }
        }

        /// <summary>
        /// Same flow as AgentSleep with the hibernate command. The outer error log reuses the
        /// AgentSleep label.
        /// </summary>
        public void AgentHibernate(List<string> msg)
        {
            if (msg.Count > 1)
            {
                try
                {
                    if (agentList[msg[1]].IsOnline)
                    {
                        List<string> mDestinationIPaddress = new List<string>();
                        mDestinationIPaddress.Add(agentList[msg[1]].IPv4Address);

                        try
                        {
                            WcfFunc_CmdA mCmdWorkItemHDDLong = new WcfFunc_CmdA(mDestinationIPaddress, _AuthKey, msg[1], agentList[msg[1]].ComputerName, "AgentHibernate", new List<string>(), null, DeleteAgentInDictionary);
                            Thread agentHDDLongThread = new Thread(new ThreadStart(mCmdWorkItemHDDLong.doAction));
                            agentHDDLongThread.Start();
                        }
                        catch (Exception exc)
                        {
                            _Log.WriteLog(LogLevel.ERROR, string.Format("AgentHibernate ExMsg: {0}, Stack: {1}", exc.Message, exc.StackTrace));
                        }
                    }
                    else
                    {
                        _Log.WriteLog(LogLevel.DEBUG, string.Format("AgentHibernate UUID: {0} is offline do nop", msg[1]));
                    }
                }
                catch (Exception exc)
                {
                    _Log.WriteLog(LogLevel.ERROR, string.Format("AgentSleep EMsg: {0}, Stack: {1}", exc.Message, exc.StackTrace));
                }
            }
        }

        /// <summary>
        /// Same online-only flow as AgentSleep, sending the restart command.
        /// </summary>
        public void AgentRestart(List<string> msg)
        {
            _Log.WriteLog(LogLevel.DEBUG, "AgentRestart()");

            if (msg.Count > 1)
            {
                try
                {
                    if (agentList[msg[1]].IsOnline)
                    {
                        List<string> mDestinationIPaddress = new List<string>();
                        mDestinationIPaddress.Add(agentList[msg[1]].IPv4Address);

                        try
                        {
                            WcfFunc_CmdA mCmdWorkItemHDDLong = new WcfFunc_CmdA(mDestinationIPaddress, _AuthKey, msg[1],
                                agentList[msg[1]].ComputerName, "AgentRestart", new List<string>(),
                                null, DeleteAgentInDictionary);
                            Thread agentHDDLongThread = new Thread(new ThreadStart(mCmdWorkItemHDDLong.doAction));
                            agentHDDLongThread.Start();
                        }
                        catch (Exception exc)
                        {
                            _Log.WriteLog(LogLevel.ERROR, string.Format("AgentRestart ExMsg: {0}, Stack: {1}", exc.Message, exc.StackTrace));
                        }
                    }
                    else
                    {
                        _Log.WriteLog(LogLevel.DEBUG, string.Format("AgentRestart UUID: {0} is offline do nop", msg[1]));
                    }
                }
                catch (Exception exc)
                {
                    _Log.WriteLog(LogLevel.ERROR, string.Format("AgentRestart EMsg: {0}, Stack: {1}", exc.Message, exc.StackTrace));
                }
            }
        }

        /// <summary>
        /// Same online-only flow as AgentSleep, sending the shutdown command.
        /// </summary>
        public void AgentShutdown(List<string> msg)
        {
            _Log.WriteLog(LogLevel.DEBUG, "AgentShutdown()");

            if (msg.Count > 1)
            {
                try
                {
                    if (agentList[msg[1]].IsOnline)
                    {
                        List<string> mDestinationIPaddress = new List<string>();
                        mDestinationIPaddress.Add(agentList[msg[1]].IPv4Address);

                        try
                        {
                            WcfFunc_CmdA mCmdWorkItemHDDLong = new WcfFunc_CmdA(mDestinationIPaddress, _AuthKey, msg[1],
                                agentList[msg[1]].ComputerName, "AgentShutdown", new List<string>(),
                                null, DeleteAgentInDictionary);
                            Thread agentHDDLongThread = new Thread(new ThreadStart(mCmdWorkItemHDDLong.doAction));
                            agentHDDLongThread.Start();
                        }
                        catch (Exception exc)
                        {
                            _Log.WriteLog(LogLevel.ERROR, string.Format("AgentShutdown ExMsg: {0}, Stack: {1}", exc.Message, exc.StackTrace));
                        }
                    }
                    else
                    {
                        _Log.WriteLog(LogLevel.DEBUG, string.Format("AgentShutdown UUID: {0} is offline do nop", msg[1]));
                    }
                }
                catch (Exception exc)
                {
                    _Log.WriteLog(LogLevel.ERROR, string.Format("AgentShutdown EMsg: {0}, Stack: {1}", exc.Message, exc.StackTrace));
                }
            }
        }

        /// <summary>
        /// Uses the MAC stored in agentList, so it works for offline agents, which is the case it
        /// is for. The logbook entry starts as Fail and becomes Sent when WOL.Wake returns true.
        /// Unknown UUIDs are only logged.
        /// </summary>
        public void AgentWakeup(List<string> msg, LogbookAction eLogAction )
        {
            _Log.WriteLog(LogLevel.DEBUG, "AgentWakeup()");

            if ( msg.Count > 1 )
            {
                if ( agentList.ContainsKey(msg[1]))
                {
                    LogbookEntry tmpLogbookEntry =
                                new LogbookEntry(DateTime.Now, msg[1], agentList[msg[1]].ComputerName, eLogAction, LogbookResult.Fail);
                    if ( RemoCtrl.WOL.Wake(agentList[msg[1]].MAC))
                    {
                        _Log.WriteLog(LogLevel.DEBUG, "AgentWakeup Success");
                        tmpLogbookEntry.LogResult = LogbookResult.Sent;
                    }
                    else
                    {
                        _Log.WriteLog(LogLevel.DEBUG, "AgentWakeup Failed");
                    }
                    try
                    {
                        ILogbook mLogbookMgr = LogbookFactory.GetLogbookMgr(CommDef.DBPath());
                        mLogbookMgr.Insert(tmpLogbookEntry);
                    }
                    catch (Exception exc)
                    {
                        _Log.WriteLog(LogLevel.ERROR, string.Format("AgentWakeup - ILogbook.Insert() ExMsg: {0}, Stack: {1}", exc.Message, exc.StackTrace));
                    }
                }
                else
                {
                    _Log.WriteLog(LogLevel.DEBUG, string.Format("AgentWakeup - UUID: {0} is not existed", msg[1]));
                }
            }
        }

        /// <summary>
        /// Needs at least four elements: the UUID in element 1 and two values that are passed as
        /// element 3 then element 2. Only an online managed agent is reached; offline or unknown
        /// agents and any exception produce nothing.
        /// </summary>
        public void SetAssetTag(List<string> msg)
        {
            _Log.WriteLog(LogLevel.DEBUG, string.Format("SetAssetTag() msg.Count: {0}", msg.Count));
            if ( msg.Count > 3 )
            {
                try
                {
                    if (agentList.ContainsKey(msg[1]))
                    {
                        _Log.WriteLog(LogLevel.DEBUG, string.Format("SetAssetTag() - agentList contain UUID: {0}, onlineStatus: {1}", 
                            msg[1], agentList[msg[1]].IsOnline));

                        if (agentList[msg[1]].IsOnline)
                        {
                            SetAssetTagWorkItem mSetAssetTagWorkItem = new SetAssetTagWorkItem(msg[1], agentList[msg[1]].IPv4Address,
                                _AuthKey, SendMessageToClient, agentList[msg[1]].ComputerName, msg[3], msg[2]);
                            Thread SetAssetTagThread = new Thread(new ThreadStart(mSetAssetTagWorkItem.doAction));
                            SetAssetTagThread.Start();
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Starts the WCF check thread for one agent. The work item reports the result as a trap
        /// through SendDiagnosisWCFCheck and calls RemoveDiagnosisUUID so the UUID can be diagnosed
        /// again. If the start throws, the error is logged and the UUID stays in DiagnosisUUIDList.
        /// </summary>
        public void DiagnosisWCF(string strUUID, string strIP, string strSNMPID, RemoveDiagnosisUUIDCallback diagCB)
        {
            _Log.WriteLog(LogLevel.DEBUG, string.Format("DiagnosisWCF({0})", strUUID));
            try
            {
                WCFDiagnosis mWCFDiagnosis = new WCFDiagnosis(strUUID, strIP, strSNMPID, _AuthKey, 
                    SendMessageToClient, SendDiagnosisWCFCheck, RemoveDiagnosisUUID);
                Thread diagWCFThread = new Thread(new ThreadStart(mWCFDiagnosis.doAction));
                diagWCFThread.Start();
            }
            catch (Exception exc)
            {
                _Log.WriteLog(LogLevel.ERROR, string.Format("DiagnosisWCF({0}) ExMsg: {1}, Stack: {2}", strUUID, exc.Message, exc.StackTrace));
            }
        }
        #endregion Command
    }
}
