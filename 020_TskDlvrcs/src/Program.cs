/*
 * Runs a scheduled task given its identifier as the single command-line argument. It either writes
 * an asset report itself or passes the task on to a console server over .NET Remoting IPC. Main
 * first asks CheckifGenerateAssetReportAndExportFile to handle the task locally. Only a false
 * result, meaning the task was found and is not a GenerateAssetReport action, leads Main to
 * forward the identifier. A found GenerateAssetReport task has its report columns built, is
 * exported as an .xls file when Excel is present, and is then passed to UpdateTask. Both methods
 * share the static log, which Main must create before anything else runs.
 */
using System;
using System.Collections.Generic;
using AssMgr;
using CommLib;
using ConRemotObj;
using LogMgr;
using XMLParser;
using System.Globalization;
using System.Runtime.InteropServices;

namespace TskDlvr
{
    /// <summary>
    /// Entry class holding the task-delivery logic, Win32 window imports and the shared log.
    /// </summary>
    class Program
    {
        /// <summary>
        /// Win32 import from user32 that returns a top-level window handle matched by class name
        /// and window title.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        /// <summary>
        /// Win32 import from user32 that changes a window's show state according to nCmdShow.
        /// </summary>
        [DllImport("User32.DLL")]
        private static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        /// <summary>
        /// Shared by both methods; it is assigned at the top of Main, so
        /// CheckifGenerateAssetReportAndExportFile depends on Main running first.
        /// </summary>
        public static Log _Log;
        /// <summary>
        /// Handles one task per run, identified by args[0]. Any other argument count only writes an
        /// error to the log.
        /// </summary>
        static void Main(string[] args)
        {
            _Log = new Log("TskDlvr.txt", true);

            // The one argument is the task identifier, which later goes to GetByBUID and is logged
            // as the task GUID.
            if (1 == args.Length)
            {
                try
                {
                    // Same two-item shape as the message sent to the server: a fixed marker, then
                    // the task identifier.
                    List<String> msg = new List<string>();
                    msg.Add("TaskSchedulerTriger");
                    msg.Add(args[0]);

                    // The check returns true in every case except a found task whose action is not
                    // GenerateAssetReport. A report task, an unknown identifier or any caught
                    // failure therefore ends the run here without forwarding.
                    if (CheckifGenerateAssetReportAndExportFile(msg) == true)
                    {
                        return;
                    }

                    // Builds a remoting proxy for the server object at the named IPC channel URI.
                    // Activator.GetObject makes no connection at this point, so an unreachable
                    // server surfaces as an exception at SendMessageToServer and is caught below.
                    RomoteObjSvr rmtObj_Server = (RomoteObjSvr)Activator.GetObject(typeof(RomoteObjSvr), "ipc://SMB IT Console ServerToTaskClient Channel/Server");
                    
                    if (null != rmtObj_Server)
                    {
                        List<String> siAssetInfo = new List<string>();
                        siAssetInfo.Add("TaskSchedulerTriger");
                        siAssetInfo.Add(args[0]);

                        // Hands the marker and identifier to the console server, which runs the
                        // task's action.
                        rmtObj_Server.SendMessageToServer(siAssetInfo);
                        _Log.WriteLog(LogLevel.Debug, "Deliver to ConSrv: " + siAssetInfo[0] + " and " + siAssetInfo[1]);
                    }
                    else
                    {
                        _Log.WriteLog(LogLevel.Error, "rmtObj_Server is null");
                    }
                }
                catch (Exception exp)
                {
                    // Catches failures from the remote call and anything the check lets escape, so
                    // the process ends after logging instead of crashing.
                    _Log.WriteLog(LogLevel.Fatal, "Exception: " + exp.Message.ToString());
                }
            }
            else
            {
                _Log.WriteLog(LogLevel.Error, "Argument number is not one.");
            }
        }
		
