using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace Telvonex.Remoting.Common
{
    /// <summary>
    /// Decides whether the certificate a server presents is accepted. May throw to refuse with a reason.
    /// </summary>
    public delegate bool CustomCertificateValidator(X509Certificate certificate, SslPolicyErrors sslPolicyErrors, X509Chain chain, DnsEndPoint endPoint);
}
