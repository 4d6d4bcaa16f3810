/*
 * Holds a license key, its owner and a due date as a mutable record. Constructors fill missing
 * values with an empty string or the default DateTime.
 */
using System;

namespace SWLicMgr
{
    public class LicenseKey: ICloneable
    {
        private string _strLicKey;
        private string _strOwner;
        private DateTime _duedate;

        public LicenseKey()
        {
            _strLicKey = string.Empty;
            _strOwner = string.Empty;
            // new DateTime() equals DateTime.MinValue, which becomes the due date of any key built
            // without one.
            _duedate = new DateTime();
        }

        public LicenseKey(string strLicKey)
        {
            _strLicKey = strLicKey;
            _strOwner = string.Empty;
            _duedate = new DateTime();
        }

        public LicenseKey(string strLicKey, string strOwner)
        {
            _strLicKey = strLicKey;
            _strOwner = strOwner;
            _duedate = new DateTime();
        }

        public LicenseKey(string strLicKey, string strOwner, DateTime duedate)
        {
            _strLicKey = strLicKey;
            _strOwner = strOwner;
            _duedate = duedate;
        }

        public string LicKey
        {
            get { return _strLicKey; }
            set { _strLicKey = value; }
        }

        public string Owner
        {
            get { return _strOwner; }
            set { _strOwner = value; }
        }

        public DateTime DueDate
        {
            get { return _duedate; }
            set { _duedate = value; }
        }

        public object Clone()
        {
            // A shallow copy is enough here: strings are immutable and DateTime is a value type,
            // so setting the clone's properties leaves this instance unchanged.
            return this.MemberwiseClone();            
        }
    }
}
