/*
 * Base for per-agent work items that talk to an agent's WCF service over net.tcp. The constructor
 * records UUID, agent IP, auth key and UI callback. InitWCF builds the binding, the endpoint
 * address and _console into shared protected fields. CheckCertificate then uses _console to send
 * an encrypted check command and maps the reply or any exception to a CertificateResult. InitWCF
 * must run before CheckCertificate, which otherwise returns Failed. StrWCFWorkItemMutex gives
 * subclasses a name for serialising work per UUID.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using LogMgr;
using System.ServiceModel.Channels;
using System.Security.Cryptography.X509Certificates;
using CommLib;

namespace WcfConsoleService
{
    /// <summary>
    /// Keeps the channel state in protected fields rather than locals, so a subclass's InitWCF
    /// fills the same fields that CheckCertificate and doAction later read.
    /// </summary>
    internal abstract class WorkItemBasic
    {
        /// <summary>
        /// Outcome of CheckCertificate: Success when the agent echoes the command,
        /// CertificateNotMatched for a wrong echo or failed negotiation, and Failed when there is
        /// no channel or any other error occurs.
        /// </summary>
        protected enum CertificateResult
        {
            Success,
            CertificateNotMatched,
            Failed,

            /// <summary>
            /// Aliases of Success with the same underlying value, so comparing against any of the
            /// three gives the same answer, and a switch cannot list more than one of them.
            /// </summary>
            CertMatched = Success,
            CheckCertificateMatched = Success,
        }

        /// <summary>
        /// Stored by the constructor; none of the methods here reads it.
        /// </summary>
        protected string AuthKey { get; set; }
        protected LogMgr.Log _log;
        /// <summary>
        /// The UI callback passed to the constructor; it is stored here but never called in this
        /// class.
        /// </summary>
        protected SendMsgToUI myRemote;
        /// <summary>
        /// Set by InitWCF from AgentIPAddress and read back when ea is built.
        /// </summary>
        protected string szUri;
        protected NetTcpBinding myBinding;
        protected AddressHeader[] addressHeaders1;
        protected X509Store store;
        /// <summary>
        /// All certificates issued by "WCFSSL" in LocalMachine TrustedPeople; only the first is
        /// used for the endpoint identity.
        /// </summary>
        protected X509Certificate2Collection certs;
        protected EndpointAddress ea;
        /// <summary>
        /// Channel client created by InitWCF; it is null until then, which CheckCertificate checks
        /// for.
        /// </summary>
        protected ConsoleRemoteFunc _console;
        protected string AgentIPAddress { get; set; }
        protected string UUID { get; set; }
        
        /// <summary>
        /// Initialised to empty and not read in this class.
        /// </summary>
        protected string strReturn { get; set; }
        /// <summary>
        /// Derived on each read from UUID, e.g. UUID "ab12" gives "WorkItem_ab12"; used as a named
        /// mutex name, so equal UUIDs share one lock.
        /// </summary>
        protected string StrWCFWorkItemMutex
        {
            get
            {
                return string.Format("WorkItem_{0}", UUID);
            }
        }

        /// <summary>
        /// Only stores values and opens a log; no network work happens until InitWCF.
        /// </summary>
        public WorkItemBasic(string strUUID, string strIP, string authkey, SendMsgToUI sendToUI)
        {
            AuthKey = authkey;
            UUID = strUUID;
            AgentIPAddress = strIP;
            strReturn = string.Empty;
            myRemote = sendToUI;
            // Each work item opens its own Log instance on "ConSvcWorkItem.txt".
            _log = new LogMgr.Log("ConSvcWorkItem.txt", true);
        }

        /// <summary>
        /// Builds the binding, the endpoint address and _console, and returns false without
        /// throwing when any step fails. That includes the case of no certificate issued by
        /// "WCFSSL", because certs[0] then throws and the exception is caught.
        /// </summary>
        protected virtual bool InitWCF()
        {
            _log.WriteLog(LogLevel.Debug, "WorkItemBasic - InitWCF() Start");
            
            bool isInit = false;

            try
            {
                #region net.TCP            

                myBinding = new NetTcpBinding();
                // TimeSpan.MaxValue removes the idle receive limit, while send operations may take
                // up to three minutes.
                myBinding.ReceiveTimeout = TimeSpan.MaxValue;
                myBinding.SendTimeout = new TimeSpan(0, 3, 0);
                // Both sizes are int.MaxValue, so a large reply from CmdN is not rejected for its
                // size.
                myBinding.MaxBufferPoolSize = 2147483647;
                myBinding.MaxReceivedMessageSize = 2147483647;

                #region Security

                // Server-authenticated transport security: the service proves itself by
                // certificate, and the client sends none.
                myBinding.Security.Mode = SecurityMode.Transport;
                myBinding.Security.Transport.ClientCredentialType = TcpClientCredentialType.None;

                #endregion

                // Uses the current AgentIPAddress, so a ChangeIP only applies to the next InitWCF.
                szUri = "net.tcp://" + AgentIPAddress + ":" + WcfBase.WcfBasicFunc._Port + "/" + WcfBase.WcfBasicFunc._AddURI;
                AddressHeader ah1 = AddressHeader.CreateAddressHeader("specialservice1", szUri, 1);
                AddressHeader ah2 = AddressHeader.CreateAddressHeader("specialservice2", szUri, 2);
                addressHeaders1 = new AddressHeader[] { ah1, ah2 };

                // Read-only access; the store is closed right after the search, and the returned
                // collection stays usable. validOnly false keeps matches that are expired or not
                // chain-trusted.
                store = new X509Store(StoreName.TrustedPeople, StoreLocation.LocalMachine);
                store.Open(OpenFlags.ReadOnly);
                certs = store.Certificates.Find(X509FindType.FindByIssuerName, "WCFSSL", false);
                store.Close();

                // The service must present a certificate matching certs[0]; an empty collection
                // throws here.
                ea = new EndpointAddress(new Uri(szUri), EndpointIdentity.CreateX509CertificateIdentity(certs[0]), addressHeaders1);

                // Create a channel factory.
                _console = new ConsoleRemoteFunc(myBinding, ea);
                // PeerTrust accepts the service certificate when it is in a TrustedPeople store,
                // without chain validation.
                _console.ClientCredentials.ServiceCertificate.Authentication.CertificateValidationMode = System.ServiceModel.Security.X509CertificateValidationMode.PeerTrust;

                #endregion

                isInit = true;
            }            
            catch (Exception ex)
            {
                _log.WriteLog(LogLevel.Error, string.Format("WorkItemBasic - InitWCF() ExceptionMsg: {0}, Stack: {1}", ex.Message, ex.StackTrace));
                isInit = false;
            }
            
            _log.WriteLog(LogLevel.Debug, "WorkItemBasic - InitWCF() End");

            return isInit;
        }

        /// <summary>
        /// Changes only the field; an existing _console keeps its old address until InitWCF is
        /// called again.
        /// </summary>
        public void ChangeIP(string strIP)
        {
            AgentIPAddress = strIP;
        }

        /// <summary>
        /// The default action only builds the channel and ignores whether it succeeded; subclasses
        /// replace it.
        /// </summary>
        public virtual void doAction()
        {
            InitWCF();
        }

        /// <summary>
        /// Sends the check command over the existing _console and classifies the result without
        /// ever throwing. It neither opens nor closes _console, so the caller keeps ownership of
        /// the channel.
        /// </summary>
        protected CertificateResult CheckCertificate()
        {
            _log.WriteLog(LogLevel.Debug, "WorkItemBasic - CheckCertificate() Start");

            CertificateResult ret = CertificateResult.Failed;
            
            try
            {
                // Guards against a call before InitWCF, or after an InitWCF that failed before
                // creating _console.
                if (_console == null)
                {
                    _log.WriteLog(LogLevel.Debug, "WorkItemBasic - CheckCertificate() _console == null, return Failed");
                    return ret;
                }

                List<string> lstCertString = new List<string>();
                // UUID is the second argument of both EncryptTxt and DecryptTxt, so the reply is
                // decoded with the same value used for the request.
                lstCertString.Add(WcfBase.WcfBasicFunc.EncryptTxt(CAComm.WcfCmd._CMD_CheckCertificate, UUID));

                List<string> retListString = _console.CmdN(lstCertString);
                for (int i = 0; i < retListString.Count; ++i)
                {
                    retListString[i] = WcfBase.WcfBasicFunc.DecryptTxt(retListString[i], UUID);
                }

                // Success requires the first decrypted entry to equal the command; an empty list
                // or any other text yields CertificateNotMatched.
                if (retListString.Count > 0 && retListString[0] == CAComm.WcfCmd._CMD_CheckCertificate)
                {                    
                    // Success                     
                    _log.WriteLog(LogLevel.Debug, "WorkItemBasic - CheckCertificate() Success");
                    ret = CertificateResult.Success;
                }
                else
                {
                    _log.WriteLog(LogLevel.Debug, "WorkItemBasic - CheckCertificate() CertificateNotMatched");
                    ret = CertificateResult.CertificateNotMatched;
                }                
            }
            catch (System.ServiceModel.Security.SecurityNegotiationException exw)
            {
                // A failed handshake is the only exception mapped to CertificateNotMatched; every
                // handler after it yields Failed.
                _log.WriteLog(LogLevel.Error, string.Format("WorkItemBasic - CheckCertificate() Offline - SecurityNegotiationException: {0}, Stack: {1}", exw.Message, exw.StackTrace));
                ret = CertificateResult.CertificateNotMatched;
            }
            catch (System.ServiceModel.Security.SecurityAccessDeniedException exx)
            {
                _log.WriteLog(LogLevel.Error, string.Format("WorkItemBasic - CheckCertificate() Offline - SecurityAccessDeniedException: {0}, Stack: {1}", exx.Message, exx.StackTrace));
                ret = CertificateResult.Failed;
            }  
            catch (System.ServiceModel.EndpointNotFoundException ex0)
            {
                _log.WriteLog(LogLevel.Error, string.Format("WorkItemBasic - CheckCertificate() Offline - EndpointNotFoundExceptionMsg: {0}, Stack: {1}", ex0.Message, ex0.StackTrace));
                ret = CertificateResult.Failed;
            }            
            catch (System.ServiceModel.Security.MessageSecurityException ex1)
            {
                _log.WriteLog(LogLevel.Error, string.Format("WorkItemBasic - CheckCertificate() Offline - MessageSecurityException: {0}, Stack: {1}", ex1.Message, ex1.StackTrace));
                ret = CertificateResult.Failed;
            }
            catch (System.ServiceModel.MessageHeaderException ex2)
            {
                _log.WriteLog(LogLevel.Error, string.Format("WorkItemBasic - CheckCertificate() Offline - MessageHeaderException: {0}, Stack: {1}", ex2.Message, ex2.StackTrace));
                ret = CertificateResult.Failed;
            }
            catch (System.ServiceModel.InvalidMessageContractException ex3)
            {
                _log.WriteLog(LogLevel.Error, string.Format("WorkItemBasic - CheckCertificate() Offline - InvalidMessageContractException: {0}, Stack: {1}", ex3.Message, ex3.StackTrace));
                ret = CertificateResult.Failed;
            }
            catch (System.ServiceModel.QuotaExceededException ex4)
            {
                _log.WriteLog(LogLevel.Error, string.Format("WorkItemBasic - CheckCertificate() Offline - QuotaExceededException: {0}, Stack: {1}", ex4.Message, ex4.StackTrace));
                ret = CertificateResult.Failed;
            }
            catch (System.ServiceModel.Persistence.PersistenceException ex5)
            {
                _log.WriteLog(LogLevel.Error, string.Format("WorkItemBasic - CheckCertificate() Offline - PersistenceException: {0}, Stack: {1}", ex5.Message, ex5.StackTrace));
                ret = CertificateResult.Failed;
            }
            catch (System.ServiceModel.AddressAlreadyInUseException ex6)
            {
                _log.WriteLog(LogLevel.Error, string.Format("WorkItemBasic - CheckCertificate() Offline - AddressAlreadyInUseException: {0}, Stack: {1}", ex6.Message, ex6.StackTrace));
                ret = CertificateResult.Failed;
            }
            catch (System.ServiceModel.Dispatcher.MessageFilterException ex7)
            {
                _log.WriteLog(LogLevel.Error, string.Format("WorkItemBasic - CheckCertificate() Offline - MessageFilterException: {0}, Stack: {1}", ex7.Message, ex7.StackTrace));
                ret = CertificateResult.Failed;
            }
            catch (System.ServiceModel.ActionNotSupportedException ex8)
            {
                _log.WriteLog(LogLevel.Error, string.Format("WorkItemBasic - CheckCertificate() Offline - ActionNotSupportedException: {0}, Stack: {1}", ex8.Message, ex8.StackTrace));
                ret = CertificateResult.Failed;
            }
            catch (System.ServiceModel.AddressAccessDeniedException ex9)
            {
                _log.WriteLog(LogLevel.Error, string.Format("WorkItemBasic - CheckCertificate() Offline - AddressAccessDeniedException: {0}, Stack: {1}", ex9.Message, ex9.StackTrace));
                ret = CertificateResult.Failed;
            }
            catch (System.ServiceModel.ChannelTerminatedException ex10)
            {
                _log.WriteLog(LogLevel.Error, string.Format("WorkItemBasic - CheckCertificate() Offline - ChannelTerminatedException: {0}, Stack: {1}", ex10.Message, ex10.StackTrace));
                ret = CertificateResult.Failed;
            }
            catch (System.ServiceModel.CommunicationObjectAbortedException ex11)
            {
                _log.WriteLog(LogLevel.Error, string.Format("WorkItemBasic - CheckCertificate() Offline - CommunicationObjectAbortedException: {0}, Stack: {1}", ex11.Message, ex11.StackTrace));
                ret = CertificateResult.Failed;
            }
            catch (System.ServiceModel.CommunicationObjectFaultedException ex12)
            {
                _log.WriteLog(LogLevel.Error, string.Format("WorkItemBasic - CheckCertificate() Offline - CommunicationObjectFaultedException: {0}, Stack: {1}", ex12.Message, ex12.StackTrace));
                ret = CertificateResult.Failed;
            }
            catch (System.ServiceModel.FaultException ex13)
            {
                _log.WriteLog(LogLevel.Error, string.Format("WorkItemBasic - CheckCertificate() Offline - FaultException: {0}, Stack: {1}", ex13.Message, ex13.StackTrace));
                ret = CertificateResult.Failed;
            }
            catch (System.ServiceModel.PoisonMessageException ex14)
            {
                _log.WriteLog(LogLevel.Error, string.Format("WorkItemBasic - CheckCertificate() Offline - PoisonMessageException: {0}, Stack: {1}", ex14.Message, ex14.StackTrace));
                ret = CertificateResult.Failed;
            }
            catch (System.ServiceModel.ProtocolException ex15)
            {
                _log.WriteLog(LogLevel.Error, string.Format("WorkItemBasic - CheckCertificate() Offline - ProtocolException: {0}, Stack: {1}", ex15.Message, ex15.StackTrace));
                ret = CertificateResult.Failed;
            }
            catch (System.ServiceModel.ServerTooBusyException ex16)
            {
                _log.WriteLog(LogLevel.Error, string.Format("WorkItemBasic - CheckCertificate() Offline - ServerTooBusyException: {0}, Stack: {1}", ex16.Message, ex16.StackTrace));
                ret = CertificateResult.Failed;
            }
            catch (System.ServiceModel.ServiceActivationException ex17)
            {
                _log.WriteLog(LogLevel.Error, string.Format("WorkItemBasic - CheckCertificate() Offline - ServiceActivationException: {0}, Stack: {1}", ex17.Message, ex17.StackTrace));
                ret = CertificateResult.Failed;
            }
            catch (System.ServiceModel.CommunicationException ex18)
            {
                // This is the base type of most exceptions caught above, so it must stay after
                // them; C# rejects a catch made unreachable by an earlier, broader one.
                _log.WriteLog(LogLevel.Error, string.Format("WorkItemBasic - CheckCertificate() Offline - CommunicationException: {0}, Stack: {1}", ex18.Message, ex18.StackTrace));
                ret = CertificateResult.Failed;
            }
            catch (Exception ex)
            {
                // Covers errors outside WCF's exception types, such as DecryptTxt throwing, so the
                // method always returns a value.
                _log.WriteLog(LogLevel.Error, string.Format("WorkItemBasic - CheckCertificate() Failed - ExceptionMsg: {0}, Stack: {1}", ex.Message, ex.StackTrace));
                ret = CertificateResult.Failed;
            }

            _log.WriteLog(LogLevel.Debug, "WorkItemBasic - CheckCertificate() End");

            return ret;
        }
    }
}
