/*
 * Keeps the assignment of agents to groups in the GroupMapping table of the same General.db used
 * by SqliteGroupListMgr, with one row per agent UUID holding the name of its group. The
 * constructor creates the table if it is missing. Each method then opens a fresh connection from
 * the stored directory, runs one SQL statement built by string.Format (one per item for the list
 * overloads), and closes the connection. Values are escaped by doubling single quotes, and a null
 * UUID is treated as an empty string. Groups are referred to only by their name text, so renaming
 * or deleting a group here and in GroupList takes a separate call on each manager.
 */
using System;
using System.Data.SQLite;
using System.Collections.Generic;

namespace dBAccess
{
    public class SqliteGroupMappingMgr : IGroupMappingMgr
    {
        /// <summary>
        /// Directory that holds General.db; set in the constructor and read by every method.
        /// </summary>
        private string _strPath;
        /// <summary>
        /// {0} is the directory, so C:\Data gives C:\Data\General.db, the same file that holds
        /// GroupList.
        /// </summary>
        protected readonly string strSQLConn = "Data Source={0}\\General.db;Version=3;Compress=True;UTF8Encoding=True;";

        /// <summary>
        /// UUID is the primary key, so each agent maps to at most one group and a second Insert for
        /// the same UUID fails; GroupName is free text, and no link to GroupList is enforced.
        /// </summary>
        protected readonly string strSQLCreateCommand = "CREATE TABLE IF NOT EXISTS GroupMapping ( UUID TEXT PRIMARY KEY , GroupName TEXT );";

        /// <summary>
        /// Both values sit inside quoted literals, so both are escaped before formatting.
        /// </summary>
        protected readonly string strSQLInsertCommand = "INSERT INTO GroupMapping ( UUID , GroupName ) VALUES ( '{0}' , '{1}' );";

        protected readonly string strSQLQueryCommand = "SELECT UUID , GroupName FROM GroupMapping;";
        /// <summary>
        /// Reads only the UUID column, for the Gets overload that fills a string list.
        /// </summary>
        protected readonly string strSQLQueryUUIDCommand = "SELECT UUID  FROM GroupMapping;";
        /// <summary>
        /// Matches on the primary key, so at most one row comes back.
        /// </summary>
        protected readonly string strSQLGetMappingCommand = "SELECT GroupName FROM GroupMapping WHERE ( UUID = '{0}' );";

        protected readonly string strSQLDeleteCommand = "DELETE FROM GroupMapping WHERE ( UUID = '{0}' );";

        protected readonly string strSQLClearCommand = "DELETE FROM GroupMapping;";

        /// <summary>
        /// Moves every agent of the old group to the new name; {0} is the new name and {1} the old
        /// one.
        /// </summary>
        protected readonly string strSQLReNameGroupCommand = "UPDATE GroupMapping SET GroupName = '{0}' WHERE GroupName = '{1}';";
        /// <summary>
        /// {0} is the target group and {1} the agent UUID.
        /// </summary>
        protected readonly string strSQLMoveToGroupCommand = "UPDATE GroupMapping SET GroupName = '{0}' WHERE UUID = '{1}';";
        /// <summary>
        /// Removes the mappings of every agent in that group; the group's row in GroupList is not
        /// touched.
        /// </summary>
        protected readonly string strSQLDeleteGroupCommand = "DELETE FROM GroupMapping WHERE (GroupName = '{0}' );";
        /// <summary>
        /// GroupName is selected as well, but GetUUIDByGroup reads only the UUID column.
        /// </summary>
        protected readonly string strSQLGetGroupUUIDCommand = "SELECT UUID , GroupName FROM GroupMapping WHERE (GroupName = '{0}' );";

