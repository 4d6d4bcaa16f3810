/*
 * Orders license keys for sorting by either key text or owner, with the choice fixed at
 * construction.
 */
using System.Collections.Generic;

namespace SWLicMgr
{
    public class LicenseKeyComParer<T> : IComparer<T> where T: LicenseKey
    {
        private LicKeySortCriterion _eSortCriterion;

        public LicenseKeyComParer(LicKeySortCriterion eSortCriterion)
        {
            _eSortCriterion = eSortCriterion;
        }

        public int Compare(T obj1, T obj2)
        {
            if (_eSortCriterion == LicKeySortCriterion.Key)
            {
                return obj1.LicKey.CompareTo(obj2.LicKey);
            }

            // Any criterion other than Key falls back to Owner, and string.CompareTo compares
            // using the current culture.
            return obj1.Owner.CompareTo(obj2.Owner);
        }        
    }
}
