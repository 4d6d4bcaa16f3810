/*
 * Declares the operations on the whole log: adding entries, reading them in pages, file count and
 * size figures, clearing, counting and export to a folder. LogbookMgr implements it.
 */
using System.Collections.Generic;

using CommLib;

namespace XMLParser
{
    /// <summary>
    /// 日志的管理类
    /// </summary>
    public interface ILogbook
    {
        void Insert( LogbookEntry logbookEntry );
        List<LogbookEntry> Get();
        List<LogbookEntry> Get( int iStart );
        List<LogbookEntry> Get( int iStart, int iCount );
        int GetFileCount();
        double GetAllFileSizeInMB();
        void Clear();

        // 导出日志
        AssstExportErrorCode Export( string strPath );
        int GetAllLogbookEntryCount();
    }
}
