/*
 * Reads and writes autoplay and autorun switches in one named profile of an XML file, storing each
 * switch as the text "Yes" or "No". Every public call loads the file and walks down from the
 * profile element to its child named "General", then to that child's child named "Autoplay".
 * Setters write the whole tree back with Save. No tree is kept between calls, so each call sees
 * the file as it is on disk and calls need no particular order.
 */
using System;
using System.Linq;
using System.Xml.Linq;

namespace SysPfMgr
{
    /// <summary>
    /// XMLAutoplayPolicyProfileMgr
    /// </summary>
    public class XMLAutoplayPolicyProfileMgr : IAutoplayPolicyProfileMgr 
    {
        /// <summary>
        /// Path used by every Load and Save. A bad path surfaces as an exception from Load, which
        /// sits outside each try block.
        /// </summary>
        private string _strFilePath;
        /// <summary>
        /// Compared in lower case against each top-level element's Name attribute, so the profile
        /// match ignores case while every deeper Name match is exact.
        /// </summary>
        private string _profilename;
        #region Init Object

        /// <summary>
        /// XMLAutoplayPolicyProfileMgr
        /// </summary>
        public XMLAutoplayPolicyProfileMgr(string strFilePath, string ProfileName)
        {
            _strFilePath = strFilePath;
            _profilename = ProfileName;
        }

        #endregion

        /// <summary>
        /// Writes Enable on the "Autoplay" element directly under "General". That is a different
        /// node from the one SetAutoplayEnable writes, which is a child named "Autoplay" one level
        /// deeper.
        /// </summary>
        public void SetAutoplayClassEnable(bool Enable)
        {
            // 讀取XML
            XElement root = XElement.Load(this._strFilePath);

            var securities = from sctry in root.Elements()
                             where sctry.Attribute("Name").Value.ToLower() == this._profilename.ToLower()
                             select sctry;

            string strBoolenable = string.Empty;           
            if (Enable == true)
            {
                strBoolenable = "Yes";
            }
            else
            {
                strBoolenable = "No";
            }

            try
            {
                // ElementAt(0) takes the first match, so with duplicate names only the first is
                // changed. With no match it throws ArgumentOutOfRangeException, which the catch
                // rethrows, and nothing is saved.
                var sety = from secy in securities.ElementAt(0).Elements()
                           where secy.Attribute("Name").Value == "General"
                           select secy;


                var per = from Setting in sety.ElementAt(0).Elements()
                          where Setting.Attribute("Name").Value == "Autoplay"   
                          select Setting;
                
                per.ElementAt(0).Attribute("Enable").Value = strBoolenable;
                
                // Save rewrites the whole file from the tree loaded above, so anything written to
                // the file by someone else after that Load is replaced.
                root.Save(this._strFilePath);

            }
            catch (Exception e)
            {
                throw;
            }
        }

        /// <summary>
        /// Returns true only for the exact text "Yes". "yes", "No", a missing node or a missing
        /// attribute all give false, because any exception in the lookup is caught and bRet keeps
        /// its initial value.
        /// </summary>
        public bool GetAutoplayClassmEnable()
        {
            bool bRet = false;
            // 讀取XML
            XElement root = XElement.Load(this._strFilePath);

            var securities = from sctry in root.Elements()
                             where sctry.Attribute("Name").Value.ToLower() == this._profilename.ToLower()
                             select sctry;

            try
            {
                var sety = from secy in securities.ElementAt(0).Elements()
                           where secy.Attribute("Name").Value == "General"
                           select secy;


                var per = from Setting in sety.ElementAt(0).Elements()
                          where Setting.Attribute("Name").Value == "Autoplay"
                          select Setting;

                string strTemp = per.ElementAt(0).Attribute("Enable").Value;
                if ( strTemp == "Yes")
                    bRet = true;
            }
            catch (Exception e)
            {
            }

            return bRet;
        }

