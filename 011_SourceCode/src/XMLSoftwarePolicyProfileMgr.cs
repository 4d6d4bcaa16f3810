/*
 * Gets and sets single attributes of one named profile in the deployment XML file, where each
 * profile is a child of the root holding Item elements keyed by their Name attribute. Every call
 * loads the whole file, finds the profile by a case-insensitive Name match and the Item by an
 * exact one. Each setter saves the file at once, so filling a profile costs one load and one save
 * per field. Boolean flags are stored as the strings Yes and No. A missing profile or item is
 * swallowed, so getters return an empty string and setters change nothing, but a file that cannot
 * be loaded throws to the caller.
 */
using System;
using System.Linq;
using System.Xml.Linq;

namespace SysSwMgr
{
    public class XMLSoftwarePolicyProfileMgr : ISoftwareProfileMgr
    {
        /// <summary>
        /// Full path of the XML file, reloaded on every call rather than cached.
        /// </summary>
        private string _strFilePath;
        /// <summary>
        /// Matched against each profile's Name attribute, ignoring case.
        /// </summary>
        private string _profilename;

        public XMLSoftwarePolicyProfileMgr(string strFilePath, string ProfileName)
        {
            this._strFilePath = strFilePath;
            _profilename = ProfileName;
        }

        #region Individual Functions

        /// <summary>
        /// Only the exact, case-sensitive string Yes gives true; No, yes, or the empty string a
        /// getter returns for a missing item all give false.
        /// </summary>
        private bool EnableStringToBool(string strEnable)
        {
            if (strEnable == "Yes")
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Inverse of EnableStringToBool: true is written as Yes and false as No.
        /// </summary>
        private string BoolToEnableString(bool bRet)
        {
            string strRet = string.Empty;

            if (bRet)
            {
                strRet = "Yes";
            }
            else
            {
                strRet = "No";
            }

            return strRet;
        }

        /// <summary>
        /// Writes strAttrValue into attribute strAttrTarget of the first Item whose Name equals
        /// strElementNameAttr, inside the first matching profile. Item names match
        /// case-sensitively, unlike the profile name.
        /// </summary>
        private void SetAttribute(string strElementNameAttr, string strAttrTarget, string strAttrValue)
        {
            XElement xEle = XElement.Load(_strFilePath);
            var xElementsPackage = from e1 in xEle.Elements()
                                   where e1.Attribute("Name").Value.ToLower() == _profilename.ToLower()
                                   select e1;
            // The profile query is deferred and only runs at ElementAt inside this try. So a
            // missing profile, a child without a Name attribute, a missing Item or a missing
            // target attribute all end in the empty catch, and the file is not saved.
            try
            {
                var u = from s2 in xElementsPackage.ElementAt(0).Elements()
                        where s2.Attribute("Name").Value == strElementNameAttr
                        select s2;
                u.ElementAt(0).Attribute(strAttrTarget).Value = strAttrValue;
                xEle.Save(_strFilePath);
            }
            catch (Exception ee)
            {
                ee.ToString();
            }
        }

        /// <summary>
        /// Mirror of SetAttribute that returns the attribute's value, or an empty string when any
        /// step of the lookup fails.
        /// </summary>
        private string GetAttribute(string strElementNameAttr, string strAttrTarget)
        {
            string strAttrValue = string.Empty;
            XElement xEle = XElement.Load(_strFilePath);
            var xElementsPackage = from e1 in xEle.Elements()
                                   where e1.Attribute("Name").Value.ToLower() == _profilename.ToLower()
                                   select e1;

            try
            {
                var u = from s2 in xElementsPackage.ElementAt(0).Elements()
                        where s2.Attribute("Name").Value == strElementNameAttr
                        select s2;

                strAttrValue = u.ElementAt(0).Attribute(strAttrTarget).Value;
            }
            catch (Exception ee)
            {
                ee.ToString();
            }

            return strAttrValue;
        }
        #endregion //Individual Functions

        public void SetFilePath(string path)
        {
            SetAttribute("FilePath", "Value", path);
        }

        public string GetFilePath()
        {
            return GetAttribute("FilePath", "Value");
        }

        public void SetModel(string command)
        {
            SetAttribute("Model", "Value", command);
        }

        public string GetModel()
        {
            return GetAttribute("Model", "Value");
        }

        public void SetCommand(string command)
        {
            SetAttribute("Command", "Value", command);
        }

        public string GetCommand()
        {
            return GetAttribute("Command", "Value");
        }

        /// <summary>
        /// Platform and OS flags live in their Item's Enable attribute, while FilePath, Model,
        /// Command and Type use the Value attribute.
        /// </summary>
        public void SetX64Enable(bool enable)
        {
            SetAttribute("x64", "Enable", BoolToEnableString(enable));
        }

        public bool GetX64Enable()
        {
            return EnableStringToBool(GetAttribute("x64", "Enable"));
        }

        public void SetX86Enable(bool enable)
        {
            SetAttribute("x86", "Enable", BoolToEnableString(enable));
        }

        public bool GetX86Enable()
        {
            return EnableStringToBool(GetAttribute("x86", "Enable"));
        }

        public void SetW7Enable(bool enable)
        {
            SetAttribute("w7", "Enable", BoolToEnableString(enable));
        }

        public bool GetW7Enable()
        {
            return EnableStringToBool(GetAttribute("w7", "Enable"));
        }

        public void SetW8Enable(bool enable)
        {
            SetAttribute("w8", "Enable", BoolToEnableString(enable));
        }

        public bool GetW8Enable()
        {
            return EnableStringToBool(GetAttribute("w8", "Enable"));
        }

        public void SetW81laterEnable(bool enable)
        {
            SetAttribute("w81later", "Enable", BoolToEnableString(enable));
        }

        public bool GetW81laterEnable()
        {
            return EnableStringToBool(GetAttribute("w81later", "Enable"));
        }

        /// <summary>
        /// Stores the type as text. XMLSoftwareProfileMgr.NewProfile passes SOFTWARE, BIOS or
        /// HOTFIX, and a new profile starts as UNKNOW.
        /// </summary>
        public void SetThisType(string type)
        {
            SetAttribute("Type", "Value", type);
        }

        public string GetThisType()
        {
            return GetAttribute("Type", "Value");
        }
    }
}
