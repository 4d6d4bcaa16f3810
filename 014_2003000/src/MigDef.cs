namespace MigMgr
{
    /// <summary>
    /// Result of MigMgr.Import (numbers as documented on MigMgr.Import).
    /// The second name of each value is the one the console UI (Window_Msg) checks.
    /// </summary>
    public enum MigErrCode
    {
        /// <summary>
        /// Aliases share numbers. For example, NoTempPath and Fail are both 2, so they compare
        /// equal and cannot both be switch cases.
        /// </summary>
        Importing = 0,
        MigSuccess = 1,
        OK = MigSuccess,
        Fail = 2,
        NoTempPath = Fail,
        NoImportFile = 3,
        FileNotFound = NoImportFile,
        VerifyPackFailed = 4,
        InvalidFormat = VerifyPackFailed,
        NoSuppFileVersion = 5,
        NewerVersion = NoSuppFileVersion
    }

    /// <summary>
    /// Version byte written into the backup file header.
    /// </summary>
    public enum MigrationVersion : byte
    {
        Ver_1_0 = 1
    }
}
