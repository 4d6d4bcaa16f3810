using System;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using CommLib;
using dBAccess;

namespace MigMgr
{
    /// <summary>
    /// Copies the migration DB files into a temporary directory and re-encrypts their passwords
    /// there. It then packs them into one backup file.
    /// </summary>
    internal class MigComposer : MigComposerBase, IMigComposer
    {
        #region constructors
        public MigComposer(string strTargetPath) : base(strTargetPath)
        {
            // Clears any leftover temporary directory so files from an earlier run are not packed.
            if (Directory.Exists(_MigTmpPath) && Directory.Exists(_MigTmpPath))
            {
                DirectoryInfo di = new DirectoryInfo(_MigTmpPath);
                di.Delete(true);
            }
            Directory.CreateDirectory(_MigTmpPath);
            
            // copy Mig temporary files to Temporary directory
            foreach (var name in CommLib.CommDef.MigFiles)
            {
                string sourceFile = string.Format("{0}\\{1}", CommLib.CommDef.DBPath(), name);
                string targetFile = string.Format("{0}\\{1}", _MigTmpPath, name);
                // File.Copy throws if a listed source file is missing, so the constructor fails
                // instead of packing a partial set.
                File.Copy(sourceFile, targetFile, true);
                // Both lists follow CommDef.MigFiles order. A file's position becomes its index
                // byte in the output, so the two lists must stay aligned.
                listMigFilePath.Add(targetFile);
                Int64 fileLen = 0;
                if (File.Exists(targetFile))
                {
                    FileInfo fi = new FileInfo(targetFile);
                    fileLen = fi.Length;
                    // Each present file adds paddingHdrLen to totalSize on top of its data length.
                    totalSize += paddingHdrLen;
                }
                listMigFileSize.Add(fileLen);
                totalSize += fileLen;
            }
        }
        #endregion

        #region common methods
        public bool MakeCompose()
        {
            bool rv = false;

            // Must run before the size refresh and the write, because it rewrites the temporary DB
            // files and changes their lengths.
            if(! EncryptedPasswordInDB() )
            {
                // If it failed to encrypt and store password in DB, return false.
                if (Directory.Exists(_MigTmpPath) && Directory.Exists(_MigTmpPath))
                {
                    DirectoryInfo di = new DirectoryInfo(_MigTmpPath);
                    di.Delete(true);
                }
                return false;
            }

            // The passwords were re-encrypted in the temporary DB files, so refresh their recorded sizes.
            for (int i = 0; i < listMigFilePath.Count; i++)
            {
                if (File.Exists(listMigFilePath[i]))
                {
                    Int64 newLen = new FileInfo(listMigFilePath[i]).Length;
                    // Adjusts by the difference only, so the paddingHdrLen share already counted
                    // in totalSize is kept.
                    totalSize += newLen - listMigFileSize[i];
                    listMigFileSize[i] = newLen;
                }
            }

            try
            {
                FileStream migStream = new FileStream(_targetPath, FileMode.Create, FileAccess.Write);
                try
                {
                    using (BinaryWriter binWriter = new BinaryWriter(migStream))
                    {
                        // Layout: 16-byte GUID, hdrLen, version byte, totalSize; then, for each
                        // present file, its index byte, its size and its raw bytes.
                        binWriter.Write(CommDef.MigGUID.ToByteArray());
                        binWriter.Write(hdrLen);
                        binWriter.Write((byte)CommDef.CurrentMigrationVersion);
                        binWriter.Write(totalSize);

                        // The index is written as one byte, so only 256 files can be numbered.
                        foreach (byte idx in Enumerable.Range(0, listMigFilePath.Count))
                        {
                            if (File.Exists(listMigFilePath[idx]))
                            {
                                binWriter.Write(idx);
                                binWriter.Write(listMigFileSize[idx]);
                                FileStream migTmpFileStream = new FileStream(listMigFilePath[idx], FileMode.Open, FileAccess.Read);
                                try
                                {
                                    using (BinaryReader migTmpFileReader = new BinaryReader(migTmpFileStream))
                                    {
                                        Int64 dataLen = migTmpFileStream.Length;
                                        // ReadBytes takes an int count, so larger files are copied
                                        // in Int32.MaxValue pieces. Example: a 5,000,000,000-byte
                                        // file gives two reads of 2,147,483,647 bytes and a last
                                        // read of 705,032,706.
                                        Int64 chunk = Int32.MaxValue;

                                        while (dataLen > chunk)
                                        {
                                            binWriter.Write(migTmpFileReader.ReadBytes(Int32.MaxValue));
                                            dataLen -= chunk;
                                        }
                                        binWriter.Write(migTmpFileReader.ReadBytes((int)dataLen));
                                    }
                                }
                                finally
                                {
                                    migTmpFileStream.Dispose();
                                }
                            }
                        }
                    }
                    rv = true;

                }
                catch (Exception e)
                {
                    // The finally below still removes the temporary directory on this path.
                    return false;
                } 
            }
            finally
            {
                // Runs on success and on failure alike, so the temporary DB copies are removed
                // either way.
                if (Directory.Exists(_MigTmpPath) && Directory.Exists(_MigTmpPath))
                {
                    DirectoryInfo di = new DirectoryInfo(_MigTmpPath);
                    di.Delete(true);
                }
            }
            return rv;
        }
        #endregion	
        #region private helper methods	       		
        /// <summary>
        /// Works on the copies under _MigTmpPath, not the live DB. Any exception gives false.
        /// </summary>
        protected bool EncryptedPasswordInDB()
        {
            bool rv = false;
            try
            {
                // Because there is a password in Agent_M_Key table encrypted by key made by MAC Address, we have to make a mig_agent_M_Key table to save depend on final mac address of new environment. 
                IMachineKey intf = BRAVATRAFactory.CreateMachineKey(_MigTmpPath);
                MachineKey key = new MachineKey();
                intf.GetMachineKey(ref key);
                intf.InsertMachineKeyForMigrate(key);

                // Because there is a SMTP password in pwdExtended table encrypted by key made by MAC Address, we have to make a pwextended_mig table to save depend on final mac address of new environment. 
                IEmailSetting smtpIntf = BRAVATRAFactory.CreateMailSetting(_MigTmpPath);
                MailSetting smtpInfo = new MailSetting();
                smtpIntf.Get(ref smtpInfo);       // Now, SMTP holds decrypted password in memory.
                smtpIntf.InsertForMigrate(smtpInfo); // SMTP saves password information encrypted by key made by MAC Address in mig_pwdExtended table.

                rv = true;
            }
            catch (Exception ex)
            {
                rv = false;
            }
        
            return rv;
            
        }
        #endregion	
    }
}
