using System;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;

namespace Cert
{
    /// <summary>
    /// The console's certificate: generated as a self-signed certificate issued by CN=WCFSSL into a .pfx file,
    /// imported into LocalMachine\TrustedPeople (replacing the one there, as CertificationMgr does), and read back.
    /// Console and agents find it there by its issuer for their WCF link.
    /// </summary>
    public class CertClass
    {
        public const string _CertIssuer = "CN=WCFSSL";
        private const int _CertValidYears = 10;

        /// <summary>Writes a new self-signed certificate issued by CN=WCFSSL, with its private key, as a .pfx file; false when it cannot.</summary>
        public bool GenerateCert(string strPfxPath)
        {
            try
            {
                WritePfx(strPfxPath);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private static void WritePfx(string strPfxPath)
        {
            SecureRandom random = new SecureRandom();

            RsaKeyPairGenerator keyGenerator = new RsaKeyPairGenerator();
            keyGenerator.Init(new KeyGenerationParameters(random, 2048));
            AsymmetricCipherKeyPair keyPair = keyGenerator.GenerateKeyPair();

            X509Name name = new X509Name(_CertIssuer);
            X509V3CertificateGenerator certGenerator = new X509V3CertificateGenerator();
            certGenerator.SetSerialNumber(BigInteger.ProbablePrime(120, random));
            certGenerator.SetIssuerDN(name);
            certGenerator.SetSubjectDN(name);
            certGenerator.SetNotBefore(DateTime.UtcNow.Date.AddDays(-1));
            certGenerator.SetNotAfter(DateTime.UtcNow.Date.AddYears(_CertValidYears));
            certGenerator.SetPublicKey(keyPair.Public);
            Org.BouncyCastle.X509.X509Certificate cert =
                certGenerator.Generate(new Asn1SignatureFactory("SHA256WITHRSA", keyPair.Private, random));

            Pkcs12Store pfx = new Pkcs12StoreBuilder().Build();
            pfx.SetKeyEntry("WCFSSL", new AsymmetricKeyEntry(keyPair.Private), new X509CertificateEntry[] { new X509CertificateEntry(cert) });
            using (FileStream fs = new FileStream(strPfxPath, FileMode.Create, FileAccess.Write))
            {
                pfx.Save(fs, new char[0], random);
            }
        }

        /// <summary>Puts the certificate of a .pfx file into LocalMachine\TrustedPeople in place of the console's one.</summary>
        public bool ImportCert(string strPfxPath)
        {
            X509Certificate2 cert = new X509Certificate2(strPfxPath, string.Empty,
                X509KeyStorageFlags.MachineKeySet | X509KeyStorageFlags.PersistKeySet | X509KeyStorageFlags.Exportable);

            X509Store store = new X509Store(StoreName.TrustedPeople, StoreLocation.LocalMachine);
            store.Open(OpenFlags.ReadWrite);
            try
            {
                RemoveConsoleCerts(store);
                store.Add(cert);
            }
            finally
            {
                store.Close();
            }
            return true;
        }

        /// <summary>Reads the expiry, subject and issuer of the console's certificate; false when there is none.</summary>
        public bool GetCertInfo(ref DateTime certExpire, ref string certSubject, ref string certIssuer)
        {
            X509Store store = new X509Store(StoreName.TrustedPeople, StoreLocation.LocalMachine);
            store.Open(OpenFlags.ReadOnly);
            try
            {
                foreach (X509Certificate2 x509 in store.Certificates)
                {
                    if (x509.IssuerName.Name.Equals(_CertIssuer))
                    {
                        certExpire = x509.NotAfter;
                        certSubject = x509.Subject;
                        certIssuer = x509.Issuer;
                        return true;
                    }
                }
            }
            finally
            {
                store.Close();
            }
            return false;
        }

        private static void RemoveConsoleCerts(X509Store store)
        {
            bool bRemoved;
            do
            {
                bRemoved = false;
                foreach (X509Certificate2 x509 in store.Certificates)
                {
                    if (x509.IssuerName.Name.Equals(_CertIssuer))
                    {
                        store.Remove(x509);
                        bRemoved = true;
                        break;
                    }
                }
            } while (bRemoved);
        }
    }
}
