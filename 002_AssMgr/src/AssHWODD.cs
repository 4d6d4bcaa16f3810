/*
 * Represents an optical drive found on a computer and sorts lists of these records by name, type,
 * computer name, UUID or serial number. The comparer keeps the criterion from its constructor and
 * compares the matching string with culture-sensitive string.CompareTo. Clone is a shallow copy,
 * which is still independent because every field is a string.
 */
using System;
using System.Collections.Generic;
using LogMgr;

namespace AssMgr
{
	#region AssHWODDComparer
	public class AssHWODDComparer<T> : IComparer<T> where T : AssHWODD
	{
		AssHardwareODDSortCriterion _eSort;

		public AssHWODDComparer(AssHardwareODDSortCriterion eSort)
		{
			_eSort = eSort;
		}

		public int Compare(T obj1, T obj2)
		{
			// A null Name on obj1 throws NullReferenceException, while a null only on obj2 makes
			// obj1 compare greater.
			if (_eSort == AssHardwareODDSortCriterion.Name)
			{
				return (obj1.Name.CompareTo(obj2.Name));
			}
			else if (_eSort == AssHardwareODDSortCriterion.Type)
			{
				return (obj1.Type.CompareTo(obj2.Type));
			}
			else if (_eSort == AssHardwareODDSortCriterion.ComputerName)
			{
				return (obj1.ComputerName.CompareTo(obj2.ComputerName));
			}
			else if (_eSort == AssHardwareODDSortCriterion.UUID)
			{
				return (obj1.UUID.CompareTo(obj2.UUID));
			}
			else
			{
				// All criteria not matched above sort by serial number.
				return (obj1.SerialNumber.CompareTo(obj2.SerialNumber));
			}
		}
	}
	#endregion

    public class AssHWODD : ICloneable
    {
        string _name;
        string _serialnumber;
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
