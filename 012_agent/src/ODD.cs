/*
 * Describes one optical drive by name, serial number and media type, stored as given. The
 * parameterless constructor leaves all three fields null. Clone returns a shallow copy whose
 * fields can be reassigned independently.
 */
using System;

namespace dBAccess
{
    public class ODD : ICloneable
    {
        private string _name;
        private string _serialNumber;
        private string _mediatype;
        public ODD()
        {

        }

        public ODD(string name, string serialNumber, string mediatype)
        {
             _name = name;
             _serialNumber = serialNumber;
             _mediatype = mediatype;
        }

        public string name
        {
            get { return _name; }
            set { _name = value; } 
        }

        public string serialNumber
        {
            get { return _serialNumber; }
            set { _serialNumber = value; } 
        }

        public string mediatype
        {
            get { return _mediatype; }
            set { _mediatype = value; } 
        }

        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }
}
