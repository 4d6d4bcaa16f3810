/*
 * Declares what HWSoundDeviceAssMgr implements: sorted distinct manufacturers, all devices, and
 * devices filtered by conditions.
 */
using System.Collections.Generic;
using CommLib;

namespace AssMgr
{
    public interface IHWSoundDeviceAssMgr
    {
        List<string> GetAllManufacturer();
        List<AssHWSoundDevice> Query();
        List<AssHWSoundDevice> Query(List<SearchCondition> listConditions);
    }
}
