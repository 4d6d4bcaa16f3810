/*
 * Copies each agent's memory module rows (capacity, part number, serial number, speed) from a
 * SQLite source into per-agent RAM stores from ADBHWInnerFactory. GetFromOldDB fills dicMigData
 * with one list per UUID in the inherited listUUID, and Migrate converts and inserts those lists,
 * so Action reads before it writes.
 */
using dBAccess;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace MigMgr
{
	internal class DBUUIDRAMMigraterV1 : DBUUIDAndTypeMigraterV1<List<RAMV1>>
	{
		#region 舊刪
		private string strRAMQCommand = "SELECT UUID , Capacity , PartNumber , SerialNumber , Speed FROM RAMList WHERE ( UUID = @UUID );";

		public DBUUIDRAMMigraterV1(string strSrcPath, string strDBPath) : base(strSrcPath, strDBPath) 
		{
			this.dicMigData = new Dictionary<string, List<RAMV1>>();
		}

		#endregion

		protected string GetQueryCommand(string UUID)
		{
			return strRAMQCommand;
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
						List<RAMV1> listSD = new List<RAMV1>();
						while (reader.Read())
						{
							listSD.Add(new RAMV1()
							{
								capacity = reader["Capacity"].ToString(),
								partNumber = reader["PartNumber"].ToString(),
								serialNumber = reader["SerialNumber"].ToString(),
								speed = reader["Speed"].ToString()
							});
						}
						// Agents with no rows get an empty list. Add throws on a UUID already
						// present, and the swallowed exception ends the read for all later agents.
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
				IHWRAMMgr dbHWRAMMgr = ADBHWInnerFactory.CreateHWRAMMgr(this._strDBPath, UUID);

				// Only agents that have an entry are inserted; a manager is still created for each
				// UUID in listUUID.
				if (dicMigData.ContainsKey(UUID))
				{
					List<RAM> listData = dicMigData[UUID].Select(e => new RAM()
					{
						capacity = e.capacity,
						partNumber = e.partNumber,
						serialNumber = e.serialNumber,
						speed = e.speed
					}).ToList<RAM>();

					dbHWRAMMgr.Insert(ref listData);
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
