/*
 * Appends timestamped, level-tagged lines to a per-user log file, but only when a registry switch
 * enables logging. The constructor fixes the file path from one of two directories chosen by a
 * flag, and reads the switch once from the local machine registry. The public WriteLog maps a
 * LogLevel to a fixed-width tag and passes it to the private overload, which serializes appends
 * across processes through a named system mutex.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using System.IO;
using System.Globalization;
using Microsoft.Win32;
using CommLib;

namespace LogMgr
{
    public enum LogLevel
    {
        ENUM_Info = 0,
        ENUM_Warning = 1,
        ENUM_Error = 2,
        ENUM_Exception = 3,

        #region Other spellings of the four levels, as the callers write them
        /// <summary>
        /// Each alias shares the value of one of the four base members, so WriteLog tags it the
        /// same way; for example ERR equals ENUM_Error and prints "[Error    ]".
        /// </summary>
        DEBUG = ENUM_Info, Debug = ENUM_Info, debug = ENUM_Info, enumDEBUG = ENUM_Info,
        TRACE = ENUM_Info, SYSTEM = ENUM_Info,
        INFO = ENUM_Info, INFORM = ENUM_Info, information = ENUM_Info, enumINFO = ENUM_Info,
        WARN = ENUM_Warning, Warning = ENUM_Warning,
        ERROR = ENUM_Error, Error = ENUM_Error, error = ENUM_Error, ERR = ENUM_Error, enumERROR = ENUM_Error,
        Fatal = ENUM_Exception, CRITICAL = ENUM_Exception
        #endregion
    }

    public class Log
    {
        string _file = string.Empty;
        bool bLogEnabled = false;
        string MutexString = "BRAVOBEXApplication-8DB869EA-3068-4e1f-A494-DD8BB0B2E7CE";
        Mutex Mutex_Log;

        public Log(string file, bool bConsole)
        {
            // The file name is prefixed with the current Windows user name, so user "ann" logging
            // to "app.log" writes "ann_app.log".
            if (bConsole)
            {
                _file = CommDef.DBPath() + "\\" + System.Environment.UserName + "_" + file;
            }
            else
            {
                _file = CommDef.DBPath_Agnet() + "\\" + System.Environment.UserName + "_" + file;
            }

            string strLogEnabled = "";
            try
            {
                RegistryKey regKey;
                regKey = Registry.LocalMachine.OpenSubKey(CommDef._RegPath_Log, false);
                strLogEnabled = regKey.GetValue(CommDef._RegKey_Log).ToString();
                // Only the exact string "1" enables logging; any other value, or an exception
                // while reading, leaves logging off for this instance's whole lifetime.
                if (strLogEnabled.CompareTo("1") == 0)
                {
                    bLogEnabled = true;
                }
                regKey.Close();

            }
            catch (System.Exception ex) { }
        }

        ~Log()
        {

        }

        public void WriteLog(LogLevel lvl, string szLog)
        {
            if (!bLogEnabled) return;
            string prefix = string.Empty;

            switch (lvl)
            {
                case LogLevel.ENUM_Exception: prefix = "[Exception]"; break;
                case LogLevel.ENUM_Error: prefix = "[Error    ]"; break;
                case LogLevel.ENUM_Warning: prefix = "[Warning  ]"; break;
                default: prefix = "[Info     ]"; break;
            }
            WriteLog(prefix, szLog);
        }

        private void WriteLog(string lvl, string szLog)
        {
            // Every process that opens a mutex with this name gets the same one, so writers in
            // separate processes take turns on the file.
            using (Mutex _mutex = new Mutex(false, MutexString))
            {
                _mutex.WaitOne();
                try
                {
                    using (StreamWriter w = File.AppendText(_file))
                    {
                        w.WriteLine(String.Format("{0}[{1}] {2}",
                            lvl, DateTime.Now.ToString("MM/dd/yyyy,HH:mm:ss.FFFFFFF",
                            DateTimeFormatInfo.InvariantInfo), szLog));

                    }
                }
                catch { }
                // The release sits after the catch, so a failed append still frees the mutex for
                // the other writers.
                _mutex.ReleaseMutex();
            }
        }

    }
}
