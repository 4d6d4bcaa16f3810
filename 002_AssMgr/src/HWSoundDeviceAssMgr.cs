/*
 * Collects sound device records from all agents and offers a sorted manufacturer list and
 * manufacturer filtering on top of them. GetRawSoundDevice reads agents from the stored path and
 * opens a reader per agent UUID. Query(), the base of every other public member, flattens the rows
 * into AssHWSoundDevice records with name, manufacturer, computer name, UUID and group.
 * GetAllManufacturer and Query(conditions) each start from a complete Query(), so every call
 * re-reads the database and rebuilds the group mapping per row.
 */
using System;
using dBAccess;
using CommLib;
using System.Collections.Generic;
using System.Linq;

namespace AssMgr
{
    public class HWSoundDeviceAssMgr:IHWSoundDeviceAssMgr
    {
        string _strFilePath;

        public HWSoundDeviceAssMgr(string strPath)
        {
            _strFilePath = strPath;
        }

        private List<AgentInfo> GetAllAgent()
        {
            List<AgentInfo> listAgent = new List<AgentInfo>();
            IAgentMgr ag = BRAVATRAFactory.CreateAgentMgr(_strFilePath);
            ag.GetAgent(ref listAgent);
            return listAgent;
        }

        private Dictionary<AgentInfo, List<SOUNDDEVICE>> GetRawSoundDevice()
        {
            Dictionary<AgentInfo, List<SOUNDDEVICE>> dicSoundDevice = new Dictionary<AgentInfo, List<SOUNDDEVICE>>();

            List<AgentInfo> listAgent = GetAllAgent();

            IHWSoundDeviceMgr hwMgr;
            foreach (AgentInfo agent in listAgent)
            {
                hwMgr = ADBHWInnerFactory.CreateSoundDeviceMgr(_strFilePath, agent.UUID);
                List<SOUNDDEVICE> list = new List<SOUNDDEVICE>();
                hwMgr.Gets(ref list);
                dicSoundDevice.Add(agent, list);
            }
            return dicSoundDevice;
        }
        
        /// <summary>
        /// Takes the Manufacturer of every record from a full Query, so the result can contain
        /// duplicates and costs as much as Query itself.
        /// </summary>
        private List<string> GetAllManufacturerRaw()
        {
            List<AssHWSoundDevice> listSound = Query();
            IEnumerable<string> allSoundManufacturer = from manufacturer in listSound select manufacturer.Manufacturer;
            return new List<string>(allSoundManufacturer);
        }
        
        public List<string> GetAllManufacturer()
        {
            // Example: raw [B, A, B] is sorted to [A, B, B], and the duplicate is then removed,
            // giving [A, B].
            List<string> listManufacturer = GetAllManufacturerRaw();
            //排序
            listManufacturer.Sort();
            //去重复
            listManufacturer = listManufacturer.Distinct().ToList();//要加System.Linq命名空间
            return listManufacturer;
        }
        
        public List<AssHWSoundDevice> Query()
        {
            List<AssHWSoundDevice> listSound = new List<AssHWSoundDevice>();
            Dictionary<AgentInfo, List<SOUNDDEVICE>> dicSound = GetRawSoundDevice();
            foreach (KeyValuePair<AgentInfo, List<SOUNDDEVICE>> item in dicSound)
            {
                foreach (SOUNDDEVICE value in item.Value)
                {
                    listSound.Add(new AssHWSoundDevice()
                    {
                        Name = value.name,
                        Manufacturer = value.manufacturer,
                        ComputerName = item.Key.ComputerName,
                        UUID = item.Key.UUID,
                        GroupName = GetGroupName(item.Key.UUID),
                    });
                }
            }

            return listSound;
        }


        /// <summary>
        /// Each condition filters the survivors of the previous one, so the conditions combine as
        /// AND. An empty condition list returns the unfiltered Query() result unchanged.
        /// </summary>
        public List<AssHWSoundDevice> Query(List<SearchCondition> listConditions)
        {
            List<AssHWSoundDevice> listAssSound = Query();
            List<AssHWSoundDevice> listAssSoundFinal = new List<AssHWSoundDevice>();
            foreach (SearchCondition condition in listConditions)
            {
                // Every pass starts a new list, so the next condition sees only this pass's
                // matches.
                listAssSoundFinal = new List<AssHWSoundDevice>();
                foreach (var value in listAssSound)
                {
                    // A condition can match only when its field string equals Manufacturer's enum
                    // name and its type is Equal. Any other condition keeps no rows. The
                    // comparison with value.Manufacturer is exact and case-sensitive.
                    if (condition.strConditionField == AssHardwareSoundDeviceSortCriterion.Manufacturer.ToString()
                        && condition.eCondition == SearchConditionType.Equal
                        && condition.strConditionData == value.Manufacturer)
                    {
                        // Kept rows are the objects returned by Clone, not the ones Query built.
                        listAssSoundFinal.Add((AssHWSoundDevice)value.Clone());
                    }
                }
                listAssSound = listAssSoundFinal;
            }
            return listAssSound;
        }

        private Dictionary<string, string> GetGroupMappingRaw()
        {
            IGroupMappingMgr groupMgr = BRAVATRAInnerAgentFactory.CreateGroupMappingMgr(CommDef.DBPath());
            List<GroupMapping> listGroupMapping = new List<GroupMapping>();
            groupMgr.Gets(ref listGroupMapping);

            Dictionary<string, string> dicGroup = new Dictionary<string, string>();
            foreach (GroupMapping groupMapping in listGroupMapping)
            {
                // A repeated AgentUUID makes Add throw ArgumentException, which stops Query and
                // everything built on it.
                dicGroup.Add(groupMapping.AgentUUID, groupMapping.GroupName);
            }
            return dicGroup;
        }

        /// <summary>
        /// 获取策略组
        /// </summary>
        /// <param name="strUUID">代理工具的UUID</param>
        private string GetGroupName(string strUUID)
        {
            Dictionary<string, string> dicGroup = GetGroupMappingRaw();
            // An agent with no mapping gets string.Empty as its group.
            if (dicGroup.ContainsKey(strUUID))
            {
                return dicGroup[strUUID];
            }
            return string.Empty;
        }
    }
}
