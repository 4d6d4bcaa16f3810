/*
 * Keeps a sound device record per computer and sorts such records by name, manufacturer, computer
 * name or UUID. The criterion is stored once in the constructor. Compare checks it in that order
 * and compares the chosen string with culture-sensitive string.CompareTo. Clone returns a
 * memberwise copy, which is independent here because each field is an immutable string.
 */
using System;
using System.Collections.Generic;
using dBAccess;
using LogMgr;

namespace AssMgr
{
	#region AssHWSoundDeviceComparer
	public class AssHWSoundDeviceComparer<T> : IComparer<T> where T : AssHWSoundDevice
	{
        AssHardwareSoundDeviceSortCriterion _eSort;

        public AssHWSoundDeviceComparer(AssHardwareSoundDeviceSortCriterion eSort)
        {
            _eSort = eSort;
        }

		public int Compare(T obj1, T obj2)
		{
			if (_eSort == AssHardwareSoundDeviceSortCriterion.Name)
			{
				// A null Name on obj1 throws NullReferenceException. A null only on obj2 makes
				// obj1 compare greater.
				return (obj1.Name.CompareTo(obj2.Name));
			}
			else if (_eSort == AssHardwareSoundDeviceSortCriterion.Manufacturer)
			{
				return (obj1.Manufacturer.CompareTo(obj2.Manufacturer));
			}
			else if (_eSort == AssHardwareSoundDeviceSortCriterion.ComputerName)
			{
				return (obj1.ComputerName.CompareTo(obj2.ComputerName));
			}
			else
			{
				// UUID is used for every criterion value not matched above.
				return (obj1.UUID.CompareTo(obj2.UUID));
			}
		}
	}
	#endregion

    public class AssHWSoundDevice : ICloneable
    {
        string _name;
        string _manufacturer;
		string _computername;
		string _UUID;

		#region 外部输入
		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}

		public string Manufacturer
		{
			get { return _manufacturer; }
			set { _manufacturer = value; }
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
