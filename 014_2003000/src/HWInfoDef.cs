/*
 * Holds the hardware inventory of one machine as plain text records. HardwareV1 groups twelve
 * lists, one for each device kind, and each list holds objects of one of the device classes below.
 * Every device class keeps only string values, offers an empty constructor and a full constructor,
 * and copies itself through MemberwiseClone. Values such as sizes, speeds and core counts stay as
 * text. Nothing here parses, checks or converts them, so their format is whatever the code that
 * fills them decides.
 */
using System;
using System.Collections.Generic;

namespace MigMgr
{
    /// <summary>
    /// Container for all device records of one machine. It has no setters, so callers fill it by
    /// adding items to the lists its properties return. It does not implement ICloneable, so
    /// copying it means cloning the items list by list.
    /// </summary>
    public class HardwareV1
    {
        /// <summary>
        /// Each list is created when the object is built and never reassigned in this class, so the
        /// getters below never return null. An empty list means no device of that kind was
        /// recorded.
        /// </summary>
        private List<CPUV1> _cpus = new List<CPUV1>();
        private List<RAMV1> _rams = new List<RAMV1>();
        private List<VGAV1> _vgas = new List<VGAV1>();
        private List<HDDV1> _hdds = new List<HDDV1>();
        private List<ODDV1> _odds = new List<ODDV1>();
        private List<NETWORKV1> _networks = new List<NETWORKV1>();
        private List<MODEMV1> _modems = new List<MODEMV1>();
        private List<BATTERYV1> _batterys = new List<BATTERYV1>();
        private List<BLUETOOTHV1> _bluetoothes = new List<BLUETOOTHV1>();
        private List<CHIPSETV1> _chipsets = new List<CHIPSETV1>();
        private List<SOUNDDEVICEV1> _sounddeices = new List<SOUNDDEVICEV1>();
        private List<INTELAMTV1> _intelamt = new List<INTELAMTV1>();

        /// <summary>
        /// Every getter returns the live list rather than a copy, so whatever a caller adds or
        /// removes changes this HardwareV1 directly.
        /// </summary>
        public List<CPUV1> cpus
        {
            get { return _cpus; }
        }
        public List<RAMV1> rams
        {
            get { return _rams; }
        }
        public List<VGAV1> vgas
        {
            get { return _vgas; }
        }
        public List<HDDV1> hdds
        {
            get { return _hdds; }
        }
        public List<ODDV1> odds
        {
            get { return _odds; }
        }

        public List<NETWORKV1> networks
        {
            get { return _networks; }
        }
        public List<MODEMV1> modems
        {
            get { return _modems; }
        }
        public List<BATTERYV1> batterys
        {
            get { return _batterys; }
        }
        public List<BLUETOOTHV1> bluetoothes
        {
            get { return _bluetoothes; }
        }
        public List<CHIPSETV1> chipsets
        {
            get { return _chipsets; }
        }

        public List<SOUNDDEVICEV1> sounddeices
        {
            get { return _sounddeices; }
        }
        /// <summary>
        /// Exposes the _intelamt list under the name intelamts. It holds the same INTELAMTV1 items
        /// the other lists' pattern would suggest, one per recorded entry.
        /// </summary>
        public List<INTELAMTV1> intelamts
        {
            get { return _intelamt; }
        }

    }

    /// <summary>
    /// Record with version, user name and password strings, written as auto-properties unlike the
    /// other device classes here.
    /// </summary>
    public class INTELAMTV1 : ICloneable
    {
        public string Version { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        /// <summary>
        /// Default constructor.
        /// </summary>
        public INTELAMTV1()
        {
            // Only Version gets an empty string here. UserName and Password stay null until they
            // are set, so readers must allow for null in those two.
            this.Version = string.Empty;
        }
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="userName">Username.</param>
        /// <param name="password">Password.</param>
        /// <param name="version">Version number.</param>
        public INTELAMTV1(string userName, string password, string version)
        {
            // Stores the three values exactly as given, with no checks and with nulls allowed.
            // Note that the parameter order is user name, password, version.
            this.UserName = userName;
            this.Password = password;
            this.Version = version;
        }

        /// <summary>
        /// Shallow copy. All members are strings, and strings cannot be changed in place, so
        /// setting a property on the copy never affects the original.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }


    }


    /// <summary>
    /// Sound device record with a name and a manufacturer.
    /// </summary>
    public class SOUNDDEVICEV1 : ICloneable
    {
        private string _name;
        private string _manufacturer;

        /// <summary>
        /// Leaves both fields null. Code that reads name or manufacturer from an object built this
        /// way gets null, not an empty string.
        /// </summary>
        public SOUNDDEVICEV1()
        {


        }

