/*
 * Drives one running ConsoleService through its Send command interface and checks what each
 * command leaves behind: rows in General.db, registry values, files, entries in the task scheduler
 * store, UDP datagrams and replies fetched with WaitForReply. xUnit builds the RunningService
 * fixture once for the whole class and hands the same instance to every test, so the database,
 * registry, agent and service are shared between tests; only the temp folder and the reply queue
 * are reset per test. Because of that sharing, logbook and queue assertions look for a matching
 * entry or filter by agent rather than counting rows.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Cert;
using CommLib;
using dBAccess;
using SNMPLib;
using XMLParser;
using Xunit;

namespace WcfConsoleService.Tests
{
    /// <summary>The service running with one managed agent (offline) in General.db, the UI open.</summary>
    public class RunningService : IDisposable
    {
        /// <summary>
        /// The six bytes of this address (00 11 22 33 44 55) are the ones the wake-up test expects
        /// repeated in the magic packet.
        /// </summary>
        public const string AgentMAC = "00-11-22-33-44-55";
        /// <summary>
        /// A fresh upper-case GUID per fixture, so the agent row cannot collide with one from an
        /// earlier run, and a newly generated GUID in the unknown-agent test never matches it.
        /// </summary>
        public readonly string AgentUUID = Guid.NewGuid().ToString().ToUpper();
        public readonly ConsoleService Service = new ConsoleService();

        public RunningService()
        {
            // The agent is written to General.db before Start, so it is already there when the
            // service handles its first command.
            BRAVATRAFactory.CreateAgentMgr(CommDef.DBPath()).AddAgent(new AgentInfo(AgentUUID, AgentMAC, "PC-JOBS", DateTime.Now, DateTime.Now));
            Service.Start();
            Service.OpenUI();
        }

        public void Dispose()
        {
            // Runs once, after the last test of the class, since the fixture outlives every test
            // instance.
            Service.Dispose();
        }
    }

    /// <summary>
    /// IClassFixture injects the shared RunningService; IDisposable here is per test and only
    /// removes that test's temp folder.
    /// </summary>
    public class ServiceJobTests : IClassFixture<RunningService>, IDisposable
    {
        private readonly RunningService _env;
        private readonly ConsoleService _svc;
        /// <summary>
        /// xUnit creates a new class instance per test, so each test gets its own folder; format
        /// "N" gives the GUID as 32 hex digits without dashes.
        /// </summary>
        private readonly string _tmp = Path.Combine(Path.GetTempPath(), "WcfConsoleServiceJob_" + Guid.NewGuid().ToString("N"));

        public ServiceJobTests(RunningService env)
        {
            _env = env;
            _svc = env.Service;
            // Empties replies left by an earlier test on the shared service, so WaitForReply
            // cannot return a stale one.
            _svc.ClearReplies();
            Directory.CreateDirectory(_tmp);
        }

        public void Dispose()
        {
            // Recursive, so the certificate, shortcut and report files tests wrote there go too.
            Directory.Delete(_tmp, true);
        }

        /// <summary>
        /// Reads the whole logbook afresh on each call; it also holds entries written by other
        /// tests.
        /// </summary>
        private static List<LogbookEntry> Logbook()
        {
            return LogbookFactory.GetLogbookMgr(CommDef.DBPath()).Get();
        }

        [Fact]
        public void ConsoleOnline_SendsTheConsoleOnlineTrapToTheAgents()
        {
            // where this machine's agents listen (SNMPLib.TrapPort of the service's config)
            using (UdpClient agentPort = new UdpClient(new IPEndPoint(IPAddress.Loopback, 1162)))
            {
                // Ten seconds, after which Receive throws instead of blocking the test forever
                // when no trap arrives.
                agentPort.Client.ReceiveTimeout = 10000;
                _svc.Send("ConsoleOnline");

                IPEndPoint from = null;
                byte[] trap = agentPort.Receive(ref from);

                // Only checks that the text appears somewhere in the datagram, read as ASCII.
                Assert.Contains("Console online", System.Text.Encoding.ASCII.GetString(trap));
            }
        }

        [Fact]
        public void Passwords_AndHint_AreStoredInGeneralDb_AndAChangeIsQueuedForTheOfflineAgent()
        {
            IMachineKey keys = BRAVATRAFactory.CreateMachineKey(CommDef.DBPath());
            MachineKey key = new MachineKey();

            _svc.Send("SavePassword", "first-key", "first hint");
            keys.GetMachineKey(ref key);
            // Comparing two arrays checks key and hint in one assertion.
            Assert.Equal(new[] { "first-key", "first hint" }, new[] { key.machineKey, key.PasswordHint });

            // Changes only the hint; the key must still be first-key.
            _svc.Send("Remote_SaveHint", "second hint");
            keys.GetMachineKey(ref key);
            Assert.Equal(new[] { "first-key", "second hint" }, new[] { key.machineKey, key.PasswordHint });

            _svc.Send("ChangePassword", "second-key", "third hint");
            keys.GetMachineKey(ref key);
            Assert.Equal(new[] { "second-key", "third hint" }, new[] { key.machineKey, key.PasswordHint });
            Assert.Contains(Logbook(), e => e.LogAction == LogbookAction.ChangePassword);
            // Single throws unless exactly one ChangePassword entry is queued for the agent.
            TaskQueueEntry queued = TaskQueueFactory.GetTaskQueueMgr(CommDef.DBPath()).Get(_env.AgentUUID)
                .Single(e => e.Task == TaskQueueItem.ChangePassword);
            // The queued argument is the old key followed by the new one.
            Assert.Equal(new List<string> { "first-key", "second-key" }, queued.Argument);

            // a second change while the agent is still offline: it keeps the key the agent holds
            _svc.Send("ChangePassword", "third-key", "fourth hint");
            // Still a single entry: after first-key → second-key and then → third-key, it holds
            // first-key, which the offline agent still has, and the newest key, third-key.
            queued = TaskQueueFactory.GetTaskQueueMgr(CommDef.DBPath()).Get(_env.AgentUUID).Single(e => e.Task == TaskQueueItem.ChangePassword);
            Assert.Equal(new List<string> { "first-key", "third-key" }, queued.Argument);
        }

        [Fact]
        public void MailSetting_IsStoredInGeneralDb()
        {
            // The port travels and is stored as text, so it is compared as "587".
            _svc.Send("Remote_SaveEmailSetting", "it@example.com", "mail-pw", "smtp.example.com", "587");

            MailSetting mail = new MailSetting();
            BRAVATRAFactory.CreateMailSetting(CommDef.DBPath()).Get(ref mail);
            Assert.Equal(new[] { "it@example.com", "mail-pw", "smtp.example.com", "587" },
                new[] { mail.Address, mail.Password, mail.SMTPServer, mail.Port });
        }

        [Fact]
        public void NotificationAndLockSettings_AreStoredInTheRegistry()
        {
            _svc.Send("Remote_Update_Notification_OfflineSetting", "5");
            _svc.Send("Remote_Update_Notification_SWLicenseOverdue", "7");
            _svc.Send("Remote_Update_Notification_FirstBootTimeOverdue", "2");
            _svc.Send("Remote_Update_ProgramPref_AutoLockTimeout", "10");
            _svc.Send("Remote_Update_ProgramPref_LockProgram_Timeout", "20");
            _svc.Send("Remote_Update_ProgramPref_AutoLockSuspend", "1");

            // Each value matches the number sent above, under a key whose name differs from the
            // command: OfflineSetting → OfflineTimeout, AutoLockTimeout → LockProgram_Idle,
            // AutoLockSuspend → LockProgram_Resume.
            Assert.Equal(5, ConsoleService.StoredReg(CommDef._RegKey_Notification_OfflineTimeout, 5));
            Assert.Equal(7, ConsoleService.StoredReg(CommDef._RegKey_Notification_SWLicenseOverdue, 7));
            Assert.Equal(2, ConsoleService.StoredReg(CommDef._RegKey_Notification_FirstBootOverdue, 2));
            Assert.Equal(10, ConsoleService.StoredReg(CommDef._RegKey_LockProgram_Idle, 10));
            Assert.Equal(20, ConsoleService.StoredReg(CommDef._RegKey_LockProgram_Timeout, 20));
            Assert.Equal(1, ConsoleService.StoredReg(CommDef._RegKey_LockProgram_Resume, 1));
        }

        [Fact]
        public void NotificationSetting_ThatIsNoNumber_StoresTheDefault()
        {
            _svc.Send("Remote_Update_Notification_OfflineSetting", "soon");

            // "soon" is not a number, so the test expects 3 to be stored.
            Assert.Equal(3, ConsoleService.StoredReg(CommDef._RegKey_Notification_OfflineTimeout, 3));
        }

        [Fact]
        public void ImportCert_PutsTheCertificateInTrustedPeople_AndTellsItsDate()
        {
            string pfx = Path.Combine(_tmp, "console.pfx");
            // Writes a fresh certificate file to the temp folder and must report success.
            Assert.True(new CertClass().GenerateCert(pfx));

            _svc.Send("Remote_ImportCert", pfx);

            List<string> date = _svc.WaitForReply("Remote_GetCertDate");
            Assert.NotNull(_svc.WaitForReply("Remote_ImportCert_OK"));
            // Ten years after today's UTC date, shown in local time and formatted with the
            // invariant culture so the separators are slashes whatever the machine's locale.
            string expected = DateTime.UtcNow.Date.AddYears(10).ToLocalTime().ToString("yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture);
            // Like every reply list here, it starts with the reply's own name, then the date, then
            // CN=WCFSSL twice.
            Assert.Equal(new List<string> { "Remote_GetCertDate", expected, "CN=WCFSSL", "CN=WCFSSL" }, date);
            // Exactly one matching certificate must exist after the import.
            Assert.Single(ConsoleService.ConsoleCerts());

            _svc.Send("Remote_GetCertDate");
            // Asking again without importing must yield the same reply as the one sent after the
            // import.
            Assert.Equal(date, _svc.WaitForReply("Remote_GetCertDate"));
        }

        [Fact]
        public void ImportCert_OfAFileThatIsNoCertificate_Fails()
        {
            string bad = Path.Combine(_tmp, "bad.pfx");
            // Plain text under a .pfx name, so only the content makes the import fail.
            File.WriteAllText(bad, "not a certificate");

            _svc.Send("Remote_ImportCert", bad);

            // A non-null result means the Fail reply arrived.
            Assert.NotNull(_svc.WaitForReply("Remote_ImportCert_Fail"));
        }

        [Fact]
        public void Shortcut_IsCreatedAndDeleted()
        {
            string lnk = Path.Combine(_tmp, "Console.lnk");

            // Arguments are link path, target, description and icon; the test then finds the
            // target as a TargetPath= line in the file's text.
            _svc.Send("Remote_CreateShortcut", lnk, "/opt/console/ConUI.exe", "Office Manager Console", "/opt/console/ConUI.ico");
            Assert.Contains("TargetPath=/opt/console/ConUI.exe", File.ReadAllText(lnk));

            _svc.Send("Remote_DeleteShortcut", lnk);
            Assert.False(File.Exists(lnk));
        }

        [Fact]
        public void PolicyWallpaperAndScreenSaver_AreCopiedUnderTheirNameAndDeleted()
        {
            string picture = Path.Combine(_tmp, "sea.png");
            string saver = Path.Combine(_tmp, "bubbles.scr");
            File.WriteAllText(picture, "png");
            File.WriteAllText(saver, "scr");
            // Policy files land in a Policy folder under the database path.
            string policy = CommDef.DBPath() + "\\Policy\\";

            // Each file is copied under the given name keeping its own extension: sea.png becomes
            // Wallpaper1.png, bubbles.scr becomes Saver1.scr.
            _svc.Send("Remote_Policy_CopyWallpaper", "Wallpaper1", picture);
            _svc.Send("Remote_Policy_CopyScreenSaver", "Saver1", saver);
            Assert.Equal("png", File.ReadAllText(policy + "Wallpaper1.png"));
            Assert.Equal("scr", File.ReadAllText(policy + "Saver1.scr"));

            // Deletion takes only the name; the extension is not sent.
            _svc.Send("Remote_Policy_DeleteWallpaper", "Wallpaper1");
            _svc.Send("Remote_Policy_DeleteScreenSaver", "Saver1");
            Assert.False(File.Exists(policy + "Wallpaper1.png"));
            Assert.False(File.Exists(policy + "Saver1.scr"));
        }

        [Fact]
        public void Task_IsRegisteredChangedEnabledDisabledAndDeleted_InTheScheduler()
        {
            TaskData task = Tasks.Add("Nightly", TaskXMLParserConst.ActionType.GenerateAssetReport, _tmp);
            // The scheduler entry is named after the task name, an underscore and the GUID.
            string name = "Nightly_" + task.GUID;

            _svc.Send("Remote_Task_Add", task.GUID);
            Assert.Equal(new List<string> { "Remote_Task_Add_OK", task.GUID }, _svc.WaitForReply("Remote_Task_Add_OK"));
            TaskScheduler.StoredTask stored = TaskScheduler.TaskStore.Find(name);
            // The entry runs the trigger program with the task's GUID as its argument.
            Assert.Equal(new[] { CommDef.TriggerExeName, task.GUID }, new[] { stored.Program, stored.Argument });
            Assert.True(stored.Enabled);

            // The start time is moved in the task XML first, since the edit command only carries
            // the GUID.
            task.StartDate = task.StartDate.AddHours(3);
            TaskSchedulerXMLFactory.GetTaskScheduleXMLMgr(CommDef.DBPath()).Edit(task);
            _svc.Send("Remote_Task_Edit", task.GUID);
            // An edit is acknowledged with the same Remote_Task_Add_OK reply as an add.
            Assert.NotNull(_svc.WaitForReply("Remote_Task_Add_OK"));
            // stored still holds the entry read before the edit, so this compares old and new
            // schedule.
            Assert.NotEqual(stored.Schedule, TaskScheduler.TaskStore.Find(name).Schedule);

            _svc.Send("Remote_Task_Disable", task.GUID);
            Assert.NotNull(_svc.WaitForReply("Remote_Task_Disable_OK"));
            Assert.False(TaskScheduler.TaskStore.Find(name).Enabled);

            _svc.Send("Remote_Task_Enable", task.GUID);
            Assert.NotNull(_svc.WaitForReply("Remote_Task_Enable_OK"));
            Assert.True(TaskScheduler.TaskStore.Find(name).Enabled);

            _svc.Send("Remote_Task_Delete", task.GUID);
            Assert.NotNull(_svc.WaitForReply("Remote_Task_Delete_OK"));
            // After deletion Find returns null.
            Assert.Null(TaskScheduler.TaskStore.Find(name));
        }

        [Fact]
        public void WeeklyAndMonthlyTasks_AreRegisteredWithTheirChosenDays()
        {
            // As Window_Task writes them: one flag a week day (Monday first) or a month day (1st … 31st, then Last).
            TaskData weekly = Tasks.Add("Weekly", TaskXMLParserConst.ActionType.ShutDown);
            weekly.trigertype = TaskXMLParserConst.TrigerType.WeekDay;
            // Seven flags, Monday first: Monday, Wednesday and Friday set, so the schedule ends in
            // Days=1010100.
            weekly.listDays = new List<int> { 1, 0, 1, 0, 1, 0, 0 };
            TaskData monthly = Tasks.Add("Monthly", TaskXMLParserConst.ActionType.ShutDown);
            monthly.trigertype = TaskXMLParserConst.TrigerType.MonthDay;
            // A list of 32 zeros with indexes 0, 14 and 31 set afterwards: the 1st, the 15th and
            // Last, giving Days=1,15,Last.
            monthly.listDays = new List<int>(new int[32]) { [0] = 1, [14] = 1, [31] = 1 };
            foreach (TaskData task in new[] { weekly, monthly })
            {
                // The changed trigger type and days are written back before the add, because the
                // service reads the task by its GUID.
                TaskSchedulerXMLFactory.GetTaskScheduleXMLMgr(CommDef.DBPath()).Edit(task);
                _svc.Send("Remote_Task_Add", task.GUID);
                Assert.Equal(new List<string> { "Remote_Task_Add_OK", task.GUID }, _svc.WaitForReply("Remote_Task_Add_OK"));
            }

            // Only the trailing days part of the schedule is checked.
            Assert.EndsWith(" Days=1010100", TaskScheduler.TaskStore.Find("Weekly_" + weekly.GUID).Schedule);
            Assert.EndsWith(" Days=1,15,Last", TaskScheduler.TaskStore.Find("Monthly_" + monthly.GUID).Schedule);
        }

        [Fact]
        public void TaskSchedulerTriger_OfAReportTask_WritesTheAssetReportAndUpdatesTheTask()
        {
            TaskData task = Tasks.Add("Report", TaskXMLParserConst.ActionType.GenerateAssetReport, _tmp);
            // Registration is undone in finally only when the key was missing before, so an
            // existing registration stays as it was.
            bool excelRegistered = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey("Excel.Application") != null;
            Microsoft.Office.Interop.Excel.ExcelStandIn.Register();
            try
            {
                _svc.Send("TaskSchedulerTriger", task.GUID);

                // Exactly one AssetReport_ file must appear in the report folder given to
                // Tasks.Add; WaitUntil polls with a limit of 30.
                Assert.True(ConsoleService.WaitUntil(() => Directory.GetFiles(_tmp, "AssetReport_*").Length == 1, 30));
            }
            finally
            {
                if (!excelRegistered)
                {
                    Microsoft.Office.Interop.Excel.ExcelStandIn.Unregister();
                }
            }
            TaskData after = TaskSchedulerXMLFactory.GetTaskScheduleXMLMgr(CommDef.DBPath()).GetByBUID(task.GUID);
            // After the run, LastRunTime is today and NextRunTime lies in the future.
            Assert.Equal(DateTime.Today, after.LastRunTime.Date);
            Assert.True(after.NextRunTime > DateTime.Now);
            Assert.Contains(Logbook(), e => e.LogAction == LogbookAction.Schedule && e.Argument.Contains("Report"));
        }

        [Fact]
        public void WakeupAndPowerOn_SendTheMagicPacketToTheSettingsAddress()
        {
            // A Wake-on-LAN magic packet: six 0xFF bytes followed by the agent's MAC sixteen
            // times, 6 + 16 × 6 = 102 bytes.
            byte[] magic = Enumerable.Repeat((byte)0xFF, 6)
                .Concat(Enumerable.Repeat(new byte[] { 0x00, 0x11, 0x22, 0x33, 0x44, 0x55 }, 16).SelectMany(b => b)).ToArray();

            // WOLAddress/WOLPort of the service's config: this machine
            using (UdpClient wol = new UdpClient(new IPEndPoint(IPAddress.Loopback, 7)))
            {
                // Ten seconds, so a missing packet fails the test instead of hanging it.
                wol.Client.ReceiveTimeout = 10000;
                IPEndPoint from = null;

                _svc.Send("Remote_AgentWakeup", _env.AgentUUID);
                Assert.Equal(magic, wol.Receive(ref from));

                _svc.Send("Remote_AgentPowerOn", _env.AgentUUID);
                // Power-on sends the same packet as wake-up.
                Assert.Equal(magic, wol.Receive(ref from));
            }
            // Filtered by this agent's UUID, since the shared logbook also holds other tests'
            // entries.
            List<LogbookEntry> log = Logbook().Where(e => e.UUID == _env.AgentUUID).ToList();
            Assert.Contains(log, e => e.LogAction == LogbookAction.WakeUp && e.LogResult == LogbookResult.Sent);
            Assert.Contains(log, e => e.LogAction == LogbookAction.PowerUp && e.LogResult == LogbookResult.Sent);
        }

        [Fact]
        public void Wakeup_OfAnUnknownAgent_SendsNothing()
        {
            // Binding the port captures anything the service might send there.
            using (UdpClient wol = new UdpClient(new IPEndPoint(IPAddress.Loopback, 7)))
            {
                _svc.Send("Remote_AgentWakeup", Guid.NewGuid().ToString());

                // No reply exists to wait for, so the test waits a fixed second; Available of 0
                // means no datagram was queued.
                System.Threading.Thread.Sleep(1000);
                Assert.Equal(0, wol.Available);
            }
        }
    }
}
