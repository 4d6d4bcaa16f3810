/*
 * Stores group names in the GroupList table of a SQLite file named General.db, inside the
 * directory passed to the constructor. The constructor creates the table if it is missing. Every
 * later method opens its own connection from the stored path, runs one formatted SQL statement (or
 * one per list item), and closes the connection. Names are spliced into the SQL text with each
 * single quote doubled, so they stay inside the quoted literal. Each method catches its own
 * failures: Insert reports them as -2, IsExist as false, and the other methods just return.
 */
using System;
using System.Data.SQLite;
using System.Collections.Generic;

namespace dBAccess
{
    public class SqliteGroupListMgr : IGroupListMgr
    {
        /// <summary>
        /// Directory that holds General.db; set once in the constructor and read by every method to
        /// build the connection string.
        /// </summary>
        private string _strPath;
        /// <summary>
        /// {0} is replaced by the directory path, so a path of C:\Data opens C:\Data\General.db;
        /// SqliteGroupMappingMgr uses the same file for its own table.
        /// </summary>
        protected readonly string strSQLConn = "Data Source={0}\\General.db;Version=3;Compress=True;UTF8Encoding=True;";
        /// <summary>
        /// PCBID is an INTEGER PRIMARY KEY, so SQLite assigns it when Insert leaves it out;
        /// GroupName has no unique constraint, so the same name can be stored more than once.
        /// </summary>
        protected readonly string strSQLCreateCommand = "CREATE TABLE IF NOT EXISTS GroupList ( PCBID INTEGER PRIMARY KEY , GroupName TEXT );";
        /// <summary>
        /// The name sits inside single quotes, which is why every caller of this template doubles
        /// the quotes in the name first.
        /// </summary>
        protected readonly string strSQLInsertCommand = "INSERT INTO GroupList ( GroupName ) VALUES ( '{0}' );";

        protected readonly string strSQLQueryCommand = "SELECT GroupName FROM GroupList;";
        /// <summary>
        /// Any returned row means the name exists; IsExist only counts the rows and does not use
        /// the column values.
        /// </summary>
        protected readonly string strSQLIsExistCommand = "SELECT GroupName FROM GroupList WHERE ( GroupName = '{0}' );";

        /// <summary>
        /// Removes every row with the matching name, so duplicates are deleted together.
        /// </summary>
        protected readonly string strSQLDeleteCommand = "DELETE FROM GroupList WHERE ( GroupName = '{0}' );";

        protected readonly string strSQLClearCommand = "DELETE FROM GroupList;";

        /// <summary>
        /// {0} is the new name and {1} the old one; every row that has the old name is changed.
        /// </summary>
        protected readonly string strSQLReNameCommand = "UPDATE GroupList SET GroupName = '{0}' WHERE GroupName = '{1}';";

        /// <summary>
        /// Creating the table here lets the other methods assume it exists; if this step throws,
        /// the exception is dropped, the object is still built, and later calls fail and return
        /// their failure values.
        /// </summary>
        public SqliteGroupListMgr(string strPath)
        {
            try
            {
                _strPath = strPath;
                SQLiteConnection sqliteConn = new SQLiteConnection(string.Format(strSQLConn,_strPath));
                sqliteConn.Open();
                SQLiteCommand sqliteCmd = sqliteConn.CreateCommand();
                sqliteCmd.CommandText = strSQLCreateCommand;
                sqliteCmd.ExecuteNonQuery();
                sqliteConn.Close();
            }
            catch (System.Exception e)
            {
                e.ToString();
            }
        }
        /// <summary>
        /// Returns the number of rows affected, 1 on success, or -2 if anything throws, including a
        /// null name, because Replace is called on it.
        /// </summary>
        public int Insert(string strGroupName)
        {
            int iRet = 0;
            try
            {
                // Doubling quotes keeps the name inside the SQL literal: Bob's becomes Bob''s in
                // the statement and is stored as Bob's.
                strGroupName = strGroupName.Replace("'", "''");
                SQLiteConnection sqliteConn = new SQLiteConnection(string.Format(strSQLConn, _strPath));
                sqliteConn.Open();
                SQLiteCommand sqliteCmd = sqliteConn.CreateCommand();
                sqliteCmd.CommandText = string.Format(strSQLInsertCommand, strGroupName);
                iRet = sqliteCmd.ExecuteNonQuery();
                sqliteConn.Close();
            }
            catch (System.Exception e)
            {
                iRet = -2;
                e.ToString();
            }
            return iRet;
        }

        /// <summary>
        /// One connection serves the whole list and iRet adds up each row count, so three names
        /// give 3. No transaction is opened, so if the second insert throws, the first row stays
        /// stored and the result is -2. The list is only read, despite being passed by ref.
        /// </summary>
        public int Insert(ref List<string> listGroupName)
        {
            int iRet = 0;
            try
            {
                SQLiteConnection sqliteConn = new SQLiteConnection(string.Format(strSQLConn, _strPath));
                sqliteConn.Open();
                SQLiteCommand sqliteCmd = sqliteConn.CreateCommand();

                foreach (string strGroupName in listGroupName)
                {
                    sqliteCmd.CommandText = string.Format(strSQLInsertCommand,strGroupName.Replace("'", "''"));
                    iRet += sqliteCmd.ExecuteNonQuery();
                }
                sqliteConn.Close();
            }
            catch (System.Exception e)
            {
                iRet = -2;
                e.ToString();
            }
            return iRet;
        }

