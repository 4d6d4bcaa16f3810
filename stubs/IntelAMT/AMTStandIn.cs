// Stand-in for the Intel AMT SDK (Intel.Manageability, HLAPI): the members iAMTHLAPI calls. It talks to no firmware;
// it serves one machine's AMT version and hardware inventory from AMTInventory.xml in the program's folder and refuses
// a host or digest credentials that don't match that file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Intel.Manageability.Exceptions;
using Intel.Manageability.HardwareAssets;

namespace Intel.Manageability
{
    public class ConnectionInfo
    {
        public enum AuthMethod { Digest, Kerberos }

        /// <summary>
        /// Secure and Certificate are kept but Create never reads them, so this stub does the same
        /// file lookup either way, whereas the SDK connects over TLS when secure is true; proxy and
        /// redirectionProxy are dropped.
        /// </summary>
        public ConnectionInfo(string host, string userName, string password, bool secure, string certificate,
                              AuthMethod auth, object proxy, object redirectionProxy)
        {
            Host = host;
            UserName = userName;
            Password = password;
            Secure = secure;
            Certificate = certificate;
            Auth = auth;
        }

        public string Host { get; private set; }
        public string UserName { get; private set; }
        public string Password { get; private set; }
        public bool Secure { get; private set; }
        public string Certificate { get; private set; }
        public AuthMethod Auth { get; private set; }
    }

    public interface IAMTInstance
    {
        int MajorVersion { get; }
        int MinorVersion { get; }
        HardwareAsset HardwareAsset { get; }
    }

    /// <summary>
    /// One AMT machine as the data file describes it.
    /// </summary>
    [XmlRoot("AMTMachine")]
    public class AMTMachine : IAMTInstance
    {
        [XmlAttribute] public string Host { get; set; }
        [XmlAttribute] public string UserName { get; set; }
        [XmlAttribute] public string Password { get; set; }
        [XmlAttribute] public int MajorVersion { get; set; }
        [XmlAttribute] public int MinorVersion { get; set; }
        public HardwareAsset HardwareAsset { get; set; }
    }

    public static class AMTInstanceFactory
    {
        public const string DataFile = "AMTInventory.xml";

        public static IAMTInstance Create(ConnectionInfo connection)
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, DataFile);
            AMTMachine machine;
            try
            {
                using (FileStream fs = File.OpenRead(path))
                {
                    machine = (AMTMachine)new XmlSerializer(typeof(AMTMachine)).Deserialize(fs);
                }
            }
            catch (Exception ex)
            {
                throw new ManageabilityException("AMT inventory not readable: " + ex.Message, ex);
            }
            // Hosts match as text only (ordinal, case-insensitive), so a machine's name and its IP
            // address count as different hosts here, where the SDK would reach the same AMT either
            // way.
            if (!string.Equals(machine.Host, connection.Host, StringComparison.OrdinalIgnoreCase))
            {
                throw new ManageabilityException("Cannot connect to Intel AMT on " + connection.Host);
            }
            // Kerberos is refused here whatever the credentials, although the SDK can authenticate
            // with Kerberos; the digest user name and password must equal the file's exactly, case
            // included.
            if (connection.Auth != ConnectionInfo.AuthMethod.Digest ||
                machine.UserName != connection.UserName || machine.Password != connection.Password)
            {
                throw new ManageabilityException("Unauthorized: wrong user name or password for " + connection.Host);
            }
            return machine;
        }
    }
}

namespace Intel.Manageability.Exceptions
{
    public class ManageabilityException : Exception
    {
        public ManageabilityException(string message) : base(message) { }
        public ManageabilityException(string message, Exception inner) : base(message, inner) { }
    }
}

namespace Intel.Manageability.HardwareAssets
{
    public class HardwareAsset
    {
        public ComputerSystem ComputerSystem { get; set; }
        public List<Processor> CPUs { get; set; }
        public List<BIOSInfo> BIOSesInfo { get; set; }
        public List<MemoryModule> MemoryModules { get; set; }
        public List<BaseBoard> BaseBoards { get; set; }
        public List<Fan> Fans { get; set; }
        public List<Sensor> Sensors { get; set; }
    }

    public class ComputerSystem
    {
        public string Manufacturer { get; set; }
        public string Product { get; set; }
        public string SerialNumber { get; set; }
        public Guid UUID { get; set; }
        public string Version { get; set; }
    }

