/*
 * Carries one scheduled task: its name and GUID, an enable flag, a trigger type with a day list
 * and a start and end date, and run bookkeeping (next run, last run and last result). It also
 * holds an action type with its data list and a target type with group and agent lists. Clone
 * gives a copy with its own lists, so changing a clone's lists leaves the original unchanged.
 */
using System;
using System.Collections.Generic;

using CommLib;


namespace XMLParser
{
    /// <summary>
    /// 任务数据
    /// </summary>
    public class TaskData : ICloneable
    {
        public string Name { get; set; }
        public string GUID { get; set; }
        
        public bool Enable { get; set; }
        
        public TaskXMLParserConst.TrigerType trigertype { get; set; }
        public List<int> listDays { get; set; }
        
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public DateTime NextRunTime { get; set; }
        public DateTime LastRunTime { get; set; }

        public TaskXMLParserConst.ActionType actiontype { get; set; }
        public TaskXMLParserConst.LastRunResult LastRunResult { get; set; }
        public List<string> actionDataList { get; set; }

        public TaskXMLParserConst.TargetType targettype { get; set; }
        public List<string> groupList { get; set; }
        public List<string> agentList { get; set; }

        public object Clone()
        {
            // Each list is copied into a new List; its int or string elements are immutable, so
            // the copy is fully separate. A null list makes the List constructor throw
            // ArgumentNullException, so all four lists must be set before Clone is called.
            List<int> newlistDays = new List<int>( this.listDays );
            List<string> newactionDataList = new List<string>( this.actionDataList );
            List<string> newgroupList = new List<string>( this.groupList );
            List<string> newagentList = new List<string>( this.agentList );

            TaskData TempTask = new TaskData() 
            {                
                Name = this.Name,
                GUID = this.GUID,
                Enable = this.Enable,

                trigertype = this.trigertype,
                listDays = newlistDays,
                StartDate = this.StartDate,
                EndDate = this.EndDate,
                NextRunTime = this.NextRunTime,
                LastRunTime = this.LastRunTime,
                LastRunResult = this.LastRunResult,

                actiontype = this.actiontype,
                actionDataList = newactionDataList,

                targettype = this.targettype,
                groupList = newgroupList,
                agentList = newagentList                
            };
            return TempTask;
        }
    }
}
