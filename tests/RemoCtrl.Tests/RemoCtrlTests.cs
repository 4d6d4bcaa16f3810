using System;
using System.Linq;
using System.Management;
using System.Net;
using System.Net.Sockets;
using PowerNative;
using RemoCtrl;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RemoCtrl.Tests
{
    public class WOLTests
    {
        [Fact]
        public void WakeSendsTheMagicPacketToTheConfiguredEndPoint()
        {
            using (UdpClient listener = new UdpClient(new IPEndPoint(IPAddress.Loopback, 40009)))
            {
                listener.Client.ReceiveTimeout = 5000;

                Assert.True(WOL.Wake("00:1E:4F:8A:7C:21"));

                IPEndPoint from = null;
                byte[] packet = listener.Receive(ref from);
                Assert.Equal(102, packet.Length);
                Assert.All(packet.Take(6), b => Assert.Equal(0xFF, b));
                byte[] mac = { 0x00, 0x1E, 0x4F, 0x8A, 0x7C, 0x21 };
                for (int rep = 0; rep < 16; rep++)
                {
                    Assert.Equal(mac, packet.Skip(6 + rep * 6).Take(6).ToArray());
                }
            }
        }

        [Fact]
        public void MalformedMacReturnsFalse()
        {
            Assert.False(WOL.Wake("00-1E-4F"));
            Assert.False(WOL.Wake("001E4F8A7CZZ"));
        }
    }

    public class SystemCtrlTests
    {
        [Fact]
        public void SleepAndHibernateReachSetSuspendState()
        {
            PowerStandInLog.Clear();

            Assert.True(SystemCtrl.Sleep());
            Assert.True(SystemCtrl.Hibernate());

            Assert.Equal("SetSuspendState(hibernate=0, forceCritical=1, disableWakeEvent=1)\n" +
                         "SetSuspendState(hibernate=1, forceCritical=1, disableWakeEvent=1)\n", PowerStandInLog.Read());
        }

        [Fact]
        public void RestartAndShutDownReachWin32Shutdown()
        {
            ManagementEventWatcher watcher = new ManagementEventWatcher(new WqlEventQuery("select * from Win32_ComputerShutdownEvent"));
            watcher.Options.Timeout = TimeSpan.FromSeconds(5);

            Assert.True(SystemCtrl.Restart());
            Assert.Equal(6, Convert.ToInt32(watcher.WaitForNextEvent()["Flags"]));   // forced reboot
            Assert.True(SystemCtrl.ShutDown());
            Assert.Equal(12, Convert.ToInt32(watcher.WaitForNextEvent()["Flags"]));  // forced power off
        }
    }
}
