/*
 * Pushes a wallpaper image from the console to one agent, tells the agent to apply it, and records
 * the outcome in the logbook. doAction takes the shared work-item mutex and calls base.doAction.
 * SendNonExecuteFile then uploads a UUID-suffixed temporary copy of the image over _console: first
 * a SetFile request, then an FSend of the file stream. After that, doAction sends the apply
 * command and reads the first decrypted reply. Every request and reply string passes through
 * EncryptTxt or DecryptTxt with AuthKey. The finally block closes _console, inserts the logbook
 * entry and releases the mutex, in that order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.ServiceModel;
using System.Threading;
using CAComm;
using CommLib;
using dBAccess;
using LogMgr;
using WcfBase;
using XMLParser;

namespace WcfConsoleService
{
    /// <summary>
    /// Apply wallpaper work item, which invokes when client invokes ConsoleWcfProxy
    /// </summary>
    class ApplyWallpaperWorkItem : WorkItemBasic
    {
        /// <summary>
        /// Console-side path of the image; SendNonExecuteFile copies this file and uploads the
        /// copy.
        /// </summary>
        private string strWallpaperFullPathInConsole;
        protected string ComputerName { get; set; }
        /// <summary>
        /// Initializes a new instance of the ApplyWallpaperWorkItem class.
        /// </summary>
        public ApplyWallpaperWorkItem(string strUUID, string strIP, string authkey, string strComputerName, SendMsgToUI sendToUI, string strWallpaper)
            : base(strUUID, strIP, authkey, sendToUI)
        {
            this.ComputerName = strComputerName;
            this.strWallpaperFullPathInConsole = strWallpaper;
        }

        /// <summary>
        /// Un the task.
        /// </summary>
        public override void doAction()
        {
            // A named Mutex is a system-wide object. Every work item that opens
            // StrWCFWorkItemMutex, including the deploy and rollback items, therefore runs one at
            // a time, even across processes.
            using (Mutex mutex = new Mutex(false, StrWCFWorkItemMutex))
            {                
                this._log.WriteLog(LogLevel.DEBUG, "ApplyWallpaperWorkItem - doAction() Start");
                mutex.WaitOne();
                base.doAction();
                List<String> msg = new List<String>();
                msg.Add(this.strWallpaperFullPathInConsole);

                // The entry starts as FAILED and is switched to OK only when the apply reply is
                // exactly "OK". Exceptions, an empty reply or any other text all leave it FAILED,
                // and finally inserts it.
                LogbookEntry aLogbookEntry = new LogbookEntry(DateTime.Now, this.UUID, this.ComputerName, LogbookAction.ChangeWallpaper, LogbookResult.FAILED);
                 
                try
                {
                    // The upload runs first and the apply command follows it. The logbook result
                    // is decided by the apply reply alone.
                    SendNonExecuteFile(this.strWallpaperFullPathInConsole);
                    List<String> query = new List<string>();
                    query.Add(WcfBasicFunc.EncryptTxt(WcfCmd._CMD_ApplyWallpaper, AuthKey));

                    List<String> reply = _console.CmdA(query);
                    // Stays "Fail" when the agent returns an empty list. Otherwise every element
                    // is decrypted in place, but only the first is compared.
                    string myreply = "Fail";

                    if (reply.Count > 0)
                    {
                        for (int i = 0; i < reply.Count; i++)
                        {
                            reply[i] = WcfBasicFunc.DecryptTxt(reply[i], AuthKey);
                        }

                        myreply = reply[0];
                    }

                    if (myreply == "OK")
                    {
                        this._log.WriteLog(LogLevel.DEBUG, "ApplyWallpaperWorkItem - doAction() Success");
                        aLogbookEntry.LogResult = LogbookResult.OK;                        
                    }
                    else
                    {
                        this._log.WriteLog(LogLevel.DEBUG, "ApplyWallpaperWorkItem - doAction() Failed");
                    }



                }
                catch (EndpointNotFoundException ex)
                {
                    this._log.WriteLog(LogLevel.ERROR, string.Format("ApplyWallpaperWorkItem - EndpointNotFoundException: {0}, stack: {1}", ex.Message, ex.StackTrace));
                }
                catch(Exception ex)
                {
                    this._log.WriteLog(LogLevel.ERROR, string.Format("ApplyWallpaperWorkItem - Exception: {0}, stack: {1}", ex.Message, ex.StackTrace));
                }
                finally
                {
                    try
                    {
                        // Close sits in its own try so that a failing close cannot skip the
                        // logbook insert or the ReleaseMutex below it.
                        _console.Close();
                    }
                    catch (Exception ex)
                    {
                        this._log.WriteLog(LogLevel.ERROR, string.Format("ApplyWallpaperWorkItem - _console.Close() ExMsg: {0}, Stack: {1}", ex.Message, ex.StackTrace));
                    }
                    try
                    {
                        ILogbook outLogbookXMLManager = LogbookFactory.GetLogbookMgr(CommDef.DBPath());
                        outLogbookXMLManager.Insert(aLogbookEntry);
                    }
                    catch (Exception ex)
                    {
                        this._log.WriteLog(LogLevel.ERROR, string.Format("ApplyWallpaperWorkItem - ILogbook.Insert() ExMsg: {0}, Stack: {1}", ex.Message, ex.StackTrace));
                    }                   
                    mutex.ReleaseMutex();
                }
                
                this._log.WriteLog(LogLevel.DEBUG, "ApplyWallpaperWorkItem - doAction() End");
            }
        }




        /// <summary>
        /// Send non executable file
        /// </summary>
        /// <returns>true if success; otherwise, false.</returns>
        private bool SendNonExecuteFile(string strSourceFileName)
        {
            this._log.WriteLog(LogLevel.DEBUG, "ApplyWallpaperWorkItem - SendNonExecuteFile() Start");
            bool rtn = false;
            // Requires a dot that is not the last character. "a.jpg" passes: the dot is at 1 and
            // 1+1 < 5. "a." fails because 1+1 == 2. A name with no dot gets -1 and also fails, so
            // nothing is sent and false is returned.
            if ((strSourceFileName.LastIndexOf(".") != -1) && ((strSourceFileName.LastIndexOf(".") + 1) < strSourceFileName.Length))
            {
                string FileNameWithoutExtended = strSourceFileName.Substring(0, strSourceFileName.LastIndexOf("."));
                string FileExtended = strSourceFileName.Substring(strSourceFileName.LastIndexOf("."));
                // The temporary name adds this.UUID before the extension. File.Copy is called with
                // overwrite true, so a leftover copy with the same name is replaced.
                string TmpFileToSend = string.Format("{0}_{1}.{2}", FileNameWithoutExtended, this.UUID, FileExtended);
                // Takes the text after the last backslash. Example: "C:\\img\\sun.jpg" gives
                // "sun.jpg". With no backslash, LastIndexOf returns -1, +1 gives 0, and the whole
                // string is used.
                string FileNameWithouPath = strSourceFileName.Substring(strSourceFileName.LastIndexOf("\\") + 1);
                File.Copy(strSourceFileName, TmpFileToSend, true);
                try
                {

                #region Send File
                List<String> query = new List<string>();
                query.Add(WcfBasicFunc.EncryptTxt(WcfCmd._CMD_SetFile, AuthKey));
                query.Add(WcfBasicFunc.EncryptTxt(WcfCmd._CMD_SetFileType_SendTaskApplyWallpaper, AuthKey));
                query.Add(WcfBasicFunc.EncryptTxt(FileNameWithouPath, AuthKey));

                List<String> reply = _console.CmdA(query);
                if (reply.Count > 0)
                {
                    int test = 0;
                    for (test = 0; test < reply.Count; test++)
                    {
                        reply[test] = WcfBasicFunc.DecryptTxt(reply[test], AuthKey);
                    }
                    List<String> result = new List<string>();
                    // The file is streamed only after the agent accepts the SetFile request.
                    // Otherwise result stays empty and strReturn remains "Fail".
                    if (reply[0].Equals("OK"))
                    {
                        using (FileStream fs = new FileStream(TmpFileToSend, FileMode.Open))
                        {
                            result = _console.FSend(fs);
                        }
                    }

                    strReturn = "Fail";
                    if (result.Count > 0)
                    {
                        strReturn = WcfBasicFunc.DecryptTxt(result[0], AuthKey);
                    }

                    if (strReturn == "OK")
                    {
                        rtn = true;
                        this._log.WriteLog(LogLevel.DEBUG, "ApplyWallpaperWorkItem - SendNonExecuteFile() Success");
                    }
                }
                #endregion
                }
                finally
                {
                // Runs even if the request or FSend throws, so the temporary copy is removed on
                // every path after File.Copy succeeds.
                if (File.Exists(TmpFileToSend))
                {
                    File.Delete(TmpFileToSend);
                }
                }
            }
            this._log.WriteLog(LogLevel.DEBUG, "ApplyWallpaperWorkItem - SendNonExecuteFile() End");
            return rtn;
        }
    }
}
