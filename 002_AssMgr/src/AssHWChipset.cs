/*
 * Records a chipset per computer and supplies a comparer that orders these records by one string
 * property. The property is chosen by the sort criterion passed to the constructor and compared
 * with culture-sensitive string.CompareTo. Clone copies the object shallowly, and since each field
 * is a string the copy can be edited without affecting the original.
 */
using System;
using System.Collections.Generic;
using dBAccess;
using LogMgr;

namespace AssMgr
{
	#region AssHWBChipsetComparer
	public class AssHWBChipsetComparer<T> : IComparer<T> where T : AssHWChipset
	{
        AssHardwareChipsetSortCriterion _eSort;

        public AssHWBChipsetComparer(AssHardwareChipsetSortCriterion eSort)
        {
            _eSort = eSort;
        }

		public int Compare(T obj1, T obj2)
		{
			if (_eSort == AssHardwareChipsetSortCriterion.Name)
			{
				return (obj1.Name.CompareTo(obj2.Name));
			}
			else if (_eSort == AssHardwareChipsetSortCriterion.ComputerName)
			{
				return (obj1.ComputerName.CompareTo(obj2.ComputerName));
			}
			else
			{
				// UUID is also the result for any criterion value not checked above.
				return (obj1.UUID.CompareTo(obj2.UUID));
			}
		}
	}
	#endregion

    public class AssHWChipset : ICloneable
    {
        string _name;
		string _computername;
		string _UUID;

		#region 外部输入
		public string Name
		{
			get { return _name; }
			set { _name = value; }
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
