using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using CommLib;
using ConRemotObj;
using Microsoft.Office.Interop.Excel;
using XMLParser;
using Xunit;

namespace Programs.Tests
{
    public class TskDlvrTests : TaskTestBase
    {
        private const string TaskChannel = "SMB IT Console ServerToTaskClient Channel";
        private readonly List<List<string>> _received = new List<List<string>>();
        private IpcChannel _channel;
        private RomoteObjSvr _server;

        [Fact]
        public void ReportTask_WritesTheReportToItsFolderAndUpdatesTheLastRun()
        {
            string folder = Path.Combine(Path.GetTempPath(), "TskDlvrReport_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            Cleanup.Add(folder);
            TaskData task = AddTask("Report", TaskXMLParserConst.ActionType.GenerateAssetReport, folder);
            ExcelStandIn.Register();
            try
            {
                ProgramRunner.Run("TskDlvr.exe", task.GUID);
            }
            finally
            {
                ExcelStandIn.Unregister();
            }

            Assert.Single(Directory.GetFiles(folder, "AssetReport_*.xls*"));
            TaskData after = TaskSchedulerXMLFactory.GetTaskScheduleXMLMgr(CommDef.DBPath()).GetByBUID(task.GUID);
            Assert.Equal(DateTime.Today, after.LastRunTime.Date);
            Assert.Equal(TaskXMLParserConst.LastRunResult.OK, after.LastRunResult);
        }

        [Fact]
        public void OtherTask_IsForwardedToTheService()
        {
            HostService();
            TaskData task = AddTask("Deploy", TaskXMLParserConst.ActionType.DeployPolicy, "Policy A");

            ProgramRunner.Run("TskDlvr.exe", task.GUID);

            Assert.Single(_received);
            Assert.Equal(new List<string> { "TaskSchedulerTriger", task.GUID }, _received[0]);
        }

        [Fact]
        public void OtherTask_WithoutTheService_IsLoggedAsFailed()
        {
            TaskData task = AddTask("Deploy", TaskXMLParserConst.ActionType.DeployPolicy, "Policy A");

            ProgramRunner.Run("TskDlvr.exe", task.GUID);

            string log = LogText("TskDlvr.txt");
            string run = log.Substring(log.LastIndexOf("Task GUID: " + task.GUID));
            Assert.Contains("[Exception]", run);
            Assert.DoesNotContain("Deliver to ConSrv", run);
        }

        /// <summary>The service's side of the task channel: a RomoteObjSvr marshalled as "Server", as Service1 hosts it.</summary>
        private void HostService()
        {
            // Mono's IPC channel is a unix socket under /tmp; one left by a killed run would block the port
            File.Delete(Path.Combine("/tmp", TaskChannel));
            IDictionary props = new Hashtable();
            props["name"] = "ipc";
            props["portName"] = TaskChannel;
            BinaryServerFormatterSinkProvider receiver = new BinaryServerFormatterSinkProvider();
            receiver.TypeFilterLevel = System.Runtime.Serialization.Formatters.TypeFilterLevel.Full;
            _channel = new IpcChannel(props, new BinaryClientFormatterSinkProvider(), receiver);
            ChannelServices.RegisterChannel(_channel, false);
            _server = new RomoteObjSvr();
            RemotingServices.Marshal(_server, "Server");
            _server.ClientMessageReceived += (sender, e) => _received.Add(e.Message);
        }

        public override void Dispose()
        {
            if (_server != null)
            {
                RemotingServices.Disconnect(_server);
                ChannelServices.UnregisterChannel(_channel);
            }
            base.Dispose();
        }
    }
}
