/*
 * Reads and writes the Enable flag of the General group inside one named profile of an XML policy
 * file. Both methods reload the file from disk on each call. They find the first root child whose
 * Name matches the profile name ignoring case, then that profile's first child named General. The
 * setter saves the whole tree back, so no state is kept between calls beyond the path and profile
 * name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace SysPfMgr
{
    public class XMLGeneralPolicyProfileMgr : IGeneralPolicyProfileMgr
    {
        private string _strFilePath;
        private string _profilename;
        /// <summary>
        /// Only stores the path and profile name; the file is not opened until a method runs, so
        /// each call sees the file as it is on disk at that moment.
        /// </summary>
        public XMLGeneralPolicyProfileMgr(string strFilePath, string ProfileName)
        {
            _strFilePath = strFilePath;
            _profilename = ProfileName;
        }
        #region IGeneralPolicyMgr 成员
        /// <summary>
        /// open profile
        /// </summary>
        /// <param name="Enable"></param>
        public void SetGeneralEnable(bool Enable)
        {
            XElement xRoot;
            IEnumerable<XElement> xPolicys;
            xRoot = XElement.Load(_strFilePath);
            xPolicys = from e1 in xRoot.Elements()
                       where (e1.Attribute("Name").Value.ToLower() == _profilename.ToLower())
                       select e1;
            string s = string.Empty;
            if (Enable)
            {
                s = "Yes";
            }
            else
            {
                s = "No";
            }
            try
            {
                IEnumerable<XElement> xGroup;
                // The profile query is deferred, so it first runs here inside the try; a missing
                // profile or General group makes ElementAt(0) throw, and the exception is rethrown
                // before anything is saved.
                xGroup = from s1 in xPolicys.ElementAt(0).Elements()
                         where (s1.Attribute("Name").Value == "General")
                         select s1;
                xGroup.ElementAt(0).Attribute("Enable").Value = s;
                xRoot.Save(_strFilePath);
            }
            catch (Exception e1)
            {
                throw;
            }

        }
        /// <summary>
        /// check profile open
        /// </summary>
        /// <returns></returns>
        public bool GetGeneralEnable()
        {
            bool bRet = false;
            XElement xRoot;
            IEnumerable<XElement> xPolicys;
            xRoot = XElement.Load(_strFilePath);
            xPolicys = from e1 in xRoot.Elements()
                       where (e1.Attribute("Name").Value.ToLower() == _profilename.ToLower())
                       select e1;
            try
            {
                IEnumerable<XElement> xGroup;
                xGroup = from s1 in xPolicys.ElementAt(0).Elements()
                         where (s1.Attribute("Name").Value == "General")
                         select s1;
                // Only the exact string Yes counts as enabled; a missing profile, group or
                // attribute is caught and leaves false, while a load failure above the try still
                // throws.
                if (xGroup.ElementAt(0).Attribute("Enable").Value == "Yes")
                {
                    bRet = true;
                }
            }
            catch (Exception e1)
            {

            }
            return bRet;
        }
        #endregion
    }
}
