/*
 * Reads and writes device-control policy flags stored as Yes/No attributes in an XML file, scoped
 * to one named profile. Each public per-device accessor delegates to the private SetAttribute or
 * GetAttribute helper with a device element name and an attribute name, converting through
 * BoolToEnableString and EnableStringToBool; only the DeviceControl master flag is handled inline.
 * No state is cached: every call loads the file from disk and walks root, then profile, then
 * DeviceControl, then device, matching by Name attributes. Setters save the whole file back
 * immediately, so values written by one instance are visible to any other instance reading the
 * same file.
 */
using System;
using System.Linq;
using System.Xml.Linq;

namespace SysPfMgr
{
    public class XMLDevCTLPolicyProfileMgr : IDevCTLPolicyProfileMgr
    {
        /// <summary>
        /// Path of the XML file, loaded afresh on every Set/Get call and overwritten by every
        /// successful setter.
        /// </summary>
        private string _strFilePath;
        /// <summary>
        /// Profile to operate on; it is matched against each root child's Name attribute after
        /// lowercasing both sides, so "Office" selects a profile named "OFFICE".
        /// </summary>
        private string _profilename;

        /// <summary>
        /// Only stores the arguments, without checking them; a missing file or unknown profile
        /// shows up on the first Set/Get call, not here.
        /// </summary>
        public XMLDevCTLPolicyProfileMgr(string strFilePath, string ProfileName)
        {
            _strFilePath = strFilePath;
            _profilename = ProfileName;
        }

        /// <summary>
        /// Writes the DeviceControl element's own Enable attribute as Yes or No and saves. The
        /// profile query is lazy, so its Name comparisons run when ElementAt(0) first enumerates
        /// it. ElementAt(0) throws if no profile or no DeviceControl child matches, and if several
        /// match, the first in document order wins.
        /// </summary>
        public void SetDevCTLEnable(bool Enable)
        {
            XElement _xmlData = XElement.Load(_strFilePath);

            var itemProfile = _xmlData.Elements()
                .Where(e1 => e1.Attribute("Name").Value.ToLower() == _profilename.ToLower());
            // The catch below rethrows unchanged, so every failure reaches the caller with its
            // original stack trace.
            try
            {
                var itemSetting = itemProfile.ElementAt(0).Elements()
                    .Where(s1 => s1.Attribute("Name").Value == "DeviceControl");

                // The Enable attribute must already exist: Attribute returns null otherwise and
                // the assignment throws before Save, so the file is left unchanged.
                itemSetting.ElementAt(0).Attribute("Enable").Value = BoolToEnableString(Enable);
                // Save runs only after the assignment has succeeded, and it writes the whole tree
                // back to the same path.
                _xmlData.Save(_strFilePath);
            }
            catch (Exception) { throw; }
        }

        /// <summary>
        /// Reads the same Enable attribute and returns true only for the exact string Yes;
        /// lowercase yes, No or anything else gives false.
        /// </summary>
        public bool GetDevCTLEnable()
        {
            bool bRet = false;
            // Load sits outside the try, so a missing or malformed file throws to the caller
            // rather than yielding false.
            XElement _xmlData = XElement.Load(_strFilePath);

            var itemProfile = _xmlData.Elements()
                .Where(e1 => e1.Attribute("Name").Value.ToLower() == _profilename.ToLower());
            // Failures inside the try are swallowed and leave bRet false, so an absent setting
            // reads the same as No. These include no matching profile, no DeviceControl child, or
            // a missing Name or Enable attribute on a scanned element.
            try
            {
                var itemSetting = itemProfile.ElementAt(0).Elements()
                    .Where(s1 => s1.Attribute("Name").Value == "DeviceControl");

                if (itemSetting.ElementAt(0).Attribute("Enable").Value == "Yes")
                {
                    bRet = true;
                }
            }
            catch (Exception) { }
            return bRet;
        }

