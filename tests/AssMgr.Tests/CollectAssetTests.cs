/*
 * Runs AssetInfo.GetAssetInfo on the machine the tests run on and checks what it reads into the
 * system configuration, hardware, software, hotfix and diagnostic lists. The argument to
 * GetAssetInfo decides whether diagnostics are read. The last test writes three temporary
 * uninstall entries under HKEY_LOCAL_MACHINE and removes them in a finally block, whatever the
 * assertions do.
 */
using System;
using System.Linq;
using AssColEng;
using CommLib;
using dBAccess;
using Microsoft.Win32;
using Xunit;

namespace AssMgr.Tests
{
    /// <summary>
    /// Collecting this machine's assets: AssetInfo.GetAssetInfo over the WMI stand-in and the registry
    /// </summary>
    public class CollectAssetTests
    {
        private const string Uninstall = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";

        [Fact]
        public void GetAssetInfo_WithDiagnostics_ReadsTheBiosTestResults()
        {
            AssetInfo asset = new AssetInfo(false);
            // Passing true makes GetAssetInfo read diagnostics as well. With false, as in the next
            // test, Diagnostics stays empty.
            asset.GetAssetInfo(true);

            Diagnostic diagnostic = Assert.Single(asset.Diagnostics);
            Assert.Equal("PASS", diagnostic.MEM);
            Assert.Equal("NOTCOMPLETE", diagnostic.HDDLong);
        }

        [Fact]
        public void GetAssetInfo_ReadsSystemHardwareAndFirstBootFromWmi()
        {
            AssetInfo asset = new AssetInfo(false);
            asset.GetAssetInfo(false);

            SysConfiguration sc = asset.SysConfiguration;
            Assert.Equal("Microsoft Windows 7 Professional", sc.osname);
            Assert.Equal(Environment.MachineName, sc.oscsname);
            Assert.Equal("OEM Notebook N4520", sc.csmodel);
            // Total physical memory is kept as a byte count in text form.
            Assert.Equal("8476246016", sc.cstotalphysicalmemory);
            Assert.Equal("2", sc.processornumberofcores);
            Assert.Equal("V1.12", sc.biossmbiosversion);
            Assert.Equal("ASSET-0042", sc.AssetTag);
            Assert.Equal(new DateTime(2014, 3, 15), sc.FirstBootTime);
            // FUB carries the same first boot time as the system configuration.
            Assert.Equal(new DateTime(2014, 3, 15), asset.FUB);

            Hardware hw = asset.Hardware;
            CPU cpu = Assert.Single(hw.cpus);
            Assert.Equal("x64", cpu.type);
            Assert.Equal("4", cpu.numberoflogicalprocessores);
            Assert.Equal(2, hw.rams.Count);
            // Disk size is in raw bytes here; the GB figures that the queries show are derived
            // from it.
            Assert.Equal("500105249280", Assert.Single(hw.hdds).size);
            // only physical adapters, typed LAN / WLAN
            Assert.Equal(new[] { "LAN", "WLAN" }, hw.networks.Select(n => n.type));
            Assert.Empty(hw.modems);
            Assert.Equal(new[] { "Intel(R) 8 Series Chipset Family SATA AHCI Controller", "Intel(R) 8 Series USB Enhanced Host Controller #1 - 9C26",
                                 "Intel(R) USB 3.0 eXtensible Host Controller" }, hw.chipsets.Select(c => c.name));
            Assert.Single(hw.bluetoothes);
            Assert.Equal(2, asset.Hotfixs.Count(h => h.publisher == "Microsoft Corporation" && h.id.StartsWith("KB")));
            Assert.Empty(asset.Diagnostics);
        }

        [Fact]
        public void SoftwareAndProgramUpdates_AreToldApartInTheUninstallEntries()
        {
            // The key names share a prefix, so the Single filters below can pick these entries out
            // from whatever the machine already has installed.
            string[] keys = { Uninstall + "\\AssMgrTest_App", Uninstall + "\\AssMgrTest_KB1", Uninstall + "\\AssMgrTest_Sys" };
            try
            {
                using (RegistryKey k = Registry.LocalMachine.CreateSubKey(keys[0]))
                {
                    k.SetValue("DisplayName", "AssMgrTest Viewer");
                    k.SetValue("Publisher", "Test Corp");
                    k.SetValue("DisplayVersion", "1.2");
                    k.SetValue("InstallDate", "20200102");
                }
                using (RegistryKey k = Registry.LocalMachine.CreateSubKey(keys[1]))
                {
                    k.SetValue("DisplayName", "Security Update for AssMgrTest Viewer (KB977)");
                    // ParentKeyName ties this entry to the application key, which makes it a
                    // program update rather than a software entry.
                    k.SetValue("ParentKeyName", "AssMgrTest_App");
                    k.SetValue("ParentDisplayName", "AssMgrTest Viewer");
                    k.SetValue("Publisher", "Test Corp");
                }
                using (RegistryKey k = Registry.LocalMachine.CreateSubKey(keys[2]))
                {
                    k.SetValue("DisplayName", "AssMgrTest Runtime");
                    // SystemComponent set to 1 keeps this entry out of Softwares. The Single below
                    // proves that neither it nor the update was listed.
                    k.SetValue("SystemComponent", 1);
                }

                AssetInfo asset = new AssetInfo(false);
                asset.GetAssetInfo(false);

                Software sw = Assert.Single(asset.Softwares, s => s.name.StartsWith("AssMgrTest"));
                Assert.Equal("AssMgrTest Viewer", sw.name);
                Assert.Equal("1.2", sw.version);
                // An update's description is its parent's display name, and its KB number is taken
                // from the parentheses in its own display name.
                Hotfix hf = Assert.Single(asset.Hotfixs, h => h.description == "AssMgrTest Viewer");
                Assert.Equal("KB977", hf.kbnumber);
            }
            finally
            {
                foreach (string k in keys)
                {
                    // With false, DeleteSubKeyTree does not throw when a key was never created, so
                    // cleanup still works after an early failure.
                    Registry.LocalMachine.DeleteSubKeyTree(k, false);
                }
            }
        }
    }
}
