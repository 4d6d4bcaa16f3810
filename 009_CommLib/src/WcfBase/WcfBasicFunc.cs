using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace WcfBase
{
    /// <summary>
    /// What console and agent share for their WCF link: the agent's endpoint (net.tcp://{agent}:{_Port}/{_AddURI})
    /// and the encryption of every text they exchange, keyed with the agent's UUID or the console's auth key.
    /// </summary>
    public static class WcfBasicFunc
    {
        public const int _Port = 18660;
        public const string _AddURI = "AgentRemoteFunc";

        private static readonly byte[] _Salt = Encoding.UTF8.GetBytes("WcfBase.WcfBasicFunc");

        #region Encryption
        /// <summary>Encrypts a text with a key; DecryptTxt with the same key gives it back.</summary>
        public static string EncryptTxt(string plainText, string key)
        {
            if (plainText == null)
            {
                plainText = string.Empty;
            }

            using (RijndaelManaged cryptor = CreateCryptor(key))
            using (ICryptoTransform encryptor = cryptor.CreateEncryptor())
            using (MemoryStream ms = new MemoryStream())
            {
                using (CryptoStream cs = new CryptoStream(ms, encryptor, CryptoStreamMode.Write))
                {
                    byte[] data = Encoding.UTF8.GetBytes(plainText);
                    cs.Write(data, 0, data.Length);
                }
                return Convert.ToBase64String(ms.ToArray());
            }
        }

        /// <summary>Decrypts a text of EncryptTxt; with another key, or a text that is not one, it gives String.Empty.</summary>
        public static string DecryptTxt(string cryptedText, string key)
        {
            if (string.IsNullOrEmpty(cryptedText))
            {
                return string.Empty;
            }

            try
            {
                using (RijndaelManaged cryptor = CreateCryptor(key))
                using (ICryptoTransform decryptor = cryptor.CreateDecryptor())
                using (MemoryStream ms = new MemoryStream(Convert.FromBase64String(cryptedText)))
                using (CryptoStream cs = new CryptoStream(ms, decryptor, CryptoStreamMode.Read))
                using (StreamReader reader = new StreamReader(cs, Encoding.UTF8))
                {
                    return reader.ReadToEnd();
                }
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        private static RijndaelManaged CreateCryptor(string key)
        {
            Rfc2898DeriveBytes rfc = new Rfc2898DeriveBytes(key ?? string.Empty, _Salt);
            RijndaelManaged cryptor = new RijndaelManaged();
            cryptor.KeySize = 128;
            cryptor.BlockSize = 128;
            cryptor.Key = rfc.GetBytes(16);
            cryptor.IV = rfc.GetBytes(16);
            return cryptor;
        }
        #endregion Encryption
    }
}
