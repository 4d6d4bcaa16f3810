/*
 * Builds one deployment package for a named profile. The profile is looked up in the main database
 * XML, and the source file it points at is zipped together with a one-profile Script.xml. The zip
 * is then renamed after its own hash and checked with ZipEng. All work happens in a temp folder
 * named by a GUID made per instance, so each instance gets its own folder. StartDeploySteps runs
 * IsPackageExist, GenerateDeployFilesInSource, CompressFilesToTemp and CheckFinalZipFileHealth in
 * that order, and each step relies on fields the earlier one set: first _sourceName, then
 * _packageZip_FullPath and _packageHashCodeFileFullPath. Removing the temp folder and the final
 * zip is left to the caller through DeleteTempFolder and DeleteTempFile.
 */
using System;
using System.IO;
using System.Linq;
using CommLib;

namespace SysSwMgr
{
    public class DeployManager
    {
        /// <summary>
        /// Profile name to look up in the database XML; also passed to ZipEng as the base name of
        /// the zip.
        /// </summary>
        string _packageName = string.Empty;
        /// <summary>
        /// Path of the zip as ZipEng first produced it; after CompressFilesGenHash moves the zip,
        /// nothing is left at this path.
        /// </summary>
        public string _packageZip_FullPath = string.Empty;
        /// <summary>
        /// Path of the final hash-named zip, set only when CompressFilesGenHash succeeds;
        /// CheckFinalZipFileHealth and DeleteTempFile read it.
        /// </summary>
        public string _packageHashCodeFileFullPath = string.Empty;
        public string _packageHashCode = string.Empty;
        public string _packageFolderName = string.Empty;
        public string _sourceName = string.Empty;

        public DeployManager(string packageName)
        {
            _packageName = packageName;
            // A new GUID names this instance's working folder, e.g. SoftwareTempPath()\<guid>, so
            // two packages built at once do not share files.
            _packageFolderName = System.Guid.NewGuid().ToString();
        }

        /// <summary>
        /// True only when the profile's type is known and a file exists at its sourcePath. A null
        /// from QueryProfile makes profile.type throw, and the empty catch turns that and any other
        /// failure into false.
        /// </summary>
        public bool IsPackageExist()
        {
            bool bRet = false;
            string tempPath = Path.Combine(CommDef.SoftwareSourcePath(), this._packageName);
            try
            {
                XMLSoftwareProfileMgr prfMgr = new XMLSoftwareProfileMgr(CommLib.CommDef.DBPath());
                var profile = prfMgr.QueryProfile(this._packageName);
                if (profile.type != SoftwareProfile.softwareType.UNKNOW)
                {
                    bRet = File.Exists(profile.sourcePath);
                }
            }
            catch { }

            return bRet;
        }

        /// <summary>
        /// Writes the profile into a fresh Script.xml inside the temp folder, with sourceCopyPath
        /// set to the type's own file path. forDeploy true stops NewProfile from copying any files.
        /// Returns NewProfile's result, which is false if the name is already in that Script.xml,
        /// or false without writing anything when the lookup gives null.
        /// </summary>
        public bool GenerateDeployFilesInSource()
        {
            bool bRet = false;
            XMLSoftwareProfileMgr prfMgr = new XMLSoftwareProfileMgr(CommLib.CommDef.DBPath());
            var profile = prfMgr.QueryProfile(this._packageName);

            if (profile != null)
            {
                // The same GUID folder that CompressFilesToTemp writes into and
                // CheckFinalZipFileHealth reads from.
                string strFoler = Path.Combine(CommLib.CommDef.SoftwareTempPath(), this._packageFolderName);
                if (!Directory.Exists(strFoler))
                {
                    Directory.CreateDirectory(strFoler);
                }

                string sName = string.Empty;
                if (profile.type == SoftwareProfile.softwareType.SOFTWARE)
                {
                    sName = Path.GetFileName(profile._software.s_filePath);
                    profile.sourceCopyPath = profile._software.s_filePath;
                    // _sourceName is the file CompressFilesToTemp zips; an UNKNOW type matches
                    // none of these branches, leaves it empty and still writes the script.
                    _sourceName = profile._software.s_filePath;
                }
                else if (profile.type == SoftwareProfile.softwareType.BIOS)
                {
                    sName = Path.GetFileName(profile._bios.b_filePath);
                    profile.sourceCopyPath = profile._bios.b_filePath;
                    _sourceName = profile._bios.b_filePath;
                }
                else if (profile.type == SoftwareProfile.softwareType.HOTFIX)
                {
                    sName = Path.GetFileName(profile._hotfix.h_filePath);
                    profile.sourceCopyPath = profile._hotfix.h_filePath;
                    _sourceName = profile._hotfix.h_filePath;
                }

                // The two-argument constructor creates Script.xml with its hidden placeholder
                // entry before NewProfile appends the real profile.
                XMLSoftwareProfileMgr prfMgrScript = new XMLSoftwareProfileMgr(strFoler, "Script");
                bRet = prfMgrScript.NewProfile(profile, true);
            }

            return bRet;
        }

