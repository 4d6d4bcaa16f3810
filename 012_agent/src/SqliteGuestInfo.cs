/*
 * Stores guest MAC addresses in a GuestList table inside General.db under the given folder, and
 * creates the table when constructed. Every method opens its own connection from the same
 * formatted connection string, runs one statement or a loop of them, and closes it. Exceptions are
 * caught inside each method and discarded. The Insert methods report failure as -2, and the others
 * return whatever was built before the error. Because MACADDRESS is the primary key, inserting an
 * address already present raises a constraint error that lands in that catch.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;

namespace dBAccess
{
    public class SqliteGuestInfo : IGuestInfo
    {
        #region 变量定义
        /// <summary>
        /// {0} receives the folder path, so the database is General.db inside that folder, joined
        /// with a backslash; the other options are passed to the SQLite provider as written.
        /// </summary>
        protected const string strSQLConn = @"Data Source={0}\General.db;Version=3;Compress=True;UTF8Encoding=True;";
        /// <summary>
        /// MACADDRESS is the primary key, so each address can be stored once; a second insert of
        /// the same address raises a constraint error.
        /// </summary>
        protected const string strSQLCreateCommand = "CREATE TABLE IF NOT EXISTS GuestList ( MACADDRESS TEXT PRIMARY KEY );";
        protected const string strSQLInsertCommand = "INSERT INTO GuestList ( MACADDRESS ) VALUES ( @MACADDRESS );";
        protected const string strSQLQueryCommand = "SELECT MACADDRESS FROM GuestList;";
        protected const string strSQLIsExistCommand = "SELECT MACADDRESS FROM GuestList WHERE ( MACADDRESS = @MACADDRESS );";
        protected const string strSQLDeleteCommand = "DELETE FROM GuestList WHERE ( MACADDRESS = @MACADDRESS );";
        protected const string strSQLClearCommand = "DELETE FROM GuestList;";
        /// <summary>
        /// Set once in the constructor; every method formats the connection string from it and
        /// opens a new connection.
        /// </summary>
        private string _strPath;
        #endregion

        #region 方法定义
        public SqliteGuestInfo(string strPath)
        {
            try
            {
                _strPath = strPath;
                // The table is created here if missing. Any error is discarded, so a bad path
                // shows up only as failed results from later calls.
                SQLiteConnection sqliteConn = new SQLiteConnection(string.Format(strSQLConn, _strPath));
                sqliteConn.Open();
                SQLiteCommand sqliteCmd = sqliteConn.CreateCommand();
                sqliteCmd.CommandText = strSQLCreateCommand;
                sqliteCmd.ExecuteNonQuery();
                sqliteConn.Close();
            }
            catch (Exception ex)
            {
                ex.ToString();
            }
        }

        //Insert
        public int Insert(GuestInfo guestinfo)
        {
            int i = 0;
            try
            {
                SQLiteConnection sqliteConn = new SQLiteConnection(string.Format(strSQLConn, _strPath));
                sqliteConn.Open();
                SQLiteCommand sqliteCmd = sqliteConn.CreateCommand();
                sqliteCmd.CommandText = strSQLInsertCommand;
                sqliteCmd.Parameters.AddWithValue("@MACADDRESS", guestinfo.MACAddress);
                // ExecuteNonQuery returns the number of rows inserted, 1 when the statement
                // succeeds.
                i = sqliteCmd.ExecuteNonQuery();
                sqliteConn.Close();
            }
            catch (Exception ex)
            {
                // -2 marks any exception, for example a duplicate address hitting the primary key.
                i = -2;
                ex.ToString();
            }
            return i;
        }

        public int Insert(ref List<GuestInfo> listGuestinfo)
        {
            int i = 0;
            try
            {
                SQLiteConnection sqliteConn = new SQLiteConnection(string.Format(strSQLConn, _strPath));
                sqliteConn.Open();
                SQLiteCommand sqliteCmd = sqliteConn.CreateCommand();
                // One command is reused for all rows; clearing the parameters each pass keeps only
                // the current address bound.
                foreach (var gInfo in listGuestinfo)
                {
                    sqliteCmd.CommandText = strSQLInsertCommand;
                    sqliteCmd.Parameters.Clear();
                    sqliteCmd.Parameters.AddWithValue("@MACADDRESS", gInfo.MACAddress);
                    // i keeps only the last statement's count, so three successful inserts return
                    // 1 and an empty list returns 0.
                    i = sqliteCmd.ExecuteNonQuery();
                }
                sqliteConn.Close();
            }
            catch (Exception ex)
            {
                // Rows inserted before a failing one stay in the table, and the whole call returns
                // -2.
                i = -2;
                ex.ToString();
            }
            return i;
        }

        //Delete
        public void Delete(GuestInfo guestinfo)
        {
            try
            {
                SQLiteConnection sqliteConn = new SQLiteConnection(string.Format(strSQLConn, _strPath));
                sqliteConn.Open();
                SQLiteCommand sqliteCmd = sqliteConn.CreateCommand();
                sqliteCmd.CommandText = strSQLDeleteCommand;
                sqliteCmd.Parameters.AddWithValue("@MACADDRESS", guestinfo.MACAddress);
                // Deleting an address that is not stored affects no rows and is not treated as an
                // error.
                sqliteCmd.ExecuteNonQuery();
                sqliteConn.Close();
            }
            catch (Exception ex)
            {
                ex.ToString();
            }
        }

        public void Delete(ref List<GuestInfo> listGuestInfo)
        {
            try
            {
                SQLiteConnection sqliteConn = new SQLiteConnection(string.Format(strSQLConn, _strPath));
                sqliteConn.Open();
                SQLiteCommand sqliteCmd = sqliteConn.CreateCommand();
                foreach (var ginfo in listGuestInfo)
                {
                    sqliteCmd.CommandText = strSQLDeleteCommand;
                    sqliteCmd.Parameters.Clear();
                    sqliteCmd.Parameters.AddWithValue("@MACADDRESS", ginfo.MACAddress);
                    sqliteCmd.ExecuteNonQuery();
                }
                sqliteConn.Close();
            }
            catch (Exception ex)
            {
                ex.ToString();
            }
        }

        //Clear
        public void Clear()
        {
            try
            {
                SQLiteConnection sqliteConn = new SQLiteConnection(string.Format(strSQLConn, _strPath));
                sqliteConn.Open();
                SQLiteCommand sqliteCmd = sqliteConn.CreateCommand();
                // Removes every row but keeps the table.
                sqliteCmd.CommandText = strSQLClearCommand;
                sqliteCmd.ExecuteNonQuery();
                sqliteConn.Close();
            }
            catch (Exception ex)
            {
                ex.ToString();
            }
        }

        //Get
        public void Gets(ref List<GuestInfo> listGuestInfo)
        {
            // Rows are appended to the caller's list without clearing it; after an error, rows
            // read before it remain appended.
            try
            {
                SQLiteConnection sqliteConn = new SQLiteConnection(string.Format(strSQLConn, _strPath));
                sqliteConn.Open();
                SQLiteCommand sqliteCmd = sqliteConn.CreateCommand();
                sqliteCmd.CommandText = strSQLQueryCommand;
                SQLiteDataReader reader = sqliteCmd.ExecuteReader();
                while (reader.Read())
                {
                    GuestInfo guestInfo = new GuestInfo();
                    // A NULL column value becomes an empty string, since DBNull's ToString returns
                    // empty.
                    guestInfo.MACAddress = reader["MACADDRESS"].ToString();
                    listGuestInfo.Add(guestInfo);
                }
                sqliteConn.Close();
            }
            catch (Exception ex)
            {
                ex.ToString();
            }
        }

        //Query
        public bool IsExist(GuestInfo guestinfo)
        {
            bool bExist = false;
            try
            {
                // Matching rows are collected only to be counted. A count above zero means the
                // address is stored, and any error leaves the result false.
                List<GuestInfo> listGuestInfo = new List<GuestInfo>();
                SQLiteConnection sqliteConn = new SQLiteConnection(string.Format(strSQLConn, _strPath));
                sqliteConn.Open();
                SQLiteCommand sqliteCmd = sqliteConn.CreateCommand();
                sqliteCmd.CommandText = strSQLIsExistCommand;
                sqliteCmd.Parameters.AddWithValue("@MACADDRESS", guestinfo.MACAddress);
                SQLiteDataReader reader = sqliteCmd.ExecuteReader();
                while (reader.Read())
                {
                    GuestInfo guest = new GuestInfo();
                    guest.MACAddress = reader["MACADDRESS"].ToString();
                    listGuestInfo.Add(guest);

                }
                if (listGuestInfo.Count > 0)
                {
                    bExist = true;
                }
                sqliteConn.Close();
            }
            catch (Exception ex)
            {
                ex.ToString();
            }
            return bExist;
        }
        #endregion
    }
}
