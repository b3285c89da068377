/*
 * Declares a certificate check taking the same parameters as HttpClientHandler's server
 * certificate validation callback, returning true to accept.
 */
using System.Net.Http;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;

namespace NatsAdmin.Communication.HttpCommunication
{
    public interface IAcsCertificateService
    {
        bool ValidateCertificateAgainstAcs(HttpRequestMessage requestMessage, X509Certificate2 certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors);
    }
}
