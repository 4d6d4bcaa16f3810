/*
 * Builds a flat list of CPU asset rows from per-agent hardware data and filters it by search
 * conditions. GetAllAgent reads the agents, GetRawCPU asks a per-agent CPU manager for each
 * agent's CPUs, and Query turns every CPU into one AssHWCPU row with the agent's computer name,
 * UUID and group name. The filtered Query and GetAllManufacturer both start from a fresh
 * unfiltered Query, so every call rereads the stored data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using dBAccess;

namespace AssMgr
{
    /// <summary>
    /// 硬件资产 CPU 数据管理。
    /// 负责硬件资产 CPU 的查询、统计功能实现。
    /// </summary>
    public class HWCPUAssMgr : IHWCPUAssMgr
    {
        /// <summary>
        /// Path handed to the agent and CPU manager factories; the group mapping is read from
        /// CommLib.CommDef.DBPath() instead.
        /// </summary>
        private string _strFilePath;
        public HWCPUAssMgr(  string  strPath)
        {
            _strFilePath  =  strPath;
        }

        private List<string> GetAllManufacturerRaw()
        {
            List<AssHWCPU> listAssHWCPU = Query();
            // One entry per CPU row, not per agent, so a manufacturer appears once for each CPU
            // that reports it.
            IEnumerable<string> listRet = from manufacturer in listAssHWCPU
                                          select manufacturer.Manufacturer;
            return new List<string>(listRet);
        }

        /// <summary>
        /// 获取计算机制造商集合。
        /// </summary>
        /// <returns></returns>
        public List<string> GetAllManufacturer()
        {
            List<string> listRet = GetAllManufacturerRaw();

            // Sorting first and then calling Distinct, which keeps first occurrences in order,
            // yields a sorted list without repeats: {"b","a","b"} sorts to {"a","b","b"} and
            // becomes {"a","b"}.
            listRet.Sort();
            listRet = listRet.Distinct().ToList();
            return listRet;
        }

        private Dictionary<AgentInfo, List<CPU>> GetRawCPU()
        {
            Dictionary<AgentInfo, List<CPU>> dictCPU = new Dictionary<AgentInfo, List<CPU>>();
            List<AgentInfo> listAgent = GetAllAgent();
            List<CPU> listCPU;
            IHWCPUMgr hwCPUMgr;

            foreach (AgentInfo ai in listAgent)
            {
                listCPU = new List<CPU>();
                hwCPUMgr = ADBHWInnerFactory.CreateHWCPUMgr(_strFilePath, ai.UUID);
                hwCPUMgr.Gets(ref listCPU);
                // Add throws ArgumentException if the agent list holds the same AgentInfo key
                // twice; an agent with no CPUs still maps to an empty list.
                dictCPU.Add(ai, listCPU);
            }

            return dictCPU;
        }

        public List<AssHWCPU> Query()
        {
            List<AssHWCPU> listHWCPU = new List<AssHWCPU>();
            Dictionary<AgentInfo, List<CPU>> dictCPU = GetRawCPU();
            foreach (KeyValuePair<AgentInfo, List<CPU>> kvp in dictCPU)
            {
                foreach (CPU elem in kvp.Value)
                {
                    // Each CPU becomes its own row, so an agent with no CPUs contributes no rows;
                    // GetGroupName reloads the whole group mapping for every row.
                    listHWCPU.Add(new AssHWCPU()
                    {
                        Name = elem.name,
                        Manufacturer = elem.manufacturer,
                        ID = elem.ID,
                        Type = elem.type,
                        MaxClockSpeedMHz = elem.maxclockspeed,
                        NumberOfCores = elem.numberofcores,
                        NumberOfLogicalProcessores = elem.numberoflogicalprocessores,

                        ComputerName = kvp.Key.ComputerName,
                        UUID = kvp.Key.UUID,
                        GroupName = GetGroupName( kvp.Key.UUID)
                    });
                }
            }

            return listHWCPU;
        }

        /// <summary>
        /// Conditions are applied one after another, each filtering the survivors of the previous
        /// pass, so they combine as AND; an empty condition list returns Query() unchanged, and a
        /// condition on a field other than Speed or Manufacturer empties the result.
        /// </summary>
        public List<AssHWCPU> Query(List<SearchCondition> listConditions)
        {
            List<AssHWCPU> listHWCPU = Query();
            List<AssHWCPU> listHWCPURet = new List<AssHWCPU>();
            ulong iConditionData;
            ulong iElement;
            foreach (SearchCondition sc in listConditions)
            {
                listHWCPURet = new List<AssHWCPU>();
                /// Condition for Hardware CPU Speed Search.
                foreach (AssHWCPU hwCPU in listHWCPU)
                {
                    // Both the condition text and the row's clock speed are parsed as ulong for
                    // every row; since && binds tighter than ||, each branch pairs one comparison
                    // type with its test. Example: LessAndEqual with "3000" keeps a 2400 MHz row
                    // and drops a 3600 MHz one.
                    if (sc.strConditionField == AssHardwareCPUSortCriterion.Speed.ToString())
                    {
                        try
                        {
                            iConditionData = Convert.ToUInt64(sc.strConditionData);
                            iElement = Convert.ToUInt64(hwCPU.MaxClockSpeedMHz);

                            if ((sc.eCondition == SearchConditionType.Equal && iElement == iConditionData)
                                || sc.eCondition == SearchConditionType.LessAndEqual && iElement <= iConditionData
                                || sc.eCondition == SearchConditionType.LargeAndEqual && iElement >= iConditionData)
                            {
                                listHWCPURet.Add((AssHWCPU)hwCPU.Clone());
                            }
                        }
                        catch (FormatException ex1)
                        {
                            // Text that is not a number, is negative, or is too large for ulong
                            // throws; the row is left out and the loop moves to the next row.
                            ex1.ToString();
                            continue;
                        }
                        catch (OverflowException ex2)
                        {
                            ex2.ToString();
                            continue;
                        }
                        catch (Exception ex3)
                        {
                            ex3.ToString();
                            continue;
                        }

                    }
                    /// Condition for Hardware CPU Manufacturer Search.
                    else if ((sc.strConditionField == AssHardwareCPUSortCriterion.Manufacturer.ToString() && sc.eCondition == SearchConditionType.Equal
                    && sc.strConditionData == hwCPU.Manufacturer))
                    {
                        // Manufacturer supports only Equal and uses case-sensitive ordinal string
                        // equality, so "ABC" does not match "abc".
                        listHWCPURet.Add((AssHWCPU)hwCPU.Clone());
                    }
                }

                listHWCPU = listHWCPURet;
            }

            return listHWCPU;
        }

        private List<AgentInfo> GetAllAgent()
        {
            List<AgentInfo> listAgent = new List<AgentInfo>();
            IAgentMgr agentMgr = BRAVATRAFactory.CreateAgentMgr(_strFilePath);
            agentMgr.GetAgent(ref listAgent);
            return listAgent;
        }

        private Dictionary<string, string> GetGroupMappingRaw()
        {
            IGroupMappingMgr gpMgr = BRAVATRAInnerAgentFactory.CreateGroupMappingMgr(CommLib.CommDef.DBPath());
            List<GroupMapping> listGM = new List<GroupMapping>();
            gpMgr.Gets(ref listGM);
            Dictionary<string, string> dictRet = new Dictionary<string, string>();
            foreach (GroupMapping gm in listGM)
            {
                // A duplicate or null AgentUUID makes Add throw, which propagates out of every
                // query that resolves group names.
                dictRet.Add(gm.AgentUUID, gm.GroupName);
            }

            return dictRet;
        }

        private string GetGroupName(string strUUID)
        {
            Dictionary<string, string> dictGroup = GetGroupMappingRaw();
            // Agents without a mapping get an empty group name rather than an error.
            if (dictGroup.ContainsKey(strUUID))
            {
                return dictGroup[strUUID];
            }

            return string.Empty;
        }
    }
}
