/*
 * Handles one SNMP trap announcing that an agent came online and brings the service, its database
 * and the UI in line with that agent. CheckSNMP first fills UUID, ComputerName, AgentIPAddress,
 * MACAddress and ManageState from the trap. doAction then takes a named mutex built from that
 * UUID, so the steps must run in this order. Inside the lock, managed agents go through
 * certificate and queued-task checks, an auth-key check, and the offline-to-online updates. Agents
 * not reported as managed have their task queue cleared and are then logged, promoted through
 * AddNewAgent, or trigger a refresh of the unmanaged list. eCerResult must be set before
 * CheckAuthAndUpdateService reads it, and bIsAuthMatch is only meaningful after that call.
 */
using System;
using System.Management;
using System.Collections.Generic;
using System.Threading;
using System.IO;
using CommLib;
using dBAccess;
using LogMgr;
using SNMPLib;
using XMLParser;

namespace WcfConsoleService
{
    /// <summary>
    /// Work item for a single trap; the base class supplies UUID, ComputerName, AgentIPAddress,
    /// AuthKey, _log, _console and the InitWCF/CheckCertificate/GetAsset calls used here.
    /// </summary>
    class CheckAssetWorkItem : GetAssetWorkItem
    {
        /// <summary>
        /// Source trap, read only by CheckSNMP; its variable bindings supply every identity field
        /// this item works with.
        /// </summary>
        protected SnmpV1TrapPacket packet = null;
        /// <summary>
        /// Set from the trap's sixth binding in CheckSNMP; doAction may later raise it to Managed
        /// when the service already tracks the agent as managed and online.
        /// </summary>
        protected Managed ManageState;

        /// <summary>
        /// Invoked by CheckAuthAndUpdateService to push the agent's current state into the service.
        /// </summary>
        protected UpdateAgentToServiceByWorkItem UpdateAgent = null;
        /// <summary>
        /// Receives the online RemoteAgentInfo once a managed agent has been brought online; it is
        /// also handed on to AddNewAgent.
        /// </summary>
        protected SendAgentsToUIByWorkItem notifyUIAgent = null;

        /// <summary>
        /// Written only in the managed branch of CheckAuthAndUpdateService, so for any other state
        /// it keeps its initial false.
        /// </summary>
        private bool bIsAuthMatch = false;              // is database authentication matched

        /// <summary>
        /// Filled from the trap's fifth binding; it overwrites the stored MAC when a returning
        /// agent reports a different one.
        /// </summary>
        protected string MACAddress { get; set; }

        /// <summary>
        /// Captured when the item is constructed, not when doAction runs, so a queued item reports
        /// the time it was created.
        /// </summary>
        protected DateTime _logintime = DateTime.Now;
        /// <summary>
        /// Default DateTime (DateTime.MinValue), stored as the logout time of newly added agents.
        /// </summary>
        protected DateTime _logouttime = new DateTime();

        /// <summary>
        /// Called only for an agent that is not reported as managed and is not in the database; a
        /// null value skips the refresh.
        /// </summary>
        protected SendUnmanagedListToClient mySendUnmanagedListFunc = null;

        /// <summary>
        /// Asked for the agent's online state after the mutex is taken; a null callback makes the
        /// agent count as previously offline.
        /// </summary>
        protected IsAgentOnlineCallback myIsAgentOnlineCallback = null;
        protected AddManagedAgentCallback addManagedAgentCB = null;

        /// <summary>
        /// Separates an offline-to-online transition, which does the full database, asset and UI
        /// update, from a repeat trap for an already-online agent, which does nothing.
        /// </summary>
        protected bool oldOnlineStatus = false;        // agent's online status before this command
        protected bool NotExistedInDatabase = false;   // did db have no this agent?

        /// <summary>
        /// Starts as Failed and is replaced by CheckCertificate in both the managed and unmanaged
        /// paths before anything compares it with CertMatched.
        /// </summary>
        protected CertificateResult eCerResult = CertificateResult.Failed;
        /// <summary>
        /// Used together with the next callback as check-then-add: the logbook entry and the list
        /// insert happen only when the UUID is not yet listed, so a repeating trap logs a mismatch
        /// once.
        /// </summary>
        protected AddToUnCertificateListCallback AddToUnCertificateListCB = null;
        protected IsExistedInUnCertificateListCallback IsExistedInUnCertificateListCB = null;

        /// <summary>
        /// Guards the forced insert below: an agent goes into the managed dictionary only when both
        /// callbacks are set and this one reports it missing. It also drives the promotion to
        /// Managed in the unmanaged path.
        /// </summary>
        protected IsManagedAgentCallback IsManagedAgentCB = null;
        protected AddManagedAgentToDictionaryForceCallback addManagedAgentToDicForceCB = null;

        /// <summary>
        /// These two callbacks are not used here directly; they are passed through to AddNewAgent
        /// when an unmanaged agent that is already in the database is promoted.
        /// </summary>
        protected MoveAgentFromUnmanagedToManagedCallBack myMoveAgentCallback = null;
        protected CopyAgentDataIntoManagedCallback myCopyAgentDataIntoManagedCallback = null;

        /// <summary>
        /// Only stores references and does no I/O. Empty strings go to the base for the values
        /// CheckSNMP fills later, and authkey plus three callbacks are passed to the base.
        /// </summary>
        public CheckAssetWorkItem(string authkey, SendMsgToUI sendToUI, SnmpV1TrapPacket snmppkt,
            UpdateAgentToServiceByWorkItem updateAgent, SendAgentsToUIByWorkItem notifyUIagent,
            UpdateOnlineStatusCallback updateService, SendUnmanagedListToClient sendlistCallback,
            IsAgentOnlineCallback isAgentOnlineCallback, AddManagedAgentCallback addManagedAgentCallback,
            UpdateUIOnlineStatusCallback updateAgentToUI, AddToUnCertificateListCallback addtouncertificatelistcb,
            IsExistedInUnCertificateListCallback isexistedinuncertificatelistcb, IsManagedAgentCallback ismanagedagentcb,
            AddManagedAgentToDictionaryForceCallback addmanagedagenttodicForcecb, MoveAgentFromUnmanagedToManagedCallBack moveAgentCallback,
            CopyAgentDataIntoManagedCallback copyAgentDataIntoManagedCB)
            : base("", "", authkey, "", sendToUI, updateService, updateAgentToUI)
        {
            // init snmp arugment
            packet = snmppkt;
            // init agent temporary
            UpdateAgent = updateAgent;
            // 自動偵測完 agent 資訊，通知UI端
            notifyUIAgent = notifyUIagent;

            // The remaining callbacks are stored as given; several are called later without a null
            // check, so callers are expected to supply them.
            mySendUnmanagedListFunc = sendlistCallback;
            myIsAgentOnlineCallback = isAgentOnlineCallback;
            addManagedAgentCB = addManagedAgentCallback;
            AddToUnCertificateListCB = addtouncertificatelistcb;
            IsExistedInUnCertificateListCB = isexistedinuncertificatelistcb;
            IsManagedAgentCB = ismanagedagentcb;
            addManagedAgentToDicForceCB = addmanagedagenttodicForcecb;
            myMoveAgentCallback = moveAgentCallback;
            myCopyAgentDataIntoManagedCallback = copyAgentDataIntoManagedCB;
        }

