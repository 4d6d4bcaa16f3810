using System.Collections.Generic;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Channels;
using CAComm;

namespace WcfConsoleService
{
    /// <summary>
    /// The console's client proxy of an agent's WCF service (CAComm.IConsoleRemoteFunc), built by the work items
    /// with their binding and the agent's endpoint address.
    /// </summary>
    public class ConsoleRemoteFunc : ClientBase<IConsoleRemoteFunc>, IConsoleRemoteFunc
    {
        public ConsoleRemoteFunc(Binding binding, EndpointAddress remoteAddress)
            : base(binding, remoteAddress)
        {
        }

        public List<string> CmdA(List<string> cmds)
        {
            return Channel.CmdA(cmds);
        }

        public List<string> CmdN(List<string> cmds)
        {
            return Channel.CmdN(cmds);
        }

        public Stream FGet(List<string> cmds)
        {
            return Channel.FGet(cmds);
        }

        public List<string> FSend(Stream data)
        {
            return Channel.FSend(data);
        }
    }
}
