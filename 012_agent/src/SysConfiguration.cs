/*
 * SysConfiguration is the in-memory form of one SysConfigurationList row. It holds eighteen string
 * fields for OS, computer system, processor, BIOS, time zone, asset tag and serial number, plus a
 * first boot date. All strings start empty, so a freshly constructed object gives no nulls to
 * callers or to the SQLite insert. MachineKey separately holds a key string and a password hint,
 * both empty unless given.
 */
using System;
using System.Data.SQLite;
using CommLib;

namespace dBAccess
{
    ////////////////////////////////////////////////
    //SysConfiguration 
    //系统配置信息存储
    ////////////////////////////////////////////////
    public class SysConfiguration : ICloneable
    {
        /// <summary>
        /// Each property maps to one column of SysConfigurationList in SqliteSysConfiguration, for
        /// example osname to OS_Name and oscsname to OS_CS_Name.
        /// </summary>
        private string _osname;
        public string osname
        {
            get { return _osname; }
            set { _osname = value; }
        }
        private string _osversion;
        public string osversion
        {
            get { return _osversion; }
            set { _osversion = value; }
        }
        private string _osmanufacturer;
        public string osmanufacturer
        {
            get { return _osmanufacturer; }
            set { _osmanufacturer = value; }
        }
        private string _oscsname;
        public string oscsname
        {
            get { return _oscsname; }
            set { _oscsname = value; }
        }
        private string _csmanufacturer;
        public string csmanufacturer
        {
            get { return _csmanufacturer; }
            set { _csmanufacturer = value; }
        }
        private string _csmodel;
        public string csmodel
        {
            get { return _csmodel; }
            set { _csmodel = value; }
        }
        private string _cssystemtype;
        public string cssystemtype
        {
            get { return _cssystemtype; }
            set { _cssystemtype = value; }
        }
        /// <summary>
        /// Kept as text, like the core count below. No unit or numeric format is enforced here, and
        /// the value goes into a TEXT column unchanged.
        /// </summary>
        private string _cstotalphysicalmemory;
        public string cstotalphysicalmemory
        {
            get { return _cstotalphysicalmemory; }
            set { _cstotalphysicalmemory = value; }
        }
        private string _processorname;
        public string processorname
        {
            get { return _processorname; }
            set { _processorname = value; }
        }
        private string _processornumberofcores;
        public string processornumberofcores
        {
            get { return _processornumberofcores; }
            set { _processornumberofcores = value; }
        }
        private string _biosmanufacturer;
        public string biosmanufacturer
        {
            get { return _biosmanufacturer; }
            set { _biosmanufacturer = value; }
        }
        /// <summary>
        /// Stored and read back as-is, unlike FirstBootTime, which is converted to and from text.
        /// </summary>
        private string _biosreleasedate;
        public string biosreleasedate
        {
            get { return _biosreleasedate; }
            set { _biosreleasedate = value; }
        }
        private string _biossmbiosversion;
        public string biossmbiosversion
        {
            get { return _biossmbiosversion; }
            set { _biossmbiosversion = value; }
        }
        private string _biossmbiosmajorversion;
        public string biossmbiosmajorversion
        {
            get { return _biossmbiosmajorversion; }
            set { _biossmbiosmajorversion = value; }
        }
        private string _biossmbiosminorversion;
        public string biossmbiosminorversion
        {
            get { return _biossmbiosminorversion; }
            set { _biossmbiosminorversion = value; }
        }
        private string _timezonestandardname;
        public string timezonestandardname
        {
            get { return _timezonestandardname; }
            set { _timezonestandardname = value; }
        }

        /// <summary>
        /// The database columns carry these same AssetTag and SerialNumber names.
        /// </summary>
        private string _assettag;
        public string AssetTag
        {
            get { return _assettag; }
            set { _assettag = value; }
        }
        private string _serialnumber;
        public string SerialNumber
        {
            get { return _serialnumber; }
            set { _serialnumber = value; }
        }
        /// <summary>
        /// Only the date part survives a database round trip, because Insert writes yyyy/MM/dd and
        /// the reader rebuilds midnight of that day.
        /// </summary>
        private DateTime _firstboottime;
        public DateTime FirstBootTime
        {
            get { return _firstboottime; }
            set { _firstboottime = value; }
        }

        /// <summary>
        /// FirstBootTime is not set here and stays at default(DateTime), which is also what the
        /// reader gives for unparsable stored values.
        /// </summary>
        public SysConfiguration()
        {
            this._osname = string.Empty;
            this._osversion = string.Empty;
            this._osmanufacturer = string.Empty;
            this._oscsname = string.Empty;
            this._csmanufacturer = string.Empty;
            this._csmodel = string.Empty;
            this._cssystemtype = string.Empty;
            this._cstotalphysicalmemory = string.Empty;
            this._processorname = string.Empty;
            this._processornumberofcores = string.Empty;
            this._biosmanufacturer = string.Empty;
            this._biosreleasedate = string.Empty;
            this._biossmbiosversion = string.Empty;
            this._biossmbiosmajorversion = string.Empty;
            this._biossmbiosminorversion = string.Empty;
            this._timezonestandardname = string.Empty;
            this._assettag = string.Empty;
            this._serialnumber = string.Empty;
        }
        public object Clone()
        {
            // Shallow copy; every member is a string or the DateTime value type, so the clone
            // shares nothing mutable with the original.
            return this.MemberwiseClone();
        }
    }

    ////////////////////////////////////////////////
    //MachineKey 
    //系统密钥存储
    ////////////////////////////////////////////////
    public class MachineKey
    {
        private string _machineKey;
        public string machineKey
        {
            get { return _machineKey; }
            set { _machineKey = value; }
        }
        public string PasswordHint { set; get; }
        /// <summary>
        /// Every constructor sets both members, so a new MachineKey never holds null. The
        /// one-argument form pairs the key with an empty hint.
        /// </summary>
        public MachineKey()
        {
            _machineKey = string.Empty;
            this.PasswordHint = string.Empty;
        }
        public MachineKey(string strKey)
        {
            _machineKey = strKey;
            this.PasswordHint = string.Empty;
        }
        public MachineKey(string strKey, string strPWHint)
        {
            _machineKey = strKey;
            this.PasswordHint = strPWHint;
        }

    }
    
}
