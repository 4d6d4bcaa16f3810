/*
 * Declares the shared base for migrating policy names. Its query reads only the PolicyName column
 * of PolicyList and is exposed through the overridden SQLQueryCommand. Subclasses supply the row
 * type T and the GetPolicyList, MigratePolicyList and Action steps.
 */
using System;

using System.Collections.Generic;

using System.Data.SQLite;

using CommLib;


namespace MigMgr
{
    public abstract class DBPolicyListMigrater<T> : DBCompMigraterBase
    {
        #region ConstantsVariables

        #region SQL Command


        private const String strQPolicyListInfo = "SELECT PolicyName FROM PolicyList;";
       
        #endregion SQL Command

        /// <summary>
        /// Policy rows of type T kept for subclasses; it is null until one of them assigns it.
        /// </summary>
        protected List<T> listPolicy;

        #endregion ConstantsVariables

        public DBPolicyListMigrater(String strSrcPath,String strDBPath):base(strSrcPath,strDBPath)
        {

        }

        #region Abstract Functions
        public abstract void GetPolicyList();
        public abstract void MigratePolicyList();
        #endregion Abstract Functions

        #region Functions
        public abstract void Action();
        #endregion Functions

        #region Properties

        protected override String SQLQueryCommand
        {
            get
            {
                return strQPolicyListInfo;
            }
        }

        #endregion Properties

    }
}
