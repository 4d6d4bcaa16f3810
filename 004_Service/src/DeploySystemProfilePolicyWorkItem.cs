/*
 * Deploys one stored policy profile to a remote agent for one computer and reports the outcome
 * back to the caller. The constructor loads the profile by name. doAction holds a named mutex for
 * the whole run and first asks the agent to collect its current policy. It then pushes any enabled
 * wallpaper or screen-saver file, and writes the profile into a per-UUID temporary XML file.
 * SendProfile uploads that file, records the applied policy and logbook entries, and doAction's
 * finally block sends the result list and closes the console.
 */
using CommLib;
using LogMgr;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.ServiceModel;

namespace WcfConsoleService
{
    /// <summary>
    /// 佈署裝置原則訊息
    /// </summary>
    class DeploySystemProfilePolicyWorkItem : WorkItemBasic
    {
        /// <summary>
        /// Profile store opened on the database path in the constructor; doAction saves edits back
        /// through it when an attached file has gone missing.
        /// </summary>
        protected SysPfMgr.IPolicyProfileMgr myPolicyProfileMgr;
        protected string ProfileName { get; set; }
        protected string ComputerName { get; set; }
        /// <summary>
        /// Loaded once in the constructor. doAction may clear its wallpaper or screen-saver fields,
        /// and the changed object is what gets written into the deployed XML.
        /// </summary>
        protected SysPfMgr.PolicyProfile myProfile { get; set; }

        public DeploySystemProfilePolicyWorkItem(string strUUID, string strIP, string authkey, string strComputerName, SendMsgToUI sendToUI, string strProfileName)
            : base(strUUID, strIP, authkey, sendToUI)
        {
            ComputerName = strComputerName;
            ProfileName = strProfileName;

            // Looking the profile up here means a missing or unreadable profile shows up before
            // doAction runs, rather than during the deployment.
            myPolicyProfileMgr = SysPfMgr.PolicyFactory.GetPolicyProfileMgr(CommDef.DBPath());
            myProfile = myPolicyProfileMgr.QueryProfile(ProfileName);                
        }

