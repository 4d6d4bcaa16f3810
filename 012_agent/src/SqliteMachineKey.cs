/*
 * Stores one machine key with its password hint in the MachineKey table of General.db under the
 * given directory. The constructor creates the table if missing, and each later call opens its own
 * connection. Writes delete every row, then insert the encoded key, retrying that pair up to five
 * times before the last error is rethrown. Reads decode the key and return the last row found. The
 * plain and ForMigrate methods use different encodings, so a key must be read by the pair that
 * wrote it.
 */
using System;
using System.Text;
using System.Data.SQLite;
using LogMgr;

namespace dBAccess
{
    public class SqliteMachineKey : IMachineKey
    {
        protected const string strSQLConn = "Data Source={0}\\General.db;Version=3;Compress=True;UTF8Encoding=True;";
        /// <summary>
        /// M_Key is the primary key, so inserting a key that is already stored would conflict; the
        /// clear before each insert avoids that.
        /// </summary>
        protected const string strSQLCreateCommand = "CREATE TABLE IF NOT EXISTS MachineKey ( M_Key TEXT PRIMARY KEY , PWHint TEXT );";
        protected const string strSQLInsertCommand = "INSERT INTO MachineKey ( M_Key , PWHint ) VALUES ( @M_Key , @PWHint );";
        protected const string strSQLQueryCommand = "SELECT M_Key , PWHint FROM MachineKey;";
        protected const string strSQLClearCommand = "DELETE FROM MachineKey;";
        private string _strPath;
        protected Log _log;

        /// <summary>
        /// Errors opening the database or creating the table are logged and rethrown.
        /// </summary>
        public SqliteMachineKey(string strPath)
        {
            try
            {
                _log = new Log("dBAccess.txt", true);
                _strPath = strPath;
                SQLiteConnection sqliteConn = new SQLiteConnection(string.Format(strSQLConn, _strPath));
                sqliteConn.Open();
                using (SQLiteCommand sqliteCMD = sqliteConn.CreateCommand())
                {
                    sqliteCMD.CommandText = strSQLCreateCommand;
                    sqliteCMD.ExecuteNonQuery();
                }
                sqliteConn.Close();
            }
            catch(Exception Ex)
            {
                _log.WriteLog(LogLevel.ERROR, string.Format("SqliteMachineKey() ExMsg: {0}", Ex.ToString()));
                throw Ex;
            }
        }

        /// <summary>
        /// Deletes all rows. Failures are only logged, so the insert that follows still runs and
        /// may then hit a key conflict, which the retry loop in the callers catches.
        /// </summary>
        private void Clear()
        {
            try
            {
                SQLiteConnection sqliteConn = new SQLiteConnection(string.Format(strSQLConn, _strPath));
                sqliteConn.Open();
                using (SQLiteCommand sqliteCMD = sqliteConn.CreateCommand())
                {
                    sqliteCMD.CommandText = strSQLClearCommand;
                    sqliteCMD.ExecuteNonQuery();
                }
                sqliteConn.Close();
            }
            catch (Exception Ex)
            {
                _log.WriteLog(LogLevel.ERROR, string.Format("SqliteMachineKey() Clear() ExMsg: {0}", Ex.ToString()));
            }
        }

        /// <summary>
        /// Tries clear-and-insert up to five times, with i running from 0 to 4. A failure while i
        /// is below 4 is logged and the loop moves on, success breaks out, and the fifth failure is
        /// rethrown. For example, if attempts 0 and 1 throw and attempt 2 succeeds, two errors are
        /// logged and 1 is returned.
        /// </summary>
        public int Insert(MachineKey machineKey)
        {
            int iRowEffectedCount = 0;
            // The key itself is masked as *** and only the hint is written to the log.
            _log.WriteLog(LogLevel.DEBUG, string.Format("SqliteMachineKey() Insert(***, {0})", machineKey.PasswordHint));
            for (int i = 0; i < 5; i++)
            {
                try
                {
                    // Clear runs inside the loop so every retry starts from an empty table,
                    // whatever a failed attempt left behind.
                    Clear();
                    SQLiteConnection sqliteConn = new SQLiteConnection(string.Format(strSQLConn, _strPath));
                    sqliteConn.Open();
                    using (SQLiteCommand sqliteCMD = sqliteConn.CreateCommand())
                    {
                        // Encoded with EncryptPassword, which GetMachineKey reverses with
                        // DecryptPassword.
                        string strMachineKey = CommLib.CommFunc.EncryptPassword(machineKey.machineKey);
                        _log.WriteLog(LogLevel.DEBUG, "SqliteMachineKey() Insert() Encrypted");
                        sqliteCMD.CommandText = strSQLInsertCommand;
                        sqliteCMD.Parameters.AddWithValue("@M_Key", strMachineKey);
                        sqliteCMD.Parameters.AddWithValue("@PWHint", machineKey.PasswordHint);
                        iRowEffectedCount = sqliteCMD.ExecuteNonQuery();
                    }
                    sqliteConn.Close();
                }
                catch (Exception Ex)
                {
                    _log.WriteLog(LogLevel.ERROR, string.Format("SqliteMachineKey() Insert() Index: {0}, ExMsg: {1}",i,Ex.ToString()));
                    if (i < 4) continue;
                    throw Ex;
                }
                // Reached only when the attempt did not throw, ending the retries.
                break;
            }

            return iRowEffectedCount;
        }

