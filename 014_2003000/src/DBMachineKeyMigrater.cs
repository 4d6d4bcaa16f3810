/*
 * Abstract base for migrating a machine key of generic type T: subclasses read, migrate and return
 * the key held in machineKey, and the base class gets its query through the override.
 */
using System;
using System.Data.SQLite;
using System.Security.Cryptography;

namespace MigMgr
{
    public abstract class DBMachineKeyMigrater<T> : DBCompMigraterBase
    {
        protected override string SQLQueryCommand
        {
            get { return strQMachineKey; }
        }

        /// <summary>
        /// Selects only M_Key and PWHint with no WHERE clause, so every row of MachineKey is
        /// returned.
        /// </summary>
        private const string strQMachineKey = "SELECT M_Key , PWHint FROM MachineKey;";

        protected T machineKey;
        public abstract void GetMachineKey();

        public abstract void MigrateMachineKey();

        public abstract void Action();

        public abstract T GetKey();

        public DBMachineKeyMigrater(string strSrcPath, string strDBPath) : base(strSrcPath, strDBPath)
        {
        }
    }
}