        /// <summary>
        /// Deleting a name that is not stored affects no rows, and nothing reports this to the
        /// caller.
        /// </summary>
        public void Delete(string strGroupName)
        {
            try
            {
                strGroupName = strGroupName.Replace("'", "''");
                SQLiteConnection sqliteConn = new SQLiteConnection(string.Format(strSQLConn, _strPath));
                sqliteConn.Open();
                SQLiteCommand sqliteCmd = sqliteConn.CreateCommand();
                sqliteCmd.CommandText = string.Format(strSQLDeleteCommand, strGroupName);
                sqliteCmd.ExecuteNonQuery();
                sqliteConn.Close();
            }
            catch (System.Exception e)
            {
                e.ToString();
            }
        }

        /// <summary>
        /// Doubles the quotes in each item as the single Delete does, using one shared connection;
        /// a failure part way through leaves the earlier deletions in place.
        /// </summary>
        public void Delete(ref List<string> listGroupList)
        {
            try
            {
                SQLiteConnection sqliteConn = new SQLiteConnection(string.Format(strSQLConn, _strPath));
                sqliteConn.Open();
                SQLiteCommand sqliteCmd = sqliteConn.CreateCommand();
                foreach (string strGroupName in listGroupList)
                {
                    sqliteCmd.CommandText = string.Format(strSQLDeleteCommand, strGroupName.Replace("'","''"));
                    sqliteCmd.ExecuteNonQuery();
                }
                sqliteConn.Close();
            }
            catch (System.Exception e)
            {
                e.ToString();
            }
        }

        /// <summary>
        /// Removes all rows; the table itself stays.
        /// </summary>
        public void Clear()
        {
            try
            {
                SQLiteConnection sqliteConn = new SQLiteConnection(string.Format(strSQLConn, _strPath));
                sqliteConn.Open();
                SQLiteCommand sqliteCmd = sqliteConn.CreateCommand();
                sqliteCmd.CommandText = strSQLClearCommand;
                sqliteCmd.ExecuteNonQuery();
                sqliteConn.Close();
            }
            catch (System.Exception e)
            {
                e.ToString();
            }
        }

        /// <summary>
        /// Appends the names to the caller's list without clearing it, in the order SQLite returns
        /// them; calling twice with the same list yields each name twice.
        /// </summary>
        public void Gets(ref List<string> listGroupList)
        {
            try
            {
                SQLiteConnection sqliteConn = new SQLiteConnection(string.Format(strSQLConn, _strPath));
                sqliteConn.Open();
                SQLiteCommand sqliteCmd = sqliteConn.CreateCommand();
                sqliteCmd.CommandText = strSQLQueryCommand;
                SQLiteDataReader sqliteReader = sqliteCmd.ExecuteReader();
                while (sqliteReader.Read())
                {
                    string strName = sqliteReader["GroupName"].ToString();
                    listGroupList.Add(strName);
                }
                sqliteConn.Close();
            }
            catch (System.Exception e)
            {
                e.ToString();
            }
        }

        /// <summary>
        /// Returns true when at least one row matches exactly. It returns false both when no row
        /// matches and when the query throws (for example on a null name), so the caller sees the
        /// two cases the same way.
        /// </summary>
        public bool IsExist(string strGroupName)
        {
            bool bret = false;
            try
            {
                strGroupName = strGroupName.Replace("'", "''");
                List<string> listGroupnames = new List<string>();
                SQLiteConnection sqliteConn = new SQLiteConnection(string.Format(strSQLConn, _strPath));
                sqliteConn.Open();
                SQLiteCommand sqliteCmd = sqliteConn.CreateCommand();
                sqliteCmd.CommandText = string.Format(strSQLIsExistCommand,strGroupName);
                SQLiteDataReader sqliteReader = sqliteCmd.ExecuteReader();
                while (sqliteReader.Read())
                {
                    string strName = sqliteReader["GroupName"].ToString();
                    listGroupnames.Add(strName);
                }
                if (listGroupnames.Count > 0)
                {
                    bret = true;
                }
                sqliteConn.Close();
            }
            catch (System.Exception e)
            {
                e.ToString();
            }
            return bret;
        }

        /// <summary>
        /// Changes only the GroupList rows; the GroupMapping rows that refer to the old name are
        /// updated separately by SqliteGroupMappingMgr.ReNameGroup. Both names are quote-doubled
        /// and then formatted in, new first and old second.
        /// </summary>
        public void RenameGroup(string strOldGroupName, string strNewGroupName)
        {
             try
            {
                 strOldGroupName = strOldGroupName.Replace("'", "''");
                 strNewGroupName = strNewGroupName.Replace("'", "''");
                SQLiteConnection sqliteConn = new SQLiteConnection(string.Format(strSQLConn, _strPath));
                sqliteConn.Open();
                SQLiteCommand sqliteCmd = sqliteConn.CreateCommand();
                sqliteCmd.CommandText = string.Format(strSQLReNameCommand,strNewGroupName,strOldGroupName);
                sqliteCmd.ExecuteNonQuery();
                sqliteConn.Close();
            }
            catch (System.Exception e)
            {
                e.ToString();
            }
        }

    }
}
