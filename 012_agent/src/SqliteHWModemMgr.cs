/*
 * Saves modem name, port and provider for one UUID into the ModemList table of General.db in a
 * given folder, and reads or deletes them later. The constructor makes sure the table exists, so
 * Insert, Gets and Clear can assume it. If that creation failed, their statements fail and the
 * error is caught. Each operation opens and closes its own connection, and only rows whose UUID
 * equals the constructor's value are read or deleted.
 */
using System;
using System.Collections.Generic;
using System.Text;

using System.Data.SQLite;

using LogMgr; 

namespace dBAccess
{
    public class SqliteHWModemMgr : IHWModemMgr
    {
        /// <summary>
        /// SQLite fills PBCID automatically as the rowid alias; only UUID is declared NOT NULL.
        /// </summary>
        protected const string strSQLCreateCommand =
                              @"CREATE TABLE IF NOT EXISTS ModemList ( PBCID INTEGER PRIMARY KEY , UUID TEXT NOT NULL , Name TEXT , PortNumber TEXT , ProviderName TEXT );";

        protected const string strSQLInsertCommand =
                      @"INSERT INTO ModemList ( UUID , Name , PortNumber , ProviderName ) VALUES ( @UUID , @Name , @PortNumber , @ProviderName );";

        protected const string strSQLQueryCommand =
                      @"SELECT UUID , Name , PortNumber , ProviderName FROM ModemList WHERE ( UUID = @UUID );";

        protected const string strSQLDeleteCommand =
                      @"DELETE FROM ModemList WHERE ( UUID = @UUID );";


        private string _strPath;
        private string _strUUID;
        /// <summary>
        /// This is an instance field whose initializer runs before the constructor body, so the
        /// template is ready when the constructor formats it with the folder.
        /// </summary>
        protected string strSQLConn =
            @"Data Source={0}\General.db;Version=3;Compress=True;UTF8Encoding=True;";

        public SqliteHWModemMgr(string strPath, string strUUID)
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
        /// The result is the number of modems written, 0 for an empty list. On any exception it
        /// becomes -2, and rows written before the exception are kept.
        /// </summary>
        public int Insert(ref List<MODEM> listComponent)
        {
            int ret = 0;
            try
            {
                SQLiteConnection cnn = new SQLiteConnection(string.Format(strSQLConn, _strPath));

                cnn.Open();

                foreach (MODEM modem in listComponent)
                {
                    // A new command is made per modem, so each one's parameters are bound from
                    // scratch.
                    SQLiteCommand insertSQL = cnn.CreateCommand();

                    insertSQL.CommandText = strSQLInsertCommand;
                    insertSQL.Parameters.AddWithValue("@UUID", _strUUID);
                    insertSQL.Parameters.AddWithValue("@Name", modem.name);
                    // modem.port is written to the PortNumber column, and Gets reads it back from
                    // there.
                    insertSQL.Parameters.AddWithValue("@PortNumber", modem.port);
                    insertSQL.Parameters.AddWithValue("@ProviderName", modem.providername);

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
        /// Fills the caller's list with one MODEM per matching row, appending to what it already
        /// holds. The UUID column is selected but not copied.
        /// </summary>
        public void Gets(ref List<MODEM> listComponent)
        {
            try
            {
                SQLiteConnection cnn = new SQLiteConnection(string.Format(strSQLConn, _strPath));

                cnn.Open();

                SQLiteCommand cmd = cnn.CreateCommand();

                cmd.CommandText = strSQLQueryCommand;
                cmd.Parameters.AddWithValue("@UUID", _strUUID);

                SQLiteDataReader myReader = cmd.ExecuteReader();

                while (myReader.Read())
                {
                    MODEM modem = new MODEM();

                    modem.name = myReader["Name"].ToString();
                    modem.port = myReader["PortNumber"].ToString();
                    modem.providername = myReader["ProviderName"].ToString();


                    listComponent.Add(modem);
                }

                cnn.Close();
            }
            catch (Exception exception)
            {
                exception.ToString();
            }
        }

        /// <summary>
        /// Deletes this UUID's modems and returns the deleted count, or -2 if anything throws.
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
