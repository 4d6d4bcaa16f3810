/*
 * Transfers chipset names from the ChipsetList table of the source SQLite database to the target
 * store for each machine UUID. GetFromOldDB reads the rows for every UUID in the inherited
 * listUUID into CHIPSETV1 lists held in dicMigData. Migrate converts those lists to CHIPSET
 * objects and passes each to a manager created for its UUID. Action runs the read before the
 * write.
 */
using CommLib;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using dBAccess;

namespace MigMgr
{
	class DBUUIDCHIPSETMigraterV1 : DBUUIDAndTypeMigraterV1<List<CHIPSETV1>>
	{
        private string strChipsetQCommand = "SELECT UUID , Name FROM ChipsetList" +
           " WHERE ( UUID = @UUID );";



        public DBUUIDCHIPSETMigraterV1(string strSrcPath, string strDBPath) : base(strSrcPath, strDBPath)
        {
            dicMigData = new Dictionary<string, List<CHIPSETV1>>();
        }
        protected string GetQueryCommand(string UUID)
        {
            // With no placeholder in the template, the UUID argument has no effect on the returned
            // text; filtering depends on the @UUID parameter added afterwards.
            return String.Format(strChipsetQCommand, UUID);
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
                    // The parameter must be added before ExecuteReader, since the command text
                    // refers to @UUID.
                    cmd.Parameters.AddWithValue("@UUID", encodedUUID);
                    SQLiteDataReader reader = cmd.ExecuteReader();
                    List<CHIPSETV1> Chipsetlist = new List<CHIPSETV1>();
                    while (reader.Read())
                    {
                        Chipsetlist.Add(new CHIPSETV1
                        {
                            name = reader["Name"].ToString(),
                        });


                    }
                    // Each UUID's list is stored even when empty, so Migrate can tell a UUID with
                    // no chipsets from one the loop never reached.
                    dicMigData.Add(encodedUUID, Chipsetlist);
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
                var chipsetmgr = ADBHWInnerFactory.CreateChipsetMgr(_strDBPath, UUID);
                if (dicMigData.ContainsKey(UUID))
                {
                    var ChipSet = dicMigData[UUID].Select(e => new CHIPSET
                    {
                        name = e.name,
                    }).ToList();

                    chipsetmgr.Insert(ref ChipSet);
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
