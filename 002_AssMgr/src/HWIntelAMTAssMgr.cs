/*
 * Builds a list of AMT version records across all agents. GetRawIntelAMT reads agents from the
 * stored database path and gathers each agent's rows through a reader opened for its UUID. Query
 * keeps only rows that carry a version and wraps each one in an AssHWIntelAMT with the agent's
 * computer name, UUID and group. The group comes from a mapping read from CommDef.DBPath(). No
 * results are cached between calls.
 */
using System;
using dBAccess;
using CommLib;
using System.Collections.Generic;

namespace AssMgr
{
    public class HWIntelAMTAssMgr:IHWIntelAMTAssMgr
    {
        /// <summary>
        /// Path for the agent reader and the per-agent readers; group names use a different path.
        /// </summary>
        string _strFilePath;

        public HWIntelAMTAssMgr(string strPath)
        {
            _strFilePath = strPath;
        }

        private List<AgentInfo> GetAllAgent()
        {
            List<AgentInfo> listAgent = new List<AgentInfo>();
            IAgentMgr ag = BRAVATRAFactory.CreateAgentMgr(_strFilePath);
            ag.GetAgent(ref listAgent);
            return listAgent;
        }

        private Dictionary<AgentInfo, List<INTELAMT>> GetRawIntelAMT()
        {
            Dictionary<AgentInfo, List<INTELAMT>> dicIntelAMT = new Dictionary<AgentInfo, List<INTELAMT>>();

            List<AgentInfo> listAgent = GetAllAgent();

            IHWIntelAMTMgr hwMgr;
            foreach (AgentInfo agent in listAgent)
            {
                hwMgr = ADBHWInnerFactory.CreateIntelAMTMgr(_strFilePath, agent.UUID);
                List<INTELAMT> list = new List<INTELAMT>();
                hwMgr.Gets(ref list);
                dicIntelAMT.Add(agent, list);
            }
            return dicIntelAMT;
        }

        public List<AssHWIntelAMT> Query()
        {
            List<AssHWIntelAMT> listIntelAMT = new List<AssHWIntelAMT>();
            Dictionary<AgentInfo, List<INTELAMT>> dicIntelAMT = GetRawIntelAMT();
            foreach (KeyValuePair<AgentInfo, List<INTELAMT>> item in dicIntelAMT)
            {
                foreach (INTELAMT value in item.Value)
                {
                    // Rows with a null or empty Version are dropped. An agent whose only row has
                    // an empty Version therefore adds no record, and GetGroupName is not called
                    // for it.
                    if (!String.IsNullOrEmpty(value.Version))
                    {
                        listIntelAMT.Add(new AssHWIntelAMT()
                        {
                            Version = value.Version,
                            ComputerName = item.Key.ComputerName,
                            UUID = item.Key.UUID,
                            GroupName = GetGroupName(item.Key.UUID),
                        });
                    }
                }
            }
            return listIntelAMT;
        }

        private Dictionary<string, string> GetGroupMappingRaw()
        {
            IGroupMappingMgr groupMgr = BRAVATRAInnerAgentFactory.CreateGroupMappingMgr(CommDef.DBPath());
            List<GroupMapping> listGroupMapping = new List<GroupMapping>();
            groupMgr.Gets(ref listGroupMapping);

            Dictionary<string, string> dicGroup = new Dictionary<string, string>();
            foreach (GroupMapping groupMapping in listGroupMapping)
            {
                // Add throws ArgumentException on a repeated AgentUUID, ending Query with that
                // exception.
                dicGroup.Add(groupMapping.AgentUUID, groupMapping.GroupName);
            }
            return dicGroup;
        }

        /// <summary>
        /// 获取策略组
        /// </summary>
        /// <param name="strUUID">代理工具的UUID</param>
        private string GetGroupName(string strUUID)
        {
            Dictionary<string, string> dicGroup = GetGroupMappingRaw();
            // Unmapped agents get an empty group name.
            if (dicGroup.ContainsKey(strUUID))
            {
                return dicGroup[strUUID];
            }
            return string.Empty;
        }
    }
}
