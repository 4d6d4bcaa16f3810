using System.Data.SQLite;
namespace dBAccess
{
    /// <summary>
    /// hw factory
    /// </summary>
    public class ADBHWInnerFactory
    {
        //db user type
        private static readonly string _dbUser = "Sqlite";

        /// <summary>
        /// create cpu manageer by the specific search condition
        /// </summary>
        /// <param name="strPath">database path</param>
        /// <param name="strUUID">the specific search uuid</param>
        /// <returns>cpu manageer</returns>
        public static IHWCPUMgr CreateHWCPUMgr(string strPath, string strUUID)
        {
            // Starts as null, so a backend other than Sqlite falls through to the default case and
            // the caller receives null.
            IHWCPUMgr hwCPUMgr = null;
            // The switch keys on the fixed _dbUser value "Sqlite", so every factory method here
            // takes the Sqlite branch and returns a new manager.
            switch (_dbUser)
            {
                case "Sqlite":
                    // Constructing the manager creates the CPUList table in General.db under
                    // strPath if it is not there yet. Errors in that step are swallowed, so a
                    // non-null manager does not prove the database could be opened.
                    hwCPUMgr = new SqliteHWCPUMgr(strPath, strUUID);
                    break;
                default:
                    break;
            }

            return hwCPUMgr;
        }

        /// <summary>
        /// create ram manageer by the specific search condition
        /// </summary>
        /// <param name="strPath">database path</param>
        /// <param name="strUUID">the specific search uuid</param>
        /// <returns>ram manageer</returns>
        public static IHWRAMMgr CreateHWRAMMgr(string strPath, string strUUID)
        {
            IHWRAMMgr hwRAMMgr = null;
            // Each factory method switches on _dbUser separately. Adding a backend means adding a
            // case to every one of them.
            switch (_dbUser)
            {
                case "Sqlite":
                    // Same pattern as the CPU manager: the Sqlite constructor takes the folder
                    // that holds General.db and the uuid that scopes its queries.
                    hwRAMMgr = new SqliteHWRAMMgr(strPath, strUUID);
                    break;
                default:
                    break;
            }

            return hwRAMMgr;
        }

        /// <summary>
        /// create vga manageer by the specific search condition
        /// </summary>
        /// <param name="strPath">database path</param>
        /// <param name="strUUID">the specific search uuid</param>
        /// <returns>vga manageer</returns>
        public static IHWVGAMgr CreateHWVGAMgr(string strPath, string strUUID)
        {
            IHWVGAMgr hwVGAMgr = null;
            switch (_dbUser)
            {
                case "Sqlite":
                    hwVGAMgr = new SqliteHWVGAMgr(strPath, strUUID);
                    break;
                default:
                    break;
            }

            return hwVGAMgr;
        }

        /// <summary>
        /// create hdd manageer by the specific search condition
        /// </summary>
        /// <param name="strPath">database path</param>
        /// <param name="strUUID">the specific search uuid</param>
        /// <returns>hdd manageer</returns>
        public static IHWHDDMgr CreateHWHDDMgr(string strPath, string strUUID)
        {
            IHWHDDMgr hwHDDMgr = null;
            switch (_dbUser)
            {
                case "Sqlite":
                    hwHDDMgr = new SqliteHWHDDMgr(strPath, strUUID);
                    break;
                default:
                    break;
            }

            return hwHDDMgr;
        }

        /// <summary>
        /// create odd manageer by the specific search condition
        /// </summary>
        /// <param name="strPath">database path</param>
        /// <param name="strUUID">the specific search uuid</param>
        /// <returns>odd manageer</returns>
        public static IHWODDMgr CreateHWODDMgr(string strPath, string strUUID)
        {
            IHWODDMgr hwODDMgr = null;
            switch (_dbUser)
            {
                case "Sqlite":
                    hwODDMgr = new SqliteHWODDMgr(strPath, strUUID);
                    break;
                default:
                    break;
            }

            return hwODDMgr;
        }

