/*
 * Moves optical drive records, with name, serial number and media type, from the ODDList table of
 * the source SQLite database into the target store for each machine UUID. GetFromOldDB reads one
 * ODDV1 list per UUID in the inherited listUUID into dicMigData. Migrate converts each stored list
 * to ODD objects and inserts it via a manager for that UUID. Action runs GetFromOldDB first so
 * that Migrate has data to write.
 */
using CommLib;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using dBAccess;

namespace MigMgr
{

	class DBUUIDODDMigraterV1 : DBUUIDAndTypeMigraterV1<List<ODDV1>>
	{
        private string strODDQCommand = "SELECT UUID , Name , SerialNumber , MediaType" +
           " FROM ODDList WHERE ( UUID = @UUID );";

        public DBUUIDODDMigraterV1(string strSrcPath, string strDBPath) : base(strSrcPath, strDBPath)
        {
            dicMigData = new Dictionary<string, List<ODDV1>>();
        }

        protected string GetQueryCommand(string UUID)
        {
            // Returns the template as is, because it contains no {0}; the UUID reaches SQLite only
            // as the @UUID parameter.
            return String.Format(strODDQCommand, UUID);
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
                        List<ODDV1> Oddlist = new List<ODDV1>();
                        while (reader.Read())
                        {
                            // NULL values in SerialNumber or MediaType become empty strings, since
                            // DBNull.ToString returns "".
                            Oddlist.Add(new ODDV1
                            {
                                name = reader["Name"].ToString(),
                                serialNumber = reader["SerialNumber"].ToString(),
                                mediatype = reader["MediaType"].ToString(),
                            });


                        }
                        // After an exception the catch ends the loop, so UUIDs later in listUUID
                        // get no entry here and Migrate skips them.
                        dicMigData.Add(encodedUUID, Oddlist);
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
                var oddmgr = ADBHWInnerFactory.CreateHWODDMgr(_strDBPath, UUID);
                // ContainsKey guards the indexer below, which would throw KeyNotFoundException for
                // a UUID the read step missed.
                if (dicMigData.ContainsKey(UUID))
                {
                    var Odds = dicMigData[UUID].Select(e => new ODD
                    {
                        name = e.name,
                        serialNumber = e.serialNumber,
                        mediatype = e.mediatype,
                    }).ToList();

                    oddmgr.Insert(ref Odds);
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
