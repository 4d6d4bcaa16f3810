/*
 * Polls a remote agent over a certificate-secured WCF net.tcp channel and, when the agent reports
 * changed assets, downloads its asset inventory and stores it. WCFPingWorkItem sends an encrypted
 * ping. On "OnlineAndAssetChanged" it starts a GetAssetWorkItem on a new thread, and on an unknown
 * reply or an unreachable endpoint it marks the agent offline through two callbacks.
 * GetAssetWorkItem asks the agent whether its assets changed, saves the returned asset XML under
 * the database path, and for a new agent rebuilds that agent's software, hotfix, configuration and
 * hardware records from the file. Both classes guard their WCF work with the named mutex given by
 * the inherited StrWCFWorkItemMutex, and report back through the inherited myRemote delegate and
 * Logbook entries.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.Management;
using System.Security;
using System.Security.Principal;
using System.Security.Permissions;
using System.Security.AccessControl;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Net.NetworkInformation;
using System.Threading;
using dBAccess;
using ConRemotObj;
using XMLParser;
using LogMgr;
using CommLib;

namespace WcfConsoleService
{
    /// <summary>
    /// Work item that checks whether one agent is online and whether its assets changed, and hands
    /// asset downloads off to GetAssetWorkItem.
    /// </summary>
    class WCFPingWorkItem : WorkItemBasic
    {
        #region "Constructor"
        /// <summary>
        /// Base receives UUID, IP, auth key and the UI delegate; the two status callbacks and the
        /// computer name are kept here so they can be passed on to a spawned GetAssetWorkItem.
        /// </summary>
        public WCFPingWorkItem(string strUUID, string strIP, string authkey, string strComputer, SendMsgToUI sendToUI, UpdateOnlineStatusCallback updateOnlineCallback, UpdateUIOnlineStatusCallback updateAgentToUI)
            : base(strUUID, strIP, authkey, sendToUI)
        {
            // Either callback may be null; every call site below checks for null before invoking
            // it.
            myUpdateOnlineStatusCallback = updateOnlineCallback;
            mySendAgentsToUIByWorkItem = updateAgentToUI;
            ComputerName = strComputer;
        }
        #endregion

        #region "InitWCF()"
        /// <summary>
        /// Builds a fresh client proxy in _console for this agent; returns false if any step
        /// throws, for example when no matching certificate is installed, and doAction then skips
        /// the ping.
        /// </summary>
        protected override bool InitWCF()
        {
            _log.WriteLog(LogLevel.INFORM, "WCFPingWorkItem - InitWCF() Start");
            _log.WriteLog(LogLevel.INFORM, string.Format("WCFPingWorkItem - InitWCF() IP: {0}, UUID: {1}", AgentIPAddress, UUID));
            bool Result = false;
            try
            {
                myBinding = new NetTcpBinding();
                // A 3-second send timeout, instead of the one-minute WCF default, makes a ping to
                // an unreachable agent fail quickly.
                myBinding.SendTimeout = new TimeSpan(0, 0, 3);
                // Both size limits are raised to Int32.MaxValue, so message size is not what
                // limits a reply.
                myBinding.MaxBufferPoolSize = Int32.MaxValue;
                myBinding.MaxReceivedMessageSize = Int32.MaxValue;
                // Transport security encrypts the TCP channel; with ClientCredentialType None the
                // client presents no credential and only the server is authenticated, by
                // certificate.
                myBinding.Security.Mode = SecurityMode.Transport;
                myBinding.Security.Transport.ClientCredentialType = TcpClientCredentialType.None;

                szUri = "net.tcp://" + AgentIPAddress + ":" + WcfBase.WcfBasicFunc._Port + "/" + WcfBase.WcfBasicFunc._AddURI;
                // CreateAddressHeader(name, namespace, value): here the URI is the header
                // namespace and the values are 1 and 2; both headers travel with every message
                // sent to this endpoint address.
                AddressHeader header1 = AddressHeader.CreateAddressHeader("specialservice1", szUri, 1);
                AddressHeader header2 = AddressHeader.CreateAddressHeader("specialservice2", szUri, 2);
                addressHeaders1 = new AddressHeader[] { header1, header2 };

                // Read-only access to the local machine's Trusted People store is enough, because
                // the code only looks certificates up.
                store = new X509Store(StoreName.TrustedPeople, StoreLocation.LocalMachine);
                store.Open(OpenFlags.ReadOnly);
                // validOnly is false, so certificates that are expired or fail chain validation
                // still match the issuer name.
                certs = store.Certificates.Find(X509FindType.FindByIssuerName, "WCFSSL", false);
                store.Close();
                // The first matching certificate becomes the expected server identity; if none
                // matched, certs[0] throws, the catch below logs it and InitWCF returns false.
                ea = new EndpointAddress(new Uri(szUri), EndpointIdentity.CreateX509CertificateIdentity(certs[0]), addressHeaders1);

                _console = new ConsoleRemoteFunc(myBinding, ea);

                // PeerTrust accepts the server certificate only if it is in a Trusted People
                // store, whose location comes from TrustedStoreLocation, left at its default here.
                _console.ClientCredentials.ServiceCertificate.Authentication.CertificateValidationMode = System.ServiceModel.Security.X509CertificateValidationMode.PeerTrust;

                Result = true;
            }
            catch (Exception ex)
            {
                // Fields set before the failure stay assigned, but the false result keeps callers
                // from using the proxy.
                _log.WriteLog(LogLevel.ERROR, string.Format("WCFPingWorkItem - InitWCF() ExceptionMsg: {0}, Stack: {1}", ex.Message, ex.StackTrace));
                Result = false;
            }
            _log.WriteLog(LogLevel.INFORM, "WCFPingWorkItem - InitWCF() End");
            return Result;
        }
        #endregion

        #region "override doAction()"
        /// <summary>
        /// One ping cycle: take the shared mutex without waiting, build the channel, send the ping,
        /// act on the reply, close the channel and release the mutex.
        /// </summary>
        public override void doAction()
        {
            _log.WriteLog(LogLevel.INFORM, "WCFPingWorkItem - doAction() Start");
            _log.WriteLog(LogLevel.INFORM, string.Format("WCFPingWorkItem - doAction() IP: {0}, UUID: {1}", AgentIPAddress, UUID));
            // false means the mutex is not owned on creation; the using block only disposes this
            // handle, ownership is released explicitly below.
            using (Mutex WCFWorkItemMutex = new Mutex(false, StrWCFWorkItemMutex))
            {
                // WaitOne(0) returns at once; if another ping or an asset download holds the
                // mutex, this ping is skipped rather than queued.
                if (WCFWorkItemMutex.WaitOne(0))
                {
                    _log.WriteLog(LogLevel.INFORM, "WCFPingWorkItem - getMutex Success");
                    try
                    {
                        // The channel is rebuilt on every ping, so a faulted proxy from an earlier
                        // cycle is never reused.
                        if (InitWCF())
                        {
                            if (_console != null)
                            {
                                try
                                {
                                    List<string> lstPara = new List<string>();
                                    // The command list holds a single entry, the ping command
                                    // encrypted with this agent's AuthKey.
                                    lstPara.Add(WcfBase.WcfBasicFunc.EncryptTxt(CAComm.WcfCmd._CMD_PING, AuthKey));
                                    List<string> lstPong = _console.CmdA(lstPara);
                                    for (int i = 0; i < lstPong.Count; i++)
                                    {
                                        // Replies are decrypted in place, so the comparisons below
                                        // work on plain text.
                                        lstPong[i] = WcfBase.WcfBasicFunc.DecryptTxt(lstPong[i], AuthKey);
                                    }
                                    // Only the first reply element is inspected; extra elements
                                    // are ignored.
                                    if (lstPong.Count > 0 && lstPong[0] == "OnlineAndAssetChanged")
                                    {
                                        _log.WriteLog(LogLevel.INFORM, "WCFPingWorkItem - CmdA() Online And Asset Change, try to get Asset");
                                        // myRemote is passed as the new item's UI delegate, so its
                                        // refresh result reaches the same listener. Its doAction
                                        // waits on the same named mutex, which this thread still
                                        // holds until the ReleaseMutex below, so the download
                                        // starts only after this ping has closed its channel.
                                        GetAssetWorkItem getAssetWorkItem = new GetAssetWorkItem(UUID, AgentIPAddress, AuthKey, ComputerName, myRemote, myUpdateOnlineStatusCallback, mySendAgentsToUIByWorkItem);
                                        // The thread is a foreground thread and is not joined, so
                                        // doAction returns without waiting for the download.
                                        Thread th1 = new Thread(getAssetWorkItem.doAction);
                                        th1.Start();
                                    }
                                    else if (lstPong.Count > 0 && lstPong[0] == "OnlineAndNoAssetChanged")
                                    {
                                        // The agent is online and up to date, so nothing is
                                        // changed.
                                        _log.WriteLog(LogLevel.INFORM, "WCFPingWorkItem - CmdA() Online And NOT Asset Change, return do nop");
                                    }
                                    else
                                    {
                                        // Any other reply, including an empty list, marks the
                                        // agent offline: the service status is updated first, then
                                        // the UI is told which UUID changed.
                                        _log.WriteLog(LogLevel.INFORM, "WCFPingWorkItem - CmdA() The agent may change the password. Set it as offline");
                                        if (myUpdateOnlineStatusCallback != null)
                                        {
                                            _log.WriteLog(LogLevel.INFORM, "WCFPingWorkItem - myUpdateOnlineStatusCallback is not null, update online status in service");
                                            myUpdateOnlineStatusCallback(UUID, false);
                                        }
                                        if (mySendAgentsToUIByWorkItem != null)
                                        {
                                            _log.WriteLog(LogLevel.INFORM, "WCFPingWorkItem - mySendAgentsToUIByWorkItem is not null, update online status to UI");
                                            mySendAgentsToUIByWorkItem(UUID);
                                        }
                                    }
                                }
                                catch (EndpointNotFoundException ex)
                                {
                                    _log.WriteLog(LogLevel.ERROR, string.Format("WCFPingWorkItem doAction EndpointNotFoundException Msg: {0}, Stack: {1}", ex.Message, ex.StackTrace));
                                    if (myUpdateOnlineStatusCallback != null)
                                    {
                                        _log.WriteLog(LogLevel.INFORM, "WCFPingWorkItem - myUpdateOnlineStatusCallback is not null, update online status in service");
                                        myUpdateOnlineStatusCallback(UUID, false);
                                    }
                                    if (mySendAgentsToUIByWorkItem != null)
                                    {
                                        _log.WriteLog(LogLevel.INFORM, "WCFPingWorkItem - mySendAgentsToUIByWorkItem is not null, update online status to UI");
                                        mySendAgentsToUIByWorkItem(UUID);
                                    }
                                }
                                catch (System.ServiceModel.Security.SecurityNegotiationException ex)
                                {
                                    _log.WriteLog(LogLevel.ERROR, string.Format("WCFPingWorkItem doAction - SecurityNegotiationException: {0}, treat as offline, Stack: {1}", ex.Message, ex.StackTrace));
                                    if (myUpdateOnlineStatusCallback != null)
                                    {
                                        _log.WriteLog(LogLevel.INFORM, "WCFPingWorkItem - myUpdateOnlineStatusCallback is not null, update online status in service");
                                        myUpdateOnlineStatusCallback(UUID, false);
                                    }
                                    if (mySendAgentsToUIByWorkItem != null)
                                    {
                                        _log.WriteLog(LogLevel.INFORM, "WCFPingWorkItem - mySendAgentsToUIByWorkItem is not null, update online status to UI");
                                        mySendAgentsToUIByWorkItem(UUID);
                                    }
                                }
                                catch (System.ServiceModel.Security.SecurityAccessDeniedException ex)
                                {
                                    _log.WriteLog(LogLevel.ERROR, string.Format("WCFPingWorkItem doAction - SecurityAccessDeniedException: {0}, Stack: {1}", ex.Message, ex.StackTrace));
                                }
                                catch (System.ServiceModel.Security.MessageSecurityException ex)
                                {
                                    _log.WriteLog(LogLevel.ERROR, string.Format("WCFPingWorkItem doAction - MessageSecurityException: {0}, Stack: {1}", ex.Message, ex.StackTrace));
                                }
                                catch (System.ServiceModel.MessageHeaderException ex)
                                {
                                    _log.WriteLog(LogLevel.ERROR, string.Format("WCFPingWorkItem doAction - MessageHeaderException: {0}, Stack: {1}", ex.Message, ex.StackTrace));
                                }
                                catch (System.ServiceModel.InvalidMessageContractException ex)
                                {
                                    _log.WriteLog(LogLevel.ERROR, string.Format("WCFPingWorkItem doAction - InvalidMessageContractException: {0}, Stack: {1}", ex.Message, ex.StackTrace));
                                }
                                catch (System.ServiceModel.QuotaExceededException ex)
                                {
                                    _log.WriteLog(LogLevel.ERROR, string.Format("WCFPingWorkItem doAction - QuotaExceededException: {0}, Stack: {1}", ex.Message, ex.StackTrace));
                                }
                                catch (System.ServiceModel.Persistence.PersistenceException ex)
                                {
                                    _log.WriteLog(LogLevel.ERROR, string.Format("WCFPingWorkItem doAction - PersistenceException: {0}, Stack: {1}", ex.Message, ex.StackTrace));
                                }
                                catch (System.ServiceModel.AddressAlreadyInUseException ex)
                                {
                                    _log.WriteLog(LogLevel.ERROR, string.Format("WCFPingWorkItem doAction - AddressAlreadyInUseException: {0}, Stack: {1}", ex.Message, ex.StackTrace));
                                }
                                catch (System.ServiceModel.Dispatcher.MessageFilterException ex)
                                {
                                    _log.WriteLog(LogLevel.ERROR, string.Format("WCFPingWorkItem doAction - MessageFilterException: {0}, Stack: {1}", ex.Message, ex.StackTrace));
                                }
                                catch (System.ServiceModel.ActionNotSupportedException ex)
                                {
                                    _log.WriteLog(LogLevel.ERROR, string.Format("WCFPingWorkItem doAction - ActionNotSupportedException: {0}, Stack: {1}", ex.Message, ex.StackTrace));
                                }
                                catch (System.ServiceModel.AddressAccessDeniedException ex)
                                {
                                    _log.WriteLog(LogLevel.ERROR, string.Format("WCFPingWorkItem doAction - AddressAccessDeniedException: {0}, Stack: {1}", ex.Message, ex.StackTrace));
                                }
                                catch (System.ServiceModel.ChannelTerminatedException ex)
                                {
                                    _log.WriteLog(LogLevel.ERROR, string.Format("WCFPingWorkItem doAction - ChannelTerminatedException: {0}, Stack: {1}", ex.Message, ex.StackTrace));
                                }
                                catch (System.ServiceModel.CommunicationObjectAbortedException ex)
                                {
                                    _log.WriteLog(LogLevel.ERROR, string.Format("WCFPingWorkItem doAction - CommunicationObjectAbortedException: {0}, Stack: {1}", ex.Message, ex.StackTrace));
                                }
                                catch (System.ServiceModel.CommunicationObjectFaultedException ex)
                                {
                                    _log.WriteLog(LogLevel.ERROR, string.Format("WCFPingWorkItem doAction - CommunicationObjectFaultedException: {0}, Stack: {1}", ex.Message, ex.StackTrace));
                                }
                                catch (System.ServiceModel.FaultException ex)
                                {
                                    _log.WriteLog(LogLevel.ERROR, string.Format("WCFPingWorkItem doAction - FaultException: {0}, Stack: {1}", ex.Message, ex.StackTrace));
                                }
                                catch (System.ServiceModel.PoisonMessageException ex)
                                {
                                    _log.WriteLog(LogLevel.ERROR, string.Format("WCFPingWorkItem doAction - PoisonMessageException: {0}, Stack: {1}", ex.Message, ex.StackTrace));
                                }
                                catch (System.ServiceModel.ProtocolException ex)
                                {
                                    _log.WriteLog(LogLevel.ERROR, string.Format("WCFPingWorkItem doAction - ProtocolException: {0}, Stack: {1}", ex.Message, ex.StackTrace));
                                }
                                catch (System.ServiceModel.ServerTooBusyException ex)
                                {
                                    _log.WriteLog(LogLevel.ERROR, string.Format("WCFPingWorkItem doAction - ServerTooBusyException: {0}, Stack: {1}", ex.Message, ex.StackTrace));
                                }
                                catch (System.ServiceModel.ServiceActivationException ex)
                                {
                                    _log.WriteLog(LogLevel.ERROR, string.Format("WCFPingWorkItem doAction - ServiceActivationException: {0}, Stack: {1}", ex.Message, ex.StackTrace));
                                }
                                catch (System.ServiceModel.CommunicationException ex)
                                {
                                    _log.WriteLog(LogLevel.ERROR, string.Format("WCFPingWorkItem doAction - CommunicationException: {0}, Stack: {1}", ex.Message, ex.StackTrace));
                                }
                                catch (Exception ex)
                                {
                                    _log.WriteLog(LogLevel.ERROR, string.Format("WCFPingWorkItem doAction Exception Msg: {0}, Stack: {1}", ex.Message, ex.StackTrace));
                                }
                                finally
                                {
                                    // Runs on success and on every caught failure. Close can
                                    // itself throw on a faulted channel, and that exception
                                    // reaches the outer catch below.
                                    _console.Close();
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Keeps an exception from Close or elsewhere from skipping the
                        // ReleaseMutex that follows.
                        _log.WriteLog(LogLevel.INFORM, string.Format("WCFPingWorkItem doAction Exception: {0}, Stack: {1}", ex.Message, ex.StackTrace));
                    }
                    // Only reached on the branch that acquired the mutex, so the release always
                    // matches a successful WaitOne.
                    WCFWorkItemMutex.ReleaseMutex();
                }
                else
                {
                    // Another work item owns the mutex; this cycle does nothing and the agent's
                    // status is left unchanged.
                    _log.WriteLog(LogLevel.INFORM, "WCFPingWorkItem - getMutex Failed, bypass");
                }
            }
        }
        #endregion

        #region "Variable"
        /// <summary>
        /// Online-status callback taking (UUID, isOnline); here it is only ever called with false.
        /// </summary>
        protected UpdateOnlineStatusCallback myUpdateOnlineStatusCallback;
        /// <summary>
        /// UI notification callback taking the UUID whose status changed.
        /// </summary>
        protected UpdateUIOnlineStatusCallback mySendAgentsToUIByWorkItem;
        protected string ComputerName;
        #endregion
    }

    /// <summary>
    /// Work item that fetches an agent's asset inventory and reports the outcome as a two-element
    /// list through myRemote.
    /// </summary>
    class GetAssetWorkItem : WorkItemBasic
    {
        #region "Constructor"
        /// <summary>
        /// Same inputs as WCFPingWorkItem, with the callbacks stored under different field names.
        /// </summary>
        public GetAssetWorkItem(string strUUID, string strIP, string authkey, string strComputerName, SendMsgToUI sendToUI, UpdateOnlineStatusCallback updateService, UpdateUIOnlineStatusCallback updateAgentToUI)
            : base(strUUID, strIP, authkey, sendToUI)
        {
            ComputerName = strComputerName;
            UpdateAgentOnlineStatusInService = updateService;
            mySendAgentsToUIByWorkItem = updateAgentToUI;
        }
        #endregion

        #region "doAction()"
        /// <summary>
        /// Waits for the shared mutex, connects, runs GetAsset(false), reports the outcome, closes
        /// the channel and releases the mutex.
        /// </summary>
        public override void doAction()
        {
            using (Mutex WCFWorkItemMutex = new Mutex(false, StrWCFWorkItemMutex))
            {
                // WaitOne() has no timeout, so this thread blocks for as long as a ping or another
                // download holds the mutex.
                WCFWorkItemMutex.WaitOne();
                // This class derives directly from WorkItemBasic, so it uses the inherited
                // InitWCF, not the WCFPingWorkItem override above.
                if (InitWCF())
                {
                    _log.WriteLog(LogLevel.INFORM, "GetAssetWorkItem - doAction() InitWCF() Success");
                    // false means not pairing, so the agent's own CheckAsset answer decides what
                    // gets downloaded.
                    GetAssetReturnCode ReturnCode = GetAsset(false);
                    // Reported list format is [status, UUID]; for a success it is
                    // ["AgentRefreshDone", "<UUID>"].
                    List<string> lstAgentUUID = new List<string>();
                    if (ReturnCode == GetAssetReturnCode.Success)
                    {
                        _log.WriteLog(LogLevel.INFORM, "GetAssetWorkItem - doAction() GetAsset() Success");
                        lstAgentUUID.Add("AgentRefreshDone");
                    }
                    else if (ReturnCode == GetAssetReturnCode.EndPointNotFound)
                    {
                        // An unreachable agent still counts as a finished refresh, but it is
                        // marked offline in the service and on the UI.
                        _log.WriteLog(LogLevel.INFORM, "GetAssetWorkItem - doAction() GetAsset() EndPointNotFound");
                        lstAgentUUID.Add("AgentRefreshDone");
                        if (UpdateAgentOnlineStatusInService != null)
                        {
                            UpdateAgentOnlineStatusInService(UUID, false);
                        }
                        if (mySendAgentsToUIByWorkItem != null)
                        {
                            mySendAgentsToUIByWorkItem(UUID);
                        }
                    }
                    else
                    {
                        _log.WriteLog(LogLevel.INFORM, "GetAssetWorkItem - doAction() GetAsset() Failed");
                        // Every other outcome, including Failed from a caught exception, reports
                        // "AgentRefreshFail".
                        lstAgentUUID.Add("AgentRefreshFail");
                    }
                    // The UUID is always the second element, added after the status.
                    lstAgentUUID.Add(UUID);
                    if (myRemote != null)
                    {
                        // The listener is optional; when myRemote is null the result is only
                        // logged.
                        myRemote(lstAgentUUID);
                    }
                    try
                    {
                        // Close can throw when the channel faulted during GetAsset; the exception
                        // is logged so the mutex below is still released.
                        _console.Close();
                    }
                    catch (Exception ex)
                    {
                        _log.WriteLog(LogLevel.ERROR, string.Format("GetAssetWorkItem - _console.Close() Msg: {0}, Stack: {1}", ex.Message, ex.StackTrace));
                    }
                }
                else
                {
                    // No channel was built, so no Close is needed; the failure is still reported
                    // as ["AgentRefreshFail", "<UUID>"].
                    _log.WriteLog(LogLevel.INFORM, "GetAssetWorkItem - doAction() InitWCF() Failed");
                    List<string> lstAgentUUID = new List<string>();
                    lstAgentUUID.Add("AgentRefreshFail");
                    lstAgentUUID.Add(UUID);
                    if (myRemote != null)
                    {
                        myRemote(lstAgentUUID);
                    }
                }
                // Released on both branches; an exception escaping InitWCF or GetAsset would skip
                // this, but both catch their own exceptions.
                WCFWorkItemMutex.ReleaseMutex();
            }
        }
        #endregion

        #region "GetAsset()"
        /// <summary>
        /// Returns Success, Failed or EndPointNotFound and sets the inherited strReturn to "OK" or
        /// "Fail"; IsPairing forces a full replace of the agent's stored assets. Requires _console
        /// to have been built by InitWCF.
        /// </summary>
        protected GetAssetReturnCode GetAsset(bool IsPairing)
        {
            // Starts as Failed, so every path that does not explicitly succeed, including an empty
            // reply or an unknown status, returns Failed.
            GetAssetReturnCode Result = GetAssetReturnCode.Failed;
            _log.WriteLog(LogLevel.INFORM, string.Format("GetAsset() - UUID: {0} Start", UUID));
            try
            {
                List<string> lstPara = new List<string>();
                // First round trip: ask the agent whether its assets are new, changed or
                // unchanged.
                lstPara.Add(WcfBase.WcfBasicFunc.EncryptTxt(CAComm.WcfCmd._CMD_CheckAsset, AuthKey));
                List<string> lstPong = _console.CmdA(lstPara);
                // Set only after CmdA returns; the Refresh logbook entry below reads it.
                strReturn = "Fail";
                // An empty reply skips all processing and leaves the result Failed.
                if (lstPong.Count > 0)
                {
                    for (int i = 0; i < lstPong.Count; i++)
                    {
                        lstPong[i] = WcfBase.WcfBasicFunc.DecryptTxt(lstPong[i], AuthKey);
                    }
                    _log.WriteLog(LogLevel.INFORM, string.Format("GetAsset: Agent - {0} return: {1}", UUID, lstPong[0]));
                    if (IsPairing)
                    {
                        _log.WriteLog(LogLevel.INFORM, "GetAsset() Pairing => set to AssetNew");
                        // Pairing overrides whatever the agent answered, so the database records
                        // for this UUID are always cleared and rebuilt.
                        lstPong[0] = "AssetNew";
                    }
                    if (lstPong[0].Equals("AssetChanged") || lstPong[0].Equals("AssetNew"))
                    {
                        _log.WriteLog(LogLevel.INFORM, "GetAsset() AssetNew or AssetChanged");
                        List<string> lstPara2 = new List<string>();
                        // Second round trip: FGet returns a stream holding the asset XML.
                        lstPara2.Add(WcfBase.WcfBasicFunc.EncryptTxt(CAComm.WcfCmd._CMD_GetAsset, AuthKey));
                        string XmlStr = string.Empty;
                        // Both using blocks dispose the stream and reader; ReadToEnd holds the
                        // whole XML in memory before it is written out.
                        using (Stream strm = _console.FGet(lstPara2))
                        {
                            using (StreamReader reader = new StreamReader(strm))
                            {
                                XmlStr = reader.ReadToEnd();
                            }
                        }
                        // The AssetFile folder is created on first use; every file in it is named
                        // after the agent's UUID.
                        if (!Directory.Exists(CommLib.CommDef.DBPath() + "\\AssetFile"))
                        {
                            Directory.CreateDirectory(CommLib.CommDef.DBPath() + "\\AssetFile");
                        }

                        // StreamWriter(path) overwrites an existing <UUID>.xml, so only the latest
                        // download is kept.
                        using (StreamWriter sw = new StreamWriter(CommLib.CommDef.DBPath() + "\\AssetFile\\" + UUID + ".xml"))
                        {
                            _log.WriteLog(LogLevel.INFORM, "GetAsset() Save file");
                            sw.Write(XmlStr);
                        }
                        // Polls up to 10 times, sleeping 1 second after each miss, so the
                        // worst-case wait is about 10 seconds; processing continues afterwards
                        // whether or not the file appeared.
                        for (int i = 0; i < 10; i++)
                        {
                            if (File.Exists(CommLib.CommDef.DBPath() + "\\AssetFile\\" + UUID + ".xml"))
                            {
                                _log.WriteLog(LogLevel.INFORM, string.Format("GetAsset() Save file and file existed, break loop({0})", i));
                                break;
                            }
                            else
                            {
                                _log.WriteLog(LogLevel.INFORM, string.Format("GetAsset() Save file but file NOT existed, sleep 1 second at loop({0})", i));
                                Thread.Sleep(1000);
                            }
                        }
                        if (lstPong[0].Equals("AssetNew"))
                        {
                            _log.WriteLog(LogLevel.INFORM, "GetAsset() AssetNew, , try to clear database of this agent");
                            // Each manager is created for this database path and this UUID.
                            ISoftware mySoftware = BRAVATRAFactory.CreateSoftware(CommLib.CommDef.DBPath(), UUID);
                            IHotfix myHotfixs = BRAVATRAFactory.CreateHotfix(CommLib.CommDef.DBPath(), UUID);
                            ISysConfiguration mySysConfs = BRAVATRAFactory.CreateSysConfiguration(CommLib.CommDef.DBPath(), UUID);
                            IHardwareMgr myHardwareMgr = BRAVATRAFactory.CreateHardwareMgr(CommLib.CommDef.DBPath(), UUID);
                            // Existing records are cleared before inserting, so a new asset set
                            // replaces the old one instead of merging with it.
                            mySoftware.Clear();
                            myHotfixs.Clear();
                            mySysConfs.Clear();
                            myHardwareMgr.Clear();
                            AssColEng.AssetInfo stAssetInfo = new AssColEng.AssetInfo(true);
                            XMLParserEng myXMLParser = new XMLParserEng(true);
                            // If parsing fails, nothing is inserted, the XML file is left on disk
                            // and the result stays Failed.
                            if (myXMLParser.ReadAssetInfo(CommLib.CommDef.DBPath() + "\\AssetFile", UUID, ref stAssetInfo))
                            {
                                _log.WriteLog(LogLevel.INFORM, string.Format("GetAsset() ReadAssetInfo() from file success"));
                                // Sums the counts returned by the four inserts; for example 0
                                // software, 0 hotfixes, 1 configuration and 0 hardware gives 1,
                                // which counts as success.
                                int iTotal = 0;
                                List<Software> lstSoftwares = stAssetInfo.Softwares;
                                iTotal += mySoftware.Insert(ref lstSoftwares);
                                List<Hotfix> lstHofixs = stAssetInfo.Hotfixs;
                                iTotal += myHotfixs.Insert(ref lstHofixs);
                                // The single SysConfiguration is wrapped in a list because this
                                // Insert takes a list by ref.
                                List<SysConfiguration> lstSysConfs = new List<SysConfiguration>();
                                lstSysConfs.Add(stAssetInfo.SysConfiguration);
                                iTotal += mySysConfs.Insert(ref lstSysConfs);
                                iTotal += myHardwareMgr.Insert(stAssetInfo.Hardware);
                                // A total of 0 leaves the result Failed even though parsing
                                // succeeded.
                                if (iTotal > 0)
                                {
                                    strReturn = "OK";
                                    Result = GetAssetReturnCode.Success;
                                }
                                // The file is deleted after a successful parse whether or not any
                                // rows were inserted.
                                File.Delete(CommLib.CommDef.DBPath() + "\\AssetFile\\" + UUID + ".xml");
                            }
                        }
                        else if (lstPong[0].Equals("AssetChanged"))
                        {
                            // A change is reported as success without parsing the file here; the
                            // downloaded XML stays on disk.
                            _log.WriteLog(LogLevel.INFORM, "GetAsset() AssetChanged");
                            strReturn = "OK";
                            Result = GetAssetReturnCode.Success;
                            // The AssetChanged logbook entry carries result None; if the insert
                            // fails it is only logged and the result stays Success.
                            LogbookEntry LogEntry = new LogbookEntry(DateTime.Now, UUID, ComputerName, LogbookAction.AssetChanged, LogbookResult.None);
                            try
                            {
                                ILogbook Logbook = LogbookFactory.GetLogbookMgr(CommLib.CommDef.DBPath());
                                Logbook.Insert(LogEntry);
                            }
                            catch (Exception exLogbook)
                            {
                                _log.WriteLog(LogLevel.ERROR, string.Format("GetAsset() AssetChanged - ILogbook.Insert() ExMsg: {0}, Stack: {1}", exLogbook.Message, exLogbook.StackTrace));
                            }
                        }
                    }
                    else if (lstPong[0].Equals("AssetNotChanged"))
                    {
                        // Leftover XML from an earlier download is removed; any failure during
                        // that cleanup is swallowed, so it cannot affect the Success result set
                        // below.
                        _log.WriteLog(LogLevel.INFORM, "GetAsset() AssetNotChanged");
                        try
                        {
                            if (File.Exists(CommLib.CommDef.DBPath() + "\\AssetFile\\" + UUID + ".xml"))
                            {
                                _log.WriteLog(LogLevel.INFORM, "GetAsset() AssetNotChanged, and the UUID.xml is existed, delete that file");
                                File.Delete(CommLib.CommDef.DBPath() + "\\AssetFile\\" + UUID + ".xml");
                            }
                        }
                        catch
                        {
                        }
                        strReturn = "OK";
                        Result = GetAssetReturnCode.Success;
                    }
                }
                // Exact type comparison: a subclass calling GetAsset does not write a Refresh
                // entry. If an exception occurred earlier in the try, this block is skipped
                // entirely.
                if (this.GetType() == typeof(GetAssetWorkItem))
                {
                    _log.WriteLog(LogLevel.INFORM, "GetAssetWorkItem - Manually Refresh");
                    // The entry defaults to Failed and switches to Success only when strReturn was
                    // set to "OK" above.
                    CommLib.LogbookEntry LogEntry = new LogbookEntry(DateTime.Now, UUID, ComputerName, LogbookAction.Refresh, LogbookResult.Failed);
                    if (strReturn == "OK")
                    {
                        LogEntry.LogResult = LogbookResult.Success;
                    }
                    try
                    {
                        ILogbook Logbook = LogbookFactory.GetLogbookMgr(CommLib.CommDef.DBPath());
                        Logbook.Insert(LogEntry);
                    }
                    catch (Exception exLogbook)
                    {
                        // A logbook failure is logged but does not change the result returned to
                        // doAction.
                        _log.WriteLog(LogLevel.ERROR, string.Format("GetAssetWorkItem - ILogbook.Insert() ExMsg: {0}, Stack: {1}", exLogbook.Message, exLogbook.StackTrace));
                    }
                }
                _log.WriteLog(LogLevel.INFORM, "GetAsset() End");

            }
            catch (EndpointNotFoundException ex)
            {
                _log.WriteLog(LogLevel.ERROR, string.Format("GetAssetWorkItem - GetAsset EndpointNotFoundException: {0}\nStack: {1}", ex.Message, ex.StackTrace));
                // The only exception with its own return code; doAction uses it to mark the agent
                // offline.
                Result = GetAssetReturnCode.EndPointNotFound;
            }
            catch (System.ServiceModel.Security.SecurityNegotiationException ex)
            {
                _log.WriteLog(LogLevel.ERROR, string.Format("GetAssetWorkItem - GetAsset - SecurityNegotiationException: {0}, Stack: {1}", ex.Message, ex.StackTrace));
            }
            catch (System.ServiceModel.Security.SecurityAccessDeniedException ex)
            {
                _log.WriteLog(LogLevel.ERROR, string.Format("GetAssetWorkItem - GetAsset - SecurityAccessDeniedException: {0}, Stack: {1}", ex.Message, ex.StackTrace));
            }
            catch (System.ServiceModel.Security.MessageSecurityException ex)
            {
                _log.WriteLog(LogLevel.ERROR, string.Format("GetAssetWorkItem - GetAsset - MessageSecurityException: {0}, Stack: {1}", ex.Message, ex.StackTrace));
            }
            catch (System.ServiceModel.MessageHeaderException ex)
            {
                _log.WriteLog(LogLevel.ERROR, string.Format("GetAssetWorkItem - GetAsset - MessageHeaderException: {0}, Stack: {1}", ex.Message, ex.StackTrace));
            }
            catch (System.ServiceModel.InvalidMessageContractException ex)
            {
                _log.WriteLog(LogLevel.ERROR, string.Format("GetAssetWorkItem - GetAsset - InvalidMessageContractException: {0}, Stack: {1}", ex.Message, ex.StackTrace));
            }
            catch (System.ServiceModel.QuotaExceededException ex)
            {
                _log.WriteLog(LogLevel.ERROR, string.Format("GetAssetWorkItem - GetAsset - QuotaExceededException: {0}, Stack: {1}", ex.Message, ex.StackTrace));
            }
            catch (System.ServiceModel.Persistence.PersistenceException ex)
            {
                _log.WriteLog(LogLevel.ERROR, string.Format("GetAssetWorkItem - GetAsset - PersistenceException: {0}, Stack: {1}", ex.Message, ex.StackTrace));
            }
            catch (System.ServiceModel.AddressAlreadyInUseException ex)
            {
                _log.WriteLog(LogLevel.ERROR, string.Format("GetAssetWorkItem - GetAsset - AddressAlreadyInUseException: {0}, Stack: {1}", ex.Message, ex.StackTrace));
            }
            catch (System.ServiceModel.Dispatcher.MessageFilterException ex)
            {
                _log.WriteLog(LogLevel.ERROR, string.Format("GetAssetWorkItem - GetAsset - MessageFilterException: {0}, Stack: {1}", ex.Message, ex.StackTrace));
            }
            catch (System.ServiceModel.ActionNotSupportedException ex)
            {
                _log.WriteLog(LogLevel.ERROR, string.Format("GetAssetWorkItem - GetAsset - ActionNotSupportedException: {0}, Stack: {1}", ex.Message, ex.StackTrace));
            }
            catch (System.ServiceModel.AddressAccessDeniedException ex)
            {
                _log.WriteLog(LogLevel.ERROR, string.Format("GetAssetWorkItem - GetAsset - AddressAccessDeniedException: {0}, Stack: {1}", ex.Message, ex.StackTrace));
            }
            catch (System.ServiceModel.ChannelTerminatedException ex)
            {
                _log.WriteLog(LogLevel.ERROR, string.Format("GetAssetWorkItem - GetAsset - ChannelTerminatedException: {0}, Stack: {1}", ex.Message, ex.StackTrace));
            }
            catch (System.ServiceModel.CommunicationObjectAbortedException ex)
            {
                _log.WriteLog(LogLevel.ERROR, string.Format("GetAssetWorkItem - GetAsset - CommunicationObjectAbortedException: {0}, Stack: {1}", ex.Message, ex.StackTrace));
            }
            catch (System.ServiceModel.CommunicationObjectFaultedException ex)
            {
                _log.WriteLog(LogLevel.ERROR, string.Format("GetAssetWorkItem - GetAsset - CommunicationObjectFaultedException: {0}, Stack: {1}", ex.Message, ex.StackTrace));
            }
            catch (System.ServiceModel.FaultException ex)
            {
                _log.WriteLog(LogLevel.ERROR, string.Format("GetAssetWorkItem - GetAsset - FaultException: {0}, Stack: {1}", ex.Message, ex.StackTrace));
            }
            catch (System.ServiceModel.PoisonMessageException ex)
            {
                _log.WriteLog(LogLevel.ERROR, string.Format("GetAssetWorkItem - GetAsset - PoisonMessageException: {0}, Stack: {1}", ex.Message, ex.StackTrace));
            }
            catch (System.ServiceModel.ProtocolException ex)
            {
                _log.WriteLog(LogLevel.ERROR, string.Format("GetAssetWorkItem - GetAsset - ProtocolException: {0}, Stack: {1}", ex.Message, ex.StackTrace));
            }
            catch (System.ServiceModel.ServerTooBusyException ex)
            {
                _log.WriteLog(LogLevel.ERROR, string.Format("GetAssetWorkItem - GetAsset - ServerTooBusyException: {0}, Stack: {1}", ex.Message, ex.StackTrace));
            }
            catch (System.ServiceModel.ServiceActivationException ex)
            {
                _log.WriteLog(LogLevel.ERROR, string.Format("GetAssetWorkItem - GetAsset - ServiceActivationException: {0}, Stack: {1}", ex.Message, ex.StackTrace));
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                _log.WriteLog(LogLevel.ERROR, string.Format("GetAssetWorkItem - GetAsset - CommunicationException: {0}, Stack: {1}", ex.Message, ex.StackTrace));
            }
            catch (Exception ex)
            {
                _log.WriteLog(LogLevel.ERROR, string.Format("GetAssetWorkItem - GetAsset Exception: {0}\nStack: {1}", ex.Message, ex.StackTrace));
            }
            // strReturn may still be "Fail" while Result is EndPointNotFound; callers act on the
            // return value.
            return Result;
        }
        #endregion

        #region "Variable"
        /// <summary>
        /// Invoked with (UUID, false) when GetAsset reports EndPointNotFound.
        /// </summary>
        protected UpdateOnlineStatusCallback UpdateAgentOnlineStatusInService;
        protected string ComputerName;
        /// <summary>
        /// Told which UUID changed after the service status has been updated.
        /// </summary>
        protected UpdateUIOnlineStatusCallback mySendAgentsToUIByWorkItem;
        #endregion

        /// <summary>
        /// Outcome of GetAsset; doAction maps Success and EndPointNotFound to "AgentRefreshDone"
        /// and Failed to "AgentRefreshFail".
        /// </summary>
        protected enum GetAssetReturnCode : int
        {
            Success = 0,
            Failed = 1,
            EndPointNotFound = 2,
        }
    }
}
