using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CAComm;
using CommLib;
using XMLParser;
using Xunit;

namespace WcfConsoleService.Tests
{
    /// <summary>The service's commands to an online agent (the agent stand-in), as the UI sends them.</summary>
    public class DeployAndPowerTests : IClassFixture<ServiceWithAgent>, IDisposable
    {
        private readonly ServiceWithAgent _env;
        private readonly ConsoleService _svc;
        /// <summary>
        /// A new folder per test, since xUnit builds one instance per test; Dispose deletes it.
        /// </summary>
        private readonly string _tmp = Path.Combine(Path.GetTempPath(), "WcfConsoleServiceDeploy_" + Guid.NewGuid().ToString("N"));

        public DeployAndPowerTests(ServiceWithAgent env)
        {
            _env = env;
            _svc = env.Service;
            _svc.ClearReplies();
            Directory.CreateDirectory(_tmp);
        }

        public void Dispose()
        {
            Directory.Delete(_tmp, true);
        }

        private List<LogbookEntry> AgentLog()
        {
            // Goes through AgentConsole.Logbook, so reads that overlap the service's writes are
            // retried.
            return AgentConsole.Logbook(_env.AgentUUID);
        }

        /// <summary>The agent's system info, as its asset brought it, says 64 bit Windows 7.</summary>
        private void AgentRunsWindows7x64()
        {
            // Waits up to 30 s for the agent's asset to have stored a system row, then rewrites
            // the table with the first row set to version 6.1.7601 on an x64 PC. Package filters
            // are checked against these values.
            dBAccess.ISysConfiguration sys = dBAccess.BRAVATRAFactory.CreateSysConfiguration(CommDef.DBPath(), _env.AgentUUID);
            List<dBAccess.SysConfiguration> configs = new List<dBAccess.SysConfiguration>();
            // The list is cleared before each read so a retry starts from nothing.
            Assert.True(ConsoleService.WaitUntil(() => { configs.Clear(); sys.GetSysConfigurations(ref configs); return configs.Count > 0; }, 30));
            configs[0].osversion = "6.1.7601";
            configs[0].cssystemtype = "x64-based PC";
            sys.Clear();
            sys.Insert(ref configs);
        }

        private string Received(string type, string name)
        {
            string path = Path.Combine(_env.StateFolder, "Files", type, name);
            // Returns null when the file is absent, so a null result means the agent does not hold
            // the file.
            return File.Exists(path) ? File.ReadAllText(path) : null;
        }

        [Fact]
        public void SystemProfile_IsDeployedWithItsFiles_AndRolledBack_AFailedItemLogged()
        {
            string saver = UIData.AddProfile(_svc, "Office", _tmp);
            dBAccess.IAgentMgr agents = dBAccess.BRAVATRAFactory.CreateAgentMgr(CommDef.DBPath());

            _svc.Send("DepolySystemProfile", "Office", _env.AgentUUID);

            Assert.Equal(new List<string> { "DepolySystemProfileOK", _env.AgentUUID }, _svc.WaitForReply("DepolySystemProfileOK"));
            // AddProfile wrote "png" and "scr" as the file contents, so equal text shows each file
            // arrived intact under its own name.
            Assert.Equal("png", Received(WcfCmd._CMD_SetFileType_PolictRelatedFile, "sea.png"));
            Assert.Equal("scr", Received(WcfCmd._CMD_SetFileType_PolictRelatedFile, "bubbles.scr"));
            Assert.Contains(saver, Received(WcfCmd._CMD_SetFileType_DeploySystemPolicy, "1.xml"));
            Assert.Equal("Office", agents.GetPolicyMapping(_env.AgentUUID).CurrentPolicy);
            Assert.Contains(AgentLog(), e => e.LogAction == LogbookAction.DistDeviceProfile && e.LogResult == LogbookResult.Success);

            // the agent could not roll back its port control
            File.WriteAllText(Path.Combine(_env.StateFolder, "RollbackFailed.txt"), (int)PolicyItem.PortControl + "," + (int)ApplyPolicyResult.Failed);
            // RollbackFailed.txt, written just before this, holds "item,result" as two integers.
            // It makes the agent report that port control failed to roll back. The rollback is
            // still expected to succeed overall, remove 1.xml, clear rollback availability and log
            // a MapPortControl entry.
            _svc.Send("RollbackPolicy", _env.AgentUUID);

            Assert.Equal(new List<string> { "Remote_RollbackPolicyOK", _env.AgentUUID }, _svc.WaitForReply("Remote_RollbackPolicyOK"));
            Assert.Null(Received(WcfCmd._CMD_SetFileType_DeploySystemPolicy, "1.xml"));
            Assert.False(agents.IsRollbackAvailable(_env.AgentUUID));
            Assert.True(ConsoleService.WaitUntil(() => AgentLog().Any(e => e.LogAction == LogbookAction.RollBack && e.LogResult == LogbookResult.OK), 10));
            Assert.Contains(AgentLog(), e => e.LogAction == LogbookAction.MapPortControl);
        }

