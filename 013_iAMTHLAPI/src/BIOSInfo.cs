/*
 * Holds a read-only copy of the BIOS vendor, version and release date, taken once from the
 * library's BIOS record; Clone returns a shallow copy that shares the same strings.
 */
using System;

namespace iAMTHLAPI
{
    public class BIOSInfo : ICloneable
    {
        private string _Vendor;
        private string _Version;
        private string _ReleaseDate;

        /// <summary>
        /// Every source string must be non-null, since Clone is called on each.
        /// </summary>
        public BIOSInfo(Intel.Manageability.HardwareAssets.BIOSInfo _Bios)
        {
            _Vendor = (string)_Bios.Vendor.Clone();
            _Version = (string)_Bios.Version.Clone();
            _ReleaseDate = (string)_Bios.ReleaseDate.Clone();
        }

        //
        // Implement ICloneable interface
        public object Clone()
        {
            return MemberwiseClone();
        }

        public string Vendor { get { return _Vendor; } }
        public string Version { get { return _Version; } }
        public string ReleaseDate { get { return _ReleaseDate; } }
    }
}
