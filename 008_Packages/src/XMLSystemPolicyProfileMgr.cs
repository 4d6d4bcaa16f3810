/*
 * Keeps system settings for one named profile in an XML policy file: an enable flag on the
 * SystemSetting element under General, plus Enable and Value attributes on its Wallpaper and
 * ScreenSaver children. SetSystemEnable and GetSystemEnable walk the tree themselves, while the
 * wallpaper and screen saver methods go through the private SetAttribute and GetAttribute helpers,
 * naming the child and attribute to touch. Each call reloads the file, matches the profile name
 * ignoring case and takes the first match at each level; each setter saves the whole document
 * back. Flags are stored as Yes or No and converted by two small string helpers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace SysPfMgr
{
    public class XMLSystemPolicyProfileMgr : ISystemPolicyProfileMgr
    {
        private string _strFilePath;        
        private string _profilename;
        public XMLSystemPolicyProfileMgr(string strFilePath, string ProfileName)
        {
            _strFilePath = strFilePath;            
            _profilename = ProfileName;
        }
        #region ISystemPolicyMgr 成员

        public void SetSystemEnable(bool Enable)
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
                IEnumerable<XElement> xGeneral;
                IEnumerable<XElement> xSysSetting;
                xGeneral = from s1 in xPolicys.ElementAt(0).Elements()
                        where (s1.Attribute("Name").Value == "General")
                        select s1;
                // SystemSetting must sit directly under the profile's General element; a missing
                // one throws from ElementAt(0) and is rethrown without saving.
                xSysSetting = from s2 in xGeneral.ElementAt(0).Elements()
                        where (s2.Attribute("Name").Value == "SystemSetting")
                        select s2;
                xSysSetting.ElementAt(0).Attribute("Enable").Value = s;
                xRoot.Save(_strFilePath);
            }
            catch (Exception e1)
            {
                throw;
            }
        }


        public bool GetSystemEnable()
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
                IEnumerable<XElement> xSysSetting;
                xGeneral = from s1 in xPolicys.ElementAt(0).Elements()
                        where (s1.Attribute("Name").Value == "General")
                        select s1;
                xSysSetting = from s2 in xGeneral.ElementAt(0).Elements()
                              where (s2.Attribute("Name").Value == "SystemSetting")
                              select s2;
                // Only the SystemSetting flag is checked; the General flag does not enter into the
                // result, and any missing node is caught and gives false.
                if (xSysSetting.ElementAt(0).Attribute("Enable").Value == "Yes")
                {
                    bRet = true;
                }
            }
            catch (Exception e1)
            {

            }
            return bRet;
        }


        #region For original IEvraRo
        /// <summary>
        /// Shared writer that walks profile, General, SystemSetting, then the first child whose
        /// Name equals strElementNameAttr, and sets that child's strAttrTarget attribute. For
        /// example, SetAttribute("Wallpaper", "Value", null) finds the Wallpaper child and writes
        /// an empty string to its Value attribute. A missing child or attribute throws, since
        /// Attribute returns null, and nothing is saved.
        /// </summary>
        private void SetAttribute( string strElementNameAttr, string strAttrTarget, string strAttrValue )
        {
            XElement xRoot;
            IEnumerable<XElement> xPolicys;
            xRoot = XElement.Load(_strFilePath);
            xPolicys = from e1 in xRoot.Elements()
                       where (e1.Attribute("Name").Value.ToLower() == _profilename.ToLower())
                       select e1;
            try
            {
                IEnumerable<XElement> xGeneral;
                IEnumerable<XElement> xSysSetting;
                IEnumerable<XElement> xNode;
                xGeneral = from s1 in xPolicys.ElementAt(0).Elements()
                           where (s1.Attribute("Name").Value == "General")
                           select s1;
                xSysSetting = from s2 in xGeneral.ElementAt(0).Elements()
                              where (s2.Attribute("Name").Value == "SystemSetting")
                              select s2;
                // The child name comparison is case-sensitive, unlike the profile name match
                // above.
                xNode = from s3 in xSysSetting.ElementAt(0).Elements()
                        where (s3.Attribute("Name").Value == strElementNameAttr)
                        select s3;
                xNode.ElementAt(0).Attribute(strAttrTarget).Value = strAttrValue ?? string.Empty;
                xRoot.Save(_strFilePath);
            }
            catch (Exception e1)
            {
                throw;
            }
        }

        /// <summary>
        /// Shared reader that follows the same path as SetAttribute; any failure after loading is
        /// caught and the empty string is returned, which EnableStringToBool turns into false.
        /// </summary>
        private string GetAttribute( string strElementNameAttr, string strAttrTarget )
        {
            string strRet = string.Empty;
            XElement xRoot;
            IEnumerable<XElement> xPolicys;
            xRoot = XElement.Load(_strFilePath);
            xPolicys = from e1 in xRoot.Elements()
                       where (e1.Attribute("Name").Value.ToLower() == _profilename.ToLower())
                       select e1;            
            try
            {
                IEnumerable<XElement> xGeneral;
                IEnumerable<XElement> xSysSetting;
                IEnumerable<XElement> xNode;
                xGeneral = from s1 in xPolicys.ElementAt(0).Elements()
                           where (s1.Attribute("Name").Value == "General")
                           select s1;
                xSysSetting = from s2 in xGeneral.ElementAt(0).Elements()
                              where (s2.Attribute("Name").Value == "SystemSetting")
                              select s2;
                xNode = from s3 in xSysSetting.ElementAt(0).Elements()
                        where (s3.Attribute("Name").Value == strElementNameAttr)
                        select s3;
                strRet = xNode.ElementAt(0).Attribute(strAttrTarget).Value;
            }
            catch (Exception e1)
            {
            }
            return strRet;
        }

        /// <summary>
        /// Produces the Yes or No text that the flag attributes use; EnableStringToBool performs
        /// the reverse mapping.
        /// </summary>
        private string BoolToEnableString( bool bRet )
        {
            string sRet = string.Empty;
            if( bRet )
            {
                sRet = "Yes";
            }
            else
            {
                sRet = "No";
            }
            return sRet;
        }

        /// <summary>
        /// Case-sensitive: only Yes maps to true, so yes, No, an empty string or null all give
        /// false.
        /// </summary>
        private bool EnableStringToBool( string strEnable )
        {
            bool bRet = false;
            if( strEnable == "Yes" )
            {
                bRet = true;
            }
            return bRet;
        }
        #endregion 

        /// <summary>
        /// Writes Enable on the Wallpaper child, not on SystemSetting, so it does not change what
        /// GetSystemEnable reports.
        /// </summary>
        public void SetWallpaperEnable(bool Enable)
        {
            this.SetAttribute("Wallpaper", "Enable", BoolToEnableString(Enable));
        }

        public bool GetWallpaperEnable()
        {
            return EnableStringToBool(GetAttribute("Wallpaper", "Enable"));
        }

        public void SetWallpaper(string wallpaper)
        {
            this.SetAttribute("Wallpaper", "Value", wallpaper);
        }

        /// <summary>
        /// Returns the stored Value, or an empty string if the profile, a group, the Wallpaper node
        /// or its attribute is missing.
        /// </summary>
        public string GetWallpaper()
        {
            return GetAttribute("Wallpaper", "Value");
        }
        /// <summary>
        /// Follows the same pattern as the wallpaper methods, aimed at the ScreenSaver child of
        /// SystemSetting.
        /// </summary>
        public void SetScreenSaverEnable(bool Enable)
        {
            this.SetAttribute("ScreenSaver", "Enable", BoolToEnableString(Enable));
        }

        public bool GetScreenSaverEnable()
        {
            return EnableStringToBool(GetAttribute("ScreenSaver", "Enable"));
        }

        /// <summary>
        /// A null screensaver is saved as an empty string by SetAttribute.
        /// </summary>
        public void SetScreenSaver(string screensaver)
        {
            this.SetAttribute("ScreenSaver", "Value", screensaver);
        }

        public string GetScreenSaver()
        {
            return GetAttribute("ScreenSaver", "Value");
        }

        #endregion
    }
}
