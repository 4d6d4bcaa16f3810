/*
 * Stores optical-drive entries (name, serial number and media type) for one UUID in the ODDList
 * table of General.db inside a given folder. The constructor creates the table when it is absent.
 * Insert, Gets and Clear work only on rows carrying that UUID, each through a connection it opens
 * and closes itself. Failures are caught in every method, and Insert and Clear return -2 for them.
 */
using System;
using System.Collections.Generic;
using System.Text;

using System.Data.SQLite;

using LogMgr; 


namespace dBAccess
{
    public class SqliteHWODDMgr : IHWODDMgr
    {
        /// <summary>
        /// MediaType has no declared type, which SQLite accepts. The other data columns are TEXT,
        /// and PBCID is the auto-filled rowid.
        /// </summary>
        protected const string strSQLCreateCommand =
                             @"CREATE TABLE IF NOT EXISTS ODDList ( PBCID INTEGER PRIMARY KEY , UUID TEXT NOT NULL , Name TEXT , SerialNumber TEXT , MediaType );";

        protected const string strSQLInsertCommand =
                              @"INSERT INTO ODDList ( UUID , Name , SerialNumber , MediaType ) VALUES ( @UUID , @Name , @SerialNumber , @MediaType );";

        protected const string strSQLQueryCommand =
                              @"SELECT UUID , Name , SerialNumber , MediaType FROM ODDList WHERE ( UUID = @UUID );";

        protected const string strSQLDeleteCommand =
                              @"DELETE FROM ODDList WHERE ( UUID = @UUID );";

        private string _strPath;
        /// <summary>
        /// Bound to every insert and used as the WHERE value in Gets and Clear.
        /// </summary>
        private string _strUUID;
        protected string strSQLConn =
            @"Data Source={0}\General.db;Version=3;Compress=True;UTF8Encoding=True;";

        public SqliteHWODDMgr(string strPath, string strUUID)
        {
            try
            {
                // The fields are stored first so that a failed table creation does not leave the
                // manager without its path or UUID.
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
        /// Returns how many drives were inserted, e.g. 1 for one drive and 0 for an empty list. It
        /// returns -2 on any exception, and earlier inserts remain.
        /// </summary>
        public int Insert(ref List<ODD> listComponent)
        {
            int ret = 0;
            try
            {
                SQLiteConnection cnn = new SQLiteConnection(string.Format(strSQLConn, _strPath));

                cnn.Open();

                foreach (ODD aODD in listComponent)
                {
                    // Commands are made per element from the one open connection.
                    SQLiteCommand insertSQL = cnn.CreateCommand();


                    insertSQL.CommandText = strSQLInsertCommand;
                    insertSQL.Parameters.AddWithValue("@UUID", _strUUID);
                    insertSQL.Parameters.AddWithValue("@Name", aODD.name);
                    insertSQL.Parameters.AddWithValue("@SerialNumber", aODD.serialNumber);
                    insertSQL.Parameters.AddWithValue("@MediaType", aODD.mediatype);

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
        /// Appends one ODD per matching row to the caller's list without clearing it; rows added
        /// before an exception stay in the list.
        /// </summary>
        public void Gets(ref List<ODD> listComponent)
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
                    ODD odd = new ODD();

                    odd.name =  myReader["Name"].ToString();

                    odd.serialNumber =  myReader["SerialNumber"].ToString();
                    odd.mediatype = myReader["MediaType"].ToString();

                    listComponent.Add(odd);
                }

                cnn.Close();
            }
            catch (Exception exception)
            {
                exception.ToString();
            }
        }

        /// <summary>
        /// Deletes the drives stored under this UUID and returns their count, 0 if none, or -2 on
        /// error.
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
