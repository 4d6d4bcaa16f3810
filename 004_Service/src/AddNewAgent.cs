/*
 * Pairs one remote agent with this service over the WCF console connection and, on acceptance,
 * records the agent locally. doAction runs the whole sequence: it opens the connection and checks
 * the certificate with inherited members, then sends an encrypted set-authentication-key command.
 * On the approval path it polls the agent for a pairing result while watching a named cancel
 * event. On acceptance it pushes e-mail settings, fetches assets, adds or updates the agent's
 * database row and hands the remote data to the copy callback. Each outcome is reported either as
 * a two-item list [status, UUID] through myRemote or as a RemoteAgentInfo through notifyUIAgent,
 * and a logbook entry is written at the end under rules that depend on withoutApprove.
 */
using System;
using System.Threading;
using CommLib;
using System.ServiceModel;
using XMLParser;
using System.Collections.Generic;
using dBAccess;
using WcfBase;
using CAComm;
using System.Diagnostics;

namespace WcfConsoleService
{
    /// <summary>
    /// Work item for one pairing attempt, built per agent; the inherited state it relies on (UUID,
    /// AuthKey, _console, strReturn, myRemote) comes through the base constructor and members.
    /// </summary>
    class AddNewAgent : GetAssetWorkItem
    {
        /// <summary>
        /// MAC reported by the agent; written to the database row and to the UI notification on
        /// success.
        /// </summary>
        protected string MACAddress;
        /// <summary>
        /// Stored by the constructor but never called in this class.
        /// </summary>
        protected MoveAgentFromUnmanagedToManagedCallBack myMoveAgentCallback;
        /// <summary>
        /// Agent data handed to the copy callback after a successful pairing; the database row
        /// itself is built from the separate UUID, MAC and name values.
        /// </summary>
        protected RemoteAgentInfo myRemoteAgentData;
        /// <summary>
        /// Called once, after the database add or modify, with myRemoteAgentData.
        /// </summary>
        protected CopyAgentDataIntoManagedCallback myCopyAgentDataIntoManagedCallback;
        /// <summary>
        /// Used only for a successful pairing without approval; all other outcomes are reported
        /// through myRemote.
        /// </summary>
        protected SendAgentsToUIByWorkItem notifyUIAgent;
        /// <summary>
        /// Together with the next field, keeps a certificate-mismatch logbook entry from being
        /// written more than once per UUID on the without-approve path.
        /// </summary>
        protected AddToUnCertificateListCallback AddToUnCertificateListCB;
        protected IsExistedInUnCertificateListCallback IsExistedInUnCertificateListCB;
        /// <summary>
        /// Each address is sent as its own encrypted argument of the set-e-mail command after a
        /// successful pairing.
        /// </summary>
        protected List<string> _eMail = new List<string>();
        // if agent is already installed agent or which agent is installing from sell central, withoutApprove is true.
        private bool withoutApprove;

        /// <summary>
        /// constructor
        /// </summary>
        public AddNewAgent(string strUUID, string strIP, string authkey,
            string strMAC, string strComputerName,
            List<string> eMail,
            SendMsgToUI sendToUI,
            MoveAgentFromUnmanagedToManagedCallBack moveAgentCallback,
            UpdateOnlineStatusCallback updateService,
            RemoteAgentInfo remoteData,
            CopyAgentDataIntoManagedCallback copyAgentDataIntoManagedCB,
            SendAgentsToUIByWorkItem notifyUIagent,
            UpdateUIOnlineStatusCallback updateAgentToUI,
            AddToUnCertificateListCallback addtouncertificatelistcb,
            IsExistedInUnCertificateListCallback isexistedinuncertificatelistcb,
            bool bWithoutApprove)
            : base(strUUID, strIP, authkey, strComputerName, sendToUI, updateService, updateAgentToUI)
        {
            MACAddress = strMAC;
            // GetRange(0, Count) makes a new list with the same strings, so later changes to the
            // caller's list do not alter what is sent; a null eMail throws here.
            _eMail = eMail.GetRange(0, eMail.Count);
            myMoveAgentCallback = moveAgentCallback;
            myRemoteAgentData = remoteData;
            myCopyAgentDataIntoManagedCallback = copyAgentDataIntoManagedCB;
            notifyUIAgent = notifyUIagent;
            AddToUnCertificateListCB = addtouncertificatelistcb;
            IsExistedInUnCertificateListCB = isexistedinuncertificatelistcb;
            // Drives four choices in doAction: whether the mutex is taken, which set-key command
            // is sent, whether polling happens and how the logbook entry is written.
            withoutApprove = bWithoutApprove;
        }

