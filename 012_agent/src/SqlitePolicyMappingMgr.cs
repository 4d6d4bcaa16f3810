/*
 * Keeps the names of the current and previous policy for each agent UUID in the PolicyMapping
 * table of General.db in the given directory, one row per UUID because UUID is the primary key.
 * Each public method opens its own connection, runs one or a few statements built by formatting
 * the templates with quote-doubled text, and closes it. Errors are caught and dropped, so callers
 * learn of failure only through -2, false or an unchanged list. ChangePolicy and
 * SetCurrentPreviousPolicy first read the row through GetMapping, and ReNameCurrentPolicy reads
 * the affected UUIDs through GetUUIDByPolicy before renaming.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;

namespace dBAccess
{
    /// <summary>
    /// PolicyMapping class
    /// </summary>
	public class SqlitePolicyMappingMgr : IPolicyMappingMgr
	{
		#region data member
		/// <summary>
		/// Directory holding General.db, set once in the constructor.
		/// </summary>
		private string _strPath;
		protected readonly string strSQLConn = @"Data Source={0}\General.db;Version=3;Compress=True;UTF8Encoding=True;";
        /// <summary>
        /// UUID as primary key means a second insert for the same agent fails instead of adding
        /// another row.
        /// </summary>
        protected readonly string strSQLCreateCommand = @"CREATE TABLE IF NOT EXISTS PolicyMapping ( UUID TEXT PRIMARY KEY , CurrentPolicy TEXT , PreviousPolicy TEXT );";
        protected readonly string strSQLInsertCommand = @"INSERT INTO PolicyMapping ( UUID , CurrentPolicy , PreviousPolicy ) VALUES ( '{0}' , '{1}' , '{2}' );";
        /// <summary>
        /// Returns every row with no ORDER BY, so the order of Gets results is whatever SQLite
        /// yields.
        /// </summary>
        protected readonly string strSQLQueryCommand = @"SELECT UUID , CurrentPolicy , PreviousPolicy FROM PolicyMapping;";
        protected readonly string strSQLQueryUUIDCommand = @"SELECT UUID FROM PolicyMapping;";
        protected readonly string strSQLGetMappingCommand = @"SELECT CurrentPolicy , PreviousPolicy FROM PolicyMapping WHERE ( UUID = '{0}' );";
        protected readonly string strSQLDeleteCommand = @"DELETE FROM PolicyMapping WHERE ( UUID = '{0}' );";
        protected readonly string strSQLClearCommand = @"DELETE FROM PolicyMapping;";
        /// <summary>
        /// Renames match on the stored name, so every agent whose current policy equals the old
        /// name is changed in one statement.
        /// </summary>
        protected readonly string strSQLReNameCurrentPolicyCommand = @"UPDATE PolicyMapping SET CurrentPolicy = '{0}' WHERE CurrentPolicy = '{1}';";
        protected readonly string strSQLReNamePreviousPolicyCommand = @"UPDATE PolicyMapping SET PreviousPolicy = '{0}' WHERE PreviousPolicy = '{1}';";
        /// <summary>
        /// Used by both ChangePolicy and SetCurrentPreviousPolicy; it only updates, so an agent
        /// with no row stays without one.
        /// </summary>
        protected readonly string strSQLChangePolicyCommand = @"UPDATE PolicyMapping SET CurrentPolicy = '{0}' , PreviousPolicy = '{1}' WHERE UUID = '{2}';";
        /// <summary>
        /// Matches only the current policy; agents that hold the name only as their previous policy
        /// are not returned.
        /// </summary>
        protected readonly string strSQLGetCurrentPolicyUUIDCommand = @"SELECT UUID FROM PolicyMapping WHERE (CurrentPolicy = '{0}' );";
        protected readonly string strSQLDeleteCommandCurrent = @"DELETE FROM PolicyMapping WHERE ( CurrentPolicy = '{0}' );";
        protected readonly string strSQLDeleteCommandPrevious = @"DELETE FROM PolicyMapping WHERE ( PreviousPolicy = '{0}' );";
        /// <summary>
        /// Selects by UUID only to test whether a row exists; IsAgentPolicied counts the rows
        /// returned.
        /// </summary>
        protected readonly string strSQLIsPoliciedCommand = @"SELECT UUID FROM PolicyMapping WHERE ( UUID = '{0}' );";
		#endregion

		#region construction

        /// <summary>
        /// construction
        /// </summary>
        /// <param name="strPath">database path</param>
        public SqlitePolicyMappingMgr(string strPath)
		{
			// Creates the table when missing; if that fails the error is dropped and the object is
			// still built.
			try
			{
                _strPath = strPath;

                SQLiteConnection mDB = new SQLiteConnection(string.Format(strSQLConn, _strPath));
                mDB.Open();
                SQLiteCommand cmd = mDB.CreateCommand();
                cmd.CommandText = strSQLCreateCommand;
                cmd.ExecuteNonQuery();
                mDB.Close();
			}
			catch(Exception e)
			{
				e.ToString();
			}
		}
		#endregion

        /// <summary>
        /// double the single quotes of a sql text value
        /// </summary>
        /// <param name="strValue">text value</param>
        /// <returns>escaped text value</returns>
        private static string EscapeQuote(string strValue)
        {
            // e.g. it's becomes it''s so the quote stays inside the SQL literal; null passes
            // through.
            return strValue == null ? null : strValue.Replace("'", "''");
        }

		#region IPolicyMappingMgr implementation

        /// <summary>
        /// insert the policy mapping into database
        /// </summary>
        /// <param name="policyMapping">policy mapping</param>
        /// <returns>count of inserted rows;-2--insert failed</returns>
		public int Insert(PolicyMapping policyMapping)
		{
			int iRes = 0;
			try
			{
                // The policy names are escaped in place, so the caller's object holds the doubled
                // quotes after the call; a null name throws here and the method returns -2.
                policyMapping.CurrentPolicy = policyMapping.CurrentPolicy.Replace("'", "''");
                policyMapping.PreviousPolicy = policyMapping.PreviousPolicy.Replace("'", "''");

                SQLiteConnection mDB = new SQLiteConnection(string.Format(strSQLConn, _strPath));
                mDB.Open();
                SQLiteCommand cmd = mDB.CreateCommand();
                // Only the UUID goes through EscapeQuote, since both policy names were escaped
                // just above.
                cmd.CommandText = string.Format(strSQLInsertCommand, EscapeQuote(policyMapping.AgentUUID), policyMapping.CurrentPolicy, policyMapping.PreviousPolicy);
                // 1 on success; a duplicate UUID violates the primary key and ends in -2.
                iRes = cmd.ExecuteNonQuery();
                mDB.Close();
			}
			catch(Exception e)
			{
				iRes = -2;
				e.ToString();
			}

			return iRes;
		}

        /// <summary>
        /// insert policy mapping into database
        /// </summary>
        /// <param name="listPolicyMapping">policy mapping list</param>
        /// <returns>count of inserted rows;-2--insert failed</returns>
        public int Insert(ref List<PolicyMapping> listPolicyMapping)
        {
            int iRes = 0;
            try
            {
                SQLiteConnection mDB = new SQLiteConnection(string.Format(strSQLConn, _strPath));
                mDB.Open();
                // One command is reused, with its text replaced for each item.
                SQLiteCommand cmd = mDB.CreateCommand();

                foreach (PolicyMapping item in listPolicyMapping)
                {
                    // As in the single insert, each item's names are changed in place in the
                    // caller's list.
                    item.CurrentPolicy = item.CurrentPolicy.Replace("'", "''");
                    item.PreviousPolicy = item.PreviousPolicy.Replace("'", "''");

                    cmd.CommandText = string.Format(strSQLInsertCommand, EscapeQuote(item.AgentUUID), item.CurrentPolicy, item.PreviousPolicy);
                    // The count sums per row, e.g. 3 for three new agents; a failure part way
                    // turns the result into -2 while earlier rows remain stored.
                    iRes += cmd.ExecuteNonQuery();
                }
                
                mDB.Close();
            }
            catch (Exception e)
            {
                iRes = -2;
                e.ToString();
            }

            return iRes;
        }

        /// <summary>
        /// delete the policy mapping from database
        /// </summary>
        /// <param name="strAgentUUID">specific agent's uuid</param>
        public void Delete(string strAgentUUID)
		{
			try
			{
                SQLiteConnection mDB = new SQLiteConnection(string.Format(strSQLConn, _strPath));
                mDB.Open();
                SQLiteCommand cmd = mDB.CreateCommand();
                // Removes the single row of that agent; nothing happens if it has none.
                cmd.CommandText = string.Format(strSQLDeleteCommand, EscapeQuote(strAgentUUID));
                cmd.ExecuteNonQuery();
                mDB.Close();
			}
			catch(Exception e)
			{
				e.ToString();
			}
		}

        /// <summary>
        /// delete the policy mapping from database
        /// </summary>
        /// <param name="listAgentUUID">specific agent's uuid list</param>
        public void Delete(ref List<string> listAgentUUID)
        {
            try
            {
                SQLiteConnection mDB = new SQLiteConnection(string.Format(strSQLConn, _strPath));
                mDB.Open();
                SQLiteCommand cmd = mDB.CreateCommand();

                // UUIDs without a row delete nothing; a failure stops the loop and keeps the
                // deletions already done.
                foreach (string item in listAgentUUID)
                {
                    cmd.CommandText = string.Format(strSQLDeleteCommand, EscapeQuote(item));
                    cmd.ExecuteNonQuery();
                }

                mDB.Close();
            }
            catch (Exception e)
            {
                e.ToString();
            }
        }

        /// <summary>
        /// clear all
        /// </summary>
        public void Clear()
		{
			try
			{
                SQLiteConnection mDB = new SQLiteConnection(string.Format(strSQLConn, _strPath));
                mDB.Open();
                SQLiteCommand cmd = mDB.CreateCommand();
                // Deletes every row regardless of UUID.
                cmd.CommandText = strSQLClearCommand;
                cmd.ExecuteNonQuery();
                mDB.Close();
			}
			catch(Exception e)
			{
				e.ToString();
			}
		}

        /// <summary>
        /// query all policy mappings from database
        /// </summary>
        /// <param name="listPolicyMapping">policy mapping list</param>
        public void Gets(ref List<PolicyMapping> listPolicyMapping)
		{
			try
			{
                SQLiteConnection mDB = new SQLiteConnection(string.Format(strSQLConn, _strPath));
                mDB.Open();
                SQLiteCommand cmd = mDB.CreateCommand();
                cmd.CommandText = strSQLQueryCommand;
                SQLiteDataReader reader = cmd.ExecuteReader();
                while (reader.Read())
                {
                    // Rows are appended to whatever the list already holds.
                    PolicyMapping tempPolicyMapping = new PolicyMapping(reader["UUID"].ToString(), reader["CurrentPolicy"].ToString(), reader["PreviousPolicy"].ToString());
                    listPolicyMapping.Add(tempPolicyMapping);
                }
                mDB.Close();
			}
			catch(Exception e)
			{
				e.ToString();
			}
		}

        /// <summary>
        /// query the uuids of all policy mappings from database
        /// </summary>
        /// <param name="listAgentUUID">agent's uuid list</param>
        public void Gets(ref List<string> listAgentUUID)
        {
            try
            {
                SQLiteConnection mDB = new SQLiteConnection(string.Format(strSQLConn, _strPath));
                mDB.Open();
                SQLiteCommand cmd = mDB.CreateCommand();
                cmd.CommandText = strSQLQueryUUIDCommand;
                SQLiteDataReader reader = cmd.ExecuteReader();
                while (reader.Read())
                {
                    // Also appends; the list is not cleared first.
                    listAgentUUID.Add(reader["UUID"].ToString());
                }
                mDB.Close();
            }
            catch (Exception e)
            {
                e.ToString();
            }
        }

        /// <summary>
        /// query the policy mapping from database
        /// </summary>
        /// <param name="policyMapping">the specific policy mapping</param>
        /// <returns>false--not found;true--found</returns>
        public bool GetMapping(ref PolicyMapping policyMapping)
        {
            bool bRes = false;
            try
            {
                // The names are escaped in place before the lookup; when a row is found both are
                // overwritten with the stored, unescaped values, otherwise the caller keeps the
                // doubled-quote forms.
                policyMapping.CurrentPolicy = policyMapping.CurrentPolicy.Replace("'", "''");
                policyMapping.PreviousPolicy = policyMapping.PreviousPolicy.Replace("'", "''");

                SQLiteConnection mDB = new SQLiteConnection(string.Format(strSQLConn, _strPath));
                mDB.Open();
                SQLiteCommand cmd = mDB.CreateCommand();
                cmd.CommandText = string.Format(strSQLGetMappingCommand, EscapeQuote(policyMapping.AgentUUID));
                SQLiteDataReader reader = cmd.ExecuteReader();

                // With UUID as primary key at most one row matches, so the loop sets bRes once or
                // not at all.
                while (reader.Read())
                {
                    policyMapping.CurrentPolicy = reader["CurrentPolicy"].ToString();
                    policyMapping.PreviousPolicy = reader["PreviousPolicy"].ToString();
                    bRes = true;
                }
                mDB.Close();
            }
            catch (Exception e)
            {
                e.ToString();
            }

            return bRes;
        }

        /// <summary>
        /// rename the current policy
        /// </summary>
        /// <param name="strOldPolicyName">old policy name</param>
        /// <param name="strNewPolicyName">new policy name</param>
        public void ReNameCurrentPolicy(string strOldPolicyName, string strNewPolicyName)
        {
            //make a list to record the attached agents those current policy
            //will deleted because of the rename operation
            List<string> listDeleteUUID = new List<string>();
            // Called with the unescaped name because GetUUIDByPolicy escapes on its own; calling
            // it after the escaping below would double the quotes and miss names that contain one.
            // It must also run before the UPDATE, since afterwards no row carries the old name.
            GetUUIDByPolicy(strOldPolicyName, ref listDeleteUUID);

            try
            {
                strOldPolicyName = strOldPolicyName.Replace("'", "''");
                strNewPolicyName = strNewPolicyName.Replace("'", "''");

                SQLiteConnection mDB = new SQLiteConnection(string.Format(strSQLConn, _strPath));
                mDB.Open();
                SQLiteCommand cmd = mDB.CreateCommand();
                cmd.CommandText = string.Format(strSQLReNameCurrentPolicyCommand, strNewPolicyName, strOldPolicyName);
                cmd.ExecuteNonQuery();
                mDB.Close();
            }
            catch (Exception e)
            {
                e.ToString();
            }

            // An empty new name means the policy is removed: the agents found above are deleted
            // entirely instead of being left with an empty current policy. Escaping cannot change
            // the length of an empty string, so this test gives the same result as one on the
            // original argument.
            if (strNewPolicyName.Length == 0)
            {
                Delete(ref listDeleteUUID);
            }
        }

        /// <summary>
        /// rename the previous policy
        /// </summary>
        /// <param name="strOldPolicyName">old policy name</param>
        /// <param name="strNewPolicyName">new policy name</param>
        public void ReNamePreviousPolicy(string strOldPolicyName, string strNewPolicyName)
        {
            // Unlike ReNameCurrentPolicy, an empty new name deletes nothing here; the previous
            // policy is just set to ''.
            try
            {
                strOldPolicyName = strOldPolicyName.Replace("'", "''");
                strNewPolicyName = strNewPolicyName.Replace("'", "''");

                SQLiteConnection mDB = new SQLiteConnection(string.Format(strSQLConn, _strPath));
                mDB.Open();
                SQLiteCommand cmd = mDB.CreateCommand();
                // Only the previous-policy column is touched; current policies with the same name
                // stay as they are.
                cmd.CommandText = string.Format(strSQLReNamePreviousPolicyCommand, strNewPolicyName, strOldPolicyName);
                cmd.ExecuteNonQuery();
                mDB.Close();
            }
            catch (Exception e)
            {
                e.ToString();
            }
        }

        /// <summary>
        /// change policy
        /// </summary>
        /// <param name="strUUID">the specific policy's agent</param>
        /// <param name="strPolicyName">policy name</param>
        public void ChangePolicy(string strUUID, string strPolicyName)
        {
            PolicyMapping policyMapping = new PolicyMapping(strUUID);
            // Reads the agent's row so that its current policy can become the previous one.
            // Example: row (A, P1, P0) and ChangePolicy(A, P2) give (A, P2, P1). If no row exists,
            // the UPDATE below changes nothing.
            GetMapping(ref policyMapping);

            try
            {
                strPolicyName = strPolicyName.Replace("'", "''");

                SQLiteConnection mDB = new SQLiteConnection(string.Format(strSQLConn, _strPath));
                mDB.Open();
                SQLiteCommand cmd = mDB.CreateCommand();
                // The old current policy comes unescaped from the reader, so it is escaped again
                // here.
                cmd.CommandText = string.Format(strSQLChangePolicyCommand, strPolicyName, EscapeQuote(policyMapping.CurrentPolicy), EscapeQuote(strUUID));
                cmd.ExecuteNonQuery();
                mDB.Close();
            }
            catch (Exception e)
            {
                e.ToString();
            }
        }

        /// <summary>
        /// set current and previous policy 
        /// </summary>
        /// <param name="strUUID">uuid</param>
        /// <param name="strCurrentName">current policy</param>
        /// <param name="strPreviousName">previous policy</param>
        public void SetCurrentPreviousPolicy(string strUUID, string strCurrentName, string strPreviousName)
        {
            PolicyMapping policyMapping = new PolicyMapping(strUUID);
            GetMapping(ref policyMapping);

            try
            {
                strCurrentName = strCurrentName.Replace("'", "''");
                strPreviousName = strPreviousName.Replace("'", "''");

                SQLiteConnection mDB = new SQLiteConnection(string.Format(strSQLConn, _strPath));
                mDB.Open();
                SQLiteCommand cmd = mDB.CreateCommand();
                // Both names are written as given, replacing whatever the row held.
                cmd.CommandText = string.Format(strSQLChangePolicyCommand, strCurrentName, strPreviousName, EscapeQuote(strUUID));
                cmd.ExecuteNonQuery();
                mDB.Close();
            }
            catch (Exception e)
            {
                e.ToString();
            }
        }

        /// <summary>
        /// get the attached agent's uuid by specific policy name
        /// </summary>
        /// <param name="strPolicyName">policy name </param>
        /// <param name="listUUID">agent' uuid list</param>
        public void GetUUIDByPolicy(string strPolicyName, ref List<string> listUUID)
        {
            try
            {
                strPolicyName = strPolicyName.Replace("'", "''");

                SQLiteConnection mDB = new SQLiteConnection(string.Format(strSQLConn, _strPath));
                mDB.Open();
                SQLiteCommand cmd = mDB.CreateCommand();
                // Matched UUIDs are appended to the caller's list.
                cmd.CommandText = string.Format(strSQLGetCurrentPolicyUUIDCommand, strPolicyName);
                SQLiteDataReader reader = cmd.ExecuteReader();

                while (reader.Read())
                {
                    listUUID.Add(reader["UUID"].ToString());
                }
                mDB.Close();
            }
            catch (Exception e)
            {
                e.ToString();
            }
        }

        /// <summary>
        /// delete the policy mapping by specific policy name
        /// </summary>
        /// <param name="strPolicyName">specific policy name</param>
        public void DeletePolicy(string strPolicyName)
        {
            try
            {
                strPolicyName = strPolicyName.Replace("'", "''");

                SQLiteConnection mDB = new SQLiteConnection(string.Format(strSQLConn, _strPath));
                mDB.Open();
                SQLiteCommand cmd = mDB.CreateCommand();
                // Two deletes on the same connection remove rows holding the name as current
                // policy and then rows holding it as previous policy; if the first throws, the
                // second does not run.
                cmd.CommandText = string.Format(strSQLDeleteCommandCurrent, strPolicyName);
                cmd.ExecuteNonQuery();

                cmd = mDB.CreateCommand();
                cmd.CommandText = string.Format(strSQLDeleteCommandPrevious, strPolicyName);
                cmd.ExecuteNonQuery();
                mDB.Close();
            }
            catch (Exception e)
            {
                e.ToString();
            }
        }

        /// <summary>
        /// judge the agent is under policy or not
        /// </summary>
        /// <param name="strUUID">query uuid</param>
        /// <returns>false--not in list;true--in list</returns>
        public bool IsAgentPolicied(string strUUID)
        {
            bool bRes = false;
            try
            {
                SQLiteConnection mDB = new SQLiteConnection(string.Format(strSQLConn, _strPath));
                mDB.Open();
                SQLiteCommand cmd = mDB.CreateCommand();
                cmd.CommandText = string.Format(strSQLIsPoliciedCommand, EscapeQuote(strUUID));
                SQLiteDataReader reader = cmd.ExecuteReader();

                // The UUIDs are collected only so that they can be counted below.
                List<string> list = new List<string>();
                while (reader.Read())
                {
                    list.Add(reader["UUID"].ToString());
                }

                mDB.Close();
                // Any matching row means the agent has a mapping; errors leave the answer false.
                if (list.Count > 0)
                {
                    bRes = true;
                }
            }
            catch (Exception e)
            {
                e.ToString();
            }

            return bRes;
        }
        #endregion
	}
}
