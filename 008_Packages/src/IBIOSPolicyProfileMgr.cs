/*
 * Declares Set/Get pairs for BIOS policy settings: boolean switches for each group, string values
 * for passwords, previous passwords and an asset tag, and an ordered device list for the boot
 * sequence. InnerPolicyFactory hands out an implementation bound to one file path and one profile
 * name.
 */
using System.Collections.Generic;
using CommLib;

namespace SysPfMgr
{
    public interface IBIOSPolicyProfileMgr
    {
        void SetBIOSEnable(bool Enable);
        bool GetBIOSEnable();

        void SetSupervisorPasswordEnable(bool Enable);
        bool GetSupervisorPasswordEnable();

        void SetSupervisorPassword(string strPassword);
        string GetSupervisorPassword();

        void SetPreviousSupervisorPassword(string strPassword);
        string GetPreviousSupervisorPassword();

        void SetUserPasswordEnable(bool Enable);
        bool GetUserPasswordEnable();

        void SetUserPassword(string strPassword);
        string GetUserPassword();

        void SetPreviousUserPassword(string strPassword);
        string GetPreviousUserPassword();

        void SetBootSeqenceEnable(bool Enable);
        bool GetBootSeqenceEnable();

        /// <summary>
        /// BootSeqDev comes from CommLib, and list order is the order the interface exposes.
        /// </summary>
        void SetBootSeqence(List<BootSeqDev> listDevice);
        List<BootSeqDev> GetBootSeqence();

        void SetAssetTagEnable(bool Enable);
        bool GetAssetTagEnable();

        void SetAssetTag(string strAssetTag);
        string GetAssetTag();
    }
}
