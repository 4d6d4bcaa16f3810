/*
 * Copies each agent's installed software list (name, publisher, version, date) from a SQLite
 * source into per-agent software stores created by BRAVATRAFactory. The read caches one list per
 * UUID from the inherited listUUID in dicMigData, and Migrate converts and inserts each cached
 * list, so Action must call GetFromOldDB first.
 */
using dBAccess;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace MigMgr
{
	internal class DBUUIDSoftwateMigraterV1 : DBUUIDAndTypeMigraterV1<List<SoftwareV1>>
	{
		#region 舊刪
		private string strSoftQCommand = "SELECT Name , Publisher , Version , Date FROM softwareList WHERE ( UUID = @UUID );";

		public DBUUIDSoftwateMigraterV1(string strSrcPath, string strDBPath) : base(strSrcPath, strDBPath) 
		{
			this.dicMigData = new Dictionary<string, List<SoftwareV1>>();
		}

		#endregion

		protected string GetQueryCommand(string UUID)
		{
			return strSoftQCommand;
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
						List<SoftwareV1> listSD = new List<SoftwareV1>();
						while (reader.Read())
						{
							listSD.Add(new SoftwareV1()
							{
								name = reader["Name"].ToString(),
								publisher = reader["Publisher"].ToString(),
								date = reader["Date"].ToString(),
								version = reader["Version"].ToString()
							});
						}
						// An agent with no rows stores an empty list. Add throws on a repeated
						// UUID, and the silent catch then stops reading the rest.
						dicMigData.Add(UUID, listSD);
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
				ISoftware dbswMgr = BRAVATRAFactory.CreateSoftware(this._strDBPath, UUID);

				// Agents the read never reached are skipped; empty lists still go to Insert.
				if (dicMigData.ContainsKey(UUID))
				{
					List<Software> listData = dicMigData[UUID].Select(e => new Software()
					{
						name = e.name,
						publisher = e.publisher,
						date = e.date,
						version = e.version
					}).ToList<Software>();

					dbswMgr.Insert(ref listData);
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
