namespace CommLib
{
    /// <summary>
    /// Category of a job queued for an offline agent; stored as its number in TaskQueue.xml.
    /// The callers' spellings of one category are aliases (the value is only compared).
    /// </summary>
    public enum TaskQueueCategory
    {
        Unknown = 0,
        Policy,
        Deploy,
        ChangePassword,
        DeleteAgent,
        RenameAgent,
        ChangeAddress,
        AdvancedSettings,
        SoftwareLicense,
        EMAIL,
        SWIGNORE_SN,
        WALLPAPER,
        TaskQueueCategory_AgentTask,

        POLICY = Policy,
        TASKQUEUE_POLICY = Policy,
        SOFTWAREPKG = Deploy,
        TASKQUEUE_APPLICATIOON = Deploy,
        RENAMEAGENT = RenameAgent,
        ASSET = TaskQueueCategory_AgentTask,
    }
}
