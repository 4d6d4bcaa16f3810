/*
 * Declares network adapter queries. The manufacturer list and the queries have overloads narrowed
 * to one NetworkAdapterType. Queries can also take search conditions, either alone or together
 * with the type.
 */
using System.Collections.Generic;
using CommLib;

namespace AssMgr
{
    public interface IHWNetworkAssMgr
    {
        List<string> GetAllType();
        List<string> GetAllManufacturer();
        List<string> GetAllManufacturer(NetworkAdapterType netType);
        List<AssHWNetwork> Query();
        List<AssHWNetwork> Query(List<SearchCondition> listConditions);
        List<AssHWNetwork> Query(NetworkAdapterType netType);
        List<AssHWNetwork> Query(NetworkAdapterType netType, List<SearchCondition> listConditions);
    }
}