        public override void doAction()
        {
            // The mutex is named, so work items using the same name take turns across threads and
            // processes. It is released in the finally block below, so an exception cannot leave
            // it held.
            using (Mutex myMutex = new Mutex(false, StrWCFWorkItemMutex))
            {
                myMutex.WaitOne();

                List<string> strIDList = new List<string>();
                strIDList.Add(ProfileName);
                // The base action runs after the mutex is taken and before any command is sent to
                // the agent through _console.
                base.doAction();

                List<string> strResult = new List<string>();

                try
                {
                    //讀取Agent上的Policy.xml
                    CollectCurrentPolicyOnAgent();

                    //檢查需要附加的檔案
                    if (myProfile.GenEnable)
                    {
                        //更新原則 布尔变量调整为 當前原則不支持時 更新原則
                        bool bWPOrScrSaverNotExist = false;
                        
                        //桌布
                        if (myProfile.GenSysWallPaperEanble)
                        {
                            // The wallpaper is cached under the database's Policy folder as the
                            // profile name plus the source file's extension. For example,
                            // "D:\img\sea.jpg" gives fileName "sea.jpg" and newFileName ".jpg", so
                            // profile "Office" caches to DBPath\Policy\Office.jpg. A source name
                            // with no dot makes Remove throw, and the general handler below
                            // catches it.
                            string dir = System.IO.Directory.GetParent(myProfile.GenSysWallpaper).FullName;
                            string fileName = myProfile.GenSysWallpaper.Replace(dir + "\\", "");

                            string newFileName = fileName.Remove(0, fileName.LastIndexOf("."));
                            string tmpDataPath = CommDef.DBPath() + "\\Policy\\" + ProfileName + newFileName;
                            
                            // The first try sends the cached copy. If that fails, for instance
                            // because the cache file is absent and the copy inside
                            // SendNonExecuteFile throws, the original is recopied over the cache
                            // and sent again. If the original is gone too, wallpaper is switched
                            // off in the profile.
                            if (!SendNonExecuteFile(SendNoExecuteFileType.WallPaper, tmpDataPath))
                            {
                                _log.WriteLog(LogLevel.DEBUG, string.Format("wallpaper in logpath: {0}", tmpDataPath));
                                _log.WriteLog(LogLevel.DEBUG, string.Format("wallpaper in policy: {0}", myProfile.GenSysWallpaper));
                                
                                //Sending file fail
                                if (System.IO.File.Exists(myProfile.GenSysWallpaper))
                                {   
                                    System.IO.File.Copy(myProfile.GenSysWallpaper, tmpDataPath, true);
                                    SendNonExecuteFile(SendNoExecuteFileType.WallPaper, tmpDataPath);
                                }
                                else
                                {
                                    _log.WriteLog(LogLevel.DEBUG, "DeploySystemProfilePolicyWorkItem - myProfile.GenSysWallpaper not exist");
                                    // Clearing both the path and the flag keeps the deployed XML
                                    // from asking the agent for a wallpaper it never received.
                                    myProfile.GenSysWallpaper = string.Empty;
                                    myProfile.GenSysWallPaperEanble = false;
                                    bWPOrScrSaverNotExist = true;
                                }
                            }
                        }

                        //螢幕保護程式
                        if (myProfile.GenSysScrSaverEnable)
                        {
                            if (string.IsNullOrEmpty(myProfile.GenSysScrSaver))
                            {
                                _log.WriteLog(LogLevel.DEBUG, "DeploySystemProfilePolicyWorkItem - empty screen saver -> disable");
                            }
                            else
                            {
                                // The screen-saver cache name always ends in ".scr", whatever the
                                // source file's extension.
                                string tmpDataPathScrSaver = CommDef.DBPath() + "\\Policy\\" + ProfileName + ".scr";
                                if (!SendNonExecuteFile(SendNoExecuteFileType.ScreenSaver, tmpDataPathScrSaver))
                                {
                                    //Sending file fail
                                    if (System.IO.File.Exists(myProfile.GenSysScrSaver))
                                    {
                                        System.IO.File.Copy(myProfile.GenSysScrSaver, tmpDataPathScrSaver, true);
                                        SendNonExecuteFile(SendNoExecuteFileType.ScreenSaver, tmpDataPathScrSaver);
                                    }
                                    else
                                    {
                                        _log.WriteLog(LogLevel.DEBUG, "DeploySystemProfilePolicyWorkItem - myProfile.GenSysScrSaver not exist");
                                        myProfile.GenSysScrSaver = string.Empty;
                                        myProfile.GenSysScrSaverEnable = false;
                                        bWPOrScrSaverNotExist = true;
                                    }
                                }
                            }
                        }

                        // The store is updated only when a file was found missing, and the old and
                        // new names are the same, so the stored profile matches what is actually
                        // deployed.
                        if (bWPOrScrSaverNotExist)
                        {
                            _log.WriteLog(LogLevel.DEBUG, "DeploySystemProfilePolicyWorkItem - bWPOrScrSaverNotExist modify policy");
                            myPolicyProfileMgr.EditProfile(ProfileName, ProfileName, myProfile);
                        }
                    }
                    
                    //Prepare Profile Xml for Sending
                    string fileNameTmp = string.Format("{0}\\{1}_{2}.xml", CommDef.DBPath(), CommDef.TmpDeployProfile, UUID);
                    // Deleting any leftover file first means the temporary store below starts
                    // empty, so the profile added as "1" is the only entry.
                    if (System.IO.File.Exists(fileNameTmp))
                    {
                        System.IO.File.Delete(fileNameTmp);
                    }

                    // The store name here and the path built in SendProfile both come from
                    // TmpDeployProfile plus the UUID. The two format strings must stay in step, or
                    // SendProfile will open a different file.
                    SysPfMgr.IPolicyProfileMgr myPolicyProfileMgrTmp = SysPfMgr.PolicyFactory.GetPolicyProfileMgr(CommDef.DBPath(), string.Format("{0}_{1}", CommDef.TmpDeployProfile, UUID));
                    // The profile is stored as "1", matching the "1.xml" name that SendProfile
                    // gives the agent.
                    myPolicyProfileMgrTmp.NewProfile("1", myProfile);

                    _log.WriteLog(LogLevel.DEBUG, string.Format("DeploySystemProfilePolicyWorkItem - doAction File: {0} is existed: {1}", fileNameTmp, System.IO.File.Exists(fileNameTmp)));
                //Send Profile Xml for Deployment
                    SendProfile(ref strResult);
                }
                catch (EndpointNotFoundException ex)
                {
                    // EndpointNotFoundException must come before the general Exception handler.
                    // Both branches add the same failure marker and write a failed logbook entry.
                    _log.WriteLog(LogLevel.CRITICAL, string.Format("DeploySystemProfilePolicyWorkItem EndpointNotFoundException: Message: {0}, Stack: {1}", ex.Message, ex.StackTrace));
                    strResult.Add("DepolySystemProfileFailed");

                    //write Log                        
                    try
                    {
                        //write Fail years entry
                        LogbookEntry myLog = new LogbookEntry(DateTime.Now, UUID, ComputerName, LogbookAction.DistDeviceProfile, LogbookResult.Failed);
                        XMLParser.ILogbook myLogbook = XMLParser.LogbookFactory.GetLogbookMgr(CommDef.DBPath());
                        // Logbook errors are swallowed here so the finally block still reports to
                        // the caller and releases the mutex.
                        myLogbook.Insert(myLog);
                    }
                    catch
                    {
                    }
                }
                catch (Exception ex)
                {
                    _log.WriteLog(LogLevel.CRITICAL, string.Format("DeploySystemProfilePolicyWorkItem Exception: Message: {0}, Stack: {1}", ex.Message, ex.StackTrace));
                    strResult.Add("DepolySystemProfileFailed");

                    //write Log                        
                    try
                    {
                        //write Fail years entry
                        LogbookEntry myLog = new LogbookEntry(DateTime.Now, UUID, ComputerName, LogbookAction.DistDeviceProfile, LogbookResult.Failed);
                        XMLParser.ILogbook myLogbook = XMLParser.LogbookFactory.GetLogbookMgr(CommDef.DBPath());
                        myLogbook.Insert(myLog);
                    }
                    catch
                    {
                    }
                }
                finally
                {
                    try
                    {
                        // The UUID is always the last element of the result. When SendProfile adds
                        // nothing (an empty reply to its first command), the caller receives only
                        // the UUID.
                        strResult.Add(UUID);
                        if (myRemote != null)
                        {
                            myRemote.Invoke(strResult);
                        }

                        // Closing happens inside this try so that a failure here is logged and
                        // still reaches ReleaseMutex.
                        _console.Close();
                    }
                    catch (Exception ex)
                    {
                        _log.WriteLog(LogLevel.CRITICAL, string.Format("DeploySystemProfilePolicyWorkItem _console.Close() ExMsg: {0}, Stack: {1}", ex.Message, ex.StackTrace));
                    }
                    myMutex.ReleaseMutex();
                }
            }
            
        }

