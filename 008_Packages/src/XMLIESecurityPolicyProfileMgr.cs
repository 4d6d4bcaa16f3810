/*
 * Reads and writes browser security-zone settings for one named profile of an XML file. Every call
 * loads the file, selects the top-level element whose Name matches the profile ignoring case, then
 * its child named "Security", then that child's child named "IESecurity". The master switch is the
 * Enable attribute on IESecurity itself. Each zone is a child of IESecurity (InternetZone,
 * IntranetZone, TrustedSitesZone, RestrictedSitesZone) holding an Enable flag of "Yes" or "No" and
 * a Value holding a level name. Setters save the whole tree back. Getters fall back to false or
 * ENUM_HIGH when a lookup fails.
 */
using System;
using System.Linq;
using System.Xml.Linq;

namespace SysPfMgr
{
    /// <summary>
    /// XMLIESecurityPolicyProfileMgr
    /// </summary>
    public class XMLIESecurityPolicyProfileMgr : IIESecurityPolicyProfileMgr 
    {
        /// <summary>
        /// Reopened on every call and, by setters, overwritten; no parsed tree is kept between
        /// calls.
        /// </summary>
        private string _strFilePath;
        private string _profilename;
        #region Init Object

        /// <summary>
        /// XMLIESecurityPolicyProfileMgr
        /// </summary>
        public XMLIESecurityPolicyProfileMgr(string strFilePath , string ProfileName)
        {
            _strFilePath = strFilePath;
            _profilename = ProfileName;
        }

        #endregion

        #region IIESecurityPolicyProfileMgr Members

        /// <summary>
        /// SetIESecurityEnable
        /// </summary>
        public void SetIESecurityEnable(bool Enable)
        {
            // 讀取XML
            XElement root = XElement.Load(this._strFilePath);

            var securities = from sctry in root.Elements()
                             where sctry.Attribute("Name").Value.ToLower() == this._profilename.ToLower()
                             select sctry;

            string strBoolenable = BoolToEnableString(Enable);
            
            try
            {
                // If the profile, Security or IESecurity element is missing, ElementAt(0) throws
                // ArgumentOutOfRangeException and the catch rethrows it, leaving the file unsaved.
                var sety = from secy in securities.ElementAt(0).Elements()
                           where secy.Attribute("Name").Value == "Security"
                           select secy;


                var per = from Setting in sety.ElementAt(0).Elements()
                          where Setting.Attribute("Name").Value == "IESecurity"   
                          select Setting;
                
                // Attribute returns null when Enable is absent, so this line throws instead of
                // creating the attribute.
                per.ElementAt(0).Attribute("Enable").Value = strBoolenable;
                
                root.Save(this._strFilePath);

            }
            catch (Exception e)
            {
                throw;
            }
        }

        /// <summary>
        /// GetIESecurityEnable
        /// </summary>
        public bool GetIESecurityEnable()
        {
            // Starts false so that any lookup failure caught below reports the switch as off.
            bool bRet = false;
            // 讀取XML
            XElement root = XElement.Load(this._strFilePath);

            var securities = from sctry in root.Elements()
                             where sctry.Attribute("Name").Value.ToLower() == this._profilename.ToLower()
                             select sctry;

            // A missing element, a missing Name attribute or a missing Enable attribute all throw
            // inside this block and are caught.
            try
            {
                var sety = from secy in securities.ElementAt(0).Elements()
                           where secy.Attribute("Name").Value == "Security"
                           select secy;


                var per = from Setting in sety.ElementAt(0).Elements()
                          where Setting.Attribute("Name").Value == "IESecurity"
                          select Setting;

                // Only the exact text "Yes" counts as on.
                string strTemp = per.ElementAt(0).Attribute("Enable").Value;
                if (strTemp  == "Yes")
                    bRet = true;
            }
            catch (Exception e)
            {
            }

            return bRet;
        }

        #endregion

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

        private bool EnableStringToBool(string strEnable)
        {
            if (strEnable == "Yes")
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Backs every zone setter. It selects the first IESecurity child whose Name equals
        /// strElementNameAttr, sets strAttrTarget to strAttrValue and saves. For example,
        /// SetIntranetZone(ENUM_MEDIUM) arrives here as ("IntranetZone", "Value", "ENUM_MEDIUM").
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
                           where secy.Attribute("Name").Value == "Security"
                           select secy;


                var per = from Setting in sety.ElementAt(0).Elements()
                          where Setting.Attribute("Name").Value == "IESecurity"
                          select Setting;


                var perSetting = from per1 in per.ElementAt(0).Elements()
                                 where per1.Attribute("Name").Value == strElementNameAttr
                                 select per1;

                // Save runs only after the assignment succeeds, so a failed lookup leaves the file
                // on disk unchanged.
                perSetting.ElementAt(0).Attribute(strAttrTarget).Value = strAttrValue;
                root.Save(this._strFilePath);
            }
            catch (Exception e)
            {
                throw;
            }
        }

        /// <summary>
        /// Returns the attribute text, or an empty string when any step after Load throws. Errors
        /// from Load itself reach the caller.
        /// </summary>
        private string GetAttribute(string strElementNameAttr, string strAttrTarget)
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
                           where secy.Attribute("Name").Value == "Security"
                           select secy;


                var per = from Setting in sety.ElementAt(0).Elements()
                          where Setting.Attribute("Name").Value == "IESecurity"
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

