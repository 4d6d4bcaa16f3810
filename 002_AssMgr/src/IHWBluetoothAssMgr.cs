/*
 * Declares the Bluetooth manager contract: one unfiltered Query over all agents.
 */
using System.Collections.Generic;

namespace AssMgr
{
    public interface IHWBluetoothAssMgr
    {
        List<AssHWBluetooth> Query();
    }
}
