// Stand-in for the agent program on the managed PCs (see Program.cs): the agent's side of CAComm.IConsoleRemoteFunc.
// CmdN texts are keyed with the agent's UUID (checks and pairing), CmdA texts with the auth key of the console it is
// paired with; a text that does not decrypt to a command it knows is refused with an empty answer, as is every call while
// its certificate is not the console's (ConsoleTrustsCertificate). Each answer is keyed as the command was, but
// DeleteClient's, which is keyed with the (then empty) auth key. Every answer comes from AgentState.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using AssColEng;
using CAComm;
using CommLib;
using LogMgr;
using WcfBase;

namespace AgentStandIn
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class AgentRemoteFunc : IConsoleRemoteFunc
    {
        private static readonly string[] CmdNCommands =
        {
            WcfCmd._CMD_CheckCertificate, WcfCmd._CMD_DiagnosisWCF, WcfCmd._CMD_CheckAuthenticationKey,
            WcfCmd._CMD_SetAuthenticationKey, WcfCmd._CMD_SetAuthenticationKeyWitoutApprove, WcfCmd._CMD_CheckPairingResult,
            WcfCmd._CMD_CancelPairing, WcfCmd._CMD_SetEmailSetting
        };

        private static readonly string[] FileTypes =
        {
            WcfCmd._CMD_SetFileType_DeploySystemPolicy, WcfCmd._CMD_SetFileType_PolictRelatedFile,
            WcfCmd._CMD_SetFileType_SendTaskApplyWallpaper, WcfCmd._CMD_SetFileType_SoftwarePackage
        };

        private readonly AgentState _state;
        private readonly Log _Log;
        private readonly object _lock = new object();
        private readonly X509Certificate2 _certificate;

        // the file announced by the last SetFile, which FSend carries: type, name
        private string[] _fileToReceive = null;

        public AgentRemoteFunc(AgentState state, Log log, X509Certificate2 certificate)
        {
            _certificate = certificate;
            _state = state;
            _Log = log;
        }

        #region CmdN
        public List<string> CmdN(List<string> cmds)
        {
            lock (_lock)
            {
                string key = _state.UUID;
                List<string> args = Decrypt(cmds, key);
                if (args.Count == 0 || !CmdNCommands.Contains(args[0]))
                {
                    return Refuse("CmdN", args);
                }

                List<string> answer = AnswerCmdN(args);
                Done("CmdN", args, answer);
                return Encrypt(answer, key);
            }
        }

        private List<string> AnswerCmdN(List<string> args)
        {
            string cmd = args[0];
            if (cmd == WcfCmd._CMD_CheckCertificate || cmd == WcfCmd._CMD_DiagnosisWCF)
            {
                // the link works: echo the check
                return Answer(cmd);
            }
            if (cmd == WcfCmd._CMD_CheckAuthenticationKey)
            {
                return Answer(_state.IsManaged ? "AgentManaged" : "AgentNew");
            }
            if (cmd == WcfCmd._CMD_SetAuthenticationKey)
            {
                // the user is asked; CheckPairingResult gives the answer
                _state.PendingPair = new[] { Arg(args, 1), Arg(args, 2) };
                return Answer("OK");
            }
            if (cmd == WcfCmd._CMD_SetAuthenticationKeyWitoutApprove)
            {
                Pair(Arg(args, 1), Arg(args, 2));
                return Answer("Pair_ACCEPT");
            }
            if (cmd == WcfCmd._CMD_CheckPairingResult)
            {
                return Answer(PairingResult(args));
            }
            if (cmd == WcfCmd._CMD_CancelPairing)
            {
                _state.PendingPair = null;
                return Answer("Pair_Cancel");
            }
            // _CMD_SetEmailSetting: address, password, SMTP server, port
            _state.WriteLines("EmailSetting.txt", args.Skip(1));
            return Answer("OK");
        }

        /// <summary>The user's answer to the pending pairing; a CancelPairing after the texts cancels it.</summary>
        private string PairingResult(List<string> args)
        {
            string[] pending = _state.PendingPair;
            if (pending == null)
            {
                return _state.IsManaged && _state.AuthKey == Arg(args, 1) ? "Pair_ACCEPT" : "Fail";
            }
            if (args.Skip(1).Contains(WcfCmd._CMD_CancelPairing))
            {
                _state.PendingPair = null;
                return "Pair_Cancel";
            }

            string answer = _state.PairAnswer;
            if (answer.Equals("Accept", StringComparison.OrdinalIgnoreCase))
            {
                Pair(pending[0], pending.Length > 1 ? pending[1] : string.Empty);
                return "Pair_ACCEPT";
            }
            if (answer.Equals("Reject", StringComparison.OrdinalIgnoreCase))
            {
                _state.PendingPair = null;
                return "Pair_REJECT";
            }
            if (answer.Equals("Timeout", StringComparison.OrdinalIgnoreCase))
            {
                _state.PendingPair = null;
                return "Pair_TIMEOUT";
            }
            return "Pair_WAIT";
        }

        private void Pair(string authKey, string consoleName)
        {
            _state.AuthKey = authKey;
            _state.Write("ConsoleName.txt", consoleName);
            _state.PendingPair = null;
        }
        #endregion CmdN

        #region CmdA
        public List<string> CmdA(List<string> cmds)
        {
            lock (_lock)
            {
                string key = _state.AuthKey;
                List<string> args = string.IsNullOrEmpty(key) ? new List<string>() : Decrypt(cmds, key);
                List<string> answer = args.Count > 0 ? AnswerCmdA(args) : null;
                if (answer == null)
                {
                    return Refuse("CmdA", args);
                }

                Done("CmdA", args, answer);
                return Encrypt(answer, args[0] == WcfCmd._CMD_DeleteClient ? _state.AuthKey : key);
            }
        }

        /// <summary>The answer to a command of the paired console; null for a command it does not know.</summary>
        private List<string> AnswerCmdA(List<string> args)
        {
            string cmd = args[0];
            if (cmd == WcfCmd._CMD_PING)
            {
                return Answer(_state.AssetStatus() == "AssetNotChanged" ? "OnlineAndNoAssetChanged" : "OnlineAndAssetChanged");
            }
            if (cmd == WcfCmd._CMD_CheckAuthenticationKey)
            {
                // it decrypted with the agent's auth key
                return Answer("OK");
            }
            if (cmd == WcfCmd._CMD_ChangeAuthenticationKey)
            {
                if (string.IsNullOrEmpty(Arg(args, 1)))
                {
                    return Answer("Fail");
                }
                _state.AuthKey = args[1];
                return Answer("OK");
            }
            if (cmd == WcfCmd._CMD_UpdateConsoleComputerName)
            {
                _state.Write("ConsoleName.txt", Arg(args, 1));
                return Answer("OK");
            }
            if (cmd == WcfCmd._CMD_ChangeEmailSetting)
            {
                _state.WriteLines("EmailSetting.txt", args.Skip(1));
                return Answer("OK");
            }
            if (cmd == WcfCmd._CMD_CheckAsset)
            {
                return Answer(_state.AssetStatus());
            }
            if (cmd == WcfCmd._CMD_SaveAsset)
            {
                return Answer(_state.AssetSaved() ? "OK" : "Fail");
            }
            if (cmd == WcfCmd._CMD_SetAssetTag)
            {
                return Answer(SetAssetTag(Arg(args, 1), Arg(args, 2)) ? "OK" : "Fail");
            }
            if (cmd == WcfCmd._CMD_RenameClient)
            {
                if (string.IsNullOrEmpty(Arg(args, 1)))
                {
                    return Answer("Fail");
                }
                _state.Rename(args[1]);
                return Answer("OK");
            }
            if (cmd == WcfCmd._CMD_DeleteClient)
            {
                _state.ForgetConsole();
                return Answer("OK");
            }
            if (cmd == WcfCmd._CMD_SetLicenseKey)
            {
                _state.WriteLines("LicenseKey.txt", args.Skip(1));
                return Answer("OK");
            }
            if (cmd == WcfCmd._CMD_Sleep || cmd == WcfCmd._CMD_Hibernate || cmd == WcfCmd._CMD_Restart || cmd == WcfCmd._CMD_PowerOff)
            {
                // a stand-in does not power the machine: it keeps what it was told
                _state.Write("PowerState.txt", cmd);
                return Answer("OK");
            }
            if (cmd == WcfCmd._CMD_HDD_Long_Diag || cmd == WcfCmd._CMD_HDD_Short_Diag || cmd == WcfCmd._CMD_Mem_Diag ||
                cmd == WcfCmd._CMD_CollectCurrentPolicy || cmd == WcfCmd._CMD_TrySoftwareDeployment)
            {
                // kept in Commands.txt
                return Answer("OK");
            }
            if (cmd == WcfCmd._CMD_RollBackPolicy)
            {
                _state.DeleteReceivedFiles(WcfCmd._CMD_SetFileType_DeploySystemPolicy);
                _state.DeleteReceivedFiles(WcfCmd._CMD_SetFileType_PolictRelatedFile);
                // the policy items it could not roll back, "item,result" lines of RollbackFailed.txt, follow the answer
                return Answer("OK").Concat(_state.ReadLines("RollbackFailed.txt")).ToList();
            }
            if (cmd == WcfCmd._CMD_ApplyWallpaper)
            {
                string[] wallpapers = _state.ReceivedFiles(WcfCmd._CMD_SetFileType_SendTaskApplyWallpaper);
                if (wallpapers.Length == 0)
                {
                    return Answer("Fail");
                }
                _state.Write("Wallpaper.txt", Path.GetFileName(wallpapers.OrderBy(f => File.GetLastWriteTime(f)).Last()));
                return Answer("OK");
            }
            if (cmd == WcfCmd._CMD_SetFile)
            {
                if (!FileTypes.Contains(Arg(args, 1)) || string.IsNullOrEmpty(Arg(args, 2)))
                {
                    return Answer("Fail");
                }
                _fileToReceive = new[] { args[1], args[2] };
                return Answer("OK");
            }
            return null;
        }

        private bool SetAssetTag(string assetTag, string password)
        {
            string given = password == CommDef.EmptyBIOSPasswordGUID ? string.Empty : password;
            if (given != _state.BiosPassword)
            {
                return false;
            }
            AssetInfo asset = _state.ReadAsset();
            asset.SysConfiguration.AssetTag = assetTag;
            _state.SaveAsset(asset);
            return true;
        }
        #endregion CmdA

        #region Files
        public Stream FGet(List<string> cmds)
        {
            lock (_lock)
            {
                string key = _state.AuthKey;
                List<string> args = string.IsNullOrEmpty(key) ? new List<string>() : Decrypt(cmds, key);
                if (args.Count == 0 || args[0] != WcfCmd._CMD_GetAsset)
                {
                    Refuse("FGet", args);
                    return new MemoryStream();
                }

                byte[] asset = _state.AssetBytes();
                _state.AssetDelivered(asset);
                Done("FGet", args, Answer(string.Format("{0} bytes", asset.Length)));
                return new MemoryStream(asset);
            }
        }

        public List<string> FSend(Stream data)
        {
            lock (_lock)
            {
                string key = _state.AuthKey;
                List<string> args = new List<string>() { "(no SetFile before)" };
                if (_fileToReceive == null || string.IsNullOrEmpty(key))
                {
                    return Refuse("FSend", args);
                }

                args[0] = string.Format("{0} {1}", _fileToReceive[0], _fileToReceive[1]);
                _state.SaveFile(_fileToReceive[0], _fileToReceive[1], data);
                _fileToReceive = null;
                List<string> answer = Answer("OK");
                Done("FSend", args, answer);
                return Encrypt(answer, key);
            }
        }
        #endregion Files

        #region Helpers
        private static List<string> Answer(string text)
        {
            return new List<string>() { text };
        }

        private static string Arg(List<string> args, int index)
        {
            return index < args.Count ? args[index] : string.Empty;
        }

        private List<string> Decrypt(List<string> cmds, string key)
        {
            if (!ConsoleTrustsCertificate())
            {
                return new List<string>() { "(certificate not the console's)" };
            }
            if (cmds == null)
            {
                return new List<string>();
            }
            return cmds.Select(c => WcfBasicFunc.DecryptTxt(c, key)).ToList();
        }

        /// <summary>
        /// The check of net.tcp Transport security that Mono 6.8 does not make: its client sends no TLS upgrade, so the
        /// service certificate never reaches the console, which on Windows takes the agent only with the certificate it
        /// names as the endpoint identity (the first one issued by CN=WCFSSL in its LocalMachine\TrustedPeople, PeerTrust).
        /// The console is on this machine: with another certificate every call is refused, as the failed handshake would.
        /// </summary>
        private bool ConsoleTrustsCertificate()
        {
            X509Store store = new X509Store(StoreName.TrustedPeople, StoreLocation.LocalMachine);
            store.Open(OpenFlags.ReadOnly);
            try
            {
                X509Certificate2Collection certs = store.Certificates.Find(X509FindType.FindByIssuerName, "WCFSSL", false);
                return certs.Count > 0 && certs[0].Thumbprint == _certificate.Thumbprint;
            }
            finally
            {
                store.Close();
            }
        }

        private static List<string> Encrypt(List<string> texts, string key)
        {
            return texts.Select(t => WcfBasicFunc.EncryptTxt(t, key)).ToList();
        }

        private List<string> Refuse(string call, List<string> args)
        {
            string what = args.Count > 0 && args[0].Length > 0 ? args[0] : "(not keyed for this agent)";
            _Log.WriteLog(LogLevel.Warning, string.Format("AgentRemoteFunc - {0}({1}) refused", call, what));
            _state.Journal(string.Format("{0} {1} -> refused", call, what));
            Console.WriteLine("{0} {1} -> refused", call, what);
            return new List<string>();
        }

        private void Done(string call, List<string> args, List<string> answer)
        {
            // the texts after a command may be keys and passwords: only the command and the answer are kept
            _Log.WriteLog(LogLevel.DEBUG, string.Format("AgentRemoteFunc - {0}({1}) -> {2}", call, args[0], answer[0]));
            _state.Journal(string.Format("{0} {1} -> {2}", call, args[0], answer[0]));
            Console.WriteLine("{0} {1} -> {2}", call, args[0], answer[0]);
        }
        #endregion Helpers
    }
}
