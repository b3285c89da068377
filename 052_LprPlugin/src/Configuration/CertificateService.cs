/*
 * Loads a server certificate from the configured file path and uses it as the trust anchor for TLS
 * connections whose chain leads back to it; it also pulls IPv4 addresses out of a certificate's
 * extensions. TryGetCertificate must run first. It stores the certificate in
 * Configuration.ServerCertificate, which ValidateAgainstCertificateAuthority reads as the
 * authority each time HttpClientFactory's handler calls ValidateCertificate during a handshake.
 * Failures are logged and returned as false rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text.RegularExpressions;
using Microsoft.Extensions.Logging;

namespace Lpr.Plugin.Configuration
{
    /// <summary>
    /// Various service methods regarding certificates
    /// </summary>
    public class CertificateService : ICertificateService
    {
        /// <summary>
        /// ServerCertificate is both written and read through this settings object.
        /// </summary>
        private readonly Configuration configuration;
        private readonly ILogger logger;
    
        public CertificateService(Configuration configuration, ILogger<CertificateService> logger)
        {
            this.configuration = configuration;
            this.logger = logger;
        }

        /// <summary>
        /// Reads the certificate file at ExternalApiPublicCertificatePath and keeps it only if it
        /// has not expired, returning true only on that path. A missing path, an expired
        /// certificate or any exception while reading the file gives false.
        /// </summary>
        public bool TryGetCertificate()
        {
            try
            {
                if (!string.IsNullOrEmpty(configuration.ExternalApiPublicCertificatePath))
                {
                    var certificate =
                        new X509Certificate2(configuration.ExternalApiPublicCertificatePath);
                    // Expiry is the only check; the loaded certificate becomes the authority that
                    // ValidateAgainstCertificateAuthority looks for.
                    if (ValidateCertificateInternal(certificate))
                    {
                        configuration.ServerCertificate = certificate;
                        logger.LogInformation("Server certificate is valid.");
                        return true;
                    }

                    logger.LogWarning($"Not a valid certificate.");
                }

                logger.LogWarning($"Error reading server certificate.");
                return false;
            }
            catch (Exception e)
            {
                logger.LogError(e, "Could not read server certificate.");
                return false;
            }
        }

        /// <summary>
        /// TLS callback with three outcomes. A handshake with no policy errors is accepted. One
        /// whose only error is a chain error is re-checked against the configured certificate.
        /// Every other combination is rejected: for example, NameMismatch together with ChainErrors
        /// is not equal to RemoteCertificateChainErrors, so it returns false.
        /// </summary>
        public bool ValidateCertificate(object sender, X509Certificate certificate, X509Chain chain,
            SslPolicyErrors sslPolicyErrors)
        {
            if (sslPolicyErrors == SslPolicyErrors.None)
            {
                return true;
            }
            else if (sslPolicyErrors == SslPolicyErrors.RemoteCertificateChainErrors)
            {
                // Wraps the X509Certificate in an X509Certificate2 so it can be passed to
                // X509Chain.Build.
                var cert = new X509Certificate2(certificate);
                return ValidateAgainstCertificateAuthority(cert);
            }
            return false;
        }

        /// <summary>
        /// Builds the chain with the configured ServerCertificate available as an extra store. It
        /// succeeds only when that certificate's thumbprint appears among the chain elements, so a
        /// chain ending at any other root is refused. It needs TryGetCertificate to have set
        /// ServerCertificate.
        /// </summary>
        private bool ValidateAgainstCertificateAuthority(X509Certificate2 certificate)
        {
            var authority = configuration.ServerCertificate;
            // Revocation is not checked, and AllowUnknownCertificateAuthority lets a root missing
            // from the machine store still build; the thumbprint test below then decides
            // acceptance.
            var certificateChain = new X509Chain()
            {
                ChainPolicy =
                {
                    RevocationMode = X509RevocationMode.NoCheck,
                    RevocationFlag = X509RevocationFlag.ExcludeRoot,
                    VerificationFlags = X509VerificationFlags.AllowUnknownCertificateAuthority,
                    VerificationTime = DateTime.Now,
                    UrlRetrievalTimeout = new TimeSpan(0, 0, 0)
                }
            };

            certificateChain.ChainPolicy.ExtraStore.Add(authority);

            // Build can still fail for reasons the flags do not waive, such as an element outside
            // its validity period at VerificationTime.
            if (!certificateChain.Build(certificate))
            {
                return false;
            }

            // True from All means no chain element matched the configured thumbprint.
            if (certificateChain.ChainElements.Cast<X509ChainElement>()
                .All(x => x.Certificate.Thumbprint != authority.Thumbprint))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Accepts a non-null certificate whose NotAfter is not earlier than the local current
        /// time.
        /// </summary>
        private static bool ValidateCertificateInternal(X509Certificate2 certificate)
        {
            if (certificate == null || certificate.NotAfter < DateTime.Now)
            {
                return false;
            }

            return true;
        }

        public List<string> GetIPAddressesFromCertificate(X509Certificate2 certificate)
        {
            var serverIPAddresses = new List<string>();
            if (certificate == null)
            {
                return serverIPAddresses;
            }
            
            var extensions = certificate.Extensions;
            // The \b anchors on both sides keep a match from starting or ending inside a longer
            // run of digits or letters.
            var regex = new Regex(@"\b\d{1,3}\.\d{1,3}\.\d{1,3}\.\d{1,3}\b");

            var enumerator = extensions.GetEnumerator();
            while (enumerator.MoveNext())
            {
                var extension = enumerator.Current;
                var data = new AsnEncodedData(extension.Oid, extension.RawData).Format(false);

                for (var m = regex.Match(data); m.Success; m = m.NextMatch())
                {
                    serverIPAddresses.Add(data.Substring(m.Index, m.Length));
                }
            }

            serverIPAddresses.Add("127.0.0.1");
            
            return serverIPAddresses;
        }
    }
}
