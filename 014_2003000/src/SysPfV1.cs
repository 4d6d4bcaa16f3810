/*
 * Version-1 system profile types. SysPfV1 groups five sections: general, security, green, device
 * control and BIOS. Section values are held as strings, except the BIOS boot sequence, which is a
 * list of strings. SysPfV1.Clone replaces every section reference with that section's own Clone
 * result, so the copy and the original do not share section objects.
 */
using System;
using System.Collections.Generic;
using SysPfMgr;
using System.Diagnostics.Contracts;

namespace MigMgr
{
    /// <summary>
    /// A flat set of string settings with no parsing or validation done here.
    /// </summary>
    public class SysPfGreenV1 : System.ICloneable
    {
        public string GreenEnable { get; set; }
        public string DimDisplayOnBattery { get; set; }
        public string DimDisplayPluggedIn { get; set; }
        public string TurnOffDisplayOnBattery { get; set; }
        public string TurnOffDisplayPluggedIn { get; set; }
        public string SleepOnBattery { get; set; }
        public string SleepPluggedIn { get; set; }

        /// <summary>
        /// A shallow copy is enough because every member is an immutable string.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }

    }

    /// <summary>
    /// Each device has a group of four strings: enable, value, lock-enable and lock value. They are
    /// stored exactly as given.
    /// </summary>
    public class SysPfDevCTLV1 : System.ICloneable
    {
        public string DevCTLEnable { get; set; }
        public string DevCTLUSBEnable { get; set; }
        public string DevCTLUSBValue { get; set; }
        public string DevCTLUSBLockEnable { get; set; }
        public string DevCTLUSBLockValue { get; set; }
        public string DevCTL3GEnable { get; set; }
        public string DevCTL3GValue { get; set; }
        public string DevCTL3GLockEnable { get; set; }
        public string DevCTL3GLockValue { get; set; }
        public string DevCTLBTEnable { get; set; }
        public string DevCTLBTValue { get; set; }
        public string DevCTLBTLockEnable { get; set; }
        public string DevCTLBTLockValue { get; set; }
        public string DevCTLODDEnable { get; set; }
        public string DevCTLODDValue { get; set; }
        public string DevCTLODDockEnable { get; set; }
        public string DevCTLODDLockValue { get; set; }
        public string DevCTLLANEnable { get; set; }
        public string DevCTLLANValue { get; set; }
        public string DevCTLLANLockEnable { get; set; }
        public string DevCTLLANLockValue { get; set; }
        public string DevCTLWLANEnable { get; set; }
        public string DevCTLWLANValue { get; set; }
        public string DevCTLWLANLockEnable { get; set; }
        public string DevCTLWLANLockValue { get; set; }
        public string DevCTLCardReaderEnable { get; set; }
        public string DevCTLCardReaderValue { get; set; }
        public string DevCTLCardReaderLockEnable { get; set; }
        public string DevCTLCardReaderLockValue { get; set; }
        public string DevCTLCameraEnable { get; set; }
        public string DevCTLCameraValue { get; set; }
        public string DevCTLCameraLockEnable { get; set; }
        public string DevCTLCameraLockValue { get; set; }
        public string DevCTLTPMEnable { get; set; }
        public string DevCTLTPMValue { get; set; }
        public string DevCTLTPMLockEnable { get; set; }
        public string DevCTLTPMLockValue { get; set; }
        public string DevCTLWimaxEnable { get; set; }
        public string DevCTLWimaxValue { get; set; }
        public string DevCTLWimaxLockEnable { get; set; }
        public string DevCTLWimaxLockValue { get; set; }
        public string DevCTLeSATAEnable { get; set; }
        public string DevCTLeSATAValue { get; set; }
        public string DevCTLeSATALockEnable { get; set; }
        public string DevCTLeSATALockValue { get; set; }
        public string DevCTLAudioEnable { get; set; }
        public string DevCTLAudioValue { get; set; }
        public string DevCTLAudioLockEnable { get; set; }
        public string DevCTLAudioLockValue { get; set; }

        /// <summary>
        /// A shallow copy is enough because every member is a string.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }

    }

    /// <summary>
    /// BIOS settings. All of them are strings except the boot sequence list, which is why Clone
    /// needs more than a shallow copy here.
    /// </summary>
    public class SysPfBIOSV1 : System.ICloneable
    {
        #region Variables and Properties
        public string BIOSEnable { get; set; }
        public string BIOSSupervisorPwEnable { get; set; }
        public string BIOSSupervisorPw { get; set; }
        public string BIOSSupervisorPwPrevious { get; set; }
        public string BIOSUserPwEnable { get; set; }
        public string BIOSUserPw { get; set; }
        public string BIOSUserPwPrevious { get; set; }		
        public string BIOSBootSeqEnable { get; set; }
        public List<string> BIOSBootSeq{ get; set; }
        public string BIOSAssetTagEnable { get; set; }
        public string BIOSAssetTag { get; set; }
        #endregion

        #region Constructors and Destructors
        public SysPfBIOSV1()
        {
            // Starts non-null so Clone can copy it. If it is later set to null, the List copy
            // constructor in Clone throws ArgumentNullException.
            BIOSBootSeq = new List<string>();
        }
        #endregion
        public object Clone()
        {
            SysPfBIOSV1 pf = (SysPfBIOSV1)this.MemberwiseClone();
            // Gives the clone its own list, so adding or reordering boot entries on the clone
            // leaves the original unchanged.
            pf.BIOSBootSeq = new List<string>(this.BIOSBootSeq);         

            return pf;
        }
    }

    public class SysPfV1 : System.ICloneable
    {
        #region Variables and Properties
        /// <summary>
        /// Public fields with no constructor, so all five are null until assigned. Clone
        /// dereferences each one and throws NullReferenceException if any is still null.
        /// </summary>
        public SysPfGeneralV1 general;
        public SysPfSecurityV1 security;
        public SysPfGreenV1 green;
        public SysPfDevCTLV1 deviceCTL;
        public SysPfBIOSV1 bios;
        #endregion

        public object Clone()
        {
            // MemberwiseClone first copies the five references, and each is then replaced by that
            // section's own clone.
            SysPfV1 pf = (SysPfV1)this.MemberwiseClone();
            pf.general = (SysPfGeneralV1)this.general.Clone();
            pf.security = (SysPfSecurityV1)this.security.Clone();
            pf.green = (SysPfGreenV1)this.green.Clone();
            pf.deviceCTL = (SysPfDevCTLV1)this.deviceCTL.Clone();
            pf.bios = (SysPfBIOSV1)this.bios.Clone();
            return pf;
        }
    }

}
