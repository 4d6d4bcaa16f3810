/*
 * Deploys a named software package to one agent. It checks whether the agent qualifies, prepares
 * the package through DeployManager, uploads it over _console, and reports through the myRemote
 * callback and the logbook. doAction holds the shared work-item mutex for the whole run.
 * StartDeploySteps must return OK before SendSoftwarePackage is called with DeployManager's file
 * path. SendSoftwarePackage first asks the agent whether it supports deployment, then sends
 * SetFile and streams a UUID-suffixed copy. Both methods append status strings to one msg list,
 * which doAction ends with the UUID and passes to the callback before closing _console and
 * removing the temp folder.
 */
using CAComm;
using CommLib;
using dBAccess;
using LogMgr;
using SysSwMgr;
using System;
using System.Collections.Generic;
using System.IO;
using System.ServiceModel;
using System.Threading;
using WcfBase;
using AssMgr;


namespace WcfConsoleService
{
    /// <summary>
    /// Task work item, which invokes when client invokes WCF proxy 
    /// </summary>
    class DeploySoftwarePackageWorkItem : WorkItemBasic
    {
        /// <summary>
        /// Created in doAction from PackageName. It produces the file to send via
        /// _packageHashCodeFileFullPath, and its temp folder is deleted in finally.
        /// </summary>
        protected SysSwMgr.DeployManager SDM = null;
        protected string ComputerName { get; set; }
        /// <summary>
        /// Assigned only when StartDeploySteps returns OK, just before the upload.
        /// </summary>
        protected string SoftwarePackageFullPath { get; set; }
        protected string PackageName { get; set; }

        /// <summary>
        /// Initializes a new instance of the DeploySoftwarePackageWorkItem class.
        /// </summary>
        public DeploySoftwarePackageWorkItem(string strUUID, string strIP, string authkey, string strComputerName, SendMsgToUI sendToUI, string strPackageName)
            : base(strUUID, strIP, authkey, sendToUI)
        {
            this.ComputerName = strComputerName;
            this.PackageName = strPackageName;
        }

