// Stand-in for the agent program on the managed PCs (not in this repo; the console service commands it): a small program
// that lets the console's code run against a "PC" on this machine. It hosts the agent's WCF contract
// (CAComm.IConsoleRemoteFunc) at net.tcp://{ListenAddress}:{WcfBasicFunc._Port}/{WcfBasicFunc._AddURI} with Transport
// security and a service certificate, answers each command from its state folder (AgentRemoteFunc, AgentState), and
// sends the SNMP v1 trap "Agent online" with its UUID, name, IP, MAC and managed state (Managed / Unmanaged) at start,
// every OnlineInterval seconds and when the console announces "Console online".
//
// Settings: appSettings of AgentStandIn.exe.config, each one overridden by Key=value on the command line, e.g.
//   MONO_IOMAP=all mono AgentStandIn.exe UUID=... Name=PC-1 MAC=00-11-22-33-44-55 StateFolder=/tmp/agent1
//   (a second agent: ListenAddress=127.0.0.2 SNMPLib.ListenAddress=127.0.0.2, another UUID and state folder)
// Lines on its standard input: "online" sends "Agent online" again, "diag snmp" / "diag wcf" run the agent's SNMP / WCF
// diagnosis round trip with the console (result in DiagnosisSNMP.txt / DiagnosisWCF.txt of the state folder), "quit" ends it.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.Threading;
using System.Xml.Linq;
using CAComm;
using Cert;
using LogMgr;
using SNMPLib;
using WcfBase;

namespace AgentStandIn
{
    /// <summary>
    /// Reads Key=value arguments, which take precedence over appSettings, and exits with 2 on a
    /// malformed one; when run in the default domain with any SNMPLib.* override, it writes a
    /// merged .config into the state folder and runs itself again in a new AppDomain that reads it.
    /// It then builds AgentState and opens a net.tcp host with Transport security, using the
    /// CertFile certificate or one from LocalMachine\TrustedPeople with its private key. It sends
    /// the "Agent online" trap at start, on the OnlineInterval timer, on the console's "Console
    /// online" trap and on the "online" input line. "diag snmp" and "diag wcf" send a trap carrying
    /// a fresh ID, and SNMPCallback writes a result file only for a reply that matches this agent's
    /// UUID and that ID. Any exception during startup or the run is logged and ends the program
    /// with 1.
    /// </summary>
    public class Program
    {
        private const string SNMPSettingPrefix = "SNMPLib.";

        private static Dictionary<string, string> _args;
        private static Log _Log;
        private static AgentState _state;
        private static SNMPAgent _SNMPagent;
        private static string _diagnosisSNMPID = string.Empty;

        public static int Main(string[] args)
        {
            try
            {
                _args = ParseArgs(args);
            }
            catch (ArgumentException ex)
            {
                Console.Error.WriteLine(ex.Message);
                return 2;
            }

            // SNMPLib reads its settings from the program's .config only: run in a domain whose .config has the overrides
            if (AppDomain.CurrentDomain.IsDefaultAppDomain() && HasSNMPOverride())
            {
                return RunWithSNMPOverrides(args);
            }

            _Log = new Log("AgentStandIn.txt", false);
            try
            {
                _state = new AgentState(Setting("StateFolder", "AgentState"), Setting("UUID", ""), Setting("Name", ""),
                    Setting("MAC", ""), Setting("ListenAddress", "127.0.0.1"), Setting("PairAnswer", "Accept"),
                    Setting("BiosPassword", ""), _Log);

                using (ServiceHost host = OpenHost())
                {
                    Console.WriteLine("Agent {0} ({1}, {2}, {3}) {4}, state in {5}", _state.UUID, _state.Name, _state.IPAddress,
                        _state.MAC, _state.IsManaged ? "Managed" : "Unmanaged", _state.Folder);

                    StartSNMP();
                    SendAgentOnline();
                    int interval = int.Parse(Setting("OnlineInterval", "60"));
                    using (Timer onlineTimer = new Timer(o => SendAgentOnline(), null,
                        interval > 0 ? interval * 1000 : Timeout.Infinite, interval > 0 ? interval * 1000 : Timeout.Infinite))
                    {
                        ReadCommands();
                    }
                    host.Close();
                }
            }
            catch (Exception ex)
            {
                _Log.WriteLog(LogLevel.ERROR, string.Format("AgentStandIn - Main() {0}", ex));
                Console.Error.WriteLine(ex);
                return 1;
            }
            return 0;
        }

        #region Settings
        private static Dictionary<string, string> ParseArgs(string[] args)
        {
            Dictionary<string, string> result = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (string arg in args)
            {
                int eq = arg.IndexOf('=');
                if (eq <= 0)
                {
                    throw new ArgumentException("Settings are given as Key=value: " + arg);
                }
                result[arg.Substring(0, eq).TrimStart('-', '/')] = arg.Substring(eq + 1);
            }
            return result;
        }

