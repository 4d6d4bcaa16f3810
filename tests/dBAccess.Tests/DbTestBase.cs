/*
 * Gives each test its own empty temporary data folder and a set of helpers that use that folder as
 * the data path. One helper creates an agent manager and another builds agents with fixed times.
 * Others build data objects whose string properties each carry a distinct value, seed one agent's
 * assets through the factories, and count those assets back. xUnit creates a derived test class
 * for each test and calls Dispose after it, so a test sees only what it wrote itself. The assembly
 * attribute runs tests one at a time. A test normally calls SeedAssets and then AssetCount with
 * the same uuid so that both reach the same folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using dBAccess;
using Xunit;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace dBAccess.Tests
{
    /// <summary>
    /// Each test gets its own empty data folder, handed to the factories as the programs hand CommDef.DBPath().
    /// </summary>
    public abstract class DbTestBase : IDisposable
    {
        protected readonly string _dir;

        protected DbTestBase()
        {
            // The "N" format writes the Guid as 32 hex digits without hyphens, so every test gets
            // a folder name of its own.
            _dir = Path.Combine(Path.GetTempPath(), "dBAccessTests_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            // Objects from the test that are only waiting for finalization are finalized here,
            // before the folder is deleted.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            // Only IOException is swallowed, so a folder still in use is left behind instead of
            // failing the test; other exceptions still propagate.
            try { Directory.Delete(_dir, true); } catch (IOException) { }
        }

        protected IAgentMgr AgentMgr()
        {
            return BRAVATRAFactory.CreateAgentMgr(_dir);
        }

        protected static AgentInfo NewAgent(string uuid, string name)
        {
            // The MAC ends with the last two characters of the uuid, so "agent07" gives
            // "00-11-22-33-44-07"; a uuid shorter than two characters makes Substring throw. The
            // fixed times keep round-trip comparisons deterministic.
            return new AgentInfo(uuid, "00-11-22-33-44-" + uuid.Substring(uuid.Length - 2), name,
                new DateTime(2020, 1, 2, 3, 4, 5), new DateTime(2020, 1, 2, 6, 7, 8), "user_" + name);
        }

        /// <summary>
        /// a data object with every writable string property set to a value of its own ("name#tag", "mac#tag", ...)
        /// </summary>
        protected static T Filled<T>(string tag) where T : new()
        {
            T item = new T();
            // Only writable string properties are set; properties of other types keep their
            // defaults.
            foreach (PropertyInfo p in typeof(T).GetProperties().Where(p => p.PropertyType == typeof(string) && p.CanWrite))
            {
                // With tag "u1", a property named name gets "name#u1", so a value that ends up in
                // the wrong column is caught.
                p.SetValue(item, p.Name + "#" + tag, null);
            }
            return item;
        }

        protected static void AssertSameStrings<T>(T expected, T actual)
        {
            // Read-only string properties are compared too, not only the ones Filled sets.
            foreach (PropertyInfo p in typeof(T).GetProperties().Where(p => p.PropertyType == typeof(string)))
            {
                Assert.Equal(p.GetValue(expected, null), p.GetValue(actual, null));
            }
        }

        /// <summary>
        /// Each of the twelve lists gets one item, all with the same tag.
        /// </summary>
        protected static Hardware FilledHardware(string tag)
        {
            Hardware hw = new Hardware();
            hw.cpus.Add(Filled<CPU>(tag));
            hw.rams.Add(Filled<RAM>(tag));
            hw.vgas.Add(Filled<VGA>(tag));
            hw.hdds.Add(Filled<HDD>(tag));
            hw.odds.Add(Filled<ODD>(tag));
            hw.networks.Add(Filled<NETWORK>(tag));
            hw.modems.Add(Filled<MODEM>(tag));
            hw.batterys.Add(Filled<BATTERY>(tag));
            hw.bluetoothes.Add(Filled<BLUETOOTH>(tag));
            hw.chipsets.Add(Filled<CHIPSET>(tag));
            hw.sounddeices.Add(Filled<SOUNDDEVICE>(tag));
            hw.intelamts.Add(Filled<INTELAMT>(tag));
            return hw;
        }

        /// <summary>
        /// system configuration, software, hotfix and the twelve hardware lists of one agent
        /// </summary>
        protected void SeedAssets(string uuid)
        {
            List<SysConfiguration> listSc = new List<SysConfiguration> { Filled<SysConfiguration>(uuid) };
            BRAVATRAFactory.CreateSysConfiguration(_dir, uuid).Insert(ref listSc);
            List<Software> listSw = new List<Software> { Filled<Software>(uuid) };
            BRAVATRAFactory.CreateSoftware(_dir, uuid).Insert(ref listSw);
            List<Hotfix> listHf = new List<Hotfix> { Filled<Hotfix>(uuid) };
            BRAVATRAFactory.CreateHotfix(_dir, uuid).Insert(ref listHf);
            BRAVATRAFactory.CreateHardwareMgr(_dir, uuid).Insert(FilledHardware(uuid));
        }

        /// <summary>
        /// how many asset rows one agent has (system configuration, software, hotfix and hardware rows)
        /// </summary>
        protected int AssetCount(string uuid)
        {
            List<SysConfiguration> listSc = new List<SysConfiguration>();
            BRAVATRAFactory.CreateSysConfiguration(_dir, uuid).GetSysConfigurations(ref listSc);
            List<Software> listSw = new List<Software>();
            BRAVATRAFactory.CreateSoftware(_dir, uuid).GetSoftwares(ref listSw);
            List<Hotfix> listHf = new List<Hotfix>();
            BRAVATRAFactory.CreateHotfix(_dir, uuid).GetHotFixes(ref listHf);
            Hardware hw = new Hardware();
            BRAVATRAFactory.CreateHardwareMgr(_dir, uuid).Gets(ref hw);
            // After one SeedAssets on a fresh folder, this is 15 if each inserted item reads back
            // as one row (3 lists plus 12 hardware lists).
            return listSc.Count + listSw.Count + listHf.Count
                + hw.cpus.Count + hw.rams.Count + hw.vgas.Count + hw.hdds.Count + hw.odds.Count + hw.networks.Count
                + hw.modems.Count + hw.batterys.Count + hw.bluetoothes.Count + hw.chipsets.Count + hw.sounddeices.Count + hw.intelamts.Count;
        }
    }
}