        /// <summary>
        /// Sends the encrypted collect-policy command and decrypts every reply element in place.
        /// Returns true only when the first decrypted element is "OK"; an empty reply gives false.
        /// </summary>
        private bool CollectCurrentPolicyOnAgent()
        {
            _log.WriteLog(LogLevel.DEBUG, "CollectCurrentPolicyOnAgent() Start");

            bool bRst = false;

            List<string> param = new List<string>();
            param.Add(WcfBase.WcfBasicFunc.EncryptTxt(CAComm.WcfCmd._CMD_CollectCurrentPolicy, AuthKey));
            List<string> cmdResult = _console.CmdA(param);

            if (cmdResult.Count > 0)
            {
                for (int i = 0; i < cmdResult.Count; i++)
                {
                    cmdResult[i] = WcfBase.WcfBasicFunc.DecryptTxt(cmdResult[i], AuthKey);
                }

                if (cmdResult[0].Equals("OK"))
                {
                    bRst = true;
                    _log.WriteLog(LogLevel.DEBUG, "CollectCurrentPolicyOnAgent() Success");
                }
            }

            _log.WriteLog(LogLevel.DEBUG, "CollectCurrentPolicyOnAgent() End");

            return bRst;
        }

        /// <summary>
        /// Uploads one attached file to the agent in three steps. It copies the source to a
        /// UUID-tagged temporary file, sends a set-file command naming the policy-related file type
        /// and the file's name, and then streams the temporary copy if that command answers "OK".
        /// Returns true only when the first decrypted reply to the stream is "OK". Any exception,
        /// including a failed copy, is logged and returns false.
        /// </summary>
        private bool SendNonExecuteFile(SendNoExecuteFileType type, string strSourceFileName)
        {
            _log.WriteLog(LogLevel.DEBUG, "SendNonExecuteFile() Start");

            bool bRst = false;

            try
            {
                // A dot must exist with at least one character after it, otherwise nothing is sent
                // and the method returns false.
                if ((strSourceFileName.LastIndexOf(".") != -1) && ((strSourceFileName.LastIndexOf(".") + 1) < strSourceFileName.Length))
                {
                    string strFileNameWithOutExt = strSourceFileName.Substring(0, strSourceFileName.LastIndexOf("."));
                    _log.WriteLog(LogLevel.DEBUG, string.Format("SendNonExecuteFile() File Without Ext. Name: {0}", strFileNameWithOutExt));
                    string strFileNameExtName = strSourceFileName.Substring(strSourceFileName.LastIndexOf("."));
                    _log.WriteLog(LogLevel.DEBUG, string.Format("SendNonExecuteFile() File Ext. Name: {0}", strFileNameExtName));
                    // The extension keeps its dot and the format adds another one. So
                    // "C:\DB\Policy\Office.jpg" becomes "C:\DB\Policy\Office_<UUID>..jpg".
                    string strTmpFileToSend = string.Format("{0}_{1}.{2}", strFileNameWithOutExt, UUID, strFileNameExtName);
                    _log.WriteLog(LogLevel.DEBUG, string.Format("SendNonExecuteFile() strTmpFileToSend: {0}", strTmpFileToSend));

                    System.IO.File.Copy(strSourceFileName, strTmpFileToSend, true);

                    List<string> SetFilecmdstr = new List<string>();
                    SetFilecmdstr.Add(WcfBase.WcfBasicFunc.EncryptTxt(CAComm.WcfCmd._CMD_SetFile, AuthKey));
                    SetFilecmdstr.Add(WcfBase.WcfBasicFunc.EncryptTxt(CAComm.WcfCmd._CMD_SetFileType_PolictRelatedFile, AuthKey));

                    string strDataName = string.Empty;
                    if (type == SendNoExecuteFileType.WallPaper)
                    {
                        // The agent is told the file's name as the last segment of the profile's
                        // original path, not the cached file's name. For example, "D:\img\sea.jpg"
                        // is sent as "sea.jpg".
                        strDataName = myProfile.GenSysWallpaper.Substring(myProfile.GenSysWallpaper.LastIndexOf("\\") + 1);
                    }
                    else if (type == SendNoExecuteFileType.ScreenSaver)
                    {
                        strDataName = myProfile.GenSysScrSaver.Substring(myProfile.GenSysScrSaver.LastIndexOf("\\") + 1);
                    }
                    SetFilecmdstr.Add(WcfBase.WcfBasicFunc.EncryptTxt(strDataName, AuthKey));

                    List<string> SetFilecmdstrResult = _console.CmdA(SetFilecmdstr);

                    if (SetFilecmdstrResult.Count > 0)
                    {
                        for (int i = 0; i < SetFilecmdstrResult.Count; i++)
                        {
                            SetFilecmdstrResult[i] = WcfBase.WcfBasicFunc.DecryptTxt(SetFilecmdstrResult[i], AuthKey);
                        }

                        List<string> strResultTmp = new List<string>();

                        if (SetFilecmdstrResult[0].Equals("OK"))
                        {
                            using (System.IO.FileStream FStream = new System.IO.FileStream(strTmpFileToSend, System.IO.FileMode.Open))
                            {
                                strResultTmp = _console.FSend(FStream);
                            }
                        }

                        // strReturn stays "Fail" when the set-file reply was not "OK" or the
                        // stream reply was empty.
                        strReturn = "Fail";
                        if (strResultTmp.Count > 0)
                        {
                            strReturn = WcfBase.WcfBasicFunc.DecryptTxt(strResultTmp[0], AuthKey);
                        }

                        if (strReturn == "OK")
                        {
                            bRst = true;

                            _log.WriteLog(LogLevel.DEBUG, "SendNonExecuteFile() Success");
                        }
                    }

                    // The temporary copy is deleted after each attempt, whether the upload
                    // succeeded or not.
                    if (System.IO.File.Exists(strTmpFileToSend))
                    {
                        System.IO.File.Delete(strTmpFileToSend);
                    }
                }
            }
            catch (Exception ex)
            {
                _log.WriteLog(LogLevel.CRITICAL, string.Format("SendNonExecuteFile() ExMsg: {0}, Stack: {1}", ex.Message, ex.StackTrace));
                bRst = false;
            }

            _log.WriteLog(LogLevel.DEBUG, "SendNonExecuteFile() End");

            return bRst;
        }

