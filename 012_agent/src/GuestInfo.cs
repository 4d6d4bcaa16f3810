/*
 * GuestInfo carries one MAC address string, empty unless one is given. AgentInfoComParer orders
 * AgentInfo records by ComputerName using string.CompareTo.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using CommLib;

namespace dBAccess
{
    ////////////////////////////////////////////////
    //guest
    //访客信息存储
    ////////////////////////////////////////////////
    public class GuestInfo
    {
        private string _MACAddress;
        public string MACAddress
        {
            get { return _MACAddress; }
            set { _MACAddress = value; }
        }
        public GuestInfo()
        {
            _MACAddress = string.Empty;
        }
        public GuestInfo(string strMAC)
        {
            _MACAddress = strMAC;
        }

    }


    ////////////////////////////////////////////////
    //LocalComputer
    ////////////////////////////////////////////////
    public class AgentInfoComParer<T> : IComparer<T> where T : AgentInfo
    {
        public int Compare(T obj1, T obj2)
        {
            // Uses culture-sensitive string comparison. A null ComputerName on obj1 throws
            // NullReferenceException. A null on obj2 sorts that record first, since
            // CompareTo(null) returns a positive value.
            return obj1.ComputerName.CompareTo(obj2.ComputerName);
        }
        public AgentInfoComParer() { }
    }

}
