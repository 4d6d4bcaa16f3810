/*
 * Persists a single mail setting in the EMailSetting table of General.db inside the given
 * directory. The constructor opens the database once to create the table if needed, and every
 * later call opens its own short-lived connection. Each insert first deletes all rows, then writes
 * one row with the password encoded. The matching read walks all rows, decodes the password and
 * returns the last row. Insert/Get and InsertForMigrate/GetForMigrate use different encodings, so
 * a row must be read with the pair that wrote it.
 */
using System;
using System.Text;
using System.Data.SQLite;
using LogMgr;

namespace dBAccess
{
    public class SQliteEmailSetting : IEmailSetting
    {
        /// <summary>
        /// {0} takes the directory, so a path of C:\Data yields Data Source=C:\Data\General.db.
        /// </summary>
        protected const string strSQLConn = "Data Source={0}\\General.db;Version=3;Compress=True;UTF8Encoding=True;";
        /// <summary>
        /// PBCID is an INTEGER PRIMARY KEY and is left out of the insert, so SQLite assigns it from
        /// the rowid; Port and SSL are stored as text.
        /// </summary>
        protected const string strSQLCreateCommand = "CREATE TABLE IF NOT EXISTS EMailSetting ( PBCID INTEGER PRIMARY KEY , Address TEXT , Password TEXT , SMTPServer TEXT , Port TEXT , SSL TEXT );";
        protected const string strSQLInsertCommand = "INSERT INTO EMailSetting ( Address , Password , SMTPServer , Port , SSL ) VALUES ( @Address , @Password , @SMTPServer , @Port , @SSL );";
        protected const string strSQLQueryCommand = "SELECT Address , Password , SMTPServer , Port , SSL FROM EMailSetting;";
        protected const string strSQLClearCommand = "DELETE FROM EMailSetting;";
        private string _strPath;
        /// <summary>
        /// Created first in the constructor so that failures in the later steps can be logged.
        /// </summary>
        protected Log _log;

        /// <summary>
        /// A failure to open the database or create the table is logged and rethrown, so
        /// construction fails over an unusable path.
        /// </summary>
        public SQliteEmailSetting(string strPath)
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
            catch (Exception Ex)
            {
                _log.WriteLog(LogLevel.ERROR, string.Format("SQliteEmailSetting() ExMsg: {0}", Ex.ToString()));
                throw Ex;
            }
        }

