/*
 * Declares the AMT manager contract: one Query returning all version records.
 */
using System.Collections.Generic;

namespace AssMgr
{
    public interface IHWIntelAMTAssMgr
    {
        List<AssHWIntelAMT> Query();
    }
}
