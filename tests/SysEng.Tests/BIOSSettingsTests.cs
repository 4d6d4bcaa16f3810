using System.Collections.Generic;
using CommLib;
using Xunit;

namespace SysEng.Tests
{
    /// <summary>
    /// The BIOS of the WMI stand-in starts without passwords (Data\root_WMI.xml); its state lasts for the test process.
    /// </summary>
    public class BIOSSettingsTests
    {
        private const string Supervisor = "Sup3rvisor";

        private static BIOSSettings BiosWithSupervisorPassword()
        {
            BIOSSettings bios = BIOSSettings.GetInstance(false);
            bool exists = false;
            Assert.True(bios.CheckPasswordExistence(PasswordType.Administrator, ref exists));
            if (!exists)
            {
                Assert.True(bios.SetPassword(PasswordType.Administrator, "", Supervisor));
            }
            return bios;
        }

        [Fact]
        public void PasswordsAreSetAndChecked()
        {
            BIOSSettings bios = BiosWithSupervisorPassword();
            bool exists = false, same = false;

            Assert.True(bios.CheckPasswordExistence(PasswordType.Administrator, ref exists));
            Assert.True(exists);
            Assert.True(bios.CheckPassword(PasswordType.Administrator, Supervisor, ref same));
            Assert.True(same);
            Assert.True(bios.CheckPassword(PasswordType.Administrator, "guess", ref same));
            Assert.False(same);

            Assert.False(bios.SetPassword(PasswordType.Administrator, "guess", "Takeover1"));
            Assert.True(bios.CheckPassword(PasswordType.Administrator, Supervisor, ref same));
            Assert.True(same);
        }

        [Fact]
        public void AssetTagNeedsTheSupervisorPassword()
        {
            BIOSSettings bios = BiosWithSupervisorPassword();
            string tag = "";

            Assert.False(bios.SetAssetTag("wrong", "STOLEN"));
            Assert.True(bios.SetAssetTag(Supervisor, "OMC-000123"));

            Assert.True(bios.GetAssetTag(ref tag));
            Assert.Equal("OMC-000123", tag);
        }

        [Fact]
        public void BootSequenceIsSetAndRead()
        {
            BIOSSettings bios = BiosWithSupervisorPassword();
            List<BootSeqDev> order = new List<BootSeqDev> { BootSeqDev.USBKey, BootSeqDev.CDROM, BootSeqDev.PrimaryMaster, BootSeqDev.Ethernet0 };

            Assert.False(bios.SetBootSequence("wrong", new List<BootSeqDev> { BootSeqDev.Ethernet0 }));
            Assert.True(bios.SetBootSequence(Supervisor, order));

            List<BootSeqDev> read = new List<BootSeqDev>();
            Assert.True(bios.GetBootSequence(ref read));
            Assert.Equal(order, read);

            order = new List<BootSeqDev> { BootSeqDev.SecondaryMaster, BootSeqDev.SCSIAdapter1, BootSeqDev.CDROM };
            Assert.True(bios.SetBootSequence(Supervisor, order));
            Assert.True(bios.GetBootSequence(ref read));
            Assert.Equal(order, read);
        }

        [Fact]
        public void DevicePortsAreDisabledAndEnabled()
        {
            BIOSSettings bios = BiosWithSupervisorPassword();
            BIOSSettings.DevicePortState state = BIOSSettings.DevicePortState.Enable, locked = BIOSSettings.DevicePortState.Disable;

            Assert.False(bios.SetDevicePortState("wrong", BIOSSettings.DeviceID.BlueTooth, false, false, true));
            Assert.True(bios.SetDevicePortState(Supervisor, BIOSSettings.DeviceID.BlueTooth, false, false, true));
            Assert.True(bios.GetDevicePortState(BIOSSettings.DeviceID.BlueTooth, ref state, ref locked));
            Assert.Equal(BIOSSettings.DevicePortState.Disable, state);

            Assert.True(bios.SetDevicePortState(Supervisor, BIOSSettings.DeviceID.BlueTooth, true, false, true));
            Assert.True(bios.GetDevicePortState(BIOSSettings.DeviceID.BlueTooth, ref state, ref locked));
            Assert.Equal(BIOSSettings.DevicePortState.Enable, state);

            Assert.True(bios.GetDevicePortState(BIOSSettings.DeviceID.ThreeG, ref state, ref locked));
            Assert.Equal(BIOSSettings.DevicePortState.NotExist, state);
        }
    }
}
