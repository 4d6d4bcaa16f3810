/*
 * Reads agent records (UUID, MAC address, computer name, login and logout times, user name) from
 * the source SQLite database into listAgent, then converts them and inserts them into the target
 * database through an agent-info manager. Action runs GetAgentInfo before MigrateAgentInfo,
 * because MigrateAgentInfo only converts whatever listAgent already holds. Login and logout times
 * are stored as digit strings and cut apart by position into DateTime values.
 */
using System.Collections.Generic;
using System.Data.SQLite;
using dBAccess;
using System;
using System.Linq;

namespace MigMgr
{
    internal class DBAgentInfoMigraterV1 : DBAgentInfoMigrater<AgentInfoV1>
    {
        #region Constructors and Destructors
        public DBAgentInfoMigraterV1(string strSrcPath, string strDBPath) : base(strSrcPath, strDBPath)
        {
            // The list starts empty. GetAgentInfo appends to it and never clears it, so a second
            // call would add every row again.
            listAgent = new List<AgentInfoV1>();
        }
        #endregion

        #region Methods

        public override List<AgentInfoV1> GetAgentInfo()
        {
            // Declared outside the try so the finally block can close the connection even when
            // Open or a read throws.
            SQLiteConnection conn = null;
			try
			{
                conn = new SQLiteConnection(SQLConnectionString);
                conn.Open();
                var comm = conn.CreateCommand();
                comm.CommandText = SQLQueryCommand;
                var AgentInfoReader = comm.ExecuteReader();
                while (AgentInfoReader.Read())
                {

                    string strLoginTime = AgentInfoReader["LOGINTIME"].ToString();
                    string strLogoutTime = AgentInfoReader["LOGOUTTIME"].ToString();

                    // These defaults stay in place if parsing fails. The two dates then remain new
                    // DateTime(), which is 0001-01-01 00:00:00.
                    int year = 0, month = 0, day = 0, hh = 0, mm = 0, ss = 0;
                    int yearOut = 0, monthOut = 0, dayOut = 0, hhOut = 0, mmOut = 0, ssOut = 0;
                    DateTime dateLoginTime = new DateTime(), dateLogoutTime = new DateTime();
                    try
                    {
                        // The expected layout is yyyyMMddHHmmss. For example, "20150302134501"
                        // gives 2015, 3, 2, 13, 45 and 1. A string shorter than 14 characters
                        // makes Substring throw, non-digits make Convert throw, and out-of-range
                        // parts such as month 13 make the DateTime constructor throw.
                        year = System.Convert.ToInt32(strLoginTime.Substring(0, 4));
                        month = System.Convert.ToInt32(strLoginTime.Substring(4, 2));
                        day = System.Convert.ToInt32(strLoginTime.Substring(6, 2));
                        hh = System.Convert.ToInt32(strLoginTime.Substring(8, 2));
                        mm = System.Convert.ToInt32(strLoginTime.Substring(10, 2));
                        ss = System.Convert.ToInt32(strLoginTime.Substring(12, 2));

                        yearOut = System.Convert.ToInt32(strLogoutTime.Substring(0, 4));
                        monthOut = System.Convert.ToInt32(strLogoutTime.Substring(4, 2));
                        dayOut = System.Convert.ToInt32(strLogoutTime.Substring(6, 2));
                        hhOut = System.Convert.ToInt32(strLogoutTime.Substring(8, 2));
                        mmOut = System.Convert.ToInt32(strLogoutTime.Substring(10, 2));
                        ssOut = System.Convert.ToInt32(strLogoutTime.Substring(12, 2));

                        // Both dates are built only after all twelve parts have parsed. So a bad
                        // logout string also leaves the login time at its default, even when the
                        // login string was valid.
                        dateLoginTime = new DateTime(year, month, day, hh, mm, ss);
                        dateLogoutTime = new DateTime(yearOut, monthOut, dayOut, hhOut, mmOut, ssOut);
                    }
                    catch (Exception e)
                    {

                    }
                    finally
                    {
                        // Runs in finally, so a row with unparsable times is still migrated rather
                        // than dropped.
                        listAgent.Add(new AgentInfoV1
                        {
                            UUID = AgentInfoReader["UUID"].ToString(),
                            MACAddress = AgentInfoReader["MACADDRESS"].ToString(),
                            ComputerName = AgentInfoReader["COMPUTERNAME"].ToString(),
                            LoginTime = dateLoginTime,
                            LogoutTime = dateLogoutTime,
                            UserName = AgentInfoReader["USERNAME"].ToString(),
                        });
                    }
                }
			}
			catch(Exception e)
			{
                // The bare throw keeps the original stack trace, and the outer finally still
                // closes the connection.
                throw;
			}
			finally
			{
                if (conn != null)
                {
                    conn.Close();
                }
			}
            // Returns the list this object holds, the same one MigrateAgentInfo later reads.
            return listAgent;
        }

        /// <summary>
        /// Maps each AgentInfoV1 field for field onto the target AgentInfo type. The whole list is
        /// then inserted in a single call.
        /// </summary>
        public override void MigrateAgentInfo()
        {
            IAgentInfoMgr interAgent = BRAVATRAInnerAgentFactory.CreateAgentInfoMgr(_strDBPath);
            List<AgentInfo> agentList = listAgent.Select(e => new AgentInfo {
                UUID = e.UUID,
                MACAddress = e.MACAddress,
                ComputerName = e.ComputerName,
                LoginTime = e.LoginTime,
				LogoutTime = e.LogoutTime,
                UserName = e.UserName,
            }).ToList();
            interAgent.Insert(ref agentList);
        }
        /// <summary>
        /// The order matters: the read must fill listAgent before the insert uses it.
        /// </summary>
        public override void Action()
        {
            GetAgentInfo();
            MigrateAgentInfo();
        }

        #endregion
    }
}
