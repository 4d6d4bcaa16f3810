/*
 * Runs the console's export and import against the real data folder from CommDef.DBPath(). Seed
 * builds General.db, the task XML and the profile XML through the same managers the console uses.
 * Every test exports to a backup file in its own temp folder; the import tests then empty the data
 * folder, import, and compare what comes back with a snapshot taken before. The constructor sets
 * the existing data files aside under the .migmgrtests suffix and Dispose puts them back. Because
 * all tests share that folder, the assembly runs them one at a time.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Reflection;
using CommLib;
using dBAccess;
using SysPfMgr;
using XMLParser;
using MigMgr;
using Xunit;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace MigMgrTest
{
    /// <summary>
    /// Export and import as the console's Window_Msg runs them (MigMgr.MigMgr.Export / Import on CommDef.DBPath()).
    /// The data folder's own General.db, SysPolicyProfile.xml and TaskScheduler.xml are set aside for each test and put back afterwards.
    /// </summary>
    public class MigMgrTests : IDisposable
    {
        private const string UUID = "5D1C2E7A-0001-4B2C-9D3E-00112233AABB";
        private const string Profile = "Office";
        /// <summary>
        /// Suffix for a data file set aside while the tests run; a file with this suffix is the
        /// original to put back.
        /// </summary>
        private const string Aside = ".migmgrtests";
        private readonly string _data = CommDef.DBPath();
        /// <summary>
        /// Backups written by the tests go here, outside the data folder, so EmptyDataFolder never
        /// removes them.
        /// </summary>
        private readonly string _work = Path.Combine(Path.GetTempPath(), "MigMgrTests_" + Guid.NewGuid().ToString("N"));

        public MigMgrTests()
        {
            Directory.CreateDirectory(_data);
            // Files that already have an aside copy are skipped. That copy is the original left by
            // an interrupted run, and moving over it would lose it; File.Move also fails when the
            // target exists.
            foreach (string f in DataFiles().Where(f => File.Exists(f) && !File.Exists(f + Aside)))
                File.Move(f, f + Aside);
            EmptyDataFolder();
            Directory.CreateDirectory(_work);
        }

        public void Dispose()
        {
            // Lets finalizers release any file handle still held by objects that were not
            // disposed, so the deletes below do not hit a locked General.db.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            EmptyDataFolder();
            foreach (string f in DataFiles().Where(f => File.Exists(f + Aside)))
            {
                // Copying with overwrite and then deleting puts the original back even if a file
                // of that name was created again during the test.
                File.Copy(f + Aside, f, true);
                File.Delete(f + Aside);
            }
            Directory.Delete(_work, true);
        }

        [Fact]
        public void Export_PacksGeneralDbTasksAndProfilesIntoOneBackupFile()
        {
            Seed();
            string backup = Path.Combine(_work, "console.bak");

            Assert.True(MigMgr.MigMgr.Export(backup));

            byte[] bytes = File.ReadAllBytes(backup);
            // Checks the backup layout: bytes 0-15 hold the migration GUID, byte 17 the format
            // version, and bytes 18-25 a 64-bit total.
            Assert.Equal(CommDef.MigGUID, new Guid(bytes.Take(16).ToArray()));
            Assert.Equal((byte)MigrationVersion.Ver_1_0, bytes[17]);
            // The total is each packed file's length plus 9. For example, files of 1000 and 200
            // bytes would give 1009 + 209 = 1218.
            long packed = CommDef.MigFiles.Sum(f => new FileInfo(_data + "\\" + f).Length + 9);
            Assert.Equal(packed, BitConverter.ToInt64(bytes, 18));
            // Export must remove its unpack folder when it is done.
            Assert.False(Directory.Exists(CommDef.MigTmpPath()));
        }

        [Fact]
        public void Import_IntoAnEmptyDataFolder_BringsBackEveryTableTaskAndProfile()
        {
            Seed();
            string backup = Path.Combine(_work, "console.bak");
            Assert.True(MigMgr.MigMgr.Export(backup));
            // Takes the snapshot before the folder is emptied, so the import can be compared
            // against it.
            List<string> tables = DumpTables();
            List<TaskData> tasks = TaskSchedulerXMLFactory.GetTaskScheduleXMLMgr(_data).Get();
            PolicyProfile profile = PolicyFactory.GetPolicyProfileMgr(_data).QueryProfile(Profile);
            EmptyDataFolder();

            Assert.Equal(MigErrCode.OK, MigMgr.MigMgr.Import(backup));

            // Table contents must match apart from the encrypted columns that DumpTables leaves
            // out; those are checked below by reading them back as plain text.
            Assert.Equal(tables, DumpTables());
            MachineKey key = new MachineKey();
            BRAVATRAFactory.CreateMachineKey(_data).GetMachineKey(ref key);
            // The machine key and the mail password come back as their plain text, even though
            // their stored bytes differ from the export.
            Assert.Equal("machine-key-pw", key.machineKey);
            MailSetting mail = new MailSetting();
            BRAVATRAFactory.CreateMailSetting(_data).Get(ref mail);
            Assert.Equal("smtp-pw", mail.Password);
            List<TaskData> tasksBack = TaskSchedulerXMLFactory.GetTaskScheduleXMLMgr(_data).Get();
            Assert.Equal(tasks.Count, tasksBack.Count);
            // Tasks are compared in list order, property by property.
            for (int i = 0; i < tasks.Count; i++)
                AssertSameProperties(tasks[i], tasksBack[i]);
            PolicyProfile profileBack = PolicyFactory.GetPolicyProfileMgr(_data).QueryProfile(Profile);
            AssertSameProperties(profile, profileBack);
            Assert.Equal("bios-super-pw", profileBack.BIOSSupervisorPw);
            Assert.False(Directory.Exists(CommDef.MigTmpPath()));
        }

        [Fact]
        public void Import_TaskThatNeverRan_KeepsItsDates()
        {
            Seed();
            string file = Path.Combine(_data, "TaskScheduler.xml");
            System.Xml.Linq.XDocument doc = System.Xml.Linq.XDocument.Load(file);
            // Clearing LastRunTime makes every task look as if it never ran.
            foreach (System.Xml.Linq.XElement task in doc.Root.Elements())
                task.Attribute("LastRunTime").Value = "";
            doc.Save(file);
            List<TaskData> tasks = TaskSchedulerXMLFactory.GetTaskScheduleXMLMgr(_data).Get();
            string backup = Path.Combine(_work, "console.bak");
            Assert.True(MigMgr.MigMgr.Export(backup));
            EmptyDataFolder();

            Assert.Equal(MigErrCode.OK, MigMgr.MigMgr.Import(backup));

            List<TaskData> tasksBack = TaskSchedulerXMLFactory.GetTaskScheduleXMLMgr(_data).Get();
            // The start, end and next run dates must survive the round trip unchanged even without
            // a last run time.
            Assert.Equal(tasks.Select(t => new[] { t.StartDate, t.EndDate, t.NextRunTime }), tasksBack.Select(t => new[] { t.StartDate, t.EndDate, t.NextRunTime }));
        }

        [Fact]
        public void Import_MissingFileNoBackupAndNewerVersion_GiveTheirCodes()
        {
            // Each failure has its own code: a path that does not exist, a file without the backup
            // header, and a backup whose version byte is newer than this build reads.
            Assert.Equal(MigErrCode.FileNotFound, MigMgr.MigMgr.Import(Path.Combine(_work, "missing.bak")));

            string text = Path.Combine(_work, "notes.bak");
            File.WriteAllText(text, "this is a text file and not a console backup at all");
            Assert.Equal(MigErrCode.InvalidFormat, MigMgr.MigMgr.Import(text));

            Seed();
            string backup = Path.Combine(_work, "newer.bak");
            Assert.True(MigMgr.MigMgr.Export(backup));
            byte[] bytes = File.ReadAllBytes(backup);
            // Byte 17 holds the version, and one above CommDef.CurrentMigrationVersion must be
            // refused.
            bytes[17] = (byte)(CommDef.CurrentMigrationVersion + 1);
            File.WriteAllBytes(backup, bytes);
            Assert.Equal(MigErrCode.NewerVersion, MigMgr.MigMgr.Import(backup));
        }

        #region helpers

        /// <summary>
        /// the console's data: agents, groups, policies, assets, machine key and mail setting in General.db,
        /// tasks in TaskScheduler.xml and a policy profile in SysPolicyProfile.xml
        /// </summary>
        private void Seed()
        {
            List<AgentInfo> agents = new List<AgentInfo> { new AgentInfo(UUID, "00-11-22-33-44-55", "PC-01",
                new DateTime(2021, 1, 2, 3, 4, 5), new DateTime(2021, 1, 2, 6, 7, 8), "alice") };
            // Creates the agent, group, group mapping, policy and policy mapping rows for the one
            // UUID that every later record points to.
            BRAVATRAInnerAgentFactory.CreateAgentInfoMgr(_data).Insert(ref agents);
            BRAVATRAInnerAgentFactory.CreateGroupListMgr(_data).Insert("Sales");
            BRAVATRAInnerAgentFactory.CreateGroupMappingMgr(_data).Insert(new GroupMapping { AgentUUID = UUID, GroupName = "Sales" });
            BRAVATRAInnerAgentFactory.CreatePolicyListMgr(_data).Insert(Profile);
            BRAVATRAInnerAgentFactory.CreatePolicyMappingMgr(_data).Insert(new PolicyMapping { AgentUUID = UUID, CurrentPolicy = Profile, PreviousPolicy = "Old" });

            List<SysConfiguration> sys = new List<SysConfiguration> { Filled<SysConfiguration>() };
            // Filled sets only strings, so the date is set by hand.
            sys[0].FirstBootTime = new DateTime(2020, 5, 6);
            BRAVATRAFactory.CreateSysConfiguration(_data, UUID).Insert(ref sys);
            List<Software> sw = new List<Software> { Filled<Software>() };
            BRAVATRAFactory.CreateSoftware(_data, UUID).Insert(ref sw);
            List<Hotfix> hf = new List<Hotfix> { Filled<Hotfix>() };
            BRAVATRAFactory.CreateHotfix(_data, UUID).Insert(ref hf);
            Hardware hw = new Hardware();
            // Adds one filled item to each hardware list, so every hardware list has an entry to
            // carry through the round trip.
            hw.cpus.Add(Filled<CPU>()); hw.rams.Add(Filled<RAM>()); hw.vgas.Add(Filled<VGA>()); hw.hdds.Add(Filled<HDD>());
            hw.odds.Add(Filled<ODD>()); hw.networks.Add(Filled<NETWORK>()); hw.modems.Add(Filled<MODEM>());
            hw.batterys.Add(Filled<BATTERY>()); hw.bluetoothes.Add(Filled<BLUETOOTH>()); hw.chipsets.Add(Filled<CHIPSET>());
            hw.sounddeices.Add(Filled<SOUNDDEVICE>()); hw.intelamts.Add(Filled<INTELAMT>());
            BRAVATRAFactory.CreateHardwareMgr(_data, UUID).Insert(hw);

            BRAVATRAFactory.CreateMachineKey(_data).Insert(new MachineKey("machine-key-pw", "hint"));
            BRAVATRAFactory.CreateMailSetting(_data).Insert(new MailSetting("admin@example.com", "smtp-pw", "127.0.0.1", "25", "Yes"));

            ITaskScheduleXMLMgr tasks = TaskSchedulerXMLFactory.GetTaskScheduleXMLMgr(_data);
            // The two tasks differ in action, trigger and target, so both empty and filled day,
            // group and agent lists are covered.
            tasks.Add(NewTask("Nightly shutdown", TaskXMLParserConst.ActionType.ShutDown, TaskXMLParserConst.TrigerType.Daily, TaskXMLParserConst.TargetType.AllGrouped));
            tasks.Add(NewTask("Weekly report", TaskXMLParserConst.ActionType.GenerateAssetReport, TaskXMLParserConst.TrigerType.WeekDay, TaskXMLParserConst.TargetType.SpecialAgents));

            PolicyFactory.GetPolicyProfileMgr(_data).NewProfile(Profile, NewProfile());
        }

        private static TaskData NewTask(string name, TaskXMLParserConst.ActionType action, TaskXMLParserConst.TrigerType triger, TaskXMLParserConst.TargetType target)
        {
            // Day lists are filled only for WeekDay triggers, and group and agent lists only for
            // SpecialAgents targets; the others get empty lists. The start, end and next run dates
            // differ from each other, so a swapped date shows up in the comparisons.
            return new TaskData
            {
                Name = name,
                GUID = Guid.NewGuid().ToString(),
                Enable = true,
                trigertype = triger,
                listDays = triger == TaskXMLParserConst.TrigerType.WeekDay ? new List<int> { 1, 3 } : new List<int>(),
                StartDate = new DateTime(2021, 3, 4, 5, 6, 7),
                EndDate = new DateTime(2021, 12, 31, 5, 6, 7),
                NextRunTime = new DateTime(2021, 3, 5, 5, 6, 7),
                LastRunTime = new DateTime(2021, 3, 4, 5, 6, 7),
                LastRunResult = default(TaskXMLParserConst.LastRunResult),
                actiontype = action,
                actionDataList = new List<string>(),
                targettype = target,
                groupList = target == TaskXMLParserConst.TargetType.SpecialAgents ? new List<string> { "Sales" } : new List<string>(),
                agentList = target == TaskXMLParserConst.TargetType.SpecialAgents ? new List<string> { UUID } : new List<string>()
            };
        }

        /// <summary>
        /// a profile with every switch on, values of their own, passwords and a reordered boot sequence
        /// </summary>
        private static PolicyProfile NewProfile()
        {
            PolicyProfile pf = new PolicyProfile();
            int n = 1;
            // Every writable bool is switched on and every int gets the next number from 1, so no
            // two int properties share a value and a field read into the wrong place shows in the
            // comparison.
            foreach (PropertyInfo p in typeof(PolicyProfile).GetProperties().Where(p => p.CanWrite))
            {
                if (p.PropertyType == typeof(bool)) p.SetValue(pf, true, null);
                else if (p.PropertyType == typeof(int)) p.SetValue(pf, n++, null);
                else if (p.PropertyType == typeof(IESecLevel)) p.SetValue(pf, IESecLevel.ENUM_HIGH, null);
            }
            // the V1 package's profile (SysPfDevCTLV1) has no serial and parallel port switches: they stay off
            foreach (PropertyInfo p in typeof(PolicyProfile).GetProperties().Where(p => p.Name.StartsWith("DevCTLSerial") || p.Name.StartsWith("DevCTLParallel")))
                p.SetValue(pf, false, null);
            // Switches off the wallpaper and screen saver with empty paths, after the loop above
            // turned their switches on.
            pf.GenSysWallPaperEanble = false;
            pf.GenSysWallpaper = string.Empty;
            pf.GenSysScrSaverEnable = false;
            pf.GenSysScrSaver = string.Empty;
            pf.GenSysHomepage = "http://127.0.0.1/";
            // The intranet level is set apart from the ENUM_HIGH that the loop gave to the
            // IESecLevel properties.
            pf.SecIEIntranetLvl = IESecLevel.ENUM_LOW;
            pf.BIOSSupervisorPw = "bios-super-pw";
            pf.BIOSSupervisorPwPrevious = "bios-super-old";
            pf.BIOSUserPw = "bios-user-pw";
            pf.BIOSUserPwPrevious = "bios-user-old";
            pf.BIOSAssetTag = "TAG-01";
            // Six devices in a fixed order; AssertSameProperties compares lists element by
            // element, so this order must survive the round trip.
            pf.BIOSBootSeq = new List<BootSeqDev> { BootSeqDev.USBFDD, BootSeqDev.NETWORK, BootSeqDev.HDD, BootSeqDev.ODD, BootSeqDev.USBHDD, BootSeqDev.USBODD };
            return pf;
        }

        private static T Filled<T>() where T : new()
        {
            T item = new T();
            // Each writable string property gets its type name and property name. For example, a
            // property Model of CPU would read "CPU.Model", so every column holds a distinct value
            // and a value landing in the wrong column is visible.
            foreach (PropertyInfo p in typeof(T).GetProperties().Where(p => p.PropertyType == typeof(string) && p.CanWrite))
                p.SetValue(item, typeof(T).Name + "." + p.Name, null);
            return item;
        }

        private static void AssertSameProperties<T>(T expected, T actual)
        {
            foreach (PropertyInfo p in typeof(T).GetProperties())
            {
                object e = p.GetValue(expected, null), a = p.GetValue(actual, null);
                // Strings are IEnumerable too, so they are left out here and compared with Equals.
                // Lists are compared element by element because two lists read separately are
                // different objects.
                if (e is System.Collections.IEnumerable && !(e is string))
                    Assert.Equal(((System.Collections.IEnumerable)e).Cast<object>(), ((System.Collections.IEnumerable)a).Cast<object>());
                else
                    Assert.True(Equals(e, a), string.Format("{0}.{1}: {2} <> {3}", typeof(T).Name, p.Name, e, a));
            }
        }

        /// <summary>
        /// every row of every table in General.db; the two columns that hold passwords encrypted with a random IV are left out
        /// </summary>
        private List<string> DumpTables()
        {
            List<string> rows = new List<string>();
            using (SQLiteConnection conn = new SQLiteConnection("Data Source=" + _data + "\\General.db;Version=3;"))
            {
                conn.Open();
                List<string> tables = new List<string>();
                // Sorts the table names so that both dumps list the tables in the same order.
                using (SQLiteCommand cmd = new SQLiteCommand("SELECT name FROM sqlite_master WHERE type = 'table' ORDER BY name;", conn))
                using (SQLiteDataReader r = cmd.ExecuteReader())
                    while (r.Read()) tables.Add(r.GetString(0));
                foreach (string table in tables)
                {
                    // Each row becomes "table: column=value | ...", in the order SQLite returns
                    // the rows. M_Key is dropped in every table, and Password only in
                    // EMailSetting.
                    using (SQLiteCommand cmd = new SQLiteCommand("SELECT * FROM " + table + ";", conn))
                    using (SQLiteDataReader r = cmd.ExecuteReader())
                        while (r.Read())
                            rows.Add(table + ": " + string.Join(" | ", Enumerable.Range(0, r.FieldCount)
                                .Where(i => r.GetName(i) != "M_Key" && !(table == "EMailSetting" && r.GetName(i) == "Password"))
                                .Select(i => r.GetName(i) + "=" + r.GetValue(i))));
                }
            }
            return rows;
        }

        private IEnumerable<string> DataFiles()
        {
            // The data files are the names CommDef.MigFiles lists, the same list the export test
            // sums to check the packed size.
            return CommDef.MigFiles.Select(f => _data + "\\" + f);
        }

        /// <summary>
        /// the data folder without the console's data files (and without a left-over unpack folder)
        /// </summary>
        private void EmptyDataFolder()
        {
            GC.Collect();
            GC.WaitForPendingFinalizers();
            // Deletes the SQLite journal as well, so a new General.db does not start next to a
            // stale journal.
            foreach (string f in DataFiles().Concat(new[] { _data + "\\General.db-journal" }).Where(File.Exists))
                File.Delete(f);
            // Removes a left-over unpack folder, so the checks that it is gone start without one.
            if (Directory.Exists(CommDef.MigTmpPath()))
                Directory.Delete(CommDef.MigTmpPath(), true);
        }

        #endregion
    }
}