        /// <summary>
        /// Entry point for the work item. It parses the trap, serialises on the agent's UUID, and
        /// picks one of the managed or unmanaged branches. Every exception inside the locked
        /// section is caught and logged, and the mutex is released whenever it was acquired.
        /// </summary>
        public override void doAction()
        {
            // Trace marker for the start of a run.
            _log.WriteLog(LogLevel.TRACE, "CheckAssetWorkItem - doAction() Start");

            // Update the Agent's UUID/ComputerName/Managed Status by SNMP
            CheckSNMP();

            // Trace of the base mutex string, written before the SNMP mutex for this UUID is
            // opened.
            _log.WriteLog(LogLevel.TRACE, string.Format("CheckAssetWorkItem - Mutex String: {0}", StrWCFWorkItemMutex));
            // A named mutex is shared by every thread and process that opens the same name. All
            // items for one UUID therefore run one at a time, which is why CheckSNMP must fill
            // UUID before this point.
            using (Mutex mutex = new Mutex(false, string.Format("WorkItem_SNMP_{0}", UUID)))
            {
                // Records whether the lock was actually obtained; both the work and the release
                // below depend on it.
                bool hOwnSingleton = false;
                try
                {
                    // Managed agents wait as long as needed so their trap is never dropped. Other
                    // states wait 500 ms and then give up, so a burst of traps for a busy
                    // unmanaged UUID is discarded rather than queued.
                    if (ManageState == Managed.Managed)
                    {
                        hOwnSingleton = mutex.WaitOne();
                    }
                    else
                    {
                        hOwnSingleton = mutex.WaitOne(500);
                    }

                    // Without the lock the item only logs. It skips the work and also the
                    // Close/ReleaseMutex at the end, since releasing a mutex this thread does not
                    // own would throw.
                    if (hOwnSingleton == false)
                    {
                        _log.WriteLog(LogLevel.TRACE, string.Format("CheckAssetWorkItem - doAction({0}, {1}) didn't get mutex, break", UUID, ComputerName));
                    }
                    else
                    {
                        // Read inside the lock, so a concurrent item for the same UUID cannot
                        // change the online state between this read and the decisions based on it.
                        if (myIsAgentOnlineCallback != null)
                        {
                            oldOnlineStatus = myIsAgentOnlineCallback(UUID);
                        }
                        else
                        {
                            oldOnlineStatus = false;
                        }

                        // Trace of the lock being taken and the online state that was read.
                        _log.WriteLog(LogLevel.TRACE, string.Format("CheckAssetWorkItem - doAction({0}, {1}) get mutex and oldOnlineStatus: {2}", UUID, ComputerName, oldOnlineStatus));

                        // Must run before any _console call, such as the auth-key check, the
                        // computer-name update or the Close at the end.
                        InitWCF();
                        // One logbook manager serves all the certificate-mismatch entries in both
                        // branches.
                        ILogbook iLogMgr = LogbookFactory.GetLogbookMgr(CommLib.CommDef.DBPath());

                        // get agent Connection ipaddress/MAC/computername 
                        if (this.ManageState == CommLib.Managed.Managed)
                        {
                            // The certificate result is checked first because each later managed
                            // decision (password change, delete, auth check) depends on it.
                            this.eCerResult = CheckCertificate();
                            // Set when a password change is queued but the certificate does not
                            // match. In that case the delete and online handling below are skipped
                            // entirely for this trap.
                            bool bPasswordCertNotMatched = false;
                            // A queued password change is handled before a queued delete.
                            if (IsTaskTypeQueued(TaskQueueCategory.ChangePassword) == true)
                            {
                                // Trace of a password change waiting in the queue.
                                _log.WriteLog(LogLevel.TRACE, string.Format("CheckAssetWorkItem - doAction({0}, {1}) need change password", UUID, ComputerName));

                                // A queued password change is applied only with a matched
                                // certificate. Otherwise the mismatch is recorded and the task
                                // stays queued for a later trap.
                                if (this.eCerResult != CertificateResult.CertMatched)
                                {
                                    // Trace of the password change being blocked by the
                                    // certificate.
                                    _log.WriteLog(LogLevel.TRACE, string.Format("CheckAssetWorkItem - doAction({0}, {1}) need change password but certificate is not match", UUID, ComputerName));

                                    // Skips logging and listing when this UUID was already
                                    // recorded as uncertified.
                                    if (IsExistedInUnCertificateListCB(UUID) == false)
                                    {
                                        // add to logbook.
                                        _log.WriteLog(LogLevel.TRACE, string.Format("CheckAssetWorkItem - doAction({0}, {1}) need change password but certificate is not match - Add to logbook", UUID, ComputerName));

                                        // A failed logbook write is only traced, so the UUID is
                                        // still added to the uncertified list below.
                                        try
                                        {
                                            iLogMgr.Insert(new LogbookEntry(UUID, ComputerName, LogbookAction.AgentCertificateIsNotMatched, LogbookResult.Failed));
                                        }
                                        catch (Exception ex)
                                        {
                                            _log.WriteLog(LogLevel.TRACE, string.Format("CheckAssetWorkItem - doAction({0}, {1}) need change password but certificate is not match - Add to logbook ExMsg: {2}", UUID, ComputerName, ex.Message));
                                        }

                                        // update Not Certificated Machine List
                                        AddToUnCertificateListCB(UUID);
                                    }
                                    // Set whether or not the UUID was newly listed, so the rest of
                                    // the managed handling is skipped for every mismatched trap
                                    // while the password task is pending.
                                    bPasswordCertNotMatched = true;
                                }
                                else
                                {
                                    // Trace of a password change that can go ahead.
                                    _log.WriteLog(LogLevel.TRACE, string.Format("CheckAssetWorkItem - doAction({0}, {1}) need change password and certificate is match", UUID, ComputerName));

                                    // update agent password now to DB
                                    CheckChangePassword();
                                }
                            }

                            // Reached when no password change was queued, or when one was sent
                            // with a matched certificate.
                            if (bPasswordCertNotMatched == false)
                            {
                                // A queued delete takes priority over normal online handling and
                                // excludes it: the auth check and the database updates do not run
                                // in this case.
                                if (IsTaskTypeQueued(TaskQueueCategory.DeleteAgent) == true)
                                {
                                    // Delete is refused without a matched certificate; the task
                                    // stays queued.
                                    if (this.eCerResult != CertificateResult.CertMatched)
                                    {
                                        _log.WriteLog(LogLevel.TRACE, string.Format("CheckAssetWorkItem - doAction({0}, {1}) cannot delete offline agent due to certificate not match, break", UUID, ComputerName));
                                    }
                                    else
                                    {
                                        // Trace of the delete being attempted.
                                        _log.WriteLog(LogLevel.TRACE, string.Format("CheckAssetWorkItem - doAction({0}, {1}) try to delete offline agent", UUID, ComputerName));
                                        // Sends the delete command and clears this agent's whole
                                        // task queue.
                                        DeleteOfflineAgent();
                                    }
                                }
                                else
                                {
                                    // Runs with eCerResult already set. For a managed agent with a
                                    // matched certificate it sets bIsAuthMatch, which the branches
                                    // below read.
                                    CheckAuthAndUpdateService();
                                    // Presence here means a General.db file exists and the stored
                                    // record has both a computer name and a MAC.
                                    if (IsExistedInDatabase() == true)  // agent is existed in DB
                                    {
                                        // A known managed agent with a bad certificate is only
                                        // recorded; no database or UI update follows.
                                        if (this.eCerResult != CertificateResult.CertMatched)
                                        {
                                            // Trace of a known managed agent whose certificate
                                            // does not match.
                                            _log.WriteLog(LogLevel.TRACE, string.Format("CheckAssetWorkItem - doAction({0}, {1}) managed, existInDB but certificate is not match", UUID, ComputerName));

                                            // Same once-only recording as in the password branch;
                                            // here a failed logbook write is ignored silently.
                                            if (IsExistedInUnCertificateListCB(UUID) == false)
                                            {
                                                // Trace of the mismatch being written to the
                                                // logbook.
                                                _log.WriteLog(LogLevel.TRACE, string.Format("CheckAssetWorkItem - doAction({0}, {1}) managed, existInDB but certificate is not match - Add to logbook", UUID, ComputerName));

                                                // add to logbook.
                                                try
                                                {
                                                    // Records the certificate mismatch in the logbook.
                                                    iLogMgr.Insert(new LogbookEntry(UUID, ComputerName, LogbookAction.AgentCertificateIsNotMatched, LogbookResult.Failed));
                                                }
                                                catch (Exception)
                                                {
                                                }

                                                // update Not Certificated Machine List
                                                AddToUnCertificateListCB(UUID);
                                            }
                                        }
                                        else
                                        {
                                            // Trace of a known managed agent with a matched
                                            // certificate.
                                            _log.WriteLog(LogLevel.TRACE, string.Format("CheckAssetWorkItem - doAction({0}, {1}) managed, existInDB and certificate is match", UUID, ComputerName));

                                            // agent is existed in DB and certificate is match

                                            // target managed agent
                                            if (bIsAuthMatch)
                                            {
                                                // Only an offline-to-online transition does the full
                                                // update; a repeat trap for an agent already online
                                                // just logs.
                                                if (oldOnlineStatus == false)
                                                {
                                                    // Trace of the offline-to-online transition.
                                                    _log.WriteLog(LogLevel.TRACE, string.Format("CheckAssetWorkItem - doAction({0}, {1}) managed, existInDB and certificate/password is match, offline -> online, do sth", UUID, ComputerName));

                                                    // update agent status
                                                    IAgentMgr Mgr = BRAVATRAFactory.CreateAgentMgr(CommLib.CommDef.DBPath());
                                                    AgentInfo ainfo = new AgentInfo(UUID);

                                                    // The stored record is loaded so the update keeps
                                                    // its other fields and only changes login time and,
                                                    // when needed, the MAC.
                                                    Mgr.GetAgentByUUID(ref ainfo);
                                                    // Login time comes from item construction, not from
                                                    // the moment of the write.
                                                    ainfo.LoginTime = _logintime;

                                                    // The modification of MAC also need to be catched and update on database side.
                                                    if (ainfo.ComputerName.CompareTo(ComputerName) != 0 ||
                                                        ainfo.MACAddress.CompareTo(MACAddress) != 0)
                                                    {
                                                        // Trace of the MAC change before it is written.
                                                        _log.WriteLog(LogLevel.TRACE, string.Format("CheckAssetWorkItem - doAction({0}, {1})  The MAC of agent is changed, update database", UUID, ComputerName));
                                                        // Takes the MAC reported in the trap.
                                                        ainfo.MACAddress = MACAddress;
                                                    }

                                                    // update database with new power status
                                                    Mgr.ModifyAgent(ainfo);

                                                    // Forces the agent into the service's managed
                                                    // dictionary when it is missing there, for example
                                                    // when the database knows it but the in-memory list
                                                    // does not. Both callbacks must be set.
                                                    if (IsManagedAgentCB != null &&
                                                        IsManagedAgentCB(ainfo.UUID) == false &&
                                                        addManagedAgentToDicForceCB != null)
                                                    {
                                                        // Trace of the forced insert.
                                                        _log.WriteLog(LogLevel.TRACE, string.Format("CheckAssetWorkItem - doAction({0}, {1})  Add to managed list force", UUID, ComputerName));
                                                        // The forced entry uses the current time as its
                                                        // login time, not _logintime, and a default logout
                                                        // time.
                                                        addManagedAgentToDicForceCB(new RemoteAgentInfo()
                                                        {
                                                            UUID = UUID, 
                                                            ComputerName = ComputerName,
                                                            IPv4Address = AgentIPAddress,
                                                            IsOnline = true,
                                                            MAC = MACAddress,
                                                            LoginTime = DateTime.Now,
                                                            LogoutTime = new DateTime(),
                                                            ManagedType = Managed.Managed

                                                        });
                                                    }

                                                    // update agent's computer name if computer name in SNMP wasn't equal to WCFHost's ComputerName
                                                    UpdateComputerNameOnAgent();
                                                    // Runs after the database and dictionary updates and
                                                    // the computer-name push. This returning-agent path
                                                    // passes false, while the new-agent path passes
                                                    // true.
                                                    GetAsset(false);

                                                    // notify UI that agent is online.
                                                    _log.WriteLog(LogLevel.TRACE, string.Format("CheckAssetWorkItem - doAction({0}, {1}), notify UI that agent is online", UUID, ComputerName));
                                                    // The UI is notified last, after the database and
                                                    // assets reflect the agent, with the login time
                                                    // recorded at construction.
                                                    notifyUIAgent(new RemoteAgentInfo()
                                                    {
                                                        UUID = UUID,
                                                        ComputerName = ComputerName,
                                                        MAC = MACAddress,
                                                        IPv4Address = AgentIPAddress,
                                                        IsOnline = true,
                                                        ManagedType = this.ManageState,
                                                        LoginTime = _logintime
                                                    });
                                                }
                                                else
                                                {
                                                    // Repeat trap for an agent already online: nothing
                                                    // is changed.
                                                    _log.WriteLog(LogLevel.TRACE, string.Format("CheckAssetWorkItem - doAction({0}, {1}) managed, existInDB and certificate/password is match, online -> online, do nop", UUID, ComputerName));
                                                }
                                            }
                                            else
                                            {
                                                // Reached when the auth-key check failed or could
                                                // not complete, since bIsAuthMatch stays false after
                                                // any error.
                                                _log.WriteLog(LogLevel.TRACE, string.Format("CheckAssetWorkItem - doAction({0}, {1}) managed, existInDB and password is not match, this shouldn't happened", UUID, ComputerName));
                                            }
                                        }
                                    }
                                    else  // agent is not existed in DB
                                    {
                                        // A managed agent with no database record and a bad
                                        // certificate is neither added nor recorded in the
                                        // uncertified list.
                                        if (this.eCerResult != CertificateResult.CertMatched)
                                        {
                                            // Trace of the unknown agent being ignored.
                                            _log.WriteLog(LogLevel.TRACE, string.Format("CheckAssetWorkItem - doAction({0}, {1}) managed, NOT existInDB but certificate is NOT match, do nop", UUID, ComputerName));
                                        }
                                        else
                                        {
                                            // agent is not existed in DB and certificate is match
                                            _log.WriteLog(LogLevel.TRACE, string.Format("CheckAssetWorkItem - doAction({0}, {1}) managed, NOT existInDB but certificate is match", UUID, ComputerName));

                                            // target managed agent
                                            if (bIsAuthMatch)
                                            {
                                                // A second named mutex keyed by the UUID keeps two
                                                // concurrent adds of the same new agent from both
                                                // running.
                                                Mutex hMutex = new Mutex(false, string.Format("WorkItem_AddNewAgent_{0}", UUID));
                                                try
                                                {
                                                    // A zero timeout only tests the lock: if another
                                                    // holder has it, this item logs and leaves instead
                                                    // of waiting.
                                                    if (hMutex.WaitOne(0))
                                                    {
                                                        // Trace of this item taking over the add.
                                                        _log.WriteLog(LogLevel.TRACE, string.Format("CheckAssetWorkItem - doAction({0}, {1}) managed, NOT existInDB but certificate is match and AddNewAgent is not running", UUID, ComputerName));

                                                        // Agent manager used for the new database record.
                                                        IAgentMgr Mgr = BRAVATRAFactory.CreateAgentMgr(CommLib.CommDef.DBPath());
                                                        AgentInfo ainfo = new AgentInfo(UUID);

                                                        // The lookup result is then replaced by a fresh
                                                        // AgentInfo built from the trap values, so nothing
                                                        // read here reaches the record that is added.
                                                        Mgr.GetAgentByUUID(ref ainfo);
                                                        ainfo.LoginTime = _logintime;

                                                        // The new record uses the trap's MAC and computer
                                                        // name (possibly corrected by CheckSNMP), the
                                                        // construction time as login and a default logout
                                                        // time.
                                                        ainfo = new AgentInfo(UUID, MACAddress, ComputerName, _logintime, _logouttime);
                                                        // Writes the new agent to the database.
                                                        Mgr.AddAgent(ainfo);

                                                        // Same forced managed-dictionary insert as for a
                                                        // returning agent, applied to the newly added
                                                        // record.
                                                        if (IsManagedAgentCB != null &&
                                                            IsManagedAgentCB(ainfo.UUID) == false &&
                                                            addManagedAgentToDicForceCB != null)
                                                        {
                                                            // Trace of the forced insert for an agent that was
                                                            // not in the database.
                                                            _log.WriteLog(LogLevel.TRACE, string.Format("CheckAssetWorkItem - doAction({0}, {1})  Add to managed list force(Not in DB)", UUID, ComputerName));
                                                            // Again the current time is used as login time for
                                                            // the dictionary entry.
                                                            addManagedAgentToDicForceCB(new RemoteAgentInfo()
                                                            {
                                                                UUID = UUID,
                                                                ComputerName = ComputerName,
                                                                IPv4Address = AgentIPAddress,
                                                                IsOnline = true,
                                                                MAC = MACAddress,
                                                                LoginTime = DateTime.Now,
                                                                LogoutTime = new DateTime(),
                                                                ManagedType = Managed.Managed
                                                            });
                                                        }

                                                        // update agent's computer name if computer name in SNMP wasn't equal to WCFHost's ComputerName
                                                        UpdateComputerNameOnAgent();

                                                        // The new-agent path passes true to GetAsset.
                                                        GetAsset(true);

                                                        // notify UI that agent is online.
                                                        _log.WriteLog(LogLevel.TRACE, string.Format("CheckAssetWorkItem - doAction({0}, {1}), notify UI that agent is online", UUID, ComputerName));
                                                        // UI notification for the new agent, sent after its
                                                        // assets were collected.
                                                        notifyUIAgent(new RemoteAgentInfo()
                                                        {
                                                            UUID = UUID,
                                                            ComputerName = ComputerName,
                                                            MAC = MACAddress,
                                                            IPv4Address = AgentIPAddress,
                                                            IsOnline = true,
                                                            ManagedType = this.ManageState,
                                                            LoginTime = _logintime
                                                        });

                                                        // Released only on this success path, before the
                                                        // finally block disposes of the handle.
                                                        hMutex.ReleaseMutex();
                                                    }
                                                    else
                                                    {
                                                        // Another holder is adding this agent, so this trap
                                                        // is dropped.
                                                        _log.WriteLog(LogLevel.TRACE, string.Format("CheckAssetWorkItem - doAction({0}, {1}) managed, NOT existInDB but certificate is match and AddNewAgent is running, break", UUID, ComputerName));
                                                    }
                                                }
                                                finally
                                                {
                                                    // Release Mutex.
                                                    if (hMutex != null)
                                                    {
                                                        // Disposing closes this handle to the named mutex on
                                                        // every path, including when WaitOne(0) failed.
                                                        hMutex.Dispose();
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // Trace of a new managed agent whose auth key did
                                                // not match; it is not added.
                                                _log.WriteLog(LogLevel.TRACE, string.Format("CheckAssetWorkItem - doAction({0}, {1}), Managed, not in database and password is not matched", UUID, ComputerName));
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Remove the task queue for this agent.
                            ITaskQueueMgr queueMgr = TaskQueueFactory.GetTaskQueueMgr(CommLib.CommDef.DBPath());
                            // Any agent not reported as managed, including an Unknown state, loses
                            // all its queued tasks before anything else happens.
                            queueMgr.Delete(this.UUID);

                            // Agents not reported as managed but present in the database may be
                            // promoted to managed; those absent only cause a list refresh.
                            if (IsExistedInDatabase() == true)
                            {
                                // Certificate is checked only for agents that are in the database.
                                eCerResult = CheckCertificate();
                                // A bad certificate only records the agent, with the same
                                // once-only rule as the managed path.
                                if (eCerResult != CertificateResult.CertMatched)
                                {
                                    // Trace of an unmanaged agent in the database whose
                                    // certificate does not match.
                                    _log.WriteLog(LogLevel.TRACE, string.Format("CheckAssetWorkItem - doAction({0}, {1}), unmanaged existed in DB and certificate is NOT matched", UUID, ComputerName));

                                    if (IsExistedInUnCertificateListCB(UUID) == false)
                                    {
                                        // add to logbook.
                                        try
                                        {
                                            // A failed logbook write is ignored and the UUID is
                                            // still listed.
                                            iLogMgr.Insert(new LogbookEntry(UUID, ComputerName, LogbookAction.AgentCertificateIsNotMatched, LogbookResult.Failed));
                                        }
                                        catch (Exception)
                                        {
                                        }

                                        // update Not Certificated Machine List
                                        AddToUnCertificateListCB(UUID);
                                    }
                                }
                                else
                                {
                                    // change the managed state if the target agent was changed and it's ref count was changed(refcount+1)
                                    if (ManageState != Managed.Managed)
                                    {
                                        // If the service already holds this UUID as managed and it
                                        // was online before the trap, the reported state is
                                        // treated as stale and raised to Managed. This stops the
                                        // AddNewAgent call below from adding the agent a second
                                        // time.
                                        if (IsManagedAgentCB != null)
                                        {
                                            if (IsManagedAgentCB(UUID) == true)
                                            {
                                                if (oldOnlineStatus == true)
                                                {
                                                    // Raising the state also makes the next
                                                    // CheckAuthAndUpdateService take its managed branch
                                                    // and compare the auth key.
                                                    ManageState = Managed.Managed;
                                                    _log.WriteLog(LogLevel.TRACE, string.Format("CheckAssetWorkItem - doAction({0}, {1}) change to managed State to prevent add agent twice", UUID, ComputerName));
                                                }
                                            }
                                        }
                                    }

                                    // An Unknown state matches neither branch of this call, so
                                    // nothing is pushed to the service for it, yet it still
                                    // reaches AddNewAgent below.
                                    CheckAuthAndUpdateService();
                                    // An agent raised to Managed stops here; all other states go
                                    // on to be added.
                                    if (ManageState == Managed.Managed)
                                    {
                                        // Trace of the promoted agent ending the run.
                                        _log.WriteLog(LogLevel.TRACE, string.Format("CheckAssetWorkItem - doAction({0}, {1}), managed existed in DB and certificate is matched, BREAK;", UUID, ComputerName));
                                    }
                                    else
                                    {
                                        // Trace of an unmanaged agent in the database with a
                                        // matched certificate.
                                        _log.WriteLog(LogLevel.TRACE, string.Format("CheckAssetWorkItem - doAction({0}, {1}), ummanaged existed in DB and certificate is matched", UUID, ComputerName));

                                        // get a write authentication
                                        MailSetting setting = new MailSetting();
                                        // Loads the stored mail settings to hand to AddNewAgent.
                                        IEmailSetting settingMgr = BRAVATRAFactory.CreateMailSetting(CommLib.CommDef.DBPath());
                                        // Fills setting in place.
                                        settingMgr.Get(ref setting);

                                        // AddNewAgent takes these values by position, so the order
                                        // Address, Password, SMTPServer, Port must be kept.
                                        List<string> settingInfo = new List<string>();
                                        // First entry: address.
                                        settingInfo.Add(setting.Address);
                                        // Second entry: password.
                                        settingInfo.Add(setting.Password);
                                        // Third entry: SMTP server.
                                        settingInfo.Add(setting.SMTPServer);
                                        // Fourth entry: port.
                                        settingInfo.Add(setting.Port);

                                        // do AddNewAgent since UUID of unmanaged agent is existed in database.
                                        AddNewAgent AddNew = new AddNewAgent(UUID, AgentIPAddress, this.AuthKey, MACAddress, ComputerName,
                                            settingInfo, this.myRemote, myMoveAgentCallback, UpdateAgentOnlineStatusInService/*collectinfoCallback*/,
                                            new RemoteAgentInfo()
                                            {
                                                UUID = UUID,
                                                ComputerName = ComputerName,
                                                IPv4Address = AgentIPAddress,
                                                IsOnline = true,
                                                MAC = MACAddress,
                                                ManagedType = Managed.Managed,
                                                LoginTime = DateTime.Now,
                                                LogoutTime = new DateTime()
                                            }, myCopyAgentDataIntoManagedCallback, notifyUIAgent, mySendAgentsToUIByWorkItem/*notifyUIListCallback*/,
                                            AddToUnCertificateListCB/*addtouncertificatelistcb*/, IsExistedInUnCertificateListCB/*isexistedinuncertificatelistcb*/, true
                                            );

                                        // The add runs on its own thread, but Join makes this item
                                        // wait for it, so the SNMP mutex for this UUID stays held
                                        // until the add is finished.
                                        Thread threadDoAction = new Thread(AddNew.doAction);
                                        // Starts the add.
                                        threadDoAction.Start();
                                        // Waits for the add to finish.
                                        threadDoAction.Join();
                                    }
                                }
                            }
                            else// not existed in DB
                            {
                                // For an UnManaged agent this pushes its state to the service; an
                                // Unknown state pushes nothing.
                                CheckAuthAndUpdateService();

                                // Trace of an unmanaged agent that is not in the database.
                                _log.WriteLog(LogLevel.TRACE, string.Format("CheckAssetWorkItem - doAction({0}, {1}), unmanaged and NOT existed in DB", UUID, ComputerName));

                                // The client's unmanaged list is refreshed so the new agent can
                                // appear there; a null callback skips it.
                                if (mySendUnmanagedListFunc != null)
                                {
                                    // Sends the refreshed list.
                                    mySendUnmanagedListFunc();
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any failure inside the locked section ends up here. Execution then continues
                    // to the release below, so the lock is not kept after an error.
                    _log.WriteLog(LogLevel.ERROR, string.Format("CheckAssetWorkItem - doAction() {0}: {1}", ex.GetType(), ex.ToString()));
                }

                // Cleanup runs only for the holder of the lock. Close comes first and its failure
                // is only logged, so ReleaseMutex is always reached; it must run on this same
                // thread because mutex ownership is per thread.
                if (hOwnSingleton == true)
                {
                    try
                    {
                        // Closes the connection opened by InitWCF.
                        _console.Close();
                    }
                    catch (Exception ex)
                    {
                        // A failed Close is only logged so the release still happens.
                        _log.WriteLog(LogLevel.ERROR, string.Format("CheckAssetWorkItem - doAction() _console.Close() {0}: {1}", ex.GetType(), ex.ToString()));
                    }

                    // Lets the next waiting item for this UUID proceed.
                    mutex.ReleaseMutex();
                }
            }

            // Trace of the run ending.
            _log.WriteLog(LogLevel.TRACE, string.Format("CheckAssetWorkItem - doAction() UUID: {0} End", UUID));
        }

        /// <summary>
        /// Reads the local computer name through WMI from the CSName property of
        /// Win32_OperatingSystem. It returns the first non-null value, or an empty string when none
        /// is found.
        /// </summary>
        protected string GetConsoleComputerName()
        {
            // Empty unless an instance carries a value.
            string ccn = string.Empty;
            // Both the searcher and the result collection are disposed when the query completes.
            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_OperatingSystem"))
            {
                // Runs the query.
                using (ManagementObjectCollection moc = searcher.Get())
                {

                    // Stops at the first instance that has a name.
                    foreach (ManagementObject o1 in moc)
                    {

                        // Instances with a null value are skipped.
                        if (o1.GetPropertyValue("csname") != null)
                        {
                            // Stores the name found.
                            ccn = o1["csname"].ToString();
                            // Stops after the first name.
                            break;
                        }
                    }

                }
            }

            // Returns the name or an empty string.
            return ccn;
        }

        /// <summary>
        /// Pushes this service's computer name to the agent as an encrypted command. Any failure is
        /// only logged, so the caller's GetAsset and UI notification still run.
        /// </summary>
        protected void UpdateComputerNameOnAgent()
        {
            // Errors in the encryption or the remote call are contained here.
            try
            {
                // Update the Wcf Host's ComputerName on agent
                List<string> args = new List<string>();
                // The command and its argument are both encrypted with the agent's AuthKey, so the
                // agent must hold the same key to read them.
                args.Add(WcfBase.WcfBasicFunc.EncryptTxt(CAComm.WcfCmd._CMD_UpdateConsoleComputerName, this.AuthKey));
                // The second argument is this machine's name from WMI.
                args.Add(WcfBase.WcfBasicFunc.EncryptTxt(GetConsoleComputerName(), this.AuthKey));
                // Sent over the connection opened by InitWCF; the reply is ignored.
                _console.CmdA(args);
            }
            catch (Exception ex)
            {
                // Logs the failure.
                _log.WriteLog(LogLevel.ERROR, string.Format("CheckAssetWorkItem - doAction() UpdateComputerNameOnAgent ExMsg: {0}", ex.ToString()));
            }
        }

        /// <summary>
        /// Counts an agent as known only when a General.db file exists in the database folder and
        /// the stored record for UUID has both a computer name and a MAC. A record missing either
        /// one counts as absent.
        /// </summary>
        protected bool IsExistedInDatabase()
        {
            // A missing database file means no agent is known yet, so the manager is never
            // created.
            if (File.Exists(CommLib.CommDef.DBPath() + "\\General.db") == false)
            {
                // No database file.
                return false;
            }

            // Manager for the record lookup.
            IAgentMgr Mgr = BRAVATRAFactory.CreateAgentMgr(CommLib.CommDef.DBPath());
            AgentInfo ainfo = new AgentInfo(UUID);

            // Fills ainfo in place from the stored record.
            Mgr.GetAgentByUUID(ref ainfo);

            // Both fields must be non-empty to count as present.
            if (string.IsNullOrEmpty(ainfo.ComputerName) == false &&
                string.IsNullOrEmpty(ainfo.MACAddress) == false)
            {
                // Record found.
                return true;
            }

            // Record missing or incomplete.
            return false;
        }

        /// <summary>
        /// Parses the trap into the identity fields. Bindings are read by position: 0 must be
        /// "Agent online", then 1 UUID, 2 computer name, 3 IP, 4 MAC, 5 managed state. Any other
        /// first binding leaves every field untouched. A trap with fewer than six bindings throws
        /// after some fields are set; the error is logged and doAction continues with those values.
        /// </summary>
        protected void CheckSNMP()
        {
            // Errors are contained here.
            try
            {
                // Only a trap whose first binding is "Agent online" is parsed.
                if (packet.VbCount > 0 && packet.VbList[0].Value.Equals("Agent online"))
                {
                    // UUID.
                    UUID = (string)packet.VbList[1].Value.Clone();
                    // Computer name.
                    ComputerName = (string)packet.VbList[2].Value.Clone();
                    // IP address.
                    AgentIPAddress = (string)packet.VbList[3].Value.Clone();
                    // MAC.
                    MACAddress = (string)packet.VbList[4].Value.Clone();

                    // Exact, case-sensitive match: "Managed" and "Unmanaged" map to their states,
                    // and any other text gives Unknown, which doAction handles like an agent that
                    // is not managed.
                    ManageState = Managed.Unknown;
                    if ((string)packet.VbList[5].Value.Clone() == "Managed")
                    {
                        // Exactly "Managed".
                        ManageState = Managed.Managed;
                    }
                    else if ((string)packet.VbList[5].Value.Clone() == "Unmanaged")
                    {
                        // Exactly "Unmanaged".
                        ManageState = Managed.UnManaged;
                    }
                    else
                    {
                        // Any other text.
                        ManageState = Managed.Unknown;
                    }

                    // Trace of the parsed values.
                    _log.WriteLog(LogLevel.TRACE, string.Format("CheckAssetWorkItem - CheckSNMP - doAction({0}, {1}) State: {2}, IP: {3}, MAC: {4}", UUID, ComputerName, ManageState.ToString(), AgentIPAddress, MACAddress));

                    #region "Check managed Agent's UUID on the database"
                    //
                    // Force database's hostname = 3rd snmp variable
                    //
                    if (File.Exists(CommLib.CommDef.DBPath() + "\\General.db") == true)
                    {
                        // Trace of the database being present.
                        _log.WriteLog(LogLevel.TRACE, "CheckAssetWorkItem - CheckSNMP - doAction() - database existed");
                        // Manager for the name lookup.
                        IAgentMgr Mgr = BRAVATRAFactory.CreateAgentMgr(CommLib.CommDef.DBPath());
                        AgentInfo ainfo = new AgentInfo(UUID);

                        // Fills ainfo in place from the stored record.
                        Mgr.GetAgentByUUID(ref ainfo);
                        // Skips the correction when no record is returned.
                        if (ainfo != null)
                        {
                            // No stored name means nothing to correct.
                            if (!string.IsNullOrEmpty(ainfo.ComputerName))
                            {
                                // The comparison ignores case, so the stored name replaces the
                                // reported one only when they differ in more than case. For
                                // example, "pc-01" against a stored "PC-01" keeps "pc-01", while
                                // "pc-01" against a stored "PC-02" becomes "PC-02".
                                if (ainfo.ComputerName.ToLower().CompareTo(ComputerName.ToLower()) != 0)
                                {
                                    // Trace of the name being replaced.
                                    _log.WriteLog(LogLevel.TRACE, "CheckAssetWorkItem - CheckSNMP - doAction() - Computer Name in SNMP is not same as the name in database, replace by the name in database");
                                    // The stored name wins.
                                    ComputerName = ainfo.ComputerName;
                                }
                            }
                        }
                    }

                    #endregion
                }
            }
            catch (Exception ex)
            {
                // Any parse or lookup error is logged here and not rethrown.
                _log.WriteLog(LogLevel.ERROR, string.Format("CheckAssetWorkItem - CheckSNMP - doAction() - ExceptionMsg: {0}, Stack: {1}", ex.Message, ex.StackTrace));
            }
        }

        /// <summary>
        /// Asks the task queue whether a task of the given category is waiting for this UUID.
        /// </summary>
        protected bool IsTaskTypeQueued(TaskQueueCategory eCategory)
        {
            // Trace marker.
            _log.WriteLog(LogLevel.TRACE, "CheckAssetWorkItem - IsTaskTypeQueued() Start");
            // Queue manager for the lookup.
            ITaskQueueMgr queueMgr = TaskQueueFactory.GetTaskQueueMgr(CommLib.CommDef.DBPath());

            // True when such a task is waiting.
            return queueMgr.IsTaskExist(this.UUID, eCategory);
        }

        /// <summary>
        /// Sends the agent a "Remote_AgentDelete" command when a delete task is queued. It clears
        /// the agent's entire task queue while the command runs, then waits for the command to
        /// finish.
        /// </summary>
        protected void DeleteOfflineAgent()
        {
            // Trace marker for the start.
            _log.WriteLog(LogLevel.TRACE, string.Format("CheckAssetWorkItem - doAction({0}, {1}) DeleteOfflineAgent Start", UUID, ComputerName));
            // Queue manager for the check and the clear.
            ITaskQueueMgr queueMgr = TaskQueueFactory.GetTaskQueueMgr(CommLib.CommDef.DBPath());
            // Checked again here even though doAction already checked it, so the method is safe to
            // call on its own.
            if (queueMgr.IsTaskExist(this.UUID, TaskQueueCategory.DeleteAgent) == true)
            {
                // Only the first DeleteAgent entry found is used; its contents are not read, only
                // its existence.
                TaskQueueEntry tqe = null;
                // All tasks queued for this UUID.
                List<TaskQueueEntry> Tasklist = queueMgr.Get(this.UUID);
                // Looks for the delete entry.
                foreach (TaskQueueEntry task in Tasklist)
                {
                    // First DeleteAgent entry.
                    if (task.Category == TaskQueueCategory.DeleteAgent)
                    {
                        // Keeps it.
                        tqe = task;
                        // Stops at the first match.
                        break;
                    }
                }
                // Only a delete entry found in the list triggers the command.
                if (tqe != null)
                {
                    // The command targets only the IP from the trap.
                    List<string> destIPAddress = new List<string>(); destIPAddress.Add(AgentIPAddress);
                    // The command is keyed with the agent's AuthKey and sent without arguments.
                    WcfFunc_CmdA AgentCmdA = new WcfFunc_CmdA(destIPAddress, this.AuthKey, this.UUID, this.ComputerName, "Remote_AgentDelete", new List<string>(), null, null);

                    // Runs the command on its own thread.
                    System.Threading.Thread threadCmdA = new System.Threading.Thread(AgentCmdA.doAction);
                    // The command starts before the queue is cleared.
                    threadCmdA.Start();

                    // Removes every queued task for this UUID, not just the delete, while the
                    // command is in progress.
                    queueMgr.Delete(this.UUID);

                    // Waits for the command, so the caller continues only after it ends.
                    threadCmdA.Join();
                }
            }
            else
            {
                // Trace of no delete task being found.
                _log.WriteLog(LogLevel.TRACE, string.Format("CheckAssetWorkItem - doAction({0}, {1}) DeleteOfflineAgent - didn't existed delete task queue", this.UUID, this.ComputerName));
            }
            // Trace marker for the end.
            _log.WriteLog(LogLevel.TRACE, string.Format("CheckAssetWorkItem - doAction({0}, {1}) DeleteOfflineAgent End", UUID, ComputerName));
        }

        /// <summary>
        /// Applies the first queued ChangePassword task. Argument[0] is sent as the command's only
        /// argument and Argument[1] serves as the key for the command, so each entry needs at least
        /// two arguments. Only the ChangePassword tasks are removed, and the method waits for the
        /// command to finish.
        /// </summary>
        protected void CheckChangePassword()
        {
            // Trace marker for the start.
            _log.WriteLog(LogLevel.TRACE, "CheckAssetWorkItem - CheckChangePassword() Start");
            // Queue manager for the check and the removal.
            ITaskQueueMgr queueMgr = TaskQueueFactory.GetTaskQueueMgr(CommLib.CommDef.DBPath());
            // Checked again so the method also works when called on its own.
            if (queueMgr.IsTaskExist(this.UUID, TaskQueueCategory.ChangePassword) == true)
            {
                // Trace of the task being found.
                _log.WriteLog(LogLevel.TRACE, string.Format("CheckAssetWorkItem({0}) CheckChangePassword Change Password Task Exist", this.UUID));
                // The first ChangePassword entry in the list is the one applied.
                TaskQueueEntry tqe = null;
                // All tasks queued for this UUID.
                List<TaskQueueEntry> Tasklist = queueMgr.Get(this.UUID);
                // Looks for the password entry.
                foreach (TaskQueueEntry task in Tasklist)
                {
                    // First ChangePassword entry.
                    if (task.Category == TaskQueueCategory.ChangePassword)
                    {
                        // Keeps it.
                        tqe = task;
                        // Stops at the first match.
                        break;
                    }
                }
                // Only a password entry found in the list triggers the command.
                if (tqe != null)
                {
                    // The command targets only the IP from the trap.
                    List<string> destIPAddress = new List<string>(); destIPAddress.Add(AgentIPAddress);

                    // Arguments for the command.
                    List<string> changePWArgs = new List<string>();
                    // First task argument is the value sent.
                    changePWArgs.Add(tqe.Argument[0]);

                    // The key comes from the task's second argument, not from this item's AuthKey.
                    WcfFunc_CmdA AgentCmdA = new WcfFunc_CmdA(destIPAddress, tqe.Argument[1], this.UUID, this.ComputerName, "ChangePassword", changePWArgs, null, null);

                    // Runs the command on its own thread.
                    System.Threading.Thread threadCmdA = new System.Threading.Thread(AgentCmdA.doAction);
                    // The command starts before the task is removed.
                    threadCmdA.Start();

                    // Removes only the ChangePassword tasks, leaving any queued delete in place.
                    queueMgr.Delete(this.UUID, TaskQueueCategory.ChangePassword);

                    // Waits for the command to finish.
                    threadCmdA.Join();
                }
            }
            else
            {
                // Trace of no password task being found.
                _log.WriteLog(LogLevel.TRACE, string.Format("CheckAssetWorkItem({0}) CheckChangePassword Change Password Task NOT Exist", this.UUID));
            }
            // Trace marker for the end.
            _log.WriteLog(LogLevel.TRACE, "CheckAssetWorkItem - CheckChangePassword() End");
        }

        /// <summary>
        /// Pushes the agent's current state to the service through UpdateAgent. A managed agent is
        /// pushed only when its certificate matched and the agent confirms the auth key. An
        /// UnManaged agent is pushed without either check. Unknown is not pushed. Exceptions are
        /// swallowed, including one thrown by a null UpdateAgent.
        /// </summary>
        protected void CheckAuthAndUpdateService()
        {
            // Trace marker for the start.
            _log.WriteLog(LogLevel.TRACE, string.Format("CheckAssetWorkItem({0}, {1}) CheckAuthAndUpdateService Start", UUID, ComputerName));

            // Errors in the auth check or the push are swallowed.
            try
            {
                // Reads eCerResult, so callers must run CheckCertificate first.
                if (ManageState == Managed.Managed && this.eCerResult == CertificateResult.CertMatched)
                {
                    // Trace of the managed case with a matched certificate.
                    _log.WriteLog(LogLevel.TRACE, string.Format("CheckAssetWorkItem({0}, {1}) CheckAuthAndUpdateService Managed Client and Certificate matched", UUID, ComputerName));

                    // The result is kept in bIsAuthMatch for doAction's later branches.
                    bIsAuthMatch = CompareAuthKeyFromManagedAgent();
                    // The push happens only after a confirmed auth key.
                    if (bIsAuthMatch == true)
                    {
                        // Trace of the auth key being confirmed.
                        _log.WriteLog(LogLevel.TRACE, string.Format("CheckAssetWorkItem({0}, {1}) CheckAuthAndUpdateService Managed Client and Auth matched", UUID, ComputerName));
                        // Pushes the managed agent with the construction-time login time.
                        UpdateAgent(ManageState, new RemoteAgentInfo()
                            {
                                UUID = UUID,
                                ComputerName = ComputerName,
                                MAC = MACAddress,
                                IPv4Address = AgentIPAddress,
                                IsOnline = true,
                                ManagedType = this.ManageState,
                                LoginTime = _logintime
                            });
                    }
                }
                else if (ManageState == Managed.UnManaged)
                {
                    // Trace of the unmanaged case.
                    _log.WriteLog(LogLevel.TRACE, string.Format("CheckAssetWorkItem({0}, {1}) CheckAuthAndUpdateService UnManaged Client and Certificate matched", UUID, ComputerName));
                    // Pushes the unmanaged agent with the construction-time login time.
                    UpdateAgent(ManageState, new RemoteAgentInfo()
                        {
                            UUID = UUID,
                            ComputerName = ComputerName,
                            MAC = MACAddress,
                            IPv4Address = AgentIPAddress,
                            IsOnline = true,
                            ManagedType = this.ManageState,
                            LoginTime = _logintime
                        });
                }
            }
            catch (Exception) { };
        }

        /// <summary>
        /// Sends the agent an encrypted auth-key check and decrypts each reply with the same
        /// AuthKey. The result is true only when the first decrypted reply is exactly "OK". An
        /// empty reply, another first value, or any exception (for example a reply that will not
        /// decrypt) gives false.
        /// </summary>
        protected bool CompareAuthKeyFromManagedAgent()
        {
            // Stays false unless the agent answers "OK".
            bool bAuthMatch = false;

            try
            {
                // Command list for the remote call.
                List<string> args = new List<string>();
                // The command is encrypted with AuthKey, so an agent holding another key cannot
                // answer correctly.
                args.Add(WcfBase.WcfBasicFunc.EncryptTxt(CAComm.WcfCmd._CMD_CheckAuthenticationKey, this.AuthKey));
                
                // Uses the connection opened by InitWCF in doAction.
                List<string> sAuth_recv = _console.CmdA(args);
                // Replies are decrypted in place, one entry at a time.
                for (int i = 0; i < sAuth_recv.Count; i++)
                {
                    // Decrypts one reply with AuthKey.
                    sAuth_recv[i] = WcfBase.WcfBasicFunc.DecryptTxt(sAuth_recv[i], this.AuthKey);
                }
                
                // Only the first reply counts, and the comparison is case-sensitive.
                if (sAuth_recv.Count > 0 && sAuth_recv[0].Equals("OK"))
                {
                    // Agent confirmed the key.
                    bAuthMatch = true;
                }
            }
            catch (Exception) { };

            // Returns the match result.
            return bAuthMatch;
        }
    }
}
