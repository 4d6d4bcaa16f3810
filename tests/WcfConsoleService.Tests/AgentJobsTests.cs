/*
 * Integration tests that drive ConsoleService as its UI would, sending named commands with Send
 * and reading replies with WaitForReply, against separate agent processes. The AgentConsole
 * fixture is built once per test class. It creates two certificates, imports only one of them,
 * stores the console's key and mail setting in the database at CommDef.DBPath(), then starts the
 * service and opens the UI. An Agent launches the agent program with its settings on the command
 * line and a private state folder. Tests check results in three places: the files the agent writes
 * there (AuthKey.txt, Commands.txt and others), the logbook, and the database.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Cert;
using CommLib;
using dBAccess;
using XMLParser;
using Xunit;

namespace WcfConsoleService.Tests
{
    /// <summary>The service with its console key, mail setting and certificate, the UI open; agents are started by the tests.</summary>
    public class AgentConsole : IDisposable
    {
        /// <summary>
        /// Written into an agent's AuthKey.txt when an Agent is built with this key, which marks
        /// that agent as paired with this console.
        /// </summary>
        public const string AuthKey = "console-key";
        /// <summary>
        /// Order matches the MailSetting constructor; a paired agent's EmailSetting.txt is expected
        /// to hold these four values as lines in this same order.
        /// </summary>
        public static readonly string[] Mail = { "it@example.com", "mail-pw", "smtp.example.com", "587" };
        public readonly ConsoleService Service = new ConsoleService();
        /// <summary>
        /// The "N" format gives 32 hex digits without hyphens, so each fixture gets a fresh folder;
        /// Dispose deletes it with its contents.
        /// </summary>
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "AgentJobs_" + Guid.NewGuid().ToString("N"));

        public AgentConsole()
        {
            Directory.CreateDirectory(Folder);
            // Only Pfx is imported into the machine store, so OtherPfx is a certificate the
            // console does not hold; the refusal tests depend on that difference.
            new CertClass().GenerateCert(Pfx);
            new CertClass().GenerateCert(OtherPfx);
            new CertClass().ImportCert(Pfx);
            BRAVATRAFactory.CreateMachineKey(CommDef.DBPath()).Insert(new MachineKey(AuthKey, "hint"));
            BRAVATRAFactory.CreateMailSetting(CommDef.DBPath()).Insert(new MailSetting(Mail[0], Mail[1], Mail[2], Mail[3], ""));
            Service.Start();
            Service.OpenUI();
        }

        /// <summary>The console's certificate (in LocalMachine\TrustedPeople).</summary>
        public string Pfx { get { return Path.Combine(Folder, "console.pfx"); } }

        /// <summary>A certificate of another console.</summary>
        public string OtherPfx { get { return Path.Combine(Folder, "other.pfx"); } }

        /// <summary>The UI's next agent list that holds the agent, as the service sent it.</summary>
        public RemoteAgentInfo WaitForAgent(string uuid, Func<RemoteAgentInfo, bool> match, int seconds = 30)
        {
            // Each pass waits for one more agent list, for at most the seconds left, so a list
            // without a match just leads to another wait. Math.Max keeps the wait at least 1 s:
            // with 0.5 s left, (int)0.5 is 0, so it waits 1 s and may run past the deadline.
            // Returns null once the deadline passes.
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (DateTime.Now < end)
            {
                SortedDictionary<string, RemoteAgentInfo> agents = Service.WaitForAgents(Math.Max(1, (int)(end - DateTime.Now).TotalSeconds));
                if (agents != null && agents.ContainsKey(uuid) && match(agents[uuid]))
                {
                    return agents[uuid];
                }
            }
            return null;
        }

        public static List<LogbookEntry> Logbook(string uuid)
        {
            for (int i = 0; ; i++)
            {
                // Up to ten XmlExceptions (i from 0 to 9) are swallowed, with 200 ms between
                // tries, about 2 s in all. The eleventh failure fails the when filter and
                // propagates to the caller.
                try
                {
                    return LogbookFactory.GetLogbookMgr(CommDef.DBPath()).Get().Where(e => e.UUID == uuid).ToList();
                }
                catch (System.Xml.XmlException) when (i < 10)
                {
                    // read while the service writes it
                    System.Threading.Thread.Sleep(200);
                }
            }
        }

        /// <summary>Whether the service logs an entry of the agent that matches, in a while.</summary>
        public static bool Logged(string uuid, Func<LogbookEntry, bool> match, int seconds = 15)
        {
            // Re-reads and filters the whole logbook on every poll, so entries written after the
            // call started count.
            return ConsoleService.WaitUntil(() => Logbook(uuid).Any(match), seconds);
        }

        public static AgentInfo StoredAgent(string uuid)
        {
            // The lookup fills the instance by ref. The delete test expects a UUID with no stored
            // row to leave ComputerName empty.
            AgentInfo agent = new AgentInfo(uuid);
            BRAVATRAFactory.CreateAgentMgr(CommDef.DBPath()).GetAgentByUUID(ref agent);
            return agent;
        }

        public void Dispose()
        {
            // The service is stopped before the folder goes, because the certificate files live in
            // that folder.
            Service.Dispose();
            Directory.Delete(Folder, true);
        }
    }

    /// <summary>An agent stand-in (stubs/Agent) run by a test; a second one at the same time listens on 127.0.0.2.</summary>
    public class Agent : IDisposable
    {
        public readonly string UUID;
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "AgentJobsAgent_" + Guid.NewGuid().ToString("N"));
        private readonly ProcessStartInfo _psi;
        private Process _process;

        /// <summary>A new agent (started unless start is false; settings: more Key=value); with authKey, one paired with the console of that key, in General.db.</summary>
        public Agent(string name, string pfx, string authKey = null, bool second = false, string pairAnswer = "Accept",
            string mac = null, string settings = "", bool start = true, string uuid = null)
        {
            UUID = uuid ?? Guid.NewGuid().ToString().ToUpper();
            // The default MAC ends in 02 for a second agent, so two agents running at once report
            // different addresses.
            mac = mac ?? (second ? "00-11-22-33-44-02" : "00-11-22-33-44-01");
            Directory.CreateDirectory(Folder);
            // With a key, the agent gets both AuthKey.txt and a database row before it starts, so
            // it comes up already paired; without one, it announces itself as unmanaged.
            if (authKey != null)
            {
                File.WriteAllText(Path.Combine(Folder, "AuthKey.txt"), authKey);
                BRAVATRAFactory.CreateAgentMgr(CommDef.DBPath()).AddAgent(new AgentInfo(UUID, mac, name, DateTime.Now, DateTime.Now));
            }
            // Climbs five levels from the test output directory to the repository root, then into
            // the Debug net48 build of the agent program; it must be built first.
            string exe = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
                "../../../../../stubs/Agent/bin/Debug/net48/AgentStandIn.exe"));
            // OnlineInterval=0 is followed directly by the optional listen-address pair, which
            // begins with its own space; free-form settings come last and override nothing shown
            // here.
            _psi = new ProcessStartInfo("mono", string.Format(
                "\"{0}\" CertFile=\"{1}\" UUID={2} Name={3} MAC={4} StateFolder=\"{5}\" PairAnswer={6} OnlineInterval=0{7} {8}",
                exe, pfx, UUID, name, mac, Folder, pairAnswer,
                second ? " ListenAddress=127.0.0.2 SNMPLib.ListenAddress=127.0.0.2" : "", settings))
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                WorkingDirectory = Folder
            };
            // Makes mono match paths case-insensitively and accept backslashes, since the program
            // under test builds Windows-style paths.
            _psi.EnvironmentVariables["MONO_IOMAP"] = "all";
            // With start false, the caller can prepare files in Folder and call Start later.
            if (start)
            {
                Start();
            }
        }

        public void Start()
        {
            _process = Process.Start(_psi);
            // Output is read asynchronously with an empty handler, which keeps draining the
            // redirected pipe so the child cannot block on a full buffer.
            _process.OutputDataReceived += (s, e) => { };
            _process.BeginOutputReadLine();
        }

        /// <summary>A line on the agent's standard input: online, diag snmp, diag wcf.</summary>
        public void Say(string line)
        {
            // Standard input is redirected, so Flush is needed for the line to reach the agent now
            // rather than when the buffer fills.
            _process.StandardInput.WriteLine(line);
            _process.StandardInput.Flush();
        }

        public string Read(string file)
        {
            string path = Path.Combine(Folder, file);
            // A missing file reads as an empty string, so tests treat "no AuthKey.txt" and "empty
            // AuthKey.txt" alike.
            return File.Exists(path) ? File.ReadAllText(path).Trim() : string.Empty;
        }

        public void Write(string file, string text)
        {
            File.WriteAllText(Path.Combine(Folder, file), text);
        }

        /// <summary>Whether the agent answered the call (its Commands.txt) that often, e.g. "CmdA RenameClient -> OK".</summary>
        public bool WaitForCommand(string line, int seconds = 30, int times = 1)
        {
            // Trimming each line removes a trailing '\r', so EndsWith works on CRLF files. times
            // counts matching lines: with times 2, the agent must have logged the answer twice.
            return ConsoleService.WaitUntil(() => Read("Commands.txt").Split('\n').Count(l => l.Trim().EndsWith(line)) >= times, seconds);
        }

        public void Kill()
        {
            // The null check and reset let Kill run again, or Dispose follow Kill, without error.
            if (_process != null)
            {
                _process.Kill();
                _process.WaitForExit();
                _process.Dispose();
                _process = null;
            }
        }

        public void Dispose()
        {
            // The process is ended first so it no longer writes into Folder while Directory.Delete
            // removes it.
            Kill();
            Directory.Delete(Folder, true);
        }
    }

    /// <summary>
    /// One AgentConsole, and so one running service, is shared by all tests of this class; xUnit
    /// builds a new instance of this class for each test.
    /// </summary>
    public class AgentJobsTests : IClassFixture<AgentConsole>
    {
        private readonly AgentConsole _env;
        private readonly ConsoleService _svc;

        public AgentJobsTests(AgentConsole env)
        {
            _env = env;
            _svc = env.Service;
            // Drops replies left over from earlier tests, so WaitForReply only sees replies
            // produced in this test.
            _svc.ClearReplies();
        }

        /// <summary>
        /// The line the agent logs when a call comes from a certificate other than the console's.
        /// </summary>
        private const string CertRefused = "CmdN (certificate not the console's) -> refused";

        private Agent OnlineManagedAgent(string name)
        {
            Agent agent = new Agent(name, _env.Pfx, AgentConsole.AuthKey);
            // On timeout, the agent is disposed before the throw so its process and folder do not
            // outlive the failed test.
            if (_env.WaitForAgent(agent.UUID, a => a.IsOnline && a.ManagedType == Managed.Managed) == null)
            {
                agent.Dispose();
                throw new InvalidOperationException("the agent did not come online");
            }
            return agent;
        }

        #region Announce and pair
        [Fact]
        public void NewAgent_AnnouncesItself_AndIsInTheUnmanagedListSentToTheUI()
        {
            using (Agent agent = new Agent("PC-NEW", _env.Pfx))
            {
                // An agent with no key announces itself unmanaged; the always-true match takes the
                // first list that contains it at all.
                RemoteAgentInfo info = _env.WaitForAgent(agent.UUID, a => true);

                Assert.NotNull(info);
                // Comparing one object array checks all five fields in a single assertion, with a
                // message that shows every value.
                Assert.Equal(new object[] { "PC-NEW", "127.0.0.1", "00-11-22-33-44-01", Managed.UnManaged, true },
                    new object[] { info.ComputerName, info.IPv4Address, info.MAC, info.ManagedType, info.IsOnline });
            }
        }

        [Fact]
        public void AgentAdd_SetsTheAuthKeyAndMailSetting_FetchesTheAssets_AndTheAgentIsManaged()
        {
            using (Agent agent = new Agent("PC-PAIR", _env.Pfx))
            {
                // Waiting until the service lists the agent ensures AgentAdd names an agent the
                // service already knows.
                Assert.NotNull(_env.WaitForAgent(agent.UUID, a => a.ManagedType == Managed.UnManaged));

                _svc.Send("AgentAdd", agent.UUID);

                Assert.Equal(new List<string> { "AgentAddSuccess", agent.UUID }, _svc.WaitForReply("AgentAddSuccess"));
                Assert.Equal(AgentConsole.AuthKey, agent.Read("AuthKey.txt"));
                // The agent may write CRLF line ends; removing '\r' lets the text match the '\n'
                // join of the fixture's four values.
                Assert.Equal(string.Join("\n", AgentConsole.Mail), agent.Read("EmailSetting.txt").Replace("\r", ""));
                Assert.Equal("PC-PAIR", AgentConsole.StoredAgent(agent.UUID).ComputerName);
                List<SysConfiguration> sys = new List<SysConfiguration>();
                BRAVATRAFactory.CreateSysConfiguration(CommDef.DBPath(), agent.UUID).GetSysConfigurations(ref sys);
                Assert.Equal("PC-PAIR", sys.Single().oscsname);
                Assert.True(AgentConsole.Logged(agent.UUID, e => e.LogAction == LogbookAction.PAIRING && e.LogResult == LogbookResult.SUCCESS));

                // Asks the service for a fresh status list, so the wait below sees the agent's
                // state after pairing.
                _svc.Send("GetAllAgentStatus");
                Assert.NotNull(_env.WaitForAgent(agent.UUID, a => a.ManagedType == Managed.Managed && a.IsOnline));
            }
        }

        [Fact]
        public void CancelPair_WhileTheAgentsUserHasNotAnswered_CancelsThePairing()
        {
            // PairAnswer=Wait keeps the agent answering Pair_WAIT, so the cancel below arrives
            // while pairing is still open.
            using (Agent agent = new Agent("PC-CANCEL", _env.Pfx, second: true, pairAnswer: "Wait"))
            {
                Assert.NotNull(_env.WaitForAgent(agent.UUID, a => a.ManagedType == Managed.UnManaged));

                _svc.Send("AgentAdd", agent.UUID);
                // Waits until the service has polled the pairing result at least once before
                // cancelling.
                Assert.True(agent.WaitForCommand("CmdN " + CAComm.WcfCmd._CMD_CheckPairingResult + " -> Pair_WAIT"));
                _svc.Send("CancelPair", agent.UUID);

                Assert.NotNull(_svc.WaitForReply("AgentAddFailed_Cancel"));
                Assert.Equal(string.Empty, agent.Read("AuthKey.txt"));
                Assert.True(AgentConsole.Logged(agent.UUID, e => e.LogAction == LogbookAction.PAIRING && e.LogResult == LogbookResult.CANCEL));
            }
        }

        [Fact]
        public void AgentAdd_ThatTheAgentsUserRejects_OrOfAnAgentNotAnnounced_Fails()
        {
            using (Agent agent = new Agent("PC-REJECT", _env.Pfx, pairAnswer: "Reject"))
            {
                Assert.NotNull(_env.WaitForAgent(agent.UUID, a => a.ManagedType == Managed.UnManaged));

                _svc.Send("AgentAdd", agent.UUID);

                Assert.Equal(new List<string> { "AgentAddFailed_Reject", agent.UUID }, _svc.WaitForReply("AgentAddFailed_Reject"));
                Assert.Equal(string.Empty, agent.Read("AuthKey.txt"));
            }
            // A UUID that no agent ever announced, so AgentAdd must fail without any agent to
            // call.
            string unknown = Guid.NewGuid().ToString().ToUpper();
            _svc.Send("AgentAdd", unknown, "PC-UNKNOWN");
            Assert.Equal(new List<string> { "AgentAddFailed", unknown }, _svc.WaitForReply("AgentAddFailed"));
        }

        [Fact]
        public void AgentAdd_OfAnAgentWithAnotherConsolesCertificate_IsRefused()
        {
            using (Agent agent = new Agent("PC-OTHERCERT", _env.OtherPfx))
            {
                Assert.NotNull(_env.WaitForAgent(agent.UUID, a => a.ManagedType == Managed.UnManaged));

                _svc.Send("AgentAdd", agent.UUID);

                Assert.NotNull(_svc.WaitForReply("AgentAddFailed"));
                Assert.Equal(string.Empty, agent.Read("AuthKey.txt"));
                Assert.True(AgentConsole.Logged(agent.UUID, e => e.LogAction == LogbookAction.PAIRING && e.LogResult == LogbookResult.CERT_NOT_MATCH));
            }
        }

        [Fact]
        public void ManagedAgent_WithAnotherAuthKey_IsNotTakenOnline()
        {
            // The agent holds a key different from the console's, so it refuses the service's call
            // with the line awaited below.
            using (Agent agent = new Agent("PC-OTHERKEY", _env.Pfx, "another-key"))
            {
                Assert.True(agent.WaitForCommand("CmdA (not keyed for this agent) -> refused"));
                // The pause lets the service finish handling the refusal before the status list is
                // asked for; the 3 s wait below must then pass with no online entry.
                System.Threading.Thread.Sleep(1000);

                _svc.Send("GetAllAgentStatus");
                Assert.Null(_env.WaitForAgent(agent.UUID, a => a.IsOnline, 3));
            }
        }

        [Fact]
        public void ManagedAgent_WithAnotherConsolesCertificate_IsLoggedOnce_AndNotTakenOnline()
        {
            // The agent is stored as paired and holds the console's key, but presents the other
            // certificate.
            using (Agent agent = new Agent("PC-CERTLOG", _env.OtherPfx, AgentConsole.AuthKey))
            {
                Assert.True(ConsoleService.WaitUntil(() => AgentConsole.Logbook(agent.UUID).Any(), 30));
                // "online" makes the agent announce itself again, so the service tries it a second
                // time; Commands.txt must then show two refusals.
                agent.Say("online");
                Assert.True(agent.WaitForCommand(CertRefused, times: 2));
                System.Threading.Thread.Sleep(2000);

                // Single checks that the two refused attempts produced exactly one logbook entry
                // for this agent.
                Assert.Equal(LogbookAction.AgentCertificateIsNotMatched, AgentConsole.Logbook(agent.UUID).Single().LogAction);
            }
        }
        #endregion

        #region The 30 s check
        [Fact]
        public void OnlineCheck_KeepsAnAnsweringAgentOnline_FetchesChangedAssets_AndTellsTheUIOfOneGoneOffline()
        {
            using (Agent changed = OnlineManagedAgent("PC-CHANGED"))
            using (Agent gone = new Agent("PC-GONE", _env.Pfx, AgentConsole.AuthKey, second: true))
            {
                Assert.NotNull(_env.WaitForAgent(gone.UUID, a => a.IsOnline));
                // Renaming the computer inside the agent's Asset.xml is the asset change the
                // service must detect on its next check.
                changed.Write("Asset.xml", changed.Read("Asset.xml").Replace("PC-CHANGED", "PC-CHANGED2"));
                gone.Kill();

                // 45 s leaves room for one full round of the 30 s check after the kill.
                Assert.NotNull(_env.WaitForAgent(gone.UUID, a => !a.IsOnline, 45));
                Assert.True(AgentConsole.Logged(changed.UUID, e => e.LogAction == LogbookAction.AssetChanged, 45));
                // The service keeps each agent's fetched asset as AssetFile/<UUID>.xml under the
                // database folder.
                Assert.Contains("PC-CHANGED2", File.ReadAllText(CommDef.DBPath() + "/AssetFile/" + changed.UUID + ".xml"));
                Assert.Contains(AgentConsole.Logbook(gone.UUID), e => e.LogAction == LogbookAction.Offline);
                Assert.DoesNotContain(AgentConsole.Logbook(changed.UUID), e => e.LogAction == LogbookAction.Offline);
            }
        }
        #endregion

        #region Refresh, rename, delete, save asset changes
        [Fact]
        public void AgentRefresh_PingsAndFetchesTheAssets()
        {
            using (Agent agent = OnlineManagedAgent("PC-REFRESH"))
            {
                // Clears replies that came in while the agent was coming online, so only a reply
                // to this refresh counts.
                _svc.ClearReplies();
                _svc.Send("AgentRefresh", agent.UUID);

                Assert.Equal(new List<string> { "AgentRefreshDone", agent.UUID }, _svc.WaitForReply("AgentRefreshDone"));
                // The agent's asset is untouched, so its answer to the asset check is
                // AssetNotChanged.
                Assert.True(agent.WaitForCommand("CmdA " + CAComm.WcfCmd._CMD_CheckAsset + " -> AssetNotChanged"));
                Assert.True(AgentConsole.Logged(agent.UUID, e => e.LogAction == LogbookAction.Refresh && e.LogResult == LogbookResult.Success));
            }
        }

        [Fact]
        public void AgentRename_RenamesTheAgent()
        {
            using (Agent agent = OnlineManagedAgent("PC-OLDNAME"))
            {
                _svc.Send("AgentRename", agent.UUID, "PC-NEWNAME");

                Assert.Equal(new List<string> { "AgentRenameSuccess", agent.UUID }, _svc.WaitForReply("AgentRenameSuccess"));
                Assert.Equal("PC-NEWNAME", agent.Read("Name.txt"));
                Assert.True(AgentConsole.Logged(agent.UUID, e => e.LogAction == LogbookAction.ComputerNameChange && e.LogResult == LogbookResult.Success));
            }
        }

        [Fact]
        public void AgentDelete_UnpairsTheAgent_AndRemovesItFromGeneralDb()
        {
            using (Agent agent = OnlineManagedAgent("PC-DELETE"))
            {
                _svc.Send("Remote_AgentDelete", agent.UUID);

                Assert.Equal(new List<string> { "Remote_AgentDeleteDone", agent.UUID }, _svc.WaitForReply("Remote_AgentDeleteDone"));
                Assert.Equal(string.Empty, agent.Read("AuthKey.txt"));
                // After the delete, the lookup finds no row, which leaves the name empty.
                Assert.True(string.IsNullOrEmpty(AgentConsole.StoredAgent(agent.UUID).ComputerName));
            }
        }

        [Fact]
        public void AgentSaveAssetChange_StoresTheFetchedChangeInGeneralDb()
        {
            using (Agent agent = OnlineManagedAgent("PC-SAVE"))
            {
                // Renaming the computer in the agent's asset, then fetching it with GetAsset,
                // gives the service a change to save.
                agent.Write("Asset.xml", agent.Read("Asset.xml").Replace("PC-SAVE", "PC-SAVED"));
                _svc.Send("GetAsset", agent.UUID);
                Assert.NotNull(_svc.WaitForReply("AgentRefreshDone"));

                _svc.Send("AgentSaveAssetChange", agent.UUID);

                Assert.Equal(new List<string> { "AgentSaveAssetChange_Done", agent.UUID }, _svc.WaitForReply("AgentSaveAssetChange_Done"));
                Assert.Equal("PC-SAVED", AgentConsole.StoredAgent(agent.UUID).ComputerName);
                List<SysConfiguration> sys = new List<SysConfiguration>();
                BRAVATRAFactory.CreateSysConfiguration(CommDef.DBPath(), agent.UUID).GetSysConfigurations(ref sys);
                Assert.Equal("PC-SAVED", sys.Single().oscsname);
                Assert.True(File.Exists(Path.Combine(agent.Folder, "AssetSaved.xml")));

                // an agent gone since it was last seen saves nothing: no "done"
                agent.Kill();
                _svc.Send("AgentSaveAssetChange", agent.UUID);
                // WaitForReply with 5 s is expected to return null here, since no done reply comes
                // for an agent that is gone.
                Assert.Null(_svc.WaitForReply("AgentSaveAssetChange_Done", 5));
            }
        }
        #endregion

        #region Diagnosis
        [Fact]
        public void SNMPDiagnosis_TheConsoleAnswersTheAgentsTrap()
        {
            using (Agent agent = new Agent("PC-DIAGSNMP", _env.Pfx))
            {
                Assert.NotNull(_env.WaitForAgent(agent.UUID, a => true));

                // Makes the agent run its SNMP diagnosis, whose result it writes to
                // DiagnosisSNMP.txt.
                agent.Say("diag snmp");

                Assert.True(ConsoleService.WaitUntil(() => agent.Read("DiagnosisSNMP.txt") == "SNMPSuccess", 15));
            }
        }

        [Fact]
        public void WCFDiagnosis_TheConsoleCallsTheAgentAndTellsTheResult_CertificateFailedForAnotherCertificate()
        {
            using (Agent agent = new Agent("PC-DIAGWCF", _env.Pfx))
            {
                Assert.NotNull(_env.WaitForAgent(agent.UUID, a => true));
                agent.Say("diag wcf");
                Assert.True(ConsoleService.WaitUntil(() => agent.Read("DiagnosisWCF.txt") == "WCFSuccess", 15));
            }
            // The first agent is disposed before this one starts, so both can use the default
            // address and MAC.
            using (Agent agent = new Agent("PC-DIAGCERT", _env.OtherPfx))
            {
                Assert.NotNull(_env.WaitForAgent(agent.UUID, a => true));
                agent.Say("diag wcf");
                Assert.True(ConsoleService.WaitUntil(() => agent.Read("DiagnosisWCF.txt") == "WCFFailed_Certificate", 15));
            }
        }
        #endregion
    }
}
