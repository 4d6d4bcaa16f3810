/*
 * Copies sound device names and manufacturers from the SoundDeviceList table of the source SQLite
 * database into the target store, per machine UUID. GetFromOldDB fills dicMigData with a
 * SOUNDDEVICEV1 list for each UUID in the inherited listUUID. Migrate maps those lists to
 * SOUNDDEVICE objects and inserts each through a manager created for its UUID. Action calls them
 * read first, then write.
 */
using CommLib;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using dBAccess;

namespace MigMgr
{
    class DBUUIDSoundMigraterV1 : DBUUIDAndTypeMigraterV1<List<SOUNDDEVICEV1>>
    {
        private string strSoundQCommand = "SELECT UUID , Name , Manufacturer" +
           " FROM SoundDeviceList WHERE ( UUID = @UUID );";



        public DBUUIDSoundMigraterV1(string strSrcPath, string strDBPath) : base(strSrcPath, strDBPath)
        {
            // The dictionary lives as long as the instance. A second GetFromOldDB on the same
            // object meets keys already present, Add throws, and the read stops at once.
            dicMigData = new Dictionary<string, List<SOUNDDEVICEV1>>();
        }
        protected string GetQueryCommand(string UUID)
        {
            return String.Format(strSoundQCommand, UUID);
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
                    List<SOUNDDEVICEV1> Soundlist = new List<SOUNDDEVICEV1>();
                    while (reader.Read())
                    {
                        // Rows map Name and Manufacturer only; for a UUID with two sound devices
                        // the list holds two entries in reader order.
                        Soundlist.Add(new SOUNDDEVICEV1
                        {
                            name = reader["Name"].ToString(),
                            manufacturer = reader["Manufacturer"].ToString(),
                        });


                    }
                    dicMigData.Add(encodedUUID, Soundlist);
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
                var soundmgr = ADBHWInnerFactory.CreateSoundDeviceMgr(_strDBPath, UUID);
                if (dicMigData.ContainsKey(UUID))
                {
                    // Converted field by field, so any other SOUNDDEVICE members keep their
                    // defaults.
                    var Sounds = dicMigData[UUID].Select(e => new SOUNDDEVICE
                    {
                        name = e.name,
                        manufacturer = e.manufacturer,
                    }).ToList();

                    soundmgr.Insert(ref Sounds);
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
