// Stand-in for the Windows power entry points (see PowerNative.c): reads back what the native stand-in was asked.
using System.Runtime.InteropServices;
using System.Text;

namespace PowerNative
{
    public static class PowerStandInLog
    {
        [DllImport("libPowerNative.so")]
        private static extern int PowerStandIn_GetLog(StringBuilder buf, int len);
        [DllImport("libPowerNative.so")]
        private static extern void PowerStandIn_ClearLog();

        /// <summary>The calls recorded so far, one a line.</summary>
        public static string Read()
        {
            StringBuilder sb = new StringBuilder(PowerStandIn_GetLog(null, 0) + 1);
            PowerStandIn_GetLog(sb, sb.Capacity);
            return sb.ToString();
        }

        public static void Clear()
        {
            PowerStandIn_ClearLog();
        }
    }
}
