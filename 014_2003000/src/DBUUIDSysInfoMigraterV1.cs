/*
 * Copies each agent's system configuration rows from a SQLite source into per-agent stores created
 * by BRAVATRAFactory; the rows cover OS, computer system, processor, BIOS, time zone, asset tag,
 * serial number and first boot time. GetFromOldDB queries once per UUID in the inherited listUUID
 * and caches the converted rows in dicMigData, turning the first boot time text into a DateTime
 * along the way. Migrate then inserts each cached list. Action runs the read first because Migrate
 * only uses the cache.
 */
using dBAccess;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace MigMgr
{
	internal class DBUUIDSysInfoMigraterV1 : DBUUIDAndTypeMigraterV1<List<SysConfigurationV1>>
	{
		#region 舊刪
		private string strSysInfoQCommand = "SELECT OS_Name , OS_Version , OS_Manufacturer , OS_CS_Name , CS_Manufacturer , CS_Model , CS_SystemType , CS_TotalPhysicalMemory , ProcessorName , ProcessorNumberOfCores , BIOS_Manufacturer , BIOS_ReleaseDate , BIOS_SMBIOS_Version , BIOS_SMBIOS_MajorVersion , BIOS_SMBIOS_MinorVersion , TimezoneStandardName , AssetTag , SerialNumber , FirstBootTime FROM SysConfigurationList WHERE (UUID = @UUID );";

		public DBUUIDSysInfoMigraterV1(string strSrcPath, string strDBPath) : base(strSrcPath, strDBPath) 
		{
			this.dicMigData = new Dictionary<string, List<SysConfigurationV1>>();
		}

		#endregion

		protected string GetQueryCommand(string UUID)
		{
			return strSysInfoQCommand;
		}

		#region 舊刪
		public override void GetFromOldDB()
		{
			try
			{
				using (System.Data.SQLite.SQLiteConnection sqlconnection = new System.Data.SQLite.SQLiteConnection(SQLConnectionString))
				{
					sqlconnection.Open();

					foreach (string UUID in listUUID)
					{
						System.Data.SQLite.SQLiteCommand sqlcommand = sqlconnection.CreateCommand();
						sqlcommand.CommandText = GetQueryCommand(UUID);
						sqlcommand.Parameters.AddWithValue("@UUID", UUID);
						System.Data.SQLite.SQLiteDataReader reader = sqlcommand.ExecuteReader();
						List<SysConfigurationV1> listSD = new List<SysConfigurationV1>();
						while (reader.Read())
						{
							//解決時間格式錯誤
							string strFbt = reader["FirstBootTime"].ToString();
							// Stays default(DateTime), which is DateTime.MinValue, unless the text
							// below parses into a valid date.
							DateTime dtFirstBootTime = new DateTime();
							int Year, Month, Day;
							Year = 0;
							Month = 0;
							Day = 0;

							// Non-numeric parts make Convert.ToInt32 throw, and an impossible date
							// such as month 13 makes the DateTime constructor throw. The empty
							// catch then keeps the default value, and the row is still added.
							try
							{
								// Only text of ten or more characters is parsed, and by position:
								// characters 0–3 give the year, 5–6 the month and 8–9 the day. The
								// characters at 4 and 7 are not checked. A yyyy-MM-dd value yields
								// that date at midnight, and anything after position 9 is dropped.
								if (strFbt.Length > 9)
								{
									Year = Convert.ToInt32(strFbt.Substring(0, 4));
									Month = Convert.ToInt32(strFbt.Substring(5, 2));
									Day = Convert.ToInt32(strFbt.Substring(8, 2));
									dtFirstBootTime = new DateTime(Year, Month, Day);
								}
							}
							catch (System.Exception)
							{

							}

							listSD.Add(new SysConfigurationV1()
							{
								osname = reader["OS_Name"].ToString(),
								osversion = reader["OS_Version"].ToString(),
								osmanufacturer = reader["OS_Manufacturer"].ToString(),
								oscsname = reader["OS_CS_Name"].ToString(),
								csmanufacturer = reader["CS_Manufacturer"].ToString(),
								csmodel = reader["CS_Model"].ToString(),
								cssystemtype = reader["CS_SystemType"].ToString(),
								cstotalphysicalmemory = reader["CS_TotalPhysicalMemory"].ToString(),
								processorname = reader["ProcessorName"].ToString(),
								processornumberofcores = reader["ProcessorNumberOfCores"].ToString(),
								biosmanufacturer = reader["BIOS_Manufacturer"].ToString(),
								biosreleasedate = reader["BIOS_ReleaseDate"].ToString(),
								biossmbiosversion = reader["BIOS_SMBIOS_Version"].ToString(),
								biossmbiosmajorversion = reader["BIOS_SMBIOS_MajorVersion"].ToString(),
								biossmbiosminorversion = reader["BIOS_SMBIOS_MinorVersion"].ToString(),
								timezonestandardname = reader["TimezoneStandardName"].ToString(),

								AssetTag = reader["AssetTag"].ToString(),
								SerialNumber = reader["SerialNumber"].ToString(),

								FirstBootTime = dtFirstBootTime

							});
						}
						// An agent with no rows stores an empty list. A repeated UUID makes Add
						// throw, and the outer catch then ends the read for the remaining agents.
						dicMigData.Add(UUID, listSD);
					}
				}
			}
			catch (Exception)
			{
			}
		}
		#endregion

		public override void Migrate()
		{
			foreach (string UUID in listUUID)
			{
				ISysConfiguration dbsysMgr = BRAVATRAFactory.CreateSysConfiguration(this._strDBPath, UUID);

				// Agents without a cached entry are skipped; each field, including the parsed
				// FirstBootTime, is copied unchanged into a SysConfiguration.
				if (dicMigData.ContainsKey(UUID))
				{
					List<SysConfiguration> listSC = dicMigData[UUID].Select(e => new SysConfiguration()
					{
						osname = e.osname,
						osversion = e.osversion,
						osmanufacturer = e.osmanufacturer,
						oscsname = e.oscsname,
						csmanufacturer = e.csmanufacturer,
						csmodel = e.csmodel,
						cssystemtype = e.cssystemtype,
						cstotalphysicalmemory = e.cstotalphysicalmemory,
						processorname = e.processorname,
						processornumberofcores = e.processornumberofcores,
						biosmanufacturer = e.biosmanufacturer,
						biosreleasedate = e.biosreleasedate,
						biossmbiosversion = e.biossmbiosversion,
						biossmbiosmajorversion = e.biossmbiosmajorversion,
						biossmbiosminorversion = e.biossmbiosminorversion,
						timezonestandardname = e.timezonestandardname,

						AssetTag = e.AssetTag,
						SerialNumber = e.SerialNumber,
						FirstBootTime = e.FirstBootTime
					}).ToList<SysConfiguration>();

					dbsysMgr.Insert(ref listSC);
				}
			}
		}

		public override void Action()
		{
			GetFromOldDB();
			Migrate();
		}
	}
}