        private static string Setting(string key, string defaultValue)
        {
            string value;
            if (!_args.TryGetValue(key, out value))
            {
                value = ConfigurationManager.AppSettings[key];
            }
            return string.IsNullOrEmpty(value) ? defaultValue : value;
        }

        private static bool HasSNMPOverride()
        {
            foreach (string key in _args.Keys)
            {
                if (key.StartsWith(SNMPSettingPrefix, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>Writes this program's .config with the SNMPLib.* settings of the command line and runs in a domain that reads it.</summary>
        private static int RunWithSNMPOverrides(string[] args)
        {
            string configFile = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
            XDocument config = File.Exists(configFile) ? XDocument.Load(configFile) : new XDocument(new XElement("configuration"));
            XElement appSettings = config.Root.Element("appSettings");
            if (appSettings == null)
            {
                appSettings = new XElement("appSettings");
                config.Root.Add(appSettings);
            }
            foreach (KeyValuePair<string, string> arg in _args)
            {
                if (arg.Key.StartsWith(SNMPSettingPrefix, StringComparison.OrdinalIgnoreCase))
                {
                    foreach (XElement add in new List<XElement>(appSettings.Elements("add")))
                    {
                        if (string.Equals((string)add.Attribute("key"), arg.Key, StringComparison.OrdinalIgnoreCase))
                        {
                            add.Remove();
                        }
                    }
                    appSettings.Add(new XElement("add", new XAttribute("key", arg.Key), new XAttribute("value", arg.Value)));
                }
            }

            string folder = Path.GetFullPath(Setting("StateFolder", "AgentState"));
            Directory.CreateDirectory(folder);
            string agentConfig = Path.Combine(folder, "AgentStandIn.config");
            config.Save(agentConfig);

            AppDomainSetup setup = new AppDomainSetup();
            setup.ApplicationBase = AppDomain.CurrentDomain.BaseDirectory;
            setup.ConfigurationFile = agentConfig;
            AppDomain domain = AppDomain.CreateDomain("AgentStandIn", null, setup);
            return domain.ExecuteAssembly(Assembly.GetEntryAssembly().Location, args);
        }
        #endregion Settings

        #region WCF
        private static ServiceHost OpenHost()
        {
            NetTcpBinding binding = new NetTcpBinding();
            binding.ReceiveTimeout = TimeSpan.MaxValue;
            binding.MaxBufferPoolSize = int.MaxValue;
            binding.MaxBufferSize = int.MaxValue;
            binding.MaxReceivedMessageSize = int.MaxValue;
            binding.ReaderQuotas.MaxStringContentLength = int.MaxValue;
            binding.ReaderQuotas.MaxArrayLength = int.MaxValue;
            binding.Security.Mode = SecurityMode.Transport;
            binding.Security.Transport.ClientCredentialType = TcpClientCredentialType.None;

            string uri = string.Format("net.tcp://{0}:{1}/{2}", _state.IPAddress, WcfBasicFunc._Port, WcfBasicFunc._AddURI);
            X509Certificate2 certificate = ServiceCertificate();
            ServiceHost host = new ServiceHost(new AgentRemoteFunc(_state, _Log, certificate));
            host.AddServiceEndpoint(typeof(IConsoleRemoteFunc), binding, uri);
            host.Credentials.ServiceCertificate.Certificate = certificate;
            host.Open();

            _Log.WriteLog(LogLevel.DEBUG, string.Format("AgentStandIn - OpenHost() listening at {0}", uri));
            Console.WriteLine("Listening at {0}", uri);
            return host;
        }

        /// <summary>The certificate of CertFile; else the console's one (issued by CN=WCFSSL) in LocalMachine\TrustedPeople.</summary>
        private static X509Certificate2 ServiceCertificate()
        {
            string certFile = Setting("CertFile", "");
            if (!string.IsNullOrEmpty(certFile))
            {
                return new X509Certificate2(certFile, Setting("CertPassword", ""), X509KeyStorageFlags.Exportable);
            }

            X509Store store = new X509Store(StoreName.TrustedPeople, StoreLocation.LocalMachine);
            store.Open(OpenFlags.ReadOnly);
            try
            {
                foreach (X509Certificate2 cert in store.Certificates)
                {
                    if (cert.IssuerName.Name.Equals(CertClass._CertIssuer) && cert.HasPrivateKey)
                    {
                        return cert;
                    }
                }
            }
            finally
            {
                store.Close();
            }
            throw new InvalidOperationException(string.Format(
                "No certificate issued by {0} with its private key in LocalMachine\\TrustedPeople (Mono's store keeps none): set CertFile to the console's .pfx.",
                CertClass._CertIssuer));
        }
        #endregion WCF

        #region SNMP
        private static void StartSNMP()
        {
            _SNMPagent = new SNMPAgent(SNMPAgent.SNMPType.NOTSET);
            try
            {
                _SNMPagent.InitializeReceiver(new SNMPAgent.CallbackDelegate(SNMPCallback));
            }
            catch (Exception ex)
            {
                // it still announces itself; it only misses the console's traps
                _Log.WriteLog(LogLevel.Warning, string.Format("AgentStandIn - StartSNMP() cannot receive traps: {0}", ex.Message));
                Console.WriteLine("Cannot receive the console's traps: {0}", ex.Message);
            }
        }

        private static void SendAgentOnline()
        {
            try
            {
                VbCollection AgentStateColl = new VbCollection();
                AgentStateColl.Add("1.3.6.1.2.1.1.1.0", "Agent online");
                AgentStateColl.Add("1.3.6.1.2.1.1.2.0", _state.UUID);
                AgentStateColl.Add("1.3.6.1.2.1.1.3.0", _state.Name);
                AgentStateColl.Add("1.3.6.1.2.1.1.4.0", _state.IPAddress);
                AgentStateColl.Add("1.3.6.1.2.1.1.5.0", _state.MAC);
                AgentStateColl.Add("1.3.6.1.2.1.1.6.0", _state.IsManaged ? "Managed" : "Unmanaged");
                _SNMPagent.SendV1Trap(AgentStateColl);
                _Log.WriteLog(LogLevel.DEBUG, string.Format("AgentStandIn - SendAgentOnline() {0}", _state.IsManaged ? "Managed" : "Unmanaged"));
            }
            catch (Exception ex)
            {
                _Log.WriteLog(LogLevel.ERROR, string.Format("AgentStandIn - SendAgentOnline() {0}", ex.Message));
                Console.WriteLine("Cannot send Agent online: {0}", ex.Message);
            }
        }

        /// <summary>Starts the SNMP (kind "snmp") or WCF (kind "wcf") diagnosis: the console answers with a trap.</summary>
        private static void SendDiagnosis(string kind)
        {
            _diagnosisSNMPID = Guid.NewGuid().ToString("N");
            VbCollection DiagnosisColl = new VbCollection();
            if (kind == "snmp")
            {
                File.Delete(_state.PathOf("DiagnosisSNMP.txt"));
                DiagnosisColl.Add("1.3.6.1.2.1.1.1.0", "Check_SNMP_AgentToConole");
                DiagnosisColl.Add("1.3.6.1.2.1.1.2.0", _state.UUID);
                DiagnosisColl.Add("1.3.6.1.2.1.1.3.0", _diagnosisSNMPID);
            }
            else
            {
                File.Delete(_state.PathOf("DiagnosisWCF.txt"));
                DiagnosisColl.Add("1.3.6.1.2.1.1.1.0", "Check_WCF_AgentToConole");
                DiagnosisColl.Add("1.3.6.1.2.1.1.2.0", _state.UUID);
                DiagnosisColl.Add("1.3.6.1.2.1.1.3.0", _state.IPAddress);
                DiagnosisColl.Add("1.3.6.1.2.1.1.4.0", _diagnosisSNMPID);
            }
            _SNMPagent.SendV1Trap(DiagnosisColl);
            _Log.WriteLog(LogLevel.DEBUG, string.Format("AgentStandIn - SendDiagnosis({0}) SNMPID: {1}", kind, _diagnosisSNMPID));
        }

        private static void SNMPCallback(SnmpV1TrapPacket packet)
        {
            try
            {
                if (packet.VbCount == 0)
                {
                    return;
                }
                string message = packet.VbList[0].Value;
                _Log.WriteLog(LogLevel.DEBUG, string.Format("AgentStandIn - SNMPCallback() {0}", message));

                if (message == "Console online")
                {
                    SendAgentOnline();
                }
                else if (message == "Check_SNMP_ConoleToAgent" && packet.VbCount > 2 &&
                    packet.VbList[1].Value == _state.UUID && packet.VbList[2].Value == _diagnosisSNMPID)
                {
                    _state.Write("DiagnosisSNMP.txt", "SNMPSuccess");
                    Console.WriteLine("SNMP diagnosis: SNMPSuccess");
                }
                else if (message == "Check_WCF_ConoleToAgent" && packet.VbCount > 3 &&
                    packet.VbList[1].Value == _state.UUID && packet.VbList[2].Value == _diagnosisSNMPID)
                {
                    _state.Write("DiagnosisWCF.txt", packet.VbList[3].Value);
                    Console.WriteLine("WCF diagnosis: {0}", packet.VbList[3].Value);
                }
            }
            catch (Exception ex)
            {
                _Log.WriteLog(LogLevel.ERROR, string.Format("AgentStandIn - SNMPCallback() {0}", ex.Message));
            }
        }
        #endregion SNMP

        /// <summary>Runs the lines of the standard input until "quit"; without one it runs until it is ended.</summary>
        private static void ReadCommands()
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim().ToLowerInvariant();
                if (line == "quit" || line == "exit")
                {
                    return;
                }
                if (line == "online")
                {
                    SendAgentOnline();
                }
                else if (line == "diag snmp" || line == "diag wcf")
                {
                    SendDiagnosis(line.Substring(5));
                }
                else if (line.Length > 0)
                {
                    Console.WriteLine("Commands: online, diag snmp, diag wcf, quit");
                }
            }
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
