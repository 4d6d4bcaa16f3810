/*
 * Describes one modem by name, port and provider name, all as plain strings. The parameterless
 * constructor leaves all three null. Clone returns a shallow copy whose string fields can be
 * reassigned without touching the original.
 */
using System;

namespace dBAccess
{
    public class MODEM : ICloneable
    {
        private string _name;
        private string _port;
        private string _providername;
        public MODEM()
        {
        }

        public MODEM(string name, string port, string providername)
        {
             _name = name;
             _port = port;
             _providername = providername;
        }

        public string name
        {
            get { return _name; }
            set { _name = value; }
        }

        public string port
        {
            get { return _port; }
            set { _port = value; }
        }

        public string providername
        {
            get { return _providername; }
            set { _providername = value; }
        }

        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }
}
