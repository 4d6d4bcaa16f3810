/*
 * Declares the shared base for migrating per-agent policy assignments. Its query reads UUID,
 * CurrentPolicy and PreviousPolicy from PolicyMapping, so a subclass's row type T receives three
 * columns per agent. Subclasses implement loading, writing and the order of those steps in Action.
 */
using System;
using System.Collections.Generic;


using System.Data.SQLite;

using CommLib;


namespace MigMgr
{
    public abstract class DBPolicyMappingMigrater<T> : DBCompMigraterBase
    {

        #region ConstantsVariables

        #region SQL Command

        private const String strQPolicyMapping = "SELECT UUID , CurrentPolicy , PreviousPolicy FROM PolicyMapping;";

        #endregion SQL Command
        /// <summary>
        /// Mapping rows of type T for subclasses; it is null until one of them assigns it.
        /// </summary>
        protected List<T> listPolicyMapping;
        #endregion ConstantsVariables
        public DBPolicyMappingMigrater(String strSrcPath, String strDBPath) : base(strSrcPath,strDBPath)
        {

        }

        #region Abstract Function
        public abstract void GetPolicyMapping();

        public abstract void MigratePolicyMapping();
        #endregion Abstract Function

        #region Functions
        public abstract void Action();
        #endregion Functions


        #region Properties

        protected override String SQLQueryCommand
        {
            get
            {
                return strQPolicyMapping;
            }
        }

        #endregion Properties

    }
}
