namespace CommLib
{
    /// <summary>
    /// A boot device. One name per value: the names are written into the policy XML (ToString) and
    /// the numbers are the BIOS boot-order bytes (1-17, as BIOSSettings writes them; 255 ends a list).
    /// HDD ... ODDEmbed are the policy's device kinds that WmiClass turns into the BIOS's boot groups.
    /// Callers that spell a device otherwise (Lan, MDEV_*, HDEV_*) use these names (Lan is NETWORK);
    /// do not add alias members: the written name of the value would change.
    /// </summary>
    public enum BootSeqDev
    {
        Floppy = 1,
        CDROM = 2,
        PrimaryMaster = 3,
        PrimarySlave = 4,
        SecondaryMaster = 5,
        SecondarySlave = 6,
        SCSIAdapter0 = 7,
        SCSIAdapter1 = 8,
        SCSIAdapter2 = 9,
        SCSIAdapter3 = 10,
        SCSIAdapter4 = 11,
        SCSIAdapter5 = 12,
        SCSIAdapter6 = 13,
        SCSIAdapter7 = 14,
        Ethernet0 = 16,
        USBKey = 17,

        HDD = 18,
        ODD = 19,
        USBHDD = 20,
        USBODD = 21,
        NETWORK = 22,
        USBFDD = 23,
        HDDEmbed = 24,
        ODDEmbed = 25,
    }
}
