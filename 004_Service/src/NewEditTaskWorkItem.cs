/*
 * Creates or replaces an operating-system scheduled task for one stored task definition, then
 * recalculates that task's schedule. doAction takes a named mutex so only one such work item runs
 * at a time. It then turns the task data into start and end time structures, a frequency code and
 * a weekday or month-day profile. Next it calls either the older scheduling API or the newer one,
 * chosen by OS major version. The outcome is added to msg before the base class's doAction runs.
 */
using System;
using System.Text;
using System.Threading;
using System.IO;
using System.Reflection;
using System.Resources;
using LogMgr;
using CommLib;
using XMLParser;

namespace WcfConsoleService
{
    internal class NewEditTaskWorkItem : TaskWorkItemBasic
    {
        /// <summary>
        /// Directory of the executing assembly, set by InitPathAndExeName and passed to the
        /// scheduler as the working location.
        /// </summary>
        protected String strCurrentPath;
        protected String TriggerExePath;
        protected StSystemTime stStartTime;
        protected StSystemTime stEndTime;
        /// <summary>
        /// Frequency code chosen by InitTriggerType: 1 daily, 3 weekday or every day, 4 month day,
        /// 0 anything else.
        /// </summary>
        protected int nFreq;
        /// <summary>
        /// Month-day slots filled by InitMonthFreq; only used when the trigger type is MonthDay.
        /// </summary>
        protected StTskMonthlyDateFreqProfile stMonDateFreqProf = new StTskMonthlyDateFreqProfile();
        /// <summary>
        /// Weekday slots filled by InitWeekFreq; passed to the non-monthly task calls.
        /// </summary>
        protected StTskFreqProfile stFreqProf = new StTskFreqProfile();
        public NewEditTaskWorkItem(string taskGUID, SendMsgToUI sendToUI)
            : base(taskGUID, sendToUI)
        {
            this.strCurrentPath = String.Empty;
            this.TriggerExePath = String.Empty;
            this.stStartTime = new StSystemTime();
            this.stEndTime = new StSystemTime();
            this.nFreq = 0;
            this.stMonDateFreqProf = new StTskMonthlyDateFreqProfile();
            this.stFreqProf = new StTskFreqProfile();
        }
        public override void doAction()
        {
            // A named mutex is shared across processes, so every work item using the same name
            // waits its turn here, not only those in this process.
            using (Mutex tskworkitemMutex = new Mutex(false, StrTskWorkItemMutex))
            {
                tskworkitemMutex.WaitOne();

                // The catch logs any failure and execution continues to ReleaseMutex, so the mutex
                // is still released after an exception in this block.
                try
                {
                    _Log.WriteLog(LogLevel.DEBUG, "NewEditTaskWorkItem - doAction() Start");
                    InitParameter();
                    // The schedule is recalculated only when the system task was created, so a
                    // failed add leaves the stored schedule untouched.
                    if (AddNewTask())
                    {
                        this.msg.Add("Remote_Task_Add_OK");
                        ITaskScheduleXMLMgr scheduleMgr = TaskSchedulerXMLFactory.GetTaskScheduleXMLMgr(CommDef.DBPath());
                        // The schedule record is looked up by the task GUID this work item was
                        // built with.
                        this.myTaskScheduleUpdater.Recalculate(scheduleMgr.GetByBUID(this._taskGUID));
                        _Log.WriteLog(LogLevel.DEBUG, "NewEditTaskWorkItem - doAction() Success");
                    }
                    else
                    {
                        this.msg.Add("Remote_Task_Add_Failed");
                        _Log.WriteLog(LogLevel.DEBUG, "NewEditTaskWorkItem - doAction() Failed");
                    }
                    // base.doAction runs on both the success and failure paths, after msg already
                    // holds the result key.
                    base.doAction();
                    _Log.WriteLog(LogLevel.DEBUG, "NewEditTaskWorkItem - doAction() End");
                }
                catch (Exception ex)
                {
                    _Log.WriteLog(LogLevel.ERROR, String.Format("NewEditTaskWorkItem - ExMsg: {0}, Stack: {1}", ex.Message, ex.StackTrace));
                }
                tskworkitemMutex.ReleaseMutex();
            }
        }
        /// <summary>
        /// The order matters: InitFreq reads nFreq, which InitTriggerType sets inside it, and all
        /// three fill fields that AddNewTask reads.
        /// </summary>
        private void InitParameter()
        {
            this.InitPathAndExeName();
            this.InitStartEndDates();
            this.InitFreq();
        }
        protected void InitPathAndExeName()
        {
            Assembly asb = Assembly.GetExecutingAssembly();
            // Location is the assembly file's full path, so GetDirectoryName strips the file name.
            string path = asb.Location; // get the current path
            this.strCurrentPath = Path.GetDirectoryName(path);
            // Joined with a literal backslash, giving the directory followed by the trigger
            // executable's name.
            this.TriggerExePath = this.strCurrentPath + "\\" + CommDef.TriggerExeName;
        }
        protected void InitStartEndDates()
        {
            // Each DateTime part is cast to UInt16. DayOfWeek is copied as its enum value, where
            // Sunday is 0 and Saturday is 6.
            this.stStartTime.wYear = (UInt16)this._taskdata.StartDate.Year;
            this.stStartTime.wMonth = (UInt16)this._taskdata.StartDate.Month;
            this.stStartTime.wDay = (UInt16)this._taskdata.StartDate.Day;
            this.stStartTime.wDayOfWeek = (UInt16)this._taskdata.StartDate.DayOfWeek;
            this.stStartTime.wHour = (UInt16)this._taskdata.StartDate.Hour;
            this.stStartTime.wMinute = (UInt16)this._taskdata.StartDate.Minute;
            this.stStartTime.wSecond = (UInt16)this._taskdata.StartDate.Second;
            // The end time receives only the date and the weekday; its hour, minute and second are
            // not set here.
            this.stEndTime.wYear = (UInt16)this._taskdata.EndDate.Year;
            this.stEndTime.wMonth = (UInt16)this._taskdata.EndDate.Month;
            this.stEndTime.wDay = (UInt16)this._taskdata.EndDate.Day;
            this.stEndTime.wDayOfWeek = (UInt16)this._taskdata.EndDate.DayOfWeek;
        }
        protected void InitFreq()
        {
            // nFreq must be set before the tests below. For example, a WeekDay trigger yields 3,
            // so the weekday profile is filled; a Daily trigger yields 1, so neither profile is
            // filled.
            this.InitTriggerType();

            if (4 == this.nFreq)
            {
                _Log.WriteLog(LogLevel.DEBUG, "NewEditTaskWorkItem - InitMonthFreq()");
                this.InitMonthFreq();
                return;
            }
            else if (3 == this.nFreq)
            {
                _Log.WriteLog(LogLevel.DEBUG, "NewEditTaskWorkItem - InitWeekFreq()");
                this.InitWeekFreq();
            }
        }
        protected void InitTriggerType()
        {
            // WeekDay and EVERYDAY share code 3 and so both go through the weekday profile.
            switch (this._taskdata.trigertype)
            {
                case TaskXMLParserConst.TrigerType.Daily:
                    this.nFreq = 1;
                    break;
                case TaskXMLParserConst.TrigerType.WeekDay:
                case TaskXMLParserConst.TrigerType.EVERYDAY:
                    this.nFreq = 3;
                    break;
                case TaskXMLParserConst.TrigerType.MonthDay:
                    this.nFreq = 4;
                    break;
                default:
                    this.nFreq = 0;
                    break;
            }
        }
        protected void InitMonthFreq()
        {
            // Positions in listDays map to slots, not to day numbers. Index 0 goes to b1st and
            // index 30 to b31th, index 31 fills bLast, and any later entries are ignored. For
            // example, a three-entry list sets b1st, b2nd and b3rd and leaves the other slots as
            // constructed.
            for (int i = 0; i < this._taskdata.listDays.Count; i++)
            {
                switch (i)
                {
                    case 0:
                        this.stMonDateFreqProf.b1st = (UInt16)this._taskdata.listDays[i];
                        break;
                    case 1:
                        this.stMonDateFreqProf.b2nd = (UInt16)this._taskdata.listDays[i];
                        break;
                    case 2:
                        this.stMonDateFreqProf.b3rd = (UInt16)this._taskdata.listDays[i];
                        break;
                    case 3:
                        this.stMonDateFreqProf.b4th = (UInt16)this._taskdata.listDays[i];
                        break;
                    case 4:
                        this.stMonDateFreqProf.b5th = (UInt16)this._taskdata.listDays[i];
                        break;
                    case 5:
                        this.stMonDateFreqProf.b6th = (UInt16)this._taskdata.listDays[i];
                        break;
                    case 6:
                        this.stMonDateFreqProf.b7th = (UInt16)this._taskdata.listDays[i];
                        break;
                    case 7:
                        this.stMonDateFreqProf.b8th = (UInt16)this._taskdata.listDays[i];
                        break;
                    case 8:
                        this.stMonDateFreqProf.b9th = (UInt16)this._taskdata.listDays[i];
                        break;
                    case 9:
                        this.stMonDateFreqProf.b10th = (UInt16)this._taskdata.listDays[i];
                        break;
                    case 10:
                        this.stMonDateFreqProf.b11th = (UInt16)this._taskdata.listDays[i];
                        break;
                    case 11:
                        this.stMonDateFreqProf.b12th = (UInt16)this._taskdata.listDays[i];
                        break;
                    case 12:
                        this.stMonDateFreqProf.b13th = (UInt16)this._taskdata.listDays[i];
                        break;
                    case 13:
                        this.stMonDateFreqProf.b14th = (UInt16)this._taskdata.listDays[i];
                        break;
                    case 14:
                        this.stMonDateFreqProf.b15th = (UInt16)this._taskdata.listDays[i];
                        break;
                    case 15:
                        this.stMonDateFreqProf.b16th = (UInt16)this._taskdata.listDays[i];
                        break;
                    case 16:
                        this.stMonDateFreqProf.b17th = (UInt16)this._taskdata.listDays[i];
                        break;
                    case 17:
                        this.stMonDateFreqProf.b18th = (UInt16)this._taskdata.listDays[i];
                        break;
                    case 18:
                        this.stMonDateFreqProf.b19th = (UInt16)this._taskdata.listDays[i];
                        break;
                    case 19:
                        this.stMonDateFreqProf.b20th = (UInt16)this._taskdata.listDays[i];
                        break;
                    case 20:
                        this.stMonDateFreqProf.b21th = (UInt16)this._taskdata.listDays[i];
                        break;
                    case 21:
                        this.stMonDateFreqProf.b22th = (UInt16)this._taskdata.listDays[i];
                        break;
                    case 22:
                        this.stMonDateFreqProf.b23th = (UInt16)this._taskdata.listDays[i];
                        break;
                    case 23:
                        this.stMonDateFreqProf.b24th = (UInt16)this._taskdata.listDays[i];
                        break;
                    case 24:
                        this.stMonDateFreqProf.b25th = (UInt16)this._taskdata.listDays[i];
                        break;
                    case 25:
                        this.stMonDateFreqProf.b26th = (UInt16)this._taskdata.listDays[i];
                        break;
                    case 26:
                        this.stMonDateFreqProf.b27th = (UInt16)this._taskdata.listDays[i];
                        break;
                    case 27:
                        this.stMonDateFreqProf.b28th = (UInt16)this._taskdata.listDays[i];
                        break;
                    case 28:
                        this.stMonDateFreqProf.b29th = (UInt16)this._taskdata.listDays[i];
                        break;
                    case 29:
                        this.stMonDateFreqProf.b30th = (UInt16)this._taskdata.listDays[i];
                        break;
                    case 30:
                        this.stMonDateFreqProf.b31th = (UInt16)this._taskdata.listDays[i];
                        break;
                    case 31:
                        this.stMonDateFreqProf.bLast = (UInt16)this._taskdata.listDays[i];
                        break;
                    default:
                        break;
                }
            }
        }
        protected void InitWeekFreq()
        {
            // Positions map Monday through Sunday, starting at index 0 for Monday. A list of seven
            // values such as 1,1,1,1,1,0,0 marks Monday to Friday, and entries past index 6 are
            // ignored.
            for (int i = 0; i < this._taskdata.listDays.Count; i++)
            {
                switch (i)
                {
                    case 0:
                        this.stFreqProf.bMonday = (UInt16)this._taskdata.listDays[i];
                        break;
                    case 1:
                        this.stFreqProf.bTuesday = (UInt16)this._taskdata.listDays[i];
                        break;
                    case 2:
                        this.stFreqProf.bWednesday = (UInt16)this._taskdata.listDays[i];
                        break;
                    case 3:
                        this.stFreqProf.bThursday = (UInt16)this._taskdata.listDays[i];
                        break;
                    case 4:
                        this.stFreqProf.bFriday = (UInt16)this._taskdata.listDays[i];
                        break;
                    case 5:
                        this.stFreqProf.bSaturday = (UInt16)this._taskdata.listDays[i];
                        break;
                    case 6:
                        this.stFreqProf.bSunday = (UInt16)this._taskdata.listDays[i];
                        break;
                    default:
                        break;
                }
            }
        }

