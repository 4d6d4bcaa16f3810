/*
 * Sends one remote command, chosen by name, to one or more agents over a WCF console connection,
 * then records the outcome on the server side. The constructor stores the target IPs, the command
 * name, its argument list and a callback for dropping a deleted agent. doAction takes a named
 * mutex and, for each IP, calls ChangeIP and the base doAction. It then sends an encrypted string
 * list through _console.CmdA and decrypts the first reply into strReturn. Depending on the
 * command, it writes a logbook entry, rebuilds the agent's asset tables from an XML file, deletes
 * the agent's records, or notifies myRemote, and after releasing the mutex it may send one final
 * notice for an online asset save.
 */
using System;
using System.ServiceModel;
using System.Threading;
using CommLib;
using dBAccess;
using System.Collections.Generic;
using CAComm;
using WcfBase;
using XMLParser;
using AssColEng;
using System.IO;

namespace WcfConsoleService
{
    /// <summary>
    /// Work item that carries one command name and its arguments. All the work happens in doAction,
    /// which relies on inherited members such as _console, _log, strReturn, AuthKey, UUID,
    /// myRemote, ChangeIP and StrWCFWorkItemMutex.
    /// </summary>
    class WcfFunc_CmdA : WorkItemBasic
    {
        /// <summary>
        /// Command arguments, whose meaning depends on _cmd. For ChangePassword element 0 is the
        /// encryption key, for Remote_ChangeEmailSetting elements 0 to 3 are sent as settings, for
        /// AgentRename element 0 is the new name, and for AgentSaveAssetChange element 0 chooses
        /// the online path.
        /// </summary>
        private List<string> _list;

        /// <summary>
        /// Target addresses. The same command is sent to each in list order, and each address has
        /// its own error handling, so one failure does not stop the others.
        /// </summary>
        private List<string> _IPs;
        /// <summary>
        /// Invoked with the UUID after a successful Remote_AgentDelete, once the agent's database
        /// rows are gone. It may be null, and that is checked before the call.
        /// </summary>
        private DeleteAgentInDictionaryCallBack deleteAgentCB;

        /// <summary>
        /// Name used in log lines and in every logbook entry. For AgentRename it still holds the
        /// name before the change, so the entry records the old name here.
        /// </summary>
        protected string ComputerName { get; set; }

        /// <summary>
        /// Compared with exact, case-sensitive string.Equals against fixed names. A value that
        /// matches none sends nothing, but ChangeIP, base.doAction and _console.Close still run for
        /// each IP.
        /// </summary>
        private string _cmd = string.Empty;

        /// <summary>
        /// Passes uuid, authkey and sendToUI to the base with an empty second argument. info and
        /// IPs are kept as the caller's list objects, so changes the caller makes before doAction
        /// runs are seen by it.
        /// </summary>
        public WcfFunc_CmdA(List<string> IPs, string authkey, string uuid, string strComputerName, string cmd, List<string> info, SendMsgToUI sendToUI, DeleteAgentInDictionaryCallBack mydeleteCB)
            : base(uuid, string.Empty, authkey, sendToUI)
        {
            _list = info;
            _IPs = IPs;
            _cmd = cmd;
            deleteAgentCB = mydeleteCB;
            ComputerName = strComputerName;
        }

