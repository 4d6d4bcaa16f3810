/*
 * Keeps the log as a numbered series of XML files in a Logbook subfolder, each holding up to 5000
 * entries, and works on them through per-file ISubLogbook objects from LogbookFactory. Insert
 * picks its target with GetFirstAvailableFileName, which moves on to a new file when the newest is
 * full and, at the file-count limit, drops the oldest file and renumbers the rest. The paged reads
 * turn a global entry offset into a file plus an offset inside it. Insert, Clear and Export
 * serialize through one named mutex; the read, count and size methods take no lock.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Globalization;

using AssMgr;
using CommLib;


namespace XMLParser
{
    /// <summary>
    /// 日志管理员
    /// </summary>
    class LogbookMgr : ILogbook
    {
        /// <summary>
        /// Folder of Logbook_NNNNNN.xml files; the naming and paging logic treats every file here
        /// as one of them, numbered from zero without gaps.
        /// </summary>
        private string strLogPath;      // 日志路径

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="strPath">路径</param>
        public LogbookMgr( string strPath )
        {
            // 日志路径
            strLogPath = strPath = strPath + "\\Logbook";
            // The folder is created on first use so that the later Directory.GetFiles calls don't
            // throw DirectoryNotFoundException.
            if( false == Directory.Exists( strLogPath ) ) { Directory.CreateDirectory( strLogPath ); }
        }

        /// <summary>
        /// 获取第一个可用的文件名
        /// </summary>
        protected string GetFirstAvailableFileName()
        {
            string strFileName = string.Empty;
            // The six-digit zero padding makes a plain string sort of the full paths match numeric
            // order, which every method that sorts the listing relies on.
            string strFirstFileName = string.Format( @"{0}\Logbook_000000.xml", strLogPath );
            // The target is chosen from the number of files alone: with N files the newest is
            // taken to be index N-1.
            string[] strFileNames = Directory.GetFiles( strLogPath );
            if( 0 == strFileNames.Length )
            {
                // 新建一个日志文件
                strFileName = strFirstFileName;
            }
            else if( 429496 == strFileNames.Length )
            {
                // 用429495覆盖掉已有的那个文件。然后将后面的文件名全部顺移动一个位置。使第一个文件可用。
                strFileName = string.Format( @"{0}\Logbook_{1:000000}.xml", strLogPath, 429495 );
                // At the limit of 429496 files the newest is index 429495. If it holds 5000 or
                // more entries, file 0 is deleted and the sorted remainder is renamed to
                // 0..429494, so the returned name 429495 then names a new, empty file.
                ISubLogbook SubLogbookMgr = LogbookFactory.GetSubLogbookMgr( strFileName );
                int iCount = SubLogbookMgr.GetCount();
                if( iCount >= 5000 )
                {
                    // 删除第一个文件
                    if( true == File.Exists( strFirstFileName ) ) { File.Delete( strFirstFileName ); }

                    // The folder is listed again after the delete. With files numbered without
                    // gaps, each ascending move targets the name freed by the step before: old
                    // file 1 becomes 0, and so on up to old 429495 becoming 429494.
                    List<string> listFirstname = new List<string>( Directory.GetFiles( strLogPath ) );
                    listFirstname.Sort();
                    for( int index = 0; index < listFirstname.Count; index++ )
                    {
                        // 重命名
                        if( true == File.Exists( listFirstname[ index ] ) )
                        {
                            File.Move( listFirstname[ index ], string.Format( @"{0}\Logbook_{1:000000}.xml", strLogPath, index ) );
                        }
                    }
                }
            }
            else
            {
                // Otherwise new entries keep going to the newest file until it holds 5000, and
                // then to the next index. Example: with 3 files and Logbook_000002 at 5000
                // entries, the result is Logbook_000003.xml.
                strFileName = string.Format( @"{0}\Logbook_{1:000000}.xml", strLogPath, strFileNames.Length - 1 );
                ISubLogbook SubLogbookMgr = LogbookFactory.GetSubLogbookMgr( strFileName );
                int iCount = SubLogbookMgr.GetCount();
                if( iCount >= 5000 )
                {
                    strFileName = string.Format( @"{0}\Logbook_{1:000000}.xml", strLogPath, strFileNames.Length );
                }
            }

            return strFileName;
        }

        /// <summary>
        /// 插入一个日志
        /// </summary>
        /// <param name="logbookEntry">代理人的信息</param>
        public void Insert( LogbookEntry logbookEntry )
        {
            // A named mutex is shared by every process in the session that opens the same name.
            // Insert, Clear and Export in any running instance therefore exclude one another, and
            // choosing the file and writing to it happen as one step.
            using( Mutex mutex = new Mutex( false, @"B17495F1-31D9-4865-9F7B-2BD055B313DD_LogbookMutex" ) )
            {
                mutex.WaitOne();
                try
                {

                ISubLogbook SubLogbookMgr = LogbookFactory.GetSubLogbookMgr( GetFirstAvailableFileName() );

                // Seq becomes the entry's zero-based position inside its file: a file already
                // holding 12 entries gives the new entry Seq 12.
                logbookEntry.Seq = SubLogbookMgr.GetCount();

                SubLogbookMgr.Insert( logbookEntry );

                }
                finally
                {
                    // Released in finally so that a failing insert doesn't leave the mutex held;
                    // the using block then disposes this handle.
                    mutex.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// 获取日志
        /// </summary>
        /// <returns></returns>
        public List<LogbookEntry> Get()
        {
            List<LogbookEntry> listLogEntry = new List<LogbookEntry>();
            // Reads every file in name order and joins their entries, oldest file first; no mutex
            // is taken here.
            string[] strFileNames = Directory.GetFiles( strLogPath );
            List<string> listFilenames = new List<string>( strFileNames.ToList() );
            listFilenames.Sort();

            foreach( string strFileName in listFilenames )
            {
                ISubLogbook SubLogbookMgr = LogbookFactory.GetSubLogbookMgr( strFileName );
                List<LogbookEntry> listLogbook = SubLogbookMgr.Get();

                foreach( LogbookEntry logEntry in listLogbook )
                {
                    listLogEntry.Add( logEntry );
                }
            }
            return listLogEntry;
        }

        /// <summary>
        /// 获取日志
        /// </summary>
        /// <param name="iStart"></param>
        /// <returns></returns>
        public List<LogbookEntry> Get( int iStart )
        {
            List<LogbookEntry> listLogEntry = new List<LogbookEntry>();

            // An empty folder returns an empty list at once.
            if( 0 == GetFileCount() )
            {
                return listLogEntry;
            }

            string[] strFileNames = Directory.GetFiles( strLogPath );
            List<string> listFilenames = new List<string>( strFileNames.ToList() );
            listFilenames.Sort();

            // iRetStart is iStart made relative to the file finally chosen. iFileEntryIndex is the
            // running total of entries up to and including file i.
            int iRetStart = iStart;
            int index = 0;
            bool bAllPass = false;
            int iFileEntryIndex = 0;
            // Every file but the last is counted as exactly 5000 entries, and only the last file's
            // GetCount is called. Example: three files, the last holding 120, iStart 10100. After
            // file 0 the total is 5000 and iRetStart 5100; after file 1 it is 10000 and 100; file
            // 2 brings 10120, which exceeds 10100, so reading starts at entry 100 of file 2.
            for( int i = 0; i < listFilenames.Count; i++ )
            {
                ISubLogbook SubLogbookMgr = LogbookFactory.GetSubLogbookMgr( listFilenames[ i ] );

                if( listFilenames.Count - 1 == i )
                {
                    iFileEntryIndex += SubLogbookMgr.GetCount();
                }
                else
                {
                    iFileEntryIndex += 5000;
                }

                if( iStart < iFileEntryIndex )
                {
                    index = i;
                    break;
                }

                if( listFilenames.Count - 1 == i )
                {
                    iRetStart -= SubLogbookMgr.GetCount();
                }
                else
                {
                    iRetStart -= 5000;
                }

                // Getting here on the last file means iStart is at or past the total, so bAllPass
                // leaves the result empty.
                if( listFilenames.Count - 1 == i )
                {
                    bAllPass = true;
                }
            }

            if( false == bAllPass )
            {
                // From the chosen file on, that first file is read from iRetStart and every later
                // file is read in full.
                for( int i = index; i < listFilenames.Count; i++ )
                {
                    List<LogbookEntry> listLogbook = new List<LogbookEntry>();

                    ISubLogbook SubLogbookMgr = LogbookFactory.GetSubLogbookMgr( listFilenames[ i ] );

                    if( i == index )
                    {
                        listLogbook = SubLogbookMgr.Get( iRetStart );
                    }
                    else
                    {
                        listLogbook = SubLogbookMgr.Get();
                    }

                    foreach( LogbookEntry logEntry in listLogbook )
                    {
                        listLogEntry.Add( logEntry );
                    }
                }
            }
            return listLogEntry;
        }

        /// <summary>
        /// 获取读取的日志数量
        /// </summary>
        /// <param name="iStart"></param>
        /// <param name="iCount"></param>
        /// <returns></returns>
        public List<LogbookEntry> Get( int iStart, int iCount )
        {
            List<LogbookEntry> listLogEntry = new List<LogbookEntry>();

            if( 0 == GetFileCount() )
            {
                return listLogEntry;
            }

            string[] strFileNames = Directory.GetFiles( strLogPath );
            List<string> listFilenames = new List<string>( strFileNames.ToList() );
            listFilenames.Sort();

            // Finds the start file and the offset inside it exactly as Get(int) does, with the
            // same 5000-per-file count for every file but the last.
            int iRetStart = iStart;
            int index = 0;
            bool bAllPass = false;
            int iFileEntryIndex = 0;
            for( int i = 0; i < listFilenames.Count; i++ )
            {
                ISubLogbook SubLogbookMgr = LogbookFactory.GetSubLogbookMgr( listFilenames[ i ] );

                if( listFilenames.Count - 1 == i )
                {
                    iFileEntryIndex += SubLogbookMgr.GetCount();
                }
                else
                {
                    iFileEntryIndex += 5000;
                }

                if( iStart < iFileEntryIndex )
                {
                    index = i;
                    break;
                }

                if( listFilenames.Count - 1 == i )
                {
                    iRetStart -= SubLogbookMgr.GetCount();
                }
                else
                {
                    iRetStart -= 5000;
                }

                if( listFilenames.Count - 1 == i )
                {
                    bAllPass = true;
                }
            }

            if( false == bAllPass )
            {
                // iCountFind counts entries taken across all files. The inner break stops inside a
                // file, and the check after it stops the file loop.
                int iCountFind = 0;
                for( int i = index; i < listFilenames.Count; i++ )
                {
                    List<LogbookEntry> listLogbook = new List<LogbookEntry>();

                    ISubLogbook SubLogbookMgr = LogbookFactory.GetSubLogbookMgr( listFilenames[ i ] );

                    if( i == index )
                    {
                        listLogbook = SubLogbookMgr.Get( iRetStart );
                    }
                    else
                    {
                        listLogbook = SubLogbookMgr.Get();
                    }

                    foreach( LogbookEntry logEntry in listLogbook )
                    {
                        listLogEntry.Add( logEntry );
                        // The counter is pre-incremented and compared for equality, so an iCount
                        // of zero or less never matches and everything from iStart on is returned.
                        if( ++iCountFind == iCount ) { break; }
                    }

                    if( iCountFind == iCount ) { break; }
                }
            }
            return listLogEntry;
        }

        /// <summary>
        /// 获取文件的个数
        /// </summary>
        /// <returns></returns>
        public int GetFileCount()
        {
            // Counts every file in the folder whatever its name; both paged Get methods use a zero
            // result to return early.
            string[] strFileNames = Directory.GetFiles( strLogPath );
            return strFileNames.Length;
        }


        /// <summary>
        /// 获取所有的文件大小
        /// </summary>
        /// <returns></returns>
        public double GetAllFileSizeInMB()
        {
            string[] strFileNames = Directory.GetFiles( strLogPath );
            List<string> listFilenames = new List<string>( strFileNames.ToList() );
            listFilenames.Sort();

            // Lengths are summed as a long before any conversion to double.
            long iFileSize = 0;
            foreach( string strFilename in listFilenames )
            {
                // A file removed between the listing and this check is skipped, rather than
                // letting FileInfo.Length throw.
                if( File.Exists( strFilename ) )
                {
                    FileInfo fio = new FileInfo( strFilename );
                    iFileSize += fio.Length;
                }
            }

            double fRet = iFileSize;
            // Bytes are divided by 1024 * 1024: 3145728 bytes gives 3.0.
            fRet /= 1024.0 * 1024.0;

            return fRet;
        }

        /// <summary>
        /// 清空日志
        /// </summary>
        public void Clear()
        {
            // Takes the same mutex as Insert, so no entry is written while the files are deleted.
            // The Logbook folder itself is kept.
            using( Mutex mutex = new Mutex( false, @"B17495F1-31D9-4865-9F7B-2BD055B313DD_LogbookMutex" ) )
            {
                mutex.WaitOne();
                try
                {

                string[] strFileNames = Directory.GetFiles( strLogPath );
                List<string> listFilenames = new List<string>( strFileNames.ToList() );
                listFilenames.Sort();

                foreach( string strFilename in listFilenames )
                {
                    if( true == File.Exists( strFilename ) ) { File.Delete( strFilename ); }
                }

                }
                finally
                {
                    mutex.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// 导出日志
        /// </summary>
        /// <param name="strPath">导出文件的路径</param>
        /// <returns></returns>
        public AssstExportErrorCode Export( string strPath )
        {
            // Starts as the generic error and becomes success only once at least one file exports.
            AssstExportErrorCode eRet = AssstExportErrorCode.AssstExportError;

            try
            {
                // Excel support is checked before taking the lock. No installed version, or only
                // OpenXML, returns its own code without touching any file.
                AssMgrFactory AssMgrFactory = new AssMgrFactory();
                IAssMgr ExcelToolMgr = AssMgrFactory.CreateAssMgr();
                ExcelVersion eVersion = ExcelToolMgr.GetExcelVersion();
                if( ExcelVersion.eExcelVersion_None == eVersion )
                {
                    eRet = AssstExportErrorCode.AssstExportErrorNotInstall;
                    return eRet;
                }
                else if( ExcelVersion.eExcelVersion_OpenXML == eVersion )
                {
                    eRet = AssstExportErrorCode.AssstExportErrorNotInstallOffice;    // <NOT SUPPORT EXCEL 2007/OTHER WPS/ETC.>
                    return eRet;
                }

                // A missing target folder gives the path error, and nothing is exported.
                if( false == Directory.Exists( strPath ) )
                {
                    eRet = AssstExportErrorCode.AssstExportErrorPath;
                }
                else
                {
                    // The mutex is held for the whole export, so no Insert adds entries or
                    // renumbers files while they are read.
                    using( Mutex mutex = new Mutex( false, @"B17495F1-31D9-4865-9F7B-2BD055B313DD_LogbookMutex" ) )
                    {
                        mutex.WaitOne();
                        try
                        {

                        string[] strFileNames = Directory.GetFiles( strLogPath );
                        List<string> listFilenames = new List<string>( strFileNames.ToList() );
                        listFilenames.Sort();

                        foreach( string strFilename in listFilenames )
                        {
                            ISubLogbook SubLogbookMgr = LogbookFactory.GetSubLogbookMgr( strFilename );

                            // Each output file is named Logbook_yyyyMMdd_HHmmss.xls, filled with
                            // the first entry date of its source file in invariant culture.
                            string strFullpathFileName = string.Format( @"{0}\Logbook_{1}.xls", strPath, SubLogbookMgr.GetFirstDateOfThisFile().ToString( "yyyyMMdd_HHmmss", DateTimeFormatInfo.InvariantInfo ) );

                            // One successful file is enough for overall success. A later failure
                            // doesn't reset it, and the loop goes on after a failure.
                            if( AssstExportErrorCode.AssstExportErrorSucc == ExportOneFile( strFilename, strFullpathFileName ) )
                            {
                                eRet = AssstExportErrorCode.AssstExportErrorSucc;
                            }
                        }

                        }
                        finally
                        {
                            mutex.ReleaseMutex();
                        }
                    }
                }                
            }
            catch( Exception )
            {
                // Any exception in the checks, the listing, the lock or the export loop turns the
                // result into the generic error.
                eRet = AssstExportErrorCode.AssstExportError;
            }

            return eRet;
        }
        
        /// <summary>
        /// 导出一个文件
        /// </summary>
        /// <param name="strSrcFile"></param>
        /// <param name="fullpathFileName"></param>
        /// <returns></returns>
        protected AssstExportErrorCode ExportOneFile( string strSrcFile, string fullpathFileName )
        {
            AssstExportErrorCode eRet = AssstExportErrorCode.AssstExportError;

            try
            {
                // Repeats Export's Excel check, so a direct call returns the same codes for a
                // missing or OpenXML-only install.
                AssMgrFactory AssMgrFactory = new AssMgrFactory();
                IAssMgr ExcelToolMgr = AssMgrFactory.CreateAssMgr();
                ExcelVersion eVersion = ExcelToolMgr.GetExcelVersion();
                if( ExcelVersion.eExcelVersion_None == eVersion )
                {
                    eRet = AssstExportErrorCode.AssstExportErrorNotInstall;
                    return eRet;
                }
                else if( ExcelVersion.eExcelVersion_OpenXML == eVersion )
                {
                    eRet = AssstExportErrorCode.AssstExportErrorNotInstallOffice;    // <NOT SUPPORT EXCEL 2007/OTHER WPS/ETC.>
                    return eRet;
                }

                // The target must contain a backslash so the folder part can be split off; a bare
                // file name gives the path error.
                if( -1 == fullpathFileName.LastIndexOf( @"\" ) )
                {
                    eRet = AssstExportErrorCode.AssstExportErrorPath;
                    return eRet;
                }

                // Everything before the last backslash is the folder: C:\out\Logbook_x.xls gives
                // C:\out.
                string strPath = fullpathFileName.Substring( 0, fullpathFileName.LastIndexOf( "\\" ) );
                if( !Directory.Exists( strPath ) )
                {
                    eRet = AssstExportErrorCode.AssstExportErrorPath;
                }
                else
                {
                    // 导出excel
                    string[,] strExportData = GetExportData( strSrcFile );

                    // The data array is built once, before any attempt, and passed by ref to each
                    // attempt.
                    LogTranslate LogTranslate = LogTranslate.GetInstance();
                    string strSheetName = LogTranslate.GetLogSheetName();

                    // Attempts run from newer to older versions. Each one first deletes an
                    // existing target, so the file is written fresh.
                    List<ExcelVersion> vecExcelVersion = ExcelToolMgr.GetExcelVersionEx();

                    // 首先导出的为2013的版本
                    if( vecExcelVersion.Contains( ExcelVersion.eExcelVersion_2013 ) )
                    {
                        if( File.Exists( fullpathFileName ) )
                        {
                            File.Delete( fullpathFileName );
                        }
                        eRet = AssReport12.AssReport12.ExportListView( fullpathFileName, strSheetName, ref strExportData );
                    }

                    // 导出的为2010的版本
                    if( vecExcelVersion.Contains( ExcelVersion.eExcelVersion_2010 ) )
                    {
                        // The 2010 attempt runs whenever that version is listed, even after a 2013
                        // success, and its result replaces eRet.
                        if( File.Exists( fullpathFileName ) )
                        {
                            File.Delete( fullpathFileName );
                        }
                        eRet = AssReport12.AssReport12.ExportListView( fullpathFileName, strSheetName, ref strExportData );
                    }

                    // 如果版本为2003，导出
                    if( AssstExportErrorCode.AssstExportErrorSucc != eRet && vecExcelVersion.Contains( ExcelVersion.eExcelVersion_2003 ) )
                    {
                        // The 2003 and 97/2000 attempts run only while no earlier attempt has
                        // succeeded.
                        if( File.Exists( fullpathFileName ) )
                        {
                            File.Delete( fullpathFileName );
                        }
                        eRet = AssReport12.AssReport12.ExportListView( fullpathFileName, strSheetName, ref strExportData );
                    }

                    // 最后版本, 导出97/2000版
                    if( AssstExportErrorCode.AssstExportErrorSucc != eRet && vecExcelVersion.Contains( ExcelVersion.eExcelVersion_97_2000 ) )
                    {
                        if( File.Exists( fullpathFileName ) )
                        {
                            File.Delete( fullpathFileName );
                        }
                        eRet = AssReport12.AssReport12.ExportListView( fullpathFileName, strSheetName, ref strExportData );
                    }
                }
            }
            catch( Exception ex )
            {
                // Any failure inside the export maps to the generic error code; the exception is
                // not passed on to the caller.
                eRet = AssstExportErrorCode.AssstExportError;
                ex.Data.Clear();
            }

            return eRet;
        }

        /// <summary>
        /// 获取导出的数据
        /// </summary>
        /// <param name="strSrcFile"></param>
        /// <returns></returns>
        protected string[,] GetExportData( string strSrcFile )
        {
            ISubLogbook SubLogbookMgr = LogbookFactory.GetSubLogbookMgr( strSrcFile );
            LogTranslate LogTranslate = LogTranslate.GetInstance();

            List<LogbookEntry> listLogbook = SubLogbookMgr.Get();

            // Row 0 is the header and rows 1..N are the entries, in three columns: computer name,
            // translated log text and entry time. Example: 4 entries give a 5 x 3 array.
            string[,] strData = new string[ listLogbook.Count + 1, 3 ];// 因为第一行为excel标题，所以要加上一行、

            string[] strTitles = LogTranslate.GetExportLogTitle();
            // The titles fill row 0 column by column, so the title array can have at most three
            // entries for this array.
            for( int i = 0; i < strTitles.Length; i++ )
            {
                strData[ 0, i ] = strTitles[ i ];
            }

            for( int index = 0; index < listLogbook.Count; ++index )
            {
                strData[ index + 1, 0 ] = listLogbook[ index ].AgentComputerName;
                strData[ index + 1, 1 ] = LogTranslate.GetLogString( listLogbook[ index ] );
                // Invariant culture keeps the time text the same on any system locale.
                strData[ index + 1, 2 ] = listLogbook[ index ].EntryDatetime.ToString( "yyyy/MM/dd HH:mm:ss", DateTimeFormatInfo.InvariantInfo );
            }

            return strData;
        }

        /// <summary>
        /// 获取所有日志的数量
        /// </summary>
        /// <returns></returns>
        public int GetAllLogbookEntryCount()
        {
            string[] strFileNames = Directory.GetFiles( strLogPath );
            List<string> listFilenames = new List<string>( strFileNames.ToList() );
            listFilenames.Sort();

            // Sums each file's real count, unlike the paged reads, which count every file but the
            // last as 5000.
            int iCount = 0;
            foreach( string strFilename in listFilenames )
            {
                ISubLogbook SubLogbookMgr = LogbookFactory.GetSubLogbookMgr( strFilename );
                iCount += SubLogbookMgr.GetCount();
            }
            return iCount;
        }
    }
}
