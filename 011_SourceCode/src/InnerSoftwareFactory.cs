/*
 * Creates an XMLSoftwarePolicyProfileMgr bound to one XML file and one profile name, and returns
 * it as ISoftwareProfileMgr.
 */
namespace SysSwMgr
{
    public class InnerSoftwareFactory
    {
        public static ISoftwareProfileMgr GetSoftwarePolicyProfileMgr(string strFilePath, string strSwName)
        {
            XMLSoftwarePolicyProfileMgr xMLSoftwarePolicyProfileMgr = new XMLSoftwarePolicyProfileMgr(strFilePath, strSwName);
            return xMLSoftwarePolicyProfileMgr;
        }
    }
}
