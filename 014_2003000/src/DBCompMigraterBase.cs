/*
 * Holds the source and target database paths for database migraters and builds the SQLite
 * connection string for General.db inside the source directory.
 */
using System.Data.SQLite;
using CommLib;
using dBAccess;
using System;
using SysPfMgr;
using System.Media;

namespace MigMgr
{
    public abstract class DBCompMigraterBase
    {
        #region fixed string
        /// <summary>
        /// {0} takes the source directory. For example, C:\Old gives Data Source=C:\Old\General.db.
        /// </summary>
        const string strConn = @"Data Source={0}\General.db;Version=3;Compress=True;UTF8Encoding=True;";
        #endregion
        #region Variables and Properties
        protected string _strSrcPath;
        protected string _strDBPath;
        #endregion

        #region Constructors and Destructors
        public DBCompMigraterBase(string strSrcPath, string strDBPath)
        {
            _strSrcPath = strSrcPath;
            _strDBPath = strDBPath;
        }
        #endregion

        #region Methods
		protected virtual string SQLConnectionString 
        { 
            get { return string.Format( strConn, _strSrcPath ); } 
            private set { } 
        }
		protected virtual string SQLQueryCommand
		{
			// The base query is empty. Subclasses that read rows supply their own text by
			// overriding this property.
			get { return string.Empty; }
			private set { }
		}
        #endregion
	}
}
