/*
 * Holds one editable policy profile as a flat set of properties, grouped into general system,
 * security, power, device control and BIOS settings. Most settings pair an enable flag with a
 * value, so an option can be kept but switched off. The constructor turns on six group and zone
 * flags, and every other property keeps its C# default. Clone gives an independent copy, and the
 * boot sequence list is the one member it copies explicitly.
 */
using System;
using System.Collections.Generic;

namespace SysPfMgr
{
    /// <summary>
    /// Implementing ICloneable means Clone returns object, so callers must cast the result back to
    /// PolicyProfile.
    /// </summary>
    public class PolicyProfile : ICloneable
    {
        /// <summary>
        /// Only these six flags start true. Every other bool starts false, every int 0, and every
        /// string and the boot sequence list start null. For example, a new profile has
        /// SecIEInternetEnable true but SecIEInternetLvl at the enum's default value.
        /// </summary>
        public PolicyProfile()
        {
            this.GenSysClassEnable = true;
            this.GenSysAutoplayClassEnable = true;
            this.SecIEInternetEnable = true;
            this.SecIEIntranetEnable = true;
            this.SecIETrustedSiteEnable = true;
            this.SecIERestrictedSiteEnable = true;
        }
        public object Clone()
        {
            // MemberwiseClone copies every backing field in one step. Bools, ints and enum levels
            // become independent values. Strings are shared, but strings are immutable, so setting
            // a string on the clone never changes the original.
            PolicyProfile target = (PolicyProfile)this.MemberwiseClone();
            // Without this line both profiles would point at one list, and reordering the clone's
            // boot sequence would also reorder the original's. A null list stays null rather than
            // becoming an empty one. The entries themselves are carried over as they are.
            target.BIOSBootSeq = this.BIOSBootSeq == null ? null : new List<CommLib.BootSeqDev>(this.BIOSBootSeq);
            return target;
        }

        #region GEN
        #region SYSTEM
        // define 'system' option enable
        public bool GenEnable { get; set; }
        /// <summary>
        /// Starts true from the constructor, unlike GenEnable, which starts false.
        /// </summary>
        public bool GenSysClassEnable { get; set; }
            /// <summary>
            /// The wallpaper flag and the GenSysWallpaper path are stored apart. Turning the flag
            /// off leaves the path in place.
            /// </summary>
            public bool GenSysWallPaperEanble { get; set; }
            public string GenSysWallpaper { get; set; }
            public bool GenSysScrSaverEnable { get; set; }
            public string GenSysScrSaver { get; set; }
            public bool GenSysIEHomepageClassEnable { get; set; }
            public string GenSysHomepage { get; set; }
            public bool GenSysAutoplayClassEnable { get; set; }
            public bool GenSysAutoplayEnable { get; set; }
            /// <summary>
            /// Autoplay and autorun each carry both an Enable flag and a separate bool Value, so
            /// "enabled with value false" is a distinct state from "not enabled".
            /// </summary>
            public bool GenSysAutoplayValue { get; set; }
            public bool GenSysAutorunEnable { get; set; }
            public bool GenSysAutorunValue { get; set; }
        #endregion
        #endregion

        #region SECURITY
        public bool SecEnable {get;set;}

            #region IE SECURITY 
            public bool SecIESecEnable {get;set;}
            // Internet
            public bool SecIEInternetEnable {get;set;}
            /// <summary>
            /// Each of the four IE zones has its own enable flag, which the constructor sets true,
            /// and its own CommLib.IESecLevel.
            /// </summary>
            public CommLib.IESecLevel SecIEInternetLvl {get;set;}
            // Intranet
            public bool SecIEIntranetEnable {get;set;}
            public CommLib.IESecLevel SecIEIntranetLvl {get;set;}
            // Trusted Site
            public bool SecIETrustedSiteEnable {get;set;}
            public CommLib.IESecLevel SecIETrustedSiteLvl {get;set;}
            // Restricted Site
            public bool SecIERestrictedSiteEnable {get;set;}
            public CommLib.IESecLevel SecIERestrictedSiteLvl {get;set;}
            #endregion

            #region WINDOWS
            public bool SecOSUserEnable { get; set; }
            public bool SecOSUserPwComplexEnable { get; set; }
            public bool SecOSUserPwComplexValue { get; set; }
            public bool SecOSUserPwAgeEnable {get;set;}
            /// <summary>
            /// The password age, length and lockout values below accept any int, including
            /// negatives. This class does not check their range or that the minimum age stays below
            /// the maximum.
            /// </summary>
            public int SecOSUserPwMaxAge { get; set; }
            public int SecOSUserPwMinAge { get; set; }
            public bool SecOSUserPwMinLenEnable { get; set; }
            public int SecOSUserPwMinLen { get; set; }
            public bool SecOSUserPwLockEnable { get; set; }
            public int SecOSUserPwLockBadCount { get; set; }
            public int SecOSUserLockPwDuration { get; set; }
            #endregion

        #endregion

        #region GREEN
            public bool GreenEnable {get;set;}
            /// <summary>
            /// The power settings keep separate integers for battery and plugged-in use, and the
            /// class applies no bounds or units to them.
            /// </summary>
            public int DimDisplayOnBattery { get; set; }
            public int DimDisplayPluggedIn { get; set; }
            public int TurnOffDisplayOnBattery { get; set; }
            public int TurnOffDisplayPluggedIn { get; set; }
            public int SleepOnBattery { get; set; }
            public int SleepPluggedIn { get; set; }
        #endregion

