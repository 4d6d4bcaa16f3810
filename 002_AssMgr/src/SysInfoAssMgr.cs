using System;
using System.Collections.Generic;
using System.Linq;
using CommLib;
using dBAccess;

namespace AssMgr
{
	public static class AssInfoConst
    {
        public enum AssSysInfoCondition
        {
            ComputerName,
            Model,
            OS,
            Manufacturer,
            BIOS,
            UUID,
            AssetTag,
            SerialNumber,
            FirstBootTime
        }

        public static readonly string[] StrArrAssSysInfoCondition = 
            { AssInfoConst.AssSysInfoCondition.ComputerName.ToString(),
              AssInfoConst.AssSysInfoCondition.Model.ToString(),
              AssInfoConst.AssSysInfoCondition.OS.ToString(),
              AssInfoConst.AssSysInfoCondition.Manufacturer.ToString(),
              AssInfoConst.AssSysInfoCondition.BIOS.ToString(),
              AssInfoConst.AssSysInfoCondition.UUID.ToString(),
              AssInfoConst.AssSysInfoCondition.AssetTag.ToString(),
             AssInfoConst.AssSysInfoCondition.SerialNumber.ToString(),
             AssInfoConst.AssSysInfoCondition.FirstBootTime.ToString()
            };
        public static readonly string[] StrArrAssHardwareCategory = { "CPU", "RAM", "VGA", "HDD", "ODD", 
                                                                      "Network", "Modem", "Battery", "Bluetooth",
                                                                      "Chipset", "SoundDevice"};
    }

    /// <summary>
    /// System information compare process
    /// </summary>
    /// <typeparam name="T">AssSystemInfo type</typeparam>
    public class AssSystemInfoComparer<T> : IComparer<T> where T : AssSystemInfo
    {
        private AssInfoConst.AssSysInfoCondition _eSortCriterion;

        public AssSystemInfoComparer(AssInfoConst.AssSysInfoCondition eSortCriterion)
        {
            _eSortCriterion = eSortCriterion;
        }

        public int Compare(T obj1, T obj2)
        {
            switch (_eSortCriterion)
            {
                case AssInfoConst.AssSysInfoCondition.ComputerName:
                    return obj1.ComputerName.CompareTo(obj2.ComputerName);

                case AssInfoConst.AssSysInfoCondition.Model:
                    return obj1.Model.CompareTo(obj2.Model);

                case AssInfoConst.AssSysInfoCondition.OS:
                    return obj1.OSName.CompareTo(obj2.OSName);

                case AssInfoConst.AssSysInfoCondition.Manufacturer:
                    return obj1.Manufacturer.CompareTo(obj2.Manufacturer);

                case AssInfoConst.AssSysInfoCondition.BIOS:
                    return obj1.BIOS.CompareTo(obj2.BIOS);

                case AssInfoConst.AssSysInfoCondition.UUID:
                    return obj1.UUID.CompareTo(obj2.UUID);

                case AssInfoConst.AssSysInfoCondition.AssetTag:
                    return obj1.AssetTag.CompareTo(obj2.AssetTag);

                case AssInfoConst.AssSysInfoCondition.SerialNumber:
                    return obj1.SerialNumber.CompareTo(obj2.SerialNumber);

                case AssInfoConst.AssSysInfoCondition.FirstBootTime:
                    return obj1.FirstBootTime.CompareTo(obj2.FirstBootTime);

                default:
                    break;
            }

            return 0;
        }
    }


    /// <summary>
    /// Class of system information collected from remote terminals
    /// </summary>
    public class AssSystemInfo : ICloneable
    {
        #region  Public properties

        private string _strComputerName;      ///< Computer name
        private string _strCSModel;           ///< Model
        private string _strOSName;            ///< OS caption
        private string _strOSVersion;         ///< OS version
        private string _strPlatform;          ///< OS platform
        private string _strManufacturer;      ///< Manufacturer
        private string _strBios;              ///< Manufacturer + bios version + release date
        private string _strUUID;              ///< Agent uuid
        private string _strAssetTag;          ///< Asset tag
        public string ComputerName            ///< Property, Computer name
        {
            get { return _strComputerName; }
            set { _strComputerName = value; }
        }

