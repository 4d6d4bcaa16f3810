/*
 * Holds one agent's identity and session data as a mutable record: UUID, MAC address, computer
 * name, login and logout times, user name and a deploy-environment value. A chain of constructors
 * fills more fields at each step. Any field a constructor is not given starts as an empty string,
 * and both times start at the moment of construction. Equality and hashing rest on the UUID alone,
 * so instances can be keyed or deduplicated by it in dictionaries and sets.
 */
using System;

namespace dBAccess
{
    public class AgentInfo : ICloneable
    {
        protected string _uuid;
        protected string _macaddress;
        protected string _computername;
        protected CommLib.AgentDeployEnvironment _agentDeployEnvironment;

        /// <summary>
        /// Only this constructor sets the deploy environment explicitly; every other constructor
        /// leaves _agentDeployEnvironment at the default value of its enum type.
        /// </summary>
        public AgentInfo()
        {
            _uuid = string.Empty;
            _macaddress = string.Empty;
            _computername = string.Empty;
            LoginTime = System.DateTime.Now;
            LogoutTime = System.DateTime.Now;
            UserName = string.Empty;
            _agentDeployEnvironment = CommLib.AgentDeployEnvironment.NoAgentDeployEnvironment;     
        }

        public AgentInfo(string uuid)
        {
            _uuid = uuid;
            _macaddress = string.Empty;
            _computername = string.Empty;
            LoginTime = System.DateTime.Now;
            LogoutTime = System.DateTime.Now;
            UserName = string.Empty;

        }
        public AgentInfo(string uuid, string macaddress)
        {
            _uuid = uuid;
            _macaddress = macaddress;
            _computername = string.Empty;
            LoginTime = System.DateTime.Now;
            LogoutTime = System.DateTime.Now;
            UserName = string.Empty;
        }
        public AgentInfo(string uuid, string macaddress, string computername)
        {
            _uuid = uuid;
            _macaddress = macaddress;
            _computername = computername;
            LoginTime = System.DateTime.Now;
            LogoutTime = System.DateTime.Now;
            UserName = string.Empty;
        }
        public AgentInfo(string uuid, string macaddress, string computername, DateTime logintime)
        {
            _uuid = uuid;
            _macaddress = macaddress;
            _computername = computername;
            LoginTime = logintime;
            LogoutTime = System.DateTime.Now;
            UserName = string.Empty;
        }
        public AgentInfo(string uuid, string macaddress, string computername, DateTime logintime, DateTime logouttime)
        {
            _uuid = uuid;
            _macaddress = macaddress;
            _computername = computername;
            LoginTime = logintime;
            LogoutTime = logouttime;
            UserName = string.Empty;
        }
        public AgentInfo(string uuid, string macaddress, string computername, DateTime logintime, DateTime logouttime, string strUserName)
        {
            _uuid = uuid;
            _macaddress = macaddress;
            _computername = computername;
            LoginTime = logintime;
            LogoutTime = logouttime;
            UserName = strUserName;
        }

        public string UUID {
            get { return _uuid; }
            set { _uuid = value; }
        }
        
        public string MACAddress {
            get { return _macaddress; } 
            set { _macaddress = value; }
        }

        public string ComputerName {
            get { return _computername; }
            set { _computername = value; }
        }

        public CommLib.AgentDeployEnvironment _AgentDeployEnvironment
        {
            get { return _agentDeployEnvironment; }
            set { _agentDeployEnvironment = value; }
        }

        public DateTime LoginTime { get; set; }

        public DateTime LogoutTime { get; set; }

        public string UserName { get; set; }

        /// <summary>
        /// MemberwiseClone gives a shallow copy; every field is a string, DateTime or enum, so
        /// reassigning a property on the copy does not change the original.
        /// </summary>
        public Object Clone()
        {
            return this.MemberwiseClone();
        }

        /// <summary>
        /// Compares UUIDs only: two agents with UUID "A" but different MAC addresses or login times
        /// count as equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            AgentInfo other = (AgentInfo)obj;
            return this.UUID.Equals(other.UUID);
        }

        /// <summary>
        /// Hashes the same UUID that Equals compares, so equal agents share a hash code; changing
        /// UUID after the object is placed in a hash set or dictionary leaves it stored under its
        /// old hash.
        /// </summary>
        public override int GetHashCode()
        {
            return this.UUID.GetHashCode();
        }
    }
}
