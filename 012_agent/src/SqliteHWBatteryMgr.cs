/*
 * Stores and reads back battery names for one UUID in the BatteryList table of an SQLite file,
 * General.db, inside a given folder. The constructor creates the table when it is absent. Insert,
 * Gets and Clear each open a fresh connection, run one kind of statement and close it again, so
 * nothing is held between calls. Rows are tagged with the constructor's UUID and are read or
 * deleted only by that value. Exceptions are caught inside every method, and Insert and Clear
 * return -2 for them.
 */
using System;
using System.Collections.Generic;
using System.Text;

using System.Data.SQLite;

using LogMgr; 

namespace dBAccess
{
    public class SqliteHWBatteryMgr : IHWBatteryMgr
    {
        /// <summary>
        /// PBCID is an INTEGER PRIMARY KEY, so SQLite assigns it from the rowid because the insert
        /// leaves it out.
        /// </summary>
        protected const string strSQLCreateCommand =
                              @"CREATE TABLE IF NOT EXISTS BatteryList ( PBCID INTEGER PRIMARY KEY , UUID TEXT NOT NULL , Name TEXT );";

        protected const string strSQLInsertCommand =
                              @"INSERT INTO BatteryList ( UUID , Name  ) VALUES ( @UUID , @Name );";

        protected const string strSQLQueryCommand =
                              @"SELECT UUID , Name FROM BatteryList WHERE ( UUID = @UUID );";

        protected const string strSQLDeleteCommand =
                              @"DELETE FROM BatteryList WHERE ( UUID = @UUID );";

        private string _strPath;
        private string _strUUID;
        /// <summary>
        /// {0} takes the folder passed to the constructor, so a folder X gives Data
        /// Source=X\General.db.
        /// </summary>
        protected string strSQLConn =
            @"Data Source={0}\General.db;Version=3;Compress=True;UTF8Encoding=True;";

        public SqliteHWBatteryMgr(string strPath, string strUUID)
        {
            try
            {
                _strUUID = strUUID;
                _strPath = strPath;

                SQLiteConnection cnn = new SQLiteConnection(string.Format(strSQLConn, _strPath));

                cnn.Open();

                SQLiteCommand cmd = cnn.CreateCommand();

                cmd.CommandText = strSQLCreateCommand;
                cmd.ExecuteNonQuery();

                cnn.Close();
            }
            catch (Exception exception)
            {
                exception.ToString();
            }
        }

        /// <summary>
        /// Returns the sum of affected-row counts, one per element, so three batteries give 3 and
        /// an empty list gives 0. Any exception makes the result -2, while rows written before the
        /// failure remain because no transaction wraps the loop.
        /// </summary>
        public int Insert(ref List<BATTERY> listComponent)
        {
            int ret = 0;
            try
            {
                SQLiteConnection cnn = new SQLiteConnection(string.Format(strSQLConn, _strPath));

                cnn.Open();


                foreach (BATTERY component in listComponent)
                {
                    SQLiteCommand insertSQL = cnn.CreateCommand();

                    insertSQL.CommandText = strSQLInsertCommand;
                    insertSQL.Parameters.AddWithValue("@UUID", _strUUID);
                    insertSQL.Parameters.AddWithValue("@Name", component.name);

                    ret += insertSQL.ExecuteNonQuery();
                }

                cnn.Close();
            }
            catch (Exception exception)
            {
                ret = -2;
                exception.ToString();
            }

            return ret;
        }

        /// <summary>
        /// Adds one BATTERY per stored row to the caller's list without clearing it, so calling
        /// twice duplicates entries. After an exception the list keeps the rows added so far.
        /// </summary>
        public void Gets(ref List<BATTERY> listComponent)
        {
            try
            {
                SQLiteConnection cnn = new SQLiteConnection(string.Format(strSQLConn, _strPath));

                cnn.Open();

                SQLiteCommand cmd = cnn.CreateCommand();

                cmd.CommandText = strSQLQueryCommand;
                cmd.Parameters.AddWithValue("@UUID", _strUUID);

                System.Data.SQLite.SQLiteDataReader myReader = cmd.ExecuteReader();


                while (myReader.Read())
                {
                    BATTERY aBATTERY = new BATTERY();

                    aBATTERY.name = myReader["Name"].ToString();

                    listComponent.Add(aBATTERY);
                }

                cnn.Close();
            }
            catch (Exception exception)
            {
                exception.ToString();
            }
        }

        /// <summary>
        /// Removes all rows for this UUID and returns how many went, 0 if none, or -2 on an
        /// exception.
        /// </summary>
        public int Clear()
        {
            int ret = 0;
            try
            {

                SQLiteConnection cnn = new SQLiteConnection(string.Format(strSQLConn, _strPath));

                cnn.Open();

                SQLiteCommand cmd = cnn.CreateCommand();

                cmd.CommandText = strSQLDeleteCommand;
                cmd.Parameters.AddWithValue("@UUID", _strUUID);

                ret = cmd.ExecuteNonQuery();

                cnn.Close();
            }
            catch (Exception exception)
            {
                ret = -2;
                exception.ToString();
            }
            return ret;
        }
    }
}
