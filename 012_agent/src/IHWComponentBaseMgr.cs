/*
 * Generic store for a list of hardware components of type T: bulk insert, read all, clear.
 */
using System.Collections.Generic;

namespace dBAccess
{
    public interface IHWComponentBaseMgr<T>
    {
        //Insert
        int Insert(ref List<T> listComponent);

        //Get
        void Gets(ref List<T> listComponent);

        //Clear
        int Clear();
    }
}
