/*
 * Wraps native power-plan helper libraries, chosen by OS version, to set or read the display dim,
 * display off and sleep timeouts and the lid/power-button action. Each public method first asks
 * SystemSettings for the OS version. It then loads PwrPlanMgrW7.dll on Win7 or Win7_x64, or
 * PwrPlanMgrXP.dll on WinXP, and looks up one or more exports by name. Each address is turned into
 * a matching cdecl delegate and called, and then the library is freed. Nothing is cached, so every
 * call loads and releases the library again.
 */
using System;
using LogMgr;
using System.Management;
using System.Runtime.InteropServices;//DLL DllImport
using CommLib;

namespace SysEng
{
    public class PowerPlan
    {
        /// <summary>
        /// The setter delegates take AC and DC minute values and return the native bool. The
        /// methods here discard that return value.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate bool SetSleepTimeout(int _acmin, int _dcmin);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate bool SetTurnoffDisplayTimeout(int _acmin, int _dcmin);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate bool SetDimDisplayTimeout(int _acmin, int _dcmin);
        /// <summary>
        /// Close LID
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate bool SetPowerButtonAction(int _action);
        /// <summary>
        /// The getter delegates take a plan selector and return the raw int timeout for one power
        /// source. GetPowerPlanPolicy stores these values unchanged, and PolicyBackup later divides
        /// them by 60.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int GetACDimDisplayTimeout(int _plan);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int GetDCDimDisplayTimeout(int _plan);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int GetACOffDisplayTimeout(int _plan);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int GetDCOffDisplayTimeout(int _plan);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int GetACSleepTimeout(int _plan);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int GetDCSleepTimeout(int _plan);
        /// <summary>
        /// Takes no arguments and is used only by GetPowerPlanNumberXP.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int GetPowerPoliceNum();

        // Declares Win32 API calls to be used   
        [DllImport("kernel32.dll")]
        public static extern IntPtr LoadLibrary(string dllToLoad);
        /// <summary>
        /// Looks up an exported function by name in a module loaded with LoadLibrary. It returns
        /// IntPtr.Zero when the name is not exported.
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern IntPtr GetProcAddress(IntPtr hModule, string procedureName);
        /// <summary>
        /// The delegates point into the loaded module, so each must be called before the module is
        /// freed, never after.
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern bool FreeLibrary(IntPtr hModule);
        
        /// <summary>
        /// 设置关闭笔记本盖板动作 
        /// </summary>
        /// <param name="_action">0:DoNothing 1:Sleep 2:Hibernate 3:ShutDown</param>
        /// <returns>true or false</returns>
        public static bool SetPowerButtonAct(int _action)//0:DoNothing 1:sleep 2:hibernate 3:shutdown
        {
            // The enum starts at 0 and is then filled through ref by GetOSVersion.
            CommLib.OSVersion OSV = 0;
            SystemSettings.GetOSVersion(ref OSV);

            IntPtr pDllHandle = IntPtr.Zero;
            // Only Win7, Win7_x64 and WinXP load a library. For any other version the handle stays
            // zero and the check below returns false.
            if ((OSV == CommLib.OSVersion.Win7) || (OSV == CommLib.OSVersion.Win7_x64))
            {
                pDllHandle = LoadLibrary("PwrPlanMgrW7.dll");
            }
            else if (OSV == CommLib.OSVersion.WinXP)
            {
                pDllHandle = LoadLibrary("PwrPlanMgrXP.dll");
            }
            // Also catches LoadLibrary failing, for example when the DLL is not on the search
            // path.
            if (pDllHandle == IntPtr.Zero)
            {
                return false;
            }
            IntPtr pProc = PowerPlan.GetProcAddress(pDllHandle, "SetPowerButtonAction");
            // The delegate type must match the export's cdecl signature exactly. A mismatch
            // unbalances the call stack.
            SetPowerButtonAction ExcuteFunction = (SetPowerButtonAction)Marshal.GetDelegateForFunctionPointer(pProc, typeof(SetPowerButtonAction));
            // The native result is discarded, so true means only that the library loaded, not that
            // the action was applied.
            ExcuteFunction(_action);
            PowerPlan.FreeLibrary(pDllHandle);
            PowerPlan.FreeLibrary(pProc);
            return true;
        }

