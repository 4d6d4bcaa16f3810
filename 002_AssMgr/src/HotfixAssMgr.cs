/*
 * Gathers installed hotfixes from every agent and answers lookups by program description and
 * hotfix id. Two collection paths exist: GetAllHotfix merges all agents into one list with
 * duplicates removed by HotfixEqualComparer, feeding the program and id lists, while
 * QueryRawHotfix keeps hotfixes grouped per agent, feeding the Query overloads that emit one
 * AssHotfix row per hotfix per agent. Every public call rereads agents and hotfixes through
 * managers created from _strFilePath. Program and id matching lowercases both sides, so it ignores
 * case.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using dBAccess;

namespace AssMgr
{
    internal class HotfixAssMgr : IHotfixAssMgr
    {
        /// <summary>
        /// Path given to the agent and hotfix factories; group names come from
        /// CommLib.CommDef.DBPath() instead.
        /// </summary>
        private string _strFilePath;
        public HotfixAssMgr(string strDBPath)
        {
            _strFilePath = strDBPath;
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
                // Add throws on a duplicate or null AgentUUID, failing any query that resolves
                // group names.
                dictRet.Add(gm.AgentUUID, gm.GroupName);
            }

            return dictRet;
        }

        private string GetGroupName(string strUUID)
        {
            // The mapping is rebuilt on every call, and the Query overloads call this once per
            // row; unmapped agents get an empty group name.
            Dictionary<string, string> dictGroup = GetGroupMappingRaw();
            if (dictGroup.ContainsKey(strUUID))
            {
                return dictGroup[strUUID];
            }

            return string.Empty;
        }

        private List<Hotfix> GetAllHotfix()
        {
            List<Hotfix> listHotfix = new List<Hotfix>();

            List<AgentInfo> listAgent = GetAllAgent();
            List<Hotfix> listAgentHotfix;
            IHotfix hotfixMgr;

            foreach (AgentInfo ai in listAgent)
            {
                listAgentHotfix = new List<Hotfix>();
                hotfixMgr = BRAVATRAFactory.CreateHotfix(_strFilePath, ai.UUID);
                hotfixMgr.GetHotFixes(ref listAgentHotfix);
                foreach (Hotfix hf in listAgentHotfix)
                {
                    // Contains scans the whole merged list with HotfixEqualComparer, so a hotfix
                    // already seen on an earlier agent is kept only in its first-seen form; what
                    // counts as equal is up to that comparer.
                    if (!listHotfix.Contains(hf, new HotfixEqualComparer<Hotfix>()))
                    {
                        listHotfix.Add(hf);
                    }
                }
            }

            return listHotfix;
        }

        private List<string> GetAllProgramRaw()
        {
            List<Hotfix> listHotfix = GetAllHotfix();
            IEnumerable<string> listRet = from p1 in listHotfix
                                          select p1.description;

            return new List<string>(listRet);
        }

        public List<string> GetAllProgram()
        {
            List<string> listRet = GetAllProgramRaw();
            // Sort then Distinct gives each description once in sorted order, e.g. {"b","a","b"}
            // becomes {"a","b"}.
            listRet.Sort();
            return listRet.Distinct().ToList();
        }

        /// <summary>
        /// 查询所有补丁编号。
        /// </summary>
        /// <returns></returns>
        public List<string> GetAllHotfixByProgram()
        {
            List<Hotfix> listHotfix = GetAllHotfix();
            // Ids are deduplicated but not sorted; they keep the order in which they first appear
            // across agents.
            IEnumerable<string> listRet = (from h1 in listHotfix
                                           select h1.id).Distinct();
            return listRet.ToList();
        }

        /// <summary>
        /// 查询指定应用程序的所有补丁编号。
        /// </summary>
        /// <param name="strProgram"></param>
        /// <returns></returns>
        public List<string> GetAllHotfixByProgram(string strProgram)
        {
            List<Hotfix> listHotfix = GetAllHotfix();
            // Compares lowercased descriptions, so strProgram and every description must be
            // non-null; ids are returned as found in the merged list, without a further Distinct.
            IEnumerable<string> listHotfixRet = from h1 in listHotfix
                                                where h1.description.ToLower() == strProgram.ToLower()
                                                select h1.id;
            List<string> listRet = new List<string>(listHotfixRet);
            return listRet;
        }

        /// <summary>
        /// Unlike GetAllHotfix, nothing is merged: each agent keeps its full hotfix list, and Add
        /// throws if the same AgentInfo key appears twice.
        /// </summary>
        private Dictionary<AgentInfo, List<Hotfix>> QueryRawHotfix()
        {
            Dictionary<AgentInfo, List<Hotfix>> dictHotfix = new Dictionary<AgentInfo, List<Hotfix>>();
            List<AgentInfo> listAgent = GetAllAgent();
            IHotfix agentHotfixMgr;
            List<Hotfix> listHotfix;
            foreach (AgentInfo ai in listAgent)
            {
                agentHotfixMgr = BRAVATRAFactory.CreateHotfix(_strFilePath, ai.UUID);
                listHotfix = new List<Hotfix>();
                agentHotfixMgr.GetHotFixes(ref listHotfix);
                dictHotfix.Add(ai, listHotfix);
            }

            return dictHotfix;
        }

        private Dictionary<AgentInfo, List<Hotfix>> QueryRawHotfix(string strProgram)
        {
            Dictionary<AgentInfo, List<Hotfix>> dictHotfix = QueryRawHotfix();
            Dictionary<AgentInfo, List<Hotfix>> dictRet = new Dictionary<AgentInfo, List<Hotfix>>();
            List<Hotfix> listHotfixRet;
            foreach (KeyValuePair<AgentInfo, List<Hotfix>> kvp in dictHotfix)
            {
                listHotfixRet = new List<Hotfix>();
                foreach (Hotfix hf in kvp.Value)
                {
                    if (hf.description.ToLower() == strProgram.ToLower())
                    {
                        listHotfixRet.Add(hf);
                    }
                }
                // Agents with no matching hotfix still get an empty entry, which Query(strProgram)
                // turns into no rows.
                dictRet.Add(kvp.Key, listHotfixRet);
            }

            return dictRet;
        }

        /// <summary>
        /// 查询全部补丁。
        /// </summary>
        /// <returns></returns>
        public List<AssHotfix> Query()
        {
            // The same hotfix installed on three agents yields three rows, one per agent.
            Dictionary<AgentInfo, List<Hotfix>> dictHotfix = QueryRawHotfix();
            List<AssHotfix> listRet = new List<AssHotfix>();
            foreach (KeyValuePair<AgentInfo, List<Hotfix>> kvp in dictHotfix)
            {
                foreach (Hotfix hfix in kvp.Value)
                {
                    listRet.Add(new AssHotfix(){HotfixName = hfix.id, 
                                                HotfixProgram = hfix.description, 
                                                HotfixDate = hfix.date, 
                                                HotfixPublisher = hfix.publisher, 
                                                ComputerName = kvp.Key.ComputerName, 
                                                UUID = kvp.Key.UUID,
                                                GroupName = GetGroupName(kvp.Key.UUID)});
                }
            }

            return listRet;
        }

        /// <summary>
        /// 查询指定应用程序补丁。
        /// </summary>
        /// <param name="strProgram"></param>
        /// <returns></returns>
        public List<AssHotfix> Query(string strProgram)
        {
            Dictionary<AgentInfo, List<Hotfix>> dictHotfix = QueryRawHotfix(strProgram);
            List<AssHotfix> listRet = new List<AssHotfix>();
            foreach (KeyValuePair<AgentInfo, List<Hotfix>> kvp in dictHotfix)
            {
                foreach (Hotfix hfix in kvp.Value)
                {
                    listRet.Add(new AssHotfix()
                    {
                        HotfixName = hfix.id,
                        HotfixProgram = hfix.description,
                        HotfixDate = hfix.date,
                        HotfixPublisher = hfix.publisher,
                        ComputerName = kvp.Key.ComputerName,
                        UUID = kvp.Key.UUID,
                        GroupName = GetGroupName(kvp.Key.UUID)
                    });
                }
            }

            return listRet;
        }

        /// <summary>
        /// 查询指定应用程序的指定补丁。
        /// </summary>
        /// <param name="strProgram"></param>
        /// <param name="strHotfix"></param>
        /// <returns></returns>
        public List<AssHotfix> Query(string strProgram, string strHotfix)
        {
            // A null or empty program switches to a search by hotfix id alone across all programs.
            if (string.IsNullOrEmpty(strProgram))
            {
                return QueryByKB(strHotfix);
            }

            List<AssHotfix> listHFisRet = Query(strProgram);
            // Walking backwards lets RemoveAt drop entries without shifting the ones still to be
            // visited; with rows A, B, C and B removed at index 1, index 0 still holds A.
            for (int i = listHFisRet.Count - 1; i >= 0; i--)
            {
                // strHotfix must be non-null because it is lowercased for every row; the match
                // ignores case, so "kb1" equals "KB1".
                if (listHFisRet[i].HotfixName.ToLower() != strHotfix.ToLower())
                {
                    listHFisRet.RemoveAt(i);
                }
            }
            return listHFisRet;
        }

        private List<AssHotfix> QueryByKB(string strHotfix)
        {
            // Same backward filter as Query(strProgram, strHotfix), but over the hotfixes of every
            // program.
            List<AssHotfix> listHFisRet = Query();
            for (int i = listHFisRet.Count - 1; i >= 0; i--)
            {
                if (listHFisRet[i].HotfixName.ToLower() != strHotfix.ToLower())
                {
                    listHFisRet.RemoveAt(i);
                }
            }
            return listHFisRet;
        }
    }
}
