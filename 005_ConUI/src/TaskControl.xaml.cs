/*
 * Shows the scheduled tasks read from TaskScheduler.xml under Window1._DBPath, and lets the user
 * add, edit, delete, enable or disable them. New and Edit go through the Window_Task dialog and
 * reload the list when it returns true. Delete, Enable and Disable only send a command with the
 * task GUID through Window1.rmobj_Server and write nothing themselves. Window1 routes each
 * Remote_Task_ reply to TaskReplied, which updates the XML store and reloads the list, so the list
 * shows the file and not the commands still pending.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using CommLib;
using LogMgr;
using XMLParser;

namespace ConUI
{
    /// <summary>A row of the task list: ListViewItem_Task with the task's frequency and whether it is enabled.</summary>
    public class ListViewItem_TaskSchedule : ListViewItem_Task
    {
        /// <summary>
        /// Both hold display text, not raw values: Frequency is the looked-up frequency name, and
        /// Enabled is the MUI_Yes or MUI_No text.
        /// </summary>
        public string Frequency { set; get; }
        public string Enabled { set; get; }
    }

    /// <summary>
    /// The task schedule page: the tasks of TaskScheduler.xml. New and Edit open Window_Task; Delete, Enable and Disable
    /// send Remote_Task_Delete / _Enable / _Disable with the task GUID to the service, which changes the system's task;
    /// on its OK reply (TaskReplied, from Window1) the page writes the change into TaskScheduler.xml.
    /// </summary>
    public partial class TaskControl : UserControl
    {
        #region MUI
        private string[] MUI_Frequency;     // by TrigerType - 1, as Window_Task's ComboBox_Duration
        private string[] MUI_Action;        // by ActionType - 1, as Window_Task's ComboBox_Action
        /// <summary>
        /// No offset is applied here, so by the constructor's key order 0 gives the N/A text, 1 OK
        /// and 2 Failed.
        /// </summary>
        private string[] MUI_Result;        // by LastRunResult
        /// <summary>
        /// These English defaults apply only until the constructor replaces them with the looked-up
        /// texts.
        /// </summary>
        private string MUI_Yes = "Yes";
        private string MUI_No = "No";
        #endregion

        public TaskControl()
        {
            InitializeComponent();

            Button_New.Content = MUISetting.GetMUIString("t_Add");
            Button_Edit.Content = MUISetting.GetMUIString("t_Edit");
            Button_Delete.Content = MUISetting.GetMUIString("t_Delete");
            Button_Enable.Content = MUISetting.GetMUIString("t_Enable");
            Button_Disable.Content = MUISetting.GetMUIString("t_Disable");

            Column_Name.Header = MUISetting.GetMUIString("t_TskName");
            Column_Frequency.Header = MUISetting.GetMUIString("t_Frequency");
            Column_Action.Header = MUISetting.GetMUIString("t_Action");
            Column_NextRun.Header = MUISetting.GetMUIString("t_NextRunTime");
            Column_LastResult.Header = MUISetting.GetMUIString("t_LastRunResult");
            Column_Enabled.Header = MUISetting.GetMUIString("t_Enable");

            // The key order fixes the index, so a task whose trigertype is 3 reads the third key,
            // t_Weekly.
            MUI_Frequency = GetMUIStrings("t_Once", "t_Daily", "t_Weekly", "t_Monthly");
            MUI_Action = GetMUIStrings("t_DeployPolicy", "MUI_SWD_DeploySWPackage", "t_Sleep", "t_Hibernate", "t_ShutDown", "t_WakeOn", "t_GenerateAssetReport");
            MUI_Result = GetMUIStrings("t_NA", "t_OK", "t_Failed");
            MUI_Yes = MUISetting.GetMUIString("t_Yes");
            MUI_No = MUISetting.GetMUIString("t_No");
        }

        private static string[] GetMUIStrings(params string[] keys)
        {
            // Looks each key up through MUISetting.GetMUIString and keeps the key order, so the
            // array indexes line up with the enum values.
            return Array.ConvertAll(keys, MUISetting.GetMUIString);
        }

        private static string TextOf(string[] texts, int index)
        {
            // An index outside the array gives an empty cell instead of throwing; for example, a
            // trigertype of 0 becomes index -1.
            return (index >= 0 && index < texts.Length) ? texts[index] : string.Empty;
        }

        /// <summary>Lists the tasks of TaskScheduler.xml.</summary>
        public void RefreshAllTask()
        {
            // The list is rebuilt from scratch on every call, so the current selection is lost
            // after each refresh.
            ListView_Task.Items.Clear();
            // The store is read again on each call through the factory, so changes written by
            // Window_Task or TaskReplied show up.
            foreach (TaskData task in TaskSchedulerXMLFactory.GetTaskScheduleXMLMgr(Window1._DBPath).Get())
            {
                ListView_Task.Items.Add(new ListViewItem_TaskSchedule
                {
                    TaskData = task,
                    TaskName = task.Name,
                    Frequency = TextOf(MUI_Frequency, (int)task.trigertype - 1),
                    Action = TextOf(MUI_Action, (int)task.actiontype - 1),
                    TaskResult = TextOf(MUI_Result, (int)task.LastRunResult),
                    Enabled = task.Enable ? MUI_Yes : MUI_No
                });
            }
        }

        /// <summary>The service's replies Remote_Task_(Add|Edit|Delete|Enable|Disable)_(OK|Failed) with the task GUID.</summary>
        public void TaskReplied(string strReply, string strGUID)
        {
            Window1._Log.WriteLog(LogLevel.DEBUG, "[TaskControl] TaskReplied(): " + strReply + " " + strGUID);
            // The task is read before any change, so its name is still at hand for the failure
            // message.
            ITaskScheduleXMLMgr taskMgr = TaskSchedulerXMLFactory.GetTaskScheduleXMLMgr(Window1._DBPath);
            TaskData task = taskMgr.GetByBUID(strGUID);
            // Only the OK replies and Delete_Failed act here; any other Remote_Task_ reply, such
            // as the Add or Edit results, only reaches the refresh below.
            if (strReply.Equals("Remote_Task_Delete_OK"))
            {
                // the service removed the system's task (named from this entry); the entry goes now
                taskMgr.DeleteByGUID(strGUID);
            }
            else if (strReply.Equals("Remote_Task_Enable_OK") || strReply.Equals("Remote_Task_Disable_OK"))
            {
                // One branch serves both replies: the flag is true only for Enable_OK, and Edit
                // writes the whole task back.
                task.Enable = strReply.Equals("Remote_Task_Enable_OK");
                taskMgr.Edit(task);
            }
            else if (strReply.Equals("Remote_Task_Delete_Failed"))
            {
                new Window_Msg(MsgDef.MsgEnum.Client_DeleteAgent_Fail, MsgDef.MsgType.Warning, new List<string>() { task.Name }).ShowDialog();
            }
            // The list reloads after every reply, failures included.
            RefreshAllTask();
        }

        private TaskData SelectedTask()
        {
            // Returns null when nothing is selected or the item is not a task row; each caller
            // then does nothing.
            ListViewItem_TaskSchedule item = ListView_Task.SelectedItem as ListViewItem_TaskSchedule;
            return (item == null) ? null : item.TaskData;
        }

        /// <summary>
        /// Sends a two-item message, command first and GUID second; the reply Window1 routes back
        /// has the same shape (reply text, GUID).
        /// </summary>
        private void SendToConSvc(string strCommand, string strGUID)
        {
            Window1._Log.WriteLog(LogLevel.DEBUG, "[TaskControl] " + strCommand + " " + strGUID);
            try
            {
                Window1.rmobj_Server.SendMessageToServer(new List<string>() { strCommand, strGUID });
            }
            catch (Exception ex)
            {
                // Any exception from the send is logged and swallowed; the user sees no message,
                // and the list stays as it was.
                Window1._Log.WriteLog(LogLevel.ERROR, "[TaskControl] SendToConSvc(): " + ex.Message);
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded fires each time the page is put back into the window, so every visit reads
            // the store again.
            RefreshAllTask();
        }

        private void Button_New_Click(object sender, RoutedEventArgs e)
        {
            // ShowDialog returns a nullable bool, so comparing with true treats both false and
            // null as a cancel.
            if (true == new Window_Task(false, null).ShowDialog())
            {
                RefreshAllTask();
            }
        }

        private void Button_Edit_Click(object sender, RoutedEventArgs e)
        {
            TaskData task = SelectedTask();
            // Edit passes true and the selected task so the dialog starts from that task's values;
            // with no selection the click does nothing.
            if (task != null && true == new Window_Task(true, task).ShowDialog())
            {
                RefreshAllTask();
            }
        }

        private void Button_Delete_Click(object sender, RoutedEventArgs e)
        {
            TaskData task = SelectedTask();
            // Asks for confirmation with the task name first. The entry stays in the list until
            // the service's Delete_OK arrives.
            if (task != null && true == new Window_Msg(MsgDef.MsgEnum.SysProfile_DeleteConfirm, MsgDef.MsgType.Warning,
                new List<string>() { task.Name }).ShowDialog())
            {
                SendToConSvc("Remote_Task_Delete", task.GUID);
            }
        }

        private void Button_Enable_Click(object sender, RoutedEventArgs e)
        {
            // Enable and Disable ask nothing and do not check the current state; the service's
            // reply decides the stored flag.
            TaskData task = SelectedTask();
            if (task != null)
            {
                SendToConSvc("Remote_Task_Enable", task.GUID);
            }
        }

        private void Button_Disable_Click(object sender, RoutedEventArgs e)
        {
            TaskData task = SelectedTask();
            if (task != null)
            {
                SendToConSvc("Remote_Task_Disable", task.GUID);
            }
        }
    }
}
