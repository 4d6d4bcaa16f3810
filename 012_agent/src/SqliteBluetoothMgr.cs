/*
 * Stores and reads back the Bluetooth device names recorded under one UUID in the BluetoothList
 * table of the shared General.db file. The constructor keeps the directory and UUID and makes sure
 * the table exists. Insert, Gets and Clear each open their own connection from the same connection
 * string, run one statement filtered or tagged by that UUID, and close it. Nothing besides the
 * auto-assigned PBCID is unique, so inserting the same list twice leaves duplicate rows; replacing
 * a UUID's list takes Clear before Insert.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace dBAccess
{
    public class SqliteBluetoothMgr: IHWBluetoothMgr
    {
        /// <summary>
        /// {0} is the directory given to the constructor, and the database file is General.db
        /// inside it: a path of "data" opens data\General.db.
        /// </summary>
        protected string strSQLConn = "Data Source={0}\\General.db;Version=3;Compress=True;UTF8Encoding=True;";       
        /// <summary>
        /// PBCID is left out of the INSERT, so SQLite assigns it as the row id. UUID is the column
        /// every query and delete filters on.
        /// </summary>
        protected const string strSQLCreateCommand = "CREATE TABLE IF NOT EXISTS BluetoothList ( PBCID INTEGER PRIMARY KEY , UUID TEXT NOT NULL , Name TEXT );";
        protected const string strSQLInsertCommand = "INSERT INTO BluetoothList ( UUID , Name  ) VALUES ( @UUID , @Name );";
        protected const string strSQLQueryCommand = "SELECT UUID , Name FROM BluetoothList WHERE ( UUID = @UUID );";
        protected const string strSQLDeleteCommand = "DELETE FROM BluetoothList WHERE ( UUID = @UUID );";

        private string _strPath  = null;
        private string _strUUID = null;

        /// <summary>
        /// If opening the file or creating the table throws, the exception is swallowed and the
        /// object is still built; later calls then hit the same failure and return -2 or add
        /// nothing.
        /// </summary>
        public SqliteBluetoothMgr(string strPath, string strUUID)
        {
            try
            {
                _strUUID = strUUID;
                _strPath = strPath;
                System.Data.SQLite.SQLiteConnection cnnsqlite = new System.Data.SQLite.SQLiteConnection(string.Format(strSQLConn, _strPath));
                cnnsqlite.Open();
                System.Data.SQLite.SQLiteCommand cmd = cnnsqlite.CreateCommand();
                cmd.CommandText = strSQLCreateCommand;
                cmd.ExecuteNonQuery();
                cnnsqlite.Close();
            }
            catch (Exception ex)
            {
                ex.ToString();
            }
        }

        /// <summary>
        /// Returns the number of rows written, one per list item, so a three-item list gives 3 and
        /// an empty list gives 0. Any exception, a null list included, turns the result into -2.
        /// Rows written before the failure stay, as no transaction wraps the loop.
        /// </summary>
        public int Insert(ref List<BLUETOOTH> listComponent)
        {
            int iRet = 0;
            try
            {
                System.Data.SQLite.SQLiteConnection cnnsqlite = new System.Data.SQLite.SQLiteConnection(string.Format(this.strSQLConn, this._strPath));
                cnnsqlite.Open();
                System.Data.SQLite.SQLiteCommand cmd;
                foreach (BLUETOOTH bluetooth in listComponent)
                {
                    cmd = cnnsqlite.CreateCommand();
                    cmd.CommandText = strSQLInsertCommand;
                    // A null UUID is stored as an empty string, the same substitution Gets and
                    // Clear make, so such rows can still be read and deleted.
                    cmd.Parameters.AddWithValue("@UUID", _strUUID ?? string.Empty);
                    cmd.Parameters.AddWithValue("@Name", bluetooth.name);
                    iRet += cmd.ExecuteNonQuery();
                }

                cnnsqlite.Close();
            }
            catch(Exception ex)
            {
                iRet = -2;
                ex.ToString();
            }

            return iRet;
        }
        /// <summary>
        /// Appends to the caller's list rather than replacing its contents; calling twice with the
        /// same list doubles its entries. Errors are swallowed, leaving whatever rows were added
        /// before them.
        /// </summary>
        public void Gets(ref List<BLUETOOTH> listComponent)
        {
            try
            {
                System.Data.SQLite.SQLiteConnection cnnsqlite = new System.Data.SQLite.SQLiteConnection(string.Format(this.strSQLConn, this._strPath));
                cnnsqlite.Open();
                System.Data.SQLite.SQLiteCommand cmd = cnnsqlite.CreateCommand();
                cmd.CommandText = strSQLQueryCommand;
                cmd.Parameters.AddWithValue("@UUID", _strUUID ?? string.Empty);
                System.Data.SQLite.SQLiteDataReader DataReader = cmd.ExecuteReader();
                while (DataReader.Read())
                {
                    BLUETOOTH bluetooth = new BLUETOOTH();
                    // A NULL Name is read as DBNull, whose ToString gives an empty string, so no
                    // entry gets a null name.
                    bluetooth.name = DataReader["Name"].ToString();
                    listComponent.Add(bluetooth);
                }
                cnnsqlite.Close();
            }
            catch (Exception ex)
            {
                ex.ToString();
            }
        }
        /// <summary>
        /// Returns how many rows were deleted for this UUID, 0 when there were none, or -2 if the
        /// delete failed.
        /// </summary>
        public int Clear()
        {
            int iRet = 0;
            try
            {
                System.Data.SQLite.SQLiteConnection cnnsqlite = new System.Data.SQLite.SQLiteConnection(string.Format(this.strSQLConn, this._strPath));
                cnnsqlite.Open();
                System.Data.SQLite.SQLiteCommand cmd = cnnsqlite.CreateCommand();
                cmd.CommandText = strSQLDeleteCommand;
                cmd.Parameters.AddWithValue("@UUID", _strUUID ?? string.Empty);
                iRet = cmd.ExecuteNonQuery();
                cnnsqlite.Close();
            }
            catch (Exception ex)
            {
                iRet = -2;
                ex.ToString();
            }
            return iRet;
        }
    }
}
