/*
 * Summarises each agent's memory modules into one RAM asset row and filters those rows by total
 * size. GetAllAgent supplies the agents, GetRawRAM fetches each agent's modules through a
 * per-agent manager, and Query converts module capacities to whole gigabytes, adds them up and
 * counts the modules. The filtered Query reruns the unfiltered one each time and keeps the rows
 * whose total size satisfies every condition.
 */
using System;
using System.Collections.Generic;
using dBAccess;

namespace AssMgr
{
    /// <summary>
    /// 硬件资产 RAM 数据管理。
    /// 负责硬件资产 RAM 的查询、统计功能实现。
    /// </summary>
    public class HWRAMAssMgr : IHWRAMAssMgr
    {
        private string _strFilePath;

        public HWRAMAssMgr(string strPath)
        {
            _strFilePath = strPath;
        }

        /// <summary>
        /// Maps every agent to its modules; Add throws if the same AgentInfo key appears twice, and
        /// an agent without modules maps to an empty list.
        /// </summary>
        private Dictionary<AgentInfo, List<RAM>> GetRawRAM()
        {
            Dictionary<AgentInfo, List<RAM>> dictRAM = new Dictionary<AgentInfo, List<RAM>>();
            List<AgentInfo> listAgent = GetAllAgent();
            List<RAM> listRAM;
            IHWRAMMgr hwRAMMgr;

            foreach (AgentInfo ai in listAgent)
            {
                listRAM = new List<RAM>();
                hwRAMMgr = ADBHWInnerFactory.CreateHWRAMMgr(_strFilePath, ai.UUID);
                hwRAMMgr.Gets(ref listRAM);
                dictRAM.Add(ai, listRAM);
            }

            return dictRAM;
        }

        public List<AssHWRAM> Query()
        {
            List<AssHWRAM> listHWRAM = new List<AssHWRAM>();
            Dictionary<AgentInfo, List<RAM>> dictRAM = GetRawRAM();
            ulong ulSum;
            List<ulong> listUlong;
            ulong ulRAMSize;
            // Unlike the CPU and VGA views, this emits exactly one row per agent, even when the
            // agent has no modules, in which case TotalSizeGB and Slot are both "0".
            foreach (KeyValuePair<AgentInfo, List<RAM>> kvp in dictRAM)
            {
                ulSum = 0;
                listUlong = new List<ulong>();
                foreach (RAM elem in kvp.Value)
                {
                    ulRAMSize = 0;
                    try
                    {
                        // Shifting right by 30 divides by 2^30 and truncates per module before
                        // summing: 8589934592 becomes 8, while a 536870912 module becomes 0 and
                        // adds nothing.
                        ulRAMSize = Convert.ToUInt64(elem.capacity);
                        ulRAMSize = ulRAMSize >> 30;
                    }
                    catch (FormatException ex1)
                    {
                        // A capacity that cannot be parsed or does not fit in ulong counts as 0
                        // but is still added to the list, so it still counts as a slot.
                        ex1.ToString();
                        ulRAMSize = 0;
                    }
                    catch (OverflowException ex2)
                    {
                        ex2.ToString();
                        ulRAMSize = 0;
                    }
                    catch (Exception ex3)
                    {
                        ex3.ToString();
                        ulRAMSize = 0;
                    }
                    listUlong.Add(ulRAMSize);
                }

                foreach (ulong elem in listUlong)
                {
                    ulSum += elem;
                }
                // Slot is the number of module entries, including those whose size became 0;
                // because sizes are truncated per module, two 536870912 modules total "0".
                listHWRAM.Add(new AssHWRAM()
                {
                    TotalSizeGB = ulSum.ToString(),
                    Slot = listUlong.Count.ToString(),
                    ComputerName = kvp.Key.ComputerName,
                    UUID = kvp.Key.UUID,
                    GroupName = GetGroupName(kvp.Key.UUID)
                });
            }

            return listHWRAM;
        }

        /// <summary>
        /// Conditions combine as AND, each narrowing the previous pass; an empty list returns
        /// Query() unchanged, and a condition on any field other than TotalSize empties the result.
        /// </summary>
        public List<AssHWRAM> Query(List<SearchCondition> listConditions)
        {
            List<AssHWRAM> listHWRAM = Query();
            List<AssHWRAM> listHWRAMRet = new List<AssHWRAM>();
            ulong iConditionData;
            ulong iElement;
            
            foreach (SearchCondition sc in listConditions)
            {

                listHWRAMRet = new List<AssHWRAM>();

                /// Condition for Hardware RAM Size Search.
                foreach (AssHWRAM hwRAM in listHWRAM)
                {
                    if (sc.strConditionField == AssHardwareRAMSortCriterion.TotalSize.ToString())
                    {
                        try
                        {
                            // TotalSizeGB is parsed back from the string written by Query.
                            // Example: LargeAndEqual with "8" keeps rows totalling 8 or 16 and
                            // drops one totalling 4.
                            iConditionData = Convert.ToUInt64(sc.strConditionData);
                            iElement = Convert.ToUInt64(hwRAM.TotalSizeGB);

                            if ((sc.eCondition == SearchConditionType.Equal && iElement == iConditionData)
                                || sc.eCondition == SearchConditionType.LessAndEqual && iElement <= iConditionData
                                || sc.eCondition == SearchConditionType.LargeAndEqual && iElement >= iConditionData)
                            {
                                listHWRAMRet.Add((AssHWRAM)hwRAM.Clone());
                            }
                        }
                        catch (FormatException ex1)
                        {
                            // A failed parse drops the row; with non-numeric condition text every
                            // row is dropped for this condition.
                            ex1.ToString();
                        }
                        catch (OverflowException ex2)
                        {
                            ex2.ToString();
                        }
                        catch (Exception ex3)
                        {
                            ex3.ToString();
                        }
                    }
                }

                listHWRAM = listHWRAMRet;
            }

            return listHWRAM;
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
                // Add throws on a duplicate or null AgentUUID.
                dictRet.Add(gm.AgentUUID, gm.GroupName);
            }

            return dictRet;
        }

        private string GetGroupName(string strUUID)
        {
            // The mapping is reloaded on every call, once per agent row; unmapped agents get an
            // empty group name.
            Dictionary<string, string> dictGroup = GetGroupMappingRaw();
            if (dictGroup.ContainsKey(strUUID))
            {
                return dictGroup[strUUID];
            }

            return string.Empty;
        }
    }
}
