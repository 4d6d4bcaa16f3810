/*
 * Reads a device's stored AMT credentials from the database, connects to the device with them,
 * saves the reported version and tells the UI whether the connection worked. The constructor only
 * stores the address, UUID, computer name and UI callback. doAction does all the work and records
 * the outcome as a logbook entry.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using LogMgr;
using CommLib;
using XMLParser;

namespace WcfConsoleService
{
    internal class AMTWorkItemBasic
    {
        protected string _IP { get; set; }
        protected string _UUID { get; set; }
        protected string ComputerName { get; set; }
        protected Log _Log = new Log("ConSvcWorkItem.txt", true);
        protected SendMsgToUI myRemote;
        public AMTWorkItemBasic(string strIP, string strUUID, string strComputerName, SendMsgToUI sendToUI)
        {
            this._IP = strIP;
            this._UUID = strUUID;
            this.ComputerName = strComputerName;
            myRemote = sendToUI;
        }
        public virtual void doAction()
        {
            dBAccess.IHWIntelAMTMgr hwMgr = dBAccess.ADBHWInnerFactory.CreateIntelAMTMgr(CommDef.DBPath(), _UUID);
            List<dBAccess.INTELAMT> amt = new List<dBAccess.INTELAMT>();
            hwMgr.Gets(ref amt);
            // The entry starts as FAIL and is switched to SUCCESS only after a successful
            // connection. Both the no-record path and the failed-connection path therefore log a
            // failure.
            LogbookEntry logbook = new LogbookEntry(DateTime.Now, this._UUID, this.ComputerName, LogbookAction.GET_AMT_VERSION, LogbookResult.FAIL);
            if (amt.Count > 0)
            {
                _Log.WriteLog(LogLevel.DEBUG, "AMTWorkItemBasic() try to get Intel AMT");
                // Only the first stored record is used when several exist.
                string userName = amt[0].UserName;
                string password = amt[0].Password;
                iAMTHLAPI.iAMT myiAMT = new iAMTHLAPI.iAMT(this._IP, userName, password);
                if (myiAMT.IsInitialized)
                {
                    _Log.WriteLog(LogLevel.DEBUG, "AMTWorkItemBasic() Intel AMT Initialize Success");
                    // The version is stored as major and minor joined by a dot. For example, major
                    // 9 and minor 1 give "9.1".
                    hwMgr.UpdateVersion(String.Format("{0}.{1}", myiAMT.MajorVersion, myiAMT.MinorVersion));
                    List<string> AMTMsgForUpdateGUI = new List<string>();
                    AMTMsgForUpdateGUI.Add("Remote_AMTGetVersion_OK");
                    logbook.LogResult = LogbookResult.SUCCESS;
                    AMTMsgForUpdateGUI.Add(_UUID);
                    // The UI message is a two-entry list: the result key first, then the UUID.
                    myRemote(AMTMsgForUpdateGUI);
                }
                else
                {
                    List<string> AMTMsgForUpdateGUI = new List<string>();
                    AMTMsgForUpdateGUI.Add("Remote_AMTGetVersion_Fail");
                    AMTMsgForUpdateGUI.Add(_UUID);
                    myRemote(AMTMsgForUpdateGUI);
                }
            }
            else
            {
                // No UI message is sent on this path; only the logbook entry below records it.
                _Log.WriteLog(LogLevel.DEBUG, "AMTWorkItemBasic - No AMT data in the database, dp nop");
            }
            // The logbook insert runs on every path, and a failure here is only logged. Exceptions
            // from the database read or the connection above are not caught and leave doAction
            // before reaching this point.
            try
            {
                ILogbook mgr = LogbookFactory.GetLogbookMgr(CommDef.DBPath());
                mgr.Insert(logbook);
            }
            catch (Exception ex)
            {
                _Log.WriteLog(LogLevel.ERROR, String.Format("AMTWorkItemBasic - ILogbook.Insert() ExMsg: {0}, Stack: {1}", ex.Message, ex.StackTrace));
            }
        }
    }
}
