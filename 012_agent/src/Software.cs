/*
 * These are plain records for installed software, hotfixes, diagnostic results and package
 * deployment results, plus comparers that sort and match them. SoftwareComparer orders Software by
 * the one field chosen at construction. SoftwareEqualComparer and HotfixEqualComparer decide when
 * two records count as the same entry in hash-based collections. Every record implements
 * ICloneable with a shallow MemberwiseClone; all their members are strings, so copies share no
 * mutable state.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using CommLib;

namespace dBAccess
{
    public class SoftwareComparer<T> : IComparer<T> where T : Software
    {
        /// <summary>
        /// Fixed at construction, so one comparer instance always sorts by a single criterion.
        /// </summary>
        private SoftwareSortCriterion _eCond;
        public SoftwareComparer(SoftwareSortCriterion eCond)
        {
            _eCond = eCond;
        }
        public int Compare(T obj1, T obj2)
        {
            // Dispatches on the criterion; any value other than Name, Publisher or InstalledOn
            // falls back to name order. All branches use culture-sensitive string.CompareTo, so
            // InstalledOn orders the date text character by character rather than as parsed dates.
            // A null field on obj1 throws NullReferenceException.
            if (_eCond == SoftwareSortCriterion.Name)
                return obj1.name.CompareTo(obj2.name);
            else if (_eCond == SoftwareSortCriterion.Publisher)
                return obj1.publisher.CompareTo(obj2.publisher);
            else if (_eCond == SoftwareSortCriterion.InstalledOn)
                return obj1.date.CompareTo(obj2.date);
            else
                return obj1.name.CompareTo(obj2.name);
        }
    }
    public class SoftwareEqualComparer<T> : IEqualityComparer<T> where T : Software
    {
        public bool Equals(T x, T y)
        {
            // Two records match only when both are non-null and name and publisher are equal under
            // ordinal, case-sensitive ==. Two nulls also return false. Version and date are
            // ignored, so two versions of one product count as the same entry.
            Software softwarex = x;
            Software softwarey = y;
            //更新条件
            if (softwarex != null && softwarey != null
                && softwarex.name == softwarey.name
                && softwarex.publisher == softwarey.publisher)
                return true;
            else
                return false;
        }
        public int GetHashCode(T obj)
        {
            // The hash is the lower-cased ToString text, and a null obj throws. Software shows no
            // ToString override, so plain Software objects all get the same hash and matching
            // rests on Equals alone.
            return obj.ToString().ToLower().GetHashCode();
        }
        public SoftwareEqualComparer() { }
    }

    ////////////////////////////////////////////////
    //Diagnostic
    ////////////////////////////////////////////////
    public class Diagnostic : ICloneable
    {
        private string _Capability;
        public string Capability
        {
            get { return _Capability; }
            set { _Capability = value; }
        }
        private string _HDDLong;
        public string HDDLong
        {
            get { return _HDDLong; }
            set { _HDDLong = value; }
        }
        private string _HDDShort;
        public string HDDShort
        {
            get { return _HDDShort; }
            set { _HDDShort = value; }
        }
        private string _MEM;
        public string MEM
        {
            get { return _MEM; }
            set { _MEM = value; }
        }
        /// <summary>
        /// Leaves all four results null, unlike the empty-string defaults of MailSetting and
        /// SysConfiguration.
        /// </summary>
        public Diagnostic() { }
        public Diagnostic(string cap, string HDDlongresult, string HDDShortresult, string MEMresult)
        {
            _Capability = cap;
            _HDDLong = HDDlongresult;
            _HDDShort = HDDShortresult;
            _MEM = MEMresult;
        }
        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }
    ////////////////////////////////////////////////
    //software 
    ////////////////////////////////////////////////
    public class SWDeployment : ICloneable
    {
        private string _PackageName;
        public string PackageName
        {
            get { return _PackageName; }
            set { _PackageName = value; }
        }
        private string _Result;
        public string Result
        {
            get { return _Result; }
            set { _Result = value; }
        }

        public SWDeployment(string _packageName, string _result)
        {
            this.PackageName = _packageName;
            this.Result = _result;
        }
        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }
    public class Software : ICloneable
    {
        private string _name;
        public string name
        {
            get { return _name; }
            set { _name = value; }
        }
        private string _publisher;
        public string publisher
        {
            get { return _publisher; }
            set { _publisher = value; }
        }
        private string _date;
        public string date
        {
            get { return _date; }
            set { _date = value; }
        }
        private string _version;
        public string version
        {
            get { return _version; }
            set { _version = value; }
        }
        public Software() { }
        /// <summary>
        /// Parameters come in the order name, publisher, version, date, which differs from the
        /// field declaration order. The parameterless constructor leaves every field null.
        /// </summary>
        public Software(string name, string publisher, string version, string date)
        {
            _name = name;
            _publisher = publisher;
            _version = version;
            _date = date;
        }
        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }
    public class HotfixEqualComparer<T> : IEqualityComparer<T> where T : Hotfix
    {
        public bool Equals(T x, T y)
        {
            // A match needs both records non-null and id, description and publisher equal under
            // ordinal ==. Date and kbnumber take no part in the match.
            Hotfix hotfixx = x;
            Hotfix hotfixy = y;
            //更新条件
            if (hotfixx != null && hotfixy != null
                && hotfixx.id == hotfixy.id
                && hotfixx.description == hotfixy.description
                && hotfixx.publisher == hotfixy.publisher)
                return true;
            else
                return false;
        }
        public int GetHashCode(T obj)
        {
            // Uses the same ToString-based hash as SoftwareEqualComparer. Hotfix shows no ToString
            // override either, so Equals does the real matching.
            return obj.ToString().ToLower().GetHashCode();
        }
        public HotfixEqualComparer() { }
    }
    ////////////////////////////////////////////////
    //Hotfix
    //系统补丁信息存储
    ////////////////////////////////////////////////
    public class Hotfix : ICloneable
    {
        private string _description;
        public string description
        {
            get { return _description; }
            set { _description = value; }
        }
        private string _id;
        public string id
        {
            get { return _id; }
            set { _id = value; }
        }
        private string _date;
        public string date
        {
            get { return _date; }
            set { _date = value; }
        }
        private string _publisher;
        public string publisher
        {
            get { return _publisher; }
            set { _publisher = value; }
        }
        private string _kbnumber;
        /// <summary>
        /// No constructor parameter sets kbnumber; it is only assigned through this property, so
        /// both constructors leave it null.
        /// </summary>
        public string kbnumber
        {
            get { return _kbnumber; }
            set { _kbnumber = value; }
        }
        public Hotfix() { }
        public Hotfix(string desc, string id, string date, string publisher)
        {
            _description = desc;
            _id = id;
            _date = date;
            _publisher = publisher;
        }
        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }
}
