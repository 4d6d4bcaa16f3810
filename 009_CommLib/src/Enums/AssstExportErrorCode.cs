namespace CommLib
{
    /// <summary>
    /// Result of an asset or logbook export to Excel. The names AssMgr returns are the members;
    /// the callers' other spellings of the same result are aliases (the value is only compared).
    /// </summary>
    public enum AssstExportErrorCode
    {
        OkExport = 0,
        Unknown,
        WriteFileError,
        InvalidPath,
        OfficeIsNotInstalled,
        ExcelVersionIsNotMatched,
        ExcelNotSupported_Starter2010,

        ERROR_SUCCESS = OkExport,
        AssstExportErrorSucc = OkExport,
        AssstExport_Successful = OkExport,
        WriteFileSuccess = OkExport,
        noError = OkExport,
        AssstExportError = WriteFileError,
        AssstExport_Export_Failre = WriteFileError,
        fail = WriteFileError,
        AssstExportErrorPath = InvalidPath,
        AssstExport_Invalid_Path = InvalidPath,
        invalidPath = InvalidPath,
        AssstExportErrorNotInstall = OfficeIsNotInstalled,
        AssstExport_Excel_Notinstall = OfficeIsNotInstalled,
        ExcelNotInstalled = OfficeIsNotInstalled,
        excelNotInstall = OfficeIsNotInstalled,
        AssstExportErrorNotInstallOffice = ExcelVersionIsNotMatched,   // a spreadsheet program that is not Excel
        AssstExport_Excel_Version_Not_Match = ExcelVersionIsNotMatched,
        excelVersionNotMatched = ExcelVersionIsNotMatched,
        AssstExport_Excel_2010_Not_Yet_Supported = ExcelNotSupported_Starter2010,
        excelStarter2010NotSupported = ExcelNotSupported_Starter2010,
    }
}
