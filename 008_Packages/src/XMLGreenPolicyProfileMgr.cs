using System;
using System.Linq;
using System.Xml.Linq;


namespace SysPfMgr
{
    /// <summary>
    /// Reads and writes power-policy settings kept as attributes in an XML file, under one named
    /// profile element that sits directly below the root. Every call loads the file from disk
    /// again, and every setter saves the whole file back, so nothing is cached between calls. Edits
    /// made to the file elsewhere are seen on the next call.
    /// </summary>
    public class XMLGreenPolicyProfileMgr : IGreenPolicyProfileMgr
    {
        /// <summary>
        /// Path passed to XElement.Load and XElement.Save in every method. It is read on each call,
        /// so the file must exist and parse at that moment.
        /// </summary>
        string _strFilePath;
        /// <summary>
        /// Matched against each root child's Name attribute after both sides are lowercased, so
        /// "Balanced" and "BALANCED" pick the same profile.
        /// </summary>
        string _profilename;
       
        public XMLGreenPolicyProfileMgr(string strFilePath, string ProfileName)
        {
            _strFilePath = strFilePath;
            _profilename = ProfileName;
        }
        /// <summary>
        /// Sets the Enable attribute of the profile's first child named "Green" to "Yes" or "No".
        /// Any lookup failure is rethrown, and the file is not saved in that case.
        /// </summary>
        public void SetGreenEnable(bool Enable)
        {

            // Load sits outside the try, so a missing or malformed file throws straight to the
            // caller, in this method and in every getter below.
            XElement xdoc = XElement.Load(_strFilePath);
            // This query is deferred, so it only runs at ElementAt(0) inside the try. Each root
            // child reached while searching must carry a Name attribute, or reading .Value on the
            // null attribute throws there.
            var em = from e1 in xdoc.Elements()
                     where e1.Attribute("Name").Value.ToLower() == _profilename.ToLower()
                     select e1;

            string str = string.Empty;
            if (Enable == true)
            {
                str = "Yes";
            }
            else
            {
                str = "No";
            }

            try
            {
                // ElementAt(0) uses only the first matching profile, and any later ones with the
                // same name are ignored. If no profile matches, it throws
                // ArgumentOutOfRangeException. The match on "Green" is exact and case-sensitive,
                // unlike the profile match.
                var e2 = from s1 in em.ElementAt(0).Elements()
                         where s1.Attribute("Name").Value == "Green"
                         select s1;

                // If the Green element has no Enable attribute, Attribute returns null and the
                // assignment throws. The change then stays in memory only, because Save below is
                // skipped.
                e2.ElementAt(0).Attribute("Enable").Value = str;

                // Save rewrites the whole file from the loaded tree, so whitespace from the
                // original layout is not kept. Only the one attribute value differs in content.
                xdoc.Save(_strFilePath);
            }
            catch (Exception ex)
            {
                // A bare throw passes the original exception and stack trace on to the caller.
                throw;
            }

        }

