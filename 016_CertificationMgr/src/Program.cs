/*
 * Installs or removes certificates in the local machine's TrustedPeople store from the command
 * line. Main accepts exactly five arguments, checks that the file exists, then passes the mode,
 * path and password text to InstallCertificate. Both modes first delete every stored certificate
 * whose issuer name equals CN=WCFSSL. Install then loads the file and adds it. The password
 * argument is treated as Base64 ciphertext, and DecryptTxt turns it into the real password using
 * an AES key and IV derived from the two static strings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace CertificationMgr
{
    class Program
    {
        /// <summary>
        /// Passphrase for Rfc2898DeriveBytes in DecryptTxt. Together with the salt below it fixes
        /// both key and IV, so changing either makes existing encrypted passwords undecryptable.
        /// </summary>
        public static string _ENCRYPT_DEFAULT_KEY_ = "ENCRYPT_DEFAULT_KEY_PLACEHOLDER";
        /// <summary>
        /// Salt is UTF-8 encoded before derivation. Rfc2898DeriveBytes throws on fewer than 8 salt
        /// bytes, which DecryptTxt turns into an empty password.
        /// </summary>
        public static string _ENCRYPT_SALT_ = "ENCRYPT_SALT_PLACEHOLDER";


        static void Main(string[] args)
        {
            try
            {
                // Help is matched case-insensitively on the first argument only, so "/?" followed
                // by anything still prints usage.
                if (args.Length > 0 &&
                    (args[0].ToLower().Equals("-h") || args[0].ToLower().Equals("-?") ||
                    args[0].ToLower().Equals("?") || args[0].ToLower().Equals("/?")))
                {
                    Console.WriteLine("Usage:");
                    Console.WriteLine("[Options] -p \"Password\" -f File");
                    Console.WriteLine("");
                    Console.WriteLine("Options");
                    Console.WriteLine("-install : To install a certification to LocalMachine:My");
                    Console.WriteLine("-remove  : To remove a certification");
                    Console.WriteLine("");
                    Console.WriteLine("Example");
                    Console.WriteLine("To install a certification with password: -install -p \"123\" -f c:\\Sample.cer");
                    Console.WriteLine("To install a certification without password: -install -p \"\" -f c:\\Sample.cer");
                    return;
                }

                // Positions are fixed: mode, -p, password, -f, path, e.g. -install -p "abc" -f
                // c:\a.pfx. An empty quoted password still counts as one argument.
                if (args.Length == 5)
                {
                    bool bHasError = false;
                    bool bInstall = false;
                    string _pass = "";
                    string szFile = "";

                    if (args[0].ToLower().Equals("-install")) bInstall = true;
                    else if (args[0].ToLower().Equals("-remove")) bInstall = false;
                    else bHasError = true;

                    if (!bHasError)
                    {
                        // Flags are matched only at positions 1 and 3, so swapping -p and -f is
                        // rejected.
                        if (args[1].ToLower().Equals("-p") && args[3].ToLower().Equals("-f"))
                        {
                            _pass = args[2];
                            szFile = args[4];
                        }
                        else bHasError = true;
                    }

                    if (bHasError)
                    {
                        Console.WriteLine("Invalid arguments, /? display help");
                        return;
                    }

                    // Checked in both modes, so -remove also needs an existing file even though
                    // removal never reads it.
                    if (!File.Exists(szFile))
                    {
                        Console.WriteLine("Cannot find the file");
                        return;
                    }

                    InstallCertificate(bInstall, szFile, _pass);
                }
                else
                {
                    Console.WriteLine("Invalid arguments, /? display help");
                }
            }
            catch (Exception ex)
            {
                // Only the message is printed; Main returns normally either way.
                Console.WriteLine(ex.Message);
            }
        }

        private static void InstallCertificate(bool bInstall, string szFile, string _pass)
        {
            try
            {
                // Opening a LocalMachine store for writing normally needs administrator rights; if
                // Open throws, the outer catch prints "Failed!".
                X509Store store = new X509Store(StoreName.TrustedPeople, StoreLocation.LocalMachine);
                if (store != null)
                {
                    store.Open(OpenFlags.ReadWrite);

                    if (bInstall)
                    {
                        try
                        {
                            bool bEnd;
                            // Each pass takes a fresh snapshot of store.Certificates, removes at
                            // most one match, and repeats until a pass finds none. For example,
                            // three matches take four passes. Errors in the loop are swallowed, so
                            // installation still proceeds.
                            do
                            {
                                bEnd = false;
                                X509Certificate2Collection certCollection = store.Certificates;
                                foreach (X509Certificate2 x509 in certCollection)
                                {
                                    // Compares the issuer's full distinguished name exactly and
                                    // case-sensitively, so an issuer with extra components is
                                    // kept.
                                    if (x509.IssuerName.Name.Equals("CN=WCFSSL"))
                                    {
                                        store.Remove(x509);
                                        bEnd = true;
                                        break;
                                    }
                                }                                
                            } while (bEnd);
                        }
                        catch { }

                        // A password that fails to decrypt becomes an empty string, so loading a
                        // protected file below then fails with a password error.
                        string szPass = DecryptTxt(_pass);
                        // Places any private key in the machine key container and keeps it after
                        // this object is released.
                        X509Certificate2 cert = new X509Certificate2(szFile, szPass, X509KeyStorageFlags.MachineKeySet | X509KeyStorageFlags.PersistKeySet);
                        store.Add(cert);
                    }
                    else
                    {
                        // The remove mode runs the same deletion loop and adds nothing afterwards.
                        try
                        {
                            bool bEnd;
                            do
                            {
                                bEnd = false;
                                X509Certificate2Collection certCollection = store.Certificates;
                                foreach (X509Certificate2 x509 in certCollection)
                                {
                                    if (x509.IssuerName.Name.Equals("CN=WCFSSL"))
                                    {
                                        store.Remove(x509);
                                        bEnd = true;
                                        break;
                                    }
                                }
                            } while (bEnd);
                        }
                        catch { }
                    }
                    store.Close();
                    // Printed even when no certificate matched during removal.
                    Console.WriteLine("Succeeded.");
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Failed!\n" + ex.Message);
            }
        }

        /// <summary>
        /// Decrypt a cryto text to original text
        /// </summary>
        /// <param name="cryptedString">Cryto text</param>
        /// <returns>Decrypted text</returns>
        public static String DecryptTxt(String cryptedString)
        {
            try
            {
                // Null or empty input gives an empty password, as in the usage example with -p "".
                if (String.IsNullOrEmpty(cryptedString))
                {
                    return String.Empty;
                }

                byte[] saltBytes = Encoding.UTF8.GetBytes(_ENCRYPT_SALT_);

                System.Security.Cryptography.RijndaelManaged RijndaelCryptor = new System.Security.Cryptography.RijndaelManaged();
                // The key and IV both come from one derivation stream. The first 16 bytes become
                // the key and the next 16 the IV, so the order of the GetBytes calls matters.
                System.Security.Cryptography.Rfc2898DeriveBytes rfc = new System.Security.Cryptography.Rfc2898DeriveBytes(_ENCRYPT_DEFAULT_KEY_, saltBytes);
                RijndaelCryptor.KeySize = 128;
                RijndaelCryptor.Key = rfc.GetBytes(16);
                RijndaelCryptor.BlockSize = 128;
                RijndaelCryptor.IV = rfc.GetBytes(16);
                RijndaelCryptor.CreateEncryptor();

                System.Security.Cryptography.ICryptoTransform rijnDecryptor = RijndaelCryptor.CreateDecryptor();
                // Input must be Base64 of ciphertext made with the same key, IV and the
                // RijndaelManaged defaults (CBC mode, PKCS7 padding). The decrypted bytes are read
                // back as text.
                MemoryStream msDecrypt = new MemoryStream(Convert.FromBase64String(cryptedString));
                System.Security.Cryptography.CryptoStream csDecrypt = new System.Security.Cryptography.CryptoStream(msDecrypt, rijnDecryptor, System.Security.Cryptography.CryptoStreamMode.Read);
                StreamReader stmReader = new StreamReader(csDecrypt);
                return stmReader.ReadToEnd();
            }
            catch (Exception)
            {
                // Bad Base64, a wrong key or bad padding all end up as an empty password.
                return String.Empty;
            }
        }
    }
}
