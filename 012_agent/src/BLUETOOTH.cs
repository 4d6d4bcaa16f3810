/*
 * Plain record carrying a Bluetooth device's name; Clone makes a shallow copy of that single
 * field.
 */
using System;

namespace dBAccess {
    public class BLUETOOTH : ICloneable {
        private string _name;
        public BLUETOOTH() {
        }

        public BLUETOOTH(string name) {
            _name = name;
        }

        public string name {
            get { return _name; }
            set { _name = value; }
        }

        public object Clone() {
            return MemberwiseClone();
        }
    }
}