        /// <summary>
        /// 设置 Dim Display(电池显示屏变暗) 的超时时间
        /// </summary>
        /// <param name="_acmin">AC供电下显示屏变暗的时间(以分钟为单位,0表示不变暗)</param>
        /// <param name="_dcmin">电池供电下显示屏变暗的时间(以分钟为单位,0表示不变暗)</param>
        /// <returns>（true） or （false，当前OS不支持此功能）</returns>
        /// 
        // XP File Missing
        public static bool SetDimDisplay(int _acmin, int _dcmin)
        {
            CommLib.OSVersion OSV = 0;
            // Same OS lookup as in SetPowerButtonAct.
            SystemSettings.GetOSVersion(ref OSV);

            IntPtr pDllHandle = IntPtr.Zero;
            if ((OSV == CommLib.OSVersion.Win7) || (OSV == CommLib.OSVersion.Win7_x64))
            {
                pDllHandle = LoadLibrary("PwrPlanMgrW7.dll");
            }
            else if (OSV == CommLib.OSVersion.WinXP)
            {
                //PwrPlanMgrXP not contain this function.
                return false; ;
            }
            // Reached with a zero handle for any OS other than Win7, Win7_x64 and WinXP, or when
            // the Win7 library fails to load.
            if (pDllHandle == IntPtr.Zero)
            {
                return false;
            }
            // Both minute values are passed through unchanged, and the native bool is ignored, as
            // in the other setters.
            IntPtr pProc = PowerPlan.GetProcAddress(pDllHandle, "SetDimDisplayTimeout");
            SetDimDisplayTimeout ExcuteFunction = (SetDimDisplayTimeout)Marshal.GetDelegateForFunctionPointer(pProc, typeof(SetDimDisplayTimeout));
            ExcuteFunction(_acmin, _dcmin);
            PowerPlan.FreeLibrary(pDllHandle);
            PowerPlan.FreeLibrary(pProc);
            return true;
        }

        /// <summary>
        /// 设置 Turn off display(电池关闭显示屏) 的超时时间
        /// </summary>
        /// <param name="_acmin">AC供电下关闭显示屏的时间(以分钟为单位,0表示不关)</param>
        /// <param name="_dcmin">电池供电下关闭显示屏的时间(以分钟为单位,0表示不关)</param>
        /// <returns>（true） or （false，当前OS不支持此功能）</returns>
        public static bool SetTurnoffDisplay(int _acmin, int _dcmin)
        {
            CommLib.OSVersion OSV = 0;
            SystemSettings.GetOSVersion(ref OSV);

            IntPtr pDllHandle = IntPtr.Zero;
            // Unlike SetDimDisplay, this branch loads a library on XP as well, so the turn-off
            // timeout can be set on both OS families.
            if ((OSV == CommLib.OSVersion.Win7) || (OSV == CommLib.OSVersion.Win7_x64))
            {
                pDllHandle = LoadLibrary("PwrPlanMgrW7.dll");
            }
            else if (OSV == CommLib.OSVersion.WinXP)
            {
                pDllHandle = LoadLibrary("PwrPlanMgrXP.dll");
            }
            if (pDllHandle == IntPtr.Zero)
            {
                return false;
            }
            // The export name must match the native library's exported symbol exactly. The lookup
            // is case-sensitive.
            IntPtr pProc = PowerPlan.GetProcAddress(pDllHandle, "SetTurnoffDisplayTimeout");
            SetTurnoffDisplayTimeout ExcuteFunction = (SetTurnoffDisplayTimeout)Marshal.GetDelegateForFunctionPointer(pProc, typeof(SetTurnoffDisplayTimeout));
            ExcuteFunction(_acmin, _dcmin);
            PowerPlan.FreeLibrary(pDllHandle);
            PowerPlan.FreeLibrary(pProc);
            return true;
        }

