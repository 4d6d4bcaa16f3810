using System;
using System.Collections.Generic;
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
        /// <summary>
        /// Inserted as the console's machine key and handed to the agent, so both sides hold the
        /// same key.
        /// </summary>
        public const string AuthKey = "console-key";
        public const string AgentName = "PC-AGENT";
        public const string AgentMAC = "00-11-22-33-44-66";
        public const string BiosPassword = "bios-pw";
        public readonly ConsoleService Service = new ConsoleService();
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "WcfConsoleServiceAgent_" + Guid.NewGuid().ToString("N"));
        private readonly Agent _agent;

        public ServiceWithAgent() : this(true)
        {
        }

        protected ServiceWithAgent(bool agentOnline)
        {
            Directory.CreateDirectory(Folder);
            string pfx = Path.Combine(Folder, "console.pfx");
            // The console's certificate is imported before Start, and the agent receives the same
            // pfx.
            new CertClass().GenerateCert(pfx);
            new CertClass().ImportCert(pfx);
            BRAVATRAFactory.CreateMachineKey(CommDef.DBPath()).Insert(new MachineKey(AuthKey, "hint"));
            // Created unstarted, so ServiceWithOfflineAgent can leave it offline until a test
            // calls StartAgent.
            _agent = new Agent(AgentName, pfx, AuthKey, mac: AgentMAC, settings: "BiosPassword=" + BiosPassword, start: false);

            Service.Start();
            Service.OpenUI();
            if (agentOnline)
            {
                StartAgent();
            }
        }

        public string AgentUUID { get { return _agent.UUID; } }

        public string StateFolder { get { return _agent.Folder; } }

        /// <summary>Starts the agent stand-in and waits until the service has it online.</summary>
        public void StartAgent()
        {
            _agent.Start();
            // Waits up to 60 seconds for this agent's Online logbook entry. If none comes it
            // throws, which fails the fixture rather than some later assertion.
            if (!AgentConsole.Logged(AgentUUID, e => e.LogAction == LogbookAction.Online, 60))
            {
                throw new InvalidOperationException("the agent did not come online");
            }
        }

        /// <summary>Has the agent send "Agent online" again.</summary>
        public void AnnounceOnline()
        {
            _agent.Say("online");
        }

        /// <summary>The commands the agent stand-in answered (its Commands.txt), each "call command -> answer".</summary>
        public List<string> AgentCommands()
        {
            string path = Path.Combine(StateFolder, "Commands.txt");
            // Drops the first 20 characters of each line, leaving "call command -> answer". A
            // shorter line throws.
            return File.Exists(path) ? File.ReadAllLines(path).Select(l => l.Substring(20)).ToList() : new List<string>();
        }

        public bool WaitForAgentCommand(string line, int seconds = 30)
        {
            return ConsoleService.WaitUntil(() => AgentCommands().Contains(line), seconds);
        }

        public void Dispose()
        {
            // The agent goes before the service, and the folder last because it holds the pfx.
            _agent.Dispose();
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
