/*
 * Collects Bluetooth entries from all agents into one list. GetRawBluetooth loads the agent list
 * from the stored database path and reads each agent's rows through a reader created for that
 * agent's UUID. Query flattens those rows into AssHWBluetooth records carrying the agent's
 * computer name, UUID and group. The group comes from a mapping loaded from CommDef.DBPath().
 * Nothing is cached, so each Query reads the database again.
 */
using dBAccess;
using CommLib;
using System.Collections.Generic;

namespace AssMgr
{
    public class HWBluetoothAssMgr:IHWBluetoothAssMgr
    {
        string _strFilePath;

        public HWBluetoothAssMgr(string strPath)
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
        /// <summary>
        /// Maps each agent to its own rows. An agent with no Bluetooth rows still gets an entry
        /// with an empty list, which Query simply passes over.
        /// </summary>
        private Dictionary<AgentInfo, List<BLUETOOTH>> GetRawBluetooth()
        {
            Dictionary<AgentInfo, List<BLUETOOTH>> dicBluetooth = new Dictionary<AgentInfo, List<BLUETOOTH>>();

            List<AgentInfo> listAgent = GetAllAgent();

            IHWBluetoothMgr hwMgr;
            foreach (AgentInfo agent in listAgent)
            {
                hwMgr = ADBHWInnerFactory.CreateBluetoothMgr(_strFilePath, agent.UUID);
                List<BLUETOOTH> list = new List<BLUETOOTH>();
                hwMgr.Gets(ref list);
                dicBluetooth.Add(agent, list);
            }
            return dicBluetooth;
        }



        /// <summary>
        /// Returns one record per row, so N rows across all agents give N records whatever the
        /// agent count.
        /// </summary>
        public List<AssHWBluetooth> Query()
        {
            List<AssHWBluetooth> listBluetooth = new List<AssHWBluetooth>();
            Dictionary<AgentInfo, List<BLUETOOTH>> dicBluetooth = GetRawBluetooth();
            foreach (KeyValuePair<AgentInfo, List<BLUETOOTH>> item in dicBluetooth)
            {
                foreach (BLUETOOTH value in item.Value)
                {
                    // Each record triggers a fresh GetGroupName call, and each call reloads the
                    // entire mapping.
                    listBluetooth.Add(new AssHWBluetooth()
                    {
                        Name = value.name,
                        ComputerName = item.Key.ComputerName,
                        UUID = item.Key.UUID,
                        GroupName = GetGroupName(item.Key.UUID),
                    });
                }
            }
            return listBluetooth;
        }

        private Dictionary<string, string> GetGroupMappingRaw()
        {
            IGroupMappingMgr groupMgr = BRAVATRAInnerAgentFactory.CreateGroupMappingMgr(CommDef.DBPath());
            List<GroupMapping> listGroupMapping = new List<GroupMapping>();
            groupMgr.Gets(ref listGroupMapping);

            Dictionary<string, string> dicGroup = new Dictionary<string, string>();
            foreach (GroupMapping groupMapping in listGroupMapping)
            {
                // Add throws ArgumentException if the same AgentUUID appears twice in the mapping,
                // which aborts Query.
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
            // An agent that appears in no mapping gets string.Empty as its group.
            if (dicGroup.ContainsKey(strUUID))
            {
                return dicGroup[strUUID];
            }
            return string.Empty;
        }
    }
}