        /// <summary>
        /// do action
        /// </summary>
        override public void doAction()
        {
            // One call handles connect, pairing, registration and reporting in sequence; nothing
            // is returned, and results leave only through the callbacks and the logbook.
            _log.WriteLog(LogMgr.LogLevel.enumDEBUG, "AddNewAgent - doAction() Start");
			
			// use mutex to make sure that only one workitem is triggered during pairing.
			using(System.Threading.Mutex mutex = new System.Threading.Mutex(false, String.Format("WorkItem_AddNewAgent_{0}", UUID)))
			{
            // Only the approval path waits on the per-UUID named mutex, so a second pairing for
            // the same UUID blocks until the first releases it; the without-approve path runs
            // unguarded.
            if (!withoutApprove)
            {
                 mutex.WaitOne();
            }

            // Collects the UI report: index 0 is a status string and the UUID is appended last.
            List<string> strRemote = new List<string>();
            // Starts as a failed pairing; later branches overwrite LogResult, so any path that
            // sets nothing is logged as FAILED.
            CommLib.LogbookEntry log = new LogbookEntry(DateTime.Now, UUID, ComputerName, LogbookAction.PAIRING, LogbookResult.FAILED);
            // Every branch below, whether success or failure, ends by reporting to the UI, so the
            // caller always gets one answer per attempt.
            if (InitWCF())
            {
                _log.WriteLog(LogMgr.LogLevel.enumDEBUG, "AddNewAgent - InitWCF() Success");

                // Only CheckCertificateMatched goes on to send commands; mismatch and other
                // results just close the console and report failure.
                CertificateResult certResult = CheckCertificate();
                if (CertificateResult.CheckCertificateMatched == certResult)
                {
                    _log.WriteLog(LogMgr.LogLevel.enumDEBUG, "AddNewAgent - CheckCertificate() Certificate matched ");
                    try
                    {
                        // Argument layout for CmdN: index 0 is the command, then the auth key,
                        // then this machine's name, each encrypted with the UUID as the second
                        // argument of EncryptTxt.
                        List<string> _in = new List<string>();
                        if (!withoutApprove)
                        {
                            _log.WriteLog(LogMgr.LogLevel.enumDEBUG, string.Format("AddNewAgent - UUID: {0} do action, need agent approve", UUID));
                            _in.Add(WcfBasicFunc.EncryptTxt(WcfCmd._CMD_SetAuthenticationKey, UUID));
                        }
                        else
                        {
                            _log.WriteLog(LogMgr.LogLevel.enumDEBUG, string.Format("AddNewAgent - UUID: {0} do action, DON'T need agent approve", UUID));
                            _in.Add(WcfBasicFunc.EncryptTxt(WcfCmd._CMD_SetAuthenticationKeyWitoutApprove, UUID));
                        }
                        
                        _in.Add(WcfBasicFunc.EncryptTxt(AuthKey, UUID));
                        _in.Add(WcfBasicFunc.EncryptTxt(Environment.MachineName, UUID));

                        List<string> _out = new List<string>();
                        // With approval, the first CmdN only starts pairing; its reply is not
                        // decrypted and is replaced by the polling results below.
                        if (!withoutApprove)
                        {
                            _log.WriteLog(LogMgr.LogLevel.enumDEBUG, "AddNewAgent - To set auth key");
                            _out = _console.CmdN(_in);

                            // Named event shared by name with whatever code cancels this UUID's
                            // pairing; opening it by name gives the same kernel object if it
                            // already exists.
                            string eventString = CommDef.GetCancelPairingEventString(UUID);
                            
                            try
                            {
                                bool bEventCreatedNew = false;
                                EventWaitHandle evCancelPairing = new EventWaitHandle(false, EventResetMode.ManualReset, eventString, out bEventCreatedNew);
                                if (bEventCreatedNew)
                                {
                                    _log.WriteLog(LogMgr.LogLevel.enumDEBUG, string.Format("AddNewAgent - Create a new event - {0}", eventString));
                                }
                                else
                                {
                                    _log.WriteLog(LogMgr.LogLevel.enumDEBUG, string.Format("AddNewAgent - Get an event - {0}", eventString));
                                }

                                // Clears any signal left from an earlier cancel so this attempt
                                // does not stop on its first wait.
                                evCancelPairing.Reset();

                                // Only the command slot changes, so the result check still carries
                                // the auth key and machine name in slots 1 and 2.
                                _in[0] = WcfBasicFunc.EncryptTxt(WcfCmd._CMD_CheckPairingResult, UUID);

                                // At most 12 polls, each followed by up to a 5000 ms cancel wait,
                                // giving roughly 60 s of waiting; for example, an accept seen on
                                // the third poll comes after two 5 s waits.
                                for (int i = 0; i < 12; i++)
                                {
                                    _log.WriteLog(LogMgr.LogLevel.enumDEBUG, String.Format("AddNewAgent check loop UUID: {0}, index: {1}", UUID, i));
                                    _out = _console.CmdN(_in);
                                    for (int j = 0; j < _out.Count; j++)
                                    {
                                        // Replies are decrypted in place so strReturn below
                                        // compares plain text.
                                        _out[j] = WcfBasicFunc.DecryptTxt(_out[j], UUID);
                                    }

                                    if (_out.Count > 0)
                                    {
                                        _log.WriteLog(LogMgr.LogLevel.enumDEBUG, String.Format("AddNewAgent pairing result UUID: {0}, _out[0]: {1}", UUID, _out[0]));
                                    }

                                    // Accept, reject and timeout end the loop; any other reply, or
                                    // no reply, leads to the cancel wait.
                                    if (_out.Count > 0 && (_out[0] == "Pair_ACCEPT" || _out[0] == "Pair_REJECT" ||
                                        _out[0] == "Pair_TIMEOUT"))
                                    {
                                        break;
                                    }
                                    else if (evCancelPairing.WaitOne(5000))
                                    {
                                        // The cancel event was signalled within the 5 s wait, so
                                        // the agent is told to cancel instead of being polled
                                        // again.
                                        _log.WriteLog(LogMgr.LogLevel.enumDEBUG, String.Format("AddNewAgent pairing Get cancel event UUID: {0}", UUID));
                                        // Appends the cancel command as a fourth argument, leaving
                                        // the check command in slot 0.
                                        _in.Add(WcfBasicFunc.EncryptTxt(WcfCmd._CMD_CancelPairing, UUID));
                                        _out = _console.CmdN(_in);
                                        for (int j = 0; j < _out.Count; j++)
                                        {
                                            _out[j] = WcfBasicFunc.DecryptTxt(_out[j], UUID);
                                        }

                                        if (_out.Count > 0)
                                        {
                                            _log.WriteLog(LogMgr.LogLevel.enumDEBUG, String.Format("AddNewAgent pairing result cancel UUID: {0}, _out[0]: {1}", UUID, _out[0]));
                                        }
                                        // _out now holds the cancel reply, whose first item
                                        // becomes strReturn, for example Pair_Cancel.
                                        break;
                                    }
                                }
                                // Reset again so the next pairing attempt for this UUID starts
                                // unsignalled. If all 12 polls end without a terminal reply, _out
                                // keeps the last reply and it falls through to the generic failure
                                // branch.
                                evCancelPairing.Reset();
                            }
                            catch (Exception ex)
                            {
                                // Errors from the event or polling are only logged; _out keeps
                                // whatever it last held and result handling continues below.
                                _log.WriteLog(LogMgr.LogLevel.enumERROR, String.Format("AddNewAgent - UUID: {0}, Event: {1}, ExMsg: {2}, Stack: {3}",
                                    UUID, eventString, ex.Message, ex.StackTrace));
                            }
                        }
                        else
                        {
                            _log.WriteLog(LogMgr.LogLevel.enumDEBUG, "AddNewAgent - To set auth key without approve");
                            // Without approval one call settles the result, with no polling and no
                            // cancel handling.
                            _out = _console.CmdN(_in);

                            for (int i = 0; i < _out.Count; i++)
                            {
                                _out[i] = WcfBasicFunc.DecryptTxt(_out[i], UUID);
                            }
                        }

                        // An empty reply leaves Fail, which matches none of the pairing outcomes
                        // and ends in the generic failure branch.
                        strReturn = "Fail";
                        if (_out.Count > 0) { strReturn = _out[0]; }

                        if (strReturn.Equals("Pair_ACCEPT"))
                        {
                            _log.WriteLog(LogMgr.LogLevel.enumDEBUG, String.Format("AddNewAgent - UUID: {0} Set auth key OK. Add agent into database", UUID));
                            // Marks the logbook entry a success even if the e-mail, asset or
                            // database steps below fail.
                            log.LogResult = LogbookResult.SUCCESS;

                            // send eMail
                            _log.WriteLog(LogMgr.LogLevel.enumINFO, string.Format("AddNewAgent - UUID: {0}, To set eMail settings", UUID));

                            // E-mail settings go only to accepted agents; the reply is just logged
                            // and does not change the reported result.
                            List<string> _in_e = new List<string>();
                            _in_e.Add(WcfBasicFunc.EncryptTxt(WcfCmd._CMD_SetEmailSetting, UUID));
                            foreach (string eAccnt in _eMail)
                            {
                                _in_e.Add(WcfBasicFunc.EncryptTxt(eAccnt, UUID));
                            }

                            List<string> _out_e = _console.CmdN(_in_e);

                            string eRes = "Fail";
                            // Only the first reply item is decrypted and checked; no reply counts
                            // as Fail.
                            if (_out_e.Count > 0) { eRes = WcfBasicFunc.DecryptTxt(_out_e[0], UUID); }

                            if (eRes == "OK")
                            {
                                _log.WriteLog(LogMgr.LogLevel.enumDEBUG, "AddNewAgent - Set Email Success");
                            }
                            else
                            {
                                _log.WriteLog(LogMgr.LogLevel.enumDEBUG, "AddNewAgent - Set Email Failed");
                            }

                            //get asset on add new agent
                            if (GetAsset(true) == GetAssetReturnCode.Success)
                            {
                                _log.WriteLog(LogMgr.LogLevel.enumDEBUG, "AddNewAgent - Get Asset Success");
                                // On success the UI status is AgentAddSuccess or AgentRefreshFail
                                // depending on the asset fetch; the database registration below
                                // runs either way.
                                strRemote.Add("AgentAddSuccess");
                            }
                            else
                            {
                                _log.WriteLog(LogMgr.LogLevel.enumDEBUG, "AddNewAgent - Get Asset Failed");
                                strRemote.Add("AgentRefreshFail");
                            }

                            // Login time is now, and the logout time is default(DateTime), the
                            // minimum value.
                            AgentInfo newAgentInfo = new AgentInfo(this.UUID, MACAddress, ComputerName, DateTime.Now, new DateTime());

                            AgentInfo oldAgentInfo = new AgentInfo(this.UUID);
                            IAgentMgr myAgent = BRAVATRAFactory.CreateAgentMgr(CommDef.DBPath());
                            // Loads any existing row for this UUID into oldAgentInfo by reference.
                            myAgent.GetAgentByUUID(ref oldAgentInfo);
                            // An existing row with a blank or null name or MAC is treated as
                            // absent, so a new row is added instead of updated.
                            if (oldAgentInfo.ComputerName == null || oldAgentInfo.ComputerName == ""
                                || oldAgentInfo.MACAddress == null || oldAgentInfo.MACAddress == "")
                            {
                                // Up to three add attempts, 100 ms apart; a return greater than
                                // zero counts as success, and three failures are only logged.
                                for (int i = 0; i < 3; i++)
                                {
                                    if (myAgent.AddAgent(newAgentInfo) > 0)
                                    {
                                        _log.WriteLog(LogMgr.LogLevel.enumDEBUG, "AddNewAgent - Add agent into DB success");
                                        break;
                                    }
                                    else
                                    {
                                        _log.WriteLog(LogMgr.LogLevel.enumDEBUG, "AddNewAgent - Add agent into DB Failed, retry again");
                                        Thread.Sleep(100);
                                    }
                                }
                            }
                            else
                            {
                                // A complete existing row is overwritten with the new MAC, name
                                // and times.
                                myAgent.ModifyAgent(newAgentInfo);
                            }

                            // Runs after the database step whatever its outcome, and is passed the
                            // constructor's remote data, not newAgentInfo.
                            myCopyAgentDataIntoManagedCallback(myRemoteAgentData);

                        }
                        else if (strReturn.Equals("Pair_REJECT"))
                        {
                            _log.WriteLog(LogMgr.LogLevel.enumINFO, "AddNewAgent - Pair_REJECT");
                            // Reject, timeout and cancel each set their own logbook result and UI
                            // status.
                            log.LogResult = LogbookResult.USER_REJECT;
                            strRemote.Add("AgentAddFailed_Reject");
                        }
                        else if (strReturn.Equals("Pair_TIMEOUT"))
                        {
                            _log.WriteLog(LogMgr.LogLevel.enumINFO, "AddNewAgent - Pair_TIMEOUT");
                            log.LogResult = LogbookResult.TIMEOUT;
                            strRemote.Add("AgentAddFailed_Timeout");
                        }
                        else if (strReturn.Equals("Pair_Cancel"))
                        {
                            _log.WriteLog(LogMgr.LogLevel.enumINFO, "AddNewAgent - Pair_Cancel");
                            log.LogResult = LogbookResult.CANCEL;
                            strRemote.Add("AgentAddFailed_Cancel");
                        }
                        else
                        {
                            // Covers Fail, unknown replies and a leftover reply from an exhausted
                            // poll; the logbook result stays FAILED.
                            _log.WriteLog(LogMgr.LogLevel.enumINFO, "AddNewAgent - Set auth key fail");
                            strRemote.Add("AgentAddFailed");
                        }

                        // Completes the two-item report [status, UUID].
                        strRemote.Add(this.UUID);

                        // A successful pairing without approval sends a full RemoteAgentInfo to
                        // the UI, marked managed and online; every other outcome sends the status
                        // list through myRemote.
                        if (withoutApprove && null != notifyUIAgent && strReturn.Equals("Pair_ACCEPT"))
                        {
                            notifyUIAgent(new RemoteAgentInfo()
                                {
                                    UUID = this.UUID, 
                                    ComputerName = this.ComputerName, 
                                    IPv4Address = this.AgentIPAddress, 
                                    MAC = this.MACAddress, 
                                    ManagedType = Managed.Managed, 
                                    IsOnline = true, 
                                    LoginTime = DateTime.Now, 
                                    LogoutTime = new DateTime()
                                });
                        }
                        else
                        {
                            myRemote(strRemote);
                        }
                    }
                    catch (PoisonMessageException pmex)
                    {
                        // Each catch below does the same: logs the exception, forces status
                        // AgentAddFailed, appends the UUID and reports. The more derived WCF
                        // exception types must come before CommunicationException and Exception,
                        // because C# rejects a catch made unreachable by an earlier base-type
                        // catch.
                        _log.WriteLog(LogMgr.LogLevel.enumDEBUG, String.Format("AddNewAgent - CmdN() PoisonMessageException: {0}, Source: {1}, Stack: {2}",
                            pmex.Message, pmex.Source, pmex.StackTrace));

                        // If a status was already added, for example AgentAddSuccess before a
                        // later step threw, it is overwritten so index 0 still shows failure.
                        if (strRemote.Count > 0)
                        {
                            strRemote[0] = "AgentAddFailed";
                        }
                        else
                        {
                            strRemote.Add("AgentAddFailed");
                        }
                        
                        strRemote.Add(UUID);
                        myRemote(strRemote);
                    }
                    catch (MessageHeaderException mhex)
                    {
                        _log.WriteLog(LogMgr.LogLevel.enumDEBUG, String.Format("AddNewAgent - CmdN() MessageHeaderException: {0}, Source: {1}, Stack: {2}",
                            mhex.Message, mhex.Source, mhex.StackTrace));

                        if (strRemote.Count > 0)
                        {
                            strRemote[0] = "AgentAddFailed";
                        }
                        else
                        {
                            strRemote.Add("AgentAddFailed");
                        }

                        strRemote.Add(UUID);
                        myRemote(strRemote);
                    }
                    catch (ActionNotSupportedException anex)
                    {
                        _log.WriteLog(LogMgr.LogLevel.enumDEBUG, String.Format("AddNewAgent - CmdN() ActionNotSupportedException: {0}, Source: {1}, Stack: {2}",
                            anex.Message, anex.Source, anex.StackTrace));

                        if (strRemote.Count > 0)
                        {
                            strRemote[0] = "AgentAddFailed";
                        }
                        else
                        {
                            strRemote.Add("AgentAddFailed");
                        }

                        strRemote.Add(UUID);
                        myRemote(strRemote);
                    }
                    catch (AddressAccessDeniedException addaex)
                    {
                        _log.WriteLog(LogMgr.LogLevel.enumDEBUG, String.Format("AddNewAgent - CmdN() AddressAccessDeniedException: {0}, Source: {1}, Stack: {2}",
                            addaex.Message, addaex.Source, addaex.StackTrace));

                        if (strRemote.Count > 0)
                        {
                            strRemote[0] = "AgentAddFailed";
                        }
                        else
                        {
                            strRemote.Add("AgentAddFailed");
                        }

                        strRemote.Add(UUID);
                        myRemote(strRemote);
                    }
                    catch (ChannelTerminatedException ctex)
                    {
                        _log.WriteLog(LogMgr.LogLevel.enumDEBUG, String.Format("AddNewAgent - CmdN() ChannelTerminatedException: {0}, Source: {1}, Stack: {2}",
                            ctex.Message, ctex.Source, ctex.StackTrace));

                        if (strRemote.Count > 0)
                        {
                            strRemote[0] = "AgentAddFailed";
                        }
                        else
                        {
                            strRemote.Add("AgentAddFailed");
                        }

                        strRemote.Add(UUID);
                        myRemote(strRemote);
                    }
                    catch (CommunicationObjectAbortedException comaex)
                    {
                        _log.WriteLog(LogMgr.LogLevel.enumDEBUG, String.Format("AddNewAgent - CmdN() CommunicationObjectAbortedException: {0}, Source: {1}, Stack: {2}",
                            comaex.Message, comaex.Source, comaex.StackTrace));

                        if (strRemote.Count > 0)
                        {
                            strRemote[0] = "AgentAddFailed";
                        }
                        else
                        {
                            strRemote.Add("AgentAddFailed");
                        }

                        strRemote.Add(UUID);
                        myRemote(strRemote);
                    }
                    catch (CommunicationObjectFaultedException cofex)
                    {
                        _log.WriteLog(LogMgr.LogLevel.enumDEBUG, String.Format("AddNewAgent - CmdN() CommunicationObjectFaultedException: {0}, Source: {1}, Stack: {2}",
                            cofex.Message, cofex.Source, cofex.StackTrace));

                        if (strRemote.Count > 0)
                        {
                            strRemote[0] = "AgentAddFailed";
                        }
                        else
                        {
                            strRemote.Add("AgentAddFailed");
                        }

                        strRemote.Add(UUID);
                        myRemote(strRemote);
                    }
                    catch (EndpointNotFoundException epnfex)
                    {
                        _log.WriteLog(LogMgr.LogLevel.enumDEBUG, String.Format("AddNewAgent - CmdN() EndpointNotFoundException: {0}, Source: {1}, Stack: {2}",
                            epnfex.Message, epnfex.Source, epnfex.StackTrace));

                        if (strRemote.Count > 0)
                        {
                            strRemote[0] = "AgentAddFailed";
                        }
                        else
                        {
                            strRemote.Add("AgentAddFailed");
                        }

                        strRemote.Add(UUID);
                        myRemote(strRemote);
                    }
                    catch (ServerTooBusyException ssbex)
                    {
                        _log.WriteLog(LogMgr.LogLevel.enumDEBUG, String.Format("AddNewAgent - CmdN() ServerTooBusyException: {0}, Source: {1}, Stack: {2}",
                            ssbex.Message, ssbex.Source, ssbex.StackTrace));

                        if (strRemote.Count > 0)
                        {
                            strRemote[0] = "AgentAddFailed";
                        }
                        else
                        {
                            strRemote.Add("AgentAddFailed");
                        }

                        strRemote.Add(UUID);
                        myRemote(strRemote);
                    }
                    catch (ServiceActivationException saex)
                    {
                        _log.WriteLog(LogMgr.LogLevel.enumDEBUG, String.Format("AddNewAgent - CmdN() ServiceActivationException: {0}, Source: {1}, Stack: {2}",
                            saex.Message, saex.Source, saex.StackTrace));

                        if (strRemote.Count > 0)
                        {
                            strRemote[0] = "AgentAddFailed";
                        }
                        else
                        {
                            strRemote.Add("AgentAddFailed");
                        }

                        strRemote.Add(UUID);
                        myRemote(strRemote);
                    }
                    catch (FaultException fex)
                    {
                        _log.WriteLog(LogMgr.LogLevel.enumDEBUG, String.Format("AddNewAgent - CmdN() FaultException: {0}, Source: {1}, Stack: {2}",
                            fex.Message, fex.Source, fex.StackTrace));

                        if (strRemote.Count > 0)
                        {
                            strRemote[0] = "AgentAddFailed";
                        }
                        else
                        {
                            strRemote.Add("AgentAddFailed");
                        }

                        strRemote.Add(UUID);
                        myRemote(strRemote);
                    }
                    catch (ProtocolException pex)
                    {
                        _log.WriteLog(LogMgr.LogLevel.enumDEBUG, String.Format("AddNewAgent - CmdN() ProtocolException: {0}, Source: {1}, Stack: {2}",
                            pex.Message, pex.Source, pex.StackTrace));

                        if (strRemote.Count > 0)
                        {
                            strRemote[0] = "AgentAddFailed";
                        }
                        else
                        {
                            strRemote.Add("AgentAddFailed");
                        }

                        strRemote.Add(UUID);
                        myRemote(strRemote);
                    }
                    catch (CommunicationException comex)
                    {
                        _log.WriteLog(LogMgr.LogLevel.enumDEBUG, String.Format("AddNewAgent - CmdN() CommunicationException: {0}, Source: {1}, Stack: {2}",
                            comex.Message, comex.Source, comex.StackTrace));

                        if (strRemote.Count > 0)
                        {
                            strRemote[0] = "AgentAddFailed";
                        }
                        else
                        {
                            strRemote.Add("AgentAddFailed");
                        }

                        strRemote.Add(UUID);
                        myRemote(strRemote);
                    }
                    catch (InvalidMessageContractException imcex)
                    {
                        _log.WriteLog(LogMgr.LogLevel.enumDEBUG, String.Format("AddNewAgent - CmdN() InvalidMessageContractException: {0}, Source: {1}, Stack: {2}",
                            imcex.Message, imcex.Source, imcex.StackTrace));

                        if (strRemote.Count > 0)
                        {
                            strRemote[0] = "AgentAddFailed";
                        }
                        else
                        {
                            strRemote.Add("AgentAddFailed");
                        }

                        strRemote.Add(UUID);
                        myRemote(strRemote);
                    }
                    catch (QuotaExceededException qex)
                    {
                        _log.WriteLog(LogMgr.LogLevel.enumDEBUG, String.Format("AddNewAgent - CmdN() QuotaExceededException: {0}, Source: {1}, Stack: {2}",
                            qex.Message, qex.Source, qex.StackTrace));

                        if (strRemote.Count > 0)
                        {
                            strRemote[0] = "AgentAddFailed";
                        }
                        else
                        {
                            strRemote.Add("AgentAddFailed");
                        }

                        strRemote.Add(UUID);
                        myRemote(strRemote);
                    }
                    catch (Exception ex)
                    {
                        _log.WriteLog(LogMgr.LogLevel.enumDEBUG, String.Format("AddNewAgent - CmdN() Exception: {0}, Source: {1}, Stack: {2}",
                            ex.Message, ex.Source, ex.StackTrace));

                        if (strRemote.Count > 0)
                        {
                            strRemote[0] = "AgentAddFailed";
                        }
                        else
                        {
                            strRemote.Add("AgentAddFailed");
                        }

                        strRemote.Add(UUID);
                        myRemote(strRemote);
                    }
                    finally
                    {
                        // Runs after success and after every catch, so the console is closed
                        // whatever happened; an error while closing is only logged.
                        try
                        {
                            if (null != _console)
                            {
                                _console.Close();
                            }
                        }
                        catch (Exception comex)
                        {
                            _log.WriteLog(LogMgr.LogLevel.enumERROR, String.Format("AddNewAgent - _console.Close() ExceptionMsg: {0}, Stack: {1}", comex.Message, comex.StackTrace));
                        }
                    }
                }
                else if (CertificateResult.CertificateNotMatched == certResult)
                {
                    // The certificate did not match, so no command was sent; the console is closed
                    // and the attempt is reported as a failure.
                    _log.WriteLog(LogMgr.LogLevel.enumDEBUG, "AddNewAgent - CheckCertificate() Certificate NOT matched ");

                    try
                    {
                        if (null != _console)
                        {
                            _console.Close();
                        }
                    }
                    catch (Exception comex)
                    {
                        _log.WriteLog(LogMgr.LogLevel.enumERROR, String.Format("AddNewAgent - _console.Close() ExceptionMsg: {0}, Stack: {1}", comex.Message, comex.StackTrace));
                    }
                    finally
                    {
                        // In finally, so the logbook result and UI report are still set if closing
                        // the console fails in an unexpected way.
                        log.LogResult = LogbookResult.CERT_NOT_MATCH;
                        strRemote.Add("AgentAddFailed");
                        strRemote.Add(UUID);
                        if (null != myRemote)
                        {
                            myRemote(strRemote);
                        }
                    }
                }
                else
                {
                    // Any certificate result other than matched or not matched; the logbook result
                    // stays FAILED.
                    _log.WriteLog(LogMgr.LogLevel.enumDEBUG, "AddNewAgent - CheckCertificate() Certificate Failed");

                    try
                    {
                        if (null != _console)
                        {
                            _console.Close();
                        }
                    }
                    catch (Exception comex)
                    {
                        _log.WriteLog(LogMgr.LogLevel.enumERROR, String.Format("AddNewAgent - _console.Close() ExceptionMsg: {0}, Stack: {1}", comex.Message, comex.StackTrace));
                    }
                    finally
                    {
                        strRemote.Add("AgentAddFailed");
                        strRemote.Add(UUID);
                        if (null != myRemote)
                        {
                            myRemote(strRemote);
                        }
                    }
                }
            }
            else
            {
                // Without a connection there is nothing to close; failure is reported straight
                // away.
                _log.WriteLog(LogMgr.LogLevel.enumDEBUG, "AddNewAgent - InitWCF() Failed");
                strRemote.Add("AgentAddFailed");
                strRemote.Add(UUID);
                if (null != myRemote)
                {
                    myRemote(strRemote);
                }
            }

            try
            {
                // With approval every attempt is logged. Without approval only a first certificate
                // mismatch per UUID and successes are logged; other outcomes are not.
                ILogbook logMgr = LogbookFactory.GetLogbookMgr(CommDef.DBPath());
                if (!withoutApprove)
                {
                    logMgr.Insert(log);
                }
                else if (log.LogResult == LogbookResult.CERT_NOT_MATCH)
                {
                    // Checking before adding keeps repeated mismatches for the same UUID to one
                    // logbook entry.
                    if (!IsExistedInUnCertificateListCB(UUID))
                    {
                        logMgr.Insert(log);

                        // add into the list that certificate is not matched
                        AddToUnCertificateListCB(UUID);
                    }
                }
                else if (log.LogResult == LogbookResult.SUCCESS)
                {
                    // if add agent success after un-inatsall agent, log success
                    log.LogCategory = LogbookCategory.AGENT_OPERATION;
                    // A success without approval is relabelled as an add-agent operation, not a
                    // pairing.
                    log.LogAction = LogbookAction.ADD_AGENT;
                    log.LogResult = LogbookResult.SUCCESS;
                    logMgr.Insert(log);
                }
            }
            catch (Exception ex)
            {
                // Logbook failures are only logged, so the mutex release below still runs.
                _log.WriteLog(LogMgr.LogLevel.enumERROR, string.Format("AddNewAgent - ILogbook.Insert() ExMsg: {0}, Stack: {1}",
                    ex.Message, ex.StackTrace));
            }

            if (!withoutApprove)
            {
                // Released only on the path that waited, since releasing a mutex this thread does
                // not own throws; the using block then disposes the handle.
                mutex.ReleaseMutex();
            }
			}
            // Logged after the using block, once the mutex handle is disposed.
            _log.WriteLog(LogMgr.LogLevel.enumDEBUG, "AddNewAgent - doAction() End");
        }
    }
}
