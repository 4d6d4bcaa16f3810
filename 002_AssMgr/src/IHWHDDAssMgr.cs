/*
 * Declares HDD queries: a list of types, all records, and condition-filtered records.
 */
using System.Collections.Generic;
using CommLib;

namespace AssMgr
{
    public interface IHWHDDAssMgr
    {
        List<string> GetAllType();
        List<AssHWHDD> Query();
        List<AssHWHDD> Query(List<SearchCondition> listConditions);
    }
}
