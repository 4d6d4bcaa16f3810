/*
 * Lists chipset entries from every agent as one flat result. GetAllAgent reads agents from the
 * path given to the constructor. GetRawChipset uses that list to open a chipset reader per agent
 * UUID and collects each agent's rows. Query converts every row into an AssHWChipset with the
 * agent's computer name, UUID and group name. The group name is looked up in a mapping built from
 * CommDef.DBPath(). Each Query repeats all of these reads.
 */
using dBAccess;
using CommLib;
using System.Collections.Generic;

namespace AssMgr
{
    public class HWChipsetAssMgr:IHWChipsetAssMgr
    {
        /// <summary>
        /// Used for the agent reader and for each chipset reader; the group mapping uses
        /// CommDef.DBPath() instead.
        /// </summary>
        string _strFilePath;

        public HWChipsetAssMgr(string strPath)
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

        private Dictionary<AgentInfo, List<CHIPSET>> GetRawChipset()
        {
            Dictionary<AgentInfo, List<CHIPSET>> dicChipset = new Dictionary<AgentInfo, List<CHIPSET>>();

            List<AgentInfo> listAgent = GetAllAgent();

            IHWChipsetMgr hwMgr;
            foreach (AgentInfo agent in listAgent)
            {
                hwMgr = ADBHWInnerFactory.CreateChipsetMgr(_strFilePath, agent.UUID);
                List<CHIPSET> list = new List<CHIPSET>();
                hwMgr.Gets(ref list);
                dicChipset.Add(agent, list);
            }
            return dicChipset;
        }

        /// <summary>
        /// Produces one record per chipset row. Example: agents with 1 and 0 rows yield a single
        /// record.
        /// </summary>
        public List<AssHWChipset> Query()
        {
            List<AssHWChipset> listChipset = new List<AssHWChipset>();
            Dictionary<AgentInfo, List<CHIPSET>> dicChipset = GetRawChipset();
            foreach (KeyValuePair<AgentInfo, List<CHIPSET>> item in dicChipset)
            {
                foreach (CHIPSET value in item.Value)
                {
                    // GetGroupName is evaluated per row and reloads the full group mapping each
                    // time.
                    listChipset.Add(new AssHWChipset()
                    {
                        Name = value.name,
                        ComputerName = item.Key.ComputerName,
                        UUID = item.Key.UUID,
                        GroupName = GetGroupName(item.Key.UUID),
                    });
                }
            }
            return listChipset;
        }

        private Dictionary<string, string> GetGroupMappingRaw()
        {
            IGroupMappingMgr groupMgr = BRAVATRAInnerAgentFactory.CreateGroupMappingMgr(CommDef.DBPath());
            List<GroupMapping> listGroupMapping = new List<GroupMapping>();
            groupMgr.Gets(ref listGroupMapping);

            Dictionary<string, string> dicGroup = new Dictionary<string, string>();
            foreach (GroupMapping groupMapping in listGroupMapping)
            {
                // Two mappings with the same AgentUUID make Add throw ArgumentException, so the
                // Query fails as a whole.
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
            // An agent missing from the mapping yields an empty string rather than null.
            if (dicGroup.ContainsKey(strUUID))
            {
                return dicGroup[strUUID];
            }
            return string.Empty;
        }
    }
}
