using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Win32;

namespace CommLib
{
    /// <summary>
    /// Helper functions shared by the console, its service and the agent.
    /// </summary>
    public static partial class CommFunc
    {
        #region Encryption

        private static readonly byte[] _PasswordKey = Encoding.ASCII.GetBytes("OMC.Password.Key.2013.Console.01");
        private static readonly byte[] _DBTxtKey = Encoding.ASCII.GetBytes("OMC.DBText.Key.2015.Console.0002");

        /// <summary>Encrypts a password for storing; DecryptPassword gives it back.</summary>
        public static string EncryptPassword(string strPlain)
        {
            return Encrypt(strPlain, _PasswordKey);
        }

        public static string DecryptPassword(string strCipher)
        {
            return Decrypt(strCipher, _PasswordKey);
        }

        /// <summary>Encrypts a text for the database; DBTxtDec gives it back.</summary>
        public static string DBTxtEnc(string strPlain)
        {
            return Encrypt(strPlain, _DBTxtKey);
        }

        public static string DBTxtDec(string strCipher)
        {
            return Decrypt(strCipher, _DBTxtKey);
        }

        // AES-256-CBC, random IV in front of the cipher text, Base64 coded.
        private static string Encrypt(string strPlain, byte[] key)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = key;
                aes.GenerateIV();
                using (MemoryStream ms = new MemoryStream())
                {
                    ms.Write(aes.IV, 0, aes.IV.Length);
                    using (CryptoStream cs = new CryptoStream(ms, aes.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        byte[] plain = Encoding.UTF8.GetBytes(strPlain ?? string.Empty);
                        cs.Write(plain, 0, plain.Length);
                    }
                    return Convert.ToBase64String(ms.ToArray());
                }
            }
        }

        private static string Decrypt(string strCipher, byte[] key)
        {
            if (string.IsNullOrEmpty(strCipher)) return string.Empty;
            byte[] data = Convert.FromBase64String(strCipher);
            using (Aes aes = Aes.Create())
            {
                aes.Key = key;
                byte[] iv = new byte[aes.BlockSize / 8];
                Array.Copy(data, iv, iv.Length);
                aes.IV = iv;
                using (ICryptoTransform dec = aes.CreateDecryptor())
                {
                    byte[] plain = dec.TransformFinalBlock(data, iv.Length, data.Length - iv.Length);
                    return Encoding.UTF8.GetString(plain);
                }
            }
        }

        #endregion

        #region Registry

        /// <summary>The value under HKLM\strPath as text; string.Empty when it is not set.</summary>
        public static string GetLocalMachineRegistry(string strPath, string strKey)
        {
            using (RegistryKey regKey = Registry.LocalMachine.OpenSubKey(strPath, false))
            {
                object value = (regKey == null) ? null : regKey.GetValue(strKey);
                return (value == null) ? string.Empty : value.ToString();
            }
        }

        /// <summary>The value under HKLM\strPath as a number; 0 when it is not set.</summary>
        public static int GetLocalMachineRegistry_Int(string strPath, string strKey)
        {
            string strValue = GetLocalMachineRegistry(strPath, strKey);
            return (strValue.Length == 0) ? 0 : Convert.ToInt32(strValue);
        }

        public static void SetLocalMachineRegistry(string strPath, string strKey, int nValue)
        {
            using (RegistryKey regKey = Registry.LocalMachine.CreateSubKey(strPath))
            {
                regKey.SetValue(strKey, nValue, RegistryValueKind.DWord);
            }
        }

        #endregion

        #region Brand

        private const string _RegPath_Agent = "SOFTWARE\\OEM\\Office Manager Agent";
        private const string _RegKey_Brand = "Brand";

        /// <summary>The brand set at install (HKLM value "Brand" of the console or the agent); Alririo when none is set.</summary>
        public static BrandSetting CheckBrand(bool bConsole)
        {
            string strBrand = GetLocalMachineRegistry(bConsole ? CommDef._RegPath : _RegPath_Agent, _RegKey_Brand);
            if (string.Compare(strBrand, "Gateway", true) == 0)
            {
                return BrandSetting.Gateway;
            }
            if (string.Compare(strBrand, "Founder", true) == 0)
            {
                return BrandSetting.Founder;
            }
            return BrandSetting.Alririo;
        }

        /// <summary>The company name of the brand (author of the scheduled tasks).</summary>
        public static string GetBrandCompanyString(bool bConsole)
        {
            switch (CheckBrand(bConsole))
            {
                case BrandSetting.Gateway:
                    return "Gateway";
                case BrandSetting.Founder:
                    return "Founder";
                default:
                    return "Alririo";
            }
        }

        #endregion
    }
}
