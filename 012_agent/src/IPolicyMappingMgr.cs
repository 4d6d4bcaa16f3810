/*
 * Declares the store tying an agent UUID to a current and a previous policy name. SqliteAgentMgr
 * uses it to apply, roll back, rename and delete policies.
 */
using System.Collections.Generic;

namespace dBAccess
{
    public interface IPolicyMappingMgr
    {
        int Insert(PolicyMapping policyMapping);
        int Insert(ref List<PolicyMapping> listPolicyMapping);
        void Delete(string strAgentUUID);
        void Delete(ref List<string> listAgentUUID);
        void Clear();
        void Gets(ref List<PolicyMapping> listPolicyMapping);
        void Gets(ref List<string> listAgentUUID);
        bool GetMapping(ref PolicyMapping policyMapping);
        void ReNameCurrentPolicy(string strOldPolicyName, string strNewPolicyName);
        void ReNamePreviousPolicy(string strOldPolicyName, string strNewPolicyName);
        void ChangePolicy(string strUUID, string strPolicyName);
        /// <summary>
        /// SqliteAgentMgr's rollback passes the old previous policy as current and
        /// ForbiddenRollbackGUID as previous, which blocks a second rollback.
        /// </summary>
        void SetCurrentPreviousPolicy(string strUUID, string strCurrentName, string strPreviousName);
        void GetUUIDByPolicy(string strPolicyName, ref List<string> listUUID);
        void DeletePolicy(string strPolicyName);
        bool IsAgentPolicied(string strUUID);
    }
}
