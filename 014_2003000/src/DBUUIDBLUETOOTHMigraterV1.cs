/*
 * Copies Bluetooth device names from the BluetoothList table of a source SQLite database into the
 * target store, grouped by machine UUID. Action runs GetFromOldDB and then Migrate. GetFromOldDB
 * fills the inherited dicMigData with one BLUETOOTHV1 list per UUID in listUUID. Migrate converts
 * each list to BLUETOOTH objects and inserts it through a manager built for that UUID. dicMigData
 * is the only state the two steps share.
 */
using CommLib;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using dBAccess;

namespace MigMgr
{
	class DBUUIDBLUETOOTHMigraterV1 : DBUUIDAndTypeMigraterV1<List<BLUETOOTHV1>>
	{
        private string strBTQCommand = "SELECT UUID , Name" +
           " FROM BluetoothList WHERE ( UUID = @UUID );";



        public DBUUIDBLUETOOTHMigraterV1(string strSrcPath, string strDBPath) : base(strSrcPath, strDBPath)
        {
            dicMigData = new Dictionary<string, List<BLUETOOTHV1>>();
        }
        /// <summary>
        /// The template holds no {0} placeholder, so String.Format returns it unchanged and the
        /// UUID never enters the SQL text.
        /// </summary>
        protected string GetQueryCommand(string UUID)
        {
            return String.Format(strBTQCommand, UUID);
        }

        public override void GetFromOldDB()
        {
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
                    List<BLUETOOTHV1> Btlist = new List<BLUETOOTHV1>();
                    while (reader.Read())
                    {
                        Btlist.Add(new BLUETOOTHV1
                        {
                            name = reader["Name"].ToString(),
                        });


                    }
                    // If listUUID repeats a UUID, this Add throws. The empty catch then ends the
                    // loop and keeps the lists already stored.
                    dicMigData.Add(encodedUUID, Btlist);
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
                var btmgr = ADBHWInnerFactory.CreateBluetoothMgr(_strDBPath, UUID);
                // A UUID that matched no rows still has an empty list and reaches Insert; only
                // UUIDs the loop never reached after a failure are skipped.
                if (dicMigData.ContainsKey(UUID))
                {
                    var Btlist = dicMigData[UUID].Select(e => new BLUETOOTH
                    {
                        name = e.name
                    }).ToList();

                    btmgr.Insert(ref Btlist);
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
