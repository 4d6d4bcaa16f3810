/*
 * Shared state for composing a migration package from several database files and splitting one
 * back apart. It holds the package path, the temporary directory, per-file paths and sizes, and
 * the running total size.
 */
using System.Collections.Generic;
using System.Data.SQLite;
using dBAccess;
using System;
namespace MigMgr
{
    internal abstract class MigComposerBase
    {
        #region data members
        /// <summary>
        /// The 10 bytes after the GUID: one header-length byte, one version byte and the 8-byte
        /// total size.
        /// </summary>
        protected const byte hdrLen =  10;
        /// <summary>
        /// Per-file entry prefix: one index byte plus an 8-byte length.
        /// </summary>
        protected const Int64 paddingHdrLen = 9;
        protected const int GUIDLen = 16;
        /// <summary>
        /// 16 + 10 = 26 bytes of fixed header before the first file entry.
        /// </summary>
        protected const Int64 TotalHdrLen = GUIDLen + hdrLen;
        protected List<string> listMigFilePath;
        protected List<Int64> listMigFileSize;
        protected Int64 totalSize { get; set; }
        protected string _targetPath;
        protected string _MigTmpPath;
        #endregion
        public MigComposerBase( string strTargetPath )
        {
            _targetPath = strTargetPath;
            totalSize = 0;
            listMigFilePath = new List<string>();
            listMigFileSize = new List<Int64>();
            _MigTmpPath = CommLib.CommDef.MigTmpPath();
        }
    }
}
