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
        AdvancedSettings,
        SoftwareLicense,
        WALLPAPER,
        TaskQueueCategory_AgentTask,

        POLICY = Policy,
        TASKQUEUE_POLICY = Policy,
        SOFTWAREPKG = Deploy,
        TASKQUEUE_APPLICATIOON = Deploy,
        RENAMEAGENT = RenameAgent,
        // a licence key for an offline agent: queued by Service1 as ChangeAddress, kept per product by TaskQueueMgr
        // (SoftwareLicense), replayed by CheckQueueWorkItem (SWIGNORE_SN)
        ChangeAddress = SoftwareLicense,
        SWIGNORE_SN = SoftwareLicense,
        // the mail setting for an offline agent: queued by Service1 as AdvancedSettings, replayed by CheckQueueWorkItem (EMAIL)
        EMAIL = AdvancedSettings,
        ASSET = TaskQueueCategory_AgentTask,
    }
}
