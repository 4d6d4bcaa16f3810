/*
 * Runs the action of a scheduled task: it reads the task data held by the base class and either
 * writes an asset report spreadsheet or carries out a per-agent action for every targeted agent.
 * doAction holds a named mutex while it calls LaunchWorkItems and then the base action, so only
 * one holder of that mutex name runs at a time. For report tasks, the sheet and column headers are
 * built from localized strings and handed to the asset manager's export. For other tasks,
 * GetAllTargetUUID turns the task's target type into a list of agent UUIDs from the agent
 * database. Online agents get deploy or power commands on new threads, and offline agents get
 * deploy actions queued in the task queue database. Wake-on-LAN is sent to both online and offline
 * agents.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommLib;
using XMLParser;
using LogMgr;
using dBAccess;
using System.Management;
using System.Threading;
using System.IO;
using AssMgr;
using SysSwMgr;
using System.Globalization;

namespace WcfConsoleService
{
    /// <summary>
    /// Scheduled-task work item that uses the base class's task data (_taskdata), logger (_Log) and
    /// mutex name (StrTskWorkItemMutex).
    /// </summary>
    class TaskSchedulerActionWorkItem : TaskWorkItemBase
    {
        /// <summary>
        /// Looks up the service's live information for an agent UUID; a null result makes
        /// LaunchWorkItems skip that agent.
        /// </summary>
        protected GetAgentInfoInServiceByUUIDCallback myAgentListInService;
        /// <summary>
        /// Authentication key passed unchanged to every per-agent work item and remote command this
        /// class starts.
        /// </summary>
        protected string _AuthKey;
        public TaskSchedulerActionWorkItem(string taskGUID, string AuthKey, SendMsgToUI sendToUI, GetAgentInfoInServiceByUUIDCallback getAgentListCallback) : base(taskGUID, sendToUI)
        {
            // Both values are kept for the later per-agent dispatch in LaunchWorkItems.
            this._AuthKey = AuthKey;
            this.myAgentListInService = getAgentListCallback;
        }
        public override void doAction()
        {

            this._Log.WriteLog(LogLevel.DEBUG, "TaskSchedulerActionWorkItem - doAction() Start");


            // The mutex is named, so every Mutex opened with the same name, in this process or
            // another, shares one lock; initiallyOwned false means it is not taken until WaitOne.
            using (Mutex m = new Mutex(false, StrTskWorkItemMutex))
            {
                // Blocks with no timeout until the lock is free.
                m.WaitOne();

                try
                {
                    // LaunchWorkItems catches and logs its own exceptions, so base.doAction still
                    // runs after a failed dispatch.
                    this.LaunchWorkItems();

                    // Runs after dispatching and still inside the lock.
                    base.doAction();       
                }
                catch (Exception ex)
                {
                    // Only exceptions that escape LaunchWorkItems or base.doAction reach here;
                    // once logged, execution continues to the release below.
                    this._Log.WriteLog(LogLevel.ERROR, String.Format("TaskSchedulerActionWorkItem() ExceptionMsg: {0}, Stack: {1}", ex.Message, ex.StackTrace));
                }

                // Must be called on the same thread that acquired the mutex; because the catch
                // swallows exceptions, this line is reached after both normal and failed runs.
                m.ReleaseMutex();
            }


            this._Log.WriteLog(LogLevel.DEBUG, "TaskSchedulerActionWorkItem - doAction() End");


        }

        /// <summary>
        /// Dispatches the task's action. Threads started here are not joined, so this method
        /// returns and doAction releases the mutex while deploy and power work items may still be
        /// running.
        /// </summary>
        protected void LaunchWorkItems()
        {
            this._Log.WriteLog(LogLevel.DEBUG, "TaskSchedulerActionWorkItem - LaunchWorkItems() Start");

            try
            {

                // All localized labels are fetched before the action type is checked, although
                // only the report branch below reads them. The first sheet's name joins two
                // strings with " & ".
                string str_excel_shee11_system = MUISetting.GetMUIString("t_SysInfo") + " & " + MUISetting.GetMUIString("t_HW");
                string str_excel_col_1_computer_name = MUISetting.GetMUIString("t_ComputerName");
                string str_excel_col_2_systemcategory = MUISetting.GetMUIString("t_ComputerName");
                string str_excel_col_3_model = MUISetting.GetMUIString("t_Model");
                string str_excel_col_4_manufacturer = MUISetting.GetMUIString("t_Manufacturer");
                string str_excel_col_5_os = MUISetting.GetMUIString("t_OSName");
                string str_excel_col_6_os_version = MUISetting.GetMUIString("t_Version");
                string str_excel_col_7_os_manufacturer = MUISetting.GetMUIString("t_OSManufacturer");
                string str_excel_col_8_assettag = MUISetting.GetMUIString("t_AssetTag");
                string str_excel_col_9_agentname_in_db = MUISetting.GetMUIString("t_ComputerName");
                string str_excel_col_10_sys_manufacturer = MUISetting.GetMUIString("t_SysManufacturer");
                string str_excel_col_11_sys_model = MUISetting.GetMUIString("t_SysModel");
                string str_excel_col_12_type = MUISetting.GetMUIString("t_Type");
                string str_excel_col_13_bios_version = MUISetting.GetMUIString("t_BIOSVersion");
                string str_excel_col_14_bios_date = MUISetting.GetMUIString("t_BIOSDate");
                string str_excel_col_15_serialumber = MUISetting.GetMUIString("t_SerielNum");
                string str_excel_col_16_sys_first_boot_time = MUISetting.GetMUIString("t_SysFirsyBootTime");
                string str_excel_col_17_cpu = MUISetting.GetMUIString("t_Processor");
                string str_excel_col_18_gpu = MUISetting.GetMUIString("t_Graphic");
                string str_excel_col_19_memory = MUISetting.GetMUIString("t_Memory");
                string str_excel_col_20_hdd = MUISetting.GetMUIString("t_HDD");
                string str_excel_col_21_odd = MUISetting.GetMUIString("t_ODD");
                string str_excel_col_22_modem = MUISetting.GetMUIString("t_Modem");
                string str_excel_col_23_battery = MUISetting.GetMUIString("t_Battery");
                string str_excel_col_24_bluetooth = MUISetting.GetMUIString("t_BT");
                string str_excel_col_25_chipset = MUISetting.GetMUIString("t_Chipset");
                string str_excel_col_26_sound = MUISetting.GetMUIString("t_Sound");

                // Name of the software sheet.
                string str_excel_shee12_soft = MUISetting.GetMUIString("t_SW");                        

                // Name of the hotfix sheet.
                string str_excel_shee13_hotfix = MUISetting.GetMUIString("t_Hotfix");

                //HW
                string str_excel_col_4_serialumber = MUISetting.GetMUIString("t_SerielNum");
                // The BIOS column header is a fixed literal rather than a localized string.
                string str_excel_col_8_bios_version = "BIOS";
                string str_excel_col_10_cpu = MUISetting.GetMUIString("t_Processor");
                string str_excel_col_11_memory = MUISetting.GetMUIString("t_Memory");
                string str_excel_col_13_gpu = MUISetting.GetMUIString("t_Graphic");
                string str_excel_col_14_hdd = MUISetting.GetMUIString("t_HDD");
                string str_excel_col_15_odd = MUISetting.GetMUIString("t_ODD");
                string str_excel_col_18_lan =  MUISetting.GetMUIString("t_LAN");
                // This one MAC address header is added three times to the system sheet: after the
                // LAN, WiFi and mobile broadband columns.
                string str_excel_col_19_mac_wan = MUISetting.GetMUIString("MUI_MACADDR");
                string str_excel_col_24_bt = MUISetting.GetMUIString("t_BT");
                string str_excel_col_12_chipset = MUISetting.GetMUIString("t_Chipset");
                string str_excel_col_20_wifi = MUISetting.GetMUIString("t_WIFI");
                string str_excel_col_22_mobile_bd = MUISetting.GetMUIString("t_MobileBD");
                
                //S/W
                string str_excel_col_3_soft_name = MUISetting.GetMUIString("t_SWName");
                string str_excel_col_4_soft_publisher = MUISetting.GetMUIString("t_Publisher");
                string str_excel_col_7_soft_date = MUISetting.GetMUIString("t_Date");
                string str_excel_col_6_soft_version = MUISetting.GetMUIString("t_Version");

                //hot fix
                string str_excel_col_3_soft_name_h = MUISetting.GetMUIString("t_SWName");
                string str_excel_shee13_col_4_soft_publisher = MUISetting.GetMUIString("t_SWLicense");
                string str_excel_shee13_col_5_soft_version = MUISetting.GetMUIString("t_ProductKey");
                string str_excel_shee13_col_6_soft_date = MUISetting.GetMUIString("t_ExpirationDate");
                string str_excel_col_4_name_h = MUISetting.GetMUIString("t_Name");
                string str_excel_col_5_soft_installdate = MUISetting.GetMUIString("t_InstallDate");

                // Only the report action skips the agent list; every other action type goes
                // through the per-agent loop in the else branch.
                if (this._taskdata.actiontype == TaskXMLParserConst.ActionType.GenerateAssetReport)
                {

                    this._Log.WriteLog(LogLevel.DEBUG, "TaskSchedulerActionWorkItem - LaunchWorkItems(): GenerateAssetReport");                   

                    //call export method

                    AssMgrFactory assMgrF = new AssMgrFactory();
                    // The asset manager performs both the Excel check and the export.
                    IAssMgr assMgr = assMgrF.CreateAssMgr();

                    // When Excel is not installed, nothing is exported and only a debug line is
                    // logged.
                    if (assMgr.CheckExcelInstalled())
                    {
                        this._Log.WriteLog(LogLevel.DEBUG, "Excel is installed.");
                        // The first action data entry is the output directory; testing Count first
                        // avoids an index exception when the list is empty, and a directory that
                        // does not exist skips the export.
                        if (this._taskdata.actionDataList.Count > 0 && Directory.Exists(this._taskdata.actionDataList[0]))
                        {
                            this._Log.WriteLog(LogLevel.DEBUG, "Path is valid. Try to generate report"); 
                            //build dictionary

                            Dictionary<AssetExport, ExportColumnAndSheetName> para = new Dictionary<AssetExport, ExportColumnAndSheetName>();

                            // The system sheet definition holds its headers in the order they are
                            // added here.
                            ExportColumnAndSheetName ecas_shee11_system = new ExportColumnAndSheetName();
                            ecas_shee11_system.SheetName = str_excel_shee11_system;
                            ecas_shee11_system.columns.Add(str_excel_col_1_computer_name);
                            ecas_shee11_system.columns.Add(str_excel_col_2_systemcategory);
                            ecas_shee11_system.columns.Add(str_excel_col_3_model);
                            ecas_shee11_system.columns.Add(str_excel_col_4_manufacturer);
                            ecas_shee11_system.columns.Add(str_excel_col_4_serialumber);
                            // The UUID column header is a fixed literal, not localized.
                            ecas_shee11_system.columns.Add("UUID");
                            ecas_shee11_system.columns.Add(str_excel_col_5_os);
                            ecas_shee11_system.columns.Add(str_excel_col_6_os_version);
                            ecas_shee11_system.columns.Add(str_excel_col_8_bios_version);
                            ecas_shee11_system.columns.Add(str_excel_col_8_assettag);
                            ecas_shee11_system.columns.Add(str_excel_col_10_cpu);
                            ecas_shee11_system.columns.Add(str_excel_col_11_memory);
                            ecas_shee11_system.columns.Add(str_excel_col_12_chipset);
                            ecas_shee11_system.columns.Add(str_excel_col_13_gpu);
                            ecas_shee11_system.columns.Add(str_excel_col_14_hdd);
                            ecas_shee11_system.columns.Add(str_excel_col_15_odd);
                            ecas_shee11_system.columns.Add(str_excel_col_18_lan);
                            ecas_shee11_system.columns.Add(str_excel_col_19_mac_wan);
                            ecas_shee11_system.columns.Add(str_excel_col_20_wifi);                           
                            ecas_shee11_system.columns.Add(str_excel_col_19_mac_wan);  
                            ecas_shee11_system.columns.Add(str_excel_col_22_mobile_bd);  
                            ecas_shee11_system.columns.Add(str_excel_col_19_mac_wan);  
                            ecas_shee11_system.columns.Add(str_excel_col_22_modem);
                            ecas_shee11_system.columns.Add(str_excel_col_24_bt);
                            ecas_shee11_system.columns.Add(str_excel_col_23_battery);  
                            ecas_shee11_system.columns.Add(str_excel_col_26_sound);  

                            // The software sheet has two identifying columns followed by the name,
                            // publisher, version and date columns.
                            ExportColumnAndSheetName ecas_shee12_soft = new ExportColumnAndSheetName();
                            ecas_shee12_soft.SheetName = str_excel_shee12_soft;
                            ecas_shee12_soft.columns.Add(str_excel_col_1_computer_name);
                            ecas_shee12_soft.columns.Add(str_excel_col_2_systemcategory);
                            ecas_shee12_soft.columns.Add(str_excel_col_3_soft_name);
                            ecas_shee12_soft.columns.Add(str_excel_col_4_soft_publisher);
                            ecas_shee12_soft.columns.Add(str_excel_col_6_soft_version);
                            ecas_shee12_soft.columns.Add(str_excel_col_7_soft_date);

                            // The hotfix sheet uses the same two leading columns, followed by the
                            // name and install date columns.
                            ExportColumnAndSheetName ecas_shee13_hotfix = new ExportColumnAndSheetName();
                            ecas_shee13_hotfix.SheetName = str_excel_shee13_hotfix;
                            ecas_shee13_hotfix.columns.Add(str_excel_col_1_computer_name);
                            ecas_shee13_hotfix.columns.Add(str_excel_col_2_systemcategory);
                            ecas_shee13_hotfix.columns.Add(str_excel_col_3_soft_name_h);
                            ecas_shee13_hotfix.columns.Add(str_excel_col_4_name_h);
                            ecas_shee13_hotfix.columns.Add(str_excel_col_5_soft_installdate);

                            // Each export kind maps to its sheet definition; Dictionary.Add throws
                            // on a repeated key, and each of the three keys is added once here.
                            para.Add(AssetExport.EXPORT_ASSET_SINGLEINFO, ecas_shee11_system);
                            para.Add(AssetExport.EXPORT_ASSET_SOFTWAREINFO, ecas_shee12_soft);
                            para.Add(AssetExport.EXPORT_ASSET_HOTFIXINFO, ecas_shee13_hotfix);

                            // The file path is the directory, a backslash, "AssetReport_" and a
                            // timestamp in the format yyyyMMdd_HHmmss_FFFFFFF, then ".xls".
                            // FFFFFFF drops trailing zeros from the fraction of a second, so a
                            // fraction of .1230000 gives "123". The invariant culture keeps the
                            // digits the same whatever the machine's locale is.
                            assMgr.Export(this._taskdata.actionDataList[0] + String.Format("\\AssetReport_{0}" + ".xls", DateTime.Now.ToString("yyyyMMdd_HHmmss_FFFFFFF", DateTimeFormatInfo.InvariantInfo)), para, true);
                               
                        }
                        else
                        {
                            // Reached when the action data is empty or the directory is missing.
                            this._Log.WriteLog(LogLevel.DEBUG, "Path is not invalid. Don't General Repory"); 
                        }
                    }
                    else
                    {
                        this._Log.WriteLog(LogLevel.DEBUG, "Excel is not installed. Don't General Repory"); 
                    }
             
                }
                else
                {
                    // A UUID listed both in a targeted group and in the task's explicit agent list
                    // appears twice, so the loop below handles it twice.
                    List<string> alluuidList = GetAllTargetUUID();

                    foreach (String uuid in alluuidList)
                    {
                        // Agents the service doesn't know return null and are skipped without
                        // logging.
                        RemoteAgentInfo r1 = this.myAgentListInService(uuid);
                        if (r1 != null)
                        {
                            // Online agents get the action right away; offline agents only get
                            // wake-on-LAN or a queued deploy entry.
                            if (r1.IsOnline)
                            {
                                this._Log.WriteLog(LogLevel.DEBUG, String.Format("TaskSchedulerActionWorkItem - LaunchWorkItems(): Agent is online - {0}", uuid));



                                // This test is a separate if, and the else-if chain starts with
                                // DeploySWPkg. A task has one action type, so at most one branch
                                // runs for an agent.
                                if (this._taskdata.actiontype == TaskXMLParserConst.ActionType.DeployPolicy)
                                {
                                    this._Log.WriteLog(LogLevel.DEBUG, "TaskSchedulerActionWorkItem - LaunchWorkItems(): DeploySystemSettingsProfile");

                                    // When the task has no action data, the profile GUID stays
                                    // empty and is passed on as it is.
                                    String ProfileGuid = String.Empty;
                                    if (this._taskdata.actionDataList.Count > 0)
                                    {
                                        ProfileGuid = this._taskdata.actionDataList.ElementAt(0);
                                    }

                                    DeploySystemProfilePolicyWorkItem wi = new DeploySystemProfilePolicyWorkItem(uuid, r1.IPv4Address, this._AuthKey, r1.ComputerName, null, ProfileGuid);
                                    // Each online agent gets its own thread, started and not
                                    // joined.
                                    Thread workItemThread = new Thread(new ThreadStart(wi.doAction));
                                    workItemThread.Start();
                                }

                                if (this._taskdata.actiontype == TaskXMLParserConst.ActionType.DeploySWPkg)
                                {
                                    this._Log.WriteLog(LogLevel.DEBUG, "TaskSchedulerActionWorkItem - LaunchWorkItems(): DeploySystemSettingsSoftware");

                                    // The software profile GUID comes from the first action data
                                    // entry, or is empty when there is none.
                                    String SoftwareGuid = String.Empty;
                                    if (this._taskdata.actionDataList.Count > 0)
                                    {
                                        SoftwareGuid = this._taskdata.actionDataList.ElementAt(0);
                                    }

                                    //Initialize variables to check filter condition of software profile packages
                                    bool meetFilterCondition = true;

                                    try
                                    {
                                        this._Log.WriteLog(LogLevel.DEBUG, "TaskSchedulerActionWorkItem - LaunchWorkItems(): DeploySystemSettingsSoftware Start check the condition");
                                        AssMgrFactory assMgrF = new AssMgrFactory();
                                        IAssMgr assMgr = assMgrF.CreateAssMgr();
                                        string strDBPath = CommDef.DBPath();
                                        ISysInfoAssMgr systemInfoAssMgr = assMgr.GetSysInfoAssMgr(strDBPath);
                                        // The filters get all stored system info rows and this
                                        // agent's database record and pick out the data they need.
                                        List<AssSystemInfo> lstSystemInfo = systemInfoAssMgr.Query();
                                        IAgentMgr agentMgr = BRAVATRAFactory.CreateAgentMgr(CommDef.DBPath());
                                        AgentInfo agentInfo = new AgentInfo(uuid);
                                        // Fills agentInfo in place, by reference, from the
                                        // database row for this UUID.
                                        agentMgr.GetAgentByUUID(ref agentInfo);

                                        ISoftwaresProfileMgr m = SoftwareFactory.GetSoftwareProfileMgr(CommDef.DBPath());
                                        // Any exception from here on, including one from reading a
                                        // property of the returned profile, is caught below and
                                        // leaves the condition true.
                                        SoftwareProfile profile = m.QueryProfile(SoftwareGuid);

                                        // Application and hotfix profiles are filtered by the
                                        // Windows version flags (7, 8, 8.1 and later) and the
                                        // x86/x64 flags stored with the profile.
                                        if (profile.type == SoftwareProfile.softwareType.SOFTWARE_APPLICATION_PROFILE)
                                        {
                                            //Check os version and platform in the list
                                            meetFilterCondition = SoftwareDeploymentFilter.FilterAgentOSVersionAndPlatform(lstSystemInfo, agentInfo, profile._software.s_w7, profile._software.s_w8, profile._software.s_w81later, profile._software.s_x86, profile._software.s_x64);
                                        }
                                        else if (profile.type == SoftwareProfile.softwareType.SOFTWARE_HOTFIX_UPGRADE_PROFILE)                                        
                                        {
                                            //Check os version and platform in the list                                                                
                                            meetFilterCondition = SoftwareDeploymentFilter.FilterAgentOSVersionAndPlatform(lstSystemInfo, agentInfo, profile._hotfix.h_w7, profile._hotfix.h_w8, profile._hotfix.h_w81later, profile._hotfix.h_x86, profile._hotfix.h_x64);
                                        }
                                        else if (profile.type == SoftwareProfile.softwareType.SOFTWARE_BIOS_UPDATE_PROFILE)
                                        {
                                            //Check the model of the agent
                                            meetFilterCondition = SoftwareDeploymentFilter.FilterAgentModel(lstSystemInfo, agentInfo, profile._bios.b_model);
                                        }


                                        this._Log.WriteLog(LogLevel.DEBUG, "TaskSchedulerActionWorkItem - LaunchWorkItems(): DeploySystemSettingsSoftware End check the condition, result is ==> " + meetFilterCondition);
                                    }
                                    catch (Exception ex)
                                    {
                                        this._Log.WriteLog(LogLevel.ERROR, "TaskSchedulerActionWorkItem - LaunchWorkItems(): DeploySystemSettingsSoftware exception ==> " + ex.ToString());
                                    }


                                    // When the filter passes, the deploy runs on its own thread,
                                    // in the same way as a policy deploy.
                                    if (meetFilterCondition)
                                    {
                                        this._Log.WriteLog(LogLevel.DEBUG, "TaskSchedulerActionWorkItem - LaunchWorkItems(): DeploySystemSettingsSoftware Meet the filter condition");
                                        DeploySoftwarePackageWorkItem wi = new DeploySoftwarePackageWorkItem(uuid, r1.IPv4Address, this._AuthKey, r1.ComputerName, null, SoftwareGuid);
                                        Thread workItemThread = new Thread(new ThreadStart(wi.doAction));
                                        workItemThread.Start();
                                    }
                                    else
                                    {
                                        this._Log.WriteLog(LogLevel.DEBUG, "TaskSchedulerActionWorkItem - LaunchWorkItems(): DeploySystemSettingsSoftware Not meet the filter condition");
                                        // An agent that fails the filter is not deployed to; a
                                        // logbook row with the current time records the skip
                                        // instead.
                                        LogbookEntry le2 = new LogbookEntry(DateTime.Now, uuid, r1.ComputerName, LogbookAction.DEPLOY_POLICY_SOFTWARE, LogbookResult.DEPLOY_POLICY_FAIL_BY_FILETER_CONDITION);
                                        ILogbook myLogbook2 = LogbookFactory.GetLogbookMgr(CommDef.DBPath());
                                        myLogbook2.Insert(le2);
                                    }
                                }
                                else if (this._taskdata.actiontype == TaskXMLParserConst.ActionType.EnterSleep)
                                {
                                    this._Log.WriteLog(LogLevel.DEBUG, "TaskSchedulerActionWorkItem - LaunchWorkItems(): EnterSleep");

                                    // Sends the "AgentSleep" command with an empty argument list
                                    // to this agent's IPv4 address, on a separate thread.
                                    WcfFunc_CmdA handle = new WcfFunc_CmdA(new List<string> { r1.IPv4Address }, this._AuthKey, uuid, r1.ComputerName, "AgentSleep", new List<string>(), null, null);
                                    Thread workItemThread = new Thread(new ThreadStart(handle.doAction));
                                    workItemThread.Start();

                                }
                                else if (this._taskdata.actiontype == TaskXMLParserConst.ActionType.EnterHibernate)
                                {
                                    this._Log.WriteLog(LogLevel.DEBUG, "TaskSchedulerActionWorkItem - LaunchWorkItems(): EnterHibernate");

                                    // Same pattern as sleep, with the "AgentHibernate" command.
                                    WcfFunc_CmdA handle = new WcfFunc_CmdA(new List<string> { r1.IPv4Address }, this._AuthKey, uuid, r1.ComputerName, "AgentHibernate", new List<string>(), null, null);
                                    Thread workItemThread = new Thread(new ThreadStart(handle.doAction));
                                    workItemThread.Start();

                                }
                                else if (this._taskdata.actiontype == TaskXMLParserConst.ActionType.ShutDown)
                                {
                                    this._Log.WriteLog(LogLevel.DEBUG, "TaskSchedulerActionWorkItem - LaunchWorkItems(): ShutDown");

                                    // Same pattern, with the "AgentShutdown" command.
                                    WcfFunc_CmdA handle = new WcfFunc_CmdA(new List<string> { r1.IPv4Address }, this._AuthKey, uuid, r1.ComputerName, "AgentShutdown", new List<string>(), null, null);
                                    Thread workItemThread = new Thread(new ThreadStart(handle.doAction));
                                    workItemThread.Start();

                                }
                                else if (this._taskdata.actiontype == TaskXMLParserConst.ActionType.WakeOn)
                                {
                                    this._Log.WriteLog(LogLevel.DEBUG, "TaskSchedulerActionWorkItem - LaunchWorkItems(): WakeUp");


                                    // The magic packet goes to the agent's stored MAC address even
                                    // though the agent is online; the result is only logged.
                                    if (RemoCtrl.WOL.Wake(r1.MAC))
                                    {
                                        this._Log.WriteLog(LogLevel.DEBUG, "TaskSchedulerActionWorkItem - LaunchWorkItems(): WakeUp - Success");
                                    }
                                    else
                                    {
                                        this._Log.WriteLog(LogLevel.DEBUG, "TaskSchedulerActionWorkItem - LaunchWorkItems(): WakeUp - Failed");
                                    }
                                }
                            }
                            else
                            {
                                // Offline agents get wake-on-LAN or a queued deploy entry; sleep,
                                // hibernate and shutdown do nothing here.
                                this._Log.WriteLog(LogLevel.DEBUG, String.Format("TaskSchedulerActionWorkItem - LaunchWorkItems(): Agent is offline - {0}", uuid));


                                // A task queue manager is created for each offline agent in the
                                // loop.
                                ITaskQueueMgr taskQueueMgr = TaskQueueFactory.GetTaskQueueMgr(CommDef.DBPath());


                                if (this._taskdata.actiontype == TaskXMLParserConst.ActionType.WakeOn)
                                {
                                    this._Log.WriteLog(LogLevel.DEBUG, "TaskSchedulerActionWorkItem - LaunchWorkItems(): WakeUp");


                                    // Wake-on-LAN is the one action sent at once to an offline
                                    // agent, using the MAC address the service has for it.
                                    if (RemoCtrl.WOL.Wake(r1.MAC))
                                    {
                                        this._Log.WriteLog(LogLevel.DEBUG, "TaskSchedulerActionWorkItem - LaunchWorkItems(): WakeUp - Success");


                                    }
                                    else
                                    {
                                        this._Log.WriteLog(LogLevel.DEBUG, "TaskSchedulerActionWorkItem - LaunchWorkItems(): WakeUp - Failed");


                                    }

                                }
                                else if (this._taskdata.actiontype == TaskXMLParserConst.ActionType.DeployPolicy)
                                {
                                    this._Log.WriteLog(LogLevel.DEBUG, "TaskSchedulerActionWorkItem - LaunchWorkItems(): DeploySystemSettingsProfile");

                                    // The queued entry carries the first action data entry, or an
                                    // empty string when there is none, as its only data item.
                                    string TaskGuid = String.Empty;
                                    if (this._taskdata.actionDataList.Count > 0)
                                    {
                                        TaskGuid = this._taskdata.actionDataList.ElementAt(0);
                                    }

                                    List<String> dataList = new List<string>();
                                    dataList.Add(TaskGuid);

                                    // Stored under this agent's UUID as a policy deploy entry.
                                    taskQueueMgr.Insert(new TaskQueueEntry(uuid, TaskQueueCategory.TASKQUEUE_POLICY, TaskQueueItem.TASKQUEUE_POLICY_DEPLOY_TASK, dataList));

                                }
                                else if (this._taskdata.actiontype == TaskXMLParserConst.ActionType.DeploySWPkg)
                                {
                                    this._Log.WriteLog(LogLevel.DEBUG, "TaskSchedulerActionWorkItem - LaunchWorkItems(): DeploySystemSettingsSoftware");

                                    // The software GUID is taken from the action data in the same
                                    // way as the profile GUID above.
                                    string SoftwareGuid = String.Empty;
                                    if (this._taskdata.actionDataList.Count > 0)
                                    {
                                        SoftwareGuid = this._taskdata.actionDataList.ElementAt(0);
                                    }

                                    List<String> dataList = new List<string>();
                                    dataList.Add(SoftwareGuid);

                                    // Stored under this agent's UUID as an application package
                                    // deploy entry. No filter check runs before queuing.
                                    taskQueueMgr.Insert(new TaskQueueEntry(uuid, TaskQueueCategory.TASKQUEUE_APPLICATIOON, TaskQueueItem.TASKQUEUE_APPLICATION_DEPLOY_SOFTWARE_PACKAGE, dataList));
                                }
                            }
                        }


                    }
                }
            }
            catch (Exception ex)
            {
                // The try covers the whole agent loop, so an exception for one agent stops
                // dispatch to every agent after it.
                this._Log.WriteLog(LogLevel.ERROR, String.Format("TaskSchedulerActionWorkItem() LaunchWorkItems() ExceptionMsg: {0}, Stack: {1}", ex.Message, ex.StackTrace));
            }


            this._Log.WriteLog(LogLevel.DEBUG, "TaskSchedulerActionWorkItem - LaunchWorkItems() End");
        }

        /// <summary>
        /// Turns the task's target type into a list of agent UUIDs. Target types not handled below
        /// leave the list empty.
        /// </summary>
        protected List<String> GetAllTargetUUID()
        {
            List<AgentInfo> alllist = new List<AgentInfo>();

            IAgentMgr myAgent = BRAVATRAFactory.CreateAgentMgr(CommDef.DBPath());

            if (this._taskdata.targettype == TaskXMLParserConst.TargetType.AllAgents)
            {
                // The agent lists are filled through ref parameters into alllist.
                myAgent.GetAgent(ref alllist);
            }
            else if (this._taskdata.targettype == TaskXMLParserConst.TargetType.AllGrouped)
            {
                myAgent.GetAgentsGrouped(ref alllist);
            }
            else if (this._taskdata.targettype == TaskXMLParserConst.TargetType.AllNotGroup)
            {
                myAgent.GetAgentsNotGrouped(ref alllist);
            }
            else if (this._taskdata.targettype == TaskXMLParserConst.TargetType.SpecialAgents)
            {
                // SpecialAgents combines the members of each listed group with the explicit agent
                // UUIDs added further down.
                this._Log.WriteLog(LogLevel.DEBUG, "TaskSchedulerActionWorkItem - GetAllTargetUUID(): this._taskdata.targettype =  TaskXMLParserConst.TargetType.Normal");

                foreach (String strGroup in this._taskdata.groupList)
                {
                    this._Log.WriteLog(LogLevel.DEBUG, String.Format("TaskSchedulerActionWorkItem - GetAllTargetUUID(): strGroup =  {0}", strGroup));

                    // This reserved group name selects the ungrouped agents, not a group with that
                    // name.
                    if (strGroup == CommDef.Group_UngroupedClient)
                    {

                        List<AgentInfo> unGroupedList = new List<AgentInfo>();
                        myAgent.GetAgentsNotGrouped(ref unGroupedList);
                        foreach (AgentInfo agent in unGroupedList)
                        {
                            alllist.Add(agent);
                        }
                    }
                    else
                    {
                        List<AgentInfo> agentList = new List<AgentInfo>();
                        // Members of a named group are fetched one group at a time and added to
                        // the shared list.
                        myAgent.GetAgentsInGroup(ref agentList, strGroup);
                        foreach (AgentInfo agent in agentList)
                        {
                            this._Log.WriteLog(LogLevel.DEBUG, String.Format("TaskSchedulerActionWorkItem - GetAllTargetUUID(): Add dBAccess.AgentInfo: {0} in Target", agent.ComputerName));
                            alllist.Add(agent);
                        }
                    }
                }
            }



            // Only the UUIDs are kept. The list is copied so that more entries can be appended
            // below.
            IEnumerable<string> agentUUIDList = alllist.Select(u1 => u1.UUID);
            List<String> alluuidList = new List<string>(agentUUIDList);

            // Explicit agent UUIDs are added without checking for repeats, so an agent can appear
            // both through a group and through this list.
            if (this._taskdata.targettype == TaskXMLParserConst.TargetType.SpecialAgents)
            {
                foreach (string uuid in this._taskdata.agentList)
                {
                    alluuidList.Add(uuid);
                }
            }           


            return alluuidList;
        }
    }
}
