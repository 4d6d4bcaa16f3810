/*
 * Gives each test instance a General.db of its own in the folder AssMgr reads from. The
 * constructor records which folders it has to create, creates them and sets any existing
 * General.db aside. Seed fills the database with two agents. Dispose deletes the test database and
 * log files, moves the saved database back and removes the created folders once they are empty.
 * All tests share this one file, which is why the assembly turns off parallel test runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using AssColEng;
using CommLib;
using dBAccess;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace AssMgr.Tests
{
    /// <summary>
    /// A General.db in CommDef.DBPath() (where AssMgr reads group names and exports from), filled through dBAccess as the
    /// service fills it from an agent's asset file; a General.db already there is set aside and put back afterwards.
    /// </summary>
    public abstract class GeneralDbFixture : IDisposable
    {
        protected const string UUID1 = "4C4C4544-0046-3510-8048-B4C04F4E4D32";
        protected const string UUID2 = "11111111-2222-3333-4444-555555555555";

        protected readonly string _dbPath = CommDef.DBPath();
        private readonly List<string> _createdFolders = new List<string>();
        private readonly string _backup;

        protected GeneralDbFixture()
        {
            // Backslashes are first turned into this platform's separator. The loop then walks up
            // to the first existing folder, recording each missing one deepest first. With only X
            // existing and the path X\B\C, the list is X\B\C, then X\B, which is the order Dispose
            // deletes them in.
            for (string dir = _dbPath.Replace('\\', Path.DirectorySeparatorChar); !Directory.Exists(dir); dir = Path.GetDirectoryName(dir))
            {
                _createdFolders.Add(dir);
            }
            Directory.CreateDirectory(_dbPath);
            string db = Path.Combine(_dbPath, "General.db");
            _backup = db + ".assmgrtests";
            if (File.Exists(_backup))
            {
                File.Delete(db);    // an interrupted run left its own General.db in front of the one set aside
            }
            else if (File.Exists(db))
            {
                // Otherwise the existing General.db is moved aside under the .assmgrtests name,
                // and Dispose moves it back.
                File.Move(db, _backup);
            }
        }

        public virtual void Dispose()
        {
            // Runs pending finalizers first, so objects the test dropped can let go of General.db
            // before it is deleted.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            string db = Path.Combine(_dbPath, "General.db");
            File.Delete(db);
            foreach (string log in new[] { "AssMgr.txt", "AssReport12.txt", "XMLParser.txt" })
            {
                // The per-user log files in the database folder are removed along with the
                // database.
                File.Delete(_dbPath + "\\" + Environment.UserName + "_" + log);
            }
            if (File.Exists(_backup))
            {
                File.Move(_backup, db);
            }
            foreach (string dir in _createdFolders)
            {
                // A created folder is removed only when it is empty. Going deepest first lets a
                // parent become empty once its child is gone.
                if (Directory.GetFileSystemEntries(dir).Length == 0)
                {
                    Directory.Delete(dir);
                }
            }
        }

        /// <summary>
        /// agent 1: this machine collected through the WMI stand-in, in group "Sales";
        /// agent 2: a desktop with hand-made assets, not grouped
        /// </summary>
        protected void Seed()
        {
            IAgentMgr agents = BRAVATRAFactory.CreateAgentMgr(_dbPath);
            agents.AddAgent(new AgentInfo(UUID1, "B8:88:E3:9A:31:0C", "NB-0001"));
            agents.AddAgent(new AgentInfo(UUID2, "00:11:22:33:44:55", "PC-0002"));
            agents.CreateGroup("Sales");
            // Only agent 1 joins Sales, so agent 2's group name stays empty in queries.
            agents.AddToGroup(UUID1, "Sales");

            AssetInfo asset = new AssetInfo(false);
            // Agent 1's assets are what the collector reads from this machine, plus one program
            // and one update added by hand.
            asset.GetAssetInfo(false);
            asset.Softwares.Add(new Software("Microsoft Office 2010", "Microsoft Corporation", "14.0.4763", "20140320"));
            asset.Hotfixs.Add(new Hotfix("Microsoft Office 2010", "Security Update for Microsoft Office 2010 (KB2553)", "20140401", "Microsoft Corporation"));
            SaveAsService(UUID1, asset);

            // GetAssetInfo is not called for agent 2; its assets are the ones set below.
            AssetInfo desktop = new AssetInfo(false);
            desktop.SysConfiguration.osname = "Microsoft Windows 8.1 Pro";
            desktop.SysConfiguration.csmodel = "Desktop D10";
            desktop.SysConfiguration.csmanufacturer = "Other Inc.";
            desktop.Softwares.Add(new Software("7-Zip 9.20", "Igor Pavlov", "9.20", "20150101"));
            desktop.Softwares.Add(new Software("Microsoft Office 2010", "Microsoft Corporation", "14.0.4763", "20150102"));
            desktop.Hotfixs.Add(new Hotfix("Update", "KB2533552", "1/5/2015", "Microsoft Corporation"));
            desktop.Hardware.cpus.Add(new CPU("AMD A10-7850K", "178BFBFF00630F01", "x64", "AuthenticAMD", "3700", "4", "4"));
            desktop.Hardware.rams.Add(new RAM("17179869184", "HX318C10F", "0001", "1866"));
            desktop.Hardware.hdds.Add(new HDD("WDC WD2003FZEX", "WD-1", "2000398934016", "SCSI"));
            desktop.Hardware.networks.Add(new NETWORK("Realtek PCIe GBE Family Controller", "00:11:22:33:44:55", "Realtek", "LAN"));
            desktop.Hardware.networks.Add(new NETWORK("Huawei Mobile Broadband", "02:50:F3:00:00:00", "Huawei", CommDef.MobileBroanbandString));
            desktop.Hardware.modems.Add(new MODEM("Conexant HDA D330 MDC V.92 Modem", "COM3", "Conexant"));
            desktop.Hardware.intelamts.Add(new INTELAMT("admin", "P@ssw0rd", "9.0.2"));
            SaveAsService(UUID2, desktop);
        }

        /// <summary>
        /// Writes an agent's assets in four inserts: software, hotfixes, system configuration and
        /// hardware. The list inserts take a ref List, so each list goes through a local variable,
        /// and the single configuration is wrapped in a one-item list.
        /// </summary>
        private void SaveAsService(string uuid, AssetInfo assetInfo)
        {
            List<Software> liSw = assetInfo.Softwares;
            BRAVATRAFactory.CreateSoftware(_dbPath, uuid).Insert(ref liSw);
            List<Hotfix> liHF = assetInfo.Hotfixs;
            BRAVATRAFactory.CreateHotfix(_dbPath, uuid).Insert(ref liHF);
            List<SysConfiguration> liSyscfg = new List<SysConfiguration> { assetInfo.SysConfiguration };
            BRAVATRAFactory.CreateSysConfiguration(_dbPath, uuid).Insert(ref liSyscfg);
            BRAVATRAFactory.CreateHardwareMgr(_dbPath, uuid).Insert(assetInfo.Hardware);
        }
    }
}
