/*
 * Runs the console service as a separate mono-service process and drives it over .NET remoting IPC
 * the way the UI does. The constructor moves the data folder aside and records the task store, a
 * fixed set of registry values and the certificates issued by CN=WCFSSL; Dispose stops the
 * service, tears down the client channel and puts each of these back. Start removes stale lock and
 * socket files, resets the ready flag and waits for the service to set it before creating the
 * Server proxy. OpenUI must run before Send or the waits: it hosts the client object whose events
 * feed one shared queue, which WaitForReply and WaitForAgents consume.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using CommLib;
using ConRemotObj;
using Microsoft.Win32;

namespace WcfConsoleService.Tests
{
    /// <summary>
    /// The console service run under mono-service from the test's output folder, driven as the UI drives it:
    /// commands to its "Server" object over IPC, replies read on a RomoteObjClt hosted at "ClientToServer Channel/Client".
    /// Keeps the console's data folder, its registry values, the task store and the certificate store as they were.
    /// </summary>
    public class ConsoleService : IDisposable
    {
        public const string ServerUrl = "ipc://SMB IT Console ServerToClient Channel/Server";
        public const string TaskServerUrl = "ipc://SMB IT Console ServerToTaskClient Channel/Server";
        private const string ClientPort = "SMB IT Console ClientToServer Channel";
        /// <summary>
        /// Ports the service listens on; Start deletes their socket files under /tmp.
        /// </summary>
        private static readonly string[] ServicePorts = { "SMB IT Console ServerToClient Channel", "SMB IT Console ServerToTaskClient Channel" };
        /// <summary>
        /// Passed to mono-service with -l and deleted before each start.
        /// </summary>
        private static readonly string LockFile = Path.Combine(Path.GetTempPath(), "WcfConsoleService.Tests.lock");
        private static readonly string TaskStorePath = "/usr/share/TaskScheduler/Tasks.txt";
        /// <summary>
        /// Only these values are saved and restored; others the service changes stay changed.
        /// </summary>
        private static readonly string[] RegValues =
        {
            CommDef._RegKey_ConSvcReadyState, CommDef._RegKey_Notification_OfflineTimeout, CommDef._RegKey_Notification_SWLicenseOverdue,
            CommDef._RegKey_Notification_FirstBootOverdue, CommDef._RegKey_LockProgram_Idle, CommDef._RegKey_LockProgram_Timeout,
            CommDef._RegKey_LockProgram_Resume
        };

        /// <summary>
        /// Static, so the client channel and hosted object are registered at most once per test
        /// process and shared by every fixture; Dispose clears them so the next OpenUI registers
        /// them again.
        /// </summary>
        private static RomoteObjClt _client;
        private static IpcChannel _clientChannel;
        /// <summary>
        /// Holds both message lists and agent dictionaries in arrival order; also the lock object
        /// for the static client fields.
        /// </summary>
        private static readonly BlockingCollection<object> _received = new BlockingCollection<object>();

        private readonly string _savedData = Path.Combine(Path.GetTempPath(), "WcfConsoleService.Tests_" + Guid.NewGuid().ToString("N"));
        private readonly bool _hadData;
        private readonly string _savedTaskStore;
        /// <summary>
        /// A null value records that the value was absent, so Dispose deletes it instead of writing
        /// it.
        /// </summary>
        private readonly Dictionary<string, object> _savedReg = new Dictionary<string, object>();
        private readonly List<X509Certificate2> _savedCerts;
        private Process _process;

        public ConsoleService()
        {
            _hadData = Directory.Exists(CommDef.DBPath());
            if (_hadData)
            {
                // the service starts on an empty data folder; the one there comes back at the end
                CopyFolder(CommDef.DBPath(), _savedData);
                Directory.Delete(CommDef.DBPath(), true);
            }
            Directory.CreateDirectory(CommDef.DBPath());
            // Null means the file was absent, and Dispose then deletes it.
            _savedTaskStore = File.Exists(TaskStorePath) ? File.ReadAllText(TaskStorePath) : null;
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(CommDef._RegPath))
            {
                foreach (string name in RegValues)
                {
                    _savedReg[name] = key.GetValue(name);
                }
            }
            _savedCerts = ConsoleCerts();
        }

        public RomoteObjSvr Server { get; private set; }

        #region Start and stop
        public void Start()
        {
            // Removes a lock file left by an earlier run.
            File.Delete(LockFile);
            foreach (string port in ServicePorts)
            {
                // a socket file left by a killed run blocks the channel
                File.Delete(Path.Combine("/tmp", port));
            }
            // Reset to "0" so that the wait below passes only once this service has set "1".
            SetReg(CommDef._RegKey_ConSvcReadyState, "0");

            string dir = AppDomain.CurrentDomain.BaseDirectory;
            // --no-daemon keeps the service in the started process, so _process.Id is the process
            // that receives SIGTERM in Stop.
            ProcessStartInfo psi = new ProcessStartInfo("mono-service",
                "-l:\"" + LockFile + "\" -d:\"" + dir + "\" --no-daemon \"" + Path.Combine(dir, "WcfConsoleService.exe") + "\"")
            {
                UseShellExecute = false,
                WorkingDirectory = dir
            };
            // Makes Mono resolve paths without regard to case and accept backslashes.
            psi.EnvironmentVariables["MONO_IOMAP"] = "all";
            _process = Process.Start(psi);

            // Polls every 200 ms for up to 60 s and throws InvalidOperationException through the
            // local Assert.
            Assert(WaitUntil(() => "1".Equals(GetReg(CommDef._RegKey_ConSvcReadyState)), 60), "the service did not get ready");
            // Builds a proxy only; nothing reaches the service until a method is called on it.
            Server = (RomoteObjSvr)Activator.GetObject(typeof(RomoteObjSvr), ServerUrl);
        }

        /// <summary>Stops the service as the service manager does (SIGTERM to mono-service).</summary>
        public void Stop()
        {
            // Returns at once if Start never ran or Stop already ran, so Dispose can always call
            // it.
            if (_process == null)
            {
                return;
            }
            // Waits for the kill command only; the wait for the service follows, with a forced
            // kill after 30 s.
            using (Process kill = Process.Start("kill", "-TERM " + _process.Id))
            {
                kill.WaitForExit();
            }
            if (!_process.WaitForExit(30000))
            {
                _process.Kill();
                _process.WaitForExit();
            }
            _process.Dispose();
            _process = null;
            Server = null;
        }

        public void Dispose()
        {
            Stop();
            // Same lock as OpenUI, so the client fields are not torn down while another call
            // registers them.
            lock (_received)
            {
                if (_client != null)
                {
                    RemotingServices.Disconnect(_client);
                    ChannelServices.UnregisterChannel(_clientChannel);
                    _client = null;
                    _clientChannel = null;
                }
            }

            // Drops everything the service wrote before the saved copy is put back.
            Directory.Delete(CommDef.DBPath(), true);
            if (_hadData)
            {
                CopyFolder(_savedData, CommDef.DBPath());
                Directory.Delete(_savedData, true);
            }
            if (_savedTaskStore == null)
            {
                File.Delete(TaskStorePath);
            }
            else
            {
                File.WriteAllText(TaskStorePath, _savedTaskStore);
            }
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(CommDef._RegPath))
            {
                foreach (KeyValuePair<string, object> kv in _savedReg)
                {
                    if (kv.Value == null) key.DeleteValue(kv.Key, false);
                    else key.SetValue(kv.Key, kv.Value);
                }
            }
            // Removes every CN=WCFSSL certificate now present, including ones made during the
            // test, and then adds back the saved ones.
            X509Store store = new X509Store(StoreName.TrustedPeople, StoreLocation.LocalMachine);
            store.Open(OpenFlags.ReadWrite);
            foreach (X509Certificate2 cert in ConsoleCerts())
            {
                store.Remove(cert);
            }
            foreach (X509Certificate2 cert in _savedCerts)
            {
                store.Add(cert);
            }
            store.Close();
        }
        #endregion

        #region The UI's side
        /// <summary>Hosts the UI's RomoteObjClt and tells the service that the UI is open, as the UI does when it starts.</summary>
        public void OpenUI()
        {
            lock (_received)
            {
                if (_client == null)
                {
                    // A socket file left by a killed run would block registering the port.
                    File.Delete(Path.Combine("/tmp", ClientPort));
                    IDictionary props = new Hashtable();
                    props["name"] = "ipc";
                    props["portName"] = ClientPort;
                    BinaryServerFormatterSinkProvider receiver = new BinaryServerFormatterSinkProvider();
                    // Lets incoming calls to the hosted client carry any serializable type, not
                    // only those the default Low level allows.
                    receiver.TypeFilterLevel = System.Runtime.Serialization.Formatters.TypeFilterLevel.Full;
                    _clientChannel = new IpcChannel(props, new BinaryClientFormatterSinkProvider(), receiver);
                    ChannelServices.RegisterChannel(_clientChannel, false);
                    _client = new RomoteObjClt();
                    RemotingServices.Marshal(_client, "Client");
                    // Both events feed the same queue; WaitFor tells them apart by type.
                    _client.ServerMessageReceived += (sender, e) => _received.Add(e.Message);
                    _client.ServerMessageDictionaryReceived += (sender, e) => _received.Add(e.AgentDictionary);
                }
            }
            // Sent on every call, even when the client was already hosted.
            Server.SendUIOpenCloseToServer(true);
        }

        public void Send(params string[] command)
        {
            Server.SendMessageToServer(new List<string>(command));
        }

        /// <summary>Drops what the service sent so far.</summary>
        public void ClearReplies()
        {
            object dummy;
            // TryTake without a timeout returns false as soon as the queue is empty.
            while (_received.TryTake(out dummy)) { }
        }

        /// <summary>The next message from the service whose first item is the given one (others on the way are dropped).</summary>
        public List<string> WaitForReply(string first, int seconds = 30)
        {
            return WaitFor<List<string>>(m => m.Count > 0 && m[0] == first, seconds);
        }

        public SortedDictionary<string, RemoteAgentInfo> WaitForAgents(int seconds = 30)
        {
            return WaitFor<SortedDictionary<string, RemoteAgentInfo>>(d => true, seconds);
        }

        private static T WaitFor<T>(Func<T, bool> match, int seconds) where T : class
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            object item;
            // The timeout is what remains until the deadline, clamped at 0, because a negative
            // value such as -1 would make TryTake wait forever. Items of the wrong type or not
            // matching are dropped, and null means the time ran out.
            while (_received.TryTake(out item, Math.Max(0, (int)(end - DateTime.Now).TotalMilliseconds)))
            {
                T t = item as T;
                if (t != null && match(t))
                {
                    return t;
                }
            }
            return null;
        }
        #endregion

        #region Helpers
        public static object GetReg(string name)
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(CommDef._RegPath))
            {
                // Null when the key was never created.
                return key == null ? null : key.GetValue(name);
            }
        }

        /// <summary>
        /// The value as the service has stored it: Mono's registry writes a key's values to disk up to 3 s after a change
        /// while the key is open elsewhere in the process, so this waits for it.
        /// </summary>
        public static object StoredReg(string name, object expected)
        {
            // The wait's result is ignored, so the caller gets whatever is stored after up to 10 s
            // and its own assertion shows the real value; expected must not be null.
            WaitUntil(() => expected.Equals(GetReg(name)), 10);
            return GetReg(name);
        }

        private static void SetReg(string name, object value)
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(CommDef._RegPath))
            {
                key.SetValue(name, value);
            }
        }

        public static bool WaitUntil(Func<bool> condition, int seconds)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            // The condition is checked before the deadline, so it runs at least once; with 60 s
            // and 200 ms sleeps that is roughly 300 checks.
            while (!condition())
            {
                if (DateTime.Now > end)
                {
                    return false;
                }
                Thread.Sleep(200);
            }
            return true;
        }

        public static List<X509Certificate2> ConsoleCerts()
        {
            X509Store store = new X509Store(StoreName.TrustedPeople, StoreLocation.LocalMachine);
            store.Open(OpenFlags.ReadOnly);
            // Matches on the exact issuer string.
            List<X509Certificate2> certs = store.Certificates.Cast<X509Certificate2>().Where(c => c.Issuer == "CN=WCFSSL").ToList();
            store.Close();
            return certs;
        }

        private static void CopyFolder(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string file in Directory.GetFiles(from))
            {
                // Overwrites files at the target, and subfolders are copied recursively.
                File.Copy(file, Path.Combine(to, Path.GetFileName(file)), true);
            }
            foreach (string dir in Directory.GetDirectories(from))
            {
                CopyFolder(dir, Path.Combine(to, Path.GetFileName(dir)));
            }
        }

        private static void Assert(bool condition, string message)
        {
            if (!condition)
            {
                // Throws instead of asserting, so a failure in Start surfaces as an exception in
                // the test that called it.
                throw new InvalidOperationException(message);
            }
        }
        #endregion
    }
}
