/*
 * Returns XMLSoftwareProfileMgr instances as ISoftwaresProfileMgr. One works on
 * SysSoftwareProfile.xml in a folder; the other works on a named XML file and also creates the
 * folder. Both create the file when it is missing.
 */
namespace SysSwMgr
{
    public class SoftwareFactory
    {
        public static ISoftwaresProfileMgr GetSoftwareProfileMgr(string strPath)
        {
            XMLSoftwareProfileMgr xMLSoftwareProfileMgr = new XMLSoftwareProfileMgr(strPath);
            return xMLSoftwareProfileMgr;
        }

        public static ISoftwaresProfileMgr GetSoftwareProfileMgr(string strPath, string strFileName)
        {
            XMLSoftwareProfileMgr xMLSoftwareProfileMgr = new XMLSoftwareProfileMgr(strPath, strFileName);
            return xMLSoftwareProfileMgr;
        }
    }
}