        /// <summary>
        /// Returns true only when the Enable value is exactly "Yes". A value such as "yes", a
        /// missing element or a missing attribute all give false, so false does not tell "disabled"
        /// apart from "not found".
        /// </summary>
        public bool GetGreenEnable()
        {
            bool getBool = false;
            XElement xdoc = XElement.Load(_strFilePath);
            var em = from e1 in xdoc.Elements()
                     where e1.Attribute("Name").Value.ToLower() == _profilename.ToLower()
                     select e1;
            // Unlike the setters, getters swallow every lookup failure inside this try and return
            // the default. Errors from loading the file still propagate.
            try
            {
                var e2 = from s1 in em.ElementAt(0).Elements()
                         where s1.Attribute("Name").Value == "Green"
                         select s1;
                if (e2.ElementAt(0).Attribute("Enable").Value == "Yes")
                {
                    getBool = true;
                }
            }
            catch (Exception ex)
            {
            }

            return getBool;
        }
        /// <summary>
        /// Writes the decimal text of Minutes into the Value attribute of the DimDisplayOnBattery
        /// setting under the profile's Green element. Negative numbers and zero are written as
        /// given, for example -5 becomes "-5".
        /// </summary>
        public void SetDimDisplayOnBattery(int Minutes)
        {

            XElement xdoc = XElement.Load(_strFilePath);
            var em = from e1 in xdoc.Elements()
                     where e1.Attribute("Name").Value.ToLower() == _profilename.ToLower()
                     select e1;

            try
            {
                var e2 = from s1 in em.ElementAt(0).Elements()
                         where s1.Attribute("Name").Value == "Green"
                         select s1;
                // Elements() on the sequence e2 gathers the children of every matching Green
                // element in document order. If the first Green lacks this setting, a matching
                // setting under a later Green is the one picked.
                var e3 = from s2 in e2.Elements()
                         where s2.Attribute("Name").Value == "DimDisplayOnBattery"
                         select s2;

                // Only the first matching setting element is changed. A missing match or a missing
                // Value attribute throws here and is rethrown below without saving.
                e3.ElementAt(0).Attribute("Value").Value = Minutes.ToString();

                xdoc.Save(_strFilePath);
            }
            catch (Exception ex)
            {
                throw;

            }

        }

        /// <summary>
        /// Returns the stored DimDisplayOnBattery value, or 0 if anything in the lookup or parse
        /// fails. A stored "0" and a failure therefore look the same to the caller.
        /// </summary>
        public int GetDimDisplayOnBattery()
        {
            int retValue = 0;

            XElement xdoc = XElement.Load(_strFilePath);
            var em = from e1 in xdoc.Elements()
                     where e1.Attribute("Name").Value.ToLower() == _profilename.ToLower()
                     select e1;
            try
            {
                var e2 = from s1 in em.ElementAt(0).Elements()
                         where s1.Attribute("Name").Value == "Green"
                         select s1;
                var e3 = from s2 in e2.Elements()
                         where s2.Attribute("Name").Value == "DimDisplayOnBattery"
                         select s2;

                // Convert.ToInt32 throws FormatException for "" or non-numeric text and
                // OverflowException for text beyond the int range, for example "3000000000". Both
                // are caught, leaving retValue at 0.
                retValue = Convert.ToInt32(e3.ElementAt(0).Attribute("Value").Value);
            }
            catch (Exception ex)
            {
            }

            return retValue;
        }

        /// <summary>
        /// Same write path as SetDimDisplayOnBattery, but it targets the setting named
        /// DimDisplayPluggedIn.
        /// </summary>
        public void SetDimDisplayPluggedIn(int Minutes)
        {
            XElement xdoc = XElement.Load(_strFilePath);
            var em = from e1 in xdoc.Elements()
                     where e1.Attribute("Name").Value.ToLower() == _profilename.ToLower()
                     select e1;

            try
            {
                var e2 = from s1 in em.ElementAt(0).Elements()
                         where s1.Attribute("Name").Value == "Green"
                         select s1;
                var e3 = from s2 in e2.Elements()
                         where s2.Attribute("Name").Value == "DimDisplayPluggedIn"
                         select s2;

                e3.ElementAt(0).Attribute("Value").Value = Minutes.ToString();

                xdoc.Save(_strFilePath);
            }
            catch (Exception ex)
            {
                throw;

            }

        }

        /// <summary>
        /// Same read path and 0 fallback as GetDimDisplayOnBattery, for the setting named
        /// DimDisplayPluggedIn.
        /// </summary>
        public int GetDimDisplayPluggedIn()
        {
            int retValue = 0;

            XElement xdoc = XElement.Load(_strFilePath);
            var em = from e1 in xdoc.Elements()
                     where e1.Attribute("Name").Value.ToLower() == _profilename.ToLower()
                     select e1;
            try
            {
                var e2 = from s1 in em.ElementAt(0).Elements()
                         where s1.Attribute("Name").Value == "Green"
                         select s1;
                var e3 = from s2 in e2.Elements()
                         where s2.Attribute("Name").Value == "DimDisplayPluggedIn"
                         select s2;

                retValue = Convert.ToInt32(e3.ElementAt(0).Attribute("Value").Value);
            }
            catch (Exception ex)
            {
            }

            return retValue;
        }

