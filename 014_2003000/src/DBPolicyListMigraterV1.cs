/*
 * Copies policy names from the source database to the target. GetPolicyList reads the PolicyName
 * column of every row into listPolicy, and MigratePolicyList inserts them through the policy-list
 * manager for the target path. Action runs the read first.
 */
using System.Collections.Generic;
using System.Data.SQLite;
using dBAccess;
using System;

namespace MigMgr
{
	/// <summary>
	/// Migration for policy table in Database 
	/// </summary>
	internal class DBPolicyListMigraterV1 : DBPolicyListMigrater<string>
	{
		#region Constructors and Destructors
		public DBPolicyListMigraterV1(string strSrcPath, string strDBPath) : base(strSrcPath, strDBPath)
		{
            // The list starts empty and is only ever appended to, so a repeated read duplicates
            // names.
            listPolicy = new List<string>();
		}
		#endregion

		#region Methods

        public override void GetPolicyList()
		{
			SQLiteConnection conn = null;
			try
			{
                conn = new SQLiteConnection(SQLConnectionString);
                conn.Open();
                var comm = conn.CreateCommand();
                comm.CommandText = SQLQueryCommand;
                var reader = comm.ExecuteReader();
                while (reader.Read())
                {
					// see DB scheme
					listPolicy.Add(reader["PolicyName"].ToString());
                }
			}
			catch (Exception e)
			{
				// Rethrows with the original stack trace, and the finally block still closes the
				// connection.
				throw;
			}
			finally
			{
                if (conn != null)
                {
                    conn.Close();
                }
			}
		}

        public override void MigratePolicyList()
		{
			IPolicyListMgr interPolicyList = BRAVATRAInnerAgentFactory.CreatePolicyListMgr(_strDBPath);
            // Policies are inserted one name per call, whereas the group list and mappings go in
            // as a single list.
            foreach (var element in listPolicy)
            {
            	interPolicyList.Insert(element);
            }
		}

		public override void Action()
		{
            GetPolicyList();
            MigratePolicyList();
		}
		#endregion
	}
}
