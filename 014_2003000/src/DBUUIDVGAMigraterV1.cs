/*
 * Copies each agent's display adapter rows (name, adapter compatibility, adapter RAM) from a
 * SQLite source into per-agent VGA stores from ADBHWInnerFactory. GetFromOldDB caches one list per
 * UUID of the inherited listUUID in dicMigData, and Migrate converts and inserts each cached list,
 * so Action reads before writing.
 */
using dBAccess;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace MigMgr
{
	internal class DBUUIDVGAMigraterV1 : DBUUIDAndTypeMigraterV1<List<VGAV1>>
	{
		#region 舊刪
		private string strVGAQCommand = "SELECT UUID , Name , AdapterCompatibility , AdapterRAM FROM VGAList WHERE ( UUID = @UUID );";

		public DBUUIDVGAMigraterV1(string strSrcPath, string strDBPath) : base(strSrcPath, strDBPath) 
		{
			this.dicMigData = new Dictionary<string, List<VGAV1>>();
		}

		#endregion

		protected string GetQueryCommand(string UUID)
		{
			return strVGAQCommand;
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
						List<VGAV1> listSD = new List<VGAV1>();
						while (reader.Read())
						{
							listSD.Add(new VGAV1()
							{
								name = reader["Name"].ToString(),
								adaptercompatibility = reader["AdapterCompatibility"].ToString(),
								adapterram = reader["AdapterRAM"].ToString()
							});
						}
						// An agent with no rows gets an empty list. A repeated UUID makes Add
						// throw, and the silent catch then leaves later agents unread.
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
				IHWVGAMgr dbHWVGAMgr = ADBHWInnerFactory.CreateHWVGAMgr(this._strDBPath, UUID);

				// Only agents with a cached list are inserted, though a manager is created for
				// every UUID.
				if (dicMigData.ContainsKey(UUID))
				{
					List<VGA> listData = dicMigData[UUID].Select(e => new VGA()
					{
						name = e.name,
						adaptercompatibility = e.adaptercompatibility,
						adapterram = e.adapterram
					}).ToList<VGA>();

					dbHWVGAMgr.Insert(ref listData);
				}
			}
		}

		public override void Action()
		{
			this.GetFromOldDB();
			this.Migrate();
		}
	}
}