        public string Model                   ///< Property, Model
        {
            get { return _strCSModel; }
            set { _strCSModel = value; }
        }
        public string OSName                  ///< Property, OS caption
        {
            get { return _strOSName; }
            set { _strOSName = value; }
        }
        public string OSVersion               ///< Property, OS version
        {
            get { return _strOSVersion; }
            set { _strOSVersion = value; }
        }
        public string Platform              ///< Property, OS platform
        {
            get { return _strPlatform; }
            set { _strPlatform = value; }
        }
        public string Manufacturer          ///< Property, Manufacturer
        {
            get { return _strManufacturer; }
            set { _strManufacturer = value; }
        }
        public string BIOS                  ///< Property, Manufacturer+ bios version + release date
        {
            get { return _strBios; }
            set { _strBios = value; }
        }
        public string UUID                  ///< Property, agent uuid
        {
            get { return _strUUID; }
            set { _strUUID = value; }
        }
        public string AssetTag             ///< Property, Asset tag
        {
            get { return _strAssetTag; }
            set { _strAssetTag = value; }
        }
        public string SerialNumber         ///< Property, SerialNumber
        {
            get;
            set;
        }
        public DateTime FirstBootTime      ///< Property, FirstBootTime
        {
            get;
            set;
        }
        public string GroupName
        {
            get;
            set;
        }
        
        #endregion

        /// <summary>
        /// Clone of this class with MemberwiseClone
        /// </summary>
        /// <returns>Object of this class</returns>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }

#if ORIGINAL_INTERNAL_COPY // ISysInfoAssMgr stands twice: the build uses the public one in ISysInfoAssMgr.cs (IAssMgr needs it)
    /// <summary>
    /// Inteface of system information management
    /// </summary>
    internal interface ISysInfoAssMgr
    {
        List<string> GetAllChoose(AssInfoConst.AssSysInfoCondition eCondition);

        List<AssSystemInfo> Query();
        List<AssSystemInfo> Query(Dictionary<AssInfoConst.AssSysInfoCondition, string> dicConditions);

    }
#endif

    /// <summary>
    /// System information management
    /// </summary>
    internal class SysInfoAssMgr : ISysInfoAssMgr
    {
        private string _strFilePath;
        public SysInfoAssMgr(string strPath)
        {
            _strFilePath = strPath;
        }

        private List<AgentInfo> GetAllAgent()
        {
            List<AgentInfo> lsma = new List<AgentInfo>();
            IAgentMgr ma = BRAVATRAFactory.CreateAgentMgr(_strFilePath);
            ma.GetAgent(ref lsma);
            return lsma;
        }

        private Dictionary<string, string> GetGroupMappingRaw()
        {
            IGroupMappingMgr gmm = BRAVATRAInnerAgentFactory.CreateGroupMappingMgr(CommDef.DBPath());
            List<GroupMapping> lsgm = new List<GroupMapping>();
            gmm.Gets(ref lsgm);
            Dictionary<string, string> ret = new Dictionary<string, string>();
            foreach (GroupMapping gm in lsgm)
            {
                ret.Add(gm.AgentUUID, gm.GroupName);
            }
            return ret;
        }
        private string GetGroupName(string strUUID)
        {
            Dictionary<string, string> dicGM = GetGroupMappingRaw();
            if (dicGM.ContainsKey(strUUID))
            {
                return dicGM[strUUID];
            }
            else
            {
                return string.Empty;
            }
        }

        
        private Dictionary<AgentInfo, SysConfiguration> GetRawAllInformation()
        {
            Dictionary<AgentInfo, SysConfiguration> rawInfo = new Dictionary<AgentInfo, SysConfiguration>();
            List<AgentInfo> lsma = GetAllAgent();
            foreach (AgentInfo ai in lsma)
            {
                ISysConfiguration sc = BRAVATRAFactory.CreateSysConfiguration(_strFilePath, ai.UUID);
                List<SysConfiguration> lssc = new List<SysConfiguration>();
                sc.GetSysConfigurations(ref lssc);
                SysConfiguration scTemp;
                if (lssc.Count > 0)
                {
                     scTemp = lssc.ElementAt(0);
                }
                else
                {
                    scTemp = new SysConfiguration();
                }
                rawInfo.Add(ai, scTemp);                
            }
            return rawInfo;
        }

