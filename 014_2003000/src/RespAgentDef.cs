/*
 * Holds agent records and the agent's group and policy assignments. All three record classes copy
 * themselves with MemberwiseClone. GroupMappingV1 and PolicyMappingV1 refer to an agent through
 * the same UUID string that AgentInfoV1 uses as its identity. That UUID alone decides AgentInfoV1
 * equality and its hash code, so collections treat two records with the same UUID as one agent.
 */
using System;

namespace MigMgr
{
    /// <summary>
    /// Agent identity record with UUID, MAC address, computer name, login and logout times and user
    /// name.
    /// </summary>
    public class AgentInfoV1 : ICloneable
    {
        protected string _uuid;
        protected string _macaddress;
        protected string _computername;
        
        /// <summary>
        /// Each constructor sets every member. Values not passed in become empty strings, and any
        /// missing time becomes DateTime.Now. The two times come from separate clock reads, so they
        /// can differ slightly.
        /// </summary>
        public AgentInfoV1()
        {
            _uuid = string.Empty;
            _macaddress = string.Empty;
            _computername = string.Empty;
            LoginTime = DateTime.Now;
            LogoutTime = DateTime.Now;
            UserName = string.Empty;
        }
        public AgentInfoV1(string uuid)
        {
            _uuid = uuid;
            _macaddress = string.Empty;
            _computername = string.Empty;
            LoginTime = DateTime.Now;
            LogoutTime = DateTime.Now;
            UserName = string.Empty;
        }
        public AgentInfoV1(string uuid, string macaddress)
        {
            _uuid = uuid;
            _macaddress = macaddress;
            _computername = string.Empty;
            LoginTime = DateTime.Now;
            LogoutTime = DateTime.Now;
            UserName = string.Empty;
        }
        public AgentInfoV1(string uuid, string macaddress, string computername)
        {
            _uuid = uuid;
            _macaddress = macaddress;
            _computername = computername;
            LoginTime = DateTime.Now;
            LogoutTime = DateTime.Now;
            UserName = string.Empty;
        }
        public AgentInfoV1(string uuid, string macaddress, string computername, DateTime logintime)
        {
            _uuid = uuid;
            _macaddress = macaddress;
            _computername = computername;
            LoginTime = logintime;
            LogoutTime = DateTime.Now;
            UserName = string.Empty;
        }
        public AgentInfoV1(string uuid, string macaddress, string computername, DateTime logintime, DateTime logouttime)
        {
            _uuid = uuid;
            _macaddress = macaddress;
            _computername = computername;
            LoginTime = logintime;
            LogoutTime = logouttime;
            UserName = string.Empty;
        }
        public AgentInfoV1(string uuid, string macaddress, string computername, DateTime logintime, DateTime logouttime, string strusername)
        {
            _uuid = uuid;
            _macaddress = macaddress;
            _computername = computername;
            LoginTime = logintime;
            LogoutTime = logouttime;
            UserName = strusername;
        }
        public string UUID
        {
            get { return _uuid; }
            set { _uuid = value; }
        }
        public string MACAddress
        {
            get { return _macaddress; }
            set { _macaddress = value; }
        }
        public string ComputerName
        {
            get { return _computername; }
            set { _computername = value; }
        }
        public DateTime LoginTime { get; set; }
        public DateTime LogoutTime { get; set; }
        public string UserName { get; set; }
        /// <summary>
        /// Shallow copy. The strings are immutable and the DateTime values are copied, so the clone
        /// is independent.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
        /// <summary>
        /// Equality looks only at UUID, so two records with different names or times but the same
        /// UUID are equal. The argument is cast directly, so it must be an AgentInfoV1, and UUID
        /// must not be null.
        /// </summary>
        public override bool Equals(object obj)
        {
            AgentInfoV1 f = (AgentInfoV1)obj;
            
                return this.UUID.Equals(f.UUID);           
            
        }
        /// <summary>
        /// Uses the same single member as Equals, which keeps HashSet and Dictionary lookups
        /// consistent with equality. A null UUID throws here.
        /// </summary>
        public override int GetHashCode()
        {
            return UUID.GetHashCode();
        }
    }

    /// <summary>
    /// Links an agent's UUID to a group name.
    /// </summary>
    public class GroupMappingV1 : ICloneable
    {
        private string _agentuuid;
        private string _groupname;
        /// <summary>
        /// Leaves both fields null, while the one-argument constructor gives an empty group name
        /// instead.
        /// </summary>
        public GroupMappingV1()
        {
        }
        public GroupMappingV1(string agentuuid)
        {
            _agentuuid = agentuuid;
            _groupname = string.Empty;
        }
        public GroupMappingV1(string agentuuid, string groupname)
        {
            _agentuuid = agentuuid;
            _groupname = groupname;
        }
        public string AgentUUID
        {
            get { return _agentuuid; }
            set { _agentuuid = value; }
        }
        public string GroupName
        {
            get { return _groupname; }
            set { _groupname = value; }
        }
        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }

    /// <summary>
    /// Records an agent's current and previous policy names.
    /// </summary>
    public class PolicyMappingV1 : ICloneable
    {
        public string AgentUUID { get; set; }
        public string CurrentPolicy { get; set; }
        public string PreviousPolicy { get; set; }
        public PolicyMappingV1()
        {
            // The chained assignment sets all three properties to empty strings. The other
            // constructors likewise fill whatever they are not given with empty strings.
            this.AgentUUID = this.CurrentPolicy = this.PreviousPolicy = String.Empty;
        }

        public PolicyMappingV1(string strUUID)
        {
            this.AgentUUID = strUUID;
            this.CurrentPolicy = this.PreviousPolicy = String.Empty;
        }

        public PolicyMappingV1(string strUUID, string strCurrentPolicy)
        {
            this.AgentUUID = strUUID;
            this.CurrentPolicy = strCurrentPolicy;
            this.PreviousPolicy = String.Empty;
        }

        public PolicyMappingV1(string strUUID, string strCurrentPolicy, string strPreviousPolicy)
        {
            this.AgentUUID = strUUID;
            this.CurrentPolicy = strCurrentPolicy;
            this.PreviousPolicy = strPreviousPolicy;

        }
        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }

}