        /// <summary>
        /// Shared writer for per-device flags. It loads the file and picks the profile by
        /// case-insensitive Name, then that profile's DeviceControl child, then the child whose
        /// Name equals strElementNameAttr exactly (case-sensitive). It sets attribute strAttrTarget
        /// and saves. Element tag names are never checked, only Name attributes; for example
        /// SetAttribute("USB", "LockValue", "Yes") needs a profile, then a Name=DeviceControl
        /// child, then a Name=USB child with an existing LockValue attribute.
        /// </summary>
        private void SetAttribute(string strElementNameAttr, string strAttrTarget, string strAttrValue)
        {
            XElement _xmlData = XElement.Load(_strFilePath);

            // Any lookup failure, whether ElementAt(0) on an empty match or a null attribute,
            // propagates through the rethrowing catch and skips Save, so a failed set writes
            // nothing.
            try
            {
                var itemProfile = _xmlData.Elements()
                    .Where(p1 => p1.Attribute("Name").Value.ToLower() == _profilename.ToLower());
                var itemSetting = itemProfile.ElementAt(0).Elements()
                    .Where(p2 => p2.Attribute("Name").Value == "DeviceControl");
                var itemElement = itemSetting.ElementAt(0).Elements()
                    .Where(e1 => e1.Attribute("Name").Value == strElementNameAttr);

                // Only changes an existing attribute; it never creates the device element or the
                // attribute.
                itemElement.ElementAt(0).Attribute(strAttrTarget).Value = strAttrValue;
                _xmlData.Save(_strFilePath);
            }
            catch (Exception) { throw; }
        }

        /// <summary>
        /// Shared reader following SetAttribute's lookup path. It returns the attribute's raw
        /// string, or string.Empty when any step of the lookup fails, because the catch swallows
        /// the exception.
        /// </summary>
        private string GetAttribute(string strElementNameAttr, string strAttrTarget)
        {
            string strRet = string.Empty;

            // As in GetDevCTLEnable, Load is outside the try, so file errors still throw while
            // lookup errors do not.
            XElement _xmlData = XElement.Load(_strFilePath);

            try
            {
                var itemProfile = _xmlData.Elements()
                    .Where(p1 => p1.Attribute("Name").Value.ToLower() == _profilename.ToLower());
                var itemSetting = itemProfile.ElementAt(0).Elements()
                    .Where(p2 => p2.Attribute("Name").Value == "DeviceControl");
                var itemElement = itemSetting.ElementAt(0).Elements()
                    .Where(e1 => e1.Attribute("Name").Value == strElementNameAttr);

                // Because the empty-string fallback is not Yes, every public getter turns a
                // missing profile, device or attribute into false.
                strRet = itemElement.ElementAt(0).Attribute(strAttrTarget).Value;
            }
            catch (Exception) { }
            return strRet;
        }

        /// <summary>
        /// Maps true to Yes and false to No, the only two strings the setters ever write.
        /// </summary>
        private string BoolToEnableString(bool bRet)
        {
            string strRet = string.Empty;

            if (bRet)
            {
                strRet = "Yes";
            }
            else
            {
                strRet = "No";
            }

            return strRet;
        }

        /// <summary>
        /// Exact, case-sensitive comparison: only Yes gives true, so No, yes, an empty string from
        /// a failed lookup, or any other text all read as false.
        /// </summary>
        private bool EnableStringToBool(string strEnable)
        {
            if (strEnable == "Yes")
            {
                return true;
            }

            return false;
        }

        #region IDevCTLPolicyProfileMgr Members

        /// <summary>
        /// USB block: the four pairs target the USB element's Enable, ValueEnable, LockEnable and
        /// LockValue attributes. Each call is a full load/save cycle, so setting all four flags
        /// rewrites the file four times.
        /// </summary>
        public void SetUSBEnable(bool Enable)
        {
            SetAttribute("USB", "Enable", BoolToEnableString(Enable));
        }

        public bool GetUSBEnable()
        {
            return EnableStringToBool(GetAttribute("USB", "Enable"));
        }

        /// <summary>
        /// The Value pair maps to the ValueEnable attribute, not to one named Value.
        /// </summary>
        public void SetUSBValue(bool Enable)
        {
            SetAttribute("USB", "ValueEnable", BoolToEnableString(Enable));
        }

        public bool GetUSBValue()
        {
            return EnableStringToBool(GetAttribute("USB", "ValueEnable"));
        }

        public void SetUSBLockEnable(bool Enable)
        {
            SetAttribute("USB", "LockEnable", BoolToEnableString(Enable));
        }

