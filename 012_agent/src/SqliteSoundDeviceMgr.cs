/*
 * Keeps the sound devices recorded under one UUID, by name and manufacturer, in the
 * SoundDeviceList table of the shared General.db file. The constructor stores the directory and
 * UUID and makes sure the table exists. Insert, Gets and Clear each open a fresh connection from
 * the same string, run one statement scoped by that UUID, and close it. Only PBCID is unique, so
 * inserting a list twice leaves duplicates; replacing the stored devices takes Clear before
 * Insert. Errors are swallowed: Insert and Clear return -2, Gets returns what it read so far.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace dBAccess
{
    public class SqliteSoundDeviceMgr : IHWSoundDeviceMgr
    {
        /// <summary>
        /// {0} is the constructor's directory, and General.db inside it is opened, e.g. "hw" opens
        /// hw\General.db.
        /// </summary>
        protected string strSQLConn = "Data Source={0}\\General.db;Version=3;Compress=True;UTF8Encoding=True;";       
        /// <summary>
        /// PBCID is absent from the insert columns, so SQLite gives each row its id. Name and
        /// Manufacturer may be NULL.
        /// </summary>
        protected const string strSQLCreateCommand = "CREATE TABLE IF NOT EXISTS SoundDeviceList ( PBCID INTEGER PRIMARY KEY , UUID TEXT NOT NULL , Name TEXT , Manufacturer TEXT);";
        protected const string strSQLInsertCommand = "INSERT INTO SoundDeviceList ( UUID , Name , Manufacturer ) VALUES ( @UUID , @Name , @Manufacturer );";
        protected const string strSQLQueryCommand = "SELECT UUID , Name , Manufacturer FROM SoundDeviceList WHERE ( UUID = @UUID );";
        protected const string strSQLDeleteCommand = "DELETE FROM SoundDeviceList WHERE ( UUID = @UUID );";

        private string _strPath  = null;
        private string _strUUID = null;

        /// <summary>
        /// If opening or creating the table fails, the exception is dropped and the instance still
        /// exists; later calls then fail the same way.
        /// </summary>
        public SqliteSoundDeviceMgr(string strPath, string strUUID)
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
        /// Adds one row per device and returns their count, e.g. 2 for two devices and 0 for an
        /// empty list. Any exception, a null list included, gives -2, while rows already written
        /// remain.
        /// </summary>
        public int Insert(ref List<SOUNDDEVICE> listComponent)
        {
            int iRet = 0;
            try
            {
                System.Data.SQLite.SQLiteConnection cnnsqlite = new System.Data.SQLite.SQLiteConnection(string.Format(this.strSQLConn, this._strPath));
                cnnsqlite.Open();
                System.Data.SQLite.SQLiteCommand cmd;
                foreach (SOUNDDEVICE soundDevice in listComponent)
                {
                    cmd = cnnsqlite.CreateCommand();
                    cmd.CommandText = strSQLInsertCommand;
                    // A null UUID is written as an empty string, matching Gets and Clear, so these
                    // rows can still be found.
                    cmd.Parameters.AddWithValue("@UUID", _strUUID ?? string.Empty);
                    cmd.Parameters.AddWithValue("@Name", soundDevice.name);
                    cmd.Parameters.AddWithValue("@Manufacturer", soundDevice.manufacturer);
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
        /// Appends to the caller's list rather than replacing it; the selected UUID column is not
        /// copied into the objects.
        /// </summary>
        public void Gets(ref List<SOUNDDEVICE> listComponent)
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
                    SOUNDDEVICE soundDevice = new SOUNDDEVICE();
                    // DBNull from a NULL column turns into an empty string through ToString, so
                    // name and manufacturer are never null.
                    soundDevice.name = DataReader["Name"].ToString();
                    soundDevice.manufacturer = DataReader["Manufacturer"].ToString();
                    listComponent.Add(soundDevice);
                }
                cnnsqlite.Close();
            }
            catch (Exception ex)
            {
                ex.ToString();
            }
        }

        /// <summary>
        /// Returns how many of this UUID's rows were deleted, 0 when none existed, or -2 if the
        /// delete threw.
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