    public class Processor
    {
        public enum StatusEnum { Unknown = 0, Enabled = 1, DisabledByUser = 2, DisabledByBIOS = 3, Idle = 4, Other = 5 };
        public enum UpgradeEnum { None = 0, Other = 1, Unknown = 2, DaughterBoard = 3, Replacement_Piggyback = 4, LIF_Socket = 5, ZIF_Socket = 6, Slot_1 = 7, Slot_2 = 8, Slot_A = 9, Slot_M = 10, Socket_370_Pin = 11, Socket_423 = 12, Socket_A = 13, Socket_478 = 14, Socket_754 = 15, Socket_939 = 16, Socket_940 = 17, Socket_mPGA604 = 18, Socket_LGA771 = 19, Socket_LGA775 = 20, Socket_S1 = 21, Socket_AM2 = 22, Socket_F = 23 };
        public enum FamilyEnum { Unknown = 0, Other = 1, Celeron = 2, Dual_Core_Intel_Xeon_processor_3000_Series = 3, Dual_Core_Intel_Xeon_processor_5000_Series = 4, Dual_Core_Intel_Xeon_processor_5100_Series = 5, Dual_Core_Intel_Xeon_processor_7100_Series = 6, Dual_Core_Intel_Xeon_processor_LV = 7, Dual_Core_Intel_Xeon_processor_ULV = 8, Intel_6x86 = 9, Intel_80286 = 10, Intel_80287 = 11, Intel_80386 = 12, Intel_80387 = 13, Intel_80486 = 14, Intel_80487 = 15, Intel_8086 = 16, Intel_8087 = 17, Intel_Atom_processor = 18, Intel_Celeron_D_processor = 19, Intel_Celeron_M_processor = 20, Intel_Core2_Duo_Processor = 21, Intel_Core2_Duo_mobile_processor = 22, Intel_Core2_Extreme_mobile_processor = 23, Intel_Core2_Extreme_processor = 24, Intel_Core2_Quad_processor = 25, Intel_Core2_Solo_mobile_processor = 26, Intel_Core2_Solo_processor = 27, Intel_Core_Duo_mobile_processor = 28, Intel_Core_Duo_processor = 29, Intel_Core_Solo_Processor = 30, Intel_Core_Solo_mobile_processor = 31, Intel_Itanium_2 = 32, Intel_Pentium_4_HT_processor = 33, Intel_Pentium_D_processor = 34, Intel_Pentium_M_processor = 35, Intel_Pentium_Processor_Extreme_Edition = 36, Intel_Xeon = 37, Intel_Xeon_processor_MP = 38, Itanium = 39, Itanium_2 = 40, Itanium_Processor = 41, Pentium = 42, Pentium_4 = 43, Pentium_II = 44, Pentium_III = 45, Pentium_III_SpeedStep = 46, Pentium_III_Xeon = 47, Pentium_II_Xeon = 48, Pentium_MMX = 49, Pentium_Pro = 50, Pentium_brand = 51, Quad_Core_Intel_Xeon_processor = 52, Quad_Core_Intel_Xeon_processor_3200_Series = 53, Quad_Core_Intel_Xeon_processor_5300_Series = 54, Quad_Core_Intel_Xeon_processor_5400_Series = 55, i860 = 56, i960 = 57 };

        public string Manufacturer { get; set; }
        public string Version { get; set; }
        public uint CurrentClockSpeed { get; set; }
        public uint ExternalBusClockSpeed { get; set; }
        public uint MaxClockSpeed { get; set; }
        public string PhysicalPosition { get; set; }
        public string Role { get; set; }
        public StatusEnum Status { get; set; }
        public UpgradeEnum UpgradeInformation { get; set; }
        public FamilyEnum Family { get; set; }
    }

    public class BIOSInfo
    {
        public string Vendor { get; set; }
        public string Version { get; set; }
        public string ReleaseDate { get; set; }
    }

    public class MemoryModule
    {
        public enum TypeEnum { Other = 0, Unknown = 1, DRAM = 2, EDRAM = 3, VRAM = 4, SRAM = 5, RAM = 6, ROM = 7, FLASH = 8, EEPROM = 9, FEPROM = 10, EPROM = 11, CDRAM = 12, SDRAM = 13, ThreeD_RAM = 14, SGRAM = 15, RDRAM = 16, DDR = 17, DDR2 = 18, Synchronous_DRAM = 19, Cache_DRAM = 20, EDO = 21, BRAM = 22, FB_DIMM = 23, DDR3 = 24, FBD2 = 25 };
        public enum FormFactorEnum { Other = 0, Unknown = 1, SIMM = 2, SIP = 3, CHIP = 4, DIP = 5, ZIP = 6, Proprietary = 7, DIMM = 8, TSOP = 9, RowOfChips = 10, RIMM = 11, SODIMM = 12, SRIMM = 13, FB_DIMM = 14 };

        public uint Speed { get; set; }
        public TypeEnum Type { get; set; }
        public string Manufacturer { get; set; }
        public string PartNumber { get; set; }
        public string SerialNumber { get; set; }
        public string AssetTag { get; set; }
        public string BankLabel { get; set; }
        public ulong Capacity { get; set; }
        public FormFactorEnum FormFactor { get; set; }
    }

    public class BaseBoard
    {
        public string AssetTag { get; set; }
        public string Manufacturer { get; set; }
        public string Product { get; set; }
        public string SerialNumber { get; set; }
        public string Version { get; set; }
        public bool Replaceable { get; set; }
    }

    public class Fan
    {
        public bool ActiveCooling { get; set; }
        public bool DataValid { get; set; }
        public ulong DesiredSpeed { get; set; }
        public string DeviceID { get; set; }
        public bool VariableSpeed { get; set; }
    }

    public class Sensor
    {
        public enum SensorTypeEnum { Unknown = 0, Other = 1, Temperature = 2, Voltage = 3, Current = 4, Tachometer = 5, Counter = 6, Switch = 7, Lock = 8, Humidity = 9, Smoke_Detection = 10, Presence = 11, Air_Flow = 12, Power_Consumption = 13, Power_Production = 14, Pressure = 15 };

        public string CurrentState { get; set; }
        public string ID { get; set; }
        public string Name { get; set; }
        public List<string> PossibleStates { get; set; }
        public SensorTypeEnum SensorType { get; set; }
    }
}
