namespace SysEng
{
    /// <summary>
    /// Desktop BIOS boot peripheral class groups (GetGroupBootSequence / SetGroupBootSequence).
    /// </summary>
    public enum DTBootGroup
    {
        HDD,
        ODD,
        RMV,
        LAN,
    }

    public partial class WmiClass
    {
        /// <summary>
        /// Bit rotation of the secured WMI data: each byte is shifted left by nLeftBits and its high bits wrap around
        /// (shifted right by nRightBits), e.g. (1, 7) rotates every byte one bit to the left.
        /// </summary>
        /// <param name="btarySource"> Data to rotate </param>
        /// <param name="btaryResult"> Preallocated buffer for the rotated data </param>
        public void RotateFunction(byte[] btarySource, ref byte[] btaryResult, int nLeftBits, int nRightBits)
        {
            for (int i = 0; i < btarySource.Length; i++)
            {
                btaryResult[i] = (byte)((btarySource[i] << nLeftBits) | (btarySource[i] >> nRightBits));
            }
        }
    }
}
