/*
 * Runs a dialog that creates a new scheduled task or edits an existing one, then stores it in the
 * task database and tells the server about it. The constructor loads localized text, fills the
 * frequency, action, policy and software lists, and builds one schedule control per frequency. In
 * edit mode it also copies the given TaskData into the controls. Selection handlers swap the
 * schedule control shown in Grid_Middle, show the matching action panel and refit the window
 * height, while ChcekSaveButton keeps Save in step with the name, the action's needs and the
 * target list. Button_Save_Click reads every control back into a new TaskData, adds or edits it,
 * sends the task GUID to the server, and closes with a true DialogResult.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

using Microsoft.Win32;

using XMLParser;
using dBAccess;
using LogMgr;
using SWLicMgr;
using AssMgr;
using Cert;
using CommLib;
using System.Windows.Forms;

using TaskDef = CommLib.TaskXMLParserConst;

namespace ConUI
{
    /// <summary>
    /// Interaction logic for Window_Task.xaml
    /// </summary>
    public partial class Window_Task : Window
    {
        /// <summary>
        /// Index passed to GetDeviceCaps to ask for the screen's vertical resolution in pixels;
        /// used only when UpdateWindowHeight centers the window.
        /// </summary>
        private const int VERTRES = 10;

        /// <summary>
        /// True when an existing task is being edited; fixed in the constructor. Save reads it to
        /// choose Edit over Add, to skip the name-exists check and to skip the enable prompt.
        /// </summary>
        private bool _IsEdit; 
        /// <summary>
        /// Set to true by the first run of ComboBox_Duration_SelectionChanged.
        /// </summary>
        private bool _IsInited; 
        /// <summary>
        /// Enabled state written to the saved task. For a new task it is false until the enable
        /// prompt in Save is confirmed; when editing it is the stored value.
        /// </summary>
        private bool _IsTaskEnabled;
        /// <summary>
        /// Guards the one-time vertical centering in UpdateWindowHeight. Window_Loaded clears it,
        /// so the first size change after loading centers the window again.
        /// </summary>
        private bool _IsLocationSet;

        /// <summary>
        /// Task given by the caller. In edit mode it seeds the controls, and in both modes it is
        /// handed to each schedule control.
        /// </summary>
        private XMLParser.TaskData _task;

        /// <summary>
        /// One schedule control per frequency, all built in the constructor. Only the one matching
        /// ComboBox_Duration sits in Grid_Middle at a time, and Save reads the times from that one.
        /// </summary>
        private UserControl_Task_Daily          _Daily;         // daily
        private UserControl_Task_Weekly         _Weekly;        // weekly
        private UserControl_Task_Monthly_Win7   _Monthly;       // monthly
        private UserControl_Task_OnTime         _OnTime;        // on time 

        // dBAccess
        private IAgentMgr myAgentMgr;

        /// <summary>
        /// Recreated on every software license selection change.
        /// </summary>
        private XMLSWLicFactory mySWKeyFactory;

        // For custom language support
        string   MUI_Title = "Create a task";                                                   /* Dialog title */
        /// <summary>
        /// These English defaults are replaced in GetMUIText, which the constructor calls before
        /// any of them is put on a control.
        /// </summary>
        string   MUI_TaskName = "Task name";                                                    /* Task name label */
        string   MUI_Duration = "Duration";                                                    /* Duration label */
        string   MUI_Action = "Action";                                                         /* Action label */
        string   MUI_AppliedComputers = "Applied groups and clients";                           /* Applied Computers label */
        string   MUI_Add = "Add";                                                               /* Add button */
        string   MUI_Delete = "Delete";                                                         /* Delete button */
        string   MUI_Save = "Save";                                                             /* Save button */
        string   MUI_Cancel = "Cancel";                                                         /* Cancel button */
        string   MUI_Monthly = "Monthly";                                                       /* Monthly label */
        string   MUI_Weekly = "Weekly";                                                         /* Weekly label */
        string   MUI_Daily = "Daily";                                                           /* Daily label */
        string   MUI_OneTime = "One time";                                                      /* One Time label */
        string   MUI_Wallpaper = "Apply wallpaper";                                             /* Apply wallpaper label */
        string   MUI_DeploySoftwareLicense = "Deploy software license";                         /* Deploy software label */
        string   MUI_DeployPolicy = "Deploy policy";                                            /* Deploy policy label */
        string   MUI_DeploySoftware = "Deploy software";                                        /* Deploy software label */
        string   MUI_EnterSleep = "Sleep";                                                      /* Sleep label */
        string   MUI_EnterHibernate = "Hibernate";                                              /* Hibernate label */
        string   MUI_ShutDown = "Shut down";                                                    /* Shut down label */
        string   MUI_WakeUp = "Wake on";                                                        /* Wake on label */
        string   MUI_GenerateAssetReport = "Generate asset report";                             /* Generate asset report label */

        string   MUI_AddClientTitle = "Add user for this task.";                                /* Click to add clients */
        string   MUI_AddClientDesc = "Please select clients.";                                  /* Please select clients */
        string   MUI_Name = "Name";                                                             /* Name label */
        string   MUI_UngroupedComputers = "Ungrouped clients";                                  /* Ungroup computers in the group list */
        string   MUI_Software = "Software";                                                     /* Software label */
        string   MUI_License = "License key";                                                   /* License key label */
        string   MUI_Policy = "Policy";                                                         /* Policy label */
        string   MUI_Browse = "Browse";                                                         /* Browse button */

        /// <summary>
        /// When not empty, ComboBox_SWLicense_Software_SelectionChanged selects the matching key
        /// from the reloaded key list. It then clears this value, so the preselection happens only
        /// once.
        /// </summary>
        private string _defaultLicenseKey = string.Empty;                                       /* Return back the check license key for edit mode */
        /// <summary>
        /// Identifies the task in the database and in the Remote_Task_Add or Remote_Task_Edit
        /// message to the server. A new task gets a fresh GUID; an edited task keeps its stored
        /// one.
        /// </summary>
        private string _taskGuid = string.Empty;                                                /* GUID for this task, if it is for edit mode, the GUID is loaded from database */

        
        /// <summary>
        /// Builds the dialog for adding (bEdit false) or editing (bEdit true) the given task. The
        /// order of the combo box Add calls matters, because Save and ChcekSaveButton map selected
        /// indices back to trigger and action types. Reordering those items changes what gets
        /// saved.
        /// </summary>
        public Window_Task(bool bEdit, XMLParser.TaskData task)
        {
            // Named controls exist only after InitializeComponent, so it must run before any
            // control is touched.
            InitializeComponent();
            // Localized strings are loaded first, because every label, button and combo item below
            // takes its text from the MUI fields.
            GetMUIText();

            this.Title = ConUI.Window1._Caption;

            _IsEdit = bEdit;
            _task = task;

            // Add task logo
            BitmapImage logo = new BitmapImage();
            logo.BeginInit();
            // The logo comes from an absolute file URI under the shared image folder. BeginInit
            // and EndInit bracket the property set, so the image loads once the URI is in place.
            logo.UriSource = new System.Uri(Window1._IamgePath + "categoryicon_taskschedule_f.png", UriKind.Absolute);
            logo.EndInit();

            Image_Task.Source = logo;            

            // dBAccess
            myAgentMgr = BRAVATRAFactory.CreateAgentMgr(Window1._DBPath);
            
            // Setting task name and parameters to edit
            TextBlock_Title.Text = MUI_Title;
            // MUI_License is assigned below to the key label, but GetMUIText never sets it, so
            // that label keeps the English default.
            TextBlock_TaskName.Text = MUI_TaskName;
            TextBlock_Duration.Text = MUI_Duration;
            TextBlock_Action.Text = MUI_Action;
            TextBlock_Computers.Text = MUI_AppliedComputers;

            Button_Add.Content = MUI_Add;
            Button_Delete.Content = MUI_Delete;
            Button_Save.Content = MUI_Save;
            Button_Cancel.Content = MUI_Cancel;

            TextBlock_SWLicense_Software.Text = MUI_Software;
            TextBlock_SWLicense_Key.Text = MUI_License;
            TextBlock_Policy.Text = MUI_Policy;
            TextBlock_Software.Text = MUI_Software;
            
            Button_Select_Wallpaper.Content = MUI_Browse;
            Button_Select_GenerateAssetReport.Content = MUI_Browse;
        
            // Duration
            ComboBox_Duration.Items.Add(MUI_OneTime);
            // Duration indices are 0 one time, 1 daily, 2 weekly and 3 monthly.
            // ComboBox_Duration_SelectionChanged and Save switch on these same indices.
            ComboBox_Duration.Items.Add(MUI_Daily);
            ComboBox_Duration.Items.Add(MUI_Weekly);
            ComboBox_Duration.Items.Add(MUI_Monthly);

            // Actions
            ComboBox_Action.Items.Add(MUI_DeployPolicy);
            // Action indices are 0 policy, 1 software, 2 sleep, 3 hibernate, 4 shut down, 5 wake
            // on and 6 asset report. Save hard-codes these numbers. ChcekSaveButton and
            // ComboBox_Action_SelectionChanged instead compute them as the ActionType value minus
            // one, so both must keep agreeing with this order.
            ComboBox_Action.Items.Add(MUI_DeploySoftware);
            ComboBox_Action.Items.Add(MUI_EnterSleep);
            ComboBox_Action.Items.Add(MUI_EnterHibernate);
            ComboBox_Action.Items.Add(MUI_ShutDown);
            ComboBox_Action.Items.Add(MUI_WakeUp);
            ComboBox_Action.Items.Add(MUI_GenerateAssetReport);
                
            // Software License
            System.Collections.Generic.List<string> SWList = new System.Collections.Generic.List<string>();
            // Software names for the license panel are read from the database path that Window1
            // shares.
            XMLSWLicense.Gets(Window1._DBPath, ref SWList);
            foreach (string name in SWList)
                ComboBox_SWLicense_Software.Items.Add(name);
                
            // Policy
            SysPfMgr.IPolicyProfileMgr obj = SysPfMgr.PolicyFactory.GetPolicyProfileMgr(ConUI.Window1._DBPath);
            // Policy profile names fill ComboBox_Policy. In edit mode the stored policy is
            // reselected by matching its name against these items, so a stored name not in this
            // list leaves nothing selected.
            List<string> PPlist = obj.GetAllProfileName();
            foreach (string PpName in PPlist)
            {
                ComboBox_Policy.Items.Add(PpName);
            }

            // Software
            SysSwMgr.ISoftwaresProfileMgr obj2 = SysSwMgr.SoftwareFactory.GetSoftwareProfileMgr(ConUI.Window1._DBPath);
            // Software profile names fill ComboBox_Software and are matched by name the same way
            // as policies when editing.
            List<String> SPlist = obj2.GetAllProfileName();
            foreach (string SpName in SPlist)
            {
                ComboBox_Software.Items.Add(SpName);
            }

            if (_IsEdit == false)
            {   // Add
                _IsTaskEnabled = false;
                // The GUID is made up front, so the database record and the server notice carry
                // the same value.
                _taskGuid = System.Guid.NewGuid().ToString();
                Window1._Log.WriteLog(LogLevel.DEBUG, "[Window_Task] Creation mode");
                
                // Daily
                _Daily = new UserControl_Task_Daily(_IsEdit, _task);

                // Weekly
                _Weekly = new UserControl_Task_Weekly(_IsEdit, _task);

                // Monthly
                _Monthly = new UserControl_Task_Monthly_Win7(_IsEdit, _task);

                // Time
                _OnTime = new UserControl_Task_OnTime(_IsEdit, _task);

                // Default - set to one time
                ComboBox_Duration.SelectedIndex = 0;
                // The action defaults to index 0, deploy policy.
                ComboBox_Action.SelectedIndex = 0;               
            }
            else
            {   // Edit
                Window1._Log.WriteLog(LogLevel.DEBUG, "[Window_Task] Edit mode.");
                // Editing keeps the stored enabled state and GUID. Save therefore does not prompt
                // about enabling, and it passes the same GUID to Edit.
                _IsTaskEnabled = _task.Enable;
                _taskGuid = _task.GUID;

                // Daily                
                _Daily = new UserControl_Task_Daily(_IsEdit, _task);

                // Weekly                
                _Weekly = new UserControl_Task_Weekly(_IsEdit, _task);

                // Monthly                
                _Monthly = new UserControl_Task_Monthly_Win7(_IsEdit, _task);

                // Time
                _OnTime = new UserControl_Task_OnTime(_IsEdit, _task);

                // Load Setting from XML
                if (_task.trigertype == TaskDef.TrigerType.Unknown)
                {
                    Window1._Log.WriteLog(LogLevel.DEBUG, "[Window_Task] Edit mode, trigertype is none");
                }
                else
                {
                    // The combo index is the stored trigger value minus one, so a trigger whose
                    // value is 2 selects index 1, daily. An Unknown trigger leaves no duration
                    // selected.
                    ComboBox_Duration.SelectedIndex = (int)_task.trigertype - 1;
                }                
                TextBox_TaskName.Text = _task.Name;
                // Renaming is blocked in edit mode, which is also why Save skips the name-exists
                // check for edits.
                TextBox_TaskName.IsEnabled = false;                               

                // Action
                if (_task.actiontype == TaskDef.ActionType.Unknown)
                {
                    Window1._Log.WriteLog(LogLevel.DEBUG, "[Window_Task] Edit mode, ActionType is none");
                }
                else
                {
                    // Uses the same minus-one mapping as the duration, matching the action item
                    // order added in the constructor.
                    ComboBox_Action.SelectedIndex = (int)_task.actiontype - 1;

                    // Deploy policy
                    if (TaskDef.ActionType.DeployPolicy == _task.actiontype)
                    {
                        // The stored policy name is the first action data entry and is matched by
                        // exact, case-sensitive string equality.
                        for (int i = 0; i < ComboBox_Policy.Items.Count; i++)
                        {                           
                            if (ComboBox_Policy.Items[i].ToString().Equals(_task.actionDataList[0]))
                            {                                
                                ComboBox_Policy.SelectedIndex = i;
                                break;
                            }
                        }
                    }

                    // Deploy software package
                    if (TaskDef.ActionType.DeploySWPkg == _task.actiontype)
                    {
                        // The software profile is matched the same way as the policy, by the first
                        // action data entry.
                        for (int i = 0; i < ComboBox_Software.Items.Count; i++)
                        {
                            if (ComboBox_Software.Items[i].ToString().Equals(_task.actionDataList[0]))
                            {
                                ComboBox_Software.SelectedIndex = i;
                                break;
                            }
                        }                        
                    }
                    
                    // Generate asset report
                    else if (TaskDef.ActionType.GenerateAssetReport == _task.actiontype)
                    {
                        // The report folder is restored only when the stored action data has at
                        // least one entry.
                        if(_task.actionDataList.Count > 0)
                        {                         
                            TextBox_GenerateAssetReport_Path.Text = _task.actionDataList[0];
                        }
                    }
                }
                
                // Applied Computers
                ListBox_Computers.Items.Clear();
                // Groups are listed first and then clients, the same order Save collects them in.
                // The internal ungrouped-clients identifier is shown under its localized name, and
                // Save maps that name back.
                foreach (string xmlGroup in _task.groupList)
                {
                    string groupName = xmlGroup;
                    if (xmlGroup.Equals(CommDef.Group_UngroupedClient))
                    {
                        groupName = MUI_UngroupedComputers;
                    }
                    // Group rows get a lighter gray background (234) than client rows (220).
                    ListBox_Computers.Items.Add(new ListViewItem_SelectedClients { _IsGroup = true, _Name = groupName, _CellColor = new SolidColorBrush(Color.FromRgb(234, 234, 234)) });
                }
                foreach (string UUID in _task.agentList)
                {
                    // Each stored UUID is looked up so its computer name can be shown. The UUID
                    // stays on the item so Save can write it back unchanged.
                    AgentInfo ainfo = new AgentInfo(UUID);
                    myAgentMgr.GetAgentByUUID(ref ainfo);
                    ListBox_Computers.Items.Add(new ListViewItem_SelectedClients { _IsGroup = false, _Name = ainfo.ComputerName, _UUID = ainfo.UUID, _CellColor = new SolidColorBrush(Color.FromRgb(220, 220, 220)) });
                }

                // An edited task starts with Save enabled, because its fields come from an already
                // saved task.
                Button_Save.IsEnabled = true;
            }
        }

        #region MUI

        /// <summary>
        /// Replaces the English defaults with strings looked up by key through MUISetting. It must
        /// run before the constructor puts these strings on controls.
        /// </summary>
        public void GetMUIText()
        {
            MUI_Title = MUISetting.GetMUIString("t_TskNotification");
            MUI_TaskName = MUISetting.GetMUIString("t_TskName");
            MUI_Duration = MUISetting.GetMUIString("t_Frequency");
            MUI_Action = MUISetting.GetMUIString("t_Action");
            MUI_AppliedComputers = MUISetting.GetMUIString("t_ApplyGroupClient");
            MUI_Add = MUISetting.GetMUIString("t_Add");
            MUI_Delete = MUISetting.GetMUIString("t_Delete");
            MUI_Save = MUISetting.GetMUIString("t_Save");
            MUI_Cancel = MUISetting.GetMUIString("t_Cancel");
            MUI_Monthly = MUISetting.GetMUIString("t_Monthly");
            MUI_Weekly = MUISetting.GetMUIString("t_Weekly");
            MUI_Daily = MUISetting.GetMUIString("t_Daily");
            MUI_OneTime = MUISetting.GetMUIString("t_Once");
            MUI_Wallpaper = MUISetting.GetMUIString("t_ApplyWallPaper");
            MUI_DeploySoftwareLicense = MUISetting.GetMUIString("t_DeploySWLicense1");
            MUI_DeployPolicy = MUISetting.GetMUIString("t_DeployPolicy");
            MUI_DeploySoftware = MUISetting.GetMUIString("MUI_SWD_DeploySWPackage");
            MUI_EnterSleep = MUISetting.GetMUIString("t_Sleep");
            MUI_EnterHibernate = MUISetting.GetMUIString("t_Hibernate");
            MUI_ShutDown = MUISetting.GetMUIString("t_ShutDown");
            MUI_WakeUp = MUISetting.GetMUIString("t_WakeOn");
            MUI_GenerateAssetReport = MUISetting.GetMUIString("t_GenerateAssetReport");

            MUI_AddClientTitle = MUISetting.GetMUIString("t_SelectClientForTsk.");
            MUI_AddClientDesc = MUISetting.GetMUIString("t_SelectGroupClient");
            MUI_Name = MUISetting.GetMUIString("t_Name");
            MUI_UngroupedComputers = MUISetting.GetMUIString("t_UngroupedClient");
            MUI_Software = MUISetting.GetMUIString("t_SW");
            MUI_Policy = MUISetting.GetMUIString("t_Policy");
            MUI_Browse = MUISetting.GetMUIString("t_Browse");
        }

        #endregion

        /// <summary>
        /// Closes without setting DialogResult, so the caller's ShowDialog returns false and
        /// nothing is saved.
        /// </summary>
        private void Button_Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Validates the name, turns the chosen schedule, action and targets into a TaskData, and
        /// stores it. If the user dismisses certain warnings, the window closes without saving. A
        /// missing policy or software choice instead returns silently and leaves the window open.
        /// </summary>
        private void Button_Save_Click(object sender, RoutedEventArgs e)
        {            
            Window1._Log.WriteLog(LogLevel.DEBUG, "[Window_Task] Button_Save_Click() start");
            
            
            // Index 6 is the asset report, which applies to no computers, so any listed targets
            // are dropped before the list is read further down.
            if ( ComboBox_Action.SelectedIndex == 6 )//Generate_AssetReport
            {//Generate_AssetReport action will NOT apply to any computer. Need NOT to check the computer list box. 
                ListBox_Computers.Items.Clear();
            }

            // Check the task name is valid or not
            bool doAddTask = false;
            // Rejects names with characters a Windows file name cannot hold. Confirming the
            // warning (a true result) returns focus to the name box; any other result sets
            // doAddTask, which closes the dialog unsaved.
            if (ContainInvalidFileTaskName(TextBox_TaskName.Text))
            {
                List<string> paraList = new List<string>();
                Window_Msg dlg = new Window_Msg(MsgDef.MsgEnum.Task_NameInvalid, MsgDef.MsgType.Warning, paraList);
                bool? r = dlg.ShowDialog();
                if (r.HasValue && r.Value)
                {
                    TextBox_TaskName.SelectAll();
                    TextBox_TaskName.Focus();
                    return;
                }
                else
                {
                    doAddTask = true;
                }
            }

            // Check the task is already exist
            string taskname = TextBox_TaskName.Text.Trim();
            // The existence check uses the trimmed name and runs only when adding, because an
            // edited task already exists under its own name. The invalid-character check above
            // used the untrimmed text.
            XMLParser.ITaskScheduleXMLMgr taskMgr = XMLParser.TaskSchedulerXMLFactory.GetTaskScheduleXMLMgr(Window1._DBPath);
            if( !_IsEdit && taskMgr.IsExist(taskname))
            {
                List<string> paraList = new List<string>();
                paraList.Add(taskname);
                Window_Msg dlg = new Window_Msg(MsgDef.MsgEnum.Task_TaskExist, MsgDef.MsgType.Warning, paraList);
                bool? r = dlg.ShowDialog();
                if (r.HasValue && r.Value)
                {
                    TextBox_TaskName.SelectAll();
                    TextBox_TaskName.Focus();
                    return;
                }
                else
                {
                    doAddTask = true;
                }
            }

            // Reached only when a warning above was dismissed rather than confirmed. The window
            // closes and nothing is written.
            if ( doAddTask == true )
            {
                Close();                
                Window1._Log.WriteLog(LogLevel.DEBUG, "[Window_Task] Button_Save_Click() end");
                return;
            }


            Window1._Log.WriteLog(LogLevel.DEBUG, "[Window_Task] Button_Save_Click() Pass name check");

            // The weekday list stays empty for one-time and daily schedules, because only the
            // weekly and monthly controls supply it.
            List<int> selectedWeekDayList = new List<int>();
            List<CommLib.StSystemTime> selectedDateTimeList = new List<CommLib.StSystemTime>();

            // Interval profile            
            CommLib.StTskFreqProfile interval;
            // wTime is set to 0 for weekly and to 6 for every other frequency.
            interval.wTime = 0;

            // Trigger
            CommLib.TaskXMLParserConst.TrigerType trigertype = CommLib.TaskXMLParserConst.TrigerType.Unknown;
            // Reads times from the control for the chosen frequency. Any index other than 1 to 3,
            // including 0 or none, is treated as one time.
            switch (ComboBox_Duration.SelectedIndex)
            {
                case 1: // daily
                    selectedDateTimeList = _Daily.GetTime();
                    interval.wTime = 6;
                    trigertype = TaskDef.TrigerType.Daily;
                    break;

                case 2:
                    selectedWeekDayList = _Weekly.GetWeekDays();
                    selectedDateTimeList = _Weekly.GetTime();
                    interval.wTime = 0;
                    trigertype = TaskDef.TrigerType.WeekDay;
                    break;

                case 3: // monthly
                    selectedWeekDayList = _Monthly.GetWeekDays();
                    selectedDateTimeList = _Monthly.GetTime();
                    interval.wTime = 6;
                    trigertype = TaskDef.TrigerType.MonthDay;
                    break;

                default:
                    selectedDateTimeList = _OnTime.GetTime();
                    interval.wTime = 6;
                    trigertype = TaskDef.TrigerType.Once;
                    break;
            }


            // Action, wallpaper and software...etc
            List<string> actionDataList = new List<string>();
            TaskDef.ActionType actiontype = TaskDef.ActionType.Unknown;
            StringBuilder SBactionDetail = new StringBuilder("");
            // Each case sets the action type and the localized action text. Policy and software
            // also store the chosen profile name as the only action data entry, and return without
            // saving if nothing is chosen. Index 6 stores the report folder text as given.
            switch (ComboBox_Action.SelectedIndex)
            {
                case 0:
                    actiontype = TaskDef.ActionType.DeployPolicy;
                    SBactionDetail.Append(MUI_DeployPolicy);
                    if (ComboBox_Policy.SelectedItem == null)
                    {
                        return;
                    }
                    actionDataList.Add(ComboBox_Policy.SelectedItem.ToString());
                    break;

                
                case 1:
                    actiontype = TaskDef.ActionType.DeploySWPkg;
                    SBactionDetail.Append(MUI_DeploySoftware);
                    if (ComboBox_Software.SelectedItem == null)
                    {
                        return;
                    }
                    actionDataList.Add(ComboBox_Software.SelectedItem.ToString());
                    break;

                case 2:
                    actiontype = TaskDef.ActionType.EnterSleep;  
                    SBactionDetail.Append(MUI_EnterSleep);
                    break;

                case 3:
                    actiontype = TaskDef.ActionType.EnterHibernate;
                    SBactionDetail.Append(MUI_EnterHibernate);
                    break;

                case 4:
                    actiontype = TaskDef.ActionType.ShutDown;
                    SBactionDetail.Append(MUI_ShutDown);
                    break;

                case 5:
                    actiontype = TaskDef.ActionType.WakeOn;
                    SBactionDetail.Append(MUI_WakeUp);
                    break;
                case 6:
                    actiontype = TaskDef.ActionType.GenerateAssetReport;
                    SBactionDetail.Append(MUI_GenerateAssetReport);                    
                    actionDataList.Add(TextBox_GenerateAssetReport_Path.Text);
                    break;
            }
            Window1._Log.WriteLog(LogLevel.DEBUG, "[Window_Task] Button_Save_Click() , Task ID:" + ComboBox_Action.SelectedIndex.ToString());

            // The asset report needs Excel. When Excel is missing the user is warned, and only a
            // confirmed (true) result lets the save go on; otherwise the window closes unsaved.
            if (6 == ComboBox_Action.SelectedIndex)//Generate_AssetReport action, check excel installed or not
            {
                Window1._Log.WriteLog(LogLevel.DEBUG, "[Window_Task] Button_Save_Click(), To generate report - Check Excel");

                AssMgr.AssMgrFactory _AssMgrFact = new AssMgr.AssMgrFactory();
                AssMgr.IAssMgr _AssMgr = _AssMgrFact.CreateAssMgr();

                if (!_AssMgr.CheckExcelInstalled())
                {
                    Window1._Log.WriteLog(LogLevel.DEBUG, "[Window_Task] Button_Save_Click(), To generate report - Excel is NOT installed");
                    List<string> paraList = new List<string>();
                    Window_Msg exeNotInstalMsg = new Window_Msg(MsgDef.MsgEnum.ExcelNotInstall_Task, MsgDef.MsgType.Warning, paraList);                    
                    bool? ret = exeNotInstalMsg.ShowDialog();
                    if (!ret.HasValue || !ret.Value)
                    {
                        this.Close();
                        return;
                    }                    
                }
                else
                {
                    Window1._Log.WriteLog(LogLevel.DEBUG, "[Window_Task] Button_Save_Click(), To generate report - Excel is installed");
                }
            }

            // A new task asks whether to enable it: true enables it, any other result saves it
            // disabled. An edited task keeps the state loaded in the constructor.
            if (_IsEdit == false)
            {
                List<string> paraList = new List<string>();
                Window_Msg dlg = new Window_Msg(MsgDef.MsgEnum.Task_EnableConfirm, MsgDef.MsgType.Warning, paraList);
                bool? r = dlg.ShowDialog();
                if (r.HasValue && r.Value)
                {
                    _IsTaskEnabled = true;
                }
                else
                {
                    _IsTaskEnabled = false;
                }
            }            

            Window1._Log.WriteLog(LogLevel.DEBUG, "[Window_Task] Button_Save_Click(), To generate report - Save to DB");

            // Converts list items back to stored form. Groups are stored by name, with the
            // localized ungrouped label mapped back to CommDef.Group_UngroupedClient. Clients are
            // stored by UUID.
            List<string> agentList = new List<string>();
            List<string> groupList = new List<string>();            
            foreach (ListViewItem_SelectedClients item in ListBox_Computers.Items)
            {
                if (item._IsGroup)
                {
                    if (item._Name.Equals(MUI_UngroupedComputers))
                    {
                        groupList.Add(CommDef.Group_UngroupedClient);
                    }
                    else
                    {
                        groupList.Add(item._Name);
                    }
                }
                else
                {
                    agentList.Add(item._UUID);
                }
            }

            // Entry 0 of the time list is the start and entry 1 the end, so the schedule control
            // must return at least two entries. Each becomes a DateTime from its year-to-second
            // fields, and DateTime's constructor throws on out-of-range parts such as month 0. The
            // target type is always SpecialAgents, with the explicit agent and group lists.
            XMLParser.TaskData newTask = new XMLParser.TaskData
            {
                Name = taskname,
                GUID = _taskGuid,                
                Enable = _IsTaskEnabled,
                trigertype = trigertype,
                EndDate = new DateTime(selectedDateTimeList[1].wYear,
                                        selectedDateTimeList[1].wMonth,
                                        selectedDateTimeList[1].wDay,
                                        selectedDateTimeList[1].wHour,
                                        selectedDateTimeList[1].wMinute,
                                        selectedDateTimeList[1].wSecond),
                StartDate = new DateTime(selectedDateTimeList[0].wYear,
                                        selectedDateTimeList[0].wMonth,
                                        selectedDateTimeList[0].wDay,
                                        selectedDateTimeList[0].wHour,
                                        selectedDateTimeList[0].wMinute,
                                        selectedDateTimeList[0].wSecond),
                listDays = selectedWeekDayList,
                                        
                actiontype = actiontype,
                actionDataList = actionDataList,
                
                targettype = CommLib.TaskXMLParserConst.TargetType.SpecialAgents,
                agentList = agentList,
                groupList = groupList
            };
            

            // Add is used for a new task and Edit for an existing one. Both go through the taskMgr
            // created for the name check.
            bool bRetOper = false;            
            if (_IsEdit == false)
            {   // Add
                Window1._Log.WriteLog(LogLevel.DEBUG, "[Window_Task] Button_Save_Click() create new task");
                bRetOper = taskMgr.Add(newTask);
            }
            else
            {   // Edit
                Window1._Log.WriteLog(LogLevel.DEBUG, "[Window_Task] Button_Save_Click() edit task");
                bRetOper = taskMgr.Edit(newTask);
            }

            if (bRetOper == true)
            {
                Window1._Log.WriteLog(LogLevel.DEBUG, "[Window_Task] Button_Save_Click() save to DB succeeded");
                // Notify the server that a task was added or edited
                try
                {
                    // The message is the command name followed by the task GUID. Any exception
                    // while sending is caught and ignored, so a task written to the database still
                    // closes the dialog with a true result even if the server was not told.
                    List<String> cmdList = new List<String>();
                    if (!_IsEdit)
                    {
                        cmdList.Add("Remote_Task_Add");
                    }
                    else
                    {
                        cmdList.Add("Remote_Task_Edit");
                    }
                    
                    cmdList.Add(_taskGuid);
                    Window1.rmobj_Server.SendMessageToServer(cmdList);
                }
                catch (Exception)
                {
                }
                // A true DialogResult is how the caller learns the task was saved.
                this.DialogResult = true;
                this.Close();
            }
            else
            {   
                // If the write fails, the dialog stays open so the user can retry or cancel.
                Window1._Log.WriteLog(LogLevel.ERROR, "[Window_Task] Button_Save_Click() Cannot save to DB");
            }

            Window1._Log.WriteLog(LogLevel.DEBUG, "[Window_Task] Button_Save_Click() end");
        }

        /// <summary>
        /// Opens Window_AddGroupClient preloaded with the current groups and clients. On a true
        /// result it replaces the whole list with the groups and clients the dialog exposes through
        /// its static ClientChecked and GroupChecked. The static selection is cleared afterwards
        /// whether or not the dialog was confirmed.
        /// </summary>
        private void Button_Add_Click(object sender, RoutedEventArgs e)
        {
            Window_AddGroupClient winAddGrpClient;
            System.Collections.Generic.List<AgentInfo> clientList = new System.Collections.Generic.List<AgentInfo>();
            System.Collections.Generic.List<string> groupList = new System.Collections.Generic.List<string>();
            
            // Update already selected list if there has been selected already.
            if (ListBox_Computers.Items.Count > 0)
            {
                // Group rows pass their displayed name, so the ungrouped entry is handed over
                // under its localized label.
                foreach (ListViewItem_SelectedClients item in ListBox_Computers.Items)
                {
                    if (item._IsGroup)
                    {
                        groupList.Add(item._Name);
                    }
                    else
                    {
                        // Clients are passed with their UUID and displayed name, with an empty
                        // middle argument.
                        clientList.Add(new AgentInfo(item._UUID, string.Empty, item._Name));
                    }
                }
            }

            // Open Window_AddGroupClient window
            winAddGrpClient = new Window_AddGroupClient(clientList, groupList);
                      

            // Get the newly added list
            bool? result = winAddGrpClient.ShowDialog();
            if (result.HasValue && result.Value == true)
            {
                System.Collections.Generic.List<AgentInfo> clientChecked = new System.Collections.Generic.List<AgentInfo>();
                System.Collections.Generic.List<string> groupChecked = new System.Collections.Generic.List<string>();

                clientChecked = Window_AddGroupClient.ClientChecked;
                groupChecked = Window_AddGroupClient.GroupChecked;

                // Add result to Listview computer
                ListBox_Computers.Items.Clear();
                // The list is rebuilt from scratch, groups first and then clients, so the dialog's
                // result fully defines the targets.
                foreach (string group in groupChecked)
                {
                    ListBox_Computers.Items.Add(new ListViewItem_SelectedClients { _IsGroup = true, _Name = group });
                }
                for (int i = 0; i < clientChecked.Count; i++)
                {
                    ListBox_Computers.Items.Add(new ListViewItem_SelectedClients { _IsGroup = false, _Name = clientChecked[i].ComputerName, _UUID = clientChecked[i].UUID });
                }
            }

            // Clean up the checked list
            Window_AddGroupClient.ClearSelected();
                        
            // The target count may have changed, so Save's state is recomputed.
            ChcekSaveButton();
        }

        /// <summary>
        /// Removes the selected target, if there is one, and rechecks Save, since an empty list can
        /// disable it.
        /// </summary>
        private void Button_Delete_Click(object sender, RoutedEventArgs e)
        {
            // Remove item from ListBox
            if (ListBox_Computers.Items.Count > 0)
            {
                if (ListBox_Computers.SelectedItem != null)
                {
                    ListBox_Computers.Items.Remove(ListBox_Computers.SelectedItem);
                }
            }

            ChcekSaveButton();
        }
        /// <summary>
        /// Enables Save only when the trimmed name is non-empty and the chosen action has what it
        /// needs. Policy and software need a profile and at least one target; the four power
        /// actions need at least one target; the asset report needs a non-empty folder path. Any
        /// other index leaves Save enabled. Example: name "Nightly", shut down and no targets gives
        /// Save disabled.
        /// </summary>
        private void ChcekSaveButton()
        {
            // Check task name
            if (TextBox_TaskName.Text.Trim().Length > 0)
            {
                bool isEnabled = true;

                // check whether software profile or policy is selected
                if (ComboBox_Action.SelectedIndex == 0)
                {
                    // After this index-0 check, the tests below still run, because the software
                    // test starts a new if rather than an else-if.
                    if ((ComboBox_Policy.SelectedIndex < 0) || (ListBox_Computers.Items.Count == 0))
                    {
                        isEnabled = false;
                    }
                }

                // check whether software profile or policy is selected
                if (1 == ComboBox_Action.SelectedIndex)
                {
                    if ((ComboBox_Software.SelectedIndex < 0) || (ListBox_Computers.Items.Count == 0))
                    {
                        isEnabled = false;
                    }
                }                
                else if (
                            ((int)TaskDef.ActionType.ShutDown - 1 == ComboBox_Action.SelectedIndex) || ((int)TaskDef.ActionType.WakeOn - 1 == ComboBox_Action.SelectedIndex) || 
                            ((int)TaskDef.ActionType.EnterSleep - 1 == ComboBox_Action.SelectedIndex) || ((int)TaskDef.ActionType.EnterHibernate - 1 == ComboBox_Action.SelectedIndex)
                     )
                {
                    if (ListBox_Computers.Items.Count == 0)
                    {
                        isEnabled = false;
                    }
                }
                else if ((int)TaskDef.ActionType.GenerateAssetReport - 1 == ComboBox_Action.SelectedIndex)
                {
                    // The asset report check ignores the target list, matching Save, which clears
                    // it for this action.
                    if (TextBox_GenerateAssetReport_Path.Text.Length <= 0)
                    {
                        isEnabled = false;
                    }
                }
                Button_Save.IsEnabled = isEnabled;
            }
            else
            {
                Button_Save.IsEnabled = false;
            }
        }


        /// <summary>
        /// Swapping schedule controls changes this grid's height, so the window height is refit.
        /// </summary>
        private void Grid_Middle_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdateWindowHeight();
        }

        /// <summary>
        /// Sets the window height to a fixed 56 plus the measured heights of the stacked panels, so
        /// it must run after layout; the size-change handlers call it for that reason. Example:
        /// panels of 56, 113, 30, 0, 120 and 125 give 56 + 444 = 500.
        /// </summary>
        private void UpdateWindowHeight()
        {
            this.Height = 56
                        + StackPanel_Top.ActualHeight     // stackpanel_top (56)
                        + Grid_Middle.ActualHeight        // grid_midel (113)
                        + StackPanel_Action.ActualHeight  //stackpanel_action
                        + Grid_Action_Adv.ActualHeight    // grid_action_adv
                        + StackPanel_Computers.ActualHeight    // grid_left
                        + StackPanel_Bottom.ActualHeight; // stackpanel bottom Add Delete Save cancel (125)

            // Centers vertically once per load using the screen DC's vertical pixel count.
            // Example: 1080 pixels and a 500-high window put Top at 290.
            if (!_IsLocationSet)
            {
                IntPtr hdc = GetDC(IntPtr.Zero);
                double ScreenVertRes = GetDeviceCaps(hdc, VERTRES);
                this.Top = (ScreenVertRes - this.Height) / 2;
                _IsLocationSet = true;
            }
        }

        /// <summary>
        /// Puts the schedule control for the chosen frequency into Grid_Middle, removing whatever
        /// was there. It also sets the target list height to 87 for one time and daily, or 65 for
        /// weekly and monthly.
        /// </summary>
        private void ComboBox_Duration_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            switch (ComboBox_Duration.SelectedIndex)
            {
                case 1: // daily
                    // Clearing first keeps a single schedule control in the grid. Adding an
                    // element that is still a child of a panel would throw.
                    if (Grid_Middle.Children.Count > 0)
                    {
                        Grid_Middle.Children.RemoveRange(0, Grid_Middle.Children.Count);
                    }
                    Grid_Middle.Children.Add(_Daily);
                    this.ListBox_Computers.Height = 58 + 29;
                    if (_IsInited == false)
                    {                        
                        _IsInited = true;                    
                    }
                    break; ;

                case 2: // weekly
                    if (Grid_Middle.Children.Count > 0)
                    {
                        Grid_Middle.Children.RemoveRange(0, Grid_Middle.Children.Count);
                    }
                    Grid_Middle.Children.Add(_Weekly);                    
                    this.ListBox_Computers.Height = 36 + 29;
                    if (_IsInited == false)
                    {                        
                        _IsInited = true;
                    }
                    break;

                case 3: // monthly
                    if (Grid_Middle.Children.Count > 0)
                    {
                        Grid_Middle.Children.RemoveRange(0, Grid_Middle.Children.Count);
                    }
                    Grid_Middle.Children.Add(_Monthly);
                    this.ListBox_Computers.Height = 36 + 29;
                    if (_IsInited == false)
                    {                        
                        _IsInited = true;
                    }
                    break;

                default:
                    if (Grid_Middle.Children.Count > 0)
                    {
                        Grid_Middle.Children.RemoveRange(0, Grid_Middle.Children.Count);
                    }
                    Grid_Middle.Children.Add(_OnTime);
                    this.ListBox_Computers.Height = 58 + 29;
                    if (_IsInited == false)
                    {                        
                        _IsInited = true;
                    }
                    break;
            }
        }

        /// <summary>
        /// Enables Delete only while at least one target is selected.
        /// </summary>
        private void ListView_Computers_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Update "Remove" button
            if (ListBox_Computers.SelectedItems.Count > 0)
            {
                Button_Delete.IsEnabled = true;
            }
            else
            {
                Button_Delete.IsEnabled = false;
            }
        }

        /// <summary>
        /// Every name edit rechecks Save, which needs a non-empty trimmed name.
        /// </summary>
        private void TextBox_TaskName_TextChanged(object sender, TextChangedEventArgs e)
        {           
            ChcekSaveButton();            
        }

        /// <summary>
        /// Returns true if str contains any of backslash, slash, colon, asterisk, question mark,
        /// less-than, greater-than, vertical bar or double quote. The escaped pattern becomes a
        /// regex character class, and one match anywhere is enough: "Daily/Backup" gives true,
        /// "Daily Backup" false.
        /// </summary>
        bool ContainInvalidFileTaskName(string str)
        {
            string strPattern = "\\\\/:\\*\\?<>|\"";
            string reg = string.Format("[{0}]+", strPattern);

            return Regex.Match(str, reg).Success;
        }

        /// <summary>
        /// Shows the parameter panel for the chosen action by setting its height to NaN (auto size)
        /// and collapses the others to 0. Sleep, hibernate, shut down and wake on show no panel,
        /// and the wallpaper and license panels are collapsed in every branch. The target panel and
        /// window heights are then refit and Save is rechecked.
        /// </summary>
        private void ComboBox_Action_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {                        
            if (ComboBox_Action.SelectedIndex == (int)TaskDef.ActionType.DeployPolicy - 1)
            {// Show policy
                this.Grid_Action_Wallpaper.Height = 0;
                this.Grid_Action_SWLicense.Height = 0;
                this.Grid_Action_Policy.Height = Double.NaN;
                this.Grid_Action_Software.Height = 0;
                this.Grid_Action_GenerateAssetReport.Height = 0;
            }
            else if ((int)TaskDef.ActionType.GenerateAssetReport - 1 == ComboBox_Action.SelectedIndex)
            {//Show Asset report
                this.Grid_Action_Wallpaper.Height = 0;
                this.Grid_Action_SWLicense.Height = 0;
                this.Grid_Action_Policy.Height = 0;
                this.Grid_Action_Software.Height = 0;
                this.Grid_Action_GenerateAssetReport.Height = Double.NaN;
            }
            else if (ComboBox_Action.SelectedIndex == (int)TaskDef.ActionType.DeploySWPkg - 1)
            {// Show software
                this.Grid_Action_Wallpaper.Height = 0;
                this.Grid_Action_SWLicense.Height = 0;
                this.Grid_Action_Policy.Height = 0;
                this.Grid_Action_Software.Height = Double.NaN;
                this.Grid_Action_GenerateAssetReport.Height = 0;
            }
            else
            {
                this.Grid_Action_Wallpaper.Height = 0;
                this.Grid_Action_SWLicense.Height = 0;
                this.Grid_Action_Policy.Height = 0;
                this.Grid_Action_GenerateAssetReport.Height = 0;
                this.Grid_Action_Software.Height = 0;
            }

            UpdateClientListHeight();

            ChcekSaveButton();
            
        }
        /// <summary>
        /// The asset report applies to no computers, so the target panel collapses to zero height
        /// with no top margin. Other actions restore auto height and a 9-unit top margin, and the
        /// window is refit right after.
        /// </summary>
        private void UpdateClientListHeight()
        {
            if ((int)TaskDef.ActionType.GenerateAssetReport-1 == ComboBox_Action.SelectedIndex)
            {
                this.StackPanel_Computers.Height = 0;
                StackPanel_Computers.Margin = new Thickness(21, 0, 0, 0);
            }
            else
            {
                StackPanel_Computers.Height = Double.NaN;
                StackPanel_Computers.Margin = new Thickness(21, 9, 0, 0);
            }

            UpdateWindowHeight();
        }

        /// <summary>
        /// Reloads the key list for the newly chosen software from the license store. It then
        /// selects _defaultLicenseKey if that key is in the list.
        /// </summary>
        private void ComboBox_SWLicense_Software_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            mySWKeyFactory = new XMLSWLicFactory();
            ISWLicense sw = mySWKeyFactory.CreateSWLicMgr(ConUI.Window1._DBPath, ComboBox_SWLicense_Software.SelectedItem.ToString());

            List<LicenseKey> list = new List<LicenseKey>();
            sw.Gets(ref list);

            ComboBox_SWLicense_Key.Items.Clear();
            foreach (LicenseKey key in list)
            {
                ComboBox_SWLicense_Key.Items.Add(key.LicKey);
            }

            if (!string.IsNullOrEmpty(_defaultLicenseKey))
            {
                for (int i = 0; i < ComboBox_SWLicense_Key.Items.Count; i++)
                {
                    if (ComboBox_SWLicense_Key.Items[i].ToString().Equals(_defaultLicenseKey))
                    {
                        ComboBox_SWLicense_Key.SelectedIndex = i;
                        // Clearing the default here means later software changes leave the key
                        // unselected.
                        _defaultLicenseKey = string.Empty;
                        return;
                    }
                }                 
            }            
        }

        /// <summary>
        /// A wallpaper path change rechecks Save.
        /// </summary>
        private void TextBox_Wallpaper_Path_TextChanged(object sender, TextChangedEventArgs e)
        {
            ChcekSaveButton();
        }

        private void ComboBox_SWLicense_Key_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ChcekSaveButton();
        }

        private void ComboBox_Policy_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ChcekSaveButton();
        }

        /// <summary>
        /// Starts the image picker in the user's Pictures location. On OS major version 6 it uses
        /// SHGetKnownFolderPath with the Pictures library ID; otherwise it uses SHGetFolderPath
        /// with My Pictures. If the lookup fails, the start folder stays c:\. The chosen file goes
        /// to TextBox_Wallpaper_Path.
        /// </summary>
        private void Button_Select_Wallpaper_Click(object sender, RoutedEventArgs e)
        {
            string path = @"c:\";

            // Get path
            if (6 == Environment.OSVersion.Version.Major)
            {// Windows 7
                // Retrieve place
                IntPtr pPath;
                // A return of 0 (S_OK) means pPath holds a shell-allocated string, which is copied
                // and then released with FreeCoTaskMem.
                if (SHGetKnownFolderPath(FOLDERID_PicturesLibrary, 0, IntPtr.Zero, out pPath) == 0)
                {
                    path = Marshal.PtrToStringUni(pPath);
                    Marshal.FreeCoTaskMem(pPath);
                }
            }
            else
            {// Windows XP
                // 260 characters is MAX_PATH, the buffer size SHGetFolderPath writes into.
                // Environment.SpecialFolder values match the shell folder IDs, which is why the
                // cast to int works.
                StringBuilder mydocpath = new StringBuilder(@"c:\", 260);
                SHGetFolderPath(IntPtr.Zero, (int)Environment.SpecialFolder.MyPictures, IntPtr.Zero, 0, mydocpath);
                path = mydocpath.ToString();
            }

            // Open view file dialog
            Microsoft.Win32.OpenFileDialog Dlg_openFile = new Microsoft.Win32.OpenFileDialog();
            Dlg_openFile.InitialDirectory = path;
            Dlg_openFile.RestoreDirectory = true;
            // Three filter entries: JPEG, bitmap and PNG. JPEG comes first, so it is shown by
            // default.
            Dlg_openFile.Filter = "JPEG files (*.jpg)(*.jpeg)|*.jpg;*.jpeg|Bitmap (*.bmp)(*.dib)|*.bmp;*.dib|PNG (*.png)|*.png";

            bool? Fr = Dlg_openFile.ShowDialog();
            if (Fr == true)
            {
                TextBox_Wallpaper_Path.Text = Dlg_openFile.FileName;
            }
        }
        #region DLL
        // Get PicturesLibrary for Windows 7
        public static readonly Guid FOLDERID_PicturesLibrary =
        new Guid("a990ae9f-a03b-4e80-94bc-9912d7504104");
        /// <summary>
        /// Native shell and GDI calls used to pick the picker's start folder and to center the
        /// window.
        /// </summary>
        [DllImport("shell32.dll")]
        static extern int SHGetKnownFolderPath(
        [MarshalAs(UnmanagedType.LPStruct)] Guid rfid,
        uint dwFlags, IntPtr hToken, out IntPtr pszPath);

        //Get default file path for windows XP
        [DllImport("shell32.dll")]
        static extern int SHGetFolderPath(
        IntPtr hwndOwner, int nFolder, IntPtr hToken, uint dwFlags,
        [Out] StringBuilder pszPath);

        // Get screen resolution
        [DllImport("gdi32.dll")]
        static extern int GetDeviceCaps(IntPtr hdc, int Index);

        /// <summary>
        /// GetDC with a zero handle returns the device context of the whole screen, which
        /// GetDeviceCaps then queries.
        /// </summary>
        [DllImport("user32.dll")]
        static extern IntPtr GetDC(IntPtr Hwnd);
        #endregion

        /// <summary>
        /// Does the same Delete toggling as ListView_Computers_SelectionChanged, but tests
        /// SelectedIndex instead of SelectedItems.
        /// </summary>
        private void ListBox_Computers_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.ListBox_Computers.SelectedIndex >= 0)
            {
                Button_Delete.IsEnabled = true;
            }
            else
            {
                Button_Delete.IsEnabled = false;
            }
        }

        /// <summary>
        /// Refits the window whenever the target panel changes size, for example when
        /// UpdateClientListHeight collapses it.
        /// </summary>
        private void StackPanel_Computers_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            this.UpdateWindowHeight();
        }

        /// <summary>
        /// Picks the report output folder with the Windows Forms folder browser, starting in the
        /// user's Personal folder. Only an OK result replaces the path text.
        /// </summary>
        private void Button_Select_GenerateAssetReport_Click(object sender, RoutedEventArgs e)
        {
            FolderBrowserDialog saveFileDialog1 = new FolderBrowserDialog();
            saveFileDialog1.SelectedPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);;

            System.Windows.Forms.DialogResult r = saveFileDialog1.ShowDialog();
            if (System.Windows.Forms.DialogResult.OK == r)
            {
                TextBox_GenerateAssetReport_Path.Text = saveFileDialog1.SelectedPath;
            }
        }

        /// <summary>
        /// The asset report needs a non-empty path, so Save is rechecked on each change.
        /// </summary>
        private void TextBox_GenerateAssetReport_Path_TextChanged(object sender, TextChangedEventArgs e)
        {
            ChcekSaveButton();
        }

        /// <summary>
        /// Clearing the flag lets the first size change after loading center the window, even if
        /// centering already ran during construction.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            _IsLocationSet = false;
        }

        /// <summary>
        /// Choosing a software profile can satisfy the deploy-software check, so Save is
        /// recomputed.
        /// </summary>
        private void ComboBox_Software_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ChcekSaveButton();
        }
    } // End partial class

} // End namespace
