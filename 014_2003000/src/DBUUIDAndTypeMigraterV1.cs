/*
 * Abstract base holding migration data of type T in a string-keyed dictionary; subclasses
 * implement reading from the old database and migrating.
 */
using System.Collections.Generic;
using System.Data.SQLite;

namespace MigMgr
{
    public abstract class DBUUIDAndTypeMigraterV1<T> : DBUUIDMigrateBaseV1
    {
        protected Dictionary<string, T> dicMigData;
        public abstract void GetFromOldDB();
        public abstract void Migrate();

        public DBUUIDAndTypeMigraterV1(string strSrcPath, string strDBPath):base(strSrcPath,strDBPath)
        {
        }
    }
}
