using System.Collections.Generic;
using System.IO;
using System.ServiceModel;

namespace CAComm
{
    /// <summary>
    /// The agent's WCF service contract, hosted by each agent at net.tcp://{agent}:{WcfBasicFunc._Port}/{WcfBasicFunc._AddURI}
    /// and called by the console. Every text is encrypted with WcfBasicFunc.EncryptTxt; the first one is a WcfCmd command.
    /// </summary>
    [ServiceContract(Namespace = "CAComm")]
    public interface IConsoleRemoteFunc
    {
        /// <summary>A command of a paired console: its texts are keyed with the console's auth key.</summary>
        [OperationContract]
        List<string> CmdA(List<string> cmds);

        /// <summary>A command before pairing (checks, pairing): its texts are keyed with the agent's UUID.</summary>
        [OperationContract]
        List<string> CmdN(List<string> cmds);

        /// <summary>Gets a file (e.g. the asset XML) from the agent.</summary>
        [OperationContract]
        Stream FGet(List<string> cmds);

        /// <summary>Sends the file announced by the last _CMD_SetFile command to the agent.</summary>
        [OperationContract]
        List<string> FSend(Stream data);
    }
}
