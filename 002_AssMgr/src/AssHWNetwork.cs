/*
 * Stores a network adapter entry per computer and sorts such entries by a criterion chosen when
 * the comparer is created. Compare tests the criterion in a fixed order (name, type, manufacturer,
 * computer name, UUID) and otherwise sorts by MAC, using culture-sensitive string.CompareTo in
 * every branch. The class exposes both a MAC property backed by a field and a separate MACAddress
 * auto-property. Clone copies all of them shallowly, which is independent since they are strings.
 */
using System;
using System.Collections.Generic;
using dBAccess;
using LogMgr;

namespace AssMgr
{
    #region AssHWNetworkComparer
    public class AssHWNetworkComparer<T> : IComparer<T> where T : AssHWNetwork
    {
        AssHardwareNetworkSortCriterion _eSort;
        
        public AssHWNetworkComparer(AssHardwareNetworkSortCriterion eSort)
        {
            _eSort = eSort;
        }

        public int Compare(T obj1, T obj2)
        {
            // A null property value on obj1 throws NullReferenceException. A null only on obj2
            // makes obj1 compare greater.
            if (_eSort == AssHardwareNetworkSortCriterion.Name)
            {
                return (obj1.Name.CompareTo(obj2.Name));
            }
            else if (_eSort == AssHardwareNetworkSortCriterion.Type)
            {
                return (obj1.Type.CompareTo(obj2.Type));
            }
            else if (_eSort == AssHardwareNetworkSortCriterion.Manufacturer)
            {
                return (obj1.Manufacturer.CompareTo(obj2.Manufacturer));
            }
            else if (_eSort == AssHardwareNetworkSortCriterion.ComputerName)
            {
                return (obj1.ComputerName.CompareTo(obj2.ComputerName));
            }
            else if (_eSort == AssHardwareNetworkSortCriterion.UUID)
            {
                return (obj1.UUID.CompareTo(obj2.UUID));
            }
            else
            {
                // MAC is the fallback for every criterion value not handled above.
                return (obj1.MAC.CompareTo(obj2.MAC));
            }
        }
    }
    #endregion

    public class AssHWNetwork : ICloneable
    {
        string _name;
        string _manufacturer;
        string _MAC;
        string _type;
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

		public string MAC
		{
			get { return _MAC; }
			set { _MAC = value; }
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
		/// <summary>
		/// Independent of MAC: setting one does not change the other, and the comparer reads only
		/// MAC.
		/// </summary>
		public string MACAddress { get; set; }
		#endregion

		public object Clone()
		{
			return MemberwiseClone();
		}
    }
}
