/*
 * Declares the shared base for migrating group membership, reading UUID and GroupName pairs from
 * GroupMapping. A subclass picks the row type T, then implements GetGroupMapping,
 * MigrateGroupMapping and their order in Action.
 */
using System;

using System.Collections.Generic;

using System.Data.SQLite;

using CommLib;

namespace MigMgr
{
    public abstract class DBGroupMappingMigrater<T> : DBCompMigraterBase
    {

        #region ConstantsVariables

        #region SQL Command


        private const String strQGroupMapping = "SELECT UUID , GroupName FROM GroupMapping;";

        #endregion SQL Command
        /// <summary>
        /// Holds the UUID and GroupName rows of type T for GetGroupMapping and MigrateGroupMapping
        /// to use; it is null until a subclass assigns it.
        /// </summary>
        protected List<T> listGroupList;
        #endregion ConstantsVariables
        public DBGroupMappingMigrater(String strSrcPath , String strDBPath) : base(strSrcPath, strDBPath)
        {

        }

        #region Abstract Functions
        public abstract void GetGroupMapping();

        public abstract void MigrateGroupMapping();

        #endregion Abstract Functions

        #region Functions
        public abstract void Action();
        #endregion Functions

        #region Properties

        protected override String SQLQueryCommand
        {
            get
            {
                return strQGroupMapping;
            }
        }

        #endregion Properties

    }
}
