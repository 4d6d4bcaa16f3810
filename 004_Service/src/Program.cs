using System.ServiceProcess;

namespace WcfConsoleService
{
    static class Program
    {
        /// <summary>
        /// The service's start: runs Service1 ("WCFAgentService") under the service control manager (mono-service on Mono).
        /// </summary>
        static void Main()
        {
            // Blocks until the service control manager stops the service.
            ServiceBase.Run(new Service1());
        }
    }
}
