/*
 * This class stores system configuration snapshots in the SysConfigurationList table of General.db
 * inside a given folder, tagging each row with the machine UUID given at construction. The
 * constructor creates the table if needed. Insert writes one row per SysConfiguration,
 * GetSysConfigurations reads back all rows for the UUID, and Clear deletes them. Each call opens
 * its own connection, and every method catches all exceptions, so failures show only as a -2
 * return or as an unchanged or partly filled list. FirstBootTime is written as yyyy/MM/dd text and
 * parsed back by fixed character positions.
 */
using CommLib;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Text;
using System.Data.Common;
using LogMgr;
using System.Globalization;
using System.Security.Cryptography;

namespace dBAccess
{
    internal class SqliteSysConfiguration : ISysConfiguration
    {
        /// <summary>
        /// The {0} placeholder is the folder that holds General.db. The constructor's second format
        /// argument has no placeholder, so string.Format ignores it.
        /// </summary>
        protected const string strSQLConn = "Data Source={0}\\General.db;Version=3;Compress=True;UTF8Encoding=True;";

        /// <summary>
        /// PBCID is an INTEGER PRIMARY KEY, so SQLite assigns it. Only UUID and OS_Name are NOT
        /// NULL. All other columns are TEXT, including numeric-looking ones such as the core count.
        /// </summary>
        protected const string strSQLCreateCommand = "CREATE TABLE IF NOT EXISTS SysConfigurationList "
              + "( "
              + "PBCID INTEGER PRIMARY KEY , "
              + "UUID TEXT NOT NULL , "
              + "OS_Name TEXT NOT NULL , "
              + "OS_Version TEXT , "
              + "OS_Manufacturer TEXT , "
              + "OS_CS_Name TEXT , "
              + "CS_Manufacturer TEXT , "
              + "CS_Model TEXT , "
              + "CS_SystemType TEXT , "
              + "CS_TotalPhysicalMemory TEXT , "
              + "ProcessorName TEXT , "
              + "ProcessorNumberOfCores TEXT , "
              + "BIOS_Manufacturer TEXT , "
              + "BIOS_ReleaseDate TEXT , "
              + "BIOS_SMBIOS_Version TEXT , "
              + "BIOS_SMBIOS_MajorVersion TEXT , "
              + "BIOS_SMBIOS_MinorVersion TEXT , "
              + "TimezoneStandardName TEXT , "
              + "AssetTag TEXT , "
              + "SerialNumber TEXT , "
              + "FirstBootTime TEXT"
              + ");";

        protected const string strSQLInsertCommand = "INSERT INTO SysConfigurationList "
            + "( UUID , OS_Name , OS_Version , OS_Manufacturer , OS_CS_Name , CS_Manufacturer , CS_Model , CS_SystemType , CS_TotalPhysicalMemory , ProcessorName , ProcessorNumberOfCores , BIOS_Manufacturer , BIOS_ReleaseDate , BIOS_SMBIOS_Version , BIOS_SMBIOS_MajorVersion , BIOS_SMBIOS_MinorVersion , TimezoneStandardName , AssetTag , SerialNumber , FirstBootTime ) "
            + "VALUES ( @p0,  @p1 , @p2 , @p3 , @p4 , @p5 , @p6 , @p7 , @p8 , @p9 , @p10 , @p11 , @p12 , @p13 , @p14 , @p15 , @p16 , @p17 , @p18 , @p19 );";

        /// <summary>
        /// Selects every stored row for the UUID; with no ORDER BY, the row order is unspecified.
        /// PBCID and UUID are not read back.
        /// </summary>
        protected const string strSQLQueryCommand = "SELECT OS_Name , OS_Version , OS_Manufacturer , OS_CS_Name , CS_Manufacturer , CS_Model , CS_SystemType , CS_TotalPhysicalMemory , ProcessorName , ProcessorNumberOfCores , BIOS_Manufacturer , BIOS_ReleaseDate , BIOS_SMBIOS_Version , BIOS_SMBIOS_MajorVersion , BIOS_SMBIOS_MinorVersion , TimezoneStandardName , AssetTag , SerialNumber , FirstBootTime FROM SysConfigurationList"
            + " "
            + "WHERE (UUID = @UUID );";

