/*
 * Declares RAM queries: every record, or only those matching the search conditions.
 */
using System.Collections.Generic;
using CommLib;

namespace AssMgr
{
    public interface IHWRAMAssMgr
    {
        List<AssHWRAM> Query();
        List<AssHWRAM> Query(List<SearchCondition> listConditions);
    }
}
