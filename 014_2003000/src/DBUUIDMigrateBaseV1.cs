/*
 * Fills the agent UUID list for V1 sources by reading agent info through DBAgentInfoMigraterV1
 * with the same source and target paths.
 */
using System.Collections.Generic;
using System.Linq;

namespace MigMgr
{
	public abstract class DBUUIDMigrateBaseV1 : DBUUIDMigrateBase<AgentInfoV1>
	{
		public DBUUIDMigrateBaseV1(string strSrcPath, string strDBPath) : base(strSrcPath, strDBPath) 
		{
			listOriginalData = new List<AgentInfoV1>();
			// GetUUID runs here, before any derived constructor body, so listUUID is already
			// filled when subclasses build their own fields.
			GetUUID();
		}

		#region 舊刪
		protected override void GetUUID()
		{
			DBAgentInfoMigraterV1 dbmigr = new DBAgentInfoMigraterV1(_strSrcPath, _strDBPath);
			listUUID = dbmigr.GetAgentInfo()
				.Select(e => new string((e.UUID.ToCharArray())))
				.ToList<string>();
		}
		#endregion
	}
}
