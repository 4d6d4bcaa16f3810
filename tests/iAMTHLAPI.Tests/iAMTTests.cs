/*
 * Checks that iAMT, when pointed at the local address, reads the version and the inventory. It
 * also checks that a wrong password leaves the object uninitialized with no CPUs. The assembly
 * attribute runs these tests one at a time.
 */
using iAMTHLAPI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace iAMTHLAPI.Tests
{
    public class iAMTTests
    {
        // The AMT stand-in serves this machine (127.0.0.1) with the credentials in its AMTInventory.xml.
        [Fact]
        public void ReadsVersionAndInventoryOfTheMachine()
        {
            iAMT amt = new iAMT("127.0.0.1", "admin", "P@ssw0rd");

            Assert.True(amt.IsInitialized);
            // The version is joined as major.minor, so 6 and 2 give "6.2".
            Assert.Equal("6.2", amt.MajorVersion + "." + amt.MinorVersion);
            Assert.Equal("Veriton M6630G", amt.ComputerSystem.Product);
            Assert.Equal(CPU.ProcessorStatus.Enabled, amt.CPUs[0].Status);
            Assert.Equal(CPU.ProcessorFamily.Intel_Core2_Quad_processor, amt.CPUs[0].Family);
            Assert.Equal(MemoryModule.MemoryType.DDR3, amt.MemoryModules[0].Type);
            Assert.Equal(MemoryModule.FormFactorEnum.DIMM, amt.MemoryModules[0].FormFactor);
            Assert.Equal(Sensor.SensorTypeEnum.Temperature, amt.Sensors[0].SensorType);
            Assert.Equal(3, amt.Sensors[0].PossibleStates.Count);
            Assert.Equal("P01-A2", amt.BIOSesInfo[0].Version);
            Assert.Equal("BB1425000001", amt.BaseBoards[0].SerialNumber);
            // The UL suffix makes the expected value a ulong, so Assert.Equal compares values of
            // the same type.
            Assert.Equal(2400UL, amt.Fans[0].DesiredSpeed);
        }

        [Fact]
        public void WrongCredentialsLeaveItUninitialized()
        {
            iAMT amt = new iAMT("127.0.0.1", "admin", "wrong");

            Assert.False(amt.IsInitialized);
            // This needs CPUs to be an empty collection, not null, when initialization fails.
            Assert.Empty(amt.CPUs);
        }
    }
}
