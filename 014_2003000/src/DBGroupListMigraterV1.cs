/*
 * Copies group names from the source database to the target. GetGroupList reads the GroupName
 * column of every row returned by SQLQueryCommand into listGroup, and MigrateGroupList hands that
 * list to the group-list manager for the target path. Action runs the two in that order.
 */
using System.Collections.Generic;
using System.Data.SQLite;
using dBAccess;
using System;

namespace MigMgr
{
	/// <summary>
	/// Migration for group list table in Database 
	/// </summary>
	internal class DBGroupListMigraterV1 : DBGroupListMigrater<string>
	{
		#region Constructors and Destructors
		public DBGroupListMigraterV1(string strSrcPath, string strDBPath) : base(strSrcPath, strDBPath)
		{
            // The list starts empty. GetGroupList only appends to it, so calling it twice
            // duplicates every name.
            listGroup = new List<string>();
		}
		#endregion

		#region Methods

        public override void GetGroupList()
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
					// see DB schema
					listGroup.Add(reader["GroupName"].ToString());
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

        public override void MigrateGroupList()
		{
            IGroupListMgr interGroupList = BRAVATRAInnerAgentFactory.CreateGroupListMgr(_strDBPath);
			// The whole list goes to the target in one Insert call.
			interGroupList.Insert(ref listGroup);
		}

		public override void Action()
		{
            GetGroupList();
            MigrateGroupList();
		}
		#endregion
	}
}
