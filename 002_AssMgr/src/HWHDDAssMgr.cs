/*
 * Builds hard-disk assets from the database at the constructor's path, with sizes turned from
 * bytes into whole gibibytes. It can also filter them and list their distinct interface types.
 * GetRawHDD reads one disk list per agent UUID. Query turns each row into an AssHWHDD carrying
 * computer name, UUID and group name. The filtered Query and GetAllType both start from a fresh
 * unfiltered Query. Group names come from a mapping stored at CommDef.DBPath(). Nothing is cached,
 * so each query method reads the database again.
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
    /// 硬盘类型资产
    /// </summary>
    public class HWHDDAssMgr : IHWHDDAssMgr
    {
        /// <summary>
        /// 数据库地址
        /// </summary>
        private string _strFilePath;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="strPath">数据库路径</param>
        public HWHDDAssMgr(string strPath)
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
            // This runs a full Query, so the list has one Type per disk, duplicates included, as
            // the database holds them at call time.
            List<AssHWHDD> listHWHDD = Query();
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
            // first of each value in input order. For example, [b, a, b] sorts to [a, b, b] and
            // becomes [a, b].
            listTypeSrc.Sort();
            listTypeSrc = listTypeSrc.Distinct().ToList();
            return listTypeSrc;
        }

        /// <summary>
        /// 获取原始硬盘数据
        /// </summary>
        /// <returns>所有硬盘的信息字典</returns>
        private Dictionary<AgentInfo, List<HDD>> GetRawHDD()
        {
            Dictionary<AgentInfo, List<HDD>> dictHDD = new Dictionary<AgentInfo, List<HDD>>();
            List<AgentInfo> listAgentInfo = GetAllAgent();
            foreach (AgentInfo agentInfo in listAgentInfo)
            {
                List<HDD> listRawHDD = new List<HDD>();
                // Each agent gets its own disk reader keyed by its UUID. The list it fills,
                // possibly empty, is stored under that agent.
                IHWHDDMgr HWHDDMgr = dBAccess.ADBHWInnerFactory.CreateHWHDDMgr(_strFilePath, agentInfo.UUID);
                HWHDDMgr.Gets(ref listRawHDD);

                // Dictionary.Add throws if two agents in the list compare equal under AgentInfo's
                // equality.
                dictHDD.Add(agentInfo, listRawHDD);
            }
            return dictHDD;
        }

        #region 硬盘接口

        /// <summary>
        /// 查询硬盘
        /// </summary>
        /// <returns>硬盘列表</returns>
        public List<AssHWHDD> Query()
        {
            List<AssHWHDD> listHWHDD = new List<AssHWHDD>();

            // This holds the disk size in bytes, then in whole gibibytes after the shift below.
            ulong qwHddSizeByte;

            Dictionary<AgentInfo, List<HDD>> dictHDD = GetRawHDD();
            foreach (var dictHDDPair in dictHDD)
            {
                foreach (HDD hdd in dictHDDPair.Value)
                {
                    // The size is reset for each disk, so a failed conversion cannot carry over
                    // the previous disk's size.
                    qwHddSizeByte = 0;
                    try
                    {
                        // Text that is not a number throws FormatException, and a negative or
                        // out-of-range value throws OverflowException. Any exception leaves the
                        // size at 0, so the disk is still listed with size 0 rather than dropped.
                        qwHddSizeByte = Convert.ToUInt64(hdd.size);                          
                    }
                    catch (FormatException ex)
                    {
                        // The exception text is built and thrown away; nothing is logged or
                        // rethrown.
                        ex.ToString();
                        qwHddSizeByte = 0;
                    }
                    catch (OverflowException ex)
                    {
                        ex.ToString();
                        qwHddSizeByte = 0;
                    }
                    catch (Exception ex)
                    {
                        ex.ToString();
                        qwHddSizeByte = 0;
                    }

                    // Shifting right by 30 divides by 1073741824 and drops the remainder. For
                    // example, 500107862016 bytes gives 465, and any size under 1073741824 bytes
                    // gives 0.
                    qwHddSizeByte = qwHddSizeByte >> 30;

                    // SizeGB is stored as a decimal string, and the filtered Query parses it back
                    // into a number for size conditions.
                    listHWHDD.Add(new AssHWHDD
                    {
                        Name = hdd.caption,
                        SerialNumber = hdd.serialNumber,
                        Type = hdd.interfacetype,
                        SizeGB = qwHddSizeByte.ToString(),
                        ComputerName = dictHDDPair.Key.ComputerName,
                        UUID = dictHDDPair.Key.UUID,
                        GroupName = GetGroupName(dictHDDPair.Key.UUID)
                    });
                }
            }

            return listHWHDD;
        }

        /// <summary>
        /// 查询硬盘
        /// </summary>
        /// <param name="listConditions">查询条件</param>
        /// <returns>查询结果列表</returns>
        public List<AssHWHDD> Query(List<SearchCondition> listConditions)
        {
            // Conditions run in order, and each one filters what the previous one kept, so an item
            // must match all of them. With an empty condition list, the unfiltered Query list is
            // returned as it is, with no clones made.
            List<AssHWHDD> listSrc = Query();
            List<AssHWHDD> listRet = new List<AssHWHDD>();
            foreach (var cond in listConditions)
            {
                // Each condition starts a new result list. A condition whose field is neither Size
                // nor Type matches nothing, so it empties the result.
                listRet = new List<AssHWHDD>();
                foreach (var info in listSrc)
                {
                    // Field names are compared with the enum member names as exact, case-sensitive
                    // strings.
                    if (cond.strConditionField == AssHardwareHDDSortCriterion.Size.ToString())
                    {
                        ulong qwHddSizeSelect, qwHddSizeKey;
                        try
                        {
                            // Both sides are parsed as whole gibibytes. If either parse fails, the
                            // item is skipped, so size data that is not a number drops every item.
                            // For example, SizeGB 465 is kept under LargeAndEqual 400 and dropped
                            // under LessAndEqual 400.
                            qwHddSizeSelect = Convert.ToUInt64(cond.strConditionData);
                            qwHddSizeKey = Convert.ToUInt64(info.SizeGB);
                            // Any condition type other than these three keeps nothing for a Size
                            // field.
                            switch (cond.eCondition)
                            {
                                case SearchConditionType.Equal:
                                    {
                                        if (qwHddSizeKey == qwHddSizeSelect)
                                        {
                                            // Items that match are added as Clone copies, not as
                                            // the objects Query built.
                                            listRet.Add((AssHWHDD)info.Clone());
                                        }
                                    }
                                    break;
                                case SearchConditionType.LargeAndEqual:
                                    {
                                        if (qwHddSizeKey >= qwHddSizeSelect)
                                        {
                                            listRet.Add((AssHWHDD)info.Clone());
                                        }
                                    }
                                    break;
                                case SearchConditionType.LessAndEqual:
                                    {
                                        if (qwHddSizeKey <= qwHddSizeSelect)
                                        {
                                            listRet.Add((AssHWHDD)info.Clone());
                                        }
                                    }
                                    break;
                            }
                            continue;
                        }
                        catch (FormatException ex)
                        {
                            ex.ToString();
                            continue;
                        }
                        catch (OverflowException ex)
                        {
                            ex.ToString();
                            continue;
                        }
                        catch (Exception ex)
                        {
                            ex.ToString();
                            continue;
                        }
                    }
                    else if (cond.strConditionField == AssHardwareHDDSortCriterion.Type.ToString())
                    {
                        // Type supports only Equal, as an exact, case-sensitive string comparison.
                        if (cond.eCondition == SearchConditionType.Equal
                            && cond.strConditionData == info.Type)
                        {
                            listRet.Add((AssHWHDD)info.Clone());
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
            // The whole mapping is read again on every call, so Query reads it once per disk row.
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