        public SOUNDDEVICEV1(string name, string manufacturer)
        {
            _name = name;
            _manufacturer = manufacturer;
        }

        public string name
        {
            get { return _name; }
            set { _name = value; }
        }
        public string manufacturer
        {
            get { return _manufacturer; }
            set { _manufacturer = value; }
        }


        #region ICloneable 成員

        /// <summary>
        /// Shallow copy. Both fields are strings, so the copy can be changed on its own without
        /// touching the original.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }

        #endregion
    }

    /// <summary>
    /// Modem record with name, port and provider name, all kept as text, including the port.
    /// </summary>
    public class MODEMV1 : ICloneable
    {
        private string _name;
        private string _port;
        private string _providername;

        public MODEMV1()
        {


        }

        /// <summary>
        /// Arguments are stored in the order name, port, provider name. Because all three are
        /// strings, swapped arguments still compile without complaint.
        /// </summary>
        public MODEMV1(string name, string port, string providername)
        {
            _name = name;
            _port = port;
            _providername = providername;
        }

        public string name
        {
            get { return _name; }
            set { _name = value; }
        }
        public string port
        {
            get { return _port; }
            set { _port = value; }

        }
        public string providername
        {
            get { return _providername; }
            set { _providername = value; }
        }


        #region ICloneable 成員

        public object Clone()
        {
            return this.MemberwiseClone();
        }

        #endregion
    }

    /// <summary>
    /// Network adapter record. The MAC address and the type are kept as free text, with no format
    /// applied.
    /// </summary>
    public class NETWORKV1 : ICloneable
    {
        private string _name;
        private string _mac;
        private string _manufacturer;
        private string _type;

        /// <summary>
        /// Leaves all four fields null until their setters are used.
        /// </summary>
        public NETWORKV1()
        {


        }

        public NETWORKV1(string name, string mac, string manufacturer, string type)
        {
            _name = name;
            _mac = mac;
            _manufacturer = manufacturer;
            _type = type;
        }

        public string name
        {
            get { return _name; }
            set { _name = value; }
        }
        public string mac
        {
            get { return _mac; }
            set { _mac = value; }

        }
        public string manufacturer
        {
            get { return _manufacturer; }
            set { _manufacturer = value; }
        }
        public string type
        {
            get { return _type; }
            set { _type = value; }
        }


        #region ICloneable 成員

        /// <summary>
        /// Shallow copy with four string fields, so the copy is independent in practice.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }

        #endregion
    }

    /// <summary>
    /// Optical drive record with name, serial number and media type.
    /// </summary>
    public class ODDV1 : ICloneable
    {
        private string _name;
        private string _serialNumber;
        private string _mediatype;

        public ODDV1()
        {


        }

        /// <summary>
        /// Stores the arguments in the order name, serial number, media type, without checks.
        /// </summary>
        public ODDV1(string name, string serialNumber, string mediatype)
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


        #region ICloneable 成員

        public object Clone()
        {
            return this.MemberwiseClone();
        }

        #endregion
    }

    /// <summary>
    /// Disk record. The size is a string, so no unit or numeric range is enforced here, and
    /// comparing sizes needs parsing first.
    /// </summary>
    public class HDDV1 : ICloneable
    {
        private string _caption;
        private string _serialNumber;
        private string _size;
        private string _interfacetype;

        public HDDV1()
        {


        }

        /// <summary>
        /// The argument order is caption, serial number, size, interface type. All are strings, so
        /// a swapped order is not caught by the compiler.
        /// </summary>
        public HDDV1(string caption, string serialNumber, string size, string interfacetype)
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


        #region ICloneable 成員

        public object Clone()
        {
            return this.MemberwiseClone();
        }

        #endregion
    }

    /// <summary>
    /// Display adapter record. The adapter RAM is text, like every other value in this file.
    /// </summary>
    public class VGAV1 : ICloneable
    {
        private string _name;
        private string _adaptercompatibility;
        private string _adapterram;

        public VGAV1()
        {


        }
        /// <summary>
        /// The second argument fills _adaptercompatibility and the third fills _adapterram.
        /// </summary>
        public VGAV1(string name, string adaptercompatiblity, string adapterram)
        {
            _name = name;
            _adaptercompatibility = adaptercompatiblity;
            _adapterram = adapterram;
        }

        public string name
        {
            get { return _name; }
            set { _name = value; }
        }
        public string adaptercompatibility
        {
            get { return _adaptercompatibility; }
            set { _adaptercompatibility = value; }

        }
        public string adapterram
        {
            get { return _adapterram; }
            set { _adapterram = value; }
        }


