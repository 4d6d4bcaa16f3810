/*
 * Controls the local machine's power state: sleep and hibernate call SetSuspendState in
 * Powrprof.dll, while restart and power-off call the WMI Win32_OperatingSystem Win32Shutdown
 * method with forced flags. The three Diag methods write a test name into the shared static
 * _SYSTEM_Diag_item and then force a reboot. Diagnostic_for_systemCtrl connects to root\WMI, takes
 * the first UtilityFunction instance and invokes a diagnostic method whose command and
 * sub-function come from a string. Failures come back as a false result rather than an exception,
 * apart from the WMI connection and search steps in Diagnostic_for_systemCtrl.
 */
using System;
using System.Runtime.InteropServices;
using System.Management;
using LogMgr;

namespace RemoCtrl
{
    public class SystemCtrl
    {
        /// <summary>
        /// The arguments are hibernate, forceCritical and disableWakeEvent. SetLastError lets a
        /// caller read the Win32 error through Marshal.GetLastWin32Error after a false return.
        /// </summary>
        [DllImport("Powrprof.dll", SetLastError = true)]
        private static extern bool SetSuspendState(
        Boolean hibernate,
        Boolean forceCritical,
        Boolean disableWakeEvent
        );

        /// <summary>
        /// Win32Shutdown flag value: 6 is reboot (2) plus force (4), which closes applications
        /// without prompting.
        /// </summary>
        public static string _SYSTEM_FORCE_REBOOT = "6";
        /// <summary>
        /// 12 is power off (8) plus force (4).
        /// </summary>
        public static string _SYSTEM_FORCE_POWEROFF = "12";
        /// <summary>
        /// The Diag methods overwrite this just before they reboot. Within this class it is only
        /// written, never read.
        /// </summary>
        public static string _SYSTEM_Diag_item = "";
        public static bool Sleep()
        {
            bool result = false;
            try
            {
                // hibernate false requests sleep and disableWakeEvent true turns off wake events.
                // An exception, such as a failed DLL load, leaves result false.
                result = SetSuspendState(false, true, true);
            }
            catch (Exception)
            {
            }
            return result;
        }
        public static bool Hibernate()
        {
            bool result = false;
            try
            {
                // This is the same call as in Sleep, with hibernate set to true.
                result = SetSuspendState(true, true, true);
            }
            catch (Exception)
            {
            }
            return result;
        }

        public static bool Restart()
        {            
            return ShutDownSystem(_SYSTEM_FORCE_REBOOT);
        }

        public static bool ShutDown()
        {
            return ShutDownSystem(_SYSTEM_FORCE_POWEROFF);
        }

        public static bool DiagHDDLong()
        {
            // The name is stored before the reboot is attempted, so it stays set even when
            // ShutDownSystem returns false.
            _SYSTEM_Diag_item = "HDD_Long";
            return ShutDownSystem(_SYSTEM_FORCE_REBOOT);
        }

        public static bool DiagHDDShort()
        {
            _SYSTEM_Diag_item = "HDD_Short";
            return ShutDownSystem(_SYSTEM_FORCE_REBOOT);
        }
        public static bool DiagMEM()
        {
            _SYSTEM_Diag_item = "MEM";
            return ShutDownSystem(_SYSTEM_FORCE_REBOOT);
        }


