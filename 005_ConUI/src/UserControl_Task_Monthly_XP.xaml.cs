/*
 * Edits a monthly schedule made of seven weekday check boxes, a week-of-month choice, a time of
 * day, and a start and end date. The constructor loads localized captions, then either resets the
 * controls or, in edit mode, converts the TaskData day flags and start/end DateTime values into
 * the lists SetWeekDays takes. Callers read the result back through GetWhichWeek, GetWeekDays and
 * GetTime, which return a week number 1 to 5, seven 0/1 flags in Monday-to-Sunday order, and a
 * start/end pair of StSystemTime. The three pickers are Windows Forms DateTimePicker controls, and
 * their mouse-wheel handlers turn wheel turns into Up/Down key presses through SendMessage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using XMLParser;

namespace ConUI
{
    /// <summary>
    /// UserControl_Task_Monthly_XP.xaml 的互動邏輯
    /// </summary>
    public partial class UserControl_Task_Monthly_XP : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Win32 virtual-key codes passed as the wParam of WM_KEYDOWN; in this class only UP and
        /// DOWN are sent.
        /// </summary>
        public enum VK : ushort
        {
            SHIFT = 0x10,
            CONTROL = 0x11,
            MENU = 0x12,
            ESCAPE = 0x1B,
            BACK = 0x08,
            TAB = 0x09,
            RETURN = 0x0D,
            PRIOR = 0x21,
            NEXT = 0x22,
            END = 0x23,
            HOME = 0x24,
            LEFT = 0x25,
            UP = 0x26,
            RIGHT = 0x27,
            DOWN = 0x28,
            SELECT = 0x29,
            PRINT = 0x2A,
            EXECUTE = 0x2B,
            SNAPSHOT = 0x2C,
            INSERT = 0x2D,
            DELETE = 0x2E,
            HELP = 0x2F,
            NUMPAD0 = 0x60,
            NUMPAD1 = 0x61,
            NUMPAD2 = 0x62,
            NUMPAD3 = 0x63,
            NUMPAD4 = 0x64,
            NUMPAD5 = 0x65,
            NUMPAD6 = 0x66,
            NUMPAD7 = 0x67,
            NUMPAD8 = 0x68,
            NUMPAD9 = 0x69,
            MULTIPLY = 0x6A,
            ADD = 0x6B,
            SEPARATOR = 0x6C,
            SUBTRACT = 0x6D,
            DECIMAL = 0x6E,
            DIVIDE = 0x6F,
            F1 = 0x70,
            F2 = 0x71,
            F3 = 0x72,
            F4 = 0x73,
            F5 = 0x74,
            F6 = 0x75,
            F7 = 0x76,
            F8 = 0x77,
            F9 = 0x78,
            F10 = 0x79,
            F11 = 0x7A,
            F12 = 0x7B,
            OEM_1 = 0xBA,   //   ';:' for US
            OEM_PLUS = 0xBB,  //   '+' any country
            OEM_COMMA = 0xBC,   //   ',' any country
            OEM_MINUS = 0xBD,  //   '-' any country
            OEM_PERIOD = 0xBE,   //   '.' any country
            OEM_2 = 0xBF,   //   '/?' for US
            OEM_3 = 0xC0,   //   '`~' for US
            MEDIA_NEXT_TRACK = 0xB0,
            MEDIA_PREV_TRACK = 0xB1,
            MEDIA_STOP = 0xB2,
            MEDIA_PLAY_PAUSE = 0xB3,
            LWIN = 0x5B,
            RWIN = 0x5C
        }
        /// <summary>
        /// Win32 message id for a key press, sent straight to a picker's window handle by the wheel
        /// handlers.
        /// </summary>
        private const int WM_KEYDOWN = 0x0100;
        private const int WM_KEYUP = 0x101;
        /// <summary>
        /// True when an existing task is edited and its values are loaded into the controls; false
        /// for a new task, which starts cleared.
        /// </summary>
        private bool _IsEdit;
        private TaskData _task;
        /// <summary>
        /// English defaults, each replaced in GetMUIText by the localized string for its key before
        /// the captions are assigned.
        /// </summary>
        private string MUI_Monday = "Monday";
        private string MUI_Tuesday = "Tuesday";
        private string MUI_Wedsday = "Wedsday";
        private string MUI_Thursday = "Thursday";
        private string MUI_Firday = "Firday";
        private string MUI_Saturday = "Saturday";
        private string MUI_Sunday = "Sunday";
        private string MUI_Days = "Week";
        private string MUI_Weeks_1 = "First week";
        private string MUI_Weeks_2 = "Second week";
        private string MUI_Weeks_3 = "Third week";
        private string MUI_Weeks_4 = "Fourth week";
        private string MUI_Weeks_Last = "Last week";
        private string MUI_Time = "Time";
        private string MUI_StartDate = "Start date";
        private string MUI_EndDate = "End date";
        public UserControl_Task_Monthly_XP(bool bEdit, TaskData task)
        {
            // GetMUIText must run before the captions below are assigned, otherwise the English
            // defaults are shown.
            InitializeComponent();
            GetMUIText();
            _IsEdit = bEdit;
            _task = task;

            CheckBox_Mon.Content = MUI_Monday;
            CheckBox_Tue.Content = MUI_Tuesday;
            CheckBox_Wed.Content = MUI_Wedsday;
            CheckBox_Thu.Content = MUI_Thursday;
            CheckBox_Fri.Content = MUI_Firday;
            CheckBox_Sat.Content = MUI_Saturday;
            CheckBox_Sun.Content = MUI_Sunday;
            TextBlock_Weeks.Text = MUI_Days;
            TextBlock_Time.Text = MUI_Time;
            TextBlock_StartDate.Text = MUI_StartDate;
            TextBlock_EndDate.Text = MUI_EndDate;
            // The item order fixes the mapping used by GetWhichWeek and SetWhichWeek: indexes 0 to
            // 3 are the first to fourth week and index 4 is the last week, exchanged as 1 to 5.
            ComboBox_Weeks.Items.Add(MUI_Weeks_1);
            ComboBox_Weeks.Items.Add(MUI_Weeks_2);
            ComboBox_Weeks.Items.Add(MUI_Weeks_3);
            ComboBox_Weeks.Items.Add(MUI_Weeks_4);
            ComboBox_Weeks.Items.Add(MUI_Weeks_Last);

            if (!_IsEdit)
                this.ClearSettings();
            else
            {
                // A listDays entry equal to 1 becomes a checked box and every other value an
                // unchecked one; SetWeekDays applies them only if there are exactly seven, in
                // Monday-to-Sunday order.
                List<bool> bdayList = new List<bool>();
                foreach (var item in _task.listDays)
                {
                    if (item == 1)
                        bdayList.Add(true);
                    else
                        bdayList.Add(false);
                }
                // Only date and time fields are filled; SetWeekDays takes the time of day from the
                // start entry alone and uses only the date of the end entry.
                List<CommLib.StSystemTime> dtList = new List<CommLib.StSystemTime>();
                CommLib.StSystemTime startsyt = new CommLib.StSystemTime();
                startsyt.wYear = (ushort)this._task.StartDate.Year;
                startsyt.wMonth = (ushort)this._task.StartDate.Month;
                startsyt.wDay = (ushort)this._task.StartDate.Day;
                startsyt.wHour = (ushort)this._task.StartDate.Hour;
                startsyt.wMinute = (ushort)this._task.StartDate.Minute;
                startsyt.wSecond = (ushort)this._task.StartDate.Second;
                CommLib.StSystemTime endsyt = new CommLib.StSystemTime();
                endsyt.wYear = (ushort)this._task.EndDate.Year;
                endsyt.wMonth = (ushort)this._task.EndDate.Month;
                endsyt.wDay = (ushort)this._task.EndDate.Day;
                endsyt.wHour = (ushort)this._task.EndDate.Hour;
                endsyt.wMinute = (ushort)this._task.EndDate.Minute;
                endsyt.wSecond = (ushort)this._task.EndDate.Second;
                dtList.Add(startsyt);
                dtList.Add(endsyt);
                // Start must come first and end second, matching the indexes SetWeekDays reads.
                this.SetWeekDays(bdayList, dtList);
            }
            System.Windows.Forms.Application.EnableVisualStyles();
        }
        /// <summary>
        /// P/Invoke of user32 SendMessage, which delivers a message synchronously to a window
        /// procedure and returns its result.
        /// </summary>
        [DllImport("User32.DLL")]
        public static extern int SendMessage(IntPtr hWnd, uint Msg, int wParam, int lParam); //Send Windows Message

        /// <summary>
        /// Looks up each caption by key through CommLib.MUISetting; the week-of-month items use
        /// their English text as the key, the others a t_ key.
        /// </summary>
        public void GetMUIText()
        {
            MUI_Monday = CommLib.MUISetting.GetMUIString("t_Mon");
            MUI_Tuesday = CommLib.MUISetting.GetMUIString("t_Tue");
            MUI_Wedsday = CommLib.MUISetting.GetMUIString("t_Wed");
            MUI_Thursday = CommLib.MUISetting.GetMUIString("t_Thu");
            MUI_Firday = CommLib.MUISetting.GetMUIString("t_Fri");
            MUI_Saturday = CommLib.MUISetting.GetMUIString("t_Sat");
            MUI_Sunday = CommLib.MUISetting.GetMUIString("t_Sun");
            MUI_Days = CommLib.MUISetting.GetMUIString("Week");
            MUI_Weeks_1 = CommLib.MUISetting.GetMUIString("First week");
            MUI_Weeks_2 = CommLib.MUISetting.GetMUIString("Second week");
            MUI_Weeks_3 = CommLib.MUISetting.GetMUIString("Third week");
            MUI_Weeks_4 = CommLib.MUISetting.GetMUIString("Fourth week");
            MUI_Weeks_Last = CommLib.MUISetting.GetMUIString("Last week");
            MUI_Time = CommLib.MUISetting.GetMUIString("t_Time");
            MUI_StartDate = CommLib.MUISetting.GetMUIString("t_StartDate");
            MUI_EndDate = CommLib.MUISetting.GetMUIString("t_EndDate");
        }
        /// <summary>
        /// Takes week 1 to 5 and selects index 0 to 4, so 5 picks the last-week item; any exception
        /// from the assignment is swallowed.
        /// </summary>
        private void SetWhichWeek(int week)//1-5
        {
            try
            {
                this.ComboBox_Weeks.SelectedIndex = week - 1;
            }
            catch (Exception e)
            {
            	
            }
        }

        /// <summary>
        /// Each list is applied only when it has the expected size (7 flags, 2 times); otherwise
        /// that part of the form is left unchanged. Example: time[0] at 9:30 on day 5 and time[1]
        /// on day 20 put the time picker at 09:30 on day 5, the start picker on day 5 at midnight,
        /// and the end picker on day 20 at midnight.
        /// </summary>
        public void SetWeekDays(List<bool> days, List<CommLib.StSystemTime> time)
        {
            try
            {
                if (null != days && 7 == days.Count)
                {
                    this.CheckBox_Mon.IsChecked = days[0];
                    this.CheckBox_Tue.IsChecked = days[1];
                    this.CheckBox_Wed.IsChecked = days[2];
                    this.CheckBox_Thu.IsChecked = days[3];
                    this.CheckBox_Fri.IsChecked = days[4];
                    this.CheckBox_Sat.IsChecked = days[5];
                    this.CheckBox_Sun.IsChecked = days[6];
                }
                // A zeroed StSystemTime (month or day 0) makes the DateTime constructor throw; the
                // catch then leaves the pickers as they were, while weekday flags already set stay
                // applied.
                if (null != time && 2 == time.Count)
                {
                    this.dtp_Time.Value = new DateTime((int)time[0].wYear, (int)time[0].wMonth, (int)time[0].wDay, (int)time[0].wHour, (int)time[0].wMinute, (int)time[0].wSecond);
                    this.dtp_StartDate.Value = new DateTime((int)time[0].wYear, (int)time[0].wMonth, (int)time[0].wDay, 0, 0, 0);
                    this.dtp_EndDate.Value = new DateTime((int)time[1].wYear, (int)time[1].wMonth, (int)time[1].wDay, 0, 0, 0);
                }
            }
            catch (Exception e)
            {

            }
        }
        /// <summary>
        /// Defaults for a new task: the first-week item, no weekdays, and all three pickers at
        /// midnight today.
        /// </summary>
        public void ClearSettings()
        {
            this.ComboBox_Weeks.SelectedIndex = 0;
            this.CheckBox_Mon.IsChecked = false;
            this.CheckBox_Tue.IsChecked = false;
            this.CheckBox_Wed.IsChecked = false;
            this.CheckBox_Thu.IsChecked = false;
            this.CheckBox_Fri.IsChecked = false;
            this.CheckBox_Sat.IsChecked = false;
            this.CheckBox_Sun.IsChecked = false;
            var cur = DateTime.Today;
            // DateTime.Today already has a zero time of day, so cur2 equals cur.
            var cur2 = new DateTime(cur.Year, cur.Month, cur.Day, 0, 0, 0);
            this.dtp_Time.Value = cur2;
            this.dtp_StartDate.Value = cur2;
            this.dtp_EndDate.Value = cur2;
        }
        /// <summary>
        /// Returns SelectedIndex + 1, i.e. 1 to 5; with nothing selected SelectedIndex is -1 and
        /// the result is 0.
        /// </summary>
        public int GetWhichWeek()
        {
            int week = 0;
            try
            {
                week = this.ComboBox_Weeks.SelectedIndex + 1;
            }
            catch (Exception e)
            {

            }
            return week;
        }
        /// <summary>
        /// Builds seven 0/1 flags with Monday first, the same layout the constructor reads back
        /// from listDays.
        /// </summary>
        public List<int> GetWeekDays()
        {
            List<int> days = new List<int>();
            try
            {
                // The cast throws if a box is indeterminate (IsChecked null); the catch then
                // returns only the flags added up to that point.
                if ((bool)this.CheckBox_Mon.IsChecked)
                    days.Add(1);
                else
                    days.Add(0);
                if ((bool)this.CheckBox_Tue.IsChecked)
                    days.Add(1);
                else
                    days.Add(0);
                if ((bool)this.CheckBox_Wed.IsChecked)
                    days.Add(1);
                else
                    days.Add(0);
                if ((bool)this.CheckBox_Thu.IsChecked)
                    days.Add(1);
                else
                    days.Add(0);
                if ((bool)this.CheckBox_Fri.IsChecked)
                    days.Add(1);
                else
                    days.Add(0);
                if ((bool)this.CheckBox_Sat.IsChecked)
                    days.Add(1);
                else
                    days.Add(0);
                if ((bool)this.CheckBox_Sun.IsChecked)
                    days.Add(1);
                else
                    days.Add(0);
            }
            catch (Exception e)
            {

            }
            return days;
        }
        /// <summary>
        /// Returns two entries, start then end; each takes its date and day of week from its own
        /// picker and its time of day from dtp_Time, so both share one time. Example: time
        /// 09:30:00, start on day 5 and end on day 20 give day 5 09:30:00 and day 20 09:30:00.
        /// </summary>
        public List<CommLib.StSystemTime> GetTime()
        {
            var lCommLib = new List<CommLib.StSystemTime>();
            try
            {
                var t = this.dtp_Time.Value;
                var d = this.dtp_EndDate.Value;

                CommLib.StSystemTime bsyt = new CommLib.StSystemTime();
                bsyt.wYear = (ushort)d.Year;
                bsyt.wMonth = (ushort)d.Month;
                bsyt.wDay = (ushort)d.Day;
                // The DayOfWeek cast gives Sunday 0 through Saturday 6.
                bsyt.wDayOfWeek = (ushort)d.DayOfWeek;
                bsyt.wHour = (ushort)t.Hour;
                bsyt.wMinute = (ushort)t.Minute;
                bsyt.wSecond = (ushort)t.Second;
                var e = this.dtp_StartDate.Value;
                CommLib.StSystemTime ssyt = new CommLib.StSystemTime();
                ssyt.wYear = (ushort)e.Year;
                ssyt.wMonth = (ushort)e.Month;
                ssyt.wDay = (ushort)e.Day;
                ssyt.wDayOfWeek = (ushort)e.DayOfWeek;
                ssyt.wHour = (ushort)t.Hour;
                ssyt.wMinute = (ushort)t.Minute;
                ssyt.wSecond = (ushort)t.Second;   
                // Start is added before end, the order SetWeekDays and the constructor use.
                lCommLib.Add(ssyt);
                lCommLib.Add(bsyt);             
            }
            catch (Exception e)
            {

            }
            return lCommLib;
        }

        /// <summary>
        /// Turns a wheel turn into one key press sent to the picker, which steps its selected
        /// field: Delta below 0 sends Down, otherwise Up, so a zero delta counts as Up.
        /// </summary>
        private void dtp_Time_MouseWheel(object sender, MouseEventArgs e)
        {
            try
            {
                // If sender is not a DateTimePicker, p is null and p.Handle throws; the empty
                // catch ignores it.
                var p = sender as DateTimePicker;
                SendMessage(p.Handle, WM_KEYDOWN, e.Delta < 0 ? (int)VK.DOWN : (int)VK.UP, 0);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Same wheel-to-key conversion as for the time picker, applied to the start-date picker.
        /// </summary>
        private void dtp_StartDate_MouseWheel(object sender, MouseEventArgs e)
        {
            try
            {
                var p = sender as DateTimePicker;
                SendMessage(p.Handle, WM_KEYDOWN, e.Delta < 0 ? (int)VK.DOWN : (int)VK.UP, 0);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Same wheel-to-key conversion as for the time picker, applied to the end-date picker.
        /// </summary>
        private void dtp_EndDate_MouseWheel(object sender, MouseEventArgs e)
        {
            try
            {
                var p = sender as DateTimePicker;
                SendMessage(p.Handle, WM_KEYDOWN, e.Delta < 0 ? (int)VK.DOWN : (int)VK.UP, 0);
            }
            catch
            {
            }
        }
    }
}
