/*
 * Tests the task schedule store and ConSvcTaskScheduler in the temp folder. Tasks are added,
 * looked up by name or GUID, edited and deleted. The scheduler's Recalculate and UpdateTask write
 * next-run and last-run values back to the same store, where the tests read them. Expected times
 * are built from the current clock, with one case per trigger type. Tasks past their end date or
 * disabled must lose their next run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommLib;
using XMLParser;
using Xunit;
using TrigerType = CommLib.TaskXMLParserConst.TrigerType;

namespace XMLParser.Tests
{
    public class TaskScheduleTests : TempFolder
    {
        /// <summary>
        /// Cuts a time down to whole seconds, so stored start times can be compared exactly with
        /// what the schedule reads back.
        /// </summary>
        private static DateTime Seconds(DateTime dt)
        {
            return new DateTime(dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, dt.Second);
        }

        /// <summary>
        /// Builds an enabled task aimed at all agents that ends sixty days from now. days falls
        /// back to an empty list, which is what the Once and Daily tasks here get.
        /// </summary>
        private static TaskData MakeTask(string name, TrigerType trigger, DateTime start, List<int> days = null)
        {
            return new TaskData
            {
                Name = name,
                GUID = Guid.NewGuid().ToString(),
                Enable = true,
                trigertype = trigger,
                listDays = days ?? new List<int>(),
                StartDate = start,
                EndDate = DateTime.Now.AddDays(60),
                actiontype = TaskXMLParserConst.ActionType.GenerateAssetReport,
                actionDataList = new List<string>(),
                targettype = TaskXMLParserConst.TargetType.AllAgents,
                groupList = new List<string>(),
                agentList = new List<string>()
            };
        }

        [Fact]
        public void AddEditGetDeleteAndRemoveDeletedAgent()
        {
            ITaskScheduleXMLMgr mgr = TaskSchedulerXMLFactory.GetTaskScheduleXMLMgr(Dir);
            TaskData shared = MakeTask("Backup", TrigerType.Once, Seconds(DateTime.Now.AddDays(1)));
            shared.targettype = TaskXMLParserConst.TargetType.SpecialAgents;
            shared.agentList = new List<string> { "uuid-a", "uuid-b" };
            shared.actiontype = TaskXMLParserConst.ActionType.BootupCommandFile;
            shared.actionDataList = new List<string> { @"C:\run.bat" };
            TaskData solo = MakeTask("Solo", TrigerType.Daily, Seconds(DateTime.Now));
            solo.targettype = TaskXMLParserConst.TargetType.SpecialAgents;
            solo.agentList = new List<string> { "UUID-A" };

            // Both tasks are added by one list call, which reports true.
            Assert.True(mgr.Add(new List<TaskData> { shared, solo }));
            Assert.False(mgr.Add(MakeTask("BACKUP", TrigerType.Daily, DateTime.Now)));   // names are unique, ignoring case
            // Names come back in the order the tasks were added.
            Assert.Equal(new[] { "Backup", "Solo" }, mgr.GetAllTaskName());

            TaskData read = mgr.Get("Backup");
            Assert.Equal(shared.GUID, read.GUID);
            Assert.Equal(shared.StartDate, read.StartDate);
            Assert.Equal(TrigerType.Once, read.trigertype);
            Assert.Equal(shared.agentList, read.agentList);
            Assert.Equal(shared.actionDataList, read.actionDataList);

            shared.Enable = false;
            Assert.True(mgr.Edit(shared));
            // Edit stores the changed flag, and reading by GUID shows it.
            Assert.False(mgr.GetByBUID(shared.GUID).Enable);

            // the deleted agent leaves every task; a task that had only it goes
            mgr.RemoveDeletedAgent("uuid-a");
            // Solo listed its agent as "UUID-A", so the removal matches UUIDs regardless of case.
            // Solo is then left with no agent and is dropped.
            Assert.Equal(new[] { "Backup" }, mgr.GetAllTaskName());
            Assert.Equal(new[] { "uuid-b" }, mgr.Get("Backup").agentList);

            Assert.True(mgr.DeleteByGUID(shared.GUID));
            // The GUID delete already removed the task, so deleting by name reports false.
            Assert.False(mgr.Delete("Backup"));
            Assert.Empty(mgr.GetAllTaskName());
        }

        [Theory]
        [InlineData(TrigerType.Once)]
        [InlineData(TrigerType.Daily)]
        [InlineData(TrigerType.WeekDay)]
        [InlineData(TrigerType.MonthDay)]
        public void RecalculateSetsTheNextRunOfEachTrigger(TrigerType trigger)
        {
            DateTime now = DateTime.Now;
            // Times come from the real clock, so each case picks an expected value that holds
            // whenever the test runs.
            DateTime todayAt10 = now.Date.AddHours(10);
            DateTime inTwoDays = todayAt10.AddDays(2);
            TaskData task;
            DateTime expected;
            switch (trigger)
            {
                case TrigerType.Once:
                    // A once task that starts tomorrow, to the second, next runs exactly at its
                    // start.
                    expected = Seconds(now.AddDays(1));
                    task = MakeTask("T", trigger, expected);
                    break;
                case TrigerType.Daily:
                    // Daily from three days ago at 10:00: at 09:00 the next run is today at 10:00,
                    // and at 11:00 it is tomorrow at 10:00.
                    expected = todayAt10 > now ? todayAt10 : todayAt10.AddDays(1);
                    task = MakeTask("T", trigger, todayAt10.AddDays(-3));
                    break;
                case TrigerType.WeekDay:   // days Monday..Sunday
                    List<int> week = Enumerable.Repeat(0, 7).ToList();
                    // The week list starts on Monday: (DayOfWeek + 6) % 7 maps Monday (1) to 0 and
                    // Sunday (0) to 6, so a Wednesday (3) sets index 2. Only the day two days
                    // ahead is set, so the next run falls on it at 10:00.
                    week[((int)inTwoDays.DayOfWeek + 6) % 7] = 1;
                    expected = inTwoDays;
                    task = MakeTask("T", trigger, todayAt10.AddDays(-3), week);
                    break;
                default:                   // days 1..31 and "last day"
                    // There are 32 flags and index day - 1 is set: if two days ahead is the 15th,
                    // index 14 is set. The last flag stays 0.
                    List<int> month = Enumerable.Repeat(0, 32).ToList();
                    month[inTwoDays.Day - 1] = 1;
                    expected = inTwoDays;
                    task = MakeTask("T", trigger, todayAt10.AddDays(-3), month);
                    break;
            }
            ITaskScheduleXMLMgr mgr = TaskSchedulerXMLFactory.GetTaskScheduleXMLMgr(Dir);
            mgr.Add(task);

            // Recalculate works on the store in Dir, and mgr.Get reads the value it wrote back.
            new ConSvcTaskScheduler(Dir).Recalculate();

            Assert.Equal(expected, mgr.Get("T").NextRunTime);
        }

        [Theory]
        [InlineData(TrigerType.WeekDay, 7)]
        [InlineData(TrigerType.MonthDay, 31)]
        public void WeeklyAndMonthlyTasks_DoNotRunBeforeTheirStartDate(TrigerType trigger, int days)
        {
            DateTime start = DateTime.Now.Date.AddDays(10).AddHours(10);
            ITaskScheduleXMLMgr mgr = TaskSchedulerXMLFactory.GetTaskScheduleXMLMgr(Dir);
            // Every day flag except the final one is set, so only the start date, ten days ahead
            // at 10:00, keeps the task from running sooner.
            mgr.Add(MakeTask("T", trigger, start, Enumerable.Repeat(1, days).Concat(new[] { 0 }).ToList()));

            new ConSvcTaskScheduler(Dir).Recalculate();

            // The first run is the start itself, not a matching day before it.
            Assert.Equal(start, mgr.Get("T").NextRunTime);
        }

        [Fact]
        public void UpdateTaskRecordsASuccessfulRun()
        {
            ITaskScheduleXMLMgr mgr = TaskSchedulerXMLFactory.GetTaskScheduleXMLMgr(Dir);
            DateTime start = Seconds(DateTime.Now.AddDays(1));
            mgr.Add(MakeTask("T", TrigerType.Once, start));
            DateTime before = Seconds(DateTime.Now);

            // UpdateTask records an OK run at the current time; for a once task starting tomorrow,
            // the next run stays at its start.
            new ConSvcTaskScheduler(Dir).UpdateTask(mgr.Get("T"));

            TaskData read = mgr.Get("T");
            Assert.Equal(TaskXMLParserConst.LastRunResult.OK, read.LastRunResult);
            Assert.InRange(read.LastRunTime, before, DateTime.Now);
            Assert.Equal(start, read.NextRunTime);
        }

        [Fact]
        public void TaskPastItsEndOrDisabledHasNoNextRun()
        {
            ITaskScheduleXMLMgr mgr = TaskSchedulerXMLFactory.GetTaskScheduleXMLMgr(Dir);
            TaskData ended = MakeTask("Ended", TrigerType.Daily, DateTime.Now.Date.AddDays(-10));
            ended.EndDate = DateTime.Now.AddDays(-1);
            TaskData disabled = MakeTask("Disabled", TrigerType.Daily, DateTime.Now.Date.AddDays(-10));
            disabled.Enable = false;
            // Both tasks get a next run of today, so the test can see Recalculate clear a value
            // that was set.
            ended.NextRunTime = disabled.NextRunTime = DateTime.Now.Date;
            mgr.Add(new List<TaskData> { ended, disabled });

            new ConSvcTaskScheduler(Dir).Recalculate();

            // A task past its end date, or a disabled one, gets default(DateTime) as its next run.
            Assert.Equal(default(DateTime), mgr.Get("Ended").NextRunTime);
            Assert.Equal(default(DateTime), mgr.Get("Disabled").NextRunTime);
        }
    }
}
