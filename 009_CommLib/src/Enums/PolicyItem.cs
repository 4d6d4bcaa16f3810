/*
 * Lists the policy items an agent reports a result for. Values are implicit, counting up from
 * EndpointEncryption = 0 in declaration order (CloudEncryption = 1 … RemoteWipe = 24), so
 * inserting or reordering a member renumbers every later one.
 */
namespace CommLib
{
    /// <summary>A policy item an agent reports a result for ("item,result" in its reply).</summary>
    public enum PolicyItem
    {
        EndpointEncryption = 0,
        CloudEncryption,
        JITProvisioning,
        BackupReport,
        OS2Go,
        PortControl,
        SecureRemoval,
        MalwareScan,
        SDCmartCard,
        DeviceControl,
        CDROMCotrol,
        CertificateToken,
        WiFiControl,
        UninstallProtection,
        ManageEWFVolume,
        ManageFDE,
        ManageSharedFolder,
        ManageOffline,
        ManageEWFCache,
        DLPProtection,
        AdvancedThreatProtection,
        TransparentVault,
        ManageOffLineDiskVolumes,
        ApplicationControl,
        RemoteWipe,
    }
}
