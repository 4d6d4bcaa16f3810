// Stand-in for the agent program on the managed PCs (see Program.cs): its state, kept as plain files in one folder.
//   AuthKey.txt          the auth key of the console it is paired with (none: unmanaged)
//   PendingPair.txt      a pairing the console asked for and the user has not answered yet (auth key, console name)
//   PairAnswer.txt       the user's answer to a pairing: Accept, Reject, Timeout or Wait
//   Name.txt, UUID.txt   the computer name after a RenameClient; the UUID made on the first start
//   Asset.xml            the asset XML it returns (XMLParserEng.SaveAssetInfo's format, made on the first start)
//   AssetDelivered.xml   the asset XML as the console last fetched it
//   AssetSaved.xml       the asset XML the console keeps: the first one it fetched, then the one it last saved (SaveAsset);
//                        CheckAsset compares Asset.xml with it
//   ConsoleName.txt, EmailSetting.txt, LicenseKey.txt, PowerState.txt, Wallpaper.txt   the settings it was sent
//   Files\<type>\<name>  the files it was sent (SetFile + FSend)
//   Commands.txt         every command it answered, with its answer
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using AssColEng;
using dBAccess;
using LogMgr;
using XMLParser;

namespace AgentStandIn
{
    public class AgentState
    {
        public const string AssetFile = "Asset";
        public const string AssetDeliveredFile = "AssetDelivered.xml";
        public const string AssetSavedFile = "AssetSaved.xml";

        private readonly Log _Log;
        private readonly string _folder;
        private readonly string _defaultPairAnswer;

        public AgentState(string folder, string uuid, string name, string mac, string ip, string pairAnswer, string biosPassword, Log log)
        {
            _Log = log;
            _folder = Path.GetFullPath(folder);
            Directory.CreateDirectory(_folder);
            _defaultPairAnswer = pairAnswer;
            BiosPassword = biosPassword ?? string.Empty;
            IPAddress = ip;

            UUID = !string.IsNullOrEmpty(uuid) ? uuid : Read("UUID.txt");
            if (string.IsNullOrEmpty(UUID))
            {
                UUID = Guid.NewGuid().ToString().ToUpper();
                Write("UUID.txt", UUID);
            }
            MAC = !string.IsNullOrEmpty(mac) ? mac : FirstMAC();
            string renamed = Read("Name.txt");
            Name = !string.IsNullOrEmpty(renamed) ? renamed : (!string.IsNullOrEmpty(name) ? name : Environment.MachineName);

            if (!File.Exists(PathOf(AssetFile + ".xml")))
            {
                MakeAsset();
            }
        }

        public string UUID { get; private set; }

        public string Name { get; private set; }

        public string MAC { get; private set; }

        public string IPAddress { get; private set; }

        public string BiosPassword { get; private set; }

        public string Folder { get { return _folder; } }

        /// <summary>The auth key of the console it is paired with; empty while unmanaged.</summary>
        public string AuthKey
        {
            get { return Read("AuthKey.txt"); }
            set { Write("AuthKey.txt", value); }
        }

        public bool IsManaged { get { return !string.IsNullOrEmpty(AuthKey); } }

        public string PairAnswer
        {
            get
            {
                string answer = Read("PairAnswer.txt");
                return string.IsNullOrEmpty(answer) ? _defaultPairAnswer : answer;
            }
        }

        /// <summary>The pairing waiting for the user's answer: auth key and console name; null when there is none.</summary>
        public string[] PendingPair
        {
            get
            {
                string[] pair = ReadLines("PendingPair.txt");
                return pair.Length > 0 ? pair : null;
            }
            set
            {
                if (value == null)
                {
                    File.Delete(PathOf("PendingPair.txt"));
                }
                else
                {
                    WriteLines("PendingPair.txt", value);
                }
            }
        }

        public void Rename(string name)
        {
            Name = name;
            Write("Name.txt", name);
            AssetInfo asset = ReadAsset();
            asset.SysConfiguration.oscsname = name;
            SaveAsset(asset);
        }

        #region Files
        public string PathOf(string file)
        {
            return Path.Combine(_folder, file);
        }

        public string Read(string file)
        {
            string path = PathOf(file);
            return File.Exists(path) ? File.ReadAllText(path).Trim() : string.Empty;
        }

        public void Write(string file, string text)
        {
            File.WriteAllText(PathOf(file), text ?? string.Empty);
        }

        public string[] ReadLines(string file)
        {
            string path = PathOf(file);
            return File.Exists(path) ? File.ReadAllLines(path) : new string[0];
        }

