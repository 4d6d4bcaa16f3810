/*
 * Drains the pending task queue for one remote agent and turns each queued entry into a concrete
 * work item. doAction asks the queue manager whether the agent has tasks, then walks the entries.
 * For each entry it checks the agent is online, dispatches by category to a new thread, and then
 * deletes the entry's category from the queue. The threads are started but never joined, so
 * doAction returns while that work may still be running. Start and end markers go to the same log
 * file the other work items use.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.Threading;
using System.Collections.Generic;
using LogMgr;
using CommLib;
using XMLParser;

namespace WcfConsoleService
{
    internal class CheckQueueWorkItem
    {
        /// <summary>
        /// Supplies the UUID, IPv4 address and computer name passed to every dispatched work item.
        /// </summary>
        protected RemoteAgentInfo _agent;
        /// <summary>
        /// Forwarded unchanged to each work item it starts.
        /// </summary>
        protected String _AuthKey;
        /// <summary>
        /// Queried once per queue entry, not once per call, so an agent going offline mid-loop
        /// stops the remaining entries from being dispatched.
        /// </summary>
        protected IsAgentOnlineCallback myAgentOnlineCB;
        protected Log _Log = new Log("ConSvcWorkItem.txt", true);
        public CheckQueueWorkItem(String authKey, RemoteAgentInfo agent, IsAgentOnlineCallback onlineCB)
        {
            this._AuthKey = authKey;
            this._agent = agent;
            myAgentOnlineCB = onlineCB;
        }
        public virtual void doAction()
        {
            #region Log
            // Logging failures at start and end are swallowed so they cannot stop the queue from
            // being processed.
            try
            {
                _Log.WriteLog(LogLevel.DEBUG, String.Format("CheckTaskQueue({0}) doAction() Start", this._agent.UUID));
            }
            catch
            {
            }
            #endregion Log

            #region query
            try
            {
                // Any exception from here to the end of the loop is caught by the outer handler.
                // That abandons the remaining entries, which are left undeleted in the queue.
                ITaskQueueMgr mgr = TaskQueueFactory.GetTaskQueueMgr(CommDef.DBPath());
                if (mgr.IsTaskExist(this._agent.UUID))
                {
                    _Log.WriteLog(LogLevel.DEBUG, String.Format("CheckTaskQueue({0}) Task Exist", this._agent.UUID));

                    List<TaskQueueEntry> list = mgr.Get(this._agent.UUID);
                    _Log.WriteLog(LogLevel.DEBUG, String.Format("CheckTaskQueue({0}) List.count = {1}", this._agent.UUID, list.Count));
                    foreach (TaskQueueEntry item in list)
                    {
                        // An entry for an offline agent is neither run nor deleted, so it stays
                        // queued for a later check.
                        if (this.myAgentOnlineCB.Invoke(this._agent.UUID))
                        {
                            // The category is captured before dispatch so the Delete call after
                            // the branches uses the same value.
                            TaskQueueCategory mycategory = item.Category;
                            _Log.WriteLog(LogLevel.DEBUG, String.Format("Item.catagory = {0}", item.Category.ToString()));
                            _Log.WriteLog(LogLevel.DEBUG, String.Format("Item.task = {0}", item.Task.ToString()));
                            if (item.Category == TaskQueueCategory.EMAIL)
                            {
                                _Log.WriteLog(LogLevel.DEBUG, String.Format("CheckTaskQueue({0}) EMail Task", this._agent.UUID));
                                for (int i = 0; i < item.Argument.Count; i++)
                                {
                                    _Log.WriteLog(LogLevel.DEBUG, String.Format("CheckTaskQueue({0}) EMail Task Argument[{1}]: {2}", this._agent.UUID, i, item.Argument[i]));
                                }
                                // The command is sent to a one-address list holding the agent's
                                // IPv4 address, and the queued arguments are passed through as
                                // they are.
                                WcfFunc_CmdA wfc = new WcfFunc_CmdA(new List<string>() { this._agent.IPv4Address }, this._AuthKey, this._agent.UUID, this._agent.ComputerName, "Remote_ChangeEmailSetting", item.Argument, null, null);
                                Thread wfcth = new Thread(new ThreadStart(wfc.doAction));
                                wfcth.Start();
                            }
                            else if (item.Category == TaskQueueCategory.POLICY)
                            {
                                if (item.Task == TaskQueueItem.POLICY_DEPLOYED)
                                {
                                    _Log.WriteLog(LogLevel.DEBUG, String.Format("CheckTaskQueue({0}) DepolyPolicy Task", this._agent.UUID));
                                    for (int i = 0; i < item.Argument.Count; i++)
                                    {
                                        _Log.WriteLog(LogLevel.DEBUG, String.Format("CheckTaskQueue({0}) DepolyPolicy Task Argument[{1}]: {2}", this._agent.UUID, i, item.Argument[i]));
                                    }
                                    // The first queued argument, when present, is the logon user
                                    // name; with no arguments an empty string is passed.
                                    String logonUsername = String.Empty;
                                    if (item.Argument.Count > 0)
                                    {
                                        logonUsername = item.Argument[0];
                                    }
                                    // Each dispatched work item gets its own thread; this one is
                                    // started and not awaited.
                                    DeploySystemProfilePolicyWorkItem depolyproPolicyWorkItem = new DeploySystemProfilePolicyWorkItem(this._agent.UUID, this._agent.IPv4Address, this._AuthKey, this._agent.ComputerName, null, logonUsername);
                                    System.Threading.Thread th = new System.Threading.Thread(new System.Threading.ThreadStart(depolyproPolicyWorkItem.doAction));
                                    th.Start();
                                }
                                else if (item.Task == TaskQueueItem.POLICY_ROLLBACK)
                                {
                                    _Log.WriteLog(LogLevel.DEBUG, String.Format("CheckTaskQueue({0}) Rollback Task", this._agent.UUID));
                                    // Rollback needs no arguments from the queue entry.
                                    RollBackPolicyWorkItem rPolicy = new RollBackPolicyWorkItem(this._agent.UUID, this._agent.IPv4Address, this._AuthKey, this._agent.ComputerName, null);
                                    System.Threading.Thread th = new System.Threading.Thread(new System.Threading.ThreadStart(rPolicy.doAction));
                                    th.Start();
                                }
                            }
                            else if (item.Category == TaskQueueCategory.SOFTWAREPKG)
                            {
                                // A SOFTWAREPKG entry whose task matches neither test below starts
                                // nothing, but is still deleted after the branches.
                                if (item.Task == TaskQueueItem.SOFTWAREPKG_DEPLOYED)
                                {
                                    _Log.WriteLog(LogLevel.DEBUG, String.Format("CheckTaskQueue({0}) DeploySoftware Task", this._agent.UUID));
                                    for (int i = 0; i < item.Argument.Count; i++)
                                    {
                                        _Log.WriteLog(LogLevel.DEBUG, String.Format("CheckTaskQueue({0}) DeploySoftware Task Argument[{1}]: {2}", this._agent.UUID, i, item.Argument[i]));
                                    }
                                    string logonUsername = String.Empty;
                                    if (item.Argument.Count > 0)
                                    {
                                        _Log.WriteLog(LogLevel.DEBUG, String.Format("CheckTaskQueue({0}) ", item.Argument.Count));
                                        // Every argument is logged again before the first one is
                                        // taken as the logon user name.
                                        foreach (string s1 in item.Argument)
                                                {
                                                    _Log.WriteLog(LogLevel.DEBUG, String.Format("item {0}", s1.ToString()));
                                                }
                                        logonUsername = item.Argument[0];
                                    }
                                    DeploySoftwarePackageWorkItem depolydepolyPackageWorkItem = new DeploySoftwarePackageWorkItem(this._agent.UUID, this._agent.IPv4Address, this._AuthKey, this._agent.ComputerName, null, logonUsername);
                                    System.Threading.Thread th = new System.Threading.Thread(new System.Threading.ThreadStart(depolydepolyPackageWorkItem.doAction));
                                    th.Start();
                                }
                                else if (item.Task == TaskQueueItem.POLICY_ROLLBACK)
                                {
                                    // A rollback entry in this category starts the same
                                    // RollBackPolicyWorkItem as the policy branch does.
                                    _Log.WriteLog(LogLevel.DEBUG, String.Format("CheckTaskQueue({0}) Rollback Task", this._agent.UUID));
                                    RollBackPolicyWorkItem rPolicy = new RollBackPolicyWorkItem(this._agent.UUID, this._agent.IPv4Address, this._AuthKey, this._agent.ComputerName, null);
                                    System.Threading.Thread th = new System.Threading.Thread(new System.Threading.ThreadStart(rPolicy.doAction));
                                    th.Start();
                                }
                            }
                            else if (item.Category == TaskQueueCategory.SWIGNORE_SN)
                            {
                                _Log.WriteLog(LogLevel.DEBUG, String.Format("CheckTaskQueue({0}) SoftwareLicenseKey Task", this._agent.UUID));
                                for (int i = 0; i < item.Argument.Count; i++)
                                {
                                    _Log.WriteLog(LogLevel.DEBUG, String.Format("CheckTaskQueue({0}) SoftwareLicenseKey Task Argument[{1}]: {2}", this._agent.UUID, i, item.Argument[i]));
                                }

                                // The copy leaves item.Argument untouched while two values are
                                // appended. For example, two queued arguments become four: both
                                // arguments, a 14-digit invariant-culture timestamp, then the
                                // agent UUID.
                                List<string> paramlit = new List<string>(item.Argument);
                                paramlit.Add(System.DateTime.Now.ToString("yyyyMMddHHmmss", System.Globalization.DateTimeFormatInfo.InvariantInfo));
                                paramlit.Add(this._agent.UUID);
                                DeploySWLicKey wfc = new DeploySWLicKey(this._agent.UUID, this._agent.IPv4Address, this._AuthKey, this._agent.ComputerName, paramlit, null);

                                Thread wfcth = new Thread(new ThreadStart(wfc.doAction));
                                wfcth.Start();
                            }
                            else if (item.Category == TaskQueueCategory.WALLPAPER)
                            {
                                _Log.WriteLog(LogLevel.DEBUG, String.Format("CheckTaskQueue({0}) Wallpaper Task", this._agent.UUID));
                                for (int i = 0; i < item.Argument.Count; i++)
                                {
                                    _Log.WriteLog(LogLevel.DEBUG, String.Format("CheckTaskQueue({0}) Wallpaper Task Argument[{1}]: {2}", this._agent.UUID, i, item.Argument[i]));
                                }
                                // The first argument is taken as the wallpaper file; an empty
                                // string is used when none was queued.
                                String wallpaperfile = String.Empty;
                                if (item.Argument.Count > 0)
                                {
                                    wallpaperfile = item.Argument[0];
                                }
                                _Log.WriteLog(LogLevel.DEBUG, String.Format("CheckTaskQueue({0}) Wallpaper Task - File: {1}", this._agent.UUID, wallpaperfile));
                                ApplyWallpaperWorkItem depolydepolyPackageWorkItem = new ApplyWallpaperWorkItem(this._agent.UUID, this._agent.IPv4Address, this._AuthKey, this._agent.ComputerName, null, wallpaperfile);
                                System.Threading.Thread th = new System.Threading.Thread(new System.Threading.ThreadStart(depolydepolyPackageWorkItem.doAction));
                                th.Start();
                            }
                            else if (item.Category == TaskQueueCategory.RENAMEAGENT)
                            {
                                _Log.WriteLog(LogLevel.DEBUG, String.Format("CheckTaskQueue({0}) RenameAgent Task", this._agent.UUID));
                                for (int i = 0; i < item.Argument.Count; i++)
                                {
                                    _Log.WriteLog(LogLevel.DEBUG, String.Format("CheckTaskQueue({0}) RenameAgent Task Argument[{1}]: {2}", this._agent.UUID, i, item.Argument[i]));
                                }
                                List<string> iplist = new List<string>();
                                iplist.Add(this._agent.IPv4Address);
                                // Failures while building or starting the rename command are
                                // caught and logged here. The loop then goes on and the entry is
                                // still deleted.
                                try
                                {
                                    WcfFunc_CmdA wfc = new WcfFunc_CmdA(iplist, this._AuthKey, this._agent.UUID, this._agent.ComputerName, "AgentRename", item.Argument, null, null);
                                    Thread wfcth = new Thread(new ThreadStart(wfc.doAction));
                                    wfcth.Start();
                                }
                                catch (Exception ex)
                                {
                                    _Log.WriteLog(LogLevel.ERROR, String.Format("Remote_AgentRename - ExMsg: {0}, Stack: {1}", ex.Message, ex.StackTrace));
                                }
                            }
                            else if (item.Category == TaskQueueCategory.ASSET)
                            {
                                _Log.WriteLog(LogLevel.DEBUG, String.Format("CheckTaskQueue({0}) Save Asset Task", this._agent.UUID));
                                List<string> iplist = new List<string>();
                                iplist.Add(this._agent.IPv4Address);
                                // The queued arguments are ignored for this category; the command
                                // always receives a one-entry list with a fixed key.
                                List<string> param = new List<string>();
                                param.Add("Remote_AgentSaveAssetChange_Offline");
                                WcfFunc_CmdA wfc = new WcfFunc_CmdA(iplist, this._AuthKey, this._agent.UUID, this._agent.ComputerName, "AgentSaveAssetChange", param, null, null);
                                Thread wfcth = new Thread(new ThreadStart(wfc.doAction));
                                wfcth.Start();
                            }
                            // Delete is called with the agent UUID and the captured category, not
                            // with the entry itself. It runs right after the thread starts, not
                            // after the work finishes. Categories that match no branch above are
                            // deleted too.
                            mgr.Delete(this._agent.UUID, mycategory);
                        }
                    }
                }
                else
                {
                    _Log.WriteLog(LogLevel.DEBUG, String.Format("CheckTaskQueue({0}) NoTask", this._agent.UUID));
                }
            }
            catch (Exception ex)
            {
                _Log.WriteLog(LogLevel.ERROR, String.Format("Msg: {0}, Stack: {1}", ex.Message, ex.StackTrace));
            }
            #endregion query

            #region Log
            try
            {
                _Log.WriteLog(LogLevel.DEBUG, String.Format("CheckTaskQueue({0}) doAction() End", this._agent.UUID));
            }
            catch
            {
            }
            #endregion Log
        }
    }
}