        [Fact]
        public void SoftwarePackage_IsBuiltAndSentToAMatchingAgent_AndAFilteredOutOneIsOnlyLogged()
        {
            AgentRunsWindows7x64();

            UIData.AddPackage("Win7x64", true, _tmp);
            UIData.AddPackage("Win8Only", false, _tmp);
            string received = Path.Combine(_env.StateFolder, "Files", WcfCmd._CMD_SetFileType_SoftwarePackage);
            // A snapshot of what was already there, so Except finds the one new file even if
            // earlier tests left packages behind.
            string[] before = Directory.Exists(received) ? Directory.GetFiles(received) : new string[0];

            _svc.Send("DepolySoftwarePackage", "Win7x64", _env.AgentUUID);

            Assert.Equal(new List<string> { "DepolySoftwarePackageOK", _env.AgentUUID }, _svc.WaitForReply("DepolySoftwarePackageOK"));
            // A zip file begins with the bytes "PK", so the received package must be a zip
            // archive.
            Assert.Equal("PK", File.ReadAllText(Directory.GetFiles(received).Except(before).Single()).Substring(0, 2));
            Assert.Contains("CmdA " + WcfCmd._CMD_TrySoftwareDeployment + " -> OK", _env.AgentCommands());

            _svc.Send("DepolySoftwarePackage", "Win8Only", _env.AgentUUID);

            // Win8Only has no Windows 7 flag, so it is only logged as NOT_SUPPORT; the file count
            // shows no second package arrived.
            Assert.True(ConsoleService.WaitUntil(() => AgentLog().Any(e => e.LogAction == LogbookAction.SendPackageToUpload && e.LogResult == LogbookResult.NOT_SUPPORT), 30));
            Assert.Equal(before.Length + 1, Directory.GetFiles(received).Length);
        }

        [Fact]
        public void LicenseKey_IsDeployedToTheAgent_AndLogged()
        {
            _svc.Send("DeploySoftwareLicenseKey", "Office 2010", "KEY-1234", "Volume", _env.AgentUUID);

            Assert.Equal(new List<string> { "DeploySoftwareLicenseKeyOK", _env.AgentUUID }, _svc.WaitForReply("DeploySoftwareLicenseKeyOK"));
            // The agent writes the three values and its own UUID as four lines in the order they
            // were sent.
            Assert.Equal(new[] { "Office 2010", "KEY-1234", "Volume", _env.AgentUUID }, File.ReadAllLines(Path.Combine(_env.StateFolder, "LicenseKey.txt")));
            Assert.True(ConsoleService.WaitUntil(() => AgentLog().Any(e => e.LogAction == LogbookAction.GENERATE_SW_LIC_KEY && e.LogResult == LogbookResult.SUCCESS), 10));
        }

        [Fact]
        public void AssetTag_IsSetWithTheBiosSupervisorPassword_AndRefusedWithAnotherOne()
        {
            // The wrong password must fail before the right one is tried, and TAG-1 must not reach
            // the asset.
            _svc.Send("Remote_AgentAssetTag_Change", _env.AgentUUID, "wrong-pw", "TAG-1");
            Assert.NotNull(_svc.WaitForReply("Remote_AgentAssetTag_Fail"));

            _svc.Send("Remote_AgentAssetTag_Change", _env.AgentUUID, ServiceWithAgent.BiosPassword, "TAG-2");

            Assert.Equal(new List<string> { "Remote_AgentAssetTag_Done", _env.AgentUUID }, _svc.WaitForReply("Remote_AgentAssetTag_Done"));
            string asset = File.ReadAllText(Path.Combine(_env.StateFolder, "Asset.xml"));
            Assert.Contains("TAG-2", asset);
            Assert.DoesNotContain("TAG-1", asset);
            Assert.Contains(AgentLog(), e => e.LogAction == LogbookAction.SetAssetTag && e.LogResult == LogbookResult.Success);
        }

