/*
 * Copies each agent's installed hotfix list from a SQLite source into per-agent hotfix stores
 * created by BRAVATRAFactory. GetFromOldDB queries once per UUID in the inherited listUUID and
 * caches each result list in dicMigData. Migrate converts and inserts the cached lists, so Action
 * reads first.
 */
using dBAccess;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MigMgr
{
	internal class DBUUIDHotfixMigraterV1:DBUUIDAndTypeMigraterV1<List<HotfixV1>>
	{
		#region 舊刪
		private string strHotfixQCommand = "SELECT HostfixID , Description , Date , Publisher FROM hotfixList WHERE (UUID = @UUID);";

		public DBUUIDHotfixMigraterV1(string strSrcPath, string strDBPath) : base(strSrcPath, strDBPath) 
		{
			this.dicMigData = new Dictionary<string, List<HotfixV1>>();
		}

		#endregion

		protected string GetQueryCommand(string UUID)
		{
			return strHotfixQCommand;
		}

		#region 舊刪
		public override void GetFromOldDB()
		{
			try
			{
				using (System.Data.SQLite.SQLiteConnection sqlconnection = new System.Data.SQLite.SQLiteConnection(SQLConnectionString))
				{
					sqlconnection.Open();

					foreach (string UUID in listUUID)
					{
						System.Data.SQLite.SQLiteCommand sqlcommand = sqlconnection.CreateCommand();
						sqlcommand.CommandText = GetQueryCommand(UUID);
						sqlcommand.Parameters.AddWithValue("@UUID", UUID);
						System.Data.SQLite.SQLiteDataReader reader = sqlcommand.ExecuteReader();
						List<HotfixV1> listHtf = new List<HotfixV1>();
						while (reader.Read())
						{
							// The source column is named HostfixID and is mapped to id.
							listHtf.Add(new HotfixV1()
							{
								description = reader["Description"].ToString(),
								date = reader["Date"].ToString(),
								id = reader["HostfixID"].ToString(),
								publisher = reader["Publisher"].ToString()
							});
						}

						// A repeated UUID makes Add throw; the swallowed exception stops the read
						// and leaves the remaining agents without entries.
						dicMigData.Add(UUID, listHtf);
					}
				}
			}
			catch (Exception)
			{
			}
		}
		#endregion

		public override void Migrate()
		{
			foreach (string UUID in listUUID)
			{
				IHotfix dbHotfix = BRAVATRAFactory.CreateHotfix(_strDBPath, UUID);

				// Agents missing from dicMigData are skipped; an agent with zero hotfix rows still
				// gets an Insert with an empty list.
				if (dicMigData.ContainsKey(UUID))
				{
					List<Hotfix> listData = dicMigData[UUID].Select(e => new Hotfix()
					{
						description = e.description,
						id = e.id,
						date = e.date,
						publisher = e.publisher
					}).ToList<Hotfix>();

					dbHotfix.Insert(ref listData);
				}
			}
		}

		public override void Action()
		{
			GetFromOldDB();
			Migrate();
		}
	}
}
