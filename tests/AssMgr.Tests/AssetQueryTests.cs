/*
 * Checks what the asset managers return for the two agents seeded in General.db. xUnit builds a
 * new instance for each test, so every test starts from a freshly seeded database, and the
 * fixture's Dispose clears it afterwards. Each sub-manager is taken from the one IAssMgr by
 * passing the fixture's database folder.
 */
using System.Collections.Generic;
using System.Linq;
using CommLib;
using Xunit;

namespace AssMgr.Tests
{
    /// <summary>
    /// Query assets through AssMgrFactory.CreateAssMgr(), as the console's asset views do
    /// </summary>
    public class AssetQueryTests : GeneralDbFixture
    {
        private readonly IAssMgr _mgr;

        public AssetQueryTests()
        {
            Seed();
            _mgr = new AssMgrFactory().CreateAssMgr();
        }

        [Fact]
        public void SystemInfoSoftwareAndHotfix_ComeWithComputerAndGroupNames()
        {
            List<AssSystemInfo> sys = _mgr.GetSysInfoAssMgr(_dbPath).Query();
            AssSystemInfo nb = sys.Single(s => s.UUID == UUID1);
            Assert.Equal("NB-0001", nb.ComputerName);
            Assert.Equal("Sales", nb.GroupName);
            Assert.Equal("OEM Notebook N4520", nb.Model);
            Assert.Equal("Insyde Corp. V1.12, 20140108000000.000000+000", nb.BIOS);
            // Agent 2 was never added to a group, so its group name comes back as an empty string,
            // not null.
            Assert.Equal(string.Empty, sys.Single(s => s.UUID == UUID2).GroupName);

            List<AssSoftware> office = _mgr.GetSoftwareAssMgr(_dbPath).Query("Microsoft Corporation", "Microsoft Office 2010");
            // Both agents were seeded with this program, so the publisher-and-name query gives one
            // row per computer.
            Assert.Equal(new[] { "NB-0001", "PC-0002" }, office.Select(s => s.ComputerName).OrderBy(n => n));

            // The lower-case argument still finds the program added for agent 1 in Seed, so this
            // match ignores case. Agent 1 is in Sales, so the row carries that group.
            List<AssHotfix> officeFixes = _mgr.GetHotfixAssMgr(_dbPath).Query("microsoft office 2010");
            AssHotfix fix = Assert.Single(officeFixes);
            Assert.Equal("Sales", fix.GroupName);
            // The results for the two program names are merged, and Distinct keeps a hotfix name
            // returned by both queries from being counted twice.
            Assert.Equal(new[] { "KB2533552", "KB2862330" }, _mgr.GetHotfixAssMgr(_dbPath).Query("Update").Concat(_mgr.GetHotfixAssMgr(_dbPath).Query("Security Update"))
                                                                  .Select(h => h.HotfixName).Distinct().OrderBy(n => n));
        }

        [Fact]
        public void EachHardwareKind_IsListedPerComputer()
        {
            Assert.Equal(2, _mgr.GetHWCPUAssMgr(_dbPath).Query().Count);
            List<AssHWRAM> ram = _mgr.GetHWRAMAssMgr(_dbPath).Query();
            Assert.Equal("8", ram.Single(r => r.UUID == UUID1).TotalSizeGB);        // two 4 GB modules, in GB
            Assert.Equal("2", ram.Single(r => r.UUID == UUID1).Slot);
            // Agent 2 was seeded with no VGA, optical drive, battery, Bluetooth, chipset or sound
            // device, so these lists hold only agent 1's collected devices.
            Assert.Single(_mgr.GetHWVGAAssMgr(_dbPath).Query());
            // The collected disk is 500105249280 bytes. Divided by 1024^3 that is about 465.76,
            // and the GB column shows 465, so the fraction is dropped.
            Assert.Equal("465", _mgr.GetHWHDDAssMgr(_dbPath).Query().Single(h => h.UUID == UUID1).SizeGB);
            Assert.Single(_mgr.GetHWODDAssMgr(_dbPath).Query());
            // The two adapters collected for agent 1, LAN and WLAN, plus the two added for agent
            // 2.
            Assert.Equal(4, _mgr.GetHWNetworkAssMgr(_dbPath).Query().Count);
            Assert.Equal("COM3", Assert.Single(_mgr.GetHWModemAssMgr(_dbPath).Query()).ModemPort);
            Assert.Equal("AS10D31", Assert.Single(_mgr.GetHWBatteryAssMgr(_dbPath).Query()).Name);
            Assert.Equal("Intel(R) Wireless Bluetooth(R)", Assert.Single(_mgr.GetHWBluetoothAssMgr(_dbPath).Query()).Name);
            Assert.Equal(3, _mgr.GetHWChipsetAssMgr(_dbPath).Query().Count);
            Assert.Equal("Realtek", Assert.Single(_mgr.GetHWSoundDeviceAssMgr(_dbPath).Query()).Manufacturer);
            Assert.Equal("9.0.2", Assert.Single(_mgr.GetHWIntelAMTAssMgr(_dbPath).Query()).Version);
        }

