/*
 * Abstract base for a migration run. It stores the source and database paths, and subclasses
 * implement the full migration and its separate database, task and policy-profile steps.
 */
using System.Data.SQLite;
using System.Media;
using System.Security.Authentication;
using CommLib;
using dBAccess;
using SysPfMgr;

namespace MigMgr
{
    public abstract class Migrater
    {
        #region Variables and Properties
        protected string strSrcPath;
        protected string strDBPath;
        #endregion

        #region Constructors and Destructors
        public Migrater(string srcPath, string DBPath)
        {
            strSrcPath = srcPath;
            strDBPath = DBPath;
        }
        #endregion

        #region Methods
		public abstract void Migrate();
		public abstract void MigrateDatabase();
		public abstract void MigrateTask();
		public abstract void MigratePolicyProfile();
		#endregion
	}
}
