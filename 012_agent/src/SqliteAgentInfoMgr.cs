/*
 * Stores agent records in the AgentList table of a General.db SQLite file under the folder given
 * to the constructor, and reads them back. Every method builds its own connection from strSQLConn
 * and _strPath, runs one statement (or one per list item), then closes it, so no connection is
 * kept between calls. The constructor must run first, since it records the folder and creates the
 * table if missing. Login and logout times are written as 14-digit yyyyMMddHHmmss text and parsed
 * back by fixed character positions. Exceptions stay inside each method: only Insert's -2 and
 * IsExist's false reach the caller, and void methods give no sign of failure.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using LogMgr;

namespace dBAccess
{
	public class SqliteAgentInfoMgr : IAgentInfoMgr
	{
		/// <summary>
		/// Folder holding General.db; set once in the constructor and formatted into strSQLConn by
		/// every method.
		/// </summary>
		string _strPath = null;

		/// <summary>
		/// {0} takes the folder path, so a path of D:\Agent opens D:\Agent\General.db; the policy
		/// list manager formats the same file name.
		/// </summary>
		protected readonly string strSQLConn = @"Data Source={0}\General.db;Version=3;Compress=True;UTF8Encoding=True;";
		/// <summary>
		/// UUID is the primary key, so a second row with the same UUID is rejected; both time
		/// columns hold plain text, not SQLite date values.
		/// </summary>
		protected readonly string strSQLCreateCommand = @"CREATE TABLE IF NOT EXISTS AgentList ( UUID TEXT PRIMARY KEY , MACADDRESS TEXT , COMPUTERNAME TEXT , LOGINTIME TEXT , LOGOUTTIME TEXT , USERNAME TEXT );";
		protected readonly string strSQLInsertCommand = @"INSERT INTO AgentList ( UUID , MACADDRESS , COMPUTERNAME , LOGINTIME , LOGOUTTIME , USERNAME ) VALUES ( @UUID , @MACADDRESS , @COMPUTERNAME , @LOGINTIME , @LOGOUTTIME , @USERNAME );";
		/// <summary>
		/// Matches on UUID only and overwrites every other column; a UUID with no row changes
		/// nothing and adds nothing.
		/// </summary>
		protected readonly string strSQLUpdateCommand = @"UPDATE AgentList SET MACADDRESS = @MACADDRESS , COMPUTERNAME = @COMPUTERNAME , LOGINTIME = @LOGINTIME , LOGOUTTIME = @LOGOUTTIME , USERNAME = @USERNAME WHERE UUID = @UUID;";
		protected readonly string strSQLQueryCommand = @"SELECT UUID , MACADDRESS , COMPUTERNAME , LOGINTIME , LOGOUTTIME , USERNAME FROM AgentList;";
		protected readonly string strSQLQueryUUIDsCommand = @"SELECT UUID FROM AgentList;";
		protected readonly string strSQLQueryByUUIDCommand = @"SELECT UUID , MACADDRESS , COMPUTERNAME , LOGINTIME , LOGOUTTIME , USERNAME FROM AgentList WHERE ( UUID = @UUID );";
		protected readonly string strSQLIsExistCommand = @"SELECT UUID FROM AgentList WHERE ( UUID = @UUID );";
		protected readonly string strSQLDeleteCommand = @"DELETE FROM AgentList WHERE ( UUID = @UUID );";
		protected readonly string strSQLClearCommand = @"DELETE FROM AgentList;";

		/// <summary>
		/// Opening the connection makes SQLite create General.db if it is absent, and the table is
		/// created only when missing, so building several managers over one folder keeps existing
		/// rows. _strPath is set before the open, so if opening fails here later calls fail the
		/// same way inside their own catch blocks.
		/// </summary>
		public SqliteAgentInfoMgr(string strPath)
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
		/// Returns the row count from ExecuteNonQuery, which is 1 for a new UUID, or -2 when any
		/// step throws, such as a duplicate UUID breaking the primary key or a file that cannot be
		/// opened.
		/// </summary>
		public int Insert(AgentInfo agentinfo)
		{
			int nRet = 0;
			
			try
			{
				SQLiteConnection cssConn = new SQLiteConnection(string.Format(strSQLConn, _strPath));
				cssConn.Open();

				SQLiteCommand cssCmd = cssConn.CreateCommand();

				cssCmd.CommandText = strSQLInsertCommand;
				cssCmd.Parameters.AddWithValue("@UUID", agentinfo.UUID);
				cssCmd.Parameters.AddWithValue("@MACADDRESS", agentinfo.MACAddress);
				cssCmd.Parameters.AddWithValue("@COMPUTERNAME", agentinfo.ComputerName);
				// Invariant culture keeps the digits fixed whatever the machine's locale: 4 March
				// 2021 05:06:07 becomes 20210304050607, the layout Gets slices apart by position.
				cssCmd.Parameters.AddWithValue("@LOGINTIME", agentinfo.LoginTime.ToString("yyyyMMddHHmmss", System.Globalization.DateTimeFormatInfo.InvariantInfo));
				cssCmd.Parameters.AddWithValue("@LOGOUTTIME", agentinfo.LogoutTime.ToString("yyyyMMddHHmmss", System.Globalization.DateTimeFormatInfo.InvariantInfo));
				cssCmd.Parameters.AddWithValue("@USERNAME", agentinfo.UserName);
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
		/// Inserts each item with one reused command and returns the sum of rows added, so three
		/// new agents give 3 and an empty list gives 0. Statements run one by one without a
		/// transaction, so if the second item fails the first stays stored while the result becomes
		/// -2 instead of the partial count.
		/// </summary>
		public int Insert(ref List<AgentInfo> listAgentinfo)
		{
			int nRet = 0;

			try
			{
				SQLiteConnection cssConn = new SQLiteConnection(string.Format(strSQLConn, _strPath));
				cssConn.Open();

				SQLiteCommand cssCmd = cssConn.CreateCommand();

				foreach(AgentInfo agentinfo in listAgentinfo)
				{
					cssCmd.CommandText = strSQLInsertCommand;
					// Clearing drops the previous item's values before this item's are bound to
					// the reused command.
					cssCmd.Parameters.Clear();
					cssCmd.Parameters.AddWithValue("@UUID", agentinfo.UUID);
					cssCmd.Parameters.AddWithValue("@MACADDRESS", agentinfo.MACAddress);
					cssCmd.Parameters.AddWithValue("@COMPUTERNAME", agentinfo.ComputerName);
					cssCmd.Parameters.AddWithValue("@LOGINTIME", agentinfo.LoginTime.ToString("yyyyMMddHHmmss", System.Globalization.DateTimeFormatInfo.InvariantInfo));
					cssCmd.Parameters.AddWithValue("@LOGOUTTIME", agentinfo.LogoutTime.ToString("yyyyMMddHHmmss", System.Globalization.DateTimeFormatInfo.InvariantInfo));
					cssCmd.Parameters.AddWithValue("@USERNAME", agentinfo.UserName);
					nRet += cssCmd.ExecuteNonQuery();
				}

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
		/// Rewrites the row whose UUID matches; parameters are bound by name, so their order does
		/// not matter. A missing UUID or a failure leaves the table unchanged and gives the caller
		/// no signal.
		/// </summary>
		public void Modify(AgentInfo agentinfo)
		{
			try
			{
				SQLiteConnection cssConn = new SQLiteConnection(string.Format(strSQLConn, _strPath));
				cssConn.Open();

				SQLiteCommand cssCmd = cssConn.CreateCommand();

				cssCmd.CommandText = strSQLUpdateCommand;
				cssCmd.Parameters.AddWithValue("@MACADDRESS", agentinfo.MACAddress);
				cssCmd.Parameters.AddWithValue("@COMPUTERNAME", agentinfo.ComputerName);
				cssCmd.Parameters.AddWithValue("@LOGINTIME", agentinfo.LoginTime.ToString("yyyyMMddHHmmss", System.Globalization.DateTimeFormatInfo.InvariantInfo));
				cssCmd.Parameters.AddWithValue("@LOGOUTTIME", agentinfo.LogoutTime.ToString("yyyyMMddHHmmss", System.Globalization.DateTimeFormatInfo.InvariantInfo));
				cssCmd.Parameters.AddWithValue("@USERNAME", agentinfo.UserName);
				cssCmd.Parameters.AddWithValue("@UUID", agentinfo.UUID);
				cssCmd.ExecuteNonQuery();

				cssConn.Close();
			}
			catch (Exception e1)
			{
				e1.ToString();
			}
		}

		/// <summary>
		/// Updates rows one at a time on one connection; an exception stops the loop, leaving
		/// earlier items updated and later ones untouched.
		/// </summary>
		public void Modify(ref List<AgentInfo> listAgentUUID)
		{
			try
			{
				SQLiteConnection cssConn = new SQLiteConnection(string.Format(strSQLConn, _strPath));
				cssConn.Open();

				SQLiteCommand cssCmd = cssConn.CreateCommand();

				foreach(AgentInfo agentinfo in listAgentUUID)
				{
					cssCmd.CommandText = strSQLUpdateCommand;
					cssCmd.Parameters.Clear();
					cssCmd.Parameters.AddWithValue("@MACADDRESS", agentinfo.MACAddress);
					cssCmd.Parameters.AddWithValue("@COMPUTERNAME", agentinfo.ComputerName);
					cssCmd.Parameters.AddWithValue("@LOGINTIME", agentinfo.LoginTime.ToString("yyyyMMddHHmmss", System.Globalization.DateTimeFormatInfo.InvariantInfo));
					cssCmd.Parameters.AddWithValue("@LOGOUTTIME", agentinfo.LogoutTime.ToString("yyyyMMddHHmmss", System.Globalization.DateTimeFormatInfo.InvariantInfo));
					cssCmd.Parameters.AddWithValue("@USERNAME", agentinfo.UserName);
					cssCmd.Parameters.AddWithValue("@UUID", agentinfo.UUID);
					cssCmd.ExecuteNonQuery();
				}

				cssConn.Close();
			}
			catch (Exception e1)
			{
				e1.ToString();
			}
		}
		
		/// <summary>
		/// Deleting a UUID that has no row does nothing and raises nothing.
		/// </summary>
		public void Delete(string strAgentUUID)
		{
			try
			{
				SQLiteConnection cssConn = new SQLiteConnection(string.Format(strSQLConn, _strPath));
				cssConn.Open();

				SQLiteCommand cssCmd = cssConn.CreateCommand();

				cssCmd.CommandText = strSQLDeleteCommand;
				cssCmd.Parameters.AddWithValue("@UUID", strAgentUUID);
				cssCmd.ExecuteNonQuery();

				cssConn.Close();
			}
			catch (Exception e1)
			{
				e1.ToString();
			}
		}

		/// <summary>
		/// Each UUID is deleted by its own statement, so an exception partway keeps the deletions
		/// already made.
		/// </summary>
		public void Delete(ref List<string> listAgentUUID)
		{
			try
			{
				SQLiteConnection cssConn = new SQLiteConnection(string.Format(strSQLConn, _strPath));
				cssConn.Open();

				SQLiteCommand cssCmd = cssConn.CreateCommand();

				foreach(string strAgentUUID in listAgentUUID)
				{
					cssCmd.CommandText = strSQLDeleteCommand;
					cssCmd.Parameters.Clear();
					cssCmd.Parameters.AddWithValue("@UUID", strAgentUUID);
					cssCmd.ExecuteNonQuery();
				}

				cssConn.Close();
			}
			catch (Exception e1)
			{
				e1.ToString();
			}
		}

		/// <summary>
		/// Removes every row but keeps the table, so later inserts still work.
		/// </summary>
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
		/// Appends every stored agent to the caller's list without clearing it first, so calling
		/// twice on one list duplicates entries. Row order is whatever SQLite returns, as the query
		/// has no ORDER BY.
		/// </summary>
		public void Gets(ref List<AgentInfo> listAgentInfo)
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
					AgentInfo agentInfo = new AgentInfo();
					
					agentInfo.UUID = cssReader["UUID"].ToString();
					agentInfo.MACAddress = cssReader["MACADDRESS"].ToString();
					agentInfo.ComputerName = cssReader["COMPUTERNAME"].ToString();
					
					int nYear = 0;
					int nMonth = 0;
					int nDay = 0;
					int nHour = 0;
					int nMinute = 0;
					int nSecond = 0;
					int nLogoutYear = 0;
					int nLogoutMonth = 0;
					int nLogoutDay = 0;
					int nLogoutHour = 0;
					int nLogoutMinute = 0;
					int nLogoutSecond = 0;
					
					// ToString turns a NULL column into an empty string, which then makes the
					// Substring calls below throw.
					string strLoginTime = cssReader["LOGINTIME"].ToString();
					string strLogouTime = cssReader["LOGOUTTIME"].ToString();

					agentInfo.UserName = cssReader["USERNAME"].ToString();

					// Slices the 14-digit text by position: 20210304050607 gives year 2021, month
					// 03, day 04, hour 05, minute 06, second 07. A string under 14 characters,
					// non-digits, or an impossible date such as month 13 throws here.
					try
					{
						nYear = Convert.ToInt32(strLoginTime.Substring(0, 4));
						nMonth = Convert.ToInt32(strLoginTime.Substring(4, 2));
						nDay = Convert.ToInt32(strLoginTime.Substring(6, 2));
						nHour = Convert.ToInt32(strLoginTime.Substring(8, 2));
						nMinute = Convert.ToInt32(strLoginTime.Substring(10, 2));
						nSecond = Convert.ToInt32(strLoginTime.Substring(12, 2));

						nLogoutYear = Convert.ToInt32(strLogouTime.Substring(0, 4));
						nLogoutMonth = Convert.ToInt32(strLogouTime.Substring(4, 2));
						nLogoutDay = Convert.ToInt32(strLogouTime.Substring(6, 2));
						nLogoutHour = Convert.ToInt32(strLogouTime.Substring(8, 2));
						nLogoutMinute = Convert.ToInt32(strLogouTime.Substring(10, 2));
						nLogoutSecond = Convert.ToInt32(strLogouTime.Substring(12, 2));
						
						agentInfo.LoginTime = new DateTime(nYear, nMonth, nDay, nHour, nMinute, nSecond);
						agentInfo.LogoutTime = new DateTime(nLogoutYear, nLogoutMonth, nLogoutDay, nLogoutHour, nLogoutMinute, nLogoutSecond);
					}
					catch (Exception)
					{
						// Both times fall back to DateTime's default, midnight on 1 January of
						// year 1, even if only the logout text was bad, so a readable login time
						// is replaced as well.
						agentInfo.LoginTime = new DateTime();
						agentInfo.LogoutTime = new DateTime();
					}
					finally
					{
						// The agent is added whether or not its times parsed, so each row yields
						// exactly one list entry.
						listAgentInfo.Add(agentInfo);
					}
				}

				cssConn.Close();
			}
			catch (Exception e1)
			{
				e1.ToString();
			}
		}

		/// <summary>
		/// Appends only the UUID of each row to the caller's list, without clearing it.
		/// </summary>
		public void Gets(ref List<string> listAgentUUID)
		{
			try
			{
				SQLiteConnection cssConn = new SQLiteConnection(string.Format(strSQLConn, _strPath));
				cssConn.Open();

				SQLiteCommand cssCmd = cssConn.CreateCommand();

				cssCmd.CommandText = strSQLQueryUUIDsCommand;

				SQLiteDataReader cssReader = cssCmd.ExecuteReader();

				while (cssReader.Read())
				{
					string strUUID = cssReader["UUID"].ToString();
					listAgentUUID.Add(strUUID);
				}

				cssConn.Close();
			}
			catch (Exception e1)
			{
				e1.ToString();
			}
		}

		/// <summary>
		/// Fills the caller's existing AgentInfo in place rather than creating one; if no row has
		/// strUUID, the object keeps whatever values it already held, and nothing returned marks a
		/// miss. Times are parsed as in the list reader, with the same fallback to default DateTime
		/// values.
		/// </summary>
		public void Gets(string strUUID, ref AgentInfo agentInfo)
		{
			try
			{
				SQLiteConnection cssConn = new SQLiteConnection(string.Format(strSQLConn, _strPath));
				cssConn.Open();

				SQLiteCommand cssCmd = cssConn.CreateCommand();

				cssCmd.CommandText = strSQLQueryByUUIDCommand;
				cssCmd.Parameters.AddWithValue("@UUID", strUUID);

				SQLiteDataReader cssReader = cssCmd.ExecuteReader();

				// UUID is the primary key, so this loop runs at most once.
				while (cssReader.Read())
				{
					agentInfo.UUID = cssReader["UUID"].ToString();
					agentInfo.MACAddress = cssReader["MACADDRESS"].ToString();
					agentInfo.ComputerName = cssReader["COMPUTERNAME"].ToString();
					
					int nYear = 0;
					int nMonth = 0;
					int nDay = 0;
					int nHour = 0;
					int nMinute = 0;
					int nSecond = 0;
					int nLogoutYear = 0;
					int nLogoutMonth = 0;
					int nLogoutDay = 0;
					int nLogoutHour = 0;
					int nLogoutMinute = 0;
					int nLogoutSecond = 0;

					string strLoginTime = cssReader["LOGINTIME"].ToString();
					string strLogouTime = cssReader["LOGOUTTIME"].ToString();

					agentInfo.UserName = cssReader["USERNAME"].ToString();

					try
					{
						nYear = Convert.ToInt32(strLoginTime.Substring(0, 4));
						nMonth = Convert.ToInt32(strLoginTime.Substring(4, 2));
						nDay = Convert.ToInt32(strLoginTime.Substring(6, 2));
						nHour = Convert.ToInt32(strLoginTime.Substring(8, 2));
						nMinute = Convert.ToInt32(strLoginTime.Substring(10, 2));
						nSecond = Convert.ToInt32(strLoginTime.Substring(12, 2));
						
						nLogoutYear = Convert.ToInt32(strLogouTime.Substring(0, 4));
						nLogoutMonth = Convert.ToInt32(strLogouTime.Substring(4, 2));
						nLogoutDay = Convert.ToInt32(strLogouTime.Substring(6, 2));
						nLogoutHour = Convert.ToInt32(strLogouTime.Substring(8, 2));
						nLogoutMinute = Convert.ToInt32(strLogouTime.Substring(10, 2));
						nLogoutSecond = Convert.ToInt32(strLogouTime.Substring(12, 2));

						agentInfo.LoginTime = new DateTime(nYear, nMonth, nDay, nHour, nMinute, nSecond);
						agentInfo.LogoutTime = new DateTime(nLogoutYear, nLogoutMonth, nLogoutDay, nLogoutHour, nLogoutMinute, nLogoutSecond);
					}
					catch (Exception)
					{
						agentInfo.LoginTime = new DateTime();
						agentInfo.LogoutTime = new DateTime();
					}
				}

				cssConn.Close();
			}
			catch (Exception e1)
			{
				e1.ToString();
			}
		}

		/// <summary>
		/// Only the UUID of agentinfo is used. Returns true when a row with that UUID exists, and
		/// false when none does or when the query throws, so a database error reads the same as an
		/// absent agent.
		/// </summary>
		public bool IsExist(AgentInfo agentinfo)
		{
			bool bRet = false;
			// Rows are collected only to be counted; with UUID as primary key the count is 0 or 1.
			List<AgentInfo> listAgent = new List<AgentInfo>();

			try
			{
				SQLiteConnection cssConn = new SQLiteConnection(string.Format(strSQLConn, _strPath));
				cssConn.Open();

				SQLiteCommand cssCmd = cssConn.CreateCommand();

				cssCmd.CommandText = strSQLIsExistCommand;
				cssCmd.Parameters.AddWithValue("@UUID", agentinfo.UUID);
				SQLiteDataReader cssReader = cssCmd.ExecuteReader();

				while (cssReader.Read())
				{
					AgentInfo agent = new AgentInfo();
					agent.UUID = cssReader["UUID"].ToString();

					listAgent.Add(agent);
				}
				if (listAgent.Count > 0)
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
	}
}
