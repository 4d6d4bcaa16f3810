/*
 * Keeps a list of policy names in the PolicyList table of the same General.db file the agent
 * manager uses, under the folder given to the constructor. Each method opens its own connection,
 * runs its statement and closes it, and any exception is caught inside the method. Names are not
 * unique, so deletes, renames and existence checks act on every row that carries the name.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using LogMgr;

namespace dBAccess
{
	public class SqlitePolicyListMgr : IPolicyListMgr
	{
		string _strPath = null;

		protected readonly string strSQLConn = @"Data Source={0}\General.db;Version=3;Compress=True;UTF8Encoding=True;";
		/// <summary>
		/// PCBID INTEGER PRIMARY KEY is SQLite's row id, filled in automatically because the insert
		/// leaves it out; PolicyName has no unique constraint, so the same name can be stored
		/// twice.
		/// </summary>
		protected readonly string strSQLCreateCommand = @"CREATE TABLE IF NOT EXISTS PolicyList ( PCBID INTEGER PRIMARY KEY , PolicyName TEXT );";
		protected readonly string strSQLInsertCommand = @"INSERT INTO PolicyList ( PolicyName ) VALUES ( @PolicyName );";
		protected readonly string strSQLQueryCommand = @"SELECT PolicyName FROM PolicyList;";
		protected readonly string strSQLIsExistCommand = @"SELECT PolicyName FROM PolicyList WHERE ( PolicyName = @PolicyName );";
		protected readonly string strSQLDeleteCommand = @"DELETE FROM PolicyList WHERE ( PolicyName = @PolicyName );";
		protected readonly string strSQLClearCommand = @"DELETE FROM PolicyList;";
		protected readonly string strSQLReNameCommand = @"UPDATE PolicyList SET PolicyName = @NewPolicyName WHERE PolicyName = @OldPolicyName;";

		/// <summary>
		/// Creates PolicyList only if absent, so existing policies survive a new instance.
		/// </summary>
		public SqlitePolicyListMgr(string strPath)
		{
			try
			{
				_strPath = strPath;

				SQLiteConnection cssConn = new SQLiteConnection(string.Format(strSQLConn, _strPath));
				cssConn.Open();

				SQLiteCommand cssCmd = cssConn.CreateCommand();

				cssCmd.CommandText = strSQLCreateCommand;
				cssCmd.ExecuteNonQuery();

				cssConn.Close();
			}
			catch (Exception e1)
			{
				e1.ToString();
			}
		}

		/// <summary>
		/// Returns 1 when the row is added and -2 on any exception; an existing name is not
		/// checked, so inserting it again adds a second row.
		/// </summary>
		public int Insert(string strPolicyName)
		{
			int nRet = 0;

			try
			{
				SQLiteConnection cssConn = new SQLiteConnection(string.Format(strSQLConn, _strPath));
				cssConn.Open();

				SQLiteCommand cssCmd = cssConn.CreateCommand();

				cssCmd.CommandText = strSQLInsertCommand;
				cssCmd.Parameters.AddWithValue("@PolicyName", strPolicyName);
				nRet = cssCmd.ExecuteNonQuery();

				cssConn.Close();
			}
			catch (Exception e1)
			{
				nRet = -2;
				e1.ToString();
			}
			return nRet;
		}

		/// <summary>
		/// Removes every row with this exact name; a name not present changes nothing.
		/// </summary>
		public void Delete(string strPolicyName)
		{
			try
			{
				SQLiteConnection cssConn = new SQLiteConnection(string.Format(strSQLConn, _strPath));
				cssConn.Open();

				SQLiteCommand cssCmd = cssConn.CreateCommand();

				cssCmd.CommandText = strSQLDeleteCommand;
				cssCmd.Parameters.AddWithValue("@PolicyName", strPolicyName);
				cssCmd.ExecuteNonQuery();

				cssConn.Close();
			}
			catch (Exception e1)
			{
				e1.ToString();
			}
		}

		/// <summary>
		/// Runs one delete per name without a transaction, so an error partway keeps the earlier
		/// deletions and skips the rest.
		/// </summary>
		public void Delete(ref List<string> listPolicyList)
		{
			try
			{
				SQLiteConnection cssConn = new SQLiteConnection(string.Format(strSQLConn, _strPath));
				cssConn.Open();

				SQLiteCommand cssCmd = cssConn.CreateCommand();

				foreach (string strPolicyName in listPolicyList)
				{
					cssCmd.CommandText = strSQLDeleteCommand;
					cssCmd.Parameters.Clear();
					cssCmd.Parameters.AddWithValue("@PolicyName", strPolicyName);
					cssCmd.ExecuteNonQuery();
				}

				cssConn.Close();
			}
			catch (Exception e1)
			{
				e1.ToString();
			}
		}

		public void Clear()
		{
			try
			{
				SQLiteConnection cssConn = new SQLiteConnection(string.Format(strSQLConn, _strPath));
				cssConn.Open();

				SQLiteCommand cssCmd = cssConn.CreateCommand();

				cssCmd.CommandText = strSQLClearCommand;
				cssCmd.ExecuteNonQuery();

				cssConn.Close();
			}
			catch (Exception e1)
			{
				e1.ToString();
			}
		}

		/// <summary>
		/// Appends names to the caller's list without clearing it, in the order SQLite returns
		/// rows.
		/// </summary>
		public void Gets(ref List<string> listPolicyList)
		{
			try
			{
				SQLiteConnection cssConn = new SQLiteConnection(string.Format(strSQLConn, _strPath));
				cssConn.Open();

				SQLiteCommand cssCmd = cssConn.CreateCommand();

				cssCmd.CommandText = strSQLQueryCommand;

				SQLiteDataReader cssReader = cssCmd.ExecuteReader();

				while (cssReader.Read())
				{
					string strPolicyName = cssReader["PolicyName"].ToString();
					listPolicyList.Add(strPolicyName);
				}

				cssConn.Close();
			}
			catch (Exception e1)
			{
				e1.ToString();
			}
		}

		/// <summary>
		/// True when at least one row has this name; false when none does or the query throws.
		/// </summary>
		public bool IsExist(string strPolicyName)
		{
			bool bRet = false;
			List<string> listPolicy = new List<string>();

			try
			{
				SQLiteConnection cssConn = new SQLiteConnection(string.Format(strSQLConn, _strPath));
				cssConn.Open();

				SQLiteCommand cssCmd = cssConn.CreateCommand();

				cssCmd.CommandText = strSQLIsExistCommand;
				cssCmd.Parameters.AddWithValue("@PolicyName", strPolicyName);
				SQLiteDataReader cssReader = cssCmd.ExecuteReader();

				while (cssReader.Read())
				{
					string strPolicyname = cssReader["PolicyName"].ToString();
					listPolicy.Add(strPolicyname);
				}
				if (listPolicy.Count > 0)
				{
					bRet = true;
				}

				cssConn.Close();
			}
			catch (Exception e1)
			{
				e1.ToString();
			}

			return bRet;
		}

		/// <summary>
		/// Renames every row named strOldPolicyName; if strNewPolicyName is already stored, both
		/// sets of rows share that name afterwards. An unknown old name changes nothing.
		/// </summary>
		public void Rename(string strOldPolicyName, string strNewPolicyName)
		{
			try
			{
				SQLiteConnection cssConn = new SQLiteConnection(string.Format(strSQLConn, _strPath));
				cssConn.Open();

				SQLiteCommand cssCmd = cssConn.CreateCommand();

				cssCmd.CommandText = strSQLReNameCommand;
				cssCmd.Parameters.AddWithValue("@NewPolicyName", strNewPolicyName);
				cssCmd.Parameters.AddWithValue("@OldPolicyName", strOldPolicyName);
				cssCmd.ExecuteNonQuery();

				cssConn.Close();
			}
			catch (Exception e1)
			{
				e1.ToString();
			}
		}
	}
}
