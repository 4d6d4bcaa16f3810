/*
 * Hotfix list store, which SqliteAgentMgr builds per agent UUID and clears on deletion.
 */
using System.Collections.Generic;

namespace dBAccess
{
    public interface IHotfix
    {
        int Insert(ref List<Hotfix> hotfixList);
        void GetHotFixes(ref List<Hotfix> listHotfix);
        int Clear();
    }
}
