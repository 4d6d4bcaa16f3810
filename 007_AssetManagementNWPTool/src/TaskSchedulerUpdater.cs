/*
 * Keeps a task's schedule record up to date in the store that the constructor opens from its path.
 * After a run, UpdateTask writes the current time as the last run time, sets the last result to
 * OK, and then stores a newly computed next run time. Recalculate refreshes only the next run
 * time, for one task or for each task the store returns. Subclasses choose the calculator through
 * CreateNextRunCompute.
 */
using System;
using System.Collections.Generic;
using CommLib;

namespace XMLParser
{
    public abstract class TaskSchedulerUpdater
    {
        private ITaskScheduleXMLMgr myTaskSchedulerMgr;
        protected NextRunCompute nextRunCompute;
        protected abstract NextRunCompute CreateNextRunCompute(TaskData task);

        public TaskSchedulerUpdater(string strPath)
        {
            myTaskSchedulerMgr = TaskSchedulerXMLFactory.GetTaskScheduleXMLMgr(strPath);
        }

        protected DateTime ComputeNextRunTime(TaskData task)
        {
            // A fresh calculator is built on each call and kept in nextRunCompute, so the field
            // holds the one for the most recent task.
            nextRunCompute = CreateNextRunCompute(task);
            return nextRunCompute.Compute();
        }

        protected void UpdateLastResult(TaskData task)
        {
            myTaskSchedulerMgr.UpdateLastRunResult(task.GUID, TaskXMLParserConst.LastRunResult.OK);
        }

        protected void UpdateLastRunTime(TaskData task)
        {
            myTaskSchedulerMgr.UpdateLastRunTime(task.GUID, DateTime.Now);
        }

        protected void UpdateNextRunTime(TaskData task)
        {
            myTaskSchedulerMgr.UpdateNextRunTime(task.GUID, ComputeNextRunTime(task));
        }

        public void UpdateTask(TaskData task)
        {
            UpdateLastRunTime(task);
            UpdateLastResult(task);
            UpdateNextRunTime(task);
        }

        public void Recalculate(TaskData task)
        {
            UpdateNextRunTime(task);
        }

        /// <summary>
        /// Before executing any task in task queue, we should recalculate these task's
        /// next run time first, to make sure that each task has been executed directly 
        /// at the task arrival time.
        /// </summary>
        public void Recalculate()
        {
            List<TaskData> taskSchedulerLst = myTaskSchedulerMgr.Get();

            foreach (TaskData task in taskSchedulerLst)
            {
                UpdateNextRunTime(task);
            }
        }
    }
}
