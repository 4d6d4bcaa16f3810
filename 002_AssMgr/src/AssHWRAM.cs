/*
 * Holds a memory module record per computer, with total size, slot, computer name, UUID and group.
 * It sorts these records by a criterion fixed at comparer construction. TotalSize is compared
 * numerically when possible, and the other keys use culture-sensitive string.CompareTo. Clone
 * makes a shallow copy, which is independent since all fields are strings.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using dBAccess;
using LogMgr;

namespace AssMgr
{
	#region AssHWRAMComparer
	public class AssHWRAMComparer<T> : IComparer<T> where T : AssHWRAM
	{
        AssHardwareRAMSortCriterion _eSort;

        public AssHWRAMComparer(AssHardwareRAMSortCriterion eSort)
        {
            _eSort = eSort;
        }

		public int Compare(T obj1, T obj2)
		{
			if (_eSort == AssHardwareRAMSortCriterion.TotalSize)
			{
				double dSize1, dSize2;
				// Both TotalSizeGB strings must parse as doubles for a numeric comparison. For
				// example "16" vs "8" gives 16 > 8, whereas string order would put "16" first. If
				// either value fails to parse, the raw strings are compared.
				if (double.TryParse(obj1.TotalSizeGB, out dSize1) && double.TryParse(obj2.TotalSizeGB, out dSize2))
				{
					return dSize1.CompareTo(dSize2);
				}
				return (obj1.TotalSizeGB.CompareTo(obj2.TotalSizeGB));
			}
			else if (_eSort == AssHardwareRAMSortCriterion.Slot)
			{
				return (obj1.Slot.CompareTo(obj2.Slot));
			}
			else if (_eSort == AssHardwareRAMSortCriterion.ComputerName)
			{
				return (obj1.ComputerName.CompareTo(obj2.ComputerName));
			}
			else
			{
				// Any criterion other than TotalSize, Slot or ComputerName sorts by UUID.
				return (obj1.UUID.CompareTo(obj2.UUID));
			}
		}
	}
	#endregion

    public class AssHWRAM : ICloneable
    {
        string _totalsizeGB;
        string _slot;
		string _computername;
		string _UUID;

		#region 外部输入
		public string TotalSizeGB
		{
			get { return _totalsizeGB; }
			set { _totalsizeGB = value; }
		}

        public string Slot
        {
            get { return _slot; }
			set { _slot = value; }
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
