/*
 * Holds software inventory records, hotfix records and one system configuration record, each as
 * plain text except for the first boot time. Each class has only simple properties over private
 * fields and copies itself with MemberwiseClone. Dates such as install date, hotfix date and BIOS
 * release date are strings, so their format depends entirely on whoever fills them. Nothing here
 * validates or converts any value.
 */
using System;

namespace MigMgr
{
    /// <summary>
    /// Record for an installed program: name, publisher, date and version.
    /// </summary>
    public class SoftwareV1 : ICloneable
    {
        private string _name;
        private string _publisher;
        private string _date;
        private string _version;

        public string name
        {
            get { return _name; }
            set { _name = value; }
        }
        public string publisher
        {
            get { return _publisher; }
            set { _publisher = value; }
        }
        public string date
        {
            get { return _date; }
            set { _date = value; }
        }
        public string version
        {
            get { return _version; }
            set { _version = value; }
        }

        /// <summary>
        /// Leaves all four fields null.
        /// </summary>
        public SoftwareV1()
        {


        }

        /// <summary>
        /// The arguments come in the order name, publisher, version, date, which differs from the
        /// field order above. Since all four are strings, a caller that swaps version and date
        /// still compiles.
        /// </summary>
        public SoftwareV1(string name, string publisher, string version, string date)
        {
            _name = name;
            _publisher = publisher;
            _version = version;
            _date = date;

        }

        #region ICloneable 成員

        /// <summary>
        /// Shallow copy of four strings, which is independent in practice.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }

        #endregion
    }

    /// <summary>
    /// Record for an installed update: description, id, date and publisher.
    /// </summary>
    public class HotfixV1 : ICloneable
    {
        private string _description;
        private string _id;
        private string _date;
        private string _publisher;

        public string description
        {
            get { return _description; }
            set { _description = value; }
        }
        public string id
        {
            get { return _id; }
            set { _id = value; }
        }
        public string date
        {
            get { return _date; }
            set { _date = value; }
        }
        public string publisher
        {
            get { return _publisher; }
            set { _publisher = value; }
        }

        public HotfixV1()
        {


        }

        /// <summary>
        /// The arguments are stored in the order description, id, date, publisher, with no checks.
        /// </summary>
        public HotfixV1(string desc, string id, string date, string publisher)
        {
            _description = desc;
            _id = id;
            _date = date;
            _publisher = publisher;
        }

        #region ICloneable 成員

        public object Clone()
        {
            return this.MemberwiseClone();
        }

        #endregion
    }

    /// <summary>
    /// Operating system, computer, processor, BIOS and time zone details, plus asset tag, serial
    /// number and first boot time. Counts and memory sizes are kept as text.
    /// </summary>
    public class SysConfigurationV1 : ICloneable
    {
        private string _osname;
        private string _osversion;
        private string _osmanufacturer;
        private string _oscsname;
        private string _csmanufacturer;
        private string _csmodel;
        private string _cssystemtype;
        private string _cstotalphysicalmemory;
        private string _processorname;
        private string _processornumberofcores;
        private string _biosmanufacturer;
        private string _biosreleasedate;
        private string _biossmbiosversion;
        private string _biossmbiosmajorversion;
        private string _biossmbiosminorversion;
        private string _timezonestandardname;
        private string _assettag;
        private string _serialnumber;
        /// <summary>
        /// The only non-string member. Until it is set, it holds default(DateTime), which is
        /// DateTime.MinValue.
        /// </summary>
        private DateTime _firstboottime;

        public string osname
        {
            get { return _osname; }
            set { _osname = value; }
        }
        public string osversion
        {
            get { return _osversion; }
            set { _osversion = value; }
        }
        public string osmanufacturer
        {
            get { return _osmanufacturer; }
            set { _osmanufacturer = value; }
        }
        public string oscsname
        {
            get { return _oscsname; }
            set { _oscsname = value; }
        }
        public string csmanufacturer
        {
            get { return _csmanufacturer; }
            set { _csmanufacturer = value; }
        }
        public string csmodel
        {
            get { return _csmodel; }
            set { _csmodel = value; }
        }
        public string cssystemtype
        {
            get { return _cssystemtype; }
            set { _cssystemtype = value; }
        }
        public string cstotalphysicalmemory
        {
            get { return _cstotalphysicalmemory; }
            set { _cstotalphysicalmemory = value; }
        }
        public string processorname
        {
            get { return _processorname; }
            set { _processorname = value; }
        }
        public string processornumberofcores
        {
            get { return _processornumberofcores; }
            set { _processornumberofcores = value; }
        }
        public string biosmanufacturer
        {
            get { return _biosmanufacturer; }
            set { _biosmanufacturer = value; }
        }
        public string biosreleasedate
        {
            get { return _biosreleasedate; }
            set { _biosreleasedate = value; }
        }
        public string biossmbiosversion
        {
            get { return _biossmbiosversion; }
            set { _biossmbiosversion = value; }
        }
        public string biossmbiosmajorversion
        {
            get { return _biossmbiosmajorversion; }
            set { _biossmbiosmajorversion = value; }
        }
        public string biossmbiosminorversion
        {
            get { return _biossmbiosminorversion; }
            set { _biossmbiosminorversion = value; }
        }
        public string timezonestandardname
        {
            get { return _timezonestandardname; }
            set { _timezonestandardname = value; }
        }

        public string AssetTag
        {
            get { return _assettag; }
            set { _assettag = value; }
        }
        public string SerialNumber
        {
            get { return _serialnumber; }
            set { _serialnumber = value; }
        }
        public DateTime FirstBootTime
        {
            get { return _firstboottime; }
            set { _firstboottime = value; }
        }

        /// <summary>
        /// Sets nothing, so every string starts as null and FirstBootTime as DateTime.MinValue.
        /// Readers must allow for unset fields.
        /// </summary>
        public SysConfigurationV1()
        {


        }

        #region ICloneable 成員

        /// <summary>
        /// MemberwiseClone copies the DateTime value and the string references, so the copy can be
        /// changed without affecting the original.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }

        #endregion
    }
}
