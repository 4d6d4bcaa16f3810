/*
 * Keeps hard-disk details (caption, serial number, size and interface type) for one UUID in the
 * HDDList table of General.db under a given folder. Construction creates the table if needed.
 * Afterwards Insert writes a list, Gets reads it back and Clear deletes it, each over its own
 * short-lived connection. All four values are stored and returned as text, so size is not
 * converted to a number anywhere here. A failure in any method is caught there, and Insert and
 * Clear signal it with -2.
 */
using System;
using System.Collections.Generic;
using System.Text;

using System.Data.SQLite;

using LogMgr; 

namespace dBAccess
{
    public class SqliteHWHDDMgr : IHWHDDMgr
    {          
        protected const string strSQLCreateCommand =
                     @"CREATE TABLE IF NOT EXISTS HDDList ( PBCID INTEGER PRIMARY KEY , UUID TEXT NOT NULL , Caption TEXT , SerialNumber TEXT , Size TEXT , InterfaceType TEXT );";

        protected const string strSQLInsertCommand =
                              @"INSERT INTO HDDList ( UUID , Caption , SerialNumber , Size , InterfaceType  ) VALUES ( @UUID , @Caption , @SerialNumber , @Size , @InterfaceType );";

        protected const string strSQLQueryCommand =
                              @"SELECT UUID , Caption , SerialNumber , Size , InterfaceType FROM HDDList WHERE ( UUID = @UUID );";

        protected const string strSQLDeleteCommand =
                              @"DELETE FROM HDDList WHERE ( UUID = @UUID );";

        private string _strPath;
        /// <summary>
        /// Every inserted row is tagged with this value, and Gets and Clear match only rows
        /// carrying it.
        /// </summary>
        private string _strUUID;
        protected string strSQLConn =
            @"Data Source={0}\General.db;Version=3;Compress=True;UTF8Encoding=True;";

        public SqliteHWHDDMgr(string strPath, string strUUID)
        {
            try
            {
                // Assigned before the database is opened, so if table creation throws, the other
                // methods still know the path and UUID.
                _strUUID = strUUID;
                _strPath = strPath;

                SQLiteConnection cnn = new SQLiteConnection(string.Format(strSQLConn, _strPath));

                cnn.Open();

                SQLiteCommand cmd = cnn.CreateCommand();

                // IF NOT EXISTS leaves an existing table and its rows as they are when a second
                // manager is built.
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
        /// Gives the count of inserted rows, e.g. two disks give 2. On any exception -2 replaces
        /// that count, though disks inserted before it stay stored.
        /// </summary>
        public int Insert(ref List<HDD> listComponent)
        {
            int ret = 0;
            try
            {
                SQLiteConnection cnn = new SQLiteConnection(string.Format(strSQLConn, _strPath));

                cnn.Open();

                foreach (HDD aHDD in listComponent)
                {
                    SQLiteCommand insertSQL = cnn.CreateCommand();

                    insertSQL.CommandText = strSQLInsertCommand;
                    // The UUID comes from the manager, never from the HDD element.
                    insertSQL.Parameters.AddWithValue("@UUID", _strUUID);
                    insertSQL.Parameters.AddWithValue("@Caption", aHDD.caption);
                    insertSQL.Parameters.AddWithValue("@SerialNumber", aHDD.serialNumber);
                    insertSQL.Parameters.AddWithValue("@Size", aHDD.size);
                    insertSQL.Parameters.AddWithValue("@InterfaceType", aHDD.interfacetype);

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
        /// Appends to the list rather than replacing it, and each row's four text columns map onto
        /// a new HDD.
        /// </summary>
        public void Gets(ref List<HDD> listComponent)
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
                    HDD hdd = new HDD();

                    hdd.caption = myReader["Caption"].ToString();
                    hdd.serialNumber = myReader["SerialNumber"].ToString();
                    hdd.size = myReader["Size"].ToString();
                    hdd.interfacetype = myReader["InterfaceType"].ToString();

                    listComponent.Add(hdd);
                }

                cnn.Close();
            }
            catch (Exception exception)
            {
                exception.ToString();
            }
        }

        /// <summary>
        /// Returns the rows deleted for this UUID, 0 when there were none, or -2 on error.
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
