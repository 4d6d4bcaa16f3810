/*
 * Copies hard disk records from the HDDList table of the source SQLite database into the target
 * store, per machine UUID. GetFromOldDB gathers caption, serial number, size and interface type
 * for each UUID in the inherited listUUID into HDDV1 lists in dicMigData. Migrate copies those
 * four values into HDD objects and inserts each list through a manager made for its UUID. Action
 * runs the read first, as Migrate works only from dicMigData.
 */
using CommLib;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using dBAccess;

namespace MigMgr
{
    class DBUUIDHDDMigraterV1 : DBUUIDAndTypeMigraterV1<List<HDDV1>>
    {
        private string strHDDQCommand = "SELECT UUID , Caption , SerialNumber , Size , InterfaceType" +
           " FROM HDDList WHERE ( UUID = @UUID );";


        public DBUUIDHDDMigraterV1(string strSrcPath, string strDBPath) : base(strSrcPath, strDBPath)
        {
            dicMigData = new Dictionary<string, List<HDDV1>>();
        }
        protected string GetQueryCommand(string UUID)
        {
            return String.Format(strHDDQCommand, UUID);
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
                    List<HDDV1> hddlist = new List<HDDV1>();
                    while (reader.Read())
                    {
                        // Every column is stored as text via ToString. A NULL column comes back as
                        // DBNull, whose ToString gives an empty string, so a missing Size becomes
                        // "" rather than null.
                        hddlist.Add(new HDDV1
                        {
                            caption = reader["Caption"].ToString(),
                            serialNumber = reader["SerialNumber"].ToString(),
                            size = reader["Size"].ToString(),
                            interfacetype = reader["InterfaceType"].ToString(),
                        });


                    }
                    // An exception anywhere in the loop, such as Add meeting a UUID already
                    // present, is swallowed below and leaves later UUIDs unread.
                    dicMigData.Add(encodedUUID, hddlist);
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
            foreach(var UUID in listUUID)
            {
                var hddmgr = ADBHWInnerFactory.CreateHWHDDMgr(_strDBPath, UUID);
                if (dicMigData.ContainsKey(UUID))
                {
                    // The values are copied field by field from the V1 shape, so any HDD member
                    // not set here keeps its default.
                    var hdds = dicMigData[UUID].Select(e => new HDD
                    {
                        caption = e.caption,
                        serialNumber = e.serialNumber,
                        size = e.size,
                        interfacetype = e.interfacetype,
                    }).ToList();
                    
                    hddmgr.Insert(ref hdds);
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
