/*
 * Describes the Intel AMT version found on a computer and sorts such records by version, computer
 * name or UUID. Version is compared as text with string.CompareTo, not as a parsed version number,
 * so "10.0" sorts before "9.0". Clone is a shallow memberwise copy, which is independent here
 * because all fields are strings.
 */
using System;
using System.Collections.Generic;
using dBAccess;
using LogMgr;

namespace AssMgr
{
	#region AssHWIntelAMTComparer
	public class AssHWIntelAMTComparer<T> : IComparer<T> where T : AssHWIntelAMT
	{
		AssHardwareIntelAMTSortCriterion _eSort;
       
		public AssHWIntelAMTComparer(AssHardwareIntelAMTSortCriterion eSort)
		{
			_eSort = eSort;
		}

		public int Compare(T obj1, T obj2)
		{
			if (_eSort == AssHardwareIntelAMTSortCriterion.Version)
			{
				return (obj1.Version.CompareTo(obj2.Version));
			}
			else if (_eSort == AssHardwareIntelAMTSortCriterion.ComputerName)
			{
				return (obj1.ComputerName.CompareTo(obj2.ComputerName));
			}
			else 
			{
				// Every criterion other than Version and ComputerName sorts by UUID.
				return (obj1.UUID.CompareTo(obj2.UUID));
			}
		}
	}
	#endregion

	public class AssHWIntelAMT : ICloneable
	{
		string _version;
		string _computername;
		string _UUID;

		#region 外部输入
		public string Version
		{
			get { return _version; }
			set { _version = value; }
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