        public bool GetUSBLockEnable()
        {
            return EnableStringToBool(GetAttribute("USB", "LockEnable"));
        }

        /// <summary>
        /// SetUSBLock and GetUSBLock use the LockValue attribute, while SetUSBLockEnable uses
        /// LockEnable; the same split holds for every device below.
        /// </summary>
        public void SetUSBLock(bool Enable)
        {
            SetAttribute("USB", "LockValue", BoolToEnableString(Enable));
        }

        public bool GetUSBLock()
        {
            return EnableStringToBool(GetAttribute("USB", "LockValue"));
        }

        /// <summary>
        /// The 3G methods look up an element named ThreeG; the file must spell it that way, since
        /// the Name comparison is exact and case-sensitive.
        /// </summary>
        public void Set3GEnable(bool Enable)
        {
            SetAttribute("ThreeG", "Enable", BoolToEnableString(Enable));
        }

        public bool Get3GEnable()
        {
            return EnableStringToBool(GetAttribute("ThreeG", "Enable"));
        }

        public void Set3GValue(bool Enable)
        {
            SetAttribute("ThreeG", "ValueEnable", BoolToEnableString(Enable));
        }

        public bool Get3GValue()
        {
            return EnableStringToBool(GetAttribute("ThreeG", "ValueEnable"));
        }

        public void Set3GLockEnable(bool Enable)
        {
            SetAttribute("ThreeG", "LockEnable", BoolToEnableString(Enable));
        }

        public bool Get3GLockEnable()
        {
            return EnableStringToBool(GetAttribute("ThreeG", "LockEnable"));
        }

        public void Set3GLock(bool Enable)
        {
            SetAttribute("ThreeG", "LockValue", BoolToEnableString(Enable));
        }

        public bool Get3GLock()
        {
            return EnableStringToBool(GetAttribute("ThreeG", "LockValue"));
        }

        /// <summary>
        /// Bluetooth flags live on the child whose Name is exactly Bluetooth; a file using
        /// bluetooth would make these getters return false and these setters throw.
        /// </summary>
        public void SetBluetoothEnable(bool Enable)
        {
            SetAttribute("Bluetooth", "Enable", BoolToEnableString(Enable));
        }

        public bool GetBluetoothEnable()
        {
            return EnableStringToBool(GetAttribute("Bluetooth", "Enable"));
        }

        public void SetBluetoothValue(bool Enable)
        {
            SetAttribute("Bluetooth", "ValueEnable", BoolToEnableString(Enable));
        }

        public bool GetBluetoothValue()
        {
            return EnableStringToBool(GetAttribute("Bluetooth", "ValueEnable"));
        }

        public void SetBluetoothLockEnable(bool Enable)
        {
            SetAttribute("Bluetooth", "LockEnable", BoolToEnableString(Enable));
        }

        public bool GetBluetoothLockEnable()
        {
            return EnableStringToBool(GetAttribute("Bluetooth", "LockEnable"));
        }

        public void SetBluetoothLock(bool Enable)
        {
            SetAttribute("Bluetooth", "LockValue", BoolToEnableString(Enable));
        }

        public bool GetBluetoothLock()
        {
            return EnableStringToBool(GetAttribute("Bluetooth", "LockValue"));
        }

        /// <summary>
        /// ODD uses the same four attributes, and its element Name must be ODD in upper case.
        /// </summary>
        public void SetODDEnable(bool Enable)
        {
            SetAttribute("ODD", "Enable", BoolToEnableString(Enable));
        }

        public bool GetODDEnable()
        {
            return EnableStringToBool(GetAttribute("ODD", "Enable"));
        }

        public void SetODDValue(bool Enable)
        {
            SetAttribute("ODD", "ValueEnable", BoolToEnableString(Enable));
        }

        public bool GetODDValue()
        {
            return EnableStringToBool(GetAttribute("ODD", "ValueEnable"));
        }

        public void SetODDLockEnable(bool Enable)
        {
            SetAttribute("ODD", "LockEnable", BoolToEnableString(Enable));
        }

        public bool GetODDLockEnable()
        {
            return EnableStringToBool(GetAttribute("ODD", "LockEnable"));
        }