        /// <summary>
        /// create network manageer by the specific search condition
        /// </summary>
        /// <param name="strPath">database path</param>
        /// <param name="strUUID">the specific search uuid</param>
        /// <returns>network manageer</returns>
        public static IHWNetworkMgr CreateHWNetworkMgr(string strPath, string strUUID)
        {
            IHWNetworkMgr hwNetworkMgr = null;
            switch (_dbUser)
            {
                case "Sqlite":
                    hwNetworkMgr = new SqliteHWNetworkMgr(strPath, strUUID);
                    break;
                default:
                    break;
            }

            return hwNetworkMgr;
        }

        /// <summary>
        /// create modem manageer by the specific search condition
        /// </summary>
        /// <param name="strPath">database path</param>
        /// <param name="strUUID">the specific search uuid</param>
        /// <returns>modem manageer</returns>
        public static IHWModemMgr CreateHWModemMgr(string strPath, string strUUID)
        {
            IHWModemMgr hwModemMgr = null;
            switch (_dbUser)
            {
                case "Sqlite":
                    hwModemMgr = new SqliteHWModemMgr(strPath, strUUID);
                    break;
                default:
                    break;
            }

            return hwModemMgr;
        }

        /// <summary>
        /// create Battery manageer by the specific search condition
        /// </summary>
        /// <param name="strPath">database path</param>
        /// <param name="strUUID">the specific search uuid</param>
        /// <returns>Battery manageer</returns>
        public static IHWBatteryMgr CreateHWBatteryMgr(string strPath, string strUUID)
        {
            IHWBatteryMgr hwBatteryMgr = null;
            switch (_dbUser)
            {
                case "Sqlite":
                    hwBatteryMgr = new SqliteHWBatteryMgr(strPath, strUUID);
                    break;
                default:
                    break;
            }

            return hwBatteryMgr;
        }

        /// <summary>
        /// create bluetooth manageer by the specific search condition
        /// </summary>
        /// <param name="strPath">database path</param>
        /// <param name="strUUID">the specific search uuid</param>
        /// <returns>bluetooth manageer</returns>
        public static IHWBluetoothMgr CreateBluetoothMgr(string strPath, string strUUID)
        {
            IHWBluetoothMgr hwBluetoothMgr = null;
            switch (_dbUser)
            {
                case "Sqlite":
                    // This method and the three after it drop the HW prefix from their names, but
                    // they follow the same switch on _dbUser.
                    hwBluetoothMgr = new SqliteBluetoothMgr(strPath, strUUID);
                    break;
                default:
                    break;
            }

            return hwBluetoothMgr;
        }

        /// <summary>
        /// create chipset manageer by the specific search condition
        /// </summary>
        /// <param name="strPath">database path</param>
        /// <param name="strUUID">the specific search uuid</param>
        /// <returns>chipset manageer</returns>
        public static IHWChipsetMgr CreateChipsetMgr(string strPath, string strUUID)
        {
            IHWChipsetMgr hwChipsetMgr = null;
            switch (_dbUser)
            {
                case "Sqlite":
                    hwChipsetMgr = new SqliteChipsetMgr(strPath, strUUID);
                    break;
                default:
                    break;
            }

            return hwChipsetMgr;
        }

        /// <summary>
        /// create sound device manageer by the specific search condition
        /// </summary>
        /// <param name="strPath">database path</param>
        /// <param name="strUUID">the specific search uuid</param>
        /// <returns>sound device manageer</returns>
        public static IHWSoundDeviceMgr CreateSoundDeviceMgr(string strPath, string strUUID)
        {
            IHWSoundDeviceMgr hwSoundDeviceMgr = null;
            switch (_dbUser)
            {
                case "Sqlite":
                    hwSoundDeviceMgr = new SqliteSoundDeviceMgr(strPath, strUUID);
                    break;
                default:
                    break;
            }

            return hwSoundDeviceMgr;
        }

        /// <summary>
        /// create intel amt device manageer by the specific search condition
        /// </summary>
        /// <param name="strPath">database path</param>
        /// <param name="strUUID">the specific search uuid</param>
        /// <returns>intel amt device manageer</returns>
        public static IHWIntelAMTMgr CreateIntelAMTMgr(string strPath, string strUUID)
        {
            IHWIntelAMTMgr hwIntelAMTMgr = null;
            switch (_dbUser)
            {
                case "Sqlite":
                    hwIntelAMTMgr = new SqliteIntelAMTMgr(strPath, strUUID);
                    break;
                default:
                    break;
            }

            return hwIntelAMTMgr;
        }
    }
}