        private List<AssSystemInfo> GetAllInformation()
        {
            Dictionary<AgentInfo, SysConfiguration> rawInfo = GetRawAllInformation();
            List<AssSystemInfo> lssi = rawInfo.Select<KeyValuePair<AgentInfo, SysConfiguration>, AssSystemInfo>
                (e => new AssSystemInfo
                {
                    ComputerName = e.Key.ComputerName,
                    Model = e.Value.csmodel,
                    OSName = e.Value.osname,
                    OSVersion = e.Value.osversion,
                    Platform = e.Value.cssystemtype,
                    Manufacturer = e.Value.csmanufacturer,
                    BIOS = string.Format("{0} {1}, {2}", e.Value.biosmanufacturer, e.Value.biossmbiosversion, e.Value.biosreleasedate),
                    UUID = e.Key.UUID,
                    AssetTag = e.Value.AssetTag,
                    SerialNumber = e.Value.SerialNumber,
                    FirstBootTime = e.Value.FirstBootTime,
                    GroupName = GetGroupName(e.Key.UUID)
                }).ToList<AssSystemInfo>();
            return lssi;
        }
        public List<string> GetAllChoose(AssInfoConst.AssSysInfoCondition eCondition)
        {
            List<string> strRet = new List<string>();
            List<AssSystemInfo> lssi = GetAllInformation();
            foreach (AssSystemInfo ssi in lssi)
            {
                switch (eCondition)
                {
                    case AssInfoConst.AssSysInfoCondition.ComputerName:
                        strRet.Add(ssi.ComputerName);
                        break;
                    case AssInfoConst.AssSysInfoCondition.Model:
                        strRet.Add(ssi.Model);
                        break;
                    case AssInfoConst.AssSysInfoCondition.OS:
                        strRet.Add(ssi.OSName);
                        break;
                    case AssInfoConst.AssSysInfoCondition.Manufacturer:
                        strRet.Add(ssi.Manufacturer);
                        break;
                    case AssInfoConst.AssSysInfoCondition.BIOS:
                        strRet.Add(ssi.BIOS);
                        break;
                    case AssInfoConst.AssSysInfoCondition.UUID:
                        strRet.Add(ssi.UUID);
                        break;
                    case AssInfoConst.AssSysInfoCondition.AssetTag:
                        strRet.Add(ssi.AssetTag);
                        break;
                    default:
                        break;
                }
            }
            strRet.Sort();
            strRet = strRet.Distinct().ToList<string>();
            return strRet;
        }

        public List<AssSystemInfo> Query()
        {
            return GetAllInformation();
        }

        public List<AssSystemInfo> Query(Dictionary<AssInfoConst.AssSysInfoCondition, string> dicConditions)
        {
            List<AssSystemInfo> lssi = GetAllInformation();
            List<AssSystemInfo> temp = new List<AssSystemInfo>();
            if (dicConditions.Count <= 0)
            {
                temp = lssi;
            }
            else
            {
                foreach (KeyValuePair<AssInfoConst.AssSysInfoCondition, string> kv in dicConditions)
                {
                    foreach (AssSystemInfo ssi in lssi)
                    {
                        switch (kv.Key)
                        {
                            case AssInfoConst.AssSysInfoCondition.ComputerName:
                                if (ssi.ComputerName == kv.Value)
                                {
                                    temp.Add((AssSystemInfo)ssi.Clone());
                                }
                                break;
                            case AssInfoConst.AssSysInfoCondition.Model:
                                if (ssi.Model == kv.Value)
                                {
                                    temp.Add((AssSystemInfo)ssi.Clone());
                                }
                                break;
                            case AssInfoConst.AssSysInfoCondition.OS:
                                if (ssi.OSName == kv.Value)
                                {
                                    temp.Add((AssSystemInfo)ssi.Clone());
                                }
                                break;
                            case AssInfoConst.AssSysInfoCondition.Manufacturer:
                                if (ssi.Manufacturer == kv.Value)
                                {
                                    temp.Add((AssSystemInfo)ssi.Clone());
                                }
                                break;
                            case AssInfoConst.AssSysInfoCondition.BIOS:
                                if (ssi.BIOS == kv.Value)
                                {
                                    temp.Add((AssSystemInfo)ssi.Clone());
                                }
                                break;
                            case AssInfoConst.AssSysInfoCondition.UUID:
                                if (ssi.UUID == kv.Value)
                                {
                                    temp.Add((AssSystemInfo)ssi.Clone());
                                }
                                break;
                            case AssInfoConst.AssSysInfoCondition.AssetTag:
                                if (ssi.AssetTag == kv.Value)
                                {
                                    temp.Add((AssSystemInfo)ssi.Clone());
                                }
                                break;
                            default:
                                break;
                        }
                    }
                    lssi = temp;
                    temp = new List<AssSystemInfo>();
                }
                temp = lssi;
            }
            return temp;
        }

    }
    /// <summary>
    /// Compare process of software license
    /// </summary>
    /// <typeparam name="T">AssSoftwareLicenseRaw</typeparam>
    public class AssLicenseKeyRawComParer<T> : IComparer<T> where T : AssSoftwareLicenseRaw
    {
        private AssLicKeySortCriterionRaw _eSortCriterion;

