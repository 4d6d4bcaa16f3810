/*
 * Runs export and import of a backup package. Export hands the target path to a composer from
 * MigInnerFactory. Import unpacks a package through a decomposer, checks its version against
 * CommDef.CurrentMigrationVersion and lets MigrateStrategy run that version's migrater.
 * GetKeyAndMail unpacks the same way but only reads the machine key and mail setting back, and
 * returns defaults on any failure. The folder from CommDef.MigTmpPath is shared state: unpacking
 * fills it and the later steps read from it, then delete it.
 */
using System;
using System.IO;
using CommLib;

namespace MigMgr
{
    public class MigMgr
    {
        protected const long fileSizeLowerBound = 23; 

        /// <summary>
        /// Export CoreAgent DB into a compressed file.
        /// </summary>
        /// <param name="strExportFileFullPath">exported compressed file name</param>
        /// <returns>
        /// True -- Export successfully, False -- Export failed
        /// </returns>
        public static bool Export(string strExportFileFullPath)
        {
                       
            // The composer does all the packing at the given path, and Export just returns its
            // success flag.
            IMigComposer svrMigComposer = MigInnerFactory.GetMigComposer(strExportFileFullPath);

            return svrMigComposer.MakeCompose();
        }

        /// <summary>
        /// Verify import file validation, unpack it and migrate its content
        /// </summary>
        /// <param name="strImportFileFullPath">import file zipped name</param>
        /// <returns>
        /// 1 -- Succeed
        /// 3 -- Could not find the import file
        /// 4 -- This file is not CoreAgent backup file
        /// 5 -- This package does not support smooth migration
        /// </returns>
        public static MigErrCode Import(string strImportFileFullPath)
        {            
            IMigDeComposer svrMigDeComposer = MigInnerFactory.GetMigDeComposer(strImportFileFullPath);

            // A missing file is reported before any unpacking, so the temporary folder is not
            // touched on this path.
            if (!File.Exists(strImportFileFullPath))
                return MigErrCode.NoImportFile;

            byte hdrLen;
            byte packageVer;

            // MakeDecompose unpacks into the temporary folder and reports the package version
            // through packageVer. A false result ends the import here without deleting that
            // folder.
            if (!svrMigDeComposer.MakeDecompose(out hdrLen, out packageVer))
                return MigErrCode.VerifyPackFailed;

            // Packages newer than the version this build knows are rejected. Equal or older
            // versions go on to migration.
            if (packageVer > (int)CommDef.CurrentMigrationVersion)
                return MigErrCode.NoSuppFileVersion;

            // packageVer is cast straight to MigrationVersion. MigrateStrategy builds a migrater
            // only for Ver_1_0. For any other version StrategyAction does nothing, and Import
            // still reports MigSuccess.
            MigrateStrategy theStrategy = new MigrateStrategy((MigrationVersion)packageVer);

            MigErrCode eRet = MigErrCode.MigSuccess;
            try
            {
                theStrategy.StrategyAction();
            }
            catch (Exception)
            {
                // Any exception during migration turns into Fail instead of propagating, so the
                // folder cleanup below still runs.
                eRet = MigErrCode.Fail;
            }

            DirectoryInfo di = new DirectoryInfo(CommDef.MigTmpPath());

            // Removes the unpacked folder recursively after both a successful and a failed
            // migration.
            di.Delete(true);

            return eRet; 
        }

        protected static MigErrCode DoMigrationInTheSameVersion()
        {
            // do sample file copy from tmp path
            if (!Directory.Exists(CommDef.MigTmpPath()))
                return MigErrCode.NoTempPath;

            // GetFiles lists only the top level of the temporary folder, so files in subfolders
            // are never copied.
            string[] migFiles = Directory.GetFiles(CommDef.MigTmpPath());

            foreach (string file in migFiles)
            {
                // Keeps the text after the last backslash, so "C:\tmp\a.db" gives "a.db". With no
                // backslash, LastIndexOf gives -1 and the whole string is kept.
                string pureName = file.Substring(file.LastIndexOf("\\") + 1);
                foreach (string confName in CommDef.MigFiles)
                {
                    if (pureName.ToLower() == confName.ToLower())
                    {
                        // Matching ignores case. The target takes the configured name's spelling
                        // and overwrites any existing file in the DB folder. Unlisted files are
                        // simply deleted along with the folder.
                        File.Copy(file, CommDef.DBPath() + "\\" + confName, true);
                    }
                }
            }

            DirectoryInfo di = new DirectoryInfo(CommDef.MigTmpPath());

            di.Delete(true);


            return MigErrCode.MigSuccess;
        }

        public static KeyAndMailV1 GetKeyAndMail(string strImportFileFullPath)
        {
            // The default object holds empty strings. The caller receives it unchanged when the
            // file is missing or unpacking fails.
            KeyAndMailV1 ret = new KeyAndMailV1();

            try
            {
                if (!File.Exists(strImportFileFullPath))
                {
                    if (Directory.Exists(CommDef.MigTmpPath()))
                    {
                        DirectoryInfo di = new DirectoryInfo(CommDef.MigTmpPath());

                        di.Delete(true);
                    }
                    return ret; 
                }

                IMigDeComposer svrMigDeComposer = MigInnerFactory.GetMigDeComposer(strImportFileFullPath);
                byte hdrLen;
                byte packageVer;
                if (!svrMigDeComposer.MakeDecompose(out hdrLen, out packageVer))
                {
                    if (Directory.Exists(CommDef.MigTmpPath()))
                    {
                        DirectoryInfo di = new DirectoryInfo(CommDef.MigTmpPath());

                        di.Delete(true);
                    }
                    return ret;
                }
                

                // Both readers take their data from the just-unpacked temporary folder, so they
                // must run before that folder is deleted below.
                DBMachineKeyMigraterV1 retKey = new DBMachineKeyMigraterV1(CommDef.MigTmpPath(), CommDef.DBPath());
                DBMailSettingMigraterV1 retMail = new DBMailSettingMigraterV1(CommDef.MigTmpPath(), CommDef.DBPath());

                ret.MachineKey = retKey.GetKey();
                ret.MailSetting = retMail.GetMail();

                if (Directory.Exists(CommDef.MigTmpPath()))
                {
                    DirectoryInfo di = new DirectoryInfo(CommDef.MigTmpPath());

                    di.Delete(true);
                }
             
            }
            catch (Exception)
            {
                // Any exception throws away whatever was already read, so the caller never gets a
                // key without its mail setting. The catch does not remove the temporary folder.
                ret = new KeyAndMailV1();
            }

            return ret;
           
        }
    }
}
