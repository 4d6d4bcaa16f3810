/*
 * Declares a store of task queue entries keyed by a UUID string and optionally narrowed by a
 * TaskQueueCategory. It supports insert, edit, delete, existence checks, and reads of all entries
 * or of one UUID's entries.
 */
using System.Collections.Generic;

using CommLib;


namespace XMLParser
{
    /// <summary>
    /// XML节目任务队列的管理者
    /// </summary>
    public interface ITaskQueueMgr
    {
        // 增
        void Insert( TaskQueueEntry tskEntry );

        // 改
        void Edit( string strUUID, TaskQueueCategory eCategory, TaskQueueEntry tskEntry );

        // 删
        void Delete( string strUUID );
        void Delete( string strUUID, TaskQueueCategory eCategory );

        // 清空
        void Clear();

        // 判断是否存在
        bool IsTaskExist( string strUUID );
        bool IsTaskExist( string stUUID, TaskQueueCategory eCategory );

        // 查
        List<TaskQueueEntry> Get();
        List<TaskQueueEntry> Get( string strUUID );
    }
}
