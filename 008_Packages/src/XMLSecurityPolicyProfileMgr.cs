/*
 * Reads and writes a single Yes/No Security switch in one named profile of an XML file. Each call
 * loads the file, finds the top-level element whose Name matches the profile ignoring case, then
 * its child named "Security", and reads or sets that child's Enable attribute. The setter saves
 * the whole tree back.
 */
using System;
using System.Linq;
using System.Xml.Linq;

namespace SysPfMgr
{
    /// <summary>
    /// XMLSecurityPolicyProfileMgr
    /// </summary>
    public class XMLSecurityPolicyProfileMgr : ISecurityPolicyProfileMgr 
    {
        /// <summary>
        /// Set once by the constructor; each call reopens this path instead of keeping a loaded
        /// tree.
        /// </summary>
        private string _strFilePath;
        private string _profilename;

        #region Init Object

        /// <summary>
        /// XMLSecurityPolicyProfileMgr
        /// </summary>
        public XMLSecurityPolicyProfileMgr(string strFilePath , string ProfileName)
        {
            _strFilePath = strFilePath;
            _profilename = ProfileName;
        }

        #endregion

        #region ISecurityPolicyProfileMgr Members

        /// <summary>
        /// SetSecurityEnable
        /// </summary>
        public void SetSecurityEnable(bool Enable)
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
                // ElementAt(0) picks the first "Security" child. If there is none, it throws, the
                // catch rethrows, and nothing is saved.
                var per = from Setting in securities.ElementAt(0).Elements()
                          where Setting.Attribute("Name").Value == "Security"   
                          select Setting;
                
                // Attribute returns null when Enable is absent, so this line throws instead of
                // adding the attribute.
                per.ElementAt(0).Attribute("Enable").Value = strBoolenable;
                
                root.Save(this._strFilePath);

            }
            catch (Exception e)
            {
                throw;
            }
        }       

        /// <summary>
        /// GetSecurityEnable
        /// </summary>
        public bool GetSecurityEnable()
        {
            bool bRet = false;
            // 讀取XML
            XElement root = XElement.Load(this._strFilePath);

            var securities = from sctry in root.Elements()
                             where sctry.Attribute("Name").Value.ToLower() == this._profilename.ToLower()
                             select sctry;

            // Any failure in the lookup is caught and leaves bRet false; only the exact text "Yes"
            // returns true.
            try
            {
                var per = from Setting in securities.ElementAt(0).Elements()
                          where Setting.Attribute("Name").Value == "Security"
                          select Setting;

                string strTemp = per.ElementAt(0).Attribute("Enable").Value;
                if (strTemp == "Yes")
                    bRet = true;
            }
            catch (Exception e)
            {
            }

            return bRet;
        }

        #endregion

    }

}