        /// <summary>
        /// Turns the stored Value text back into a level. The case labels are the member names that
        /// eLevel.ToString() writes in the zone setters, so these five levels round-trip.
        /// </summary>
        private CommLib.IESecLevel IELvlStringToEnum(string strLvl)
        {
            switch (strLvl)
            { 
                case "ENUM_LOW":
                    return CommLib.IESecLevel.ENUM_LOW;
                case "ENUM_MEDIUM_LOW":
                    return CommLib.IESecLevel.ENUM_MEDIUM_LOW;
                case "ENUM_MEDIUM":
                    return CommLib.IESecLevel.ENUM_MEDIUM;
                case "ENUM_MEDIUM_HIGH":
                    return CommLib.IESecLevel.ENUM_MEDIUM_HIGH;
                case "ENUM_HIGH":
                    return CommLib.IESecLevel.ENUM_HIGH;
                // Unknown or differently cased text, including the empty string from a failed
                // GetAttribute, maps to ENUM_HIGH.
                default :
                    return CommLib.IESecLevel.ENUM_HIGH;
            }       
        }

        #region IIESecurityPolicyProfileMgr Members

        /// <summary>
        /// SetInternetZoneEnable
        /// </summary>
        public void SetInternetZoneEnable(bool Enable)
        {
            // A zone's Enable flag is separate from its Value level; setting one leaves the other
            // as it is in the file.
            SetAttribute("InternetZone", "Enable", BoolToEnableString(Enable));
        }

        /// <summary>
        /// GetInternetZoneEnable
        /// </summary>
        public bool GetInternetZoneEnable()
        {
            return EnableStringToBool(GetAttribute("InternetZone", "Enable"));
        }

        /// <summary>
        /// SetInteretZone
        /// </summary>
        public void SetInteretZone(CommLib.IESecLevel eLevel)
        {
            // Stores the enum member name as text, which IELvlStringToEnum reads back by exact
            // string match.
            SetAttribute("InternetZone", "Value", eLevel.ToString());
        }

        /// <summary>
        /// GetInteretZone
        /// </summary>
        public CommLib.IESecLevel GetInteretZone()
        {
            // A missing zone element or Value attribute reads as ENUM_HIGH rather than raising an
            // error.
            return IELvlStringToEnum(GetAttribute("InternetZone", "Value"));
        }

        /// <summary>
        /// SetIntranetZoneEnable
        /// </summary>
        public void SetIntranetZoneEnable(bool Enable)
        {
            SetAttribute("IntranetZone", "Enable", BoolToEnableString(Enable));
        }

        /// <summary>
        /// GetIntranetZoneEnable
        /// </summary>
        public bool GetIntranetZoneEnable()
        {
            return EnableStringToBool(GetAttribute("IntranetZone", "Enable"));
        }

        /// <summary>
        /// SetIntranetZone
        /// </summary>
        public void SetIntranetZone(CommLib.IESecLevel eLevel)
        {
            SetAttribute("IntranetZone", "Value", eLevel.ToString());
        }

        /// <summary>
        /// GetIntranetZone
        /// </summary>
        public CommLib.IESecLevel GetIntranetZone()
        {
            return IELvlStringToEnum(GetAttribute("IntranetZone", "Value"));
        }

        /// <summary>
        /// SetTrustedSitesZoneEnable
        /// </summary>
        public void SetTrustedSitesZoneEnable(bool Enable)
        {
            SetAttribute("TrustedSitesZone", "Enable", BoolToEnableString(Enable));
        }

        /// <summary>
        /// GetTrustedSitesZoneEnable
        /// </summary>
        public bool GetTrustedSitesZoneEnable()
        {
            return EnableStringToBool(GetAttribute("TrustedSitesZone", "Enable"));
        }

        /// <summary>
        /// SetTrustedSitesZone
        /// </summary>
        public void SetTrustedSitesZone(CommLib.IESecLevel eLevel)
        {
            SetAttribute("TrustedSitesZone", "Value", eLevel.ToString());
        }

        /// <summary>
        /// GetTrustedSitesZone
        /// </summary>
        public CommLib.IESecLevel GetTrustedSitesZone()
        {
            return IELvlStringToEnum(GetAttribute("TrustedSitesZone", "Value"));
        }

        /// <summary>
        /// SetRestrictedSitesZoneEnable
        /// </summary>
        public void SetRestrictedSitesZoneEnable(bool Enable)
        {
            SetAttribute("RestrictedSitesZone", "Enable", BoolToEnableString(Enable));
        }

        /// <summary>
        /// GetRestrictedSitesZoneEnable
        /// </summary>
        public bool GetRestrictedSitesZoneEnable()
        {
            return EnableStringToBool(GetAttribute("RestrictedSitesZone", "Enable"));
        }

        /// <summary>
        /// SetRestrictedSitesZone
        /// </summary>
        public void SetRestrictedSitesZone(CommLib.IESecLevel eLevel)
        {
            SetAttribute("RestrictedSitesZone", "Value", eLevel.ToString());
        }

        /// <summary>
        /// GetRestrictedSitesZone
        /// </summary>
        public CommLib.IESecLevel GetRestrictedSitesZone()
        {
            return IELvlStringToEnum(GetAttribute("RestrictedSitesZone", "Value"));
        }
        #endregion
    }
}
