/*
 * Runs a full migration from the source path into the database path in three fixed phases:
 * database tables, then tasks, then the system policy and profile file. Each phase builds one
 * worker per kind of data, passing the same two inherited paths, and calls that worker's Action at
 * once, so every worker finishes before the next is created. The workers share no state here
 * beyond those paths. Nothing catches exceptions, so a failure in any Action ends the whole run
 * and skips all later steps.
 */
using System;

using System.Data.SQLite;


using CommLib;
using SysPfMgr;
using XMLParser;
using dBAccess;

namespace MigMgr
{
    /// <summary>
    /// Overrides the three phase methods of Migrater; both paths reach the workers as the inherited
    /// strSrcPath and strDBPath set by the base constructor.
    /// </summary>
    public class MigraterV1:Migrater
    {
        public MigraterV1(String srcPath,string DBPath):base(srcPath,DBPath)
        {

        }
        /// <summary>
        /// Phase order is fixed: database records first, then tasks, then policy and profile. A
        /// throw in an earlier phase skips the later ones.
        /// </summary>
        public override void Migrate()
        {
            #region Database
            MigrateDatabase();
            #endregion Database
            #region Task
            MigrateTask();
            #endregion Task
            #region Policy & Profile
            MigratePolicyProfile();
            #endregion Policy & Profile
        }