        protected const string strSQLDeleteCommand = "DELETE FROM SysConfigurationList WHERE (UUID = @UUID );";

        private string _strPath;
        private string _strUUID;
        /// <summary>
        /// Any exception while creating the table is caught and discarded, such as a folder that
        /// cannot be opened. Construction therefore always succeeds, and the later calls fail
        /// instead.
        /// </summary>
        public SqliteSysConfiguration(string strPath, string strUUID)
        {
            try
            {
                _strUUID = strUUID;
                _strPath = strPath;

                // Opened only to run CREATE TABLE IF NOT EXISTS, which has no effect when the
                // table already exists.
                SQLiteConnection conn = new SQLiteConnection(string.Format(strSQLConn, _strPath, _strUUID));
                conn.Open();
                SQLiteCommand insertSQL = conn.CreateCommand();
                insertSQL.CommandText = strSQLCreateCommand;
                insertSQL.ExecuteNonQuery();

                conn.Close();
            }
            catch (Exception e)
            {
                e.ToString();
            }
        }
        public int Insert(ref List<SysConfiguration> listSysConfiguration)
        {
            int iResult = 0;
            try
            {
                SQLiteConnection conn = new SQLiteConnection(string.Format(strSQLConn, _strPath));
                conn.Open();
                foreach (SysConfiguration s in listSysConfiguration)
                {
                    SQLiteCommand insertSQL = conn.CreateCommand();
                    insertSQL.CommandText = strSQLInsertCommand;
                    // Values follow the column order, and the UUID comes from the constructor, not
                    // from s. FirstBootTime keeps only its date, formatted with the invariant
                    // culture so the separators are always slashes.
                    object[] values = new object[] {
                                                                                _strUUID
                                                                                , s.osname
                                                                                , s.osversion
                                                                                , s.osmanufacturer
                                                                                , s.oscsname
                                                                                , s.csmanufacturer
                                                                                , s.csmodel
                                                                                , s.cssystemtype
                                                                                , s.cstotalphysicalmemory
                                                                                , s.processorname
                                                                                , s.processornumberofcores
                                                                                , s.biosmanufacturer
                                                                                , s.biosreleasedate
                                                                                , s.biossmbiosversion
                                                                                , s.biossmbiosmajorversion
                                                                                , s.biossmbiosminorversion
                                                                                , s.timezonestandardname
                                                                                , s.AssetTag
                                                                                , s.SerialNumber
                                                                                , s.FirstBootTime.ToString("yyyy/MM/dd", DateTimeFormatInfo.InvariantInfo) };
                    for (int i = 0; i < values.Length; i++)
                    {
                        // Null fields are bound as empty strings. This also stops the NOT NULL
                        // constraint on OS_Name from failing when osname is null.
                        insertSQL.Parameters.AddWithValue("@p" + i, values[i] ?? string.Empty);
                    }
                    // Each INSERT affects one row, so iResult counts rows written: 3 for a
                    // three-item list, 0 for an empty one. Rows already inserted stay if a later
                    // one fails, and the result is then -2.
                    iResult += insertSQL.ExecuteNonQuery();
                }

                conn.Close();
            }
            catch (Exception e)
            {
                iResult = -2;
                e.ToString();
            }
            return iResult;
        }

