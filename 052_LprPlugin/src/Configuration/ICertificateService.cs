/*
 * Declares certificate handling: loading a certificate, a TLS validation callback, and reading IP
 * addresses from a certificate.
 */
using System.Collections.Generic;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace Lpr.Plugin.Configuration
{
    public interface ICertificateService
    {
        bool TryGetCertificate();
        bool ValidateCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors);
        List<string> GetIPAddressesFromCertificate(X509Certificate2 certificate);
    }
}
