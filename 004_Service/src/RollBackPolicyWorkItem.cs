/*
 * Asks one agent to roll back its saved policy, updates the agent's database record on success,
 * and reports the outcome to the UI callback and the logbook. doAction holds the shared work-item
 * mutex and runs base.doAction and Rollback inside one try. Its finally block closes _console,
 * sends a success or failure message followed by the UUID, inserts its RollBack entry and releases
 * the mutex. Rollback sends the encrypted rollback command and treats a first decrypted reply of
 * "OK" as success. It also writes extra logbook entries for each reply line that reports a failed
 * policy item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using CAComm;
using CommLib;
using dBAccess;
using LogMgr;
using WcfBase;
using XMLParser;

namespace WcfConsoleService
{
    /// <summary>
    /// Invoke the agent to rollback the saved policy on the agent; 
    /// It would be executed when client invokes ConsoleWcfProxy
    /// </summary>
    class RollBackPolicyWorkItem : WorkItemBasic
    {
        protected string ComputerName;

        /// <summary>
        /// Initializes a new instance of the RollBackPolicyWorkItem class.
        /// </summary>
        public RollBackPolicyWorkItem(string strUUID, string strIP, string authkey, string strComputerName, SendMsgToUI sendToUI)
            : base(strUUID, strIP, authkey, sendToUI)
        {
            this.ComputerName = strComputerName;
        }

        /// <summary>
        /// Un the task.
        /// </summary>
        public override void doAction()
        {
            // Declared outside the try so that finally can choose the message and logbook result
            // from it; it stays false if anything throws first.
            bool rtn = false;
            List<String> msg = new List<string>();
            using (Mutex mutex = new Mutex(false, StrWCFWorkItemMutex))
            {
                mutex.WaitOne();
                // Starts FAILED and becomes OK in finally only when rtn is true.
                LogbookEntry aLogbookEntry = new LogbookEntry(DateTime.Now, this.UUID, this.ComputerName, LogbookAction.RollBack, LogbookResult.FAILED);

                try
                {
                    // base.doAction runs inside the try here, so its exceptions are logged and the
                    // finally block still closes, reports and releases the mutex.
                    base.doAction();
                    rtn = Rollback();

                    if (rtn)
                    {
                        IAgentMgr iAgentMgr = BRAVATRAFactory.CreateAgentMgr(CommDef.DBPath());
                        //更新這台Agent在DB的Record
                        iAgentMgr.RollbackPolicy(this.UUID);
                    }
                }
                catch (EndpointNotFoundException ex)
                {
                    this._log.WriteLog(LogLevel.ERROR, string.Format("RollBackPolicyWorkItem EndpointNotFoundException: Message: {0}, Stack: {1}", ex.Message, ex.StackTrace));
                }
                catch(Exception ex)
                {
                    this._log.WriteLog(LogLevel.ERROR, string.Format("RollBackPolicyWorkItem Exception: Message: {0}, Stack: {1}", ex.Message, ex.StackTrace));
                }
                finally
                {
                    try
                    {
                        _console.Close();
                    }
                    catch (Exception ex)
                    {
                        this._log.WriteLog(LogLevel.ERROR, string.Format("RollBackPolicyWorkItem - _console.Close() ExMsg: {0}, Stack: {1}", ex.Message, ex.StackTrace));
                    }

                    // The status string comes first and the UUID second. Example: a successful
                    // rollback sends ["Remote_RollbackPolicyOK", UUID].
                    if (rtn)
                    {
                        msg.Add("Remote_RollbackPolicyOK");
                        aLogbookEntry.LogResult = LogbookResult.OK;
                    }
                    else
                    {
                        msg.Add("Remote_RollbackPolicyFailed");

                    }
                    msg.Add(this.UUID);


                    // The callback is isolated in its own try so that a UI failure cannot skip the
                    // logbook insert or the mutex release.
                    try
                    {
                        if (this.myRemote != null)
                        {
                            this.myRemote(msg);
                        }
                    }
                    catch (Exception ex)
                    {
                        this._log.WriteLog(LogLevel.ERROR, string.Format("RollBackPolicyWorkItem - myRemote ExMsg: {0}, Stack: {1}", ex.Message, ex.StackTrace));
                    }

                    try
                    {
                        ILogbook outLogbookXMLManager = LogbookFactory.GetLogbookMgr(CommDef.DBPath());
                        outLogbookXMLManager.Insert(aLogbookEntry);
                    }
                    catch (Exception ex)
                    {
                        this._log.WriteLog(LogLevel.ERROR, string.Format("RollBackPolicyWorkItem - ILogbook.Insert() ExMsg: {0}, Stack: {1}", ex.Message, ex.StackTrace));
                    }

                    mutex.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// Rollback policy
        /// </summary>
        /// <returns>true if success; otherwise, false.</returns>
        private bool Rollback()
        {
            bool rtn = false;

            List<String> query = new List<String>();
            query.Add(WcfBasicFunc.EncryptTxt(WcfCmd._CMD_RollBackPolicy, AuthKey));
            // Each reply line is decrypted in place. The first line carries the overall result,
            // and any line may carry a per-item result.
            List<String> reply = _console.CmdA(query);
            if (reply.Count > 0)
            {
                int test = 0;
                for (test = 0; test < reply.Count; test++)
                {
                    reply[test] = WcfBasicFunc.DecryptTxt(reply[test], AuthKey);
                }
                if (reply[0].Equals("OK"))
                {
                    rtn = true;
                }

                // Written with result NONE whenever the agent returns any reply. This is separate
                // from the RollBack entry that doAction inserts later.
                LogbookEntry rollbackEntry = 
                    new LogbookEntry(DateTime.Now, this.UUID, this.ComputerName, LogbookAction.RollBack, LogbookResult.NONE);
                ILogbook rollbackLogbookXMLManager = LogbookFactory.GetLogbookMgr(CommDef.DBPath());
                rollbackLogbookXMLManager.Insert(rollbackEntry);

                // Builds a comma followed by the integer value of each failure result. Lines
                // containing either pattern are treated as per-item failures, including the first
                // reply line.
                string strFailed = string.Format(",{0}", (int)ApplyPolicyResult.Failed);
                string strDisableFailed = string.Format(",{0}", (int)ApplyPolicyResult.DisableFailed);
                var failedTaskList = from e1 in reply
                                     where e1.Contains(strFailed) || e1.Contains(strDisableFailed)
                                     select e1;
                List<String> lstFailedTask = new List<String>(failedTaskList);

                ApplyPolicyLogbookMapping mapping = ApplyPolicyLogbookMapping.GetInstance();
                foreach (var item in lstFailedTask)
                {
                    // Requires a comma that is neither the first nor the last character, so both
                    // the item part and the result part are non-empty.
                    if ((item.IndexOf(",") > 0) && (item.IndexOf(",") + 1 < item.Length))
                    {
                        try
                        {
                            // Splits at the first comma: "<item>,<result>" becomes two integers,
                            // which the mapping turns into a logbook action and result. A second
                            // comma makes Convert throw.
                            int policyItem = Convert.ToInt32(item.Substring(0, item.IndexOf(",")));
                            int applyPolicyResult = Convert.ToInt32(item.Substring(item.IndexOf(",") + 1));
                            rollbackEntry = new LogbookEntry(this.UUID, this.ComputerName, mapping.GetLogAction((PolicyItem)policyItem),
                                mapping.GetLogResult((ApplyPolicyResult)applyPolicyResult));
                            rollbackLogbookXMLManager.Insert(rollbackEntry);
                        }
                        catch(Exception)
                        {

                        }
                    }
                }
            }

            return rtn;
        }
    }
}
