namespace CommLib
{
    /// <summary>
    /// The Excel found on this machine. The names AssMgr returns are the members; the callers'
    /// other spellings of the same version are aliases (the value is only compared).
    /// </summary>
    public enum ExcelVersion
    {
        ExcelNotInstalled = 0,
        ExcelUnknown,
        ExcelStarter2010,
        eExcelVersion_97_2000,
        Excel2003,
        Excel2007,
        Excel2010,
        Excel2013,

        eExcelVersion_None = ExcelNotInstalled,
        eExcelVersion_OpenXML = ExcelUnknown,      // an OpenXML spreadsheet program, not a known Excel
        eExcelVersion_2003 = Excel2003,
        eExcelVersion_2010 = Excel2010,
        eExcelVersion_2013 = Excel2013,
    }
}