        public void SetODDLock(bool Enable)
        {
            SetAttribute("ODD", "LockValue", BoolToEnableString(Enable));
        }

        public bool GetODDLock()
        {
            return EnableStringToBool(GetAttribute("ODD", "LockValue"));
        }

        /// <summary>
        /// LAN and WLAN are separate elements; the exact match means the LAN methods never pick up
        /// the WLAN element.
        /// </summary>
        public void SetLANEnable(bool Enable)
        {
            SetAttribute("LAN", "Enable", BoolToEnableString(Enable));
        }

        public bool GetLANEnable()
        {
            return EnableStringToBool(GetAttribute("LAN", "Enable"));
        }

        public void SetLANValue(bool Enable)
        {
            SetAttribute("LAN", "ValueEnable", BoolToEnableString(Enable));
        }

        public bool GetLANValue()
        {
            return EnableStringToBool(GetAttribute("LAN", "ValueEnable"));
        }

        public void SetLANLockEnable(bool Enable)
        {
            SetAttribute("LAN", "LockEnable", BoolToEnableString(Enable));
        }

        public bool GetLANLockEnable()
        {
            return EnableStringToBool(GetAttribute("LAN", "LockEnable"));
        }

        public void SetLANLock(bool Enable)
        {
            SetAttribute("LAN", "LockValue", BoolToEnableString(Enable));
        }

        public bool GetLANLock()
        {
            return EnableStringToBool(GetAttribute("LAN", "LockValue"));
        }

        public void SetWLANEnable(bool Enable)
        {
            SetAttribute("WLAN", "Enable", BoolToEnableString(Enable));
        }

        public bool GetWLANEnable()
        {
            return EnableStringToBool(GetAttribute("WLAN", "Enable"));
        }

        public void SetWLANValue(bool Enable)
        {
            SetAttribute("WLAN", "ValueEnable", BoolToEnableString(Enable));
        }

        public bool GetWLANValue()
        {
            return EnableStringToBool(GetAttribute("WLAN", "ValueEnable"));
        }

        public void SetWLANLockEnable(bool Enable)
        {
            SetAttribute("WLAN", "LockEnable", BoolToEnableString(Enable));
        }

        public bool GetWLANLockEnable()
        {
            return EnableStringToBool(GetAttribute("WLAN", "LockEnable"));
        }

        public void SetWLANLock(bool Enable)
        {
            SetAttribute("WLAN", "LockValue", BoolToEnableString(Enable));
        }

        public bool GetWLANLock()
        {
            return EnableStringToBool(GetAttribute("WLAN", "LockValue"));
        }

        /// <summary>
        /// CardReader block, matched on the Name CardReader with no space.
        /// </summary>
        public void SetCardReaderEnable(bool Enable)
        {
            SetAttribute("CardReader", "Enable", BoolToEnableString(Enable));
        }

        public bool GetCardReaderEnable()
        {
            return EnableStringToBool(GetAttribute("CardReader", "Enable"));
        }

        public void SetCardReaderValue(bool Enable)
        {
            SetAttribute("CardReader", "ValueEnable", BoolToEnableString(Enable));
        }

        public bool GetCardReaderValue()
        {
            return EnableStringToBool(GetAttribute("CardReader", "ValueEnable"));
        }

        public void SetCardReaderLockEnable(bool Enable)
        {
            SetAttribute("CardReader", "LockEnable", BoolToEnableString(Enable));
        }

        public bool GetCardReaderLockEnable()
        {
            return EnableStringToBool(GetAttribute("CardReader", "LockEnable"));
        }

        public void SetCardReaderLock(bool Enable)
        {
            SetAttribute("CardReader", "LockValue", BoolToEnableString(Enable));
        }

        public bool GetCardReaderLock()
        {
            return EnableStringToBool(GetAttribute("CardReader", "LockValue"));
        }

        /// <summary>
        /// Camera block; like the others, a getter on a profile without a Camera element returns
        /// false instead of throwing.
        /// </summary>
        public void SetCameraEnable(bool Enable)
        {
            SetAttribute("Camera", "Enable", BoolToEnableString(Enable));
        }

        public bool GetCameraEnable()
        {
            return EnableStringToBool(GetAttribute("Camera", "Enable"));
        }