		/// <summary>
		/// Carries out GenerateAssetReport tasks locally and returns false only for other action
		/// types. The order is: look up the task, record a logbook entry, build column headers,
		/// export if possible, then call UpdateTask.
		/// </summary>
		private static bool CheckifGenerateAssetReportAndExportFile(List<String> msg)
        {
            _Log.WriteLog(LogLevel.Debug, "TaskSchedulerAction() - Start");

            try
            {
				// Main always passes two items, so this guard holds for every call from Main.
				if (2 <= msg.Count)
				{
					_Log.WriteLog(LogLevel.Debug, String.Format("TaskSchedulerAction() Task GUID: {0}, DBPath: {1}",
						msg[1], CommDef.DBPath()));

					// Opens the task schedule store at the database path and looks up the task by
					// the identifier in msg[1].
					ITaskScheduleXMLMgr taskscheduleXMLMgr = TaskSchedulerXMLFactory.GetTaskScheduleXMLMgr(CommDef.DBPath());
					// If no task comes back, reading TargetTask.Name throws outside the inner try.
					// The outer catch logs it and the method returns true, so nothing is
					// forwarded.
					TaskData TargetTask = taskscheduleXMLMgr.GetByBUID(msg[1]);

					List<String> actionData = new List<String>();
					actionData.Add(TargetTask.Name);

					try
					{
						// Other action types fall through to return false, leaving execution to
						// the server.
						if (TargetTask.actiontype == TaskXMLParserConst.ActionType.GenerateAssetReport)
						{
							// Records an EXPORT_ASSET information entry whose data is the task
							// name.
							LogbookEntry entryAssetExport = new LogbookEntry(DateTime.Now, string.Empty, string.Empty,
								LogbookAction.EXPORT_ASSET, LogbookResult.Information, actionData);
							// A logbook failure is logged and does not stop report generation.
							try
							{
								ILogbook Logbook = LogbookFactory.GetLogbookMgr(CommDef.DBPath());
								Logbook.Insert(entryAssetExport);
							}
							catch (Exception exp)
							{
								_Log.WriteLog(LogLevel.Error, string.Format("TaskSchedulerAction - ILogbook.Insert() ExMsg: {0}, Stack: {1}",
									exp.Message, exp.StackTrace));
							}

							_Log.WriteLog(LogLevel.Debug, "TaskSchedulerActionWorkItem - LaunchWorkItems() Start");

                            #region Excel Strings Preparation

                            // Every header string below is fetched by key through MUISetting.
                            // Several keys are reused, so some variables hold identical text.
                            string SI_Name = MUISetting.GetMUIString("t_SysInfo") + " & " + MUISetting.GetMUIString("t_HW");
                            string SysName = MUISetting.GetMUIString("t_ComputerName");
                            string HostName = MUISetting.GetMUIString("t_ComputerName");
                            string Model = MUISetting.GetMUIString("t_Model");
                            string Manufacturer = MUISetting.GetMUIString("t_Manufacturer");

                            string OS = MUISetting.GetMUIString("t_OSName");
                            string OS_Ver = MUISetting.GetMUIString("t_Version");
                            string OSManufacturer = MUISetting.GetMUIString("t_OSManufacturer");
                            string AssetTag = MUISetting.GetMUIString("t_AssetTag");

                            string MachineName = MUISetting.GetMUIString("t_ComputerName");
                            string MainboardManufacturer = MUISetting.GetMUIString("t_SysManufacturer");
                            string MainboardModel = MUISetting.GetMUIString("t_SysModel");
                            string MainboardType = MUISetting.GetMUIString("t_Type");

                            string BIOS_Version = MUISetting.GetMUIString("t_BIOSVersion");
                            string BIOS_Date = MUISetting.GetMUIString("t_BIOSDate");
                            string SerielNum = MUISetting.GetMUIString("t_SerielNum");
                            string FirsyBootTime = MUISetting.GetMUIString("t_SysFirsyBootTime");

                            string CPU = MUISetting.GetMUIString("t_Processor");
                            string GPU = MUISetting.GetMUIString("t_Graphic");
                            string RAM = MUISetting.GetMUIString("t_Memory");

                            string HDD = MUISetting.GetMUIString("t_HDD");
                            string ODD = MUISetting.GetMUIString("t_ODD");
                            string Modem = MUISetting.GetMUIString("t_Modem");
                            string Bat = MUISetting.GetMUIString("t_Battery");
                            string BTModule = MUISetting.GetMUIString("t_BT");
                            string Chipset = MUISetting.GetMUIString("t_Chipset");
                            string Sound = MUISetting.GetMUIString("t_Sound");

                            string SW = MUISetting.GetMUIString("t_SW");
                            string Hotfix = MUISetting.GetMUIString("t_Hotfix");
                            string SerNumber = MUISetting.GetMUIString("t_SerielNum");
                            // The BIOS column header is a fixed literal rather than a looked-up
                            // string.
                            string BIOSModule = "BIOS";
                            string CPUModule = MUISetting.GetMUIString("t_Processor");
                            string RAMModule = MUISetting.GetMUIString("t_Memory");
                            string GPUModule = MUISetting.GetMUIString("t_Graphic");
                            string HDDModule = MUISetting.GetMUIString("t_HDD");
                            string ODDModule = MUISetting.GetMUIString("t_ODD");
                            string LANModule = MUISetting.GetMUIString("t_LAN");
                            string MACModule = MUISetting.GetMUIString("MUI_MACADDR");
                            string BTModule2 = MUISetting.GetMUIString("t_BT");
                            string ChipsetModule = MUISetting.GetMUIString("t_Chipset");
                            string WIFIModule = MUISetting.GetMUIString("t_WIFI");
                            string MobileBDM = MUISetting.GetMUIString("t_MobileBD");
                            
                            string SWName = MUISetting.GetMUIString("t_SWName");
                            string Publisher = MUISetting.GetMUIString("t_Publisher");
                            string Date = MUISetting.GetMUIString("t_Date");
                            string Version2 = MUISetting.GetMUIString("t_Version");

                            string HTFName = MUISetting.GetMUIString("t_SWName");
                            string License = MUISetting.GetMUIString("t_SWLicense");
                            string Key = MUISetting.GetMUIString("t_ProductKey");
                            string ExpirationDate = MUISetting.GetMUIString("t_ExpirationDate");
                            string HTFNameModule = MUISetting.GetMUIString("t_Name");
                            string HTFInstallDate = MUISetting.GetMUIString("t_InstallDate");
                            #endregion


                            _Log.WriteLog(LogLevel.Debug, "TaskSchedulerActionWorkItem - LaunchWorkItems(): GenerateAssetReport");

                            AssMgrFactory AssMgrFactory = new AssMgrFactory();
                            IAssMgr theAssetMgr = AssMgrFactory.CreateAssMgr();

                            // Without Excel the export is skipped, but the task is still passed to
                            // UpdateTask below.
                            if (theAssetMgr.CheckExcelInstalled() == true)
                            {
                                _Log.WriteLog(LogLevel.Debug, "Excel is installed.");

                                // The first action-data entry is the output folder. The Count
                                // check comes before indexing so an empty list cannot throw, and a
                                // missing folder skips the export.
                                if ((TargetTask.actionDataList.Count >  0) && (System.IO.Directory.Exists(TargetTask.actionDataList[0])))
                                {
                                    _Log.WriteLog(LogLevel.Debug, "Path is valid. Try to generate report");

                                    // Maps each export section to its sheet name and ordered
                                    // column headers, one entry per sheet.
                                    Dictionary<AssetExport, ExportColumnAndSheetName> columns = new Dictionary<AssetExport, ExportColumnAndSheetName>();

                                    ExportColumnAndSheetName columnsSystem = new ExportColumnAndSheetName();
                                    columnsSystem.SheetName = SI_Name;
                                    // SysName and HostName both come from t_ComputerName, so the
                                    // first two System headers share the same text.
                                    columnsSystem.columns.Add(SysName);

                                    columnsSystem.columns.Add(HostName);
                                    columnsSystem.columns.Add(Model);
                                    columnsSystem.columns.Add(Manufacturer);
                                    columnsSystem.columns.Add(SerNumber);
                                    columnsSystem.columns.Add("UUID");
                                    columnsSystem.columns.Add(OS);
                                    columnsSystem.columns.Add(OS_Ver);
                                    columnsSystem.columns.Add(BIOSModule);
                                    columnsSystem.columns.Add(AssetTag);

                                    columnsSystem.columns.Add(CPU);
                                    columnsSystem.columns.Add(RAM);
                                    columnsSystem.columns.Add(Chipset);
                                    columnsSystem.columns.Add(GPU);
                                    columnsSystem.columns.Add(HDD);
                                    columnsSystem.columns.Add(ODD);
                                    columnsSystem.columns.Add(LANModule);
                                    // A MAC address column follows each network module header: LAN
                                    // here, then WIFI and mobile broadband below.
                                    columnsSystem.columns.Add(MACModule);

                                    columnsSystem.columns.Add(WIFIModule);
                                    columnsSystem.columns.Add(MACModule);
                                    columnsSystem.columns.Add(MobileBDM);
                                    columnsSystem.columns.Add(MACModule);
                                    columnsSystem.columns.Add(Modem);
                                    columnsSystem.columns.Add(BTModule);
                                    columnsSystem.columns.Add(Bat);
                                    columnsSystem.columns.Add(Sound);

                                    // The Software sheet repeats the two computer-name headers,
                                    // then name, publisher, version and date.
                                    ExportColumnAndSheetName columnsSoftware = new ExportColumnAndSheetName();
                                    columnsSoftware.SheetName = SW;
                                    columnsSoftware.columns.Add(SysName);
                                    columnsSoftware.columns.Add(HostName);
                                    columnsSoftware.columns.Add(SWName);
                                    columnsSoftware.columns.Add(Publisher);
                                    columnsSoftware.columns.Add(Version2);
                                    columnsSoftware.columns.Add(Date);

                                    // The Hotfix sheet uses t_SWName for HTFName and t_Name for
                                    // HTFNameModule.
                                    ExportColumnAndSheetName columnsHotfix = new ExportColumnAndSheetName();
                                    columnsHotfix.SheetName = Hotfix;
                                    columnsHotfix.columns.Add(SysName);
                                    columnsHotfix.columns.Add(HostName);
                                    columnsHotfix.columns.Add(HTFName);
                                    columnsHotfix.columns.Add(HTFNameModule);
                                    columnsHotfix.columns.Add(HTFInstallDate);
                                    
                                    // Dictionary.Add throws on a duplicate key, so each
                                    // AssetExport value may appear only once.
                                    columns.Add(AssetExport.System, columnsSystem);
                                    columns.Add(AssetExport.Software, columnsSoftware);
                                    columns.Add(AssetExport.Hotfix, columnsHotfix);

                                    // The file name carries an invariant-culture timestamp whose
                                    // FFFFFFF part drops trailing zeros. For example, a fraction
                                    // of 0.1234500 seconds is written as 12345, which keeps names
                                    // from runs in the same second apart.
                                    theAssetMgr.Export(TargetTask.actionDataList[0]
                                        + string.Format("\\AssetReport_{0}.xls", DateTime.Now.ToString("yyyyMMdd_HHmmss_FFFFFFF", CultureInfo.InvariantCulture)), columns, true);
                                }
                                else
                                {
                                    _Log.WriteLog(LogLevel.Debug, "Path is not invalid. Don't General Repory");
                                }
                            }
                            else
                            {
                                _Log.WriteLog(LogLevel.Debug, "Excel is not installed. Don't General Repory");
                            }

                            // Runs whether or not a report was written.
                            TaskSchedulerUpdater taskSchedulerMgr = new ConSvcTaskScheduler(CommDef.DBPath());
                            taskSchedulerMgr.UpdateTask(TargetTask);
                            
                            // True tells Main the task was handled here and must not be forwarded.
                            return true;
                        }

                        // The only path that returns false.
                        return false;
                    }
                    catch (Exception exp)
                    {
                        // Passes the task to UpdateTask even when report work failed. An exception
                        // thrown here goes to the outer catch.
                        TaskSchedulerUpdater taskSchedulerMgr = new ConSvcTaskScheduler(CommDef.DBPath());
                        taskSchedulerMgr.UpdateTask(TargetTask);
                        
                        _Log.WriteLog(LogLevel.Fatal, string.Format("TaskSchedulerActionWorkItem() LaunchWorkItems() ExceptionMsg: {0}, Stack: {1}",
                            exp.Message, exp.StackTrace));
                    }
				}
            }
            catch (Exception exp)
            {
                // Covers failures in the store lookup and in the catch above. Either way the
                // method still returns true.
                _Log.WriteLog(LogLevel.Fatal, string.Format("Message: {0}, StackTrace: {1}", exp.Message, exp.StackTrace));
            }

            _Log.WriteLog(LogLevel.Debug, "TaskSchedulerAction() - End");

            // Reached after any caught exception, so Main treats a failed local run as handled and
            // does not forward it.
            return true;
        }

    }
}
