/*
 * Imports a certificate file whose path is the second element of the request list, then reports
 * the outcome to the receiver. On success it sends two messages in order: a "Remote_GetCertDate"
 * message carrying the newly installed certificate's details, then "Remote_ImportCert_OK". Any
 * failure, whether a short request list, ImportCert returning false or an exception, ends in a
 * single "Remote_ImportCert_Fail".
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using CommLib;
using LogMgr;
using dBAccess;
using AssColEng;
using XMLParser;

using Cert;

namespace WcfConsoleService
{
    /// <summary>
    /// Provide import certificate file for WorkItem
    /// </summary>
    public class ImportCertWorkItem
    {
        protected SendMsgToUI myRemote;
        protected List<string> _msg;
        protected Log _Log;

        public ImportCertWorkItem(List<string> msg, SendMsgToUI sndMsgToUI)
        {
            _msg = msg;
            myRemote = sndMsgToUI;
            _Log = new Log("ConSvc.txt", true);
        }

        public void doAction()
        {
            CertClass certClass = new CertClass();
            bool bSuccess = false;
            try
            {
                // A list with fewer than two elements never calls ImportCert, so bSuccess stays
                // false and the failure message is sent.
                if (_msg.Count > 1)
                {
                    if (certClass.ImportCert(_msg[1]))
                    {
                        bSuccess = true;
                    }
                }
            }
            catch (Exception e)
            {
                // The exception is not rethrown; it only leaves bSuccess false, so the caller
                // learns of it through the fail message.
                _Log.WriteLog(LogLevel.ERROR, string.Format("ImportCertWorkItem doAction() ExMsg: {0}, Stack: {1}", e.Message, e.StackTrace));
            }

            if (bSuccess)
            {
                _Log.WriteLog(LogLevel.INFO, "ImportCertWorkItem doAction() Success");

                DateTime certExpire = new DateTime();
                string certSubject = string.Empty;
                string certIssue = string.Empty;
                // Certificate details are re-read after the import, so the receiver gets the
                // values of the certificate just installed.
                certClass.GetCertInfo(ref certExpire, ref certSubject, ref certIssue);

                List<string> sendMsg = new List<string>();
                sendMsg.Add("Remote_GetCertDate");
                sendMsg.Add(certExpire.ToString("yyyy/MM/dd", DateTimeFormatInfo.InvariantInfo));
                sendMsg.Add(certSubject);
                sendMsg.Add(certIssue);
                if (myRemote != null)
                    myRemote.Invoke(sendMsg);

                // Sent after the date message, so the receiver already holds the updated details
                // when it handles the OK.
                List<string> sendMsgOK = new List<string>();
                sendMsgOK.Add("Remote_ImportCert_OK");
                if (myRemote != null)
                    myRemote.Invoke(sendMsgOK);
            }
            else
            {
                _Log.WriteLog(LogLevel.INFO, "ImportCertWorkItem doAction() Failed");
                List<string> sendMsg = new List<string>();
                sendMsg.Add("Remote_ImportCert_Fail");
                if (myRemote != null)
                    myRemote.Invoke(sendMsg);
            }
        }
    }
}
