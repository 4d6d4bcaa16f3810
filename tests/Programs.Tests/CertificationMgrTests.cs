/*
 * Runs CertificationMgr.exe as a separate program to install a certificate into the local
 * machine's TrustedPeople store and to remove it again, then checks the program's console output
 * and the store. The PFX is made with the openssl command line in a temp folder for each test. The
 * password handed to the program is encrypted with the key and salt read from the program's own
 * public fields.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Xunit;

namespace Programs.Tests
{
    public class CertificationMgrTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "CertMgrTest_" + Guid.NewGuid().ToString("N"));

        public CertificationMgrTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        [Fact]
        public void InstallsTheConsoleCertificateThenRemovesIt()
        {
            string pfx = MakePfx("omc-test");

            // The password goes in encrypted, as the program expects, and "Succeeded." in the
            // output marks success.
            string output = ProgramRunner.Run("CertificationMgr.exe", "-install", "-p", Encrypt("omc-test"), "-f", pfx);

            Assert.Contains("Succeeded.", output);
            // Loads the same PFX to learn the thumbprint the store is searched by.
            string thumbprint = new X509Certificate2(pfx, "omc-test").Thumbprint;
            Assert.Equal(1, CountInStore(thumbprint));

            // Removal gets an empty password and the same file, and must leave no certificate with
            // that thumbprint.
            output = ProgramRunner.Run("CertificationMgr.exe", "-remove", "-p", "", "-f", pfx);

            Assert.Contains("Succeeded.", output);
            Assert.Equal(0, CountInStore(thumbprint));
        }

        [Fact]
        public void RefusesAMissingFile()
        {
            string output = ProgramRunner.Run("CertificationMgr.exe", "-install", "-p", Encrypt("omc-test"), "-f",
                Path.Combine(_dir, "missing.pfx"));

            Assert.Contains("Cannot find the file", output);
            // A missing file must be reported and must not end in success.
            Assert.DoesNotContain("Succeeded.", output);
        }

        private static int CountInStore(string thumbprint)
        {
            X509Store store = new X509Store(StoreName.TrustedPeople, StoreLocation.LocalMachine);
            // Read-only access is enough for counting. The false passed to Find counts
            // certificates whether or not their chain validates, which matters for a self-signed
            // one.
            store.Open(OpenFlags.ReadOnly);
            int count = store.Certificates.Find(X509FindType.FindByThumbprint, thumbprint, false).Count;
            store.Close();
            return count;
        }

        /// <summary>A self-signed certificate issued by CN=WCFSSL with its key, as the console's certificate.</summary>
        private string MakePfx(string password)
        {
            string key = Path.Combine(_dir, "key.pem"), cert = Path.Combine(_dir, "cert.pem"), pfx = Path.Combine(_dir, "wcfssl.pfx");
            // Makes a self-signed RSA 2048 certificate whose PEM key has no passphrase (-nodes),
            // valid for 3650 days.
            Openssl(string.Format("req -x509 -newkey rsa:2048 -nodes -keyout \"{0}\" -out \"{1}\" -days 3650 -subj /CN=WCFSSL", key, cert));
            // Packs the key and the certificate into a PFX under the given password, using SHA1
            // and 3DES based encryption and MAC instead of openssl's defaults.
            Openssl(string.Format("pkcs12 -export -in \"{0}\" -inkey \"{1}\" -out \"{2}\" -passout pass:{3} "
                + "-certpbe PBE-SHA1-3DES -keypbe PBE-SHA1-3DES -macalg sha1", cert, key, pfx, password));
            return pfx;
        }

        private static void Openssl(string args)
        {
            ProcessStartInfo psi = new ProcessStartInfo("openssl", args) { UseShellExecute = false, RedirectStandardError = true };
            using (Process p = Process.Start(psi))
            {
                // Reading standard error to the end before waiting keeps a full pipe from blocking
                // the child process.
                p.StandardError.ReadToEnd();
                p.WaitForExit();
                // Any openssl failure stops the test here.
                Assert.Equal(0, p.ExitCode);
            }
        }

        /// <summary>The password coded as the program's DecryptTxt reads it, with the program's own key and salt.</summary>
        private static string Encrypt(string plain)
        {
            Type program = Type.GetType("CertificationMgr.Program, CertificationMgr", true);
            // GetField without binding flags finds only public fields, so both values must stay
            // public static strings on the Program type.
            string key = (string)program.GetField("_ENCRYPT_DEFAULT_KEY_").GetValue(null);
            string salt = (string)program.GetField("_ENCRYPT_SALT_").GetValue(null);
            Rfc2898DeriveBytes rfc = new Rfc2898DeriveBytes(key, Encoding.UTF8.GetBytes(salt));
            RijndaelManaged rijndael = new RijndaelManaged { KeySize = 128, BlockSize = 128 };
            // The key and the IV come from the same derived byte stream, key first; swapping the
            // two calls would give other bytes.
            rijndael.Key = rfc.GetBytes(16);
            rijndael.IV = rfc.GetBytes(16);
            byte[] plainBytes = Encoding.UTF8.GetBytes(plain);
            return Convert.ToBase64String(rijndael.CreateEncryptor().TransformFinalBlock(plainBytes, 0, plainBytes.Length));
        }
    }
}
