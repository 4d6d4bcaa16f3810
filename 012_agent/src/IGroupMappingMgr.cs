/*
 * Declares the store linking agent UUIDs to group names, which SqliteAgentMgr uses to add, move,
 * remove and list group members.
 */
using System.Collections.Generic;

namespace dBAccess
{
    public interface IGroupMappingMgr
    {
        int Insert(GroupMapping groupmapping);
        int Insert(ref List<GroupMapping> listGroupMapping);
        void Delete(string strAgentUUID);
        void Delete(ref List<string> listAgentUUID);
        void Clear();
        void Gets(ref List<GroupMapping> listgroupmapping);
        void Gets(ref List<string> listAgentUUID);
        /// <summary>
        /// Fills the passed mapping by its UUID and returns whether one was found; SqliteAgentMgr
        /// checks this before deleting.
        /// </summary>
        bool GetMapping(ref GroupMapping groupmapping);
        void ReNameGroup(string strOldGroupName, string strNewGroupName);
        void MoveGroup(string strUUID, string strNewGroupName);
        void DeleteGroup(string strGroupName);
        void GetUUIDByGroup(string strGroupName, ref List<string> listUUID);
    }
}
