using CommLib;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using dBAccess;

namespace MigMgr
{
	/// <summary>
	/// Moves IntelAMTList rows per UUID into the IntelAMT manager, copying Version, UserName and
	/// Password.
	/// </summary>
	class DBUUIDIntelAMTV1 : DBUUIDAndTypeMigraterV1<List<INTELAMTV1>>
	{
        private string strIntelAMTQCommand = "SELECT UUID , Version , UserName, Password FROM IntelAMTList WHERE ( UUID = @UUID );";

        public DBUUIDIntelAMTV1(string strSrcPath, string strDBPath) : base(strSrcPath, strDBPath)
        {
            dicMigData = new Dictionary<string, List<INTELAMTV1>>();
        }
        protected string GetQueryCommand(string UUID)
        {
            // The template contains no {0}, so Format leaves it as is. The UUID is passed only via
            // @UUID.
            return String.Format(strIntelAMTQCommand, UUID);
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
                    List<INTELAMTV1> amtlist = new List<INTELAMTV1>();
                    while (reader.Read())
                    {
                        // All three values are copied as text. A NULL column arrives as an empty
                        // string, because DBNull.ToString() returns one.
                        amtlist.Add(new INTELAMTV1
                        {
                            Version = reader["Version"].ToString(),
                            UserName = reader["UserName"].ToString(),
                            Password = reader["Password"].ToString(),
                        });


                    }
                    // If a UUID repeats in listUUID, Add throws. The catch below then skips every
                    // later UUID.
                    dicMigData.Add(encodedUUID, amtlist);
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
				var intelamtmgr = ADBHWInnerFactory.CreateIntelAMTMgr(_strDBPath, UUID);
				// Only UUIDs recorded by GetFromOldDB are inserted. An empty list is still
				// inserted.
				if (dicMigData.ContainsKey(UUID))
				{
					var amtlist = dicMigData[UUID].Select(e => new INTELAMT
					{
						Version = e.Version,
						UserName = e.UserName,
						Password = e.Password,
					}).ToList();

					intelamtmgr.Insert(ref amtlist);
				}
			}
        }
        public override void Action()
        {
            // Migrate depends on the data collected by GetFromOldDB, so the order matters.
            this.GetFromOldDB();
            this.Migrate();
        }

    }
}