        /// <summary>
        /// Copies records table by table with one worker per table. Each worker is a local used for
        /// one Action call and is not reused across steps.
        /// </summary>
        public override void MigrateDatabase()
        {
            #region MachineKey
            // Machine key and mail settings run first, ahead of any agent, group or policy data.
            DBMachineKeyMigraterV1 migMachineKey = new DBMachineKeyMigraterV1(strSrcPath, strDBPath);
            migMachineKey.Action();
            #endregion MachineKey
            #region MailSetting
            DBMailSettingMigraterV1 migMailSetting = new DBMailSettingMigraterV1(strSrcPath, strDBPath);
            migMailSetting.Action();
            #endregion MailSetting
            #region AgentInfo
            // Agent records come before every group, policy and UUID inventory step.
            DBAgentInfoMigraterV1 migAgentInfo = new DBAgentInfoMigraterV1(strSrcPath, strDBPath);
            migAgentInfo.Action();
            #endregion AgentInfo
            #region GroupList
            // Each list runs ahead of its mapping: GroupList before GroupMapping, and PolicyList
            // before PolicyMapping, whose queries carry the group name and the policy names.
            DBGroupListMigraterV1 migGroupList = new DBGroupListMigraterV1(strSrcPath, strDBPath);
            migGroupList.Action();
            #endregion GroupList
            #region GroupMapping
            DBGroupMappingMigraterV1 migGroupMapping = new DBGroupMappingMigraterV1(strSrcPath, strDBPath);
            migGroupMapping.Action();
            #endregion GroupMapping
            #region PolicyList
            DBPolicyListMigraterV1 migPolicyList = new DBPolicyListMigraterV1(strSrcPath, strDBPath);
            migPolicyList.Action();
            #endregion PolicyList
            #region PolicyMapping
            DBPolicyMappingMigraterV1 migPolicyMapping=new DBPolicyMappingMigraterV1(strSrcPath,strDBPath);
            migPolicyMapping.Action();
            #endregion PolicyMapping
            #region UUIDInfo
            #region Software
            // Per-UUID inventory steps follow, one per category, from software and hotfixes
            // through the hardware device classes. They run in the order listed, and all of them
            // run after the agent records.
            DBUUIDSoftwateMigraterV1 migUUIDSoftwate = new DBUUIDSoftwateMigraterV1(strSrcPath, strDBPath);
            migUUIDSoftwate.Action();

            #endregion Software
            #region Hotfix
            DBUUIDHotfixMigraterV1 migUUIDHotfix = new DBUUIDHotfixMigraterV1(strSrcPath, strDBPath);
            migUUIDHotfix.Action();

            #endregion Hotfix
            #region SysInfo
            DBUUIDSysInfoMigraterV1 migUUIDSysInfo = new DBUUIDSysInfoMigraterV1(strSrcPath, strDBPath);
            migUUIDSysInfo.Action();
            #endregion SysInfo
            #region CPU
            DBUUIDCPUMigraterV1 migUUIDCPU = new DBUUIDCPUMigraterV1(strSrcPath, strDBPath);
            migUUIDCPU.Action();
            #endregion CPU
            #region RAM
            DBUUIDRAMMigraterV1 migUUIDRAM = new DBUUIDRAMMigraterV1(strSrcPath, strDBPath);
            migUUIDRAM.Action();

            #endregion RAM
            #region VGA
            DBUUIDVGAMigraterV1 migUUIDVGA = new DBUUIDVGAMigraterV1(strSrcPath, strDBPath);
            migUUIDVGA.Action();

            #endregion VGA
            #region HDD
            DBUUIDHDDMigraterV1 migUUIDHDD = new DBUUIDHDDMigraterV1(strSrcPath, strDBPath);
            migUUIDHDD.Action();


            #endregion HDD
            #region ODD
            DBUUIDODDMigraterV1 migUUIDODD = new DBUUIDODDMigraterV1(strSrcPath, strDBPath);
            migUUIDODD.Action();


            #endregion ODD
            #region NETWORK
            DBUUIDNETWORKMigraterV1 migUUIDNETWORK = new DBUUIDNETWORKMigraterV1(strSrcPath, strDBPath);
            migUUIDNETWORK.Action();

            #endregion NETWORK
            #region MODEM
            DBUUIDMODEMMigraterV1 migUUIDMODEM = new DBUUIDMODEMMigraterV1(strSrcPath, strDBPath);
            migUUIDMODEM.Action();

            #endregion MODEM
            #region BLUETOOTH
            DBUUIDBLUETOOTHMigraterV1 migUUIDBLUETOOTH = new DBUUIDBLUETOOTHMigraterV1(strSrcPath, strDBPath);
            migUUIDBLUETOOTH.Action();

            #endregion BLUETOOTH
            #region CHIPSET
            DBUUIDCHIPSETMigraterV1 migUUIDCHIPSET = new DBUUIDCHIPSETMigraterV1(strSrcPath, strDBPath);
            migUUIDCHIPSET.Action();

            #endregion CHIPSET
            #region BATTERY
            DBUUIDBatteryMigraterV1 migUUIDBattery = new DBUUIDBatteryMigraterV1(strSrcPath, strDBPath);
            migUUIDBattery.Action();
            #endregion BATTERY
            #region SOUND
            DBUUIDSoundMigraterV1 migUUIDSound = new DBUUIDSoundMigraterV1(strSrcPath, strDBPath);
            migUUIDSound.Action();
            
            #endregion
            #region OSHW
            // Last database step, run after every other UUID inventory worker.
            DBUUIDIntelAMTV1 migUUIDAMT=new DBUUIDIntelAMTV1(strSrcPath,strDBPath);
            migUUIDAMT.Action();
            #endregion OSHW
            #endregion UUIDInfo
        }
        /// <summary>
        /// The task phase has a single worker built from the same two paths.
        /// </summary>
        public override void MigrateTask()
        {
            #region END_LIFE
            TaskMigraterBaseV1 migTaskBase = new TaskMigraterBaseV1(strSrcPath, strDBPath);
            migTaskBase.Action();
            #endregion END_LIFE
            
        }

        /// <summary>
        /// The policy and profile phase runs one worker over the system policy file, after all
        /// database and task work has completed.
        /// </summary>
        public override void MigratePolicyProfile()
        {
            #region SystemPolicy_Profile

            #region SystemPolicy_File
            SysPfMigrateV1 migSyspfFile = new SysPfMigrateV1(strSrcPath, strDBPath);
            migSyspfFile.Action();
            #endregion SystemPolicy_File

            #endregion SystemPolicy_Profile
        }
    }
}