        /// <summary>
        /// Appends to the caller's list rather than replacing it. On a failure mid-read, rows
        /// already added stay in the list.
        /// </summary>
        public void GetSysConfigurations(ref List<SysConfiguration> listSysConfiguration)
        {
            try
            {
                SQLiteConnection conn = new SQLiteConnection(string.Format(strSQLConn, _strPath));
                conn.Open();
                SQLiteCommand querySQL = conn.CreateCommand();
                querySQL.CommandText = strSQLQueryCommand;
                // A null UUID is matched as an empty string, the same value Insert stores for it.
                querySQL.Parameters.AddWithValue("@UUID", _strUUID ?? string.Empty);
                SQLiteDataReader read = querySQL.ExecuteReader();

                while (read.Read())
                {
                    SysConfiguration s = new SysConfiguration();
                    // ToString on a NULL column gives an empty string, so no string field is left
                    // null.
                    s.osname = read["OS_Name"].ToString();
                    s.osversion = read["OS_Version"].ToString();
                    s.osmanufacturer = read["OS_Manufacturer"].ToString();
                    s.oscsname = read["OS_CS_Name"].ToString();
                    s.csmanufacturer = read["CS_Manufacturer"].ToString();
                    s.csmodel = read["CS_Model"].ToString();
                    s.cssystemtype = read["CS_SystemType"].ToString();
                    s.cstotalphysicalmemory = read["CS_TotalPhysicalMemory"].ToString();
                    s.processorname = read["ProcessorName"].ToString();
                    s.processornumberofcores = read["ProcessorNumberOfCores"].ToString();
                    s.biosmanufacturer = read["BIOS_Manufacturer"].ToString();
                    s.biosreleasedate = read["BIOS_ReleaseDate"].ToString();
                    s.biossmbiosversion = read["BIOS_SMBIOS_Version"].ToString();
                    s.biossmbiosmajorversion = read["BIOS_SMBIOS_MajorVersion"].ToString();
                    s.biossmbiosminorversion = read["BIOS_SMBIOS_MinorVersion"].ToString();
                    s.timezonestandardname = read["TimezoneStandardName"].ToString();
                    s.AssetTag = read["AssetTag"].ToString();
                    s.SerialNumber = read["SerialNumber"].ToString();
                    string strFirstBootTime = read["FirstBootTime"].ToString();
                    DateTime dtFirstBootTime = new DateTime();
                    int iyear = 0;
                    int imonth = 0;
                    int iday = 0;

                    try
                    {
                        // Parses the text Insert writes: yyyy/MM/dd is ten characters, with year
                        // at 0-3, month at 5-6 and day at 8-9. Strings of nine characters or fewer
                        // are skipped. Text that fails to parse at those positions, or gives an
                        // invalid date, is swallowed. In every such case FirstBootTime keeps the
                        // default DateTime.
                        if (strFirstBootTime.Length > 9)
                        {
                            iyear = Convert.ToInt32(strFirstBootTime.Substring(0, 4));
                            imonth = Convert.ToInt32(strFirstBootTime.Substring(5, 2));
                            iday = Convert.ToInt32(strFirstBootTime.Substring(8, 2));
                            dtFirstBootTime = new DateTime(iyear, imonth, iday);
                        }
                    }
                    catch (System.Exception) { }
                    s.FirstBootTime = dtFirstBootTime;
                    listSysConfiguration.Add(s);
                }

                conn.Close();
            }

            catch (Exception e)
            {
                e.ToString();
            }
        }

        /// <summary>
        /// Deletes every row for this UUID and returns how many were removed: 0 if none, or -2 on
        /// any exception.
        /// </summary>
        public int Clear()
        {
            int iResult = 0;

            try
            {
                SQLiteConnection conn = new SQLiteConnection(string.Format(strSQLConn, _strPath));
                conn.Open();
                SQLiteCommand deleteSQL = conn.CreateCommand();
                deleteSQL.CommandText = strSQLDeleteCommand;
                deleteSQL.Parameters.AddWithValue("@UUID", _strUUID ?? string.Empty);
                iResult = deleteSQL.ExecuteNonQuery();
                conn.Close();
            }
            catch (Exception e)
            {
                iResult = -2;
                e.ToString();
            }
            return iResult;
        }
    }
}
