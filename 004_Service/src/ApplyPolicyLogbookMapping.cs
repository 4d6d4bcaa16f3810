/*
 * Translates policy items and policy-apply outcomes into logbook action and result codes through
 * one lazily created shared instance. GetInstance builds the instance on first use, and its
 * private constructor fills two lookup dictionaries. After that, GetLogAction and GetLogResult
 * only read those dictionaries. Inputs with no entry get a default code instead of an exception.
 */
using System.Collections.Generic;
using CommLib;

namespace WcfConsoleService
{
    class ApplyPolicyLogbookMapping
    {
        /// <summary>
        /// Shared instance; stays null until the first GetInstance call creates it.
        /// </summary>
        private static ApplyPolicyLogbookMapping instance = null;
        /// <summary>
        /// Lock object that serialises first-time creation of the instance.
        /// </summary>
        private static readonly object synObject = new object();
        /// <summary>
        /// Filled once during construction and afterwards only read; maps each listed PolicyItem to
        /// the LogbookAction written for it.
        /// </summary>
        private Dictionary<PolicyItem, LogbookAction> policyItemDic;
        private Dictionary<ApplyPolicyResult, LogbookResult> policyResultDic;

        public static ApplyPolicyLogbookMapping GetInstance()
        {
            // The outer check skips the lock once the instance exists. The inner check stops a
            // second thread that also saw null from building another instance after the first one
            // releases the lock.
            if (instance == null)
            {
                lock (synObject)
                {
                    if (instance == null)
                    {
                        instance = new ApplyPolicyLogbookMapping();
                    }
                }
            }
            return instance;
        }

        /// <summary>
        /// Private, so instances come only through GetInstance.
        /// </summary>
        private ApplyPolicyLogbookMapping()
        {
            InitConstuctor();
        }

        /// <summary>
        /// Both tables must be filled here because the lookup methods read them without checking
        /// for null.
        /// </summary>
        private void InitConstuctor()
        {
            InitPolicyItem();
            InitPolicyResult();
        }

        private void InitPolicyItem()
        {
            // Dictionary.Add throws ArgumentException on a duplicate key, so each PolicyItem may
            // appear only once below. A repeated item would make construction, and therefore
            // GetInstance, throw.
            policyItemDic = new Dictionary<PolicyItem, LogbookAction>();
            policyItemDic.Add(PolicyItem.EndpointEncryption, LogbookAction.MapEndpointEncryption);
            policyItemDic.Add(PolicyItem.CloudEncryption, LogbookAction.MapCloudEncryption);
            policyItemDic.Add(PolicyItem.JITProvisioning, LogbookAction.MapJITProvisioning);
            policyItemDic.Add(PolicyItem.BackupReport, LogbookAction.MapBackupReport);
            policyItemDic.Add(PolicyItem.OS2Go     , LogbookAction.MapOS2Go_Manager);
            policyItemDic.Add( PolicyItem.PortControl, LogbookAction.MapPortControl);                        
            policyItemDic.Add( PolicyItem.SecureRemoval, LogbookAction.MapSecureRemoval);
            policyItemDic.Add( PolicyItem.MalwareScan, LogbookAction.MapMalwareScan);
            policyItemDic.Add( PolicyItem.SDCmartCard, LogbookAction.MapSmartCard);
            policyItemDic.Add(PolicyItem.DeviceControl, LogbookAction.MapDeviceControl);
            policyItemDic.Add( PolicyItem.CDROMCotrol, LogbookAction.MapCDROMControl);
            policyItemDic.Add( PolicyItem.CertificateToken, LogbookAction.MapCertTokenControl);
            policyItemDic.Add( PolicyItem.WiFiControl, LogbookAction.MapWiFi);
            policyItemDic.Add( PolicyItem.UninstallProtection, LogbookAction.MapUninstallProtection);
            policyItemDic.Add( PolicyItem.ManageEWFVolume, LogbookAction.ManageEWFVolume);
            policyItemDic.Add( PolicyItem.ManageFDE, LogbookAction.MangeFDE);
            policyItemDic.Add( PolicyItem.ManageSharedFolder, LogbookAction.ManageSharedFolder);
            policyItemDic.Add( PolicyItem.ManageOffline, LogbookAction.ManageOffline);
            policyItemDic.Add( PolicyItem.ManageEWFCache, LogbookAction.ManageEWFCache);
            policyItemDic.Add( PolicyItem.DLPProtection, LogbookAction.MapDLPProtection);
            policyItemDic.Add( PolicyItem.AdvancedThreatProtection, LogbookAction.MapAdvanceThreatProtection);
            policyItemDic.Add( PolicyItem.TransparentVault, LogbookAction.MapTransparentVault);
            policyItemDic.Add( PolicyItem.ManageOffLineDiskVolumes, LogbookAction.ManageOffLineDiskVolumes);
            policyItemDic.Add( PolicyItem.ApplicationControl, LogbookAction.MapApplicationControl);
            policyItemDic.Add( PolicyItem.RemoteWipe, LogbookAction.MapRemoteWipe);
        }

        private void InitPolicyResult()
        {
            policyResultDic = new Dictionary<ApplyPolicyResult, LogbookResult>();
            // Several outcomes fold into broader logbook codes: CreateJob is logged as Success,
            // GenerateFileFail as Fail and FilterFail as RecycleUpload.
            policyResultDic.Add(ApplyPolicyResult.Ignore, LogbookResult.IGNORE);
            policyResultDic.Add(ApplyPolicyResult.CreateJob, LogbookResult.Success);
            policyResultDic.Add(ApplyPolicyResult.GenerateFileFail, LogbookResult.Fail);
            policyResultDic.Add(ApplyPolicyResult.FilterFail, LogbookResult.RecycleUpload);
            policyResultDic.Add(ApplyPolicyResult.AssetOffline, LogbookResult.AssetOffline);
            policyResultDic.Add(ApplyPolicyResult.AssetOnlineFreq, LogbookResult.AssetOnlineFreq);
            policyResultDic.Add(ApplyPolicyResult.NotSupport, LogbookResult.NotSupport);
        }

        /// <summary>
        /// Returns the action mapped in InitPolicyItem, or LogbookAction.NA for any PolicyItem
        /// value that was not added there.
        /// </summary>
        public LogbookAction GetLogAction(PolicyItem policyItem)
        {
            if (policyItemDic.ContainsKey(policyItem))
            {
                return policyItemDic[policyItem];
            }
            else
            {
                return LogbookAction.NA;
            }
        }

        /// <summary>
        /// An unmapped outcome returns IGNORE, the same code that ApplyPolicyResult.Ignore maps to,
        /// so callers cannot tell the two apart from the result.
        /// </summary>
        public LogbookResult GetLogResult(ApplyPolicyResult policyResult)
        {
            if (policyResultDic.ContainsKey(policyResult))
            {
                return policyResultDic[policyResult];
            }
            else
            {
                return LogbookResult.IGNORE;
            }
        }


    }
}
