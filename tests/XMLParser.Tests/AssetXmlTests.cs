/*
 * Sends an asset record through XMLParserEng and back. One item of each kind is filled in, saved
 * as XML in the temp folder, read back and saved again, and the two files must match text for
 * text. Reading a name that was never written must report failure.
 */
using System;
using System.IO;
using AssColEng;
using dBAccess;
using XMLParser;
using Xunit;

namespace XMLParser.Tests
{
    public class AssetXmlTests : TempFolder
    {
        [Fact]
        public void SavedAssetReadsBackEqual()
        {
            AssetInfo asset = new AssetInfo(false);
            asset.Softwares.Add(new Software("Office", "Contoso", "16.0", "20180306"));
            asset.Hotfixs.Add(new Hotfix("Security Update", "KB123456", "20180307", "Microsoft"));
            asset.Diagnostics.Add(new Diagnostic("HDD", "Pass", "Pass", "Fail"));
            asset.SWDeployment.Add(new SWDeployment("Pkg1", "OK"));
            asset.SysConfiguration.osname = "Windows 10";
            asset.SysConfiguration.SerialNumber = "SN-42";
            asset.SysConfiguration.FirstBootTime = new DateTime(2017, 12, 24);
            asset.Hardware.cpus.Add(new CPU("i7", "BFEBFBFF", "x64", "Intel", "3400", "4", "8"));
            asset.Hardware.vgas.Add(new VGA("GPU", "NVIDIA", "4096"));
            asset.Hardware.hdds.Add(new HDD("Disk0", "WD-1", "500", "SATA"));
            asset.Hardware.networks.Add(new NETWORK("Eth", "00:11:22:33:44:55", "Realtek", "Ethernet"));
            XMLParserEng eng = new XMLParserEng(false);

            // SaveAssetInfo takes a folder and a name without extension; the file is written as
            // name plus ".xml", which is the path the comparison below reads.
            Assert.True(eng.SaveAssetInfo(Dir, "saved", asset));
            AssetInfo read = new AssetInfo(false);
            // read is passed by ref and filled in place; the bool result tells whether the read
            // worked.
            Assert.True(eng.ReadAssetInfo(Dir, "saved", ref read));

            Assert.Equal("Office", read.Softwares[0].name);
            Assert.Equal("KB123456", read.Hotfixs[0].id);
            Assert.Equal("NVIDIA", read.Hardware.vgas[0].adaptercompatibility);
            Assert.Equal(new DateTime(2017, 12, 24), read.SysConfiguration.FirstBootTime);
            // everything saved comes back: saving what was read gives the same file
            Assert.True(eng.SaveAssetInfo(Dir, "again", read));
            // The spot checks above cover only a few fields. Matching files cover the rest,
            // because a field lost on read would be missing from the second save.
            Assert.Equal(File.ReadAllText(Path.Combine(Dir, "saved.xml")), File.ReadAllText(Path.Combine(Dir, "again.xml")));
        }

        [Fact]
        public void ReadingAMissingFileFails()
        {
            AssetInfo read = new AssetInfo(false);
            // This fresh folder has no missing.xml, so the read returns false.
            Assert.False(new XMLParserEng(false).ReadAssetInfo(Dir, "missing", ref read));
        }
    }
}
