/*
 * Installed-software list store, which SqliteAgentMgr builds per agent UUID and clears on
 * deletion.
 */
using System.Collections.Generic;

namespace dBAccess
{
    public interface ISoftware
    {
        int Insert(ref List<Software> listSoftware);
        void GetSoftwares(ref List<Software> listSoftware);
        int Clear();
    }
}