        [Fact]
        public void ChangedPasswordAndMailSetting_ArePushedToTheOnlineAgent()
        {
            string authKey = Path.Combine(_env.StateFolder, "AuthKey.txt");
            // an agent still listed online, though gone, and sorted before the fixture's agent
            using (Agent gone = new Agent("PC-GONE", Path.Combine(_env.Folder, "console.pfx"), ServiceWithAgent.AuthKey, second: true, uuid: "00000000" + Guid.NewGuid().ToString().ToUpper().Substring(8)))
            {
                // Waiting for its Online entry ensures the service lists it as online before it is
                // killed.
                Assert.True(AgentConsole.Logged(gone.UUID, e => e.LogAction == LogbookAction.Online, 60));
                gone.Kill();
                _svc.Send("ChangePassword", "new-console-key", "new hint");
                // The fixture's agent must still get the new key, even though the gone agent
                // listed before it cannot be reached.
                Assert.True(ConsoleService.WaitUntil(() => File.ReadAllText(authKey) == "new-console-key", 30));
            }

            _svc.Send("Remote_ChangeEmailSetting", "it@example.com", "mail-pw", "smtp.example.com", "587");

            Assert.True(_env.WaitForAgentCommand("CmdA " + WcfCmd._CMD_ChangeEmailSetting + " -> OK"));
            Assert.Equal(new[] { "it@example.com", "mail-pw", "smtp.example.com", "587" },
                File.ReadAllLines(Path.Combine(_env.StateFolder, "EmailSetting.txt")));
            // Nothing is left queued for the online agent once the mail setting was delivered.
            Assert.Empty(TaskQueueFactory.GetTaskQueueMgr(CommDef.DBPath()).Get(_env.AgentUUID));
        }

        [Fact]
        public void AMTVersion_IsReadFromTheAgentsIntelAMT_AndStored()
        {
            // the agent's asset brought its Intel AMT credentials
            dBAccess.IHWIntelAMTMgr amt = dBAccess.ADBHWInnerFactory.CreateIntelAMTMgr(CommDef.DBPath(), _env.AgentUUID);
            amt.Clear();
            List<dBAccess.INTELAMT> credentials = new List<dBAccess.INTELAMT> { new dBAccess.INTELAMT("admin", "P@ssw0rd", "") };
            // The stored credentials are what lets the service query the agent's AMT; the test
            // expects the version to be written onto this same single row.
            amt.Insert(ref credentials);

            _svc.Send("Remote_AMTGetVersion", _env.AgentUUID);

            Assert.Equal(new List<string> { "Remote_AMTGetVersion_OK", _env.AgentUUID }, _svc.WaitForReply("Remote_AMTGetVersion_OK"));
            List<dBAccess.INTELAMT> stored = new List<dBAccess.INTELAMT>();
            amt.Gets(ref stored);
            Assert.Equal("6.2", stored.Single().Version);
            Assert.True(ConsoleService.WaitUntil(() => AgentLog().Any(e => e.LogAction == LogbookAction.GET_AMT_VERSION && e.LogResult == LogbookResult.SUCCESS), 10));
        }

