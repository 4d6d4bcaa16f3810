using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Transactions;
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
            return Call(() => Channel.CmdA(cmds));
        }

        public List<string> CmdN(List<string> cmds)
        {
            return Call(() => Channel.CmdN(cmds));
        }

        public Stream FGet(List<string> cmds)
        {
            return Call(() => Channel.FGet(cmds));
        }

        public List<string> FSend(Stream data)
        {
            return Call(() => Channel.FSend(data));
        }

        /// <summary>
        /// Where Mono's WCF client differs from .NET's as the work items rely on it: it leaves an ambient transaction
        /// (Transaction.Current) on the thread that opens the channel, in which the General.db connections the work item
        /// opens afterwards would enlist and never commit: the caller's one is put back. An agent that does not listen
        /// fails with a SocketException where .NET gives EndpointNotFoundException (the work items' "offline").
        /// </summary>
        private static T Call<T>(Func<T> call)
        {
            Transaction current = Transaction.Current;
            try
            {
                return call();
            }
            catch (SocketException ex)
            {
                throw new EndpointNotFoundException(ex.Message, ex);
            }
            finally
            {
                Transaction.Current = current;
            }
        }
    }
}
