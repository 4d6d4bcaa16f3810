/*
 * Builds optical-drive assets from the database at the constructor's path, with a type filter and
 * a sorted list of distinct types. GetRawODD reads one drive list per agent UUID. Query turns each
 * row into an AssHWODD whose Type is the row's mediatype. GetAllType and the filtered Query both
 * start from a fresh unfiltered Query. Group names come from a mapping stored at CommDef.DBPath(),
 * and each query method reads the database again.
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
    /// 光驱类型资产
    /// </summary>
    public class HWODDAssMgr : IHWODDAssMgr
    {
        /// <summary>
        /// 数据库地址
        /// </summary>
        private string _strFilePath;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="strPath">数据库路径</param>
        public HWODDAssMgr(string strPath)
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
            // This runs a full Query, so the list has one Type per drive, duplicates included.
            List<AssHWODD> listHWHDD = Query();
            IEnumerable<string> listType = from type in listHWHDD select type.Type;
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
            // first of each value in input order. For example, [b, a, b] becomes [a, b].
            listTypeSrc.Sort();
            listTypeSrc = listTypeSrc.Distinct().ToList();
            return listTypeSrc;
        }

        /// <summary>
        /// 获取原始光驱数据
        /// </summary>
        /// <returns>所有光驱的信息字典</returns>
        private Dictionary<AgentInfo, List<ODD>> GetRawODD()
        {
            Dictionary<AgentInfo, List<ODD>> dictODD = new Dictionary<AgentInfo, List<ODD>>();
            List<AgentInfo> listAgentInfo = GetAllAgent();
            foreach (AgentInfo agentInfo in listAgentInfo)
            {
                List<ODD> listRawODD = new List<ODD>();
                // Each agent gets its own drive reader keyed by its UUID. The list it fills,
                // possibly empty, is stored under that agent.
                IHWODDMgr ODDMgr = dBAccess.ADBHWInnerFactory.CreateHWODDMgr(_strFilePath, agentInfo.UUID);
                ODDMgr.Gets(ref listRawODD);

                // Dictionary.Add throws if two agents in the list compare equal under AgentInfo's
                // equality.
                dictODD.Add(agentInfo, listRawODD);
            }
            return dictODD;
        }

        #region 光驱接口

        /// <summary>
        /// 查询光驱
        /// </summary>
        /// <returns>光驱列表</returns>
        public List<AssHWODD> Query()
        {
            List<AssHWODD> listHWODD = new List<AssHWODD>();

            Dictionary<AgentInfo, List<ODD>> dictODD = GetRawODD();
            foreach (var dictODDPair in dictODD)
            {
                foreach (ODD odd in dictODDPair.Value)
                {
                    // One item is made per drive row. Type is taken from mediatype, so the type
                    // filter and GetAllType both work on that field.
                    listHWODD.Add(new AssHWODD
                    {
                        Name = odd.name,
                        Type = odd.mediatype,
                        SerialNumber = odd.serialNumber,
                        ComputerName = dictODDPair.Key.ComputerName,
                        UUID = dictODDPair.Key.UUID,
                        GroupName = GetGroupName(dictODDPair.Key.UUID)
                    });
                }
            }

            return listHWODD;
        }

        /// <summary>
        /// 查询光驱
        /// </summary>
        /// <param name="listConditions">查询条件</param>
        /// <returns>查询结果列表</returns>
        public List<AssHWODD> Query(List<SearchCondition> listConditions)
        {
            // Conditions run in order, and each one filters what the previous one kept, so an item
            // must match all of them. With an empty condition list, the unfiltered list is
            // returned with no clones made.
            List<AssHWODD> listSrc = Query();
            List<AssHWODD> listRet = new List<AssHWODD>();
            foreach (var cond in listConditions)
            {
                // Each condition starts a new result list. Only the Type field is recognised, so a
                // condition on any other field empties the result.
                listRet = new List<AssHWODD>();
                foreach (var info in listSrc)
                {
                    if (cond.strConditionField == AssHardwareODDSortCriterion.Type.ToString())
                    {
                        // Only Equal matches, as an exact, case-sensitive comparison, and matching
                        // items are added as Clone copies.
                        if (cond.eCondition == SearchConditionType.Equal
                            && cond.strConditionData == info.Type)
                        {
                            listRet.Add((AssHWODD)info.Clone());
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
            // The whole mapping is read again on every call, so Query reads it once per drive row.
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
