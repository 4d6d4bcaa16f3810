/*
 * Wraps one base board record from the manageability library as an editable object. The
 * constructor copies the five text fields and the replaceable flag, and each string setter stores
 * its value through Clone. Clone gives a shallow copy that shares the string references.
 */
using System;

namespace iAMTHLAPI
{
    public class BaseBoard : ICloneable
    {
        //
        // Constructor
        public BaseBoard(Intel.Manageability.HardwareAssets.BaseBoard baseboard)
        {
            // Each text field on the source must be non-null, since Clone is called on it.
            _AssetTag = (string)baseboard.AssetTag.Clone();
            _Manufacturer = (string)baseboard.Manufacturer.Clone();
            _Product = (string)baseboard.Product.Clone();
            _SerialNumber = (string)baseboard.SerialNumber.Clone();
            _Version = (string)baseboard.Version.Clone();
            _Replaceable = baseboard.Replaceable;
        }

        //
        // Implement ICloneable interface
        public object Clone()
        {
            return MemberwiseClone();
        }

        /// <summary>
        /// The string setters call Clone on the value, so assigning null throws rather than
        /// clearing the field.
        /// </summary>
        public string AssetTag { get { return _AssetTag; } set { _AssetTag = (string)value.Clone(); } }
        public string Manufacturer { get { return _Manufacturer; } set { _Manufacturer = (string)value.Clone(); } }
        public string Product { get { return _Product; } set { _Product = (string)value.Clone(); } }
        public string SerialNumber { get { return _SerialNumber; } set { _SerialNumber = (string)value.Clone(); } }
        public string Version { get { return _Version; } set { _Version = (string)value.Clone(); } }
        public bool Replaceable { get { return _Replaceable; } set { _Replaceable = value; } }

        //
        // Private members
        private string _AssetTag;
        private string _Manufacturer;
        private string _Product;
        private string _SerialNumber;
        private string _Version;
        private bool _Replaceable;
    }
}
