namespace CommLib
{
    /// <summary>
    /// The job of a queued entry; stored as its number in TaskQueue.xml.
    /// The callers' spellings of one job are aliases (the value is only compared).
    /// </summary>
    public enum TaskQueueItem
    {
        Unknown = 0,
        DeploySP,
        Rollback,
        DepolySoftwarePackage,
        ChangePassword,
        DeleteAgent,
        RenameAgent,
        ChangeAddress,
        Notification,
        TaskQueueItem_SajAsset,

        POLICY_DEPLOYED = DeploySP,
        TASKQUEUE_POLICY_DEPLOY_TASK = DeploySP,
        POLICY_ROLLBACK = Rollback,
        SOFTWAREPKG_DEPLOYED = DepolySoftwarePackage,
        TASKQUEUE_APPLICATION_DEPLOY_SOFTWARE_PACKAGE = DepolySoftwarePackage,
    }
}
