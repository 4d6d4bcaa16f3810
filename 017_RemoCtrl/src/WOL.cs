using System;
using System.Net.Sockets;
using System.Net;
using System.Configuration;
using LogMgr;

namespace RemoCtrl
{
    public class WOL
    {
        /// <summary>
        /// Sends one Wake-on-LAN magic packet for the MAC address and returns true once it is sent.
        /// Any parse or network error is logged and gives false.
        /// </summary>
        public static bool Wake(string _macAddress)
        {
            WriteLog(LogLevel.Debug, "Wake(), MAC:" + _macAddress);
            bool result = false;
            try
            {
                // WOL - Wake On LAN
                UdpClient client = new UdpClient();
                // WOL packet contains a 6-bytes header and 16 times a 6-bytes sequence containing the MAC address.

                Byte[] datagram = new byte[102];

                // Parse mac address into mac array.
                // Dash delimited? and remove them
                string[] mac = null;
                if (_macAddress.Contains("-") || _macAddress.Contains(":"))
                {
                    WriteLog(LogLevel.Debug, "Wake(), MAC address contains - or :");
                    if (_macAddress.Contains("-"))
                        mac = _macAddress.Split('-');
                    else
                        mac = _macAddress.Split(':');
                }
                else
                {
                    WriteLog(LogLevel.Debug, "Wake(), MAC address does not contain - or :");
                    // Dashes are inserted from the right so earlier positions do not shift:
                    // "001122334455" becomes "00-11-22-33-44-55". A string shorter than 10
                    // characters makes Insert throw.
                    _macAddress = _macAddress.Insert(10, "-");
                    _macAddress = _macAddress.Insert(8, "-");
                    _macAddress = _macAddress.Insert(6, "-");
                    _macAddress = _macAddress.Insert(4, "-");
                    _macAddress = _macAddress.Insert(2, "-");
                    mac = _macAddress.Split('-');
                }
                // WOL packet begins with 6 0xFF
                int i;
                for (i = 0; i < 6; i++)
                {
                    datagram[i] = 0xFF;
                }

                // Body of magic packet contains 16 repetitions of IEEE address
                int j;
                int rep;
                int k = 6;
                for (rep = 0; rep < 16; rep++)
                {

                    for (j = 0; j < 6; j++)
                    {
                        // Each repetition starts 6 bytes further on. For example, rep 2 and j 3
                        // write index 6 + 12 + 3 = 21, and rep 15 with j 5 fills the last byte,
                        // 101. Fewer than six MAC parts throw and the wake fails.
                        datagram[k + rep * 6 + j] = (byte)Convert.ToInt32(mac[j], 16);
                    }
                }


                // WOL packet is sent over UDP 255.255.255.255:7(Discard), unless the WOLAddress/WOLPort appSettings name another end point
                string szAddress = ConfigurationManager.AppSettings["WOLAddress"];
                // A missing setting falls back to the broadcast address or port 7. A setting that
                // is present but malformed throws, and the wake fails.
                string szPort = ConfigurationManager.AppSettings["WOLPort"];
                client.Connect(szAddress == null ? IPAddress.Broadcast : IPAddress.Parse(szAddress), szPort == null ? 7 : int.Parse(szPort));

                // Send WOL packet
                client.Send(datagram, datagram.Length);

                client.Close();
                result = true;
                WriteLog(LogLevel.Debug, "Wake() done");
            }
            catch (Exception e)
            {
                WriteLog(LogLevel.Error, "Wake() Exception:" + e.Message);
            }

            return result;
        }

        /// <summary>
        /// A new Log on RemoCtrl.txt is created for every message.
        /// </summary>
        private static void WriteLog(LogMgr.LogLevel lvl, string szLog)
        {
            LogMgr.Log lg = new Log("RemoCtrl.txt", true);
            lg.WriteLog(lvl, szLog);
        }
    }
}
