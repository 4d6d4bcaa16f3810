/*
 * Stores and reads the CPU records of one machine in the CPUList table of a SQLite file named
 * General.db inside the given directory. The constructor remembers the directory and the UUID and
 * creates the table if it is missing. Insert, Gets and Clear each open their own connection, build
 * SQL text by formatting the command templates with quote-doubled values, and close the connection
 * again. Every row carries the UUID given at construction, so Gets and Clear only see rows of that
 * UUID.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;

namespace dBAccess
{
    /// <summary>
    /// query cpu info
    /// </summary>
    public class SqliteHWCPUMgr:IHWCPUMgr, IHWComponentBaseMgr<CPU>
	{
        //command tag
        protected const string strSQLCreateCommand = @"CREATE TABLE IF NOT EXISTS CPUList ( PBCID INTEGER PRIMARY KEY , UUID TEXT NOT NULL , Name TEXT NOT NULL , Id TEXT , Type TEXT , Manufacturer TEXT , MaxClockSpeed TEXT , NumberOfCores TEXT , NumberOfLogicalProcessores TEXT );";
        /// <summary>
        /// Each {n} slot sits inside single quotes, so values must pass through EscapeQuote first;
        /// a null value formats as an empty string and is stored as ''.
        /// </summary>
        protected const string strSQLInsertCommand = @"INSERT INTO CPUList ( UUID , Name , Id , Type , Manufacturer , MaxClockSpeed , NumberOfCores , NumberOfLogicalProcessores ) VALUES ( '{0}' , '{1}' , '{2}' , '{3}' , '{4}' , '{5}' , '{6}' , '{7}' );";
        protected const string strSQLQueryCommand = @"SELECT Name , Id , Type , Manufacturer , MaxClockSpeed , NumberOfCores , NumberOfLogicalProcessores FROM CPUList WHERE ( UUID = '{0}' );";
        protected const string strSQLDeleteCommand = @"DELETE FROM CPUList WHERE ( UUID = '{0}' );";

        //database path
        private string _strPath;
        //uuid
        private string _strUUID;

        //connect db info

        protected string strSQLConn = @"Data Source={0}\General.db;Version=3;Compress=True;UTF8Encoding=True;";
        
		#region construction
        /// <summary>
        /// construction
        /// </summary>
        /// <param name="strPath">database path</param>
        /// <param name="strUUID">uuid</param>
        public SqliteHWCPUMgr(string strPath, string strUUID)
		{
			// A failure here, such as a bad path or a locked file, is swallowed, so the object is
			// still built and later calls fail inside their own try blocks.
			try
			{
                _strUUID = strUUID;
                _strPath = strPath;
                // With strPath C:\data the data source becomes C:\data\General.db.
                SQLiteConnection mDB = new SQLiteConnection(string.Format(strSQLConn, _strPath));
                mDB.Open();
                SQLiteCommand cmd = mDB.CreateCommand();
                cmd.CommandText = strSQLCreateCommand;
                cmd.ExecuteNonQuery();
                mDB.Close();
			}
			catch(Exception e)
			{
				e.ToString();
			}
		}
        #endregion

        /// <summary>
        /// double the single quotes of a sql text value
        /// </summary>
        /// <param name="strValue">text value</param>
        /// <returns>escaped text value</returns>
        private static string EscapeQuote(string strValue)
        {
            // Doubling a quote keeps it literal inside a quoted SQL value, e.g. it's becomes
            // it''s; null passes through unchanged.
            return strValue == null ? null : strValue.Replace("'", "''");
        }

        #region Interface

        /// <summary>
        /// insert the item into databse
        /// </summary>
        /// <param name="listComponent">cpu list</param>
        /// <returns>count of inserted rows;-2--insert failed</returns>
        public int Insert(ref List<CPU> listComponent)
        {
            // Stays 0 for an empty list, since no insert runs.
            int iRes = 0;
            SQLiteCommand cmd;
            try
            {
                SQLiteConnection mDB = new SQLiteConnection(string.Format(strSQLConn, _strPath));
                mDB.Open();
                foreach (CPU item in listComponent)
                {
                    cmd = mDB.CreateCommand();
                    cmd.CommandText = string.Format(strSQLInsertCommand, EscapeQuote(_strUUID), EscapeQuote(item.name), EscapeQuote(item.ID), EscapeQuote(item.type), EscapeQuote(item.manufacturer), EscapeQuote(item.maxclockspeed), EscapeQuote(item.numberofcores), EscapeQuote(item.numberoflogicalprocessores));
                    // Each insert adds 1, so three CPUs give 3; if one fails the result becomes
                    // -2, while rows already written stay in the table.
                    iRes += cmd.ExecuteNonQuery();
                }
                mDB.Close();
            }
            catch (Exception e)
            {
                iRes = -2;
                e.ToString();
            }

            return iRes;
        }

        /// <summary>
        /// get
        /// </summary>
        /// <param name="listComponent">cpu list</param>
        public void Gets(ref List<CPU> listComponent)
        {
            try
            {
                SQLiteConnection mDB = new SQLiteConnection(string.Format(strSQLConn, _strPath));
                mDB.Open();
                SQLiteCommand cmd = mDB.CreateCommand();
                cmd.CommandText = string.Format(strSQLQueryCommand, EscapeQuote(_strUUID));
                SQLiteDataReader reader = cmd.ExecuteReader();
                while (reader.Read())
                {
                    CPU item = new CPU();
                    // Columns stored as NULL come back as DBNull, whose ToString gives an empty
                    // string.
                    item.name = reader["Name"].ToString();
                    item.ID = reader["Id"].ToString();
                    item.type = reader["Type"].ToString();
                    item.manufacturer = reader["Manufacturer"].ToString();
                    item.maxclockspeed = reader["MaxClockSpeed"].ToString();
                    item.numberofcores = reader["NumberOfCores"].ToString();
                    item.numberoflogicalprocessores = reader["NumberOfLogicalProcessores"].ToString();
                    // Rows are appended, so anything already in the caller's list is kept.
                    listComponent.Add(item);
                }
                mDB.Close();
            }
            catch (Exception e)
            {
                e.ToString();
            }
        }

        /// <summary>
        /// clear
        /// </summary>
        /// <returns>count of deleted rows;-2--clear failed</returns>
        public int Clear()
        {
            int iRes = 0;
            try
            {
                SQLiteConnection mDB = new SQLiteConnection(string.Format(strSQLConn, _strPath));
                mDB.Open();
                SQLiteCommand cmd = mDB.CreateCommand();
                cmd.CommandText = string.Format(strSQLDeleteCommand, EscapeQuote(_strUUID));
                // The number of rows removed for this UUID, 0 when there were none.
                iRes = cmd.ExecuteNonQuery();
                mDB.Close();
            }
            catch (Exception e)
            {
                iRes = -2;
                e.ToString();
            }

            return iRes;
        }

        #endregion
    }
}
