/*
 * Static helpers for working with an X.509 certificate. They pick the leaf certificate from a
 * collection and export an RSA private key as PKCS#8 PEM text. They also compare a certificate's
 * validity dates with the current UTC time, including a warning window before expiry.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using CA.Core.Extensions;
using JetBrains.Annotations;
using static System.Security.Cryptography.X509Certificates.RSACertificateExtensions;

#nullable enable
namespace ServiceControl.Certificate
{
    public static class CertificateHelper
    {
        /// <summary>
        /// With 30 days, a certificate whose NotAfter is 20 days away already counts as about to
        /// expire.
        /// </summary>
        private static readonly TimeSpan CertificateExpirationWarningTime = TimeSpan.FromDays(30);

        [CanBeNull]
        public static X509Certificate2? GetLeafCertificate(X509Certificate2Collection? certCollection)
        {
            if (certCollection is null || certCollection.IsEmpty())
            {
                return null;
            }

            // The first certificate that carries a private key is preferred. If none has one, the
            // first certificate in the collection is returned instead.
            return certCollection.FirstOrDefault(cert => cert.HasPrivateKey) ?? certCollection.FirstOrDefault();
        }

        /// <summary>
        /// Both "no RSA key" and "key too large for the largest buffer tried" end up as an empty
        /// string here.
        /// </summary>
        public static string GetPrivateKey(X509Certificate2 certificate) => GetRsaPrivateKey(certificate) ?? string.Empty;

        public static bool IsCertificateExpired(X509Certificate2 certificate) => DateTime.UtcNow >= certificate.NotAfter.ToUniversalTime();

        public static bool IsCertificateNotYetValid(X509Certificate2 certificate) => DateTime.UtcNow < certificate.NotBefore.ToUniversalTime();

        /// <summary>
        /// An already expired certificate also returns true, because now plus 30 days is then past
        /// NotAfter too.
        /// </summary>
        public static bool IsCertificateAboutToExpire(X509Certificate2 certificate) => DateTime.UtcNow + CertificateExpirationWarningTime >= certificate.NotAfter.ToUniversalTime();

        [CanBeNull]
        private static string? GetRsaPrivateKey(X509Certificate2 certificate)
        {
            var rsa = certificate.GetRSAPrivateKey();

            if (rsa is null)
            {
                return string.Empty;
            }

            // Export starts with an 8192-char buffer and doubles it after each failed attempt.
            Span<char> buffer = new char[8192];

            // Attempts are made at 8192, 16384, 32768 and 65536 chars. The next size, 131072, ends
            // the loop and null is returned.
            while (buffer.Length < 100000)
            {
                if (rsa.TryExportPkcs8PrivateKeyPem(buffer, out int written))
                {
                    return new string(buffer.Slice(0, written).ToArray());
                }

                buffer = new char[buffer.Length * 2];
            }

            return null;
        }
    }
}
