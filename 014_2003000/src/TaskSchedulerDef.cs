/*
 * A scheduled task record: identity and enable flag, a trigger with days, dates and time, an
 * action with its data, a target with groups and agents, and run history. Every value is a string
 * or a list of strings. Its clone copies each list into a new list so the copy can change on its
 * own.
 */
using System;
using System.Collections.Generic;

namespace MigMgr
{
    public class TaskSchedulerV1 : ICloneable
    {
        public string Name { get; set; }
        public string GUID { get; set; }
        public string Enable { get; set; }

        public string trigertype { get; set; }
        public List<string> listDays { get; set; }
        public string StartDate { get; set; }
        public string EndDate { get; set; }
        public string Time { get; set; }

        public string actiontype { get; set; }
        public List<string> actionDataList { get; set; }

        public string targettype { get; set; }
        public List<string> groupList { get; set; }
        public List<string> agentList { get; set; }

        public string NextRunTime { get; set; }
        public string LastRunTime { get; set; }
        public string LastRunResult { get; set; }

        #region ICloneable 成員

        /// <summary>
        /// The four lists are copied before the clone is built, so a null list throws
        /// ArgumentNullException before any copy exists. Every property is then assigned, the
        /// strings by reference and the lists as new lists of the same items.
        /// </summary>
        public object Clone()
        {
            List<string> date = new List<string>(this.listDays);
            List<string> actionlist = new List<string>(this.actionDataList);
            List<string> glist = new List<string>(this.groupList);
            List<string> alist = new List<string>(this.agentList);
            TaskSchedulerV1 clone = new TaskSchedulerV1()
            {
                Name = this.Name,
                GUID = this.GUID,
                Enable = this.Enable,
                trigertype = this.trigertype,
                listDays = date,
                StartDate = this.StartDate,
                EndDate = this.EndDate,
                Time = this.Time,
                actiontype = this.actiontype,
                actionDataList = actionlist,
                targettype = this.targettype,
                groupList = glist,
                agentList = alist,
                LastRunResult = this.LastRunResult,
                LastRunTime = this.LastRunTime,
                NextRunTime = this.NextRunTime
            };

            return clone;
        }

        #endregion
    }
}