        /// <summary>
        /// Writes the TurnOffDisplayOnBattery setting, following the same steps and failure rules
        /// as the other setters.
        /// </summary>
        public void SetTurnOffDisplayOnBattery(int Minutes)
        {

            XElement xdoc = XElement.Load(_strFilePath);
            var em = from e1 in xdoc.Elements()
                     where e1.Attribute("Name").Value.ToLower() == _profilename.ToLower()
                     select e1;

            try
            {
                var e2 = from s1 in em.ElementAt(0).Elements()
                         where s1.Attribute("Name").Value == "Green"
                         select s1;
                var e3 = from s2 in e2.Elements()
                         where s2.Attribute("Name").Value == "TurnOffDisplayOnBattery"
                         select s2;

                e3.ElementAt(0).Attribute("Value").Value = Minutes.ToString();

                xdoc.Save(_strFilePath);
            }
            catch (Exception ex)
            {
                throw;
            }

        }

        /// <summary>
        /// Reads TurnOffDisplayOnBattery. Any lookup or parse failure gives 0.
        /// </summary>
        public int GetTurnOffDisplayOnBattery()
        {
            int retValue = 0;

            XElement xdoc = XElement.Load(_strFilePath);
            var em = from e1 in xdoc.Elements()
                     where e1.Attribute("Name").Value.ToLower() == _profilename.ToLower()
                     select e1;
            try
            {
                var e2 = from s1 in em.ElementAt(0).Elements()
                         where s1.Attribute("Name").Value == "Green"
                         select s1;
                var e3 = from s2 in e2.Elements()
                         where s2.Attribute("Name").Value == "TurnOffDisplayOnBattery"
                         select s2;

                retValue = Convert.ToInt32(e3.ElementAt(0).Attribute("Value").Value);
            }
            catch (Exception ex)
            {
            }

            return retValue;
        }

        /// <summary>
        /// Writes the TurnOffDisplayPluggedIn setting. It throws, without saving, if the profile,
        /// Green element, setting or Value attribute is missing.
        /// </summary>
        public void SetTurnOffDisplayPluggedIn(int Minutes)
        {
            XElement xdoc = XElement.Load(_strFilePath);
            var em = from e1 in xdoc.Elements()
                     where e1.Attribute("Name").Value.ToLower() == _profilename.ToLower()
                     select e1;

            try
            {
                var e2 = from s1 in em.ElementAt(0).Elements()
                         where s1.Attribute("Name").Value == "Green"
                         select s1;
                var e3 = from s2 in e2.Elements()
                         where s2.Attribute("Name").Value == "TurnOffDisplayPluggedIn"
                         select s2;

                e3.ElementAt(0).Attribute("Value").Value = Minutes.ToString();

                xdoc.Save(_strFilePath);
            }
            catch (Exception ex)
            {
                throw;

            }

        }

        /// <summary>
        /// Reads TurnOffDisplayPluggedIn. Any lookup or parse failure gives 0.
        /// </summary>
        public int GetTurnOffDisplayPluggedIn()
        {
            int retValue = 0;

            XElement xdoc = XElement.Load(_strFilePath);
            var em = from e1 in xdoc.Elements()
                     where e1.Attribute("Name").Value.ToLower() == _profilename.ToLower()
                     select e1;
            try
            {
                var e2 = from s1 in em.ElementAt(0).Elements()
                         where s1.Attribute("Name").Value == "Green"
                         select s1;
                var e3 = from s2 in e2.Elements()
                         where s2.Attribute("Name").Value == "TurnOffDisplayPluggedIn"
                         select s2;

                retValue = Convert.ToInt32(e3.ElementAt(0).Attribute("Value").Value);
            }
            catch (Exception ex)
            {
            }

            return retValue;
        }

