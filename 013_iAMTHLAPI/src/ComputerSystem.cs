/*
 * Holds identity data for the managed machine, built empty and then filled by Import. iAMT calls
 * Import once with the library's computer system record. Clone gives a shallow copy.
 */
using System;

using Intel.Manageability.HardwareAssets;

namespace iAMTHLAPI
{
    public class ComputerSystem : ICloneable
    {
        /// <summary>
        /// Leaves every string null and UUID as Guid.Empty until Import runs.
        /// </summary>
        public ComputerSystem() 
        { 
        }

        /// <summary>
        /// Can be called again to overwrite all five fields. The source strings must be non-null,
        /// since Clone is called on each, while UUID is a value type and is copied directly.
        /// </summary>
        public void Import(Intel.Manageability.HardwareAssets.ComputerSystem computersystem)
        {
            _Manufacturer = (string)computersystem.Manufacturer.Clone();
            _SerialNumber = (string)computersystem.SerialNumber.Clone();
            _Product = (string)computersystem.Product.Clone();
            _UUID = computersystem.UUID;
            _Version = (string)computersystem.Version.Clone();
        }

        //
        // Implement ICloneable interface
        public object Clone()
        {
            return MemberwiseClone();
        }

        //
        // Properties
        public string Manufacturer { get { return _Manufacturer; } }
        public string Product { get { return _Product; } }
        public string SerialNumber { get { return _SerialNumber; } }
        public Guid UUID { get { return _UUID; } }
        public string Version { get { return _Version; } }

        //
        // Private members
        private string _Manufacturer;
        private string _Product;
        private string _SerialNumber;
        private Guid _UUID;
        private string _Version;
    }
}