        /// <summary>
        /// Runs the stored command against every IP while holding the named mutex. Only one holder
        /// of StrWCFWorkItemMutex is inside the loop at a time, and because the mutex is named,
        /// this holds across processes too. Every exception is caught and logged, either per IP or
        /// in the outer catch, so this method never throws to its caller.
        /// </summary>
        override public void doAction()
        {
            try
            {
                _log.WriteLog(LogMgr.LogLevel.INFO, string.Format("WcfFunc_CmdA - doAction() Start UUID: {0}, ComputerName: {1}", UUID, ComputerName));
                _log.WriteLog(LogMgr.LogLevel.INFO, string.Format("WcfFunc_CmdA - doAction() MutexString: {0}", StrWCFWorkItemMutex));
                // The mutex is created without initial ownership and is disposed at the end of the
                // using block, after ReleaseMutex has run in the finally below.
                using (Mutex mutex = new Mutex(false, StrWCFWorkItemMutex))
                {
                    // Waits with no timeout, so this thread blocks for as long as another holder
                    // keeps the mutex.
                    mutex.WaitOne();
                    try
                    {
                        List<string> allResponse = new List<string>();
                        // Each iteration has its own try, so a failure on one IP is logged and the
                        // next IP is still tried. strReturn is not reset between IPs, and it keeps
                        // the value from the last send that reached decryption or the "Fail"
                        // assignment.
                        foreach (string ip in _IPs)
                        {
                            try
                            {
                                // ChangeIP and base.doAction run before any _console call in this
                                // iteration. _console.Close at the end of the try closes what the
                                // branch used.
                                ChangeIP(ip);

                                base.doAction();

                                // All branches build the request the same way: element 0 is the
                                // encrypted command code, followed by any encrypted arguments. The
                                // first element of the reply is then decrypted and compared with
                                // "Fail" or "OK".
                                if (_cmd.Equals("ChangePassword"))
                                {
                                    _log.WriteLog(LogMgr.LogLevel.INFO, "[WorkItem] WcfFunc_CmdA() - Remote_ChangePassword start");

                                    List<string> enText = new List<string>();

                                    // In this branch _list[0] is the key for both the request and
                                    // the reply, and AuthKey travels as the encrypted payload. An
                                    // empty _list throws at this line, before anything is sent,
                                    // and the per-IP catch logs it.
                                    enText.Add(WcfBasicFunc.EncryptTxt(WcfCmd._CMD_ChangeAuthenticationKey, _list[0]));
                                    enText.Add(WcfBasicFunc.EncryptTxt(AuthKey, _list[0]));

                                    List<string> responseStrings = new List<string>();

                                    responseStrings = _console.CmdA(enText);
                                    // strReturn is set to "Fail" before the reply is checked, so
                                    // an empty reply list counts as failure. The outcome is only
                                    // logged in this branch.
                                    strReturn = "Fail";
                                    if (responseStrings.Count > 0)
                                    {
                                        strReturn = WcfBasicFunc.DecryptTxt(responseStrings[0], _list[0]);
                                    }

                                    if (strReturn.Equals("Fail"))
                                    {
                                        _log.WriteLog(LogMgr.LogLevel.INFO, "[WorkItem] WcfFunc_CmdA() - Remote_ChangePassword Fail");
                                    }
                                    else
                                    {
                                        _log.WriteLog(LogMgr.LogLevel.INFO, "[WorkItem] WcfFunc_CmdA() - Remote_ChangePassword OK");
                                    } 
                                }
                                else if (_cmd.Equals("Remote_ChangeEmailSetting"))
                                {
                                    _log.WriteLog(LogMgr.LogLevel.INFO, "[WorkItem] WcfFunc_CmdA() - Remote_ChangeEmailSetting start");

                                    List<string> enText = new List<string>();

                                    // Sends the command code and four settings from _list[0] to
                                    // _list[3], each encrypted with AuthKey. If _list has fewer
                                    // than four elements, the indexer throws before CmdA is
                                    // called, and the per-IP catch logs it.
                                    enText.Add(WcfBasicFunc.EncryptTxt(WcfCmd._CMD_ChangeEmailSetting, AuthKey));
                                    enText.Add(WcfBasicFunc.EncryptTxt(_list[0], AuthKey));
                                    enText.Add(WcfBasicFunc.EncryptTxt(_list[1], AuthKey));
                                    enText.Add(WcfBasicFunc.EncryptTxt(_list[2], AuthKey));
                                    enText.Add(WcfBasicFunc.EncryptTxt(_list[3], AuthKey));

                                    List<string> responseStrings = new List<string>();

                                    responseStrings = _console.CmdA(enText);
                                    // Any decrypted reply other than "Fail" is logged as OK, which
                                    // is the same test as in ChangePassword.
                                    strReturn = "Fail";
                                    if (responseStrings.Count > 0)
                                    {
                                        strReturn = WcfBasicFunc.DecryptTxt(responseStrings[0], AuthKey);
                                    }

                                    if (strReturn.Equals("Fail"))
                                    {
                                        _log.WriteLog(LogMgr.LogLevel.INFO, "[WorkItem] WcfFunc_CmdA() - Remote_ChangeEmailSetting Fail");
                                    }
                                    else
                                    {
                                        _log.WriteLog(LogMgr.LogLevel.INFO, "[WorkItem] WcfFunc_CmdA() - Remote_ChangeEmailSetting OK");
                                    } 
                                }
                                else if (_cmd.Equals("AgentSaveAssetChange"))
                                {
                                    _log.WriteLog(LogMgr.LogLevel.INFO, "[WorkItem] WcfFunc_CmdA() - Remote_AgentSaveAssetChange start");

                                    List<string> enText = new List<string>();

                                    // Sends only the command code; the agent's reply decides
                                    // whether the server-side refresh below runs.
                                    enText.Add(WcfBasicFunc.EncryptTxt(WcfCmd._CMD_SaveAsset, AuthKey));

                                    List<string> responseStrings = new List<string>();

                                    responseStrings = _console.CmdA(enText);
                                    strReturn = "Fail";
                                    if (responseStrings.Count > 0)
                                    {
                                        strReturn = WcfBasicFunc.DecryptTxt(responseStrings[0], AuthKey);
                                    }

                                    if (strReturn.Equals("Fail"))
                                    {
                                        _log.WriteLog(LogMgr.LogLevel.INFO, "[WorkItem] WcfFunc_CmdA() - Remote_AgentSaveAssetChange Fail");
                                    }
                                    else
                                    {
                                        _log.WriteLog(LogMgr.LogLevel.INFO, "[WorkItem] WcfFunc_CmdA() - Remote_AgentSaveAssetChange OK");

                                        // The stored asset data is rebuilt from the XML file only
                                        // when the caller put "Remote_AgentSaveAssetChangeOnline"
                                        // first in _list. Any other value, or an empty list, only
                                        // logs the offline case.
                                        if (_list.Count > 0 && _list[0] == "Remote_AgentSaveAssetChangeOnline")
                                        {
                                            _log.WriteLog(LogMgr.LogLevel.INFO, "[WorkItem] WcfFunc_CmdA() - Remote_AgentSaveAssetChange OK, online save asset, need to update xml file");
                                            _log.WriteLog(LogMgr.LogLevel.INFO, CommDef.DBPath() + "\\AssetFile\\" + UUID + ".xml");

                                            // The path is DBPath() + "\AssetFile\" + UUID +
                                            // ".xml". Without this file nothing is cleared, and
                                            // the database keeps its existing rows for the agent.
                                            if (File.Exists(CommDef.DBPath() + "\\AssetFile\\" + UUID + ".xml"))
                                            {
                                                _log.WriteLog(LogMgr.LogLevel.INFO, "[WorkItem] WcfFunc_CmdA() - Remote_AgentSaveAssetChange OK, try to clear database of this agent");
                                                // The software, hotfix, configuration and hardware
                                                // managers are created for this UUID, while the
                                                // agent manager is created for the database path
                                                // alone.
                                                ISoftware isw = BRAVATRAFactory.CreateSoftware(CommDef.DBPath(), UUID);
                                                IHotfix ihf = BRAVATRAFactory.CreateHotfix(CommDef.DBPath(), UUID);
                                                ISysConfiguration isysconf = BRAVATRAFactory.CreateSysConfiguration(CommDef.DBPath(), UUID);
                                                IHardwareMgr iHardware = BRAVATRAFactory.CreateHardwareMgr(CommDef.DBPath(), UUID);
                                                IAgentMgr iam = BRAVATRAFactory.CreateAgentMgr(CommDef.DBPath());

                                                // The four tables are cleared before the XML is
                                                // read. If ReadAssetInfo then returns false, the
                                                // agent is left with empty tables and the XML file
                                                // is not deleted.
                                                isw.Clear();
                                                ihf.Clear();
                                                isysconf.Clear();
                                                iHardware.Clear();

                                                AssetInfo aci = new AssetInfo(true);
                                                XMLParserEng xmlParserEng = new XMLParserEng(true);
                                                // ReadAssetInfo fills aci by ref from the folder and
                                                // UUID. The inserts, the name update and the file
                                                // deletion all run only when it returns true.
                                                if (xmlParserEng.ReadAssetInfo(CommDef.DBPath() + "\\AssetFile", UUID, ref aci))
                                                {
                                                    int ret = 0;
                                                    List<Software> softwareList = aci.Softwares;

                                                    // The inserts run in a fixed order: software,
                                                    // hotfixes, system configuration, then hardware.
                                                    // Their results are added into ret.
                                                    ret += isw.Insert(ref softwareList);

                                                    List<Hotfix> hotfixList = aci.Hotfixs;
                                                    ret += ihf.Insert(ref hotfixList);

                                                    // The single SysConfiguration object is wrapped in a
                                                    // one-element list because this Insert call takes a
                                                    // list by ref.
                                                    List<SysConfiguration> sysconfigurationList = new List<SysConfiguration>();
                                                    sysconfigurationList.Add(aci.SysConfiguration);
                                                    ret += isysconf.Insert(ref sysconfigurationList);

                                                    ret += iHardware.Insert(aci.Hardware);

                                                    // agent is passed by ref, so the call may replace
                                                    // the object. The name is written back only when the
                                                    // result is not null.
                                                    AgentInfo agent = new AgentInfo(UUID);
                                                    iam.GetAgentByUUID(ref agent);

                                                    if (agent != null)
                                                    {
                                                        // The stored computer name is taken from oscsname in
                                                        // the asset's system configuration, so the server's
                                                        // record follows what the agent reported.
                                                        agent.ComputerName = aci.SysConfiguration.oscsname;
                                                        iam.ModifyAgent(agent);
                                                    }

                                                    // The file is deleted only after a successful read,
                                                    // so a later online save with no new file takes the
                                                    // "file not found" branch and leaves the tables as
                                                    // they are.
                                                    File.Delete(CommDef.DBPath() + "\\AssetFile\\" + UUID + ".xml");
                                                }

                                                _log.WriteLog(LogMgr.LogLevel.INFO, "[WorkItem] WcfFunc_CmdA() - Remote_AgentSaveAssetChange OK - delete file ");
                                            }
                                            else
                                            {
                                                _log.WriteLog(LogMgr.LogLevel.INFO, "[WorkItem] WcfFunc_CmdA() - Remote_AgentSaveAssetChange file not found");
                                            }
                                        }
                                        else
                                        {
                                            _log.WriteLog(LogMgr.LogLevel.INFO, "[WorkItem] WcfFunc_CmdA() - Remote_AgentSaveAssetChange OK, offline taskqueue save asset, NOT need to update xml file");
                                        }
                                    }
                                }
                                else if (_cmd.Equals("AgentSleep"))
                                {
                                    // Sleep, Hibernate, Restart, Shutdown, the two HDD checks and
                                    // the memory check share one flow. A logbook entry starts as
                                    // NA, becomes Success only on an exact "OK" reply, and is
                                    // inserted whatever the result.
                                    _log.WriteLog(LogMgr.LogLevel.INFO, "[WorkItem] WcfFunc_CmdA() - Remote_AgentSleep start, IP:" + ip);

                                    // The timestamp is taken before the command is sent, so the
                                    // entry records when the request was issued, not when the
                                    // agent replied.
                                    LogbookEntry entry = new LogbookEntry(DateTime.Now, UUID, ComputerName,
                                        LogbookAction.Sleep, LogbookResult.NA);

                                    List<string> enText = new List<string>();

                                    enText.Add(WcfBasicFunc.EncryptTxt(WcfCmd._CMD_Sleep, AuthKey));

                                    List<string> responseStrings = new List<string>();

                                    responseStrings = _console.CmdA(enText);
                                    strReturn = "Fail";
                                    if (responseStrings.Count > 0)
                                    {
                                        strReturn = WcfBasicFunc.DecryptTxt(responseStrings[0], AuthKey);
                                    }

                                    _log.WriteLog(LogMgr.LogLevel.INFO, "[WorkItem] WcfFunc_CmdA() - Remote_AgentSleep end, Return:" + strReturn);
                                    // This branch needs an exact "OK", unlike the branches above
                                    // that only test for "Fail". Any other reply, including
                                    // "Fail", leaves the entry as NA.
                                    if (strReturn == "OK")
                                    {
                                        entry.LogResult = LogbookResult.Success;
                                    }

                                    try
                                    {
                                        // Logbook errors are caught here so that a database write
                                        // failure does not skip _console.Close for this IP or
                                        // abort the loop.
                                        ILogbook lm = LogbookFactory.GetLogbookMgr(CommDef.DBPath());
                                        lm.Insert(entry);
                                    }
                                    catch (Exception ex)
                                    {
                                        _log.WriteLog(LogMgr.LogLevel.SYSTEM, string.Format("[WorkItem] WcfFunc_CmdA() - Remote_AgentSleep - ILogbook.Insert() ExMsg: {0}, Stack: {1}", ex.Message, ex.StackTrace));
                                    }
                                }
                                else if (_cmd.Equals("AgentHibernate"))
                                {
                                    // Same flow as AgentSleep, using the hibernate command code
                                    // and logbook action.
                                    _log.WriteLog(LogMgr.LogLevel.INFO, "[WorkItem] WcfFunc_CmdA() - Remote_AgentHibernate start, IP:" + ip);

                                    LogbookEntry entry = new LogbookEntry(DateTime.Now, UUID, ComputerName,
                                        LogbookAction.Hibernate, LogbookResult.NA);

                                    List<string> enText = new List<string>();

                                    enText.Add(WcfBasicFunc.EncryptTxt(WcfCmd._CMD_Hibernate, AuthKey));

                                    List<string> responseStrings = new List<string>();

                                    responseStrings = _console.CmdA(enText);
                                    strReturn = "Fail";
                                    if (responseStrings.Count > 0)
                                    {
                                        strReturn = WcfBasicFunc.DecryptTxt(responseStrings[0], AuthKey);
                                    }

                                    _log.WriteLog(LogMgr.LogLevel.INFO, "[WorkItem] WcfFunc_CmdA() - Remote_AgentHibernate end, Return:" + strReturn);
                                    // Only "OK" marks success; the entry is still written with NA
                                    // when the agent replies otherwise.
                                    if (strReturn == "OK")
                                    {
                                        entry.LogResult = LogbookResult.Success;
                                    }


                                    try
                                    {
                                        ILogbook lm = LogbookFactory.GetLogbookMgr(CommDef.DBPath());
                                        lm.Insert(entry);
                                    }
                                    catch (Exception ex)
                                    {
                                        _log.WriteLog(LogMgr.LogLevel.SYSTEM, string.Format("[WorkItem] WcfFunc_CmdA() - Remote_AgentHibernate - ILogbook.Insert() ExMsg: {0}, Stack: {1}", ex.Message, ex.StackTrace));
                                    }
                                }
                                else if (_cmd.Equals("AgentRestart"))
                                {
                                    // Same flow as AgentSleep, using the restart command code and
                                    // logbook action.
                                    _log.WriteLog(LogMgr.LogLevel.INFO, "[WorkItem] WcfFunc_CmdA() - Remote_AgentRestart start, IP:" + ip);

                                    LogbookEntry entry = new LogbookEntry(DateTime.Now, UUID, ComputerName,
                                        LogbookAction.Restart, LogbookResult.NA);

                                    List<string> enText = new List<string>();

                                    enText.Add(WcfBasicFunc.EncryptTxt(WcfCmd._CMD_Restart, AuthKey));

                                    List<string> responseStrings = new List<string>();

                                    responseStrings = _console.CmdA(enText);
                                    strReturn = "Fail";
                                    if (responseStrings.Count > 0)
                                    {
                                        strReturn = WcfBasicFunc.DecryptTxt(responseStrings[0], AuthKey);
                                    }

                                    _log.WriteLog(LogMgr.LogLevel.INFO, "[WorkItem] WcfFunc_CmdA() - Remote_AgentRestart end, Return:" + strReturn);
                                    if (strReturn == "OK")
                                    {
                                        entry.LogResult = LogbookResult.Success;
                                    }


                                    try
                                    {
                                        ILogbook lm = LogbookFactory.GetLogbookMgr(CommDef.DBPath());
                                        lm.Insert(entry);
                                    }
                                    catch (Exception ex)
                                    {
                                        _log.WriteLog(LogMgr.LogLevel.SYSTEM, string.Format("[WorkItem] WcfFunc_CmdA() - Remote_AgentRestart - ILogbook.Insert() ExMsg: {0}, Stack: {1}", ex.Message, ex.StackTrace));
                                    }
                                }
                                else if (_cmd.Equals("AgentShutdown"))
                                {
                                    // Same flow as AgentSleep; the logbook action is Shutdown
                                    // while the command code sent is _CMD_PowerOff.
                                    _log.WriteLog(LogMgr.LogLevel.INFO, "[WorkItem] WcfFunc_CmdA() - Remote_AgentShutdown start, IP:" + ip);

                                    LogbookEntry entry = new LogbookEntry(DateTime.Now, UUID, ComputerName,
                                        LogbookAction.Shutdown, LogbookResult.NA);

                                    List<string> enText = new List<string>();

                                    enText.Add(WcfBasicFunc.EncryptTxt(WcfCmd._CMD_PowerOff, AuthKey));

                                    List<string> responseStrings = new List<string>();

                                    responseStrings = _console.CmdA(enText);
                                    strReturn = "Fail";
                                    if (responseStrings.Count > 0)
                                    {
                                        strReturn = WcfBasicFunc.DecryptTxt(responseStrings[0], AuthKey);
                                    }

                                    _log.WriteLog(LogMgr.LogLevel.INFO, "[WorkItem] WcfFunc_CmdA() - Remote_AgentShutdown end, Return:" + strReturn);
                                    if (strReturn == "OK")
                                    {
                                        entry.LogResult = LogbookResult.Success;
                                    }


                                    try
                                    {
                                        ILogbook lm = LogbookFactory.GetLogbookMgr(CommDef.DBPath());
                                        lm.Insert(entry);
                                    }
                                    catch (Exception ex)
                                    {
                                        _log.WriteLog(LogMgr.LogLevel.SYSTEM, string.Format("[WorkItem] WcfFunc_CmdA() - Remote_AgentShutdown - ILogbook.Insert() ExMsg: {0}, Stack: {1}", ex.Message, ex.StackTrace));
                                    }
                                }
                                else if (_cmd.Equals("Remote_HDDDiagLong"))
                                {
                                    // Same flow as AgentSleep, using the long HDD diagnostic
                                    // command and HDDHealthCheckLong action.
                                    _log.WriteLog(LogMgr.LogLevel.INFO, "[WorkItem] WcfFunc_CmdA() - Remote_HDDDiagLong start, IP:" + ip);

                                    LogbookEntry entry = new LogbookEntry(DateTime.Now, UUID, ComputerName,
                                        LogbookAction.HDDHealthCheckLong, LogbookResult.NA);

                                    List<string> enText = new List<string>();

                                    enText.Add(WcfBasicFunc.EncryptTxt(WcfCmd._CMD_HDD_Long_Diag, AuthKey));

                                    List<string> responseStrings = new List<string>();

                                    responseStrings = _console.CmdA(enText);
                                    strReturn = "Fail";
                                    if (responseStrings.Count > 0)
                                    {
                                        strReturn = WcfBasicFunc.DecryptTxt(responseStrings[0], AuthKey);
                                    }

                                    _log.WriteLog(LogMgr.LogLevel.INFO, "[WorkItem] WcfFunc_CmdA() - Remote_HDDDiagLong end, Return:" + strReturn);
                                    if (strReturn == "OK")
                                    {
                                        entry.LogResult = LogbookResult.Success;
                                    }


                                    try
                                    {
                                        ILogbook lm = LogbookFactory.GetLogbookMgr(CommDef.DBPath());
                                        lm.Insert(entry);
                                    }
                                    catch (Exception ex)
                                    {
                                        _log.WriteLog(LogMgr.LogLevel.SYSTEM, string.Format("[WorkItem] WcfFunc_CmdA() - Remote_HDDDiagLong - ILogbook.Insert() ExMsg: {0}, Stack: {1}", ex.Message, ex.StackTrace));
                                    }
                                }
                                else if (_cmd.Equals("Remote_HDDDiagShort"))
                                {
                                    // Same flow as AgentSleep, using the short HDD diagnostic
                                    // command and HDDHealthCheckShort action.
                                    _log.WriteLog(LogMgr.LogLevel.INFO, "[WorkItem] WcfFunc_CmdA() - Remote_HDDDiagShort start, IP:" + ip);

                                    LogbookEntry entry = new LogbookEntry(DateTime.Now, UUID, ComputerName,
                                        LogbookAction.HDDHealthCheckShort, LogbookResult.NA);

                                    List<string> enText = new List<string>();

                                    enText.Add(WcfBasicFunc.EncryptTxt(WcfCmd._CMD_HDD_Short_Diag, AuthKey));

                                    List<string> responseStrings = new List<string>();

                                    responseStrings = _console.CmdA(enText);
                                    strReturn = "Fail";
                                    if (responseStrings.Count > 0)
                                    {
                                        strReturn = WcfBasicFunc.DecryptTxt(responseStrings[0], AuthKey);
                                    }

                                    _log.WriteLog(LogMgr.LogLevel.INFO, "[WorkItem] WcfFunc_CmdA() - Remote_HDDDiagShort end, Return:" + strReturn);
                                    if (strReturn == "OK")
                                    {
                                        entry.LogResult = LogbookResult.Success;
                                    }


                                    try
                                    {
                                        ILogbook lm = LogbookFactory.GetLogbookMgr(CommDef.DBPath());
                                        lm.Insert(entry);
                                    }
                                    catch (Exception ex)
                                    {
                                        _log.WriteLog(LogMgr.LogLevel.SYSTEM, string.Format("[WorkItem] WcfFunc_CmdA() - Remote_HDDDiagShort - ILogbook.Insert() ExMsg: {0}, Stack: {1}", ex.Message, ex.StackTrace));
                                    }
                                }
                                else if (_cmd.Equals("Remote_MemDiag"))
                                {
                                    // Same flow as AgentSleep, using the memory diagnostic command
                                    // and MemoryDiag action.
                                    _log.WriteLog(LogMgr.LogLevel.INFO, "[WorkItem] WcfFunc_CmdA() - Remote_MemDiag start, IP:" + ip);

                                    LogbookEntry entry = new LogbookEntry(DateTime.Now, UUID, ComputerName,
                                        LogbookAction.MemoryDiag, LogbookResult.NA);

                                    List<string> enText = new List<string>();

                                    enText.Add(WcfBasicFunc.EncryptTxt(WcfCmd._CMD_Mem_Diag, AuthKey));

                                    List<string> responseStrings = new List<string>();

                                    responseStrings = _console.CmdA(enText);
                                    strReturn = "Fail";
                                    if (responseStrings.Count > 0)
                                    {
                                        strReturn = WcfBasicFunc.DecryptTxt(responseStrings[0], AuthKey);
                                    }

                                    _log.WriteLog(LogMgr.LogLevel.INFO, "[WorkItem] WcfFunc_CmdA() - Remote_MemDiag end, Return:" + strReturn);
                                    if (strReturn == "OK")
                                    {
                                        entry.LogResult = LogbookResult.Success;
                                    }


                                    try
                                    {
                                        ILogbook lm = LogbookFactory.GetLogbookMgr(CommDef.DBPath());
                                        lm.Insert(entry);
                                    }
                                    catch (Exception ex)
                                    {
                                        _log.WriteLog(LogMgr.LogLevel.SYSTEM, string.Format("[WorkItem] WcfFunc_CmdA() - Remote_MemDiag - ILogbook.Insert() ExMsg: {0}, Stack: {1}", ex.Message, ex.StackTrace));
                                    }
                                }
                                else if (_cmd.Equals("AgentRename"))
                                {
                                    // _list[0] is read here for the log line before the Count
                                    // check below. An empty _list therefore throws at this line,
                                    // nothing is sent, and the per-IP catch logs the exception.
                                    _log.WriteLog(LogMgr.LogLevel.INFO, "[WorkItem] WcfFunc_CmdA() - Remote_AgentRename start, new name:" + _list[0]);

                                    // The logbook details hold the current name first and the
                                    // requested new name second. For example, ComputerName "PC-01"
                                    // and _list[0] "PC-02" give ["PC-01", "PC-02"].
                                    List<string> logInfo = new List<string>();
                                    logInfo.Add(ComputerName);
                                    if (_list.Count > 0)
                                    {
                                        logInfo.Add(_list[0]);
                                    }
                                    LogbookEntry entry = new LogbookEntry(DateTime.Now, UUID, ComputerName,
                                       LogbookAction.ComputerNameChange, LogbookResult.NA, logInfo);

                                    List<string> enText = new List<string>();

                                    // Sends the rename command followed by the new name, both
                                    // encrypted with AuthKey.
                                    enText.Add(WcfBasicFunc.EncryptTxt(WcfCmd._CMD_RenameClient, AuthKey));
                                    enText.Add(WcfBasicFunc.EncryptTxt(_list[0], AuthKey));

                                    List<string> responseStrings = new List<string>();

                                    responseStrings = _console.CmdA(enText);
                                    strReturn = "Fail";
                                    if (responseStrings.Count > 0)
                                    {
                                        strReturn = WcfBasicFunc.DecryptTxt(responseStrings[0], AuthKey);
                                    }

                                    // On "OK" the entry becomes Success and myRemote receives
                                    // ["AgentRenameSuccess", UUID]. On any other reply it receives
                                    // ["AgentRenameFailed", UUID]. Both calls happen only when
                                    // myRemote is set, and this branch does not change the
                                    // server's stored name.
                                    if (strReturn.Equals("OK"))
                                    {
                                        _log.WriteLog(LogMgr.LogLevel.INFO, "[WorkItem] WcfFunc_CmdA() - Remote_AgentRename OK");

                                        List<string> temp = new List<string>();
                                        temp.Add("AgentRenameSuccess");
                                        temp.Add(UUID);

                                        entry.LogResult = LogbookResult.Success;

                                        if (myRemote != null)
                                            myRemote(temp);
                                    }
                                    else
                                    {
                                        _log.WriteLog(LogMgr.LogLevel.INFO, "[WorkItem] WcfFunc_CmdA() - Remote_AgentRename fail");

                                        List<string> temp = new List<string>();
                                        temp.Add("AgentRenameFailed");
                                        temp.Add(UUID);
                                        if (myRemote != null)
                                            myRemote(temp);
                                    }

                                    // The entry is inserted for both outcomes, and a write failure
                                    // is only logged.
                                    try
                                    {
                                        ILogbook lm = LogbookFactory.GetLogbookMgr(CommDef.DBPath());
                                        lm.Insert(entry);
                                    }
                                    catch (Exception ex)
                                    {
                                        _log.WriteLog(LogMgr.LogLevel.SYSTEM, string.Format("[WorkItem] WcfFunc_CmdA() - Remote_AgentRename - ILogbook.Insert() ExMsg: {0}, Stack: {1}", ex.Message, ex.StackTrace));
                                    }
                                }
                                else if (_cmd.Equals("Remote_AgentDelete"))
                                {
                                    _log.WriteLog(LogMgr.LogLevel.INFO, "[WorkItem] WcfFunc_CmdA() - Remote_AgentDelete start");

                                    // In this branch the logbook entry is inserted only after an
                                    // "OK" reply. A failed delete only sends the fail notice.
                                    LogbookEntry entry = new LogbookEntry(DateTime.Now, UUID, ComputerName,
                                        LogbookAction.DeleteComputer, LogbookResult.NA);

                                    List<string> enText = new List<string>();

                                    enText.Add(WcfBasicFunc.EncryptTxt(WcfCmd._CMD_DeleteClient, AuthKey));

                                    List<string> responseStrings = new List<string>();

                                    responseStrings = _console.CmdA(enText);
                                    strReturn = "Fail";
                                    if (responseStrings.Count > 0)
                                    {
                                        // The raw reply text is logged before decryption.
                                        _log.WriteLog(LogMgr.LogLevel.INFO, "[WorkItem] WcfFunc_CmdA() - return text:" + responseStrings[0]);
                                        strReturn = WcfBasicFunc.DecryptTxt(responseStrings[0], string.Empty);
                                    }

                                    // After "OK", cleanup runs in this order: database rows, the
                                    // callback that drops the agent from the dictionary, the asset
                                    // XML file, then the task schedule. One try covers all four,
                                    // so an exception stops the remaining steps, but the done
                                    // notice and the logbook insert still follow.
                                    if (strReturn.Equals("OK"))
                                    {
                                        _log.WriteLog(LogMgr.LogLevel.INFO, "[WorkItem] WcfFunc_CmdA() - Remote_AgentDelete OK");

                                        entry.LogResult = LogbookResult.Success;

                                        try
                                        {
                                            _log.WriteLog(LogMgr.LogLevel.INFO, "[WorkItem] WcfFunc_CmdA() - Remote_AgentDelete, to delete in DB, UUID:" + UUID);
                                            IAgentMgr iam = BRAVATRAFactory.CreateAgentMgr(CommDef.DBPath());
                                            List<string> tempList = new List<string>();
                                            tempList.Add(UUID);
                                            // DeleteAgent takes a list by ref, so the single UUID
                                            // is wrapped in a one-element list.
                                            iam.DeleteAgent(ref tempList);

                                            //remove registration key entry from dictionary. will not accept operation of this agnet if key timeout
                                            if (deleteAgentCB != null)
                                                deleteAgentCB(UUID);

                                            // The asset file may not exist, for example after an
                                            // online save that already deleted it, so its
                                            // existence is checked first.
                                            if (File.Exists(CommDef.DBPath() + "\\AssetFile\\" + UUID + ".xml"))
                                            {
                                                File.Delete(CommDef.DBPath() + "\\AssetFile\\" + UUID + ".xml");
                                                _log.WriteLog(LogMgr.LogLevel.INFO, "[WorkItem] WcfFunc_CmdA() - Remote_AgentDelete OK - delete file ");
                                            }

                                            ITaskScheduleXMLMgr itsch = TaskSchedulerXMLFactory.GetTaskScheduleXMLMgr(CommDef.DBPath());
                                            // Removes this agent's UUID from the stored task
                                            // schedule, so scheduled tasks no longer include it.
                                            itsch.RemoveDeletedAgent(UUID);
                                        }
                                        catch (Exception ex)
                                        {
                                            _log.WriteLog(LogMgr.LogLevel.SYSTEM, "[WorkItem] WcfFunc_CmdA() - Remote_AgentDelete, Exception:" + ex.Message);
                                        }

                                        // ["Remote_AgentDeleteDone", UUID] is sent after any "OK"
                                        // reply, even when a cleanup step above threw.
                                        List<string> temp = new List<string>();
                                        temp.Add("Remote_AgentDeleteDone");
                                        temp.Add(UUID);

                                        if (myRemote != null)
                                            myRemote(temp);

                                        // The logbook insert has its own try, so a write failure
                                        // here is logged and does not prevent _console.Close.
                                        try
                                        {
                                            ILogbook lm = LogbookFactory.GetLogbookMgr(CommDef.DBPath());
                                            lm.Insert(entry);
                                        }
                                        catch (Exception ex)
                                        {
                                            _log.WriteLog(LogMgr.LogLevel.SYSTEM, string.Format("[WorkItem] WcfFunc_CmdA() - Remote_AgentDelete - ILogbook.Insert() ExMsg: {0}, Stack: {1}", ex.Message, ex.StackTrace));
                                        }
                                    }
                                    else
                                    {
                                        // No local data is touched on failure; only the notice
                                        // ["Remote_AgentDeleteFail", UUID] is sent, if myRemote is
                                        // set.
                                        _log.WriteLog(LogMgr.LogLevel.INFO, "[WorkItem] WcfFunc_CmdA() - Remote_AgentDelete fail");

                                        List<string> temp = new List<string>();
                                        temp.Add("Remote_AgentDeleteFail");
                                        temp.Add(UUID);
                                        if (myRemote != null)
                                            myRemote(temp);
                                    }
                                }

                                // Reached only when the branch finished without throwing. An
                                // exception skips Close and goes straight to the catches below.
                                _console.Close();
                            }                            
                            catch (EndpointNotFoundException ex)
                            {
                                // A missing endpoint is logged at INFO like any other per-IP
                                // error, and the loop moves on to the next IP.
                                _log.WriteLog(LogMgr.LogLevel.INFO, "[WorkItem] WcfFunc_CmdA() - EndpointNotFoundException:" + ex.Message);
                            }
                            catch (Exception ex)
                            {
                                _log.WriteLog(LogMgr.LogLevel.INFO, "[WorkItem] WcfFunc_CmdA() - exception:" + ex.Message);
                            }
                        }
                    }
                    finally
                    {
                        // Released in the finally, so the mutex is let go even if an exception
                        // escapes the loop body.
                        mutex.ReleaseMutex();
                    }

                    // Runs once for the whole work item, after the mutex is released, and tests
                    // only the final strReturn. With several IPs the notice reflects the last
                    // value set. For example, if IP A replies "OK" and IP B throws in ChangeIP
                    // before any send, strReturn still holds "OK" from A and the notice is sent.
                    if (_cmd.Equals("AgentSaveAssetChange") && _list.Count > 0 && _list[0] == "Remote_AgentSaveAssetChangeOnline" && strReturn != string.Empty && !strReturn.Equals("Fail"))
                    {
                        _log.WriteLog(LogMgr.LogLevel.INFO, "[WorkItem] WcfFunc_CmdA() - Remote_AgentSaveAssetChange done");
                        List<string> msg = new List<string>();
                        msg.Add("AgentSaveAssetChange_Done");
                        msg.Add(UUID);
                        // The notice is ["AgentSaveAssetChange_Done", UUID], sent only when
                        // myRemote is set.
                        if (myRemote != null)
                            myRemote(msg);
                    }
                }
                // Logged only when no exception reached the outer catch. An escaped error skips
                // this line and is logged below instead.
                _log.WriteLog(LogMgr.LogLevel.INFO, string.Format("WcfFunc_CmdA - doAction() End UUID: {0}, ComputerName: {1}", UUID, ComputerName));
            }
            catch(Exception ex)
            {
                // Logged at SYSTEM level with the stack trace. Nothing is rethrown, so the caller
                // gets no signal of failure beyond the log.
                _log.WriteLog(LogMgr.LogLevel.SYSTEM, string.Format("WcfFunc_CmdA eMsg: {0}, Stack: {1}", ex.Message, ex.StackTrace));
            }
        }
    }
}
