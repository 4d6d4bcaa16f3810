/*
 * Keeps the Intel AMT records (version, user name and password) stored under one UUID in the
 * IntelAMTList table of the shared General.db file. The constructor stores the directory and UUID
 * and creates the table if it is missing. Insert, Gets, UpdateVersion and Clear each open their
 * own connection, run one statement filtered or tagged by that UUID, and close it. Rows have no
 * key besides PBCID, so inserting twice duplicates them and UpdateVersion then changes every copy.
 * Errors are swallowed: Insert and Clear return -2, Gets and UpdateVersion report nothing.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace dBAccess
{
    public class SqliteIntelAMTMgr : IHWIntelAMTMgr
    {
        /// <summary>
        /// {0} receives the constructor's directory; the opened file is General.db inside it, so
        /// "amt" opens amt\General.db.
        /// </summary>
        protected string strSQLConn = "Data Source={0}\\General.db;Version=3;Compress=True;UTF8Encoding=True;";       
        /// <summary>
        /// UserName and Password are plain TEXT columns holding exactly the values Insert is given;
        /// PBCID is filled by SQLite because the insert leaves it out.
        /// </summary>
        protected const string strSQLCreateCommand = "CREATE TABLE IF NOT EXISTS IntelAMTList ( PBCID INTEGER PRIMARY KEY , UUID TEXT NOT NULL , Version TEXT , UserName TEXT , Password TEXT );";
        protected const string strSQLInsertCommand = "INSERT INTO IntelAMTList ( UUID , Version , UserName , Password ) VALUES ( @UUID , @Version , @UserName , @Password );";
        protected const string strSQLQueryCommand = "SELECT UUID , Version , UserName, Password FROM IntelAMTList WHERE ( UUID = @UUID );";
        protected const string strSQLDeleteCommand = "DELETE FROM IntelAMTList WHERE ( UUID = @UUID );";
        /// <summary>
        /// Has no other filter than UUID, so it rewrites Version on every row for this UUID.
        /// </summary>
        protected const string strSQLModifyVersionCommand = "UPDATE IntelAMTList SET Version = @Version WHERE UUID = @UUID;";

        private string _strPath  = null;
        private string _strUUID = null;

        /// <summary>
        /// If the connection or table creation throws, the exception is dropped and the instance
        /// still exists; its later calls then fail the same way.
        /// </summary>
        public SqliteIntelAMTMgr(string strPath, string strUUID)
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
        /// Adds one row per INTELAMT and returns the total, e.g. 1 for a one-item list and 0 for an
        /// empty one. Any exception, a null list included, gives -2; rows already written stay.
        /// </summary>
        public int Insert(ref List<INTELAMT> listComponent)
        {
            int iRet = 0;
            try
            {
                System.Data.SQLite.SQLiteConnection cnnsqlite = new System.Data.SQLite.SQLiteConnection(string.Format(this.strSQLConn, this._strPath));
                cnnsqlite.Open();
                System.Data.SQLite.SQLiteCommand cmd;

                foreach (INTELAMT intelAMT in listComponent)
                {
                    cmd = cnnsqlite.CreateCommand();
                    cmd.CommandText = strSQLInsertCommand;
                    // The UUID falls back to an empty string when null, as in every other
                    // statement here, so reads and deletes still match.
                    cmd.Parameters.AddWithValue("@UUID", _strUUID ?? string.Empty);
                    cmd.Parameters.AddWithValue("@Version", intelAMT.Version);
                    cmd.Parameters.AddWithValue("@UserName", intelAMT.UserName);
                    cmd.Parameters.AddWithValue("@Password", intelAMT.Password);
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
        /// Appends to the caller's list; the selected UUID column is not copied into the objects.
        /// Errors end the read silently with the entries added so far.
        /// </summary>
        public void Gets(ref List<INTELAMT> listComponent)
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
                    INTELAMT intelAMT = new INTELAMT();
                    // A NULL column reads as DBNull, and its ToString gives an empty string, so
                    // Version, UserName and Password are never null.
                    intelAMT.Version = DataReader["Version"].ToString();
                    intelAMT.UserName = DataReader["UserName"].ToString();
                    intelAMT.Password = DataReader["Password"].ToString();
                    listComponent.Add(intelAMT);
                }
                cnnsqlite.Close();
            }
            catch (Exception ex)
            {
                ex.ToString();
            }
        }

        /// <summary>
        /// Sets the same version on all rows of this UUID; with no rows nothing changes. A null
        /// version is stored as an empty string. It returns nothing, and any exception is
        /// discarded, so callers cannot tell whether the update happened.
        /// </summary>
        public void UpdateVersion(string strVersion)
        {
            try
            {
                System.Data.SQLite.SQLiteConnection cnnsqlite = new System.Data.SQLite.SQLiteConnection(string.Format(this.strSQLConn, this._strPath));
                cnnsqlite.Open();
                System.Data.SQLite.SQLiteCommand cmd = cnnsqlite.CreateCommand();
                cmd.CommandText = strSQLModifyVersionCommand;
                cmd.Parameters.AddWithValue("@Version", strVersion ?? string.Empty);
                cmd.Parameters.AddWithValue("@UUID", _strUUID ?? string.Empty);
                cmd.ExecuteNonQuery();
                cnnsqlite.Close();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns how many of this UUID's rows were deleted, 0 when there were none, or -2 when
        /// the delete threw.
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
