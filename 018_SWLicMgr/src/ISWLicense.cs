/*
 * Declares the contract for a store of LicenseKey entries, with single-item and list overloads for
 * inserting, removing and reading keys, lookups by key or owner, and an integer quota per key
 * string. List parameters are passed by ref, so implementations may replace the caller's list.
 */
using System.Collections.Generic;

namespace SWLicMgr
{
    /// <summary>
    /// None of the ISWLicense members takes this enum.
    /// </summary>
    public enum LicKeySortCriterion
    {
        Key,
        Owner
    }

    public interface ISWLicense
    {
        void Insert(LicenseKey licKey);

        void Insert(ref List<LicenseKey> listLicKey);

        void InsertIfNotExist(LicenseKey licKey);

        void InsertIfNotExist(ref List<LicenseKey> listLicKey);

        void AssignKey(LicenseKey licKey);

        void Remove(LicenseKey licKey);

        void Remove(ref List<LicenseKey> listLicKey);

        void Remove(string strOwner);

        void Remove(ref List<string> listOwner);

        void Remove();

        void RemoveSpecifiedKey(string strKey);

        void Gets(ref List<LicenseKey> listLicKey);

        void GetOwnersByLicKey(string strLicKey, ref List<LicenseKey> listLicKey);

        void GetLicKeyByOwner(string strOwner, ref LicenseKey licKey);

        /// <summary>
        /// This is the only member that returns a bool.
        /// </summary>
        bool ReplaceUsersBelongedOneKey(ref List<LicenseKey> listLicKey);

        void SetQuotaOfKey(string strKey, int quota);

        int GetQuotaOfKey(string strKey);
    }
}
