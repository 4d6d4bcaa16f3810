/*
 * Gathers battery records for every agent into one flat list. Query first calls GetRawBattery,
 * which reads all agents from the database at the constructor path and opens a battery reader for
 * each agent UUID. Query then turns each row into an AssHWBattery and attaches the agent's group
 * name. Group names come from a mapping read from CommDef.DBPath(), not from the constructor path.
 * Only the path is kept between calls, so every Query re-reads everything.
 */
using dBAccess;
using CommLib;
using System.Collections.Generic;


namespace AssMgr
{
    public class HWBatteryAssMgr:IHWBatteryAssMgr
    {
        /// <summary>
        /// This database path is handed both to the agent reader and to every per-agent battery
        /// reader.
        /// </summary>
        string _strFilePath;

        public HWBatteryAssMgr(string strPath)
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

        private Dictionary<AgentInfo, List<BATTERY>> GetRawBattery()
        {
            Dictionary<AgentInfo, List<BATTERY>> dicBattery = new Dictionary<AgentInfo, List<BATTERY>>();

            List<AgentInfo> listAgent = GetAllAgent();

            IHWBatteryMgr hwMgr;
            foreach (AgentInfo agent in listAgent)
            {
                hwMgr = ADBHWInnerFactory.CreateBatteryMgr(_strFilePath,agent.UUID);
                List<BATTERY> list = new List<BATTERY>();
                hwMgr.Gets(ref list);
                dicBattery.Add(agent, list);
            }
            return dicBattery;
        }



        /// <summary>
        /// Makes one record per battery row. An agent with two batteries gives two records sharing
        /// ComputerName and UUID, and an agent with none gives nothing.
        /// </summary>
        public List<AssHWBattery> Query()
        {
            List<AssHWBattery> listBattery = new List<AssHWBattery>();
            Dictionary<AgentInfo, List<BATTERY>> dicBattery = GetRawBattery();
            foreach(KeyValuePair<AgentInfo,List<BATTERY>> item in dicBattery)
            {
                foreach (BATTERY value in item.Value)
                {
                    // GetGroupName runs once per battery row, and each run rebuilds the whole
                    // group mapping from the database.
                    listBattery.Add(new AssHWBattery()
                    {
                        Name = value.name,
                        ComputerName = item.Key.ComputerName,
                        UUID = item.Key.UUID,
                         GroupName = GetGroupName(item.Key.UUID),
                    });
                }
            }
            return listBattery;
        }

        private Dictionary<string, string> GetGroupMappingRaw()
        {
            IGroupMappingMgr groupMgr = BRAVATRAInnerAgentFactory.CreateGroupMappingMgr(CommDef.DBPath());
            List<GroupMapping> listGroupMapping = new List<GroupMapping>();
            groupMgr.Gets(ref listGroupMapping);

            Dictionary<string, string> dicGroup = new Dictionary<string, string>();
            foreach (GroupMapping groupMapping in listGroupMapping)
            {
                // Add throws ArgumentException when two mappings share an AgentUUID, and that
                // exception ends the whole Query.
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
            // An agent with no mapping entry gets an empty group name, not null.
            if (dicGroup.ContainsKey(strUUID))
            {
                return dicGroup[strUUID];
            }
            return string.Empty;
        }
    }
}
