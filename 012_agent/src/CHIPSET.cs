/*
 * Holds a chipset's name and supplies a comparer that orders CHIPSET objects, or any subtype,
 * alphabetically by that name, for example for List.Sort.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using LogMgr;
using CommLib;

namespace dBAccess
{
    public class CHIPSETComparer<T> : IComparer<T> where T : CHIPSET
    {
        public CHIPSETComparer() { }
        /// <summary>
        /// Returns a negative number when obj1's name sorts before obj2's, zero when they match and
        /// a positive number otherwise, using culture-sensitive String.CompareTo.
        /// </summary>
        public int Compare(T obj1, T obj2)
        {
            return (obj1.name.CompareTo(obj2.name));
        }
    }

    public class CHIPSET : ICloneable {
        private string _name;
        public CHIPSET() {
        }

        public CHIPSET(string name) {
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
