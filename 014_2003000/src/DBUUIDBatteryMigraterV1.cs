/*
 * Moves battery names from the BatteryList table of the source SQLite database into the target
 * store, keyed by machine UUID. GetFromOldDB opens a single connection, queries once per UUID in
 * the inherited listUUID and stores each BATTERYV1 list in dicMigData. Migrate walks listUUID
 * again, maps the stored lists to BATTERY objects and inserts them through a per-UUID manager.
 * Action calls them in that order because Migrate reads nothing but dicMigData.
 */
using CommLib;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using dBAccess;

namespace MigMgr
{
	class DBUUIDBatteryMigraterV1 : DBUUIDAndTypeMigraterV1<List<BATTERYV1>>
	{
        private string strBatteryQCommand = "SELECT UUID , Name FROM BatteryList" +
           " WHERE ( UUID = @UUID );";



        public DBUUIDBatteryMigraterV1(string strSrcPath, string strDBPath) : base(strSrcPath, strDBPath)
        {
            dicMigData = new Dictionary<string, List<BATTERYV1>>();
        }
        protected string GetQueryCommand(string UUID)
        {
            return String.Format(strBatteryQCommand, UUID);
        }

        public override void GetFromOldDB()
        {
                // Declared outside try so that finally can close whatever connection was opened;
                // it stays null if the constructor threw.
                SQLiteConnection cn = null;
                try
                {
                    cn = new SQLiteConnection(SQLConnectionString);
                    cn.Open();

                    foreach (var encodedUUID in listUUID)
                    {
                        SQLiteCommand cmd = cn.CreateCommand();
                        cmd.CommandText = GetQueryCommand(encodedUUID);
                        cmd.Parameters.AddWithValue("@UUID", encodedUUID);
                        SQLiteDataReader reader = cmd.ExecuteReader();
                        List<BATTERYV1> Batterylist = new List<BATTERYV1>();
                        while (reader.Read())
                        {
                            Batterylist.Add(new BATTERYV1
                            {
                                name = reader["Name"].ToString(),
                            });


                        }
                        // Any exception in the loop, including a duplicate UUID at this Add, is
                        // discarded by the catch below. UUIDs stored before it still migrate.
                        dicMigData.Add(encodedUUID, Batterylist);
                    }
                }
                catch (Exception) { }
                finally
                {
                    if (cn != null)
                    {
                        cn.Close();
                    }
                }
        }
        public override void Migrate()
        {
            foreach (var UUID in listUUID)
            {
                // The manager is created for every UUID, even one that has no entry in dicMigData
                // and so gets no Insert.
                var Batterymgr = ADBHWInnerFactory.CreateHWBatteryMgr(_strDBPath, UUID);
                if (dicMigData.ContainsKey(UUID))
                {
                    var Batterys = dicMigData[UUID].Select(e => new BATTERY
                    {
                        name = e.name,
                    }).ToList();

                    Batterymgr.Insert(ref Batterys);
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
