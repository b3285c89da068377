using System.Security.Cryptography.X509Certificates;
using Telvonex.Web.OAuth;

namespace Telvonex.RemoteAccess.Connection
{
    /// <summary>
    /// What a client shows the relay's web services: its client certificate and its account's token.
    /// </summary>
    public class WebServiceCredentials
    {
        public WebServiceCredentials(X509Certificate2 certificate, TokenCredentials tokenCredentials)
        {
            Certificate = certificate;
            TokenCredentials = tokenCredentials;
        }

        public X509Certificate2 Certificate { get; }

        public TokenCredentials TokenCredentials { get; }
    }
}
