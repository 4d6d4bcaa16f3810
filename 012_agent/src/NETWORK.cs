/*
 * Describes one network adapter by name, MAC address, manufacturer and type, each stored as the
 * string it was given with no format check, so a MAC keeps whatever notation the caller supplied.
 * Parameterless construction leaves all four fields null, and Clone makes a shallow copy.
 */
using System;

namespace dBAccess {
    public class NETWORK : ICloneable {
        private string _name;
        private string _mac;
        private string _manufacturer;
        private string _type;
        public NETWORK() {
        }

        public NETWORK(string name, string mac, string manufacturer, string type) {
            _name = name;
            _mac = mac;
            _manufacturer = manufacturer;
            _type = type;
        }

        public string name {
            get { return _name; }
            set { _name = value; }
        }

        public string mac {
            get { return _mac; }
            set { _mac = value; }
        }

        public string manufacturer {
            get { return _manufacturer; }
            set { _manufacturer = value; }
        }

        public string type
        {
            get { return _type; }
            set { _type = value; }
        }

        public object Clone() {
            return MemberwiseClone();
        }
    }
}
