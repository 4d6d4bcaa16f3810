/*
 * Deletes the system scheduler task named by taskNameInSystem through
 * TaskWorkItemBasic.DeleteTask. It records "Remote_Task_Delete_OK" or "Remote_Task_Delete_Failed"
 * in msg, then runs the base doAction. The whole action runs under the named StrTskWorkItemMutex,
 * which the enable and disable work items also take, so these task changes run one at a time.
 */
using System;
using System.Threading;
using LogMgr;

namespace WcfConsoleService
{
    /// <summary>
    /// Deletes the task of the console's task schedule from the system's task scheduler.
    /// </summary>
    internal class DeleteTaskWorkItem : TaskWorkItemBasic
    {
        public DeleteTaskWorkItem(string taskGUID, SendMsgToUI sendToUI)
            : base(taskGUID, sendToUI)
        {
        }

        public override void doAction()
        {
            // Naming the mutex makes it shared across processes as well as threads.
            using (Mutex tskworkitemMutex = new Mutex(false, StrTskWorkItemMutex))
            {
                tskworkitemMutex.WaitOne();

                try
                {
                    _Log.WriteLog(LogLevel.DEBUG, "DeleteTaskWorkItem - doAction() Start");
                    if (TaskWorkItemBasic.DeleteTask(this.taskNameInSystem))
                    {
                        this.msg.Add("Remote_Task_Delete_OK");
                        _Log.WriteLog(LogLevel.DEBUG, "DeleteTaskWorkItem - doAction() Success");
                    }
                    else
                    {
                        this.msg.Add("Remote_Task_Delete_Failed");
                        _Log.WriteLog(LogLevel.DEBUG, "DeleteTaskWorkItem - doAction() Failed");
                    }
                    // Runs after msg holds this action's result.
                    base.doAction();
                    _Log.WriteLog(LogLevel.DEBUG, "DeleteTaskWorkItem - doAction() End");
                }
                catch (Exception ex)
                {
                    // Exceptions are logged and swallowed, so the mutex release below still
                    // happens.
                    _Log.WriteLog(LogLevel.ERROR, String.Format("DeleteTaskWorkItem - ExMsg: {0}, Stack: {1}", ex.Message, ex.StackTrace));
                }
                tskworkitemMutex.ReleaseMutex();
            }
        }
    }
}
