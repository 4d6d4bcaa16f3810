/*
 * Declares system info queries keyed by AssInfoConst.AssSysInfoCondition. GetAllChoose returns the
 * strings for one condition.
 */
using System.Collections.Generic;

namespace AssMgr
{
    public interface ISysInfoAssMgr
    {
        List<string> GetAllChoose(AssInfoConst.AssSysInfoCondition eCondition);
        List<AssSystemInfo> Query();
        List<AssSystemInfo> Query(Dictionary<AssInfoConst.AssSysInfoCondition, string> dicConditions);
    }
}
