/*
 * Writes an asset inventory record (software, hotfixes, system configuration, hardware,
 * diagnostics and software deployment results) to an XML file and reads such a file back into the
 * same object model. SaveAssetInfo builds a single Asset root holding Category elements, each
 * tagged by a Type attribute and holding Item elements whose values are stored as attributes; the
 * Hardware category nests one more level of typed Item groups. ReadAssetInfo looks up those same
 * Category and Item Type strings and appends rebuilt dBAccess objects to the caller's AssetInfo,
 * so every literal name used by the writer must match the reader exactly. Both methods build the
 * file name the same way from a directory and base name, and both report failure as false instead
 * of letting exceptions escape their main body. Only the reader writes to the shared log.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AssColEng;
using System.Xml;
using System.Xml.Linq;
using System.IO;
using System.Security.AccessControl;
using LogMgr;
using System.Globalization;
using dBAccess;

namespace XMLParser
{
    /// <summary>
    /// Holds no state besides the log, and each call builds or loads its own document, so one
    /// instance can be used for any number of saves and reads.
    /// </summary>
    public class XMLParserEng
    {
        /// <summary>
        /// Receives the start, end, missing-file and exception entries written by ReadAssetInfo;
        /// SaveAssetInfo never writes to it.
        /// </summary>
        protected Log _log;
        
        public XMLParserEng(bool bConsole)
        {
            // Every instance logs to the file named XMLParser.txt, with bConsole handed to Log
            // unchanged.
            _log = new Log("XMLParser.txt", bConsole);
        }
        
        /// <summary>
        /// Serializes _ass to path\file.xml and returns true only when the document is saved and
        /// the access-rule step has either succeeded or been skipped as unsupported. _ass, its
        /// Hardware and SysConfiguration, and every collection it holds must be non-null; a null
        /// one throws inside the try and the method returns false. A failure after the file is
        /// created can leave an empty file on disk.
        /// </summary>
        public bool SaveAssetInfo(string path, string file, AssColEng.AssetInfo _ass)
        {
            // Starts false so that only a run that reaches the end of the try block reports
            // success.
            bool rtn = false;
            try
            {
                // The separator is a literal backslash, so path "out" and file "host1" give
                // "out\host1.xml"; ReadAssetInfo builds the name the same way and therefore finds
                // this file.
                string targrt = path + "\\" + file + ".xml";

                // Creates the file, or truncates an existing one, and closes the handle right away
                // so the later Save can open it; a missing directory or a denied write throws here
                // and the method returns false.
                File.Create(targrt).Close();

                // Each installed software entry becomes an Item with Name, Version, Date and
                // Publisher attributes, the four names the reader looks up under the "Sofeware"
                // category.
                List<XElement> sw = new List<XElement>();
                foreach (Software i in _ass.Softwares)
                {
                    // XAttribute throws ArgumentNullException on a null value, so every null field
                    // is swapped for an empty string first; because the loop assigns to fields of
                    // the items themselves, these replacements stay on the caller's objects after
                    // the call.
                    if (i.date == null) { i.date = String.Empty; }
                    if (i.name == null) { i.name = String.Empty; }
                    if (i.publisher == null) { i.publisher = String.Empty; }
                    if (i.version == null) { i.version = String.Empty; }
                    sw.Add(new XElement("Item",
                                                    new XAttribute("Name", i.name),
                                                    new XAttribute("Version", i.version),
                                                    new XAttribute("Date", i.date),
                                                    new XAttribute("Publisher", i.publisher)
                                                    ));
                }

                // Hotfix items carry Description, ID, Date and Publisher, and the reader requires
                // all four on every item.
                List<XElement> hotfixl = new List<XElement>();

                foreach (Hotfix i in _ass.Hotfixs)
                {
                    if (i.date == null) { i.date = String.Empty; }
                    if (i.description == null) { i.description = String.Empty; }
                    if (i.id == null) { i.id = String.Empty; }
                    if (i.kbnumber == null) { i.kbnumber = String.Empty; }
                    if (i.publisher == null) { i.publisher = String.Empty; }

                    hotfixl.Add(new XElement("Item",
                                                new XAttribute("Description", i.description),
                                                new XAttribute("ID", i.id),
                                                new XAttribute("Date", i.date),
                                                new XAttribute("Publisher", i.publisher)
                                                ));
                }

                // CPU items store the ID field under CPUID and the type field under CPUType; the
                // reader uses these attribute names when it rebuilds the CPU list.
                List<XElement> cpul = new List<XElement>();

                foreach (CPU i in _ass.Hardware.cpus)
                {
                    if (i.ID == null) { i.ID = String.Empty; }
                    if (i.manufacturer == null) { i.manufacturer = String.Empty; }
                    if (i.maxclockspeed == null) { i.maxclockspeed = String.Empty; }
                    if (i.name == null) { i.name = String.Empty; }
                    if (i.numberofcores == null) { i.numberofcores = String.Empty; }
                    if (i.numberoflogicalprocessores == null) { i.numberoflogicalprocessores = String.Empty; }
                    if (i.type == null) { i.type = String.Empty; }

                    cpul.Add(new XElement("Item",
                                                    new XAttribute("Name", i.name),
                                                    new XAttribute("CPUID", i.ID),
                                                    new XAttribute("CPUType", i.type),
                                                    new XAttribute("Manufacturer", i.manufacturer),
                                                    new XAttribute("Maxclockspeed", i.maxclockspeed),
                                                    new XAttribute("Numberofcores", i.numberofcores),
                                                    new XAttribute("Numberoflogicalprocessores", i.numberoflogicalprocessores)
                                                        ));
                }

                // RAM items carry Capacity, PartNumber, SerialNumber and Speed, all four required
                // by the reader.
                List<XElement> raml = new List<XElement>();

                foreach (RAM i in _ass.Hardware.rams)
                {
                    if (i.capacity == null) { i.capacity = String.Empty; }
                    if (i.partNumber == null) { i.partNumber = String.Empty; }
                    if (i.serialNumber == null) { i.serialNumber = String.Empty; }
                    if (i.speed == null) { i.speed = String.Empty; }

                    raml.Add(new XElement("Item",
                                                    new XAttribute("Capacity", i.capacity),
                                                    new XAttribute("PartNumber", i.partNumber),
                                                    new XAttribute("SerialNumber", i.serialNumber),
                                                    new XAttribute("Speed", i.speed)
                                                    ));
                }

                // The attribute name "Adaptercompatiblity" is spelled exactly as the reader looks
                // it up, so the two must change together.
                List<XElement> vgal = new List<XElement>();

                foreach (VGA i in _ass.Hardware.vgas)
                {
                    if (i.adaptercompatibility == null) { i.adaptercompatibility = String.Empty; }
                    if (i.adapterram == null) { i.adapterram = String.Empty; }
                    if (i.name == null) { i.name = String.Empty; }

                    vgal.Add(new XElement("Item",
                                                    new XAttribute("Name", i.name),
                                                    new XAttribute("Adapterram", i.adapterram),
                                                    new XAttribute("Adaptercompatiblity", i.adaptercompatibility)
                                                    ));
                }

                // The HDD caption is written under the Name attribute, which is the name the
                // reader maps back.
                List<XElement> hddl = new List<XElement>();
                foreach (HDD i in _ass.Hardware.hdds)
                {
                    if (i.caption == null) { i.caption = String.Empty; }
                    if (i.interfacetype == null) { i.interfacetype = String.Empty; }
                    if (i.serialNumber == null) { i.serialNumber = String.Empty; }
                    if (i.size == null) { i.size = String.Empty; }

                    hddl.Add(new XElement("Item",
                                                    new XAttribute("Name", i.caption),
                                                    new XAttribute("Size", i.size),
                                                    new XAttribute("SerialNumber", i.serialNumber),
                                                    new XAttribute("Interfacetype", i.interfacetype)
                                                        ));
                }

                // The media type goes into the item's own Type attribute; the reader reads it back
                // from this inner Item, not from the enclosing group's Type.
                List<XElement> oddl = new List<XElement>();
                foreach (ODD i in _ass.Hardware.odds)
                {
                    if (i.mediatype == null) { i.mediatype = String.Empty; }
                    if (i.name == null) { i.name = String.Empty; }
                    if (i.serialNumber == null) { i.serialNumber = String.Empty; }

                    oddl.Add(new XElement("Item",
                                                    new XAttribute("Name", i.name),
                                                    new XAttribute("SerialNumber", i.serialNumber),
                                                    new XAttribute("Type", i.mediatype)
                                                        ));
                }
                // Network items, like ODD items, store their own type in a Type attribute on the
                // inner Item.
                List<XElement> netl = new List<XElement>();
                foreach (NETWORK i in _ass.Hardware.networks)
                {
                    if (i.name == null) { i.name = String.Empty; }
                    if (i.mac == null) { i.mac = String.Empty; }
                    if (i.manufacturer == null) { i.manufacturer = String.Empty; }
                    if (i.type == null) { i.type = String.Empty; }

                    netl.Add(new XElement("Item",
                                                    new XAttribute("Name", i.name),
                                                    new XAttribute("MAC", i.mac),
                                                    new XAttribute("Manufacturer", i.manufacturer),
                                                    new XAttribute("Type", i.type)
                                                        ));
                }
                // The modem provider name is written under Manufacturer, and the reader passes
                // that value back as the third constructor argument.
                List<XElement> modl = new List<XElement>();
                foreach (MODEM i in _ass.Hardware.modems)
                {
                    if (i.name == null) { i.name = String.Empty; }
                    if (i.port == null) { i.port = String.Empty; }
                    if (i.providername == null) { i.providername = String.Empty; }

                    modl.Add(new XElement("Item",
                                                    new XAttribute("Name", i.name),
                                                    new XAttribute("Port", i.port),
                                                    new XAttribute("Manufacturer", i.providername)
                                                        ));
                }
                // Battery, Bluetooth and chipset entries each carry only a Name attribute.
                List<XElement> batl = new List<XElement>();
                foreach (BATTERY i in _ass.Hardware.batterys)
                {
                    if (i.name == null) { i.name = String.Empty; }

                    batl.Add(new XElement("Item",
                                                    new XAttribute("Name", i.name)
                                                        ));
                }
                List<XElement> blul = new List<XElement>();
                foreach (BLUETOOTH i in _ass.Hardware.bluetoothes)
                {
                    if (i.name == null) { i.name = String.Empty; }

                    blul.Add(new XElement("Item",
                                                    new XAttribute("Name", i.name)
                                                        ));
                }
                List<XElement> chipl = new List<XElement>();
                foreach (CHIPSET i in _ass.Hardware.chipsets)
                {
                    if (i.name == null) { i.name = String.Empty; }

                    chipl.Add(new XElement("Item",
                                                    new XAttribute("Name", i.name)
                                                        ));
                }
                // Sound devices are stored with Name and Manufacturer, the two values the reader
                // needs for SOUNDDEVICE.
                List<XElement> soundl = new List<XElement>();
                foreach (SOUNDDEVICE i in _ass.Hardware.sounddeices)
                {
                    if (i.manufacturer == null) { i.manufacturer = String.Empty; }
                    if (i.name == null) { i.name = String.Empty; }

                    soundl.Add(new XElement("Item",
                                                    new XAttribute("Name", i.name),
                                                    new XAttribute("Manufacturer", i.manufacturer)
                                                        ));
                }
                // Diagnostic results use the attribute names HDD_Long_Test_Result,
                // HDD_Short_Test_Result and Memory_Test_Result, which the reader matches
                // literally.
                List<XElement> diaglis = new List<XElement>();
                foreach (Diagnostic i in _ass.Diagnostics)
                {
                    if (i.Capability == null) { i.Capability = String.Empty; }
                    if (i.HDDLong == null) { i.HDDLong = String.Empty; }
                    if (i.HDDShort == null) { i.HDDShort = String.Empty; }
                    if (i.MEM == null) { i.MEM = String.Empty; }

                    diaglis.Add(new XElement("Item",
                                                    new XAttribute("Capability", i.Capability),
                                                    new XAttribute("HDD_Long_Test_Result", i.HDDLong),
                                                    new XAttribute("HDD_Short_Test_Result", i.HDDShort),
                                                    new XAttribute("Memory_Test_Result", i.MEM)
                                                    ));
                }
                // Each deployment becomes an Item with SoftwarePackageName and
                // SoftwareDeploymentResult attributes.
                List<XElement> swDeploys = new List<XElement>();
                foreach (SWDeployment i in _ass.SWDeployment)
                {
                    if (i.PackageName == null) { i.PackageName = String.Empty; }
                    if (i.Result == null) { i.Result = String.Empty; }

                    swDeploys.Add(new XElement("Item",
                                                    new XAttribute("SoftwarePackageName", i.PackageName),
                                                    new XAttribute("SoftwareDeploymentResult", i.Result)
                                                    ));
                }

                // Builds Asset with six Category children. System configuration values become
                // separate Items keyed by Type with the value in Description, each null replaced
                // inline by an empty string. FirstBootTime is formatted as yyyyMMdd with invariant
                // digits so the reader can slice it by fixed positions. Hardware holds one Item
                // per device kind, whose Type names the kind and whose children are the device
                // Items. The reader locates every category by its Type, so the order of categories
                // here does not matter.
                XDocument xm = new XDocument(
                    new XElement("Asset",
                             new XElement("Category",
                                new XAttribute("Type", "Sofeware"), sw.ToArray()),
                             new XElement("Category",
                                new XAttribute("Type", "Hotfix"), hotfixl.ToArray()),
                                new XElement("Category",
                                    new XAttribute("Type", "System Configuration"),
                                    new XElement("Item", new XAttribute("Type", "AssetTag"), new XAttribute("Description", _ass.SysConfiguration.AssetTag != null ? _ass.SysConfiguration.AssetTag : String.Empty)),
                                    new XElement("Item", new XAttribute("Type", "Osname"), new XAttribute("Description", _ass.SysConfiguration.osname != null ? _ass.SysConfiguration.osname : String.Empty)),
                                    new XElement("Item", new XAttribute("Type", "Osversion"), new XAttribute("Description", _ass.SysConfiguration.osversion != null ? _ass.SysConfiguration.osversion : String.Empty)),
                                    new XElement("Item", new XAttribute("Type", "Osmanufacturer"), new XAttribute("Description", _ass.SysConfiguration.osmanufacturer != null ? _ass.SysConfiguration.osmanufacturer : String.Empty)),
                                    new XElement("Item", new XAttribute("Type", "Oscsname"), new XAttribute("Description", _ass.SysConfiguration.oscsname != null ? _ass.SysConfiguration.oscsname : String.Empty)),
                                    new XElement("Item", new XAttribute("Type", "Csmanufacturer"), new XAttribute("Description", _ass.SysConfiguration.csmanufacturer != null ? _ass.SysConfiguration.csmanufacturer : String.Empty)),
                                    new XElement("Item", new XAttribute("Type", "Csmodel"), new XAttribute("Description", _ass.SysConfiguration.csmodel != null ? _ass.SysConfiguration.csmodel : String.Empty)),
                                    new XElement("Item", new XAttribute("Type", "Cssystemtype"), new XAttribute("Description", _ass.SysConfiguration.cssystemtype != null ? _ass.SysConfiguration.cssystemtype : String.Empty)),
                                    new XElement("Item", new XAttribute("Type", "Biosmanufacturer"), new XAttribute("Description", _ass.SysConfiguration.biosmanufacturer != null ? _ass.SysConfiguration.biosmanufacturer : String.Empty)),
                                    new XElement("Item", new XAttribute("Type", "Biosreleasedate"), new XAttribute("Description", _ass.SysConfiguration.biosreleasedate != null ? _ass.SysConfiguration.biosreleasedate : String.Empty)),
                                    new XElement("Item", new XAttribute("Type", "Biossmbiosversion"), new XAttribute("Description", _ass.SysConfiguration.biossmbiosversion != null ? _ass.SysConfiguration.biossmbiosversion : String.Empty)),
                                    new XElement("Item", new XAttribute("Type", "Biossmbiosmajorversion"), new XAttribute("Description", _ass.SysConfiguration.biossmbiosmajorversion != null ? _ass.SysConfiguration.biossmbiosmajorversion : String.Empty)),
                                    new XElement("Item", new XAttribute("Type", "Biossmbiosminorversion"), new XAttribute("Description", _ass.SysConfiguration.biossmbiosminorversion != null ? _ass.SysConfiguration.biossmbiosminorversion : String.Empty)),
                                    new XElement("Item", new XAttribute("Type", "BiosSerialNumber"), new XAttribute("Description", _ass.SysConfiguration.SerialNumber != null ? _ass.SysConfiguration.SerialNumber : String.Empty)),
                                    new XElement("Item", new XAttribute("Type", "FirstBootTime"), new XAttribute("Description", _ass.SysConfiguration.FirstBootTime.ToString("yyyyMMdd", DateTimeFormatInfo.InvariantInfo)))
                                    ),
                                new XElement("Category",
                                    new XAttribute("Type", "Hardware"),
                                    new XElement("Item", new XAttribute("Type", "CPU"), cpul.ToArray())
                                  , new XElement("Item", new XAttribute("Type", "RAM"), raml.ToArray())
                                  , new XElement("Item", new XAttribute("Type", "VGA"), vgal.ToArray())
                                  , new XElement("Item", new XAttribute("Type", "HDD"), hddl.ToArray())
                                  , new XElement("Item", new XAttribute("Type", "ODD"), oddl.ToArray())
                                  , new XElement("Item", new XAttribute("Type", "Network"), netl.ToArray())
                                  , new XElement("Item", new XAttribute("Type", "Modem"), modl.ToArray())
                                  , new XElement("Item", new XAttribute("Type", "Battery"), batl.ToArray())
                                  , new XElement("Item", new XAttribute("Type", "BlueTooth"), blul.ToArray())
                                  , new XElement("Item", new XAttribute("Type", "Chipset"), chipl.ToArray())
                                  , new XElement("Item", new XAttribute("Type", "Sound"), soundl.ToArray()))
                                  , new XElement("Category",
                                    new XAttribute("Type", "Diagnostic"), diaglis.ToArray()),
                                  new XElement("Category",
                                   new XAttribute("Type", "SoftwareDeployment"), swDeploys.ToArray())));

                // Writes the document over the empty file created earlier.
                xm.Save(targrt);

                try // Windows ACLs; Mono throws PlatformNotSupportedException and the file keeps its default rights
                {
                FileInfo fileInfo = new FileInfo(targrt);
                FileSecurity fileSecurity = fileInfo.GetAccessControl();

                // Adds an allow rule giving the well-known world SID full control alongside the
                // file's existing rules; nothing changes on disk until SetAccessControl applies
                // the modified descriptor.
                fileSecurity.AddAccessRule(new FileSystemAccessRule(
                                new System.Security.Principal.SecurityIdentifier(
                                    System.Security.Principal.WellKnownSidType.WorldSid, null),
                                FileSystemRights.FullControl, AccessControlType.Allow));

                fileInfo.SetAccessControl(fileSecurity);
                }
                catch (PlatformNotSupportedException) { }

                // Reached only after the save and the access-rule step have both finished without
                // an unhandled exception.
                rtn = true;
            }
            catch (Exception e)
            {
                // Every other exception ends here, including I/O errors, denied access and null
                // inputs, and the method returns false without writing a log entry.
                rtn = false;
            }
            return rtn;
        }

        #region ===< Read >===

        /// <summary>
        /// Loads path\file.xml and appends its contents to the collections and SysConfiguration of
        /// assInfo, which must already exist; the reference itself is never replaced. Lists are
        /// appended to rather than cleared, so reading twice into the same object duplicates
        /// entries. Returns false when the file is missing, cannot be parsed or lacks an expected
        /// attribute; entries added before such a failure stay in assInfo.
        /// </summary>
        public bool ReadAssetInfo(string path, string file, ref AssColEng.AssetInfo assInfo)
        {
            // Logged before the try block; the missing-file branch returns before the matching End
            // entry is written.
            _log.WriteLog(LogLevel.DEBUG, "[XMLParserEng] - ReadAssetInfo() Start");

            bool rtn = false;

            try
            {
                // Same construction as in SaveAssetInfo, so both methods agree on the file name
                // for a given path and file.
                string targrt = path + "\\" + file + ".xml";

                // A missing file is not treated as an error: it logs at debug level and returns
                // false with assInfo left unchanged.
                if (!File.Exists(targrt))
                {
                    _log.WriteLog(LogLevel.DEBUG, string.Format("[XMLParserEng] - ReadAssetInfo() {0} is not existd, return false",
                            targrt));

                    return false;
                }

                XElement xm;
                // DTD declarations are skipped and no external resources are resolved while the
                // file is loaded.
                XmlReaderSettings readerSettings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };
                using (XmlReader reader = XmlReader.Create(targrt, readerSettings))
                {
                    // XElement.Load returns the root element; its name is not checked, only its
                    // Category children are used.
                    xm = XElement.Load(reader);
                }

                // Every Category must have a Type attribute; one without it makes Attribute return
                // null, the Value access throws, and the outer catch returns false.
                IEnumerable<XElement> Group = from e1 in xm.Elements("Category") where e1.Attribute("Type").Value == "Diagnostic" select e1;

                // When several Category elements share a Type, Elements over the whole sequence
                // merges their Items into one list.
                if (Group.Count() != 0)
                {
                    IEnumerable<XElement> lis = from e1 in Group.Elements("Item") select (e1);
                    foreach (XElement el in lis)
                    {
                        // A missing attribute on any Item throws a NullReferenceException when
                        // Value is read, which aborts the whole read after earlier entries were
                        // already added.
                        assInfo.Diagnostics.Add(
                            new dBAccess.Diagnostic(
                                el.Attribute("Capability").Value,
                                el.Attribute("HDD_Long_Test_Result").Value,
                                el.Attribute("HDD_Short_Test_Result").Value,
                                el.Attribute("Memory_Test_Result").Value
                                )
                            );
                    }
                }

                // Deployment results are read in the order they appear in the file and appended to
                // SWDeployment.
                IEnumerable<XElement> Group7 = from e1 in xm.Elements("Category") where e1.Attribute("Type").Value == "SoftwareDeployment" select e1;

                if (Group7.Count() != 0)
                {
                    IEnumerable<XElement> lis = from e1 in Group7.Elements("Item") select (e1);
                    foreach (XElement el in lis)
                    {
                        assInfo.SWDeployment.Add(
                            new dBAccess.SWDeployment(
                                el.Attribute("SoftwarePackageName").Value,
                                el.Attribute("SoftwareDeploymentResult").Value                                
                                )
                            );
                    }
                }

                // "Sofeware" is the same literal the writer uses for the software category; the
                // two strings must stay identical for software entries to load.
                IEnumerable<XElement> Group1 = from e1 in xm.Elements("Category") where e1.Attribute("Type").Value == "Sofeware" select e1;

                if (Group1.Count() != 0)
                {
                    IEnumerable<XElement> lis = from e1 in Group1.Elements("Item") select (e1);
                    foreach (XElement el in lis)
                    {
                        // The constructor takes name, publisher, version and date, which is not
                        // the attribute order in the file, so any change must follow the dBAccess
                        // constructor's parameter list.
                        assInfo.Softwares.Add(
                            new dBAccess.Software(
                                el.Attribute("Name").Value,
                                el.Attribute("Publisher").Value,
                                el.Attribute("Version").Value,
                                el.Attribute("Date").Value
                                )
                            );
                    }
                }

                // Hotfix items are rebuilt from Description, ID, Date and Publisher in that
                // argument order.
                IEnumerable<XElement> Group2 = from e1 in xm.Elements("Category") where e1.Attribute("Type").Value == "Hotfix" select e1;

                if (Group2.Count() != 0)
                {
                    IEnumerable<XElement> lis = from e1 in Group2.Elements("Item") select (e1);

                    foreach (XElement el in lis)
                    {
                        assInfo.Hotfixs.Add(
                            new dBAccess.Hotfix(
                                el.Attribute("Description").Value,
                                el.Attribute("ID").Value,
                                el.Attribute("Date").Value,
                                el.Attribute("Publisher").Value)
                            );
                    }
                }

                // System configuration is stored as one Item per setting, keyed by Type, instead
                // of as a single element.
                IEnumerable<XElement> Group3 = from e1 in xm.Elements("Category") where e1.Attribute("Type").Value == "System Configuration" select e1;

                if (Group3.Count() != 0)
                {
                    IEnumerable<XElement> lis = from e1 in Group3.Elements("Item") select (e1);
                    foreach (XElement el in lis)
                    {
                        // Dispatches on the item's Type; unknown Type values are ignored, and if a
                        // Type occurs twice the later item overwrites the earlier one.
                        string typeStr = el.Attribute("Type").Value;
                        if (typeStr.Equals("AssetTag"))
                        {
                            assInfo.SysConfiguration.AssetTag = el.Attribute("Description").Value;
                        }
                        else if (typeStr.Equals("Osname"))
                        {
                            assInfo.SysConfiguration.osname = el.Attribute("Description").Value;
                        }
                        else if (typeStr.Equals("Osversion"))
                        {
                            assInfo.SysConfiguration.osversion = el.Attribute("Description").Value;
                        }
                        else if (typeStr.Equals("Osmanufacturer"))
                        {
                            assInfo.SysConfiguration.osmanufacturer = el.Attribute("Description").Value;
                        }
                        else if (typeStr.Equals("Oscsname"))
                        {
                            assInfo.SysConfiguration.oscsname = el.Attribute("Description").Value;
                        }
                        else if (typeStr.Equals("Csmanufacturer"))
                        {
                            assInfo.SysConfiguration.csmanufacturer = el.Attribute("Description").Value;
                        }
                        else if (typeStr.Equals("Csmodel"))
                        {
                            assInfo.SysConfiguration.csmodel = el.Attribute("Description").Value;
                        }
                        else if (typeStr.Equals("Cssystemtype"))
                        {
                            assInfo.SysConfiguration.cssystemtype = el.Attribute("Description").Value;
                        }
                        else if (typeStr.Equals("Biosmanufacturer"))
                        {
                            assInfo.SysConfiguration.biosmanufacturer = el.Attribute("Description").Value;
                        }
                        else if (typeStr.Equals("Biosreleasedate"))
                        {
                            assInfo.SysConfiguration.biosreleasedate = el.Attribute("Description").Value;
                        }
                        else if (typeStr.Equals("Biossmbiosversion"))
                        {
                            assInfo.SysConfiguration.biossmbiosversion = el.Attribute("Description").Value;
                        }
                        else if (typeStr.Equals("Biossmbiosmajorversion"))
                        {
                            assInfo.SysConfiguration.biossmbiosmajorversion = el.Attribute("Description").Value;
                        }
                        else if (typeStr.Equals("Biossmbiosminorversion"))
                        {
                            assInfo.SysConfiguration.biossmbiosminorversion = el.Attribute("Description").Value;
                        }
                        else if (typeStr.Equals("BiosSerialNumber"))
                        {
                            assInfo.SysConfiguration.SerialNumber = el.Attribute("Description").Value;
                        }
                        else if (typeStr.Equals("FirstBootTime"))
                        {
                            // The writer stores this as yyyyMMdd, so year, month and day are taken
                            // from fixed offsets 0, 4 and 6.
                            string time = el.Attribute("Description").Value;

                            int year = 0;
                            int month = 0;
                            int day = 0;

                            DateTime tmp = new DateTime();

                            try
                            {
                                // A string of 8 digits splits into 4 year digits, 2 month digits
                                // and 2 day digits; a 7-character value passes this check but
                                // Substring(6, 2) then throws and is caught below, and anything
                                // shorter leaves tmp at its default.
                                if (time.Length >= 7)
                                {
                                    year = Convert.ToInt32(time.Substring(0, 4));
                                    month = Convert.ToInt32(time.Substring(4, 2));
                                    day = Convert.ToInt32(time.Substring(6, 2));

                                    // A default DateTime written by the saver reads back as year
                                    // 1, month 1, day 1, which equals new DateTime(), so an unset
                                    // value round-trips unchanged.
                                    tmp = new DateTime(year, month, day);
                                }
                            }
                            catch (Exception e)
                            {
                                // Non-digit text throws FormatException and an out-of-range month
                                // or day throws from the DateTime constructor; both fall back to
                                // the default DateTime instead of failing the whole read.
                                tmp = new DateTime();
                            }

                            // Assigned even when parsing failed, so a bad stored value overwrites
                            // any earlier FirstBootTime with the default.
                            assInfo.SysConfiguration.FirstBootTime = tmp;
                        }
                    }
                }

                // Hardware devices sit two levels down: Category Hardware, then an Item whose Type
                // names the device kind, then the device Items.
                IEnumerable<XElement> Group4 = from e1 in xm.Elements("Category") where e1.Attribute("Type").Value == "Hardware" select e1;

                if (Group4.Count() != 0)
                {
                    IEnumerable<XElement> X;

                    // Selects the CPU group Item; its child Items carry the CPU attributes written
                    // by SaveAssetInfo.
                    X = from e1 in Group4.Elements("Item") where e1.Attribute("Type").Value == "CPU" select e1;

                    if (X.Count() != 0)
                    {
                        IEnumerable<XElement> lis = from e1 in X.Elements("Item") select (e1);

                        foreach (XElement el in lis)
                        {
                            assInfo.Hardware.cpus.Add(
                                new dBAccess.CPU(
                                    el.Attribute("Name").Value,
                                    el.Attribute("CPUID").Value,
                                    el.Attribute("CPUType").Value,
                                    el.Attribute("Manufacturer").Value,
                                    el.Attribute("Maxclockspeed").Value,
                                    el.Attribute("Numberofcores").Value,
                                    el.Attribute("Numberoflogicalprocessores").Value)
                                );
                        }
                    }

                    // Each hardware kind repeats the same lookup, reusing X for its group query.
                    X = from e1 in Group4.Elements("Item") where e1.Attribute("Type").Value == "RAM" select e1;

                    if (X.Count() != 0)
                    {
                        IEnumerable<XElement> lis = from e1 in X.Elements("Item") select (e1);
                        foreach (XElement el in lis)
                        {
                            assInfo.Hardware.rams.Add(
                                new dBAccess.RAM(
                                    el.Attribute("Capacity").Value,
                                    el.Attribute("PartNumber").Value,
                                    el.Attribute("SerialNumber").Value,
                                    el.Attribute("Speed").Value)
                                );
                        }
                    }

                    X = from e1 in Group4.Elements("Item") where e1.Attribute("Type").Value == "VGA" select e1;

                    if (X.Count() != 0)
                    {
                        IEnumerable<XElement> lis = from e1 in X.Elements("Item") select (e1);
                        foreach (XElement el in lis)
                        {
                            // VGA takes name, compatibility and RAM, which differs from the
                            // attribute order in the file.
                            assInfo.Hardware.vgas.Add(
                                new dBAccess.VGA(
                                    el.Attribute("Name").Value,
                                    el.Attribute("Adaptercompatiblity").Value,
                                    el.Attribute("Adapterram").Value)
                                );
                        }
                    }

                    X = from e1 in Group4.Elements("Item") where e1.Attribute("Type").Value == "HDD" select e1;

                    if (X.Count() != 0)
                    {
                        IEnumerable<XElement> lis = from e1 in X.Elements("Item") select (e1);
                        foreach (XElement el in lis)
                        {
                            // HDD takes name, serial number, size and interface type, while the
                            // file lists Size before SerialNumber.
                            assInfo.Hardware.hdds.Add(
                                new dBAccess.HDD(
                                    el.Attribute("Name").Value,
                                    el.Attribute("SerialNumber").Value,
                                    el.Attribute("Size").Value,
                                    el.Attribute("Interfacetype").Value)
                                );
                        }
                    }

                    X = from e1 in Group4.Elements("Item") where e1.Attribute("Type").Value == "ODD" select e1;

                    if (X.Count() != 0)
                    {
                        IEnumerable<XElement> lis = from e1 in X.Elements("Item") select (e1);
                        foreach (XElement el in lis)
                        {
                            // The third argument is the inner Item's own Type attribute, holding
                            // the media type rather than the group name ODD.
                            assInfo.Hardware.odds.Add(
                                new dBAccess.ODD(
                                    el.Attribute("Name").Value,
                                    el.Attribute("SerialNumber").Value,
                                    el.Attribute("Type").Value)
                                );
                        }
                    }

                    X = from e1 in Group4.Elements("Item") where e1.Attribute("Type").Value == "Network" select e1;

                    if (X.Count() != 0)
                    {
                        IEnumerable<XElement> lis = from e1 in X.Elements("Item") select (e1);
                        foreach (XElement el in lis)
                        {
                            // The inner Type attribute here is the network adapter's type written
                            // by the saver.
                            assInfo.Hardware.networks.Add(
                                new dBAccess.NETWORK(
                                    el.Attribute("Name").Value,
                                    el.Attribute("MAC").Value,
                                    el.Attribute("Manufacturer").Value,
                                    el.Attribute("Type").Value)
                                );
                        }
                    }

                    X = from e1 in Group4.Elements("Item") where e1.Attribute("Type").Value == "Modem" select e1;

                    if (X.Count() != 0)
                    {
                        IEnumerable<XElement> lis = from e1 in X.Elements("Item") select (e1);
                        foreach (XElement el in lis)
                        {
                            // Manufacturer holds the provider name written by the saver and is
                            // passed as the third argument.
                            assInfo.Hardware.modems.Add(
                                new dBAccess.MODEM(
                                    el.Attribute("Name").Value,
                                    el.Attribute("Port").Value,
                                    el.Attribute("Manufacturer").Value)
                                );
                        }
                    }

                    X = from e1 in Group4.Elements("Item") where e1.Attribute("Type").Value == "Battery" select e1;

                    if (X.Count() != 0)
                    {
                        IEnumerable<XElement> lis = from e1 in X.Elements("Item") select (e1);
                        foreach (XElement el in lis)
                        {
                            // Battery, Bluetooth and chipset items need only their Name attribute.
                            assInfo.Hardware.batterys.Add(
                                new dBAccess.BATTERY(
                                    el.Attribute("Name").Value)
                                );
                        }
                    }

                    X = from e1 in Group4.Elements("Item") where e1.Attribute("Type").Value == "BlueTooth" select e1;

                    if (X.Count() != 0)
                    {
                        IEnumerable<XElement> lis = from e1 in X.Elements("Item") select (e1);
                        foreach (XElement el in lis)
                        {
                            assInfo.Hardware.bluetoothes.Add(
                                new dBAccess.BLUETOOTH(
                                    el.Attribute("Name").Value)
                                );
                        }
                    }

                    X = from e1 in Group4.Elements("Item") where e1.Attribute("Type").Value == "Chipset" select e1;

                    if (X.Count() != 0)
                    {
                        IEnumerable<XElement> lis = from e1 in X.Elements("Item") select (e1);
                        foreach (XElement el in lis)
                        {
                            assInfo.Hardware.chipsets.Add(
                                new dBAccess.CHIPSET(
                                    el.Attribute("Name").Value)
                                );
                        }
                    }

                    X = from e1 in Group4.Elements("Item") where e1.Attribute("Type").Value == "Sound" select e1;

                    if (X.Count() != 0)
                    {
                        IEnumerable<XElement> lis = from e1 in X.Elements("Item") select (e1);
                        foreach (XElement el in lis)
                        {
                            // Sound devices are rebuilt from Name and Manufacturer.
                            assInfo.Hardware.sounddeices.Add(
                                new dBAccess.SOUNDDEVICE(
                                    el.Attribute("Name").Value,
                                    el.Attribute("Manufacturer").Value)
                                );
                        }
                    }
                }

                // A category that is absent from the file is not an error; success only means no
                // exception occurred while reading whatever was present.
                rtn = true;
            }
            catch (Exception e)
            {
                rtn = false;

                // Logs the message and stack trace so a missing attribute or parse error can be
                // traced, since the return value alone cannot tell these apart.
                _log.WriteLog(LogLevel.ERROR, string.Format("[XMLParserEng] - ReadAssetInfo() Exception: {0}, Stack: {1}", e.Message, e.StackTrace));
            }

            // Written for both success and caught exceptions, but not on the missing-file return.
            _log.WriteLog(LogLevel.DEBUG, "[XMLParserEng] - ReadAssetInfo() End");

            return rtn;
        }
        #endregion
    }
}
