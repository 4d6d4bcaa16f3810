/*
 * Declares CPU queries: a manufacturer list, every record, and records filtered by search
 * conditions.
 */
using System.Collections.Generic;
using CommLib;

namespace AssMgr
{
    public interface IHWCPUAssMgr
    {
        List<string> GetAllManufacturer();
        List<AssHWCPU> Query();
        List<AssHWCPU> Query(List<SearchCondition> listConditions);
    }
}
