/*
 * Disables the system scheduler task named by taskNameInSystem by calling EnableTaskHelp(false,
 * ...). It records "Remote_Task_Disable_OK" or "Remote_Task_Disable_Failed" in msg, then runs the
 * base doAction. The work is held under the named StrTskWorkItemMutex shared with the other task
 * work items, so it never overlaps them.
 */
using System;
using System.Threading;
using LogMgr;

namespace WcfConsoleService
{
    /// <summary>
    /// Disables the task of the console's task schedule in the system's task scheduler.
    /// </summary>
    internal class DisableTaskWorkItem : TaskWorkItemBasic
    {
        public DisableTaskWorkItem(string taskGUID, SendMsgToUI sendToUI)
            : base(taskGUID, sendToUI)
        {
        }

        public override void doAction()
        {
            // Blocks until any other work item holding the named mutex has finished.
            using (Mutex tskworkitemMutex = new Mutex(false, StrTskWorkItemMutex))
            {
                tskworkitemMutex.WaitOne();

                try
                {
                    _Log.WriteLog(LogLevel.DEBUG, "DisableTaskWorkItem - doAction() Start");
                    if (EnableTaskHelp(false, this.taskNameInSystem))
                    {
                        this.msg.Add("Remote_Task_Disable_OK");
                        _Log.WriteLog(LogLevel.DEBUG, "DisableTaskWorkItem - doAction() Success");
                    }
                    else
                    {
                        this.msg.Add("Remote_Task_Disable_Failed");
                        _Log.WriteLog(LogLevel.DEBUG, "DisableTaskWorkItem - doAction() Failed");
                    }
                    // Runs after msg holds this action's result.
                    base.doAction();
                    _Log.WriteLog(LogLevel.DEBUG, "DisableTaskWorkItem - doAction() End");
                }
                catch (Exception ex)
                {
                    // Logging instead of rethrowing lets execution reach ReleaseMutex below.
                    _Log.WriteLog(LogLevel.ERROR, String.Format("DisableTaskWorkItem - ExMsg: {0}, Stack: {1}", ex.Message, ex.StackTrace));
                }
                tskworkitemMutex.ReleaseMutex();
            }
        }
    }
}
