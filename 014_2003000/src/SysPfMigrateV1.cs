/*
 * Reads policy profiles from SysPolicyProfile.xml under the source path and recreates each one,
 * except the default profile, through the policy profile manager for the database path. Action
 * runs GetData and then Migrate, and the two share the dicMigData dictionary, keyed by each
 * profile's Name attribute. GetData calls five section readers on every profile element; each
 * scans the element's children by their Name attribute and copies attribute strings into a new V1
 * section object. Migrate turns those strings into a fresh PolicyProfile per entry using inherited
 * converter helpers, disables wallpaper and screen saver settings whose files are missing, and
 * passes the result to NewProfile.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml.Linq;
using System.Xml.Serialization;
using CommLib;
using XMLParser;
using System.Data.SQLite;
using SysPfMgr;

namespace MigMgr
{
    /// <summary>
    /// migration Class - SysPfClient V1
    /// </summary>
    class SysPfMigrateV1: SysPfMigrateBase< SysPfV1 >
    {
        /// <summary>
        /// Default Constructor
        /// </summary>
        public SysPfMigrateV1( string strSrcPath, string strDBPath ) : base( strSrcPath, strDBPath )
        {
            // The dictionary starts empty and only GetData fills it, using Add. Running GetData a
            // second time on the same instance adds the same profile names again, so Add throws
            // ArgumentException on the first repeat. Calling Migrate alone, before GetData, finds
            // no entries and writes nothing.
            dicMigData = new Dictionary< string, SysPfV1 >( );
        }

        #region Get Data
        /// <summary>
        /// Get Migrate Data
        /// </summary>
        public override void GetData( )
        {
            
            #region CP Data

            // The file name is appended after a backslash, so _strSrcPath names a directory and is
            // expected to have no trailing separator. XElement.Load throws if the file is missing
            // or is not well-formed XML. Because this happens before the loop, no profile reaches
            // the dictionary in that case.
            XElement xeXml = XElement.Load( _strSrcPath + "\\SysPolicyProfile.xml" );
            // Only the root's direct child elements are taken, and each is treated as one profile
            // whatever its element name. A root with no children gives zero iterations and an
            // empty dictionary, so Migrate then does nothing.
            var v = from xe in xeXml.Elements( )
                    select xe;
            // The query is deferred, so Count and ElementAt walk the root's children again on each
            // pass. The result stays consistent because nothing here changes the loaded tree.
            for( int i = 0; i < v.Count( ); i++ )
            {
                XElement xe = v.ElementAt( i );
                // The five readers are independent: each looks in the same profile element for its
                // own Name-tagged section and returns a new object, left at defaults when that
                // section is absent. None of them reassigns the ref argument, so xe still refers
                // to this profile when its Name is read below, and their call order does not
                // matter.
                SysPfGeneralV1 sps = GetGeneral( ref xe );
                SysPfSecurityV1 sec = GetSecurity( ref xe );
                SysPfGreenV1 greeen = GetGreen( ref xe );
                SysPfDevCTLV1 devCTL = GetDevCTL( ref xe );
                SysPfBIOSV1 bios = GetBIOS( ref xe );

                // The profile's Name attribute becomes the dictionary key and later the name
                // passed to NewProfile. A profile element without Name makes Attribute return
                // null, and .Value then throws NullReferenceException. Two profiles with the same
                // Name make Add throw ArgumentException, which stops GetData with the earlier
                // profiles already added.
                dicMigData.Add( xe.Attribute( "Name" ).Value, new SysPfV1( ) 
                    { general = sps, security = sec, green = greeen, deviceCTL = devCTL, bios = bios } );
            }

            #endregion
        }

        /// <summary>
        /// Convert func name prefix rule: "FuncName" + "V" + "old version"
        /// </summary>
        public override void Migrate( )
        {
            // Both locals are declared once outside the loop. tmp is replaced by a new
            // PolicyProfile for every migrated entry, so no setting carries over from one profile
            // to the next.
            SysPfMgr.IPolicyProfileMgr ifPPMgr;
            SysPfMgr.PolicyProfile tmp;
            foreach( KeyValuePair< string, SysPfV1 > item in dicMigData )
            {
                // A manager is requested from the factory for every entry, including the default
                // one that is then skipped. With an empty dictionary the factory is never called.
                ifPPMgr = SysPfMgr.PolicyFactory.GetPolicyProfileMgr( _strDBPath );
                // String inequality is ordinal and case-sensitive. Only a profile whose Name
                // equals DefaultName exactly is left out; a name that differs only in letter case
                // is migrated like any other.
                if( item.Key != SysPfMgr.XMLPolicyProfileMgr.DefaultName )
                {
                    tmp = new SysPfMgr.PolicyProfile( );

                    // The general, security, green, deviceCTL and bios members are never null
                    // here. GetData stores whatever its readers return, and every reader returns a
                    // new instance even when its section is missing. Fields a reader never set
                    // keep the defaults of their V1 type, and those defaults are what the
                    // converters receive.
                    tmp.GenEnable = strToBool( item.Value.general.GenEnable );
                    tmp.GenSysClassEnable = strToBool( item.Value.general.GenSysClassEnable );
                    tmp.GenSysWallPaperEanble = strToBool( item.Value.general.GenSysWallPaperEanble );
                    // Wallpaper, screen saver and homepage values are copied as the raw strings
                    // read from the XML, with no conversion. The wallpaper and screen saver paths
                    // are checked against the file system further down.
                    tmp.GenSysWallpaper = item.Value.general.GenSysWallpaper;
                    tmp.GenSysScrSaverEnable = strToBool( item.Value.general.GenSysScrSaverEnable );
                    tmp.GenSysScrSaver = item.Value.general.GenSysScrSaver;
                    tmp.GenSysIEHomepageClassEnable = strToBool( item.Value.general.GenSysIEHomepageClassEnable );
                    tmp.GenSysHomepage = item.Value.general.GenSysHomepage;
                    tmp.GenSysAutoplayClassEnable = strToBool( item.Value.general.GenSysAutoplayClassEnable );
                    tmp.GenSysAutoplayEnable = strToBool( item.Value.general.GenSysAutoplayEnable );
                    // GenSysAutoplayValue and GenSysAutorunValue hold the ValueEnable attribute,
                    // while the matching Enable properties hold the Enable attribute. So the two
                    // booleans for Autoplay, and the two for Autorun, each come from different
                    // attributes of one element.
                    tmp.GenSysAutoplayValue = strToBool( item.Value.general.GenSysAutoplayValue );
                    tmp.GenSysAutorunEnable = strToBool( item.Value.general.GenSysAutorunEnable );
                    tmp.GenSysAutorunValue = strToBool( item.Value.general.GenSysAutorunValue );

                    // The security block splits the conversions. Enable attributes pass through
                    // strToBool, the four zone levels through strToIESec, and the age, length,
                    // bad-count and duration numbers through strToInt32.
                    tmp.SecEnable = strToBool( item.Value.security.SecEnable );
                    tmp.SecIESecEnable = strToBool( item.Value.security.SecIESecEnable );
                    tmp.SecIEInternetEnable = strToBool( item.Value.security.SecIEInternetEnable );
                    // Each zone level comes from the zone element's Value attribute, not from a
                    // ValueEnable flag, which is why it goes through strToIESec instead of the
                    // boolean converter.
                    tmp.SecIEInternetLvl = strToIESec( item.Value.security.SecIEInternetLvl );
                    tmp.SecIEIntranetEnable = strToBool( item.Value.security.SecIEIntranetEnable );
                    tmp.SecIEIntranetLvl = strToIESec( item.Value.security.SecIEIntranetLvl );
                    tmp.SecIETrustedSiteEnable = strToBool( item.Value.security.SecIETrustedSiteEnable );
                    tmp.SecIETrustedSiteLvl = strToIESec( item.Value.security.SecIETrustedSiteLvl );
                    tmp.SecIERestrictedSiteEnable = strToBool( item.Value.security.SecIERestrictedSiteEnable );
                    tmp.SecIERestrictedSiteLvl = strToIESec( item.Value.security.SecIERestrictedSiteLvl );
                    tmp.SecOSUserEnable = strToBool( item.Value.security.SecOSUserEnable );
                    tmp.SecOSUserPwComplexEnable = strToBool( item.Value.security.SecOSUserPwComplexEnable );
                    tmp.SecOSUserPwComplexValue = strToBool( item.Value.security.SecOSUserPwComplexValue );
                    // A single age flag, read from the MaxPasswordAge element, governs both
                    // SecOSUserPwMaxAge and SecOSUserPwMinAge. GetSecurity reads only Value from
                    // MinPasswordAge and takes no separate enable for it.
                    tmp.SecOSUserPwAgeEnable = strToBool( item.Value.security.SecOSUserPwAgeEnable );
                    tmp.SecOSUserPwMaxAge = strToInt32( item.Value.security.SecOSUserPwMaxAge );
                    tmp.SecOSUserPwMinAge = strToInt32( item.Value.security.SecOSUserPwMinAge );
                    tmp.SecOSUserPwMinLenEnable = strToBool( item.Value.security.SecOSUserPwMinLenEnable );
                    tmp.SecOSUserPwMinLen = strToInt32( item.Value.security.SecOSUserPwMinLen );
                    // The lock flag likewise comes only from PasswordBadCount. PasswordDuration
                    // contributes just its Value, to SecOSUserLockPwDuration.
                    tmp.SecOSUserPwLockEnable = strToBool( item.Value.security.SecOSUserPwLockEnable );
                    tmp.SecOSUserPwLockBadCount = strToInt32( item.Value.security.SecOSUserPwLockBadCount );
                    tmp.SecOSUserLockPwDuration = strToInt32( item.Value.security.SecOSUserLockPwDuration );

                    // The six power timings come from Value attributes in the Green section and
                    // all go through strToInt32. GreenEnable is the only flag in this group.
                    tmp.GreenEnable = strToBool( item.Value.green.GreenEnable );
                    tmp.DimDisplayOnBattery = strToInt32( item.Value.green.DimDisplayOnBattery );
                    tmp.DimDisplayPluggedIn = strToInt32( item.Value.green.DimDisplayPluggedIn );
                    tmp.TurnOffDisplayOnBattery = strToInt32( item.Value.green.TurnOffDisplayOnBattery );
                    tmp.TurnOffDisplayPluggedIn = strToInt32( item.Value.green.TurnOffDisplayPluggedIn );
                    tmp.SleepOnBattery = strToInt32( item.Value.green.SleepOnBattery );
                    tmp.SleepPluggedIn = strToInt32( item.Value.green.SleepPluggedIn );

                    // Twelve devices follow, four properties each, in the order GetDevCTL reads
                    // them. The Enable, ValueEnable, LockEnable and LockValue attributes become
                    // the ...Enable, ...Value, ...LockEnable and ...LockValue properties, all
                    // through strToBool.
                    tmp.DevCTLEnable = strToBool( item.Value.deviceCTL.DevCTLEnable );
                    tmp.DevCTLUSBEnable = strToBool( item.Value.deviceCTL.DevCTLUSBEnable );
                    tmp.DevCTLUSBValue = strToBool( item.Value.deviceCTL.DevCTLUSBValue );
                    tmp.DevCTLUSBLockEnable = strToBool( item.Value.deviceCTL.DevCTLUSBLockEnable );
                    tmp.DevCTLUSBLockValue = strToBool( item.Value.deviceCTL.DevCTLUSBLockValue );
                    tmp.DevCTL3GEnable = strToBool( item.Value.deviceCTL.DevCTL3GEnable );
                    tmp.DevCTL3GValue = strToBool( item.Value.deviceCTL.DevCTL3GValue );
                    tmp.DevCTL3GLockEnable = strToBool( item.Value.deviceCTL.DevCTL3GLockEnable );
                    tmp.DevCTL3GLockValue = strToBool( item.Value.deviceCTL.DevCTL3GLockValue );
                    tmp.DevCTLBTEnable = strToBool( item.Value.deviceCTL.DevCTLBTEnable );
                    tmp.DevCTLBTValue = strToBool( item.Value.deviceCTL.DevCTLBTValue );
                    tmp.DevCTLBTLockEnable = strToBool( item.Value.deviceCTL.DevCTLBTLockEnable );
                    tmp.DevCTLBTLockValue = strToBool( item.Value.deviceCTL.DevCTLBTLockValue );
                    tmp.DevCTLODDEnable = strToBool( item.Value.deviceCTL.DevCTLODDEnable );
                    tmp.DevCTLODDValue = strToBool( item.Value.deviceCTL.DevCTLODDValue );
                    tmp.DevCTLODDockEnable = strToBool( item.Value.deviceCTL.DevCTLODDockEnable );
                    tmp.DevCTLODDLockValue = strToBool( item.Value.deviceCTL.DevCTLODDLockValue );
                    tmp.DevCTLLANEnable = strToBool( item.Value.deviceCTL.DevCTLLANEnable );
                    tmp.DevCTLLANValue = strToBool( item.Value.deviceCTL.DevCTLLANValue );
                    tmp.DevCTLLANLockEnable = strToBool( item.Value.deviceCTL.DevCTLLANLockEnable );
                    tmp.DevCTLLANLockValue = strToBool( item.Value.deviceCTL.DevCTLLANLockValue );
                    tmp.DevCTLWLANEnable = strToBool( item.Value.deviceCTL.DevCTLWLANEnable );
                    tmp.DevCTLWLANValue = strToBool( item.Value.deviceCTL.DevCTLWLANValue );
                    tmp.DevCTLWLANLockEnable = strToBool( item.Value.deviceCTL.DevCTLWLANLockEnable );
                    tmp.DevCTLWLANLockValue = strToBool( item.Value.deviceCTL.DevCTLWLANLockValue );
                    tmp.DevCTLCardReaderEnable = strToBool( item.Value.deviceCTL.DevCTLCardReaderEnable );
                    tmp.DevCTLCardReaderValue = strToBool( item.Value.deviceCTL.DevCTLCardReaderValue );
                    tmp.DevCTLCardReaderLockEnable = strToBool( item.Value.deviceCTL.DevCTLCardReaderLockEnable );
                    tmp.DevCTLCardReaderLockValue = strToBool( item.Value.deviceCTL.DevCTLCardReaderLockValue );
                    tmp.DevCTLCameraEnable = strToBool( item.Value.deviceCTL.DevCTLCameraEnable );
                    tmp.DevCTLCameraValue = strToBool( item.Value.deviceCTL.DevCTLCameraValue );
                    tmp.DevCTLCameraLockEnable = strToBool( item.Value.deviceCTL.DevCTLCameraLockEnable );
                    tmp.DevCTLCameraLockValue = strToBool( item.Value.deviceCTL.DevCTLCameraLockValue );
                    tmp.DevCTLTPMEnable = strToBool( item.Value.deviceCTL.DevCTLTPMEnable );
                    tmp.DevCTLTPMValue = strToBool( item.Value.deviceCTL.DevCTLTPMValue );
                    tmp.DevCTLTPMLockEnable = strToBool( item.Value.deviceCTL.DevCTLTPMLockEnable );
                    tmp.DevCTLTPMLockValue = strToBool( item.Value.deviceCTL.DevCTLTPMLockValue );
                    tmp.DevCTLWimaxEnable = strToBool( item.Value.deviceCTL.DevCTLWimaxEnable );
                    tmp.DevCTLWimaxValue = strToBool( item.Value.deviceCTL.DevCTLWimaxValue );
                    tmp.DevCTLWimaxLockEnable = strToBool( item.Value.deviceCTL.DevCTLWimaxLockEnable );
                    tmp.DevCTLWimaxLockValue = strToBool( item.Value.deviceCTL.DevCTLWimaxLockValue );
                    tmp.DevCTLeSATAEnable = strToBool( item.Value.deviceCTL.DevCTLeSATAEnable );
                    tmp.DevCTLeSATAValue = strToBool( item.Value.deviceCTL.DevCTLeSATAValue );
                    tmp.DevCTLeSATALockEnable = strToBool( item.Value.deviceCTL.DevCTLeSATALockEnable );
                    tmp.DevCTLeSATALockValue = strToBool( item.Value.deviceCTL.DevCTLeSATALockValue );
                    tmp.DevCTLAudioEnable = strToBool( item.Value.deviceCTL.DevCTLAudioEnable );
                    tmp.DevCTLAudioValue = strToBool( item.Value.deviceCTL.DevCTLAudioValue );
                    tmp.DevCTLAudioLockEnable = strToBool( item.Value.deviceCTL.DevCTLAudioLockEnable );
                    tmp.DevCTLAudioLockValue = strToBool( item.Value.deviceCTL.DevCTLAudioLockValue );

                    // The BIOS passwords and their previous values are copied as the strings
                    // GetBIOS produced with CommFunc.DBTxtDec, with no further conversion here.
                    // The asset tag is also copied unchanged.
                    tmp.BIOSEnable = strToBool( item.Value.bios.BIOSEnable );
                    tmp.BIOSSupervisorPwEnable = strToBool( item.Value.bios.BIOSSupervisorPwEnable );
                    tmp.BIOSSupervisorPw = item.Value.bios.BIOSSupervisorPw;
                    tmp.BIOSSupervisorPwPrevious = item.Value.bios.BIOSSupervisorPwPrevious;
                    tmp.BIOSUserPwEnable = strToBool( item.Value.bios.BIOSUserPwEnable );
                    tmp.BIOSUserPw = item.Value.bios.BIOSUserPw;
                    tmp.BIOSUserPwPrevious = item.Value.bios.BIOSUserPwPrevious;
                    tmp.BIOSBootSeqEnable = strToBool( item.Value.bios.BIOSBootSeqEnable );
                    // Each boot device string is converted with strToBootSeq, and the results keep
                    // the order in which the BootDevice children appeared in the XML. ToList runs
                    // the conversion now rather than lazily, so every device is converted before
                    // the profile is stored.
                    tmp.BIOSBootSeq = item.Value.bios.BIOSBootSeq.Select( e => strToBootSeq( e ) ).ToList( );
                    tmp.BIOSAssetTagEnable = strToBool( item.Value.bios.BIOSAssetTagEnable );
                    tmp.BIOSAssetTag = item.Value.bios.BIOSAssetTag;


                    #region 驗證Profile資料正確性
                    // This check must come after the field copies above, because it overrides the
                    // GenSysWallPaperEanble value just set from the XML. File.Exists returns false
                    // for null, empty or invalid paths. So a missing Wallpaper entry, or a path to
                    // a file absent on this machine, leaves the wallpaper disabled with an empty
                    // path, whatever the XML said.
                    if( !File.Exists( tmp.GenSysWallpaper ) )
                    {
                        tmp.GenSysWallPaperEanble = false;
                        tmp.GenSysWallpaper = string.Empty;
                    }
                    // The screen saver gets the same treatment. For example, a profile with Enable
                    // true and a Value naming a file that does not exist is stored with
                    // GenSysScrSaverEnable false and GenSysScrSaver empty.
                    if( !File.Exists( tmp.GenSysScrSaver ) )
                    {
                        tmp.GenSysScrSaverEnable = false;
                        tmp.GenSysScrSaver = string.Empty;
                    }
                    #endregion

                    // The profile is stored under the Name it had in the XML, after both file
                    // checks, so the manager receives only the adjusted values.
                    ifPPMgr.NewProfile( item.Key, tmp );
                }
            }
        }

        /// <summary>
        /// Upgrade Action
        /// </summary>
        public override void Action( )
        {
            // GetData must run before Migrate, since Migrate reads only what GetData put into
            // dicMigData. An exception in GetData, such as a missing file or a duplicate name,
            // stops Action before any profile is written.
            GetData( );
            Migrate( );
        }
        #endregion

        #region Multi Data
        /// <summary>
        /// Get SysPolicyProfile _General Data
        /// </summary>
        /// <param name="xePf">policyprofile data</param>
        /// <returns>_General value</returns>
        public SysPfGeneralV1 GetGeneral( ref XElement xePf )
        {
            // A fresh object is returned on every call. If the profile has no General child, all
            // its fields stay at their defaults and Migrate converts those defaults.
            SysPfGeneralV1 sps = new SysPfGeneralV1( );
            // Every direct child of the profile must carry a Name attribute, otherwise evaluating
            // the where clause throws NullReferenceException. The same holds in each section
            // reader below.
            var vGen = from gen in xePf.Elements( )
                       where gen.Attribute( "Name" ).Value == "General"
                       select gen;

            // Only the first General child is used, and any later one with the same Name is
            // ignored. Its Enable attribute is required, because .Value on a missing attribute
            // throws.
            if( vGen.Count( ) > 0 )
            {
                sps.GenEnable = vGen.ElementAt( 0 ).Attribute( "Enable" ).Value;
                var vGenItemList = from item in vGen.ElementAt( 0 ).Elements( )
                                   select item;

                #region GenItemList

                // Each child of General is matched by its Name and handled by one branch, and
                // continue skips the remaining tests. Children with other names fall through and
                // are ignored. If two children share a name, the later one overwrites the fields
                // the earlier one set.
                for( int j = 0; j < vGenItemList.Count( ); j++ )
                {
                    #region GeneralSystemSetting

                    // SystemSetting keeps its class flag in its own Enable attribute and holds
                    // Wallpaper and ScreenSaver children. Each of those gives a path in Value and
                    // a flag in Enable; a missing child leaves its two fields unset.
                    if( vGenItemList.ElementAt( j ).Attribute( "Name" ).Value == "SystemSetting" )
                    {
                        sps.GenSysClassEnable = vGenItemList.ElementAt( j ).Attribute( "Enable" ).Value;
                        var vGenItemSub = from sub in vGenItemList.ElementAt( j ).Elements( )
                                          where sub.Attribute( "Name" ).Value == "Wallpaper"
                                          select sub;
                        if( vGenItemSub.Count( ) > 0 )
                        {
                            sps.GenSysWallpaper = vGenItemSub.ElementAt( 0 ).Attribute( "Value" ).Value;
                            sps.GenSysWallPaperEanble = vGenItemSub.ElementAt( 0 ).Attribute( "Enable" ).Value;
                        }
                        vGenItemSub = null;
                        vGenItemSub = from sub in vGenItemList.ElementAt( j ).Elements( )
                                      where sub.Attribute( "Name" ).Value == "ScreenSaver"
                                      select sub;
                        if( vGenItemSub.Count( ) > 0 )
                        {
                            sps.GenSysScrSaver = vGenItemSub.ElementAt( 0 ).Attribute( "Value" ).Value;
                            sps.GenSysScrSaverEnable = vGenItemSub.ElementAt( 0 ).Attribute( "Enable" ).Value;
                        }
                        continue;
                    }

                    #endregion

                    #region GeneralIEHomepage

                    if( vGenItemList.ElementAt( j ).Attribute( "Name" ).Value == "IEHomepage" )
                    {
                        sps.GenSysIEHomepageClassEnable = vGenItemList.ElementAt( j ).Attribute( "Enable" ).Value;
                        // This query projects straight to the Value attribute, so only the Value
                        // of the first child named Homepage is kept. Every child named Homepage
                        // must have a Value attribute, or evaluating Count throws.
                        var vIEHomepage = from s in vGenItemList.ElementAt( j ).Elements( )
                                          where s.Attribute( "Name" ).Value == "Homepage"
                                          select s.Attribute( "Value" ).Value;
                        if( vIEHomepage.Count( ) > 0 )
                        {
                            sps.GenSysHomepage = vIEHomepage.ElementAt( 0 );
                        }
                        continue;
                    }

                    #endregion

                    #region GeneralAutoplayAutorunSetting

                    // The group element and the child inside it are both named Autoplay. The query
                    // below searches only the group's children, so it finds the inner element and
                    // not the group itself.
                    if( vGenItemList.ElementAt( j ).Attribute( "Name" ).Value == "Autoplay" )
                    {
                        sps.GenSysAutoplayClassEnable = vGenItemList.ElementAt( j ).Attribute( "Enable" ).Value;
                        var vAutoplay = from a in vGenItemList.ElementAt( j ).Elements( )
                                        where a.Attribute( "Name" ).Value == "Autoplay"
                                        select a;
                        if( vAutoplay.Count( ) > 0 )
                        {
                            // 1 true, 0 false
                            sps.GenSysAutoplayValue = vAutoplay.ElementAt( 0 ).Attribute( "ValueEnable" ).Value;
                            sps.GenSysAutoplayEnable = vAutoplay.ElementAt( 0 ).Attribute( "Enable" ).Value;
                        }
                        // Autorun sits in the same Autoplay group, and its ValueEnable and Enable
                        // are read exactly as for the inner Autoplay element.
                        var vAutorun = from aa in vGenItemList.ElementAt( j ).Elements( )
                                       where aa.Attribute( "Name" ).Value == "Autorun"
                                       select aa;
                        if( vAutorun.Count( ) > 0 )
                        {
                            // 1 true, 0 false
                            sps.GenSysAutorunValue = vAutorun.ElementAt( 0 ).Attribute( "ValueEnable" ).Value;
                            sps.GenSysAutorunEnable = vAutorun.ElementAt( 0 ).Attribute( "Enable" ).Value;
                        }
                        continue;
                    }

                    #endregion
                }
                #endregion
            }
            // Fields for absent groups stay unset. For example, a profile whose General has only
            // an IEHomepage child returns no wallpaper, screen saver or autoplay values.
            return sps;
        }

        /// <summary>
        /// Get SysPolicyProfile _Security Data
        /// </summary>
        /// <param name="xePf">policyprofile data</param>
        /// <returns>_Security value</returns>
        public SysPfSecurityV1 GetSecurity( ref XElement xePf )
        {
            // Like the other readers, this returns a new object even when there is no Security
            // child, so the caller always gets a non-null section.
            SysPfSecurityV1 sec = new SysPfSecurityV1( );
            var v = from s in xePf.Elements( )
                    where s.Attribute( "Name" ).Value == "Security"
                    select s;
            if( v.Count( ) > 0 )
            {
                sec.SecEnable = v.ElementAt( 0 ).Attribute( "Enable" ).Value;
                // Security children are dispatched by Name to IESecurity or OSUserAccount, and any
                // other name is skipped. Within a group, only the first child with each zone or
                // setting name is read.
                var vx = from sc in v.ElementAt( 0 ).Elements( )
                         select sc;
                for( int j = 0; j < vx.Count( ); j++ )
                {
                    #region SecurityIESecurity

                    // IESecurity holds one child per zone: InternetZone, IntranetZone,
                    // TrustedSitesZone and RestrictedSitesZone. Each gives an Enable flag and a
                    // Value level, and a missing zone leaves its pair of fields unset.
                    if( vx.ElementAt( j ).Attribute( "Name" ).Value == "IESecurity" )
                    {
                        sec.SecIESecEnable = vx.ElementAt( j ).Attribute( "Enable" ).Value;
                        var ie = from i in vx.ElementAt( j ).Elements( )
                                 where i.Attribute( "Name" ).Value == "InternetZone"
                                 select i;
                        if( ie.Count( ) > 0 )
                        {
                            // 1 true, 0 false
                            sec.SecIEInternetEnable = ie.ElementAt( 0 ).Attribute( "Enable" ).Value;
                            sec.SecIEInternetLvl = ie.ElementAt( 0 ).Attribute( "Value" ).Value;
                        }
                        var ii = from i in vx.ElementAt( j ).Elements( )
                                 where i.Attribute( "Name" ).Value == "IntranetZone"
                                 select i;
                        if( ii.Count( ) > 0 )
                        {
                            // 1 true, 0 false
                            sec.SecIEIntranetEnable = ii.ElementAt( 0 ).Attribute( "Enable" ).Value;
                            sec.SecIEIntranetLvl = ii.ElementAt( 0 ).Attribute( "Value" ).Value;
                        }
                        var it = from i in vx.ElementAt( j ).Elements( )
                                 where i.Attribute( "Name" ).Value == "TrustedSitesZone"
                                 select i;
                        if( it.Count( ) > 0 )
                        {
                            // 1 true, 0 false
                            sec.SecIETrustedSiteEnable = it.ElementAt( 0 ).Attribute( "Enable" ).Value;
                            sec.SecIETrustedSiteLvl = it.ElementAt( 0 ).Attribute( "Value" ).Value;
                        }
                        var ir = from i in vx.ElementAt( j ).Elements( )
                                 where i.Attribute( "Name" ).Value == "RestrictedSitesZone"
                                 select i;
                        if( ir.Count( ) > 0 )
                        {
                            // 1 true, 0 false
                            sec.SecIERestrictedSiteEnable = ir.ElementAt( 0 ).Attribute( "Enable" ).Value;
                            sec.SecIERestrictedSiteLvl = ir.ElementAt( 0 ).Attribute( "Value" ).Value;
                        }
                        continue;
                    }

                    #endregion

                    #region SecurityOSUserAccount

                    // OSUserAccount holds the password settings. Complexity supplies Enable and
                    // ValueEnable, while MaxPasswordAge, MinPasswordLen and PasswordBadCount
                    // supply Enable and Value. MinPasswordAge and PasswordDuration supply only
                    // Value, so those elements need no Enable attribute.
                    if( vx.ElementAt( j ).Attribute( "Name" ).Value == "OSUserAccount" )
                    {
                        sec.SecOSUserEnable = vx.ElementAt( j ).Attribute( "Enable" ).Value;

                        var vl = from l in vx.ElementAt( j ).Elements( )
                                 where l.Attribute( "Name" ).Value == "Complexity"
                                 select l;
                        if( vl.Count( ) > 0 )
                        {
                            // 1 true, 0 false
                            sec.SecOSUserPwComplexEnable = vl.ElementAt( 0 ).Attribute( "Enable" ).Value;
                            sec.SecOSUserPwComplexValue = vl.ElementAt( 0 ).Attribute( "ValueEnable" ).Value;
                        }
                        var va = from l in vx.ElementAt( j ).Elements( )
                                 where l.Attribute( "Name" ).Value == "MaxPasswordAge"
                                 select l;
                        if( va.Count( ) > 0 )
                        {
                            // 1 true, 0 false
                            sec.SecOSUserPwAgeEnable = va.ElementAt( 0 ).Attribute( "Enable" ).Value;
                            sec.SecOSUserPwMaxAge = va.ElementAt( 0 ).Attribute( "Value" ).Value;
                        }
                        var vax = from l in vx.ElementAt( j ).Elements( )
                                  where l.Attribute( "Name" ).Value == "MinPasswordAge"
                                  select l;
                        if( vax.Count( ) > 0 )
                        {
                            sec.SecOSUserPwMinAge = vax.ElementAt( 0 ).Attribute( "Value" ).Value;
                        }
                        var vb = from l in vx.ElementAt( j ).Elements( )
                                 where l.Attribute( "Name" ).Value == "MinPasswordLen"
                                 select l;
                        if( vb.Count( ) > 0 )
                        {
                            // 1 true, 0 false
                            sec.SecOSUserPwMinLenEnable = vb.ElementAt( 0 ).Attribute( "Enable" ).Value;
                            sec.SecOSUserPwMinLen = vb.ElementAt( 0 ).Attribute( "Value" ).Value;
                        }
                        var vc = from l in vx.ElementAt( j ).Elements( )
                                 where l.Attribute( "Name" ).Value == "PasswordBadCount"
                                 select l;
                        if( vc.Count( ) > 0 )
                        {
                            // 1 true, 0 false
                            sec.SecOSUserPwLockEnable = vc.ElementAt( 0 ).Attribute( "Enable" ).Value;
                            sec.SecOSUserPwLockBadCount = vc.ElementAt( 0 ).Attribute( "Value" ).Value;
                        }
                        var vd = from l in vx.ElementAt( j ).Elements( )
                                 where l.Attribute( "Name" ).Value == "PasswordDuration"
                                 select l;
                        if( vd.Count( ) > 0 )
                        {
                            sec.SecOSUserLockPwDuration = vd.ElementAt( 0 ).Attribute( "Value" ).Value;
                        }
                        continue;
                    }
                    #endregion
                }
            }
            return sec;
        }

        /// <summary>
        /// Get SysPolicyProfile _Green Data
        /// </summary>
        /// <param name="xePf">policyprofile data</param>
        /// <returns>_Green value</returns>
        public SysPfGreenV1 GetGreen( ref XElement xePf )
        {

            // A new section object is returned even without a Green child. All six timings are
            // read the same way: the first child with the given Name supplies its Value and
            // nothing else.
            SysPfGreenV1 greeen = new SysPfGreenV1( );
            var vg = from g in xePf.Elements( )
                     where g.Attribute( "Name" ).Value == "Green"
                     select g;

            // Only the Green element's own Enable is read as a flag. No Enable attribute on its
            // children is looked at.
            if( vg.Count( ) > 0 )
            {
                greeen.GreenEnable = vg.ElementAt( 0 ).Attribute( "Enable" ).Value;
                var vDimDiaplayOnBattery = from g in vg.ElementAt( 0 ).Elements( )
                                           where g.Attribute( "Name" ).Value == "DimDisplayOnBattery"
                                           select g;
                if( vDimDiaplayOnBattery.Count( ) > 0 )
                {
                    greeen.DimDisplayOnBattery = vDimDiaplayOnBattery.ElementAt( 0 ).Attribute( "Value" ).Value;
                }
                var vDimDisplayPluggedIn= from g in vg.ElementAt( 0 ).Elements( )
                                          where g.Attribute( "Name" ).Value == "DimDisplayPluggedIn"
                                          select g;
                if( vDimDisplayPluggedIn.Count( ) > 0 )
                {
                    greeen.DimDisplayPluggedIn = vDimDisplayPluggedIn.ElementAt( 0 ).Attribute( "Value" ).Value;
                }
                var vTurnOffDisplayOnBattery = from g in vg.ElementAt( 0 ).Elements( )
                                               where g.Attribute( "Name" ).Value == "TurnOffDisplayOnBattery"
                                               select g;
                if( vTurnOffDisplayOnBattery.Count( ) > 0 )
                {
                    greeen.TurnOffDisplayOnBattery = vTurnOffDisplayOnBattery.ElementAt( 0 ).Attribute( "Value" ).Value;
                }
                var vTurnOffDisplayPluggedIn = from g in vg.ElementAt( 0 ).Elements( )
                                               where g.Attribute( "Name" ).Value == "TurnOffDisplayPluggedIn"
                                               select g;
                if( vTurnOffDisplayPluggedIn.Count( ) > 0 )
                {
                    greeen.TurnOffDisplayPluggedIn = vTurnOffDisplayPluggedIn.ElementAt( 0 ).Attribute( "Value" ).Value;
                }
                var vSleepOnBattery = from g in vg.ElementAt( 0 ).Elements( )
                                      where g.Attribute( "Name" ).Value == "SleepOnBattery"
                                      select g;
                if( vSleepOnBattery.Count( ) > 0 )
                {
                    greeen.SleepOnBattery = vSleepOnBattery.ElementAt( 0 ).Attribute( "Value" ).Value;
                }
                var vSleepPluggedIn = from g in vg.ElementAt( 0 ).Elements( )
                                      where g.Attribute( "Name" ).Value == "SleepPluggedIn"
                                      select g;
                if( vSleepPluggedIn.Count( ) > 0 )
                {
                    greeen.SleepPluggedIn = vSleepPluggedIn.ElementAt( 0 ).Attribute( "Value" ).Value;
                }
            }
            return greeen;
        }

        /// <summary>
        /// Get SysPolicyProfile _DevCTL Data
        /// </summary>
        /// <param name="xePf">policyprofile data</param>
        /// <returns>_DevCTL value</returns>
        public SysPfDevCTLV1 GetDevCTL( ref XElement xePf )
        {
            // Each device is looked up by Name among the children of the first DeviceControl
            // element and read with the same four attributes: Enable, ValueEnable, LockEnable and
            // LockValue. All four must be present on a matched device element, because each .Value
            // throws on a missing attribute.
            SysPfDevCTLV1 devCTL = new SysPfDevCTLV1( );
            var v = from d in xePf.Elements( )
                    where d.Attribute( "Name" ).Value == "DeviceControl"
                    select d;

            if( v.Count( ) > 0 )
            {
                devCTL.DevCTLEnable = v.ElementAt( 0 ).Attribute( "Enable" ).Value;
                var dd = from d in v.ElementAt( 0 ).Elements( )
                         where d.Attribute( "Name" ).Value == "USB"
                         select d;
                if( dd.Count( ) > 0 )
                {
                    // 1 enable, 0 disable
                    devCTL.DevCTLUSBEnable = dd.ElementAt( 0 ).Attribute( "Enable" ).Value;
                    // 1 true, 0 false
                    devCTL.DevCTLUSBValue = dd.ElementAt( 0 ).Attribute( "ValueEnable" ).Value;
                    // 1 true, 0 false
                    devCTL.DevCTLUSBLockEnable = dd.ElementAt( 0 ).Attribute( "LockEnable" ).Value;
                    // 1 true, 0 false
                    devCTL.DevCTLUSBLockValue = dd.ElementAt( 0 ).Attribute( "LockValue" ).Value;
                }
                // In the XML the element for 3G is named ThreeG, while the fields it fills use
                // DevCTL3G.
                var d3 = from d in v.ElementAt( 0 ).Elements( )
                         where d.Attribute( "Name" ).Value == "ThreeG"
                         select d;
                if( d3.Count( ) > 0 )
                {
                    // 1 enable, 0 disable
                    devCTL.DevCTL3GEnable = d3.ElementAt( 0 ).Attribute( "Enable" ).Value;
                    // 1 true, 0 false
                    devCTL.DevCTL3GValue = d3.ElementAt( 0 ).Attribute( "ValueEnable" ).Value;
                    // 1 true, 0 false
                    devCTL.DevCTL3GLockEnable = d3.ElementAt( 0 ).Attribute( "LockEnable" ).Value;
                    // 1 true, 0 false
                    devCTL.DevCTL3GLockValue = d3.ElementAt( 0 ).Attribute( "LockValue" ).Value;
                }
                var dB = from d in v.ElementAt( 0 ).Elements( )
                         where d.Attribute( "Name" ).Value == "Bluetooth"
                         select d;
                if( dB.Count( ) > 0 )
                {
                    // 1 enable, 0 disable
                    devCTL.DevCTLBTEnable = dB.ElementAt( 0 ).Attribute( "Enable" ).Value;
                    // 1 true, 0 false
                    devCTL.DevCTLBTValue = dB.ElementAt( 0 ).Attribute( "ValueEnable" ).Value;
                    // 1 true, 0 false
                    devCTL.DevCTLBTLockEnable = dB.ElementAt( 0 ).Attribute( "LockEnable" ).Value;
                    // 1 true, 0 false
                    devCTL.DevCTLBTLockValue = dB.ElementAt( 0 ).Attribute( "LockValue" ).Value;
                }
                var dO = from d in v.ElementAt( 0 ).Elements( )
                         where d.Attribute( "Name" ).Value == "ODD"
                         select d;
                if( dO.Count( ) > 0 )
                {
                    // 1 enable, 0 disable
                    devCTL.DevCTLODDEnable = dO.ElementAt( 0 ).Attribute( "Enable" ).Value;
                    // 1 true, 0 false
                    devCTL.DevCTLODDValue = dO.ElementAt( 0 ).Attribute( "ValueEnable" ).Value;
                    // 1 true, 0 false
                    devCTL.DevCTLODDockEnable = dO.ElementAt( 0 ).Attribute( "LockEnable" ).Value;
                    // 1 true, 0 false
                    devCTL.DevCTLODDLockValue = dO.ElementAt( 0 ).Attribute( "LockValue" ).Value;
                }
                var dL = from d in v.ElementAt( 0 ).Elements( )
                         where d.Attribute( "Name" ).Value == "LAN"
                         select d;
                if( dL.Count( ) > 0 )
                {
                    // 1 enable, 0 disable
                    devCTL.DevCTLLANEnable = dL.ElementAt( 0 ).Attribute( "Enable" ).Value;
                    // 1 true, 0 false
                    devCTL.DevCTLLANValue = dL.ElementAt( 0 ).Attribute( "ValueEnable" ).Value;
                    // 1 true, 0 false
                    devCTL.DevCTLLANLockEnable = dL.ElementAt( 0 ).Attribute( "LockEnable" ).Value;
                    // 1 true, 0 false
                    devCTL.DevCTLLANLockValue = dL.ElementAt( 0 ).Attribute( "LockValue" ).Value;
                }
                var dW = from d in v.ElementAt( 0 ).Elements( )
                         where d.Attribute( "Name" ).Value == "WLAN"
                         select d;
                if( dW.Count( ) > 0 )
                {
                    // 1 enable, 0 disable
                    devCTL.DevCTLWLANEnable = dW.ElementAt( 0 ).Attribute( "Enable" ).Value;
                    // 1 true, 0 false
                    devCTL.DevCTLWLANValue = dW.ElementAt( 0 ).Attribute( "ValueEnable" ).Value;
                    // 1 true, 0 false
                    devCTL.DevCTLWLANLockEnable = dW.ElementAt( 0 ).Attribute( "LockEnable" ).Value;
                    // 1 true, 0 false
                    devCTL.DevCTLWLANLockValue = dW.ElementAt( 0 ).Attribute( "LockValue" ).Value;
                }
                var dC = from d in v.ElementAt( 0 ).Elements( )
                         where d.Attribute( "Name" ).Value == "CardReader"
                         select d;
                if( dC.Count( ) > 0 )
                {
                    // 1 enable, 0 disable
                    devCTL.DevCTLCardReaderEnable = dC.ElementAt( 0 ).Attribute( "Enable" ).Value;
                    // 1 true, 0 false
                    devCTL.DevCTLCardReaderValue = dC.ElementAt( 0 ).Attribute( "ValueEnable" ).Value;
                    // 1 true, 0 false
                    devCTL.DevCTLCardReaderLockEnable = dC.ElementAt( 0 ).Attribute( "LockEnable" ).Value;
                    // 1 true, 0 false
                    devCTL.DevCTLCardReaderLockValue = dC.ElementAt( 0 ).Attribute( "LockValue" ).Value;
                }
                var dM = from d in v.ElementAt( 0 ).Elements( )
                         where d.Attribute( "Name" ).Value == "Camera"
                         select d;
                if( dM.Count( ) > 0 )
                {
                    // 1 enable, 0 disable
                    devCTL.DevCTLCameraEnable = dM.ElementAt( 0 ).Attribute( "Enable" ).Value;
                    // 1 true, 0 false
                    devCTL.DevCTLCameraValue = dM.ElementAt( 0 ).Attribute( "ValueEnable" ).Value;
                    // 1 true, 0 false
                    devCTL.DevCTLCameraLockEnable = dM.ElementAt( 0 ).Attribute( "LockEnable" ).Value;
                    // 1 true, 0 false
                    devCTL.DevCTLCameraLockValue = dM.ElementAt( 0 ).Attribute( "LockValue" ).Value;
                }
                var dT = from d in v.ElementAt( 0 ).Elements( )
                         where d.Attribute( "Name" ).Value == "TPM"
                         select d;
                if( dT.Count( ) > 0 )
                {
                    // 1 enable, 0 disable
                    devCTL.DevCTLTPMEnable = dT.ElementAt( 0 ).Attribute( "Enable" ).Value;
                    // 1 true, 0 false
                    devCTL.DevCTLTPMValue = dT.ElementAt( 0 ).Attribute( "ValueEnable" ).Value;
                    // 1 true, 0 false
                    devCTL.DevCTLTPMLockEnable = dT.ElementAt( 0 ).Attribute( "LockEnable" ).Value;
                    // 1 true, 0 false
                    devCTL.DevCTLTPMLockValue = dT.ElementAt( 0 ).Attribute( "LockValue" ).Value;
                }

                // The lookup uses the element spelling WiMax exactly, which differs in case from
                // the DevCTLWimax field names.
                var dWiMax = from d in v.ElementAt( 0 ).Elements( )
                             where d.Attribute( "Name" ).Value == "WiMax"
                             select d;
                if( dWiMax.Count( ) > 0 )
                {
                    // 1 supported, 0 not supported
                    devCTL.DevCTLWimaxEnable = dWiMax.ElementAt( 0 ).Attribute( "Enable" ).Value;
                    // 1 true, 0 false
                    devCTL.DevCTLWimaxValue = dWiMax.ElementAt( 0 ).Attribute( "ValueEnable" ).Value;

                    // 1 true, 0 false
                    devCTL.DevCTLWimaxLockEnable = dWiMax.ElementAt( 0 ).Attribute( "LockEnable" ).Value;
                    // 1 true, 0 false
                    devCTL.DevCTLWimaxLockValue = dWiMax.ElementAt( 0 ).Attribute( "LockValue" ).Value;
                }

                var des = from d in v.ElementAt( 0 ).Elements( )
                          where d.Attribute( "Name" ).Value == "eSATA"
                          select d;
                if( des.Count( ) > 0 )
                {
                    // 1 enable, 0 disable
                    devCTL.DevCTLeSATAEnable = des.ElementAt( 0 ).Attribute( "Enable" ).Value;
                    // 1 true, 0 false
                    devCTL.DevCTLeSATAValue = des.ElementAt( 0 ).Attribute( "ValueEnable" ).Value;
                    // 1 true, 0 false
                    devCTL.DevCTLeSATALockEnable = des.ElementAt( 0 ).Attribute( "LockEnable" ).Value;
                    // 1 true, 0 false
                    devCTL.DevCTLeSATALockValue = des.ElementAt( 0 ).Attribute( "LockValue" ).Value;
                }

                 var dAu = from d in v.ElementAt( 0 ).Elements( )
                         where d.Attribute( "Name" ).Value == "Audio"
                         select d;
                if( dAu.Count( ) > 0 )
                {
                    // 1 enable, 0 disable
                    devCTL.DevCTLAudioEnable = dAu.ElementAt( 0 ).Attribute( "Enable" ).Value;
                    // 1 true, 0 false
                    devCTL.DevCTLAudioValue = dAu.ElementAt( 0 ).Attribute( "ValueEnable" ).Value;
                    // 1 true, 0 false
                    devCTL.DevCTLAudioLockEnable = dAu.ElementAt( 0 ).Attribute( "LockEnable" ).Value;
                    // 1 true, 0 false
                    devCTL.DevCTLAudioLockValue = dAu.ElementAt( 0 ).Attribute( "LockValue" ).Value;
                }
            }
            // Devices missing from the XML leave their four fields at the V1 type's defaults, and
            // Migrate passes those defaults through strToBool.
            return devCTL;
        }

        /// <summary>
        /// Get SysPolicyProfile _BIOS Data
        /// </summary>
        /// <param name="xePf">policyprofile data</param>
        /// <returns>_BIOS value</returns>
        public SysPfBIOSV1 GetBIOS( ref XElement xePf )
        {
            // A new object is returned even when there is no BIOS child. The four groups below are
            // each optional and independent of one another.
            SysPfBIOSV1 bios = new SysPfBIOSV1( );
            var v = from b in xePf.Elements( )
                    where b.Attribute( "Name" ).Value == "BIOS"
                    select b;
            if( v.Count( ) > 0 )
            {
                bios.BIOSEnable = v.ElementAt( 0 ).Attribute( "Enable" ).Value;
                // Both password groups require both Value and PreviousValue attributes, and pass
                // them through CommFunc.DBTxtDec before storing them. Migrate then copies those
                // results into the new profile unchanged.
                var vs = from b in v.ElementAt( 0 ).Elements( )
                         where b.Attribute( "Name" ).Value == "SupervisorPassword"
                         select b;
                if( vs.Count( ) > 0 )
                {
                    // 1 enable, 0 disable
                    bios.BIOSSupervisorPwEnable = vs.ElementAt( 0 ).Attribute( "Enable" ).Value;
                    // decode
                    bios.BIOSSupervisorPw = CommFunc.DBTxtDec( vs.ElementAt( 0 ).Attribute( "Value" ).Value );
                    bios.BIOSSupervisorPwPrevious = CommFunc.DBTxtDec( vs.ElementAt( 0 ).Attribute( "PreviousValue" ).Value );
                }
                var vu = from b in v.ElementAt( 0 ).Elements( )
                         where b.Attribute( "Name" ).Value == "UserPassword"
                         select b;
                if( vu.Count( ) > 0 )
                {
                    // 1 enable, 0 disable
                    bios.BIOSUserPwEnable = vu.ElementAt( 0 ).Attribute( "Enable" ).Value;
                    // decode
                    bios.BIOSUserPw = CommFunc.DBTxtDec( vu.ElementAt( 0 ).Attribute( "Value" ).Value );
                    bios.BIOSUserPwPrevious = CommFunc.DBTxtDec( vu.ElementAt( 0 ).Attribute( "PreviousValue" ).Value );
                }
                var va = from b in v.ElementAt( 0 ).Elements( )
                         where b.Attribute( "Name" ).Value == "AssetTag"
                         select b;
                if( va.Count( ) > 0 )
                {
                    // 1 enable, 0 disable
                    bios.BIOSAssetTagEnable = va.ElementAt( 0 ).Attribute( "Enable" ).Value;
                    // The asset tag is stored exactly as written in the XML, with no conversion
                    // here or in Migrate.
                    bios.BIOSAssetTag = va.ElementAt( 0 ).Attribute( "Value" ).Value;
                }
                var vbs = from b in v.ElementAt( 0 ).Elements( )
                          where b.Attribute( "Name" ).Value == "BootSequence"
                          select b;
                if( vbs.Count( ) > 0 )
                {
                    // 1 enable, 0 disable
                    bios.BIOSBootSeqEnable = vbs.ElementAt( 0 ).Attribute( "Enable" ).Value;
                    // Every child of the first BootSequence element counts as one boot device
                    // regardless of its own Name, and each must carry a BootDevice attribute. The
                    // order of the children becomes the order of the list; for example, children
                    // with BootDevice values A, B and C give the list A, B, C.
                    var vl = from d in vbs.ElementAt( 0 ).Elements( )
                             select d.Attribute( "BootDevice" ).Value;
                    // The list is built from the query right away, so it holds the values as read
                    // at this point. An empty BootSequence element gives an empty list rather than
                    // leaving the field untouched.
                    bios.BIOSBootSeq = new List<string>( vl );
                }
            }
            return bios;
        }
        #endregion
    }
}
