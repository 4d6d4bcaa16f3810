// Stand-in for Windows shutdown through WMI (root\cimv2 Win32_OperatingSystem.Win32Shutdown): nothing is shut down or
// restarted; the request is recorded as a Win32_ComputerShutdownEvent (property Flags: 0 log off, 1 shut down,
// 2 reboot, 4 forced, 8 power off) that ManagementEventWatcher("select * from Win32_ComputerShutdownEvent") receives.
namespace System.Management
{
    internal class Win32ShutdownHandler : WmiMethodHandler
    {
        public Win32ShutdownHandler() : base(@"root\cimv2", "Win32_OperatingSystem") { }

        public override void Invoke(ManagementObject instance, string methodName, ManagementBaseObject inParams, ManagementBaseObject outParams)
        {
            // Other Win32_OperatingSystem methods, such as Reboot, do nothing here, unlike
            // Windows.
            if (methodName != "Win32Shutdown")
            {
                return;
            }
            WmiInstanceData evt = new WmiInstanceData();
            evt.Set("Flags", Convert.ToInt32(inParams["Flags"]));
            evt.Set("MachineName", Environment.MachineName);
            Console.Error.WriteLine("[WMI stand-in] Win32Shutdown(Flags=" + inParams["Flags"] + ") recorded, nothing shut down");
            WmiRepository.RaiseEvent(@"root\cimv2", "Win32_ComputerShutdownEvent", new ManagementBaseObject(evt));
        }
    }
}
