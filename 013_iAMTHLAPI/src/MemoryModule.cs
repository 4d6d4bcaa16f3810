/*
 * Represents one memory module, either built empty and filled through its setters or copied from a
 * library memory record. Type and form factor are mapped onto local enums by numeric cast. The
 * data lives in public fields that the properties wrap, so writes can go through either. Clone
 * gives a shallow copy.
 */
using System;

using Intel.Manageability.HardwareAssets;

namespace iAMTHLAPI
{
    public class MemoryModule : ICloneable
    {
        /// <summary>
        /// Numbered to match the library value cast in the constructor; a source form factor of 8
        /// becomes DIMM.
        /// </summary>
        public enum FormFactorEnum { Other = 0, Unknown = 1, SIMM = 2, SIP = 3, CHIP = 4, DIP = 5, ZIP = 6, Proprietary = 7, DIMM = 8, TSOP = 9, RowOfChips = 10, RIMM = 11, SODIMM = 12, SRIMM = 13, FB_DIMM = 14 };
        /// <summary>
        /// Also filled by a numeric cast; a source value of 24 reads as DDR3.
        /// </summary>
        public enum MemoryType { Other = 0, Unknown = 1, DRAM = 2, EDRAM = 3, VRAM = 4, SRAM = 5, RAM = 6, ROM = 7, FLASH = 8, EEPROM = 9, FEPROM = 10, EPROM = 11, CDRAM = 12, SDRAM = 13, ThreeD_RAM = 14, SGRAM = 15, RDRAM = 16, DDR = 17, DDR2 = 18, Synchronous_DRAM = 19, Cache_DRAM = 20, EDO = 21, BRAM = 22, FB_DIMM = 23, DDR3 = 24, FBD2 = 25 };
        /// <summary>
        /// Leaves the strings null, the numbers zero and both enums at their zero member, Other.
        /// </summary>
        public MemoryModule() 
        {
        }

        /// <summary>
        /// Every string field on the source must be non-null, as Clone is called on each.
        /// </summary>
        public MemoryModule(Intel.Manageability.HardwareAssets.MemoryModule mem)
        {
            _Speed = mem.Speed;
            _Type = (MemoryType)mem.Type;
            _Manufacturer = (string)mem.Manufacturer.Clone();
            _PartNumber = (string)mem.PartNumber.Clone();
            _SerialNumber = (string)mem.SerialNumber.Clone();
            _AssetTag = (string)mem.AssetTag.Clone();
            _BankLabel = (string)mem.BankLabel.Clone();
            _Capacity = mem.Capacity;
            _FormFactor = (FormFactorEnum)mem.FormFactor;
        }

        //
        // Implement ICloneable interface
        public object Clone()
        {
            return MemberwiseClone();
        }

        //
        // Properties
        public UInt32 Speed { get { return _Speed; } set { _Speed = value; } }
        public MemoryType Type { get { return _Type; } set { _Type = value; } }
        /// <summary>
        /// The string setters call Clone on the value, so a null assignment throws; writing the
        /// public field directly skips this step.
        /// </summary>
        public string Manufacturer { get { return _Manufacturer; } set { _Manufacturer = (string)value.Clone(); } }
        public string PartNumber { get { return _PartNumber; } set { _PartNumber = (string)value.Clone(); } }
        public string SerialNumber { get { return _SerialNumber; } set { _SerialNumber = (string)value.Clone(); } }
        public string AssetTag { get { return _AssetTag; } set { _AssetTag = (string)value.Clone(); } }
        public string BankLabel { get { return _BankLabel; } set { _BankLabel = (string)value.Clone(); } }
        public UInt64 Capacity { get { return _Capacity; } set { _Capacity = value; } }
        public FormFactorEnum FormFactor { get { return _FormFactor; } set { _FormFactor = value; } }

        //
        // Fields
        public UInt32 _Speed;
        public MemoryType _Type;
        public string _Manufacturer;
        public string _PartNumber;
        public string _SerialNumber;
        public string _AssetTag;
        public string _BankLabel;
        public UInt64 _Capacity;
        public FormFactorEnum _FormFactor;
    }
}
