/*
 * Lists video adapters from every agent as asset rows and filters them by manufacturer.
 * GetAllAgent supplies the agents, GetRawVGA fetches each agent's adapters through a per-agent
 * manager, and Query makes one row per adapter with its memory in megabytes, the adapter
 * compatibility text as manufacturer, and the agent's name, UUID and group. GetAllManufacturer and
 * the filtered Query both rerun Query, so each call rereads stored data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using dBAccess;

namespace AssMgr
{
    public class HWVGAAssMgr : IHWVGAAssMgr
    {
        private string _strFilePath;

        public HWVGAAssMgr(string strPath)
        {
            _strFilePath = strPath;
        }

        private List<string> GetAllManufacturerRaw()
        {
            List<AssHWVGA> listAssHWVGA = Query();
            IEnumerable<string> listRet = from manufacturer in listAssHWVGA
                                          select manufacturer.Manufacturer;
            return new List<string>(listRet);
        }

        public List<string> GetAllManufacturer()
        {
            List<string> listRet = GetAllManufacturerRaw();

            // Sort then Distinct leaves a sorted list without repeats, e.g. {"b","a","b"} becomes
            // {"a","b"}.
            listRet.Sort();
            listRet = listRet.Distinct().ToList();
            return listRet;
        }

        private Dictionary<AgentInfo, List<VGA>> GetRawVGA()
        {
            Dictionary<AgentInfo, List<VGA>> dictVGA = new Dictionary<AgentInfo, List<VGA>>();
            List<AgentInfo> listAgent = GetAllAgent();
            List<VGA> listVGA;
            IHWVGAMgr hwVGAMgr;

            foreach (AgentInfo ai in listAgent)
            {
                listVGA = new List<VGA>();
                hwVGAMgr = ADBHWInnerFactory.CreateHWVGAMgr(_strFilePath, ai.UUID);
                hwVGAMgr.Gets(ref listVGA);
                // Add throws if the same AgentInfo key appears twice; an agent with no adapters
                // maps to an empty list and yields no rows.
                dictVGA.Add(ai, listVGA);
            }

            return dictVGA;
        }

        public List<AssHWVGA> Query()
        {
            List<AssHWVGA> listHWVGA = new List<AssHWVGA>();
            Dictionary<AgentInfo, List<VGA>> dictVGA = GetRawVGA();
            foreach (KeyValuePair<AgentInfo, List<VGA>> kvp in dictVGA)
            {
                foreach (VGA elem in kvp.Value)
                {
                    uint iVGASize = 0;
                    try
                    {
                        // Parsed as a 32-bit unsigned value: text that is not a number, is
                        // negative, or exceeds 4294967295 falls back to 0.
                        iVGASize = Convert.ToUInt32(elem.adapterram);
                    }
                    catch (FormatException ex1)
                    {
                        ex1.ToString();
                        iVGASize = 0;
                    }
                    catch (OverflowException ex2)
                    {
                        ex2.ToString();
                        iVGASize = 0;
                    }
                    catch (Exception ex3)
                    {
                        ex3.ToString();
                        iVGASize = 0;
                    }
                    // Shifting right by 20 divides by 2^20 and truncates: 1073741824 becomes 1024,
                    // and anything under 1048576 becomes 0.
                    iVGASize = iVGASize >> 20;

                    // Manufacturer is taken from adaptercompatibility, not from a manufacturer
                    // field; GetGroupName reloads the full group mapping for every adapter row.
                    listHWVGA.Add(new AssHWVGA()
                    {
                        Name = elem.name,
                        Manufacturer = elem.adaptercompatibility,
                        SizeMB = iVGASize.ToString(),

                        ComputerName = kvp.Key.ComputerName,
                        UUID = kvp.Key.UUID,
                        GroupName = GetGroupName(kvp.Key.UUID)
                    });
                }
            }

            return listHWVGA;
        }

        /// <summary>
        /// Only Manufacturer with Equal is supported, matched by case-sensitive ordinal equality;
        /// any other condition empties the result. Conditions combine as AND, and an empty list
        /// returns Query() unchanged.
        /// </summary>
        public List<AssHWVGA> Query(List<SearchCondition> listConditions)
        {
            List<AssHWVGA> listHWVGA = Query();
            List<AssHWVGA> listHWVGARet = new List<AssHWVGA>();

            foreach (SearchCondition sc in listConditions)
            {
                listHWVGARet = new List<AssHWVGA>();
                /// Condition for Hardware VGA Manufacturer Search.
                foreach (AssHWVGA hwVGA in listHWVGA)
                {
                    if (sc.strConditionField == AssHardwareVGASortCriterion.Manufacturer.ToString() && sc.eCondition == SearchConditionType.Equal
                                        && sc.strConditionData == hwVGA.Manufacturer)
                    {
                        listHWVGARet.Add((AssHWVGA)hwVGA.Clone());
                    }
                }

                // Each pass hands only its matches to the next condition.
                listHWVGA = listHWVGARet;
            }


            return listHWVGA;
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
            Dictionary<string, string> dictGroup = GetGroupMappingRaw();
            // Unmapped agents get an empty group name.
            if (dictGroup.ContainsKey(strUUID))
            {
                return dictGroup[strUUID];
            }

            return string.Empty;
        }
    }
}
