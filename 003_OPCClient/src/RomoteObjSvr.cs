/*
 * Defines the remoting object a client calls into on the server side, plus the event argument
 * types it passes on. Each Send method raises one event, carrying a string list, an online notice
 * or a UI open/closed flag to local handlers. The latest string list is kept in RLS, which both
 * SendMessageToServer and the RemoObjString setter write. Handler exceptions are caught and
 * discarded.
 */
using System;
using System.Collections.Generic;

namespace ConRemotObj
{
    public class RomoteObjSvr : MarshalByRefObject
    {
        public RemoObj_String RLS;

        public RomoteObjSvr()
        {
            RLS = new RemoObj_String();
        }

        /// <summary>
        /// Null means no lease is created, so the object is not reclaimed while the process runs.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        public List<string> RemoObjString
        {
            set { RLS.StringList = value; }
        }

        public event EventHandler<MessageReceiveArg> ClientMessageReceived;
        public event EventHandler<UIOpenCloseReceiveArg> ClientOpenClosedReceive;
        public event EventHandler<EventArgs> ClientOnlineInfoReceived;

        public void SendMessageToServer(List<string> msg)
        {
            try
            {
                if (ClientMessageReceived != null)
                    ClientMessageReceived(this, new MessageReceiveArg(msg));
                // This runs only when every handler returns normally. If one throws, the catch
                // skips this step and RLS keeps its previous list.
                RLS.StringList = msg;
            }
            catch (Exception)
            {
            }
        }

        public void SendClientOnlineMessage()
        {
            try
            {
                if (ClientOnlineInfoReceived != null)
                    ClientOnlineInfoReceived(this, new EventArgs());
            }
            catch (Exception)
            {
            }
        }

        public void SendUIOpenCloseToServer(bool UIOpen)
        {
            try
            {
                if (ClientOpenClosedReceive != null)
                    ClientOpenClosedReceive(this, new UIOpenCloseReceiveArg(UIOpen));
            }
            catch (Exception)
            {
            }
        }
    }

    /// <summary>
    /// Marked serializable but not MarshalByRefObject, so remoting passes a copy rather than a
    /// reference.
    /// </summary>
    [Serializable]
    public class RemoObj_String
    {
        public List<String> StringList = new List<string>();

        public RemoObj_String()
        {
        }

        public RemoObj_String(List<string> s)
        {
            // Keeps the caller's list instance, not a copy of it.
            StringList = s;
        }
    }

    public class MessageReceiveArg : EventArgs
    {
        public List<string> Message { get; set; }

        public MessageReceiveArg(List<string> s)
        {
            Message = s;
        }
    }

    public class DictionaryReceiveArg : EventArgs
    {
        public SortedDictionary<string, CommLib.RemoteAgentInfo> AgentDictionary;

        public DictionaryReceiveArg(SortedDictionary<string, CommLib.RemoteAgentInfo> dictionary)
        {
            AgentDictionary = dictionary;
        }
    }

    public class UIOpenCloseReceiveArg : EventArgs
    {
        public bool UiOpen;

        public UIOpenCloseReceiveArg(bool UIOpen)
        {
            UiOpen = UIOpen;
        }
    }
}
