/*
 * Abstract base for task work items that register, remove or enable Windows scheduler tasks
 * through functions exported by the native TskMgr.dll. The scheduler name is built once in the
 * constructor from the task data's name and the task GUID. EnableTaskHelp uses the managed TskMgr2
 * call on OS major version 6 and above, and the native export on older versions.
 */
using System;
using System.Text;

namespace WcfConsoleService
{
    using dBAccess;
    using CommLib;
    using System.Runtime.InteropServices;
    using LogMgr;
    using XMLParser;
    using RemoCtrl;

    abstract class TaskWorkItemBasic : TaskWorkItemBase
    {
        /// <summary>
        /// The scheduler name for this task, set in the constructor.
        /// </summary>
        protected StringBuilder taskNameInSystem = null;

        /// <summary>
        /// Cdecl calling convention with Unicode strings, so each StringBuilder is marshalled as a
        /// wide-character buffer.
        /// </summary>
        [DllImport(@"TskMgr.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool CreateTask(bool _enable, StringBuilder _taskname, StringBuilder _exename, StringBuilder _exeparam, StringBuilder _workdir, StringBuilder _accountname, StringBuilder _comment, StSystemTime _startsystime, StSystemTime _endsystime, int _enumfreq, StTskFreqProfile _freqprof);
        
        [DllImport(@"TskMgr.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool CreateMonthlyDateTask(bool _enable, StringBuilder _taskname, StringBuilder _exename, StringBuilder _exeparam, StringBuilder _workdir, StringBuilder _accountname, StringBuilder _comment, StSystemTime _startsystime, StSystemTime _endsystime, StTskMonthlyDateFreqProfile _freqprof);

        [DllImport(@"TskMgr.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool DeleteTask(StringBuilder _taskname);

        [DllImport(@"TskMgr.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool EnableTask(bool _enable, StringBuilder _taskname);

        public TaskWorkItemBasic(string taskGUID, SendMsgToUI sendToUI) : base(taskGUID, sendToUI)
        {
            // Runs after the base constructor, so _taskdata must be set by then. For example, Name
            // "Backup" with GUID "abc" gives "Backup_abc".
            this.taskNameInSystem = this.GetTaskName();
        }

        protected StringBuilder GetTaskName()
        {
            string strTaskname;

            strTaskname = this._taskdata.Name + "_" + this._taskGUID;

            StringBuilder taskname = new StringBuilder(strTaskname);

            return taskname;
        }

        protected bool EnableTaskHelp(bool enable, StringBuilder stbName)
        {
            // Major version 6 and above means Windows Vista or later.
            if (Environment.OSVersion.Version.Major >= 6)
            {
                return TskMgr2.TskMgr2.EnableMonthlyDateTask2(enable, stbName.ToString());
            }
            else
            {
                return  TaskWorkItemBasic.EnableTask(enable, stbName);
            }
        }
        
        public override void doAction()
        {
            base.doAction();            
        }

    }
}
