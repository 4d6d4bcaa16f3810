using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Ionic.Zip;

namespace CommLib
{
    /// <summary>
    /// Packs software deployment packages into password zips (DotNetZip) and checks them.
    /// </summary>
    public static class ZipEng
    {
        #region Compress

        /// <summary>
        /// Packs the source (a file or a folder) and the deploy script into strTargetFolder\strPackageName.zip,
        /// protected by strPassword. Returns the zip's full path, or string.Empty when it could not be made.
        /// </summary>
        public static string CompressFilesToZip(string strSource, string strScriptFile, string strTargetFolder, string strPackageName, string strPassword)
        {
            string strZipPath = strTargetFolder + "\\" + strPackageName + ".zip";
            try
            {
                using (ZipFile zip = new ZipFile(Encoding.UTF8))
                {
                    zip.Password = strPassword;
                    if (Directory.Exists(strSource))
                    {
                        zip.AddDirectory(strSource, GetPureName(strSource));
                    }
                    else
                    {
                        zip.AddFile(strSource, string.Empty).FileName = GetPureName(strSource);
                    }
                    zip.AddFile(strScriptFile, string.Empty).FileName = GetPureName(strScriptFile);
                    zip.Save(strZipPath);
                }
                return strZipPath;
            }
            catch (Exception)
            {
                if (File.Exists(strZipPath))
                {
                    File.Delete(strZipPath);
                }
                return string.Empty;
            }
        }

        #endregion

        #region Check

        /// <summary>The SHA-1 of the zip file as hex text (the package's file name), or string.Empty.</summary>
        public static string GenZipHashCode(string strZipPath)
        {
            try
            {
                using (FileStream fs = new FileStream(strZipPath, FileMode.Open, FileAccess.Read))
                using (SHA1 sha1 = SHA1.Create())
                {
                    StringBuilder sb = new StringBuilder();
                    foreach (byte b in sha1.ComputeHash(fs))
                    {
                        sb.Append(b.ToString("X2"));
                    }
                    return sb.ToString();
                }
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>True when every entry of the zip reads back whole (CRC) with the password.</summary>
        public static bool CheckZipHealth(string strZipPath, string strPassword)
        {
            try
            {
                using (ZipFile zip = ZipFile.Read(strZipPath))
                {
                    if (zip.Count == 0)
                    {
                        return false;
                    }
                    foreach (ZipEntry entry in zip)
                    {
                        if (!entry.IsDirectory)
                        {
                            entry.ExtractWithPassword(Stream.Null, strPassword);
                        }
                    }
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>The names of the zip's entries; empty when the file is no readable zip.</summary>
        public static List<string> GetZipEntries(string strZipPath)
        {
            List<string> listEntries = new List<string>();
            try
            {
                using (ZipFile zip = ZipFile.Read(strZipPath))
                {
                    foreach (ZipEntry entry in zip)
                    {
                        listEntries.Add(entry.FileName);
                    }
                }
            }
            catch (Exception)
            {
                listEntries.Clear();
            }
            return listEntries;
        }

        #endregion

        private static string GetPureName(string strPath)
        {
            string strTrimmed = strPath.TrimEnd('\\', '/');
            return strTrimmed.Substring(Math.Max(strTrimmed.LastIndexOf('\\'), strTrimmed.LastIndexOf('/')) + 1);
        }
    }
}
