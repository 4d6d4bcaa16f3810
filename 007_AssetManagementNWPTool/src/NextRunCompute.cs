/*
 * Computes a task's next run time from its enable flag, start date, end date and day flags.
 * Callers use Compute, which returns the default DateTime when the task is disabled or its period
 * check fails, and otherwise the schedule's own GetNextRunDate. Each subclass is one schedule
 * kind: none, once, daily, weekly or monthly. Daily, weekly and monthly keep the time of day from
 * StartDate, and weekly and monthly step a day at a time through task.listDays until they reach a
 * flagged day. Every check is against DateTime.Now as read during the call.
 */
using System;
using System.Collections.Generic;

namespace XMLParser
{
    public abstract class NextRunCompute
    {
        /// <summary>
        /// Task settings that every override reads; nothing here changes them.
        /// </summary>
        protected TaskData task;

        protected abstract DateTime GetNextTaskDate(DateTime dt);

        public NextRunCompute (TaskData task)
        {
            this.task = task;
        }
        protected bool HasNextRun()
        {
            return IsEnable() && IsValidPeriod();
        }
        protected bool IsEnable()
        {
            return task.Enable;
        }                       // Check Flag Enable
        protected virtual bool IsValidPeriod()
        {
            if (task.EndDate > DateTime.Now) 
                return true;
            else
                return false;
        }
        public DateTime Compute()
        {
            // A default DateTime (year 1) means no next run, so callers must test for that value.
            if (!HasNextRun()) return new DateTime();
            return GetNextRunDate();
        }
        protected virtual DateTime GetFirstDate()
        {
            return task.StartDate;
        }
        protected virtual DateTime GetNextRunDate()
        {
            // Any subclass that does not override this yields the default DateTime even when
            // HasNextRun passes.
            return new DateTime();
        }


        }
    public class NoneNextRunCompute: NextRunCompute
    {
        public NoneNextRunCompute(TaskData task) : base(task) { } 
        protected override DateTime GetFirstDate()
        {
            return new DateTime();
        }
        protected override DateTime GetNextTaskDate(DateTime dt)
        {
            return new DateTime();
        }
        protected override bool IsValidPeriod()
        {
            // Makes HasNextRun false, so Compute always returns the default DateTime for this
            // kind.
            return false;
        }
    }
    public class OnceNextRunCompute : NextRunCompute
    {
        public OnceNextRunCompute(TaskData task) : base(task) { } 
        protected override bool IsValidPeriod()
        {
            // A one-off task counts as valid only while its start date is still ahead, whatever
            // EndDate holds.
            if (GetFirstDate() > DateTime.Now)
                return true;
            else
                return false;
        }
        protected override DateTime GetNextTaskDate(DateTime dt)
        {
            if (IsValidPeriod()) return GetFirstDate();
            return new DateTime();
        }
        protected override DateTime GetNextRunDate()
        {
            return GetNextTaskDate(DateTime.Now);
        }
    }  
    public class DailyNextRunCompute : NextRunCompute
    {
        public DailyNextRunCompute(TaskData task) : base(task) { } 
        protected override DateTime GetNextTaskDate(DateTime dt)
        {
            return dt.AddDays(1.0);
        }
        protected override DateTime GetNextRunDate()
        {
            

            var dt_Now = DateTime.Now;
            
            // Until the schedule starts, the first run is StartDate itself.
            if (dt_Now < GetFirstDate()) return GetFirstDate();

            var year = dt_Now.Year;
            var month = dt_Now.Month;
            var day = dt_Now.Day;
            var hour = task.StartDate.Hour;
            var minute = task.StartDate.Minute;
            var second = task.StartDate.Second;
            // Today at StartDate's time of day. For example, at 14:00 with a start time of 09:30,
            // today 09:30 has passed, so the run moves to tomorrow 09:30.
            var dt = new DateTime(year, month, day, hour, minute, second);
            if (dt < DateTime.Now)
            {
                dt = GetNextTaskDate(dt);
            }
            // A run at or after EndDate is turned into the default DateTime.
            return dt< task.EndDate?dt:new DateTime();

        }
    }
    public class WeeklyNextRunCompute : NextRunCompute
    {
        public WeeklyNextRunCompute(TaskData task) : base(task) { } 
        protected override DateTime GetNextTaskDate(DateTime dt)
        {
            var dt_return = new DateTime(dt.Year, dt.Month, dt.Day, task.StartDate.Hour, task.StartDate.Minute, task.StartDate.Second);

            // At or past EndDate the search stops and EndDate itself is returned.
            if (dt_return >= task.EndDate) return task.EndDate;

            List<Int32> daysOfWeek = task.listDays;
            // listDays is read as Monday at 0 through Sunday at 6. DayOfWeek numbers Sunday as 0,
            // so the next line maps Sunday to index 6 instead of -1.
            Int32 startPos = (int)dt_return.DayOfWeek-1;
            if(dt.DayOfWeek==DayOfWeek.Sunday) startPos = 6;

            // At most seven one-day steps, which needs seven entries in listDays. If no day is
            // flagged, the result lands seven days after the start of the search.
            for(int i = 0; i<7; i++)
            {
                if (daysOfWeek[startPos] == 1) break;
                startPos++;
                startPos %= 7;
                dt_return = dt_return.AddDays(1.0);
            }
            return dt_return;
        }
        protected override DateTime GetFirstDate()
        {
            if (DateTime.Now < task.StartDate) return GetNextTaskDate(task.StartDate);
            var dt = DateTime.Now;
            var fdt = new DateTime(dt.Year, dt.Month, dt.Day, task.StartDate.Hour, task.StartDate.Minute, task.StartDate.Second);
            // If today's start time is still ahead, the search begins today; otherwise it begins
            // tomorrow. GetNextTaskDate resets either one to the start time.
            if (dt < fdt) return GetNextTaskDate(dt);
            else return GetNextTaskDate(DateTime.Now.AddDays(1d));
        }
        protected override DateTime GetNextRunDate()
        {
            var dt_StartDate = GetFirstDate();
            var dt_Now = DateTime.Now;
            if (dt_StartDate < task.EndDate)
            {
                if (dt_Now < dt_StartDate) return dt_StartDate;
                if (DateTime.Now > dt_StartDate) dt_StartDate = GetNextTaskDate(dt_StartDate);

                return dt_StartDate;
            }
            else
                return new DateTime();
        }
    }
    public class MonthlyNextRunCompute : NextRunCompute
    {
        public MonthlyNextRunCompute(TaskData task) : base(task) { } 
        protected override DateTime GetNextTaskDate(DateTime dt)
        {
            var dt_return = new DateTime(dt.Year, dt.Month, dt.Day, task.StartDate.Hour, task.StartDate.Minute, task.StartDate.Second);
            if (dt_return >= task.EndDate) return task.EndDate;

            // A copy, so that marking the last day leaves task.listDays unchanged. Index 31 flags
            // the last day of the month and is mapped onto that month's real last day. For
            // February 2024 that is day 29, so index 28 is set. The list needs 32 entries.
            List<Int32> daysOfMonth = new List<Int32>(task.listDays);
            if (daysOfMonth[31] == 1) daysOfMonth[GetLastOfMonth(dt_return.Year, dt_return.Month)-1] = 1;
            // The last-day mapping above uses only the month the search starts in. After crossing
            // into the next month, days are matched only by Day-1.
            for (int i = 0; i < 32; i++)
            {
                if (daysOfMonth[dt_return.Day-1] == 1) break;
                dt_return = dt_return.AddDays(1.0);
            }
            return dt_return;
        }
        protected override DateTime GetFirstDate()
        {
            // Before the schedule starts, the search begins from StartDate.
            if (DateTime.Now < task.StartDate) return GetNextTaskDate(task.StartDate);
            var dt = DateTime.Now;
            var fdt = new DateTime(dt.Year, dt.Month, dt.Day, task.StartDate.Hour, task.StartDate.Minute, task.StartDate.Second);
            if (dt < fdt) return GetNextTaskDate(dt);
            else return GetNextTaskDate(DateTime.Now.AddDays(1d));
        }
        protected override DateTime GetNextRunDate()
        {
            var dt_StartDate = GetFirstDate();
            var dt_Now = DateTime.Now;
            if (dt_StartDate < task.EndDate)
            {
                if (dt_Now < dt_StartDate) return dt_StartDate;
                if (DateTime.Now > dt_StartDate) dt_StartDate = GetNextTaskDate(dt_StartDate);

                return dt_StartDate;
            }
            else
                return new DateTime();
        }
        protected int GetLastOfMonth(int iYear, int iMonth)
        {
            int[] dottedMonth = new Int32[] { 31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31 };
            if (iMonth == 2)
            {
                // Gregorian leap rule: a year divisible by 4 is a leap year, except a century
                // year, which must also divide by 400. So 2024 and 2000 give 29 days, and 1900
                // gives 28.
                if (iYear % 4 == 0) { if (iYear % 100 == 0) { if (iYear % 400 == 0) return dottedMonth[iMonth-1] + 1; else return dottedMonth[iMonth-1]; } return dottedMonth[iMonth-1] + 1; }
                else return dottedMonth[iMonth-1];
            }
            else
            {
                return dottedMonth[iMonth-1];
            }

        }
        }
    }