        [Fact]
        public void SearchConditionsSortAndDistinctLists()
        {
            // HDD size in GB, conditions applied one after the other
            List<AssHWHDD> big = _mgr.GetHWHDDAssMgr(_dbPath).Query(new List<SearchCondition>
            {
                new SearchCondition { strConditionField = AssHardwareHDDSortCriterion.Size.ToString(), eCondition = SearchConditionType.LargeAndEqual, strConditionData = "1000" },
            });
            // Agent 2's disk is 2000398934016 bytes, about 1863 GB, so only it reaches 1000. Agent
            // 1's 465 GB does not.
            Assert.Equal(UUID2, Assert.Single(big).UUID);
            // Agent 1's disk passes the size condition but is not SCSI, and agent 2's is SCSI but
            // too large. The empty result shows that every condition must hold.
            Assert.Empty(_mgr.GetHWHDDAssMgr(_dbPath).Query(new List<SearchCondition>
            {
                new SearchCondition { strConditionField = AssHardwareHDDSortCriterion.Size.ToString(), eCondition = SearchConditionType.LessAndEqual, strConditionData = "500" },
                new SearchCondition { strConditionField = AssHardwareHDDSortCriterion.Type.ToString(), eCondition = SearchConditionType.Equal, strConditionData = "SCSI" },
            }));

            // network kinds
            IHWNetworkAssMgr net = _mgr.GetHWNetworkAssMgr(_dbPath);
            Assert.Equal("Intel(R) Dual Band Wireless-AC 7260", Assert.Single(net.Query(NetworkAdapterType.WLAN)).Name);
            Assert.Equal(new List<string> { "Huawei" }, net.GetAllManufacturer(NetworkAdapterType.MobileBroadband));
            Assert.Equal(new List<string> { "LAN", CommDef.MobileBroanbandString, "WLAN" }, net.GetAllType());

            // distinct value lists
            Assert.Equal(new List<string> { "Igor Pavlov", "Microsoft Corporation" }, _mgr.GetSoftwareAssMgr(_dbPath).GetAllSoftwarePublisher());
            Assert.Equal(new List<string> { "AuthenticAMD", "GenuineIntel" }, _mgr.GetHWCPUAssMgr(_dbPath).GetAllManufacturer());
            // The expected list is sorted here, so the test holds whichever model name sorts
            // first.
            Assert.Equal(new List<string> { "OEM Notebook N4520", "Desktop D10" }.OrderBy(s => s).ToList(),
                         _mgr.GetSysInfoAssMgr(_dbPath).GetAllChoose(AssInfoConst.AssSysInfoCondition.Model));

            // sorts on the renamed criteria
            List<AssSoftware> sw = _mgr.GetSoftwareAssMgr(_dbPath).Query();
            sw.Sort(new AssSoftwareComparer<AssSoftware>(AssSoftwareSortCriterion.SoftwareName));
            // A name starting with a digit sorts ahead of the names that start with letters.
            Assert.Equal("7-Zip 9.20", sw[0].softwarename);
            List<AssHWCPU> cpu = _mgr.GetHWCPUAssMgr(_dbPath).Query();
            cpu.Sort(new AssHWCPUComparer<AssHWCPU>(AssHardwareCPUSortCriterion.CPUName));
            Assert.Equal("AMD A10-7850K", cpu[0].Name);
        }
    }
}
