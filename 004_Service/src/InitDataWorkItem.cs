/*
 * Loads the stored machine key and passes it to the InitDataCallback supplied at construction. The
 * key is read through a database factory, but only when General.db exists under the database path;
 * otherwise, or after repeated read failures, an empty string is passed on. The log records only
 * whether the key was empty, never its value.
 */
using System;
using System.Collections.Generic;
using System.IO;

using AssColEng;
using CAComm;
using dBAccess;
using LogMgr;
using TskMgr2;
using CommLib;
using XMLParser;

namespace WcfConsoleService
{
    /// <summary>
    /// Provide loading initial data for WorkItem
    /// </summary>
    public class InitDataWorkItem
    {
        /// <summary>
        /// Receives the key from doAction; it may be null and is called even when the key is empty.
        /// </summary>
        protected InitDataCallback _initDataCB;
        protected Log _Log;

        public InitDataWorkItem(InitDataCallback initDataCb)
        {
            _Log = new Log("ConSvc.txt", true);
            _initDataCB = initDataCb;
        }

        public void doAction()
        {
            _Log.WriteLog(LogLevel.INFO, "InitDataWorkItem doAction() Start");
            string authKey = GetAuthKey();
            // Only emptiness is logged, so the key itself never reaches the log file.
            if (string.IsNullOrEmpty(authKey))
            {
                _Log.WriteLog(LogLevel.INFO, "InitDataWorkItem doAction() Got empty password");
            }
            else
            {
                _Log.WriteLog(LogLevel.INFO, "InitDataWorkItem doAction() Got NOT empty password");
            }
            if (_initDataCB != null)
            {
                _initDataCB(authKey);
            }
            _Log.WriteLog(LogLevel.INFO, "InitDataWorkItem doAction() End");
        }

        /// <summary>
        /// Get Auth key
        /// </summary>
        /// <returns></returns>
        private string GetAuthKey()
        {
            _Log.WriteLog(LogLevel.INFO, "InitDataWorkItem GetAuthKey() Start");
            string authKey = string.Empty;
            // Without General.db no database access is attempted and the empty string is returned
            // at once.
            if (File.Exists(CommLib.CommDef.DBPath() + "\\General.db"))
            {
                // Avoid DB busy
                int retry = 0;
                // Up to 10 attempts: each failure increments retry, and the tenth failure breaks
                // before sleeping, so at most nine 500 ms waits, about 4.5 s, are spent.
                while (true)
                {
                    try
                    {
                        MachineKey mk = new MachineKey();
                        IMachineKey iMachineKey = dBAccess.BRAVATRAFactory.CreateMachineKey(CommLib.CommDef.DBPath());
                        iMachineKey.GetMachineKey(ref mk);
                        // An empty value read without an exception counts as success and is not
                        // retried.
                        authKey = mk.machineKey;
                        if (string.IsNullOrEmpty(authKey))
                        {
                            _Log.WriteLog(LogLevel.INFO, string.Format("GetAuthKey() Success, but got empty AuthKey: {0}", authKey));
                        }
                        else
                        {
                            _Log.WriteLog(LogLevel.INFO, "GetAuthKey() Success, got AuthKey");
                        }
                    }
                    catch (Exception e)
                    {
                        _Log.WriteLog(LogLevel.ERROR, string.Format("GetAuthKey() ExceptionMsg: {0}, continue, Stack: {1}", e.Message, e.StackTrace));
                        if (++retry >= 10)
                        {
                            break;
                        }
                        System.Threading.Thread.Sleep(500);
                        continue;
                    }
                    // Reached only when the read did not throw, ending the loop after the first
                    // successful attempt.
                    break;
                }
            }
            _Log.WriteLog(LogLevel.INFO, "InitDataWorkItem GetAuthKey() End");
            return authKey;
        }
    }
}
