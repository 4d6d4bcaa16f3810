/*
 * Stores an enable flag and a homepage address for one named profile in an XML policy file, along
 * the path profile, then its General child, then IEHomepage, then Homepage. Every method reloads
 * the file, matches the profile name ignoring case and takes the first match at each level, while
 * child names must match exactly. Setters change one attribute and save the full document back to
 * the same path; getters fall back to a default when any level is absent. The IEHomepage flag is
 * read and written on its own, without looking at the General flag above it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace SysPfMgr
{
    public class XMLIEHomepagePolicyProfileMgr : IIEHomepagePolicyProfileMgr
    {
        private string _strFilePath;
        private string _profilename;
        public XMLIEHomepagePolicyProfileMgr(string strFilePath, string ProfileName)
        {
            _strFilePath = strFilePath;            
            _profilename = ProfileName;
        }

        #region IIEHomepagePolicyMgr 成员

        public void SetIEHomepageEnable(bool Enable)
        {
            XElement xRoot;
            IEnumerable<XElement> xPolicys;
            xRoot = XElement.Load(_strFilePath);
            xPolicys = from e1 in xRoot.Elements()
                       where (e1.Attribute("Name").Value.ToLower() == _profilename.ToLower())
                       select e1;

            string s = string.Empty;
            // The flag is written as Yes or No; GetIEHomepageEnable recognises only Yes as true.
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
                IEnumerable<XElement> xGeneral;
                IEnumerable<XElement> xIEHomepage;
                xGeneral = from s1 in xPolicys.ElementAt(0).Elements()
                        where (s1.Attribute("Name").Value == "General")
                        select s1;
                // Walks two levels below the profile; an absent General or IEHomepage element
                // makes ElementAt(0) throw, which the catch rethrows, so the file is left unsaved.
                xIEHomepage = from s2 in xGeneral.ElementAt(0).Elements()
                        where (s2.Attribute("Name").Value == "IEHomepage")
                        select s2;
                xIEHomepage.ElementAt(0).Attribute("Enable").Value = s;
                xRoot.Save(_strFilePath);
            }
            catch (Exception e1)
            {
                throw;
            }

        }

        public bool GetIEHomepageEnable()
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
                IEnumerable<XElement> xGeneral;
                IEnumerable<XElement> xIEHomepage;
                xGeneral = from s1 in xPolicys.ElementAt(0).Elements()
                        where (s1.Attribute("Name").Value == "General")
                        select s1;
                xIEHomepage = from s2 in xGeneral.ElementAt(0).Elements()
                              where (s2.Attribute("Name").Value == "IEHomepage")
                              select s2;
                // Only the IEHomepage flag is read here; a General flag of No does not change the
                // result.
                if (xIEHomepage.ElementAt(0).Attribute("Enable").Value == "Yes")
                {
                    bRet = true;
                }
            }
            catch (Exception e1)
            {

            }

            return bRet;
        }

        public void SetIEHomepage(string homepage)
        {
            XElement xRoot;
            IEnumerable<XElement> xPolicys;
            xRoot = XElement.Load(_strFilePath);
            xPolicys = from e1 in xRoot.Elements()
                       where (e1.Attribute("Name").Value.ToLower() == _profilename.ToLower())
                       select e1;

            string s = string.Empty;
            try
            {
                IEnumerable<XElement> xGeneral;
                IEnumerable<XElement> xIEHomepage;
                IEnumerable<XElement> xHomepage;
                xGeneral = from s1 in xPolicys.ElementAt(0).Elements()
                           where (s1.Attribute("Name").Value == "General")
                           select s1;
                xIEHomepage = from s2 in xGeneral.ElementAt(0).Elements()
                              where (s2.Attribute("Name").Value == "IEHomepage")
                              select s2;
                // The address lives in the Value attribute of the Homepage element, one level
                // under IEHomepage.
                xHomepage = from s3 in xIEHomepage.ElementAt(0).Elements()
                            where (s3.Attribute("Name").Value == "Homepage")
                            select s3;
                // A null homepage is stored as an empty string, so the attribute always holds a
                // string after a successful call.
                xHomepage.ElementAt(0).Attribute("Value").Value = homepage ?? string.Empty;
                xRoot.Save(_strFilePath);
            }
            catch (Exception e1)
            {
                throw;
            }


        }

        public string GetIEHomepage()
        {
            string strRet = string.Empty;
            XElement xRoot;
            IEnumerable<XElement> xPolicys;
            // Loading sits outside the try, so a missing or unreadable file throws from this
            // getter as well.
            xRoot = XElement.Load(_strFilePath);
            xPolicys = from e1 in xRoot.Elements()
                       where (e1.Attribute("Name").Value.ToLower() == _profilename.ToLower())
                       select e1;

            string s = string.Empty;
            try
            {
                IEnumerable<XElement> xGeneral;
                IEnumerable<XElement> xIEHomepage;
                IEnumerable<XElement> xhomepage;
                xGeneral = from s1 in xPolicys.ElementAt(0).Elements()
                           where (s1.Attribute("Name").Value == "General")
                           select s1;
                xIEHomepage = from s2 in xGeneral.ElementAt(0).Elements()
                              where (s2.Attribute("Name").Value == "IEHomepage")
                              select s2;
                xhomepage = from s3 in xIEHomepage.ElementAt(0).Elements()
                            where (s3.Attribute("Name").Value == "Homepage")
                            select s3;
                // If any level or the Value attribute is missing, the exception is swallowed and
                // the initial empty strRet is returned, so an empty result means either an empty
                // address or a missing node.
                strRet = xhomepage.ElementAt(0).Attribute("Value").Value;
            }
            catch (Exception e1)
            {
            }
            return strRet;
        }
        #endregion
    }
}
