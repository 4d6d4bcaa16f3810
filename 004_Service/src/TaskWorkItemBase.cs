using System;
using System.Collections.Generic;
using LogMgr;
using CommLib;
using XMLParser;

namespace WcfConsoleService
{
    /// <summary>
    /// Common Task work item, which invokes when client invokes ConsoleWcfProxy 
    /// </summary>
    abstract class TaskWorkItemBase
    {
        /// <summary>
        /// The mutex name to sync Task work item
        /// </summary>
        protected const string StrTskWorkItemMutex = "TaskWorkItem_{0EA0F669-1098-4fe4-89B7-3E427B89A7B2}";

        protected string _taskGUID;
        #region Callback Invoke
        // Allow the worker to invoke the client back.
        protected SendMsgToUI myRemote;
        protected List<String> msg;
        protected ITaskScheduleXMLMgr myTaskScheduleXMLMgr;
        protected Log _Log;
        protected TaskData _taskdata;
        protected TaskSchedulerUpdater myTaskScheduleUpdater;
        #endregion

        /// <summary>
        /// Initializes a new instance of the TaskWorkItemBase class.
        /// </summary>
        public TaskWorkItemBase(string taskGUID, SendMsgToUI sendToUI)
        {
            this._taskGUID = taskGUID;
            this.myRemote = sendToUI;
            this.msg = new List<String>();
            this._Log = new Log("ConSvcWorkItem.txt", true);
            this.myTaskScheduleXMLMgr = TaskSchedulerXMLFactory.GetTaskScheduleXMLMgr(CommDef.DBPath());
            // Task data is looked up by GUID once, at construction, so later calls work from this
            // snapshot.
            _taskdata = myTaskScheduleXMLMgr.GetByBUID(_taskGUID);
            myTaskScheduleUpdater = new ConSvcTaskScheduler(CommDef.DBPath());
        }

        /// <summary>
        /// Un the task.
        /// </summary>
        public virtual void doAction()
        {
            // The GUID is appended on every call and msg is never cleared here, so repeated calls
            // send earlier entries again.
            msg.Add(this._taskGUID);
            // The client callback is optional; without it the message is still recorded but not
            // sent.
            if (this.myRemote != null)
            {
                this.myRemote(msg);
            }
        }
    }
}
