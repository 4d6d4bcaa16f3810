using System;
using System.Collections.Generic;
using CommLib;
using XMLParser;
using Xunit;

namespace Programs.Tests
{
    public class TskRmvTests : TaskTestBase
    {
        [Fact]
        public void RemovesTheScheduledTaskOfEachItemInTaskSchedulerXml()
        {
            TaskData report = AddTask("Report", TaskXMLParserConst.ActionType.GenerateAssetReport, "/tmp");
            TaskData sleep = AddTask("Sleep", TaskXMLParserConst.ActionType.EnterSleep);
            string other = "Other_" + Guid.NewGuid();
            // registered as the service registers them (NewEditTaskWorkItem: "<Name>_<GUID>", TskDlvr.exe <GUID>)
            foreach (TaskData task in new[] { report, sleep })
            {
                Assert.True(Register(task.Name + "_" + task.GUID, task.GUID));
            }
            Assert.True(Register(other, Guid.NewGuid().ToString()));

            try
            {
                ProgramRunner.Run("TskRmv.exe");

                List<string> left = RegisteredTaskNames();
                Assert.DoesNotContain(report.Name + "_" + report.GUID, left);
                Assert.DoesNotContain(sleep.Name + "_" + sleep.GUID, left);
                Assert.Contains(other, left);
            }
            finally
            {
                TaskScheduler.TaskStore.Delete(other);
            }
        }

        private static bool Register(string name, string guid)
        {
            return TskMgr2.TskMgr2.CreateTask2(true, name, CommDef.TriggerExeName, guid, AppDomain.CurrentDomain.BaseDirectory,
                Environment.UserName, string.Empty, "2024-01-01T09:00:00", "2099-01-01T09:00:00", 1, new StTskFreqProfile());
        }

        private static List<string> RegisteredTaskNames()
        {
            TaskScheduler.TaskSchedulerClass scheduler = new TaskScheduler.TaskSchedulerClass();
            scheduler.Connect(null, null, null, null);
            TaskScheduler.IRegisteredTaskCollection tasks = scheduler.GetFolder(@"\").GetTasks(0);
            List<string> names = new List<string>();
            for (int i = 1; i <= tasks.Count; i++)
            {
                names.Add(tasks[i].Name);
            }
            return names;
        }
    }
}