        /// <summary>
        /// Reads the first profile name, in sorted order, from Script.xml in any folder, skipping
        /// the placeholder entry; returns null when there is none. Building the manager creates the
        /// folder and file if they are missing.
        /// </summary>
        public static SoftwareProfile GetTempScriptProfile(string path)
        {
            XMLSoftwareProfileMgr prfMgrScript = new XMLSoftwareProfileMgr(path, "Script");
            var profileNameList = prfMgrScript.GetAllProfileName();
            if (profileNameList.Count == 0)
            {
                return null;
            }
            var profile = prfMgrScript.QueryProfile(profileNameList[0]);
            return profile;
        }
        /// <summary>
        /// Same as the static overload, but aimed at this instance's GUID temp folder.
        /// </summary>
        public SoftwareProfile GetTempScriptProfile()
        {
            string strFoler = Path.Combine(CommLib.CommDef.SoftwareTempPath(), this._packageFolderName);

            XMLSoftwareProfileMgr prfMgrScript = new XMLSoftwareProfileMgr(strFoler, "Script");
            var profileNameList = prfMgrScript.GetAllProfileName();
            if (profileNameList.Count == 0)
            {
                return null;
            }
            var profile = prfMgrScript.QueryProfile(profileNameList[0]);
            return profile;
        }
        /// <summary>
        /// A recursive delete removes the script, the zip and anything else left in the temp
        /// folder.
        /// </summary>
        public void DeleteTempFolder()
        {
            string strFoler = Path.Combine(CommLib.CommDef.SoftwareTempPath(), this._packageFolderName);
            if (Directory.Exists(strFoler))
            {
                Directory.Delete(strFoler, true);
            }
        }

        /// <summary>
        /// Removes only the final hash-named zip, and any exception from the delete is swallowed.
        /// </summary>
        public void DeleteTempFile()
        {
            if (!string.IsNullOrEmpty(this._packageHashCodeFileFullPath))
            {
                try
                {
                    File.Delete(this._packageHashCodeFileFullPath);
                }
                catch (Exception ee)
                {
                    ee.ToString();
                }

            }
        }

        /// <summary>
        /// Points at a GUID folder under SoftwareSourcePath, not the temp path. The manager's
        /// constructor creates that folder and a Script.xml there if absent, then only the XML file
        /// is deleted and the folder stays.
        /// </summary>
        public void DeleteSourceScript()
        {
            string strFoler = Path.Combine(CommLib.CommDef.SoftwareSourcePath(), this._packageFolderName);
            XMLSoftwareProfileMgr prfMgrScript = new XMLSoftwareProfileMgr(strFoler, "Script");
            prfMgrScript.DelDeployScript();
        }