        #region DEVICE CONTROL
            public bool DevCTLEnable {get;set;}
            /// <summary>
            /// Every device below follows the same four-flag pattern: Enable, Value, LockEnable and
            /// LockValue. All start false.
            /// </summary>
            public bool DevCTLUSBEnable { get; set; }
            public bool DevCTLUSBValue { get; set; }
            public bool DevCTLUSBLockEnable { get; set; }
            public bool DevCTLUSBLockValue { get; set; }
        
            public bool DevCTL3GEnable { get; set; }
            public bool DevCTL3GValue { get; set; }
            public bool DevCTL3GLockEnable { get; set; }
            public bool DevCTL3GLockValue { get; set; }

            public bool DevCTLBTEnable { get; set; }
            public bool DevCTLBTValue { get; set; }
            public bool DevCTLBTLockEnable { get; set; }
            public bool DevCTLBTLockValue { get; set; }

            public bool DevCTLODDEnable { get; set; }
            public bool DevCTLODDValue { get; set; }
            /// <summary>
            /// This backing property breaks the pattern's naming. DevCTLODDLockEnable below reads
            /// and writes this same value, so the two names can never disagree, and a clone carries
            /// the single value.
            /// </summary>
            public bool DevCTLODDockEnable { get; set; }
            public bool DevCTLODDLockEnable { get { return DevCTLODDockEnable; } set { DevCTLODDockEnable = value; } } // name used by the UI
            public bool DevCTLODDLockValue { get; set; }

            public bool DevCTLLANEnable { get; set; }
            public bool DevCTLLANValue { get; set; }
            public bool DevCTLLANLockEnable { get; set; }
            public bool DevCTLLANLockValue { get; set; }

            public bool DevCTLWLANEnable { get; set; }
            public bool DevCTLWLANValue { get; set; }
            public bool DevCTLWLANLockEnable { get; set; }
            public bool DevCTLWLANLockValue { get; set; }

            public bool DevCTLCardReaderEnable {get;set;}
            public bool DevCTLCardReaderValue { get; set; }
            public bool DevCTLCardReaderLockEnable { get; set; }
            public bool DevCTLCardReaderLockValue { get; set; }

            public bool DevCTLCameraEnable { get; set; }
            public bool DevCTLCameraValue { get; set; }
            public bool DevCTLCameraLockEnable { get; set; }
            public bool DevCTLCameraLockValue { get; set; }

            public bool DevCTLTPMEnable { get; set; }
            public bool DevCTLTPMValue { get; set; }
            public bool DevCTLTPMLockEnable { get; set; }
            public bool DevCTLTPMLockValue { get; set; }

            public bool DevCTLWimaxEnable { get; set; }
            public bool DevCTLWimaxValue { get; set; }
            public bool DevCTLWimaxLockEnable { get; set; }
            public bool DevCTLWimaxLockValue { get; set; }

            public bool DevCTLeSATAEnable { get; set; }
            public bool DevCTLeSATAValue { get; set; }
            public bool DevCTLeSATALockEnable { get; set; }
            public bool DevCTLeSATALockValue { get; set; }

            public bool DevCTLAudioEnable { get; set; }
            public bool DevCTLAudioValue { get; set; }
            public bool DevCTLAudioLockEnable { get; set; }
            public bool DevCTLAudioLockValue { get; set; }

            public bool DevCTLSerialEnable { get; set; }
            public bool DevCTLSerialValue { get; set; }
            public bool DevCTLSerialLockEnable { get; set; }
            public bool DevCTLSerialLockValue { get; set; }

            public bool DevCTLParallelEnable { get; set; }
            public bool DevCTLParallelValue { get; set; }
            public bool DevCTLParallelLockEnable { get; set; }
            public bool DevCTLParallelLockValue { get; set; }

        #endregion

        #region BIOS
            public bool BIOSEnable {get;set;}

            #region SUPERVISOR PASSWORD
            public bool BIOSSupervisorPwEnable { get; set; }
            /// <summary>
            /// The supervisor password and its previous value are separate plain strings. Both are
            /// null until set, and a clone shares them with the original.
            /// </summary>
            public string BIOSSupervisorPw { get; set; }
            public string BIOSSupervisorPwPrevious { get; set; }
            #endregion

            #region PASSWORD
            public bool BIOSUserPwEnable { get; set; }
            /// <summary>
            /// The user password mirrors the supervisor pair: a current value plus the previous
            /// one.
            /// </summary>
            public string BIOSUserPw { get; set; }
            public string BIOSUserPwPrevious { get; set; }
            #endregion

            #region BOOT SEQUENCE
            public bool BIOSBootSeqEnable { get; set; }
            /// <summary>
            /// This is the only mutable reference-typed member. Any new list or object property
            /// added to this class needs the same copy in Clone, or clones will share it with the
            /// original.
            /// </summary>
            public List<CommLib.BootSeqDev> BIOSBootSeq { get; set; } // contains final bootsequence
            #endregion

            #region ASSET TAG
            public bool BIOSAssetTagEnable { get; set; }
            /// <summary>
            /// The asset tag is null on a new profile, and BIOSAssetTagEnable starts false.
            /// </summary>
            public string BIOSAssetTag { get; set; }
            #endregion

        #endregion
    }
}
