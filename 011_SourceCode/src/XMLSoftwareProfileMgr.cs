/*
 * Stores software deployment profiles in an XML file whose root, SoftwareDeploymentFiles, holds
 * one SystemProfile element with nine Item children per profile. It also keeps each profile's
 * copied source file under DBPath()\Software Deployment\Source\<name>. A new file is seeded with a
 * placeholder profile named DefaultName, which GetAllProfileName filters out, so it never counts
 * as an existing profile. Field values are written and read through XMLSoftwarePolicyProfileMgr,
 * with one file load per field, and profile names are compared ignoring case. The public methods
 * that change the file then add a Read rule for Everyone, skipped where file ACLs are not
 * supported.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Xml.Linq;
using CommLib;

namespace SysSwMgr
{
    public class XMLSoftwareProfileMgr : ISoftwaresProfileMgr
    {
        /// <summary>
        /// Name of the placeholder profile added to each newly created file. It is left out of
        /// GetAllProfileName and so of IsProfileExist, but QueryProfile() still reads it.
        /// </summary>
        public static readonly string DefaultName = "319468DE-8AFB-43A2-8D46-75752FFBD563";
        private string _strPath;
        /// <summary>
        /// Built as folder + \ + file name + .xml, e.g. C:\Data with Script gives
        /// C:\Data\Script.xml.
        /// </summary>
        private string _strFilePath;
        private string _strFileName;

        //默认XML路径,在第一次构造函数
        public XMLSoftwareProfileMgr(string strPath)
        {
            // This constructor does not create strPath, so the folder must already exist when the
            // file is new; the file name is fixed to SysSoftwareProfile.
            _strPath = strPath;
            _strFileName = "SysSoftwareProfile";
            _strFilePath = _strPath + @"\" + _strFileName + ".xml";
            InitConstructor();
        }

        public XMLSoftwareProfileMgr(string strPath, string strFileName)
        {
            _strPath = strPath;
            _strFileName = strFileName;
            // Creating the folder first lets InitConstructor save a new file into a folder that
            // did not exist yet.
            if (!Directory.Exists(_strPath))
            {
                Directory.CreateDirectory(_strPath);
            }
            _strFilePath = _strPath + @"\" + _strFileName + ".xml";
            InitConstructor();
        }

        /// <summary>
        /// Runs only for a missing file: it saves an empty root, appends the placeholder profile,
        /// then grants read access. An existing file is used as is, and its layout is not checked.
        /// </summary>
        private void InitConstructor()
        {
            if (!File.Exists(_strFilePath))
            {
                XDocument xdoc = new XDocument(
                    new XElement("SoftwareDeploymentFiles"
                        ));

                xdoc.Save(_strFilePath);
                this.AddProfile();

                if (File.Exists(@_strFilePath))
                {
                    try // Windows ACLs; Mono throws PlatformNotSupportedException and the file keeps its default rights
                    {
                    FileInfo fileInfo = new FileInfo(@_strFilePath);
                    FileSecurity fileSecurity = fileInfo.GetAccessControl();
                    // WorldSid is the well-known Everyone SID. The Read rule is added to the rules
                    // already read from the file, not put in their place.
                    fileSecurity.AddAccessRule(new FileSystemAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null), FileSystemRights.Read,
                                                                        AccessControlType.Allow));
                    fileInfo.SetAccessControl(fileSecurity);
                    }
                    catch (PlatformNotSupportedException) { }
                }
            }
        }

        private void AddProfile()
        {
            this.AddProfile(DefaultName);
        }

        /// <summary>
        /// Appends a profile with nine Items at their defaults: Type UNKNOW; FilePath, Command and
        /// Model empty; and Enable No for x64, x86, w7, w8 and w81later. It does not look for an
        /// existing name, so callers test IsProfileExist first.
        /// </summary>
        private void AddProfile(string name)
        {
            XElement xEle = XElement.Load(_strFilePath);

            XElement profileXml = new XElement("SystemProfile",
                             new XAttribute("Name", name));
            profileXml.Add(new XElement("Item",
                new XAttribute("Name", "Type"),
                new XAttribute("Value", "UNKNOW")
                ));
            profileXml.Add(new XElement("Item",
                new XAttribute("Name", "FilePath"),
                new XAttribute("Value", string.Empty)
                ));
            profileXml.Add(new XElement("Item",
                new XAttribute("Name", "Command"),
                new XAttribute("Value", string.Empty)
                ));
            profileXml.Add(new XElement("Item",
                new XAttribute("Name", "Model"),
                new XAttribute("Value", string.Empty)
                ));
            profileXml.Add(new XElement("Item",
                new XAttribute("Name", "x64"),
                new XAttribute("Enable", "No")
                ));
            profileXml.Add(new XElement("Item",
                new XAttribute("Name", "x86"),
                new XAttribute("Enable", "No")
                ));
            profileXml.Add(new XElement("Item",
                new XAttribute("Name", "w7"),
                new XAttribute("Enable", "No")
                ));
            profileXml.Add(new XElement("Item",
                new XAttribute("Name", "w8"),
                new XAttribute("Enable", "No")
                ));
            profileXml.Add(new XElement("Item",
                new XAttribute("Name", "w81later"),
                new XAttribute("Enable", "No")
                ));
            xEle.Add(profileXml);
            xEle.Save(_strFilePath);
        }

        /// <summary>
        /// True for any string that is neither null nor empty, including one of only whitespace.
        /// </summary>
        public bool CheckIfEnable(string str)
        {
            bool bRet = false;

            if ((str != null) && (!str.Equals("")))
            {
                bRet = true;
            }

            return bRet;
        }

        /// <summary>
        /// Returns false and writes nothing when the name already exists, ignoring case. Otherwise
        /// it appends a default profile and fills it by type, with one load and save per field.
        /// BIOS fills only Type, FilePath and Model and leaves the flags at No. An UNKNOW type
        /// keeps the defaults and still returns true.
        /// </summary>
        public bool NewProfile(SoftwareProfile profile, bool forDeploy = false)
        {
            bool bResult = false;


            //如果名称唯一，则继续，否则返回
            if (!this.IsProfileExist(profile.name))
            {
                this.AddProfile(profile.name);

                ISoftwareProfileMgr profileMgr = InnerSoftwareFactory.GetSoftwarePolicyProfileMgr(_strFilePath, profile.name);
                if (profile.type == SoftwareProfile.softwareType.SOFTWARE)
                {
                    profileMgr.SetThisType("SOFTWARE");
                    // FilePath is written from sourceCopyPath, and QueryProfile reads it back into
                    // sourcePath, so after a round trip the copy location is what the profile
                    // reports as its source.
                    profileMgr.SetFilePath(profile.sourceCopyPath);
                    profileMgr.SetCommand(profile._software.s_command);
                    profileMgr.SetX64Enable(profile._software.s_x64);
                    profileMgr.SetX86Enable(profile._software.s_x86);
                    profileMgr.SetW7Enable(profile._software.s_w7);
                    profileMgr.SetW8Enable(profile._software.s_w8);
                    profileMgr.SetW81laterEnable(profile._software.s_w81later);
                }
                else if (profile.type == SoftwareProfile.softwareType.BIOS)
                {
                    profileMgr.SetThisType("BIOS");
                    profileMgr.SetFilePath(profile.sourceCopyPath);
                    profileMgr.SetModel(profile._bios.b_model);
                }
                else if (profile.type == SoftwareProfile.softwareType.HOTFIX)
                {
                    profileMgr.SetThisType("HOTFIX");
                    profileMgr.SetFilePath(profile.sourceCopyPath);
                    profileMgr.SetCommand(profile._hotfix.h_command);
                    profileMgr.SetX64Enable(profile._hotfix.h_x64);
                    profileMgr.SetX86Enable(profile._hotfix.h_x86);
                    profileMgr.SetW7Enable(profile._hotfix.h_w7);
                    profileMgr.SetW8Enable(profile._hotfix.h_w8);
                    profileMgr.SetW81laterEnable(profile._hotfix.h_w81later);
                }

                //File 生成
                if (!forDeploy)
                {
                    // forDeploy true skips the folder creation and file copy, so only the XML is
                    // written.
                    this.GenFolderAndCopyFile(profile);
                }

                bResult = true;
            }

            // Applied even when the name already existed and nothing was written.
            if (File.Exists(@_strFilePath))
            {
                try // Windows ACLs; Mono throws PlatformNotSupportedException and the file keeps its default rights
                {
                FileInfo fileInfo = new FileInfo(@_strFilePath);
                FileSecurity fileSecurity = fileInfo.GetAccessControl();
                fileSecurity.AddAccessRule(new FileSystemAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null), FileSystemRights.Read,
                                                                        AccessControlType.Allow));
                fileInfo.SetAccessControl(fileSecurity);
                }
                catch (PlatformNotSupportedException) { }
            }

            return bResult;
        }

        /// <summary>
        /// Rewrites a profile and its source folder depending on two things: whether the name
        /// changed (compared case-sensitively) and whether fileSourceChange reports a new type or
        /// path. Same name with a changed source deletes the old folder and copies the file again.
        /// A new name with a changed source clears the new name's folder and copies. A new name
        /// with an unchanged source moves the copied file. Then, if either name is in the file, the
        /// record is deleted and added once more, so even an unchanged profile is rewritten and the
        /// result is true.
        /// </summary>
        public bool EditProfile(SoftwareProfile profileOld, SoftwareProfile profile)
        {
            bool bResult = false;
            bool bFileSourceChange = fileSourceChange(profileOld, profile);
            bool bIsSameName = profileOld.name.Equals(profile.name);

            if (bIsSameName)
            {
                if (bFileSourceChange)
                {
                    // Deleting the whole folder of the old name before copying means no file from
                    // the earlier source stays behind.
                    this.DelFunction(profileOld, profileOld.name, true, true);

                    //File 生成
                    this.GenFolderAndCopyFile(profile);

                    //del
                    this.DeleteXmlProfile(profileOld.name);
                    //add
                    this.NewProfile(profile);
                }
            }
            else//not same name ,delafolder and del a file, rename folder maybe
            {
                if (bFileSourceChange)
                {
                    this.DelFunction(profile, profile.name, true, true);

                    //Delete works and Genfile
                    this.GenFolderAndCopyFile(profile);

                    this.DeleteXmlProfile(profileOld.name);

                    this.NewProfile(profile);
                }
                else
                {
                    // Creates the folder for the new name and moves the copied file from the old
                    // copy path to the new one.
                    this.RenameFolder(profile, profileOld);

                    // Names that differ only in case skip this delete, since on a case-insensitive
                    // file system the old folder is the new one.
                    if (!profileOld.name.Equals(profile.name, StringComparison.OrdinalIgnoreCase))
                    {
                        this.DelFunction(profileOld, profileOld.name, true, true);
                    }
                    this.DeleteXmlProfile(profileOld.name);

                    this.NewProfile(profile);
                }
            }//end if

            //add profile
            if (this.IsProfileExist(profileOld.name) || this.IsProfileExist(profile.name))
            {
                //del
                this.DeleteXmlProfile(profileOld.name);
                //add
                this.NewProfile(profile);
                // Reached only when one of the two names is in the file after the branches above;
                // the delete and re-add run here even if a branch has already done them.
                bResult = true;
            }

            if (File.Exists(@_strFilePath))
            {
                try // Windows ACLs; Mono throws PlatformNotSupportedException and the file keeps its default rights
                {
                FileInfo fileInfo = new FileInfo(@_strFilePath);
                FileSecurity fileSecurity = fileInfo.GetAccessControl();
                fileSecurity.AddAccessRule(new FileSystemAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null), FileSystemRights.Read,
                                                                        AccessControlType.Allow));
                fileInfo.SetAccessControl(fileSecurity);
                }
                catch (PlatformNotSupportedException) { }
            }

            return bResult;
        }

        /// <summary>
        /// A changed type counts as a change. Otherwise any ordinal difference in the software,
        /// BIOS or hotfix file path counts, whichever type is in use. The new profile's three path
        /// strings must not be null, since Equals is called on them.
        /// </summary>
        private bool fileSourceChange(SoftwareProfile profileOld, SoftwareProfile profile)
        {
            bool bRet = false;

            //类型改了,文件算改了
            if (profileOld.type != profile.type)
            {
                bRet = true;
            }
            else//类型没改,看文件是否变动
            {
                if (
                    (!profile._software.s_filePath.Equals(profileOld._software.s_filePath)) ||
                    (!profile._bios.b_filePath.Equals(profileOld._bios.b_filePath)) ||
                    (!profile._hotfix.h_filePath.Equals(profileOld._hotfix.h_filePath))
                    )
                {
                    bRet = true;
                }
            }

            return bRet;
        }

        /// <summary>
        /// Creates DBPath()\Software Deployment\Source\&lt;name&gt;, then copies sourcePath to
        /// sourceCopyPath only when nothing is at sourceCopyPath yet, so an existing copy stays
        /// even if the source changed. The copy goes wherever sourceCopyPath points, which need not
        /// be inside the folder created here.
        /// </summary>
        private void GenFolderAndCopyFile(SoftwareProfile profile)
        {
            string strTarFolder = Path.Combine(CommDef.DBPath(), @"Software Deployment\Source\" + profile.name);

            if (!System.IO.Directory.Exists(strTarFolder))
            {
                System.IO.Directory.CreateDirectory(strTarFolder);
            }

            if (!System.IO.File.Exists(profile.sourceCopyPath))
            {
                System.IO.File.Copy(profile.sourcePath, profile.sourceCopyPath, true);
            }
        }

        /// <summary>
        /// Creates the new name's folder and moves only the copied file from the old sourceCopyPath
        /// to the new one; EditProfile removes the old folder afterwards. File.Move throws if the
        /// target already exists or the old copy is missing.
        /// </summary>
        private void RenameFolder(SoftwareProfile profile, SoftwareProfile profileOld)
        {
            //Rename the folder name
            string strTarFolder = Path.Combine(CommDef.DBPath(), @"Software Deployment\Source\" + profile.name);

            if (!System.IO.Directory.Exists(strTarFolder))
            {
                System.IO.Directory.CreateDirectory(strTarFolder);
            }
            System.IO.File.Move(profileOld.sourceCopyPath, profile.sourceCopyPath);
        }

        /// <summary>
        /// With deleteFolder true, the whole folder for packageName is deleted recursively and
        /// deleteFile is ignored. Only with deleteFolder false does deleteFile remove just
        /// profile.sourceCopyPath, which needs a non-null profile.
        /// </summary>
        private void DelFunction(SoftwareProfile profile, string packageName, bool deleteFolder, bool deleteFile)
        {
            string strTarFolder = Path.Combine(CommDef.DBPath(), @"Software Deployment\Source\" + packageName);
            if (deleteFolder)
            {
                if (System.IO.Directory.Exists(strTarFolder))
                {
                    System.IO.Directory.Delete(strTarFolder, true);
                }
            }
            else
            {
                if (deleteFile && profile != null && System.IO.File.Exists(profile.sourceCopyPath))
                {
                    System.IO.File.Delete(profile.sourceCopyPath);
                }
            }
        }

        /// <summary>
        /// Deletes this manager's own XML file; a missing file is left as is.
        /// </summary>
        public void DelDeployScript()
        {
            if (File.Exists(_strFilePath))
            {
                File.Delete(_strFilePath);
            }
        }

        /// <summary>
        /// Fills a SoftwareProfile from the named entry, loading the file once per getter;
        /// sourcePath and the type's own file path both come from FilePath. A name absent from the
        /// file does not throw, since every getter then gives an empty string. The Type text is
        /// compared case-sensitively with the XMLSoftwareProfileConst values. Null is returned only
        /// when something throws, such as the file failing to load.
        /// </summary>
        public SoftwareProfile QueryProfile(string name)
        {
            SoftwareProfile profile = new SoftwareProfile();

            try
            {
                ISoftwareProfileMgr profileMgr = InnerSoftwareFactory.GetSoftwarePolicyProfileMgr(_strFilePath, name);

                string type = profileMgr.GetThisType();
                profile.name = name;
                profile.sourcePath = profileMgr.GetFilePath();

                //type
                if (type.Equals(XMLSoftwareProfileConst.Software))
                {
                    profile.type = SoftwareProfile.softwareType.SOFTWARE;
                    profile._software.s_filePath = profileMgr.GetFilePath();
                    profile._software.s_command = profileMgr.GetCommand();
                    profile._software.s_w7 = profileMgr.GetW7Enable();
                    profile._software.s_w8 = profileMgr.GetW8Enable();
                    profile._software.s_w81later = profileMgr.GetW81laterEnable();
                    profile._software.s_x64 = profileMgr.GetX64Enable();
                    profile._software.s_x86 = profileMgr.GetX86Enable();
                }
                else if (type.Equals(XMLSoftwareProfileConst.BIOS))
                {
                    profile.type = SoftwareProfile.softwareType.BIOS;
                    profile._bios.b_filePath = profileMgr.GetFilePath();
                    profile._bios.b_model = profileMgr.GetModel();
                }
                else if (type.Equals(XMLSoftwareProfileConst.Hotfix))
                {
                    profile.type = SoftwareProfile.softwareType.HOTFIX;
                    profile._hotfix.h_filePath = profileMgr.GetFilePath();
                    profile._hotfix.h_command = profileMgr.GetCommand();
                    profile._hotfix.h_w7 = profileMgr.GetW7Enable();
                    profile._hotfix.h_w8 = profileMgr.GetW8Enable();
                    profile._hotfix.h_w81later = profileMgr.GetW81laterEnable();
                    profile._hotfix.h_x64 = profileMgr.GetX64Enable();
                    profile._hotfix.h_x86 = profileMgr.GetX86Enable();
                }
                else
                {
                    profile.type = SoftwareProfile.softwareType.UNKNOW;
                }
            }
            catch
            {
                return null;
            }

            return profile;
        }

        /// <summary>
        /// Reads the placeholder profile, which GetAllProfileName hides.
        /// </summary>
        public SoftwareProfile QueryProfile()
        {
            return this.QueryProfile(DefaultName);
        }
        /// <summary>
        /// Deletes the XML entry and the whole source folder of that name. Returns false and
        /// touches nothing when the name is not present.
        /// </summary>
        public bool DeleteProfile(string name)
        {
            bool bResult = false;

            if (IsProfileExist(name))
            {
                DeleteXmlProfile(name);
                DelFunction(null, name, true, false);
                bResult = true;
            }

            return bResult;
        }

        /// <summary>
        /// Removes the first entry whose Name matches, ignoring case. An absent name leaves the
        /// file unchanged and returns false, though the ACL step still runs.
        /// </summary>
        public bool DeleteXmlProfile(string name)
        {
            bool bResult = false;

            if (IsProfileExist(name))
            {
                XElement xEle = XElement.Load(_strFilePath);
                var xElements = from e1 in xEle.Elements()
                                where e1.Attribute("Name").Value.ToLower() == name.ToLower()
                                select e1;

                xElements.ElementAt(0).Remove();

                xEle.Save(_strFilePath);
                bResult = true;
            }

            if (File.Exists(@_strFilePath))
            {
                try // Windows ACLs; Mono throws PlatformNotSupportedException and the file keeps its default rights
                {
                FileInfo fileInfo = new FileInfo(@_strFilePath);
                FileSecurity fileSecurity = fileInfo.GetAccessControl();
                fileSecurity.AddAccessRule(new FileSystemAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null), FileSystemRights.Read,
                                                                        AccessControlType.Allow));
                fileInfo.SetAccessControl(fileSecurity);
                }
                catch (PlatformNotSupportedException) { }
            }

            return bResult;
        }

        /// <summary>
        /// Changes only the Name attribute; the source folder and copied file keep the old name,
        /// and newName is not checked against existing names.
        /// </summary>
        public bool RenameProfile(string oldName, string newName)
        {
            bool bResult = false;

            if (IsProfileExist(oldName))
            {
                XElement xEle = XElement.Load(_strFilePath);
                var xElements = from e1 in xEle.Elements()
                                where e1.Attribute("Name").Value.ToLower() == oldName.ToLower()
                                select e1;

                xElements.ElementAt(0).Attribute("Name").Value = newName;

                xEle.Save(_strFilePath);
                bResult = true;
            }

            if (File.Exists(@_strFilePath))
            {
                try // Windows ACLs; Mono throws PlatformNotSupportedException and the file keeps its default rights
                {
                FileInfo fileInfo = new FileInfo(@_strFilePath);
                FileSecurity fileSecurity = fileInfo.GetAccessControl();
                fileSecurity.AddAccessRule(new FileSystemAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null), FileSystemRights.Read,
                                                                        AccessControlType.Allow));
                fileInfo.SetAccessControl(fileSecurity);
                }
                catch (PlatformNotSupportedException) { }
            }

            return bResult;
        }

        /// <summary>
        /// Compares through GetAllProfileName with ToLower on both sides, so Foo matches foo and
        /// the placeholder never matches.
        /// </summary>
        public bool IsProfileExist(string name)
        {
            bool bResult = false;
            List<string> nameList = GetAllProfileName();
            foreach (string one in nameList)
            {
                if (one.ToLower() == name.ToLower())
                {
                    bResult = true;
                    break;
                }
            }

            return bResult;
        }

        /// <summary>
        /// Returns every profile's Name except the placeholder, sorted with the default string
        /// comparer, which is culture-sensitive. An empty list means the file holds no profile
        /// besides the placeholder. The placeholder is filtered by exact match, and a child without
        /// a Name attribute makes the query throw.
        /// </summary>
        public List<string> GetAllProfileName()
        {
            XElement xEle = XElement.Load(_strFilePath);
            IEnumerable<string> xEnumStr = from e1 in xEle.Elements()
                                           select e1.Attribute("Name").Value;

            List<string> aRet = new List<string>();

            foreach (var one in xEnumStr)
            {
                if (one != DefaultName)
                {
                    aRet.Add(one);
                }
            }

            aRet.Sort();
            return aRet;
        }
    }
}
