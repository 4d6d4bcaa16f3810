/*
 * Abstract base that holds the agent UUID list and the original per-agent records. Subclasses fill
 * the UUIDs through GetUUID and run their migration from Action.
 */
using System;
using System.Collections.Generic;

namespace MigMgr
{
	public abstract class DBUUIDMigrateBase<T> : DBCompMigraterBase
	{
		protected List<string> listUUID;
		protected List<T> listOriginalData;

		protected abstract void GetUUID();

		public abstract void Action();

		public DBUUIDMigrateBase(string strSrcPath, string strDBPath) : base(strSrcPath, strDBPath) 
		{
			listUUID = new List<string>();
		}
	}
}
