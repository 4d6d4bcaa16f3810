/*
 * Checks one local agent over WCF while holding a named mutex and sorts it as managed or
 * unmanaged. It is managed when a command encrypted with the auth key gets "OK" back, and
 * unmanaged when a command encrypted with the UUID gets "AgentNew" back. The result goes to the
 * service through the UpdateAgent callback, and asset collection runs only for managed agents.
 * CheckAuthAndUpdateService sets ManageState and bIsAuthMatch, which doAction then reads, so it
 * must run before the branches that follow it. For a classified agent, doAction may update the
 * database record and then notifies the UI.
 */
#region "NameSpaces"
#region "System"
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Threading;
#endregion

#region "External Library"
#endregion

#region "Component Library"
using CAComm;
using CommLib;
using dBAccess;
#endregion
#endregion
namespace WcfConsoleService
{
    /// <summary>
    /// Uses the connection setup (InitWCF, _console), identity fields (UUID, AuthKey, ComputerName,
    /// AgentIPAddress), logging and GetAsset from GetAssetWorkItem.
    /// </summary>
    internal class CheckLocalAgentWorkItem : GetAssetWorkItem
    {

        #region "CheckLocalAgentWorkItem"
        /// <summary>
        /// Called from CheckAuthAndUpdateService with the state that was found and a
        /// RemoteAgentInfo for the agent.
        /// </summary>
        protected UpdateAgentToServiceByWorkItem UpdateAgent;
        /// <summary>
        /// Called once near the end of doAction, and only when the agent was classified as managed
        /// or unmanaged.
        /// </summary>
        protected SendAgentsToUIByWorkItem notifyUIAgent;

        /// <summary>
        /// Set in the constructor, so the login time sent to the service, the UI and the database
        /// is when the work item was built, not when doAction ran.
        /// </summary>
        protected DateTime _logintime;
        protected DateTime _logouttime;
        protected string _MAC;

        /// <summary>
        /// Set only by CheckAuthAndUpdateService; it stays false if that check throws or gets no
        /// "OK".
        /// </summary>
        private bool bIsAuthMatch;
        /// <summary>
        /// Stays Unknown when neither check succeeds, and then doAction skips asset collection and
        /// notification and only closes the console.
        /// </summary>
        private Managed ManageState = Managed.Unknown;

        public CheckLocalAgentWorkItem(string strUUID, string strIP, string authkey, string strComputerName, string strMAC, 
            SendMsgToUI sendToUI, UpdateAgentToServiceByWorkItem updateAgent, SendAgentsToUIByWorkItem notifyUIagent, UpdateOnlineStatusCallback updateService, UpdateUIOnlineStatusCallback updateAgentToUI)
            : base(strUUID, strIP, authkey, strComputerName, sendToUI, updateService, updateAgentToUI)
        {
            UpdateAgent = updateAgent;
            notifyUIAgent = notifyUIagent;
            _logintime = System.DateTime.Now;
            // Logout time starts at DateTime's default value.
            _logouttime = new DateTime();

            _MAC = strMAC;
        }
        #endregion

