namespace CommLib
{
    /// <summary>What the client selection window is opened for.</summary>
    public enum UserGroupType
    {
        Agent = 0,
        SWLicense,
        SoftwareDeployment,
        unitalone,
        SELECT_DOWNLOAD,
        SELECT_EDIT,
        SELECT_REBOOT_RECOVERY,
        SELECT_ALERT,

        Softeare = SoftwareDeployment,
    }
}