        /// <summary>
        /// 设置 Computer Sleep(系统睡眠) 的超时时间
        /// </summary>
        /// <param name="_acmin">AC供电下系统睡眠的时间(以分钟为单位,0表示不睡)</param>
        /// <param name="_dcmin">电池供电下系统睡眠的时间(以分钟为单位,0表示不关)</param> 
        /// <returns>（true） or （false，当前OS不支持此功能）</returns>
        public static bool SetComputerSleep(int _acmin, int _dcmin)
        {
            CommLib.OSVersion OSV = 0;
            SystemSettings.GetOSVersion(ref OSV);

            IntPtr pDllHandle = IntPtr.Zero;
            // Same OS-to-library selection as SetTurnoffDisplay. Any other OS returns false at the
            // check below.
            if ((OSV == CommLib.OSVersion.Win7) || (OSV == CommLib.OSVersion.Win7_x64))
            {
                pDllHandle = LoadLibrary("PwrPlanMgrW7.dll");
            }
            else if (OSV == CommLib.OSVersion.WinXP)
            {
                pDllHandle = LoadLibrary("PwrPlanMgrXP.dll");
            }
            if (pDllHandle == IntPtr.Zero)
            {
                return false;
            }
            // The export is named SetSleepTimeout, which differs from this method's name.
            IntPtr pProc = PowerPlan.GetProcAddress(pDllHandle, "SetSleepTimeout");
            SetSleepTimeout ExcuteFunction = (SetSleepTimeout)Marshal.GetDelegateForFunctionPointer(pProc, typeof(SetSleepTimeout));
            ExcuteFunction(_acmin, _dcmin);
            PowerPlan.FreeLibrary(pDllHandle);
            PowerPlan.FreeLibrary(pProc);  
            return true;
        }
        /// <summary>
        /// 获取电源方案中的所有参数
        /// </summary>
        /// <param name="_plan">XP：节能方案掩码由GetPowerPoliceNum获得,默认传入-1, Win7:传入参数内容无所谓，只返回当前的现用方案的参数</param>
        /// <param name="_policy">电源方案</param>
        /// <returns>（true）</returns>
        public static bool GetPowerPlanPolicy(int _plan, ref StPwrPlanPolicy _policy)
        {
            // Returns true on every path. This includes OS versions matching neither branch, where
            // _policy is left exactly as the caller passed it. Callers cannot tell from the result
            // whether anything was read.
            CommLib.OSVersion OSV = 0;
            SystemSettings.GetOSVersion(ref OSV);

            IntPtr pDllHandle = IntPtr.Zero;
            if ((OSV == CommLib.OSVersion.Win7) || (OSV == CommLib.OSVersion.Win7_x64))
            {
                // The Win7 branch reads all six values: AC and DC for dim, display off and sleep.
                // Each comes from its own export, and all are read while the library stays loaded.
                // The same _plan value is passed to every getter.
                pDllHandle = LoadLibrary("PwrPlanMgrW7.dll");
                IntPtr pProcW7_ACDimDisplay  = PowerPlan.GetProcAddress(pDllHandle, "GetACDimDisplayTimeout");
                GetACDimDisplayTimeout ExcuteFunctionW7_ACDimDisplay = (GetACDimDisplayTimeout)Marshal.GetDelegateForFunctionPointer(pProcW7_ACDimDisplay, typeof(GetACDimDisplayTimeout));
                _policy.wACDimDisplay = ExcuteFunctionW7_ACDimDisplay(_plan);

                IntPtr pProcW7_DCDimDisplay = PowerPlan.GetProcAddress(pDllHandle, "GetDCDimDisplayTimeout");
                GetDCDimDisplayTimeout ExcuteFunctionW7_DCDimDisplay = (GetDCDimDisplayTimeout)Marshal.GetDelegateForFunctionPointer(pProcW7_DCDimDisplay, typeof(GetDCDimDisplayTimeout));
                _policy.wDCDimDisplay = ExcuteFunctionW7_DCDimDisplay(_plan);

                IntPtr pProcW7_ACOffDisplay = PowerPlan.GetProcAddress(pDllHandle, "GetACOffDisplayTimeout");
                GetACOffDisplayTimeout ExcuteFunctionW7_ACOffDisplay = (GetACOffDisplayTimeout)Marshal.GetDelegateForFunctionPointer(pProcW7_ACOffDisplay, typeof(GetACOffDisplayTimeout));
                _policy.wACOffDisplay = ExcuteFunctionW7_ACOffDisplay(_plan);

                IntPtr pProcW7_DCOffDisplay = PowerPlan.GetProcAddress(pDllHandle, "GetDCOffDisplayTimeout");
                GetDCOffDisplayTimeout ExcuteFunctionW7_DCOffDisplay = (GetDCOffDisplayTimeout)Marshal.GetDelegateForFunctionPointer(pProcW7_DCOffDisplay, typeof(GetDCOffDisplayTimeout));
                _policy.wDCOffDisplay = ExcuteFunctionW7_DCOffDisplay(_plan);

                IntPtr pProcW7_ACSleep = PowerPlan.GetProcAddress(pDllHandle, "GetACSleepTimeout");
                GetACSleepTimeout ExcuteFunctionW7_ACSleep = (GetACSleepTimeout)Marshal.GetDelegateForFunctionPointer(pProcW7_ACSleep, typeof(GetACSleepTimeout));
                _policy.wACSleep = ExcuteFunctionW7_ACSleep(_plan);

                IntPtr pProcW7_DCSleep = PowerPlan.GetProcAddress(pDllHandle, "GetDCSleepTimeout");
                GetDCSleepTimeout ExcuteFunctionW7_DCSleep = (GetDCSleepTimeout)Marshal.GetDelegateForFunctionPointer(pProcW7_DCSleep, typeof(GetDCSleepTimeout));
                _policy.wDCSleep = ExcuteFunctionW7_DCSleep(_plan);
                //Release the Dll locked
                PowerPlan.FreeLibrary(pDllHandle);
                PowerPlan.FreeLibrary(pProcW7_ACDimDisplay);
                PowerPlan.FreeLibrary(pProcW7_DCDimDisplay);
                PowerPlan.FreeLibrary(pProcW7_ACOffDisplay);
                PowerPlan.FreeLibrary(pProcW7_DCOffDisplay);               
                PowerPlan.FreeLibrary(pProcW7_ACSleep);
                PowerPlan.FreeLibrary(pProcW7_DCSleep);
            }
            else if (OSV == CommLib.OSVersion.WinXP)
            {
                // The XP library has no dim exports. Both dim fields are set to 0 below instead,
                // consistent with SetDimDisplay returning false on XP.
                pDllHandle = LoadLibrary("PwrPlanMgrXP.dll");
                // Note: no more AC/DC information , same value in Get DC information;
                IntPtr pProcXP_ACDispOff = PowerPlan.GetProcAddress(pDllHandle, "GetACOffDisplayTimeout");
                GetACOffDisplayTimeout  ExcuteFunctionXP_ACDispOff  = (GetACOffDisplayTimeout)Marshal.GetDelegateForFunctionPointer(pProcXP_ACDispOff, typeof(GetACOffDisplayTimeout));
                _policy.wACOffDisplay = ExcuteFunctionXP_ACDispOff(_plan);
                
                IntPtr pProcXP_DCDispOff = PowerPlan.GetProcAddress(pDllHandle, "GetDCOffDisplayTimeout");
                GetDCOffDisplayTimeout ExcuteFunctionXP_DCDispOff = (GetDCOffDisplayTimeout)Marshal.GetDelegateForFunctionPointer(pProcXP_DCDispOff, typeof(GetDCOffDisplayTimeout));
                _policy.wDCOffDisplay = ExcuteFunctionXP_ACDispOff(_plan);

                IntPtr pProcXP_ACSleep = PowerPlan.GetProcAddress(pDllHandle, "GetACSleepTimeout");
                GetACSleepTimeout ExcuteFunctionXP_ACSleep = (GetACSleepTimeout)Marshal.GetDelegateForFunctionPointer(pProcXP_ACSleep, typeof(GetACSleepTimeout));
                // Sleep values are read separately for AC and DC through two different exports.
                _policy.wACSleep = ExcuteFunctionXP_ACSleep(_plan);

                IntPtr pProcXP_DCSleep = PowerPlan.GetProcAddress(pDllHandle, "GetDCSleepTimeout");
                GetDCSleepTimeout ExcuteFunctionXP_DCSleep = (GetDCSleepTimeout)Marshal.GetDelegateForFunctionPointer(pProcXP_DCSleep, typeof(GetDCSleepTimeout));
                _policy.wDCSleep = ExcuteFunctionXP_DCSleep(_plan);
                // With the dim fields at 0, PolicyBackup's divide by 60 also stores 0 for both dim
                // timeouts on XP.
                _policy.wACDimDisplay = 0;
                _policy.wDCDimDisplay = 0;
                //Release the Dll locked
                PowerPlan.FreeLibrary(pDllHandle);
                PowerPlan.FreeLibrary(pProcXP_ACDispOff);
                PowerPlan.FreeLibrary(pProcXP_DCDispOff);
                PowerPlan.FreeLibrary(pProcXP_ACSleep);
                PowerPlan.FreeLibrary(pProcXP_DCSleep);

            }
            return true;
        }
        /// <summary>
        /// 获取XP的节能方案数量
        /// </summary>
        /// <param name="_number">节能方案的掩码</param>
        /// <returns>（true） or （false，当前不是XP OS）</returns>
        public static bool GetPowerPlanNumberXP(ref int _number)
        {
            // Non-XP systems return false before any library is loaded, leaving _number as the
            // caller passed it.
            CommLib.OSVersion OSV = 0;
            SystemSettings.GetOSVersion(ref OSV);
            if (OSV != CommLib.OSVersion.WinXP)
            {
                return false;
            }

            IntPtr pDllHandle = IntPtr.Zero;
            
            pDllHandle = LoadLibrary("PwrPlanMgrXP.dll");
            IntPtr pProc = PowerPlan.GetProcAddress(pDllHandle, "GetPowerPoliceNum");
            GetPowerPoliceNum ExcuteFunction = (GetPowerPoliceNum)Marshal.GetDelegateForFunctionPointer(pProc, typeof(GetPowerPoliceNum));
            // The raw int from GetPowerPoliceNum is handed back through _number. Per the doc
            // comments, it is the plan mask that GetPowerPlanPolicy accepts as _plan on XP.
            _number = ExcuteFunction() ;  
            //Release the Dll locked
            PowerPlan.FreeLibrary(pDllHandle);
            PowerPlan.FreeLibrary(pProc);
            // True here means the export was called. The returned number itself is not validated.
            return true;
        }

    }
}