        [Fact]
        public void ScheduledTasks_OfEachAgentAction_RunAgainstTheirTargets_AndWriteBackTheirRun()
        {
            AgentRunsWindows7x64();
            UIData.AddProfile(_svc, "Nightly", _tmp);
            UIData.AddPackage("Tools", true, _tmp);
            dBAccess.IAgentMgr agents = dBAccess.BRAVATRAFactory.CreateAgentMgr(CommDef.DBPath());
            // The group gives the profile task a group target containing the fixture's agent.
            agents.CreateGroup("Office PCs");
            agents.AddToGroup(_env.AgentUUID, "Office PCs");
            ITaskScheduleXMLMgr schedule = TaskSchedulerXMLFactory.GetTaskScheduleXMLMgr(CommDef.DBPath());
            TaskData[] tasks =
            {
                Tasks.Add("Profile", TaskXMLParserConst.ActionType.DeployPolicy, "Nightly"),
                Tasks.Add("Package", TaskXMLParserConst.ActionType.DeploySWPkg, "Tools"),
                Tasks.Add("Sleep", TaskXMLParserConst.ActionType.EnterSleep),
                Tasks.Add("Hibernate", TaskXMLParserConst.ActionType.EnterHibernate),
                Tasks.Add("ShutDown", TaskXMLParserConst.ActionType.ShutDown),
                Tasks.Add("Wake", TaskXMLParserConst.ActionType.WakeOn)
            };
            // the profile goes to a group, sleep to the agent by name; the others to all agents
            tasks[0].targettype = tasks[2].targettype = TaskXMLParserConst.TargetType.SpecialAgents;
            // Edit saves the changed targets of the two tasks; the other four keep their target of
            // all agents.
            tasks[0].groupList.Add("Office PCs");
            tasks[2].agentList.Add(_env.AgentUUID);
            schedule.Edit(tasks[0]);
            schedule.Edit(tasks[2]);
            // Commands logged before this point are skipped below, so only ones caused by the
            // triggers count.
            int before = _env.AgentCommands().Count;

            // Bound on the loopback port 7 to catch the wake task's packet; with the 30 s timeout,
            // Receive throws if none comes.
            using (System.Net.Sockets.UdpClient wol = new System.Net.Sockets.UdpClient(new System.Net.IPEndPoint(System.Net.IPAddress.Loopback, 7)))
            {
                wol.Client.ReceiveTimeout = 30000;
                foreach (TaskData task in tasks)
                {
                    _svc.Send("TaskSchedulerTriger", task.GUID);
                }

                System.Net.IPEndPoint from = null;
                // A wake packet is 6 bytes of 0xFF followed by the 6-byte MAC repeated 16 times: 6
                // + 16 × 6 = 102.
                Assert.Equal(102, wol.Receive(ref from).Length);
            }
            foreach (string command in new[] { "FSend " + WcfCmd._CMD_SetFileType_DeploySystemPolicy + " 1.xml", "CmdA " + WcfCmd._CMD_TrySoftwareDeployment,
                "CmdA " + WcfCmd._CMD_Sleep, "CmdA " + WcfCmd._CMD_Hibernate, "CmdA " + WcfCmd._CMD_PowerOff })
            {
                // The command text is passed as the failure message, so a failed assertion names
                // the command that never arrived.
                Assert.True(ConsoleService.WaitUntil(() => _env.AgentCommands().Skip(before).Any(c => c.StartsWith(command)), 30), command);
            }
            // The service sends TrySoftwareDeployment before the package file, so its folder may not be there yet.
            string packages = Path.Combine(_env.StateFolder, "Files", WcfCmd._CMD_SetFileType_SoftwarePackage);
            // A package file written within the last minute counts as this task's delivery rather
            // than one from an earlier test.
            Assert.True(ConsoleService.WaitUntil(() => Directory.Exists(packages) && Directory.GetFiles(packages)
                .Any(f => File.GetLastWriteTime(f) > DateTime.Now.AddMinutes(-1)), 30));
            foreach (TaskData task in tasks)
            {
                TaskData after = schedule.GetByBUID(task.GUID);
                // Each task must have recorded a run today with result OK and been given a future
                // next run.
                Assert.Equal(DateTime.Today, after.LastRunTime.Date);
                Assert.Equal(TaskXMLParserConst.LastRunResult.OK, after.LastRunResult);
                Assert.True(after.NextRunTime > DateTime.Now, task.Name);
            }
        }

