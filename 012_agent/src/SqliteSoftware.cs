/*
 * Stores the installed-software entries recorded under one UUID in the softwareList table of the
 * shared General.db file. The constructor keeps the directory and UUID and creates the table if
 * absent. Insert writes one row per Software, GetSoftwares rebuilds Software objects from the rows
 * matching the UUID, and Clear removes them; each opens and closes its own connection. Only PBCID
 * is unique, so inserting the same list twice stores every entry twice unless Clear ran in
 * between. Errors are swallowed, so -2 from Insert or Clear is the only trace of a failure.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace dBAccess
{
    public class SqliteSoftware : ISoftware
    {
        /// <summary>
        /// {0} is filled with the directory passed in, and General.db inside it is opened: "store"
        /// gives store\General.db.
        /// </summary>
        protected string strSQLConn = "Data Source={0}\\General.db;Version=3;Compress=True;UTF8Encoding=True;";       
        /// <summary>
        /// Name is NOT NULL, matching Insert's substitution of an empty string for a null name;
        /// PBCID is assigned by SQLite since the insert omits it.
        /// </summary>
        protected const string strSQLCreateCommand = "CREATE TABLE IF NOT EXISTS softwareList ( PBCID INTEGER PRIMARY KEY , UUID TEXT NOT NULL , Name TEXT NOT NULL , Publisher TEXT , Version TEXT , Date TEXT);";
        protected const string strSQLInsertCommand = "INSERT INTO softwareList ( UUID , Name , Publisher , Version , Date ) VALUES ( @UUID , @Name , @Publisher , @Version , @Date );";
        protected const string strSQLQueryCommand = "SELECT Name , Publisher , Version , Date FROM softwareList WHERE ( UUID = @UUID );";
        protected const string strSQLDeleteCommand = "DELETE FROM softwareList WHERE ( UUID = @UUID );";

        private string _strPath  = null;
        private string _strUUID = null;

        /// <summary>
        /// Exceptions from opening or creating the table are swallowed; the object is built anyway
        /// and later calls meet the same failure.
        /// </summary>
        public SqliteSoftware(string strPath, string strUUID)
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
        /// Returns the rows inserted, one per Software, so five entries give 5 and an empty list
        /// gives 0. Any exception, a null list included, makes it -2, and rows written before it
        /// are not rolled back.
        /// </summary>
        public int Insert(ref List<Software> listSoftware)
        {
            int iRet = 0;
            try
            {
                System.Data.SQLite.SQLiteConnection cnnsqlite = new System.Data.SQLite.SQLiteConnection(string.Format(this.strSQLConn, this._strPath));
                cnnsqlite.Open();
                System.Data.SQLite.SQLiteCommand cmd;
                foreach (Software software in listSoftware)
                {
                    cmd = cnnsqlite.CreateCommand();
                    cmd.CommandText = strSQLInsertCommand;
                    cmd.Parameters.AddWithValue("@UUID", _strUUID ?? string.Empty);
                    // A null name would break the NOT NULL rule on Name and abort the remaining
                    // inserts with -2, so it is written as an empty string.
                    cmd.Parameters.AddWithValue("@Name", software.name ?? string.Empty);
                    cmd.Parameters.AddWithValue("@Publisher", software.publisher);
                    cmd.Parameters.AddWithValue("@Version", software.version);
                    cmd.Parameters.AddWithValue("@Date", software.date);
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
        /// Appends to listSoftware without clearing it. On error, reading stops silently, keeping
        /// the entries already added.
        /// </summary>
        public void GetSoftwares(ref List<Software> listSoftware)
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
                    Software software = new Software();
                    // NULL columns come back as DBNull, whose ToString is an empty string, so each
                    // rebuilt Software has non-null fields.
                    software.name = DataReader["Name"].ToString();
                    software.publisher = DataReader["Publisher"].ToString();
                    software.version = DataReader["Version"].ToString();
                    software.date = DataReader["Date"].ToString();
                    listSoftware.Add(software);
                }
                cnnsqlite.Close();
            }
            catch (Exception ex)
            {
                ex.ToString();
            }
        }

        /// <summary>
        /// Returns the number of rows removed for this UUID, 0 if none, or -2 on failure.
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
