/*
 * Sends a set-asset-tag command to a remote agent over WCF, records the outcome in the logbook and
 * reports it through the UI callback. doAction holds a named mutex for the whole exchange. Inside
 * it, doAction opens the channel, encrypts each parameter with AuthKey, decrypts the reply, and
 * counts a first reply value of "OK" as success. The logbook entry starts as Fail and becomes
 * Success only on that reply. Exceptions are logged rather than rethrown, and closing the channel
 * is attempted on every path through the try block.
 */
using System;
using System.Collections.Generic;
using CAComm;
using WcfBase;
using System.Threading;
using System.ServiceModel;
using CommLib;
using XMLParser;

namespace WcfConsoleService
{
    class SetAssetTagWorkItem : WorkItemBasic
    {
        /// <summary>
        /// Set once in the constructor and read only by doAction.
        /// </summary>
        protected string ComputerName;
        protected string AssetTag;
        /// <summary>
        /// A null or empty value is sent as CommDef.EmptyBIOSPasswordGUID instead of itself.
        /// </summary>
        protected string SupervisiorPassword;

        public SetAssetTagWorkItem(string strUUID, string strIP, string strAuthKey, SendMsgToUI sendMsgUI, string strComputerName, string strAssetTag, string strSupervisiorPassword)
            : base(strUUID, strIP, strAuthKey, sendMsgUI)
        {
            ComputerName = strComputerName;
            AssetTag = strAssetTag;
            SupervisiorPassword = strSupervisiorPassword;
        }

        public override void doAction()
        {
            _log.WriteLog(LogMgr.LogLevel.INFO, string.Format("SetAssetWorkItem UUID: {0} - doAction() Start", UUID));
            // A named Mutex is visible to every thread and process on the machine that opens the
            // same name, so work items using StrWCFWorkItemMutex wait for one another.
            using ( Mutex mutex = new Mutex(false, StrWCFWorkItemMutex) )
            {
                mutex.WaitOne();
                try
                {
                    InitWCF();

                    List<string> commandParam = new List<string>();
                    // Parameter order is command, asset tag, then password, each encrypted with
                    // AuthKey before sending.
                    commandParam.Add(WcfBasicFunc.EncryptTxt(WcfCmd._CMD_SetAssetTag, AuthKey));
                    commandParam.Add(WcfBasicFunc.EncryptTxt(AssetTag, AuthKey));
                    // Because of this substitution, the password parameter is present in every
                    // request, even without a password.
                    if (string.IsNullOrEmpty(SupervisiorPassword))
                    {
                        commandParam.Add(WcfBasicFunc.EncryptTxt(CommDef.EmptyBIOSPasswordGUID, AuthKey));
                    }
                    else
                    {
                        commandParam.Add(WcfBasicFunc.EncryptTxt(SupervisiorPassword, AuthKey));
                    }

                    // Starts as Fail so that any reply other than OK is logged as a failure.
                    LogbookEntry logbookEntry = new LogbookEntry(UUID, ComputerName, LogbookAction.SetAssetTag, LogbookResult.Fail);

                    List<string> wcfResult = _console.CmdA(commandParam);

                    // Decrypts each reply value in place, so the checks below compare plain text.
                    for (int i = 0; i < wcfResult.Count; i++)
                    {
                        wcfResult[i] = WcfBasicFunc.DecryptTxt(wcfResult[i], AuthKey);
                    }

                    // The "Fail" default covers an empty reply. For example, a reply of ["OK"]
                    // yields Remote_AgentAssetTag_Done, while [] or ["Error"] yields
                    // Remote_AgentAssetTag_Fail. The comparison is case-sensitive.
                    strReturn = @"Fail";
                    if (wcfResult.Count > 0)
                        strReturn = wcfResult[0];

                    List<string> wcfCmdResult = new List<string>();
                    if (strReturn.Equals(@"OK"))
                    {
                        wcfCmdResult.Add("Remote_AgentAssetTag_Done");
                        logbookEntry.LogResult = LogbookResult.Success;
                    }
                    else
                    {
                        wcfCmdResult.Add("Remote_AgentAssetTag_Fail");
                    }
                    // The UI message is the status string followed by the UUID.
                    wcfCmdResult.Add(UUID);

                    // A logbook write failure is logged on its own here, so the UI callback below
                    // still runs.
                    try
                    {
                        ILogbook logbookMgr = LogbookFactory.GetLogbookMgr(CommDef.DBPath());
                        logbookMgr.Insert(logbookEntry);
                    }
                    catch (Exception ex)
                    {
                        _log.WriteLog(LogMgr.LogLevel.ERROR, string.Format("SetAssetWorkItem Write Logbook Exception: UUID: {0}, Message: {1}, Stack: {2}", UUID, ex.Message, ex.StackTrace));
                    }

                    // No callback may be registered, in which case the result goes only to the
                    // logbook.
                    if (myRemote != null)
                    {
                        myRemote.Invoke(wcfCmdResult);
                    }
                }
                catch (EndpointNotFoundException ex)
                {
                    _log.WriteLog(LogMgr.LogLevel.ERROR, string.Format("SetAssetWorkItem EndpointNotFoundException: UUID: {0}, Message: {1}, Stack: {2}", UUID, ex.Message, ex.StackTrace));
                }
                catch (Exception ex)
                {
                    _log.WriteLog(LogMgr.LogLevel.ERROR, string.Format("SetAssetWorkItem UUID: {0}, ExMsg: {1}, Stack: {2}", UUID, ex.Message, ex.StackTrace));
                }
                finally
                {
                    // Close errors are caught here so that execution still reaches ReleaseMutex
                    // below.
                    try
                    {
                        _console.Close();
                    }
                    catch (Exception ex)
                    {
                        _log.WriteLog(LogMgr.LogLevel.ERROR, string.Format("SetAssetWorkItem - Close ExMsg: {0}", ex.ToString()));
                    }
                }

                // Reached after the try block catches the exchange's exceptions. Releasing the
                // mutex lets the next waiting work item start.
                mutex.ReleaseMutex();
            }

            _log.WriteLog(LogMgr.LogLevel.INFO, string.Format("SetAssetWorkItem UUID: {0} - doAction() End", UUID));
        }
    }
}
