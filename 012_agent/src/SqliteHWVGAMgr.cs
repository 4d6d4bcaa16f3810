/*
 * Keeps video-adapter entries (name, adapter compatibility and adapter RAM) for one UUID in the
 * VGAList table of General.db within a given folder. The constructor creates the table if needed
 * and fixes the folder and UUID used by all later calls. Insert, Gets and Clear each open their
 * own connection, run their statement against rows of that UUID only, and close it. Exceptions are
 * caught inside each method. Insert and Clear return -2 for them, and Gets leaves the list as
 * filled so far.
 */
using System;
using System.Collections.Generic;
using System.Text;

using System.Data.SQLite;

using LogMgr; 

namespace dBAccess
{
    public class SqliteHWVGAMgr : IHWVGAMgr
    {

        /// <summary>
        /// SQLite assigns PBCID as the rowid, and AdapterRAM is stored as TEXT, not as a number.
        /// </summary>
        protected const string  strSQLCreateCommand =
                                @"CREATE TABLE IF NOT EXISTS VGAList ( PBCID INTEGER PRIMARY KEY , UUID TEXT NOT NULL , Name TEXT , AdapterCompatibility TEXT , AdapterRAM TEXT );";



        protected const string strSQLInsertCommand = 
                      @"INSERT INTO VGAList ( UUID , Name , AdapterCompatibility , AdapterRAM  ) VALUES ( @UUID , @Name , @AdapterCompatibility , @AdapterRAM );";

        protected const string strSQLQueryCommand =
                      @"SELECT UUID , Name , AdapterCompatibility , AdapterRAM FROM VGAList WHERE ( UUID = @UUID );";

        protected const string strSQLDeleteCommand =
                      @"DELETE FROM VGAList WHERE ( UUID = @UUID );";

        private string _strPath;
        /// <summary>
        /// The UUID stamped on each inserted row and matched by Gets and Clear.
        /// </summary>
        private string _strUUID;
        protected string strSQLConn =
            @"Data Source={0}\General.db;Version=3;Compress=True;UTF8Encoding=True;"; 

        public SqliteHWVGAMgr(string strPath, string strUUID)
        {
            try
            {
                _strUUID = strUUID;
                // Set before the database is opened, so the manager keeps its path and UUID even
                // if creation fails.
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
        /// Returns the inserted-row count, e.g. 2 for two adapters and 0 for none. It returns -2 on
        /// any exception, and adapters inserted before the failure stay stored.
        /// </summary>
        public int Insert(ref List<VGA> listComponent)
        {
            int ret = 0;
            try
            {
                SQLiteConnection cnn = new SQLiteConnection(string.Format(strSQLConn, _strPath));

                cnn.Open();

                foreach (VGA aVGA in listComponent)
                {
                    SQLiteCommand insertSQL = cnn.CreateCommand();

                    insertSQL.CommandText = strSQLInsertCommand;
                    // Rows take the manager's UUID, not a value from the VGA element.
                    insertSQL.Parameters.AddWithValue("@UUID", _strUUID);
                    insertSQL.Parameters.AddWithValue("@Name", aVGA.name);
                    insertSQL.Parameters.AddWithValue("@AdapterCompatibility", aVGA.adaptercompatibility);
                    insertSQL.Parameters.AddWithValue("@AdapterRAM", aVGA.adapterram);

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
        /// Appends one VGA per matching row without clearing the list first.
        /// </summary>
        public void Gets(ref List<VGA> listComponent)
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
                    VGA aVGA = new VGA();

                    aVGA.name = myReader["Name"].ToString();
                    aVGA.adaptercompatibility = myReader["AdapterCompatibility"].ToString();
                    aVGA.adapterram = myReader["AdapterRAM"].ToString();

                    listComponent.Add(aVGA);
                }

                cnn.Close();
            }
            catch (Exception exception)
            {
                exception.ToString();
            }
        }

        /// <summary>
        /// Deletes this UUID's adapters and returns the number removed, 0 if none, or -2 on an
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
