/*
 * Describes one display adapter by name, adapter compatibility and adapter RAM, all stored as the
 * strings passed in, so the RAM figure is text and must be parsed before any arithmetic.
 * Parameterless construction leaves the three fields null, and Clone makes a shallow copy.
 */
using System;

namespace dBAccess {
    public class VGA : ICloneable {
        private string _name;
        private string _adaptercompatibility;
        private string _adapterram; 
        public VGA() {
        }

        public VGA(string name, string adaptercompatiblity, string adapterram) {
            _name = name;
            _adaptercompatibility = adaptercompatiblity;
            _adapterram = adapterram;
        }

        public string name {
            get { return _name; }
            set { _name = value; }
        }

        public string adaptercompatibility {
            get { return _adaptercompatibility; }
            set { _adaptercompatibility = value; }
        }

        public string adapterram {
            get { return _adapterram; }
            set { _adapterram = value; }
        }

        public object Clone() {
            return MemberwiseClone();
        }
    }
}
