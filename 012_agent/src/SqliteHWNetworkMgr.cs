/*
 * Records network adapters (name, MAC, manufacturer and type) for one UUID in the
 * NetworkAdapterList table of General.db under a given folder. A manager is bound to one folder
 * and one UUID at construction, which also creates the table if it is missing. Insert, Gets and
 * Clear then each open a connection, run a single parameterized statement or a loop of them, and
 * close it. Errors are caught inside each method: Gets just stops, and Insert and Clear return -2.
 */
using System;
using System.Collections.Generic;
using System.Text;

using System.Data.SQLite;

using LogMgr;


namespace dBAccess
{
    public class SqliteHWNetworkMgr : IHWNetworkMgr
    {
        /// <summary>
        /// Insert omits PBCID, so SQLite supplies it as the rowid; every row must be given a UUID.
        /// </summary>
        protected const string strSQLCreateCommand =
                     @"CREATE TABLE IF NOT EXISTS NetworkAdapterList ( PBCID INTEGER PRIMARY KEY , UUID TEXT NOT NULL , Name TEXT , MAC TEXT , Manufacturer TEXT , Type TEXT);";

        protected const string strSQLInsertCommand = 
                              @"INSERT INTO NetworkAdapterList ( UUID , Name , MAC , Manufacturer , Type ) VALUES ( @UUID , @Name , @MAC , @Manufacturer , @Type );";

        protected const string strSQLQueryCommand =
                      @"SELECT UUID , Name , MAC , Manufacturer , Type FROM NetworkAdapterList WHERE ( UUID = @UUID );";

        protected const string strSQLDeleteCommand =
                      @"DELETE FROM NetworkAdapterList WHERE ( UUID = @UUID );";

        private string _strPath;
        private string _strUUID;
        /// <summary>
        /// string.Format puts the folder into {0}, so a folder X makes the file X\General.db.
        /// </summary>
        protected string strSQLConn =
            @"Data Source={0}\General.db;Version=3;Compress=True;UTF8Encoding=True;";

        public SqliteHWNetworkMgr(string strPath, string strUUID)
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
        /// Adds one row per adapter and sums the counts that ExecuteNonQuery reports, so four
        /// adapters give 4. An exception anywhere yields -2, and the adapters inserted before it
        /// stay in the table.
        /// </summary>
        public int Insert(ref List<NETWORK> listComponent)
        {
            int ret = 0;
            try
            {
                SQLiteConnection cnn = new SQLiteConnection(string.Format(strSQLConn, _strPath));

                cnn.Open();

                foreach (NETWORK network in listComponent)
                {
                    SQLiteCommand insertSQL = cnn.CreateCommand();

                    insertSQL.CommandText = strSQLInsertCommand;
                    // Rows are keyed by the manager's UUID rather than by any field of the
                    // adapter.
                    insertSQL.Parameters.AddWithValue("@UUID", _strUUID);
                    insertSQL.Parameters.AddWithValue("@Name", network.name);
                    insertSQL.Parameters.AddWithValue("@MAC", network.mac);
                    insertSQL.Parameters.AddWithValue("@Manufacturer", network.manufacturer);
                    insertSQL.Parameters.AddWithValue("@Type", network.type);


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
        /// Each row becomes a new NETWORK appended to the list. The list is not emptied first, and
        /// it stops growing at the first exception.
        /// </summary>
        public void Gets(ref List<NETWORK> listComponent)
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
                    NETWORK network = new NETWORK();

                    network.name = myReader["Name"].ToString();
                    network.mac = myReader["MAC"].ToString();
                    network.manufacturer = myReader["Manufacturer"].ToString();
                    network.type = myReader["Type"].ToString();


                    listComponent.Add(network);
                }

                cnn.Close();
            }
            catch (Exception exception)
            {
                exception.ToString();
            }
        }

        /// <summary>
        /// Returns the rows removed for this UUID, 0 if none, or -2 on an exception; rows of other
        /// UUIDs stay.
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
