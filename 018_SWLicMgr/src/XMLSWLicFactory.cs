/*
 * Creates a new XML-backed license manager from a path and a software name on each call.
 */
namespace SWLicMgr
{
    public class XMLSWLicFactory : ISWLicFactory
    {
        XMLSWLicense retSWLic;

        public ISWLicense CreateSWLicMgr(string strPath, string strSWName)
        {
            retSWLic = new XMLSWLicense(strPath, strSWName);
            return retSWLic;
        }

    }
}
