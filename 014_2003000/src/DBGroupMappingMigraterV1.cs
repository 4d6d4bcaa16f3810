/*
 * Copies group membership, meaning pairs of group name and agent UUID, from the source database to
 * the target. GetGroupMapping fills listGroupList from every row of SQLQueryCommand.
 * MigrateGroupMapping converts those entries to the target GroupMapping type and inserts them in
 * one call. Action runs the read before the insert, since the insert only sees what the read has
 * already collected.
 */
using System.Collections.Generic;
using System.Data.SQLite;
using dBAccess;
using System;
using System.Linq;

namespace MigMgr
{
	/// <summary>
	/// Migration for group mapping table in Database 
	/// </summary>
    internal class DBGroupMappingMigraterV1 : DBGroupMappingMigrater<GroupMappingV1>
	{
		#region Constructors and Destructors
        public DBGroupMappingMigraterV1(string strSrcPath, string strDBPath)
            : base(strSrcPath, strDBPath)
		{
            // The list starts empty. Reads append without clearing, so a repeated read duplicates
            // pairs.
            listGroupList = new List<GroupMappingV1>();
		}
		#endregion

		#region Methods

        public override void GetGroupMapping()
		{
			SQLiteConnection conn = null;
			try
			{
                conn = new SQLiteConnection(SQLConnectionString);
                conn.Open();
                var comm = conn.CreateCommand();
                comm.CommandText = SQLQueryCommand;
                var reader = comm.ExecuteReader();
                // Each row's UUID column becomes AgentUUID and its GroupName column becomes
                // GroupName.
                while (reader.Read())
                {
					// see DB scheme
                    listGroupList.Add(new GroupMappingV1
                            {
                                GroupName = reader["GroupName"].ToString(),
                                AgentUUID = reader["UUID"].ToString(),
                            });
                }
			}
			catch(Exception e)
			{
				// Rethrows unchanged after the finally block closes the connection.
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
		
		public override void MigrateGroupMapping()
		{
			IGroupMappingMgr interGroupMapping = BRAVATRAInnerAgentFactory.CreateGroupMappingMgr(_strDBPath);
            // Field-for-field conversion from the V1 entry to the target type. An empty source
            // list results in an empty insert.
            List<GroupMapping> listGroupMapping = listGroupList.Select(e => new GroupMapping
			{
				AgentUUID = e.AgentUUID,
				GroupName = e.GroupName
			}).ToList();

			interGroupMapping.Insert(ref listGroupMapping);
		}

		public override void Action()
		{
            GetGroupMapping();
            MigrateGroupMapping();
		}
		#endregion
	}
}
