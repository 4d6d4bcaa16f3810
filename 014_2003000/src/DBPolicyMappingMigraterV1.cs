/*
 * Copies agent policy mappings (UUID, current policy and previous policy) from a SQLite source
 * into the target store. GetPolicyMapping appends rows to the inherited listPolicyMapping, and
 * MigratePolicyMapping converts that list and inserts it in one call, so Action must read before
 * migrating.
 */
using dBAccess;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MigMgr
{
	internal class DBPolicyMappingMigraterV1 : DBPolicyMappingMigrater<PolicyMappingV1>
	{
		public DBPolicyMappingMigraterV1(string strSrcPath, string strDBPath) : base(strSrcPath, strDBPath) 
		{ 
			base.listPolicyMapping = new List<PolicyMappingV1>();
		}

		#region 舊刪
		public override void GetPolicyMapping()
		{
			try
			{
				using (System.Data.SQLite.SQLiteConnection sqlconnection = new System.Data.SQLite.SQLiteConnection(SQLConnectionString))
				{
					sqlconnection.Open();

					System.Data.SQLite.SQLiteCommand sqlcommand = sqlconnection.CreateCommand();
					sqlcommand.CommandText = SQLQueryCommand;
					System.Data.SQLite.SQLiteDataReader reader = sqlcommand.ExecuteReader();
					// Rows are appended without clearing the list, so a second call to
					// GetPolicyMapping adds every row again.
					while (reader.Read())
					{
						listPolicyMapping.Add(new PolicyMappingV1()
						{
							AgentUUID = reader["UUID"].ToString(),
							CurrentPolicy = reader["CurrentPolicy"].ToString(),
							PreviousPolicy = reader["PreviousPolicy"].ToString()
						});
					}
				}
			}
			catch (Exception)
			{
				// This reader rethrows, so a read failure leaves Action before
				// MigratePolicyMapping runs.
				throw;
			}
		}
		#endregion

		#region 目的版
		public override void MigratePolicyMapping()
		{
			IPolicyMappingMgr dbPMMgr = BRAVATRAInnerAgentFactory.CreatePolicyMappingMgr(_strDBPath);

			// Each PolicyMappingV1 becomes a dBAccess PolicyMapping with the same three values; an
			// empty list still reaches Insert.
			List<PolicyMapping> listPM = listPolicyMapping
				.Select(e => new PolicyMapping()
			{
				AgentUUID = e.AgentUUID,
				CurrentPolicy = e.CurrentPolicy,
				PreviousPolicy = e.PreviousPolicy
			}).ToList<PolicyMapping>();

			dbPMMgr.Insert(ref listPM);
		}
		#endregion

		public override void Action()
		{
			GetPolicyMapping();
			MigratePolicyMapping();
		}
	}
}
