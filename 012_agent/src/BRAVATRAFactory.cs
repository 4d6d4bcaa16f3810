/*
 * Hands out the data-access object for each kind of stored record, choosing the implementation by
 * the backend name held in _dbUser. Every Create method has the same shape: a switch on _dbUser
 * builds the Sqlite class for that record kind from the storage path and, for some kinds, a UUID.
 * With _dbUser set to "Sqlite" that branch is the one taken. Any other value falls to default, and
 * the method returns null, so callers get either a built object or null.
 */
using System;

namespace dBAccess
{
    public class BRAVATRAFactory
    {
        /// <summary>
        /// Backend selector read by every Create method. It is static readonly and set here, so
        /// switching backend means editing this value and adding a matching case to each switch.
        /// </summary>
        private static readonly string _dbUser = "Sqlite";

        public static ISoftware CreateSoftware(string strPath, string strUUID)
        {
            ISoftware iRet = null;
            switch (_dbUser)
            {
                case "Sqlite":
                    // Building SqliteSoftware already opens General.db under strPath and creates
                    // softwareList if absent, so the returned object can be used at once.
                    iRet = new SqliteSoftware(strPath, strUUID);
                    break;


                default:
                    break;
            }
            return iRet;
        }


        public static IHotfix CreateHotfix(String strPath, String strUUID)
        {
            IHotfix iRet = null;
            switch (_dbUser)
            {
                case "Sqlite":
                    // SqliteHotfix likewise ensures its hotfixList table exists in General.db
                    // during construction.
                    iRet = new SqliteHotfix(strPath, strUUID);
                    break;
                default:
                    break;
            }
            return iRet;
        }

        public static ISysConfiguration CreateSysConfiguration(String strPath, String strUUID)
        {
            ISysConfiguration iRet = null;
            switch (_dbUser)
            {
                case "Sqlite":
                    iRet = new SqliteSysConfiguration(strPath, strUUID);
                    break;
                default:
                    break;
            }
            return iRet;
        }

        /// <summary>
        /// This factory, like the mail, guest and agent ones below, passes only the path; the
        /// software, hotfix, configuration and hardware factories also pass a UUID.
        /// </summary>
        public static IMachineKey CreateMachineKey(String strPath)
        {
            IMachineKey iRet = null;
            switch (_dbUser)
            {
                case "Sqlite":
                    iRet = new SqliteMachineKey(strPath);
                    break;
                default:
                    break;
            }
            return iRet;
        }

        public static IEmailSetting CreateMailSetting(string strPath)
        {
            IEmailSetting iRet = null;
            switch (_dbUser)
            {
                case "Sqlite":
                    iRet = new SQliteEmailSetting(strPath);
                    break;
                default:
                    break;
            }
            return iRet;
        }

        public static IGuestInfo CreateGuestInfo(string strPath)
        {
            IGuestInfo iRet = null;
            switch (_dbUser)
            {
                case "Sqlite":
                    iRet = new SqliteGuestInfo(strPath);
                    break;
                default:
                    break;
            }
            return iRet;
        }

        public static IAgentMgr CreateAgentMgr(string strPath)
        {
            IAgentMgr iRet = null;
            switch (_dbUser)
            {
                case "Sqlite":
                    iRet = new SqliteAgentMgr(strPath);
                    break;
                default:
                    break;
            }
            return iRet;
        }

        public static IHardwareMgr CreateHardwareMgr(string strPath, string strUUID)
        {
            IHardwareMgr iRet = null;
            switch (_dbUser)
            {
                case "Sqlite":
                    iRet = new SqliteHardwareMgr(strPath, strUUID);
                    break;
                default:
                    break;
            }
            return iRet;
        }
    }
}
