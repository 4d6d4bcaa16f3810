/*
 * Holds a version string plus a user name and password for one INTELAMT entry. The parameterless
 * constructor sets only Version to empty, leaving UserName and Password null. Clone copies all
 * three references shallowly.
 */
using System;

namespace dBAccess
{
    public class INTELAMT : ICloneable
    {
        public string Version { get; set; }

        public string UserName { get; set; }

        public string Password { get; set; }

        public INTELAMT()
        {
            Version = string.Empty;
        }

        public INTELAMT(string userName, string password, string version)
        {
            UserName = userName;
            Password = password;
            Version = version;
        }

        public Object Clone()
        {
            return this.MemberwiseClone();
        }
    }
}
