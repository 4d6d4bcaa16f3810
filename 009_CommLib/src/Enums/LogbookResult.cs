namespace CommLib
{
    /// <summary>
    /// How the action of a logbook entry ended. The names LogTranslate uses are the members;
    /// the other spellings the callers use for the same result are aliases (the value is only compared).
    /// </summary>
    public enum LogbookResult
    {
        NA = 0,
        Success,
        Failed,
        Timeout,
        Reject,
        CertificateNotMatch,
        AgentIsOffline,
        DeployFileIsBroken,
        DeployFileNotExist,
        DeployFileNotMeetCondition,
        AgentNotSupportSoftwareDeployment,
        DisableSuccess,
        DisableFailed,
        DeviceNotDetect,
        DisableFailed_DeviceNotDetect,
        CANCEL,
        Sent,
        Information,
        IGNORE,
        RecycleUpload,
        AssetOffline,
        AssetOnlineFreq,

        // other spellings of the same results
        None = NA,
        NONE = NA,
        SUCCESS = Success,
        Succeed = Success,
        OK = Success,
        FAILED = Failed,
        Fail = Failed,
        FAIL = Failed,
        TIMEOUT = Timeout,
        USER_REJECT = Reject,
        CERT_NOT_MATCH = CertificateNotMatch,
        PackageTypeFilesNotDefine = DeployFileIsBroken,
        FileSourcePathDefineError = DeployFileNotExist,
        DEPLOY_POLICY_FAIL_BY_FILETER_CONDITION = DeployFileNotMeetCondition,
        NotSupport = AgentNotSupportSoftwareDeployment,
        NOT_SUPPORT = AgentNotSupportSoftwareDeployment,
        AGENT_NOT_SUPPORT = AgentNotSupportSoftwareDeployment,
    }
}