        public void SetCameraValue(bool Enable)
        {
            SetAttribute("Camera", "ValueEnable", BoolToEnableString(Enable));
        }

        public bool GetCameraValue()
        {
            return EnableStringToBool(GetAttribute("Camera", "ValueEnable"));
        }

        public void SetCameraLockEnable(bool Enable)
        {
            SetAttribute("Camera", "LockEnable", BoolToEnableString(Enable));
        }

        public bool GetCameraLockEnable()
        {
            return EnableStringToBool(GetAttribute("Camera", "LockEnable"));
        }

        public void SetCameraLock(bool Enable)
        {
            SetAttribute("Camera", "LockValue", BoolToEnableString(Enable));
        }

        public bool GetCameraLock()
        {
            return EnableStringToBool(GetAttribute("Camera", "LockValue"));
        }

        /// <summary>
        /// TPM block; setters here throw ArgumentOutOfRangeException from ElementAt(0) if the
        /// profile has no TPM element, and nothing is saved.
        /// </summary>
        public void SetTPMEnable(bool Enable)
        {
            SetAttribute("TPM", "Enable", BoolToEnableString(Enable));
        }

        public bool GetTPMEnable()
        {
            return EnableStringToBool(GetAttribute("TPM", "Enable"));
        }

        public void SetTPMValue(bool Enable)
        {
            SetAttribute("TPM", "ValueEnable", BoolToEnableString(Enable));
        }

        public bool GetTPMValue()
        {
            return EnableStringToBool(GetAttribute("TPM", "ValueEnable"));
        }

        public void SetTPMLockEnable(bool Enable)
        {
            SetAttribute("TPM", "LockEnable", BoolToEnableString(Enable));
        }

        public bool GetTPMLockEnable()
        {
            return EnableStringToBool(GetAttribute("TPM", "LockEnable"));
        }

        public void SetTPMLock(bool Enable)
        {
            SetAttribute("TPM", "LockValue", BoolToEnableString(Enable));
        }

        public bool GetTPMLock()
        {
            return EnableStringToBool(GetAttribute("TPM", "LockValue"));
        }

        /// <summary>
        /// WiMax block; the element Name must keep this mixed case.
        /// </summary>
        public void SetWiMaxEnable(bool Enable)
        {
            SetAttribute("WiMax", "Enable", BoolToEnableString(Enable));
        }

        public bool GetWiMaxEnable()
        {
            return EnableStringToBool(GetAttribute("WiMax", "Enable"));
        }

        public void SetWiMaxValue(bool Enable)
        {
            SetAttribute("WiMax", "ValueEnable", BoolToEnableString(Enable));
        }

        public bool GetWiMaxValue()
        {
            return EnableStringToBool(GetAttribute("WiMax", "ValueEnable"));
        }

        public void SetWiMaxLockEnable(bool Enable)
        {
            SetAttribute("WiMax", "LockEnable", BoolToEnableString(Enable));
        }

        public bool GetWiMaxLockEnable()
        {
            return EnableStringToBool(GetAttribute("WiMax", "LockEnable"));
        }

        public void SetWiMaxLock(bool Enable)
        {
            SetAttribute("WiMax", "LockValue", BoolToEnableString(Enable));
        }

        public bool GetWiMaxLock()
        {
            return EnableStringToBool(GetAttribute("WiMax", "LockValue"));
        }

        /// <summary>
        /// eSATA block; the element Name includes the leading lowercase e.
        /// </summary>
        public void SeteSATAEnable(bool Enable)
        {
            SetAttribute("eSATA", "Enable", BoolToEnableString(Enable));
        }

        public bool GeteSATAEnable()
        {
            return EnableStringToBool(GetAttribute("eSATA", "Enable"));
        }

        public void SeteSATAValue(bool Enable)
        {
            SetAttribute("eSATA", "ValueEnable", BoolToEnableString(Enable));
        }

        public bool GeteSATAValue()
        {
            return EnableStringToBool(GetAttribute("eSATA", "ValueEnable"));
        }

        public void SeteSATALockEnable(bool Enable)
        {
            SetAttribute("eSATA", "LockEnable", BoolToEnableString(Enable));
        }

