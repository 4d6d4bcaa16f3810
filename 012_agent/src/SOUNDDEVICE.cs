/*
 * Describes one sound device by name and manufacturer, with a shallow Clone.
 */
using System;

namespace dBAccess {
    public class SOUNDDEVICE : ICloneable {
        private string _name;
        public SOUNDDEVICE() {
        }

        public SOUNDDEVICE(string name, string manufacturer) {
            _name = name;
            _manufacturer = manufacturer;
        }

        public string name {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// This field is declared below the constructor that assigns it, which works because C#
        /// field order does not matter: all fields exist before any constructor runs.
        /// </summary>
        private string _manufacturer;
        public string manufacturer {
            get { return _manufacturer; }
            set { _manufacturer = value; }
        }

        public object Clone() {
            return MemberwiseClone();
        }
    }
}
