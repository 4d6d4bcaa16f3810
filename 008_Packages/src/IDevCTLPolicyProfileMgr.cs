/*
 * Declares the device-control policy surface: one master flag, then for each device class four
 * boolean Set/Get pairs named Enable, Value, LockEnable and Lock. XMLDevCTLPolicyProfileMgr
 * implements it by reading and writing Yes/No attributes in an XML profile file.
 * InnerPolicyFactory.GetDevCTLPolicyProfileMgr returns that implementation behind this interface,
 * so callers depend only on these signatures.
 */
namespace SysPfMgr
{
    public interface IDevCTLPolicyProfileMgr
    {
        /// <summary>
        /// Master flag; in the XML implementation it lives on the DeviceControl element itself
        /// rather than on any device child, so it is stored apart from the per-device flags.
        /// </summary>
        void SetDevCTLEnable(bool Enable);
        bool GetDevCTLEnable();

        /// <summary>
        /// Each device block follows the same four-pair layout. In the XML implementation Enable
        /// maps to the Enable attribute, Value to ValueEnable, LockEnable to LockEnable and Lock to
        /// LockValue, all on the device's own child element. Adding a device here means adding
        /// eight methods and a matching child element in the profile's DeviceControl section.
        /// </summary>
        void SetUSBEnable(bool Enable);
        bool GetUSBEnable();

        void SetUSBValue(bool Enable);
        bool GetUSBValue();

        void SetUSBLockEnable(bool Enable);
        bool GetUSBLockEnable();

        void SetUSBLock(bool Enable);
        bool GetUSBLock();

        /// <summary>
        /// The 3G methods address an element whose Name is ThreeG in the XML implementation, not
        /// 3G, so the file must use that spelling.
        /// </summary>
        void Set3GEnable(bool Enable);
        bool Get3GEnable();

        void Set3GValue(bool Enable);
        bool Get3GValue();

        void Set3GLockEnable(bool Enable);
        bool Get3GLockEnable();

        void Set3GLock(bool Enable);
        bool Get3GLock();

        void SetBluetoothEnable(bool Enable);
        bool GetBluetoothEnable();

        void SetBluetoothValue(bool Enable);
        bool GetBluetoothValue();

        void SetBluetoothLockEnable(bool Enable);
        bool GetBluetoothLockEnable();

        void SetBluetoothLock(bool Enable);
        bool GetBluetoothLock();

        void SetODDEnable(bool Enable);
        bool GetODDEnable();

        void SetODDValue(bool Enable);
        bool GetODDValue();

        void SetODDLockEnable(bool Enable);
        bool GetODDLockEnable();

        void SetODDLock(bool Enable);
        bool GetODDLock();

        void SetLANEnable(bool Enable);
        bool GetLANEnable();

        void SetLANValue(bool Enable);
        bool GetLANValue();

        void SetLANLockEnable(bool Enable);
        bool GetLANLockEnable();

        void SetLANLock(bool Enable);
        bool GetLANLock();

        void SetWLANEnable(bool Enable);
        bool GetWLANEnable();

        void SetWLANValue(bool Enable);
        bool GetWLANValue();

        void SetWLANLockEnable(bool Enable);
        bool GetWLANLockEnable();

        void SetWLANLock(bool Enable);
        bool GetWLANLock();

        void SetCardReaderEnable(bool Enable);
        bool GetCardReaderEnable();

        void SetCardReaderValue(bool Enable);
        bool GetCardReaderValue();

        void SetCardReaderLockEnable(bool Enable);
        bool GetCardReaderLockEnable();

        void SetCardReaderLock(bool Enable);
        bool GetCardReaderLock();

        void SetCameraEnable(bool Enable);
        bool GetCameraEnable();

        void SetCameraValue(bool Enable);
        bool GetCameraValue();

        void SetCameraLockEnable(bool Enable);
        bool GetCameraLockEnable();

        void SetCameraLock(bool Enable);
        bool GetCameraLock();

        void SetTPMEnable(bool Enable);
        bool GetTPMEnable();

        void SetTPMValue(bool Enable);
        bool GetTPMValue();

        void SetTPMLockEnable(bool Enable);
        bool GetTPMLockEnable();

        void SetTPMLock(bool Enable);
        bool GetTPMLock();

        void SetWiMaxEnable(bool Enable);
        bool GetWiMaxEnable();

        void SetWiMaxValue(bool Enable);
        bool GetWiMaxValue();

        void SetWiMaxLockEnable(bool Enable);
        bool GetWiMaxLockEnable();

        void SetWiMaxLock(bool Enable);
        bool GetWiMaxLock();

        /// <summary>
        /// The eSATA methods keep the lowercase e in both the method names and the element Name
        /// they use.
        /// </summary>
        void SeteSATAEnable(bool Enable);
        bool GeteSATAEnable();

        void SeteSATAValue(bool Enable);
        bool GeteSATAValue();

        void SeteSATALockEnable(bool Enable);
        bool GeteSATALockEnable();

        void SeteSATALock(bool Enable);
        bool GeteSATALock();

        void SetAudioEnable(bool Enable);
        bool GetAudioEnable();

        void SetAudioValue(bool Enable);
        bool GetAudioValue();

        void SetAudioLockEnable(bool Enable);
        bool GetAudioLockEnable();

        void SetAudioLock(bool Enable);
        bool GetAudioLock();

        void SetSerialEnable(bool Enable);
        bool GetSerialEnable();

        void SetSerialValue(bool Enable);
        bool GetSerialValue();

        void SetSerialLockEnable(bool Enable);
        bool GetSerialLockEnable();

        void SetSerialLock(bool Enable);
        bool GetSerialLock();

        void SetParallelEnable(bool Enable);
        bool GetParallelEnable();

        void SetParallelValue(bool Enable);
        bool GetParallelValue();

        void SetParallelLockEnable(bool Enable);
        bool GetParallelLockEnable();

        void SetParallelLock(bool Enable);
        bool GetParallelLock();
    }
}