        public AssLicenseKeyRawComParer(AssLicKeySortCriterionRaw eSortCriterion)
        {
            _eSortCriterion = eSortCriterion;
        }

        public int Compare(T obj1, T obj2)
        {
            if (_eSortCriterion == AssLicKeySortCriterionRaw.Key)
            {
                return obj1.LicKey.CompareTo(obj2.LicKey);
            }
            else if (_eSortCriterion == AssLicKeySortCriterionRaw.Owner)
            {
                return obj1.Owner.CompareTo(obj2.Owner);
            }
            else
            {
                return obj1.ComputerName.CompareTo(obj2.ComputerName);
            }
        }
    }

    /// <summary>
    /// Software license (non software name)
    /// </summary>
    public class AssSoftwareLicenseRaw : ICloneable
    {
        private string _strLicKey;       ///< License key
        private string _strOwner;        ///< Owner
        private string _strcomputername;  ///< Computer
        private string _strquota = string.Empty;         ///< Quota
        private DateTime _duedate;        /// < Due date
        public string LicKey             ///< Property, License key
        {
            get { return _strLicKey; }
            set { _strLicKey = value; }
        }
        public string Quota             ///< Property, Quota
        {
            get { return _strquota; }
            set { _strquota = value; }
        }
        public string Owner             ///< Property, Owner
        {
            get { return _strOwner; }
            set { _strOwner = value; }
        }
        public string ComputerName       ///< Property, Computer
        {
            get { return _strcomputername; }
            set { _strcomputername = value; }
        }
        public DateTime DueDate
        {
            get { return _duedate; }
            set { _duedate = value; }
        }
        public string DueDateString
        {
            get
            {
                return _duedate.ToString("yyyyMMdd", System.Globalization.DateTimeFormatInfo.InvariantInfo);
            }
        }
        public string GroupName
        {
            get;
            set;
        }

        /// <summary>
        /// Clone of this class with MemberwiseClone
        /// </summary>
        /// <returns>Object of this class</returns>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }


    /// <summary>
    /// Compare process of software license
    /// </summary>
    /// <typeparam name="T">AssSoftwareLicense</typeparam>
    public class AssSoftwareLicenseComParer<T> : IComparer<T> where T : AssSoftwareLicense
    {
        private AssLicKeySortCriterion _eSortCriterion = AssLicKeySortCriterion.Key;

        public AssSoftwareLicenseComParer(AssLicKeySortCriterion eSortCriterion)
        {
            _eSortCriterion = eSortCriterion;
        }

        public int Compare(T obj1, T obj2)
        {
            if (_eSortCriterion == AssLicKeySortCriterion.SoftwareName)
            {
                return obj1.SoftwareName.CompareTo(obj2.SoftwareName);
            }
            else if (_eSortCriterion == AssLicKeySortCriterion.Key)
            {
                return obj1.LicKey.CompareTo(obj2.LicKey);
            }
            else if (_eSortCriterion == AssLicKeySortCriterion.Owner)
            {
                return obj1.Owner.CompareTo(obj2.Owner);
            }
            else
            {
                return obj1.ComputerName.CompareTo(obj2.ComputerName);
            }
        }
    }

