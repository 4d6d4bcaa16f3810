// Stand-in for SNMPLib (the SNMP library of console and agents; no SNMP package is served): sends SNMP v1 traps
// (community "public", generic-trap enterpriseSpecific) whose variable bindings carry OCTET STRING values, and receives
// them on a UDP port, handing each decoded trap to the callback. Only the members the project calls.
// Settings (appSettings of the program's .config file):
//   SNMPLib.TrapAddress   where SendV1Trap sends to            (default 127.0.0.1, this machine)
//   SNMPLib.TrapPort      the UDP port SendV1Trap sends to     (default 162)
//   SNMPLib.ListenAddress the address InitializeReceiver binds (default 127.0.0.1)
//   SNMPLib.ListenPort    the UDP port InitializeReceiver binds (default 162)
using System;
using System.Configuration;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace SNMPLib
{
    public class SNMPAgent
    {
        public enum SNMPType
        {
            NOTSET,
        }

        public delegate void CallbackDelegate(SnmpV1TrapPacket packet);

        public const string SettingTrapAddress = "SNMPLib.TrapAddress";
        public const string SettingTrapPort = "SNMPLib.TrapPort";
        public const string SettingListenAddress = "SNMPLib.ListenAddress";
        public const string SettingListenPort = "SNMPLib.ListenPort";

        private const string Community = "public";
        private const string Enterprise = "1.3.6.1.4.1";

        private readonly SNMPType _type;
        private readonly DateTime _started = DateTime.Now;
        private UdpClient _receiver = null;
        private Thread _receiveThread = null;
        private CallbackDelegate _callback = null;

        public SNMPAgent(SNMPType type)
        {
            _type = type;
        }

        /// <summary>Binds the trap port and hands every v1 trap received there to the callback, on a background thread.</summary>
        public void InitializeReceiver(CallbackDelegate callback)
        {
            _callback = callback;

            IPEndPoint local = new IPEndPoint(IPAddress.Parse(GetSetting(SettingListenAddress, "127.0.0.1")),
                int.Parse(GetSetting(SettingListenPort, "162")));
            _receiver = new UdpClient(local);

            _receiveThread = new Thread(ReceiveLoop);
            _receiveThread.IsBackground = true;
            _receiveThread.Name = "SNMPLib trap receiver";
            _receiveThread.Start();
        }

        /// <summary>Sends the variable bindings as one SNMP v1 trap to the trap address.</summary>
        public void SendV1Trap(VbCollection vbList)
        {
            IPAddress target = IPAddress.Parse(GetSetting(SettingTrapAddress, "127.0.0.1"));
            int port = int.Parse(GetSetting(SettingTrapPort, "162"));

            SnmpV1TrapPacket packet = new SnmpV1TrapPacket(Community, Enterprise, IPAddress.Loopback, 6, 0,
                (uint)((DateTime.Now - _started).TotalMilliseconds / 10), vbList);
            byte[] data = packet.Encode();

            using (UdpClient sender = new UdpClient(AddressFamily.InterNetwork))
            {
                if (target.Equals(IPAddress.Broadcast))
                {
                    sender.EnableBroadcast = true;
                }
                sender.Send(data, data.Length, new IPEndPoint(target, port));
            }
        }

        private void ReceiveLoop()
        {
            while (true)
            {
                byte[] data;
                try
                {
                    IPEndPoint remote = new IPEndPoint(IPAddress.Any, 0);
                    data = _receiver.Receive(ref remote);
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                catch (SocketException)
                {
                    continue;
                }

                SnmpV1TrapPacket packet;
                try
                {
                    packet = SnmpV1TrapPacket.Decode(data);
                }
                catch (Exception)
                {
                    // not an SNMP v1 trap
                    continue;
                }

                CallbackDelegate cb = _callback;
                if (cb != null)
                {
                    cb(packet);
                }
            }
        }

        private static string GetSetting(string key, string defaultValue)
        {
            string value = null;
            try
            {
                value = ConfigurationManager.AppSettings[key];
            }
            catch (ConfigurationErrorsException)
            {
            }
            return String.IsNullOrEmpty(value) ? defaultValue : value;
        }
    }
}
