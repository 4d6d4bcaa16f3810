namespace CommLib
{
    /// <summary>
    /// Security level of an Internet Explorer zone. One name per value: the names are written into
    /// the policy XML (ToString) and read back by name.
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
