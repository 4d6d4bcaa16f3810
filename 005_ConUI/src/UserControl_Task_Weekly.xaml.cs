/*
 * A weekly schedule editor for a task, made of seven day checkboxes, a time-of-day picker and
 * start and end date pickers. The constructor loads localized labels, then either resets the
 * controls or, when editing, turns the given TaskData's day flags and start and end DateTimes into
 * the bool list and two-entry StSystemTime list that SetWeekDays expects. GetWeekDays and GetTime
 * read the controls back into a Monday-first 0/1 list and a [start, end] StSystemTime pair, both
 * taking their clock time from the time picker. Three mouse wheel handlers turn wheel motion on
 * the Windows Forms pickers into Up or Down key presses.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using CommLib;
using ConRemotObj;
using XMLParser;
namespace ConUI
{
    /// <summary>
    /// UserControl_Task_Weekly.xaml 的互動邏輯
    /// </summary>
    public partial class UserControl_Task_Weekly : UserControl
    {
        /// <summary>
        /// Set only by the constructor, and read only there to choose between ClearSettings and
        /// loading _task.
        /// </summary>
        private bool _IsEdit;

        /// <summary>
        /// Dereferenced only on the edit path, so it must be non-null when bEdit is true, or the
        /// constructor throws.
        /// </summary>
        private TaskData _task;

        /// <summary>
        /// Used to send key-down messages to a hosted picker's window handle; the return value is
        /// ignored.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("User32.DLL")]
        public static extern int SendMessage(IntPtr hWnd, uint Msg, int wParam, int lParam);
        /// <summary>
        /// Only WM_KEYDOWN is sent; no matching key-up follows it.
        /// </summary>
        private const int WM_KEYDOWN = 0x0100;
        private const int WM_KEYUP = 0x0101;

        /// <summary>
        /// Virtual-key codes for SendMessage; the wheel handlers use only UP and DOWN.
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

            OEM_1 = 0xBA,   // ',:' for US
            OEM_PLUS = 0xBB,   // '+' any country
            OEM_COMMA = 0xBC,   // ',' any country
            OEM_MINUS = 0xBD,   // '-' any country
            OEM_PERIOD = 0xBE,   // '.' any country
            OEM_2 = 0xBF,   // '/?' for US
            OEM_3 = 0xC0,   // '`~' for US

            MEDIA_NEXT_TRACK = 0xB0,
            MEDIA_PREV_TRACK = 0xB1,
            MEDIA_STOP = 0xB2,
            MEDIA_PLAY_PAUSE = 0xB3,

            LWIN = 0x5B,
            RWIN = 0x5C


        }
        
        //for Controls
        string MUI_Monday = "Monday";
        /// <summary>
        /// These English defaults are overwritten by GetMUIText before any label is assigned, so
        /// they never reach the controls through the constructor.
        /// </summary>
        string MUI_Tuesday = "Tuesday";
        string MUI_Wedsday = "Wedsday";
        string MUI_Thursday = "Thursday";
        string MUI_Firday = "Firday";
        string MUI_Saturday = "Saturday";
        string MUI_Sunday = "Sunday";

        string MUI_Time = "Time";
        string MUI_StartDate = "Start date";
        string MUI_EndDate = "End date";

        public UserControl_Task_Weekly(bool bEdit, TaskData task)
        {
            InitializeComponent();

            // Must run before the Content and Text assignments below, or the controls would show
            // the English defaults.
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

            TextBlock_Time.Text = MUI_Time;
            TextBlock_StartDate.Text = MUI_StartDate;
            TextBlock_EndDate.Text = MUI_EndDate;

            //Edit
            if (!_IsEdit)
            {
                ClearSettings();
            }
            else
            {
                // Each listDays entry equal to 1 becomes true and any other value false.
                // SetWeekDays applies the result only when exactly seven entries come out, so a
                // list of another length leaves the checkboxes untouched.
                List<bool> days = new List<bool>();

                foreach (int day in _task.listDays)
                {
                    if (1 == day)
                    {
                        days.Add(true);
                    }
                    else
                    {
                        days.Add(false);
                    }
                }

                // Packed as [start, end], the order SetWeekDays reads; wDayOfWeek is left at its
                // default here.
                List<StSystemTime> time = new List<StSystemTime>();
                StSystemTime start = new StSystemTime();
                start.wYear = (UInt16)_task.StartDate.Year;
                start.wMonth = (UInt16)_task.StartDate.Month;
                start.wDay = (UInt16)_task.StartDate.Day;
                start.wHour = (UInt16)_task.StartDate.Hour;
                start.wMinute = (UInt16)_task.StartDate.Minute;
                start.wSecond = (UInt16)_task.StartDate.Second;

                StSystemTime end = new StSystemTime();
                end.wYear = (UInt16)_task.EndDate.Year;
                end.wMonth = (UInt16)_task.EndDate.Month;
                end.wDay = (UInt16)_task.EndDate.Day;
                end.wHour = (UInt16)_task.EndDate.Hour;
                end.wMinute = (UInt16)_task.EndDate.Minute;
                end.wSecond = (UInt16)_task.EndDate.Second;

                time.Add(start);
                time.Add(end);

                // SetWeekDays takes the time of day from the start entry only, so the end entry's
                // hour, minute and second are dropped.
                SetWeekDays(days, time);
            }

            // Turns on Windows Forms visual styles for the application, which affects how the
            // hosted Windows Forms pickers are drawn.
            System.Windows.Forms.Application.EnableVisualStyles();
        }

        /// <summary>
        /// The labels are assigned from these fields only in the constructor, so calling this again
        /// later does not change what the controls show.
        /// </summary>
        public void GetMUIText()
        {
            MUI_Monday = MUISetting.GetMUIString("t_Mon");
            MUI_Tuesday = MUISetting.GetMUIString("t_Tue");
            MUI_Wedsday = MUISetting.GetMUIString("t_Wed");
            MUI_Thursday = MUISetting.GetMUIString("t_Thu");
            MUI_Firday = MUISetting.GetMUIString("t_Fri");
            MUI_Saturday = MUISetting.GetMUIString("t_Sat");
            MUI_Sunday = MUISetting.GetMUIString("t_Sun");

            MUI_Time = MUISetting.GetMUIString("t_Time");
            MUI_StartDate = MUISetting.GetMUIString("t_StartDate");
            MUI_EndDate = MUISetting.GetMUIString("t_EndDate");
        }

        /// <summary>
        /// days must be Monday-first with exactly 7 entries, and time must hold exactly [start,
        /// end]; other lengths and nulls are skipped silently. Any exception, such as an invalid
        /// month or day in a StSystemTime, is swallowed. This can leave the checkboxes or earlier
        /// pickers already set while later ones keep their old values.
        /// </summary>
        public void SetWeekDays(List<bool> days,List<StSystemTime> time)
        {
            try
            {
                if (null != days)
                {
                    if (days.Count == 7)
                    {
                        CheckBox_Mon.IsChecked = days[0];
                        CheckBox_Tue.IsChecked = days[1];
                        CheckBox_Wed.IsChecked = days[2];
                        CheckBox_Thu.IsChecked = days[3];
                        CheckBox_Fri.IsChecked = days[4];
                        CheckBox_Sat.IsChecked = days[5];
                        CheckBox_Sun.IsChecked = days[6];
                    }
                }

                if (null != time)
                {
                    if (time.Count == 2)//start,end
                    {
                        // The time picker gets the full start timestamp, while both date pickers
                        // are cut to midnight of their own dates.
                        dtp_Time.Value = new DateTime((int)time[0].wYear, (int)time[0].wMonth, (int)time[0].wDay, (int)time[0].wHour, (int)time[0].wMinute, (int)time[0].wSecond);
                        dtp_StartDate.Value = new DateTime((int)time[0].wYear, (int)time[0].wMonth, (int)time[0].wDay, 0, 0, 0);
                        dtp_EndDate.Value = new DateTime((int)time[1].wYear, (int)time[1].wMonth, (int)time[1].wDay, 0, 0, 0);
                    }
                }


            }
            catch (System.Exception)
            {

                
            }
        }

        public void ClearSettings()
        {
            CheckBox_Mon.IsChecked = false;
            CheckBox_Tue.IsChecked = false;
            CheckBox_Wed.IsChecked = false;
            CheckBox_Thu.IsChecked = false;
            CheckBox_Fri.IsChecked = false;
            CheckBox_Sat.IsChecked = false;
            CheckBox_Sun.IsChecked = false;

            // DateTime.Today is already midnight, so zone equals now; all three pickers get today
            // at 00:00:00.
            DateTime now = DateTime.Today;
            DateTime zone = new DateTime(now.Year, now.Month, now.Day, 0, 0, 0);
            dtp_Time.Value = zone;
            dtp_StartDate.Value = zone;
            dtp_EndDate.Value = zone;
        }

        /// <summary>
        /// Returns one 0/1 per day, Monday first; for example, Monday and Friday checked gives
        /// [1,0,0,0,1,0,0]. IsChecked.Value throws on a null (indeterminate) checkbox, and the
        /// catch then returns only the days already added.
        /// </summary>
        public List<int> GetWeekDays()
        {
            List<int> days = new List<int>();

            try
            {
                if (CheckBox_Mon.IsChecked.Value)
                {
                    days.Add(1);
                }
                else
                {
                    days.Add(0);
                }

                if (CheckBox_Tue.IsChecked.Value)
                {
                    days.Add(1);
                }
                else
                {
                    days.Add(0);
                }

                if (CheckBox_Wed.IsChecked.Value)
                {
                    days.Add(1);
                }
                else
                {
                    days.Add(0);
                }

                if (CheckBox_Thu.IsChecked.Value)
                {
                    days.Add(1);
                }
                else
                {
                    days.Add(0);
                }

                if (CheckBox_Fri.IsChecked.Value)
                {
                    days.Add(1);
                }
                else
                {
                    days.Add(0);
                }

                if (CheckBox_Sat.IsChecked.Value)
                {
                    days.Add(1);
                }
                else
                {
                    days.Add(0);
                }

                if (CheckBox_Sun.IsChecked.Value)
                {
                    days.Add(1);
                }
                else
                {
                    days.Add(0);
                }
            }
            catch (System.Exception)
            {

                
            }

            return days;
        }

        /// <summary>
        /// Both entries take their date from their own picker and their clock time from dtp_Time.
        /// For example, with the time picker at 08:30:00, start and end are both at 08:30:00 on
        /// their respective dates. Because the adds come last, a failure returns an empty list
        /// rather than a partial one.
        /// </summary>
        public List<StSystemTime> GetTime()
        {
            List<StSystemTime> time = new List<StSystemTime>();

            try
            {

            DateTime zone = dtp_Time.Value;
            DateTime End = dtp_EndDate.Value;
            StSystemTime st_end = new StSystemTime();
            st_end.wYear = (UInt16)End.Year;
            st_end.wMonth = (UInt16)End.Month;
            st_end.wDay = (UInt16)End.Day;
            // DayOfWeek counts Sunday as 0 through Saturday as 6, unlike the Monday-first order of
            // GetWeekDays.
            st_end.wDayOfWeek = (UInt16)End.DayOfWeek;
            st_end.wHour = (UInt16)zone.Hour;
            st_end.wMinute = (UInt16)zone.Minute;
            st_end.wSecond = (UInt16)zone.Second;




            DateTime Start = dtp_StartDate.Value;
            StSystemTime st_start = new StSystemTime();
            st_start.wYear = (UInt16)Start.Year;
            st_start.wMonth = (UInt16)Start.Month;
            st_start.wDay = (UInt16)Start.Day;
            st_start.wDayOfWeek = (UInt16)Start.DayOfWeek;
            st_start.wHour = (UInt16)zone.Hour;
            st_start.wMinute = (UInt16)zone.Minute;
            st_start.wSecond = (UInt16)zone.Second;

            //start,end
            time.Add(st_start);
            time.Add(st_end);
            }
            catch (System.Exception)
            {

                
            }

            return time;
        }

        /// <summary>
        /// A negative Delta (wheel rolled toward the user) sends Down and any other Delta sends Up,
        /// so a Delta of 0 counts as Up. The focused field of the picker steps by one. A sender
        /// that is not a DateTimePicker makes the cast yield null, and the resulting exception is
        /// swallowed.
        /// </summary>
        private void dtp_Time_MouseWheel(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            try
            {
                System.Windows.Forms.DateTimePicker renameDTPicker = sender as System.Windows.Forms.DateTimePicker;
                //e.Delta < 0, mouse wheel down
                //e.Delta > 0, mouse wheel up
                SendMessage(renameDTPicker.Handle, WM_KEYDOWN, (e.Delta < 0) ? (int)VK.DOWN : (int)VK.UP, 0 );
            }
            catch
            {

            }
        }

        /// <summary>
        /// Same wheel-to-key mapping as the time picker, applied to the start date picker.
        /// </summary>
        private void dtp_StartDate_MouseWheel(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            try
            {
                System.Windows.Forms.DateTimePicker renameDTPicker = sender as System.Windows.Forms.DateTimePicker;
                //e.Delta < 0, mouse wheel down
                //e.Delta > 0, mouse wheel up
                SendMessage(renameDTPicker.Handle, WM_KEYDOWN, (e.Delta < 0) ? (int)VK.DOWN : (int)VK.UP, 0);
            }
            catch
            {

            }
        }

        /// <summary>
        /// Same wheel-to-key mapping as the time picker, applied to the end date picker.
        /// </summary>
        private void dtp_EndDate_MouseWheel(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            try
            {
                System.Windows.Forms.DateTimePicker renameDTPicker = sender as System.Windows.Forms.DateTimePicker;
                //e.Delta < 0, mouse wheel down
                //e.Delta > 0, mouse wheel up
                SendMessage(renameDTPicker.Handle, WM_KEYDOWN, (e.Delta < 0) ? (int)VK.DOWN : (int)VK.UP, 0);
            }
            catch
            {

            }
        }


    }
}
