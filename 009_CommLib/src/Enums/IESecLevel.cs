namespace CommLib
{
    /// <summary>
    /// Security level of an Internet Explorer zone. One name per value: the names are written into
    /// the policy XML (ToString) and read back by name.
    /// Callers that spell a level otherwise (IE_*, Low/Medium/MediumHigh/HighSec, SECURITY_*) use these names;
    /// do not add alias members: ENUM_MEDIUM_HIGH.ToString() would no longer be "ENUM_MEDIUM_HIGH".
    /// </summary>
    public enum IESecLevel
    {
        ENUM_LOW = 0,
        ENUM_MEDIUM_LOW,
        ENUM_MEDIUM,
        ENUM_MEDIUM_HIGH,
        ENUM_HIGH,
    }
}
