namespace CommLib
{
    /// <summary>What the console's logon window asks the password for.</summary>
    public enum LoginMode
    {
        CONSOLE_PWD = 0,
        EMAIL,
        Logon_Supervisor,
        loginADUnlock,
    }
}
