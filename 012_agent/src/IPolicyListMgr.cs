/*
 * Declares the store of policy names. SqliteAgentMgr matches names in it ignoring case, and
 * renames here before renaming the mappings.
 */
using System.Collections.Generic;

namespace dBAccess
{
    public interface IPolicyListMgr
    {
        int Insert(string strPolicyName);
        void Delete(string strPolicyName);
        void Delete(ref List<string> listPolicyList);
        void Clear();
        void Gets(ref List<string> listPolicyList);
        bool IsExist(string strPolicyName);
        void Rename(string strOldPolicyName, string strNewPolicyName);
    }
}