        /// <summary>
        /// Un the task.
        /// </summary>
        public override void doAction()
        {
            // Same system-wide mutex name as the other work items, so deployments, wallpaper
            // changes and rollbacks never overlap.
            using (Mutex mutex = new Mutex(false, StrWCFWorkItemMutex))
            {
                mutex.WaitOne();                
                base.doAction();
                // Collects status strings from this method and SendSoftwarePackage; finally
                // appends the UUID last. Example outcomes: a successful upload gives
                // ["DepolySoftwarePackageOK", UUID], and an ineligible agent gives just [UUID].
                List<string> msg = new List<string>();

                try
                {

                    SDM = new DeployManager(PackageName);

                    // Starts true, so a profile type other than System_Setting, HotFix or BIOS
                    // skips filtering and is treated as deployable.
                    bool bCanBeDeplay = true;
                    try
                    {
                        _log.WriteLog(LogLevel.DEBUG, "DeploySoftwarePackageWorkItem - Start check the condition");
                        AssMgr.IAssMgrFactory iAssMgrFactory = new AssMgr.AssMgrFactory();
                        AssMgr.IAssMgr assMgr;
                        assMgr = iAssMgrFactory.CreateAssMgr();
                        string dbFilePath = CommDef.DBPath();
                        ISysInfoAssMgr iSysInfoAssMgr = assMgr.GetSysInfoAssMgr(dbFilePath);
                        // System info records read from the database file; each filter below
                        // receives the whole list together with the agent record.
                        List<AssSystemInfo> AssSystemInfo = iSysInfoAssMgr.Query();

                        IAgentMgr agentMgr = BRAVATRAFactory.CreateAgentMgr(CommDef.DBPath());
                        AgentInfo agentInfo = new AgentInfo(this.UUID);

                        // Fills agentInfo in place from the record matching this.UUID.
                        agentMgr.GetAgentByUUID(ref agentInfo);

                        SoftwareProfile sp;
                        ISoftwaresProfileMgr mgr = SoftwareFactory.GetSoftwareProfileMgr(CommDef.DBPath());

                        sp = mgr.QueryProfile(PackageName);

                        // System_Setting and HotFix packages are matched on their Windows-version
                        // and x86/x64 flags. BIOS packages are matched on the model name. Each
                        // branch reads a different sub-object of the profile.
                        if (sp.type == SoftwareProfile.softwareType.System_Setting)
                        {
                            bCanBeDeplay = SoftwareDeploymentFilter.FilterAgentOSVersionAndPlatform(AssSystemInfo, agentInfo, sp._software.s_w7, sp._software.s_w8, sp._software.s_w81later, sp._software.s_x86, sp._software.s_x64);                            
                        }
                        else if (sp.type == SoftwareProfile.softwareType.HotFix)
                        {
                            bCanBeDeplay = SoftwareDeploymentFilter.FilterAgentOSVersionAndPlatform(AssSystemInfo, agentInfo, sp._hotfix.h_w7, sp._hotfix.h_w8, sp._hotfix.h_w81later, sp._hotfix.h_x86, sp._hotfix.h_x64);
                        }
                        else if (sp.type == SoftwareProfile.softwareType.BIOS)
                        {
                            bCanBeDeplay = SoftwareDeploymentFilter.FilterAgentModel(AssSystemInfo, agentInfo, sp._bios.b_model);
                        }


                        _log.WriteLog(LogLevel.DEBUG, "DeploySoftwarePackageWorkItem - DeploySystemSettingsSoftware End check the condition, result is ==> " + bCanBeDeplay);
                    }
                    catch (Exception ex)
                    {
                        _log.WriteLog(LogLevel.ERROR, "DeploySoftwarePackageWorkItem - DeploySystemSettingsSoftware exception ==> " + ex.ToString());
                        // Rethrows after logging, so a failed eligibility check lands in the outer
                        // catch. That catch writes a FAILED logbook entry and adds
                        // "DepolySoftwarePackageFailed" to msg.
                        throw;
                    }

                    if (bCanBeDeplay)
                    {
                        // Stays FAILED if StartDeploySteps throws, which sends the flow into the
                        // failure branch below.
                        LogbookResult logbookResult = LogbookResult.FAILED;
                        try
                        {
                            _log.WriteLog(LogLevel.DEBUG, "DeploySoftwarePackageWorkItem StartDeploySteps Start");
                            logbookResult = SDM.StartDeploySteps();
                            _log.WriteLog(LogLevel.DEBUG, "DeploySoftwarePackageWorkItem StartDeploySteps End");
                        }
                        catch(Exception ex)
                        {
                            _log.WriteLog(LogLevel.ERROR, "DeploySoftwarePackageWorkItem StartDeploySteps Exception ==> " + ex.ToString());
                        }

                        if (logbookResult == LogbookResult.OK)
                        {
                            // The file actually sent is the one DeployManager produced, not a path
                            // built from PackageName.
                            SoftwarePackageFullPath = SDM._packageHashCodeFileFullPath;
                            this._log.WriteLog(LogLevel.DEBUG, "DeploySoftwarePackageWorkItem SoftwarePackageFullPath = " + SoftwarePackageFullPath);
                            SendSoftwarePackage(msg, SoftwarePackageFullPath);
                        }
                        else
                        {
                            this._log.WriteLog(LogLevel.DEBUG, "Remote_DepolySoftwarePackageFailed with logbookResult = " + logbookResult.ToString());
                            msg.Add("DepolySoftwarePackageFailed");
                            // Records whatever non-OK result StartDeploySteps returned, or FAILED
                            // if it threw.
                            LogbookEntry logbookEntry = new LogbookEntry(DateTime.Now, this.UUID, this.ComputerName, LogbookAction.SendPackageToUpload, logbookResult);
                            XMLParser.ILogbook outLogbookXMLManager = XMLParser.LogbookFactory.GetLogbookMgr(CommDef.DBPath());
                            outLogbookXMLManager.Insert(logbookEntry);

                        }
                    }                    
                    else 
                    {
                        // An ineligible agent gets a NOT_SUPPORT entry and no status string in
                        // msg, so the callback receives only the UUID.
                        LogbookEntry logbookEntry = new LogbookEntry(DateTime.Now, this.UUID, this.ComputerName, LogbookAction.SendPackageToUpload, LogbookResult.NOT_SUPPORT);
                        XMLParser.ILogbook outLogbookXMLManager = XMLParser.LogbookFactory.GetLogbookMgr(CommDef.DBPath());
                        outLogbookXMLManager.Insert(logbookEntry);
                    }
                }
                catch (EndpointNotFoundException ex)
                {
                    // The logbook insert is wrapped in an empty catch so a failure here cannot
                    // stop the finally block from running its steps.
                    this._log.WriteLog(LogLevel.ERROR, string.Format("DeploySoftwarePackageWorkItem EndpointNotFoundException: Message: {0}, Stack: {1}", ex.Message, ex.StackTrace));
                    msg.Add("DepolySoftwarePackageFailed");
                    try
                    {
                        LogbookEntry logbookEntry = new LogbookEntry(DateTime.Now, this.UUID, this.ComputerName, LogbookAction.SendPackageToUpload, LogbookResult.FAILED);
                        XMLParser.ILogbook outLogbookXMLManager = XMLParser.LogbookFactory.GetLogbookMgr(CommDef.DBPath());
                        outLogbookXMLManager.Insert(logbookEntry);
                    }
                    catch { }
                }
                catch (Exception ex)
                {
                    this._log.WriteLog(LogLevel.ERROR, string.Format("DeploySoftwarePackageWorkItem Exception: Message: {0}, Stack: {1}", ex.Message, ex.StackTrace));
                    msg.Add("DepolySoftwarePackageFailed");
                    try
                    {
                        LogbookEntry logbookEntry = new LogbookEntry(DateTime.Now, this.UUID, this.ComputerName, LogbookAction.SendPackageToUpload, LogbookResult.FAILED);
                        XMLParser.ILogbook outLogbookXMLManager = XMLParser.LogbookFactory.GetLogbookMgr(CommDef.DBPath());
                        outLogbookXMLManager.Insert(logbookEntry);
                    }
                    catch { }
                }
                finally
                {                   
                    try
                    {
                        // The UUID is always the last element, after any status string, and it is
                        // added before the callback fires.
                        msg.Add(this.UUID);
                        if (this.myRemote != null)
                        {
                            this.myRemote(msg);
                        }
                        _console.Close();
                    }
                    catch (Exception ex)
                    {                        
                        this._log.WriteLog(LogLevel.ERROR, string.Format("DeploySoftwarePackageWorkItem _console.Close() ExMsg: {0}, Stack: {1}", ex.Message, ex.StackTrace));
                    }
                    try
                    {
                        this._log.WriteLog(LogLevel.DEBUG, string.Format("DeploySoftwarePackageWorkItem _console.Close() ==> SDM.DeleteTempFolder() Start"));
                        // Removes the working folder DeployManager used. Its exceptions are logged
                        // and do not prevent the mutex release that follows.
                        SDM.DeleteTempFolder();
                        this._log.WriteLog(LogLevel.DEBUG, string.Format("DeploySoftwarePackageWorkItem _console.Close() ==> SDM.DeleteTempFolder() End"));
                    }
                    catch (Exception ex)
                    {
                        this._log.WriteLog(LogLevel.ERROR, string.Format("DeploySoftwarePackageWorkItem Exception ==> " + ex.ToString()));
                    }
                    mutex.ReleaseMutex();
                }
            }
        }



