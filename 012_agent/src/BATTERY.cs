/*
 * Plain record carrying a battery's name, with a shallow Clone that copies that single string
 * reference.
 */
using System;

namespace dBAccess {
    public class BATTERY : ICloneable {
        private string _name;
        public BATTERY()
        {
        }

        public BATTERY(string name)
        {
            _name = name;
        }

        public string name {
            get { return _name; }
            set { _name = value; }
        }

        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
