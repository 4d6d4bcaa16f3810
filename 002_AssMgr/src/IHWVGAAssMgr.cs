/*
 * Declares VGA queries: a manufacturer list, all records, and records filtered by search
 * conditions.
 */
using System.Collections.Generic;
using CommLib;

namespace AssMgr
{
    public interface IHWVGAAssMgr
    {
        List<string> GetAllManufacturer();
        List<AssHWVGA> Query();
        List<AssHWVGA> Query(List<SearchCondition> listConditions);
    }
}