        #region ICloneable 成員

        public object Clone()
        {
            return this.MemberwiseClone();
        }

        #endregion
    }

    /// <summary>
    /// Memory module record. Capacity and speed are text, so summing or comparing modules needs
    /// parsing first.
    /// </summary>
    public class RAMV1 : ICloneable
    {
        private string _capacity;
        private string _partNumber;
        private string _serialNumber;
        private string _speed;

        public RAMV1()
        {


        }
        /// <summary>
        /// The argument order is capacity, part number, serial number, speed. Mixing up the order
        /// goes unnoticed because all four are strings.
        /// </summary>
        public RAMV1(string capacity, string partNumber, string serialNumber, string speed)
        {
            _capacity = capacity;
            _partNumber = partNumber;
            _serialNumber = serialNumber;
            _speed = speed;
        }

        public string capacity
        {
            get { return _capacity; }
            set { _capacity = value; }
        }
        public string partNumber
        {
            get { return _partNumber; }
            set { _partNumber = value; }
        }
        public string serialNumber
        {
            get { return _serialNumber; }
            set { _serialNumber = value; }
        }
        public string speed
        {
            get { return _speed; }
            set { _speed = value; }
        }


        #region ICloneable 成員

        public object Clone()
        {
            return this.MemberwiseClone();
        }

        #endregion
    }

    /// <summary>
    /// Processor record. Clock speed and the two counts are strings, so a value like "4" is not a
    /// number until a reader parses it.
    /// </summary>
    public class CPUV1 : ICloneable
    {
        private string _name;
        private string _ID;
        private string _type;
        private string _manufacturer;
        private string _maxclockspeed;
        private string _numberofcores;
        private string _numberoflogicalprocessores;

        public CPUV1()
        {


        }
        /// <summary>
        /// Seven positional string arguments stored one to one into the fields in the order listed.
        /// A swapped pair still compiles and silently stores the wrong values.
        /// </summary>
        public CPUV1(string name, string ID, string type, string manufacturer,
            string maxclockspeed, string numberofcores, string numberoflogicalprocessores)
        {
            _name = name;
            _ID = ID;
            _type = type;
            _manufacturer = manufacturer;
            _maxclockspeed = maxclockspeed;
            _numberofcores = numberofcores;
            _numberoflogicalprocessores = numberoflogicalprocessores;
        }

        public string name
        {
            get { return _name; }
            set { _name = value; }
        }
        public string ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        public string type
        {
            get { return _type; }
            set { _type = value; }
        }
        public string manufacturer
        {
            get { return _manufacturer; }
            set { _manufacturer = value; }
        }
        public string maxclockspeed
        {
            get { return _maxclockspeed; }
            set { _maxclockspeed = value; }
        }
        public string numberofcores
        {
            get { return _numberofcores; }
            set { _numberofcores = value; }
        }
        public string numberoflogicalprocessores
        {
            get { return _numberoflogicalprocessores; }
            set { _numberoflogicalprocessores = value; }
        }


        #region ICloneable 成員

        /// <summary>
        /// Shallow copy. All seven members are strings, so changes made to the copy through its
        /// setters never reach the original.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }

        #endregion
    }

    /// <summary>
    /// Battery record that holds only a name.
    /// </summary>
    public class BATTERYV1 : ICloneable
    {
        private string _name;

        public BATTERYV1()
        {
        }

        public BATTERYV1(string name)
        {
            _name = name;
        }

        public string name
        {
            get { return _name; }
            set { _name = value; }
        }

        #region ICloneable 成員

        public object Clone()
        {
            return this.MemberwiseClone();
        }

        #endregion
    }

    /// <summary>
    /// Bluetooth device record that holds only a name.
    /// </summary>
    public class BLUETOOTHV1 : ICloneable
    {
        private string _name;

        public BLUETOOTHV1()
        {
        }

        public BLUETOOTHV1(string name)
        {
            _name = name;
        }

        public string name
        {
            get { return _name; }
            set { _name = value; }
        }

        #region ICloneable 成員

        public object Clone()
        {
            return this.MemberwiseClone();
        }

        #endregion
    }

    /// <summary>
    /// Chipset record that holds only a name.
    /// </summary>
    public class CHIPSETV1 : ICloneable
    {
        private string _name;

        public CHIPSETV1()
        {
        }

        public CHIPSETV1(string name)
        {
            _name = name;
        }

        public string name
        {
            get { return _name; }
            set { _name = value; }
        }

        #region ICloneable 成員

        public object Clone()
        {
            return this.MemberwiseClone();
        }

        #endregion
    }
}