    /// <summary>
    /// Software license
    /// </summary>
    public class AssSoftwareLicense : AssSoftwareLicenseRaw, ICloneable
    {
        private string _strSoftwarename; ///< Software name
        public string SoftwareName       ///< Property, Software name
        {
            get { return _strSoftwarename; }
            set { _strSoftwarename = value; }
        }

        /// <summary>
        /// Clone of this class with MemberwiseClone
        /// </summary>
        /// <returns>Object of this class</returns>
        public new object Clone()
        {
            return this.MemberwiseClone();
        }
    }


    /// <summary>
    /// Software compare process
    /// </summary>
    /// <typeparam name="T">AssSoftware class</typeparam>
    public class AssSoftwareComparer<T> : IComparer<T> where T : AssSoftware
    {
        private AssSoftwareSortCriterion _eSort;

        public AssSoftwareComparer(AssSoftwareSortCriterion eSort)
        {
            _eSort = eSort;
        }

        public int Compare(T obj1, T obj2)
        {
            if (_eSort == AssSoftwareSortCriterion.SoftwareName)
            {
                return obj1.softwarename.CompareTo(obj2.softwarename);
            }
            else if (_eSort == AssSoftwareSortCriterion.Publisher)
            {
                return obj1.publisher.CompareTo(obj2.publisher);
            }
            else if (_eSort == AssSoftwareSortCriterion.Date)
            {
                return obj1.date.CompareTo(obj2.date);
            }
            else if (_eSort == AssSoftwareSortCriterion.ComputerName)
            {
                return obj1.ComputerName.CompareTo(obj2.ComputerName);
            }
            else if (_eSort == AssSoftwareSortCriterion.UUID)
            {
                return obj1.UUID.CompareTo(obj2.UUID);
            }
            else
            {
                return obj1.version.CompareTo(obj2.version);
            }
        }
    }

    /// <summary>
    /// Class of Software
    /// </summary>
    public class AssSoftware : ICloneable
    {
        private string _softwarename;   ///< Name of software
        private string _publisher;       ///< Publisher
        private string _date;            ///< Intstall date
        private string _version;         ///< Software version
        private string _computername;    ///< Computer name
        private string _UUID;            ///< Agent UUID

        public string softwarename       ///< Property, Name of software
        {
            get { return _softwarename; }
            set { _softwarename = value; }
        }
        public string publisher          ///< Property, Publisher
        {
            get { return _publisher; }
            set { _publisher = value; }
        }
        public string date               ///< Property, Intstall date
        {
            get { return _date; }
            set { _date = value; }
        }
        public string version            ///< Property, Software version
        {
            get { return _version; }
            set { _version = value; }
        }
        public string ComputerName       ///< Property, Computer name
        {
            get { return _computername; }
            set { _computername = value; }
        }
        public string UUID               ///< Property, Agent UUID
        {
            get { return _UUID; }
            set { _UUID = value; }
        }
        public string GroupName
        {
            get;
            set;
        }
        /// <summary>
        /// Clone of this class with MemberwiseClone
        /// </summary>
        /// <returns>Object of this class</returns>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }


#if ORIGINAL_INTERNAL_COPY // ISoftwareAssMgr stands twice: the build uses the public one in ISoftwareAssMgr.cs (IAssMgr needs it)
    /// <summary>
    /// Interface of software asset management
    /// </summary>
    internal interface ISoftwareAssMgr
    {
        List<string> GetAllSoftwarePublisher();

        List<string> GetAllSoftwareByPublisher(string strPublisher);

        List<AssSoftware> Query();

        List<AssSoftware> Query(string strPublisher);

        List<AssSoftware> Query(string strPublisher, string strSoftwareName);
    }
#endif

    /// <summary>
    /// Software asset management
    /// </summary>
    internal class SoftwareAssMgr : ISoftwareAssMgr
    {
        private string _strFilePath;

