/*
 * Takes a Base64 certificate and a Base64-encoded password, loads the certificate as exportable
 * and returns its ECDSA private key as unencrypted PKCS#8 PEM. Only an ECDSA key is looked up. If
 * direct plaintext export throws, the key is passed through an encrypted export into a new ECDsa
 * object, and that object exports the PEM.
 */
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace AdmCli
{
    public static class ExtractPrivateKey
    {
        public static string GetPrivateKeyInPemFromCert(string encodedCert, string encodedPassword)
        {

            // Clean PEM guards and convert to Byte Array

            encodedCert = encodedCert.Replace("-----BEGIN CERTIFICATE-----", "");

            encodedCert = encodedCert.Replace("-----END CERTIFICATE-----", "");

            encodedCert = encodedCert.Trim();

            // The password argument is Base64 of the UTF-8 password text, not the password itself.
            byte[] passwordBytes = Convert.FromBase64String(encodedPassword);

            string password = Encoding.UTF8.GetString(passwordBytes);

            byte[] certificateBytes = Convert.FromBase64String(encodedCert);

            // Without Exportable, the private key could not be exported at all.
            var cert = new X509Certificate2(certificateBytes, password, X509KeyStorageFlags.Exportable);

            // Try to obtain private key

            var eCDsa = cert.GetECDsaPrivateKey();
            // GetECDsaPrivateKey gives null when the certificate has no ECDSA private key. The !
            // then leads to a NullReferenceException, which only Program's catch handles.
            try
            {
                return eCDsa!.ExportPkcs8PrivateKeyPem();
            }
            catch (CryptographicException)
            {
                // The key is exported under a fixed temporary password with one iteration, then
                // imported into a new in-memory ECDsa that permits plaintext export.
                byte[] encryptedKey = eCDsa!.ExportEncryptedPkcs8PrivateKey("temp", new PbeParameters(PbeEncryptionAlgorithm.Aes128Cbc, HashAlgorithmName.SHA256, 1));
                var ecCertNoPrivate = ECDsa.Create();
                ecCertNoPrivate.ImportEncryptedPkcs8PrivateKey("temp", encryptedKey, out _);
                return ecCertNoPrivate.ExportPkcs8PrivateKeyPem();
            }

        }
    }
}