        /// <summary>
        /// Overwrites the ref argument for each row, so the last row wins; with an empty table the
        /// caller's MachineKey is left as passed in. The hint is logged before decoding, and the
        /// key is never logged.
        /// </summary>
        public void GetMachineKey(ref MachineKey refMachineKey)
        {
            try
            {
                SQLiteConnection sqliteConn = new SQLiteConnection(string.Format(strSQLConn, _strPath));
                sqliteConn.Open();
                using (SQLiteCommand sqliteCMD = sqliteConn.CreateCommand())
                {
                    sqliteCMD.CommandText = strSQLQueryCommand;
                    using (SQLiteDataReader sqliteDR = sqliteCMD.ExecuteReader())
                    {
                        while (sqliteDR.Read())
                        {
                            refMachineKey = new MachineKey(sqliteDR["M_Key"].ToString(), sqliteDR["PWHint"].ToString());
                            _log.WriteLog(LogLevel.DEBUG, string.Format("SqliteMachineKey() GetMachineKey(***, {0})", refMachineKey.PasswordHint));
                            refMachineKey.machineKey = CommLib.CommFunc.DecryptPassword(refMachineKey.machineKey);
                            _log.WriteLog(LogLevel.DEBUG, "SqliteMachineKey() GetMachineKey() Decrypted");
                        }
                    }
                }
                sqliteConn.Close();
            }
            catch(Exception Ex)
            {
                _log.WriteLog(LogLevel.ERROR, string.Format("SqliteMachineKey() GetMachineKey() ExMsg: {0}", Ex.ToString()));
                throw Ex;
            }
        }

        /// <summary>
        /// Same five-attempt clear-and-insert loop as Insert, but without debug logging and with
        /// the key encoded by DBTxtEnc.
        /// </summary>
        public int InsertMachineKeyForMigrate(MachineKey machineKey)
        {
            int iRowEffectedCount = 0;
            for (int i = 0; i < 5; i++)
            {
                try
                {
                    Clear();
                    SQLiteConnection sqliteConn = new SQLiteConnection(string.Format(strSQLConn, _strPath));
                    sqliteConn.Open();
                    using (SQLiteCommand sqliteCMD = sqliteConn.CreateCommand())
                    {
                        string strMachineKey = CommLib.CommFunc.DBTxtEnc(machineKey.machineKey);
                        sqliteCMD.CommandText = strSQLInsertCommand;
                        sqliteCMD.Parameters.AddWithValue("@M_Key", strMachineKey);
                        sqliteCMD.Parameters.AddWithValue("@PWHint", machineKey.PasswordHint);
                        iRowEffectedCount = sqliteCMD.ExecuteNonQuery();
                    }
                    sqliteConn.Close();
                }
                catch (Exception Ex)
                {
                    _log.WriteLog(LogLevel.ERROR, string.Format("SqliteMachineKey() InsertMachineKeyForMigrate() Index: {0}, ExMsg: {1}", i, Ex.ToString()));
                    if (i < 4) continue;
                    throw Ex;
                }
                break;
            }
            return iRowEffectedCount;
        }

        /// <summary>
        /// Last-row-wins read like GetMachineKey, decoding with DBTxtDec to match
        /// InsertMachineKeyForMigrate and logging nothing on success.
        /// </summary>
        public void GetMachineKeyForMigrate(ref MachineKey refMachineKey)
        {
            try
            {
                SQLiteConnection sqliteConn = new SQLiteConnection(string.Format(strSQLConn, _strPath));
                sqliteConn.Open();
                using (SQLiteCommand sqliteCMD = sqliteConn.CreateCommand())
                {
                    sqliteCMD.CommandText = strSQLQueryCommand;
                    using (SQLiteDataReader sqliteDR = sqliteCMD.ExecuteReader())
                    {
                        while (sqliteDR.Read())
                        {
                            refMachineKey = new MachineKey(sqliteDR["M_Key"].ToString(), sqliteDR["PWHint"].ToString());
                            refMachineKey.machineKey = CommLib.CommFunc.DBTxtDec(refMachineKey.machineKey);
                        }
                    }
                }
                sqliteConn.Close();
            }
            catch (Exception Ex)
            {
                _log.WriteLog(LogLevel.ERROR, string.Format("SqliteMachineKey() GetMachineKeyForMigrate() ExMsg: {0}", Ex.ToString()));
                throw Ex;
            }

        }
    }
}
