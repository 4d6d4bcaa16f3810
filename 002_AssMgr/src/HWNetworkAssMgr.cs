/*
 * Builds network-adapter assets from the database at the constructor's path, and filters or
 * summarises them by manufacturer and adapter type. GetRawNetwork reads one adapter list per agent
 * UUID, and Query turns each row into an AssHWNetwork. Every other public method starts from a
 * fresh unfiltered Query. The NetworkAdapterType overloads turn the enum into a Type string and
 * then reuse the condition-list Query. That string is CommDef.MobileBroanbandString for
 * MobileBroadband and the enum name for any other value. Group names come from a mapping stored at
 * CommDef.DBPath().
 */
using dBAccess;
using CommLib;
using SWLicMgr;
using LogMgr;

using System;
using System.Collections.Generic;
using System.Linq;

namespace AssMgr
{
    /// <summary>
    /// 网卡类型资产
    /// </summary>
    public class HWNetworkAssMgr : IHWNetworkAssMgr
    {
        /// <summary>
        /// 数据库地址
        /// </summary>
        private string _strFilePath;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="strPath">数据库路径</param>
        public HWNetworkAssMgr(string strPath)
        {
            // The path is only stored here; reads happen in the query methods.
            _strFilePath = strPath;
        }

        /// <summary>
        /// 获取所有类型原始数据
        /// </summary>
        /// <returns>所有类型列表原始数据</returns>
        private List<string> GetAllTypeRaw()
        {
            // This runs a full Query, so the list has one Type per adapter, duplicates included.
            List<AssHWNetwork> listHWNetwork = Query();
            IEnumerable<string> listType = from type in listHWNetwork select type.Type;
            return new List<string>(listType);
        }

        /// <summary>
        /// 获取所有类型
        /// </summary>
        /// <returns>所有类型列表</returns>
        public List<string> GetAllType()
        {
            List<string> listTypeSrc = GetAllTypeRaw();
            // Sorting before Distinct keeps the result sorted, because LINQ's Distinct keeps the
            // first of each value in input order.
            listTypeSrc.Sort();
            listTypeSrc = listTypeSrc.Distinct().ToList();
            return listTypeSrc;
        }

        /// <summary>
        /// 获取所有厂商原始数据
        /// </summary>
        /// <returns>所有厂商列表原始数据</returns>
        private List<string> GetAllManufacturerRaw()
        {
            // This runs a full Query, so the list has one manufacturer per adapter, duplicates
            // included.
            List<AssHWNetwork> listHWNetwork = Query();
            IEnumerable<string> listManufacturer = from manufacturer in listHWNetwork select manufacturer.Manufacturer;
            return new List<string>(listManufacturer);
        }

        /// <summary>
        /// 获取所有厂商
        /// </summary>
        /// <returns>所有厂商列表</returns>
        public List<string> GetAllManufacturer()
        {
            List<string> listManufacturerSrc = GetAllManufacturerRaw();
            // The same sort-then-Distinct step as GetAllType: for example, [b, a, b] becomes [a,
            // b].
            listManufacturerSrc.Sort();
            listManufacturerSrc = listManufacturerSrc.Distinct().ToList();
            return listManufacturerSrc;
        }

        /// <summary>
        /// 获取指定类型所以厂商的原始数据
        /// </summary>
        /// <returns>所有厂商列表原始数据</returns>
        private List<string> GetAllManufacturerRaw(NetworkAdapterType netType)
        {
            // The enum is turned into the text compared against Type: MobileBroadband uses
            // CommDef.MobileBroanbandString, and any other value uses its enum name. This mapping
            // must stay the same as the one in the NetworkAdapterType Query overloads.
            string strType = string.Empty;
            if (netType == NetworkAdapterType.MobileBroadband)
            {
                strType = CommDef.MobileBroanbandString;
            }
            else
            {
                strType = netType.ToString();
            }
            List<AssHWNetwork> listHWNetwork = Query();
            // Only adapters whose Type equals that text exactly are used. A type that never
            // appears in the data gives an empty list.
            IEnumerable<string> listManufacturer = from manufacturer in listHWNetwork 
                                                   where manufacturer.Type == strType
                                                   select manufacturer.Manufacturer;
            return new List<string>(listManufacturer);
        }

        /// <summary>
        /// 获取指定类型所以厂商
        /// </summary>
        /// <returns>所有厂商列表</returns>
        public List<string> GetAllManufacturer(NetworkAdapterType netType)
        {
            List<string> listManufacturerSrc = GetAllManufacturerRaw(netType);
            // Sorted and then made distinct, so the list stays in order with each manufacturer
            // once.
            listManufacturerSrc.Sort();
            listManufacturerSrc = listManufacturerSrc.Distinct().ToList();
            return listManufacturerSrc;
        }

        /// <summary>
        /// 获取原始网卡数据
        /// </summary>
        /// <returns>所有网卡的信息字典</returns>
        private Dictionary<AgentInfo, List<NETWORK>> GetRawNetwork()
        {
            Dictionary<AgentInfo, List<NETWORK>> dictNetwork = new Dictionary<AgentInfo, List<NETWORK>>();
            List<AgentInfo> listAgentInfo = GetAllAgent();
            foreach (AgentInfo agentInfo in listAgentInfo)
            {
                List<NETWORK> listRawNetwork = new List<NETWORK>();
                // Each agent gets its own adapter reader keyed by its UUID. The list it fills,
                // possibly empty, is stored under that agent.
                IHWNetworkMgr NetworkMgr = dBAccess.ADBHWInnerFactory.CreateHWNetworkMgr(_strFilePath, agentInfo.UUID);
                NetworkMgr.Gets(ref listRawNetwork);

                // Dictionary.Add throws if two agents in the list compare equal under AgentInfo's
                // equality.
                dictNetwork.Add(agentInfo, listRawNetwork);
            }
            return dictNetwork;
        }

