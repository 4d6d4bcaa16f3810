using System.Runtime.InteropServices;

namespace CommLib
{
    /// <summary>Repeat interval and week days of a task, passed by value to the task scheduler library.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct StTskFreqProfile
    {
        public ushort wTime;
        public ushort bSunday;
        public ushort bMonday;
        public ushort bTuesday;
        public ushort bWednesday;
        public ushort bThursday;
        public ushort bFriday;
        public ushort bSaturday;
    }
}
