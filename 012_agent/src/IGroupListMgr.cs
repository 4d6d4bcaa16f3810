/*
 * Declares the store of group names. SqliteAgentMgr pairs it with the group-mapping store and
 * updates the mapping side first on rename and delete.
 */
using System.Collections.Generic;

namespace dBAccess
{
    public interface IGroupListMgr
    {
        int Insert(string strGroupName);
        int Insert(ref List<string> listGroupName);
        void Delete(string strGroupName);
        void Delete(ref List<string> listGroupList);
        void Clear();
        void Gets(ref List<string> listGroupList);
        bool IsExist(string strGroupName);
        void RenameGroup(string strOldGroupName, string strNewGroupName);
    }
}
