using System.Data.SQLite;

namespace dBAccess
{
    /// <summary>
    /// factory for inner agent
    /// </summary>
	public class BRAVATRAInnerAgentFactory
	{
        //db user type
        private static readonly string _dbUser = "Sqlite";

        /// <summary>
        /// create agent info manager
        /// </summary>
        /// <param name="strPath">database path</param>
        /// <returns>agent info manager</returns>
        public static IAgentInfoMgr CreateAgentInfoMgr(string strPath)
		{
			// Returns null only for an unhandled backend. _dbUser is fixed to Sqlite, so that
			// branch is never taken here.
			IAgentInfoMgr	agentInfoMgr	=	null;
			// Each method has its own switch, so all five must be extended together for a new
			// backend.
			switch(_dbUser)
			{
				case "Sqlite":
					agentInfoMgr = new SqliteAgentInfoMgr(strPath);
					break;
				default:
					break;
			}

			return agentInfoMgr;
		}

        /// <summary>
        /// create group name manager
        /// </summary>
        /// <param name="strPath">database path</param>
        /// <returns>group name manager</returns>
		public static IGroupListMgr CreateGroupListMgr(string strPath)
		{
			// Each call builds a new manager and nothing is cached, so the caller owns the
			// returned instance.
			IGroupListMgr	groupListMgr	=	null;
			switch(_dbUser)
			{
				case "Sqlite":
					groupListMgr = new SqliteGroupListMgr(strPath);
					break;
				default:
					break;
			}

			return groupListMgr;
		}

        /// <summary>
        /// create group mapping manager
        /// </summary>
        /// <param name="strPath">database path</param>
        /// <returns>group mapping manager</returns>
		public static IGroupMappingMgr CreateGroupMappingMgr(string strPath)
		{
			IGroupMappingMgr groupMappingMgr = null;
			switch(_dbUser)
			{
				case "Sqlite":
					// This constructor creates the GroupMapping table in General.db under strPath
					// if it is missing. Any error it hits is swallowed.
					groupMappingMgr=new SqliteGroupMappingMgr(strPath);
					break;
				default:
					break;
			}

			return groupMappingMgr;
		}

        /// <summary>
        /// create policy list manager
        /// </summary>
        /// <param name="strPath">database path</param>
        /// <returns>policy list manager</returns>
		public static IPolicyListMgr CreatePolicyListMgr(string strPath)
		{
			IPolicyListMgr policyListMgr = null;
			switch(_dbUser)
			{
				case "Sqlite":
					policyListMgr = new SqlitePolicyListMgr(strPath);
					break;
				default:
					break;
			}

			return policyListMgr;
		}

        /// <summary>
        /// create policy mapping manager
        /// </summary>
        /// <param name="strPath">database path</param>
        /// <returns>policy mapping manager</returns>
		public static IPolicyMappingMgr CreatePolicyMappingMgr(string strPath)
		{
			IPolicyMappingMgr	policyMappingMgr	=	null;
			switch(_dbUser)
			{
				case "Sqlite":
					policyMappingMgr = new SqlitePolicyMappingMgr(strPath);
					break;
				default:
					break;
			}

			return policyMappingMgr;
		}
	}
}
