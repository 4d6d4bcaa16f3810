/*
 * Splits a migration package back into its database files inside the temporary migration
 * directory. The package layout is a 16-byte GUID, a header-length byte, a version byte and an
 * 8-byte total size. After that come entries of a 1-byte index, an 8-byte length and that many
 * data bytes, where the index selects a file name from CommDef.MigFiles. The constructor prepares
 * the directory and the output paths only when the package exists. MakeDecompose succeeds only if
 * every length check passes and the entries use up the total size exactly, and otherwise deletes
 * the directory.
 */
using System;
using System.IO;
using CommLib;

namespace MigMgr
{
    internal class MigDeComposer : MigComposerBase, IMigDeComposer
    {
        #region data members
        /// <summary>
        /// Set only when the package file exists. Otherwise it stays null, and the final
        /// Directory.Exists check then returns false, so nothing is deleted.
        /// </summary>
        protected string _migTmpPath;
        #endregion
        #region constructors
        public MigDeComposer(string strTargetPath) : base(strTargetPath)
        {            
            // If the package is missing, nothing on disk is touched and listMigFilePath stays
            // empty. Any entry index then fails the range check.
            if (File.Exists(strTargetPath))
            {
                _migTmpPath = CommLib.CommDef.MigTmpPath();
                if (Directory.Exists(_migTmpPath))
                {
                    DirectoryInfo di = new DirectoryInfo(_migTmpPath);
                    // Recursively removes leftovers from an earlier run before recreating an empty
                    // directory.
                    di.Delete(true);
                }
                Directory.CreateDirectory(_migTmpPath);
                foreach (var name in CommLib.CommDef.MigFiles)
                {
                    // Paths follow the order of MigFiles, so entry index n is written to the nth
                    // file name.
                    string targetFile = _migTmpPath + "\\" + name;
                    listMigFilePath.Add(targetFile);
                }
            }
        }

        #endregion
        #region common methods
        /// <summary>
        /// Both out values stay 0 when the package is missing, too short, or carries the wrong
        /// GUID. The hdrLen parameter hides the base constant inside this method.
        /// </summary>
        public bool MakeDecompose( out byte hdrLen, out byte migFileVer )
        {
            bool rv = false;
            hdrLen = 0;
            migFileVer = 0;
            if (File.Exists(_targetPath))
            {
                FileInfo fileInfo = new FileInfo(_targetPath);
                // The package must be longer than the 26-byte fixed header, so a package with no
                // entries is rejected.
                if (fileInfo.Length > TotalHdrLen)
                {
                    try
                    {
                        using (FileStream migStream = new FileStream(_targetPath, FileMode.Open, FileAccess.Read))
                        {
                            using (BinaryReader binReader = new BinaryReader(migStream))
                            {

                                Guid guid = new Guid(binReader.ReadBytes(GUIDLen));
                                if (guid.Equals(CommDef.MigGUID))
                                {
                                    hdrLen = binReader.ReadByte();
                                    migFileVer = binReader.ReadByte();
                                    totalSize = binReader.ReadInt64();

                                    // totalSize counts every byte after the fixed header. For
                                    // example, one 100-byte file gives 9 + 100 = 109, and the
                                    // package length must then be 135.
                                    if (fileInfo.Length - TotalHdrLen == totalSize)
                                    {
                                        // save separated DB files
                                        while (totalSize > 0)
                                        {
                                            // read index
                                            byte index = binReader.ReadByte();
                                            // Accounts for the index byte just read.
                                            totalSize -= 1; // padding 1

                                            // Stops if the index names no known file, or if fewer
                                            // than 8 bytes remain for the length field.
                                            if ( index >= listMigFilePath.Count || totalSize < 8)
                                            {
                                                rv = false;
                                                break;
                                            }

                                            // read length
                                            Int64 dataLen = binReader.ReadInt64();
                                            totalSize -= 8;

                                            // A declared length larger than the remaining bytes
                                            // stops the loop. Tracing 109: after the index 108
                                            // remain, after the length 100 remain, the 100-byte
                                            // data fits, and the count ends at 0.
                                            if (totalSize < dataLen)
                                            {
                                                rv = false;
                                                break;
                                            }

                                            // write File
                                            using (FileStream fileStream = new FileStream(listMigFilePath[index], FileMode.Create, FileAccess.Write))
                                            {
                                                using (BinaryWriter binWriter = new BinaryWriter(fileStream))
                                                {
                                                    Int64 restSize = dataLen;
                                                    // ReadBytes takes an int count, so data longer than
                                                    // Int32.MaxValue is copied in chunks of that size.
                                                    while (restSize > Int32.MaxValue)
                                                    {
                                                        binWriter.Write(binReader.ReadBytes(Int32.MaxValue));
                                                        restSize -= Int32.MaxValue;
                                                    }
                                                    binWriter.Write(binReader.ReadBytes((int)restSize));
                                                }
                                            }
                                            // padding
                                            totalSize -= dataLen;
                                        }

                                        // A break leaves rv false. Only a loop that consumes the
                                        // total size exactly reaches 0 and succeeds.
                                        if (totalSize == 0)
                                        {
                                            rv = true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                    }
                }
            }
            // Also runs after an exception, which the empty catch swallows, so partly written
            // files are removed on any failure.
            if (rv == false && Directory.Exists(_migTmpPath))
            {
                DirectoryInfo di = new DirectoryInfo(_migTmpPath);
                di.Delete(true);
            }
            return rv;
        }
        #endregion				
    }
}
