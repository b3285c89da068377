/*
 * Creates a self-signed RSA certificate for this machine on first request and keeps it for the
 * life of the service. GetSelfSignedCertificate builds it lazily and hands out a copy exported as
 * PFX, while ValidateClientCertificate compares a presented certificate with the stored one.
 * Creation failures are logged and recorded in exception statistics instead of thrown, which
 * leaves the stored certificate null.
 */
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using CA.Core.Telemetering;
using CA.Core.Telemetering.ExceptionStatistics;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace Client.Common.WebProxy.Private
{
    [SingleInstance]
    class ClientCertificateService : IClientCertificateService
    {
        /// <summary>
        /// Enhanced key usage OID for server authentication.
        /// </summary>
        private const string ServerAuthOid = "1.3.6.1.5.5.7.3.1";

        private const string ExceptionStatisticsGroupId = "ClientCertificateService";
        private const string CertificateDummyPassword = "PLACEHOLDER_PASSWORD";

        private readonly IExceptionStatisticsService exceptionStatisticsService;
        private X509Certificate2 certificate;

        private readonly string certificateName = "CN=" + Environment.MachineName + ".example.client";
        /// <summary>
        /// Fixed when the service is constructed, so the certificate expires a year after
        /// construction in local time, not a year after the certificate is created.
        /// </summary>
        private readonly DateTime certificateEndTime = DateTime.Now.AddDays(365);

        public ClientCertificateService(IExceptionStatisticsService exceptionStatisticsService)
        {
            this.exceptionStatisticsService = exceptionStatisticsService;
            exceptionStatisticsService.AddGroup(TelemetryCategory.SecurityAuthentication, ExceptionStatisticsGroupId);
        }

        public X509Certificate2 GetSelfSignedCertificate()
        {
            if (this.certificate == null)
            {
                // If creation failed the field is still null, so this call returns null and the
                // next call tries again.
                CreateCertificate();
            }

            return GetCertificate();
        }

        public bool ValidateClientCertificate(X509Certificate2 cert)
        {
            if (this.certificate == null || cert == null)
            {
                return false;
            }

            // Returns false until a certificate exists, so nothing validates before
            // GetSelfSignedCertificate has succeeded at least once.
            return this.certificate.Equals(cert);
        }

        private X509Certificate2 GetCertificate()
        {
            // Exporting to PFX with the password and importing again gives each caller its own
            // certificate object that still carries the private key.
            return this.certificate == null
                ? null
                : new X509Certificate2(
                    this.certificate.Export(X509ContentType.Pfx,CertificateDummyPassword),
                    CertificateDummyPassword);
        }

        private void CreateCertificate()
        {
            try
            {
                using (var rsa = RSA.Create(2048))
                {
                    var dn = new X500DistinguishedName(this.certificateName);
                    var oid = new Oid(ServerAuthOid);

                    var request = new CertificateRequest(dn, rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
                    request.CertificateExtensions.Add(new X509KeyUsageExtension(X509KeyUsageFlags.KeyEncipherment | X509KeyUsageFlags.DigitalSignature, false));
                    request.CertificateExtensions.Add(new X509EnhancedKeyUsageExtension(new OidCollection() { oid }, false));
                    request.CertificateExtensions.Add(new X509BasicConstraintsExtension(false, false, 0, false));
                    var sanBuilder = new SubjectAlternativeNameBuilder();
                    // The subject alternative names list every IPv4 address the host name resolves
                    // to, plus IPv4 loopback, so the certificate matches connections made by IP
                    // address.
                    GetServerIpAddresses().Concat(new[] { IPAddress.Loopback }).ToList().ForEach(ip => sanBuilder.AddIpAddress(ip));
                    request.CertificateExtensions.Add(sanBuilder.Build());

                    // Validity starts one day before now in UTC, so a peer whose clock lags
                    // slightly still treats the certificate as valid.
                    certificate = request.CreateSelfSigned(DateTime.UtcNow.AddDays(-1), this.certificateEndTime);

                    Log.Debug("Successfully created certificate.");
                }
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn($"Failed to create client certificate:\n{ex}");
                this.exceptionStatisticsService.AddException(ExceptionStatisticsGroupId, ex, null);
            }
        }

        private List<IPAddress> GetServerIpAddresses()
        {
            var hostEntry = Dns.GetHostEntry(Dns.GetHostName());
            return hostEntry.AddressList.Where(ipAddress => ipAddress.AddressFamily == AddressFamily.InterNetwork).ToList();
        }
    }
}
