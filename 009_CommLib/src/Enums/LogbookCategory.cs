namespace CommLib
{
    /// <summary>Kind of a logbook entry.</summary>
    public enum LogbookCategory
    {
        NONE = 0,
        AGENT_OPERATION,
    }
}
