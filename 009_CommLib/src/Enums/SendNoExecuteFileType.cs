namespace CommLib
{
    /// <summary>Kind of a non-executable file the console sends to an agent with a policy.</summary>
    public enum SendNoExecuteFileType
    {
        WallPaper = 0,
        ScreenSaver,
    }
}
