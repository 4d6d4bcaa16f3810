namespace CommLib
{
    /// <summary>
    /// The sheets of an asset export. The names AssMgr reads are the members; the callers' other
    /// spellings of the same sheet are aliases (the value is only compared or used as a key).
    /// </summary>
    public enum AssetExport
    {
        SysInfoData_With_HW_Column = 0,
        SoftwareInfo_Column = 1,
        HotfixInfo_Column = 2,

        System = SysInfoData_With_HW_Column,
        System_HW = SysInfoData_With_HW_Column,
        HardwareSet = SysInfoData_With_HW_Column,
        EXPORT_ASSET_SINGLEINFO = SysInfoData_With_HW_Column,
        Software = SoftwareInfo_Column,
        SW = SoftwareInfo_Column,
        EXPORT_ASSET_SOFTWAREINFO = SoftwareInfo_Column,
        Hotfix = HotfixInfo_Column,
        HotFix = HotfixInfo_Column,
        HOTFIX = HotfixInfo_Column,
        EXPORT_ASSET_HOTFIXINFO = HotfixInfo_Column,
    }
}
