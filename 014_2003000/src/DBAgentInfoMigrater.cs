/*
 * Declares the shared base for migrating agent records. Its fixed query reads six columns from the
 * AgentList table and is exposed through the overridden SQLQueryCommand. A subclass picks the row
 * type T, reads rows with GetAgentInfo, writes them with MigrateAgentInfo and orders both steps
 * inside Action.
 */
using System;

using System.Collections.Generic;

using System.Data.SQLite;

using CommLib;

namespace MigMgr
{
    public abstract class DBAgentInfoMigrater<T> : DBCompMigraterBase
    {
        #region ConstantsVariables

        #region SQL Command


        private const String strQAgentInfo = "SELECT" +
                    " UUID ," +
                    " MACADDRESS ," +
                    " COMPUTERNAME ," +
                    " LOGINTIME ," +
                    " LOGOUTTIME ," +
                    " USERNAME" +
                    " FROM AgentList;";

        #endregion SQL Command


        #region Local Variables
        /// <summary>
        /// Holds agent rows of type T for subclasses; nothing here assigns it, so it stays null
        /// until a subclass does.
        /// </summary>
        protected List<T> listAgent;
        #endregion Local Variables

        #endregion

        public DBAgentInfoMigrater(String strSrcPath,String strDBPath):base(strSrcPath,strDBPath)
        {

        }

        #region Abstract Functions

        /// <summary>
        /// Unlike the sibling bases, this step returns the list as well as being able to use the
        /// field.
        /// </summary>
        public abstract List<T> GetAgentInfo();

        public abstract void MigrateAgentInfo();
        #endregion Abstract Functions

        #region Functions
        public abstract void Action();
        #endregion Functions

        #region Properties

        protected override String SQLQueryCommand
        {
            get
            {
                return strQAgentInfo;
            }
        }

        #endregion Properties

    }
}
