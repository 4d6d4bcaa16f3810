using System.Runtime.InteropServices;

namespace CommLib
{
    /// <summary>Win32 SYSTEMTIME, passed by value to the task scheduler library.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct StSystemTime
    {
        public ushort wYear;
        public ushort wMonth;
        public ushort wDayOfWeek;
        public ushort wDay;
        public ushort wHour;
        public ushort wMinute;
        public ushort wSecond;
        public ushort wMilliseconds;
    }
}
