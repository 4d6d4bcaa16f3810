namespace CommLib
{
    /// <summary>The Windows version whose settings SysEng reads.</summary>
    public enum OSVersion
    {
        WinXP = 0,
        Win7,
        Win7_x64,
    }
}
