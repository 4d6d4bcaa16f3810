/*
 * Describes one disk drive with caption, serial number, size and interface type, all kept as text
 * exactly as supplied. Size therefore carries whatever units and format the caller used and needs
 * parsing before any arithmetic.
 */
using System;

namespace dBAccess
{
    public class HDD : ICloneable
    {
        private string _caption;
        private string _serialNumber;
        private string _size;
        private string _interfacetype;
        /// <summary>
        /// Leaves all four fields null.
        /// </summary>
        public HDD()
        { 
        
        }

        public HDD(string caption, string serialNumber, string size, string interfacetype)
        {
            _caption = caption;
            _serialNumber = serialNumber;
            _size = size;
            _interfacetype = interfacetype;
        }

        public string caption
        {
            get { return _caption; }
            set { _caption = value; }
        }

        public string serialNumber
        {
            get { return _serialNumber; }
            set { _serialNumber = value; }
        }

        public string size
        {
            get { return _size; }
            set { _size = value; }
        }

        public string interfacetype
        {
            get { return _interfacetype; }
            set { _interfacetype = value; }
        }

        /// <summary>
        /// Shallow copy of four strings, so edits to the copy do not reach the original.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }
}
