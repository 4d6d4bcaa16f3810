/*
 * Creates the task schedule manager for a path, returned through its interface.
 */
using CommLib;
using LogMgr;

namespace XMLParser
{
    public static class TaskSchedulerXMLFactory
    {
        public static ITaskScheduleXMLMgr GetTaskScheduleXMLMgr(string strPath)
        {
            return new TaskSchedulerXMLMgr(strPath);
        }
    }
}
