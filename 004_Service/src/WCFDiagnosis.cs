/*
 * Runs one connectivity check against an agent's WCF service and reports the outcome through a
 * callback. doAction takes a named mutex keyed on the UUID, builds the net.tcp channel with its
 * own InitWCF, sends one encrypted diagnosis command through _console.CmdN and decrypts the
 * replies. An echo of the command counts as OK; any other reply or a failed security negotiation
 * counts as CertificateNotMatched; an unreachable endpoint counts as Firewall; and every other
 * exception counts as Offline. SendSNMP, when a send callback is set, repeats that result three
 * times, after which the channel is closed, the removal callback gets the UUID and the mutex is
 * released.
 */
using System;
using System.Collections.Generic;
using LogMgr;
using System.ServiceModel.Channels;
using System.ServiceModel.Security;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using CommLib;

namespace WcfConsoleService
{
    /// <summary>
    /// Reuses the base class's protected channel fields (_console, myBinding, ea, certs) and its
    /// UUID-based mutex name, but replaces both the channel setup and the action.
    /// </summary>
    internal class WCFDiagnosis : WorkItemBasic
    {
        /// <summary>
        /// Called by SendSNMP with UUID, SNMPID and the result, three times per report; when null,
        /// no report is sent and SendSNMP returns without waiting.
        /// </summary>
        protected SendDiagnosisWCFCheckCallback mySendDiagnosisCB;
        /// <summary>
        /// Invoked with UUID once doAction has finished the check and closed the channel, while the
        /// mutex is still held; a null value is skipped.
        /// </summary>
        protected RemoveDiagnosisUUIDCallback myDiagCB;
        /// <summary>
        /// Only forwarded unchanged to mySendDiagnosisCB; nothing here reads or changes it
        /// otherwise.
        /// </summary>
        protected string SNMPID;

        /// <summary>
        /// The base constructor stores UUID, IP, auth key and UI callback and opens the log; both
        /// callbacks may be null, since every use checks for it.
        /// </summary>
        public WCFDiagnosis(string strUUID, string strIP, string strSNMPID, string authkey, SendMsgToUI sendToUI, SendDiagnosisWCFCheckCallback sndDiagWCFCB, RemoveDiagnosisUUIDCallback diagCB)
            : base(strUUID, strIP, authkey, sendToUI)
        {
            SNMPID = strSNMPID;
            mySendDiagnosisCB = sndDiagWCFCB;
            myDiagCB = diagCB;
        }

        /// <summary>
        /// InitializeWCF
        /// </summary>
        protected override bool InitWCF()
        {            
            _log.WriteLog(LogLevel.Debug, "WCFDiagnosis - InitWCF() Start");
            _log.WriteLog(LogLevel.Debug, string.Format("WCFDiagnosis - InitWCF() IP: {0}, UUID: {1}", AgentIPAddress, UUID));

            bool isInit = false;

            try
            {
                #region net.TCP            

                // A fresh binding is built on each call, so no settings from an earlier run carry
                // over. The send timeout here is 16 seconds against the base class's three
                // minutes, so an unreachable agent makes the diagnosis fail fast; ReceiveTimeout
                // is left at its default.
                myBinding = new NetTcpBinding();                
                myBinding.SendTimeout = new TimeSpan(0, 0, 16);
                // 2147483647 is int.MaxValue, which lifts the size limits on the buffer pool and
                // on received messages.
                myBinding.MaxBufferPoolSize = 2147483647;
                myBinding.MaxReceivedMessageSize = 2147483647;

                #region Security

                // Transport security without client credentials: the agent's service certificate
                // is checked, but this side presents no certificate of its own.
                myBinding.Security.Mode = SecurityMode.Transport;
                myBinding.Security.Transport.ClientCredentialType = TcpClientCredentialType.None;

                #endregion

                szUri = "net.tcp://" + AgentIPAddress + ":" + WcfBase.WcfBasicFunc._Port + "/" + WcfBase.WcfBasicFunc._AddURI;
                // Two custom headers, each carrying the full URI string, are attached to every
                // message sent through this endpoint address.
                AddressHeader ah1 = AddressHeader.CreateAddressHeader("specialservice1", szUri, 1);
                AddressHeader ah2 = AddressHeader.CreateAddressHeader("specialservice2", szUri, 2);
                addressHeaders1 = new AddressHeader[] { ah1, ah2 };

                // The store is opened read-only and closed at once; the found collection stays
                // usable after Close. FindByIssuerName with validOnly false also returns matches
                // that are expired or not chain-trusted.
                store = new X509Store(StoreName.TrustedPeople, StoreLocation.LocalMachine);
                store.Open(OpenFlags.ReadOnly);
                certs = store.Certificates.Find(X509FindType.FindByIssuerName, "WCFSSL", false);
                store.Close();

                // certs[0] throws when no certificate matched, which lands in the catch below and
                // makes InitWCF return false; otherwise the service must present a certificate
                // matching that first one.
                ea = new EndpointAddress(new Uri(szUri), EndpointIdentity.CreateX509CertificateIdentity(certs[0]), addressHeaders1);

                // Create a channel factory.
                _console = new ConsoleRemoteFunc(myBinding, ea);
                // PeerTrust accepts the service certificate only when it is found in a
                // TrustedPeople store, without building a chain to a root.
                _console.ClientCredentials.ServiceCertificate.Authentication.CertificateValidationMode = System.ServiceModel.Security.X509CertificateValidationMode.PeerTrust;

                #endregion

                isInit = true;
            }
            catch (Exception ex)
            {
                // Any setup failure, such as no matching certificate, is logged and reported as
                // false rather than thrown; doAction turns that into a certificate mismatch.
                _log.WriteLog(LogLevel.Error, string.Format("WCFDiagnosis - InitWCF() ExceptionMsg: {0}, Stack: {1}", ex.Message, ex.StackTrace));
                isInit = false;
            }

            _log.WriteLog(LogLevel.Debug, "WCFDiagnosis - InitWCF() End");

            return isInit;
        }