        [Fact]
        public void PowerAndDiagnostics_ReachTheAgentAsTheirCommands_AndAreLogged()
        {
            // Each command waits for the agent's OK before the next is sent, so the agent handles
            // them strictly in this order.
            _svc.Send("AgentSleep", _env.AgentUUID);
            Assert.True(_env.WaitForAgentCommand("CmdA " + WcfCmd._CMD_Sleep + " -> OK"));
            _svc.Send("AgentHibernate", _env.AgentUUID);
            Assert.True(_env.WaitForAgentCommand("CmdA " + WcfCmd._CMD_Hibernate + " -> OK"));
            _svc.Send("AgentRestart", _env.AgentUUID);
            Assert.True(_env.WaitForAgentCommand("CmdA " + WcfCmd._CMD_Restart + " -> OK"));
            _svc.Send("AgentShutdown", _env.AgentUUID);
            Assert.True(_env.WaitForAgentCommand("CmdA " + WcfCmd._CMD_PowerOff + " -> OK"));
            _svc.Send("Remote_HDDDiagLong", _env.AgentUUID);
            Assert.True(_env.WaitForAgentCommand("CmdA " + WcfCmd._CMD_HDD_Long_Diag + " -> OK"));
            _svc.Send("Remote_HDDDiagShort", _env.AgentUUID);
            Assert.True(_env.WaitForAgentCommand("CmdA " + WcfCmd._CMD_HDD_Short_Diag + " -> OK"));
            _svc.Send("Remote_MemDiag", _env.AgentUUID);
            Assert.True(_env.WaitForAgentCommand("CmdA " + WcfCmd._CMD_Mem_Diag + " -> OK"));

            // PowerOff was the last power command sent; the diagnostics after it are expected to
            // leave PowerState.txt unchanged.
            Assert.Equal(WcfCmd._CMD_PowerOff, File.ReadAllText(Path.Combine(_env.StateFolder, "PowerState.txt")));
            // Exactly seven successful entries are expected, one for each command sent above.
            Assert.True(ConsoleService.WaitUntil(() => AgentLog().Count(e => e.LogResult == LogbookResult.Success && new[] {
                LogbookAction.Sleep, LogbookAction.Hibernate, LogbookAction.Restart, LogbookAction.Shutdown, LogbookAction.HDDHealthCheckLong,
                LogbookAction.HDDHealthCheckShort, LogbookAction.MemoryDiag }.Contains(e.LogAction)) == 7, 10));
        }
    }

    /// <summary>What the UI has stored before it sends a deploy command.</summary>
    internal static class UIData
    {
        /// <summary>A policy profile with a wallpaper and a screen saver, the files kept under the profile's name; returns the screen saver's path.</summary>
        public static string AddProfile(ConsoleService svc, string name, string folder)
        {
            string picture = Path.Combine(folder, "sea.png");
            string saver = Path.Combine(folder, "bubbles.scr");
            // The file contents are their own extensions, so the received copies can be checked by
            // content.
            File.WriteAllText(picture, "png");
            File.WriteAllText(saver, "scr");
            SysPfMgr.PolicyProfile profile = new SysPfMgr.PolicyProfile
            {
                GenEnable = true, GenSysClassEnable = true,
                GenSysWallPaperEanble = true, GenSysWallpaper = picture, GenSysScrSaverEnable = true, GenSysScrSaver = saver
            };
            SysPfMgr.PolicyFactory.GetPolicyProfileMgr(CommDef.DBPath()).NewProfile(name, profile);
            // These send the copy commands without waiting for replies; the deploy test only
            // checks the files later.
            svc.Send("Remote_Policy_CopyWallpaper", name, picture);
            svc.Send("Remote_Policy_CopyScreenSaver", name, saver);
            return saver;
        }

        /// <summary>A software package for 64 bit Windows 8 and, if asked, Windows 7; the installer copied under Software Deployment\Source\name.</summary>
        public static void AddPackage(string name, bool windows7, string folder)
        {
            // The installer is always named setup.exe in the given folder, so a second package in
            // the same folder overwrites the first source file.
            string setup = Path.Combine(folder, "setup.exe");
            File.WriteAllText(setup, "installer");
            // The copy path is built with backslashes under the database folder, one Source
            // subfolder per package name.
            SysSwMgr.SoftwareProfile package = new SysSwMgr.SoftwareProfile { name = name, type = SysSwMgr.SoftwareProfile.softwareType.SOFTWARE,
                sourcePath = setup, sourceCopyPath = CommDef.DBPath() + "\\Software Deployment\\Source\\" + name + "\\setup.exe" };
            package._software.s_command = "setup.exe /quiet";
            package._software.s_x64 = true;
            package._software.s_w7 = windows7;
            package._software.s_w8 = true;
            // Every package is marked for 64 bit Windows 8; only the windows7 flag decides whether
            // a Windows 7 x64 agent passes the filter.
            SysSwMgr.SoftwareFactory.GetSoftwareProfileMgr(CommDef.DBPath()).NewProfile(package);
        }
    }

