/*
 * Static factory that hands out profile managers for separate policy sections, each returned only
 * through its interface. Every method constructs a new XML-backed manager from the file path and
 * profile name it receives, with no caching or sharing. Two calls therefore give two independent
 * objects that still read and write the same file.
 */
namespace SysPfMgr
{
    public class InnerPolicyFactory
    {
        /// <summary>
        /// The caller picks the policy section by choosing the method; both strings are passed
        /// straight to the constructor without any check.
        /// </summary>
        public static IGeneralPolicyProfileMgr GetGeneralPolicyProfileMgr(string strFilePath, string strPfName)
        {
            XMLGeneralPolicyProfileMgr xmlGPPM = new XMLGeneralPolicyProfileMgr(strFilePath, strPfName);
            return xmlGPPM;
        }

        public static ISystemPolicyProfileMgr GetSystemPolicyProfileMgr(string strFilePath, string strPfName)
        {
            XMLSystemPolicyProfileMgr xmlSPPM = new XMLSystemPolicyProfileMgr(strFilePath, strPfName);
            return xmlSPPM;
        }

        public static IIEHomepagePolicyProfileMgr GetIEHomepagePolicyProfileMgr(string strFilePath, string strPfName)
        {
            XMLIEHomepagePolicyProfileMgr xmlIEPPM = new XMLIEHomepagePolicyProfileMgr(strFilePath, strPfName);
            return xmlIEPPM;
        }

        public static IAutoplayPolicyProfileMgr GetAutoplayPolicyProfileMgr(string strFilePath, string strPfName)
        {
            XMLAutoplayPolicyProfileMgr xmlPPM = new XMLAutoplayPolicyProfileMgr(strFilePath, strPfName);
            return xmlPPM;
        }

        public static ISecurityPolicyProfileMgr GetSecurityPolicyProfileMgr(string strFilePath, string strPfName)
        {
            XMLSecurityPolicyProfileMgr xmlPPM = new XMLSecurityPolicyProfileMgr(strFilePath, strPfName);
            return xmlPPM;
        }

        public static IIESecurityPolicyProfileMgr GetIESecurityPolicyProfileMgr(string strFilePath, string strPfName)
        {
            XMLIESecurityPolicyProfileMgr xmlIEPPM = new XMLIESecurityPolicyProfileMgr(strFilePath, strPfName);
            return xmlIEPPM;
        }

        public static IOSUserAccountPolicyProfileMgr GetOSUserAccountPolicyProfileMgr(string strFilePath, string strPfName)
        {
            XMLOSUserAccountPolicyProfileMgr xmlUAPPM = new XMLOSUserAccountPolicyProfileMgr(strFilePath, strPfName);
            return xmlUAPPM;
        }

        public static IGreenPolicyProfileMgr GetGreenPolicyProfileMgr(string strFilePath, string strPfName)
        {
            XMLGreenPolicyProfileMgr xmlGPPM = new XMLGreenPolicyProfileMgr(strFilePath, strPfName);
            return xmlGPPM;
        }

        public static IBIOSPolicyProfileMgr GetBIOSPolicyProfileMgr(string strFilePath, string strPfName)
        {
            XMLBIOSPolicyProfileMgr xmlBIOSPPM = new XMLBIOSPolicyProfileMgr(strFilePath, strPfName);
            return xmlBIOSPPM;
        }

        /// <summary>
        /// For this section the returned object only stores the two strings. On each later call it
        /// reloads the file, finds the profile whose Name attribute matches strPfName ignoring
        /// case, and works inside its DeviceControl element. A bad path or unknown profile
        /// therefore surfaces then rather than here.
        /// </summary>
        public static IDevCTLPolicyProfileMgr GetDevCTLPolicyProfileMgr(string strFilePath, string strPfName)
        {
            XMLDevCTLPolicyProfileMgr xmlDevCTLPPM = new XMLDevCTLPolicyProfileMgr(strFilePath, strPfName);
            return xmlDevCTLPPM;
        }
    }
}
