/*
 * Exposes BIOS configuration (passwords, asset tag, boot order and device port states) through one
 * shared object that logs each call and forwards the work to a WmiClass instance. Each public
 * method returns true on success and passes its results back through ref parameters; failures are
 * logged with the exception text that WmiClass fills in. The boot order is translated between a
 * list of BootSeqDev values and a 16-byte code array. Device port calls take one of two paths,
 * chosen by WmiClsInst.verWMI and whether the device is the TPM. That version field is set in the
 * constructor, can be lowered to WMI24 by the random-key event handler, and is read by the device
 * methods and GetBiosVersion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using LogMgr;
using CommLib;

namespace SysEng
{
    public class BIOSSettings
    {
        /// <summary>
        /// The single shared instance, created lazily by GetInstance.
        /// </summary>
        private static BIOSSettings _self = null;
        /// <summary>
        /// Every BIOS operation goes through this object, and its verWMI field selects the device
        /// port path.
        /// </summary>
        private WmiClass WmiClsInst;        
        protected Log _log;
        /// <summary>
        /// Lock object guarding creation of _self.
        /// </summary>
        private static readonly object synObj = new object();
        /// <summary>
        /// Used both for a port's state and, in the lock output, as a yes/no value where Enable
        /// means locked.
        /// </summary>
        public enum DevicePortState
        {
            Disable,
            Enable,
            NotExist,                        
        }
        /// <summary>
        /// Numbering starts at 1, so the values run from ExternalUsb = 1 to Parallel = 15, and
        /// these integers are what the log messages print.
        /// </summary>
        public enum DeviceID
        {
            ExternalUsb = 1,
            UsbCardReader,
            ThreeG,
            WiFi,
            Lan,
            BlueTooth,
            TPM,
            Camera,
            Audio,
            ODD,
            FingerPrint,
            Wimax,
            eSATA,
            Serial,
            Parallel,
        }
        public enum WMIVersion
        {
            WMI24,
            WMI25,
        }

        /// <summary>
        /// Double-checked locking creates the instance once; bConsole only matters on the first
        /// call, and later calls return the existing object whatever they pass.
        /// </summary>
        public static BIOSSettings GetInstance(bool bConsole)
        {
            if (_self == null)
            {
                lock (synObj)
                {
                    if (_self == null)
                        _self = new BIOSSettings(bConsole);
                }
            }
            return _self;
        }

        /// <summary>
        /// Private so that GetInstance is the only way to build the object; log output goes to
        /// BIOSSettings.txt, and bConsole is passed to the logger and to GetACPIBIOSInstance.
        /// </summary>
        private BIOSSettings(bool bConsole)
        {
            _log = new Log("BIOSSettings.txt",bConsole);

            _log.WriteLog(LogLevel.information, "===> BIOSSettings Starts!");
            string sException = "";
            WmiClsInst = new WmiClass();
            // The handler is attached before any WMI instance is queried.
            WmiClsInst.RandomKeyReadyReceiver += new EventHandler<EventArgs>(RandomKeyReadyReceive);
            if (WmiClsInst.GetSerialParallelWMIInstance(ref sException))
            {
                _log.WriteLog(LogLevel.information, "Support WMI SerialParallel.");
            }
            else
            {
                _log.WriteLog(LogLevel.error, "BIOSSettings() -> GetSerialParallel failed. " + sException);
            }
            // Only a successful ACPI BIOS query sets the version here, to WMI24; on failure verWMI
            // is left as WmiClass set it.
            if (WmiClsInst.GetACPIBIOSInstance(ref sException,bConsole))
            {
                WmiClsInst.verWMI = WMIVersion.WMI24;
                _log.WriteLog(LogLevel.information, "Support WMI 2.4.");               
                
            }
            else
            {
                _log.WriteLog(LogLevel.error, "BIOSSettings() -> GetACPIBIOSInstance(WMI24) failed. " + sException);
            }          
        }

        /// <summary>
        /// The return value reports whether the query worked, not whether a password exists;
        /// bpassexist is reset to false first, so a failed query never leaves a stale true.
        /// </summary>
        public bool CheckPasswordExistence(PasswordType type, ref bool bpassexist)
        {
            string sException = "";
            bpassexist = false;
            if (!WmiClsInst.CheckPasswordExistence(type, ref bpassexist, ref sException))
            {
                _log.WriteLog(LogLevel.error, "CheckPasswordExistence failed. " + sException);
                return false;
            }

            return true;
        }
        public bool SetPassword(PasswordType type, string oldpassword, string newpassword)
        {           
            string sException = "";
            if (!WmiClsInst.SetPassword(oldpassword, newpassword, type,  ref sException))
            {
                _log.WriteLog(LogLevel.error, "SetPassword failed. " + sException);
                return false;
            }
            _log.WriteLog(LogLevel.error, "SetPassword success->" + type.ToString());
            return true;
        }

        /// <summary>
        /// As with CheckPasswordExistence, samepassword starts as false and the bool result only
        /// says whether the comparison could be run.
        /// </summary>
        public bool CheckPassword(PasswordType type, string password, ref bool samepassword)
        {
            string sException = "";
            samepassword = false;
            if (!WmiClsInst.CheckPassword(password, type, ref samepassword, ref sException))
            {
                _log.WriteLog(LogLevel.error, "CheckPassword failed. " + sException);
                return false;
            }
            return true;
        }

        public bool GetAssetTag(ref string assettag)
        {
            string sException = "";
            // Cleared first so a failed read leaves an empty tag instead of the caller's old
            // value.
            assettag = "";
            if (!WmiClsInst.GetAssetTag(ref assettag, ref sException))
            {
                _log.WriteLog(LogLevel.error, "GetAssetTag failed. " + sException);
                return false;
            }
            return true;
        }
        public bool SetAssetTag(string adminpassword, string assettag)
        {
            string sException = "";
            if (!WmiClsInst.SetAssetTag(adminpassword, assettag, ref sException))
            {
                _log.WriteLog(LogLevel.error, "SetAssetTag failed. AssetTage: " + assettag + ". " + sException);
                return false;
            }
            _log.WriteLog(LogLevel.error, "SetAssetTag()-> success");
            return true;
        }

        /// <summary>
        /// Reads 16 code bytes and decodes them in order into bootseq, which is cleared first and
        /// must not be null.
        /// </summary>
        public bool GetBootSequence(ref List<BootSeqDev> bootseq)
        {            
            string sException = "";
            bootseq.Clear();            
            byte [] BootSeq = new byte[16];
            if (!WmiClsInst.GetBootSequence(ref BootSeq, ref sException))
            {
                _log.WriteLog(LogLevel.error, "GetBootSequence failed. " + sException);
                return false;
            }
            for (int i = 0; i < BootSeq.Length; i++)
            {
                // Every byte read is logged, including the 255 terminator when one is present.
                _log.WriteLog(LogLevel.information,string.Format("GetBootSequence [{0}]. {1}",i.ToString(),BootSeq[i].ToString()));
                // Each byte is compared through its decimal text, so byte 16 becomes "16" and maps
                // to Ethernet0. Code 255 ends the list and all later bytes are ignored; 0, 15 and
                // 18 to 254 add nothing and are skipped.
                if (BootSeq[i].ToString() == "255")	//as  stop
                    break;
                else if (BootSeq[i].ToString() == "1")
                    bootseq.Add(BootSeqDev.Floppy);
                else if (BootSeq[i].ToString() == "2")
                    bootseq.Add(BootSeqDev.CDROM);
                else if (BootSeq[i].ToString() == "3")
                    bootseq.Add(BootSeqDev.PrimaryMaster);
                else if (BootSeq[i].ToString() == "4")
                    bootseq.Add(BootSeqDev.PrimarySlave);
                else if (BootSeq[i].ToString() == "5")
                    bootseq.Add(BootSeqDev.SecondaryMaster);
                else if (BootSeq[i].ToString() == "6")
                    bootseq.Add(BootSeqDev.SecondarySlave);
                else if (BootSeq[i].ToString() == "7")
                    bootseq.Add(BootSeqDev.SCSIAdapter0);
                else if (BootSeq[i].ToString() == "8")
                    bootseq.Add(BootSeqDev.SCSIAdapter1);
                else if (BootSeq[i].ToString() == "9")
                    bootseq.Add(BootSeqDev.SCSIAdapter2);
                else if (BootSeq[i].ToString() == "10")
                    bootseq.Add(BootSeqDev.SCSIAdapter3);
                else if (BootSeq[i].ToString() == "11")
                    bootseq.Add(BootSeqDev.SCSIAdapter4);
                else if (BootSeq[i].ToString() == "12")
                    bootseq.Add(BootSeqDev.SCSIAdapter5);
                else if (BootSeq[i].ToString() == "13")
                    bootseq.Add(BootSeqDev.SCSIAdapter6);
                else if (BootSeq[i].ToString() == "14")
                    bootseq.Add(BootSeqDev.SCSIAdapter7);
                else if (BootSeq[i].ToString() == "16")
                    bootseq.Add(BootSeqDev.Ethernet0);
                else if (BootSeq[i].ToString() == "17")
                    bootseq.Add(BootSeqDev.USBKey);               
            }
            return true;
        }
        /// <summary>
        /// Encodes bootseq with the same codes GetBootSequence decodes, then writes them with the
        /// admin password. For example, [CDROM, USBKey] gives {2, 17, 255, 0, 0, …}.
        /// </summary>
        public bool SetBootSequence(string adminpassword, List<BootSeqDev> bootseq)
        {
            string sException = "";
            _log.WriteLog(LogLevel.error, "SetBootSequence()");
            byte[] BootSeq = new byte[16];
            for (int i = 0; i < BootSeq.Length; i++)
            {
                // Listed devices take the leading slots; a value with no mapping stays 0. With 16
                // or more entries, every slot is a device code, no 255 is written, and entries
                // past the sixteenth are dropped.
                if (i < bootseq.Count)
                {
                    if (bootseq[i] == BootSeqDev.Floppy)
                        BootSeq[i] = 1;
                    else if (bootseq[i] == BootSeqDev.CDROM)
                        BootSeq[i] = 2;
                    else if (bootseq[i] == BootSeqDev.PrimaryMaster)
                        BootSeq[i] = 3;
                    else if (bootseq[i] == BootSeqDev.PrimarySlave)
                        BootSeq[i] = 4;
                    else if (bootseq[i] == BootSeqDev.SecondaryMaster)
                        BootSeq[i] = 5;
                    else if (bootseq[i] == BootSeqDev.SecondarySlave)
                        BootSeq[i] = 6;
                    else if (bootseq[i] == BootSeqDev.SCSIAdapter0)
                        BootSeq[i] = 7;
                    else if (bootseq[i] == BootSeqDev.SCSIAdapter1)
                        BootSeq[i] = 8;
                    else if (bootseq[i] == BootSeqDev.SCSIAdapter2)
                        BootSeq[i] = 9;
                    else if (bootseq[i] == BootSeqDev.SCSIAdapter3)
                        BootSeq[i] = 10;
                    else if (bootseq[i] == BootSeqDev.SCSIAdapter4)
                        BootSeq[i] = 11;
                    else if (bootseq[i] == BootSeqDev.SCSIAdapter5)
                        BootSeq[i] = 12;
                    else if (bootseq[i] == BootSeqDev.SCSIAdapter6)
                        BootSeq[i] = 13;
                    else if (bootseq[i] == BootSeqDev.SCSIAdapter7)
                        BootSeq[i] = 14;
                    else if (bootseq[i] == BootSeqDev.Ethernet0)
                        BootSeq[i] = 16;
                    else if (bootseq[i] == BootSeqDev.USBKey)
                        BootSeq[i] = 17;     
                }
                else if (i == bootseq.Count)
                    BootSeq[i] = 255;   //as  stop
                else
                    BootSeq[i] = 0;
            }
            // On failure the whole 16-byte array is logged so the rejected order can be seen.
            if (!WmiClsInst.SetBootSequence(adminpassword, BootSeq, ref sException))
            {
                string sBootSeq = "[";
                for (int j=0;j<16;j++)
                {
                    sBootSeq += BootSeq[j].ToString()+" ";
                }
                sBootSeq += "]";
                _log.WriteLog(LogLevel.error, "SetBootSequence failed. BootSeq: "+sBootSeq+". " + sException);
                return false;
            }
            _log.WriteLog(LogLevel.error, "SetBootSequence sueccess.");
            return true;
        }

        /// <summary>
        /// Fills state with the port state and locked with whether the port is locked, using Enable
        /// to mean locked.
        /// </summary>
        public bool GetDevicePortState(DeviceID deviceid, ref DevicePortState state, ref DevicePortState locked)
        {            
            string sException = "";
            
            // The secured query is used only when verWMI is WMI25; the TPM (value 7) always takes
            // the other path.
            if ((WmiClsInst.verWMI == WMIVersion.WMI25) && (deviceid != DeviceID.TPM))
            {
                bool DeviceState = true;
                bool CompleteLock = false;
                // Defaults mean enabled and unlocked, and they are only changed by the flags
                // returned from SecuredGetDeviceState.
                state = DevicePortState.Enable;
                locked = DevicePortState.Disable;

                if (!WmiClsInst.SecuredGetDeviceState(deviceid, ref DeviceState, ref CompleteLock, ref sException))
                {
                    _log.WriteLog(LogLevel.error, "GetDevicePortState failed. DeviceID: " + (int)deviceid + ". " + sException);
                    return false;
                }
                _log.WriteLog(LogLevel.information, "GetDevicePortState(2.5) -> GetDevicePortState successfully. DeviceId: " + (int)deviceid);
                if (!DeviceState)
                    state = DevicePortState.Disable;
                if (CompleteLock)
                    locked = DevicePortState.Enable;
            }
            else
            {
                // In this path state is preset to Enable before the WMI call, and locked is not
                // written, so the caller's value stays.
                state = DevicePortState.Enable;
                if (!WmiClsInst.GetDevicePortState(deviceid, ref state, ref sException) )
                {                   
                    _log.WriteLog(LogLevel.error, "GetDevicePortState(2.4) failed. DeviceID: " + (int)deviceid + ". "+sException);
                    return false;
                }                
                _log.WriteLog(LogLevel.information, "GetDevicePortState(2.4) -> GetDevicePortState successfully. DeviceId: " + (int)deviceid);
            }
            

            return true;
        }
        /// <summary>
        /// Only state comes from WMI; locked is always reported as Disable, whatever the hardware
        /// reports.
        /// </summary>
        public bool GetDeviceSerialandParallelState(DeviceID deviceid, ref DevicePortState state, ref DevicePortState locked)
        {                                   
            string sException = "";
            state = DevicePortState.Enable;
            locked = DevicePortState.Disable;
            if (!WmiClsInst.GetSerialParallelStatus(deviceid, ref state, ref sException))
            {
                _log.WriteLog(LogLevel.error, "GetDevicePortState failed. DeviceID: " + (int)deviceid + ". " + sException);
                return false;
            }
            _log.WriteLog(LogLevel.information, "GetDevicePortState(2.5) -> GetDevicePortState successfully. DeviceId: " + (int)deviceid);     
            return true;
        }

        /// <summary>
        /// Changes one device port. In the secured path, call once per device with finish false,
        /// and pass finish true on the last device so the BEOF data is sent after the final
        /// challenge.
        /// </summary>
        public bool SetDevicePortState(string adminpassword, DeviceID deviceid, bool enable, bool locked, bool finish)
        {            
            string sException = "";
            // Same path choice as GetDevicePortState, so the TPM always uses the password-based
            // call.
            if ((WmiClsInst.verWMI == WMIVersion.WMI25) && (deviceid != DeviceID.TPM))
            {
                // The challenge is 20 bytes; EncryptDeviceStateDataFunction fills it from the
                // device, enable and locked values.
                byte[] bChallenge = new byte[20];   //fix to encryption@WMI2.5SPEC::p210
                string sstring = string.Empty;
                // adminpassword is not passed in this secured path; the encrypted challenge is
                // sent instead.
                if (!finish)
                {
                    WmiClsInst.EncryptDeviceStateDataFunction(deviceid, enable, locked, ref bChallenge);
                    for (int i = 0; i < 20; i++)
                    {
                        sstring = sstring + bChallenge[i] + ",";
                    }
                    _log.WriteLog(LogLevel.information, "[DeviceID: " + deviceid + ", Enable: " + enable.ToString() + ", Locked: " + locked.ToString() + "] EncryptDeviceStateData: " + sstring);

                    if (!WmiClsInst.SecuredSetFunction(bChallenge, ref sException))
                    {
                        _log.WriteLog(LogLevel.error, "SetDevicePortState(2.5) -> SecuredSetFunction failed. " + sException);
                        return false;
                    }
                    _log.WriteLog(LogLevel.information, "SetDevicePortState(2.5) -> SecuredSetFunction successfully.");
                }
                else	//finish=true
                {
                    // Same encryption and send as the finish=false branch. After it succeeds,
                    // btaryBEOFData, a byte array held on WmiClsInst, is sent as a second
                    // SecuredSetFunction call.
                    WmiClsInst.EncryptDeviceStateDataFunction(deviceid, enable, locked, ref bChallenge);
                    for (int i = 0; i < 20; i++)
                    {
                        sstring = sstring + bChallenge[i] + ",";
                    }
                    _log.WriteLog(LogLevel.information, "[DeviceID: "+deviceid+", Enable: "+enable.ToString()+", Locked: "+locked.ToString()+"] EncryptDeviceStateData: " + sstring);
                    if (!WmiClsInst.SecuredSetFunction(bChallenge, ref sException))
                    {
                        _log.WriteLog(LogLevel.error, "SetDevicePortState(2.5) -> SecuredSetFunction failed. " + sException);
                        return false;
                    }
                    // If this call fails, the device setting sent just before it has already gone
                    // through, yet the method still returns false.
                    if (!WmiClsInst.SecuredSetFunction(WmiClsInst.btaryBEOFData, ref sException))   //BEOF mustbe last
                    {
                        _log.WriteLog(LogLevel.error, "SetDevicePortState(2.5) -> SecuredSetFunction with BEOF failed. " + sException);
                        return false;
                    }
                    _log.WriteLog(LogLevel.information, "SetDevicePortState(2.5) -> SecuredSetFunction successfully. (The End)");
                }
            }
            else
            {
                // The password-based path carries only enable; locked and finish have no effect
                // here.
                DevicePortState state = DevicePortState.Enable;
                if (!enable)
                {
                    state = DevicePortState.Disable;                    
                }
                // Integer copies for the log messages, e.g. WiFi with enable false logs DeviceID 4
                // and State 0.
                int iDeviceId = (int)deviceid;
                int iState = (int)state;
               
                if (!WmiClsInst.SetDevicePortState(adminpassword, deviceid, state, ref sException))
                {                   
                    _log.WriteLog(LogLevel.error, "SetDevicePortState(2.4) failed. DeviceID: " + iDeviceId + ". State: " + iState + ". "+sException);
                    return false;
                }
                _log.WriteLog(LogLevel.information, "SetDevicePortState(2.4) -> SetDevicePortState successfully. DeviceID: " + iDeviceId + ". State: " + iState);                
            }
            return true;
        }

        /// <summary>
        /// Passes the enable and locked flags and the device's enum name (DeviceID.Serial becomes
        /// "Serial") to SetSerialParallelStatus. The exception text is not logged here, so a false
        /// return carries no detail in this class's log.
        /// </summary>
        public bool SetDeviceSerialandParallelState(string adminpassword, DeviceID deviceid, bool enable, bool locked, bool finish)
        {
            string sException = "";             

            if (WmiClsInst.SetSerialParallelStatus(ref sException, enable, locked, String.Format("{0}", deviceid)))
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// version is set to WMI25 unless verWMI is WMI24; in that case it is set to WMI24 and the
        /// method returns false, so false here is a version answer, not a failure.
        /// </summary>
        public bool GetBiosVersion(ref WMIVersion version)
        {
            version = WMIVersion.WMI25;            
            if (WmiClsInst.verWMI == WMIVersion.WMI24)
            {
                version = WMIVersion.WMI24;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Runs when WmiClass raises RandomKeyReadyReceiver. It fetches a 16-byte key and a 5-byte
        /// BEOF version, then encrypts the version into 24 bytes. Either fetch failing forces
        /// verWMI to WMI24, which sends later device port calls down the password-based path.
        /// </summary>
        private void RandomKeyReadyReceive(object sender, EventArgs e)
        {          
            _log.WriteLog(LogLevel.information, "RandomKeyReadyReceive Event() -> Receive Random Key Ready Event.");
            string sException = "";
            byte[] RandomKey = new byte[16];
            if (!WmiClsInst.GetRandomKey(ref RandomKey, ref sException))
            {
                _log.WriteLog(LogLevel.error, "RandomKeyReadyReceive Event() -> GetRandomKey failed. " + sException);
                WmiClsInst.verWMI = WMIVersion.WMI24;
                return;
            }
            string sstring = "";
            for (int i = 0; i < 16; i++)
            {
                sstring = sstring + RandomKey[i] + ",";
            }
            _log.WriteLog(LogLevel.information, "RandomKeyReadyReceive Event() -> Random Key received.");

            // The 5-byte version buffer is filled by GetBEOFTenderVersion and then given to the
            // encryption step.
            byte[] BEOF = new byte[5];
            if (!WmiClsInst.GetBEOFTenderVersion(ref BEOF, ref sException))
            {
                _log.WriteLog(LogLevel.error, "RandomKeyReadyReceive Event() -> GetBEOFTenderVersion failed. " + sException);
                WmiClsInst.verWMI = WMIVersion.WMI24;
                return;
            }

            // The encrypted output is 24 bytes, four more than the 5-byte input, and is written
            // into this local array.
            byte[] EncrypeData = new byte[24];            

            WmiClsInst.EncryptBEOFDataFunction(BEOF, ref EncrypeData);
            sstring = string.Empty;            
            // Both the raw version and its encrypted form are logged as comma-separated decimal
            // bytes.
            for (int i = 0; i < 5; i++)
            {
                sstring = sstring + BEOF[i] + ",";
            }
            _log.WriteLog(LogLevel.information, "RandomKeyReadyReceive Event() -> BEOFTenderVersion:  " + sstring);

            sstring = string.Empty;
            for (int i = 0; i < 24; i++)
            {
                sstring = sstring + EncrypeData[i] + ",";
            }
            _log.WriteLog(LogLevel.information, "RandomKeyReadyReceive Event() -> Encrypted BEOF:  " + sstring);
        }
    }
}
