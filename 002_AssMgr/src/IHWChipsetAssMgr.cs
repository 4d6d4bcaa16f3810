/*
 * Declares the chipset manager contract: a single Query returning all records.
 */
using System.Collections.Generic;

namespace AssMgr
{
    public interface IHWChipsetAssMgr
    {
        List<AssHWChipset> Query();
    }
}