        #region "Override Method"
        public override void doAction()
        {
            _log.WriteLog(LogMgr.LogLevel.debug, "CheckLocalAgentWorkItem - doAction() Start");
            // The named mutex makes this work wait for any other code holding a mutex of the same
            // name, so their WCF calls do not overlap.
            using (Mutex _WCFMutex = new Mutex(false, StrWCFWorkItemMutex))
            {
                _WCFMutex.WaitOne();

                try
                {
                    // When InitWCF returns false, nothing else in the try block runs.
                    if (InitWCF())
                    {
                        // Must run before the checks below because it sets ManageState and
                        // bIsAuthMatch.
                        CheckAuthAndUpdateService();

                        //Managed Client can GetAsset
                        if (ManageState == Managed.Managed)
                        {
                            _log.WriteLog(LogMgr.LogLevel.debug, "CheckLocalAgentWorkItem - Found a managed client at local");
                            // Asset collection runs before the database update and the UI
                            // notification.
                            GetAsset(false);
                        }

                        if (  ((ManageState == Managed.Managed) && bIsAuthMatch) || (ManageState == Managed.UnManaged)  )
                        {
                            _log.WriteLog(LogMgr.LogLevel.debug, "CheckLocalAgentWorkItem - doAction() - (((ManageState == Managed.Managed) && bIsAuthMatch) || (ManageState == Managed.UnManaged))");

                            // Only a managed agent whose key matched reaches the database, and
                            // only when General.db exists under DBPath; an unmanaged agent goes
                            // straight to the UI notification.
                            if (((ManageState == Managed.Managed) && bIsAuthMatch) && (File.Exists(CommDef.DBPath() + "\\General.db")))
                            {
                                _log.WriteLog(LogMgr.LogLevel.debug, "CheckLocalAgentWorkItem - doAction() - ( ((ManageState == Managed.Managed) && bIsAuthMatch) && (File.Exists(CommDef.DBPath() + \"\\General.db\")) )");
                                IAgentMgr _agentMgr = BRAVATRAFactory.CreateAgentMgr(CommDef.DBPath());
                                AgentInfo _info = new AgentInfo(UUID);
                                // Fills _info by ref with the stored record for this UUID.
                                _agentMgr.GetAgentByUUID(ref _info);
                                _info.LoginTime = _logintime;
                                // When the stored computer name or MAC differs from the current
                                // one, only the MAC is copied into _info. ModifyAgent runs in
                                // every case, so the login time is always written; if both values
                                // match, LoginTime is the only field that changes.
                                if ((_info.ComputerName.CompareTo(ComputerName) != 0)
                                        || (_info.MACAddress.CompareTo(_MAC) !=0)) //Record PC MAC Address
                                {
                                    _log.WriteLog(LogMgr.LogLevel.debug, "CheckLocalAgentWorkItem - doAction() - The ComputerName or MAC of gent is changed, update database");
                                    _info.MACAddress = _MAC;
                                }
                                _agentMgr.ModifyAgent(_info);
                            }

                            notifyUIAgent(new RemoteAgentInfo
                            { UUID = UUID, ComputerName = ComputerName, MAC = _MAC, IPv4Address = AgentIPAddress, IsOnline = true, ManagedType = ManageState, LoginTime = _logintime });
                        }

                        // Closes the console on the normal path; each catch block below closes it
                        // too.
                        _console.Close();
                    }
                }
                catch (System.ServiceModel.EndpointNotFoundException ex1)
                {
                    // Logged when the agent's WCF endpoint cannot be reached. The close that
                    // follows has its own try, so an error while closing is logged without hiding
                    // this exception.
                    _log.WriteLog(LogMgr.LogLevel.error, string.Format("CheckLocalAgentWorkItem - doAction() EndpointNotFoundException: {0}, Stack: {1}", ex1.Message, ex1.StackTrace));
                    try
                    {
                        _console.Close();
                    }
                    catch (Exception ex2)
                    {
                        _log.WriteLog(LogMgr.LogLevel.error, string.Format("CheckLocalAgentWorkItem - _console.Close() Msg: {0}, Stack: {1}", ex2.Message, ex2.StackTrace));
                    }
                }
                catch (Exception ex)
                {
                    // Any other exception is logged and the console is closed in the same way.
                    _log.WriteLog(LogMgr.LogLevel.error, string.Format("CheckLocalAgentWorkItem - doAction() ExceptionMsg: {0}, Stack: {1}", ex.Message, ex.StackTrace));
                    try
                    {
                        _console.Close();
                    }
                    catch (Exception ex2)
                    {
                        _log.WriteLog(LogMgr.LogLevel.error, string.Format("CheckLocalAgentWorkItem - _console.Close() Msg: {0}, Stack: {1}", ex2.Message, ex2.StackTrace));
                    }
                }

                // Reached after a normal run and after either catch, since both catch blocks
                // handle their exception without rethrowing.
                _WCFMutex.ReleaseMutex();
            }
            _log.WriteLog(LogMgr.LogLevel.debug, "CheckLocalAgentWorkItem - doAction() end");
        }
        #endregion

