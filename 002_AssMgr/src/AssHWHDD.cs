/*
 * Holds one hard disk entry per computer and orders lists of them by a criterion fixed when the
 * comparer is built. Most criteria compare one string property with culture-sensitive
 * string.CompareTo. Size is handled differently: it tries a numeric comparison of SizeGB before
 * falling back to text. Clone returns a shallow copy, which is independent because every field is
 * a string.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using dBAccess;
using LogMgr;

namespace AssMgr
{
	#region AssHWHDDComparer
	public class AssHWHDDComparer<T> : IComparer<T> where T : AssHWHDD
	{
        AssHardwareHDDSortCriterion _eSort;

        public AssHWHDDComparer(AssHardwareHDDSortCriterion eSort)
        {
            _eSort = eSort;
        }
		
		public int Compare(T obj1, T obj2)
		{
			if (_eSort == AssHardwareHDDSortCriterion.Name)
			{
				return (obj1.Name.CompareTo(obj2.Name));
			}
			else if (_eSort == AssHardwareHDDSortCriterion.Size)
			{
				double d1, d2;
				// When both SizeGB values parse as doubles under the current culture they compare
				// as numbers, so "500" sorts before "1000". Plain string order would put "1000"
				// first because '1' < '5'. If either value fails to parse, the raw strings are
				// compared instead.
				if (double.TryParse(obj1.SizeGB, out d1) && double.TryParse(obj2.SizeGB, out d2))
					return d1.CompareTo(d2);
				return (obj1.SizeGB.CompareTo(obj2.SizeGB));
			}
			else if (_eSort == AssHardwareHDDSortCriterion.Type)
			{
				return (obj1.Type.CompareTo(obj2.Type));
			}
			else if (_eSort == AssHardwareHDDSortCriterion.ComputerName)
			{
				return (obj1.ComputerName.CompareTo(obj2.ComputerName));
			}
			else if (_eSort == AssHardwareHDDSortCriterion.UUID)
			{
				return (obj1.UUID.CompareTo(obj2.UUID));
			}
			else
			{
				// Any criterion not listed above, SerialNumber included, sorts by serial number.
				return (obj1.SerialNumber.CompareTo(obj2.SerialNumber));
			}
		}
	}
	#endregion

    public class AssHWHDD : ICloneable
    {
        string _name;
        string _serialnumber;
        string _sizeGB;
        string _type;
		string _computername;
		string _UUID;

		#region 外部输入
		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}

		public string SerialNumber
		{
			get { return _serialnumber; }
			set { _serialnumber = value; }
		}

		public string SizeGB
		{
			get { return _sizeGB; }
			set { _sizeGB = value; }
		}

		public string Type
		{
			get { return _type; }
			set { _type = value; }
		}

		public string ComputerName
		{
			get { return _computername; }
			set { _computername = value; }
		}

		public string UUID
		{
			get { return _UUID; }
			set { _UUID = value; }
		}

		public string GroupName { get; set; }
		#endregion

		public object Clone()
		{
			return MemberwiseClone();
		}
    }
}
