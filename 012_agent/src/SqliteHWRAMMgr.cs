/*
 * Persists memory-module data (capacity, part number, serial number and speed) for one UUID in the
 * RAMList table of General.db under a given folder. Construction makes sure the table exists.
 * Insert then adds rows, Gets reads them back into RAM objects and Clear deletes them, each
 * opening and closing its own connection. Every value, including capacity and speed, is kept as
 * text. Only rows whose UUID matches the constructor's are read or deleted, and exceptions are
 * caught in each method.
 */
using System;
using System.Collections.Generic;
using System.Text;

using System.Data.SQLite;

using LogMgr;

namespace dBAccess
{
    public class SqliteHWRAMMgr : IHWRAMMgr
    {
        /// <summary>
        /// PBCID is left to SQLite as the rowid, and UUID is the only NOT NULL column.
        /// </summary>
        protected const string strSQLCreateCommand = @"CREATE TABLE IF NOT EXISTS RAMList ( PBCID INTEGER PRIMARY KEY , UUID TEXT NOT NULL , Capacity TEXT , PartNumber TEXT , SerialNumber TEXT , Speed TEXT );";
        protected const string strSQLInsertCommand = @"INSERT INTO RAMList ( UUID , Capacity , PartNumber , SerialNumber , Speed  ) VALUES ( @UUID , @Capacity , @PartNumber , @SerialNumber , @Speed );";
        protected const string strSQLQueryCommand = @"SELECT UUID , Capacity , PartNumber , SerialNumber , Speed FROM RAMList WHERE ( UUID = @UUID );";
        protected const string strSQLDeleteCommand = @"DELETE FROM RAMList WHERE ( UUID = @UUID );";

        private string _strPath;
        private string _strUUID;
        /// <summary>
        /// {0} takes the folder, so a folder X gives X\General.db.
        /// </summary>
        protected string strSQLConn =
            @"Data Source={0}\General.db;Version=3;Compress=True;UTF8Encoding=True;";


        public SqliteHWRAMMgr(string strPath, string strUUID)
        {
            try
            {
                _strUUID = strUUID;
                _strPath = strPath;

                SQLiteConnection cnn = new SQLiteConnection(string.Format(strSQLConn, _strPath));

                cnn.Open();

                SQLiteCommand cmd = cnn.CreateCommand();

                // IF NOT EXISTS keeps an existing table and its rows intact on repeat
                // construction.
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
        /// Sums one affected row per module, so four modules return 4 and none return 0. An
        /// exception turns the result into -2, while modules already inserted remain.
        /// </summary>
        public int Insert(ref List<RAM> listComponent)
        {
            int ret = 0;
            try
            {
                SQLiteConnection cnn = new SQLiteConnection(string.Format(strSQLConn, _strPath));

                cnn.Open();

                foreach (RAM aRAM in listComponent)
                {
                    SQLiteCommand insertSQL = cnn.CreateCommand();

                    insertSQL.CommandText = strSQLInsertCommand;
                    // The UUID is the manager's, not one taken from the RAM element.
                    insertSQL.Parameters.AddWithValue("@UUID", _strUUID);
                    insertSQL.Parameters.AddWithValue("@Capacity", aRAM.capacity);
                    insertSQL.Parameters.AddWithValue("@PartNumber", aRAM.partNumber);
                    insertSQL.Parameters.AddWithValue("@SerialNumber", aRAM.serialNumber);
                    insertSQL.Parameters.AddWithValue("@Speed", aRAM.speed);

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
        /// Adds a RAM per row to the end of the list. The list is not cleared, so its earlier
        /// contents remain.
        /// </summary>
        public void Gets(ref List<RAM> listComponent)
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
                    RAM aRAM = new RAM();

                    aRAM.capacity = myReader["Capacity"].ToString();
                    aRAM.partNumber = myReader["PartNumber"].ToString();
                    aRAM.serialNumber = myReader["SerialNumber"].ToString();
                    aRAM.speed =  myReader["Speed"].ToString();

                    listComponent.Add(aRAM);
                }

                cnn.Close();
            }
            catch (Exception exception)
            {
                exception.ToString();
            }
        }

        /// <summary>
        /// Returns the number of modules deleted for this UUID, or -2 if anything throws.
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
