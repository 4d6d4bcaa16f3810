/*
 * Migrates modem entries, with name, port number and provider name, from the ModemList table of
 * the source SQLite database into the target store for each machine UUID. GetFromOldDB reads them
 * into MODEMV1 lists and stores them in dicMigData under each UUID of the inherited listUUID that
 * it reaches. Migrate turns each list into MODEM objects and hands them to a per-UUID manager.
 * Action runs the two in that order.
 */
using CommLib;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using dBAccess;

namespace MigMgr
{
	class DBUUIDMODEMMigraterV1 : DBUUIDAndTypeMigraterV1<List<MODEMV1>>
	{
        private string strMODEMQCommand = "SELECT UUID , Name , PortNumber , ProviderName" +
           " FROM ModemList WHERE ( UUID = @UUID );";

        public DBUUIDMODEMMigraterV1(string strSrcPath, string strDBPath) : base(strSrcPath, strDBPath)
        {
            dicMigData = new Dictionary<string, List<MODEMV1>>();
        }
        protected string GetQueryCommand(string UUID)
        {
            return String.Format(strMODEMQCommand, UUID);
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
                    List<MODEMV1> modemlist = new List<MODEMV1>();
                    while (reader.Read())
                    {
                        // PortNumber is kept as text in port: ToString turns whatever SQLite
                        // returns into a string, so an integer 3 becomes "3".
                        modemlist.Add(new MODEMV1
                        {
                            name = reader["Name"].ToString(),
                            port = reader["PortNumber"].ToString(),
                            providername = reader["ProviderName"].ToString(),

                        });


                    }
                    dicMigData.Add(encodedUUID, modemlist);
                }
            }
            catch (Exception) { }
            finally
            {
                // Closing in finally releases the connection whether the loop finished or an
                // exception was swallowed.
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
                var modemmgr = ADBHWInnerFactory.CreateHWModemMgr(_strDBPath, UUID);
                // The UUIDs skipped here are those the read loop never stored, because an
                // exception stopped it first.
                if (dicMigData.ContainsKey(UUID))
                {
                    var Modems = dicMigData[UUID].Select(e => new MODEM
                    {
                        name = e.name,
                        port = e.port,
                        providername = e.providername,
                    }).ToList();

                    modemmgr.Insert(ref Modems);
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
