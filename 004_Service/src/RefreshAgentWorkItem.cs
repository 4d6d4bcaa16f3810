using System;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.Threading;
using XMLParser;
using LogMgr;
using CommLib;
using dBAccess;

namespace WcfConsoleService
{
    /// <summary>
    /// Refreshes one agent by pinging it first and, only if it then counts as online, starting an
    /// asset fetch. The ping runs on a thread that is joined, so the online check sees whatever the
    /// ping reported. The asset thread is started without waiting. For an offline agent the UI is
    /// told the refresh is finished directly.
    /// </summary>
    internal class RefreshAgentWorkItem : WorkItemBasic
    {
        protected UpdateOnlineStatusCallback myUpdateOnlineStatusCallback;
        protected UpdateUIOnlineStatusCallback mySendAgentsToUIByWorkItem;
        protected IsAgentOnlineCallback myIsAgentOnlineCallback;
        protected String ComputerName;
        public RefreshAgentWorkItem(String strUUID, String strIP, String authkey, String strComputerName, SendMsgToUI sendToUI, UpdateOnlineStatusCallback updateOnlineCallback, UpdateUIOnlineStatusCallback updateAgentToUI, IsAgentOnlineCallback isAgentOnlineCallback) : base(strUUID, strIP, authkey,  sendToUI)
        {
            this.ComputerName = strComputerName;
            this.myUpdateOnlineStatusCallback = updateOnlineCallback;
            this.mySendAgentsToUIByWorkItem = updateAgentToUI;
            this.myIsAgentOnlineCallback = isAgentOnlineCallback;
        }
        public override void doAction()
        {
            this._log.WriteLog(LogLevel.DEBUG, "RefreshAgentWorkItem - doAction() Start");
            try
            {
                // The ping work item gets both status callbacks so it can report the agent's state
                // before the online check below.
                WCFPingWorkItem wfc = new WCFPingWorkItem(this.UUID, this.AgentIPAddress, this.AuthKey, this.ComputerName, this.myRemote, this.myUpdateOnlineStatusCallback, this.mySendAgentsToUIByWorkItem);
                Thread wfcth = new Thread(new ThreadStart(wfc.doAction));
                wfcth.Start();
                // Join blocks until the ping finishes; without it the online check could run
                // before the ping has reported anything.
                wfcth.Join();
                bool IsOnline = false;
                // With no callback supplied, the agent is treated as offline and no asset fetch is
                // attempted.
                if (this.myIsAgentOnlineCallback != null)
                    IsOnline = this.myIsAgentOnlineCallback.Invoke(this.UUID);
                if (IsOnline)
                {
                    this._log.WriteLog(LogLevel.DEBUG, String.Format("RefreshAgentWorkItem - doAction() UUID: {0} is online, try to get asset", this.UUID));
                    // No AgentRefreshDone message is sent on this path from here; the asset thread
                    // is started and not awaited.
                    GetAssetWorkItem Asset = new GetAssetWorkItem(this.UUID, this.AgentIPAddress, this.AuthKey, this.ComputerName, this.myRemote, this.myUpdateOnlineStatusCallback, this.mySendAgentsToUIByWorkItem);
                    Thread thAsset = new Thread(new ThreadStart(Asset.doAction));
                    thAsset.Start();
                }
                else
                {
                    this._log.WriteLog(LogLevel.DEBUG, String.Format("RefreshAgentWorkItem - doAction() UUID: {0} is NOT online, DON'T get asset", this.UUID));
                    // The two-entry message carries the fixed key and then the agent UUID.
                    System.Collections.Generic.List<string> MsgForUpdateGUI = new System.Collections.Generic.List<string>();
                    MsgForUpdateGUI.Add("AgentRefreshDone");
                    MsgForUpdateGUI.Add(this.UUID);
                    myRemote(MsgForUpdateGUI);
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged at DEBUG level, not ERROR, and the End marker below is
                // still written.
                _log.WriteLog(LogLevel.DEBUG, String.Format("RefreshAgentWorkItem - doAction() ex: {0}, Stack: {1}", ex.Message, ex.StackTrace));
            }

            this._log.WriteLog(LogLevel.DEBUG, "RefreshAgentWorkItem - doAction() End");
        }
    }
}