        /// <summary>
        /// Removes every row. Errors are only logged, not thrown, so Insert and InsertForMigrate go
        /// on to write even when this step failed.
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
                _log.WriteLog(LogLevel.ERROR, string.Format("SQliteEmailSetting() Clear() ExMsg: {0}", Ex.ToString()));
            }
        }

        /// <summary>
        /// Binds the five named placeholders of strSQLInsertCommand as parameters rather than
        /// splicing them into the SQL text. The password is passed separately so each caller can
        /// supply its own encoded form.
        /// </summary>
        private static void AddParameters(SQLiteCommand sqliteCMD, MailSetting emailSetting, string strPassword)
        {
            sqliteCMD.Parameters.AddWithValue("@Address", emailSetting.Address);
            sqliteCMD.Parameters.AddWithValue("@Password", strPassword);
            sqliteCMD.Parameters.AddWithValue("@SMTPServer", emailSetting.SMTPServer);
            sqliteCMD.Parameters.AddWithValue("@Port", emailSetting.Port);
            sqliteCMD.Parameters.AddWithValue("@SSL", emailSetting.SSL);
        }

        /// <summary>
        /// When both steps succeed, clearing first keeps the table to one row. Returns the insert's
        /// affected-row count, 1 on success; any failure in the insert is logged and rethrown.
        /// </summary>
        public int Insert(MailSetting emailSetting)
        {
            Clear();
            int iRowEffectedCount = 0;
            try
            {
               SQLiteConnection sqliteConn = new SQLiteConnection(string.Format(strSQLConn, _strPath));
               sqliteConn.Open();
               using (SQLiteCommand sqliteCMD = sqliteConn.CreateCommand())
               {
                   string strPassword = CommLib.CommFunc.EncryptPassword(emailSetting.Password);
                   sqliteCMD.CommandText = strSQLInsertCommand;
                   AddParameters(sqliteCMD, emailSetting, strPassword);
                   iRowEffectedCount = sqliteCMD.ExecuteNonQuery();
               }
               sqliteConn.Close();
            }
            catch (Exception Ex)
            {
                _log.WriteLog(LogLevel.ERROR, string.Format("SQliteEmailSetting() Insert() ExMsg: {0}", Ex.ToString()));
                throw Ex;
            }

            return iRowEffectedCount;
        }

        /// <summary>
        /// Builds a fresh MailSetting for each row read and overwrites the ref argument each time,
        /// so with two rows the second wins; with no rows the caller's object comes back unchanged.
        /// </summary>
        public void Get(ref MailSetting emailSetting)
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
                            // ToString on a database NULL yields an empty string, so missing
                            // columns become empty text rather than null.
                            emailSetting = new MailSetting(sqliteDR["Address"].ToString(), sqliteDR["Password"].ToString(), sqliteDR["SMTPServer"].ToString(), sqliteDR["Port"].ToString(), sqliteDR["SSL"].ToString());
                            emailSetting.Password = CommLib.CommFunc.DecryptPassword(emailSetting.Password);
                        }
                    }
                }
                sqliteConn.Close();
            }
            catch (Exception Ex)
            {
                _log.WriteLog(LogLevel.ERROR, string.Format("SQliteEmailSetting() Get() ExMsg: {0}", Ex.ToString()));
                throw Ex;
            }
        }

        /// <summary>
        /// Same clear-then-insert flow as Insert, differing only in encoding the password with
        /// DBTxtEnc; GetForMigrate is its reader.
        /// </summary>
        public int InsertForMigrate(MailSetting emailSetting)
        {
            Clear();
            int iRowEffectedCount = 0;
            try
            {
                SQLiteConnection sqliteConn = new SQLiteConnection(string.Format(strSQLConn, _strPath));
                sqliteConn.Open();
                using (SQLiteCommand sqliteCMD = sqliteConn.CreateCommand())
                {
                    string strPassword = CommLib.CommFunc.DBTxtEnc(emailSetting.Password);
                    sqliteCMD.CommandText = strSQLInsertCommand;
                    AddParameters(sqliteCMD, emailSetting, strPassword);
                    iRowEffectedCount = sqliteCMD.ExecuteNonQuery();
                }
                sqliteConn.Close();
            }
            catch (Exception Ex)
            {
                _log.WriteLog(LogLevel.ERROR, string.Format("SQliteEmailSetting() InsertForMigrate() ExMsg: {0}", Ex.ToString()));
                throw Ex;
            }

            return iRowEffectedCount;
        }

        /// <summary>
        /// Same last-row-wins read as Get, but decodes with DBTxtDec; using Get on a row written by
        /// InsertForMigrate, or the reverse, passes the stored text through the wrong decoder.
        /// </summary>
        public void GetForMigrate(ref MailSetting emailSetting)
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
                            emailSetting = new MailSetting(sqliteDR["Address"].ToString(), sqliteDR["Password"].ToString(), sqliteDR["SMTPServer"].ToString(), sqliteDR["Port"].ToString(), sqliteDR["SSL"].ToString());
                            emailSetting.Password = CommLib.CommFunc.DBTxtDec(emailSetting.Password);
                        }
                    }
                }
                sqliteConn.Close();
            }
            catch (Exception Ex)
            {
                _log.WriteLog(LogLevel.ERROR, string.Format("SQliteEmailSetting() GetForMigrate() ExMsg: {0}", Ex.ToString()));
                throw Ex;
            }
        }
    }
}