        public bool CompressFilesToTemp()
        {
            string strTarGen = System.IO.Path.Combine(CommLib.CommDef.SoftwareTempPath(), this._packageFolderName);
            bool bRet = false;

            string folder = Path.Combine(CommLib.CommDef.SoftwareTempPath(), this._packageFolderName);

            // Up to three attempts (i = 1, 2, 3), and the first non-empty path returned by
            // CompressFilesToZip ends the loop. The zip holds the source file plus this folder's
            // Script.xml and is written into the same temp folder with the deployment password.
            for (int i = 1; i < 4; i++)
            {
                this._packageZip_FullPath = CommLib.ZipEng.CompressFilesToZip(_sourceName, folder + "\\Script.xml", strTarGen, this._packageName, CommDef._SoftwareDeploymentZipPassword);
                if (!string.IsNullOrEmpty(this._packageZip_FullPath))
                {
                    bRet = true;
                    break;
                }

            }//end for

            if (bRet)
            {
                if (this.CompressFilesGenHash())
                {
                    // After a successful move nothing is left at the original path, and
                    // File.Delete does nothing for a missing file.
                    File.Delete(this._packageZip_FullPath);
                }
                else
                {
                    bRet = false;
                }
            }

            return bRet;
        }

        /// <summary>
        /// Renames the zip to &lt;hash&gt;.zip in the temp folder, e.g. a hash ABC gives
        /// SoftwareTempPath()\&lt;guid&gt;\ABC.zip, and records that path. Returns false when the
        /// zip is missing, the hash is empty or the move throws.
        /// </summary>
        public bool CompressFilesGenHash()
        {
            bool bRet = false;

            if (!File.Exists(this._packageZip_FullPath))
            {
                return bRet;
            }
            _packageHashCode = CommLib.ZipEng.GenZipHashCode(_packageZip_FullPath);

            if (!string.IsNullOrEmpty(this._packageHashCode))
            {
                string savePath = Path.Combine(CommLib.CommDef.SoftwareTempPath(), this._packageFolderName);
                string strFileName = this._packageHashCode + ".zip";
                var allDic = Directory.GetDirectories(savePath).ToList();
                savePath = savePath + "\\" + strFileName;
                try
                {
                    if (!allDic.Contains(savePath))
                    {
                        File.Move(this._packageZip_FullPath, savePath);
                    }

                    this._packageHashCodeFileFullPath = savePath;
                    bRet = true;
                }
                catch (Exception ee)
                {
                    ee.ToString();
                }
            }

            return bRet;
        }

        /// <summary>
        /// Checks the hash-named zip with the same password used to create it, so
        /// CompressFilesToTemp must have succeeded first.
        /// </summary>
        public bool CheckFinalZipFileHealth()
        {
            bool bRet = false;

            bRet = CommLib.ZipEng.CheckZipHealth(this._packageHashCodeFileFullPath, CommDef._SoftwareDeploymentZipPassword);

            return bRet;
        }

        /// <summary>
        /// Runs the steps in order and stops at the first failure. A missing or undefined source
        /// gives PackageTypeFilesNotDefine, and a failure in any later step gives
        /// FileSourcePathDefineError. The temp folder is not cleaned up here.
        /// </summary>
        public LogbookResult StartDeploySteps()
        {
            //本包目标文件是否定义
            bool bRet = this.IsPackageExist();
            if (bRet)
            {
                bRet = this.GenerateDeployFilesInSource();
            }
            else
            {
                return LogbookResult.PackageTypeFilesNotDefine;
            }

            //往临时文件夹压缩
            if (bRet)
            {
                bRet = this.CompressFilesToTemp();
            }
            else
            {
                return LogbookResult.FileSourcePathDefineError;
            }

            //健康性检查
            if (bRet)
            {
                bRet = this.CheckFinalZipFileHealth();
            }
            else
            {
                return LogbookResult.FileSourcePathDefineError;
            }

            if (!bRet)
            {
                return LogbookResult.FileSourcePathDefineError;
            }

            return LogbookResult.OK;
        }
    }
}
