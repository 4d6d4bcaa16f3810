/*
 * Abstract base for migrating e-mail settings of generic type T: subclasses read, migrate and
 * return the setting held in mailSetting, and the base class gets its query through the override.
 */
using System;
using System.Data.SQLite;
using System.Security.Cryptography;

namespace MigMgr
{
    public abstract class DBMailSettingMigrater<T> : DBCompMigraterBase
    {
        protected override string SQLQueryCommand
        {
            get { return strQMailSetting; }
        }

        /// <summary>
        /// Has no WHERE clause, so every row of EMailSetting is returned, five columns each.
        /// </summary>
        private const string strQMailSetting = "SELECT Address , Password , SMTPServer , Port , SSL FROM EMailSetting;";
        protected T mailSetting;
        public abstract void GetMailSetting();

        public abstract void MigrateMailSetting();

        public abstract void Action();

        public abstract T GetMail();

        public DBMailSettingMigrater(string strSrcPath, string strDBPath) : base(strSrcPath, strDBPath)
        {
        }
    }
}
