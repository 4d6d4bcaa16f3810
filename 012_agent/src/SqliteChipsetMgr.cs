/*
 * Keeps the chipset names recorded under one UUID in the ChipsetList table of the shared
 * General.db file. The constructor stores the directory and UUID and creates the table if absent.
 * Each of Insert, Gets and Clear then opens a fresh connection from the same string, runs one
 * statement scoped by the UUID, and closes it. Only the auto-assigned PBCID is unique, so
 * inserting a list twice leaves duplicates; replacing the stored list takes Clear before Insert.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace dBAccess
{
    public class SqliteChipsetMgr :IHWChipsetMgr
    {
        /// <summary>
        /// {0} takes the directory passed in; General.db inside it is the file opened, e.g. "agent"
        /// becomes agent\General.db.
        /// </summary>
        protected string strSQLConn = "Data Source={0}\\General.db;Version=3;Compress=True;UTF8Encoding=True;";       
        /// <summary>
        /// PBCID is not in the insert column list, so SQLite fills it in as the row id. Rows for
        /// every UUID share this one table.
        /// </summary>
        protected const string strSQLCreateCommand = "CREATE TABLE IF NOT EXISTS ChipsetList ( PBCID INTEGER PRIMARY KEY , UUID TEXT NOT NULL , Name TEXT );";
        protected const string strSQLInsertCommand = "INSERT INTO ChipsetList ( UUID , Name  ) VALUES ( @UUID , @Name );";
        protected const string strSQLQueryCommand = "SELECT UUID , Name FROM ChipsetList WHERE ( UUID = @UUID );";
        protected const string strSQLDeleteCommand = "DELETE FROM ChipsetList WHERE ( UUID = @UUID );";

        private string _strPath  = null;
        private string _strUUID = null;

        /// <summary>
        /// Failures while opening or creating the table are swallowed; the instance is still built
        /// and its later calls report the failure as -2 or an unchanged list.
        /// </summary>
        public SqliteChipsetMgr(string strPath, string strUUID)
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
        /// Sums the affected-row counts, one per chipset, so two chipsets return 2 and an empty
        /// list returns 0. An exception, including one from a null list, makes it return -2, while
        /// rows already written remain.
        /// </summary>
        public int Insert(ref List<CHIPSET> listComponent)
        {
            int iRet = 0;
            try
            {
                System.Data.SQLite.SQLiteConnection cnnsqlite = new System.Data.SQLite.SQLiteConnection(string.Format(this.strSQLConn, this._strPath));
                cnnsqlite.Open();
                System.Data.SQLite.SQLiteCommand cmd;
                foreach (CHIPSET chipset in listComponent)
                {
                    cmd = cnnsqlite.CreateCommand();
                    cmd.CommandText = strSQLInsertCommand;
                    // Null UUID becomes an empty string here and in Gets and Clear alike, so rows
                    // written under it stay reachable.
                    cmd.Parameters.AddWithValue("@UUID", _strUUID ?? string.Empty);
                    cmd.Parameters.AddWithValue("@Name", chipset.name);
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
        /// Adds rows to the caller's list without clearing it first. On an error the list keeps
        /// whatever was added before it and nothing is reported.
        /// </summary>
        public void Gets(ref List<CHIPSET> listComponent)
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
                    CHIPSET chipset = new CHIPSET();
                    // A NULL Name arrives as DBNull, and its ToString yields an empty string.
                    chipset.name = DataReader["Name"].ToString();
                    listComponent.Add(chipset);
                }
                cnnsqlite.Close();
            }
            catch (Exception ex)
            {
                ex.ToString();
            }
        }

        /// <summary>
        /// Result is the number of this UUID's rows removed, 0 if it had none, -2 if the delete
        /// threw.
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
