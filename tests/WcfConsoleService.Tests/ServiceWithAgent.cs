using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Cert;
using CommLib;
using dBAccess;
using XMLParser;

namespace WcfConsoleService.Tests
{
    /// <summary>
    /// The service running with one managed agent in General.db and its console key, the UI open, and the agent stand-in
    /// (stubs/Agent) for that agent, paired with the console and holding the console's certificate.
    /// </summary>
    public class ServiceWithAgent : IDisposable
    {
        public const string AuthKey = "console-key";
        public const string AgentName = "PC-AGENT";
        public const string AgentMAC = "00-11-22-33-44-66";
        public const string BiosPassword = "bios-pw";
        public readonly string AgentUUID = Guid.NewGuid().ToString().ToUpper();
        public readonly ConsoleService Service = new ConsoleService();
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "WcfConsoleServiceAgent_" + Guid.NewGuid().ToString("N"));
        private readonly string _pfx;
        private Process _agent;

        public ServiceWithAgent() : this(true)
        {
        }

        protected ServiceWithAgent(bool agentOnline)
        {
            Directory.CreateDirectory(StateFolder);
            _pfx = Path.Combine(Folder, "console.pfx");
            new CertClass().GenerateCert(_pfx);
            new CertClass().ImportCert(_pfx);
            BRAVATRAFactory.CreateMachineKey(CommDef.DBPath()).Insert(new MachineKey(AuthKey, "hint"));
            BRAVATRAFactory.CreateAgentMgr(CommDef.DBPath()).AddAgent(new AgentInfo(AgentUUID, AgentMAC, AgentName, DateTime.Now, DateTime.Now));
            File.WriteAllText(Path.Combine(StateFolder, "AuthKey.txt"), AuthKey);

            Service.Start();
            Service.OpenUI();
            if (agentOnline)
            {
                StartAgent();
            }
        }

        public string StateFolder { get { return Path.Combine(Folder, "agent"); } }

        /// <summary>Starts the agent stand-in and waits until the service has it online.</summary>
        public void StartAgent()
        {
            string exe = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
                "../../../../../stubs/Agent/bin/Debug/net48/AgentStandIn.exe"));
            ProcessStartInfo psi = new ProcessStartInfo("mono", string.Format("\"{0}\" CertFile=\"{1}\" UUID={2} Name={3} MAC={4} StateFolder=\"{5}\" BiosPassword={6} OnlineInterval=0",
                exe, _pfx, AgentUUID, AgentName, AgentMAC, StateFolder, BiosPassword))
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                WorkingDirectory = Folder
            };
            psi.EnvironmentVariables["MONO_IOMAP"] = "all";
            _agent = Process.Start(psi);
            _agent.OutputDataReceived += (s, e) => { };
            _agent.BeginOutputReadLine();

            if (!ConsoleService.WaitUntil(() => Logbook().Any(e => e.UUID == AgentUUID && e.LogAction == LogbookAction.Online), 60))
            {
                throw new InvalidOperationException("the agent did not come online");
            }
        }

        /// <summary>Has the agent send "Agent online" again.</summary>
        public void AnnounceOnline()
        {
            _agent.StandardInput.WriteLine("online");
            _agent.StandardInput.Flush();
        }

        /// <summary>The commands the agent stand-in answered (its Commands.txt), each "call command -> answer".</summary>
        public List<string> AgentCommands()
        {
            string path = Path.Combine(StateFolder, "Commands.txt");
            return File.Exists(path) ? File.ReadAllLines(path).Select(l => l.Substring(20)).ToList() : new List<string>();
        }

        public bool WaitForAgentCommand(string line, int seconds = 30)
        {
            return ConsoleService.WaitUntil(() => AgentCommands().Contains(line), seconds);
        }

        /// <summary>The logbook as the service has written it (read again while the service is rewriting the file).</summary>
        public static List<LogbookEntry> Logbook()
        {
            for (int i = 0; ; i++)
            {
                try
                {
                    return LogbookFactory.GetLogbookMgr(CommDef.DBPath()).Get();
                }
                catch (System.Xml.XmlException) when (i < 20)
                {
                    System.Threading.Thread.Sleep(100);
                }
            }
        }

        public void Dispose()
        {
            if (_agent != null)
            {
                _agent.Kill();
                _agent.WaitForExit();
                _agent.Dispose();
            }
            Service.Dispose();
            Directory.Delete(Folder, true);
        }
    }

    /// <summary>As ServiceWithAgent, the agent offline until the test starts it.</summary>
    public class ServiceWithOfflineAgent : ServiceWithAgent
    {
        public ServiceWithOfflineAgent() : base(false)
        {
        }
    }
}