        #region 网络接口

        /// <summary>
        /// 查询网卡
        /// </summary>
        /// <returns>网卡列表</returns>
        public List<AssHWNetwork> Query()
        {
            List<AssHWNetwork> listHWNetwork = new List<AssHWNetwork>();

            Dictionary<AgentInfo, List<NETWORK>> dictNetwork = GetRawNetwork();
            foreach (var dictNetworkPair in dictNetwork)
            {
                foreach (NETWORK Network in dictNetworkPair.Value)
                {
                    // One item is made per adapter row; Type holds the raw type text that the type
                    // filters compare against.
                    listHWNetwork.Add(new AssHWNetwork
                    {
                        Name = Network.name,
                        Type = Network.type,
                        Manufacturer = Network.manufacturer,
                        MAC = Network.mac,
                        ComputerName = dictNetworkPair.Key.ComputerName,
                        UUID = dictNetworkPair.Key.UUID,
                        GroupName = GetGroupName(dictNetworkPair.Key.UUID)
                    });
                }
            }

            return listHWNetwork;
        }

        /// <summary>
        /// 查询网卡
        /// </summary>
        /// <param name="listConditions">查询条件</param>
        /// <returns>查询结果列表</returns>
        public List<AssHWNetwork> Query(List<SearchCondition> listConditions)
        {
            // Conditions run in order, and each one filters what the previous one kept, so an item
            // must match all of them. With an empty condition list, the unfiltered list is
            // returned with no clones made.
            List<AssHWNetwork> listSrc = Query();
            List<AssHWNetwork> listRet = new List<AssHWNetwork>();
            foreach (var cond in listConditions)
            {
                // Each condition starts a new result list. Only Manufacturer and Type fields are
                // recognised, so a condition on any other field empties the result.
                listRet = new List<AssHWNetwork>();
                foreach (var info in listSrc)
                {
                    if (cond.strConditionField == AssHardwareNetworkSortCriterion.Manufacturer.ToString())
                    {
                        // For both fields only Equal matches, as an exact, case-sensitive
                        // comparison, and matching items are added as Clone copies.
                        if (cond.eCondition == SearchConditionType.Equal
                            && cond.strConditionData == info.Manufacturer)
                        {
                            listRet.Add((AssHWNetwork)info.Clone());
                        }
                    }
                    else if (cond.strConditionField == AssHardwareNetworkSortCriterion.Type.ToString())
                    {
                        if (cond.eCondition == SearchConditionType.Equal
                            && cond.strConditionData == info.Type)
                        {
                            listRet.Add((AssHWNetwork)info.Clone());
                        }
                    }
                }
                // The items this condition kept become the input for the next condition.
                listSrc = listRet;
            }
            return listSrc;
        }

        /// <summary>
        /// 查询网卡
        /// </summary>
        /// <param name="netType">网卡类型</param>
        /// <returns>网卡列表</returns>
        public List<AssHWNetwork> Query(NetworkAdapterType netType)
        {
            // This builds one Type-equals condition, so the result matches the condition-list
            // Query given only that condition.
            List<SearchCondition> listConditions = new List<SearchCondition>();
            SearchCondition cond = new SearchCondition();
            cond.strConditionField = AssHardwareNetworkSortCriterion.Type.ToString();
            cond.eCondition = SearchConditionType.Equal;
            // The enum-to-text mapping here must stay the same as the one in
            // GetAllManufacturerRaw.
            if (netType == NetworkAdapterType.MobileBroadband)
            {
                cond.strConditionData = CommDef.MobileBroanbandString;
            }
            else
            {
                cond.strConditionData = netType.ToString();
            }
            listConditions.Add(cond);
            return Query(listConditions);
        }

        /// <summary>
        /// 查询网卡
        /// </summary>
        /// <param name="netType">网卡类型</param>
        /// <param name="listConditions">查询条件</param>
        /// <returns>查询结果列表</returns>
        public List<AssHWNetwork> Query(NetworkAdapterType netType, List<SearchCondition> listConditions)
        {
            SearchCondition cond = new SearchCondition();
            cond.strConditionField = AssHardwareNetworkSortCriterion.Type.ToString();
            cond.eCondition = SearchConditionType.Equal;
            if (netType == NetworkAdapterType.MobileBroadband)
            {
                cond.strConditionData = CommDef.MobileBroanbandString;
            }
            else
            {
                cond.strConditionData = netType.ToString();
            }
            // The type condition is added to the caller's own list, so that list grows by one
            // entry on every call. The type filter runs after the caller's conditions.
            listConditions.Add(cond);
            return Query(listConditions);
        }

        #endregion

        /// <summary>
        /// 获取所有代理
        /// </summary>
        /// <returns>代理列表</returns>
        private List<AgentInfo> GetAllAgent()
        {
            List<AgentInfo> listAgentInfo = new List<AgentInfo>();
            IAgentMgr AgentMgr = dBAccess.BRAVATRAFactory.CreateAgentMgr(_strFilePath);
            AgentMgr.GetAgent(ref listAgentInfo);

            return listAgentInfo;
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
            // The whole mapping is read again on every call, so Query reads it once per adapter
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
