/*
 * Declares the guest-entry store. SqliteGuestInfo keeps entries in a SQLite table keyed by MAC
 * address, where a repeated insert fails.
 */
using System.Collections.Generic;

namespace dBAccess
{
    public interface IGuestInfo
    {
        int Insert(GuestInfo guestinfo);
        int Insert(ref List<GuestInfo> listGuestInfo);
        void Delete(GuestInfo guestinfo);
        void Delete(ref List<GuestInfo> listGuestInfo);
        void Clear();
        void Gets(ref List<GuestInfo> listGuestInfo);
        bool IsExist(GuestInfo guestinfo);
    }
}
