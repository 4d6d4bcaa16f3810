/*
 * Keeps the license keys and per-key quotas of every software in one SWLicense.xml in the given
 * folder. Each instance works on the Software element whose Name matches its own, ignoring case.
 * Every call reloads the file from disk under one static lock, so nothing is cached between calls.
 * Every write goes through Update, which finds or creates the element, applies a change, drops the
 * element if no License child is left, and saves the whole document. Key and owner matches are
 * exact, case-sensitive comparisons.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace SWLicMgr
{
    /// <summary>
    /// License keys of one software (key, owner = agent UUID, due date) and the quota of each key,
    /// kept with those of all software in [path]\SWLicense.xml:
    /// &lt;SWLicenses&gt;&lt;Software Name=".."&gt;&lt;Quota Key=".." Value=".."/&gt;&lt;License Key=".." Owner=".." DueDate="yyyyMMddHHmmss"/&gt;..
    /// </summary>
    public class XMLSWLicense : ISWLicense
    {
        private const string FileName = "SWLicense.xml";
        private const string DateFormat = "yyyyMMddHHmmss";
        /// <summary>
        /// Because it is static, it serializes every instance and the static Gets, but only within
        /// this process; it does nothing against another process writing the same file.
        /// </summary>
        private static readonly object _lock = new object();

        private string _strPath;
        private string _strSWName;

        public XMLSWLicense(string strPath, string strSWName)
        {
            _strPath = strPath;
            _strSWName = strSWName;
        }

        /// <summary>
        /// Names of the software that have license keys
        /// </summary>
        public static void Gets(string strPath, ref List<string> listSWName)
        {
            // Names are appended to the caller's list, which is not cleared, and repeats are not
            // removed; a missing file adds no names.
            lock (_lock)
            {
                foreach (XElement xSW in Load(strPath).Root.Elements("Software"))
                {
                    listSWName.Add((string)xSW.Attribute("Name"));
                }
            }
        }

        #region Insert
        public void Insert(LicenseKey licKey)
        {
            // There is no duplicate check, so inserting the same key and owner twice leaves two
            // License elements.
            Update(xSW => xSW.Add(ToElement(licKey)));
        }

        public void Insert(ref List<LicenseKey> listLicKey)
        {
            // A lambda cannot capture a ref parameter, so the list is copied to a local first; the
            // whole list is then written with one load and one save.
            List<LicenseKey> list = listLicKey;
            Update(xSW => list.ForEach(k => xSW.Add(ToElement(k))));
        }

        public void InsertIfNotExist(LicenseKey licKey)
        {
            Update(xSW => AddIfNotExist(xSW, licKey));
        }

        public void InsertIfNotExist(ref List<LicenseKey> listLicKey)
        {
            List<LicenseKey> list = listLicKey;
            Update(xSW => list.ForEach(k => AddIfNotExist(xSW, k)));
        }

        /// <summary>
        /// Give the key to its owner: the owner's other keys of this software are taken back
        /// </summary>
        public void AssignKey(LicenseKey licKey)
        {
            Update(xSW =>
            {
                // Removes the owner's License elements for any key, so an owner holding keys A and
                // B who is assigned C ends up with only C.
                Licenses(xSW).Where(x => (string)x.Attribute("Owner") == licKey.Owner).Remove();
                xSW.Add(ToElement(licKey));
            });
        }

        /// <summary>
        /// The given keys (all one key) get exactly the given owners
        /// </summary>
        public bool ReplaceUsersBelongedOneKey(ref List<LicenseKey> listLicKey)
        {
            if (listLicKey.Count == 0)
            {
                return false;
            }
            // The first entry sets the key, and a single entry with a different key rejects the
            // whole list before anything is written.
            string strKey = listLicKey[0].LicKey;
            if (listLicKey.Exists(k => k.LicKey != strKey))
            {
                return false;
            }
            List<LicenseKey> list = listLicKey;
            Update(xSW =>
            {
                // Only License elements are removed; the key's Quota element stays.
                Licenses(xSW).Where(x => (string)x.Attribute("Key") == strKey).Remove();
                list.ForEach(k => xSW.Add(ToElement(k)));
            });
            return true;
        }
        #endregion

        #region Remove
        public void Remove(LicenseKey licKey)
        {
            Update(xSW => Licenses(xSW).Where(x => (string)x.Attribute("Key") == licKey.LicKey && (string)x.Attribute("Owner") == licKey.Owner).Remove());
        }

        public void Remove(ref List<LicenseKey> listLicKey)
        {
            // Each item runs its own Update, so the file is loaded and saved once per entry.
            foreach (LicenseKey key in listLicKey)
            {
                Remove(key);
            }
        }

        public void Remove(string strOwner)
        {
            Update(xSW => Licenses(xSW).Where(x => (string)x.Attribute("Owner") == strOwner).Remove());
        }

        public void Remove(ref List<string> listOwner)
        {
            foreach (string strOwner in listOwner)
            {
                Remove(strOwner);
            }
        }

        /// <summary>
        /// Remove all keys of this software
        /// </summary>
        public void Remove()
        {
            // Quota elements are removed too, and Update then drops the emptied Software element.
            Update(xSW => xSW.Elements().Remove());
        }

        /// <summary>
        /// Remove a key from all its owners, with its quota
        /// </summary>
        public void RemoveSpecifiedKey(string strKey)
        {
            // Matches any child that has this Key attribute, so the key's Quota element is removed
            // along with its License elements.
            Update(xSW => xSW.Elements().Where(x => (string)x.Attribute("Key") == strKey).Remove());
        }
        #endregion

        #region Get
        public void Gets(ref List<LicenseKey> listLicKey)
        {
            // Appends to the caller's list; if the software has no element, nothing is added.
            listLicKey.AddRange(Read(x => true));
        }

        public void GetOwnersByLicKey(string strLicKey, ref List<LicenseKey> listLicKey)
        {
            listLicKey.AddRange(Read(x => (string)x.Attribute("Key") == strLicKey));
        }

        public void GetLicKeyByOwner(string strOwner, ref LicenseKey licKey)
        {
            // Takes the first match in document order; licKey keeps its value when the owner has
            // no key.
            LicenseKey found = Read(x => (string)x.Attribute("Owner") == strOwner).FirstOrDefault();
            if (found != null)
            {
                licKey = found;
            }
        }
        #endregion

        #region Quota
        public void SetQuotaOfKey(string strKey, int quota)
        {
            Update(xSW =>
            {
                xSW.Elements("Quota").Where(x => (string)x.Attribute("Key") == strKey).Remove();
                // Any existing Quota for the key is replaced, and the new one is placed first
                // among the software's children.
                xSW.AddFirst(new XElement("Quota", new XAttribute("Key", strKey), new XAttribute("Value", quota)));
            });
        }

        public int GetQuotaOfKey(string strKey)
        {
            lock (_lock)
            {
                XElement xSW = FindSoftware(Load(_strPath));
                XElement xQuota = xSW == null ? null : xSW.Elements("Quota").FirstOrDefault(x => (string)x.Attribute("Key") == strKey);
                // Returns 0 when the software or its Quota is absent; a Value that is not an
                // integer makes the cast throw.
                return xQuota == null ? 0 : (int)xQuota.Attribute("Value");
            }
        }
        #endregion

        #region File
        private List<LicenseKey> Read(Func<XElement, bool> match)
        {
            lock (_lock)
            {
                XElement xSW = FindSoftware(Load(_strPath));
                if (xSW == null)
                {
                    return new List<LicenseKey>();
                }
                // DueDate must be exactly 14 digits in yyyyMMddHHmmss form; a missing or
                // differently shaped value makes ParseExact throw, and the exception leaves this
                // method.
                return Licenses(xSW).Where(match).Select(x => new LicenseKey((string)x.Attribute("Key"), (string)x.Attribute("Owner"),
                    DateTime.ParseExact((string)x.Attribute("DueDate"), DateFormat, DateTimeFormatInfo.InvariantInfo))).ToList();
            }
        }

        /// <summary>
        /// Change this software's element and save; a software left without keys is dropped from the file
        /// </summary>
        private void Update(Action<XElement> change)
        {
            lock (_lock)
            {
                XDocument doc = Load(_strPath);
                XElement xSW = FindSoftware(doc);
                if (xSW == null)
                {
                    // A software not yet in the file is created here, so inserts need no prior
                    // setup.
                    xSW = new XElement("Software", new XAttribute("Name", _strSWName));
                    doc.Root.Add(xSW);
                }
                change(xSW);
                // Only License children are counted, so an element holding just Quota entries is
                // removed as well.
                if (!Licenses(xSW).Any())
                {
                    xSW.Remove();
                }
                doc.Save(_strPath + "\\" + FileName);
            }
        }

        private XElement FindSoftware(XDocument doc)
        {
            // Only the first Software element with a matching name is used.
            return doc.Root.Elements("Software").FirstOrDefault(x => string.Equals((string)x.Attribute("Name"), _strSWName, StringComparison.OrdinalIgnoreCase));
        }

        private static IEnumerable<XElement> Licenses(XElement xSW)
        {
            return xSW.Elements("License");
        }

        private static void AddIfNotExist(XElement xSW, LicenseKey licKey)
        {
            if (!Licenses(xSW).Any(x => (string)x.Attribute("Key") == licKey.LicKey && (string)x.Attribute("Owner") == licKey.Owner))
            {
                xSW.Add(ToElement(licKey));
            }
        }

        private static XElement ToElement(LicenseKey licKey)
        {
            // A null key or owner is written as an empty attribute, and the due date uses the
            // invariant culture so the text matches DateFormat.
            return new XElement("License", new XAttribute("Key", licKey.LicKey ?? string.Empty), new XAttribute("Owner", licKey.Owner ?? string.Empty),
                                new XAttribute("DueDate", licKey.DueDate.ToString(DateFormat, DateTimeFormatInfo.InvariantInfo)));
        }

        private static XDocument Load(string strPath)
        {
            string strFile = strPath + "\\" + FileName;
            if (!File.Exists(strFile))
            {
                // A missing file becomes an empty in-memory root, which is written only when an
                // Update saves it.
                return new XDocument(new XElement("SWLicenses"));
            }
            // Malformed XML makes XDocument.Load throw, and the exception is not caught here.
            return XDocument.Load(strFile);
        }
        #endregion
    }
}
