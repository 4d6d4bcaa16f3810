/*
 * Reads and writes operating-system user account password policy settings kept as attributes in an
 * XML file, scoped to one named profile. Every call loads the whole file from disk and walks from
 * the root's children to the profile whose Name matches case-insensitively, then to its "Security"
 * child, then to "OSUserAccount", and for most settings one level further to a child named after
 * the setting. Setters change one attribute and save the whole tree back, so the next read sees
 * the change because nothing is cached. Booleans are stored as "Yes"/"No" and integers as decimal
 * text. Getters swallow failures during the walk and return false, empty or 0, while setters
 * rethrow them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Xml.Linq;
using System.Xml.XPath;


namespace SysPfMgr
{
    public class XMLOSUserAccountPolicyProfileMgr : IOSUserAccountPolicyProfileMgr
    {
        /// <summary>
        /// Path of the XML file that is loaded again and rewritten on each call.
        /// </summary>
        private string _strFilePath;
        /// <summary>
        /// Matched against each profile element's Name attribute after both sides are lowercased.
        /// </summary>
        private string _profilename;


        /// <summary>
        /// Only stores the arguments; the file is first read when a method is called.
        /// </summary>
        public XMLOSUserAccountPolicyProfileMgr(string strFilePath, string ProfileName)
        {
            _strFilePath = strFilePath;
            _profilename = ProfileName;


        }

        #region IOSUserAccountPolicyProfileMgr 成员

        /// <summary>
        /// Sets Enable directly on the OSUserAccount element itself, not on a child of it.
        /// </summary>
        public void SetOSUserAccountEnable(bool Enable)
        {
            XElement Hdr;
            Hdr = XElement.Load(_strFilePath);
            // The query is lazy, so it is first evaluated inside the try below. A root child
            // without a Name attribute casts to null and throws on ToLower at that point.
            IEnumerable<XElement> Prfs =
                from el1 in Hdr.Elements()
                where ((string)el1.Attribute("Name")).ToLower() == _profilename.ToLower()
                select el1;
            string strTemp = string.Empty;

            if (Enable == true)
                strTemp = "Yes";
            else
                strTemp = "No";
            try
            {
                // Unlike the profile match, "Security" and "OSUserAccount" must match exactly.
                // Only the first match at each level is used.
                IEnumerable<XElement> LvOne =
                    from el1 in Prfs.ElementAt(0).Elements()
                    where el1.Attribute("Name").Value == "Security"
                    select el1;
                IEnumerable<XElement> LvTwo =
                    from el1 in LvOne.ElementAt(0).Elements()
                    where el1.Attribute("Name").Value == "OSUserAccount"
                    select el1;
                // If any level is missing, ElementAt(0) throws ArgumentOutOfRangeException before
                // the save, so the file stays unchanged and the exception reaches the caller.
                LvTwo.ElementAt(0).Attribute("Enable").Value = strTemp;

                Hdr.Save(_strFilePath);
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Returns true only for the exact text "Yes". "yes", a missing element or a missing
        /// attribute all give false. A failure in XElement.Load still propagates, because the load
        /// happens outside the try.
        /// </summary>
        public bool GetOSUserAccountEnable()
        {
            bool bre = false;
            XElement Hdr;
            Hdr = XElement.Load(_strFilePath);
            IEnumerable<XElement> Prfs =
                from el1 in Hdr.Elements()
                where ((string)el1.Attribute("Name")).ToLower() == _profilename.ToLower()
                select el1;

            try
            {
                IEnumerable<XElement> LvOne =
                    from el1 in Prfs.ElementAt(0).Elements()
                    where el1.Attribute("Name").Value == "Security"
                    select el1;

                IEnumerable<XElement> LvTwo =
                    from el1 in LvOne.ElementAt(0).Elements()
                    where el1.Attribute("Name").Value == "OSUserAccount"
                    select el1;
                if (LvTwo.ElementAt(0).Attribute("Enable").Value == "Yes")
                    bre = true;
            }
            catch (Exception ex)
            {

            }
            return bre;
        }

        private string BoolToEnableString(bool bRet)
        {
            string strRet = string.Empty;
            if (bRet == true)
                strRet = "Yes";
            else
                strRet = "No";
            return strRet;
        }
        /// <summary>
        /// Any text other than exactly "Yes" becomes false, including the empty string that
        /// GetAttribute returns on failure.
        /// </summary>
        private bool EnableStringToBool(string strEnable)
        {
            if (strEnable == "Yes")
                return true;
            else
                return false;

        }

        /// <summary>
        /// Walks down to the OSUserAccount child whose Name equals strElementNameAttr and
        /// overwrites one of its attributes. For example, ("MinPasswordLen", "Value", "8") gives
        /// Value="8" on that child. The target attribute must already exist, or the null it returns
        /// throws and nothing is saved.
        /// </summary>
        private void SetAttribute(string strElementNameAttr, string strAttrTarget, string strAttrValue)
        {
            XElement Hdr;
            IEnumerable<XElement> Prfs;
            IEnumerable<XElement> LvOne;
            IEnumerable<XElement> LvTwo;
            IEnumerable<XElement> LvThree;


            Hdr = XElement.Load(_strFilePath);
            Prfs =
                from el1 in Hdr.Elements()
                where ((string)el1.Attribute("Name")).ToLower() == _profilename.ToLower()
                select el1;

            try
            {
                LvOne =
                    from el1 in Prfs.ElementAt(0).Elements()
                    where el1.Attribute("Name").Value == "Security"
                    select el1;

                LvTwo =
                    from el1 in LvOne.ElementAt(0).Elements()
                    where el1.Attribute("Name").Value == "OSUserAccount"
                    select el1;

                LvThree =
                    from el1 in LvTwo.ElementAt(0).Elements()
                    where el1.Attribute("Name").Value == strElementNameAttr
                    select el1;

                LvThree.ElementAt(0).Attribute(strAttrTarget).Value = strAttrValue;
                Hdr.Save(_strFilePath);


            }
            catch (Exception ex)
            {
                throw;
            }
        }
        /// <summary>
        /// Mirrors SetAttribute but returns string.Empty when any level or the attribute is
        /// missing, so a missing setting cannot be told apart from an empty stored value.
        /// </summary>
        private string GetAttribute(string strElementNameAttr, string strAttrTarget)
        {
            string strRet = string.Empty;
            XElement Hdr;
            Hdr = XElement.Load(_strFilePath);
            IEnumerable<XElement> Prfs =
                from el1 in Hdr.Elements()
                where ((string)el1.Attribute("Name")).ToLower() == _profilename.ToLower()
                select el1;
            try
            {
                IEnumerable<XElement> LvOne =
                    from el1 in Prfs.ElementAt(0).Elements()
                    where el1.Attribute("Name").Value == "Security"
                    select el1;

                IEnumerable<XElement> LvTwo =
                    from el1 in LvOne.ElementAt(0).Elements()
                    where el1.Attribute("Name").Value == "OSUserAccount"
                    select el1;
                IEnumerable<XElement> LvThree =
                    from el1 in LvTwo.ElementAt(0).Elements()
                    where el1.Attribute("Name").Value == strElementNameAttr
                    select el1;
                strRet = LvThree.ElementAt(0).Attribute(strAttrTarget).Value;
            }
            catch (Exception ex)
            {

            }
            return strRet;

        }

        public void SetPasswordComplexityEnable(bool Enable)
        {
            SetAttribute("Complexity", "Enable", BoolToEnableString(Enable));
        }

        public bool GetPasswordComplexityEnable()
        {
            return EnableStringToBool(GetAttribute("Complexity", "Enable"));
        }

        /// <summary>
        /// Uses the ValueEnable attribute, which is separate from the Enable attribute used on the
        /// same Complexity element by SetPasswordComplexityEnable.
        /// </summary>
        public void SetPasswordComplexity(bool Enable)
        {
            SetAttribute("Complexity", "ValueEnable", BoolToEnableString(Enable));
        }

        public bool GetPasswordComplexity()
        {
            return EnableStringToBool(GetAttribute("Complexity", "ValueEnable"));
        }

        public void SetPasswordAgeEnable(bool Enable)
        {
            SetAttribute("MaxPasswordAge", "Enable", BoolToEnableString(Enable));
        }

        public bool GetPasswordAgeEnable()
        {
            return EnableStringToBool(GetAttribute("MaxPasswordAge", "Enable"));
        }

        /// <summary>
        /// Written with int.ToString, so GetMaxPasswordAge reads the same number back through
        /// Convert.ToInt32.
        /// </summary>
        public void SetMaxPasswordAge(int Age)
        {
            SetAttribute("MaxPasswordAge", "Value", Age.ToString());
        }

        /// <summary>
        /// An empty result from GetAttribute makes Convert.ToInt32 throw FormatException, and text
        /// beyond the int range throws OverflowException. Both become 0, so a missing setting reads
        /// the same as a stored 0.
        /// </summary>
        public int GetMaxPasswordAge()
        {
            int iRet = 0;
            try
            {
                iRet = Convert.ToInt32(GetAttribute("MaxPasswordAge", "Value"));
            }
            catch (Exception ex)
            {
                iRet = 0;
            }
            return iRet;
        }

        /// <summary>
        /// The MinPasswordAge element is addressed only through Value here, with no Enable pair in
        /// this class.
        /// </summary>
        public void SetMinPasswordAge(int Age)
        {
            SetAttribute("MinPasswordAge", "Value", Age.ToString());

        }

        public int GetMinPasswordAge()
        {
            int iRet = 0;
            try
            {
                iRet = Convert.ToInt32(GetAttribute("MinPasswordAge", "Value"));
            }
            catch (Exception ex)
            {
                iRet = 0;
            }
            return iRet;
        }

        public void SetMinPasswordLenEnable(bool Enable)
        {
            SetAttribute("MinPasswordLen", "Enable", BoolToEnableString(Enable));

        }

        public bool GetMinPasswordLenEnable()
        {
            return EnableStringToBool(GetAttribute("MinPasswordLen", "Enable"));
        }

        public void SetMinPasswordLen(int Len)
        {
            SetAttribute("MinPasswordLen", "Value", Len.ToString());
        }

        public int GetMinPasswordLen()
        {
            int iRet = 0;
            try
            {
                iRet = Convert.ToInt32(GetAttribute("MinPasswordLen", "Value"));
            }
            catch (Exception ex)
            {
                iRet = 0;
            }
            return iRet;
        }

        /// <summary>
        /// The lock switch shares the PasswordBadCount element with the bad-count number, using its
        /// Enable attribute rather than its Value.
        /// </summary>
        public void SetPasswordLockEnable(bool Enable)
        {
            SetAttribute("PasswordBadCount", "Enable", BoolToEnableString(Enable));
        }

        public bool GetPasswordLockEnable()
        {
            return EnableStringToBool(GetAttribute("PasswordBadCount", "Enable"));
        }

        public void SetPasswordBadCount(int count)
        {
            SetAttribute("PasswordBadCount", "Value", count.ToString());
        }

        /// <summary>
        /// Same fallback as the other integer getters: missing or non-numeric text gives 0.
        /// </summary>
        public int GetPasswordBadCount()
        {
            int iRet = 0;
            try
            {
                iRet = Convert.ToInt32(GetAttribute("PasswordBadCount", "Value"));
            }
            catch (Exception ex)
            {
                iRet = 0;
            }
            return iRet;
        }

        /// <summary>
        /// Stored as Value on the PasswordDuration element, with no matching Enable flag.
        /// </summary>
        public void SetPasswordDuration(int minutes)
        {
            SetAttribute("PasswordDuration", "Value", minutes.ToString());
        }

        public int GetPasswordDuration()
        {
            int iRet = 0;
            try
            {
                iRet = Convert.ToInt32(GetAttribute("PasswordDuration", "Value"));
            }
            catch (Exception ex)
            {
                iRet = 0;
            }
            return iRet;
        }

        #endregion
    }
}
