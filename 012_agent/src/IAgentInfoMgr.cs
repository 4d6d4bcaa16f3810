/*
 * Declares the store of agent records keyed by UUID that SqliteAgentMgr uses to add, change,
 * delete, list and look up agents, with single and list overloads.
 */
using System.Collections.Generic;

namespace dBAccess
{
    public interface IAgentInfoMgr
    {
        int Insert(AgentInfo agentinfo);
        int Insert(ref List<AgentInfo> listAgentUUID);
        void Modify(AgentInfo agentinfo);
        void Modify(ref List<AgentInfo> listAgentUUID);
        void Delete(string strAgentUUID);
        void Delete(ref List<string> listAgentUUID);
        void Clear();
        void Gets(ref List<AgentInfo> listAgentInfo);
        void Gets(ref List<string> listAgentUUID);
        void Gets(string strUUID, ref AgentInfo agentInfo);
        bool IsExist(AgentInfo agentinfo);
    }
}
