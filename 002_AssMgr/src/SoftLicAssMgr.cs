/*
 * Builds software-license listings by joining three sources. License keys are read per software
 * name from the XML store at the constructor's path, and agents come from the agent store at that
 * same path. Agent-to-group mappings come from the database at CommDef.DBPath(). Query walks the
 * sorted software names, loads each name's keys, and matches each key's Owner against agent UUIDs
 * to fill in computer and group names; both are left empty when no agent matches. Query(name) does
 * the same for one name, and QueryWithKeyword filters Query's output. Every call re-reads the
 * stores, and nothing is cached between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SWLicMgr;
using CommLib;
using dBAccess;

namespace AssMgr
{
    class SoftLicAssMgr : ISoftLicAssMgr
    {
        /// <summary>
        /// Path passed to both the license XML reader and the agent manager. It is set once in the
        /// constructor.
        /// </summary>
        string _strFilePath;

        public SoftLicAssMgr(string strPath)
        {
            _strFilePath = strPath;
        }

        /// <summary>
        /// Maps each agent UUID to its group name. Dictionary.Add throws ArgumentException if the
        /// mapping list holds the same AgentUUID twice, so a duplicate aborts the whole lookup.
        /// </summary>
        private Dictionary<string, string> GetGroupMappingRaw()
        {
			IGroupMappingMgr COMGroupMapping = BRAVATRAInnerAgentFactory.CreateGroupMappingMgr(CommDef.DBPath());
			List<GroupMapping> lsGroupMapping = new List<GroupMapping>();

			COMGroupMapping.Gets(ref lsGroupMapping);

            Dictionary<string, string> dic = new Dictionary<string, string>();

			foreach(GroupMapping map in lsGroupMapping)
			{
				dic.Add(map.AgentUUID, map.GroupName);
			}
            
            return dic;
        }

        /// <summary>
        /// Rebuilds the full mapping on every call, so a query with N matched keys reads the group
        /// mappings N times. An unmapped UUID yields an empty string rather than null.
        /// </summary>
        private string GetGroupName(string strUUID)
        {
			Dictionary<string, string> dic = this.GetGroupMappingRaw();

			if (dic.ContainsKey(strUUID))
			{
				return dic[strUUID];
			}

            return string.Empty;
        }

        public List<string> GetAllSoftware()
        {
            List<string> ls = new List<string>();

            XMLSWLicense.Gets(_strFilePath, ref ls);

            return ls;
        }

        /// <summary>
        /// Returns every software name with its keys. The names are sorted before the loop, and a
        /// name listed twice would make dic.Add throw.
        /// </summary>
        private Dictionary<string, List<LicenseKey>> QueryRaw()
        {
            Dictionary<string, List<LicenseKey>> dic = new Dictionary<string, List<LicenseKey>>();

            List<string> ls = new List<string>();
            XMLSWLicense.Gets(_strFilePath, ref ls);
			ls.Sort();

            XMLSWLicFactory Factory = new XMLSWLicFactory();

            foreach (string str in ls)
            {
                List<LicenseKey> listKey = new List<LicenseKey>();

                ISWLicense Lic = Factory.CreateSWLicMgr(_strFilePath, str);

                Lic.Gets(ref listKey);

                dic.Add(str, listKey);
            }

            return dic;
        }

        /// <summary>
        /// Loads keys for one name without first checking that the name appears in the list from
        /// XMLSWLicense.Gets.
        /// </summary>
        private List<LicenseKey> QueryRaw(string strSoftname)
        {
            XMLSWLicFactory Factory = new XMLSWLicFactory();

            ISWLicense Lic = Factory.CreateSWLicMgr(_strFilePath, strSoftname);

            List<LicenseKey> listKey = new List<LicenseKey>();

            Lic.Gets(ref listKey);

            return listKey;
        }

        private List<AgentInfo> GetAllAgent()
        {
            List<AgentInfo> lsAgentInfo = new List<AgentInfo>();

			IAgentMgr COMAgent = BRAVATRAFactory.CreateAgentMgr(_strFilePath);
			COMAgent.GetAgent(ref lsAgentInfo);

            return lsAgentInfo;
        }

        /// <summary>
        /// Returns a key's quota as text, or an empty string when no listed software name equals
        /// strSoftware ignoring case. The case-insensitive check only gates the lookup: the license
        /// manager is then opened with strSoftware exactly as passed.
        /// </summary>
        private string GetQuota(string strSoftware, string strLicKey)
        {
            List<string> lsSoftName = GetAllSoftware();
            bool bFound = false;

            foreach (string str in lsSoftName)
            {
                if (str.ToLower() == strSoftware.ToLower())
                {
                    bFound = true;
                    break;
                }
            }

            if (!bFound)
            {
                return string.Empty;
            }

            XMLSWLicFactory Factory = new XMLSWLicFactory();

            ISWLicense Lic = Factory.CreateSWLicMgr(_strFilePath, strSoftware);

            return Lic.GetQuotaOfKey(strLicKey).ToString();
        }

        /// <summary>
        /// Groups keys by software name and resolves each key's owner against the agent list. The
        /// match is an exact, case-sensitive string comparison, and the first matching agent wins.
        /// Quota is computed for matched and unmatched keys alike, and each call re-reads the
        /// software list.
        /// </summary>
        private Dictionary<string, List<AssSoftwareLicenseRaw>> QueryHierarchy()
        {
            Dictionary<string, List<SWLicMgr.LicenseKey>> dic = QueryRaw();
            Dictionary<string, List<AssSoftwareLicenseRaw>> dicToSort = new Dictionary<string, List<AssSoftwareLicenseRaw>>();
            List<AgentInfo> lsAgentInfo = GetAllAgent();

            foreach (KeyValuePair<string, List<SWLicMgr.LicenseKey>> kvp in dic)
            {
                List<AssSoftwareLicenseRaw> ass = new List<AssSoftwareLicenseRaw>();

                foreach (SWLicMgr.LicenseKey key in kvp.Value)
                {
                    bool foundAgent = false;
                    foreach (AgentInfo agentInfo in lsAgentInfo)
                    {
                        if (key.Owner == agentInfo.UUID)
                        {
                            foundAgent = true;
                            ass.Add(new AssSoftwareLicenseRaw
                            {
                                LicKey = key.LicKey,
                                Owner = key.Owner,
                                DueDate = key.DueDate,
                                ComputerName = agentInfo.ComputerName,
                                GroupName = GetGroupName(key.Owner),
                                Quota = GetQuota(kvp.Key,key.LicKey)
                            });
                            break;
                        }
                    }
                    // Keys whose owner is no known agent are still listed, with empty computer and
                    // group names.
                    if (!foundAgent)
                    {
                        ass.Add(new AssSoftwareLicenseRaw
                        {
                            LicKey = key.LicKey,
                            Owner = key.Owner,
                            DueDate = key.DueDate,
                            ComputerName = string.Empty,
                            GroupName = string.Empty,
                            Quota = GetQuota(kvp.Key, key.LicKey)
                        });
                    }
                }
                dicToSort.Add(kvp.Key, ass);
            }

            return dicToSort;
        }

        /// <summary>
        /// Flattens the per-software lists into one list, copying the dictionary key into
        /// SoftwareName for every row.
        /// </summary>
        public List<AssSoftwareLicense> Query()
        {
            Dictionary<string, List<AssSoftwareLicenseRaw>> dic = QueryHierarchy();

            List<AssSoftwareLicense> ls = new List<AssSoftwareLicense>();

            foreach (KeyValuePair<string, List<AssSoftwareLicenseRaw>> kvp in dic)
            {
                foreach (AssSoftwareLicenseRaw lic in kvp.Value)
                {
                    ls.Add(new AssSoftwareLicense
                    {
                        SoftwareName = kvp.Key,
                        LicKey = lic.LicKey,
                        Owner = lic.Owner,
                        DueDate = lic.DueDate,
                        ComputerName = lic.ComputerName,
                        GroupName = lic.GroupName,
                        Quota = lic.Quota
                    });
                }
            }

            return ls;
        }

        /// <summary>
        /// Uses the same owner matching as QueryHierarchy but for one name, with no sorting.
        /// SoftwareName is set to strSoftname as passed in.
        /// </summary>
        public List<AssSoftwareLicense> Query(string strSoftname)
        {
            List<AssSoftwareLicense> ls = new List<AssSoftwareLicense>();

            List<SWLicMgr.LicenseKey> key = QueryRaw(strSoftname);

            List<AgentInfo> lsAgentInfo = GetAllAgent();

            foreach (SWLicMgr.LicenseKey k in key)
            {
                bool foundAgent = false;
                foreach (AgentInfo agentInfo in lsAgentInfo)
                {
                    if (k.Owner == agentInfo.UUID)
                    {
                        foundAgent = true;
                        ls.Add(new AssSoftwareLicense
                        {
                            LicKey = k.LicKey,
                            Owner = k.Owner,
                            DueDate = k.DueDate,
                            ComputerName = agentInfo.ComputerName,
                            SoftwareName = strSoftname,
                            GroupName = GetGroupName(k.Owner),
							Quota = GetQuota(strSoftname,k.LicKey)
                        });
                        break;
                    }
                }
                if (!foundAgent)
                {
                    ls.Add(new AssSoftwareLicense
                    {
                        LicKey = k.LicKey,
                        Owner = k.Owner,
                        DueDate = k.DueDate,
                        ComputerName = string.Empty,
                        SoftwareName = strSoftname,
                        GroupName = string.Empty,
						Quota = GetQuota(strSoftname, k.LicKey)
                    });
                }
            }

            return ls;
        }

        /// <summary>
        /// Keeps rows whose software name contains the keyword, ignoring case; for example "edit"
        /// matches "TextEditor". An empty keyword matches every row, while a null keyword throws at
        /// ToLower.
        /// </summary>
        public List<AssSoftwareLicense> QueryWithKeyword(string strKeyword)
        {
            List<AssSoftwareLicense> lsAssSW = Query();
            List<AssSoftwareLicense> lsResult = new List<AssSoftwareLicense>();

            string strToLower = strKeyword.ToLower();

            foreach (AssSoftwareLicense sw in lsAssSW)
            {
                if (sw.SoftwareName.ToLower().Contains(strToLower))
                {
                    lsResult.Add((AssSoftwareLicense)sw.Clone());
                }
            }

            return lsResult;
        }
    }
}
