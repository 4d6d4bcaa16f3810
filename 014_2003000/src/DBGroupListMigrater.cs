/*
 * Declares the shared base for migrating group names. Its fixed query reads only the GroupName
 * column of GroupList. A subclass chooses the row type T, loads rows with GetGroupList, writes
 * them with MigrateGroupList and sequences the two in Action.
 */
using System;

using System.Collections.Generic;

using System.Data.SQLite;

using CommLib;

namespace MigMgr
{
    public abstract class DBGroupListMigrater<T> : DBCompMigraterBase
    {

        #region ConstantsVariables

        #region SQL Command


        private const String strQGroupListInfo = "SELECT GroupName FROM GroupList;";

        #endregion SQL Command

        /// <summary>
        /// Group rows of type T kept for subclasses; it is null until a subclass assigns it.
        /// </summary>
        protected List<T> listGroup;

        #endregion ConstantsVariables

        public DBGroupListMigrater(String strSrcPath,String strDBPath):base(strSrcPath,strDBPath)
        {

        }

        #region Abstract Functions


        public abstract void GetGroupList();
        public abstract void MigrateGroupList();

        #endregion Abstract Functions

        #region Functions
        public abstract void Action();
        #endregion Functions

        #region Properties

        protected override String SQLQueryCommand
        {
            get
            {
                return strQGroupListInfo;
            }
        }

        #endregion Properties

    }
}
