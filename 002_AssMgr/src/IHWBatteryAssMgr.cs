/*
 * Declares the battery manager contract: one Query returning every battery record.
 */
using System.Collections.Generic;

namespace AssMgr
{
    public interface IHWBatteryAssMgr
    {
        List<AssHWBattery> Query();
    }
}