        private bool AddNewTask()
        {
            if (System.Environment.OSVersion.Version.Major >= 6) // New API only supported in Vista/W7 or after
            {
                _Log.WriteLog(LogLevel.DEBUG, "NewEditTaskWorkItem - AddVista7Task");
                return AddVista7Task();
            }
            else
            {
                _Log.WriteLog(LogLevel.DEBUG, "NewEditTaskWorkItem - AddXPTask");
                return AddXPTask();
            }
        }
        /// <summary>
        /// Used on OS major versions below 6. The exe name, task GUID and current path are wrapped
        /// in StringBuilders, along with two empty ones.
        /// </summary>
        private bool AddXPTask()
        {
            // Monthly tasks pass the month-day profile and no frequency code; all other triggers
            // pass nFreq with the weekday profile.
            if (_taskdata.trigertype == TaskXMLParserConst.TrigerType.MonthDay)
            {
                _Log.WriteLog(LogLevel.DEBUG, "NewEditTaskWorkItem - AddXPTask - Monthly");
                return TaskWorkItemBasic.CreateMonthlyDateTask(
                    this._taskdata.Enable,
                    taskNameInSystem,
                    new StringBuilder(CommDef.TriggerExeName),
                    new StringBuilder(this._taskGUID),
                    new StringBuilder(strCurrentPath),
                    new StringBuilder(String.Empty),
                    new StringBuilder(String.Empty),
                    this.stStartTime,
                    this.stEndTime,
                    this.stMonDateFreqProf);
            }
            else
            {
                _Log.WriteLog(LogLevel.DEBUG, "NewEditTaskWorkItem - AddXPTask - Not Monthly");
                return TaskWorkItemBasic.CreateTask(
                    this._taskdata.Enable,
                    this.taskNameInSystem,
                    new StringBuilder(CommDef.TriggerExeName),
                    new StringBuilder(this._taskGUID),
                    new StringBuilder(this.strCurrentPath),
                    new StringBuilder(String.Empty),
                    new StringBuilder(String.Empty),
                    this.stStartTime,
                    this.stEndTime,
                    this.nFreq,
                    this.stFreqProf);
            }
        }
        private bool AddVista7Task()
        {
            // The newer API takes dates as strings rather than time structures, so stStartTime and
            // stEndTime are not used on this path.
            if (_taskdata.trigertype == TaskXMLParserConst.TrigerType.MonthDay)
            {
                _Log.WriteLog(LogLevel.DEBUG, "NewEditTaskWorkItem - AddVista7Task - Monthly");
                // The log shows the dates in the compact 14-digit form, while the call below sends
                // them with literal dash, T and colon separators.
                _Log.WriteLog(LogLevel.DEBUG,
                String.Format("Enable: {0} TaskName: {1} ExePath: {2} TaskGUID: {3} CurrentPath: {4} UserName: {5} Comment: {6} StartDate: {7} EndTime: {8}",
                    this._taskdata.Enable.ToString(),
                    this.taskNameInSystem.ToString(),
                    CommDef.TriggerExeName,
                    this._taskGUID,
                    this.strCurrentPath,
                    Environment.UserName,
                    String.Empty,
                    this._taskdata.StartDate.ToString("yyyyMMddHHmmss", System.Globalization.DateTimeFormatInfo.InvariantInfo),
                    this._taskdata.EndDate.ToString("yyyyMMddHHmmss", System.Globalization.DateTimeFormatInfo.InvariantInfo))
                );
                // The current Windows user name and the brand company string are passed to the
                // call.
                return TskMgr2.TskMgr2.CreateMonthlyDateTask2(
                    this._taskdata.Enable,
                    this.taskNameInSystem.ToString(),
                    CommDef.TriggerExeName,
                    this._taskGUID,
                    this.strCurrentPath,
                    Environment.UserName,
                    CommFunc.GetBrandCompanyString(true),
                    this._taskdata.StartDate.ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss", System.Globalization.DateTimeFormatInfo.InvariantInfo),
                    this._taskdata.EndDate.ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss", System.Globalization.DateTimeFormatInfo.InvariantInfo),
                    this.stMonDateFreqProf);
            }
            else
            {
                _Log.WriteLog(LogLevel.DEBUG, "NewEditTaskWorkItem - AddVista7Task - Not Monthly");
                return TskMgr2.TskMgr2.CreateTask2(
                    this._taskdata.Enable,
                    this.taskNameInSystem.ToString(),
                    CommDef.TriggerExeName,
                    this._taskGUID,
                    this.strCurrentPath,
                    Environment.UserName,
                    CommFunc.GetBrandCompanyString(true),
                    this._taskdata.StartDate.ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss", System.Globalization.DateTimeFormatInfo.InvariantInfo),
                    this._taskdata.EndDate.ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss", System.Globalization.DateTimeFormatInfo.InvariantInfo),
                    this.nFreq,
                    this.stFreqProf);
            }
        }
    }
}