        private static bool ShutDownSystem(string Cmd)
        {
            WriteLog(LogLevel.Debug, "[SystemCtrl] ShutDownSystem(): " + Cmd + "(FORCE_REBOOT 4,_SYSTEM_FORCE_POWEROFF 12)");
            bool result = false;
            try
            {
                ManagementClass WmiClass = new ManagementClass("Win32_OperatingSystem");
                // Get binds the class before its Scope and method parameters are read.
                WmiClass.Get();

                // enable the privileges needed by the win32 shutdown command
                WmiClass.Scope.Options.EnablePrivileges = true;
                // get the parameter object for the win32shutdown command
                ManagementBaseObject mboShutdownParams =
                         WmiClass.GetMethodParameters("Win32Shutdown");

                // passing the shutdown command flags
                mboShutdownParams["Flags"] = Cmd;
                // Win32Shutdown ignores Reserved.
                mboShutdownParams["Reserved"] = "0";
                
                // Win32Shutdown is invoked on every instance returned. The returned out-parameters
                // and the method's ReturnValue are not examined.
                foreach (ManagementObject manObj in WmiClass.GetInstances())
                {
                    manObj.InvokeMethod("Win32Shutdown",
                                      mboShutdownParams, null);
                }
                // This is reached only if no invocation threw. A call that WMI accepts but refuses
                // still yields true.
                result = true;
                WriteLog(LogLevel.Debug, "[SystemCtrl] ShutDownSystem() done");
            }
            catch (Exception excep)
            {
                WriteLog(LogLevel.Error, "[SystemCtrl] ShutDownSystem() exception: " + excep.Message);
            }
            return result;
        }
        private static void WriteLog(LogMgr.LogLevel lvl, string szLog)
        {
            // A new Log on RemoCtrl.txt is constructed for every message.
            LogMgr.Log lg = new Log("RemoCtrl.txt", false);
            lg.WriteLog(lvl, szLog);
        }
        /// <summary>
        /// Returns true only when ReturnCode is 0. The connect and search steps sit outside the
        /// try, so their exceptions reach the caller.
        /// </summary>
        private static bool Diagnostic_for_systemCtrl(string cmd)
        {
            WriteLog(LogLevel.Error, "[SystemCtrl] Diagnostic_for_systemCtrl() Start: " + cmd);
            ManagementObject UtilityFunctionInstance = new ManagementObject();
            ManagementBaseObject ReturnResult = null;
            ManagementScope ms = null;
            ConnectionOptions Options = null;


            // 1. check if Alririo WMI is working or not.
            Options = new ConnectionOptions();
            Options.Impersonation = ImpersonationLevel.Impersonate;
            Options.EnablePrivileges = true;
            // The scope path has no server part, so it targets the local root\WMI namespace.
            ms = new ManagementScope(@"\root\WMI", Options);
            ms.Connect();
            WriteLog(LogLevel.Error, "[SystemCtrl] Diagnostic_for_systemCtrl() Connect: ");

            // 2. Use classname to get Alririo WMI class - UtilityFunction
            ObjectQuery Q = new WqlObjectQuery("select * from UtilityFunction");
            ManagementObjectSearcher Searcher = new ManagementObjectSearcher(ms, Q);

            // The loop keeps the first instance with a non-null InstanceName. If there is none,
            // the blank ManagementObject remains, and GetMethodParameters throws inside the try,
            // which returns false.
            foreach (ManagementObject WmiObj in Searcher.Get())
            {
                if (WmiObj != null && WmiObj["InstanceName"] != null)
                {
                    string InstanceName = WmiObj["InstanceName"].ToString();
                    UtilityFunctionInstance = WmiObj;
                    WriteLog(LogLevel.Error, "[SystemCtrl] get() UtilityFunctionInstance: ");
                    break;
                }
            }
            Searcher.Dispose();

            // 3. Pass parameters for diag
            // SetCommand
            //   * 0            Clear result of Diagnostic
            //   * 1            Memory Test
            //   * 2            HDD Test
            //   
            // SubFunc
            //   * 0            FAST
            //   * 1            LONG
            //   * 2            SHORT
            //   
            // ReturnCode
            //   * 0: Success.
            try
            {
                WriteLog(LogLevel.Error, "[SystemCtrl] try() : ");
                ReturnResult = UtilityFunctionInstance.GetMethodParameters("SetAlririoDiagnostic");
                // These are defaults (SetCommand 1, SubFunc 0) that any cmd matched by none of the
                // case-sensitive CompareTo branches keeps. Example: "HDD_SHORT" becomes SetCommand
                // 2, SubFunc 2.
                ReturnResult.SetPropertyValue("SetCommand", 1); // Memory Test only has 1 test. shouldn't be hdd
                ReturnResult.SetPropertyValue("SubFunc", 0);

                if (cmd.CompareTo("MEM") == 0)
                {
                    ReturnResult.SetPropertyValue("SetCommand", 1);
                    ReturnResult.SetPropertyValue("SubFunc", 0);
                }
                else if (cmd.CompareTo("HDD_LONG") == 0)
                {
                    ReturnResult.SetPropertyValue("SetCommand", 2);
                    ReturnResult.SetPropertyValue("SubFunc", 1); //LONG
                }
                else if (cmd.CompareTo("HDD_SHORT") == 0)
                {
                    ReturnResult.SetPropertyValue("SetCommand", 2);
                    ReturnResult.SetPropertyValue("SubFunc", 2); //SHORT
                }
                else if (cmd.CompareTo("CLEAN") == 0)
                {
                    ReturnResult.SetPropertyValue("SetCommand", 0); //Clear diagnostic result
                    ReturnResult.SetPropertyValue("SubFunc", 0);
                }

                InvokeMethodOptions MethodOption = new InvokeMethodOptions();
                ManagementBaseObject InvokeResult = UtilityFunctionInstance.InvokeMethod("SetAlririoDiagnostic", ReturnResult, MethodOption);

                // Convert.ToInt32 turns a null ReturnCode into 0, which counts as success.
                if (Convert.ToInt32(InvokeResult["ReturnCode"]) == 0)
                    return true;
                else
                    return false;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
