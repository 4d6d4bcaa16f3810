/*
 * Static factory returning an XML-backed IPolicyProfileMgr, built from a path alone or from a path
 * plus a file name; each call creates a new instance.
 */
namespace SysPfMgr
{
    public class PolicyFactory
    {
        public static IPolicyProfileMgr GetPolicyProfileMgr(string strPath)
        {
            XMLPolicyProfileMgr xmlPPM = new XMLPolicyProfileMgr(strPath);
            return xmlPPM;
        }

        public static IPolicyProfileMgr GetPolicyProfileMgr(string strPath, string strFileName)
        {
            XMLPolicyProfileMgr xmlPPM = new XMLPolicyProfileMgr(strPath, strFileName);
            return xmlPPM;
        }
    }
}