        public void WriteLines(string file, IEnumerable<string> lines)
        {
            File.WriteAllLines(PathOf(file), lines);
        }

        /// <summary>Keeps a file the console sent under Files\type\name.</summary>
        public void SaveFile(string type, string name, Stream data)
        {
            string folder = Path.Combine(PathOf("Files"), type);
            Directory.CreateDirectory(folder);
            using (FileStream fs = new FileStream(Path.Combine(folder, Path.GetFileName(name)), FileMode.Create))
            {
                data.CopyTo(fs);
            }
        }

        public string[] ReceivedFiles(string type)
        {
            string folder = Path.Combine(PathOf("Files"), type);
            return Directory.Exists(folder) ? Directory.GetFiles(folder) : new string[0];
        }

        public void DeleteReceivedFiles(string type)
        {
            string folder = Path.Combine(PathOf("Files"), type);
            if (Directory.Exists(folder))
            {
                Directory.Delete(folder, true);
            }
        }

        public void Journal(string line)
        {
            File.AppendAllText(PathOf("Commands.txt"),
                DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss", DateTimeFormatInfo.InvariantInfo) + " " + line + Environment.NewLine);
        }
        #endregion Files

        #region Asset
        public byte[] AssetBytes()
        {
            return File.ReadAllBytes(PathOf(AssetFile + ".xml"));
        }

        /// <summary>AssetNew before the console fetched it once, AssetChanged while Asset.xml differs from what the console keeps.</summary>
        public string AssetStatus()
        {
            string saved = PathOf(AssetSavedFile);
            if (!File.Exists(saved))
            {
                return "AssetNew";
            }
            return File.ReadAllBytes(saved).SequenceEqual(AssetBytes()) ? "AssetNotChanged" : "AssetChanged";
        }

        public void AssetDelivered(byte[] asset)
        {
            File.WriteAllBytes(PathOf(AssetDeliveredFile), asset);
            if (!File.Exists(PathOf(AssetSavedFile)))
            {
                // the first asset goes into the console's database as it is
                File.WriteAllBytes(PathOf(AssetSavedFile), asset);
            }
        }

        public bool AssetSaved()
        {
            string delivered = PathOf(AssetDeliveredFile);
            if (!File.Exists(delivered))
            {
                return false;
            }
            File.Copy(delivered, PathOf(AssetSavedFile), true);
            return true;
        }

        public void ForgetConsole()
        {
            AuthKey = string.Empty;
            PendingPair = null;
            File.Delete(PathOf(AssetDeliveredFile));
            File.Delete(PathOf(AssetSavedFile));
        }

        public AssetInfo ReadAsset()
        {
            AssetInfo asset = new AssetInfo(false);
            XMLParserEng parser = new XMLParserEng(false);
            if (!parser.ReadAssetInfo(_folder, AssetFile, ref asset))
            {
                throw new InvalidDataException("Cannot read " + PathOf(AssetFile + ".xml"));
            }
            return asset;
        }

        public void SaveAsset(AssetInfo asset)
        {
            XMLParserEng parser = new XMLParserEng(false);
            if (!parser.SaveAssetInfo(_folder, AssetFile, asset))
            {
                throw new IOException("Cannot write " + PathOf(AssetFile + ".xml"));
            }
        }

        /// <summary>The first asset XML: this PC's name, its network adapter and the system it runs.</summary>
        private void MakeAsset()
        {
            AssetInfo asset = new AssetInfo(false);
            SysConfiguration sys = asset.SysConfiguration;
            sys.AssetTag = string.Empty;
            sys.oscsname = Name;
            sys.osname = Environment.OSVersion.Platform.ToString();
            sys.osversion = Environment.OSVersion.Version.ToString();
            sys.osmanufacturer = string.Empty;
            sys.cssystemtype = Environment.Is64BitOperatingSystem ? "x64-based PC" : "X86-based PC";
            sys.FirstBootTime = DateTime.Now.Date;
            asset.Hardware.networks.Add(new NETWORK("Network adapter", MAC, string.Empty, "Ethernet 802.3"));
            SaveAsset(asset);
            _Log.WriteLog(LogLevel.DEBUG, string.Format("AgentState - MakeAsset() {0}", PathOf(AssetFile + ".xml")));
        }

        private static string FirstMAC()
        {
            foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
            {
                byte[] mac = nic.GetPhysicalAddress().GetAddressBytes();
                if (nic.NetworkInterfaceType != NetworkInterfaceType.Loopback && mac.Length == 6 && mac.Any(b => b != 0))
                {
                    return BitConverter.ToString(mac);
                }
            }
            return "00-00-00-00-00-00";
        }
        #endregion Asset
    }
}
