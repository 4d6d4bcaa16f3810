/*
 * Describes one processor with seven text fields: name, ID, type, manufacturer, maximum clock
 * speed, core count and logical-processor count. These are set through the full constructor or one
 * at a time through the properties. Numeric quantities are kept as strings, so any arithmetic
 * needs parsing first. Sorting them as text puts "800" after "3200".
 */
using System;
using System.Data.SQLite;
using LogMgr;

namespace dBAccess {
    public class CPU : ICloneable {
        private string _name;
        private string _ID;
        private string _type;
        private string _manufacturer;
        private string _maxclockspeed;
        private string _numberofcores;
        private string _numberoflogicalprocessores;
        /// <summary>
        /// Leaves every field null until its property is set.
        /// </summary>
        public CPU() {
        }

        public CPU(string name, string ID, string type, string manufacturer, string maxclockspeed, string numberofcores, string numberoflogicalprocessores) {
            _name = name;
            _ID = ID;
            _type = type;
            _manufacturer = manufacturer;
            _maxclockspeed = maxclockspeed;
            _numberofcores = numberofcores;
            _numberoflogicalprocessores = numberoflogicalprocessores;
        }

        public string name {
            get { return _name; }
            set { _name = value; }
        }

        public string ID {
            get { return _ID; }
            set { _ID = value; }
        }

        public string type {
            get { return _type; }
            set { _type = value; }
        }

        public string manufacturer {
            get { return _manufacturer; }
            set { _manufacturer = value; }
        }

        public string maxclockspeed {
            get { return _maxclockspeed; }
            set { _maxclockspeed = value; }
        }

        public string numberofcores {
            get { return _numberofcores; }
            set { _numberofcores = value; }
        }

        public string numberoflogicalprocessores {
            get { return _numberoflogicalprocessores; }
            set { _numberoflogicalprocessores = value; }
        }

        /// <summary>
        /// Shallow copy; all fields are immutable strings, so the copy can be edited without
        /// affecting the original.
        /// </summary>
        public object Clone() {
            return MemberwiseClone();
        }
    }
}