        public override void doAction()
        {
            _log.WriteLog(LogLevel.Debug, "WCFDiagnosis - doAction() Start");
            _log.WriteLog(LogLevel.Debug, string.Format("WCFDiagnosis - doAction() IP: {0}, UUID: {1}", AgentIPAddress, UUID));

            // The mutex name is "WorkItem_<UUID>", so work items with the same UUID run one at a
            // time while different UUIDs proceed in parallel; the using block disposes it after
            // release.
            using (var diag = new System.Threading.Mutex(false, StrWCFWorkItemMutex))
            {
                // Blocks with no timeout until no other holder of the same name is running; a
                // holder that never finishes keeps this one waiting.
                diag.WaitOne();

                try
                {
                    // Throwing SecurityNegotiationException here routes an InitWCF failure into
                    // the same catch as a failed handshake, so it is reported as
                    // CertificateNotMatched, not Offline.
                    if (!InitWCF())
                    {
                        throw new System.ServiceModel.Security.SecurityNegotiationException("WCFDiagnosis - InitWCF() failed, no usable certificate");
                    }

                    // One command is sent per check; EncryptTxt and DecryptTxt both take UUID as
                    // their second argument, so the reply is decoded with the value used for the
                    // request.
                    List<string> ListEncryptStr = new List<string>();
                    ListEncryptStr.Add(WcfBase.WcfBasicFunc.EncryptTxt(CAComm.WcfCmd._CMD_DiagnosisWCF, UUID));
                    List<string> retListString = _console.CmdN(ListEncryptStr);

                    // Replies are decrypted in place; an exception from DecryptTxt falls through
                    // to the general catch and is reported as Offline.
                    for (int i = 0; i < retListString.Count; ++i)
                    {
                        retListString[i] = WcfBase.WcfBasicFunc.DecryptTxt(retListString[i], UUID);
                    }

                    // The agent proves the channel works by echoing the command; only the first
                    // entry is compared, and an empty reply list or a different first entry goes
                    // to CertificateNotMatched.
                    if (retListString.Count > 0 && retListString[0].Equals(CAComm.WcfCmd._CMD_DiagnosisWCF))
                    {
                        _log.WriteLog(LogLevel.Debug, "WCFDiagnosis - doAction() Success");
                        SendSNMP(DiagnosisWCFResult.OK);
                    }
                    else
                    {
                        _log.WriteLog(LogLevel.Debug, "WCFDiagnosis - doAction() Certificate not match");
                        SendSNMP(DiagnosisWCFResult.CertificateNotMatched);
                    }
                }
                catch (System.ServiceModel.EndpointNotFoundException ex)
                {
                    // An endpoint that cannot be reached is the only case reported as Firewall.
                    _log.WriteLog(LogLevel.Error, string.Format("WCFDiagnosis - doAction() - Firewall - EndpointNotFoundException: {0}, Stack: {1}", ex.Message, ex.StackTrace));
                    SendSNMP(DiagnosisWCFResult.Firewall);
                }
                catch (System.ServiceModel.Security.SecurityNegotiationException ex)
                {
                    // Covers both a failed certificate negotiation and the InitWCF failure thrown
                    // above.
                    _log.WriteLog(LogLevel.Error, string.Format("WCFDiagnosis - doAction() - Certificate not match - SecurityNegotiationException: {0}, Stack: {1}", ex.Message, ex.StackTrace));
                    SendSNMP(DiagnosisWCFResult.CertificateNotMatched);
                }
                catch (System.ServiceModel.Security.SecurityAccessDeniedException ex)
                {
                    // From here on, every listed exception type gets the same handling: log its
                    // name and report Offline.
                    _log.WriteLog(LogLevel.Error, string.Format("WCFDiagnosis - doAction() - SecurityAccessDeniedException: {0}, Stack: {1}", ex.Message, ex.StackTrace));
                    SendSNMP(DiagnosisWCFResult.Offline);
                }
                catch (System.ServiceModel.Security.MessageSecurityException ex1)
                {
                    _log.WriteLog(LogLevel.Error, string.Format("WCFDiagnosis - doAction() - MessageSecurityException: {0}, Stack: {1}", ex1.Message, ex1.StackTrace));
                    SendSNMP(DiagnosisWCFResult.Offline);
                }
                catch (System.ServiceModel.MessageHeaderException ex2)
                {
                    _log.WriteLog(LogLevel.Error, string.Format("WCFDiagnosis - doAction() - MessageHeaderException: {0}, Stack: {1}", ex2.Message, ex2.StackTrace));
                    SendSNMP(DiagnosisWCFResult.Offline);
                }
                catch (System.ServiceModel.InvalidMessageContractException ex3)
                {
                    _log.WriteLog(LogLevel.Error, string.Format("WCFDiagnosis - doAction() - InvalidMessageContractException: {0}, Stack: {1}", ex3.Message, ex3.StackTrace));
                    SendSNMP(DiagnosisWCFResult.Offline);
                }
                catch (System.ServiceModel.QuotaExceededException ex4)
                {
                    _log.WriteLog(LogLevel.Error, string.Format("WCFDiagnosis - doAction() - QuotaExceededException: {0}, Stack: {1}", ex4.Message, ex4.StackTrace));
                    SendSNMP(DiagnosisWCFResult.Offline);
                }
                catch (System.ServiceModel.Persistence.PersistenceException ex5)
                {
                    _log.WriteLog(LogLevel.Error, string.Format("WCFDiagnosis - doAction() - PersistenceException: {0}, Stack: {1}", ex5.Message, ex5.StackTrace));
                    SendSNMP(DiagnosisWCFResult.Offline);
                }
                catch (System.ServiceModel.AddressAlreadyInUseException ex6)
                {
                    _log.WriteLog(LogLevel.Error, string.Format("WCFDiagnosis - doAction() - AddressAlreadyInUseException: {0}, Stack: {1}", ex6.Message, ex6.StackTrace));
                    SendSNMP(DiagnosisWCFResult.Offline);
                }
                catch (System.ServiceModel.Dispatcher.MessageFilterException ex7)
                {
                    _log.WriteLog(LogLevel.Error, string.Format("WCFDiagnosis - doAction() - MessageFilterException: {0}, Stack: {1}", ex7.Message, ex7.StackTrace));
                    SendSNMP(DiagnosisWCFResult.Offline);
                }
                catch (System.ServiceModel.ActionNotSupportedException ex8)
                {
                    _log.WriteLog(LogLevel.Error, string.Format("WCFDiagnosis - doAction() - ActionNotSupportedException: {0}, Stack: {1}", ex8.Message, ex8.StackTrace));
                    SendSNMP(DiagnosisWCFResult.Offline);
                }
                catch (System.ServiceModel.AddressAccessDeniedException ex15)
                {
                    _log.WriteLog(LogLevel.Error, string.Format("WCFDiagnosis - doAction() - AddressAccessDeniedException: {0}, Stack: {1}", ex15.Message, ex15.StackTrace));
                    SendSNMP(DiagnosisWCFResult.Offline);
                }
                catch (System.ServiceModel.ChannelTerminatedException ex16)
                {
                    _log.WriteLog(LogLevel.Error, string.Format("WCFDiagnosis - doAction() - ChannelTerminatedException: {0}, Stack: {1}", ex16.Message, ex16.StackTrace));
                    SendSNMP(DiagnosisWCFResult.Offline);
                }
                catch (System.ServiceModel.CommunicationObjectAbortedException ex17)
                {
                    _log.WriteLog(LogLevel.Error, string.Format("WCFDiagnosis - doAction() - CommunicationObjectAbortedException: {0}, Stack: {1}", ex17.Message, ex17.StackTrace));
                    SendSNMP(DiagnosisWCFResult.Offline);
                }
                catch (System.ServiceModel.CommunicationObjectFaultedException ex18)
                {
                    _log.WriteLog(LogLevel.Error, string.Format("WCFDiagnosis - doAction() - CommunicationObjectFaultedException: {0}, Stack: {1}", ex18.Message, ex18.StackTrace));
                    SendSNMP(DiagnosisWCFResult.Offline);
                }
                catch (System.ServiceModel.FaultException ex19)
                {
                    _log.WriteLog(LogLevel.Error, string.Format("WCFDiagnosis - doAction() - FaultException: {0}, Stack: {1}", ex19.Message, ex19.StackTrace));
                    SendSNMP(DiagnosisWCFResult.Offline);
                }
                catch (System.ServiceModel.PoisonMessageException ex20)
                {
                    _log.WriteLog(LogLevel.Error, string.Format("WCFDiagnosis - doAction() - PoisonMessageException: {0}, Stack: {1}", ex20.Message, ex20.StackTrace));
                    SendSNMP(DiagnosisWCFResult.Offline);
                }
                catch (System.ServiceModel.ProtocolException ex21)
                {
                    _log.WriteLog(LogLevel.Error, string.Format("WCFDiagnosis - doAction() - ProtocolException: {0}, Stack: {1}", ex21.Message, ex21.StackTrace));
                    SendSNMP(DiagnosisWCFResult.Offline);
                }
                catch (System.ServiceModel.ServerTooBusyException ex22)
                {
                    _log.WriteLog(LogLevel.Error, string.Format("WCFDiagnosis - doAction() - ServerTooBusyException: {0}, Stack: {1}", ex22.Message, ex22.StackTrace));
                    SendSNMP(DiagnosisWCFResult.Offline);
                }
                catch (System.ServiceModel.ServiceActivationException ex23)
                {
                    _log.WriteLog(LogLevel.Error, string.Format("WCFDiagnosis - doAction() - ServiceActivationException: {0}, Stack: {1}", ex23.Message, ex23.StackTrace));
                    SendSNMP(DiagnosisWCFResult.Offline);
                }
                catch (System.ServiceModel.CommunicationException ex24)
                {
                    // Most types caught above derive from CommunicationException, so this handler
                    // must stay after them; C# rejects a catch made unreachable by an earlier,
                    // broader one.
                    _log.WriteLog(LogLevel.Error, string.Format("WCFDiagnosis - doAction() - CommunicationException: {0}, Stack: {1}", ex24.Message, ex24.StackTrace));
                    SendSNMP(DiagnosisWCFResult.Offline);
                }
                catch (Exception ex)
                {
                    // Anything outside WCF's exception types, such as an error from DecryptTxt, is
                    // also reported as Offline, so a result is always sent.
                    _log.WriteLog(LogLevel.Error, string.Format("WCFDiagnosis - doAction() - Exception: {0}, Stack: {1}", ex.Message, ex.StackTrace));
                    SendSNMP(DiagnosisWCFResult.Offline);
                }
                finally
                {
                    // Runs after the result was reported; an exception from Close, including one
                    // caused by a channel that InitWCF never created, is logged and swallowed so
                    // the callback and mutex release below still run.
                    try
                    {
                        _console.Close();
                    }
                    catch (Exception ex)
                    {
                        _log.WriteLog(LogLevel.Error, string.Format("WCFDiagnosis - doAction() Close exMsg: {0}", ex.ToString()));
                    }
                }

                // Runs once per doAction whatever the outcome, and before the mutex is released,
                // so the next work item with this UUID starts only after it returns.
                if (myDiagCB != null)
                {
                    myDiagCB(UUID);
                }

                // Released by the same thread that took it in WaitOne, as a Mutex requires.
                diag.ReleaseMutex();
            }

            _log.WriteLog(LogLevel.Debug, string.Format("WCFDiagnosis - doAction() End IP: {0}, UUID: {1}", AgentIPAddress, UUID));
        }

        /// <summary>
        /// Sends the same result three times, one second apart, so each report holds the caller,
        /// and the mutex in doAction, for about three seconds.
        /// </summary>
        protected void SendSNMP(CommLib.DiagnosisWCFResult result)
        {
            _log.WriteLog(LogLevel.Debug, string.Format("WCFDiagnosis - SendSNMP() Start IP: {0}, UUID: {1}", AgentIPAddress, UUID));

            // An exception from the callback ends the remaining sends and is swallowed, so
            // reporting never fails the work item.
            try
            {
                if (mySendDiagnosisCB != null)
                {                    
                    for (int i = 0; i < 3; ++i)
                    {
                        mySendDiagnosisCB(UUID, SNMPID, result);                        
                        System.Threading.Thread.Sleep(1000);
                    }
                }
            }
            catch (Exception )
            {
 
            }

            _log.WriteLog(LogLevel.Debug, string.Format("WCFDiagnosis - SendSNMP() End IP: {0}, UUID: {1}", AgentIPAddress, UUID));
        }
    }
}
