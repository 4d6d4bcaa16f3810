/*
 * Copies network adapter records, with name, MAC, manufacturer and type, from the
 * NetworkAdapterList table of the source SQLite database into the target store, grouped by machine
 * UUID. GetFromOldDB queries once per UUID in the inherited listUUID over one shared connection
 * and keeps the NETWORKV1 lists in dicMigData. Migrate maps them to NETWORK objects and inserts
 * each list through a manager created for that UUID. Action calls the read step before the write
 * step.
 */
using CommLib;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using dBAccess;

namespace MigMgr
{
    class DBUUIDNETWORKMigraterV1 : DBUUIDAndTypeMigraterV1<List<NETWORKV1>>
    {
        private string strNETWORKQCommand = "SELECT UUID , Name , MAC , Manufacturer , Type" +
           " FROM NetworkAdapterList WHERE ( UUID = @UUID );";

        public DBUUIDNETWORKMigraterV1(string strSrcPath, string strDBPath) : base(strSrcPath, strDBPath)
        {
            dicMigData = new Dictionary<string, List<NETWORKV1>>();
        }

        protected string GetQueryCommand(string UUID)
        {
            return String.Format(strNETWORKQCommand, UUID);
        }

        public override void GetFromOldDB()
        {

            // Kept null until the constructor succeeds, so the finally block can tell whether
            // there is a connection to close.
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
                    List<NETWORKV1> networklist = new List<NETWORKV1>();
                    while (reader.Read())
                    {
                        networklist.Add(new NETWORKV1
                        {
                            name = reader["Name"].ToString(),
                            mac = reader["MAC"].ToString(),
                            manufacturer = reader["Manufacturer"].ToString(),
                            type = reader["Type"].ToString(),
                        });


                    }
                    // The list is stored even when the reader returned no rows. A repeated UUID
                    // makes Add throw and, through the empty catch, stops reading the rest.
                    dicMigData.Add(encodedUUID, networklist);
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
                // One manager is built per UUID from the target path and that UUID, whether or not
                // data was read for it.
                var networkmgr = ADBHWInnerFactory.CreateHWNetworkMgr(_strDBPath, UUID);
                if (dicMigData.ContainsKey(UUID))
                {
                    var Networks = dicMigData[UUID].Select(e => new NETWORK
                    {
                        name = e.name,
                        mac = e.mac,
                        manufacturer = e.manufacturer,
                        type = e.type,
                    }).ToList();

                    networkmgr.Insert(ref Networks);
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
