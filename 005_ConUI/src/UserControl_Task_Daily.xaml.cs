/*
 * Edits a task's daily trigger with one time picker and two date pickers. A new task starts with
 * all three at today's midnight. An edited task takes its time and start date from StartDate and
 * its end date from EndDate. GetTime joins the single time of day with each date, so the start and
 * end entries share the same hour, minute and second.
 */
using System;
using System.Collections.Generic;

using CommLib;
using XMLParser;

namespace ConUI
{
    /// <summary>
    /// The daily trigger of a scheduled task (Window_Task): the time of day and the first and last day it runs.
    /// GetTime() gives them as [start, end], as the weekly and monthly controls do.
    /// </summary>
    public partial class UserControl_Task_Daily : System.Windows.Controls.UserControl
    {
        bool _IsEdit;
        TaskData _task;

        string MUI_Time = "Time";
        string MUI_StartDate = "Start date";
        string MUI_EndDate = "End date";

        public UserControl_Task_Daily(bool bEdit, TaskData task)
        {
            InitializeComponent();

            // The texts are looked up before they are put into the TextBlocks; otherwise the
            // English defaults would show.
            GetMUIText();
            _IsEdit = bEdit;
            _task = task;

            TextBlock_Time.Text = MUI_Time;
            TextBlock_StartDate.Text = MUI_StartDate;
            TextBlock_EndDate.Text = MUI_EndDate;

            if (!_IsEdit)
            {
                ClearSettings();
            }
            else
            {
                // The time picker gets the full StartDate, but GetTime reads back only its time
                // part.
                dtp_Time.Value = _task.StartDate;
                dtp_StartDate.Value = _task.StartDate.Date;
                dtp_EndDate.Value = _task.EndDate.Date;
            }

            System.Windows.Forms.Application.EnableVisualStyles();
        }

        public void GetMUIText()
        {
            MUI_Time = MUISetting.GetMUIString("t_Time");
            MUI_StartDate = MUISetting.GetMUIString("t_StartDate");
            MUI_EndDate = MUISetting.GetMUIString("t_EndDate");
        }

        public void ClearSettings()
        {
            DateTime today = DateTime.Today;
            dtp_Time.Value = today;
            dtp_StartDate.Value = today;
            dtp_EndDate.Value = today;
        }

        public List<StSystemTime> GetTime()
        {
            List<StSystemTime> time = new List<StSystemTime>();
            DateTime zone = dtp_Time.Value;

            // The list order is fixed: index 0 is the start and index 1 is the end.
            time.Add(ToSystemTime(dtp_StartDate.Value, zone));
            time.Add(ToSystemTime(dtp_EndDate.Value, zone));
            return time;
        }

        private static StSystemTime ToSystemTime(DateTime date, DateTime zone)
        {
            // Takes the date fields from date and the clock fields from zone, so a zone at
            // 08:30:00 gives wHour 8, wMinute 30 and wSecond 0 on whatever day date holds. Any
            // field not set keeps its default.
            StSystemTime st = new StSystemTime();
            st.wYear = (UInt16)date.Year;
            st.wMonth = (UInt16)date.Month;
            st.wDay = (UInt16)date.Day;
            // The DayOfWeek cast gives 0 for Sunday through 6 for Saturday.
            st.wDayOfWeek = (UInt16)date.DayOfWeek;
            st.wHour = (UInt16)zone.Hour;
            st.wMinute = (UInt16)zone.Minute;
            st.wSecond = (UInt16)zone.Second;
            return st;
        }
    }
}
