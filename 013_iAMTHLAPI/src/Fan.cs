/*
 * Copies one library fan record into a read-only object holding its cooling, validity and
 * variable-speed flags, desired speed and device ID. Clone yields a shallow copy.
 */
using System;

using Intel.Manageability.HardwareAssets;

namespace iAMTHLAPI
{
    public class Fan : ICloneable
    {
        //
        // Constructor
        public Fan(Intel.Manageability.HardwareAssets.Fan fan)
        {
            // DeviceID on the source must be non-null, since Clone is called on it; the other
            // fields are value types and are copied directly.
            _ActiveCooling = fan.ActiveCooling;
            _DataValid = fan.DataValid;
            _DesiredSpeed = fan.DesiredSpeed;
            _DeviceID = (string)fan.DeviceID.Clone();
            _VariableSpeed = fan.VariableSpeed;
        }

        //
        // Implement ICloneable interface
        public object Clone()
        {
            return MemberwiseClone();
        }

        public bool ActiveCooling { get { return _ActiveCooling; } }
        public bool DataValid { get { return _DataValid; } }
        public ulong DesiredSpeed { get { return _DesiredSpeed; } }
        public string DeviceID { get { return _DeviceID; } }
        public bool VariableSpeed { get { return _VariableSpeed; } }

        private bool _ActiveCooling;
        private bool _DataValid;
        private UInt64 _DesiredSpeed;
        private string _DeviceID;
        private bool _VariableSpeed;
    }
}
