/*
 * Describes one memory module by capacity, part number, serial number and speed, all kept as
 * strings. Capacity and speed hold whatever text the caller supplied, units included, and must be
 * parsed before summing or comparing.
 */
using System;

namespace dBAccess
{
    public class RAM : ICloneable
    {
        private string _capacity;
        private string _partNumber;
        private string _serialNumber;
        private string _speed;
        /// <summary>
        /// Leaves all four fields null.
        /// </summary>
        public RAM()
        { 
        } 

        public RAM(string capacity, string partNumber, string serialNumber, string speed)
        {
            _capacity = capacity;
            _partNumber = partNumber;
            _serialNumber = serialNumber;
            _speed = speed;
        }

        public string capacity
        {
            get { return _capacity;}
            set { _capacity = value; }
        }

        public string partNumber
        {
            get { return _partNumber;}
            set { _partNumber = value; }
        }

        public string serialNumber
        {
            get { return _serialNumber;}
            set { _serialNumber = value; }
        }

        public string speed
        {
            get { return _speed;}
            set { _speed = value; }
        }

        /// <summary>
        /// Shallow copy; the four strings are shared but immutable, so reassigning a field on the
        /// copy leaves the original unchanged.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }
}
