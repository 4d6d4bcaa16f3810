/*
 * Picks the calculator that works out a scheduled task's next run time from its trigger type, so
 * that the base updater can store that time. Once, Daily, WeekDay and MonthDay each map to their
 * own calculator.
 */
using System.Net.Sockets;
using System.Windows.Forms;
using CommLib;

namespace XMLParser
{
    public class ConSvcTaskScheduler : TaskSchedulerUpdater
    {
        public ConSvcTaskScheduler(string strPath)
            : base(strPath)
        {
        }

        protected override NextRunCompute CreateNextRunCompute(TaskData task)
        {
            NextRunCompute nrt;
            switch (task.trigertype)
            {
                case TaskXMLParserConst.TrigerType.Once:
                    nrt = new OnceNextRunCompute(task);
                    break;
                case TaskXMLParserConst.TrigerType.Daily:
                    nrt = new DailyNextRunCompute(task);
                    break;
                case TaskXMLParserConst.TrigerType.WeekDay:
                    nrt = new WeeklyNextRunCompute(task);
                    break;
                case TaskXMLParserConst.TrigerType.MonthDay:
                    nrt = new MonthlyNextRunCompute(task);
                    break;
                // Any trigger type not matched above falls through to NoneNextRunCompute.
                default:
                    nrt = new NoneNextRunCompute(task);
                    break;
            }
            return nrt;
        }
    }
}
