/*
 * Stores a display adapter record per computer and sorts these records by name, manufacturer,
 * memory size, computer name or UUID. The comparer holds the criterion from its constructor. It
 * compares strings with culture-sensitive string.CompareTo, except for memory size, where it tries
 * a numeric comparison first. Clone gives a shallow copy that is independent because all fields
 * are strings.
 */
using System;
using System.Collections.Generic;
using dBAccess;
using LogMgr;

namespace AssMgr
{
	#region AssHWVGAComparer
	public class AssHWVGAComparer<T> : IComparer<T> where T : AssHWVGA
	{
        AssHardwareVGASortCriterion _eSort;

        public AssHWVGAComparer(AssHardwareVGASortCriterion eSort)
        {
            _eSort = eSort;
        }
 
		public int Compare(T obj1, T obj2)
		{
			if (_eSort == AssHardwareVGASortCriterion.Name)
			{
				return (obj1.Name.CompareTo(obj2.Name));
			}
			else if (_eSort == AssHardwareVGASortCriterion.Manufacturer)
			{
				return (obj1.Manufacturer.CompareTo(obj2.Manufacturer));
			}
			else if (_eSort == AssHardwareVGASortCriterion.RAM)
			{
				double n1, n2;
				// The RAM criterion reads SizeMB. When both values parse as doubles they compare
				// as numbers, so "512" sorts before "2048", whereas string order would put "2048"
				// first. A parse failure on either side falls back to comparing the raw strings.
				if (double.TryParse(obj1.SizeMB, out n1) && double.TryParse(obj2.SizeMB, out n2))
					return n1.CompareTo(n2);
				return (obj1.SizeMB.CompareTo(obj2.SizeMB));
			}
			else if (_eSort == AssHardwareVGASortCriterion.ComputerName)
			{
				return (obj1.ComputerName.CompareTo(obj2.ComputerName));
			}
			else
			{
				// Every criterion not handled above sorts by UUID.
				return (obj1.UUID.CompareTo(obj2.UUID));
			}
		}
	}
	#endregion

	public class AssHWVGA : ICloneable
    {
        string _name;
        string _manufacturer;
        string _sizeMB;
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

		public string SizeMB
		{
			get { return _sizeMB; }
			set { _sizeMB = value; }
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
