namespace CommLib
{
    /// <summary>
    /// An agent's result for one policy item; the numbers travel in the agent's reply
    /// (RollBackPolicyWorkItem reads 2 as Failed and 4 as DisableFailed).
    /// </summary>
    public enum ApplyPolicyResult
    {
        Ignore = 0,
        CreateJob = 1,
        Failed = 2,
        DisableFailed = 4,
        DeviceNotFound = 5,
        DisableDeviceNotFound = 6,
        GenerateFileFail = 7,
        FilterFail = 8,
        AssetOffline = 9,
        AssetOnlineFreq = 10,
        NotSupport = 11,
    }
}
