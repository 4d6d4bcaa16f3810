/*
 * Names the fields of each asset kind's records, one enum per kind. Each enum numbers its members
 * from 0 with no gaps. The same field name can sit at a different number in each enum:
 * ComputerName is 1 for batteries, 2 for CPUs and 3 in AssHardwareHDDSortCriterion. A number is
 * therefore meaningful only together with its enum.
 */
namespace AssMgr
{
    public enum AssHardwareBatterySortCriterion
    {
        Name = 0,
        ComputerName = 1,
        UUID = 2,
    }

    public enum AssHardwareBluetoothSortCriterion
    {
        Name = 0,
        ComputerName = 1,
        UUID = 2,
    }

    public enum AssHardwareCPUSortCriterion
    {
        CPUName = 0,
        Speed = 1,
        ComputerName = 2,
        Manufacturer = 3,
        UUID = 4,
        CPUType = 5,
        NumberOfCore = 6,
        NumberOfLogicalProcrssor = 7,
        ProcessorID = 8,
    }

    public enum AssHardwareChipsetSortCriterion
    {
        Name = 0,
        ComputerName = 1,
        UUID = 2,
    }

    public enum AssHardwareHDDSortCriterion
    {
        Name = 0,
        Size = 1,
        Type = 2,
        ComputerName = 3,
        UUID = 4,
        SerialNumber = 5,
    }

    public enum AssHardwareIntelAMTSortCriterion
    {
        Version = 0,
        ComputerName = 1,
        UUID = 2,
    }

    public enum AssHardwareModemSortCriterion
    {
        Name = 0,
        Manufacturer = 1,
        ComputerName = 2,
        UUID = 3,
        ModemPort = 4,
    }

    public enum AssHardwareNetworkSortCriterion
    {
        Name = 0,
        Type = 1,
        Manufacturer = 2,
        ComputerName = 3,
        UUID = 4,
        MAC = 5,
    }

    public enum AssHardwareODDSortCriterion
    {
        Name = 0,
        Type = 1,
        ComputerName = 2,
        UUID = 3,
        SerialNumber = 4,
    }

    public enum AssHardwareRAMSortCriterion
    {
        TotalSize = 0,
        Slot = 1,
        ComputerName = 2,
        UUID = 3,
    }

    /// <summary>
    /// HWSoundDeviceAssMgr.Query matches search conditions against Manufacturer.ToString(), so
    /// renaming this member changes which conditions can ever match.
    /// </summary>
    public enum AssHardwareSoundDeviceSortCriterion
    {
        Name = 0,
        Manufacturer = 1,
        ComputerName = 2,
        UUID = 3,
    }

    public enum AssHardwareVGASortCriterion
    {
        Name = 0,
        Manufacturer = 1,
        RAM = 2,
        ComputerName = 3,
        UUID = 4,
    }

    public enum AssHotfixSortCriterion
    {
        HtfixName = 0,
        HotfixProgram = 1,
        HotfixDate = 2,
        ComputerName = 3,
        UUID = 4,
        HotfixPublisher = 5,
    }

    public enum AssLicKeySortCriterion
    {
        SoftwareName = 0,
        Key = 1,
        Owner = 2,
        ComputerName = 3,
    }

    /// <summary>
    /// Holds the same fields as AssLicKeySortCriterion but without SoftwareName, so each value is
    /// one lower. Key is 1 there and 0 here, so casting a number from one enum to the other picks a
    /// different field.
    /// </summary>
    public enum AssLicKeySortCriterionRaw
    {
        Key = 0,
        Owner = 1,
        ComputerName = 2,
    }

    public enum AssSoftwareSortCriterion
    {
        SoftwareName = 0,
        Publisher = 1,
        Date = 2,
        ComputerName = 3,
        UUID = 4,
        Version = 5,
    }
}
