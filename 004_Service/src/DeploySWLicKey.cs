/*
 * Sends a list of software license key strings to a remote console as one encrypted
 * set-license-key command. It reports success or failure to the UI callback and records the
 * attempt in the logbook database. The constructor stores the computer name and key list. doAction
 * does its work while holding the named mutex StrWCFWorkItemMutex, and calls base.doAction before
 * using _console. In its finally block it closes the console, inserts the logbook entry if one was
 * created, and releases the mutex.
 */
using System;
using System.Threading;
using System.Collections.Generic;

using LogMgr;

using CommLib;

using XMLParser;
using WcfBase;
using CAComm;
using System.ServiceModel;


namespace WcfConsoleService
{
    internal class DeploySWLicKey : WcfConsoleService.WorkItemBasic
    {
        /// <summary>
        /// Key strings in send order. The first two are copied into the logbook options, so fewer
        /// than two entries throws ArgumentOutOfRangeException before logBook is set; that is
        /// caught as a generic failure and nothing is written to the logbook.
        /// </summary>
        private List<string> _list;

        protected string ComputerName { get; set; }

        public DeploySWLicKey(string strUUID, string strIP, string authkey, string strComputerName, List<string> listSWKey, WcfConsoleService.SendMsgToUI sendToUI)
            : base(strUUID, strIP, authkey, sendToUI)
        {
            this.ComputerName = strComputerName;
            _list = listSWKey;
        }

        public override void doAction()
        {
            _log.WriteLog(LogLevel.DEBUG, "DeploySWLicKey() doAction Start");

            using (System.Threading.Mutex mut = new System.Threading.Mutex(false, StrWCFWorkItemMutex))
            {
                // Blocks with no timeout until any other holder of the same mutex name releases
                // it.
                mut.WaitOne();

                LogbookEntry logBook = null;
                List<string> param = new List<string>();
                try
                {
                    base.doAction();
                    List<string> Options = new List<string>();
                    Options.Add(_list[0]);
                    Options.Add(_list[1]);
                    // Created as FAIL before the remote call, so any later exception still leaves
                    // a failure entry for the finally block to insert. It changes to SUCCESS only
                    // on an "OK" reply.
                    logBook = new LogbookEntry(DateTime.Now, UUID, ComputerName, LogbookAction.GENERATE_SW_LIC_KEY, LogbookResult.FAIL, Options);
                    List<string> inputParam = new List<string>();
                    // The payload is the encrypted command name followed by each key encrypted
                    // with AuthKey, keeping the list order.
                    inputParam.Add(WcfBasicFunc.EncryptTxt(WcfCmd._CMD_SetLicenseKey, AuthKey));
                    foreach (string str in _list)
                    {
                        // Logs a placeholder instead of the key value.
                        _log.WriteLog(LogLevel.DEBUG, string.Format("DeploySWLicKey() doAction string: {0}", "(hidden)"));
                        inputParam.Add(WcfBasicFunc.EncryptTxt(str, AuthKey));
                    }
                    List<string> rtn = new List<string>();
                    rtn = _console.CmdA(inputParam);

                    // Stays "Fail" when the reply list is empty. Only the first returned string is
                    // decrypted and compared exactly with "OK".
                    strReturn = "Fail";
                    if (rtn.Count > 0)
                    {
                        strReturn = WcfBasicFunc.DecryptTxt(rtn[0], AuthKey);
                    }

                    if (strReturn == "OK")
                    {
                        logBook.LogResult = LogbookResult.SUCCESS;
                        param.Add("DeploySoftwareLicenseKeyOK");
                    }
                    else
                    {
                        param.Add("DeploySoftwareLicenseKeyFailed");
                    }
                    // The callback receives two strings: the status message, then the UUID.
                    param.Add(UUID);
                    if (myRemote != null)
                    {
                        myRemote.Invoke(param);
                    }

                }
                catch (EndpointNotFoundException ex)
                {
                    _log.WriteLog(LogLevel.ERROR, string.Format("DeploySWLicKey - EndpointNotFoundException ExMsg: {0}, Stack: {1}", ex.Message, ex.StackTrace));
                    param.Add("DeploySoftwareLicenseKeyFailed");
                    param.Add(UUID);
                    if (myRemote != null)
                    {
                        myRemote.Invoke(param);
                    }
                }
                catch (Exception)
                {
                    // Other exceptions are reported the same way but not logged. The logbook
                    // entry, if created, keeps its FAIL result.
                    param.Add("DeploySoftwareLicenseKeyFailed");
                    param.Add(UUID);
                    if (myRemote != null)
                    {
                        myRemote.Invoke(param);
                    }
                }
                finally
                {
                    try
                    {
                        // Wrapped separately so a close failure cannot skip the logbook insert or
                        // the mutex release.
                        _console.Close();
                    }
                    catch (Exception exClose)
                    {
                        _log.WriteLog(LogLevel.ERROR, string.Format("DeploySWLicKey - _console.Close() ExMsg: {0}, Stack: {1}", exClose.Message, exClose.StackTrace));
                    }

                    try
                    {
                        if (logBook != null)
                        {
                            ILogbook temp = LogbookFactory.GetLogbookMgr(CommDef.DBPath());
                            temp.Insert(logBook);
                        }
                    }
                    catch (Exception exLog)
                    {
                        _log.WriteLog(LogLevel.ERROR, string.Format("DeploySWLicKey - ILogbook.Insert() ExMsg: {0}, Stack: {1}", exLog.Message, exLog.StackTrace));
                    }

                    // Runs on every path, so later waiters on the same mutex name are not left
                    // blocked.
                    mut.ReleaseMutex();
                }
            }
            _log.WriteLog(LogLevel.DEBUG, "DeploySWLicKey() doAction End");
        }

    }
}
