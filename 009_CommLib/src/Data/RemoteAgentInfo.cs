using System;

namespace CommLib
{
    /// <summary>
    /// An agent as the console service hands it to the UI (over remoting, hence serializable).
    /// </summary>
    [Serializable]
    public class RemoteAgentInfo : ICloneable
    {
        public string UUID { get; set; }
        public string ComputerName { get; set; }
        public string MAC { get; set; }
        public string IPv4Address { get; set; }
        public bool IsOnline { get; set; }
        public DateTime LoginTime { get; set; }
        public DateTime LogoutTime { get; set; }
        public Managed ManagedType { get; set; }

        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }
}
