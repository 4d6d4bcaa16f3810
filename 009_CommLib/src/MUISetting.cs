/*
 * Looks up UI text by key in an XML string table embedded in this assembly, which is parsed once
 * into a shared dictionary on the first lookup.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml.Linq;

namespace CommLib
{
    /// <summary>
    /// The UI's text by key, from the string table shipped in this assembly (MUIString.xml).
    /// </summary>
    public static class MUISetting
    {
        private const string _ResourceName = "CommLib.MUIString.xml";
        private static readonly object _SyncObject = new object();
        private static Dictionary<string, string> _Strings;

        /// <summary>The text of a key; a key the table lacks throws KeyNotFoundException.</summary>
        public static string GetMUIString(string key)
        {
            string text;
            if (!GetStrings().TryGetValue(key, out text))
            {
                throw new KeyNotFoundException(string.Format("MUISetting: no UI text for key \"{0}\"", key));
            }
            return text;
        }

        private static Dictionary<string, string> GetStrings()
        {
            // Every call takes the lock, so threads racing on the first lookup parse the resource
            // only once.
            lock (_SyncObject)
            {
                if (_Strings == null)
                {
                    Dictionary<string, string> strings = new Dictionary<string, string>();
                    using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(_ResourceName))
                    {
                        foreach (XElement element in XDocument.Load(stream).Root.Elements("String"))
                        {
                            // The indexer, unlike Add, lets a repeated Key overwrite, so the last
                            // String element wins; an element without a Key attribute gives a null
                            // key, which throws.
                            strings[(string)element.Attribute("Key")] = element.Value;
                        }
                    }
                    // Assigned only after the whole table is read, so a load that throws leaves
                    // _Strings null and the next call tries again.
                    _Strings = strings;
                }
                return _Strings;
            }
        }
    }
}
