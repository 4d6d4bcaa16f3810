/*
 * Turns a library processor record into a read-only CPU object. The constructor copies the text
 * fields, clock speeds and role, and maps status, upgrade socket and family onto the local enums
 * by numeric value. iAMT builds one of these per processor it reads and exposes them as a list.
 * Clone gives a shallow copy with the same string references.
 */
using System;

using Intel.Manageability.HardwareAssets;

namespace iAMTHLAPI
{
    public class CPU : ICloneable
    {
        /// <summary>
        /// Members carry explicit numbers because the constructor fills this enum by casting the
        /// library's family value. A source value of 2 becomes Celeron, and a value with no member
        /// here is kept as a bare number.
        /// </summary>
        public enum ProcessorFamily { Unknown = 0, Other = 1, Celeron = 2, Dual_Core_Intel_Xeon_processor_3000_Series = 3, Dual_Core_Intel_Xeon_processor_5000_Series = 4, Dual_Core_Intel_Xeon_processor_5100_Series = 5, Dual_Core_Intel_Xeon_processor_7100_Series = 6, Dual_Core_Intel_Xeon_processor_LV = 7, Dual_Core_Intel_Xeon_processor_ULV = 8, Intel_6x86 = 9, Intel_80286 = 10, Intel_80287 = 11, Intel_80386 = 12, Intel_80387 = 13, Intel_80486 = 14, Intel_80487 = 15, Intel_8086 = 16, Intel_8087 = 17, Intel_Atom_processor = 18, Intel_Celeron_D_processor = 19, Intel_Celeron_M_processor = 20, Intel_Core2_Duo_Processor = 21, Intel_Core2_Duo_mobile_processor = 22, Intel_Core2_Extreme_mobile_processor = 23, Intel_Core2_Extreme_processor = 24, Intel_Core2_Quad_processor = 25, Intel_Core2_Solo_mobile_processor = 26, Intel_Core2_Solo_processor = 27, Intel_Core_Duo_mobile_processor = 28, Intel_Core_Duo_processor = 29, Intel_Core_Solo_Processor = 30, Intel_Core_Solo_mobile_processor = 31, Intel_Itanium_2 = 32, Intel_Pentium_4_HT_processor = 33, Intel_Pentium_D_processor = 34, Intel_Pentium_M_processor = 35, Intel_Pentium_Processor_Extreme_Edition = 36, Intel_Xeon = 37, Intel_Xeon_processor_MP = 38, Itanium = 39, Itanium_2 = 40, Itanium_Processor = 41, Pentium = 42, Pentium_4 = 43, Pentium_II = 44, Pentium_III = 45, Pentium_III_SpeedStep = 46, Pentium_III_Xeon = 47, Pentium_II_Xeon = 48, Pentium_MMX = 49, Pentium_Pro = 50, Pentium_brand = 51, Quad_Core_Intel_Xeon_processor = 52, Quad_Core_Intel_Xeon_processor_3200_Series = 53, Quad_Core_Intel_Xeon_processor_5300_Series = 54, Quad_Core_Intel_Xeon_processor_5400_Series = 55, i860 = 56, i960 = 57 };
        /// <summary>
        /// Filled by a cast from the library status, so the numbers must line up; a source value of
        /// 3 reads as DisabledByBIOS.
        /// </summary>
        public enum ProcessorStatus { Unknown = 0, Enabled = 1, DisabledByUser = 2, DisabledByBIOS = 3, Idle = 4, Other = 5 };
        /// <summary>
        /// Also filled by a numeric cast. None is 0, so a zero source value reads as None rather
        /// than Unknown.
        /// </summary>
        public enum ProcessorUpgrade { None = 0, Other = 1, Unknown = 2, DaughterBoard = 3, Replacement_Piggyback = 4, LIF_Socket = 5, ZIF_Socket = 6, Slot_1 = 7, Slot_2 = 8, Slot_A = 9, Slot_M = 10, Socket_370_Pin = 11, Socket_423 = 12, Socket_A = 13, Socket_478 = 14, Socket_754 = 15, Socket_939 = 16, Socket_940 = 17, Socket_mPGA604 = 18, Socket_LGA771 = 19, Socket_LGA775 = 20, Socket_S1 = 21, Socket_AM2 = 22, Socket_F = 23 };

        //
        // Constructor
        public CPU(Intel.Manageability.HardwareAssets.Processor cpu)
        {
            // Manufacturer, Version and PhysicalPosition on the source must be non-null, as Clone
            // is called on each.
            _Manufacturer = (string)cpu.Manufacturer.Clone();
            _Version = (string)cpu.Version.Clone();
            // Clock speeds are copied as plain numbers with no unit conversion.
            _CurrentClockSpeed = cpu.CurrentClockSpeed;
            _ExternalBusClockSpeed = cpu.ExternalBusClockSpeed;
            _MaxClockSpeed = cpu.MaxClockSpeed;
            _PhysicalPosition = (string)cpu.PhysicalPosition.Clone();
            // Role is kept in its text form, so callers compare strings instead of enum values.
            _Role = cpu.Role.ToString();
            _Status = (ProcessorStatus)cpu.Status;
            _UpgradeInformation = (ProcessorUpgrade)cpu.UpgradeInformation;
            _Family = (ProcessorFamily)cpu.Family;
        }

        //
        // Implement ICloneable interface
        public object Clone()
        {
            return MemberwiseClone();
        }

        public string Manufacturer { get { return _Manufacturer; } }
        public string Version { get { return _Version; } }
        public string PhysicalPosition { get { return _PhysicalPosition; } }
        public string Role { get { return _Role; } }
        public uint ExternalBusClockSpeed { get { return _ExternalBusClockSpeed; } }
        public uint CurrentClockSpeed { get { return _CurrentClockSpeed; } }
        public uint MaxClockSpeed { get { return _MaxClockSpeed; } }
        public ProcessorStatus Status { get { return _Status; } }
        public ProcessorUpgrade UpgradeInformation { get { return _UpgradeInformation; } }
        public ProcessorFamily Family { get { return _Family; } }

        private string _Manufacturer;
        private string _Version;
        private string _PhysicalPosition;
        private string _Role;
        private uint _ExternalBusClockSpeed;
        private uint _CurrentClockSpeed;
        private uint _MaxClockSpeed;
        private ProcessorStatus _Status;
        private ProcessorUpgrade _UpgradeInformation;
        private ProcessorFamily _Family;
    }
}
