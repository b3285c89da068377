/*
 * Defines a service that supplies a self-signed X509 certificate and validates client certificates
 * with a bool result.
 */
using System.Security.Cryptography.X509Certificates;

namespace Client.Common.WebProxy
{
    public interface IClientCertificateService
    {
        X509Certificate2 GetSelfSignedCertificate();
        bool ValidateClientCertificate(X509Certificate2 cert);
    }
}
