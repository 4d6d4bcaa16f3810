/*
 * Declares operations on the entries of a single log file, found by entry time or by a UUID
 * string. LogbookMgr gets one instance per file path from LogbookFactory to count, read, insert
 * and find the file's first date.
 */
using System;
using System.Collections.Generic;

using CommLib;

namespace XMLParser
{
    /// <summary>
    /// 日志管理类
    /// </summary>
    public interface ISubLogbook
    {
        // 增
        void Insert( LogbookEntry logbookEntry );

        // 查
        LogbookEntry Get( DateTime dtEntry );
        List<LogbookEntry> Get();
        List<LogbookEntry> Get( int iStart );

        // 删
        void Delete( DateTime dtEntry );
        void Delete( List<DateTime> listDtEntry );
        void Delete( string strUUID );

        // 查
        bool IsExist( DateTime dtEntry );

        // 改
        bool Edit( DateTime dtEntry, LogbookEntry logbookEntry );

        // 清空
        void Clear();

        // 计数
        int GetCount();

        // 获取第一个文件的时间
        DateTime GetFirstDateOfThisFile();
    }
}
