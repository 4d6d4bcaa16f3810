/*
 * Declares the agent, group and policy operations a caller uses. SqliteAgentMgr implements it by
 * combining the narrower agent, group-list, group-mapping, policy-list and policy-mapping stores,
 * and uses the per-agent inventory stores when deleting.
 */
using System.Collections.Generic;

namespace dBAccess
{
    public interface IAgentMgr
    {
        int AddAgent(AgentInfo agentinfo);
        int AddAgent(ref List<AgentInfo> listAgentinfo);
        void ModifyAgent(AgentInfo agentinfo);
        void ModifyAgent(ref List<AgentInfo> listAgentinfo);
        void DeleteAgent(string strAgentGUID);
        void DeleteAgent(ref List<string> listAgentGUID);
        void GetAgent(ref List<AgentInfo> listAgentinfo);
        void GetAgentByUUID(ref AgentInfo agentinfo);

        //Group
        void CreateGroup(string strGroupName);
        void CreateGroup(ref List<string> listGroupName);
        void GetGroups(ref List<string> listGroupName);
        void ReNameGroup(string strOldGroupName, string strNewGroupName);
        void DeleteGroup(string strGroupName);
        /// <summary>
        /// In SqliteAgentMgr this also deletes each member agent and its inventory, whereas
        /// DeleteGroup keeps the agents.
        /// </summary>
        void DeleteGroupIncludedAgent(string strGroupName);
        void AddToGroup(string strUUID, string strGroupName);
        void AddToGroup(ref List<string> listUUID, string strGroupName);
        void RemoveFromGroup(string strUUID);
        void RemoveFromGroup(ref List<string> listUUID);
        void MoveToGroup(string strUUID, string strGroupName);
        void MoveToGroup(ref List<string> listUUID, string strGroupName);
        void GetAgentsInGroup(ref List<AgentInfo> listAgentinfo, string strGroupName);
        void GetAgentsGrouped(ref List<AgentInfo> listAgentinfo);
        void GetAgentsNotGrouped(ref List<AgentInfo> listAgentinfo);

        //Policy
        void ApplyPolicy(string strUUID, string strPolicyName);
        /// <summary>
        /// SqliteAgentMgr returns whether rollback was available, not whether the mapping changed.
        /// </summary>
        bool RollbackPolicy(string strUUID);
        bool IsRollbackAvailable(string strUUID);
        /// <summary>
        /// SqliteAgentMgr returns an empty mapping rather than null when the agent has none.
        /// </summary>
        PolicyMapping GetPolicyMapping(string strUUID);
        List<AgentInfo> GetAgentInPolicy(string strPolicyName);
        List<string> GetAllPolicy();
        void CreatePolicy(string strPolicyName);
        void DeletePolicy(string strPolicyName);
        /// <summary>
        /// SqliteAgentMgr returns false when the old name is missing or the new one already exists.
        /// </summary>
        bool RenamePolicy(string strOldPolicyName, string strNewPolicyName);
        bool IsPolicyExist(string strPolicyName);

        //Other
        List<PolicyMapping> GetAllPolicyMapping();
    }
}