        #region "Private Method"
        /// <summary>
        /// Tries the managed check first and the unmanaged check only if it fails. The first check
        /// that succeeds reports to the service and sets ManageState. An exception in a check or in
        /// UpdateAgent is caught here, and ManageState then keeps its earlier value.
        /// </summary>
        protected void CheckAuthAndUpdateService()
        {
            try
            {
                bIsAuthMatch = CompareAuthKeyFromManagedAgent();
                if (bIsAuthMatch)
                {
                    _log.WriteLog(LogMgr.LogLevel.debug, string.Format("CheckLocalAgentWorkItem - doAction() - Managed local agent"));
                    UpdateAgent(Managed.Managed,
                                new RemoteAgentInfo 
                                    { UUID = UUID, ComputerName = ComputerName, MAC = _MAC, IPv4Address = AgentIPAddress, IsOnline = true, ManagedType = Managed.Managed, LoginTime = _logintime });
                    ManageState = Managed.Managed;
                }
                else if (IsUnmanagedAgent())
                {
                    _log.WriteLog(LogMgr.LogLevel.debug, string.Format("CheckLocalAgentWorkItem - doAction() - UnManaged local agent"));
                    UpdateAgent(Managed.UnManaged,
                                new RemoteAgentInfo
                                    { UUID = UUID, ComputerName = ComputerName, MAC = _MAC, IPv4Address = AgentIPAddress, IsOnline = true, ManagedType = Managed.UnManaged, LoginTime = _logintime });
                    ManageState = Managed.UnManaged;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Encrypts the CheckAuthenticationKey command with the UUID, sends it through CmdN and
        /// decrypts each reply with the UUID. Returns true only when the first reply is "AgentNew";
        /// an empty reply list or any exception returns false.
        /// </summary>
        protected bool IsUnmanagedAgent()
        {
            bool bReturn = false;
            try
            {
                List<string> cmdsEncrypt = new List<string>();
                ///Send WCF command to client PC, check is the PC is a new Agent and need to send UUID
                cmdsEncrypt.Add(WcfBase.WcfBasicFunc.EncryptTxt(WcfCmd._CMD_CheckAuthenticationKey, UUID));
                List<string> slstInfoAgentToService = _console.CmdN(cmdsEncrypt);
                for (int i = 0; i < slstInfoAgentToService.Count; i++)
                {
                    slstInfoAgentToService[i] = WcfBase.WcfBasicFunc.DecryptTxt(slstInfoAgentToService[i], UUID);
                }

                if ((slstInfoAgentToService.Count > 0) && (slstInfoAgentToService[0].Equals("AgentNew")))
                {
                    bReturn = true;
                }
            }
            catch (Exception)
            {
            }

            return bReturn;
        }

        /// <summary>
        /// Sends the same command encrypted with AuthKey through CmdA and decrypts the replies with
        /// AuthKey. Returns true only when the first reply is "OK"; an empty list or any exception
        /// returns false.
        /// </summary>
        protected bool CompareAuthKeyFromManagedAgent()
        {
            bool bReturn = false;
            try
            {
                List<string> cmdsEncrypt = new List<string>();
                cmdsEncrypt.Add(WcfBase.WcfBasicFunc.EncryptTxt(WcfCmd._CMD_CheckAuthenticationKey, AuthKey));
                List<string> slstInfoAgentToService = _console.CmdA(cmdsEncrypt);
                for (int i = 0; i < slstInfoAgentToService.Count; i++)
                {
                    slstInfoAgentToService[i] = WcfBase.WcfBasicFunc.DecryptTxt(slstInfoAgentToService[i], AuthKey);
                }

                if ((slstInfoAgentToService.Count > 0) && (slstInfoAgentToService[0].Equals("OK")))
                {
                    bReturn = true;
                }
            }
            catch (Exception)
            {
            }

            return bReturn;
        }
        #endregion
    }
}
