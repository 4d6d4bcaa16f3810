/*
 * Stores named policy profiles in one XML file whose root element is SystemProfiles, with one
 * SystemProfile element per profile holding five Category elements. When the file is missing,
 * construction creates it with a hidden default profile. NewProfile first writes a skeleton of
 * built-in defaults, then hands the file path and profile name to one area manager per settings
 * group from InnerPolicyFactory to store the caller's values. QueryProfile reads values back
 * through the same managers. Nothing is cached: every call reloads the file, every change is saved
 * at once, and each public mutator then adds a read rule for Everyone.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Xml.Linq;
using CommLib;

namespace SysPfMgr
{
    /// <summary>
    /// Implements IPolicyProfileMgr over a single XML file. No document is kept in memory, so each
    /// public call loads the file again. Two instances given the same path therefore see each
    /// other's saved changes on their next call.
    /// </summary>
    public class XMLPolicyProfileMgr : IPolicyProfileMgr
    {
        /// <summary>
        /// Name of the profile created with the file; the parameterless QueryProfile reads it.
        /// GetAllProfileName drops it by exact match, so IsProfileExist never reports it. As a
        /// result DeleteProfile, RenameProfile and EditProfile return false for it.
        /// </summary>
        public static readonly string DefaultName = "A087DBE4-0C3E-4fbe-B35C-26D98699C609";

        /// <summary>
        /// Directory passed to the constructor; it is used only to build _strFilePath.
        /// </summary>
        private string _strPath;
        /// <summary>
        /// Full path of the XML file. It is built once in the constructor and passed to every load,
        /// save, ACL update and InnerPolicyFactory call.
        /// </summary>
        private string _strFilePath;
        /// <summary>
        /// File name without the .xml extension.
        /// </summary>
        private string _strFileName;

        /// <summary>
        /// Uses the fixed file name SysPolicyProfile. For example, strPath D:\Cfg gives the file
        /// D:\Cfg\SysPolicyProfile.xml.
        /// </summary>
        public XMLPolicyProfileMgr(string strPath)
        {
            _strPath = strPath;
            _strFileName = "SysPolicyProfile";
            // The directory and name are joined with a literal backslash and .xml is always
            // appended. strFileName must therefore be given without an extension: "Rules" becomes
            // Rules.xml, but "Rules.xml" would become Rules.xml.xml.
            _strFilePath = _strPath + "\\" + _strFileName + ".xml";
            // Must run after _strFilePath is assigned, because InitConstructor tests and writes
            // that path.
            InitConstructor();
        }

        /// <summary>
        /// Same as the one-argument constructor, except that the caller picks the file name.
        /// </summary>
        public XMLPolicyProfileMgr(string strPath, string strFileName)
        {
            _strPath = strPath;
            _strFileName = strFileName;
            // Built the same way as in the other constructor, so the same no-extension rule
            // applies to strFileName.
            _strFilePath = _strPath + "\\" + _strFileName + ".xml";
            InitConstructor();
        }

        /// <summary>
        /// Acts only when the file is missing. An existing file is left exactly as it is, so a file
        /// without the default profile gets no default profile here.
        /// </summary>
        private void InitConstructor()
        {
            // An existing file of any content passes this test, so its structure is not checked at
            // construction.
            if (!File.Exists(_strFilePath))
            {
                // The empty root is created in memory and saved straight away.
                XDocument doc = new XDocument(new XElement("SystemProfiles"));
                // The save must happen before AddProfile, because AddProfile reads the document
                // from disk rather than taking it as an argument.
                doc.Save(_strFilePath);
                // Appends the hidden default profile, named by DefaultName, with every built-in
                // default value.
                AddProfile();

                if (File.Exists(_strFilePath))
                {
                    try // Windows ACLs; Mono throws PlatformNotSupportedException and the file keeps its default rights
                    {
                    var info = new FileInfo(_strFilePath);
                    var sec = info.GetAccessControl();
                    // Adds an allow rule giving the well-known Everyone group read access.
                    // Existing rules are kept, and SetAccessControl writes the combined set back
                    // to the file.
                    sec.AddAccessRule(new FileSystemAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null), FileSystemRights.Read, AccessControlType.Allow));
                    info.SetAccessControl(sec);
                    }
                    catch (PlatformNotSupportedException) { }
                }
            }
        }

        /// <summary>
        /// Adds the profile named by DefaultName.
        /// </summary>
        private void AddProfile()
        {
            AddProfile(DefaultName);
        }

        /// <summary>
        /// Appends a SystemProfile element filled with built-in defaults. It does no duplicate
        /// check, so callers test IsProfileExist first. The helpers run in the order General,
        /// Security, Green, BIOS, DeviceControl, and that is the order of the Category children in
        /// the file.
        /// </summary>
        private void AddProfile(string name)
        {
            // Reloads the whole file, so changes saved by earlier calls are kept when this call
            // saves.
            XElement ele = XElement.Load(_strFilePath);
            // The profile name is stored exactly as given. Matching elsewhere ignores case, but
            // the stored casing is what GetAllProfileName returns.
            XElement xProfile = new XElement("SystemProfile", new XAttribute("Name", name));
            AddGeneralDefault(ref xProfile);
            AddSecurityDefault(ref xProfile);
            AddGreenDefault(ref xProfile);
            AddBIOSDefault(ref xProfile);
            AddDeviceControlDefault(ref xProfile);
            // The new profile goes after all existing ones. File order does not matter to
            // GetAllProfileName, which sorts.
            ele.Add(xProfile);
            // Overwrites the file with the loaded tree plus the new profile.
            ele.Save(_strFilePath);
        }

        #region General
        /// <summary>
        /// Builds the General category, disabled by default, with SystemSetting, IEHomepage and
        /// Autoplay subclasses. Each helper only calls Add on the element it receives, so the
        /// caller's element is filled in place.
        /// </summary>
        private void AddGeneralDefault(ref XElement xEle)
        {
            XElement xGeneral = new XElement("Category", new XAttribute("Name", "General"), new XAttribute("Enable", "No"));
            AddGeneralSystemDefault(ref xGeneral);
            AddGeneralIEHomepageDefault(ref xGeneral);
            AddGeneralAutoplayDefault(ref xGeneral);
            xEle.Add(xGeneral);
        }

        /// <summary>
        /// SystemSetting subclass starts enabled. Its Wallpaper and ScreenSaver items start with
        /// empty values and Enable set to No.
        /// </summary>
        private void AddGeneralSystemDefault(ref XElement xGeneral)
        {
            xGeneral.Add(new XElement("SubClass", new XAttribute("Name", "SystemSetting"), new XAttribute("Enable", "Yes"), 
                            new XElement("Item", new XAttribute("Name","Wallpaper"), new XAttribute("Value",string.Empty), new XAttribute("Enable", "No")),
                            new XElement("Item", new XAttribute("Name", "ScreenSaver"), new XAttribute("Value", string.Empty), new XAttribute("Enable", "No"))));
        }

        /// <summary>
        /// IEHomepage subclass starts disabled. Its single Homepage item has an empty value and no
        /// Enable attribute of its own.
        /// </summary>
        private void AddGeneralIEHomepageDefault(ref XElement xGeneral)
        {
            xGeneral.Add(new XElement("SubClass", new XAttribute("Name", "IEHomepage"), new XAttribute("Enable", "No"),
                            new XElement("Item", new XAttribute("Name", "Homepage"), new XAttribute("Value", string.Empty))));
        }

        /// <summary>
        /// The Autoplay and Autorun items carry Enable and ValueEnable flags instead of a Value
        /// attribute. Both flags start as No on each item.
        /// </summary>
        private void AddGeneralAutoplayDefault(ref XElement xGeneral)
        {
            xGeneral.Add(new XElement("SubClass", new XAttribute("Name", "Autoplay"), new XAttribute("Enable", "Yes"),
                            new XElement("Item", new XAttribute("Name", "Autoplay"), new XAttribute("Enable", "No"), new XAttribute("ValueEnable", "No")),
                            new XElement("Item", new XAttribute("Name", "Autorun"), new XAttribute("Enable", "No"), new XAttribute("ValueEnable", "No"))));
        }
        #endregion

        #region Security
        /// <summary>
        /// Security category, disabled by default, holding the IESecurity and OSUserAccount
        /// subclasses.
        /// </summary>
        private void AddSecurityDefault(ref XElement xEle)
        {
            XElement xSecurity = new XElement("Category", new XAttribute("Name", "Security"), new XAttribute("Enable", "No"));
            AddSecurityIESecurityDefault(ref xSecurity);
            AddSecurityOSUserAccountDefault(ref xSecurity);
            xEle.Add(xSecurity);
        }

        /// <summary>
        /// One item per zone, each with a level string stored exactly as written. Every zone item
        /// starts enabled even though the IESecurity subclass itself starts disabled.
        /// </summary>
        private void AddSecurityIESecurityDefault(ref XElement xSecurity)
        {
            xSecurity.Add(new XElement("SubClass", new XAttribute("Name", "IESecurity"), new XAttribute("Enable", "No"),
                            new XElement("Item", new XAttribute("Name", "InternetZone"), new XAttribute("Value", "ENUM_MEDIUM_HIGH"), new XAttribute("Enable", "Yes")),
                            new XElement("Item", new XAttribute("Name", "IntranetZone"), new XAttribute("Value", "ENUM_MEDIUM_LOW"), new XAttribute("Enable", "Yes")),
                            new XElement("Item", new XAttribute("Name", "TrustedSitesZone"), new XAttribute("Value", "ENUM_MEDIUM"), new XAttribute("Enable", "Yes")),
                            new XElement("Item", new XAttribute("Name", "RestrictedSitesZone"), new XAttribute("Value", "ENUM_HIGH"), new XAttribute("Enable", "Yes"))));
        }

        /// <summary>
        /// Complexity uses ValueEnable instead of Value. MinPasswordAge and PasswordDuration have
        /// no Enable attribute, while the other items do. All Value attributes start empty.
        /// </summary>
        private void AddSecurityOSUserAccountDefault(ref XElement xSecurity)
        {
            xSecurity.Add(new XElement("SubClass", new XAttribute("Name", "OSUserAccount"), new XAttribute("Enable", "No"),
                           new XElement("Item", new XAttribute("Name", "Complexity"), new XAttribute("Enable", "No"), new XAttribute("ValueEnable", "No")),
                           new XElement("Item", new XAttribute("Name", "MaxPasswordAge"), new XAttribute("Value", string.Empty), new XAttribute("Enable", "No")),
                           new XElement("Item", new XAttribute("Name", "MinPasswordAge"), new XAttribute("Value", string.Empty)),
                           new XElement("Item", new XAttribute("Name", "MinPasswordLen"), new XAttribute("Value", string.Empty), new XAttribute("Enable", "No")),
                           new XElement("Item", new XAttribute("Name", "PasswordBadCount"), new XAttribute("Value", string.Empty), new XAttribute("Enable", "No")),
                           new XElement("Item", new XAttribute("Name", "PasswordDuration"), new XAttribute("Value", string.Empty))));
        }
        #endregion

        #region Green 
        /// <summary>
        /// The Green category holds its items directly, with no SubClass level. The integers pass
        /// through XAttribute, which stores them as text such as "5" or "30".
        /// </summary>
        private void AddGreenDefault(ref XElement xEle)
        {
            xEle.Add(new XElement("Category", new XAttribute("Name", "Green"), new XAttribute("Enable", "No"),
                           new XElement("Item", new XAttribute("Name", "DimDisplayOnBattery"), new XAttribute("Value", 5)),
                           new XElement("Item", new XAttribute("Name", "DimDisplayPluggedIn"), new XAttribute("Value", 0)),
                           new XElement("Item", new XAttribute("Name", "TurnOffDisplayOnBattery"), new XAttribute("Value", 10)),
                           new XElement("Item", new XAttribute("Name", "TurnOffDisplayPluggedIn"), new XAttribute("Value", 15)),
                           new XElement("Item", new XAttribute("Name", "SleepOnBattery"), new XAttribute("Value", 15)),
                           new XElement("Item", new XAttribute("Name", "SleepPluggedIn"), new XAttribute("Value", 30))));
        }
        #endregion

        #region BIOS
        /// <summary>
        /// Each BIOS password has both a Value and a PreviousValue, all empty at first.
        /// BootSequence nests one Item per device, keyed by a BootDevice attribute instead of Name.
        /// The default order is HDD, ODD, USBHDD, USBODD, NETWORK, USBFDD.
        /// </summary>
        private void AddBIOSDefault(ref XElement xEle)
        {
            xEle.Add(new XElement("Category", new XAttribute("Name", "BIOS"), new XAttribute("Enable", "No"),
                            new XElement("Item", new XAttribute("Name", "SupervisorPassword"), new XAttribute("Value", string.Empty), new XAttribute("PreviousValue", string.Empty), new XAttribute("Enable", "No")),
                            new XElement("Item", new XAttribute("Name", "UserPassword"), new XAttribute("Value", string.Empty), new XAttribute("PreviousValue", string.Empty), new XAttribute("Enable", "No")),
                            new XElement("Item", new XAttribute("Name", "BootSequence"), new XAttribute("Enable", "No"),
                                new XElement("Item", new XAttribute("BootDevice", "HDD")), new XElement("Item", new XAttribute("BootDevice", "ODD")),
                                new XElement("Item", new XAttribute("BootDevice", "USBHDD")), new XElement("Item", new XAttribute("BootDevice", "USBODD")),
                                new XElement("Item", new XAttribute("BootDevice", "NETWORK")), new XElement("Item", new XAttribute("BootDevice", "USBFDD"))),
                            new XElement("Item", new XAttribute("Name", "AssetTag"), new XAttribute("Value", string.Empty), new XAttribute("Enable", "No"))));
        }
        #endregion

        #region Device Control
        /// <summary>
        /// DeviceControl has fourteen device items directly under the category. Each has Enable,
        /// ValueEnable, LockEnable and LockValue, all set to No.
        /// </summary>
        private void AddDeviceControlDefault(ref XElement xEle)
        {
            xEle.Add(new XElement("Category", new XAttribute("Name", "DeviceControl"), new XAttribute("Enable", "No"),
                new XElement("Item", new XAttribute("Name", "USB"), new XAttribute("Enable", "No"), new XAttribute("ValueEnable", "No"), new XAttribute("LockEnable", "No"), new XAttribute("LockValue", "No")),
                new XElement("Item", new XAttribute("Name", "ThreeG"), new XAttribute("Enable", "No"), new XAttribute("ValueEnable", "No"), new XAttribute("LockEnable", "No"), new XAttribute("LockValue", "No")),
                new XElement("Item", new XAttribute("Name", "Bluetooth"), new XAttribute("Enable", "No"), new XAttribute("ValueEnable", "No"), new XAttribute("LockEnable", "No"), new XAttribute("LockValue", "No")),
                new XElement("Item", new XAttribute("Name", "ODD"), new XAttribute("Enable", "No"), new XAttribute("ValueEnable", "No"), new XAttribute("LockEnable", "No"), new XAttribute("LockValue", "No")),
                new XElement("Item", new XAttribute("Name", "LAN"), new XAttribute("Enable", "No"), new XAttribute("ValueEnable", "No"), new XAttribute("LockEnable", "No"), new XAttribute("LockValue", "No")),
                new XElement("Item", new XAttribute("Name", "WLAN"), new XAttribute("Enable", "No"), new XAttribute("ValueEnable", "No"), new XAttribute("LockEnable", "No"), new XAttribute("LockValue", "No")),
                new XElement("Item", new XAttribute("Name", "CardReader"), new XAttribute("Enable", "No"), new XAttribute("ValueEnable", "No"), new XAttribute("LockEnable", "No"), new XAttribute("LockValue", "No")),
                new XElement("Item", new XAttribute("Name", "Camera"), new XAttribute("Enable", "No"), new XAttribute("ValueEnable", "No"), new XAttribute("LockEnable", "No"), new XAttribute("LockValue", "No")),
                new XElement("Item", new XAttribute("Name", "TPM"), new XAttribute("Enable", "No"), new XAttribute("ValueEnable", "No"), new XAttribute("LockEnable", "No"), new XAttribute("LockValue", "No")),
                new XElement("Item", new XAttribute("Name", "WiMax"), new XAttribute("Enable", "No"), new XAttribute("ValueEnable", "No"), new XAttribute("LockEnable", "No"), new XAttribute("LockValue", "No")),
                new XElement("Item", new XAttribute("Name", "eSATA"), new XAttribute("Enable", "No"), new XAttribute("ValueEnable", "No"), new XAttribute("LockEnable", "No"), new XAttribute("LockValue", "No")),
                new XElement("Item", new XAttribute("Name", "Audio"), new XAttribute("Enable", "No"), new XAttribute("ValueEnable", "No"), new XAttribute("LockEnable", "No"), new XAttribute("LockValue", "No")),
                new XElement("Item", new XAttribute("Name", "Serial"), new XAttribute("Enable", "No"), new XAttribute("ValueEnable", "No"), new XAttribute("LockEnable", "No"), new XAttribute("LockValue", "No")),
                new XElement("Item", new XAttribute("Name", "Parallel"), new XAttribute("Enable", "No"), new XAttribute("ValueEnable", "No"), new XAttribute("LockEnable", "No"), new XAttribute("LockValue", "No"))
                ));


        }
        #endregion

        /// <summary>
        /// Returns true only when the name was not already listed and the profile was written.
        /// AddProfile saves the full default element before any area manager is created from the
        /// path and name. Each area's values are then applied in the order General, Security,
        /// Green, BIOS, Device Control.
        /// </summary>
        public bool NewProfile(string name, PolicyProfile profile)
        {
            bool bRes = false;
            // The check ignores case, so an existing "Lab" blocks "LAB". The default profile's
            // name is not listed, so it never blocks a new name.
            if (!IsProfileExist(name))
            {
                // Writes the default skeleton to disk first, so the profile element exists in the
                // file before the setters below are called.
                AddProfile(name);

                //General
                IGeneralPolicyProfileMgr objGenProProfileMgr = InnerPolicyFactory.GetGeneralPolicyProfileMgr(_strFilePath, name);
                // Each manager is obtained from the file path and profile name alone, so the name
                // must match what AddProfile just wrote.
                objGenProProfileMgr.SetGeneralEnable(profile.GenEnable);
                ISystemPolicyProfileMgr objSysProProfileMgr = InnerPolicyFactory.GetSystemPolicyProfileMgr(_strFilePath, name);
                objSysProProfileMgr.SetSystemEnable(profile.GenSysClassEnable);
                objSysProProfileMgr.SetWallpaperEnable(profile.GenSysWallPaperEanble);
                objSysProProfileMgr.SetWallpaper(profile.GenSysWallpaper);
                objSysProProfileMgr.SetScreenSaverEnable(profile.GenSysScrSaverEnable);
                objSysProProfileMgr.SetScreenSaver(profile.GenSysScrSaver);
                IIEHomepagePolicyProfileMgr objIEHomepageProfileMgr = InnerPolicyFactory.GetIEHomepagePolicyProfileMgr(_strFilePath, name);
                objIEHomepageProfileMgr.SetIEHomepageEnable(profile.GenSysIEHomepageClassEnable);
                objIEHomepageProfileMgr.SetIEHomepage(profile.GenSysHomepage);
                IAutoplayPolicyProfileMgr objAutoplayProfileMgr = InnerPolicyFactory.GetAutoplayPolicyProfileMgr(_strFilePath, name);
                objAutoplayProfileMgr.SetAutoplayClassEnable(profile.GenSysAutoplayClassEnable);
                objAutoplayProfileMgr.SetAutoplayEnable(profile.GenSysAutoplayEnable);
                objAutoplayProfileMgr.SetAutoplay(profile.GenSysAutoplayValue);
                objAutoplayProfileMgr.SetAutoRunEnable(profile.GenSysAutorunEnable);
                objAutoplayProfileMgr.SetAutoRun(profile.GenSysAutorunValue);

                //Security
                ISecurityPolicyProfileMgr objSecProfileMgr = InnerPolicyFactory.GetSecurityPolicyProfileMgr(_strFilePath, name);
                // Category-level enable flags are written before the subclass and item values in
                // each area, mirroring the nesting in the file.
                objSecProfileMgr.SetSecurityEnable(profile.SecEnable);
                IIESecurityPolicyProfileMgr objIESecProfileMgr = InnerPolicyFactory.GetIESecurityPolicyProfileMgr(_strFilePath, name);
                objIESecProfileMgr.SetIESecurityEnable(profile.SecIESecEnable);
                objIESecProfileMgr.SetInternetZoneEnable(profile.SecIEInternetEnable);
                objIESecProfileMgr.SetInteretZone(profile.SecIEInternetLvl);
                objIESecProfileMgr.SetIntranetZoneEnable(profile.SecIEIntranetEnable);
                objIESecProfileMgr.SetIntranetZone(profile.SecIEIntranetLvl);
                objIESecProfileMgr.SetTrustedSitesZoneEnable(profile.SecIETrustedSiteEnable);
                objIESecProfileMgr.SetTrustedSitesZone(profile.SecIETrustedSiteLvl);
                objIESecProfileMgr.SetRestrictedSitesZoneEnable(profile.SecIERestrictedSiteEnable);
                objIESecProfileMgr.SetRestrictedSitesZone(profile.SecIERestrictedSiteLvl);
                IOSUserAccountPolicyProfileMgr objOSUserAccProfileMgr = InnerPolicyFactory.GetOSUserAccountPolicyProfileMgr(_strFilePath, name);
                objOSUserAccProfileMgr.SetOSUserAccountEnable(profile.SecOSUserEnable);
                objOSUserAccProfileMgr.SetPasswordAgeEnable(profile.SecOSUserPwAgeEnable);
                objOSUserAccProfileMgr.SetMaxPasswordAge(profile.SecOSUserPwMaxAge);
                objOSUserAccProfileMgr.SetMinPasswordAge(profile.SecOSUserPwMinAge);
                objOSUserAccProfileMgr.SetMinPasswordLenEnable(profile.SecOSUserPwMinLenEnable);
                objOSUserAccProfileMgr.SetMinPasswordLen(profile.SecOSUserPwMinLen);
                objOSUserAccProfileMgr.SetPasswordComplexityEnable(profile.SecOSUserPwComplexEnable);
                objOSUserAccProfileMgr.SetPasswordComplexity(profile.SecOSUserPwComplexValue);
                objOSUserAccProfileMgr.SetPasswordLockEnable(profile.SecOSUserPwLockEnable);
                objOSUserAccProfileMgr.SetPasswordBadCount(profile.SecOSUserPwLockBadCount);
                objOSUserAccProfileMgr.SetPasswordDuration(profile.SecOSUserLockPwDuration);
                
                //Green
                IGreenPolicyProfileMgr objGreenProfileMgr = InnerPolicyFactory.GetGreenPolicyProfileMgr(_strFilePath, name);
                objGreenProfileMgr.SetGreenEnable(profile.GreenEnable);
                objGreenProfileMgr.SetDimDisplayOnBattery(profile.DimDisplayOnBattery);
                objGreenProfileMgr.SetDimDisplayPluggedIn(profile.DimDisplayPluggedIn);
                objGreenProfileMgr.SetTurnOffDisplayOnBattery(profile.TurnOffDisplayOnBattery);
                objGreenProfileMgr.SetTurnOffDisplayPluggedIn(profile.TurnOffDisplayPluggedIn);
                objGreenProfileMgr.SetComputerSleepOnBattery(profile.SleepOnBattery);
                objGreenProfileMgr.SetComputerSleepPluggedIn(profile.SleepPluggedIn);


                //BIOS
                IBIOSPolicyProfileMgr objBIOSProfileMgr = InnerPolicyFactory.GetBIOSPolicyProfileMgr(_strFilePath, name);
                objBIOSProfileMgr.SetBIOSEnable(profile.BIOSEnable);
                objBIOSProfileMgr.SetSupervisorPasswordEnable(profile.BIOSSupervisorPwEnable);
                // The four BIOS password strings pass through CommFunc.DBTxtEnc before storage,
                // and QueryProfile reverses this with DBTxtDec. Any code that writes these items
                // outside these two methods must use the same pair to stay readable.
                objBIOSProfileMgr.SetSupervisorPassword(CommLib.CommFunc.DBTxtEnc(profile.BIOSSupervisorPw));
                objBIOSProfileMgr.SetPreviousSupervisorPassword(CommLib.CommFunc.DBTxtEnc(profile.BIOSSupervisorPwPrevious));
                objBIOSProfileMgr.SetUserPasswordEnable(profile.BIOSUserPwEnable);
                objBIOSProfileMgr.SetUserPassword(CommLib.CommFunc.DBTxtEnc(profile.BIOSUserPw));
                objBIOSProfileMgr.SetPreviousUserPassword(CommLib.CommFunc.DBTxtEnc(profile.BIOSUserPwPrevious));
                objBIOSProfileMgr.SetBootSeqenceEnable(profile.BIOSBootSeqEnable);
                // The boot order is passed as the profile's collection, replacing the default
                // device list in the skeleton.
                objBIOSProfileMgr.SetBootSeqence(profile.BIOSBootSeq);
                objBIOSProfileMgr.SetAssetTagEnable(profile.BIOSAssetTagEnable);
                objBIOSProfileMgr.SetAssetTag(profile.BIOSAssetTag);

                //Device Control

                IDevCTLPolicyProfileMgr objDevCTLProfileMgr = InnerPolicyFactory.GetDevCTLPolicyProfileMgr(_strFilePath, name);
                // Each of the fourteen devices gets four setter calls, matching the four
                // attributes created in AddDeviceControlDefault.
                objDevCTLProfileMgr.SetDevCTLEnable(profile.DevCTLEnable);
                objDevCTLProfileMgr.SetUSBEnable(profile.DevCTLUSBEnable);
                objDevCTLProfileMgr.SetUSBValue(profile.DevCTLUSBValue);
                objDevCTLProfileMgr.SetUSBLockEnable(profile.DevCTLUSBLockEnable);
                objDevCTLProfileMgr.SetUSBLock(profile.DevCTLUSBLockValue);
                objDevCTLProfileMgr.Set3GEnable(profile.DevCTL3GEnable);
                objDevCTLProfileMgr.Set3GValue(profile.DevCTL3GValue);
                objDevCTLProfileMgr.Set3GLockEnable(profile.DevCTL3GLockEnable);
                objDevCTLProfileMgr.Set3GLock(profile.DevCTL3GLockValue);
                objDevCTLProfileMgr.SetBluetoothEnable(profile.DevCTLBTEnable);
                objDevCTLProfileMgr.SetBluetoothValue(profile.DevCTLBTValue);
                objDevCTLProfileMgr.SetBluetoothLockEnable(profile.DevCTLBTLockEnable);
                objDevCTLProfileMgr.SetBluetoothLock(profile.DevCTLBTLockValue);
                objDevCTLProfileMgr.SetODDEnable(profile.DevCTLODDEnable);
                objDevCTLProfileMgr.SetODDValue(profile.DevCTLODDValue);
                objDevCTLProfileMgr.SetODDLockEnable(profile.DevCTLODDockEnable);
                objDevCTLProfileMgr.SetODDLock(profile.DevCTLODDLockValue);
                objDevCTLProfileMgr.SetLANEnable(profile.DevCTLLANEnable);
                objDevCTLProfileMgr.SetLANValue(profile.DevCTLLANValue);
                objDevCTLProfileMgr.SetLANLockEnable(profile.DevCTLLANLockEnable);
                objDevCTLProfileMgr.SetLANLock(profile.DevCTLLANLockValue);
                objDevCTLProfileMgr.SetWLANEnable(profile.DevCTLWLANEnable);
                objDevCTLProfileMgr.SetWLANValue(profile.DevCTLWLANValue);
                objDevCTLProfileMgr.SetWLANLockEnable(profile.DevCTLWLANLockEnable);
                objDevCTLProfileMgr.SetWLANLock(profile.DevCTLWLANLockValue);
                objDevCTLProfileMgr.SetCardReaderEnable(profile.DevCTLCardReaderEnable);
                objDevCTLProfileMgr.SetCardReaderValue(profile.DevCTLCardReaderValue);
                objDevCTLProfileMgr.SetCardReaderLockEnable(profile.DevCTLCardReaderLockEnable);
                objDevCTLProfileMgr.SetCardReaderLock(profile.DevCTLCardReaderLockValue);
                objDevCTLProfileMgr.SetCameraEnable(profile.DevCTLCameraEnable);
                objDevCTLProfileMgr.SetCameraValue(profile.DevCTLCameraValue);
                objDevCTLProfileMgr.SetCameraLockEnable(profile.DevCTLCameraLockEnable);
                objDevCTLProfileMgr.SetCameraLock(profile.DevCTLCameraLockValue);
                objDevCTLProfileMgr.SetTPMEnable(profile.DevCTLTPMEnable);
                objDevCTLProfileMgr.SetTPMValue(profile.DevCTLTPMValue);
                objDevCTLProfileMgr.SetTPMLockEnable(profile.DevCTLTPMLockEnable);
                objDevCTLProfileMgr.SetTPMLock(profile.DevCTLTPMLockValue);
                objDevCTLProfileMgr.SetWiMaxEnable(profile.DevCTLWimaxEnable);
                objDevCTLProfileMgr.SetWiMaxValue(profile.DevCTLWimaxValue);
                objDevCTLProfileMgr.SetWiMaxLockEnable(profile.DevCTLWimaxLockEnable);
                objDevCTLProfileMgr.SetWiMaxLock(profile.DevCTLWimaxLockValue);
                objDevCTLProfileMgr.SeteSATAEnable(profile.DevCTLeSATAEnable);
                objDevCTLProfileMgr.SeteSATAValue(profile.DevCTLeSATAValue);
                objDevCTLProfileMgr.SeteSATALockEnable(profile.DevCTLeSATALockEnable);
                objDevCTLProfileMgr.SeteSATALock(profile.DevCTLeSATALockValue);
                objDevCTLProfileMgr.SetAudioEnable(profile.DevCTLAudioEnable);
                objDevCTLProfileMgr.SetAudioValue(profile.DevCTLAudioValue);
                objDevCTLProfileMgr.SetAudioLockEnable(profile.DevCTLAudioLockEnable);
                objDevCTLProfileMgr.SetAudioLock(profile.DevCTLAudioLockValue);
                objDevCTLProfileMgr.SetSerialEnable(profile.DevCTLSerialEnable);
                objDevCTLProfileMgr.SetSerialValue(profile.DevCTLSerialValue);
                objDevCTLProfileMgr.SetSerialLockEnable(profile.DevCTLSerialLockEnable);
                objDevCTLProfileMgr.SetSerialLock(profile.DevCTLSerialLockValue);
                objDevCTLProfileMgr.SetParallelEnable(profile.DevCTLParallelEnable);
                objDevCTLProfileMgr.SetParallelValue(profile.DevCTLParallelValue);
                objDevCTLProfileMgr.SetParallelLockEnable(profile.DevCTLParallelLockEnable);
                objDevCTLProfileMgr.SetParallelLock(profile.DevCTLParallelLockValue);


                // Set only after every setter has returned. If any setter throws, the exception
                // propagates and the partly filled profile stays in the file, because AddProfile
                // already saved it.
                bRes = true;
            }

            // The read rule is applied whether or not a profile was added, on every call, as long
            // as the file exists.
            if (File.Exists(_strFilePath))
            {
                try // Windows ACLs; Mono throws PlatformNotSupportedException and the file keeps its default rights
                {
                var info = new FileInfo(_strFilePath);
                var sec = info.GetAccessControl();
                sec.AddAccessRule(new FileSystemAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null), FileSystemRights.Read, AccessControlType.Allow));
                info.SetAccessControl(sec);
                }
                catch (PlatformNotSupportedException) { }
            }

            return bRes;
        }

        /// <summary>
        /// Replaces a profile by deleting it and creating it again under newProfilename from the
        /// given values. For example, "Lab" to "lab" passes the check, and "Lab" to "Office" passes
        /// only if Office is not already listed. The return value is NewProfile's result, or false
        /// when the check fails.
        /// </summary>
        public bool EditProfile(string oldProfileName, string newProfilename, PolicyProfile profile)
        {
            bool bRes = false;
            // The old name must exist, and the new name must either equal it ignoring case or be
            // unused. ToLower uses the current culture.
            if (IsProfileExist(oldProfileName) && (oldProfileName.ToLower() == newProfilename.ToLower() || !IsProfileExist(newProfilename)))
            {
                // The delete must come first. When both names match ignoring case, the old entry
                // would otherwise make NewProfile's existence check fail. If NewProfile then
                // throws, the old profile is already gone from the file.
                DeleteProfile(oldProfileName);
                // The recreated element is appended at the end of the file, not at the old
                // position.
                bRes = NewProfile(newProfilename, profile);
            }

            // The read rule is reapplied even when the edit was refused.
            if (File.Exists(_strFilePath))
            {
                try // Windows ACLs; Mono throws PlatformNotSupportedException and the file keeps its default rights
                {
                var info = new FileInfo(_strFilePath);
                var sec = info.GetAccessControl();
                sec.AddAccessRule(new FileSystemAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null), FileSystemRights.Read, AccessControlType.Allow));
                info.SetAccessControl(sec);
                }
                catch (PlatformNotSupportedException) { }
            }

            return bRes;
        }

        /// <summary>
        /// Builds a new PolicyProfile by asking each area manager for its values. Unlike the
        /// mutators, it makes no IsProfileExist check and leaves the access rules alone. That lets
        /// it read DefaultName, which IsProfileExist does not report.
        /// </summary>
        public PolicyProfile QueryProfile(string name)
        {
            // Every field below is assigned from the file, so the profile's initial values are
            // only what PolicyProfile itself sets.
            PolicyProfile profile = new PolicyProfile();

            //General
            IGeneralPolicyProfileMgr objGenProProfileMgr = InnerPolicyFactory.GetGeneralPolicyProfileMgr(_strFilePath, name);
            profile.GenEnable = objGenProProfileMgr.GetGeneralEnable();

            IIEHomepagePolicyProfileMgr objIEHomepageMgr = InnerPolicyFactory.GetIEHomepagePolicyProfileMgr(_strFilePath, name);
            profile.GenSysIEHomepageClassEnable = objIEHomepageMgr.GetIEHomepageEnable();
            profile.GenSysHomepage = objIEHomepageMgr.GetIEHomepage();

            ISystemPolicyProfileMgr objSysProProfileMgr = InnerPolicyFactory.GetSystemPolicyProfileMgr(_strFilePath, name);
            profile.GenSysClassEnable = objSysProProfileMgr.GetSystemEnable();
            profile.GenSysWallPaperEanble = objSysProProfileMgr.GetWallpaperEnable();
            profile.GenSysWallpaper = objSysProProfileMgr.GetWallpaper();
            profile.GenSysScrSaverEnable = objSysProProfileMgr.GetScreenSaverEnable();
            profile.GenSysScrSaver = objSysProProfileMgr.GetScreenSaver();

            IAutoplayPolicyProfileMgr objAutoplayProfileMgr = InnerPolicyFactory.GetAutoplayPolicyProfileMgr(_strFilePath, name);
            profile.GenSysAutoplayClassEnable = objAutoplayProfileMgr.GetAutoplayClassmEnable();
            profile.GenSysAutoplayEnable = objAutoplayProfileMgr.GetAutoplayEnable();
            profile.GenSysAutoplayValue = objAutoplayProfileMgr.GetAutoplay();
            profile.GenSysAutorunEnable = objAutoplayProfileMgr.GetAutoRunEnable();
            profile.GenSysAutorunValue = objAutoplayProfileMgr.GetAutoRun();
            

            //Security
            ISecurityPolicyProfileMgr objSecProfileMgr = InnerPolicyFactory.GetSecurityPolicyProfileMgr(_strFilePath, name);
            profile.SecEnable = objSecProfileMgr.GetSecurityEnable();
            IIESecurityPolicyProfileMgr objIESecProfileMgr = InnerPolicyFactory.GetIESecurityPolicyProfileMgr(_strFilePath, name);
            profile.SecIESecEnable = objIESecProfileMgr.GetIESecurityEnable();
            profile.SecIEInternetEnable = objIESecProfileMgr.GetInternetZoneEnable();
            profile.SecIEInternetLvl = objIESecProfileMgr.GetInteretZone();
            profile.SecIEIntranetEnable = objIESecProfileMgr.GetIntranetZoneEnable();
            profile.SecIEIntranetLvl = objIESecProfileMgr.GetIntranetZone();
            profile.SecIETrustedSiteEnable = objIESecProfileMgr.GetTrustedSitesZoneEnable();
            profile.SecIETrustedSiteLvl = objIESecProfileMgr.GetTrustedSitesZone();
            profile.SecIERestrictedSiteEnable = objIESecProfileMgr.GetRestrictedSitesZoneEnable();
            profile.SecIERestrictedSiteLvl = objIESecProfileMgr.GetRestrictedSitesZone();
            IOSUserAccountPolicyProfileMgr objOSUserAccProfileMgr = InnerPolicyFactory.GetOSUserAccountPolicyProfileMgr(_strFilePath, name);
            profile.SecOSUserEnable = objOSUserAccProfileMgr.GetOSUserAccountEnable();
            profile.SecOSUserPwAgeEnable = objOSUserAccProfileMgr.GetPasswordAgeEnable();
            profile.SecOSUserPwMaxAge = objOSUserAccProfileMgr.GetMaxPasswordAge();
            profile.SecOSUserPwMinAge = objOSUserAccProfileMgr.GetMinPasswordAge();
            profile.SecOSUserPwMinLenEnable = objOSUserAccProfileMgr.GetMinPasswordLenEnable();
            profile.SecOSUserPwMinLen = objOSUserAccProfileMgr.GetMinPasswordLen();
            profile.SecOSUserPwComplexEnable = objOSUserAccProfileMgr.GetPasswordComplexityEnable();
            profile.SecOSUserPwComplexValue = objOSUserAccProfileMgr.GetPasswordComplexity();
            profile.SecOSUserPwLockEnable = objOSUserAccProfileMgr.GetPasswordLockEnable();
            profile.SecOSUserPwLockBadCount = objOSUserAccProfileMgr.GetPasswordBadCount();
            profile.SecOSUserLockPwDuration = objOSUserAccProfileMgr.GetPasswordDuration();

            //Green
            IGreenPolicyProfileMgr objGreenProfileMgr = InnerPolicyFactory.GetGreenPolicyProfileMgr(_strFilePath, name);
            profile.GreenEnable = objGreenProfileMgr.GetGreenEnable();
            profile.DimDisplayOnBattery = objGreenProfileMgr.GetDimDisplayOnBattery();
            profile.DimDisplayPluggedIn = objGreenProfileMgr.GetDimDisplayPluggedIn();
            profile.TurnOffDisplayOnBattery = objGreenProfileMgr.GetTurnOffDisplayOnBattery();
            profile.TurnOffDisplayPluggedIn = objGreenProfileMgr.GetTurnOffDisplayPluggedIn();
            profile.SleepOnBattery = objGreenProfileMgr.GetComputerSleepOnBattery();
            profile.SleepPluggedIn = objGreenProfileMgr.GetComputerSleepPluggedIn();

            //BIOS
            IBIOSPolicyProfileMgr objBIOSProfileMgr = InnerPolicyFactory.GetBIOSPolicyProfileMgr(_strFilePath, name);
            profile.BIOSEnable = objBIOSProfileMgr.GetBIOSEnable();
            profile.BIOSSupervisorPwEnable = objBIOSProfileMgr.GetSupervisorPasswordEnable();
            // Password values are decoded with DBTxtDec, the counterpart of the DBTxtEnc applied
            // in NewProfile.
            profile.BIOSSupervisorPw = CommLib.CommFunc.DBTxtDec(objBIOSProfileMgr.GetSupervisorPassword());
            profile.BIOSSupervisorPwPrevious = CommLib.CommFunc.DBTxtDec(objBIOSProfileMgr.GetPreviousSupervisorPassword());
            profile.BIOSUserPwEnable = objBIOSProfileMgr.GetUserPasswordEnable();
            profile.BIOSUserPw = CommLib.CommFunc.DBTxtDec(objBIOSProfileMgr.GetUserPassword());
            profile.BIOSUserPwPrevious = CommLib.CommFunc.DBTxtDec(objBIOSProfileMgr.GetPreviousUserPassword());
            profile.BIOSBootSeqEnable = objBIOSProfileMgr.GetBootSeqenceEnable();
            // Copies the returned boot order into a new list owned by the profile, so later
            // changes to one list do not affect the other.
            profile.BIOSBootSeq = new List<BootSeqDev>(objBIOSProfileMgr.GetBootSeqence());
            profile.BIOSAssetTagEnable = objBIOSProfileMgr.GetAssetTagEnable();
            profile.BIOSAssetTag = objBIOSProfileMgr.GetAssetTag();

            //Device Control
            IDevCTLPolicyProfileMgr objDevCTLProfileMgr = InnerPolicyFactory.GetDevCTLPolicyProfileMgr(_strFilePath, name);
            // The Device Control fields are read in the same device order in which NewProfile
            // writes them.
            profile.DevCTLEnable = objDevCTLProfileMgr.GetDevCTLEnable();
            profile.DevCTLUSBEnable = objDevCTLProfileMgr.GetUSBEnable();
            profile.DevCTLUSBValue = objDevCTLProfileMgr.GetUSBValue();
            profile.DevCTLUSBLockEnable = objDevCTLProfileMgr.GetUSBLockEnable();
            profile.DevCTLUSBLockValue = objDevCTLProfileMgr.GetUSBLock();
            profile.DevCTL3GEnable = objDevCTLProfileMgr.Get3GEnable();
            profile.DevCTL3GValue = objDevCTLProfileMgr.Get3GValue();
            profile.DevCTL3GLockEnable = objDevCTLProfileMgr.Get3GLockEnable();
            profile.DevCTL3GLockValue = objDevCTLProfileMgr.Get3GLock();
            profile.DevCTLBTEnable = objDevCTLProfileMgr.GetBluetoothEnable();
            profile.DevCTLBTValue = objDevCTLProfileMgr.GetBluetoothValue();
            profile.DevCTLBTLockEnable = objDevCTLProfileMgr.GetBluetoothLockEnable();
            profile.DevCTLBTLockValue = objDevCTLProfileMgr.GetBluetoothLock();
            profile.DevCTLODDEnable = objDevCTLProfileMgr.GetODDEnable();
            profile.DevCTLODDValue = objDevCTLProfileMgr.GetODDValue();
            profile.DevCTLODDockEnable = objDevCTLProfileMgr.GetODDLockEnable();
            profile.DevCTLODDLockValue = objDevCTLProfileMgr.GetODDLock();
            profile.DevCTLLANEnable = objDevCTLProfileMgr.GetLANEnable();
            profile.DevCTLLANValue = objDevCTLProfileMgr.GetLANValue();
            profile.DevCTLLANLockEnable = objDevCTLProfileMgr.GetLANLockEnable();
            profile.DevCTLLANLockValue = objDevCTLProfileMgr.GetLANLock();
            profile.DevCTLWLANEnable = objDevCTLProfileMgr.GetWLANEnable();
            profile.DevCTLWLANValue = objDevCTLProfileMgr.GetWLANValue();
            profile.DevCTLWLANLockEnable = objDevCTLProfileMgr.GetWLANLockEnable();
            profile.DevCTLWLANLockValue = objDevCTLProfileMgr.GetWLANLock();
            profile.DevCTLCardReaderEnable = objDevCTLProfileMgr.GetCardReaderEnable();
            profile.DevCTLCardReaderValue = objDevCTLProfileMgr.GetCardReaderValue();
            profile.DevCTLCardReaderLockEnable = objDevCTLProfileMgr.GetCardReaderLockEnable();
            profile.DevCTLCardReaderLockValue = objDevCTLProfileMgr.GetCardReaderLock();
            profile.DevCTLCameraEnable = objDevCTLProfileMgr.GetCameraEnable();
            profile.DevCTLCameraValue = objDevCTLProfileMgr.GetCameraValue();
            profile.DevCTLCameraLockEnable = objDevCTLProfileMgr.GetCameraLockEnable();
            profile.DevCTLCameraLockValue = objDevCTLProfileMgr.GetCameraLock();
            profile.DevCTLTPMEnable = objDevCTLProfileMgr.GetTPMEnable();
            profile.DevCTLTPMValue = objDevCTLProfileMgr.GetTPMValue();
            profile.DevCTLTPMLockEnable = objDevCTLProfileMgr.GetTPMLockEnable();
            profile.DevCTLTPMLockValue = objDevCTLProfileMgr.GetTPMLock();
            profile.DevCTLWimaxEnable = objDevCTLProfileMgr.GetWiMaxEnable();
            profile.DevCTLWimaxValue = objDevCTLProfileMgr.GetWiMaxValue();
            profile.DevCTLWimaxLockEnable = objDevCTLProfileMgr.GetWiMaxLockEnable();
            profile.DevCTLWimaxLockValue = objDevCTLProfileMgr.GetWiMaxLock();
            profile.DevCTLeSATAEnable = objDevCTLProfileMgr.GeteSATAEnable();
            profile.DevCTLeSATAValue = objDevCTLProfileMgr.GeteSATAValue();
            profile.DevCTLeSATALockEnable = objDevCTLProfileMgr.GeteSATALockEnable();
            profile.DevCTLeSATALockValue = objDevCTLProfileMgr.GeteSATALock();
            profile.DevCTLAudioEnable = objDevCTLProfileMgr.GetAudioEnable();
            profile.DevCTLAudioValue = objDevCTLProfileMgr.GetAudioValue();
            profile.DevCTLAudioLockEnable = objDevCTLProfileMgr.GetAudioLockEnable();
            profile.DevCTLAudioLockValue = objDevCTLProfileMgr.GetAudioLock();
            profile.DevCTLSerialEnable = objDevCTLProfileMgr.GetSerialEnable();
            profile.DevCTLSerialValue = objDevCTLProfileMgr.GetSerialValue();
            profile.DevCTLSerialLockEnable = objDevCTLProfileMgr.GetSerialLockEnable();
            profile.DevCTLSerialLockValue = objDevCTLProfileMgr.GetSerialLock();
            profile.DevCTLParallelEnable = objDevCTLProfileMgr.GetParallelEnable();
            profile.DevCTLParallelValue = objDevCTLProfileMgr.GetParallelValue();
            profile.DevCTLParallelLockEnable = objDevCTLProfileMgr.GetParallelLockEnable();
            profile.DevCTLParallelLockValue = objDevCTLProfileMgr.GetParallelLock();
            
            return profile;
        }

        /// <summary>
        /// Reads the hidden default profile that was created together with the file.
        /// </summary>
        public PolicyProfile QueryProfile()
        {
            return QueryProfile(DefaultName);
        }

        /// <summary>
        /// Removes a profile by name, ignoring case. Returns false when the name is not listed,
        /// which includes DefaultName.
        /// </summary>
        public bool DeleteProfile(string name)
        {
            bool bRes = false;
            if (IsProfileExist(name))
            {
                // Loads the file again after the existence check, which loaded it once already
                // through GetAllProfileName.
                XElement xEle = XElement.Load(_strFilePath);
                // Compares each root child's Name attribute after ToLower, the same rule
                // IsProfileExist uses.
                var ele = xEle.Elements().Where(e1 => e1.Attribute("Name").Value.ToLower() == name.ToLower());
                // Only the first matching element is removed. IsProfileExist already confirmed a
                // listed match, so ElementAt(0) finds one.
                ele.ElementAt(0).Remove();
                xEle.Save(_strFilePath);
                bRes = true;
            }

            if (File.Exists(_strFilePath))
            {
                try // Windows ACLs; Mono throws PlatformNotSupportedException and the file keeps its default rights
                {
                var info = new FileInfo(_strFilePath);
                var sec = info.GetAccessControl();
                sec.AddAccessRule(new FileSystemAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null), FileSystemRights.Read, AccessControlType.Allow));
                info.SetAccessControl(sec);
                }
                catch (PlatformNotSupportedException) { }
            }

            return bRes;
        }

        /// <summary>
        /// Changes only the Name attribute and keeps all settings. Unlike EditProfile, newName is
        /// not checked against existing names, and it is stored with the casing given.
        /// </summary>
        public bool RenameProfile(string oldName, string newName)
        {
            bool bRes = false ;
            if (IsProfileExist(oldName))
            {
                XElement xEle = XElement.Load(_strFilePath);
                var ele = xEle.Elements().Where(e1 => e1.Attribute("Name").Value.ToLower() == oldName.ToLower());
                // Updates the first element whose name matches oldName ignoring case. Any other
                // matching elements keep their names.
                ele.ElementAt(0).Attribute("Name").Value = newName;
                xEle.Save(_strFilePath);
                bRes = true;
            }

            // The read rule is reapplied after the rename, and also when oldName was not found.
            if (File.Exists(_strFilePath))
            {
                try // Windows ACLs; Mono throws PlatformNotSupportedException and the file keeps its default rights
                {
                var info = new FileInfo(_strFilePath);
                var sec = info.GetAccessControl();
                sec.AddAccessRule(new FileSystemAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null), FileSystemRights.Read, AccessControlType.Allow));
                info.SetAccessControl(sec);
                }
                catch (PlatformNotSupportedException) { }
            }

            return bRes;
        }

        /// <summary>
        /// Case-insensitive membership test over GetAllProfileName, so it reloads the file on every
        /// call and never reports DefaultName.
        /// </summary>
        public bool IsProfileExist(string name)
        {
            bool bRes = false;
            var list = GetAllProfileName();
            foreach (string s in list)
            {
                // Both sides are lowered with the current culture before comparing. For example,
                // "Lab" and "LAB" both become "lab" and match.
                if (s.ToLower() == name.ToLower())
                {
                    bRes = true;
                    break;
                }
            }
            return bRes;
        }

        /// <summary>
        /// Returns a new list holding the Name attribute of every direct child of the root except
        /// the default profile, sorted with the default culture-aware string comparer. For example,
        /// children Zeta, the default, and alpha give [alpha, Zeta].
        /// </summary>
        public List<string> GetAllProfileName()
        {
            List<string> lstName = new List<string>();
            // XElement.Load throws if the file is missing or not well-formed XML, and every public
            // method except QueryProfile reaches this call.
            XElement xEle = XElement.Load(_strFilePath);
            var lst = from e1 in xEle.Elements()
                      select e1.Attribute("Name").Value;

            foreach (string s in lst)
            {
                // An exact, case-sensitive comparison, unlike the ToLower matching used elsewhere
                // in the class.
                if (s == DefaultName) continue;
                lstName.Add(s);
            }
            // Sorting makes the result independent of the order in which profiles sit in the file.
            lstName.Sort();
            return lstName;
        }
    }
}