    /// <summary>
    /// Uses a fixture whose agent is stored but not started, so every command must wait in the task
    /// queue.
    /// </summary>
    public class OfflineQueueTests : IClassFixture<ServiceWithOfflineAgent>, IDisposable
    {
        private readonly ServiceWithOfflineAgent _env;
        private readonly ConsoleService _svc;
        private readonly string _tmp = Path.Combine(Path.GetTempPath(), "WcfConsoleServiceQueue_" + Guid.NewGuid().ToString("N"));

        public OfflineQueueTests(ServiceWithOfflineAgent env)
        {
            _env = env;
            _svc = env.Service;
            _svc.ClearReplies();
            Directory.CreateDirectory(_tmp);
        }

        public void Dispose()
        {
            Directory.Delete(_tmp, true);
        }

        [Fact]
        public void CommandsToAnOfflineAgent_AreQueued_AndReplayedOnceWhenItComesOnline()
        {
            UIData.AddProfile(_svc, "Office", _tmp);
            UIData.AddPackage("Win7x64", true, _tmp);
            ITaskQueueMgr queue = TaskQueueFactory.GetTaskQueueMgr(CommDef.DBPath());

            // The deploy replies come back although the agent is offline; the work itself is
            // expected to be queued.
            _svc.Send("DepolySystemProfile", "Office", _env.AgentUUID);
            Assert.NotNull(_svc.WaitForReply("DepolySystemProfileOK"));
            _svc.Send("DepolySoftwarePackage", "Win7x64", _env.AgentUUID);
            Assert.NotNull(_svc.WaitForReply("DepolySoftwarePackageOK"));
            _svc.Send("DeploySoftwareLicenseKey", "Office 2010", "KEY-1234", "Volume", _env.AgentUUID);
            _svc.Send("Remote_ChangeEmailSetting", "it@example.com", "mail-pw", "smtp.example.com", "587");

            // Four queue entries: profile, package, license key and mail setting, with nothing yet
            // delivered to the agent.
            Assert.True(ConsoleService.WaitUntil(() => queue.Get(_env.AgentUUID).Count == 4, 10));
            Assert.Empty(_env.AgentCommands());

            // the PC runs 64 bit Windows 7 (the package's filter)
            AssColEng.AssetInfo asset = new AssColEng.AssetInfo(false);
            asset.SysConfiguration.oscsname = ServiceWithAgent.AgentName;
            asset.SysConfiguration.AssetTag = string.Empty;
            asset.SysConfiguration.osname = "Windows 7";
            asset.SysConfiguration.osversion = "6.1.7601";
            asset.SysConfiguration.cssystemtype = "x64-based PC";
            asset.Hardware.networks.Add(new dBAccess.NETWORK("Network adapter", ServiceWithAgent.AgentMAC, string.Empty, "Ethernet 802.3"));
            // Saved as the agent's Asset file before it starts, so the service sees Windows 7 x64
            // and the agent's MAC, and the queued package passes its filter.
            new XMLParserEng(false).SaveAssetInfo(_env.StateFolder, "Asset", asset);
            _env.StartAgent();

            string files = Path.Combine(_env.StateFolder, "Files");
            // All four queued items must have reached the agent within 60 s, after which the queue
            // must be empty.
            Assert.True(ConsoleService.WaitUntil(() => File.Exists(Path.Combine(files, WcfCmd._CMD_SetFileType_DeploySystemPolicy, "1.xml"))
                && Directory.Exists(Path.Combine(files, WcfCmd._CMD_SetFileType_SoftwarePackage))
                && File.Exists(Path.Combine(_env.StateFolder, "LicenseKey.txt")) && File.Exists(Path.Combine(_env.StateFolder, "EmailSetting.txt")), 60));
            Assert.Equal(new[] { "Office 2010", "KEY-1234" }, File.ReadAllLines(Path.Combine(_env.StateFolder, "LicenseKey.txt")).Take(2));
            Assert.Equal("it@example.com", File.ReadAllLines(Path.Combine(_env.StateFolder, "EmailSetting.txt"))[0]);
            Assert.Empty(queue.Get(_env.AgentUUID));

            // online again: nothing is sent a second time
            _env.AnnounceOnline();
            System.Threading.Thread.Sleep(5000);
            Assert.Single(_env.AgentCommands(), c => c.StartsWith("FSend " + WcfCmd._CMD_SetFileType_DeploySystemPolicy));
            Assert.Single(_env.AgentCommands(), c => c.StartsWith("CmdA " + WcfCmd._CMD_SetLicenseKey));
        }
    }
}
