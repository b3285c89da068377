/*
 * Signs a PEM certificate signing request with a CA certificate and returns the issued certificate
 * as PEM. Every input except type arrives Base64-encoded: the CSR body, the CA certificate with
 * its private key, the CA password and the expiry date as UTF-8 text. The CA's private key chooses
 * the signature generator and type chooses the extended key usage. Fixed extensions and the SAN
 * are then added, and Create signs with SHA-256 for the period from now to the expiry date.
 */
using System.Globalization;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace AdmCli
{
    public static class SignCsr
    {
        /// <summary>
        /// Extended key usage OIDs: server authentication for type "tls", client authentication for
        /// "dot1x".
        /// </summary>
        private const string ServerOid = "1.3.6.1.5.5.7.3.1";
        private const string ClientOid = "1.3.6.1.5.5.7.3.2";

        public static string GetSignedCsrInPem(string type, string csrEncoded, string caEncoded, string caPasswordEncoded, string validToEncoded, SubjectAlternateName subjectAlternateName)
        {
            // Remove CSR guard
            csrEncoded = csrEncoded.Replace("-----BEGIN CERTIFICATE REQUEST-----", "");
            // The CSR is not trimmed, but Convert.FromBase64String skips whitespace, so leftover
            // line breaks still decode.
            csrEncoded = csrEncoded.Replace("-----END CERTIFICATE REQUEST-----", "");

            // Convert to bytes
            byte[] csr = Convert.FromBase64String(csrEncoded);
            byte[] ca = Convert.FromBase64String(caEncoded);
            byte[] validTo = Convert.FromBase64String(validToEncoded);
            byte[] pass = Convert.FromBase64String(caPasswordEncoded);

            var password = Encoding.UTF8.GetString(pass);
            // Parsed with invariant culture; for example, the Base64 of "2030-01-31" becomes
            // 2030-01-31 00:00.
            var certificateValidTo = DateTime.Parse(Encoding.UTF8.GetString(validTo), CultureInfo.InvariantCulture);
            var caCert = new X509Certificate2(ca, password);

            // SHA-256 becomes the hash algorithm used when the certificate is signed.
            var csrObject = CertificateRequest.LoadSigningRequest(csr, HashAlgorithmName.SHA256);

            X509SignatureGenerator? signatureGenerator;
            // RSA is tested first, so an RSA key signs with PKCS#1 v1.5 padding. ECDSA is used
            // only when no RSA key is present.
            if (caCert.GetRSAPrivateKey() != null)
            {
                signatureGenerator = X509SignatureGenerator.CreateForRSA(caCert.GetRSAPrivateKey()!, RSASignaturePadding.Pkcs1);
            }
            else if (caCert.GetECDsaPrivateKey() != null)
            {
                signatureGenerator = X509SignatureGenerator.CreateForECDsa(caCert.GetECDsaPrivateKey()!);
            }
            else
            {
                throw new ArgumentException("CA does not contain a suitable private key");
            }

            // Runs after the CA is loaded, so a bad CA or password throws before a bad type is
            // reported.
            string extendedKeyUsageOid = type switch
            {
                "tls" => ServerOid,
                "dot1x" => ClientOid,
                _ => throw new ArgumentException($"Unknown certificate type")
            };

            // Marks the certificate as not a CA, with no path length limit and not critical.
            csrObject.CertificateExtensions.Add(new X509BasicConstraintsExtension(false, false, 0, false));
            csrObject.CertificateExtensions.Add(new X509EnhancedKeyUsageExtension([new Oid(extendedKeyUsageOid)], false));
            // These key usage flags are the same for both types.
            csrObject.CertificateExtensions.Add(new X509KeyUsageExtension(X509KeyUsageFlags.DigitalSignature | X509KeyUsageFlags.DataEncipherment, false));
            csrObject.CertificateExtensions.Add(new X509SubjectKeyIdentifierExtension(csrObject.PublicKey, false));
            csrObject.CertificateExtensions.Add(GenerateAlternateNameExtension(subjectAlternateName));
            
            // The issuer name is the CA's subject, and the start time is the current local time.
            // Create throws if certificateValidTo is earlier than that.
            var certificate = csrObject.Create(caCert.SubjectName, signatureGenerator, DateTimeOffset.Now, certificateValidTo, GetRandomByteCode());
            return certificate.ExportCertificatePem();
        }

        private static byte[] GetRandomByteCode() 
        {
            // The 15 random bytes become the serial number.
            byte[] bytes = new byte[15];
            RandomNumberGenerator.Fill(bytes);
            return bytes;
        }

        /// <summary>
        /// Adds each SAN value only when it is present. Empty strings and null both count as
        /// absent, so only the given switches appear in the extension.
        /// </summary>
        private static X509Extension GenerateAlternateNameExtension(SubjectAlternateName alternateName)
        {

            var builder = new SubjectAlternativeNameBuilder();
            if (!string.IsNullOrEmpty(alternateName.UserPrincipal))
            {
                builder.AddUserPrincipalName(alternateName.UserPrincipal);
            }
            if (alternateName.Uri != null)
            {
                builder.AddUri(alternateName.Uri);
            }
            if (!string.IsNullOrEmpty(alternateName.Dns))
            {
                builder.AddDnsName(alternateName.Dns);
            }
            if (!string.IsNullOrEmpty(alternateName.Email))
            {
                builder.AddEmailAddress(alternateName.Email);
            }
            if (alternateName.Ip != null)
            {
                builder.AddIpAddress(alternateName.Ip);
            }
            return builder.Build();
        }
    }
}
