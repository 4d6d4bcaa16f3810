/*
 * Copies each agent's CPU rows from a SQLite source into per-agent CPU stores. GetFromOldDB runs
 * one query per UUID in the inherited listUUID and keeps the results in dicMigData, keyed by UUID.
 * Migrate then walks listUUID again, opens a CPU manager for each agent through ADBHWInnerFactory
 * and inserts that agent's converted list. Action runs the read before the write because Migrate
 * only uses what the read stored.
 */
using dBAccess;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace MigMgr
{
	internal class DBUUIDCPUMigraterV1 : DBUUIDAndTypeMigraterV1<List<CPUV1>>
	{
		#region 舊刪
		private string strCPUQCommand = "SELECT Name , Id , Type , Manufacturer , MaxClockSpeed , NumberOfCores , NumberOfLogicalProcessores FROM CPUList WHERE ( UUID = @UUID );";

		public DBUUIDCPUMigraterV1(string strSrcPath, string strDBPath) : base(strSrcPath, strDBPath) 
		{
			this.dicMigData = new Dictionary<string, List<CPUV1>>();
		}

		#endregion

		protected string GetQueryCommand(string UUID)
		{
			return strCPUQCommand;
		}

		#region 舊刪
		public override void GetFromOldDB()
		{
			try
			{
				using (System.Data.SQLite.SQLiteConnection sqlconnection = new System.Data.SQLite.SQLiteConnection(SQLConnectionString))
				{
					sqlconnection.Open();

					// All agents are queried over this one open connection, each with its own
					// command.
					foreach (string UUID in listUUID)
					{
						System.Data.SQLite.SQLiteCommand sqlcommand = sqlconnection.CreateCommand();
						sqlcommand.CommandText = GetQueryCommand(UUID);
						sqlcommand.Parameters.AddWithValue("@UUID", UUID);
						System.Data.SQLite.SQLiteDataReader reader = sqlcommand.ExecuteReader();

						List<CPUV1> listCPU = new List<CPUV1>();
						while (reader.Read())
						{
							listCPU.Add(new CPUV1()
							{
								name = reader["Name"].ToString(),
								ID = reader["Id"].ToString(),
								type = reader["Type"].ToString(),
								manufacturer = reader["Manufacturer"].ToString(),
								maxclockspeed = reader["MaxClockSpeed"].ToString(),
								numberofcores = reader["NumberOfCores"].ToString(),
								numberoflogicalprocessores = reader["NumberOfLogicalProcessores"].ToString()
							});
						}
						// An agent with no CPU rows still gets an empty list. Dictionary.Add
						// throws on a repeated UUID, and the catch below then ends the whole read,
						// so later UUIDs get no entry.
						dicMigData.Add(UUID, listCPU);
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
				IHWCPUMgr dbHWCPUMgr = ADBHWInnerFactory.CreateHWCPUMgr(this._strDBPath, UUID);

				// UUIDs without an entry, such as those left after a failed read, are skipped,
				// although their manager has already been created.
				if (dicMigData.ContainsKey(UUID))
				{
					List<CPU> listCPU = dicMigData[UUID].Select(e => new CPU()
					{
						name = e.name,
						ID = e.ID,
						type = e.type,
						manufacturer = e.manufacturer,
						maxclockspeed = e.maxclockspeed,
						numberofcores = e.numberofcores,
						numberoflogicalprocessores = e.numberoflogicalprocessores
					}).ToList<CPU>();

					dbHWCPUMgr.Insert(ref listCPU);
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
