/*
 * Declares license queries: software names, all licenses, licenses for one software name, and a
 * keyword search.
 */
using System.Collections.Generic;

namespace AssMgr
{
    public interface ISoftLicAssMgr
    {
        List<string> GetAllSoftware();
        List<AssSoftwareLicense> Query();
        List<AssSoftwareLicense> Query(string strSoftname);
        List<AssSoftwareLicense> QueryWithKeyword(string strKeyword);
    }
}
