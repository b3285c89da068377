/*
 * ValidateCertificate has the same parameters and bool result as
 * RemoteCertificateValidationCallback, so it can be passed as that delegate.
 */
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace Telvonex.Onvif.Common {
    public interface IHttpsValidationService {
        bool ValidateCertificate(
            object sender,
            X509Certificate certificate,
            X509Chain chain,
            SslPolicyErrors sslPolicyErrors);
    }
}