        /// <summary>
        /// Shared by the public setters. It finds the child of the profile's General/Autoplay
        /// element whose Name equals strElementNameAttr and sets its strAttrTarget attribute. For
        /// example, SetAutoRun(true) passes "Autorun" and "ValueEnable", so that element ends up
        /// with ValueEnable="Yes".
        /// </summary>
        private void SetAttribute(string strElementNameAttr, string strAttrTarget, string strAttrValue)
        {
            // 讀取XML
            XElement root = XElement.Load(this._strFilePath);

            var securities = from sctry in root.Elements()
                             where sctry.Attribute("Name").Value.ToLower() == this._profilename.ToLower()
                             select sctry;
            try
            {
                var sety = from secy in securities.ElementAt(0).Elements()
                           where secy.Attribute("Name").Value == "General"
                           select secy;


                var per = from Setting in sety.ElementAt(0).Elements()
                          where Setting.Attribute("Name").Value == "Autoplay"
                          select Setting;


                var perSetting = from per1 in per.ElementAt(0).Elements()
                                 where per1.Attribute("Name").Value == strElementNameAttr
                                 select per1;

                // Attribute returns null when strAttrTarget is absent, so this assignment throws
                // rather than adding the attribute, and the file is not saved.
                perSetting.ElementAt(0).Attribute(strAttrTarget).Value = strAttrValue;              
                root.Save(this._strFilePath);
            }
            catch (Exception e)
            {
                throw;
            }
        }

        /// <summary>
        /// Walks the same path as SetAttribute. When Load succeeds but any later step throws, it
        /// returns an empty string.
        /// </summary>
        private string GetAttribute(string strElementNameAttr , string strAttrTarget )
        {
            string strRes = string.Empty;
            // 讀取XML
            XElement root = XElement.Load(this._strFilePath);

            var securities = from sctry in root.Elements()
                             where sctry.Attribute("Name").Value.ToLower() == this._profilename.ToLower()
                             select sctry;
            try
            {
                var sety = from secy in securities.ElementAt(0).Elements()
                           where secy.Attribute("Name").Value == "General"
                           select secy;


                var per = from Setting in sety.ElementAt(0).Elements()
                          where Setting.Attribute("Name").Value == "Autoplay"
                          select Setting;


                var perSetting = from per1 in per.ElementAt(0).Elements()
                                 where per1.Attribute("Name").Value == strElementNameAttr
                                 select per1;

                strRes = perSetting.ElementAt(0).Attribute(strAttrTarget).Value;
            }
            catch (Exception e)
            {
            }

            return strRes;
        }

        private string BoolToEnableString(bool bRet)
        {
            string strEnable = string.Empty;
            if (bRet == true)
            {
                strEnable = "Yes";
            }
            else
            {
                strEnable = "No";
            }

            return strEnable;
        }

        /// <summary>
        /// Case-sensitive comparison, so the empty string from a failed GetAttribute reads as
        /// false.
        /// </summary>
        private bool EnableStringToBool(string strEnable)
        {
            if (strEnable == "Yes")
            {
                return true;
            }
            return false;
        }

        #region IAutoplayPolicyProfileMgr Members

        /// <summary>
        /// SetAutoplayEnable
        /// </summary>
        public void SetAutoplayEnable(bool Enable)
        {
            SetAttribute("Autoplay", "Enable", BoolToEnableString(Enable));
        }

        /// <summary>
        /// GetAutoplayEnable
        /// </summary>
        public bool GetAutoplayEnable()
        {
            // Reads the nested "Autoplay" child, not the attribute GetAutoplayClassmEnable reads
            // one level up, so the two can report different values.
            return EnableStringToBool(GetAttribute("Autoplay", "Enable"));
        }

        /// <summary>
        /// SetAutoplay
        /// </summary>
        public void SetAutoplay(bool Enable)
        {
            // The Autoplay and Autorun children each hold two flags: Enable, used by the *Enable
            // methods, and ValueEnable, used by SetAutoplay/GetAutoplay and SetAutoRun/GetAutoRun.
            this.SetAttribute("Autoplay", "ValueEnable", BoolToEnableString(Enable));
        }

        /// <summary>
        /// GetAutoplay
        /// </summary>
        public bool GetAutoplay()
        {
            return EnableStringToBool(GetAttribute("Autoplay", "ValueEnable"));
        }

        /// <summary>
        /// SetAutoRunEnable
        /// </summary>
        public void SetAutoRunEnable(bool Enable)
        {
            SetAttribute("Autorun", "Enable", BoolToEnableString(Enable));
        }

        /// <summary>
        /// GetAutoRunEnable
        /// </summary>
        public bool GetAutoRunEnable()
        {
            return EnableStringToBool(GetAttribute("Autorun", "Enable"));
        }

        /// <summary>
        /// SetAutoRun
        /// </summary>
        public void SetAutoRun(bool Enable)
        {
            SetAttribute("Autorun", "ValueEnable", BoolToEnableString(Enable));
        }

        /// <summary>
        /// GetAutoRun
        /// </summary>
        public bool GetAutoRun()
        {
            return EnableStringToBool(GetAttribute("Autorun", "ValueEnable"));
        }
        #endregion
    }
}