        public SoftwareAssMgr(string strPath)
        {
            _strFilePath = strPath;
        }

        private List<AgentInfo> GetAllAgent()
        {
            List<AgentInfo> lsma = new List<AgentInfo>();
            IAgentMgr ma = BRAVATRAFactory.CreateAgentMgr(_strFilePath);
            ma.GetAgent(ref lsma);
            return lsma;
        }

        private Dictionary<string, string> GetGroupMappingRaw()
        {
            IGroupMappingMgr gmm = BRAVATRAInnerAgentFactory.CreateGroupMappingMgr(CommDef.DBPath());
            List<GroupMapping> lsgm = new List<GroupMapping>();
            gmm.Gets(ref lsgm);
            Dictionary<string, string> ret = new Dictionary<string, string>();
            foreach (GroupMapping gm in lsgm)
            {
                ret.Add(gm.AgentUUID, gm.GroupName);
            }
            return ret;
        }
        private string GetGroupName(string strUUID)
        {
            Dictionary<string, string> dicGM = GetGroupMappingRaw();
            if (dicGM.ContainsKey(strUUID))
            {
                return dicGM[strUUID];
            }
            else
            {
                return string.Empty;
            }
        }
        private List<Software> GetAllSoftware()
        {
            List<Software> lss = new List<Software>();
            List<AgentInfo> lsai = GetAllAgent();
            foreach (AgentInfo ai in lsai)
            {
                List<Software> temp = new List<Software>();
                ISoftware soft = BRAVATRAFactory.CreateSoftware(_strFilePath, ai.UUID);
                soft.GetSoftwares(ref temp);
                foreach (Software s in temp)
                {
                    if (!lss.Contains<Software>(s, new SoftwareEqualComparer<Software>()))
                    {
                        lss.Add(s);
                    }
                }
            }

            return lss;
        }

        private List<string> GetAllSoftwarePublisherRaw()
        {
            List<Software> lssw = GetAllSoftware();
            IEnumerable<string> publishers = lssw.Select(publisher => publisher.publisher);
            return new List<string>(publishers);
        }

        public List<string> GetAllSoftwarePublisher()
        {
            List<string> strRet = GetAllSoftwarePublisherRaw();
            strRet.Sort();
            strRet = strRet.Distinct().ToList<string>();
            return strRet;
        }

        public List<string> GetAllSoftwareByPublisher(string strPublisher)
        {
            List<Software> lssw = GetAllSoftware();
            IEnumerable<string> Name = null;
            if (strPublisher == CommDef.Asset_Publisher_All)
            {
                Name = lssw.Select(software => software.name);
            }
            else
            {
                Name = lssw.Where(software => software.publisher == strPublisher).Select(software => software.name);
            }

            return new List<string>(Name);
        }

        

        private Dictionary<AgentInfo, List<Software>> QueryRawSoftware()
        {
            Dictionary<AgentInfo, List<Software>> rawSoftware = new Dictionary<AgentInfo, List<Software>>();
            List<AgentInfo> lsma = GetAllAgent();
            foreach (AgentInfo ai in lsma)
            {
                ISoftware s = BRAVATRAFactory.CreateSoftware(_strFilePath, ai.UUID);
                List<Software> ls = new List<Software>();
                s.GetSoftwares(ref ls);
                rawSoftware.Add(ai, ls);
            }
            return rawSoftware;
        }

        private Dictionary<AgentInfo, List<Software>> QueryRawSoftware(string strPublisher)
        {
            Dictionary<AgentInfo, List<Software>> rawSoftware = QueryRawSoftware();
            Dictionary<AgentInfo, List<Software>> ret = new Dictionary<AgentInfo, List<Software>>();
            foreach (KeyValuePair<AgentInfo, List<Software>> kd in rawSoftware)
            {
                List<Software> temp = new List<Software>();
                foreach (Software software in kd.Value)
                {
                    if (software.publisher == strPublisher)
                    {
                        temp.Add(software);
                    }
                }
                ret.Add(kd.Key, temp);
            }
            return ret;
        }