        public bool GeteSATALockEnable()
        {
            return EnableStringToBool(GetAttribute("eSATA", "LockEnable"));
        }

        public void SeteSATALock(bool Enable)
        {
            SetAttribute("eSATA", "LockValue", BoolToEnableString(Enable));
        }

        public bool GeteSATALock()
        {
            return EnableStringToBool(GetAttribute("eSATA", "LockValue"));
        }

        /// <summary>
        /// Audio block: SetAudioLock(true) writes LockValue="Yes" on the Audio element, and
        /// GetAudioLock then reads it back as true.
        /// </summary>
        public void SetAudioEnable(bool Enable)
        {
            SetAttribute("Audio", "Enable", BoolToEnableString(Enable));
        }

        public bool GetAudioEnable()
        {
            return EnableStringToBool(GetAttribute("Audio", "Enable"));
        }

        public void SetAudioValue(bool Enable)
        {
            SetAttribute("Audio", "ValueEnable", BoolToEnableString(Enable));
        }

        public bool GetAudioValue()
        {
            return EnableStringToBool(GetAttribute("Audio", "ValueEnable"));
        }

        public void SetAudioLockEnable(bool Enable)
        {
            SetAttribute("Audio", "LockEnable", BoolToEnableString(Enable));
        }

        public bool GetAudioLockEnable()
        {
            return EnableStringToBool(GetAttribute("Audio", "LockEnable"));
        }

        public void SetAudioLock(bool Enable)
        {
            SetAttribute("Audio", "LockValue", BoolToEnableString(Enable));
        }

        public bool GetAudioLock()
        {
            return EnableStringToBool(GetAttribute("Audio", "LockValue"));
        }

        /// <summary>
        /// Serial block; each getter reloads the file, so it reflects edits made to the file
        /// between calls.
        /// </summary>
        public void SetSerialEnable(bool Enable)
        {
            SetAttribute("Serial", "Enable", BoolToEnableString(Enable));
        }

        public bool GetSerialEnable()
        {
            return EnableStringToBool(GetAttribute("Serial", "Enable"));
        }

        public void SetSerialValue(bool Enable)
        {
            SetAttribute("Serial", "ValueEnable", BoolToEnableString(Enable));
        }

        public bool GetSerialValue()
        {
            return EnableStringToBool(GetAttribute("Serial", "ValueEnable"));
        }

        public void SetSerialLockEnable(bool Enable)
        {
            SetAttribute("Serial", "LockEnable", BoolToEnableString(Enable));
        }

        public bool GetSerialLockEnable()
        {
            return EnableStringToBool(GetAttribute("Serial", "LockEnable"));
        }

        public void SetSerialLock(bool Enable)
        {
            SetAttribute("Serial", "LockValue", BoolToEnableString(Enable));
        }

        public bool GetSerialLock()
        {
            return EnableStringToBool(GetAttribute("Serial", "LockValue"));
        }

        /// <summary>
        /// Parallel block, the last device. Adding another device means eight methods here, eight
        /// in IDevCTLPolicyProfileMgr, and a matching element in the profile file.
        /// </summary>
        public void SetParallelEnable(bool Enable)
        {
            SetAttribute("Parallel", "Enable", BoolToEnableString(Enable));
        }

        public bool GetParallelEnable()
        {
            return EnableStringToBool(GetAttribute("Parallel", "Enable"));
        }

        public void SetParallelValue(bool Enable)
        {
            SetAttribute("Parallel", "ValueEnable", BoolToEnableString(Enable));
        }

        public bool GetParallelValue()
        {
            return EnableStringToBool(GetAttribute("Parallel", "ValueEnable"));
        }

        public void SetParallelLockEnable(bool Enable)
        {
            SetAttribute("Parallel", "LockEnable", BoolToEnableString(Enable));
        }

        public bool GetParallelLockEnable()
        {
            return EnableStringToBool(GetAttribute("Parallel", "LockEnable"));
        }

        public void SetParallelLock(bool Enable)
        {
            SetAttribute("Parallel", "LockValue", BoolToEnableString(Enable));
        }

        public bool GetParallelLock()
        {
            return EnableStringToBool(GetAttribute("Parallel", "LockValue"));
        }

        #endregion
    }
}
