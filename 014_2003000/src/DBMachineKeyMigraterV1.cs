/*
 * Reads the machine key and password hint from a SQLite source and inserts them into the target
 * store through BRAVATRAFactory. GetMachineKey fills the shared machineKey field, and
 * MigrateMachineKey writes whatever that field holds, so Action must run them in that order.
 * GetKey runs only the read and returns the field.
 */
using dBAccess;
using System;

namespace MigMgr
{
	internal class DBMachineKeyMigraterV1:DBMachineKeyMigrater<MachineKeyV1>
	{
		public DBMachineKeyMigraterV1(string strSrcPath, string strDBPath) : base(strSrcPath, strDBPath) 
		{
			machineKey = new MachineKeyV1();
		}

		#region 舊刪
		public override void GetMachineKey()
		{
			try
			{
				using (System.Data.SQLite.SQLiteConnection sqlconnection = new System.Data.SQLite.SQLiteConnection(SQLConnectionString))
				{
					sqlconnection.Open();

					System.Data.SQLite.SQLiteCommand sqlcommand = sqlconnection.CreateCommand();
					sqlcommand.CommandText = SQLQueryCommand;
					System.Data.SQLite.SQLiteDataReader reader = sqlcommand.ExecuteReader();
					// Every row overwrites machineKey, so only the last row is kept. If there are
					// no rows, or the read throws and the catch below swallows it, the
					// MachineKeyV1 built in the constructor is what gets migrated.
					while (reader.Read())
					{
						machineKey = new MachineKeyV1(reader["M_Key"].ToString(), reader["PWHint"].ToString());
						machineKey.machineKey = CommLib.CommFunc.DBTxtDec(machineKey.machineKey);
					}
				}
			}
			catch (Exception)
			{
			}
		}
		#endregion

		public override void MigrateMachineKey()
		{
			IMachineKey dbMachineKeyMgr = BRAVATRAFactory.CreateMachineKey(_strDBPath);
			dbMachineKeyMgr.Insert(new dBAccess.MachineKey(machineKey.machineKey, machineKey.PasswordHint));
		}

		public override void Action()
		{
			GetMachineKey();
			MigrateMachineKey();
		}

		public override MachineKeyV1 GetKey()
		{
			GetMachineKey();
			return machineKey;
		}
	}
}
