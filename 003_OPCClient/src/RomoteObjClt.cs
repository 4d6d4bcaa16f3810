/*
 * Forwards data pushed through remoting to local subscribers: each SendMessageToClient overload
 * raises its matching event with the payload wrapped in an argument object. Any exception from a
 * handler is caught and discarded, so the caller never sees it.
 */
using System;
using System.Collections.Generic;

namespace ConRemotObj
{
    public class RomoteObjClt:MarshalByRefObject
    {
        /// <summary>
        /// Returning null gives this remoted object an unlimited lifetime instead of a lease that
        /// could expire.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
        public event EventHandler<MessageReceiveArg> ServerMessageReceived;

        public event EventHandler<DictionaryReceiveArg> ServerMessageDictionaryReceived;

        public void SendMessageToClient( List<string> s)
        {
            try
            {
                if (ServerMessageReceived != null)
                    ServerMessageReceived(this, new MessageReceiveArg(s));
            }
            catch (Exception)
            {
            }
        }

        public void SendMessageToClient(SortedDictionary<String, CommLib.RemoteAgentInfo> AgentDictionary)
        {
            try
            {
                if (ServerMessageDictionaryReceived != null)
                    ServerMessageDictionaryReceived(this, new DictionaryReceiveArg(AgentDictionary));
            }
            catch (Exception)
            {
            }
        }
    }
}
