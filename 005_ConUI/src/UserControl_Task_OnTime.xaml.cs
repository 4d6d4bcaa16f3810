/*
 * Puts two Windows Forms date-time pickers in a WPF user control to schedule a one-time task: one
 * picker sets the time of day and the other sets the date. The constructor either resets both
 * pickers to today at midnight or fills them from the task's EndDate, depending on the edit flag.
 * GetTime joins the date from one picker with the time from the other into StSystemTime values.
 * The mouse-wheel handlers turn wheel movement into arrow-key presses sent to the picker.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using CommLib;
using XMLParser;

namespace ConUI
{
    public partial class UserControl_Task_OnTime : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// The wheel handlers send this window message to a picker to imitate a key press.
        /// </summary>
        const int WM_KEYDOWN = 0x0100;
        const int WM_KEYUP = 0x0101;

        /// <summary>
        /// Windows virtual-key codes; the wheel handlers use UP and DOWN from this set.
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
            OEM_1 = 0xBA,
            OEM_PLUS = 0xBB,
            OEM_COMMA = 0xBC,
            OEM_MINUS = 0xBD,
            OEM_PERIOD = 0xBE,
            OEM_2 = 0xBF,
            OEM_3 = 0xC0,
            MEDIA_NEXT_TRACK = 0xB0,
            MEDIA_PREV_TRACK = 0xB1,
            MEDIA_STOP = 0xB2,
            MEDIA_PLAY_PAUSE = 0xB3,
            LWIN = 0x5B,
            RWIN = 0x5C,
        }

        /// <summary>
        /// Native call that delivers a message to the given window handle and waits for it to be
        /// handled.
        /// </summary>
        [DllImport("User32.DLL")]
        public static extern int SendMessage(IntPtr hWnd, uint Msg, int wParam, int lParam);

        /// <summary>
        /// True when the control shows an existing task, false when it starts a new one.
        /// </summary>
        bool _IsEdit;
        TaskData _task;

        public UserControl_Task_OnTime(bool bEdit, TaskData task)
        {
            InitializeComponent();

            _IsEdit = bEdit;
            _task = task;

            TextBlock_Time.Text = MUISetting.GetMUIString("t_Time"); ;
            TextBlock_EndDate.Text = MUISetting.GetMUIString("t_Date");

            // A new task starts at today's date with the time set to midnight.
            if (_IsEdit == false)
            {
                ClearSettings();
            }
            else
            {
                // Copies EndDate into a StSystemTime field by field so that SetTime can split it
                // into a time and a date.
                StSystemTime stTime = new StSystemTime();
                stTime.wYear = (ushort)_task.EndDate.Year;
                stTime.wMonth = (ushort)_task.EndDate.Month;
                stTime.wDay = (ushort)_task.EndDate.Day;
                stTime.wHour = (ushort)_task.EndDate.Hour;
                stTime.wMinute = (ushort)_task.EndDate.Minute;
                stTime.wSecond = (ushort)_task.EndDate.Second;

                SetTime(stTime);
            }

            System.Windows.Forms.Application.EnableVisualStyles();     
        }

        public void ClearSettings()
        {
            DateTime curTime = DateTime.Today;
            DateTime clearTime = new DateTime(curTime.Year, curTime.Month, curTime.Day, 0, 0, 0);

            dtp_Time.Value = clearTime;
            dtp_EndDate.Value = clearTime;
        }

        private void SetTime(StSystemTime time)
        {
            // The time picker gets the full date and time, but GetTime reads only the hour, minute
            // and second from it.
            dtp_Time.Value = new DateTime(time.wYear, time.wMonth, time.wDay, time.wHour, time.wMinute, time.wSecond);
            // The date picker keeps only the day, with its time reset to midnight.
            dtp_EndDate.Value = new DateTime(time.wYear, time.wMonth, time.wDay, 0, 0, 0);
        }

        public List<StSystemTime> GetTime()
        {
            // If reading the pickers throws, the catch below returns this list empty.
            List<StSystemTime> lstTime = new List<StSystemTime>();

            try
            {
                DateTime timeTime = dtp_Time.Value;
                DateTime endDateTime = dtp_EndDate.Value;

                StSystemTime stTime = new StSystemTime();
                // Year, month, day and weekday come from the date picker, and hour, minute and
                // second come from the time picker. For example, a time of 14:30:00 and a chosen
                // day give that day at 14:30:00.
                stTime.wYear = (ushort)endDateTime.Year;
                stTime.wMonth = (ushort)endDateTime.Month;
                stTime.wDay = (ushort)endDateTime.Day;
                stTime.wDayOfWeek = (ushort)endDateTime.DayOfWeek;
                stTime.wHour = (ushort)timeTime.Hour;
                stTime.wMinute = (ushort)timeTime.Minute;
                stTime.wSecond = (ushort)timeTime.Second;

                // The same value is added twice, so callers get a list of two equal entries.
                lstTime.Add(stTime);
                lstTime.Add(stTime);
            }
            catch (Exception)
            {
            }

            return lstTime;
        }

        /// <summary>
        /// A negative Delta (wheel turned toward the user) sends Down, which lowers the picker's
        /// selected field, and a positive Delta sends Up. Only a key-down is sent. If the sender is
        /// not a DateTimePicker, the null reference is swallowed by the empty catch.
        /// </summary>
        private void dtp_Time_MouseWheel(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            try
            {
                System.Windows.Forms.DateTimePicker dtp = sender as System.Windows.Forms.DateTimePicker;

                SendMessage(dtp.Handle, WM_KEYDOWN, e.Delta < 0 ? (int)VK.DOWN : (int)VK.UP,0);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Works like the time picker's wheel handler, for the date picker.
        /// </summary>
        private void dtp_EndDate_MouseWheel(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            try
            {
                System.Windows.Forms.DateTimePicker dtp = sender as System.Windows.Forms.DateTimePicker;
                SendMessage(dtp.Handle, WM_KEYDOWN, e.Delta < 0 ? (int)VK.DOWN : (int)VK.UP, 0);
            }
            catch
            {
            }
        }
    }
}
