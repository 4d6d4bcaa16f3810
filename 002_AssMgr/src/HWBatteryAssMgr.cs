/*
 * Builds a flat list of battery assets from the database at the constructor's path. GetAllAgent
 * reads the agent list. GetRawBattery opens one battery reader per agent UUID and groups the rows
 * by agent. Query turns each row into an AssHWBattery carrying the agent's computer name, UUID and
 * group name. Group names come from a mapping read at CommDef.DBPath(), not at the constructor's
 * path. Nothing is cached, so each Query reads the database again.
 */
using dBAccess;
using CommLib;
using SWLicMgr;
using LogMgr;

using System.Collections.Generic;

namespace AssMgr
{
    /// <summary>
    /// 电池类型资产
    /// </summary>
    public class HWBatteryAssMgr : IHWBatteryAssMgr
    {
        /// <summary>
        /// 数据库地址
        /// </summary>
        private string _strFilePath;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="strPath">数据库路径</param>
        public HWBatteryAssMgr(string strPath)
        {
            // The path is only stored here; no database access happens until Query runs.
            _strFilePath = strPath;
        }

        /// <summary>
        /// 获取所有代理
        /// </summary>
        /// <returns>代理列表</returns>
        private List<AgentInfo> GetAllAgent()
        {
            List<AgentInfo> listAgentInfo = new List<AgentInfo>();
            // A new agent reader is made on each call. The result is whatever GetAgent leaves in
            // the list passed by ref.
            IAgentMgr AgentMgr = dBAccess.BRAVATRAFactory.CreateAgentMgr(_strFilePath);
            AgentMgr.GetAgent(ref listAgentInfo);

            return listAgentInfo;
        }

        /// <summary>
        /// 获取原始电池数据
        /// </summary>
        /// <returns>所有电池的信息字典</returns>
        private Dictionary<AgentInfo, List<BATTERY>> GetRawBattery()
        {
            Dictionary<AgentInfo, List<BATTERY>> dictBattery = new Dictionary<AgentInfo, List<BATTERY>>();
            List<AgentInfo> listAgentInfo = GetAllAgent();
            foreach (AgentInfo agentInfo in listAgentInfo)
            {
                // Each agent gets its own reader, keyed by its UUID. The list it fills, possibly
                // empty, is stored under that agent.
                IHWBatteryMgr CPUMgr = dBAccess.ADBHWInnerFactory.CreateHWBatteryMgr(_strFilePath, agentInfo.UUID);
                List<BATTERY> listRawBattery = new List<BATTERY>();
                CPUMgr.Gets(ref listRawBattery);

                // Dictionary.Add throws if two agents in the list compare equal under AgentInfo's
                // equality.
                dictBattery.Add(agentInfo, listRawBattery);
            }
            return dictBattery;
        }

        /// <summary>
        /// 获取电池数据
        /// </summary>
        /// <returns>电池列表</returns>
        public List<AssHWBattery> Query()
        {
            List<AssHWBattery> listHWBattery = new List<AssHWBattery>();

            Dictionary<AgentInfo, List<BATTERY>> dictBattery = GetRawBattery();
            foreach (var dictBatteryPair in dictBattery)
            {
                foreach (BATTERY Battery in dictBatteryPair.Value)
                {
                    // One output item is made per battery row, so an agent with no batteries adds
                    // nothing.
                    listHWBattery.Add(new AssHWBattery
                    {
                        Name = Battery.name,
                        ComputerName = dictBatteryPair.Key.ComputerName,
                        UUID = dictBatteryPair.Key.UUID,
                        GroupName = GetGroupName(dictBatteryPair.Key.UUID)
                    });
                }
            }

            return listHWBattery;
        }

        /// <summary>
        /// 从数据库中获取原始计算机分组信息映射表
        /// </summary>
        /// <returns>计算机分组信息映射表<UUID:GroupName></returns>
        private Dictionary<string, string> GetGroupMappingRaw()
        {
            // The mapping is read from CommDef.DBPath(), whatever path was passed to the
            // constructor.
            IGroupMappingMgr GroupMappingMgr = BRAVATRAInnerAgentFactory.CreateGroupMappingMgr(CommDef.DBPath());
            List<GroupMapping> listGroupMapping = new List<GroupMapping>();
            GroupMappingMgr.Gets(ref listGroupMapping);

            Dictionary<string, string> dictGroupMapping = new Dictionary<string, string>();

            foreach (GroupMapping mapping in listGroupMapping)
            {
                // Dictionary.Add throws ArgumentException if two mappings share an AgentUUID, and
                // that ends the whole Query.
                dictGroupMapping.Add(mapping.AgentUUID, mapping.GroupName);
            }

            return dictGroupMapping;
        }

        /// <summary>
        /// 根据UUID获取组名
        /// </summary>
        /// <param name="strUUID">Agent UUID</param>
        /// <returns>所属组名字</returns>
        private string GetGroupName(string strUUID)
        {
            // The whole mapping is read again on every call, so Query reads it once per battery
            // row.
            Dictionary<string, string> dictGroupMapping = GetGroupMappingRaw();
            if (dictGroupMapping.ContainsKey(strUUID))
            {
                return dictGroupMapping[strUUID];
            }
            else
            {
                // An agent with no group mapping gets an empty group name, not null.
                return string.Empty;
            }
        }
    }
}