        /// <summary>
        /// Creates the table as the list manager does; if this step throws, the exception is
        /// dropped, the object is still built, and later calls fail and return their failure
        /// values.
        /// </summary>
        public SqliteGroupMappingMgr(string strPath)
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
        /// Returns 1 when the row is added, or -2 on any exception, such as a UUID that is already
        /// present or a null GroupName.
        /// </summary>
        public int Insert(GroupMapping groupmapping)
        {
            int iRet = 0;
            try
            {
                // The escaped name is written back into the caller's object. After the call, that
                // object's GroupName reads Bob''s where it read Bob's, while the database holds
                // Bob's.
                groupmapping.GroupName = groupmapping.GroupName.Replace("'", "''");
                SQLiteConnection sqliteConn = new SQLiteConnection(string.Format(strSQLConn, _strPath));
                sqliteConn.Open();
                SQLiteCommand sqliteCmd = sqliteConn.CreateCommand();
                // A null AgentUUID becomes an empty string, so one agent without a UUID can be
                // stored under the empty key, and a second such insert fails on the primary key.
                sqliteCmd.CommandText = string.Format(strSQLInsertCommand, (groupmapping.AgentUUID ?? string.Empty).Replace("'", "''"), groupmapping.GroupName);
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
        /// Adds up the rows inserted over one connection, so two new UUIDs give 2. Items are
        /// handled in list order. When one throws, the loop stops and the result is -2; earlier
        /// rows stay because no transaction is opened, and later items are not tried. Each handled
        /// item's GroupName is rewritten with doubled quotes, as in the single Insert.
        /// </summary>
        public int Insert(ref List<GroupMapping> listGroupmapping)
        {
            int iRet = 0;
            try
            {
                SQLiteConnection sqliteConn = new SQLiteConnection(string.Format(strSQLConn, _strPath));
                sqliteConn.Open();
                SQLiteCommand sqliteCmd = sqliteConn.CreateCommand();

                foreach (GroupMapping groupmapping in listGroupmapping)
                {
                    groupmapping.GroupName = groupmapping.GroupName.Replace("'", "''");
                    sqliteCmd.CommandText = string.Format(strSQLInsertCommand, (groupmapping.AgentUUID ?? string.Empty).Replace("'", "''"), groupmapping.GroupName);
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
        /// Removes the one row keyed by the UUID; a null UUID deletes the empty-key row, if there
        /// is one.
        /// </summary>
        public void Delete(string strAgentUUID)
        {
            try
            {
                SQLiteConnection sqliteConn = new SQLiteConnection(string.Format(strSQLConn, _strPath));
                sqliteConn.Open();
                SQLiteCommand sqliteCmd = sqliteConn.CreateCommand();
                sqliteCmd.CommandText = string.Format(strSQLDeleteCommand, (strAgentUUID ?? string.Empty).Replace("'", "''"));
                sqliteCmd.ExecuteNonQuery();
                sqliteConn.Close();
            }
            catch (System.Exception e)
            {
                e.ToString();
            }
        }

        /// <summary>
        /// Deletes each listed UUID over one shared connection; a failure part way through leaves
        /// the earlier deletions in place.
        /// </summary>
        public void Delete(ref List<string> listAgentUUID)
        {
            try
            {
                SQLiteConnection sqliteConn = new SQLiteConnection(string.Format(strSQLConn, _strPath));
                sqliteConn.Open();
                SQLiteCommand sqliteCmd = sqliteConn.CreateCommand();
                foreach (string AgentUUID in listAgentUUID)
                {
                    sqliteCmd.CommandText = string.Format(strSQLDeleteCommand, (AgentUUID ?? string.Empty).Replace("'", "''"));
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
        /// Removes all mappings; the GroupList table is not touched.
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
        /// Appends one new GroupMapping per row to the caller's list without clearing it, built
        /// from the UUID and GroupName columns as text.
        /// </summary>
        public void Gets(ref List<GroupMapping>  listgroupmapping)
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
                    GroupMapping groupmapping = new GroupMapping(sqliteReader["UUID"].ToString(),
                                                                                          sqliteReader["GroupName"].ToString());
                    listgroupmapping.Add(groupmapping);

                }
                sqliteConn.Close();
            }
            catch (System.Exception e)
            {
                e.ToString();
            }
        }

        /// <summary>
        /// Works like the other Gets but collects only the UUIDs; entries already in the list are
        /// kept.
        /// </summary>
        public void Gets(ref List<string> listAgentUUID)
        {
            try
            {
                SQLiteConnection sqliteConn = new SQLiteConnection(string.Format(strSQLConn, _strPath));
                sqliteConn.Open();
                SQLiteCommand sqliteCmd = sqliteConn.CreateCommand();
                sqliteCmd.CommandText = strSQLQueryUUIDCommand;
                SQLiteDataReader sqliteReader = sqliteCmd.ExecuteReader();
                while (sqliteReader.Read())
                {
                    listAgentUUID.Add(sqliteReader["UUID"].ToString());
                }
                sqliteConn.Close();
            }
            catch (System.Exception e)
            {
                e.ToString();
            }
        }

        /// <summary>
        /// Looks up the group of groupmapping.AgentUUID and writes it into that object's GroupName.
        /// Returns true when a row is found. When no row is found or the query throws, GroupName
        /// keeps its earlier value and the result is false. Because UUID is the key, the loop body
        /// runs at most once.
        /// </summary>
        public bool GetMapping(ref GroupMapping groupmapping)
        {
            bool bret = false;
            try
            {

                SQLiteConnection sqliteConn = new SQLiteConnection(string.Format(strSQLConn, _strPath));
                sqliteConn.Open();
                SQLiteCommand sqliteCmd = sqliteConn.CreateCommand();
                sqliteCmd.CommandText = string.Format(strSQLGetMappingCommand, (groupmapping.AgentUUID ?? string.Empty).Replace("'", "''"));
                SQLiteDataReader sqliteReader = sqliteCmd.ExecuteReader();
                while (sqliteReader.Read())
                {                 
                    groupmapping.GroupName = sqliteReader["GroupName"].ToString();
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
        /// Changes only the GroupMapping rows; the GroupList entry is renamed through
        /// SqliteGroupListMgr.RenameGroup. A null old or new name throws inside the try, and
        /// nothing is changed.
        /// </summary>
        public void ReNameGroup(string strOldGroupName, string strNewGroupName)
        {
            try
            {
                strOldGroupName = strOldGroupName.Replace("'", "''");
                strNewGroupName = strNewGroupName.Replace("'", "''");
                SQLiteConnection sqliteConn = new SQLiteConnection(string.Format(strSQLConn, _strPath));
                sqliteConn.Open();
                SQLiteCommand sqliteCmd = sqliteConn.CreateCommand();
                sqliteCmd.CommandText = string.Format(strSQLReNameGroupCommand, strNewGroupName,strOldGroupName);
                sqliteCmd.ExecuteNonQuery();
                sqliteConn.Close();
            }
            catch (System.Exception e)
            {
                e.ToString();
            }
        }

        /// <summary>
        /// Sets the group of one agent. A UUID with no row changes nothing and nothing reports
        /// this, so unlike Insert this never creates a mapping.
        /// </summary>
        public void MoveGroup(string strUUID,string strNewGroupName)
        {

            try
            {
                strNewGroupName = strNewGroupName.Replace("'", "''");
                SQLiteConnection sqliteConn = new SQLiteConnection(string.Format(strSQLConn, _strPath));
                sqliteConn.Open();
                SQLiteCommand sqliteCmd = sqliteConn.CreateCommand();
                sqliteCmd.CommandText = string.Format(strSQLMoveToGroupCommand, strNewGroupName,(strUUID ?? string.Empty).Replace("'", "''"));
                sqliteCmd.ExecuteNonQuery();
                sqliteConn.Close();
            }
            catch (System.Exception e)
            {
                e.ToString();
            }
        }

        /// <summary>
        /// Afterwards, GetMapping returns false for every agent that was in the group, because
        /// their rows are gone.
        /// </summary>
        public void DeleteGroup(string strGroupName)
        {
            try
            {
                strGroupName = strGroupName.Replace("'", "''");
                SQLiteConnection sqliteConn = new SQLiteConnection(string.Format(strSQLConn, _strPath));
                sqliteConn.Open();
                SQLiteCommand sqliteCmd = sqliteConn.CreateCommand();
                sqliteCmd.CommandText = string.Format(strSQLDeleteGroupCommand,strGroupName);
                sqliteCmd.ExecuteNonQuery();
                sqliteConn.Close();
            }
            catch (System.Exception e)
            {
                e.ToString();
            }
        }

        /// <summary>
        /// Appends the UUID of each agent mapped to the group to listUUID, keeping any existing
        /// entries; an unknown group adds nothing.
        /// </summary>
        public void GetUUIDByGroup(string strGroupName,ref List<string> listUUID)
        {
            try
            {
                strGroupName = strGroupName.Replace("'", "''");
                SQLiteConnection sqliteConn = new SQLiteConnection(string.Format(strSQLConn, _strPath));
                sqliteConn.Open();
                SQLiteCommand sqliteCmd = sqliteConn.CreateCommand();
                sqliteCmd.CommandText = string.Format(strSQLGetGroupUUIDCommand, strGroupName);
                SQLiteDataReader sqliteReader = sqliteCmd.ExecuteReader();
                while (sqliteReader.Read())
                {
                    listUUID.Add(sqliteReader["UUID"].ToString());
                }
                sqliteConn.Close();
            }
            catch (System.Exception e)
            {
                e.ToString();
            }
        }

    }
}
