/*
 * Keeps a copy of one library sensor record: its ID, name, current state, sensor type and the
 * states it may report. The constructor copies the state list into a new List. Clone is shallow,
 * so a clone and its original share that list.
 */
using System;
using System.Collections.Generic;

using Intel.Manageability.HardwareAssets;

namespace iAMTHLAPI
{
    public class Sensor : ICloneable
    {
        /// <summary>
        /// Numbered to match the library value cast in the constructor; a source type of 2 becomes
        /// Temperature.
        /// </summary>
        public enum SensorTypeEnum { Unknown = 0, Other = 1, Temperature = 2, Voltage = 3, Current = 4, Tachometer = 5, Counter = 6, Switch = 7, Lock = 8, Humidity = 9, Smoke_Detection = 10, Presence = 11, Air_Flow = 12, Power_Consumption = 13, Power_Production = 14, Pressure = 15 };

        //
        // Constructor
        public Sensor(Intel.Manageability.HardwareAssets.Sensor sensor)
        {
            _CurrentState = (string)sensor.CurrentState.Clone();
            _ID = (string)sensor.ID.Clone();
            _Name = (string)sensor.Name.Clone();
            // Copying into a new list detaches it from the library's collection.
            _PossibleStates = new List<string>(sensor.PossibleStates);
            _SensorType = (SensorTypeEnum)sensor.SensorType;
        }

        //
        // Implement ICloneable interface
        public object Clone()
        {
            return MemberwiseClone();
        }

        //
        // Properties
        public string CurrentState { get { return _CurrentState; } }
        public string ID { get { return _ID; } }
        public string Name { get { return _Name; } }
        /// <summary>
        /// Returns the stored list itself, so callers can change it in place, and the change shows
        /// in every clone.
        /// </summary>
        public List<string> PossibleStates { get { return _PossibleStates; } }
        public SensorTypeEnum SensorType { get { return _SensorType; } }

        //
        // Private members
        private string _CurrentState;
        private string _ID;
        private string _Name;
        private List<string> _PossibleStates;
        private SensorTypeEnum _SensorType;
    }
}
