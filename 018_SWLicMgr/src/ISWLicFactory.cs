/*
 * Declares a factory contract that returns an ISWLicense built from a path string and a software
 * name string.
 */
namespace SWLicMgr
{
    public interface ISWLicFactory
    {
        ISWLicense CreateSWLicMgr(string strPath, string strSWName);
    }
}
