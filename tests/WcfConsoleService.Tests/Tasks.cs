/*
 * Writes one task into the schedule store in the console's data folder and returns it, so a test
 * can plant a task that is due and later find it by its GUID.
 */
using System;
using System.Collections.Generic;
using CommLib;
using XMLParser;

namespace WcfConsoleService.Tests
{
    /// <summary>Adds tasks to the console's task schedule (TaskScheduler.xml) as the UI does.</summary>
    internal static class Tasks
    {
        public static TaskData Add(string name, TaskXMLParserConst.ActionType action, params string[] actionData)
        {
            // The task runs daily from yesterday at 09:00 for a year, against all agents. Its next
            // and last run times start at a fixed point long past, so any recalculation must move
            // NextRunTime forward.
            TaskData task = new TaskData
            {
                Name = name,
                GUID = Guid.NewGuid().ToString(),
                Enable = true,
                trigertype = TaskXMLParserConst.TrigerType.Daily,
                listDays = new List<int>(),
                StartDate = DateTime.Today.AddDays(-1).AddHours(9),
                EndDate = DateTime.Today.AddYears(1),
                NextRunTime = new DateTime(2000, 1, 1),
                LastRunTime = new DateTime(2000, 1, 1),
                actiontype = action,
                actionDataList = new List<string>(actionData),
                targettype = TaskXMLParserConst.TargetType.AllAgents,
                groupList = new List<string>(),
                agentList = new List<string>()
            };
            // CommDef.DBPath() is the same folder the console service reads its schedule from.
            TaskSchedulerXMLFactory.GetTaskScheduleXMLMgr(CommDef.DBPath()).Add(task);
            return task;
        }
    }
}
