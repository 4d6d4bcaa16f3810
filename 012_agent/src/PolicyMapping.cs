/*
 * Records, for one agent UUID, a current and a previous policy name. Constructors fill these left
 * to right. Any value not passed in starts as an empty string instead of null, so callers can
 * compare or format them without null checks. Clone gives a shallow copy.
 */
using System;

namespace dBAccess
{
    public class PolicyMapping : ICloneable
    {
        public string AgentUUID { get; set; }
        public string CurrentPolicy { get; set; }
        public string PreviousPolicy { get; set; }

        public PolicyMapping()
        {
            AgentUUID = CurrentPolicy = PreviousPolicy = string.Empty;
        }

        public PolicyMapping(string strUUID)
        {
            AgentUUID = strUUID;
            CurrentPolicy = PreviousPolicy = string.Empty;
        }

        public PolicyMapping(string strUUID, string strCurrentPolicy)
        {
            AgentUUID = strUUID;
            CurrentPolicy = strCurrentPolicy;
            PreviousPolicy = string.Empty;
        }

        public PolicyMapping(string strUUID, string strCurrentPolicy, string strPreviousPolicy)
        {
            AgentUUID = strUUID;
            CurrentPolicy = strCurrentPolicy;
            PreviousPolicy = strPreviousPolicy;
        }

        public Object Clone()
        {
            return this.MemberwiseClone();
        }
    }

}