        /// <summary>
        /// Uploads the temporary profile XML as "1.xml" with the deploy-system-policy file type,
        /// then acts on the agent's reply. It adds an OK or Failed marker to msg and, on "OK",
        /// records the profile as applied to this UUID. It then writes an overall logbook entry
        /// plus one entry per failed item that the agent reports. If the set-file command returns
        /// nothing, none of this happens.
        /// </summary>
        private void SendProfile(ref List<string> msg)
        {
            _log.WriteLog(LogLevel.DEBUG, "SendProfile() Start");

            List<string> SetFilecmdstr = new List<string>();
            SetFilecmdstr.Add(WcfBase.WcfBasicFunc.EncryptTxt(CAComm.WcfCmd._CMD_SetFile, AuthKey));
            SetFilecmdstr.Add(WcfBase.WcfBasicFunc.EncryptTxt(CAComm.WcfCmd._CMD_SetFileType_DeploySystemPolicy, AuthKey));
            SetFilecmdstr.Add(WcfBase.WcfBasicFunc.EncryptTxt("1.xml", AuthKey));
            
            List<string> SetFilecmdstrResult = new List<string>();
            SetFilecmdstrResult = _console.CmdA(SetFilecmdstr);

            if (SetFilecmdstrResult.Count > 0)
            {
                _log.WriteLog(LogLevel.DEBUG, "SendProfile() CmdA() return Count > 0");
                for (int i = 0; i < SetFilecmdstrResult.Count; i++)
                {
                    SetFilecmdstrResult[i] = WcfBase.WcfBasicFunc.DecryptTxt(SetFilecmdstrResult[i], AuthKey);
                }

                List<string> strResultTmp = new List<string>();

                // The file is streamed only when the agent accepts the set-file command; otherwise
                // strResultTmp stays empty and the outcome is "Fail".
                if (SetFilecmdstrResult[0].Equals("OK"))
                {
                    _log.WriteLog(LogLevel.DEBUG, "SendProfile() CmdA() return Success");
                    string strFilePath = string.Format("{0}\\{1}_{2}.xml", CommDef.DBPath(), CommDef.TmpDeployProfile, UUID);
                    _log.WriteLog(LogLevel.DEBUG, string.Format("SendProfile() Original File Path: {0}", strFilePath));

                    using (System.IO.FileStream FStream = new System.IO.FileStream(strFilePath, System.IO.FileMode.Open))
                    {
                        strResultTmp = _console.FSend(FStream);
                    }
                }

                strReturn = "Fail";
                // Every reply line is decrypted here because the failure scan below reads all of
                // them, not just the first.
                for (int i = 0; i < strResultTmp.Count; i++)
                {
                    strResultTmp[i] = WcfBase.WcfBasicFunc.DecryptTxt(strResultTmp[i], AuthKey);
                }

                if (strResultTmp.Count > 0)
                {
                    _log.WriteLog(LogLevel.DEBUG, "SendProfile() FSend() return Count > 0");
                    strReturn = strResultTmp[0];
                }

                if (strReturn == "OK")
                {
                    _log.WriteLog(LogLevel.DEBUG, "SendProfile() FSend() return Success");
                    msg.Add("DepolySystemProfileOK");
                }
                else
                {
                    msg.Add("DepolySystemProfileFailed");
                    foreach (string strTmp in strResultTmp)
                    {
                        _log.WriteLog(LogLevel.ERROR, strTmp);
                    }
                }

                //update applying status
                dBAccess.IAgentMgr myAgentMgr = dBAccess.BRAVATRAFactory.CreateAgentMgr(CommDef.DBPath());
                // The applied policy is recorded only on success. The overall logbook entry below
                // is written for both outcomes.
                if (strReturn == "OK")
                {
                    myAgentMgr.ApplyPolicy(UUID, ProfileName);
                }

                //write result years entry
                LogbookEntry myLog = new LogbookEntry(DateTime.Now, UUID, ComputerName, LogbookAction.DistDeviceProfile, strReturn == "OK" ? LogbookResult.Success : LogbookResult.Failed);
                XMLParser.ILogbook myLogbook = XMLParser.LogbookFactory.GetLogbookMgr(CommDef.DBPath());
                myLogbook.Insert(myLog);

                //write specified Fail logs

                //Log for failed cases
                string strFailed = string.Format(",{0}", (int)ApplyPolicyResult.Failed);

                //Log for disabled, but failed cases
                string strDisableFailed = string.Format(",{0}", (int)ApplyPolicyResult.DisableFailed);

                //Log for not found target devices cases
                string strDeviceNotFound = string.Format(",{0}", (int)ApplyPolicyResult.DeviceNotFound);

                //Log for disabled and not found target devices cases
                string strDisableDeviceNotFound = string.Format(",{0}", (int)ApplyPolicyResult.DisableDeviceNotFound);

                // Reply lines are expected as "action,result" integers. This keeps lines that
                // contain a comma followed by any of the four failure result codes.
                var data = from e in strResultTmp where e.Contains(strFailed) || e.Contains(strDisableFailed) || e.Contains(strDeviceNotFound) || e.Contains(strDisableDeviceNotFound) select e;
                List<string> dataFailList = new List<string>(data);
                ApplyPolicyLogbookMapping obj = ApplyPolicyLogbookMapping.GetInstance();
                foreach (string strDataFail in dataFailList)
                {
                    // There must be at least one character before the comma and at least one after
                    // it. For example, a line "7,5" parses to action 7 and result 5, which are
                    // mapped to logbook values through the mapping singleton.
                    if (strDataFail.IndexOf(",") > 0 && strDataFail.IndexOf(",") + 1 < strDataFail.Length)
                    {
                        int nLogbookAction = 0;
                        int nLogbookResult = 0;
                        try
                        {
                            // A part that is not a number makes Convert throw; the catch skips
                            // that line and carries on with the rest.
                            nLogbookAction = Convert.ToInt32(strDataFail.Substring(0, strDataFail.IndexOf(",")));
                            nLogbookResult = Convert.ToInt32(strDataFail.Substring(strDataFail.IndexOf(",") + 1));

                            myLog = new LogbookEntry(UUID, ComputerName, obj.GetLogAction((PolicyItem)nLogbookAction), obj.GetLogResult((ApplyPolicyResult)nLogbookResult));
                            myLogbook.Insert(myLog);
                        }
                        catch (Exception)
                        {
                            //do nothing, ignore the exception
                        }
                    }
                }
            }
            // The closing log line is written whether or not the agent replied to the set-file
            // command.
            _log.WriteLog(LogLevel.DEBUG, "SendProfile() End");
        }
    }
}
