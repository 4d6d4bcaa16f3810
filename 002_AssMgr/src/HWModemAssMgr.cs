/*
 * Builds modem assets from the database at the constructor's path, with a manufacturer filter and
 * a sorted list of distinct manufacturers. GetRawModem reads one modem list per agent UUID. Query
 * turns each row into an AssHWModem whose Manufacturer is the row's providername.
 * GetAllManufacturer and the filtered Query both start from a fresh unfiltered Query. Group names
 * come from a mapping stored at CommDef.DBPath(), and each query method reads the database again.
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
    /// Modem类型资产
    /// </summary>
    public class HWModemAssMgr : IHWModemAssMgr
    {
        /// <summary>
        /// 数据库地址
        /// </summary>
        private string _strFilePath;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="strPath">数据库路径</param>
        public HWModemAssMgr(string strPath)
        {
            // The path is only stored here; reads happen in the query methods.
            _strFilePath = strPath;
        }

        /// <summary>
        /// 获取所有厂商原始数据
        /// </summary>
        /// <returns>所有厂商列表原始数据</returns>
        private List<string> GetAllManufacturerRaw()
        {
            // This runs a full Query, so the list has one manufacturer per modem, duplicates
            // included.
            List<AssHWModem> listHWModem = Query();
            IEnumerable<string> listManufacturer = from manufacturer in listHWModem select manufacturer.Manufacturer;
            return new List<string>(listManufacturer);
        }

        /// <summary>
        /// 获取所有厂商
        /// </summary>
        /// <returns>所有厂商列表</returns>
        public List<string> GetAllManufacturer()
        {
            List<string> listManufacturerSrc = GetAllManufacturerRaw();
            listManufacturerSrc.Sort();
            // Sorting before Distinct keeps the result sorted, because LINQ's Distinct keeps the
            // first of each value in input order. For example, [b, a, b] becomes [a, b].
            listManufacturerSrc = listManufacturerSrc.Distinct().ToList();
            return listManufacturerSrc;
        }

        /// <summary>
        /// 获取原始Modem数据
        /// </summary>
        /// <returns>所有Modem的信息字典</returns>
        private Dictionary<AgentInfo, List<MODEM>> GetRawModem()
        {
            Dictionary<AgentInfo, List<MODEM>> dictModem = new Dictionary<AgentInfo, List<MODEM>>();
            List<AgentInfo> listAgentInfo = GetAllAgent();
            foreach (AgentInfo agentInfo in listAgentInfo)
            {
                List<MODEM> listRawModem = new List<MODEM>();
                // Each agent gets its own modem reader keyed by its UUID. The list it fills,
                // possibly empty, is stored under that agent.
                IHWModemMgr ModemMgr = dBAccess.ADBHWInnerFactory.CreateHWModemMgr(_strFilePath, agentInfo.UUID);
                ModemMgr.Gets(ref listRawModem);

                // Dictionary.Add throws if two agents in the list compare equal under AgentInfo's
                // equality.
                dictModem.Add(agentInfo, listRawModem);
            }
            return dictModem;
        }

        #region modem接口

        /// <summary>
        /// 查询modem
        /// </summary>
        /// <returns>modem列表</returns>
        public List<AssHWModem> Query()
        {
            List<AssHWModem> listHWModem = new List<AssHWModem>();

            Dictionary<AgentInfo, List<MODEM>> dictModem = GetRawModem();
            foreach (var dictModemPair in dictModem)
            {
                foreach (MODEM modem in dictModemPair.Value)
                {
                    // One item is made per modem row. Manufacturer is taken from providername, so
                    // filters and the manufacturer list both work on that field.
                    listHWModem.Add(new AssHWModem
                    {
                        Name = modem.name,
                        Manufacturer = modem.providername,
                        ModemPort = modem.port,
                        ComputerName = dictModemPair.Key.ComputerName,
                        UUID = dictModemPair.Key.UUID,
                        GroupName = GetGroupName(dictModemPair.Key.UUID)
                    });
                }
            }

            return listHWModem;
        }

        /// <summary>
        /// 查询modem
        /// </summary>
        /// <param name="listConditions">查询条件</param>
        /// <returns>查询结果列表</returns>
        public List<AssHWModem> Query(List<SearchCondition> listConditions)
        {
            // Conditions run in order, and each one filters what the previous one kept, so an item
            // must match all of them. With an empty condition list, the unfiltered list is
            // returned with no clones made.
            List<AssHWModem> listSrc = Query();
            List<AssHWModem> listRet = new List<AssHWModem>();
            foreach (var cond in listConditions)
            {
                // Each condition starts a new result list. Only the Manufacturer field is
                // recognised, so a condition on any other field empties the result.
                listRet = new List<AssHWModem>();
                foreach (var info in listSrc)
                {
                    if (cond.strConditionField == AssHardwareModemSortCriterion.Manufacturer.ToString())
                    {
                        // Only Equal matches, as an exact, case-sensitive comparison; other
                        // condition types keep nothing. Matching items are added as Clone copies.
                        if (cond.eCondition == SearchConditionType.Equal
                            && cond.strConditionData == info.Manufacturer)
                        {
                            listRet.Add((AssHWModem)info.Clone());
                        }
                    }
                }
                // The items this condition kept become the input for the next condition.
                listSrc = listRet;
            }
            return listSrc;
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
            // The whole mapping is read again on every call, so Query reads it once per modem row.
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
