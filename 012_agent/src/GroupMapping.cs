/*
 * Links an agent UUID to a group name. The one-argument constructor sets the group name to an
 * empty string, while the parameterless one leaves both fields null.
 */
using System;

namespace dBAccess
{
    public class GroupMapping : ICloneable
    {
        private string _agentuuid;
        private string _groupname;
        public GroupMapping()
        {
        }

        public GroupMapping(string agentuuid)
        {
             _agentuuid = agentuuid;
             _groupname = string.Empty;
        }

        public GroupMapping(string agentuuid, string groupname)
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

        /// <summary>
        /// Shallow copy; both fields are strings, so the copy stays independent once either field
        /// is reassigned.
        /// </summary>
        public Object Clone()
        {
            return this.MemberwiseClone();
        }

    }

}