        /// <summary>
        /// Writes the setting element named SleepOnBattery. The XML key leaves out the word
        /// "Computer" that appears in this method's name.
        /// </summary>
        public void SetComputerSleepOnBattery(int Minutes)
        {

            XElement xdoc = XElement.Load(_strFilePath);
            var em = from e1 in xdoc.Elements()
                     where e1.Attribute("Name").Value.ToLower() == _profilename.ToLower()
                     select e1;

            try
            {
                var e2 = from s1 in em.ElementAt(0).Elements()
                         where s1.Attribute("Name").Value == "Green"
                         select s1;
                // The key must be spelled exactly as it is in the file. Changing it here without
                // changing it in GetComputerSleepOnBattery would make the getter return 0.
                var e3 = from s2 in e2.Elements()
                         where s2.Attribute("Name").Value == "SleepOnBattery"
                         select s2;

                e3.ElementAt(0).Attribute("Value").Value = Minutes.ToString();

                xdoc.Save(_strFilePath);
            }
            catch (Exception ex)
            {
                throw;

            }

        }

        /// <summary>
        /// Reads the SleepOnBattery setting written by SetComputerSleepOnBattery. Any lookup or
        /// parse failure gives 0.
        /// </summary>
        public int GetComputerSleepOnBattery()
        {
            int retValue = 0;

            XElement xdoc = XElement.Load(_strFilePath);
            var em = from e1 in xdoc.Elements()
                     where e1.Attribute("Name").Value.ToLower() == _profilename.ToLower()
                     select e1;
            try
            {
                var e2 = from s1 in em.ElementAt(0).Elements()
                         where s1.Attribute("Name").Value == "Green"
                         select s1;
                var e3 = from s2 in e2.Elements()
                         where s2.Attribute("Name").Value == "SleepOnBattery"
                         select s2;

                retValue = Convert.ToInt32(e3.ElementAt(0).Attribute("Value").Value);
            }
            catch (Exception ex)
            {
            }

            return retValue;
        }

        /// <summary>
        /// Writes the setting element named SleepPluggedIn, the XML key for this method, using the
        /// same rethrow-on-failure behaviour as the other setters.
        /// </summary>
        public void SetComputerSleepPluggedIn(int Minutes)
        {
            XElement xdoc = XElement.Load(_strFilePath);
            var em = from e1 in xdoc.Elements()
                     where e1.Attribute("Name").Value.ToLower() == _profilename.ToLower()
                     select e1;

            try
            {
                var e2 = from s1 in em.ElementAt(0).Elements()
                         where s1.Attribute("Name").Value == "Green"
                         select s1;
                // This key is shared with GetComputerSleepPluggedIn, and the two must stay in
                // sync.
                var e3 = from s2 in e2.Elements()
                         where s2.Attribute("Name").Value == "SleepPluggedIn"
                         select s2;

                e3.ElementAt(0).Attribute("Value").Value = Minutes.ToString();

                xdoc.Save(_strFilePath);
            }
            catch (Exception ex)
            {
                throw;

            }

        }

        /// <summary>
        /// Reads SleepPluggedIn. Any lookup or parse failure gives 0.
        /// </summary>
        public int GetComputerSleepPluggedIn()
        {
            int retValue = 0;

            XElement xdoc = XElement.Load(_strFilePath);
            var em = from e1 in xdoc.Elements()
                     where e1.Attribute("Name").Value.ToLower() == _profilename.ToLower()
                     select e1;
            try
            {
                var e2 = from s1 in em.ElementAt(0).Elements()
                         where s1.Attribute("Name").Value == "Green"
                         select s1;
                var e3 = from s2 in e2.Elements()
                         where s2.Attribute("Name").Value == "SleepPluggedIn"
                         select s2;

                retValue = Convert.ToInt32(e3.ElementAt(0).Attribute("Value").Value);
            }
            catch (Exception ex)
            {
            }

            return retValue;
        }
    }
}