        /// <summary>
        /// Send software Package
        /// </summary>
        /// <returns>true if success; otherwise, false.</returns>
        private bool SendSoftwarePackage(List<String> msg, String strSourceFileName)
        {
            this._log.WriteLog(LogLevel.DEBUG, "SendSoftwarePackage() Start");
            bool rtn = false;

            try
            {
                // Same extension guard as a plain name check: the path must contain a dot that is
                // not its last character. Otherwise nothing is sent and false is returned.
                if ((strSourceFileName.LastIndexOf(".") != -1) && ((strSourceFileName.LastIndexOf(".") + 1) < strSourceFileName.Length))
                {
                    string FileNameWithoutExtended = strSourceFileName.Substring(0, strSourceFileName.LastIndexOf("."));
                    _log.WriteLog(LogLevel.DEBUG, string.Format("SendSoftwarePackage() File Without Ext. Name: {0}", FileNameWithoutExtended));

                    string FileExtended = strSourceFileName.Substring(strSourceFileName.LastIndexOf("."));
                    _log.WriteLog(LogLevel.DEBUG, string.Format("SendSoftwarePackage() File Ext. Name: {0}", FileExtended));

                    // Example: "D:\\pkg\\abc.zip" gives "D:\\pkg\\abc" plus "_" plus the UUID plus
                    // ".zip". FileExtended keeps its leading dot, so no dot is added in the
                    // format.
                    string TmpFileToSend = string.Format("{0}_{1}{2}", FileNameWithoutExtended, UUID, FileExtended);
                    _log.WriteLog(LogLevel.DEBUG, string.Format("SendSoftwarePackage() strTmpFileToSend: {0}", TmpFileToSend));


                    File.Copy(strSourceFileName, TmpFileToSend, true);

                    #region Send File
                    List<String> query = new List<string>();
                    query.Add(WcfBasicFunc.EncryptTxt(WcfCmd._CMD_SetFile, AuthKey));
                    query.Add(WcfBasicFunc.EncryptTxt(WcfCmd._CMD_SetFileType_SoftwarePackage, AuthKey));
                    string strTarget = string.Empty;
                    // The agent is told the original file name, e.g. "abc.zip", not the
                    // UUID-suffixed temporary name.
                    strTarget = Path.GetFileName(strSourceFileName);
                    this._log.WriteLog(LogLevel.DEBUG, string.Format("SendSoftwarePackage() strTarget: {0}", strTarget));
                    query.Add(WcfBasicFunc.EncryptTxt(strTarget, AuthKey));

                    // These two flags separate three outcomes of the probe. The agent may support
                    // deployment, not support it, or be unreachable; only the unreachable case
                    // sets bCheckIfAgentDisconnected.
                    bool bCheckIfSupportSoftwareDeployment = false;
                    bool bCheckIfAgentDisconnected = false;
                    try
                    {
                        this._log.WriteLog(LogLevel.DEBUG, string.Format("SendSoftwarePackage() Check Agent Support Software Deployment Start"));
                        List<string> query4Deployment = new List<string>();
                        query4Deployment.Add(WcfBasicFunc.EncryptTxt(WcfCmd._CMD_TrySoftwareDeployment, AuthKey));
                        // The probe runs before the SetFile query is sent. The query built above
                        // is used only if the probe succeeds.
                        List<String> response = _console.CmdA(query4Deployment);

                        for (int i = 0; i < response.Count; i++)
                        {
                            response[i] = WcfBasicFunc.DecryptTxt(response[i], AuthKey);
                        }

                        // An empty response makes response[0] throw. The general catch below then
                        // treats the agent as not supporting deployment.
                        if (response[0].Equals("OK"))
                        {
                            bCheckIfSupportSoftwareDeployment = true;
                        }
                        else
                        {
                            bCheckIfSupportSoftwareDeployment = false;
                        }

                        this._log.WriteLog(LogLevel.DEBUG, string.Format("SendSoftwarePackage() SupportSoftwareDeployment ==> " + bCheckIfSupportSoftwareDeployment));
                        this._log.WriteLog(LogLevel.DEBUG, string.Format("SendSoftwarePackage() Check Agent Support Software Deployment End"));
                    }
                    catch(EndpointNotFoundException ex)
                    {
                        // An unreachable agent gets neither an upload nor an AGENT_NOT_SUPPORT
                        // logbook entry.
                        bCheckIfAgentDisconnected = true;
                        bCheckIfSupportSoftwareDeployment = false;
                        this._log.WriteLog(LogLevel.ERROR, string.Format("SendSoftwarePackage() Check Agent Support Software Deployment exception ==> " + ex.ToString()));
                    }
                    catch (Exception ex)
                    {
                        bCheckIfSupportSoftwareDeployment = false;
                        this._log.WriteLog(LogLevel.ERROR, string.Format("SendSoftwarePackage() Check Agent Support Software Deployment exception ==> " + ex.ToString()));
                    }

                    if(bCheckIfSupportSoftwareDeployment)
                    {
                        try
                        {
                            List<String> reply = _console.CmdA(query);
                            if (reply.Count > 0)
                            {
                                int test = 0;
                                for (test = 0; test < reply.Count; test++)
                                {
                                    reply[test] = WcfBasicFunc.DecryptTxt(reply[test], AuthKey);
                                }
                                List<String> result = new List<string>();
                                // The package is streamed only after the agent accepts SetFile.
                                // With an empty reply list, nothing is added to msg and no entry
                                // is written.
                                if (reply[0].Equals("OK"))
                                {
                                    using (FileStream fs = new FileStream(TmpFileToSend, FileMode.Open))
                                    {
                                        result = _console.FSend(fs);
                                    }
                                }

                                // strReturn stays "Fail" when FSend was skipped or returned
                                // nothing; otherwise only the first decrypted element decides.
                                strReturn = "Fail";
                                if (result.Count > 0)
                                {
                                    strReturn = WcfBasicFunc.DecryptTxt(result[0], AuthKey);
                                }

                                if (strReturn == "OK")
                                {
                                    rtn = true;
                                    this._log.WriteLog(LogLevel.DEBUG, "SendSoftwarePackage() CAComm.WcfErrCode.OK, Success");
                                    msg.Add("DepolySoftwarePackageOK");
                                }
                                else
                                {
                                    rtn = false;
                                    this._log.WriteLog(LogLevel.DEBUG, "SendSoftwarePackage() CAComm.WcfErrCode.Else, fail");
                                    // A rejected upload writes a FAILED entry and a failure
                                    // message. A successful upload writes no logbook entry in this
                                    // file.
                                    LogbookEntry logbookEntry = new LogbookEntry(DateTime.Now, this.UUID, this.ComputerName, LogbookAction.SendPackageToUpload, LogbookResult.FAILED);
                                    XMLParser.ILogbook outLogbookXMLManager = XMLParser.LogbookFactory.GetLogbookMgr(CommDef.DBPath());
                                    outLogbookXMLManager.Insert(logbookEntry);
                                    msg.Add("DepolySoftwarePackageFailed");
                                }
                            }
                        }          
                        catch (Exception ex)
                        {
                            // Covers exceptions from SetFile or FSend. If the logbook insert here
                            // throws, it is caught by the outer catch of this method.
                            msg.Add("DepolySoftwarePackageFailed");
                            this._log.WriteLog(LogLevel.ERROR, "SendSoftwarePackage() SupportSoftwareDeployment and exception ==> " + ex.ToString());
                            LogbookEntry logbookEntry = new LogbookEntry(DateTime.Now, this.UUID, this.ComputerName, LogbookAction.SendPackageToUpload, LogbookResult.FAILED);
                            XMLParser.ILogbook outLogbookXMLManager = XMLParser.LogbookFactory.GetLogbookMgr(CommDef.DBPath());
                            outLogbookXMLManager.Insert(logbookEntry);
                        }
                    }
                    else
                    {
                        // When the agent does not support deployment or cannot be reached, msg
                        // still receives "DepolySoftwarePackageOK", and rtn stays false.
                        msg.Add("DepolySoftwarePackageOK");
                        if (!bCheckIfAgentDisconnected)
                        {
                            LogbookEntry logbookEntry = new LogbookEntry(DateTime.Now, this.UUID, this.ComputerName, LogbookAction.SendPackageToUpload, LogbookResult.AGENT_NOT_SUPPORT);
                            XMLParser.ILogbook outLogbookXMLManager = XMLParser.LogbookFactory.GetLogbookMgr(CommDef.DBPath());
                            outLogbookXMLManager.Insert(logbookEntry);
                        }
                        
                    }    
                    #endregion
                    // Deletes the UUID-suffixed copy after both the sent and the skipped paths.
                    if (File.Exists(TmpFileToSend))
                    {
                        File.Delete(TmpFileToSend);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception not handled above ends here, is logged, and returns false.
                // doAction continues to its finally block either way.
                this._log.WriteLog(LogLevel.ERROR, string.Format("SendSoftwarePackage() ExMsg: {0}, Stack: {1}", ex.Message, ex.StackTrace));
                rtn = false;
            }

            _log.WriteLog(LogLevel.DEBUG, "SendSoftwarePackage() End");
            return rtn;
        }
    }
}