        public List<AssSoftware> Query()
        {
            Dictionary<AgentInfo, List<Software>> rawSoftware = QueryRawSoftware();
            List<AssSoftware> ret = new List<AssSoftware>();
            foreach (KeyValuePair<AgentInfo, List<Software>> kd in rawSoftware)
            {
                foreach (Software software in kd.Value)
                {
                    ret.Add(new AssSoftware
                        {
                            softwarename = software.name,
                            publisher = software.publisher,
                            date = software.date,
                            version = software.version,
                            ComputerName = kd.Key.ComputerName,
                            UUID = kd.Key.UUID,
                            GroupName = GetGroupName(kd.Key.UUID)
                        });
                }
            }
            return ret;
        }

        public List<AssSoftware> Query(string strPublisher)
        {
            Dictionary<AgentInfo, List<Software>> rawSoftware = QueryRawSoftware(strPublisher);
            List<AssSoftware> ret = new List<AssSoftware>();
            foreach (KeyValuePair<AgentInfo, List<Software>> kd in rawSoftware)
            {
                foreach (Software software in kd.Value)
                {
                    ret.Add(new AssSoftware
                    {
                        softwarename = software.name,
                        publisher = software.publisher,
                        date = software.date,
                        version = software.version,
                        ComputerName = kd.Key.ComputerName,
                        UUID = kd.Key.UUID,
                        GroupName = GetGroupName(kd.Key.UUID)
                    });
                }
            }
            return ret;
        }

        public List<AssSoftware> Query(string strPublisher, string strSoftwareName)
        {
            List<AssSoftware> ret = new List<AssSoftware>();
            List<AssSoftware> temp = new List<AssSoftware>();
            if (strPublisher == CommDef.Asset_Publisher_All)
            {
                temp = Query();
            }
            else
            {
                temp = Query(strPublisher);
            }
            foreach (AssSoftware softwre in temp)
            {
                if (softwre.softwarename == strSoftwareName)
                {
                    ret.Add(softwre);
                }
            }
            return ret;
        }
    }

    /// <summary>
    /// Compare process of hotfix
    /// </summary>
    /// <typeparam name="T">AssHotfix class</typeparam>
    public class AssHotfixComparer<T> : IComparer<T> where T : AssHotfix
    {
        private AssHotfixSortCriterion _eSort;

        public AssHotfixComparer(AssHotfixSortCriterion eSort)
        {
            _eSort = eSort;
        }

        public int Compare(T obj1, T obj2)
        {
            if (_eSort == AssHotfixSortCriterion.HtfixName)
            {
                return obj1.HotfixName.CompareTo(obj2.HotfixName);
            }
            else if (_eSort == AssHotfixSortCriterion.HotfixProgram)
            {
                return obj1.HotfixProgram.CompareTo(obj2.HotfixProgram);
            }
            else if (_eSort == AssHotfixSortCriterion.HotfixDate)
            {
                return obj1.HotfixDate.CompareTo(obj2.HotfixDate);
            }
            else if (_eSort == AssHotfixSortCriterion.ComputerName)
            {
                return obj1.ComputerName.CompareTo(obj2.ComputerName);
            }
            else if (_eSort == AssHotfixSortCriterion.UUID)
            {
                return obj1.UUID.CompareTo(obj2.UUID);
            }
            else
            {
                return obj1.HotfixPublisher.CompareTo(obj2.HotfixPublisher);
            }
        }
    }

    /// <summary>
    /// Class of Hotfix
    /// </summary>
    public class AssHotfix : ICloneable
    {
        public string HotfixName        ///< Property, Hotfix name
        {
            get;
            set;
        }
        public string HotfixProgram     ///< Property, Hotfix Program
        {
            get;
            set;
        }
        public string HotfixDate        ///< Property, Hotfix Date
        {
            get;
            set;
        }
        public string ComputerName      ///< Property, Computer name
        {
            get;
            set;
        }
        public string UUID              ///< Property, Agent UUID
        {
            get;
            set;
        }
        public string HotfixPublisher   ///< Property, Hotfix Publisher
        {
            get;
            set;
        }
        public string GroupName
        {
            get;
            set;
        }
        /// <summary>
        /// Clone of this class with MemberwiseClone
        /// </summary>
        /// <returns>Object of this class</returns>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }

