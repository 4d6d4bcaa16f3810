/*
 * Declares modem queries: a manufacturer list, all records, and records filtered by search
 * conditions.
 */
using System.Collections.Generic;
using CommLib;

namespace AssMgr
{ 
    public interface IHWModemAssMgr
    {
        List<string> GetAllManufacturer();        
        List<AssHWModem> Query();
        List<AssHWModem> Query(List<SearchCondition> listConditions);
    }
}
