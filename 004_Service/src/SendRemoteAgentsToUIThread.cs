using System;
using System.Collections.Generic;

using CommLib;
using LogMgr;

namespace WcfConsoleService
{
    // http://www.codeproject.com/Articles/21360/Invoke-and-BeginInvoke-for-Beginners

    /// <summary>
    /// thread object to send remote agents to the UI thread
    /// </summary>
    public class SendRemoteAgentsToUIThread
    {
        /// <summary>
        /// Dictionary of remote agents to send
        /// </summary>
        protected SortedDictionary<string, RemoteAgentInfo> _dic;

        /// <summary>
        /// The remote side receiving the agents dictionary
        /// </summary>
        protected SendAgentsDictionaryToUIByWorkItem myRemote;

        /// <summary>
        /// only for debug use, using the common console log
        /// </summary>
        protected Log _Log;

        /// <summary>
        /// SendRemoteAgentsToUIThread contructor
        /// </summary>
        /// <param name="dic">Dictionary of remote agents</param>
        /// <param name="_myRemote">Receiver of the agents dictionary</param>
        public SendRemoteAgentsToUIThread(SortedDictionary<string, RemoteAgentInfo> dic, SendAgentsDictionaryToUIByWorkItem _myRemote)
        {
            // The dictionary is kept by reference, unlike SendMessageToUIThread. The receiver
            // therefore sees any changes the caller makes before or during the send.
            _dic = dic;
            myRemote = _myRemote;
            _Log = new Log("ConSvc.txt", true);
        }

        /// <summary>
        /// method to send the agents dictionary to the UI side.
        /// </summary>
        public void doAction()
        {
            // Runs as a thread entry point, so exceptions, including a null receiver, are logged
            // and swallowed rather than ending the process.
            try
            {
                _Log.WriteLog(LogLevel.INFO, "[SendRemoteAgentsToUIThread] doAction() Start");
                myRemote.Invoke(_dic);
                _Log.WriteLog(LogLevel.INFO, "[SendRemoteAgentsToUIThread] doAction() End");
            }
            catch (Exception e)
            {
                _Log.WriteLog(LogLevel.ERROR, string.Format("[SendRemoteAgentsToUIThread] doAction() ExMsg: {0}, Stack: {1}",
                    e.Message, e.StackTrace));
            }
        }
    }
}