    /// <summary>
    /// Compare process of CPU hardware
    /// </summary>
    /// <typeparam name="T">AssHWCPU class</typeparam>
    public class AssHWCPUComparer<T> : IComparer<T> where T : AssHWCPU
    {
        private AssHardwareCPUSortCriterion _eSort;

        public AssHWCPUComparer(AssHardwareCPUSortCriterion eSort)
        {
            _eSort = eSort;
        }

        public int Compare(T obj1, T obj2)
        {
            if (_eSort == AssHardwareCPUSortCriterion.CPUName)
            {
                return obj1.Name.CompareTo(obj2.Name);
            }
            else if (_eSort == AssHardwareCPUSortCriterion.Speed)
            {
                return obj1.MaxClockSpeedMHz.CompareTo(obj2.MaxClockSpeedMHz);
            }
            else if (_eSort == AssHardwareCPUSortCriterion.ComputerName)
            {
                return obj1.ComputerName.CompareTo(obj2.ComputerName);
            }
            else if (_eSort == AssHardwareCPUSortCriterion.Manufacturer)
            {
                return obj1.Manufacturer.CompareTo(obj2.Manufacturer);
            }
            else if (_eSort == AssHardwareCPUSortCriterion.UUID)
            {
                return obj1.UUID.CompareTo(obj2.UUID);
            }
            else if (_eSort == AssHardwareCPUSortCriterion.CPUType)
            {
                return obj1.Type.CompareTo(obj2.Type);
            }
            else if (_eSort == AssHardwareCPUSortCriterion.NumberOfCore)
            {
                return obj1.NumberOfCores.CompareTo(obj2.NumberOfCores);
            }
            else if (_eSort == AssHardwareCPUSortCriterion.NumberOfLogicalProcrssor)
            {
                return obj1.NumberOfLogicalProcessores.CompareTo(obj2.NumberOfLogicalProcessores);
            }
            else
            {
                return obj1.ID.CompareTo(obj2.ID);
            }
        }
    }

    /// <summary>
    /// Class CPU hardware
    /// </summary>
    public class AssHWCPU : ICloneable
    {
        private string _name;                 ///< Name of CPU
        private string _id;                   ///< ID of CPU
        private string _type;                 ///< Type of CPU
        private string _manufacturer;         ///< Manufacturer
        private string _maxclockspeedMHz;     ///< Max clock speed
        private string _numberofCores;        ///< Number of cores
        private string _numberoflogicalprocessores; ///< Number of logical processores
        private string _computername;         ///< Computer name
        private string _UUID;                 ///< Agent UUID
        public string Name   ///< Property, Name of CPU
        {
            get { return _name; }
            set { _name = value; }
        }
        public string ID     ///< Property, ID of CPU
        {
            get { return _id; }
            set { _id = value; }
        }
        public string Type    ///< Property, Type of CPU
        {
            get { return _type; }
            set { _type = value; }
        }
        public string Manufacturer    ///< Property, Manufacturer
        {
            get { return _manufacturer; }
            set { _manufacturer = value; }
        }
        public string MaxClockSpeedMHz   ///< Property, Max clock speed(MHz)
        {
            get { return _maxclockspeedMHz; }
            set { _maxclockspeedMHz = value; }
        }
        public string NumberOfCores      ///< Property, Number of cores
        {
            get { return _numberofCores; }
            set { _numberofCores = value; }
        }
        public string NumberOfLogicalProcessores    ///< Property, Number of logical processores
        {
            get { return _numberoflogicalprocessores; }
            set { _numberoflogicalprocessores = value; }
        }
        public string ComputerName         ///< Property, Computer name
        {
            get { return _computername; }
            set { _computername = value; }
        }
        public string UUID                 ///< Property, Agent UUID
        {
            get { return _UUID; }
            set { _UUID = value; }
        }
        public string GroupName
        {
            get;
            set;
        }
        /// <summary>
        /// Clone of this class with MemberwiseClone
        /// </summary>
        /// <returns>Object of this class</returns>
        public object Clone()
        {
            return this.MemberwiseClone();
        }

    }
}
