/*
 * Reads the installed certificate's expiry, subject and issuer through CertClass and pushes them
 * to the registered receiver as a "Remote_GetCertDate" message. The same message layout is built
 * in ImportCertWorkItem after a successful import, so any change to the field order must be made
 * in both places.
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
    /// Provide getting certificate date for WorkItem
    /// </summary>
    public class GetCertDateWorkItem
    {
        protected SendMsgToUI myRemote;
        protected List<string> _msg;
        protected Log _Log;

        public GetCertDateWorkItem(List<string> msg, SendMsgToUI sndMsgToUI)
        {
            _msg = msg;
            myRemote = sndMsgToUI;
            _Log = new Log("ConSvc.txt", true);
        }

        public void doAction()
        {
            _Log.WriteLog(LogLevel.INFO, "GetCertDateWorkItem() Start");

            CertClass certClass = new CertClass();
            // If GetCertInfo leaves this unchanged, the default DateTime is sent and formats as
            // "0001/01/01".
            DateTime certExpire = new DateTime();
            string certSubject = string.Empty;
            string certIssue = string.Empty;
            certClass.GetCertInfo(ref certExpire, ref certSubject, ref certIssue);

            List<string> msg = new List<string>();
            // Element 0 names the message kind; elements 1 to 3 follow in a fixed order: expiry,
            // subject, issuer.
            msg.Add("Remote_GetCertDate");
            // The invariant culture keeps the separator a literal "/" and the digits zero-padded,
            // e.g. month 3 becomes "03", whatever the machine locale.
            msg.Add(certExpire.ToString("yyyy/MM/dd", DateTimeFormatInfo.InvariantInfo));
            msg.Add(certSubject);
            msg.Add(certIssue);

            string logMsg = string.Format("GetCertDateWorkItem(): doAction() Certificate date: {0}, {1}, {2}",
                certExpire.ToString("yyyy/MM/dd", DateTimeFormatInfo.InvariantInfo), certSubject, certIssue);
            _Log.WriteLog(LogLevel.INFO, logMsg);

            // With no receiver the lookup still runs and is logged, but nothing is sent.
            if (myRemote != null)
                myRemote.Invoke(msg);
            _Log.WriteLog(LogLevel.INFO, "GetCertDateWorkItem() End");
        }
    }
}
