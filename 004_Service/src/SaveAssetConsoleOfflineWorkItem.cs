/*
 * Loads an agent's offline asset XML file into the database, queues a follow-up task for that
 * agent and tells the UI the save is done. When <DBPath>\AssetFile\<UUID>.xml exists, the
 * software, hotfix, system configuration and hardware stores for that UUID are cleared and
 * refilled from the parsed file, the agent's computer name is updated, and the file is deleted.
 * The task queue entry and the "AgentSaveAssetChange_Done" message are produced whether or not the
 * file existed or parsed.
 */
using System.Collections.Generic;
using System.Threading;

using LogMgr;
using dBAccess;
using XMLParser;
using CommLib;
using AssColEng;

namespace WcfConsoleService
{
    public class SaveAssetConsoleOfflineWorkItem
    {
        /// <summary>
        /// Agent identifier; it selects the XML file name, the per-agent stores and the queued
        /// task.
        /// </summary>
        private string UUID;
        protected Log _Log;
        private SendMsgToUI myRemote;

        public SaveAssetConsoleOfflineWorkItem(string strUUID, SendMsgToUI sndMsgToUI)
        {
            _Log = new Log("ConSvc.txt", true);
            UUID = strUUID;
            myRemote = sndMsgToUI;
        }

        public void doAction()
        {
            _Log.WriteLog(LogLevel.INFO, string.Format("SaveAssetConsoleWorkItem - doAction({0}) Start",UUID));

            // Path example: for an agent ID such as "A1" the file checked is
            // <DBPath>\AssetFile\A1.xml.
            if (System.IO.File.Exists(CommDef.DBPath() + "\\AssetFile\\" + UUID + ".xml"))
            {
                _Log.WriteLog(LogLevel.INFO, string.Format("SaveAssetConsoleWorkItem - doAction({0}) File is exist", UUID));

                ISoftware iSW = BRAVATRAFactory.CreateSoftware(CommDef.DBPath(), UUID);
                IHotfix iHF = BRAVATRAFactory.CreateHotfix(CommDef.DBPath(), UUID);
                ISysConfiguration iSC = BRAVATRAFactory.CreateSysConfiguration(CommDef.DBPath(), UUID);
                IHardwareMgr iHW = BRAVATRAFactory.CreateHardwareMgr(CommDef.DBPath(), UUID);
                IAgentMgr iAgtMgr = BRAVATRAFactory.CreateAgentMgr(CommDef.DBPath());

                // Clearing first makes the insert below replace the agent's previous rows rather
                // than add to them.
                iSW.Clear();
                iHF.Clear();
                iSC.Clear();
                iHW.Clear();

                AssetInfo assetInfo = new AssetInfo(true);
                XMLParserEng fileEng = new XMLParserEng(true);

                // If parsing fails, the four stores stay cleared and the XML file is kept on disk.
                if (fileEng.ReadAssetInfo(CommDef.DBPath() + "\\AssetFile", UUID, ref assetInfo))
                {
                    int iCount = 0;

                    // Insert software
                    List<Software> liSw = assetInfo.Softwares;
                    iCount += iSW.Insert(ref liSw);

                    // Insert Hotfix
                    List<Hotfix> liHF = assetInfo.Hotfixs;
                    iCount += iHF.Insert(ref liHF);

                    // Insert SysConfiguration
                    List<SysConfiguration> liSyscfg = new List<SysConfiguration>();
                    liSyscfg.Add(assetInfo.SysConfiguration);
                    iCount += iSC.Insert(ref liSyscfg);

                    // Insert Hardware
                    iCount += iHW.Insert(assetInfo.Hardware);

                    AgentInfo agtInfo = new AgentInfo(UUID);
                    // The agent record is looked up by UUID and its computer name replaced with
                    // the one reported in the asset file.
                    iAgtMgr.GetAgentByUUID(ref agtInfo);
                    if (agtInfo != null)
                    {
                        agtInfo.ComputerName = assetInfo.SysConfiguration.oscsname;
                        iAgtMgr.ModifyAgent(agtInfo);
                    }
                    // The file is deleted only after every insert has run, so an exception above
                    // leaves it in place.
                    System.IO.File.Delete(CommDef.DBPath() + "\\AssetFile\\" + UUID + ".xml");
                }
            }
            else
            {
                _Log.WriteLog(LogLevel.INFO, string.Format("SaveAssetConsoleWorkItem - doAction({0}) File is NOT exist", UUID));
            }

            // Runs in every path, including a missing file, so the follow-up asset task is always
            // queued.
            ITaskQueueMgr iTaskQueMgr = TaskQueueFactory.GetTaskQueueMgr(CommDef.DBPath());

            iTaskQueMgr.Insert(new TaskQueueEntry(UUID,
                TaskQueueCategory.TaskQueueCategory_AgentTask, TaskQueueItem.TaskQueueItem_SajAsset));

            List<string> sendMsgOK = new List<string>();
            sendMsgOK.Add("AgentSaveAssetChange_Done");
            sendMsgOK.Add(UUID);
            // The message is sent on a new thread; doAction returns without waiting, and
            // SendMessageToUIThread copies the list and logs any exception from the send.
            SendMessageToUIThread _sendToUIThread =
                new SendMessageToUIThread(sendMsgOK, myRemote);
            Thread _uiUpdThread = new Thread(_sendToUIThread.doAction);
            _uiUpdThread.Start();

            _Log.WriteLog(LogLevel.INFO, string.Format("SaveAssetConsoleWorkItem - doAction({0}) End",UUID));
        }
    }
}
