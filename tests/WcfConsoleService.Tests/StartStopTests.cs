/*
 * Runs a ConsoleService test host through Start and Stop against its data folder. Before Start it
 * stores one agent and one task whose next run lies in the past. The test then checks the ready
 * flag, the recalculated schedule, the task channel and the agent status reply. A second test
 * fills General.db with junk before Start and shows that startup still reaches the ready state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CommLib;
using ConRemotObj;
using dBAccess;
using XMLParser;
using Xunit;

namespace WcfConsoleService.Tests
{
    public class StartStopTests
    {
        [Fact]
        public void Start_LoadsAgentsAndRecalculatesTheSchedule_WithBothChannelsUp_AndStopClearsTheReadyFlag()
        {
            using (ConsoleService service = new ConsoleService())
            {
                // The agent UUID is an upper-case GUID, and this exact string must come back as
                // the only key of the status dictionary.
                string uuid = Guid.NewGuid().ToString().ToUpper();
                BRAVATRAFactory.CreateAgentMgr(CommDef.DBPath()).AddAgent(new AgentInfo(uuid, "00-11-22-33-44-55", "PC-START", DateTime.Now, DateTime.Now));
                TaskData task = Tasks.Add("Stale", TaskXMLParserConst.ActionType.GenerateAssetReport, "/tmp");

                service.Start();

                Assert.Equal("1", ConsoleService.GetReg(CommDef._RegKey_ConSvcReadyState));
                // Tasks.Add stores a next-run time long past, so a future value here shows that
                // Start recalculated the schedule.
                Assert.True(TaskSchedulerXMLFactory.GetTaskScheduleXMLMgr(CommDef.DBPath()).GetByBUID(task.GUID).NextRunTime > DateTime.Now);
                // the task channel serves the same "Server" (TskDlvr's way in)
                ((RomoteObjSvr)Activator.GetObject(typeof(RomoteObjSvr), ConsoleService.TaskServerUrl)).SendClientOnlineMessage();

                service.OpenUI();
                service.ClearReplies();
                service.Send("GetAllAgentStatus");
                SortedDictionary<string, RemoteAgentInfo> agents = service.WaitForAgents();
                Assert.NotNull(service.WaitForReply("GetAllAgentStatus_Done"));

                Assert.Equal(new[] { uuid }, agents.Keys);
                Assert.Equal("PC-START", agents[uuid].ComputerName);
                Assert.Equal(Managed.Managed, agents[uuid].ManagedType);
                // The stored agent has never connected, so it is reported as managed but offline.
                Assert.False(agents[uuid].IsOnline);

                service.Stop();

                Assert.Equal("0", ConsoleService.StoredReg(CommDef._RegKey_ConSvcReadyState, "0"));
            }
        }

        [Fact]
        public void Start_WithAnUnreadableGeneralDb_StillGetsReady()
        {
            using (ConsoleService service = new ConsoleService())
            {
                // 4096 'x' characters do not form a SQLite database, so anything Start does with
                // General.db meets an unreadable file.
                File.WriteAllText(Path.Combine(CommDef.DBPath(), "General.db"), new string('x', 4096));

                service.Start();

                Assert.Equal("1", ConsoleService.GetReg(CommDef._RegKey_ConSvcReadyState));
            }
        }
    }
}
