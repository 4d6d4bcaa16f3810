/*
 * Implements the agent, group and policy operations by building fresh stores from the two
 * factories on each call, all pointed at one database folder path, so the path is the only state
 * kept. Deleting an agent fans out: its record, its group mapping, its per-agent system
 * configuration, software, hotfix and hardware stores, and its policy mapping are removed in that
 * order. Group and policy operations keep a name list and a UUID-to-name mapping in step, changing
 * the mapping side first on rename and delete. Rollback uses a marker in the previous-policy slot,
 * so an agent can step back only once.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace dBAccess
{
    /// <summary>
    /// Fields by which software entries can be sorted.
    /// </summary>
    public enum SoftwareSortCriterion
    {
        Name,
        Publisher,
        InstalledOn
    }

    /// <summary>
    /// Holds no store objects between calls; each method asks the factories for new ones, so every
    /// call reads what the stores hold at that moment.
    /// </summary>
    public class SqliteAgentMgr : IAgentMgr
    {
        /// <summary>
        /// Folder path passed to every factory call; it is not checked or normalised here.
        /// </summary>
        string _strPath;
        public SqliteAgentMgr(string strPath)
        {
            _strPath = strPath;
        }

        //Agent
        public int AddAgent(AgentInfo agentinfo)
        {
            // The agent store's insert result is passed back unchanged; this class adds no checks
            // of its own.
            int i = 0;
            IAgentInfoMgr iA = BRAVATRAInnerAgentFactory.CreateAgentInfoMgr(_strPath);
            i = iA.Insert(agentinfo);
            return i;
        }

        public int AddAgent(ref List<AgentInfo> listAgentinfo)
        {
            int i = 0;
            IAgentInfoMgr iA = BRAVATRAInnerAgentFactory.CreateAgentInfoMgr(_strPath);
            i = iA.Insert(ref listAgentinfo);
            return i;
        }

        public void ModifyAgent(AgentInfo agentinfo)
        {
            IAgentInfoMgr iA = BRAVATRAInnerAgentFactory.CreateAgentInfoMgr(_strPath);
            iA.Modify(agentinfo);
        }

        public void ModifyAgent(ref List<AgentInfo> listAgentinfo)
        {
            IAgentInfoMgr iA = BRAVATRAInnerAgentFactory.CreateAgentInfoMgr(_strPath);
            iA.Modify(ref listAgentinfo);
        }

        /// <summary>
        /// Removes one agent and everything keyed by its UUID, in this order: agent record, group
        /// mapping, per-agent inventory stores, policy mapping. Each step is a separate store call.
        /// </summary>
        public void DeleteAgent(string strAgentGUID)
        {
            IAgentInfoMgr iA = BRAVATRAInnerAgentFactory.CreateAgentInfoMgr(_strPath);
            iA.Delete(strAgentGUID);
            IGroupMappingMgr gmm = BRAVATRAInnerAgentFactory.CreateGroupMappingMgr(_strPath);
            GroupMapping gm = new GroupMapping(strAgentGUID);
            // The group mapping is looked up first so Delete runs only when the agent is in a
            // group; the policy mapping below is deleted without such a check.
            bool bGet = gmm.GetMapping(ref gm);
            if (bGet)
            {
                gmm.Delete(strAgentGUID);
            }

            // These stores are built with the agent's UUID, so each Clear empties only that
            // agent's configuration, software, hotfix and hardware data.
            ISysConfiguration iSc = BRAVATRAFactory.CreateSysConfiguration(_strPath, strAgentGUID);
            iSc.Clear();
            ISoftware iS = BRAVATRAFactory.CreateSoftware(_strPath, strAgentGUID);
            iS.Clear();
            IHotfix iHotfix = BRAVATRAFactory.CreateHotfix(_strPath, strAgentGUID);
            iHotfix.Clear();
            IHardwareMgr ihwm = BRAVATRAFactory.CreateHardwareMgr(_strPath, strAgentGUID);
            ihwm.Clear();

            IPolicyMappingMgr pm = BRAVATRAInnerAgentFactory.CreatePolicyMappingMgr(_strPath);
            pm.Delete(strAgentGUID);
        }

        /// <summary>
        /// Deletes all listed agent records with one call, then removes each agent's group mapping,
        /// inventory data and policy mapping one UUID at a time; with an empty list the loop does
        /// nothing.
        /// </summary>
        public void DeleteAgent(ref List<string> listAgentGUID)
        {
            IAgentInfoMgr iA = BRAVATRAInnerAgentFactory.CreateAgentInfoMgr(_strPath);
            iA.Delete(ref listAgentGUID);
            IGroupMappingMgr gmm = BRAVATRAInnerAgentFactory.CreateGroupMappingMgr(_strPath);
            foreach (var str in listAgentGUID)
            {
                GroupMapping gm = new GroupMapping(str);
                bool bGet = gmm.GetMapping(ref gm);
                if (bGet)
                {
                    gmm.Delete(str);
                }

                ISysConfiguration iSc = BRAVATRAFactory.CreateSysConfiguration(_strPath, str);
                iSc.Clear();
                ISoftware iS = BRAVATRAFactory.CreateSoftware(_strPath, str);
                iS.Clear();
                IHotfix iHotfix = BRAVATRAFactory.CreateHotfix(_strPath, str);
                iHotfix.Clear();
                IHardwareMgr ihwm = BRAVATRAFactory.CreateHardwareMgr(_strPath, str);
                ihwm.Clear();

                IPolicyMappingMgr pm = BRAVATRAInnerAgentFactory.CreatePolicyMappingMgr(_strPath);
                pm.Delete(str);
            }
        }

        public void GetAgent(ref List<AgentInfo> listAgentinfo)
        {
            IAgentInfoMgr iA = BRAVATRAInnerAgentFactory.CreateAgentInfoMgr(_strPath);
            iA.Gets(ref listAgentinfo);
        }

        /// <summary>
        /// Fills agentinfo in place, keyed by its UUID, only when the store reports that the agent
        /// exists; otherwise the caller's object is left exactly as passed, and GetAgentInPolicy
        /// then tests the name and MAC fields of what comes back.
        /// </summary>
        public void GetAgentByUUID(ref AgentInfo agentinfo)
        {
            IAgentInfoMgr iA = BRAVATRAInnerAgentFactory.CreateAgentInfoMgr(_strPath);
            bool bExist = iA.IsExist(agentinfo);
            if (bExist)
            {
                iA.Gets(agentinfo.UUID, ref agentinfo);
            }
        }

        //Group
        public void CreateGroup(string strGroupName)
        {
            IGroupListMgr iL = BRAVATRAInnerAgentFactory.CreateGroupListMgr(_strPath);
            iL.Insert(strGroupName);
        }
        public void CreateGroup(ref List<string> listGroupName)
        {
            IGroupListMgr iL = BRAVATRAInnerAgentFactory.CreateGroupListMgr(_strPath);
            iL.Insert(ref listGroupName);
        }

        public void GetGroups(ref List<string> listGroupName)
        {
            IGroupListMgr iL = BRAVATRAInnerAgentFactory.CreateGroupListMgr(_strPath);
            iL.Gets(ref listGroupName);
        }

        public void ReNameGroup(string strOldGroupName, string strNewGroupName)
        {
            // The mappings are renamed before the group-list entry, so agents stay attached to the
            // group under its new name.
            IGroupMappingMgr iG = BRAVATRAInnerAgentFactory.CreateGroupMappingMgr(_strPath);
            iG.ReNameGroup(strOldGroupName, strNewGroupName);

            IGroupListMgr iL = BRAVATRAInnerAgentFactory.CreateGroupListMgr(_strPath);
            iL.RenameGroup(strOldGroupName, strNewGroupName);
        }

        public void DeleteGroup(string strGroupName)
        {
            // Only the mappings and the name are removed. The member agents keep their records and
            // become ungrouped, unlike in DeleteGroupIncludedAgent.
            IGroupMappingMgr iG = BRAVATRAInnerAgentFactory.CreateGroupMappingMgr(_strPath);
            iG.DeleteGroup(strGroupName);

            IGroupListMgr iL = BRAVATRAInnerAgentFactory.CreateGroupListMgr(_strPath);
            iL.Delete(strGroupName);
        }

        public void DeleteGroupIncludedAgent(string strGroupName)
        {
            IGroupMappingMgr iG = BRAVATRAInnerAgentFactory.CreateGroupMappingMgr(_strPath);
            List<string> listUUID = new List<string>();
            // Members are read before DeleteGroup removes the mappings that link them to the
            // group; swapping these two lines would leave listUUID empty and no agent would be
            // deleted.
            iG.GetUUIDByGroup(strGroupName, ref listUUID);
            iG.DeleteGroup(strGroupName);

            IGroupListMgr iL = BRAVATRAInnerAgentFactory.CreateGroupListMgr(_strPath);
            iL.Delete(strGroupName);

            IAgentInfoMgr iA = BRAVATRAInnerAgentFactory.CreateAgentInfoMgr(_strPath);
            // Agent records go in one call. Their group mappings are already gone, so the loop
            // below clears only inventory data and policy mappings.
            iA.Delete(ref listUUID);


            foreach (var str in listUUID)
            {
                ISysConfiguration iSc = BRAVATRAFactory.CreateSysConfiguration(_strPath, str);
                iSc.Clear();
                ISoftware iS = BRAVATRAFactory.CreateSoftware(_strPath, str);
                iS.Clear();
                IHotfix iHotfix = BRAVATRAFactory.CreateHotfix(_strPath, str);
                iHotfix.Clear();
                IHardwareMgr ihwm = BRAVATRAFactory.CreateHardwareMgr(_strPath, str);
                ihwm.Clear();

                IPolicyMappingMgr pm = BRAVATRAInnerAgentFactory.CreatePolicyMappingMgr(_strPath);
                pm.Delete(str);
            }
        }

        public void AddToGroup(string UUID, string strGroupName)
        {
            // Inserts a new mapping; to change the group of an agent that is already mapped,
            // MoveToGroup calls MoveGroup instead.
            IGroupMappingMgr iG = BRAVATRAInnerAgentFactory.CreateGroupMappingMgr(_strPath);
            GroupMapping gm = new GroupMapping(UUID, strGroupName);
            iG.Insert(gm);
        }

        public void AddToGroup(ref List<string> listUUID, string strGroupName)
        {
            IGroupMappingMgr iG = BRAVATRAInnerAgentFactory.CreateGroupMappingMgr(_strPath);
            // One insert per UUID through the same store; the insert results are not collected.
            foreach (var str in listUUID)
            {
                GroupMapping gm = new GroupMapping(str, strGroupName);
                iG.Insert(gm);
            }
        }

        public void RemoveFromGroup(string UUID)
        {
            IGroupMappingMgr iG = BRAVATRAInnerAgentFactory.CreateGroupMappingMgr(_strPath);
            iG.Delete(UUID);
        }

        public void RemoveFromGroup(ref List<string> listUUID)
        {
            IGroupMappingMgr iG = BRAVATRAInnerAgentFactory.CreateGroupMappingMgr(_strPath);
            iG.Delete(ref listUUID);
        }

        public void MoveToGroup(string strUUID, string strGroupName)
        {
            IGroupMappingMgr iG = BRAVATRAInnerAgentFactory.CreateGroupMappingMgr(_strPath);
            iG.MoveGroup(strUUID, strGroupName);
        }

        public void MoveToGroup(ref List<string> listUUID, string strGroupName)
        {
            IGroupMappingMgr iG = BRAVATRAInnerAgentFactory.CreateGroupMappingMgr(_strPath);
            foreach (var str in listUUID)
            {
                iG.MoveGroup(str, strGroupName);
            }
        }

        public void GetAgentsInGroup(ref List<AgentInfo> listAgentinfo, string strGroupName)
        {
            // Results are appended to the caller's list without clearing it, so calling twice with
            // the same list doubles the entries.
            List<string> listUUID = new List<string>();
            IGroupMappingMgr iG = BRAVATRAInnerAgentFactory.CreateGroupMappingMgr(_strPath);
            iG.GetUUIDByGroup(strGroupName, ref listUUID);
            IAgentInfoMgr iA = BRAVATRAInnerAgentFactory.CreateAgentInfoMgr(_strPath);
            foreach (var str in listUUID)
            {
                // A new AgentInfo per UUID keeps the list entries from being one shared object.
                AgentInfo ai = new AgentInfo();
                iA.Gets(str, ref ai);
                listAgentinfo.Add(ai);
            }
        }

        public void GetAgentsGrouped(ref List<AgentInfo> listAgentinfo)
        {
            List<string> listUUID = new List<string>();
            IGroupMappingMgr iG = BRAVATRAInnerAgentFactory.CreateGroupMappingMgr(_strPath);
            // Every UUID with any group mapping is looked up one at a time and appended to the
            // caller's list.
            iG.Gets(ref listUUID);
            IAgentInfoMgr iA = BRAVATRAInnerAgentFactory.CreateAgentInfoMgr(_strPath);
            foreach (var str in listUUID)
            {
                AgentInfo ai = new AgentInfo();
                iA.Gets(str, ref ai);
                listAgentinfo.Add(ai);
            }
        }

        public void GetAgentsNotGrouped(ref List<AgentInfo> listAgentinfo)
        {

            List<string> listAgentUUID = new List<string>();
            IAgentInfoMgr iA = BRAVATRAInnerAgentFactory.CreateAgentInfoMgr(_strPath);
            iA.Gets(ref listAgentUUID);
            List<string> listGroupedUUID = new List<string>();
            IGroupMappingMgr iG = BRAVATRAInnerAgentFactory.CreateGroupMappingMgr(_strPath);
            iG.Gets(ref listGroupedUUID);
            // Except gives the set difference with ordinal string equality and drops duplicates;
            // for agents A, B, C where only B has a mapping, the result is A and C.
            List<string> listNotGroupUUID = listAgentUUID.Except(listGroupedUUID).ToList();


            foreach (var str in listNotGroupUUID)
            {
                AgentInfo ai = new AgentInfo();
                iA.Gets(str, ref ai);
                listAgentinfo.Add(ai);
            }
        }
        //Policy
        public void ApplyPolicy(string strUUID, string strPolicyName)
        {
            IPolicyMappingMgr iP = BRAVATRAInnerAgentFactory.CreatePolicyMappingMgr(_strPath);
            // An agent that already has a mapping goes through ChangePolicy. Otherwise a new
            // mapping starts with an empty previous policy, so the agent's first rollback removes
            // the mapping altogether.
            if (iP.IsAgentPolicied(strUUID))
            {
                iP.ChangePolicy(strUUID, strPolicyName);
            }
            else
            {
                PolicyMapping pm = new PolicyMapping();
                pm.AgentUUID = strUUID;
                pm.CurrentPolicy = strPolicyName;
                pm.PreviousPolicy = string.Empty;
                iP.Insert(pm);
            }

        }

        public bool RollbackPolicy(string strUUID)
        {
            // The result is this availability check, not whether a mapping was then changed. True
            // also comes back when current holds ForbiddenRollbackGUID and previous is set, where
            // neither branch below runs.
            bool bRollback = IsRollbackAvailable(strUUID);
            if (bRollback)
            {
                IPolicyMappingMgr iP = BRAVATRAInnerAgentFactory.CreatePolicyMappingMgr(_strPath);
                PolicyMapping pm = new PolicyMapping(strUUID);
                bool bGet = iP.GetMapping(ref pm);
                if (bGet)
                {
                    // With current P2 and previous P1, the mapping becomes current P1 and previous
                    // ForbiddenRollbackGUID, so IsRollbackAvailable now returns false and only one
                    // step back is possible.
                    if (!string.IsNullOrEmpty(pm.PreviousPolicy) && (pm.CurrentPolicy != CommLib.CommDef.ForbiddenRollbackGUID))
                    {
                        iP.SetCurrentPreviousPolicy(strUUID, pm.PreviousPolicy, CommLib.CommDef.ForbiddenRollbackGUID);
                    }
                    else if ((!string.IsNullOrEmpty(pm.CurrentPolicy)) && (string.IsNullOrEmpty(pm.PreviousPolicy)))
                    {
                        // A mapping with a current policy but no previous one is removed, leaving
                        // the agent without any policy mapping.
                        iP.Delete(strUUID);
                    }
                }
            }
            return bRollback;
        }
        public bool IsRollbackAvailable(string strUUID)
        {
            bool bAvailable = false;
            IPolicyMappingMgr iP = BRAVATRAInnerAgentFactory.CreatePolicyMappingMgr(_strPath);
            PolicyMapping pm = new PolicyMapping(strUUID);
            if (iP.GetMapping(ref pm))
            {
                // Rollback needs a current policy and a previous slot that does not hold
                // ForbiddenRollbackGUID. An empty previous slot still counts as available, and
                // RollbackPolicy handles that case by deleting the mapping.
                if ((!string.IsNullOrEmpty(pm.CurrentPolicy)) && (pm.PreviousPolicy != CommLib.CommDef.ForbiddenRollbackGUID))
                {
                    bAvailable = true;
                }
            }
            return bAvailable;
        }

        public PolicyMapping GetPolicyMapping(string strUUID)
        {
            IPolicyMappingMgr iP = BRAVATRAInnerAgentFactory.CreatePolicyMappingMgr(_strPath);
            PolicyMapping pm = new PolicyMapping(strUUID);
            // If no mapping is found, the UUID-seeded object is replaced by a fresh default one,
            // so the result is never null.
            if (!iP.GetMapping(ref pm))
            {
                pm = new PolicyMapping();
            }
            return pm;
        }

        public List<AgentInfo> GetAgentInPolicy(string strPolicyName)
        {
            List<string> listUUID = new List<string>();
            List<AgentInfo> listAgentinfo = new List<AgentInfo>();
            IPolicyMappingMgr iP = BRAVATRAInnerAgentFactory.CreatePolicyMappingMgr(_strPath);
            iP.GetUUIDByPolicy(strPolicyName, ref listUUID);

            foreach (var str in listUUID)
            {
                AgentInfo ai = new AgentInfo();
                // Only the UUID is set before lookup; GetAgentByUUID leaves the object as is when
                // no agent record exists.
                ai.UUID = str;
                GetAgentByUUID(ref ai);
                // Agents whose computer name or MAC address is null or empty are left out of the
                // result.
                if (!(string.IsNullOrEmpty(ai.ComputerName)) && (!string.IsNullOrEmpty(ai.MACAddress)))
                {
                    listAgentinfo.Add(ai);
                }
            }
            return listAgentinfo;
        }

        public List<string> GetAllPolicy()
        {
            List<string> listPolicyName = new List<string>();
            IPolicyListMgr iP = BRAVATRAInnerAgentFactory.CreatePolicyListMgr(_strPath);
            iP.Gets(ref listPolicyName);
            return listPolicyName;
        }

        public void CreatePolicy(string strPolicyName)
        {
            IPolicyListMgr iP = BRAVATRAInnerAgentFactory.CreatePolicyListMgr(_strPath);
            iP.Insert(strPolicyName);
        }

        public void DeletePolicy(string strPolicyName)
        {
            // Mappings naming the policy are removed before the name leaves the policy list.
            IPolicyMappingMgr iP = BRAVATRAInnerAgentFactory.CreatePolicyMappingMgr(_strPath);
            iP.DeletePolicy(strPolicyName);
            IPolicyListMgr iL = BRAVATRAInnerAgentFactory.CreatePolicyListMgr(_strPath);
            iL.Delete(strPolicyName);
        }

        public bool RenamePolicy(string strOldPolicyName, string strNewPolicyName)
        {
            bool bChanged = false;
            // Renames only when the old name exists and the new one does not, both matched
            // ignoring case; renaming Sales to sales therefore returns false, because sales
            // already matches Sales.
            if (IsPolicyExist(strOldPolicyName) && (!IsPolicyExist(strNewPolicyName)))
            {
                IPolicyListMgr iL = BRAVATRAInnerAgentFactory.CreatePolicyListMgr(_strPath);
                iL.Rename(strOldPolicyName, strNewPolicyName);
                IPolicyMappingMgr iP = BRAVATRAInnerAgentFactory.CreatePolicyMappingMgr(_strPath);
                // Both current and previous slots are renamed, so agents on the policy and their
                // rollback targets follow the new name.
                iP.ReNameCurrentPolicy(strOldPolicyName, strNewPolicyName);
                iP.ReNamePreviousPolicy(strOldPolicyName, strNewPolicyName);

                bChanged = true;
            }
            return bChanged;
        }

        public bool IsPolicyExist(string strPolicyName)
        {
            bool bExist = false;
            List<string> listPolicyName = new List<string>();
            IPolicyListMgr iP = BRAVATRAInnerAgentFactory.CreatePolicyListMgr(_strPath);
            iP.Gets(ref listPolicyName);
            foreach (var policy in listPolicyName)
            {
                // ToLower on both sides makes the match ignore case; the loop stops at the first
                // match, and an empty list gives false.
                if (policy.ToLower() == strPolicyName.ToLower())
                {
                    bExist = true;
                    break;
                }
            }
            return bExist;
        }

        //Other
        public List<PolicyMapping> GetAllPolicyMapping()
        {
            // Returns a new list filled from the store, so changing it does not touch the stored
            // mappings.
            List<PolicyMapping> listPolicyMapping = new List<PolicyMapping>();
            IPolicyMappingMgr iP = BRAVATRAInnerAgentFactory.CreatePolicyMappingMgr(_strPath);
            iP.Gets(ref listPolicyMapping);
            return listPolicyMapping;
        }
    }
}
