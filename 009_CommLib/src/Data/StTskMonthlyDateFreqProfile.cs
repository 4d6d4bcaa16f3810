/*
 * Passes a monthly schedule to unmanaged code as 32 ushort flags in sequential layout: one for
 * each day from 1 to 31, then bLast.
 */
using System.Runtime.InteropServices;

namespace CommLib
{
    /// <summary>Days of the month a monthly task runs on, passed by value to the task scheduler library.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct StTskMonthlyDateFreqProfile
    {
        /// <summary>
        /// The receiving side reads these fields by position, so adding, removing or reordering any
        /// of them shifts every later day.
        /// </summary>
        public ushort b1st;
        public ushort b2nd;
        public ushort b3rd;
        public ushort b4th;
        public ushort b5th;
        public ushort b6th;
        public ushort b7th;
        public ushort b8th;
        public ushort b9th;
        public ushort b10th;
        public ushort b11th;
        public ushort b12th;
        public ushort b13th;
        public ushort b14th;
        public ushort b15th;
        public ushort b16th;
        public ushort b17th;
        public ushort b18th;
        public ushort b19th;
        public ushort b20th;
        public ushort b21th;
        public ushort b22th;
        public ushort b23th;
        public ushort b24th;
        public ushort b25th;
        public ushort b26th;
        public ushort b27th;
        public ushort b28th;
        public ushort b29th;
        public ushort b30th;
        public ushort b31th;
        /// <summary>
        /// bLast is the 32nd field, separate from the 31 day flags before it.
        /// </summary>
        public ushort bLast;
    }
}
