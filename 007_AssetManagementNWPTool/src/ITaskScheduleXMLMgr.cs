/*
 * Declares the store for scheduled TaskData records. A task can be addressed either by its name or
 * by its GUID string. Separate setters update the run bookkeeping fields that TaskData carries
 * (next run time, last run time and last run result) without replacing the whole record.
 */
using System;
using System.Collections.Generic;

using CommLib;


namespace XMLParser
{
    /// <summary>
    /// XML的节目任务管理流程
    /// </summary>
    public interface ITaskScheduleXMLMgr
    {
        bool Add( TaskData task );
        bool Add( List<TaskData> listTask );

        bool IsExist( string taskName );
        bool IsExistByGUID( string strGUID );

        bool Edit( TaskData task );
        
        bool Delete( string taskName );
        bool Delete( List<string> listTaskName );

        bool DeleteByGUID( string strTaskGUID );
        bool DeleteByGUID( List<string> listTaskGUID );

        void Clear();

        List<string> GetAllTaskName();
        List<string> GetAllTaskGUID();
        TaskData Get( string taskName );
        TaskData GetByBUID( string taskGUID );
        List<TaskData> Get();

        void RemoveDeletedAgent( string strUUID );
       
        void UpdateNextRunTime( string strGUID, DateTime dtNextRunTime );
        void UpdateLastRunTime( string strGUID, DateTime dtLastRunTime );
        void UpdateLastRunResult( string strGUID, TaskXMLParserConst.LastRunResult lastRunResult );
    }
}
