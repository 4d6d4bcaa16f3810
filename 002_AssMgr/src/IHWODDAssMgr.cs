/*
 * Declares ODD queries: a list of types, all records, and condition-filtered records.
 */
using System.Collections.Generic;
using CommLib;

namespace AssMgr
{
    public interface IHWODDAssMgr
    {
        List<string> GetAllType();
        List<AssHWODD> Query();
        List<AssHWODD> Query(List<SearchCondition> listConditions);
    }
}
