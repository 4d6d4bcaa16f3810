/*
 * Persists the hotfix entries recorded under one UUID in the hotfixList table of the shared
 * General.db file. The constructor keeps the directory and UUID and makes sure the table exists.
 * Insert writes one row per Hotfix, GetHotFixes rebuilds Hotfix objects from the rows for that
 * UUID, and Clear deletes them; each opens and closes its own connection. Only PBCID is unique, so
 * a second Insert of the same list duplicates its rows unless Clear ran first. Errors are
 * swallowed, leaving -2 as the only signal from Insert and Clear.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace dBAccess
{
    public class SqliteHotfix : IHotfix
    {
        /// <summary>
        /// {0} is the constructor's directory, and the file opened is General.db inside it: "db"
        /// opens db\General.db.
        /// </summary>
        protected string strSQLConn = "Data Source={0}\\General.db;Version=3;Compress=True;UTF8Encoding=True;";       
        /// <summary>
        /// HostfixID is NOT NULL, which is why Insert swaps a null id for an empty string; PBCID is
        /// assigned by SQLite because the insert leaves it out.
        /// </summary>
        protected const string strSQLCreateCommand = "CREATE TABLE IF NOT EXISTS hotfixList ( PBCID INTEGER PRIMARY KEY , UUID TEXT NOT NULL , HostfixID TEXT NOT NULL , Description TEXT , Date TEXT , Publisher TEXT);";
        protected const string strSQLInsertCommand = "INSERT INTO hotfixList ( UUID , HostfixID , Description, Date , Publisher ) VALUES ( @UUID , @HostfixID , @Description , @Date , @Publisher );";
        protected const string strSQLQueryCommand = "SELECT HostfixID , Description , Date , Publisher FROM hotfixList WHERE (UUID = @UUID);";
        protected const string strSQLDeleteCommand = "DELETE FROM hotfixList WHERE ( UUID = @UUID );";

        private string _strPath  = null;
        private string _strUUID = null;

        /// <summary>
        /// A failure to open the file or create the table is swallowed, so the object still exists
        /// and later calls fail the same way.
        /// </summary>
        public SqliteHotfix(string strPath, string strUUID)
        {
            try
            {
                _strUUID = strUUID;
                _strPath = strPath;
                // The format string has only a {0} placeholder, so the UUID argument here leaves
                // the connection string unchanged.
                System.Data.SQLite.SQLiteConnection cnnsqlite = new System.Data.SQLite.SQLiteConnection(string.Format(strSQLConn, _strPath, _strUUID));
                cnnsqlite.Open();
                System.Data.SQLite.SQLiteCommand cmd = cnnsqlite.CreateCommand();
                // The create statement contains no placeholders, so formatting returns its text as
                // is.
                cmd.CommandText = string.Format(strSQLCreateCommand);
                cmd.ExecuteNonQuery();
                cnnsqlite.Close();
            }
            catch (Exception ex)
            {
                ex.ToString();
            }
        }

        /// <summary>
        /// Returns the number of rows inserted, one per hotfix: three hotfixes give 3, an empty
        /// list gives 0. Any exception, including a null list, yields -2; rows inserted before it
        /// are kept since no transaction is used.
        /// </summary>
        public int Insert(ref List<Hotfix> hotfixList)
        {
            int iRet = 0;
            try
            {
                System.Data.SQLite.SQLiteConnection cnnsqlite = new System.Data.SQLite.SQLiteConnection(string.Format(this.strSQLConn, this._strPath));
                cnnsqlite.Open();
                System.Data.SQLite.SQLiteCommand cmd;
                foreach (Hotfix hotfix in hotfixList)
                {
                    cmd = cnnsqlite.CreateCommand();
                    cmd.CommandText = strSQLInsertCommand;
                    cmd.Parameters.AddWithValue("@UUID", _strUUID ?? string.Empty);
                    // Without this substitution a null id would break the NOT NULL rule on
                    // HostfixID and end the whole call with -2.
                    cmd.Parameters.AddWithValue("@HostfixID", hotfix.id ?? string.Empty);
                    cmd.Parameters.AddWithValue("@Description", hotfix.description);
                    cmd.Parameters.AddWithValue("@Date", hotfix.date);
                    cmd.Parameters.AddWithValue("@Publisher", hotfix.publisher);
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
        /// Appends to listHotfix rather than replacing it. An exception stops reading silently,
        /// keeping the entries added so far.
        /// </summary>
        public void GetHotFixes(ref List<Hotfix> listHotfix)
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
                    Hotfix hotfix = new Hotfix();
                    // NULL columns come back as DBNull, whose ToString is an empty string, so
                    // every field of the rebuilt Hotfix is a non-null string.
                    hotfix.id = DataReader["HostfixID"].ToString();
                    hotfix.description = DataReader["Description"].ToString();
                    hotfix.date = DataReader["Date"].ToString();
                    hotfix.publisher = DataReader["Publisher"].ToString();
                    listHotfix.Add(hotfix);
                }
                cnnsqlite.Close();
            }
            catch (Exception ex)
            {
                ex.ToString();
            }
        }

        /// <summary>
        /// Returns the number of rows deleted for this UUID, 0 if none existed, or -2 on failure.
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
