/*
 * Work item that sends a stored agent dictionary to the UI and then signals that the full status
 * list is complete. The constructor keeps the dictionary and two callbacks. doAction calls them in
 * a fixed order: the dictionary callback first, then a one-item GetAllAgentStatus_Done message.
 */
using System;
using LogMgr;
using CommLib;
using System.Collections.Generic;

namespace WcfConsoleService
{
    class SendToUIWorkItem
    {
        private SendAgentsDictionaryToUIByWorkItem notifyUIAgent;
        private SendMsgToUI notifyUIAfterDone;
        protected LogMgr.Log _log;

        /// <summary>
        /// Replaced by the constructor with the caller's dictionary, so this initial empty instance
        /// is discarded.
        /// </summary>
        SortedDictionary<string, RemoteAgentInfo> AgentDictionary = new SortedDictionary<string, RemoteAgentInfo>();

        public SendToUIWorkItem(SortedDictionary<string, RemoteAgentInfo> inAgentDictionary,
            SendAgentsDictionaryToUIByWorkItem notifyUIAgent, SendMsgToUI notifyUIAfterDone)
        {
            _log = new LogMgr.Log("ConSvcWorkItem.txt", true);
            _log.WriteLog(LogMgr.LogLevel.enumDEBUG, "SendToUIWorkItem - constructer");

            try
            {
                this.notifyUIAgent = notifyUIAgent;
                this.notifyUIAfterDone = notifyUIAfterDone;
                // Keeps a reference, not a copy, so changes the caller makes before doAction runs
                // are what get sent.
                AgentDictionary = inAgentDictionary;
            }
            catch (Exception ex)
            {
                _log.WriteLog(LogMgr.LogLevel.enumERROR, "SendToUIWorkItem - constructer:" + ex.Message);
            }
        }

        /// <summary>
        /// do action
        /// </summary>
        virtual public void doAction()
        {
            _log.WriteLog(LogMgr.LogLevel.enumDEBUG, "SendToUIWorkItem - doAction() send client list to UI");

            notifyUIAgent(AgentDictionary);

            _log.WriteLog(LogMgr.LogLevel.enumDEBUG, "SendToUIWorkItem - doAction() send Remote_GetAllAgentStatus_Done to UI");

            List<string> returnString = new List<string>();
            // Sent only after the dictionary callback returns, so the UI can treat it as the end
            // of the agent list.
            returnString.Add("GetAllAgentStatus_Done");
            notifyUIAfterDone(returnString);

            _log.WriteLog(LogMgr.LogLevel.enumDEBUG, "SendToUIWorkItem - doAction() end");
        }
    }
}
