/*
 * Edits the schedule of a monthly task through 31 day-of-month check boxes, a last-day box, a
 * time-of-day picker and start and end date pickers. The constructor localises the labels, then
 * either resets every control through ClearSettings or, when editing, turns the task's day flags
 * and start and end dates into the bool list and two-entry time list that SetWeekDays displays.
 * Callers read the result back through GetWeekDays, a 32-entry list of 0/1 flags, and GetTime, a
 * start/end pair whose dates come from the two date pickers and whose clock time comes from the
 * time picker. The three picker wheel handlers turn mouse wheel motion into Up or Down key presses
 * sent to the picker's window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using XMLParser;

namespace ConUI
{
    /// <summary>
    /// UserControl_Task_Monthly_Win7.xaml 的交互逻辑
    /// </summary>
    public partial class UserControl_Task_Monthly_Win7 : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Window message numbers passed to SendMessage; the wheel handlers send only the key-down
        /// message.
        /// </summary>
        private const int WM_KEYDOWN = 0x100;
        private const int WM_KEYUP = 0x101;
        /// <summary>
        /// Win32 SendMessage delivers the message synchronously to the window procedure of hWnd and
        /// returns its result; here wParam carries a virtual-key code.
        /// </summary>
        [DllImport("User32.DLL", EntryPoint = "SendMessage")]
        public static extern int SendMessage(IntPtr hWnd, uint Msg, int wParam, int lParam);

        /// <summary>
        /// Chooses the constructor path: true loads the controls from _task, false calls
        /// ClearSettings and never reads the task, so task may then be null.
        /// </summary>
        private bool _IsEdit;//Be Add or Edit.
        /// <summary>
        /// Read only by the constructor in this class, to fill the controls when editing.
        /// </summary>
        private TaskData _task;

        /// <summary>
        /// Windows virtual-key codes; DOWN (0x28, which is 40) and UP (0x26, which is 38) are the
        /// values the wheel handlers pass as literals.
        /// </summary>
        public enum VK : ushort
        {
            SHIFT
            = 0x10,
            CONTROL
            = 0x11,
            MENU
            = 0x12,
            ESCAPE
            = 0x1B,
            BACK
            = 0x08,
            TAB
            = 0x09,
            RETURN
            = 0x0D,
            PRIOR
            = 0x21,
            NEXT
            = 0x22,
            END
            = 0x23,
            HOME
            = 0x24,
            LEFT
            = 0x25,
            UP
            = 0x26,
            RIGHT
            = 0x27,
            DOWN
            = 0x28,
            SELECT
            = 0x29,
            PRINT
            = 0x2A,
            EXECUTE
            = 0x2B,
            SNAPSHOT
            = 0x2C,
            INSERT
            = 0x2D,
            DELETE
            = 0x2E,
            HELP
            = 0x2F,
            NUMPAD0
            = 0x60,
            NUMPAD1
            = 0x61,
            NUMPAD2
            = 0x62,
            NUMPAD3
            = 0x63,
            NUMPAD4
            = 0x64,
            NUMPAD5
            = 0x65,
            NUMPAD6
            = 0x66,
            NUMPAD7
            = 0x67,
            NUMPAD8
            = 0x68,
            NUMPAD9
            = 0x69,
            MULTIPLY
            = 0x6A,
            ADD
            = 0x6B,
            SEPARATOR
            = 0x6C,
            SUBTRACT
            = 0x6D,
            DECIMAL
            = 0x6E,
            DIVIDE
            = 0x6F,
            F1
            = 0x70,
            F2
            = 0x71,
            F3
            = 0x72,
            F4
            = 0x73,
            F5
            = 0x74,
            F6
            = 0x75,
            F7
            = 0x76,
            F8
            = 0x77,
            F9
            = 0x78,
            F10
            = 0x79,
            F11
            = 0x7A,
            F12
            = 0x7B,
            OEM_1
            = 0xBA,
            // ';:' for US
            OEM_PLUS
            = 0xBB,
            // '+' any country
            OEM_COMMA
            = 0xBC,
            // ',' any country
            OEM_MINUS
            = 0xBD,
            // '-' any country
            OEM_PERIOD
            = 0xBE,
            // '.' any country
            OEM_2
            = 0xBF,
            // '/?' for US
            OEM_3
            = 0xC0,
            // '`~' for US
            MEDIA_NEXT_TRACK
            = 0xB0,
            MEDIA_PREV_TRACK
            = 0xB1,
            MEDIA_STOP
            = 0xB2,
            MEDIA_PLAY_PAUSE
            = 0xB3,
            LWIN
            = 0x5B,
            RWIN
            = 0x5C
        }

        public UserControl_Task_Monthly_Win7(bool bEdit,TaskData task)
        {
            // Must run first: it creates the named check boxes, text blocks and pickers that every
            // later line writes to.
            InitializeComponent();

            _IsEdit = bEdit;
            _task = task;

            // Label texts come from the localised string table by key.
            this.TextBlock_Time.Text = CommLib.MUISetting.GetMUIString("t_Time");
            this.TextBlock_StartDate.Text = CommLib.MUISetting.GetMUIString("t_StartDate");
            this.TextBlock_EndDate.Text = CommLib.MUISetting.GetMUIString("t_EndDate");

            // Day boxes show plain numbers, which need no localisation.
            this.CheckBox_1.Content = "1";
            this.CheckBox_2.Content = "2";
            this.CheckBox_3.Content = "3";
            this.CheckBox_4.Content = "4";
            this.CheckBox_5.Content = "5";
            this.CheckBox_6.Content = "6";
            this.CheckBox_7.Content = "7";
            this.CheckBox_8.Content = "8";
            this.CheckBox_9.Content = "9";
            this.CheckBox_10.Content = "10";
            this.CheckBox_11.Content = "11";
            this.CheckBox_12.Content = "12";
            this.CheckBox_13.Content = "13";
            this.CheckBox_14.Content = "14";
            this.CheckBox_15.Content = "15";
            this.CheckBox_16.Content = "16";
            this.CheckBox_17.Content = "17";
            this.CheckBox_18.Content = "18";
            this.CheckBox_19.Content = "19";
            this.CheckBox_20.Content = "20";
            this.CheckBox_21.Content = "21";
            this.CheckBox_22.Content = "22";
            this.CheckBox_23.Content = "23";
            this.CheckBox_24.Content = "24";
            this.CheckBox_25.Content = "25";
            this.CheckBox_26.Content = "26";
            this.CheckBox_27.Content = "27";
            this.CheckBox_28.Content = "28";
            this.CheckBox_29.Content = "29";
            this.CheckBox_30.Content = "30";
            this.CheckBox_31.Content = "31";

            //Windows 7  Management the Last day of month.
            if (6 == Environment.OSVersion.Version.Major)
            {
                // Only an OS major version of exactly 6 gets the localised last-day caption; every
                // other major version takes the else branch.
                this.CheckBox_Last.Content = CommLib.MUISetting.GetMUIString("t_LastDay");
            }
            else
            {
                // Hidden keeps the box's layout space, unlike Collapsed. ClearSettings and
                // SetWeekDays still write its IsChecked and GetWeekDays still reads it, so the
                // 32nd flag survives even while the box is invisible.
                this.CheckBox_Last.Visibility = Visibility.Hidden;
            }

            // Adding a task starts from blank controls; editing rebuilds them from the task.
            if (_IsEdit != true)
            {
                ClearSettings();
            }
            else
            {
                // Maps each stored int to a check state: 1 becomes true and any other value, such
                // as 0 or 2, becomes false. Order is kept, so list index i still stands for day i
                // + 1 and index 31 for the last day.
                List<bool> listDays = new List<bool>();
                foreach (int Day in _task.listDays)
                {
                    if (1 == Day)
                    {
                        listDays.Add(true);
                    }
                    else
                    {
                        listDays.Add(false);
                    }
                }

                // Packs the task's dates into the two-entry list SetWeekDays expects, start first.
                // The start's clock fields become the time picker's value there.
                List<CommLib.StSystemTime> listTime = new List<CommLib.StSystemTime>();
                CommLib.StSystemTime Start = new CommLib.StSystemTime();
                Start.wYear = (ushort)_task.StartDate.Year;
                Start.wMonth = (ushort)_task.StartDate.Month;
                Start.wDay = (ushort)_task.StartDate.Day;
                Start.wHour = (ushort)_task.StartDate.Hour;
                Start.wMinute = (ushort)_task.StartDate.Minute;
                Start.wSecond = (ushort)_task.StartDate.Second;

                // Its hour, minute and second are copied but SetWeekDays uses only the date part
                // of the end entry.
                CommLib.StSystemTime End = new CommLib.StSystemTime();
                End.wYear = (ushort)_task.EndDate.Year;
                End.wMonth = (ushort)_task.EndDate.Month;
                End.wDay = (ushort)_task.EndDate.Day;
                End.wHour = (ushort)_task.EndDate.Hour;
                End.wMinute = (ushort)_task.EndDate.Minute;
                End.wSecond = (ushort)_task.EndDate.Second;

                listTime.Add(Start);
                listTime.Add(End);

                // If the task holds other than 32 day flags, SetWeekDays leaves the check boxes
                // untouched; ClearSettings is not called on this path.
                SetWeekDays(listDays, listTime);

            }
        }

        /// <summary>
        /// Change by Clear button or init by Constructor.
        /// </summary>
        public void ClearSettings()
        {
            // Unchecks all 32 boxes, the last-day box included.
            this.CheckBox_1.IsChecked = false;
            this.CheckBox_2.IsChecked = false;
            this.CheckBox_3.IsChecked = false;
            this.CheckBox_4.IsChecked = false;
            this.CheckBox_5.IsChecked = false;
            this.CheckBox_6.IsChecked = false;
            this.CheckBox_7.IsChecked = false;
            this.CheckBox_8.IsChecked = false;
            this.CheckBox_9.IsChecked = false;
            this.CheckBox_10.IsChecked = false;
            this.CheckBox_11.IsChecked = false;
            this.CheckBox_12.IsChecked = false;
            this.CheckBox_13.IsChecked = false;
            this.CheckBox_14.IsChecked = false;
            this.CheckBox_15.IsChecked = false;
            this.CheckBox_16.IsChecked = false;
            this.CheckBox_17.IsChecked = false;
            this.CheckBox_18.IsChecked = false;
            this.CheckBox_19.IsChecked = false;
            this.CheckBox_20.IsChecked = false;
            this.CheckBox_21.IsChecked = false;
            this.CheckBox_22.IsChecked = false;
            this.CheckBox_23.IsChecked = false;
            this.CheckBox_24.IsChecked = false;
            this.CheckBox_25.IsChecked = false;
            this.CheckBox_26.IsChecked = false;
            this.CheckBox_27.IsChecked = false;
            this.CheckBox_28.IsChecked = false;
            this.CheckBox_29.IsChecked = false;
            this.CheckBox_30.IsChecked = false;
            this.CheckBox_31.IsChecked = false;
            this.CheckBox_Last.IsChecked = false;

            // All three pickers end at today 00:00:00, so GetTime called right after returns start
            // and end both as today at 00:00:00.
            DateTime dt = DateTime.Today;
            DateTime pre_execute = new DateTime(dt.Year, dt.Month, dt.Day, 0, 0, 0);
            this.dtp_Time.Value = pre_execute;
            this.dtp_StartDate.Value = pre_execute;
            this.dtp_EndDate.Value = pre_execute;
        }

        /// <summary>
        /// Shows the given days and times; time[0] is the start, time[1] the end.
        /// </summary>
        /// <param name="days"></param>
        /// <param name="time"></param>
        public void SetWeekDays(List<bool> days, List<CommLib.StSystemTime> time)
        {
            // The DateTime constructors below throw ArgumentOutOfRangeException on out-of-range
            // fields, for example month 0 from an unfilled StSystemTime. The catch swallows it,
            // and check boxes already set by then stay set.
            try
            {
                #region UI Show

                // Needs exactly 32 flags: index i drives day box i + 1 and index 31 drives the
                // last-day box. Null or any other count skips the check boxes without error.
                if (days != null && days.Count == 32)
                {
                    this.CheckBox_1.IsChecked = days[0];
                    this.CheckBox_2.IsChecked = days[1];
                    this.CheckBox_3.IsChecked = days[2];
                    this.CheckBox_4.IsChecked = days[3];
                    this.CheckBox_5.IsChecked = days[4];
                    this.CheckBox_6.IsChecked = days[5];
                    this.CheckBox_7.IsChecked = days[6];
                    this.CheckBox_8.IsChecked = days[7];
                    this.CheckBox_9.IsChecked = days[8];
                    this.CheckBox_10.IsChecked = days[9];
                    this.CheckBox_11.IsChecked = days[10];
                    this.CheckBox_12.IsChecked = days[11];
                    this.CheckBox_13.IsChecked = days[12];
                    this.CheckBox_14.IsChecked = days[13];
                    this.CheckBox_15.IsChecked = days[14];
                    this.CheckBox_16.IsChecked = days[15];
                    this.CheckBox_17.IsChecked = days[16];
                    this.CheckBox_18.IsChecked = days[17];
                    this.CheckBox_19.IsChecked = days[18];
                    this.CheckBox_20.IsChecked = days[19];
                    this.CheckBox_21.IsChecked = days[20];
                    this.CheckBox_22.IsChecked = days[21];
                    this.CheckBox_23.IsChecked = days[22];
                    this.CheckBox_24.IsChecked = days[23];
                    this.CheckBox_25.IsChecked = days[24];
                    this.CheckBox_26.IsChecked = days[25];
                    this.CheckBox_27.IsChecked = days[26];
                    this.CheckBox_28.IsChecked = days[27];
                    this.CheckBox_29.IsChecked = days[28];
                    this.CheckBox_30.IsChecked = days[29];
                    this.CheckBox_31.IsChecked = days[30];
                    this.CheckBox_Last.IsChecked = days[31];
                }

                // Needs exactly two entries, start then end; otherwise all three pickers keep
                // their current values.
                if (time != null && time.Count == 2)
                {
                    // The time of day is taken from the start entry only; the end entry's hour,
                    // minute and second are ignored.
                    this.dtp_Time.Value = new DateTime((int)time[0].wYear, (int)time[0].wMonth, (int)time[0].wDay,
                                                        (int)time[0].wHour, (int)time[0].wMinute, (int)time[0].wSecond);

                    // Both date pickers are set to midnight, since GetTime takes the clock part
                    // from the time picker rather than from them.
                    this.dtp_StartDate.Value = new DateTime((int)time[0].wYear, (int)time[0].wMonth, (int)time[0].wDay, 0, 0, 0);
                    this.dtp_EndDate.Value = new DateTime((int)time[1].wYear, (int)time[1].wMonth, (int)time[1].wDay, 0, 0, 0);
                }

                #endregion
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Builds a new list on each call with one 0/1 int per box in the order SetWeekDays reads:
        /// days 1 to 31, then the last-day box. The 1 values match the constructor's test for 1, so
        /// a saved list loads back unchanged.
        /// </summary>
        public List<int> GetWeekDays()
        {
            List<int> days = new List<int>();

            try
            {
                #region Get Monthly Days from UI.

                // IsChecked is a nullable bool, so only an explicit true gives 1; false and the
                // indeterminate null both give 0.
                if (true == this.CheckBox_1.IsChecked)
                {
                    days.Add(1);
                }
                else
                {
                    days.Add(0);
                }

                if (true == this.CheckBox_2.IsChecked)
                {
                    days.Add(1);
                }
                else
                {
                    days.Add(0);
                }

                if (true == this.CheckBox_3.IsChecked)
                {
                    days.Add(1);
                }
                else
                {
                    days.Add(0);
                }

                if (true == this.CheckBox_4.IsChecked)
                {
                    days.Add(1);
                }
                else
                {
                    days.Add(0);
                }

                if (true == this.CheckBox_5.IsChecked)
                {
                    days.Add(1);
                }
                else
                {
                    days.Add(0);
                }

                if (true == this.CheckBox_6.IsChecked)
                {
                    days.Add(1);
                }
                else
                {
                    days.Add(0);
                }

                if (true == this.CheckBox_7.IsChecked)
                {
                    days.Add(1);
                }
                else
                {
                    days.Add(0);
                }

                if (true == this.CheckBox_8.IsChecked)
                {
                    days.Add(1);
                }
                else
                {
                    days.Add(0);
                }

                if (true == this.CheckBox_9.IsChecked)
                {
                    days.Add(1);
                }
                else
                {
                    days.Add(0);
                }

                if (true == this.CheckBox_10.IsChecked)
                {
                    days.Add(1);
                }
                else
                {
                    days.Add(0);
                }

                if (true == this.CheckBox_11.IsChecked)
                {
                    days.Add(1);
                }
                else
                {
                    days.Add(0);
                }

                if (true == this.CheckBox_12.IsChecked)
                {
                    days.Add(1);
                }
                else
                {
                    days.Add(0);
                }

                if (true == this.CheckBox_13.IsChecked)
                {
                    days.Add(1);
                }
                else
                {
                    days.Add(0);
                }

                if (true == this.CheckBox_14.IsChecked)
                {
                    days.Add(1);
                }
                else
                {
                    days.Add(0);
                }

                if (true == this.CheckBox_15.IsChecked)
                {
                    days.Add(1);
                }
                else
                {
                    days.Add(0);
                }

                if (true == this.CheckBox_16.IsChecked)
                {
                    days.Add(1);
                }
                else
                {
                    days.Add(0);
                }

                if (true == this.CheckBox_17.IsChecked)
                {
                    days.Add(1);
                }
                else
                {
                    days.Add(0);
                }

                if (true == this.CheckBox_18.IsChecked)
                {
                    days.Add(1);
                }
                else
                {
                    days.Add(0);
                }

                if (true == this.CheckBox_19.IsChecked)
                {
                    days.Add(1);
                }
                else
                {
                    days.Add(0);
                }

                if (true == this.CheckBox_20.IsChecked)
                {
                    days.Add(1);
                }
                else
                {
                    days.Add(0);
                }

                if (true == this.CheckBox_21.IsChecked)
                {
                    days.Add(1);
                }
                else
                {
                    days.Add(0);
                }

                if (true == this.CheckBox_22.IsChecked)
                {
                    days.Add(1);
                }
                else
                {
                    days.Add(0);
                }

                if (true == this.CheckBox_23.IsChecked)
                {
                    days.Add(1);
                }
                else
                {
                    days.Add(0);
                }

                if (true == this.CheckBox_24.IsChecked)
                {
                    days.Add(1);
                }
                else
                {
                    days.Add(0);
                }

                if (true == this.CheckBox_25.IsChecked)
                {
                    days.Add(1);
                }
                else
                {
                    days.Add(0);
                }

                if (true == this.CheckBox_26.IsChecked)
                {
                    days.Add(1);
                }
                else
                {
                    days.Add(0);
                }

                if (true == this.CheckBox_27.IsChecked)
                {
                    days.Add(1);
                }
                else
                {
                    days.Add(0);
                }

                if (true == this.CheckBox_28.IsChecked)
                {
                    days.Add(1);
                }
                else
                {
                    days.Add(0);
                }

                if (true == this.CheckBox_29.IsChecked)
                {
                    days.Add(1);
                }
                else
                {
                    days.Add(0);
                }

                if (true == this.CheckBox_30.IsChecked)
                {
                    days.Add(1);
                }
                else
                {
                    days.Add(0);
                }

                if (true == this.CheckBox_31.IsChecked)
                {
                    days.Add(1);
                }
                else
                {
                    days.Add(0);
                }

                // Read even when the box is hidden on non-6 major versions, so the list always
                // gets its 32nd entry unless an exception cut it short.
                if (true == this.CheckBox_Last.IsChecked)
                {
                    days.Add(1);
                }
                else
                {
                    days.Add(0);
                }

                #endregion
            }
            catch (Exception ex)
            {
            }

            // If an exception stopped the reads, the caller gets a shorter list, which SetWeekDays
            // would then refuse to show.
            return days;

        }

        /// <summary>
        /// Returns start then end. Each date comes from its own picker and each clock time from
        /// dtp_Time. For example, with the time picker at 14:30:15, both entries get wHour 14,
        /// wMinute 30 and wSecond 15 on their own dates.
        /// </summary>
        public List<CommLib.StSystemTime> GetTime()
        {
            List<CommLib.StSystemTime> ts = new List<CommLib.StSystemTime>();

            try
            {
                //Keep minute, hour, second same.
                DateTime exe = this.dtp_Time.Value;

                // The end date's own time is discarded; only its year, month and day are used.
                DateTime dtEnd = this.dtp_EndDate.Value;
                CommLib.StSystemTime stEnd = new CommLib.StSystemTime();
                stEnd.wYear = (ushort)dtEnd.Year;
                stEnd.wMonth = (ushort)dtEnd.Month;
                stEnd.wDay = (ushort)dtEnd.Day;
                // DayOfWeek casts to 0 for Sunday through 6 for Saturday.
                stEnd.wDayOfWeek = (ushort)dtEnd.DayOfWeek;
                stEnd.wHour = (ushort)exe.Hour;
                stEnd.wMinute = (ushort)exe.Minute;
                stEnd.wSecond = (ushort)exe.Second;

                // Built the same way as the end entry, from the start picker's date and the shared
                // clock time.
                DateTime dtStart = this.dtp_StartDate.Value;
                CommLib.StSystemTime stStart = new CommLib.StSystemTime();
                stStart.wYear = (ushort)dtStart.Year;
                stStart.wMonth = (ushort)dtStart.Month;
                stStart.wDay = (ushort)dtStart.Day;
                stStart.wDayOfWeek = (ushort)dtStart.DayOfWeek;
                stStart.wHour = (ushort)exe.Hour;
                stStart.wMinute = (ushort)exe.Minute;
                stStart.wSecond = (ushort)exe.Second;

                // The order matches SetWeekDays, where index 0 is start and index 1 is end.
                ts.Add(stStart);
                ts.Add(stEnd);

            }
            catch (Exception ex)
            {
            }

            // On an exception the list may hold fewer than two entries.
            return ts;
        }

        /// <summary>
        /// Lets the mouse wheel step the focused field of the time picker as the arrow keys would.
        /// </summary>
        private void dtp_Time_MouseWheel(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            try
            {
                // With as, a sender that is not a DateTimePicker gives null, and reading Handle
                // then throws NullReferenceException, which the empty catch swallows.
                System.Windows.Forms.DateTimePicker dtp = sender as System.Windows.Forms.DateTimePicker;
                int delta = e.Delta;
                // A negative delta (wheel turned toward the user) sends 40, the Down key; any
                // other delta, zero included, sends 38, the Up key. lParam is 0, no key-up
                // follows, and the return value is ignored.
                SendMessage(dtp.Handle, (uint)WM_KEYDOWN, (int)((delta < 0) ? 40 : 38), 0);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Same wheel-to-arrow-key mapping as dtp_Time_MouseWheel, for the start date picker.
        /// </summary>
        private void dtp_StartDate_MouseWheel(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            try
            {
                System.Windows.Forms.DateTimePicker dtp = sender as System.Windows.Forms.DateTimePicker;
                int delta = e.Delta;
                SendMessage(dtp.Handle, (uint)WM_KEYDOWN, (int)((delta < 0) ? 40 : 38), 0);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Same wheel-to-arrow-key mapping as dtp_Time_MouseWheel, for the end date picker.
        /// </summary>
        private void dtp_EndDate_MouseWheel(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            try
            {
                System.Windows.Forms.DateTimePicker dtp = sender as System.Windows.Forms.DateTimePicker;
                int delta = e.Delta;
                SendMessage(dtp.Handle, (uint)WM_KEYDOWN, (int)((delta < 0) ? 40 : 38), 0);
            }
            catch
            {
            }
        }
    }
}
