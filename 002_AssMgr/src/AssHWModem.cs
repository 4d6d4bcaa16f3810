/*
 * Keeps one modem record per computer and sorts these records by name, manufacturer, computer
 * name, UUID or port. The criterion is fixed in the constructor. Each call to Compare walks the
 * if/else chain and compares the chosen string with culture-sensitive string.CompareTo. Clone
 * returns a shallow copy, and because all fields are strings the copy is independent.
 */
using System;
using System.Collections.Generic;
using dBAccess;
using LogMgr;

namespace AssMgr
{
	#region AssHWModemComparer
	public class AssHWModemComparer<T> : IComparer<T> where T : AssHWModem
	{
        AssHardwareModemSortCriterion _eSort;

        public AssHWModemComparer(AssHardwareModemSortCriterion eSort)
        {
            _eSort = eSort;
        }
		
		public int Compare(T obj1, T obj2)
		{
			if (_eSort == AssHardwareModemSortCriterion.Name)
			{
				// obj1 with a null Name throws NullReferenceException. A null Name on obj2 alone
				// makes obj1 compare greater.
				return (obj1.Name.CompareTo(obj2.Name));
			}
			else if (_eSort == AssHardwareModemSortCriterion.Manufacturer)
			{
				return (obj1.Manufacturer.CompareTo(obj2.Manufacturer));
			}
			else if (_eSort == AssHardwareModemSortCriterion.ComputerName)
			{
				return (obj1.ComputerName.CompareTo(obj2.ComputerName));
			}
			else if (_eSort == AssHardwareModemSortCriterion.UUID)
			{
				return (obj1.UUID.CompareTo(obj2.UUID));
			}
			else
			{
				// Criteria not matched by the branches above, ModemPort among them, order by
				// ModemPort.
				return (obj1.ModemPort.CompareTo(obj2.ModemPort));
			}
		}
	}
	#endregion

    public class AssHWModem : ICloneable
    {
        string _name;
        string _manufacturer;
        string _modemport;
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

		public string ModemPort
		{
			get { return _modemport; }
			set { _modemport = value; }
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
