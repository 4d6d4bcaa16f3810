/*
 * Enables the system scheduler task named by taskNameInSystem by calling EnableTaskHelp(true,
 * ...). It records "Remote_Task_Enable_OK" or "Remote_Task_Enable_Failed" in msg and then runs the
 * base doAction. The work is done while holding the named StrTskWorkItemMutex, which serializes it
 * with the delete and disable work items.
 */
using System;
using System.Threading;
using LogMgr;

namespace WcfConsoleService
{
    /// <summary>
    /// Enables the task of the console's task schedule in the system's task scheduler.
    /// </summary>
    internal class EnableTaskWorkItem : TaskWorkItemBasic
    {
        public EnableTaskWorkItem(string taskGUID, SendMsgToUI sendToUI)
            : base(taskGUID, sendToUI)
        {
        }

        public override void doAction()
        {
            // Blocks until the named mutex is free.
            using (Mutex tskworkitemMutex = new Mutex(false, StrTskWorkItemMutex))
            {
                tskworkitemMutex.WaitOne();

                try
                {
                    _Log.WriteLog(LogLevel.DEBUG, "EnableTaskWorkItem - doAction() Start");
                    if (EnableTaskHelp(true, this.taskNameInSystem))
                    {
                        this.msg.Add("Remote_Task_Enable_OK");
                        _Log.WriteLog(LogLevel.DEBUG, "EnableTaskWorkItem - doAction() Success");
                    }
                    else
                    {
                        this.msg.Add("Remote_Task_Enable_Failed");
                        _Log.WriteLog(LogLevel.DEBUG, "EnableTaskWorkItem - doAction() Failed");
                    }
                    // Runs after msg holds this action's result.
                    base.doAction();
                    _Log.WriteLog(LogLevel.DEBUG, "EnableTaskWorkItem - doAction() End");
                }
                catch (Exception ex)
                {
                    // Swallowed here so the mutex below is always released.
                    _Log.WriteLog(LogLevel.ERROR, String.Format("EnableTaskWorkItem - ExMsg: {0}, Stack: {1}", ex.Message, ex.StackTrace));
                }
                tskworkitemMutex.ReleaseMutex();
            }
        }
    }
}
