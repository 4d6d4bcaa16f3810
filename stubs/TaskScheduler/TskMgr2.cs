// Stand-in for TskMgr2, the console's managed wrapper of the Task Scheduler 2.0 API: registers, and
// enables or disables, the scheduled tasks in the task store (TaskStore) instead of the OS scheduler.
// The schedule text is the one the native TskMgr.dll stand-in writes.
using System;
using System.Text;
using CommLib;

namespace TskMgr2
{
    public static class TskMgr2
    {
        public static bool CreateTask2(bool enable, string taskname, string exename, string exeparam, string workdir,
            string accountname, string comment, string start, string end, int freq, StTskFreqProfile freqprof)
        {
            string schedule = String.Format("Freq={0} Start={1} End={2} Time={3} Days={4}{5}{6}{7}{8}{9}{10}",
                freq, start, end, freqprof.wTime, Day(freqprof.bMonday), Day(freqprof.bTuesday), Day(freqprof.bWednesday),
                Day(freqprof.bThursday), Day(freqprof.bFriday), Day(freqprof.bSaturday), Day(freqprof.bSunday));
            return Register(enable, taskname, exename, exeparam, workdir, accountname, comment, schedule);
        }

        public static bool CreateMonthlyDateTask2(bool enable, string taskname, string exename, string exeparam, string workdir,
            string accountname, string comment, string start, string end, StTskMonthlyDateFreqProfile freqprof)
        {
            ushort[] days = { freqprof.b1st, freqprof.b2nd, freqprof.b3rd, freqprof.b4th, freqprof.b5th, freqprof.b6th,
                freqprof.b7th, freqprof.b8th, freqprof.b9th, freqprof.b10th, freqprof.b11th, freqprof.b12th, freqprof.b13th,
                freqprof.b14th, freqprof.b15th, freqprof.b16th, freqprof.b17th, freqprof.b18th, freqprof.b19th, freqprof.b20th,
                freqprof.b21th, freqprof.b22th, freqprof.b23th, freqprof.b24th, freqprof.b25th, freqprof.b26th, freqprof.b27th,
                freqprof.b28th, freqprof.b29th, freqprof.b30th, freqprof.b31th };
            StringBuilder list = new StringBuilder();
            for (int i = 0; i < days.Length; i++)
            {
                if (days[i] != 0)
                {
                    list.Append(list.Length > 0 ? "," : "").Append(i + 1);
                }
            }
            if (freqprof.bLast != 0)
            {
                list.Append(list.Length > 0 ? "," : "").Append("Last");
            }
            string schedule = String.Format("Monthly Start={0} End={1} Days={2}", start, end, list);
            return Register(enable, taskname, exename, exeparam, workdir, accountname, comment, schedule);
        }

        public static bool EnableMonthlyDateTask2(bool enable, string taskname)
        {
            return TaskScheduler.TaskStore.Enable(taskname, enable);
        }

        private static bool Register(bool enable, string taskname, string exename, string exeparam, string workdir,
            string accountname, string comment, string schedule)
        {
            if (String.IsNullOrEmpty(taskname))
            {
                return false;
            }
            return TaskScheduler.TaskStore.Register(new TaskScheduler.StoredTask
            {
                Name = taskname, Enabled = enable, Program = exename, Argument = exeparam, WorkDir = workdir,
                Account = accountname, Comment = comment, Schedule = schedule
            });
        }

        private static int Day(ushort flag)
        {
            return flag != 0 ? 1 : 0;
        }
    }
}
